/*
 * Implements product filtering, Soort-DO collection and three virgin search entry points for one
 * database partition of the in-memory search session. GeefGefilterdeProductenSet puts temporary
 * marks on company alg objects (row filter) and on session BOTs (column filter), lets
 * GeefZoekResultaatIntern build the result from those marks, and then removes them. The opbouw,
 * opbouw-point and NLSFB searches share one pattern: clear the shared REUSE lists, seed source
 * EBOs, propagate towards the company BOT, recompute BOT statuses, clear PlusFilterCache and
 * unmark the reuse lists. MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten and the static
 * dummy root EBO are shared state that each opbouw search raises or alters and restores before
 * returning.
 */
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using DhDbData.Kluis2;
using static DhDbData.DhDbZoekApi;
using System;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        //------------------------------------------------
        // Methods: algemene productset met ALLEEN-filters 
        //------------------------------------------------

        internal DhDbDatabaseZoekResultaat GeefGefilterdeProductenSet(DhDbZoekSessie2 ZoekSessie, DhDbGeefGefilterdeProductenSetZoekDeelOpdracht GeefGefilterdeProductenSetZoekDeelOpdracht, int DbPartitieIndex)
        {
            // Builds a search result limited to products. The requested BOT kinds act as a column
            // filter and the requested company ids as a row filter. A null or empty BotKlasseEnums
            // means every product BOT that holds EBOs. A null or empty BedrijfIds means no company
            // restriction. When a stage proves the set empty, LeverLeegZoekResultaatOp supplies
            // the result instead of GeefZoekResultaatIntern.
            string DbpStr = MaakDbpStr(DbPartitieIndex);

            // A constant switches this graph consistency check on or off; it only inspects the
            // graph and does not change what is returned.
            if (TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_GEFILTERDE_PRODUCTENSET)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "voor geven gefilterde productenset", DbpStr);
            }

            //
            // AlgemeenColumnFiltering
            //

            bool BotColFilterIsLeeg = GeefGefilterdeProductenSetZoekDeelOpdracht.BotKlasseEnums == null || GeefGefilterdeProductenSetZoekDeelOpdracht.BotKlasseEnums.Count == 0;

            //
            // RowFiltering
            //

            bool GeenBedrijfRowFilteringInGebruik = GeefGefilterdeProductenSetZoekDeelOpdracht.BedrijfIds == null || GeefGefilterdeProductenSetZoekDeelOpdracht.BedrijfIds.Count == 0;

            // Slot 3 holds the company BOT, following the enum-minus-one mapping used below. Its
            // main EBO list holds the companies left in the session's rest set.
            DhDbMemDbpZoekSessieBot topmodBot = MemDbpZoekSessieBotRow[3];
            // An empty company list means no requested company can pass the row filter, whatever
            // ids are asked for.
            bool ZoekresultaatMeenemenBotResultVoorNietTegject = topmodBot.MainZkEboRecList.Count != 0;

            bool LeegResultaat = false;
            bool doetAbstractBedrijfMee = false;
            bool bedrijfNietTegjectEenJuisteBotInGebruik = false;

            // The shared marking list must start empty: each company marked below goes through it,
            // and the same list is handed to the unmarking call at the end so exactly those marks
            // are removed.
            AlgObjectMarkeerLijstREUSE.WisLijst();

            //-----------------------------------------------------------------------
            // Leegresultaatcheck + Evt markeren bedrijf-algobjecten voor row filtering
            //-----------------------------------------------------------------------

            if (!LeegResultaat)
            {
                // Without company ids this whole block is skipped. The abstract-company flag then
                // does not matter, because the BOT checks accept any BOT when
                // GeenBedrijfRowFilteringInGebruik is true.
                if (!GeenBedrijfRowFilteringInGebruik)
                {
                    //
                    // Bedrijven-rowfiltering is gevraagd
                    //

                    if (!ZoekresultaatMeenemenBotResultVoorNietTegject)
                    {
                        //
                        // Lege restbedrijvenset: leeg resultaat voor alle BOTs
                        //

                        DorviNo.DhDbLog.LogTrace("MEMDBZS_GFFILTPRS_NORESTBED", DorviNo.DhDbLogSeverity.Warning,
                            "Lege bedrijven-restset, dus leeg resultaat voor alle BOTs" + DbpStr);

                        // Nothing has been marked yet on this path, so the cleanup at the end
                        // processes an empty list.
                        LeegResultaat = true;
                    }
                    else
                    {
                        bool abstractBedrijfZitInBedrijvenRowList = false;
                        // Stays null while every id is found. C# concatenation treats the null
                        // start as empty, so the first miss gives "id|" and each further miss
                        // appends another "id|".
                        string ongevondenBedrijfIdsStr = null;

                        // An unknown id is collected for one warning and skipped, so it does not
                        // fail the request. An id that resolves to a non-company object is treated
                        // as corruption and throws.
                        for (int i = 0; i < GeefGefilterdeProductenSetZoekDeelOpdracht.BedrijfIds.Count; i++)
                        {
                            System.Guid bedrijfId = GeefGefilterdeProductenSetZoekDeelOpdracht.BedrijfIds[i];

                            DhDbAlgObjectRec algObj;
                            MemDbpManager.AlgObjectSet.DHash.TryGetValue(bedrijfId, out algObj);
                            if (algObj == null)
                            {
                                ongevondenBedrijfIdsStr += bedrijfId.ToString() + "|";
                                continue;
                            }
                            else
                            {
                                // A known id must be a Bouwobject alg object whose class is
                                // BuildingProductCatalog, the company class; either mismatch
                                // throws.
                                if (algObj.AlgObjectType != DhDbAlgObjectType.Bouwobject)
                                {
                                    string typeStr = algObj.MaakAlgObjStrMetType();
                                    throw new DhDbException("MEMDBZS_GFFILTPRS_NOTBO", DhDbLogSeverity.BugOrCorruption,
                                        "Bedrijf-algobjecttype fout: " + typeStr + " " + algObj.AlgObjectType.ToString() + DbpStr);
                                }

                                DhDbKlasseRec klasseRec = algObj.GeefKlasseRec();
                                if (klasseRec.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.BuildingProductCatalog)
                                {
                                    string typeStr = algObj.MaakAlgObjStrMetType();
                                    throw new DhDbException("MEMDBZS_GFFILTPRS_BOBOTBED", DorviNo.DhDbLogSeverity.BugOrCorruption,
                                        "AlgObject zou Bedrijf moeten zijn maar is het niet: " + typeStr + " " + klasseRec.KlasseBasisRec.KlasseEnum.ToString() + DbpStr);
                                }

                                // This ColFilter mark on the company's alg object is what the
                                // product-marking loop further down tests on each company EBO's
                                // BO. The reuse list passed here is the one whose count is checked
                                // right after the loop.
                                algObj.Markeer((uint)DhDbAlgObjMark.MemDbZoek_ColFilter, AlgObjectMarkeerLijstREUSE.Lijst);
                            }

                            // Only found companies reach this point, because unknown ids continue
                            // above. The check records whether the special abstract-company id was
                            // among those requested.
                            if (!abstractBedrijfZitInBedrijvenRowList && algObj.Id == DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID)
                            {
                                abstractBedrijfZitInBedrijvenRowList = true;
                            }
                        }

                        // All unknown ids are reported in a single warning instead of one per id.
                        if (!(ongevondenBedrijfIdsStr is null))
                        {
                            DorviNo.DhDbLog.LogTrace("MEMDBZS_GFFILTPRS_BEDNTFND", DhDbLogSeverity.Warning, "Niet-bestaande bedrijf-ids: |" + ongevondenBedrijfIdsStr + DbpStr);
                        }

                        // An empty list means every requested id was unknown. For example, two ids
                        // that are both missing from the hash give an empty result.
                        if (AlgObjectMarkeerLijstREUSE.Lijst.Count == 0)
                        {
                            DorviNo.DhDbLog.LogTrace("MEMDBZS_GFFILTPRS_NOBEDFND", DorviNo.DhDbLogSeverity.Warning,
                                "Opgegeven bedrijf-ids zitten niet in restset, dus leeg resultaat voor alle BOTs" + DbpStr);

                            LeegResultaat = true;
                        }
                        else
                        {
                            // Requesting the abstract company is not enough: it only counts when
                            // its BO is still in the company BOT's ZkBo list. The loop scans that
                            // list from the head until it finds the id.
                            if (abstractBedrijfZitInBedrijvenRowList)
                            {
                                // Abstract bedrijf is gewenst; kijk of het ook in de restset meedoet

                                DhDbZkBoRec ongedirtyBedrijfZkBoRec = topmodBot.ZkBoRecList.Next as DhDbZkBoRec;
                                while (ongedirtyBedrijfZkBoRec != null)
                                {
                                    if (ongedirtyBedrijfZkBoRec.BoRec.Id == DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID)
                                    {
                                        doetAbstractBedrijfMee = true;
                                        break;
                                    }
                                    ongedirtyBedrijfZkBoRec = ongedirtyBedrijfZkBoRec.Next as DhDbZkBoRec;
                                }
                            }

                            // Logged on every row-filtered request that found at least one
                            // company, so both flags appear in the trace even when both are false.
                            DorviNo.DhDbLog.LogTrace("MEMDBZS_GFFILTPRS_ABSTRBED", DhDbLogSeverity.Warning,
                                        "Abstract bedrijf gewenst=" + DorviNo.DhDbTools.Bool2String(abstractBedrijfZitInBedrijvenRowList) +
                                        " Doet mee=" + DorviNo.DhDbTools.Bool2String(doetAbstractBedrijfMee) + DbpStr);
                        }
                    }
                }
            }

            // Reached only when the row-filter stage has not already settled on an empty result.
            if (!LeegResultaat)
            {
                // An empty column filter selects automatically among all session BOTs; otherwise
                // only the listed BOT kinds are considered.
                if (BotColFilterIsLeeg)
                {
                    //
                    // Alle botcols: markeer alle product-BOTs met inhoud
                    //

                    for (int i = 0; i < MemDbpZoekSessieBotRow.Length; i++)
                    {
                        DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = MemDbpZoekSessieBotRow[i];

                        if (memDbpZoekSessieBot.MainZkEboRecList.Count != 0)
                        {
                            DhDbKlasseRec botRec = memDbpZoekSessieBot.BotRec;

                            // The company BOT is never a product BOT. With a company filter
                            // active, a BOT qualifies only if its class has a MerkEigItem or the
                            // abstract company takes part. For example, with BedrijfIds given, the
                            // abstract company absent and MerkEigItem null, the BOT is skipped
                            // even though it holds EBOs.
                            if (botRec.KlasseBasisRec.KlasseEnum != DorviNo.DhDbKlasseEnum.BuildingProductCatalog
                                && (botRec.MerkEigItem != null
                                    || doetAbstractBedrijfMee
                                    || GeenBedrijfRowFilteringInGebruik)
                                )
                            {
                                // The ColFilter mark on the session BOT is how
                                // GeefZoekResultaatIntern and the product-marking loop recognise
                                // selected BOTs. The flag records that BOT marks exist and must be
                                // undone at the end.
                                memDbpZoekSessieBot.Markeer((byte)DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ColFilter);
                                bedrijfNietTegjectEenJuisteBotInGebruik = true;
                            }
                        }
                    }
                }
                else
                {
                    //
                    // Echte botfiltering: ga alleen expliciet de opgegeven BOTs na en markeer die
                    //

                    for (int i = 0; i < GeefGefilterdeProductenSetZoekDeelOpdracht.BotKlasseEnums.Count; i++)
                    {
                        // Each requested enum is checked before use: it must map to a known class,
                        // that class must be a Bouwobject type, and it may not be the company BOT.
                        // Any failed check throws as corruption.
                        DorviNo.DhDbKlasseEnum botKlasseEnum = GeefGefilterdeProductenSetZoekDeelOpdracht.BotKlasseEnums[i];

                        // KlasseSet.Verzameling is indexed directly by the enum value, while the
                        // session BOT row below uses that value minus one.
                        DhDbKlasseRec klasseRec = MemDbpManager.KlasseSet.Verzameling[(int)botKlasseEnum];
                        if (klasseRec == null)
                        {
                            throw new DhDbException("MEMDBZS_GFFILTPRS_NOKLAS", DorviNo.DhDbLogSeverity.BugOrCorruption,
                                "Bouwobjecttype onbekend: " + botKlasseEnum.ToString() + DbpStr);
                        }

                        if (klasseRec.KlasseBasisRec.KlasseType != DorviNo.DhDbKlasseType.Bouwobject)
                        {
                            throw new DhDbException("MEMDBZS_GFFILTPRS_NOBOT", DorviNo.DhDbLogSeverity.BugOrCorruption,
                                "Bouwobjecttype fout: " + botKlasseEnum.ToString() + " " + klasseRec.KlasseBasisRec.KlasseType.ToString() + DbpStr);
                        }

                        if (botKlasseEnum == DhDbKlasseEnum.BuildingProductCatalog)
                        {
                            throw new DhDbException("MEMDBZS_GFFILTPRS_BOTBED", DorviNo.DhDbLogSeverity.BugOrCorruption,
                                "Bouwobjecttype is bedrijven-BOT, mag niet" + DbpStr);
                        }

                        DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = MemDbpZoekSessieBotRow[(int)botKlasseEnum - 1];           // -1: index 3 toont BOT voor BED
                        // Uses the same qualification as the all-BOTs branch, tested on the
                        // requested class. An explicitly requested BOT that has no EBOs is left
                        // out without a warning.
                        if (memDbpZoekSessieBot.MainZkEboRecList.Count != 0
                                && (klasseRec.MerkEigItem != null
                                    || doetAbstractBedrijfMee
                                    || GeenBedrijfRowFilteringInGebruik)
                            )
                        {
                            memDbpZoekSessieBot.Markeer((byte)DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ColFilter);
                            bedrijfNietTegjectEenJuisteBotInGebruik = true;
                        }

                    }
                }

                // Neither branch selected a BOT, for example because every candidate was empty or
                // excluded by the company rule. No BOT marks were set, so the result is empty.
                if (!bedrijfNietTegjectEenJuisteBotInGebruik)
                {
                    DorviNo.DhDbLog.LogTrace("MEMDBZS_GFFILTPRS_NOMERKBOT", DorviNo.DhDbLogSeverity.Warning,
                        "Geen product-BOTs met vulling geselecteerd, dus leeg resultaat voor alle BOTs" + DbpStr);

                    LeegResultaat = true;
                }
            }

            //-----------------------------------------------------------------------
            // Resultaat bepalen
            // En vervolgens wis evt hier gezette bedrijf-algobject-marks
            //-----------------------------------------------------------------------

            DhDbDatabaseZoekResultaat result;

            if (LeegResultaat)
            {
                result = LeverLeegZoekResultaatOp(false, false);
            }
            else
            {
                bool BedrijfMoetGedraaiPropagatie;

                // With a company filter, product EBOs directly under a marked company EBO are
                // flagged for review, and their BOT gets ReviewVoorBedrijf.
                if (!GeenBedrijfRowFilteringInGebruik)
                {
                    //
                    // Markeer de producten onder de gemarkeerde bedrijven voor review
                    //

                    DhDbZkEboRec topmodZkEboRec = topmodBot.MainZkEboRecList.Next as DhDbZkEboRec;
                    while (topmodZkEboRec != null)
                    {
                        // Tests the ColFilter mark that the id loop above placed on the requested
                        // companies' alg objects.
                        if ((topmodZkEboRec.ZkBoRec.BoRec.Mark & (uint)DhDbAlgObjMark.MemDbZoek_ColFilter) != 0)
                        {
                            for (int i = 0; i < topmodZkEboRec.OnderFiatSet.Count; i++)
                            {
                                // Each OnderFiatSet entry is a link whose OwnerOnderEbo owner is
                                // the EBO one level below the company. That EBO's KlasseEnum minus
                                // one gives its session-BOT slot.
                                DhDbZkEboRec productDownEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)topmodZkEboRec.OnderFiatSet.MemberRow[i]).OwnerOnderEbo.Owner;
                                DhDbMemDbpZoekSessieBot productDownBot = MemDbpZoekSessieBotRow[(int)productDownEboRec.ZkBoRec.KlasseEnum - 1];

                                // Products in BOTs the column filter did not select are not
                                // flagged, so a company's products outside the requested BOT kinds
                                // drop out.
                                if ((productDownBot.Mark & (byte)DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ColFilter) != 0)
                                {
                                    productDownEboRec.Markeer((int)DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekSet_Review);
                                    productDownBot.Markeer((byte)DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ReviewVoorBedrijf);
                                }
                            }
                        }
                        topmodZkEboRec = topmodZkEboRec.Next as DhDbZkEboRec;
                    }
                }

                // The company propagation in GeefZoekResultaatIntern is requested only when a row
                // filter was given.
                BedrijfMoetGedraaiPropagatie = !GeenBedrijfRowFilteringInGebruik;

                result = GeefZoekResultaatIntern(DbPartitieIndex, true, BedrijfMoetGedraaiPropagatie, false, false, DbpStr);
            }

            //-----------------------------------------------------------------------
            // Terug normale columnfilteringmarks
            //-----------------------------------------------------------------------

            OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, (uint)DhDbAlgObjMark.MemDbZoek_ColFilter);

            //-----------------------------------------------------------------------
            // Zet de bot-statussen weer terug
            //-----------------------------------------------------------------------

            if (bedrijfNietTegjectEenJuisteBotInGebruik)
            {
                // Both BOT marks are cleared together. ReviewVoorBedrijf is set only on BOTs that
                // already carry ColFilter, so the flag covers both. The company alg-object marks
                // are removed just above on every path, including empty results.
                OnmarkeerBots((byte)(DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ColFilter | DhDbMemDbpZoekSessieBot.DhDbMemDbpZoekSessieBotMark.MemDbZoekSet_ReviewVoorBedrijf));
            }

            return result;
        }


        /// <summary>
        /// Fills one DhDbDatabaseSoortDoSet from positionally paired request lists: the w-th
        /// EigItemKlasseEnums entry goes with the w-th EigItemIds entry, so EigItemIds needs at
        /// least as many entries. Each pair is added to the same result object, then
        /// SoortDoSetVoorEigItemResultaatNetjesAfsluiten completes it. With an empty class list,
        /// only the completion call runs.
        /// </summary>
        internal DhDbDatabaseSoortDoSet GeefSoortDoSetVoorEigItem(DhDbZoekSessie2 ZoekSessie, DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht GeefSoortDoSetVoorEigItemZoekDeelOpdracht, int DbPartitieIndex)
        {
            string DbpStr = MaakDbpStr(DbPartitieIndex);

            if (TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_SOORT_DO_SET_VOOR_EIG_ITEM)
            {
                TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "voor geven Soort-DOs voor EIG-Items", DbpStr);
            }

            // The shared marking list is emptied before the per-item calls, so marks from an
            // earlier request cannot remain in it.
            AlgObjectMarkeerLijstREUSE.WisLijst();
            int aantBron = GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums.Count;
            DhDbDatabaseSoortDoSet result = new DhDbDatabaseSoortDoSet(aantBron, -1);       // Return-resultaat

            int w;
            for (w = 0; w < aantBron; w++)
            {
                GeefSoortDoSetVoorEigItemVoorEenBotEnItem(GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums[w], GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemIds[w], result, DbpStr);
            }

            SoortDoSetVoorEigItemResultaatNetjesAfsluiten(result);

            //
            // Log de Soort-DO-lijst met aantallen DOs per soort
            //

            string resStr = ": |";
            // BotSoortDoRes is treated as ending with one closing entry, so the loop stops one
            // short. Each BOT's count is the next entry's SoortDoIndex minus its own: start
            // indices 0, 4 and 7 give two BOTs with 4 and 3 Soort-DOs. The same closing entry
            // explains the Count - 1 values in the trace.
            for (int i = 0; i < (result.BotSoortDoRes.Count - 1); i++)
            {
                DhDbBotSoortDoSetInZoekResultaat hier = result.BotSoortDoRes[i];
                int aantal = result.BotSoortDoRes[i + 1].SoortDoIndex - hier.SoortDoIndex;
                resStr += hier.Bot.ToString() + "=#" + aantal.ToString() + "|";
            }

            DorviNo.DhDbLog.LogTrace("MEMDBZS_GSDSVEI_FINISH", DorviNo.DhDbLogSeverity.Warning,
                "#BOT=" + (result.BotSoortDoRes.Count - 1).ToString() + " #Soort-DOs=" + (result.DoSoortDoRes.Count - 1).ToString() + resStr + DbpStr);

            return result;
        }

        //------------------------------------------------
        // Method: zoek op opbouw of opbouwpunt
        //------------------------------------------------

        internal void ZoekVanuitOpbouw(DhDbZoekVanuitOpbouwZoekDeelOpdracht ZoekVanuitOpbouwZoekDeelOpdracht, int DbPartitieIndex, DhDbPlusFilterCache PlusFilterCache)
        {
            // Starts a virgin search from one opbouw-item relation, meaning an opbouw item on a
            // given parent object. It descends from that relation to end objects, makes the EBOs
            // found there the primary sources, and propagates towards the company BOT. A missing
            // relation, a non-opbouw item or a relation without opbouw relations empties the
            // session instead of throwing.
            string DbpStr = MaakDbpStr(DbPartitieIndex);

            DhDbOpbouwItemRelatieKeyRec key = new DhDbOpbouwItemRelatieKeyRec(ZoekVanuitOpbouwZoekDeelOpdracht.BovenObjectMetOpbouwId, ZoekVanuitOpbouwZoekDeelOpdracht.OpbouwItemId);

            DhDbOpbouwItemRelatieRec opbouwItemRelatieRec;
            // TryGetValue leaves the record null when the key is absent; every later step branches
            // on that null.
            MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(key, out opbouwItemRelatieRec);

            DhDbItemRec itemRec = null;
            string opbStr;
            if (opbouwItemRelatieRec == null)
            {
                opbStr = "AlgObj=" + ZoekVanuitOpbouwZoekDeelOpdracht.BovenObjectMetOpbouwId.ToString() +
                    ",Item=" + ZoekVanuitOpbouwZoekDeelOpdracht.OpbouwItemId.ToString() + ": bestaat niet";
            }
            else
            {
                // The parent object and the item are each taken from the head of the relation's
                // own queues.
                DhDbAlgObjectRec algObjectBovenObject = (DhDbAlgObjectRec)opbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data;
                itemRec = (DhDbItemRec)opbouwItemRelatieRec.QHoortBijItem.QHead.Data;
                opbStr = algObjectBovenObject.MaakAlgObjStr() + "," + itemRec.MaakItemStr(false, true);
            }

            // The history entry is written before any validity check, so failed lookups also show
            // up in the search dump.
            OpdrachtHistorieVoorZoekDump.Add("ZoekVanuitOpbouw: " + opbStr);

            if (opbouwItemRelatieRec == null)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPB_NOTFND", DhDbLogSeverity.Warning, "OIR bestaat niet: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
            }
            else if (itemRec.ItemType != DhDbItemType.Opbouw)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPB_NOTOPBITM", DhDbLogSeverity.Warning, "OIR is geen Opbouw-Item: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
            }
            else if (DhDbQueueItem.IsQHeadNullOfLeeg(opbouwItemRelatieRec.QOmvatOpbouwRelaties))
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPB_NOORS", DhDbLogSeverity.Warning, "OIR heeft geen ORs: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
            }
            else
            {
                // The special criterion is applied only once the relation is known to be usable.
                DoeVirginSpeciaalCriterium();

                // Raised here and lowered once on each of the two propagation paths below; a new
                // path through this block must also lower it exactly once.
                MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten++;

                // These reuse lists collect what the descent and propagation touch, so they must
                // start empty and are unmarked and emptied again further down.
                VirginZkBoLijstREUSE.WisLijst();
                VirginZkOirLijstREUSE.WisLijst();
                VirginZkDnXFBoLijstREUSE.WisLijst();

                PropagZkEboWorkList.Clear();
                // The dummy root is one static EBO shared by all opbouw searches. The asserts
                // check that the previous search reset it, which this method does after the source
                // loop.
                DhDbZkEboRec rootZkEboRec = DhDbZkEboRec.OpbouwZoekenDummyZkEboRec;
                DorviNo.DhDbLog.LogAssert(rootZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.NoType, "MEMDBZS_ZKVUOPB_DUMBOBOT");
                DorviNo.DhDbLog.LogAssert(rootZkEboRec.OnderFiatSet.Count == 0, "MEMDBZS_ZKVUOPB_DUMEBOFTS");

                //
                // Eerste down naar BO's en eind-objecten
                //

                DhDbKlasseRec botKlasseRec = ((DhDbAlgObjectRec)opbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data).GeefBot();
                // The dummy root temporarily takes the parent object's BOT so the descent
                // evaluates the relation as if it started at that object.
                rootZkEboRec.ZkBoRec.KlasseEnum = botKlasseRec.KlasseBasisRec.KlasseEnum;
                DhDbZkDnOirRec descendOir = EvalOirDN(opbouwItemRelatieRec, rootZkEboRec, PlusFilterCache);

                // The opbouw relations reached by the descent are processed here; the end EBOs
                // they produce are attached under the dummy root.
                VerwerkOrsVanZkDnOirDN(descendOir, rootZkEboRec);

                //
                // Prepareer voor uppropagatie: markeer alle eind-ebo's als gepasst en primair
                //

                int i;
                // The EBOs attached under the dummy root become the search sources: their plain
                // Bron mark is replaced by Gepasst plus Primair. Their upward link to the dummy is
                // cleared so propagation cannot climb into it.
                for (i = 0; i < rootZkEboRec.OnderFiatSet.Count; i++)
                {
                    AldeRenZkFiatRec oera = (AldeRenZkFiatRec)rootZkEboRec.OnderFiatSet.MemberRow[i];
                    DhDbZkEboRec oerEBo = (DhDbZkEboRec)oera.OwnerOnderEbo.Owner;
                    oerEBo.OnMarkeer((byte)DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron);
                    oerEBo.Markeer((byte)(DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron_Gepasst | DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron_Primair));
                    oera.OwnerBovenEbo.Clear();
                }

                rootZkEboRec.OnderFiatSet.Clear();
                rootZkEboRec.ZkBoRec.KlasseEnum = DhDbKlasseEnum.NoType;

                // The work-list size before propagation is compared with TotaalAantalEbos
                // afterwards for the trace.
                int AantalEboOphopNodesNuInWorkList = PropagZkEboWorkList.Count;

                // A constant chooses between a shallow upward pass straight to the companies and a
                // full downward propagation followed by one step up to the company BOT. The
                // shallow path lowers the marking counter after its pass; the full path lowers it
                // before.
                if (PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN)
                {
                    OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, true);
                    PropageerUpNaarBedrijvenVoorOndiepOpbouwZoekenUp(PlusFilterCache);
                    OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, false);
                    OnMarkeerEnWisVirginZkDnXFBoLijstREUSE(VirginZkDnXFBoLijstREUSE);
                    MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
                    // These shared scratch pads are used by the shallow pass and are emptied so
                    // nothing carries over into the next search.
                    EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.EvalueerBoMbtGegevenOirBijVirginUpPropagatie].Clear();
                    EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.MatchXfboOpEbo].Clear();
                }
                else
                {
                    //
                    // Uitputten en propageren
                    //
                    MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
                    PropageerVirginDN(false, false, false, false, false, false, PlusFilterCache, DbpStr);

                    //
                    // Continueer met 1 stap naar boven naar de bedrijven-BOT
                    //

                    bool dummie = false;
                    // The ref flag this call sets is not used by this search.
                    PropageerVirginEenStapNaarBovenUP(DhDbPropagatieModus.UpNaarBotBed, false, null, PlusFilterCache, ref dummie);
                }

                // BOT statuses are recomputed from the propagated graph. PlusFilterCache is
                // cleared so this search's filter outcomes are not reused.
                BepaalBotStatussenEnZoNaPropageren(false, MemDbpZoekSessieBotRow, MemDbpZoekSessieBotRow.Length);
                PlusFilterCache.Clear();

                // The second argument is fixed at true here, whereas the NLSFB search passes the
                // flag set by its upward step.
                OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, true, STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE, this);
                if (STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE)
                {
                    ZkBosZijnGestript = true;
                }

                int AantalEboOphopNodesNu = TotaalAantalEbos;
                // For example, 12 EBOs in the work list and 40 in total afterwards are logged as
                // "12-->40 Delta=28".
                int delta = (AantalEboOphopNodesNu - AantalEboOphopNodesNuInWorkList);

                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPB_EBOSTATS", DhDbLogSeverity.Warning,
                    "ZoekVanuitOpbouw: #EBO: " + AantalEboOphopNodesNuInWorkList.ToString() + "-->" + AantalEboOphopNodesNu.ToString() + " Delta=" + delta.ToString() + DbpStr);
            }

            // This check also runs after the early paths that emptied the session.
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_OPBOUW_ZOEKEN)
            {
                TestConsistentieZoekGraaf(true, false, true, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na opbouw zoeken", DbpStr);
            }
        }


        internal void ZoekVanuitOpbouwPunt(DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht ZoekVanuitOpbouwPuntZoekDeelOpdracht, int DbPartitieIndex, DhDbPlusFilterCache PlusFilterCache)
        {
            // Follows the same flow as ZoekVanuitOpbouw, but starts from one opbouw point. The key
            // adds the lower building object, the lookup uses OpbouwRelatieSet, and EvalOrDN
            // starts the descent from that single relation. No "has no ORs" check is made, because
            // the starting record is itself an opbouw relation.
            string DbpStr = MaakDbpStr(DbPartitieIndex);

            AldeRenOpbouwRelatieKeyRec key = new AldeRenOpbouwRelatieKeyRec(ZoekVanuitOpbouwPuntZoekDeelOpdracht.BovenObjectMetOpbouwId, ZoekVanuitOpbouwPuntZoekDeelOpdracht.OpbouwItemId, ZoekVanuitOpbouwPuntZoekDeelOpdracht.OnderBouwobjectId);

            AldeRenOpbouwRelatieRec opbouwRelatieRec;
            MemDbpManager.OpbouwRelatieSet.DHash.TryGetValue(key, out opbouwRelatieRec);

            DhDbItemRec itemRec = null;
            DhDbKlasseRec klasseRec = null;
            string opbStr;
            if (opbouwRelatieRec == null)
            {
                opbStr = "AlgObjUp=" + ZoekVanuitOpbouwPuntZoekDeelOpdracht.BovenObjectMetOpbouwId.ToString() +
                    ",Item=" + ZoekVanuitOpbouwPuntZoekDeelOpdracht.OpbouwItemId.ToString() +
                    ",AlgObjDown=" + ZoekVanuitOpbouwPuntZoekDeelOpdracht.OnderBouwobjectId.ToString() + ": bestaat niet";
            }
            else
            {
                // The parent object and the item are reached through the opbouw-item relation that
                // owns this opbouw relation.
                DhDbOpbouwItemRelatieRec opbouwItemRelatieRec = (DhDbOpbouwItemRelatieRec)opbouwRelatieRec.QHoortBijOpbouwItemRelatie.QHead.Data;
                DhDbAlgObjectRec algObjectBovenObject = (DhDbAlgObjectRec)opbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data;
                itemRec = (DhDbItemRec)opbouwItemRelatieRec.QHoortBijItem.QHead.Data;
                DhDbAlgObjectRec algObjectOnderBouwobject = (DhDbAlgObjectRec)opbouwRelatieRec.QHoortBijOnderBouwobject.QHead.Data;
                opbStr = algObjectBovenObject.MaakAlgObjStr() + "," + itemRec.MaakItemStr(false, true) + "," + algObjectOnderBouwobject.MaakAlgObjStr();
                // Stays null when the relation is missing; it is only read in the branch where the
                // relation exists.
                klasseRec = algObjectBovenObject.GeefBot();
            }

            OpdrachtHistorieVoorZoekDump.Add("ZoekVanuitOpbouwPunt: " + opbStr);

            if (opbouwRelatieRec == null)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPBP_NOTFND", DhDbLogSeverity.Warning, "OR bestaat niet: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
            }
            else if (itemRec.ItemType != DhDbItemType.Opbouw)
            {
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPBP_NOTOPBITM", DhDbLogSeverity.Warning, "OR is geen Opbouw-Item: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
            }
            else
            {
                DoeVirginSpeciaalCriterium();

                MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten++;

                VirginZkBoLijstREUSE.WisLijst();
                VirginZkOirLijstREUSE.WisLijst();
                VirginZkDnXFBoLijstREUSE.WisLijst();

                PropagZkEboWorkList.Clear();
                DhDbZkEboRec rootZkEboRec = DhDbZkEboRec.OpbouwZoekenDummyZkEboRec;
                DorviNo.DhDbLog.LogAssert(rootZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.NoType, "MEMDBZS_ZKVUOPBP_DUMBOBOT");
                DorviNo.DhDbLog.LogAssert(rootZkEboRec.OnderFiatSet.Count == 0, "MEMDBZS_ZKVUOPBP_DUMEBOFTS");

                //
                // Eerste down naar BO's en eind-objecten
                //

                rootZkEboRec.ZkBoRec.KlasseEnum = klasseRec.KlasseBasisRec.KlasseEnum;
                // Starts the descent from this single opbouw relation instead of from all
                // relations of the item.
                DhDbZkDnOirRec descendOir = EvalOrDN(opbouwRelatieRec, rootZkEboRec, PlusFilterCache);

                VerwerkOrsVanZkDnOirDN(descendOir, rootZkEboRec);

                //
                // Prepareer voor uppropagatie: markeer alle eind-ebo's als gepasst en primair
                //

                int i;
                // The EBOs attached under the dummy root become primary sources and are unlinked
                // from the dummy, exactly as in ZoekVanuitOpbouw.
                for (i = 0; i < rootZkEboRec.OnderFiatSet.Count; i++)
                {
                    AldeRenZkFiatRec oera = (AldeRenZkFiatRec)rootZkEboRec.OnderFiatSet.MemberRow[i];
                    DhDbZkEboRec oerEBo = (DhDbZkEboRec)oera.OwnerOnderEbo.Owner;
                    oerEBo.OnMarkeer((byte)DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron);
                    oerEBo.Markeer((byte)(DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron_Gepasst | DhDbMemDbpZoekSessieEbo.DhDbMemDbpZoekSessieEboMark.MemDbZoekBron_Primair));
                    oera.OwnerBovenEbo.Clear();
                }

                // Resetting the dummy root keeps the asserts of the next opbouw search valid.
                rootZkEboRec.OnderFiatSet.Clear();
                rootZkEboRec.ZkBoRec.KlasseEnum = DhDbKlasseEnum.NoType;

                int AantalEboOphopNodesNuInWorkList = PropagZkEboWorkList.Count;

                // Uses the same choice between the shallow and full propagation as
                // ZoekVanuitOpbouw, with the counter lowered once on either path.
                if (PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN)
                {
                    OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, true);
                    PropageerUpNaarBedrijvenVoorOndiepOpbouwZoekenUp(PlusFilterCache);
                    OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, false);
                    OnMarkeerEnWisVirginZkDnXFBoLijstREUSE(VirginZkDnXFBoLijstREUSE);
                    MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
                    EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.EvalueerBoMbtGegevenOirBijVirginUpPropagatie].Clear();
                    EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.MatchXfboOpEbo].Clear();
                }
                else
                {
                    //
                    // Uitputten en propageren
                    //

                    MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
                    PropageerVirginDN(false, false, false, false, false, false, PlusFilterCache, DbpStr);

                    //
                    // Continueer met 1 stap naar boven naar de bedrijven-BOT
                    //

                    bool dummie = false;
                    PropageerVirginEenStapNaarBovenUP(DhDbPropagatieModus.UpNaarBotBed, false, null, PlusFilterCache, ref dummie);
                }

                BepaalBotStatussenEnZoNaPropageren(false, MemDbpZoekSessieBotRow, MemDbpZoekSessieBotRow.Length);
                PlusFilterCache.Clear();

                // As in ZoekVanuitOpbouw, the second argument is fixed at true.
                OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, true, STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE, this);
                if (STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE)
                {
                    ZkBosZijnGestript = true;
                }

                int AantalEboOphopNodesNu = TotaalAantalEbos;
                int delta = (AantalEboOphopNodesNu - AantalEboOphopNodesNuInWorkList);

                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUOPBP_EBOSTATS", DhDbLogSeverity.Warning,
                    "ZoekVanuitOpbouwPunt: #EBO: " + AantalEboOphopNodesNuInWorkList.ToString() + "-->" + AantalEboOphopNodesNu.ToString() + " Delta=" + delta.ToString() + DbpStr);
            }

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_OPBOUW_ZOEKEN)
            {
                TestConsistentieZoekGraaf(true, false, true, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na opbouwpunt zoeken", DbpStr);
            }
        }


        //------------------------------------------------
        // Method: zoek enkel op nlsfb-waarde
        //------------------------------------------------

        internal void ZoekVanuitNlsfbWaarde(DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht ZoekVanuitNlsfbWaardeZoekDeelOpdracht, int DbPartitieIndex, DhDbPlusFilterCache PlusFilterCache)
        {
            // Starts a virgin search from an NLSFB value. It collects the DOs in the value's index
            // ranges, groups them per BOT, builds source EBOs from them and, when the company BOT
            // is not empty, takes one step up to that BOT. An unknown value, or one with no base
            // DOs, leaves the session empty.
            string DbpStr = MaakDbpStr(DbPartitieIndex);

            List<DhDbAlgObjectRec> algObjectZoekeweb = null;

            List<int> NlsfbIndexRangesStarts, NlsfbIndexRangesEinds;
            // Returns false for an unknown value; the two out lists are parallel start and end
            // indexes of its ranges.
            bool nlsfbBooch = MemDbpManager.NlsfbAdmin.BepaalIndexRange(ZoekVanuitNlsfbWaardeZoekDeelOpdracht.NlsfbWaarde, out NlsfbIndexRangesStarts, out NlsfbIndexRangesEinds);
            string opbStr = "ZoekOpNlsfb [" + ZoekVanuitNlsfbWaardeZoekDeelOpdracht.NlsfbWaarde + "]";

            if (!nlsfbBooch)
            {
                OpdrachtHistorieVoorZoekDump.Add(opbStr + ": onbekend");
                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUNLSFB_ONBKND", DhDbLogSeverity.Normal, "Nlsfb-waarde niet bekend: " + opbStr + DbpStr);
                MaakMemDbZoekSessieLeeg();
                return;
            }


            // The "bekend" history entry is added only after the unknown case has returned.
            OpdrachtHistorieVoorZoekDump.Add(opbStr + ": bekend");
            DorviNo.DhDbLog.LogAssert(NlsfbIndexRangesStarts.Count == NlsfbIndexRangesEinds.Count, "MEMDBZS_ZKVUNLSFB_RANGESCNT");

            AlgObjectMarkeerLijstREUSE.WisLijst();
            // algObjectZoekeweb is the reuse list itself, so the DOs collected below are the ones
            // later unmarked with Processed and Dirty.
            algObjectZoekeweb = AlgObjectMarkeerLijstREUSE.Lijst;

            //
            // Zoek alle DOs op
            //
            int aantalBasisDosGevonden = VulDoListVanuitNlsfbAdmin(algObjectZoekeweb, NlsfbIndexRangesStarts, NlsfbIndexRangesEinds);
            // The list can hold objects even when the base-DO count is zero; their marks are
            // cleared before returning only if it is not empty.
            if (aantalBasisDosGevonden == 0)
            {
                nlsfbBooch = false;

                DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUNLSFB_NOBDOS", DhDbLogSeverity.Normal,
                    "Nlsfb-waarde zit in geen enkele basis-DO: [" + ZoekVanuitNlsfbWaardeZoekDeelOpdracht.NlsfbWaarde + "]" + DbpStr);
                MaakMemDbZoekSessieLeeg();
                if (algObjectZoekeweb.Count != 0)
                {
                    OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, (uint)(DhDbAlgObjMark.MemDbZoek_Processed | DhDbAlgObjMark.MemDbZoek_Dirty));
                }
                return;
            }

            int botEntityEnumMinimum = 16;
            // Counts enum values 16 through 19 inclusive: 19 - 16 + 1 = 4 entries for the per-BOT
            // arrays.
            int lengteInklBot = (19 - botEntityEnumMinimum + 1);

            int[] algObjectMarkCntrPerBot;
            // The grouping fills one counter per enum value in that range and orders the DO list
            // for the criterion step that follows.
            GroepeerDosPerBotInDoList(algObjectZoekeweb, botEntityEnumMinimum, lengteInklBot, out algObjectMarkCntrPerBot);

            VirginZkBoLijstREUSE.WisLijst();

            // The virgin EBOs are built from the grouped DOs; the ZkBo reuse list was emptied just
            // before so it holds only this search's entries.
            VerwerkNlsfbCriteriumDosInMultiBotPositiefVoorVirgin(algObjectZoekeweb, botEntityEnumMinimum, lengteInklBot, algObjectMarkCntrPerBot);

            // The DO marks are removed once the EBOs exist, before propagation begins.
            OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE, (uint)(DhDbAlgObjMark.MemDbZoek_Processed | DhDbAlgObjMark.MemDbZoek_Dirty));
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_NLSFB_ZOEKEN_FASE1)
            {
                TestConsistentieZoekGraaf(true, false, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na NLSFB-criterium", DbpStr);
            }

            // Snapshot of the EBO count before propagation, used for the delta in the trace.
            int ofl = TotaalAantalEbos;
            bool driBedBeikt = false;

            DoeVirginSpeciaalCriterium();

            // Slot 3 is the company BOT, whose status decides whether an upward step is useful.
            DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = MemDbpZoekSessieBotRow[3];

            // With no EBOs the session is emptied. When the company BOT is Leeg, no upward step is
            // taken and driBedBeikt stays false.
            if (TotaalAantalEbos == 0)
            {
                MaakMemDbZoekSessieLeeg();
            }
            else if (memDbpZoekSessieBot.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
            {
                // The call sets driBedBeikt, which is then passed to the ZkBo unmarking below.
                PropageerVirginEenStapNaarBovenUP(DhDbPropagatieModus.UpNaarBotBed, true, null, PlusFilterCache, ref driBedBeikt);
            }

            // BOT statuses are recomputed on every non-returned path, including the emptied
            // session, before the cache is cleared.
            BepaalBotStatussenEnZoNaPropageren(false, MemDbpZoekSessieBotRow, MemDbpZoekSessieBotRow.Length);
            PlusFilterCache.Clear();

            OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, driBedBeikt, STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE, this);
            if (STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE)
            {
                ZkBosZijnGestript = true;
            }

            int aam = TotaalAantalEbos;
            // For example, 25 EBOs before and 31 after propagation are logged as "25-->31
            // Delta=6".
            int delta = (aam - ofl);

            DorviNo.DhDbLog.LogTrace("MEMDBZS_ZKVUNLSFB_EBOSTATS", DhDbLogSeverity.Warning, "ZoekVanuitNlsfbWaarde: #EBO: " +
                ofl.ToString() + "-->" + aam.ToString() + " Delta=" + delta.ToString() + DbpStr);

            // This second-phase check inspects the graph after propagation, while the earlier
            // check ran right after the NLSFB criterion.
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_NLSFB_ZOEKEN_FASE2)
            {
                TestConsistentieZoekGraaf(true, false, true, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na NLSFB-propagatie", DbpStr);
            }
        }
    }
}
