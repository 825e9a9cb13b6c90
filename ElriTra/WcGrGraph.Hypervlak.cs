/*
 * Evaluates a graph node over the hyperplane of one pivot input and folds the result into that
 * pivot's group info. The hyperplane is every input combination with the pivot's choices divided
 * out. VerwerkHypervlak is the entry point: it picks a linear pass, a single-threaded binary walk,
 * or a multi-threaded run over an adjusted number of parts. It then shrinks the running
 * combination count by the pivot's group count. In the multi-threaded run, helper threads and the
 * calling thread claim part numbers from one shared WcGrBinaryWalkCursorMetLock, helpers work on
 * their own copies of the pivot group info, and those copies are merged into the original after
 * each join. A failure on the calling thread pulls the cursor's emergency brake, and a brake found
 * after any join makes the coordinator throw. After merging, the cold-cache source decides whether
 * each group's fastest member is timed and moved to the group's front, or whether choice 0 is
 * moved off the first slot of its group.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ElriTra
   {
   public partial class WcGrGraph
      {
      /// <summary>
      /// Single-threaded walk over hyperplane point indices below
      /// AantalInputCombinatiesVanHypervlak, in coarse-to-fine order: each pass starts at half the
      /// stride minus one and steps by the stride, then the stride halves. With a stride of 8 a
      /// pass visits 3, 11, 19, ...; the next visits 1, 5, 9, ...; the last visits 0, 2, 4, ....
      /// The walk stops early once the pivot has as many groups as corrected choices, and reports
      /// that by clearing DoorGaan.
      /// </summary>
      private void VerwerkHypervlakMetBinWalk(int ThreadNr, WcGrGraphNode Node,
         ulong AantalInputCombinatiesVanHypervlak,
         int PivotIndex, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
         byte Typologie, int TypologieIndex, byte NBits,
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden,
         byte[] InputKeuzeRow, bool[] KeuzeWordtGebruikRow, ref long AantalEvals, ref bool DoorGaan)
         {
         // The cold-cache source and the skip value derived from it are fixed for the whole walk,
         // so they are computed once here and passed to each point.
         eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
         byte SkipOptie0VoorKc2Correctie = BepaalOudeSkipOptie0VoorKc2Correctie(Node, BronKoudeCache);

         // Stride exponent from the base-2 logarithm of the point count plus one; the starting
         // stride is 2 to that power.
         byte NBinWalk = DhDbTools.Log2(AantalInputCombinatiesVanHypervlak + 1, true);
         ulong AantalInputCombinatiesVanBinWalk = 1UL << NBinWalk;
         long AantVerwerktalBinWalkKeuzes = 0;
         do
            {
            // First point of this pass sits at half the stride minus one; once the stride is 2,
            // this is point 0.
            ulong InputCombiVanHypervlak = (AantalInputCombinatiesVanBinWalk >> 1) - 1UL;
            while (InputCombiVanHypervlak < AantalInputCombinatiesVanHypervlak)
               {
               Verwerk1HypervlakPunt_MT(Node, InputCombiVanHypervlak, PivotIndex, PivotInputGroepenInfo, Typologie, TypologieIndex,
                  NBits, BronKoudeCache, SkipOptie0VoorKc2Correctie, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow,
                  KeuzeWordtGebruikRow, ThreadNr, 0, AantVerwerktalBinWalkKeuzes, ref AantalEvals);
               AantVerwerktalBinWalkKeuzes++;
               // The group count has reached the pivot's corrected choice count. Clearing DoorGaan
               // ends this inner loop through break, ends the outer do-while through its
               // condition, and tells the caller.
               if (PivotInputGroepenInfo.AantalGroepen == PivotInputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie)
                  {
                  DoorGaan = false;
                  break;
                  }
               InputCombiVanHypervlak += AantalInputCombinatiesVanBinWalk;
               }
            // Halving the stride refines the grid; the walk ends after the pass with stride 2,
            // because a stride of 1 fails the loop test.
            AantalInputCombinatiesVanBinWalk = AantalInputCombinatiesVanBinWalk >> 1;
            }
         while (DoorGaan && (AantalInputCombinatiesVanBinWalk > 1UL));
         }

      /// <summary>
      /// Worker loop run by each thread of a multi-threaded pivot analysis, the calling thread
      /// included. It claims part numbers from the shared cursor until DoeStap returns a negative
      /// value or a part clears VerderInLoop, processes each part through VerwerkHypervlakPart_MT,
      /// and sums evaluations in AantalEvals. Along the way it logs progress and, with more than
      /// one thread, exchanges group info with the other threads at those progress moments.
      /// </summary>
      private void VerwerkHypervlakParts_MT(int ThreadNr, WcGrGraphNode Node,
         ulong AantalPart, ulong AantalInputCombinatiesVanHypervlak,
         int PivotIndex, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
         byte Typologie, int TypologieIndex, byte NBits, int AantalThreads,
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden,
         byte[] InputKeuzeRow, bool[] KeuzeWordtGebruikRow, byte[] GroepPerKeuzeRow, 
         WcGrBinaryWalkCursorMetLock BinaryWalkCursor, out long AantalEvals,
         WcGrTuningVoorInputGroepenAnalyse Tuning)
         {
         // Each thread reports once every AantalThreads base steps; with a 10-second base step and
         // 4 threads, each thread's next report comes 40 seconds after its previous one.
         int DeltaInSecondenVoorStapPerThreadWaarisschijnlijkheidsBasis
            = AantalThreads * Tuning.BASIS_TIJDSTAP_SECONDEN_MT;
         AantalEvals = 0;
         long AantalEvalsBijLaatsteProg = 0; // tellertje om aantal evals te tellen bij laatste tijdstap te bepalen
         bool MultiThreadStuff = (AantalThreads > 1);
         long ProgressGridAantEval = Tuning.TIJDGRID_AANT_EVAL_MT; // meetpunten-grid, niet stapafmeting
         long ProgressAantEvalGrens = Tuning.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT; // tot aan welk aantal geen progressinfo
         // Progress and exchange happen only when combinations times corrected pivot choices
         // exceeds the tuning limit; otherwise both thresholds below are set to their maximum, so
         // the progress block never runs.
         bool ProgressObservable = (AantalInputCombinatiesVanHypervlak * PivotInputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie
            > (ulong) ProgressAantEvalGrens);
         bool VerderInLoop = true;
         DateTime TijdPointNextProgress;
         long AantalMetaEvalsTotPointNextProgress;
         string NodeIdStrForProgress;
         if (ProgressObservable)
            {
            AantalMetaEvalsTotPointNextProgress = ProgressGridAantEval;
            // First report time is staggered by thread number: thread 0 after one base step,
            // thread 3 after four, so threads interleave instead of reporting together.
            TijdPointNextProgress = DateTime.UtcNow.AddSeconds((ThreadNr + 1) * Tuning.BASIS_TIJDSTAP_SECONDEN_MT); // voor progress, niet precies zelfde tijd voor alle threads
            NodeIdStrForProgress = Node.GeefNodeIdStr();
            }
         else
            {
            AantalMetaEvalsTotPointNextProgress = long.MaxValue;
            TijdPointNextProgress = DateTime.MaxValue;
            NodeIdStrForProgress = null;
            }
         eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
         byte SkipOptie0VoorKc2Correctie = BepaalOudeSkipOptie0VoorKc2Correctie(Node, BronKoudeCache);
         // Counts the parts this thread has claimed; it feeds the percentage and the -2 error log.
         long AantVerwerktalBinWalkKeuzes = 0;
         // The cursor's part numbers are shared by all threads; each call claims the next one, and
         // a negative result ends the loop.
         long BinWalkPuntTeruggelegd = BinaryWalkCursor.DoeStap();
         while (BinWalkPuntTeruggelegd >= 0L)
            {
            // Processes one part; AantalEvals grows by the evaluations done, and VerderInLoop may
            // be cleared to stop this thread.
            VerwerkHypervlakPart_MT(ThreadNr, Node, (ulong) AantVerwerktalBinWalkKeuzes, (ulong) BinWalkPuntTeruggelegd,
               AantalPart, AantalInputCombinatiesVanHypervlak, PivotIndex, PivotInputGroepenInfo, Typologie, TypologieIndex, NBits, BronKoudeCache,
               SkipOptie0VoorKc2Correctie, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, KeuzeWordtGebruikRow,
               ref AantalEvals, ref VerderInLoop);
            AantVerwerktalBinWalkKeuzes++;
            // The clock is read only when the eval count crosses the next grid threshold, not
            // after every part.
            if (AantalEvals >= AantalMetaEvalsTotPointNextProgress)
               {
               DateTime TimeNow = DateTime.UtcNow;
               if (TimeNow > TijdPointNextProgress)
                  {
                  string GroepenDeltaString = null;
                  if (MultiThreadStuff)
                     {
                     // Exchange with the other threads happens only here, at a due progress
                     // moment; a true result is shown as an update in the log line.
                     if (WisselInfoUitMetDeThreads(PivotInputGroepenInfo, KeuzeWordtGebruikRow, GroepPerKeuzeRow,
                        ThreadNr, Node, PivotIndex))
                        {
                        GroepenDeltaString = " update";
                        if (LOG_DETAILS_VAN_CACHING)
                           {
                           string GroepenDeltaLogString = MaakGroepenString(PivotInputGroepenInfo);
                           DhDbLog.LogTrace("WG_GR_G_VWHYVLPRT_EXTGRPDLT", DhDbLogSeverity.vrIOC, 
                              ApplicatieGraphIdStr, "Externe GroepDelta: " + NodeIdStrForProgress
                              + ", pivot = " + PivotIndex + ", thread = " + ThreadNr + ", part = " + BinWalkPuntTeruggelegd
                              + ", partcnt = " + AantVerwerktalBinWalkKeuzes.ToString("N0") + ", groepen = " + GroepenDeltaLogString); 
                           }
                        }
                     }
                  // Share of all parts that this thread has claimed so far, not a share of any
                  // per-thread quota.
                  string PartPercString = ((double)AantVerwerktalBinWalkKeuzes / AantalPart).ToString("P2");
                  string PivotSpecificsString = ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString + ",#G="
                     + PivotInputGroepenInfo.AantalGroepen + ",#G1=" + PivotInputGroepenInfo.AantalGroepenMet1Keuze;
                  // Evaluations since this thread's previous progress line.
                  string EvalDeltaString = "(+" + (AantalEvals - AantalEvalsBijLaatsteProg).ToString("N0") + ")";
                  DhDbLog.LogTrace("WG_GR_G_VWHYVLPRT_PROGRESTIM", DhDbLogSeverity.vrIOC, 
                     ApplicatieGraphIdStr, "Progressie van analyseren InputGroepen: " + NodeIdStrForProgress
                     + ",pivot=" + PivotIndex + ",thread=" + ThreadNr + ",PartCnt=" + AantVerwerktalBinWalkKeuzes.ToString("N0")
                     + " van #" + AantalPart.ToString("N0") + ": " + PartPercString + ",#eval in thread=" + AantalEvals.ToString("N0")
                     + EvalDeltaString + PivotSpecificsString + GroepenDeltaString);
                  AantalEvalsBijLaatsteProg = AantalEvals;
                  // Whole report intervals missed since the planned time are skipped, so the
                  // schedule stays on its grid instead of reporting repeatedly to catch up. With a
                  // 40-second interval and a 95-second delay this is 2, so the next time moves 120
                  // seconds ahead, 25 seconds after now.
                  int TijdStappenGelopenSindsNuGepland
                     = (int) ((TimeNow - TijdPointNextProgress).TotalSeconds / DeltaInSecondenVoorStapPerThreadWaarisschijnlijkheidsBasis);
                  TijdPointNextProgress = TijdPointNextProgress.AddSeconds(
                     (TijdStappenGelopenSindsNuGepland + 1) * DeltaInSecondenVoorStapPerThreadWaarisschijnlijkheidsBasis);
                  }
               // The eval threshold moves past the current count in whole grid steps, whether or
               // not a report was due. With a grid of 1000, a threshold of 3000 and 5400 evals
               // this is 2, and the new threshold is 6000.
               long TiksBetweenQProg = (AantalEvals - AantalMetaEvalsTotPointNextProgress) / ProgressGridAantEval;
               AantalMetaEvalsTotPointNextProgress = AantalMetaEvalsTotPointNextProgress + (TiksBetweenQProg + 1) * ProgressGridAantEval;
               }
            // The next part is claimed before VerderInLoop is checked, so after an early stop the
            // -2 test below sees the value of this last claim.
            BinWalkPuntTeruggelegd = BinaryWalkCursor.DoeStap();
            if (!VerderInLoop)
               {
               break;
               }
            }
         // -2 from the cursor means another thread hit an exception; this thread logs it and
         // returns without the final progress line.
         if (BinWalkPuntTeruggelegd == -2)
            {
            DhDbLog.LogError("WG_GR_G_VWHYVLPRT_THRDEXCEP", DhDbLogSeverity.tgGRO, ApplicatieGraphIdStr, "Thread "
               + ThreadNr + " stopt wegens exception in andere thread, Node=" + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex + ",#part=" + AantVerwerktalBinWalkKeuzes);
            return;
            }
         // Final per-pivot summary, written only when progress was observable, matching the
         // reports above.
         if (ProgressObservable)
            {
            string PivotSpecificsString = ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString
               + ",#G=" + PivotInputGroepenInfo.AantalGroepen + ",#G1=" + PivotInputGroepenInfo.AantalGroepenMet1Keuze;
            string EvalDeltaString = "(+" + (AantalEvals - AantalEvalsBijLaatsteProg).ToString("N0") + ")";
            DhDbLog.LogTrace("WG_GR_G_VWHYVLPRT_PROGRESPIV", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr, 
               "Analyseren InputGroepen klaar voor Pivot: " + NodeIdStrForProgress + ",pivot=" + PivotIndex
               + ",thread=" + ThreadNr + ",#eval in thread=" + AantalEvals.ToString("N0") + EvalDeltaString + PivotSpecificsString);
            }
         }

      /// <summary>
      /// Analyses one pivot input. It resets the pivot's groups to one and picks linear ('L'),
      /// binary-walk ('B') or multi-threaded ('M') processing of its hyperplane, recording the
      /// letter in AnalyseMethodeRow at the pivot index. It then assigns groups to choices and
      /// shrinks AantalInputCombinatiesKrimpend, so later pivots see the reduced space. A pivot
      /// left with one group adds to AantalPlatGeslagenInputs, which pushes later pivots toward the
      /// linear path.
      /// </summary>
      private void VerwerkHypervlak(WcGrGraphNode Node,
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte[] InputKeuzeRow,
         int PivotIndex, int IndexVolgNr, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
         byte Typologie, int TypologieIndex, byte NBits, byte MaxOuderNodeAantalKeuzes,
         ref ulong AantalInputCombinatiesKrimpend, ref int AantalPlatGeslagenInputs,
         out long AantalEvalsVoorPivot,
         char[] AnalyseMethodeRow, ref int AantInputsMetBerekendeRepresentant, WcGrTuningVoorInputGroepenAnalyse Tuning)
         {
         PivotInputGroepenInfo.AantalGroepen = 1;
         // Fresh for each pivot and all false; in the multi-threaded path it is shared with the
         // helper threads.
         bool[] KeuzeWordtGebruikRow = new bool[PivotInputGroepenInfo.AantalKeuzes]; // autoinit op false
         // Hyperplane size is the running combination count with the pivot's corrected choices
         // divided out; with 1200 combinations and 12 choices it is 100.
         ulong AantalCombinatiesOpHetHypervlak
            = AantalInputCombinatiesKrimpend / PivotInputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie;
         eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
         int AantalInputs = InputGroepenInfoList.Count;
         // Linear path when at most one other input is not yet flattened, or when the hyperplane
         // is below the tuning minimum.
         if (((AantalInputs - 1 - AantalPlatGeslagenInputs) <= 1)
            || (AantalCombinatiesOpHetHypervlak < (uint)Tuning.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK)) // te klein om multithreading rendabel te laten zijn
            {
            if (LOG_DETAILS_VAN_CACHING)
               {
               DhDbLog.LogTrace("WG_GR_G_VWHYPVLK_LINEAIR", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr,
                  "Analyse Lineair: " + Node.GeefNodeIdStr()
                  + ",pivot=" + PivotIndex + ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString
                  + ",#input=" + AantalInputs + ",#inputplat=" + AantalPlatGeslagenInputs
                  + ",#C=" + AantalCombinatiesOpHetHypervlak.ToString("N0") + ",KC=" + BronKoudeCache2String[(byte) BronKoudeCache]);
               }
            AnalyseMethodeRow[PivotIndex] = 'L';
            byte SkipOptie0VoorKc2Correctie = BepaalOudeSkipOptie0VoorKc2Correctie(Node, BronKoudeCache);
            bool VerderInLoop = true;
            AantalEvalsVoorPivot = 0;
            // Whole hyperplane as a single part: part index 0, zero parts done, part count 1, on
            // thread 0.
            VerwerkHypervlakPart_MT(0, Node, 0, 0, 1,
               AantalCombinatiesOpHetHypervlak, PivotIndex, PivotInputGroepenInfo, Typologie, TypologieIndex, NBits, BronKoudeCache,
               SkipOptie0VoorKc2Correctie, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, KeuzeWordtGebruikRow, ref AantalEvalsVoorPivot,
               ref VerderInLoop);
            }
         else
            {
            // Stays 1 unless the sizing below finds room for more than one thread; a value of 1
            // selects the binary walk.
            int AantalHulpThreadsWaarVoorGekozenIsIvmPCResources = 1;
            string AantalPartsHistory = null;
            // Initial part count from the tuning's combinations per part, before adjustment.
            ulong AantalParts = AantalCombinatiesOpHetHypervlak / (uint)Tuning.AANT_INPUTCOMBIS_PER_PART;
            if (AantalParts >= (uint)Tuning.MIN_AANT_PARTS)
               {
               // May move AantalParts up or down, so the per-part size and the minimum part count
               // are checked again afterwards.
               MaakAantalPartsEenPriemgetal(InputGroepenInfoList, PivotIndex, MaxOuderNodeAantalKeuzes, ref AantalParts, out AantalPartsHistory);
               ulong AantalCombinatiesPerPart = AantalCombinatiesOpHetHypervlak / AantalParts;
               if ((AantalParts >= (uint)Tuning.MIN_AANT_PARTS)
                  && (AantalCombinatiesPerPart >= (uint)Tuning.MIN_AANT_INPUTCOMBIS_PER_PART))
                  {
                  // Parts per thread is the minimum combinations per thread divided by the part
                  // size, rounded up. With a minimum of 50,000 and 1,200 per part it is 42, so 997
                  // parts give 23 threads.
                  ulong AantalPartsPerThread
                     = ((uint)Tuning.MIN_AANT_INPUTCOMBIS_PER_THREAD + AantalCombinatiesPerPart - 1UL) / AantalCombinatiesPerPart;
                  ulong AantalThreadsVolgensParts = AantalParts / AantalPartsPerThread;
                  if (AantalThreadsVolgensParts > 1UL)
                     {
                     // The thread count is capped by MAX_AANTAL_THREADS_VOOR_CPU_VRETERS, and
                     // after that by the part count.
                     if (AantalThreadsVolgensParts > (uint)MAX_AANTAL_THREADS_VOOR_CPU_VRETERS)
                        {
                        AantalHulpThreadsWaarVoorGekozenIsIvmPCResources = MAX_AANTAL_THREADS_VOOR_CPU_VRETERS;
                        }
                     else
                        {
                        AantalHulpThreadsWaarVoorGekozenIsIvmPCResources = (int) AantalThreadsVolgensParts;
                        }
                     if ((uint) AantalHulpThreadsWaarVoorGekozenIsIvmPCResources > AantalParts)
                        {
                        AantalHulpThreadsWaarVoorGekozenIsIvmPCResources = (int) AantalParts;
                        }
                     if (LOG_DETAILS_VAN_CACHING)
                        {
                        DhDbLog.LogTrace("WG_GR_G_VWHYPVLK_MULTITHRD", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr,
                           "Analyse Multithread: " + Node.GeefNodeIdStr()
                           + ",pivot=" + PivotIndex + ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString
                           + ",#thread=" + AantalThreadsVolgensParts.ToString("N0") + "=>" + AantalHulpThreadsWaarVoorGekozenIsIvmPCResources
                           + ",#part=" + AantalParts + ",#P/T=" + AantalPartsPerThread.ToString("N0")
                           + ",#C/P=" + AantalCombinatiesPerPart.ToString("N0")
                           + ",#C=" + AantalCombinatiesOpHetHypervlak.ToString("N0") + ",KC=" + BronKoudeCache2String[(byte) BronKoudeCache]);
                        }
                     }
                  else if (LOG_DETAILS_VAN_CACHING)
                     {
                     DhDbLog.LogTrace("WG_GR_G_VWHYPVLK_BINWALK3", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr,
                        "Analyse BinWalk3 (#thread): " + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex
                        + ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString + ",#thread=" + AantalThreadsVolgensParts
                        + ",#part=" + AantalParts + ",#P/T=" + AantalPartsPerThread.ToString("N0")
                        + ",#C/P=" + AantalCombinatiesPerPart.ToString("N0")
                        + ",#C=" + AantalCombinatiesOpHetHypervlak.ToString("N0") + ",KC=" + BronKoudeCache2String[(byte) BronKoudeCache]);
                     }
                  }
               else if (LOG_DETAILS_VAN_CACHING)
                  {
                  DhDbLog.LogTrace("WG_GR_G_VWHYPVLK_BINWALK2", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr,
                     "Analyse BinWalk2 (#P of #C/P): " + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex
                     + ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString + ",#part=" + AantalParts
                     + ",#C/P=" + AantalCombinatiesPerPart.ToString("N0")
                     + ",#C=" + AantalCombinatiesOpHetHypervlak.ToString("N0") + ",KC=" + BronKoudeCache2String[(byte) BronKoudeCache]);
                  }
               }
            else if (LOG_DETAILS_VAN_CACHING)
               {
               DhDbLog.LogTrace("WG_GR_G_VWHYPVLK_BINWALK1", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr,
                  "Analyse BinWalk1 (#P): " + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex
                  + ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString
                  + ",#part=" + AantalParts + ",#C=" + AantalCombinatiesOpHetHypervlak.ToString("N0")
                  + ",KC=" + BronKoudeCache2String[(byte) BronKoudeCache]);
               }
            // More than one thread selects the multi-threaded run; every other case, including
            // those only logged above, uses the single-threaded binary walk.
            if (AantalHulpThreadsWaarVoorGekozenIsIvmPCResources > 1)
               {
               AnalyseMethodeRow[PivotIndex] = 'M';
               VerwerkHypervlakMetMultiThreading(Node, AantalCombinatiesOpHetHypervlak, AantalParts, AantalHulpThreadsWaarVoorGekozenIsIvmPCResources,
                  PivotIndex, IndexVolgNr, Typologie, TypologieIndex, NBits, PivotInputGroepenInfo, InputGroepenInfoList, OuderNodeWaarden,
                  InputKeuzeRow, KeuzeWordtGebruikRow, AantalPartsHistory,
                  out AantalEvalsVoorPivot, ref AantInputsMetBerekendeRepresentant, Tuning);
               }
            else
               {
               AnalyseMethodeRow[PivotIndex] = 'B';
               bool VerderInLoop = true;
               AantalEvalsVoorPivot = 0;
               VerwerkHypervlakMetBinWalk(ThreadNr: 0, Node, AantalCombinatiesOpHetHypervlak,
                  PivotIndex, PivotInputGroepenInfo, Typologie, TypologieIndex, NBits,
                  InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, KeuzeWordtGebruikRow, ref AantalEvalsVoorPivot, ref VerderInLoop);
               }
            }
         // Group numbers are attached to the choices before the group count is used below.
         ZetGroepenBijKeuzes(PivotInputGroepenInfo, Node, PivotIndex);
         // The pivot's choice count is replaced by its group count: with 100 combinations per
         // hyperplane and 3 groups, the running count becomes 300.
         AantalInputCombinatiesKrimpend = AantalCombinatiesOpHetHypervlak * PivotInputGroepenInfo.AantalGroepen;
         // A pivot with a single group counts as flattened in the linear-path test for later
         // pivots.
         if (PivotInputGroepenInfo.AantalGroepen == 1) AantalPlatGeslagenInputs = AantalPlatGeslagenInputs + 1;
         }

      /// <summary>
      /// Runs the pivot's hyperplane over AantalParts parts with AantalThreads threads:
      /// AantalThreads - 1 background helpers plus the calling thread, which takes the highest
      /// thread number. Helpers get their own copy of the pivot group info and their own eval
      /// counter, while the cursor, KeuzeWordtGebruikRow and GroepPerKeuzeRow are shared. After
      /// each helper is joined, its groups are written into the original and regrouped. A failure
      /// ends in a DhDbException once all helpers are joined.
      /// </summary>
      private void VerwerkHypervlakMetMultiThreading(WcGrGraphNode Node,
         ulong AantalInputCombinatiesVanHypervlak, ulong AantalParts, int AantalThreads,
         int PivotIndex, int IndexVolgNr, byte Typologie, int TypologieIndex, byte NBits, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte[] InputKeuzeRow,
         bool[] KeuzeWordtGebruikRow, string AantalPartsHistory,
         out long AantalEvalsVoorPivot,
         ref int AantInputsMetBerekendeRepresentant, WcGrTuningVoorInputGroepenAnalyse Tuning)
         {
         // Shared by every thread of this run, helpers and caller alike.
         byte[] GroepPerKeuzeRow = new byte[PivotInputGroepenInfo.AantalKeuzes];
         // All threads draw their parts through this one locked cursor; it is reused afterwards
         // for timing representatives.
         WcGrBinaryWalkCursorMetLock BinaryWalkCursor = new WcGrBinaryWalkCursorMetLock((long) AantalParts, LOG_DETAILS_VAN_CACHING);
         double AantKeuzesPerPart = (double) AantalInputCombinatiesVanHypervlak / AantalParts;
         DhDbLog.LogTrace("WG_GR_G_VWHYPVLKMT_THREADS", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr, Node.GeefNodeIdStr()
            + ": Analyseer InputGroepen voor Pivot " + PivotIndex + "(" + IndexVolgNr + " in #" + InputGroepenInfoList.Count
            + ")(#k=" + PivotInputGroepenInfo.AantalKeuzesLogString + ") met "
            + AantalThreads + " threads,#Combi/Part=" + AantalInputCombinatiesVanHypervlak.ToString("N0") + "/" + AantalParts.ToString("N0")
            + "=" + AantKeuzesPerPart.ToString("F2") + ",#Part=" + AantalPartsHistory);
         ParameterizedThreadStart NieuweThreadServeerder = new ParameterizedThreadStart(VerwerkHypervlakParts_MTS);
         Thread[] HulpThreadRow = new Thread[AantalThreads - 1];
         WcGrInputGroepenInfoVoorEval[] HulpThreadEigenInputGroepenInfoRow = new WcGrInputGroepenInfoVoorEval[AantalThreads - 1];
         WcGrBoxedLong[] HulpThreadEigenAantalEvalsRow = new WcGrBoxedLong[AantalThreads - 1];
         for (int IX = 0; IX < HulpThreadRow.Length; IX++)
            {
            // A copy of the pivot info, so a helper never writes the original; its results are
            // merged back after its join.
            HulpThreadEigenInputGroepenInfoRow[IX] = new WcGrInputGroepenInfoVoorEval(PivotInputGroepenInfo);
            HulpThreadEigenAantalEvalsRow[IX] = new WcGrBoxedLong();
            WcGrVerwerkHypervlakPartsParameters_MTS Parameters_MTS = new WcGrVerwerkHypervlakPartsParameters_MTS(
               IX, Node, AantalParts, AantalInputCombinatiesVanHypervlak, PivotIndex,
               HulpThreadEigenInputGroepenInfoRow[IX],
               Typologie, TypologieIndex, NBits, AantalThreads,
               InputGroepenInfoList, OuderNodeWaarden, KeuzeWordtGebruikRow,
               GroepPerKeuzeRow, BinaryWalkCursor, HulpThreadEigenAantalEvalsRow[IX], Tuning);
            HulpThreadRow[IX] = new Thread(NieuweThreadServeerder);
            // Background threads do not keep the process alive; they are still joined below.
            HulpThreadRow[IX].IsBackground = true;
            HulpThreadRow[IX].Start(Parameters_MTS);
            }
         AantalEvalsVoorPivot = 0;
         // Starts true; the catch clears it, and after each join it turns false once the cursor's
         // emergency brake has been used. While it is true, helper results are merged; if it is
         // false after the finally block, a helper failure is thrown.
         bool FoutBijAnalyse = true;
         try
            {
            // The calling thread takes the last number, after helpers 0 to AantalThreads - 2.
            int HoofdthreadNr = AantalThreads - 1;
            VerwerkHypervlakParts_MT(ThreadNr: HoofdthreadNr, Node,
               AantalPart: AantalParts, AantalInputCombinatiesVanHypervlak: AantalInputCombinatiesVanHypervlak, PivotIndex,
               PivotInputGroepenInfo, Typologie, TypologieIndex, NBits, AantalThreads,
               InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, KeuzeWordtGebruikRow, GroepPerKeuzeRow,
               BinaryWalkCursor, out AantalEvalsVoorPivot, Tuning);
            }
         catch (Exception e)
            {
            // Pulls the cursor's emergency brake; NoodremIsGebruikt is checked after each join
            // below.
            BinaryWalkCursor.GebruikNoodrem();
            // Marks every choice from SkipOuderKeuze0Correctie onward as used, with volatile
            // writes so helper threads reading the shared row see the change.
            for (int IX = PivotInputGroepenInfo.SkipOuderKeuze0Correctie; IX < KeuzeWordtGebruikRow.Length; IX++)
               {
               Volatile.Write(ref KeuzeWordtGebruikRow[IX], true);
               }
            // Cleared here so the finally block joins the helpers without merging their results;
            // the thrown exception wraps the original one.
            FoutBijAnalyse = false;
            string NodeIdStr = Node.GeefNodeIdStr();
            throw new DhDbException("WG_GR_G_VWHYPVLKMT_MAINTHREADFL", DhDbLogSeverity.tgGRO, ApplicatieGraphIdStr,
               "Mainthread faalt bij inputgroepen-analyse, Node=" + NodeIdStr + ",pivot=" + PivotIndex, e);
            }
         finally
            {
            // Every helper is joined even on failure, so none still uses the shared rows after
            // this method returns.
            for (int IX = 0; IX < HulpThreadRow.Length; IX++)
               {
               HulpThreadRow[IX].Join();
               if (FoutBijAnalyse)
                  {
                  // Checked only while merging is still on; once false, it stays false for the
                  // remaining helpers.
                  FoutBijAnalyse = !BinaryWalkCursor.NoodremIsGebruikt;
                  }
               if (FoutBijAnalyse)
                  {
                  AantalEvalsVoorPivot = AantalEvalsVoorPivot + HulpThreadEigenAantalEvalsRow[IX].Getal;
                  WcGrInputGroepenInfoVoorEval HulpThreadEigenInputGroepenInfo = HulpThreadEigenInputGroepenInfoRow[IX];
                  // Helper groups are stored as runs in KeuzesGegroepeerdRow: a group starting at
                  // slot 3 with 2 members that hold choices 5 and 7 sets
                  // MogelijkeWaardenPerKeuzeRow[5] and [7] to that group's number.
                  for (int GroepIX = 0; GroepIX < HulpThreadEigenInputGroepenInfo.AantalGroepen; GroepIX++)
                     {
                     byte Keuze = HulpThreadEigenInputGroepenInfo.GroepStartIndexenRow[GroepIX];
                     byte EindeKeuze = (byte) (Keuze + HulpThreadEigenInputGroepenInfo.GroepsAantallenRow[GroepIX] - 1);
                     for (int KeuzeIX = Keuze; KeuzeIX <= EindeKeuze; KeuzeIX++)
                        {
                        byte KeuzeKeuze = HulpThreadEigenInputGroepenInfo.KeuzesGegroepeerdRow[KeuzeIX];
                        PivotInputGroepenInfo.MogelijkeWaardenPerKeuzeRow[KeuzeKeuze] = (uint) GroepIX;
                        }
                     }
                  // Regroups the original after each helper's groups are written in, so it runs
                  // once per merged helper.
                  Hergroepeer(PivotInputGroepenInfo, KeuzeWordtGebruikRow, AantalThreads - 1, Node, PivotIndex);
                  }
               }
            }
         // Reached only when the calling thread did not throw, so a false flag here means the
         // brake was found used after a join.
         if (!FoutBijAnalyse)
            {
            string NodeIdStr = Node.GeefNodeIdStr();
            throw new DhDbException("WG_GR_G_VWHYPVLKMT_HULPTHREADFL", DhDbLogSeverity.tgGRO, ApplicatieGraphIdStr,
               "Eén of meer hulpthreads falen bij inputgroepen-analyse, Node=" + NodeIdStr + ",pivot=" + PivotIndex, null);
            }
         eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
         switch (BronKoudeCache)
            {
            // No cold cache: if the setting allows, each group's members are timed and the fastest
            // is moved to the front; the counter tracks how many pivots got this treatment.
            case eWcGrBronKoudeCache.Geen:
               if (GraphSettings.BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN)
                  {
                  AantInputsMetBerekendeRepresentant = AantInputsMetBerekendeRepresentant + 1;
                  BepaalBesteRepresentantInGroepen(Node, AantalInputCombinatiesVanHypervlak, AantalParts,
                     PivotIndex, Typologie, TypologieIndex, PivotInputGroepenInfo, InputGroepenInfoList,
                     OuderNodeWaarden, InputKeuzeRow, BinaryWalkCursor);
                  }
               break;
            case eWcGrBronKoudeCache.OudeKC1:
            case eWcGrBronKoudeCache.OudeKC2:
               // Old cold cache with the old skip at 1 and the new skip at 0: if choice 0 heads a
               // group with more than one member, it swaps places with the next member, so choice
               // 0 no longer heads that group.
               if ((PivotInputGroepenInfo.OudeSkipOuderKeuze0Correctie == 1)
                  && (PivotInputGroepenInfo.SkipOuderKeuze0Correctie == 0))
                  {
                  byte Groep0 = PivotInputGroepenInfo.GroepPerKeuzeRow[0];
                  if (PivotInputGroepenInfo.GroepsAantallenRow[Groep0] > 1)
                     {
                     byte Keuze0 = PivotInputGroepenInfo.GroepStartIndexenRow[Groep0];
                     if (PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze0] == 0)
                        {
                        PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze0] = PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze0 + 1];
                        PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze0 + 1] = 0;
                        }
                     }
                  break;
                  }
               break;
            case eWcGrBronKoudeCache.NieuweKC1:
               break;
            default:
               // Any other cache source is unexpected and is only asserted.
               DhDbLog.LogAssert(false, "WG_GR_G_VWHYPVLKMT_BRNKODCACH");
               break;
            }
         }

      /// <summary>
      /// For each tested group, times a sample of evaluations over the hyperplane with each member
      /// choice set as the pivot value, then swaps the fastest member into the group's first slot
      /// in KeuzesGegroepeerdRow. The shared cursor is reused to pick the sample parts.
      /// </summary>
      private void BepaalBesteRepresentantInGroepen(WcGrGraphNode Node,
         ulong AantalInVlak, ulong AantalParts, int PivotIndex, byte Typologie, int TypologieIndex,
         WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden,
         byte[] InputKeuzeRow, WcGrBinaryWalkCursorMetLock BinaryWalkCursor)
         {
         // Held at 0, so the group count below excludes the single-choice groups.
         int KeuzeOptie0NietTerugGekozen = 0;

         double AantKeuzesPerPart = (double) AantalInVlak / AantalParts;
         // Parts to sample per choice so that about 1500 evaluations are timed, rounded to the
         // nearest whole number and capped at the part count. With 600,000 points in 997 parts,
         // about 601.8 per part, this is 2.
         uint AantalTestsPerKeuzeTerzijdeVan1500 = (uint) (1500 / AantKeuzesPerPart + 0.5);
         if (AantalTestsPerKeuzeTerzijdeVan1500 > AantalParts)
            {
            AantalTestsPerKeuzeTerzijdeVan1500 = (uint) AantalParts;
            }
         int TeTestenGroepen;
         if (KeuzeOptie0NietTerugGekozen != 0)
            {
            TeTestenGroepen = PivotInputGroepenInfo.AantalGroepen;
            }
         else
            {
            // Groups from index 0 up to the group count minus the single-choice groups are tested.
            TeTestenGroepen = PivotInputGroepenInfo.AantalGroepen - PivotInputGroepenInfo.AantalGroepenMet1Keuze;
            }
         System.Diagnostics.Stopwatch Stopwatch = new System.Diagnostics.Stopwatch();
         for (int Groep = 0; Groep < TeTestenGroepen; Groep++)
            {
            string KeuzeTijdenString = ",|";
            long KleinsteKeuzetijd = long.MaxValue;
            byte KleinsteKeuzeKeuze = 0;
            long GrootsteKeuzetijd = long.MinValue;
            long Groep0Keuzetijd = 0;
            byte Keuze = PivotInputGroepenInfo.GroepStartIndexenRow[Groep];
            // A group's members occupy consecutive slots of KeuzesGegroepeerdRow, starting at its
            // start index.
            byte EindeKeuze = (byte) (Keuze + PivotInputGroepenInfo.GroepsAantallenRow[Groep] - 1);
            for (int KeuzeIX = Keuze; KeuzeIX <= EindeKeuze; KeuzeIX++)
               {
               byte KeuzeKeuze = PivotInputGroepenInfo.KeuzesGegroepeerdRow[KeuzeIX];
               ZetEvalInputWaarde(KeuzeKeuze, PivotInputGroepenInfo.AantalKeuzes, OuderNodeWaarden, PivotIndex,
                  TypologieIndex, ref Typologie);
               // The cursor is reset before each choice, so each timing restarts its part sequence
               // from the same state.
               BinaryWalkCursor.Reset();
               Stopwatch.Start();
               for (uint Combi = 0; Combi < AantalTestsPerKeuzeTerzijdeVan1500; Combi++)
                  {
                  // A part is the set of points congruent to its number modulo AantalParts; the
                  // loop walks them from the part number in steps of the part count.
                  for (ulong PuntNr = (ulong) BinaryWalkCursor.DoeStap(true); PuntNr < AantalInVlak; PuntNr += AantalParts)
                     {
                     // Fills the input values for this point with no cold cache; the node is then
                     // evaluated on them.
                     BepaalKeuzesInHypervlak(PuntNr, InputGroepenInfoList, PivotIndex,
                        TypologieIndex, eWcGrBronKoudeCache.Geen, InputKeuzeRow, OuderNodeWaarden, ref Typologie, out eWcGrKoudCacheDekking _);
                     EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Typologie);
                     }
                  }
               Stopwatch.Stop();
               long Tiks = Stopwatch.ElapsedTicks;
               Stopwatch.Reset();
               // The strict comparison keeps the earliest member on ties; KleinsteKeuzeKeuze holds
               // the slot index, not the choice value.
               if (Tiks < KleinsteKeuzetijd)
                  {
                  KleinsteKeuzetijd = Tiks;
                  KleinsteKeuzeKeuze = (byte) KeuzeIX;
                  }
               // The slowest time and the first member's time are tracked only for the log line.
               if (LOG_DETAILS_VAN_CACHING)
                  {
                  KeuzeTijdenString += "k=" + KeuzeKeuze + ",t=" + Tiks.ToString("N0") + "|";
                  if (Tiks > GrootsteKeuzetijd)
                     GrootsteKeuzetijd = Tiks;
                  if (KeuzeIX == Keuze)
                     Groep0Keuzetijd = Tiks;
                  }
               }
            if (LOG_DETAILS_VAN_CACHING)
               {
               string PercBestTwtTijdWinners;
               // Zero denominators are reported as text instead of being divided by.
               if (GrootsteKeuzetijd == 0)
                  {
                  PercBestTwtTijdWinners = "error:" + KleinsteKeuzetijd.ToString("N0") + "/0";
                  }
               else
                  {
                  PercBestTwtTijdWinners = ((double) KleinsteKeuzetijd / GrootsteKeuzetijd).ToString("P0");
                  }
               string PercBestTwtTijdEersteKeuze;
               if (Groep0Keuzetijd == 0)
                  {
                  PercBestTwtTijdEersteKeuze = "error:" + KleinsteKeuzetijd.ToString("N0") + "/0";
                  }
               else
                  {
                  PercBestTwtTijdEersteKeuze = ((double) KleinsteKeuzetijd / Groep0Keuzetijd).ToString("P0");
                  }
               DhDbLog.LogTrace("WG_GR_G_BBSTRPRIGR_TYDMEET", DhDbLogSeverity.vrIOC, ApplicatieGraphIdStr, "TijdMeting in Groep: "
               + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex + ",G=" + Groep + KeuzeTijdenString
               + ",PercB/F=" + PercBestTwtTijdEersteKeuze + ",PercB/W=" + PercBestTwtTijdWinners);
               }
            // Swaps the fastest member's slot with the group's first slot; the other members keep
            // their slots.
            if (Keuze != KleinsteKeuzeKeuze)
               {
               byte Wisselkeuze = PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze];
               PivotInputGroepenInfo.KeuzesGegroepeerdRow[Keuze] = PivotInputGroepenInfo.KeuzesGegroepeerdRow[KleinsteKeuzeKeuze];
               PivotInputGroepenInfo.KeuzesGegroepeerdRow[KleinsteKeuzeKeuze] = Wisselkeuze;
               }
            }
         }

      /// <summary>
      /// Replaces AantalParts with 2 to the power of its Log2, minus the
      /// PRIEM_ONDER_MACHT_VAN_2_ROW entry for that power, or with the same value for the next
      /// lower power when that lies nearer the requested count. If the result is not above
      /// MaxOuderNodeAantalKeuzes, and not above the largest group or choice count of the other
      /// inputs, it is raised to the first PRIEM_KLEIN_ROW entry above that largest count.
      /// AantalPartsHistory records the steps as '-&gt;', '-&gt;&gt;' and '-&gt;&gt;&gt;'.
      /// </summary>
      private static void MaakAantalPartsEenPriemgetal(
         List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, int PivotIndex,
         byte MaxOuderNodeAantalKeuzes, ref ulong AantalParts, out string AantalPartsHistory)
         {
         byte Z2AantalParts = DhDbTools.Log2(AantalParts, true);
         ulong Z2AantalPartsMachtVan2 = 1UL << Z2AantalParts;
         ulong TeZwaarOnderAantalPartsMachtVan2 = PRIEM_ONDER_MACHT_VAN_2_ROW[Z2AantalParts];
         ulong PriemAantalPartsOpOnderMachtVan2 = Z2AantalPartsMachtVan2 - TeZwaarOnderAantalPartsMachtVan2;
         AantalPartsHistory = AantalParts.ToString("N0") + "->" + PriemAantalPartsOpOnderMachtVan2.ToString("N0");
         // When the candidate overshoots, the candidate for the next lower power is compared with
         // it; the nearer one wins, and a tie keeps the upper one.
         if (PriemAantalPartsOpOnderMachtVan2 > AantalParts)
            {
            byte Z2AantalParts2 = (byte)(Z2AantalParts - 1u);
            ulong Z2AantalPartsMachtVan22 = Z2AantalPartsMachtVan2 >> 1;
            ulong TeZwaarOnderAantalPartsMachtVan22 = PRIEM_ONDER_MACHT_VAN_2_ROW[Z2AantalParts2];
            ulong PriemAantalPartsOpOnderMachtVan22 = Z2AantalPartsMachtVan22 - TeZwaarOnderAantalPartsMachtVan22;
            if (PriemAantalPartsOpOnderMachtVan2 - AantalParts > AantalParts - PriemAantalPartsOpOnderMachtVan22)
               {
               AantalPartsHistory = AantalPartsHistory + "->>" + PriemAantalPartsOpOnderMachtVan22.ToString("N0");
               PriemAantalPartsOpOnderMachtVan2 = PriemAantalPartsOpOnderMachtVan22;
               }
            }
         AantalParts = PriemAantalPartsOpOnderMachtVan2;
         // Only a part count not above the largest parent choice count goes through the search
         // below.
         if (AantalParts <= MaxOuderNodeAantalKeuzes)
            {
            byte MaxAantalKeuzes = 0;
            for (int ReedsIX = 0; ReedsIX < InputGroepenInfoList.Count; ReedsIX++)
               if (ReedsIX != PivotIndex)
                  {
                  byte AantalKeuzesInIX;
                  // For an input whose AantalGroepen is 255, the corrected choice count is used in
                  // place of its group count.
                  if (InputGroepenInfoList[ReedsIX].AantalGroepen == 255)
                     AantalKeuzesInIX = InputGroepenInfoList[ReedsIX].AantalKeuzesMetSkipOuderKeuze0Correctie;
                  else
                     AantalKeuzesInIX = InputGroepenInfoList[ReedsIX].AantalGroepen;
                  if (AantalKeuzesInIX > MaxAantalKeuzes)
                     MaxAantalKeuzes = AantalKeuzesInIX;
                  }
            if (AantalParts <= MaxAantalKeuzes)
               {
               // Search window in PRIEM_KLEIN_ROW comes from the index table, chosen by the
               // maximum divided by 16; for a maximum of 40 it runs from index
               // PRIEM_KLEIN_INDEX_ROW[2] through PRIEM_KLEIN_INDEX_ROW[3].
               int AantalPrimes = MaxAantalKeuzes >> 4;
               byte StartIndexPretKleinEenmalig = PRIEM_KLEIN_INDEX_ROW[AantalPrimes];
               byte EindIndexPretKleinEenmalig = PRIEM_KLEIN_INDEX_ROW[AantalPrimes + 1];
               for (int PriemIndex = StartIndexPretKleinEenmalig; PriemIndex <= EindIndexPretKleinEenmalig; PriemIndex++)
                  {
                  if (PRIEM_KLEIN_ROW[PriemIndex] > MaxAantalKeuzes)
                     {
                     AantalParts = PRIEM_KLEIN_ROW[PriemIndex];
                     AantalPartsHistory = AantalPartsHistory + "->>>" + AantalParts.ToString("N0");
                     break;
                     }
                  }
               // Asserts that the window held an entry above the maximum; if it did not,
               // AantalParts keeps its earlier value.
               DhDbLog.LogAssert(AantalParts > MaxAantalKeuzes, "WG_GR_G_VWHYPVLK_NOPRIEM");
               }
            }
         }
      }
   }
