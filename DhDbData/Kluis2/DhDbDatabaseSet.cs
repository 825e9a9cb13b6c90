using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using DorviNo;
using LorsaLin;

namespace DhDbData.Kluis2
{
	using static DhDbKluis2Manager;

	/// <summary>
	/// The set of in-memory databases.
	/// This set is mainly used for easy searching, 
	/// but also for administering what's open, so that you can close everything.
	/// </summary>
	internal static class DhDbDatabaseSet
	{
		private const int MAX_AANT_DB_OPEN = 200;

		//
		// --- constructors etc. ---
		//

		/// <summary>
		/// Opens a new or existing database on a given place.
		/// Throws an exception if connection to DB is lost.
		/// </summary>
		/// 
		/// <param name="DbSpec">Database specification, Database volgnr.</param>
		/// <param name="IsNieuweDb">Is the database new?</param>
		/// 
		/// <returns>The (newly) opened database.</returns>
		internal static DhDbDatabase OpenDatabase(DhDbDatabaseSpec DbSpec, bool IsNieuweDb)
		{
			/* Check some things */
			uint DbVolgNr;
			OpenDatabaseSub(DbSpec, IsNieuweDb, out DbVolgNr);

			/* Create new database */
			DhDbDatabase Database = new DhDbDatabase(DbSpec, DbVolgNr, IsNieuweDb);

			/* Administration */
			AdministreerDatabase(Database);

			/* Return it */
			return Database;
		}

		/// <summary>
		/// Controleert allerlei zaken voor OpenDatabase
		/// </summary>
		/// <param name="DbSpec"></param>
		/// <param name="IsNieuweDb"></param>
		/// <param name="DbVolgNr"></param>
		private static void OpenDatabaseSub(DhDbDatabaseSpec DbSpec, bool IsNieuweDb, out uint DbVolgNr)
		{
			/* Checks */
			if (IsNieuweDb)
			{
				// A new database may not be opened through a ranked list of database kinds, nor
				// opened read-only.
				if (DbSpec is DhDbRangordeFileDatabaseSpec)
				{
					throw new DhDbException("DTKLDBS_OPENDBSB_RANGORD", DhDbLogSeverity.Severe, "Mag geen rangorde van DB-soorten opgeven voor een nieuwe DB", null);
				}
				if (DbSpec.WilAlleenLezen)
				{
					throw new DhDbException("DTKLDBS_OPENDBSB_NEWDBRO", DhDbLogSeverity.Severe, "Een nieuwe DB mag je niet openen met WilAlleenLezen=true", null);
				}
				DbSpec.CheckDbSoortenToegestaan(DB_SOORTEN_TOEGESTAAN_VOOR_NIEUWE_DB);
			}
			else
			{
				DbSpec.CheckDbSoortenToegestaan(DB_SOORTEN_TOEGESTAAN_VOOR_BESTAANDE_DB);
			}
			// Because the check is >=, at most 200 databases can be open at once. The 201st open
			// throws.
			if (DatabaseHash.Count >= MAX_AANT_DB_OPEN)
			{
				throw new DhDbException("DTKLDBS_OPENDBSB_DBTOMANY", DhDbLogSeverity.Severe, "Te veel Databases zijn al open, open niet [" + DbSpec.DbLogNaam + "][" + DbSpec.GeefLocatieInfo(true) + "]", null);
			}

			// The sequence number is taken before the redirect and the duplicate-location check.
			// If either of those throws, the number is still used up, because numbers are never
			// handed back.
			DbVolgNr = GeefVolgendeDbVolgNr();

			//Indien we in de software van sellavel zitten en we willen de eerste DB of een nieuwe openen op de hoofdlocatie
			//dan moeten we naar het BC- hoofddigihuismagazijn zoeken en niet naar de Digihuispunt.
			if (DhDbDataManager.mApplicType == DhDbDataManager.DhDbApplicatieType.BouwConnectBibliotheek && DbVolgNr == 0 && DbSpec.IsFileDb)
			{
				DhDbFileDatabaseSpec FileDbSpec = (DhDbFileDatabaseSpec)DbSpec;
				// The redirect applies only to the very first database opened in this process
				// (DbVolgNr 0). VolgendeDbVolgNr is never reset, not even by
				// VerwijderAlleDatabasesEnHunDbPartities, so a later reopen of the main location
				// is never redirected.
				if (DhDbGlobals.ALTERNATIEF_PAD_SOLSAREN_MAGAZIJN != null)
				{
					// BcbPrimaireHoofdDbPad is filled once and then kept for the rest of the
					// process. Nothing in this class clears it.
					if (BcbPrimaireHoofdDbPad == null)
					{
						if (DhDbGlobals.BESCHOUW_DB_ALS_SOLSAREN_MAGAZIJN)
						{
							BcbPrimaireHoofdDbPad = FileDbSpec.RauwDbPad;
						}
						else
						{
							BcbPrimaireHoofdDbPad = DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.DigiHuis);
							BcbPrimaireHoofdDbPad = DhDbFiler.PathCombine(BcbPrimaireHoofdDbPad, "Magazijn");
						}

						// Both sides of the comparison below are normalised, so differences in how
						// the two paths are written do not prevent a match.
						BcbPrimaireHoofdDbPad = DhDbFiler.NormaliseerPad(BcbPrimaireHoofdDbPad);
					}

					// Here filedbspec.rauwDbPad is the actual hifdist locatie of a localdb.
					if (DhDbFiler.NormaliseerPad(FileDbSpec.RauwDbPad) == BcbPrimaireHoofdDbPad)
					{
						// dan een andere zoeken
						string SaveRauw = FileDbSpec.RauwDbPad;
						// This changes the caller's DbSpec in place, so the new DhDbDatabase and
						// the caller both see the alternative path from here on.
						FileDbSpec.ZetPadInfo(DhDbGlobals.ALTERNATIEF_PAD_SOLSAREN_MAGAZIJN);
						DhDbLog.LogTrace("DTKLDBS_OPENDBSB_ALTPAD", DhDbLogSeverity.Celebrate, "Gebruik alternatief pad voor DB " + DbSpec.DbLogNaam + ": [" + FileDbSpec.RauwDbPad + "] ipv [" + SaveRauw + "]");
					}
				}
			}

