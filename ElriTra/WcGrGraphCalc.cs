/*
 * Splits the choices of each input of a graph node into groups of choices that lead to the same
 * result, and produces the bookkeeping and log strings for those groups. VerzamelInfoVanOuderEdges
 * builds one WcGrInputGroepenInfoVoorEval per parent edge and per neighbour flag.
 * GeefInputCombiInfoVoorKeuzes counts the input combinations and may drop choice 0 of some
 * parents. AnalyseerInputGroepen then takes each input in turn as pivot, with the per-thread work
 * running through VerwerkHypervlakPart_MT. WisselInfoUitMetDeThreads and Hergroepeer refine a
 * pivot's groups under LOCK_ANALYSE_INPUTGROEPEN by splitting every group whose members got
 * different values. ZetGroepenBijKeuzes and related methods keep GroepPerKeuzeRow, where 255 means
 * no group yet, consistent with the group start and length rows.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using System.Threading;

namespace ElriTra
{
    public partial class WcGrGraph
    {
        /// <summary>
        /// Reorders KeuzesGegroepeerdRow[Start..End] in place so that every entry whose
        /// MogelijkeWaardenPerKeuzeRow value equals the value of the entry at Start ends up
        /// directly after Start, then returns the index of the last one. Example: values A,B,A,C,A
        /// at Start..End become A,A,A,C,B and the call returns Start+2. The order of the other
        /// entries is not preserved.
        /// </summary>
        private static byte MaakSubGroep(WcGrInputGroepenInfoVoorEval InputGroepenInfo, byte Start, byte End)
        {

            byte InputIndex = InputGroepenInfo.KeuzesGegroepeerdRow[Start];
            uint GroepMogelijkeWaarden = InputGroepenInfo.MogelijkeWaardenPerKeuzeRow[InputIndex];
            // When the Start entry carries the group-of-1 marker value, it is returned as a block
            // of its own, and other entries with the same marker are not gathered with it.
            if (GroepMogelijkeWaarden == MOGELIJKE_WAARDEN_GROEP_VAN_1) return Start;



            byte NextSplit = Start;
            for (int i = NextSplit + 1; i <= End; i++)
            {
                byte InputIndexI = InputGroepenInfo.KeuzesGegroepeerdRow[i];

                // NextSplit is always the last index of the block built so far, so a matching
                // entry is swapped into the slot right after that block.
                if (InputGroepenInfo.MogelijkeWaardenPerKeuzeRow[InputIndexI] == GroepMogelijkeWaarden)
                {
                    NextSplit++;
                    if (i != NextSplit)
                    {
                        byte TmpSwapInputIndex = InputGroepenInfo.KeuzesGegroepeerdRow[i];
                        InputGroepenInfo.KeuzesGegroepeerdRow[i] = InputGroepenInfo.KeuzesGegroepeerdRow[NextSplit];
                        InputGroepenInfo.KeuzesGegroepeerdRow[NextSplit] = TmpSwapInputIndex;
                    }
                }
            }

            // When no other entry matches, this is Start itself, which gives a block of length 1.
            return NextSplit;


        }

        //Start en End zijn indices in KeuzesgegroepeerdRow en wijzen altijd naar een InputIndex met onafhankelijke keuze; deze InputIndex moet in een of andere literal Groep gaan
        //cq mogelijk Groep worden ingedeeld in de InputGroepenInfo
        private void MaakSubGroepen(WcGrInputGroepenInfoVoorEval InputGroepenInfo, byte MoederGroep, byte Start, byte End, bool[] KeuzeIsGroepMet1KeuzeRow, ref string NewInternG1Str)
        {
            // Cuts the range Start..End into blocks with MaakSubGroep, one block per distinct
            // value, until End is reached. Example: values A,B,A,C,B at indices 4..8 become the
            // blocks 4..5 (A), 6..7 (B) and 8 (C). The first block stays in MoederGroep and the
            // other two are appended as new groups.
            bool First = true;
            while (true)
            {
                byte TopIndex = MaakSubGroep(InputGroepenInfo, Start, End);
                if (First)
                {
                    // When the first block already reaches End, all members share one value and
                    // MoederGroep keeps its start and length unchanged.
                    if (TopIndex == End)
                    {
                        //Niets gesplitst, alles in een groep bij elkaar gelaten; we moeten niets doen,
                        //de MoederGroep blijft staan zoals die toegekend is
                        break; //WHILE
                    }

                    //De eerste groep wordt opgezet als bestaande groep (met zijn MoederGroepnr)
                    byte ChildGroupLen = (byte)(TopIndex - Start + 1);
                    // The first block keeps the mother group's slot and start index; only its
                    // length shrinks to the block length.
                    InputGroepenInfo.GroepsAantallenRow[MoederGroep] = ChildGroupLen;
                    if (ChildGroupLen == 1)
                    {
                        // Every new group of length 1 is counted and possibly flagged through
                        // MaakSubGroepMetLengte1, both for the first block and for later ones.
                        MaakSubGroepMetLengte1(Start, InputGroepenInfo, KeuzeIsGroepMet1KeuzeRow, ref NewInternG1Str);
                    }
                    Start = (byte)(TopIndex + 1);

                    First = false;
                }
                else
                {
                    byte ChildGroupLen = (byte)(TopIndex - Start + 1);
                    // Later blocks are appended at index AantalGroepen, so the start and length
                    // rows must have room for the extra groups.
                    InputGroepenInfo.GroepStartIndexenRow[InputGroepenInfo.AantalGroepen] = Start;
                    InputGroepenInfo.GroepsAantallenRow[InputGroepenInfo.AantalGroepen] = ChildGroupLen;
                    InputGroepenInfo.AantalGroepen++;
                    if (ChildGroupLen == 1)
                    {
                        MaakSubGroepMetLengte1(Start, InputGroepenInfo, KeuzeIsGroepMet1KeuzeRow, ref NewInternG1Str);
                    }

                    // The loop only ends when a block reaches End, and MaakSubGroep always returns
                    // at least Start, so each pass moves Start forward by one or more.
                    if (TopIndex == End)
                    {
                        break; //WHILE
                    }
                    Start = (byte)(TopIndex + 1);
                }
            }
        }

        /// <summary>
        /// Records a group that has a single member: the group-of-1 count always goes up, but the
        /// input's flag in KeuzeIsGroepMet1KeuzeRow is set only when its value is not the
        /// group-of-1 marker.
        /// </summary>
        private void MaakSubGroepMetLengte1(byte Start, WcGrInputGroepenInfoVoorEval InputGroepenInfo, bool[] KeuzeIsGroepMet1KeuzeRow, ref string NewInternG1Str)
        {
            InputGroepenInfo.AantalGroepenMet1Keuze++;

            byte InputIndex = InputGroepenInfo.KeuzesGegroepeerdRow[Start];
            if (InputGroepenInfo.MogelijkeWaardenPerKeuzeRow[InputIndex] != MOGELIJKE_WAARDEN_GROEP_VAN_1)
            {
                // Volatile.Write keeps this store from being reordered, so that other threads
                // reading this shared row see the flag in order.
                System.Threading.Volatile.Write(ref KeuzeIsGroepMet1KeuzeRow[InputIndex], true);
                // The list of flagged inputs is built only when detailed cache logging is on;
                // Hergroepeer logs it as a separate trace.
                if (LOG_DETAILS_VAN_CACHING) NewInternG1Str += InputIndex.ToString() + "|";
            }
        }

        /// <summary>
        /// Runs the analysis once per input, taking the inputs in the order given by
        /// InputGroepenSorteerInfoList. For each input it fills PivotVolgordeRow with the input's
        /// id and lets VerwerkHypervlak do the evaluations. AantalEvalsTotaal is the sum of the
        /// per-pivot evaluation counts, and AantalInputCombinatiesKrimpend is passed on by
        /// reference to each pivot run.
        /// </summary>
        private void AnalyseerInputGroepen(
                        WcGrGraphNode Node,
                        List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
                        List<WcGrNodeInputWaarde> OuderNodeWaarden,
                        byte[] InputKeuzeRow,
                        List<WcGrInputGroepenSorteerInfo> InputGroepenSorteerInfoList,
                        int TypologieIndex,
                        byte NBits,
                        ref ulong AantalInputCombinatiesKrimpend,
                        out long AantalEvalsTotaal,
                        out int AantInputsMetBerekendeRepresentant,
                        char[] AnalyseMethodeRow,
                        char[] PivotVolgordeRow
                        )
        {
            // There are 62 single-character ids, so inputs with index 62 or higher are shown as
            // '-' in PivotVolgordeRow.
            const string MOGELIJKE_PIVOT_IDS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

            AantInputsMetBerekendeRepresentant = 0;
            AantalEvalsTotaal = 0;

            int InputGroepenInfoCount = InputGroepenInfoList.Count;
            byte Typologie;
            // Both branches start Typologie at 0; when there is a typology input, its value is set
            // for each choice combination while the evaluation runs.
            if (TypologieIndex < 0)
            {
                Typologie = 0;
            }
            else
            {
                Typologie = 0; //wordt bij elke keuze-combinatie ingevuld
            }





            WcGrTuningVoorInputGroepenAnalyse Tuning;
            // The tuning set, which holds the progress and end reporting intervals among other
            // values, depends on whether the node's cold cache comes from a new KC1.
            if (BepaalBronKoudeCache(Node) == WcGrGraph.eWcGrBronKoudeCache.NieuweKC1)
            {
                Tuning = GraphSettings.TUNING_ANALYSE_MET_KC1;
            }
            else
            {
                Tuning = GraphSettings.TUNING_ANALYSE_ZONDER_KC1;
            }
            int TdZonderMeldenField = Tuning.MELD_PROGRESSIE_TIJDSTAP_SECONDEN;


            int AantalEvalsSindsMelding = 0;
            bool IsGemeld = false;

            // Computed once before the loop, because the group sizes it reads are not changed by
            // the loop itself.
            byte MaxOuderNodeAantalKeuzes = BepaalMaxOuderNodeAantalKeuzes(InputGroepenInfoList);
            DateTime StartNow = DateTime.UtcNow;
            DateTime PrevNow = StartNow;
            DateTime NextNow = StartNow.AddSeconds(TdZonderMeldenField);

            for (int InputSorteerInfoIndex = 0; InputSorteerInfoIndex < InputGroepenInfoCount; InputSorteerInfoIndex++)
            {
                int InputIndex = InputGroepenSorteerInfoList[InputSorteerInfoIndex].InputIndex;
                WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo = InputGroepenInfoList[InputIndex];
                if (InputIndex < MOGELIJKE_PIVOT_IDS.Length)
                {
                    PivotVolgordeRow[InputSorteerInfoIndex] = MOGELIJKE_PIVOT_IDS[InputIndex];
                }
                else
                {
                    PivotVolgordeRow[InputSorteerInfoIndex] = '-';
                }

                VerwerkHypervlak(Node, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, InputIndex, InputSorteerInfoIndex, PivotInputGroepenInfo, Typologie, TypologieIndex, NBits, MaxOuderNodeAantalKeuzes, ref AantalInputCombinatiesKrimpend, ref AantalEvalsSindsMelding, out long AantalEvalsVoorPivot, AnalyseMethodeRow, ref AantInputsMetBerekendeRepresentant, Tuning);
                AantalEvalsTotaal += AantalEvalsVoorPivot;

                DateTime NowTmp = DateTime.UtcNow;
                bool NuTijdVoorMelding = false;
                // Progress is logged at most once per interval. If the first pivot alone already
                // ran past the first deadline, IsGemeld stays true and every later pivot is
                // logged.
                if (IsGemeld == false && NowTmp > NextNow)
                {
                    if (InputSorteerInfoIndex == 0)
                    {
                        IsGemeld = true;
                    }
                    else
                    {
                        NuTijdVoorMelding = true;
                        TimeSpan LogTijdOver = NowTmp - NextNow;
                        // The deadline skips whole intervals that have already passed. Example:
                        // with an interval of 60 s, now being 150 s past NextNow gives 2, so
                        // NextNow moves 180 s forward and the next deadline is 30 s from now.
                        int AantalTdZonderMeldenFieldTijdOver = (int)(LogTijdOver.TotalSeconds / TdZonderMeldenField);
                        NextNow = NextNow.AddSeconds((AantalTdZonderMeldenFieldTijdOver + 1) * TdZonderMeldenField);
                    }

                }

                if (IsGemeld || NuTijdVoorMelding)
                {
                    string KeuzeIngroepenVan = ",#K=" + PivotInputGroepenInfo.AantalKeuzesLogString + ",#G=" + PivotInputGroepenInfo.AantalGroepen.ToString() + ",#G1=" + PivotInputGroepenInfo.AantalGroepenMet1Keuze.ToString();
                    string IngroepenVanGroepen = MaakGroepenString(PivotInputGroepenInfo);

                    TimeSpan AnalyseTijd = NowTmp - StartNow;
                    TimeSpan AnalyseTijdVoorPivot = NowTmp - PrevNow;
                    string AnalyseTijdStr = AnalyseTijd.ToString(TIMESPAN_STRINGFORMAT);
                    string AnalyseTijdVorigePivotStr = AnalyseTijdVoorPivot.ToString(TIMESPAN_STRINGFORMAT);
                    // The rates are evaluations per minute, for the whole run so far and for this
                    // pivot alone.
                    double AantalEvalsPerMinuut = AantalEvalsTotaal / AnalyseTijd.TotalMinutes;
                    double AantalEvalsPerMinuutVoorPivot = AantalEvalsVoorPivot / AnalyseTijdVoorPivot.TotalMinutes;

                    DhDbLog.LogTrace("WG_GR_G_ANINPGR_PIVOTPRGRS", DhDbLogSeverity.Normal, this.ApplicatieGraphIdStr,
                        "Analyseren InputGroepen, Pivot klaar: " + Node.GeefNodeIdStr()
                        + ",pivot=" + InputIndex.ToString() + ",inputnr=" + InputSorteerInfoIndex.ToString() + " in #"
                        + InputGroepenInfoCount.ToString() + ",t=" + AnalyseTijdStr + ",dt=" + AnalyseTijdVorigePivotStr
                        + ",#Eval voor Pivot=" + AantalEvalsVoorPivot.ToString("N0") + "(" + AantalEvalsPerMinuutVoorPivot.ToString("N0") + "/min)"
                        + ",#Evaltotaal=" + AantalEvalsTotaal.ToString("N0") + "(" + AantalEvalsPerMinuut.ToString("N0") + "/min)"
                        + KeuzeIngroepenVan + ",groepen=" + IngroepenVanGroepen);
                }
                // PrevNow is updated after every pivot, logged or not, so dt in the log always
                // covers just the last pivot.
                PrevNow = NowTmp;
            }


            TimeSpan TotaleTijd = DateTime.UtcNow - StartNow;
            // A closing summary is logged only for analyses that ran longer than the tuning
            // threshold.
            if (TotaleTijd.TotalSeconds > Tuning.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN)
            {
                string AnalyseTijdStr = TotaleTijd.ToString(TIMESPAN_STRINGFORMAT);
                double AantalEvalsPerMinuut = AantalEvalsTotaal / TotaleTijd.TotalMinutes;

                DhDbLog.LogTrace("WG_GR_G_ANINPGR_END", DhDbLogSeverity.Normal, this.ApplicatieGraphIdStr,
                    "Klaar met analyseren InputGroepen: " + Node.GeefNodeIdStr()
                    + ",#input=" + InputGroepenInfoCount.ToString()
                    + ",t=" + AnalyseTijdStr
                    + ",#Evaltotaal=" + AantalEvalsTotaal.ToString("N0") + ",#Eval/min=" + AantalEvalsPerMinuut.ToString("N0")
                    );
            }
        }

        /// <summary>
        /// Returns the largest effective choice count over all inputs, where choice 0 is left out
        /// when it is skipped; an empty list gives 0.
        /// </summary>
        private static byte BepaalMaxOuderNodeAantalKeuzes(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList)
        {
            byte Resultaat = 0;
            for (int i = 0; i < InputGroepenInfoList.Count; i++)
            {
                WcGrInputGroepenInfoVoorEval NodeInfo = InputGroepenInfoList[i];
                if (NodeInfo.AantalKeuzesMetSkipOuderKeuze0Correctie > Resultaat) Resultaat = NodeInfo.AantalKeuzesMetSkipOuderKeuze0Correctie;
            }
            return Resultaat;
        }




        /// <summary>
        /// Merges one thread's result for a pivot into the shared pivot groups under
        /// LOCK_ANALYSE_INPUTGROEPEN. The thread's group per choice becomes the pivot's value per
        /// choice, then Hergroepeer splits groups whose members differ. Finally GroepPerKeuzeRow is
        /// rewritten with the possibly changed group numbers, so the thread's next pivot run starts
        /// from the shared result. Returns true when the number of groups changed.
        /// </summary>
        private bool WisselInfoUitMetDeThreads(WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo, bool[] KeuzeIsGroepMet1KeuzeRow, byte[] GroepPerKeuzeRow, int ThreadNr, WcGrGraphNode Node, int PivotIndex)
        {
            bool FixCache;
            lock (LOCK_ANALYSE_INPUTGROEPEN)
            {
                // Kopieer de bij de pivot horende groep per keuze naar de MogelijkeWaardenPerKeuzeRow van de pivot-InputGroepenInfo
                for (int i = PivotInputGroepenInfo.SkipOuderKeuze0Correctie; i < PivotInputGroepenInfo.AantalKeuzes; i++)
                {
                    // Starting at SkipOuderKeuze0Correctie leaves choice 0 out when it is skipped.
                    PivotInputGroepenInfo.MogelijkeWaardenPerKeuzeRow[i] = GroepPerKeuzeRow[i];
                }

                FixCache = Hergroepeer(PivotInputGroepenInfo, KeuzeIsGroepMet1KeuzeRow, ThreadNr, Node, PivotIndex);

                //De groepsnummering kan gewijzigd zijn; daarom ook de per keuze groepsinfo ververst,
                //ivm de volgende PivotRun in this ThreadNr
                for (byte GroepIndex = 0; GroepIndex < PivotInputGroepenInfo.AantalGroepen; GroepIndex++)
                {
                    // Every choice of every group is visited, so after this loop GroepPerKeuzeRow
                    // matches the new start and length rows.
                    byte KeuzesStart = PivotInputGroepenInfo.GroepStartIndexenRow[GroepIndex];
                    byte KeuzesEnd = (byte)(KeuzesStart + PivotInputGroepenInfo.GroepsAantallenRow[GroepIndex] - 1);
                    for (int i = KeuzesStart; i <= KeuzesEnd; i++)
                    {
                        byte Keuze = PivotInputGroepenInfo.KeuzesGegroepeerdRow[i];
                        GroepPerKeuzeRow[Keuze] = GroepIndex;
                    }
                }
            }

            return FixCache;
        }



        /// <summary>
        /// Splits every group of the input whose members have different values in
        /// MogelijkeWaardenPerKeuzeRow, then hands the enlarged group list to HerOrdenGroepen.
        /// </summary>
        private bool Hergroepeer(WcGrInputGroepenInfoVoorEval InputGroepenInfo, bool[] KeuzeIsGroepMet1KeuzeRow, int ThreadNr, WcGrGraphNode Node, int PivotIndex)
        {
            string InternG1Str = null;


            byte GroepenCountVoorSplit = InputGroepenInfo.AantalGroepen;
            // The groups to split are taken to be the first AantalGroepen minus
            // AantalGroepenMet1Keuze groups, so groups of length 1 are expected at the end; the
            // assert below checks this for each one.
            byte GroepenCountTeSplitsen = (byte)(GroepenCountVoorSplit - InputGroepenInfo.AantalGroepenMet1Keuze);
            for (int GroepIndex = 0; GroepIndex < GroepenCountTeSplitsen; GroepIndex++)
            {
                DhDbLog.LogAssert(InputGroepenInfo.GroepsAantallenRow[GroepIndex] != 1, "WG_GR_G_HERGROPER_NINGNEQ1");
                byte Start = InputGroepenInfo.GroepStartIndexenRow[GroepIndex];
                byte End = (byte)((Start + InputGroepenInfo.GroepsAantallenRow[GroepIndex] - 1));
                // MaakSubGroepen may append new groups and raise AantalGroepenMet1Keuze, but the
                // loop bound was fixed beforehand, so appended groups are not split again in this
                // pass.
                MaakSubGroepen(InputGroepenInfo, (byte)GroepIndex, Start, End, KeuzeIsGroepMet1KeuzeRow, ref InternG1Str);
            }

            // HerOrdenGroepen gets the group count from before the split, which marks where the
            // appended groups begin.
            HerOrdenGroepen(InputGroepenInfo, GroepenCountVoorSplit);

            if (LOG_DETAILS_VAN_CACHING && InternG1Str != null)
            {
                DhDbLog.LogTrace("WG_GR_G_HERGROPER_GRL1INTBR", DhDbLogSeverity.Normal, this.ApplicatieGraphIdStr,
                    "Groepen met lengte 1 intern en broadcast: " + Node.GeefNodeIdStr()
                    + ",pivot=" + PivotIndex.ToString() + ",thread=" + ThreadNr.ToString()
                    + ",keuzes=|" + InternG1Str);
            }

            // Groups are only ever added here, so a changed count means at least one group was
            // split.
            return !(GroepenCountVoorSplit == InputGroepenInfo.AantalGroepen);
        }




        /// <summary>
        /// Writes the groups of all inputs as one trace line, one MaakGroepenString block per
        /// input; string concatenation treats the initial null as empty.
        /// </summary>
        private static void PrintGroepen(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList)
        {
            string Str = null;
            for (int InputGroepenInfoIndex = 0; InputGroepenInfoIndex < InputGroepenInfoList.Count; InputGroepenInfoIndex++)
            {
                WcGrInputGroepenInfoVoorEval Item = InputGroepenInfoList[InputGroepenInfoIndex];
                Str += MaakGroepenString(Item);
            }
            DhDbLog.LogTrace("WG_GR_G_PRTGRPS_GROEPEN", DhDbLogSeverity.Normal, "Groepen=" + Str);
        }

        /// <summary>
        /// Formats the groups as "{[0=3+5][1=2]}": the group index, then the choice numbers of its
        /// members joined with '+', in their order in KeuzesGegroepeerdRow.
        /// </summary>
        private static string MaakGroepenString(WcGrInputGroepenInfoVoorEval InputGroepenInfo)
        {
            string Resultaat = "{";

            // An AantalGroepen of 255 is shown as QUATANO instead of a list.
            if (InputGroepenInfo.AantalGroepen == 255)
            {
                Resultaat += "QUATANO";
            }
            else
            {
                for (int InputGroepenInfoIndex = 0; InputGroepenInfoIndex < InputGroepenInfo.AantalGroepen; InputGroepenInfoIndex++)
                {
                    Resultaat += "[" + InputGroepenInfoIndex.ToString() + "=";

                    byte GroepInfoStart = InputGroepenInfo.GroepStartIndexenRow[InputGroepenInfoIndex];
                    byte GroepInfoEnd = (byte)(GroepInfoStart + InputGroepenInfo.GroepsAantallenRow[InputGroepenInfoIndex] - 1);
                    for (int KeuzesGegroepeerdIndex = GroepInfoStart; KeuzesGegroepeerdIndex <= GroepInfoEnd; KeuzesGegroepeerdIndex++)
                    {
                        byte InputIndex = InputGroepenInfo.KeuzesGegroepeerdRow[KeuzesGegroepeerdIndex];
                        if (KeuzesGegroepeerdIndex != GroepInfoStart) Resultaat += "+";
                        Resultaat += InputIndex.ToString();
                    }
                    Resultaat += "]";

                }
            }

            Resultaat += "}";
            return Resultaat;
        }

        /// <summary>
        /// Counts the input combinations twice: the exact product of all choice counts, and a
        /// product in which inputs with SkipOuderKeuze0Correctie contribute one choice less. It
        /// uses the reduced count only when that saves enough. Example: inputs with 3, 4 (skipped)
        /// and 2 choices give an exact count of 24 and a reduced count of 3×3×2=18, with InfoStr
        /// "[3x4-x2=18/24/lo]" when the skip is applied. With "/hi" the reduced count was rejected.
        /// </summary>
        private void GeefInputCombiInfoVoorKeuzes(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, out string InfoStr, out ulong AantalInputCombinaties, out bool Overflow)
        {
            ulong AantalExactVoorInput = 1;
            ulong AantalMetSkipOuderKeuze0VoorInput = 1;
            bool AantalExactVoorInputOverflow = false;
            bool AantalMetSkipOuderKeuze0VoorInputOverflow = false;
            bool Skip0Gekozen = false;
            WcGrGraphEdge OuderEdge = null;
            byte SkipUderKeuze0Correctie = 0;



            InfoStr = "[";



            for (int InputGroepenInfoIndex = 0; InputGroepenInfoIndex < InputGroepenInfoList.Count; InputGroepenInfoIndex++)
            {
                WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[InputGroepenInfoIndex];
                byte InfoAantalKeuzes = Info.AantalKeuzes;
                if (InputGroepenInfoIndex != 0)
                {
                    InfoStr += "x";
                }
                InfoStr += InfoAantalKeuzes.ToString();

                // Consecutive inputs that come from the same parent edge, one per neighbour, take
                // the correction decided for the first of them, so they are consistent with each
                // other.
                WcGrGraphEdge OuderEdgeVoorVorigeInput = Info.OuderEdge;
                if (OuderEdgeVoorVorigeInput != null)
                {
                    if (OuderEdgeVoorVorigeInput != OuderEdge)
                    {
                        WcGrGraphNode Node = (WcGrGraphNode)OuderEdgeVoorVorigeInput.QHoortBijOuderNode.QHead.Data;
                        // Choice 0 is dropped only when the parent has marked option 0 as dead,
                        // the setting allows it, and the edge is not of type C or the parent's
                        // cache is finished. Otherwise the correction already in Info is left as
                        // it is.
                        if (Node.Optie0IsDood && GraphSettings.STA_SKIPOUDERKEUZE0_TOE == true)
                        {
                            if (OuderEdgeVoorVorigeInput.EdgeType != WcGrGraphEdge.eWcGrEdgeType.C || Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CacheKlaar))
                            {
                                Info.SkipOuderKeuze0Correctie = 1;
                            }
                        }
                        OuderEdge = OuderEdgeVoorVorigeInput;
                        SkipUderKeuze0Correctie = Info.SkipOuderKeuze0Correctie;
                    }
                    else
                    {
                        Info.SkipOuderKeuze0Correctie = SkipUderKeuze0Correctie;
                    }
                }

                if (Info.SkipOuderKeuze0Correctie == 1)
                {
                    InfoStr += "-";
                    if (Skip0Gekozen == false)
                    {
                        Skip0Gekozen = true;
                        // The reduced product starts from the exact product of the inputs before
                        // the first skipped input, which all contributed their full choice count.
                        AantalMetSkipOuderKeuze0VoorInput = AantalExactVoorInput;
                        AantalMetSkipOuderKeuze0VoorInputOverflow = AantalExactVoorInputOverflow;
                    }
                }

                // Once a product has overflowed it is not multiplied further; the overflow flag is
                // what the later decisions read.
                if (AantalExactVoorInputOverflow == false) AantalExactVoorInput = VermenigvuldigUlongMetByte(AantalExactVoorInput, InfoAantalKeuzes, out AantalExactVoorInputOverflow);
                if (Skip0Gekozen == true && AantalMetSkipOuderKeuze0VoorInputOverflow == false)
                {
                    // The cast to byte subtracts the correction (0 or 1) from the choice count of
                    // this input only.
                    AantalMetSkipOuderKeuze0VoorInput = VermenigvuldigUlongMetByte(AantalMetSkipOuderKeuze0VoorInput,
                        (byte)(InfoAantalKeuzes - Info.SkipOuderKeuze0Correctie), out AantalMetSkipOuderKeuze0VoorInputOverflow);
                }
            }


            InfoStr += "=";

            bool ToepassenSkipOptie0 = false;
            if (Skip0Gekozen)
            {


                if (AantalMetSkipOuderKeuze0VoorInputOverflow)
                {
                    InfoStr += "SUPEROVERFLOW/";
                    AantalMetSkipOuderKeuze0VoorInput = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;
                }
                else
                {
                    InfoStr += AantalMetSkipOuderKeuze0VoorInput.ToString("N0") + "/";
                }


                // The skip is never applied when the reduced count overflowed. It is always
                // applied when only the exact count overflowed. Otherwise the saving must reach
                // both the absolute threshold and the relative threshold times the exact count.
                if (AantalMetSkipOuderKeuze0VoorInputOverflow == false)
                {
                    if (AantalExactVoorInputOverflow)
                    {
                        ToepassenSkipOptie0 = true;
                    }
                    else
                    {
                        ulong Delta = AantalExactVoorInput - AantalMetSkipOuderKeuze0VoorInput;
                        ToepassenSkipOptie0 = Delta >= GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0 && Delta >= GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0 * AantalExactVoorInput;
                    }
                }

                if (ToepassenSkipOptie0)
                {
                    AantalInputCombinaties = AantalMetSkipOuderKeuze0VoorInput;
                    Overflow = AantalMetSkipOuderKeuze0VoorInputOverflow;
                    for (int InputGroepenInfoIndex = 0; InputGroepenInfoIndex < InputGroepenInfoList.Count; InputGroepenInfoIndex++)
                    {
                        WcGrInputGroepenInfoVoorEval Item = InputGroepenInfoList[InputGroepenInfoIndex];
                        if (Item.SkipOuderKeuze0Correctie == 1)
                        {
                            // Only inputs with a correction of 1 are adjusted by
                            // PasAanVoorSkipOuderKeuze0 for the skipped choice.
                            Item.PasAanVoorSkipOuderKeuze0();
                        }
                    }
                }
                else
                {
                    AantalInputCombinaties = AantalExactVoorInput;
                    Overflow = AantalExactVoorInputOverflow;
                    for (int InputGroepenInfoIndex = 0; InputGroepenInfoIndex < InputGroepenInfoList.Count; InputGroepenInfoIndex++)
                    {
                        // When the saving is too small, every input's correction is cleared, so
                        // later code treats all choices as present.
                        InputGroepenInfoList[InputGroepenInfoIndex].SkipOuderKeuze0Correctie = 0;
                    }
                }
            }
            else
            {
                AantalInputCombinaties = AantalExactVoorInput;
                Overflow = AantalExactVoorInputOverflow;
            }

            if (AantalExactVoorInputOverflow)
            {
                InfoStr += "SUPEROVERFLOW";
                AantalExactVoorInput = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;
            }
            else
            {
                InfoStr += AantalExactVoorInput.ToString("N0");
            }
            // The "/lo" or "/hi" suffix only appears when at least one input could skip choice 0:
            // "lo" means the reduced count was chosen, "hi" means the exact one.
            if (Skip0Gekozen)
            {
                if (ToepassenSkipOptie0)
                {
                    InfoStr += "/lo";
                }
                else
                {
                    InfoStr += "/hi";
                }
            }
            InfoStr += "]";
        }

        /// <summary>
        /// Multiplies the group counts of all inputs and shows each input as groups.groups-of-1.
        /// Example: 2.1 and 3.0 give "[2.1x3.0=6(25.000%)]" against a reference of 24.
        /// </summary>
        private static void GeefInputCombiInfoVoorGroepen(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, ulong ReferentieAantInputCombi, out string InfoStr, out ulong AantalInputCombinaties, out bool Overflow)
        {
            InfoStr = "[";
            AantalInputCombinaties = 1;
            Overflow = false;

            for (int i = 0; i < InputGroepenInfoList.Count; i++)
            {
                WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[i];
                byte AantalGroepen = Info.AantalGroepen;

                string S = AantalGroepen.ToString() + "." + Info.AantalGroepenMet1Keuze.ToString();

                // After an overflow the product is frozen and later reported as SUPEROVERFLOW
                // together with the marker value.
                if (Overflow == false)
                {
                    AantalInputCombinaties = VermenigvuldigUlongMetByte(AantalInputCombinaties, AantalGroepen, out Overflow);
                }
                if (i != 0)
                {
                    InfoStr += "x";
                }
                InfoStr += S;
            }


            if (Overflow)
            {
                InfoStr += "=SUPEROVERFLOW]";
                AantalInputCombinaties = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;
            }
            else
            {
                // The percentage compares the grouped combination count with the reference count,
                // such as the choice-based count.
                double P = (double)AantalInputCombinaties / (double)ReferentieAantInputCombi * 100.0;
                InfoStr += "=" + AantalInputCombinaties.ToString("N0") + "(" + P.ToString("F3") + "%)]";


            }


        }




        /// <summary>
        /// Fills GroepPerKeuzeRow from the group rows. It expects every entry to be 255 on entry,
        /// and the asserts and the exception in ZetGroepenBijKeuzesSub enforce this.
        /// </summary>
        private void ZetGroepenBijKeuzes(WcGrInputGroepenInfoVoorEval InputGroepenInfo, WcGrGraphNode Node, int PivotIndex)
        {
            // When there are as many groups as effective choices, each choice is its own group,
            // and the rows are set directly with an identity layout.
            if (InputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie == InputGroepenInfo.AantalGroepen)
            {
                //GroepsLengte is overal 1
                DhDbLog.LogAssert(InputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie == InputGroepenInfo.AantalGroepenMet1Keuze, "WG_GR_G_ZGRBKZ_NGRMT1KZ");
                for (byte i = 0; i < InputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie; i++)
                {
                    // Choice i+SkipOuderKeuze0Correctie becomes group i, so with choice 0 skipped,
                    // group 0 holds choice 1.
                    byte InputIndex = (byte)(i + InputGroepenInfo.SkipOuderKeuze0Correctie);
                    DhDbLog.LogAssert(InputGroepenInfo.GroepsAantallenRow[i] == 1, "WG_GR_G_ZGRBKZ_GRPSIZ");
                    InputGroepenInfo.GroepStartIndexenRow[i] = InputIndex;
                    InputGroepenInfo.KeuzesGegroepeerdRow[InputIndex] = InputIndex;
                    DhDbLog.LogAssert(InputGroepenInfo.GroepPerKeuzeRow[InputIndex] == 255, "WG_GR_G_ZGRBKZ_ALGEZET");
                    InputGroepenInfo.GroepPerKeuzeRow[InputIndex] = i;
                }
                return;

            }

            ZetGroepenBijKeuzesSub(InputGroepenInfo, Node, PivotIndex);
            // A single group means that every choice of this input led to the same result, which
            // is logged as a low-severity warning.
            if (InputGroepenInfo.AantalGroepen == 1)
            {
                string MeldStr = Node.GeefNodeIdStr(true, true) + ": blijkt onafhankelijk van input: " + InputGroepenInfo.GeefInputStr() + ",pivot=" + PivotIndex.ToString();
                DhDbLog.LogWarning("WG_GR_G_ZGRBKZ_ONAFHINP", DhDbLogSeverity.Low, this.ApplicatieGraphIdStr, MeldStr);
            }
            else
            {
                MaakGroepenNummeringDeterministisch(InputGroepenInfo);
            }
        }

        /// <summary>
        /// Marks each choice in GroepPerKeuzeRow with the index of the group that contains it. A
        /// choice that is already marked lies in two groups, and this throws a DhDbException that
        /// carries the group layout.
        /// </summary>
        private void ZetGroepenBijKeuzesSub(WcGrInputGroepenInfoVoorEval InputGroepenInfo, WcGrGraphNode Node, int PivotIndex)
        {
            int CountZetGroepBitPerInput = 0;
            int CountZetGroepBitPerInputMetLengte1 = 0;
            for (int GroepIndex = 0; GroepIndex < InputGroepenInfo.AantalGroepen; GroepIndex++)
            {
                byte GroepStart = InputGroepenInfo.GroepStartIndexenRow[GroepIndex];
                byte GroepEnd = (byte)(GroepStart + InputGroepenInfo.GroepsAantallenRow[GroepIndex] - 1);
                if (GroepStart == GroepEnd) CountZetGroepBitPerInputMetLengte1++;

                for (int GroepInfoIndex = GroepStart; GroepInfoIndex <= GroepEnd; GroepInfoIndex++)
                {
                    byte InputIndex = InputGroepenInfo.KeuzesGegroepeerdRow[GroepInfoIndex];

                    if (InputGroepenInfo.GroepPerKeuzeRow[InputIndex] != 255)
                    {
                        string S = Node.GeefNodeIdStr() + ": Inconsistente groepen-info: pivot=" + PivotIndex.ToString()
                            + ",input=" + InputGroepenInfo.GeefInputStr() + ",groepen=" + MaakGroepenString(InputGroepenInfo);
                        throw new DhDbException("WG_GR_G_ZGRBKZS_ALGEZET", DhDbLogSeverity.Soft, this.ApplicatieGraphIdStr, S, null);
                    }
                    InputGroepenInfo.GroepPerKeuzeRow[InputIndex] = (byte)GroepIndex;
                    CountZetGroepBitPerInput++;
                }
            }

            // Afterwards every effective choice must have been marked once, and the number of
            // single-member groups must match AantalGroepenMet1Keuze.
            DhDbLog.LogAssert(CountZetGroepBitPerInput == InputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie, "WG_GR_G_ZGRBKZS_NGEZET");
            DhDbLog.LogAssert(CountZetGroepBitPerInputMetLengte1 == InputGroepenInfo.AantalGroepenMet1Keuze, "WG_GR_G_ZGRBKZS_NGRMT1KZ");
        }

        /// <summary>
        /// Runs the same marking as a check only: an inconsistency is logged together with the
        /// thread and context instead of being thrown. Afterwards GroepPerKeuzeRow is reset to 255,
        /// so a later ZetGroepenBijKeuzes still finds it empty.
        /// </summary>
        private void CheckConsistentieGroepen(WcGrInputGroepenInfoVoorEval InputGroepenInfo, WcGrGraphNode Node, int PivotIndex, int ThreadNr, string Context)
        {
            try
            {
                ZetGroepenBijKeuzesSub(InputGroepenInfo, Node, PivotIndex);
            }
            catch
            {
                DhDbLog.LogError("WG_GR_G_CHCONGRP_GRPINCONS", DhDbLogSeverity.Soft, this.ApplicatieGraphIdStr,
                    "Groepen niet consistent: Thread=" + ThreadNr.ToString() + ", " + Context);
            }
            // The reset covers all AantalKeuzes, including choice 0 when it is skipped, and also
            // runs after a throw that stopped partway.
            for (int i = 0; i < InputGroepenInfo.AantalKeuzes; i++) InputGroepenInfo.GroepPerKeuzeRow[i] = 255; //Reset voor de inconsistentie-check
        }


        /// <summary>
        /// Reads the typology dependence and the choice count from a keuze node, or the set count
        /// from a set node; for any other node type it asserts and returns false and 0.
        /// </summary>
        private static void VerzamelNodeInfo(iWcGrApplicatieNode AplNode, out bool IsTypologieAfhankelijk, out byte NodeAantalBits)
        {
            if (AplNode is WcGrKeuzeNode)
            {
                WcGrKeuzeNode ApplKeuzeNode = (WcGrKeuzeNode)AplNode;
                IsTypologieAfhankelijk = ApplKeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk;
                NodeAantalBits = ApplKeuzeNode.AantalKeuzes;
            }
            else if (AplNode is WcGrSetNode)
            {
                WcGrSetNode ApplSetNode = (WcGrSetNode)AplNode;
                IsTypologieAfhankelijk = ApplSetNode.MogelijkeSetsIsTypologieAfhankelijk;
                NodeAantalBits = ApplSetNode.AantalSets;
            }
            else
            {
                DhDbLog.LogAssert(false, "WG_GR_G_VZNODINF_APLNODTP");
                IsTypologieAfhankelijk = false;
                NodeAantalBits = 0;
            }
        }


        /// <summary>
        /// Walks the node's parent edges and adds one input per edge, or one per neighbour bit, to
        /// InputGroepenInfoList and OuderNodeWaarden at matching indices. It also builds
        /// OuderNodeStr such as "[A x B.xx]".
        /// </summary>
        private static void VerzamelInfoVanOuderEdges(WcGrGraphNode Node, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, out string OuderNodeStr)
        {
            OuderNodeStr = "[";
            string Sep = null;

            DhDbQueueElement OmvatOuderEdgeElement = Node.QOmvatOuderEdges.Next;


            // The edge queue is circular: walking starts after the head and stops when it comes
            // back to it.
            while (OmvatOuderEdgeElement != OmvatOuderEdgeElement.QHead)
            {
                WcGrGraphEdge OuderEdge = (WcGrGraphEdge)OmvatOuderEdgeElement.Data;

                WcGrGraphNode OuderNode = (WcGrGraphNode)OuderEdge.QHoortBijOuderNode.QHead.Data;
                string OuderNodeIdStr = OuderNode.GeefNodeIdStr();
                byte AantalOuderKeuzes = OuderNode.AantalKeuzes;


                byte SkipOuderKeuze0Correctie = BepaalSkipOuderKeuze0Correctie(OuderEdge);

                // GroepInfoOffset is the list index of the first input of this edge, which is why
                // the list must stay below 256 entries.
                OuderEdge.GroepInfoOffset = (byte)InputGroepenInfoList.Count;
                int BuurManFlags = (byte)OuderEdge.BuurManFlags;
                DhDbLog.LogAssert(BuurManFlags != 0, "WG_GR_G_VZIVODREDG_NOBURMAN");
                DhDbLog.LogAssert((BuurManFlags & (byte)WcGrBuurRelatie.BUURMANFLAGS_MASKER) == BuurManFlags, "WG_GR_G_VZIVODREDG_XTRABITS");
                // Flags 0x01 means only the node's own value is used, which gives a single input
                // with the parent's choice count.
                if (BuurManFlags == 0x01)
                {
                    //Dit is de meest voorkomende situatie
                    InputGroepenInfoList.Add(new WcGrInputGroepenInfoVoorEval(AantalOuderKeuzes, OuderEdge, WcGrBuurRelatie.eWcGrBuurMan.Eigen, SkipOuderKeuze0Correctie));
                    WcGrNodeInputWaarde NodeInputWaarde = new WcGrNodeInputWaarde(OuderNode.ApplicNode.ApplicatieNodeId, (byte)0, WcGrBuurRelatie.eWcGrBuurMan.Eigen);
                    OuderNodeWaarden.Add(NodeInputWaarde);
                    OuderNodeStr += Sep + OuderNodeIdStr;
                    Sep = "x";
                }
                else
                {
                    WcGrBuurRelatie.eWcGrBuurMan BuurMan = WcGrBuurRelatie.eWcGrBuurMan.Eigen;
                    do
                    {
                        if ((BuurManFlags & 0x01) != 0)
                        {
                            byte AantOldKeuzesVoorIngevuldeBuurman = AantalOuderKeuzes;
                            // A neighbour input gets one extra choice; ZetEvalInputWaardeVoorEdge
                            // turns that highest choice into a null value. Example: flags 0x05
                            // give an own input with n choices, then a neighbour input with n+1.
                            if (BuurMan != WcGrBuurRelatie.eWcGrBuurMan.Eigen) AantOldKeuzesVoorIngevuldeBuurman++;

                            InputGroepenInfoList.Add(new WcGrInputGroepenInfoVoorEval(AantOldKeuzesVoorIngevuldeBuurman, OuderEdge, BuurMan, SkipOuderKeuze0Correctie));
                            WcGrNodeInputWaarde NodeInputWaarde = new WcGrNodeInputWaarde(OuderNode.ApplicNode.ApplicatieNodeId, (byte)0, BuurMan);
                            OuderNodeWaarden.Add(NodeInputWaarde);

                            OuderNodeStr += Sep + OuderNodeIdStr + "." + WcGrBuurRelatie.Buurman2Afko(BuurMan);
                            Sep = "x";
                        }
                        // Each shift moves to the next flag bit, and the neighbour enum advances
                        // by one along with it, starting from Eigen for bit 0.
                        BuurManFlags = BuurManFlags >> 1;
                        BuurMan = (WcGrBuurRelatie.eWcGrBuurMan)(byte)((byte)BuurMan + 1);
                    }
                    while (BuurManFlags != 0);
                }

                OmvatOuderEdgeElement = OmvatOuderEdgeElement.Next;
            }



            // Indices into this list are stored as bytes, such as GroepInfoOffset, so the count
            // has to fit below 256.
            DhDbLog.LogAssert(InputGroepenInfoList.Count < 256, "WG_GR_G_VZIVODREDG_LISTCNT");
        }




        /// <param name="TypologieIndex">is InputIndex bij relevante typologie, anders -1</param>
        private static void ZetEvalInputWaarde(byte NewWaarde, byte AantalKeuzes, List<WcGrNodeInputWaarde> OuderNodeWaarden, int InputIndex, int TypologieIndex, ref byte Typologie)
        {
            // The typology input does not belong to a parent edge, so its value goes into
            // Typologie and OuderNodeWaarden is left unchanged.
            if (InputIndex == TypologieIndex)
            {
                Typologie = NewWaarde;
                return;
            }
            ZetEvalInputWaardeVoorEdge(NewWaarde, AantalKeuzes, OuderNodeWaarden, InputIndex);
        }


        /// <summary>
        /// Sets the value of input InputIndex in OuderNodeWaarden from the chosen choice number.
        /// </summary>
        private static void ZetEvalInputWaardeVoorEdge(byte NewWaarde, byte AantalKeuzes, List<WcGrNodeInputWaarde> OuderNodeWaarden, int InputIndex)
        {
            WcGrNodeInputWaarde OuderNodeWaarde = OuderNodeWaarden[InputIndex];

            // For a neighbour input the last choice is the extra one added in
            // VerzamelInfoVanOuderEdges and means no value. Example: with 5 choices, choice 4
            // gives null and choices 0 to 3 are used as they are.
            if ((byte)OuderNodeWaarde.BuurMan != 0 && NewWaarde + 1 == AantalKeuzes)
            {
                OuderNodeWaarde.Waarde = null;
            }
            else
            {
                OuderNodeWaarde.Waarde = NewWaarde;
            }
        }



        /// <summary>
        /// Handles one thread's share of the points of a pivot's hyperplane, AantalEvals counting
        /// the evaluations.
        /// </summary>
        private void VerwerkHypervlakPart_MT(int ThreadNr, WcGrGraphNode Node, ulong PartTeller, ulong Offset, ulong Increment, ulong AantalInputCombinatiesVanHypervlak,
            int PivotIndex, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo, byte Typologie, int TypologieIndex, byte NBits, WcGrGraph.eWcGrBronKoudeCache BronKoudeCache,
            byte OudeSkipOptie0VoorKc2Correctie, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden,
            byte[] InputKeuzeRow, bool[] KeuzeIsGroepMet1KeuzeRow, ref long AantalEvals, ref bool DoorGaan)
        {
            long Teller = 0; //0-based

            // Points are spread by stride: with Offset 1 and Increment 4 over 10 points, this part
            // handles 1, 5 and 9. Teller counts this part's points from 0.
            for (ulong I = Offset; I < AantalInputCombinatiesVanHypervlak; I += Increment)
            {
                Verwerk1HypervlakPunt_MT(Node, I, PivotIndex, PivotInputGroepenInfo, Typologie, TypologieIndex, NBits, BronKoudeCache,
                    OudeSkipOptie0VoorKc2Correctie, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, KeuzeIsGroepMet1KeuzeRow, ThreadNr,
                    PartTeller, Teller, ref AantalEvals);


                Teller++;
                // Once every effective choice of the pivot is its own group, no more splitting is
                // possible, so this part stops and sets DoorGaan to false for the caller.
                if (PivotInputGroepenInfo.AantalGroepen == PivotInputGroepenInfo.AantalKeuzesMetSkipOuderKeuze0Correctie)
                {
                    DoorGaan = false;
                    break;
                }
            }
        }
    }
}
