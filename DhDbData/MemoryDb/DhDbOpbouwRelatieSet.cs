/*
 * Keeps the in-memory set of OpbouwRelatie records for a DhDbMemDbpManager in a dictionary keyed
 * by bovenobject, opbouwitem and onderbouwobject Ids, and links the records into queues of sibling
 * sets reached through that manager. The set is filled once per Init. LeesTabelInUitSqlServerCe
 * counts the rows, loads them and optionally sorts the relations per OpbouwItemRelatie; BinRead
 * loads them from a binary file instead. VulOnderBouwobjectRef then hangs every relation under its
 * onderbouwobject. User changes come in pairs: a Verifieer method checks the request and looks up
 * the record, and the matching DoorUser method changes the set. Reads return DhDbInfoOpbouwRelatie
 * copies, and BinVerwerkVerschilFile merges delta-file records into one OpbouwItemRelatie's
 * ordered relation queue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.Opdrachten;


namespace DhDbData.MemoryDb
{
  /// <summary>
  /// An instance is bound to one DhDbMemDbpManager for its whole life; every lookup into
  /// AlgObjectSet, ItemSet or OpbouwItemRelatieSet goes through that manager.
  /// </summary>
  internal class DhDbOpbouwRelatieSet
  {
    /// <summary>
    /// Shared manager that gives access to the sibling record sets, the partition tags and the
    /// multi-partition settings used while loading.
    /// </summary>
    internal DhDbMemDbpManager MemDbpManager;
    /// <summary>
    /// Each record is stored as both key and value, so a key built from three Ids finds the full
    /// record. Dictionary.Add throws ArgumentException when a second record has an equal key.
    /// </summary>
    internal Dictionary<AldeRenOpbouwRelatieKeyRec,
                        AldeRenOpbouwRelatieRec> DHash;  // <Key, Value> = <OpbouwRelatieRecordSleutel, TabelVeldenRecord<OpbouwRelatieRecord>>
    /// <summary>
    /// Set by Init and cleared by Reset. Every other method asserts it is set, and Init asserts it
    /// is still clear, so Init and Reset must alternate.
    /// </summary>
    private Boolean Geinitialiseerd;

    /// <summary>
    /// DHash stays null until Init is called.
    /// </summary>
    internal DhDbOpbouwRelatieSet (DhDbMemDbpManager MemDbpManager) {
      this.MemDbpManager = MemDbpManager;
    }


    /// <summary>
    /// The steps run in a fixed order: count the rows, Init with that count, add each row through
    /// VoegToe, check the number read against the count, then sort. Relations are not yet linked to
    /// their onderbouwobject here. QItemList is only scratch space handed on to the sort.
    /// </summary>
    internal void LeesTabelInUitSqlServerCe(List<DhDbTabel> DataModelTabellen, AldeRenTijdStatistiek TijdStats, DhDbKluisDatabase DB,
                                            SqlCeCommand Command,
                                            Boolean LeesTabellenOnGesorteerdIn, List<DhDbQueueItem> QItemList)
    {
      // Registers the OpbouwRelatie timer at zero before any row is read; later Add calls report
      // the running total.
      TijdStats.Add("OpbouwRelatie", 0);

      Boolean IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
      // Haal relaties uit tabel 'OpbouwRelatie' in de hoofddatabase
      // opzet en voorbereiding SqlServerCe-query
      DhDbTabel DataModelTabel = DataModelTabellen[15];
      // ORL is the alias that the later SELECT ORL.* relies on.
      String FromWhereStr = " FROM " + DataModelTabel.Naam + " AS ORL";
      // In a multi-partition database, only relations whose Is1Veld matches an AlgObject in the
      // current project partition (HPidStr) are counted and read. This is done through an implicit
      // join with the AlgObject table.
      if (IsMultiPartitieDb) {
        DhDbVeld Is1Veld = DataModelTabel.Velden[3];
        DhDbTabel AlgObjectTabel = DataModelTabellen[0];
        DhDbVeld AlgObjectIdVeld = AlgObjectTabel.Velden[1];                      // veld AlgObjectId
        DhDbVeld AlgObjectHPidVeld = AlgObjectTabel.Velden[3];                    // veld HuidigeProject.Partitie.Id
        FromWhereStr += ("," + AlgObjectTabel.Naam +
                         " AS AO WHERE AO." + AlgObjectIdVeld.Naam + "=ORL." + Is1Veld.Naam +
                         " AND AO." + AlgObjectHPidVeld.Naam + "=" + MemDbpManager.HPidStr);
      }
      // The count uses the same FROM/WHERE as the read that follows, so it both sizes DHash and
      // bounds the read loop.
      Command.CommandText = "SELECT COUNT(*)" + FromWhereStr + ";";
      Command.CommandType = CommandType.Text;
      Int32 AntRecords = DB.QueryLeesScalarInt(Command);
      Init(AntRecords);
      // Progress step. For example, with a step of 1000 and 2500 rows, the timer receives 1000 and
      // 2000 inside the loop and 2500 after it.
      Int32 TraceStapVolume = DhDbMemDbpManager.BepaalTraceStapVolume(AntRecords);
      Int32 AntRecGeladenStap = TraceStapVolume;
      Int32 AntRecGeladen = 0;

      Int32 FldCnt;
      // Multi-partition needs the join query. Otherwise TableDirect opens the table by name
      // without SQL and returns every row.
      if (IsMultiPartitieDb) {
        FldCnt = 5;
        Command.CommandText = "SELECT ORL.*" + FromWhereStr + ";";
        Command.CommandType = CommandType.Text;
      } else {
        FldCnt = 5;
        Command.CommandText = DataModelTabel.Naam;
        Command.CommandType = CommandType.TableDirect;  // de tabelnaam zelf
      }

      SqlCeResultSet ResultSet = null;
      // One buffer is reused for every row; VoegToe builds a new record from its values each time.
      Object[] Velden = new Object[FldCnt];
      DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = DB.DbSoort;
      try {
        ResultSet = Command.ExecuteResultSet(ResultSetOptions.None); // forward only, read only resultset
        while (ResultSet.Read()) {
          // Verwerk alle records
          AntRecGeladen++;
          // The counter is bumped before this test. A surplus row therefore leaves AntRecGeladen
          // at AntRecords + 1, which the check after the loop reports as 'too many' without
          // reading further rows.
          if (AntRecGeladen > AntRecords) {
            break;
          }
          ResultSet.GetValues(Velden);
          // A duplicate key in the table makes Dictionary.Add throw, and the catch below reports
          // it as a fatal read failure.
          VoegToe(Velden, DbSoort);
          // Voortgang registreren per stap van TraceStapVolume records
          if (AntRecGeladen == AntRecGeladenStap) {
            TijdStats.Add("OpbouwRelatie", AntRecGeladen);
            AntRecGeladenStap += TraceStapVolume;
          }
        }
        // Final report, so a total that falls between two steps is still recorded.
        TijdStats.Add("OpbouwRelatie", AntRecGeladen);
      }
      catch (Exception Excp) {
        // Any failure during the read, including one from VoegToe, becomes a fatal DhDbException
        // that carries the original exception.
        throw new DhDbException("MDBORST_LSTABSSC_RESSETERR", DhDbLogSeverity.Fatal,
                                DbTagDefault + " Inlezen OpbouwRelaties faalt", Excp);
      }
      finally {
        // Runs on both success and failure, so the result set is released before the count checks
        // below can throw.
        if (ResultSet != null) {
          ResultSet.Close();
          ResultSet.Dispose();
        }
      }
      // Fewer rows than counted. For example, a count of 10 with only 8 rows read gives the
      // message '8 ipv 10'.
      if (AntRecGeladen < AntRecords) {
        throw new DhDbException("MDBORST_LSTABSSC_RECOP", DhDbLogSeverity.Fatal,
                                DbTagDefault + " Te weinig OpbouwRelatie-records gelezen: " + AntRecGeladen.ToString()
                                + " ipv " + AntRecords.ToString());
      }
      if (AntRecGeladen > AntRecords) {
        throw new DhDbException("MDBORST_LSTABSSC_RECMEER", DhDbLogSeverity.Fatal,
                                DbTagDefault + " Te veel OpbouwRelatie-records gelezen: meer dan " + AntRecords.ToString());
      }
      // The sort reorders the OpbouwItemRelatie queues that now hold the loaded relations, so it
      // must come after the load.
      SorteerOrsPerOir(LeesTabellenOnGesorteerdIn, QItemList);
      DhDbLog.LogTrace("MDBORST_LSTABSSCE_EIND", DhDbLogSeverity.Trace,
                       DbTagDefault + " Klaar met vullen Memory-Database"
                       + " met OpbouwRelatie-records: " + AntRecords.ToString());
    }


    /// <summary>
    /// Each OpbouwItemRelatie's relation queue is copied into QItemList, sorted by
    /// OnderBouwobjectId and rebuilt from the list, so QItemList serves every queue in turn.
    /// BinVerwerkVerschilFile's merge walks these queues in ascending OnderBouwobjectId order. When
    /// LeesTabellenOnGesorteerdIn is true, nothing is reordered here.
    /// </summary>
    private void SorteerOrsPerOir(Boolean LeesTabellenOnGesorteerdIn, List<DhDbQueueItem> QItemList)
    {
      // (Bij LeesTabellenOnGesorteerdIn=False worden de OpbouwRelaties per OirObject
      //  gesorteerd op onderbouwobject)
      if (!LeesTabellenOnGesorteerdIn) {
        // sorteer de OpbouwRelaties per OirObject op onderbouwobject
        foreach (KeyValuePair<DhDbOpbouwItemRelatieKeyRec, DhDbOpbouwItemRelatieRec> KeyValueKoppel in MemDbpManager.OpbouwItemRelatieSet.DHash) {
          DhDbQueueItem QOpbRels = KeyValueKoppel.Value.QOmvatOpbouwRelaties;
          // A null or empty queue has nothing to order and is skipped.
          if (DhDbQueueItem.IsQHeadNullOfLeeg(QOpbRels)) {
            continue;
          }
          DhDbQueueItem.MaakListUitQueue(QOpbRels, QItemList);
          // List.Sort is not stable, so relations with equal OnderBouwobjectId may come out in any
          // order among themselves.
          QItemList.Sort(CompareOrQItemsOpOnderBoId);
          DhDbQueueItem.MaakQueueUitList(QItemList, QOpbRels);
        }
      }
    }


    /// <summary>
    /// Orders relations by their onderbouwobject's Id with Guid.CompareTo. It uses only the
    /// record's own OnderBouwobjectId, so it works before VulOnderBouwobjectRef has run.
    /// </summary>
    private static Int32 CompareOrQItemsOpOnderBoId (DhDbQueueItem QI1, DhDbQueueItem QI2)
    {
      AldeRenOpbouwRelatieRec Or1 = (AldeRenOpbouwRelatieRec)QI1.Data;
      AldeRenOpbouwRelatieRec Or2 = (AldeRenOpbouwRelatieRec)QI2.Data;

      return Or1.OnderBouwobjectId.CompareTo(Or2.OnderBouwobjectId);
    }


    /// <summary>
    /// The capacity is the expected record count, such as the SQL count, so the dictionary does not
    /// have to grow during the load.
    /// </summary>
    internal void Init (Int32 AantOpbouwRelaties)
    {
      DhDbLog.LogAssert(!Geinitialiseerd, "MDBORST_INIT_ALINIT");
      DHash = new Dictionary<AldeRenOpbouwRelatieKeyRec, AldeRenOpbouwRelatieRec>(AantOpbouwRelaties);
      Geinitialiseerd = true;
    }


    /// <summary>
    /// Drops all records at once by dropping the dictionary; after this, Init may be called again.
    /// </summary>
    internal void Reset ()
    {
      DHash = null;
      Geinitialiseerd = false;
    }


    /// <summary>
    /// Builds a record from one row's field values, passing the database kind on to the record
    /// constructor, and adds it keyed by itself.
    /// </summary>
    internal void VoegToe (Object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
    {
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VOTO1_NOINIT");
      AldeRenOpbouwRelatieRec OpbRelRec = new AldeRenOpbouwRelatieRec(Velden, MemDbpManager, DbSoort);
      DHash.Add(OpbRelRec, OpbRelRec);
    }


    /// <summary>
    /// Reads a record count, then that many records, each built with the given OirRec. A record is
    /// constructed whether or not NaarMemDb is set, but it is only added to DHash when NaarMemDb is
    /// true. A count of zero leaves DHash unchanged.
    /// </summary>
    internal void BinRead (BinaryReader BinR, DhDbOpbouwItemRelatieRec OirRec, Boolean NaarMemDb)
    {
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_BINREA_NOINIT");
      UInt32 AantRecords = DhDbFiler.BinFileReadAantal(BinR); // Uint32AantalRecords
      for (UInt32 RecordNr = 0; RecordNr < AantRecords; RecordNr++) {
        AldeRenOpbouwRelatieRec OpbRelRec = new AldeRenOpbouwRelatieRec(BinR, OirRec, NaarMemDb, null);
        if (NaarMemDb) {
          DHash.Add(OpbRelRec, OpbRelRec);
        }
      }
    }


    // OpbouwRelatieRelatie-Opdrachten Vanuit User:                   --- OpbouwRelatie ---

    internal void VoegToeDoorUser (DhDbOpbouwRelatie OpbRel)
    {
      DhDbLog.LogTrace("MDBORST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser,
                       DbTagMuteer + " VoegToe OpbouwRelatie " + OpbRel.BovenObjectId.ToString() + "|"
                       + OpbRel.OpbouwItemId.ToString() + "|" + OpbRel.OnderBouwobjectId.ToString());
      // The static trace level is shared by every instance. The first add logs at whatever level
      // the field held, and every later add logs at Trace.
      AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VOTOUS_NOINIT");
      // Nothing is checked here, so VerifieerVoegToeDoorUser belongs first. A duplicate key would
      // still make Add throw.
      AldeRenOpbouwRelatieRec OpbRelRec = new AldeRenOpbouwRelatieRec(OpbRel, MemDbpManager);
      DHash.Add(OpbRelRec, OpbRelRec);
    }


    // Hangt de geladen OpbouwRelaties achter hun onderbouwobject (AlgObject).
    internal void VulOnderBouwobjectRef ()
    {
      // Every AlgObject referenced as an onderbouwobject must already be in AlgObjectSet,
      // otherwise the assert below fires.
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VULONDBO_NOINIT");
      Int32 AantRef = 0;
      Int32 AantAanhangers = 0;
      // Every relation in DHash is appended, whatever its source: SQL, binary file or a user add.
      foreach (KeyValuePair<AldeRenOpbouwRelatieKeyRec, AldeRenOpbouwRelatieRec> OrKoppel in DHash) {
        AldeRenOpbouwRelatieRec OpbRelRec = OrKoppel.Value;

        DhDbAlgObjectRec AlgObjectRec;
        MemDbpManager.AlgObjectSet.DHash.TryGetValue(OpbRelRec.OnderBouwobjectId, out AlgObjectRec);
        DhDbLog.LogAssert(AlgObjectRec != null, "MDBORST_VULONDBO_NOTEXST");
        // voeg OpbRelRec toe achter onderbouwobject en werk referentie bij
        DhDbQueueItem QOpbRels = AlgObjectRec.QOmvatOpbouwRelaties;
        // The queue head is created with the first relation for an object. For example, three
        // relations pointing to two objects without a queue give AantRef 3 and #QHead 2.
        if (QOpbRels == null) {
          // aanvullend QOpbRels toe te voegen aan AlgObjectRec
          AlgObjectRec.QOmvatOpbouwRelaties = DhDbQueueItem.MaakQHead(AlgObjectRec);
          AantAanhangers++;
        }
        // The queue item returned by the append is kept in the record, so the record knows its
        // place in the object's queue.
        OpbRelRec.QHoortBijOnderBouwobject = AlgObjectRec.QOmvatOpbouwRelaties.VoegAanQToe(OpbRelRec);
        AantRef++;
      }
      DhDbLog.LogTrace("MDBORST_VULONDBO_NBOREF", DhDbLogSeverity.TraceDetail,
                       DbTagDefault + " OnderBouwobject-referenties voor tabel OpbouwRelatie"
                       + " (#" + DHash.Count.ToString() + ") gemaakt: " + AantRef.ToString()
                       + ", #QHead=" + AantAanhangers.ToString());
    }


    /// <summary>
    /// Checks run in this order: self-link, then duplicate key, and only with
    /// GerelateerdeObjectenMoetenBestaan also the existence of the OpbouwItemRelatie and AlgObject,
    /// the type rule and the one-relation limit. The first failing check throws Error and the set
    /// is never changed.
    /// </summary>
    internal void VerifieerVoegToeDoorUser (DhDbOpbouwRelatie OpbRel, Boolean GerelateerdeObjectenMoetenBestaan)
    {
      DhDbLog.LogTrace("MDBORST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser,
                       DbTagMuteer + " Verificatie VoegToe OpbouwRelatie " + OpbRel.BovenObjectId.ToString() + "|"
                       + OpbRel.OpbouwItemId.ToString() + "|" + OpbRel.OnderBouwobjectId.ToString());
      AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VVOTOUS_NOINIT");

      // A relation may not connect a bovenobject to itself; equal Guids are rejected before any
      // lookup.
      if (OpbRel.BovenObjectId == OpbRel.OnderBouwobjectId) {
        throw new DhDbException("MDBORST_VVOTOUS_RECURS", DhDbLogSeverity.Error,
                                DbTagMuteer + " OpbouwRelatie mag niet BovenObject met zichzelf verbinden: "
                                + OpbRel.BovenObjectId.ToString() + " Item=" + OpbRel.OpbouwItemId.ToString());
      }
      AldeRenOpbouwRelatieKeyRec OpbRelKey = new AldeRenOpbouwRelatieKeyRec(OpbRel.BovenObjectId, OpbRel.OpbouwItemId,
                                                                      OpbRel.OnderBouwobjectId);
      // The key from the three Ids must be new, which matches the Dictionary.Add rule in
      // VoegToeDoorUser.
      if (DHash.ContainsKey(OpbRelKey)) {
        throw new DhDbException("MDBORST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Error,
                                DbTagMuteer + " Id van toe te voegen OpbouwRelatie bestaat al: "
                                + OpbRel.BovenObjectId.ToString() + "|" + OpbRel.OpbouwItemId.ToString()
                                +"|" + OpbRel.OnderBouwobjectId.ToString());
      }

      // When the flag is false, relations can be verified without their OpbouwItemRelatie or
      // AlgObject being present in memory.
      if (GerelateerdeObjectenMoetenBestaan) {
        DhDbOpbouwItemRelatieKeyRec OpbItmRelKey = new DhDbOpbouwItemRelatieKeyRec(OpbRel.BovenObjectId, OpbRel.OpbouwItemId);
        DhDbOpbouwItemRelatieRec OpbItmRelRec;
        MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(OpbItmRelKey, out OpbItmRelRec);
        if (OpbItmRelRec == null) {
          throw new DhDbException("MDBORST_VVOTOUS_NOOPBIR", DhDbLogSeverity.Error,
                                  DbTagMuteer + " OpbouwItemRelatie van toe te voegen OpbouwRelatie bestaat niet: "
                                  + OpbRel.BovenObjectId.ToString() + "|" + OpbRel.OpbouwItemId.ToString());
        }
        DhDbAlgObjectRec AlgObjectRec;
        MemDbpManager.AlgObjectSet.DHash.TryGetValue(OpbRel.OnderBouwobjectId, out AlgObjectRec);
        if (AlgObjectRec == null) {
          throw new DhDbException("MDBORST_VVOTOUS_NOAOBJ", DhDbLogSeverity.Error,
                                  DbTagMuteer + " AlgObject van toe te voegen OpbouwRelatie bestaat niet: "
                                  + OpbRel.OnderBouwobjectId.ToString());
        }
        // The OpbouwItemRelatie's QHoortBijItem queue item has the owning Item record as its
        // head's Data. That Item's type decides whether the AlgObject's type accepts the relation.
        DhDbItemRec OpbouwItemRec = (DhDbItemRec)OpbItmRelRec.QHoortBijItem.QHead.Data;
        if (!AlgObjectRec.KanOpbouwRelatiesHebben(OpbouwItemRec.ItemType)) {
          String AlgObjStr = AlgObjectRec.MaakAlgObjStrMetType();
          throw new DhDbException("MDBORST_VVOTOUS_AOBJTP", DhDbLogSeverity.Error,
                                  DbTagMuteer + " AlgObject " + AlgObjStr + " van toe te voegen OpbouwRelatie heeft verkeerd type: "
                                  + AlgObjectRec.AlgObjectType.ToString());
        }
        // Any existing queue head counts as an existing relation; VulOnderBouwobjectRef creates
        // that head with the first relation.
        if (AlgObjectRec.KanMax1OpbouwRelatieHebben() && AlgObjectRec.QOmvatOpbouwRelaties != null) {
          String AlgObjStr = AlgObjectRec.MaakAlgObjStrMetType();
          throw new DhDbException("MDBORST_VVOTOUS_MAX1OR", DhDbLogSeverity.Error,
                                  DbTagMuteer + " AlgObject " + AlgObjStr + " van toe te voegen OpbouwRelatie heeft al OpbouwRelatie"
                                  + ", mag er max 1 hebben: type=" + AlgObjectRec.AlgObjectType.ToString());
        }
      }
    }


    /// <summary>
    /// Returns the record that VerwijderDoorUser expects. When the record is missing, this throws
    /// with Warning severity rather than Error.
    /// </summary>
    internal AldeRenOpbouwRelatieRec VerifieerVerwijderDoorUser (Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
    {
      String OpbRelKeyStr = BovenObjectId.ToString() + "|" + OpbouwItemId.ToString() + "|" + OnderBouwobjectId.ToString();
      DhDbLog.LogTrace("MDBORST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser,
                       DbTagMuteer + " Verificatie Verwijder OpbouwRelatie " + OpbRelKeyStr);
      AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDOPBRST_VVERWUS_NOINIT");
      AldeRenOpbouwRelatieKeyRec OpbRelKey = new AldeRenOpbouwRelatieKeyRec(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
      AldeRenOpbouwRelatieRec OpbRelRec;
      DHash.TryGetValue(OpbRelKey, out OpbRelRec);
      if (OpbRelRec == null) {
        throw new DhDbException("MDOPBRST_VVERWUS_NOTEXIST", DhDbLogSeverity.Warning,
                                DbTagMuteer + " Te verwijderen OpbouwRelatie bestaat niet: " + OpbRelKeyStr);
      }
      return OpbRelRec;
    }


    internal void VerwijderDoorUser (AldeRenOpbouwRelatieRec OpbRelRec)
    {
      DhDbLog.LogTrace("MDBORST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser,
                       DbTagMuteer + " Verwijder OpbouwRelatie " + OpbRelRec.BovenObjectId.ToString() + "|"
                       + OpbRelRec.OpbouwItemId.ToString() + "|" + OpbRelRec.OnderBouwobjectId.ToString());
      AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VERWUS_NOINIT");
      // The record's own Verwijder runs while the record is still in DHash, and only then is it
      // removed, with itself as the key.
      OpbRelRec.Verwijder();
      DHash.Remove(OpbRelRec);
    }


    /// <summary>
    /// Returns the stored record for OpbRel's three Ids, to be passed with the same OpbRel to
    /// WijzigDoorUser. A missing record throws Error.
    /// </summary>
    internal AldeRenOpbouwRelatieRec VerifieerWijzigDoorUser (DhDbOpbouwRelatie OpbRel)
    {
      DhDbLog.LogTrace("MDBORST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser,
                       DbTagMuteer + " Verificatie Wijzig OpbouwRelatie " + OpbRel.BovenObjectId.ToString() + "|"
                       + OpbRel.OpbouwItemId.ToString() + "|" + OpbRel.OnderBouwobjectId.ToString());
      AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_VWIJZUS_NOINIT");

      AldeRenOpbouwRelatieKeyRec OpbRelKy = new AldeRenOpbouwRelatieKeyRec(OpbRel.BovenObjectId, OpbRel.OpbouwItemId,
                                                                     OpbRel.OnderBouwobjectId);
      AldeRenOpbouwRelatieRec OpbRelRec;
      DHash.TryGetValue(OpbRelKy, out OpbRelRec);
      if (OpbRelRec == null) {
        throw new DhDbException("MDBORST_VWIJZUS_NOTEXIST", DhDbLogSeverity.Error,
                                DbTagMuteer + " OpbouwRelatie " + OpbRel.BovenObjectId.ToString() + "|"
                                + OpbRel.OpbouwItemId.ToString() + "|" + OpbRel.OnderBouwobjectId.ToString()
                                + " bestaat niet");
      }
      return OpbRelRec;
    }


    internal void WijzigDoorUser (AldeRenOpbouwRelatieRec OpbRelRec, DhDbOpbouwRelatie OpbRel)
    {
      DhDbLog.LogTrace("MDBORST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser,
                       DbTagMuteer + " Wijzig OpbouwRelatie " + OpbRelRec.BovenObjectId.ToString() + "|"
                       + OpbRelRec.OpbouwItemId.ToString() + "|" + OpbRelRec.OnderBouwobjectId.ToString());
      AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_WIJZUS_NOINIT");
      DhDbLog.LogAssert(OpbRelRec != null, "MDBORST_WIJZUS_NULL");
      // Only the record's Wijzig applies the new values; the record keeps its DHash entry
      // unchanged.
      OpbRelRec.Wijzig(OpbRel);
    }


    /// <summary>
    /// Answers from DHash alone and never throws for a missing key.
    /// </summary>
    internal DhDbLocatieInfo BestaatDoorUser (Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
    {
      DhDbLog.LogTrace("MDBORST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser,
                       DbTagLees + " Bestaat OpbouwRelatie " + BovenObjectId.ToString() + "|"
                       + OpbouwItemId.ToString() + "|" + OnderBouwobjectId.ToString());
      DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_BESTUS_NOINIT");
      AldeRenOpbouwRelatieKeyRec OpbRelKey = new AldeRenOpbouwRelatieKeyRec(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
      // Memory records are never placed in the alternative level, so only InDefaultNivo can vary.
      return new DhDbLocatieInfo()
             {
               InDefaultNivo         = DHash.ContainsKey(OpbRelKey),
               InAlternatiefNivo     = DhDbInDbNivo.False
             };
    }


    /// <summary>
    /// Unlike the Verifieer methods, a missing relation gives null instead of an exception.
    /// </summary>
    internal DhDbInfoOpbouwRelatie LeesDoorUser (Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
    {
      DhDbLog.LogTrace("MDBORST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser,
                       DbTagLees + " Lees OpbouwRelatie " + BovenObjectId.ToString() + "|" + OpbouwItemId.ToString() + "|"
                       + OnderBouwobjectId.ToString());
      AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_LEESUS_NOINIT");
      AldeRenOpbouwRelatieKeyRec OpbRelKey = new AldeRenOpbouwRelatieKeyRec(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
      AldeRenOpbouwRelatieRec OpbRelRec;
      DHash.TryGetValue(OpbRelKey, out OpbRelRec);
      if (OpbRelRec == null) {
        return null;
      }
      return OpbRelRec2InfoOpbRel(OpbRelRec);
    }


    /// <summary>
    /// ItemSpec may be an item Guid, a DhDbItemType or DhDbItemTypeFlags, and each of the two
    /// object Ids may be WildCardGuid. The combination of given Ids chooses the cheapest path: a
    /// single key lookup, a full scan, a walk by item type, or a walk of one object's queue
    /// followed by filtering on the item selector.
    /// </summary>
    internal List<DhDbInfoOpbouwRelatie> LeesLijstDoorUser (Guid BovenObjectId, Object ItemSpec, Guid OnderBouwobjectId)
    {
      DhDbLog.LogTrace("MDBORST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser,
                       DbTagLees + " LeesLijst OpbouwRelatie: par=" + BovenObjectId.ToString() + "|[" + ItemSpec.ToString()
                       + "]|" + OnderBouwobjectId.ToString());
      AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
      DhDbLog.LogAssert(Geinitialiseerd, "MDBORST_LELYUS_NOINIT");
      Guid OpbouwItemId = Guid.Empty;
      DhDbItemType ItType = DhDbItemType.Onbepaald;
      DhDbItemTypeFlags ItTypeFlags = DhDbItemTypeFlags.Onbepaald;
      Boolean OpbouwItemIdInput = false;
      Boolean SelecteerAlleItemTypes = false;
      Boolean SelecteerOpItemType = false;
      // The wildcard Guid means all item types; any other Guid selects one concrete item.
      if (ItemSpec is Guid) {
        OpbouwItemId = (Guid)ItemSpec;
        if (OpbouwItemId == DhDbDataManager.WildCardGuid) {
          SelecteerAlleItemTypes = true;
        } else {
          OpbouwItemIdInput = true;
        }
      }
      else if (ItemSpec is DhDbItemType) {
        ItType = (DhDbItemType)ItemSpec;
        if (ItType == DhDbItemType.Onbepaald) {
          SelecteerAlleItemTypes = true;
        } else {
          // Onbepaald means all types; otherwise only Opbouw and VrijeRelatie are valid selectors.
          DhDbLog.LogAssert((ItType == DhDbItemType.Opbouw) || (ItType == DhDbItemType.VrijeRelatie), "MDBORST_LELYUS_ITMTP");
          SelecteerOpItemType = true;
        }
      }
      else if (ItemSpec is DhDbItemTypeFlags) {
        ItTypeFlags = (DhDbItemTypeFlags)ItemSpec;
        if (ItTypeFlags == DhDbItemTypeFlags.Onbepaald) {
          SelecteerAlleItemTypes = true;
        } else {
          // Only the Opbouw and VrijeRelatie bits are kept. With both set, the selector means all
          // types; with one set, the flag paths below pick out that type.
          ItTypeFlags &= (DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie);
          DhDbLog.LogAssert(ItTypeFlags != DhDbItemTypeFlags.Onbepaald, "MDBORST_LELYUS_ITMTPFL");
          if (ItTypeFlags == (DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie)) {
            SelecteerAlleItemTypes = true;
          }
        }
      } else {
        DhDbLog.LogAssert(false, "MDBORST_LELYUS_ITMSPCTP");
      }
      // WildCardGuid means the Id is not given.
      Boolean BovenObjectIdInput = (BovenObjectId != DhDbDataManager.WildCardGuid);
      Boolean OnderBouwobjectIdInput = (OnderBouwobjectId != DhDbDataManager.WildCardGuid);

      List<DhDbInfoOpbouwRelatie> ResultaatLijst;
      // The & on booleans evaluates all three operands without short-circuit; the result equals
      // that of &&.
      if (BovenObjectIdInput &
          OpbouwItemIdInput &
          OnderBouwobjectIdInput) {
        #region bovenObject=<id> en item=<Guid> en onderbouwobject=<id>, resultaatlijst zal max 1 element bevatten
        ResultaatLijst = new List<DhDbInfoOpbouwRelatie>(1);
        AldeRenOpbouwRelatieKeyRec OpbRelKey = new AldeRenOpbouwRelatieKeyRec(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
        AldeRenOpbouwRelatieRec OpbRelRec;
        DHash.TryGetValue(OpbRelKey, out OpbRelRec);
        if (OpbRelRec != null) {
          DhDbInfoOpbouwRelatie ResultaatRec = OpbRelRec2InfoOpbRel(OpbRelRec);
          ResultaatLijst.Add(ResultaatRec);
        }
        #endregion
      } else if (!BovenObjectIdInput && !OpbouwItemIdInput && !OnderBouwobjectIdInput) {
        // Reached when neither object Id is given and the item selector is not a concrete Guid.
        if (SelecteerAlleItemTypes) {
          #region bovenobject="*" en item="*" en onderbouwobject="*": alle OpbouwRelaties
          ResultaatLijst = new List<DhDbInfoOpbouwRelatie>(DHash.Count);
          foreach (KeyValuePair<AldeRenOpbouwRelatieKeyRec, AldeRenOpbouwRelatieRec> OKoppel in DHash) {
            DhDbInfoOpbouwRelatie ResultaatRec = OpbRelRec2InfoOpbRel(OKoppel.Value);
            ResultaatLijst.Add(ResultaatRec);
          }
          #endregion
        } else {
          #region bovenobject="*" en item=<sel> en onderbouwobject="*"
          ResultaatLijst = new List<DhDbInfoOpbouwRelatie>();
          if (SelecteerOpItemType) {
            // Verzameling is indexed by the integer value of the item type enum.
            LeesLijstVoorItemType(MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)ItType], ResultaatLijst);
          } else {
            DhDbItemType ItTypeId = DhDbItemType.Opbouw;
            // After the shift, bit 0 stands for DhDbItemType.Opbouw, and each higher bit stands
            // for the next enum value, which ItTypeId follows. Only one of the two masked types
            // can remain here, because both together took the all-types branch. The do-while reads
            // that one type and stops when no bits are left.
            Int32 ItemTypeSelectieFlags = ((Int32)ItTypeFlags) >> 3;  // afkappen User-defined flagbits
            do {
              if ((ItemTypeSelectieFlags & 0x01) != 0) {
                LeesLijstVoorItemType(MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)ItTypeId], ResultaatLijst);
              }
              ItemTypeSelectieFlags >>= 1;  // shiften
              ItTypeId++;
            } while (ItemTypeSelectieFlags != 0);
          }
          #endregion
        }
      } else {
        ResultaatLijst = new List<DhDbInfoOpbouwRelatie>();
        // Here the item is a concrete Guid and the onderbouwobject is a wildcard, so the whole
        // relation queue of that one OpbouwItemRelatie is the answer.
        if (BovenObjectIdInput & OpbouwItemIdInput) {
          #region bovenobject=<id> en item=<Guid> en onderbouwobject="*"
          DhDbOpbouwItemRelatieKeyRec OpbItmRelKey = new DhDbOpbouwItemRelatieKeyRec(BovenObjectId, OpbouwItemId);
          DhDbOpbouwItemRelatieRec OpbItmRelRec;
          MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(OpbItmRelKey, out OpbItmRelRec);
          if (OpbItmRelRec != null) {
            LeesLijstVoorOirRec(OpbItmRelRec, ResultaatLijst);
          }
          #endregion
        } else if (OnderBouwobjectIdInput) {
          #region onderbouwobject=<id>: filter op bovenobject en item
          // Walks the queue that VulOnderBouwobjectRef built on the onderbouwobject. An unknown
          // object, or one without a queue, gives an empty list.
          DhDbAlgObjectRec ObjectDataRec;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(OnderBouwobjectId, out ObjectDataRec);
          if (ObjectDataRec != null && ObjectDataRec.QOmvatOpbouwRelaties != null) {
            // Queues are rings with a head: the walk starts at the head's Next and ends when it is
            // back at the head, so an empty queue runs no iterations.
            for (DhDbQueueItem QOR = ObjectDataRec.QOmvatOpbouwRelaties.Next;
                 QOR != QOR.QHead;
                 QOR = QOR.Next) {
              AldeRenOpbouwRelatieRec OpbRelRec = (AldeRenOpbouwRelatieRec)QOR.Data;
              if (BovenObjectIdInput && (BovenObjectId != OpbRelRec.BovenObjectId)) {
                continue;
              }
              Boolean relevant;
              if (OpbouwItemIdInput) {
                relevant = (OpbouwItemId == OpbRelRec.OpbouwItemId);
              } else if (SelecteerAlleItemTypes) {
                relevant = true;
              } else {
                // From the relation, the walk goes to its OpbouwItemRelatie's queue head and from
                // there to the owning Item's queue head, to read the Item's type.
                DhDbItemRec OpbouwItemRec0 = (DhDbItemRec)(((DhDbOpbouwItemRelatieRec)OpbRelRec.QHoortBijOpbouwItemRelatie.QHead.Data).QHoortBijItem.QHead.Data);
                if (SelecteerOpItemType) {
                  relevant = (OpbouwItemRec0.ItemType == ItType);
                } else {
                  relevant = AldeRenFlagsEnumTools.FlatEnumInFlagsEnum((Int32)OpbouwItemRec0.ItemType, 0x01, (Int32)ItTypeFlags);
                }
              }
              if (relevant) {
                DhDbInfoOpbouwRelatie ResultaatRec = OpbRelRec2InfoOpbRel(OpbRelRec);
                ResultaatLijst.Add(ResultaatRec);
              }
            } // einde for (QOR=...)
          }
          #endregion
        } else if (BovenObjectIdInput) {
          #region bovenobject=<id> en item=<sel> en onderbouwobject="*"
          // Only the item selector filters here; each matching OpbouwItemRelatie of the
          // bovenobject contributes all of its relations.
          DhDbAlgObjectRec ObjectDataRec;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(BovenObjectId, out ObjectDataRec);
          if (ObjectDataRec != null && ObjectDataRec.QOmvatOpbouwItemRelaties != null) {
            for (DhDbQueueItem QOIR = ObjectDataRec.QOmvatOpbouwItemRelaties.Next;
                 QOIR != QOIR.QHead;
                 QOIR = QOIR.Next) {
              DhDbOpbouwItemRelatieRec OpbItmRelRec = (DhDbOpbouwItemRelatieRec)QOIR.Data;
              Boolean relevant;
              if (SelecteerAlleItemTypes) {
                relevant = true;
              } else {
                DhDbItemRec OpbouwItemRec0 = (DhDbItemRec)OpbItmRelRec.QHoortBijItem.QHead.Data;
                if (SelecteerOpItemType) {
                  relevant = (OpbouwItemRec0.ItemType == ItType);
                } else {
                  relevant = AldeRenFlagsEnumTools.FlatEnumInFlagsEnum((Int32)OpbouwItemRec0.ItemType, 0x01, (Int32)ItTypeFlags);
                }
              }
              if (relevant) {
                // alle OpbouwRelaties van OirObject opvragen
                LeesLijstVoorOirRec(OpbItmRelRec, ResultaatLijst);
              }
            } // einde for (QOIR=...)
          }
          #endregion
        } else if (OpbouwItemIdInput) {
          #region bovenobject="*" en item=<id> en onderbouwobject="*"
          // Items of any other type, or unknown Ids, give an empty list.
          DhDbItemRec OpbouwItemRec0;
          MemDbpManager.ItemSet.DHash.TryGetValue(OpbouwItemId, out OpbouwItemRec0);
          if (OpbouwItemRec0 != null &&
              (OpbouwItemRec0.ItemType == DhDbItemType.Opbouw ||
               OpbouwItemRec0.ItemType == DhDbItemType.VrijeRelatie)) {
            // alle OpbouwRelatierecords van het Item
            LeesLijstVoorItemRec(OpbouwItemRec0, ResultaatLijst);
          }
          #endregion
        } else {
          // Every combination with at least one, but not all three, Ids given is handled above, so
          // this path is not expected to run.
          DhDbLog.LogAssert(false, "MDBORST_LELYUS_FLOWLOGIC");
        }
      }
      return ResultaatLijst;
    }


    /// <summary>
    /// Part of a three-level walk: items of the type, then each item's OpbouwItemRelaties, then
    /// each of their relations, all appended to InfoRecordList.
    /// </summary>
    private static void LeesLijstVoorItemType (DhDbItemTypeRec ItemTyp, List<DhDbInfoOpbouwRelatie> InfoRecordList)
    {
      DhDbQueueItem ItQ = ItemTyp.QOmvatItems;
      DhDbQueueItem QIt = ItQ.Next;
      while (QIt != QIt.QHead) { // voor alle Itemrecs van dit ItemType
        DhDbItemRec ItemRec = (DhDbItemRec)QIt.Data;
        LeesLijstVoorItemRec(ItemRec, InfoRecordList);
        QIt = QIt.Next;
      } // einde while (QIt != QIt.QHead)
    }


    /// <summary>
    /// Appends the relations of every OpbouwItemRelatie queued under the Item, in queue order.
    /// </summary>
    private static void LeesLijstVoorItemRec (DhDbItemRec ItemRec, List<DhDbInfoOpbouwRelatie> InfoRecordList)
    {
      DhDbQueueItem OQ = ItemRec.QOmvatObjecten;
      DhDbQueueItem QO = OQ.Next;
      while (QO != QO.QHead) { // voor alle OirObjecten van het Itemrec
        DhDbOpbouwItemRelatieRec OpbItmRelRec = (DhDbOpbouwItemRelatieRec)QO.Data;
        LeesLijstVoorOirRec(OpbItmRelRec, InfoRecordList); // alle OpbouwRelaties van OirObject
        QO = QO.Next;
      } // einde while (QO != QO.QHead)
    }


    /// <summary>
    /// Appends a copy of every relation in the queue, in queue order, without filtering.
    /// </summary>
    private static void LeesLijstVoorOirRec (DhDbOpbouwItemRelatieRec OpbItmRelRec, List<DhDbInfoOpbouwRelatie> InfoRecordList)
    {
      DhDbQueueItem ORQ = OpbItmRelRec.QOmvatOpbouwRelaties;
      DhDbQueueItem QOR = ORQ.Next;
      while (QOR != QOR.QHead) {
        DhDbInfoOpbouwRelatie ResultaatRec = OpbRelRec2InfoOpbRel((AldeRenOpbouwRelatieRec)QOR.Data);
        InfoRecordList.Add(ResultaatRec);
        QOR = QOR.Next;
      } // einde while (QOR != QOR.QHead)
    }


    /// <summary>
    /// Copies the five record fields into a new DhDbOpbouwRelatie, so callers get data that is
    /// detached from the queued record.
    /// </summary>
    private static DhDbInfoOpbouwRelatie OpbRelRec2InfoOpbRel (AldeRenOpbouwRelatieRec OpbRelRec)
    {
      DhDbOpbouwRelatie OpbRel = new DhDbOpbouwRelatie(OpbRelRec.BovenObjectId, OpbRelRec.OpbouwItemId,
                                                       OpbRelRec.OnderBouwobjectId, OpbRelRec.IsDefault, OpbRelRec.VolgordeNr);
      DhDbInfoOpbouwRelatie Rec = new DhDbInfoOpbouwRelatie();
      Rec.Record = OpbRel;
      Rec.LocatieInfo = new DhDbLocatieInfo();
      // OpbRelRec gaat nooit naar de LaadSet
      Rec.LocatieInfo.InDefaultNivo   = true;
      Rec.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
      return Rec;
    }


    /// <summary>
    /// Merges consecutive delta records that belong to MoederOirObject into its relation queue,
    /// which is ordered by OnderBouwobjectId. DFileRecKop holds the current delta header, and the
    /// loop runs while that header stays OpbouwRelatie data for the same bovenobject and item.
    /// Example: queue A&lt;C&lt;E and a VoegToe for B: A&lt;B advances, C&gt;B inserts B before C.
    /// A Verwijder for E then advances past C and removes E. Being static, this method changes only
    /// the queue and never any DHash.
    /// </summary>
    internal static void BinVerwerkVerschilFile (BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop,
                                                 DhDbOpbouwItemRelatieRec MoederOirObject)
    {
      Boolean HoortBijMoeder = DeltaFileRecTabelIsFamilie(DFileRecKop) &&
                               (DFileRecKop.AlgObjectId1 == MoederOirObject.BovenObjectId) &&
                               (DFileRecKop.ItemId1 == MoederOirObject.OpbouwItemId);
      if (!HoortBijMoeder) {
        return;  // SNH
      }
      DhDbQueueItem QOpbRels = MoederOirObject.QOmvatOpbouwRelaties;
      // QHead is a moving cursor, not the head. QOpbRels is the head, and the cursor coming back
      // to it means the end of the queue.
      DhDbQueueItem QHead = QOpbRels.Next;
      AldeRenOpbouwRelatieRec OrRec = null;
      do {
        Boolean QvoorwaartsMarcheren = false;
        Boolean Qinvoegen = false;
        Boolean Geprocessed = false;
        //
        if ((OrRec == null) && (QHead != QOpbRels)) {
          OrRec = (AldeRenOpbouwRelatieRec)QHead.Data;
        }
        if (OrRec != null) {
          // The current record's Id is compared with the delta's onderbouwobject, AlgObjectId2.
          Int32 OrXorDfKp = OrRec.OnderBouwobjectId.CompareTo(DFileRecKop.AlgObjectId2);
          if (OrXorDfKp < 0) {
            QvoorwaartsMarcheren = true;
          } else if (OrXorDfKp > 0) {
            Qinvoegen = true;
          } else {
            if (DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwRelatie && DFileRecKop.Actie == DhDbBinFileActie.Verwijder) {
              // Removal returns the next queue item, which becomes the cursor; then the next
              // header is read.
              QHead = QHead.VerwijderUitQEnStapVerder();  // vanaf dit punt gaat qHeadNext gelden als head
              OrRec = null;
              DFileRecKop.Read(BinR);
              Geprocessed = true;
            } else {
              // An equal Id with any other action is handed to the record itself, and then the
              // cursor moves on.
              OrRec.BinVerwerkVerschilFile(BinR, DFileRecKop);
              OrRec = null;
              QHead = QHead.Next;
              Geprocessed = true;
            }
          }
        } else {
          // At the end of the queue, every remaining delta is inserted before the head, which
          // means at the tail.
          Qinvoegen = true;
        }
        //
        if (QvoorwaartsMarcheren) {
          OrRec = null;
          QHead = QHead.Next;
        } else if (Qinvoegen) {
          // Insertion is only valid for an OpbouwRelatie VoegToe header.
          DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwRelatie, "MDBORST_BINVVF_TABERR");
          DhDbLog.LogAssert(DFileRecKop.Actie  == DhDbBinFileActie.VoegToe, "MDBORST_BINVVF_ACTERR");
          //
          AldeRenOpbouwRelatieRec NewOrRec = new AldeRenOpbouwRelatieRec(BinR, null, false, DFileRecKop);
          // The new record is not given an owner in its constructor; its place in the parent's
          // queue is stored from the insertion result instead.
          NewOrRec.QHoortBijOpbouwItemRelatie = QHead.VoegAanQToeVlakVoor(NewOrRec);
          // Loads the next header, which the membership test after this step checks again.
          DFileRecKop.Read(BinR);
          Geprocessed = true;
        }
        //
        if (Geprocessed) {
          // iteratie voortzetten als data nog past in huidig Item in Oir
          HoortBijMoeder = DeltaFileRecTabelIsFamilie(DFileRecKop) && (DFileRecKop.AlgObjectId1 == MoederOirObject.BovenObjectId) && (DFileRecKop.ItemId1 == MoederOirObject.OpbouwItemId);
        }
      } while (HoortBijMoeder);
    }


    /// <summary>
    /// Only OpbouwRelatie rows count as part of this family; a header from any other table ends the
    /// merge.
    /// </summary>
    private static Boolean DeltaFileRecTabelIsFamilie (DhDbBinDeltaFileRecordKop DFileRecKop)
    {
      return (DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwRelatie);
    }

    /// <summary>
    /// Message prefixes for default, read and change traces, taken from the manager's partition at
    /// each use.
    /// </summary>
    private String DbTagDefault {
      get { return MemDbpManager.DBPartitie.KluisObjectNrTagDefault; }
    }

    private String DbTagLees {
      get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbLees; }
    }

    private String DbTagMuteer {
      get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer; }
    }

  }
}
