using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT BESTAAT MET OBJECT-OPBOUWITEM-RELATIE
  // ---------------------------------------------------------------
  // Deze databank opdracht ondersteunt het nagaan of een
  // object-opbouwitem-relatie (OIR) bestaat, met informatie over 
  // de vraag in welke databanken dit object staat.
  //
  // Bij InFysiekeDb=false wordt alleen in de MemoryDb gekeken,
  // bij InFysiekeDb=true wordt in de fysieke database gekeken.
  // ---------------------------------------------------------------
  internal class DhDbOpdrachtBestaatOpbouwItemRelatie : DhDbOpdrachtBestaat
  {
    /// <summary>
    /// The pair of ids identifies one relation; in a multipartition database they are translated to
    /// Tid values before being used in SQL.
    /// </summary>
    private Guid BovenAoId;
    private Guid OpbouwItemId;
    private Boolean InFysiekeDb;
    internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

    internal DhDbOpdrachtBestaatOpbouwItemRelatie(Guid BovenObjectId, Guid OpbouwItemId,
      Boolean forceer, Boolean InFysiekeDb, Byte niveau)
    {
      this.BovenAoId = BovenObjectId;
      this.OpbouwItemId = OpbouwItemId;
      mForce = forceer;
      mActieDbpNivo = niveau;
      this.InFysiekeDb = InFysiekeDb;

      DhDbLog.LogTrace("OPDRBESTAATOPBITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb,
        "Maak DB-opdracht:BEST-OIR,Id=" + BovenObjectId.ToString() + "|" +
        OpbouwItemId.ToString() + ",Force=" +
        forceer.ToString() + ",Nivo=" + niveau.ToString() + ",InFDB=" + InFysiekeDb.ToString());
      // This sets the shared static trace level of the base class, so it affects every
      // existing-check command created afterwards, not just this one.
      DhDbOpdrachtBestaat.TraceLevelFysDb = DhDbLogSeverity.EV_TRACE19;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,
        "OPDRBESTAATOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRBESTAATOPBITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
      Boolean BestaatRelatie = false;

      // With InFysiekeDb false no SQL is run and no reusable command is touched; only the MemoryDb
      // default level is consulted.
      if (InFysiekeDb == false)
      {
        // We doen het database-werk hier effectief in de MemoryDb van
        // de (DbBasis)DBP database en geen fysieke database.
        BestaatRelatie =
          MemDbpManager.OpbouwItemRelatieSet.BestaatDoorUser(BovenAoId, OpbouwItemId).
            InDefaultNivo;
        if (BestaatRelatie == true)
        {
          // Location info is updated only when the relation was found, so a miss leaves Info as it
          // was.
          Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
        }
      }
      else
      {
        // We hebben hier een expliciete opdracht om effectief te kijken in de
        // fysieke database of de OpbouwItemRelatie tussen de twee objecten 
        // bestaat.
        Boolean MDb = MemDbpManager.IsMultiPartitieDb;

        DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
        // The reusable command is cached per database under OIR_BEST; a null result means this is
        // the first use and the command must be built below.
        DbCommand dbAdo = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OIR_BEST);
        Boolean nieuw = dbAdo == null;

        try
        {
          Boolean DbiOk = true;
          Guid TidAdhvBovenId;
          Guid TidAdhvItemId = Guid.Empty;
          // If either Tid lookup fails, DbiOk stays false and the whole SQL step is skipped, so
          // the relation is reported as not existing.
          if (MDb == true)
          {
            // Multipartitie database.
            TidAdhvBovenId = MemDbpManager.AlgObjectSet.GetTidAdhvId(BovenAoId, out DbiOk);
            if (DbiOk == true)
            {
              // The item lookup runs only after the parent lookup succeeded, so a failed first
              // lookup keeps DbiOk false.
              TidAdhvItemId = MemDbpManager.ItemSet.GetTidAdhvId(OpbouwItemId, out DbiOk);
            }
          }
          else
          {
            // Enkelvoudige-partitie database.
            TidAdhvBovenId = BovenAoId;
            TidAdhvItemId = OpbouwItemId;
          }
          if (DbiOk == true)
          {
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
                "SELECT COUNT (*) FROM " + tbl.Naam + " WHERE " +
                DhDbSqlBouwer.MaakVeldenOpsomming(veldLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";
              dbAdo = Db.CreateDbCommand();
              dbAdo.CommandText = cmdTekst;
              // Voeg parameters toe.
              Object OeinsId = DhDbDataManager.GuidToObject(TidAdhvBovenId, false, "BEST-OIR-BovenId");
              Object OentwId = DhDbDataManager.GuidToObject(TidAdhvItemId, false, "BEST-OIR-ItemId");
              DhDbSqlBouwer.ParameterToevoegen(dbAdo, einsVeld, OeinsId);
              DhDbSqlBouwer.ParameterToevoegen(dbAdo, entwVeld, OentwId);
            }
            else
            {
              // Hergebruik commando.
              Int32 aant = 0;
              // Parameters are set in the order they were added at creation: parent first, then
              // item, with aant advancing the index.
              DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvBovenId, false, "BEST-OIR-BovenId");
              DhDbSqlBouwer.ParameterZettenGuid(dbAdo, ref aant, TidAdhvItemId, false, "BEST-OIR-ItemId");
            }

            // A count above zero means at least one matching row, so duplicates still give true.
            BestaatRelatie = DhDbOpdrachtBestaat.BewerkDatabaseMetSql(
              Db, MemDbpManager.DBPartitie, dbAdo) > 0;

            // Stel 'cached informatie' in.
            if (BestaatRelatie == true)
            {
              Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
            }

            // Parameter values are cleared before caching, so the reused command carries no ids
            // from this call.
            AldeRenOpdracht.WisParameters(dbAdo);

            // Stop het commando in de cache als het nieuw is.
            if (nieuw == true)
            {
              // Only a newly built command is stored; a reused one is already in the cache.
              Db.SetReuseDbCommand(eDhDbReuseDbCommand.OIR_BEST, dbAdo);
            }
          }
        }
        catch (Exception ex)
        {
          if (nieuw == true)
          {
            AldeRenOpdracht.DisposeCommand(dbAdo);
          }
          // On any failure all reusable commands of this database are disposed, so the next call
          // rebuilds them rather than using a command in an unknown state.
          Db.DisposeAlleReusableDbCommands();
          throw new DhDbException("OPDRBESTAATOPBITEMREL_BEWERKDB_FAAL",
            DhDbLogSeverity.EX_FOUT1, "Uitvoering opdracht bestaat-opbouwitemrelatie faalt", ex);
        }
      }      
      // Merk de status van de Nivo op.
      UpdateCurDbNivo(BestaatRelatie, mForce, DhDbFunctie.Bestaat);
    }
  }
}
