/*
 * Writes every AlgObject record held in the memory database into the first table of the data model
 * in one bulk operation, then fills in the references between those records. BewerkDatabase
 * chooses between two routes. The command-text route inserts each record with a parameterised
 * INSERT, committing every 10000 statements on SQL Server CE or SQLite, and then runs three UPDATE
 * passes for boomouder, intern definitiebouwobject and knijpobject. The SqlCeResultSet route
 * inserts through an updatable result set, reads the rows back, and sets the references on each
 * row it reads. Both routes first write the AlgObject volgnummer high-water mark to the admin
 * table, and both rely on the fixed column order of the table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using static DhDbData.DhDbSqlBouwer;

namespace DhDbData.Opdrachten.AlgObject
{
    // De standaard implementatie gebruikt command text, voor SqlServerCE is er
    // een alternatieve implementatie met een SqlCeResultSet.
    internal class DhDbOpdrachtVoegAlleToeAlgObject : AldeRenOpdrachtVoegToe
    {
        /// <summary>
        /// Sets the inherited mActieDbpNivo to 0 for this command.
        /// </summary>
        internal DhDbOpdrachtVoegAlleToeAlgObject()
        {
            mActieDbpNivo = 0;
        }

        /// <summary>
        /// Entry point called with the target database and the memory manager; both are asserted to
        /// be non-null, and the manager must be a DhDbMemDbpManager or the cast below throws.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDB_START", DhDbLogSeverity.Medium,
                "Start alle AlgObjecten naar DB schrijven");
            DhDbLog.LogAssert(Db != null, "OPDRVOEGALLETOEALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEALGOBJECT_BEWERKDB_MEMDBISNULL");

            // The concrete manager is needed because the write routines use AlgObjectSet,
            // DBPartitie and the admin-table writer, which this code reaches only through the
            // class.
            var MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            // The result-set route is taken only for a SQL Server CE database and only while the
            // class-wide switch is on; every other case, SQLite included, uses the command-text
            // route.
            if (Db.IsSsceDb && GEBRUIK_SQLCERESULTSET_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                BewerkDatabaseSsceResset(Db, MemDbpManager);
            } else {
                BewerkDatabaseNormaal(Db, MemDbpManager);
            }

            // Runs after either route. On the command-text route this is the second such call,
            // because BewerkDatabaseNormaal ends with the same call.
            UpdateCurDbNivo(DhDbFunctie.EvaluatieDb);
        }

        /// <summary>
        /// Builds one INSERT and three UPDATE statements from the data-model fields, inserts every
        /// record, then sets the three reference columns in separate passes over
        /// AlgObjectSet.DHash. Any exception is wrapped in a fatal DhDbException, and the commands
        /// are disposed in finally.
        /// </summary>
        private void BewerkDatabaseNormaal(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
        {
            // In een multi partitie DB is de eerste colonne TId
            var isMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            var cylebexInfoMeenemen = MemDbpManager.CylebexInfoAanwezig;

            // Gives the SQL builder the database kind before MaakVeldenOpsomming and
            // ParameterToevoegen use it, so the generated text and parameters fit this database.
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            var hPid = MemDbpManager.DBPartitie.HPid;
            // Velden describes both layouts. Indices 1–3 hold Tid, Id and HPid for a
            // multi-partition table, and index 0 holds Id for a single-partition one. The
            // reference fields sit at 15–18 or 11–14, and the shared fields sit at fixed indices.
            var tabel = DhDbDataManager.DataModel().Tabellen[0];

            DhDbVeld tidVeld = null;
            DhDbVeld idVeld = null;
            DhDbVeld hPidVeld = null;
            // These indices must match the data model exactly, because the parameter positions
            // used later (in VulDbCommandParameters and BOOMOUDER_NR) are derived from this same
            // order.
            DhDbVeld volgNrVeld = tabel.Velden[4];
            DhDbVeld klasseIdVeld = tabel.Velden[5];
            DhDbVeld naamVeld = tabel.Velden[6];
            DhDbVeld synoniemenVeld = tabel.Velden[7];
            DhDbVeld algObjectTypeVeld = tabel.Velden[8];
            DhDbVeld populariteitVeld = tabel.Velden[9];
            DhDbVeld flexDataVeld = tabel.Velden[10];
            DhDbVeld boomouderIdVeld;
            DhDbVeld definitieBouwobjectIdVeld;
            DhDbVeld nr2DefinitieBouwobjectIdVeld;
            DhDbVeld knijpObjectIdVeld;
            DhDbVeld bcbGebruikenVeld = tabel.Velden[19];
            DhDbVeld cylebexGebruikenVeld = tabel.Velden[20];

            DhDbVeld cylebex_datumVeld = null;
            DhDbVeld cylebex_gebruikerVeld = null;
            DhDbVeld cylebex_opmerkingVeld = null;
            if (cylebexInfoMeenemen)
            {
                cylebex_datumVeld = tabel.Velden[21];
                cylebex_gebruikerVeld = tabel.Velden[22];
                cylebex_opmerkingVeld = tabel.Velden[23];
            }

            // The order of this list sets both the column list and the @-parameter list of the
            // INSERT. It has to match the order of the ParameterToevoegen calls below, because
            // values are assigned by index.
            List<DhDbVeld> veldenOpsomming = new List<DhDbVeld>();

            if (isMultiPartitieDb)
            {
                tidVeld = tabel.Velden[1];
                idVeld = tabel.Velden[2];
                hPidVeld = tabel.Velden[3];
                veldenOpsomming.Add(tidVeld);
                veldenOpsomming.Add(idVeld);
                veldenOpsomming.Add(hPidVeld);
                boomouderIdVeld = tabel.Velden[15];
                definitieBouwobjectIdVeld = tabel.Velden[16];
                nr2DefinitieBouwobjectIdVeld = tabel.Velden[17];
                knijpObjectIdVeld = tabel.Velden[18];
            }
            else
            {
                idVeld = tabel.Velden[0];
                veldenOpsomming.Add(idVeld);
                boomouderIdVeld = tabel.Velden[11];
                definitieBouwobjectIdVeld = tabel.Velden[12];
                nr2DefinitieBouwobjectIdVeld = tabel.Velden[13];
                knijpObjectIdVeld = tabel.Velden[14];
            }

            veldenOpsomming.Add(volgNrVeld);
            veldenOpsomming.Add(klasseIdVeld);
            veldenOpsomming.Add(naamVeld);
            veldenOpsomming.Add(synoniemenVeld);
            veldenOpsomming.Add(algObjectTypeVeld);
            veldenOpsomming.Add(populariteitVeld);
            veldenOpsomming.Add(flexDataVeld);
            veldenOpsomming.Add(boomouderIdVeld);
            veldenOpsomming.Add(definitieBouwobjectIdVeld);
            veldenOpsomming.Add(nr2DefinitieBouwobjectIdVeld);
            veldenOpsomming.Add(knijpObjectIdVeld);
            veldenOpsomming.Add(bcbGebruikenVeld);
            veldenOpsomming.Add(cylebexGebruikenVeld);
            if (cylebexInfoMeenemen)
            {
                veldenOpsomming.Add(cylebex_datumVeld);
                veldenOpsomming.Add(cylebex_gebruikerVeld);
                veldenOpsomming.Add(cylebex_opmerkingVeld);
            }

            // Gives e.g. INSERT INTO [table] (Id, VolgNr, …) VALUES (@Id, @VolgNr, …), using the
            // table name and field names from the data model.
            string commandStr =
                "INSERT INTO [" +
                tabel.Naam + "] (" +
                MaakVeldenOpsomming(veldenOpsomming, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +
                MaakVeldenOpsomming(veldenOpsomming, VeldenOpsomming.KommaGescheidenParameter) + ")";

            // A multi-partition row is identified by its Tid, a single-partition row by its Id, so
            // each UPDATE's WHERE clause uses the matching key.
            DhDbVeld wherePrimairKey = isMultiPartitieDb ? tidVeld : idVeld;
            string boomouderIdUpdateCommandStr =
                "UPDATE [" + tabel.Naam + "] SET " +
                boomouderIdVeld.Naam + "=@" + boomouderIdVeld.Naam + " WHERE " +
                wherePrimairKey.Naam + "=@" + wherePrimairKey.Naam + ";";
            string definitieBouwobjectIdUpdateCommandStr =
                "UPDATE [" + tabel.Naam + "] SET " +
                definitieBouwobjectIdVeld.Naam + "=@" + definitieBouwobjectIdVeld.Naam + " WHERE " +
                wherePrimairKey.Naam + "=@" + wherePrimairKey.Naam + ";";
            string knijpObjectIdUpdateCommandStr =
                "UPDATE [" + tabel.Naam + "] SET " +
                knijpObjectIdVeld.Naam + "=@" + knijpObjectIdVeld.Naam + " WHERE " +
                wherePrimairKey.Naam + "=@" + wherePrimairKey.Naam + ";";

            // command is reused for the admin write, the INSERT and all three UPDATE passes;
            // transCommand exists only for SQLite, to send begin and commit statements.
            DbCommand command = null;
            DbCommand transCommand = null;

            try
            {
                command = Db.CreateDbCommand();

                // SQL Server CE gets a transaction only while its switch is on. SQLite always gets
                // an explicit transaction, and other database kinds get none here.
                if (Db.IsSsceDb) {
                    if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                        Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                    }
                } 
                else if (Db.IsSqliteDb) {
                    transCommand = Db.CreateDbCommand();
                    transCommand.CommandText = "begin transaction;";
                    Db.QueryNietLees(transCommand);
                }

                // The high-water mark is written after the transaction has started and before
                // command is given the INSERT text and its parameters.
                uint volgNrHwm = MemDbpManager.AlgObjectSet.VolgNrHwm;
                string volgNrHwmStr = volgNrHwm.ToString();
                MemDbpManager.VolgNrAdminTabelSchrijfWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject, volgNrHwmStr, 
                    Db, command);

                command.CommandText = commandStr;

                // Adds the parameters in the same order as veldenOpsomming, so Parameters[n] is
                // the n-th column of the INSERT.
                if (isMultiPartitieDb) {
                    ParameterToevoegen(command, tidVeld);
                    ParameterToevoegen(command, idVeld);
                    ParameterToevoegen(command, hPidVeld);
                } else {
                    ParameterToevoegen(command, idVeld);
                }
                ParameterToevoegen(command, volgNrVeld);
                ParameterToevoegen(command, klasseIdVeld);
                ParameterToevoegen(command, naamVeld);
                ParameterToevoegen(command, synoniemenVeld);
                ParameterToevoegen(command, algObjectTypeVeld);
                ParameterToevoegen(command, populariteitVeld);
                ParameterToevoegen(command, flexDataVeld);
                ParameterToevoegen(command, boomouderIdVeld);
                ParameterToevoegen(command, definitieBouwobjectIdVeld);
                ParameterToevoegen(command, nr2DefinitieBouwobjectIdVeld);
                ParameterToevoegen(command, knijpObjectIdVeld);
                ParameterToevoegen(command, bcbGebruikenVeld);
                ParameterToevoegen(command, cylebexGebruikenVeld);

                if (cylebexInfoMeenemen)
                {
                    ParameterToevoegen(command, cylebex_datumVeld);
                    ParameterToevoegen(command, cylebex_gebruikerVeld);
                    ParameterToevoegen(command, cylebex_opmerkingVeld);
                }

                // Boomouder is parameter 8 in a single-partition table (Id at 0, then seven
                // fields), or 10 once Tid and HPid are added. Slots +0, +1 and +3 (boomouder,
                // intern definitiebouwobject, knijpobject) are set to NULL once here.
                // VulDbCommandParameters never writes them, so they stay NULL for every INSERT;
                // slot +2 is filled for each record.
                int BOOMOUDER_NR = isMultiPartitieDb ? 10 : 8;
                command.Parameters[BOOMOUDER_NR].Value = DBNull.Value;
                command.Parameters[BOOMOUDER_NR + 1].Value = DBNull.Value;
                command.Parameters[BOOMOUDER_NR + 3].Value = DBNull.Value;

                // Inserts and updates each keep a statement count and a count of rows affected;
                // the asserts at the end require the two to match, meaning one row per statement.
                int aantalRecsGeschreven = 0;
                int aantalRijenToegevoegd = 0;
                int aantalDbUpdates = 0;
                int aantalRijenGewijzigd = 0;
                // Batch limit: a commit is done when the counter reaches 10000, then 20000, and so
                // on. The limit is raised by 10000 after each batch.
                int transMax = 10000;

                // Inserts every record in DHash order with its reference columns NULL, so no row
                // points at a row that has not been inserted yet.
                foreach (KeyValuePair<Guid, DhDbAlgObjectRec> entry in MemDbpManager.AlgObjectSet.DHash) {
                    var curMemDbRec = entry.Value;

                    VulDbCommandParameters(command, curMemDbRec, isMultiPartitieDb, cylebexInfoMeenemen, hPid);

                    int curAantalWijzigingen = Db.QueryNietLees(command);
                    aantalRecsGeschreven++;
                    aantalRijenToegevoegd += curAantalWijzigingen;

                    // For example, at the 10000th record the open transaction is committed and a
                    // new one begins, so no transaction holds more than 10000 inserts.
                    if (aantalRecsGeschreven == transMax) {
                        // Doe een commit en begin daarna een nieuwe transactie
                        if (Db.IsSsceDb) {
                            if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                                Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                                Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                            }
                        } 
                        else if (Db.IsSqliteDb) {
                            transCommand.CommandText = "commit;";
                            Db.QueryNietLees(transCommand);
                            transCommand.CommandText = "begin transaction;";
                            Db.QueryNietLees(transCommand);
                        }

                        DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_GOONVOTO", DhDbLogSeverity.Flow,
                            "Aantal algobject-records geschreven: " + aantalRecsGeschreven);
                        transMax += 10000;
                    }
                }

                // Commit na het toevoegen, voordat de referenties gezet worden
                if (Db.IsSsceDb) {
                    // When SQL Server CE runs without transactions, nothing is committed here and
                    // each statement stands on its own.
                    if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                        Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                        Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                    }
                }
                else if (Db.IsSqliteDb) {
                    transCommand.CommandText = "commit;";
                    Db.QueryNietLees(transCommand);
                    transCommand.CommandText = "begin transaction;";
                    Db.QueryNietLees(transCommand);
                }


                DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_ZREF1", DhDbLogSeverity.Medium,
                    "Start AlgObjecten updates: boomouders");
                // transMax is reset for the updates. aantalDbUpdates is not reset between the
                // three UPDATE passes, so a commit comes after every 10000 updates counted over
                // all passes together.
                transMax = 10000;

                // Command puur voor de update queries
                command.Parameters.Clear();
                // In every UPDATE pass, Parameters[0] is the new reference value and Parameters[1]
                // is the key of the row being changed, matching the order in which they are added.
                command.CommandText = boomouderIdUpdateCommandStr;
                ParameterToevoegen(command, boomouderIdVeld);
                ParameterToevoegen(command, wherePrimairKey);

                // Only records with a non-empty BoomouderAlgObjectId get an UPDATE; all other rows
                // keep the NULL written by the INSERT.
                foreach (KeyValuePair<Guid, DhDbAlgObjectRec> entry in MemDbpManager.AlgObjectSet.DHash) {
                    var curMemDbRec = entry.Value;

                    if (curMemDbRec.BoomouderAlgObjectId != Guid.Empty)
                    {
                        Guid newBoomouderAlgObjectId;
                        // In a multi-partition table, a reference stores the Tid of the referenced
                        // record, taken from the head of its QHoortBijBoomouder queue, instead of
                        // the stored Id.
                        if (isMultiPartitieDb) {
                            newBoomouderAlgObjectId =
                                ((DhDbAlgObjectRec)curMemDbRec.QHoortBijBoomouder.QHead.Data).Tid;
                        } else {
                            newBoomouderAlgObjectId = curMemDbRec.BoomouderAlgObjectId;
                        }

                        command.Parameters[0].Value = newBoomouderAlgObjectId;
                        command.Parameters[1].Value = isMultiPartitieDb ? curMemDbRec.Tid : curMemDbRec.Id;

                        int curAantalWijzigingen = Db.QueryNietLees(command);
                        aantalDbUpdates++;
                        aantalRijenGewijzigd += curAantalWijzigingen;

                        if (aantalDbUpdates == transMax) {
                            // Doe een commit en begin daarna een nieuwe transactie
                            if (Db.IsSsceDb) {
                                if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                                    Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                                    Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                                }
                            } else if (Db.IsSqliteDb) {
                                transCommand.CommandText = "commit;";
                                Db.QueryNietLees(transCommand);
                                transCommand.CommandText = "begin transaction;";
                                Db.QueryNietLees(transCommand);
                            }
                            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_GOONWYZ1", DhDbLogSeverity.Flow,
                                "Aantal algobject-records gewijzigd: " + aantalDbUpdates);
                            transMax += 10000;
                        }
                    }
                } // einde foreach

                DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_ZREF2",
                    DhDbLogSeverity.Medium, "Start AlgObjecten updates: definitiebouwobjecten");

                // Command puur voor de update queries
                command.Parameters.Clear();
                command.CommandText = definitieBouwobjectIdUpdateCommandStr;
                ParameterToevoegen(command, definitieBouwobjectIdVeld);
                ParameterToevoegen(command, wherePrimairKey);

                // The intern definitiebouwobject is updated only when DefinitieBouwobjectIsIntern
                // is set and the id is non-empty. A non-intern one was already written by the
                // INSERT into the nr2 column.
                foreach (KeyValuePair<Guid, DhDbAlgObjectRec> entry in MemDbpManager.AlgObjectSet.DHash) {
                    var curMemDbRec = entry.Value;

                    if (curMemDbRec.DefinitieBouwobjectIsIntern && curMemDbRec.DefinitieBouwobjectId != Guid.Empty)
                    {
                        Guid newDefinitieBouwobjectId;
                        if (isMultiPartitieDb) {
                            newDefinitieBouwobjectId =
                                ((DhDbAlgObjectRec)curMemDbRec.QHoortBijDefinitieBouwobject.QHead.Data).Tid;
                        } else {
                            newDefinitieBouwobjectId = curMemDbRec.DefinitieBouwobjectId;
                        }

                        command.Parameters[0].Value = newDefinitieBouwobjectId;
                        command.Parameters[1].Value = isMultiPartitieDb ? curMemDbRec.Tid : curMemDbRec.Id;

                        int curAantalWijzigingen = Db.QueryNietLees(command);
                        aantalDbUpdates++;
                        aantalRijenGewijzigd += curAantalWijzigingen;

                        if (aantalDbUpdates == transMax) {
                            // Doe een commit en begin daarna een nieuwe transactie
                            if (Db.IsSsceDb) {
                                if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                                    Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                                    Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                                }
                            } else if (Db.IsSqliteDb) {
                                transCommand.CommandText = "commit;";
                                Db.QueryNietLees(transCommand);
                                transCommand.CommandText = "begin transaction;";
                                Db.QueryNietLees(transCommand);
                            }
                            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_GOONWYZ2", DhDbLogSeverity.Flow,
                                "Aantal algobject-records gewijzigd: " + aantalDbUpdates);
                            transMax += 10000;
                        }
                    }
                } // einde foreach

                DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_ZREF3",
                    DhDbLogSeverity.Medium, "Start AlgObjecten updates: knijpobjecten");

                // Command puur voor de update queries
                command.Parameters.Clear();
                command.CommandText = knijpObjectIdUpdateCommandStr;
                ParameterToevoegen(command, knijpObjectIdVeld);
                ParameterToevoegen(command, wherePrimairKey);

                foreach (KeyValuePair<Guid, DhDbAlgObjectRec> entry in MemDbpManager.AlgObjectSet.DHash) {
                    var curMemDbRec = entry.Value;

                    // The knijpobject is handled like the boomouder: non-empty ids only, with the
                    // Tid of the queue head in a multi-partition table.
                    if (curMemDbRec.KnijpObjectId != Guid.Empty)
                    {
                        Guid newKnijpObjectId;
                        if (isMultiPartitieDb) {
                            newKnijpObjectId =
                                ((DhDbAlgObjectRec)curMemDbRec.QHoortBijKnijpObject.QHead.Data).Tid;
                        } else {
                            newKnijpObjectId = curMemDbRec.KnijpObjectId;
                        }

                        command.Parameters[0].Value = newKnijpObjectId;
                        command.Parameters[1].Value = isMultiPartitieDb ? curMemDbRec.Tid : curMemDbRec.Id;

                        int curAantalWijzigingen = Db.QueryNietLees(command);
                        aantalDbUpdates++;
                        aantalRijenGewijzigd += curAantalWijzigingen;

                        if (aantalDbUpdates == transMax) {
                            // Doe een commit en begin daarna een nieuwe transactie
                            if (Db.IsSsceDb) {
                                if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                                    Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                                    Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, command);
                                }
                            } else if (Db.IsSqliteDb) {
                                transCommand.CommandText = "commit;";
                                Db.QueryNietLees(transCommand);
                                transCommand.CommandText = "begin transaction;";
                                Db.QueryNietLees(transCommand);
                            }
                            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBN_GOONWYZ3", DhDbLogSeverity.Flow,
                                "Aantal algobject-records gewijzigd: " + aantalDbUpdates);
                            transMax += 10000;
                        }
                    }
                } // einde foreach



                DhDbLog.LogTrace("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBN_END",
                    DhDbLogSeverity.Medium, "Klaar AlgObjecten: #" + aantalRecsGeschreven +
                                            " #updates=" + aantalDbUpdates);
                // Each INSERT and UPDATE is expected to affect exactly one row. Otherwise the
                // asserts log a mismatch between the statement counts and the row counts.
                DhDbLog.LogAssert(aantalRecsGeschreven == aantalRijenToegevoegd,
                    "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBN_AANT1");
                DhDbLog.LogAssert(aantalDbUpdates == aantalRijenGewijzigd,
                    "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBN_AANT2");

                // Afsluitende commit
                if (Db.IsSsceDb) {
                    // Final commit of the last, possibly partial, batch of updates.
                    if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE) {
                        Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                    }
                }
                else if (Db.IsSqliteDb) {
                    transCommand.CommandText = "commit;";
                    Db.QueryNietLees(transCommand);
                }
            }
            catch (Exception ex) {
                // Any failure, including one from a commit, is rethrown as a fatal DhDbException
                // with the original exception inside.
                throw new DhDbException(
                    "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBN_FAAL",
                    DhDbLogSeverity.Fatal,
                    "Uitvoering opdracht voegalletoe-algobject faalt",
                    ex);
            } finally {
                // transCommand is created only for SQLite, so it is disposed only in that case.
                DisposeCommand(command);
                if (Db.IsSqliteDb) {
                    DisposeCommand(transCommand);
                }
            }

            UpdateCurDbNivo(DhDbFunctie.EvaluatieDb);
        }

        /// <summary>
        /// Fills the INSERT parameters for one record by position: Tid, Id and HPid in slots 0–2
        /// for a multi-partition table, else Id in slot 0, followed by the shared fields. Slots for
        /// boomouder, intern definitiebouwobject and knijpobject are not written here. The CYLEBEX
        /// slots are written only when CylebexInfoMeenemen is set, and then the command must have
        /// those three extra parameters.
        /// </summary>
        internal static void VulDbCommandParameters(DbCommand Command, DhDbAlgObjectRec CurMemDbRec,
            bool IsMultiPartitieDb, bool CylebexInfoMeenemen, Guid HPid)
        {
            // pNr is the index of the last key parameter, so 1 + pNr is VolgNr: 1 for a
            // single-partition table, 3 for a multi-partition one.
            int pNr;

            if (IsMultiPartitieDb) {
                Command.Parameters[0].Value = CurMemDbRec.Tid;
                Command.Parameters[1].Value = CurMemDbRec.Id;
                Command.Parameters[2].Value = HPid;
                pNr = 2;
            } else {
                Command.Parameters[0].Value = CurMemDbRec.Id;
                pNr = 0;
            }

            // A VolgNr of 0 is stored as NULL, not as 0.
            if (CurMemDbRec.VolgNr != 0) {
                Command.Parameters[1 + pNr].Value = CurMemDbRec.VolgNr;
            } else {
                Command.Parameters[1 + pNr].Value = DBNull.Value;
            }

            Command.Parameters[2 + pNr].Value = CurMemDbRec.KlasseId;
            Command.Parameters[3 + pNr].Value = CurMemDbRec.Naam;
            if (CurMemDbRec.Synoniemen != null) {
                Command.Parameters[4 + pNr].Value = CurMemDbRec.Synoniemen;
            } else {
                Command.Parameters[4 + pNr].Value = DBNull.Value;
            }

            Command.Parameters[5 + pNr].Value = CurMemDbRec.AlgObjectType;
            Command.Parameters[6 + pNr].Value = CurMemDbRec.Populariteit;

            // An empty FlexData is stored as NULL. A null FlexData is not equal to "", so it goes
            // to the first branch.
            if (CurMemDbRec.FlexData != "") {
                Command.Parameters[7 + pNr].Value = CurMemDbRec.FlexData;
            } else {
                Command.Parameters[7 + pNr].Value = DBNull.Value;
            }

            // Boomouder, intern definitiebouwobject en knijpobject worden later via een update gezet

            if (CurMemDbRec.DefinitieBouwobjectIsIntern) {
                // Slot 10 + pNr is the nr2 definitiebouwobject column. It holds the id only when
                // the definitiebouwobject is not intern; an intern one is left NULL here and set
                // by the later UPDATE in the other column.
                Command.Parameters[10 + pNr].Value = DBNull.Value;
            } else {
                Command.Parameters[10 + pNr].Value = CurMemDbRec.DefinitieBouwobjectId;
            }

            // The two boolean columns record whether DoelApplicaties includes BCB and CYLEBEX.
            var bevatBCB = DhDbAlgObject.BevatDoelApplicaties(
                CurMemDbRec.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.BCB);
            var bevatCYLEBEX = DhDbAlgObject.BevatDoelApplicaties(
                CurMemDbRec.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);
            Command.Parameters[12 + pNr].Value = bevatBCB;
            Command.Parameters[13 + pNr].Value = bevatCYLEBEX;

            // De CYLEBEX-info wordt alleen meegenomen als de kolommen ervoor aanwezig zijn.
            if (CylebexInfoMeenemen) {
                // A CYLEBEX_datum equal to DhDbAlgObject.CYLEBEX_DATUM_QUATANO is written as NULL;
                // the user and remark fields become NULL when they are null.
                if (CurMemDbRec.CYLEBEX_datum != DhDbAlgObject.CYLEBEX_DATUM_QUATANO) {
                    Command.Parameters[14 + pNr].Value = CurMemDbRec.CYLEBEX_datum;
                } else {
                    Command.Parameters[14 + pNr].Value = DBNull.Value;
                }

                if (CurMemDbRec.CYLEBEX_gebruiker != null) {
                    Command.Parameters[15 + pNr].Value = CurMemDbRec.CYLEBEX_gebruiker;
                } else {
                    Command.Parameters[15 + pNr].Value = DBNull.Value;
                }

                if (CurMemDbRec.CYLEBEX_opmerking != null) {
                    Command.Parameters[16 + pNr].Value = CurMemDbRec.CYLEBEX_opmerking;
                } else {
                    Command.Parameters[16 + pNr].Value = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Schrijft alle AlgObjecten via een SqlCeResultSet weg.
        /// Eerst worden alle records toegevoegd met de referenties (boomouder,
        /// intern definitiebouwobject en knijpobject) op null. Daarna wordt de
        /// resultset doorlopen en worden de referenties gezet. De volgorde van de
        /// resultset wordt bijgehouden in blokken ten opzichte van de volgorde van toevoegen.
        /// </summary>
        private void BewerkDatabaseSsceResset(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
        {
            // In een multi partitie DB is de eerste colonne TId
            var isMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            var cylebexInfoMeenemen = MemDbpManager.CylebexInfoAanwezig;

            // HPid identifies the partition. It is written into every row and, in a
            // multi-partition table, is used to select the rows back for the reference pass.
            var hPid = MemDbpManager.DBPartitie.HPid;
            var tabel = DhDbDataManager.DataModel().Tabellen[0];

            string tableName = tabel.Naam;

            SqlCeCommand command = null;
            SqlCeResultSet rs = null;
            SqlCeUpdatableRecord rec = null;

            try {
                Db.MarkeerWijziging();

                // The result-set route needs a SqlCeCommand; the assert logs when CreateDbCommand
                // returns another type.
                command = Db.CreateDbCommand() as SqlCeCommand;
                DhDbLog.LogAssert(command != null, "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_NOCMND");
                // Single-partition rows are read back from this same result set with ReadFirst,
                // which needs a scrollable result set. A multi-partition table is reopened later
                // with a query, so updatable is enough here.
                ResultSetOptions rsOption = isMultiPartitieDb ? ResultSetOptions.Updatable
                    : ResultSetOptions.Scrollable | ResultSetOptions.Updatable;

                // Unlike the command-text route, the high-water mark is written only when it is
                // not 0.
                if (MemDbpManager.AlgObjectSet.VolgNrHwm != 0) {
                    var VolgNrHwmStr = MemDbpManager.AlgObjectSet.VolgNrHwm.ToString();
                    MemDbpManager.VolgNrAdminTabelSchrijfWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject,
                        VolgNrHwmStr, Db, command);
                }

                // With TableDirect, the command text is just the table name, and the result set
                // opens the whole table for inserting.
                command.CommandText = tableName;
                command.CommandType = System.Data.CommandType.TableDirect;
                rs = command.ExecuteResultSet(rsOption);

                // A single record buffer is reused for every insert. Every column is set on each
                // pass, so no value carries over from the previous record; the CYLEBEX columns are
                // set only when that information is present.
                rec = rs.CreateRecord();

                int aantalRecsGeschreven = 0;
                int transMax = 10000;

                // dbRecs keeps the records in insertion order, so a position in dbRecs is the
                // insertion number minus one.
                DhDbAlgObjectRec[] dbRecs = new DhDbAlgObjectRec[MemDbpManager.AlgObjectSet.DHash.Count];

                // Two extra key columns (Id and HPid after Tid) move every later column right by 2
                // in a multi-partition table. For example, VolgNr is column 1 or 3.
                int referentieColumnOffset = isMultiPartitieDb ? 2 : 0;

                // In the insert pass the reference columns are NULL. Here, unlike the command-text
                // route, the intern definitiebouwobject and knijpobject are also set in the
                // reference pass below.
                foreach (KeyValuePair<Guid, DhDbAlgObjectRec> entry in MemDbpManager.AlgObjectSet.DHash) {
                    var curMemDbRec = entry.Value;

                    if (isMultiPartitieDb) {
                        rec.SetGuid(0, curMemDbRec.Tid);
                        rec.SetGuid(1, curMemDbRec.Id);
                        rec.SetGuid(2, hPid);
                    } else {
                        rec.SetGuid(0, curMemDbRec.Id);
                    }

                    if (curMemDbRec.VolgNr != 0) {
                        rec.SetInt32(1 + referentieColumnOffset, (int)curMemDbRec.VolgNr);
                    } else {
                        rec.SetValue(1 + referentieColumnOffset, DBNull.Value);
                    }

                    rec.SetGuid(2 + referentieColumnOffset, curMemDbRec.KlasseId);
                    rec.SetString(3 + referentieColumnOffset, curMemDbRec.Naam);

                    if (curMemDbRec.Synoniemen != null) {
                        rec.SetString(4 + referentieColumnOffset, curMemDbRec.Synoniemen);
                    } else {
                        rec.SetValue(4 + referentieColumnOffset, DBNull.Value);
                    }

                    rec.SetByte(5 + referentieColumnOffset, (byte)curMemDbRec.AlgObjectType);
                    rec.SetByte(6 + referentieColumnOffset, curMemDbRec.Populariteit);

                    if (curMemDbRec.FlexData != "") {
                        rec.SetString(7 + referentieColumnOffset, curMemDbRec.FlexData);
                    } else {
                        rec.SetValue(7 + referentieColumnOffset, DBNull.Value);
                    }

                    // Boomouder en intern definitiebouwobject worden later gezet
                    rec.SetValue(8 + referentieColumnOffset, DBNull.Value);
                    // Column 9 + offset is the intern definitiebouwobject; column 10 + offset
                    // holds only a non-intern one, written right away below.
                    rec.SetValue(9 + referentieColumnOffset, DBNull.Value);

                    if (curMemDbRec.DefinitieBouwobjectIsIntern) {
                        rec.SetValue(10 + referentieColumnOffset, DBNull.Value);
                    } else {
                        rec.SetGuid(10 + referentieColumnOffset, curMemDbRec.DefinitieBouwobjectId);
                    }

                    // Knijpobject wordt later gezet
                    rec.SetValue(11 + referentieColumnOffset, DBNull.Value);

                    var bevatBCB = DhDbAlgObject.BevatDoelApplicaties(
                        curMemDbRec.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.BCB);
                    var bevatCYLEBEX = DhDbAlgObject.BevatDoelApplicaties(
                        curMemDbRec.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX);
                    rec.SetBoolean(12 + referentieColumnOffset, bevatBCB);
                    rec.SetBoolean(13 + referentieColumnOffset, bevatCYLEBEX);

                    // When CYLEBEX information is not present, columns 14–16 are not set at all,
                    // because the table has no such columns then.
                    if (cylebexInfoMeenemen && curMemDbRec.CYLEBEX_datum != DhDbAlgObject.CYLEBEX_DATUM_QUATANO) {
                        rec.SetDateTime(14 + referentieColumnOffset, curMemDbRec.CYLEBEX_datum);
                    } else if (cylebexInfoMeenemen) {
                        rec.SetValue(14 + referentieColumnOffset, DBNull.Value);
                    }

                    if (cylebexInfoMeenemen && curMemDbRec.CYLEBEX_gebruiker != null) {
                        rec.SetString(15 + referentieColumnOffset, curMemDbRec.CYLEBEX_gebruiker);
                    } else if (cylebexInfoMeenemen) {
                        rec.SetValue(15 + referentieColumnOffset, DBNull.Value);
                    }

                    if (cylebexInfoMeenemen && curMemDbRec.CYLEBEX_opmerking != null) {
                        rec.SetString(16 + referentieColumnOffset, curMemDbRec.CYLEBEX_opmerking);
                    } else if (cylebexInfoMeenemen) {
                        rec.SetValue(16 + referentieColumnOffset, DBNull.Value);
                    }

                    // After this insert the result set is positioned on the new row.
                    rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);

                    // The mark stores the 1-based insertion number shifted left by one. For
                    // example, the third record gets 3 << 1 = 6, which leaves bit 0 free as the
                    // "processed" flag of the second pass.
                    dbRecs[aantalRecsGeschreven] = curMemDbRec;
                    aantalRecsGeschreven++;
                    // De markering bevat het (1-based) volgnummer van toevoegen, bit 0 is vrij
                    curMemDbRec.MarkeerAlsGetal((uint)(aantalRecsGeschreven << 1));

                    // There are no transactions on this route, so reaching the batch limit only
                    // writes a progress log line.
                    if (aantalRecsGeschreven == transMax) {
                        DhDbLog.LogTrace("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_GOON", DhDbLogSeverity.Flow,
                            "Aantal algobject-records geschreven: " + aantalRecsGeschreven);
                        transMax += 10000;
                    }
                }

                // Every DHash entry must have been inserted exactly once, so the array is
                // completely filled.
                DhDbLog.LogAssert(aantalRecsGeschreven == dbRecs.Length,
                    "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_ROWLEN");

                // Column 0 is Tid in a multi-partition table and Id otherwise, matching the key of
                // the dictionary DbpMemDb below.
                int idKolomNr = 0;

                // Pass 2: referenties zetten
                // Modus 1 = volgorde gelijk aan toevoegen, 2 = in blok 1, 3 = in blok 2
                int selUpdModus = 1;
                // The rows may be read back in a different order from the inserts. Blok1 tracks a
                // run of rows that appear earlier than their insertion place (shift > 0), and
                // blok2 tracks the skipped rows that follow them (shift = -blok1 length). The
                // matching record is found by a direct index into dbRecs as long as the pattern
                // holds.
                int selUpdBlok1Len = 0;
                int selUpdBlok1Shift = 0;
                int selUpdBlok2Len = 0;
                int selUpdBlok2Shift = 0;
                int selUpdStartDbPlek = 0;
                int selUpdAantalBlokken = 0;
                int selUpdAantalWild = 0;
                int selUpdAantalInBlokken = 0;
                // The maximum statistics start at -1, so a value of -1 in the final log means no
                // such block occurred.
                int selUpdMaxBlok1Len = -1;
                int selUpdMaxBlok1Shift = -1;
                int selUpdMaxBlok2Len = -1;
                int selUpdMaxBlok2ShiftAbs = -1;
                int selUpdMaxBlokLen = -1;

                transMax = 10000;
                int aantalDbUpdates = 0;

                // Rows are looked up by the value in column 0: by Tid in a multi-partition table,
                // else by Id.
                Dictionary<Guid, DhDbAlgObjectRec> DbpMemDb = isMultiPartitieDb ?
                    MemDbpManager.AlgObjectSet.TidDHash : MemDbpManager.AlgObjectSet.DHash;

                bool selUpd;
                // The multi-partition table can contain rows of other partitions, so the
                // table-direct set is replaced by a SELECT filtered on HPid. The loop below then
                // expects exactly this partition's rows.
                if (isMultiPartitieDb) {
                    rs.Close();
                    rs.Dispose();

                    var hPidVeld = tabel.Velden[3];
                    command.CommandType = System.Data.CommandType.Text;
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@" + hPidVeld.Naam, hPid);
                    command.CommandText = "SELECT * FROM " + tabel.Naam + " WHERE " + hPidVeld.Naam + "=@" + hPidVeld.Naam + ";";

                    rs = command.ExecuteResultSet(ResultSetOptions.Updatable);
                    selUpd = rs.Read();
                } else {
                    // A single-partition table is read from its first row, so the table must
                    // contain exactly the rows just inserted. The row-count checks before and
                    // after the loop enforce this.
                    selUpd = rs.ReadFirst();
                }

                // Each iteration takes one row from the database, finds its memory record, checks
                // that the record is not processed yet, marks it processed, and writes the
                // references that are set. Having too few rows throws here; having too many throws
                // after the loop.
                for (int i = 0; i < dbRecs.Length; i++) {
                    if (!selUpd) {
                        throw new DhDbException(
                            "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_F2NOREC",
                            DhDbLogSeverity.Warning,
                            "Geen AlgObject record in DB op plek " + i, null);
                    }

                    Guid curSelId = rs.GetGuid(idKolomNr);
                    DhDbAlgObjectRec curRec = null;
                    Guid curRecId;
                    int nxtRecNr;

                    // Example with insertion order A B C D E and read order A D E B C. At i=1, D
                    // is read instead of B, and D's index 3 gives blok1Shift 2. At i=2,
                    // dbRecs[4]=E matches. At i=3, dbRecs[5] is out of range, but dbRecs[3-2]=B
                    // matches, so blok2 starts with shift -2. At i=4, dbRecs[2]=C matches, and
                    // blok2Len 2 equals blok1Shift, so the block ends.
                    switch (selUpdModus) {
                        case 1: // Volgorde gelijk aan die van toevoegen
                            curRec = dbRecs[i];
                            curRecId = isMultiPartitieDb ? curRec.Tid : curRec.Id;
                            if (curSelId != curRecId) {
                                // A row whose id is not in the dictionary makes this lookup throw,
                                // and the catch below wraps that in a fatal DhDbException.
                                curRec = DbpMemDb[curSelId];

                                // Turns the mark back into a 0-based insertion index: mark 8 gives
                                // (8 >> 1) - 1 = 3.
                                uint normRecNr = (curRec.Mark >> 1) - 1;

                                // Begin van een blok
                                selUpdModus = 2;
                                selUpdBlok1Shift = (int)normRecNr - i;
                                selUpdBlok1Len = 1;
                                selUpdAantalBlokken++;
                                selUpdAantalInBlokken++;
                                selUpdStartDbPlek = i;

                                if (selUpdBlok1Shift > selUpdMaxBlok1Shift) {
                                    selUpdMaxBlok1Shift = selUpdBlok1Shift;
                                }
                            }
                            break;
                        case 2: // In blok 1
                            // If the index goes past the end of dbRecs, curRec becomes null, which
                            // counts as a mismatch and leads to the blok2 test.
                            nxtRecNr = i + selUpdBlok1Shift;
                            curRec = nxtRecNr < dbRecs.Length ? dbRecs[nxtRecNr] : null;
                            curRecId = curRec is null ? Guid.Empty : (isMultiPartitieDb ? curRec.Tid : curRec.Id);

                            if (curRec != null && curSelId == curRecId) {
                                selUpdBlok1Len++;
                                selUpdAantalInBlokken++;
                            } else {
                                // Misschien begint hier blok 2
                                nxtRecNr = i - selUpdBlok1Len;
                                // The first row skipped by blok1 sits blok1Len places before the
                                // current position. If it is read now, the skipped rows begin here
                                // as blok2.
                                curRec = dbRecs[nxtRecNr];
                                curRecId = isMultiPartitieDb ? curRec.Tid : curRec.Id;

                                if (curSelId == curRecId) {
                                    selUpdModus = 3;
                                    selUpdBlok2Shift = -selUpdBlok1Len;
                                    selUpdBlok2Len = 1;
                                    selUpdAantalInBlokken++;
                                    if (selUpdBlok1Len > selUpdMaxBlok1Len) {
                                        selUpdMaxBlok1Len = selUpdBlok1Len;
                                    }
                                    if (-selUpdBlok2Shift > selUpdMaxBlok2ShiftAbs) {
                                        selUpdMaxBlok2ShiftAbs = -selUpdBlok2Shift;
                                    }
                                } else {
                                    // A row that fits neither block is looked up directly, counted
                                    // as wild, and tracking returns to mode 1.
                                    curRec = DbpMemDb[curSelId];
                                    selUpdAantalWild++;
                                    selUpdModus = 1;
                                }
                            }
                            break;
                        case 3: // In blok 2
                            // In blok2, each row is expected exactly blok1Len places before its
                            // read position.
                            nxtRecNr = i + selUpdBlok2Shift;
                            curRec = dbRecs[nxtRecNr];
                            curRecId = isMultiPartitieDb ? curRec.Tid : curRec.Id;

                            if (curSelId == curRecId) {
                                selUpdBlok2Len++;
                                selUpdAantalInBlokken++;
                                // A block is complete once blok2 holds as many rows as blok1 was
                                // shifted forward, i.e. all the skipped rows have been read.
                                if (selUpdBlok2Len == selUpdBlok1Shift) {
                                    // Einde van het blok
                                    selUpdModus = 1;
                                    if (selUpdBlok2Len > selUpdMaxBlok2Len) {
                                        selUpdMaxBlok2Len = selUpdBlok2Len;
                                    }
                                    int blokLen = selUpdBlok1Len + selUpdBlok2Len;
                                    if (blokLen > selUpdMaxBlokLen) {
                                        selUpdMaxBlokLen = blokLen;
                                    }
                                    DhDbLog.LogTrace("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_BLOKEND", DhDbLogSeverity.Medium,
                                        "Blok: StartDbPlek=" + selUpdStartDbPlek +
                                        " BlokLen=" + blokLen +
                                        " Blok1Len=" + selUpdBlok1Len +
                                        " Blok1Shift=" + selUpdBlok1Shift +
                                        " Blok2Len=" + selUpdBlok2Len +
                                        " Blok2Shift=" + selUpdBlok2Shift);
                                }
                            } else {
                                curRec = DbpMemDb[curSelId];
                                selUpdAantalWild++;
                                selUpdModus = 1;
                            }
                            break;
                        default:
                            DhDbLog.LogAssert(false, "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_MODUS");
                            break;
                    }

                    // In every mode, curRec ends up as the record whose key equals the row's
                    // column 0, either confirmed by comparison or found through the dictionary.
                    // Its mark must be non-zero, and bit 0 set means the same row was read twice.
                    DhDbLog.LogAssert(curRec.Mark != 0, "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_AONOMARK");
                    if ((curRec.Mark & 1) != 0) {
                        throw new DhDbException("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_AOVERWERKT", DhDbLogSeverity.Error, "AlgObject " + curSelId + " was al verwerkt", null);
                    }
                    // Markeer(1) is what sets bit 0. The duplicate check above and the final loop
                    // below both read that bit.
                    curRec.Markeer(1);

                    bool doUpdate = false;

                    // Only the references that are set are written into the current row. In a
                    // multi-partition table the stored value is the Tid of the queue head, as in
                    // the UPDATE passes.
                    if (curRec.BoomouderAlgObjectId != Guid.Empty) {
                        Guid newBoomouderAlgObjectId;
                        if (isMultiPartitieDb) {
                            newBoomouderAlgObjectId = ((DhDbAlgObjectRec)curRec.QHoortBijBoomouder.QHead.Data).Tid;
                        } else {
                            newBoomouderAlgObjectId = curRec.BoomouderAlgObjectId;
                        }

                        rs.SetGuid(8 + referentieColumnOffset, newBoomouderAlgObjectId);
                        doUpdate = true;
                    }

                    if (curRec.DefinitieBouwobjectIsIntern && curRec.DefinitieBouwobjectId != Guid.Empty) {
                        Guid newDefinitieBouwobjectId;
                        if (isMultiPartitieDb) {
                            newDefinitieBouwobjectId =
                                ((DhDbAlgObjectRec)curRec.QHoortBijDefinitieBouwobject.QHead.Data).Tid;
                        } else {
                            newDefinitieBouwobjectId = curRec.DefinitieBouwobjectId;
                        }

                        rs.SetGuid(9 + referentieColumnOffset, newDefinitieBouwobjectId);
                        doUpdate = true;
                    }

                    if (curRec.KnijpObjectId != Guid.Empty) {
                        Guid newKnijpObjectId;
                        if (isMultiPartitieDb) {
                            newKnijpObjectId = ((DhDbAlgObjectRec)curRec.QHoortBijKnijpObject.QHead.Data).Tid;
                        } else {
                            newKnijpObjectId = curRec.KnijpObjectId;
                        }

                        rs.SetGuid(11 + referentieColumnOffset, newKnijpObjectId);
                        doUpdate = true;
                    }

                    // The row is written back only when at least one reference column was changed.
                    // As with the inserts, the batch limit only triggers a log line.
                    if (doUpdate) {
                        rs.Update();
                        aantalDbUpdates++;
                        if (aantalDbUpdates == transMax) {
                            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJECT_BEWERKDBS_GOONWYZ", DhDbLogSeverity.Flow,
                                "Aantal algobject-records gewijzigd: " + aantalDbUpdates);
                            transMax += 10000;
                        }
                    }

                    // Moves to the next row; false ends the result set and makes the next
                    // iteration throw if records are still left.
                    selUpd = rs.Read();
                }

                // Remaining rows after all records have been matched mean the table or partition
                // holds more rows than were inserted.
                if (selUpd) {
                    throw new DhDbException("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_F2RECOVR",
                        DhDbLogSeverity.Warning,
                        "Er zijn (geselecteerde) AlgObject records over in de DB", null);
                }

                // Every inserted record must have been matched to a row. After this check each
                // record's number marking is handled by OnMarkeerAlsGetal.
                for (int i = 0; i < dbRecs.Length; i++) {
                    var dbRec = dbRecs[i];

                    if ((dbRec.Mark & 1) == 0) {
                        throw new DhDbException("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_AONTVERWERKT",
                            DhDbLogSeverity.Error, "AlgObject " + dbRec.Id + " is niet verwerkt", null);
                    }

                    dbRec.OnMarkeerAlsGetal();
                }

                DhDbLog.LogTrace("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_END", DhDbLogSeverity.Medium,
                    "Klaar AlgObjecten: #" + aantalRecsGeschreven + " #updates=" + aantalDbUpdates);
                DhDbLog.LogTrace("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_BLOKSTATS",
                    DhDbLogSeverity.Medium,
                    "#Blok=" + selUpdAantalBlokken + " #Wild=" + selUpdAantalWild + 
                    " #InBloks=" + selUpdAantalInBlokken + 
                    " MaxBlokLen=" + selUpdMaxBlokLen + 
                    " MaxBlok1Len=" + selUpdMaxBlok1Len + 
                    " MaxBlok1Shift=" + selUpdMaxBlok1Shift + 
                    " MaxBlok2Len=" + selUpdMaxBlok2Len + 
                    " MaxBlok2ShiftAbs=" + selUpdMaxBlok2ShiftAbs);
                // Wild rows do not stop the operation, because each was still matched by lookup.
                // They are only reported as an error, since the read order did not fit the block
                // pattern.
                if (selUpdAantalWild != 0) {
                    DhDbLog.LogError("OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_WILD", DhDbLogSeverity.Error, "Onverwachte ordening in SqlCeResultSet: #Wild=" + selUpdAantalWild);
                }
            } catch (Exception ex) {
                // Every failure, including the DhDbExceptions thrown above, reaches the caller as
                // a fatal DhDbException with the original exception inside.
                throw new DhDbException(
                    "OPDRVOEGTOEALLEALGOBJECT_BEWERKDBS_FAAL",
                    DhDbLogSeverity.Fatal,
                    "Uitvoering opdracht voegalletoe-algobject faalt",
                    ex);
            } finally {
                // rs may still be null when ExecuteResultSet failed, or it may be the reopened
                // multi-partition set; only an existing one is closed.
                if (!(rs is null)) {
                    rs.Close();
                    rs.Dispose();
                }

                DisposeCommand(command);
            }
        }
    }
}
