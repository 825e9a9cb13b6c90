/*
 * The constructor settles the database kind first, then builds the manager and stores the hard and
 * soft version it reports. For a file database it closes the connection again at the end. Reads
 * and single updates of the Partitie table run through MetConnectie, which opens a SQL Server CE
 * connection only for that call when it was closed. The bulk deletes of a closed partition run
 * through VoerUit. Partition writer information is read, matched against a requested writer and
 * written back here, and static helpers evaluate open-options conditions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Kluis2
{
    using static DhDbKluis2Manager;

    /// <summary>
    /// One open database (a file database in a folder, a bin file, or a SQL Server database) with
    /// the partitions that are open in it. It opens itself through its DhDbDatabaseManager and
    /// keeps the partition administration (the Partitie table) of a multi-partition database.
    /// </summary>
    internal class DhDbDatabase
    {
        /// <summary>
        /// Selects the filter of GeefPartitieInfoVanMpDb. Alles adds no WHERE, NaamTemplate matches
        /// the name with LIKE, Naam matches it exactly, and HPid matches the partition id.
        /// </summary>
        internal enum eDhDbGeefPartitieInfoVanMpDbType
        {
            Alles,
            NaamTemplate,
            Naam,
            HPid
        }

        /// <summary>
        /// A fresh Guid is made for each instance, so two openings of the same database have
        /// different ids.
        /// </summary>
        internal readonly Guid Id = Guid.NewGuid();
        internal readonly uint DbVolgNr;
        internal readonly DhDbDatabaseSpec DbSpec;
        internal readonly string KluisObjectNrTagDefault;
        internal readonly string LogTag;
        internal bool MagAlleenLezen;
        internal DhDbDatabaseManager DatabaseManager;
        /// <summary>
        /// Stays Onbepaald when the manager reports no version text, and
        /// CheckOfDbMagWijzigenAfhVanDbVersie then refuses changes.
        /// </summary>
        internal DhDbDatabaseVersie DbHardeVersie = DhDbDatabaseVersie.Onbepaald;
        /// <summary>
        /// Holds -1 until the constructor stores the soft version reported by the manager.
        /// </summary>
        internal short DbZachteVersie = -1;
        /// <summary>
        /// Keyed by ZPid; IsPartitieOpenInMpDb searches the values by HPid instead.
        /// </summary>
        internal readonly Dictionary<Guid, DhDbDBPartitie> DBPartitieHash = new Dictionary<Guid, DhDbDBPartitie>();
        private eDhDbDatabaseSoort mDbSoort;

        internal DhDbDatabase(DhDbDatabaseSpec DbSpec, uint DbVolgNr, bool IsNieuweDb)
        {
            this.DbSpec = DbSpec;
            this.DbVolgNr = DbVolgNr;
            MagAlleenLezen = DbSpec.WilAlleenLezen;
            KluisObjectNrTagDefault = DhDbKluisObjectNr.GeefKluisObjectNrTag(DhDbKluisObjectNr.GeefVolgendeKluisObjectNr(), DhDbKluisObjectNr.DhDbKluisObjectNrTagType.Default);
            // LogTag reads LogNaam from DbSpec, so DbSpec must be assigned before this line.
            LogTag = "[" + KluisObjectNrTagDefault + LogNaam + "]";

            bool FileIsReadOnly;
            // The kind must be known before the next line, because IsBinFile reads mDbSoort; a bin
            // file is always passed to the manager as read-only.
            mDbSoort = BepaalDbSoort(IsNieuweDb, out FileIsReadOnly);
            FileIsReadOnly |= IsBinFile;
            DhDbLog.LogTrace("DTKLDB_CTR_OPEN", DhDbLogSeverity.Always, LogTag + " Open database " + LocatieInfo + ", soort=" + mDbSoort + ", nieuw=" + IsNieuweDb);

            string Versie;
            short ZachteVersie;
            // The manager opens read-only when the spec asks for it or the file is read-only. It
            // also returns the version text and the soft version.
            DatabaseManager = new DhDbDatabaseManager(DbSpec, this, MagAlleenLezen || FileIsReadOnly, FileIsReadOnly, IsNieuweDb, out Versie, out ZachteVersie);
            // Example: "05.00" becomes V05_00. An unknown text throws, and the database is then
            // not constructed.
            DbHardeVersie = GeefDbVersie(Versie);
            DbZachteVersie = ZachteVersie;
            // The partitions open the connection again under their own lock.
            if (IsFileDb) CloseDbConnectieVoorSsceDb(true, true);
        }

        /// <summary>
        /// A ranked spec opens the first kind of database that stands in the folder; a new database
        /// is always of the kind its spec names.
        /// </summary>
        private eDhDbDatabaseSoort BepaalDbSoort(bool IsNieuweDb, out bool FileIsReadOnly)
        {
            FileIsReadOnly = false;
            if (DbSpec is DhDbSingleFileDatabaseSpec SingleSpec)
            {
                // Only a SQL Server CE kind spec carries a read-only file flag; any other kind
                // gives false.
                FileIsReadOnly = (SingleSpec.DbSoortSpec as DhDbDatabaseSoortSpecSqlServerCE)?.FileIsReadOnly ?? false;
                return SingleSpec.DbSoort;
            }
            if (DbSpec is DhDbRangordeFileDatabaseSpec RangSpec)
            {
                // The kinds are tried in the order of DbSoortRow, and the first one found in the
                // folder wins. Its read-only flag comes from the spec at the same index.
                for (int i = 0; i < RangSpec.DbSoortRow.Length; i++)
                {
                    eDhDbDatabaseSoort Soort = RangSpec.DbSoortRow[i];
                    if (BestaatDbVanSoort(RangSpec.CompleetDbPad, Soort))
                    {
                        FileIsReadOnly = (RangSpec.DbSoortSpecRangorde[i] as DhDbDatabaseSoortSpecSqlServerCE)?.FileIsReadOnly ?? false;
                        return Soort;
                    }
                }
                // When no kind in the ranking is present in the folder, opening fails here.
                throw new DhDbException("DTKLDB_BPDBSRT_NODB", DhDbLogSeverity.Severe, LogTag + " Geen database van soort " + RangSpec.DbSoortInfo + " in " + LocatieInfo, null);
            }
            // Any other spec names its kind directly.
            return DbSpec.DbSoort;
        }

        private static bool BestaatDbVanSoort(string CompleetDbPad, eDhDbDatabaseSoort Soort)
        {
            switch (Soort)
            {
                case eDhDbDatabaseSoort.BinFile: return DhDbMemDbpManager.BinFileDirBevatCFile(CompleetDbPad);
                case eDhDbDatabaseSoort.SqlServerCE: return DhDbDatabaseManager.BestaatDbInDir(CompleetDbPad, DhDbGlobals.DATABASE_NAAM_EXTENSIE_SQLSERVERCE);
                case eDhDbDatabaseSoort.Access: return DhDbDatabaseManager.BestaatDbInDir(CompleetDbPad, DhDbGlobals.DATABASE_NAAM_EXTENSIE_MSACCESS);
                // Kinds other than bin file, SQL Server CE and Access are never found in a folder.
                default: return false;
            }
        }

        /// <summary>
        /// "05.00" and the 4.12 to 4.17 versions are known; a bin file has no version.
        /// </summary>
        private static DhDbDatabaseVersie GeefDbVersie(string Versie)
        {
            if (string.IsNullOrEmpty(Versie)) return DhDbDatabaseVersie.Onbepaald;
            DhDbDatabaseVersie Result;
            // The text is turned into an enum name by a V prefix and underscores for dots, so
            // "05.00" becomes V05_00; an empty text has already given Onbepaald.
            if (!Enum.TryParse("V" + Versie.Replace('.', '_'), out Result))
            {
                throw new DhDbException("DTKLDB_GFDBVRS_ONBEKEND", DhDbLogSeverity.Severe, "Onbekende database-versie: [" + Versie + "]", null);
            }
            return Result;
        }

        #region Soort en locatie
        internal eDhDbDatabaseSoort DbSoort { get { return mDbSoort; } }
        /// <summary>
        /// Only the recorded kind changes; the manager and its connection stay as they are.
        /// </summary>
        internal void WijzigDbSoort(eDhDbDatabaseSoort NieuweDbSoort) { mDbSoort = NieuweDbSoort; }
        internal bool IsSsceDb { get { return mDbSoort == eDhDbDatabaseSoort.SqlServerCE; } }
        internal bool IsSsDb { get { return mDbSoort == eDhDbDatabaseSoort.SqlServer; } }
        internal bool IsAccessDb { get { return mDbSoort == eDhDbDatabaseSoort.Access; } }
        internal bool IsSqliteDb { get { return mDbSoort == eDhDbDatabaseSoort.SQLite; } }
        internal bool IsBinFile { get { return mDbSoort == eDhDbDatabaseSoort.BinFile; } }
        internal bool IsMultiPartitieDb { get { return DbSpec.IsMultiPartitieDb; } }
        internal bool IsFileDb { get { return DbSpec.IsFileDb; } }
        internal bool IsNetwerkFileDb { get { return DbSpec.IsNetwerkFileDb; } }
        internal string LogNaam { get { return DbSpec.DbLogNaam; } }
        internal string LocatieId { get { return DbSpec.LocatieId; } }
        internal string LocatieInfo { get { return DbSpec.GeefLocatieInfo(true); } }
        /// <summary>
        /// Null when the spec is not a file database spec.
        /// </summary>
        internal string CompleetDbPad { get { return (DbSpec as DhDbFileDatabaseSpec)?.CompleetDbPad; } }

        internal string DbExtensie
        {
            get
            {
                switch (mDbSoort)
                {
                    case eDhDbDatabaseSoort.SqlServerCE: return DhDbGlobals.DATABASE_NAAM_EXTENSIE_SQLSERVERCE;
                    case eDhDbDatabaseSoort.Access: return DhDbGlobals.DATABASE_NAAM_EXTENSIE_MSACCESS;
                    // Every kind other than SQL Server CE and Access, bin file included, gets this
                    // extension.
                    default: return DhDbGlobals.DATABASE_NAAM_EXTENSIE_QUATANO;
                }
            }
        }
        #endregion

        #region Versie
        /// <summary>
        /// Only a database of the newest version may be changed; an older one must be upgraded first.
        /// </summary>
        internal void CheckOfDbMagWijzigenAfhVanDbVersie()
        {
            // Any other version, Onbepaald included, throws.
            if (DbHardeVersie != DhDbDatabaseVersie.V05_00)
            {
                throw new DhDbException("DTKLDB_CHKDBMWZ_VERSIE", DhDbLogSeverity.Severe, LogTag + " Database met versie " + DbHardeVersie + " mag niet gewijzigd worden", null);
            }
        }

        internal void ZetHoogsteDbVersie()
        {
            DbHardeVersie = DhDbDatabaseVersie.V05_00;
        }
        #endregion

        #region Connectie, sluiten, compacten en klonen
        internal void OpenDbConnectieVoorSsceDb(bool MetLock, bool AlleenAlsSsceDb)
        {
            // With AlleenAlsSsceDb set, a database of another kind is left untouched, since only
            // SQL Server CE connections are opened and closed here.
            if (AlleenAlsSsceDb && !IsSsceDb) return;
            DatabaseManager.OpenDbConnectieVoorSsceDb(MetLock);
        }

        internal void CloseDbConnectieVoorSsceDb(bool UnlockProcesLock, bool AlleenAlsSsceDb)
        {
            if (AlleenAlsSsceDb && !IsSsceDb) return;
            DatabaseManager.CloseDbConnectieVoorSsceDb(UnlockProcesLock);
        }

        /// <summary>
        /// Runs Actie on an open connection; a file connection opened for it is closed again.
        /// </summary>
        private T MetConnectie<T>(Func<T> Actie)
        {
            // Other kinds count as open, so MetConnectie neither opens nor closes for them. A
            // nested call finds the connection open and leaves the closing to the outer call.
            bool WasOpen = !IsSsceDb || DatabaseManager.KluisDatabase.DbConnection.State == System.Data.ConnectionState.Open;
            OpenDbConnectieVoorSsceDb(true, true);
            // The finally closes only a connection that this call opened, and it does so also when
            // Actie throws.
            try { return Actie(); }
            finally { if (!WasOpen) CloseDbConnectieVoorSsceDb(true, true); }
        }

        internal void AdministreerDatabasePartitie(DhDbDBPartitie DBPartitie)
        {
            // Dictionary.Add throws when the ZPid is already administered.
            DBPartitieHash.Add(DBPartitie.ZPid, DBPartitie);
        }

        internal void OntAdministreerDatabasePartitie(Guid ZPid)
        {
            // Removing a ZPid that is not administered is reported through the assert.
            DhDbLog.LogAssert(DBPartitieHash.Remove(ZPid), "DTKLDB_ONTADMDBP_NOZPID");
        }

        /// <summary>
        /// Closes the open partitions first, then the database itself.
        /// </summary>
        internal void CloseDatabaseEnZijnDbPartities()
        {
            // The keys are copied first because the loop removes entries from the dictionary, and
            // that would break an enumeration over it.
            foreach (Guid ZPid in new List<Guid>(DBPartitieHash.Keys))
            {
                DhDbDBPartitieSet.CloseDatabasePartitie(DBPartitieHash[ZPid]);
                DBPartitieHash.Remove(ZPid);
            }
            // The database itself closes only after every partition is closed. The second argument
            // is true only when the database may be written.
            DatabaseManager.Close(true, !MagAlleenLezen, true);
        }

        internal void CompactDatabase()
        {
            // Compacting requires that no partition is open.
            DhDbLog.LogAssert(DBPartitieHash.Count == 0, "DTKLDB_COMPDB_OPENDBP");
            DatabaseManager.CompactSqlServerCeDatabase(true, true);
        }

        /// <summary>
        /// Copies the database file to KloonDbDirPad. With SaveAs this database goes on in the copy.
        /// </summary>
        internal void KloonDatabase(bool SaveAs, string RauwKloonDbDirPad, string KloonDbDirPad, string NieuweDatabaseLocatieId)
        {
            // Cloning works only on a SQL Server CE database.
            DhDbLog.LogAssert(IsSsceDb, "DTKLDB_KLOONDB_NOSSCE");
            Directory.CreateDirectory(KloonDbDirPad);
            // ProcesUnlock in the finally runs on the clone manager whether the copy succeeds or
            // throws.
            DhDbDatabaseManager KloonDatabaseManager = new DhDbDatabaseManager(RauwKloonDbDirPad, KloonDbDirPad, this, SaveAs);
            try
            {
                DatabaseManager.KopieerDbFileNaarKloonDirectory(KloonDbDirPad, KloonDatabaseManager);
                // With SaveAs, the data of the clone manager is taken over and the spec's path is
                // set to RauwKloonDbDirPad, so the location id must then equal
                // NieuweDatabaseLocatieId.
                if (SaveAs)
                {
                    KloonDatabaseManager.ZetSsceDbConnection();
                    DatabaseManager.NeemGegevensVanKloonDbOver(KloonDatabaseManager);
                    ((DhDbFileDatabaseSpec)DbSpec).ZetPadInfo(RauwKloonDbDirPad);
                    DhDbLog.LogAssert(LocatieId == NieuweDatabaseLocatieId, "DTKLDB_KLOONDB_LOCID");
                }
            }
            finally
            {
                KloonDatabaseManager.ProcesUnlock();
            }
        }
        #endregion

        #region Partitie-administratie
        /// <summary>
        /// Table and column names come from the data model, so the SQL follows any renaming there.
        /// </summary>
        private static DhDbTabel PartitieTabel { get { return DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Partitie]; } }
        private static string PartitieVeld(DhDbTabelPartitie Veld) { return PartitieTabel.Velden[(int)Veld].Naam; }
        /// <summary>
        /// The six writer columns are in a fixed order. DhDbDBPartitieWriterInfo reads a record
        /// from a start index in this same order, so adding a column changes the counts 6 and 8
        /// used below.
        /// </summary>
        private static readonly DhDbTabelPartitie[] WRITER_VELDEN = { DhDbTabelPartitie.PwGroep, DhDbTabelPartitie.PwSessieId, DhDbTabelPartitie.PwPrioriteit, DhDbTabelPartitie.PwUserName, DhDbTabelPartitie.PwServerName, DhDbTabelPartitie.PwTimeStamp };

        private static string WriterKolommen()
        {
            var Namen = new List<string>();
            foreach (var Veld in WRITER_VELDEN) Namen.Add(PartitieVeld(Veld));
            return string.Join(", ", Namen);
        }

        private static void ZetParameter(DbCommand Command, string Naam, object Waarde)
        {
            DbParameter Par = Command.CreateParameter();
            Par.ParameterName = Naam;
            // ADO.NET sends SQL NULL only for DBNull.Value, so a null value is replaced by it.
            Par.Value = Waarde ?? DBNull.Value;
            Command.Parameters.Add(Par);
        }

        /// <summary>
        /// In a multi-partition database the partition's row is found by its HPid; a
        /// single-partition database has one row.
        /// </summary>
        private string WherePartitie(DbCommand Command, Guid HPid)
        {
            // A single-partition database has one row, so neither a filter nor a parameter is
            // added.
            if (!IsMultiPartitieDb) return "";
            // This adds @HPid to the command as a side effect, so callers clear the parameters
            // before building the text, never after.
            ZetParameter(Command, "@HPid", HPid);
            return " WHERE " + PartitieVeld(DhDbTabelPartitie.Pid) + "=@HPid";
        }

        internal string GeefPartitieModusInfoUitDb(Guid HPid, DbCommand Command)
        {
            // A bin file has no Partitie table to read a mode from, so the result is null.
            if (IsBinFile) return null;
            Command.Parameters.Clear();
            Command.CommandText = "SELECT " + PartitieVeld(DhDbTabelPartitie.Modus) + " FROM " + PartitieTabel.Naam + WherePartitie(Command, HPid) + ";";
            string Modus = DatabaseManager.KluisDatabase.QueryLeesScalarString(Command, true, false);
            Command.Parameters.Clear();
            return Modus;
        }

        internal string CheckPartitieBestaatInMpDB(Guid HPid, DhDbTabel AdminTabel, DhDbVeld KolomHPid, DhDbVeld KolomPNaamInDb, DbCommand Command)
        {
            Command.Parameters.Clear();
            ZetParameter(Command, "@HPid", HPid);
            Command.CommandText = "SELECT " + KolomPNaamInDb.Naam + " FROM " + AdminTabel.Naam + " WHERE " + KolomHPid.Naam + "=@HPid;";
            // A null name means that no row has this HPid.
            string NaamInDb = DatabaseManager.KluisDatabase.QueryLeesScalarString(Command, false, false);
            Command.Parameters.Clear();
            if (NaamInDb == null)
            {
                throw new DhDbException("DTKLDB_CHKPBIMPDB_NOPART", DhDbLogSeverity.Severe, LogTag + " Partitie {" + HPid + "} bestaat niet in de DB", null);
            }
            return NaamInDb;
        }

        /// <summary>
        /// The open partitions are compared one by one on HPid, because the dictionary is keyed by
        /// ZPid.
        /// </summary>
        internal bool IsPartitieOpenInMpDb(Guid HPid)
        {
            foreach (DhDbDBPartitie DBPartitie in DBPartitieHash.Values)
            {
                if (DBPartitie.HPid == HPid) return true;
            }
            return false;
        }

        internal List<sDhDbDbPartitieInfo> GeefPartitieInfoVanMpDb(string PNaamInDbOfTemplate, Guid HPid, eDhDbGeefPartitieInfoVanMpDbType InfoType)
        {
            DhDbLog.LogAssert(IsMultiPartitieDb, "DTKLDB_GFPINFMPDB_NOMPDB");
            // The list is filled inside the lambda and returned through MetConnectie.
            var Result = new List<sDhDbDbPartitieInfo>();
            return MetConnectie(() => {
            DbCommand Command = DatabaseManager.KluisDatabase.CreateDbCommand();
            try
            {
                // Stays empty for Alles, which reads every partition row.
                string Where = "";
                switch (InfoType)
                {
                    case eDhDbGeefPartitieInfoVanMpDbType.Naam:
                        ZetParameter(Command, "@PNaamInDb", PNaamInDbOfTemplate);
                        Where = " WHERE " + PartitieVeld(DhDbTabelPartitie.Naam) + "=@PNaamInDb";
                        break;
                    case eDhDbGeefPartitieInfoVanMpDbType.NaamTemplate:
                        ZetParameter(Command, "@PNaamInDb", PNaamInDbOfTemplate);
                        // LIKE lets the template hold SQL wildcards such as %.
                        Where = " WHERE " + PartitieVeld(DhDbTabelPartitie.Naam) + " LIKE @PNaamInDb";
                        break;
                    case eDhDbGeefPartitieInfoVanMpDbType.HPid:
                        ZetParameter(Command, "@HPid", HPid);
                        Where = " WHERE " + PartitieVeld(DhDbTabelPartitie.Pid) + "=@HPid";
                        break;
                }
                Command.CommandText = "SELECT " + PartitieVeld(DhDbTabelPartitie.Pid) + ", " + PartitieVeld(DhDbTabelPartitie.Naam) + ", " + WriterKolommen() +
                    " FROM " + PartitieTabel.Naam + Where + ";";
                // Each record has eight columns: Pid, Naam and the six writer columns, which start
                // at index 2.
                foreach (object[] Record in DatabaseManager.KluisDatabase.QueryLeesSet(Command, 8, Int32.MaxValue, 16))
                {
                    Result.Add(new sDhDbDbPartitieInfo(DhDbDataManager.GeefGuidVeldWaarde(Record[0]), DhDbDataManager.GeefStringVeldWaarde(Record[1], true),
                        new DhDbDBPartitieWriterInfo(Record, 2, DbSoort)));
                }
            }
            finally
            {
                Command.Dispose();
            }
            return Result;
            });
        }

        private DhDbDBPartitieWriterInfo LeesPartitieWriterInfo(Guid HPid)
        {
            return MetConnectie(() => {
            DbCommand Command = DatabaseManager.KluisDatabase.CreateDbCommand();
            try
            {
                Command.CommandText = "SELECT " + WriterKolommen() + " FROM " + PartitieTabel.Naam + WherePartitie(Command, HPid) + ";";
                bool MeerRecords;
                // Only the six writer columns are selected, so the writer info starts at index 0.
                object[] Record = DatabaseManager.KluisDatabase.QueryLees1Record(Command, 6, true, out MeerRecords);
                // Throws when no row has this HPid, or when the single row of a single-partition
                // database is missing.
                if (Record == null)
                {
                    throw new DhDbException("DTKLDB_LSPWINF_NOREC", DhDbLogSeverity.Severe, LogTag + " Geen partitie-record voor {" + HPid + "}", null);
                }
                return new DhDbDBPartitieWriterInfo(Record, 0, DbSoort);
            }
            finally
            {
                Command.Dispose();
            }
            });
        }

        internal DhDbDBPartitieWriterInfo GeefPartitieWriterInfoVanSpDb()
        {
            DhDbLog.LogAssert(!IsMultiPartitieDb, "DTKLDB_GFPWINFSPDB_MPDB");
            // Guid.Empty serves here because WherePartitie adds no filter for a single-partition
            // database.
            return LeesPartitieWriterInfo(Guid.Empty);
        }

        internal void WijzigDBPartitieWriterInfoInDb(Guid HPid, DhDbDBPartitieWriterInfo PartitieWriterInfo)
        {
            DhDbLog.LogAssert(!MagAlleenLezen, "DTKLDB_WZDBPWINF_RO");
            // The current date and time are filled into the info when needed, before the update
            // text is built from it.
            PartitieWriterInfo.VulZonodigHuidigeDatumEnTijdIn();
            MetConnectie(() => {
            DbCommand Command = DatabaseManager.KluisDatabase.CreateDbCommand();
            try
            {
                Command.CommandText = "UPDATE " + PartitieTabel.Naam + " SET " + PartitieWriterInfo.MaakSqlUpdateCommandDeel() + WherePartitie(Command, HPid) + ";";
                DatabaseManager.KluisDatabase.QueryNietLees(Command, 1);
                // MetConnectie needs a result, so true is returned as a placeholder.
                return true;
            }
            finally
            {
                Command.Dispose();
            }
            });
        }

        internal bool MagIkMutatieReeksStarten(Guid HPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep, Guid SessieId)
        {
            DhDbDBPartitieWriterInfo InfoInDb = LeesPartitieWriterInfo(HPid);
            // The writer group decides the regime. Single-writer access also checks the session
            // id, while multi-writer access checks only the group.
            if (DhDbDBPartitieWriterInfo.BepaalRegiem(PartitieWriterGroep, true) == DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterRegiem.SingleWriterAccess)
            {
                return InfoInDb.MagIkMutatieReeksStarten_SWA(PartitieWriterGroep, SessieId);
            }
            return InfoInDb.MagIkMutatieReeksStarten_MWA(PartitieWriterGroep);
        }

        /// <summary>
        /// Reads the writer of the partition, matches it against the given one for the purpose of
        /// FunctieContext, and writes the given one when the match allows it.
        /// </summary>
        internal bool LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(Guid HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext FunctieContext,
            DhDbDBPartitieWriterInfo PartitieWriterInfo, byte MatchPrioriteit)
        {
            DhDbDBPartitieWriterInfo InfoInDb = LeesPartitieWriterInfo(HPid);
            bool MagUpdatenInDb;
            bool Match;
            switch (FunctieContext)
            {
                case DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.ZetPwMwa:
                    // Each context picks a match purpose. ZetPwMwa compares only the two writer
                    // groups; the other contexts match the full stored info against the group,
                    // session and priority.
                    Match = DhDbDBPartitieWriterInfo.Match_MWA(DhDbDBPartitieWriterInfo.eDhDbMatchDoel.PartitieWriterWorden, InfoInDb.PartitieWriterGroep, PartitieWriterInfo.PartitieWriterGroep, out MagUpdatenInDb);
                    break;
                case DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.ZetPwSwa:
                    Match = DhDbDBPartitieWriterInfo.Match_SWA(DhDbDBPartitieWriterInfo.eDhDbMatchDoel.PartitieWriterWorden, InfoInDb, PartitieWriterInfo.PartitieWriterGroep, PartitieWriterInfo.SessieId, MatchPrioriteit, out MagUpdatenInDb);
                    break;
                case DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.WisPwSwa:
                    Match = DhDbDBPartitieWriterInfo.Match_SWA(DhDbDBPartitieWriterInfo.eDhDbMatchDoel.PartitieWriterWissen, InfoInDb, PartitieWriterInfo.PartitieWriterGroep, PartitieWriterInfo.SessieId, MatchPrioriteit, out MagUpdatenInDb);
                    break;
                default:
                    // Any other context is treated as changing an attribute.
                    Match = DhDbDBPartitieWriterInfo.Match_SWA(DhDbDBPartitieWriterInfo.eDhDbMatchDoel.AttribuutWijzigen, InfoInDb, PartitieWriterInfo.PartitieWriterGroep, PartitieWriterInfo.SessieId, MatchPrioriteit, out MagUpdatenInDb);
                    break;
            }
            // The match result is returned even when the match forbids updating and nothing is
            // written.
            if (Match && MagUpdatenInDb)
            {
                WijzigDBPartitieWriterInfoInDb(HPid, PartitieWriterInfo);
            }
            return Match;
        }

        /// <summary>
        /// Gives the partition another NaamInDb. Returns false, and changes nothing, when another
        /// partition already has that name.
        /// </summary>
        internal bool RenameMpDbPartitie(Guid HPid, string NieuwePNaamInDb)
        {
            DhDbLog.LogAssert(IsMultiPartitieDb, "DTKLDB_RENMPDBP_NOMPDB");
            return MetConnectie(() => {
            DbCommand Command = DatabaseManager.KluisDatabase.CreateDbCommand();
            try
            {
                ZetParameter(Command, "@PNaamInDb", NieuwePNaamInDb);
                ZetParameter(Command, "@HPid", HPid);
                // The partition's own row is excluded, so renaming to its current name succeeds.
                // Both parameters stay on the command for the UPDATE that follows.
                Command.CommandText = "SELECT COUNT(*) FROM " + PartitieTabel.Naam + " WHERE " + PartitieVeld(DhDbTabelPartitie.Naam) + "=@PNaamInDb AND " + PartitieVeld(DhDbTabelPartitie.Pid) + "<>@HPid;";
                if (DatabaseManager.KluisDatabase.QueryLeesScalarInt(Command) != 0)
                {
                    DhDbLog.LogTrace("DTKLDB_RENMPDBP_BESTAAT", DhDbLogSeverity.Always, LogTag + " Partitie-naam [" + NieuwePNaamInDb + "] is al in gebruik");
                    return false;
                }
                Command.CommandText = "UPDATE " + PartitieTabel.Naam + " SET " + PartitieVeld(DhDbTabelPartitie.Naam) + "=@PNaamInDb WHERE " + PartitieVeld(DhDbTabelPartitie.Pid) + "=@HPid;";
                DatabaseManager.KluisDatabase.QueryNietLees(Command, 1);
                return true;
            }
            finally
            {
                Command.Dispose();
            }
            });
        }

        /// <summary>
        /// Removes the rows of a closed partition from a multi-partition database: first the rows
        /// that hang on its objects (by Tid), then the rows that carry its Pid.
        /// </summary>
        internal void MaakLeegGeslotenMpDbPartitie(Guid HPid, bool VerwijderOokPartitieInfo, bool VolgNrAdminMagWeg)
        {
            DhDbLog.LogAssert(IsMultiPartitieDb, "DTKLDB_MLGMPDBP_NOMPDB");
            // Rows may be removed only while the partition is closed.
            DhDbLog.LogAssert(!IsPartitieOpenInMpDb(HPid), "DTKLDB_MLGMPDBP_OPEN");
            // VolgNrAdmin rows may be removed only together with the partition row.
            DhDbLog.LogAssert(VerwijderOokPartitieInfo || !VolgNrAdminMagWeg, "DTKLDB_MLGMPDBP_VNRWEG");
            DhDbTabel AlgObjectTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.AlgObject];
            // This subquery gives the Tids of the partition's objects. It can find them only while
            // the AlgObject rows still exist, which is why the Tid-based deletes come first in the
            // list.
            string AoSelectie = "(SELECT " + AlgObjectTabel.Velden[(int)DhDbTabelAlgObject.Tid].Naam + " FROM " + AlgObjectTabel.Naam +
                " WHERE " + AlgObjectTabel.Velden[(int)DhDbTabelAlgObject.Pid].Naam + "=@HPid)";
            // Example: the first entry becomes a DELETE on the Eigenschap table WHERE its
            // AlgObjectTid IN the subquery; an entry with a null selection becomes WHERE
            // Pid=@HPid.
            var Opdrachten = new List<string>
            {
                MaakDelete(DhDbTabellen.Eigenschap, (int)DhDbTabelEigenschap.AlgObjectTid, AoSelectie),
                MaakDelete(DhDbTabellen.DeelobjectRelatie, (int)DhDbTabelDeelobjectRelatie.BouwobjectTid, AoSelectie),
                MaakDelete(DhDbTabellen.OpbouwRelatie, (int)DhDbTabelOpbouwRelatie.BovenObjectTid, AoSelectie),
                MaakDelete(DhDbTabellen.OpbouwItemRelatie, (int)DhDbTabelOpbouwItemRelatie.BovenObjectTid, AoSelectie),
                MaakDelete(DhDbTabellen.NlsfbIcode, (int)DhDbTabelNlsfbIcode.Pid, null),
                MaakDelete(DhDbTabellen.AlgObject, (int)DhDbTabelAlgObject.Pid, null),
                MaakDelete(DhDbTabellen.Item, (int)DhDbTabelItem.Pid, null),
            };
            if (VolgNrAdminMagWeg) Opdrachten.Add(MaakDelete(DhDbTabellen.VolgNrAdmin, (int)DhDbTabelVolgNrAdmin.Pid, null));
            if (VerwijderOokPartitieInfo) Opdrachten.Add(MaakDelete(DhDbTabellen.Partitie, (int)DhDbTabelPartitie.Pid, null));
            VoerUit(Opdrachten, HPid);
        }

        private static string MaakDelete(DhDbTabellen Tabel, int Veld, string Selectie)
        {
            DhDbTabel T = DhDbDataManager.DataModel().Tabellen[(int)Tabel];
            // A null selection filters on the field being equal to @HPid; otherwise it filters on
            // membership in the selection.
            return "DELETE FROM " + T.Naam + " WHERE " + T.Velden[Veld].Naam + (Selectie == null ? "=@HPid;" : " IN " + Selectie + ";");
        }

        /// <summary>
        /// Empties the data tables of a closed single-partition database; the configuration, the
        /// partition row and the lock slots stay.
        /// </summary>
        internal void MaakLeegGeslotenSpDbPartitie(bool VolgNrAdminMagWeg)
        {
            DhDbLog.LogAssert(!IsMultiPartitieDb, "DTKLDB_MLGSPDBP_MPDB");
            DhDbLog.LogAssert(DBPartitieHash.Count == 0, "DTKLDB_MLGSPDBP_OPEN");
            var Opdrachten = new List<string>();
            foreach (DhDbTabellen Tabel in Enum.GetValues(typeof(DhDbTabellen)))
            {
                // Enum values from Laatste onward are not tables and are skipped.
                if (Tabel >= DhDbTabellen.Laatste || Tabel == DhDbTabellen.Configuratie || Tabel == DhDbTabellen.Partitie || Tabel == DhDbTabellen.Slot) continue;
                if (Tabel == DhDbTabellen.VolgNrAdmin && !VolgNrAdminMagWeg) continue;
                Opdrachten.Add("DELETE FROM " + DhDbDataManager.DataModel().Tabellen[(int)Tabel].Naam + ";");
            }
            // No statement here contains @HPid, so Guid.Empty is never bound.
            VoerUit(Opdrachten, Guid.Empty);
        }

        private void VoerUit(List<string> Opdrachten, Guid HPid)
        {
            DhDbLog.LogAssert(!MagAlleenLezen, "DTKLDB_VOERUIT_RO");
            // Unlike MetConnectie, this always closes the SQL Server CE connection in the finally,
            // also when it was open before.
            OpenDbConnectieVoorSsceDb(true, true);
            DbCommand Command = DatabaseManager.KluisDatabase.CreateDbCommand();
            try
            {
                foreach (string Sql in Opdrachten)
                {
                    Command.Parameters.Clear();
                    // The parameters are cleared for each statement, and @HPid is bound only where
                    // the text uses it.
                    if (Sql.Contains("@HPid")) ZetParameter(Command, "@HPid", HPid);
                    Command.CommandText = Sql;
                    // Statements run in list order, and an exception stops the remaining ones.
                    DatabaseManager.KluisDatabase.QueryNietLees(Command);
                }
            }
            finally
            {
                Command.Dispose();
                CloseDbConnectieVoorSsceDb(true, true);
            }
        }
        #endregion

        #region Open-opties
        /// <summary>
        /// Operator index 0 is "=", 1 "&lt;&gt;", 2 "&lt;", 3 "&lt;=", 4 "&gt;" and 5 "&gt;="; the
        /// right-hand side is the condition's text.
        /// </summary>
        private static bool Vergelijk(AldeRenConfig.AldeRenConditieData ConditieData, int Verschil, string VeldNaam)
        {
            // Verschil is a CompareTo result, so only its sign counts. Example: value 5 against 3
            // gives a positive difference, so index 4 (">") is true and index 2 ("<") is false.
            switch (ConditieData.VergelijkOperatorIndex)
            {
                case 0: return Verschil == 0;
                case 1: return Verschil != 0;
                case 2: return Verschil < 0;
                case 3: return Verschil <= 0;
                case 4: return Verschil > 0;
                case 5: return Verschil >= 0;
                default:
                    // Any index outside 0 to 5 throws a soft error.
                    throw new DhDbException("DTKLDB_EVOPTCOND_OPERATOR", DhDbLogSeverity.SoftError,
                        VeldNaam + ": vergelijk-operator onbekend: " + ConditieData.VergelijkOperatorIndex, null);
            }
        }

        internal static bool EvalueerOptiesConditieUint(AldeRenConfig.AldeRenConditieData ConditieData, uint Waarde, string VeldNaam)
        {
            uint Rhs;
            // The right-hand text must parse as an unsigned integer; otherwise the condition
            // throws.
            if (!uint.TryParse(ConditieData.RhsOperandStr, out Rhs))
            {
                throw new DhDbException("DTKLDB_EVOPTCONDU_RHS", DhDbLogSeverity.SoftError, VeldNaam + ": geen getal: [" + ConditieData.RhsOperandStr + "]", null);
            }
            return Vergelijk(ConditieData, Waarde.CompareTo(Rhs), VeldNaam);
        }

        /// <summary>
        /// Function index 1 compares without regard to case.
        /// </summary>
        internal static bool EvalueerOptiesConditieString(AldeRenConfig.AldeRenConditieData ConditieData, string Waarde, string VeldNaam)
        {
            // Example: with function index 1, "abc" equals "ABC" under operator 0; with any other
            // index the ordinal comparison makes them differ.
            StringComparison Soort = ConditieData.LhsOperandFunctieIndex == 1 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // A null value or a null right-hand text is compared as an empty string.
            return Vergelijk(ConditieData, string.Compare(Waarde ?? "", ConditieData.RhsOperandStr ?? "", Soort), VeldNaam);
        }

        internal static bool EvalueerOptiesConditieGuid(AldeRenConfig.AldeRenConditieData ConditieData, Guid Waarde, string VeldNaam)
        {
            Guid Rhs;
            // The right-hand text must parse as a Guid, and the order operators follow
            // Guid.CompareTo.
            if (!Guid.TryParse(ConditieData.RhsOperandStr, out Rhs))
            {
                throw new DhDbException("DTKLDB_EVOPTCONDG_RHS", DhDbLogSeverity.SoftError, VeldNaam + ": geen Guid: [" + ConditieData.RhsOperandStr + "]", null);
            }
            return Vergelijk(ConditieData, Waarde.CompareTo(Rhs), VeldNaam);
        }
        #endregion
    }
}
