/*
 * Fills the in-memory database partition from the database in a fixed order: Item rows, AlgObject
 * rows, DeelobjectRelatie rows, OpbouwItemRelatie, OpbouwRelatie and Eigenschap rows, then the
 * mapping sets, and finally the NlsfbAdmin data. Each table step first runs a SELECT COUNT(*) and
 * sizes its in-memory set from that count. It then streams the rows through the one shared
 * DbCommand and throws a DhDbException when the number of rows read differs from the count. In a
 * multi-partition database every query is limited to the current partition through HPidStr, either
 * directly or through a join on AlgObject. The order matters because the DeelobjectRelatie step
 * looks up records by id in the Item and AlgObject sets filled before it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.Kluis2;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Klasse voor de in-memory DatabasePartitie.
    /// </summary>
    public partial class DhDbMemDbpManager : IDhDbMemDbpManager
    {
        #region LEES
        /// <summary>
        /// Leest de tabellen in, bij het normale zonder MemDbZoekModus.
        /// Benodigheden:
        /// - OOK AlgObjectType-tabel al ingeladen,
        /// - Geen MemDBZoekModus/ZOEK setting (niet deel er van!),
        /// - LeesTabellenOnGesorteerdIn.
        /// , moet ook al gedaan zijn!
        /// </summary>
        /// <param name="DB"></param>
        /// <param name="Command"></param>
        /// <param name="MemDbZoekModus"></param>
        /// <param name="LeesTabellenOnGesorteerdIn"></param>
        private void LeesTabellenInNormaal(DhDbKluisDatabase DB,
                                           DbCommand Command, bool MemDbZoekModus,
                                           bool LeesTabellenOnGesorteerdIn)
        {
            // These two asserts state the calling contract: the caller passes
            // LeesTabellenOnGesorteerdIn as true and MemDbZoekModus as false.
            DhDbLog.LogAssert(LeesTabellenOnGesorteerdIn, "MDBPMAN_LETABIN_SORTEER");
            DhDbLog.LogAssert(!MemDbZoekModus, "MDBPMAN_LETABIN_ZOEKMOD");

            DhDbKluis2Manager.eDhDbDatabaseSoort DatabaseSoort;
            bool PidFilterenOpB;
            bool LeverancierCylebexInfoAanwezig;

            int AantRecords, AantRecordsGelezen;
            int TraceStap, TraceEensDit;

            // DatabaseSoort is read once and handed to every VoegToe call that takes it.
            // PidFilterenOpB copies IsMultiPartitieDb and decides whether the Item queries get the
            // partition condition.
            DatabaseSoort = DB.DbSoort;
            PidFilterenOpB = IsMultiPartitieDb;
            // Starts false. The AlgObjectCluster, ItemMapping, ObjectMapping and
            // AlgObjectClusterRelatie steps test this flag, and the two mapping steps fall back to
            // an empty set when it is false.
            LeverancierCylebexInfoAanwezig = false;

            #region Item
            List<DhDbTabel> Tabellen;
            string KluisObjectNrTag;

            // Tables and their fields are taken by position from the data model, so every index
            // used below must match the model's order. A reordered model would make a query name
            // the wrong table or column without any compile-time error.
            Tabellen = DhDbDataManager.DataModel().Tabellen;
            // This tag prefixes every log line and exception message of this method, so each
            // message can be traced to the partition being loaded.
            KluisObjectNrTag = DBPartitie.KluisObjectNrTagDefault;

            DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTITEM", DhDbLogSeverity.Debug,
                             KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met Item-records");

            {
                DhDbTabel Tabel;
                DhDbVeld SysWelkVeld, HPidVeld;
                string s_HPid;

                #region Lees tabel Item in
                // The field at Velden[5] takes part in the exclusion condition of both Item
                // queries, and Velden[3] is compared with HPidStr when partition filtering is on.
                Tabel = Tabellen[9];
                SysWelkVeld = Tabel.Velden[5];
                // The partition condition starts with AND because the WHERE clause already holds
                // the exclusion on SysWelkVeld. Without partitioning, s_HPid is empty and only the
                // exclusion remains.
                if (PidFilterenOpB)
                {
                    HPidVeld = Tabel.Velden[3];
                    s_HPid = " AND " + HPidVeld.Naam + "=" + HPidStr;
                }
                else
                {
                    s_HPid = "";
                }

                // Bepaal aantal records.
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam +
                                      string.Format(" WHERE {0}<>{1}{2};", SysWelkVeld.Naam,
                                                    3,
                                                    s_HPid);
                // The count query and the row query below are built from the same WHERE text, so
                // the count describes exactly the rows the series should return.
                AantRecordsGelezen = DB.QueryLeesScalarInt(Command);
                // The expected total is shifted by AldeRenDictionary.AantDots, and the running
                // counter below starts at the same offset, so the final check still compares rows
                // read with rows counted. Example: a count of 1000 and AantDots 20 give
                // AantRecords 1020. The counter starts at 20 and reaches 1020 after exactly 1000
                // rows.
                AantRecords = AantRecordsGelezen + AldeRenDictionary.AantDots;
                #endregion Lees tabel Item in

                #region Lees VolgNrAdmin in
                // The cast narrows the VolgNrAdmin value to ushort, so the stored high-water mark
                // only reaches ItemSet unchanged when it lies in 0..65535.
                ItemSet.VolgNrHwm =
                    (ushort)VolgNrAdminTabelLeesWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmItem,
                                                             DB, Command);
                #endregion Lees VolgNrAdmin in

                #region Lees alle objecten als record
                // The WHERE text repeats the one used for the count, with the same exclusion value
                // and the same partition condition. A change to one query must also be made to the
                // other, or the count check fails.
                Command.CommandText = "SELECT * FROM " + Tabel.Naam +
                                      string.Format(" WHERE {0}<>{1}{2};",
                                                    SysWelkVeld.Naam,
                                                    3,
                                                    s_HPid);

                #region Leessoorten
                byte LeesSoort;
                // The read kind depends only on whether partition filtering is on.
                // QueryLeesSerieStart receives it together with the command whose text was just
                // set.
                LeesSoort = PidFilterenOpB ? (byte)15 : (byte)13;
                // The same Command object carries every query in this method. Each series is
                // therefore closed with QueryLeesSerieStop before CommandText is replaced for the
                // next step.
                DB.QueryLeesSerieStart(Command, LeesSoort);
                #endregion Leessoorten

                // Progress is logged each time the counter equals TraceEensDit, which then moves
                // up by TraceStap. With a step of 1000, the lines appear at 1000, 2000 and so on.
                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                // Until here this variable held the raw count. From now on it counts rows,
                // starting at the AantDots offset explained above.
                AantRecordsGelezen = AldeRenDictionary.AantDots;

                object[] ObjRow;
                // Rows are read until the series returns null. The break fires on the first row
                // past the counted total and leaves the counter one above AantRecords. The check
                // after the loop then reports too many rows, and the extra row is never added to
                // the set.
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    ItemSet.VoegToe(ObjRow, DatabaseSoort);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONITEM",
                                         DhDbLogSeverity.Trace,
                                         KluisObjectNrTag + " Aantal Item-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                // The series is stopped before the count check, so a mismatch throws only after
                // the read series on Command has ended.
                DB.QueryLeesSerieStop();

                // Example: 1000 rows counted but 998 read throws the too-few exception, and a
                // 1001st row throws the too-many one. Equal numbers pass, including an empty table
                // whose count is zero.
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_ITEMOP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig Item-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_ITEMMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel Item-records gelezen: meer dan " + AantRecords,
                                            null);
                }
                #endregion Lees alle objecten als record

                #region Vul/Consolideer index(en)
                // The VolgNr index is built only after every Item row is in the set. The
                // DeelobjectRelatie step later resolves Items through ItemSet.DHash, so this step
                // must finish first.
                ItemSet.MaakVolgNrIndex();

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDITEM",
                                 DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Klaar met vullen Memory-DatabasePartitie met Item-records: " +
                                 AantRecords);
                #endregion Vul/Consolideer index(en)
            }
            #endregion Item

            #region AlgObjectCluster
            // This block runs only when LeverancierCylebexInfoAanwezig is true. The AlgObjectCluster
            // set is not initialised otherwise.
            if (LeverancierCylebexInfoAanwezig)
            {
                DhDbTabel Tabel;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTAOC", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met AlgObjectCluster-records");

                #region Lees tabel AlgObjectCluster in
                Tabel = Tabellen[1];
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Lees tabel AlgObjectCluster in

                #region Lees alle AlgObjectCluster's als record in
                Command.CommandText = "SELECT * FROM " + Tabel.Naam + ";";
                DB.QueryLeesSerieStart(Command, 3);

                AlgObjectClusterSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    AlgObjectClusterSet.VoegToe(ObjRow, DatabaseSoort);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONAOC",
                                 DhDbLogSeverity.Trace,
                                 KluisObjectNrTag + " Aantal AlgObjectCluster-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();

                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOCOP", DhDbLogSeverity.Warning,
                                     KluisObjectNrTag +
                                     " Te weinig AlgObjectCluster-records gelezen: " + AantRecordsGelezen +
                                     " ipv " + AantRecords,
                                     null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOCMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel AlgObjectCluster-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion Lees alle AlgObjectCluster's als record in

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDAOC", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag +
                                 " Klaar met vullen Memory-DatabasePartitie met AlgObjectCluster-records: " +
                                 AantRecords);
            }
            #endregion AlgObjectCluster

            #region AlgObject
            {
                DhDbTabel Tabel;
                DhDbVeld PidVeld;
                string s_HPid;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTAOBJ", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met AlgObject-records");

                #region Lees tabel AlgObject in
                // For AlgObject the partition condition starts with WHERE, because the count query
                // has no other condition. Velden[3] is the field compared with HPidStr.
                Tabel = Tabellen[0];

                #region Geraamd aantal te lezen records (part A en B)
                if (IsMultiPartitieDb)
                {
                    PidVeld = Tabel.Velden[3];
                    s_HPid = " WHERE " + PidVeld.Naam + "=" + HPidStr;
                }
                else
                {
                    s_HPid = "";
                }

                // The count uses the same partition filter as the row queries in both branches
                // below, so their totals are expected to match.
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam + s_HPid + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Geraamd aantal te lezen records (part A en B)
                #endregion Lees tabel AlgObject in

                #region Lees VolgNrAdmin in
                // Unlike the Item high-water mark, this value is assigned without a narrowing
                // cast.
                AlgObjectSet.VolgNrHwm =
                    VolgNrAdminTabelLeesWaarde(DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject, DB, Command);
                #endregion Lees VolgNrAdmin in

                #region Lees alle AlgObject's als record in
                // The multi-partition and single-partition branches select different column sets.
                // Each combination of partitioning and CylebexInfoAanwezig has its own read kind.
                if (IsMultiPartitieDb)
                {
                    #region Leessoorten
                    byte LeesSoort;

                    #region Maak Command.CommandText
                    // With CylebexInfoAanwezig every column is read. Otherwise an explicit column list
                    // is used, and VoegToe receives the same flag so it knows which layout the row
                    // has.
                    if (CylebexInfoAanwezig)
                    {
                        Command.CommandText = "SELECT AlgObject.* FROM AlgObject" + s_HPid + ";";
                    }
                    else
                    {
                        // This explicit list has 16 columns and starts with Tid, Fid and Pid. The
                        // single-partition list further down has 14 columns and starts with Id,
                        // and its reference columns end in Id or Xid instead of Tid or XFid. A
                        // change to either list must stay in step with its read kind and with what
                        // VoegToe expects for the flag it receives.
                        Command.CommandText = "SELECT Tid,Fid,Pid,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData,BoomouderAlgObjectTid,DefinitieBouwobjectTid,DefinitieBouwobjectXFid,KnijpObjectTid,BCB,CYLEBEX FROM AlgObject" + s_HPid + ";";
                    }
                    #endregion Maak Command.CommandText

                    // Four read kinds cover the four combinations of partitioning and
                    // CylebexInfoAanwezig: two in this branch and two in the single-partition
                    // branch.
                    LeesSoort = CylebexInfoAanwezig ? (byte)19 : (byte)16;
                    DB.QueryLeesSerieStart(Command, LeesSoort);
                    #endregion Leessoorten

                    // Init sizes the set from the count before the first row is added. The
                    // single-partition branch does the same.
                    AlgObjectSet.Init(AantRecords);

                    TraceStap = BepaalTraceStapVolume(AantRecords);
                    TraceEensDit = TraceStap;
                    AantRecordsGelezen = 0;

                    object[] ObjRow;
                    while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                    {
                        AantRecordsGelezen++;
                        if (AantRecordsGelezen > AantRecords)
                            break;

                        // VoegToe receives CylebexInfoAanwezig, so it handles the row in the same
                        // layout the query text selected: all columns or the explicit list.
                        AlgObjectSet.VoegToe(ObjRow, CylebexInfoAanwezig, DatabaseSoort);
                        if (AantRecordsGelezen == TraceEensDit)
                        {
                            DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONAOBJ",
                                             DhDbLogSeverity.Trace,
                                             KluisObjectNrTag + " Aantal AlgObject-records verwerkt: " + AantRecordsGelezen);
                            TraceEensDit += TraceStap;
                        }
                    }
                    DB.QueryLeesSerieStop();
                }
                else
                {
                    #region Leessoorten
                    byte LeesSoort;

                    #region Maak Command.CommandText
                    if (CylebexInfoAanwezig)
                    {
                        Command.CommandText = "SELECT AlgObject.* FROM AlgObject;";
                    }
                    else
                    {
                        // The single-partition table has no partition columns, so this query
                        // carries no filter and reads the whole table.
                        Command.CommandText = "SELECT Id,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData,BoomouderAlgObjectId,DefinitieBouwobjectId,DefinitieBouwobjectXid,KnijpObjectId,BCB,CYLEBEX FROM AlgObject;";
                    }
                    #endregion Maak Command.CommandText

                    LeesSoort = CylebexInfoAanwezig ? (byte)17 : (byte)14;
                    DB.QueryLeesSerieStart(Command, LeesSoort);
                    #endregion Leessoorten

                    AlgObjectSet.Init(AantRecords);

                    TraceStap = BepaalTraceStapVolume(AantRecords);
                    TraceEensDit = TraceStap;
                    AantRecordsGelezen = 0;

                    object[] ObjRow;
                    while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                    {
                        AantRecordsGelezen++;
                        if (AantRecordsGelezen > AantRecords)
                            break;

                        AlgObjectSet.VoegToe(ObjRow, CylebexInfoAanwezig, DatabaseSoort);
                        if (AantRecordsGelezen == TraceEensDit)
                        {
                            DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONAOBJ",
                                             DhDbLogSeverity.Trace,
                                             KluisObjectNrTag + " Aantal AlgObject-records verwerkt: " + AantRecordsGelezen);
                            TraceEensDit += TraceStap;
                        }
                    }
                    DB.QueryLeesSerieStop();
                }

                // Both branches leave their totals in the same method-level variables, so one
                // shared check covers single-partition and multi-partition reads.
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOBJOP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig AlgObject-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOBJMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel AlgObject-records gelezen: meer dan " + AantRecords,
                                            null);
                }
                #endregion Lees alle AlgObject's als record in

                #region Vul/Consolideer index(en)
                // Both calls run only after every AlgObject row is in the set, so VulZelfRefs can
                // resolve any object in it, including one read after the row that refers to it.
                // AlgObjectSet.DHash must be complete before the DeelobjectRelatie step uses it.
                AlgObjectSet.MaakVolgNrIndex();
                AlgObjectSet.VulZelfRefs();

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDAOBJ", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Klaar met vullen Memory-DatabasePartitie met AlgObject-records: " +
                                 AantRecords);
                #endregion Vul/Consolideer index(en)
            }
            #endregion AlgObject

            #region DeelobjectRelatie
            {
                DhDbTabel DhDbTabelDeelobjectRelatie;
                string s_FromDot;
                int AantDotLokNetwMax;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTDOR", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met DeelobjectRelatie-records");

                #region Lees DeelobjectRelatieset
                DhDbTabelDeelobjectRelatie = Tabellen[5];

                #region Geraamd aantal te lezen records (part A en B)
                // The alias DOR keeps the later "SELECT DOR.*" limited to the relation table's own
                // columns, even when AlgObject is added to the FROM clause.
                s_FromDot = " FROM " + DhDbTabelDeelobjectRelatie.Naam + " AS DOR";
                // In a multi-partition database the relation rows are joined to AlgObject. DOR's
                // Velden[3] is matched with AlgObject's Velden[1], and AlgObject's Velden[3] with
                // HPidStr, so only relations whose joined AlgObject lies in this partition are
                // counted and read.
                if (IsMultiPartitieDb)
                {
                    DhDbTabel DhDbTabelAlgObject;
                    DhDbVeld V1, V2, V3;

                    V1 = DhDbTabelDeelobjectRelatie.Velden[3];
                    DhDbTabelAlgObject = Tabellen[0];

                    V2 = DhDbTabelAlgObject.Velden[1];
                    V3 = DhDbTabelAlgObject.Velden[3];
                    s_FromDot += "," + DhDbTabelAlgObject.Naam + " AS AO" +
                                 " WHERE AO." + V2.Naam + "=DOR." + V1.Naam +
                                 " AND AO." + V3.Naam + "=" + HPidStr;
                }

                Command.CommandText = "SELECT COUNT(*)" + s_FromDot + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Geraamd aantal te lezen records (part A en B)

                {
                    uint dmaxindex;
                    DhDbAlgObjectTypeRec[] verz;

                    #region Geraamd aantal lokale Dot-netwerk-relaties (part A en B)
                    // The estimate sums AantalAlgObjecten over the AlgObjectType records that can
                    // have DeelobjectItem relations. It walks indices 1 to VERZAMELING_MAX_INDEX
                    // inclusive, so entry 0 is never visited. Example: two such types with 40 and
                    // 10 objects give 50. The AlgObjectType set must already be loaded, as the
                    // method summary requires.
                    dmaxindex = 0;
                    verz = AlgObjectTypeSet.Verzameling;
                    for (int i = 1; i <= DhDbAlgObjectTypeSet.VERZAMELING_MAX_INDEX; i++)
                    {
                        var locAlgObjectTypeRec = verz[i];
                        if (locAlgObjectTypeRec.KanDeelobjectItemRelatiesHebben)
                            dmaxindex += locAlgObjectTypeRec.AantalAlgObjecten;
                    }

                    // The uint total is cast to int. It keeps its value only while it stays within
                    // int range.
                    AantDotLokNetwMax = (int)dmaxindex;
                    #endregion Geraamd aantal lokale Dot-netwerk-relaties (part A en B)

                    #region Lees DeelobjectRelatie's als record in
                    Command.CommandText = "SELECT DOR.*" + s_FromDot + ";";
                    byte LeesSoort;
                    LeesSoort = IsMultiPartitieDb ? (byte)3 : (byte)3;
                    DB.QueryLeesSerieStart(Command, LeesSoort);

                    DeelobjectRelatieSet.Init(AantRecords);
                    // DeelobjectItemRelatieSet starts with five entries per estimated object, 250
                    // in the example above. KrimpDorSets is called after all rows have been
                    // linked.
                    DeelobjectItemRelatieSet.Init(AantDotLokNetwMax * 5);

                    TraceStap = BepaalTraceStapVolume(AantRecords);
                    TraceEensDit = TraceStap;
                    AantRecordsGelezen = 0;

                    object[] ObjRow;
                    while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                    {
                        DhDbDeelobjectRelatieRec loc_DeelobjectRelatieRec;
                        DhDbAlgObjectRec locBouw;
                        DhDbItemRec locDeel;
                        DhDbDeelobjectItemRelatieRec loc_DeelobjectItemRelatieRec;

                        AantRecordsGelezen++;
                        if (AantRecordsGelezen > AantRecords)
                            break;

                        // VoegToe returns the stored relation record. Its BouwobjectId and
                        // DeelobjectItemId are then looked up in the AlgObject and Item hashes
                        // filled by the earlier steps.
                        loc_DeelobjectRelatieRec = DeelobjectRelatieSet.VoegToe(ObjRow);

                        // TryGetValue leaves locBouw null when the id is missing. The asserts that
                        // follow log the named code for a missing building object, or for a
                        // building object without a DeelobjectItemRelatieRow.
                        AlgObjectSet.DHash.TryGetValue(loc_DeelobjectRelatieRec.BouwobjectId, out locBouw);
                        DhDbLog.LogAssert(locBouw != null, "MDBPMAN_LETABIN_DORNOBO");
                        DhDbLog.LogAssert(locBouw.DeelobjectItemRelatieRow != null, "MDBPMAN_LETABIN_NODOIRARR");

                        ItemSet.DHash.TryGetValue(loc_DeelobjectRelatieRec.DeelobjectItemId, out locDeel);
                        DhDbLog.LogAssert(locDeel != null, "MDBPMAN_LETABIN_DORNOIT");

                        // The class record is reached through the head of the new record's
                        // QHoortBijDeelobject queue. The head's data is cast to DhDbAlgObjectRec,
                        // and the cast throws InvalidCastException if it holds any other type. The
                        // two asserts check that this class names the same Item as the row, and
                        // that the Item points back to this class.
                        var srt = ((DhDbAlgObjectRec)loc_DeelobjectRelatieRec.QHoortBijDeelobject.QHead.Data).GeefKlasseRec();
                        DhDbLog.LogAssert(srt.DeelobjectItem == locDeel, "MDBPMAN_LETABIN_KOPPDOTITEM1");
                        DhDbLog.LogAssert(srt == locDeel.HoortBijKlasse, "MDBPMAN_LETABIN_KOPPDOTITEM2");

                        #region Voeg al dan niet toe aan DeelobjectItemRelatieSet.
                        // DotInBotItemIdVolgNr picks the slot in the building object's
                        // DeelobjectItemRelatieRow. An empty slot gets a new DeelobjectItemRelatie
                        // for this building object and Item. A filled slot is reused, so relation
                        // rows with the same building object and class end up under one
                        // DeelobjectItemRelatie record.
                        var index = srt.KlasseBasisRec.DotInBotItemIdVolgNr;
                        if (locBouw.DeelobjectItemRelatieRow[index] == null)
                        {
                            loc_DeelobjectItemRelatieRec = DeelobjectItemRelatieSet.VoegToe(locBouw, locDeel);
                        }
                        else
                        {
                            loc_DeelobjectItemRelatieRec = locBouw.DeelobjectItemRelatieRow[index];
                        }
                        #endregion Voeg al dan niet toe aan DeelobjectItemRelatieSet.

                        #region Koppel records aan elkaar.
                        // The relation row is added to the member set of the chosen
                        // DeelobjectItemRelatie. The row's QDeelobjectItemRelatieOwnerRef is
                        // passed by ref so the call can set the owner on the row itself. The
                        // global resize info for this member set is passed along.
                        loc_DeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.
                            Add1OpNOp1Relatie(
                              ref loc_DeelobjectRelatieRec.QDeelobjectItemRelatieOwnerRef,
                                               loc_DeelobjectItemRelatieRec, loc_DeelobjectRelatieRec,
                                               MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
                        #endregion Koppel records aan elkaar.

                        if (AantRecordsGelezen == TraceEensDit)
                        {
                            DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONDOR",
                                 DhDbLogSeverity.Trace,
                                 KluisObjectNrTag + " Aantal DeelobjectRelatie-records verwerkt: " + AantRecordsGelezen);
                            TraceEensDit += TraceStap;
                        }
                    }
                    DB.QueryLeesSerieStop();
                    #endregion Lees DeelobjectRelatie's als record in
                }
                #endregion Lees DeelobjectRelatieset

                #region Controle
                // This check sits outside the inner block because the totals are method-level
                // variables still holding the values from the DeelobjectRelatie loop.
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_DOROP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig DeelobjectRelatie-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_DORMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel DeelobjectRelatie-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                #region Terugvallen op maximum geraamde entries
                // Runs once, after every relation row is linked and the counts have matched. A
                // mismatch throws before this line is reached.
                DeelobjectItemRelatieSet.KrimpDorSets(this);
                #endregion Terugvallen op maximum geraamde entries

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDDOR", DhDbLogSeverity.Debug,
                                          KluisObjectNrTag +
                                          " Klaar met vullen Memory-DatabasePartitie met DeelobjectRelatie-records: " +
                                          AantRecords);
            }
            #endregion DeelobjectRelatie

            #region OpbouwItemRelatie
            {
                DhDbTabel Tabel;
                string s_FromOir;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTOIR", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met OpbouwItemRelatie-records");

                #region Lees OpbouwItemRelatieset
                Tabel = Tabellen[14];

                #region Geraamd aantal te lezen records (part A en B)
                // The alias OIR keeps "SELECT OIR.*" limited to this table's columns when
                // AlgObject is joined in.
                s_FromOir = " FROM " + Tabel.Naam + " AS OIR";
                // The partition join works like the DeelobjectRelatie one, but here the table's
                // own Velden[2] is matched with AlgObject's Velden[1], and AlgObject's Velden[3]
                // is compared with HPidStr.
                if (IsMultiPartitieDb)
                {
                    DhDbTabel DhDbTabelAlgObject;
                    DhDbVeld V1, V2, V3;

                    V1 = Tabel.Velden[2];
                    DhDbTabelAlgObject = Tabellen[0];

                    V2 = DhDbTabelAlgObject.Velden[1];
                    V3 = DhDbTabelAlgObject.Velden[3];
                    s_FromOir += "," + DhDbTabelAlgObject.Naam + " AS AO" +
                                 " WHERE AO." + V2.Naam + "=OIR." + V1.Naam +
                                 " AND AO." + V3.Naam + "=" + HPidStr;
                }

                Command.CommandText = "SELECT COUNT(*)" + s_FromOir + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Geraamd aantal te lezen records (part A en B)

                #region Lees OpbouwItemRelatie's als record in
                Command.CommandText = "SELECT OIR.*" + s_FromOir + ";";
                byte LeesSoort;
                LeesSoort = IsMultiPartitieDb ? (byte)7 : (byte)7;
                DB.QueryLeesSerieStart(Command, LeesSoort);

                // The set is sized from the count after the series has started and before the
                // first row is added.
                OpbouwItemRelatieSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    // Rows are added one by one in the order the query returns them. No index is
                    // built afterwards in this step.
                    OpbouwItemRelatieSet.VoegToe(ObjRow, DatabaseSoort);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONOIR",
                             DhDbLogSeverity.Trace,
                             KluisObjectNrTag + " Aantal OpbouwItemRelatie-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();
                #endregion Lees OpbouwItemRelatie's als record in
                #endregion Lees OpbouwItemRelatieset

                #region Controle
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_OIROP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig OpbouwItemRelatie-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_OIRMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel OpbouwItemRelatie-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDOIR", DhDbLogSeverity.Debug,
                                          KluisObjectNrTag +
                                          " Klaar met vullen Memory-DatabasePartitie met OpbouwItemRelatie-records: " +
                                          AantRecords);
            }
            #endregion OpbouwItemRelatie

            #region OpbouwRelatie
            {
                DhDbTabel Tabel;
                string s_FromOr;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTOR", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met OpbouwRelatie-records");

                #region Lees OpbouwRelatieset
                Tabel = Tabellen[15];

                #region Geraamd aantal te lezen records (part A en B)
                // The alias ORL keeps "SELECT ORL.*" limited to this table's columns when
                // AlgObject is joined in.
                s_FromOr = " FROM " + Tabel.Naam + " AS ORL";
                // In a multi-partition database the table's Velden[3] is matched with AlgObject's
                // Velden[1], and AlgObject's Velden[3] is compared with HPidStr, so only rows tied
                // to an AlgObject in this partition are read.
                if (IsMultiPartitieDb)
                {
                    DhDbTabel DhDbTabelAlgObject;
                    DhDbVeld V1, V2, V3;

                    V1 = Tabel.Velden[3];
                    DhDbTabelAlgObject = Tabellen[0];

                    V2 = DhDbTabelAlgObject.Velden[1];
                    V3 = DhDbTabelAlgObject.Velden[3];
                    s_FromOr += "," + DhDbTabelAlgObject.Naam + " AS AO" +
                                " WHERE AO." + V2.Naam + "=ORL." + V1.Naam +
                                " AND AO." + V3.Naam + "=" + HPidStr;
                }

                Command.CommandText = "SELECT COUNT(*)" + s_FromOr + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Geraamd aantal te lezen records (part A en B)

                #region Lees OpbouwRelatie's als record in
                Command.CommandText = "SELECT ORL.*" + s_FromOr + ";";
                byte LeesSoort;
                LeesSoort = IsMultiPartitieDb ? (byte)5 : (byte)5;
                DB.QueryLeesSerieStart(Command, LeesSoort);

                // Init receives the filtered count, so the set is sized for this partition only.
                OpbouwRelatieSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    OpbouwRelatieSet.VoegToe(ObjRow, DatabaseSoort);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONOR",
                             DhDbLogSeverity.Trace,
                             KluisObjectNrTag + " Aantal OpbouwRelatie-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();
                #endregion Lees OpbouwRelatie's als record in
                #endregion Lees OpbouwRelatieset

                #region Controle
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_OROP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig OpbouwRelatie-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_ORMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel OpbouwRelatie-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDOR", DhDbLogSeverity.Debug,
                                          KluisObjectNrTag +
                                          " Klaar met vullen Memory-DatabasePartitie met OpbouwRelatie-records: " +
                                          AantRecords);
            }
            #endregion OpbouwRelatie

            #region Eigenschap
            {
                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTEIG", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met Eigenschap-records");

                {
                    DhDbTabel TabelEigenschap;
                    byte LeesSoort;

                    string s_Eigenschap, s_FromEIG;

                    string[] ts;
                    string[] tsTel;
                    bool[] tsIsFullEigWeg;
                    int AantRecordsOpgeslagen;

                    #region Lees EigenschapSet
                    TabelEigenschap = Tabellen[6];
                    LeesSoort = IsMultiPartitieDb ? (byte)14 : (byte)14;

                    s_Eigenschap = "EIG.*";
                    // The alias EIG keeps "SELECT EIG.*" limited to the Eigenschap columns when
                    // AlgObject is joined in.
                    s_FromEIG = " FROM " + TabelEigenschap.Naam + " AS EIG";
                    // For Eigenschap the table's Velden[2] is matched with AlgObject's Velden[1],
                    // and AlgObject's Velden[3] is compared with HPidStr.
                    if (IsMultiPartitieDb)
                    {
                        DhDbTabel DhDbTabelAlgObject;
                        DhDbVeld V1, V2, V3;

                        V1 = TabelEigenschap.Velden[2];
                        DhDbTabelAlgObject = Tabellen[0];
                        V2 = DhDbTabelAlgObject.Velden[1];
                        V3 = DhDbTabelAlgObject.Velden[3];
                        s_FromEIG += "," + DhDbTabelAlgObject.Naam + " AS AO" +
                                     " WHERE AO." + V2.Naam + "=EIG." + V1.Naam +
                                     " AND AO." + V3.Naam + "=" + HPidStr;
                    }

                    // The count and row queries are kept in parallel one-element arrays. Both
                    // loops stop at the first null entry. tsIsFullEigWeg[0] keeps its default
                    // false, so every row reaches VoegToe with isFullEigWeg false.
                    tsTel = new string[1];
                    ts = new string[1];
                    tsTel[0] = "SELECT COUNT(*)" + s_FromEIG + ";";
                    ts[0] = "SELECT " + s_Eigenschap + s_FromEIG + ";";
                    tsIsFullEigWeg = new bool[1];

                    #region Geraamd aantal te lezen records (part A en B)
                    // AantRecords is the sum of all count queries. It sizes EigenschapSet before
                    // any row is read and is the limit for all row queries together.
                    AantRecords = 0;
                    for (int i = 0; i < tsTel.Length; ++i)
                    {
                        if (tsTel[i] == null)
                            break;

                        Command.CommandText = tsTel[i];
                        AantRecords += DB.QueryLeesScalarInt(Command);
                    }

                    EigenschapSet.Init(AantRecords);
                    #endregion Geraamd aantal te lezen records (part A en B)

                    #region Lees Eigenschap's als record in
                    TraceStap = BepaalTraceStapVolume(AantRecords);
                    AantRecordsGelezen = 0;
                    // VoegToe increments this counter through its ref parameter for the rows it
                    // stores. It can end below AantRecordsGelezen, and the difference is logged at
                    // the end as skipped rows.
                    AantRecordsOpgeslagen = 0;

                    TraceEensDit = TraceStap;

                    for (int i = 0; i < ts.Length; ++i)
                    {
                        object[] ObjRow;
                        #region Zo is het:
                        if (ts[i] == null) // aantal ingevulde
                            break;
                        Command.CommandText = ts[i];
                        #endregion Zo is het:
                        DB.QueryLeesSerieStart(Command, LeesSoort);
                        bool isFullEigWeg = tsIsFullEigWeg[i];

                        while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                        {
                            // The counter runs across all row queries, so the limit applies to
                            // their total and not to each query on its own.
                            AantRecordsGelezen++;
                            if (AantRecordsGelezen > AantRecords)
                                break;

                            EigenschapSet.VoegToe(ObjRow, isFullEigWeg, DatabaseSoort, ref AantRecordsOpgeslagen);
                            if (AantRecordsGelezen == TraceEensDit)
                            {
                                DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONEIG",
                                     DhDbLogSeverity.Trace,
                                     KluisObjectNrTag + " Aantal Eigenschap-records gelezen: " + AantRecordsGelezen);
                                TraceEensDit += TraceStap;
                            }
                        }
                        DB.QueryLeesSerieStop();

                        #region Zo is het:
                        // Once the shared limit is passed, no further row query is started. The
                        // check below then throws the too-many exception.
                        if (AantRecordsGelezen > AantRecords)
                            break;
                        #endregion Zo is het:
                    }
                    #endregion Lees Eigenschap's als record in
                    #endregion Lees EigenschapSet

                    #region Controle
                    // The count check compares rows read, not rows stored, so rows that VoegToe
                    // skips do not cause a too-few exception.
                    if (AantRecordsGelezen < AantRecords)
                    {
                        throw new DhDbException("MDBPMAN_LETABIN_EIGLSLESS", DhDbLogSeverity.Warning,
                                                KluisObjectNrTag +
                                                " Te weinig Eigenschap-records gelezen: " + AantRecordsGelezen +
                                                " ipv " + AantRecords,
                                                null);
                    }
                    else if (AantRecordsGelezen > AantRecords)
                    {
                        throw new DhDbException("MDBPMAN_LETABIN_EIGLSMORE", DhDbLogSeverity.Warning,
                                                KluisObjectNrTag +
                                                " Te veel Eigenschap-records gelezen: meer dan " + AantRecords,
                                                null);
                    }
                    #endregion

                    // Example: 500 rows read and 480 stored give gelezen=500, opgeslagen=480 and
                    // geskipt=20.
                    DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDEIG", DhDbLogSeverity.Debug,
                                              KluisObjectNrTag +
                                              " Klaar met vullen Memory-DatabasePartitie met Eigenschap-records: "+
                                              "gelezen="+AantRecordsGelezen+
                                              ",opgeslagen="+AantRecordsOpgeslagen+
                                              ",geskipt="+(AantRecordsGelezen-AantRecordsOpgeslagen));
                }
            }
            #endregion Eigenschap

            #region ItemMapping
            // Mappings are read only with CylebexInfo, outside search mode, and when the global switch
            // is on. In every other case the else branch initialises an empty set.
            if (LeverancierCylebexInfoAanwezig
                && !MemDbZoekModus
                && DhDbGlobals.LEES_ITEMMAPPING_OBJECTMAPPINGS)
            {
                DhDbTabel Tabel;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTIMAP", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met ItemMapping-records");

                #region Lees tabel ItemMapping in
                Tabel = Tabellen[10];
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);

                #region Lees alle ItemMapping's als record in
                if (LeesTabellenOnGesorteerdIn)
                {
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + ";";
                }
                else
                {
                    DhDbVeld V1, V2;

                    V1 = Tabel.Velden[2];
                    V2 = Tabel.Velden[3];
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + V1.Naam + ", " + V2.Naam + ";";
                }
                DB.QueryLeesSerieStart(Command, 4);

                DhDbItemMappingSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    DhDbItemMappingSet.VoegToe(ObjRow);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONIMAP",
                                         DhDbLogSeverity.Trace,
                                         KluisObjectNrTag + " Aantal ItemMapping-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();
                #endregion Lees alle ItemMapping's als record in
                #endregion Lees tabel ItemMapping in

                #region Controle
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_IMAPOP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig ItemMapping-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_IMAPMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel ItemMapping-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDIMAP", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Klaar met vullen Memory-DatabasePartitie met ItemMapping-records: " +
                                 AantRecords);
            }
            else
            {
                // When the conditions are not met, the set is still initialised, with zero
                // entries, so it is in an initialised state whichever branch runs.
                DhDbItemMappingSet.Init(0);
            }
            #endregion ItemMapping

            #region ObjectMapping
            if (LeverancierCylebexInfoAanwezig
                && !MemDbZoekModus
                && DhDbGlobals.LEES_ITEMMAPPING_OBJECTMAPPINGS)
            {
                DhDbTabel Tabel;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTOMAP", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met ObjectMapping-records");

                #region Lees tabel ObjectMapping in
                Tabel = Tabellen[13];
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);

                #region Lees alle ObjectMapping's als record in
                if (LeesTabellenOnGesorteerdIn)
                {
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + ";";
                }
                else
                {
                    DhDbVeld V1;

                    V1 = Tabel.Velden[2];
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + V1.Naam + ";";
                }
                DB.QueryLeesSerieStart(Command, 3);

                DhDbObjectMappingSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    DhDbObjectMappingSet.VoegToe(ObjRow);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONOMAP",
                                         DhDbLogSeverity.Trace,
                                         KluisObjectNrTag + " Aantal ObjectMapping-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();
                #endregion Lees alle ObjectMapping's als record in
                #endregion Lees tabel ObjectMapping in

                #region Controle
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_OMAPOP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig ObjectMapping-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_OMAPMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel ObjectMapping-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDOMAP", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Klaar met vullen Memory-DatabasePartitie met ObjectMapping-records: " +
                                 AantRecords);
            }
            else
            {
                // As with ItemMapping, the ObjectMapping set is initialised empty when its rows
                // are not read.
                DhDbObjectMappingSet.Init(0);
            }
            #endregion ObjectMapping

            #region AlgObjectClusterRelatie
            if (LeverancierCylebexInfoAanwezig)
            {
                DhDbTabel Tabel;

                DhDbLog.LogTrace("MDBPMAN_LETABIN_STARTAOCR", DhDbLogSeverity.Debug,
                                 KluisObjectNrTag + " Start vullen Memory-DatabasePartitie met AlgObjectClusterRelatie-records");

                #region Lees AlgObjectClusterRelatieSet
                Tabel = Tabellen[2];

                #region Geraamd aantal te lezen records (part A en B)
                Command.CommandText = "SELECT COUNT(*) FROM " + Tabel.Naam + ";";
                AantRecords = DB.QueryLeesScalarInt(Command);
                #endregion Geraamd aantal te lezen records (part A en B)

                #region Lees alle AlgObjectClusterRelatie's als record in
                if (LeesTabellenOnGesorteerdIn)
                {
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + ";";
                }
                else
                {
                    DhDbVeld V1;

                    V1 = Tabel.Velden[1];
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + V1.Naam + ";";
                }
                DB.QueryLeesSerieStart(Command, 2);

                AlgObjectClusterRelatieSet.Init(AantRecords);

                TraceStap = BepaalTraceStapVolume(AantRecords);
                TraceEensDit = TraceStap;
                AantRecordsGelezen = 0;

                object[] ObjRow;
                while ((ObjRow = DB.QueryLeesSerieRecord()) != null)
                {
                    AantRecordsGelezen++;
                    if (AantRecordsGelezen > AantRecords)
                        break;

                    AlgObjectClusterRelatieSet.VoegToe(ObjRow);
                    if (AantRecordsGelezen == TraceEensDit)
                    {
                        DhDbLog.LogTrace("MDBPMAN_LETABIN_GOONAOCR",
                         DhDbLogSeverity.Trace,
                         KluisObjectNrTag + " Aantal AlgObjectClusterRelatie-records verwerkt: " + AantRecordsGelezen);
                        TraceEensDit += TraceStap;
                    }
                }
                DB.QueryLeesSerieStop();
                #endregion Lees alle AlgObjectClusterRelatie's als record in
                #endregion Lees AlgObjectClusterRelatieSet

                #region Controle
                if (AantRecordsGelezen < AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOCROP", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te weinig AlgObjectClusterRelatie-records gelezen: " + AantRecordsGelezen +
                                            " ipv " + AantRecords,
                                            null);
                }
                else if (AantRecordsGelezen > AantRecords)
                {
                    throw new DhDbException("MDBPMAN_LETABIN_AOCRMEER", DhDbLogSeverity.Warning,
                                            KluisObjectNrTag +
                                            " Te veel AlgObjectClusterRelatie-records gelezen: meer dan " +
                                            AantRecords,
                                            null);
                }
                #endregion

                DhDbLog.LogTrace("MDBPMAN_LETABIN_EINDAOCR", DhDbLogSeverity.Debug,
                                      KluisObjectNrTag +
                                      " Klaar met vullen Memory-DatabasePartitie met AlgObjectClusterRelatie-records: " +
                                      AantRecords);
            }
            #endregion AlgObjectClusterRelatie

            #region NlsfbAdmin
            // Runs last, with the same DB and Command, after every table step above has passed its
            // count check. Any count mismatch throws earlier, so this step is not reached in that
            // case.
            NlsfbAdmin.ResetEnLeesNlsfbAdminInNormaal(DB, Command, this);
            #endregion NlsfbAdmin
        }
        #endregion LEES
    }
}
