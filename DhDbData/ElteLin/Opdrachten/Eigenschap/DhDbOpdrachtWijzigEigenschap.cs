/*
 * Applies a user's change to one property record, first to the physical database and then to the
 * in-memory database. BewerkDatabase checks the change against the in-memory set and chooses key
 * ids. It then builds a parameterised UPDATE command or reuses a cached one and runs it, expecting
 * exactly one row. The in-memory set and the database level are updated only after the database
 * step succeeds. On failure, every cached command is disposed and a fatal exception is thrown.
 * MaakGeparameteriseerdeDbCommando and both parameter methods depend on one fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using LorsaLin;




namespace DhDbData.Opdrachten.Eigenschap
{
   #region ================================================================ WIJZIG-EIGENSCHAP IN MEMORY-DB/FYSIEKE DB

   internal class DhDbOpdrachtWijzigEigenschap : AldeRenOpdrachtWijzig
   {
      private DhDbEigenschap Record;




      internal DhDbOpdrachtWijzigEigenschap(DhDbEigenschap o, byte niveau)
      {
         Record = o;
         mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRWIJZIGEIGENSCHAP_CTOR_ALGEMEEN",
                          AldeRenOpdrachtWijzig.TraceLevelFysDb,
                          "Maak DB-opdracht:WYZ-EIG," + "id=" + o.AlgObjectId.ToString() + "|" +
                                                        o.EigenschapItemId.ToString() + "," +
                                                        "Nivo=" + niveau.ToString());
         TraceLevelFysDb = DhDbLogSeverity.DhTrace11;
      }




      internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
      {
         DhDbLog.LogAssert(Db != null, "OPDRWIJZIGEIGENSCHAP_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGEIGENSCHAP_BEWERKDB_MEMDBISNULL");
         DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

         bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

         // Sets the SQL builder to this database's kind before any command text or parameters are
         // built for it.
         DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

         // A null result leads to the id lookups below; otherwise the existing record's linked
         // object and item records are used.
         DhDbEigenschapRec OudeEigenschapRec = MemDbpManager.EigenschapSet.VerifieerWijzigDoorUser(Record, true);

         // A null result means no command is cached under this slot yet. A new one is created and
         // cached only after it has run successfully.
         DbCommand Command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.EIG_WIJZ);
         bool MaakCommand = (Command == null);
         try
         {
            Guid AoTid;
            Guid ItemTid;
            // In a multi-partition database the WHERE keys are the Tid values of the linked object
            // and item records. Otherwise they are the record's own ids.
            if (IsMultiPartitieDb)
            {
               DhDbAlgObjectRec ObjRec;
               DhDbItemRec ItemRec;
               if (OudeEigenschapRec == null)
               {
                  ObjRec = MemDbpManager.AlgObjectSet.GetAoRecAdhvId(Record.AlgObjectId, true);
                  ItemRec = MemDbpManager.ItemSet.GetItemRecAdhvId(Record.EigenschapItemId, true);
               }
               else
               {
                  // The old record already links to its object and item records through the heads
                  // of these queues, so no lookup by id is needed.
                  ObjRec = (DhDbAlgObjectRec)OudeEigenschapRec.QHoortBijAlgObject.QHead.Data;
                  ItemRec = (DhDbItemRec)OudeEigenschapRec.QHoortBijItem.QHead.Data;
               }
               AoTid = ObjRec.Tid;
               ItemTid = ItemRec.Tid;
            }
            else
            {
               AoTid = Record.AlgObjectId;
               ItemTid = Record.EigenschapItemId;
            }

            if (MaakCommand)
            {
               Command = Db.CreateDbCommand();
            }
            WijzigEigenschap(Db, Command, MaakCommand, AoTid, ItemTid, IsMultiPartitieDb);
            WisParameters(Command);

            if (MaakCommand)
            {
               Db.SetReuseDbCommand(eDhDbReuseDbCommand.EIG_WIJZ, Command);
            }
         }
         catch (Exception e)
         {
            // Only a command created in this call is disposed here; a reused one is left to the
            // next line.
            if (MaakCommand)
            {
               DisposeCommand(Command);
            }
            // Every cached command is dropped, so the next operation rebuilds them from scratch.
            Db.DisposeAlleReusableDbCommands();
            throw new DhDbException("OPDRWIJZIGEIGENSCHAP_BEWERKDB_FAAL", DhDbLogSeverity.DhFatal,
                                    "Uitvoering opdracht wijzig-eigenschap faalt", e);
         }

         // Reached only when the UPDATE changed exactly one row.
         MemDbpManager.EigenschapSet.WijzigOfVoegToeOfVerwijderDoorUser(OudeEigenschapRec, Record);
         UpdateCurDbNivo(DhDbFunctie.EigWijz);
      }




      /// <summary>
      /// A new command gets its SQL text and parameters built. A reused command keeps its text and
      /// only gets new values, set in the same order.
      /// </summary>
      private void WijzigEigenschap(DhDbKluisDatabase Db, DbCommand Command,
                                    bool MaakCommand, Guid KeyAoGuid, Guid KeyItemGuid, bool IsMultiPartitieDb)
      {
         if (MaakCommand)
         {
            List<DhDbVeld> Velden = MaakGeparameteriseerdeDbCommando(Command, IsMultiPartitieDb);
            ParameteriseerDbCommando(Record, KeyAoGuid, KeyItemGuid, Velden, Command);
         }
         else
         {
            ParameteriseerDbCommandoMetHergebruik(Record, KeyAoGuid, KeyItemGuid, Command);
         }
         VoerDbCommandoUit(Db, Command);
      }




      /// <summary>
      /// Requires exactly one affected row. Zero rows means no row matched the two keys and is
      /// raised as a user exception. Any other count, such as 2, is raised as an error that
      /// includes the count.
      /// </summary>
      internal static void VoerDbCommandoUit(DhDbKluisDatabase db, DbCommand command)
      {
         int RecCount = db.QueryNietLees(command);
         if (RecCount != 1)
         {
            if (RecCount == 0)
            {
               throw new DhDbException("OPDRWIJZIGEIGENSCHAP_WYZEIG_OUTAANT0", DhDbLogSeverity.DhUserException,
                                       "Wijzigen eigenschap faalt", null);
            }
            throw new DhDbException("OPDRWIJZIGEIGENSCHAP_WYZEIG_OUTAANT", DhDbLogSeverity.DhError,
                                    "Wijzigen eigenschap faalt, #rec=" + RecCount.ToString(), null);
         }
      }




      /// <summary>
      /// Adds 14 parameters, indexed by the list from MaakGeparameteriseerdeDbCommando: value kind,
      /// six flag bits, the three converted values, classifications, explanatory note, then the two
      /// keys. The bits are not in ascending order. Example: EigVlaggen = 5 (bits 1 and 4) gives
      /// Velden[1] false, Velden[2] true, Velden[3] true, and Velden[4] to Velden[6] false.
      /// </summary>
      internal static void ParameteriseerDbCommando(DhDbEigenschap Record, Guid KeyAoGuid, Guid KeyItemGuid, List<DhDbVeld> Velden, DbCommand Command)
      {
         // Clearing first means that building a command twice does not leave extra parameters
         // behind.
         Command.Parameters.Clear();

         string SoortWaarde, WaardeAlfa, WaardeKommaGescheiden, WaardeKeuzelijst;
         AldeRenOpdrachtVoegToeEigenschap.ConverteerEnigeVelden(Record, out SoortWaarde, out WaardeAlfa,
                                                             out WaardeKommaGescheiden, out WaardeKeuzelijst);

         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[0], SoortWaarde);
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[1], ((Record.EigVlaggen & 2) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[2], ((Record.EigVlaggen & 4) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[3], ((Record.EigVlaggen & 1) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[4], ((Record.EigVlaggen & 8) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[5], ((Record.EigVlaggen & 16) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[6], ((Record.EigVlaggen & 32) != 0));
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[7], WaardeAlfa);
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[8], WaardeKommaGescheiden);
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[9], WaardeKeuzelijst);
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[10], Record.Classificaties);
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[11], Record.Toelichting);
         object KeyAoObj = DhDbDataManager.GuidToObject(KeyAoGuid, false, "WIJZ-EIG-AoId");
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[12], KeyAoObj);
         object KeyItemObj = DhDbDataManager.GuidToObject(KeyItemGuid, false, "WIJZ-EIG-ItemId");
         DhDbSqlBouwer.ParameterToevoegen(Command, Velden[13], KeyItemObj);
      }




      /// <summary>
      /// Sets values by position through iParam, which advances with each call. The sequence must
      /// match ParameteriseerDbCommando and the field list exactly, or values land in the wrong
      /// columns.
      /// </summary>
      internal static void ParameteriseerDbCommandoMetHergebruik(DhDbEigenschap Record, Guid KeyAoGuid, Guid KeyItemGuid, DbCommand Command)
      {
         string SoortWaarde, WaardeAlfa, WaardeKommaGescheiden, WaardeKeuzelijst;
         AldeRenOpdrachtVoegToeEigenschap.ConverteerEnigeVelden(Record, out SoortWaarde, out WaardeAlfa,
                                                             out WaardeKommaGescheiden, out WaardeKeuzelijst);

         int iParam = 0;
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, SoortWaarde);
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 2) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 4) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 1) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 8) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 16) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, ((Record.EigVlaggen & 32) != 0));
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, WaardeAlfa);
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, WaardeKommaGescheiden);
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, WaardeKeuzelijst);
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, Record.Classificaties);
         DhDbSqlBouwer.ParameterZetten(Command, ref iParam, Record.Toelichting);
         DhDbSqlBouwer.ParameterZettenGuid(Command, ref iParam, KeyAoGuid, false, "WIJZ-EIG-AoId");
         DhDbSqlBouwer.ParameterZettenGuid(Command, ref iParam, KeyItemGuid, false, "WIJZ-EIG-ItemId");
      }




      /// <summary>
      /// Builds the UPDATE text and returns the fields in parameter order. The 12 value fields form
      /// the SET list. The two key fields are appended afterwards, so they appear only in the WHERE
      /// clause but still occupy list positions 12 and 13.
      /// </summary>
      internal static List<DhDbVeld> MaakGeparameteriseerdeDbCommando(DbCommand Command, bool IsMultiPartitieDb)
      {
         DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Eigenschap];
         // Multi-partition databases match on the Tid columns, which hold the Tid values chosen in
         // BewerkDatabase.
         int idk_AoId = !IsMultiPartitieDb ? (int)DhDbTabelEigenschap.AlgObjectId :
                                             (int)DhDbTabelEigenschap.AlgObjectTid;
         int idk_ItemId = !IsMultiPartitieDb ? (int)DhDbTabelEigenschap.EigenschapItemId :
                                               (int)DhDbTabelEigenschap.EigenschapItemTid;
         DhDbVeld Veld_AoId = Tabel.Velden[idk_AoId];
         DhDbVeld Veld_ItemId = Tabel.Velden[idk_ItemId];
         // Each variable holds the column named by its enum member, whatever its own name
         // suggests. Only its position in the list ties it to a parameter value.
         DhDbVeld Veld_SoortW = Tabel.Velden[(int)DhDbTabelEigenschap.Waarde];
         DhDbVeld Veld_Alfa = Tabel.Velden[(int)DhDbTabelEigenschap.WaardeStatusLow];
         DhDbVeld Veld_Getal = Tabel.Velden[(int)DhDbTabelEigenschap.WaardeStatusHigh];
         DhDbVeld Veld_Numeriek = Tabel.Velden[(int)DhDbTabelEigenschap.Zoekbaar];
         DhDbVeld Veld_Datum = Tabel.Velden[(int)DhDbTabelEigenschap.AltijdTonen];
         DhDbVeld Veld_Memo = Tabel.Velden[(int)DhDbTabelEigenschap.VerplichteInvoer];
         DhDbVeld Veld_Keuzelijst = Tabel.Velden[(int)DhDbTabelEigenschap.DynBereikStatus];
         DhDbVeld Veld_W_Alfa = Tabel.Velden[(int)DhDbTabelEigenschap.Bereik];
         DhDbVeld Veld_W_KomGesch = Tabel.Velden[(int)DhDbTabelEigenschap.FlexData];
         DhDbVeld Veld_W_Keuzelijst = Tabel.Velden[(int)DhDbTabelEigenschap.MeetFlexData];
         DhDbVeld Veld_Classificaties = Tabel.Velden[(int)DhDbTabelEigenschap.Classificaties];
         DhDbVeld Veld_Toelichting = Tabel.Velden[(int)DhDbTabelEigenschap.Toelichting];

         List<DhDbVeld> Velden = new List<DhDbVeld>();
         Velden.Add(Veld_SoortW);
         Velden.Add(Veld_Alfa);
         Velden.Add(Veld_Getal);
         Velden.Add(Veld_Numeriek);
         Velden.Add(Veld_Datum);
         Velden.Add(Veld_Memo);
         Velden.Add(Veld_Keuzelijst);
         Velden.Add(Veld_W_Alfa);
         Velden.Add(Veld_W_KomGesch);
         Velden.Add(Veld_W_Keuzelijst);
         Velden.Add(Veld_Classificaties);
         Velden.Add(Veld_Toelichting);
         string SetParameters = DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenWaardeIsParameter);

         Velden.Add(Veld_AoId);
         Velden.Add(Veld_ItemId);
         // The WHERE placeholders are named after the key fields, for example "WHERE K=@K AND
         // L=@L;" for key columns K and L.
         Command.CommandText = "UPDATE [" + Tabel.Naam + "] " +
                               "SET " + SetParameters + " " +
                               "WHERE " + Veld_AoId.Naam + "=@" + Veld_AoId.Naam + " AND " +
                                          Veld_ItemId.Naam + "=@" + Veld_ItemId.Naam + ";";
         return Velden;
      }
   }

   #endregion

}
