using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT VOEG ALLE OPBOUWITEMRELATIE-OBJECTEN TOE
  // ---------------------------------------------------------
  // Deze databank opdracht ondersteunt het wegschrijven van alle OpbouwItemRelatie-objecten
  // uit de MemoryDb naar de database.
  // ---------------------------------------------------------
  internal class DhDbOpdrachtVoegAlleToeOpbouwItemRelatie :
    AldeRenOpdrachtVoegToe
  {
    internal DhDbOpdrachtVoegAlleToeOpbouwItemRelatie()
    {
      // Level 0 is fixed for this bulk write, which takes no level argument.
      mActieDbpNivo = 0;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogTrace("OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_START", DhDbLogSeverity.EV_TRACE16,
        "Start alle OpbouwItemRelaties naar DB schrijven");
      DhDbLog.LogAssert(Db != null,
        "OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
      Boolean MDb = MemDbpManager.IsMultiPartitieDb;
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

      DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(Byte)DhDbTabellen.OpbouwItemRelatie];
      // Ontleen plaats en veld-objecten van de kolommen van
      // de deeltabel ObjectOpbouwItemRelatie.
      Int32 einsPlaats = (MDb == true) ? 2 : 0;
      Int32 entwPlaats = (MDb == true) ? 3 : 1;
      DhDbVeld einsVeld = tbl.Velden[einsPlaats];
      DhDbVeld entwVeld = tbl.Velden[entwPlaats];
      // These columns are picked by code rather than by position and are written after the two id
      // columns; parameter indexes 2 to 6 in the loop depend on this order.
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

      String cmdTekst =
        "INSERT INTO " + tbl.Naam + " (" +
        DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +
        DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.KommaGescheidenParameter) + ")";

      DbCommand dbAdo = null;
      DbCommand dbAdoH = null;
      try
      {
        // A new command is made each time and disposed in finally; the bulk insert never uses the
        // reusable command cache.
        dbAdo = Db.CreateDbCommand();
        if (Db.IsSsceDb == true)
        {
          // We kiezen hier voor het gebruik van transacties bij het wegschrijven van (veel) data in SQLServerCE.
          if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
          {
            Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, dbAdo);
          }
        }
        else if (Db.IsSqliteDb == true)
        {
          // Bij SQLite schrijven we de data in transacties weg via een apart commando.
          dbAdoH = Db.CreateDbCommand();
          dbAdoH.CommandText = "begin transaction;";
          Db.QueryNietLees(dbAdoH);
        }

        dbAdo.CommandText = cmdTekst;
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, einsVeld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, entwVeld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, volgVeld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave1Veld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave2Veld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave3Veld);
        DhDbSqlBouwer.ParameterToevoegen(dbAdo, bgave4Veld);

        // Alle objecten wegschrijven.
        Int32 aant = 0;      // Het aantal Opbouwitemrelatie-objecten dat we tot nu toe hebben weg geschreven.
        Int32 aantSom = 0;          // Aantal geschreven records volgens de database (uiteindelijk moeten aant en aantSom gelijk zijn).
        // Commit every 10000 rows: at row 10000 the transaction is committed and restarted and the
        // threshold becomes 20000, and so on.
        Int32 tranginWanneer = 10000;     // Op dit aantal geschreven records, gaan we de transactie afsluiten en opnieuw beginnen.
        foreach (KeyValuePair<DhDbOpbouwItemRelatieKeyRec, DhDbOpbouwItemRelatieRec> de in MemDbpManager.OpbouwItemRelatieSet.DHash)
        {
          DhDbOpbouwItemRelatieRec ItRelRec = de.Value;
          Int32 t;
          if (MDb == true)
          {
            // Multipartitie database.
            DhDbAlgObjectRec aoRec = (DhDbAlgObjectRec)ItRelRec.QHoortBijBovenObject.QHead.Data;
            DhDbItemRec itmRec = (DhDbItemRec)ItRelRec.QHoortBijItem.QHead.Data;
            // Values are set by position, matching the order the parameters were added: 0 parent,
            // 1 item, 2 sequence number, 3 to 6 flags.
            dbAdo.Parameters[0].Value = aoRec.Tid;
            dbAdo.Parameters[1].Value = itmRec.Tid;
          }
          else
          {
            // Enkelvoudige-partitie database.
            dbAdo.Parameters[0].Value = ItRelRec.BovenObjectId;
            dbAdo.Parameters[1].Value = ItRelRec.OpbouwItemId;
          }
          dbAdo.Parameters[2].Value = ItRelRec.PresentatieVolgnummer;
          // Each flag bit is written as a separate boolean column; for example a flag value with
          // only the Vastgelegd bit set gives false, true, false, false.
          dbAdo.Parameters[3].Value = (ItRelRec.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0;
          dbAdo.Parameters[4].Value = (ItRelRec.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD) != 0;
          dbAdo.Parameters[5].Value = (ItRelRec.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG) != 0;
          dbAdo.Parameters[6].Value = (ItRelRec.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN) != 0;

          // The affected row count is summed so the assert after the loop can compare it with the
          // number of inserts.
          t = Db.QueryNietLees(dbAdo);
          aant++;
          aantSom += t;

          if (aant == tranginWanneer)
          {
            if (Db.IsSsceDb == true)
            {
              if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
              {
                // Doe een commit en begin gelijktijdig met de volgende transactie.
                Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
                Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, dbAdo);
              }
            }
            else if (Db.IsSqliteDb == true)
            {
              // Doe een commit en begin met de volgende transactie.
              dbAdoH.CommandText = "commit;";
              Db.QueryNietLees(dbAdoH);
              dbAdoH.CommandText = "begin transaction;";
              Db.QueryNietLees(dbAdoH);
            }

            DhDbLog.LogTrace("OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_GOON", DhDbLogSeverity.EV_TRACE17,
              "Aantal opbouwitemrelatie-records geschreven: " + aant.ToString());
            tranginWanneer += 10000;
          }
        }

        DhDbLog.LogTrace("OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_END", DhDbLogSeverity.EV_TRACE16,
          "Klaar OpbouwItemRelaties: #" +
          aant.ToString());
        // A mismatch means some insert did not write exactly one row.
        DhDbLog.LogAssert(aant == aantSom,
          "OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_AANT");

        // The final commit writes the rows after the last full block of 10000; with zero relations
        // it commits an empty transaction.
        if (Db.IsSsceDb == true)
        {
          if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE == true)
          {
            // Doe een commit na het uitvoeren van de hele lus, zodat de
            // laatste records in de database zijn opgeslagen.
            Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
          }
        }
        else if (Db.IsSqliteDb == true)
        {
          dbAdoH.CommandText = "commit;";
          Db.QueryNietLees(dbAdoH);
        }
      }
      catch (Exception ex)
      {
        // The exception is wrapped without a rollback here; the open transaction stays as the
        // database leaves it.
        throw new DhDbException("OPDRVOEGALLETOEOPBITEMREL_BEWERKDB_FAAL",
          DhDbLogSeverity.EX_FOUT1, "Uitvoering opdracht voegalletoe-opbouwitemrelatie faalt", ex);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(dbAdo);
        // The helper command exists only for SQLite; for other database kinds it was never
        // created.
        if (Db.IsSqliteDb == true)
        {
          AldeRenOpdracht.DisposeCommand(dbAdoH);
        }
      }

      // Merk de status van de Nivo op.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
