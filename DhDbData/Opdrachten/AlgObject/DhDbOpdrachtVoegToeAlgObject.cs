/*
 * Inserts one algobject as a row in the algobject table and then registers it in the memory
 * database. BewerkDatabase verifies the addition with the memory set and converts the record's
 * values to database form through ConverteerAoVeldWaarden. It then either builds a parameterised
 * INSERT or reuses one from the Db's cache, in a slot chosen by whether CYLEBEX info columns are
 * present. In a multi-partition database the row is keyed on a fresh Tid, with the object Id as
 * Fid and the partition's Pid, and references to other algobjects are written as their Tids;
 * otherwise the Id is the key. The memory set receives the record and Tid only after the INSERT
 * succeeded.
 */
namespace DhDbData.Opdrachten.AlgObject
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using DorviNo;
    using ValleZa;
    using DhDbData.MemoryDb;

    /// <summary>
    /// Opdracht: AlgObject toevoegen aan de database (d.w.z. een record in
    /// de DhDbTs_AlgObject-tabel, en indien multipartitie een record in de
    /// DhDbTs_AlgObject-FID-tabel)
    /// </summary>
    internal class DhDbOpdrachtVoegToeAlgObject : AldeRenOpdrachtVoegToe
    {
        #region private data
        /// <summary>
        /// Record whose values fill the INSERT parameters on every call and which is handed to the
        /// memory set afterwards.
        /// </summary>
        private DhDbAlgObject Record;
        /// <summary>
        /// Passed unchanged to VerifieerVoegToeDoorUser; the trace shows it as InstMag.
        /// </summary>
        private bool StaInstantieToe;
        #endregion private data

        #region constructors van een instantie
        // -------------------------------------------------
        /// <summary>
        /// Construeert een DhDbOpdrachtVoegToeAlgObject
        /// </summary>
        /// <param name="o">Te beheren algobject</param>
        /// <param name="StaInstantieToe">
        /// Bepaalt of het toevoegen van het object daadwerkelijk toegestaan is tot zover het attributen-gedeelte aangaat
        /// </param>
        /// <param name="niveau">
        /// Indicatie over gewenste diepgang van informatie; 1-basis, 2=deelobjectlijst+intag, 3=deelobjecten/intags
        /// </param>
        internal DhDbOpdrachtVoegToeAlgObject(DhDbAlgObject o, bool StaInstantieToe, byte niveau = 0)
        {
            // niveau defaults to 0 when the caller leaves it out.
            this.Record = o;
            base.mActieDbpNivo = niveau;
            this.StaInstantieToe = StaInstantieToe;

            DhDbLog.LogTrace(
                "OPDRVOEGTOEALGOBJECT_CTOR_ALGEMEEN",
                AldeRenOpdrachtVoegToe.TraceLevelFysDb,
                "Maak DB-opdracht:VOTO-AO,id=" +
                o.Id.ToString() + ",InstMag=" + StaInstantieToe.ToString() + ",Nivo=" + niveau.ToString());
            // Same shared static trace level as in the other opdrachten: this constructor traces
            // at the current level and then sets it to DBL_IO for later constructors.
            AldeRenOpdrachtVoegToe.TraceLevelFysDb = DhDbLogSeverity.DBL_IO;
        }
        #endregion constructors van een instantie

        /// <summary>
        /// Bewerkt de opdracht: updaten fysieke db o.m. op basis
        /// van de informatie dd in de fysieke DB werd gevonden
        /// </summary>
        /// <param name="Db">Kluisdatabase waarin gewerkt wordt</param>
        /// <param name="IMemDbpManager">In te lezen tabel (inclusief beheerder memorydatabase)</param>
        // -------------------------------------------------
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRVOEGTOEALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEALGOBJECT_BEWERKDB_MEMDBISNULL");

            DhDbMemDbpManager o = (DhDbMemDbpManager)IMemDbpManager;
            bool IsMultiPartitieDb = o.IsMultiPartitieDb;
            // Read once, so the column set, the cache slot and the parameter count all follow the
            // same value within one call.
            bool CylebexInfoAanwezig = o.CylebexInfoAanwezig;

            // Verifieer of AO kan worden toegevoegd
            o.AlgObjectSet.VerifieerVoegToeDoorUser(this.Record, this.StaInstantieToe, true);
            // Separate cache slots are used because the statement with the CYLEBEX columns has three
            // more parameters.
            eDhDbReuseDbCommand ReuseDbCommand = CylebexInfoAanwezig ?
                eDhDbReuseDbCommand.AO_VOTO_incl_WCTinfo : eDhDbReuseDbCommand.AO_VOTO_excl_WCTinfo;
            // A null means no INSERT exists yet for this slot; the flag then drives building,
            // caching after success and disposing on failure.
            DbCommand VoegToeCmd = Db.GetReuseDbCommand(ReuseDbCommand);
            bool RuimVoegToeCmdOp = VoegToeCmd == null;
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort); // Zet DbSoort weg, nodig voor zetten parameter
            // The partition's Pid is fetched once and written as the Pid parameter in both the new
            // and the reused command.
            object PidAlsObject = o.DBPartitie.HPidAlsObject;
            // Generated before the try so the very same Tid goes into the INSERT and into
            // VoegToeDoorUser; in single-partition it is Guid.Empty and no Tid column is written.
            Guid Tid = IsMultiPartitieDb ? Guid.NewGuid() : Guid.Empty;

            // --------------------------------------
            // Update de databases, de conversies van de waarden zo vroeg mogelijk
            // (exceptie);de relevante SQL applyen,indien nodig eenmalig de opdracht opbouwen
            // --------------------------------------
            try
            {
                // Overzetten attributen van het toe te voegen algobject
                object ObjVolgNr;
                string DbFlexData;
                object DefinitieBouwobjectIdOfTid;
                object DefinitieBouwobjectXid;
                object BoomouderAlgObjectIdOfTid;
                object KnijpObjectIdOfTid;
                object ObjCylebexDatum;
                // The outputs are used by both the build and the reuse branch, keeping the mapping
                // of empty values to null in one place.
                this.ConverteerAoVeldWaarden(
                    o,
                    out ObjVolgNr,
                    out DbFlexData,
                    out DefinitieBouwobjectIdOfTid,
                    out DefinitieBouwobjectXid,
                    out BoomouderAlgObjectIdOfTid,
                    out KnijpObjectIdOfTid,
                    out ObjCylebexDatum);
                if (RuimVoegToeCmdOp) // VoegToe-command-object nog niet aangemaakt: maak aan
                {
                    DhDbTabel DhDbTsAlgObject = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.AlgObject];
                    DhDbVeld DhDbTsAlgObjFldVolgNr = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.VolgNr];
                    DhDbVeld DhDbTsAlgObjFldKlasseId = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.KlasseId];
                    DhDbVeld DhDbTsAlgObjFldNaam = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Naam];
                    DhDbVeld DhDbTsAlgObjFldSynoniemen = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Synoniemen];
                    DhDbVeld DhDbTsAlgObjFldAlgObjectType = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.AlgObjectType];
                    DhDbVeld DhDbTsAlgObjFldPopulariteit = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Populariteit];
                    DhDbVeld DhDbTsAlgObjFldFlexData = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.FlexData];
                    // These four reference columns depend on the key mode: Tid columns, with
                    // DefinitieBouwobjectXFid for the external reference, in multi-partition, and
                    // Id columns, with DefinitieBouwobjectXid, otherwise.
                    DhDbVeld DhDbTsAlgObjFldBoomouderAlgObjectId;
                    DhDbVeld DhDbTsAlgObjFldDefinitieBouwobjectIntern;
                    DhDbVeld DhDbTsAlgObjFldDefinitieBouwobjectExtern;
                    DhDbVeld DhDbTsAlgObjFldKnijpObjectId;
                    DhDbVeld DhDbTsAlgObjFldSvgBeschikbaar = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.BCB];
                    DhDbVeld DhDbTsAlgObjFldCylebexVoorbereid = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.CYLEBEX];
                    // Stay null when CYLEBEX info is absent; they are then neither added to the
                    // column list nor given parameters.
                    DhDbVeld DhDbTsAlgObjCylebexFldDatum = null;
                    DhDbVeld DhDbTsAlgObjCylebexFldGebruiker = null;
                    DhDbVeld DhDbTsAlgObjCylebexFldOpmerking = null;
                    if (CylebexInfoAanwezig)
                    {
                        DhDbTsAlgObjCylebexFldDatum = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.CYLEBEX_datum];
                        DhDbTsAlgObjCylebexFldGebruiker = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.CYLEBEX_gebruiker];
                        DhDbTsAlgObjCylebexFldOpmerking = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.CYLEBEX_opmerking];
                    }

                    // The list fixes the INSERT's column order; parameters added below and values
                    // set positionally in the reuse branch must follow it exactly. Example:
                    // single-partition without CYLEBEX info gives Id plus 13 columns, 14
                    // parameters; multi-partition with it gives 3 key columns plus 13 plus 3, 19
                    // parameters.
                    List<DhDbVeld> ParametersList = new List<DhDbVeld>();
                    DhDbVeld TidVeld;
                    DhDbVeld FidVeld;
                    DhDbVeld PidVeld;
                    DhDbVeld IdVeld;
                    if (IsMultiPartitieDb)
                    {
                        TidVeld = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Tid];
                        FidVeld = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Fid];
                        PidVeld = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Pid];
                        // In multi-partition the row has no Id column; the object's Id is written
                        // into Fid instead.
                        IdVeld = null;
                        ParametersList.Add(TidVeld);
                        ParametersList.Add(FidVeld);
                        ParametersList.Add(PidVeld);
                        DhDbTsAlgObjFldBoomouderAlgObjectId = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.BoomouderAlgObjectTid];
                        DhDbTsAlgObjFldDefinitieBouwobjectIntern = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.DefinitieBouwobjectTid];
                        DhDbTsAlgObjFldDefinitieBouwobjectExtern = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.DefinitieBouwobjectXFid];
                        DhDbTsAlgObjFldKnijpObjectId = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.KnijpObjectTid];
                    }
                    else
                    {
                        TidVeld = null;
                        FidVeld = null;
                        PidVeld = null;
                        IdVeld = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.Id];
                        ParametersList.Add(IdVeld);
                        DhDbTsAlgObjFldBoomouderAlgObjectId = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.BoomouderAlgObjectId];
                        DhDbTsAlgObjFldDefinitieBouwobjectIntern = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.DefinitieBouwobjectId];
                        DhDbTsAlgObjFldDefinitieBouwobjectExtern = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.DefinitieBouwobjectXid];
                        DhDbTsAlgObjFldKnijpObjectId = DhDbTsAlgObject.Velden[(int)DhDbTabelAlgObject.KnijpObjectId];
                    }

                    ParametersList.Add(DhDbTsAlgObjFldVolgNr);
                    ParametersList.Add(DhDbTsAlgObjFldKlasseId);
                    ParametersList.Add(DhDbTsAlgObjFldNaam);
                    ParametersList.Add(DhDbTsAlgObjFldSynoniemen);
                    ParametersList.Add(DhDbTsAlgObjFldAlgObjectType);
                    ParametersList.Add(DhDbTsAlgObjFldPopulariteit);
                    ParametersList.Add(DhDbTsAlgObjFldFlexData);
                    ParametersList.Add(DhDbTsAlgObjFldBoomouderAlgObjectId);
                    ParametersList.Add(DhDbTsAlgObjFldDefinitieBouwobjectIntern);
                    ParametersList.Add(DhDbTsAlgObjFldDefinitieBouwobjectExtern);
                    ParametersList.Add(DhDbTsAlgObjFldKnijpObjectId);
                    ParametersList.Add(DhDbTsAlgObjFldSvgBeschikbaar);
                    ParametersList.Add(DhDbTsAlgObjFldCylebexVoorbereid);
                    if (CylebexInfoAanwezig)
                    {
                        ParametersList.Add(DhDbTsAlgObjCylebexFldDatum);
                        ParametersList.Add(DhDbTsAlgObjCylebexFldGebruiker);
                        ParametersList.Add(DhDbTsAlgObjCylebexFldOpmerking);
                    }

                    // Column names and parameter names come from the same list, so they pair up by
                    // position.
                    string SqlTxt =
                        "INSERT INTO [" +
                        DhDbTsAlgObject.Naam +
                        "] (" +
                        DhDbSqlBouwer.MaakVeldenOpsomming(ParametersList, VeldenOpsomming.KommaGescheiden) +
                        ") VALUES (" +
                        DhDbSqlBouwer.MaakVeldenOpsomming(ParametersList, VeldenOpsomming.KommaGescheidenParameter) +
                        ")";
                    // KlasseId is converted here only for a new command; in the reuse branch
                    // ParameterZettenGuid converts it.
                    object KlasseIdObj = DhDbDataManager.GuidToObject(this.Record.KlasseId, false, "VOTO-AO-KlasseId");
                    VoegToeCmd = Db.CreateDbCommand();
                    VoegToeCmd.CommandText = SqlTxt;
                    if (IsMultiPartitieDb)
                    {
                        object TidObj = DhDbDataManager.GuidToObject(Tid, false, "VOTO-AO-Tid");
                        object AoIdObj = DhDbDataManager.GuidToObject(this.Record.Id, false, "VOTO-AO-Fid");
                        // Key parameters are added first, in the same order as in ParametersList.
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, TidVeld, TidObj);
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, FidVeld, AoIdObj);
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, PidVeld, PidAlsObject);
                    }
                    else
                    {
                        object AoIdObj = DhDbDataManager.GuidToObject(this.Record.Id, false, "VOTO-AO-Id");
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, IdVeld, AoIdObj);
                    }

                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldVolgNr, ObjVolgNr);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldKlasseId, KlasseIdObj);
                    // Naam, Synoniemen, AlgObjectType and Populariteit are passed as the record
                    // holds them, without the empty-to-null mapping done for other values.
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldNaam, this.Record.Naam);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldSynoniemen, this.Record.Synoniemen);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldAlgObjectType, this.Record.AlgObjectType);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldPopulariteit, this.Record.Populariteit);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldFlexData, DbFlexData);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldBoomouderAlgObjectId, BoomouderAlgObjectIdOfTid);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldDefinitieBouwobjectIntern, DefinitieBouwobjectIdOfTid);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldDefinitieBouwobjectExtern, DefinitieBouwobjectXid);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldKnijpObjectId, KnijpObjectIdOfTid);
                    // The DoelApplicaties flags are reduced to two booleans for the BCB and
                    // CYLEBEX columns, which are written whether or not CYLEBEX info is present.
                    bool bDoelApplicatieBCB = DhDbAlgObject.BevatDoelApplicaties(
                        this.Record.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.BCB);
                    bool bDoelApplicatieCYLEBEX = DhDbAlgObject.BevatDoelApplicaties(
                        this.Record.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldSvgBeschikbaar, bDoelApplicatieBCB);
                    DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjFldCylebexVoorbereid, bDoelApplicatieCYLEBEX);
                    if (CylebexInfoAanwezig)
                    {
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjCylebexFldDatum, ObjCylebexDatum);
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjCylebexFldGebruiker, this.Record.CYLEBEX_gebruiker);
                        DhDbSqlBouwer.ParameterToevoegen(VoegToeCmd, DhDbTsAlgObjCylebexFldOpmerking, this.Record.CYLEBEX_opmerking);
                    }
                }
                else // VotoCmd-object was eerder aangemaakt: nu alleen parameterwaarden zetten
                {
                    // Each ParameterZetten call advances p, so values land by position; a new
                    // column needs the same place here, in the list and among the added
                    // parameters.
                    int p = 0;
                    if (IsMultiPartitieDb)
                    {
                        DhDbSqlBouwer.ParameterZettenGuid(VoegToeCmd, ref p, Tid, false, "VOTO-AO-Tid");
                        DhDbSqlBouwer.ParameterZettenGuid(VoegToeCmd, ref p, this.Record.Id, false, "VOTO-AO-Fid");
                        // Pid is already an object, so it is set without a Guid conversion.
                        DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, PidAlsObject);
                    }
                    else
                    {
                        DhDbSqlBouwer.ParameterZettenGuid(VoegToeCmd, ref p, this.Record.Id, false, "VOTO-AO-Id");
                    }

                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, ObjVolgNr);
                    DhDbSqlBouwer.ParameterZettenGuid(VoegToeCmd, ref p, this.Record.KlasseId, false, "VOTO-AO-KlasseId");
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.Naam);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.Synoniemen);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.AlgObjectType);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.Populariteit);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, DbFlexData);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, BoomouderAlgObjectIdOfTid);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, DefinitieBouwobjectIdOfTid);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, DefinitieBouwobjectXid);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, KnijpObjectIdOfTid);
                    bool bDoelApplicatieBCB = DhDbAlgObject.BevatDoelApplicaties(
                        this.Record.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.BCB);
                    bool bDoelApplicatieCYLEBEX = DhDbAlgObject.BevatDoelApplicaties(
                        this.Record.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, bDoelApplicatieBCB);
                    DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, bDoelApplicatieCYLEBEX);
                    if (CylebexInfoAanwezig)
                    {
                        DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, ObjCylebexDatum);
                        DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.CYLEBEX_gebruiker);
                        DhDbSqlBouwer.ParameterZetten(VoegToeCmd, ref p, this.Record.CYLEBEX_opmerking);
                    }
                }

                // Executed once per call, with either the newly built or the reused command.
                BewerkDatabaseMetSql(Db, o.DBPartitie, VoegToeCmd);

                AldeRenOpdracht.WisParameters(VoegToeCmd);

                // Plaats SQL-object in de cache, indien daar nog geen rekening wordt gehouden
                if (RuimVoegToeCmdOp)
                {
                    // Only a command built in this call is stored; a reused one is already in the
                    // cache.
                    Db.SetReuseDbCommand(ReuseDbCommand, VoegToeCmd);
                }
            }
            catch (Exception e)
            {
                // In geval van exceptie, eventuele resources d.m.v. Disposen, en
                // throw de Exception door naar een hoger nivo...
                if (RuimVoegToeCmdOp)
                {
                    // Only a command created in this call is disposed; the Db is then asked to
                    // dispose its reusable commands and the error is rethrown as a DhDbException
                    // with severity DBL_NOK, the original exception inside.
                    AldeRenOpdracht.DisposeCommand(VoegToeCmd);
                }

                Db.DisposeAlleReusableDbCommands();
                DhDbException x = new DhDbException(
                    "OPDRVOEGTOEALGOBJECT_BEWERKDB_FAAL",
                    DhDbLogSeverity.DBL_NOK,
                    "Uitvoering opdracht voegtoe-algobject faalt",
                    e);
                throw x;
            }

            // Actualiseer MemDbp
            o.AlgObjectSet.VoegToeDoorUser(this.Record, Tid);

            // Runs last, after both the physical insert and the memory update.
            this.UpdateCurDbNivo(DhDbFunctie.ObjectToegevoegd);
        }

        /// <summary>
        /// Turns the record's empty markers into null and, in multi-partition, translates
        /// references from object Id to Tid through GetTidAdhvId on the memory set; MemDbpManager
        /// is the manager BewerkDatabase received.
        /// </summary>
        private void ConverteerAoVeldWaarden(
                        DhDbMemDbpManager MemDbpManager,
                        out object ObjVolgNr,
                        out string DbFlexData,
                        out object DefinitieBouwobjectIdOfTid,
                        out object DefinitieBouwobjectXid,
                        out object BoomouderAlgObjectIdOfTid,
                        out object KnijpObjectIdOfTid,
                        out object ObjCYLEBEX_datum)
        {
            bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            // A VolgNr of 0 is written as null; for example 0 gives null and 17 gives the boxed
            // uint 17.
            if (this.Record.VolgNr == 0)
            {
                ObjVolgNr = null;
            }
            else
            {
                ObjVolgNr = this.Record.VolgNr;
            }

            // Compares the field mFlexData: an empty string becomes null, a null takes the else
            // branch and stays null, any other text is written unchanged.
            if (this.Record.mFlexData == string.Empty)
            {
                DbFlexData = null;
            }
            else
            {
                DbFlexData = this.Record.mFlexData;
            }

            // At most one of the two outputs is set: Guid.Empty gives both null, an internal
            // reference fills only the Id-or-Tid column, an external one fills only the Xid column
            // with the raw Id, never translated to a Tid. VeldenArrayNaarInfoObject reads this
            // back the same way and throws when both columns are filled.
            if (this.Record.DefinitieBouwobjectId == Guid.Empty)
            {
                DefinitieBouwobjectIdOfTid = null;
                DefinitieBouwobjectXid = null;
            }
            else if (this.Record.DefinitieBouwobjectIsIntern)
            {
                Guid DbId;
                if (IsMultiPartitieDb)
                {
                    // An internal definition reference is stored as the referenced algobject's
                    // Tid, looked up in the memory set.
                    DbId = MemDbpManager.AlgObjectSet.GetTidAdhvId(this.Record.DefinitieBouwobjectId);
                }
                else
                {
                    DbId = this.Record.DefinitieBouwobjectId;
                }

                DefinitieBouwobjectIdOfTid = DhDbDataManager.GuidToObject(DbId, false, "VOTO-AO-DefinitieBo");
                DefinitieBouwobjectXid = null;
            }
            else
            {
                DefinitieBouwobjectIdOfTid = null;
                DefinitieBouwobjectXid = DhDbDataManager.GuidToObject(this.Record.DefinitieBouwobjectId, false, "VOTO-AO-DefinitieBoX");
            }

            // Guid.Empty means no tree parent and is written as null; any other value becomes an
            // Id or, in multi-partition, a Tid.
            if (this.Record.BoomouderAlgObjectId == Guid.Empty)
            {
                BoomouderAlgObjectIdOfTid = null;
            }
            else
            {
                Guid DbId;
                if (IsMultiPartitieDb)
                {
                    DbId = MemDbpManager.AlgObjectSet.GetTidAdhvId(this.Record.BoomouderAlgObjectId);
                }
                else
                {
                    DbId = this.Record.BoomouderAlgObjectId;
                }

                BoomouderAlgObjectIdOfTid = DhDbDataManager.GuidToObject(DbId, false, "VOTO-AO-Boomouder");
            }

            // Same rule as for the tree parent: Guid.Empty becomes null, otherwise an Id or a Tid.
            if (this.Record.KnijpObjectId == Guid.Empty)
            {
                KnijpObjectIdOfTid = null;
            }
            else
            {
                Guid DbId;
                if (IsMultiPartitieDb)
                {
                    DbId = MemDbpManager.AlgObjectSet.GetTidAdhvId(this.Record.KnijpObjectId);
                }
                else
                {
                    DbId = this.Record.KnijpObjectId;
                }

                KnijpObjectIdOfTid = DhDbDataManager.GuidToObject(DbId, false, "VOTO-AO-KnijpObject");
            }

            // A date equal to DhDbAlgObject.CYLEBEX_DATUM_QUATANO is written as null; any other
            // value of the field mCYLEBEX_datum is passed on unchanged.
            if (this.Record.mCYLEBEX_datum == DhDbAlgObject.CYLEBEX_DATUM_QUATANO)
            {
                ObjCYLEBEX_datum = null;
            }
            else
            {
                ObjCYLEBEX_datum = this.Record.mCYLEBEX_datum;
            }
        }
    }
}
