/*
 * Reads all property records matching an object id and an item id, where either may be
 * WildCardGuid to mean any. BewerkDatabase collects results into the DHash dictionary through
 * MergeRecordErBij. It reads them from the in-memory set when that set holds the complete list,
 * and otherwise from a database query whose SQL comes from MaakQuery and whose cache slot comes
 * from BepaalReuseDbCommand. Database rows are converted by
 * AldeRenOpdrachtLeesEigenschap.VeldenArrayNaarInfoObject. InfoLijst is filled only by Beeindig,
 * from whatever DHash holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using DorviNo;
using ValleZa;
using DhDbData;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.Eigenschap
{
   internal class AldeRenOpdrachtLeesLijstEigenschap : AldeRenOpdrachtLeesLijst
   {
      #region Attributen

      /// <summary>
      /// Collects results by AldeRenHashKeyEigenschap, so a property merged more than once is kept
      /// only once.
      /// </summary>
      private Dictionary<AldeRenHashKeyEigenschap, DhDbInfoEigenschap> DHash =
         new Dictionary<AldeRenHashKeyEigenschap, DhDbInfoEigenschap>();

      private bool AlleenZoekbareEigs;
      private bool InclusiefFlexData;

      private Guid AlgObjectId;
      private Guid EigenschapItemId;

      /// <summary>
      /// Output list; it stays null until Beeindig runs.
      /// </summary>
      internal List<DhDbInfoEigenschap> InfoLijst;

      #endregion Attributen

      #region Constructors

      internal AldeRenOpdrachtLeesLijstEigenschap(Guid algObjectId, Guid eigenschapItemId,
         bool alleenZoekbareEigs, bool inclusiefFlexData, byte niveau = 0)
      {
         AlgObjectId = algObjectId;
         EigenschapItemId = eigenschapItemId;
         AlleenZoekbareEigs = alleenZoekbareEigs;
         InclusiefFlexData = inclusiefFlexData;
         mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRLEESLIJSTEIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:LELY-EIG" +
               ",id=" + algObjectId.ToString() + "|" + eigenschapItemId.ToString() +
               ",ZkBr=" + alleenZoekbareEigs.ToString() + ",InclFlex=" + inclusiefFlexData.ToString() +
               ",Nivo=" + niveau.ToString());
         TraceLevelFysDb = DhDbLogSeverity.Info;
      }

      #endregion Constructors

      #region Methoden

      internal override void Beeindig()
      {
         // The capacity is set to the record count up front, and the order follows dictionary
         // enumeration, not query order.
         InfoLijst = new List<DhDbInfoEigenschap>(DHash.Count);
         foreach (KeyValuePair<AldeRenHashKeyEigenschap, DhDbInfoEigenschap> kvp in DHash)
         {
            DhDbInfoEigenschap infoEig = kvp.Value;
            InfoLijst.Add(infoEig);
         }
      }

      internal override void BewerkDatabase(DhDbKluisDatabase Db, MemoryDb.IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRLEESLIJSTEIGENSCHAP_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTEIGENSCHAP_BEWERKDB_MEMDBISNULL");

         DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

         // Als we een complete lijst van eigenschappen van een item hebben worden deze vanuit de Set geretourneerd.
         bool complete;
         List<DhDbInfoEigenschap> infoLijst = MemDbpManager.EigenschapSet.LeesLijstDoorUser(AlgObjectId, EigenschapItemId,
            AlleenZoekbareEigs, InclusiefFlexData, out complete);
         // When the memory set holds the complete list, no query runs and only those records are
         // merged.
         if (complete)
         {
            for (int i = 0; i < infoLijst.Count; i++)
               MergeRecordErBij(infoLijst[i]);
         }
         else
         {
            // Lists limited to searchable properties are only expected to come from memory, since
            // the database path below does not filter on that flag.
            DhDbLog.LogAssert(AlleenZoekbareEigs == false, "OPDRLEESLIJSTEIGENSCHAP_BEWERKDB_ALLNZKBR");

            bool heeftMultiPartitie = MemDbpManager.IsMultiPartitieDb;

            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
            DhDbKluis2Manager.eDhDbDatabaseSoort dbSoort = Db.DbSoort;

            byte kolommen = (heeftMultiPartitie) ? (byte)14 :
                                                       (byte)14;
            // Starts from 14 columns and subtracts one for each optional column left out.
            // behZoekbareEigsInDelivDb is fixed at true, so only missing flex data counts: 14
            // columns with flex data and 13 without, matching what MaakQuery selects.
            int buiten = 0;
            if (InclusiefFlexData == false)
               buiten++;
            bool behZoekbareEigsInDelivDb = true;
            if (behZoekbareEigsInDelivDb == false)
               buiten++;
            kolommen = (byte)(kolommen - buiten);

            // Each combination of wildcard keys and the flex flag has its own SQL text and
            // parameter count, and therefore its own cached command.
            eDhDbReuseDbCommand reuseDbCommand = BepaalReuseDbCommand();
            DbCommand command = Db.GetReuseDbCommand(reuseDbCommand);
            bool newcommand = (command == null);
            try
            {
               bool ok = true;

               Guid tecAlgObjectId, tecItemId = Guid.Empty;
               // Only a real id is translated to a tid; a wildcard is passed through unchanged,
               // because it never becomes a parameter.
               if (heeftMultiPartitie && AlgObjectId != DhDbDataManager.WildCardGuid)
               {
                  tecAlgObjectId = MemDbpManager.AlgObjectSet.GetTidAdhvId(AlgObjectId, out ok);
               }
               else
                  tecAlgObjectId = AlgObjectId;

               // If the object translation failed, the item translation is skipped, and the query
               // block below does not run either.
               if (ok)
               {
                  if (heeftMultiPartitie && EigenschapItemId != DhDbDataManager.WildCardGuid)
                  {
                     tecItemId = MemDbpManager.ItemSet.GetTidAdhvId(EigenschapItemId, out ok);
                  }
                  else
                     tecItemId = EigenschapItemId;
               }

               if (ok)
               {

                  List<object[]> vellijst;
                  if (newcommand)
                  {
                     DhDbTabel tab = (DhDbTabel)DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Eigenschap];
                     int aoFidIdx = (heeftMultiPartitie) ? 2
                                                               : 0;
                     int itemIdIdx = (heeftMultiPartitie) ? 3
                                                                : 1;
                     DhDbVeld vAlgObjectFkFid = (DhDbVeld)tab.Velden[aoFidIdx];
                     DhDbVeld vItemId = (DhDbVeld)tab.Velden[itemIdIdx];

                     string sql = MaakQuery(vAlgObjectFkFid, vItemId);
                     command = Db.CreateDbCommand();
                     command.CommandText = sql;
                     // Parameters are added only for non-wildcard keys, object first, which
                     // matches the order of the WHERE conditions in MaakQuery.
                     if (AlgObjectId != DhDbDataManager.WildCardGuid)
                     {
                        object algObjectFkFid = DhDbDataManager.GuidToObject(tecAlgObjectId, false, "LELY-EIG-AoId");
                        DhDbSqlBouwer.ParameterToevoegen(command, vAlgObjectFkFid, algObjectFkFid);
                     }
                     if (EigenschapItemId != DhDbDataManager.WildCardGuid)
                     {
                        object itemFid = DhDbDataManager.GuidToObject(tecItemId, false, "LELY-EIG-ItemId");
                        DhDbSqlBouwer.ParameterToevoegen(command, vItemId, itemFid);
                     }

                  }
                  else
                  {
                     // A reused command was built for the same wildcard combination, so the same
                     // parameters are set by position in the same order.
                     int parmIdx = 0;
                     if (AlgObjectId != DhDbDataManager.WildCardGuid)
                     {
                        DhDbSqlBouwer.ParameterZettenGuid(command, ref parmIdx, tecAlgObjectId, false, "LELY-EIG-AoId");
                     }
                     if (EigenschapItemId != DhDbDataManager.WildCardGuid)
                     {
                        DhDbSqlBouwer.ParameterZettenGuid(command, ref parmIdx, tecItemId, false, "LELY-EIG-ItId");
                     }
                  }

                  vellijst = AldeRenOpdrachtLeesLijst.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, command, kolommen, -1, -1);

                  for (int i = 0; i < vellijst.Count; i++)
                  {
                     // MaakFidUitTid is true, so on a multi-partition database the key tids in
                     // each row become ids again. behZoekbareEigsInDelivDb is passed as the
                     // MeetFlexData flag, so that column is always read.
                     DhDbInfoEigenschap infoEig = AldeRenOpdrachtLeesEigenschap.VeldenArrayNaarInfoObject(
                        vellijst[i], InclusiefFlexData, behZoekbareEigsInDelivDb,
                        true, MemDbpManager, dbSoort);
                     MergeRecordErBij(infoEig);
                  }

                  AldeRenOpdracht.WisParameters(command); // Voor het geval we de prepared query van de ReuseCollectie hebben
                  // The command is cached only after success; the catch disposes a newly built
                  // command and every cached one instead.
                  if (newcommand)
                     Db.SetReuseDbCommand(reuseDbCommand, command);
               }
            }
            catch (Exception e)
            {
               if (newcommand)
                  AldeRenOpdracht.DisposeCommand(command);
               Db.DisposeAlleReusableDbCommands();
               string melding = "Uitvoering opdracht leeslijst-eigenschap faalt";
               throw new DhDbException("OPDRLEESLIJSTEIGENSCHAP_BEWERKDB_FAAL",
                  DhDbLogSeverity.Fault, melding, e);
            }
         }

         // Runs after both the memory path and the database path.
         UpdateCurDbNivo(DhDbFunctie.LeesLijstEigenschap);
      }

      /// <summary>
      /// Picks one of eight cache slots, chosen by which of the two keys are WildCardGuid and by
      /// InclusiefFlexData.
      /// </summary>
      private eDhDbReuseDbCommand BepaalReuseDbCommand()
      {
         eDhDbReuseDbCommand reuseCommand;
         if (AlgObjectId == DhDbDataManager.WildCardGuid)
         {
            //Alle AlgObjecten
            if (EigenschapItemId == DhDbDataManager.WildCardGuid)
            {
               //EIG-LELY is allemaal wildcard: Most Generic
               reuseCommand = (InclusiefFlexData) ?
                  eDhDbReuseDbCommand.EIG_LELY_QUATANO_FLDT :
                  eDhDbReuseDbCommand.EIG_LELY_QUATANO;
            }
            else
            {
               //Where alle vd Eig van het Item
               reuseCommand = (InclusiefFlexData) ?
                  eDhDbReuseDbCommand.EIG_LELY_IT_FLDT : eDhDbReuseDbCommand.EIG_LELY_IT;
            }
         }
         else
         {
            if (EigenschapItemId == DhDbDataManager.WildCardGuid)
            {
               //Where alle vd Eig van het AlgObject
               reuseCommand = (InclusiefFlexData) ?
                  eDhDbReuseDbCommand.EIG_LELY_AO_FLDT : eDhDbReuseDbCommand.EIG_LELY_AO;
            }
            else
            {
               //Where alleen de ene Eig van het AlgObject en het Item
               reuseCommand = (InclusiefFlexData) ?
                  eDhDbReuseDbCommand.EIG_LELY_AO_IT_FLDT : eDhDbReuseDbCommand.EIG_LELY_AO_IT;
            }
         }
         return reuseCommand;
      }

      /// <summary>
      /// Record wordt alleen toegevoegd als het niet al in this.DHash zit
      /// </summary>
      /// <param name="InfoEig"></param>
      private void MergeRecordErBij(DhDbInfoEigenschap InfoEig)
      {
         // Records with equal keys map to the same entry, so for a duplicate the object stored
         // first is kept and the new one is dropped.
         AldeRenHashKeyEigenschap HashKey = new AldeRenHashKeyEigenschap(InfoEig);

         DhDbInfoEigenschap InfoIs;
         DHash.TryGetValue(HashKey, out InfoIs);
         if (InfoIs == null)
         {
            DHash.Add(HashKey, InfoEig);
         }
         else
         {
            // Reassigning the parameter makes the location update below act on the stored object
            // rather than the dropped duplicate.
            InfoEig = InfoIs;
         }

         // Force is always true here, whereas the single read passes mForce.
         InfoEig.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
      }

      private string MaakQuery(DhDbVeld KeyAoVeld, DhDbVeld KeyItemVeld)
      {
         DhDbTabel tab = (DhDbTabel)DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Eigenschap];
         string veldenOpsomming;
         bool behZoekbareEigsInDelivDb = true;
         // behZoekbareEigsInDelivDb is fixed at true, so the choice between * and an explicit list
         // depends only on InclusiefFlexData.
         if (InclusiefFlexData && behZoekbareEigsInDelivDb)
         {
            veldenOpsomming = "*";
         }
         else
         {
            DhDbVeld vWaarde = tab.Velden[4];
            DhDbVeld vVeld3 = tab.Velden[5];
            DhDbVeld vVeld4 = tab.Velden[6];
            DhDbVeld vVeld5 = tab.Velden[7];
            DhDbVeld vVeld6 = tab.Velden[8];
            DhDbVeld vVeld7 = tab.Velden[9];
            DhDbVeld vVeld8 = tab.Velden[10];
            DhDbVeld vBereikText = tab.Velden[11];
            DhDbVeld vFlexData = tab.Velden[12];
            DhDbVeld vMeetFlex = tab.Velden[13];
            DhDbVeld vClassificaties = tab.Velden[14];
            DhDbVeld vToelichting = tab.Velden[15];
            // The explicit list follows the order VeldenArrayNaarInfoObject reads: keys at 0 and
            // 1, Waarde at 2, the six next fields at 3 to 8, Bereik at 9, then MeetFlexData,
            // Classificaties and Toelichting. That is 13 columns, because flex data is never
            // included on this path.
            List<DhDbVeld> vlist = new List<DhDbVeld>();
            // Key-Velden vooraan voor strikte volgorde
            vlist.Add(KeyAoVeld);
            vlist.Add(KeyItemVeld);
            vlist.Add(vWaarde);
            vlist.Add(vVeld3);
            vlist.Add(vVeld4);
            vlist.Add(vVeld5);
            vlist.Add(vVeld6);
            vlist.Add(vVeld7);
            vlist.Add(vVeld8);
            vlist.Add(vBereikText);
            if (InclusiefFlexData)
               vlist.Add(vFlexData);
            if (behZoekbareEigsInDelivDb)
               vlist.Add(vMeetFlex);
            vlist.Add(vClassificaties);
            vlist.Add(vToelichting);
            veldenOpsomming = DhDbSqlBouwer.MaakVeldenOpsomming(vlist, VeldenOpsomming.KommaGescheiden);
         }

         // The table name is bracketed here, unlike in the single-record read.
         StringBuilder SqlBuilder = new StringBuilder("SELECT " + veldenOpsomming + " FROM [" + tab.Naam + "]");

         StringBuilder sbWhere = new StringBuilder();
         // Each non-wildcard key adds a condition with a parameter named after its field. Example:
         // with both keys set the query gets WHERE aoField=@aoField AND itemField=@itemField; with
         // both wildcards it has no WHERE, and every property row is read.
         if (AlgObjectId != DhDbDataManager.WildCardGuid)
            sbWhere.Append(KeyAoVeld.Naam + "=@" + KeyAoVeld.Naam);

         if (EigenschapItemId != DhDbDataManager.WildCardGuid)
         {
            if (sbWhere.Length != 0)
               sbWhere.Append(" AND ");
            sbWhere.Append(KeyItemVeld.Naam + "=@" + KeyItemVeld.Naam);
         }

         if (sbWhere.Length != 0)
            SqlBuilder.Append(" WHERE " + sbWhere.ToString());

         SqlBuilder.Append(";");
         return SqlBuilder.ToString();
      }

      #endregion Methoden
   }
}
