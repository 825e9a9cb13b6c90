/*
 * Copies every part-object relation from the in-memory hash to the DOR table. BewerkDatabase picks
 * one of two writers. For SQL Server CE with the result-set switch on, rows go through an
 * updatable TableDirect result set. Otherwise each row is sent through one reused parameterised
 * INSERT, with transactions committed and restarted every 10000 rows on SQLite, and on SQL Server
 * CE when its transaction switch is on. In a multi-partition database the build-object and
 * part-object columns get Tid values read from linked memory records instead of the record's own
 * ids. After either writer, BewerkDatabase reports through UpdateCurDbNivo.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;




namespace DhDbData.Opdrachten.DeelobjectRelatie
{
   #region ================================================================ VOEGALLETOE-DEELOBJECTRELATIE NAAR FYSIEKE DB

   /// <summary>
   /// Writes every part-object relation from the memory store to the DOR table in one pass,
   /// regardless of level.
   /// </summary>
   internal class DhDbOpdrachtVoegAlleToeDeelobjectRelatie : AldeRenOpdrachtVoegToe
   {
      /// <summary>
      /// Takes no arguments: the records to write come entirely from the memory store passed to
      /// BewerkDatabase.
      /// </summary>
      internal DhDbOpdrachtVoegAlleToeDeelobjectRelatie()
      {
         mActieDbpNivo = 0;  // altijd alle records
      }




      /// <summary>
      /// Both writers read the same DHash set and write the same three columns in the same order.
      /// UpdateCurDbNivo below runs after either writer; on the normal path BewerkDatabaseNormaal
      /// has already made the same call at its own end.
      /// </summary>
      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogTrace("OPDRVOEGALLETOEDEELOBJREL_BEWERKDB_START",
                         DhDbLogSeverity.DhTrace8,
                         "Start alle DeelobjectRelaties naar DB schrijven");
         DhDbLog.LogAssert(Db != null, "OPDRVOEGALLETOEDEELOBJREL_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEDEELOBJREL_BEWERKDB_MEMDBISNULL");
         DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

         // SQL Server CE can use a direct updatable result set; all other cases use a
         // parameterised INSERT.
         if ((Db.IsSsceDb) && GEBRUIK_SQLCERESULTSET_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
         {
            // This writer makes no batch commits and no UpdateCurDbNivo call of its own.
            BewerkDatabaseSsceResset(Db, MemDbpManager);
         }
         else
         {
            BewerkDatabaseNormaal(Db, MemDbpManager);
         }

         UpdateCurDbNivo(DhDbFunctie.VoegAlleToe);
      }




      /// <summary>
      /// Prepares the INSERT once, then for each memory record overwrites the three parameter
      /// values by position and executes it. Any exception is rethrown as a fatal DhDbException,
      /// and the commands are disposed in the finally block.
      /// </summary>
      private void BewerkDatabaseNormaal(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
      {
         bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

         DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         DhDbTabel             Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
         // A multi-partition table is written through its Tid columns, so the values set per row
         // must be Tid values too.
         int idk_BoId = !IsMultiPartitieDb ? (int)DhDbTabelDeelobjectRelatie.BouwobjectId :
                                             (int)DhDbTabelDeelobjectRelatie.BouwobjectTid;
         int idk_DoId = !IsMultiPartitieDb ? (int)DhDbTabelDeelobjectRelatie.DeelobjectId :
                                             (int)DhDbTabelDeelobjectRelatie.DeelobjectTid;
         DhDbVeld Veld_BoId = Tabel.Velden[idk_BoId];
         DhDbVeld Veld_DoId = Tabel.Velden[idk_DoId];
         DhDbVeld Veld_ItemId = Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId];
         // The list order build object, item, part object fixes the parameter indexes 0, 1 and 2
         // used in the loop.
         List<DhDbVeld> Velden = new List<DhDbVeld>();
         Velden.Add(Veld_BoId); 
         Velden.Add(Veld_ItemId);
         Velden.Add(Veld_DoId);
         string Sql = "INSERT INTO " + Tabel.Naam + " " +
                      "(" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden) + ") " +
                      "VALUES " +
                      "(" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter) + ")";

         // Both start null so the finally block can dispose whatever was created before a failure.
         DbCommand Command = null;
         DbCommand CommandText = null;
         try
         {
            Command = Db.CreateDbCommand();

            // SQL Server CE uses the database's transaction wrapper, while SQLite gets plain SQL
            // statements on a separate command so the INSERT command keeps its text.
            if (Db.IsSsceDb)
            {
               // With the switch off, no transaction is opened here and no commit is made later,
               // so each INSERT stands on its own.
               if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe,
                                     eDhDbTransactieConditie.SqlServerCE,
                                     Command);
               }
            }
            else if (Db.IsSqliteDb)
            {
               CommandText = Db.CreateDbCommand();
               CommandText.CommandText = "begin transaction;";
               Db.QueryNietLees(CommandText);
            }

            Command.CommandText = Sql;
            // Added without values; each pass of the loop fills them by index.
            DhDbSqlBouwer.ParameterToevoegen(Command, Veld_BoId);
            DhDbSqlBouwer.ParameterToevoegen(Command, Veld_ItemId);
            DhDbSqlBouwer.ParameterToevoegen(Command, Veld_DoId);

            int Teller = 0;
            int TellerRowsAffected = 0;
            // Every 10000 rows the transaction is committed and a new one started, which keeps
            // each transaction bounded. aMod is the next threshold: 10000, 20000, and so on.
            int aMod = 10000;
            // Records are written in the enumeration order of the hash. Only the value of each
            // entry is used, not its key.
            foreach (KeyValuePair<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec> kvp in MemDbpManager.DeelobjectRelatieSet.DHash)
            {
               DhDbDeelobjectRelatieRec Rec = kvp.Value;
               
               if (IsMultiPartitieDb)
               {
                  // In a multi-partition database the build object is reached through the owning
                  // item-relation record and the part object through its link, because the table
                  // stores their Tid values.
                  DhDbAlgObjectRec BoObjRec = ((DhDbDeelobjectItemRelatieRec)Rec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                  DhDbAlgObjectRec DoObjRec = (DhDbAlgObjectRec)Rec.QHoortBijDeelobject.QHead.Data;
                  // Indexes 0 and 2 must match the Tid columns chosen by idk_BoId and idk_DoId
                  // above.
                  Command.Parameters[0].Value = BoObjRec.Tid;
                  Command.Parameters[2].Value = DoObjRec.Tid;
               }
               else
               {
                  Command.Parameters[0].Value = Rec.BouwobjectId;
                  Command.Parameters[2].Value = Rec.DeelobjectId;
               }
               Command.Parameters[1].Value = Rec.DeelobjectItemId;
               // Summed so the assertion after the loop can compare the rows affected with the
               // records sent.
               int RowsAffected = Db.QueryNietLees(Command);
               Teller++;
               TellerRowsAffected += RowsAffected;
               // Example with 25000 records: batches end at Teller 10000 and 20000, aMod becomes
               // 30000, and the last 5000 rows are committed after the loop.
               if (Teller == aMod)
               {
                  if (Db.IsSsceDb)
                  {
                     if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
                     {
                        // The commit and a fresh begin keep the INSERT command inside a
                        // transaction for the next batch.
                        Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);

                        Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe,
                                           eDhDbTransactieConditie.SqlServerCE,
                                           Command);
                     }
                  }
                  else if (Db.IsSqliteDb)
                  {
                     CommandText.CommandText = "commit;";
                     Db.QueryNietLees(CommandText);
                     CommandText.CommandText = "begin transaction;";
                     Db.QueryNietLees(CommandText);
                  }
                  DhDbLog.LogTrace("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBN_GOON",
                                  DhDbLogSeverity.DhTrace7,
                                  "Aantal deelobjectrelatie-records geschreven: " + Teller.ToString());
                  aMod += 10000;
               }
            }
            DhDbLog.LogTrace("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBN_END",
                            DhDbLogSeverity.DhTrace8,
                            "Klaar DeelobjectRelaties: #" + Teller.ToString());
            // Each INSERT must affect exactly one row, so the total of rows affected must equal
            // the number of records.
            DhDbLog.LogAssert(Teller == TellerRowsAffected, "OPDRVOEGALLETOEDEELOBJREL_BEWERKDBN_AANT");

            // Commits the last batch, which holds fewer rows than the batch size; with an empty
            // store this commits an empty transaction.
            if (Db.IsSsceDb)
            {
               if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
               }
            }
            else if (Db.IsSqliteDb)
            {
               CommandText.CommandText = "commit;";
               Db.QueryNietLees(CommandText);
            }
         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBN_FAAL", DhDbLogSeverity.DhFatal,
                                    "Uitvoering opdracht voegalletoe-deelobjectrelatie faalt", e);
         }
         finally
         {
            // Command is disposed on every exit. CommandText is created only for SQLite, so it is
            // disposed only there.
            DisposeCommand(Command);
            if (Db.IsSqliteDb)
            {
               DisposeCommand(CommandText);
            }
         }

         UpdateCurDbNivo(DhDbFunctie.VoegAlleToe);
      }




      /// <summary>
      /// Inserts through a TableDirect updatable result set, with no SQL text and no batch commits.
      /// Column ordinals 0 to 2 assume the table's column order is build object, item, part object.
      /// </summary>
      private void BewerkDatabaseSsceResset(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
      {
         bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

         DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
         string SetNaam = Tabel.Naam;

         SqlCeCommand Command = null;
         SqlCeResultSet ResultSet = null;
         SqlCeUpdatableRecord Record = null;
         try
         {
            Db.MarkeerWijziging();

            // The cast gives null for a command that is not a SqlCeCommand, and the assertion
            // reports that case.
            Command = Db.CreateDbCommand() as SqlCeCommand;
            DhDbLog.LogAssert((Command != null), "OPDRVOEGALLETOEDEELOBJREL_BEWERKDBS_NOCMND");
            Command.CommandText = SetNaam;
            // With TableDirect the command text is the table name itself, not SQL.
            Command.CommandType = System.Data.CommandType.TableDirect;
            // Opened as updatable so rows can be inserted through it directly.
            ResultSet = Command.ExecuteResultSet(ResultSetOptions.Updatable);

            // A single record buffer is reused for every insert; all three columns are overwritten
            // on each pass.
            Record = ResultSet.CreateRecord();

            // These counters only drive the progress trace every 10000 rows; no commit is made.
            int Teller = 0;
            int aMod = 10000;
            foreach (KeyValuePair<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec> kvp in MemDbpManager.DeelobjectRelatieSet.DHash)
            {
               DhDbDeelobjectRelatieRec Rec = kvp.Value;
               
               if (IsMultiPartitieDb)
               {
                  DhDbAlgObjectRec BoObjRec = ((DhDbDeelobjectItemRelatieRec)Rec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                  DhDbAlgObjectRec DoObjRec = (DhDbAlgObjectRec)Rec.QHoortBijDeelobject.QHead.Data;
                  Record.SetGuid(0, BoObjRec.Tid);
                  Record.SetGuid(2, DoObjRec.Tid);
               }
               else
               {
                  Record.SetGuid(0, Rec.BouwobjectId);
                  Record.SetGuid(2, Rec.DeelobjectId);
               }
               Record.SetGuid(1, Rec.DeelobjectItemId);
               // KeepCurrentPosition does not move the result set to the inserted row.
               ResultSet.Insert(Record, DbInsertOptions.KeepCurrentPosition);
               Teller++;
               if (Teller == aMod)
               {
                  DhDbLog.LogTrace("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBS_GOON",
                                  DhDbLogSeverity.DhTrace7,
                                  "Aantal deelobjectrelatie-records geschreven: " + Teller.ToString());
                  aMod += 10000;
               }
            }
            DhDbLog.LogTrace("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBS_END",
                            DhDbLogSeverity.DhTrace8,
                            "Klaar Deelobjectrelaties: #" + Teller.ToString()); 
         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRVOEGALLETOEDEELOBJREL_BEWERKDBS_FAAL", DhDbLogSeverity.DhFatal,
                                    "Uitvoering opdracht voegalletoe-deelobjectrelatie faalt", e);
         }
         finally
         {
            // The result set is closed and disposed before the command that opened it.
            if (ResultSet != null)
            {
               ResultSet.Close(); ResultSet.Dispose();
            }
            DisposeCommand(Command);
         }
      }

   }
   #endregion
}
