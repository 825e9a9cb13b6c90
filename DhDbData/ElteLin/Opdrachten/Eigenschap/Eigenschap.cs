/*
 * Copies property (Eigenschap) records into table 6 of the data model, either the whole in-memory
 * set at once or one record per command. The bulk class walks the memory manager's EigenschapSet
 * hash and writes each record, through an updatable SQL CE result set or a parameterised INSERT
 * inside periodic transactions. The single-record class checks the record against the memory set,
 * builds or reuses a cached INSERT command, requires exactly one affected row, and only then adds
 * the record to memory. Both classes map EigVlaggen bits 1, 2, 4, 8, 16 and 32 to the boolean
 * columns, store empty text as NULL, and finish by updating the current DB level.
 */
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;

// Namespace declaration
namespace DhDbData.Opdrachten.Eigenschap
{
    #region AldeRenOpdrachtVoegAlleToeEigenschap


    /// <summary>
    /// AldeRen database opdracht tbv voeg alle eigenschap toe
    /// </summary>
    internal class AldeRenOpdrachtVoegAlleToeEigenschap : AldeRenOpdrachtVoegToe
    {
        /// <summary>
        /// The bulk insert always runs at action level 0; unlike the single-record command, it
        /// takes no level argument.
        /// </summary>
        internal AldeRenOpdrachtVoegAlleToeEigenschap()
        {
            mActieDbpNivo = 0;
        }

        /// <summary>
        /// Logs start, asserts both arguments are present, picks one of the two write paths, and
        /// only after that path returns without throwing advances the DB level. A failure in either
        /// path surfaces as a DhDbException, so UpdateCurDbNivo is then skipped.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogTrace("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDB_START", DhDbLogSeverity.Sev16, "Start alle Eigenschappen naar DB schrijven");
            DhDbLog.LogAssert(Db != null, "OPDRVOEGALLETOEEIGENSCHAP_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEEIGENSCHAP_BEWERKDB_MEMDBISNULL");
            // The interface is cast to the concrete manager because the write paths need
            // EigenschapSet, IsMultiPartitieDb and the record queues; an argument of another
            // implementing type throws an InvalidCastException here.
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            // SSCE-bug:
            // 21-7-2010 Oplossing voor het probleem dat insert met SqlServerCE veel tijd kost
            // Gebruik DataReader.ExecuteResultSet(ResultSetOptions.Updatable) in plaats van DataAdapter.UpdateBatch
            if (Db.IsSsceDb && GEBRUIK_SQLCERESULTSET_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
            {
                // Result-set path, taken only for a SQL CE database when the base-class switch is
                // on; it inserts rows straight into the table without building SQL text.
                this.BewerkDatabaseSsceResset(Db, MemDbpManager);
            }
            else
            {
                // Path for SQLite, other databases, and SQL CE with the result-set switch off: one
                // parameterised INSERT executed once per record.
                this.BewerkDatabaseNormaal(Db, MemDbpManager);
            }
            // Tenslotte: Zet huidige DB-nivo
            this.UpdateCurDbNivo(DhDbFunctie.VoegToe);
        }

