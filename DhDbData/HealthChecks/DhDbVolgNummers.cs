/*
 * Cross-checks the sequence numbers (VolgNr) of the in-memory AlgObject and Item records against
 * the VNA archive database and, when asked, fills in the missing ones. One method opens VNA next
 * to the main database, checks that VNA's current archive session is finished and that its
 * high-water marks match the in-memory ones, then loads every archived number into a per-number
 * array plus an above-mark dictionary. Each record is then classified: errors and warnings are
 * logged, and records that should have a number but lack one are queued to reuse their archived
 * number, fill a gap, or get a fresh number above the mark. Filling runs only when requested and
 * when no error has been counted; it then writes session and archive rows to VNA, updates the main
 * database through the caller's command and stores the new marks.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks {
  /// <summary>
  /// Holds the health-check context and runs the VolgNr check-and-fill pass through
  /// CheckEnVulAanVolgNummers; it keeps no other state between calls.
  /// </summary>
  internal class DhDbVolgNummers {
    /// <summary>
    /// Source of the in-memory record sets, their high-water marks and the VolgNr admin table reads
    /// and writes, all reached through its MemDbpManager.
    /// </summary>
    internal DhDbOpdrachtHealthCheck HC;

    internal DhDbVolgNummers(DhDbOpdrachtHealthCheck HC) {
      this.HC = HC;
    }

    private const DhDbKluis2Manager.eDhDbDatabaseSoort VNA_DB_SOORT = DhDbKluis2Manager.eDhDbDatabaseSoort.Access;

    /// <summary>
    /// Value written as an int into the record-type column of ArchiefAlgObject rows. Hergebruik=0,
    /// GatVulling=1, NieuwVolgNr=2; the Item archive inserts write these same numbers as literals.
    /// </summary>
    private enum DhDbArchiefRecordType {
      Hergebruik,
      GatVulling,
      NieuwVolgNr,
      Inactiveer
    }

    /// <summary>
    /// Runs the whole check in one pass and, depending on the global flags, the fill as well.
    /// AantError is a running counter owned by the caller: errors it already holds on entry also
    /// block filling, because the fill decision tests AantError &gt; 0. ForceerCrash is set to true
    /// just before the first write. Every failure reaches the caller as a DhDbException that wraps
    /// the original exception.
    /// </summary>
    internal void CheckEnVulAanVolgNummers(string HcNaam, DhDbKluisDatabase DB, DbCommand Command,
      ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo
    ) {
      // This local is never reassigned, so every !TestMetForceerDbUpdate guard below takes its
      // writing path: preconditions are enforced, the main database is updated and main-database
      // transactions are opened.
      bool TestMetForceerDbUpdate = false;     //staat op false
      bool VulAan = DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN;
      bool GeefErrorVoorOntbrekendeVolgNrs = DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_GEEF_ERROR_VOOR_ONTBREKENDE_VOLGNRS;
      // The three flags are appended to the start trace in the order VulAan,
      // GeefErrorVoorOntbrekendeVolgNrs, TestMetForceerDbUpdate, so the log shows the mode the
      // pass ran in.
      string DhDbGlobStr = " " + DhDbTools.Bools2String(new bool[] { VulAan, GeefErrorVoorOntbrekendeVolgNrs, TestMetForceerDbUpdate });
      DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_START", DhDbLogSeverity.Normaal, "Start Healthcheck " + HcNaam + DhDbGlobStr);

      //instellen van de env waarin we zitten
      bool IsVnaSsce;
      eDhDbTransactieConditie TC;
      // IsVnaSsce only decides whether BeginTransactie and Commit are called on the main database
      // alongside the VNA batches. It is true for both SQL Server CE and Access main databases and
      // false for any other kind; TC is the transaction condition passed to those calls.
      if (DB.IsSsceDb) {
        IsVnaSsce = true;
        TC = eDhDbTransactieConditie.SqlServerCE;
      } else if (DB.IsAccessDb) {
        IsVnaSsce = true;
        TC = eDhDbTransactieConditie.Access;
      } else {
        IsVnaSsce = false;
        TC = eDhDbTransactieConditie.Access;
      }

      //datamodel
      DhDbTabel AlgTab = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.AlgObject];
      // Table and field metadata from the data model; their Naam values build the "update <table>
      // set <volgnr>=... where <id>='{guid}'" statements that write assigned numbers into the main
      // database.
      DhDbVeld AlgIdDBVeld = AlgTab.Velden[(int)DhDbTabelAlgObject.Id];
      DhDbVeld AlgVnrDBVeld = AlgTab.Velden[(int)DhDbTabelAlgObject.VolgNr];
      DhDbTabel ItmTab = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Item];
      DhDbVeld ItmIdDBVeld = ItmTab.Velden[(int)DhDbTabelItem.Id];
      DhDbVeld ItmVnrDBVeld = ItmTab.Velden[(int)DhDbTabelItem.VolgNr];

      //controleren arg's in functie van algemene logica van deze methode
      UInt64 AantTeVullen = 0;
      // Reporting missing numbers as errors and filling them cannot be combined: every missing
      // number would raise AantError, and any error blocks the fill anyway.
      if (VulAan && GeefErrorVoorOntbrekendeVolgNrs) {
        throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_VULENGFERRS", DhDbLogSeverity.Emergency,
          "Mag VolgNrs niet aanvullen als je ontbrekende VolgNrs als errors wilt rapporteren (of andersom)");
      }

      // Fill preconditions are checked before VNA is opened: not a BinFile, the database version
      // must allow changes, and not a temporary copy. Any failure throws before anything is
      // written.
      if (VulAan && !TestMetForceerDbUpdate) {
        if (DB.IsBinFile) {
          throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_VULMAGBNF", DhDbLogSeverity.Emergency,
            "Mag VolgNrs niet aanvullen als Database is BinFile");
        }
        HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();
        if (DB.IsConnectieNaarTijdelijkDb) {
          throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_VULMAGKOP", DhDbLogSeverity.Emergency,
            "Mag VolgNrs niet aanvullen in kopie van echte Database");
        }
        // The caller's Command is reused below for main-database updates and the lock read, so
        // leftover parameters are dropped first.
        Command.Parameters.Clear();
      }

      // One timestamp identifies this run everywhere: the backup name, the new session rows in
      // both session tables and every archive row written.
      string TimeStamp = DhDbTools.GeefTimeStampYMDHM();
      // A nonzero VolgNrLock value in the main database's admin table blocks filling; when only
      // checking, the lock is not read.
      if (VulAan && !TestMetForceerDbUpdate && HC.MemDbpManager.VolgNrAdminTabelLeesWaarde(DhDbTabelVolgNrAdmin.VolgNrLock, DB, Command) != 0) {
        throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_VULLOCK", DhDbLogSeverity.Emergency,
          "Mag VolgNrs niet aanvullen want is in de database gelocked");
      }

      //hwm
      uint AlgHwm = HC.MemDbpManager.AlgObjectSet.VolgNrHwm;
      // In-memory high-water marks: AlgObject numbers are uint, Item numbers are ushort. Each must
      // equal the mark stored in VNA's current session, or the check stops.
      ushort ItmHwm = HC.MemDbpManager.ItemSet.VolgNrHwm;

      // Declared outside the try blocks so the finally clauses can dispose the command and close
      // the database when construction or a later step fails.
      DhDbDatabaser Db = null;
      DbCommand Cmd = null;
      // Two nested try levels: the inner one covers work with an open VNA and disposes Cmd, the
      // outer one covers opening VNA and closes it. An exception raised inside the inner level is
      // therefore wrapped twice, first as COMMFAAL and then as VNADBFAAL.
      try {
        //Connectie maken met VNA
        DhDbDatabaser.DhDbDbGebruikModus DbModus;
        string DbNaam;
        // Filling opens VNA with the SingleUserMetBackup mode and a name built from "_BUP_" and
        // the timestamp. Checking opens it with SingleUserOrigineel and no name, and marks it
        // read-only just below.
        if (VulAan) {
          DbModus = DhDbDatabaser.DhDbDbGebruikModus.SingleUserMetBackup;
          DbNaam = "_BUP_" + TimeStamp;
        } else {
          DbModus = DhDbDatabaser.DhDbDbGebruikModus.SingleUserOrigineel;
          DbNaam = null;
        }

        Db = new DhDbDatabaser(
          new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(DB.DbDirPad, DhDbKluis2Manager.DATABASE_SOORT_SPEC_ACCESS,
            false, false, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden,
            "VNA"
          ),
          "VolgNrArchief", DbNaam, null, DbModus, false,
          DhDbGlobals.GeefSignatuur()
        );
        // Compaction is switched off while this pass holds VNA, and the connection is read-only
        // unless filling was requested.
        Db.VerhinderCompacten = true;
        Db.ReadOnly = !VulAan;
        // This sets the database kind on the shared SQL builder; nothing in this method sets it
        // back afterwards.
        DhDbDataManager.ZetDbSoortInSqlBouwer(VNA_DB_SOORT);

        try {

          Cmd = Db.CreateDbCommand();

          //controleren of Timestamp nog niet is gebruikt
          Cmd.CommandText = "select count(*) from ArchiveerSessieAlgObject where tijd='" + TimeStamp + "';";
          // A session row with this run's timestamp in either session table means the timestamp is
          // already in use, so the run stops before adding a second session with the same key.
          if (Db.QueryLeesScalarInt(Cmd) != 0) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_TIMUSDAO", DhDbLogSeverity.Fatal,
              "Timestamp " + TimeStamp + " is al gebruikt in VNA voor AlgObjecten");
          }
          Cmd.CommandText = "select count(*) from ArchiveerSessieItem  where tijd='" + TimeStamp + "';";
          if (Db.QueryLeesScalarInt(Cmd) != 0) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_TIMUSDIT", DhDbLogSeverity.Fatal,
              "Timestamp " + TimeStamp + " is al gebruikt in VNA voor Items");
          }

          //controleren of laatste ArchiveerSessie current en klaar is
          Cmd.CommandText = "select tijd,hwm,klaar from ArchiveerSessieAlgObject where isdecurrent=true;";
          // Exactly one row per session table may be flagged current, and it must be marked klaar.
          // Zero rows, several rows or an unfinished session each throw a distinct exception.
          List<object[]> Rijen = Db.QueryLeesSet(Cmd, 3, 2, 2);
          if (Rijen.Count == 0) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_CURARSES0AO", DhDbLogSeverity.Fatal,
              "Er is geen current archiveer-sessie in VNA voor AlgObjecten");
          }
          if (Rijen.Count > 1) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_CURARSESMAO", DhDbLogSeverity.Fatal,
              "Er zijn meerdere current archiveer-sessies in VNA voor AlgObjecten");
          }
          object[] Rij = Rijen[0];
          if (!(bool)Rij[2]) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_KLAARAO", DhDbLogSeverity.Fatal,
              "Current archiveer-sessie in VNA voor AlgObjecten is niet klaar");
          }
          string Tijd = (string)Rij[0];
          DhDbLog.LogAssert(!string.IsNullOrEmpty(Tijd), "VOLGNRS_CHEVLAVNRS_TIMNULAO");
          string CurTijdAO = Tijd;
          // The boxed value must first be unboxed to its stored type (int here, short for Items)
          // before it is cast; unboxing straight to uint or ushort would throw
          // InvalidCastException.
          uint ArchAlgHwm = (uint)(int)Rij[1];
          if (ArchAlgHwm != AlgHwm) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_HWMVNAAO", DhDbLogSeverity.Fatal,
              "Current archiveer-sessie in VNA heeft foute HWM " + ArchAlgHwm.ToString() + " voor AlgObjecten ipv " + AlgHwm.ToString());
          }

          Cmd.CommandText = "select tijd,hwm,klaar from ArchiveerSessieItem where isdecurrent=true;";
          Rijen = Db.QueryLeesSet(Cmd, 3, 2, 2);
          if (Rijen.Count == 0) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_CURARSES0IT", DhDbLogSeverity.Fatal,
              "Er is geen current archiveer-sessie in VNA voor Items");
          }
          if (Rijen.Count > 1) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_CURARSESMIT", DhDbLogSeverity.Fatal,
              "Er zijn meerdere current archiveer-sessies in VNA voor Items");
          }
          Rij = Rijen[0];
          if (!(bool)Rij[2]) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_KLAARIT", DhDbLogSeverity.Fatal,
              "Current archiveer-sessie in VNA voor Items is niet klaar");
          }
          string Tijd2 = (string)Rij[0];
          DhDbLog.LogAssert(!string.IsNullOrEmpty(Tijd2), "VOLGNRS_CHEVLAVNRS_TIMNULIT");
          // Both current sessions must carry the same timestamp, because filling always closes and
          // reopens the AlgObject and Item sessions together.
          if (Tijd2 != CurTijdAO) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_2TIMES", DhDbLogSeverity.Fatal,
              "Current archiveer-sessies in VNA hebben 2 timestamps: [" + CurTijdAO + "] en [" + Tijd2 + "]");
          }
          // The Item mark is read as a short, reinterpreted as a ushort and widened to uint for
          // the comparison with the ushort in-memory mark.
          uint ArchItmHwm = (ushort)(short)Rij[1];
          if (ArchItmHwm != ItmHwm) {
            throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_HWMVNAIT", DhDbLogSeverity.Fatal,
              "Current archiveer-sessie in VNA heeft foute HWM " + ArchItmHwm.ToString() + " voor Items ipv " + ItmHwm.ToString());
          }

          DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_VNAINFO", DhDbLogSeverity.Normaal,
            "VNA: current time=" + CurTijdAO + " HWM-AlgObject=" + AlgHwm.ToString() + " HWM-Item=" + ItmHwm.ToString());


          //laden tabellen
          Guid[] AlgVolgRecHerladen = new Guid[AlgHwm + 1];
          // AlgVolgRecHerladen[n] holds the Guid that owns archived number n for 1..AlgHwm; slot 0
          // stays unused and an empty Guid marks a gap. Archived numbers above the mark go into
          // AlgGatenDic instead. Example: with AlgHwm=5 and archived numbers 1, 2, 4 and 7, slots
          // 3 and 5 stay empty and AlgGatenDic holds {7}.
          Dictionary<uint, Guid> AlgGatenDic = new Dictionary<uint, Guid>();
          Guid[] ItmVolgRecHerladen = new Guid[ItmHwm + 1];
          Dictionary<ushort, Guid> ItmGatenDic = new Dictionary<ushort, Guid>();
          // Starts at the mark and drops by one for each archived number at or below it, so it
          // ends as the gap count: 5 - 3 = 2 in the example. Each gap handed out during
          // classification lowers it further.
          uint AlgAantHerlaadGaten = AlgHwm;                    //# nog niet herladen algGaten
          int AlgNextGaat = 1;                              //for AlgVlgRecHerladen
          // Grows past the old mark only when no gaps are left; it ends as the HWM written to the
          // new session and the admin table.
          uint AlgNieuwHwm = AlgHwm;
          int AlgAantOpGatOfNieuw = 0;                                //# toegevoegde archiefrecords
          int AlgAantIgnoreerBig = 0;                                 //# overgeslagen VolgNrs > HWM

          // Three pairs of parallel lists, one index per record: UitGat reuses the number already
          // in VNA, OpGat takes a gap at or below the mark, Nieuw takes a fresh number above it.
          // The Item lists below follow the same layout.
          List<Guid> AlgId_UitGat = new List<Guid>();       //array [0,aantal-1] Guid
          List<uint> AlgVnr_UitGat = new List<uint>();       //array [0,aantal-1] uint
          List<Guid> AlgId_OpGat = new List<Guid>();       //array [0,aantal-1] Guid
          List<uint> AlgVnr_OpGat = new List<uint>();       //array [0,aantal-1] uint
          List<Guid> AlgId_Nieuw = new List<Guid>();       //array [0,aantal-1] Guid
          List<uint> AlgVnr_Nieuw = new List<uint>();       //array [0,aantal-1] uint
          ushort ItmAantHerlaadGaten = ItmHwm;              //# nog niet herladen itmGaten
          int ItmNextGaat = 1;                              //for ItmVlgRecHerladen
          ushort ItmNieuwHwm = ItmHwm;
          int ItmAantOpGatOfNieuw = 0;                                //# toegevoegde archiefrecords
          int ItmAantIgnoreerBig = 0;                                 //# overgeslagen VolgNrs > HWM

          List<Guid> ItmId_UitGat = new List<Guid>();       //array [0,aantal-1] Guid
          List<ushort> ItmVnr_UitGat = new List<ushort>();       //array [0,aantal-1] ushort
          List<Guid> ItmId_OpGat = new List<Guid>();       //array [0,aantal-1] Guid
          List<ushort> ItmVnr_OpGat = new List<ushort>();       //array [0,aantal-1] ushort
          List<Guid> ItmId_Nieuw = new List<Guid>();       //array [0,aantal-1] Guid
          List<ushort> ItmVnr_Nieuw = new List<ushort>();       //array [0,aantal-1] ushort

          //controleren en laden volgnrs ALGOBJECT
          Cmd.CommandText = "select count(*) from VolgNrsAlgObject;";
          int ApaVnrCount = Db.QueryLeesScalarInt(Cmd);
          // Id-to-number lookup for the classification loop. Add throws on a duplicate id, so a
          // Guid archived twice stops the pass; the same holds for a duplicate number above the
          // mark in AlgGatenDic.
          Dictionary<Guid, uint> AlgId_Endic = new Dictionary<Guid, uint>(ApaVnrCount);
          Cmd.CommandText = "select id,volgnr from VolgNrsAlgObject;";
          List<object[]> AlgVnrOpdrachten = Db.QueryLeesSet(Cmd, 2, ApaVnrCount, ApaVnrCount);
          for (int i = 0; i < AlgVnrOpdrachten.Count; i++) {
            object[] Velden = AlgVnrOpdrachten[i];
            Guid id = (Guid)Velden[0];
            // Number 0 is the "no number" value in the records, so an archived 0 is only asserted
            // against and not rejected.
            uint vnr = (uint)(int)Velden[1];
            DhDbLog.LogAssert(vnr != 0, "VOLGNRS_CHEVLAVNRS_VNRNULAO");
            AlgId_Endic.Add(id, vnr);
            // The array is sized AlgHwm + 1, so only numbers up to the mark index it; larger ones
            // are kept by number in the dictionary, where later fresh numbers skip over them.
            if (vnr <= AlgHwm) {
              AlgVolgRecHerladen[vnr] = id;
              AlgAantHerlaadGaten--;
            } else {
              AlgGatenDic.Add(vnr, id);
            }
          }
          DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_VNASTATAO", DhDbLogSeverity.Normaal,
            "VNA voor AlgObjecten: HWM=" + AlgHwm.ToString()
            + " #gaten=" + AlgAantHerlaadGaten.ToString()
            + " #>HWM=" + AlgGatenDic.Count.ToString());

          //controleren en laden volgnrs ITEM
          Cmd.CommandText = "select count(*) from VolgNrsItem;";
          int ApiVnrCount = Db.QueryLeesScalarInt(Cmd);
          Dictionary<Guid, ushort> ItmId_Endic = new Dictionary<Guid, ushort>(ApiVnrCount);
          Cmd.CommandText = "select id,volgnr from VolgNrsItem;";
          List<object[]> ItmVnrOpdrachten = Db.QueryLeesSet(Cmd, 2, ApiVnrCount, ApiVnrCount);
          for (int i = 0; i < ItmVnrOpdrachten.Count; i++) {
            object[] Velden = ItmVnrOpdrachten[i];
            Guid id = (Guid)Velden[0];
            ushort vnr = (ushort)(short)Velden[1];
            DhDbLog.LogAssert(vnr != 0, "VOLGNRS_CHEVLAVNRS_VNRNULIT");
            ItmId_Endic.Add(id, vnr);
            if (vnr <= ItmHwm) {
              ItmVolgRecHerladen[vnr] = id;
              ItmAantHerlaadGaten--;
            } else {
              ItmGatenDic.Add(vnr, id);
            }
          }
          DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_VNASTATIT", DhDbLogSeverity.Normaal,
            "VNA voor Items: HWM=" + ItmHwm.ToString()
            + " #gaten=" + ItmAantHerlaadGaten.ToString()
            + " #>HWM=" + ItmGatenDic.Count.ToString());

          // Classifies every in-memory AlgObject by comparing its main-database number (DbVnr)
          // with its archived number (ArchVnr), treating 0 or a missing archive entry as "no
          // number".
          foreach (KeyValuePair<Guid, DhDbAlgObjectRec> AlgObMe in HC.MemDbpManager.AlgObjectSet.DHash) {
            DhDbAlgObjectRec AlgObAct = AlgObMe.Value;
            string AlgObjNam = "AlgObj-" + AlgObAct.MaakAlgObjStrMetType();

            //gegevens (2 vnrs) en berekening
            uint DbVnr = AlgObAct.VolgNr;
            // ArchVnr is also 0 when the archive has no entry, so AlgObjVnrGelijk is true when
            // neither side has a number.
            bool DbVnrBestaat = (DbVnr != 0);
            uint ArchVnr;
            bool ArchVnrBestaat;
            if (AlgId_Endic.TryGetValue(AlgObAct.Id, out ArchVnr)) {
              ArchVnrBestaat = true;
            } else {
              ArchVnr = 0;
              ArchVnrBestaat = false;
            }
            bool AlgObjVnrGelijk = (DbVnr == ArchVnr);
            bool AlgObjIsKandVgDavw;
            // Only Bouwobject and SjabloonBouwobject with Populariteit up to 94, and Deelobject
            // with Populariteit up to 98 except 95, should carry a number. Example: a Deelobject
            // with Populariteit 95 is not a candidate, one with 96 is; every other type never is.
            if (AlgObAct.AlgObjectType == DhDbAlgObjectType.Bouwobject || AlgObAct.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject) {
              AlgObjIsKandVgDavw = AlgObAct.Populariteit <= 94;
            } else if (AlgObAct.AlgObjectType == DhDbAlgObjectType.Deelobject) {
              AlgObjIsKandVgDavw = AlgObAct.Populariteit <= 98 &&
                AlgObAct.Populariteit != 95;
            } else {
              AlgObjIsKandVgDavw = false;
            }

            //checken      tegenstrijdig, foute beide       waarschuwing, redundant
            if (DbVnrBestaat && ArchVnrBestaat && !AlgObjVnrGelijk) {
              AantError++;
              string Bs = AlgObjNam + " heeft in DB Volgnr=" + DbVnr.ToString() + " en in VNA " + ArchVnr.ToString();
              if (AlgObjIsKandVgDavw) {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDIFF1AO", DhDbLogSeverity.Fataal, Bs);
              } else {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDIFF2AO", DhDbLogSeverity.Fataal, Bs + ", zou geen VolgNr moeten hebben");
              }
            } else if (DbVnrBestaat && !ArchVnrBestaat) {
              AantError++;
              string Bs = AlgObjNam + " heeft in DB Volgnr=" + DbVnr.ToString() + " en geen VolgNr in VNA";
              if (AlgObjIsKandVgDavw) {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDBNTVNA1AO", DhDbLogSeverity.Fataal, Bs);
              } else {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDBNTVNA2AO", DhDbLogSeverity.Fataal, Bs + ", zou geen VolgNr moeten hebben");
              }
            } else if (DbVnrBestaat && !AlgObjIsKandVgDavw && ArchVnrBestaat && AlgObjVnrGelijk) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_TOCHNR1AO", DhDbLogSeverity.Waarschuwing,
                AlgObjNam + " heeft in VNA en DB VolgNr=" + DbVnr.ToString() + ", zou geen VolgNr moeten hebben,pop=" + AlgObAct.Populariteit.ToString() + ",AoTp=" + AlgObAct.MaakAlgObjTypeStr());
            } else if (!DbVnrBestaat && !AlgObjIsKandVgDavw && ArchVnrBestaat) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_TOCHNR2AO", DhDbLogSeverity.Waarschuwing,
                AlgObjNam + " heeft alleen in VNA VolgNr=" + ArchVnr.ToString() + ", zou geen VolgNr moeten hebben,pop=" + AlgObAct.Populariteit.ToString() + ",AoTp=" + AlgObAct.MaakAlgObjTypeStr());
            } else if (!DbVnrBestaat && AlgObjIsKandVgDavw) {
              if (ArchVnrBestaat) {
                if (GeefErrorVoorOntbrekendeVolgNrs) {
                  AantError++;
                  DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_ONTBRVNR1AO", DhDbLogSeverity.Emergency,
                    AlgObjNam + " zou in DB VolgNr moeten hebben, in VNA heeft hij al VolgNr " + ArchVnr.ToString());
                }
                // Reuse needs no new VolgNrs row, because VNA already maps this id to ArchVnr; the
                // fill only adds an archive row and writes the number into the main database.
                AlgId_UitGat.Add(AlgObAct.Id);
                AlgVnr_UitGat.Add(ArchVnr);
              } else {
                if (GeefErrorVoorOntbrekendeVolgNrs) {
                  AantError++;
                  DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_ONTBRVNR2AO", DhDbLogSeverity.Emergency,
                    AlgObjNam + " zou in DB VolgNr moeten hebben, in VNA heeft hij ook nog geen VolgNr");
                }
                // AlgNextGaat only moves forward, so all gaps are handed out in one left-to-right
                // sweep over the array. In the example the first two records without a number get
                // 3 and 5. Gaps handed out here are not written into the array; the pointer step
                // past each one is what stops it being handed out twice.
                if (AlgAantHerlaadGaten > 0) {
                  while (AlgNextGaat <= AlgHwm && AlgVolgRecHerladen[AlgNextGaat] != Guid.Empty) {
                    AlgNextGaat++;
                  }
                  DhDbLog.LogAssert(AlgNextGaat <= AlgHwm, "VOLGNRS_CHEVLAVNRS_GATPTR1AO");
                  DhDbLog.LogAssert(AlgVolgRecHerladen[AlgNextGaat] == Guid.Empty, "VOLGNRS_CHEVLAVNRS_GATPTR2AO");
                  AlgId_OpGat.Add(AlgObAct.Id);
                  AlgVnr_OpGat.Add((uint)AlgNextGaat);
                  AlgAantHerlaadGaten--;
                  AlgNextGaat++;
                } else {
                  // Steps the new mark past numbers already archived above the old mark. In the
                  // example the third record gets 6; the fourth would skip 7, which is in
                  // AlgGatenDic, and get 8.
                  do {
                    AlgNieuwHwm++;
                  } while (AlgGatenDic.ContainsKey(AlgNieuwHwm));
                  AlgId_Nieuw.Add(AlgObAct.Id);
                  AlgVnr_Nieuw.Add(AlgNieuwHwm);
                }
              }
            }
            // Numbers above the mark are only warned about, never counted as errors; the message
            // says whether VNA holds the same number.
            if (DbVnr > AlgHwm) {
              if (AlgObjVnrGelijk) {
                DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM1AO", DhDbLogSeverity.Waarschuwing,
                  AlgObjNam + " heeft VolgNr=" + DbVnr.ToString() + " in DB en VNA groter dan HWM=" + AlgHwm.ToString());
              } else {
                DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM2AO", DhDbLogSeverity.Waarschuwing,
                  AlgObjNam + " heeft VolgNr=" + DbVnr.ToString() + " in DB groter dan HWM=" + AlgHwm.ToString());
              }
            }
            // Warns separately when only the archived number is above the mark, because equal
            // numbers were already reported in the message above.
            if (ArchVnr > AlgHwm && !AlgObjVnrGelijk) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM3AO", DhDbLogSeverity.Waarschuwing,
                AlgObjNam + " heeft VolgNr=" + ArchVnr.ToString() + " in VNA groter dan HWM=" + AlgHwm.ToString());
            }

          }
          // Reuse, gap and fresh assignments are counted separately; their sum decides whether any
          // filling is needed.
          int AlgAantTeVullen = AlgId_UitGat.Count + AlgId_OpGat.Count + AlgId_Nieuw.Count;
          // Counts the existing archived numbers that the new mark stepped over. In the example
          // the new mark is 8, two fresh numbers (6 and 8) were assigned, so (8 - 5) - 2 = 1
          // number, 7, was skipped.
          AlgAantIgnoreerBig = (int)(AlgNieuwHwm - AlgHwm) - AlgId_Nieuw.Count;
          DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_VULSTATAO", DhDbLogSeverity.Normaal,
            "Bij evt. aanvullen VolgNrs voor AlgObjecten: #TeVullen=" + AlgAantTeVullen.ToString() +
            " #ReuseEigenVolgNr=" + AlgId_UitGat.Count.ToString() + " #GatenTeVullen= " + AlgId_OpGat.Count.ToString() +
            " #NewVolgNrs>HWM=" + AlgId_Nieuw.Count.ToString() +
            " #NewHWM=" + AlgNieuwHwm.ToString() + " #Skipped>HWM=" + AlgAantIgnoreerBig.ToString());
          //totaal aantal te vullen (is vast te stellen na de lus)
          AantTeVullen += (UInt64)AlgAantTeVullen;

          // Same classification as for AlgObjects, with ushort numbers and the Item arrays; only
          // the candidate rule differs.
          foreach (KeyValuePair<Guid, DhDbItemRec> ItmMe in HC.MemDbpManager.ItemSet.DHash) {
            DhDbItemRec ItmAct = ItmMe.Value;
            string ItmNam = "Item-" + ItmAct.MaakItemStr();

            //gegevens (2 vnrs) en berekening
            ushort DbVnr = ItmAct.VolgNr;
            bool DbVnrBestaat = (DbVnr != 0);
            ushort ArchVnr;
            bool ArchVnrBestaat;
            if (ItmId_Endic.TryGetValue(ItmAct.Id, out ArchVnr)) {
              ArchVnrBestaat = true;
            } else {
              ArchVnr = 0;
              ArchVnrBestaat = false;
            }
            bool ItmVnrGelijk = (DbVnr == ArchVnr);
            bool ItmIsKandVgDavw;
            // Items qualify by type alone: only Eigenschap, Eis and Opbouw should carry a number,
            // and Populariteit plays no part.
            if (ItmAct.ItemType == DhDbItemType.Eigenschap || ItmAct.ItemType == DhDbItemType.Eis || ItmAct.ItemType == DhDbItemType.Opbouw) {
              ItmIsKandVgDavw = true;
            } else {
              ItmIsKandVgDavw = false;
            }

            //checken      tegenstrijdig, foute beide       waarschuwing, redundant
            if (DbVnrBestaat && ArchVnrBestaat && !ItmVnrGelijk) {
              AantError++;
              string s = ItmNam + " heeft in DB Volgnr=" + DbVnr.ToString() + " en in VNA " + ArchVnr.ToString();
              if (ItmIsKandVgDavw) {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDIFF1IT", DhDbLogSeverity.Fataal, s);
              } else {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDIFF2IT", DhDbLogSeverity.Fataal, s + ", zou geen VolgNr moeten hebben");
              }
            } else if (DbVnrBestaat && !ArchVnrBestaat) {
              AantError++;
              string s = ItmNam + " heeft in DB Volgnr=" + DbVnr.ToString() + " en geen VolgNr in VNA";
              if (ItmIsKandVgDavw) {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDBNTVNA1IT", DhDbLogSeverity.Fataal, s);
              } else {
                DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_NRDBNTVNA2IT", DhDbLogSeverity.Fataal, s + ", zou geen VolgNr moeten hebben");
              }
            } else if (DbVnrBestaat && !ItmIsKandVgDavw && ArchVnrBestaat && ItmVnrGelijk) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_TOCHNR1IT", DhDbLogSeverity.Waarschuwing,
                ItmNam + " heeft in VNA en DB VolgNr=" + DbVnr.ToString() + ", zou geen VolgNr moeten hebben, ItemTp=" + ItmAct.MaakItemTypeStr());
            } else if (!DbVnrBestaat && !ItmIsKandVgDavw && ArchVnrBestaat) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_TOCHNR2IT", DhDbLogSeverity.Waarschuwing,
                ItmNam + " heeft alleen in VNA VolgNr=" + ArchVnr.ToString() + ", zou geen VolgNr moeten hebben, ItemTp=" + ItmAct.MaakItemTypeStr());
            } else if (!DbVnrBestaat && ItmIsKandVgDavw) {
              if (ArchVnrBestaat) {
                if (GeefErrorVoorOntbrekendeVolgNrs) {
                  AantError++;
                  DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_ONTBRVNR1IT", DhDbLogSeverity.Emergency,
                    ItmNam + " zou in DB VolgNr moeten hebben, in VNA heeft hij al VolgNr " + ArchVnr.ToString());
                }
                ItmId_UitGat.Add(ItmAct.Id);
                ItmVnr_UitGat.Add(ArchVnr);
              } else {
                if (GeefErrorVoorOntbrekendeVolgNrs) {
                  AantError++;
                  DhDbLog.LogError("VOLGNRS_CHEVLAVNRS_ONTBRVNR2IT", DhDbLogSeverity.Emergency,
                    ItmNam + " zou in DB VolgNr moeten hebben, in VNA heeft hij ook nog geen VolgNr");
                }
                if (ItmAantHerlaadGaten > 0) {
                  while (ItmNextGaat <= ItmHwm && ItmVolgRecHerladen[ItmNextGaat] != Guid.Empty) {
                    ItmNextGaat++;
                  }
                  DhDbLog.LogAssert(ItmNextGaat <= ItmHwm, "VOLGNRS_CHEVLAVNRS_GATPTR1IT");
                  DhDbLog.LogAssert(ItmVolgRecHerladen[ItmNextGaat] == Guid.Empty, "VOLGNRS_CHEVLAVNRS_GATPTR2IT");
                  ItmId_OpGat.Add(ItmAct.Id);
                  ItmVnr_OpGat.Add((ushort)ItmNextGaat);
                  ItmAantHerlaadGaten--;
                  ItmNextGaat++;
                } else {
                  do {
                    ItmNieuwHwm++;
                  } while (ItmGatenDic.ContainsKey(ItmNieuwHwm));
                  ItmId_Nieuw.Add(ItmAct.Id);
                  ItmVnr_Nieuw.Add(ItmNieuwHwm);
                }
              }
            }
            if (DbVnr > ItmHwm) {
              if (ItmVnrGelijk) {
                DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM1IT", DhDbLogSeverity.Waarschuwing,
                  ItmNam + " heeft VolgNr=" + DbVnr.ToString() + " in DB en VNA groter dan HWM=" + ItmHwm.ToString());
              } else {
                DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM2IT", DhDbLogSeverity.Waarschuwing,
                  ItmNam + " heeft VolgNr=" + DbVnr.ToString() + " in DB groter dan HWM=" + ItmHwm.ToString());
              }
            }
            if (ArchVnr > ItmHwm && !ItmVnrGelijk) {
              DhDbLog.LogWarning("VOLGNRS_CHEVLAVNRS_BIGRHWM3IT", DhDbLogSeverity.Waarschuwing,
                ItmNam + " heeft VolgNr=" + ArchVnr.ToString() + " in VNA groter dan HWM=" + ItmHwm.ToString());
            }

          }
          int ItmAantTeVullen = ItmId_UitGat.Count + ItmId_OpGat.Count + ItmId_Nieuw.Count;
          // The ushort operands are promoted to int, so the subtraction cannot wrap at the ushort
          // range.
          ItmAantIgnoreerBig = ItmNieuwHwm - ItmHwm - ItmId_Nieuw.Count;
          DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_VULSTATIT", DhDbLogSeverity.Normaal,
            "Bij evt. aanvullen VolgNrs voor Items: #TeVullen=" + ItmAantTeVullen.ToString() +
            " #ReuseEigenVolgNr=" + ItmId_UitGat.Count.ToString() + " #GatenTeVullen= " + ItmId_OpGat.Count.ToString() +
            " #NewVolgNrs>HWM=" + ItmId_Nieuw.Count.ToString() +
            " #NewHWM=" + ItmNieuwHwm.ToString() + " #Skipped>HWM=" + ItmAantIgnoreerBig.ToString());
          //totaal aantal te vullen (is vast te stellen na de lus)
          AantTeVullen += (UInt64)ItmAantTeVullen;

          // Four outcomes, of which only the last writes anything: filling not requested, any
          // error counted (including those the caller passed in), nothing to fill, or fill.
          if (!VulAan) {
            DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_ZALVUL1", DhDbLogSeverity.Normaal, "Zal niet aanvullen, is niet gevraagd, #fout=" + AantError.ToString());
          } else if (AantError > 0) {
            DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_ZALVUL2", DhDbLogSeverity.Normaal, "Zal niet aanvullen want er zijn fouten, #fout=" + AantError.ToString());
          } else if (AantTeVullen == 0) {
            DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_ZALVUL3", DhDbLogSeverity.Normaal, "Zal niet aanvullen want alles is al gevuld");
          } else {
            DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_ZALVUL4", DhDbLogSeverity.Normaal, "Zal aanvullen, er zijn geen fouten, timestamp=" + TimeStamp);
            if (!TestMetForceerDbUpdate) {
              // Raised before the first write and never cleared here, so the caller sees it set
              // even when a later step in the fill throws.
              ForceerCrash = true;
            }

            //current sessie afsluiten
            Cmd.CommandText = "update ArchiveerSessieAlgObject set isdecurrent=false where isdecurrent=true;";
            // The old AlgObject session stops being current and a new current row is added,
            // carrying the new HWM and the three assignment counts. Its status then steps through
            // HERBRUIK, VULGATEN, NEWNRS and GEVULD as phases run, and only the last step marks it
            // klaar, so the start check of the next run rejects a session left half done.
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_NOTCURAO",
              "AlgObj ArchSessie set niet-current");
            //current rijtje toevoegen
            Cmd.CommandText = "insert into ArchiveerSessieAlgObject values('" + TimeStamp + "'," +
              AlgNieuwHwm + "," + AlgId_UitGat.Count + "," + AlgId_OpGat.Count + "," + AlgId_Nieuw.Count + ",0," +
              AlgAantTeVullen + "," + AlgAantIgnoreerBig + ",true,false,'INIT');";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDCURAO",
              "AlgObj ArchSessie add current");

            // The reuse phase runs its writes without explicit begin/commit statements on either
            // database, unlike the two phases after it.
            if (AlgId_UitGat.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieAlgObject set status='HERBRUIK' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATHRBRKAO",
                "AlgObj ArchSessie set herbruik");
              for (int i = 0; i < AlgId_UitGat.Count; i++) {
                Guid AlgId = AlgId_UitGat[i];
                uint AlgVnr = AlgVnr_UitGat[i];
                DhDbAlgObjectRec DhDbAlgObjectRec;
                // The ids were collected while iterating this same dictionary, so the lookup finds
                // the record whose name, class, type and Populariteit are archived.
                HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgId, out DhDbAlgObjectRec);
                DhDbKlasseRec DhDbKlasseRec = DhDbAlgObjectRec.GeefKlasseRec();
                // Archive row: id, run timestamp, a running sequence number shared by all three
                // phases of this object kind, the record-type code, the name as parameter @naam,
                // the class enum name, the object type and Populariteit.
                Cmd.CommandText = "insert into ArchiefAlgObject values ('{" + AlgId + "}','" + TimeStamp + "',"
                  + AlgAantOpGatOfNieuw + "," + (int)DhDbArchiefRecordType.Hergebruik + ",@naam,'" + DhDbKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," +
                  (int)DhDbAlgObjectRec.AlgObjectType + "," + DhDbAlgObjectRec.Populariteit + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, DhDbAlgObjectRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHAO1",
                  "AlgObj add Archief record");
                // The parameter collection is emptied after each insert so the next
                // ParameterToevoegen call adds @naam to an empty collection again.
                Cmd.Parameters.Clear();
                AlgAantOpGatOfNieuw++;

                // The assigned number goes into the main database through the caller's Command and
                // DB, not through the VNA command.
                string VolgNrUpd = "update " + AlgTab.Naam + " set " + AlgVnrDBVeld.Naam + "=" + AlgVnr + " where " + AlgIdDBVeld.Naam + "='{" + AlgId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }

              }
            }
            // The gap phase writes in batches: a batch is opened when TraCount is 0 and committed
            // at 100 rows; a main-database transaction runs alongside only when IsVnaSsce is true.
            if (AlgId_OpGat.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieAlgObject set status='VULGATEN' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATVGATAO", "AlgObj ArchSessie set vulgaten");
              int TraCount = 0;
              for (int i = 0; i < AlgId_OpGat.Count; i++) {
                Guid AlgId = AlgId_OpGat[i];
                uint AlgVnr = AlgVnr_OpGat[i];
                DhDbAlgObjectRec DhDbAlgObjectRec;
                HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgId, out DhDbAlgObjectRec);
                DhDbKlasseRec DhDbKlasseRec = DhDbAlgObjectRec.GeefKlasseRec();
                // Each batch opens with an explicit VNA "begin transaction" and, for SQL Server CE
                // and Access main databases, a matching main-database transaction on the caller's
                // Command.
                if (TraCount == 0) { //start
                  Cmd.CommandText = "begin transaction;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.BeginTransactie(eDhDbTransactieContext.VolgNummersHc, TC, Command);
                    }
                  }
                }       //einde start
                Cmd.CommandText = "insert into VolgNrsAlgObject values ('{" + AlgId + "}'," + AlgVnr + ");";
                // The new VolgNrs row is what makes this id own the gap number in VNA, so the next
                // run sees the number as archived.
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDVNRAO2",
                  "AlgObj add VolgNr record");
                Cmd.CommandText = "insert into ArchiefAlgObject values ('{" + AlgId + "}','" + TimeStamp + "',"
                  + AlgAantOpGatOfNieuw + "," + (int)DhDbArchiefRecordType.GatVulling + ",@naam,'" + DhDbKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," +
                  (int)DhDbAlgObjectRec.AlgObjectType + "," + DhDbAlgObjectRec.Populariteit + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, DhDbAlgObjectRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHAO2",
                  "AlgObj add Archief record");
                Cmd.Parameters.Clear();
                AlgAantOpGatOfNieuw++;
                TraCount++;

                // After 100 rows the VNA batch and the paired main-database transaction are
                // committed, and TraCount is reset so the next row opens a new batch. Example: 250
                // gap rows commit at 100 and 200, and the remaining 50 are committed after the
                // loop.
                if (TraCount == 100) {
                  Cmd.CommandText = "commit;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                    }
                  }
                  TraCount = 0;
                }       //einde restart

                string VolgNrUpd = "update " + AlgTab.Naam + " set " + AlgVnrDBVeld.Naam + "=" + AlgVnr + " where " + AlgIdDBVeld.Naam + "='{" + AlgId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }
              }
              // Commits the last, partly filled batch; when the row count is a multiple of 100,
              // the in-loop commit already closed it and TraCount is 0.
              if (TraCount != 0) {
                Cmd.CommandText = "commit;";
                Db.QueryNietLees(Cmd);
                if (!TestMetForceerDbUpdate) {
                  if (IsVnaSsce) {
                    DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                  }
                }
              }
            }
            // Fresh numbers above the old mark follow the same batched pattern as the gap phase,
            // with record type NieuwVolgNr.
            if (AlgId_Nieuw.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieAlgObject set status='NEWNRS' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATNWNRAO", "AlgObj ArchSessie set newnrs");
              int TraCount = 0;
              for (int i = 0; i < AlgId_Nieuw.Count; i++) {
                Guid AlgId = AlgId_Nieuw[i];
                uint AlgVnr = AlgVnr_Nieuw[i];
                DhDbAlgObjectRec DhDbAlgObjectRec;
                HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgId, out DhDbAlgObjectRec);
                DhDbKlasseRec DhDbKlasseRec = DhDbAlgObjectRec.GeefKlasseRec();
                if (TraCount == 0) { //start
                  Cmd.CommandText = "begin transaction;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.BeginTransactie(eDhDbTransactieContext.VolgNummersHc, TC, Command);
                    }
                  }
                }       //einde start

                Cmd.CommandText = "insert into VolgNrsAlgObject values ('{" + AlgId + "}'," + AlgVnr + ");";
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDVNRAO3",
                  "AlgObj add VolgNr record");
                Cmd.CommandText = "insert into ArchiefAlgObject values ('{" + AlgId + "}','" + TimeStamp + "',"
                  + AlgAantOpGatOfNieuw + "," + (int)DhDbArchiefRecordType.NieuwVolgNr + ",@naam,'" + DhDbKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," +
                  (int)DhDbAlgObjectRec.AlgObjectType + "," + DhDbAlgObjectRec.Populariteit + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, DhDbAlgObjectRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHAO3",
                  "AlgObj add Archief record");
                Cmd.Parameters.Clear();
                AlgAantOpGatOfNieuw++;
                TraCount++;

                if (TraCount == 100) {
                  Cmd.CommandText = "commit;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                    }
                  }
                  TraCount = 0;
                }       //einde restart

                string VolgNrUpd = "update " + AlgTab.Naam + " set " + AlgVnrDBVeld.Naam + "=" + AlgVnr + " where " + AlgIdDBVeld.Naam + "='{" + AlgId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }
              }
              if (TraCount != 0) {
                Cmd.CommandText = "commit;";
                Db.QueryNietLees(Cmd);
                if (!TestMetForceerDbUpdate) {
                  if (IsVnaSsce) {
                    DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                  }
                }
              }
            }
            // GEVULD marks all AlgObject phases done before the Item session is switched over.
            Cmd.CommandText = "update ArchiveerSessieAlgObject set status='GEVULD' where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATGVULAO", "AlgObj ArchSessie set gevuld");

            // Items get their own new current session with the same timestamp, so the next run's
            // check that both current sessions share one timestamp still holds.
            Cmd.CommandText = "update ArchiveerSessieItem set isdecurrent=false where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_NOTCURIT",
              "Item ArchSessie set niet-current");
            Cmd.CommandText = "insert into ArchiveerSessieItem values('" + TimeStamp + "'," + ItmNieuwHwm +
              "," + ItmId_UitGat.Count + "," + ItmId_OpGat.Count + "," + ItmId_Nieuw.Count + ",0," +
              ItmAantTeVullen + "," + ItmAantIgnoreerBig + ",true,false,'INIT');";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDCURIT",
              "Item ArchSessie add current");
            if (ItmId_UitGat.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieItem set status='HERBRUIK' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATHRBRKIT",
                "Item ArchSessie set herbruik");
              for (int i = 0; i < ItmId_UitGat.Count; i++) {
                Guid ItmId = ItmId_UitGat[i];
                ushort ItmVnr = ItmVnr_UitGat[i];
                DhDbItemRec itemRec;
                HC.MemDbpManager.ItemSet.DHash.TryGetValue(ItmId, out itemRec);
                DhDbKlasseRec klasseRec = itemRec.HoortBijKlasse;
                // The literal record-type codes 0, 1 and 2 used in the three Item phases equal
                // Hergebruik, GatVulling and NieuwVolgNr. Item archive rows take the class from
                // HoortBijKlasse and carry no Populariteit column.
                Cmd.CommandText = "insert into ArchiefItem values ('{" + ItmId + "}','"
                  + TimeStamp + "'," + ItmAantOpGatOfNieuw + "," + 0
                  + ",@naam,'" + klasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," + (int)itemRec.ItemType + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, itemRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHIT1",
                  "Item add Archief record");
                Cmd.Parameters.Clear();
                ItmAantOpGatOfNieuw++;

                string VolgNrUpd = "update " + ItmTab.Naam + " set " + ItmVnrDBVeld.Naam + "=" + ItmVnr + " where " + ItmIdDBVeld.Naam + "='{" + ItmId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }

              }
            }
            // Same gap-phase batching as for AlgObjects, with its own TraCount and the Item
            // sequence counter.
            if (ItmId_OpGat.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieItem set status='VULGATEN' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATVGATIT",
                "Item ArchSessie set vulgaten");
              int TraCount = 0;
              for (int i = 0; i < ItmId_OpGat.Count; i++) {
                Guid ItmId = ItmId_OpGat[i];
                ushort ItmVnr = ItmVnr_OpGat[i];
                DhDbItemRec itemRec;
                HC.MemDbpManager.ItemSet.DHash.TryGetValue(ItmId, out itemRec);
                DhDbKlasseRec klasseRec = itemRec.HoortBijKlasse;
                if (TraCount == 0) { //start
                  Cmd.CommandText = "begin transaction;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.BeginTransactie(eDhDbTransactieContext.VolgNummersHc, TC, Command);
                    }
                  }
                }       //einde start

                Cmd.CommandText = "insert into VolgNrsItem values ('{" + ItmId + "}'," + ItmVnr + ");";
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDVNRIT2",
                  "Item add VolgNr record");
                Cmd.CommandText = "insert into ArchiefItem values ('{" + ItmId + "}','"
                  + TimeStamp + "'," + ItmAantOpGatOfNieuw + "," + 1
                  + ",@naam,'" + klasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," + (int)itemRec.ItemType + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, itemRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHIT2",
                  "Item add Archief record");
                Cmd.Parameters.Clear();
                ItmAantOpGatOfNieuw++;
                TraCount++;

                if (TraCount == 100) {
                  Cmd.CommandText = "commit;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                    }
                  }
                  TraCount = 0;
                }       //einde restart

                string VolgNrUpd = "update " + ItmTab.Naam + " set " + ItmVnrDBVeld.Naam + "=" + ItmVnr + " where " + ItmIdDBVeld.Naam + "='{" + ItmId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }
              }
              if (TraCount != 0) {
                Cmd.CommandText = "commit;";
                Db.QueryNietLees(Cmd);
                if (!TestMetForceerDbUpdate) {
                  if (IsVnaSsce) {
                    DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                  }
                }
              }
            }
            // Fresh Item numbers above the old mark, batched in the same way; the new Item HWM was
            // already fixed during classification.
            if (ItmId_Nieuw.Count != 0) {
              Cmd.CommandText = "update ArchiveerSessieItem set status='NEWNRS' where isdecurrent=true;";
              Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATNWNRIT",
                "Item ArchSessie set newnrs");
              int TraCount = 0;
              for (int i = 0; i < ItmId_Nieuw.Count; i++) {
                Guid ItmId = ItmId_Nieuw[i];
                ushort ItmVnr = ItmVnr_Nieuw[i];
                DhDbItemRec itemRec;
                HC.MemDbpManager.ItemSet.DHash.TryGetValue(ItmId, out itemRec);
                DhDbKlasseRec klasseRec = itemRec.HoortBijKlasse;
                if (TraCount == 0) { //start
                  Cmd.CommandText = "begin transaction;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.BeginTransactie(eDhDbTransactieContext.VolgNummersHc, TC, Command);
                    }
                  }
                }       //einde start

                Cmd.CommandText = "insert into VolgNrsItem values ('{" + ItmId + "}'," + ItmVnr + ");";
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDVNRIT3",
                  "Item add VolgNr record");
                Cmd.CommandText = "insert into ArchiefItem values ('{" + ItmId + "}','"
                  + TimeStamp + "'," + ItmAantOpGatOfNieuw + "," + 2
                  + ",@naam,'" + klasseRec.KlasseBasisRec.KlasseEnum.ToString() + "'," + (int)itemRec.ItemType + ");";
                DhDbSqlBouwer.ParameterToevoegen(Cmd, "naam", DbType.String, itemRec.Naam);
                Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_ADDARCHIT3",
                  "Item add Archief record");
                Cmd.Parameters.Clear();
                ItmAantOpGatOfNieuw++;
                TraCount++;

                if (TraCount == 100) {
                  Cmd.CommandText = "commit;";
                  Db.QueryNietLees(Cmd);
                  if (!TestMetForceerDbUpdate) {
                    if (IsVnaSsce) {
                      DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                    }
                  }
                  TraCount = 0;
                }       //einde restart

                string VolgNrUpd = "update " + ItmTab.Naam + " set " + ItmVnrDBVeld.Naam + "=" + ItmVnr + " where " + ItmIdDBVeld.Naam + "='{" + ItmId + "}';";
                if (!TestMetForceerDbUpdate) {
                  Command.CommandText = VolgNrUpd;
                  DB.QueryNietLees(Command, 1);
                }
              }
              if (TraCount != 0) {
                Cmd.CommandText = "commit;";
                Db.QueryNietLees(Cmd);
                if (!TestMetForceerDbUpdate) {
                  if (IsVnaSsce) {
                    DB.Commit(eDhDbTransactieContext.VolgNummersHc, TC);
                  }
                }
              }
            }
            Cmd.CommandText = "update ArchiveerSessieItem set status='GEVULD' where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATGVULIT", "Item ArchSessie set gevuld");

            // The admin table gets the new marks only after all archive and main-database writes,
            // so an earlier failure leaves the old marks in place.
            HC.MemDbpManager.VolgNrAdminTabelSchrijfWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject, AlgNieuwHwm.ToString(), DB, Command);
            HC.MemDbpManager.VolgNrAdminTabelSchrijfWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmItem, ItmNieuwHwm.ToString(), DB, Command);
            // Clears the status on both current sessions and then sets klaar, which the next run's
            // start check requires.
            Cmd.CommandText = "update ArchiveerSessieAlgObject set status=null where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATNULLAO", "AlgObj ArchSessie set null");
            Cmd.CommandText = "update ArchiveerSessieItem set status=null where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATNULLIT", "Item ArchSessie set null");
            Cmd.CommandText = "update ArchiveerSessieAlgObject set klaar=true where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATKLARAO", "AlgObj ArchSessie set klaar");
            Cmd.CommandText = "update ArchiveerSessieItem set klaar=true where isdecurrent=true;";
            Db.QueryNietLees(Cmd, true, 1, "VOLGNRS_CHEVLAVNRS_STATKLARIT", "Item ArchSessie set klaar");

            DhDbLog.LogTrace("VOLGNRS_CHEVLAVNRS_KLARVUL", DhDbLogSeverity.Normaal, "Klaar met aanvullen, timestamp=" + TimeStamp);
          }
        
        } catch (Exception E1) {
          // Every failure while VNA is open is wrapped here, including the DhDbExceptions raised
          // by the checks above, and is wrapped again by the outer catch.
          throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_COMMFAAL", DhDbLogSeverity.Fatal,
            "Checken en evt. aanvullen VolgNrs faalt", E1);
        } finally {
          // Cmd is disposed through its owning Db; Db can only be non-null here, because the inner
          // try is entered after construction.
          if (Db != null) Db.DisposeCommand(Cmd);
        }
      } catch (Exception E) {
        // Covers failures while constructing VNA and the already wrapped inner exceptions, so the
        // caller always receives a VNADBFAAL exception.
        throw new DorviNo.DhDbException("VOLGNRS_CHEVLAVNRS_VNADBFAAL", DhDbLogSeverity.Fatal,
          "Checken en evt. aanvullen VolgNrs faalt", E);
      } finally {
        // Closes VNA whether the pass succeeded or threw, after the inner finally has disposed the
        // command.
        if (Db != null) Db.Close(true, true, true);
      }
    }
  }
}
