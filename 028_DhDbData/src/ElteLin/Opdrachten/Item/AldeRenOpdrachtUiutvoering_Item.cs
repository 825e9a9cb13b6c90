using System;
using System.Collections.Generic;
using System.Data.Common;

using LorsaLin;
using DorviNo;

using ValleZa;

using ElteLin.Info;
using ElteLin.MemoryDb;

using ElteLin.Opdrachten;

namespace ElteLin.Opdrachten.Item
{
   #region AldeRenOpdrachtVoegAlleToeItem

   /// <summary>
   /// De DbOpdracht voor het toevoegen van al DO-Items.
   /// </summary>
   internal class AldeRenOpdrachtVoegAlleToeItem : AldeRenOpdrachtVoegToe
   {
      private bool mVoorDoItems;

      internal AldeRenOpdrachtVoegAlleToeItem(bool VoorDoItems)
      {
         // A bulk write is not tied to a partition level, so the level is 0.
         mActieDbpNivo = 0;
         mVoorDoItems = VoorDoItems;
      }


      internal override void BewerkDatabase(AldeRenKluisDatabase Db, IAldeRenMemDbpManager IMemDbpManager)
      {
         AldeRenLog.LogTrace("OPDRVOEGALLETOEITEM_BEWERKDB_START", AldeRenLogSeverity.DatabaseInfo,
             "Start deel van alle Items naar DB schrijven, VoorDoItems=" + mVoorDoItems.ToString());
         AldeRenLog.LogAssert(Db != null, "OPDRVOEGALLETOEITEM_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEITEM_BEWERKDB_MEMDBISNULL");

         // Bepaal de database-soort.
         AldeRenMemDbpManager MemDbpManager = (AldeRenMemDbpManager)IMemDbpManager;
         bool IsMultiDb = MemDbpManager.IsMultiPartitieDb;

         // Zorg dat de query builder bekend is met de database-soort.
         ElteLinManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         // The partition id of the open database is used as a parameter value in the
         // multi-partition layout.
         Guid TidDb = MemDbpManager.DBPartitie.HPid;

         // DO-item passes are not expected on a multi-partition database. Only the
         // single-partition column layout is meant to be used for them.
         AldeRenLog.LogAssert(!IsMultiDb || !mVoorDoItems, "OPDRVOEGALLETOEITEM_BEWERKDB_MPDBDOITS");

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         AldeRenTabel ItemsTabel = ElteLinManager.DataModel().Tabellen[(int)ElteLinModelDefinitie.eTable.ITEMS];
         AldeRenVeld Tid_Veld;
         AldeRenVeld Id_VeldInTid;
         AldeRenVeld VolgNr_VeldInTid;
         AldeRenVeld Id_Veld_GSS;
         AldeRenVeld VolgNr_Veld;
         AldeRenVeld Type_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.TYPE];
         AldeRenVeld Naam_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.NAAM];
         AldeRenVeld Synoniemen_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.SYNONIEMEN];
         AldeRenVeld WaardeType_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.WAARDETYPE];
         AldeRenVeld KlasseId_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.KLASSE_ID];
         AldeRenVeld VroegOfLaat_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.VROEGOFLAAT];
         AldeRenVeld Remanent_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.REMANENT];
         AldeRenVeld LogLeid_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.LOGLEIDING];
         AldeRenVeld Eenheid_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.EENHEID];
         AldeRenVeld VerkorteNaam_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.VERKORTENAAM];
         AldeRenVeld Toelichting_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.TOELICHTING];

         // Bepaal de velden waar data in gezet wordt.
         List<AldeRenVeld> Velden = new List<AldeRenVeld>();
         if (IsMultiDb)
         {
            Tid_Veld = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.TID];
            Id_VeldInTid = ItemsTabel.Velden[2];
            VolgNr_VeldInTid = ItemsTabel.Velden[3];
            Id_Veld_GSS = null;

            Velden.Add(Tid_Veld);
            Velden.Add(Id_VeldInTid);
            Velden.Add(VolgNr_VeldInTid);
         }
         else
         {
            Tid_Veld = null;
            Id_VeldInTid = null;
            VolgNr_VeldInTid = null;
            Id_Veld_GSS = ItemsTabel.Velden[(int)ElteLinModelDefinitie.eItemsVeld.ID];

            Velden.Add(Id_Veld_GSS);
         }
         VolgNr_Veld = ItemsTabel.Velden[4];

         Velden.Add(VolgNr_Veld);
         Velden.Add(Type_Veld);
         Velden.Add(Naam_Veld);
         Velden.Add(Synoniemen_Veld);
         Velden.Add(WaardeType_Veld);
         Velden.Add(KlasseId_Veld);
         Velden.Add(VroegOfLaat_Veld);
         Velden.Add(Remanent_Veld);
         Velden.Add(LogLeid_Veld);
         Velden.Add(Eenheid_Veld);
         Velden.Add(VerkorteNaam_Veld);
         Velden.Add(Toelichting_Veld);

         // Definieer de query.
         // INSERT INTO [Items] (TID,Id,VolgNr,Type,Naam,Synoniemen,WaardeType,KlasseId,VroegOfLaat,Remanent,LogischeLeiding,Eenheid,VerkorteNaam,Toelichting)   VALUES (@TID,@Id,@VolgNr,@Type,@Naam,@Synoniemen,@WaardeType,@KlasseId,@VroegOfLaat,@Remanent,@LogischeLeiding,@Eenheid,@VerkorteNaam,@Toelichting)
         string Query = "INSERT INTO " + ItemsTabel.Naam +
            " (" + AldeRenSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden) +
            ") VALUES (" + AldeRenSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter) +
            ")";

         DbCommand Opdracht = null;
         DbCommand OpdrachtTransactieStart = null;
         try
         {
            Opdracht = Db.CreateDbCommand();

            // The transaction covers the whole bulk insert. On SQL Server Compact this depends on
            // a switch, while SQLite always gets one through a plain statement. When the commit
            // below is never reached because of an exception, no commit is issued.
            if (Db.IsSsceDb)
            {
               if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  Db.BeginTransactie(eAldeRenTransactieContext.VoegAlleToe, eAldeRenTransactieConditie.SqlServerCE, Opdracht);
               }
            }
            else if (Db.IsSqliteDb)
            {
               // A separate command is kept for begin and commit so that the insert command keeps
               // its own text and parameters.
               OpdrachtTransactieStart = Db.CreateDbCommand();
               OpdrachtTransactieStart.CommandText = "begin transaction;";
               Db.QueryNietLees(OpdrachtTransactieStart);

            }

            // Maak de DB-Command aan.
            if (!mVoorDoItems)
            {
               if (MemDbpManager.ItemSet.VolgNrHwm != 0)
               {
                  // Zet de statistiek met het hoogste volgnummer
                  string HwmItemVolgNrStr = MemDbpManager.ItemSet.VolgNrHwm.ToString();
                  MemDbpManager.VolgNrAdminTabelSchrijfWaarde(ValleZa.AldeRenTabelVolgNrAdmin.ItemVolgNrHwm, HwmItemVolgNrStr, Db, Opdracht);
               }
            }

            // The insert text is set only after the statistics write, because that write may use
            // this same command.
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            if (IsMultiDb)
            {
               AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Tid_Veld);
               AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Id_VeldInTid);
               AldeRenSqlBouwer.ParameterToevoegen(Opdracht, VolgNr_VeldInTid);
            }
            else
            {
               AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Id_Veld_GSS);
            }
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, VolgNr_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Type_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Naam_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Synoniemen_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, WaardeType_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, KlasseId_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, VroegOfLaat_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Remanent_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, LogLeid_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Eenheid_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, VerkorteNaam_Veld);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, Toelichting_Veld);


            // De opdracht wordt naar de database gestuurd.
            int Index;
            int NDoit = 0;
            int NBwerkt = 0;
            // One command and one parameter set are reused for every record, and only the values
            // change per row. The order of the parameter indexes below must stay the same as the
            // order of the Velden list used to build the query.
            foreach (KeyValuePair<Guid, AldeRenItemRec> de in MemDbpManager.ItemSet.DHash)
            {
               AldeRenItemRec rec = de.Value;
               // Only records whose kind matches the mode are written. With mVoorDoItems true only
               // Deelobject items are written; with it false all other item types are. A set
               // holding both kinds therefore needs one pass in each mode.
               if ((rec.ItemType == AldeRenItemType.Deelobject) == mVoorDoItems)
               {
                  // Nu kan worden begonnen met het invullen van de parameters.
                  if (IsMultiDb)
                  {
                     Opdracht.Parameters[0].Value = rec.Tid;
                     Opdracht.Parameters[1].Value = rec.Id;
                     Opdracht.Parameters[2].Value = TidDb;
                     Index = 2;
                  }
                  else
                  {
                     Opdracht.Parameters[0].Value = rec.Id;
                     Index = 0;
                  }
                  // A sequence number of 0 means not set and is stored as NULL rather than 0, so
                  // unnumbered items do not all carry the same value in the column.
                  if (rec.VolgNr == 0)
                     Opdracht.Parameters[1 + Index].Value = DBNull.Value; // Het volgnr moet null zijn als hij niet gezet is!
                  else
                     Opdracht.Parameters[1 + Index].Value = rec.VolgNr;
                  Opdracht.Parameters[2 + Index].Value = rec.ItemType;
                  Opdracht.Parameters[3 + Index].Value = rec.Naam;
                  if (rec.Synoniemen == null)
                     Opdracht.Parameters[4 + Index].Value = DBNull.Value;
                  else
                     Opdracht.Parameters[4 + Index].Value = rec.Synoniemen;
                  Opdracht.Parameters[5 + Index].Value = rec.WaardeType;
                  Opdracht.Parameters[6 + Index].Value = rec.KlasseId;
                  // The three flag bits are split over three boolean columns: bit 1 (value 1) goes
                  // to VroegOfLaat, bit 2 (value 2) to Remanent and bit 4 (value 4) to
                  // LogischeLeiding. For example, ItemVlaggen = 5 writes true, false, true.
                  Opdracht.Parameters[7 + Index].Value = (rec.ItemVlaggen & 1) != 0;
                  Opdracht.Parameters[8 + Index].Value = (rec.ItemVlaggen & 2) != 0;
                  Opdracht.Parameters[9 + Index].Value = (rec.ItemVlaggen & 4) != 0;      
                  if (rec.Eenheid == null)
                     Opdracht.Parameters[10 + Index].Value = DBNull.Value;
                  else
                     Opdracht.Parameters[10 + Index].Value = rec.Eenheid;
                  if (rec.VerkorteNaam == null)
                     Opdracht.Parameters[11 + Index].Value = DBNull.Value;
                  else
                     Opdracht.Parameters[11 + Index].Value = rec.VerkorteNaam;
                  if (rec.Toelichting == null)
                     Opdracht.Parameters[12 + Index].Value = DBNull.Value;
                  else
                     Opdracht.Parameters[12 + Index].Value = rec.Toelichting;

                  // The rows reported for each insert are added up for the count check after the
                  // loop.
                  int NBwerktLokaal = Db.QueryNietLees(Opdracht);
                  NDoit++;
                  NBwerkt += NBwerktLokaal;
               }
            }
            AldeRenLog.LogTrace("OPDRVOEGALLETOEITEM_BEWERKDB_END", AldeRenLogSeverity.DatabaseInfo, "Klaar Items: #" + NDoit.ToString());

            // Each insert should touch exactly one row, so the number of records processed must
            // equal the total rows reported as changed.
            AldeRenLog.LogAssert(NDoit == NBwerkt, "OPDRVOEGALLETOEITEM_BEWERKDB_AANT");

            if (Db.IsSsceDb)
            {
               if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  // The commit is reached only when every insert has succeeded.
                  Db.Commit(eAldeRenTransactieContext.VoegAlleToe, eAldeRenTransactieConditie.SqlServerCE);
               }
            }
            else if (Db.IsSqliteDb)
            {
               // The begin command is reused for the commit.
               OpdrachtTransactieStart.CommandText = "commit;";
               Db.QueryNietLees(OpdrachtTransactieStart);
            }

         }
         catch (Exception e)
         {
            throw new AldeRenException("OPDRVOEGALLETOEITEM_BEWERKDB_FAAL",
                AldeRenLogSeverity.Fatal, "Uitvoering opdracht voegalletoe-item faalt", e);
         }
         finally
         {
            DisposeCommand(Opdracht);

            // This command is only created on SQLite. On other databases it stays null.
            if (Db.IsSqliteDb)
            {
               DisposeCommand(OpdrachtTransactieStart);
            }
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(AldeRenFunctie.VoegToe);
      }
   }

   #endregion



   #region AldeRenOpdrachtBestaatItem

   /// <summary>
   /// A hash key that compares only on Record.Id. The hash is computed once in the constructor, so
   /// Record.Id must not change while the key is held in a hashed collection.
   /// </summary>
   internal class AldeRenHashKeyItem
   {
      internal AldeRenInfoItem Info;
      private int hashCode;

      internal AldeRenHashKeyItem(AldeRenInfoItem o)
      {
         Info = o;
         hashCode = Info.Record.Id.GetHashCode();
      }

      public override bool Equals(object obj)
      {
         bool result = false;

         if (obj is AldeRenHashKeyItem)
            result = ((AldeRenHashKeyItem)obj).Info.Record.Id == Info.Record.Id;
         return result;
      }

      public override int GetHashCode()
      {
         return hashCode;
      }
   }

   // De DbOpdracht voor het onderzoeken of een item in de database bestaat.

   internal class AldeRenOpdrachtBestaatItem : AldeRenOpdrachtBestaat
   {
      private Guid Id;
      private bool InFysiekeDb;

      /// <summary>
      /// The location info is filled only when the item is found.
      /// </summary>
      internal AldeRenLocatieInfo Info = new AldeRenLocatieInfo();

      internal AldeRenOpdrachtBestaatItem(Guid id, bool forceer, bool InFysiekeDb, byte niveau)
      {
         Id = id;
         mForce = forceer;
         mActieDbpNivo = niveau;
         this.InFysiekeDb = InFysiekeDb;
         AldeRenLog.LogTrace("OPDRBESTAATITEM_CTOR_ALGEMEEN", TraceLevelFysDb,
             "Maak DB-opdracht:" +
             "BEST-ITEM,Id=" + id.ToString() + ",Force=" + forceer.ToString() + ",Nivo=" + niveau.ToString() +
             ",InFDB=" + InFysiekeDb.ToString());

         TraceLevelFysDb = AldeRenLogSeverity.DatabaseAll;

      }

      internal override void BewerkDatabase(AldeRenKluisDatabase Db, IAldeRenMemDbpManager IMemDbpManager)
      {
         AldeRenLog.LogAssert(Db != null, "OPDRBESTAATITEM_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATITEM_BEWERKDB_MEMDBISNULL");

         AldeRenMemDbpManager memDbpManager = (AldeRenMemDbpManager)IMemDbpManager;

         bool BestaatInDB = false;
         // Without InFysiekeDb, only the in-memory item set is consulted and no query is run.
         if (!InFysiekeDb)
         {
            BestaatInDB = memDbpManager.ItemSet.BestaatDoorUser(Id).InDefaultNivo;

            // In-memory existence is judged on the default level only.
            if (BestaatInDB) Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);

         }
         else
         {
            // De opdracht vindt plaats in de database
            bool MultiPartitie = memDbpManager.IsMultiPartitieDb;

            // Zorg dat de query builder bekend is met de database-soort.
            ElteLinManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // The COUNT command is cached on the database object. The first call builds it and
            // stores it, and later calls only overwrite the single Guid parameter.
            DbCommand Opdracht = Db.GetReuseDbCommand(eAldeRenReuseDbCommand.ITEM_BEST);
            bool IsNieuwADOpdr = (Opdracht == null);

            try
            {
               // On a single-partition database the lookup always runs against the database.
               bool LocInDbSet = true;

               Guid AdhvId;

               if (MultiPartitie)
               {
                  AdhvId = memDbpManager.ItemSet.GetTidAdhvId(Id, out LocInDbSet);

                  // On a multi-partition database an empty Tid for an item in the set is accepted
                  // only for a DO-item. Such an item has no row to look up, so the database query
                  // is skipped.
                  if ((LocInDbSet) && (AdhvId == Guid.Empty))
                  {
                     AldeRenItemRec AldeRenItemRec = memDbpManager.ItemSet.GetItemRecAdhvId(Id, true);
                     if (AldeRenItemRec.ItemType != AldeRenItemType.Deelobject)
                     {
                        string strItem = AldeRenItemRec.MaakItemStr();
                        // An item with an empty Tid that is not a DO-item is treated as a project
                        // warning and aborts the check through the catch below.
                        throw new AldeRenException("OPDRBESTAATITEM_BEWERKDB_NOTDOITM", AldeRenLogSeverity.ProjectWarning, "Item " + strItem + " zou DO-Item moeten zijn");
                     }
                     LocInDbSet = false;
                  }

               }
               else
               {
                  AdhvId = Id;
               }

               if (LocInDbSet)
               {

                  // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
                  if (IsNieuwADOpdr)
                  {
                     AldeRenTabel ItemsTabel = ElteLinManager.DataModel().Tabellen[(int)ElteLinModelDefinitie.eTable.ITEMS];
                     // Multi-partition databases are searched on the TID column, and others on the
                     // ID column.
                     int v = MultiPartitie ? (int)ElteLinModelDefinitie.eItemsVeld.TID : (int)ElteLinModelDefinitie.eItemsVeld.ID;
                     AldeRenVeld LocVeld = ItemsTabel.Velden[v];

                     // Definieer de query.
                     string Query = "SELECT COUNT (*) FROM " + ItemsTabel.Naam + " WHERE " + LocVeld.Naam + "=@" + LocVeld.Naam + ";";

                     // Maak de DB-Command en de DB-parameters aan.
                     Opdracht = Db.CreateDbCommand();
                     Opdracht.CommandText = Query;

                     // Nu kan worden begonnen met het invullen van de parameters.
                     // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
                     object oaid = ElteLinManager.GuidToObject(AdhvId, false, "BEST-ITEM-Id");
                     AldeRenSqlBouwer.ParameterToevoegen(Opdracht, LocVeld, oaid);
                  }
                  else
                  {
                     int iPar = 0;
                     // The cached command has exactly one parameter, at index 0, which holds the
                     // Id or Tid to look up.
                     AldeRenSqlBouwer.ParameterZettenGuid(Opdracht, ref iPar, AdhvId, false, "BEST-ITEM-Id");
                  }

                  // De opdracht wordt naar de database gestuurd.
                  BestaatInDB = BewerkDatabaseMetSql(Db, memDbpManager.DBPartitie, Opdracht) > 0;

                  if (BestaatInDB) Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);

                  // The parameter values are cleared after each use so that a cached command never
                  // carries the previous key.
                  WisParameters(Opdracht);

                  // A newly built command is cached only after a successful run. If the run fails,
                  // it is disposed in the catch instead.
                  if (IsNieuwADOpdr)
                  {
                     Db.SetReuseDbCommand(eAldeRenReuseDbCommand.ITEM_BEST, Opdracht);
                  }
               }

            }
            catch (Exception e)
            {
               // In het geval van fouten moet er nog gered worden wat er te redden is.
               if (IsNieuwADOpdr) DisposeCommand(Opdracht); // Niet meer gebruikte gealloceerde spullen opruimen.
               Db.DisposeAlleReusableDbCommands();       // Al het anders weggooien.

               throw new AldeRenException("OPDRBESTAATITEM_BEWERKDB_FAAL",
                   AldeRenLogSeverity.Fatal, "Uitvoering opdracht bestaat-item faalt", e);
            }
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(BestaatInDB, mForce, AldeRenFunctie.Bestaat);
      }
   }
   #endregion



   #region AldeRenOpdrachtLeesItem

   // De DbOpdracht voor het lezen van een item uit de database.

   internal class AldeRenOpdrachtLeesItem : AldeRenOpdrachtLees
   {
      private object IdOfVolgNr;
      private bool KeyIsGuid;

      internal AldeRenInfoItem Info;

      internal AldeRenOpdrachtLeesItem(object IdOfVolgNr, bool Forceer, byte Niveau)
      {
         this.IdOfVolgNr = IdOfVolgNr;
         mForce = Forceer;
         mActieDbpNivo = Niveau;
         // The key is either a Guid id or a UInt16 sequence number. Any other type fails the
         // assert and then the cast below.
         KeyIsGuid = IdOfVolgNr is Guid;
         string key;
         if (KeyIsGuid)
            key = ((Guid)IdOfVolgNr).ToString();
         else
         {
            AldeRenLog.LogAssert(IdOfVolgNr is UInt16, "OPDRLEESITEM_CTOR_KEYTP");
            key = ((UInt16)IdOfVolgNr).ToString();
         }
         AldeRenLog.LogTrace("OPDRLEESITEM_CTOR_ALGEMEEN", TraceLevelFysDb,
             "Maak DB-opdracht:LEES-ITEM,key=" + key + 
             ",Force=" + Forceer.ToString() + ",Nivo=" + Niveau.ToString());
         TraceLevelFysDb = AldeRenLogSeverity.DatabaseAll;
      }

      internal override void BewerkDatabase(AldeRenKluisDatabase Db, IAldeRenMemDbpManager IMemDbpManager)
      {
         AldeRenLog.LogAssert(Db != null, "OPDRLEESITEM_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRLEESITEM_BEWERKDB_MEMDBISNULL");

         AldeRenInfoItem infoItem = ((AldeRenMemDbpManager)IMemDbpManager).ItemSet.LeesDoorUser(IdOfVolgNr);


         bool LeesOk = infoItem != null;
         if (LeesOk)
         {
            // An Info object that was set earlier is kept. Only its location info gets updated.
            if (Info == null)
            {
               Info = infoItem;
            }
            // The location info is updated on every successful read, and also when Info was filled
            // before.
            Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(LeesOk, mForce, AldeRenFunctie.Lees);
      }

      /// <summary>
      /// The expected column layout is Id at 0, VolgNr at 4, Type at 5 through Toelichting at 15,
      /// and the flag columns are read by HaalVlaggenUitDbVelden. If the Items table column order
      /// changes, this mapping must change with it.
      /// </summary>
      internal static AldeRenInfoItem VeldenArrayNaarInfoObject(object[] Velden, AldeRenKluis2Manager.eElteLinbaseSoort DbSoort)
      {
         AldeRenLog.LogAssert(Velden != null, "OPDRLEESITEM_VA2IO_VELDENISNULL");

         AldeRenInfoItem infoItem = new AldeRenInfoItem();
         AldeRenItem rec = new AldeRenItem();
         try
         {
            rec.Id = ElteLinManager.GeefGuidVeldWaarde(Velden[0]);
            // A NULL sequence number is read as 0, which is the same value the writer uses for not
            // set.
            rec.VolgNr = (UInt16)ElteLinManager.GeefInt16VeldWaarde(Velden[4], true, 0, DbSoort);
            rec.ItemType = (AldeRenItemType)ElteLinManager.GeefByteVeldWaarde(Velden[5], DbSoort);
            rec.Naam = ElteLinManager.GeefStringVeldWaarde(Velden[6], false);
            rec.Synoniemen = ElteLinManager.GeefStringVeldWaarde(Velden[7], false);
            rec.WaardeType = (eItemWaardeType)ElteLinManager.GeefByteVeldWaarde(Velden[8], DbSoort);
            rec.KlasseId = ElteLinManager.GeefGuidVeldWaarde(Velden[9]);
            rec.ItemVlaggen = AldeRenItem.HaalVlaggenUitDbVelden(Velden, 0, DbSoort);
            rec.Eenheid = ElteLinManager.GeefStringVeldWaarde(Velden[13], false);
            rec.VerkorteNaam = ElteLinManager.GeefStringVeldWaarde(Velden[14], false);
            rec.Toelichting = ElteLinManager.GeefStringVeldWaarde(Velden[15], true);
            // The consistency check runs inside the try block, so a failure there is also reported
            // with the item id.
            rec.ControleerConsistentie();
         }
         catch (Exception e)
         {
            throw new AldeRenException("OPDRLEESITEM_VA2IO_VULERR", AldeRenLogSeverity.ProjectError, "Aanmaken Item faalt: [" + rec.Id.ToString() + "]", e);
         }

         infoItem.Record = rec;
         infoItem.LocatieInfo = new AldeRenLocatieInfo();

         return infoItem;
      }

   }

   #endregion
}
