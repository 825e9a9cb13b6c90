/*
 * Manages one database behind a vault database object. It derives file paths from a directory and
 * guards file databases with a lock file that other processes can see. It opens and closes SQL
 * Server CE and SQL Server connections, with an Access path kept beside them, creates new empty
 * databases with a tag row, and compacts files. File databases follow a fixed order: take the
 * process lock, refuse to go on while leftover _TEMP, _SWAP or _PART files exist, create the
 * database if asked, open it, then check its version and partition format. For SQL Server, each
 * partition operation opens a status, an optional transaction and an optional application lock
 * together and closes them together. Cloning uses a second manager over an empty directory, copies
 * the file there, and can then take over that manager's paths and connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using System.Threading;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using DhDbData.Opdrachten.Klasse;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData
{
	internal class DhDbDatabaseManager
	{
		/// <summary>
		/// File name stem of every database file; GeefDbFileNaamExclExtensie appends the configured
		/// postfix, so a database in directory D becomes D\Opslag&lt;postfix&gt;&lt;extension&gt;.
		/// </summary>
		private const string DBSTAM = "Opslag";
		/// <summary>
		/// Stem for throwaway test databases; GeefTestDbFysiekPad and GeefTestDbFileNaamPattern
		/// both build on it, so the path and the search pattern stay in step.
		/// </summary>
		private const string TESTDBSTAM = "HdhTestDb";
		/// <summary>
		/// Arguments are days, hours, minutes, seconds, milliseconds, so this is one hour; OpenDb
		/// deletes read-only SSCE work files older than that.
		/// </summary>
		private static readonly TimeSpan MAX_LEEFTIJD_WERKFILE_READONLY_DATABASES = new TimeSpan(0, 1, 0, 0, 0);
		/// <summary>
		/// These postfixes go between the stem and the extension. CompactDatabase uses _TEMP and
		/// _SWAP, cloning uses _PART, and CheckSpecialFiles refuses to open, clone or compact while
		/// any of them exists.
		/// </summary>
		private const string DBTEMPPOSTFIX = "_TEMP";
		private const string DBSWAPPOSTFIX = "_SWAP";
		private const string DBPARTPOSTFIX = "_PART";
		/// <summary>
		/// Lock file that the Access engine keeps beside an open database; the code reads its
		/// presence as a sign that the database is in use.
		/// </summary>
		private const string DBLOCKEXTENSIE = ".ldb";
		/// <summary>
		/// Both are appended to mDbPad without an extension, e.g. C:\Db\Opslag_PLOCK.txt. The first
		/// file holds the cross-process lock; the second marks that the database changed since the
		/// last compaction.
		/// </summary>
		private const string PROCLOCKPOSTFIX = "_PLOCK.txt";
		private const string CHANGEMARKPOSTFIX = "_CHANGE.txt";
		/// <summary>
		/// Postfix added to mDbPad by OpenNieuweLegeTeVullenHulpDB when GebruikHulpNaam is set.
		/// </summary>
		private const string DBTOFILLPOSTFIX = "_TOFILL";
		/// <summary>
		/// Jet is chosen in a 32-bit process (IntPtr.Size == 4) and ACE in a 64-bit one; the same
		/// split drives the OLE DB connection builder and the compaction strings.
		/// </summary>
		private const string OLEDBPROVIDER = "Microsoft.Jet.OLEDB.4.0";
		private const string OLEDBPROVIDER_64BIT = "Microsoft.ACE.OleDb.12.0";
		private const string DBLOCATESTRPREFIX = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
		private const string DBLOCATESTRPREFIX_64BIT = "Provider=Microsoft.ACE.OleDb.12.0; Data Source=";
		internal const string SSCE_DB_PROVIDER = "System.Data.SqlServerCe.4.0";
		/// <summary>
		/// ProcesLock makes at most 60 attempts with 500 ms between them, so it gives up after
		/// about 29.5 seconds (59 sleeps).
		/// </summary>
		private const int PLOCKMAXTRY = 60;
		private const int PLOCKSLAAPTIJD = 500;
		/// <summary>
		/// Purpose texts that are written into the lock file and into its log lines.
		/// </summary>
		private const string PLOCKDOELOPENDB = "OPENDB";
		internal const string PLOCKDOELOPENPART = "OPENPART";
		private const string PLOCKDOELCOMPACT = "COMPACTDB";
		private const string PLOCKDOELOPENCONN = "OPENCONN";
		private const string PLOCKDOELKLOONNEWDB = "KLOONNEWDB";
		private const string PLOCKDOELKLOONOLDDB = "KLOONOLDDB";
		internal const string PLOCKDOELDELETE = "DELETEDB";
		/// <summary>
		/// Verbs used in CheckSpecialFiles messages.
		/// </summary>
		private const string PLOCKACTIEOPEN = "openen";
		private const string PLOCKACTIECOMPACT = "compacten";
		private const string PLOCKACTIEKLONEN = "klonen";
		/// <summary>
		/// OpenDb repeats an Access open up to 30 times, 500 ms apart, until the engine has created
		/// its lock file.
		/// </summary>
		private const int DBLOCKMAXTRY = 30;
		private const int DBLOCKSLAAPTIJD = 500;
		/// <summary>
		/// ZetChangeMark makes at most 3 attempts with 100 ms pauses between them.
		/// </summary>
		private const int CHANGEMARKMAXTRY = 3;
		private const int CHANGEMARKSLAAPTIJD = 100;
		/// <summary>
		/// Fixed switches. With these values the configured postfix names the file, a lingering
		/// lock file is only traced, and compaction happens only when a change is known.
		/// </summary>
		private static readonly bool GEBRUIKTESTTAGVOORDB = false;
		private static readonly bool WARNINGVOORDBLOCKFILE = false;
		private static readonly bool DBALTIJDCOMPACTEN = false;

		/// <summary>
		/// Stays Guid.Empty until a constructor sets it; it is passed to DatabaseLockStatusCallback
		/// on every lock and unlock.
		/// </summary>
		private Guid DbId = Guid.Empty;
		private bool mDbIsReadOnly;
		private bool mFileIsReadOnly;
		private bool mIsAlsBinFileBegonnen;		// if "true then "IsBinFile" is niet gebruiken want is nog niet gezet, want is pas na Database.WijzigDbSoort gezet
		/// <summary>
		/// mRauwDbPad and mCompleetDbPad come from the file spec or from the clone directories.
		/// mCompleetDbPad is the directory; mDbPad is that directory plus the file stem without
		/// extension, to which every special-file postfix and DbExtensie are appended.
		/// </summary>
		private string mRauwDbPad;
		internal string mCompleetDbPad;
		private string mDbPad;
		/// <summary>
		/// Set by ZetTopDirPad only when the database sits two levels below a folder named data;
		/// null otherwise.
		/// </summary>
		private string mTopDirPad;

		private string DbIdStr;
		/// <summary>
		/// Tag text read from the database, or generated for a new one;
		/// MaakSqlVoorVoegDbTagToeAanNieuweDbEnEvtBewaar sets it at most once.
		/// </summary>
		internal string DbTagInDb;

		// De procesLock wordt gezet voordat we naar een DB gaan kijken. Desnoods wachten we even en proberen het zoveel keer totdat we hem krijgen of opgeven.
		private bool ProcesLockIsAan;
		/// <summary>
		/// Tracks whether this manager has opened the connection. CloseDb, ProcesUnlock, the SSCE
		/// open/close pair and compaction all read it before touching the connection.
		/// </summary>
		private bool DbConnectieIsOpen;
		/// <summary>
		/// Records which SQL Server operation currently owns the connection; Vrij means none. The
		/// open and close methods below demand matching values.
		/// </summary>
		internal eDhDbSsConnectionStatus SsDbConnectionStatus = eDhDbSsConnectionStatus.Vrij;
		/// <summary>
		/// The real SSCE connection, parked while KluisDatabase talks to a temporary database; null
		/// at all other times.
		/// </summary>
		private SqlCeConnection SsceConnOmTeBewaren;
		private string ActieveTempDbFysiekPad;		// if null, dan is de actieve database de echte db
		/// <summary>
		/// Static, so the cleanup of stale read-only work files runs once per process, on the first
		/// read-only SSCE open.
		/// </summary>
		private static bool OudeWerkFilesReadOnlyDatabasesZijnOpgeruimd = false;

		internal string SqlServerConnectionString;
		internal DhDbKluisDatabase KluisDatabase;
		internal DhDbData.Kluis2.DhDbDatabase Database;

		/// <summary>
		/// The open lock-file stream is the lock itself. It is opened for writing with
		/// FileShare.Read, so any other opener asking for write access fails until ProcesUnlock
		/// closes it.
		/// </summary>
		private FileStream PLockFS;
		private StreamWriter PLockSW;

		/// <summary>
		/// Static hook, called with the database id and true after the process lock is taken, and
		/// with false after it is released.
		/// </summary>
		internal static DhDbKluis2Manager.DhDbDatabaseLockStatus DatabaseLockStatusCallback = null;

		/// <summary>
		/// Runs the data-manager initialisation check before any member of this class is used.
		/// </summary>
		static DhDbDatabaseManager() {
			DhDbDataManager.CheckInitialisatieIsGedaan();
		}

		/// <summary>
		/// Opens an existing or a new database for the given spec; bin files get no connection at
		/// all. For an SSCE file database, the process lock taken here stays held after a
		/// successful return. On any failure the connection is closed, the lock is released and a
		/// wrapped exception is thrown.
		/// </summary>
		internal DhDbDatabaseManager(DhDbKluis2Manager.DhDbDatabaseSpec DbSpec, DhDbData.Kluis2.DhDbDatabase Database, bool DbIsReadOnly, bool FileIsReadOnly, bool StartMetNieuweDb,
                          out string DatabaseVersie, out short DatabaseZachteVersie)
		{
			this.Database = Database;

			// Rules checked up front: a bin file must be read-only at both levels, a read-only
			// file implies a read-only database, a read-only file can't be newly created, and a
			// multi-partition database can't be a bin file.
			DhDbLog.LogAssert(!IsBinFile || DbIsReadOnly, "DTDBMAN_CTR_BFDBRO");
			DhDbLog.LogAssert(!IsBinFile || FileIsReadOnly, "DTDBMAN_CTR_BFFILRO");

			DhDbLog.LogAssert(!FileIsReadOnly || DbIsReadOnly, "DTDBMAN_CTR_FILRODBRO");
			DhDbLog.LogAssert(!(FileIsReadOnly && StartMetNieuweDb), "DTDBMAN_CTR_FILRONEWDB");
			DhDbLog.LogAssert(!(Database.IsMultiPartitieDb && IsBinFile), "DTDBMAN_CTR_MPDBBINFL");

			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DbId = Database.Id;
			DbIdStr = DbId.ToString();
			mDbIsReadOnly = DbIsReadOnly;
			mFileIsReadOnly = FileIsReadOnly;
			// Captured now because WijzigDbSoort, called from OpenNieuweLegeTeVullenHulpDB, later
			// changes what IsBinFile returns.
			mIsAlsBinFileBegonnen = IsBinFile;

			// File specs supply the paths. Server specs supply only the connection string, so the
			// path fields stay null.
			DhDbFileDatabaseSpec File_Database_Spec = DbSpec as DhDbFileDatabaseSpec;
			if (File_Database_Spec != null) {
				mRauwDbPad = File_Database_Spec.RauwDbPad;
				mCompleetDbPad = File_Database_Spec.CompleetDbPad;
				ZetTopDirPad();
				DhDbLog.LogAssert(DhDbFiler.DirBestaat(mCompleetDbPad), "DTDBMAN_CTR_DIRNXST");
			} else {
				DhDbSqlServerDatabaseSpec Sql_Server_Database_Spec = DbSpec as DhDbSqlServerDatabaseSpec;
				if (Sql_Server_Database_Spec != null) {
					SqlServerConnectionString = Sql_Server_Database_Spec.ConnectionString;
				}
			}

			// Bin files get a vault database object but no connection, and the version outputs get
			// null and -1.
			if (IsBinFile) {
				mDbPad = null;
				DatabaseVersie = null;
				DatabaseZachteVersie = -1;
				KluisDatabase = new DhDbKluisDatabase(this, false);
			} else {
				string DbFilePath = null;
				if (DbSpec.IsFileDb) {
					mDbPad = GeefDbPadBijDir(mCompleetDbPad);
					DbFilePath = mDbPad + Database.DbExtensie;
				}

				KluisDatabase = new DhDbKluisDatabase(this, false);
				// Returns at once unless the database is Access. It runs before ProcesLock here
				// because it takes and releases that lock itself, and ProcesLock throws when the
				// lock is already held.
				OverweegCompactenDb();
				try {
					if (DbSpec.IsFileDb) {
						// The lock is taken before the leftover check and before the open;
						// CheckSpecialFiles throws if a _TEMP, _SWAP or _PART file is still
						// present.
						ProcesLock(PLOCKDOELOPENDB, false);
						CheckSpecialFiles(PLOCKACTIEOPEN);
					}

					if (StartMetNieuweDb) {
						bool new_db;

						// Dwang is true, so creation throws if the file already exists; the assert
						// then confirms that a new database was made.
						MaakZonodigDbAan(DbFilePath, DbSpec, true, eDhDbDbTagTail.org, out new_db);
						DhDbLog.LogAssert(new_db, "DTDBMAN_CTR_NOTNEWDB");
					}

					// Only Access databases have a .ldb lock file, and this check only traces or
					// warns.
					if (Database.IsAccessDb) {
						string LockFilePath = mDbPad + ".ldb";
						bool LockFileAanwezig = false;

						CheckDbLockFileBijOpenen(LockFilePath, ref LockFileAanwezig, KluisObjectNrTag);		// alleen relevant voor Access-dbs
					}
					OpenDb(KluisDatabase, FileIsReadOnly);
					// A freshly created database must report hard version 05.00 and soft version
					// 0.
					KluisDatabase.LeesDatabaseVersie(out DatabaseVersie, out DatabaseZachteVersie);
					if (StartMetNieuweDb) {
						DhDbLog.LogAssert(DatabaseVersie == "05.00", "DTDBMAN_CTR_DBHVERSERR");
						DhDbLog.LogAssert(DatabaseZachteVersie == 0, "DTDBMAN_CTR_DBZVERSERR");
					}
					if (!StartMetNieuweDb) {
						DhDbLog.LogAssert(!string.IsNullOrEmpty(DatabaseVersie), "DTDBMAN_CTR_NODBVERS");
						bool is_multi_partitie_db;
						// Without a soft version (-1), the partition format is derived from the
						// hard version. With one, it comes from the stored format key and the mode
						// bits are checked.
						if (DatabaseZachteVersie == -1) {
							if (!Database.IsSsDb && !Database.IsMultiPartitieDb &&
							    DatabaseVersie != "05.00") {
								if (DatabaseVersie == "04.17") {
									is_multi_partitie_db = KluisDatabase.LeesDatabaseIsMultiPartitieEnVulEvtAan(true);
								} else {
									// Versions 04.12 through 04.16 are taken as single-partition
									// without asking the database. Example: 04.14 has prefix 04.1,
									// length 5 and last digit 4, so it matches. 04.19 fails the
									// digit range, so the database is asked.
									bool db_versie_bekend_na_upgrade_in_2013 = DatabaseVersie.StartsWith("04.1") && DatabaseVersie.Length == 5 &&
									                                           ((DatabaseVersie[4] >= '2') && (DatabaseVersie[4] <= '6'));
									if (db_versie_bekend_na_upgrade_in_2013) {
										is_multi_partitie_db = false;
									} else {
										is_multi_partitie_db = KluisDatabase.LeesDatabaseIsMultiPartitieEnVulEvtAan(false);
									}
								}
							} else {
								is_multi_partitie_db = KluisDatabase.LeesDatabaseIsMultiPartitieEnVulEvtAan(false);
							}
						} else {
							is_multi_partitie_db = KluisDatabase.LeesDbFormat() == eDhDbTabelConfiguratieFormats.MP;
							byte DbModus = KluisDatabase.LeesDbModus();
							// Bit value 8 in the mode byte stops this software from opening the
							// database, and bit value 4 forbids writing; mode 12, for example,
							// carries both. Each is fatal unless its global ignore switch is set,
							// and the readonly bit counts only when opening for write.
							if ((DbModus & 8) != 0) {
								string mess = "DbModus bevat stop-bit voor huidige software-DbModusVersie=" + string.Format("{0}: [{1}]", 0, Database.LocatieInfo);
								if (DhDbGlobals.NEGEER_DB_MODUS_STOP_BIT) {
									DhDbLog.LogWarning("DTDBMAN_CTR_MODUSSTOPNGR", DhDbLogSeverity.W2, mess + ", maar wordt genegeerd");
								} else {
									throw new DhDbException("DTDBMAN_CTR_MODUSSTOP", DhDbLogSeverity.F, mess);
								}
							}
							if ((DbModus & 4) != 0 && !DbIsReadOnly) {
								string mess = "DbModus bevat readonly-bit voor huidige software-DbModusVersie=" + string.Format("{0}: [{1}]", 0, Database.LocatieInfo);
								if (DhDbGlobals.NEGEER_DB_MODUS_READONLY_BIT) {
									DhDbLog.LogWarning("DTDBMAN_CTR_MODUSRONGR", DhDbLogSeverity.W2, mess + ", maar wordt genegeerd");
								} else {
									throw new DhDbException("DTDBMAN_CTR_MODUSRO", DhDbLogSeverity.F, mess);
								}
							}
						}

						// The file's real partition format must match what the database object
						// expects, in either direction, or opening fails with a fatal error.
						if (Database.IsMultiPartitieDb != is_multi_partitie_db) {
							if (is_multi_partitie_db) {
								throw new DhDbException("DTDBMAN_CTR_MULSINPART", DhDbLogSeverity.F, "DB-file is MultiPartitie, maar zou SinglePartitie moeten zijn: [" + Database.LocatieInfo + "]");
							}
							throw new DhDbException("DTDBMAN_CTR_SINMULPART", DhDbLogSeverity.F, "DB-file is SinglePartitie, maar zou MultiPartitie moeten zijn: [" + Database.LocatieInfo + "]");
						}
					}
					// A new multi-partition database gets its initial class data through an
					// insert-all command right after opening.
					if (StartMetNieuweDb && Database.IsMultiPartitieDb) {
						VulKoudeInfoInNieuweMpdb();
					}
				} catch (Exception E) {
					string mess = KluisObjectNrTag + " Iets mis gegaan bij openen database: " + Database.LocatieInfo;
					DhDbLog.LogTrace("DTDBMAN_CTR_FINEXCP1", DhDbLogSeverity.H, "Exception: " + mess + ": [" + E.Message + "], ik ga nu eerst DB weer sluiten");
					// CloseDb with UnlockPLock true also releases the process lock taken above,
					// before the wrapped exception is thrown.
					CloseDb(KluisDatabase, false, false, true);
					throw new DhDbException("DTDBMAN_CTR_FINEXCP2", DhDbLogSeverity.W, mess, E);
				}
			}
		}

		/// <summary>
		/// Reads the tag stored in the open database into DbTagInDb and traces it together with the
		/// database id.
		/// </summary>
		internal void LeesDbTag() {
			DbTagInDb = KluisDatabase.LeesDbTag(false);
			DhDbLog.LogTrace("DTDBMAN_LEESDBTAG_LEESDBTAG", DhDbLogSeverity.H, string.Format("DbTag in DB gelezen: {0}, DbId={{{1}}}", DbTagInDb, DbId));
		}

		/// <summary>
		/// Requires an open connection, since CheckDatabaseConnectieStatus throws otherwise. It
		/// then runs an insert-all command, initialised with 1, against a new in-memory manager.
		/// </summary>
		private void VulKoudeInfoInNieuweMpdb() {
			CheckDatabaseConnectieStatus(true);
			DhDbMemDbpManager MemDbpManager = new DhDbMemDbpManager();
			DhDbOpdrachtVoegAlleToeKlasse Opdracht = new DhDbOpdrachtVoegAlleToeKlasse();
			Opdracht.Initialiseer(1);
			VoerOpdrachtUit(Opdracht, MemDbpManager);
		}

		/// <summary>
		/// Generates a fresh tag from a new random Guid and returns the SQL that inserts it into
		/// the configuration table. For the org tail the tag is also kept in DbTagInDb, which must
		/// still be null, so one manager creates one original tag. The upd tail is asserted against
		/// here.
		/// </summary>
		private string MaakSqlVoorVoegDbTagToeAanNieuweDbEnEvtBewaar(eDhDbDbTagTail DbTagTail)
		{
			string DbTagStr = GenereerDbTag(Guid.NewGuid(), DbTagTail);
			DhDbLog.LogTrace("DTDBMAN_MSVVDBTTANDBB_VOTODBTAG", DhDbLogSeverity.H, "DbTag aan nieuwe DB toe te voegen: " + DbTagStr);
			switch(DbTagTail) {
				case eDhDbDbTagTail.org:
					DhDbLog.LogAssert(DbTagInDb == null, "DTDBMAN_MSVVDBTTANDBB_ORGTAGALSET");
					DbTagInDb = DbTagStr;
					break;
				case eDhDbDbTagTail.upd:
					DhDbLog.LogAssert(false, "DTDBMAN_MSVVDBTTANDBB_UPD");
					break;
				default:
					break;
			}
			return DhDbKluisDatabase.MaakSqlInsertIntoConfiguratie(DhDbTabelConfiguratieSleutels.DbTag.ToString(), DbTagStr);
		}

		/// <summary>
		/// The format is |guid|timestamp|tail|, e.g. |&lt;guid&gt;|&lt;date-time&gt;|org| for a new
		/// database; the timestamp uses the vault database's standard format.
		/// </summary>
		internal static string GenereerDbTag(Guid DbIdInDbTag, eDhDbDbTagTail DbTagTail) {
			string DbIdInDbTagStr = DbIdInDbTag.ToString();
			string DateTimeStr = DhDbKluisDatabase.MaakStandaardDatumEnTijdString();
			string DbTagStr = "|" + DbIdInDbTagStr + "|" + DateTimeStr + "|" + DbTagTail.ToString() + "|";
			return DbTagStr;
		}

		/// <summary>
		/// Prepares a manager for a clone in a new, empty directory. It gets a fresh random id so
		/// that its lock and log lines differ from the source. On success it keeps the process lock
		/// on the clone path. If a database file already exists there, or leftover files are found,
		/// the lock is released and the error wrapped.
		/// </summary>
		internal DhDbDatabaseManager(string RauwDbDirPad, string CompleetDbDirPad, DhDbData.Kluis2.DhDbDatabase Database, bool MetKluisDatabase) {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DhDbLog.LogAssert(! string.IsNullOrEmpty(RauwDbDirPad), "DTDBMAN_CTR2_NORPAD");
			DhDbLog.LogAssert(! string.IsNullOrEmpty(CompleetDbDirPad), "DTDBMAN_CTR2_NOCPAD");

			DbId = Guid.NewGuid();
			DbIdStr = DbId.ToString();
			DhDbLog.LogTrace("DTDBMAN_CTR2_TEMPID", DhDbLogSeverity.H, KluisObjectNrTag + " Kloon-DB heeft tijdelijk ID=" + DbIdStr);		// Uniek maken (in tegenstelling tot het default: Guid.Empty(!))

			this.Database = Database;
			mDbIsReadOnly = false;
			mIsAlsBinFileBegonnen = false;
			mRauwDbPad = RauwDbDirPad;
			mCompleetDbPad = CompleetDbDirPad;
			mTopDirPad = null;
			DhDbLog.LogAssert(DhDbFiler.DirBestaat(mCompleetDbPad), "DTDBMAN_CTR2_DIRNXST");
			mDbPad = GeefDbPadBijDir(mCompleetDbPad);

			if (MetKluisDatabase) {
				KluisDatabase = new DhDbKluisDatabase(this, true);
			}

			try {
				ProcesLock(PLOCKDOELKLOONNEWDB, false);
				if (BestaatDbInDir(CompleetDbDirPad, DbExtensie)) {
					throw new DhDbException("DTDBMAN_CTR2_DBISERAL", DhDbLogSeverity.E,
					                        KluisObjectNrTag + " Er bestaat al DB in kloon-directory [" + CompleetDbDirPad + "]");
				}
				CheckSpecialFiles(PLOCKACTIEKLONEN);
			} catch (Exception E) {
				ProcesUnlock();
				throw new DhDbException("DTDBMAN_CTR2_FAAL", DhDbLogSeverity.E, KluisObjectNrTag + " Probleem met kloon-directory [" + mCompleetDbPad + "]", E);
			}
		}

		/// <summary>
		/// Copies this (source) manager's file into the clone directory while holding the source's
		/// process lock, which must not already be held. The copy goes to a _PART name and is then
		/// moved to the final name, so the final name only appears once the copy is complete.
		/// </summary>
		internal void KopieerDbFileNaarKloonDirectory(string KloonDir, DhDbDatabaseManager KloonDatabaseManager) {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			string OudDbPath = mDbPad + DbExtensie;
			string NieuwDbPath = KloonDatabaseManager.DbPad + DbExtensie;
			string TempNieuwDbPath = KloonDatabaseManager.DbPad + DBPARTPOSTFIX + DbExtensie;
			DhDbLog.LogTrace("DTDBMAN_KDBFNKD_COPYDB", DhDbLogSeverity.H, KluisObjectNrTag + " Start kopieren DB naar kloon-dir [" + KloonDir + "]");
			try {
				ProcesLock(PLOCKDOELKLOONOLDDB, false);
				DhDbFiler.CopyFile(OudDbPath, TempNieuwDbPath, "kloon-DB part");
				DhDbFiler.MoveFile(TempNieuwDbPath, NieuwDbPath, "kloon-DB");
				// Clearing the path tells the finally block that the move succeeded and there is
				// no part file to delete.
				TempNieuwDbPath = null;
			}catch(Exception E) {
				throw new DhDbException("DTDBMAN_KDBFNKD_COPYFAAL", DhDbLogSeverity.E, KluisObjectNrTag + " Kopieren DB naar kloon-directory faalt: [" + KloonDir + "]", E);
			}finally{
				ProcesUnlock();
				if (TempNieuwDbPath != null) {
					try {
						DhDbFiler.DeleteFile(TempNieuwDbPath, "kloon-DB part", "DTDBMAN_KDBFNKD_DLKLODBP1");
					} catch (Exception E) {
						// The exception is built but not thrown, so a failing cleanup does not
						// replace the exception already on its way out.
						new DhDbException("DTDBMAN_KDBFNKD_DLKLODBP2", DhDbLogSeverity.E, KluisObjectNrTag + " Kan kloon-part-DB niet deleten in exceptie-afhandeling: [" + TempNieuwDbPath + "]", E);
					}
				}
			}
		}

		/// <summary>
		/// Gives KluisDatabase a new, unopened SSCE connection to this manager's file, using the
		/// large-size setting.
		/// </summary>
		internal void ZetSsceDbConnection() {
			SqlCeConnection SsceConn = new SqlCeConnection(DhDbDatabaseManager.MaakSqlServerCeDbConnectionString((mDbPad + DbExtensie), true, false, false));
			KluisDatabase.DbConnection = SsceConn;
		}

		/// <summary>
		/// Switches this manager to the clone's file. Paths and connection are taken over, and the
		/// clone loses its connection reference so it can't close it. The old connection is
		/// disposed after its transaction state is cleaned up.
		/// </summary>
		internal void NeemGegevensVanKloonDbOver(DhDbDatabaseManager KloonDatabaseManager) {
			mRauwDbPad = KloonDatabaseManager.mRauwDbPad;
			mCompleetDbPad = KloonDatabaseManager.mCompleetDbPad;
			mDbPad = KloonDatabaseManager.mDbPad;

			DbConnection ssceConn = KluisDatabase.DbConnection;
			KluisDatabase.DbConnection = KloonDatabaseManager.KluisDatabase.DbConnection;
			KloonDatabaseManager.KluisDatabase.DbConnection = null;
			KluisDatabase.RuimOudeTransactieOp();
			ssceConn.Dispose();

		}

		/// <summary>
		/// The name matches GeefTmpDbFileNaamPattern: directory T gives
		/// T\Opslag&lt;postfix&gt;(&lt;timestamp&gt;)(&lt;db id&gt;)&lt;extension&gt;.
		/// </summary>
		internal string GeefTmpDbFysiekPad(string TmpDirPad) {
			string TimeStamp = DhDbTools.GeefTimeStampYMDHM();
			string DestDbFile = GeefDbPadBijDir(TmpDirPad) + "(" + TimeStamp + ")(" + DbIdStr + ")" + DbExtensie;
			return DestDbFile;
		}

		/// <summary>
		/// Each call uses a new Guid, so two test paths made in the same minute still differ.
		/// </summary>
		internal static string GeefTestDbFysiekPad(string TestDirPad) {
			string TimeStamp = DhDbTools.GeefTimeStampYMDHM();
			Guid DbIdInTestPad = Guid.NewGuid();
			string DbFileName = TESTDBSTAM + "(" + TimeStamp + ")(" + DbIdInTestPad.ToString() + ").sdf";
			string DestDbFile = DhDbFiler.PathCombine(TestDirPad, DbFileName);

			return DestDbFile;
		}

		/// <summary>
		/// The wildcards stand for the timestamp and id parts written by GeefTmpDbFysiekPad; the
		/// trailing * also matches names with extra text after the extension.
		/// </summary>
		internal static string GeefTmpDbFileNaamPattern(string DbExtensie) {
			return GeefDbFileNaamExclExtensie() + "(*)(*)" + DbExtensie + "*";
		}

		/// <summary>
		/// Pattern for the work files of read-only SSCE databases, which OpenDb removes once they
		/// are older than one hour.
		/// </summary>
		internal static string GeefReadOnlyDbWerkFileNaamPattern() {
			return "sql*.tmp";
		}

		internal static string GeefTestDbFileNaamPattern() {
			return "HdhTestDb(*)(*).sdf";
		}

		/// <summary>
		/// While switched to a temporary database, returns that file's path. Otherwise returns
		/// mDbPad plus the extension, or null when there is no file path: server and bin-file
		/// databases, or after the helper database was deleted.
		/// </summary>
		internal string GeefDbFysiekPad() {
			string Ret;
			if (ActieveTempDbFysiekPad != null) {
				DhDbLog.LogAssert(KluisDatabase.IsConnectieNaarTijdelijkDb, "DTDBMAN_GFDBFSKPD_NOTCNTMPDB");
				Ret = ActieveTempDbFysiekPad;
			} else {
				if (mDbPad == null) {
					Ret = null;
				} else {
					Ret = mDbPad + DbExtensie;
				}
			}
			return Ret;
		}

		internal static string GeefDbFysiekPad(string CompleetDbPad, string DbExtensie) {
			return GeefDbPadBijDir(CompleetDbPad) + DbExtensie;
		}

		/// <summary>
		/// Combines the directory and the stem without adding an extension; callers append
		/// DbExtensie or a postfix.
		/// </summary>
		private static string GeefDbPadBijDir(string CompleetDbPad) {
			string DbFileNaam = GeefDbFileNaamExclExtensie();
			string DbPad = DhDbFiler.PathCombine(CompleetDbPad, DbFileNaam);
			return DbPad;
		}

		private static string GeefDbFileNaamExclExtensie() {
			string DbFileNaam;
			if (GEBRUIKTESTTAGVOORDB) {
				DbFileNaam = DBSTAM + DhDbDataManager.TestTag;
			} else {
				string DbPostfix = DhDbGlobals.GetConfigParameter("DBPOSTFIX", false, false);
				DbFileNaam = DBSTAM + DbPostfix;
			}
			return DbFileNaam;
		}

		/// <summary>
		/// True when the stem plus the given extension exists as a file in the directory.
		/// </summary>
		internal static bool BestaatDbInDir(string CompleetDbPad, string DbExtensie) {
			return DhDbFiler.FileBestaat(GeefDbPadBijDir(CompleetDbPad) + DbExtensie);
		}

		/// <summary>
		/// Runs a command against the vault database, with Standby before it and RuimOp after it;
		/// RuimOp is reached only when BewerkDatabase returns normally.
		/// </summary>
		internal void VoerOpdrachtUit(AldeRenOpdracht Opdracht, IDhDbMemDbpManager IMemDbpManager) {
			DhDbLog.LogAssert(KluisDatabase != null, "DTDBMAN_VOPDUIT_NKLUDB");
			KluisDatabase.Standby();
			Opdracht.BewerkDatabase(KluisDatabase, IMemDbpManager);
			KluisDatabase.RuimOp();
		}

		/// <summary>
		/// Climbs two levels from the database directory; only if the second-level folder is named
		/// data, in any case, does its parent become the top directory. Example:
		/// C:\App\Data\Klant\Db gives C:\App\Data\Klant, then C:\App\Data, whose name is Data, so
		/// mTopDirPad becomes C:\App. A shallower path or another folder name leaves it null.
		/// </summary>
		private void ZetTopDirPad() {
			DhDbLog.LogAssert(!string.IsNullOrEmpty(mCompleetDbPad), "DTDBMAN_ZTPDRPD_NOPAD");

			mTopDirPad = null;

			string PadDbDir = mCompleetDbPad;
			PadDbDir = Path.GetDirectoryName(PadDbDir); // NIVEAU 1

			if (string.IsNullOrEmpty(PadDbDir)) {
				return;
			}

			PadDbDir = Path.GetDirectoryName(PadDbDir); // NIVEAU 2

			if (string.IsNullOrEmpty(PadDbDir)) {
				return;
			}

			if (Path.GetFileName(PadDbDir).ToLower() == "data") {
				PadDbDir = Path.GetDirectoryName(PadDbDir); // NIVEAU 3
				mTopDirPad = PadDbDir;
			}
		}

		/// <summary>
		/// Builds &lt;top&gt;\&lt;type name&gt;\ from the given top directory or the stored one.
		/// Without a top directory it throws when MoetValideZijn is set and returns null otherwise.
		/// </summary>
		internal string GeefSpecifiekPad(DhConfiguratie.PadType PadType, bool MoetValideZijn, string EigenTopDirPad)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

			string PadTypeNaam = DhConfiguratie.PadTypeNamen[(int)PadType];
			string TheTopDirPad;
			if (EigenTopDirPad != null) {
				TheTopDirPad = EigenTopDirPad;
			} else {
				TheTopDirPad = mTopDirPad;
			}
			if (TheTopDirPad != null) {
				return DhDbFiler.PathCombine(TheTopDirPad, PadTypeNaam) + "\\";
			} else if (MoetValideZijn) {
				throw new DhDbException("DTDBMAN_GFSPECPD_PADNOK", DhDbLogSeverity.E, KluisObjectNrTag + " DB-dirpad heeft fout format [" + mCompleetDbPad + "], kan geen topdir bepalen voor [" + PadTypeNaam + "]");
			} else {
				return null;
			}
		}

		/// <summary>
		/// Does nothing while the database counts as a bin file.
		/// </summary>
		internal void Close(bool CheckLockFile, bool MagCompacten, bool UnlockPLock) {
			if (!IsBinFile) {
				CloseDb(KluisDatabase, CheckLockFile, MagCompacten, UnlockPLock);
			}
		}

		private void VerwijderChangeMark() {
			DhDbFiler.DeleteFile(mDbPad + CHANGEMARKPOSTFIX, "ChangeMark", "DTDBMAN_VRWCHMRK_CHNMRK");
		}

		/// <summary>
		/// Creates the change-mark file for file databases, writing the current time into it,
		/// unless the file already exists. It makes up to 3 attempts; Try passes the limit only
		/// when all of them failed, and that becomes an exception carrying the last error.
		/// </summary>
		internal void ZetChangeMark() {
			if (Database.IsFileDb) {
				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

				string ChangeMarkFile = mDbPad + CHANGEMARKPOSTFIX;
				int Try = 1;
				var exc = (Exception)null;

				for (bool loop = true; loop;)
				{

					if (DhDbFiler.FileBestaat(ChangeMarkFile)) {
						loop = false;
						DhDbLog.LogTrace("DTDBMAN_ZCHMARK_ALMARK", DhDbLogSeverity.I, KluisObjectNrTag + " Changemark bestaat al,db=" + mDbPad);
					} else {
						DateTime ThisMoment = DateTime.Now;
						string TimeSt = ThisMoment.ToString("G");
						FileStream PLockFS = null;
						StreamWriter PLockSW = null;
						try {
							PLockFS = new FileStream(ChangeMarkFile, FileMode.Create, FileAccess.Write, FileShare.Read);
							PLockSW = new StreamWriter(PLockFS, Encoding.Default);
							PLockSW.WriteLine(TimeSt);
							PLockSW.Flush();
							DhDbLog.LogTrace("DTDBMAN_ZCHMARK_MARK", DhDbLogSeverity.T, KluisObjectNrTag + " Changemark gezet,poging=" + Try + ",db=" + mDbPad);
							loop = false;
						} catch (Exception E) {
							exc = E;
							DhDbLog.LogTrace("DTDBMAN_ZCHMARK_MISMARK", DhDbLogSeverity.X, KluisObjectNrTag + " Changemark (nog) niet gezet,poging=" + Try);
						} finally {
							if (PLockSW != null) {
								PLockSW.Close();
							}
							if (PLockFS != null) {
								PLockFS.Close();
							}
						}
					}
					// Only a failed create reaches here with loop still true.
					if (loop)
					{
						Try++;
						if (Try > CHANGEMARKMAXTRY) {
							loop = false;
						} else {
							Thread.Sleep(CHANGEMARKSLAAPTIJD);
						}
					}
				}
				if (Try > CHANGEMARKMAXTRY) {
					throw new DhDbException("DTDBMAN_ZCHMARK_NTRY", DhDbLogSeverity.E3, KluisObjectNrTag + " Kan changemark voor database niet zetten,db=" + mDbPad, exc);
				}
			}
		}

		internal string DbPad {
			get {
				return mDbPad;
			}
		}

		internal string DbDirPad {
			get {
				return mCompleetDbPad;
			}
		}

		/// <summary>
		/// Takes the cross-process lock by creating the lock file and holding it open, retrying
		/// while another holder has it. Already holding it throws unless MagLockAlHebben is set. On
		/// success the callback is told, and a line with time, signature, application type and
		/// purpose is written; a write failure is not fatal.
		/// </summary>
		internal void ProcesLock(string Doel, bool MagLockAlHebben) {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			string PLockPath = mDbPad + PROCLOCKPOSTFIX;
			if (ProcesLockIsAan) {
				if (MagLockAlHebben) {
					return;
				}
				throw new DhDbException("DTDBMAN_PLOCK_LOCKACTF", DhDbLogSeverity.Z, KluisObjectNrTag + " PLock was al actief: " + Doel + ": " + PLockPath);
			}
			bool PLockFileOpen = false;
			int Try = 0;
			var exc = (Exception)null;
			while (true) {
				Try++;
				try {
					PLockFS = new FileStream(PLockPath, FileMode.Create, FileAccess.Write, FileShare.Read);
					PLockFileOpen = true;
				} catch (Exception E) {
					exc = E;
					DhDbLog.LogTrace("DTDBMAN_PLOCK_MIS", DhDbLogSeverity.X, KluisObjectNrTag + " PLock (nog) niet beschikbaar, poging " + Try);
				}
				// Stops on success or after the last attempt, so there is no sleep after the final
				// try.
				if (PLockFileOpen || Try >= PLOCKMAXTRY) {
					break;
				}
				Thread.Sleep(PLOCKSLAAPTIJD);
			}
			if (PLockFileOpen) {
				ProcesLockIsAan = true;
				DhDbLog.LogTrace("DTDBMAN_PLOCK_LOCK", DhDbLogSeverity.X, KluisObjectNrTag + " PLock verkregen, poging " + Try + ": " + Doel + ": " + PLockPath + ",DB=" + DbIdStr);
				if (DatabaseLockStatusCallback != null) {
					DatabaseLockStatusCallback(DbId, true);
				}

				DateTime ThisMoment = DateTime.Now;
				string TimeSt = ThisMoment.ToString("G") + ";" + DhDbGlobals.GeefSignatuur() + ";" +
				                DhDbDataManager.mApplicType + ";" + Doel;
				try {
					PLockSW = new StreamWriter(PLockFS, Encoding.Default);
					PLockSW.WriteLine(TimeSt);
					PLockSW.Flush();
				} catch (Exception E) {
					// Built without being thrown, so the lock stays held even when the note can't
					// be written.
					new DhDbException("DTDBMAN_PLOCK_NOWRI", DhDbLogSeverity.E3, KluisObjectNrTag + " Kan niet schijven in plock-file: " + PLockPath, E);
				}
			} else {
				ProcesUnlock();
				throw new DhDbException("DTDBMAN_PLOCK_NOLOCK", DhDbLogSeverity.Z, KluisObjectNrTag + " PLock niet gekregen: " + Doel + ": " + PLockPath, exc);
			}
		}

		/// <summary>
		/// Releases the lock. For SSCE an open connection is closed first; then the writer and the
		/// stream are closed, and each failure is only recorded, not thrown. When the lock is
		/// already off it returns at once, so repeated calls do nothing.
		/// </summary>
		internal void ProcesUnlock() {
			if (!ProcesLockIsAan) {
				return;
			}
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			// Eerst de Connectie closen
			if (DbConnectieIsOpen && Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE) {
				DbConnectieIsOpen = false;
				KluisDatabase.DbConnection.Close();
			}
			bool HaddenWeWat = false;
			if (PLockSW != null) {
				try {
					PLockSW.Close();
				} catch (Exception E) {
					new DhDbException("DTDBMAN_PUNLK_CLOSW", DhDbLogSeverity.E3, KluisObjectNrTag + " Kan PLock streamwriter niet closen", E);
				}
				PLockSW = null;
				HaddenWeWat = true;
			}
			if (PLockFS != null) {
				try {
					PLockFS.Close();
				} catch (Exception E) {
					new DhDbException("DTDBMAN_PUNLK_CLOFS", DhDbLogSeverity.E3, KluisObjectNrTag + " Kan PLock filestream niet closen", E);
				}
				PLockFS = null;
				HaddenWeWat = true;
			}
			if (HaddenWeWat) {
				DhDbLog.LogTrace("DTDBMAN_PUNLK_UNLKHIT", DhDbLogSeverity.X, KluisObjectNrTag + " PLock vrijgegeven, DB=" + DbIdStr);
			} else {
				DhDbLog.LogTrace("DTDBMAN_PUNLK_UNLKVRY", DhDbLogSeverity.X, KluisObjectNrTag + " PLock die al vrij was wederom vrijgegeven, DB=" + DbIdStr);
			}
			ProcesLockIsAan = false;
			if (DatabaseLockStatusCallback != null) {
				DatabaseLockStatusCallback(DbId, false);
			}
		}

		/// <summary>
		/// Looks for _TEMP, _SWAP and _PART files next to the database, logs each one found, and
		/// throws once at the end. The message names the first file found, plus the count when
		/// there is more than one.
		/// </summary>
		private void CheckSpecialFiles(string Actie)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			string TmpPath = mDbPad + DBTEMPPOSTFIX + DbExtensie;
			string SwapPath = mDbPad + DBSWAPPOSTFIX + DbExtensie;
			string PartPath = mDbPad + DBPARTPOSTFIX + DbExtensie;
			string FoutSpecInfo = null;
			int NrSpecialFilesFound = 0;
			if (DhDbFiler.FileBestaat(TmpPath)) {
				DhDbLog.LogError("DTDBMAN_SPFIL_TMPDB", DhDbLogSeverity.F, KluisObjectNrTag + " Mag DB niet " + Actie + " want Temp-Database bestaat nog: " + TmpPath);
				NrSpecialFilesFound++;
				if (FoutSpecInfo == null) {
					FoutSpecInfo = TmpPath;
				}
			}
			if (DhDbFiler.FileBestaat(SwapPath)) {
				DhDbLog.LogError("DTDBMAN_SPFIL_SWPDB", DhDbLogSeverity.F, KluisObjectNrTag + " Mag DB niet " + Actie + " want Swap-Database bestaat nog: " + SwapPath);
				NrSpecialFilesFound++;
				if (FoutSpecInfo == null) {
					FoutSpecInfo = SwapPath;
				}
			}
			if (DhDbFiler.FileBestaat(PartPath)) {
				DhDbLog.LogError("DTDBMAN_SPFIL_PRTDB", DhDbLogSeverity.F, KluisObjectNrTag + " Mag DB niet " + Actie + " want Part-database bestaat nog: " + PartPath);
				NrSpecialFilesFound++;
				if (FoutSpecInfo == null) {
					FoutSpecInfo = PartPath;
				}
			}
			if (NrSpecialFilesFound > 0) {
				if (NrSpecialFilesFound == 1) {
					throw new DhDbException("DTDBMAN_SPFIL_TOTAL1", DhDbLogSeverity.F, KluisObjectNrTag + " Special file mag niet bestaan voor " + Actie + ": [" + FoutSpecInfo + "]");
				}
				throw new DhDbException("DTDBMAN_SPFIL_TOTAL2", DhDbLogSeverity.F, KluisObjectNrTag + " Special files (#" + NrSpecialFilesFound + ") mogen niet bestaan voor " + Actie + ", o.m.: [" + FoutSpecInfo + "]");
			}
		}

		/// <summary>
		/// Builds the SSCE connection string. GroteDb sets the builder's MaxDatabaseSize to 4091
		/// megabytes. Read-only files open in Read Only mode, which needs a TempFilePath for the
		/// engine's work file; a global switch picks either the temp directory or the database's
		/// own directory.
		/// </summary>
		internal static string MaakSqlServerCeDbConnectionString(string DbFysiekPad, bool GroteDb, bool NieuweDb, bool FileIsReadOnly)
		{
			SqlCeConnectionStringBuilder SsCeCsb = new SqlCeConnectionStringBuilder();
			SsCeCsb.DataSource = DbFysiekPad;
			if (GroteDb) {
				SsCeCsb.MaxDatabaseSize = 4091;
			}
			if (FileIsReadOnly) {
				string TmpDir;
				if (DhDbGlobals.SSCE_WERKFILE_VAN_READONLY_DB_IN_TEMPDIR) {
					TmpDir = DhDbFiler.GeefTijdelijkBeltedorDirPad("werk-file van ReadOnly-DB");
				} else {
					TmpDir = Path.GetDirectoryName(DbFysiekPad);
					DhDbLog.LogAssert(! string.IsNullOrEmpty(TmpDir), "DTDBMAN_MSSCEDBCONS_NOWORKDIR");
				}
				SsCeCsb.FileMode = "Read Only";
				SsCeCsb.TempFilePath = TmpDir;
                DhDbLog.LogTrace("DTDBMAN_MSSCEDBCONS_WORKDIR", DhDbLogSeverity.H, "Werk-file van DB staat in dir [" + TmpDir + "]");
			}
			return SsCeCsb.ConnectionString;
		}

		/// <summary>
		/// Opens the connection that matches the database kind. SSCE and Access record file size
		/// and time for the log; SQL Server uses its stored connection string and opens through the
		/// status-tracking method. Any failure closes everything, including the lock, and throws.
		/// For Access only, the loop repeats, closing and waiting 500 ms each time, until the .ldb
		/// file exists, for at most 30 tries.
		/// </summary>
		private void OpenDb(DhDbKluisDatabase KluisDatabase, bool FileIsReadOnly)
		{
			DhDbLog.LogAssert(Database != null, "DTDBMAN_OPENDB_NODB");
			DhDbLog.LogAssert(! IsBinFile, "DTDBMAN_OPENDB_BINFL");
			DhDbLog.LogAssert(KluisDatabase != null, "DTDBMAN_OPENDB_NOKLUDB");
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

			int Try = 0;
			string DbProvider = "";
			long DbSize = -1;
			string DbTimeStmp = "-";
			string DbFullPathStubExt = null;

			if (Database.IsFileDb) {
				DbFullPathStubExt = mDbPad + DbExtensie;
			}

			string ConnectString = "";

			bool IsMdb;
			string DbLockFilePath;

			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoortVanDatabase = Database.DbSoort;
			switch (DbSoortVanDatabase) {
			case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE:
				DhDbLog.LogTrace("DTDBMAN_OPENDB_DBSQLSERCPT", DhDbLogSeverity.H, KluisObjectNrTag + " Open database in SqlServerCe-Modus");
				// On the first read-only open in this process, work files older than one hour are
				// removed from the directory that will hold the new ones.
				if (FileIsReadOnly && ! OudeWerkFilesReadOnlyDatabasesZijnOpgeruimd) {
					string TmpDir;
					if (DhDbGlobals.SSCE_WERKFILE_VAN_READONLY_DB_IN_TEMPDIR) {
						TmpDir = DhDbFiler.GeefTijdelijkBeltedorDirPad("oude werk-files van ReadOnly-DBs");
					} else {
						TmpDir = Path.GetDirectoryName(mDbPad);
						DhDbLog.LogAssert(! string.IsNullOrEmpty(TmpDir), "DTDBMAN_OPENDB_NOWORKDIR");
					}
					string WorkFileNamePattern = GeefReadOnlyDbWerkFileNaamPattern();
					DhDbFiler.GooiOudeFilesWeg(TmpDir, WorkFileNamePattern, MAX_LEEFTIJD_WERKFILE_READONLY_DATABASES);
					OudeWerkFilesReadOnlyDatabasesZijnOpgeruimd = true;
				}
				ConnectString = MaakSqlServerCeDbConnectionString(DbFullPathStubExt, true, false,
				                                                        FileIsReadOnly);
				DbProvider = SSCE_DB_PROVIDER;
				DbSize = DhDbFiler.GetFileSize(DbFullPathStubExt);
				DbTimeStmp = DhDbFiler.GetFileTimestamp(DbFullPathStubExt);
				break;
			case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer:
				DhDbLog.LogTrace("DTDBMAN_OPENDB_DBSQLSER", DhDbLogSeverity.H, KluisObjectNrTag + " Open database in SqlServer-Modus");
				DbProvider = "System.Data.SqlClient";
				ConnectString = SqlServerConnectionString;
				break;
			case DhDbKluis2Manager.eDhDbDatabaseSoort.Access:
				DhDbLog.LogTrace("DTDBMAN_OPENDB_DBACCESS", DhDbLogSeverity.I, KluisObjectNrTag + " Open database in Access-Modus");

				DhDbLog.LogAssert(false, "DTDBMAN_OPENDB_NODBACCESS");
				DbProvider = "System.Data.OleDb";
				OleDbConnectionStringBuilder Ole_Csb = new OleDbConnectionStringBuilder();
				if (IntPtr.Size == 4) {
					Ole_Csb.Provider = OLEDBPROVIDER;// 32-bit
				} else {
					Ole_Csb.Provider = OLEDBPROVIDER_64BIT;// 64-bit
				}

				Ole_Csb.DataSource = DbFullPathStubExt;

				ConnectString = Ole_Csb.ConnectionString;

				DbSize = DhDbFiler.GetFileSize(DbFullPathStubExt);
				DbTimeStmp = DhDbFiler.GetFileTimestamp(DbFullPathStubExt);
				break;
			case DhDbKluis2Manager.eDhDbDatabaseSoort.SQLite:
				DhDbLog.LogTrace("DTDBMAN_OPENDB_DBSQLITE", DhDbLogSeverity.I, KluisObjectNrTag + " Open database in SQLite-Modus");
				DhDbLog.LogAssert(false, "DTDBMAN_OPENDB_NODBSQLITE");
				break;
			default:
				DhDbLog.LogAssert(false, "DTDBMAN_OPENDB_DBSOORT");
				break;
			}

			// The factory is stored on the vault database; for SSCE the connection below is built
			// directly rather than through it.
			KluisDatabase.ProviderFactory = DbProviderFactories.GetFactory(DbProvider);

			IsMdb = Database.IsAccessDb;

			if (IsMdb) {
				DbLockFilePath = mDbPad + DBLOCKEXTENSIE;
			} else {
				DbLockFilePath = null;
			}

			for (; ; ) {
				Try++;
				try {
					if (Database.IsSsceDb) {
						SqlCeConnection SsceConn = new SqlCeConnection(ConnectString);
						KluisDatabase.DbConnection = SsceConn;
					} else {
						KluisDatabase.DbConnection = KluisDatabase.ProviderFactory.CreateConnection();
						KluisDatabase.DbConnection.ConnectionString = ConnectString;
					}

					if (Database.IsSsDb) {
						// SQL Server opens with status DatabaseOpenen and no transaction or lock,
						// so the status stays at DatabaseOpenen until a close is called with that
						// same value.
						OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(null, Guid.Empty, eDhDbSsConnectionStatus.DatabaseOpenen, eDhDbTransactieContext.Geen, eDhDbSsDbLockMode.GeenLock, true);
					} else {
						KluisDatabase.DbConnection.Open();
						DbConnectieIsOpen = true;
					}
					DhDbLog.LogTrace("DTDBMAN_OPENDB_OPEN", DhDbLogSeverity.H,
					                 KluisObjectNrTag + " Database geopend: " + Database.LocatieInfo + " size=" + DbSize + " time=" + DbTimeStmp + " #try=" + Try + " id=" + DbIdStr);
				} catch (Exception E) {
					string mess = KluisObjectNrTag + " Kan database niet openen: " + Database.LocatieInfo + " size=" + DbSize + " time=" + DbTimeStmp + " #try=" + Try;
					DhDbLog.LogTrace("DTDBMAN_OPENDB_NOPEN1", DhDbLogSeverity.H, "Exception: " + mess + ": [" + E.Message + "], ik ga nu eerst DB weer sluiten");
					CloseDb(KluisDatabase, false, false, true);
					throw new DhDbException("DTDBMAN_OPENDB_NOPEN2", DhDbLogSeverity.E3, mess, E);
				}
				// Non-Access databases need no lock-file confirmation, so one successful open ends
				// the loop.
				if (! IsMdb) {
					break;
				}
				if (DhDbFiler.FileBestaat(DbLockFilePath)) {
					DhDbLog.LogTrace("DTDBMAN_OPENDB_LOCK", DhDbLogSeverity.X, KluisObjectNrTag + " Database heeft nu lockfile, poging: " + Try);
					return;
				}
				DhDbLog.LogTrace("DTDBMAN_OPENDB_MISLOCK", DhDbLogSeverity.X, KluisObjectNrTag + " Database heeft (nog) geen lockfile, poging: " + Try);
				if (Try >= DBLOCKMAXTRY) {
					CloseDb(KluisDatabase, false, false, true);
					throw new DhDbException("DTDBMAN_OPENDB_NOLOCK", DhDbLogSeverity.E3, KluisObjectNrTag + " Database maakt geen lockfile: " + DbLockFilePath);
				}

				CloseDb(KluisDatabase, false, false, true);
				Thread.Sleep(DBLOCKSLAAPTIJD);
			}
		}

		/// <summary>
		/// Points KluisDatabase at a temporary SSCE file. Reusable commands are disposed before the
		/// swap, and the real connection must be closed; it is kept in SsceConnOmTeBewaren. A
		/// second switch without SwitchNaarEchteDb in between is asserted against.
		/// </summary>
		internal void SwitchNaarTijdelijkeDb(string TmpDbFysiekPad)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DhDbLog.LogTrace("DTDBMAN_SWNTMPDB_SWITCH", DhDbLogSeverity.H, KluisObjectNrTag + " Switch naar tijdelijke DB: [" + TmpDbFysiekPad + "]");
			DhDbLog.LogAssert(SsceConnOmTeBewaren == null, "DTDBMAN_SWNTMPDB_CONNSET");
			DhDbLog.LogAssert(!KluisDatabase.IsConnectieNaarTijdelijkDb, "DTDBMAN_SWNTMPDB_ISALTMP");
			DhDbLog.LogAssert(ActieveTempDbFysiekPad == null, "DTDBMAN_SWNTMPDB_ISALTMPPD");
			KluisDatabase.DisposeAlleReusableDbCommands();
			SsceConnOmTeBewaren = (SqlCeConnection)KluisDatabase.DbConnection;
			DhDbLog.LogAssert(SsceConnOmTeBewaren.State == ConnectionState.Closed, "DTDBMAN_SWNTMPDB_CONNOPN");
			SqlCeConnection TmpCeConn = null;
			try {
				TmpCeConn = new SqlCeConnection(MaakSqlServerCeDbConnectionString(TmpDbFysiekPad, true, false, false));
				KluisDatabase.DbConnection = TmpCeConn;
				KluisDatabase.IsConnectieNaarTijdelijkDb = true;
				ActieveTempDbFysiekPad = TmpDbFysiekPad;
			} catch (Exception E) {
				if (TmpCeConn != null) {
					TmpCeConn.Dispose();
				}
				throw new DhDbException("DTDBMAN_SWNTMPDB_FAAL", DhDbLogSeverity.E, KluisObjectNrTag + " Kan niet switchen naar tijdelijke database", E);
			}
		}

		/// <summary>
		/// Reverses SwitchNaarTijdelijkeDb: both connections must be closed, the temporary one is
		/// disposed, and the kept real one is restored.
		/// </summary>
		internal void SwitchNaarEchteDb() {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DhDbLog.LogTrace("DTDBMAN_SWNEGTDB_SWITCH", DhDbLogSeverity.H, KluisObjectNrTag + " Switch terug naar echte DB in [" + mCompleetDbPad + "]");
			DhDbLog.LogAssert(SsceConnOmTeBewaren != null, "DTDBMAN_SWNEGTDB_CONNSET1");
			DhDbLog.LogAssert(KluisDatabase.IsConnectieNaarTijdelijkDb, "DTDBMAN_SWNEGTDB_ISNTTMP");
			DhDbLog.LogAssert(ActieveTempDbFysiekPad != null, "DTDBMAN_SWNEGTDB_ISNTTMPPD");
			DhDbLog.LogAssert(SsceConnOmTeBewaren.State == ConnectionState.Closed, "DTDBMAN_SWNEGTDB_CONNOPN1");
			KluisDatabase.DisposeAlleReusableDbCommands();
			SqlCeConnection TmpCeConn = (SqlCeConnection)KluisDatabase.DbConnection;
			DhDbLog.LogAssert(TmpCeConn != null, "DTDBMAN_SWNEGTDB_CONNSET2");
			DhDbLog.LogAssert(TmpCeConn.State == ConnectionState.Closed, "DTDBMAN_SWNEGTDB_CONNOPN2");
			TmpCeConn.Dispose();
			KluisDatabase.DbConnection = SsceConnOmTeBewaren;
			KluisDatabase.IsConnectieNaarTijdelijkDb = false;
			ActieveTempDbFysiekPad = null;
			SsceConnOmTeBewaren = null;
		}

		/// <summary>
		/// Order: clean up the transaction, dispose cached commands, then close, dispose and null
		/// the connection. Next it logs whether the database changed, optionally checks the Access
		/// lock file and considers compaction, and releases the process lock last. With no
		/// connection it only releases the lock, and only when asked.
		/// </summary>
		private void CloseDb(DhDbKluisDatabase KluisDatabase, bool CheckLockFile, bool MagCompacten, bool UnlockPLock)
		{
			DhDbLog.LogAssert(Database != null, "DTDBMAN_CLODB_NODB");
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DhDbLog.LogTrace("DTDBMAN_CLODB_GACLOS", DhDbLogSeverity.H, KluisObjectNrTag + " Ga database [" + Database.LocatieInfo + "] sluiten");
			DhDbLog.LogAssert(!IsBinFile, "DTDBMAN_CLODB_MAGBINFL");
			DhDbLog.LogAssert(KluisDatabase != null, "DTDBMAN_CLODB_NOKLUDB");

			KluisDatabase.RuimOudeTransactieOp();
			KluisDatabase.DisposeAlleReusableDbCommands();

			if (KluisDatabase.DbConnection == null) {
				if (UnlockPLock) {
					ProcesUnlock();
				}
				return;
			}

			if (DbConnectieIsOpen) {
				try {
					DbConnectieIsOpen = false;
					KluisDatabase.DbConnection.Close();
				} catch (Exception E) {
					new DhDbException("DTDBMAN_CLODB_NOCLO", DhDbLogSeverity.E3, KluisObjectNrTag + " Fout bij closen database: " + Database.LocatieInfo, E);
				}
			}
			KluisDatabase.DbConnection.Dispose();
			KluisDatabase.DbConnection = null;
			// Empty when changed and on otherwise, so the log reads gewijzigd or ongewijzigd.
			string ChangedStr = KluisDatabase.DbIsGewijzigd ? string.Empty : "on";
			string SizeStr = null;
			if (Database.IsSsceDb) {
				long DbSize = DhDbFiler.GetFileSize(mDbPad + DbExtensie);
				SizeStr = string.Format(": size={0}", DbSize);
			}
			DhDbLog.LogTrace("DTDBMAN_CLODB_CLOS", DhDbLogSeverity.T, KluisObjectNrTag + " Database " + ChangedStr + "gewijzigd geclosed" + SizeStr);
			if (CheckLockFile && Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access) {
				string HeetLockInTeWezenFileEmHer = mDbPad + DBLOCKEXTENSIE;
				if (DhDbFiler.FileBestaat(HeetLockInTeWezenFileEmHer)) {
					if (WARNINGVOORDBLOCKFILE) {
						DhDbLog.LogWarning("DTDBMAN_CLODB_WCLLOCK", DhDbLogSeverity.W3, KluisObjectNrTag + " Database heeft na sluiten toch een lockfile: " + HeetLockInTeWezenFileEmHer);
					} else {
						DhDbLog.LogTrace("DTDBMAN_CLODB_TCLLOCK", DhDbLogSeverity.T, KluisObjectNrTag + " Database heeft na sluiten toch een lockfile: " + HeetLockInTeWezenFileEmHer);
					}
				}
			}
			if (MagCompacten) {
				OverweegCompactenDb();
			}
			if (UnlockPLock) {
				ProcesUnlock();
			}
		}

		/// <summary>
		/// Creates and opens a new empty helper SSCE database. A manager that started as a bin file
		/// first gets a file path, is switched to SSCE and takes the process lock itself; any other
		/// manager must already hold the lock. GebruikHulpNaam appends _TOFILL to mDbPad, so later
		/// file, change-mark and lock paths use that name too.
		/// </summary>
		internal void OpenNieuweLegeTeVullenHulpDB(eDhDbDbTagTail DbTagTail, bool GebruikHulpNaam) {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			if (IsBinFile) {
				mDbPad = GeefDbPadBijDir(mCompleetDbPad);
				Database.WijzigDbSoort(DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE);
			}
			if (GebruikHulpNaam) {
				mDbPad = mDbPad + DBTOFILLPOSTFIX;
			}
			string DbFileFysiekPad = mDbPad + DbExtensie;
			try {
				if (mIsAlsBinFileBegonnen) {
					ProcesLock(PLOCKDOELOPENDB, false);
				} else if (!ProcesLockIsAan) {
					throw new DhDbException("DTDBMAN_OPNLTVHDB_PROCLOCK", DhDbLogSeverity.W,
					                        KluisObjectNrTag + " ProcesLock staat niet aan: " + DbFileFysiekPad);
				}
				bool new_db;
				// Dwang makes creation fail if a file with this name already exists.
				MaakZonodigDbAan(DbFileFysiekPad, null, true, DbTagTail, out new_db);
				OpenDb(KluisDatabase, false);
			} catch (Exception E) {
				CloseDb(KluisDatabase, false, false, true);
				throw new DhDbException("DTDBMAN_OPNLTVHDB_OPENERR", DhDbLogSeverity.W,
				                        KluisObjectNrTag + " Iets mis gegaan bij openen hulp-database: " + DbFileFysiekPad, E);
			}
		}

		/// <summary>
		/// Deletes the helper database file and its change mark while the process lock is held,
		/// then clears mDbPad. The lock-file path is worked out first because it depends on mDbPad.
		/// Deleting the lock file is best effort and its errors are ignored.
		/// </summary>
		internal void VerwijderNieuweLegeTeVullenHulpDB() {
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			string PLockPath = mDbPad + PROCLOCKPOSTFIX;
			string DbFileFysiekPad = mDbPad + DbExtensie;

			try {
				if (!ProcesLockIsAan)
				{
					throw new DhDbException("DTDBMAN_VNLTVDB_PROCLOCK", DhDbLogSeverity.W, KluisObjectNrTag + " ProcesLock staat niet aan: " + DbFileFysiekPad);
				}
				DhDbFiler.DeleteFile(DbFileFysiekPad, "Nieuwe lege hulp-DB", "DTDBMAN_VNLTVDB_NWLGHLPDB");
				VerwijderChangeMark();
				mDbPad = null;
			} catch (Exception E) {
				throw new DhDbException("DTDBMAN_VNLTVDB_EXCEP", DhDbLogSeverity.W, KluisObjectNrTag + " Iets mis gegaan bij verwijderen hulp-database: " + DbFileFysiekPad, E);
			}
			try {
				File.Delete(PLockPath);
			} catch {
			}

		}

		/// <summary>
		/// Reopens a temporarily closed SSCE connection, first taking the process lock when MetLock
		/// is set and the lock isn't held. Bin files and SQL Server databases throw; other kinds do
		/// nothing.
		/// </summary>
		internal void OpenDbConnectieVoorSsceDb(bool MetLock)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			if (IsBinFile) {
				throw new DhDbException("DTDBMAN_OPNDBCONCE_BINFL", DhDbLogSeverity.E, KluisObjectNrTag + " Kan voor BinFile niet ssce-DB-connectie openen");
			}

			if (Database.IsSsDb) {
				throw new DhDbException("DTDBMAN_OPNDBCONCE_SSDB", DhDbLogSeverity.E, KluisObjectNrTag + " Kan voor een SqlServer-DB niet ssce-DB-connectie openen");
			}

			if (Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE) {
				if (MetLock && !ProcesLockIsAan) {
					ProcesLock(PLOCKDOELOPENCONN, false);
				}
				if (!DbConnectieIsOpen) {
					DhDbLog.LogTrace("DTDBMAN_OPNDBCONCE_OPNDBCON", DhDbLogSeverity.I, KluisObjectNrTag + " Open tijdelijk gesloten ssce-DB-connectie: " + DbIdStr);
					KluisDatabase.DbConnection.Open();
					DbConnectieIsOpen = true;
				}
			}
		}

		/// <summary>
		/// Closes the SSCE connection without disposing it, so OpenDbConnectieVoorSsceDb can reopen
		/// it. It is refused while a read series runs, and it releases the process lock only when
		/// asked and when the lock is held.
		/// </summary>
		internal void CloseDbConnectieVoorSsceDb(bool UnlockProcesLock)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			if (IsBinFile) {
				throw new DhDbException("DTDBMAN_CLSDBCONCE_BINFL", DhDbLogSeverity.E, KluisObjectNrTag + " Kan voor BinFile niet ssce-DB-connectie closen");
			}

			if (Database.IsSsDb) {
				throw new DhDbException("DTDBMAN_CLSDBCONCE_SSDB", DhDbLogSeverity.E, KluisObjectNrTag + " Kan voor een SqlServer-DB niet ssce-DB-connectie closen");
			}

			if (Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE) {
				if (KluisDatabase.IsLeesSerieBezig()) {
					throw new DhDbException("DTDBMAN_CLSDBCONCE_LSSERI", DhDbLogSeverity.E, KluisObjectNrTag + " Kan ssce-DB-connectie niet closen als een lees-serie bezig is");
				}
				if (DbConnectieIsOpen) {
					DhDbLog.LogTrace("DTDBMAN_CLSDBCONCE_CLSDBCON", DhDbLogSeverity.I, KluisObjectNrTag + " Sluit ssce-DB-connectie (tijdelijk): " + DbIdStr);
					KluisDatabase.DbConnection.Close();
					DbConnectieIsOpen = false;
				}
				if (UnlockProcesLock && ProcesLockIsAan) {
					ProcesUnlock();
				}
			}
		}

		/// <summary>
		/// Strict pair with CloseDbConnectieVoorSqlServerDb: opening twice or closing twice throws,
		/// and a read-only database needs ReadOnlyDbMag.
		/// </summary>
		private void OpenDbConnectieVoorSqlServerDb(bool ReadOnlyDbMag)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

			DhDbLog.LogTrace("DTDBMAN_OPNDBCONSS_TRSTRT", DhDbLogSeverity.H, KluisObjectNrTag + " Open SS-DB-connectie");

			if (Database.MagAlleenLezen && !ReadOnlyDbMag)
			{
				throw new DhDbException("DTKLDB_OPNDBCONSS_DBRO", DhDbLogSeverity.E, KluisObjectNrTag + " Mag voor alleen-lezen-DB niet de SS-DB-connectie openen");
			}
			if (DbConnectieIsOpen) {
				throw new DhDbException("DTKLDB_OPNDBCONSS_CONNALOPEN", DhDbLogSeverity.E, KluisObjectNrTag + " SS-DB-connectie was al open");
			}
			KluisDatabase.DbConnection.Open();
			DbConnectieIsOpen = true;
		}

		private void CloseDbConnectieVoorSqlServerDb(bool ReadOnlyDbMag)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			DhDbLog.LogTrace("DTDBMAN_CLSDBCONSS_TRSTRT", DhDbLogSeverity.H, KluisObjectNrTag + " Sluit SS-DB-connectie");

			if (Database.MagAlleenLezen && !ReadOnlyDbMag)
			{
				throw new DhDbException("DTKLDB_CLSDBCONSS_DBRO", DhDbLogSeverity.E, KluisObjectNrTag + " Mag voor alleen-lezen-DB niet de SS-DB-connectie sluiten");
			}
			if (KluisDatabase.IsLeesSerieBezig()) {
				throw new DhDbException("DTKLDB_CLSDBCONSS_LSSERI", DhDbLogSeverity.E, KluisObjectNrTag + " Kan SS-DB-connectie niet closen als een lees-serie bezig is");
			}
			if (!DbConnectieIsOpen) {
				throw new DhDbException("DTKLDB_CLSDBCONSS_CONNALCLSD", DhDbLogSeverity.E, KluisObjectNrTag + " SS-DB-connectie was al gesloten");
			}
			KluisDatabase.DbConnection.Close();
			DbConnectieIsOpen = false;
		}

		private void GetSsDbAppLock(string LockName, string LockMode, DbCommand Command) {
			GetSsDbAppLock(LockName, LockMode, null, -1, null, Command);
		}

		private void GetSsDbAppLock(string LockName, string LockMode, string LockOwner, int WaitForLockMaxMilliSeconds, string DbPrincipal, DbCommand Command) {

			Command.Parameters.Clear();
			Command.CommandType = CommandType.StoredProcedure;
			Command.CommandText = "sp_GetAppLock";

			Command.Parameters.Add(new SqlParameter("@Resource", SqlDbType.NVarChar, 255) { Value = LockName });
			Command.Parameters.Add(new SqlParameter("@LockMode", SqlDbType.NVarChar, 32) { Value = LockMode });

			if (LockOwner != null) {
				Command.Parameters.Add(new SqlParameter("@LockOwner", SqlDbType.NVarChar, 32) { Value = LockOwner });
			}

			if (WaitForLockMaxMilliSeconds >= 0) {
				Command.Parameters.Add(new SqlParameter("@LockTimeout", SqlDbType.Int) { Value = WaitForLockMaxMilliSeconds });
			}

			if (DbPrincipal != null) {
				Command.Parameters.Add(new SqlParameter("@DBPrincipal", SqlDbType.NVarChar, 128) { Value = DbPrincipal });
			}

			Command.Parameters.Add(new SqlParameter("@Result", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue });

			try {
				Command.ExecuteNonQuery();
				int Returncode = (int)Command.Parameters["@Result"].Value;
				if (Returncode != 0 && Returncode != 1) {
					string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
					throw new DhDbException("DTDBMAN_GETSSDBAPLCK_RETCOD", DhDbLogSeverity.E, string.Format("{0} SqlServer stored procedure 'sp_GetAppLock' faalt met returncode={1}", KluisObjectNrTag, Returncode));
				}
			} catch (Exception E) {
				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
				throw new DhDbException("DTDBMAN_GETSSDBAPLCK_EXCEP", DhDbLogSeverity.E, KluisObjectNrTag + " GetSsDbAppLock faalt", E);
			}
		}
		private void ReleaseSsDbAppLock(string LockName, DbCommand Command) {
			ReleaseSsDbAppLock(LockName, null, null, Command);
		}

		/// <summary>
		/// Calls sp_releaseapplock, where only 0 counts as success. The failure exception is built
		/// but not thrown, so a release problem does not reach the caller.
		/// </summary>
		private void ReleaseSsDbAppLock(string LockName, string LockOwner, string DbPrincipal, DbCommand Command) {

			Command.Parameters.Clear();
			Command.CommandType = CommandType.StoredProcedure;
			Command.CommandText = "sp_ReleaseAppLock";

			Command.Parameters.Add(new SqlParameter("@Resource", SqlDbType.NVarChar, 255) { Value = LockName });

			if (LockOwner != null) {
				Command.Parameters.Add(new SqlParameter("@LockOwner", SqlDbType.NVarChar, 32) { Value = LockOwner });
			}

			if (DbPrincipal != null) {
				Command.Parameters.Add(new SqlParameter("@DBPrincipal", SqlDbType.NVarChar, 128) { Value = DbPrincipal });
			}

			Command.Parameters.Add(new SqlParameter("@Result", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue });

			try {
				Command.ExecuteNonQuery();
				int Returncode = (int)Command.Parameters["@Result"].Value;
				if (Returncode != 0) {
					string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
					throw new DhDbException("DTDBMAN_GETSSDBAPLCK_RETCOD", DhDbLogSeverity.E, string.Format("{0} SqlServer stored procedure 'sp_ReleaseAppLock' faalt met returncode={1}", KluisObjectNrTag, Returncode));
				}
			} catch (Exception E) {
				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
				new DhDbException("DTDBMAN_GETSSDBAPLCK_EXCEP", DhDbLogSeverity.E, KluisObjectNrTag + " GetSsDbAppLock faalt", E);
			}
		}

		/// <summary>
		/// Starts one SQL Server operation. It checks the kind, that the status is Vrij and that
		/// the partition holds no lock, then opens the connection and records the new status. With
		/// a transaction context a transaction begins, and for any lock mode but GeenLock an
		/// application lock is taken inside it and noted on the partition.
		/// </summary>
		internal void OpenSsDbConnectionEnEvtTransactieEnEvtAppLock(DhDbData.Kluis2.DhDbDBPartitie Partitie, Guid HPid, eDhDbSsConnectionStatus NieuweSsConnStatus, eDhDbTransactieContext TransactieContext, eDhDbSsDbLockMode LockMode, bool ReadOnlyDbMag) {

			// The name is for the log only: the partition tag, else the id in braces, else the
			// database tag.
			bool HeeftPartitie = Partitie != null;
			string PartitieNaam;
			if (HeeftPartitie) {
				PartitieNaam = Partitie.LogTag;
			} else {
				if (HPid != Guid.Empty) {
					PartitieNaam = string.Format("{{{0}}}", HPid);
				} else {
					PartitieNaam = "quatano, DB=" + Database.LogTag;
				}
			}

			DhDbLog.LogTrace("DTDBMAN_OPNSSCONNTRAL_START", DhDbLogSeverity.H,
			                 string.Format("Open SS-DB-connectie P={0}, ConnStat={1}, Transactie={2}, DbLock={3}", 
						PartitieNaam, NieuweSsConnStatus, TransactieContext, LockMode));
			DhDbLog.LogAssert(NieuweSsConnStatus != eDhDbSsConnectionStatus.Vrij, "DTDBMAN_OPNSSCONNTRAL_CONNSTAT1");
			if (Database.DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer) {
				throw new DhDbException("DTDBMAN_OPNSSCONNTRAL_DBSOORT", DhDbLogSeverity.E, string.Format("DB is van soort {0} ipv {1}",
					Database.DbSoort, DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer));
			}
			if (SsDbConnectionStatus != eDhDbSsConnectionStatus.Vrij) {
				throw new DhDbException("DTDBMAN_OPNSSCONNTRAL_CONNSTAT2", DhDbLogSeverity.E, string.Format("Status van DbConnectie is {0} ipv {1}",
					SsDbConnectionStatus, eDhDbSsConnectionStatus.Vrij));
			}
			if (HeeftPartitie && Partitie.SsDbLockMode != eDhDbSsDbLockMode.GeenLock) {
				throw new DhDbException("DTDBMAN_OPNSSCONNTRAL_LOCKMOD", DhDbLogSeverity.E, string.Format("Lockmode van partitie is {0} ipv {1}",
					Partitie.SsDbLockMode, eDhDbSsDbLockMode.GeenLock));
			}

			OpenDbConnectieVoorSqlServerDb(ReadOnlyDbMag);

			SsDbConnectionStatus = NieuweSsConnStatus;

			if (TransactieContext != eDhDbTransactieContext.Geen) {

				DbCommand TransactieCommand = KluisDatabase.CreateDbCommand();

				KluisDatabase.BeginTransactie(TransactieContext, eDhDbTransactieConditie.SqlServer, TransactieCommand);

				if (LockMode != eDhDbSsDbLockMode.GeenLock) {
					string LockName;
					if (HeeftPartitie) {
						LockName = Partitie.SsDbPartitieAppLockNaam;
					} else {
						LockName = DhDbDBPartitie.MaakSsDbPartitieAppLockNaam(HPid, Database);
					}
					// The enum name is the lock mode text, e.g. Exclusive. Being
					// transaction-owned, the lock ends with the commit or rollback in
					// CloseSsDbConnectionEnEvtTransactieEnEvtAppLock.
					GetSsDbAppLock(LockName, LockMode.ToString(), TransactieCommand);

					if (HeeftPartitie) {
						Partitie.SsDbLockMode = LockMode;
					}
				}
				TransactieCommand.Dispose();
			}
		}

		/// <summary>
		/// Counterpart of the open method: the caller passes the status and lock mode it opened
		/// with, and both must match. The transaction is rolled back or committed, which also ends
		/// a transaction-owned application lock, so the partition's lock mode is reset. Then the
		/// status becomes Vrij and the connection is closed.
		/// </summary>
		internal void CloseSsDbConnectionEnEvtTransactieEnEvtAppLock(DhDbData.Kluis2.DhDbDBPartitie Partitie, eDhDbSsConnectionStatus OudeSsConnStatus, eDhDbTransactieContext TransactieContext, eDhDbSsDbLockMode OudeLockMode, bool DoeRollback, bool ReadOnlyDbMag) {

			bool HeeftPartitie = Partitie != null;
			string PartitieNaam;
			if (HeeftPartitie) {
				PartitieNaam = Partitie.LogTag;
			} else {
				PartitieNaam = "quatano/onbekend, DB=" + Database.LogTag;
			}

			DhDbLog.LogTrace("DTDBMAN_CLSSSCONNTRAL_START", DhDbLogSeverity.H,
				string.Format("Close SS-DB-connectie P={0}, oude-ConnStat={1}, Transactie={2}, ",
					PartitieNaam, OudeSsConnStatus, TransactieContext) + string.Format("Rollback={0}, oude-DbLock={1}",
					DhDbTools.Bool2String(DoeRollback), OudeLockMode));
			if (Database.DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer) {
				throw new DhDbException("DTDBMAN_CLSSSCONNTRAL_DBSOORT", DhDbLogSeverity.E, string.Format("DB is van soort {0} ipv {1}",
					Database.DbSoort, DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer));
			}
			if (SsDbConnectionStatus != OudeSsConnStatus) {
				throw new DhDbException("DTDBMAN_CLSSSCONNTRAL_CONNSTAT", DhDbLogSeverity.E, string.Format("Status van DbConnectie is {0} ipv {1}",
					SsDbConnectionStatus, OudeSsConnStatus));
			}
			if (HeeftPartitie && Partitie.SsDbLockMode != OudeLockMode) {
				throw new DhDbException("DTDBMAN_CLSSSCONNTRAL_LOCKMOD1", DhDbLogSeverity.E, string.Format("Lockmode van partitie is {0} ipv {1}",
					Partitie.SsDbLockMode, OudeLockMode));
			}

			if (TransactieContext != eDhDbTransactieContext.Geen) {

				if (DoeRollback) {
					KluisDatabase.Rollback(TransactieContext, eDhDbTransactieConditie.SqlServer);
				} else {
					KluisDatabase.Commit(TransactieContext, eDhDbTransactieConditie.SqlServer);
				}

				if (HeeftPartitie) {
					Partitie.SsDbLockMode = eDhDbSsDbLockMode.GeenLock;
				}
			} else {
				if (HeeftPartitie) {
					DhDbLog.LogAssert(Partitie.SsDbLockMode == eDhDbSsDbLockMode.GeenLock, "DTDBMAN_CLSSSCONNTRAL_LOCKMOD2");
				}
			}

			SsDbConnectionStatus = eDhDbSsConnectionStatus.Vrij;
			CloseDbConnectieVoorSqlServerDb(ReadOnlyDbMag);
		}

		/// <summary>
		/// Cleanup that doesn't check the expected status: whatever transaction context the vault
		/// database has is rolled back, the partition's lock mode is cleared, and the connection is
		/// closed with read-only databases allowed.
		/// </summary>
		internal void CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(DhDbData.Kluis2.DhDbDBPartitie Partitie) {

			bool HeeftPartitie = Partitie != null;
			string PartitieInfo;
			if (Partitie != null) {
				PartitieInfo = string.Format("P={0}, DbLock={1}", Partitie.LogTag, Partitie.SsDbLockMode);
			} else {
				PartitieInfo = "P=quatano/onbekend, DB=" + Database.LogTag;
			}

			eDhDbTransactieContext TransactieContext = KluisDatabase.mTransactieContext;

			DhDbLog.LogTrace("DTDBMAN_CLSSSCONNTRALFRC_START", DhDbLogSeverity.H,
				string.Format("Close SS-DB-connectie GEFORCEERD {0}, ConnStat={1}, Transactie={2}", 
				PartitieInfo, SsDbConnectionStatus, TransactieContext));
			if (Database.DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer) {
				throw new DhDbException("DTDBMAN_CLSSSCONNTRALFRC_DBSOORT", DhDbLogSeverity.E, string.Format("DB is van soort {0} ipv {1}",
					Database.DbSoort, DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer));
			}

			if (TransactieContext != eDhDbTransactieContext.Geen) {
				KluisDatabase.Rollback(TransactieContext, eDhDbTransactieConditie.SqlServer);
			}
 
			if (HeeftPartitie) {
				Partitie.SsDbLockMode = eDhDbSsDbLockMode.GeenLock;
			}

			SsDbConnectionStatus = eDhDbSsConnectionStatus.Vrij;
			CloseDbConnectieVoorSqlServerDb(true);
		}

		/// <summary>
		/// Consistency check for SQL Server databases only. Each leftover (open connection, busy
		/// status, transaction context, read series, transaction, transaction command) gets its own
		/// LogError call, and nothing is thrown from here.
		/// </summary>
		internal void CheckSsDbConnectieEnAanverwantenZijnVrij()
		{
			if (Database.IsSsDb) {

				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
				if (DbConnectieIsOpen) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_DBCONNOPN", DhDbLogSeverity.E, KluisObjectNrTag + " DB blijkt nog een open DB-connectie te hebben");
				}
				if (SsDbConnectionStatus != eDhDbSsConnectionStatus.Vrij) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_DBCONNSTAT", DhDbLogSeverity.E,
					string.Format("{0} DB blijkt nog een actieve ss-connectiestatus te hebben: {1}", KluisObjectNrTag, SsDbConnectionStatus));
				}
				if (KluisDatabase.mTransactieContext != eDhDbTransactieContext.Geen) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_TRANCNTXT", DhDbLogSeverity.E,
					string.Format("{0} DB blijkt nog een actieve transactiecontext te hebben: {1}", KluisObjectNrTag, KluisDatabase.mTransactieContext));
				}
				if (KluisDatabase.IsLeesSerieBezig()) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_LEESSERBEZ", DhDbLogSeverity.E, KluisObjectNrTag + " DB blijkt nog een actieve LeesSerie-opdracht te hebben");
				}
				if (KluisDatabase.mTransactie != null) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_TRANSACT", DhDbLogSeverity.E, KluisObjectNrTag + " DB blijkt nog een actieve transactie te hebben");
				}
				if (KluisDatabase.CommandMetTransactie != null) {
					DhDbLog.LogError("DTKLDBPS_CHKDBCEAZV_COMMMTRANS", DhDbLogSeverity.E, KluisObjectNrTag + " DB blijkt nog een command-met-transactie te hebben");
				}
			}
		}

		/// <summary>
		/// Compacts an SSCE file in place; refused for bin files and read-only files. Other kinds
		/// throw when MoetSsceDbZijn is set and are skipped otherwise. An open connection is closed
		/// during compaction and reopened afterwards. The process lock is taken only with
		/// MetLocking when not already held, so only a lock taken here is released.
		/// </summary>
		internal void CompactSqlServerCeDatabase(bool MoetSsceDbZijn, bool MetLocking)
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

			if (IsBinFile) {
				throw new DhDbException("DTDBMAN_CPSSCEDB_BINFL", DhDbLogSeverity.E, KluisObjectNrTag + " Kan BinFile niet compacten");
			}

			if (mFileIsReadOnly) {
				throw new DhDbException("DTDBMAN_CPSSCEDB_FILERO", DhDbLogSeverity.E, KluisObjectNrTag + " Kan ReadOnly-DB niet compacten");
			}

			string DbFileFysiekPad = mDbPad + DbExtensie;
			if (Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE) {
				DhDbLog.LogTrace("DTDBMAN_CPSSCEDB_START", DhDbLogSeverity.H, KluisObjectNrTag + " Start SSCE-compacten [" + DbFileFysiekPad + "]");
				bool PLockAlAan = ProcesLockIsAan;
				try {
					bool DbConnWasOpen = DbConnectieIsOpen;
					if (DbConnWasOpen) {
						DhDbLog.LogTrace("DTDBMAN_CPSSCEDB_CLOSEDB", DhDbLogSeverity.I, KluisObjectNrTag + " Sluit DB tijdelijk");
						KluisDatabase.DbConnection.Close();
						DbConnectieIsOpen = false;
					}
					if (MetLocking && !PLockAlAan) {
						ProcesLock(PLOCKDOELCOMPACT, false);
					}
					CompactDatabase();
					if (DbConnWasOpen) {
						DhDbLog.LogTrace("DTDBMAN_CPSSCEDB_OPENDB", DhDbLogSeverity.I, KluisObjectNrTag + " Open tijdelijk gesloten DB weer");
						KluisDatabase.DbConnection.Open();
						DbConnectieIsOpen = true;
					}
					VerwijderChangeMark();
				}catch(Exception E) {
					// ProcesUnlock returns at once when the lock is already off, so the second
					// call from finally does nothing.
					if (MetLocking && !PLockAlAan) {
						ProcesUnlock();
					}
					throw new DhDbException("DTDBMAN_CPSSCEDB_CMPCTERR", DhDbLogSeverity.E, KluisObjectNrTag + " Compacten SSCE-database faalt [" + DbFileFysiekPad + "]", E);
				}finally{
					if (MetLocking && !PLockAlAan) {
						ProcesUnlock();
					}
				}
				DhDbLog.LogTrace("DTDBMAN_CPSSCEDB_END", DhDbLogSeverity.H, KluisObjectNrTag + " Klaar SSCE-compacten [" + DbFileFysiekPad + "]");
			} else {
				if (MoetSsceDbZijn) {
					throw new DhDbException("DTDBMAN_CPSSCEDB_NTSSCEDB", DhDbLogSeverity.E, KluisObjectNrTag + " Mag alleen SQL-Server-CE database compacten [" + DbFileFysiekPad + "]");
				}
				DhDbLog.LogTrace("DTDBMAN_CPSSCEDB_NOCOMPCT", DhDbLogSeverity.H, KluisObjectNrTag + " Skip compacten want is geen SQL-Server-CE database [" + DbFileFysiekPad + "]");
			}
		}

		/// <summary>
		/// Creates the database if needed. For file databases, an existing file throws when Dwang
		/// is set; otherwise NewDb is false and nothing is made. Server databases always count as
		/// new. Creation makes an empty SSCE file where needed, then runs the definition script
		/// plus the DbTag insert as one script against the same file or connection string.
		/// </summary>
		private void MaakZonodigDbAan(string DbFileFysiekPad, DhDbDatabaseSpec DbSpec, bool Dwang, eDhDbDbTagTail DbTagTail, out bool NewDb)
		{
			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = Database.DbSoort;
			// Looks up the kind's enum value in the table of kinds allowed for new databases.
			if (! DhDbKluis2Manager.DB_SOORTEN_TOEGESTAAN_VOOR_NIEUWE_DB[(int)DbSoort]) {
				throw new DhDbException("DTDBMAN_MDBAAN_DBSOORT", DhDbLogSeverity.E, string.Format("DbSoort niet toegestaan voor aanmaken DB: {0}", DbSoort));
			}

			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;

			bool DbIsFileBased = Database.IsFileDb;
			string DbLocationInfo = Database.LocatieInfo;

			bool DbFileBestaat;

			if (DbIsFileBased) {
				DbFileBestaat = DhDbFiler.FileBestaat(DbFileFysiekPad);
				if (DbFileBestaat) {
					if (Dwang) {
						throw new DhDbException("DTDBMAN_MDBAAN_FLDBPRES1", DhDbLogSeverity.F, KluisObjectNrTag + " File-Database mag niet bestaan: " + DbLocationInfo);
					}
					NewDb = false;
					DhDbLog.LogTrace("DTDBMAN_MDBAAN_FLDBPRES2", DhDbLogSeverity.H, KluisObjectNrTag + " File-Database bestaat: " + DbLocationInfo);
				}
				else {
					NewDb = true;
					DhDbLog.LogTrace("DTDBMAN_MDBAAN_NOFLDB", DhDbLogSeverity.H, KluisObjectNrTag + " File-Database bestaat nog niet: " + DbLocationInfo);
				}
			}
			else {
				DbFileBestaat = false;
				NewDb = true;
				DhDbLog.LogTrace("DTDBMAN_MDBAAN_NOSSDB", DhDbLogSeverity.H, KluisObjectNrTag + " SS-Database bestaat (vermoedelijk) nog niet: " + DbLocationInfo);
			}

			if (!DbFileBestaat) {
				try {
					if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE) {
						DhDbLog.LogTrace("DTDBMAN_MDBAAN_NEWSSDB", DhDbLogSeverity.H, KluisObjectNrTag + " Aanmaken nieuwe lege SSCE-DB: [" + DbFileFysiekPad + "]");
						SqlCeEngine TargetSsceEngine = new SqlCeEngine(MaakSqlServerCeDbConnectionString(DbFileFysiekPad, false, true, false));
						TargetSsceEngine.CreateDatabase();
						TargetSsceEngine.Dispose();
					}
					string VoegDbTagToeAanNieuweDbEnEvtBewaarSql = MaakSqlVoorVoegDbTagToeAanNieuweDbEnEvtBewaar(DbTagTail) + "\r\n";
					bool IsSqlServerDb = DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer;
					string DbDefinitieSql = DhDbDataManager.GeefDbDefinitieStr(Database.IsMultiPartitieDb, IsSqlServerDb) + VoegDbTagToeAanNieuweDbEnEvtBewaarSql;
					string WaarOmGaatHet = DhDbGlobals.GeefSignatuur();

					string DbFileDir;
					string TargetDb;
					DhDbDatabaseSpec TargetDbSpec;
					if (DbIsFileBased) {
						DbFileDir = Path.GetDirectoryName(DbFileFysiekPad);
						TargetDb = Path.GetFileNameWithoutExtension(DbFileFysiekPad);
						// The script runner gets the file's directory and the file name without
						// extension, not the full path.
						TargetDbSpec = new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(DbFileDir, DhDbKluis2Manager.DATABASE_SOORT_SPEC_SSCE_RW, false, false, eDhDbDatabaseUpgradenActie.NietUpgraden, "DbTbvScript");
					}else {
						DbFileDir = null;
						TargetDb = null;
						TargetDbSpec = new DhDbSqlServerDatabaseSpec(((DhDbSqlServerDatabaseSpec)DbSpec).ConnectionString, Database.IsMultiPartitieDb, false, eDhDbDatabaseUpgradenActie.NietUpgraden, "DbTbvScript");
					}
					DhDbDatabaser.DbVerwerkSqlScriptString(TargetDbSpec, TargetDb, null, null, DhDbDatabaser.DhDbDbGebruikModus.SingleUserOrigineel, DbDefinitieSql, null, true, WaarOmGaatHet, false);
					if (DbIsFileBased) {
						VerwijderChangeMark();
					}
				} catch (Exception E) {
					throw new DhDbException("DTDBMAN_MDBAAN_NONEWDB", DhDbLogSeverity.W, KluisObjectNrTag + " Aanmaken lege database lukt niet: " + DbLocationInfo, E);
				}
				DhDbLog.LogTrace("DTDBMAN_MDBAAN_NEWDB", DhDbLogSeverity.H, KluisObjectNrTag + " Lege database aangemaakt: " + DbLocationInfo);
			}
		}

		/// <summary>
		/// Sets the ref flag to whether the Access lock file already exists, and only logs the
		/// result.
		/// </summary>
		private static void CheckDbLockFileBijOpenen(string DbLockFysiekPad, ref bool LockFileAanwezig, string DbStr) {
			Boolean exi;
			LockFileAanwezig = false;
			exi = DhDbFiler.FileBestaat(DbLockFysiekPad);
			if (exi) {
				if (WARNINGVOORDBLOCKFILE) {
					DhDbLog.LogWarning("DTDBMAN_CDBLFBO_WOPLOCK", DhDbLogSeverity.W3, DbStr + " Database heeft voor openen al een lockfile");
				} else {
					DhDbLog.LogTrace("DTDBMAN_CDBLFBO_TOPLOCK", DhDbLogSeverity.T, DbStr + " Database heeft voor openen al een lockfile");
				}
				LockFileAanwezig = true;
			} else {
				DhDbLog.LogTrace("DTDBMAN_CDBLFBO_NOLOCK", DhDbLogSeverity.X, "Database heeft voor openen nog geen lockfile");
			}
		}

		/// <summary>
		/// Compacts an Access file through the late-bound JRO.JetEngine COM object, writing the
		/// result to tempdbpad with the provider that matches the process bitness, then releases
		/// the COM object.
		/// </summary>
		private static void CompactAccessDB(String connectionString, string tempdbpad)
		{
			Object[] oParams;
			System.Object oJetEngine = System.Activator.CreateInstance(System.Type.GetTypeFromProgID("JRO.JetEngine"));

			string compactedDBProvider = null;
			if (IntPtr.Size == 4) {
				compactedDBProvider = OLEDBPROVIDER;// 32-bit
			} else {
				compactedDBProvider = OLEDBPROVIDER_64BIT;// 64-bit
			}
			string compactedDBConnectionString = "Provider=" + compactedDBProvider + ";Data Source=" + tempdbpad + ";Jet OLEDB:Engine Type=5";
			oParams = new Object[] { connectionString, compactedDBConnectionString };

			oJetEngine.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod, null, oJetEngine, oParams);
			System.Runtime.InteropServices.Marshal.ReleaseComObject(oJetEngine);
			oJetEngine = null;
		}

		/// <summary>
		/// Compacts through a copy. Leftover _TEMP and _SWAP files are deleted, the engine writes
		/// the compacted database to _TEMP, the original is renamed to _SWAP, _TEMP is renamed to
		/// the real name, and both temporary names are deleted. If compaction fails, the _TEMP file
		/// is removed and the error wrapped.
		/// </summary>
		private void CompactDatabase()
		{
			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			long OldSize = 0;
			long NewSize = 0;

			string DbFileFysiekPad = mDbPad + DbExtensie;
			string TempDbFileFysiekPad = mDbPad + DBTEMPPOSTFIX + DbExtensie;
			string SwapDbFileFysiekPad = mDbPad + DBSWAPPOSTFIX + DbExtensie;

			string DbLocationInfo = null;
			if (Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access) {
				if (IntPtr.Size == 4)                    // 32-bit
					DbLocationInfo = DBLOCATESTRPREFIX + DbFileFysiekPad;
				else                                    // 64-bit
					DbLocationInfo = DBLOCATESTRPREFIX_64BIT + DbFileFysiekPad;
			}

			DhDbLog.LogTrace("DTDBMAN_COMPDB_PRECOMP", DhDbLogSeverity.H, KluisObjectNrTag + " Zal database comprimeren: " + DbFileFysiekPad + "-->" + TempDbFileFysiekPad);
			OldSize = DhDbFiler.GetFileSize(DbFileFysiekPad);
			DhDbFiler.DeleteFile(TempDbFileFysiekPad, "Temp-DB", "DTDBMAN_COMPDB_TEMPDB1");
			DhDbFiler.DeleteFile(SwapDbFileFysiekPad, "Swap-DB", "DTDBMAN_COMPDB_SWAPDB1");
			SqlCeEngine SqlCeEng = null;
			try {
				switch (Database.DbSoort) {
				case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE:
				{
					string SsCeDbConnStr     = MaakSqlServerCeDbConnectionString(DbFileFysiekPad, true, false, false);
					string SsCeCompDbConnStr = MaakSqlServerCeDbConnectionString(TempDbFileFysiekPad, true, true, false);
					SqlCeEng = new SqlCeEngine(SsCeDbConnStr);
					DateTime StartTime = DateTime.Now;
					SqlCeEng.Compact(SsCeCompDbConnStr);
					TimeSpan Stopwatch = DateTime.Now - StartTime;
					SqlCeEng.Dispose();
					SqlCeEng = null;
					DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.CompactSsceDatabase, null, StartTime, Stopwatch, DbFileFysiekPad, null, OldSize);
				}
					break;
				case DhDbKluis2Manager.eDhDbDatabaseSoort.Access:
					DhDbLog.LogAssert(false, "DTDBMAN_COMPDB_ACCESS");
					CompactAccessDB(DbLocationInfo, TempDbFileFysiekPad);
					break;
				default:
					DhDbLog.LogAssert(false, "DTDBMAN_COMPDB_DBSOORT");
					break;
				}
				NewSize = DhDbFiler.GetFileSize(TempDbFileFysiekPad);
				DhDbLog.LogTrace("DTDBMAN_COMPDB_COMP", DhDbLogSeverity.H, KluisObjectNrTag + " Database gecomprimeerd: " + OldSize + "-->" + NewSize);
			} catch (Exception E) {
				try {
					DhDbFiler.DeleteFile(TempDbFileFysiekPad, "Temp-DB", "DTDBMAN_COMPDB_TEMPDB2");
				} catch (Exception E2) {
					new DhDbException("DTDBMAN_COMPDB_DELFL", DhDbLogSeverity.E3, KluisObjectNrTag + " Kan file niet deleten: " + TempDbFileFysiekPad, E2);
				}
				throw new DhDbException("DTDBMAN_COMPDB_NCOMP", DhDbLogSeverity.E3, KluisObjectNrTag + " Compacten database faalt: " + mRauwDbPad, E);
			} finally {
				if (SqlCeEng != null) {
					SqlCeEng.Dispose();
				}
			}
			// If the second move fails, the original stays under the _SWAP name, and
			// CheckSpecialFiles then blocks the next open.
			try {
				DhDbFiler.MoveFile(DbFileFysiekPad, SwapDbFileFysiekPad, "Oude DB");
			} catch (Exception E) {
				throw new DhDbException("DTDBMAN_COMPDB_MOV1EXC", DhDbLogSeverity.E3, KluisObjectNrTag + " Maken swap-database faalt: " + SwapDbFileFysiekPad, E);
			}
			try {
				DhDbFiler.MoveFile(TempDbFileFysiekPad, DbFileFysiekPad, "Nieuwe DB");
			} catch (Exception E) {
				throw new DhDbException("DTDBMAN_COMPDB_MOV2EXC", DhDbLogSeverity.W, KluisObjectNrTag + " Maken ECHTE database faalt: " + DbFileFysiekPad, E);
			}
			DhDbFiler.DeleteFile(TempDbFileFysiekPad, "Temp-DB", "DTDBMAN_COMPDB_TEMPDB3");
			DhDbFiler.DeleteFile(SwapDbFileFysiekPad, "Swap-DB", "DTDBMAN_COMPDB_SWAPDB3");
		}

		/// <summary>
		/// Runs only for Access databases whose file isn't read-only. Compaction is wanted when the
		/// database changed in this session or a change mark sits beside an existing file; a mark
		/// without a file is simply removed. It is skipped while the .ldb file exists, and that
		/// check is repeated after taking the process lock because the file can appear in between.
		/// </summary>
		private void OverweegCompactenDb()
		{
			if (Database.DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.Access) {
				return;
			}

			if (mFileIsReadOnly) {
				return;
			}

			string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
			string DbFileFysiekPad = mDbPad + DbExtensie;
			string LockFileFysiekPad = mDbPad + DBLOCKEXTENSIE;
			string ChangeMarkFileFysiekPad = mDbPad + CHANGEMARKPOSTFIX;
			bool DoeCompact = false;
			if (KluisDatabase.DbIsGewijzigd || DBALTIJDCOMPACTEN) {
				DoeCompact = true;
			} else {
				bool DbFileBestaat = DhDbFiler.FileBestaat(DbFileFysiekPad);
				bool ChangeMarkFileBestaat = DhDbFiler.FileBestaat(ChangeMarkFileFysiekPad);
				if (DbFileBestaat && ChangeMarkFileBestaat) {
					DoeCompact = true;
					DhDbLog.LogTrace("DTDBMAN_OVCOMP_CHMARK", DhDbLogSeverity.I, KluisObjectNrTag + " Ga database compacten wegens changemark-file");
				} else {
					if (ChangeMarkFileBestaat) {
						DhDbLog.LogTrace("DTDBMAN_OVCOMP_CHNODB", DhDbLogSeverity.X, KluisObjectNrTag + " Er is een changemark-file maar geen database om te compacten");
						VerwijderChangeMark();
					}
				}
			}
			if (!DoeCompact) {
				DhDbLog.LogTrace("DTDBMAN_OVCOMP_NOWYZ", DhDbLogSeverity.X, KluisObjectNrTag + " Database is ongewijzigd, geen compacting");
				return;
			}
			if (DhDbFiler.FileBestaat(LockFileFysiekPad)) {
				if (WARNINGVOORDBLOCKFILE) {
					DhDbLog.LogWarning("DTDBMAN_OVCOMP_WCLLOCK", DhDbLogSeverity.W3, KluisObjectNrTag + " Database heeft voor compacten toch een lockfile, geen compacting");
				} else {
					DhDbLog.LogTrace("DTDBMAN_OVCOMP_TCLLOCK", DhDbLogSeverity.T, KluisObjectNrTag + " Database heeft voor compacten toch een lockfile, geen compacting");
				}
			} else {
				DhDbLog.LogTrace("DTDBMAN_OVCOMP_NOCLLK", DhDbLogSeverity.X, KluisObjectNrTag + " Database heeft voor compacten geen lockfile meer");
				try {
					ProcesLock(PLOCKDOELCOMPACT, false);

					if (DhDbFiler.FileBestaat(LockFileFysiekPad)) {
						if (WARNINGVOORDBLOCKFILE) {
							DhDbLog.LogWarning("DTDBMAN_OVCOMP_WCLLOCK2", DhDbLogSeverity.W3, KluisObjectNrTag + " Database heeft nu weer wel een lockfile, geen compacting");
						} else {
							DhDbLog.LogTrace("DTDBMAN_OVCOMP_TCLLOCK2", DhDbLogSeverity.T, KluisObjectNrTag + " Database heeft nu weer wel een lockfile, geen compacting");
						}
					} else {
						CheckSpecialFiles(PLOCKACTIECOMPACT);
						CompactDatabase();
						VerwijderChangeMark();
					}
				} catch (Exception E) {
					ProcesUnlock();
					throw new DhDbException("DTDBMAN_OVCOMP_FINEXCP", DhDbLogSeverity.W, KluisObjectNrTag + " Iets mis gegaan bij compacten database: " + DbFileFysiekPad, E);
				} finally {
					ProcesUnlock();
				}
			}
		}

		/// <summary>
		/// For SQL Server, the status must be non-Vrij when MoetOpenZijn is set and Vrij otherwise;
		/// for every kind, the open flag must then equal MoetOpenZijn. Example: an SSCE database
		/// with an open connection passes with true and throws with false.
		/// </summary>
		internal void CheckDatabaseConnectieStatus(bool MoetOpenZijn)
		{
			if (Database.IsSsDb) {
				if (MoetOpenZijn) {
					if (SsDbConnectionStatus == eDhDbSsConnectionStatus.Vrij) {
						string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
						throw new DhDbException("DTDBMAN_CHKDBCON_SSCONSTAT1", DhDbLogSeverity.E, KluisObjectNrTag + " SS-Database-connectie is gesloten");
					}
				} else {
					if (SsDbConnectionStatus != eDhDbSsConnectionStatus.Vrij) {
						string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
						throw new DhDbException("DTDBMAN_CHKDBCON_SSCONSTAT2", DhDbLogSeverity.E, string.Format("{0} SS-Database-connectie is open, SS-DB-connstat={1}", KluisObjectNrTag, SsDbConnectionStatus));
					}
				}
			}
			if (DbConnectieIsOpen != MoetOpenZijn) {
				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
				string WasOpenStr = DbConnectieIsOpen ? "open" : "gesloten";
				throw new DhDbException("DTDBMAN_CHKDBCON_CONSTAT", DhDbLogSeverity.E, KluisObjectNrTag + " Database-connectie is " + WasOpenStr);
			}
		}

		/// <summary>
		/// Throws when the process lock state differs from the expected one.
		/// </summary>
		internal void CheckProcesLockStatus(bool MoetAanZijn)
		{
			if (ProcesLockIsAan != MoetAanZijn) {
				string KluisObjectNrTag = Database.KluisObjectNrTagDefault;
				string AanUitStr = ProcesLockIsAan ? "aan" : "uit";
				throw new DhDbException("DTDBMAN_CHKPRCLCK_PLOCKSTAT", DhDbLogSeverity.E, KluisObjectNrTag + " ProcesLockIsAan is " + AanUitStr);
			}
		}

		/// <summary>
		/// Read from the database object on each call, so the value changes after WijzigDbSoort.
		/// </summary>
		internal bool IsBinFile {
			get {
				return Database.IsBinFile;
			}
		}

		internal bool DbIsReadOnly {
			get {
				return mDbIsReadOnly;
			}
			set {
				mDbIsReadOnly = value;
			}
		}

		internal bool FileIsReadOnly {
			get {
				return mFileIsReadOnly;
			}
			set {
				mFileIsReadOnly = value;
			}
		}

		internal string DbExtensie {
			get {
				return Database.DbExtensie;
			}
		}

		/// <summary>
		/// Last field of a DbTag; ToString gives the text that is written, e.g. org for a new
		/// original database.
		/// </summary>
		internal enum eDhDbDbTagTail {
			org = 0,
			upd = 1,
			bfl = 2,
			tst = 3,
		}

		/// <summary>
		/// The operation currently holding the SQL Server connection. The open method requires
		/// Vrij, and the close method requires the value that was set at opening.
		/// </summary>
		internal enum eDhDbSsConnectionStatus {
			Vrij = 0,
			MutatieReeksVoorPartitie = 1,
			DatabaseOpenen = 2,
			PartitieInfoOpvragen = 3,
			PartitieAanmaken = 4,
			PartitieInlezen = 5,
			PartitieInlezenMetMuterendeHCs = 6,
			PartitieVerwijderen = 7,
			PartitieRenamen = 8,
			PartitieKlonen = 9,
			PartitieWriterInfoWijzigen = 10,
			PartitieWriterInfoLezenEnWijzigen = 11,
		}

		/// <summary>
		/// Every name except GeenLock is passed as-is as the sp_getapplock lock mode. GeenLock
		/// means no application lock is taken.
		/// </summary>
		internal enum eDhDbSsDbLockMode {
			GeenLock = 0,
			Shared = 1,
			Update = 2,
			IntentShared = 3,
			IntentExclusive = 4,
			Exclusive = 5,
		}
	}
}