        /// <summary>
        /// Schrijf werkversie van AldeRenEigenschap-records naar bron-db
        /// </summary>
        /// <param name="Db"></param>
        private void BewerkDatabaseNormaal(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
        {
            bool IsMultiPartitieDb;
            // Read once and used both to choose the id columns and, per record, to choose between
            // Tid and Id values, so both decisions always agree.
            IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
            // Table index 6 and the field indexes below follow the data model's column order; the
            // same indexes are repeated in MaakGeparameteriseerdeDbCommando, so a change to the
            // model must be made in both places.
            DhDbTabel Tabel_Eigenschap = DhDbDataManager.DataModel().Tabellen[6];
            int OffsetAoOfDvhtId, OffsetItemOfDvhtId;
            // The two key columns come from different field slots by database kind: a
            // multi-partition database uses Velden[2] and Velden[3], any other uses Velden[0] and
            // Velden[1]. Fields 4 to 15 are the same in both cases.
            if(IsMultiPartitieDb == true)
            {
                OffsetAoOfDvhtId = 2;
                OffsetItemOfDvhtId = 3;
            }
            else
            {
                OffsetAoOfDvhtId = 0;
                OffsetItemOfDvhtId = 1;
            }
            DhDbVeld Veld_AlgObjectId = Tabel_Eigenschap.Velden[OffsetAoOfDvhtId];
            DhDbVeld Veld_ItemId = Tabel_Eigenschap.Velden[OffsetItemOfDvhtId];
            DhDbVeld Veld_Id2 = Tabel_Eigenschap.Velden[4];
            DhDbVeld Veld_DvhtId = Tabel_Eigenschap.Velden[5];
            DhDbVeld Veld_Zoekbaar = Tabel_Eigenschap.Velden[6];
            DhDbVeld Veld_Tlo = Tabel_Eigenschap.Velden[7];
            DhDbVeld Veld_Locked = Tabel_Eigenschap.Velden[8];
            DhDbVeld Veld_Bereik = Tabel_Eigenschap.Velden[9];
            DhDbVeld Veld_FlexData = Tabel_Eigenschap.Velden[10];
            DhDbVeld Veld_MeetFlexData = Tabel_Eigenschap.Velden[11];
            DhDbVeld Veld_Dalet = Tabel_Eigenschap.Velden[12];
            DhDbVeld Veld_GelezenUitDv = Tabel_Eigenschap.Velden[13];
            DhDbVeld Veld_Classificaties = Tabel_Eigenschap.Velden[14];
            DhDbVeld Veld_Toelichting = Tabel_Eigenschap.Velden[15];

            // The order of this list fixes the column order of the INSERT, the order of its
            // parameters, and therefore the Parameters[0..13] indexes used in the loop below.
            List<DhDbVeld> VeldenVoorCommand = new List<DhDbVeld>();
            VeldenVoorCommand.Add(Veld_AlgObjectId);
            VeldenVoorCommand.Add(Veld_ItemId);
            VeldenVoorCommand.Add(Veld_Id2);
            VeldenVoorCommand.Add(Veld_DvhtId);
            VeldenVoorCommand.Add(Veld_Zoekbaar);
            VeldenVoorCommand.Add(Veld_Tlo);
            VeldenVoorCommand.Add(Veld_Locked);
            VeldenVoorCommand.Add(Veld_Bereik);
            VeldenVoorCommand.Add(Veld_FlexData);
            VeldenVoorCommand.Add(Veld_MeetFlexData);
            VeldenVoorCommand.Add(Veld_Dalet);
            VeldenVoorCommand.Add(Veld_GelezenUitDv);
            VeldenVoorCommand.Add(Veld_Classificaties);
            VeldenVoorCommand.Add(Veld_Toelichting);

            // Constructie SQL-commando voor toevoegen 
            String SqlCommand = "INSERT INTO [" + Tabel_Eigenschap.Naam + "] (" +
                DhDbSqlBouwer.MaakVeldenOpsomming(VeldenVoorCommand, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +
                DhDbSqlBouwer.MaakVeldenOpsomming(VeldenVoorCommand, VeldenOpsomming.KommaGescheidenParameter) + ")";

            // Both commands start as null so the finally block can hand them to DisposeCommand
            // even when creation itself throws.
            DbCommand Command = null;
            DbCommand CommandTransctieControle = null;

            try
            {
                // Maak een commando
                Command = Db.CreateDbCommand();

                // SSCE-optimalisatie: gebruik een transactie bij uitvoeren insert-queries
                if (Db.IsSsceDb == true)
                {
                    // For SQL CE the transaction is opened only when the switch is on; without it
                    // every INSERT runs on its own.
                    if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
                    {
                        // BeginTransactie doet als er een lopende transactie is een Commit
                        Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, Command);
                    }
                }
                else if(Db.IsSqliteDb == true)
                {
                    // SQLite gets a separate command that sends plain transaction statements, so
                    // the INSERT command's text and parameters are never overwritten by them.
                    CommandTransctieControle = Db.CreateDbCommand();
                    CommandTransctieControle.CommandText = "begin transaction;";
                    Db.QueryNietLees(CommandTransctieControle);
                }
                // Eigenschap-command voor invoegen
                Command.CommandText = SqlCommand;

                // DbParameters toevoegen
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_AlgObjectId);
                // Each call adds one parameter for its field, in the same sequence as
                // VeldenVoorCommand, so parameter i matches the i-th column in the VALUES list.
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_ItemId);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Id2);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_DvhtId);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Zoekbaar);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Tlo);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Locked);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Bereik);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_FlexData);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_MeetFlexData);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Dalet);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_GelezenUitDv);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Classificaties);
                DhDbSqlBouwer.ParameterToevoegen(Command, Veld_Toelichting);

                // AantGevonden counts records visited and AantInserts sums the affected-row
                // counts; after the loop they are asserted equal, so any INSERT that reports other
                // than one row shows up as a mismatch.
                int AantGevonden = 0;
                int AantInserts = 0;

                // Next record count at which the open transaction is committed and a new one
                // started; it moves up by 10000 each time, so commits happen at 10000, 20000,
                // 30000 and so on.
                int ProgressMeter = 10000;

                // Every record in the memory hash is written; the hash's enumeration order decides
                // the insert order, and an empty set writes nothing and only commits the empty
                // transaction at the end.
                foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> Entry in MemDbpManager.EigenschapSet.DHash)
                {
                    DhDbEigenschapRec EigRec = Entry.Value;

                    // The owning object and item are taken as the Data of the head of each
                    // record's QHoortBijAlgObject and QHoortBijItem queues; a record whose queue
                    // head is missing would throw here and abort the whole write.
                    DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                    // De zoekbaarheid van eigenschap wordt afgeleid niet vrije keuze, maar van het Algobject/knijpfilterbouwobject
                    // 22-1-2010: zie methode onder
                    bool Zoekbaarheid = BepaalZoekbaarheid(EigRec, AoRec);

                    // Multi-partition databases store the Tid of object and item in the key
                    // columns, other databases the Id, matching the columns chosen above.
                    if (IsMultiPartitieDb == true)
                    {
                        Command.Parameters[0].Value = AoRec.Tid;
                        Command.Parameters[1].Value = ItemRec.Tid;
                    }
                    else
                    {
                        Command.Parameters[0].Value = AoRec.Id;
                        Command.Parameters[1].Value = ItemRec.Id;
                    }
                    // A null Waarde must become DBNull.Value because a parameter whose Value is
                    // plain null is not sent as SQL NULL.
                    if (EigRec.Waarde == null)
                    {
                        Command.Parameters[2].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[2].Value = EigRec.Waarde;
                    }
                    // Flag bits map to columns as 2 to parameter 3, 4 to 4, 8 to 6, 16 to 7 and 32
                    // to 8; bit 1 only feeds the searchable rule. Example: EigVlaggen 11 (1+2+8)
                    // gives 3 true, 4 false, 6 true, 7 false, 8 false.
                    Command.Parameters[3].Value = (EigRec.EigVlaggen & 2) != 0;
                    Command.Parameters[4].Value = (EigRec.EigVlaggen & 4) != 0;
                    Command.Parameters[5].Value = Zoekbaarheid;
                    Command.Parameters[6].Value = (EigRec.EigVlaggen & 8) != 0;
                    Command.Parameters[7].Value = (EigRec.EigVlaggen & 16) != 0;
                    Command.Parameters[8].Value = (EigRec.EigVlaggen & 32) != 0;
                    // An empty Bereik, FlexData or MeetFlexData is stored as NULL rather than as
                    // an empty string, so reading it back yields NULL for both cases.
                    if (EigRec.Bereik == String.Empty)
                    {
                        Command.Parameters[9].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[9].Value = EigRec.Bereik;
                    }
                    if (EigRec.FlexData == String.Empty)
                    {
                        Command.Parameters[10].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[10].Value = EigRec.FlexData;
                    }
                    if (EigRec.MeetFlexData == String.Empty)
                    {
                        Command.Parameters[11].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[11].Value = EigRec.MeetFlexData;
                    }
                    // Classificaties is stored as NULL both when absent and when it has length 0.
                    if (EigRec.Classificaties == null || EigRec.Classificaties.Length == 0)
                    {
                        Command.Parameters[12].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[12].Value = EigRec.Classificaties;
                    }
                    if (EigRec.Toelichting == null)
                    {
                        Command.Parameters[13].Value = DBNull.Value;
                    }
                    else
                    {
                        Command.Parameters[13].Value = EigRec.Toelichting;
                    }

                    // QueryNietLees returns the affected-row count, which is added to AantInserts
                    // for the end-of-loop check.
                    int Affected = Db.QueryNietLees(Command);

                    AantGevonden++;
                    AantInserts += Affected;

                    // Reaching the threshold commits everything since the last commit and opens a
                    // new transaction, so each transaction holds at most 10000 inserts.
                    if (AantGevonden == ProgressMeter)
                    {
                        if (Db.IsSsceDb == true)
                        {
                            if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
                            {
                                Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                                Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, Command);
                            }
                        }
                        else if(Db.IsSqliteDb == true)
                        {
                            // The SQLite control command is reused: its text is switched to commit
                            // and then back to begin before each execution.
                            CommandTransctieControle.CommandText = "commit;";
                            Db.QueryNietLees(CommandTransctieControle);
                            CommandTransctieControle.CommandText = "begin transaction;";
                            Db.QueryNietLees(CommandTransctieControle);
                        }
                        DhDbLog.LogTrace("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBN_GOON", DhDbLogSeverity.Sev17, "Aantal eigenschap-records geschreven: " + AantGevonden);
                        // Raising the threshold by a fixed step instead of resetting the counter
                        // keeps AantGevonden as the running total used in the log and the final
                        // check.
                        ProgressMeter = ProgressMeter + 10000;
                    }
                }

                DhDbLog.LogTrace("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBN_END", DhDbLogSeverity.Sev16, "Klaar Eigenschappen: #" + AantGevonden);
                // Checked only after all records are written; a mismatch is logged through the
                // assert but does not stop the commit below.
                DhDbLog.LogAssert(AantGevonden == AantInserts, "OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBN_AANT");

                // Commits the last partial batch; with 25000 records, for example, this commit
                // covers records 20001 to 25000.
                if (Db.IsSsceDb == true)
                {
                    if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
                    {
                        // Commit van laatste stuk commando's
                        Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                    }
                }
                else if(Db.IsSqliteDb == true)
                {
                    CommandTransctieControle.CommandText = "commit;";
                    Db.QueryNietLees(CommandTransctieControle);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a failed commit, is wrapped in a DhDbException with the
                // original as inner exception, which also keeps BewerkDatabase from advancing the
                // DB level.
                throw new DhDbException("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBN_FAAL", DhDbLogSeverity.Sev1, "Uitvoering opdracht voegalletoe-eigenschap faalt", e);
            }
            finally
            {
                // Runs on success and failure; the control command exists only on SQLite, so it is
                // only disposed there.
                AldeRenOpdracht.DisposeCommand(Command);

                if(Db.IsSqliteDb == true)
                {
                    AldeRenOpdracht.DisposeCommand(CommandTransctieControle);
                }
            }
        }

        #region SqlCe ResultSet

        /// <summary>
        /// Writes the same columns as the parameterised path but through a SQL CE updatable result
        /// set, filling one reusable record per row and inserting it without SQL text or per-row
        /// transactions.
        /// </summary>
        private void BewerkDatabaseSsceResset(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
        {
            bool IsMultiPartitieDb;
            IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            // Only the table name is needed here, because columns are addressed by ordinal in the
            // updatable record rather than through field definitions.
            String TableName = DhDbDataManager.DataModel().Tabellen[6].Naam;
            SqlCeCommand Command = null;
            SqlCeResultSet ResultSet = null;
            SqlCeUpdatableRecord Rec = null;
            try
            {
                // Noodzakelijk bij gebruik van een Resultset
                Db.MarkeerWijziging();

                // The cast with as yields null for a non-SQL CE command; the assert logs that
                // case, and the next line would then throw.
                Command = Db.CreateDbCommand() as SqlCeCommand;

                DhDbLog.LogAssert(Command != null, "OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBS_NOCMND");

                // Open Table voor access via Resultset
                Command.CommandText = TableName;
                // TableDirect makes CommandText a table name, opening the whole table directly
                // instead of running a query.
                Command.CommandType = System.Data.CommandType.TableDirect;
                // Updatable is required for Insert on the result set; without it the result set is
                // read-only.
                ResultSet = Command.ExecuteResultSet(ResultSetOptions.Updatable);

                // Updatable record om de bron-db te vullen
                Rec = ResultSet.CreateRecord();

                // Only a visit count is kept here: ResultSet.Insert returns no row count, so there
                // is no equality check as in the parameterised path.
                int AantGevonden = 0;

                int ProgressMeter = 10000;

                foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> Entry in MemDbpManager.EigenschapSet.DHash)
                {
                    DhDbEigenschapRec EigRec = Entry.Value;

                    DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                    DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

                    // De zoekbaarheid van eigenschap wordt afgeleid niet vrije keuze, maar van het Algobject/knijpfilterbouwobject
                    // 22-1-2010: zie methode onder
                    bool Zoekbaarheid = BepaalZoekbaarheid(EigRec, AoRec);

                    // The same record object is overwritten for every row, so each ordinal 0 to 13
                    // must be set on every pass, including NULLs, or a value from the previous row
                    // would be inserted again.
                    if (IsMultiPartitieDb == true)
                    {
                        Rec.SetGuid(0, AoRec.Tid);
                        Rec.SetGuid(1, ItemRec.Tid);
                    }
                    else
                    {
                        Rec.SetGuid(0, AoRec.Id);
                        Rec.SetGuid(1, ItemRec.Id);
                    }

                    // Text columns use SetString, and null or empty values are written with
                    // SetValue(DBNull.Value), following the same NULL rules as the parameterised
                    // path.
                    if (EigRec.Waarde == null)
                    {
                        Rec.SetValue(2, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetString(2, EigRec.Waarde);
                    }
                    // Ordinals and flag bits match the parameters of the other path: ordinal 3
                    // takes bit 2, 4 takes bit 4, 5 the derived searchable value, 6 bit 8, 7 bit
                    // 16 and 8 bit 32.
                    Rec.SetBoolean(3, (EigRec.EigVlaggen & 2) != 0);
                    Rec.SetBoolean(4, (EigRec.EigVlaggen & 4) != 0);
                    // De zoekbaarheid van eigenschap wordt afgeleid niet vrije keuze, maar van het Algobject/knijpfilterbouwobject
                    // 22-1-2010
                    Rec.SetBoolean(5, Zoekbaarheid);
                    Rec.SetBoolean(6, (EigRec.EigVlaggen & 8) != 0);
                    // Deze worden bij True/False standaard op false-gezet; niet null
                    Rec.SetBoolean(7, (EigRec.EigVlaggen & 16) != 0);
                    Rec.SetBoolean(8, (EigRec.EigVlaggen & 32) != 0);
                    // Empty text is stored as NULL for Bereik, FlexData and MeetFlexData, and an
                    // empty or missing Classificaties likewise at ordinal 12.
                    if (EigRec.Bereik == String.Empty)
                    {
                        Rec.SetValue(9, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetString(9, EigRec.Bereik);
                    }
                    if (EigRec.FlexData == String.Empty)
                    {
                        Rec.SetValue(10, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetString(10, EigRec.FlexData);
                    }
                    if (EigRec.MeetFlexData == String.Empty)
                    {
                        Rec.SetValue(11, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetString(11, EigRec.MeetFlexData);
                    }
                    if (EigRec.Classificaties == null || EigRec.Classificaties.Length == 0)
                    {
                        Rec.SetValue(12, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetValue(12, EigRec.Classificaties);
                    }
                    if (EigRec.Toelichting == null)
                    {
                        Rec.SetValue(13, DBNull.Value);
                    }
                    else
                    {
                        Rec.SetString(13, EigRec.Toelichting);
                    }

                    // KeepCurrentPosition leaves the result-set cursor where it is after each
                    // insert, so the loop never moves it.
                    ResultSet.Insert(Rec, DbInsertOptions.KeepCurrentPosition);

                    AantGevonden++;

                    // Progress is only logged every 10000 records; this path has no batch commit.
                    if (AantGevonden == ProgressMeter)
                    {
                        DhDbLog.LogTrace("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBS_GOON", DhDbLogSeverity.Sev17, "Aantal eigenschap-records geschreven: " + AantGevonden);
                        ProgressMeter = ProgressMeter + 10000;
                    }
                }

                DhDbLog.LogTrace("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBS_END", DhDbLogSeverity.Sev16, "Klaar Eigenschappen: #" + AantGevonden);
            }
            catch (Exception e)
            {
                throw new DhDbException("OPDRVOEGALLETOEEIGENSCHAP_BEWERKDBS_FAAL", DhDbLogSeverity.Sev1, "Uitvoering opdracht voegalletoe-eigenschap faalt", e);
            }
            finally
            {
                // ResultSet stays null if opening the table failed, so only an opened result set
                // is closed and disposed before the command is released.
                if (ResultSet != null)
                {
                    ResultSet.Close();
                    ResultSet.Dispose();
                }
                AldeRenOpdracht.DisposeCommand(Command);
            }
        }

        #endregion

        /// <summary>
        /// 22-1-2010 De zoekbaarheid van eigenschap wordt afgeleid niet (alleen) vrije keuze, maar van het Algobject
        /// </summary>
        /// <param name="EigRec"></param>
        /// <param name="AoRec"></param>
        private static bool BepaalZoekbaarheid(DhDbEigenschapRec EigRec, DhDbAlgObjectRec AoRec)
        {
            // The searchable column is not taken from the record alone: it depends on the owning
            // object's type.
            bool Zoekbaarheid;

            // Properties of a KnijpFilterBouwobject are always searchable, whatever their flags.
            if (AoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
            {
                Zoekbaarheid = true;
            }
            else
            {
                // For any other object type bit 1 of EigVlaggen decides; for example EigVlaggen 6
                // (2+4) gives false and 7 gives true.
                Zoekbaarheid = (EigRec.EigVlaggen & 1) != 0 ? true : false;
            }
            return Zoekbaarheid;
        }
    }

    #endregion

    #region AldeRenOpdrachtVoegToeEigenschap

    /// <summary>
    /// Commando opdracht tbv voeg eigenschap toe
    /// </summary>
    internal class AldeRenOpdrachtVoegToeEigenschap : AldeRenOpdrachtVoegToe
    {
        /// <summary>
        /// The single property record this command inserts; it is added to memory only after the
        /// database insert succeeds.
        /// </summary>
        private DhDbEigenschap Record;

        /// <summary>
        /// niveau becomes the action level of this command, defaulting to 0 as in the bulk command.
        /// </summary>
        internal AldeRenOpdrachtVoegToeEigenschap(DhDbEigenschap rec, byte niveau = 0)
        {
            this.Record = rec;

            mActieDbpNivo = niveau;

            DhDbLog.LogTrace("OPDRVOEGTOEEIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb,
                "Maak DB-opdracht:VOTO-EIG," +
                "id=" + rec.AlgObjectId + "|" + rec.EigenschapItemId + "," +
                "Nivo=" + niveau);
            TraceLevelFysDb = DhDbLogSeverity.Sev18;
        }

        /// <summary>
        /// Order matters here: the record is first checked against memory, then written to the
        /// database, and memory is changed only when the write did not throw.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRVOEGTOEEIGENSCHAP_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEEIGENSCHAP_BEWERKDB_MEMDBISNULL");
            bool Toevoegen;
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
            // The check reports through Toevoegen whether the record should also be added to the
            // memory set afterwards; the database insert below runs in either case.
            MemDbpManager.EigenschapSet.VerifieerVoegToeDoorUser(this.Record, true, out Toevoegen);

            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
            // The database caches one INSERT command for this operation; a null result means none
            // is cached yet and a new one must be built.
            DbCommand Command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.EIG_VOTO);
            // Remembered before the try so the catch block knows whether the command was created
            // here and must be disposed.
            bool MaakCommand = Command == null;
            try
            {
                if (MaakCommand == true)
                {
                    // Maak een commando
                    Command = Db.CreateDbCommand();
                }
                // MaakCommand tells VoegToeEigenschap whether to build SQL text and parameters, or
                // only overwrite the values of the cached command.
                this.VoegToeEigenschap(Db, Command, MaakCommand, MemDbpManager);

                // Parameters opschonen
                AldeRenOpdracht.WisParameters(Command);
                // A newly built command is cached after its first successful run, so later inserts
                // reuse its SQL and parameter layout.
                if (MaakCommand == true)
                {
                    // Parameter cmd bewaren
                    Db.SetReuseDbCommand(eDhDbReuseDbCommand.EIG_VOTO, Command);
                }
            }
            catch (Exception E)
            {
                // Only a command created in this call is disposed directly; a cached command is
                // released by DisposeAlleReusableDbCommands, which clears the whole cache so the
                // next call builds a fresh command.
                if (MaakCommand == true)
                {
                    AldeRenOpdracht.DisposeCommand(Command);
                }
                // Geef de hergebruik-command vrij
                Db.DisposeAlleReusableDbCommands();
                throw new DhDbException("OPDRVOEGTOEEIGENSCHAP_BEWDB_FAAL", DhDbLogSeverity.Sev1, "Uitvoering opdracht voegtoe-eigenschap faalt", E);
            }

            // Pas na succesvolle update wordt mem aangepast
            if (Toevoegen == true)
            {
                // Reached only when the insert succeeded, so memory never holds a record the
                // database rejected.
                MemDbpManager.EigenschapSet.VoegToeDoorUser(this.Record);
            }
            // Tenslotte: Zet huidige AldeRen-nivo
            this.UpdateCurDbNivo(DhDbFunctie.VoegToe);
        }

        /// <summary>
        /// Builds the INSERT text for the property table on the given command and returns the
        /// fields in parameter order; the caller must pass that list to ParameteriseerDbCommando so
        /// both use the same column order.
        /// </summary>
        internal static List<DhDbVeld> MaakGeparameteriseerdeDbCommando(DbCommand Command, bool IsMultiPartitieDb)
        {
            // Uses the same table, field indexes and multi-partition key offsets as the bulk path,
            // so both paths write identical columns.
            DhDbTabel Tabel_Eigenschap = DhDbDataManager.DataModel().Tabellen[6];
            int OffsetAoOfDvhtId, OffsetItemOfDvhtId;
            if(IsMultiPartitieDb == true)
            {
                OffsetAoOfDvhtId = 2;
                OffsetItemOfDvhtId = 3;
            }
            else
            {
                OffsetAoOfDvhtId = 0;
                OffsetItemOfDvhtId = 1;
            }
            DhDbVeld Veld_AlgObjectId = Tabel_Eigenschap.Velden[OffsetAoOfDvhtId];
            DhDbVeld Veld_ItemId = Tabel_Eigenschap.Velden[OffsetItemOfDvhtId];
            DhDbVeld Veld_Id2 = Tabel_Eigenschap.Velden[4];
            DhDbVeld Veld_DvhtId = Tabel_Eigenschap.Velden[5];
            DhDbVeld Veld_Zoekbaar = Tabel_Eigenschap.Velden[6];
            DhDbVeld Veld_Tlo = Tabel_Eigenschap.Velden[7];
            DhDbVeld Veld_Locked = Tabel_Eigenschap.Velden[8];
            DhDbVeld Veld_Bereik = Tabel_Eigenschap.Velden[9];
            DhDbVeld Veld_FlexData = Tabel_Eigenschap.Velden[10];
            DhDbVeld Veld_MeetFlexData = Tabel_Eigenschap.Velden[11];
            DhDbVeld Veld_Dalet = Tabel_Eigenschap.Velden[12];
            DhDbVeld Veld_GelezenUitDv = Tabel_Eigenschap.Velden[13];
            DhDbVeld Veld_Classificaties = Tabel_Eigenschap.Velden[14];
            DhDbVeld Veld_Toelichting = Tabel_Eigenschap.Velden[15];

            List<DhDbVeld> VeldenVoorCommando = new List<DhDbVeld>();
            VeldenVoorCommando.Add(Veld_AlgObjectId);
            VeldenVoorCommando.Add(Veld_ItemId);
            VeldenVoorCommando.Add(Veld_Id2);
            VeldenVoorCommando.Add(Veld_DvhtId);
            VeldenVoorCommando.Add(Veld_Zoekbaar);
            VeldenVoorCommando.Add(Veld_Tlo);
            VeldenVoorCommando.Add(Veld_Locked);
            VeldenVoorCommando.Add(Veld_Bereik);
            VeldenVoorCommando.Add(Veld_FlexData);
            VeldenVoorCommando.Add(Veld_MeetFlexData);
            VeldenVoorCommando.Add(Veld_Dalet);
            VeldenVoorCommando.Add(Veld_GelezenUitDv);
            VeldenVoorCommando.Add(Veld_Classificaties);
            VeldenVoorCommando.Add(Veld_Toelichting);

            // Constructie SQL-commando voor toevoegen 
            String SqlCommand = "INSERT INTO [" + Tabel_Eigenschap.Naam + "] (" + 
                DhDbSqlBouwer.MaakVeldenOpsomming(VeldenVoorCommando, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +
                DhDbSqlBouwer.MaakVeldenOpsomming(VeldenVoorCommando, VeldenOpsomming.KommaGescheidenParameter) + ")";

            // Eigenschap-command voor invoegen
            Command.CommandText = SqlCommand;

            // The list's indexes 0 to 13 are the indexes ParameteriseerDbCommando expects in
            // Velden.
            return VeldenVoorCommando;
        }

        /// <summary>
        /// Adds all 14 parameters anew in the field order from MaakGeparameteriseerdeDbCommando,
        /// with null and empty text already turned into null by ConverteerEnigeVelden.
        /// </summary>
        internal static void ParameteriseerDbCommando(DhDbEigenschap Record, Guid KeyAoGuid, Guid KeyItemGuid, List<DhDbVeld> Velden, DbCommand Command)
        {
            // Command.Parameters.Clear is nodig als een hergebruikte Command hier te pas komt
            Command.Parameters.Clear();
            String Waarde;
            String DbBereik;
            String DbFlexData;
            String DbMeetFlexData;

            // Converts the text fields first so the values below are already null where the
            // database should get NULL.
            ConverteerEnigeVelden(Record, out Waarde, out DbBereik, out DbFlexData, out DbMeetFlexData);

            // The two keys are passed through GuidToObject, so the representation of a Guid
            // parameter is left to the data manager.
            Object AoId = DhDbDataManager.GuidToObject(KeyAoGuid, false, "VOTO-EIG-AoId");
            Object ItemId = DhDbDataManager.GuidToObject(KeyItemGuid, false, "VOTO-EIG-ItemId");

            // Parameters worden toegevoegd in de volgorde van de velden in de insert
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[0], AoId);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[1], ItemId);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[2], Waarde);

            // Bit mapping as in the bulk path, except the searchable column at Velden[5] is taken
            // straight from bit 1; the KnijpFilterBouwobject rule of BepaalZoekbaarheid is not
            // applied here.
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[3], (Record.EigVlaggen & 2) != 0);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[4], (Record.EigVlaggen & 4) != 0);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[5], (Record.EigVlaggen & 1) != 0);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[6], (Record.EigVlaggen & 8) != 0);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[7], (Record.EigVlaggen & 16) != 0);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[8], (Record.EigVlaggen & 32) != 0);

            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[9], DbBereik);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[10], DbFlexData);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[11], DbMeetFlexData);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[12], Record.Classificaties);
            DhDbSqlBouwer.ParameterToevoegen(Command, Velden[13], Record.Toelichting);
        }

        /// <summary>
        /// Fills an existing command by parameter position instead of adding parameters; paramInd
        /// is advanced by each call, so the calls must stay in the same order as the columns of the
        /// cached INSERT.
        /// </summary>
        private static void ParameteriseerDbCommandoMetHergebruik(DhDbEigenschap Record, Guid KeyAoGuid, Guid KeyItemGuid, DbCommand Command)
        {
            String Waarde;
            String DbBereik;
            String DbFlexData;
            String DbMeetFlexData;

            ConverteerEnigeVelden(Record, out Waarde, out DbBereik, out DbFlexData, out DbMeetFlexData);

            // Starts at the first parameter; after the 14 calls it has passed every parameter of
            // the INSERT.
            int paramInd = 0;

            // Gebruik hergebruik-cmd, geen dfn-velden opgeven
            DhDbSqlBouwer.ParameterZettenGuid(Command, ref paramInd, KeyAoGuid, false, "VOTO-EIG-AoId");
            // Keys go through ParameterZettenGuid with the same arguments as GuidToObject in the
            // non-reuse path, so a reused command gets the same key representation.
            DhDbSqlBouwer.ParameterZettenGuid(Command, ref paramInd, KeyItemGuid, false, "VOTO-EIG-ItemId");
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, Waarde);

            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 2) != 0);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 4) != 0);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 1) != 0);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 8) != 0);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 16) != 0);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, (Record.EigVlaggen & 32) != 0);

            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, DbBereik);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, DbFlexData);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, DbMeetFlexData);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, Record.Classificaties);
            DhDbSqlBouwer.ParameterZetten(Command, ref paramInd, Record.Toelichting);
        }

        /// <summary>
        /// Turns record text into database values: the literal placeholder "&lt;geen waarde&gt;" in
        /// Waarde and empty Bereik, FlexData or MeetFlexData become null; a Waarde of null or empty
        /// string is passed on unchanged.
        /// </summary>
        internal static void ConverteerEnigeVelden(DhDbEigenschap Record, out String Waarde, out String DbBereik, out String DbFlexData, out String DbMeetFlexData)
        {
            // Only this exact placeholder text is mapped to null; any other Waarde, including an
            // empty string, is stored as given.
            if (Record.Waarde == "<geen waarde>")
            {
                Waarde = null;
            }
            else
            {
                Waarde = Record.Waarde;
            }
            // Reads the backing fields mBereik, mFlexData and mMeetFlexData directly rather than
            // through properties.
            if (Record.mBereik == String.Empty)
            {
                DbBereik = null;
            }
            else
            {
                DbBereik = Record.mBereik;
            }
            if (Record.mFlexData == String.Empty)
            {
                DbFlexData = null;
            }
            else
            {
                DbFlexData = Record.mFlexData;
            }
            if (Record.mMeetFlexData == String.Empty)
            {
                DbMeetFlexData = null;
            }
            else
            {
                DbMeetFlexData = Record.mMeetFlexData;
            }
        }

        /// <summary>
        /// Executes the insert and requires exactly one affected row; any other count throws, so
        /// the caller's memory update is skipped.
        /// </summary>
        internal static void VoerDbCommandoUit(DhDbKluisDatabase db, DbCommand command)
        {
            int AantNaGedaan;

            AantNaGedaan = db.QueryNietLees(command);
            // Zero rows is reported with its own code at severity 12; any other count, such as 2,
            // is reported at severity 7 with the count in the message.
            if (AantNaGedaan != 1)
            {
                if (AantNaGedaan == 0)
                {
                    throw new DhDbException("OPDRVOEGTOEEIGENSCHAP_VOTOEIG_OUTAANT0", DhDbLogSeverity.Sev12,
                        "Toevoegen eigenschap faalt", null);
                }
                throw new DhDbException("OPDRVOEGTOEEIGENSCHAP_VOTOEIG_OUTAANT", DhDbLogSeverity.Sev7,
                    "Toevoegen eigenschap faalt, #rec=" + AantNaGedaan, null);
            }
        }

        /// <summary>
        /// Resolves the keys for this database kind, then either builds and fills a new command or
        /// refills the cached one, and finally executes it with the one-row check.
        /// </summary>
        private void VoegToeEigenschap(DhDbKluisDatabase Db, DbCommand Command, bool MaakCommand, DhDbMemDbpManager MemDbpManager)
        {
            Guid AoGuid, ItemGuid;
            // In a multi-partition database the stored keys are the Tids looked up from the
            // record's Id values; otherwise the Ids themselves are stored.
            if(MemDbpManager.IsMultiPartitieDb == true)
            {
                AoGuid = MemDbpManager.AlgObjectSet.GetTidAdhvId(this.Record.AlgObjectId);
                ItemGuid = MemDbpManager.ItemSet.GetTidAdhvId(this.Record.EigenschapItemId);
            }
            else
            {
                AoGuid = this.Record.AlgObjectId;
                ItemGuid = this.Record.EigenschapItemId;
            }
            // A new command needs SQL text and parameter objects; a cached one already has both
            // and only needs new values.
            if (MaakCommand == true)
            {
                // Bouw een command met parameters in SQL-dialect
                List<DhDbVeld> Velden = MaakGeparameteriseerdeDbCommando(Command, MemDbpManager.IsMultiPartitieDb);
                ParameteriseerDbCommando(this.Record, AoGuid, ItemGuid, Velden, Command);
            }
            else
            {
                // Vul de bestaande commando met nieuwe parameterwaarden in SQL-Dialect
                ParameteriseerDbCommandoMetHergebruik(this.Record, AoGuid, ItemGuid, Command);
            }

            // Throws on any affected-row count other than 1, which BewerkDatabase turns into a
            // DhDbException after releasing the commands.
            AldeRenOpdrachtVoegToeEigenschap.VoerDbCommandoUit(Db, Command);
        }
    }
    #endregion
}
