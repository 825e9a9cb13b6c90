/*
 * Checks whether a general object with a given GUID exists, either in the in-memory set or with a
 * COUNT query against the physical database. The constructor stores the id, the force flag, the
 * action level and which store to consult. BewerkDatabase then runs the check, updates Info when
 * the object is found, and finally calls UpdateCurDbNivo with the outcome. On the database path
 * the SQL command is cached on the database object under AO_BEST: a call that finds no cached
 * command builds one and stores it, and a call that finds one only sets its parameter value.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObject
{
  internal class DhDbOpdrachtBestaatAlgObject : DhDbOpdrachtBestaat
  {
    #region Properties
    /// <summary>
    /// The id as given by the caller; in a multi-partition database it is translated to a Tid
    /// before it is used in the query.
    /// </summary>
    private Guid Id;
    /// <summary>
    /// Chooses the source: false consults only the in-memory set, true runs a query against the
    /// physical database.
    /// </summary>
    private bool InFysiekeDb;
    /// <summary>
    /// Updated through UpdateLocatieInfo only when the object is found, so callers read it after
    /// BewerkDatabase has run.
    /// </summary>
    internal DhDbLocatieInfo Info = new DhDbLocatieInfo();
    #endregion Properties

    #region Supported interface methods
    //-------------------------------------
    // Ondersteuning DhDbOpdracht methoden
    //-------------------------------------
    internal DhDbOpdrachtBestaatAlgObject(Guid id, bool forceer, bool InFysiekeDb, byte niveau)
    {
      Id = id;
      mForce = forceer;
      mActieDbpNivo = niveau;
      this.InFysiekeDb = InFysiekeDb;
      DhDbLog.LogTrace("OPDRBESTAATALGOBJECT_CTOR_ALGEMEEN", DhDbOpdrachtBestaat.TraceLevelFysDb,
                       "Maak DB-opdracht:BEST-AO,Id=" + id.ToString() + ",Force=" + forceer.ToString() +
                       ",Nivo=" + niveau.ToString() + ",InFDB=" + InFysiekeDb.ToString());
      // The trace call above still used the previous shared level; later constructions log at
      // Opdracht unless other code changes this static field.
      DhDbOpdrachtBestaat.TraceLevelFysDb = DhDbLogSeverity.Opdracht;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null, "OPDRBESTAATALGOBJECT_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATALGOBJECT_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbManager = (DhDbMemDbpManager)IMemDbpManager;

      //-------------------------------------------------------------
      // Maak de predicaat string
      //-------------------------------------------------------------
      bool LocatieFound = false;
      if (!InFysiekeDb)
      {
        // Only the InDefaultNivo flag of the in-memory lookup counts as found.
        LocatieFound = MemDbManager.AlgObjectSet.BestaatDoorUser(Id).InDefaultNivo;
        if (LocatieFound)
        {
          Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
        }
      }
      else
      {
        bool isMultiPartitieDb = MemDbManager.IsMultiPartitieDb;

        DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
        DbCommand command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.AO_BEST);
        // True when no cached command exists yet; this method then builds one, disposes it itself
        // on failure and hands it to the cache on success.
        bool zelfDisposeCommand = (command == null);

        //-------------------------------------------------------------
        // Voer de opdracht uit
        //-------------------------------------------------------------
        try
        {
          bool Gevonden = true;
          Guid TempAdhvId;
          if (isMultiPartitieDb)
          {
            // Multi-partition databases are queried by Tid, so the Id is translated first; if no
            // Tid is known, Gevonden becomes false, no query runs and LocatieFound stays false.
            TempAdhvId = MemDbManager.AlgObjectSet.GetTidAdhvId(Id, out Gevonden);
          }
          else
          {
            TempAdhvId = Id;
          }
          if (Gevonden)
          {
            if (zelfDisposeCommand)
            {
              //-------------------------------------------------------------
              // Eenmalig command genereren met statement wordt gebruikt in het geval
              // niet geprofiteert kan worden van command hergebruik, omdat er geen
              // hergebruikt command circuit is hier wordt er weer 1 aangeboden
              //-------------------------------------------------------------
              DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.AlgObject];
              // The column matches the value chosen above, Tid for multi-partition and Id
              // otherwise; for a multi-partition database the text becomes SELECT COUNT (*) FROM
              // <table> WHERE <Tid>=@<Tid>;
              int Idx = isMultiPartitieDb ? (int)DhDbTabelAlgObject.Tid : (int)DhDbTabelAlgObject.Id;
              DhDbVeld Veld = Tabel.Velden[Idx];
              string SqlString = "SELECT COUNT (*) FROM " + Tabel.Naam + " WHERE " + Veld.Naam + "=@" + Veld.Naam + ";";

              command = Db.CreateDbCommand();
              command.CommandText = SqlString;
              object waarde = DhDbDataManager.GuidToObject(TempAdhvId, false, "BEST-AO-Id");
              DhDbSqlBouwer.ParameterToevoegen(command, Veld, waarde);
            }
            else
            {
              //-------------------------------------------------------------
              // Hergebruik van de command, het predicaat is al van hergebruikt command bekend
              //-------------------------------------------------------------
              int parIdx = 0;
              // The command taken from the cache under AO_BEST already carries its SQL text, so
              // only the GUID parameter at index 0 is set.
              DhDbSqlBouwer.ParameterZettenGuid(command, ref parIdx, TempAdhvId, false, "BEST-AO-Id");
            }

            // The count decides existence: any count above zero marks the object as found.
            LocatieFound = BewerkDatabaseMetSql(Db, MemDbManager.DBPartitie, command) > 0;
            if (LocatieFound)
            {
              Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
            }

            //-------------------------------------------------------------
            // Maak de parameter verzameling leeg om fouten te voorkomen
            // bij hergebruik van het command
            //-------------------------------------------------------------
            AldeRenOpdracht.WisParameters(command);
            // Only a freshly built command is stored; a command taken from the cache is already
            // there.
            if (zelfDisposeCommand)
            {
              //-------------------------------------------------------------
              // Hergebuik van command waarvan de sql query is gegenereerd in
              // deze method
              //-------------------------------------------------------------
              Db.SetReuseDbCommand(eDhDbReuseDbCommand.AO_BEST, command);
            }
          }
        }
        catch (Exception e)
        {
          if (zelfDisposeCommand)
          {
            DisposeCommand(command);
          }
          // On failure every cached command is dropped, so later calls build their commands anew.
          Db.DisposeAlleReusableDbCommands();
          throw new DhDbException("OPDRBESTAATALGOBJECT_BEWERKDB_FAAL", DhDbLogSeverity.THROW, "Uitvoering opdracht bestaat-algobject faalt", e);
        }
      }
      // Runs for both paths after a check that did not throw, with found false when nothing
      // matched.
      UpdateCurDbNivo(LocatieFound, mForce, DhDbFunctie.Bestaat);
    }
    #endregion // Supported interface methods
  }
}
