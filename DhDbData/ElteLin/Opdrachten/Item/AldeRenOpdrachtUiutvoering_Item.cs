/*
 * Builds the database commands for items: a bulk writer that copies item records from the
 * in-memory item set into the Items table, an existence check, and a reader. The bulk writer
 * builds one parameterised INSERT and fills its parameters for each record. It runs that INSERT
 * once for every record that passes the Deelobject filter, inside a transaction on SQL Server CE
 * (when the shared switch is on) or on SQLite. The existence check answers either from the
 * in-memory set or with a SELECT COUNT command that it keeps on the database for reuse. The reader
 * takes items only from the in-memory set, and a static helper turns a row of field values into an
 * item info object. Each command ends by updating its database level through UpdateCurDbNivo.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using LorsaLin;
using DorviNo;

using ValleZa;

using DhDbData.Info;
using DhDbData.MemoryDb;

using DhDbData.Opdrachten;

namespace DhDbData.Opdrachten.Item
{
   #region AldeRenOpdrachtVoegAlleToeItem

   /// <summary>
   /// De DbOpdracht voor het toevoegen van al DO-Items.
   /// </summary>
   internal class AldeRenOpdrachtVoegAlleToeItem : AldeRenOpdrachtVoegToe
   {
      /// <summary>
      /// True writes only records whose ItemType is Deelobject; false writes every other record.
      /// </summary>
      private bool mVoorDoItems;

      internal AldeRenOpdrachtVoegAlleToeItem(bool VoorDoItems)
      {
         // The bulk insert is always created with action level 0, whatever the caller wants.
         mActieDbpNivo = 0;
         mVoorDoItems = VoorDoItems;
      }


      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogTrace("OPDRVOEGALLETOEITEM_BEWERKDB_START", DhDbLogSeverity.DatabaseInfo,
             "Start deel van alle Items naar DB schrijven, VoorDoItems=" + mVoorDoItems.ToString());
         DhDbLog.LogAssert(Db != null, "OPDRVOEGALLETOEITEM_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEITEM_BEWERKDB_MEMDBISNULL");

         // Bepaal de database-soort.
         DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
         // Multi-partition databases key items by Tid plus Id, single ones by Id alone; this
         // choice decides the column list, the parameter list and the index offset used in the
         // loop.
         bool IsMultiDb = MemDbpManager.IsMultiPartitieDb;

         // Zorg dat de query builder bekend is met de database-soort.
         DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         // Partition id of this database, written into the third column of every row in the
         // multi-partition layout (see the Index = 2 branch).
         Guid TidDb = MemDbpManager.DBPartitie.HPid;

         // Deelobject items are only expected to be bulk written to a single-partition database.
         DhDbLog.LogAssert(!IsMultiDb || !mVoorDoItems, "OPDRVOEGALLETOEITEM_BEWERKDB_MPDBDOITS");

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         DhDbTabel ItemsTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Item];
         DhDbVeld Tid_Veld;
         DhDbVeld Id_VeldInTid;
         DhDbVeld VolgNr_VeldInTid;
         DhDbVeld Id_Veld_GSS;
         DhDbVeld VolgNr_Veld;
         DhDbVeld Type_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.ItemType];
         DhDbVeld Naam_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.Naam];
         DhDbVeld Synoniemen_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.Synoniemen];
         DhDbVeld WaardeType_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.WaardeType];
         DhDbVeld KlasseId_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.KlasseId];
         DhDbVeld VroegOfLaat_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.IsSpeciaal];
         DhDbVeld Remanent_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.ZoekbaarOverrulebaar];
         DhDbVeld LogLeid_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.VerplichtOverrulebaar];
         DhDbVeld Eenheid_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.Eenheid];
         DhDbVeld VerkorteNaam_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.VerkorteNaam];
         DhDbVeld Toelichting_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.Toelichting];

         // Bepaal de velden waar data in gezet wordt.
         List<DhDbVeld> Velden = new List<DhDbVeld>();
         // The order in which fields are added here must match both the ParameterToevoegen order
         // and the fixed Parameters[n] indexes in the loop; changing one without the others writes
         // values into the wrong columns.
         if (IsMultiDb)
         {
            Tid_Veld = ItemsTabel.Velden[(int)DhDbTabelItem.Tid];
            // Positions 2 and 3 of the item table's field list are taken directly by index, as is
            // position 4 for VolgNr_Veld below.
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
            Id_Veld_GSS = ItemsTabel.Velden[(int)DhDbTabelItem.Id];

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
            " (" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden) +
            ") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter) +
            ")";

         // Both start as null so the finally block can dispose whatever was created before a
         // failure.
         DbCommand Opdracht = null;
         DbCommand OpdrachtTransactieStart = null;
         try
         {
            Opdracht = Db.CreateDbCommand();

            // SQL Server CE uses the database's own transaction call only when the shared switch
            // is on; SQLite gets an explicit begin on a separate command, which is kept so the
            // same command can send the commit afterwards.
            if (Db.IsSsceDb)
            {
               if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, Opdracht);
               }
            }
            else if (Db.IsSqliteDb)
            {
               OpdrachtTransactieStart = Db.CreateDbCommand();
               OpdrachtTransactieStart.CommandText = "begin transaction;";
               Db.QueryNietLees(OpdrachtTransactieStart);

            }

            // Maak de DB-Command aan.
            if (!mVoorDoItems)
            {
               // Only the non-Deelobject pass writes the item high-water mark, and only when it is
               // non-zero; it receives the same command object, which is why CommandText is
               // assigned after this step.
               if (MemDbpManager.ItemSet.VolgNrHwm != 0)
               {
                  // Zet de statistiek met het hoogste volgnummer
                  string HwmItemVolgNrStr = MemDbpManager.ItemSet.VolgNrHwm.ToString();
                  MemDbpManager.VolgNrAdminTabelSchrijfWaarde(ValleZa.DhDbTabelVolgNrAdmin.VolgNrHwmItem, HwmItemVolgNrStr, Db, Opdracht);
               }
            }

            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            if (IsMultiDb)
            {
               // Parameters are created once from the field definitions; the loop only reassigns
               // their values per record.
               DhDbSqlBouwer.ParameterToevoegen(Opdracht, Tid_Veld);
               DhDbSqlBouwer.ParameterToevoegen(Opdracht, Id_VeldInTid);
               DhDbSqlBouwer.ParameterToevoegen(Opdracht, VolgNr_VeldInTid);
            }
            else
            {
               DhDbSqlBouwer.ParameterToevoegen(Opdracht, Id_Veld_GSS);
            }
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, VolgNr_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Type_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Naam_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Synoniemen_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, WaardeType_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, KlasseId_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, VroegOfLaat_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Remanent_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, LogLeid_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Eenheid_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, VerkorteNaam_Veld);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, Toelichting_Veld);


            // De opdracht wordt naar de database gestuurd.
            int Index;
            // NDoit counts records inserted, NBwerkt sums the rows reported by the database; the
            // two are compared after the loop.
            int NDoit = 0;
            int NBwerkt = 0;
            foreach (KeyValuePair<Guid, DhDbItemRec> de in MemDbpManager.ItemSet.DHash)
            {
               DhDbItemRec rec = de.Value;
               // Filter on type: with mVoorDoItems true, a Deelobject record gives true == true
               // and is written; with false, the same record gives true == false and is skipped,
               // while every non-Deelobject record is written.
               if ((rec.ItemType == DhDbItemType.Deelobject) == mVoorDoItems)
               {
                  // Nu kan worden begonnen met het invullen van de parameters.
                  if (IsMultiDb)
                  {
                     // In the multi-partition layout the first three slots get the record's Tid,
                     // its Id and the partition id TidDb, so Index = 2 shifts all later slots by
                     // two; in the single layout only slot 0 is used and Index = 0. For example,
                     // Naam lands in slot 5 in multi and in slot 3 in single.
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
                  // VolgNr 0 counts as not set, so the column receives NULL rather than 0.
                  if (rec.VolgNr == 0)
                     Opdracht.Parameters[1 + Index].Value = DBNull.Value; // Het volgnr moet null zijn als hij niet gezet is!
                  else
                     Opdracht.Parameters[1 + Index].Value = rec.VolgNr;
                  Opdracht.Parameters[2 + Index].Value = rec.ItemType;
                  Opdracht.Parameters[3 + Index].Value = rec.Naam;
                  // Optional text fields are written as DBNull when the record holds null.
                  if (rec.Synoniemen == null)
                     Opdracht.Parameters[4 + Index].Value = DBNull.Value;
                  else
                     Opdracht.Parameters[4 + Index].Value = rec.Synoniemen;
                  Opdracht.Parameters[5 + Index].Value = rec.WaardeType;
                  Opdracht.Parameters[6 + Index].Value = rec.KlasseId;
                  // The low three bits of ItemVlaggen become three booleans in column order; for
                  // ItemVlaggen = 5 (binary 101) these are true, false, true.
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

                  // One round trip per record; the return value is the number of affected rows.
                  int NBwerktLokaal = Db.QueryNietLees(Opdracht);
                  NDoit++;
                  NBwerkt += NBwerktLokaal;
               }
            }
            DhDbLog.LogTrace("OPDRVOEGALLETOEITEM_BEWERKDB_END", DhDbLogSeverity.DatabaseInfo, "Klaar Items: #" + NDoit.ToString());

            // Holds when every insert reported exactly one row, e.g. 40 records with 40 rows
            // affected.
            DhDbLog.LogAssert(NDoit == NBwerkt, "OPDRVOEGALLETOEITEM_BEWERKDB_AANT");

            // The commit runs only when the whole loop succeeded; an exception jumps to the catch,
            // which wraps it as a Fatal DhDbException without sending a commit.
            if (Db.IsSsceDb)
            {
               if (AldeRenOpdrachtVoegToe.GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
               {
                  Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
               }
            }
            else if (Db.IsSqliteDb)
            {
               OpdrachtTransactieStart.CommandText = "commit;";
               Db.QueryNietLees(OpdrachtTransactieStart);
            }

         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRVOEGALLETOEITEM_BEWERKDB_FAAL",
                DhDbLogSeverity.Fatal, "Uitvoering opdracht voegalletoe-item faalt", e);
         }
         finally
         {
            // Disposal happens on success and on failure; the transaction-start command exists
            // only on SQLite, so only there is it disposed.
            DisposeCommand(Opdracht);

            if (Db.IsSqliteDb)
            {
               DisposeCommand(OpdrachtTransactieStart);
            }
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(DhDbFunctie.VoegToe);
      }
   }

   #endregion



   #region AldeRenOpdrachtBestaatItem

   /// <summary>
   /// Wraps an item info object as a hash key whose identity is the record Id alone, so two
   /// wrappers of different info objects with the same Id count as equal. The hash is computed once
   /// in the constructor, so the record Id must not change while the key is stored in a hash-based
   /// collection.
   /// </summary>
   internal class AldeRenHashKeyItem
   {
      internal DhDbInfoItem Info;
      private int hashCode;

      internal AldeRenHashKeyItem(DhDbInfoItem o)
      {
         Info = o;
         hashCode = Info.Record.Id.GetHashCode();
      }

      public override bool Equals(object obj)
      {
         bool result = false;

         // Any object that is not an AldeRenHashKeyItem, including null, compares unequal.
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

   internal class AldeRenOpdrachtBestaatItem : DhDbOpdrachtBestaat
   {
      /// <summary>
      /// Item Id to look for; InFysiekeDb chooses between the in-memory set and a SQL query.
      /// </summary>
      private Guid Id;
      private bool InFysiekeDb;

      /// <summary>
      /// Receives a location info update only when the item is found.
      /// </summary>
      internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

      internal AldeRenOpdrachtBestaatItem(Guid id, bool forceer, bool InFysiekeDb, byte niveau)
      {
         Id = id;
         mForce = forceer;
         mActieDbpNivo = niveau;
         this.InFysiekeDb = InFysiekeDb;
         // This trace uses the trace level inherited at construction; later traces of this command
         // use DatabaseAll, set just below.
         DhDbLog.LogTrace("OPDRBESTAATITEM_CTOR_ALGEMEEN", TraceLevelFysDb,
             "Maak DB-opdracht:" +
             "BEST-ITEM,Id=" + id.ToString() + ",Force=" + forceer.ToString() + ",Nivo=" + niveau.ToString() +
             ",InFDB=" + InFysiekeDb.ToString());

         TraceLevelFysDb = DhDbLogSeverity.DatabaseAll;

      }

      /// <summary>
      /// On either path, the result in BestaatInDB is passed to UpdateCurDbNivo at the end together
      /// with mForce.
      /// </summary>
      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRBESTAATITEM_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATITEM_BEWERKDB_MEMDBISNULL");

         DhDbMemDbpManager memDbpManager = (DhDbMemDbpManager)IMemDbpManager;

         bool BestaatInDB = false;
         // The in-memory path only counts the item as present when it exists at the default level.
         if (!InFysiekeDb)
         {
            BestaatInDB = memDbpManager.ItemSet.BestaatDoorUser(Id).InDefaultNivo;

            if (BestaatInDB) Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);

         }
         else
         {
            // De opdracht vindt plaats in de database
            bool MultiPartitie = memDbpManager.IsMultiPartitieDb;

            // Zorg dat de query builder bekend is met de database-soort.
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // A command cached on the database under ITEM_BEST is reused; null means this is the
            // first call, so the query is built and, after a successful run, stored for the next
            // call.
            DbCommand Opdracht = Db.GetReuseDbCommand(eDhDbReuseDbCommand.ITEM_BEST);
            bool IsNieuwADOpdr = (Opdracht == null);

            try
            {
               bool LocInDbSet = true;

               Guid AdhvId;

               // In a multi-partition database the query looks up the item's Tid, found from the
               // Id; if that lookup returns LocInDbSet false, the query is skipped and the result
               // stays false.
               if (MultiPartitie)
               {
                  AdhvId = memDbpManager.ItemSet.GetTidAdhvId(Id, out LocInDbSet);

                  // An empty Tid with a location still set is only accepted for Deelobject items;
                  // any other item type raises a ProjectWarning exception, which the catch below
                  // rewraps as Fatal. A Deelobject item ends the check without a query, so it is
                  // reported as not present in the database.
                  if ((LocInDbSet) && (AdhvId == Guid.Empty))
                  {
                     DhDbItemRec DhDbItemRec = memDbpManager.ItemSet.GetItemRecAdhvId(Id, true);
                     if (DhDbItemRec.ItemType != DhDbItemType.Deelobject)
                     {
                        string strItem = DhDbItemRec.MaakItemStr();
                        throw new DhDbException("OPDRBESTAATITEM_BEWERKDB_NOTDOITM", DhDbLogSeverity.ProjectWarning, "Item " + strItem + " zou DO-Item moeten zijn");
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
                     DhDbTabel ItemsTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Item];
                     // The WHERE column is Tid for multi-partition and Id otherwise, matching the
                     // value held in AdhvId.
                     int v = MultiPartitie ? (int)DhDbTabelItem.Tid : (int)DhDbTabelItem.Id;
                     DhDbVeld LocVeld = ItemsTabel.Velden[v];

                     // Definieer de query.
                     string Query = "SELECT COUNT (*) FROM " + ItemsTabel.Naam + " WHERE " + LocVeld.Naam + "=@" + LocVeld.Naam + ";";

                     // Maak de DB-Command en de DB-parameters aan.
                     Opdracht = Db.CreateDbCommand();
                     Opdracht.CommandText = Query;

                     // Nu kan worden begonnen met het invullen van de parameters.
                     // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
                     object oaid = DhDbDataManager.GuidToObject(AdhvId, false, "BEST-ITEM-Id");
                     DhDbSqlBouwer.ParameterToevoegen(Opdracht, LocVeld, oaid);
                  }
                  else
                  {
                     // A reused command already has its single parameter; only its value is
                     // replaced, at index 0.
                     int iPar = 0;
                     DhDbSqlBouwer.ParameterZettenGuid(Opdracht, ref iPar, AdhvId, false, "BEST-ITEM-Id");
                  }

                  // De opdracht wordt naar de database gestuurd.
                  BestaatInDB = BewerkDatabaseMetSql(Db, memDbpManager.DBPartitie, Opdracht) > 0;

                  // A count above zero means at least one matching row.
                  if (BestaatInDB) Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);

                  // Parameter values are cleared before the command is kept for reuse.
                  WisParameters(Opdracht);

                  if (IsNieuwADOpdr)
                  {
                     Db.SetReuseDbCommand(eDhDbReuseDbCommand.ITEM_BEST, Opdracht);
                  }
               }

            }
            catch (Exception e)
            {
               // In het geval van fouten moet er nog gered worden wat er te redden is.
               if (IsNieuwADOpdr) DisposeCommand(Opdracht); // Niet meer gebruikte gealloceerde spullen opruimen.
               // On failure the new command is disposed, and every cached command of the database
               // is dropped so none is reused after the error.
               Db.DisposeAlleReusableDbCommands();       // Al het anders weggooien.

               throw new DhDbException("OPDRBESTAATITEM_BEWERKDB_FAAL",
                   DhDbLogSeverity.Fatal, "Uitvoering opdracht bestaat-item faalt", e);
            }
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(BestaatInDB, mForce, DhDbFunctie.Bestaat);
      }
   }
   #endregion



   #region AldeRenOpdrachtLeesItem

   // De DbOpdracht voor het lezen van een item uit de database.

   internal class AldeRenOpdrachtLeesItem : AldeRenOpdrachtLees
   {
      /// <summary>
      /// Either a Guid Id or a UInt16 sequence number; KeyIsGuid records which one.
      /// </summary>
      private object IdOfVolgNr;
      private bool KeyIsGuid;

      internal DhDbInfoItem Info;

      /// <summary>
      /// Any key that is not a Guid is asserted to be UInt16 and then cast, so a key of another
      /// type fails at the cast.
      /// </summary>
      internal AldeRenOpdrachtLeesItem(object IdOfVolgNr, bool Forceer, byte Niveau)
      {
         this.IdOfVolgNr = IdOfVolgNr;
         mForce = Forceer;
         mActieDbpNivo = Niveau;
         KeyIsGuid = IdOfVolgNr is Guid;
         string key;
         if (KeyIsGuid)
            key = ((Guid)IdOfVolgNr).ToString();
         else
         {
            DhDbLog.LogAssert(IdOfVolgNr is UInt16, "OPDRLEESITEM_CTOR_KEYTP");
            key = ((UInt16)IdOfVolgNr).ToString();
         }
         DhDbLog.LogTrace("OPDRLEESITEM_CTOR_ALGEMEEN", TraceLevelFysDb,
             "Maak DB-opdracht:LEES-ITEM,key=" + key + 
             ",Force=" + Forceer.ToString() + ",Nivo=" + Niveau.ToString());
         TraceLevelFysDb = DhDbLogSeverity.DatabaseAll;
      }

      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRLEESITEM_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESITEM_BEWERKDB_MEMDBISNULL");

         // Reading goes through the in-memory item set with the raw key, not through SQL.
         DhDbInfoItem infoItem = ((DhDbMemDbpManager)IMemDbpManager).ItemSet.LeesDoorUser(IdOfVolgNr);


         bool LeesOk = infoItem != null;
         if (LeesOk)
         {
            // An Info already set on this command is kept and only its location info is updated;
            // the freshly read item is then not used.
            if (Info == null)
            {
               Info = infoItem;
            }
            Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(LeesOk, mForce, DhDbFunctie.Lees);
      }

      /// <summary>
      /// Maps one row of field values by fixed position: 0 Id, 4 VolgNr, 5 type, 6 name, 7
      /// synonyms, 8 value type, 9 class id, and 13 to 15 unit, short name and explanation; the
      /// flags come from HaalVlaggenUitDbVelden. Any conversion or consistency failure is rethrown
      /// as a ProjectError DhDbException carrying the Id read so far.
      /// </summary>
      internal static DhDbInfoItem VeldenArrayNaarInfoObject(object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
      {
         DhDbLog.LogAssert(Velden != null, "OPDRLEESITEM_VA2IO_VELDENISNULL");

         DhDbInfoItem infoItem = new DhDbInfoItem();
         DhDbItem rec = new DhDbItem();
         try
         {
            rec.Id = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
            rec.VolgNr = (UInt16)DhDbDataManager.GeefInt16VeldWaarde(Velden[4], true, 0, DbSoort);
            rec.ItemType = (DhDbItemType)DhDbDataManager.GeefByteVeldWaarde(Velden[5], DbSoort);
            rec.Naam = DhDbDataManager.GeefStringVeldWaarde(Velden[6], false);
            rec.Synoniemen = DhDbDataManager.GeefStringVeldWaarde(Velden[7], false);
            rec.WaardeType = (eItemWaardeType)DhDbDataManager.GeefByteVeldWaarde(Velden[8], DbSoort);
            rec.KlasseId = DhDbDataManager.GeefGuidVeldWaarde(Velden[9]);
            rec.ItemVlaggen = DhDbItem.HaalVlaggenUitDbVelden(Velden, 0, DbSoort);
            rec.Eenheid = DhDbDataManager.GeefStringVeldWaarde(Velden[13], false);
            rec.VerkorteNaam = DhDbDataManager.GeefStringVeldWaarde(Velden[14], false);
            rec.Toelichting = DhDbDataManager.GeefStringVeldWaarde(Velden[15], true);
            rec.ControleerConsistentie();
         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRLEESITEM_VA2IO_VULERR", DhDbLogSeverity.ProjectError, "Aanmaken Item faalt: [" + rec.Id.ToString() + "]", e);
         }

         infoItem.Record = rec;
         // The result starts with a fresh location info; no level is set on it here.
         infoItem.LocatieInfo = new DhDbLocatieInfo();

         return infoItem;
      }

   }

   #endregion
}
