/*
 * Updates the stored fields of one item, first in the database and then in the in-memory item set.
 * BewerkDatabase lets the item set verify the change, which returns the existing record. In a
 * multi-partition database that record's TID selects the row; otherwise the item Id does. The
 * UPDATE command sets columns 4 to 15, is built once and cached under ITEM_WIJZ, and later runs
 * only refill its 13 parameters. The in-memory record is changed with WijzigDoorUser only after
 * the SQL has run without error.
 */
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.Item
{
  class DhDbOpdrachtWijzigItem:AldeRenOpdrachtWijzig
  {
    DhDbItem Record;

    internal DhDbOpdrachtWijzigItem (DhDbItem Record, byte niveau):base ()
    {
      this.Record = Record;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace ("OPDRWIJZIGITEM_CTOR_ALGEMEEN",
          TraceLevelFysDb,
          "Maak DB-opdracht:WYZ-ITEM,id=" + Record.Id.ToString () +
              ",Nivo=" + niveau.ToString ());
      TraceLevelFysDb = DhDbLogSeverity.Fys_Opdr_Obj;
      DhDbLog.LogAssert (Record.ItemType != DhDbItemType.Deelobject, "OPDRWIJZIGITEM_CTOR_ITMTP");
    }

    /*
     * Wijzigen recordgegevens in database met behulp van opgegeven record.
     */
    internal override void BewerkDatabase (DhDbKluisDatabase Db,
        MemoryDb.IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert (Db != null,
          "OPDRWIJZIGITEM_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert (IMemDbpManager != null,
      "OPDRWIJZIGITEM_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      bool MultiPdb = MemDbpManager.IsMultiPartitieDb;

      DhDbDataManager.ZetDbSoortInSqlBouwer (Db.DbSoort);

      // rec is needed both for its TID and for WijzigDoorUser at the end, so verification must run
      // before the command.
      DhDbItemRec rec =
       MemDbpManager.ItemSet.VerifieerWijzigDoorUser (Record);

      // In a single-partition database Tid holds the item Id; in either mode it is the value
      // compared with the WHERE column chosen below.
      System.Guid Tid = (MultiPdb == true) ? rec.Tid : Record.Id;

      System.Data.Common.DbCommand DbCommand =
        Db.GetReuseDbCommand (eDhDbReuseDbCommand.ITEM_WIJZ);
      bool NieuwCommand = DbCommand == null;
      try
      {
        object OVolgNrItem;
        // A sequence number of 0 is written as a null parameter; any other value is written as it
        // is.
        if (Record.VolgNr == 0)
        {
          OVolgNrItem = null;
        }
        else
        {
          OVolgNrItem = Record.VolgNr;
        }

        if (NieuwCommand)
        {
          DhDbTabel Tabel =
            DhDbDataManager.DataModel ().Tabellen[(int)
              DhDbTabellen.Item];
          // Field 1 holds the TID and field 0 the Id, matching the choice of Tid above.
          DhDbVeld CriVeld = Tabel.Velden[MultiPdb == true ? 1 : 0];
          DhDbVeld VVolgNr = Tabel.Velden[4];
          DhDbVeld VItemType = Tabel.Velden[5];
          DhDbVeld VNaam = Tabel.Velden[6];
          DhDbVeld VSyns = Tabel.Velden[7];
          DhDbVeld VWaardeType = Tabel.Velden[8];
          DhDbVeld VKlasseId = Tabel.Velden[9];
          DhDbVeld VItemVlaggenVerplicht = Tabel.Velden[10];
          DhDbVeld VItemVlaggenUniek = Tabel.Velden[11];
          DhDbVeld VItemVlaggenIdentificeert = Tabel.Velden[12];
          DhDbVeld VEenheid = Tabel.Velden[13];
          DhDbVeld VVerkorteNaam = Tabel.Velden[14];
          DhDbVeld VToelichting = Tabel.Velden[15];

          // The key columns are not in the SET list, so this command never changes the Id or the
          // TID of a row.
          System.Collections.Generic.List<DhDbVeld> ListVelden =
                new System.Collections.Generic.List<DhDbVeld> ();

          ListVelden.Add (VVolgNr);
          ListVelden.Add (VItemType);
          ListVelden.Add (VNaam);
          ListVelden.Add (VSyns);
          ListVelden.Add (VWaardeType);
          ListVelden.Add (VKlasseId);
          ListVelden.Add (VItemVlaggenVerplicht);
          ListVelden.Add (VItemVlaggenUniek);
          ListVelden.Add (VItemVlaggenIdentificeert);
          ListVelden.Add (VEenheid);
          ListVelden.Add (VVerkorteNaam);
          ListVelden.Add (VToelichting);

          // The SET part is built from the twelve fields in ListVelden, and the WHERE parameter is
          // added after them, so the command holds 13 parameters with the key in the last place.
          string sql =
            "UPDATE " + Tabel.Naam + " " +
            "SET " + DhDbSqlBouwer.MaakVeldenOpsomming (ListVelden,
            VeldenOpsomming.KommaGescheidenWaardeIsParameter)
                + " "
            +
            "WHERE " +
            CriVeld.Naam + "=@" + CriVeld.Naam + ";";

          object OKlasseId = DhDbDataManager.GuidToObject (Record.KlasseId,
              false, "WIJZ-ITEM-KlasseId");
          DbCommand = Db.CreateDbCommand ();

          DbCommand.CommandText = sql;

          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VVolgNr, OVolgNrItem);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VItemType,
              Record.ItemType);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VNaam, Record.Naam);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VSyns, Record.Synoniemen);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VWaardeType,
              Record.WaardeType);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VKlasseId, OKlasseId);
          // Flag bits 1, 2 and 4 of ItemVlaggen map to Verplicht, Uniek and Identificeert;
          // ItemVlaggen 6 gives false, true, true.
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenVerplicht,
              (Record.ItemVlaggen & 1) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenUniek,
              (Record.ItemVlaggen & 2) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenIdentificeert,
              (Record.ItemVlaggen & 4) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VEenheid, Record.Eenheid);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VVerkorteNaam,
              Record.VerkorteNaam);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VToelichting,
              Record.Toelichting);

          /* en vandaar de bijbehorende data */
          object OId = DhDbDataManager.GuidToObject (Tid, false, "WIJZ-ITEM-Id");
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, CriVeld, OId);
        }
        else
        {
          // The counter starts at 0 and is passed by reference through every call, so values are
          // matched to parameters by order; the sequence here must match the ParameterToevoegen
          // calls above.
          int volgnr = 0;
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, OVolgNrItem);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.ItemType);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Record.Naam);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Record.Synoniemen);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.WaardeType);
          DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr, Record.KlasseId,
              false, "WIJZ-ITEM-KlasseId");
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              (Record.ItemVlaggen & 1) != 0);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              (Record.ItemVlaggen & 2) != 0);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              (Record.ItemVlaggen & 4) != 0);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Record.Eenheid);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.VerkorteNaam);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.Toelichting);
          // The key is set last, in line with the WHERE parameter that was added after all the SET
          // values.
          DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr, Tid,
              false, "WIJZ-ITEM-Id");
        }
        AldeRenOpdrachtWijzig.BewerkDatabaseMetSql (Db,
            MemDbpManager.DBPartitie, DbCommand);
        /* DE Parameter(s) uit het commando wissen */
        AldeRenOpdracht.WisParameters (DbCommand);

        /* conditioneel */
        if (NieuwCommand)
        {
          // Only a command that ran without error is cached for later updates.
          Db.SetReuseDbCommand (eDhDbReuseDbCommand.ITEM_WIJZ, DbCommand);
        }
      }
      catch (System.Exception ex)
      {
        // A command built in this run is disposed here because the cache does not hold it yet; all
        // cached commands are then released before the error is wrapped and rethrown.
        if (NieuwCommand)
        {
          AldeRenOpdracht.DisposeCommand (DbCommand);
        }
        Db.DisposeAlleReusableDbCommands ();

        throw new DhDbException ("OPDRWIJZIGITEM_BEWERKDB_FAAL",
            DhDbLogSeverity.Error, "Uitvoering opdracht wijzig-item faalt", ex);
      }
      /*
       * Het object gedeelte in het geheugen bijwerken
       * Hierbij werk ik met de instanties van de class(-es)
       * die het uitzicht van de opvraagbare data rechtstreeks
       * bepaald :
       */
      MemDbpManager.ItemSet.WijzigDoorUser (rec, Record);
      /* Het actuele record is gewijzigd */
      UpdateCurDbNivo (DhDbFunctie.Wijzig);
    }


  } //...end-class-DhDbOpdrachtWijzigItem.
} //...end-namespace-DhDbData.Opdrachten.Item.