			// This must stay after the redirect. ZetPadInfo can change the spec's location, and
			// the duplicate check has to use the location the database will really open on.
			string DbLocatieId = DbSpec.LocatieId;
			if (DatabaseLocatieHash.ContainsKey(DbLocatieId))
			{
				throw new DhDbException("DTKLDBS_OPENDBSB_DBALOPEN", DhDbLogSeverity.Severe, "Database is al geopend: " + DbLocatieId, null);
			}
		}

		/// <summary>
		/// Administreert Database
		/// </summary>
		/// <param name="Database"></param>
		internal static void AdministreerDatabase(DhDbDatabase Database)
		{
			// Both dictionaries must always hold the same databases. Add throws on a duplicate
			// key. If the second Add fails, the entry in DatabaseHash stays behind without a
			// matching location entry.
			DatabaseHash.Add(Database.Id, Database);
			DatabaseLocatieHash.Add(Database.LocatieId, Database);
		}

		internal static void CompactDatabase(Guid DbId)
		{
			DhDbDatabase Database = GeefDatabase(DbId);
			Database.CompactDatabase();
		}

		internal static void KloonDatabase(Guid DbId, bool SaveAs, string RauwKloonDbDirPad)
		{
			DhDbDatabase Database = GeefDatabase(DbId);

			if (string.IsNullOrEmpty(RauwKloonDbDirPad))
			{
				throw new DhDbException("DTKLDBS_KLOONDB_NOPAD", DhDbLogSeverity.Severe, "Geen pad gegeven voor klonen database " + Database.LogTag, null);
			}

			string KloonDbDirPad = DhDbFiler.GetFullPath(RauwKloonDbDirPad);
			string NieuweDatabaseLocatieId = KloonDbDirPad; //LocatieId is alleen de mapnaam
			// The location id of a clone is the full directory path, so relative and absolute
			// forms of the same folder give the same key.
			if (DatabaseLocatieHash.ContainsKey(NieuweDatabaseLocatieId))
			{
				throw new DhDbException("DTKLDBS_KLOONDB_DBALOPEN", DhDbLogSeverity.Severe, "Database in kloondirectory is al geopend: " + KloonDbDirPad, null);
			}

			string OudeDatabaseLocatieId = Database.LocatieId;
			Database.KloonDatabase(SaveAs, RauwKloonDbDirPad, KloonDbDirPad, NieuweDatabaseLocatieId);

			// Only SaveAs moves this database to the clone's location id. Without SaveAs, the
			// clone is not registered here and the old location id stays.
			if (SaveAs)
			{
				// Add comes before Remove, so a failing Add leaves the old registration in place.
				DatabaseLocatieHash.Add(NieuweDatabaseLocatieId, Database);
				DatabaseLocatieHash.Remove(OudeDatabaseLocatieId);
			}
		}
		internal static void VerwijderAlleDatabasesEnHunDbPartities()
		{
			DhDbLog.LogTrace("DTKLDBS_VRWADBSEP_TRSTRT", DhDbLogSeverity.Celebrate, "Verwijder alle DBs en hun DBPs");
			DhDbLog.LogAssert(DhDbDBPartitieGroepSet.DBPartitieGroepHash.Count == 0, "DTKLDBS_VRWADBS_DBGS");
			DhDbLog.LogAssert(DhDbZoekSessie2Set.ZoekSessieHash.Count == 0, "DTKLDBS_VRWADBS_ZSS");

			/* Close all databases, loop till ready */
			Exception FirstException = null;

			// CloseDatabaseEnZijnDbPartities on the database itself does not touch DatabaseHash,
			// so iterating while closing is allowed. One failing database does not stop the others
			// from being closed. Only the first exception is rethrown; later ones are only logged.
			foreach (KeyValuePair<Guid, DhDbDatabase> DbKeyVal in DatabaseHash)
			{
				DhDbDatabase Database = DbKeyVal.Value;

				try
				{
					Database.CloseDatabaseEnZijnDbPartities(); //kan gelukkig al tijdens iteratie	
				}
				catch (Exception Ex)
				{
					if (FirstException == null) FirstException = Ex;
					/* Just go on */
					new DhDbException("DTKLDBS_VRWADBSEP_CLODB1", DhDbLogSeverity.Warning, "Kan Database en zijn DbPartities niet sluiten", Ex);
				}
			}

			// The sets are cleared even when closing failed, so a database that did not close
			// properly is no longer tracked either.
			DatabaseHash.Clear();
			DatabaseLocatieHash.Clear();
			
			if (FirstException != null)
			{
				throw new DhDbException("DTKLDBS_VRWADBSEP_CLODB2", DhDbLogSeverity.Warning, "Kan Database(s) en hun DbPartities niet sluiten", FirstException);
			}
		}

