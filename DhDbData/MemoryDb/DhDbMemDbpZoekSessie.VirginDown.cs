/*
 * Drives the downward virgin propagation of a memory-database search, along with the bookkeeping
 * around it. PropageerVirginDN seeds a work list with the EBO records of the active Bots. For each
 * listed EBO it walks the opbouw item relations (OIRs), evaluates their opbouw relations (ORs),
 * and appends the EBOs found below through Kfbo, Fbo or plain Bo targets to that same work list.
 * The passes share static reuse lists, scratch pads in EboHandlingReuseKladblokRow and mark bits
 * on objects and items, guarded by MemDbpManager counters raised at a pass's start and lowered at
 * its end. MaakAllesSchoonNaExceptionInCurrentMemDbZoekSessieEnStaticVars reads those counters to
 * restore all shared state after an exception. Further helpers log hot/cold statistics, set and
 * clear hot marks, and build empty search results.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using DhDbData.Kluis2;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        /// <summary>
        /// Builds one string with a "Type=#count|" entry for each hot/cold type except U, then logs
        /// it together with the total. N0 formatting adds the current culture's group separators,
        /// so under an English culture a count of 1200 appears as "#1,200".
        /// </summary>
        private static void PrintHotColdStatistiek(int[] HotColdTellers, int TotaalAantEbos)
        {
            //Functie:
            //Log de statistieken die door HotCold Statistieken zijn verzameld.
            DhDbLog.LogAssert(HotColdTellers[(byte) DhDbZkEboRec.eDhDbHotColdType.U] == 0,
                "MEMDBZS_PRHTCLDSTT_HTCLDTPNVT");
            string TeLoggenStats = "|";

            for (int i = 0; i < HotColdTellers.Length; i++)
            {
                // Each array index is read as an enum value through a byte cast, so the counter
                // array is laid out by enum value; an index of 256 or more would wrap back to low
                // values.
                DhDbZkEboRec.eDhDbHotColdType HotColdType = (DhDbZkEboRec.eDhDbHotColdType) ((byte) i);
                if (HotColdType != DhDbZkEboRec.eDhDbHotColdType.U)
                {
                    TeLoggenStats = TeLoggenStats + HotColdType + "=#" + HotColdTellers[i].ToString("N0") + "|";
                }
            }

            DhDbLog.LogTrace("MEMDBZS_PRHTCLDSTT_HTCLDSTATS", DhDbLogSeverity.DhDbErFatsoenlijkGewerktInfoNetwerkCom,
                "HotCold statistiek #EBOs/type: " + TeLoggenStats + " Total=#" + TotaalAantEbos.ToString("N0"));
        }

        /// <summary>
        /// For each EBO, counts its hot/cold type in HotColdTellers, which is indexed by the enum's
        /// byte value and so needs a slot for every type value. When asked, it also stores the type
        /// per EBO index and collects the hot Bos and their Bot classes for the dump files.
        /// HotBoSet is a HashSet, so a Bo with several hot EBOs is stored once. HotBotSet is passed
        /// by ref so that SetBot's change reaches the caller's variable.
        /// </summary>
        private static
            void BepaalHotColdZaken(List<DhDbZkEboRec> EboList, Dictionary<Guid, int> EboNrHash, bool ToonRelatiesBijEbosKort,
                bool MaakOokKnoopEnTakFilesBijZoekDump, DhDbZkEboRec.eDhDbHotColdType[] HotColdTypeVanEboNr,
                HashSet<Guid> HotBoSet, ref sDhDbBotVerzameling HotBotSet, int[] HotColdTellers)
        {
            for (int E = 0; E < EboList.Count; E++)
            {
                DhDbZkEboRec Ebo = EboList[E];

                DhDbZkEboRec.eDhDbHotColdType HCTypeVanEbo = Ebo.GeefHotColdType(true);
                HotColdTellers[(byte) HCTypeVanEbo]++;

                if (ToonRelatiesBijEbosKort)
                {
                    // The Dictionary indexer throws KeyNotFoundException when an Id is missing, so
                    // with ToonRelatiesBijEbosKort set, EboNrHash must hold every EBO in EboList.
                    int EboIdx = EboNrHash[Ebo.Id];
                    HotColdTypeVanEboNr[EboIdx] = HCTypeVanEbo;
                }

                if (MaakOokKnoopEnTakFilesBijZoekDump)
                {
                    // Only hot EBOs add to the Bo and Bot sets; other EBOs are counted above and
                    // otherwise ignored here.
                    if (Ebo.IsHot)
                    {
                        //+++++++++++++++++++++++
                        //Voeg Bo en Bot toe
                        //+++++++++++++++++++++++
                        HotBoSet.Add(Ebo.ZkBoRec.BoRec.Id);
                        {
                            DhDbKlasseRec BotRec = Ebo.ZkBoRec.BoRec.GeefBot(true);
                            HotBotSet.SetBot(BotRec.KlasseBasisRec.KlasseEnum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each EBO in the up list the up mark and each EBO in the down list the down mark.
        /// With a non-empty up list the two marks differ: 0x4000 for up and 0x8000 for down. When
        /// the up list is empty, both marks become 0xC000, which is 0x4000 | 0x8000, so every down
        /// EBO then carries both bits. OnmarkeerEbosMbtHotMarks clears 0xC000, which removes either
        /// form.
        /// </summary>
        private static void MarkeerRelevanteEbos(List<DhDbZkEboRec> HotEboUpList,
            List<DhDbZkEboRec> HotEboDownList)
        {
            ushort HotEboMarkUp;
            ushort HotEboMarkDown;
            if ((HotEboUpList.Count == 0) || (HotEboUpList.Count == 0))
            {
                HotEboMarkUp = 0xC000;
                HotEboMarkDown = 0xC000;
            }
            else
            {
                HotEboMarkUp = 0x4000;
                HotEboMarkDown = 0x8000;
            }

            //+++++++++++++++++++++++++++++++++++++++
            // Markeer cf teller HotEbosUp
            //+++++++++++++++++++++++++++++++++++++++
            for (int hEU = 0; hEU < HotEboUpList.Count; hEU++)
            {
                HotEboUpList[hEU].MarkeerVanuitHotEbosUp(HotEboMarkUp);
            }

            //+++++++++++++++++++++++++++++++++++++++
            // Markeer cf teller HotEbosDown
            //+++++++++++++++++++++++++++++++++++++++
            for (int hED = 0; hED < HotEboDownList.Count; hED++)
            {
                HotEboDownList[hED].MarkeerVanuitHotEbosDown(HotEboMarkDown);
            }
        }

        /// <summary>
        /// Clears both hot-mark bits (0xC000) on every EBO in the list, removing whatever
        /// MarkeerRelevanteEbos set; when ErZijnHotEbos is false, nothing is touched.
        /// </summary>
        private static void OnmarkeerEbosMbtHotMarks(bool ErZijnHotEbos, List<DhDbZkEboRec> EboList)
        {
            if (ErZijnHotEbos)
            {
                for (int E = 0; E < EboList.Count; E++)
                {
                    EboList[E].OnMarkeer(0xC000);
                }
            }
        }

        /// <summary>
        /// Builds a search result with empty Bo and Do result lists and twenty zero-valued Bot
        /// entries, all added from the single value BotZkRes; the capacity of 21 leaves one spare
        /// slot. OuderDos and ZoekbareItems are empty lists only when requested and null otherwise,
        /// so callers must null-check them. ZoekResultaatNetjesAfsluiten runs last, on the filled
        /// result.
        /// </summary>
        internal static DhDbDatabaseZoekResultaat LeverLeegZoekResultaatOp(bool MetOuderDos, bool MetZoekbareItems)
        {
            DhDbDatabaseZoekResultaat ZoekRes = new DhDbDatabaseZoekResultaat();
            int StartAantBotZoekRes = 20;
            ZoekRes.BotZoekRes = new List<DhDbZkBotZoekResultaat>(StartAantBotZoekRes + 1);
            ZoekRes.BoZoekRes = new List<DhDbZkBoZoekResultaat>(1);
            ZoekRes.DoZoekRes = new List<DhDbZkDoZoekResultaat>(1);
            if (MetOuderDos)
            {
                ZoekRes.OuderDos = new List<DhDbZkDoZoekResultaat>(1);
            }
            else
            {
                ZoekRes.OuderDos = null;
            }

            if (MetZoekbareItems)
            {
                ZoekRes.ZoekbareItems = new List<DhDbZkItemZoekResultaat>(1);
            }
            else
            {
                ZoekRes.ZoekbareItems = null;
            }

            DhDbZkBotZoekResultaat BotZkRes = new DhDbZkBotZoekResultaat(0, 0, 0);
            for (int i = 0; i < StartAantBotZoekRes; i++)
            {
                ZoekRes.BotZoekRes.Add(BotZkRes);
            }

            ZoekResultaatNetjesAfsluiten(ZoekRes);
            return ZoekRes;
        }

        /// <summary>
        /// A soort-Do set constructed with (0, 0) goes through
        /// SoortDoSetVoorEigItemResultaatNetjesAfsluiten before it is returned, matching the
        /// finishing step of LeverLeegZoekResultaatOp.
        /// </summary>
        internal static DhDbDatabaseSoortDoSet LeverLeegZoekResultaatOpVoorSoortDoSetVoorEigItem()
        {
            DhDbDatabaseSoortDoSet ZoekRes = new DhDbDatabaseSoortDoSet(0, 0);
            SoortDoSetVoorEigItemResultaatNetjesAfsluiten(ZoekRes);

            return ZoekRes;
        }

        internal static void ResetDynamischeTracelevels()
        {
        }


        /// <summary>
        /// Returns every static reuse structure to its start state after an exception, with or
        /// without a current session. For each group of marks there are two routes. With no session
        /// or a zero in-use counter, the per-list helpers unmark what the lists hold and then empty
        /// them. With a nonzero counter, a pass such as PropageerVirginDN raised it and never
        /// reached its decrement; in that case every object in the whole set is unmarked, the
        /// counter is reset to zero and the lists are simply emptied.
        /// </summary>
        internal static void MaakAllesSchoonNaExceptionInCurrentMemDbZoekSessieEnStaticVars(
            DhDbMemDbpZoekSessie CurMemDbZoekSessie)
        {
            // True when there is no session; each || test below checks this first, so
            // CurMemDbZoekSessie is never dereferenced when it is null, and the list-based cleanup
            // is taken.
            bool TeStartenKwakkelAfgeschaeldTraagOnMizIsPartLabaal =
                (CurMemDbZoekSessie == null);

            //#+++Preparatie van EboHandlingReuseKladblokRow+++
            //=======================================================
            for (int k = 0; k < EboHandlingReuseKladblokRow.Length; k++)
            {
                // Clears every scratch pad, including entries 1, 2 and 6, which the propagation
                // methods in this file fill.
                EboHandlingReuseKladblokRow[k].Clear();
            }

            //#+++Preparatie van OuderDoRootIndexRowREUSE+++
            //============================================================
            for (int i = 0; i < OuderDoRootIndexRowREUSE.Length; i++)
            {
                OuderDoRootIndexRowREUSE[i] = -1;
            }

            //#+++Preparatie van VirginZkBoLijstREUSE+++
            //========================================================

            //MARKERING AlgObjectSet:

            if (TeStartenKwakkelAfgeschaeldTraagOnMizIsPartLabaal ||
                (CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten == 0))
            {
                OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE);

                OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, false, false, null);
                OnMarkeerEnWisVirginZkDnXFBoLijstREUSE(VirginZkDnXFBoLijstREUSE);
                OnMarkeerEnWisAlgObjectLijstREUSE(BotZoekResultMarkedAoLijstREUSE);
            }
            else
            {
                // Sweeps the entire AlgObjectSet instead of the lists, so marks on objects that
                // were never added to a list are cleared as well.
                CurMemDbZoekSessie.MemDbpManager.AlgObjectSet.OnMarkeerAlleAlgObjecten();
                CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten = 0;

                // The lists are emptied without unmarking each entry, since the full sweep above
                // has already handled the marks.
                AlgObjectMarkeerLijstREUSE.WisLijst();

                VirginZkBoLijstREUSE.WisLijst();
                VirginZkDnXFBoLijstREUSE.WisLijst();
                BotZoekResultMarkedAoLijstREUSE.WisLijst();
            }

            //#+++Preparatie van VirginZkOirLijstREUSE+++
            //#+++Preparatie van BotZoekResultMarkedItemLijstREUSE+++
            //========================================================

            //MARKERING ITEM- en OPBOUWITEMRELATIES-SET:

            if (TeStartenKwakkelAfgeschaeldTraagOnMizIsPartLabaal ||
                (CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInItems == 0))
            {
                OnMarkeerAlsGetalEnWisItemLijstREUSE(BotZoekResultMarkedItemLijstREUSE);
            }
            else
            {
                CurMemDbZoekSessie.MemDbpManager.ItemSet.OnMarkeerAlleItems();
                CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInItems = 0;

                BotZoekResultMarkedItemLijstREUSE.WisLijst();
            }

            // Opbouw item relations follow the same two routes, keyed on their own counter,
            // AantalMarkeringenInGebruikInOirs.
            if (TeStartenKwakkelAfgeschaeldTraagOnMizIsPartLabaal ||
                (CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInOirs == 0))
            {
                OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE);
            }
            else
            {
                CurMemDbZoekSessie.MemDbpManager.OpbouwItemRelatieSet.OnMarkeerAlleOpbouwItemRelaties();
                CurMemDbZoekSessie.MemDbpManager.AantalMarkeringenInGebruikInOirs = 0;

                VirginZkOirLijstREUSE.WisLijst();
            }

            // Empties the propagation work list and the static EBO reuse lists, and puts the dummy
            // search Bo back to class Geen, so a later search starts without EBOs from the failed
            // one.
            PropagZkEboWorkList.Clear();
            DhDbZkBoRec.OpbouwZoekenDummyZkBoRec.KlasseEnum = DorviNo.DhDbKlasseEnum.Geen;
            DhDbZkEboRec.ZkEboKandidaatListREUSE.Clear();
            DhDbZkEboRec.ZkEboFamilieDownListREUSE.Clear();
            DhDbZkEboRec.ZkEboPassieveBronListREUSE.Clear();
            DhDbZkEboRec.OpbouwZoekenDummyZkEboRec.OnderFiatSet.Clear();

            DhDbMemDbpZoekLib.MaakAllesSchoonNaExceptionStatic();
        }

        /// <summary>
        /// Runs one downward virgin propagation over PropagZkEboWorkList. It can first refill the
        /// list from each active Bot's MainZkEboRecList and index the Bots' search Bos. It then
        /// propagates down from each listed EBO: in SingleStep mode only for EBOs with Mark bit 1,
        /// otherwise only for EBOs whose class allows a downward search transition. Afterwards it
        /// unmarks and empties the OIR and DnXFBo reuse lists and clears scratch pads 1, 2 and 6.
        /// </summary>
        private void
            PropageerVirginDN(bool SingleStep, bool VulEerstEboWorkList, bool IndexeerZkBos, bool InitPropDownDataSets,
                bool PassieveBronListIsInGebruik, bool EboWorkListMoetGevuldZijn, DhDbPlusFilterCache PlusFilterCache,
                string DbpStr)
        {
            // These counters stay raised for the whole pass. If an exception skips the decrement,
            // MaakAllesSchoonNaExceptionInCurrentMemDbZoekSessieEnStaticVars sees a nonzero value
            // and unmarks the whole object and item sets.
            MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten++;
            MemDbpManager.AantalMarkeringenInGebruikInItems++;

            if (InitPropDownDataSets)
            {
                // These lists are only emptied here, with no unmarking, unlike the OnMarkeerEnWis
                // helpers used at the end of the pass.
                VirginZkOirLijstREUSE.WisLijst();
                VirginZkDnXFBoLijstREUSE.WisLijst();
            }

            if (VulEerstEboWorkList || IndexeerZkBos)
            {
                if (VulEerstEboWorkList)
                {
                    PropagZkEboWorkList.Clear();
                }

                //Voor iedere actieve bot: vul de PropagZkEboWorkList en indexeer de ZkBos
                for (int j = 0; j < AantActieveBot; j++)
                {
                    DhDbMemDbpZoekSessieBot Bot = ActieveBotRow[j];

                    if (Bot.MainZkEboRecList.Count != 0)
                    {
                        if (VulEerstEboWorkList)
                        {
                            PropagZkEboWorkList.AddList2Tail(Bot.MainZkEboRecList, true);
                        }

                        //+++++++++++++++++++++++
                        //Bewaar alle ZkBos in VirginZkBoLijstREUSE en markeer iedere Bo met zijn plaats in de lijst.
                        //+++++++++++++++++++++++
                        if (IndexeerZkBos)
                        {
                            // ZkBoRecList is walked as a linked list from the node after its head
                            // until Next is no longer a DhDbZkBoRec, at which point the as-cast
                            // yields null and the walk ends.
                            DhDbZkBoRec CurZkBoRec = ((AldeRenBasisRec) Bot.ZkBoRecList).Next as DhDbZkBoRec;
                            while (CurZkBoRec != null)
                            {
                                VirginZkBoLijstREUSE.Lijst.Add(CurZkBoRec);

                                // Each Bo is marked with the list count taken right after the Add,
                                // so the first Bo gets 1 and the third gets 3, making its position
                                // in Lijst the mark minus one.
                                CurZkBoRec.BoRec.MarkeerAlsGetal((uint) VirginZkBoLijstREUSE.Lijst.Count);

                                CurZkBoRec = ((AldeRenBasisRec) CurZkBoRec).Next as DhDbZkBoRec;
                            }
                        }
                    }
                }
            }

            if (PropagZkEboWorkList.Count == 0)
            {
                // An empty work list is acceptable only when the caller did not require a filled
                // one; in either case no EBO is propagated and the pass goes on to its cleanup.
                DhDbLog.LogAssert(!EboWorkListMoetGevuldZijn, "MEMDBZS_PRPVRGDN_EWLLEEG");
            }
            else
            {
                DhDbPropagatieWorkListCursor MemPgs;
                DhDbZkEboRec CurMemZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out MemPgs);
                if (SingleStep)
                {
                    while (CurMemZkEboRec != null)
                    {
                        // In single-step mode, Mark bit 1 on the EBO alone decides whether it is
                        // propagated; the class check of the other branch is not made.
                        if ((CurMemZkEboRec.Mark & 1) != 0)
                        {
                            PropageerVirginDownVoorBovenEboDN(CurMemZkEboRec, PlusFilterCache);
                        }

                        CurMemZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(MemPgs);
                    }
                }
                else
                {
                    DhDbKlasseEnum LastKlasseEnum = DhDbKlasseEnum.Geen;
                    bool LastKlasseEnumZoekOvergangMogelijk = false;
                    while (CurMemZkEboRec != null)
                    {
                        DhDbKlasseEnum MemZkEboRecKlasseEnum = CurMemZkEboRec.ZkBoRec.KlasseEnum;
                        // The transition check is cached and redone only when the class changes
                        // between consecutive entries; for classes A, A, B, B, A it runs three
                        // times.
                        if (LastKlasseEnum != MemZkEboRecKlasseEnum)
                        {
                            LastKlasseEnum = MemZkEboRecKlasseEnum;
                            LastKlasseEnumZoekOvergangMogelijk = DhDbKlasseSet.IsZoekOvergangMogelijkDown(LastKlasseEnum);
                        }

                        if (LastKlasseEnumZoekOvergangMogelijk)
                        {
                            PropageerVirginDownVoorBovenEboDN(CurMemZkEboRec, PlusFilterCache);
                        }

                        CurMemZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(MemPgs);
                    }
                }
            }

            // Unmarking and emptying these lists happens before the counters are lowered, so an
            // exception here still leaves nonzero counters behind for the cleanup method.
            OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, true);
            OnMarkeerEnWisVirginZkDnXFBoLijstREUSE(VirginZkDnXFBoLijstREUSE);

            MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
            MemDbpManager.AantalMarkeringenInGebruikInItems--;

            // During the pass, pads 1, 6 and 2 are filled by EvalKfboDN, EvalBoVanuitXfboDN and
            // PropageerVirginDownVoorBovenEboDN respectively.
            EboHandlingReuseKladblokRow[1].Clear();
            EboHandlingReuseKladblokRow[6].Clear();
            EboHandlingReuseKladblokRow[2].Clear();

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_DOWN)
            {
                DhDbZkEboStaticDubbelLinkedListsInGebruik NietApplEboListsInGebruik;
                // Tells the consistency test which static EBO list is in use: the passive source
                // list when the flag is set, Geen otherwise.
                if (PassieveBronListIsInGebruik)
                {
                    NietApplEboListsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.PassieveBronList;
                }
                else
                {
                    NietApplEboListsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen;
                }

                TestConsistentieZoekGraaf(false, false, false, true, NietApplEboListsInGebruik,
                    "na propageer virgin down", DbpStr);
            }
        }

        /// <summary>
        /// For one EBO, evaluates each Opbouw item reached through the OIRs on its Bo and
        /// deelobjects at most once. MarkeerItemsVanFiatterendeOirsDN first sets Mark bit 1 on
        /// qualifying items and counts them. VerwerkGefiatteerdeOirsDN then visits OIRs on the Bo,
        /// and after that on deelobjects in EBO evaluation order, evaluating each OIR whose item
        /// still carries the bit while unmarking the item and lowering the count. Finally, mark
        /// 0x40 is cleared on the EBOs under this EBO's under-fiats.
        /// </summary>
        private void PropageerVirginDownVoorBovenEboDN(DhDbZkEboRec ZkEboRec, DhDbPlusFilterCache PlusFilterCache)
        {
            DhDbZkBoRec ZkBoRec = ZkEboRec.ZkBoRec;
            DhDbAlgObjectRec BoRec = ZkBoRec.BoRec;
            DhDbKlasseBasisRec KaBaRec = DhDbKlasseSet.VerzamelingBasis[(byte) ZkBoRec.KlasseEnum];
            // Scratch pad 2 is overwritten on every call, so its contents hold only until the next
            // EBO is handled.
            DhDbAlgObjectRec[] EboRecRow = EboHandlingReuseKladblokRow[2].EboDoRecRow;

            // Fills EboRecRow with this EBO's deelobject records. The marking loop reads it by
            // position in OmvatDeelobjectBasisKlassen, and the processing loop reads it by
            // DotInBotItemIdVolgNr.
            BoRec.GeefEboBijEboNr(ZkEboRec.EboNr, EboRecRow);
            int AantItemsNogTeMarkeren = 0;

            //+++Markeer op het eigen eerste OpbouwObject alle Items met een eigen OpbouwItemRelatie
            if (BoRec.QOmvatOpbouwItemRelaties != null)
            {
                MarkeerItemsVanFiatterendeOirsDN(BoRec, KaBaRec, ref AantItemsNogTeMarkeren);
            }

            //+++Markeer op overige eigen Opbouwobjecten alle Items met een eigen OpbouwItemRelatie
            for (int d = 0; d < KaBaRec.OmvatDeelobjectBasisKlassen.Length; d++)
            {
                DhDbKlasseBasisRec Do2KaBaRec = KaBaRec.OmvatDeelobjectBasisKlassen[d];

                // Only deelobject types set in DotTpKanEigenOirsHebben are scanned for marking;
                // the processing loop below tests DotTpKanOirsHebben instead.
                if (DhDbKlasseSet.DotTpKanEigenOirsHebben[(byte) Do2KaBaRec.DeelobjectType])
                {
                    DhDbAlgObjectRec Do2AoRec = EboRecRow[d];
                    if (Do2AoRec.QOmvatOpbouwItemRelaties != null)
                    {
                        MarkeerItemsVanFiatterendeOirsDN(Do2AoRec, Do2KaBaRec, ref AantItemsNogTeMarkeren);
                    }
                }
            }

            if (BoRec.QOmvatOpbouwItemRelaties != null)
            {
                // The Bo's own OIRs are processed first, so an item reachable from both the Bo and
                // a deelobject is evaluated through the Bo's relation.
                VerwerkGefiatteerdeOirsDN(BoRec, ZkEboRec, PlusFilterCache, ref AantItemsNogTeMarkeren);
            }

            // Deelobjects are visited only while marked items remain, and the loop stops as soon
            // as the count reaches zero.
            if (AantItemsNogTeMarkeren > 0)
            {
                for (int d = 0; d < KaBaRec.OmvatDeelobjectBasisKlassenEboEvalOrder.Length;
                    d++)
                {
                    DhDbKlasseBasisRec Do2KaBaRec = KaBaRec.OmvatDeelobjectBasisKlassenEboEvalOrder[d];

                    if (DhDbKlasseSet.DotTpKanOirsHebben[(byte) Do2KaBaRec.DeelobjectType])
                    {
                        int Do2ItId = Do2KaBaRec.DotInBotItemIdVolgNr;
                        DhDbAlgObjectRec Do2AoRec = EboRecRow[Do2ItId];
                        if (Do2AoRec.QOmvatOpbouwItemRelaties != null)
                        {
                            VerwerkGefiatteerdeOirsDN(Do2AoRec, ZkEboRec, PlusFilterCache, ref AantItemsNogTeMarkeren);
                            if (AantItemsNogTeMarkeren == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Every item marked above must have been unmarked by now; a remaining count means some
            // item with bit 1 was never reached by a processed OIR.
            DhDbLog.LogAssert(AantItemsNogTeMarkeren == 0, "MEMDBZS_VOEBBEDN_ITEMTEL");

            //+++Onmarkeer de Ebos onder de OnderFiats
            for (int f = 0; f < ZkEboRec.OnderFiatSet.Count; f++)
            {
                // Each under-fiat record leads through OwnerOnderEbo to the EBO that owns it, and
                // that EBO loses mark 0x40.
                AldeRenZkFiatRec ZkFiatRec = (AldeRenZkFiatRec) ZkEboRec.OnderFiatSet.MemberRow[f];
                DhDbZkEboRec OnderZkEboRec = (DhDbZkEboRec) ZkFiatRec.OwnerOnderEbo.Owner;
                OnderZkEboRec.OnMarkeer(0x40);
            }
        }

        /// <summary>
        /// Sets Mark bit 1 on the Opbouw item of each OIR in the AoRec's queue whose item belongs
        /// to basis class KlaBasRec. AantItemsMarked goes up by one per newly marked item. An item
        /// that already carries the bit is not counted again, so OIRs pointing to items X, X and Y
        /// raise the count by two.
        /// </summary>
        private static void MarkeerItemsVanFiatterendeOirsDN(DhDbAlgObjectRec AoRec, DhDbKlasseBasisRec KlaBasRec,
            ref int AantItemsMarked)
        {
            //Markeer alle Opbouw-items van de OpbouwItemRelaties die bij de gegeven basisklasse horen.
            for (DhDbQueueItem OirWrg = AoRec.QOmvatOpbouwItemRelaties.Next;
                OirWrg != OirWrg.QHead;
                OirWrg = OirWrg.Next)
            {
                // An OIR's item is the first element of its QHoortBijItem queue; the relation
                // queue is circular, so the walk starts after the head, stops on returning to it,
                // and an empty queue gives no iterations.
                DhDbItemRec ItemRec = (DhDbItemRec) ((DhDbOpbouwItemRelatieRec)OirWrg.Data).QHoortBijItem.QHead.Data;

                if ((ItemRec.ItemType != DhDbItemType.Opbouw)
                    || (ItemRec.HoortBijKlasse.KlasseBasisRec != KlaBasRec))
                {
                    continue;
                }

                if ((ItemRec.Mark & 1) == 0)
                {
                    ItemRec.Markeer(1);
                    AantItemsMarked++;
                }
            }
        }

        /// <summary>
        /// Walks the AoRec's OIRs and evaluates each one whose item still has Mark bit 1. It clears
        /// the bit and lowers AantItemsMarked first, so a later OIR to the same item is skipped.
        /// With X, X, Y, the first X relation and the Y relation are evaluated, the second X
        /// relation is passed over, and the loop breaks once the count reaches zero, leaving later
        /// OIRs unvisited. An OIR with no opbouw relations only uses up its item's mark.
        /// </summary>
        private void VerwerkGefiatteerdeOirsDN(DhDbAlgObjectRec AoRec, DhDbZkEboRec ZkEboRec,
            DhDbPlusFilterCache PlusFilterCache, ref int AantItemsMarked)
        {
            for (DhDbQueueItem OirWrg = AoRec.QOmvatOpbouwItemRelaties.Next;
                OirWrg != OirWrg.QHead;
                OirWrg = OirWrg.Next)
            {
                DhDbOpbouwItemRelatieRec OirRec = (DhDbOpbouwItemRelatieRec) OirWrg.Data;
                DhDbItemRec ItemRec = (DhDbItemRec) OirRec.QHoortBijItem.QHead.Data;

                if ((ItemRec.Mark & 1) == 0)
                {
                    continue;
                }

                ItemRec.OnMarkeer(1);
                AantItemsMarked--;

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(OirRec.QOmvatOpbouwRelaties))
                {
                    // EvalOirDN returns the OIR's search record with its ORs evaluated, and
                    // VerwerkOrsVanZkDnOirDN carries that result back to the EBOs below.
                    DhDbZkDnOirRec ZkDnOirrec = EvalOirDN(OirRec, ZkEboRec, PlusFilterCache);

                    //Terugpropageer OirZkFMEMs naar onderliggende EBOs
                    VerwerkOrsVanZkDnOirDN(ZkDnOirrec, ZkEboRec);
                }

                if (AantItemsMarked == 0)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Gets or creates the search record of an OIR. Only when it is newly created does it size
        /// the OR set to the exact number of ORs in the queue and evaluate each OR. A record that
        /// already existed is returned without evaluating its ORs again.
        /// </summary>
        private DhDbZkDnOirRec EvalOirDN(DhDbOpbouwItemRelatieRec OirRec, DhDbZkEboRec EboRec,
            DhDbPlusFilterCache PlusFilterCache)
        {
            bool ZkOirAlAangelegdEerder;
            DhDbZkDnOirRec ZkOirRec = (DhDbZkDnOirRec) PakOfMaakZkOirRec(true, OirRec, out ZkOirAlAangelegdEerder);

            if (!ZkOirAlAangelegdEerder)
            {
                //+++Evalueer alle ORs++++++
                //++++++++++++++++++++++++++

                DhDbKlasseEnum CurKlEn = EboRec.ZkBoRec.KlasseEnum;
                uint AantalArcs =
                    (uint)DhDbQueueItem.TelAantalQItemsInQueue(OirRec.QOmvatOpbouwRelaties);
                ZkOirRec.ZkDnOrSet.Alloceer1OpNRelatie(AantalArcs,
                    DhDbMemDbpGlobals.ZkDnOirZkDnOrMemberSetResizeInfo);

                for (DhDbQueueItem OrWrg = OirRec.QOmvatOpbouwRelaties.Next;
                    OrWrg != OrWrg.QHead;
                    OrWrg = OrWrg.Next)
                {
                    AldeRenOpbouwRelatieRec OrRec = (AldeRenOpbouwRelatieRec) OrWrg.Data;

                    EvalOrOnderOirDN(OrRec, ZkOirRec, CurKlEn, EboRec, PlusFilterCache);
                }
            }

            return ZkOirRec;
        }

        /// <summary>
        /// Single-OR variant: it creates the search record for the OIR that owns OrRec, asserting
        /// that no record existed yet, sizes the OR set to one and evaluates only this OR.
        /// </summary>
        private DhDbZkDnOirRec EvalOrDN(AldeRenOpbouwRelatieRec OrRec, DhDbZkEboRec EboRec,
            DhDbPlusFilterCache PlusFilterCache)
        {
            DhDbOpbouwItemRelatieRec OirRec =
                (DhDbOpbouwItemRelatieRec) OrRec.QHoortBijOpbouwItemRelatie.QHead.Data;
            bool ZkOirAlAangelegdEerder;
            DhDbZkDnOirRec ZkOirRec = (DhDbZkDnOirRec) PakOfMaakZkOirRec(true, OirRec, out ZkOirAlAangelegdEerder);
            DhDbLog.LogAssert(!ZkOirAlAangelegdEerder, "MEMDBZS_EVALORDN_AOTP");

            DhDbKlasseEnum CurKlEn = EboRec.ZkBoRec.KlasseEnum;
            ZkOirRec.ZkDnOrSet.Alloceer1OpNRelatie(1, DhDbMemDbpGlobals.ZkDnOirZkDnOrMemberSetResizeInfo);
            EvalOrOnderOirDN(OrRec, ZkOirRec, CurKlEn, EboRec, PlusFilterCache);

            return ZkOirRec;
        }

        /// <summary>
        /// Evaluates the under-object of one OR and, when that yields a search record, adds an OR
        /// search record linking it to ZkDnOirRec. Nothing is added when the under-object's Bot is
        /// empty or the downward transition from BovenBotKlasseEnum is not allowed. Kfbos go to
        /// EvalKfboDN and Fbos to EvalFboDN. Any other object must be able to act as a Bo, pass the
        /// archive popularity check and have at least one EBO.
        /// </summary>
        private void EvalOrOnderOirDN(AldeRenOpbouwRelatieRec OrRec, DhDbZkDnOirRec ZkDnOirRec,
            DhDbKlasseEnum BovenBotKlasseEnum, DhDbZkEboRec EboRec, DhDbPlusFilterCache PlusFilterCache)
        {
            DhDbAlgObjectRec OnderBoRec = (DhDbAlgObjectRec) OrRec.QHoortBijOnderBouwobject.QHead.Data;

            DhDbKlasseEnum OnderBotKlasseEnum =
                OnderBoRec.GeefBot(true).KlasseBasisRec.KlasseEnum;

            // The Bot row is indexed by the class enum's value minus one.
            DhDbMemDbpZoekSessieBot OnderBot = MemDbpZoekSessieBotRow[(byte) OnderBotKlasseEnum - 1];
            if ((OnderBot.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg) &&
                DhDbKlasseSet.IsZoekOvergangToegestaanDown(BovenBotKlasseEnum, OnderBotKlasseEnum))
            {
                if (OnderBoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                {
                    //+++++++
                    //Evalueer de onderliggende Kfbo
                    DhDbZkKfboRec ZkFboEffRec = EvalKfboDN(OnderBoRec, EboRec, OnderBotKlasseEnum, PlusFilterCache);

                    sDhDbZkDnOrRec X2ZkOrRec = new sDhDbZkDnOrRec(ZkFboEffRec, OrRec);
                    ZkDnOirRec.ZkDnOrSet.Add1OpNRelatie(X2ZkOrRec, DhDbMemDbpGlobals.ZkDnOirZkDnOrMemberSetResizeInfo);
                }
                else if (OnderBoRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                {
                    //+++++++
                    //Evalueer de Fbo
                    DhDbZkFboRec ZkFboEffRec = EvalFboDN(OnderBoRec, true, EboRec, OnderBotKlasseEnum);

                    sDhDbZkDnOrRec X2ZkOrRec = new sDhDbZkDnOrRec(ZkFboEffRec, OrRec);
                    ZkDnOirRec.ZkDnOrSet.Add1OpNRelatie(X2ZkOrRec, DhDbMemDbpGlobals.ZkDnOirZkDnOrMemberSetResizeInfo);
                }
                else
                {
                    if (OnderBoRec.KanAlsBoOptredenBijHetZoeken())
                    {
                        DhDbAlgObjectRec OnderBo2Rec = OnderBoRec;

                        if (ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(OnderBo2Rec.Populariteit))
                        {
                            sDhDbZkDnOrRec X2ZkOrRec;

                            //+++++++
                            //Evalueer de Bo/Bot
                            DhDbZkBoRec OnderZkBoRec = EvalBoVanuitOrDN(OnderBo2Rec, EboRec, OnderBotKlasseEnum);

                            // EvalBoVanuitOrDN returns null for a Bo without EBOs, and such a Bo
                            // leaves no OR record.
                            if (OnderZkBoRec != null)
                            {
                                X2ZkOrRec = new sDhDbZkDnOrRec(OnderZkBoRec, OrRec);
                                ZkDnOirRec.ZkDnOrSet.Add1OpNRelatie(X2ZkOrRec,
                                    DhDbMemDbpGlobals.ZkDnOirZkDnOrMemberSetResizeInfo);
                            }
                        }
                    }
                    else
                    {
                        // An under-object that is not a Kfbo, not an Fbo and cannot act as a Bo
                        // trips this assert and adds nothing.
                        DhDbLog.LogAssert(false, "MEMDBZS_EVOROOIRDN_AOTP");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when GeefAantalEbo(false) reports no EBOs. Otherwise it gets or creates the
        /// Bo's search record and queues every EBO number from 0 to n−1 for downward propagation,
        /// with BovenEboRec as origin; a Bo with 3 EBOs queues 0, 1 and 2. The ushort cast means
        /// EBO numbers must stay below 65536.
        /// </summary>
        private DhDbZkBoRec EvalBoVanuitOrDN(DhDbAlgObjectRec BoRec, DhDbZkEboRec BovenEboRec,
            DhDbKlasseEnum OnderBotKlasseEnum)
        {
            DhDbZkBoRec ZkBoRec = null;

            int AantEbosInOnderBo = BoRec.GeefAantalEbo(false);
            if (AantEbosInOnderBo != 0)
            {
                ZkBoRec = PakOfMaakZkBoRec(BoRec, OnderBotKlasseEnum);

                for (int i = 0; i < AantEbosInOnderBo; i++)
                {
                    MarkeerEboEnZetEboInVirginPropagatieWorkList(ZkBoRec, (ushort) i,
                        DhDbMemDbpZoekSessie.DhDbPropagatieModus.Down, BovenEboRec);
                }
            }

            return ZkBoRec;
        }

        /// <summary>
        /// Gets or creates a Kfbo's search record and fills it with the EBOs below, unless the
        /// record is the same as the memory one or the Kfbo has no knijp object. If the knijp
        /// object is an Fbo, EvalFboDN collects its EBO references. Each EBO whose checked
        /// deelobjects all bear 0x20 and whose properties match the Kfbo is then queued and linked.
        /// If the knijp object is a plain Bo, EvalBoVanuitXfboDN matches EBO by EBO.
        /// PlusFilterCache is consulted before matching and updated after it.
        /// </summary>
        private DhDbZkKfboRec EvalKfboDN(DhDbAlgObjectRec KfboRec, DhDbZkEboRec BovenEboRec,
            DhDbKlasseEnum OnderBotKlasseEnum, DhDbPlusFilterCache PlusFilterCache)
        {
            bool KfboHetZelfdeAlsMemZkXFBoRec;
            DhDbZkKfboRec ZkKfboRec = (DhDbZkKfboRec) PakOfMaakZkXfboRecDN(KfboRec, out KfboHetZelfdeAlsMemZkXFBoRec);

            if (!KfboHetZelfdeAlsMemZkXFBoRec && !DhDbQueueItem.IsQHeadNullOfLeeg(KfboRec.QHoortBijKnijpObject))
            {
                DhDbAlgObjectRec X2BoRec = (DhDbAlgObjectRec) KfboRec.QHoortBijKnijpObject.QHead.Data;

                if (X2BoRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                {
                    DhDbAlgObjectRec FboRec = X2BoRec;
                    DhDbZkFboRec ZkFboRec;
                    // Passing false means EvalBoVanuitXfboDN only records the Fbo's EBOs in
                    // ZkEboRefSet without queueing them; the loop below queues them after
                    // matching.
                    ZkFboRec = EvalFboDN(FboRec, false, BovenEboRec, OnderBotKlasseEnum);

                    //Evalueer alle Ebos onder de Fbo
                    if (ZkFboRec.ZkEboRefSet.Count != 0)
                    {
                        DhDbEboHandlingKladblok EboHandlingTempKladblok = EboHandlingReuseKladblokRow[1];

                        int X2BoRecAantDot = FboRec.DeelobjectItemRelatieRow.Length;
                        // Marks the Kfbo's deelobjects into the status row of scratch pad 1;
                        // OnMarkeerDosVanXfbo at the end of this block undoes that marking.
                        KfboRec.MarkeerDosVanXfbo(EboHandlingTempKladblok.DotStatusVanBoOnderXfboRow);
                        int OnderBotSkipItId;
                        DhDbKlasseRec OnderBotRec = MemDbpZoekSessieBotRow[(byte) OnderBotKlasseEnum - 1]
                            .BotRec;

                        // A Bot without a kenmerk deelobject skips no item id, which is signalled
                        // by -1.
                        if (OnderBotRec.KenmerkDot == null)
                        {
                            OnderBotSkipItId = -1;
                        }
                        else
                        {
                            OnderBotSkipItId = OnderBotRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                        }

                        int AantDotEvalOrder;
                        // Builds a permutation of deelobject item ids from the status row; only
                        // its first AantDotEvalOrder entries are checked for each EBO below.
                        DhDbAlgObjectRec.MaakPermutatieMetFilterendeDotsVooraan(
                            EboHandlingTempKladblok.DotStatusVanBoOnderXfboRow,
                            EboHandlingTempKladblok.EboPermutatie, X2BoRecAantDot, OnderBotSkipItId,
                            out AantDotEvalOrder);

                        bool KfboGevondenInHash;
                        bool KfboHeeftFilterendeEigsVolgensHash;
                        bool KfboHeeftFilterendeEigs;
                        bool KfboHeeftNietMatchendeEbo = false;
                        RaadpleegPlusFilterCache(PlusFilterCache, KfboRec,
                            out KfboGevondenInHash,
                            out KfboHeeftFilterendeEigsVolgensHash,
                            out KfboHeeftFilterendeEigs);

                        for (int i = 0; i < ZkFboRec.ZkEboRefSet.Count; i++)
                        {
                            sDhDbZkEboRefRec ZkEboRefRec = ZkFboRec.ZkEboRefSet.ElementRow[i];
                            DhDbAlgObjectRec CurBoRec = ZkEboRefRec.ZkBoRec.BoRec;
                            CurBoRec.GeefEboBijEboNr(ZkEboRefRec.EboNr, EboHandlingTempKladblok.EboDoRecRow);

                            bool AlleDotItemsAlVerwerktVoorEbo = true;
                            for (int j = 0; j < AantDotEvalOrder; j++)
                            {
                                int ItId = EboHandlingTempKladblok.EboPermutatie[j];
                                // The first checked deelobject without Mark 0x20 ends the check,
                                // and that EBO is passed over without counting as a non-match.
                                if ((EboHandlingTempKladblok.EboDoRecRow[ItId].Mark & 0x20) ==
                                    0)
                                {
                                    AlleDotItemsAlVerwerktVoorEbo = false;
                                    break;
                                }
                            }

                            if (AlleDotItemsAlVerwerktVoorEbo)
                            {
                                //=====================
                                //MATCH KFBO OP EBO EIGS
                                //=====================
                                bool MatchResultaatKfboVsBoEigs = true;
                                // The match call can set KfboHeeftFilterendeEigs to false through
                                // its out parameter, after which the remaining EBOs skip matching
                                // and are accepted.
                                if (KfboHeeftFilterendeEigs)
                                {
                                    MatchResultaatKfboVsBoEigs = MatchKfboEigsOpEboEigOfInputEig(KfboRec, CurBoRec,
                                        OnderBotRec, PlusFilterCache, EboHandlingTempKladblok.EboDoRecRow,
                                        null, false, true,
                                        out KfboHeeftFilterendeEigs);
                                }

                                if (MatchResultaatKfboVsBoEigs)
                                {
                                    //+++Zet CurBoRec onder ZkKfboRec+++
                                    //=====================================
                                    DhDbZkEboRec X2ZkEboRec = MarkeerEboEnZetEboInVirginPropagatieWorkList(
                                        ZkEboRefRec.ZkBoRec, ZkEboRefRec.EboNr,
                                        DhDbPropagatieModus.Down, BovenEboRec);

                                    ZkKfboRec.ZkEboSet.Add1OpNRelatie(X2ZkEboRec,
                                        DhDbMemDbpGlobals.ZkKfboZkEboMemberSetResizeInfo);
                                }
                                else
                                {
                                    // A single non-matching EBO is enough to set this flag, which
                                    // feeds the cache statistics update below.
                                    KfboHeeftNietMatchendeEbo = true;
                                }
                            }
                        }

                        UpdatePlusFilterHashEnCacheStatistiekDN(KfboRec,
                            KfboGevondenInHash,
                            KfboHeeftFilterendeEigsVolgensHash,
                            KfboHeeftFilterendeEigs,
                            KfboHeeftNietMatchendeEbo,
                            PlusFilterCache);

                        //=====================================
                        KfboRec.OnMarkeerDosVanXfbo();
                    }
                }
                else
                {
                    //+++++++
                    //Bij enkelvoudige Kfbo worden alle eigs vd Xfbo in Bo gebundeld 
                    DhDbAlgObjectRec OnderBoRec = X2BoRec;

                    // A Bo that fails the skip-archive popularity check contributes no EBOs, and
                    // the Kfbo record is returned without them.
                    if (ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(OnderBoRec.Populariteit))
                    {
                        EvalBoVanuitXfboDN(OnderBoRec, ZkKfboRec, true, BovenEboRec, OnderBotKlasseEnum, PlusFilterCache);
                    }
                }
            }

            return ZkKfboRec;
        }

        /// <summary>
        /// Adds the EBOs of OnderBoRec that fit below a Kfbo or Fbo search record, choosing the
        /// path by the record's runtime type. The Xfbo's deelobjects are marked into the status row
        /// of scratch pad 6, and EBOs are walked with a cursor through GeefEersteEboOnderXfbo and
        /// GeefVolgendeEboOnderXfbo. On the Kfbo path each matching EBO is queued for downward
        /// propagation and added to ZkEboSet. On the Fbo path each EBO is added to ZkEboRefSet, and
        /// is queued only when XfboDirectOnderOr is true.
        /// </summary>
        private void EvalBoVanuitXfboDN(DhDbAlgObjectRec OnderBoRec, iDhDbZkXFBoRec ZkXFBoRec,
            bool XfboDirectOnderOr, DhDbZkEboRec BovenEboRec, DhDbKlasseEnum OnderBotKlasseEnum,
            DhDbPlusFilterCache PlusFilterCache)
        {
            DhDbAlgObjectRec XFboRec;
            DhDbZkKfboRec ZkKfboRecPlusFilter = null;
            DhDbZkFboRec ZkFboRec = null;
            bool IsKfbo;
            if (ZkXFBoRec is DhDbZkKfboRec)
            {
                IsKfbo = true;
                ZkKfboRecPlusFilter = (DhDbZkKfboRec) ZkXFBoRec;
                XFboRec = ZkKfboRecPlusFilter.KfboRec;
            }
            else if (ZkXFBoRec is DhDbZkFboRec)
            {
                IsKfbo = false;

                ZkFboRec = (DhDbZkFboRec) ZkXFBoRec;
                XFboRec = ZkFboRec.FboRec;
            }
            else
            {
                // For any other record type the assert fires, with XFboRec left null and IsKfbo
                // set true.
                DhDbLog.LogAssert(false, "MEMDBZS_EVBVXFBOD_CLASTP");
                XFboRec = null;
                IsKfbo = true;
            }

            DhDbEboHandlingKladblok EboHandlingTempKladblok = EboHandlingReuseKladblokRow[6];
            int[] EboCursor = EboHandlingTempKladblok.EboCursor;
            DhDbAlgObjectRec[] EboDoRecRow = EboHandlingTempKladblok.EboDoRecRow;
            DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderXfboRow =
                EboHandlingTempKladblok.DotStatusVanBoOnderXfboRow;

            // The search Bo record is created before the search, so it exists even when no EBO
            // qualifies.
            DhDbZkBoRec ZkBoRecOnderXfbo = PakOfMaakZkBoRec(OnderBoRec, OnderBotKlasseEnum);

            DhDbKlasseRec OnderBotRec = MemDbpManager.KlasseSet.Verzameling[(byte) OnderBotKlasseEnum];
            DhDbZkEboRec ZkEboRecOnderXfboX2 = null;

            XFboRec.MarkeerDosVanXfbo(DotStatusVanBoOnderXfboRow);

            // Kun je iig iets vinden
            bool GevondenEboSheetOnderXFBoOk = OnderBoRec.GeefEersteEboOnderXfbo(EboCursor, DotStatusVanBoOnderXfboRow,
                false);
            if (GevondenEboSheetOnderXFBoOk)
            {
                // A restricted match order goes to the next-EBO search only when the Bo's kenmerk
                // deelobject relation has more than one member and its status byte is 0; in every
                // other case null is passed.
                int[] DotUndefBeperkteMatchRow = null;
                if (OnderBotRec.KenmerkDot != null)
                {
                    int OnderBotSkipItId = OnderBotRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                    if ((OnderBoRec.DeelobjectItemRelatieRow[OnderBotSkipItId].QDeelobjectRelatieMemberSet.Count > 1)
                        && ((byte) DotStatusVanBoOnderXfboRow[OnderBotSkipItId] == 0))
                    {
                        DotUndefBeperkteMatchRow = OnderBotRec.KlasseBasisRec.DotPermutatieKmEerst;
                    }
                }

                bool KfboGevondenInHash = false;
                bool KfboHeeftFilterendeEigsVolgensHash = false;
                bool KfboHeeftFilterendeEigs = false;
                bool KfboHeeftNietMatchendeEbo = false;
                if (IsKfbo)
                {
                    RaadpleegPlusFilterCache(PlusFilterCache,
                        XFboRec,
                        out KfboGevondenInHash,
                        out KfboHeeftFilterendeEigsVolgensHash,
                        out KfboHeeftFilterendeEigs);
                }


                // A do-while is used because the first EBO was already found; each iteration
                // handles the EBO under the cursor and then advances the cursor.
                do
                {
                    if (IsKfbo)
                    {
                        bool MatchEboOnderXfboIsOk = true;

                        if (KfboHeeftFilterendeEigs)
                        {
                            // The cursor's deelobject records are loaded only when property
                            // matching is still needed.
                            OnderBoRec.BepaalEboDosVanuitEboCursor(EboCursor, EboDoRecRow);
                            // This call can set KfboHeeftFilterendeEigs to false, after which the
                            // remaining EBOs are accepted without matching.
                            MatchEboOnderXfboIsOk = MatchKfboEigsOpEboEigOfInputEig((XFboRec),
                                OnderBoRec, OnderBotRec,
                                PlusFilterCache, EboDoRecRow, null,
                                false, false,
                                out KfboHeeftFilterendeEigs);
                        }

                        if (MatchEboOnderXfboIsOk)
                        {
                            ushort EboNr = (ushort) OnderBoRec.GeefEboNrBijEboCursor(EboCursor);
                            ZkEboRecOnderXfboX2 =
                                MarkeerEboEnZetEboInVirginPropagatieWorkList(ZkBoRecOnderXfbo, EboNr,
                                    DhDbMemDbpZoekSessie.DhDbPropagatieModus.Down, BovenEboRec);

                            ZkKfboRecPlusFilter.ZkEboSet.Add1OpNRelatie(ZkEboRecOnderXfboX2,
                                DhDbMemDbpGlobals.ZkKfboZkEboMemberSetResizeInfo);
                        }
                        else
                        {
                            KfboHeeftNietMatchendeEbo = true;
                        }
                    }
                    else
                    {
                        //II: Bo/Bot niet via Kfbo aangewezen                
                        ushort EboNr = (ushort) OnderBoRec.GeefEboNrBijEboCursor(EboCursor);

                        // Only an Fbo directly under an OR queues its EBOs here; otherwise
                        // EvalKfboDN queues them after its own checks.
                        if (XfboDirectOnderOr)
                        {
                            ZkEboRecOnderXfboX2 = MarkeerEboEnZetEboInVirginPropagatieWorkList(
                                ZkBoRecOnderXfbo, EboNr,
                                DhDbMemDbpZoekSessie.DhDbPropagatieModus.Down, BovenEboRec);
                        }

                        sDhDbZkEboRefRec TheZkEboRefRec = new sDhDbZkEboRefRec(ZkBoRecOnderXfbo, EboNr);

                        ZkFboRec.ZkEboRefSet.Add1OpNRelatie(TheZkEboRefRec,
                            DhDbMemDbpGlobals.ZkFboZkEboMemberSetResizeInfo);
                    }

                    GevondenEboSheetOnderXFBoOk = OnderBoRec.GeefVolgendeEboOnderXfbo(EboCursor,
                        DotUndefBeperkteMatchRow, DotStatusVanBoOnderXfboRow);
                } while (GevondenEboSheetOnderXFBoOk);

                if (IsKfbo)
                {
                    UpdatePlusFilterHashEnCacheStatistiekDN(XFboRec,
                        KfboGevondenInHash, KfboHeeftFilterendeEigsVolgensHash,
                        KfboHeeftFilterendeEigs, KfboHeeftNietMatchendeEbo,
                        PlusFilterCache);
                }
            }

            // Runs whether or not any EBO was found, undoing the deelobject marking made before
            // the search.
            XFboRec.OnMarkeerDosVanXfbo();
        }


        /// <summary>
        /// Looks up KfboRec.Id in KfboHeeftFilterendeEigsDHash. When the Id is found, both the hash
        /// flag and the working flag take the stored boolean. When it is absent, TryGetValue leaves
        /// the hash flag false and the working flag is set true, so the caller runs the property
        /// match at least once. All three values are later passed to
        /// UpdatePlusFilterHashEnCacheStatistiekDN.
        /// </summary>
        private static void
            RaadpleegPlusFilterCache(DhDbPlusFilterCache PlusFilterCache, DhDbAlgObjectRec KfboRec, out
                bool KfboGevondenInHash, out bool KfboHeeftFilterendeEigsVolgensHash, out bool KfboHeeftFilterendeEigs)
        {
            KfboGevondenInHash = PlusFilterCache.KfboHeeftFilterendeEigsDHash.TryGetValue(KfboRec.Id, out KfboHeeftFilterendeEigsVolgensHash);
            if(KfboGevondenInHash)
            {
                KfboHeeftFilterendeEigs = KfboHeeftFilterendeEigsVolgensHash;
                return;
            }
            KfboHeeftFilterendeEigs = true;
        }
    }
}
