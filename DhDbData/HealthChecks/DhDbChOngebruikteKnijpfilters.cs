/*
 * Finds KnijpFilterBouwobject objects (KFBOs) in the in-memory database whose opbouwrelaties queue
 * is empty and can log them as warnings, sorted by abbreviation and name. For a non-BinFile
 * database it then runs an SQL query and compares, by sorted Guid, the KFBOs without an
 * opbouwrelatie in the physical database against the in-memory set. Next it checks that those
 * objects can be removed and, when the global delete flag is set, deletes them. IsCheckFysDb is
 * the gate for the physical checks and the deletion, and each failing step clears it. Errors
 * accumulate in the caller's AantError, and a final query verifies that no unused KFBOs remain in
 * the physical database.
 */
using System;
using System.Collections.Generic;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using System.Data.Common;
using DorviNo;

namespace DhDbData.HealthChecks
{
    internal class DhDbChOngebruikteKnijpfilters
    {

        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbChOngebruikteKnijpfilters(DhDbOpdrachtHealthCheck HC) 
        { 
            this.HC = HC; 
        }
        /// <summary>
        /// Passed to MaakAoIdVerzamelingList, which splits the unused ids into several id
        /// collections using this length.
        /// </summary>
        private const int MaxStringLengteVoorAoIdVerzameling = 2500;

  
        /// <summary>
        /// ForceerCrash is set only when a deletion starts. HcNaam, ExtraLogInfo and ExtraErrorInfo
        /// are passed in by the caller.
        /// </summary>
        internal void CheckOngebruikteKnijpfilters(string HcNaam, DhDbKluisDatabase DB, DbCommand Command, 
                                                    ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo)
        {
            bool IsBinBestand = DB.IsBinFile;
            if (!IsBinBestand)
                Command.Parameters.Clear(); // voorkom dat eerdere params mee overgezet worden naar volgende queries 

            bool ControleerMetRapportage = DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_RAPPORTAGE;
            bool ControleerMetVerwijderen = DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN;

            // Deletion is refused with a Fatal exception before any scanning for a BinFile, for a
            // database version that may not be changed, and for a connection to a temporary copy.
            if (ControleerMetVerwijderen)
            {
                if (IsBinBestand)
                    throw new DhDbException("CHONGKFBOS_CHONGKFBOS_KILBLMAGBNF", DhDbLogSeverity.Fatal, "Mag ongebruikte knijpfilters niet verwijderen als Database is BinFile", null);
                HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();      // mag niet wijzigen aan DB versies ouder dan minimaal vereiste

                if (DB.IsConnectieNaarTijdelijkDb)
                    throw new DhDbException("CHONGKFBOS_CHONGKFBOS_KILBLMAGKOP", DhDbLogSeverity.Fatal, "Mag ongebruikte knijpfilters niet verwijderen uit kopie van echte Database", null);
            }

            int AantOngebruiktKFBO = 0;

            string SqlSelectAoId1VanKFBOsZonderOpbouwRelaties = null;
            List<string> DeelVerzamelingenAoIds = null;

            List<DhDbAlgObjectRec> OngebruikteAoRecLst = new List<DhDbAlgObjectRec>();

            List<DhDbTabel> Tabellen = DhDbDataManager.DataModel().Tabellen;

            // Stap 1: controleer ongebruikte KFBO's in MemDb

            DhDbAlgObjectTypeRec KfboAoType = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.KnijpFilterBouwobject];