		internal static void OpenDbConnectieVoorSsceDb(Guid DbId)
		{
			DhDbDatabase Db = GeefDatabase(DbId);
			Db.OpenDbConnectieVoorSsceDb(true, false);
		}

		internal static void CloseDbConnectieVoorSsceDb(Guid DbId)
		{
			DhDbDatabase Db = GeefDatabase(DbId);
			Db.CloseDbConnectieVoorSsceDb(true, false);
		}

		internal static void CloseDatabaseEnZijnDbPartities(Guid DbId, bool DeleteFileDb)
		{
			DhDbDatabase Database = GeefDatabase(DbId);
			CloseDatabaseEnZijnDbPartities(Database, DeleteFileDb);
		}

		internal static void CloseDatabaseEnZijnDbPartities(DhDbDatabase Database, bool DeleteFileDb)
		{
			// Bin files are never deleted, whatever the caller asks.
			DeleteFileDb = DeleteFileDb && !Database.IsBinFile;
			string FilePad = null;
			if (DeleteFileDb)
			{
				DhDbLog.LogAssert(!Database.IsSsDb, "DTKLDBS_CLODB2_ISSSDB");
				// The physical path is read before closing, because the database manager is closed
				// below.
				FilePad = Database.DatabaseManager.GeefDbFysiekPad();
			}

			/* Closes database */
			string DatabaseLocatieId = Database.LocatieId;
			// The id and location are captured before closing so that both dictionary entries can
			// still be removed afterwards.
			Guid DatabaseId = Database.Id;
			Database.CloseDatabaseEnZijnDbPartities();

			/* Remove database from hash */
			DhDbLog.LogAssert(DatabaseHash.Remove(DatabaseId), "DTKLDBS_CLODB2_DBHASH");
			// Remove is evaluated as the argument of the assertion, so it runs even when the
			// assertion does not hold.
			DhDbLog.LogAssert(DatabaseLocatieHash.Remove(DatabaseLocatieId), "DTKLDBS_CLODB2_DBPADHASH");

			/* Remove geclosede DB if wanted */
			if (DeleteFileDb)
			{
				// A failed delete is only logged. By this point the database is already closed and
				// out of both sets.
				try
				{
					DhDbFiler.DeleteFile(FilePad, "Geclosede nieuwe file-DB", "DTKLDBS_CLODB2_CLOSDDB");
				}
				catch (Exception Ex)
				{
					new DhDbException("DTKLDBS_CLODB2_DELFILDB", DhDbLogSeverity.Severe, "Deleten nieuw aangemaakte file-DB faalt [" + FilePad + "]", Ex);
				}
			}
		}

