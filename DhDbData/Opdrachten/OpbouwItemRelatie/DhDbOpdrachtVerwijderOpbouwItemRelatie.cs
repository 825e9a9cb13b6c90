/*
 * Deletes one object-opbouwitem-relatie from the physical database and then from the MemoryDb. The
 * relation is first verified in the memory set, which returns the record used both for the key
 * values and for the later memory removal. A DELETE command is built once and cached under
 * OIR_VERW, or the cached one is reused with new parameter values. The memory record is removed
 * only after the SQL step succeeds. On failure, the commands are disposed and the error is
 * rethrown as a DhDbException, so the MemoryDb keeps the record.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT VERWIJDER OPBOUWITEMRELATIE-OBJECT
  // ---------------------------------------------
  // Deze databank opdracht ondersteunt het verwijderen van
  // een opbouwitemrelatie-object.
  // ---------------------------------------------
  internal class DhDbOpdrachtVerwijderOpbouwItemRelatie :
    AldeRenOpdrachtVerwijder
  {
    private Guid BovenAoId;
    private Guid OpbouwItemId;

    internal DhDbOpdrachtVerwijderOpbouwItemRelatie(Guid BovenAoId,
      Guid OpbouwItemId, Byte niveau)
    {
      this.BovenAoId = BovenAoId;
      this.OpbouwItemId = OpbouwItemId;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRVERWIJDEROPBITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb,
        "Maak DB-opdracht:VERW-OIR,id=" + BovenAoId.ToString() + "|" +
        OpbouwItemId.ToString() + ",Nivo=" + niveau.ToString());
      AldeRenOpdrachtVerwijder.TraceLevelFysDb = DhDbLogSeverity.EV_TRACE18;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,
        "OPDRVERWIJDEROPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRVERWIJDEROPBITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
      // MDb decides both which key values are used and which table columns the WHERE clause
      // matches on.
      Boolean MDb = MemDbpManager.IsMultiPartitieDb;
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
      // Verification happens before any SQL is built.
      DhDbOpbouwItemRelatieRec relRec =
        MemDbpManager.OpbouwItemRelatieSet.VerifieerVerwijderDoorUser(
        BovenAoId, OpbouwItemId, false);

      // Voer database-wijziging uit.
      DbCommand dbAdo = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OIR_VERW);
      Boolean nieuw = dbAdo == null;
      try
      {
        Guid TidAdhvBovenId;
        Guid TidAdhvItemId;
        // In a multipartition database, the key values are the Tid values of the records at the
        // heads of the relation's two linked queues, rather than the ids given to the constructor.
        if (MDb == true)
        {
          // Multipartitie database.
          DhDbAlgObjectRec aoRec = (DhDbAlgObjectRec)relRec.QHoortBijBovenObject.QHead.Data;
          DhDbItemRec itmRec = (DhDbItemRec)relRec.QHoortBijItem.QHead.Data;
          TidAdhvBovenId = aoRec.Tid;
          TidAdhvItemId = itmRec.Tid;
        }
        else
        {
          // Enkelvoudige-partitie database.
          TidAdhvBovenId = BovenAoId;
          TidAdhvItemId = OpbouwItemId;
        }
        // A new command adds its parameters in the order BovenId, ItemId. The reuse path sets them
        // by position through aant, starting at 0, so both paths must keep this order.
        if (nieuw == true)
        {
          DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(Byte)DhDbTabellen.OpbouwItemRelatie];
          // Ontleen plaats en veld-objecten van de kolommen van
          // de deeltabel OpbouwItemRelatie.
          Int32 einsPlaats = (MDb == true) ? 2 : 0;
          Int32 entwPlaats = (MDb == true) ? 3 : 1;
          DhDbVeld einsVeld = tbl.Velden[einsPlaats];
          DhDbVeld entwVeld = tbl.Velden[entwPlaats];

          List<DhDbVeld> veldLijst = new List<DhDbVeld>();
          veldLijst.Add(einsVeld);
          veldLijst.Add(entwVeld);

          // Maak commando.
          String cmdTekst =
            "DELETE FROM " + tbl.Naam + " WHERE " +
            DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";
          dbAdo = Db.CreateDbCommand();
          dbAdo.CommandText = cmdTekst;

          // Voeg parameters toe.

          Object OeinsId = DhDbDataManager.GuidToObject(TidAdhvBovenId, false, "VERW-OIR-BovenId");
          Object OentwId = DhDbDataManager.GuidToObject(TidAdhvItemId, false, "VERW-OIR-ItemId");
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, einsVeld, OeinsId);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, entwVeld, OentwId);
        }
        else
        {
          // Hergebruik commando.
          Int32 aant = 0;
          DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvBovenId, false, "VERW-OIR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvItemId, false, "VERW-OIR-ItemId");
        }
        // The command runs with 1 passed as the last argument.
        AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, dbAdo, 1);
        // Parameter values are cleared after execution, before the command is cached or reused.
        AldeRenOpdracht.WisParameters(dbAdo);

        // Stop het commando in de cache als het nieuw is.
        if (nieuw == true)
        {
          // Only a command that executed without an exception is put in the cache.
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OIR_VERW, dbAdo);
        }

      }
      catch (Exception ex)
      {
        // A reused command is not disposed here. The cache is cleared as a whole on the next line.
        if (nieuw == true)
        {
          AldeRenOpdracht.DisposeCommand(dbAdo);
        }
        Db.DisposeAlleReusableDbCommands();
        throw new DorviNo.DhDbException("OPDRVERWIJDEROPBITEMREL_BEWERKDB_FAAL",
          DhDbLogSeverity.EX_FOUT1, "Uitvoering opdracht verwijder-opbouwitemrelatie faalt", ex);
      }

      // Actieve MemoryDb opruimen
      MemDbpManager.OpbouwItemRelatieSet.VerwijderDoorUser(relRec);

      // Merk de status van de Nivo op.
      UpdateCurDbNivo(DhDbFunctie.Verwijder);
    }
  }
}
