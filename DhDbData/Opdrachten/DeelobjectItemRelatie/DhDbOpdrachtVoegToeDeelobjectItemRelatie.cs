/*
 * Inserts one DeelobjectItemRelatie row built from a DhDbDeelobjectItemRelatie record. The
 * constructor keeps the record and the action level. BewerkDatabase builds an INSERT whose column
 * list and value placeholders come from the same four-field list, converts the record's GUIDs to
 * parameter values and executes the command on the memory manager's partition. It then disposes
 * the command and, only when nothing threw, updates the current level.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.DeelobjectItemRelatie
{
  /// <summary>
  /// Opdracht ter uitvoering in de database om tabel DbDeelobjectItemRelatie te bewerken.
  /// </summary>
  internal class DhDbOpdrachtVoegToeDeelobjectItemRelatie : AldeRenOpdrachtVoegToe
  {
    #region Properties
    /// <summary>
    /// Set once by the constructor, which reads its ids for the trace, so a null record already
    /// fails at construction.
    /// </summary>
    private DhDbDeelobjectItemRelatie Record { get; set; }
    #endregion Properties

    #region Supported interface methods
    //-----------------------------------
    // Ondersteuning DhDbOpdracht methoden
    //-----------------------------------
    internal DhDbOpdrachtVoegToeDeelobjectItemRelatie(DhDbDeelobjectItemRelatie record, byte niveau)
    {
      Record = record;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRVOEGTOEDEELOBJITEMREL_CTOR_ALGEMEEN", AldeRenOpdrachtVoegToe.TraceLevelFysDb,
                       "Maak DB-opdracht:VOTO-DOIR,id=" + record.BouwobjectId.ToString() + "|" + record.DeelobjectItemId.ToString());
      // The trace call above used the previous shared level; later constructions log at
      // DatabaseExecute unless other code changes this static field.
      AldeRenOpdrachtVoegToe.TraceLevelFysDb = DhDbLogSeverity.DatabaseExecute;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVOEGTOEDEELOBJITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");

      //-------------------------------------------------------------
      // Maak de query string
      //-------------------------------------------------------------
      DhDbDataModel DataModel = DhDbDataManager.DataModel();
      DhDbTabel Tabel = DataModel.Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];

      DhDbVeld VeldBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
      DhDbVeld VeldDeelobjectItemId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
      DhDbVeld VeldBronBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronBouwobjectId];
      // The fourth column is BronDeelobjectItemId; its value is derived below from two record
      // fields rather than read from one.
      DhDbVeld VeldSharedBronBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronDeelobjectItemId];

      // Order matters: the column names and the placeholders are both generated from this list, so
      // the n-th column receives the n-th placeholder.
      System.Collections.Generic.List<DhDbVeld> Lijst = new System.Collections.Generic.List<DhDbVeld>();
      Lijst.Add(VeldBouwobjectId);
      Lijst.Add(VeldDeelobjectItemId);
      Lijst.Add(VeldBronBouwobjectId);
      Lijst.Add(VeldSharedBronBouwobjectId);
      string SqlString =
        "INSERT INTO " + Tabel.Naam +
        " (" + DhDbSqlBouwer.MaakVeldenOpsomming(Lijst, VeldenOpsomming.KommaGescheiden) + ")" +
        " VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(Lijst, VeldenOpsomming.KommaGescheidenParameter) + ")";

      //-------------------------------------------------------------
      // Voer de opdracht uit
      //-------------------------------------------------------------
      DbCommand command = null;
      try
      {
        object VWaardeBouwobjectId = DhDbDataManager.GuidToObject(Record.BouwobjectId, false, "VOTO-DOIR-BoId");
        object VWaardeDeelobjectItemId = DhDbDataManager.GuidToObject(Record.DeelobjectItemId, false, "VOTO-DOIR-ItemId");
        // The bron id is converted with true as second argument, unlike the two key ids.
        object VWaardeBronBouwobjectId = DhDbDataManager.GuidToObject(Record.BronBouwobjectId, true, "VOTO-DOIR-BronBoId");
        // The value for BronDeelobjectItemId comes from SharedGuidToObject, combining
        // BronBouwobjectId with DeelobjectItemId.
        object VWaardeSharedBouwobjectId = DhDbDataManager.SharedGuidToObject(Record.BronBouwobjectId, Record.DeelobjectItemId, true);

        command = db.CreateDbCommand();
        command.CommandText = SqlString;
        // Parameters are added in the same order as Lijst so that they line up with the
        // placeholders.
        DhDbSqlBouwer.ParameterToevoegen(command, VeldBouwobjectId, VWaardeBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldDeelobjectItemId, VWaardeDeelobjectItemId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldBronBouwobjectId, VWaardeBronBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldSharedBronBouwobjectId, VWaardeSharedBouwobjectId);

        AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command);
      }
      catch (Exception e)
      {
        throw new DhDbException("OPDRVOEGTOEDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.THROW, "Uitvoering opdracht voegtoe-deelobjectitemrelatie faalt", e);
      }
      finally
      {
        // Disposed after success or failure, because this command is never cached.
        DisposeCommand(command);
      }
      // Skipped when the insert throws, because the catch rethrows as DhDbException.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
    #endregion // Supported interface methods
  }
}
