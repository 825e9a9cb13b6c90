/*
 * Inserts one item record into the database and then adds it to the in-memory item set. The
 * constructor asserts that the item is not of type Deelobject. BewerkDatabase verifies the insert
 * with the item set, then builds or reuses a cached INSERT command (key ITEM_VOTO), fills its
 * parameters from the record and runs it for the current partition. In a multi-partition database
 * the row is keyed by a fresh TID, the item Id as FID and the partition id; otherwise it is keyed
 * by the Id alone. The same TID is passed to VoegToeDoorUser, so memory and database agree, and
 * memory changes only after the SQL has succeeded.
 */
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.Item
{
  class DhDbOpdrachtVoegToeItem: AldeRenOpdrachtVoegToe
  {
    DhDbItem Record;


    internal DhDbOpdrachtVoegToeItem (
        DhDbItem Record, byte niveau = 0):base ()
    {
      this.Record = Record;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace ("OPDRVOEGTOEITEM_CTOR_ALGEMEEN",
          TraceLevelFysDb,
          "Maak DB-opdracht:VOTO-ITEM,id=" +
              Record.Id.ToString () + ",Nivo=" + niveau.ToString ());
      TraceLevelFysDb = DhDbLogSeverity.Fys_Opdr_Obj;

      DhDbLog.LogAssert (Record.ItemType !=
          DhDbItemType.Deelobject, "OPDRVOEGTOEITEM_CTOR_ITMTP");
    }

    internal override void BewerkDatabase (
        DhDbKluisDatabase Db,
        MemoryDb.IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert (Db != null,
          "OPDRVOEGTOEITEM_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert (IMemDbpManager != null,
          "OPDRVOEGTOEITEM_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      // Verification comes before any command work, so an insert that the item set refuses never
      // reaches the database.
      MemDbpManager.ItemSet.VerifieerVoegToeDoorUser (Record);

      DhDbDataManager.ZetDbSoortInSqlBouwer (Db.DbSoort);
      // The partition id is read once and used both when the command is built and when a cached
      // command is refilled.
      object Pid = MemDbpManager.DBPartitie.HPidAlsObject;
      /* In een multi-partitie Db krijgt het record een nieuwe TID */
      System.Guid Tid;
      // A new Guid is made on every call, so two inserts in a multi-partition database always get
      // different TIDs; in a single-partition database Guid.Empty is passed on to the item set
      // instead.
      Tid = MemDbpManager.IsMultiPartitieDb ? System.Guid.NewGuid () :
          System.Guid.Empty;
      System.Data.Common.DbCommand DbCommand =
          Db.GetReuseDbCommand (eDhDbReuseDbCommand.ITEM_VOTO);
      bool NieuwCommand = DbCommand == null;
      try
      {
        object OVolgNrItem;
        // A sequence number of 0 is stored as a null parameter rather than as 0; any other value,
        // say 7, is stored as 7.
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
          DhDbVeld VTid, VFid, VPid, VId;
          // Columns 4 to 15 are the same in both layouts; only the key columns 0 to 3 depend on
          // the partition mode.
          DhDbVeld VSortId = Tabel.Velden[4];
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

          System.Collections.Generic.List<DhDbVeld> ListVelden =
              new System.Collections.Generic.List<DhDbVeld> ();
          // The key columns go first in ListVelden, so the column list, the placeholder list and
          // the parameters added below all begin with TID, FID and PID, or with Id.
          if (MemDbpManager.IsMultiPartitieDb == true)
          {
            VTid = Tabel.Velden[1];
            VFid = Tabel.Velden[2];
            VPid = Tabel.Velden[3];
            VId = null;
            ListVelden.Add (VTid);
            ListVelden.Add (VFid);
            ListVelden.Add (VPid);
          }
          else
          {
            VTid = null;
            VFid = null;
            VPid = null;
            VId = Tabel.Velden[0];
            ListVelden.Add (VId);
          }
          ListVelden.Add (VSortId);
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

          // Both lists are built from the same ListVelden, so column names and placeholders keep
          // the same order and count: 15 in multi-partition mode, 13 otherwise.
          string sql =
              "INSERT INTO " + Tabel.Naam + " " + "(" +
              DhDbSqlBouwer.MaakVeldenOpsomming (ListVelden,
              VeldenOpsomming.KommaGescheiden)
              + ") " +
              "VALUES " + "(" +
              DhDbSqlBouwer.MaakVeldenOpsomming (ListVelden,
              VeldenOpsomming.KommaGescheidenParameter) + ")";

          object OKlasseId = DhDbDataManager.GuidToObject (Record.KlasseId,
              false, "VOTO-ITEM-KlasseId");
          DbCommand = Db.CreateDbCommand ();

          DbCommand.CommandText = sql;

          if (MemDbpManager.IsMultiPartitieDb == true)
          {
            object OTid = DhDbDataManager.GuidToObject (Tid, false, "VOTO-ITEM-Tid");
            object OFid = DhDbDataManager.GuidToObject (Record.Id,
                false, "VOTO-ITEM-Fid");
            DhDbSqlBouwer.ParameterToevoegen (DbCommand, VTid, OTid);
            DhDbSqlBouwer.ParameterToevoegen (DbCommand, VFid, OFid);
            DhDbSqlBouwer.ParameterToevoegen (DbCommand, VPid, Pid);
          }
          else
          {
            object OId = DhDbDataManager.GuidToObject (Record.Id,
                false, "VOTO-ITEM-Id");
            DhDbSqlBouwer.ParameterToevoegen (DbCommand, VId, OId);
          }
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VSortId, OVolgNrItem);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VItemType,
              Record.ItemType);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VNaam, Record.Naam);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VSyns, Record.Synoniemen);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VWaardeType,
              Record.WaardeType);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VKlasseId, OKlasseId);
          // The three flag columns come from the low bits of ItemVlaggen: value 1 for Verplicht, 2
          // for Uniek and 4 for Identificeert; ItemVlaggen 5 gives true, false, true.
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenVerplicht,
              (Record.ItemVlaggen & 1) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenUniek,
              (Record.ItemVlaggen & 2) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand,
              VItemVlaggenIdentificeert, (Record.ItemVlaggen & 4) != 0);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VEenheid, Record.Eenheid);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VVerkorteNaam,
              Record.VerkorteNaam);
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, VToelichting,
              Record.Toelichting);
        }
        else
        {
          // The counter starts at 0 and is passed by reference through every call, so values are
          // matched to parameters by order; these calls must follow the same order as the
          // ParameterToevoegen calls above, and a change in one branch needs the same change in
          // the other.
          int volgnr = 0;
          if (MemDbpManager.IsMultiPartitieDb == true)
          {
            DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr, Tid,
                false, "VOTO-ITEM-Tid");
            DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr, Record.Id,
                false, "VOTO-ITEM-Fid");
            // Pid is already an object, so it is set with ParameterZetten rather than with the
            // Guid variant.
            DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Pid);
          }
          else
          {
            DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr,
                Record.Id, false, "VOTO-ITEM-Id");
          }
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, OVolgNrItem);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.ItemType);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Record.Naam);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr, Record.Synoniemen);
          DhDbSqlBouwer.ParameterZetten (DbCommand, ref volgnr,
              Record.WaardeType);
          DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr,
              Record.KlasseId, false, "VOTO-ITEM-KlasseId");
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
        }
        AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql (Db,
            MemDbpManager.DBPartitie, DbCommand);
        /* DE Parameter(s) uit het commando wissen */
        AldeRenOpdracht.WisParameters (DbCommand);

        /* conditioneel */
        if (NieuwCommand)
        {
          // Only a command that ran without error is cached for the next insert.
          Db.SetReuseDbCommand (eDhDbReuseDbCommand.ITEM_VOTO, DbCommand);
        }
      }
      catch (System.Exception ex)
      {
        // A command built in this run is not yet held by the cache and is disposed here; the
        // cached commands are then released through the database object before the error is
        // wrapped and rethrown.
        if (NieuwCommand)
        {
          AldeRenOpdracht.DisposeCommand (DbCommand);
        }
        Db.DisposeAlleReusableDbCommands ();

        throw new DhDbException ("OPDRVOEGTOEITEM_BEWERKDB_FAAL",
                DhDbLogSeverity.Error, "Uitvoering opdracht voegtoe-item faalt", ex);
      }
      /*
       * Het object gedeelte in het geheugen opnemen
       * Hierbij werk ik met de instanties van de class(-es)
       * die het uitzicht van de opvraagbare data rechtstreeks
       * bepaald :
       */
      MemDbpManager.ItemSet.VoegToeDoorUser (Record, Tid);
      /* Het actuele record is opgevoerd */
      UpdateCurDbNivo (DhDbFunctie.VoegToe);
    }


  } //...end-class-DhDbOpdrachtVoegToeItem.
} //...end-namespace-DhDbData.Opdrachten.Item.
