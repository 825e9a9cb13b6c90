/*
 * Checks the searchable flag (IsZoekbaar) on the eigenschap records of every item of type
 * Eigenschap and Eis in the in-memory database, and can correct it. Each item gets two passes over
 * its eigenschappen. The first pass logs rule violations on filter objects and wrongly overruled
 * flags. It also collects the bouwobjecten reached through deelobjecten of the item's own class
 * that carry a searchable eigenschap. The second pass works out, for each eigenschap on an object
 * outside that class, whether it should be searchable, and compares that with the stored flag.
 * Mismatches are counted and optionally traced; when fixing is on, each is written back with one
 * parameterised UPDATE, prepared once and reused.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    // Eigenschapzoekbaarheid bij bouwobjecten
    // Eis: Objectbeschrijvende Eigenschappen zijn ZOEKBAAR of NIET-Zoekbaar, afhankelijk van de volgende regels
    // Eig-OBO is ZOEKBAAR als het Eig-bijbehorende-Item niet-zoekbaar is en als de laatst-bijgewerkte (of toegevoegde) kopie van Eig-OBO
    // bij BO(s) hoort die ook bij E-OBO(s) hoort en die niet FBO/KFBO is
    // Met andere woorden: E-OBO is zoekbaar als deze op DIEPTE geassocieerd wordt met het geassocieerde BOUWOBJECT van E-OBO
    // Eig-OBO moet NIET-zoekbaar zijn in alle andere gevallen
    internal class DhDbFxEigZoekbaarheid
    {
        #region Globals ---------------------------------------------------------------------------

        /// <summary>
        /// Owning health-check run; its MemDbpManager supplies the in-memory item types, items and
        /// objects read here, and its database partition is asked whether changes are allowed.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbFxEigZoekbaarheid(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }
        #endregion

        #region FixEigenschappenZoekbaarheid ------------------------------------------------------
        /// <summary>
        /// AantError grows by one for every rule violation and every failed update and is never
        /// reset here. ForceerCrash is set to true when the UPDATE command is first prepared, which
        /// is before the first database write, and is not cleared again in this method.
        /// </summary>
        internal void FixEigenschappenZoekbaarheid(string HcNaam, DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo)
        {
            // Globals ----------------------------------------
            bool ZelfFixen = false; // setting
            // Reporting only decides whether the trace lines for each mismatch are written;
            // mismatches are counted either way.
            bool RapporteerWijzigingen = DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_RAPPORTAGE;
            // Fixing enables both the database guards below and the UPDATE statements in Stap 3.
            bool FixenMogelijk = DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN;
            // The three switches are appended to the start trace so the log shows in which mode
            // the check ran.
            string BoolStr = " " + DhDbTools.Bools2String(new bool[] { RapporteerWijzigingen, FixenMogelijk, ZelfFixen });
            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_START", DhDbLogSeverity.Debug, "Start Healthcheck " + HcNaam + BoolStr);
            // Sets the database kind on the SQL builder before DhDbSqlBouwer is used to add
            // parameters further down.
            DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);
            
            int AantTeFixen = 0;
            int AantGeslaagdFix = 0;
            int AantGefaaldFix = 0;
            // Stays true until the first mismatch that must be fixed prepares the UPDATE text and
            // column fields, so no command is built when nothing needs fixing.
            bool PreparatieSql = true;
            
            // Column descriptors are filled once during that preparation and reused to build the
            // parameters of every later update.
            DhDbVeld KolDoId = null;
            DhDbVeld KolItId = null;
            DhDbVeld KolZoekbaarheidOverruled = null;
            // These guards run before the scan starts, so a database that may not be changed stops
            // the check before any analysis rather than part-way through the updates.
            if (FixenMogelijk && !ZelfFixen)
            {
                if (DB.IsBinFile) throw new DhDbException("FXEIGZKBH_FXEIGZKBH_FIXMAGBNF", DhDbLogSeverity.Crash, "Mag Database niet wijzigen als het een BinFile is", null);
                HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();
                if (DB.IsConnectieNaarTijdelijkDb) throw new DhDbException("FXEIGZKBH_FXEIGZKBH_FIXMAGKOP", DhDbLogSeverity.Crash, "Mag Database niet wijzigen als het een kopie van de echte Database is", null);
                Command.Parameters.Clear();
            }

            // Fixen uitvoeren en/of in Log opnemen, plus statistieken bijwerken ---------------------
            
            // Search for errors in Bouwobjecten ------------------------------------
            Dictionary<Guid, DhDbAlgObjectRec> VolinstMetKfboDict = new Dictionary<Guid, DhDbAlgObjectRec>();
            // Only items of these two types are examined; all other item types are left alone.
            foreach(DhDbItemType ExtraItemType in new [] {DhDbItemType.Eigenschap, DhDbItemType.Eis})
            {                
                DhDbItemTypeRec ItemTypeRec = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)(ExtraItemType)];                                
                DhDbLog.LogAssert(ItemTypeRec.QOmvatItems != null, "FXEIGZKBH_FXEIGZKBH_NOITEMQH");
                // The queues are circular with a head sentinel: iteration starts at Next and stops
                // when it is back at QHead, so an empty queue gives no iterations.
                for (DhDbQueueItem ExtItemQi = ItemTypeRec.QOmvatItems.Next; ExtItemQi != ExtItemQi.QHead; ExtItemQi = ExtItemQi.Next)
                {
                    DhDbItemRec ExtItemRec = (DhDbItemRec)ExtItemQi.Data;
                    DhDbKlasseRec ItKlasseRec = ExtItemRec.HoortBijKlasse;
                    DhDbLog.LogAssert(ItKlasseRec != null, "FXEIGZKBH_FXEIGZKBH_NODOT");
                    // Item-level flag; when it is set, the Stap 1.5 check can never fire for this
                    // item.
                    bool ItZoekbaarheidOverruled = (ExtItemRec.ItemVlaggen & (uint)DhDbItemVlag.IsZoekbaar) != 0;
                    DhDbEigenschapRec ItOmvatEigRec = ExtItemRec.ItemContainerEigenschap;
                    DhDbLog.LogAssert(ItOmvatEigRec != null, "FXEIGZKBH_FXEIGZKBH_NOICEIG");
                    // The flag of the item's container eigenschap is the reference value that
                    // in-class eigenschappen are compared with in Stap 1.5.
                    bool ItOmvatEigZoekbaarheidOverruled = (ItOmvatEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar) != 0;
                    string Item_DammyStringNaam = ExtItemRec.MaakItemStr();
                    // Once any eigenschap of this item triggers Stap 1.5, this stays true and Stap
                    // 3 is skipped for the whole item. Stap 1 and Stap 2 still run for the item's
                    // remaining eigenschappen.
                    bool AoZoekbaarheidOverruled = false;
                    
                    // The dictionary is per item; clearing it keeps bouwobjecten collected for a
                    // previous item from making this item's eigenschappen searchable.
                    VolinstMetKfboDict.Clear();
                    DhDbLog.LogAssert(ExtItemRec.QOmvatObjecten != null, "FXEIGZKBH_FXEIGZKBH_NOEIGQH");
                    for(DhDbQueueItem ExtEigQi = ExtItemRec.QOmvatObjecten.Next; ExtEigQi != ExtEigQi.QHead; ExtEigQi = ExtEigQi.Next)
                    {
                        DhDbEigenschapRec OboEigRec = (DhDbEigenschapRec)ExtEigQi.Data;
                        bool ExtEigZoekbaarheidOverruled = (OboEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar) != 0;
                        // Stap 1: controleer of KnijpFilterBouwobjecten en FilterBouwobjecten wel goede eig hebben
                        DhDbAlgObjectRec AlgObjRec = (DhDbAlgObjectRec)OboEigRec.QHoortBijAlgObject.QHead.Data;
                        // True when the object carrying this eigenschap belongs to the same class
                        // as the item.
                        bool AoBijKlasse = AlgObjRec.GeefKlasseRec() == ItKlasseRec;
                        bool AoIsDoOrIDo = AlgObjRec.AlgObjectType == DhDbAlgObjectType.Deelobject || AlgObjRec.AlgObjectType == DhDbAlgObjectType.InstantieDeelobject;
                        bool AoKanEbosHebben = AlgObjRec.KanEbosHebben();
                        // A KFBO eigenschap must be searchable; a violation is only logged here,
                        // never fixed, and Stap 3 skips KFBOs.
                        if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                        {
                            if (!ExtEigZoekbaarheidOverruled)
                            {
                                string AoTekst = AlgObjRec.MaakAlgObjStrMetType();
                                DhDbLog.LogError("FXEIGZKBH_FXEIGZKBH_KFBOZKBR", DhDbLogSeverity.Error, "Eigenschap moet zoekbaar zijn voor KFBO: " + AoTekst + Item_DammyStringNaam);
                                AantError++;
                            }
                        }
                        // An FBO carrying any eigenschap is an error whatever its flag.
                        if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                        {
                            string AoTekst = AlgObjRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("FXEIGZKBH_FXEIGZKBH_FBOEIG", DhDbLogSeverity.Error, "FBO " + AoTekst + " mag geen eigenschapen dragen, maar heeft toch eigenschap: " + Item_DammyStringNaam);
                            AantError++;
                        }
                        // Stap 1.5: indien de zoekbaarheid ten onrechte overruled is, wordt het item overgeslagen
                        if (!ItZoekbaarheidOverruled && !(ExtEigZoekbaarheidOverruled == ItOmvatEigZoekbaarheidOverruled) && AoBijKlasse && (AoIsDoOrIDo || AoKanEbosHebben))
                        {
                            // Fires only when all of these hold: the item is not itself overruled,
                            // the eigenschap flag differs from the container eigenschap flag, and
                            // the object is in the item's class and is a DO or IDO or can have
                            // EBOs. Example: container flag false and eigenschap flag true, on an
                            // in-class deelobject, gives this error.
                            string KopEigTekst = AlgObjRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("FXEIGZKBH_FXEIGZKBH_ZBROVERL", DhDbLogSeverity.Error, "Zoekbaarheid is ten onrechte overruled in eigenschap " + KopEigTekst + Item_DammyStringNaam + ", Item " + Item_DammyStringNaam + " wordt geskipt");
                            AantError++;
                            // This blocks Stap 3 for the entire item, not just for this
                            // eigenschap.
                            AoZoekbaarheidOverruled = true;
                        }
                        // Stap 2: ALS OBO-eigenschap ZOEKBAAR: vul VolinstMetKfboDict
                        if (ExtEigZoekbaarheidOverruled && AoBijKlasse && AoIsDoOrIDo)
                        {
                            // Only searchable eigenschappen on an in-class DO or IDO reach this
                            // point. Each deelobject relation leads through its owning
                            // deelobject-item relation to a bouwobject.
                            DhDbLog.LogAssert(AlgObjRec.QOmvatDeelobjectRelaties != null, "FXEIGZKBH_FXEIGZKBH_NODORQH1");
                            for (DhDbQueueItem CurQi = AlgObjRec.QOmvatDeelobjectRelaties.Next; CurQi != CurQi.QHead; CurQi = CurQi.Next)
                            {
                                DhDbDeelobjectRelatieRec AoDoRec = (DhDbDeelobjectRelatieRec)CurQi.Data;
                                DhDbDeelobjectItemRelatieRec AoDoiRec = (DhDbDeelobjectItemRelatieRec)(AoDoRec.QDeelobjectItemRelatieOwnerRef.Owner);
                                DhDbAlgObjectRec AoBoRec = AoDoiRec.HoortBijBouwobject;
                                if (AoBoRec.KanEbosHebben())
                                {
                                    // The indexer assignment stores a bouwobject reached through
                                    // several deelobjecten only once and does not throw on
                                    // duplicates.
                                    VolinstMetKfboDict[AoBoRec.Id] = AoBoRec;
                                }
                            }
                        }
                    }
                    
                    // Stap 3: verwerk ExtEigRecs voor AOs die niet bij de klasse horen en geen FBO of KFBO zijn
                    if (!AoZoekbaarheidOverruled)
                    {
                        // This second pass over the same queue needs the dictionary completed by
                        // the first pass, which is why the work is split into two loops.
                        for (DhDbQueueItem ExtEigQi = ExtItemRec.QOmvatObjecten.Next; ExtEigQi != ExtEigQi.QHead; ExtEigQi = ExtEigQi.Next)
                        {
                            DhDbEigenschapRec ExtEigRec =  (DhDbEigenschapRec)ExtEigQi.Data;                            
                            DhDbAlgObjectRec AlgObjRec = (DhDbAlgObjectRec)ExtEigRec.QHoortBijAlgObject.QHead.Data;
                            bool AoBijKlasse = AlgObjRec.GeefKlasseRec() == ItKlasseRec;
                            bool AoIsFboOrKfbo = AlgObjRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject || AlgObjRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject;
                            // Only objects outside the item's class that are not FBO or KFBO get a
                            // derived flag; in-class eigenschappen are only checked in Stap 1.5.
                            if (!AoBijKlasse && !AoIsFboOrKfbo)
                            {
                                bool ObjBeschrijvendeTxt = (ExtEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar) != 0;
                                bool EisZouZoekBaarMoeten = false;
                                bool GebruiktInBoContext = false;
                                bool AoIsDoOrIDo = AlgObjRec.AlgObjectType == DhDbAlgObjectType.Deelobject || AlgObjRec.AlgObjectType == DhDbAlgObjectType.InstantieDeelobject;
                                bool AoKanEbosHebben = AlgObjRec.KanEbosHebben();
                                // Stap 3: maak DhDbAlgObjectRec-referentie voor BO(EV) die zoekbaar zou moeten zijn
                                DhDbAlgObjectRec BoVSpecificatieRec = null;
                                // An object that can have EBOs counts as used in BO context. It
                                // should be searchable exactly when its own Id was collected in
                                // Stap 2.
                                if (AoKanEbosHebben)
                                {
                                    GebruiktInBoContext = true;
                                    if(VolinstMetKfboDict.ContainsKey(AlgObjRec.Id))
                                    {
                                        EisZouZoekBaarMoeten = true;
                                        BoVSpecificatieRec = AlgObjRec;
                                    }
                                }
                                else if (AoIsDoOrIDo)
                                {
                                    DhDbLog.LogAssert(AlgObjRec.QOmvatDeelobjectRelaties != null, "FXEIGZKBH_FXEIGZKBH_NODORQH2");
                                    // For a DO or IDO outside the class, it should be searchable
                                    // if any of its bouwobjecten that can have EBOs was collected.
                                    // The first hit breaks the loop, so BoVSpecificatieRec is the
                                    // first such bouwobject in queue order.
                                    for (DhDbQueueItem DoLevCurQi = AlgObjRec.QOmvatDeelobjectRelaties.Next; DoLevCurQi != DoLevCurQi.QHead; DoLevCurQi = DoLevCurQi.Next)
                                    {
                                        DhDbDeelobjectRelatieRec AoDoRec = (DhDbDeelobjectRelatieRec)DoLevCurQi.Data;
                                        DhDbDeelobjectItemRelatieRec AoDoiRec = (DhDbDeelobjectItemRelatieRec)(AoDoRec.QDeelobjectItemRelatieOwnerRef.Owner);
                                        DhDbAlgObjectRec AoBoRec = AoDoiRec.HoortBijBouwobject;
                                        if (AoBoRec.KanEbosHebben())
                                        {
                                            GebruiktInBoContext = true;
                                            if (VolinstMetKfboDict.ContainsKey(AoBoRec.Id))
                                            {
                                                EisZouZoekBaarMoeten = true;
                                                BoVSpecificatieRec = AoBoRec;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Example: an in-class DO D with a searchable eigenschap leads to
                                // bouwobject B, so B is collected. This item's eigenschap on B has
                                // its flag clear, which gives expected true, stored false, a
                                // mismatch, and an update to true.
                                if (EisZouZoekBaarMoeten != ObjBeschrijvendeTxt) // eisZouZoekbaar != zoekbaar
                                {
                                    // Counted even when fixing is off, so the statistics line
                                    // reports every mismatch found.
                                    AantTeFixen++;
                                    if (RapporteerWijzigingen)
                                    {
                                        string OboEigStr = AlgObjRec.MaakAlgObjStrMetType();
                                        if (EisZouZoekBaarMoeten)
                                        {
                                            // BoVSpecificatieRec is non-null here because it is
                                            // always assigned together with EisZouZoekBaarMoeten =
                                            // true.
                                            string BovspecStr = BoVSpecificatieRec.MaakAlgObjStrMetType();
                                            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_MKZKBR", DhDbLogSeverity.Debug, "Eigenschap " + OboEigStr + Item_DammyStringNaam + " moet zoekbaar worden wegens BO " + BovspecStr);
                                        }
                                        else if (GebruiktInBoContext)
                                        {
                                            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_MKNZKBR1", DhDbLogSeverity.Debug, "In BO-context gebruikte eigenschap " + OboEigStr + Item_DammyStringNaam + " moet niet-zoekbaar worden");
                                        }
                                        else 
                                        {
                                            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_MKNZKBR2", DhDbLogSeverity.Debug, "Niet in BO-context gebruikte eigenschap " + OboEigStr + Item_DammyStringNaam + " moet niet-zoekbaar worden");
                                        }
                                    }
                                    if (FixenMogelijk)
                                    {
                                        // Moet gefixt worden
                                        int AantInDb;
                                        if (PreparatieSql)
                                        {
                                            // Bereid command en parameters voor
                                            if (!ZelfFixen)
                                            {
                                                DhDbTabel ObetracTab = DhDbDataManager.DataModel().Tabellen[(int)(DhDbTabellen.Eigenschap)];
                                                KolDoId = ObetracTab.Velden[(int)(DhDbTabelEigenschap.AlgObjectId)];
                                                KolItId = ObetracTab.Velden[(int)(DhDbTabelEigenschap.EigenschapItemId)];
                                                KolZoekbaarheidOverruled = ObetracTab.Velden[(int)(DhDbTabelEigenschap.Zoekbaar)];                                                
                                                // The WHERE clause on AlgObjectId and
                                                // EigenschapItemId selects one eigenschap row; the
                                                // value parameter carries the derived flag. The
                                                // placeholder names come from the same column Naam
                                                // values used for the parameters below.
                                                Command.CommandText = "UPDATE " + ObetracTab.Naam + " SET " + KolZoekbaarheidOverruled.Naam + "=@" + KolZoekbaarheidOverruled.Naam + " WHERE " + KolDoId.Naam + "=@" + KolDoId.Naam + " AND " + KolItId.Naam + "=@" + KolItId.Naam + ";";
                                                // Set before the first update runs, so a later
                                                // failure is reported with the crash flag already
                                                // raised.
                                                ForceerCrash = true;
                                            }
                                            PreparatieSql = false;
                                        }
                                        if (ZelfFixen)
                                        {
                                            // In this path no statement is run and the change
                                            // counts as one affected row.
                                            AantInDb = 1;
                                        }
                                        else
                                        {
                                            // Parameters opbouwen
                                            Command.Parameters.Clear();
                                            // Parameters are rebuilt for every row after the clear
                                            // above, in the same order as the placeholders: value,
                                            // object id, item id.
                                            DhDbSqlBouwer.ParameterToevoegen(Command, KolZoekbaarheidOverruled, EisZouZoekBaarMoeten);
                                            object KolDoId_Obj = DhDbDataManager.GuidToObject(AlgObjRec.Id, false, "HC-FXEIGZKBH-AoId");
                                            DhDbSqlBouwer.ParameterToevoegen(Command, KolDoId, KolDoId_Obj);
                                            object KolItId_Obj = DhDbDataManager.GuidToObject(ExtItemRec.Id, false, "HC-FXEIGZKBH-ItemId");
                                            DhDbSqlBouwer.ParameterToevoegen(Command, KolItId, KolItId_Obj);
                                            // Returns the number of affected rows.
                                            AantInDb = DB.QueryNietLees(Command);
                                        }
                                        // Only exactly one affected row counts as success; zero or
                                        // more than one counts as a failed fix and an error.
                                        if (AantInDb == 1)
                                        {
                                            AantGeslaagdFix++;
                                        }
                                        else
                                        {
                                            AantGefaaldFix++;
                                            AantError++;
                                            string OboEigStr = AlgObjRec.MaakAlgObjStrMetType();
                                            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_DBWYZERR", DhDbLogSeverity.Debug, "Poging wijzigen zoekbaarheid van eigenschap " + OboEigStr + Item_DammyStringNaam + ", maar result-aantal=" + AantInDb.ToString());
                                        }
                                    }            
                                }                                
                                
                            }
                        }
                    }
                }
            }
            DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_STATS1", DhDbLogSeverity.Debug, "Aantal te corrigeren eigenschappen: " + AantTeFixen.ToString());
            if (FixenMogelijk)
            {
                DhDbLog.LogTrace("FXEIGZKBH_FXEIGZKBH_STATS2", DhDbLogSeverity.Debug, "Aantal geslaagde fixes=" + AantGeslaagdFix.ToString() + ", aantal gefaalde fixes=" + AantGefaaldFix.ToString());
                // When fixing is on, each counted mismatch goes into exactly one of the two
                // counters. Example: 3 mismatches, 2 rows updated and 1 update hitting zero rows
                // gives 3 = 2 + 1.
                DhDbLog.LogAssert(AantTeFixen == AantGeslaagdFix + AantGefaaldFix, "FXEIGZKBH_FXEIGZKBH_STATSNOK");
            }
        }
        #endregion // FixEigenschappenZoekbaarheid
    }
}
