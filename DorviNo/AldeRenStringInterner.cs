/*
 * Returns one shared instance for strings with equal content, so repeated copies can be released.
 * Intern looks in a main table first and, depending on the mode chosen by OpenInterning, adds a
 * new string there directly or counts it in a side table. CloseInterning moves side-table strings
 * seen often enough into the main table and drops the rest. After closing, the main table is only
 * read and other strings pass through unchanged. Statistics counters are updated only when
 * MEMORY_LOGGING is on.
 */
using System;
using System.Collections.Generic;

namespace DorviNo
{
  public class AldeRenStringInterner
  {
    /// <summary>
    /// Opent interning.
    ///   Zonder TweeHashModus wordt de hoofdtabel direct met alle strings aangevuld.
    ///   In TweeHashModus worden nieuwe strings met een teller in een bijtabel verzameld.
    ///     Bij CloseInterning worden de strings met een teller van minstens 3 naar de hoofdtabel overgezet en vervalt de bijtabel.
    /// </summary>
    /// <param name="TweeHashModus"></param>
    public void OpenInterning(bool TweeHashModus)
    {
      // Leaving two-hash mode while open first closes, so the counted side table is promoted
      // before the main table starts growing directly; going the other way needs no close.
      if (Geopend && this.TweeHashModus && !TweeHashModus)
      {
        CloseInterning();
      }
      Geopend = true;
      this.TweeHashModus = TweeHashModus;
      // In two-hash mode an existing main table is still consulted by Intern but never grows.
      MagHoofdHashAanvullen = !TweeHashModus;
      if (TweeHashModus)
      {
        // An existing side table is kept, so calling OpenInterning again before CloseInterning
        // keeps the counts gathered so far.
        if (BijHash == null)
        {
          BijHash = new Dictionary<string, AldeRenStringMetAantal>();
        }
      }
      else if (HoofdHash == null)
      {
        HoofdHash = new Dictionary<string, string>();
      }
    }  // OpenInterning(bool TweeHashModus)


