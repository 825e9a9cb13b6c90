/*
 * Changes one existing row of the DeelobjectItemRelatie table. BewerkDatabase builds an UPDATE
 * that sets the source object id and the shared column derived from it, and picks the row by
 * object id and item id. It turns the record's values into command parameters and runs the command
 * through the base update helper on the memory manager's partition. Any failure comes back as a
 * DhDbException, the command is disposed in every case, and the current level is updated only
 * after the update succeeds.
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
  internal class DhDbOpdrachtWijzigDeelobjectItemRelatie : AldeRenOpdrachtWijzig
  {
    #region Properties
    /// <summary>
    /// Supplies both the WHERE keys and the new values; the constructor reads its ids for the
    /// trace, so a null record fails there.
    /// </summary>
    private DhDbDeelobjectItemRelatie Record { get; set; }
    #endregion Properties

    #region Supported interface methods
    //-----------------------------------
    // Ondersteuning DhDbOpdracht methoden
    //-----------------------------------
    internal DhDbOpdrachtWijzigDeelobjectItemRelatie(DhDbDeelobjectItemRelatie record, byte niveau)
    {
      Record = record;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRWIJZIGDEELOBJITEMREL_CTOR_ALGEMEEN", AldeRenOpdrachtWijzig.TraceLevelFysDb,
                       "Maak DB-opdracht:WYZ-DOIR,id=" + record.BouwobjectId.ToString() + "|" + record.DeelobjectItemId.ToString());
      // Set after logging, so the new trace level only affects opdrachten of this kind that are
      // created later.
      AldeRenOpdrachtWijzig.TraceLevelFysDb = DhDbLogSeverity.DatabaseExecute;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRWIJZIGDEELOBJITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");
      //-------------------------------------------------------------
      // Maak de query string
      //-------------------------------------------------------------
      DhDbDataModel DataModel = DhDbDataManager.DataModel();
      DhDbTabel Tabel = DataModel.Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];

      // The two key columns, used only in the WHERE clause to pick the row.
      DhDbVeld VeldBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
      DhDbVeld VeldDeelobjectItemId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
      DhDbVeld VeldBronBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronBouwobjectId];
      DhDbVeld VeldSharedBronBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronDeelobjectItemId];

      // Only the source id and the shared column are changed; the key columns stay fixed and are
      // used only in the WHERE clause.
      System.Collections.Generic.List<DhDbVeld> Lijst = new System.Collections.Generic.List<DhDbVeld>();
      Lijst.Add(VeldBronBouwobjectId);
      Lijst.Add(VeldSharedBronBouwobjectId);
      // The SET part is built from the list, while the WHERE part is written out by hand with
      // placeholders named after the key fields.
      string SqlString =
        "UPDATE " + Tabel.Naam +
        " SET " + DhDbSqlBouwer.MaakVeldenOpsomming(Lijst, VeldenOpsomming.KommaGescheidenWaardeIsParameter) +
        " WHERE " + VeldBouwobjectId.Naam + "=@" + VeldBouwobjectId.Naam +
          " AND " + VeldDeelobjectItemId.Naam + "=@" + VeldDeelobjectItemId.Naam + ";";

      //-------------------------------------------------------------
      // Voer de opdracht uit
      //-------------------------------------------------------------
      DbCommand command = null;
      try
      {
        // True lets the source id be stored as nullable; the two key ids below are converted with
        // false.
        object VWaardeBronBouwobjectId = DhDbDataManager.GuidToObject(Record.BronBouwobjectId, true, "WIJZ-DOIR-BronBoId");
        // Derived again from the new source id so that the shared column stays consistent with
        // BronBouwobjectId.
        object VWaardeSharedBouwobjectId = DhDbDataManager.SharedGuidToObject(Record.BronBouwobjectId, Record.DeelobjectItemId, true);
        // All values are converted before the command is created, so a failed conversion leaves
        // command null for the finally block.
        object VWaardeBouwobjectId = DhDbDataManager.GuidToObject(Record.BouwobjectId, false, "WIJZ-DOIR-BoId");
        object VWaardeDeelobjectItemId = DhDbDataManager.GuidToObject(Record.DeelobjectItemId, false, "WIJZ-DOIR-ItemId");

        command = db.CreateDbCommand();
        command.CommandText = SqlString;
        // Parameters follow the order of their placeholders in the text: SET columns first, then
        // the WHERE keys.
        DhDbSqlBouwer.ParameterToevoegen(command, VeldBronBouwobjectId, VWaardeBronBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldSharedBronBouwobjectId, VWaardeSharedBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldBouwobjectId, VWaardeBouwobjectId);
        DhDbSqlBouwer.ParameterToevoegen(command, VeldDeelobjectItemId, VWaardeDeelobjectItemId);
        // A failure here or in the conversions above is rethrown as a DhDbException with the
        // original as inner exception, which also skips the level update.
        AldeRenOpdrachtWijzig.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command);
      }
      catch (Exception e)
      {
        throw new DhDbException("OPDRWIJZIGDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.THROW, "Uitvoering opdracht wijzig-deelobjectitemrelatie faalt", e);
      }
      finally
      {
        // Runs on success and on failure, even when command is still null.
        DisposeCommand(command);
      }
      // Passes DhDbFunctie.VoegToe as it stands.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
    #endregion // Supported interface methods
  }
}
