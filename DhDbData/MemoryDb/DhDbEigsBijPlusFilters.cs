/*
 * Marks, in the in-memory database, which properties (EIGs) of KFBO objects take part in
 * PlusFilters, and gathers statistics and error counts about them.
 * MarkeerEigenschappenTbvPlusFilters drives the run. VerwerkKfbosInAlleBots opens a search
 * session, walks the KFBO queues of every class-and-type record of the KFBO object type, and hands
 * each KFBO to the nested DhDbEigsBij1PlusFilter. That worker classifies the KFBO's EIGs and works
 * out which DOs and BOs the KFBO squeezes, directly or via an FBO. It may run a search from the
 * KFBO's opbouw point, and it marks the relevant EIGs of the surviving DOs and BOs, using
 * DhDbEigsBij1BoOnder1PlusFilter for one BO at a time. Per-KFBO state sits in reused fields and in
 * marks on shared item, object and DOT records, and OnmarkeerEnClearAllesVoorKfbo clears it after
 * every KFBO. Afterwards the PlusFilter and FiltertNiet flags are kept or wiped according to the
 * two Bewaar settings; on failure both are wiped before the exception is rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DorviNo;
using LorsaLin;


namespace DhDbData.MemoryDb
    {
    //*=============================================================
    //* Class: DhDbEigsBijPlusFilters
    //*
    //* PURPOSE:
    //* Markeert de EIGs van KFBOs tbv PlusFilters
    //* =============================================================
    internal class DhDbEigsBijPlusFilters
        {
        #region Private members

        //* Vlaggen en markeringen                                  *
        private const int KFBO_PUUR_ALG_OBJECT_TYPE_VOLGNR = 10;
        /// <summary>
        /// Bit flags in KfboRec.Vlaggen. FILTERTNIET is set on a KFBO that is found not to filter
        /// on its EIGs. 253 is 255 minus 2, so ANDing with it clears that one bit and keeps the
        /// other bits of the low byte.
        /// </summary>
        private const int ALGOBJ_VLAG_FILTERTNIET = 2;
        private const int ALGOBJ_VLAG_FILTERTNIET_UIT = 253;
        /// <summary>
        /// EIG flag bits. ZOEKBAAR is cleared on KFBO EIGs that turn out not to filter, and
        /// VerwijderNietFilterOpEigsVlaggenInKfbo sets it again. IN_PLUSFILTER is set on filtering
        /// KFBO EIGs and on matching EIGs of squeezed DOs and BOs.
        /// </summary>
        private const int EIG_VLAG_ZOEKBAAR = 1;
        private const int EIG_VLAG_IN_PLUSFILTER = 64;
        /// <summary>
        /// Item marks are set on the item record an EIG belongs to, so every EIG of that item sees
        /// them; they record how the current KFBO's EIG of that item was judged. 56 is 8 + 16 + 32,
        /// the mask of all three, used both to test for any of them and to clear them.
        /// </summary>
        private const int ITEM_MARK_FILTERENDE_KFBO_EIG = 8;
        private const int ITEM_MARK_NIET_FILTERENDE_KFBO_EIG = 16;
        private const int ITEM_MARK_NIET_ECHT_FILTERENDE_KFBO_EIG = 32;
        private const int ITEM_MARKS_KFBO_EIG = 56;
        /// <summary>
        /// Object marks on DOs and BOs that live only while one KFBO is processed. GEKNEPEN tags
        /// objects already collected in DosEnBosMetEvtRelevanteEigsList. FILTERENDE_DO tags DOs
        /// that survive the KFBO (and FBO) in their DOT. KFBO_DO tags the KFBO's own DOs during the
        /// FBO intersection.
        /// </summary>
        private const uint AO_MARK_GEKNEPEN_VIA_EIGFILTER = 16384u;
        private const uint AO_MARK_FILTERENDE_DO = 32768u;
        private const uint AO_MARK_KFBO_DO = 65536u;

        //* Instellingen en manager                                 *
        internal bool BewaarVlaggenVoorMakenBinFile;
        /// <summary>
        /// When BewaarVlaggenVoorMakenBinFile is false, the EIG IN_PLUSFILTER flags are wiped after
        /// the run. When this one is false, KFBO FiltertNiet flags are removed after the run and
        /// KFBO EIGs are made searchable again.
        /// </summary>
        internal bool BewaarKfboFiltertNietOpEigsVlaggen;
        /// <summary>
        /// Source of the object type set, the EIG hash and the item hash that the run walks.
        /// </summary>
        internal DhDbMemDbpManager MemDbpManager;

        //* Opdrachten tbv zoeken op opbouwpunt                     *
        private Guid ZoekSessieId = Guid.Empty; // Empty = nog geen zoek-sessie geopend
        /// <summary>
        /// Sub-task list handed to DhDbZoekApi. During the run it holds OpbouwPuntDeelOpdr, whose
        /// ids ZoekOpOpbouwRelatie rewrites per KFBO, until DoeZoekReset replaces its content with
        /// a reset sub-task.
        /// </summary>
        private List<DhDbZoekApi.iDhDbZoekDeelOpdracht> DeelOpdrListVoorOpbouwPuntZoeken = new List<DhDbZoekApi.iDhDbZoekDeelOpdracht>(1);
        /// <summary>
        /// Single reused opbouw-point sub-task. Its three ids are overwritten before each search,
        /// so it is created once with empty ids.
        /// </summary>
        private DhDbZoekApi.DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht OpbouwPuntDeelOpdr = new DhDbZoekApi.DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht(Guid.Empty, Guid.Empty, Guid.Empty);

        //* Bewaarde instellingen van de zoek-sessie                *
        private bool SaveMaakPlusFilterStatistiek;
        /// <summary>
        /// Values of the two static DhDbMemDbpZoekSessie switches as they were before
        /// VoorbereidenVoorZoeken overrode them; ZoekenAfsluiten writes them back.
        /// </summary>
        private bool SaveDoeAlleKfboEigs;

        //* Verwerker per KFBO                                      *
        private DhDbEigsBij1PlusFilter EigsBij1PlusFilter;

        //* Ctr
        internal DhDbEigsBijPlusFilters(DhDbMemDbpManager MemDbpManager, bool BewaarVlaggenVoorMakenBinFile, bool BewaarKfboFiltertNietOpEigsVlaggen)
            {
            // Construction fails in search mode, before any field is set or any BOT is touched.
            if (MemDbpManager.ZOEKMODUS)
                { throw new DhDbException("EIGBPFLTRS_CTR_ZOEKMOD", DhDbLogSeverity.Assert, "ZoekModus niet toegestaan bij markeren eigenschappen tbv PlusFilters", null); }

            this.MemDbpManager = MemDbpManager;
            this.BewaarVlaggenVoorMakenBinFile = BewaarVlaggenVoorMakenBinFile;
            this.BewaarKfboFiltertNietOpEigsVlaggen = BewaarKfboFiltertNietOpEigsVlaggen;
            // The single per-KFBO worker is created once and reused for every KFBO, so its buffers
            // and its statistics object persist across runs.
            this.EigsBij1PlusFilter = new DhDbEigsBij1PlusFilter(this);

            // Runs once at construction, before VerzamelBosOnderFbo reads
            // BotRec.KlasseBotFilterMatchInfo during a run.
            MemDbpManager.InitialiseerFilterMatchInfoInBots();
            }

        //* Inspector
        internal int GeefAantalError()
            {
            // Error count of the latest run. Stats.Reset at the start of
            // MarkeerEigenschappenTbvPlusFilters zeroes it, so the value covers only the last
            // call.
            return this.EigsBij1PlusFilter.Stats.AantError;
            }

        //* Verwijder FiltertNiet-vlag uit alle KFBOs en maak hun EIGs weer zoekbaar          *
        internal void VerwijderNietFilterOpEigsVlaggenInAlleKfbos()
            {
            // Walks the same KFBO queues as VerwerkKfbosInAlleBotsSub and applies
            // VerwerkKfbosInAlleBotsSub's counterpart, VerwijderNietFilterOpEigsVlaggenInKfbo, to
            // each KFBO. It is called after a run when FiltertNiet flags are not to be kept, and
            // from the failure path in VerwerkKfbosInAlleBots.
            DhDbLog.LogTrace("EIGBPFLTRS_VWNFOEVIAK_VERWDR", DhDbLogSeverity.Performance, "Voor alle KFBOs: verwijder FiltertNiet-vlag en maak al z'n EIGs weer zoekbaar");

            // Index KFBO_PUUR_ALG_OBJECT_TYPE_VOLGNR selects the KFBO object type. Its
            // RelatieAoType2KlasseEnAoType array has one record per class using that type, each
            // with its own object queue.
            DhDbAlgObjectTypeRec KfboTypeRec = this.MemDbpManager.AlgObjectTypeSet.Verzameling[KFBO_PUUR_ALG_OBJECT_TYPE_VOLGNR];
            for (int iKBOT = 0; iKBOT < KfboTypeRec.RelatieAoType2KlasseEnAoType.Length; iKBOT++)
                {
                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = KfboTypeRec.RelatieAoType2KlasseEnAoType[iKBOT];
                // A record without an object queue has no KFBOs of that class and is skipped.
                if (KlasseEnAoTypeRec.QOmvatAlgObjecten == null)
                    { continue; }

                // Queues are circular with a head item. Iteration starts at the head's Next and
                // stops on coming back to the head, so an empty queue, whose Next is the head,
                // runs zero times.
                DhDbQueueItem QIKfbo = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next;
                while (QIKfbo != QIKfbo.QHead)
                    {
                    DhDbAlgObjectRec KfboRec = (DhDbAlgObjectRec)QIKfbo.Data;
                    // Each KFBO is handled on its own; no state carries from one KFBO to the next
                    // here.
                    VerwijderNietFilterOpEigsVlaggenInKfbo(KfboRec);

                    QIKfbo = QIKfbo.Next;
                    }
                }
            }

        //* Bepaal vlaggen aan, en statistieken over, EIGs in KFBOs tbv PlusFilters               *
        //* Bij maken BinFile blijven de vlaggen bewaard, anders worden ze weer gewist            *
        internal void MarkeerEigenschappenTbvPlusFilters()
            {
            // Bools2String turns the two Bewaar settings into a short text used only in the trace
            // line.
            string PF_Info = DhDbTools.Bools2String(new bool[] { this.BewaarVlaggenVoorMakenBinFile, this.BewaarKfboFiltertNietOpEigsVlaggen });
            DhDbLog.LogTrace("EIGBPFLTRS_MRKEIGPLSF_STARTMKBFHC", DhDbLogSeverity.Performance, "Start prepareren MemDb tbv maken BinFile en/of HC, mbt PlusFilters en te filteren EIGs: " + PF_Info);

            // Statistics are zeroed before each run; GeefAantalError reads the total afterwards.
            this.EigsBij1PlusFilter.Stats.Reset();
            // Does the whole per-KFBO pass. On failure it has already wiped both kinds of flags
            // and rethrows, so the two clean-up steps below are skipped.
            this.VerwerkKfbosInAlleBots();

            // Unless the flags are kept for the BinFile, the IN_PLUSFILTER flag set during the
            // pass is removed again from every EIG.
            if (!this.BewaarVlaggenVoorMakenBinFile)
                { this.OnmarkeerAlleEigenschappenVoorPlusfilterVlag(); }

            // Likewise, the FiltertNiet flags on KFBOs, and the ZOEKBAAR flags taken off their
            // EIGs, are undone unless they are to be kept.
            if (!this.BewaarKfboFiltertNietOpEigsVlaggen)
                { this.VerwijderNietFilterOpEigsVlaggenInAlleKfbos(); }
            }

        /// <summary>
        /// Undoes the per-KFBO outcome of an earlier pass. A flagged KFBO only loses its
        /// FiltertNiet bit and returns. An unflagged KFBO gets ZOEKBAAR set on every EIG, which
        /// restores EIGs that MarkeerKfboEigAlsNietFilterend made unsearchable. Example: flags 3
        /// give 3 &amp; 253 = 1 and the EIGs stay untouched; flags 1 cause each EIG to be marked
        /// ZOEKBAAR.
        /// </summary>
        private static void VerwijderNietFilterOpEigsVlaggenInKfbo(DhDbAlgObjectRec KfboRec)
            {
            if ((KfboRec.Vlaggen & ALGOBJ_VLAG_FILTERTNIET) != 0)
                {
                KfboRec.Vlaggen &= ALGOBJ_VLAG_FILTERTNIET_UIT;
                return;
                }

            // KFBO EIG queues are walked without a null check here, unlike DO and BO queues
            // elsewhere, which go through IsQHeadNullOfLeeg first.
            DhDbQueueItem QIEig = KfboRec.QOmvatEigenschappen.Next;
            while (QIEig != QIEig.QHead)
                {
                DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIEig.Data;
                EigRec.Markeer(EIG_VLAG_ZOEKBAAR);

                QIEig = QIEig.Next;
                }
            }
            
        #endregion

        #region Zoekopdrachten

        /// <summary>
        /// Runs the pass inside a search session, in this order: open the session, process every
        /// KFBO, reset the search, log the statistics. On any exception both kinds of flags are
        /// wiped so no half-marked state stays behind, and the error is rethrown wrapped. The
        /// finally block closes the session and restores the static switches after success as well.
        /// </summary>
        private void VerwerkKfbosInAlleBots()
            {
            try
                {
                this.VoorbereidenVoorZoeken();
                this.VerwerkKfbosInAlleBotsSub();
                // The reset comes after all opbouw-point searches because it replaces the content
                // of the sub-task list.
                this.DoeZoekReset();
                // Statistics are logged only on success; on failure the catch wipes flags instead.
                this.LogStatistieken();
                }
            catch (Exception ex)
                {
                // Wipes IN_PLUSFILTER on all EIGs first, then FiltertNiet and ZOEKBAAR per KFBO,
                // regardless of the two Bewaar settings.
                this.OnmarkeerAlleEigenschappenVoorPlusfilterVlag();
                this.VerwijderNietFilterOpEigsVlaggenInAlleKfbos();
                throw new DhDbException("EIGBPFLTRS_VWKFBOABTS_FAAL", DhDbLogSeverity.Assert, "Functie VerwerkKfbosInAlleBots faalt", ex);
                }
            finally
                {
                // Runs even if VoorbereidenVoorZoeken threw halfway; ZoekenAfsluiten closes the
                // session only when ZoekSessieId is not Guid.Empty.
                this.ZoekenAfsluiten();
                }
            }

        /// <summary>
        /// Sends a single reset sub-task to the session; afterwards the list holds only that reset.
        /// </summary>
        private void DoeZoekReset()
            {
            this.DeelOpdrListVoorOpbouwPuntZoeken.Clear();
            this.DeelOpdrListVoorOpbouwPuntZoeken.Add(new DhDbZoekApi.DhDbResetZoekDeelOpdracht());
            DhDbZoekApi.VerwerkZoekDeelOpdrachten(this.ZoekSessieId, this.DeelOpdrListVoorOpbouwPuntZoeken);
            }

        //* Open nieuwe zoek-sessie mbt opbouwpunt-zoeken      *
        private void VoorbereidenVoorZoeken()
            {
            // Global switch that stays on for the duration of the pass; ZoekenAfsluiten clears it.
            DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = true;
            List<DhDbZkBotZoekMap> DummyZkBotZoekMaps = null;
            List<DhDbZkDotZoekMap> DummyZkDotZoekMaps = null;
            // Initialised with null inputs; the two zoekmap lists it returns are discarded.
            DhDbZoekApi.Initialiseer(null, null, out DummyZkBotZoekMaps, out DummyZkDotZoekMaps);

            // Opbouw searches propagate one step down and not up; ZoekenAfsluiten puts these two
            // switches back to false and true.
            DhDbMemDbpZoekSessie.PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN = true;
            DhDbMemDbpZoekSessie.PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN = false;
            // The reused sub-task goes into the list once; each search only changes its ids.
            this.DeelOpdrListVoorOpbouwPuntZoeken.Add(this.OpbouwPuntDeelOpdr);
            // The session is opened in the super partition group. ZoekOpOpbouwRelatie and
            // DoeZoekReset use the returned id, and ZoekenAfsluiten closes it.
            this.ZoekSessieId = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("MySessie", DhDbKluis2Manager.SuperDatabasePartitieGroepId, false, false);

            // Both switches are saved before being forced on for the pass.
            // VerwerkResultaatVanZoekOpdracht then expects PivotPlusFilterStatistieken to describe
            // the KFBO that was searched last.
            this.SaveMaakPlusFilterStatistiek = DhDbMemDbpZoekSessie.MAAK_PLUSFILTER_STATISTIEK;
            this.SaveDoeAlleKfboEigs = DhDbMemDbpZoekSessie.DOE_ALLE_KFBO_EIGS;
            DhDbMemDbpZoekSessie.MAAK_PLUSFILTER_STATISTIEK = true;
            DhDbMemDbpZoekSessie.DOE_ALLE_KFBO_EIGS = true;

            // A non-null id list restricts which KFBOs get a search (see VerwerkKfboSub), so a
            // warning records how many are included.
            if (DhDbMemDbpZoekSessie.PlusFilterStatistiekEnLogKfboIds != null)
                {
                DhDbLog.LogWarning("EIGBPFLTRS_VRBDVRZOKN_DEELKFBOS", DhDbLogSeverity.Warning, "Slechts een deel van de KFBOs (#" + DhDbMemDbpZoekSessie.PlusFilterStatistiekEnLogKfboIds.Count.ToString() + ") krijgt een zoekalgoritme-analyse, conform de ConfigFile");
                }
            }

        /// <summary>
        /// Undoes VoorbereidenVoorZoeken. The two propagation switches go to fixed values, the
        /// session closes if an id is held, the global switch goes off, and the two saved switches
        /// get their earlier values back.
        /// </summary>
        private void ZoekenAfsluiten()
            {
            DhDbMemDbpZoekSessie.PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN = false;
            DhDbMemDbpZoekSessie.PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN = true;
            if (this.ZoekSessieId != Guid.Empty)
                { DhDbKluis2Manager.CloseZoekSessie(this.ZoekSessieId); }
            DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = false;
            DhDbMemDbpZoekSessie.MAAK_PLUSFILTER_STATISTIEK = this.SaveMaakPlusFilterStatistiek;
            DhDbMemDbpZoekSessie.DOE_ALLE_KFBO_EIGS = this.SaveDoeAlleKfboEigs;
            }

        //* Zoekopdracht uitvoeren vanuit opbouwpunt       *
        internal void ZoekOpOpbouwRelatie(AldeRenOpbouwRelatieRec OrRec)
            {
            // Copies the three ids of the KFBO's opbouw relation into the shared sub-task, then
            // runs the list holding it in the open session.
            this.OpbouwPuntDeelOpdr.BovenObjectMetOpbouwId = OrRec.BovenObjectId;
            this.OpbouwPuntDeelOpdr.OpbouwItemId = OrRec.OpbouwItemId;
            this.OpbouwPuntDeelOpdr.OnderBouwobjectId = OrRec.OnderBouwobjectId;
            DhDbZoekApi.VerwerkZoekDeelOpdrachten(this.ZoekSessieId, this.DeelOpdrListVoorOpbouwPuntZoeken);
            }

        #endregion

        #region Private: Bepaal mbv OpbouwPunt-zoeken welke EIGs in welke KFBOs erbij

        /// <summary>
        /// Same walk over KFBO queues as VerwijderNietFilterOpEigsVlaggenInAlleKfbos, except that
        /// each record with a queue goes to VerwerkKfbosInBot.
        /// </summary>
        private void VerwerkKfbosInAlleBotsSub()
            {
            DhDbAlgObjectTypeRec KfboTypeRec = this.MemDbpManager.AlgObjectTypeSet.Verzameling[KFBO_PUUR_ALG_OBJECT_TYPE_VOLGNR];
            for (int iKBOT = 0; iKBOT < KfboTypeRec.RelatieAoType2KlasseEnAoType.Length; iKBOT++)
                {
                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = KfboTypeRec.RelatieAoType2KlasseEnAoType[iKBOT];
                if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                    { this.VerwerkKfbosInBot(KlasseEnAoTypeRec); }
                }
            }

        private void VerwerkKfbosInBot(DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec)
            {
            // The class record of this queue serves as the BOT for all its KFBOs; its DOT list
            // bounds the per-DOT loops in the worker.
            DhDbKlasseRec BotRec = KlasseEnAoTypeRec.KlasRec;

            DhDbQueueItem QIKfbo = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next;
            while (QIKfbo != QIKfbo.QHead)
                {
                DhDbAlgObjectRec KfboRec = (DhDbAlgObjectRec)QIKfbo.Data;

                // Each KFBO first loses any FiltertNiet or unsearchable state from a previous
                // pass, so the marking below starts from a known state.
                VerwijderNietFilterOpEigsVlaggenInKfbo(KfboRec);

                // Throws on failure; the worker has by then cleaned up its own per-KFBO marks, and
                // VerwerkKfbosInAlleBots wipes the flags.
                this.EigsBij1PlusFilter.VerwerkKfbo(KfboRec, BotRec);

                QIKfbo = QIKfbo.Next;
                }
            }

        /// <summary>
        /// Writes the collected counts as trace lines. The label is KFBO, or KFBO+ when KFBOs
        /// without EIGs are skipped.
        /// </summary>
        private void LogStatistieken()
            {
            string KfboKfboPlusStr = "KFBO";
            if (DhDbEigsBij1PlusFilter.SKIP_KFBOS_ZONDER_EIGS)
                {
                KfboKfboPlusStr += "+";
                }

            DhDbEigsBij1PlusFilter.DhDbStatistieken Stats = this.EigsBij1PlusFilter.Stats;
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS1", DhDbLogSeverity.Performance, "Statistieken PlusFilters en KFBOs: #Error=" + Stats.AantError.ToString());
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS2", DhDbLogSeverity.Performance, "#KFBO_zonder_EIG=" + Stats.AantEigLozeKfbos.ToString("N0") + ",#KFBO+=" + Stats.AantKfboPlus.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS31", DhDbLogSeverity.Performance, "#KFBO+_Puur_Filterend=" + Stats.AantKfboPlusMetAlleenFilterendeEigs.ToString("N0") +
                            " (#EIG=" + Stats.AantEigsAanKfboPlusMetAlleenFilterendeEigs.ToString("N0") + ",max/kfbo=" + Stats.MaxAantEigsAanKfboPlusMetAlleenFilterendeEigs.ToString() + ")" +
                            ",#KFBO+_Puur_NietFilterend=" + Stats.AantKfboPlusMetAlleenNietFilterendeEigs.ToString("N0") +
                            " (#EIG=" + Stats.AantEigsAanKfboPlusMetAlleenNietFilterendeEigs.ToString("N0") + ",max/kfbo=" + Stats.MaxAantEigsAanKfboPlusMetAlleenNietFilterendeEigs.ToString() + ")");
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS32", DhDbLogSeverity.Performance, "#KFBO+_Deels_Filterend=" + Stats.AantKfboPlusMetWelEnNietFilterendeEigs.ToString("N0") +
                            " (#filt-EIG=" + Stats.AantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs.ToString("N0") + ",max/kfbo=" + Stats.MaxAantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs.ToString() + ")" +
                            "(#notfilt-EIG=" + Stats.AantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs.ToString("N0") + ",max/kfbo=" + Stats.MaxAantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs.ToString() + ")" +
                            "(max#eig/kfbo=" + Stats.MaxAantEigsAanKfboPlusMetWelEnNietFilterendeEigs.ToString() + ")");
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS33", DhDbLogSeverity.Performance,
                "#KFBO+_EIG_Filterend=" + Stats.AantFilterendeEigsAanKfboPlus.ToString("N0") + ",#KFBO+_EIG_NietFilterend=" + Stats.AantNietFilterendeEigsAanKfboPlus.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS4", DhDbLogSeverity.Performance, "#" + KfboKfboPlusStr + "_met_FBO=" + Stats.AantKfboMetFbo.ToString("N0") + ",#" + KfboKfboPlusStr + "_zonder_FBO=" + Stats.AantKfboZonderFbo.ToString("N0"));

            // Three breakdowns by EigInhoud: filtering and non-filtering EIGs of searchable value
            // types, and EIGs of non-searchable value types.
            PrintEigInhoudTellers(Stats.EigInhoudTellersEigsMetZoekbaarWaardeTypeFilterend, true, true);
            PrintEigInhoudTellers(Stats.EigInhoudTellersEigsMetZoekbaarWaardeTypeNietFilterend, true, false);
            PrintEigInhoudTellers(Stats.EigInhoudTellersEigsMetNietZoekbaarWaardeType, false, false);

            // These counts come from VerwerkResultaatVanZoekOpdracht and therefore cover only
            // KFBOs for which a search was run.
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS51", DhDbLogSeverity.Performance,
                    "Via ZoekAlgo: #Kfbo_filtert_echt=" + Stats.AantZoekKfboFilterend.ToString("N0") +
                           ",#Kfbo_filtert_niet_echt=" + Stats.AantZoekKfboNietFilterend.ToString("N0") +
                           ",#Kfbo_doet_niet_mee_bij_zoeken=" + Stats.AantZoekKfboDoetNietMee.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS52", DhDbLogSeverity.Performance,
                    "Via ZoekAlgo: #KfboEig_filtert_echt=" + Stats.AantZoekKfboEigEchtFilterend.ToString("N0") +
                           ",#KfboEig_filtert_niet_echt_in_echt_filterende_Kfbo=" + Stats.AantZoekKfboEigNietEchtFilterendVanFilterendeKfbo.ToString("N0") +
                           ",#KfboEig_filtert_niet_echt_in_niet_echt_filterende_Kfbo=" + Stats.AantZoekKfboEigNietEchtFilterendVanNietFilterendeKfbo.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS53", DhDbLogSeverity.Performance,
                    "Via ZoekAlgo: #KfboEig_filtert_niet_in_echt_filterende_Kfbo=" + Stats.AantZoekKfboEigNietFilterendVanFilterendeKfbo.ToString("N0") +
                           ",#KfboEig_filtert_niet_in_niet_echt_filterende_Kfbo=" + Stats.AantZoekKfboEigNietFilterendVanNietFilterendeKfbo.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS54", DhDbLogSeverity.Performance,
                    "Via ZoekAlgo: #Ebo_over=" + Stats.AantZoekEboOver.ToString("N0") +
                           ",#Ebo_verloren=" + Stats.AantZoekEboVerloren.ToString("N0"));

            // Squeeze counts filled by the DO and BO processing. The counts of BOs under a KFBO
            // with FBO include only complete BOs.
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS61", DhDbLogSeverity.Performance,
                "#DO_in_FBO_weggeknepen_door_" + KfboKfboPlusStr + "=" + Stats.AantDoInFboWeggeknepenDoorKfbo.ToString("N0") +
                ",#BO_onder_" + KfboKfboPlusStr + "_met_FBO_leeggeknepen=" + Stats.AantBoOnderKfboMetFboLeeggeknepen.ToString("N0") +
                ",#BO_onder_" + KfboKfboPlusStr + "_met_FBO_nietleeggeknepen=" + Stats.AantBoOnderKfboMetFboNietLeeggeknepen.ToString("N0"));
            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS62", DhDbLogSeverity.Performance,
                "#DO_in_BO_weggeknepen_door_" + KfboKfboPlusStr + "_zonder_FBO=" + Stats.AantDoInBoWeggeknepenDoorKfboZonderFbo.ToString("N0") +
                ",#DO_in_BO_weggeknepen_door_" + KfboKfboPlusStr + "_met_FBO=" + Stats.AantDoInBoWeggeknepenDoorKfboMetFbo.ToString("N0"));

            DhDbLog.LogTrace("EIGBPFLTRS_LOGSTATS_STATS7", DhDbLogSeverity.Performance,
                "#BO_zoekbare_EIG_Marked=" + Stats.AantMarkedZoekbareEigsAanBos.ToString("N0") + ",#BO_nietzoekbare_EIG_Marked=" + Stats.AantMarkedNietZoekbareEigsAanBos.ToString("N0") +
                ",#DO_zoekbare_EIG_Marked=" + Stats.AantMarkedZoekbareEigsAanDos.ToString("N0") + ",#DO_nietzoekbare_EIG_Marked=" + Stats.AantMarkedNietZoekbareEigsAanDos.ToString("N0"));
            }

        /// <summary>
        /// Builds one trace line from a 32-slot counter array indexed by EigInhoud bit pattern,
        /// skipping slots that hold zero. Example: slot 4 = 3 and slot 12 = 5 give "|Waarde
        /// #3|Waarde, Bereik #5|Totaal=#8|", because ToString of a [Flags] value lists the names of
        /// its set bits.
        /// </summary>
        private static void PrintEigInhoudTellers(int[] EigInhoudTellers, bool Zoekbaar, bool Filterend)
            {
            // Null concatenates as empty text, so when a flag is true its part of the label has no
            // Niet prefix; a false flag inserts Niet.
            string NietZoekbaarStr = null;
            if (!Zoekbaar)
                { NietZoekbaarStr = "Niet"; }
            string NietFilterendStr = null;
            if (!Filterend)
                { NietFilterendStr = "Niet"; }

            int AantEigInhoudTypes = EigInhoudTellers.Length;
            int Totaal = 0;
            string Txt = "|";
            for (int iTellerEigInhoudType = 0; iTellerEigInhoudType < AantEigInhoudTypes; iTellerEigInhoudType++)
                {
                int AantEig = EigInhoudTellers[iTellerEigInhoudType];
                if (AantEig != 0)
                    {
                    Totaal += AantEig;
                    // The slot index is the EigInhoud value itself; the byte cast loses nothing
                    // because indices stop at 31.
                    DhDbEigsBijPlusFilters.DhDbEigsBij1PlusFilter.eDhDbEigenschapInhoud EigInhoud = (DhDbEigsBijPlusFilters.DhDbEigsBij1PlusFilter.eDhDbEigenschapInhoud)((byte)iTellerEigInhoudType);
                    Txt = Txt + EigInhoud.ToString() + " #" + AantEig.ToString("N0") + "|";
                    }
                }
            Txt = Txt + "Totaal=#" + Totaal.ToString("N0") + "|";
            DhDbLog.LogTrace("EIGBPFLTRS_PRTEIGINHTL_STATS", DhDbLogSeverity.Performance, "#EIG_inhoud_in_KFBO+_EIGs_" + NietFilterendStr + "Filterend_met_" + NietZoekbaarStr + "Zoekbaar_WaardeType=" + Txt);
            }

        #endregion


        //* Verwijder de plusfilter-vlag van alle eigs *
        private void OnmarkeerAlleEigenschappenVoorPlusfilterVlag()
            {
            // Clears IN_PLUSFILTER on every EIG in the set, not only on KFBO EIGs, since the pass
            // also marks EIGs of DOs and BOs.
            DhDbLog.LogTrace("EIGBPFLTRS_OMAEIGPFVL_VERWDR", DhDbLogSeverity.Performance, "Voor alle EIGs: verwijder PlusFilter-vlag");

            // Values of the EIG hash, enumerated non-generically; each value is cast to
            // DhDbEigenschapRec.
            ICollection EigCollection = this.MemDbpManager.EigenschapSet.DHash.Values;
            IEnumerator EigEnumerator = EigCollection.GetEnumerator();
            while (EigEnumerator.MoveNext())
                {
                DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigEnumerator.Current;
                EigRec.Onmarkeer(EIG_VLAG_IN_PLUSFILTER);
                }
            }

        #region Private class DhDbEigsBij1PlusFilter

        //*=============================================================
        //* Class: DhDbEigsBij1PlusFilter
        //*
        //* PURPOSE:
        //* Verwerkt 1 KFBO tbv PlusFilters
        //* =============================================================
        private class DhDbEigsBij1PlusFilter
            {
            #region Constants

            /// <summary>
            /// Caps how many missing items GeefLogStringVoorNietGefiatteerdeKfboEigItems names;
            /// further ones are only counted and shown as an ellipsis.
            /// </summary>
            private const int MAX_AANTAL_NIET_GEFIATTEERDE_EIGITEMS_TE_LOGGEN = 2;
            /// <summary>
            /// Bits 4 | 8 = 12; an EIG of a searchable value type with either bit set counts as
            /// filtering.
            /// </summary>
            private const eDhDbEigenschapInhoud EIG_MET_WAARDE_OF_BEREIK = eDhDbEigenschapInhoud.Waarde | eDhDbEigenschapInhoud.Bereik;

            #endregion

            #region Nested types

            /// <summary>
            /// Flags describing what an EIG carries, combined by AnalyseerKfboEigenschap. With five
            /// bits the values range from 0 to 31, which is why the counter arrays have 32 slots.
            /// </summary>
            [Flags]
            internal enum eDhDbEigenschapInhoud : byte
                {
                Geen = 0,
                Methode = 1,
                DynamischBereikMethode = 2,
                Waarde = 4,
                Bereik = 8,
                DefaultWaarde = 16
                }
                                
            /// <summary>
            /// Per-DOT marks in DotMarkRow for the current KFBO.
            /// </summary>
            [Flags]
            internal enum eDhDbDotMarks : byte
                {
                Geen = 0,
                /// <summary>
                /// Assigned to the DOT of a filtering KFBO DOT item and to the BOT's group-feature
                /// and feature DOTs; it tells the BO step to collect the surviving DOs of that DOT.
                /// </summary>
                DotVanKfboEigItem = 1,
                /// <summary>
                /// ORed in when the DOT is empty in the KFBO and has no FBO record; every DO of a
                /// BO in such a DOT survives.
                /// </summary>
                DotOngefilterdDoorKfboEnEvtFbo = 2
                }

            /// <summary>
            /// Counters for one run, kept in the worker and read by LogStatistieken and
            /// GeefAantalError. Reset zeroes everything, the three arrays included.
            /// </summary>
            internal class DhDbStatistieken
                {
                //* Algemeen
                internal int AantError;
                /// <summary>
                /// KFBOs that have no EIGs at all.
                /// </summary>
                internal int AantEigLozeKfbos;


                internal int AantKfboPlus;                          // KFBOs met minimaal 1 EIG
                internal int AantKfboPlusMetAlleenFilterendeEigs;   // KFBOs met minimaal 1 EIG, met alleen filterende EIGs
                internal int AantKfboPlusMetAlleenNietFilterendeEigs; // KFBOs met minimaal 1 EIG, met alleen niet-filterende EIGs
                internal int AantKfboPlusMetWelEnNietFilterendeEigs;  // KFBOs met filterende en niet-filterende EIGs

                /// <summary>
                /// Sums of EIG counts per KFBO category, matching the category counters above.
                /// </summary>
                internal int AantEigsAanKfboPlusMetAlleenFilterendeEigs;
                internal int AantEigsAanKfboPlusMetAlleenNietFilterendeEigs;
                internal int AantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs;
                internal int AantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs;

                /// <summary>
                /// Per-category maxima over single KFBOs, updated with Math.Max.
                /// </summary>
                internal int MaxAantEigsAanKfboPlusMetAlleenFilterendeEigs;
                internal int MaxAantEigsAanKfboPlusMetAlleenNietFilterendeEigs;
                internal int MaxAantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs;
                internal int MaxAantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs;
                internal int MaxAantEigsAanKfboPlusMetWelEnNietFilterendeEigs;


                /// <summary>
                /// Totals of filtering and non-filtering EIGs across all processed KFBOs.
                /// </summary>
                internal int AantFilterendeEigsAanKfboPlus;
                internal int AantNietFilterendeEigsAanKfboPlus;

                //* BO/DO met/zonder KFBO/FBO
                internal int AantMarkedZoekbareEigsAanBos;
                /// <summary>
                /// EIGs of DOs and BOs for which MarkeerAlsNodig reported setting IN_PLUSFILTER,
                /// split by ZOEKBAAR.
                /// </summary>
                internal int AantMarkedZoekbareEigsAanDos;
                internal int AantMarkedNietZoekbareEigsAanBos;
                internal int AantMarkedNietZoekbareEigsAanDos;

                /// <summary>
                /// KFBOs whose squeeze object is an FBO, against those squeezing a BO directly; set
                /// in BepaalFbo.
                /// </summary>
                internal int AantKfboMetFbo;
                internal int AantKfboZonderFbo;
                /// <summary>
                /// BOs under a KFBO with FBO, counted only for complete BOs and split by whether
                /// the BO is squeezed empty.
                /// </summary>
                internal int AantBoOnderKfboMetFboLeeggeknepen;
                internal int AantBoOnderKfboMetFboNietLeeggeknepen;
                /// <summary>
                /// DOs dropped from the FBO by the KFBO's DOT intersection, and DOs dropped from
                /// BOs during the BO step, split by whether an FBO is present.
                /// </summary>
                internal int AantDoInFboWeggeknepenDoorKfbo;
                internal int AantDoInBoWeggeknepenDoorKfboZonderFbo;
                internal int AantDoInBoWeggeknepenDoorKfboMetFbo;

                /// <summary>
                /// Covers every eDhDbEigenschapInhoud combination from 0 to 31.
                /// </summary>
                private const int AANT_EIG_INHOUD_TELLERS = 32;

                //* Kenmerken zoek-algo
                internal int AantZoekKfboFilterend;
                /// <summary>
                /// Search-derived counts: KFBOs that really filter, that take no part, or that
                /// filter nothing; KFBO EIGs per outcome; and EBOs kept against EBOs lost across
                /// all searches.
                /// </summary>
                internal int AantZoekKfboDoetNietMee;
                internal int AantZoekKfboNietFilterend;
                internal int AantZoekKfboEigEchtFilterend;
                internal int AantZoekKfboEigNietEchtFilterendVanFilterendeKfbo;
                internal int AantZoekKfboEigNietEchtFilterendVanNietFilterendeKfbo;
                internal int AantZoekKfboEigNietFilterendVanFilterendeKfbo;
                internal int AantZoekKfboEigNietFilterendVanNietFilterendeKfbo;
                internal int AantZoekEboOver;
                internal int AantZoekEboVerloren;

                /// <summary>
                /// Indexed by (int)EigInhoud, one array each for searchable and filtering,
                /// searchable and not filtering, and non-searchable value types.
                /// </summary>
                internal int[] EigInhoudTellersEigsMetZoekbaarWaardeTypeFilterend = new int[AANT_EIG_INHOUD_TELLERS];
                internal int[] EigInhoudTellersEigsMetZoekbaarWaardeTypeNietFilterend = new int[AANT_EIG_INHOUD_TELLERS];
                internal int[] EigInhoudTellersEigsMetNietZoekbaarWaardeType = new int[AANT_EIG_INHOUD_TELLERS];

                //* Ctr
                internal DhDbStatistieken()
                    {
                    // The arrays are allocated by field initialisers before the constructor body
                    // runs, so Reset can clear them here.
                    this.Reset();
                    }

                internal void Reset()
                    {
                    this.AantError = 0;
                    this.AantEigLozeKfbos = 0;

                    this.AantKfboPlus = 0;
                    this.AantKfboPlusMetAlleenFilterendeEigs = 0;
                    this.AantKfboPlusMetAlleenNietFilterendeEigs = 0;
                    this.AantKfboPlusMetWelEnNietFilterendeEigs = 0;
                    this.AantEigsAanKfboPlusMetAlleenFilterendeEigs = 0;
                    this.AantEigsAanKfboPlusMetAlleenNietFilterendeEigs = 0;
                    this.AantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = 0;
                    this.AantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = 0;
                    this.MaxAantEigsAanKfboPlusMetAlleenFilterendeEigs = 0;
                    this.MaxAantEigsAanKfboPlusMetAlleenNietFilterendeEigs = 0;
                    this.MaxAantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = 0;
                    this.MaxAantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = 0;
                    this.MaxAantEigsAanKfboPlusMetWelEnNietFilterendeEigs = 0;

                    this.AantFilterendeEigsAanKfboPlus = 0;
                    this.AantNietFilterendeEigsAanKfboPlus = 0;

                    this.AantMarkedZoekbareEigsAanBos = 0;
                    this.AantMarkedZoekbareEigsAanDos = 0;
                    this.AantMarkedNietZoekbareEigsAanBos = 0;
                    this.AantMarkedNietZoekbareEigsAanDos = 0;

                    this.AantKfboMetFbo = 0;
                    this.AantKfboZonderFbo = 0;
                    this.AantBoOnderKfboMetFboLeeggeknepen = 0;
                    this.AantBoOnderKfboMetFboNietLeeggeknepen = 0;
                    this.AantDoInFboWeggeknepenDoorKfbo = 0;
                    this.AantDoInBoWeggeknepenDoorKfboZonderFbo = 0;
                    this.AantDoInBoWeggeknepenDoorKfboMetFbo = 0;

                    // Array.Clear zeroes the arrays in place, so the same arrays are reused across
                    // runs.
                    Array.Clear(this.EigInhoudTellersEigsMetZoekbaarWaardeTypeFilterend, 0, AANT_EIG_INHOUD_TELLERS);
                    Array.Clear(this.EigInhoudTellersEigsMetZoekbaarWaardeTypeNietFilterend, 0, AANT_EIG_INHOUD_TELLERS);
                    Array.Clear(this.EigInhoudTellersEigsMetNietZoekbaarWaardeType, 0, AANT_EIG_INHOUD_TELLERS);

                    this.AantZoekKfboFilterend = 0;
                    this.AantZoekKfboDoetNietMee = 0;
                    this.AantZoekKfboNietFilterend = 0;
                    this.AantZoekKfboEigEchtFilterend = 0;
                    this.AantZoekKfboEigNietEchtFilterendVanFilterendeKfbo = 0;
                    this.AantZoekKfboEigNietEchtFilterendVanNietFilterendeKfbo = 0;
                    this.AantZoekKfboEigNietFilterendVanFilterendeKfbo = 0;
                    this.AantZoekKfboEigNietFilterendVanNietFilterendeKfbo = 0;
                    this.AantZoekEboOver = 0;
                    this.AantZoekEboVerloren = 0;
                    }
                }

            #endregion

            #region Private members

            //* Ref naar de DhDbEigsBijPlusFilters die deze klasse gebruikt
            private DhDbEigsBijPlusFilters EigsBijPlusFilters;

            //* Verwerker per BO onder de KFBO               *
            private DhDbEigsBij1BoOnder1PlusFilter EigsBij1BoOnder1PlusFilter;

            //* Output, inspecteerbaar                       *
            internal DhDbEigsBij1PlusFilter.DhDbStatistieken Stats = new DhDbStatistieken();

            //* Members per KFBO c.q. reuse objects          *
            internal DhDbAlgObjectRec KfboRec;
            /// <summary>
            /// The squeeze object when it is an FBO, else null; set by BepaalFbo and read
            /// throughout the KFBO and BO steps.
            /// </summary>
            internal DhDbAlgObjectRec FboRec;
            /// <summary>
            /// The class of the KFBO's queue; its OmvatDeelobjectKlassen bounds the per-DOT loops
            /// and cleanup.
            /// </summary>
            private DhDbKlasseRec BotRec;
            /// <summary>
            /// Number of filtering EIGs of the current KFBO; it decides whether a search runs and
            /// whether DO and BO EIGs get marked.
            /// </summary>
            private int AantFilterendeEig;
            /// <summary>
            /// Number of KFBO EIGs whose item belongs to a non-DOT class; a BO must carry the same
            /// number of marked items of a Bouwobject class.
            /// </summary>
            private int BotKfboEigTeller;
            /// <summary>
            /// A single cursor, reused for every FBO match walk.
            /// </summary>
            private DhDbFilterMatch.DhDbFilterMatchFboCursor FilterMatchFboCursorREUSE = new DhDbFilterMatch.DhDbFilterMatchFboCursor();
            /// <summary>
            /// Arrays indexed by DOT position within the BOT, sized for the largest BOT so one
            /// allocation serves all KFBOs. Only the first OmvatDeelobjectKlassen.Length slots are
            /// used and cleared.
            /// </summary>
            internal eDhDbDotMarks[] DotMarkRow = new eDhDbDotMarks[DhDbKlasseSet.MaxAantDotsInBots];
            /// <summary>
            /// Per DOT, the number of KFBO EIGs whose item is in that DOT; each DO of that DOT must
            /// reach this count.
            /// </summary>
            private int[] DotKfboEigTellers = new int[DhDbKlasseSet.MaxAantDotsInBots];
            /// <summary>
            /// Ids of the KFBO's DOT-level EIG items, and of the matching items found on the DO
            /// checked last; the two are compared to name missing items in the log.
            /// </summary>
            private List<Guid> EigItemIdsAanKfbo = new List<System.Guid>();
            private List<Guid> EigItemIdsAanDo = new List<Guid>();

            /// <summary>
            /// Per DOT, how many DOs survive the KFBO and FBO; without an FBO it is compared with
            /// each BO's survivors to find excess DOs.
            /// </summary>
            internal int[] DotFilterendeDoTellers = new int[DhDbKlasseSet.MaxAantDotsInBots];
            /// <summary>
            /// Every DO marked FILTERENDE_DO or KFBO_DO for this KFBO, so the cleanup can remove
            /// both marks.
            /// </summary>
            private List<DhDbAlgObjectRec> FilterendeDos = new List<DhDbAlgObjectRec>(20);
            /// <summary>
            /// BOs the KFBO squeezes: its own BO, or every BO the FBO matches.
            /// </summary>
            private List<DhDbAlgObjectRec> BosOnderKfboList = new List<DhDbAlgObjectRec>(10);
            /// <summary>
            /// DOs and BOs collected from non-empty BOs, each marked GEKNEPEN. Their EIGs are
            /// candidates for IN_PLUSFILTER, and the list must be empty after each successful KFBO.
            /// </summary>
            internal List<DhDbAlgObjectRec> DosEnBosMetEvtRelevanteEigsList = new List<DhDbAlgObjectRec>(10);

            //* Config-opties
            private static readonly bool DOE_EXTRA_EIG_INHOUD_CHECK = false;
            /// <summary>
            /// Static switches: the extra content check is off, FiltertNiet and ZOEKBAAR marking
            /// are on, and KFBOs without EIGs are not skipped.
            /// </summary>
            private static readonly bool MARKEER_NIET_FILTERENDE_KFBOS_EN_KFBO_EIGS = true;
            internal static readonly bool SKIP_KFBOS_ZONDER_EIGS = false;

            #endregion

            #region Publiek: Ctr

            /// <summary>
            /// Creates the BO worker once; both workers are reused for every KFBO.
            /// </summary>
            internal DhDbEigsBij1PlusFilter(DhDbEigsBijPlusFilters EigsBijPlusFilters)
                {
                this.EigsBijPlusFilters = EigsBijPlusFilters;

                this.EigsBij1BoOnder1PlusFilter = new DhDbEigsBij1BoOnder1PlusFilter(this);
                }

            #endregion

            #region Inner class DhDbEigsBij1BoOnder1PlusFilter

            //*=============================================================
            //* Class: DhDbEigsBij1BoOnder1PlusFilter
            //*
            //* PURPOSE:
            //* Verwerkt 1 BO onder de KFBO tbv PlusFilters
            //* =============================================================
            private class DhDbEigsBij1BoOnder1PlusFilter
                {
                #region Private members

                //* Ref naar zijn ouder
                private DhDbEigsBij1PlusFilter EigsBij1PlusFilter;

                //* Reuse
                private DhDbAlgObjectRec BoRec;

                #endregion

                #region Ctr

                /// <summary>
                /// Keeps only the parent reference; all per-KFBO state is read from the parent's
                /// fields.
                /// </summary>
                internal DhDbEigsBij1BoOnder1PlusFilter(DhDbEigsBij1PlusFilter EigsBij1PlusFilter)
                    {
                    this.EigsBij1PlusFilter = EigsBij1PlusFilter;
                    }

                #endregion
                
                #region Functions

                //* Verwerk BO onder de KFBO     *
                internal void VerwerkBoOnderKfbo(DhDbAlgObjectRec BoRec, ref int AantNietLeegGeknepenBos, ref DhDbAlgObjectRec NietLeegGeknepenBoRec)
                    {
                    // Processes one BO. It checks the BO's BOT-level EIGs and collects its
                    // surviving DOs per DOT. Then it either rolls back what was collected, when
                    // the BO is squeezed empty, or keeps it and marks it. Any exception is
                    // rethrown wrapped with the BO and KFBO names, and BoRec is cleared in every
                    // case.
                    try
                        {
                        this.BoRec = BoRec;
                        // A mismatch is only counted and logged; the BO is still processed.
                        if (!this.BepaalEigCriteriumIsInOrdeVoorBo())
                            {
                            this.EigsBij1PlusFilter.Stats.AantError += 1;
                            DhDbLog.LogError("EIGB1B1PFLTR_VRWBOOKFBO_BONOFIAT", DhDbLogSeverity.Error, "BO " + BoRec.MaakAlgObjStrMetType() + " wordt niet compleet gefiatteerd door de BOT-EIGs van knijpende KFBO " + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType());
                            }

                        // Remembers where this BO's entries in the shared list begin, so they can
                        // be dropped or marked as a block.
                        int OudAantDosEnBos = this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.Count;

                        bool BoWordtLegeGeknepen;
                        bool BoIsIncompleet;
                        this.VerzamelGefilterdeDosUitBo(out BoWordtLegeGeknepen, out BoIsIncompleet);

                        // An empty DOT anywhere makes the BO drop out: its collected DOs are
                        // removed from the list and it is not counted.
                        if (BoWordtLegeGeknepen)
                            { this.VerwijderGefilterdeDos(OudAantDosEnBos); }
                        else
                            {
                            // The last non-empty BO is remembered for a warning when only one of
                            // several BOs survives.
                            AantNietLeegGeknepenBos += 1;
                            NietLeegGeknepenBoRec = BoRec;
                            this.MarkeerGefilterdeDosEnBo(OudAantDosEnBos);
                            }

                        // Incomplete BOs, those missing a DOT record, are left out of these FBO
                        // statistics.
                        if (this.EigsBij1PlusFilter.FboRec != null && !BoIsIncompleet)
                            {
                            if (BoWordtLegeGeknepen)
                                { this.EigsBij1PlusFilter.Stats.AantBoOnderKfboMetFboLeeggeknepen += 1; }
                            else
                                { this.EigsBij1PlusFilter.Stats.AantBoOnderKfboMetFboNietLeeggeknepen += 1; }
                            }

                        return;
                        }
                    catch (Exception ex)
                        {
                        throw new DhDbException("EIGB1B1PFLTR_VRWBOOKFBO_FAAL", DhDbLogSeverity.Assert, "Functie VerwerkBoOnderKfbo faalt, BO=" + BoRec.MaakAlgObjStrMetType() + ", KFBO=" + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType(), ex);
                        }
                    finally
                        {
                        // Clears the reused field whether the call succeeded or threw.
                        this.BoRec = null;
                        }
                    }

                /// <summary>
                /// Counts the BO's EIGs whose item carries any KFBO mark and belongs to a
                /// Bouwobject class; the count must equal BotKfboEigTeller. Example: the KFBO has 3
                /// such EIGs and the BO has items for 2, so 2 ≠ 3 and the result is false. When
                /// nothing is required the method returns true at once.
                /// </summary>
                private bool BepaalEigCriteriumIsInOrdeVoorBo()
                    {
                    if (this.EigsBij1PlusFilter.BotKfboEigTeller == 0)
                        { return true; }

                    int AantKfboBasisEigsAanBo = 0;
                    // A BO may have no EIG queue at all; it then counts 0.
                    if (!DhDbQueueItem.IsQHeadNullOfLeeg(BoRec.QOmvatEigenschappen))
                        {
                        DhDbQueueItem QIEig = BoRec.QOmvatEigenschappen.Next;
                        while (QIEig != QIEig.QHead)
                            {
                            DhDbEigsBij1BoOnder1PlusFilter.BepaalEigCriteriumVoorEigAanBo((DhDbEigenschapRec)QIEig.Data, ref AantKfboBasisEigsAanBo);
                            QIEig = QIEig.Next;
                            }
                        }

                    // On a mismatch the assertion expects the BO to have fewer marked items than
                    // required, never more.
                    bool IsOrdeVoorBo = (this.EigsBij1PlusFilter.BotKfboEigTeller == AantKfboBasisEigsAanBo);

                    // assert
                    if (!IsOrdeVoorBo)
                        { DhDbLog.LogAssert(this.EigsBij1PlusFilter.BotKfboEigTeller > AantKfboBasisEigsAanBo, "EIGB1B1PFLTR_BPLECRIIOVB_TEVELBASSEIG"); }

                    return IsOrdeVoorBo;
                    }

                /// <summary>
                /// Item marks serve as membership: this KFBO's EIG processing sets bits in 56 on
                /// its items, and the cleanup clears them after the KFBO.
                /// </summary>
                private static void BepaalEigCriteriumVoorEigAanBo(DhDbEigenschapRec EigRec, ref int AantKfboBasisEigsAanBo)
                    {
                    // The item owning an EIG is the data of the head of the EIG's QHoortBijItem
                    // queue.
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                    if ((ItemRec.Mark & ITEM_MARKS_KFBO_EIG) != 0)
                        {
                        DhDbKlasseRec BotRec = ItemRec.HoortBijKlasse;
                        if (BotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject)
                            { AantKfboBasisEigsAanBo += 1; }
                        }
                    }

                //* Bepaal welke DOs uit de BO overblijven na knijpen door de KFBO (en evt FBO),          *
                //* en of de BO daarbij in een DOT wordt leeggeknepen                                      *
                private void VerzamelGefilterdeDosUitBo(out bool BoWordtLegeGeknepen, out bool BoIsIncompleet)
                    {
                    // BoWordtLegeGeknepen becomes true if any DOT ends with no surviving DO. All
                    // DOTs are still visited, so each DOT's DOs are collected and its problems
                    // reported.
                    BoWordtLegeGeknepen = false;
                    BoIsIncompleet = false;
                    for (int iDoir = 0; iDoir < this.BoRec.DeelobjectItemRelatieRow.Length; iDoir++)
                        {
                        bool ErZijnDosInDoirOver;
                        this.VerzamelGefilterdeDosUitBoDoir(iDoir, out ErZijnDosInDoirOver, ref BoIsIncompleet);
                        if (!ErZijnDosInDoirOver)
                            { BoWordtLegeGeknepen = true; }
                        }
                    }

                /// <summary>
                /// For one DOT of the BO, decides per DO whether it survives. In a DOT the KFBO
                /// leaves unfiltered, every DO survives but is checked against the KFBO's DOT EIGs.
                /// Otherwise a DO survives only if it carries FILTERENDE_DO, that is, if it is
                /// itself one of the DOs the KFBO and FBO keep.
                /// </summary>
                private void VerzamelGefilterdeDosUitBoDoir(int iDoir, out bool ErZijnDosInDoirOver, ref bool BoIsIncompleet)
                    {
                    int AantBoRestDo = 0;

                    // Read from marks set earlier for the current KFBO; both bits can be set on
                    // the same DOT.
                    bool DotFiltertNiet = ((this.EigsBij1PlusFilter.DotMarkRow[iDoir] & eDhDbDotMarks.DotOngefilterdDoorKfboEnEvtFbo) != 0);
                    bool DotHeeftKfboOfFboEigs = ((this.EigsBij1PlusFilter.DotMarkRow[iDoir] & eDhDbDotMarks.DotVanKfboEigItem) != 0);
                    DhDbDeelobjectItemRelatieRec DoirRec = this.BoRec.DeelobjectItemRelatieRow[iDoir];

                    // A missing DOT record makes the BO incomplete; the DOT counts as empty, so
                    // the BO is squeezed empty.
                    if (DoirRec == null)
                        {
                        this.EigsBij1PlusFilter.Stats.AantError += 1;
                        DhDbKlasseBasisRec DotRec = this.EigsBij1PlusFilter.BotRec.KlasseBasisRec.OmvatDeelobjectBasisKlassen[iDoir];
                        string FboStr = null;
                        if (this.EigsBij1PlusFilter.FboRec != null) { FboStr = "(via FBO " + this.EigsBij1PlusFilter.FboRec.MaakAlgObjStrMetType() + ") "; }
                        DhDbLog.LogError("EIGB1B1PFLTR_VZGFDOSUBD_BOINCMPLT", DhDbLogSeverity.Error, "KFBO " + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType() + " knijpt " + FboStr + "BO " + this.BoRec.MaakAlgObjStrMetType() + " die leeg is in DOT " + DotRec.KlasseEnum.ToString());
                        ErZijnDosInDoirOver = false;
                        BoIsIncompleet = true;
                        return;
                        }

                    // DOs of this DOT come from the member set's row, each resolved through the
                    // head of its deelobject queue.
                    int AantKfboDo = DoirRec.QDeelobjectRelatieMemberSet.Count;
                    for (int iDo = 0; iDo < AantKfboDo; iDo++)
                        {
                        DhDbDeelobjectRelatieRec MemberRec = (DhDbDeelobjectRelatieRec)DoirRec.QDeelobjectRelatieMemberSet.MemberRow[iDo];
                        DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)MemberRec.QHoortBijDeelobject.QHead.Data;

                        //* Bepaal of DO overblijft          *
                        bool DoBlijftOver;
                        if (DotFiltertNiet)
                            {
                            // A failed check is only counted and logged; the DO still survives.
                            if (!this.EigsBij1PlusFilter.BepaalEigCriteriumIsInOrdeVoorDo(DoRec, iDoir))
                                {
                                this.EigsBij1PlusFilter.Stats.AantError += 1;
                                string EigItemStr = this.EigsBij1PlusFilter.GeefLogStringVoorNietGefiatteerdeKfboEigItems(iDoir);
                                DhDbLog.LogError("EIGB1B1PFLTR_VZGFDOSUBD_BODONOFIAT", DhDbLogSeverity.Error, "DO " + DoRec.MaakAlgObjStrMetType() + " in BO " + this.BoRec.MaakAlgObjStrMetType() + " fiatteert niet compleet de EIGs van knijpende KFBO " + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType() + ", " + EigItemStr);
                                }
                            DoBlijftOver = true;
                            }
                        else
                            { DoBlijftOver = ((DoRec.Mark & AO_MARK_FILTERENDE_DO) != 0u); }

                        // Surviving DOs are collected only where the DOT has KFBO EIG items, and
                        // only once: a GEKNEPEN mark left by an earlier surviving BO keeps a DO
                        // from being listed again.
                        if (DoBlijftOver)
                            {
                            AantBoRestDo += 1;

                            //* DO met evt relevante EIGs bewaren       *
                            if (DotHeeftKfboOfFboEigs && (DoRec.Mark & AO_MARK_GEKNEPEN_VIA_EIGFILTER) == 0u)
                                { this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.Add(DoRec); }
                            }
                        else if (this.EigsBij1PlusFilter.FboRec == null)
                            { this.EigsBij1PlusFilter.Stats.AantDoInBoWeggeknepenDoorKfboZonderFbo += 1; }
                        else
                            { this.EigsBij1PlusFilter.Stats.AantDoInBoWeggeknepenDoorKfboMetFbo += 1; }
                        }

                    // Zero survivors in any DOT makes the caller treat the BO as squeezed empty.
                    ErZijnDosInDoirOver = (AantBoRestDo != 0);
                    // Reported after counting, because the check compares this BO's survivors with
                    // the DOT's filtering DO count.
                    this.MeldEvtProblemenBijKfboDieBoKnijpt(iDoir, AantBoRestDo, DotFiltertNiet);
                    }

                //* Meld eventuele problemen met leeggeknepen of overtollige DOs in DOT     *
                private void MeldEvtProblemenBijKfboDieBoKnijpt(int iDoir, int AantBoRestDo, bool DotFiltertNiet)
                    {
                    // Nothing is reported here when there is an FBO; those BOs are counted in
                    // VerwerkBoOnderKfbo instead.
                    if (this.EigsBij1PlusFilter.FboRec == null)
                        {
                        if (AantBoRestDo == 0)
                            {
                            this.EigsBij1PlusFilter.Stats.AantError += 1;
                            DhDbKlasseBasisRec DotRec = this.EigsBij1PlusFilter.BotRec.KlasseBasisRec.OmvatDeelobjectBasisKlassen[iDoir];
                            DhDbLog.LogError("EIGB1B1PFLTR_MEPRBKDBK_BOLEGKNP", DhDbLogSeverity.Error, "KFBO " + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType() + " knijpt BO " + this.BoRec.MaakAlgObjStrMetType() + " leeg in DOT " + DotRec.KlasseEnum.ToString());
                            }

                        if (!DotFiltertNiet)
                            {
                            // Excess DOs are DOs the KFBO keeps in this DOT that the BO lacks.
                            // Example: DotFilterendeDoTellers is 3 and the BO keeps 2, so there is
                            // 1 excess DO and one error.
                            int AantOvertolligeDosInKfboDoir = this.EigsBij1PlusFilter.DotFilterendeDoTellers[iDoir] - AantBoRestDo;
                            if (AantOvertolligeDosInKfboDoir > 0)
                                {
                                this.EigsBij1PlusFilter.Stats.AantError += 1;
                                DhDbKlasseBasisRec DotRec = this.EigsBij1PlusFilter.BotRec.KlasseBasisRec.OmvatDeelobjectBasisKlassen[iDoir];
                                DhDbLog.LogError("EIGB1B1PFLTR_MEPRBKDBK_DOSOVERTL", DhDbLogSeverity.Error, "KFBO " + this.EigsBij1PlusFilter.KfboRec.MaakAlgObjStrMetType() + " heeft " + AantOvertolligeDosInKfboDoir.ToString() + " overtollige DOs in DOT " + DotRec.KlasseEnum.ToString() + " voor knijpen BO");
                                }
                            }
                        }
                    }

                private void VerwijderGefilterdeDos(int OudAantDosEnBos)
                    {
                    // Removes entries from the end down to the saved start, undoing only this BO's
                    // additions; walking backwards keeps the indices valid.
                    int i = this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.Count - 1;
                    while (i >= OudAantDosEnBos)
                        {
                        this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.RemoveAt(i);
                        i--;
                        }
                    }

                private void MarkeerGefilterdeDosEnBo(int OudAantDosEnBos)
                    {
                    // The BO itself joins its DOs, so its own EIGs are checked as well.
                    this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.Add(this.BoRec);

                    // Marks every entry from the saved start, the BO included, with GEKNEPEN,
                    // which keeps later BOs from listing the same DOs again.
                    int i = OudAantDosEnBos;
                    int Max = this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList.Count;
                    while (i < Max)
                        {
                        this.EigsBij1PlusFilter.DosEnBosMetEvtRelevanteEigsList[i].Markeer(AO_MARK_GEKNEPEN_VIA_EIGFILTER);
                        i++;
                        }
                    }

                #endregion
                }

            #endregion

            #region Publieke functions

            //* Verwerk KFBO die in de BOT zit     *
            internal void VerwerkKfbo(DhDbAlgObjectRec KfboRec, DhDbKlasseRec BotRec)
                {
                // Processes one KFBO within its BOT. CallerFaalt tells the cleanup that an
                // exception is already on its way, so a cleanup error then does not replace it.
                bool CallerFaalt = false;
                try
                    {
                    // These fields carry the KFBO and BOT to every helper method;
                    // OnmarkeerEnClearAllesVoorKfbo resets them.
                    this.KfboRec = KfboRec;
                    this.BotRec = BotRec;

                    this.VerwerkKfboSub();
                    }
                catch (Exception ex)
                    {
                    CallerFaalt = true;
                    throw new DhDbException("EIGB1PFLTR_VRWKFBOMEIG_FAAL", DhDbLogSeverity.Assert, "Functie VerwerkKfboMetEigs faalt, KFBO=" + KfboRec.MaakAlgObjStrMetType(), ex);
                    }
                finally
                    {
                    // Always runs: per-KFBO marks on shared item and object records must be gone
                    // before the next KFBO.
                    this.OnmarkeerEnClearAllesVoorKfbo(CallerFaalt);
                    }
                }

            /// <summary>
            /// Steps run in a fixed order: classify and count EIGs while marking items and DOTs,
            /// update statistics, find the FBO, find the surviving DOs per DOT, collect the
            /// squeezed BOs, search if possible, then process the BOs and mark EIGs. It returns
            /// early when a DOT is squeezed empty or no BO is found, and those KFBOs are flagged
            /// FiltertNiet.
            /// </summary>
            private void VerwerkKfboSub()
                {
                //* Markeer en tel EIGs, EigItems en hun DOTs             *
                int AantNietFilterendeEig;
                bool KfboHeeftFilterendeDotEig;
                // Writes straight into this.AantFilterendeEig, because later steps read the count
                // from the field.
                this.MarkeerEnTelEigsEnEigItemsEnHunDotsInKfbo(out this.AantFilterendeEig, out AantNietFilterendeEig, out KfboHeeftFilterendeDotEig);
                // Statistics split three ways: at least one filtering EIG (with or without
                // non-filtering ones), only non-filtering EIGs, or none. Example: 2 filtering and
                // 3 non-filtering EIGs count as KfboPlus and WelEnNiet, and the maxima are updated
                // with 2, 3 and 5.
                if (this.AantFilterendeEig != 0)
                    {
                    this.Stats.AantKfboPlus++;
                    if (AantNietFilterendeEig != 0)
                        {
                        this.Stats.AantKfboPlusMetWelEnNietFilterendeEigs++;
                        this.Stats.AantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs += this.AantFilterendeEig;
                        this.Stats.AantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs += AantNietFilterendeEig;
                        this.Stats.MaxAantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = Math.Max(this.Stats.MaxAantFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs, this.AantFilterendeEig);
                        this.Stats.MaxAantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs = Math.Max(this.Stats.MaxAantNietFilterendeEigsAanKfboPlusMetWelEnNietFilterendeEigs, AantNietFilterendeEig);
                        int AantEig = this.AantFilterendeEig + AantNietFilterendeEig;
                        this.Stats.MaxAantEigsAanKfboPlusMetWelEnNietFilterendeEigs = Math.Max(this.Stats.MaxAantEigsAanKfboPlusMetWelEnNietFilterendeEigs, AantEig);
                        }
                    else
                        {
                        this.Stats.AantKfboPlusMetAlleenFilterendeEigs++;
                        this.Stats.AantEigsAanKfboPlusMetAlleenFilterendeEigs += this.AantFilterendeEig;
                        this.Stats.MaxAantEigsAanKfboPlusMetAlleenFilterendeEigs = Math.Max(this.Stats.MaxAantEigsAanKfboPlusMetAlleenFilterendeEigs, this.AantFilterendeEig);
                        }

                    // When a filtering EIG sits on a DOT item, the BOT's group-feature and feature
                    // DOTs are marked too, so their surviving DOs get collected in the BO step.
                    if (KfboHeeftFilterendeDotEig)
                        { this.MarkeerGdotEnKdot(); }
                    }
                else if (AantNietFilterendeEig != 0)
                    {
                    this.Stats.AantKfboPlus++;
                    this.Stats.AantKfboPlusMetAlleenNietFilterendeEigs += 1;
                    this.Stats.AantEigsAanKfboPlusMetAlleenNietFilterendeEigs += AantNietFilterendeEig;
                    this.Stats.MaxAantEigsAanKfboPlusMetAlleenNietFilterendeEigs = Math.Max(this.Stats.MaxAantEigsAanKfboPlusMetAlleenNietFilterendeEigs, AantNietFilterendeEig);

                    // Without filtering EIGs the KFBO takes no part in searches and is flagged
                    // FiltertNiet, but processing goes on to check its DOs and BOs.
                    this.Stats.AantZoekKfboDoetNietMee += 1;
                    this.MarkeerKfboAlsNietFilterendOpEigs();
                    }
                else
                    {
                    this.Stats.AantEigLozeKfbos += 1;
                    this.Stats.AantZoekKfboDoetNietMee += 1;
                    this.MarkeerKfboAlsNietFilterendOpEigs();
                    // An EIG-less KFBO stops here only when the skip switch is on.
                    if (SKIP_KFBOS_ZONDER_EIGS)
                        { return; }
                    }

                // Decides whether the squeeze object is an FBO, which affects every later step.
                this.BepaalFbo();

                //* Bepaal filterende DOs en niet-filterende DOTs              *
                bool LeegGeknepen;
                this.MarkeerFilterendeDosEnNietFilterendeDots(out LeegGeknepen);
                // A DOT squeezed empty by the KFBO against its FBO ends processing, and the KFBO
                // is flagged FiltertNiet.
                if (LeegGeknepen)
                    {
                    this.Stats.AantZoekKfboDoetNietMee += 1;
                    this.MarkeerKfboAlsNietFilterendOpEigs();
                    return;
                    }

                //* Verzamel de BOs die de KFBO (evt via FBO) knijpt           *
                this.VerzamelBosOnderKfbo();
                // With no BO to squeeze, the KFBO is flagged FiltertNiet and processing stops.
                if (this.BosOnderKfboList.Count == 0)
                    {
                    this.Stats.AantZoekKfboDoetNietMee += 1;
                    this.MarkeerKfboAlsNietFilterendOpEigs();
                    return;
                    }

                // Warns when an FBO yields only a single BO.
                if ((this.FboRec != null) && (this.BosOnderKfboList.Count == 1))
                    { DhDbLog.LogWarning("EIGB1PFLTR_VRWKFBOMEIGS_VIAFBO1BO", DhDbLogSeverity.Warning, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " via FBO " + this.FboRec.MaakAlgObjStrMetType() + " levert alleen BO " + this.BosOnderKfboList[0].MaakAlgObjStrMetType() + ", dus KFBO kan beter deze BO direct knijpen"); }

                // A search runs only for KFBOs with filtering EIGs and, when a KFBO id list is
                // configured, only for listed KFBOs.
                if (this.AantFilterendeEig != 0)
                    {
                    if ((DhDbMemDbpZoekSessie.PlusFilterStatistiekEnLogKfboIds == null) || DhDbMemDbpZoekSessie.PlusFilterStatistiekEnLogKfboIds.Contains(this.KfboRec.Id))
                        { this.DoeZomogelijkZoekOpdracht(); }
                    }

                // Runs for every KFBO that got this far, whether or not it was searched.
                this.VerwerkBosEnMarkeerEigsAanDosEnBos();
                }

            //* Zoekopdracht tbv bepalen FiltertNiet-markering EIGs via het opbouwpunt            *
            private void DoeZomogelijkZoekOpdracht()
                {
                // The search needs exactly one opbouw relation. Zero relations, or more than one,
                // count as an error and skip the search, leaving the KFBO's flags as they are.
                uint AantAlgObjOpbouwRelaties = DhDbQueueItem.TelAantalQItemsInQueue(this.KfboRec.QOmvatOpbouwRelaties);
                if (AantAlgObjOpbouwRelaties == (uint)0)
                    {
                    this.Stats.AantError++;
                    DhDbLog.LogError("EIGB1PFLTR_DZMZOEKOPD_KFBOIN0OR", DhDbLogSeverity.Assert, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " zit niet in een opbouw, kan zoek-analyse niet uitvoeren");
                    return;
                    }

                if (AantAlgObjOpbouwRelaties > (uint)1)
                    {
                    this.Stats.AantError++;
                    DhDbLog.LogError("EIGB1PFLTR_DZMZOEKOPD_KFBOINMOR", DhDbLogSeverity.Assert, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " zit niet in meerdere opbouwen, en dat mag niet");
                    return;
                    }

                // With exactly one relation, the queue's first item holds it.
                AldeRenOpbouwRelatieRec OrRec = (AldeRenOpbouwRelatieRec)this.KfboRec.QOmvatOpbouwRelaties.Next.Data;
                this.EigsBijPlusFilters.ZoekOpOpbouwRelatie(OrRec);

                // Must directly follow the search, as the result is read from the static
                // PivotPlusFilterStatistieken.
                this.VerwerkResultaatVanZoekOpdracht();
                }

            private void VerwerkResultaatVanZoekOpdracht()
                {
                // Result of the search just run for this KFBO. The asserts check that it belongs
                // to this KFBO, has one counter per filtering EIG and counts only downward
                // matches.
                DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken FilterStats = DhDbMemDbpZoekSessie.PivotPlusFilterStatistieken;

                // assert
                DhDbLog.LogAssert(FilterStats != null, "EIGB1PFLTR_VWRSVZKOPD_NOPFSTAT");
                DhDbLog.LogAssert(FilterStats.KfboId == this.KfboRec.Id, "EIGB1PFLTR_VWRSVZKOPD_KFBOID");
                DhDbLog.LogAssert(FilterStats.AantFilterendeKfboEigs != 0, "EIGB1PFLTR_VWRSVZKOPD_NFILTEIG");
                DhDbLog.LogAssert(FilterStats.AantMatchEboUp == 0, "EIGB1PFLTR_VWRSVZKOPD_NMEBOUP");
                DhDbLog.LogAssert(FilterStats.AantNoMatchEboUp == 0, "EIGB1PFLTR_VWRSVZKOPD_NNMEBOUP");
                DhDbLog.LogAssert(FilterStats.AantMatchEigUp == 0, "EIGB1PFLTR_VWRSVZKOPD_NMEIGUP");
                DhDbLog.LogAssert(FilterStats.AantNoMatchEigUp == 0, "EIGB1PFLTR_VWRSVZKOPD_NNMEIGUP");
                DhDbLog.LogAssert(FilterStats.AantEigOpDisk == 0, "EIGB1PFLTR_VWRSVZKOPD_NEIGODSK");
                DhDbLog.LogAssert(FilterStats.AantNoMatchEigDownPerEig != null, "EIGB1PFLTR_VWRSVZKOPD_NONMEIGPE");
                DhDbLog.LogAssert(FilterStats.AantNoMatchEigDownPerEig.Count == FilterStats.AantFilterendeKfboEigs, "EIGB1PFLTR_VWRSVZKOPD_NMEIGPELEN");
                DhDbLog.LogAssert(FilterStats.AantMatchEboDown + FilterStats.AantNoMatchEboDown != 0, "EIGB1PFLTR_VWRSVZKOPD_NOEBOS");

                // When no EBO matched at all it counts as an error, but the counts are still
                // added.
                if (FilterStats.AantMatchEboDown == 0)
                    { this.Stats.AantError++; }
                this.Stats.AantZoekEboOver += FilterStats.AantMatchEboDown;
                this.Stats.AantZoekEboVerloren += FilterStats.AantNoMatchEboDown;

                // The KFBO really filters when at least one EBO is lost. Example: 10 EBOs down, of
                // which 3 match and 7 do not, give over 3, verloren 7 and a true result; 10
                // matching and 0 lost give false. MarkeerNietFilterendeKfboEigsInKfbo then makes
                // the non-filtering EIGs unsearchable only when the result is true.
                bool KfboFiltertEchtWel = (FilterStats.AantNoMatchEboDown != 0);

                //* Markeer niet-filterende Kfbo-eigenschappen                    *
                this.MarkeerNietFilterendeKfboEigsInKfbo(KfboFiltertEchtWel);

                // The branch decides between demoting single EIGs and flagging the whole KFBO.
                if (KfboFiltertEchtWel)
                    {
                    this.Stats.AantZoekKfboFilterend += 1;

                    //* Markeer KFBO-eigs die niet echt filteren              *
                    List<DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken.DhDbTellerPerKfboEig> AantNoMatchEigDownPerEig = FilterStats.AantNoMatchEigDownPerEig;
                    // One counter per filtering KFBO EIG; a zero no-match count for an EIG means
                    // that EIG is treated as not really filtering.
                    for (int iKfboEig = 0; iKfboEig < AantNoMatchEigDownPerEig.Count; iKfboEig++)
                        {
                        DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken.DhDbTellerPerKfboEig KfboEigPerTellerRec = AantNoMatchEigDownPerEig[iKfboEig];
                        if (KfboEigPerTellerRec.Teller == 0)
                            {
                            this.Stats.AantZoekKfboEigNietEchtFilterendVanFilterendeKfbo++;
                            // The item of such an EIG must already carry FILTERENDE; NIET_ECHT is
                            // added beside it, and the EIG loses ZOEKBAAR.
                            DhDbItemRec EigItemRec = (DhDbItemRec)KfboEigPerTellerRec.KfboEigRec.QHoortBijItem.QHead.Data;
                            DhDbLog.LogAssert((EigItemRec.Mark & ITEM_MARK_FILTERENDE_KFBO_EIG) != 0, "EIGB1PFLTR_VWRSVZKOPD_ITMMRKFLTR");
                            if (MARKEER_NIET_FILTERENDE_KFBOS_EN_KFBO_EIGS)
                                { EigItemRec.Markeer((ushort)ITEM_MARK_NIET_ECHT_FILTERENDE_KFBO_EIG); }
                            MarkeerKfboEigAlsNietFilterend(KfboEigPerTellerRec.KfboEigRec);
                            }
                        else
                            { this.Stats.AantZoekKfboEigEchtFilterend++; }
                        }
                    }
                else
                    {
                    // A KFBO that loses no EBO counts all its filtering EIGs as not really
                    // filtering, and the whole KFBO is flagged FiltertNiet instead of its EIGs
                    // being made unsearchable.
                    this.Stats.AantZoekKfboNietFilterend += 1;
                    this.Stats.AantZoekKfboEigNietEchtFilterendVanNietFilterendeKfbo += FilterStats.AantFilterendeKfboEigs;
                    this.MarkeerKfboAlsNietFilterendOpEigs();
                    }
                }

            //* Tel, en markeer evt, de niet-filterende Kfbo-eigs   *
            private void MarkeerNietFilterendeKfboEigsInKfbo(bool KfboFiltert)
                {
                // Considers only EIGs whose item got NIET_FILTERENDE in
                // MarkeerEnTelEigsEnEigItemsEnHunDotsInKfbo; they lose ZOEKBAAR only when the KFBO
                // really filters.
                DhDbQueueItem QIKfboEig = this.KfboRec.QOmvatEigenschappen.Next;
                while (QIKfboEig != QIKfboEig.QHead)
                    {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIKfboEig.Data;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    if ((ItemRec.Mark & ITEM_MARK_NIET_FILTERENDE_KFBO_EIG) != 0)
                        {
                        if (KfboFiltert)
                            {
                            this.Stats.AantZoekKfboEigNietFilterendVanFilterendeKfbo++;
                            MarkeerKfboEigAlsNietFilterend(EigRec);
                            }
                        else
                            { this.Stats.AantZoekKfboEigNietFilterendVanNietFilterendeKfbo++; }
                        }

                    QIKfboEig = QIKfboEig.Next;
                    }
                }

            //* Markeer Kfbo als niet-filterend op basis van eigs *
            private void MarkeerKfboAlsNietFilterendOpEigs()
                {
                // Sets FILTERTNIET; VerwijderNietFilterOpEigsVlaggenInKfbo clears it again before
                // the next pass.
                if (MARKEER_NIET_FILTERENDE_KFBOS_EN_KFBO_EIGS)
                    { this.KfboRec.Vlaggen |= ALGOBJ_VLAG_FILTERTNIET; }
                }

            //* Markeer Kfbo-eigenschap als niet-filterend: niet meer zoekbaar       *
            private static void MarkeerKfboEigAlsNietFilterend(DhDbEigenschapRec EigRec)
                {
                // Clears ZOEKBAAR; in the next pass VerwijderNietFilterOpEigsVlaggenInKfbo sets it
                // again for KFBOs without FILTERTNIET.
                if (MARKEER_NIET_FILTERENDE_KFBOS_EN_KFBO_EIGS)
                    { EigRec.Onmarkeer(EIG_VLAG_ZOEKBAAR); }
                }
            
            #endregion

            #region Private: Analyse en markering van EIGs

            //* Markeer en tel de EIGs van de KFBO, hun EigItems en hun DOTs        *
            private void MarkeerEnTelEigsEnEigItemsEnHunDotsInKfbo(out int AantFilterendeEig, out int AantNietFilterendeEig, out bool KfboHeeftFilterendeDotEig)
                {
                // Visits every EIG of the KFBO once and decides whether it filters, setting
                // IN_PLUSFILTER and the item marks to match. It counts each EIG's item per DOT or
                // for the BOT, and adds the totals to the statistics.
                AantFilterendeEig = 0;
                AantNietFilterendeEig = 0;
                KfboHeeftFilterendeDotEig = false;
                DhDbQueueItem QIKfboEig = this.KfboRec.QOmvatEigenschappen.Next;
                while (QIKfboEig != QIKfboEig.QHead)
                    {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIKfboEig.Data;
                    // The item's mark is shared with the EIGs of other objects that belong to the
                    // same item; that is how the later checks on DOs and BOs recognise the KFBO's
                    // EIGs.
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                    //* Bepaal WaardeType                                            *
                    LorsaLin.eItemWaardeType WaardeType = ItemRec.WaardeType;

                    bool EigIsFilterend;
                    this.AnalyseerKfboEigenschap(EigRec, WaardeType, out EigIsFilterend);

                    if (EigIsFilterend)
                        {
                        AantFilterendeEig += 1;
                        // The KFBO EIG itself gets IN_PLUSFILTER; DO and BO EIGs follow later in
                        // MarkeerEvtEigVanDoOfBo.
                        EigRec.Markeer(EIG_VLAG_IN_PLUSFILTER);

                        //* Markeer EigItem en evt zijn DOT                  *
                        this.MarkeerEigItemEnZijnDotVanKfbo(ItemRec, ref KfboHeeftFilterendeDotEig);
                        }
                    else
                        {
                        // Non-filtering EIGs mark their item NIET_FILTERENDE. These items still
                        // count in the criterion checks, which test the whole 56 mask, and
                        // UpdateKfboEigTellers then counts every EIG, filtering or not.
                        AantNietFilterendeEig += 1;
                        ItemRec.Markeer((ushort)ITEM_MARK_NIET_FILTERENDE_KFBO_EIG);
                        }

                    //* Tel EigItems aan BO of DO          *
                    this.UpdateKfboEigTellers(ItemRec);

                    QIKfboEig = QIKfboEig.Next;
                    }

                this.Stats.AantFilterendeEigsAanKfboPlus += AantFilterendeEig;
                this.Stats.AantNietFilterendeEigsAanKfboPlus += AantNietFilterendeEig;
                }

            //* Analyseer EIG van KFBO *
            private void AnalyseerKfboEigenschap(DhDbEigenschapRec EigRec, LorsaLin.eItemWaardeType WaardeType, out bool EigIsFilterend)
                {
                // Lookup table indexed by the value type's enum number.
                bool WaardeTypeZoekbaar = DhDbItemSet.KfboEigWaardeTypenZoekbaar[(int)WaardeType];

                //* Bepaal de inhoud van de eigenschap        *
                eDhDbEigenschapInhoud EigInhoud = eDhDbEigenschapInhoud.Geen;
                // EigInhoud is built bit by bit from five independent checks; the Waarde, Bereik
                // and method checks also add to AantError.
                this.AnalyseerEigMethode(EigRec, ref EigInhoud);

                //* DynamischBereikMethode               *
                if (EigRec.HeeftEigenDynamischBereikMethodeEnCheckXml())
                    { EigInhoud |= eDhDbEigenschapInhoud.DynamischBereikMethode; }

                // EigIsFilterend below depends on which bits these two set, not on whether the
                // value or range passed its checks; failed checks only raise AantError.
                this.AnalyseerKfboEigWaarde(EigRec, WaardeType, WaardeTypeZoekbaar, ref EigInhoud);
                this.AnalyseerKfboEigBereik(EigRec, WaardeType, WaardeTypeZoekbaar, ref EigInhoud);

                //* DefaultWaarde       *
                if (EigRec.HeeftDefaultWaardeInFlexdata(WaardeType))
                    { EigInhoud |= eDhDbEigenschapInhoud.DefaultWaarde; }

                // Filtering means a searchable value type plus a Waarde or Bereik bit. Example: a
                // searchable type with Waarde|DefaultWaarde = 20 gives 20 & 12 = 4 ≠ 0, so it
                // filters and is counted in slot 20 of the filtering array. A non-searchable type
                // with Bereik does not filter and goes to slot 8 of the third array.
                EigIsFilterend = WaardeTypeZoekbaar && (EigInhoud & EIG_MET_WAARDE_OF_BEREIK) != 0;

                //* Tel per EigInhoud          *
                if (WaardeTypeZoekbaar)
                    {
                    if (EigIsFilterend)
                        { this.Stats.EigInhoudTellersEigsMetZoekbaarWaardeTypeFilterend[(int)EigInhoud]++; }
                    else
                        { this.Stats.EigInhoudTellersEigsMetZoekbaarWaardeTypeNietFilterend[(int)EigInhoud]++; }
                    }
                else
                    { this.Stats.EigInhoudTellersEigsMetNietZoekbaarWaardeType[(int)EigInhoud]++; }


                //* EigInhoud-check               *
                this.EvalueerEigenschapInhoud(EigInhoud, WaardeTypeZoekbaar, WaardeType, EigRec);
                }

            //* Check of WaardeType en EigenschapInhoud bij elkaar passen       *
            private void EvalueerEigenschapInhoud(eDhDbEigenschapInhoud EigInhoud, bool WaardeTypeZoekbaar, LorsaLin.eItemWaardeType WaardeType, DhDbEigenschapRec EigRec)
                {
                // Checks the EigInhoud against the allowed combinations, counting one error
                // otherwise. Allowed: exactly Waarde; for a searchable type, Bereik without Waarde
                // and without both method bits together; for a non-searchable type, Bereik or
                // Bereik|DefaultWaarde; and for either, exactly Methode, DynamischBereikMethode,
                // DynamischBereikMethode|DefaultWaarde or DefaultWaarde.
                bool Assert = true;
                bool BereikAlsAlternatiefVoorMethode = false;
                bool IsAlleenWaarde = (EigInhoud == eDhDbEigenschapInhoud.Waarde);
                if (IsAlleenWaarde)
                    { Assert = false; }
                else if (WaardeTypeZoekbaar)
                    {
                    // Example for a searchable type: Methode|Bereik = 9 has no
                    // DynamischBereikMethode and no Waarde but has Bereik, so it is allowed.
                    // Methode|DynamischBereikMethode|Bereik = 11 has both method bits, falls
                    // through and is reported.
                    if (((EigInhoud & eDhDbEigenschapInhoud.Methode) == eDhDbEigenschapInhoud.Geen ||
                        (EigInhoud & eDhDbEigenschapInhoud.DynamischBereikMethode) == eDhDbEigenschapInhoud.Geen) &&
                        ((EigInhoud & eDhDbEigenschapInhoud.Waarde) == eDhDbEigenschapInhoud.Geen && (EigInhoud & eDhDbEigenschapInhoud.Bereik) != eDhDbEigenschapInhoud.Geen))
                        {
                        BereikAlsAlternatiefVoorMethode = true;
                        Assert = false;
                        }
                    }
                else if (EigInhoud == eDhDbEigenschapInhoud.Bereik || EigInhoud == (eDhDbEigenschapInhoud.Bereik | eDhDbEigenschapInhoud.DefaultWaarde)) // Niet zoekbaar WaardeType
                    { BereikAlsAlternatiefVoorMethode = true; Assert = false; }

                if (!IsAlleenWaarde && !BereikAlsAlternatiefVoorMethode)
                    {
                    // Example: Waarde|DefaultWaarde = 20 passes none of the checks and is
                    // reported; Geen (0) is reported too.
                    if(EigInhoud == eDhDbEigenschapInhoud.Methode ||
                       EigInhoud == eDhDbEigenschapInhoud.DynamischBereikMethode || EigInhoud == (eDhDbEigenschapInhoud.DynamischBereikMethode | eDhDbEigenschapInhoud.DefaultWaarde) ||
                       EigInhoud == eDhDbEigenschapInhoud.DefaultWaarde)
                        { Assert = false; }
                    }

                if (Assert)
                    {
                    this.Stats.AantError++;
                    string WaardeTypeStr = null;
                    if (!WaardeTypeZoekbaar) { WaardeTypeStr = "Niet"; }
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_EVLEIGINH_EIGINHOUD", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() +
                                        " met " + WaardeTypeStr + "Zoekbaar WaardeType " + WaardeType.ToString() + " met foute inhoud: [" + EigInhoud.ToString() + "]");
                    }

                //* Extra check  *
                this.EvalueerEigenschapInhoudExtra(EigInhoud, WaardeTypeZoekbaar, WaardeType, EigRec);
                }

            //* Extra check: bereik samen met methode  *
            private void EvalueerEigenschapInhoudExtra(eDhDbEigenschapInhoud EigInhoud, bool WaardeTypeZoekbaar, LorsaLin.eItemWaardeType WaardeType, DhDbEigenschapRec EigRec)
                {
                // Only with DOE_EXTRA_EIG_INHOUD_CHECK on: a Bereik together with either method
                // bit counts as one more error.
                if (DOE_EXTRA_EIG_INHOUD_CHECK && (EigInhoud & eDhDbEigenschapInhoud.Bereik) != eDhDbEigenschapInhoud.Geen)
                    {
                    if ((EigInhoud & eDhDbEigenschapInhoud.Methode) != eDhDbEigenschapInhoud.Geen ||
                        (EigInhoud & eDhDbEigenschapInhoud.DynamischBereikMethode) != eDhDbEigenschapInhoud.Geen)
                        {
                        this.Stats.AantError++;
                        string WaardeTypeStr = null;
                        if (!WaardeTypeZoekbaar) { WaardeTypeStr = "Niet"; }
                        DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                        DhDbLog.LogError("EIGB1PFLTR_EVLEIGINH_EIGINHOUDXTRA", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() +
                                        " met " + WaardeTypeStr + "Zoekbaar WaardeType " + WaardeType.ToString() + " met foute inhoud: [" + EigInhoud.ToString() + "]");
                        }
                    }
                }


            /// <summary>
            /// Compares the flag-based and the flexdata-based method detection. A disagreement is
            /// an error, and either source alone sets Methode.
            /// </summary>
            private void AnalyseerEigMethode(DhDbEigenschapRec EigRec, ref eDhDbEigenschapInhoud EigInhoud)
                {
                bool HeeftMethode = EigRec.HeeftMethode();
                bool HeeftEigenMethodeEnCheckXml = EigRec.HeeftEigenMethodeEnCheckXml();
                if (HeeftMethode != HeeftEigenMethodeEnCheckXml)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    if (HeeftMethode)
                        { DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGM_METH1", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met vlaggen die methode aangeven maar geen methode in flexdata"); }
                    else
                        { DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGM_METH2", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met methode in flexdata maar vlaggen die geen methode aangeven"); }
                    }

                // Non-short-circuit OR on two values already computed; it gives the same result as
                // ||.
                if (HeeftMethode | HeeftEigenMethodeEnCheckXml)
                    { EigInhoud |= eDhDbEigenschapInhoud.Methode; }
                }

            /// <summary>
            /// Sets Waarde whenever a value string exists, then validates it. An empty string for a
            /// DhString type is an error; otherwise, for searchable types only, the value is parsed
            /// and matched. Returns true only when parsing and matching both succeed.
            /// </summary>
            private bool AnalyseerKfboEigWaarde(DhDbEigenschapRec EigRec, LorsaLin.eItemWaardeType WaardeType, bool WaardeTypeZoekbaar, ref eDhDbEigenschapInhoud EigInhoud)
                {
                bool WaardeIsAanwezigEnInOrde = false;

                //* Waarde-check van EigRec   *
                string EigWaarde = EigRec.Waarde;
                if (EigWaarde != null)
                    {
                    EigInhoud |= eDhDbEigenschapInhoud.Waarde;

                    bool WaardeTypeIsString = (WaardeType == LorsaLin.eItemWaardeType.DhString);
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    // For non-string types an empty value is not rejected here; it goes on to
                    // parsing.
                    if (WaardeTypeIsString && EigWaarde.Length == 0)
                        {
                        this.Stats.AantError++;
                        DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGW_STREIGLW", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft string-EIG " + ItemRec.MaakItemStr() + " met lege Waarde");
                        }
                    else if (WaardeTypeZoekbaar)
                        { this.AnalyseerKfboEigWaardeObject(EigRec, EigWaarde, WaardeType, WaardeTypeIsString, ItemRec, ref WaardeIsAanwezigEnInOrde); }
                    }

                return WaardeIsAanwezigEnInOrde;
                }

            /// <summary>
            /// Parses with the standard culture, and a parse exception becomes one logged error. On
            /// success the value is wrapped in a one-element DhBereikLijst and matched against the
            /// item container's absolute range; the match result is the outcome, and a mismatch is
            /// logged as an error of its own.
            /// </summary>
            private void AnalyseerKfboEigWaardeObject(DhDbEigenschapRec EigRec, string EigWaarde, LorsaLin.eItemWaardeType WaardeType, bool WaardeTypeIsString, DhDbItemRec ItemRec, ref bool WaardeIsAanwezigEnInOrde)
                {
                object Waarde = null;
                bool WerdWaardeVakkundigNaarTypeObjectOmgezet = false;
                try
                    {
                    //* Zet de string-waarde om naar een object van het WaardeType                *
                    Waarde = DhWaarde.WaardeFromString(WaardeType, EigWaarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
                    WerdWaardeVakkundigNaarTypeObjectOmgezet = true;
                    }
                catch (Exception ex)
                    {
                    this.Stats.AantError++;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGWO_WRD2OBJ", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met Waarde [" + EigWaarde + "] die niet omgezet kan worden naar object: [" + ex.Message + "]");
                    }

                if (WerdWaardeVakkundigNaarTypeObjectOmgezet)
                    {
                    DhBereikLijst ItemBereikLijst = new DhBereikLijst();
                    ItemBereikLijst.Waarden.Add(Waarde);
                    WaardeIsAanwezigEnInOrde = ItemRec.MatchBereikCriteriumOpAbsBereikInItemContainer(ItemBereikLijst, WaardeTypeIsString);
                    if (!WaardeIsAanwezigEnInOrde)
                        {
                        this.Stats.AantError++;
                        DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGWO_MTCHWICABRK", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met waarde [" + EigRec.Waarde + "] die niet matcht op het ABereik van de ItemContainer");
                        }
                    }
                }

            private bool AnalyseerKfboEigBereik(DhDbEigenschapRec EigRec, LorsaLin.eItemWaardeType WaardeType, bool WaardeTypeZoekbaar, ref eDhDbEigenschapInhoud EigInhoud)
                {
                // Sets Bereik when the range is non-empty, then validates the parsed range.
                // Returns true for a valid range of a non-searchable type, or, for a searchable
                // type, when its single bouwkundig category passes the rule checks.
                bool BereikIsAanwezigEnInOrde = false;

                //* Bepaal of bereik aanwezig is in EigRec                 *
                if (EigRec.Bereik.Length != 0)
                    {
                    EigInhoud |= eDhDbEigenschapInhoud.Bereik;

                    // A null parse result leaves the Bereik bit set with no error and a false
                    // result.
                    DhDbBereik XBereik = EigRec.GeefBereik(true);
                    if (XBereik != null)
                        {
                        if (!XBereik.IsValide)
                            {
                            this.Stats.AantError++;
                            DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                            DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGB_INVALBER", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met invalid bereik");
                            }
                        else if (WaardeTypeZoekbaar)
                            {
                            // Searchable ranges must have exactly one category; 0 categories, or 2
                            // and more, are an error.
                            int AantBereiken = XBereik.GeefAantalKatBereiken();
                            if (AantBereiken != 1)
                                {
                                this.Stats.AantError++;
                                DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                                DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGB_MULTIKAT", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met meer dan 1 bereikkategorieen: #" + AantBereiken.ToString());
                                }
                            else
                                {
                                // The single category is looked up as bouwkundig;
                                // AnalyseerKfboEigBBereik reports it when that yields null.
                                LorsaLin.DhBereik AttribBouwkundigBereik = XBereik.GeefKatBereik(LorsaLin.eBereikKategorie.DhBouwkundig);
                                this.AnalyseerKfboEigBBereik(AttribBouwkundigBereik, WaardeType, EigRec, ref BereikIsAanwezigEnInOrde);
                                }
                            }
                        else
                            { BereikIsAanwezigEnInOrde = true; }
                        }
                    }

                return BereikIsAanwezigEnInOrde;
                }

            /// <summary>
            /// Requires a non-null bouwkundig range with exactly one rule; Count is read through
            /// the DhBasisObjectenLijst cast.
            /// </summary>
            private void AnalyseerKfboEigBBereik(LorsaLin.DhBereik BouwkundigBereik, LorsaLin.eItemWaardeType WaardeType, DhDbEigenschapRec EigRec, ref bool BereikIsAanwezigEnInOrde)
                {
                if (BouwkundigBereik == null)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBB_NOBKAT", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met bereik maar zonder bouwkundig bereik");
                    return;
                    }

                int AantBregels = ((LorsaLin.DhBasisObjectenLijst)BouwkundigBereik).Count;
                if (AantBregels != 1)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBB_MULTIBREGL", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik met meer dan 1 bereikregels: #" + AantBregels.ToString());
                    return;
                    }

                LorsaLin.DhBereikRegel AttribBereikRegel = BouwkundigBereik[0];
                this.AnalyseerKfboEigBBereikRegel(AttribBereikRegel, WaardeType, EigRec, ref BereikIsAanwezigEnInOrde);
                }

            /// <summary>
            /// Matches the rule against the item container's absolute range, then inspects its
            /// value list. The list check runs even after a failed match, so its errors are counted
            /// too, but a failed match forces the result to false.
            /// </summary>
            private void AnalyseerKfboEigBBereikRegel(LorsaLin.DhBereikRegel BereikRegel, LorsaLin.eItemWaardeType WaardeType, DhDbEigenschapRec EigRec, ref bool BereikIsAanwezigEnInOrde)
                {
                if (BereikRegel == null)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBB_NULLBREGL", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik met null-bereikregel");
                    return;
                    }

                bool WaardeTypeIsString = (WaardeType == LorsaLin.eItemWaardeType.DhString);
                DhDbItemRec ItemRecAsRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                bool BereikMatchOp1Criterium = ItemRecAsRec.MatchBereikCriteriumOpAbsBereikInItemContainer(BereikRegel, WaardeTypeIsString);
                if (!BereikMatchOp1Criterium)
                    {
                    this.Stats.AantError++;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBB_MTCHBICABRK", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRecAsRec.MaakItemStr() + " met bouwkundig bereik die niet matcht op het ABereik van de ItemContainer");
                    }

                //* BereikLijst in bereikregel       *
                LorsaLin.DhBereikLijst BLijst = BereikRegel as LorsaLin.DhBereikLijst;
                // The as-cast yields null when the rule is not a DhBereikLijst, and the list check
                // then handles it according to the value type.
                this.AnalyseerKfboEigBereikLijst(BLijst, WaardeTypeIsString, EigRec, ref BereikIsAanwezigEnInOrde);
                if (!BereikMatchOp1Criterium)
                    { BereikIsAanwezigEnInOrde = false; }
                }

            //* Analyseer BereikLijst van bouwkundig bereik        *
            private void AnalyseerKfboEigBereikLijst(LorsaLin.DhBereikLijst BereikLijst, bool WaardeTypeIsString, DhDbEigenschapRec EigRec, ref bool BereikIsAanwezigEnInOrde)
                {
                // Cases: a string type without a list is an error; another type without a list is
                // fine; a list without values is an error; a string list gets a per-value check;
                // any other list is fine.
                if (WaardeTypeIsString && BereikLijst == null)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBL_STRNOBRLST", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft string-EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik zonder BereikLijst");
                    }
                else if (BereikLijst == null)
                    { BereikIsAanwezigEnInOrde = true; }
                else if (BereikLijst.Waarden == null || BereikLijst.Waarden.Count == 0)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOEIGBL_BRLSTNOVALS", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik met BereikLijst zonder waarden");
                    }
                else if (WaardeTypeIsString)
                    { this.AnalyseerKfboEigStringBereikLijst(BereikLijst, EigRec, ref BereikIsAanwezigEnInOrde); }
                else
                    { BereikIsAanwezigEnInOrde = true; }
                }

            //* Analyseer string-BereikLijst: alleen niet-lege strings zijn goed            *
            private void AnalyseerKfboEigStringBereikLijst(LorsaLin.DhBereikLijst BereikLijst, DhDbEigenschapRec EigRec, ref bool BereikIsAanwezigEnInOrde)
                {
                // Counts entries that are non-empty strings. Example: ["a", "", null] gives 1 good
                // and 2 bad, so the result is true plus one error naming 2 bad values; [""] gives
                // 0 good, an error and false.
                int AantGoedInBereiklijst = 0;
                for (int iW = 0; iW < BereikLijst.Waarden.Count; iW++)
                    {
                    object Waarde = BereikLijst.Waarden[iW];
                    if (Waarde != null && Waarde is string && ((string)Waarde).Length != 0)
                        { AantGoedInBereiklijst += 1; }
                    }

                if (AantGoedInBereiklijst == 0)
                    {
                    this.Stats.AantError++;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    DhDbLog.LogError("EIGB1PFLTR_ANLKFBOESBL_BRLSTNOVALS", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft string-EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik met BereikLijst met uitsluitend foute waarden");
                    }
                else
                    {
                    BereikIsAanwezigEnInOrde = true;
                    int AantFoutInBereiklijst = BereikLijst.Waarden.Count - AantGoedInBereiklijst;
                    if (AantFoutInBereiklijst != 0)
                        {
                        this.Stats.AantError++;
                        DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                        DhDbLog.LogError("EIGB1PFLTR_ANLKFBOESBL_BRLSTFTVALS", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft string-EIG " + ItemRec.MaakItemStr() + " met bouwkundig bereik met BereikLijst met " + AantFoutInBereiklijst.ToString() + " foute waarden");
                        }
                    }
                }


            //* Markeer filterend EigItem van de Kfbo en, bij een DOT-item, zijn DOT    *
            private void MarkeerEigItemEnZijnDotVanKfbo(DhDbItemRec EigItemRec, ref bool KfboHeeftFilterendeDotEig)
                {
                // Marks the item FILTERENDE. For a DOT item, the DOT's slot is overwritten with
                // DotVanKfboEigItem; this happens before MarkeerFilterendeDosEnNietFilterendeDots
                // ORs in the other bit, so that bit survives.
                EigItemRec.Markeer((ushort)ITEM_MARK_FILTERENDE_KFBO_EIG);
                DhDbKlasseRec BotRec = EigItemRec.HoortBijKlasse;
                if (BotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Deelobject)
                    {
                    KfboHeeftFilterendeDotEig = true;
                    this.DotMarkRow[BotRec.KlasseBasisRec.DotInBotItemIdVolgNr] = eDhDbDotMarks.DotVanKfboEigItem;
                    }
                }

            /// <summary>
            /// Every KFBO EIG raises one counter: its DOT's slot, also remembering the item id for
            /// logging, or BotKfboEigTeller for a non-DOT class. These are the counts each DO and
            /// BO must reach.
            /// </summary>
            private void UpdateKfboEigTellers(DhDbItemRec EigItemRec)
                {
                DhDbKlasseRec BotRec = EigItemRec.HoortBijKlasse;
                if (BotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Deelobject)
                    {
                    int iOmvDot = BotRec.KlasseBasisRec.DotInBotItemIdVolgNr;
                    this.DotKfboEigTellers[iOmvDot]++;
                    this.EigItemIdsAanKfbo.Add(EigItemRec.Id);
                    }
                else
                    { this.BotKfboEigTeller += 1; }
                }

            //* Markeer de groepskenmerk- en kenmerk-DOT van de BOT  *
            private void MarkeerGdotEnKdot()
                {
                // Group-feature and feature DOTs are optional on a BOT; a missing one is skipped.
                DhDbKlasseRec GdotRec = this.BotRec.GroepsKenmerkDot;
                if (GdotRec != null)
                    { this.DotMarkRow[GdotRec.KlasseBasisRec.DotInBotItemIdVolgNr] = eDhDbDotMarks.DotVanKfboEigItem; }

                DhDbKlasseRec KdotRec = this.BotRec.KenmerkDot;
                if (KdotRec != null)
                    { this.DotMarkRow[KdotRec.KlasseBasisRec.DotInBotItemIdVolgNr] = eDhDbDotMarks.DotVanKfboEigItem; }
                }

            //* Bepaal Fbo: het knijpobject kan ook een BO zijn *
            private void BepaalFbo()
                {
                // Reset first, so every exit below leaves FboRec null unless an FBO was found.
                this.FboRec = null;

                // A KFBO without a squeeze object counts as an error and returns with FboRec null.
                if (this.KfboRec.QHoortBijKnijpObject == null)
                    {
                    this.Stats.AantError += 1;
                    DhDbLog.LogError("EIGB1PFLTR_BPALFBO_NOKNPOBJ", DhDbLogSeverity.Assert, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft geen knijpobject");
                    return;
                    }

                DhDbAlgObjectRec KnijpAlgObjectRec = (DhDbAlgObjectRec)this.KfboRec.QHoortBijKnijpObject.QHead.Data;
                // An FBO is remembered and counted. A BO or template BO means a direct squeeze
                // without FBO. Any other type is an error; FboRec stays null, and
                // VerzamelBosOnderKfbo then finds no BO.
                if (KnijpAlgObjectRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                    {
                    this.FboRec = KnijpAlgObjectRec;
                    this.Stats.AantKfboMetFbo++;
                    return;
                    }

                if (KnijpAlgObjectRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || KnijpAlgObjectRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
                    { this.Stats.AantKfboZonderFbo += 1; return; }

                this.Stats.AantError += 1;
                DhDbLog.LogError("EIGB1PFLTR_BPALFBO_KNPOBJTP", DhDbLogSeverity.Assert, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " knijpt AlgObject " + KnijpAlgObjectRec.MaakAlgObjStrMetType() + " van niet toegestaan type " + KnijpAlgObjectRec.AlgObjectType.ToString());
                }

            //* Markeer filterende DOs en niet-filterende DOTs         *
            private void MarkeerFilterendeDosEnNietFilterendeDots(out bool LeegGeknepen)
                {
                LeegGeknepen = false;
                // Handles each DOT position of the BOT, taking the KFBO's and the FBO's record for
                // it; which of four cases applies depends on which record is missing. Only the
                // case where both are filled can squeeze a DOT empty and set LeegGeknepen, but all
                // DOTs are still processed.
                for (int iOmvatDeelObject = 0; iOmvatDeelObject < this.BotRec.OmvatDeelobjectKlassen.Length; iOmvatDeelObject++)
                    {
                    DhDbDeelobjectItemRelatieRec KfboDoirRec = this.KfboRec.DeelobjectItemRelatieRow[iOmvatDeelObject];
                    DhDbDeelobjectItemRelatieRec FboDoirRec = null;
                    if (this.FboRec != null)
                        { FboDoirRec = this.FboRec.DeelobjectItemRelatieRow[iOmvatDeelObject]; }

                    if (KfboDoirRec == null)
                        { this.VerwerkLegeDoirInKfbo(FboDoirRec, iOmvatDeelObject); }
                    else
                        {
                        bool DotDoesWordtLeeggeknepen;
                        this.VerwerkGevuldeDoirInKfbo(KfboDoirRec, FboDoirRec, iOmvatDeelObject, out DotDoesWordtLeeggeknepen);
                        if (DotDoesWordtLeeggeknepen)
                            { LeegGeknepen = true; }
                        }
                    }
                }

            //* Verwerk DOT die leeg is in de Kfbo          *
            private void VerwerkLegeDoirInKfbo(DhDbDeelobjectItemRelatieRec FboDoirRec, int iDoir)
                {
                if (FboDoirRec == null)
                    {
                    // Empty in the KFBO and without an FBO record: the DOT does not filter, and
                    // every DO of a BO in it survives.
                    this.DotMarkRow[iDoir] |= eDhDbDotMarks.DotOngefilterdDoorKfboEnEvtFbo;
                    return;
                    }

                this.VerwerkLegeDoirInKfboEnGevuldeDoirInFbo(FboDoirRec, iDoir);
                }

            //* Verwerk DOT die leeg is in de Kfbo en gevuld in de FBO    *
            private void VerwerkLegeDoirInKfboEnGevuldeDoirInFbo(DhDbDeelobjectItemRelatieRec FboDoirRec, int iDoir)
                {
                // Empty in the KFBO but filled in the FBO: all the FBO's DOs of this DOT survive
                // and are checked against the KFBO's DOT EIGs; the survivor count is the FBO's DO
                // count.
                int AantFboRecDos = FboDoirRec.QDeelobjectRelatieMemberSet.Count;
                for (int iDo = 0; iDo < AantFboRecDos; iDo++)
                    {
                    DhDbDeelobjectRelatieRec MemberRec = (DhDbDeelobjectRelatieRec)FboDoirRec.QDeelobjectRelatieMemberSet.MemberRow[iDo];
                    DhDbAlgObjectRec FboDoRec = (DhDbAlgObjectRec)MemberRec.QHoortBijDeelobject.QHead.Data;

                    // Passed with FilterendeDos, the list whose objects the cleanup unmarks.
                    FboDoRec.Markeer(AO_MARK_FILTERENDE_DO, this.FilterendeDos);

                    if (!this.BepaalEigCriteriumIsInOrdeVoorDo(FboDoRec, iDoir))
                        {
                        this.Stats.AantError++;
                        string EigItemStr = this.GeefLogStringVoorNietGefiatteerdeKfboEigItems(iDoir);
                        DhDbLog.LogError("EIGB1PFLTR_VWLDIKEGDIF_FBODONOFIAT", DhDbLogSeverity.Error, "DO " + FboDoRec.MaakAlgObjStrMetType() + " in FBO " + this.FboRec.MaakAlgObjStrMetType() + " fiatteert niet compleet de EIGs van knijpende KFBO " + this.KfboRec.MaakAlgObjStrMetType() + ", " + EigItemStr);
                        }
                    }

                this.DotFilterendeDoTellers[iDoir] = AantFboRecDos;
                }

            //* Verwerk DOT die gevuld is in de Kfbo   *
            private void VerwerkGevuldeDoirInKfbo(DhDbDeelobjectItemRelatieRec KfboDoirRec, DhDbDeelobjectItemRelatieRec FboDoirRec, int iDoir, out bool DotWordtLeeggeknepen)
                {
                // Picks the sub-case by whether the FBO has a record for this DOT; without one,
                // the DOT cannot be squeezed empty.
                if (FboDoirRec == null)
                    {
                    this.VerwerkGevuldeDoirInKfboEnLegeDoirInFbo(KfboDoirRec, iDoir);
                    DotWordtLeeggeknepen = false;
                    return;
                    }

                this.VerwerkGevuldeDoirInKfboEnFbo(KfboDoirRec, FboDoirRec, iDoir, out DotWordtLeeggeknepen);
                }

            //* Verwerk DOT die gevuld is in de Kfbo en leeg of afwezig in de FBO    *
            private void VerwerkGevuldeDoirInKfboEnLegeDoirInFbo(DhDbDeelobjectItemRelatieRec KfboDoirRec, int iDoir)
                {
                // Filled in the KFBO and without an FBO record: all the KFBO's DOs survive and are
                // checked, and the survivor count equals their number.
                int AantKfboDo = KfboDoirRec.QDeelobjectRelatieMemberSet.Count;
                for (int iDo = 0; iDo < AantKfboDo; iDo++)
                    {
                    DhDbDeelobjectRelatieRec MemberRec = (DhDbDeelobjectRelatieRec)KfboDoirRec.QDeelobjectRelatieMemberSet.MemberRow[iDo];
                    DhDbAlgObjectRec KfboDoRec = (DhDbAlgObjectRec)MemberRec.QHoortBijDeelobject.QHead.Data;
                    KfboDoRec.Markeer(AO_MARK_FILTERENDE_DO, this.FilterendeDos);

                    if (!this.BepaalEigCriteriumIsInOrdeVoorDo(KfboDoRec, iDoir))
                        {
                        this.Stats.AantError++;
                        string EigItemStr = this.GeefLogStringVoorNietGefiatteerdeKfboEigItems(iDoir);
                        DhDbLog.LogError("EIGB1PFLTR_VWGDIKELGDIF_KFBODONOFIAT", DhDbLogSeverity.Error, "DO " + KfboDoRec.MaakAlgObjStrMetType() + " in KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " fiatteert niet compleet de EIGs van die KFBO, " + EigItemStr);
                        }
                    }

                // MeldEvtProblemenBijKfboDieBoKnijpt compares this count with each BO's survivors
                // in this DOT.
                this.DotFilterendeDoTellers[iDoir] = AantKfboDo;
                }

            //* Verwerk DOT die gevuld is in zowel de Kfbo als de FBO      *
            private void VerwerkGevuldeDoirInKfboEnFbo(DhDbDeelobjectItemRelatieRec KfboDoirRec, DhDbDeelobjectItemRelatieRec FboDoirRec, int iDoir, out bool DotWordtLeeggeknepen)
                {
                //* Fase1                       *
                int AantKfboDo;
                // Filled in both: the survivors are the FBO's DOs that are also KFBO DOs. Example:
                // KFBO {a,b,c} and FBO {b,c,d} give 2 survivors, b and c; d counts as dropped, and
                // a is 3 − 2 = 1 excess DO, an error. KFBO {a} with FBO {d} leaves 0 survivors, so
                // the DOT is squeezed empty.
                this.VerwerkGevuldeDoirInKfboEnFboFase1(KfboDoirRec, iDoir, out AantKfboDo);

                //* Fase2                       *
                int AantOvertolligeDosInKfboDoir = 0;
                int AantFboRestDo;
                // Phase 2 depends on the KFBO_DO marks from phase 1, so the order is fixed.
                this.VerwerkGevuldeDoirInKfboEnFboFase2(FboDoirRec, out AantFboRestDo);
                this.DotFilterendeDoTellers[iDoir] = AantFboRestDo;
                // Zero survivors squeezes the DOT empty, which ends the KFBO in VerwerkKfboSub.
                DotWordtLeeggeknepen = (AantFboRestDo == 0);


                //* Meld evt problemen               *
                AantOvertolligeDosInKfboDoir = AantKfboDo - AantFboRestDo;
                this.MeldEvtProblemenBijKfboDieFboKnijpt(DotWordtLeeggeknepen, AantOvertolligeDosInKfboDoir, iDoir);
                }

            //* Fase1: markeer de DOs van de Kfbo en toets ze      *
            private void VerwerkGevuldeDoirInKfboEnFboFase1(DhDbDeelobjectItemRelatieRec KfboDoirRec, int iDoir, out int AantKfboDo)
                {
                AantKfboDo = KfboDoirRec.QDeelobjectRelatieMemberSet.Count;
                for (int iDo = 0; iDo < AantKfboDo; iDo++)
                    {
                    DhDbDeelobjectRelatieRec MemberRec = (DhDbDeelobjectRelatieRec)KfboDoirRec.QDeelobjectRelatieMemberSet.MemberRow[iDo];
                    DhDbAlgObjectRec KfboDoRec = (DhDbAlgObjectRec)MemberRec.QHoortBijDeelobject.QHead.Data;

                    // KFBO_DO is a temporary tag for the intersection; putting the DO in
                    // FilterendeDos lets the cleanup remove it.
                    KfboDoRec.Markeer(AO_MARK_KFBO_DO, this.FilterendeDos);

                    if (!this.BepaalEigCriteriumIsInOrdeVoorDo(KfboDoRec, iDoir))
                        {
                        this.Stats.AantError++;
                        string EigItemStr = this.GeefLogStringVoorNietGefiatteerdeKfboEigItems(iDoir);
                        DhDbLog.LogError("EIGB1PFLTR_VWGVDOIRIKEFF1_KFBODONOFIAT", DhDbLogSeverity.Error, "DO " + KfboDoRec.MaakAlgObjStrMetType() + " in KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " fiatteert niet compleet de EIGs van die KFBO, " + EigItemStr);
                        }
                    }
                }

            //* Fase2: bepaal welke DOs van de FBO ook in de Kfbo zitten      *
            private void VerwerkGevuldeDoirInKfboEnFboFase2(DhDbDeelobjectItemRelatieRec FboDoirRec, out int AantFboRestDo)
                {
                AantFboRestDo = 0;
                int AantFboRecDos = FboDoirRec.QDeelobjectRelatieMemberSet.Count;
                for (int iDo = 0; iDo < AantFboRecDos; iDo++)
                    {
                    DhDbDeelobjectRelatieRec MemberRec = (DhDbDeelobjectRelatieRec)FboDoirRec.QDeelobjectRelatieMemberSet.MemberRow[iDo];
                    DhDbAlgObjectRec FboDoRec = (DhDbAlgObjectRec)MemberRec.QHoortBijDeelobject.QHead.Data;
                    // FILTERENDE_DO is added without the list, because a DO carrying KFBO_DO is
                    // already in FilterendeDos from phase 1.
                    if ((FboDoRec.Mark & AO_MARK_KFBO_DO) != 0u)
                        {
                        AantFboRestDo += 1;
                        FboDoRec.Markeer(AO_MARK_FILTERENDE_DO);
                        }
                    else
                        { this.Stats.AantDoInFboWeggeknepenDoorKfbo += 1; }
                    }
                }

            //* Meld evt problemen bij een Kfbo die zijn FBO knijpt      *
            private void MeldEvtProblemenBijKfboDieFboKnijpt(bool DotInFboWordtLeeggeknepenDoorKfbo, int AantOvertolligeDosInKfboDoir, int iDoir)
                {
                // Two independent reports: the DOT squeezed empty, and KFBO DOs missing from the
                // FBO.
                if (DotInFboWordtLeeggeknepenDoorKfbo)
                    {
                    this.Stats.AantError++;
                    DhDbKlasseBasisRec DotRec = this.BotRec.KlasseBasisRec.OmvatDeelobjectBasisKlassen[iDoir];
                    DhDbLog.LogError("EIGB1PFLTR_MEPRBKDFK_DOTLEGKNP", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " knijpt zijn FBO leeg in DOT " + DotRec.KlasseEnum.ToString());
                    }

                if (AantOvertolligeDosInKfboDoir > 0)
                    {
                    this.Stats.AantError++;
                    DhDbKlasseBasisRec DotRec = this.BotRec.KlasseBasisRec.OmvatDeelobjectBasisKlassen[iDoir];
                    DhDbLog.LogError("EIGB1PFLTR_MEPRBKDFK_DOSOVERTL", DhDbLogSeverity.Error, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " heeft " + AantOvertolligeDosInKfboDoir.ToString() + " overtollige DOs in DOT " + DotRec.KlasseEnum.ToString() + " voor knijpen FBO");
                    }
                }


            //* Bepaal of de DO alle filterende DOT-EIGs van de Kfbo heeft                   *
            private bool BepaalEigCriteriumIsInOrdeVoorDo(DhDbAlgObjectRec DoRec, int iDoir)
                {
                // Counts the DO's EIGs whose item carries a KFBO mark and belongs to this same
                // DOT, collecting their ids in EigItemIdsAanDo for the log. The DO passes when the
                // count equals DotKfboEigTellers. A DOT without KFBO EIGs passes at once and
                // leaves EigItemIdsAanDo unchanged.
                if(this.DotKfboEigTellers[iDoir] == 0)
                    { return true; }

                int AantKfboBasisEigsAanDo = 0;
                this.EigItemIdsAanDo.Clear();
                if (!DhDbQueueItem.IsQHeadNullOfLeeg(DoRec.QOmvatEigenschappen))
                    {
                    DhDbQueueItem QIEig = DoRec.QOmvatEigenschappen.Next;
                    while (QIEig != QIEig.QHead)
                        {
                        DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIEig.Data;
                        this.BepaalEigCriteriumVoorEigAanDo(EigRec, iDoir, ref AantKfboBasisEigsAanDo);
                        QIEig = QIEig.Next;
                        }
                    }

                bool IsOrdeVoorDo = (this.DotKfboEigTellers[iDoir] == AantKfboBasisEigsAanDo);

                // assert
                if (!IsOrdeVoorDo)
                    { DhDbLog.LogAssert(this.DotKfboEigTellers[iDoir] > AantKfboBasisEigsAanDo, "EIGB1PFLTR_BPLECRIIOVD_TEVELBASSEIG"); }

                return IsOrdeVoorDo;
                }

            private void BepaalEigCriteriumVoorEigAanDo(DhDbEigenschapRec EigRec, int iDoir, ref int AantKfboBasisEigsAanDo)
                {
                DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                if ((ItemRec.Mark & ITEM_MARKS_KFBO_EIG) != 0)
                    {
                    DhDbKlasseRec BotRec = ItemRec.HoortBijKlasse;
                    if (BotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Deelobject)
                        {
                        // Items of other DOTs are ignored, so a DO is judged only on the KFBO EIGs
                        // of its own DOT.
                        if (BotRec.KlasseBasisRec.DotInBotItemIdVolgNr == iDoir)
                            {
                            AantKfboBasisEigsAanDo += 1;
                            this.EigItemIdsAanDo.Add(ItemRec.Id);
                            }
                        }
                    }
                }

            //* Geef log-string met de EigItems van de Kfbo die de DO niet heeft   *
            private string GeefLogStringVoorNietGefiatteerdeKfboEigItems(int iDoir)
                {
                // Must follow the failed BepaalEigCriteriumIsInOrdeVoorDo for the same DO, whose
                // EigItemIdsAanDo it reads. Lists the KFBO's items of this DOT that the DO lacks,
                // naming at most two. Example: 3 missing items give "Items:
                // #3=<first><second>...".
                int AantNietGefiatteerdeEigItems = 0;
                string EigItemsStr = null;
                for (int iKfboEig = 0; iKfboEig < this.EigItemIdsAanKfbo.Count; iKfboEig++)
                    {
                    Guid EigItemId = this.EigItemIdsAanKfbo[iKfboEig];
                    DhDbItemRec EigItemRec;
                    // The ids come from the KFBO's own items, so each is expected in the item
                    // hash; the assert checks this.
                    this.EigsBijPlusFilters.MemDbpManager.ItemSet.DHash.TryGetValue(EigItemId, out EigItemRec);

                    // assert
                    DhDbLog.LogAssert(EigItemRec != null, "EIGB1PFLTR_GLSVNGKEI_NOITEM");

                    // Keeps only items of this DOT among all of the KFBO's DOT items, and only
                    // those the DO lacks.
                    if ((EigItemRec.HoortBijKlasse.KlasseBasisRec.DotInBotItemIdVolgNr == iDoir) && !this.EigItemIdsAanDo.Contains(EigItemId))
                        {
                        AantNietGefiatteerdeEigItems += 1;
                        if (AantNietGefiatteerdeEigItems <= MAX_AANTAL_NIET_GEFIATTEERDE_EIGITEMS_TE_LOGGEN)
                            { EigItemsStr += EigItemRec.MaakItemStr(); }
                        }
                    }

                // assert
                DhDbLog.LogAssert(AantNietGefiatteerdeEigItems != 0, "EIGB1PFLTR_GLSVNGKEI_TELLER");

                string Txt = string.Format("Items: #{0}={1}", AantNietGefiatteerdeEigItems, EigItemsStr);
                if (AantNietGefiatteerdeEigItems > MAX_AANTAL_NIET_GEFIATTEERDE_EIGITEMS_TE_LOGGEN) { Txt += "..."; }
                return Txt;
                } 
            #endregion

            #region BOs onder de Kfbo

            //* Verzamel de BOs die de Kfbo knijpt *
            private void VerzamelBosOnderKfbo()
                {
                // With an FBO, the BOs are the ones it matches; without one, the squeeze object
                // itself if it is a BO or template BO.
                if (this.FboRec != null)
                    { this.VerzamelBosOnderFbo(); }
                else
                    {
                    DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)this.KfboRec.QHoortBijKnijpObject.QHead.Data;
                    if (BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || BoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
                        { this.BosOnderKfboList.Add(BoRec); }
                    }
                }

            private void VerzamelBosOnderFbo()
                {
                DhDbKlasseBotFilterMatchInfo MatchInfo = this.BotRec.KlasseBotFilterMatchInfo;
                // Walks the BOs that have an active cell for the FBO's match number, using the
                // reused cursor. A negative index means none on the first call and no more on
                // later calls.
                DhDbFilterMatch FilterMatch = DhDbMemDbpZoekLib.GeefActueleFilterMatch(this.BotRec, this.EigsBijPlusFilters.MemDbpManager);
                int iBo = FilterMatch.GeefEersteBoIndexMetActieveCel(this.FboRec.FilterMatchVolgNr, this.FilterMatchFboCursorREUSE);

                // An FBO matching no BO is an error and leaves the list empty, so VerwerkKfboSub
                // flags the KFBO FiltertNiet.
                if (iBo < 0)
                    {
                    this.Stats.AantError += 1;
                    DhDbLog.LogError("EIGB1PFLTR_VRZBOSOFBO_NOBOS", DhDbLogSeverity.Assert, "FBO " + this.FboRec.MaakAlgObjStrMetType() + " (geknepen door KFBO " + this.KfboRec.MaakAlgObjStrMetType() + ") matcht op geen enkele BO");
                    return;
                    }

                do
                    {
                    DhDbAlgObjectRec BoRec = MatchInfo.BoList.ElementRow[iBo];

                    // assert
                    DhDbLog.LogAssert(BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || BoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject, "EIGB1PFLTR_VRZBOSOFBO_NOTBO");

                    this.BosOnderKfboList.Add(BoRec);

                    iBo = FilterMatch.GeefVolgendeBoIndexMetActieveCel(this.FilterMatchFboCursorREUSE);
                    } while (iBo >= 0);
                }

            //* Verwerk de BOs onder de Kfbo en markeer de relevante EIGs aan hun DOs en BOs  * 
            private void VerwerkBosEnMarkeerEigsAanDosEnBos()
                {
                // Processes every squeezed BO. If some BO survived and the KFBO has filtering
                // EIGs, EIGs on the collected objects are marked; without filtering EIGs only
                // their GEKNEPEN marks are removed. If every BO was squeezed empty, that is an
                // error for a KFBO with FBO, and the list must be empty because empty BOs rolled
                // back their entries.
                int AantNietLeegGeknepenBos;
                this.VerwerkBosOnderKfbo(out AantNietLeegGeknepenBos);

                if (AantNietLeegGeknepenBos > 0)
                    {
                    if (this.AantFilterendeEig > 0)
                        { this.MarkeerRelevanteEigsAanDosEnBos(); }
                    else
                        { DhDbAlgObjectRec.OnMarkeerAlgObjecten(this.DosEnBosMetEvtRelevanteEigsList, AO_MARK_GEKNEPEN_VIA_EIGFILTER, true); }
                    }
                else
                    {
                    if (this.FboRec != null)
                        {
                        this.Stats.AantError += 1;
                        DhDbLog.LogError("EIGB1PFLTR_VWBOMRKEIG_KNYPLEEG", DhDbLogSeverity.Assert, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " knijpt via FBO " + this.FboRec.MaakAlgObjStrMetType() + " alle betrokken BOs leeg");
                        }

                    // assert
                    DhDbLog.LogAssert(this.DosEnBosMetEvtRelevanteEigsList.Count == 0, "EIGB1PFLTR_VWBOMRKEIG_LISTLEEG");
                    }
                }

            //* Verwerk BO-en *
            private void VerwerkBosOnderKfbo(out int AantNietLeegGeknepenBos)
                {
                // Counts the BOs that survive and remembers the last one.
                DhDbAlgObjectRec NietLeegGeknepenBoRec = null;
                AantNietLeegGeknepenBos = 0;
                for (int iBoList = 0; iBoList < this.BosOnderKfboList.Count; iBoList++)
                    {
                    DhDbAlgObjectRec BoRec = BosOnderKfboList[iBoList];

                    this.EigsBij1BoOnder1PlusFilter.VerwerkBoOnderKfbo(BoRec, ref AantNietLeegGeknepenBos, ref NietLeegGeknepenBoRec);
                    }

                // When several BOs narrow down to one, a warning is logged, as in VerwerkKfboSub.
                if (this.BosOnderKfboList.Count > 1 && AantNietLeegGeknepenBos == 1)
                    {
                    DhDbLog.LogWarning("EIGB1PFLTR_VRWBOSOKFBO_VIAFBO1BO", DhDbLogSeverity.Warning, "KFBO " + this.KfboRec.MaakAlgObjStrMetType() + " via FBO " + this.FboRec.MaakAlgObjStrMetType() + " knijpt " + this.BosOnderKfboList.Count.ToString() + " BOs terug naar 1 BO " + NietLeegGeknepenBoRec.MaakAlgObjStrMetType() + ", dus KFBO kan beter deze BO direct knijpen");
                    }
                }

            //* Markeer relevante eigenschappen aan DOs en BOs    *
            private void MarkeerRelevanteEigsAanDosEnBos()
                {
                // A KFBO flagged FiltertNiet, for instance by its search result, marks no DO or BO
                // EIGs; the listed objects are only unmarked.
                if ((this.KfboRec.Vlaggen & ALGOBJ_VLAG_FILTERTNIET) == 0)
                    {
                    //* Relevante DOs en BOs onder de KFBO   *
                    for (int iDoBo = 0; iDoBo < this.DosEnBosMetEvtRelevanteEigsList.Count; iDoBo++)
                        {
                        // For each collected DO or BO every EIG is considered and GEKNEPEN is
                        // removed; the list is cleared afterwards, so the cleanup finds it empty.
                        DhDbAlgObjectRec AoRec = this.DosEnBosMetEvtRelevanteEigsList[iDoBo];

                        if (!DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatEigenschappen))
                            {
                            // The object type decides which pair of statistics is counted.
                            bool IsEenDo = (AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject);

                            DhDbQueueItem QIEig = AoRec.QOmvatEigenschappen.Next;
                            while (QIEig != QIEig.QHead)
                                {
                                DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIEig.Data;
                                this.MarkeerEvtEigVanDoOfBo(EigRec, IsEenDo);
                                QIEig = QIEig.Next;
                                }
                            }

                        AoRec.OnMarkeer(AO_MARK_GEKNEPEN_VIA_EIGFILTER);
                        }

                    this.DosEnBosMetEvtRelevanteEigsList.Clear();
                    }
                else // KFBO filtert niet
                    { DhDbAlgObjectRec.OnMarkeerAlgObjecten(this.DosEnBosMetEvtRelevanteEigsList, AO_MARK_GEKNEPEN_VIA_EIGFILTER, true); }
                }

            //* Markeer eventueel eigenschap van DO of BO
            private void MarkeerEvtEigVanDoOfBo(DhDbEigenschapRec EigRec, bool IsEenDo)
                {
                // Marks an EIG only when its item's KFBO marks are exactly FILTERENDE; an item
                // also marked NIET_ECHT (8 + 32 = 40) or NIET_FILTERENDE (8 + 16 = 24) is skipped.
                // Counts only when MarkeerAlsNodig returns true, split by ZOEKBAAR and by DO or
                // BO.
                DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                if ((ItemRec.Mark & ITEM_MARKS_KFBO_EIG) == ITEM_MARK_FILTERENDE_KFBO_EIG)
                    {
                    if (EigRec.MarkeerAlsNodig(EIG_VLAG_IN_PLUSFILTER))
                        {
                        bool EigIsZoekbaar = ((EigRec.EigVlaggen & EIG_VLAG_ZOEKBAAR) != 0);
                        if(IsEenDo)
                            {
                            if (EigIsZoekbaar)
                                { this.Stats.AantMarkedZoekbareEigsAanDos += 1; }
                            else
                                { this.Stats.AantMarkedNietZoekbareEigsAanDos += 1; }
                            }
                        else
                            {
                            if (EigIsZoekbaar)
                                { this.Stats.AantMarkedZoekbareEigsAanBos += 1; }
                            else
                                { this.Stats.AantMarkedNietZoekbareEigsAanBos += 1; }
                            }
                        }
                    }
                }

            #endregion

            #region Clear bij einde KFBO-functies

            //* Opruimen na verwerken van een KFBO       *
            private void OnmarkeerEnClearAllesVoorKfbo(bool CallerFaalt)
                {
                // Cleanup order matters. The DOT and counter loops and the item unmarking read
                // BotRec and KfboRec, so those references are nulled last. An exception here is
                // rethrown only when processing itself succeeded; otherwise the original exception
                // keeps going.
                try
                    {
                    // Item marks live on shared records and must be cleared before the next KFBO,
                    // or its criterion checks would count this KFBO's items.
                    this.OnmarkeerDots();
                    this.WisKfboEigTellersEnFilterendeDoTellers();
                    this.OnmarkeerEigItemsInKfbo();
                    // Both DO marks are removed in one pass over FilterendeDos.
                    DhDbAlgObjectRec.OnMarkeerAlgObjecten(this.FilterendeDos, AO_MARK_FILTERENDE_DO | AO_MARK_KFBO_DO, true);

                    this.BosOnderKfboList.Clear();

                    // After a failure GEKNEPEN may still be on listed objects; after success the
                    // list must already be empty.
                    if (CallerFaalt)
                        { DhDbAlgObjectRec.OnMarkeerAlgObjecten(this.DosEnBosMetEvtRelevanteEigsList, AO_MARK_GEKNEPEN_VIA_EIGFILTER, true); }
                    else
                        { DhDbLog.LogAssert(this.DosEnBosMetEvtRelevanteEigsList.Count == 0, "EIGB1PFLTR_OMRKCAKFBO_LSTNOTEMP"); }

                    this.KfboRec = null;
                    this.FboRec = null;
                    this.BotRec = null;
                    this.AantFilterendeEig = 0;
                    }
                catch (Exception ex)
                    {
                    // The wrapped cleanup exception is created in either case but thrown only when
                    // no other exception is on its way.
                    DhDbException OpruimEx = new DhDbException("EIGB1PFLTR_OMRKCLAVK_FAAL", DhDbLogSeverity.Assert, "Opruim-functie OnmarkeerEnClearAllesVoorKfbo faalt, CallerFaalt=" + CallerFaalt.ToString(), ex);
                    if (!CallerFaalt)
                        { throw OpruimEx; }
                    }
                }

            //* Wis de DOT-markeringen *
            private void OnmarkeerDots()
                {
                // Only slots up to this BOT's DOT count were used, so only those are reset.
                for (int iDot = 0; iDot < this.BotRec.OmvatDeelobjectKlassen.Length; iDot++)
                    { this.DotMarkRow[iDot] = eDhDbDotMarks.Geen; }
                }

            //* Wis Kfbo-eigtellers en filterende-DO-tellers    *
            private void WisKfboEigTellersEnFilterendeDoTellers()
                {
                // Resets the per-DOT and BOT counters and the two id lists for the next KFBO.
                for (int iDot = 0; iDot < this.BotRec.OmvatDeelobjectKlassen.Length; iDot++)
                    {
                    this.DotKfboEigTellers[iDot] = 0;
                    this.DotFilterendeDoTellers[iDot] = 0;
                    }
                this.BotKfboEigTeller = 0;

                this.EigItemIdsAanKfbo.Clear();
                this.EigItemIdsAanDo.Clear();
                }

            //* Wis de markeringen van de EigItems van de KFBO            *
            private void OnmarkeerEigItemsInKfbo()
                {
                // Clears all three item marks from every item of the KFBO's EIGs, the same set
                // that MarkeerEnTelEigsEnEigItemsEnHunDotsInKfbo and the search result marked.
                DhDbQueueItem QIEig = this.KfboRec.QOmvatEigenschappen.Next;
                while (QIEig != QIEig.QHead)
                    {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QIEig.Data;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    ItemRec.OnMarkeer((ushort)ITEM_MARKS_KFBO_EIG);

                    QIEig = QIEig.Next;
                    }
                }

            #endregion
            }

        #endregion
        }
    }
