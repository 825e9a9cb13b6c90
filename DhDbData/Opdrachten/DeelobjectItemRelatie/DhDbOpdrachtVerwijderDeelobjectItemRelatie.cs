/*
 * Deletes the DeelobjectItemRelatie row identified by bouwobjectId and deelobjectItemId. The
 * constructor stores both ids and the action level. BewerkDatabase builds a DELETE whose WHERE
 * clause combines both columns with AND as parameters, binds the two values, runs it against the
 * memory manager's partition and, only on success, updates the current level.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.DeelobjectItemRelatie
{
  /// <summary>
  /// Opdracht ter uitvoering in de database om een rij te verwijderen in de tabel
  /// DbDeelobjectItemRelaties.
  /// </summary>
  internal class DhDbOpdrachtVerwijderDeelobjectItemRelatie : AldeRenOpdrachtVerwijder
  {
    private Guid bouwobjectId;
    private Guid deelobjectItemId;

    //-----------------------------------
    // Ondersteuning DhDbOpdracht methoden
    //-----------------------------------
    internal DhDbOpdrachtVerwijderDeelobjectItemRelatie(Guid bouwobjectId, Guid deelobjectItemId, byte niveau)
    {
      // Unlike the list read there is no wildcard handling; both ids are always bound as concrete
      // values.
      this.bouwobjectId = bouwobjectId;
      this.deelobjectItemId = deelobjectItemId;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRVERWIJDERDEELOBJITEMREL_CTOR_ALGEMEEN", AldeRenOpdrachtVerwijder.TraceLevelFysDb,
                       "Maak DB-opdracht:VERW-DOIR,id=" + bouwobjectId.ToString() + "|" + deelobjectItemId.ToString());
      // The trace call above used the previous shared level; later constructions log at
      // DatabaseExecute unless other code changes this static field.
      AldeRenOpdrachtVerwijder.TraceLevelFysDb = DhDbLogSeverity.DatabaseExecute;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVERWIJDERDEELOBJITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbDataModel dataModel = DhDbDataManager.DataModel();
      DhDbTabel DbDeelobjectItemRelatie = dataModel.Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];
      DhDbVeld VeldBouwobjectId = DbDeelobjectItemRelatie.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
      DhDbVeld VeldDeelobjectId = DbDeelobjectItemRelatie.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
      // This list fixes the order of the placeholders in the WHERE clause, and the parameters
      // below are added in the same order.
      System.Collections.Generic.List<DhDbVeld> Lijst = new System.Collections.Generic.List<DhDbVeld>();
      Lijst.Add(VeldBouwobjectId);
      Lijst.Add(VeldDeelobjectId);
      string SqlString =
        "DELETE FROM " + DbDeelobjectItemRelatie.Naam +
        " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(Lijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

      DbCommand command = null;
      try
      {
        object VWaardeBouwobjectId = DhDbDataManager.GuidToObject(bouwobjectId, false, "VERW-DOIR-BoId");
        object VWaardeDeelobjectItemId = DhDbDataManager.GuidToObject(deelobjectItemId, false, "VERW-DOIR-ItemId");

        command = db.CreateDbCommand();
        command.CommandText = SqlString;
        DhDbSqlBouwer.ParameterToevoegen(command, VeldBouwobjectId, VWaardeBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldDeelobjectId, VWaardeDeelobjectItemId);

        // The cast requires the concrete DhDbMemDbpManager, whose DBPartitie selects where the
        // delete runs.
        AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command, 1);
      }
      catch (Exception e)
      {
        throw new DhDbException("OPDRVERWIJDERDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.THROW, "Uitvoering opdracht verwijder-deelobjectitemrelatie faalt", e);
      }
      finally
      {
        // The command is created per call and never cached, so it is disposed whether or not the
        // delete succeeded.
        DisposeCommand(command);
      }
      // Skipped when the delete throws, because the catch rethrows as DhDbException.
      UpdateCurDbNivo(DhDbFunctie.Verwijder);
    }
  }
}
