/*
 * Applies single search steps to the per-class BOT state of one in-memory search session
 * partition, and hands out results from that state. Each criterium finds its BOT in
 * MemDbpZoekSessieBotRow at class enum minus one. It fills the shared AlgObjectMarkeerLijstREUSE
 * with marked objects, branches on the BOT's BotZoekStatus, and then unmarks and clears that list.
 * The running totals TotaalAantalEbos and TotaalAantalNietBronEbos, and the
 * ActieveBotRow/AantActieveBot pair, are session state that the steps adjust around each change to
 * a BOT's lists. PropageerNonVirgin spreads the state across the active BOTs, and the Geef methods
 * treat a BOT with no main Ebos as empty.
 */
using System;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        /// <summary>
        /// Propagates the search state across the active BOTs after DoeNonVirginSpeciaalCriterium
        /// has run. It picks one of three paths by comparing TotaalAantalEbos with
        /// TotaalAantalNietBronEbos and by reading PropagVoorNegatiefCriteriaActief. With totals of
        /// 10 and 7 the propagation path runs. With 10 and 10, the BOTs are either all set to
        /// Gepropageerd (negative) or all emptied (positive).
        /// </summary>
        internal void PropageerNonVirgin(bool PropagVoorNegatiefCriteriaActief, bool MaakZoekDumpVoorExtraPropagaties, int DbPartitieIndex)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);
            // Snapshot taken before the special criterium and the propagation; it feeds the
            // before-side of the trace lines below.
            int AantalTriggerEbosVoor = TotaalAantalEbos;

            // Runs first, so the comparison below reads the totals as this call leaves them.
            DoeNonVirginSpeciaalCriterium();
            // The propagation path runs only when the two totals differ, e.g. 10 against 7.
            if (TotaalAantalEbos != TotaalAantalNietBronEbos)
            {
                // The negative path uses a single propagation call. The positive path runs four
                // steps in fixed order: DN, UP, UpNaarBedrijvenUP, then
                // SnoeiNaNonVirginPropageren, so pruning comes after all three propagations.
                if (PropagVoorNegatiefCriteriaActief)
                {
                    PropageerNonVirginNegatief();
                }
                else
                {
                    PropageerNonVirginDN(PartStr);
                    PropageerNonVirginUP(true, PartStr);
                    PropageerNonVirginUpNaarBedrijvenUP(true, PartStr);
                    SnoeiNaNonVirginPropageren(false, false);
                }

                // Runs after either propagation path, over the first AantActieveBot entries of
                // ActieveBotRow, and before the trace, so the logged after-count reflects it.
                BepaalBotStatussenEnZoNaPropageren(true, ActieveBotRow, AantActieveBot);

                int AantalTriggerEbosNa = TotaalAantalEbos;
                // E.g. 12 before and 9 after logs "12-->9 Delta=-3".
                int AantalTriggerEbosDelta = AantalTriggerEbosNa - AantalTriggerEbosVoor;
                DorviNo.DhDbLog.LogTrace("MEMDBZS_PRPNVRG_EBOSTATS1", DorviNo.DhDbLogSeverity.Trace,
                    "NonVirginPropagatie: #EBO: " + AantalTriggerEbosVoor + "-->" + AantalTriggerEbosNa + " Delta=" + AantalTriggerEbosDelta + PartStr);
                AantalTriggerEbosVoor = AantalTriggerEbosNa;

                // Only the propagation path calls this; the two paths below skip it.
                MarkeerProductBedrijfRelaties(false);
            }
            else if (PropagVoorNegatiefCriteriaActief)
            {
                // Negative criteria with equal totals: the Ebo lists are left alone, and every
                // active BOT that is not Leeg is set to Gepropageerd, so the trace shows the same
                // count on both sides of the arrow.
                for (int i = 0; i < AantActieveBot; i++)
                {
                    var Bot1 = ActieveBotRow[i];
                    if (Bot1.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
                    {
                        Bot1.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;
                    }
                }

                DorviNo.DhDbLog.LogTrace("MEMDBZS_PRPNVRG_EBOSTATS4", DorviNo.DhDbLogSeverity.Trace,
                    "NonVirginPropagatie Negatief zonder bronnen: #EBO: " + AantalTriggerEbosVoor + "-->" + AantalTriggerEbosVoor + PartStr);
            }
            else
            {
                // Positive criteria with equal totals: every active BOT is emptied through
                // MaakAlleBotsLeeg, and the trace reports 0 afterwards.
                MaakAlleBotsLeeg(ActieveBotRow, AantActieveBot);

                DorviNo.DhDbLog.LogTrace("MEMDBZS_PRPNVRG_EBOSTATS5", DorviNo.DhDbLogSeverity.Trace,
                    "NonVirginPropagatie Positief zonder bronnen: #EBO: " + AantalTriggerEbosVoor + "-->0" + PartStr);
            }

            // Optional graph check behind a test flag, run once after whichever branch was taken.
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na propageer nonvirgin", PartStr);
            }
        }

        /// <summary>
        /// Applies a positive or negative Do-criterium to the BOT that owns the class. DoIds are
        /// marked into AlgObjectMarkeerLijstREUSE, then the BOT's current BotZoekStatus chooses how
        /// its Ebo lists and the session totals change. A marking list that stays empty, from null
        /// DoIds or nothing marked, is its own case in every status branch.
        /// </summary>
        internal void PasDoZoekCriteriumToe(DhDbKlasseBasisRec DotKlaBasRec, DhDbZoekApi.DhDbDeelObjectCriteriumZoekDeelOpdracht DoCriterium, int DbPartitieIndex, string ZoekPartStr)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);
            // The criterium sign is passed to the marking call and to every discriminator record
            // built below.
            bool CritBlijfActief = DoCriterium.IsPositiefDoCriterium;
            var XcBotKlaEnum = DotKlaBasRec.BotKlasseBasisRec.KlasseEnum;
            // BOT lookups subtract one from the class enum, so enum value 1 maps to slot 0 of
            // MemDbpZoekSessieBotRow.
            DhDbMemDbpZoekSessieBot MemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)XcBotKlaEnum - 1];

            // A Leeg BOT returns at once, before the marking list is cleared and before any
            // history entry is added.
            if (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_PDOZKCT_BOTLEEG", DorviNo.DhDbLogSeverity.Trace,
                "BOT " + XcBotKlaEnum + " is al leeg" + PartStr);
                return;
            }
            else if (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
            {
                // Wees standaard positief in bovenliggende situatie, want
                // 1) Anders zou Bot op Virgin gezet worden en dat is in positieve situatie onjuist
                //    als bijbehorende dos verderop positief gemarkeerd worden.
                // 2) In negatieve situatie klopt conditie niet; zet dan CritBlijfActief naar positief.
                DorviNo.DhDbLog.LogAssert(CritBlijfActief, "MEMDBZS_PDOZKCT_VRGNNEGCR");
            }
            else if (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
            {
                // Het is nog niet gebleken dat HIER de 1e Do-criterium gesteld wordt in positieve situatie.
                // Daarom is dat hier NU foutief, maar dat kan later (bij doorwerkende propagaties).
                DorviNo.DhDbLog.LogAssert(false, "MEMDBZS_PDOZKCT_NCADOCRT");
            }

            // Shared scratch list; it is emptied before marking so that its count afterwards
            // reflects this criterium only.
            AlgObjectMarkeerLijstREUSE.WisLijst();

            // With null DoIds nothing is marked, which leads to the empty-marking branches below.
            // ZoekPartStr is passed by ref, so any text the marking sets ends up in the history
            // line.
            if (DoCriterium.DoIds != null)
            {
                MarkeerDosEnBoomNazaten(DotKlaBasRec, CritBlijfActief, DoCriterium.DoIds, PartStr, ref ZoekPartStr);
            }

            // Added even when nothing was marked.
            OpdrachtHistorieVoorZoekDump.Add("ZoekOpDoCriterium: " + ZoekPartStr);

            // Before-snapshot for the trace and the consistency-check label, since the switch may
            // change the status.
            var BotStatusVoor = MemDbBotZoekSessie.BotZoekStatus;
            int MainEboAantVoor = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int BronEboAantVoor = MemDbBotZoekSessie.BronZkEboRecList.Count;
            // True when marking added nothing; every case below branches on this.
            bool OfTevorenGeenAlgObjectPositiefGemarkeerd = AlgObjectMarkeerLijstREUSE.Lijst.Count == 0;

            switch (MemDbBotZoekSessie.BotZoekStatus)
            {
                // A Virgin BOT starts with no Ebos. Marked objects are turned into Ebos only when
                // the BOT record reports AlleDeelobjectTypenDoorDoirsGebruikt; otherwise the BOT
                // becomes Leeg straight away.
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin:
                    {
                        DorviNo.DhDbLog.LogAssert(MemDbBotZoekSessie.MainZkEboRecList.Count == 0, "MEMDBZS_PDOZKCT_VRG0EBOS");
                        DorviNo.DhDbLog.LogAssert((ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin) ||
                                        (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria), "MEMDBZS_PDOZKCT_ZSSTTSVRG");

                        if (MemDbBotZoekSessie.BotRec.AlleDeelobjectTypenDoorDoirsGebruikt)
                        {
                            if (!OfTevorenGeenAlgObjectPositiefGemarkeerd)
                            {
                                // VirginZkBoLijstREUSE is a second scratch list, cleared before
                                // processing and unmarked and cleared right after, so it holds
                                // entries of this pass only. The processing covers the whole
                                // marking list, index 0 through Count - 1.
                                VirginZkBoLijstREUSE.WisLijst();
                                var KlasseRec = MemDbpManager.KlasseSet.Verzameling[(int)DotKlaBasRec.KlasseEnum];
                                VerwerkEboCriteriumDosPositiefVoorVirgin(MemDbBotZoekSessie, KlasseRec, AlgObjectMarkeerLijstREUSE.Lijst,
                                    0, AlgObjectMarkeerLijstREUSE.Lijst.Count - 1, null);

                                OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, false, false, this);

                                // A BOT that gained Ebos is appended to ActieveBotRow at index
                                // AantActieveBot, and its count is added to TotaalAantalEbos. A
                                // BOT with none stays out of the active row.
                                if (MemDbBotZoekSessie.MainZkEboRecList.Count != 0)
                                {
                                    TotaalAantalEbos += MemDbBotZoekSessie.MainZkEboRecList.Count;
                                    ActieveBotRow[AantActieveBot] = MemDbBotZoekSessie;
                                    AantActieveBot += 1;
                                }
                            }

                            // Set whether or not anything was marked, so a later Do-criterium on
                            // this BOT takes the VirginMetCriteria branch.
                            MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria;
                        }
                        else
                        {
                            MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                        }
                    }
                    break;
                // The status is left as VirginMetCriteria in every branch of this case.
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
                    {
                        DorviNo.DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria, "MEMDBZS_PDOZKCT_ZSSTTSVMC");

                        // Nothing marked: a positive criterium removes all Ebos, with the total
                        // dropping by the old count before MaakLeeg. A negative one changes
                        // nothing.
                        if (OfTevorenGeenAlgObjectPositiefGemarkeerd)
                        {
                            if (MemDbBotZoekSessie.MainZkEboRecList.Count != 0)
                            {
                                if (CritBlijfActief)
                                {
                                    // Verwijder alle Ebos
                                    TotaalAantalEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count;
                                    MemDbBotZoekSessie.MaakLeeg();
                                }
                                /* ELSE: disable Do-criterium in negatieve situatie: niets doen
                                 */
                            }
                            // ELSE: Bot is al leeg, dan is er niks te doen
                        }
                        else if (MemDbBotZoekSessie.MainZkEboRecList.Count != 0)
                        {
                            // Subtract the old count, process, then add the new count, so the
                            // total follows whatever the processing leaves. E.g. 5 Ebos reduced to
                            // 2 lowers TotaalAantalEbos by 3.
                            TotaalAantalEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count;

                            // The discriminator pairs the criterium sign with the class's
                            // DotInBotItemIdVolgNr.
                            DhDbEboDoDiscriminatorRec EboDeelobjectType = new DhDbEboDoDiscriminatorRec(CritBlijfActief, DotKlaBasRec.DotInBotItemIdVolgNr);

                            VerwerkEboCriteriumVoorVirginMetCriteria(MemDbBotZoekSessie, EboDeelobjectType);

                            TotaalAantalEbos += MemDbBotZoekSessie.MainZkEboRecList.Count;
                        }
                        // ELSE: Bot is al leeg, dan is er niks te doen
                    };
                    break;
                // Both branches end in CriteriaActief. With nothing marked, a positive criterium
                // makes the Ebos kandidaat and a negative one makes them bron.
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
                    {
                        DorviNo.DhDbLog.LogAssert(MemDbBotZoekSessie.MainZkEboRecList.Count != 0, "MEMDBZS_PDOZKCT_PRP0EBOS");
                        DorviNo.DhDbLog.LogAssert((ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd) ||
                               (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief), "MEMDBZS_PDOZKCT_ZSSTTSGP");

                        if (OfTevorenGeenAlgObjectPositiefGemarkeerd)
                        {
                            // Een Gepropageerde BOT kan leeg-gemaakt en bron-gemaakt worden, als de MainEbos die overblijven na
                            // opschonen via de negatief-propagatie  allemaal tegelijk kandidaat zijn.
                            if (CritBlijfActief)
                            {
                                MaakEbosInBotKandidaat(false, MemDbBotZoekSessie);
                            }
                            else
                            {
                                MaakEbosInBotBron(MemDbBotZoekSessie);
                            }
                        }
                        else
                        {
                            // Only the non-bron total is adjusted here: subtract Main minus Bron
                            // before, add it after. E.g. Main 8 and Bron 3 removes 5. After
                            // processing, Main 6 and Bron 4 adds 2, a net change of -3.
                            // TotaalAantalEbos is not changed in this case.
                            TotaalAantalNietBronEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;

                            var EboDeelobjectType = new DhDbEboDoDiscriminatorRec(CritBlijfActief, DotKlaBasRec.DotInBotItemIdVolgNr);

                            VerwerkEboCriteriumNaPropagatie(MemDbBotZoekSessie, EboDeelobjectType);

                            TotaalAantalNietBronEbos += MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                        }
                        MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;
                    } ;
                    break;
                // The status stays CriteriaActief. Both branches need a non-empty Bron list. With
                // nothing marked, only a positive criterium acts, calling MaakEbosInBotKandidaat
                // with true.
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
                    {
                        DorviNo.DhDbLog.LogAssert(MemDbBotZoekSessie.MainZkEboRecList.Count != 0, "MEMDBZS_PDOZKCT_CA0EBOS");
                        DorviNo.DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief, "MEMDBZS_PDOZKCT_ZSSTTSCAC");

                        if (OfTevorenGeenAlgObjectPositiefGemarkeerd)
                        {
                            // Een CriteriaActieve BOT kan leeg-gemaakt worden, als de MainEbos die overblijven na
                            // opschonen via de negatief-propagatie allemaal tegelijk kandidaat waren in de
                            // vorige Do-criteria-stap.
                            if (CritBlijfActief && MemDbBotZoekSessie.BronZkEboRecList.Count != 0)
                            {
                                MaakEbosInBotKandidaat(true, MemDbBotZoekSessie);
                            }
                        }
                        else if (MemDbBotZoekSessie.BronZkEboRecList.Count != 0)
                        {
                            // The same subtract-process-add bookkeeping on
                            // TotaalAantalNietBronEbos as in Gepropageerd. The first argument is
                            // true here and false in the negative method.
                            TotaalAantalNietBronEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;

                            var EboDeelobjectType = new DhDbEboDoDiscriminatorRec(CritBlijfActief, DotKlaBasRec.DotInBotItemIdVolgNr);

                            VerwerkEboCriteriumVoorPosNegCriteriaActief(true, MemDbBotZoekSessie, EboDeelobjectType);

                            TotaalAantalNietBronEbos += MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                        }
                    } ;
                    break;
                // Leeg returned earlier, so this catches NegatiefCriteriaActief and any other
                // status.
                default:
                    DorviNo.DhDbLog.LogAssert(false, "MEMDBZS_PDOZKCT_BOTSTATUS");
                    break;
            }

            // Runs after the switch, so the processing above still sees the marks. The list is
            // unmarked with flag 1u and cleared, ready for the next criterium.
            if (!OfTevorenGeenAlgObjectPositiefGemarkeerd)
            {
                OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, 1u);
            }

            // After-counts for the deltas; e.g. Main 8-->6 logs Delta=-2.
            int MainEboAantNa = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int BronEboAantNa = MemDbBotZoekSessie.BronZkEboRecList.Count;
            int MainEboAantNaMinVoor = MainEboAantNa - MainEboAantVoor;
            int BronEboAantNaMinVoor = BronEboAantNa - BronEboAantVoor;


            DorviNo.DhDbLog.LogTrace("MEMDBZS_PDOZKCT_EBOSTATS", DorviNo.DhDbLogSeverity.Trace,
                  "DoCriterium: BOT " + XcBotKlaEnum +
                  " #EBO: " + MainEboAantVoor + "-->" + MainEboAantNa + " (Delta=" + MainEboAantNaMinVoor + ")" +
                  " #BronEBO: " + BronEboAantVoor + "-->" + BronEboAantNa + " (Delta=" + BronEboAantNaMinVoor + ")" + PartStr);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_DO_ZOEK_CRITERIUM)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na DO-criterium op BotStat=" + BotStatusVoor, PartStr);
            }
        }
        /// <summary>
        /// Applies a negative Do-criterium. Only Gepropageerd and NegatiefCriteriaActief BOTs are
        /// processed, and any other non-Leeg status asserts. Dos are marked with the sign false,
        /// while the discriminator records below are built with true.
        /// </summary>
        internal void PasNegatiefDoZoekCriteriumToe(DhDbKlasseBasisRec DotKlaBasRec, DhDbZoekApi.DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht NegDoCriterium, int DbPartitieIndex, string ZoekPartStr)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);
            var XcBotKlaEnum = DotKlaBasRec.BotKlasseBasisRec.KlasseEnum;
            DhDbMemDbpZoekSessieBot MemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)XcBotKlaEnum - 1];

            if (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_PNDOZKCT_BOTLEEG", DorviNo.DhDbLogSeverity.Trace,
                "BOT " + XcBotKlaEnum + " is al leeg" + PartStr);
                return;
            }
            else if ((MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin) ||
                     (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria) ||
                     (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief))
            {
                // The assert does not return, so control goes on into the switch, whose default
                // asserts again for these statuses.
                DorviNo.DhDbLog.LogAssert(false, "MEMDBZS_PNDOZKCT_BOTSTATUS1");
            }

            // The session status must equal the BOT's, unless the session is already
            // NegatiefCriteriaActief.
            DorviNo.DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == MemDbBotZoekSessie.BotZoekStatus ||
                        ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief,
                        "MEMDBZS_PNDOZKCT_ZSBTSTTS");
            DorviNo.DhDbLog.LogAssert(MemDbBotZoekSessie.MainZkEboRecList.Count != 0, "MEMDBZS_PNDOZKCT_NOEBOS");

            AlgObjectMarkeerLijstREUSE.WisLijst();

            if (NegDoCriterium.DoIds != null)
            {
                // false is the criterium sign passed to the marking.
                MarkeerDosEnBoomNazaten(DotKlaBasRec, false, NegDoCriterium.DoIds, PartStr, ref ZoekPartStr);
            }

            OpdrachtHistorieVoorZoekDump.Add("ZoekOpNegDoCriterium: " + ZoekPartStr);

            var BotStatusVoor = MemDbBotZoekSessie.BotZoekStatus;
            int MainEboAantVoor = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int BronEboAantVoor = MemDbBotZoekSessie.BronZkEboRecList.Count;
            bool OfTevorenGeenAlgObjectPositiefGemarkeerd = AlgObjectMarkeerLijstREUSE.Lijst.Count == 0;

            switch (MemDbBotZoekSessie.BotZoekStatus)
            {
                // Both branches end in NegatiefCriteriaActief; with nothing marked, the Ebos are
                // made kandidaat.
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
                    {
                        if (OfTevorenGeenAlgObjectPositiefGemarkeerd)
                        {
                            // Een Gepropageerde BOT kan leeg-gemaakt en bron-gemaakt worden, als de MainEbos die overblijven na
                            // opschonen via de negatief-propagatie allemaal tegelijk kandidaat zijn.
                            MaakEbosInBotKandidaat(false, MemDbBotZoekSessie);
                        }
                        else
                        {
                            // The non-bron total is adjusted by subtract-process-add around the
                            // processing call, as in the positive method.
                            TotaalAantalNietBronEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;

                            var EboDeelobjectType = new DhDbEboDoDiscriminatorRec(true, DotKlaBasRec.DotInBotItemIdVolgNr);

                            VerwerkEboCriteriumNaPropagatie(MemDbBotZoekSessie, EboDeelobjectType);

                            TotaalAantalNietBronEbos += MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                        }
                        MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief;
                    }
                    break;
                case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
                    {
                        // Acts only when something is marked and the BOT still has non-bron Ebos.
                        // With Main 4 and Bron 4 the call is skipped.
                        if (!OfTevorenGeenAlgObjectPositiefGemarkeerd && (MemDbBotZoekSessie.BronZkEboRecList.Count != MemDbBotZoekSessie.MainZkEboRecList.Count))
                        {
                            TotaalAantalNietBronEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;

                            var EboDeelobjectType = new DhDbEboDoDiscriminatorRec(true, DotKlaBasRec.DotInBotItemIdVolgNr);

                            // false here is the counterpart of the true passed to the same call in
                            // PasDoZoekCriteriumToe.
                            VerwerkEboCriteriumVoorPosNegCriteriaActief(false, MemDbBotZoekSessie, EboDeelobjectType);

                            TotaalAantalNietBronEbos += MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                        }
                        /* ELSE: Nothing to do */
                    }
                    break;
                default:
                    DorviNo.DhDbLog.LogAssert(false, "MEMDBZS_PNDOZKCT_BOTSTATUS2");
                    break;
            }

            // Unmarks with 1u after processing, as for positive Do-criteria.
            if (!OfTevorenGeenAlgObjectPositiefGemarkeerd)
            {
                OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, 1u);
            }


            int MainEboAantNa = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int BronEboAantNa = MemDbBotZoekSessie.BronZkEboRecList.Count;
            int MainEboAantNaMinVoor = MainEboAantNa - MainEboAantVoor;
            int BronEboAantNaMinVoor = BronEboAantNa - BronEboAantVoor;


            DorviNo.DhDbLog.LogTrace("MEMDBZS_PNDOZKCT_EBOSTATS", DorviNo.DhDbLogSeverity.Trace,
                  "NegDoCriterium: BOT " + XcBotKlaEnum +
                  " #EBO: " + MainEboAantVoor + "-->" + MainEboAantNa + " (Delta=" + MainEboAantNaMinVoor + ")" +
                  " #BronEBO: " + BronEboAantVoor + "-->" + BronEboAantNa + " (Delta=" + BronEboAantNaMinVoor + ")" + PartStr);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_NEG_DO_ZOEK_CRITERIUM)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na neg-DO-criterium op BotStat=" + BotStatusVoor, PartStr);
            }
        }

        /// <summary>
        /// Handles a negative Do-criterium in one combined path for any status past the Leeg check.
        /// The BOT's Ebos are taken out of both totals and processed. They are then either added
        /// back, or, when none remain, the BOT becomes Leeg and leaves ActieveBotRow. The trace
        /// also logs the session-wide TotaalAantalEbos.
        /// </summary>
        internal void PasNegatiefDoZoekCriteriumToe_OLD(DhDbKlasseBasisRec DotKlaBasRec, DhDbZoekApi.DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht NegDoCriterium, int DbPartitieIndex, string ZoekPartStr)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);
            var XcBotKlaEnum = DotKlaBasRec.BotKlasseBasisRec.KlasseEnum;
            DhDbMemDbpZoekSessieBot MemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)XcBotKlaEnum - 1];

            if (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_PNDOZKCTO_BOTLEEG", DorviNo.DhDbLogSeverity.Trace,
                             "BOT " + XcBotKlaEnum + " is al leeg" + PartStr);
                return;
            }
            else if ((MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin) ||
                     (MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria))
            {
                DorviNo.DhDbLog.LogAssert(false, "MEMDBZS_PNDOZKCTO_BOTSTATUS");
            }

            // Wider than the assert in PasNegatiefDoZoekCriteriumToe: a Gepropageerd BOT is also
            // allowed under a CriteriaActief session.
            DorviNo.DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == MemDbBotZoekSessie.BotZoekStatus ||
                        ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief ||
                        (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief &&
                        MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd),
                        "MEMDBZS_PNDOZKCTO_ZSBTSTTS");

            // Session-wide total before the change, logged next to the per-BOT counts.
            int TotAantryggerEbosVoor = TotaalAantalEbos;
            int MainEboAantVoor = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int BronEboAantVoor = MemDbBotZoekSessie.BronZkEboRecList.Count;

            DorviNo.DhDbLog.LogAssert(MainEboAantVoor != 0, "MEMDBZS_PNDOZKCTO_NOEBOS");

            AlgObjectMarkeerLijstREUSE.WisLijst();

            if (NegDoCriterium.DoIds != null)
            {
                MarkeerDosEnBoomNazaten(DotKlaBasRec, false , NegDoCriterium.DoIds, PartStr, ref ZoekPartStr);
            }

            OpdrachtHistorieVoorZoekDump.Add("ZoekOpNegDoCriterium: " + ZoekPartStr);

            var BotStatusVoor = MemDbBotZoekSessie.BotZoekStatus;
            bool OfTevorenGeenAlgObjectPositiefGemarkeerd = AlgObjectMarkeerLijstREUSE.Lijst.Count == 0;

            // Skipped only when nothing is marked and the BOT is already NegatiefCriteriaActief.
            if (!OfTevorenGeenAlgObjectPositiefGemarkeerd ||
                MemDbBotZoekSessie.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
            {
                // With nothing marked the discriminator is null; otherwise it carries false and
                // the class's DotInBotItemIdVolgNr.
                DhDbEboDoDiscriminatorRec EboDeelobjectType = OfTevorenGeenAlgObjectPositiefGemarkeerd
                    ? null : new DhDbEboDoDiscriminatorRec(false, DotKlaBasRec.DotInBotItemIdVolgNr);

                // Both totals drop by this BOT's share first and are added back only if Ebos
                // remain. E.g. Main 6 and Bron 2: TotaalAantalEbos drops by 6, the non-bron total
                // by 4.
                TotaalAantalNietBronEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                TotaalAantalEbos -= MemDbBotZoekSessie.MainZkEboRecList.Count;

                bool OfBotWasGepropageerd = MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

                // True only for an unmarked call on a CriteriaActief BOT.
                bool OfCriteriaActiefGeenVerandering = OfTevorenGeenAlgObjectPositiefGemarkeerd &&
                    MemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;

                VerwerkNegDoEboCriteriumNaPropagatieMetEvtCriteria_OLD(OfCriteriaActiefGeenVerandering,
                    OfBotWasGepropageerd, MemDbBotZoekSessie, EboDeelobjectType);

                // An emptied BOT keeps its share subtracted, becomes Leeg and is removed from
                // ActieveBotRow. Otherwise the new counts are added back and the status becomes
                // NegatiefCriteriaActief.
                if (MemDbBotZoekSessie.MainZkEboRecList.Count == 0)
                {
                    MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                    VerwijderBotUitActieveBotRow_OLD(MemDbBotZoekSessie);
                }
                else
                {
                    TotaalAantalNietBronEbos += MemDbBotZoekSessie.MainZkEboRecList.Count - MemDbBotZoekSessie.BronZkEboRecList.Count;
                    TotaalAantalEbos += MemDbBotZoekSessie.MainZkEboRecList.Count;
                    MemDbBotZoekSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief;
                }
            }
            // ELSE: nothing to do

            if (!OfTevorenGeenAlgObjectPositiefGemarkeerd)
            {
                // Unmarks with 1u only when marking added something.
                OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, 1u);
            }

            int MainEboAantNa = MemDbBotZoekSessie.MainZkEboRecList.Count;
            int MainEboAantNaMinVoor = MainEboAantNa - MainEboAantVoor;
            int TotAantryggerEbosNa = TotaalAantalEbos;
            int BronEboAantNa = MemDbBotZoekSessie.BronZkEboRecList.Count;
            int BronEboAantNaMinVoor = BronEboAantNa - BronEboAantVoor;


            DorviNo.DhDbLog.LogTrace("MEMDBZS_PNDOZKCTO_EBOSTATS", DorviNo.DhDbLogSeverity.Trace,
                  "NegDoCriterium: BOT " + XcBotKlaEnum +
                  " #EBO: " + MainEboAantVoor + "-->" + MainEboAantNa + " (Delta=" + MainEboAantNaMinVoor + ") " +
                  "totaal#EBO:" + TotAantryggerEbosVoor + "-->" + TotAantryggerEbosNa +
                  " #BronEBO: " + BronEboAantVoor + "-->" + BronEboAantNa + " (Delta=" + BronEboAantNaMinVoor + ")" + PartStr);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_NEG_DO_ZOEK_CRITERIUM)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na neg-DO-criterium op BotStat=" + BotStatusVoor, PartStr);
            }
        }

        /// <summary>
        /// Removes one BOT from the first AantActieveBot slots of ActieveBotRow by moving the last
        /// active entry into its place, so order is not kept. E.g. with 4 active and the BOT at
        /// index 1: slot 1 gets slot 3's entry, slot 3 becomes null, and the count becomes 3. Only
        /// the first match is removed; not finding it asserts.
        /// </summary>
        private void VerwijderBotUitActieveBotRow_OLD(DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
        {
            bool ActieveBotGevonden = false;

            for (int i = 0; i < AantActieveBot; i++)
            {
                // The casts to object force a reference comparison, even if the type overloads ==.
                if ((object)ActieveBotRow[i] == (object)MemDbZoekSessieBot)
                {
                    ActieveBotGevonden = true;
                    AantActieveBot -= 1;
                    ActieveBotRow[i] = ActieveBotRow[AantActieveBot];
                    ActieveBotRow[AantActieveBot] = null;
                    break;
                }
            }
            DorviNo.DhDbLog.LogAssert(ActieveBotGevonden, "MEMDBZS_VWBTUABR_BOTNTFND");
        }

        /// <summary>
        /// Applies a range criterium limited to the given SoortDoIds, passing the search item, the
        /// range rule and the MatchAlsSubString option to the Sub method. Afterwards the evaluation
        /// dictionary, kladblok slot 7 and the marking list (flag 8u) are cleared, regardless of
        /// whether anything was marked.
        /// </summary>
        internal void PasBereikCriteriumMetSoortDosToe(DhDbKlasseBasisRec KlaBasRec, DhDbZoekApi.DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht BereikCriterium, LorsaLin.DhBereikRegel NewBereikCriterium, Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHashREUSE, int DbPartitieIndex, string ZoekPartStr)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);
            AlgObjectMarkeerLijstREUSE.WisLijst();

            PasBereikCriteriumMetSoortDosToeSub(KlaBasRec, BereikCriterium.ZoekEigItemId, BereikCriterium.SoortDoIds, NewBereikCriterium,
                          BereikCriterium.MatchAlsSubString, Ao2EvalInfoDHashREUSE, PartStr, ref ZoekPartStr);

            // Cleared at the end, so entries from this criterium are not seen by a later user of
            // the same dictionary.
            Ao2EvalInfoDHashREUSE.Clear(); // basis objecten evalueren slechts eenmalig

            EboHandlingReuseKladblokRow[7].Clear();
            // The marking list is unmarked with flag 8u, whereas Do-criteria use 1u.
            OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, 8u);

            OpdrachtHistorieVoorZoekDump.Add("ZoekOpBereikCriterium: " + ZoekPartStr);
        }

        /// <summary>
        /// Builds the search result for all BOTs or only for the listed BotKlasseEnums. Listed BOTs
        /// that have Ebos are marked with 1 and, with !DoeAlleBots telling GeefZoekResultaatIntern
        /// that a selection applies, are unmarked with OnmarkeerBots(1) afterwards. If no listed
        /// BOT has Ebos, an empty result is produced directly.
        /// </summary>
        internal DhDbDatabaseZoekResultaat GeefZoekResultaat(int DbPartitieIndex, DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht GeefZoekResultaatZoekDeelOpdracht, bool DoeAlleBots)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_ZOEKRESULTAAT)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "voor geven zoekresultaat", PartStr);
            }

            bool LeverLeegZrAanOp = false;
            bool OfGeselecteerdeBotsAanwezig = false;

            if (!DoeAlleBots)
            {
                for (int i = 0; i < GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums.Count; i++)
                {
                    var BotKlasEnum = GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums[i];
                    DhDbMemDbpZoekSessieBot XcMemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)BotKlasEnum - 1];

                    // BOTs without main Ebos are skipped, so they neither count as present nor get
                    // marked.
                    if (XcMemDbBotZoekSessie.MainZkEboRecList.Count != 0)
                    {
                        XcMemDbBotZoekSessie.Markeer(1);
                        OfGeselecteerdeBotsAanwezig = true;
                    }
                }

                if (!OfGeselecteerdeBotsAanwezig)
                {
                    DorviNo.DhDbLog.LogTrace("MEMDBZS_GFZKRS_BOTSLEEG", DorviNo.DhDbLogSeverity.Trace,
                        "Geen BOTs met vulling geselecteerd, dus leeg resultaat voor alle BOTs" + PartStr);
                    LeverLeegZrAanOp = true;
                }
            }

            DhDbDatabaseZoekResultaat DbZoekRes;
            if (LeverLeegZrAanOp)
            {
                // The empty result still honours the MetOuderDos and MetZoekbareItems options.
                DbZoekRes = LeverLeegZoekResultaatOp(GeefZoekResultaatZoekDeelOpdracht.MetOuderDos, GeefZoekResultaatZoekDeelOpdracht.MetZoekbareItems);
            }
            else
            {
                DbZoekRes = GeefZoekResultaatIntern(DbPartitieIndex, !DoeAlleBots,
                    false, GeefZoekResultaatZoekDeelOpdracht.MetOuderDos, GeefZoekResultaatZoekDeelOpdracht.MetZoekbareItems, PartStr);
            }

            // Unmarking runs only if marking happened; with DoeAlleBots nothing is marked and this
            // flag stays false.
            if (OfGeselecteerdeBotsAanwezig)
            {
                OnmarkeerBots(1);
            }

            return DbZoekRes;
        }

        /// <summary>
        /// Returns Do-info for one BOT, or the shared LeegDatabaseDoInfo when the BOT has no main
        /// Ebos.
        /// </summary>
        internal DhDbDatabaseDoInfo GeefDoInfo(DhDbZoekApi.DhDbGeefDoInfoZoekDeelOpdracht GeefDoInfoZoekDeelOpdracht, DorviNo.DhDbKlasseEnum BotKlasEnum, int DbPartitieIndex)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_ZOEKRESULTAAT)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "voor geven do-info", PartStr);
            }

            DhDbMemDbpZoekSessieBot XcMemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)BotKlasEnum - 1];

            bool OfBotLeegIs = XcMemDbBotZoekSessie.MainZkEboRecList.Count == 0;

            DhDbDatabaseDoInfo DbDoInfo;

            bool OfBotStatusLeegIsOfVirgin = XcMemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg ||
                                             XcMemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin;

            // Ties list count to status: an empty main list is expected exactly when the status is
            // Leeg or Virgin.
            DorviNo.DhDbLog.LogAssert(OfBotLeegIs == OfBotStatusLeegIsOfVirgin, "MEMDBZS_GFDOINFO_LEEGINFO");

            if (OfBotLeegIs)
            {
                DbDoInfo = DhDbDatabaseDoInfo.LeegDatabaseDoInfo;
            }
            else
            {
                DbDoInfo = GeefDoInfoIntern(DbPartitieIndex, BotKlasEnum, GeefDoInfoZoekDeelOpdracht, PartStr);
            }

            return DbDoInfo;
        }

        /// <summary>
        /// Returns property info for an item class: Deelobject classes are looked up through their
        /// BOT class, other classes through their own enum. An empty BOT gives the shared
        /// LeegDatabaseEigenschapInfo. Otherwise GeefEigenschapInfoIntern fills a new instance,
        /// after which the evaluation dictionary, kladblok slot 3 and the marking list (flag 16u)
        /// are cleared.
        /// </summary>
        internal DhDbDatabaseEigenschapInfo GeefEigenschapInfo(DhDbKlasseBasisRec EigItemKlaBasRec, DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht GeefEigenschapInfoZoekDeelOpdracht, Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHashREUSE, int DbPartitieIndex)
        {
            string PartStr = MaakDbpStr(DbPartitieIndex);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_ZOEKRESULTAAT)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "voor geven eig-info", PartStr);
            }

            DorviNo.DhDbKlasseEnum BotKlasEnum;
            if (EigItemKlaBasRec.KlasseType == DorviNo.DhDbKlasseType.Deelobject)
            {
                BotKlasEnum = EigItemKlaBasRec.BotKlasseBasisRec.KlasseEnum;
            }
            else // dus ieder ander ding is KlasseType = DorviNo.DhDbKlasseType.Deelobject
            {
                BotKlasEnum = EigItemKlaBasRec.KlasseEnum;
            }

            DhDbMemDbpZoekSessieBot XcMemDbBotZoekSessie = MemDbpZoekSessieBotRow[(int)BotKlasEnum - 1];

            bool OfBotLeegIs = XcMemDbBotZoekSessie.MainZkEboRecList.Count == 0;

            DhDbDatabaseEigenschapInfo DbEigInfo;

            bool OfBotStatusLeegIsOfVirgin = XcMemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg ||
                                             XcMemDbBotZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin;

            DorviNo.DhDbLog.LogAssert(OfBotLeegIs == OfBotStatusLeegIsOfVirgin, "MEMDBZS_GFEIGINFO_LEEGINFO");

            if (OfBotLeegIs)
            {
                // The trace line records which BOT class was empty.
                DbEigInfo = DhDbDatabaseEigenschapInfo.LeegDatabaseEigenschapInfo;
                DorviNo.DhDbLog.LogTrace("MEMDBZS_GFEIGINFO_BOTLEEG", DorviNo.DhDbLogSeverity.Trace, "BOT is leeg: " + BotKlasEnum + PartStr);
            }
            else
            {
                // Cleared before the internal call and unmarked with 16u after it, so the marking
                // list brackets GeefEigenschapInfoIntern.
                AlgObjectMarkeerLijstREUSE.WisLijst();

                DbEigInfo = new DhDbDatabaseEigenschapInfo();

                GeefEigenschapInfoIntern(XcMemDbBotZoekSessie, EigItemKlaBasRec, BotKlasEnum, GeefEigenschapInfoZoekDeelOpdracht, DbEigInfo, Ao2EvalInfoDHashREUSE, PartStr);
                Ao2EvalInfoDHashREUSE.Clear();
                EboHandlingReuseKladblokRow[3].Clear();
                OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, 16u);
            }

            return DbEigInfo;
        }
    }
}
