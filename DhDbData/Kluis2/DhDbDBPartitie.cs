/*
 * Opens one partition of a database (a single-partition DB, a multi-partition DB or a bin file)
 * and keeps its identity, read-only state and in-memory manager. The constructor settles the
 * read-only and search-mode flags from its arguments, the first matching config option rule and
 * the mode stored in the admin table. It then opens a connection, for a network SSCE file on a
 * local temporary copy, builds the DhDbMemDbpManager, registers the partition, and reads it in
 * through the health check. KloonPartitieNaarNieuwePartitie writes the in-memory partition under a
 * new identity into a target DB, swapping identity through NeemPartitieDataOver and, for a copy,
 * swapping it back. OpenPartitieMutatieReeks leaves an exclusive connection open after matching
 * the stored writer info, and ClosePartitieMutatieReeks closes it; CloseDatabasePartitie clears
 * the identity fields and links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.Common;
using DorviNo;
using ValleZa;
using static DhDbData.DhDbKluis2Manager;
using DhDbData.MemoryDb;
using DhDbData;

namespace DhDbData.Kluis2
{
    /// <summary>
    /// The internal constructor fully opens a partition. The two private constructors only carry
    /// identity data (database, ZPid, HPid, names) that NeemPartitieDataOver copies onto a live
    /// instance during cloning.
    /// </summary>
    internal class DhDbDBPartitie : iDhDbDBPartitieSpecificatie
    {
        /// <summary>
        /// Days, hours, minutes, seconds, milliseconds: this is one hour. Local copy files older
        /// than that are removed from the temp folder before a new copy is made.
        /// </summary>
        private static readonly TimeSpan MAX_LEEFTIJD_LOKALE_KOPIE_DATABASES = new TimeSpan(0, 1, 0, 0, 0);
        /// <summary>
        /// Static and set only after the cleanup has run, so old local copies are removed at most
        /// once per process, and only by the first constructor call that is going to make a local
        /// copy.
        /// </summary>
        private static Boolean OudeLokaleKopieenDatabasesZijnOpgeruimd = false;

        /// <summary>
        /// Used as a percentage without division: a partition holding 80 of 100 leading objects
        /// gives 100*80 &gt;= 80*100, which is true, while 79 of 100 gives 7900 &gt;= 8000, which
        /// is false.
        /// </summary>
        private const Int32 GRENS_PERCENTAGE_GROTE_PARTITIE_TOV_HELE_DB = 80;

        /// <summary>
        /// The key under which this instance is registered in DhDbDBPartitieSet and the database,
        /// and part of LogTag. It equals HPid unless that HPid is already a registered key, in
        /// which case the constructor picks a fresh Guid so both open instances can coexist.
        /// </summary>
        internal Guid ZPid = Guid.Empty;
        /// <summary>
        /// The partition id as stored in the DB: used in WHERE clauses on the admin tables, in the
        /// app lock name for a multi-partition DB, and in every log line.
        /// </summary>
        internal Guid HPid = Guid.Empty;
        /// <summary>
        /// Converted from HPid by DhDbDataManager.GuidToObject; NeemPartitieDataOver recomputes it
        /// whenever HPid changes, and CloseDatabasePartitie nulls it.
        /// </summary>
        internal Object HPidAlsObject = null;
        /// <summary>
        /// Set by ZetSsDbPartitieAppLockNaam from HPid and Database, so it must be recomputed after
        /// either of them changes.
        /// </summary>
        internal string SsDbPartitieAppLockNaam = null;
        /// <summary>
        /// Taken from a counter in DhDbDBPartitieSet; appears in the log lines and can be tested by
        /// a DbpVolgNr condition in the config open options.
        /// </summary>
        private UInt32 DbpVolgNr;
        /// <summary>
        /// UInt32.MaxValue is the value before the constructor assigns a number and again after
        /// CloseDatabasePartitie.
        /// </summary>
        internal UInt32 KluisObjectNr = UInt32.MaxValue;
        /// <summary>
        /// The four tags are derived from KluisObjectNr, one per tag type; the Default tag is
        /// embedded in LogTag.
        /// </summary>
        internal String KluisObjectNrTagDefault = null;
        internal String KluisObjectNrTagDbZoek = null;
        internal String KluisObjectNrTagDbLees = null;
        internal String KluisObjectNrTagDbMuteer = null;
        internal String LogNaam = null;
        /// <summary>
        /// For a new partition this is the caller's name; for an existing multi-partition DB
        /// partition it holds "NogOnbekend" until the admin table is read; for a single-partition
        /// DB it equals LogNaam.
        /// </summary>
        internal String NaamInDb = null;
        internal String LogTag = null;
        /// <summary>
        /// Inside the constructor the out parameter of the same name hides this field, so the
        /// constructor writes the field only through this.MagAlleenLezen.
        /// </summary>
        internal Boolean MagAlleenLezen;
        internal DhDbDatabaseManager.eDhDbSsDbLockMode SsDbLockMode;
        /// <summary>
        /// Created by the constructor once the connection is set up and reset to null if opening
        /// fails; CloseDatabasePartitie also clears its back reference to this partition.
        /// </summary>
        internal DhDbMemDbpManager MemDbpManager = null;
        internal DhDbDatabase Database = null;


        /// <summary>Constructeur van Database-Partitie</summary>
        /// <exception cref="DhDbException"></exception>
        internal DhDbDBPartitie(
            String PLogNaam, String PNaamInDb,
            DhDbDatabase DB, Guid HPid,
            DhDbDbPartitieType DbPartitieType, Boolean IsNewPartitie, Boolean WilAlleenLezen, Boolean ZoekModus,
            Int32 PlekInSuperDatabasePartitieGroep,
            out Boolean MagAlleenLezen)
        {
            // Only VerwerkPartitieModus sets this, and only for a non-bin-file database, so a bin
            // file keeps false.
            bool cylebexInfoAanwezig = false;
            Database = DB;
            Boolean isBinFile = DB.IsBinFile;
            // Search mode is cleared here for a physical database, before the config rules run;
            // the config rule at the search-mode byte is also applied only to bin files.
            if (!isBinFile)
            {
                ZoekModus = false;
            }
            DhDbDatabaseManager dbm = DB.DatabaseManager;
            // Both sequence numbers are taken before the first log line so that line can show
            // them; each call moves the shared counters on, also when construction later fails.
            DbpVolgNr = DhDbDBPartitieSet.GeefVolgendeDbpVolgNr();
            KluisObjectNr = DhDbKluisObjectNr.GeefVolgendeKluisObjectNr();
            KluisObjectNrTagDefault = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.Default);
            KluisObjectNrTagDbZoek = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.DbZoek);
            KluisObjectNrTagDbLees = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.DbLees);
            KluisObjectNrTagDbMuteer = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.DbMuteer);
            DhDbLog.LogTrace(
                "DTKLDBP_CTR_TRSTRT",
                DhDbLogSeverity.Always,
                string.Format("Open DBP {0} vnr={1}", KluisObjectNrTagDefault, DbpVolgNr) +
                ", dbptp=" + DbPartitieType.ToString() + " new=" + DhDbTools.Bool2String(IsNewPartitie) +
                " r/o=" + DhDbTools.Bool2String(WilAlleenLezen) + " zkmod=" + DhDbTools.Bool2String(ZoekModus) +
                " plek=" + PlekInSuperDatabasePartitieGroep.ToString() + string.Format(" P=[{0}][{1}]{{{2}}} DB={3}", PLogNaam, PNaamInDb, HPid, DB.LogTag));
            // Assertions report an empty log name or an undetermined partition type; they do not
            // replace the explicit throws further down.
            DhDbLog.LogAssert(!String.IsNullOrEmpty(PLogNaam), "DTKLDBP_CTR_NONAAM");
            DhDbLog.LogAssert(DbPartitieType != DhDbDbPartitieType.Onbepaald, "NODBPTYP");
            LogNaam = PLogNaam;
            // A new partition is only allowed in a multi-partition DB and needs a name for the
            // admin row; the explicit check for a single-partition DB comes later and throws.
            if (IsNewPartitie)
            {
                DhDbLog.LogAssert(DB.IsMultiPartitieDb, "DTKLDBP_CTR_NEWPINSPDB");
                DhDbLog.LogAssert(!string.IsNullOrEmpty(PNaamInDb), "DTKLDBP_CTR_NONAMIDB");
                NaamInDb = PNaamInDb;
            }
            else
            {
                if (DB.IsMultiPartitieDb)
                {
                    // wordt later uit MPDB AdminTabel opgehaald
                    PNaamInDb = "NogOnbekend";
                    NaamInDb = PNaamInDb;
                }
                else
                {
                    // volgens conventie bij SPDB
                    PNaamInDb = PLogNaam;
                    NaamInDb = PNaamInDb;
                }
            }

            // Config open options only apply to existing partitions. Options byte 0 may change
            // WilAlleenLezen and byte 1 may change ZoekModus; each change is logged because it
            // overrides the caller.
            if (!IsNewPartitie)
            {
                Byte[] dbpOpenOpties = null;
                if (DhDbGlobals.DbpOpenOptiesLijst != null)
                {
                    // Returns the options of the first rule whose conditions all match, or null if
                    // none matches.
                    dbpOpenOpties = HaalPassendeDbpOpenOptiesOp(DB, DbpVolgNr, HPid, PLogNaam);
                }
                if (dbpOpenOpties != null)
                {
                    // The helper updates the flag from the option byte and returns true only when
                    // it changed it.
                    if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref WilAlleenLezen, dbpOpenOpties[0]))
                    {
                        DhDbLog.LogTrace("DTKLDBP_CTR_WZTUNING4", DhDbLogSeverity.Always,
                            "OpenDbp: WilAlleenLezen gewijzigd naar " + WilAlleenLezen.ToString() + " via ConfigFile");
                    }
                    if (isBinFile && DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref ZoekModus, dbpOpenOpties[1]))
                    {
                        DhDbLog.LogTrace("DTKLDBP_CTR_WZTUNING5", DhDbLogSeverity.Always,
                            "OpenDbp: ZoekModus gewijzigd naar " + ZoekModus.ToString() + " via ConfigFile");
                    }
                }
            }
            // A bin file is opened read-only whatever the caller or config asked; for other
            // databases a read-only DB refuses a read/write partition with a fatal error.
            if (isBinFile)
            {
                WilAlleenLezen = true;
            }
            else if (DB.MagAlleenLezen && !WilAlleenLezen)
            {
                throw new DhDbException("DTKLDBP_CTR_ROFLAGS", DhDbLogSeverity.FatalError,
                    "Kan niet gaan schrijven in partitie als DB is ReadOnly");
            }
            // Runs after the config rules, so this global flag overrides a rule that switched
            // search mode on for a bin file.
            if (isBinFile && DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF)
            {
                ZoekModus = false;
                DhDbLog.LogTrace("DTKLDBP_CTR_DWNTZKMOD", DhDbLogSeverity.Always,
                    "OpenDbp: Dwing Zonder-ZoekModus af, wegens ConfigFile en/of ApplicatieInit");
            }
            // HPid and Database must be set before the lock name is computed because
            // MaakSsDbPartitieAppLockNaam reads both.
            this.HPid = HPid;
            HPidAlsObject = DhDbDataManager.GuidToObject(HPid, false, "DTKLDBP_CTR_ID");
            ZetSsDbPartitieAppLockNaam();
            // ZPid choice, traced: a new MPDB partition uses HPid; an existing one whose HPid is
            // already a key in DBPartitieHash (the same partition opened twice) gets a new Guid
            // and a warning; otherwise HPid. A single-partition DB uses HPid.
            if (DB.IsMultiPartitieDb)
            {
                if (isBinFile)
                {
                    throw new DhDbException("DTKLDBP_CTR_MPDBBINFL", DhDbLogSeverity.FatalError,
                        "Een MPDB kan geen BinFile zijn");
                }
                if (IsNewPartitie)
                {
                    ZPid = HPid;
                }
                else if (DhDbDBPartitieSet.DBPartitieHash.ContainsKey(HPid))
                {
                    ZPid = Guid.NewGuid();
                    DhDbLog.LogWarning("DTKLDBP_CTR_ZPIDNEHPID", DhDbLogSeverity.Warning,
                        string.Format("HPid {{{0}}} is al in gebruik als ZPid voor andere Partitie, kies hier dus verse ZPid={{{1}}}", HPid, ZPid));
                }
                else
                {
                    ZPid = HPid;
                }
            }
            else
            {
                if (IsNewPartitie)
                {
                    throw new DhDbException("DTKLDBP_CTR_NEWPINSPDB", DhDbLogSeverity.FatalError,
                        "Een SPDB kan geen nieuwe Partitie krijgen");
                }
                ZPid = HPid;
            }
            // Needs ZPid and the default tag, so it runs after both; it also runs before the try
            // block, so the catch below can build its message from LogTag.
            VulLogTag();
            // This assigns the out parameter, not the field; the checks below read that parameter.
            MagAlleenLezen = WilAlleenLezen;
            // Search mode is only accepted read-only, only for bin files, and a new partition
            // cannot be opened read-only because the admin row has to be inserted.
            if (!MagAlleenLezen && ZoekModus)
            {
                throw new DhDbException("DTKLDBP_CTR_RWDBZKMOD", DhDbLogSeverity.SoftError,
                    "ZoekModus verboden voor DBP geopend voor read/write: " + DB.CompleetDbPad);
            }
            if (!isBinFile && ZoekModus)
            {
                throw new DhDbException("DTKLDBP_CTR_BINFLZKMOD", DhDbLogSeverity.SoftError,
                    "ZoekModus verboden voor fysieke Database: " + DB.CompleetDbPad);
            }
            if (IsNewPartitie && MagAlleenLezen)
            {
                throw new DhDbException("DTKLDBP_CTR_NEWPREADONLY", DhDbLogSeverity.FatalError,
                    "Kan geen nieuwe MPDB-Partitie maken als de Partitie readonly is");
            }
            // Copies the out parameter into the field; from here both hold the same value until
            // the temporary read/write step changes them together.
            this.MagAlleenLezen = MagAlleenLezen;

            // These locals record what has been opened, copied or overridden so the catch and
            // finally blocks undo exactly those steps.
            Boolean dbConnectieVoorSSCEDbIsOpen = false;
            Boolean multiPartitieDBIsBestaand = true;
            String tmpLokDbPath = null;
            String tmpLokDbPartPath = null;
            String DbHardwareRefreshLokaleKopieMapPad = null;
            Boolean tijdelijkReadWriteMogelijk = false;
            Boolean overruleDbWeerOpReadOnly = false;
            Boolean dbWasOrgineelReadOnly = false;

            // Writing health checks need a writable physical DB, which the assertions check.
            // Temporary read/write is only considered for an existing partition opened read-only;
            // VerwerkPartitieModus may still cancel it.
            if (DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC)
            {
                DhDbLog.LogAssert(!DhDbGlobals.DWING_BINFILE_AF, "DTKLDBP_CTR_BFENRDWRT");
                DhDbLog.LogAssert(!DB.DatabaseManager.FileIsReadOnly, "DTKLDBP_CTR_DBFLRO");
                DhDbLog.LogAssert(!isBinFile, "DTKLDBP_CTR_DWRWBNFL");
                DhDbLog.LogAssert(DB.MagAlleenLezen == DB.DatabaseManager.DbIsReadOnly, "DTKLDBP_CTR_DBRDCONS");
                tijdelijkReadWriteMogelijk = MagAlleenLezen && !IsNewPartitie;
            }

            // Example: an existing partition in an SSCE file on a network share, with neither
            // global flag set, gives true; a new partition, a server DB or a local file gives
            // false. For an MPDB the partition size can still cancel it below.
            Boolean LokaleKopieAanmaken = !IsNewPartitie && !DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC &&
                DB.IsSsceDb && DB.IsNetwerkFileDb && !DhDbGlobals.VERHINDER_KOPIEREN_DB_NAAR_LOKAAL;
            // Computes the temp folder and removes old copies matching the temp DB file pattern,
            // once per process; the folder path is reused below when the copy is made.
            if (LokaleKopieAanmaken && !OudeLokaleKopieenDatabasesZijnOpgeruimd)
            {
                DbHardwareRefreshLokaleKopieMapPad = DhDbFiler.GeefTijdelijkBeltedorDirPad("kopie van database");
                string tmpDbFileNaamPattern = DhDbDatabaseManager.GeefTmpDbFileNaamPattern(Database.DbExtensie);
                DhDbFiler.GooiOudeFilesWeg(DbHardwareRefreshLokaleKopieMapPad, tmpDbFileNaamPattern, MAX_LEEFTIJD_LOKALE_KOPIE_DATABASES);
                OudeLokaleKopieenDatabasesZijnOpgeruimd = true;
            }
            Boolean usePreParsing = false;
            DbCommand command = null;
            try
            {
                // A bin file skips the whole connection phase. A file DB takes the process lock
                // first; the finally block calls ProcesUnlock for every non-bin-file database.
                if (!isBinFile)
                {
                    command = Database.DatabaseManager.KluisDatabase.CreateDbCommand();
                    if (Database.IsFileDb)
                    {
                        dbm.ProcesLock("OPENPART", false);
                    }

                    // Set before the open call, so the catch block also attempts a close when the
                    // open itself throws.
                    dbConnectieVoorSSCEDbIsOpen = true;
                    if (Database.IsSsDb)
                    {
                        // Picks the connection status, transaction context and lock mode from
                        // IsNewPartitie and the health-check flag.
                        OpenSsDbConnectieVoorPartitieConstructor(IsNewPartitie);
                    }
                    else
                    {
                        DB.OpenDbConnectieVoorSsceDb(false, true);
                    }
                    // A new MPDB partition gets its admin row now, with MemDbpManager null and so
                    // mode '0'. An existing one reads its real NaamInDb and whether it holds at
                    // least 80 percent of the leading objects.
                    if (DB.IsMultiPartitieDb)
                    {
                        if (IsNewPartitie)
                        {
                            VoegPartitieRecordToeInMpDb(HPid, PNaamInDb, Database, null);
                        }
                        else
                        {
                            CheckPartitieBestaatInMpDbEnHaalVolumeInfoOp(HPid, command, out var pnaaminDB, out multiPartitieDBIsBestaand);
                            PNaamInDb = pnaaminDB;
                            NaamInDb = pnaaminDB;
                            DhDbLog.LogTrace(
                                "DTKLDBP_CTR_HEBNAMIDB",
                                DhDbLogSeverity.Always,
                                string.Format("Bestaande MPDB-Partitie [{0}][{{{1}}}] heeft NaamInDb=[{2}]", PLogNaam, HPid, PNaamInDb));
                            // A local copy is only worth it when this partition is most of the
                            // database; a small partition in a large MPDB is read over the
                            // network.
                            LokaleKopieAanmaken &= multiPartitieDBIsBestaand;
                        }
                    }
                    // For a new partition this reads back the mode just inserted, so the same
                    // checks run for new and existing partitions.
                    String modus = Database.GeefPartitieModusInfoUitDb(HPid, command);
                    VerwerkPartitieModus(modus, WilAlleenLezen, ref tijdelijkReadWriteMogelijk, out cylebexInfoAanwezig);

                    DhDbLog.LogTrace("DTKLDBP_CTR_WCTINFANWZG",
                       DhDbLogSeverity.Always,
                       string.Format("OpenDbp: CylebexInfoAanwezig={0}", cylebexInfoAanwezig));
                }

                // The connection is closed before copying, and the copy is written under a "part"
                // name and only moved to its final name once complete.
                if (LokaleKopieAanmaken)
                {
                    DhDbLog.LogAssert(Database.IsSsceDb, "DTKLDBP_CTR_ISNOTSSCEDB1");
                    if (dbConnectieVoorSSCEDbIsOpen)
                    {
                        DB.CloseDbConnectieVoorSsceDb(false, true);
                        dbConnectieVoorSSCEDbIsOpen = false;
                    }

                    // kopie centrale db (netwerk) naar temp
                    String dbFysiekPad = dbm.GeefDbFysiekPad();
                    if (DbHardwareRefreshLokaleKopieMapPad == null)
                    {
                        DbHardwareRefreshLokaleKopieMapPad = DhDbFiler.GeefTijdelijkBeltedorDirPad("kopie van database");
                    }
                    tmpLokDbPath = dbm.GeefTmpDbFysiekPad(DbHardwareRefreshLokaleKopieMapPad);
                    tmpLokDbPartPath = tmpLokDbPath + "part";
                    long len = DhDbFiler.GetFileSize(dbFysiekPad);

                    DhDbLog.LogTrace(
                        "DTKLDBP_CTR_COPLOKDB",
                        DhDbLogSeverity.Always,
                        "Start kopieren DB naar temp-dir [" + DbHardwareRefreshLokaleKopieMapPad + "], size=" + len.ToString());

                    DateTime tribStartTime = System.DateTime.Now;
                    DhDbFiler.CopyFile(dbFysiekPad, tmpLokDbPartPath, "tijdelijke kopie DB part");
                    TimeSpan tribDuration = System.DateTime.Now - tribStartTime;
                    // Sets the copy's attributes to Normal, which removes a read-only attribute
                    // taken over from the network file, so the copy can be opened and later
                    // deleted.
                    File.SetAttributes(tmpLokDbPartPath, FileAttributes.Normal);
                    DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.CopyNetwerkSsceDatabaseNaarLokaal, null, tribStartTime, tribDuration, dbFysiekPad, tmpLokDbPartPath, -1);
                    DhDbFiler.MoveFile(tmpLokDbPartPath, tmpLokDbPath, "tijdelijke kopie DB");
                    // Cleared after the move so the finally block does not try to delete a file
                    // that no longer exists under that name.
                    tmpLokDbPartPath = null;

                    // From here the database manager works on the local copy until
                    // SwitchNaarEchteDb below.
                    dbm.SwitchNaarTijdelijkeDb(tmpLokDbPath);
                }
                else
                {
                    // Pre-parsing replaces the local copy for an existing SSCE partition when the
                    // global flag asks for it; the file is parsed in place and the time taken is
                    // logged.
                    usePreParsing = !isBinFile && !IsNewPartitie && multiPartitieDBIsBestaand &&
                        Database.IsSsceDb && DhDbGlobals.PREPARSE_SQLSERVERCE_DBS;
                    if (usePreParsing)
                    {
                        string dbFileName = dbm.GeefDbFysiekPad();
                        long fileLen = DhDbFiler.GetFileSize(dbFileName);
                        ushort parseBufferSize = DhDbFiler.GetParseBufferSize(dbFileName);
                        DateTime parseStart = System.DateTime.Now;
                        DhDbFiler.ParseFile(
                            dbFileName,
                            fileLen,
                            parseBufferSize,
                            20,
                            DhDbGlobals.PREPARSE_SQLSERVERCE_DBS_MET_CHECKSUM,
                            true);
                        TimeSpan parseDuration = System.DateTime.Now - parseStart;
                        DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.PreParseSsceDatabase, null, parseStart, parseDuration, dbFileName, null, -1);
                    }
                }
                // Built only after the connection phase, because the flags it gets come from the
                // stored mode. AdministreerDatabasePartitie may adjust the position in the super
                // group through the ref argument; the final trace shows the result.
                MemDbpManager = new DhDbMemDbpManager(this, ZoekModus,
                    cylebexInfoAanwezig, DbPartitieType);
                DhDbDBPartitieSet.AdministreerDatabasePartitie(this, ref PlekInSuperDatabasePartitieGroep);

                // A new partition starts from an empty in-memory state; an existing one is read
                // and checked by the health check.
                if (IsNewPartitie)
                {
                    MemDbpManager.InitMemDbpMetNullen(true);
                }
                else
                {
                    // The original DB read-only value is saved first because the finally block
                    // restores the out parameter, the field, the DB and the database manager from
                    // it.
                    if (tijdelijkReadWriteMogelijk)
                    {
                        DhDbLog.LogTrace("DTKLDBP_CTR_DWTRDWRT", DhDbLogSeverity.Always,
                            "OpenDbp: Dwing tijdelijk ReadWrite af, wegens ConfigFile en/of ApplicatieInit");
                        overruleDbWeerOpReadOnly = true;
                        dbWasOrgineelReadOnly = DB.MagAlleenLezen;
                        MagAlleenLezen = false;
                        this.MagAlleenLezen = false;
                        DB.MagAlleenLezen = false;
                        DB.DatabaseManager.DbIsReadOnly = false;
                    }
                    // After a local copy the connection was closed; it is reopened here, now
                    // against the copy, for the health check read.
                    if (!isBinFile && !dbConnectieVoorSSCEDbIsOpen)
                    {
                        DhDbLog.LogAssert(Database.IsSsceDb, "DTKLDBP_CTR_ISNOTSSCEDB2");

                        dbConnectieVoorSSCEDbIsOpen = true;
                        DB.OpenDbConnectieVoorSsceDb(false, true);
                    }
                    DhDbKluis2Manager.HealthCheck.LeesPartitieInEnDoeHealthCheck(this);
                }
                // Once the partition is in memory the local copy is no longer needed: the
                // connection is closed, the copy deleted and the manager switched back to the
                // network file.
                if (LokaleKopieAanmaken)
                {
                    DhDbLog.LogAssert(Database.IsSsceDb, "DTKLDBP_CTR_ISNOTSSCEDB3");

                    if (dbConnectieVoorSSCEDbIsOpen)
                    {
                        DB.CloseDbConnectieVoorSsceDb(false, true);
                        dbConnectieVoorSSCEDbIsOpen = false;
                    }

                    DhDbFiler.DeleteFile(tmpLokDbPath, "tijdelijke kopie DB", "DTKLDBP_CTR_TMPKDB1");
                    tmpLokDbPath = null;
                    dbm.SwitchNaarEchteDb();
                }
                // The success path closes with AllesIsGelukt true; an SS DB connection must still
                // be open here because it is not closed for the local copy.
                if (Database.IsSsDb)
                {
                    DhDbLog.LogAssert(dbConnectieVoorSSCEDbIsOpen, "DTKLDBP_CTR_SSDBNOTOPN");
                    CloseSsDbConnectieVoorPartitieConstructor(IsNewPartitie, true);
                    dbConnectieVoorSSCEDbIsOpen = false;
                }
                else if (dbConnectieVoorSSCEDbIsOpen)
                {
                    DB.CloseDbConnectieVoorSsceDb(false, true);
                    dbConnectieVoorSSCEDbIsOpen = false;
                }
                // The partition is registered with the database only as the last step, after
                // everything else succeeded.
                DB.AdministreerDatabasePartitie(this);
            }
            catch (Exception excep)
            {
                // Closes with the failure flags; a failure during this close is caught so the
                // original exception is the one reported below.
                if (dbConnectieVoorSSCEDbIsOpen)
                {
                    try
                    {
                        if (Database.IsSsDb)
                        {
                            CloseSsDbConnectieVoorPartitieConstructor(IsNewPartitie, false);
                        }
                        else
                        {
                            DB.CloseDbConnectieVoorSsceDb(true, true);
                        }
                        dbConnectieVoorSSCEDbIsOpen = false;
                    }
                    catch (Exception exceptieBijAfhandelingException)
                    {
                        exceptieBijAfhandelingException = new DhDbException("DTKLDBP_CTR_CLOSDBCON", DhDbLogSeverity.FatalError, "Kan DatabaseConnectie niet closen in exceptie-afhandeling", exceptieBijAfhandelingException);
                    }
                }
                // Drops the half-built manager; the partition was already added to
                // DhDbDBPartitieSet once AdministreerDatabasePartitie had run.
                MemDbpManager = null;

                String melding;
                // When the health check forced an exit its message replaces the generic one, so
                // callers see why the partition could not be opened.
                if (DhDbException.HealthCheckForcedExit == null)
                {
                    melding = "Kan DatabasePartitie niet openen";
                }
                else
                {
                    melding = DhDbException.HealthCheckForcedExit.Message;
                }
                throw new DhDbException("DTKLDBP_CTR_DBPNOPEN", DhDbLogSeverity.FatalError,
                    melding + ",DBP=" + LogTag + DB.CompleetDbPad,
                    excep);
            }
            finally
            {
                // Runs on success and failure: disposes the command, ends temporary read/write,
                // removes any leftover temp files and releases the process lock.
                if (command != null)
                {
                    command.Dispose();
                }
                // Ends temporary read/write: the partition becomes read-only again and the DB and
                // manager get back the saved original value.
                if (overruleDbWeerOpReadOnly)
                {
                    DhDbLog.LogTrace("DTKLDBP_CTR_RSTORERO", DhDbLogSeverity.Always,
                        "OpenDbp: Weer ReadOnly na tijdelijk ReadWrite wegens ConfigFile en/of ApplicatieInit, DB_ro=" +
                        DhDbTools.Bool2String(dbWasOrgineelReadOnly));
                    MagAlleenLezen = true;
                    this.MagAlleenLezen = true;
                    DB.MagAlleenLezen = dbWasOrgineelReadOnly;
                    DB.DatabaseManager.DbIsReadOnly = dbWasOrgineelReadOnly;
                }
                // Non-null only when a copy was made and not yet deleted on the success path;
                // delete failures are caught so they do not hide the result.
                if (tmpLokDbPath != null)
                {
                    try
                    {
                        DhDbFiler.DeleteFile(tmpLokDbPath, "tijdelijke kopie DB", "DTKLDBP_CTR_TMPKDB3");
                    }
                    catch (Exception excepDelTmp)
                    {
                        excepDelTmp = new DhDbException("DTKLDBP_CTR_DELTMPDB2", DhDbLogSeverity.FatalError, "Kan tijdelijke DB niet deleten in exceptie-afhandeling: [" + tmpLokDbPath + "]", excepDelTmp);
                    }
                }
                if (tmpLokDbPartPath != null)
                {
                    try
                    {
                        DhDbFiler.DeleteFile(tmpLokDbPartPath, "tijdelijke kopie DB part", "DTKLDBP_CTR_TMPKDBP2");
                    }
                    catch (Exception excepDelTmp)
                    {
                        excepDelTmp = new DhDbException("DTKLDBP_CTR_DELTMPDBP2", DhDbLogSeverity.FatalError, "Kan tijdelijke part-DB niet deleten in exceptie-afhandeling: [" + tmpLokDbPartPath + "]", excepDelTmp);
                    }
                }
                if (!isBinFile)
                {
                    dbm.ProcesUnlock();
                }
            }
            // Reports the out parameter after the finally block, so a partition that was
            // temporarily read/write is logged as read-only.
            DhDbLog.LogTrace("DTKLDBP_CTR_TREND", DhDbLogSeverity.Always,
                "Geopend DBP lognaam=[" + PLogNaam + "][" + PNaamInDb + "]" +
                string.Format(" HPid={{{0}}}", HPid) +
                " dbptp=" + DbPartitieType.ToString() + " new=" + DhDbTools.Bool2String(IsNewPartitie) +
                " r/o=" + DhDbTools.Bool2String(MagAlleenLezen) +
                " zkmod=" + DhDbTools.Bool2String(ZoekModus) +
                " plek=" + PlekInSuperDatabasePartitieGroep.ToString() +
                " LokKop=" + DhDbTools.Bool2String(LokaleKopieAanmaken) +
                " PrePrs=" + DhDbTools.Bool2String(usePreParsing) +
                " P=" + LogTag + " DB=" + DB.LogTag);
        }
        /// <summary>
        /// Copies only the identity fields; used to remember the source identity before a SaveCopy
        /// clone so it can be restored.
        /// </summary>
        private DhDbDBPartitie(DhDbDBPartitie BronPartitie)
        {
            Database = BronPartitie.Database;
            ZPid = BronPartitie.ZPid;
            HPid = BronPartitie.HPid;
            LogNaam = BronPartitie.LogNaam;
            NaamInDb = BronPartitie.NaamInDb;
        }
        /// <summary>
        /// Describes the target identity of a clone; ZPid and HPid are passed the same new id.
        /// </summary>
        private DhDbDBPartitie(DhDbDatabase Database, Guid ZPid, Guid HPid, String LogNaam, String NaamInDb)
        {
            this.Database = Database;
            this.ZPid = ZPid;
            this.HPid = HPid;
            this.LogNaam = LogNaam;
            this.NaamInDb = NaamInDb;
        }
        /// <summary>
        /// A new partition opens without lock or transaction; an existing one is read under a
        /// shared lock, or an exclusive lock when health checks may write.
        /// </summary>
        private void OpenSsDbConnectieVoorPartitieConstructor(bool IsNewPartitie)
        {
            if (IsNewPartitie)
            {
                Database.DatabaseManager.OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(
                    this, HPid,
                    DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieAanmaken,
                    eDhDbTransactieContext.Geen,
                    DhDbDatabaseManager.eDhDbSsDbLockMode.GeenLock
                    , false
                    );
            }
            else
            {
                if (DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC)
                {
                    Database.DatabaseManager.OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this, HPid,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieInlezenMetMuterendeHCs,
                        eDhDbTransactieContext.PartitieInlezenMetMuterendeHCs,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive
                        , false
                        );
                }
                else
                {
                    Database.DatabaseManager.OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this, HPid,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieInlezen,
                        eDhDbTransactieContext.PartitieInlezen,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Shared
                        , false
                        );
                }
            }
        }

        /// <summary>
        /// Must be called with the same mode choices as the open call; AllesIsGelukt is passed
        /// negated, so the success path hands false.
        /// </summary>
        private void CloseSsDbConnectieVoorPartitieConstructor(bool IsNewPartitie, bool AllesIsGelukt)
        {
            if (IsNewPartitie)
            {
                Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                    this,
                    DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieAanmaken,
                    eDhDbTransactieContext.Geen,
                    DhDbDatabaseManager.eDhDbSsDbLockMode.GeenLock,
                    !AllesIsGelukt
                    , false
                    );
            }
            else
            {
                if (DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC)
                {
                    Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieInlezenMetMuterendeHCs,
                        eDhDbTransactieContext.PartitieInlezenMetMuterendeHCs,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive,
                        !AllesIsGelukt
                        , false
                        );
                }
                else
                {
                    Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieInlezen,
                        eDhDbTransactieContext.PartitieInlezen,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Shared,
                        !AllesIsGelukt
                        , false
                        );
                }
            }
        }
        /// <summary>
        /// Example: in a multi-partition DB the tag is "[M" followed by the default object tag,
        /// LogNaam, "|" and ZPid, closed with "]"; a single-partition DB uses 'S'.
        /// </summary>
        private void VulLogTag()
        {
            var mpDbLabel = Database.IsMultiPartitieDb ? 'M' : 'S';
            string kluisObjectLogTaalId = KluisObjectNrTagDefault;
            LogTag =
                $"[{mpDbLabel}{kluisObjectLogTaalId}{LogNaam}|{ZPid}]";
            DhDbLog.LogTrace(
                "DTKLDBP_VLOGTAG_RESULT",
                DhDbLogSeverity.Always,
                $"Partitie-logtag bepaald: {LogTag}, HPid={{{HPid}}}");
        }
        /// <summary>
        /// Reads NaamInDb from admin table 16 through Database.CheckPartitieBestaatInMpDB, then
        /// counts rows of table 0 in total and for this HPid.
        /// </summary>
        internal void CheckPartitieBestaatInMpDbEnHaalVolumeInfoOp(Guid HPid, DbCommand Command, out String NaamInDb, out Boolean PartitieIsGrootsteDeelVanDatabase)
        {
            DhDbTabel adminTabel = DhDbDataManager.DataModel().Tabellen[16];
            DhDbVeld kolomHPIdInAdminTabel = adminTabel.Velden[0];
            DhDbVeld kolomPNaamInDbInAdminTabel = adminTabel.Velden[1];
            DhDbKluisDatabase kd = Database.DatabaseManager.KluisDatabase;

            try
            {
                NaamInDb = Database.CheckPartitieBestaatInMpDB(HPid, adminTabel, kolomHPIdInAdminTabel, kolomPNaamInDbInAdminTabel, Command);

                DhDbTabel leidendeObjectenTabel = DhDbDataManager.DataModel().Tabellen[0];
                DhDbVeld leidendeObjectenKolomHPid = leidendeObjectenTabel.Velden[3];

                string sqlCommand = "SELECT COUNT(*) FROM " + leidendeObjectenTabel.Naam;

                Command.CommandText = sqlCommand + ";";
                int aantalLeidenedeObjectenInAlleDbs = kd.QueryLeesScalarInt(Command);
                // The Guid is embedded in braces inside quotes, for example ='{…}', matching how
                // HPid is written in the INSERT statements here.
                Command.CommandText = String.Format("{0} WHERE {1}='{{{2}}}';",
                    sqlCommand, leidendeObjectenKolomHPid.Naam, HPid);
                int aantalLeidendeObjectenInDezePartitie = kd.QueryLeesScalarInt(Command);
                // An empty table gives false rather than dividing by zero. Example: 45 of 50
                // objects gives 4500 >= 4000, so true.
                if (aantalLeidenedeObjectenInAlleDbs == 0)
                {
                    PartitieIsGrootsteDeelVanDatabase = false;
                }
                else
                {
                    PartitieIsGrootsteDeelVanDatabase = (100 * aantalLeidendeObjectenInDezePartitie >= GRENS_PERCENTAGE_GROTE_PARTITIE_TOV_HELE_DB * aantalLeidenedeObjectenInAlleDbs);
                }
                DhDbLog.LogTrace("DTKLDBP_CPBMDEHVIO_STATS", DhDbLogSeverity.Always,
                    $"Partitie {{{HPid}}} bevat {aantalLeidendeObjectenInDezePartitie} AlgObjecten van de in totaal {aantalLeidenedeObjectenInAlleDbs} AlgObjecten, PIsGrootInDb={PartitieIsGrootsteDeelVanDatabase}");
            }
            catch (Exception excep)
            {
                // Any failure, including one in the NaamInDb lookup, is rethrown as fatal with the
                // HPid in the message.
                throw new DhDbException("DTKLDBP_CPBMDEHVIO_FAAL", DhDbLogSeverity.FatalError,
                    string.Format("{0}Functie CheckPartitieBestaatInDBEnHaalVolumeInfoOp faalt, HPID={{{1}}}", LogTag, HPid),
                    excep);
            }
        }
        /// <summary>
        /// Inserts an admin row for a new partition. Without a MemDbpManager the mode is '0';
        /// otherwise it is derived from the CYLEBEX info. The writer columns get fixed default values.
        /// </summary>
        internal static void VoegPartitieRecordToeInMpDb(Guid HPid, string PNaamInDb, DhDbDatabase Database, DhDbMemDbpManager MemDbpManager)
        {
            DbCommand command = null;
            DhDbKluisDatabase kd = Database.DatabaseManager.KluisDatabase;
            try
            {
                // Admin table 16: field 0 is HPid, 1 NaamInDb, 2 mode version, 3 mode, and fields
                // 4 to 9 hold the partition-writer columns.
                command = kd.CreateDbCommand();

                DhDbTabel adminTabel = DhDbDataManager.DataModel().Tabellen[16];
                DhDbVeld adminKolHPid = adminTabel.Velden[0];
                DhDbVeld adminKolPNaamInDb = adminTabel.Velden[1];
                DhDbVeld adminKolPModusVersie = adminTabel.Velden[2];
                DhDbVeld adminKolPModus = adminTabel.Velden[3];
                DhDbVeld adminKolPwGroep = adminTabel.Velden[4];
                DhDbVeld adminKolPwSessieId = adminTabel.Velden[5];
                DhDbVeld adminKolPwPrioriteit = adminTabel.Velden[6];
                DhDbVeld adminKolPwUserName = adminTabel.Velden[7];
                DhDbVeld adminKolPwServerName = adminTabel.Velden[8];
                DhDbVeld adminKolPwTimeStamp = adminTabel.Velden[9];

                DbParameter naamParameter = command.CreateParameter();
                naamParameter.ParameterName = "@PNaamInDb";
                // The name goes in as a parameter; a null name is stored and checked as an empty
                // string.
                naamParameter.Value = PNaamInDb ?? String.Empty;
                command.Parameters.Add(naamParameter);

                // Controleer opnieuw ivm mogelijke multithread/process toestand
                command.CommandText = "SELECT COUNT(*) FROM " + adminTabel.Naam +
                    " WHERE " + adminKolPNaamInDb.Naam + "=@PNaamInDb;";
                // Checked again just before the insert; when another thread or process inserts the
                // same name in between, the insert itself fails and is reported as a race below.
                if (kd.QueryLeesScalarInt(command) != 0)
                {
                    throw new DhDbException("DTKLDBP_VPRTIMDB_PNAAMEXISTS1", DhDbLogSeverity.FatalError, Database.LogTag +
                        "Partitie met NaamInDb=[" + PNaamInDb + "] bestaat al in de DB",
                        null);
                }

                // Probeer partitie toe te voegen
                string pmodusStr;
                // Both branches give the same eight values except the mode character, which
                // follows the version 0. From the clone path the manager has no CYLEBEX info, so
                // it also yields '0'.
                if (MemDbpManager == null) { pmodusStr = "0, '0', 0, CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), 220, '___UN_QUATANO', '___SN_QUATANO', N'2000-01-01T12:00:00'"; }
                else
                {
                    char pmodusHexChar = BepaalPartitieModus(MemDbpManager);
                    ushort pmodusVersie = 0;
                    pmodusStr = pmodusVersie.ToString()
                        + ", '" + pmodusHexChar.ToString() + "', " +
                    "0, CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), 220, '___UN_QUATANO', '___SN_QUATANO', N'2000-01-01T12:00:00'";
                }
                command.CommandText = "INSERT INTO " + adminTabel.Naam +
                    "(" + adminKolHPid.Naam + "," + adminKolPNaamInDb.Naam +
                    "," + adminKolPModusVersie.Naam + "," + adminKolPModus.Naam +
                    "," + adminKolPwGroep.Naam + "," + adminKolPwSessieId.Naam + "," + adminKolPwPrioriteit.Naam +
                    "," + adminKolPwUserName.Naam + "," + adminKolPwServerName.Naam + "," + adminKolPwTimeStamp.Naam +
                    ") VALUES " +
                    string.Format("('{{{0}}}',@PNaamInDb,{1});", HPid, pmodusStr);
                // An insert failure becomes PNAAMEXISTS2; the outer catch then wraps it again, so
                // callers get VPRTIMDB_FAAL with the specific error as inner exception.
                try
                {
                    kd.QueryNietLees(command, 1);
                }
                catch (Exception recExcep)
                {
                    throw new DhDbException("DTKLDBP_VPRTIMDB_PNAAMEXISTS2", DhDbLogSeverity.FatalError, Database.LogTag +
                        "Partitie met NaamInDb=[" + PNaamInDb + "] bestaat al in de DB, waarschijnlijk door race-conditie, excep=[" + recExcep.Message + "]",
                        null);
                }
            }
            catch (Exception excep)
            {
                throw new DhDbException("DTKLDBP_VPRTIMDB_FAAL", DhDbLogSeverity.FatalError,
                    string.Format("{0}Functie VoegPartitieRecordToeInMpDb faalt, HPID={{{1}}}, NaamInDb=[{2}]", Database.LogTag, HPid, PNaamInDb),
                    excep);
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }
        /// <summary>
        /// For a single-partition database the one admin row gets the current mode. Nothing is done
        /// without CYLEBEX info, so a stored mode is never reset to '0' here. The update has no WHERE
        /// clause and relies on the table holding exactly one row.
        /// </summary>
        internal static void WijzigZonodigModusInPartitieRecordInSpDb(DhDbDatabase Database, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(MemDbpManager != null, "DTKLDBP_WZZMDIPRISPDB_NOMEMDBPM");
            if (!MemDbpManager.CylebexInfoAanwezig)
            {
                return; // niks te wijzigen
            }
            DbCommand command = null;
            try
            {
                DhDbKluisDatabase kd = Database.DatabaseManager.KluisDatabase;
                command = kd.CreateDbCommand();

                DhDbTabel adminTabel = DhDbDataManager.DataModel().Tabellen[16];
                DhDbVeld adminKolPModus = adminTabel.Velden[3];

                char pmodusHexChar = BepaalPartitieModus(MemDbpManager);
                // Example with the bit set: UPDATE <admin table> SET <mode column>='1'; affecting
                // every row in the table.
                command.CommandText = string.Format("UPDATE {0} SET {1}='{2}';",
                    adminTabel.Naam, adminKolPModus.Naam,
                    pmodusHexChar);
                kd.QueryNietLees(command, 1);
            }
            catch (Exception excep)
            {
                throw new DhDbException("DTKLDBP_WZZMDIPRISPDB_FAAL", DhDbLogSeverity.FatalError,
                    Database.LogTag + "Functie WijzigModusInPartitieRecordInSpDb faalt",
                    excep);
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }
        /// <summary>
        /// Encodes the mode bits as one uppercase hex character, the same encoding
        /// VerwerkPartitieModus reads back. Only bit 0x01 (CylebexInfoAanwezig) is ever set here, so
        /// the result is always '0' or '1'.
        /// </summary>
        private static char BepaalPartitieModus(DhDbMemDbpManager MemDbpManager)
        {
            byte pmodusBits = 0;
            if (MemDbpManager.CylebexInfoAanwezig)
            {
                pmodusBits |= 0x01;
            }
            const string HEX_TABEL = "0123456789ABCDEF";
            // pmodusBits is 0 or 1 here, so the lookup gives '0' or '1'.
            return HEX_TABEL[pmodusBits];
        }
        /// <summary>
        /// Adds the sequence-number admin row in table 18. In a multi-partition DB the row is keyed
        /// by HPid; a single-partition DB has a row without the HPid column. Both insert 0, 0 and 1
        /// into the same three columns.
        /// </summary>
        internal static void VoegDefaultVolgNrAdminRecordToe(Guid HPid, DhDbDatabase Database)
        {
            DbCommand command = null;
            DhDbKluisDatabase kd = Database.DatabaseManager.KluisDatabase;
            try
            {
                command = kd.CreateDbCommand();

                DhDbTabel adminTabel = DhDbDataManager.DataModel().Tabellen[18];
                DhDbVeld vnrAdminKolHPid = adminTabel.Velden[0];
                DhDbVeld vnrAdminKolDefVnr = adminTabel.Velden[1];
                DhDbVeld vnrAdminKolGecVnr = adminTabel.Velden[2];
                DhDbVeld vnrAdminKolVolVnr = adminTabel.Velden[3];

                if (Database.IsMultiPartitieDb)
                {
                    command.CommandText = string.Format(
                        "INSERT INTO {0}({1},{2},{3},{4}) ",
                        adminTabel.Naam,
                        vnrAdminKolHPid.Naam,
                        vnrAdminKolDefVnr.Naam, vnrAdminKolGecVnr.Naam, vnrAdminKolVolVnr.Naam) +
                        string.Format(
                        "VALUES('{{{0}}}', 0, 0, 1);",
                        HPid);
                }
                else
                {
                    command.CommandText = "INSERT INTO " + adminTabel.Naam +
                        "(" + vnrAdminKolDefVnr.Naam + "," + vnrAdminKolGecVnr.Naam +
                        "," + vnrAdminKolVolVnr.Naam +
                        ") VALUES(0, 0, 1);";
                }
                kd.QueryNietLees(command, 1);
            }
            catch (Exception excep)
            {
                throw new DhDbException("DTKLDBP_VDFVNRAMRT_FAAL", DhDbLogSeverity.FatalError,
                    string.Format("{0}Functie VoegDefaultVolgNrAdminRecordToe faalt, HPID={{{1}}}", Database.LogTag, HPid),
                    excep);
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }
        /// <summary>
        /// Reflects the field, which KloonPartitieNaarNieuwePartitie briefly sets to false while it
        /// writes the target.
        /// </summary>
        internal Boolean DbpIsReadOnly
        {
            get
            {
                return MagAlleenLezen;
            }
        }
        /// <summary>
        /// Clears identity and links but leaves the partition's registration in DhDbDBPartitieSet
        /// and the database untouched. The two mapping sets hold their manager in a static field,
        /// which is cleared whichever partition it referred to.
        /// </summary>
        internal void CloseDatabasePartitie()
        {
            DhDbLog.LogTrace("DTKLDBP_CLODBP_TRSTART", DhDbLogSeverity.Always,
                "Sluiten DBP " + LogTag + DhDbTools.Bool2String(MagAlleenLezen));

            ZPid = Guid.Empty;
            HPid = Guid.Empty;
            HPidAlsObject = null;
            SsDbPartitieAppLockNaam = null;
            SsDbLockMode = DhDbDatabaseManager.eDhDbSsDbLockMode.GeenLock;
            // Chained assignment: both LogNaam and NaamInDb become null.
            LogNaam =
            NaamInDb = null;
            LogTag = null;
            KluisObjectNr = UInt32.MaxValue;
            KluisObjectNrTagDefault =
            KluisObjectNrTagDbZoek =
            KluisObjectNrTagDbLees =
            KluisObjectNrTagDbMuteer = null;
            // Breaks the back reference first so the manager no longer points at this partition.
            if (MemDbpManager != null)
            {
                MemDbpManager.DBPartitie = null;
            }
            MemDbpManager = null;
            Database = null;
            DhDbItemMappingSet.MemDbpManager = null;
            DhDbObjectMappingSet.MemDbpManager = null;
        }
        /// <summary>
        /// Writes this partition's in-memory data as a new partition into DoelDb and returns the
        /// target HPid. With SaveAs this instance takes over the target identity; otherwise it gets
        /// its original identity back after writing.
        /// </summary>
        internal Guid KloonPartitieNaarNieuwePartitie(Boolean SaveAs, DhDbDatabase DoelDb, String DoelPartitieLogNaam, String DoelPartitieNaamInDb)
        {
            Boolean gelukt = false;
            Boolean verbindingMetDoelSsceDBIsOpen = false;

            DhDbLog.LogTrace(
                "DTKLDBP_KLPRTNNPRT_STRTBRON",
                DhDbLogSeverity.Always,
                $"KloonPartitie: bron: DB={Database.LogTag} P={LogTag} HPID={{{HPid}}} NaamInDb=[{NaamInDb}]");
            DhDbLog.LogTrace(
                "DTKLDBP_KLPRTNNPRT_STRTDOEL",
                DhDbLogSeverity.Always,
                $"KloonPartitie: doel: DB={DoelDb.LogTag} PLogNaam={DoelPartitieLogNaam} PNaamInDb=[{DoelPartitieNaamInDb}] SaveAs={SaveAs}");

            Boolean verschillendeDbs = (Database != DoelDb);
            Boolean multiPartitieBron = Database.IsMultiPartitieDb;

            if (String.IsNullOrEmpty(DoelPartitieLogNaam))
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_NODPNAAM", DhDbLogSeverity.FatalError,
                    "DoelPartitieNaam mag niet null of string.Empty zijn");
            }
            Guid doelHPid;
            if (DoelDb.IsMultiPartitieDb)
            {
                // Maak nieuwe HistoriePartitieId
                if (String.IsNullOrEmpty(DoelPartitieNaamInDb))
                {
                    throw new DhDbException("DTKLDBP_KLPRTNNPRT_NODPNAAM", DhDbLogSeverity.FatalError,
                        "DoelPartitieNaamInDb mag niet null of string.Empty zijn voor een MPDB");
                }
                // A new id for the target MPDB partition; an SPDB target uses the database id and
                // LogNaam as NaamInDb.
                doelHPid = Guid.NewGuid();
            }
            else
            {
                // volgens conventie bij SPDB
                DoelPartitieNaamInDb = DoelPartitieLogNaam;
                doelHPid = DoelDb.Id;
            }
            if (DoelDb.IsBinFile)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_NODPNAAM", DhDbLogSeverity.FatalError,
                    "Doel-DB mag niet een BinFile zijn");
            }
            if (DoelDb.MagAlleenLezen)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_NODPNAAM", DhDbLogSeverity.FatalError,
                    "Doel-DB mag niet readonly zijn");
            }
            // Cloning is refused for search mode, for a copy inside the same single-partition DB,
            // and when CYLEBEX info is present.
            if (MemDbpManager.ZOEKMODUS)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_ZOEKMOD", DhDbLogSeverity.FatalError,
                    "Kan Partitie [" + LogNaam + "]->[" + DoelPartitieLogNaam + "] niet klonen wegens ZoekModus");
            }
            if (!verschillendeDbs && !multiPartitieBron)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_ZOEKMOD", DhDbLogSeverity.FatalError,
                    "Kan Partitie niet klonen binnen dezelfde SPDB");
            }
            if (MemDbpManager.CylebexInfoAanwezig)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_WCTINFAANW", DhDbLogSeverity.FatalError,
                    "Kan Partitie niet klonen als CYLEBEX-info aanwezig is");
            }

            // The target identity must differ from the current key, or NeemPartitieDataOver would
            // unregister and reregister the same ZPid.
            DhDbLog.LogAssert(ZPid != doelHPid, "DTKLDBP_KLPRTNNPRT_NOCHANGZPID");

            // Only the field is made writable; the DB flags stay as they are, and the finally
            // block restores the field when it was read-only.
            Boolean isOrgineelReadOnly = MagAlleenLezen;
            try
            {
                if (MagAlleenLezen)
                {
                    DhDbLog.LogTrace("DTKLDBP_KLPRTNNPRT_TMPREADWRT", DhDbLogSeverity.Always,
                        "Partitie wordt tijdelijk read/write");
                    MagAlleenLezen = false;
                }
                // An SS DB target is opened exclusively under the new HPid without a partition
                // instance; an SSCE target gets a plain connection.
                if (DoelDb.IsSsDb)
                {
                    DoelDb.DatabaseManager.OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        null, doelHPid,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieKlonen, eDhDbTransactieContext.PartitieKlonen,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive
                        , true);
                }
                else
                {
                    DoelDb.OpenDbConnectieVoorSsceDb(true, false);
                }
                verbindingMetDoelSsceDBIsOpen = true;

                // As CYLEBEX info was rejected above, the MPDB admin row gets mode '0' and the
                // SPDB update returns without touching the database.
                if (DoelDb.IsMultiPartitieDb)
                {
                    VoegPartitieRecordToeInMpDb(doelHPid, DoelPartitieNaamInDb, DoelDb, MemDbpManager);
                }
                else
                {
                    WijzigZonodigModusInPartitieRecordInSpDb(Database, MemDbpManager);
                }
                // The sequence-number admin row is only added when the source's physical database
                // has one.
                if (MemDbpManager.VolgNrAdminRecordAanwezigInFysiekeDatabase)
                {
                    VoegDefaultVolgNrAdminRecordToe(doelHPid, DoelDb);
                }

                //
                // Bewaar tijdelijk de origineele persistentiedata voor herstel DBP-data en DBP-caches na snapshot partitie
                //
                DhDbDBPartitie oudeDBP = null;
                // Saved before NeemPartitieDataOver overwrites this instance's identity.
                if (!SaveAs)
                {
                    oudeDBP = new DhDbDBPartitie(this);
                }
                //
                // Wijzig persistente data
                //
                DhDbDBPartitie doelDbp = new DhDbDBPartitie(
                    DoelDb, doelHPid, doelHPid,
                    DoelPartitieLogNaam,
                    DoelPartitieNaamInDb);
                // From here this instance, its manager's HPid string and the database and set
                // registrations all refer to the target partition.
                NeemPartitieDataOver(doelDbp);

                //
                // Persisteer MemDbp in Doel-Db
                //
                Boolean geenBinnengekomenMutaties = multiPartitieBron && !SaveAs;

                Dictionary<System.Guid, DhDbAlgObjectRec> slaPidsOpIn_KluisObjectLijst = null;
                Dictionary<System.Guid, DhDbItemRec> slaPidsOpIn_ItemLijst = null;

                // An MPDB target fills the ids, reading incoming mutations when the source is also
                // an MPDB; an SPDB target from an MPDB source wipes them; SPDB to SPDB leaves them
                // alone.
                if (DoelDb.IsMultiPartitieDb)
                {
                    Boolean leesBinnengekomen_mutatiesIn_Obje_TabelNodigVanAlleObjecten = multiPartitieBron;

                    MemDbpManager.VulTids(leesBinnengekomen_mutatiesIn_Obje_TabelNodigVanAlleObjecten
                                    , geenBinnengekomenMutaties
                                    , out slaPidsOpIn_KluisObjectLijst, out slaPidsOpIn_ItemLijst);
                }
                else if (multiPartitieBron)
                {
                    MemDbpManager.WisTids(geenBinnengekomenMutaties, out slaPidsOpIn_KluisObjectLijst, out slaPidsOpIn_ItemLijst);
                }

                // Runs under the target identity, so the data lands in the new partition of
                // DoelDb.
                MemDbpManager.SchrijfMemDbpNaarFysiekeDbpIntern();

                // herstel tijdelijke structuur
                if (geenBinnengekomenMutaties)
                {
                    MemDbpManager.HerstelTids(slaPidsOpIn_KluisObjectLijst, slaPidsOpIn_ItemLijst);
                }

                // SaveAs keeps the target identity and logs the source tags, which now describe
                // the target; SaveCopy restores the original identity and logs the target from the
                // locals.
                if (SaveAs)
                {
                    DhDbLog.LogTrace("DTKLDBP_KLPRTNNPRT_ENDRESULT1", DhDbLogSeverity.Always,
                        string.Format("KloonPartitie SaveAs: result: DB={0} P={1} HPID={{{2}}} NaamInDb=[{3}]", 
                        Database.LogTag, LogTag, HPid, NaamInDb));
                }
                else
                {
                    // Herstel DBP- en Db-structuur
                    NeemPartitieDataOver(oudeDBP);

                    DhDbLog.LogTrace("DTKLDBP_KLPRTNNPRT_ENDRESULT2", DhDbLogSeverity.Always,
                        string.Format("KloonPartitie SaveCopy: result: DB={0} HPID={{{1}}} NaamInDb=[{2}]", 
                        DoelDb.LogTag, doelHPid, DoelPartitieNaamInDb));
                }

                gelukt = true;
            }
            catch (Exception excep)
            {
                throw new DhDbException("DTKLDBP_KLPRTNNPRT_FAAL", DhDbLogSeverity.FatalError,
                    "Functie KloonPartitieNaarNieuwePartitie faalt", excep);
            }
            finally
            {
                if (isOrgineelReadOnly)
                {
                    DhDbLog.LogTrace("DTKLDBP_KLPRTNNPRT_BACKREADONLY", DhDbLogSeverity.Always,
                        "Partitie wordt weer readonly");
                    MagAlleenLezen = true;
                }
                // A close failure is only rethrown when the clone itself succeeded; after a
                // failure it is dropped so the original exception propagates.
                if (verbindingMetDoelSsceDBIsOpen)
                {
                    try
                    {
                        if (DoelDb.IsSsDb)
                        {
                            DoelDb.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                                null,
                                DhDbDatabaseManager.eDhDbSsConnectionStatus.PartitieKlonen, eDhDbTransactieContext.PartitieKlonen,
                                DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive,
                                !gelukt
                                , true);
                        }
                        else
                        {
                            DoelDb.CloseDbConnectieVoorSsceDb(true, false);
                        }
                    }
                    catch (Exception exceptieBijAfhandelingException)
                    {
                        exceptieBijAfhandelingException = new DhDbException("DTKLDBP_KLPRTNNPRT_CLOSDBCON", DhDbLogSeverity.FatalError,
                            "Kan DatabaseConnectie niet closen in exceptie-afhandeling",
                            exceptieBijAfhandelingException);
                        if (gelukt)
                        {
                            throw exceptieBijAfhandelingException;
                        }
                    }
                }
            }

            // For a single-partition target this is DoelDb.Id.
            return doelHPid;
        }
        /// <summary>Neemt de persistentiedata van NieuwePartitieData over en werkt de administratie van Database, DbPartities en DbPartitieGroepen bij</summary>
        private void NeemPartitieDataOver(DhDbDBPartitie NieuwePartitieData)
        {
            // Old ZPid and database are captured first because they are the keys for unregistering
            // after the fields are overwritten.
            DhDbDatabase OudeDb = this.Database;
            DhDbDatabase NieuweDb = NieuwePartitieData.Database;

            Guid aZpid = this.ZPid;

            this.ZPid = NieuwePartitieData.ZPid;

            this.HPid = NieuwePartitieData.HPid;
            HPidAlsObject = DhDbDataManager.GuidToObject(HPid, false, "DTKLDBP_NMPRTDTOVR_HPID");
            this.LogNaam = NieuwePartitieData.LogNaam;
            this.NaamInDb = NieuwePartitieData.NaamInDb;

            this.MemDbpManager.ZetHPidString(this.HPid);

            this.Database = NieuwePartitieData.Database;
            // Lock name and LogTag depend on both HPid and Database, so they are rebuilt after
            // both changed.
            ZetSsDbPartitieAppLockNaam();
            VulLogTag();
            // Order matters: the old database drops the old ZPid before the new one registers this
            // instance, and both sets then move their entry from the old ZPid to the new one.
            OudeDb.OntAdministreerDatabasePartitie(aZpid);
            NieuweDb.AdministreerDatabasePartitie(this);
            DhDbDBPartitieSet.WijzigZPidVanDatabasePartitie(aZpid, this);
            DhDbDBPartitieGroepSet.WijzigZPidVanDatabasePartitie(aZpid, this);
        }
        /// <summary>
        /// On success the exclusive connection, transaction and app lock stay open for the mutation
        /// series until ClosePartitieMutatieReeks; only the failure path closes them here.
        /// </summary>
        internal void OpenPartitieMutatieReeks(
            DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep,
            Guid PwSessieId)
        {
            DhDbLog.LogTrace("DTKLDBP_OPNPMUTRKS_START", DhDbLogSeverity.Always,
                string.Format("OpenPartitieMutatieReeks: P={0} HPID={{{1}}} NaamInDb=[{2}], PwGroep={3}, ", 
                LogTag, HPid, NaamInDb, PartitieWriterGroep) +
                string.Format("PwSessieId={{{0}}}, Forceer={1}", 
                PwSessieId, DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN));

            DbCommand command = null;
            Boolean dbConnectieIsGeopend = false;
            try
            {
                if (MagAlleenLezen)
                {
                    throw new DhDbException("DTKLDBP_OPNPMUTRKS_PARTRO", DhDbLogSeverity.FatalError,
                        LogTag + "Mag voor alleen-lezen-partitie niet een mutatiereeks openen");
                }
                // Single-writer access checks the session id; multi-writer access only checks the
                // group.
                var isSingleWriterPartitie = DhDbDBPartitieWriterInfo.BepaalRegiem(PartitieWriterGroep, true) == DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterRegiem.SingleWriterAccess;
                if (isSingleWriterPartitie)
                {
                    DhDbDBPartitieWriterInfo.CheckOfEchteGebruikerIs_SWA(PartitieWriterGroep, PwSessieId);
                }
                else
                {
                    DhDbDBPartitieWriterInfo.CheckOfEchteGroepIs_MWA(PartitieWriterGroep);
                }


                //
                // Vraag partitiewriter-info op
                //
                command = Database.DatabaseManager.KluisDatabase.CreateDbCommand();
                // The query selects six writer columns from admin table 16, filtered by HPid in a
                // multi-partition DB; a single-partition DB has one row and no filter.
                DhDbTabel adminTabel = DhDbDataManager.DataModel().Tabellen[16];
                string sqlBasis = "SELECT PwGroep, PwSessieId, PwPrioriteit, PwUserName, PwServerName, PwTimeStamp FROM " + adminTabel.Naam;
                if (Database.IsMultiPartitieDb)
                {
                    DhDbVeld PartVerstuurdWens_KolHPid = adminTabel.Velden[0];
                    command.CommandText = String.Format("{0} WHERE {1}='{{{2}}}';",
                        sqlBasis, PartVerstuurdWens_KolHPid.Naam, HPid);
                }
                else
                {
                    command.CommandText = sqlBasis + ";";
                }

                if (Database.IsSsDb)
                {
                    Database.DatabaseManager.OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this,
                        HPid,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.MutatieReeksVoorPartitie,
                        eDhDbTransactieContext.MutatieReeksVoorPartitie,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive
                        , false
                        );
                }
                else
                {
                    Database.OpenDbConnectieVoorSsceDb(true, false);
                }
                dbConnectieIsGeopend = true;
                bool multipleTegengekomen;
                // Expects exactly one row of six values; null means no row, and
                // multipleTegengekomen reports more than one.
                Object[] parts = Database.DatabaseManager.KluisDatabase.QueryLees1Record(
                    command,
                    6,
                    false,
                    out multipleTegengekomen);

                if (parts == null)
                {
                    if (Database.IsMultiPartitieDb)
                    {
                        throw new DhDbException("DTKLDBP_OPNPMUTRKS_NOPWINFM", DhDbLogSeverity.FatalError,
                            string.Format(
                                "{0}Geen PartitieWriter-info aanwezig in MPDB voor Partitie {{{1}}}, Partitie bestaat dus niet",
                                LogTag, HPid));
                    }
                    throw new DhDbException("DTKLDBP_OPNPMUTRKS_NOPWINFS", DhDbLogSeverity.FatalError,
                        LogTag + "Geen PartitieWriter-info aanwezig in SPDB");
                }
                if (multipleTegengekomen)
                {
                    string dir = Database.IsMultiPartitieDb ? string.Format(",HPid={{{0}}}", HPid) : null;
                    throw new DhDbException("DTKLDBP_OPNPMUTRKS_MLTPWINF", DhDbLogSeverity.FatalError,
                        LogTag + "Multiple PartitieWriter-info aanwezig in DB," + dir);
                }

                //
                // Match de PartitieWriterInfo van hier met die in de Database
                //
                DhDbDBPartitieWriterInfo pwInfoUitDb = new DhDbDBPartitieWriterInfo(parts, 0, Database.DbSoort);
                bool matchGeweest;
                bool result;
                if (isSingleWriterPartitie)
                {
                   result = DhDbDBPartitieWriterInfo.Match_SWA(
                        DhDbDBPartitieWriterInfo.eDhDbMatchDoel.MutatieReeksUitvoeren, pwInfoUitDb, PartitieWriterGroep,
                        PwSessieId, 255, out matchGeweest);
                }
                else
                {
                    result = DhDbDBPartitieWriterInfo.Match_MWA(
                        DhDbDBPartitieWriterInfo.eDhDbMatchDoel.MutatieReeksUitvoeren,
                        pwInfoUitDb.PartitieWriterGroep,
                        PartitieWriterGroep,
                        out matchGeweest);
                }
                string stringId = pwInfoUitDb.NaarStringId();
                // Without a match access is still granted when MUTATIEREEKS_GEFORCEERD_OPENEN is
                // set; this is logged with the stored writer id.
                if (result)
                {
                    DhDbLog.LogTrace("DTKLDBP_OPNPMUTRKS_MATCH", DhDbLogSeverity.Always,
                        LogTag + "OpenPartitieMutatieReeks: Toegang verleend, er is match in DB: [" + stringId + "]");
                }
                else if (DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN)
                {
                    DhDbLog.LogTrace("DTKLDBP_OPNPMUTRKS_NOTMATCHFORC", DhDbLogSeverity.Always,
                        LogTag + "OpenPartitieMutatieReeks: Toegang verleend zonder match: [" + stringId + "], maar geforceerd geopend");
                }
                else
                {
                    throw new DhDbException("DTKLDBP_OPNPMUTRKS_NOTMATCH", DhDbLogSeverity.FatalError,
                        LogTag + "Mag mutatiereeks niet openen, geen match met PartitieWriter in DB: [" + stringId + "]");
                }
            }
            catch (Exception excep)
            {
                // Undoes the open only if it happened; a close failure is dropped so the original
                // exception is the one rethrown.
                if (dbConnectieIsGeopend)
                {
                    try
                    {
                        if(Database.IsSsDb)
                        {
                                bool alleenDbConnectieSluiten = true;
                                Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                                    this,
                                    DhDbDatabaseManager.eDhDbSsConnectionStatus.MutatieReeksVoorPartitie,
                                    eDhDbTransactieContext.MutatieReeksVoorPartitie,
                                    DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive,
                                    alleenDbConnectieSluiten
                                    , false
                                    );
                        }
                        else
                        {
                            Database.CloseDbConnectieVoorSsceDb(true, false);
                        }
                    }
                    catch (Exception exceptieBijAfhandelingException)
                    {
                        exceptieBijAfhandelingException = new DhDbException("DTKLDBP_OPNPMUTRKS_FAALCLOS", DhDbLogSeverity.FatalError,
                            string.Format("{0}Closen DbConnectie+transactie+DbLock faalt, HPID={{{1}}} NaamInDb=[{2}]", LogTag, HPid, NaamInDb),
                            exceptieBijAfhandelingException);
                    }
                }
                throw new DhDbException("DTKLDBP_OPNPMUTRKS_FAAL", DhDbLogSeverity.FatalError,
                    string.Format("{0}Functie OpenPartitieMutatieReeksVoorSsDb faalt, HPID={{{1}}} NaamInDb=[{2}]", LogTag, HPid, NaamInDb),
                    excep);
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        internal void ClosePartitieMutatieReeks()
        {
            DhDbLog.LogTrace("DTKLDBP_CLSPMUTRKS_START", DhDbLogSeverity.Always,
                string.Format("ClosePartitieMutatieReeksVoorSsDb: P={0} HPID={{{1}}} NaamInDb=[{2}]",
                LogTag, HPid, NaamInDb));

            try
            {
                // The read-only check mirrors the one in OpenPartitieMutatieReeks.
                if (MagAlleenLezen)
                {
                    throw new DhDbException("DTKLDBP_CLSPMUTRKS_PARTRO", DhDbLogSeverity.FatalError,
                        "Mag voor alleen-lezen-partitie niet een mutatiereeks sluiten: P=" + LogTag);
                }
                if (Database.IsSsDb)
                {
                        // Passes false in the same position where the constructor passes false
                        // after success.
                        Boolean gelukt = false;
                    Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(
                        this,
                        DhDbDatabaseManager.eDhDbSsConnectionStatus.MutatieReeksVoorPartitie,
                        eDhDbTransactieContext.MutatieReeksVoorPartitie,
                        DhDbDatabaseManager.eDhDbSsDbLockMode.Exclusive,
                        gelukt
                        , false
                        );
                }
                else
                {
                    Database.CloseDbConnectieVoorSsceDb(true, false);
                }
            }
            catch (Exception excep)
            {
                throw new DhDbException("DTKLDBP_CLSPMUTRKS_FAAL", DhDbLogSeverity.FatalError,
                    string.Format("Functie ClosePartitieMutatieReeksVoorSsDb faalt, P={0} HPID={{{1}}} NaamInDb=[{2}]",
                    LogTag, HPid, NaamInDb),
                    excep);
            }
        }
        /// <summary>
        /// The byte values are the LHS operand indexes in the config condition data; each selects
        /// which partition or database value a condition is tested against.
        /// </summary>
        private enum eDhDbDbpOpenOptiesConditieLhs : byte
        {
            DbVolgNr = 0,
            DbNaam = 1,
            CompleetDbPad = 2,
            DbTagInDb = 3,
            DbpVolgNr = 4,
            HPid = 5,
            DbpNaam = 6,
        }
        /// <summary>
        /// Rules are tried in list order and the first match wins. A rule with null condition data
        /// matches every partition, and the conditions of a rule must all match. Returns null when
        /// no rule matches.
        /// </summary>
        private static Byte[] HaalPassendeDbpOpenOptiesOp(DhDbDatabase Database, UInt32 DbpVolgNr, Guid HPid, String DbpNaam)
        {
            Byte[] dbpOpenOpties = null;
            List<AldeRenConfig.sAldeRenConditioneleOpties> optiesLijst = DhDbGlobals.DbpOpenOptiesLijst;
            DhDbLog.LogAssert(optiesLijst != null, "DTKLDB_HPSDBPOOOP_FAAL");
            for (int ooidx = 0; ooidx < optiesLijst.Count; ooidx++)
            {
                AldeRenConfig.sAldeRenConditioneleOpties condOpties = optiesLijst[ooidx];
                AldeRenConfig.AldeRenConditieData[] condData = condOpties.ConditieDataRow;
                Boolean matcht = true;
                if (condData != null)
                {
                    for (Int32 cdidx = 0; cdidx < condData.Length; cdidx++)
                    {
                        matcht = EvalueerDbpOpenOptiesConditie(condData[cdidx], Database, DbpVolgNr, HPid, DbpNaam);
                        if (!matcht)
                        {
                            break;
                        }
                    }
                }
                if (matcht)
                {
                    dbpOpenOpties = condOpties.Opties;
                    // The options must hold exactly two bytes: the read-only byte and the
                    // search-mode byte that the constructor reads.
                    DhDbLog.LogAssert(dbpOpenOpties.Length == 2, "DTKLDB_HPSDBPOOOP_NOPTIES");
                    DhDbLog.LogTrace("DTKLDB_HPSDBPOOOP_FOUND", DhDbLogSeverity.Always,
                        $"Passende DbpOpenOpties gevonden: [{condOpties.ConfigFileStr}], in record {ooidx}");
                    break;
                }
            }
            return dbpOpenOpties;
        }
        private static Boolean EvalueerDbpOpenOptiesConditie(AldeRenConfig.AldeRenConditieData ConditieData,
            DhDbDatabase Database, UInt32 DbpVolgNr, Guid HPid, String DbpNaam)
        {
            Boolean matcht;
            // The cast does not validate the byte, so an index above 6 reaches the default branch
            // and throws.
            eDhDbDbpOpenOptiesConditieLhs linkeOperand = (eDhDbDbpOpenOptiesConditieLhs)ConditieData.LhsOperandIndex;
            // Example: index 6 gives "DbpOpen-DbpNaam" and compares against the partition log name
            // passed by the constructor.
            String fieldName = "DbpOpen-" + linkeOperand.ToString();
            switch (linkeOperand)
            {
                case eDhDbDbpOpenOptiesConditieLhs.DbVolgNr:
                    matcht = DhDbDatabase.EvalueerOptiesConditieUint(ConditieData, Database.DbVolgNr, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.DbNaam:
                    matcht = DhDbDatabase.EvalueerOptiesConditieString(ConditieData, Database.LogNaam, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.CompleetDbPad:
                    matcht = DhDbDatabase.EvalueerOptiesConditieString(ConditieData, Database.DatabaseManager.mCompleetDbPad, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.DbTagInDb:
                    matcht = DhDbDatabase.EvalueerOptiesConditieString(ConditieData, Database.DatabaseManager.DbTagInDb, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.DbpVolgNr:
                    matcht = DhDbDatabase.EvalueerOptiesConditieUint(ConditieData, DbpVolgNr, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.HPid:
                    matcht = DhDbDatabase.EvalueerOptiesConditieGuid(ConditieData, HPid, fieldName);
                    break;
                case eDhDbDbpOpenOptiesConditieLhs.DbpNaam:
                    matcht = DhDbDatabase.EvalueerOptiesConditieString(ConditieData, DbpNaam, fieldName);
                    break;
                default:
                    throw new DhDbException("DTKLDBP_EVLDBPOOC_LHSINDEX", DhDbLogSeverity.SoftError,
                        $"DbpOpenOpties: LHS-OperandIndex onbekend: {ConditieData.LhsOperandIndex}");
            }
            return matcht;
        }
        private void ZetSsDbPartitieAppLockNaam()
        {
            SsDbPartitieAppLockNaam = MaakSsDbPartitieAppLockNaam(HPid, Database);
        }

        /// <summary>
        /// Static so a lock name can be computed from an HPid and database without an open
        /// instance.
        /// </summary>
        internal static string MaakSsDbPartitieAppLockNaam(Guid HPid, DhDbDatabase Database)
        {
            string sometPartitieNaam;
            if (Database.IsMultiPartitieDb)
            {
                sometPartitieNaam = "PLOCK_" + HPid.ToString();
            }
            else
            {
                sometPartitieNaam = "PLOCK";
            }

            return sometPartitieNaam;
        }
        /// <summary>
        /// Reads the partition mode from the first character of the stored mode string, which must
        /// be a hex digit. Bit 0x08 is a stop bit: opening fails unless the config tells it to
        /// ignore the bit. Bit 0x04 is a read-only bit: a read/write open fails unless ignored, and
        /// a read-only open loses the temporary read/write for health checks unless the
        /// health-check override is set. Bit 0x01 sets CylebexInfoAanwezig. An empty ModusStr throws on
        /// the index before any check runs.
        /// </summary>
        private void VerwerkPartitieModus(string ModusStr, Boolean WilAlleenLezen,
            ref Boolean TijdelijkReadWriteMogelijk, out Boolean CylebexInfoAanwezig)
        {
            const ushort HUIDIGE_PARTITIE_MODUS_VERSIE = 0;
            // Example: "5" gives index 5, bits 0x04 and 0x01: read-only bit and CYLEBEX info. "C"
            // gives 12, bits 0x08 and 0x04. A lowercase "c" is not in the table and throws. Bit
            // 0x02 is not tested.
            Char modusHex = ModusStr[0];
            const string HEX_TABEL = "0123456789ABCDEF";
            int hexTabelIndex = HEX_TABEL.IndexOf(modusHex);
            if (hexTabelIndex < 0)
            {
                throw new DhDbException("DTKLDBP_VWPMODUS_MODUSHEX", DhDbLogSeverity.Error,
                    LogTag + "PartitieModus[0] is geen hex-char: [" + ModusStr + "]");
            }
            byte pmodus = (byte)hexTabelIndex;
            if ((pmodus & 0x08) != 0)
            {
                string msg = string.Format("{0}PartitieModus bevat stop-bit voor huidige software-PartitieModusVersie={1}",
                    LogTag, HUIDIGE_PARTITIE_MODUS_VERSIE);
                if (DhDbGlobals.NEGEER_PARTITIE_MODUS_STOP_BIT)
                {
                    DhDbLog.LogWarning("DTKLDBP_VWPMODUS_MODUSSTOPNGR", DhDbLogSeverity.Warning,
                        msg + ", maar wordt genegeerd");
                }
                else
                {
                    throw new DhDbException("DTKLDBP_VWPMODUS_MODUSSTOP", DhDbLogSeverity.SoftError, msg);
                }
            }

            if ((pmodus & 0x04) != 0)
            {
                // For a read/write open the read-only bit is an error unless ignored; for a
                // read-only open it only affects temporary read/write for health checks.
                if (!WilAlleenLezen)
                {
                    string msg = string.Format("{0}PartitieModus bevat readonly-bit voor huidige software-PartitieModusVersie={1}",
                        LogTag, HUIDIGE_PARTITIE_MODUS_VERSIE);
                    if (DhDbGlobals.NEGEER_PARTITIE_MODUS_READONLY_BIT)
                    {
                        DhDbLog.LogWarning("DTKLDBP_VWPMODUS_MODUSRONGR", DhDbLogSeverity.Warning,
                            msg + ", maar wordt genegeerd");
                    }
                    else
                    {
                        throw new DhDbException("DTKLDBP_VWPMODUS_MODUSRO", DhDbLogSeverity.SoftError, msg);
                    }
                }
                else if (DhDbGlobals.NEGEER_PARTITIE_MODUS_READONLY_BIT_VOOR_HCS)
                {
                    DhDbLog.LogWarning("DTKLDBP_VWPMODUS_MODUSRONGR", DhDbLogSeverity.Warning,
                        string.Format("{0}PartitieModus bevat readonly-bit voor huidige software-PartitieModusVersie={1}, ",
                        LogTag, HUIDIGE_PARTITIE_MODUS_VERSIE) + "maar wordt genegeerd voor schrijvende HCs");
                }
                else
                {
                    TijdelijkReadWriteMogelijk = false;
                }
            }
            // Set even when a warning was logged above; only the exceptions stop it.
            CylebexInfoAanwezig = ((pmodus & 0x01) != 0);
        }

    }
}
