/*
 * Deletes groups of AlgObject rows and the rows that point at them from a database, and counts the
 * rows that still refer to such objects. MaakAoIdVerzamelingList turns a list of GUIDs into chunks
 * of quoted, comma-separated literals whose length is kept under a given maximum. Each chunk is
 * pasted into the IN clause of SQL statements, all run through one shared DbCommand whose
 * CommandText is overwritten for each statement. The check methods read the referring rows and
 * look each one up in the in-memory sets of the DhDbMemDbpManager to write a readable error,
 * returning the number found. Tables and columns are picked by fixed positions in
 * DataModelTabellen and in each table's Velden, so those positions must match the data model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.HealthChecks
{
  /// <summary>
  /// Stateless helper: every method works only on its arguments, and the caller supplies the
  /// database, the command and the data model.
  /// </summary>
  internal static class DhDbLibVerwijderAOsUitFdb
  {
    /// <summary>
    /// Runs the single-chunk delete once per chunk, in list order. Each chunk is a separate round
    /// of deletes, so rows from earlier chunks are already gone when a later chunk runs.
    /// </summary>
    static internal void VerwijderAlgObjectenUitFdb(List<string> AoIdVerzamelingList, List<DhDbTabel> DataModelTabellen, DhDbKluisDatabase DB,
                                                    DbCommand Command)
    {
      for (int iVE = 0; iVE < AoIdVerzamelingList.Count; iVE++)
      {
        // Chunk numbers in the trace are 1-based, e.g. "chunk 2 van 5" for the second of five.
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDBL_CHUNK", DhDbLogSeverity.Detail,
                            "Verwijderen AlgObjecten: chunk " + (iVE + 1).ToString() + " van " + AoIdVerzamelingList.Count.ToString());

        VerwijderAlgObjectenUitFdb(AoIdVerzamelingList[iVE], DataModelTabellen, DB, Command);
      } // for each verzameling
    }

    /// <summary>
    /// AoCriteriumTekst must already be a list of quoted GUID literals as built by
    /// MaakAoIdVerzamelingList; it is placed in the SQL text unchanged. The AlgObject table is done
    /// last, after every other table filtered on the same ids, so rows in those tables that hold
    /// these ids are removed before the AlgObject rows themselves.
    /// </summary>
    static internal void VerwijderAlgObjectenUitFdb(string AoCriteriumTekst, List<DhDbTabel> DataModelTabellen, DhDbKluisDatabase DB, DbCommand Command)
    {

      // ItemMapping-hoofdrecords
      DhDbTabel MapHfdTabel = DataModelTabellen[10];
      // Table 10 is filtered twice, first on column 0 here and then on column 2, so a row goes if
      // either column holds one of the ids.
      DhDbVeld  MapHfdVeldNr = MapHfdTabel.Velden[0];
      Command.CommandText = "delete from " + MapHfdTabel.Naam + " where " + MapHfdVeldNr.Naam + " in (" + AoCriteriumTekst + ");";
      // QueryNietLees returns the number of affected rows; the trace is written only when at least
      // one row was deleted, so a zero count leaves no log entry.
      int AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELIMAPHFD", DhDbLogSeverity.Detail,
                            "ItemMapping-hoofdrecords verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // ItemMapping-maprecords
      DhDbTabel MapMapTabel = DataModelTabellen[10];
      // Same table as above, now matched on column 2; rows already removed by the column-0 delete
      // are no longer counted here.
      DhDbVeld MapMapVeldMapping = MapMapTabel.Velden[2];
      Command.CommandText = "delete from " + MapMapTabel.Naam + " where " + MapMapVeldMapping.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELIMAPMAP", DhDbLogSeverity.Detail,
                            "ItemMapping-maprecords verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // ObjectMapping-hoofdrecords
      DhDbTabel ObjMapHfdTabel = DataModelTabellen[13];
      // Table 13 gets the same two-pass treatment as table 10: column 0 here, column 2 below.
      DhDbVeld ObjMapHfdVeldNr = ObjMapHfdTabel.Velden[0];
      Command.CommandText = "delete from " + ObjMapHfdTabel.Naam + " where " + ObjMapHfdVeldNr.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELOMAPHFD", DhDbLogSeverity.Detail,
                            "ObjectMapping-hoofdrecords verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // ObjectMapping-maprecords
      DhDbTabel ObjMapMapTabel = DataModelTabellen[13];
      // Second pass over table 13, on column 2.
      DhDbVeld ObjMapMapVeldMapping = ObjMapMapTabel.Velden[2];
      Command.CommandText = "delete from " + ObjMapMapTabel.Naam + " where " + ObjMapMapVeldMapping.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELOMAPMAP", DhDbLogSeverity.Detail,
                            "ObjectMapping-maprecords verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // Eigenschap-records
      DhDbTabel EigTabel = DataModelTabellen[6];
      // Property rows are matched on their first column.
      DhDbVeld EigVeldAlgObject = EigTabel.Velden[0];
      Command.CommandText = "delete from " + EigTabel.Naam + " where " + EigVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELEIG", DhDbLogSeverity.Detail,
                            "Eigenschap-records verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // DeelobjectRelatie-BO-records
      DhDbTabel DorBoTabel = DataModelTabellen[5];
      // Rows of table 5 are removed when column 0 holds one of the ids; rows whose column 2 holds
      // one of them are the ones the check method reports instead.
      DhDbVeld DorBoVeldBouwobject = DorBoTabel.Velden[0];
      Command.CommandText = "delete from " + DorBoTabel.Naam + " where " + DorBoVeldBouwobject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELDORBO", DhDbLogSeverity.Detail,
                            "DeelobjectRelatie-BO-records verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // OpbouwRelatie-bovenrecords
      DhDbTabel OrTabel = DataModelTabellen[15];
      // Table 15 is matched on column 0, while the check method looks at its column 2.
      DhDbVeld OrVeldAlgObject = OrTabel.Velden[0];
      Command.CommandText = "delete from " + OrTabel.Naam + " where " + OrVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELORBOV", DhDbLogSeverity.Detail,
                            "OpbouwRelatie-bovenrecords verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // OrBijItem-bovenrecords
      DhDbTabel OirTabel = DataModelTabellen[14];
      DhDbVeld OirVeldAlgObject = OirTabel.Velden[0];
      Command.CommandText = "delete from " + OirTabel.Naam + " where " + OirVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELOIR", DhDbLogSeverity.Detail,
                            "OpbouwItemRelatie-records verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // AlgObjectClusterRelatie-records
      DhDbTabel AocrTabel = DataModelTabellen[2];
      // Unlike the other tables, table 2 is matched on column 1, not column 0.
      DhDbVeld AocrVeldAlgObject = AocrTabel.Velden[1];
      Command.CommandText = "delete from " + AocrTabel.Naam + " where " + AocrVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELAOCR", DhDbLogSeverity.Detail,
                            "AlgObjectClusterRelatie-records verwijderd: "
                            + AantalRecordsVerwijderd.ToString());
      } // if

      // NlsfbIcode-records
      DhDbTabel NnTabel = DataModelTabellen[12];
      DhDbVeld NnVeldAlgObject = NnTabel.Velden[0];
      Command.CommandText = "delete from " + NnTabel.Naam + " where " + NnVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELNLSFBICOD", DhDbLogSeverity.Detail,
                            "NlsfbIcode-records verwijderd: " + AantalRecordsVerwijderd.ToString());
      } // if

      // AlgObject-records
      DhDbTabel AoTabel = DataModelTabellen[0];
      DhDbVeld AoVeldAlgObject = AoTabel.Velden[0];
      // The AlgObject rows themselves, deleted only after all dependent tables above.
      Command.CommandText = "delete from " + AoTabel.Naam + " where " + AoVeldAlgObject.Naam + " in (" + AoCriteriumTekst + ");";
      AantalRecordsVerwijderd = DB.QueryNietLees(Command);
      if (AantalRecordsVerwijderd != 0)
      {
        DhDbLog.LogTrace("VRWAOUFDB_VWAOUFDB_DELAO", DhDbLogSeverity.Detail,
                            "AlgObject-records verwijderd: "
                            + AantalRecordsVerwijderd.ToString());
      } // if
    }

    /// <summary>
    /// Adds up the error counts of every chunk. A total of zero means no referring rows were found
    /// in any chunk.
    /// </summary>
    static internal int CheckAlgObjectenZijnVerwijderbaarUitFdb(List<string> AoIdVerzamelingList, List<DhDbTabel> DataModelTabellen,
                                                                DhDbData.MemoryDb.DhDbMemDbpManager MemDbpManager,
                                                                DhDbKluisDatabase DB, DbCommand Command)
    {
    // Running sum over the chunks.
    int TotAantalForeignKeyFoutList = 0;

      for (int iVE = 0; iVE < AoIdVerzamelingList.Count; iVE++)
      {
        DhDbLog.LogTrace("VRWAOUFDB_CHAOZVUFDBL_CHUNK", DhDbLogSeverity.Detail,
                            "Check verwijderbaarheid AlgObjecten: chunk " + (iVE + 1).ToString() + " van " + AoIdVerzamelingList.Count.ToString());

        // Each chunk is checked independently; the counts are simply added, so a row that refers
        // to ids in two chunks is counted once per chunk.
        TotAantalForeignKeyFoutList += CheckAlgObjectenZijnVerwijderbaarUitFdb(AoIdVerzamelingList[iVE], DataModelTabellen,
                                                                               MemDbpManager, DB, Command);
      } // for each verzameling

      return TotAantalForeignKeyFoutList;
    }
    
    /// <summary>
    /// Runs five selects, each looking for rows outside the list that refer to an id in the list:
    /// table 5 and table 15 on column 2, and the AlgObject table on columns 11, 12 and 14. Every
    /// row returned counts as one error and is looked up in memory only to build the message. The
    /// method reads and logs but changes nothing.
    /// </summary>
    static internal int CheckAlgObjectenZijnVerwijderbaarUitFdb(string AoCriteriumTekst, List<DhDbTabel> DataModelTabellen,
                                                                DhDbData.MemoryDb.DhDbMemDbpManager MemDbpManager,
                                                                DhDbKluisDatabase DB, DbCommand Command)
    {
    // Incremented once per referring row, whatever the kind of reference.
    int ForeignKeyFoutAantal = 0;

      // DeelobjectRelatie-BO-records
      DhDbTabel DorBoTabel = DataModelTabellen[5];
      DhDbVeld DorBoVeldBouwobject = DorBoTabel.Velden[0];
      DhDbVeld DorBoVeldBijbehoerendObject = DorBoTabel.Velden[1];
      DhDbVeld DorBoVeldDeelobjectItemRelatie = DorBoTabel.Velden[2];

      // All three key columns are selected because the in-memory set is keyed on all three; the
      // filter is on column 2 only.
      Command.CommandText = "select " + DorBoVeldBouwobject.Naam + "," + DorBoVeldBijbehoerendObject.Naam + "," + DorBoVeldDeelobjectItemRelatie.Naam
                          + " from " + DorBoTabel.Naam
                          + " where " + DorBoVeldDeelobjectItemRelatie.Naam + " in (" + AoCriteriumTekst + ");";
      // The 3 matches the number of selected columns, so each object[] in the result holds three
      // values in select order.
      List<object[]> QryResult = DB.QueryLeesSet(Command, 3, -1, -1);
      if (QryResult.Count != 0)
      {
        for (int i = 0; i < QryResult.Count; i++)
        {
          ForeignKeyFoutAantal++;
          // The key columns are cast straight to Guid, so they must come back as GUID values.
          Guid DorVeldBouwobject = (Guid)QryResult[i][0];
          Guid DorVeldBijbehAo = (Guid)QryResult[i][1];
          Guid DorVeldDoirDb = (Guid)QryResult[i][2];
          // The key is built from the three columns in the order they were selected, which must
          // match the key record's constructor.
          DhDbDeelobjectRelatieKeyRec DorKey = new DhDbDeelobjectRelatieKeyRec(DorVeldBouwobject, DorVeldBijbehAo, DorVeldDoirDb);
          DhDbDeelobjectRelatieRec Dor;
          // The row is expected to be present in the in-memory set; the assert reports it when it
          // is not.
          MemDbpManager.DeelobjectRelatieSet.DHash.TryGetValue(DorKey, out Dor);
          DhDbLog.LogAssert(Dor != null, "VRWAOUFDB_CHAOZVUFDB_NOFNDDOR");
          // The referenced AlgObject is taken from the in-memory link rather than the database,
          // for its readable name and type.
          DhDbAlgObjectRec BijbehAo = (DhDbAlgObjectRec)Dor.QHoortBijDeelobject.QHead.Data;
          // The owner is cast through object to reach the DeelobjectItemRelatie record that holds
          // the building object and the item named in the message.
          DhDbDeelobjectItemRelatieRec Doir = (DhDbDeelobjectItemRelatieRec)(object)Dor.QDeelobjectItemRelatieOwnerRef.Owner;
          DhDbAlgObjectRec BouwobAo = Doir.HoortBijBouwobject;
          DhDbItemRec ItemAo = Doir.HoortBijItem;
          DhDbLog.LogError("VRWAOUFDB_CHAOZVUFDB_DORDOERR", DhDbLogSeverity.Report, BouwobAo.MaakAlgObjStrMetType() + " heeft in item "
                           + ItemAo.MaakItemStr() + " een deelobjectrelatie naar te verwijderen AlgObject " + BijbehAo.MaakAlgObjStrMetType());
        } // for each Dor
      } // if

      // OpbouwRelatie-bovenrecords
      DhDbTabel OrBjTabel = DataModelTabellen[15];
      DhDbVeld OrBjVeldAlgObject = OrBjTabel.Velden[0];
      DhDbVeld OrBjVeldBovenObject = OrBjTabel.Velden[1];
      DhDbVeld OrBjVeldOirDb = OrBjTabel.Velden[2];

      // As with table 5, all three key columns are selected for the in-memory lookup, and only
      // column 2 is filtered.
      Command.CommandText = "select " + OrBjVeldAlgObject.Naam + "," + OrBjVeldBovenObject.Naam + "," + OrBjVeldOirDb.Naam
                          + " from " + OrBjTabel.Naam
                          + " where " + OrBjVeldOirDb.Naam + " in (" + AoCriteriumTekst + ");";
      QryResult = DB.QueryLeesSet(Command, 3, -1, -1);
      if (QryResult.Count != 0)
      {
        for (int i = 0; i < QryResult.Count; i++)
        {
          ForeignKeyFoutAantal++;
          Guid OrVeldAlgObject = (Guid)QryResult[i][0];
          Guid OrVeldAoOnderObjectId = (Guid)QryResult[i][1];
          Guid OrVeldOirDb = (Guid)QryResult[i][2];
          // Key built from the three values in select order, as for table 5.
          AldeRenOpbouwRelatieKeyRec OrKey = new AldeRenOpbouwRelatieKeyRec(OrVeldAlgObject, OrVeldAoOnderObjectId, OrVeldOirDb);
          AldeRenOpbouwRelatieRec Or;
          MemDbpManager.OpbouwRelatieSet.DHash.TryGetValue(OrKey, out Or);
          DhDbLog.LogAssert(Or != null, "VRWAOUFDB_CHAOZVUFDB_NOFNDOR");
          DhDbAlgObjectRec OnderAo = (DhDbAlgObjectRec)Or.QHoortBijOnderBouwobject.QHead.Data;
          // The message is built from the OpbouwItemRelatie linked in memory, which gives the
          // upper object and the item.
          DhDbOpbouwItemRelatieRec Oir = (DhDbOpbouwItemRelatieRec)Or.QHoortBijOpbouwItemRelatie.QHead.Data;
          DhDbAlgObjectRec BovenAo = (DhDbAlgObjectRec)Oir.QHoortBijBovenObject.QHead.Data;
          DhDbItemRec ItemAo = (DhDbItemRec)Oir.QHoortBijItem.QHead.Data;
          DhDbLog.LogError("VRWAOUFDB_CHAOZVUFDB_ORONDBOERR", DhDbLogSeverity.Report, BovenAo.MaakAlgObjStrMetType() + " heeft in item "
                           + ItemAo.MaakItemStr() + " een OpbouwRelatie/VrijeRelatie naar te verwijderen AlgObject " + OnderAo.MaakAlgObjStrMetType());
        } // for each Or
      } // if

      // AlgObject-records
      DhDbTabel AoMoTabel = DataModelTabellen[0];
      DhDbVeld AoMoVeldAlgObject = AoMoTabel.Velden[0];
      // Column 11 of the AlgObject table is matched here; each row found has one of the listed
      // objects as its tree parent.
      DhDbVeld AoMoVeldBoomouder = AoMoTabel.Velden[11];

      Command.CommandText = "select " + AoMoVeldAlgObject.Naam + " from " + AoMoTabel.Naam
                          + " where " + AoMoVeldBoomouder.Naam + " in (" + AoCriteriumTekst + ");";
      // One selected column, so each result row holds only the referring object's id.
      QryResult = DB.QueryLeesSet(Command, 1, -1, -1);
      if (QryResult.Count != 0)
      {
        for (int i = 0; i < QryResult.Count; i++)
        {
          ForeignKeyFoutAantal++;
          Guid AoVeldAlgObject = (Guid)QryResult[i][0];
          DhDbAlgObjectRec AoAo;
          // Looked up by id in the in-memory AlgObject set; the asserts that follow expect both
          // the object and its tree-parent link to be present.
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(AoVeldAlgObject, out AoAo);
          DhDbLog.LogAssert(AoAo != null, "VRWAOUFDB_CHAOZVUFDB_NOFNDAO1");
          DhDbLog.LogAssert(AoAo.QHoortBijBoomouder != null, "VRWAOUFDB_CHAOZVUFDB_AONOBMOUD");
          DhDbAlgObjectRec BoomoudAo = (DhDbAlgObjectRec)AoAo.QHoortBijBoomouder.QHead.Data;
          DhDbLog.LogError("VRWAOUFDB_CHAOZVUFDB_AOBMOUDERR", DhDbLogSeverity.Report, AoAo.MaakAlgObjStrMetType() + " heeft als boomouder het te verwijderen AlgObject " + BoomoudAo.MaakAlgObjStrMetType());
        } // for each Ao
      } // if

      // AlgObject-records
      DhDbTabel AoDefBoTabel = DataModelTabellen[0];
      DhDbVeld AoDefBoVeldAlgObject = AoDefBoTabel.Velden[0];
      // Column 12 is matched here; each row found uses one of the listed objects as its definition
      // building object.
      DhDbVeld AoDefBoVeldDefBo = AoDefBoTabel.Velden[12];

      Command.CommandText = "select " + AoDefBoVeldAlgObject.Naam + " from " + AoDefBoTabel.Naam
                          + " where " + AoDefBoVeldDefBo.Naam + " in (" + AoCriteriumTekst + ");";

      QryResult = DB.QueryLeesSet(Command, 1, -1, -1);
      if (QryResult.Count != 0)
      {
        for (int i = 0; i < QryResult.Count; i++)
        {
          ForeignKeyFoutAantal++;
          Guid AoVeldAlgObject = (Guid)QryResult[i][0];
          DhDbAlgObjectRec AoAo;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(AoVeldAlgObject, out AoAo);
          DhDbLog.LogAssert(AoAo != null, "VRWAOUFDB_CHAOZVUFDB_NOFNDAO2");
          string DefBoStr;
          // The definition building object need not be linked in memory; without the link the
          // message shows the raw id instead of the readable name.
          if (AoAo.QHoortBijDefinitieBouwobject == null)
          {
            DefBoStr = AoAo.DefinitieBouwobjectId.ToString();
          }
          else
          {
            DefBoStr = ((DhDbAlgObjectRec)AoAo.QHoortBijDefinitieBouwobject.QHead.Data).MaakAlgObjStrMetType();
          }
          DhDbLog.LogError("VRWAOUFDB_CHAOZVUFDB_AODEFBOERR", DhDbLogSeverity.Report, AoAo.MaakAlgObjStrMetType() + " heeft als definitie-BO het te verwijderen AlgObject " + DefBoStr);
        } // for each Ao
      } // if

      // AlgObjecten als knijpobject voor andere objecten
      DhDbTabel AoKnpTabel = DataModelTabellen[0];
      DhDbVeld AoKnpVeldAlgObject = AoKnpTabel.Velden[0];
      // Column 14 is matched here; each row found has one of the listed objects as its pinch
      // object.
      DhDbVeld AoKnpVeldKnpObject = AoKnpTabel.Velden[14];

      Command.CommandText = "select " + AoKnpVeldAlgObject.Naam + " from " + AoKnpTabel.Naam
                          + " where " + AoKnpVeldKnpObject.Naam + " in (" + AoCriteriumTekst + ");";
      QryResult = DB.QueryLeesSet(Command, 1, -1, -1);
      if (QryResult.Count != 0)
      {
        for (int i = 0; i < QryResult.Count; i++)
        {
          ForeignKeyFoutAantal++;
          Guid AoVeldAlgObject = (Guid)QryResult[i][0];
          DhDbAlgObjectRec AoAo;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(AoVeldAlgObject, out AoAo);
          DhDbLog.LogAssert(AoAo != null, "VRWAOUFDB_CHAOZVUFDB_NOFNDAO3");
          // The pinch-object link is expected in memory, since the row was found through that
          // column.
          DhDbLog.LogAssert(AoAo.QHoortBijKnijpObject != null, "VRWAOUFDB_CHAOZVUFDB_AONOKNPOB");
          DhDbAlgObjectRec KnpobAo = (DhDbAlgObjectRec)AoAo.QHoortBijKnijpObject.QHead.Data;
          DhDbLog.LogError("VRWAOUFDB_CHAOZVUFDB_AOKNPOBERR", DhDbLogSeverity.Report, AoAo.MaakAlgObjStrMetType() + " heeft als knijpobject het te verwijderen AlgObject " + KnpobAo.MaakAlgObjStrMetType());
        } // for each Ao
      } // if

      // Number of referring rows over all five queries; zero means nothing outside the list still
      // points at the chunk.
      return ForeignKeyFoutAantal;
    }

    // Maakt string met door komma-gescheiden lijst met alle AO's.
    // (Met aanhalingstekens erom en met de standaard GUID-markeringskarakters).
    // Er wordt een maximum lengte voor de string meegegeven en er worden evt meerdere komma-gescheiden lijsten gemaakt.

    static internal List<string> MaakAoIdVerzamelingList(List<Guid> AoIdList, int MaxStringLengte)
    {
      // The list must contain at least one id; the chunk arithmetic below divides by the number of
      // strings.
      DhDbLog.LogAssert(AoIdList.Count > 0, "VRWAOUFDB_MKAOIDV_NGUIDIN");

      const int       cGuidLengteMetSingleQuotes = 38;
      // A default Guid.ToString() is 36 characters, so ",'{guid}'" is exactly 41 characters. The
      // first entry has no comma, so n entries take 41n - 1 characters.
      const int       cGuidLengteMetSingleQuotesEnPrefix = cGuidLengteMetSingleQuotes + 3;

      // The largest n with 41n - 1 <= MaxStringLengte. Example: MaxStringLengte 1000 gives 1001 /
      // 41 = 24 ids per string.
      int MaxAantalGuidsPerStr = ((MaxStringLengte + 1) / cGuidLengteMetSingleQuotesEnPrefix);
      // Below 40 characters not even one id fits. One id per string is still used, so those
      // strings exceed the maximum.
      if (MaxAantalGuidsPerStr < 1)
      {
        MaxAantalGuidsPerStr = 1; // will be too long anyway
      }
      // Ceiling division for the number of strings. Example: 101 ids at 24 per string gives (101 +
      // 23) / 24 = 5 strings.
      int AantalStrings = (AoIdList.Count + MaxAantalGuidsPerStr - 1) / MaxAantalGuidsPerStr;
      // Spreads the ids evenly instead of filling strings to the maximum. Example: 101 ids over 5
      // strings gives (101 + 4) / 5 = 21 per string, so the chunks hold 21, 21, 21, 21 and 17
      // instead of 24, 24, 24, 24 and 5.
      int AantalGuidsPerStr = (AoIdList.Count + AantalStrings - 1) / AantalStrings;
      // Capacity of one full string (21 ids give 860 characters); the builder is reused for every
      // chunk.
      int RequestedStringBuilderCapacity = AantalGuidsPerStr * cGuidLengteMetSingleQuotesEnPrefix - 1;

      DhDbLog.LogTrace("VRWAOUFDB_MKAOIDV_CHUNKS", DhDbLogSeverity.Detail,
                          "Verwerk " + AoIdList.Count.ToString() + " AO's in " + AantalStrings.ToString()
                          + " chunks van max " + AantalGuidsPerStr.ToString() + " stuks");

      List<string>  QryStrList = new List<string>(AantalStrings);
      StringBuilder QryStringBuilder = new StringBuilder(RequestedStringBuilderCapacity);

      // Counts the ids in the current string; zero means a new string is being started.
      int StrBuilderTeller = 0;
      for (int i = 0; i < AoIdList.Count; i++)
      {
        string AoIdStr;
        // The first id of each string gets no leading comma, so the result is a valid IN list.
        if (StrBuilderTeller == 0)
        {
          AoIdStr = "'{" + AoIdList[i].ToString() + "}'";
        }
        else
        {
          AoIdStr = ",'{" + AoIdList[i].ToString() + "}'";
        }
        QryStringBuilder.Append(AoIdStr);
        StrBuilderTeller++;

        // Once a string holds AantalGuidsPerStr ids it is stored, and the builder and counter are
        // reset for the next string.
        if (StrBuilderTeller == AantalGuidsPerStr)
        {
          string QryStr = QryStringBuilder.ToString();
          QryStrList.Add(QryStr);
          QryStringBuilder.Clear();
          StrBuilderTeller = 0;
        }
      } // for each AO in de lijst

      // Full strings times ids per string plus the pending remainder must equal the input count.
      // Example: 4 * 21 + 17 = 101.
      DhDbLog.LogAssert(((QryStrList.Count * AantalGuidsPerStr) + StrBuilderTeller) == AoIdList.Count, "VRWAOUFDB_MKAOIDV_NGUIDCH");

      // A partly filled last string is only added here; when the count divides evenly the counter
      // is zero and nothing is added.
      if (StrBuilderTeller != 0)
      {
        string QryStr = QryStringBuilder.ToString();
        QryStrList.Add(QryStr);
      }

      // Each string can be passed as AoCriteriumTekst, or the whole list to the chunk overloads
      // above.
      return QryStrList;
    }
  }
} // end of namespace
