/*
 * Writes a change to one AlgObject record to the database and then mirrors it in the in-memory
 * set. BewerkDatabase first has the in-memory set verify the change. It then picks a cached
 * command id from the change mode and the CYLEBEX flag, and either builds a new parameterized
 * UPDATE or refills the cached one, both in the same fixed field order. ConverteerAoVeldwaarden
 * turns the record's values into their database form: empty values stay null, and references
 * become Tids in a multi-partition database. Only after the UPDATE returns without error are the
 * in-memory set and the current database level updated.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObject
{
    /// <summary>
    /// One queued change. Modus decides which column groups the UPDATE touches, from a single
    /// reference group up to all columns with Alles.
    /// </summary>
    internal class DhDbOpdrachtWijzigAlgObject
        : AldeRenOpdrachtWijzig
    {
        /// <summary>
        /// Holds the changed values. Its Id is the key in a single-partition database, and it is
        /// handed to the in-memory set after the write.
        /// </summary>
        private DhDbAlgObject Record;
        /// <summary>
        /// The constructor asserts this is never Onbepaald. Every branch in BewerkDatabase and
        /// ConverteerAoVeldwaarden reads it.
        /// </summary>
        private DhDbWijzigModusAlgObject Modus;

        /// <summary>
        /// niveau is stored as this command's database level in the inherited mActieDbpNivo.
        /// </summary>
        internal DhDbOpdrachtWijzigAlgObject(DhDbAlgObject o, DhDbWijzigModusAlgObject wijzigmodus, byte niveau)
        {
            DhDbLog.LogAssert(wijzigmodus != DhDbWijzigModusAlgObject.Onbepaald, "OPDRWIJZIGALGOBJECT_CTOR_WIJZMOD");
            Record = o;
            Modus = wijzigmodus;
            mActieDbpNivo = niveau;

            // TraceLevelFysDb is a level shared through the base type. The first command
            // constructed traces at whatever level it then holds, and the next line sets it to
            // DebugExtremelyVerbose for every later one.
            DhDbLog.LogTrace("OPDRWIJZIGALGOBJECT_CTOR_ALGEMEEN", AldeRenOpdrachtWijzig.TraceLevelFysDb
                             , "Maak DB-opdracht:WIJZ-AO,id=" + o.Id.ToString() + ",Modus=" + wijzigmodus.ToString()
                             + ",Nivo=" + niveau.ToString());
            AldeRenOpdrachtWijzig.TraceLevelFysDb = DhDbLogSeverity.DebugExtremelyVerbose;
        }

        /// <summary>
        /// Works in three stages: verification against the in-memory set, the UPDATE, then the
        /// in-memory change. Any exception before WijzigDoorUser leaves the in-memory set
        /// untouched, because that call comes after the try block.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRWIJZIGALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGALGOBJECT_BEWERKDB_MEMDBISNULL");
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            // Both flags come from the manager. They steer the column offsets, the value matched
            // in WHERE, and which cached command is taken.
            bool MultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            bool WCTinfoAanwezig = MemDbpManager.CylebexInfoAanwezig;

            // Done before any SQL text or parameter is built, so the SQL builder calls below work
            // with this database's kind.
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // The returned set record supplies the Tid for the key and is later handed to
            // WijzigDoorUser together with Record.
            DhDbAlgObjectRec SetRecord = MemDbpManager.AlgObjectSet.VerifieerWijzigDoorUser(Record, Modus, true);

            // In a multi-partition database the WHERE column is matched against the set record's
            // Tid; otherwise it is matched against the record's own Id.
            Guid WijzigId;
            if (MultiPartitieDb)
            { WijzigId = SetRecord.Tid; }
            else
            { WijzigId = Record.Id; }

            eDhDbReuseDbCommand CommandId;
            // Each mode plus the CYLEBEX flag maps to its own cached command, because the SQL text
            // differs per combination and a cached command is reused only with the same parameter
            // layout.
            switch (Modus)
            {
                case DhDbWijzigModusAlgObject.Alles:
                    CommandId = WCTinfoAanwezig ? eDhDbReuseDbCommand.AO_WIJZ_Alles_incl_WCTinfo
                                                : eDhDbReuseDbCommand.AO_WIJZ_Alles_excl_WCTinfo;
                    break;
                case DhDbWijzigModusAlgObject.Boomouder:
                    CommandId = eDhDbReuseDbCommand.AO_WIJZ_Boomouder;
                    break;
                case DhDbWijzigModusAlgObject.Definitie:
                    CommandId = eDhDbReuseDbCommand.AO_WIJZ_Definitie;
                    break;
                case DhDbWijzigModusAlgObject.KnijpObject:
                    CommandId = eDhDbReuseDbCommand.AO_WIJZ_KnijpObject;
                    break;
                // An unknown mode trips the assertion and falls back to the all-fields command id
                // that includes WCT info.
                default:
                    DhDbLog.LogAssert(false, "OPDRWIJZIGALGOBJECT_BEWERKDB_WIJZMODUS");
                    CommandId = eDhDbReuseDbCommand.AO_WIJZ_Alles_incl_WCTinfo;
                    break;
            }

            // A null result means no command is cached yet for this id. NieuwCommand then decides
            // three things: build or refill, whether to cache the command afterwards, and whether
            // a failure disposes it.
            DbCommand Command = Db.GetReuseDbCommand(CommandId);
            bool NieuwCommand = (Command == null);

            try
            {
                object ObjVolgNr;
                string DbFlexData;
                object DefinitieBouwobjectIdOfTid;
                object DefinitieBouwobjectXid;
                object BoomouderAlgObjectIdOfTid;
                object KnijpObjectIdOfTid;
                object ObjCYLEBEX_datum;

                // Values are converted once and used by both the build and the refill branch, so
                // both paths bind the same values.
                ConverteerAoVeldwaarden(MemDbpManager, out ObjVolgNr, out DbFlexData, out DefinitieBouwobjectIdOfTid
                                        , out DefinitieBouwobjectXid, out BoomouderAlgObjectIdOfTid
                                        , out KnijpObjectIdOfTid, out ObjCYLEBEX_datum);

                if (NieuwCommand)
                {
                    // Table 0 holds the AlgObject rows. AlgObjectIdOffset moves the key column
                    // from index 0 to index 1 in a multi-partition database.
                    DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[0];
                    int AlgObjectIdOffset = MultiPartitieDb ? 1 : 0;
                    DhDbVeld VeldId = Tabel.Velden[AlgObjectIdOffset];
                    DhDbVeld VeldVolgNr = null;
                    DhDbVeld VeldKlasseId = null;
                    DhDbVeld VeldNaam = null;
                    DhDbVeld VeldSynoniemen = null;
                    DhDbVeld VeldAlgObjectType = null;
                    DhDbVeld VeldPopulariteit = null;
                    DhDbVeld VeldFlexData = null;
                    DhDbVeld VeldCylebexData = null;
                    DhDbVeld VeldBcbZichtbaar = null;
                    DhDbVeld VeldCylebexZichtbaar = null;
                    DhDbVeld VeldCylebexGebruiker = null;
                    DhDbVeld VeldCylebexOpmerking = null;
                    DhDbVeld VeldAlgObjectIdBoomouder = null;
                    DhDbVeld VeldBouwobjectIdDefinitie = null;
                    DhDbVeld VeldBouwobjectXidDefinitie = null;
                    DhDbVeld VeldBouwobjectIdKnijpObject = null;

                    // The data columns 4 to 10 and 19 to 23 keep the same index with or without
                    // partitioning. Only the key and the four reference columns shift.
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        VeldVolgNr = Tabel.Velden[4];
                        VeldKlasseId = Tabel.Velden[5];
                        VeldNaam = Tabel.Velden[6];
                        VeldSynoniemen = Tabel.Velden[7];
                        VeldAlgObjectType = Tabel.Velden[8];
                        VeldPopulariteit = Tabel.Velden[9];
                        VeldFlexData = Tabel.Velden[10];
                        VeldBcbZichtbaar = Tabel.Velden[19];
                        VeldCylebexZichtbaar = Tabel.Velden[20];
                        if (WCTinfoAanwezig)
                        {
                            VeldCylebexData = Tabel.Velden[21];
                            VeldCylebexGebruiker = Tabel.Velden[22];
                            VeldCylebexOpmerking = Tabel.Velden[23];
                        }
                    }

                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Boomouder))
                    {
                        // For example, a Boomouder change in a single-partition database uses
                        // column 11 with the key at column 0. The same change in a multi-partition
                        // database uses column 15 with the key at column 1.
                        int boom_offset = MultiPartitieDb ? 15 : 11;
                        VeldAlgObjectIdBoomouder = Tabel.Velden[boom_offset];
                    }

                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Definitie))
                    {
                        // The definition reference spans two columns: one for an internal id or
                        // Tid, and one for an external id. ConverteerAoVeldwaarden fills at most
                        // one of them.
                        int def_offset = MultiPartitieDb ? 16 : 12;
                        int xid_offset = MultiPartitieDb ? 17 : 13;
                        VeldBouwobjectIdDefinitie = Tabel.Velden[def_offset];
                        VeldBouwobjectXidDefinitie = Tabel.Velden[xid_offset];
                    }

                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.KnijpObject))
                    {
                        int knijp_offset = MultiPartitieDb ? 18 : 14;
                        VeldBouwobjectIdKnijpObject = Tabel.Velden[knijp_offset];
                    }

                    // The order columns are added here must match the order of parameters added or
                    // refilled below, because a cached command is refilled by position.
                    List<DhDbVeld> Velden = new List<DhDbVeld>();
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        Velden.Add(VeldVolgNr);
                        Velden.Add(VeldKlasseId);
                        Velden.Add(VeldNaam);
                        Velden.Add(VeldSynoniemen);
                        Velden.Add(VeldAlgObjectType);
                        Velden.Add(VeldPopulariteit);
                        Velden.Add(VeldFlexData);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Boomouder))
                    {
                        Velden.Add(VeldAlgObjectIdBoomouder);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Definitie))
                    {
                        Velden.Add(VeldBouwobjectIdDefinitie);
                        Velden.Add(VeldBouwobjectXidDefinitie);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.KnijpObject))
                    {
                        Velden.Add(VeldBouwobjectIdKnijpObject);
                    }
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        Velden.Add(VeldBcbZichtbaar);
                        Velden.Add(VeldCylebexZichtbaar);
                        if (WCTinfoAanwezig)
                        {
                            Velden.Add(VeldCylebexData);
                            Velden.Add(VeldCylebexGebruiker);
                            Velden.Add(VeldCylebexOpmerking);
                        }
                    }

                    // For a Definitie change the SET list holds only the two definition columns.
                    // For Alles with WCT info it holds seventeen columns. The key is always the
                    // single parameter in WHERE.
                    string CommandStr = "UPDATE [" + Tabel.Naam + "] SET "
                                        + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenWaardeIsParameter)
                                        + " WHERE " + VeldId.Naam + "=@" + VeldId.Naam + ";";

                    Command = Db.CreateDbCommand();
                    Command.CommandText = CommandStr;

                    // Parameters are added in the same order as Velden, and the key is added last
                    // to match its place in the WHERE clause.
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        // Here the class id goes through GuidToObject. The refill branch converts
                        // it through ParameterZettenGuid with the same arguments.
                        object KlasseIdOfTid = DhDbDataManager.GuidToObject(Record.KlasseId, false, "WIJZ-AO-KlasseId");

                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldVolgNr, ObjVolgNr);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldKlasseId, KlasseIdOfTid);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldNaam, Record.Naam);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldSynoniemen, Record.Synoniemen);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldAlgObjectType, Record.AlgObjectType);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldPopulariteit, Record.Populariteit);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldFlexData, DbFlexData);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Boomouder))
                    {
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldAlgObjectIdBoomouder
                                                         , BoomouderAlgObjectIdOfTid);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Definitie))
                    {
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldBouwobjectIdDefinitie
                                                         , DefinitieBouwobjectIdOfTid);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldBouwobjectXidDefinitie
                                                         , DefinitieBouwobjectXid);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.KnijpObject))
                    {
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldBouwobjectIdKnijpObject
                                                         , KnijpObjectIdOfTid);
                    }
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        // Both visibility columns are booleans derived from the record's
                        // DoelApplicaties flags, recomputed on every run.
                        bool BcbZichtbaar = DhDbAlgObject.BevatDoelApplicaties(Record.DoelApplicaties
                                            , DhDbAlgObject.eDhDbDoelApplicaties.BCB);
                        bool CylebexZichtbaar = DhDbAlgObject.BevatDoelApplicaties(Record.DoelApplicaties
                                            , DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);

                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldBcbZichtbaar, BcbZichtbaar);
                        DhDbSqlBouwer.ParameterToevoegen(Command, VeldCylebexZichtbaar, CylebexZichtbaar);
                        if (WCTinfoAanwezig)
                        {
                            DhDbSqlBouwer.ParameterToevoegen(Command, VeldCylebexData, ObjCYLEBEX_datum);
                            DhDbSqlBouwer.ParameterToevoegen(Command, VeldCylebexGebruiker, Record.CYLEBEX_gebruiker);
                            DhDbSqlBouwer.ParameterToevoegen(Command, VeldCylebexOpmerking, Record.CYLEBEX_opmerking);
                        }
                    }

                    // WijzigId is converted where the key parameter is added, as the final
                    // parameter.
                    object Id = DhDbDataManager.GuidToObject(WijzigId, false, "WIJZ-AO-Id");
                    DhDbSqlBouwer.ParameterToevoegen(Command, VeldId, Id);
                }
                else
                {
                    // p starts at the first parameter and is passed by reference, so each call
                    // fills the next position in the order the build branch used. The key is
                    // therefore set last.
                    int p = 0;
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, ObjVolgNr);
                        DhDbSqlBouwer.ParameterZettenGuid(Command, ref p, Record.KlasseId, false, "WIJZ-AO-KlasseId");
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.Naam);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.Synoniemen);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.AlgObjectType);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.Populariteit);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, DbFlexData);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Boomouder))
                    {
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, BoomouderAlgObjectIdOfTid);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.Definitie))
                    {
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, DefinitieBouwobjectIdOfTid);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, DefinitieBouwobjectXid);
                    }
                    if ((Modus == DhDbWijzigModusAlgObject.Alles)
                        || (Modus == DhDbWijzigModusAlgObject.KnijpObject))
                    {
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, KnijpObjectIdOfTid);
                    }
                    if (Modus == DhDbWijzigModusAlgObject.Alles)
                    {
                        bool BcbZichtbaar = DhDbAlgObject.BevatDoelApplicaties(Record.DoelApplicaties
                                            , DhDbAlgObject.eDhDbDoelApplicaties.BCB);
                        bool CylebexZichtbaar = DhDbAlgObject.BevatDoelApplicaties(Record.DoelApplicaties
                                            , DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, BcbZichtbaar);
                        DhDbSqlBouwer.ParameterZetten(Command, ref p, CylebexZichtbaar);
                        if (WCTinfoAanwezig)
                        {
                            DhDbSqlBouwer.ParameterZetten(Command, ref p, ObjCYLEBEX_datum);
                            DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.CYLEBEX_gebruiker);
                            DhDbSqlBouwer.ParameterZetten(Command, ref p, Record.CYLEBEX_opmerking);
                        }
                    }
                    DhDbSqlBouwer.ParameterZettenGuid(Command, ref p, WijzigId, false, "WIJZ-AO-Id");
                }

                // Runs the UPDATE on this manager's partition through the inherited helper.
                BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, Command);

                // Called after every successful run, before a newly built command is stored for
                // reuse under CommandId.
                AldeRenOpdracht.WisParameters(Command);
                // Only a command built in this call is stored; a reused one is already in the
                // cache.
                if (NieuwCommand)
                { Db.SetReuseDbCommand(CommandId, Command); }
            }
            catch (Exception ex)
            {
                // A command built in this call was never cached, so it is disposed here. Then
                // every cached command of the database is disposed too, and the failure is
                // rethrown as a DhDbException with the original as inner exception.
                if (NieuwCommand)
                { AldeRenOpdracht.DisposeCommand(Command); }
                Db.DisposeAlleReusableDbCommands();
                throw new DhDbException("OPDRWIJZIGALGOBJECT_BEWERKDB_FAAL", DhDbLogSeverity.UnexpectedError
                                        , "Uitvoering opdracht wijzig-algobject faalt", ex);
            }

            // Reached only after the UPDATE returns without error, so the in-memory set does not
            // take a change the database rejected.
            MemDbpManager.AlgObjectSet.WijzigDoorUser(SetRecord, Record, Modus);
            UpdateCurDbNivo(DhDbFunctie.BcbData);
        }

        /// <summary>
        /// Fills all seven out values for the current mode. A value the mode does not use, or one
        /// that is empty in the record, stays null.
        /// </summary>
        private void ConverteerAoVeldwaarden(DhDbMemDbpManager MemDbpManager, out object ObjVolgNr, out string DbFlexData
                                             , out object DefinitieBouwobjectIdOfTid, out object DefinitieBouwobjectXid
                                             , out object BoomouderAlgObjectIdOfTid, out object KnijpObjectIdOfTid
                                             , out object ObjCYLEBEX_datum)
        {
            bool MultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

            ObjVolgNr = null;
            DbFlexData = null;
            ObjCYLEBEX_datum = null;

            if (Modus == DhDbWijzigModusAlgObject.Alles)
            {
                // A VolgNr of 0, an empty mFlexData string, or a CYLEBEX date equal to
                // CYLEBEX_DATUM_QUATANO is passed as null instead of its value.
                if (Record.VolgNr != 0)
                { ObjVolgNr = Record.VolgNr; }
                if (Record.mFlexData != string.Empty)
                { DbFlexData = Record.mFlexData; }
                if (Record.mCYLEBEX_datum != DhDbAlgObject.CYLEBEX_DATUM_QUATANO)
                { ObjCYLEBEX_datum = Record.mCYLEBEX_datum; }
            }

            DefinitieBouwobjectIdOfTid = null;
            DefinitieBouwobjectXid = null;
            if ((Modus == DhDbWijzigModusAlgObject.Alles)
                || (Modus == DhDbWijzigModusAlgObject.Definitie))
            {
                // An empty definition id leaves both definition parameters null. Otherwise
                // DefinitieBouwobjectIsIntern chooses which of the two columns gets the value.
                if (Record.DefinitieBouwobjectId != Guid.Empty)
                {
                    if (Record.DefinitieBouwobjectIsIntern)
                    {
                        Guid TidOfDefBouwobjectId;
                        // In a multi-partition database the referenced Id is looked up in the
                        // in-memory set to get its Tid, because the reference columns there are
                        // bound to Tids.
                        if (MultiPartitieDb)
                        { TidOfDefBouwobjectId = MemDbpManager.AlgObjectSet.GetTidAdhvId(Record.DefinitieBouwobjectId); }
                        else
                        { TidOfDefBouwobjectId = Record.DefinitieBouwobjectId; }

                        DefinitieBouwobjectIdOfTid = DhDbDataManager.GuidToObject(TidOfDefBouwobjectId, false, "WIJZ-AO-DefinitieBo");
                    }
                    else
                    {
                        // An external definition binds its own id directly, without a Tid lookup.
                        DefinitieBouwobjectXid = DhDbDataManager.GuidToObject(Record.DefinitieBouwobjectId, false, "WIJZ-AO-DefinitieBoX");
                    }
                }
            }

            BoomouderAlgObjectIdOfTid = null;
            if ((Modus == DhDbWijzigModusAlgObject.Alles)
                || (Modus == DhDbWijzigModusAlgObject.Boomouder))
            {
                // The Boomouder and KnijpObject references follow the same rule as an internal
                // definition: null when empty, otherwise the Tid or the Id depending on
                // partitioning.
                if (Record.BoomouderAlgObjectId != Guid.Empty)
                {
                    Guid TidOfAlgObjId;
                    if (MultiPartitieDb)
                    { TidOfAlgObjId = MemDbpManager.AlgObjectSet.GetTidAdhvId(Record.BoomouderAlgObjectId); }
                    else
                    { TidOfAlgObjId = Record.BoomouderAlgObjectId; }

                    BoomouderAlgObjectIdOfTid = DhDbDataManager.GuidToObject(TidOfAlgObjId, false, "WIJZ-AO-Boomouder");
                }
            }

            KnijpObjectIdOfTid = null;
            if ((Modus == DhDbWijzigModusAlgObject.Alles)
                || (Modus == DhDbWijzigModusAlgObject.KnijpObject))
            {
                if (Record.KnijpObjectId != Guid.Empty)
                {
                    Guid TidOfAlgObjId;
                    if (MultiPartitieDb)
                    { TidOfAlgObjId = MemDbpManager.AlgObjectSet.GetTidAdhvId(Record.KnijpObjectId); }
                    else
                    { TidOfAlgObjId = Record.KnijpObjectId; }

                    KnijpObjectIdOfTid = DhDbDataManager.GuidToObject(TidOfAlgObjId, false, "WIJZ-AO-KnijpObject");
                }
            }
        }
    }
}