		/// <summary>
		/// Geeft Database voor een open Database, anders exception. 
		/// </summary>
		/// <param name="DbId"></param>
		/// <returns></returns>
		internal static DhDbDatabase GeefDatabase(Guid DbId)
		{
			DhDbDatabase Database;
			// A missing id throws instead of returning null, so callers never need a null check.
			if (!DatabaseHash.TryGetValue(DbId, out Database))
			{
				throw new DhDbException("DTKLDBS_GEEFDB_NODB", DhDbLogSeverity.Severe, "DB bestaat niet: " + DbId.ToString(), null);
			}
			DhDbLog.LogAssert(Database != null, "DTKLDBS_GEEFDB_NULDB");

			return Database;
		}

		/// <summary>
		/// Geeft Partitie-info van partitie die in een multi-partitie DB zit.
		/// </summary>
		/// <param name="DbId"></param>
		/// <param name="PNaamInDbOfTemplate">
		/// Niet gebruikt als HPid niet van een template is, anders wel gebruikt, evt. gecombineerd met NaamsjabloonData van PartInfo van HPid
		/// </param>
		/// <param name="HPid"></param>
		/// <param name="InfoType"></param>
		/// <returns></returns>
		internal static List<sDhDbDbPartitieInfo> GeefPartitieInfoVanMpDb(Guid DbId, string PNaamInDbOfTemplate, Guid HPid, DhDbDatabase.eDhDbGeefPartitieInfoVanMpDbType InfoType)
		{
			return GeefDatabase(DbId).GeefPartitieInfoVanMpDb(PNaamInDbOfTemplate, HPid, InfoType);
		}

		/// <summary>
		/// Geeft Partitie-info van partitie die in een single-partitie DB zit.
		/// </summary>
		/// <param name="DbId"></param>
		/// <returns></returns>
		internal static DhDbDBPartitieWriterInfo GeefPartitieWriterInfoVanSpDb(Guid DbId)
		{
			return GeefDatabase(DbId).GeefPartitieWriterInfoVanSpDb();
		}

