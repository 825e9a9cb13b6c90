using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;

namespace ElteLin.Opdrachten.Eigenschap
{
   /// <summary>
   /// Deletes one property from the database and then from the memory set.
   /// </summary>
   internal class AldeRenOpdrachtVerwijderEigenschap : AldeRenOpdrachtVerwijder
   {
      #region Attributen

      private Guid AlgObjectId;
      private Guid EigenschapItemId;

      #endregion Attributen

      #region Constructors

      internal AldeRenOpdrachtVerwijderEigenschap(Guid AlgObjectId, Guid EigenschapItemId, byte niveau)
      {
         this.AlgObjectId = AlgObjectId;
         this.EigenschapItemId = EigenschapItemId;
         mActieDbpNivo = niveau;
         AldeRenLog.LogTrace("OPDRVERWIJDEREIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-EIG" +
            ",id=" + AlgObjectId.ToString() + "|" + EigenschapItemId.ToString() + ",Nivo=" + niveau.ToString());
         TraceLevelFysDb = AldeRenLogSeverity.Notice;
      }

      #endregion Constructors

      #region Methoden

      internal override void BewerkDatabase(AldeRenKluisDatabase Db, MemoryDb.IAldeRenMemDbpManager IMemDbpManager)
      {
         AldeRenLog.LogAssert(Db != null, "OPDRVERWIJDEREIGENSCHAP_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDEREIGENSCHAP_BEWERKDB_MEMDBISNULL");

         MemoryDb.AldeRenMemDbpManager MemDbpManager = (MemoryDb.AldeRenMemDbpManager)IMemDbpManager;
         bool heeftMultiPartitie = MemDbpManager.IsMultiPartitieDb;

         ElteLinManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         // Returns null when the record is not in memory, for example on a forced delete; the
         // database delete still runs.
         MemoryDb.AldeRenEigenschapRec memEigenschapRec = MemDbpManager.EigenschapSet.VerifieerVerwijderDoorUser(
            AlgObjectId, EigenschapItemId, false);

         DbCommand dbCommand = Db.GetReuseDbCommand(eAldeRenReuseDbCommand.EIG_VERW);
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
                  ElteLin.MemoryDb.AldeRenAlgObjectRec algObjectRec = (MemoryDb.AldeRenAlgObjectRec)memEigenschapRec.QHoortBijAlgObject.QHead.Data;
                  tecAlgObjectId = algObjectRec.Tid;
                  ElteLin.MemoryDb.AldeRenItemRec ir = (MemoryDb.AldeRenItemRec)memEigenschapRec.QHoortBijItem.QHead.Data;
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
                  AldeRenTabel tab = (AldeRenTabel)ElteLinManager.DataModel().Tabellen[(int)ElteLinModel.eAldeRenTabelId.Eigenschap];
                  int aoFidIdx = (heeftMultiPartitie) ? 2
                                                            : 0;
                  int itFidIdx = (heeftMultiPartitie) ? 3
                                                            : 1;
                  AldeRenVeld vAlgObjectFkFid = (AldeRenVeld)tab.Velden[aoFidIdx];
                  AldeRenVeld vItemFkFid = (AldeRenVeld)tab.Velden[itFidIdx];

                  List<AldeRenVeld> vlist = new List<AldeRenVeld>();
                  vlist.Add(vAlgObjectFkFid);
                  vlist.Add(vItemFkFid);
                  string sql = "DELETE FROM " + tab.Naam + " WHERE " +
                     AldeRenSqlBouwer.MaakVeldenOpsomming(vlist, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

                  dbCommand = Db.CreateDbCommand();
                  dbCommand.CommandText = sql;
                  object algObjectFkFid = ElteLinManager.GuidToObject(tecAlgObjectId, false, "VERW-EIG-AoId");
                  object itemFkFid = ElteLinManager.GuidToObject(tecItemId, false, "VERW-EIG-ItemId");
                  AldeRenSqlBouwer.ParameterToevoegen(dbCommand, vAlgObjectFkFid, algObjectFkFid);
                  AldeRenSqlBouwer.ParameterToevoegen(dbCommand, vItemFkFid, itemFkFid);
               }
               else
               {
                  int parmIdx = 0;
                  AldeRenSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecAlgObjectId, false, "VERW-EIG-AoId");
                  AldeRenSqlBouwer.ParameterZettenGuid(dbCommand, ref parmIdx, tecItemId, false, "VERW-EIG-ItId");
               }

               // The 1 is passed as the expected number of affected rows.
               AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, dbCommand, 1);
               AldeRenOpdracht.WisParameters(dbCommand); // Voor het geval we de prepared query van de ReuseCollectie hebben
               if (newcommand)
                  Db.SetReuseDbCommand(eAldeRenReuseDbCommand.EIG_VERW, dbCommand);
            }
         }
         catch (Exception e)
         {
            if (newcommand)
               AldeRenOpdracht.DisposeCommand(dbCommand);
            Db.DisposeAlleReusableDbCommands();
            string melding = "Uitvoering opdracht verwijder-eigenschap faalt";
            throw new DorviNo.AldeRenException("OPDRVERWIJDEREIGENSCHAP_BEWERKDB_FAAL",
               AldeRenLogSeverity.Fault, melding, e);
         }

         // Memory is updated only after the database delete, so an exception leaves the memory
         // record in place.
         if (memEigenschapRec != null)
            MemDbpManager.EigenschapSet.VerwijderDoorUser(memEigenschapRec);

         UpdateCurDbNivo(AldeRenFunctie.VerwijderEigenschap);
      }

      #endregion Methoden
   }
}