            // Visits every class/object-type relation of the KFBO type; relations without an
            // object queue are skipped.
            for (int i = 0; i < KfboAoType.RelatieAoType2KlasseEnAoType.Length; i++)
            {
                DhDbKlasseEnAoTypeRec AoTp2kls = KfboAoType.RelatieAoType2KlasseEnAoType[i];

                if (AoTp2kls.QOmvatAlgObjecten != null)
                {
                    for (DhDbQueueItem qAo = AoTp2kls.QOmvatAlgObjecten.Next; qAo != qAo.QHead; qAo = qAo.Next)
                    {
                        DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)qAo.Data;
                        // An empty opbouwrelaties queue is the criterion for an unused KFBO.
                        if (DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatOpbouwRelaties))
                        {
                            AantOngebruiktKFBO++;
                            OngebruikteAoRecLst.Add(AoRec);

                            // Merk op: als er geen OpbouwRelaties zijn dan kunnen er ook geen Instanties zijn, Boomkinderen en DeelobjectRelaties
                            DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatBoomkinderen), "CHONGKFBOS_CHONGKFBOS_HASBMKND");
                            DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatInstantieBouwobjecten), "CHONGKFBOS_CHONGKFBOS_HASINST");
                            DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatKnijpFilters), "CHONGKFBOS_CHONGKFBOS_HASKFBO");
                            DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(AoRec.QOmvatDeelobjectRelaties), "CHONGKFBOS_CHONGKFBOS_HASDOR");

                        }
                    }
                }
            }

            DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_NTOTERR", DhDbLogSeverity.Trace,
                "Totaal " + AantOngebruiktKFBO + " ongebruikte knijpfilters gevonden");

            if (ControleerMetRapportage)
            {
                // Sorted here for readable output; it is sorted again by Id before the comparison
                // with the physical database.
                OngebruikteAoRecLst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
                for (int i = 0; i < OngebruikteAoRecLst.Count; i++)
                {

                    string ongebrKFBO = OngebruikteAoRecLst[i].MaakAlgObjStrMetType();
                    string Extra = "KFBO " + ongebrKFBO + " wordt niet gebruikt door enige opbouw";

                    DhDbLog.LogWarning("CHONGKFBOS_CHONGKFBOS_NOTUSESRT", DhDbLogSeverity.Warning, Extra);
                }
            }


            if (!IsBinBestand)
            {
                // Tables and fields are taken by fixed index from the data model, so the query
                // depends on that model's table and field order.
                DhDbTabel T00 = Tabellen[0];                 // algemene objecten
                DhDbVeld T00_Id = T00.Velden[0];             // is een veld met AO-id
                DhDbVeld T00_AoTp = T00.Velden[8];           // geeft AO-type aan
                DhDbTabel T15 = Tabellen[15];                // opbouwrelaties
                DhDbVeld T15_BouwobId = T15.Velden[2];       // bouwobject-id van de opbouwrelatie

                // The LEFT OUTER JOIN with an "Is Null" test on the relation side selects ids of
                // KFBO-type objects that have no opbouwrelatie row.
                SqlSelectAoId1VanKFBOsZonderOpbouwRelaties =
                    "SELECT AO1." + T00_Id.Naam + " FROM " + T00.Naam + " AS AO1 "
                    + "LEFT OUTER JOIN " + T15.Naam + " AS OR1 ON AO1." + T00_Id.Naam + " = OR1." + T15_BouwobId.Naam
                    + " WHERE AO1." + T00_AoTp.Naam + "=" + (int)DhDbAlgObjectType.KnijpFilterBouwobject + " AND OR1." + T15_BouwobId.Naam + " Is Null;";
            }

            bool IsDbVerwijd1 = false;

            // The physical comparison runs only if the in-memory scan found at least one unused
            // KFBO.
            bool IsCheckFysDb = AantOngebruiktKFBO > 0;

            if (IsCheckFysDb && IsBinBestand)
            {
                DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_BNFLIPVFDB", DhDbLogSeverity.Trace, "Zal fysieke DB niet checken want ik werk op een BinFile");
                IsCheckFysDb = false;
            }

            if (IsCheckFysDb)
            {
                OngebruikteAoRecLst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpId);

                Command.CommandText = SqlSelectAoId1VanKFBOsZonderOpbouwRelaties;

                // The in-memory count is passed as the expected result size for this query.
                List<Object[]> KFBOIdsReclst = DB.QueryLeesSet(Command, 1, -1, OngebruikteAoRecLst.Count);

                // A count mismatch stops the physical path, so no deletion happens.
                if (KFBOIdsReclst.Count != OngebruikteAoRecLst.Count)
                {
                    DhDbLog.LogError("CHONGKFBOS_CHONGKFBOS_CHKAANT", DhDbLogSeverity.Error,
                        "Aantal ongebruikte KFBOs in MemDb=" + OngebruikteAoRecLst.Count + ", aantal ongebruikte KFBOs in DB=" + KFBOIdsReclst.Count);
                    AantError++;
                    IsCheckFysDb = false;
                }
                else
                {
                    List<Guid> OngebruikteKfbosDb = new List<Guid>(OngebruikteAoRecLst.Count);
                    for (int i = 0; i < OngebruikteAoRecLst.Count; i++)
                    {
                        Guid LeesdKfbo = (Guid)KFBOIdsReclst[i][0];
                        OngebruikteKfbosDb.Add(LeesdKfbo);
                    }
                    // Both lists are now in Id order and are compared position by position. This
                    // relies on List<Guid>.Sort and CompareAlgObjectsOpId ordering Guids the same
                    // way.
                    OngebruikteKfbosDb.Sort();

                    int CountOngebruikt = 0;
                    // For example, in-memory ids [a,b,c] against database ids [a,c,d] differ at
                    // two positions, so CountOngebruikt = 2.
                    for (int i = 0; i < OngebruikteAoRecLst.Count; i++)
                    {
                        if (OngebruikteAoRecLst[i].Id != OngebruikteKfbosDb[i])
                            CountOngebruikt++;
                    }
                    if (CountOngebruikt == 0)
                    {
                        DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_CHKFKFBOSOK", DhDbLogSeverity.Trace,
                            "Sets ongebruikte KFBOs in MemDb en in DB zijn gelijk : #=" + OngebruikteAoRecLst.Count);

                        // Stap 3: maak de verzameling van ongebruikte op te ruimen KFBO's
                        DeelVerzamelingenAoIds = DhDbLibVerwijderAOsUitFdb.MaakAoIdVerzamelingList(OngebruikteKfbosDb, MaxStringLengteVoorAoIdVerzameling);
                    }
                    else
                    {
                        DhDbLog.LogError("CHONGKFBOS_CHONGKFBOS_CHKFKFBOSNOK", DhDbLogSeverity.Error,
                            "Sets ongebruikte KFBOs wijken " + CountOngebruikt + " keer af : #=" + OngebruikteAoRecLst.Count);
                        AantError++;
                        IsCheckFysDb = false;
                    }
                }
            }

            if (IsCheckFysDb)
            {
                // Returns an error count; any nonzero value blocks deletion.
                int AantError2 = DhDbLibVerwijderAOsUitFdb.CheckAlgObjectenZijnVerwijderbaarUitFdb(DeelVerzamelingenAoIds,
                    Tabellen, HC.MemDbpManager, DB, Command);

                if (AantError2 != 0)
                {
                    AantError += AantError2;
                    IsCheckFysDb = false;
                }
            }
            if (ControleerMetVerwijderen)
            {
                // Reaching this branch with deletion requested means either no unused KFBOs were
                // found or an error occurred, and the assert checks that one of these holds.
                if (!IsCheckFysDb)
                {
                    bool stopVzPatchDb = false;
                    if (AantOngebruiktKFBO == 0)
                    {
                        DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_STOP1", DhDbLogSeverity.Trace, "Zal database NIET aanpassen want geen ongebruikte KFBOs gevonden");
                        stopVzPatchDb = true;
                    }

                    if (AantError != 0)
                    {
                        DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_STOP2", DhDbLogSeverity.Trace, "Zal database NIET aanpassen wegens " + AantError + " fouten (excl. ongebruikte KFBO's)");
                        stopVzPatchDb = true;
                    }

                    DhDbLog.LogAssert(stopVzPatchDb, "CHONGKFBOS_CHONGKFBOS_STOP3");
                }
                else
                {
                    // Set before deletion starts, so it is already true for the caller if
                    // VerwijderAlgObjectenUitFdb throws.
                    ForceerCrash = true;
                   
                    // stap 5: verwijder de objecten uit FDB
                    DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_STARTDEL", DhDbLogSeverity.Trace, "Start verwijderen FDB-objecten");
                    DhDbLibVerwijderAOsUitFdb.VerwijderAlgObjectenUitFdb(DeelVerzamelingenAoIds, Tabellen, DB, Command);
                    IsDbVerwijd1 = true;
                    DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_EINDDEL", DhDbLogSeverity.Trace, "Einde verwijderen FDB-objecten");
                }
            }

            if (!IsBinBestand)
            {
                // Nog eenmaal de DB checken
                if (AantOngebruiktKFBO == 0 || (IsDbVerwijd1 && IsCheckFysDb))
                {
                    Command.CommandText = SqlSelectAoId1VanKFBOsZonderOpbouwRelaties;

                    List<Object[]> KFBOIdsReclst = DB.QueryLeesSet(Command, 1, -1, -1);  // -1, -1 voor ALLE resultaten
                    
                    if (KFBOIdsReclst.Count == 0)
                    {
                        DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_CHKFKFBOSOKLAST", DhDbLogSeverity.Trace,
                            "Sets ongebruikte KFBOs MemDb en DB zijn 0");
                    }
                    else
                    {

                        DhDbLog.LogError("CHONGKFBOS_CHONGKFBOS_CHKAANTLAST", DhDbLogSeverity.Error,
                            "Aantal ongebruikte KFBOs in MemDb=" + 0 + ", aantal ongebruikte KFBOs in DB=" + KFBOIdsReclst.Count);
                        AantError++;
                        IsCheckFysDb = false;
                    }
                }
            }


            // Reports the in-memory count found in step 1, whether or not those KFBOs were
            // deleted.
            DhDbLog.LogTrace("CHONGKFBOS_CHONGKFBOS_NONGBRKFBO", DhDbLogSeverity.Trace,
                "Aantal ongebruikte knijpfilters=" + AantOngebruiktKFBO);

        }
    }
}
