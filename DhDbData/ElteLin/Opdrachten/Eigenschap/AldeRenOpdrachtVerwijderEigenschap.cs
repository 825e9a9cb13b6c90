/*
 * Removes one property row, keyed by an object id and an item id. The memory set is asked first
 * for the record, which may be absent. On a partitioned database both ids are translated to Tids,
 * taken from the record's owning object and item when it exists and looked up through the sets
 * otherwise. A DELETE command is then built, or the cached EIG_VERW command is reused with new
 * values, and run against the database. Afterwards the memory record is removed and the level
 * bookkeeping is updated.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;

namespace DhDbData.Opdrachten.Eigenschap
{
   /// <summary>
   /// Deletes one property from the database and then from the memory set.
   /// </summary>
   internal class AldeRenOpdrachtVerwijderEigenschap : AldeRenOpdrachtVerwijder
   {
      #region Attributen

      /// <summary>
      /// The caller's keys; in a partitioned database they are translated to Tids before they reach
      /// the SQL.
      /// </summary>
      private Guid AlgObjectId;
      private Guid EigenschapItemId;

      #endregion Attributen

      #region Constructors

      /// <summary>
      /// The niveau value is stored in mActieDbpNivo and also written to the trace.
      /// </summary>
      internal AldeRenOpdrachtVerwijderEigenschap(Guid AlgObjectId, Guid EigenschapItemId, byte niveau)
      {
         this.AlgObjectId = AlgObjectId;
         this.EigenschapItemId = EigenschapItemId;
         mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRVERWIJDEREIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-EIG" +
            ",id=" + AlgObjectId.ToString() + "|" + EigenschapItemId.ToString() + ",Nivo=" + niveau.ToString());
         // The constructor's own trace above still uses the level from before this assignment.
         TraceLevelFysDb = DhDbLogSeverity.Notice;
      }

      #endregion Constructors

      #region Methoden

      internal override void BewerkDatabase(DhDbKluisDatabase Db, MemoryDb.IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRVERWIJDEREIGENSCHAP_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDEREIGENSCHAP_BEWERKDB_MEMDBISNULL");

         MemoryDb.DhDbMemDbpManager MemDbpManager = (MemoryDb.DhDbMemDbpManager)IMemDbpManager;
         // Decides both which key columns are used and whether the ids must be translated.
         bool heeftMultiPartitie = MemDbpManager.IsMultiPartitieDb;

         // Called before any SQL text is built or any parameter is set.
         DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         // Returns null when the record is not in memory, for example on a forced delete; the
         // database delete still runs.
         MemoryDb.DhDbEigenschapRec memEigenschapRec = MemDbpManager.EigenschapSet.VerifieerVerwijderDoorUser(
            AlgObjectId, EigenschapItemId, false);

         // Null means no command is cached yet; a new one is built and stored only after it runs
         // without error.
         DbCommand dbCommand = Db.GetReuseDbCommand(eDhDbReuseDbCommand.EIG_VERW);
         bool newcommand = (dbCommand == null);
         try
         {
            bool ok = true;

            Guid tecAlgObjectId;
            Guid tecItemId = Guid.Empty;

            // Initieel genomen op basis van de memEigenschapRec, echter bij een forceer-DELETE is de memEigenschapRec == null.
            if (heeftMultiPartitie)
            {
               if (memEigenschapRec == null)
               {
                  tecAlgObjectId = MemDbpManager.AlgObjectSet.GetTidAdhvId(AlgObjectId, out ok);
                  if (ok)
                     tecItemId = MemDbpManager.ItemSet.GetTidAdhvId(EigenschapItemId, out ok);
               }
               else
               {
                  // With a memory record, the Tids come from the heads of its owning object and
                  // item queues, so no set lookup is needed and ok stays true.
                  DhDbData.MemoryDb.DhDbAlgObjectRec algObjectRec = (MemoryDb.DhDbAlgObjectRec)memEigenschapRec.QHoortBijAlgObject.QHead.Data;
                  tecAlgObjectId = algObjectRec.Tid;
                  DhDbData.MemoryDb.DhDbItemRec ir = (MemoryDb.DhDbItemRec)memEigenschapRec.QHoortBijItem.QHead.Data;
                  tecItemId = ir.Tid;
               }
            }
            else
            {
               tecAlgObjectId = AlgObjectId;
               tecItemId = EigenschapItemId;
            }

            // When translation fails, nothing is deleted from the database, but the memory record
            // below is still removed.
            if (ok)
            {
               if (newcommand)
               {
                  DhDbTabel tab = (DhDbTabel)DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Eigenschap];
                  // A partitioned table has two extra leading columns, so the key fields sit at
                  // indexes 2 and 3 instead of 0 and 1.
                  int aoFidIdx = (heeftMultiPartitie) ? 2
                                                            : 0;
                  int itFidIdx = (heeftMultiPartitie) ? 3
                                                            : 1;
                  DhDbVeld vAlgObjectFkFid = (DhDbVeld)tab.Velden[aoFidIdx];
                  DhDbVeld vItemFkFid = (DhDbVeld)tab.Velden[itFidIdx];

                  List<DhDbVeld> vlist = new List<DhDbVeld>();
                  vlist.Add(vAlgObjectFkFid);
                  vlist.Add(vItemFkFid);
                  // The WHERE clause joins both key fields with AND, and each value is a
                  // parameter.
                  string sql = "DELETE FROM " + tab.Naam + " WHERE " +
                     DhDbSqlBouwer.MaakVeldenOpsomming(vlist, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

                  dbCommand = Db.CreateDbCommand();
                  dbCommand.CommandText = sql;
                  object algObjectFkFid = DhDbDataManager.GuidToObject(tecAlgObjectId, false, "VERW-EIG-AoId");
                  object itemFkFid = DhDbDataManager.GuidToObject(tecItemId, false, "VERW-EIG-ItemId");
                  // Parameters are added object first and item second; the reuse branch sets
                  // values by position, so both orders must stay the same.
                  DhDbSqlBouwer.ParameterToevoegen(dbCommand, vAlgObjectFkFid, algObjectFkFid);
                  DhDbSqlBouwer.ParameterToevoegen(dbCommand, vItemFkFid, itemFkFid);
               }
               else
               {
                  int parmIdx = 0;
                  DhDbSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecAlgObjectId, false, "VERW-EIG-AoId");
                  DhDbSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecItemId, false, "VERW-EIG-ItId");
               }

               // The 1 is passed as the expected number of affected rows.
               AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, dbCommand, 1);
               // Clears the parameter values so that a cached command keeps none from this run.
               AldeRenOpdracht.WisParameters(dbCommand); // Voor het geval we de prepared query van de ReuseCollectie hebben
               if (newcommand)
                  Db.SetReuseDbCommand(eDhDbReuseDbCommand.EIG_VERW, dbCommand);
            }
         }
         catch (Exception e)
         {
            // A newly built command is disposed, every cached command is dropped, and the error is
            // rethrown wrapped with Fault severity.
            if (newcommand)
               AldeRenOpdracht.DisposeCommand(dbCommand);
            Db.DisposeAlleReusableDbCommands();
            string melding = "Uitvoering opdracht verwijder-eigenschap faalt";
            throw new DorviNo.DhDbException("OPDRVERWIJDEREIGENSCHAP_BEWERKDB_FAAL",
               DhDbLogSeverity.Fault, melding, e);
         }

         // Memory is updated only after the database delete, so an exception leaves the memory
         // record in place.
         if (memEigenschapRec != null)
            MemDbpManager.EigenschapSet.VerwijderDoorUser(memEigenschapRec);

         // Reached on every path that does not throw, including the one where id translation
         // failed and no row was deleted.
         UpdateCurDbNivo(DhDbFunctie.VerwijderEigenschap);
      }

      #endregion Methoden
   }
}
