using System;
using System.Collections.Generic;

namespace DorviNo
{
  internal class AldeRenTijdstip
  {
    public DateTime Tijd;
  }  // internal class AldeRenTijdstip


  /// Eenvoudige stopwatch: tijdstippen vastleggen en verstreken milliseconden opvragen.
  public static class AldeRenTimer
  {
    /// <returns></returns>
    public static int SetTime()
    {
      AldeRenTijdstip Tijdstip = new AldeRenTijdstip();
      int Index = AldeRenTimer.TijdOpslag.Count;
      TijdOpslag.Add(Tijdstip);
      // The time is taken after the entry is added, so the list work does not count as elapsed
      // time.
      Tijdstip.Tijd = DateTime.Now;
      return (Index);
    }  // SetTime()


    public static int GetTimeMs(bool Wis)
    {
      // Without an index, the most recently set time is used; on an empty list this is -1, which
      // the assert reports.
      return GetTimeMs(TijdOpslag.Count - 1, Wis);
    }  // GetTimeMs(Wis)


    /// <param name="Index"></param>
    /// <returns></returns>
    public static int GetTimeMs(int Index, bool Wis)
    {
      // The current time is read first so the assert and removal work is not part of the measured
      // duration.
      DateTime NuDate = DateTime.Now;
      DhDbLog.LogAssert((0 <= Index), "COMTIM_GETTIM_NOTIM");
      DhDbLog.LogAssert((Index < TijdOpslag.Count), "COMTIM_GETTIM_INDERR");
      AldeRenTijdstip Tijdstip = TijdOpslag[Index];
      // Clearing removes the requested time and all later ones, keeping indices of earlier times
      // valid.
      if (Wis)
      {
        // Alle tijden vanaf Index wissen
        for (int Ind2 = (TijdOpslag.Count - 1); Ind2 >= Index; --Ind2)
        {
          TijdOpslag.RemoveAt(Ind2);
        }
      }
      TimeSpan Duur = NuDate - Tijdstip.Tijd;
      // Rounds to the nearest millisecond; the int cast overflows for durations beyond about 24
      // days.
      return ((int)(Duur.TotalMilliseconds + 0.5));
    }  // GetTimeMs(Index)


    public static void ClearTimes()
    {
      TijdOpslag.Clear();
    }  // ClearTimes()


    /// <summary>
    /// Static and shared by all callers, with no locking.
    /// </summary>
    static List<AldeRenTijdstip> TijdOpslag = new List<AldeRenTijdstip>();
  }  // public static Class AldeRenTimer
}  // namespace DorviNo
