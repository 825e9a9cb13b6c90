/*
 * Adds one cluster-object relation. It checks the record against the in-memory set, inserts it
 * into the data model's third table with a parameterised INSERT, and only after the insert
 * succeeds adds it to the set and updates the current level. A failure in the SQL step is wrapped
 * in a DhDbException and leaves memory unchanged. The record given to the constructor is held by
 * reference and read again when BewerkDatabase runs.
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
  /// Opdracht tot het van de harde schijf schrijven van de gegenereerde AlgObjectClusterRelatie-tabellen
  /// </summary>
  internal class DhDbOpdrachtVoegToeAlgObjectClusterRelatie : AldeRenOpdrachtVoegToe
  {
    /// <summary>
    /// Supplies both key values for the SQL and the object that is later added to the in-memory
    /// set.
    /// </summary>
    private AldeRenAlgObjectClusterRelatie record;

    /// <summary>
    /// Dit object maakt een opdracht om aan de haarde schijf de gegeven record toe te voegen.
    /// </summary>
    /// <param name="niveau">Geef het betrokkenheidsniveau van de opdracht</param>
    internal DhDbOpdrachtVoegToeAlgObjectClusterRelatie(AldeRenAlgObjectClusterRelatie o, Byte niveau)
    {
      record = o;
      mActieDbpNivo = niveau;
      // This trace uses the level set before construction. The next line switches later traces to
      // Debug.
      DhDbLog.LogTrace("OPDRVOEGTOEALGOBJCLUSREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VOTO-AOCR,id=" + o.AlgObjectClusterId.ToString() + "|" + o.AlgObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// Interface IDhDbOpdracht
    /// </summary>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVOEGTOEALGOBJCLUSREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEALGOBJCLUSREL_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      // ---- verifieer AlgObjectClusterRelatie als herhalings-opdracht ----
      MemDbpManager.AlgObjectClusterRelatieSet.VerifieerVoegToeDoorUser(record);

      // The field order must match the parameter order below: cluster id first, then object id,
      // the same as in the delete and bulk-insert commands.
      DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[2];
      DhDbVeld idveld0 = tabel.Velden[0];
      DhDbVeld idveld1 = tabel.Velden[1];

      List<DhDbVeld> velden = new List<DhDbVeld>();
      velden.Add(idveld0);
      velden.Add(idveld1);

      // Columns and placeholders are built from one list, so each value lands in its own column.
      String sqlstring = "INSERT INTO [" + tabel.Naam + "] (" +
                      DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheiden) +
                      ") VALUES (" +
                      DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheidenParameter) +
                      ")";

      DbCommand dbc = null;
      try
      {
        // Both conversions run inside the try, so their failures are also wrapped as a
        // DhDbException.
        Object keyid0 = DhDbDataManager.GuidToObject(record.AlgObjectClusterId, false, "VOTO-AOCR-AocId");
        Object keyid1 = DhDbDataManager.GuidToObject(record.AlgObjectId, false, "VOTO-AOCR-AoId");
        dbc = db.CreateDbCommand();
        dbc.CommandText = sqlstring;
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld0, keyid0);
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld1, keyid1);
        // Casts the same manager again, and unlike the delete command passes no extra count
        // argument.
        BewerkDatabaseMetSql(db, (IMemDbpManager as DhDbMemDbpManager).DBPartitie, dbc);
      }
      catch (Exception E)
      {
        throw new DhDbException("OPDRVOEGTOEALGOBJCLUSREL_BEWERKDB_FAAL", DhDbLogSeverity.Standard, "Uitvoering opdracht voegtoe-algobjectclusterrelatie faalt", E);
      }
      finally
      {
        // ALTIJD dbc disposen is OP
        AldeRenOpdracht.DisposeCommand(dbc);
      }

      // Runs only after the database insert succeeded, so memory never holds a record the database
      // rejected.
      MemDbpManager.AlgObjectClusterRelatieSet.VoegToeDoorUser(record);
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
