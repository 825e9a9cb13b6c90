/*
 * Answers whether one part-object relation exists, identified by its build object, item and part
 * object, and records where it was found. BewerkDatabase either asks the in-memory set or runs a
 * cached, parameterised COUNT query on the DOR table. In a multi-partition database the
 * build-object and part-object ids are first translated to Tid values through the memory store. A
 * found relation updates Info with the current and requested levels, and both paths end by
 * reporting the outcome through UpdateCurDbNivo.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using LorsaLin;




namespace DhDbData.Opdrachten.DeelobjectRelatie
{
   #region ================================================================ BESTAAT-DEELOBJECTRELATIE IN MEMORY-DB/FYSIEKE DB

   /// <summary>
   /// Checks whether a part-object relation exists, either in the in-memory store or, when
   /// InFysiekeDb is set, with a COUNT query on the physical database.
   /// </summary>
   internal class DhDbOpdrachtBestaatDeelobjectRelatie : DhDbOpdrachtBestaat
   {
      /// <summary>
      /// The three ids of the relation. For the query, the build-object and part-object ids may be
      /// replaced by Tid values, while the item id is always used as is.
      /// </summary>
      private Guid BouwobjectId;
      private Guid DeelobjectItemId;
      private Guid DeelobjectId;
      /// <summary>
      /// Chooses the lookup path in BewerkDatabase: false asks only the memory store, true only the
      /// physical database.
      /// </summary>
      private bool InFysiekeDb;

      /// <summary>
      /// Filled through UpdateLocatieInfo only when the relation is found; otherwise it is left as
      /// created.
      /// </summary>
      internal DhDbLocatieInfo Info = new DhDbLocatieInfo();




      internal DhDbOpdrachtBestaatDeelobjectRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid deelobjectId,
                                                    bool forceer, bool InFysiekeDb, byte niveau)
      {
         BouwobjectId = bouwobjectId;
         DeelobjectItemId = deelobjectItemId;
         DeelobjectId = deelobjectId;
         mForce = forceer;
         mActieDbpNivo = niveau;
         this.InFysiekeDb = InFysiekeDb;
         DhDbLog.LogTrace("OPDRBESTAATDEELOBJREL_CTOR_ALGEMEEN",
                          DhDbOpdrachtBestaat.TraceLevelFysDb,
                          "Maak DB-opdracht:BEST-DOR," + "Id=" + bouwobjectId.ToString() + "|" +
                                                         deelobjectItemId.ToString() + "|" +
                                                         deelobjectId.ToString() + "," +
                                                         "Force=" + forceer.ToString() + "," +
                                                         "Nivo=" + niveau.ToString() + "," +
                                                         "InFDB=" + InFysiekeDb.ToString());
         // Sets the trace level shared through DhDbOpdrachtBestaat. The trace call above has
         // already run at the previous level.
         TraceLevelFysDb = DhDbLogSeverity.DhTrace12;
      }




      /// <summary>
      /// Expects a database and a memory manager of the concrete DhDbMemDbpManager type, which the
      /// cast below requires.
      /// </summary>
      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRBESTAATDEELOBJREL_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATDEELOBJREL_BEWERKDB_MEMDBISNULL");
         DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

         bool InDbp = false;
         if (!InFysiekeDb)
         {
            // Only the default-level result of the user lookup counts here.
            InDbp = MemDbpManager.DeelobjectRelatieSet.BestaatDoorUser(BouwobjectId, DeelobjectItemId, DeelobjectId).InDefaultNivo;
            if (InDbp)
            {
               Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
            }
         }
         else
         {
            bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

            // Sets the database kind in the SQL builder before any SQL text or parameters are made
            // below.
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // The COUNT command is cached per database under DOR_BEST. Null means this call builds
            // and parameterises it; otherwise only its three values are replaced.
            DbCommand Command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.DOR_BEST);
            bool MaakCommand = (Command == null);
            try
            {
               // Stays true in a single-partition database. In a multi-partition one it is false
               // when a Tid cannot be found; the query is then skipped and the relation counts as
               // absent.
               bool Adhv = true;
               Guid BoTid;
               Guid DoTid = Guid.Empty;
               if (IsMultiPartitieDb)
               {
                  // Example: if the build object has no Tid, Adhv is false, the part-object lookup
                  // is skipped and the query below does not run.
                  BoTid = MemDbpManager.AlgObjectSet.GetTidAdhvId(BouwobjectId, out Adhv);
                  if (Adhv)
                  {
                     // The part-object Tid is only looked up when the build-object Tid was found,
                     // so DoTid stays empty otherwise.
                     DoTid = MemDbpManager.AlgObjectSet.GetTidAdhvId(DeelobjectId, out Adhv);
                  }
               }
               else
               {
                  BoTid = BouwobjectId;
                  DoTid = DeelobjectId;
               }

               // With no Tid there is nothing to query: InDbp stays false and no command is
               // cached.
               if (Adhv == true)
               {
                  if (MaakCommand)
                  {
                     // The field order build object, item, part object fixes both the WHERE clause
                     // and the parameter order that the reuse branch relies on.
                     DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
                     int idk_BoId = !IsMultiPartitieDb ? (int)DhDbTabelDeelobjectRelatie.BouwobjectId :
                                                         (int)DhDbTabelDeelobjectRelatie.BouwobjectTid;
                     int idk_DoId = !IsMultiPartitieDb ? (int)DhDbTabelDeelobjectRelatie.DeelobjectId :
                                                         (int)DhDbTabelDeelobjectRelatie.DeelobjectTid;
                     DhDbVeld Veld_BoId = Tabel.Velden[idk_BoId];
                     DhDbVeld Veld_DoId = Tabel.Velden[idk_DoId];
                     DhDbVeld Veld_ItemId = Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId];
                     List<DhDbVeld> Velden = new List<DhDbVeld>();
                     Velden.Add(Veld_BoId); 
                     Velden.Add(Veld_ItemId); 
                     Velden.Add(Veld_DoId);
                     string Sql = "SELECT COUNT (*) " +
                                  "FROM " + Tabel.Naam + " " +
                                  "WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";
                     
                     Command = Db.CreateDbCommand();
                     Command.CommandText = Sql;

                     // The ids are converted with GuidToObject before they are attached to the new
                     // command.
                     object BoObj = DhDbDataManager.GuidToObject(BoTid, false, "BEST-DOR-BoId");
                     object ItemObj = DhDbDataManager.GuidToObject(DeelobjectItemId, false, "BEST-DOR-ItemId");
                     object DoObj = DhDbDataManager.GuidToObject(DoTid, false, "BEST-DOR-DoId");
                     DhDbSqlBouwer.ParameterToevoegen(Command, Veld_BoId, BoObj);
                     DhDbSqlBouwer.ParameterToevoegen(Command, Veld_ItemId, ItemObj);
                     DhDbSqlBouwer.ParameterToevoegen(Command, Veld_DoId, DoObj);
                  }
                  else
                  {
                     // Positional order matches the field order used when the command was built:
                     // build object, item, part object.
                     int iParam = 0;
                     DhDbSqlBouwer.ParameterZettenGuid(Command, ref iParam, BoTid, false, "BEST-DOR-BoId");
                     DhDbSqlBouwer.ParameterZettenGuid(Command, ref iParam, DeelobjectItemId, false, "BEST-DOR-ItemId");
                     DhDbSqlBouwer.ParameterZettenGuid(Command, ref iParam, DoTid, false, "BEST-DOR-DoId");
                  }
                  // Any count above zero means the relation exists.
                  InDbp = (BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, Command) > 0);
                  if (InDbp)
                  {
                     Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
                  }
                  // Clears the parameter values after the query so the cached command holds none
                  // from this call.
                  WisParameters(Command);

                  if (MaakCommand)
                  {
                     // Reached only after the query succeeded, so a command that failed is not
                     // cached.
                     Db.SetReuseDbCommand(eDhDbReuseDbCommand.DOR_BEST, Command);
                  }
               }
            }
            catch (Exception e)
            {
               // Only a command made in this call is disposed here. Then all reusable commands of
               // the database are disposed, a reused DOR_BEST command among them, before the
               // failure is rethrown as fatal.
               if (MaakCommand)
               {
                  DisposeCommand(Command);
               }
               Db.DisposeAlleReusableDbCommands();
               throw new DhDbException("OPDRBESTAATDEELOBJREL_BEWERKDB_FAAL", DhDbLogSeverity.DhFatal,
                                       "Uitvoering opdracht bestaat-deelobjectrelatie faalt", e);
            }
         }

         // Runs on both paths, including when the query was skipped for a missing Tid; in that
         // case InDbp is false.
         UpdateCurDbNivo(InDbp, mForce, DhDbFunctie.Best);
      }

   }

   #endregion
}
