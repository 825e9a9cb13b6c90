/*
 * Keeps an in-memory index from NL-SfB codes, encoded as Int16 ICodes, to the AlgObject records
 * that carry them, and keeps the database table of those code rows in line with the objects'
 * property values. The index is a list of DhDbNlsfbIndex entries in ascending ICode order. Each
 * entry points at the first slot of its group in AlgObjectenMetNlsfb, and a sentinel entry closes
 * the list. The index is filled from SQL rows through VerwerkGelezenRecord, from a bin file
 * through BinRead, or after VulNlsfbTabelInDatabasePartitie has checked and rewritten the table,
 * and MaakAdministratieAf has to run after each fill before BepaalIndexRange is used.
 * MaakNlsfbIcode turns a code string into a base-11 number plus the numbers of its prefixes, and
 * BepaalIndexRange uses them to find the slots of a code, its prefixes and its extensions. The Bin
 * methods write the index and build or apply delta files by merging streams ordered by ICode and,
 * within an ICode, by object id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Collections;

using DorviNo;
using LorsaLin;
using ValleZa;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Memory-DB 'NLsfbAdmin' bevat allerlei informatie die op de NLsfb-records
  /// in de Database berust. Deze informatie zit in een dynamische set.
  /// NaastDe Database Table NLsfb.
  /// </summary>
  internal class DhDbNlsfbAdmin
  {
    // Deze const wordt gebruikt om NLsfb Codes uit elkaar te houden.
    // DIT MAG NOOIT VERANDEREN!!
    private const char BAR = '|';

    // Lead characters voor opnemen Codes in dso col DhDo.ElemntLgrCod
    // DIT MAG NOOIT VERANDEREN!!
    private const char WaardeLeadChar = 'w';
    /// <summary>
    /// Each entry in NlsfbVanDoHash is one of these lead characters followed by a '|'-delimited
    /// code list such as "w|21.3|": 'w' marks a code from the property value and 'b' marks the
    /// codes of the property range.
    /// </summary>
    private const char BereikLeadChar = 'b';
    /// <summary>
    /// 'd' marks a code taken from the default value; it is stored only for a (groeps)kenmerk DO
    /// that has no range.
    /// </summary>
    private const char DefaultWaardeLeadChar = 'd';

    /// <summary>
    /// Hash value for an object whose NL-SfB data is faulty or not yet proven valid; entries
    /// holding it are left out of the narrowing checks. It is stored first for every DO of a
    /// kenmerk incorporated in a BO and is overwritten once a value, default or range parses
    /// without error.
    /// </summary>
    private const String FOUT_IN_NLSFB = "FOUT_IN_NLSFB";
    /// <summary>
    /// Special code that marks the object to be skipped. It is only accepted on a DO of the item's
    /// own base DOT, and it never produces a table row.
    /// </summary>
    private const String TE_SKIPPEN_NLSFB_CODE = "--";

    /// <summary>
    /// Longest accepted code string. MaakNlsfbIcode also rejects lengths 1 and 3 and codes whose
    /// third character is not '.', so the accepted numeric shapes are "21", "21.3" and "21.34".
    /// </summary>
    private const Int32 MAX_NLSFB_CODE_LEN = 5;
    private const Int32 MAX_NLSFB_AANT_RANGES = 4;
    /// <summary>
    /// Initial capacity of the list built by MaakNlsfbIcode: at most three prefix codes plus the
    /// lower and the upper bound. For example, "21.34" yields prefixes 2, 21 and 21.3.
    /// </summary>
    private const Int32 MAX_NLSFB_AANT_IN_LIST = 5;
    /// <summary>
    /// Each digit position is one base-11 digit. Characters '0'..'9' are stored as 1..10, and 0
    /// means there is no character at that position. Four digit positions give at most
    /// 10*1331+10*121+10*11+10 = 14640, which fits in an Int16.
    /// </summary>
    private const Int32 NLSFB_MULT_FACTOR = 11;
    /// <summary>
    /// Index in the code string that must hold '.'. The encoding skips this position, and
    /// MaakNlsfbString puts the dot back.
    /// </summary>
    private const Int32 NLSFB_PUNT_POSITIE = 2;

    /// <summary>
    /// One row to insert into the NL-SfB table: the object, the ICode of one code (the code itself,
    /// not its prefixes) and whether that code came from a range rather than from a single value.
    /// </summary>
    private class DhDbNlsfbIcodeInfo
    {
      internal DhDbAlgObjectRec AoRec;
      internal Int16 ICode;
      internal Boolean VanBereik;
    }

    /// <summary>
    /// It has no initializer and the empty static constructor does not assign it, so it is false.
    /// VulNlsfbTabelInDatabasePartitie therefore writes only when no errors were counted, and it
    /// deletes the old rows up front only when NLSFB_INFO_FORCEER_NIEUW is set.
    /// </summary>
    private static readonly Boolean GENEREER_OOK_BIJ_FOUTEN;
    //---------------------
    static DhDbNlsfbAdmin()
    //---------------------
    {
    }

    /// <summary>
    /// One entry per distinct ICode, in the order the rows were read. EersteIndex is the first slot
    /// of that ICode's group in AlgObjectenMetNlsfb. MaakAdministratieAf appends a sentinel whose
    /// EersteIndex is the used length, so group i ends at entry i+1's EersteIndex minus one.
    /// </summary>
    internal List<DhDbNlsfbAdmin.DhDbNlsfbIndex> NlsfbIndexLijst;
    /// <summary>
    /// Objects grouped by ICode in index order. An object appears once per code row, so a range
    /// with several codes places it in several groups. Slots of removed objects are nulled, and
    /// slots past the used length stay null when rows referred to unknown objects.
    /// </summary>
    internal DhDbAlgObjectRec[] AlgObjectenMetNlsfb;
    /// <summary>
    /// Number of filled slots in AlgObjectenMetNlsfb, including slots that
    /// VerwijderAlgObjectUitNlsfbAdmin nulls later.
    /// </summary>
    internal Int32 NuttigeLengteVanAlgObjectenMetNlsfb;
    /// <summary>
    /// Count of the slots nulled by VerwijderAlgObjectUitNlsfbAdmin. BinWrite subtracts it from the
    /// total and, when it is not zero, recounts each group while skipping nulls.
    /// </summary>
    internal Int32 AantVerwijderdeAlgObjectenMetNlsfb;
    /// <summary>
    /// ICode of the middle real index entry, set by MaakAdministratieAf. BepaalIndexRange compares
    /// the midpoint of a query with it to decide which bound to search first.
    /// </summary>
    private Int16 MiddenICodeInAdmin;
    internal DhDbMemDbpManager MemDbpManager;

    //-------------------------------------------------------------
    internal DhDbNlsfbAdmin(DhDbMemDbpManager MemDbpManager)
    //-------------------------------------------------------------
    {
      this.MemDbpManager = MemDbpManager;
    }

    //-------------------------------------------------------------------------
    internal void ResetEnLeesNlsfbAdminInVanuitSqlServerCe(List<ValleZa.DhDbTabel> DataModelTabellen, AldeRenTijdStatistiek TijdStats, DhDbKluisDatabase DB, SqlCeCommand Command, Boolean LeesTabellenOnGesorteerdIn)
    //-------------------------------------------------------------------------
    {
      // Without TijdStats, progress goes to the trace log. With it, each step is recorded under
      // the "NL-SfB" key, starting at 0.
      if (TijdStats == null) {
        DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADMS_START", DhDbLogSeverity.Audit, "Start vullen NL-SfB-administratie in memory-DB");
      }
      else {
        TijdStats.Add("NL-SfB", 0);
      };

      Boolean isMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
      DhDbKluis2Manager.eDhDbDatabaseSoort DbType = DB.DbSoort;

      // Clears NlsfbCodeOorsprong on the objects of the previous fill. VerwerkGelezenRecord
      // asserts that an object reached through a value row still has origin Geen.
      this.ResetNlsfbAdmin();

      // Uses the same table and column positions as ResetEnLeesNlsfbAdminInNormaal and
      // VulNlsfbTabelInDatabasePartitie. In a multi-partition database only the rows of this
      // partition, identified by HPidStr, are read.
      ValleZa.DhDbTabel t = DataModelTabellen[12];
      String FromClause = " FROM " + t.Naam;
      if (isMultiPartitieDb) {
        ValleZa.DhDbVeld clskVeld = t.Velden[2];
        FromClause += " WHERE " + clskVeld.Naam + "=" + MemDbpManager.HPidStr;
      }
      Command.CommandType = CommandType.Text;
      // The row count sizes AlgObjectenMetNlsfb before reading and is also the bound checked
      // afterwards. Rows beyond it make the load fail instead of overrunning the array.
      Command.CommandText = "SELECT COUNT(*)" + FromClause + ";";
      Int32 actualLen = DB.QueryLeesScalarInt(Command);
      this.InitialiseerNlsfbAdmin(-1, actualLen);

      // Progress is reported each time i reaches the next multiple of stapVolume, as
      // BepaalTraceStapVolume gives it for this row count.
      Int32 stapVolume = DhDbMemDbpManager.BepaalTraceStapVolume(actualLen);
      Int32 volgendeStap = stapVolume;

      Int32 i = 0;
      // Int16.MaxValue as the previous ICode makes the first row open a new index entry. The
      // sentinel uses the same value.
      Int16 prevICode = Int16.MaxValue;
      Int32 telRijen = 0;
      Int32 telAlgObjectenMetNlsfb = 0;
      Int32 teller = 0;

      // In the multi-partition layout each row has four values, and the extra one shifts the ICode
      // and the flag one place to the right (see Diff in VerwerkGelezenRecord). ORDER BY on the
      // ICode column delivers the rows grouped by ICode, which the grouping in
      // VerwerkGelezenRecord needs.
      if (isMultiPartitieDb) {
        Int32 aantVredlden = 4;
        ValleZa.DhDbVeld icodVeld = t.Velden[3];
        Command.CommandText = "SELECT *" + FromClause + " ORDER BY " + icodVeld.Naam + ";";
        Command.CommandType = CommandType.Text;

        SqlCeResultSet rs = null;
        Object[] Velden = new Object[aantVredlden];
        try {
          rs = Command.ExecuteResultSet(ResultSetOptions.None);
          Boolean more = rs.Read();
          while (more) {
            i++;
            // i is raised before this check, so it ends at actualLen + 1 when the table holds more
            // rows than were counted, and the check after the loop turns that into an exception.
            if (i > actualLen) {
              break;
            }
            rs.GetValues(Velden);

            // prevICode and the three counters persist across rows. Rows with the same ICode must
            // therefore come one after another, or that ICode gets several index entries.
            VerwerkGelezenRecord(Velden, DbType, ref prevICode, ref telRijen, ref telAlgObjectenMetNlsfb, ref teller);

            if (i == volgendeStap) {
              if (TijdStats == null) {
                DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADMS_RECGOON", DhDbLogSeverity.Detail
                  , "Aantal NL-SfB-records verwerkt: " + i.ToString());
              }
              else {
                TijdStats.Add("NL-SfB", i);
              }
              volgendeStap += stapVolume;
            }

            more = rs.Read();
          }
          if (TijdStats != null) {
            // A final entry records the total number of rows read.
            TijdStats.Add("NL-SfB", i);
          };
        }
        catch (Exception ex) {
          // Any failure while reading, including an exception from VerwerkGelezenRecord, is
          // wrapped with this error code. The finally block still closes the result set.
          throw new DhDbException("NLFSBADM_RLSNLSFBADMS_RESSETERR", DhDbLogSeverity.Error, "Inlezen NL-SfB-records faalt", ex);
        }
        finally {
          // IndexName is cleared on the shared Command so that a later use of it does not inherit
          // the index name that the other branch sets.
          Command.IndexName = null;
          if (rs != null) {
            rs.Close();
            rs.Dispose();
          }
        }
      }
      else {
        // Single-partition layout with three values per row. The rows are read with TableDirect
        // straight from the table through the index named here, so they arrive in that index's
        // order rather than through a SELECT with ORDER BY.
        Int32 aantVredlden = 3;
        Command.CommandText = t.Naam;
        Command.CommandType = CommandType.TableDirect;
        Command.IndexName = "ind_nsfb_icod";

        SqlCeResultSet rs = null;
        Object[] Velden = new Object[aantVredlden];
        try {
          rs = Command.ExecuteResultSet(ResultSetOptions.None);
          Boolean more = rs.Read();
          while (more) {
            i++;
            if (i > actualLen) {
              break;
            }
            rs.GetValues(Velden);

            VerwerkGelezenRecord(Velden, DbType, ref prevICode, ref telRijen, ref telAlgObjectenMetNlsfb, ref teller);

            if (i == volgendeStap) {
              if (TijdStats == null) {
                DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADMS_RECGOON", DhDbLogSeverity.Detail
                 , "Aantal NL-SfB-records verwerkt: " + i.ToString());
              }
              else {
                TijdStats.Add("NL-SfB", i);
              }
              volgendeStap += stapVolume;
            }

            more = rs.Read();
          }
          if (TijdStats != null) {
            TijdStats.Add("NL-SfB", i);
          };
        }
        catch (Exception ex) {
          throw new DhDbException("NLFSBADM_RLSNLSFBADMS_RESSETERR", DhDbLogSeverity.Error, "Inlezen NL-SfB-records faalt", ex);
        }
        finally {
          Command.IndexName = null;
          if (rs != null) {
            rs.Close();
            rs.Dispose();
          }
        }
      }

      // Fewer rows than counted means that reading stopped early or the table changed in between;
      // both counts go into the message.
      if (i < actualLen) {
        throw new DhDbException("NLFSBADM_RLSNLSFBADMS_ITEMOP", DhDbLogSeverity.Error
                                , "Te weinig NL-SfB-records gelezen: " + i.ToString()
                                + " ipv " + actualLen.ToString());
      }
      if (i > actualLen) {
        throw new DhDbException("NLFSBADM_RLSNLSFBADMS_ITEMMEER", DhDbLogSeverity.Error
                                , "Te veel NL-SfB-records gelezen: meer dan " + actualLen.ToString());
      }
      // telRijen counts only rows whose object was found, so the used length can be smaller than
      // the array length when rows were skipped as unknown.
      this.NuttigeLengteVanAlgObjectenMetNlsfb = telRijen;
      // The sentinel and the middle ICode must exist before SorteerAlgObjectenPerIcode runs,
      // because it reads each group's end from the entry after it.
      MaakAdministratieAf();

      this.SorteerAlgObjectenPerIcode(LeesTabellenOnGesorteerdIn);

      // Count - 1 leaves out the sentinel.
      DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADMS_END", DhDbLogSeverity.Audit
                       , "NL-SfB-administratie in memory-DB gevuld met " + this.NuttigeLengteVanAlgObjectenMetNlsfb.ToString()
                       + " codes (" + (this.NlsfbIndexLijst.Count - 1).ToString()
                       + " unieke) voor " + telAlgObjectenMetNlsfb.ToString()
                       + " AlgObj, #rec met onbekend AlgObj=" + teller.ToString());
    }

    //---------------------------------------------------------
    internal void InitialiseerNlsfbAdmin(Int32 AantICodes, Int32 AantAoRecordsMetNlsfb)
    //---------------------------------------------------------
    {
      // A negative count means the number of ICodes is not known in advance, as when reading from
      // SQL. Otherwise one extra slot is reserved for the sentinel.
      if (AantICodes < 0) {
        this.NlsfbIndexLijst = new List<DhDbNlsfbIndex>();
      }
      else {
        this.NlsfbIndexLijst = new List<DhDbNlsfbIndex>(AantICodes + 1);
      }
      // Sized to the number of rows expected; slots stay null until they are filled.
      this.AlgObjectenMetNlsfb = new DhDbAlgObjectRec[AantAoRecordsMetNlsfb];
      this.NuttigeLengteVanAlgObjectenMetNlsfb = 0;
      this.AantVerwijderdeAlgObjectenMetNlsfb = 0;
      this.MiddenICodeInAdmin = 0;
    }

    //-----------------------------------------------------------------------
    private void SorteerAlgObjectenPerIcode(Boolean LeesTabellenOnGesorteerdIn)
    //-----------------------------------------------------------------------
    {
      // As in the other sets, the objects per ICode are sorted by id inside each group when the
      // flag is false (sorted reading requested). The bin-file merges compare object ids in order.
      if (!LeesTabellenOnGesorteerdIn) {
        // The array is copied into a list because List.Sort can sort a sub-range with a comparer.
        // Each group is sorted on its own, so the ICode order of the groups is kept.
        DhDbCompareAlgObjectsOpId Sorterer = new DhDbCompareAlgObjectsOpId();
        List<DhDbAlgObjectRec> TmpLijst = new List<DhDbAlgObjectRec>(this.AlgObjectenMetNlsfb.Length);
        TmpLijst.InsertRange(0, this.AlgObjectenMetNlsfb);

        for (Int32 i = 0; i < this.NlsfbIndexLijst.Count - 1; i++) {
          Int32 Index = this.NlsfbIndexLijst[i].EersteIndex;
          // The group size is the next entry's first slot minus this entry's first slot. For
          // example, EersteIndex 4 followed by 7 gives slots 4..6, so Aantal is 3. The sentinel
          // closes the last group, and a group of one needs no sort.
          Int32 Aantal = this.NlsfbIndexLijst[i + 1].EersteIndex - 1 - Index + 1;
          if (Aantal > 1) {
            TmpLijst.Sort(Index, Aantal, Sorterer);
          }
        }
        // The sorted list replaces the array with the same length, including any trailing null
        // slots.
        this.AlgObjectenMetNlsfb = TmpLijst.ToArray();
      }
    }

    //----------------------------------------------------------------------------------------
    private static Int32 CompareOirQItemsOpItemId(DhDbQueueItem QI1, DhDbQueueItem QI2)
    //----------------------------------------------------------------------------------------
    {
      // Orders queue items whose Data is a DhDbOpbouwItemRelatieRec by the Id of the item record
      // at the head of its QHoortBijItem queue.
      DhDbOpbouwItemRelatieRec Oir1 = (DhDbOpbouwItemRelatieRec)QI1.Data;
      DhDbOpbouwItemRelatieRec Oir2 = (DhDbOpbouwItemRelatieRec)QI2.Data;
      DhDbItemRec HoortBijIt1 = (DhDbItemRec)Oir1.QHoortBijItem.QHead.Data;
      DhDbItemRec HoortBijIt2 = (DhDbItemRec)Oir2.QHoortBijItem.QHead.Data;

      return HoortBijIt1.Id.CompareTo(HoortBijIt2.Id);
    }

    //-----------------------------------------------------------------------------------------
    internal Int32 VulNlsfbTabelInDatabasePartitie(DhDbKluisDatabase DB, DbCommand Command)
    //-----------------------------------------------------------------------------------------
    {
      // Walks every NL-SfB special item and each property on it, and checks value, range and
      // default against the rules below. It collects one DhDbNlsfbIcodeInfo per valid code and
      // returns the number of errors counted. The table is rewritten and the administration
      // reloaded only when filling is enabled and no error was counted.
      DhDbLog.LogTrace("NLFSBADM_VNLSFBT_START", DhDbLogSeverity.Summary, "Start [checken en vullen NL-SfB-tabel]");

      // These guards apply only when filling is enabled. A bin file or a temporary copy of the
      // database is refused with a fatal exception, and CheckOfDbMagWijzigenAfhVanDbVersie runs
      // before anything is changed.
      if (DhDbGlobals.VUL_NLSFB_INFO) {
        if (DB.IsBinFile) {
          throw new DhDbException("NLFSBADM_VNLSFBT_VULMAGBNF", DhDbLogSeverity.Fatal, "Mag NL-SfB-tabel niet vullen als het een BinFile is");
        }
        MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();
        if (DB.IsConnectieNaarTijdelijkDb) {
          throw new DhDbException("NLFSBADM_VNLSFBT_VULMAGKOP", DhDbLogSeverity.Fatal, "Mag NL-SfB-tabel niet vullen in kopie van echte DB");
        }
      }

      // The traces state the mode: check only, fill even when there are errors, or fill only when
      // there are no errors.
      if (!DhDbGlobals.VUL_NLSFB_INFO) {
        DhDbLog.LogTrace("NLFSBADM_VNLSFBT_CHECK", DhDbLogSeverity.Summary, "NL-SfB: Zal alleen maar checken, niet vullen");
      }
      else if (GENEREER_OOK_BIJ_FOUTEN) {
        DhDbLog.LogTrace("NLFSBADM_VNLSFBT_ERRVUL", DhDbLogSeverity.Summary, "NL-SfB: Zal ook in geval van fouten gaan vullen");
      }
      else {
        DhDbLog.LogTrace("NLFSBADM_VNLSFBT_ERRNOVUL", DhDbLogSeverity.Summary, "NL-SfB: In geval van fouten wordt er niet gevuld");
      }

      if (DhDbGlobals.VUL_NLSFB_INFO) {
        if (DhDbGlobals.NLSFB_INFO_FORCEER_NIEUW || GENEREER_OOK_BIJ_FOUTEN) {
          DhDbLog.LogTrace("NLFSBADM_VNLSFBT_FORCEER", DhDbLogSeverity.Summary, "NL-SfB: De huidige vulling wordt sowieso gewist");
        }
        else {
          DhDbLog.LogTrace("NLFSBADM_VNLSFBT_EVTWISN", DhDbLogSeverity.Summary, "NL-SfB: De huidige vulling wordt alleen gewist als er geen fouten zijn");
        }
      }

      Boolean isMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
      // Uses the same table and partition filter as the read methods, so the count and the deletes
      // touch only this partition's rows.
      ValleZa.DhDbTabel t = DhDbDataManager.DataModel().Tabellen[12];
      String FromClause = " FROM " + t.Naam;
      if (isMultiPartitieDb) {
        ValleZa.DhDbVeld clskVeld = t.Velden[2];
        FromClause += " WHERE " + clskVeld.Naam + "=" + MemDbpManager.HPidStr;
      }

      // We hoeven niet te kijken of AoRec's wel/niet in partitie aanwezig...
      // want dat blijft toch dezelfde code???
      Command.CommandText = "SELECT COUNT(*)" + FromClause + ";";
      // The old row count is kept so that, when nothing is written, the method can report that the
      // table is left empty.
      Int32 aantAnderen = DB.QueryLeesScalarInt(Command);
      DhDbLog.LogTrace("NLFSBADM_VNLSFBT_OLDAANT", DhDbLogSeverity.Summary, "Oud aantal records in NL-SfB-tabel: #" + aantAnderen.ToString());

      Boolean makingTableEmpty;
      // The table is emptied before the check only when a refill is forced. makingTableEmpty
      // records this, so the later delete is not repeated and a run that writes nothing resets the
      // in-memory administration.
      if (DhDbGlobals.VUL_NLSFB_INFO && (DhDbGlobals.NLSFB_INFO_FORCEER_NIEUW || GENEREER_OOK_BIJ_FOUTEN)) {
        Command.CommandText = "DELETE" + FromClause + ";";
        Int32 rowsAffected = DB.QueryNietLees(Command);
        makingTableEmpty = true;
        DhDbLog.LogTrace("NLFSBADM_VNLSFBT_DELETE1", DhDbLogSeverity.Summary, "Records verwijderd voor het checken uit NL-SfB-tabel: #" + rowsAffected.ToString());
      }
      else {
        makingTableEmpty = false;
      }

      //
      // Ga de Icode's verzamelen
      //
      List<DhDbNlsfbIcodeInfo> InfoEngine = new List<DhDbNlsfbIcodeInfo>();
      // InfoEngine collects the rows to insert. InfoEngineHulp holds the rows of one range until
      // that range is known to be free of errors, so a partly faulty range adds nothing.
      List<DhDbNlsfbIcodeInfo> InfoEngineHulp = new List<DhDbNlsfbIcodeInfo>();
      // BOs given the alternative marking while the current special item is handled. They are
      // unmarked and checked for narrowing after all of that item's properties have been seen.
      List<DhDbAlgObjectRec> TeOnmarkerenDO = new List<DhDbAlgObjectRec>();
      // Maps an object id to a lead character plus a '|'-delimited code list, to FOUT_IN_NLSFB, or
      // to "--". It is filled only for kenmerken incorporated in a BO and cleared after each
      // special item; Hashtable.Add throws if the same id is added twice within one item.
      Hashtable NlsfbVanDoHash = new Hashtable();
      // Parallel lists reused per BO: the base DOs found in the BO and their hash strings, against
      // which KijkNaarVerkrappingBinnenDotInBo compares the kenmerk DOs.
      List<String> BasisDoNlsfbSets = new List<string>();
      List<DhDbAlgObjectRec> BasisDoSet = new List<DhDbAlgObjectRec>();

      // Object type record passed to GeefKlasseEnAoTypeRec below to list the DOs of each item's
      // class.
      DhDbAlgObjectTypeRec DoetRec = MemDbpManager.AlgObjectTypeSet.Verzameling[6];

      // AantError accumulates over all special items and is the return value. The checks below add
      // one per violation found.
      Int32 AantError = 0;
      // Takes every enum value from BD_NLSfBtabel1 up to and including SFN_NLSfBtabel1.
      for (DhDbSpecialeItemsEnum SpecItVolgNr = DhDbSpecialeItemsEnum.BD_NLSfBtabel1; SpecItVolgNr <= DhDbSpecialeItemsEnum.SFN_NLSfBtabel1; SpecItVolgNr++) {
        DhDbItemRec SpecItem = MemDbpManager.ItemSet.SpecialeItemsArray[(Int32)SpecItVolgNr];

        // An item missing from SpecialeItemsArray is skipped with a warning and is not counted as
        // an error.
        if (SpecItem == null) {
          DhDbLog.LogWarning("NLFSBADM_VNLSFBT_NOSPECITEM", DhDbLogSeverity.Warning
            , "NL-SfB Item is afwezig of niet gemarkeerd als speciaal en wordt dus niet verwerkt: " + SpecItVolgNr.ToString());
          continue;
        }

        // The property's class must be a Deelobject class of kind Kenmerk or GroepsKenmerk. Only
        // the SFN item counts as a direct kenmerk, and for it MaakNlsfbInfo accepts codes with
        // non-digit characters without making a row.
        DhDbKlasseBasisRec KlasseEigBr = SpecItem.HoortBijKlasse.KlasseBasisRec;
        DhDbLog.LogAssert(KlasseEigBr.KlasseType == DhDbKlasseType.Deelobject, "NLFSBADM_VNLSFBT_KLTPITEM");
        DhDbLog.LogAssert(KlasseEigBr.DeelobjectType == DhDbDeelobjectType.Kenmerk || KlasseEigBr.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk, "NLFSBADM_VNLSFBT_DOTPITEM");
        Boolean isDirectKenmerk = (SpecItVolgNr == DhDbSpecialeItemsEnum.SFN_NLSfBtabel1);

        DhDbKlasseBasisRec KlasseDotBr = KlasseEigBr.BotKlasseBasisRec;
        // True when the class reached through BotKlasseBasisRec also has a (groeps)kenmerk DOT.
        // Only then are codes remembered per DO and BOs checked for narrowing.
        Boolean kenmerkInIngewerktInBo = KlasseDotBr.GroepsKenmerkDot != null || KlasseDotBr.KenmerkDot != null;

        // Walks the circular queue of properties on the item, starting after the head and stopping
        // on return to it. The owner object of each property sits at the head of its
        // QHoortBijAlgObject queue.
        for (DhDbQueueItem MyEigQI = SpecItem.QOmvatObjecten.Next; MyEigQI != MyEigQI.QHead; MyEigQI = MyEigQI.Next) {
          DhDbEigenschapRec MyEigRec = (DhDbEigenschapRec)MyEigQI.Data;
          DhDbAlgObjectRec MyAoRec = (DhDbAlgObjectRec)MyEigRec.QHoortBijAlgObject.QHead.Data;

          if (MyAoRec.AlgObjectType == DhDbAlgObjectType.Deelobject) {
            DhDbKlasseRec MyKl = MyAoRec.GeefKlasseRec();
            // pastMyEigBr is true when the DO belongs to exactly the item's own class, that is,
            // when it is the base DO. A DO of another class is accepted only if that class is
            // itself a (groeps)kenmerk; otherwise it is counted and skipped.
            Boolean pastMyEigBr = KlasseEigBr == MyKl.KlasseBasisRec;
            if (!pastMyEigBr) {
              if (!(MyKl.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk || MyKl.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)) {
                ++AantError;
                String s = MyAoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("NLFSBADM_VNLSFBT_BASISDOT", DhDbLogSeverity.Error, "DO in foute DOT heeft NL-SfB-code:" + s + ", zou DOT " + KlasseEigBr.KlasseEnum.ToString() + " of (groeps)kenmerk moeten zijn");
                continue;
              }
            }
            else {
              // Only base DOs get the main marking. The loop after the properties clears it and
              // uses the result to find DOs of the class that lack the property.
              MyAoRec.Markeer(DorviNo.DhDbMarkering.Hoofdmarkering);
            }

            // Als het DO in een Bron-DO van een GroepsKenmerk zit dan onthouden we het
            if (kenmerkInIngewerktInBo) {
              // Stored as faulty first; the entry is overwritten below only when a value, default
              // or range parses without error.
              NlsfbVanDoHash.Add(MyAoRec.Id, FOUT_IN_NLSFB);
            }

            // Als het Eigschap-bereik bevtat, gaan we ook onthouden welke Objecten er afhangen als
            // Basis-DO die in GroepsKenmerk-BO's zitten. De mutaties in de Logboeken hebben dan betrekking
            // op het geheel. Hier bepalen we de uiteindelijke afhankelijke set.
            if (kenmerkInIngewerktInBo) {
              // Every BO or template BO that holds this DO through a deelobject relation gets the
              // alternative marking and is listed in TeOnmarkerenDO for the narrowing check.
              for (DhDbQueueItem DoQi = MyAoRec.QOmvatDeelobjectRelaties.Next; DoQi != DoQi.QHead; DoQi = DoQi.Next) {
                DhDbDeelobjectRelatieRec OwnerDoRef = (DhDbDeelobjectRelatieRec)DoQi.Data;
                DhDbDeelobjectItemRelatieRec Oir = (DhDbDeelobjectItemRelatieRec)(Object)OwnerDoRef.QDeelobjectItemRelatieOwnerRef.Owner;
                DhDbAlgObjectRec MyBo = Oir.HoortBijBouwobject;

                if (MyBo.AlgObjectType == DhDbAlgObjectType.Bouwobject || MyBo.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject) {
                  MyBo.Markeer(DorviNo.DhDbMarkering.Alternatieve_markering_1, TeOnmarkerenDO);
                }
              }
            }

            // Range and default are read up front: a value excludes both, and without a value a
            // base DO needs both.
            DhDbBereik MyEigBrEigenBereikBtwVal = MyEigRec.GeefBereik(true);
            Boolean EigBrHeeftEigenBereikBtwVal = (MyEigBrEigenBereikBtwVal != null);

            String MyEigBrEigenDefBtwVal = MyEigRec.GeefDefaultWaardeInFlexdata(SpecItem.WaardeType);
            Boolean MyEigBrHeeftGlobaleDefBtwVal = (MyEigBrEigenDefBtwVal != null);

            String errorItem = null;

            // A value must stand alone. Having a range or a default as well is an error, and the
            // value is then not parsed.
            if (MyEigRec.Waarde != null) {
              Boolean isOnfoutbaar = true;
              if (EigBrHeeftEigenBereikBtwVal) {
                ++AantError;
                isOnfoutbaar = false;
                String s = MyAoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("NLFSBADM_VNLSFBT_WRDENBRK", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code in zowel waarde als bereik");
              }
              if (MyEigBrHeeftGlobaleDefBtwVal) {
                ++AantError;
                isOnfoutbaar = false;
                String s = MyAoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("NLFSBADM_VNLSFBT_WRDENDFLT", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code in zowel waarde als defaultwaarde");
              }
              if (isOnfoutbaar) {
                // The skip code as a value is allowed only on a base DO. It is remembered as "--"
                // so that KijkNaarVerkrappingBinnenDotInBo can reject kenmerken under it.
                if (MyEigRec.Waarde == TE_SKIPPEN_NLSFB_CODE) {
                  if (pastMyEigBr) {
                    if (kenmerkInIngewerktInBo) {
                      NlsfbVanDoHash[MyAoRec.Id] = TE_SKIPPEN_NLSFB_CODE;
                    }
                  }
                  else {
                    ++AantError;
                    String s = MyAoRec.MaakAlgObjStrMetType();
                    DhDbLog.LogError("NLFSBADM_VNLSFBT_WRDSPCL", DhDbLogSeverity.Error, "Speciale NL-SfB-code [" + MyEigRec.Waarde + "] is niet toegestaan als waarde in (groeps)kenmerk " + s);
                  }
                }
                else {
                  // errorItem starts as a single bar, and MaakNlsfbInfo appends "code|" on
                  // success, so a length of 1 afterwards means nothing was added. For example,
                  // "21" becomes "|21|" and is stored as "w|21|".
                  Char bar = DhDbNlsfbAdmin.BAR;
                  errorItem = bar.ToString();
                  MaakNlsfbInfo(MyEigRec.Waarde, false, isDirectKenmerk, MyAoRec, InfoEngine, ref errorItem, ref AantError);
                  if (kenmerkInIngewerktInBo && errorItem.Length != 1) {
                    NlsfbVanDoHash[MyAoRec.Id] = DhDbNlsfbAdmin.WaardeLeadChar + errorItem;
                  }
                }
              }
            }
            else {
              // Without a value, a base DO needs both a range and a default: a missing range stops
              // the further checks, while a missing default only counts an error. A kenmerk DO
              // needs at least one of the two.
              Boolean isOnfoutbaar = true;
              if (pastMyEigBr) {
                if (!EigBrHeeftEigenBereikBtwVal && !MyEigBrHeeftGlobaleDefBtwVal) {
                  ++AantError;
                  isOnfoutbaar = false;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_NOWRDBRKDFLT1", DhDbLogSeverity.Error, "Basis-DO " + s + " heeft NL-SfB-code-EIG zonder waarde en zonder bereik en zonder defaultwaarde");
                }
                else if (!EigBrHeeftEigenBereikBtwVal) {
                  ++AantError;
                  isOnfoutbaar = false;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_NOWRDENBRK", DhDbLogSeverity.Error, "Basis-DO " + s + " heeft NL-SfB-code-EIG zonder waarde en zonder bereik");
                }
                else if (!MyEigBrHeeftGlobaleDefBtwVal) {
                  ++AantError;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_NOWRDENDFLT", DhDbLogSeverity.Error, "Basis-DO " + s + " heeft NL-SfB-code-EIG zonder waarde en zonder defaultwaarde");
                }
              }
              else {
                if (!EigBrHeeftEigenBereikBtwVal && !MyEigBrHeeftGlobaleDefBtwVal) {
                  ++AantError;
                  isOnfoutbaar = false;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_NOWRDBRKDFLT2", DhDbLogSeverity.Error, "(Groeps)Kenmerk-DO " + s + " heeft NL-SfB-code-EIG zonder waarde en zonder bereik en zonder defaultwaarde");
                }
              }

              // An invalid range stops the range checks further down, but the default is still
              // checked.
              if (isOnfoutbaar) {
                if (EigBrHeeftEigenBereikBtwVal && !MyEigBrEigenBereikBtwVal.IsValide) {
                  ++AantError;
                  isOnfoutbaar = false;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_INVALBRK", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met invalid bereik");
                }
                if (MyEigBrHeeftGlobaleDefBtwVal) {
                  // An empty default, or a skip code as default on a kenmerk DO, is an error; the
                  // default is then ignored in the range comparison below.
                  if (MyEigBrEigenDefBtwVal == String.Empty) {
                    ++AantError;
                    MyEigBrHeeftGlobaleDefBtwVal = false;
                    String s = MyAoRec.MaakAlgObjStrMetType();
                    DhDbLog.LogError("NLFSBADM_VNLSFBT_LEGDFLT", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met lege string als defaultwaarde");
                  }
                  else if (MyEigBrEigenDefBtwVal == TE_SKIPPEN_NLSFB_CODE) {
                    if (!pastMyEigBr) {
                      ++AantError;
                      MyEigBrHeeftGlobaleDefBtwVal = false;
                      String s = MyAoRec.MaakAlgObjStrMetType();
                      DhDbLog.LogError("NLFSBADM_VNLSFBT_DFLTSPCL", DhDbLogSeverity.Error, "Speciale NL-SfB-code [" + MyEigRec.Waarde + "] is niet toegestaan als defaultwaarde in (groeps)kenmerk " + s);
                    }
                  }
                  else {
                    // The default is parsed only to check it, since no row list is passed, and
                    // errorItem keeps "|code|" for the containment test against the range. A
                    // kenmerk DO with a default but no range records the default with lead 'd' for
                    // the narrowing check.
                    Char bar = DhDbNlsfbAdmin.BAR;
                    errorItem = bar.ToString();
                    MaakNlsfbInfo(MyEigBrEigenDefBtwVal, false, isDirectKenmerk, MyAoRec, null, ref errorItem, ref AantError);
                    if (errorItem.Length == 1) {
                      MyEigBrHeeftGlobaleDefBtwVal = false;
                    }
                    else {
                      if (!pastMyEigBr) {
                        if (!EigBrHeeftEigenBereikBtwVal) {
                          NlsfbVanDoHash[MyAoRec.Id] = DhDbNlsfbAdmin.DefaultWaardeLeadChar + errorItem;
                        }
                      }
                    }
                  }
                }
              }

              // A range is usable only with exactly one category. Absolute ranges are allowed on
              // base DOs only, courant ranges on every DO, and any other category is an error.
              if (isOnfoutbaar && EigBrHeeftEigenBereikBtwVal) {
                Int32 AantKatBereik = MyEigBrEigenBereikBtwVal.GeefAantalKatBereiken();
                if (AantKatBereik != 1) {
                  ++AantError;
                  String s = MyAoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("NLFSBADM_VNLSFBT_NBRKKAT", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met bereik met meerdere kategoriën");
                }
                else {
                  LorsaLin.eBereikKategorie BrKat;
                  // Only a range with at least two values is accepted, because a single value
                  // belongs in the value field.
                  List<String> BrAttribuutLijst = MyEigBrEigenBereikBtwVal.GeefStringWaardenLijst(out BrKat);
                  Boolean isBestaandeKat = true;
                  if (BrKat == LorsaLin.eBereikKategorie.DhAbsoluut) {
                    if (!pastMyEigBr) {
                      isBestaandeKat = false;
                      ++AantError;
                      String s = MyAoRec.MaakAlgObjStrMetType();
                      DhDbLog.LogError("NLFSBADM_VNLSFBT_GKMABSK", DhDbLogSeverity.Error, "(groeps)kenmerk DO " + s + " heeft NL-SfB-code-EIG met absoluut-bereik");
                    }
                  }
                  else if (BrKat != LorsaLin.eBereikKategorie.DhCourant) {
                    ++AantError;
                    isBestaandeKat = false;
                    String s = MyAoRec.MaakAlgObjStrMetType();
                    Char c2 = DhDbBereik.GeefKatBereikLetter(BrKat, false);
                    DhDbLog.LogError("NLFSBADM_VNLSFBT_BRKBKAT", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met niet toegestane bereik-kategorie: " + c2.ToString());
                  }

                  if (isBestaandeKat) {
                    if (BrAttribuutLijst.Count <= 1) {
                      ++AantError;
                      String s = MyAoRec.MaakAlgObjStrMetType();
                      DhDbLog.LogError("NLFSBADM_VNLSFBT_BRK1VAL", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met bereik met " + BrAttribuutLijst.Count.ToString() + " waarde(n), moet dan Waarde-veld ipv Bereik hebben");
                    }
                    else {
                      Char bar = DhDbNlsfbAdmin.BAR;
                      // errorItemRange collects the range's codes as "|a|b|...|". BrAantErrorStart
                      // marks the error count so that the range is committed only if its own
                      // checks add no error.
                      String errorItemRange = bar.ToString();

                      Int32 BrAantErrorStart = AantError;
                      Boolean gevonden = false;
                      for (Int32 k = 0; k < BrAttribuutLijst.Count; k++) {
                        String Waarde = BrAttribuutLijst[k];
                        // The skip code may appear once, and only on a base DO. gevonden records
                        // whether it was present, for the default check below.
                        if (Waarde == TE_SKIPPEN_NLSFB_CODE) {
                          if (gevonden) {
                            ++AantError;
                            String s = MyAoRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("NLFSBADM_VNLSFBT_SKPVLBRK", DhDbLogSeverity.Error, "Speciale NL-SfB-code [" + Waarde + "] komt meermaals voor in bereik in " + s);
                          }
                          else {
                            gevonden = true;
                            if (!pastMyEigBr) {
                              ++AantError;
                              String s = MyAoRec.MaakAlgObjStrMetType();
                              DhDbLog.LogError("NLFSBADM_VNLSFBT_SKPVLGKM", DhDbLogSeverity.Error, "Speciale NL-SfB-code [" + Waarde + "] is niet toegestaan in bereik in (groeps)kenmerk " + s);
                            }
                          }
                        }
                        else {
                          // Each regular code is parsed into InfoEngineHulp and marked as coming
                          // from a range. A code already present in errorItemRange is counted as a
                          // duplicate and not added again.
                          MaakNlsfbInfo(Waarde, true, isDirectKenmerk, MyAoRec, InfoEngineHulp, ref errorItemRange, ref AantError);
                        }
                      }

                      // A range made only of skip codes, or whose codes all failed, leaves just
                      // the bar and is an error.
                      if (errorItemRange.Length == 1) {
                        ++AantError;
                        String s = MyAoRec.MaakAlgObjStrMetType();
                        DhDbLog.LogError("NLFSBADM_VNLSFBT_NOREGVAL", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met bereik zonder gewone waarden");
                      }

                      // All range rows are committed together. For example, values 21 and 22 give
                      // rows for both ICodes and the hash entry "b|21|22|".
                      if (AantError == BrAantErrorStart) {
                        InfoEngine.AddRange(InfoEngineHulp);
                        if (kenmerkInIngewerktInBo) {
                          NlsfbVanDoHash[MyAoRec.Id] = DhDbNlsfbAdmin.BereikLeadChar + errorItemRange;
                        }

                        if (MyEigBrHeeftGlobaleDefBtwVal) {
                          if (MyEigBrEigenDefBtwVal != TE_SKIPPEN_NLSFB_CODE) {
                            // The default must be one of the range codes: with range "|21|22|", a
                            // default "|22|" is contained and "|23|" is not. A skip-code default
                            // must have appeared in the range.
                            if (!errorItemRange.Contains(errorItem)) {
                              ++AantError;
                              String s = MyAoRec.MaakAlgObjStrMetType();
                              DhDbLog.LogError("NLFSBADM_VNLSFBT_DFLTNIBRK", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met defaultwaarde [" + MyEigBrEigenDefBtwVal + "] die buiten het bereik valt: " + errorItemRange);
                            }
                          }
                          else {
                            if (!gevonden) {
                              ++AantError;
                              String s = MyAoRec.MaakAlgObjStrMetType();
                              DhDbLog.LogError("NLFSBADM_VNLSFBT_SDFLTNIBRK", DhDbLogSeverity.Error, "DO " + s + " heeft NL-SfB-code-EIG met speciale defaultwaarde [" + MyEigBrEigenDefBtwVal + "] die buiten het bereik valt: " + errorItemRange);
                            }
                          }
                        }
                      }
                      // Cleared whether or not the range was committed, ready for the next
                      // property.
                      InfoEngineHulp.Clear();
                    }
                  }
                }
              }
            }
          }
          else if (MyAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject) {
            // Item container DOs may carry the property, but without any value, range or default.
            if (MyEigRec.Waarde != null) {
              ++AantError;
              String s = MyAoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("NLFSBADM_VNLSFBT_ICEIGVAL", DhDbLogSeverity.Error, "Itemcontainer heeft NL-SfB eigenschap-waarde:" + s);
            }
            if (MyEigRec.HeeftBereik(true)) {
              ++AantError;
              String s = MyAoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("NLFSBADM_VNLSFBT_ICBEREIK", DhDbLogSeverity.Error, "Itemcontainer heeft NL-SfB eigenschap-bereik:" + s);
            }
            if (MyEigRec.HeeftDefaultWaardeInFlexdata(SpecItem.WaardeType)) {
              ++AantError;
              String s = MyAoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("NLFSBADM_VNLSFBT_ICDFLTVAL", DhDbLogSeverity.Error, "Itemcontainer heeft NL-SfB eigenschap-defaultwaarde:" + s);
            }
          }
          else if (MyAoRec.AlgObjectType != DhDbAlgObjectType.KnijpFilterBouwobject) {
            // Any other object type with the property is an error, except KnijpFilterBouwobject,
            // which is passed over.
            ++AantError;
            String s = MyAoRec.MaakAlgObjStrMetType();
            DhDbLog.LogError("NLFSBADM_VNLSFBT_AOTP", DhDbLogSeverity.Error, "AlgObject " + s + " met type=" + MyAoRec.AlgObjectType + " heeft NL-SfB-code eigenschap");
          }
        }

        // After the properties, each DO of the item's class is visited. OnmarkeerAlsNodig clears
        // the main marking set above, and a DO for which it returns false while its Populariteit
        // is at most 98 is counted as lacking the property.
        DhDbKlasseEnAoTypeRec KlEn = SpecItem.HoortBijKlasse.GeefKlasseEnAoTypeRec(DoetRec);
        if (KlEn.AantalAlgObjecten != 0) {
          for (DhDbQueueItem QI = KlEn.QOmvatAlgObjecten.Next; QI != QI.QHead; QI = QI.Next) {
            DhDbAlgObjectRec MyDoRec = (DhDbAlgObjectRec)QI.Data;
            Boolean isOngetest = MyDoRec.OnmarkeerAlsNodig(DorviNo.DhDbMarkering.Hoofdmarkering);
            if (!isOngetest) {
              if (MyDoRec.Populariteit <= 98) {
                // DO's die getest zijn, hebben mogelkijk een NLsfb-code in de eigenschap. Dit wordt dan in de SQL
                // opgeslagen in de tabel NLsfb als een DO zonder eigen waarde en bereik en met populariteit 98 of minder.
                // Hierdoor kunnen we onderscheid maken tussen wel of niet geteste bronDO's.
                ++AantError;
                String s = MyDoRec.MaakAlgObjStr(true, false, true);
                DhDbLog.LogError("NLFSBADM_VNLSFBT_NOEIG", DhDbLogSeverity.Error, "DO " + s + " zou NL-SfB-code-EIG moeten hebben");
              }
            }
          }
        }

        // For each BO marked above: it is unmarked, the base DOs in the slot of the item's own DOT
        // that have a usable hash string are gathered, and the DOs in the kenmerk and
        // groepskenmerk slots are then checked against them.
        if (kenmerkInIngewerktInBo) {
          Int32 KlasseDotBgDotVolgNr = KlasseEigBr.DotInBotItemIdVolgNr;
          for (Int32 i = 0; i < TeOnmarkerenDO.Count; i++) {
            DhDbAlgObjectRec MyBoRec = TeOnmarkerenDO[i];
            MyBoRec.OnMarkeer(DorviNo.DhDbMarkering.Alternatieve_markering_1);

            // DeelobjectItemRelatieRow can hold null for this slot, in which case no base DOs are
            // gathered.
            DhDbDeelobjectItemRelatieRec Oir = MyBoRec.DeelobjectItemRelatieRow[KlasseDotBgDotVolgNr];
            for (Int32 j = 0; Oir != null && j < Oir.QDeelobjectRelatieMemberSet.Count; j++) {
              DhDbAlgObjectRec MyDoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)Oir.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data;
              // Entries holding FOUT_IN_NLSFB are dropped. The others keep their lead character,
              // which does not disturb the later Contains tests because each code is searched
              // together with its surrounding bars.
              String s = (String)NlsfbVanDoHash[MyDoRec.Id];
              if (s != null) {
                // !! s kan nog de lead character hebben.......
                if (!FOUT_IN_NLSFB.Equals(s)) {
                  BasisDoSet.Add(MyDoRec);
                  BasisDoNlsfbSets.Add(s);
                }
              }
            }

            if (KlasseDotBr.GroepsKenmerkDot != null) {
              Int32 o = KlasseDotBr.GroepsKenmerkDot.DotInBotItemIdVolgNr;
              KijkNaarVerkrappingBinnenDotInBo(MyBoRec, o, BasisDoSet, BasisDoNlsfbSets, NlsfbVanDoHash, ref AantError);
            }
            if (KlasseDotBr.KenmerkDot != null) {
              Int32 o = KlasseDotBr.KenmerkDot.DotInBotItemIdVolgNr;
              KijkNaarVerkrappingBinnenDotInBo(MyBoRec, o, BasisDoSet, BasisDoNlsfbSets, NlsfbVanDoHash, ref AantError);
            }

            BasisDoSet.Clear();
            BasisDoNlsfbSets.Clear();
          }
          // Both collections are emptied per special item, so a DO's hash string is compared only
          // within the item it came from.
          TeOnmarkerenDO.Clear();
          NlsfbVanDoHash.Clear();
        }
        else {
          // Without incorporated kenmerken, nothing should have been marked or hashed.
          DhDbLog.LogAssert(TeOnmarkerenDO.Count == 0, "NLFSBADM_VNLSFBT_SETNLEG1");
          DhDbLog.LogAssert(NlsfbVanDoHash.Count == 0, "NLFSBADM_VNLSFBT_SETNLEG2");
        }
      }

      // Errors from every special item count, so with GENEREER_OOK_BIJ_FOUTEN false a single error
      // blocks all writing.
      Boolean isActie = (AantError == 0) || GENEREER_OOK_BIJ_FOUTEN;

      if (isActie) {
        if (DhDbGlobals.VUL_NLSFB_INFO) {
          // The old rows are removed here if the early delete did not happen.
          if (!makingTableEmpty) {
            Command.CommandText = "DELETE" + FromClause + ";";
            Int32 rowsAffected = DB.QueryNietLees(Command);
            makingTableEmpty = true;
            DhDbLog.LogTrace("NLFSBADM_VNLSFBT_DELETE2", DhDbLogSeverity.Summary, "Records verwijderd na het checken uit NL-SfB-tabel: #" + rowsAffected.ToString());
          }

          // The flag is written as 1 or 0 on SqlCe and as Boolean.ToString() on other databases.
          Boolean isSsceDb = DB.IsSsceDb;
          ValleZa.DhDbVeld vanBreekVeld = t.Velden[3];
          ValleZa.DhDbVeld guidFlatVeld = t.Velden[4];
          String s1;
          // The INSERT prefix is built once. The object id is placed between '{' and '}' in a
          // quoted string, and in the multi-partition layout the partition id follows it.
          if (isMultiPartitieDb) {
            ValleZa.DhDbVeld algObId = t.Velden[1];
            ValleZa.DhDbVeld clskVeld = t.Velden[2];
            s1 = "INSERT INTO " + t.Naam + "(" + algObId.Naam + "," + clskVeld.Naam + "," + vanBreekVeld.Naam + "," + guidFlatVeld.Naam + ") VALUES ('{";
          }
          else {
            ValleZa.DhDbVeld algObId = t.Velden[0];
            s1 = "INSERT INTO " + t.Naam + "(" + algObId.Naam + "," + vanBreekVeld.Naam + "," + guidFlatVeld.Naam + ") VALUES ('{";
          }
          // One INSERT per collected row; each must affect exactly one row, which is asserted.
          for (Int32 InfoVolgNr = 0; InfoVolgNr < InfoEngine.Count; InfoVolgNr++) {
            DhDbNlsfbIcodeInfo MyInfo = InfoEngine[InfoVolgNr];

            String vanBereek;
            if (isSsceDb) {
              if (MyInfo.VanBereik) {
                vanBereek = "1";
              }
              else {
                vanBereek = "0";
              }
            }
            else {
              vanBereek = MyInfo.VanBereik.ToString();
            }

            if (isMultiPartitieDb) {
              Command.CommandText = s1 + MyInfo.AoRec.Id.ToString() + "}'," + MemDbpManager.HPidStr + "," + MyInfo.ICode.ToString() + "," + vanBereek + ");";
            }
            else {
              Command.CommandText = s1 + MyInfo.AoRec.Id.ToString() + "}'," + MyInfo.ICode.ToString() + "," + vanBereek + ");";
            }
            Int32 rowsAffected = DB.QueryNietLees(Command);
            DhDbLog.LogAssert(rowsAffected == 1, "NLFSBADM_VNLSFBT_NOADD");
          }
          DhDbLog.LogTrace("NLFSBADM_VNLSFBT_ENDFILL", DhDbLogSeverity.Summary, "NL-SfB-tabel gevuld, #records= " + InfoEngine.Count.ToString() + ", #fouten=" + AantError.ToString());
          if (InfoEngine.Count == 0) {
            DhDbLog.LogWarning("NLFSBADM_VNLSFBT_NORECS1", DhDbLogSeverity.Warning, "NL-SfB-tabel bevat na vullen 0 records");
          }

          // After writing, the in-memory administration is rebuilt from the table with the loader
          // that matches the database kind, so it reflects the rows just inserted. On SqlCe the
          // command has to be a SqlCeCommand.
          if (DB.IsSsceDb) {
            SqlCeCommand sqlDbCommand = Command as SqlCeCommand;
            DhDbLog.LogAssert(sqlDbCommand != null, "NLFSBADM_VNLSFBT_NOCOMM");
            List<ValleZa.DhDbTabel> DataModelTabellen = DhDbDataManager.DataModel().Tabellen;
            Boolean lazyLoadden = !DhDbGlobals.LeesTabellenGesorteerdIn;

            // Arrghghh...... aparte handeling vereist in het geval van Persistent Memorydb's...... Ga alweer cheat, want ook
            // een tijdelijke kopie die precies gelijk is aan de echte memorydb wordt zo bewerkt.
            ResetEnLeesNlsfbAdminInVanuitSqlServerCe(DataModelTabellen, null, DB, sqlDbCommand, lazyLoadden);
          }
          else {
            ResetEnLeesNlsfbAdminInNormaal(DB, Command, MemDbpManager);
          }
        }
      }
      else {
        DhDbLog.LogTrace("NLFSBADM_VNLSFBT_ENDNOFILL", DhDbLogSeverity.Summary, "NL-SfB-tabel NIET gevuld, #records= " + InfoEngine.Count.ToString());
        // Nothing was written. If the table was emptied before the check, the administration is
        // reset to match, and a table that is now empty counts as one more error.
        if (makingTableEmpty) {
          this.ResetNlsfbAdmin();
        }
        if (makingTableEmpty || aantAnderen == 0) {
          DhDbLog.LogError("NLFSBADM_VNLSFBT_NORECS2", DhDbLogSeverity.Fatal, "NL-SfB-tabel bevat nu 0 records");
          ++AantError;
        }
      }

      DhDbLog.LogTrace("NLFSBADM_VNLSFBT_EIND", DhDbLogSeverity.Summary, "Einde [checken en vullen NL-SfB-tabel], #error=" + AantError.ToString());
      return AantError;
    }

    //---------------------------------------------------------------------------------------
    private static void KijkNaarVerkrappingBinnenDotInBo(DhDbAlgObjectRec BoRec, Int32 GKDotIndex, List<DhDbAlgObjectRec> BasisDoSet, List<String> BasisDoNlsfbSets, Hashtable DoNaarNlsfbSetHash, ref Int32 AantError)
    //---------------------------------------------------------------------------------------
    {
      // GKDotIndex selects the BO's slot for the kenmerk or groepskenmerk DOT. An empty slot marks
      // the BO as incomplete.
      DhDbDeelobjectItemRelatieRec Oir = BoRec.DeelobjectItemRelatieRow[GKDotIndex];
      if (Oir == null) {
        ++AantError;
        String s = BoRec.MaakAlgObjStrMetType();
        DhDbLog.LogError("NLFSBADM_KNVBDIB_BOINCMPL", DhDbLogSeverity.Error, "BO is incompleet: " + s);
        return;
      }

      for (Int32 MyDoVolgNr = 0; MyDoVolgNr < Oir.QDeelobjectRelatieMemberSet.Count; MyDoVolgNr++) {
        DhDbAlgObjectRec MyDoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)Oir.QDeelobjectRelatieMemberSet.MemberRow[MyDoVolgNr]).QHoortBijDeelobject.QHead.Data;

        String myNlsfb = (String)DoNaarNlsfbSetHash[MyDoRec.Id];
        if (myNlsfb != null) {
          if (DhDbNlsfbAdmin.FOUT_IN_NLSFB.Equals(myNlsfb)) {
            continue;
          }

          // Strips the lead character, the first bar and the last bar. For example, "b|21|22|"
          // gives "21|22", which splits into 21 and 22. The entries of BasisDoNlsfbSets still
          // carry their lead character.
          String[] mySplitArr = myNlsfb.Substring(2, myNlsfb.Length - 3).Split(DhDbNlsfbAdmin.BAR);
          for (Int32 i = 0; i < BasisDoNlsfbSets.Count; i++) {
            String basisDoNlsfb = BasisDoNlsfbSets[i];
            DhDbAlgObjectRec basisDoRec = BasisDoSet[i];
            // A base DO with the skip code forbids any code on the kenmerken in the same BO.
            if (basisDoNlsfb == DhDbNlsfbAdmin.TE_SKIPPEN_NLSFB_CODE) {
              ++AantError;
              String s1 = basisDoRec.MaakAlgObjStrMetType();
              String s2 = MyDoRec.MaakAlgObjStrMetType();
              String s3 = BoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("NLFSBADM_KNVBDIB_NLSFBSPEC", DhDbLogSeverity.Error, "(Groeps)kenmerk " + s2 + " mag geen Nlsfb-code hebben want basis-DO " + s1 + " heeft waarde [--] in BO " + s3);
              continue;
            }

            // Every code of the kenmerk DO must occur, with its bars, in the base DO's string. The
            // first miss is reported and the remaining codes are not tested.
            Boolean success = true;
            for (Int32 j = 0; j < mySplitArr.Length; j++) {
              String myLocatie = DhDbNlsfbAdmin.BAR + mySplitArr[j] + DhDbNlsfbAdmin.BAR;
              if (!basisDoNlsfb.Contains(myLocatie)) {
                ++AantError;
                success = false;
                String s1 = basisDoRec.MaakAlgObjStrMetType();
                String s2 = MyDoRec.MaakAlgObjStrMetType();
                String s3 = BoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("NLFSBADM_KNVBDIB_NLSFBKRAP", DhDbLogSeverity.Error, "(Groeps)kenmerk " + s2 + " is geen Nlsfb-verkrapping van basis-DO " + s1 + " in BO " + s3);
                break;
              }
            }

            if (success) {
              // When every code is contained, equal string lengths mean equal sets. This only logs
              // a warning and adds no error.
              if (basisDoNlsfb.Length == myNlsfb.Length) {
                String s1 = basisDoRec.MaakAlgObjStrMetType();
                String s2 = MyDoRec.MaakAlgObjStrMetType();
                String s3 = BoRec.MaakAlgObjStrMetType();
                DhDbLog.LogWarning("NLFSBADM_KNVBDIB_NLSFBEQ", DhDbLogSeverity.Error, "(Groeps)kenmerk " + s2 + " heeft identieke set Nlsfb-codes met basis-DO " + s1 + " in BO " + s3);
              }
            }
          }
        }
      }
    }

    //-----------------------------------------------------------------------------------------
    private static void MaakNlsfbInfo(String Waarde, Boolean VanBereik, Boolean StaFouteCharsToe, DhDbAlgObjectRec AoRec, List<DhDbNlsfbIcodeInfo> NlsfbIcodeLijst, ref String NlsfbStr, ref Int32 AantError)
    //-----------------------------------------------------------------------------------------
    {
      // Parses one code, adds a row for it when a list is given, and appends "code|" to NlsfbStr,
      // the running '|'-delimited list that the caller starts with a single bar. Only range codes
      // are checked for duplicates, since a value or a default is a single code.
      if (VanBereik) {
        if (NlsfbStr.Contains(DhDbNlsfbAdmin.BAR + Waarde + DhDbNlsfbAdmin.BAR)) {
          ++AantError;
          String s = AoRec.MaakAlgObjStrMetType();
          DhDbLog.LogError("NLFSBADM_MNLSFBINF_CODDBL", DhDbLogSeverity.Error, "NL-SfB-code [" + Waarde + "] zit meermaals in " + s);
          return;
        }
      }

      Boolean isAoErr;
      List<Int16> IcodeLijst;
      // On a parse error nothing is appended, so the caller detects the failure by NlsfbStr not
      // growing.
      MaakNlsfbIcode(Waarde, StaFouteCharsToe, out IcodeLijst, out isAoErr);

      if (isAoErr) {
        ++AantError;
        String s = AoRec.MaakAlgObjStrMetType();
        DhDbLog.LogError("NLFSBADM_MNLSFBINF_AOERR", DhDbLogSeverity.Error, "NL-SfB-code [" + Waarde + "] is fout in " + s);
        return;
      }

      // A null list without an error comes only from a code with non-digit characters while
      // StaFouteCharsToe is set. Such a code is still appended to NlsfbStr but produces no row.
      if (IcodeLijst == null) {
        DhDbLog.LogAssert(StaFouteCharsToe, "NLFSBADM_MNLSFBINF_FOUTCHARS");
      }
      else {
        // The list ends with the code's lower and upper bound, and the lower bound is the code's
        // own ICode, e.g. 4279 for "21.3".
        DhDbLog.LogAssert(IcodeLijst.Count >= 2, "NLFSBADM_MNLSFBINF_ICLSTLEN");
        if (NlsfbIcodeLijst != null) {
          DhDbNlsfbIcodeInfo MyInfo = new DhDbNlsfbIcodeInfo();
          MyInfo.AoRec = AoRec;
          MyInfo.VanBereik = VanBereik;
          MyInfo.ICode = IcodeLijst[IcodeLijst.Count - 2];
          NlsfbIcodeLijst.Add(MyInfo);
        }
      }

      // Callers test this append to see whether the code was accepted.
      NlsfbStr += Waarde + DhDbNlsfbAdmin.BAR;
    }

    //-----------------------------------------------------------------------
    private static void MaakNlsfbIcode(String Waarde, Boolean StaFouteCharsToe, out List<Int16> ICodeList, out Boolean IsError)
    //-----------------------------------------------------------------------
    {
      // On success ICodeList holds the ICode of each shorter prefix, then the code's own ICode and
      // the highest ICode of any code extending it. Example "21.3": digits 2, 1, 3 become 3, 2, 4.
      // Prefixes 3 and 3*11+2=35 are saved, and the code gives 35*11+4=389. The empty fifth
      // position scales this to 4279, with upper bound 389*11+10=4289. The prefixes scale to 3993
      // and 4235, giving [3993, 4235, 4279, 4289].
      Int16 SchuifWaarde = 1;
      ICodeList = new List<Int16>(MAX_NLSFB_AANT_IN_LIST);
      IsError = false;

      // Both bounds start at Int16.MaxValue, which is what the length-error paths add at the end.
      // On the success path they are overwritten.
      Int16 ICodeOnderGrens = Int16.MaxValue;
      Int16 ICodeBovenGrens = Int16.MaxValue;
      Boolean StaCharsToe = false;

      // Null, empty, too-long, length-1 and length-3 codes are rejected before parsing. The list
      // then holds just the two unset bounds, and IsError is true.
      if (Waarde == null) {
        IsError = true;
        DhDbLog.LogError("NLFSBADM_MNLSFBIC_WNULL", DhDbLogSeverity.Error, "NL-SfB-code is NULL");
      }
      else if (Waarde == String.Empty) {
        IsError = true;
        DhDbLog.LogError("NLFSBADM_MNLSFBIC_WEMPTY", DhDbLogSeverity.Error, "NL-SfB-code is leeg");
      }
      else if (Waarde.Length > MAX_NLSFB_CODE_LEN) {
        IsError = true;
        DhDbLog.LogError("NLFSBADM_MNLSFBIC_WLEN1", DhDbLogSeverity.Error, "NL-SfB-code is te lang: [" + Waarde + "]");
      }
      else if (Waarde.Length == 1) {
        IsError = true;
        DhDbLog.LogError("NLFSBADM_MNLSFBIC_WLEN2", DhDbLogSeverity.Error, "NL-SfB-code is te kort: [" + Waarde + "]");
      }
      else if (Waarde.Length == 3) {
        IsError = true;
        DhDbLog.LogError("NLFSBADM_MNLSFBIC_WLEN3", DhDbLogSeverity.Error, "Foute lengte NL-SfB-code: [" + Waarde + "]");
      }
      else {
        ICodeOnderGrens = 0;
        Char[] ChrArr = Waarde.ToCharArray();
        for (Int32 i = 0; i < MAX_NLSFB_CODE_LEN; i++) {
          // The dot position carries no digit, so it is not scaled. A code of length 2 has nothing
          // there and simply passes this position.
          if (i == NLSFB_PUNT_POSITIE) {
            if (i < ChrArr.Length) {
              if (ChrArr[i] != '.') {
                IsError = true;
                DhDbLog.LogError("NLFSBADM_MNLSFBIC_WFORM", DhDbLogSeverity.Error, "Fout format voor NL-SfB-code [" + Waarde + "]");
                break;
              }
            }
            continue;
          }

          // A missing trailing position multiplies the lower bound by 11 (digit 0) and fills the
          // upper bound with 10, the highest digit, so [lower, upper] covers every code that
          // extends this one. SchuifWaarde counts these positions for scaling the prefixes.
          if (i >= ChrArr.Length) {
            SchuifWaarde *= DhDbNlsfbAdmin.NLSFB_MULT_FACTOR;
            ICodeOnderGrens *= DhDbNlsfbAdmin.NLSFB_MULT_FACTOR;
            ICodeBovenGrens = (Int16)(ICodeBovenGrens * DhDbNlsfbAdmin.NLSFB_MULT_FACTOR + (DhDbNlsfbAdmin.NLSFB_MULT_FACTOR - 1));

            continue;
          }

          Char ch = ChrArr[i];
          // A non-digit ends parsing. It is an error unless StaFouteCharsToe is set, and in both
          // cases no ICodes are returned.
          if (ch < '0' || ch > '9') {
            StaCharsToe = true;
            if (StaFouteCharsToe) {
              break;
            }
            IsError = true;
            DhDbLog.LogError("NLFSBADM_MNLSFBIC_WCHAR", DhDbLogSeverity.Error, "Fout character in NL-SfB-code [" + Waarde + "]");
            break;
          }

          // Digit d is stored as d + 1, so that 0 stays free for an absent position.
          Int32 ik = ch - '0' + 1;
          if (i == 0) {
            ICodeOnderGrens += (Int16)(ik);
          }
          else {
            // Before each further digit, the value so far is saved unscaled as the ICode of that
            // prefix.
            ICodeList.Add(ICodeOnderGrens);
            ICodeOnderGrens = (Int16)(ICodeOnderGrens * DhDbNlsfbAdmin.NLSFB_MULT_FACTOR + ik);
          }
          ICodeBovenGrens = ICodeOnderGrens;
        }

        if (IsError || StaCharsToe) {
          ICodeList = null;
          return;
        }

        // Each prefix is one digit position shorter than the next, so SchuifWaarde gains a factor
        // 11 before each is scaled. For "21.3" it starts at 11, giving 35*121 and then 3*1331.
        for (Int32 i = ICodeList.Count - 1; i >= 0; i--) {
          SchuifWaarde *= DhDbNlsfbAdmin.NLSFB_MULT_FACTOR;
          ICodeList[i] = (Int16)(ICodeList[i] * SchuifWaarde);
        }
      }

      // Lower bound, then upper bound; callers rely on these being the last two entries.
      ICodeList.Add(ICodeOnderGrens);
      ICodeList.Add(ICodeBovenGrens);
    }

    //--------------------------------------------------------------------
    internal static void MaakNlsfbString(Int16 ICode, out String Waarde)
    //--------------------------------------------------------------------
    {
      // Reverses the encoding by taking base-11 digits from the lowest position up. Remainder r
      // becomes the character for digit r-1, and zero positions are skipped. Example 4279:
      // remainder 0 (empty), then 4 gives "3", then 2 gives "1" with the dot put in front, then 3
      // gives "2", so the result is "21.3".
      Waarde = "";

      Int32 Remainder;
      Int32 ModValue = ICode;

      Boolean nietLeegeWaardeVoorPunt = false;

      for (Int32 i = 0; i < 4; i++) {
        ModValue = Math.DivRem(ModValue, NLSFB_MULT_FACTOR, out Remainder);
        if (Remainder != 0) {
          // The dot goes in front of the digit at the dot position only when a digit further right
          // has already been written, so 4235 yields "21" without a dot.
          if (i == DhDbNlsfbAdmin.NLSFB_PUNT_POSITIE && nietLeegeWaardeVoorPunt) {
            Waarde = "." + Waarde;
          }

          Char c = (char)(Remainder - 1 + '0');
          Waarde = c + Waarde;
          nietLeegeWaardeVoorPunt = true;
        }
        else {
          // A zero position to the left of a digit would be a gap inside the code, which
          // MaakNlsfbIcode does not produce; this is asserted.
          if (nietLeegeWaardeVoorPunt) {
            DhDbLog.LogAssert(false, "NLFSBADM_MNLSFBSTR_CODGAT");
          }
        }
      }

      // Asserted: at most five characters, and not empty.
      DhDbLog.LogAssert(Waarde.Length <= DhDbNlsfbAdmin.MAX_NLSFB_CODE_LEN, "NLFSBADM_MNLSFBSTR_TERUGLEN");
      DhDbLog.LogAssert(Waarde.Length > 0, "NLFSBADM_MNLSFBSTR_TERUGLEN0");
    }

    //---------------------------------------------
    internal void ResetNlsfbAdmin()
    //---------------------------------------------
    {
      // Every object still referenced in the used part of the array gets origin Geen again before
      // the references are dropped. VerwerkGelezenRecord's asserts depend on this during the next
      // fill.
      if (this.AlgObjectenMetNlsfb != null) {
        DhDbLog.LogTrace("NLFSBADM_RNLSFBADM_RESET", DhDbLogSeverity.Summary, "Reset NL-SfB-administratie in memory-DB");

        for (Int32 i = 0; i < this.NuttigeLengteVanAlgObjectenMetNlsfb; i++) {
          DhDbAlgObjectRec MyAoRec = this.AlgObjectenMetNlsfb[i];
          if (MyAoRec != null) {
            MyAoRec.NlsfbCodeOorsprong = DhDbNlsfbCodeOorsprong.Geen;
          }
        }
        this.AlgObjectenMetNlsfb = null;
      }
      // The index list and the counters are reset even when there was no array. NlsfbIndexLijst is
      // then null, and BepaalIndexRange returns false in that state.
      this.NlsfbIndexLijst = null;
      this.NuttigeLengteVanAlgObjectenMetNlsfb = 0;
      this.AantVerwijderdeAlgObjectenMetNlsfb = 0;
      this.MiddenICodeInAdmin = 0;
    }

    //---------------------------------------------------------------
    internal void VerwijderAlgObjectUitNlsfbAdmin(DhDbAlgObjectRec AoRec)
    //---------------------------------------------------------------
    {
      // Objects with origin Geen are not searched for. An object can occupy several slots, one per
      // code row; each of them is nulled and counted, while the index entries stay, so BinWrite
      // skips the nulls.
      if (AoRec.NlsfbCodeOorsprong != DhDbNlsfbCodeOorsprong.Geen) {
        DhDbLog.LogAssert(this.AlgObjectenMetNlsfb != null, "NLFSBADM_VWAOUNA_NOADMIN");
        for (Int32 i = 0; i < this.NuttigeLengteVanAlgObjectenMetNlsfb; i++) {
          if (Object.ReferenceEquals(this.AlgObjectenMetNlsfb[i], AoRec)) {
            this.AlgObjectenMetNlsfb[i] = null;
            this.AantVerwijderdeAlgObjectenMetNlsfb++;
          }
        }
      }
    }

    //----------------------------------------------------------------------------
    internal void ResetEnLeesNlsfbAdminInNormaal(DhDbKluisDatabase DB, DbCommand Command, DhDbMemDbpManager MemDbpManager)
    //----------------------------------------------------------------------------
    {
      // Does the same load as ResetEnLeesNlsfbAdminInVanuitSqlServerCe, but through DB's generic
      // serial read and without progress reporting.
      DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADM_START", DhDbLogSeverity.Audit, "Start vullen NL-SfB-administratie in memory-DB");

      this.ResetNlsfbAdmin();

      ValleZa.DhDbTabel t = DhDbDataManager.DataModel().Tabellen[12];
      String FromClause = " FROM " + t.Naam;
      if (MemDbpManager.IsMultiPartitieDb) {
        ValleZa.DhDbVeld clskVeld = t.Velden[2];
        FromClause += " WHERE " + clskVeld.Naam + "=" + MemDbpManager.HPidStr;
      }
      ValleZa.DhDbVeld icodeVeld = t.Velden[3];
      Command.CommandText = "SELECT COUNT(*)" + FromClause + ";";
      Int32 actualLen = DB.QueryLeesScalarInt(Command);
      // -1 because the number of distinct ICodes is not known before reading.
      this.InitialiseerNlsfbAdmin(-1, actualLen);

      // ORDER BY on the ICode column keeps the rows of one ICode together, as VerwerkGelezenRecord
      // needs.
      Command.CommandText = "SELECT *" + FromClause + " ORDER BY " + icodeVeld.Naam + ";";
      // When tables are read sorted, lazyLoadden is false and SorteerAlgObjectenPerIcode sorts
      // each group by object id.
      Boolean lazyLoadden = !DhDbGlobals.LeesTabellenGesorteerdIn;
      DB.QueryLeesSerieStart(Command, 5);

      Int32 i = 0;
      Int16 prevICode = Int16.MaxValue;
      Int32 telRijen = 0;
      Int32 telAlgObjectenMetNlsfb = 0;
      Int32 teller = 0;
      DhDbKluis2Manager.eDhDbDatabaseSoort DbType = DB.DbSoort;
      while (true) {
        object[] Velden = DB.QueryLeesSerieRecord();
        // A null record ends the series.
        if (Velden == null) {
          break;
        }
        i++;
        // As in the SqlCe loader, i reaches actualLen + 1 when there are extra rows, and the check
        // below throws.
        if (i > actualLen) {
          break;
        }

        VerwerkGelezenRecord(Velden, DbType, ref prevICode, ref telRijen, ref telAlgObjectenMetNlsfb, ref teller);
      }
      // The series is stopped before the count checks, so it is not left open when they throw.
      DB.QueryLeesSerieStop();
      if (i < actualLen) {
        throw new DhDbException("NLFSBADM_RLSNLSFBADM_ITEMOP", DhDbLogSeverity.Error
                                , "Te weinig NL-SfB-records gelezen: " + i.ToString()
                                + " ipv " + actualLen.ToString());
      }
      if (i > actualLen) {
        throw new DhDbException("NLFSBADM_RLSNLSFBADM_ITEMMEER", DhDbLogSeverity.Error
                                , "Te veel NL-SfB-records gelezen: meer dan " + actualLen.ToString());
      }
      this.NuttigeLengteVanAlgObjectenMetNlsfb = telRijen;
      MaakAdministratieAf();

      this.SorteerAlgObjectenPerIcode(lazyLoadden);

      DhDbLog.LogTrace("NLFSBADM_RLSNLSFBADM_END", DhDbLogSeverity.Audit
                       , "NL-SfB-administratie in memory-DB gevuld met " + this.NuttigeLengteVanAlgObjectenMetNlsfb.ToString()
                       + " codes (" + (this.NlsfbIndexLijst.Count - 1).ToString()
                       + " unieke) voor " + telAlgObjectenMetNlsfb.ToString()
                       + " AlgObj, #rec met onbekend AlgObj=" + teller.ToString());
    }

    //-------------------------------------------
    internal void MaakAdministratieAf()
    //-------------------------------------------
    {
      // Maak overeunkomst met binaryWrite
      DhDbNlsfbIndex ind = new DhDbNlsfbAdmin.DhDbNlsfbIndex();
      // The sentinel has ICode Int16.MaxValue and starts at the used length, which closes the last
      // group. It must be added exactly once per fill.
      ind.ICode = Int16.MaxValue;
      ind.EersteIndex = this.NuttigeLengteVanAlgObjectenMetNlsfb;
      this.NlsfbIndexLijst.Add(ind);

      // With only the sentinel there are no real entries, and the middle is 0.
      if (this.NlsfbIndexLijst.Count == 1) {
        this.MiddenICodeInAdmin = 0;
      }
      else {
        // Middle of the real entries. For example, with 5 real entries Count is 6 and MiddenIndex
        // is (6-2)/2 = 2.
        Int32 MiddenIndex = (this.NlsfbIndexLijst.Count - 2) / 2;
        this.MiddenICodeInAdmin = this.NlsfbIndexLijst[MiddenIndex].ICode;
      }
    }

    //----------------------------------------------------------------------------
    private void VerwerkGelezenRecord(Object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort, ref Int16 CurICode, ref Int32 CurAlgObjRowIndex, ref Int32 AantAlgObjMetCode, ref Int32 AantRecMetOnbekendAlgObj)
    //----------------------------------------------------------------------------
    {
      // Handles one row; column 0 is the object id. Rows whose object is not in AlgObjectSet are
      // counted and skipped. Other rows are appended to AlgObjectenMetNlsfb, and a new index entry
      // is opened when the ICode differs from the previous row's.
      Guid algObjId = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
      DhDbAlgObjectRec AoRec;
      this.MemDbpManager.AlgObjectSet.DHash.TryGetValue(algObjId, out AoRec);

      // Het is mogelijk dat NLsfb referencies objecten die niet
      // als DhDbAlgObjectRec in de memory-DB staan.
      // Dan behandelen we ze natuurlijk gewoon als ware het niet gebeurd........
      // Zie ook VulNlsfbTabelInDatabasePartitie
      if (AoRec == null) {
        AantRecMetOnbekendAlgObj++;
        return;
      }

      // The multi-partition layout has one extra value before the ICode.
      Int32 Diff = this.MemDbpManager.IsMultiPartitieDb ? 1 : 0;

      Int16 newIcode = DhDbDataManager.GeefInt16VeldWaarde(Velden[1 + Diff], false, 0, DbSoort);
      Boolean ofVanBereik = DhDbDataManager.GeefBoolVeldWaarde(Velden[2 + Diff], DbSoort);

      // The new entry starts at the slot this row is about to fill.
      if (newIcode != CurICode) {
        DhDbNlsfbIndex index = new DhDbNlsfbAdmin.DhDbNlsfbIndex();
        index.ICode = newIcode;
        index.EersteIndex = CurAlgObjRowIndex;
        CurICode = newIcode;
        this.NlsfbIndexLijst.Add(index);
      }

      this.AlgObjectenMetNlsfb[CurAlgObjRowIndex] = AoRec;
      CurAlgObjRowIndex++;
      // An object can have several range rows, one per code in the range, but only one value row.
      // The first range row sets origin VanEigenschapBereik and counts the object, later range
      // rows only assert it, and a value row asserts origin Geen.
      if (ofVanBereik) {
        if (AoRec.NlsfbCodeOorsprong == DhDbNlsfbCodeOorsprong.Geen) {
          AoRec.NlsfbCodeOorsprong = DhDbNlsfbCodeOorsprong.VanEigenschapBereik;
          AantAlgObjMetCode++;
        }
        else {
          DhDbLog.LogAssert(AoRec.NlsfbCodeOorsprong == DhDbNlsfbCodeOorsprong.VanEigenschapBereik, "NLFSBADM_VERWGELREC_BEREIK");
        }
      }
      else {
        DhDbLog.LogAssert(AoRec.NlsfbCodeOorsprong == DhDbNlsfbCodeOorsprong.Geen, "NLFSBADM_VERWGELREC_GEEN");
        AoRec.NlsfbCodeOorsprong = DhDbNlsfbCodeOorsprong.VanEigenschapWaarde;
        AantAlgObjMetCode++;
      }
    }

    //---------------------------
    internal Boolean BepaalIndexRange(String NlsfbWaarde, out List<Int32> LaagIndexen, out List<Int32> HoogIndexen)
    //---------------------------
    {
      // For a code, finds the slot ranges in AlgObjectenMetNlsfb of objects whose ICode equals one
      // of the code's prefixes or lies between the code's lower and upper bound, that is, the code
      // itself and every code extending it. Each range is added as first and last slot; the method
      // returns false and leaves both lists null when nothing is found.
      LaagIndexen = null;
      HoogIndexen = null;

      // No administration, or only the sentinel, means there is nothing to find.
      if (this.NlsfbIndexLijst == null || this.NlsfbIndexLijst.Count <= 1) {
        return false;
      }

      Boolean IsAoErr;
      List<Int16> Icodes;
      // An invalid code here is fatal, unlike during the check, where it is only counted.
      MaakNlsfbIcode(NlsfbWaarde, false, out Icodes, out IsAoErr);
      if (IsAoErr) {
        throw new DhDbException("NLFSBADM_BEPINDRAN_ICODERR", DhDbLogSeverity.Fatal, "Ongeldige NL-SfB-code [" + NlsfbWaarde + "]");
      }

      DhDbLog.LogAssert(Icodes.Count >= 2, "NLFSBADM_BEPINDRAN_ICLSTLEN");

      // Last real entry; the sentinel after it is used only for group ends.
      Int32 laastVolgNr = this.NlsfbIndexLijst.Count - 2;
      Boolean isFirstEntry = false;
      Int32 Lauf, Lus;

      // When the query's midpoint lies above the middle ICode, the lower bound is searched over
      // the whole list and the upper bound from there on. Otherwise the upper bound is searched
      // first and the lower bound below it, which keeps the second search shorter.
      if (((Int16)((Icodes[0] + Icodes[Icodes.Count - 1]) / 2)) > this.MiddenICodeInAdmin) {
        Lauf = this.ZoekOndergrens(Icodes[0], 0, laastVolgNr);
        Lus = this.ZoekBovengrens(Icodes[Icodes.Count - 1], Lauf, laastVolgNr);
      }
      else {
        Lus = this.ZoekBovengrens(Icodes[Icodes.Count - 1], 0, laastVolgNr);
        Lauf = this.ZoekOndergrens(Icodes[0], 0, Lus);
      }

      // Prefix codes are looked up one by one, and each exact match adds the slots of that ICode's
      // group. Prefix ICodes ascend, so each search continues from the previous position.
      if (Icodes.Count > 2) {
        for (Int32 j = 0; j < Icodes.Count - 2; j++) {

          if (j > 0) {
            // performance verbetering van 21-8-2007, zoek in het resterende bereik
            Lauf = this.ZoekOndergrens(Icodes[j], Lauf, Lus);
          }
          // ZoekOndergrens returns the first entry not below the value, so an equal ICode there
          // means the prefix has objects. For example, searching "21.3" also returns objects coded
          // "2" and "21".
          if (this.NlsfbIndexLijst[Lauf].ICode == Icodes[j]) {
            if (!isFirstEntry) {
              LaagIndexen = new List<Int32>(4);
              HoogIndexen = new List<Int32>(4);
              isFirstEntry = true;
            }

            // The group ends at the next entry's first slot minus one; the sentinel makes this
            // valid for the last real entry.
            Int32 WIndex = this.NlsfbIndexLijst[Lauf].EersteIndex;
            Int32 OIndex = this.NlsfbIndexLijst[Lauf + 1].EersteIndex - 1;
            LaagIndexen.Add(WIndex);
            HoogIndexen.Add(OIndex);
          }
        }

        // Performance verbetering van 21-8-2007, zoek in het resterende bereik
        Lauf = this.ZoekOndergrens(Icodes[Icodes.Count - 2], Lauf, Lus);
      }

      // Is ondergrens en bovengrens (wat geheel kan hetzelfde zijn)
      if (this.NlsfbIndexLijst[Lauf].ICode >= Icodes[Icodes.Count - 2]
        && this.NlsfbIndexLijst[Lus].ICode <= Icodes[Icodes.Count - 1]) {

        // Reached when the entry at Lauf is at or above the lower bound and the entry at Lus is at
        // or below the upper bound. The slots from Lauf's first to Lus's last then belong to the
        // code or to codes extending it.
        if (!isFirstEntry) {
          LaagIndexen = new List<Int32>(4);
          HoogIndexen = new List<Int32>(4);
          isFirstEntry = true;
        }

        Int32 laagIndex = this.NlsfbIndexLijst[Lauf].EersteIndex;
        Int32 hoogIndex = this.NlsfbIndexLijst[Lus + 1].EersteIndex - 1;
        LaagIndexen.Add(laagIndex);
        HoogIndexen.Add(hoogIndex);
      }

      return isFirstEntry;
    }

    //-------------------------------------------------------
    private Int32 ZoekOndergrens(Int16 ICodeWaarde, Int32 LaagIndex, Int32 HoogIndex)
    //-------------------------------------------------------
    {
      // Finds the first entry in [LaagIndex, HoogIndex] whose ICode is not below ICodeWaarde. If
      // the last entry is at or below the value, HoogIndex is returned even when its ICode is
      // smaller, so callers compare the ICode they get back.
      if (this.NlsfbIndexLijst[HoogIndex].ICode <= ICodeWaarde) {
        return HoogIndex;
      }
      // If the first entry is already at or above the value, it is the answer.
      if (this.NlsfbIndexLijst[LaagIndex].ICode >= ICodeWaarde) {
        return LaagIndex;
      }

      while (LaagIndex < HoogIndex) {
        // opgelet als er minder dan 2 getallen in het interval zitten
        Int32 MiddenIndex = (LaagIndex + HoogIndex) / 2;

        // Lower-bound halving: a middle entry below the value moves the low end past it, otherwise
        // the high end moves down to it. For example, ICodes 10, 20, 30 with value 25 end at index
        // 2.
        if (this.NlsfbIndexLijst[MiddenIndex].ICode < ICodeWaarde) {
          LaagIndex = MiddenIndex + 1;
        }
        else {
          HoogIndex = MiddenIndex;
        }
      }

      return LaagIndex;
    }

    //-------------------------------------------------------
    private Int32 ZoekBovengrens(Int16 ICodeWaarde, Int32 LaagIndex, Int32 HoogIndex)
    //-------------------------------------------------------
    {
      // Finds the last entry in [LaagIndex, HoogIndex] whose ICode is not above ICodeWaarde. If
      // the first entry is already at or above the value, LaagIndex is returned even when its
      // ICode is larger.
      if (this.NlsfbIndexLijst[LaagIndex].ICode >= ICodeWaarde) {
        return LaagIndex;
      }
      if (this.NlsfbIndexLijst[HoogIndex].ICode <= ICodeWaarde) {
        return HoogIndex;
      }

      while (LaagIndex < HoogIndex) {
        // opgelet als er minder dan 2 getallen in het interval zitten
        Int32 MiddenIndex = (LaagIndex + HoogIndex + 1) / 2;

        // The midpoint rounds up, so setting LaagIndex to MiddenIndex still narrows the interval.
        // For example, ICodes 10, 20, 30 with value 25 end at index 1.
        if (this.NlsfbIndexLijst[MiddenIndex].ICode > ICodeWaarde) {
          HoogIndex = MiddenIndex - 1;
        }
        else {
          LaagIndex = MiddenIndex;
        }
      }

      return LaagIndex;
    }

    //-------------------------
    internal void BinWrite(BinaryWriter BinW)
    //-------------------------
    {
      // The counts exclude the sentinel and the removed slots, and they are stored in
      // OutputBinFileBoekhouding.
      UInt32 AantICodes = (UInt32)this.NlsfbIndexLijst.Count - 1;  // Laaste is sentinel
      UInt32 AantICodeRelaties = (UInt32)this.NuttigeLengteVanAlgObjectenMetNlsfb - (UInt32)this.AantVerwijderdeAlgObjectenMetNlsfb;
      this.MemDbpManager.OutputBinFileBoekhouding.NNlsfbIcodes = AantICodes;
      this.MemDbpManager.OutputBinFileBoekhouding.NNlsfbIcodeRelaties = AantICodeRelaties;

      // Per ICode the file gets the Int16 code, the number of objects, and for each object its id
      // and its NlsfbCodeOorsprong as a byte. Groups are written in index order, so the file is in
      // the ICode order of the index, and the delta merges below step through it in that order.
      for (Int64 i = 0; i < AantICodes; i++) {
        BinW.Write(this.NlsfbIndexLijst[(Int32)i].ICode);

        UInt32 AantAlgObjMetNlsfb;
        // Without removals the group size follows from the index. Otherwise null slots are left
        // out of the count, and a group can be written with count 0.
        if (this.AantVerwijderdeAlgObjectenMetNlsfb == 0) {
          AantAlgObjMetNlsfb = (UInt32)(this.NlsfbIndexLijst[(Int32)i + 1].EersteIndex - this.NlsfbIndexLijst[(Int32)i].EersteIndex);
        }
        else {
          AantAlgObjMetNlsfb = 0;
          for (Int32 j = this.NlsfbIndexLijst[(Int32)i].EersteIndex; j < this.NlsfbIndexLijst[(Int32)i + 1].EersteIndex; j++) {
            if (this.AlgObjectenMetNlsfb[j] != null) {
              AantAlgObjMetNlsfb++;
            }
          }
        }
        DhDbFiler.BinFileWriteAantal(BinW, AantAlgObjMetNlsfb);

        for (Int32 j = this.NlsfbIndexLijst[(Int32)i].EersteIndex; j < this.NlsfbIndexLijst[(Int32)i + 1].EersteIndex; j++) {
          if (this.AlgObjectenMetNlsfb[j] != null) {
            DhDbAlgObjectRec MyAo = this.AlgObjectenMetNlsfb[j];
            DhDbFiler.BinFileWriteGuidFlat(BinW, MyAo.Id);
            BinW.Write((Byte)MyAo.NlsfbCodeOorsprong);
          }
        }
      }
    }

    //--------------------------------------------------------------
    internal void BinRead(BinaryReader BinR, UInt32 AantICodes, UInt32 AantICodeRelaties)
    //--------------------------------------------------------------
    {
      // Ga cheaten met bestaande methode......
      this.ResetNlsfbAdmin();
      // The reset clears the origins of any previous fill, and the list gets room for the sentinel
      // as well.
      this.InitialiseerNlsfbAdmin((Int32)AantICodes, (Int32)AantICodeRelaties);
      // The used length is taken from the header count and checked at the end against the records
      // actually read.
      this.NuttigeLengteVanAlgObjectenMetNlsfb = (Int32)AantICodeRelaties;

      Int32 TotAantAlgObjMetCode = 0;

      UInt32 AantAlgObjMetNlsfb;
      for (UInt32 i = 0; i < AantICodes; i++) {
        // De ICode maken
        DhDbNlsfbIndex ind = new DhDbNlsfbAdmin.DhDbNlsfbIndex();
        ind.ICode = BinR.ReadInt16();
        // Each entry starts where the previous group ended, as in the SQL loaders.
        ind.EersteIndex = TotAantAlgObjMetCode;
        this.NlsfbIndexLijst.Add(ind);

        AantAlgObjMetNlsfb = DhDbFiler.BinFileReadAantal(BinR);
        for (Int32 j = TotAantAlgObjMetCode; j < TotAantAlgObjMetCode + AantAlgObjMetNlsfb; j++) {
          // De AlgObjectenMetNlsfb maken
          Guid AoId = DhDbFiler.BinFileReadGuidFlat(BinR);
          Byte brOpg = BinR.ReadByte();

          DhDbAlgObjectRec MAo;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(AoId, out MAo);
          // Every id in the file must exist in AlgObjectSet, and the origin byte is restored on
          // the object.
          DhDbLog.LogAssert(MAo != null, "NLFSBADM_BINREA_NOALGOBJ");
          this.AlgObjectenMetNlsfb[j] = MAo;
          MAo.NlsfbCodeOorsprong = (DhDbNlsfbCodeOorsprong)brOpg;
        }
        TotAantAlgObjMetCode += (Int32)AantAlgObjMetNlsfb;
      }

      DhDbLog.LogAssert(TotAantAlgObjMetCode == this.NuttigeLengteVanAlgObjectenMetNlsfb, "NLFSBADM_BINREA_NAOERR");
      // Adds the sentinel and the middle ICode, as after the SQL loads.
      MaakAdministratieAf();
    }

    //------------------------------------------------------------------
    internal void BinMaakVerschilFile(BinaryReader BinRNew,
                                      BinaryReader BinROld,
                                      BinaryWriter BinWDelta,
                                      UInt32 AantIcodeOld, UInt32 AantIcodeNew)
    //------------------------------------------------------------------
    {
      // Writes a delta file by merging the old and the new bin file, both in ascending ICode
      // order. An ICode only in the old file is written as Verwijder, one only in the new file as
      // VoegToe with its full relation set, and one in both as the differences of their relation
      // sets.
      DhDbNlsfbICodeBinFileInfo OldRec = null;
      DhDbNlsfbICodeBinFileInfo NewRec = null;
      UInt32 OldI = 0;
      UInt32 NewI = 0;
      Boolean loopEind = true;
      do {
        Boolean OldLastToBig = false;
        Boolean NewLastToBig = false;

        // Each constructor call reads one ICode with its whole relation set, so a stream's next
        // record is read only after its previous one has been consumed.
        if (OldRec == null && OldI < AantIcodeOld) {
          OldRec = new DhDbNlsfbICodeBinFileInfo(BinROld, null);
          OldI++;
        }
        if (NewRec == null && NewI < AantIcodeNew) {
          NewRec = new DhDbNlsfbICodeBinFileInfo(BinRNew, null);
          NewI++;
        }

        // The smaller ICode is the one missing from the other side. Equal codes are compared in
        // detail, and both sides advance.
        if (OldRec != null && NewRec != null) {
          Int32 Compare = OldRec.ICode.CompareTo(NewRec.ICode);
          if (Compare < 0) {
            OldLastToBig = true;
          }
          else if (Compare > 0) {
            NewLastToBig = true;
          }
          else {
            NewRec.BinWriteVerschillen(BinWDelta, OldRec, this.MemDbpManager);
            OldRec = null;
            NewRec = null;
          }
        }
        else if (OldRec != null) {
          OldLastToBig = true;
        }
        else if (NewRec != null) {
          NewLastToBig = true;
        }
        else {
          // Both streams are exhausted, which ends the loop.
          loopEind = false;
        }

        if (OldLastToBig) {
          OldRec.BinWrite(BinWDelta, DhDbBinFileActie.Verwijder, this.MemDbpManager);
          OldRec = null;
        }
        else if (NewLastToBig) {
          NewRec.BinWrite(BinWDelta, DhDbBinFileActie.VoegToe, this.MemDbpManager);
          NewRec = null;
        }
      } while (loopEind);
    }

    //------------------------------------------------
    private static Boolean DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
    //------------------------------------------------
    {
      return DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICode
                       || DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICodeRelatie;
    }

    //------------------------------------------------------
    internal void BinVerwerkVerschilFile(BinaryReader BinROld, BinaryReader BinRDelta, BinaryWriter BinWNew, UInt32 AantIcodeOld, DhDbBinDeltaFileRecordKop DFileRecKop)
    //------------------------------------------------------
    {
      // Builds a new bin file from the old one and a delta file. DFileRecKop is the delta header
      // that has already been read. While it belongs to the NL-SfB tables it is merged by ICode
      // against the old records, and every delta record consumed is followed by reading the next
      // header.
      DhDbNlsfbICodeBinFileInfo OldRec = null;
      UInt32 OldI = 0;
      Boolean loopEind = true;
      // Starts at the old ICode count and follows removals and additions, and is compared at the
      // end with the count the BinWrite calls recorded.
      UInt32 AantIcodesUitVerschilFile = AantIcodeOld;
      Boolean isDeltaGerelateerd = DeltaFileRecTabelIsFamilie(DFileRecKop);

      do {
        Boolean oldLastToBig = false;
        Boolean deltaLastToBig = false;

        if (OldRec == null && OldI < AantIcodeOld) {
          OldRec = new DhDbNlsfbICodeBinFileInfo(BinROld, null);
          OldI++;
        }

        if (OldRec != null && isDeltaGerelateerd) {
          Int32 Compare = OldRec.ICode.CompareTo(DFileRecKop.ICode);
          if (Compare < 0) {
            oldLastToBig = true;
          }
          else if (Compare > 0) {
            deltaLastToBig = true;
          }
          else {
            // An ICode removal drops the old record without writing it, and its relations are not
            // in the delta.
            if (DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICode && DFileRecKop.Actie == DhDbBinFileActie.Verwijder) {
              // Heeft NlsfbIcodeRecord geen Relaties meer......
              AantIcodesUitVerschilFile--;
              DFileRecKop.Read(BinRDelta);
            }
            else {
              // Otherwise the delta changes to this ICode and its relations are applied, and the
              // result is written as a plain listing.
              OldRec.BinVerwerkVerschilFile(BinRDelta, DFileRecKop);
              OldRec.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, this.MemDbpManager);
            }
            OldRec = null;
            // The header has moved on, so whether it still belongs to these tables is checked
            // again.
            isDeltaGerelateerd = DeltaFileRecTabelIsFamilie(DFileRecKop);
          }
        }
        else if (OldRec != null) {
          // Old records with no pending delta are copied unchanged.
          oldLastToBig = true;
        }
        else if (isDeltaGerelateerd) {
          deltaLastToBig = true;
        }
        else {
          loopEind = false;
        }

        if (oldLastToBig) {
          OldRec.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, this.MemDbpManager);
          OldRec = null;
        }
        else if (deltaLastToBig) {
          // A delta ICode below the next old one can only be an addition, and the constructor
          // reads its relation set from the delta file.
          DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICode, "NLFSBADM_BINVVF_TABERR");
          DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "NLFSBADM_BINVVF_ACTERR");

          // Let op! Geeft NewIcodeRec terug en wejdt cursor in File!!
          DhDbNlsfbICodeBinFileInfo NewIcodeRec = new DhDbNlsfbICodeBinFileInfo(BinRDelta, DFileRecKop);
          NewIcodeRec.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, this.MemDbpManager);

          AantIcodesUitVerschilFile++;
          DFileRecKop.Read(BinRDelta);
          isDeltaGerelateerd = DeltaFileRecTabelIsFamilie(DFileRecKop);
        }
      } while (loopEind);

      // The maintained count must equal the number of ICodes written, which each BinWrite adds to
      // OutputBinFileBoekhouding.
      DhDbLog.LogAssert(AantIcodesUitVerschilFile == this.MemDbpManager.OutputBinFileBoekhouding.NNlsfbIcodes, "NLFSBADM_BINVVF_AANTERR");
    }

    //-------------------------------------------
    internal class DhDbNlsfbIndex
    //-------------------------------------------
    {
      // NLsfb indexen
      internal Int16 ICode;
      /// <summary>
      /// First slot of this ICode's group in AlgObjectenMetNlsfb.
      /// </summary>
      internal Int32 EersteIndex;
    }

    //-------------------------------------------
    private class DhDbNlsfbICodeRelatieBinFileInfo
    //-------------------------------------------
    {
      /// <summary>
      /// ICode of the owning group, kept so it can be written in delta records.
      /// </summary>
      internal Int16 ICode;
      internal Guid AoRecId;
      /// <summary>
      /// Holds the byte that follows each id in a bin file, where the admin's BinWrite puts
      /// NlsfbCodeOorsprong.
      /// </summary>
      internal Byte VanBereik; // Byte wegens persistent binFile tabwijdte......Boolean

      /// <summary>
      /// This record's item in its ICode's relation queue.
      /// </summary>
      internal DhDbQueueItem QHoortBijICode;

      //---------------
      internal DhDbNlsfbICodeRelatieBinFileInfo(BinaryReader BinR, DhDbNlsfbICodeBinFileInfo ICodeInfo, DhDbBinDeltaFileRecordKop DFileRecKop)
      //---------------
      {
        // From a full file, the ICode comes from the parent record and the id is read from the
        // stream. From a delta record, both come from the already-read header. The byte follows in
        // either case.
        if (DFileRecKop == null) {
          this.ICode = ICodeInfo.ICode;
          this.AoRecId = DhDbFiler.BinFileReadGuidFlat(BinR);
        }
        else {
          this.ICode = DFileRecKop.ICode;
          this.AoRecId = DFileRecKop.AlgObjectId1;
        }
        this.VanBereik = BinR.ReadByte();

        // Only records read as part of a set are appended to the parent queue here. Records added
        // from a delta are inserted by the caller in id order.
        if (ICodeInfo != null) {
          this.QHoortBijICode = ICodeInfo.QOmvatICodeRelaties.VoegAanQToe(this);
        }
      }

      //---------------------------------------------
      internal static void BinReadSet(BinaryReader BinR, DhDbNlsfbICodeBinFileInfo NlsfbICodeRec)
      //---------------------------------------------
      {
        // Reads the count and then that many relations, each appended in file order.
        UInt32 AantNlsfbICodeRelaties = DhDbFiler.BinFileReadAantal(BinR);
        for (UInt32 i = 0; i < AantNlsfbICodeRelaties; i++) {
          new DhDbNlsfbICodeRelatieBinFileInfo(BinR, NlsfbICodeRec, null);
        }
      }

      //-----------------------------------------------------------------------
      internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbMemDbpManager MemDbpManager)
      //-----------------------------------------------------------------------
      {
        // Outside a plain listing each relation is its own delta record with table, action and
        // ICode, and a removal stops after the id.
        if (Actie != DhDbBinFileActie.Opsomming) {
          BinW.Write((Byte)DhDbMemDbpTabellen.NlsfbICodeRelatie);
          BinW.Write((Byte)Actie);
          BinW.Write(this.ICode);
        }
        DhDbFiler.BinFileWriteGuidFlat(BinW, this.AoRecId);
        if (Actie != DhDbBinFileActie.Verwijder) {
          BinW.Write(this.VanBereik);
        }
        // Counts every relation written, whatever the action.
        MemDbpManager.OutputBinFileBoekhouding.NNlsfbIcodeRelaties++;
      }

      //----------------------------------------------------
      private static Boolean DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
      //----------------------------------------------------
      {
        // Only relation records count here, unlike the outer helper, which also accepts ICode
        // records.
        return DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICodeRelatie;
      }

      //-------------------------------------------------------------------------
      internal static void BinVerwerkVerschilFileSet(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbNlsfbICodeBinFileInfo MoederNlsfbICodeObject)
      //-------------------------------------------------------------------------
      {
        // Alleen echt verwerken indien for dit OpbouwItem.............
        Boolean isDeltaGerelateerd = DeltaFileRecTabelIsFamilie(DFileRecKop)
                                     && DFileRecKop.ICode == MoederNlsfbICodeObject.ICode;
        // Only relation records of this ICode are merged; any other header is left for the caller.
        if (!isDeltaGerelateerd) {
          return;
        }

        DhDbQueueItem HoofdListQHead = MoederNlsfbICodeObject.QOmvatICodeRelaties;

        DhDbQueueItem OldListQI = HoofdListQHead.Next;
        DhDbNlsfbICodeRelatieBinFileInfo OldRelatieRec = null;
        do {
          Boolean oldLastToBig = false;
          Boolean deltaLastToBig = false;
          Boolean aUitQHeeftGeIteratedDeleted = false;

          // Old relations and delta records both come in id order, so the smaller id is the side
          // without a match.
          if (OldRelatieRec == null && OldListQI != HoofdListQHead) {
            OldRelatieRec = (DhDbNlsfbICodeRelatieBinFileInfo)OldListQI.Data;
          }

          if (OldRelatieRec != null) {
            Int32 Compare = OldRelatieRec.AoRecId.CompareTo(DFileRecKop.AlgObjectId1);
            if (Compare < 0) {
              oldLastToBig = true;
            }
            else if (Compare > 0) {
              deltaLastToBig = true;
            }
            else {
              // Onmiddelijk verwijderen uit Heap
              if (DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICodeRelatie
                     && DFileRecKop.Actie == DhDbBinFileActie.Verwijder) {
                // A removal unlinks the item and steps to the next one, then the next header is
                // read.
                OldListQI = OldListQI.VerwijderUitQEnStapVerder();
                OldRelatieRec = null;
                DFileRecKop.Read(BinR);
                aUitQHeeftGeIteratedDeleted = true;
              }
              else {
                // A match that is not a removal must be a change; handling it reads the new byte
                // and the next header.
                OldRelatieRec.BinVerwerkVerschilFile(BinR, DFileRecKop);
                OldRelatieRec = null;
                OldListQI = OldListQI.Next;
                aUitQHeeftGeIteratedDeleted = true;
              }
            }
          }
          else {
            deltaLastToBig = true;
          }

          // An old relation below the delta id has no change and stays in the queue.
          if (oldLastToBig) {
            OldRelatieRec = null;
            OldListQI = OldListQI.Next;
          }
          else if (deltaLastToBig) {
            // A delta id below the current old one, or one arriving after the old list is
            // exhausted, must be an addition. It is inserted just before OldListQI so the queue
            // keeps id order, and the constructor reads its byte.
            DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICodeRelatie, "NLFSBADMICRBF_BINVVFS_TABERR");
            DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "NLFSBADMICRBF_BINVVFS_ACTERR");

            // Let op! Dit geeft een AlgBaseData record in Deltafile terug en
            // daardoor de cursor in deltafile opschuift!!
            DhDbNlsfbICodeRelatieBinFileInfo NlsfbICodeRelatieRec
              = new DhDbNlsfbICodeRelatieBinFileInfo(BinR, null, DFileRecKop);
            DhDbQueueItem MyQI = OldListQI.VoegAanQToeVlakVoor(NlsfbICodeRelatieRec);
            NlsfbICodeRelatieRec.QHoortBijICode = MyQI;
            DFileRecKop.Read(BinR);
            aUitQHeeftGeIteratedDeleted = true;
          }

          // The header can only have changed when a delta record was consumed, so whether it still
          // belongs here is rechecked only then.
          if (aUitQHeeftGeIteratedDeleted) {
            // En dan nu weer voor elk nieuwe record checken in volgende iteratie.....
            isDeltaGerelateerd = DeltaFileRecTabelIsFamilie(DFileRecKop)
                                 && DFileRecKop.ICode == MoederNlsfbICodeObject.ICode;
          }
        } while (isDeltaGerelateerd);
      }

      //-----------------------------------------------------
      internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
      //-----------------------------------------------------
      {
        // Only Wijzig is expected for a matched relation. The new byte replaces the old one, and
        // the next header is read.
        if (DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICodeRelatie) {
          DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "NLFSBADMICRBF_BVVF_ACTERR");
          this.VanBereik = BinR.ReadByte();
          DFileRecKop.Read(BinR);
        }
      }

      //--------------------------------------
      internal void BinWriteVerschillen(BinaryWriter BinW, DhDbNlsfbICodeRelatieBinFileInfo DefaultRec, DhDbMemDbpManager MemDbpManager)
      //--------------------------------------
      {
        // A relation present on both sides produces a Wijzig record only when its byte differs.
        if (this.VanBereik != DefaultRec.VanBereik) {
          this.BinWrite(BinW, DhDbBinFileActie.Wijzig, MemDbpManager);
        }
      }
    }

    //-------------------------------------------
    private class DhDbNlsfbICodeBinFileInfo
    //-------------------------------------------
    {
      /// <summary>
      /// One ICode read from a bin file, with its relations in a circular queue headed by
      /// QOmvatICodeRelaties. The delta merges use it independently of the in-memory index.
      /// </summary>
      internal Int16 ICode;

      internal DhDbQueueItem QOmvatICodeRelaties;

      //-------------------------------------------
      internal DhDbNlsfbICodeBinFileInfo(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
      //-------------------------------------------
      {
        // The ICode comes from the stream, or from the already-read header for an addition taken
        // from a delta file. The relation set follows in the same stream in both cases.
        if (DFileRecKop == null) {
          this.ICode = BinR.ReadInt16();
        }
        else {
          this.ICode = DFileRecKop.ICode;
        }

        this.QOmvatICodeRelaties = DhDbQueueItem.MaakQHead(this);

        DhDbNlsfbICodeRelatieBinFileInfo.BinReadSet(BinR, this);
      }

      //--------------------------------------------------------------
      internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbMemDbpManager MemDbpManager)
      //--------------------------------------------------------------
      {
        // Outside a plain listing the record is prefixed with table and action. A removal writes
        // only the ICode; other actions also write the count and every relation.
        if (Actie != DhDbBinFileActie.Opsomming) {
          BinW.Write((Byte)DhDbMemDbpTabellen.NlsfbICode);
          BinW.Write((Byte)Actie);
        }
        BinW.Write(this.ICode);

        // A Wijzig on an ICode is asserted against; differences are written per relation instead.
        if (Actie == DhDbBinFileActie.Wijzig) {
          DhDbLog.LogAssert(false, "NLFSBADMICBF_BINWRI_ACTERR");
        }
        else if (Actie != DhDbBinFileActie.Verwijder) {
          // Het aantal NlsfbRelatieRecords moet nu worden ngegeven,
          // want het maken van de Set is synchroon met het van file lezen
          UInt32 aantRelaties = DhDbQueueItem.TelAantalQItemsInQueue(this.QOmvatICodeRelaties);
          DhDbFiler.BinFileWriteAantal(BinW, aantRelaties);
          DhDbQueueItem MyQI = this.QOmvatICodeRelaties;
          for (Int32 i = 0; i < aantRelaties; i++) {
            MyQI = MyQI.Next;
            DhDbNlsfbICodeRelatieBinFileInfo nicorBinInfo = (DhDbNlsfbICodeRelatieBinFileInfo)MyQI.Data;
            nicorBinInfo.BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
          }
        }

        // Counted so that BinVerwerkVerschilFile can check its ICode total.
        MemDbpManager.OutputBinFileBoekhouding.NNlsfbIcodes++;
      }

      //-----------------------------------------------------
      internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
      //-----------------------------------------------------
      {
        // The ICode header is consumed so that the relation records behind it can be merged.
        if (DFileRecKop.Tabel == DhDbMemDbpTabellen.NlsfbICode) {
          DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "NLFSBADMICBF_BVVF_ACTERR");

          // Geen bytes gelezen in deltafile, deze info is NIET gebruikt...............
          DFileRecKop.Read(BinR);
        }

        DhDbNlsfbICodeRelatieBinFileInfo.BinVerwerkVerschilFileSet(BinR, DFileRecKop, this);
      }

      //----------------------------------------------------------------------------------------------
      private void BinWriteVerschillenNlsfbICodeRelaties(BinaryWriter BinW, DhDbNlsfbICodeBinFileInfo OldRec, DhDbMemDbpManager MemDbpManager)
      //----------------------------------------------------------------------------------------------
      {
        // Merge sort, OldRec is sentinel
        DhDbQueueItem OldListQHead = OldRec.QOmvatICodeRelaties;
        DhDbQueueItem NewListQHead = this.QOmvatICodeRelaties;

        // Both queues are walked in id order. A relation only in the old set is written as
        // Verwijder, one only in the new set as VoegToe, and one in both as a Wijzig when its byte
        // differs.
        DhDbQueueItem OldListQI = OldListQHead.Next;
        DhDbQueueItem NewListQI = NewListQHead.Next;

        DhDbNlsfbICodeRelatieBinFileInfo OldRelatieRec = null;
        DhDbNlsfbICodeRelatieBinFileInfo NewRelatieRec = null;

        Boolean loopEind = true;

        do {
          Boolean OldLastToBig = false;
          Boolean NewLastToBig = false;

          if (OldRelatieRec == null && OldListQI != OldListQHead) {
            OldRelatieRec = (DhDbNlsfbICodeRelatieBinFileInfo)OldListQI.Data;
            OldListQI = OldListQI.Next;
          }
          if (NewRelatieRec == null && NewListQI != NewListQHead) {
            NewRelatieRec = (DhDbNlsfbICodeRelatieBinFileInfo)NewListQI.Data;
            NewListQI = NewListQI.Next;
          }

          if (OldRelatieRec != null && NewRelatieRec != null) {
            // Both sides belong to the same ICode, because the caller matched them.
            DhDbLog.LogAssert(OldRelatieRec.ICode == NewRelatieRec.ICode, "NLFSBADMICBF_BWVNLICR_ICODEERR");

            // Bepaal weloke kant een verschil in heeft (MUST BE UNIEK!!; anders gaat dit fout)
            Int32 Compare = OldRelatieRec.AoRecId.CompareTo(NewRelatieRec.AoRecId);

            if (Compare < 0) {
              OldLastToBig = true;
            }
            else if (Compare > 0) {
              NewLastToBig = true;
            }
            else {
              NewRelatieRec.BinWriteVerschillen(BinW, OldRelatieRec, MemDbpManager);
              OldRelatieRec = null;
              NewRelatieRec = null;
            }
          }
          else if (OldRelatieRec != null) {
            OldLastToBig = true;
          }
          else if (NewRelatieRec != null) {
            NewLastToBig = true;
          }
          else {
            loopEind = false;
          }

          if (OldLastToBig) {
            OldRelatieRec.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
            OldRelatieRec = null;
          }
          else if (NewLastToBig) {
            NewRelatieRec.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
            NewRelatieRec = null;
          }
        } while (loopEind);
      }

      //-------------------------
      internal void BinWriteVerschillen(BinaryWriter BinW, DhDbNlsfbICodeBinFileInfo DefaultRec, DhDbMemDbpManager MemDbpManager)
      //-------------------------
      {
        // The differences at ICode level are exactly the differences of the relation sets.
        this.BinWriteVerschillenNlsfbICodeRelaties(BinW, DefaultRec, MemDbpManager);
      }
    }
  }
}
