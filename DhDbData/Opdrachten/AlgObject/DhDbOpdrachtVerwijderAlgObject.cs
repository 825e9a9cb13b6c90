/*
 * Deletes one algobject from the physical database and then from the memory database.
 * BewerkDatabase first has the memory algobject set verify the deletion and return the object's
 * record. If relations are to go along, it runs a DELETE on the deelobject-relation table, then a
 * DELETE on the algobject table. Both statements are keyed on the object's Tid in a
 * multi-partition database and on its Id otherwise. Each DELETE command is built once and stored
 * in the Db's reuse cache; later calls only set its single key parameter. The memory set is
 * changed only after both statements ran without an exception.
 */
namespace DhDbData.Opdrachten.AlgObject
{
    using System;
    using System.Data.Common;
    using DorviNo;
    using ValleZa;
    using DhDbData.MemoryDb;

    /// <summary>
    /// Opdracht: verwijderen AlgObject van de database:dit betekent dat het attribuut-record
    /// in de DhDbTs_AlgObject-tabel wordt verwijderd;indien in multi-partitie-dbp
    /// alsmede het record in de FID-tabel)
    /// </summary>
    internal class DhDbOpdrachtVerwijderAlgObject : AldeRenOpdrachtVerwijder
    {
        #region private data
        /// <summary>
        /// Guid of the algobject to delete; in a single-partition database it is also the value
        /// matched in the WHERE clause.
        /// </summary>
        private Guid Id;
        /// <summary>
        /// When true, deelobject relations are deleted together with the object, and the same flag
        /// is passed to both the verify and the remove call on the memory set.
        /// </summary>
        private bool MetDeelobjectRelaties;
        #endregion private data

        #region constructors van een instantie
        // ------------------------------------------------------------
        /// <summary>
        /// Construeert een DhDbOpdrachtVerwijderAlgObject
        /// </summary>
        /// <param name="id">Id (guid) van het algobject</param>
        /// <param name="MetDeelobjectRelaties">
        /// Bepaalt of tegelijk met het algobject ook eventuele deelobjectrelaties moeten worden verwijderd
        /// </param>
        /// <param name="niveau">
        /// Indicatie over gewenste diepgang van informatie; 1-basis, 2=deelobjectlijst+intag, 3=deelobjecten/intags
        /// </param>
        // -------------------------------------------------
        internal DhDbOpdrachtVerwijderAlgObject(Guid id, bool MetDeelobjectRelaties, byte niveau)
        {
            this.Id = id;
            this.MetDeelobjectRelaties = MetDeelobjectRelaties;
            base.mActieDbpNivo = niveau;
            DhDbLog.LogTrace(
                "OPDRVERWIJDERALGOBJECT_CTOR_ALGEMEEN",
                AldeRenOpdrachtVerwijder.TraceLevelFysDb,
                "Maak DB-opdracht:VERW-AO,id=" +
                id.ToString() + ",MetDors=" + DhDbTools.Bool2String(MetDeelobjectRelaties) +
                ",Nivo=" + niveau.ToString());
            // The trace above uses the base class's shared static TraceLevelFysDb, and this line
            // then sets it to DBL_IO, so later constructors of that base trace at DBL_IO unless
            // something else changes it.
            AldeRenOpdrachtVerwijder.TraceLevelFysDb = DhDbLogSeverity.DBL_IO;
        }
        #endregion constructors van een instantie

        /// <summary>
        /// Bewerkt de opdracht: updaten fysieke db o.m. op basis
        /// van de informatie dd in de fysieke DB werd gevonden
        /// </summary>
        /// <param name="Db">Kluisdatabase waarin gewerkt wordt</param>
        /// <param name="IMemDbpManager">In te lezen tabel (inclusief beheerder memorydatabase)</param>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRVERWIJDERALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERALGOBJECT_BEWERKDB_NOTMMM");

            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
            bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
            // The returned record supplies the Tid, the relation row and the relation count used
            // below; if this call throws, no SQL has run yet.
            DhDbAlgObjectRec AlgObjectRec =
                MemDbpManager.AlgObjectSet.VerifieerVerwijderDoorUser(this.Id, this.MetDeelobjectRelaties, false);

            // Bepaal of deelobject-relaties verwijderd gaan worden
            bool HeeftDeelobjectRelaties = this.MetDeelobjectRelaties &&
                AlgObjectRec.DeelobjectItemRelatieRow != null &&
                AlgObjectRec.AantalDeelobjectItemRelaties != 0;

            // Initialiseer Command-objecten vooraf
            DbCommand VerwDorCmd = null;
            bool RuimVerwDorCmdOp = false;