		/// <summary>
		/// Wijzigt in DB en in-memory (als open) de VWG
		/// Indien de partitie niet in memory is,is TRUE teruggeven.
		/// Bij bepaalde errors mag je geen Database update doen. Geeft dan FALSE terug. Dus ipv Exception te throwen meteen returnen.
		/// </summary>
		internal static bool RenameMpDbPartitie(Guid DbId, Guid HPid, string NieuwePNaamInDb)
		{
			DhDbDatabase Database = GeefDatabase(DbId);

			bool AndereVWGisGebruikt = Database.RenameMpDbPartitie(HPid, NieuwePNaamInDb);
			// The in-memory name changes only when the database reports true. Only the first open
			// partition with this HPid is renamed. If that partition is not open, only a trace is
			// written.
			if (AndereVWGisGebruikt)
			{
				bool IsRenamed = false;
				foreach (KeyValuePair<Guid, DhDbDBPartitie> DbKeyVal in Database.DBPartitieHash)
				{
					DhDbDBPartitie DBPartitie = DbKeyVal.Value;
					if (DBPartitie.HPid == HPid)
					{
						IsRenamed = true;
						DhDbLog.LogTrace("DTKLDBS_RENAMPART_RENAMED", DhDbLogSeverity.Celebrate, string.Format("{0}Partitie rename in memory gedaan: NaamInDb [{1}]=>[{2}], HPid={{{3}}}", DBPartitie.LogTag, DBPartitie.NaamInDb, NieuwePNaamInDb, HPid));
						DBPartitie.NaamInDb = NieuwePNaamInDb;
						break;
					}
				}
				if (!IsRenamed)
				{
					DhDbLog.LogTrace("DTKLDBS_RENAMPART_NOTRENAMED", DhDbLogSeverity.Celebrate, string.Format("Partitie is niet open, geen rename in memory gedaan naar [{0}], HPid={{{1}}}", NieuwePNaamInDb, HPid));
				}
			}

			return AndereVWGisGebruikt;
		}

		/// <summary>
		/// VerwijderOokPartitieInfo : alleen true voor een nieuwe Partitie waarvan we de gegevens niet willen bewaren.
		/// VolgNrAdminMagWeg mag alleen true zijn als  VerwijderOokPartitieInfo true is, anders is het kapot.
		/// </summary>
		internal static void MaakLeegGeslotenMpDbPartitie(Guid DbId, Guid HPid, bool VerwijderOokPartitieInfo, bool VolgNrAdminMagWeg)
		{
			GeefDatabase(DbId).MaakLeegGeslotenMpDbPartitie(HPid, VerwijderOokPartitieInfo, VolgNrAdminMagWeg);
		}

		internal static void MaakLeegGeslotenSpDbPartitie(Guid DbId, bool VolgNrAdminMagWeg)
		{
			GeefDatabase(DbId).MaakLeegGeslotenSpDbPartitie(VolgNrAdminMagWeg);
		}

		internal static bool MagIkMutatieReeksStarten(Guid DbId, Guid HPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep, Guid SessieId)
		{
			return GeefDatabase(DbId).MagIkMutatieReeksStarten(HPid, PartitieWriterGroep, SessieId);
		}

		internal static void WijzigDBPartitieWriterInfoInDb(Guid DbId, Guid HPid, DhDbDBPartitieWriterInfo PartitieWriterInfo)
		{
			GeefDatabase(DbId).WijzigDBPartitieWriterInfoInDb(HPid, PartitieWriterInfo);
		}

		internal static bool LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(Guid DbId, Guid HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext FunctieContext, DhDbDBPartitieWriterInfo PartitieWriterInfo, byte MatchPrioriteit)
		{
			return GeefDatabase(DbId).LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(HPid, FunctieContext, PartitieWriterInfo, MatchPrioriteit);
		}

