/*
 * Builds a health-check report of how many products each company offers per product type, and
 * counts inconsistencies in the in-memory model along the way. RapporteerVullingPerBedPerSo first
 * gathers usable companies from their name deelobjects and usable type deelobjects from six BOT
 * classes. For each type it runs one search for the companies linked to it, then one search per
 * company for that company's EBOs of the type, linking the two through DhDbBedrijfSoortDoRelatie
 * records. Finally it writes three tab-separated files to the log directory. The private nested
 * classes hold this intermediate state and link it through DhDbQueueItem queues.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using static DhDbData.DhDbZoekApi;
using System.Text;
using System.IO;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Holds the report logic for one health-check run; the nested private classes are scratch
    /// records that exist only during RapporteerVullingPerBedPerSo.
    /// </summary>
    internal class DhDbVullingPerbedPerSo
    {
        /// <summary>
        /// Source of the in-memory model (HC.MemDbpManager) that every lookup in the report reads
        /// from.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbVullingPerbedPerSo(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }


        /// <summary>
        /// Runs the whole report in one pass: collect companies, collect types, query per type and
        /// per company, then write files. AantError is raised once for every error logged here, so
        /// callers can total errors across checks. A failing parse of a boolean property throws
        /// DhDbException out of this method. In that case the search session stays open and the
        /// static search flags set below stay changed, because nothing here restores them on an
        /// exception.
        /// </summary>
        internal void RapporteerVullingPerBedPerSo(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // The three old report files are removed first, so a run that throws before writing
            // leaves no stale report behind.
            string LogPath = DhDbFiler.GeefLogDirPad();
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(LogPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT.xls"), "oud rapport", "VULPBEDPSO_VULPBEDPSO_OLDRAPK");
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(LogPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT_VERBOSE.xls"), "oud rapport", "VULPBEDPSO_VULPBEDPSO_OLDRAPV");
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(LogPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT_VERBOSE2.xls"), "oud rapport", "VULPBEDPSO_VULPBEDPSO_OLDRAPV2");

            // While false, the main report gets no header row, because the header is written only
            // under this flag.
            bool ZelfdeBedrijfNaamTellenPerRegio = false;
            // While false, the verbose reports carry no RecNr column and the EBO rows get no extra
            // tab of indent.
            bool ExtraRecordNummeringInVerboseRapporten = false;

            // The lists keep sorted order for output. The dictionaries give id lookups:
            // HashBedrijf is keyed by the company BO id, HashSoortDo by the type DO id, and
            // HashBedrijfSoortDoRelatie by the pair of both ids.
            List<DhDbBedrijf> LstBedrijf = new List<DhDbBedrijf>();
            List<DhDbSoortDo> LstSoortDo = new List<DhDbSoortDo>();
            Dictionary<Guid, DhDbBedrijf> HashBedrijf = new Dictionary<Guid, DhDbBedrijf>();
            Dictionary<Guid, DhDbSoortDo> HashSoortDo = new Dictionary<Guid, DhDbSoortDo>();
            Dictionary<DhDbGuidsHashRecord, DhDbBedrijfSoortDoRelatie> HashBedrijfSoortDoRelatie = new Dictionary<DhDbGuidsHashRecord, DhDbBedrijfSoortDoRelatie>();

            // Expected number of deelobject types on a company BO; each company's item relation
            // row must have exactly this many entries.
            int AantDeelObjTypBot = HC.MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.BEDRF].KlasseBasisRec.AantDeelobjectTypen;

            // Selects the deelobject subset when asking a class for its objects, used both for
            // company names and for product types.
            DhDbAlgObjectTypeRec AoTypeRec_Do = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Deelobject];

            //------------------------
            // Verzamel bedrijven
            //------------------------
            DhDbKlasseEnAoTypeRec klRec_BEDNM = HC.MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.BEDNM].GeefKlasseEnAoTypeRec(AoTypeRec_Do);
            // A class with no objects of this type has a null queue, so the walk is skipped
            // instead of failing.
            if (klRec_BEDNM.QOmvatAlgObjecten != null)
            {
                // Queues are circular with a head sentinel: iteration starts at the head's Next
                // and stops when it comes back to QHead, so an empty queue runs zero times.
                for (DhDbQueueItem qitem1 = klRec_BEDNM.QOmvatAlgObjecten.Next; qitem1 != qitem1.QHead; qitem1 = qitem1.Next)
                {
                    DhDbAlgObjectRec BednmDoRec = (DhDbAlgObjectRec)qitem1.Data;

                    DhDbAlgObjectRec BedrijfRec = null;
                    // Both flags stay false unless the company passes every check below; the later
                    // blocks are guarded by the same usable flag.
                    bool UitgebreidTonen = false;
                    bool HeeftProducten = false;

                    // Only name deelobjects with Populariteit at most 96 take part; a value of 97
                    // or higher drops the company from the report entirely.
                    bool BednmDoIsGebruiksRijpVoorHc = BednmDoRec.Populariteit <= 96;

                    //Houd ABSTRACT_BEDRIJF uit beeld
                    if (BednmDoIsGebruiksRijpVoorHc && BednmDoRec.Id == DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID)
                    {
                        // The abstract company is excluded here, and again later when it turns up
                        // in search results, so it never appears as a real company.
                        BednmDoIsGebruiksRijpVoorHc = false;
                    }

                    //BED-BO
                    if (BednmDoIsGebruiksRijpVoorHc)
                    {
                        // A name deelobject must belong to a company BO through a deelobject
                        // relation; with none, the company is dropped and counted as an error.
                        uint AantBedBo = DhDbQueueItem.TelAantalQItemsInQueue(BednmDoRec.QOmvatDeelobjectRelaties);
                        if (AantBedBo == 0)
                        {
                            BednmDoIsGebruiksRijpVoorHc = false;
                            DhDbLog.LogError("VULPBEDPSO_VULPBEDPSO_BEDBYBEDNM"
                                , DhDbLogSeverity.Error
                                , "BEDNM-DO " + BednmDoRec.Naam + " zit in geen BED-BO");
                            AantError++;
                        }
                        if (BednmDoIsGebruiksRijpVoorHc)
                        {
                            // Exactly one owning company is expected; only the first relation is
                            // followed below, so any extra one would be ignored.
                            DhDbLog.LogAssert(AantBedBo == 1, "VULPBEDPSO_VULPBEDPSO_MULTBED");
                            // Walks from the name deelobject through its first relation to the
                            // owning item relation and then to the company BO it belongs to.
                            BedrijfRec = ((DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)BednmDoRec.QOmvatDeelobjectRelaties.Next.Data).QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;

                            int Aant = 0;
                            // Checks that each entry of the company's item relation row is present
                            // and holds exactly one deelobject, and that the row length matches
                            // AantDeelObjTypBot.
                            for (int dotlk = 0; dotlk < BedrijfRec.DeelobjectItemRelatieRow.Length; dotlk++)
                            {
                                DhDbDeelobjectItemRelatieRec doir = BedrijfRec.DeelobjectItemRelatieRow[dotlk];
                                DhDbLog.LogAssert(doir != null, "VULPBEDPSO_VULPBEDPSO_NODOIR2");
                                Aant++;
                                DhDbLog.LogAssert(doir.QDeelobjectRelatieMemberSet.Count == 1, "VULPBEDPSO_VULPBEDPSO_AANTDO");
                            }
                            DhDbLog.LogAssert(Aant == AantDeelObjTypBot, "VULPBEDPSO_VULPBEDPSO_AANTDOIR");
                        }
                    }

                    //EIG heeftproducten
                    if (BednmDoIsGebruiksRijpVoorHc)
                    {
                        // Looks up the boolean property labeled "heeftproducten" for this name
                        // deelobject, keyed by the deelobject id and a fixed property Guid.
                        DhDbEigenschapKeyRec SearchKey = new DhDbEigenschapKeyRec(BednmDoRec.Id, new Guid("{95D7973B-B498-4885-A89C-DF5B7BF68983}"));
                        DhDbEigenschapRec eigRec_heeftproducten;
                        HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(SearchKey, out eigRec_heeftproducten);
                        DhDbLog.LogAssert(eigRec_heeftproducten != null, "VULPBEDPSO_VULPBEDPSO_NOEIGHPROD");
                        object waarde;
                        try
                        {
                            // The stored text is parsed as a boolean with the standard culture; a
                            // failure is rethrown as DhDbException carrying the original
                            // exception.
                            waarde = DhWaarde.WaardeFromString(eItemWaardeType.DhBool, eigRec_heeftproducten.Waarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
                        }
                        catch (Exception E)
                        {
                            throw new DhDbException("VULPBEDPSO_VULPBEDPSO_HPRODPARSE", DhDbLogSeverity.Error, "Kan waarde van EIG heeftproducten niet parsen", E);
                        }
                        // Both checks guard the cast below, which would fail on null or on a
                        // non-bool result.
                        DhDbLog.LogAssert(waarde != null, "VULPBEDPSO_VULPBEDPSO_HPRODNULL");
                        DhDbLog.LogAssert(waarde is bool, "VULPBEDPSO_VULPBEDPSO_HPRODTYP");
                        HeeftProducten = (bool)waarde;
                    }

                    //EIG uitgebreid tonen
                    if (BednmDoIsGebruiksRijpVoorHc)
                    {
                        // Same lookup and parse as above, for the property labeled "uitgebreid
                        // tonen".
                        DhDbEigenschapKeyRec SearchKey = new DhDbEigenschapKeyRec(BednmDoRec.Id, new Guid("{3888918D-8E41-4C82-B52E-A465EF4DB7E7}"));
                        DhDbEigenschapRec eigRec_UitTeGebruiken;
                        HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(SearchKey, out eigRec_UitTeGebruiken);
                        DhDbLog.LogAssert(eigRec_UitTeGebruiken != null, "VULPBEDPSO_VULPBEDPSO_NOEIGUTGTN");
                        object waarde;
                        try
                        {
                            waarde = DhWaarde.WaardeFromString(eItemWaardeType.DhBool, eigRec_UitTeGebruiken.Waarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
                        }
                        catch (Exception E)
                        {
                            throw new DhDbException("VULPBEDPSO_VULPBEDPSO_UTGTNPARSE", DhDbLogSeverity.Error, "Kan waarde van EIG heeftproducten niet parsen", E);
                        }
                        DhDbLog.LogAssert(waarde != null, "VULPBEDPSO_VULPBEDPSO_UTGTNNULL");
                        DhDbLog.LogAssert(waarde is bool, "VULPBEDPSO_VULPBEDPSO_UTGTNTYP");
                        UitgebreidTonen = (bool)waarde;
                    }

                    //Creëer Bedrijf
                    if (BednmDoIsGebruiksRijpVoorHc)
                    {
                        // The DhDbBedrijf constructor asserts that HeeftProducten implies
                        // UitgebreidTonen, so the two flags read here must agree.
                        DhDbBedrijf BedrijfConcreet = new DhDbBedrijf(BednmDoRec, BedrijfRec, UitgebreidTonen, HeeftProducten);
                        LstBedrijf.Add(BedrijfConcreet);
                        // Keyed by the company BO id, not the name deelobject id, because search
                        // results later report BO ids. Dictionary.Add throws if two name
                        // deelobjects lead to the same company.
                        HashBedrijf.Add(BedrijfRec.Id, BedrijfConcreet);
                    }
                }
            }
            // Sorting by name and then id puts equal names next to each other, which the duplicate
            // check below relies on.
            LstBedrijf.Sort(DhDbBedrijf.CompareBedrijvenOpNaamEnId);


            //Check of bedrijfnamen niet dubbel zitten
            for (int bd = 1; bd < LstBedrijf.Count; bd++)
            {
                // Only neighbours are compared, which is enough after the sort: names A, A, B fail
                // the assert at index 1.
                DhDbLog.LogAssert(LstBedrijf[bd].BedrijfNaamRec.Naam != LstBedrijf[bd - 1].BedrijfNaamRec.Naam, "VULPBEDPSO_VULPBEDPSO_BEDNMBOTS");
            }


            //------------------------
            // Verzamel Bots Item Eigenschap Relaties
            //------------------------
            DhDbKlasseEnum[] arrBouwobjectKlasseEnum = { 
                                                                  DhDbKlasseEnum.BOT_BOUWPRODUCT
                                                                , DhDbKlasseEnum.BOT_INTERIEURPRODUCT
                                                                , DhDbKlasseEnum.BOT_DEUR
                                                                , DhDbKlasseEnum.BOT_INRICHTING
                                                                , DhDbKlasseEnum.BOT_KEUKENCOMPONENT
                                                                , DhDbKlasseEnum.BOT_SANITAIR 
                                                              };
            // One DhDbBotItemData per BOT class, keyed by that class's own KlasseEnum. It records
            // which product property items (geometry, specification, images) the class has.
            Dictionary<DhDbKlasseEnum, DhDbBotItemData> HashBotItemData = new Dictionary<DhDbKlasseEnum, DhDbBotItemData>(arrBouwobjectKlasseEnum.Length);
            for (int botlk = 0; botlk < arrBouwobjectKlasseEnum.Length; botlk++)
            {
                DhDbKlasseEnum BotEnum = arrBouwobjectKlasseEnum[botlk];
                // Each listed enum is mapped to its bouwobject class, and that class's enum
                // becomes the key.
                DhDbKlasseRec klRec_Bot = HC.MemDbpManager.KlasseSet.Verzameling[(int)BotEnum].BouwobjectKlasse;

                DhDbBotItemData BotItemData = new DhDbBotItemData(klRec_Bot.KlasseBasisRec.KlasseEnum);
                HashBotItemData.Add(klRec_Bot.KlasseBasisRec.KlasseEnum, BotItemData);
            }

            // Scans every geometry-typed item for the one with this exact name and assigns it to
            // the BOT that owns it. Items owned by classes outside the six are ignored, and a
            // later match for the same BOT overwrites an earlier one.
            for (DhDbQueueItem qitem_Item = HC.MemDbpManager.ItemSet.ItemWaardeTypeSet.Verzameling[(int)eItemWaardeType.DhGeometrie].QOmvatItems.Next; qitem_Item != qitem_Item.QHead; qitem_Item = qitem_Item.Next)
            {
                DhDbItemRec itemRec_Item = (DhDbItemRec)qitem_Item.Data;
                if (itemRec_Item.Naam == "brongeometrie fabrikant")
                {
                    DhDbKlasseRec kl_Item_Owner = itemRec_Item.GeefBot();
                    if (HashBotItemData.ContainsKey(kl_Item_Owner.KlasseBasisRec.KlasseEnum))
                    {
                        DhDbBotItemData BotItemData = HashBotItemData[kl_Item_Owner.KlasseBasisRec.KlasseEnum];
                        BotItemData.GeometrieEigItemRec = itemRec_Item;
                        BotItemData.GeometrieEigItemBasisInfo = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo(itemRec_Item, false, true, kl_Item_Owner);

                    }
                }
            }
            // Same scan for specification-typed items with the matching name.
            for (DhDbQueueItem qitem_Item = HC.MemDbpManager.ItemSet.ItemWaardeTypeSet.Verzameling[(int)eItemWaardeType.DhBestek].QOmvatItems.Next; qitem_Item != qitem_Item.QHead; qitem_Item = qitem_Item.Next)
            {
                DhDbItemRec itemRec_Item = (DhDbItemRec)qitem_Item.Data;
                if (itemRec_Item.Naam == "bestekpost fabrikant")
                {
                    DhDbKlasseRec kl_Item_Owner = itemRec_Item.GeefBot();
                    if (HashBotItemData.ContainsKey(kl_Item_Owner.KlasseBasisRec.KlasseEnum))
                    {
                        DhDbBotItemData BotItemData = HashBotItemData[kl_Item_Owner.KlasseBasisRec.KlasseEnum];
                        BotItemData.BestekEigItemRec = itemRec_Item;
                        BotItemData.BestekEigItemBasisInfo = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo(itemRec_Item, false, true, kl_Item_Owner);

                    }
                }
            }
            // Same scan for image-typed items with the matching name.
            for (DhDbQueueItem qitem_Item = HC.MemDbpManager.ItemSet.ItemWaardeTypeSet.Verzameling[(int)eItemWaardeType.DhAfbeeldingen].QOmvatItems.Next; qitem_Item != qitem_Item.QHead; qitem_Item = qitem_Item.Next)
            {
                DhDbItemRec itemRec_Item = (DhDbItemRec)qitem_Item.Data;
                if (itemRec_Item.Naam == "afbeeldingen product")
                {
                    DhDbKlasseRec kl_Item_Owner = itemRec_Item.GeefBot();
                    if (HashBotItemData.ContainsKey(kl_Item_Owner.KlasseBasisRec.KlasseEnum))
                    {
                        DhDbBotItemData BotItemData = HashBotItemData[kl_Item_Owner.KlasseBasisRec.KlasseEnum];
                        BotItemData.AfbeeldingEigItemRec = itemRec_Item;
                        BotItemData.AfbeeldingEigItemBasisInfo = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo(itemRec_Item, false, true, kl_Item_Owner);

                    }
                }
            }
            // A missing item only gives a warning: later that property is not evaluated, its flag
            // stays false, and its count column is left empty.
            foreach (KeyValuePair<DhDbKlasseEnum, DhDbBotItemData> kv in HashBotItemData)
            {
                DhDbBotItemData BotItemData = kv.Value;
                if (BotItemData.GeometrieEigItemRec == null)
                {
                    DhDbLog.LogWarning("VULPBEDPSO_VULPBEDPSO_BOTNOGEOM", DhDbLogSeverity.Warning, "BOT " + BotItemData.KlasseEnum.ToString() + " heeft geen geometrie-data");
                }
                if (BotItemData.BestekEigItemRec == null)
                {
                    DhDbLog.LogWarning("VULPBEDPSO_VULPBEDPSO_BOTNOBSTK", DhDbLogSeverity.Warning, "BOT " + BotItemData.KlasseEnum.ToString() + " heeft geen bestek-data");
                }
                if (BotItemData.AfbeeldingEigItemRec == null)
                {
                    DhDbLog.LogWarning("VULPBEDPSO_VULPBEDPSO_BOTNOAFB", DhDbLogSeverity.Warning, "BOT " + BotItemData.KlasseEnum.ToString() + " heeft geen afbeeldingen");
                }
            }



            //--------------------------------------
            // Verzamel producten en materialen
            //--------------------------------------
            for (int botlk = 0; botlk < arrBouwobjectKlasseEnum.Length; botlk++)
            {
                DhDbKlasseEnum BotEnum = arrBouwobjectKlasseEnum[botlk];

                // Collects the type deelobjects of each BOT class, using the same popularity limit
                // of 96 that applies to companies.
                DhDbKlasseEnAoTypeRec klAoType_Soort = HC.MemDbpManager.KlasseSet.Verzameling[(int)BotEnum].GeefKlasseEnAoTypeRec(AoTypeRec_Do);
                if (klAoType_Soort.QOmvatAlgObjecten != null)
                {
                    for (DhDbQueueItem qitem_Soort = klAoType_Soort.QOmvatAlgObjecten.Next; qitem_Soort != qitem_Soort.QHead; qitem_Soort = qitem_Soort.Next)
                    {
                        DhDbAlgObjectRec SoortRec = (DhDbAlgObjectRec)qitem_Soort.Data;                        
                        if (SoortRec.Populariteit <= 96)
                        {
                            DhDbSoortDo SoortDoConcreet = new DhDbSoortDo(SoortRec);
                            LstSoortDo.Add(SoortDoConcreet);
                            // Dictionary.Add throws if the same type deelobject is reached through
                            // two of the listed classes.
                            HashSoortDo.Add(SoortRec.Id, SoortDoConcreet);
                        }
                    }
                }
            }
            // Sorting by name and then id groups equal names so they can be numbered.
            LstSoortDo.Sort(DhDbSoortDo.CompareSoortDoOpNaamEnId);

            // True when the previous pair compared equal, that is, the element before the current
            // one is inside a run of equal names.
            bool BeschouwHuidigeAls = false;
            for (int sdlk = 1; sdlk < LstSoortDo.Count; sdlk++)
            {
                // Numbers runs of equal names 1, 2, 3 and logs one error when a run ends. For A,
                // A, B: at index 1 the two A's get VolgNr 1 and 2; at index 2 B differs while the
                // flag is true, so "A komt 2 keer voor" is logged. Names that occur once keep
                // VolgNr 0.
                bool HuidigeEqAansluitendVorige = LstSoortDo[sdlk].SoortDoRec.Naam == LstSoortDo[sdlk - 1].SoortDoRec.Naam;
                if (HuidigeEqAansluitendVorige)
                {
                    if (LstSoortDo[sdlk - 1].VolgNr == 0)
                    {
                        LstSoortDo[sdlk - 1].VolgNr = 1;
                    }
                    LstSoortDo[sdlk].VolgNr = LstSoortDo[sdlk - 1].VolgNr + 1;
                }
                else
                {
                    if (BeschouwHuidigeAls)
                    {
                        string HuidigeSoortNaam = LstSoortDo[sdlk - 1].SoortDoRec.Naam;
                        DhDbLog.LogError("VULPBEDPSO_VULPBEDPSO_DOMULTPL", DhDbLogSeverity.Error,
                                     "SoortDo " + HuidigeSoortNaam + " komt " + LstSoortDo[sdlk - 1].VolgNr.ToString() + " keer voor");
                        AantError++;
                    }
                }

                BeschouwHuidigeAls = HuidigeEqAansluitendVorige;
            }


            // Filled by GeefEboBijEboNr with the deelobjects that make up one EBO, and overwritten
            // for every EBO, both before property evaluation and before listing names in the
            // output.
            DhDbAlgObjectRec[] ArrEboRec = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots]; //Tijdelijke buffer


            //Aan:
            //------------------
            DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = true;


            //---------------------------
            // Initialisaties
            //---------------------------
            List<iDhDbZoekDeelOpdracht> arrInitZoekZk, arrZoekZk;
            List<DhDbZkBotZoekMap> lstZkBotZoekMap = null;
            List<DhDbZkDotZoekMap> lstZkDotZoekMap = null;
            // The two out lists are not used further in this method.
            DhDbZoekApi.Initialiseer(null, null, out lstZkBotZoekMap, out lstZkDotZoekMap);



            //---------------------------
            // ZK2 start en prepareer mdbp zoekresultaat
            //---------------------------
            int BotZoekResBufferIndx = 3;
            // All queries below run in this one session; it is closed after the type loop.
            Guid zSessieId = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("MySessie", DhDbKluis2Manager.SuperDatabasePartitieGroepId, false, false);
            // Static search switches that change how the session behaves; they are restored to the
            // opposite values after the type loop.
            DhDbMemDbpZoekSessie.PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN = true;
            DhDbMemDbpZoekSessie.NAZATEN_MEENEMEN_BIJ_DO_ZOEKEN = false;

            //---------------------------
            // ZK2 NietVirgin aan bedrijven
            //---------------------------
            List<DhDbKlasseEnum> bedrLst = new List<DhDbKlasseEnum>(1);
            bedrLst.Add(DhDbKlasseEnum.BEDRF);


            //---------------------------
            // Job Definitions
            //---------------------------
            {
                // The four jobs run in this order on every type: reset, select by type deelobject,
                // propagate, return only companies.
                DhDbResetZoekDeelOpdracht ZoekOpdr1 = new DhDbResetZoekDeelOpdracht();

                // The Guid.Empty entry is a slot; DoIds[0] and DotKlasseEnum are overwritten for
                // each type before the run.
                DhDbDeelObjectCriteriumZoekDeelOpdracht ZoekOpdr2 = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.BOT, true, new Guid[] { Guid.Empty });

                DhDbPropageerZoekDeelOpdracht ZoekOpdr3 = new DhDbPropageerZoekDeelOpdracht();

                DhDbGeefZoekResultaatZoekDeelOpdracht ZoekOpdr4 = new DhDbGeefZoekResultaatZoekDeelOpdracht(bedrLst, false, false);
                

                //---------------------------
                // ZK2 Volledige run
                //---------------------------
                arrInitZoekZk = new List<iDhDbZoekDeelOpdracht>(4);
                // The type loop reaches the criterion job as arrInitZoekZk[1], so the order of
                // these adds must stay.
                arrInitZoekZk.Add(ZoekOpdr1);
                arrInitZoekZk.Add(ZoekOpdr2);
                arrInitZoekZk.Add(ZoekOpdr3);
                arrInitZoekZk.Add(ZoekOpdr4); // alleen bedrijven

                //---------------------------
                // Bedrijf Producten en Materialen
                //---------------------------
                List<DhDbKlasseEnum> botLst = new List<DhDbKlasseEnum>(1);
                // The query for one company's products runs with a single BOT enum slot,
                // overwritten per type in the loop.
                botLst.Add(DhDbKlasseEnum.BOT); //Converteert naar specifieke bot


                //---------------------------
                // Definieer initiële set
                //---------------------------
                List<Guid> geselecteerdeBedrIds = new List<Guid>(1);
                // The slot for the company id, overwritten for each company before the query runs.
                geselecteerdeBedrIds.Add(Guid.Empty);


                //---------------------------
                // Geef Gefilterde Producten ZoekDeelOpdracht
                //---------------------------
                DhDbGeefGefilterdeProductenSetZoekDeelOpdracht ZoekOpdr5 = new DhDbGeefGefilterdeProductenSetZoekDeelOpdracht(botLst, geselecteerdeBedrIds);

                arrZoekZk = new List<iDhDbZoekDeelOpdracht>(1);
                arrZoekZk.Add(ZoekOpdr5);


                //---------------------------
                // ZK2 Volledige run
                //---------------------------
                {

                    DhDbZoekSessie2 ZkSes;
                    // The lookup runs inside the assert argument; the session is expected to hold
                    // exactly one in-memory search session, used to read the EBOs the search
                    // selected.
                    DhDbLog.LogAssert(DhDbZoekSessie2Set.ZoekSessieHash.TryGetValue(zSessieId, out ZkSes), "VULPBEDPSO_VULPBEDPSO_NOZKSES");
                    DhDbLog.LogAssert(ZkSes != null, "VULPBEDPSO_VULPBEDPSO_NULZKSES");
                    DhDbLog.LogAssert(ZkSes.MemDbpZoekSessieList.Count == 1, "VULPBEDPSO_VULPBEDPSO_NOMDBZKSS");
                    DhDbMemDbpZoekSessie MdbpZk = ZkSes.MemDbpZoekSessieList[0];
                    DhDbLog.LogAssert(MdbpZk != null, "VULPBEDPSO_VULPBEDPSO_NULMDBZKSS");

                    // ga alle beschikbare SoortDo langs
                    // maak filtered dataset juist
                    // loop alle bouwobjecten langs daarvan
                    // selecteer bedrijven die bij het bouwobject horen

                    for (int lk = 0; lk < LstSoortDo.Count; lk++)
                    {
                        DhDbSoortDo soortDoConcreet = LstSoortDo[lk];
                        // The type's class gives its BOT class, which picks both the property
                        // items and the per-BOT search data.
                        DhDbKlasseRec soortklasseRec = soortDoConcreet.SoortDoRec.GeefKlasseRec();
                        DhDbKlasseRec botklasseRec = soortklasseRec.BouwobjectKlasse;

                        DhDbBotItemData BotItemData = HashBotItemData[botklasseRec.KlasseBasisRec.KlasseEnum];

                        // ga alle bedrijven langs die bevoegd zijn voor deze soort
                        ((DhDbDeelObjectCriteriumZoekDeelOpdracht)(arrInitZoekZk[1])).DoIds[0] = soortDoConcreet.SoortDoRec.Id;
                        ((DhDbDeelObjectCriteriumZoekDeelOpdracht)(arrInitZoekZk[1])).DotKlasseEnum = soortklasseRec.KlasseBasisRec.KlasseEnum;

                        // Only the first result of the job list is used, and it is cast to a
                        // database result.
                        DhDbDatabaseZoekResultaat DbZkRes = (DhDbDatabaseZoekResultaat)DhDbZoekApi.VerwerkZoekDeelOpdrachten(zSessieId, arrInitZoekZk)[0];

                        // Company results are the BoZoekRes entries from BotZoekRes[3].BoIndex up
                        // to one before BotZoekRes[4].BoIndex. With 10 and 13 that is entries 10,
                        // 11 and 12; equal values give an empty range and skip the type.
                        int iBegin = DbZkRes.BotZoekRes[BotZoekResBufferIndx].BoIndex;
                        int iMax1 = DbZkRes.BotZoekRes[BotZoekResBufferIndx + 1].BoIndex - 1;
                        if (iBegin <= iMax1)
                        {
                            Dictionary<Guid, DhDbEboInfoRec> HashEbo = new Dictionary<Guid, DhDbEboInfoRec>();

                            // The session's BOT row is indexed by the BOT's KlasseEnum minus one.
                            DhDbMemDbpZoekSessieBot MdbpZkBot = MdbpZk.MemDbpZoekSessieBotRow[(int)botklasseRec.KlasseBasisRec.KlasseEnum - 1];
                            DhDbLog.LogAssert(MdbpZkBot.MainZkEboRecList.Count > 0, "VULPBEDPSO_VULPBEDPSO_NOEBOS");
                            // Walks the selected EBOs as a linked list until Next is not a
                            // DhDbZkEboRec, and builds an id-keyed record with property flags for
                            // each.
                            DhDbZkEboRec zkEboRec = MdbpZkBot.MainZkEboRecList.Next as DhDbZkEboRec;
                            while (zkEboRec != null)
                            {
                                DhDbEboInfoRec EboInfoRec = new DhDbEboInfoRec(zkEboRec);
                                HashEbo.Add(zkEboRec.Id, EboInfoRec);

                                // Must run before the evaluations below, which read the
                                // deelobjects of this EBO from ArrEboRec.
                                EboInfoRec.BoRec.GeefEboBijEboNr(EboInfoRec.EboNr, ArrEboRec);


                                if (BotItemData.GeometrieEigItemRec != null)
                                {
                                    // The property counts as present when evaluation returns any
                                    // non-null value, empty strings included.
                                    string GeometrieWaarde = DhDbMemDbpZoekLib.EvalueerEigenschapWaardeVoorEbo(HC.MemDbpManager, EboInfoRec.BoRec, ArrEboRec, botklasseRec, BotItemData.GeometrieEigItemBasisInfo, true);
                                    EboInfoRec.HeeftGeometrie = GeometrieWaarde != null;
                                }
                                if (BotItemData.BestekEigItemRec != null)
                                {
                                    string BestekWaarde = DhDbMemDbpZoekLib.EvalueerEigenschapWaardeVoorEbo(HC.MemDbpManager, EboInfoRec.BoRec, ArrEboRec, botklasseRec, BotItemData.BestekEigItemBasisInfo, true);
                                    EboInfoRec.HeeftBestek = BestekWaarde != null;
                                }
                                if (BotItemData.AfbeeldingEigItemRec != null)
                                {
                                    string AfbeeldingWaarde = DhDbMemDbpZoekLib.EvalueerEigenschapWaardeVoorEbo(HC.MemDbpManager, EboInfoRec.BoRec, ArrEboRec, botklasseRec, BotItemData.AfbeeldingEigItemBasisInfo, true);
                                    EboInfoRec.HeeftAfbeelding = AfbeeldingWaarde != null;
                                }

                                zkEboRec = zkEboRec.Next as DhDbZkEboRec;
                            }
                            DhDbLog.LogAssert(HashEbo.Count > 0, "VULPBEDPSO_VULPBEDPSO_NOEBOSOK");


                            // Capacity is the size of the company slice; only companies found in
                            // HashBedrijf are added.
                            List<DhDbBedrijf> BzrLst = new List<DhDbBedrijf>(iMax1 - iBegin + 1);
                            for (int i = iBegin; i <= iMax1; i++)
                            {
                                Guid bbId = DbZkRes.BoZoekRes[i].BoId;
                                DhDbBedrijf bedrConcreet;
                                // Companies that were dropped earlier (too low popularity, no
                                // owning relation) are not in the hash and land in the error
                                // branch.
                                if (HashBedrijf.TryGetValue(bbId, out bedrConcreet))
                                {
                                    BzrLst.Add(bedrConcreet);
                                }
                                else
                                {
                                    // The abstract company is expected in results and is skipped
                                    // without an error.
                                    if (bbId != DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID)
                                    {
                                        string SoortDoStr = soortDoConcreet.SoortDoRec.MaakAlgObjStrMetType();
                                        DhDbLog.LogError("VULPBEDPSO_VULPBEDPSO_NOBEDRF1", DhDbLogSeverity.Error,
                                                     "Bedrijf " + bbId.ToString() + " gevonden bij Soort-DO " + SoortDoStr + " maar zit niet in hash");
                                        AantError++;
                                    }
                                }
                            }

                            for (int bzrIndx = 0; bzrIndx < BzrLst.Count; bzrIndx++)
                            {
                                DhDbBedrijf Bedrijf = BzrLst[bzrIndx];

                                // Qry Bedrijf met producten
#region Qry Bedrijf met producten
                                ((DhDbGeefGefilterdeProductenSetZoekDeelOpdracht)(arrZoekZk[0])).BedrijfIds[0] = Bedrijf.BedrijfRec.Id;
                                ((DhDbGeefGefilterdeProductenSetZoekDeelOpdracht)(arrZoekZk[0])).BotKlasseEnums[0] = botklasseRec.KlasseBasisRec.KlasseEnum;
                                // Second query: the EBOs of the current BOT that belong to this
                                // one company.
                                DhDbDatabaseZoekResultaat DbZkRes2 = (DhDbDatabaseZoekResultaat)DhDbZoekApi.VerwerkZoekDeelOpdrachten(zSessieId, arrZoekZk)[0];
#endregion Qry Bedrijf met producten

                                // Entries 0 through Count-2 are examined and the last entry is
                                // not; the assert expects at least two entries.
                                int index_Max_BOTs = DbZkRes2.BoZoekRes.Count - 1;
                                DhDbLog.LogAssert(index_Max_BOTs > 0, "VULPBEDPSO_VULPBEDPSO_NOEBOBBED");


                                bool BedrijfSoortRelatieGecreerd = false;
                                DhDbBedrijfSoortDoRelatie BedrijfSoortRelatie = null;

                                // Counts entries skipped because the company has products but the
                                // entry's popularity is above 90.
                                int AantBOTsMetProdGemetenOpBotItmBev = 0;
                                // Counts entries kept for a company without products whose
                                // popularity is at most 90; any such entry gives one error after
                                // the loop.
                                int AantBOTsGeenProdMetPopGrotereDan0 = 0;
                                for (int k = 0; k < index_Max_BOTs; k++)
                                {
                                    DhDbZkBoZoekResultaat ZkBoZoekRes = DbZkRes2.BoZoekRes[k];
                                    bool ZkBoZoekResPopOK = ZkBoZoekRes.Populariteit <= 90;
                                    // For a company without products every entry is linked. For a
                                    // company with products only entries with Populariteit at most
                                    // 90 are linked, and the rest are counted as skipped.
                                    if (Bedrijf.HeeftProducten == false || ZkBoZoekResPopOK)
                                    {
                                        Guid eboId = ZkBoZoekRes.EboId;
                                        // Every EBO from the per-company query must be among the
                                        // EBOs collected for this type above.
                                        DhDbLog.LogAssert(HashEbo.ContainsKey(eboId), "VULPBEDPSO_VULPBEDPSO_EBOLOST");
                                        DhDbEboInfoRec zkEboConcreet = HashEbo[eboId];

                                        // The relation is created on the first linked EBO only, so
                                        // a company with no linked EBOs gets no relation and does
                                        // not count as serving the type.
                                        if (!BedrijfSoortRelatieGecreerd)
                                        {
                                            // The constructor also appends the relation to the
                                            // queues of both the company and the type deelobject,
                                            // which the output and the empty-type check read.
                                            BedrijfSoortRelatie = new DhDbBedrijfSoortDoRelatie(Bedrijf, soortDoConcreet);

                                            DhDbGuidsHashRecord BeSoRel_SearchKey = new DhDbGuidsHashRecord(new Guid[] { Bedrijf.BedrijfRec.Id, soortDoConcreet.SoortDoRec.Id });
                                            // Dictionary.Add throws if the same company and type
                                            // pair is created twice.
                                            HashBedrijfSoortDoRelatie.Add(BeSoRel_SearchKey, BedrijfSoortRelatie);

                                            BedrijfSoortRelatieGecreerd = true;
                                        }

                                        // Links the EBO into the relation and keeps its own queue
                                        // item. The counters below give the per-relation totals
                                        // written to the report.
                                        zkEboConcreet.QHoortBijBedrijfSoortRelatie = BedrijfSoortRelatie.QOmvatEboInfoRecs.VoegAanQToe(zkEboConcreet);
                                        BedrijfSoortRelatie.AantalEbos++;
                                        if(zkEboConcreet.HeeftGeometrie)
                                        {
                                            BedrijfSoortRelatie.AantalEbosMetGeometrie++;
                                        }
                                        if (zkEboConcreet.HeeftBestek)
                                        {
                                            BedrijfSoortRelatie.AantalEbosMetBestek++;
                                        }
                                        if (zkEboConcreet.HeeftAfbeelding)
                                        {
                                            BedrijfSoortRelatie.AantalEbosMetAfbeelding++;
                                        }

                                        if (!Bedrijf.HeeftProducten && ZkBoZoekResPopOK)
                                        {
                                            AantBOTsGeenProdMetPopGrotereDan0++;
                                        }


                                    }
                                    else
                                    {
                                        AantBOTsMetProdGemetenOpBotItmBev++;
                                    }
                                }

                                // One error for each company and type pair, reporting how many
                                // such entries were found.
                                if (AantBOTsGeenProdMetPopGrotereDan0 > 0)
                                {
                                    string BedrijfStr = Bedrijf.BedrijfRec.MaakAlgObjStrMetType();
                                    string SoortDoStr = soortDoConcreet.SoortDoRec.MaakAlgObjStrMetType();
                                    DhDbLog.LogError("VULPBEDPSO_VULPBEDPSO_EBOPOPS2", DhDbLogSeverity.Error,
                                        "Bedrijf " + BedrijfStr + " zonder producten heeft EBO's met te lage BO-populariteit bij SoortDo " + SoortDoStr + ": #" + AantBOTsGeenProdMetPopGrotereDan0.ToString());
                                    AantError++;
                                }
                            }

                            // Set only for types whose query found companies but none of them got
                            // a relation.
                            if (DhDbQueueItem.TelAantalQItemsInQueue(soortDoConcreet.QOmvatBedrijfSoortRelaties) == 0)
                            {
                                soortDoConcreet.AlleBedrijfsRelatiesZijnAfgevallenWegensBoPop = true;
                            }

                        }
                    }


                    // Zoeksessie resetten
                    arrInitZoekZk.RemoveRange(1, 3);

                    DhDbZoekApi.VerwerkZoekDeelOpdrachten(zSessieId, arrInitZoekZk);


                    // Restores the static search switches to the opposite of the values set before
                    // the searches.
                    DhDbMemDbpZoekSessie.PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN = false;
                    DhDbMemDbpZoekSessie.NAZATEN_MEENEMEN_BIJ_DO_ZOEKEN = true;
                }
                DhDbKluis2Manager.CloseZoekSessie(zSessieId);
                DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = false;
            }

            string logPath = DhDbFiler.GeefLogDirPad();
            // Each writer creates or overwrites its file (append false) with the system default
            // encoding.
            StreamWriter FileStDat = new StreamWriter(DhDbFiler.PathCombine(logPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT.xls"), false, Encoding.Default);
            StreamWriter FileVerboseStDat     = new StreamWriter(DhDbFiler.PathCombine(logPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT_VERBOSE.xls"), false, Encoding.Default);
            StreamWriter FileVerboseStDat2    = new StreamWriter(DhDbFiler.PathCombine(logPath, "RAPPORT_VULLING_PER_FABR_PER_SOORT_VERBOSE2.xls"), false, Encoding.Default);

            if (ZelfdeBedrijfNaamTellenPerRegio)
            {
                FileStDat.WriteLine("Fabrikant\tSoort\tBetalend\t#Prod\t#ProdMetCad\t#ProdMetBestek\t#ProdMetFoto");
            }

            // Empty while record numbering is off; otherwise RecNr and a tab are put in front of
            // each verbose summary row.
            string StrRecordNummer = ExtraRecordNummeringInVerboseRapporten ? "RecNr\t" : String.Empty;
            FileVerboseStDat.WriteLine(StrRecordNummer + "Fabrikant\tSoort\tBOT\tBetalend\t#Prod\t#ProdMetCad\t#ProdMetBestek\t#ProdMetFoto");
            FileVerboseStDat2.WriteLine(StrRecordNummer + "Fabrikant\tSoort\tBOT\tBetalend\t#Prod\t#ProdMetCad\t#ProdMetBestek\t#ProdMetFoto");
            int RecNr = 1;
            // Four tabs put the EBO counter of each detail row under the #Prod column and its
            // three ja/nee flags under the three count columns; numbering adds one more tab.
            String ExtraStr_Bedrijf = "\t\t\t\t";
            StrRecordNummer = ExtraRecordNummeringInVerboseRapporten ? RecNr.ToString() + "\t" : String.Empty;
            if (ExtraRecordNummeringInVerboseRapporten)
            {
                ExtraStr_Bedrijf += "\t";
            }



            //---------------------
            // Uitvoer
            //---------------------
            for (int blk = 0; blk < LstBedrijf.Count; blk++)
            {
                // Companies are written in the sorted order from the collection phase.
                DhDbBedrijf HuidigBedrijf = LstBedrijf[blk];

                // Copies the company's relations from its queue into a list so they can be sorted
                // by type print name.
                DhDbQueueItem qitem_Bedrijfsrelaties = HuidigBedrijf.QOmvatBedrijfSoortRelaties.Next;
                List<DhDbBedrijfSoortDoRelatie> LstBedrijfSoortDoRelp = new List<DhDbBedrijfSoortDoRelatie>();
                for (; qitem_Bedrijfsrelaties != qitem_Bedrijfsrelaties.QHead; qitem_Bedrijfsrelaties = qitem_Bedrijfsrelaties.Next)
                {
                    DhDbBedrijfSoortDoRelatie BedrijfSoortDoRelp = (DhDbBedrijfSoortDoRelatie)qitem_Bedrijfsrelaties.Data;
                    LstBedrijfSoortDoRelp.Add(BedrijfSoortDoRelp);
                }

                if (LstBedrijfSoortDoRelp.Count > 0)
                {

                    // Sorting by PrintNaam keeps duplicate type names apart by their VolgNr
                    // suffix, such as "Tegel(1)" before "Tegel(2)".
                    LstBedrijfSoortDoRelp.Sort(DhDbBedrijfSoortDoRelatie.CompareOpSoortDoPrintNaam);

                    for (int rlk = 0; rlk < LstBedrijfSoortDoRelp.Count; rlk++)
                    {
                        DhDbBedrijfSoortDoRelatie BSR = LstBedrijfSoortDoRelp[rlk];
                        // The head of the relation's type queue carries the DhDbSoortDo that
                        // created it, so this recovers the type.
                        DhDbSoortDo HuidgSoortDo = (DhDbSoortDo)BSR.QHoortBijSoortDo.QHead.Data;
                        DhDbKlasseRec HuidgSoortKl = HuidgSoortDo.SoortDoRec.GeefBot(false);
                        DhDbBotItemData BotItemData = HashBotItemData[HuidgSoortKl.KlasseBasisRec.KlasseEnum];


                        // Main report row: company, type, company type. The verbose rows also
                        // carry the record number and the BOT name.
                        string SecondaryOutput = HuidigBedrijf.BedrijfNaamRec.Naam + "\t" + HuidgSoortDo.PrintNaam() + "\t" + HuidigBedrijf.GeefBedrijfTypeString();

                        string TertiaryOutput = StrRecordNummer + HuidigBedrijf.BedrijfNaamRec.Naam + "\t" + HuidgSoortDo.PrintNaam() + "\t" + HuidgSoortKl.KlasseBasisRec.KlasseEnum.ToString() + "\t" + HuidigBedrijf.GeefBedrijfTypeString();

                        String ExtraTonen = String.Empty;
                        // Count columns are written only for companies with products. A column
                        // stays empty, not 0, when the BOT has no item for that property.
                        if (HuidigBedrijf.HeeftProducten)
                        {
                            ExtraTonen = ExtraTonen + "\t" + BSR.AantalEbos.ToString() + "\t";
                            if (BotItemData.GeometrieEigItemRec != null)
                            {
                                ExtraTonen += BSR.AantalEbosMetGeometrie.ToString();
                            }

                            ExtraTonen += "\t";
                            if (BotItemData.BestekEigItemRec != null)
                            {
                                ExtraTonen += BSR.AantalEbosMetBestek.ToString();
                            }

                            ExtraTonen += "\t";
                            if (BotItemData.AfbeeldingEigItemRec != null)
                            {
                                ExtraTonen += BSR.AantalEbosMetAfbeelding.ToString();
                            }
                        }

                        FileStDat.WriteLine(SecondaryOutput + ExtraTonen);
                        FileVerboseStDat.WriteLine(TertiaryOutput + ExtraTonen);
                        FileVerboseStDat2.WriteLine(TertiaryOutput + ExtraTonen);


                        // The second verbose file also lists every linked EBO under its summary
                        // row, numbered from 1 within the relation.
                        if (HuidigBedrijf.HeeftProducten)
                        {
                            DhDbQueueItem qitem_EboTonenUitBedrSoort = BSR.QOmvatEboInfoRecs.Next;

                            int AantDataVndBedrSrt = 0;
                            for (; qitem_EboTonenUitBedrSoort != qitem_EboTonenUitBedrSoort.QHead; qitem_EboTonenUitBedrSoort = qitem_EboTonenUitBedrSoort.Next)
                            {
                                AantDataVndBedrSrt++;
                                DhDbEboInfoRec EboInfoRec = (DhDbEboInfoRec)qitem_EboTonenUitBedrSoort.Data;

                                string EboRegel = AantDataVndBedrSrt.ToString() + "\t";
                                if (EboInfoRec.HeeftGeometrie)
                                {
                                    EboRegel += "ja";
                                }
                                else
                                {
                                    EboRegel += "nee";
                                }
                                EboRegel += "\t";
                                if (EboInfoRec.HeeftBestek)
                                {
                                    EboRegel += "ja";
                                }
                                else
                                {
                                    EboRegel += "nee";
                                }
                                EboRegel += "\t";
                                if (EboInfoRec.HeeftAfbeelding)
                                {
                                    EboRegel += "ja";
                                }
                                else
                                {
                                    EboRegel += "nee";
                                }
                                String DoNamen = "|";
                                EboInfoRec.BoRec.GeefEboBijEboNr(EboInfoRec.EboNr, ArrEboRec);
                                // The deelobject names of the EBO are joined with bars. For two
                                // types named a and b this gives "|a|b|".
                                int AantDots = EboInfoRec.BoRec.GeefBot(true).KlasseBasisRec.AantDeelobjectTypen;
                                for (int dlk = 0; dlk < AantDots; dlk++)
                                {
                                    DhDbAlgObjectRec DoRec = ArrEboRec[dlk];
                                    DoNamen += DoRec.Naam + "|";
                                }
                                EboRegel = EboRegel + "\t" + DoNamen;

                                FileVerboseStDat2.WriteLine(ExtraStr_Bedrijf + EboRegel);
                            }
                        }

                        RecNr++;
                        if (ExtraRecordNummeringInVerboseRapporten)
                        {
                            StrRecordNummer = RecNr.ToString() + "\t";
                        }
                    }
                }
                else
                {
                    // A company that serves no type appears only in the verbose files, with fixed
                    // placeholder text in the type and BOT columns.
                    string TertiaryOutput = StrRecordNummer + HuidigBedrijf.BedrijfNaamRec.Naam + "\t" + "ZZZZZZ" + "\t" + "ZZZ" + "\t" + HuidigBedrijf.GeefBedrijfTypeString();

                    FileVerboseStDat.WriteLine(TertiaryOutput);
                    FileVerboseStDat2.WriteLine(TertiaryOutput);

                    RecNr++;
                    if (ExtraRecordNummeringInVerboseRapporten)
                    {
                        StrRecordNummer = RecNr.ToString() + "\t";
                    }
                }
            }

            //Alle soort-do's die niet gebruikt worden
            for (int gulk = 0; gulk < LstSoortDo.Count; gulk++)
            {
                DhDbSoortDo HuidgSoortDo = LstSoortDo[gulk];
                if (DhDbQueueItem.TelAantalQItemsInQueue(HuidgSoortDo.QOmvatBedrijfSoortRelaties) == 0)
                {
                    DhDbKlasseRec HuidgSoortKl = HuidgSoortDo.SoortDoRec.GeefBot(false);

                    string TertiaryOutput = StrRecordNummer + "ZZZZZZ" + "\t" + HuidgSoortDo.PrintNaam() + "\t" + HuidgSoortKl.KlasseBasisRec.KlasseEnum.ToString() + "\t" + "nee";

                    FileVerboseStDat.WriteLine(TertiaryOutput);
                    FileVerboseStDat2.WriteLine(TertiaryOutput);

                    RecNr++;
                    if (ExtraRecordNummeringInVerboseRapporten)
                    {
                        StrRecordNummer = RecNr.ToString() + "\t";
                    }
                }
            }


            //---------------------
            // Afvoer
            //---------------------

            if (FileStDat != null)
            {
                // Closing flushes the buffered rows; rows written before a failure could be lost
                // if this point is not reached.
                FileStDat.Close();
            }
            if (FileVerboseStDat != null)
            {
                FileVerboseStDat.Close();
            }
            if (FileVerboseStDat2 != null)
            {
                FileVerboseStDat2.Close();
            }
        }



        /// <summary>
        /// One usable company: its name deelobject, its company BO, the two flags read from
        /// properties, and a queue of its type relations.
        /// </summary>
        private class DhDbBedrijf
        {
            internal DhDbAlgObjectRec BedrijfNaamRec;            
            internal DhDbAlgObjectRec BedrijfRec;
            internal DhDbQueueItem QOmvatBedrijfSoortRelaties;

            internal bool UitgebreidTonen;
            internal bool HeeftProducten;
            internal DhDbBedrijf(DhDbAlgObjectRec BedrijfNaamRec, DhDbAlgObjectRec BedrijfRec, bool UitgebreidTonen, bool HeeftProducten)
            {
                this.BedrijfNaamRec = BedrijfNaamRec;
                this.BedrijfRec = BedrijfRec;
                this.UitgebreidTonen = UitgebreidTonen;
                this.HeeftProducten = HeeftProducten;

                // The queue head carries this object so that relation records can lead back to it.
                QOmvatBedrijfSoortRelaties = DhDbQueueItem.MaakQHead(this);

                // Asserts that a company with products is also marked for extended display.
                DhDbLog.LogAssert(!(!UitgebreidTonen & HeeftProducten), "VULPBEDPSOBED_CTR_BEDRTP");
            }
            /// <summary>
            /// Orders by name and then by BO id, which gives a stable order for companies with the
            /// same name.
            /// </summary>
            internal static int CompareBedrijvenOpNaamEnId(DhDbBedrijf Bedrijf1, DhDbBedrijf Bedrijf2)
            {
                int r = Bedrijf1.BedrijfNaamRec.Naam.CompareTo(Bedrijf2.BedrijfNaamRec.Naam);
                if (r == 0)
                {
                    r = Bedrijf1.BedrijfRec.Id.CompareTo(Bedrijf2.BedrijfRec.Id);
                }
                return r;
            }
            /// <summary>
            /// Company type column: "ja" with products, "minimaal" for extended display without
            /// products, "nee" otherwise.
            /// </summary>
            internal string GeefBedrijfTypeString()
            {
                string Result;
                if (HeeftProducten)
                {
                    Result = "ja";
                }
                else
                {
                    if (UitgebreidTonen)
                    {
                        Result = "minimaal";
                    }
                    else
                    {
                        Result = "nee";
                    }
                }
                return Result;
            }
        }
        /// <summary>
        /// One usable type deelobject with its relation queue and its duplicate number.
        /// </summary>
        private class DhDbSoortDo
        {
            internal DhDbAlgObjectRec SoortDoRec;
            /// <summary>
            /// Filled by the DhDbBedrijfSoortDoRelatie constructor; a count of zero means no
            /// company serves this type.
            /// </summary>
            internal DhDbQueueItem QOmvatBedrijfSoortRelaties;
            internal int VolgNr; //0 betekent niet-dubbel. 1 betekent meer-dan-1-dub maar p1. 
            internal bool AlleBedrijfsRelatiesZijnAfgevallenWegensBoPop;
            internal DhDbSoortDo(DhDbAlgObjectRec SoortDoRec)
            {
                this.SoortDoRec = SoortDoRec;
                QOmvatBedrijfSoortRelaties = DhDbQueueItem.MaakQHead(this);
            }
            /// <summary>
            /// Orders by name and then by id, so equal names are neighbours when VolgNr is
            /// assigned.
            /// </summary>
            internal static int CompareSoortDoOpNaamEnId(DhDbSoortDo SoortDo1, DhDbSoortDo SoortDo2)
            {
                int r = SoortDo1.SoortDoRec.Naam.CompareTo(SoortDo2.SoortDoRec.Naam);
                if (r == 0)
                {
                    r = SoortDo1.SoortDoRec.Id.CompareTo(SoortDo2.SoortDoRec.Id);
                }
                return r;
            }

            /// <summary>
            /// Adds the duplicate number in brackets when one is set: "Tegel" with VolgNr 2 prints
            /// as "Tegel(2)".
            /// </summary>
            internal String PrintNaam()
            {
                string Result = SoortDoRec.Naam;
                if (VolgNr != 0)
                {
                    Result += "(" + VolgNr.ToString() + ")";
                }
                return Result;
            }
        }
        /// <summary>
        /// Links one company to one type and counts the EBOs linked to that pair, in total and per
        /// property.
        /// </summary>
        private class DhDbBedrijfSoortDoRelatie
        {
            internal DhDbQueueItem QHoortBijBedrijf;
            internal DhDbQueueItem QHoortBijSoortDo;
            internal DhDbQueueItem QOmvatEboInfoRecs;
            internal int AantalEbos;
            internal int AantalEbosMetGeometrie;
            internal int AantalEbosMetBestek;
            internal int AantalEbosMetAfbeelding;
            /// <summary>
            /// Appends itself to the relation queues of the company and of the type, and opens its
            /// own queue for EBO records.
            /// </summary>
            internal DhDbBedrijfSoortDoRelatie(DhDbBedrijf Bedrijf, DhDbSoortDo SoortDo)
            {
                QHoortBijBedrijf = Bedrijf.QOmvatBedrijfSoortRelaties.VoegAanQToe(this);
                QHoortBijSoortDo = SoortDo.QOmvatBedrijfSoortRelaties.VoegAanQToe(this);
                QOmvatEboInfoRecs = DhDbQueueItem.MaakQHead(this);
            }
            /// <summary>
            /// Compares the types' print names with String.CompareTo, which is culture-sensitive.
            /// </summary>
            internal static int CompareOpSoortDoPrintNaam(DhDbBedrijfSoortDoRelatie Rec1, DhDbBedrijfSoortDoRelatie Rec2)
            {
                String P1 = ((DhDbSoortDo)Rec1.QHoortBijSoortDo.QHead.Data).PrintNaam();
                String P2 = ((DhDbSoortDo)Rec2.QHoortBijSoortDo.QHead.Data).PrintNaam();

                return P1.CompareTo(P2);
            }
        }
        /// <summary>
        /// One EBO found for a type: its BO, its EBO number within that BO, and whether each
        /// property has a value.
        /// </summary>
        private class DhDbEboInfoRec
        {
            internal DhDbAlgObjectRec BoRec;
            internal UInt16 EboNr;
            internal bool   HeeftGeometrie;
            internal bool HeeftBestek;
            internal bool HeeftAfbeelding;

            /// <summary>
            /// The queue item that links this EBO into the relation it was last added to.
            /// </summary>
            internal DhDbQueueItem QHoortBijBedrijfSoortRelatie;

            /// <summary>
            /// Copies only the BO and EBO number; the flags are set by the caller after evaluation.
            /// </summary>
            internal DhDbEboInfoRec(DhDbZkEboRec ZkEbo)
            {
                BoRec = ZkEbo.ZkBoRec.BoRec;
                EboNr = ZkEbo.EboNr;
            }
        }

        /// <summary>
        /// Per BOT class, the property items for geometry, specification and images, plus the basic
        /// info used to evaluate them. A null item means the BOT lacks that property.
        /// </summary>
        private class DhDbBotItemData
        {
            internal DhDbKlasseEnum KlasseEnum;
            internal DhDbItemRec           GeometrieEigItemRec;
            internal DhDbEigenschapBasisInfo    GeometrieEigItemBasisInfo;
            internal DhDbItemRec           BestekEigItemRec;
            internal DhDbEigenschapBasisInfo    BestekEigItemBasisInfo;
            internal DhDbItemRec           AfbeeldingEigItemRec;
            internal DhDbEigenschapBasisInfo    AfbeeldingEigItemBasisInfo;

            internal DhDbBotItemData(DhDbKlasseEnum KlasseEnum)
            {
                this.KlasseEnum = KlasseEnum;
            }
        }
    }


}
