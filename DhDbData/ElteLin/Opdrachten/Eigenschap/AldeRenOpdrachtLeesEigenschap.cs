/*
 * Reads one property record, keyed by an object id and an item id, into Info. BewerkDatabase first
 * asks the in-memory property set. Only when that set is not complete for the key does it query
 * the database, translating the ids to tids on a multi-partition database and reusing a cached
 * prepared command when one exists. The static VeldenArrayNaarInfoObject turns one result row into
 * an info object, and the list-reading command in this namespace uses it as well. On either path,
 * the found flag is then passed to UpdateCurDbNivo.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;

namespace DhDbData.Opdrachten.Eigenschap
{
   internal class AldeRenOpdrachtLeesEigenschap : AldeRenOpdrachtLees
   {
      #region Attributen

      private Guid AlgObjectId;
      private Guid EigenschapItemId;

      /// <summary>
      /// Result of the read; it stays null when nothing is found. If it is already set before
      /// BewerkDatabase runs, the existing object is kept and only its location info is updated.
      /// </summary>
      internal Info.DhDbInfoEigenschap Info;

      #endregion Attributen

      #region Constructors

      internal AldeRenOpdrachtLeesEigenschap(Guid objectId, Guid eigenschapItemId,
         bool forceer, byte niveau)
      {
         AlgObjectId = objectId;
         EigenschapItemId = eigenschapItemId;
         mForce = forceer;
         mActieDbpNivo = niveau;
         // This trace uses the TraceLevelFysDb value from before the assignment below; the Info
         // level only applies to later traces.
         DhDbLog.LogTrace("OPDRLEESEIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:LEES-EIG" +
            ",id=" + objectId.ToString() + "|" + eigenschapItemId.ToString() +
            ",Force=" + forceer.ToString() + ",Nivo=" + niveau.ToString());
         TraceLevelFysDb = DhDbLogSeverity.Info;
      }

      #endregion Constructors

      #region Methoden

      internal override void BewerkDatabase(DhDbKluisDatabase Db, MemoryDb.IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRLEESEIGENSCHAP_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESEIGENSCHAP_BEWERKDB_MEMDBISNULL");

         bool gevonden = false;
         MemoryDb.DhDbMemDbpManager MemDbpManager = (MemoryDb.DhDbMemDbpManager)IMemDbpManager;

         // Meteen gevonden als hij al volledig in het geheugen staat.
         bool compleet;
         Info.DhDbInfoEigenschap infoEig =
            MemDbpManager.EigenschapSet.LeesDoorUser(AlgObjectId, EigenschapItemId, out compleet);
         // When the memory set is complete for this key, its answer is final: a null result means
         // the record does not exist, and the database is not queried.
         if (compleet)
         {
            gevonden = (infoEig != null);
            if (gevonden)
            {
               if (this.Info == null)
               {
                  this.Info = infoEig;
               }

               // The location info is updated whether the info object came from memory just now or
               // was set earlier.
               this.Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
            }
         }
         else
         {
            bool heeftMultiPartitie = MemDbpManager.IsMultiPartitieDb;

            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
            DhDbKluis2Manager.eDhDbDatabaseSoort dbSoort = Db.DbSoort;

            const bool INCLUSIEF_FLEXDATA = true;
            const bool INCLUSIEF_MEETFLEXDATA = true;
            // Expected number of result columns, 14 in both partition modes.
            byte kolommen = (heeftMultiPartitie) ?  (byte)14 :
                                                         (byte)14;
            DbCommand dbCommand = Db.GetReuseDbCommand(eDhDbReuseDbCommand.EIG_LEES);
            // A null command means no prepared EIG_LEES command was cached yet, so one is built
            // below and cached after a successful read.
            bool newcommand = (dbCommand == null);
            try
            {
               bool ok = true;

               Guid tecAlgObjectId;
               Guid tecEigenschapItemId = Guid.Empty;
               // On a multi-partition database the key columns hold tids, so both ids are
               // translated. If either translation fails, ok becomes false, no query runs and
               // gevonden stays false.
               if (heeftMultiPartitie)
               {
                  tecAlgObjectId = MemDbpManager.AlgObjectSet.GetTidAdhvId(AlgObjectId, out ok);
                  if (ok)
                  {
                     tecEigenschapItemId = MemDbpManager.ItemSet.GetTidAdhvId(EigenschapItemId, out ok);
                  }
               }
               else
               {
                  tecAlgObjectId = AlgObjectId;
                  tecEigenschapItemId = EigenschapItemId;
               }

               if (ok)
               {
                  List<object[]> vellijst;

                  // De zwaarste operatie, de data uit de database halen.
                  if (newcommand)
                  {
                     DhDbTabel tab = (DhDbTabel)DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Eigenschap];
                     // The key columns are fields 2 and 3 of the table on a multi-partition
                     // database, and fields 0 and 1 otherwise.
                     int aoFidIdx = (heeftMultiPartitie) ? 2
                                                               : 0;
                     int itemFidIdx = (heeftMultiPartitie) ? 3
                                                                : 1;
                     DhDbVeld vAlgObjectFkFid = (DhDbVeld)tab.Velden[aoFidIdx];
                     DhDbVeld vItemFkFid = (DhDbVeld)tab.Velden[itemFidIdx];
                     List<DhDbVeld> veldlijst = new List<DhDbVeld>();
                     veldlijst.Add(vAlgObjectFkFid);
                     veldlijst.Add(vItemFkFid);
                     string veldenOpsomming = "EIG.*";
                     // The WHERE clause joins the two key fields with AND as parameters, and the
                     // parameters are added below in the same order, object first.
                     string sql = "SELECT " + veldenOpsomming + " FROM " + tab.Naam + " AS EIG WHERE " +
                        DhDbSqlBouwer.MaakVeldenOpsomming(veldlijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";
                     dbCommand = Db.CreateDbCommand();
                     dbCommand.CommandText = sql;
                     object algObjectFkFid = DhDbDataManager.GuidToObject(tecAlgObjectId, false, "LEES-EIG-AoId");
                     object itemFkFid = DhDbDataManager.GuidToObject(tecEigenschapItemId, false, "LEES-EIG-ItemId");
                     DhDbSqlBouwer.ParameterToevoegen(dbCommand, vAlgObjectFkFid, algObjectFkFid);
                     DhDbSqlBouwer.ParameterToevoegen(dbCommand, vItemFkFid, itemFkFid);
                  }
                  else
                  {
                     // A reused command is filled by position, so the object tid must be set
                     // before the item tid, matching the order in which the parameters were added
                     // when the command was built.
                     int parmIdx = 0;
                     DhDbSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecAlgObjectId, false, "LEES-EIG-AoId");
                     DhDbSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecEigenschapItemId, false, "LEES-EIG-ItemId");
                  }

                  vellijst = AldeRenOpdrachtLees.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, dbCommand, kolommen, 1, 1);

                  gevonden = (vellijst.Count != 0);
                  if (gevonden)
                  {
                     if (this.Info == null)
                     {
                        object[] Velden = vellijst[0];
                        // Only the first row is used. MaakFidUitTid is false, so the record first
                        // gets the raw key values, and the two lines below overwrite them with the
                        // caller's ids, which replaces tids on a multi-partition database.
                        this.Info = VeldenArrayNaarInfoObject(Velden, INCLUSIEF_FLEXDATA, INCLUSIEF_MEETFLEXDATA,
                           false, MemDbpManager, dbSoort);
                        this.Info.Record.AlgObjectId = AlgObjectId;
                        this.Info.Record.EigenschapItemId = EigenschapItemId;
                     }

                     this.Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
                  }

                  AldeRenOpdracht.WisParameters(dbCommand); // Voor het geval we de prepared query van de ReuseCollectie hebben
                  // The command is cached only after a successful run; on failure the catch
                  // disposes a newly built command instead.
                  if (newcommand)
                     Db.SetReuseDbCommand(eDhDbReuseDbCommand.EIG_LEES, dbCommand);
               }
            }
            catch (Exception e)
            {
               if (newcommand)
                  AldeRenOpdracht.DisposeCommand(dbCommand);
               // Every cached command is dropped too, so later reads build fresh commands.
               Db.DisposeAlleReusableDbCommands();
               string melding = "Uitvoering opdracht lees-eigenschap faalt";
               throw new DorviNo.DhDbException("OPDRLEESEIGENSCHAP_BEWERKDB_FAAL",
                  DhDbLogSeverity.Fault, melding, e);
            }
         }

         UpdateCurDbNivo(gevonden, mForce, DhDbFunctie.LeesEigenschap);
      }

      /// <summary>
      /// Builds a property info object from one row. The row is expected in this order: object key
      /// at 0, item key at 1, Waarde at 2, Bereik at 9, then flex data, MeetFlexData,
      /// Classificaties and Toelichting. The flags come from the whole row through
      /// HaalVlaggenUitDbVelden.
      /// </summary>
      internal static Info.DhDbInfoEigenschap VeldenArrayNaarInfoObject(object[] Velden,
         bool InclusiefFlexData, bool InclusiefMeetFlexData, bool MaakFidUitTid,
         MemoryDb.DhDbMemDbpManager MemDbpManager, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
      {
         DhDbLog.LogAssert(Velden != null, "OPDRLEESEIGENSCHAP_VA2IO_VELDENISNULL");

         DhDbData.Info.DhDbInfoEigenschap infoEig = new Info.DhDbInfoEigenschap();

         DhDbEigenschap rec = new DhDbEigenschap();
         try
         {
            Guid algObjectFkFid = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
            Guid itemFkFid = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);

            // Tids are translated back to ids only when asked and the database is multi-partition;
            // otherwise the key values are used as read.
            if (MaakFidUitTid && MemDbpManager.IsMultiPartitieDb)
            {
               rec.AlgObjectId = MemDbpManager.AlgObjectSet.GetIdAdhvTid(algObjectFkFid);
               rec.EigenschapItemId = MemDbpManager.ItemSet.GetIdAdhvTid(itemFkFid);
            }
            else
            {
               rec.AlgObjectId = algObjectFkFid;
               rec.EigenschapItemId = itemFkFid;
            }

            rec.Waarde = DhDbDataManager.GeefStringVeldWaarde(Velden[2], true);
            // A null Waarde is replaced by the text <geen waarde>, so Waarde is never null
            // afterwards.
            if (rec.Waarde == null)
               rec.Waarde = "<geen waarde>";

            rec.EigVlaggen = DhDbEigenschap.HaalVlaggenUitDbVelden(Velden, DbSoort);
            rec.Bereik = DhDbDataManager.GeefStringVeldWaarde(Velden[9], false);

            // offset counts the optional columns left out of the row, and each one shifts the
            // later columns one place left. Example: without flex data but with MeetFlexData,
            // offset is 1, so MeetFlexData comes from Velden[10], Classificaties from Velden[11]
            // and Toelichting from Velden[12].
            int offset;
            if (InclusiefFlexData)
            {
               rec.FlexData = DhDbDataManager.GeefStringVeldWaarde(Velden[10], false);
               offset = 0;
            }
            else
            {
               rec.FlexData = String.Empty;
               offset = 1;
            }

            if (InclusiefMeetFlexData)
            {
               rec.MeetFlexData = DhDbDataManager.GeefStringVeldWaarde(
                  Velden[11 - offset], false);
            }
            else
            {
               rec.MeetFlexData = String.Empty;
               offset += 1;
            }

            rec.Classificaties = DhDbDataManager.GeefByteArrayVeldWaarde(
               Velden[12 - offset]);

            string tc = DhDbDataManager.GeefStringVeldWaarde(
               Velden[13 - offset], true);
            rec.Toelichting = tc;

            // Validation runs inside the try, so a rejection is wrapped the same way as a read
            // error.
            DhDbEigenschap.ValideerClassificaties(rec.Classificaties);
         }
         catch (Exception e)
         {
            // rec is created before the try so that the message can show whatever ids were already
            // set; if the failure came before they were assigned, they show as Guid.Empty.
            throw new DhDbException("OPDRLEESEIGENSCHAP_VA2IO_VULERR", DhDbLogSeverity.ProgError,
               "Aanmaken Eigenschap faalt: [" + rec.AlgObjectId.ToString() + "][" + rec.EigenschapItemId.ToString() + "]", e);
         }

         infoEig.Record = rec;
         // A fresh location info is attached, which callers then update through UpdateLocatieInfo.
         infoEig.LocatieInfo = new DhDbLocatieInfo();

         return infoEig;
      }
      #endregion Methoden
   }
}
