/*
 * Assigns and checks CadCode_2 word values for the objects of the class KmDotRec, so that no two
 * of them attached to the same neighbouring object share a word, and can write missing values to
 * the database. CadCodeSpecialeBehandeling gives the pivot objects dense ushort indices and uses
 * GeefBuurDosVanDoEnBinnenDot to find which pivots meet at each neighbour object. It turns those
 * meetings into a sorted, two-way adjacency list. Pivots without a word get one through the spec's
 * WoordenAdmin and GeefVrijNr, and the result is checked again for collisions before any gap is
 * reported or filled through a parameterised command. GetKlasseRec is a separate asserted lookup
 * of a class record by enum.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using LibMemDb = DhDbData.MemoryDb;
using DhDbData.Opdrachten.Eigenschap;
using DorviNo;
using ValleZa;
using System.Web;


namespace DhDbData.HealthChecks
{
internal partial class DhDbCadCode
    {
    /// <summary>
    /// Runs phase 3 for one spec. WoordenAdmin serves as scratch space throughout, and Word2Nr and
    /// Nr2Word convert between property text and word numbers. AantError adds up collisions found
    /// both before and after filling. ForceerCrash is set only when a database command is prepared
    /// here. A DhDbException is thrown when the filled words still collide, and AantError has
    /// already been increased by then.
    /// </summary>
    private void CadCodeSpecialeBehandeling(CadCodeSpecificatie SpecialKmCadCode2Spec, Hashtable Dot2EigItemHash, List<DhDbVeld> EigenschapVelden, ref int AantError, bool BIJ_FOUTEN_TOCH_AANVULLEN, string FLEXDATA_HEAD, string FLEXDATA_TAIL, string TestNaam, DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash)
    {
        DhDbLog.LogAssert(false, "CADCODE_CADCSPEC_SPECPART");

        DhDbData.MemoryDb.DhDbAlgObjectTypeRec LibMemDbAlgObjectTypebuur = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];
        string CadCodeEnum_CadCode1_DbBasisObject_IdNaam = ": speciale behandeling CadCode_2 bij SPECIAL";
        DhDbLog.LogTrace("CADCODE_CADCSPEC_STARTF3", DhDbLogSeverity.Usr,
               "Start fase 3 test " + TestNaam + CadCodeEnum_CadCode1_DbBasisObject_IdNaam);

        // Read before ActiveerPermutatieEnClearWoordenAdmin clears the admin, so it still holds
        // the occupied-word count. It bounds the word numbers of existing values and is reported
        // in the statistics.
        int AantalBezetteWoordenMax = SpecialKmCadCode2Spec.WoordenAdmin.AantalBezetteWoorden;
        SpecialKmCadCode2Spec.ActiveerPermutatieEnClearWoordenAdmin();
        DhDbKlasseEnum KlasRecId = SpecialKmCadCode2Spec.DotRow[0];
        // The key into Dot2EigItemHash is the class enum text, a '|' and the CadCode extension.
        // There is no fallback when the key is absent.
        string DotEigExtTekst = KlasRecId.ToString() + '|' + SpecialKmCadCode2Spec.CadCodeExtensie;
        DhDbData.MemoryDb.DhDbItemRec DotEigItem =
            (DhDbData.MemoryDb.DhDbItemRec) Dot2EigItemHash[DotEigExtTekst];
        string DotEigItemId = DotEigItem.MaakItemStr();
        DhDbKlasseEnum KmDotKlasRecId = SpecialKmCadCode2Spec.KenmerkDotRow[0];

        // Geef BuurKlasse en BuurEigenschap
        DhDbData.MemoryDb.DhDbKlasseRec BuurKlasRec = DotEigItem.HoortBijKlasse;
        DhDbData.MemoryDb.DhDbEigenschapRec BuurEigRec = DotEigItem.ItemContainerEigenschap;
        DhDbLog.LogAssert(BuurEigRec != null, "CADCODE_CADCSPEC_NOICEIG");
        DhDbData.MemoryDb.DhDbKlasseRec KmDotRec = null;
        // The feature class is reached through the neighbour class's building-object class. The
        // asserts around it require it to exist and to match the enum in the spec's KenmerkDotRow.
        KmDotRec = BuurKlasRec.BouwobjectKlasse.KenmerkDot;
        DhDbLog.LogAssert(KmDotRec != null, "CADCODE_CADCSPEC_NOKMDOT3");
        DhDbLog.LogAssert(KmDotRec.KlasseBasisRec.KlasseEnum == KmDotKlasRecId, "CADCODE_CADCSPEC_KMDOTENM");

        // jPPivotDoVec, jPWoordVec and A2W are filled in step: position i in both lists belongs to
        // the pivot whose Id maps to i in A2W. jPWoordVec holds the existing word number, or -1
        // when the pivot has no property.
        int jP_Aant = 0;
        int jP_N;
        List<DhDbData.MemoryDb.DhDbAlgObjectRec> jPPivotDoVec = new List<DhDbData.MemoryDb.DhDbAlgObjectRec>();
        List<int> jPWoordVec = new List<int>();
            Hashtable A2W = new Hashtable();

        DhDbData.MemoryDb.DhDbKlasseEnAoTypeRec PivotKlasseEnAoTypeRec =
             KmDotRec.GeefKlasseEnAoTypeRec(LibMemDbAlgObjectTypebuur);
        // With a null queue no pivot gets an index and jP_Aant stays 0.
        if (PivotKlasseEnAoTypeRec.QOmvatAlgObjecten != null)
            for (DhDbData.MemoryDb.DhDbQueueItem QobPivot = PivotKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; QobPivot != QobPivot.QHead; QobPivot = QobPivot.Next) {
                DhDbData.MemoryDb.DhDbAlgObjectRec PivotDo = (DhDbData.MemoryDb.DhDbAlgObjectRec) QobPivot.Data;
                // Skipped objects get no index. GeefBuurDosVanDoEnBinnenDot drops the same
                // objects, so they never reach the A2W lookups below.
                if (PivotDo.Populariteit != LibMemDb.DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck) {
                    jPPivotDoVec.Add(PivotDo);

                    // Geef EigenschapRec van pivot
                    DhDbData.MemoryDb.DhDbEigenschapKeyRec BuurEigKeyRec =
                        new DhDbData.MemoryDb.DhDbEigenschapKeyRec(PivotDo.Id, DotEigItem.Id);
                    DhDbData.MemoryDb.DhDbEigenschapRec PivotBuurEigRec;
                    HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(BuurEigKeyRec, out PivotBuurEigRec);
                    if (PivotBuurEigRec == null)
                        jPWoordVec.Add(-1);
                    else {
                        DhDbLog.LogAssert(PivotBuurEigRec.Waarde != null, "CADCODE_CADCSPEC_SPECW0");
                        // An existing value must map to a number below the count captured before
                        // the admin was cleared.
                        int WoordNr = SpecialKmCadCode2Spec.Word2Nr(PivotBuurEigRec.Waarde);
                        DhDbLog.LogAssert(WoordNr >= 0, "CADCODE_CADCSPEC_SPECNRNOK");
                        DhDbLog.LogAssert(WoordNr < AantalBezetteWoordenMax, "CADCODE_CADCSPEC_SPECNRBIG");
                        jPWoordVec.Add(WoordNr);
                    }

                    // Maak hashtable Id = Index
                    A2W.Add(PivotDo.Id, (ushort) jP_Aant);
                    jP_Aant++;
                }
            }
        jP_N = jP_Aant;
        // Indices are stored as ushort and packed into 16-bit halves below, and 65535 marks a
        // loner in IndexVec. The count must therefore stay under ushort.MaxValue.
        DhDbLog.LogAssert(jP_Aant < (int)ushort.MaxValue, "CADCODE_CADCSPEC_NKMOFL");

        // Doorloop alle buren, doorloop buurpaar eigenschapswaarden, bouw lijst van idxparen
        Hashtable Ij2Y = new Hashtable();
        int AantKMBotsing = 0;
        DhDbData.MemoryDb.DhDbKlasseEnAoTypeRec KlasEnAoEnty = BuurKlasRec.GeefKlasseEnAoTypeRec(LibMemDbAlgObjectTypebuur);
        if (KlasEnAoEnty.QOmvatAlgObjecten != null)
        for (var K = KlasEnAoEnty.QOmvatAlgObjecten.Next; K != K.QHead; K = K.Next) {

                DhDbData.MemoryDb.DhDbAlgObjectRec BuurBoPi = (DhDbData.MemoryDb.DhDbAlgObjectRec) K.Data;
            Hashtable BuurIdSet = new Hashtable();
            // Collects the Ids of pivots attached to this neighbour object. Any two of them must
            // end up with different words.
            GeefBuurDosVanDoEnBinnenDot(BuurBoPi, KmDotRec, BuurIdSet);
            string ErrTekst = BuurBoPi.MaakAlgObjStrMetType();

            // Doorloop rechtstreekse buren en geef WoordIdx
            Hashtable IjWoordBuurCheck = new Hashtable(BuurIdSet.Count);
            List<ushort> ParenIdx = new List<ushort>(BuurIdSet.Count * 2);
            foreach (DictionaryEntry BuurPair in BuurIdSet) {
                Guid BuurKey = (Guid) BuurPair.Key;
                DhDbData.MemoryDb.DhDbAlgObjectRec LibMemDbAlgObjectBuur;
                HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(BuurKey, out LibMemDbAlgObjectBuur);
                DhDbLog.LogAssert(LibMemDbAlgObjectBuur != null, "CADCODE_CADCSPEC_NOKNMRK1");
                // The Hashtable value is a boxed ushort, so it is unboxed with an exact ushort
                // cast.
                ushort W = (ushort)A2W[LibMemDbAlgObjectBuur.Id];
                ParenIdx.Add(W);

                // Geef BuurKmEigRow en KaraktWaarde
                DhDbData.MemoryDb.DhDbEigenschapKeyRec BuurKmEigKeyRec =
                    new DhDbData.MemoryDb.DhDbEigenschapKeyRec(LibMemDbAlgObjectBuur.Id, DotEigItem.Id);
                DhDbData.MemoryDb.DhDbEigenschapRec BuurKmEigRec;
                HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(BuurKmEigKeyRec, out BuurKmEigRec);
                if (BuurKmEigRec != null && BuurKmEigRec.Waarde != null) {
                    DhDbData.MemoryDb.DhDbAlgObjectRec VervangDo =
                        (DhDbData.MemoryDb.DhDbAlgObjectRec) IjWoordBuurCheck[BuurKmEigRec.Waarde];
                    if (VervangDo == null)
                        IjWoordBuurCheck.Add(BuurKmEigRec.Waarde, LibMemDbAlgObjectBuur);
                    else {
                        // A collision counts as an error, but the pair is still recorded below
                        // like any other.
                        AantKMBotsing++;
                        string ErrTekst1 = LibMemDbAlgObjectBuur.MaakAlgObjStrMetType();
                        string ErrTekst2 = VervangDo.MaakAlgObjStrMetType();
                        DhDbLog.LogError("CADCODE_CADCSPEC_SFBKMBTS1", DhDbLogSeverity.Log,
                            "Soort " + ErrTekst + " heeft kenmerken " + ErrTekst1 + " en " + ErrTekst2 +
                            " met zelfde CadCode_2: [" + BuurKmEigRec.Waarde + "]");
                    }
                }
            }

            // Records every pair of pivots met at this neighbour object.
            for (int b1 = 0; b1 < ParenIdx.Count - 1; b1++) {
                ushort W1 = ParenIdx[b1];
                for (int b2 = b1 + 1; b2 < ParenIdx.Count; b2++) {
                    ushort W2 = ParenIdx[b2];
                    ushort L, U;
                    if (W1 < W2) {
                        L = W1;
                        U = W2;
                    } else {
                        L = W2;
                        U = W1;
                    }
                    // Puts the lower index in the high 16 bits and the higher index in the low 16
                    // bits, so each unordered pair has one key. Indices 7 and 3 give (3 << 16) | 7
                    // = 196615, and repeats from other neighbour objects collapse in Ij2Y.
                    uint Lx10_U = (uint) (((uint) L) << 16) | U;
                    Ij2Y[Lx10_U] = null;
                }
            }
        }
        AantError += AantKMBotsing;
        // After collisions, and without BIJ_FOUTEN_TOCH_AANVULLEN, filling and reporting of
        // additions are switched off on the spec itself. Missing values are then reported only
        // when both mRAPPORTEER_CAD_CODES and RapporteerOntbrekendeCadCodes are set.
        if ( AantKMBotsing != 0 && !BIJ_FOUTEN_TOCH_AANVULLEN && SpecialKmCadCode2Spec.VulEigsAan) {
            DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECNBOTS", DhDbLogSeverity.Usr,
                "Zal toch niet aanvullen wegens " + AantKMBotsing.ToString() + " botsingen");
            SpecialKmCadCode2Spec.VulEigsAan = false;
            SpecialKmCadCode2Spec.RapporteerAanvullingen = false;
            SpecialKmCadCode2Spec.RapporteerOntbrekendeEigs = mRAPPORTEER_CAD_CODES && SpecialKmCadCode2Spec.RapporteerOntbrekendeCadCodes;
        }

        // FaseIs2 is true only when VulEnRapporteerFase is 3. All three permissions below depend
        // on it.
        bool FaseIs2 = (SpecialKmCadCode2Spec.VulEnRapporteerFase == 3);
        bool MagVullen = SpecialKmCadCode2Spec.VulEigsAan && FaseIs2;
        bool MagAanvullingenRapporteren = SpecialKmCadCode2Spec.RapporteerAanvullingen && FaseIs2;
        bool MagOntbrekendeEigRapporteren = SpecialKmCadCode2Spec.RapporteerOntbrekendeEigs && FaseIs2;
        // Filling needs a Command, unless CADCODES_KAN_ECHT_AANVULLEN_IN_DB is off.
        DhDbLog.LogAssert(!(Command == null && MagVullen) || !CADCODES_KAN_ECHT_AANVULLEN_IN_DB, "CADCODE_CADCSPEC_NOCOMM");

        // Zet paren in beide richtingen in een vector
        List<uint> LiHiLmHm = new List<uint>(Ij2Y.Count * 2);
        foreach (DictionaryEntry LiHi in Ij2Y) {
            uint LiHi_VanLinks = (uint) LiHi.Key;
            // Swaps the two 16-bit halves, so pair (3,7), stored as 0x00030007, also appears as
            // 0x00070003. After sorting, the entries with the same high half form one pivot's
            // neighbour list, with the neighbours in the low halves.
            uint LiHi_VanRechts = (LiHi_VanLinks << 16) | (LiHi_VanLinks >> 16);

            LiHiLmHm.Add(LiHi_VanLinks);
            LiHiLmHm.Add(LiHi_VanRechts);
        }
        // The number of unique pairs, half the list length, is kept for the statistics before Ij2Y
        // is dropped.
        int LiHiLmHm_Count = Ij2Y.Count;
        Ij2Y = null; // Frees memory
        LiHiLmHm.Sort();

        // Sorteer en bereken nu voor i=0,1,2,..,N=lijstlengte de start idx van KMIdx op idx
        int[] LiBeginVec = new int[jP_Aant + 1];
        int HuidigeL = -1;
        for (int s = 0; s < LiHiLmHm.Count; s++) {
            int CurrL = (int) (LiHiLmHm[s] >> 16);
            if (CurrL != HuidigeL) {
                // Indices skipped between two high halves get the start of the next present one,
                // which gives them an empty range.
                for (int i = HuidigeL + 1; i <= CurrL; i++)
                    LiBeginVec[i] = s;
                HuidigeL = CurrL;
            }
        }
        // Trailing indices with no entries, and the extra slot, start at the list end. With an
        // empty list this sets every slot to 0.
        for (int i = HuidigeL + 1; i <= jP_Aant; i++)
            LiBeginVec[i] = LiHiLmHm.Count;

        // Verdeel in groepen en alleenstaanden
        List<IndexEnAant> G_LengteGroep = new List<IndexEnAant>(jP_Aant);
        List<ushort> A_AlleenstaandeWrd = new List<ushort>();
        ushort[] IndexVec = new ushort[jP_Aant];
        for (int i = 0; i < jP_Aant; i++) {
            int Beginidx = LiBeginVec[i];
            int AantInGroep = LiBeginVec[i + 1] - Beginidx;
            if (AantInGroep == 0) {
                A_AlleenstaandeWrd.Add((ushort) i);
                IndexVec[i] = 65535;
            } else {
                IndexEnAant LiAant = new IndexEnAant(Beginidx, AantInGroep);
                G_LengteGroep.Add(LiAant);
            }
        }
        LiBeginVec = null;

        string Extra_Ik_Wil_Dat_We_Zien_Hoe_Makkelijk_I = "CADCODE_CADCSPEC_SPECGRSTAT";
        DhDbLog.LogTrace(Extra_Ik_Wil_Dat_We_Zien_Hoe_Makkelijk_I, DhDbLogSeverity.Usr,
            "#SPECIAL=" + jP_Aant.ToString() +
            " #Unieke KM-buurparen=" + LiHiLmHm_Count.ToString() +
            " #Groepen=" + G_LengteGroep.Count.ToString() +
            " #Alleenstaanden=" + A_AlleenstaandeWrd.Count.ToString() +
            " #BezetteWoorden=" + AantalBezetteWoordenMax.ToString());
        DhDbLog.LogAssert(G_LengteGroep.Count + A_AlleenstaandeWrd.Count == jP_Aant, "CADCODE_CADCSPEC_SPECSOMOK");

        // Sorteer G-lijst!
        G_LengteGroep.Sort(IndexEnAant.CompareOpAantal);

        // Loners count as groups of size 1. The check after the histogram requires the sizes to
        // account for every pivot.
        int AantGr0 = 0;
        if(A_AlleenstaandeWrd.Count > 0)
        {
            DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECGROEP0", DhDbLogSeverity.Usr, "#GroepenMetAantal=" + A_AlleenstaandeWrd.Count.ToString() + " AantalInGroep=1");
            AantGr0 = A_AlleenstaandeWrd.Count;
        }

        int Aantal = -1;
        int HuidigAantalOpIndex = 0;
        // Counts runs of equal size. A run's count is logged and added when the size changes, and
        // the last run is handled after the loop. With no groups, the final line logs 0 groups of
        // size -1 and adds 0.
        for (int j = 0; j < G_LengteGroep.Count; j++) {
            int CurrA = G_LengteGroep[j].Aantal + 1;
            if (CurrA == Aantal)
                HuidigAantalOpIndex++;
            else {
                if (j != 0) {
                    DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECGROEP1", DhDbLogSeverity.Usr, "#GroepenMetAantal=" + HuidigAantalOpIndex.ToString() + " AantalInGroep=" + Aantal.ToString());
                    AantGr0 += HuidigAantalOpIndex;
                }
                Aantal = CurrA;
                HuidigAantalOpIndex = 1;
            }
        }
        DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECGROEP2", DhDbLogSeverity.Usr, "#GroepenMetAantal=" + HuidigAantalOpIndex.ToString() + " AantalInGroep=" + Aantal.ToString());
        AantGr0 += HuidigAantalOpIndex;
        DhDbLog.LogAssert(AantGr0 == jP_Aant, "CADCODE_CADCSPEC_SPECSOMGRSZ");

        // Zet IndexVec op de groepsindex
        for (int i = 0; i < G_LengteGroep.Count - 1; i++) {
            int Beginidx = G_LengteGroep[i].Index;
            ushort SmallNr = (ushort)(LiHiLmHm[Beginidx] >> 16);
            IndexVec[SmallNr] = (ushort) i;
    }

        // Loners share no neighbour object with another pivot, so a missing word can be 0 without
        // collisions. Each one counts as a gap.
        int AantGaten = 0, NrHoogst = -1, NrLaagst = int.MaxValue;
        foreach (ushort Nr  in A_AlleenstaandeWrd)
            if (jPWoordVec[Nr] == -1) {
                jPWoordVec[Nr] = 0;
                AantGaten++;
                NrHoogst = 0;
                NrLaagst = 0;
            }

        // A group whose pivot has no word gets one, and so do its neighbours without a word. Each
        // of these first rebuilds WoordenAdmin from the words already present around that object.
        for (int j = G_LengteGroep.Count - 1; j >= 0 ; j--)
        {
            int Gi = G_LengteGroep[j].Index;
            ushort SmallNr = (ushort)(LiHiLmHm[Gi] >> 16);
            int Wj = jPWoordVec[SmallNr];
            if (Wj == -1)
            {
                int AntBotsAl = G_LengteGroep[j].Aantal;
                List<IndexEnAant> Lx = new List<IndexEnAant>(AntBotsAl); // Lx bevat maximaal AntBotsAl fragmenten
                // The admin holds only the words taken by this object's neighbours, so GeefVrijNr
                // returns a word that is free in that neighbourhood, not one that is free
                // everywhere.
                SpecialKmCadCode2Spec.WoordenAdmin.Clear();
                for (int k = Gi; k < Gi + AntBotsAl; k++)
                {
                    ushort BuurOpNr = (ushort)LiHiLmHm[k];
                    int Zghork = jPWoordVec[BuurOpNr];
                    // Neighbours still without a word are queued as their own group, found through
                    // IndexVec.
                    if (Zghork == -1)
                        Lx.Add(G_LengteGroep[IndexVec[BuurOpNr]]);
                    else
                        DhDbLog.LogAssert(!SpecialKmCadCode2Spec.MaakBezet(Zghork, false, false, true), "CADCODE_CADCSPEC_SPECBOTS1");
                }
                // Wj, together with the min and max below, tracks the range of words used in this
                // group for the trace.
                Wj = (int) SpecialKmCadCode2Spec.GeefVrijNr(true, false, true);
                jPWoordVec[SmallNr] = Wj;
                AantGaten++;
                int MaxInSerie;
                int MinInSerie = MaxInSerie = Wj;
                if (Lx.Count != 0) {
                    Lx.Sort(IndexEnAant.CompareOpAantal);
                    for (int l = Lx.Count - 1; l >= 0; l--)
                    {
                        int Lidx = Lx[l].Index;
                        int Nl = Lx[l].Aantal;
                        ushort BuurOpNr1 = (ushort)(LiHiLmHm[Lidx] >> 16);
                        // The neighbour's own list includes the pivot that just received Wj,
                        // because pairs are stored both ways, so it cannot receive the same word.
                        SpecialKmCadCode2Spec.WoordenAdmin.Clear();
                        for (int m = Lidx; m < Lidx + Nl; m++)
                        {
                            ushort BuurOpNr2 = (ushort)LiHiLmHm[m];
                            int Hwrd = jPWoordVec[BuurOpNr2];
                            if(Hwrd != -1)
                                DhDbLog.LogAssert(!SpecialKmCadCode2Spec.MaakBezet(Hwrd, false, false, true), "CADCODE_CADCSPEC_SPECBOTS2");
                        }
                        int RngWrd = (int) SpecialKmCadCode2Spec.GeefVrijNr(true, false, true);
                        jPWoordVec[BuurOpNr1] = RngWrd;
                        AantGaten++;
                        if(RngWrd > MaxInSerie)
                            MaxInSerie = RngWrd;
                        if(RngWrd < MinInSerie)
                            MinInSerie = RngWrd;
                    }
                }
                if (MaxInSerie > NrHoogst)
                    NrHoogst = MaxInSerie;
                if (MinInSerie < NrLaagst)
                    NrLaagst = MinInSerie;
                // #Bezet counts neighbours that already had a word; #Gaten counts the pivot plus
                // the neighbours filled here.
                DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECGRPVUL", DhDbLogSeverity.Usr, "Groep=" + j.ToString() + " Size=" + (AntBotsAl+1).ToString() + " #Bezet=" + (AntBotsAl-Lx.Count).ToString() + " #Gaten=" + (Lx.Count+1).ToString() + " MinWoordNr=" + MinInSerie.ToString() + " MaxWoordNr=" + MaxInSerie.ToString());
            }
        }
        if (AantGaten == 0)
            DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECALLVUL1", DhDbLogSeverity.Usr, "#Gaten te vullen=0");
        else
            DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECALLVUL2", DhDbLogSeverity.Usr, "#Gaten te vullen=" + AantGaten.ToString() + " MinWoordNr=" + NrLaagst.ToString() + " MaxWoordNr=" + NrHoogst.ToString());

        // Controleer na vullen op botsingen
        int AantBotsAl = 0;
        DhDbData.MemoryDb.DhDbKlasseEnAoTypeRec KlasEnAoTypeRecBuur = BuurKlasRec.GeefKlasseEnAoTypeRec(LibMemDbAlgObjectTypebuur);
        if (KlasEnAoTypeRecBuur.QOmvatAlgObjecten != null)
        for (DhDbData.MemoryDb.DhDbQueueItem K = KlasEnAoTypeRecBuur.QOmvatAlgObjecten.Next; K != K.QHead; K = K.Next)
        {
                DhDbData.MemoryDb.DhDbAlgObjectRec DoBuur = (DhDbData.MemoryDb.DhDbAlgObjectRec) K.Data;
            Hashtable BuurIdSet = new Hashtable();
            GeefBuurDosVanDoEnBinnenDot(DoBuur, KmDotRec, BuurIdSet);
            string ErrTekst = DoBuur.MaakAlgObjStrMetType();
            Hashtable IjWoordBuurCheck = new Hashtable(BuurIdSet.Count);
            foreach (DictionaryEntry BuurPair in BuurIdSet)
            {
                Guid BuurKey = (Guid)BuurPair.Key;
                DhDbData.MemoryDb.DhDbAlgObjectRec LibMemDbAlgObjectBuur;
                HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(BuurKey, out LibMemDbAlgObjectBuur);
	            DhDbLog.LogAssert(LibMemDbAlgObjectBuur != null , "CADCODE_CADCSPEC_NOKNMRK2");
                ushort SmallNr = (ushort)A2W[LibMemDbAlgObjectBuur.Id];
                int WoordNr = jPWoordVec[SmallNr];
                DhDbLog.LogAssert(!(WoordNr == -1), "CADCODE_CADCSPEC_NOWRD");

                // Geef BuurKmEigRow en controleer WoordNr
                DhDbData.MemoryDb.DhDbAlgObjectRec VervangDo = (DhDbData.MemoryDb.DhDbAlgObjectRec)IjWoordBuurCheck[WoordNr];
                if (VervangDo == null)
                    IjWoordBuurCheck.Add(WoordNr, LibMemDbAlgObjectBuur);
                else
                {
                    AantBotsAl++;
                    string ErrTekst1 = LibMemDbAlgObjectBuur.MaakAlgObjStrMetType();
                    string ErrTekst2 = VervangDo.MaakAlgObjStrMetType();
                    DhDbLog.LogError("CADCODE_CADCSPEC_SFBKMBTS2", DhDbLogSeverity.Log, "Soort " + ErrTekst + " heeft na vullen kenmerken " + ErrTekst1 + " en " + ErrTekst2 + " met zelfde WoordNummer: " + WoordNr.ToString());
                }

            }
        }

            AantError += AantBotsAl;
            if(AantBotsAl != 0)
                throw new DhDbException("CADCODE_CADCSPEC_SPECBTNVL", DhDbLogSeverity.Err, "Na vullen zijn er " + AantBotsAl.ToString() + " botsingen", null);
            
            // Prepareer Command
            if (MagVullen && EigenschapVelden == null && CADCODES_KAN_ECHT_AANVULLEN_IN_DB) {
                EigenschapVelden = AldeRenOpdrachtVoegToeEigenschap.MaakGeparameteriseerdeDbCommando(Command, HC.MemDbpManager.IsMultiPartitieDb);
                ForceerCrash = true;
            }

            // Vul gaten
            int AantGeVuldeGaten = 0;
            // Walks pivots in index order, so jPPivotDoVec[j] and jPWoordVec[j] refer to the same
            // object. An existing value must equal the computed word; a pivot without a value is a
            // gap to report or fill.
            for (int j = 0; j < jP_N; j++)
            {
                DhDbData.MemoryDb.DhDbAlgObjectRec PivotDo = (DhDbData.MemoryDb.DhDbAlgObjectRec)jPPivotDoVec[j];
                int WoordIdx = jPWoordVec[j];
                DhDbLog.LogAssert(!(WoordIdx == -1), "CADCODE_CADCSPEC_SPECONR");
                string WoordStr = SpecialKmCadCode2Spec.Nr2Word(WoordIdx);

                // Geef EigenschapRec
                DhDbData.MemoryDb.DhDbEigenschapKeyRec BuurKmPivotEigKeyRec = new DhDbData.MemoryDb.DhDbEigenschapKeyRec(PivotDo.Id, DotEigItem.Id);
                DhDbData.MemoryDb.DhDbEigenschapRec BuurKmPivotEigRec;
                HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(BuurKmPivotEigKeyRec, out BuurKmPivotEigRec);
                if (BuurKmPivotEigRec != null && BuurKmPivotEigRec.Waarde != null)
                    DhDbLog.LogAssert( BuurKmPivotEigRec.Waarde == WoordStr, "CADCODE_CADCSPEC_SFWRDERR" );
                else
                {
                    string KM_Tekst2 = PivotDo.MaakAlgObjStrMetType();

                        // Rapporteer
                    if(MagOntbrekendeEigRapporteren)
                        DhDbLog.LogTrace("CADCODE_CADCSPEC_RAPGAT2", DhDbLogSeverity.Usr, KM_Tekst2 + " zou eigenschap " + DotEigItemId + " moeten hebben");
                    if(MagVullen)
                    {
                        if( MagAanvullingenRapporteren )
                            DhDbLog.LogTrace("CADCODE_CADCSPEC_RAPAANV2", DhDbLogSeverity.Usr, KM_Tekst2 + " krijgt eigenschap " + DotEigItemId + " met waarde [" + WoordStr + "]");

                        // AANVULLEN
                        if (CADCODES_KAN_ECHT_AANVULLEN_IN_DB)
                        {
                            // The word is HTML-encoded before it is placed between FLEXDATA_HEAD
                            // and FLEXDATA_TAIL. The new property copies its classifications and
                            // flags from BuurEigRec, the item's container property.
                            string Hlpheader;
                            Hlpheader = HttpUtility.HtmlEncode(WoordStr);
                            string FlexdataX = FLEXDATA_HEAD + Hlpheader + FLEXDATA_TAIL;
                            DhDbEigenschap DhDbUserDefinedNieuweEigenschap = new DhDbEigenschap(PivotDo.Id,
                                DotEigItem.Id, WoordStr, BuurEigRec.Classificaties, BuurEigRec.EigVlaggen, null, null, FlexdataX, null);
                            AldeRenOpdrachtVoegToeEigenschap.ParameteriseerDbCommando(DhDbUserDefinedNieuweEigenschap,
                                DhDbUserDefinedNieuweEigenschap.AlgObjectId, DhDbUserDefinedNieuweEigenschap.EigenschapItemId,
                                EigenschapVelden, Command);
                            AldeRenOpdrachtVoegToeEigenschap.VoerDbCommandoUit(DB, Command);
                        }
                        // Counted even when CADCODES_KAN_ECHT_AANVULLEN_IN_DB is off, so the check
                        // below compares planned gaps with gaps handled, not with rows written.
                        AantGeVuldeGaten++;
                    }
                }
        }
            if( MagVullen)
            {
                DhDbLog.LogTrace("CADCODE_CADCSPEC_SPECALLVUL3", DhDbLogSeverity.Usr, "#Gaten gevuld=" + AantGeVuldeGaten.ToString());
                DhDbLog.LogAssert(AantGaten == AantGeVuldeGaten, "CADCODE_CADCSPEC_SPECGATS");
            }
            DhDbLog.LogTrace("CADCODE_CADCSPEC_FINISHF3", DhDbLogSeverity.Usr, "Einde fase 3 test " + TestNaam + CadCodeEnum_CadCode1_DbBasisObject_IdNaam);
    }

        // Bouw een verzameling van alle buren van PivotDo met BuurDot-rij-algobjecttypen in BuurIdSet, op basis van rij Dot in
        // PivotDo!HoortBijBouwobject!particuliereKlasse!KlasseBasisRec!DotInBotItemIdVolgNr
        private static void GeefBuurDosVanDoEnBinnenDot(LibMemDb.DhDbAlgObjectRec PivotDo, LibMemDb.DhDbKlasseRec BuurDot, Hashtable BuurIdSet)
        {
            // Follows each part-object relation of PivotDo to the building object that owns it. It
            // then takes that building object's item relation at BuurDot's DotInBotItemIdVolgNr
            // and collects the owning object of each member. BuurIdSet is keyed by Id, so an
            // object reached twice is stored once.
            for (LibMemDb.DhDbQueueItem B0 = PivotDo.QOmvatDeelobjectRelaties.Next; B0 != B0.QHead; B0 = B0.Next) {
                LibMemDb.DhDbDeelobjectRelatieRec DeBoBiRec0 = (LibMemDb.DhDbDeelobjectRelatieRec)B0.Data;
                LibMemDb.DhDbAlgObjectRec BoDr = ((LibMemDb.DhDbDeelobjectItemRelatieRec)DeBoBiRec0.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                byte KmIdx = BuurDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                LibMemDb.DhDbDeelobjectItemRelatieRec BoDoItemRelRow = BoDr.DeelobjectItemRelatieRow[KmIdx];
                DhDbLog.LogAssert( BoDoItemRelRow != null, "CADCODE_GBDVDEBD_NOKMDOIR");
                for (int i = 0; i < BoDoItemRelRow.QDeelobjectRelatieMemberSet.Count; i++) {
                    LibMemDb.DhDbDeelobjectRelatieRec MemberData = (LibMemDb.DhDbDeelobjectRelatieRec)BoDoItemRelRow.QDeelobjectRelatieMemberSet.MemberRow[i];
                    LibMemDb.DhDbAlgObjectRec BuurBoPi = (LibMemDb.DhDbAlgObjectRec) MemberData.QHoortBijDeelobject.QHead.Data;

                    if (BuurBoPi.Populariteit != LibMemDb.DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck)
                        BuurIdSet[BuurBoPi.Id] = null;
                }
            }
        }

        /// <summary>
        /// Uses the enum value as an index into KlasseSet.Verzameling and asserts that the record
        /// exists and has the expected KlasseType. The enum text only extends the assert tags.
        /// </summary>
        private LibMemDb.DhDbKlasseRec GetKlasseRec(DhDbKlasseEnum KlasEnum, DhDbKlasseType KlasTyp)
        {
            string s = KlasEnum.ToString();
            LibMemDb.DhDbKlasseRec HlpKlasRec = HC.MemDbpManager.KlasseSet.Verzameling[(int) KlasEnum];
            DhDbLog.LogAssert(HlpKlasRec != null, "CADCODE_GTKLSRC_NOKLAS_" + s);
            DhDbLog.LogAssert(HlpKlasRec.KlasseBasisRec.KlasseType == KlasTyp, "CADCODE_GTKLSRC_KLASTP_" + s);
            return HlpKlasRec;
        }
    }
}
