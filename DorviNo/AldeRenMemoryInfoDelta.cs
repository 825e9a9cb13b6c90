/*
 * Takes a memory snapshot on each Meet call and logs it next to the snapshot from the previous
 * call, so every log line shows how memory changed since then. A snapshot records the total
 * managed heap size, the garbage collection counts and the process working set. Each new snapshot
 * replaces MemInfoPrev, so consecutive calls form a chain of deltas. When MEMORY_LOGGING is on,
 * every snapshot first forces a full collection, so a value reflects live data rather than
 * uncollected garbage.
 */
using System;

namespace DorviNo
{
  public class AldeRenMemoryInfoDelta
  {
    /// <summary>
    /// Maakt MemInfo en logt die
    /// </summary>
    /// <param name="Tag"></param>
    public void Meet(string Tag)
    {
      var MemInfo = new AldeRenMemoryInfo();
      // On the first call MemInfoPrev is still null and LogInfo skips null entries, so that line
      // shows only the current values without an arrow.
      AldeRenMemoryInfo.LogInfo (Tag, new AldeRenMemoryInfo[] { MemInfoPrev, MemInfo });
      MemInfoPrev = MemInfo;
    }  // Meet(string Tag)


    /// <summary>
    /// Both flags are read once, when the type is initialised, and ALLE_GENERATIES simply follows
    /// EXACT_METEN.
    /// </summary>
    static readonly bool EXACT_METEN = DhDbGlobals.MEMORY_LOGGING;
    static readonly bool ALLE_GENERATIES = EXACT_METEN;
    static int GC_MAXGENERATION = GC.MaxGeneration;


    class AldeRenMemoryInfo
    {
      string GcColCntStr;
      long TotMem;
      long WorkSet;


      internal AldeRenMemoryInfo ()
      {
        if (EXACT_METEN)
        {
          // Waiting for finalizers lets objects freed by finalizers be reclaimed before measuring;
          // the forced collection itself raises the collection counts read below.
          GC.Collect();
          GC.WaitForPendingFinalizers();
          TotMem = GC.GetTotalMemory(true);
        }
        else
        {
          TotMem = GC.GetTotalMemory(false);
        }
        if (ALLE_GENERATIES)
        {
          GcColCntStr = null;
          // Joins the counts of generations 0 up to the maximum with "|", for example counts 12, 5
          // and 2 give "12|5|2".
          for (int I = 0; I <= GC_MAXGENERATION; ++I)
          {
            if (GcColCntStr == null)
            {
              GcColCntStr = GC.CollectionCount(I).ToString();
            }
            else
            {
              GcColCntStr = GcColCntStr + "|" + GC.CollectionCount(I).ToString();
            }
          }
        }
        else
        {
          GcColCntStr = GC.CollectionCount(GC_MAXGENERATION).ToString();
        }
        WorkSet = System.Environment.WorkingSet;
      }  // AldeRenMemoryInfo..ctor


      /// <summary>
      /// Each field is joined over the non-null snapshots with "-&gt;", for example total memory
      /// 1000 then 1200 gives "TotMem=1000-&gt;1200"; with no non-null snapshot the values stay
      /// null and concatenate as empty text.
      /// </summary>
      internal static void LogInfo (string Tag, params AldeRenMemoryInfo[] MemInfos)
      {
        string GcColCntStr = null;
        string TotMemStr = null;
        string WorkSetStr = null;
        if (MemInfos != null)
        {
          for (int I = 0; I < MemInfos.Length; ++I)
          {
            AldeRenMemoryInfo MemInfo = MemInfos[I];
            if (MemInfo != null)
            {
              if (GcColCntStr == null)
              {
                GcColCntStr = MemInfo.GcColCntStr;
              }
              else
              {
                GcColCntStr = GcColCntStr + "->" + MemInfo.GcColCntStr;
              }
              if (TotMemStr == null)
              {
                TotMemStr = MemInfo.TotMem.ToString();
              }
              else
              {
                TotMemStr = TotMemStr + "->" + MemInfo.TotMem.ToString();
              }
              if (WorkSetStr == null)
              {
                WorkSetStr = MemInfo.WorkSet.ToString();
              }
              else
              {
                WorkSetStr = WorkSetStr + "->" + MemInfo.WorkSet.ToString();
              }
            }
          }
        }
        DhDbLog.LogTrace("COMTOLMMINF_LOGINF_LOGINF", DhDbLogSeverity.Verkeer, Tag + ",TotMem=" + TotMemStr + ",WorkSet=" + WorkSetStr + ",GcColCnt=" + GcColCntStr);
      }  // LogInfo(string Tag, params AldeRenMemoryInfo[] MemInfos)

    }


    AldeRenMemoryInfo MemInfoPrev;
  }  // public class AldeRenMemoryInfoDelta
}  // namespace DorviNo
