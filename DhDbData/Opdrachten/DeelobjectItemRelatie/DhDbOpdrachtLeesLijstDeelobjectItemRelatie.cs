/*
 * Reads all DeelobjectItemRelatie rows matching up to three GUID filters and collects them without
 * duplicates. MaakQuery builds a SELECT whose WHERE clause gets a condition only for filters that
 * are not the wildcard GUID. BewerkDatabase adds parameters under the same conditions, runs the
 * query, and merges each row into DHash keyed by DhDbHashKeyDeelobjectItemRelatie. Because DHash
 * lives on the instance, repeated BewerkDatabase calls accumulate into one set. Beeindig must run
 * afterwards to copy the collected values into InfoLijst, which stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.DeelobjectItemRelatie
{
  /// <summary>
  /// Opdracht ter uitvoering in de database om tabel DbDeelobjectItemRelatie te bewerken.
  /// </summary>
  internal class DhDbOpdrachtLeesLijstDeelobjectItemRelatie : AldeRenOpdrachtLeesLijst
  {
    #region Properties
    /// <summary>
    /// A filter equal to DhDbDataManager.WildCardGuid is left out of the query; bronBouwobjectId
    /// also accepts NietLeegGuid and Guid.Empty, which become null tests.
    /// </summary>
    private Guid bouwobjectId;
    private Guid deelobjectItemId;
    private Guid bronBouwobjectId;
    /// <summary>
    /// The result for callers, filled only by Beeindig from DHash.
    /// </summary>
    internal List<DhDbInfoDeelobjectItemRelatie> InfoLijst;
    /// <summary>
    /// Deduplicates rows across every query this instance runs; a later row with an equal key
    /// updates the existing entry instead of adding one.
    /// </summary>
    private Dictionary<DhDbHashKeyDeelobjectItemRelatie, DhDbInfoDeelobjectItemRelatie> DHash = new Dictionary<DhDbHashKeyDeelobjectItemRelatie, DhDbInfoDeelobjectItemRelatie>();
    #endregion Properties

    //-----------------------------------
    // Ondersteuning DhDbOpdracht methoden
    //-----------------------------------
    internal DhDbOpdrachtLeesLijstDeelobjectItemRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid bronBouwobjectId, byte niveau)
    {
      this.bouwobjectId = bouwobjectId;
      this.deelobjectItemId = deelobjectItemId;
      this.bronBouwobjectId = bronBouwobjectId;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRLEESLIJSTDEELOBJITEMREL_CTOR_ALGEMEEN",
                       AldeRenOpdrachtLeesLijst.TraceLevelFysDb, "Maak DB-opdracht:LELY-DOIR,id=" + bouwobjectId.ToString() + "|" + deelobjectItemId.ToString());
      // Later constructions log at Opdracht unless other code changes this shared static level.
      AldeRenOpdrachtLeesLijst.TraceLevelFysDb = DhDbLogSeverity.Opdracht;
    }

    internal override void Beeindig()
    {
      // Capacity equals the number of collected entries, and each call rebuilds the list from
      // scratch.
      InfoLijst = new List<DhDbInfoDeelobjectItemRelatie>(DHash.Count);
      foreach (var kvp in DHash)
      {
        DhDbInfoDeelobjectItemRelatie al = kvp.Value;
        InfoLijst.Add(al);
      }
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTDEELOBJITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbDataModel DataModel = DhDbDataManager.DataModel();
      DhDbTabel Tabel = DataModel.Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];

      DhDbVeld VeldBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
      DhDbVeld VeldDeelobjectItemId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
      DhDbVeld VeldBronBouwobjectId = Tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronBouwobjectId];

      string sqlString = MaakQuery();

      DbCommand command = null;

      try
      {
        command = db.CreateDbCommand();
        command.CommandText = sqlString;
        
        // These parameter conditions must match those in MaakQuery exactly, otherwise the SQL
        // placeholders and the bound parameters disagree.
        if (bouwobjectId != DhDbDataManager.WildCardGuid)
        {
          object vWaarde = DhDbDataManager.GuidToObject(bouwobjectId, false, "LELY-DOIR-BoId");
          DhDbSqlBouwer.ParameterToevoegen(command, VeldBouwobjectId, vWaarde);
        }
        
        if (deelobjectItemId != DhDbDataManager.WildCardGuid)
        {
          object vWaarde = DhDbDataManager.GuidToObject(deelobjectItemId, false, "LELY-DOIR-ItemId");
          DhDbSqlBouwer.ParameterToevoegen(command, VeldDeelobjectItemId, vWaarde);
        }

        // NietLeegGuid and Guid.Empty become IS NOT NULL and IS NULL tests in the SQL and need no
        // parameter; only a concrete GUID is bound, converted with true as second argument unlike
        // the two key values.
        if ((bronBouwobjectId != DhDbDataManager.WildCardGuid) &&
            (bronBouwobjectId != DhDbDataManager.NietLeegGuid) &&
            (bronBouwobjectId != Guid.Empty))
        {
          object vWaarde = DhDbDataManager.GuidToObject(bronBouwobjectId, true, "LELY-DOIR-BronBoId");
          DhDbSqlBouwer.ParameterToevoegen(command, VeldBronBouwobjectId, vWaarde);
        }
        
        List<object[]> ResultSet = BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command, (byte)DhDbTabelDeelobjectItemRelatie.Laatste, -1, -1);

        for (int cnt = 0; cnt < ResultSet.Count; cnt++)
        {
          var info = DhDbOpdrachtLeesDeelobjectItemRelatie.VeldenArrayNaarInfoObject(ResultSet[cnt]);
          DhDbHashKeyDeelobjectItemRelatie hk = new DhDbHashKeyDeelobjectItemRelatie(info);
          DhDbInfoDeelobjectItemRelatie res;
          // TryGetValue leaves res null when the key is absent, which selects the add branch.
          DHash.TryGetValue(hk, out res);
          if (res == null)
          {
            DHash.Add(hk, info);
          }
          else
          {
            info = res;
          }
          // New and already known entries both get their location info updated, each time with
          // force set to true.
          info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
        }
      }
      catch (Exception e)
      {
        throw new DhDbException("OPDRLEESLIJSTDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.THROW, "Uitvoering opdracht leeslijst-deelobjectitemrelatie faalt", e);
      }
      finally
      {
        // The command is created per call and not cached, so it is disposed whether the query
        // succeeded or not.
        DisposeCommand(command);
      }
      // Skipped when the query throws, because the catch rethrows as DhDbException.
      UpdateCurDbNivo(DhDbFunctie.LeesLijst);
    }

    private string MaakQuery()
    {
      DhDbDataModel dm = DhDbDataManager.DataModel();
      DhDbTabel t = dm.Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];
      DhDbVeld bouwobjectIdVeld = t.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
      DhDbVeld deelobjectItemIdVeld = t.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
      DhDbVeld bronBouwobjectIdVeld = t.Velden[(int)DhDbTabelDeelobjectItemRelatie.BronBouwobjectId];

      StringBuilder sbSql = new StringBuilder("SELECT * FROM " + t.Naam);
      StringBuilder sbWhere = new StringBuilder();
      
      if (bouwobjectId != DhDbDataManager.WildCardGuid)
      {
        sbWhere.Append(bouwobjectIdVeld.Naam + "=@" + bouwobjectIdVeld.Naam);
      }
      if (deelobjectItemId != DhDbDataManager.WildCardGuid)
      {
        if (sbWhere.Length != 0) sbWhere.Append(" AND ");
        sbWhere.Append(deelobjectItemIdVeld.Naam + "=@" + deelobjectItemIdVeld.Naam);
      }
      if (bronBouwobjectId != DhDbDataManager.WildCardGuid)
      {
        if (sbWhere.Length != 0) sbWhere.Append(" AND ");
        sbWhere.Append(bronBouwobjectIdVeld.Naam);
        // Example: bouwobjectId set, deelobjectItemId on the wildcard and bronBouwobjectId equal
        // to Guid.Empty give SELECT * FROM <table> WHERE <BouwobjectId>=@<BouwobjectId> AND
        // <BronBouwobjectId> is null;
        if (bronBouwobjectId == DhDbDataManager.NietLeegGuid)
          sbWhere.Append(" is not null");
        else if (bronBouwobjectId == Guid.Empty)
          sbWhere.Append(" is null");
        else
          sbWhere.Append("=@" + bronBouwobjectIdVeld.Naam);
      }
      // With all three filters on the wildcard the statement has no WHERE clause and returns the
      // whole table.
      if (sbWhere.Length != 0)
      {
        sbSql.Append(" WHERE " + sbWhere.ToString());
      }
      sbSql.Append(";");
      return sbSql.ToString();
    }
  }
}