    public void CloseInterning()
    {
      // Closing when not open does nothing, and then no statistics are logged either.
      if (!Geopend)
        return;
      Geopend = false;
      MagHoofdHashAanvullen = false;
      if (TweeHashModus)
      {
        bool DoeVerplaatsen = true;
        if (BijHash == null)
        {
          DoeVerplaatsen = false;
        }
        // An empty side table is dropped without moving anything.
        if (DoeVerplaatsen && BijHash.Count == 0)
        {
          BijHash = null;
          DoeVerplaatsen = false;
        }
        if (DoeVerplaatsen)
        {
          LogStatistiek("Voor closen");
          DhDbLog.LogAssert(true, "COMTOLSTRI_CLOSE_HISTLEN");
          int[] Historalgram = null;
          ulong[] ChrCntHistgram = null;
          int MinCntCount = 0;
          if (DOE_STATISTIEK)
          {
            ChrCntHistgram = new ulong[11];
            Historalgram = new int[11];
          }
          // MinCntCount, the number of strings below the threshold of 3, is only needed to size a
          // new main table; for example 100 entries with 60 below 3 give a capacity of 40.
          if (DOE_STATISTIEK || HoofdHash == null)
          {
            foreach (KeyValuePair<string, AldeRenStringMetAantal> KeyValPr in BijHash)
            {
              AldeRenStringMetAantal StrMetAantal = KeyValPr.Value;
              int Aantal = StrMetAantal.Aantal;
              if (Aantal < 3)
              {
                ++MinCntCount;
              }
              // Histogram buckets are indexed by count, so counts of 11 or more are left out, and
              // bucket 0 stays empty because entries start at count 1.
              if (DOE_STATISTIEK && Aantal < 11)
              {
                ++Historalgram[Aantal];
                ChrCntHistgram[Aantal] += (UInt64)(StrMetAantal.Str.Length);
              }
            }
          }
          int UninternedStrMetCntCount = 0;
          UInt64 UninternedStrMetCntSum = 0;
          int SavedUninternedStrMetCntCount = 0;
          UInt64 SavedUninternedStrMetCntSum = 0;
          if (DOE_STATISTIEK)
          {
            // Counts 1 and 2 are the strings that will not be promoted; each occurrence after the
            // first was a saving, so 5 strings of count 2 totalling 40 characters give 5 saved
            // strings and 40 saved characters.
            for (int Ind = 1; Ind < 11; ++Ind)
            {
              DhDbLog.LogTrace("COMTOLSTRI_CLOSE_HIST", DhDbLogSeverity.Verkeer, "cnt=" + Ind + ",#str=" + Historalgram[Ind] + ",#chr=" + ChrCntHistgram[Ind]);
              if (Ind < 3)
              {
                UninternedStrMetCntCount += Historalgram[Ind];
                UninternedStrMetCntSum += ChrCntHistgram[Ind];
                SavedUninternedStrMetCntCount += Historalgram[Ind] * (Ind - 1);
                SavedUninternedStrMetCntSum += ChrCntHistgram[Ind] * (UInt64)(Ind - 1);
              }
            }
            Historalgram = null;
            ChrCntHistgram = null;
          }
          if (HoofdHash == null)
          {
            HoofdHash = new Dictionary<string, string>(BijHash.Count - MinCntCount);
          }
          foreach (KeyValuePair<string, AldeRenStringMetAantal> KeyValPr in BijHash)
          {
            AldeRenStringMetAantal StrMetAantal = KeyValPr.Value;
            if (StrMetAantal.Aantal >= 3)
            {
              String Str = StrMetAantal.Str;
              // Add throws on a key already present; a string enters the side table only after
              // missing the main table, and the main table does not grow while the side table
              // fills.
              HoofdHash.Add(Str, Str);
            }
          }
          if (DOE_STATISTIEK)
          {
            // The side-table totals, minus the part that was not promoted, move to the main-table
            // totals, and the side-table counters restart at zero.
            AantCharInternedInHoofdHash += AantCharInternedInBijHash - UninternedStrMetCntSum;
            AantStrSavedDoorInternedInHoofdHash += AantStrSavedDoorInternedInBijHash - SavedUninternedStrMetCntCount;
            AantCharSavedDoorInternedInHoofdHash += AantCharSavedDoorInternedInBijHash - SavedUninternedStrMetCntSum;
            AantStrUninternedInBijHash += UninternedStrMetCntCount;
            AantCharUninternedInBijHash += UninternedStrMetCntSum;
            AantStrSavedDoorUninternedInBijHash += SavedUninternedStrMetCntCount;
            AantCharSavedDoorUninternedInBijHash += SavedUninternedStrMetCntSum;
            AantCharInternedInBijHash = 0;
            AantStrSavedDoorInternedInBijHash = 0;
            AantCharSavedDoorInternedInBijHash = 0;
          }
          BijHash = null;
          // From now on LogStatistiek also writes the line about strings that were not interned.
          ErIsGeuninterned = true;
        }
      }
      LogStatistiek("Na closen");
    }  // CloseInterning()


    /// <param name="Tag"></param>
    public void LogStatistiek(string Tag)
    {
      // A line for a table is written only while that table exists.
      if (DOE_STATISTIEK)
      {
        int HoofdHashAantal = 0;
        if (HoofdHash != null)
        {
          HoofdHashAantal = HoofdHash.Count;
        }
        int BijHashAantal = 0;
        if (BijHash != null)
        {
          BijHashAantal = BijHash.Count;
        }
        DhDbLog.LogTrace("COMTOLSTRI_LGSTST_TGWLD", DhDbLogSeverity.Verkeer, "StringInterning statistiek: " + Tag + ",wild=" + AantStrWild + "|" + AantCharWild);
        if (HoofdHash != null)
        {
          DhDbLog.LogTrace("COMTOLSTRI_LGSTST_HOHASH", DhDbLogSeverity.Verkeer, "HH: interned=" + HoofdHashAantal + "|" + AantCharInternedInHoofdHash + ",saved=" + AantStrSavedDoorInternedInHoofdHash + "|" + AantCharSavedDoorInternedInHoofdHash);
        }
        if (BijHash != null)
        {
          DhDbLog.LogTrace("COMTOLSTRI_LGSTST_BIJHASH", DhDbLogSeverity.Verkeer, "BH: interned=" + BijHashAantal + "|" + AantCharInternedInBijHash + ",saved=" + AantStrSavedDoorInternedInBijHash + "|" + AantCharSavedDoorInternedInBijHash);
        }
        if (ErIsGeuninterned)
        {
          DhDbLog.LogTrace("COMTOLSTRI_LGSTST_UNINT", DhDbLogSeverity.Verkeer, "uninterned=" + AantStrUninternedInBijHash + "|" + AantCharUninternedInBijHash + ",saved-uninterned=" + AantStrSavedDoorUninternedInBijHash + "|" + AantCharSavedDoorUninternedInBijHash);
        }
      }
    }  // LogStatistiek(string Tag)