            // Update de databases, de relevante SQL applyen
            DbCommand VerwAoCmd = Db.GetReuseDbCommand(eDhDbReuseDbCommand.AO_VERW);
            // A null from the cache means no command exists for this slot; the flag then drives
            // building the command, caching it after success and disposing it on failure.
            bool RuimVerwAoCmdOp = VerwAoCmd == null;
            try
            {
                // Key value for both DELETEs: in multi-partition the rows are matched on the Tid
                // taken from the memory record, not on this.Id.
                Guid TidOfAoId;
                if (IsMultiPartitieDb)
                {
                    TidOfAoId = AlgObjectRec.Tid;
                }
                else
                {
                    TidOfAoId = this.Id;
                }

                // Holds the converted key only when a new relation command is built; it stays null
                // when that command came from the cache or when no relations are deleted.
                object TidOfId = null;
                if (HeeftDeelobjectRelaties) // Verwijderd te worden AO heeft 1 of meer DOR's
                {
                    VerwDorCmd = Db.GetReuseDbCommand(eDhDbReuseDbCommand.AO_VERW_DOR);
                    RuimVerwDorCmdOp = VerwDorCmd == null;
                    if (RuimVerwDorCmdOp)
                    {
                        TidOfId = DhDbDataManager.GuidToObject(TidOfAoId, false, "VERW-AO-DOR-Id");
                        DhDbTabel DhDbTsAlgObjectDor = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
                        // The WHERE column follows the key mode: BouwobjectTid in multi-partition,
                        // BouwobjectId otherwise, so it matches the value in TidOfAoId.
                        int IdVeldIdx = IsMultiPartitieDb ? (int)DhDbTabelDeelobjectRelatie.BouwobjectTid : (int)DhDbTabelDeelobjectRelatie.BouwobjectId;
                        DhDbVeld IdVeld = DhDbTsAlgObjectDor.Velden[IdVeldIdx];
                        string SqlTxt =
                            "DELETE FROM [" +
                            DhDbTsAlgObjectDor.Naam +
                            "] WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";
                        VerwDorCmd = Db.CreateDbCommand();
                        VerwDorCmd.CommandText = SqlTxt;
                        DhDbSqlBouwer.ParameterToevoegen(VerwDorCmd, IdVeld, TidOfId);
                    }
                    else
                    {
                        int Index = 0;
                        // A cached command already carries its one key parameter, so only the
                        // value at position 0 is set.
                        DhDbSqlBouwer.ParameterZettenGuid(VerwDorCmd, ref Index, TidOfAoId, false, "VERW-AO-DOR-Id");
                    }

                    // Relation rows are deleted before the algobject row itself, with the same key
                    // value.
                    BewerkDatabaseMetSql(
                        Db,
                        MemDbpManager.DBPartitie,
                        VerwDorCmd,
                        -1);

                    // Called after execution and before caching, on new and reused commands alike.
                    AldeRenOpdracht.WisParameters(VerwDorCmd);

                    // Plaats SQL-object in de cache, indien daar nog geen rekening wordt gehouden
                    if (RuimVerwDorCmdOp)
                    {
                        // Only a command built in this call is stored; a reused one is already in
                        // the cache.
                        Db.SetReuseDbCommand(eDhDbReuseDbCommand.AO_VERW_DOR, VerwDorCmd);
                    }
                }

                // Verwijder nu het verwijderd te worden AO zelf
                if (RuimVerwAoCmdOp)
                {
                    // Reuses the key converted in the relation branch when that branch built a new
                    // command, so the conversion is done at most once.
                    if (TidOfId == null)
                    {
                        TidOfId = DhDbDataManager.GuidToObject(TidOfAoId, false, "VERW-AO-Id");
                    }

                    DhDbTabel DhDbTsAlgObject = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.AlgObject];
                    int IdVeldIdx = IsMultiPartitieDb ? (int)DhDbTabelAlgObject.Tid : (int)DhDbTabelAlgObject.Id;
                    DhDbVeld IdVeld = DhDbTsAlgObject.Velden[IdVeldIdx];
                    string SqlTxt =
                        "DELETE FROM [" +
                        DhDbTsAlgObject.Naam +
                        "] WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";
                    VerwAoCmd = Db.CreateDbCommand();
                    VerwAoCmd.CommandText = SqlTxt;
                    DhDbSqlBouwer.ParameterToevoegen(VerwAoCmd, IdVeld, TidOfId);
                }
                else
                {
                    int Index = 0;
                    DhDbSqlBouwer.ParameterZettenGuid(VerwAoCmd, ref Index, TidOfAoId, false, "VERW-AO-Id");
                }

                BewerkDatabaseMetSql(
                    Db,
                    MemDbpManager.DBPartitie,
                    VerwAoCmd,
                    1);
                AldeRenOpdracht.WisParameters(VerwAoCmd);

                // Plaats SQL-object in de cache, indien daar nog geen rekening wordt gehouden
                if (RuimVerwAoCmdOp)
                {
                    Db.SetReuseDbCommand(eDhDbReuseDbCommand.AO_VERW, VerwAoCmd);
                }
            }
            catch (Exception e)
            {
                // Only commands created in this call are disposed here; the Db is then asked to
                // dispose its reusable commands, and the error is rethrown as a DhDbException with
                // severity DBL_NOK and the original exception inside.
                if (RuimVerwAoCmdOp)
                {
                    AldeRenOpdracht.DisposeCommand(VerwAoCmd);
                }

                if (RuimVerwDorCmdOp)
                {
                    AldeRenOpdracht.DisposeCommand(VerwDorCmd);
                }

                Db.DisposeAlleReusableDbCommands();
                DhDbException x = new DhDbException(
                    "OPDRVERWIJDERALGOBJECT_BEWERKDB_FAAL",
                    DhDbLogSeverity.DBL_NOK,
                    "Uitvoering opdracht verwijder-algobject faalt",
                    e);
                throw x;
            }

            // Reached only when both DELETEs succeeded, so the memory set never loses the object
            // while its row is still in the physical database.
            MemDbpManager.AlgObjectSet.VerwijderDoorUser(AlgObjectRec, this.MetDeelobjectRelaties);
            this.UpdateCurDbNivo(DhDbFunctie.ObjectVerwijderd);
        }
    }
}
