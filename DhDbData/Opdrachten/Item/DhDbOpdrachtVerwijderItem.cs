/*
 * Deletes one item record, first from the database table and then from the in-memory item set.
 * BewerkDatabase asks the item set to verify the deletion, which returns the stored record. It
 * then runs a parameterised DELETE whose command is built once and cached on the database object
 * under ITEM_VERW; later runs only refill its single key parameter. The in-memory record is
 * removed and the current level updated only after the SQL has succeeded. Any failure is rethrown
 * as a DhDbException and memory is left as it was.
 */
using DorviNo;
using DhDbData.MemoryDb;
using ValleZa;

namespace DhDbData.Opdrachten.Item
{
  class DhDbOpdrachtVerwijderItem: AldeRenOpdrachtVerwijder
  {
    System.Guid Id;


    internal DhDbOpdrachtVerwijderItem ( System.Guid id, byte niveau)
      : base ()
    {
      this.Id = id;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace ("OPDRVERWIJDERITEM_CTOR_ALGEMEEN",
          TraceLevelFysDb,
          "Maak DB-opdracht:VERW-ITEM,id=" +
              id.ToString () + ",Nivo=" + niveau.ToString ());
      TraceLevelFysDb = DhDbLogSeverity.Fys_Opdr_Obj;
    }


    internal override void BewerkDatabase (
        DhDbKluisDatabase Db,
        MemoryDb.IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert (Db != null,
          "OPDRVERWIJDERITEM_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert (IMemDbpManager != null,
          "OPDRVERWIJDERITEM_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      bool MultiPdb = MemDbpManager.IsMultiPartitieDb;

      DhDbDataManager.ZetDbSoortInSqlBouwer (Db.DbSoort);

      // Verification runs before any SQL so that the record it returns can supply the TID in a
      // multi-partition database and can later be handed to VerwijderDoorUser.
      DhDbItemRec rec =
          MemDbpManager.ItemSet.VerifieerVerwijderDoorUser (Id);

      System.Data.Common.DbCommand DbCommand =
          Db.GetReuseDbCommand (eDhDbReuseDbCommand.ITEM_VERW);
      // A null from the cache means no earlier run left a command behind, so this run must build
      // the SQL and its parameter itself.
      bool NieuwCommand = DbCommand == null;
      /*
       * In geval van een multi-partitie Db wordt het record in de Db
       * gevonden met behulp van de TID, anders met behulp van het Id.
       */
      try
      {
        System.Guid Fid;
        if (MultiPdb == true)
        {
          Fid = rec.Tid;
        }
        else
        {
          Fid = Id;
        }

        if (NieuwCommand)
        {
          DhDbTabel Tabel =
              DhDbDataManager.DataModel ().Tabellen[(int)
              DhDbTabellen.Item];
          // Field 1 holds the TID and field 0 the Id; the choice mirrors how Fid was picked above,
          // so the WHERE column and its value always agree.
          DhDbVeld CriVeld = Tabel.Velden[MultiPdb == true ? 1 : 0];
          string sql =
              "DELETE FROM " + Tabel.Naam +
              " WHERE " + CriVeld.Naam + "=" + "@" + CriVeld.Naam + ";";

          DbCommand = Db.CreateDbCommand ();

          DbCommand.CommandText = sql;

          object obj = DhDbDataManager.GuidToObject (Fid, false, "VERW-ITEM-Id");
          DhDbSqlBouwer.ParameterToevoegen (DbCommand, CriVeld, obj);
        }
        else
        {
          int volgnr = 0;
          // A cached command already holds its one parameter; the counter starts at 0, so the key
          // goes into that first slot.
          DhDbSqlBouwer.ParameterZettenGuid (DbCommand, ref volgnr,
              Fid, false, "VERW-ITEM-Id");
        }
        AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql (Db,
            MemDbpManager.DBPartitie, DbCommand, 1);
        /* DE Parameter(s) uit het commando wissen */
        AldeRenOpdracht.WisParameters (DbCommand);

        /* conditioneel */
        if (NieuwCommand)
        {
          // Only a command that ran without error is cached, so a later run never reuses one left
          // over from a failed attempt.
          Db.SetReuseDbCommand (eDhDbReuseDbCommand.ITEM_VERW, DbCommand);
        }
      }
      catch (System.Exception ex)
      {
        // A command built in this run is not yet held by the cache and is disposed here; the
        // cached commands are then released through the database object, so the next run builds
        // its command afresh.
        if (NieuwCommand)
        {
          AldeRenOpdracht.DisposeCommand (DbCommand);
        }
        Db.DisposeAlleReusableDbCommands ();

        throw new DhDbException ("OPDRVERWIJDERITEM_BEWERKDB_FAAL",
            DhDbLogSeverity.Error, "Uitvoering opdracht verwijder-item faalt", ex);
      }
      /*
       * Het object gedeelte uit het geheugen verwijderen 
       * Hierbij werk ik met de instanties van de class(-es)
       * die het uitzicht van de opvraagbare data rechtstreeks
       * bepaald :
       */
      MemDbpManager.ItemSet.VerwijderDoorUser (rec);
      /* Het actuele record is verwijderd */
      UpdateCurDbNivo (DhDbFunctie.Verwijder);
    }



  } //...end-internal-class-DhDbOpdrachtverwijderItem.
} //...end-namespace-DhDbData.Opdrachten.Item.