    /// <summary>
    /// Lookup order: the main table, then adding to the main table when allowed, then the side
    /// table; otherwise the string comes back unchanged and is counted as wild. Null returns null.
    /// </summary>
    public string Intern(string Str)
    {
      if (Str == null)
        return null;
      if (HoofdHash != null)
      {
        String HoofdStr;
        if (HoofdHash.TryGetValue(Str, out HoofdStr))
        {
          if (DOE_STATISTIEK)
          {
            // A saving counts only when the caller passed another instance with equal content;
            // passing back the returned instance saves nothing.
            if (!object.ReferenceEquals(Str, HoofdStr))
            {
              ++AantStrSavedDoorInternedInHoofdHash;
              AantCharSavedDoorInternedInHoofdHash += (UInt64)(Str.Length);
            }
          }
          return HoofdStr;
        }
        if (MagHoofdHashAanvullen)
        {
          HoofdHash.Add(Str, Str);
          if (DOE_STATISTIEK)
          {
            AantCharInternedInHoofdHash += (UInt64)(Str.Length);
          }
          return Str;
        }
      }
      if (BijHash != null)
      {
        AldeRenStringMetAantal StrMetAantal;
        if (BijHash.TryGetValue(Str, out StrMetAantal))
        {
          string BijStr = StrMetAantal.Str;
          // The count rises only for another instance with equal content, so re-interning the
          // returned instance does not push a string towards promotion.
          if (!object.ReferenceEquals(Str, BijStr))
          {
            ++StrMetAantal.Aantal;
            if (DOE_STATISTIEK)
            {
              ++AantStrSavedDoorInternedInBijHash;
              AantCharSavedDoorInternedInBijHash += (UInt64)(Str.Length);
            }
          }
          return BijStr;
        }
        // The first instance seen becomes the shared one, with count 1.
        StrMetAantal = new AldeRenStringMetAantal(Str, 1);
        BijHash.Add(Str, StrMetAantal);
        if (DOE_STATISTIEK)
        {
          AantCharInternedInBijHash += (UInt64)(Str.Length);
        }
        return Str;
      }
      if (DOE_STATISTIEK)
      {
        ++AantStrWild;
        AantCharWild += (UInt64)(Str.Length);
      }
      return Str;
    }  // Intern(string Str)


    static readonly bool DOE_STATISTIEK = DhDbGlobals.MEMORY_LOGGING;

    public AldeRenStringInterner()
    {
    }

    /// <summary>
    /// A reference type, so Intern can raise Aantal in place without storing the entry in the
    /// dictionary again.
    /// </summary>
    class AldeRenStringMetAantal
    {
      internal AldeRenStringMetAantal(string Str, int Aantal)
      {
        this.Str = Str;
        this.Aantal = Aantal;
      }
      internal string Str;
      internal int Aantal;
    }  // class AldeRenStringMetAantal


    Dictionary<string, string> HoofdHash;
    Dictionary<string, AldeRenStringMetAantal> BijHash;

    ulong AantCharInternedInHoofdHash = 0;
    ulong AantCharInternedInBijHash = 0;
    int AantStrSavedDoorInternedInHoofdHash = 0;
    ulong AantCharSavedDoorInternedInHoofdHash = 0;
    int AantStrSavedDoorInternedInBijHash = 0;
    ulong AantCharSavedDoorInternedInBijHash = 0;
    int AantStrUninternedInBijHash = 0;
    ulong AantCharUninternedInBijHash = 0;
    int AantStrSavedDoorUninternedInBijHash = 0;
    ulong AantCharSavedDoorUninternedInBijHash = 0;
    int AantStrWild = 0;
    ulong AantCharWild = 0;

    bool TweeHashModus = true;
    bool Geopend;
    /// <summary>
    /// True only while open in direct mode; that is the only state in which the main table grows.
    /// </summary>
    bool MagHoofdHashAanvullen;
    bool ErIsGeuninterned;
  }  // class AldeRenStringInterner
}  // namespace DorviNo