		/// <summary>
		/// Kloont Bestaande MpDb-Partitie naar nieuwe MpDb-Partitie in Mp-DB
		/// </summary>
		/// <param name="BronZPid">Niet IsTemplateZPid</param>
		/// <param name="SaveAs"></param>
		/// <param name="DoelPartitieLogNaam">Kan gewijzigd zijn via NaamSjabloon</param>
		/// <returns></returns>
		internal static Guid KloonPartitieNaarNieuwePartitieInOpenMpDb(Guid BronZPid, bool SaveAs, Guid DoelDbId, string DoelPartitieLogNaam, string DoelPartitieNaamInDb, bool SluitBronDbNaAfloop)
		{
			DhDbDatabase DoelDb = GeefDatabase(DoelDbId);

			// The target must be a multi-partition database. The connection and the process lock
			// are checked before any cloning starts.
			if (!DoelDb.IsMultiPartitieDb)
			{
				throw new DhDbException("DTKLDBS_KPNNPIOMD_SPDB", DhDbLogSeverity.Severe, "DoelDb " + DoelDb.LogTag + " mag niet SPDB zijn.", null);
			}

			/* Check if connection is active */
			DoelDb.DatabaseManager.CheckDatabaseConnectieStatus(false);
			/* Check if in process is locked */
			DoelDb.DatabaseManager.CheckProcesLockStatus(false);

			return KloonPartitieNaarNieuwePartitie(BronZPid, SaveAs, DoelDb, DoelPartitieLogNaam, DoelPartitieNaamInDb, SluitBronDbNaAfloop);
		}

		/// <summary>
		/// Kloont Bestaande Partitie naar nieuwe Partitie
		/// </summary>
		/// <param name="BronZPid">Niet IsTemplateZPid</param>
		/// <param name="SaveAs"></param>
		/// <param name="DoelPartitieLogNaam">Kan gewijzigd zijn via NaamSjabloon</param>
		/// <returns></returns>
		internal static Guid KloonPartitieNaarNieuwePartitie(Guid BronZPid, bool SaveAs, DhDbDatabase DoelDb, string DoelPartitieLogNaam, string DoelPartitieNaamInDb, bool SluitBronDbNaAfloop)
		{
			DhDbDBPartitie BronDbPart = DhDbDBPartitieSet.GeefDatabasePartitie(BronZPid, true);
			DhDbDatabase BronDb = BronDbPart.Database;

			/* Set voor later of Doel en Bron hetzelfde zijn */
			bool BronEnDoelZijnHetzelfde = DoelDb == BronDb;

			/* Do clonen */
			Guid NieuweHPid = BronDbPart.KloonPartitieNaarNieuwePartitie(SaveAs, DoelDb, DoelPartitieLogNaam, DoelPartitieNaamInDb);

			/* Sluit Db van gekloonde partitie indien gevraagd, want dat mag niet als SaveAs oude partitie weggooit. */
			if (SaveAs && SluitBronDbNaAfloop && !BronEnDoelZijnHetzelfde)
			{
				// The source database is closed only after the clone has succeeded, and never when
				// it is also the target, because the new partition lives there.
				CloseDatabaseEnZijnDbPartities(BronDb, false);
			}

			/* Return [H]Pid van crreeerde Partitie */
			return NieuweHPid;
		}

		internal static uint GeefVolgendeDbVolgNr()
		{
			// This is a post-increment, so the first call returns 0 and the second returns 1. As a
			// uint, the counter wraps back to 0 after uint.MaxValue.
			uint DbVolgNr = VolgendeDbVolgNr;
			VolgendeDbVolgNr++;

			return DbVolgNr;
		}

		//
		// --- Data fields
		//

		/// <summary>
		/// The hash containing the databases. Keys are GUID's.
		/// </summary>
		internal static Dictionary<Guid, DhDbDatabase> DatabaseHash = new Dictionary<Guid, DhDbDatabase>();
		internal static Dictionary<string, DhDbDatabase> DatabaseLocatieHash = new Dictionary<string, DhDbDatabase>();

		/// <summary>
		/// Alleen gebruikt bij BC en wordt gevuld bij de allereerste BC-DB in DbSpec.
		/// Dit zou een safety zijn, bij opvragen vd Pad zijn om te dubbel openen en het niet goed om een productie database heen kopieren
		/// Dit houden we in het geval dat we niet in Digihuismagazijn komen omdat de DbLogNaam verkeerd is, of omdat het DigihuisPuntpad altijd geldig is, want wordt anders ook null en dan error bij ALTERNATIEF_PAD_DIGIHUIS_MAGAZIJN
		/// </summary>
		private static string BcbPrimaireHoofdDbPad = null;

		/// <summary>
		/// Next database instance no.
		/// </summary>
		private static UInt32 VolgendeDbVolgNr = 0;
	}
}
