/*
 * Deletes one cluster-object relation, keyed by cluster id and object id, first from the database
 * and then from the in-memory set. BewerkDatabase checks the request against the set, builds a
 * parameterised DELETE on the first two fields of the data model's third table, and runs it
 * through BewerkDatabaseMetSql. The in-memory removal and the level update happen only after that
 * step returns. Any exception in the SQL step is rethrown as a DhDbException, so memory stays
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectClusterRelatie
{
  /// <summary>
  /// Opdracht tot het van de harde schijf verwijderen van een record.
  /// </summary>
  internal class DhDbOpdrachtVerwijderAlgObjectClusterRelatie : AldeRenOpdrachtVerwijder
  {
    private Guid AlgObjectClusterId;
    private Guid AlgObjectId;

    /// <summary>
    /// Dit object maakt een opdracht om de aangegeven bestaande AlgObjectClusterRelatie regel van de database te verwijderen.
    /// </summary>
    /// <param name="niveau">Geef het betrokkenheidsniveau van de opdracht</param>
    internal DhDbOpdrachtVerwijderAlgObjectClusterRelatie(Guid AlgObjectClusterId, Guid AlgObjectId, Byte niveau)
    {
      this.AlgObjectClusterId = AlgObjectClusterId;
      this.AlgObjectId = AlgObjectId;
      mActieDbpNivo = niveau;
      // This trace uses whatever level TraceLevelFysDb had before the next line sets it to Debug.
      DhDbLog.LogTrace("OPDRVERWIJDERALGOBJCLUSREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-AOCR,id=" + AlgObjectClusterId.ToString() + "|" + AlgObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// Interface IDhDbOpdracht
    /// </summary>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVERWIJDERALGOBJCLUSREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERALGOBJCLUSREL_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      // ---- verifieer AlgObjectClusterRelatie als herhalings-opdracht ----
      AldeRenAlgObjectClusterRelatieRec rec = MemDbpManager.AlgObjectClusterRelatieSet.VerifieerVerwijderDoorUser(AlgObjectClusterId, AlgObjectId);

      // Velden[0] gets the cluster id and Velden[1] the object id, which is the same pairing the
      // insert commands use.
      DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[2];
      DhDbVeld idveld0 = tabel.Velden[0];
      DhDbVeld idveld1 = tabel.Velden[1];

      List<DhDbVeld> ids = new List<DhDbVeld>();
      ids.Add(idveld0);
      ids.Add(idveld1);

      // The WHERE clause joins field = parameter pairs with AND, so the ids go in as parameters
      // and are not put into the text.
      String sqlstring = "DELETE FROM " + tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(ids, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";
      DbCommand dbc = null;
      try
      {
        // The conversion runs inside the try, so a conversion failure is also wrapped in the
        // DhDbException below.
        Object keyid0 = DhDbDataManager.GuidToObject(AlgObjectClusterId, false, "VERW-AOCR-AocId");
        Object keyid1 = DhDbDataManager.GuidToObject(AlgObjectId, false, "VERW-AOCR-AoId");
        dbc = db.CreateDbCommand();
        dbc.CommandText = sqlstring;
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld0, keyid0);
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld1, keyid1);
        BewerkDatabaseMetSql(db, MemDbpManager.DBPartitie, dbc, 1);
      }
      catch (Exception E)
      {
        throw new DhDbException("OPDRVERWIJDERALGOBJCLUSREL_BEWERKDB_FAAL", DhDbLogSeverity.Standard, "Uitvoering opdracht verwijder-algobjectclusterrelatie faalt", E);
      }
      finally
      {
        // Runs on success and on failure. dbc is still null if CreateDbCommand failed.
        AldeRenOpdracht.DisposeCommand(dbc);
      }

      // ---- voer logische relatie-effecten en administratie ontkoppeling door ----
      if (rec != null)
        MemDbpManager.AlgObjectClusterRelatieSet.VerwijderDoorUser(rec);

      // Also runs when the check returned null and no record was removed from memory.
      UpdateCurDbNivo(DhDbFunctie.Verwijder);
    }
  }
}
