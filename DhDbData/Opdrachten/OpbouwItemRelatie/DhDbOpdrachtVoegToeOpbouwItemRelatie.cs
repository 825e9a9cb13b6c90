/*
 * Adds one relation to the physical database and then to the MemoryDb. The record is first
 * verified against the MemoryDb, then a parameterized INSERT is either taken from the per-database
 * cache under OIR_VOTO or built and cached after its first successful run. In a multipartition
 * database the two ids are translated to Tid values before use, and the flag word is split into
 * four boolean columns. On failure the command cache is emptied and the error is wrapped, so the
 * MemoryDb is only updated after the insert succeeds.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT VOEG OPBOUWITEMRELATIE-OBJECT TOE
  // ---------------------------------------------
  // Deze databank opdracht ondersteunt het toevoegen van
  // een opbouwitemrelatie-object.
  // ---------------------------------------------
  internal class DhDbOpdrachtVoegToeOpbouwItemRelatie :
    AldeRenOpdrachtVoegToe
  {
    /// <summary>
    /// The relation to insert; its ids, sequence number and flags feed both the SQL parameters and
    /// the later MemoryDb add.
    /// </summary>
    private DhDbOpbouwItemRelatie Record;

    /// <summary>
    /// The level defaults to 0 when omitted; o is dereferenced for the trace, so it must not be
    /// null.
    /// </summary>
    internal DhDbOpdrachtVoegToeOpbouwItemRelatie(DhDbOpbouwItemRelatie o, Byte niveau = 0)
    {
      Record = o;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRVOEGTOEOPBITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb,
        "Maak DB-opdracht:VOTO-OIR,id=" + o.BovenObjectId.ToString() +
        "|" + o.OpbouwItemId.ToString() + ",Nivo=" + niveau.ToString());
      // This sets the shared static trace level of the base class, so it affects every add command
      // created afterwards.
      AldeRenOpdrachtVoegToe.TraceLevelFysDb = DhDbLogSeverity.EV_TRACE18;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,
        "OPDRVOEGTOEOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRVOEGTOEOPBITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
      // MDb decides both which id columns are used and whether the ids are translated to Tid
      // values.
      Boolean MDb = MemDbpManager.IsMultiPartitieDb;
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
      // The record is checked against the MemoryDb before the insert, so a rejected relation never
      // reaches the database.
      MemDbpManager.OpbouwItemRelatieSet.VerifieerVoegToeDoorUser(Record, true);

      // Voer database-wijziging uit.
      DbCommand dbAdo = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OIR_VOTO);
      // A null result from the cache means first use, so the command is built below and stored
      // after it runs.
      Boolean nieuw = dbAdo == null;
      try
      {
        Guid TidAdhvBovenId;
        Guid TidAdhvItemId;
        // These Tid lookups take no success flag, so their results are used directly as parameter
        // values.
        if (MDb == true)
        {
          // Multipartitie database.
          TidAdhvBovenId = MemDbpManager.AlgObjectSet.GetTidAdhvId(Record.BovenObjectId);
          TidAdhvItemId = MemDbpManager.ItemSet.GetTidAdhvId(Record.OpbouwItemId);
        }
        else
        {
          // Enkelvoudige-partitie database.
          TidAdhvBovenId = Record.BovenObjectId;
          TidAdhvItemId = Record.OpbouwItemId;
        }
        if (nieuw == true)
        {
          DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(Byte)DhDbTabellen.OpbouwItemRelatie];
          // Ontleen plaats en veld-objecten van de kolommen van
          // de deeltabel OpbouwItemRelatie.
          Int32 einsPlaats = (MDb == true) ? 2 : 0;
          // A multipartition table holds the id columns at positions 2 and 3, otherwise at 0 and
          // 1; with MDb true this picks Velden[2] and Velden[3].
          Int32 entwPlaats = (MDb == true) ? 3 : 1;
          DhDbVeld einsVeld = tbl.Velden[einsPlaats];
          DhDbVeld entwVeld = tbl.Velden[entwPlaats];
          // The sequence number and flag columns are chosen by their enum codes, whatever the
          // partition kind.
          DhDbVeld volgVeld = tbl.Velden[(Byte)DhDbTabelOpbouwItemRelatie.PresentatieVolgnummer];
          DhDbVeld bgave1Veld = tbl.Velden[(Byte)DhDbTabelOpbouwItemRelatie.VerplichtBijSamenstellen];
          DhDbVeld bgave2Veld = tbl.Velden[(Byte)DhDbTabelOpbouwItemRelatie.Vastgelegd];
          DhDbVeld bgave3Veld = tbl.Velden[(Byte)DhDbTabelOpbouwItemRelatie.MeerMag];
          DhDbVeld bgave4Veld = tbl.Velden[(Byte)DhDbTabelOpbouwItemRelatie.Verborgen];
          List<DhDbVeld> veldLijst = new List<DhDbVeld>();
          veldLijst.Add(einsVeld);
          veldLijst.Add(entwVeld);
          veldLijst.Add(volgVeld);
          veldLijst.Add(bgave1Veld);
          veldLijst.Add(bgave2Veld);
          veldLijst.Add(bgave3Veld);
          veldLijst.Add(bgave4Veld);

          // Maak commando.
          String cmdTekst =
            "INSERT INTO " + tbl.Naam + " (" +
            DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +
            DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.KommaGescheidenParameter) + ")";
          dbAdo = Db.CreateDbCommand();
          dbAdo.CommandText = cmdTekst;

          // Voeg parameters toe.
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, einsVeld, TidAdhvBovenId);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, entwVeld, TidAdhvItemId);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, volgVeld, Record.PresentatieVolgnummer);
          // Each flag bit becomes its own boolean column; for example a flag word with only the
          // MeerMag bit set gives false, false, true, false.
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave1Veld, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave2Veld, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD) != 0);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave3Veld, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG) != 0);
          DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave4Veld, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN) != 0);
        }
        else
        {
          // Hergebruik commando.
          Int32 aant = 0;
          // The aant counter walks the parameters in creation order, so these calls must stay in
          // the same order as the field list.
          DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvBovenId, false, "VOTO-OIR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvItemId, false, "VOTO-OIR-ItemId");
          DhDbSqlBouwer.ParameterZetten(dbAdo, ref aant, Record.PresentatieVolgnummer);
          DhDbSqlBouwer.ParameterZetten(dbAdo, ref aant, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0);
          DhDbSqlBouwer.ParameterZetten(dbAdo, ref aant, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD) != 0);
          DhDbSqlBouwer.ParameterZetten(dbAdo, ref aant, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG) != 0);
          DhDbSqlBouwer.ParameterZetten(dbAdo, ref aant, (Record.OirVlaggen & (Int32)DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN) != 0);
        }
        AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, dbAdo);
        // Parameter values are cleared after the run so the cached command keeps no values from
        // this record.
        AldeRenOpdracht.WisParameters(dbAdo);
        // Stop het commando in de cache als het nieuw is.
        if (nieuw == true)
        {
          // Only a newly built command is stored; a reused one is already in the cache.
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OIR_VOTO, dbAdo);
        }
      }
      catch (Exception ex)
      {
        if (nieuw == true)
        {
          // Only a newly built command is disposed here, because a reused one belongs to the cache
          // emptied on the next line.
          AldeRenOpdracht.DisposeCommand(dbAdo);
        }
        Db.DisposeAlleReusableDbCommands();
        // The throw skips the MemoryDb add below, so a failed insert leaves the MemoryDb
        // unchanged.
        throw new DorviNo.DhDbException("OPDRVOEGTOEOPBITEMREL_BEWERKDB_FAAL",
          DhDbLogSeverity.EX_FOUT1, "Uitvoering opdracht voegtoe-opbouwitemrelatie faalt", ex);
      }

      // Actieve MemoryDb bijwerken.
      MemDbpManager.OpbouwItemRelatieSet.VoegToeDoorUser(Record);

      // Merk de status van de Nivo op.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
