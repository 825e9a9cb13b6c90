/*
 * Runs product and company searches against one shared database for the whole process. The static
 * Initieer starts the libraries, opens a read-mode partition and its partition group, builds the
 * shared DhModel and hands the search API two evaluator callbacks; Sluit tears all of this down
 * again. Each instance opens its own search session and records DO and property selections in an
 * undo list. Every selection sends a batch of sub-commands to DhDbZoekApi, merges the answers
 * through VerwerkZoekResultaten and rebuilds the DO, property, company and EBO managers, after
 * which SetState recomputes the product set. Initieer must run before any instance is built, and
 * ZetProjectMagazijnFactory must be called before Initieer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DhDbData;
using LorsaLin;
using DhObject;
using DorviNo;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using DhGebouwModel;
using DhDocument;
using static DhDbData.DhDbZoekApi;
using DhDbData.MemoryDb;
using MemoryDb = DhDbData.MemoryDb;

namespace CYMELIA
{
	/// <summary>
	/// Static fields hold the single database, model and store shared by all instances, while
	/// instance fields hold one session's selection history and the managers derived from it.
	/// </summary>
	public class Zoektocht
	{
		/// <summary>
		/// Partition group opened by Initieer and cleared by Sluit; every search session an
		/// instance opens is created inside this group.
		/// </summary>
		private static Guid mDatabasePartitieGroepId = Guid.Empty;
		/// <summary>
		/// A non-empty value is the only thing IsGeinitieerd checks, so clearing it in Sluit or in
		/// the Initieer catch marks the whole class as uninitialised.
		/// </summary>
		private static Guid mDBProjectID  = Guid.Empty;
		/// <summary>
		/// Class names that GeefGewensteBOTs admits, compared against the enum's ToString text; set
		/// once by Initieer.
		/// </summary>
		private static StringCollection mBOTEnumWaarden = null;
		private static DhModel mModel = null;
		/// <summary>
		/// When a factory is set, ProjectMagazijn calls it on every read; otherwise the instance
		/// that Initieer built and stored in the next field is returned.
		/// </summary>
		private static Func<DhProjectMagazijn> mProjectMagazijnFactory = null;
		private static DhProjectMagazijn mProjectMagazijnStatic = null;
		/// <summary>
		/// Newest selection first, because successful selections are inserted at index 0; Selecteer
		/// replays it from the back so the oldest is applied first.
		/// </summary>
		private List<ISel> mUndoLijst = new List<ISel>();
		/// <summary>
		/// The front entry is the next selection Redo reapplies; Undo puts the undone selections in
		/// front of the previous redo entries.
		/// </summary>
		private List<ISel> mRedoLijst = new List<ISel>();
		private List<BedrInfo> mBedrLijst = new List<BedrInfo>();
		private List<BOTInfo> mBOTLijst = new List<BOTInfo>();
		/// <summary>
		/// Set by GeefOmvattendeProducten after it replaced the session's filter; GeefActieveEBOs
		/// then replays the recorded selections before it answers and clears the flag.
		/// </summary>
		private bool mOmvattendeOpdrachtUitgevoerd = false;
		/// <summary>
		/// Null means no abstract-company filter, true keeps only BedrInfo.AbstractBedr, and false
		/// removes it (see ApplyInformatieFilters).
		/// </summary>
		private bool? mIsAbstractGewenst = null;
		private DhDbBedrijfVlaggenEnum mInformatieVlaggen = 0;
		/// <summary>
		/// Build-up search requires both this and the next id to be non-empty and standard search
		/// requires both to be empty; a mix of one empty and one set is neither kind.
		/// </summary>
		private Guid mOpbouwDOID = Guid.Empty;
		private Guid mOpbouwItmID = Guid.Empty;
		/// <summary>
		/// Empty means no open session; ActiveerSessie reopens one on demand and SluitSessie
		/// empties it.
		/// </summary>
		private Guid mDBSessieID = Guid.Empty;
		private DOsManager mActieveDOsMngr = null;
		private EigsManager mActieveEigsMngr = null;
		private BedrsManager mActieveBedrsMngr = null;
		private EBOsManager mActieveEBOsMngr = null;
		/// <summary>
		/// Cache for GeefActieveEBOs; each change to selections or filters sets the dirty flag so
		/// the next call rebuilds the list.
		/// </summary>
		private bool mDirtyActieveEBOs = true;
		private List<EBOVerzInfo> mActieveEBOs = null;
		/// <summary>
		/// Both archive flags are passed unchanged to every session opened by
		/// OpenDatabaseZoekSessie.
		/// </summary>
		private bool m_SkipArchiefBosZichtbaar;
		private bool m_SkipArchiefBosOnzichtbaar;

		#region properties
		/// <summary>
		/// Copied onto each result-request sub-command built here; Initieer resets it to false.
		/// </summary>
		public static bool MaakZoekDump { get; set; }
		public static Guid DBProjectID { get { return mDBProjectID; } }

		public static Guid DatabasePartitieGroepID { get { return mDatabasePartitieGroepId; } }

		public static bool IsGeinitieerd { get { return (mDBProjectID != Guid.Empty); } }

		/// <summary>
		/// Throws before initialisation and returns null after Sluit has run, because both depend
		/// on the static fields that Sluit clears.
		/// </summary>
		public static DhModel Model
		{
			get
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				return mModel;
			}
		}

		/// <summary>
		/// With a factory set, each read calls the factory again, so two reads need not return the
		/// same store; without one, the store built in Initieer is returned.
		/// </summary>
		public static DhProjectMagazijn ProjectMagazijn 
		{
			get 
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				if(mProjectMagazijnFactory != null)
				{
					return mProjectMagazijnFactory();
				}
				return mProjectMagazijnStatic;
			} 
		}

		/// <summary>
		/// Only allowed before initialisation; the choice made here decides whether Initieer builds
		/// its own static store.
		/// </summary>
		public static void ZetProjectMagazijnFactory(Func<DhProjectMagazijn> magazijn)
		{
			if (IsGeinitieerd)
			{
				throw new InvalidOperationException("ZetProjectMagazijnThreadStatic is niet meer te zetten na initialisatie.");
			}
			mProjectMagazijnFactory = magazijn;
		}

		/// <summary>
		/// The returned view wraps the live list, so it shows later selections and undo steps
		/// without being re-read.
		/// </summary>
		public ReadOnlyCollection<ISel> UndoLijst
		{
			get
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				return mUndoLijst.AsReadOnly();
			}
		}

		public ReadOnlyCollection<ISel> RedoLijst
		{
			get
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				return mRedoLijst.AsReadOnly();
			}
		}

		/// <summary>
		/// The setter copies the given collection (null becomes an empty list) and marks results
		/// dirty, but it recomputes state immediately only while the DO manager is singular;
		/// otherwise the new list takes effect at the next SetState.
		/// </summary>
		public ReadOnlyCollection<BedrInfo> BedrLijst
		{
			get
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				return mBedrLijst.AsReadOnly();
			}
			set
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				mBedrLijst = 
					((value != null) 
						? new List<BedrInfo>(value)
						: new List<BedrInfo>());
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;
				if (mActieveDOsMngr.IsSingulier())
				{
					SetState();
				}
			}
		}

		/// <summary>
		/// Unlike BedrLijst, setting the BOT list always runs SetState, because SetState takes the
		/// BOT ids from this list.
		/// </summary>
		public ReadOnlyCollection<BOTInfo> BOTLijst
		{
			get
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				return mBOTLijst.AsReadOnly();
			}
			set
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				mBOTLijst = 
					((value != null) 
						? new List<BOTInfo>(value)
						: new List<BOTInfo>());
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;
				SetState();
			}
		}

		/// <summary>
		/// The getter works without initialisation; only the setter checks it before it marks
		/// results dirty and recomputes state.
		/// </summary>
		public bool? IsAbstractGewenst
		{
			get
			{
				return mIsAbstractGewenst;
			}
			set
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				mIsAbstractGewenst = value;
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;
				SetState();
			}
		}

		/// <summary>
		/// Bits outside BedrijfInformatieMask are dropped on assignment, so reading back may give
		/// fewer flags than were set.
		/// </summary>
		public DhDbBedrijfVlaggenEnum InformatieVlaggen
		{
			get
			{
				return mInformatieVlaggen;
			}
			set
			{
				if (!(IsGeinitieerd))
				{
					throw new InvalidOperationException("Niet geïnitieerd.");
				}
				mInformatieVlaggen = (value & DhDbBedrijfVlaggenEnum.BedrijfInformatieMask);
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;
				SetState();
			}
		}

		/// <summary>
		/// True only when both build-up ids are set; IsStandaardZoektocht is true only when both
		/// are empty.
		/// </summary>
		public bool IsOpbouwZoektocht { get { return ((mOpbouwDOID != Guid.Empty) && (mOpbouwItmID != Guid.Empty)); } }

		public bool IsStandaardZoektocht { get { return ((mOpbouwDOID == Guid.Empty) && (mOpbouwItmID == Guid.Empty)); } }

		public Guid OpbouwItemID { get { return (mOpbouwItmID); } }

		public Guid OpbouwDOID { get { return (mOpbouwDOID); } }

        public Guid DBSessieID { get { return (mDBSessieID); } }

		public bool ResultaatGewijzigd { get; set; }

        /// <summary>
        /// Each instance takes the static default at construction, so a later change to
        /// DefaultAlleenCylebexGoedgekeurd affects only instances created after it.
        /// </summary>
        public bool AlleenCylebexGoedgekeurd { get; set; } = DefaultAlleenCylebexGoedgekeurd;
		#endregion

		#region constructors
		/// <summary>
		/// The archive flags are stored before the session is opened because OpenDatabaseZoekSessie
		/// reads them; ResetState comes last since it sends a reset to that session and builds the
		/// empty managers before SetState.
		/// </summary>
		public Zoektocht(bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
		{
			if (!(IsGeinitieerd))
			{
				throw new Exception("Zoektochten niet geïnitieert.");
			}
			m_SkipArchiefBosZichtbaar = SkipArchiefBosZichtbaar;
			m_SkipArchiefBosOnzichtbaar = SkipArchiefBosOnzichtbaar;
			OpenDatabaseZoekSessie();
			mDirtyActieveEBOs = true;
			ResultaatGewijzigd = true;
			ResetState();
		}

		/// <summary>
		/// The default skips the invisible archive but searches the visible one.
		/// </summary>
		public Zoektocht() : this(false, true) {}

		[Obsolete("Zoektocht(SkipArchiefBos) is deprecated, please use Zoektocht(bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar) instead.")]
		public Zoektocht(bool SkipArchiefBos) : this(SkipArchiefBos, true) { }

		/// <summary>
		/// Build-up search with one flag for the visible archive; the invisible archive is always
		/// skipped.
		/// </summary>
		public Zoektocht(Guid OpbouwDOID, Guid OpbouwItmID, bool SkipArchiefBos = false) : this(OpbouwDOID, OpbouwItmID, SkipArchiefBos, true) {}

		/// <summary>
		/// Build-up search: the ids are stored before ResetState so that SetState takes the
		/// build-up branch when the DO manager is singular.
		/// </summary>
		public Zoektocht(Guid OpbouwDOID, Guid OpbouwItmID, bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
		{
			if (!(IsGeinitieerd))
			{
				throw new Exception("Zoektochten niet geïnitieert.");
			}
			mOpbouwDOID = OpbouwDOID;
			mOpbouwItmID = OpbouwItmID;
			m_SkipArchiefBosZichtbaar = SkipArchiefBosZichtbaar;
			m_SkipArchiefBosOnzichtbaar = SkipArchiefBosOnzichtbaar;
			OpenDatabaseZoekSessie();
			ResetState();
		}
		#endregion

		#region methods
		/// <summary>
		/// Overwrites the stored session id; a session that was open before is not closed here.
		/// </summary>
		private void OpenDatabaseZoekSessie()
		{
			mDBSessieID = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("ZoektochtSessie", DatabasePartitieGroepID, m_SkipArchiefBosZichtbaar, m_SkipArchiefBosOnzichtbaar);
		}

		/// <summary>
		/// Callback for the search API: it builds a temporary instance definition in the shared
		/// model from the BO id and DO ids, reads the requested item's value and then removes the
		/// object so the model does not grow per call. Returns null when the instance has no such
		/// item.
		/// </summary>
		private static object EvalueerEigenschapswaardeVanEBO(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			DhBasisGuidLijst BasisDoInstantGuidLijst = new DhBasisGuidLijst();
			for (int Indx = 0; Indx < DoIds.Length; Indx++)
			{
				BasisDoInstantGuidLijst.Add(DoIds[Indx]);
			}
			DhInstantie EboInstantie = new DhInstantieDefinitie(Model, BoId, BasisDoInstantGuidLijst);
			object Res = null;

			DhItem Eig = EboInstantie.GeefItem(EigItemId);
			
			if(Eig != null) 
			{
			  Res = Eig.Waarde;
			} 

			Model.VerwijderObject(EboInstantie.ObjectId); // Maak de model weer leeg

			return Res;
		}

		/// <summary>
		/// Same steps as EvalueerEigenschapswaardeVanEBO, but returns the item's dynamic range
		/// instead of its value.
		/// </summary>
		private static DhBereik EvalueerDynamischBereikVanEBO(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			DhBasisGuidLijst BasisDoInstantGuidLijst = new DhBasisGuidLijst();
			for (int Indx = 0; Indx < DoIds.Length; Indx++)
			{
				BasisDoInstantGuidLijst.Add(DoIds[Indx]);
			}
			DhInstantie EboInstantie = new DhInstantieDefinitie(Model, BoId, BasisDoInstantGuidLijst);
			DhBereik Res = null;

			DhItem Eig = EboInstantie.GeefItem(EigItemId);

			if (Eig != null)
			{
				Res = Eig.DynamischBereik;
			}

			Model.VerwijderObject(EboInstantie.ObjectId); // Maak de model weer leeg

			return Res;
		}

		/// <summary>
		/// Uses the fixed list of fifteen BOT class names; ZoekModus takes the default of the main
		/// overload, which is true.
		/// </summary>
		public static void Initieer(string Databasepad, DhDbData.DhDbDataManager.DhDbApplicatieType ApplicatieType)
		{
			StringCollection BOTEnumWaarden = new StringCollection();
			BOTEnumWaarden.Add("AKT");
			BOTEnumWaarden.Add("BED");
			BOTEnumWaarden.Add("PS");
			BOTEnumWaarden.Add("SFN");
			BOTEnumWaarden.Add("MTE");
			BOTEnumWaarden.Add("COM");
			BOTEnumWaarden.Add("RUG");
			BOTEnumWaarden.Add("RU");
			BOTEnumWaarden.Add("CON");
			BOTEnumWaarden.Add("KL");
			BOTEnumWaarden.Add("BD");
			BOTEnumWaarden.Add("OD");
			BOTEnumWaarden.Add("MAT");
			BOTEnumWaarden.Add("GEB");
			BOTEnumWaarden.Add("BDG");
			Initieer(Databasepad, BOTEnumWaarden, ApplicatieType);
		}

		/// <summary>
		/// Same fixed class list as the overload above, with the search mode passed through.
		/// </summary>
		public static void Initieer(string Databasepad, DhDbData.DhDbDataManager.DhDbApplicatieType ApplicatieType, bool ZoekModus)
		{
			StringCollection BOTEnumWaarden = new StringCollection();
			BOTEnumWaarden.Add("AKT");
			BOTEnumWaarden.Add("BED");
			BOTEnumWaarden.Add("PS");
			BOTEnumWaarden.Add("SFN");
			BOTEnumWaarden.Add("MTE");
			BOTEnumWaarden.Add("COM");
			BOTEnumWaarden.Add("RUG");
			BOTEnumWaarden.Add("RU");
			BOTEnumWaarden.Add("CON");
			BOTEnumWaarden.Add("KL");
			BOTEnumWaarden.Add("BD");
			BOTEnumWaarden.Add("OD");
			BOTEnumWaarden.Add("MAT");
			BOTEnumWaarden.Add("GEB");
			BOTEnumWaarden.Add("BDG");
			Initieer(Databasepad, BOTEnumWaarden, ApplicatieType, ZoekModus);
		}

		/// <summary>
		/// Returns at once when already initialised, so repeated calls keep the first BOT list and
		/// database. Startup order matters: the libraries start first, then the database and group
		/// open, the model is read, the search API receives both evaluator callbacks, and only then
		/// are BOTInfo, EigInfo and BedrInfo filled. On any failure the project id is cleared so
		/// IsGeinitieerd is false again, the info caches are closed, and the exception is rethrown
		/// wrapped.
		/// </summary>
		public static void Initieer(string Databasepad, StringCollection BOTEnumWaarden, DhDbData.DhDbDataManager.DhDbApplicatieType ApplicatieType, bool ZoekModus = true)
		{
			if (IsGeinitieerd)
			{
				return;
			}

			Zoektocht.MaakZoekDump = false;
			mBOTEnumWaarden = BOTEnumWaarden;
			try
			{
				LorsaLin.DhDll.Opstarten();

				DhObject.DhDll.Opstarten();

				// The application type is set before that library starts.
				DhGebouwModel.DhDll.ApplicatieType = ApplicatieType;
				DhGebouwModel.DhDll.Opstarten();

				DhGeometrie.DhDll.Opstarten();
				BelroRia.DhDll.Opstarten();
				DhCufDef.DhDll.Opstarten();
				DhProductPagina.DhDll.Opstarten();
				FenteNia.DhDll.Opstarten();
				TorleVel.DhDll.Opstarten();
				DhDocument.DhDll.Opstarten();
				DhAfbeeldstijl.DhDll.Opstarten();
				DhImport.DhDll.Opstarten();

				// A new GUID per call gives each initialisation its own database name.
				String DatabaseNaam = "Project_" + Guid.NewGuid().ToString();

				// These flags configure the open call; NieuwProject and Overschrijven are
				// overwritten through the out parameters.
				bool NieuwProject = true;
				bool AlsNieuwVerwijder = true;
				bool Overschrijven = false;
				bool LeesModus = true;
				bool MsgBoxTonen = false;
				bool BerichtTonen = false;
				DhCheckDatabasePath.CheckNetworkPathForDebugger(Databasepad);
				mDBProjectID = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(
					DatabaseNaam,
					Databasepad,
					AlsNieuwVerwijder,
					MsgBoxTonen,
					LeesModus,
					BerichtTonen,
					DhDbKluis2Manager.DhDbDbPartitieType.Hoofd,
					ZoekModus,
					DhDbUpgradeAction.GetUpgradeStatus(Databasepad, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden),
					-1,
					out NieuwProject,
					out Overschrijven);
				// The access log entry is written only when an existing database was opened, not a
				// new one.
				if (!NieuwProject)
				{
					DatabaseLock.AccessDirectoryLog(Databasepad, "Open Zoektocht");
				}

				// The partition group holds just the single project partition opened above.
				Guid[] DbPartitieIDs = new Guid[] { mDBProjectID };
				mDatabasePartitieGroepId = DhDbKluis2Manager.OpenDatabasePartitieGroep(
					"HoofdMagazijnDbg",
					DbPartitieIDs);

				mModel = new DhObject.DhModel();
				mModel.DatabaseId = mDBProjectID;
				mModel.DatabaseGroepId = mDatabasePartitieGroepId;
				mModel.LezenIncompleet(false);
				// The static store is built only when no factory was set, so ProjectMagazijn
				// always has one of the two sources.
				if (mProjectMagazijnFactory == null)
				{
					mProjectMagazijnStatic = new DhProjectMagazijn();
					mProjectMagazijnStatic.Nieuw(Zoektocht.mModel);
				}

				// Initialiseer de Zoekapi
				List<MemoryDb.DhDbZkBotZoekMap> BOTMap;
				List<MemoryDb.DhDbZkDotZoekMap> DOTMap;
				// The API calls back into the two static evaluators and returns the BOT and DOT
				// maps that BOTInfo needs next.
				DhDbZoekApi.Initialiseer(
					new DhDbZoekApi.DhDbEvalueerReceptVoorEbo(EvalueerEigenschapswaardeVanEBO),
					new DhDbZoekApi.DhDbEvalueerDynBereikVoorEbo(EvalueerDynamischBereikVanEBO),
					out BOTMap,
					out DOTMap);

				// Initialiseer modelinformatie
				BOTInfo.Initieer(BOTMap, DOTMap);
				// EigInfo reads BOTInfo.BOTDOTDOBoom, so BOTInfo must be initialised first.
				EigInfo.Initieer(Zoektocht.mModel, BOTInfo.BOTDOTDOBoom);
				BedrInfo.Initieer();

				
				InstantieManager.InitieerGebouwModelHook();
				
			}
			catch(Exception EX)
			{
				mDBProjectID = Guid.Empty;
				mModel = null;
				BOTInfo.Sluit();
				EigInfo.Sluit();
				BedrInfo.Sluit();
				throw new Exception("Zoektocht kon niet geïnitieerd worden.", EX);
			} 
		}

		/// <summary>
		/// Opens the session if needed and sends a single reset sub-command, clearing the session's
		/// current filter.
		/// </summary>
		private void ResetZoekFilter()
		{
			ActiveerSessie();
			List<iDhDbZoekDeelOpdracht> delop = new List<iDhDbZoekDeelOpdracht>();
			delop.Add(new DhDbResetZoekDeelOpdracht());
			DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, delop);
		}

		/// <summary>
		/// Closes the project database and then the database of each partition in the group, and
		/// shuts down the libraries it lists. The finally block clears the static ids and model and
		/// closes the info caches even when closing fails, so IsGeinitieerd is false either way; a
		/// failure is rethrown wrapped.
		/// </summary>
		public static void Sluit()
		{
			if (IsGeinitieerd)
			{
				try
				{
					DhDbKluis2Manager.CloseDatabase(mDBProjectID);
					foreach (Guid ZuivereDbPartitieId in DhDbKluis2Manager.GeefZPidsInDbPartitieGroep(mDatabasePartitieGroepId))
					{
						DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(ZuivereDbPartitieId));
					}
					DhObject.DhDll.Afsluiten();
					LorsaLin.DhDll.Afsluiten();
					DhGeometrie.DhDll.Afsluiten();
					DhDocument.DhDll.Afsluiten();
					BelroRia.DhDll.Afsluiten();
					FenteNia.DhDll.Afsluiten();
					TorleVel.DhDll.Afsluiten();
					DhAfbeeldstijl.DhDll.Afsluiten();
				}
				catch (Exception EX)
				{
					throw new Exception("Zoektocht kon niet afgesloten worden.", EX);
				}
				finally
				{
					mDBProjectID = Guid.Empty;
					mDatabasePartitieGroepId = Guid.Empty;
					mModel = null;
					BOTInfo.Sluit();
					EigInfo.Sluit();
					BedrInfo.Sluit();
				}
			}
		}

		// De algemene opzoekfuncties
		public BOTInfo GeefBOT(Guid BOTID)
		{
			// Kijk in de dictionary
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			// The as cast turns an entry of another type into null; the same pattern holds for the
			// four lookups below.
			return BOTInfo.BOTBijBOTID[BOTID] as BOTInfo;
		}

		public DOTInfo GeefDOT(Guid DOTID)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			// Kijk in de dictionary
			return DOTInfo.DOTBijDOTID[DOTID] as DOTInfo;
		}

		public DOInfo GeefDO(Guid DOID)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			// Kijk in de dictionary
			return DOInfo.DOBijDOID[DOID] as DOInfo;
		}

		public EigInfo GeefEig(Guid EigID)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			} 
			// Kijk in de dictionary
			return EigInfo.EigBijEigID[EigID] as EigInfo;
		}

		public BedrInfo GeefBedr(Guid BOID)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			// Kijk in de dictionary
			return BedrInfo.BedrBijBOID[BOID] as BedrInfo;
		}

		// De functies op het niveau van actieve instanties en producten.
		public List<BOTInfo> GeefBOTsVanActieveEBOs(int BOMinPop)
		{
			// No initialisation check here; it reads the EBO manager built by the most recent
			// SetState.
			return (mActieveEBOsMngr.GeefBOTs(BOMinPop));
		}

		public List<BOTInfo> GeefBOTsVanActieveDOs(int BOMinPop, int DOMinPop)
		{
			// Reads the DO manager built by the last DO or property selection, filtered by both
			// popularity minimums.
			return (mActieveDOsMngr.GeefBOTs(BOMinPop, DOMinPop));
		}

		public List<BOTInfo> GeefBOTsMetAfstandZero()
		{
			return mActieveEBOsMngr.GeefBOTsMetAfstandZero();
		}

		public List<BOTInfo> GeefBOTsMetAfstandEen()
		{
			return mActieveEBOsMngr.GeefBOTsMetAfstandEen();
		}

		/// <summary>
		/// Both distance properties come from the EBO manager of the last SetState.
		/// </summary>
		public int MinimumAfstandTotBron
		{
			get
			{
				return mActieveEBOsMngr.MinimumAfstandTotBron;
			}
		}

		public int MaximumAfstandTotBron
		{
			get
			{
				return mActieveEBOsMngr.MaximumAfstandTotBron;
			}
		}

        /// <summary>
        /// Static default copied into AlleenCylebexGoedgekeurd of each new instance.
        /// </summary>
        public static bool DefaultAlleenCylebexGoedgekeurd { get; set; }

		public List<DOInfo> GeefActieveDOs(Guid DOTID, int BOMinPop, int DOMinPop)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			return (mActieveDOsMngr.GeefDOs(DOTID, BOMinPop, DOMinPop));
		}

		public List<DOInfo> GeefActieveDOs(List<Guid> BOTIDs, int BOMinPop, int DOMinPop)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			return (mActieveDOsMngr.GeefDOs(BOTIDs, BOMinPop, DOMinPop));
		}

		public List<DOInfo> GeefDOsActieveEBOs()
		{
			return mActieveEBOsMngr.GeefDOsActieveEBOs();
		}

        public List<EigInfo> GeefActieveEigs(List<Guid> BOTIDs, int BOMinPop, DhItemClassificatie Classificatie)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			return(mActieveEigsMngr.GeefEigs(BOTIDs, BOMinPop, Classificatie));
		}

		public List<BedrInfo> GeefBedrs()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			return (mActieveBedrsMngr.GeefBedrs());
		}

		public List<BedrInfo> GeefActieveBedrs()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			return (mActieveBedrsMngr.GeefActieveBedrs());
		}

		public int GeefAfstandTotBronVanActiefBedrijf(Guid BedrId)
		{
			return mActieveBedrsMngr.GeefAfstandTotBronVanActiefBedrijf(BedrId);
		}

		/// <summary>
		/// After GeefOmvattendeProducten the session filter no longer matches the recorded
		/// selections, so they are replayed first. While the cache is clean, the stored list is
		/// returned as is, whatever BOTIDs and BOMinPop are passed.
		/// </summary>
		public List<EBOVerzInfo> GeefActieveEBOs(List<Guid> BOTIDs, int BOMinPop)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if (mOmvattendeOpdrachtUitgevoerd)
			{
				// Om de normale zoekbaarheid te behouden gaan we eerst de zoektocht uitvoeren met de onderliggende selecties
				// daarna wordt de oorspronkelijke selectie teruggezet.
				List<ISel> CachedCachedUndoLijst = UndoLijst.ToList();
				// Both lists are copied first because ResetState clears the undo list and the
				// company selection.
				ReadOnlyCollection<BedrInfo> CachedBedrLijst = new ReadOnlyCollection<BedrInfo>(BedrLijst.ToList());

				// Example: no recorded selections but two selected companies, so only ResetState
				// runs before the companies are set again; with recorded selections, the reset
				// inside the replay has already run.
				if (CachedCachedUndoLijst.Count > 0)
				{
					ResetState();
					Selecteer(CachedCachedUndoLijst);
				}
				if (CachedBedrLijst.Count > 0)
				{
					if (CachedCachedUndoLijst.Count == 0)
					{
						ResetState();
					}
					// The setter marks the cache dirty, so the list below is rebuilt from the
					// replayed state.
					this.BedrLijst = CachedBedrLijst;
				}
				mOmvattendeOpdrachtUitgevoerd = false;
			}
			if ((!(mDirtyActieveEBOs)) && (mActieveEBOs != null))
			{
				return mActieveEBOs;
			}
			mActieveEBOs = mActieveEBOsMngr.GeefEBOs(BOTIDs, BOMinPop);
			mDirtyActieveEBOs = false;
			return mActieveEBOs;
		}

		/// <summary>
		/// Runs an enclosing-products query with the given BO, DO ids and set properties, then asks
		/// for results. The answer goes into a new EBOsManager that is not stored, so the active
		/// managers stay as they were. Any failure reports through Trace.Fail and returns an empty
		/// list.
		/// </summary>
		public List<EBOVerzInfo> GeefOmvattendeProducten(Guid BoId, List<Guid> DoIds, List<DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap> GezetteEigenschappen)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}

			List<iDhDbZoekDeelOpdracht> SearchOrders = new List<iDhDbZoekDeelOpdracht>();
			DhDbZoekOmvattendeProductenZoekDeelOpdracht omvattendeProductenSearchOrder = new DhDbZoekOmvattendeProductenZoekDeelOpdracht(BoId, DoIds, GezetteEigenschappen);
			SearchOrders.Add(omvattendeProductenSearchOrder);
			// Called without an exclusion list, GeefGewensteBOTs returns null, so the result
			// request receives no BOT list.
			List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();
			bool ZetInstanceIds = true;
			bool PropageerProducten = true;
			DhDbGeefZoekResultaatZoekDeelOpdracht GeefOmvattendeProductenZoekResultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, ZetInstanceIds, PropageerProducten);
			((iDhDbZoekDeelOpdracht)GeefOmvattendeProductenZoekResultaat).MaakZoekDump = Zoektocht.MaakZoekDump;
			SearchOrders.Add(GeefOmvattendeProductenZoekResultaat);

			try
			{
				// De zoektocht ook eerst in de resultaat database uitvoeren en resultaten als ZoekResultaten.
				// Daarna instantieren in het model via de BOTInfo, BOInfo, DOTInfo en DOInfo klassen
				List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekresultaten = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekresultaten = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekresultaten = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekresultaten = null;
				List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekresultaten = null;
				List<Guid> bedrijven = null;
				List<Guid>[] BedrIDsPerDB = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
				var zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, SearchOrders);

				this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekresultaten, ref BOZoekresultaten, ref DOZoekresultaten, ref DOOuderZoekresultaten, ref ItmZoekresultaten, ref bedrijven, ref BedrIDsPerDB, ref bedrijfsZoekresultaten);

				List<Guid> GewensteBotIDS = BOTInfo.BOTDOTDOBoom.ConvertAll(cBot => cBot.ID);
				// Set before the results are built, so even a later failure leaves GeefActieveEBOs
				// replaying the recorded selections.
				mOmvattendeOpdrachtUitgevoerd = true;
				EBOsManager eboManager = new EBOsManager(BOTZoekresultaten, BOZoekresultaten, DOZoekresultaten, bedrijven);
				// Asks for EBOs of every BOT in the tree with a minimum popularity of 89.
				List<EBOVerzInfo> result = eboManager.GeefEBOs(GewensteBotIDS, 89);
				return result;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.Fail("Fout in GeefOmvattendeProducten.", e.Message);
				return new List<EBOVerzInfo>();
			}
		}

		public List<BedrInfo> GeefGoudenGidsBedrijven()
		{
			return mActieveEBOsMngr.GoudenGidsBedrijven;
		}

		/// <summary>
		/// Wraps a single DO selection in a list so it follows the same batching path as
		/// SelecteerDOs.
		/// </summary>
		public bool SelecteerDO(DOSel Sel)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			List<DOSel> Sels = new List<DOSel>();
			Sels.Add(Sel);
			return SelecteerDOs(Sels);
		}

		/// <summary>
		/// For each selection, its DOs are sorted by class and consecutive DOs of one class form
		/// one criterion sub-command, positive or negative, followed by a propagate; a result
		/// request closes the batch. The results rebuild the DO, property and company managers,
		/// then SetState runs. Returns false for an empty list, a failed search or a failed
		/// SetState.
		/// </summary>
		public bool SelecteerDOs(List<DOSel> Sels)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if (Sels.Count == 0)
			{
				return (false);
			}

			// de informatie die geselecteerd gaat worden
			List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres = null;
			List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres = null;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres = null;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres = null;
			List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres = null;
			List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
			List<Guid>[] BedrijfIdsPerDB = null;
			List<int>[] AfstandTotBronBedrijvenPerDB = null;
			List<Guid> CorvesFiatIdVerzameling = null;

			// The session must be open before any sub-command is sent, and the cached EBOs are
			// invalidated before the search.
			ActiveerSessie();
			mDirtyActieveEBOs = true;
			ResultaatGewijzigd = true;

			List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();
			foreach (DOSel EnkeleDOSel in Sels)
			{
				// Bepaal eerst de volgorde van de selectie voor de click batch
				List<DOInfo> DOs = EnkeleDOSel.DOs.OrderBy(x => x.DOT.KlasseEnum).ToList();

				// maak de batch
				DorviNo.DhDbKlasseEnum lastklasse = 0;
				List<Guid> doslist = new List<Guid>();
				int indx = 0;
				// Example: classes A, A, B in sorted order give criterion A with the first two
				// DOs, then criterion B with the third; a single DO is emitted at once because it
				// is also the last. A selection without DOs adds only the propagate.
				foreach (DOInfo i in DOs)
				{
					indx++;
					bool addandbreak = false;
					if (indx == DOs.Count)
					{
						addandbreak = true;
					}
					iDhDbZoekDeelOpdracht DOSelOpdracht = null;
					if (lastklasse == 0)
					{
						lastklasse = i.DOT.KlasseEnum;
						doslist.Add(i.ID);
					}
					else if (lastklasse == i.DOT.KlasseEnum)
					{
						doslist.Add(i.ID);
					}
					else if (lastklasse != i.DOT.KlasseEnum)
					{
						addandbreak = false;
						Guid[] artikelen = doslist.ToArray();
						if (EnkeleDOSel.IsNegatief)
						{
							DOSelOpdracht = new DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht(lastklasse, artikelen);
						}
						else
						{
							DOSelOpdracht = new DhDbDeelObjectCriteriumZoekDeelOpdracht(lastklasse, true, artikelen);
						}

						Opdrachten.Add(DOSelOpdracht);
						doslist = new List<Guid>();
						doslist.Add(i.ID);
						lastklasse = i.DOT.KlasseEnum;
						if (indx == DOs.Count)
						{
							addandbreak = true;
						}
					}
					if (addandbreak)
					{
						Guid[] artikelen = doslist.ToArray();
						if (EnkeleDOSel.IsNegatief)
						{
							DOSelOpdracht = new DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht(lastklasse, artikelen);
						}
						else
						{
							DOSelOpdracht = new DhDbDeelObjectCriteriumZoekDeelOpdracht(lastklasse, true, artikelen);
						}

						Opdrachten.Add(DOSelOpdracht);
					}
				}

				Opdrachten.Add(new DhDbPropageerZoekDeelOpdracht());
			}
			// vraag de lijst op
			List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();
			bool ZetInstanceIds = true;
			bool PropageerProducten = true;
			DhDbGeefZoekResultaatZoekDeelOpdracht GeefZoekResultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, ZetInstanceIds, PropageerProducten);
			((iDhDbZoekDeelOpdracht)GeefZoekResultaat).MaakZoekDump = Zoektocht.MaakZoekDump;
			Opdrachten.Add(GeefZoekResultaat);
			try
			{
				var zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
				this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref BedrijfIdsPerDB, ref bedrijfsZoekresultaten);
				// Only index 0 of the distance array is created; when the search returns no
				// database results the array is empty, the index access throws and the catch
				// returns false.
				AfstandTotBronBedrijvenPerDB = new List<int>[BedrijfIdsPerDB.GetLength(0)];
				AfstandTotBronBedrijvenPerDB[0] = new List<int>();
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.Fail("Fout bij DO-selectie.", e.Message);
				return false;
			}
			bool ResultaatAlsDeVolgende = Sels.Count > 0;
			if (ResultaatAlsDeVolgende)
			{
				// The DO manager must be replaced before UpdateActieveBedrijven, which reads the
				// active BOTs from it.
				mActieveDOsMngr = new DOsManager(BOTZoekres, BOZoekres, DOZoekres, DOOuderZoekres);
				mActieveEigsMngr = new EigsManager(ItmZoekres);
				UpdateActieveBedrijven(bedrijfsZoekresultaten, BedrijfIdsPerDB, AfstandTotBronBedrijvenPerDB);

				mActieveBedrsMngr = new BedrsManager(BedrijfIdsPerDB[0], AfstandTotBronBedrijvenPerDB);
				ResultaatAlsDeVolgende = SetState();
				if (ResultaatAlsDeVolgende)
				{
					// Only selections with a non-empty Term enter the undo list, so a selection
					// without a term is applied but cannot be undone; any successful selection
					// clears the redo list.
					foreach (ISel EnkeleSelectie in Sels)
					{
						if (EnkeleSelectie.Term.Length > 0)
						{
							mUndoLijst.Insert(0, EnkeleSelectie);
						}
					}
					mRedoLijst.Clear();
				}
			}
			return (ResultaatAlsDeVolgende);
		}

		/// <summary>
		/// Takes the active BOTs from the DO manager at minimum popularities 100 and 97, then
		/// appends each company result whose linked product BOTs overlap those BOTs or are empty.
		/// Ids and distances are both appended at index 0, so the two lists stay parallel; a
		/// distance of zero or below is stored as 0, so -1 becomes 0 and 3 stays 3.
		/// </summary>
		private void UpdateActieveBedrijven(List<MemoryDb.DhDbZkBoZoekResultaat> BedrijfsZoekres, List<Guid>[] BedrijfIdsPerDB, List<int>[] AfstandTotBronBedrijvenPerDB)
		{
			if (BedrijfIdsPerDB == null || BedrijfIdsPerDB.GetLength(0) == 0)
			{
				return;
			}

			int BOMinPopulariteit = 100;
			int DOMinPopulariteit = 97;
			if (IsOpbouwZoektocht)
			{
				DOMinPopulariteit = 97;
			}

			List<BOTInfo> BOTDOTLijst = mActieveDOsMngr.GeefBOTs(BOMinPopulariteit, DOMinPopulariteit);

			sDhDbBotVerzameling ActieveBots = new sDhDbBotVerzameling();
			foreach (BOTInfo EnkeleActieveBot in BOTDOTLijst)
			{
				ActieveBots.SetBot(EnkeleActieveBot.KlasseEnum);
			}

			if (BedrijfsZoekres.Count > 0)
			{
				foreach (MemoryDb.DhDbZkBoZoekResultaat EnkeleBedrijfZoekres in BedrijfsZoekres)
				{
					if (EnkeleBedrijfZoekres is MemoryDb.DhDbZkBedEboZoekResultaat)
					{
						MemoryDb.DhDbZkBedEboZoekResultaat BedEboZoekres = EnkeleBedrijfZoekres as MemoryDb.DhDbZkBedEboZoekResultaat;
						if (BedEboZoekres != null)
						{
							if ((BedEboZoekres.VerbondenProductBots.HeeftOverlap(ActieveBots)) || (BedEboZoekres.VerbondenProductBots.IsLeeg()))
							{
								BedrijfIdsPerDB[0].Add(BedEboZoekres.BoId);
								int AfstandTotBron = 0;
								if (BedEboZoekres.AfstandTotBron > 0)
								{
									AfstandTotBron = BedEboZoekres.AfstandTotBron;
								}
								AfstandTotBronBedrijvenPerDB[0].Add(AfstandTotBron);
							}
						}
					}
					else if (EnkeleBedrijfZoekres is MemoryDb.DhDbZkBedEboMetFiatZoekResultaat)
					{
						MemoryDb.DhDbZkBedEboMetFiatZoekResultaat BedEboMetFiatZoekres = EnkeleBedrijfZoekres as MemoryDb.DhDbZkBedEboMetFiatZoekResultaat;
						if (BedEboMetFiatZoekres != null)
						{
							if ((BedEboMetFiatZoekres.VerbondenProductBots.HeeftOverlap(ActieveBots)) || (BedEboMetFiatZoekres.VerbondenProductBots.IsLeeg()))
							{
								BedrijfIdsPerDB[0].Add(BedEboMetFiatZoekres.BoId);
								int AfstandTotBron = 0;
								if (BedEboMetFiatZoekres.AfstandTotBron > 0)
								{
									AfstandTotBron = BedEboMetFiatZoekres.AfstandTotBron;
								}
								AfstandTotBronBedrijvenPerDB[0].Add(AfstandTotBron);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks the search API for a dump of every open search session, not only this instance's.
		/// </summary>
		public static void MaakDumpZoekresultaten()
		{
			DhDbZoekApi.MaakZoekDumpVoorAlleZoekSessies();
		}

		/// <summary>
		/// maak een lijst met alle relevante BOTS, zonder de bots in BOTsExclusief
		/// </summary>
		/// <returns></returns>
		private List<DorviNo.DhDbKlasseEnum> GeefGewensteBOTs(List<DorviNo.DhDbKlasseEnum> BOTsExclusief = null)
		{
			List<DorviNo.DhDbKlasseEnum> result = null;
			if (BOTsExclusief != null)
			{
				if (BOTsExclusief.Count > 0)
				{
					foreach (DorviNo.DhDbKlasseEnum bot in BOTLijst.Select(x => x.KlasseEnum).ToList())
					{
						if (!BOTsExclusief.Contains(bot))
						{
							if (mBOTEnumWaarden.IndexOf(bot.ToString()) != -1)
							{
								if (result == null)
								{
									result = new List<DorviNo.DhDbKlasseEnum>();
								}
								result.Add(bot);
							}
						}
					}
				}
			}
			return (result);
		}

		/// <summary>
		/// Merges the five result kinds of each non-null entry. The output lists are created only
		/// once a non-null entry is found, so a null or empty input leaves them all null.
		/// </summary>
		private void VerwerkZoekResultaten(DhDbData.MemoryDb.DhDbDatabaseZoekResultaat[] zoekResultaten,
			ref List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres,
			ref List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres,
			ref List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres,
			ref List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres,
			ref List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres)
		{
			if (zoekResultaten == null)
			{
				return;
			}
			// An upper bound below zero means the array has no elements.
			if (zoekResultaten.GetUpperBound(0) < 0)
			{
				return;
			}
			for (int Indx = zoekResultaten.GetLowerBound(0); Indx <= zoekResultaten.GetUpperBound(0); Indx++)
			{
				if (zoekResultaten[Indx] == null)
				{
					continue;
				}
				if (BOTZoekres == null)
				{
					BOTZoekres = new List<MemoryDb.DhDbZkBotZoekResultaat>();
				}
				if (BOZoekres == null)
				{
					BOZoekres = new List<MemoryDb.DhDbZkBoZoekResultaat>();
				}
				if (DOZoekres == null)
				{
					DOZoekres = new List<MemoryDb.DhDbZkDoZoekResultaat>();
				}
				if (DOOuderZoekres == null)
				{
					DOOuderZoekres = new List<MemoryDb.DhDbZkDoZoekResultaat>();
				}
				if (ItmZoekres == null)
				{
					ItmZoekres = new List<MemoryDb.DhDbZkItemZoekResultaat>();
				}

				BOTZoekres.AddRange(zoekResultaten[Indx].BotZoekRes);
				BOZoekres.AddRange(zoekResultaten[Indx].BoZoekRes);
				DOZoekres.AddRange(zoekResultaten[Indx].DoZoekRes);
				DOOuderZoekres.AddRange(zoekResultaten[Indx].OuderDos);
				ItmZoekres.AddRange(zoekResultaten[Indx].ZoekbareItems);
			}
		}

		/// <summary>
		/// Appends every result kind across all database results, in order. Company results of
		/// either type go into both BOZoekresultaten and bedrijfsZoekresultaten. Each slot of
		/// BedrIDsPerDB gets an empty list that UpdateActieveBedrijven fills later, and results of
		/// other types only cause the output lists to be created.
		/// </summary>
		private void VerwerkZoekResultaten(List<DhDbData.iDhDbDatabaseZoekResultaat> zoekResultaten,
			ref List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekresultaten,
			ref List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekresultaten,
			ref List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekresultaten,
			ref List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekresultaten,
			ref List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekresultaten,
			ref List<Guid> FiatteerdersResultaten,
			ref List<Guid>[] BedrIDsPerDB,
			ref List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten)
		{
			if (BedrIDsPerDB == null)
			{
				// One slot per database result, so a search with no results gives a zero-length
				// array.
				BedrIDsPerDB = new List<Guid>[zoekResultaten.Count];
			}
			if (FiatteerdersResultaten == null)
			{
				FiatteerdersResultaten = new List<Guid>();
			}
			for (int ResIndx = 0; ResIndx < zoekResultaten.Count; ResIndx++)
			{
				DhDbData.iDhDbDatabaseZoekResultaat WerkZoekres = zoekResultaten[ResIndx];

				if (BOTZoekresultaten == null)
				{
					BOTZoekresultaten = new List<MemoryDb.DhDbZkBotZoekResultaat>();
				}
				if (BOZoekresultaten == null)
				{
					BOZoekresultaten = new List<MemoryDb.DhDbZkBoZoekResultaat>();
				}
				if (bedrijfsZoekresultaten == null)
				{
					bedrijfsZoekresultaten = new List<MemoryDb.DhDbZkBoZoekResultaat>();
				}
				if (DOZoekresultaten == null)
				{
					DOZoekresultaten = new List<MemoryDb.DhDbZkDoZoekResultaat>();
				}
				if (DOOuderZoekresultaten == null)
				{
					DOOuderZoekresultaten = new List<MemoryDb.DhDbZkDoZoekResultaat>();
				}
				if (ItmZoekresultaten == null)
				{
					ItmZoekresultaten = new List<MemoryDb.DhDbZkItemZoekResultaat>();
				}
				if (BedrIDsPerDB[ResIndx] == null)
				{
					BedrIDsPerDB[ResIndx] = new List<Guid>();
				}

				if (WerkZoekres is MemoryDb.DhDbDatabaseZoekResultaat)
				{
					MemoryDb.DhDbDatabaseZoekResultaat DbSearchResult = WerkZoekres as MemoryDb.DhDbDatabaseZoekResultaat;

					// Approver ids are concatenated across results; FilterPlusOpbouw later indexes
					// this combined list with FiatIndex.
					if (DbSearchResult.FiatteerdersRes != null)
					{
						FiatteerdersResultaten.AddRange(DbSearchResult.FiatteerdersRes);
					}

					if (DbSearchResult.BotZoekRes != null)
					{
						BOTZoekresultaten.AddRange(DbSearchResult.BotZoekRes);
					}

					if (DbSearchResult.BoZoekRes != null)
					{
						foreach (MemoryDb.DhDbZkBoZoekResultaat EenBoZoekRes in DbSearchResult.BoZoekRes)
						{
							BOZoekresultaten.Add(EenBoZoekRes);
							if (EenBoZoekRes is MemoryDb.DhDbZkBedEboZoekResultaat || EenBoZoekRes is MemoryDb.DhDbZkBedEboMetFiatZoekResultaat)
							{
								bedrijfsZoekresultaten.Add(EenBoZoekRes);
							}
						}
					}

					if (DbSearchResult.DoZoekRes != null)
					{
						DOZoekresultaten.AddRange(DbSearchResult.DoZoekRes);
					}

					if (DbSearchResult.OuderDos != null)
					{
						DOOuderZoekresultaten.AddRange(DbSearchResult.OuderDos);
					}

					if (DbSearchResult.ZoekbareItems != null)
					{
						ItmZoekresultaten.AddRange(DbSearchResult.ZoekbareItems);
					}
				}
			}
		}

		/// <summary>
		/// Chooses the NLSfB path while the DO manager is singular and the range path otherwise. On
		/// success both the DO and property managers are rebuilt and SetState runs; the selection
		/// is then pushed onto the undo list whatever its Term, and the redo list is cleared. Only
		/// the range path also rebuilds the company manager.
		/// </summary>
		public bool SelecteerEig(EigSel Sel)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if (Sel == null)
			{
				return (false);
			}
			bool ResultaatAlsDeVolgende;
			List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres;
			List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres;
			List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres;
			if (mActieveDOsMngr.IsSingulier())
			{
				ResultaatAlsDeVolgende = SelecteerEigSingulier(
					Sel,
					out BOTZoekres,
					out BOZoekres,
					out DOZoekres,
					out DOOuderZoekres,
					out ItmZoekres);
			}
			else
			{
				ResultaatAlsDeVolgende = SelecteerEigNonSingulier(
					Sel,
					out BOTZoekres,
					out BOZoekres,
					out DOZoekres,
					out DOOuderZoekres,
					out ItmZoekres);
			}
			if (!(ResultaatAlsDeVolgende))
			{
				return (false);
			}

			mActieveDOsMngr = new DOsManager(BOTZoekres, BOZoekres, DOZoekres, DOOuderZoekres);
			mActieveEigsMngr = new EigsManager(ItmZoekres);
			ResultaatAlsDeVolgende = SetState();
			if (ResultaatAlsDeVolgende)
			{
				mUndoLijst.Insert(0, Sel);
				mRedoLijst.Clear();
			}
			return (ResultaatAlsDeVolgende);
		}

		// Wat betreft de NLSfB filters geldt in het huidige model:
		// - gezet blijven
		// - Er kan niet In gezet worden met een ander filter, althans niet maken
		private bool SelecteerEigSingulier(EigSel Sel,
			out List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres,
			out List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres,
			out List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres,
			out List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres,
			out List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres)
		{
			BOTZoekres = null;
			BOZoekres = null;
			DOZoekres = null;
			DOOuderZoekres = null;
			ItmZoekres = null;
			List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
			List<Guid>[] bedrijvenPerDB = null;
			List<Guid> CorvesFiatIdVerzameling = null;
			if (Sel.Eigs.TrueForAll((EigInfo Eig) => { return (EigInfo.NLSfBEigs.Contains(Eig)); }))
			{
				if (Sel.Bereikcriterium is DhBereikLijst)
				{
					// kan alleen enkelvoudige waarden hebben
					if ((Sel.Bereikcriterium as DhBereikLijst).Waarden.Count > 0)
					{
						String NlSfBWaarde = (Sel.Bereikcriterium as DhBereikLijst).Waarden[0] as string;
						if (NlSfBWaarde == null)
						{
							throw new Exception("Geen eigenschapswaarde aanwezig.");
						}

						// The session and dirty flags are touched only after the input passed
						// these checks.
						ActiveerSessie();
						mDirtyActieveEBOs = true;
						ResultaatGewijzigd = true;

						List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();

						// de bots
						List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();
						bool ZetInstanceIds = true;
						bool PropageerResultaten = true;
						// The search starts from the NLSfB value, propagates, and only then
						// collects results.
						Opdrachten.Add(new DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht(NlSfBWaarde));
						Opdrachten.Add(new DhDbPropageerZoekDeelOpdracht());
						Opdrachten.Add(new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, ZetInstanceIds, PropageerResultaten));
						try
						{
							List<DhDbData.iDhDbDatabaseZoekResultaat> zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
							this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref bedrijvenPerDB, ref bedrijfsZoekresultaten);
						}
						catch (Exception e)
						{
							System.Diagnostics.Trace.Fail(
								"Fout bij NlSfB-selectie.", e.Message);
							return false;
						}
					}
					else
					{
						throw new Exception("Geen eigenschapswaarde aanwezig.");
					}
				}
				else
				{
					throw new Exception("Onjuist bereik van eigenschapswaarden.");
				}
			}
			else
			{
				System.Diagnostics.Trace.Fail("Non NL-SfB eigenschap als eerste zoekopdracht gebruikt.");
				return false;
			}
			return true;
		}

		// Wat betreft de non-NLSfB filters geldt in het huidige model:
		// - Toevoegen aan selectie is toegestaan
		// Er worden alleen propages uitgevoerd naar producten.
		// Bron het DO dat de selectie oplevert.
		// Doel een reeks van te vergelijken DOs (het bron DO mag nul DOs dragen)
		// Bereik constant binnen de reeks beoordeelde DOs
		private bool SelecteerEigNonSingulier(EigSel Sel,
			out List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres,
			out List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres,
			out List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres,
			out List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres,
			out List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres)
		{
			List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
			List<Guid>[] bedrijvenPerDB = null;
			List<Guid> CorvesFiatIdVerzameling = null;
			BOTZoekres = null;
			BOZoekres = null;
			DOZoekres = null;
			DOOuderZoekres = null;
			ItmZoekres = null;
			if (mActieveDOsMngr.IsSingulier())
			{
				throw new Exception("Situatie moet non-singulier zijn.");
			}
			try
			{
				ActiveerSessie();
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;

				bool EnkelEersteInstantie = true;
				bool PropageerMaKenAlleenOnderliggEBOs = true;
				// de bots
				List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();
				List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();
				if(Sel.SoortDOSelectedItems == null)
				{
					// The computed soort DOs are stored on the selection itself, so a replay
					// through undo or redo reuses them without asking the session again.
					Sel.SoortDOSelectedItems = GeefSoortDOsVoorEigInfos(Sel.Eigs);
				}

				// de eigenschappen
				foreach (EigInfo eig in Sel.Eigs)
				{
					List<Guid> SoortDosIds = new List<Guid>();
					foreach (Guid soortdoId in Sel.SoortDOSelectedItems.Select(x => x.Item1).ToList())
					{
						if ((DOInfo.DOBijDOID[soortdoId] as DOInfo).DOT.BOT.KlasseEnum == eig.BOT.KlasseEnum)
						{
							SoortDosIds.Add(soortdoId);
						}
					}

					if (SoortDosIds.Count > 0)
					{
						bool MatchAlsSubString = false;
						// Substring matching applies only to string properties, and the
						// selection's flag is ignored for other value types.
						if (eig.Waardetype == eItemWaardeType.DhString)
						{
							MatchAlsSubString = Sel.MatchAlsSubString;
						}
						Opdrachten.Add(new DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht(eig.DOT.KlasseEnum, eig.ID, SoortDosIds, Sel.Bereikcriterium, MatchAlsSubString));
					}
				}

				Opdrachten.Add(new DhDbPropageerZoekDeelOpdracht());

				DhDbGeefZoekResultaatZoekDeelOpdracht GeefZoekResultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, EnkelEersteInstantie, PropageerMaKenAlleenOnderliggEBOs);
				((iDhDbZoekDeelOpdracht)GeefZoekResultaat).MaakZoekDump = Zoektocht.MaakZoekDump;
				Opdrachten.Add(GeefZoekResultaat);
				try
				{
					List<DhDbData.iDhDbDatabaseZoekResultaat> zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
					this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref bedrijvenPerDB, ref bedrijfsZoekresultaten);

					// As in SelecteerDOs, only index 0 of the distance array is created and
					// filled.
					List<int>[] AfstandTotBronBedrijvenPerDB = new List<int>[bedrijvenPerDB.GetLength(0)];
					AfstandTotBronBedrijvenPerDB[0] = new List<int>();
					UpdateActieveBedrijven(bedrijfsZoekresultaten, bedrijvenPerDB, AfstandTotBronBedrijvenPerDB);
					mActieveBedrsMngr = new BedrsManager(bedrijvenPerDB[0], AfstandTotBronBedrijvenPerDB);
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.Fail(
						"Fout bij DO-selectie.", e.Message);
					return false;
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.Fail(
					"Fout bij Eig-selectie.", e.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sends one property-info request and, when PostReset is set, a reset afterwards so the
		/// session filter is not left changed. It does not call ActiveerSessie, so it needs a
		/// session that is already open.
		/// </summary>
		public List<DhDbData.iDhDbDatabaseZoekResultaat> GeefEigInfoSub(DhDbKlasseEnum EigItemKlasseEnum, Guid EitItemId, List<Guid> SoortDoIds, bool PostReset)
		{
			DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht GeefEigInfoOpdracht = new DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht(EigItemKlasseEnum, EitItemId, SoortDoIds, true);
			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, new iDhDbZoekDeelOpdracht[] { GeefEigInfoOpdracht });
			if (PostReset)
			{
				DhDbZoekApi.DhDbResetZoekDeelOpdracht ResetOpdracht = new DhDbZoekApi.DhDbResetZoekDeelOpdracht();
				DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, new iDhDbZoekDeelOpdracht[] { ResetOpdracht });
			}
			return (res);
		}

		/// <summary>
		/// Each BOT entry carries the start index of its block in DoSoortDoRes, and the next
		/// entry's start ends it, so the last BOT entry serves only as an end marker. Within a
		/// block, an entry whose distance is at most the smallest seen so far is inserted at the
		/// block's start and any other entry is appended. Example: distances 3, 1, 2 give 1, 3, 2,
		/// so the smallest ends up first without the block being fully sorted.
		/// </summary>
		public List<Tuple<Guid, int>> GeefSoortDOsVoorEigInfos(List<EigInfo> EigInfos)
		{
			ActiveerSessie();
			List<Tuple<Guid, int>> SoortDos = new List<Tuple<Guid, int>>();
			List<Guid> EigenschapWaarden = EigInfos.ConvertAll(Eig => Eig.ID);
			List<DhDbKlasseEnum> objItemKlassen = EigInfos.Select(x => x.DOT.KlasseEnum).ToList();
			List<iDhDbZoekDeelOpdracht> zoekOpdrachten = new List<iDhDbZoekDeelOpdracht>();
			zoekOpdrachten.Add(new DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht(objItemKlassen, EigenschapWaarden));
			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, zoekOpdrachten);
			if (res.Count > 0)
			{
				for (int iIndx = 0; iIndx < res.Count; iIndx++)
				{
					var r = res[iIndx];
					if (r is MemoryDb.DhDbDatabaseSoortDoSet)
					{
						var data = r as MemoryDb.DhDbDatabaseSoortDoSet;
						List<DhDbKlasseEnum> bots = new List<DhDbKlasseEnum>();
						List<int> indexen = new List<int>();
						foreach (MemoryDb.DhDbBotSoortDoSetInZoekResultaat bsdsr in data.BotSoortDoRes)
						{
							bots.Add(bsdsr.Bot);
							indexen.Add(bsdsr.SoortDoIndex);
						}
						int sorteerIndex = 0;
						for (int iIndx2 = 0; iIndx2 < bots.Count - 1; iIndx2++)
						{
							int minAfstandOpjj = int.MaxValue;
							int start = indexen[iIndx2];
							int eind = indexen[iIndx2+1];
							for (int subIndx = start; subIndx < eind; subIndx++)
							{
								MemoryDb.DhDbSoortDoInZoekResultaat sdir = data.DoSoortDoRes[subIndx];
								int AfstandTotBron = sdir.BesteAfstandTotBron;
								Tuple<Guid, int> kv = new Tuple<Guid, int>(sdir.SoortDoId, AfstandTotBron);
								if (AfstandTotBron <= minAfstandOpjj)
								{
									minAfstandOpjj = AfstandTotBron;
									if (SoortDos.Count > 0)
									{
										SoortDos.Insert(sorteerIndex, kv);
									}
									else
									{
										SoortDos.Add(kv);
									}
								}
								else
								{
									SoortDos.Add(kv);
								}
							}
							// The next block starts at the current end, so its inserts never move
							// earlier blocks.
							sorteerIndex = SoortDos.Count;
						}
					}
				}
			}
			return SoortDos;
		}

		/// <summary>
		/// Opens a new session only when none is open; an open session is reused as is.
		/// </summary>
		public void ActiveerSessie()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if (mDBSessieID == Guid.Empty)
			{
				OpenDatabaseZoekSessie();
			}
		}

		/// <summary>
		/// Clears the selection history, resets the session filter and closes the session. The
		/// managers are kept, and the next ActiveerSessie opens a fresh session. A DhDbException is
		/// swallowed, and if it occurs before the close, the session id keeps its old value.
		/// </summary>
		public void SluitSessie()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			try
			{
				mDirtyActieveEBOs = true;
				ResultaatGewijzigd = true;
				mUndoLijst.Clear();
				mRedoLijst.Clear();
				ResetZoekFilter();
				DhDbKluis2Manager.CloseZoekSessie(mDBSessieID);
				mDBSessieID = Guid.Empty;
			}
			catch (DorviNo.DhDbException)
			{
				// niks aan de hand
			}
		}

		/// <summary>
		/// Looks through every DO selection in the undo list, negative ones included, comparing DOs
		/// with ==.
		/// </summary>
		public bool IsDOGeselecteerd(DOInfo EenDO)
		{
			return (mUndoLijst.Exists(delegate (ISel Sel)
			{
				if (Sel is DOSel)
				{
					foreach (DOInfo AndereDO in ((DOSel)Sel).DOs)
					{
						if (AndereDO == EenDO)
						{
							return (true);
						}
					}
					return (false);
				}
				return (false);
			}));
		}

		/// <summary>
		/// True when any property selection in the undo list contains the property, compared with
		/// ==.
		/// </summary>
		public bool IsEigGeselecteerd(EigInfo EenEig)
		{
			return (mUndoLijst.Exists(delegate (ISel Sel)
			{
				if (Sel is EigSel)
				{
					return (((EigSel)Sel).Eigs.Exists(delegate (EigInfo AndereEig)
					{
						return (AndereEig == EenEig);
					}));
				}
				return (false);
			}));
		}
		
		/// <summary>
		/// The Stack constructor pushes the list in order, so the last element, the oldest
		/// selection in the newest-first undo list, is popped first. Consecutive DO selections are
		/// batched into one SelecteerDOs call, which throws on rejection, while property selections
		/// are applied one at a time with their result ignored. Example: newest-first [E3, D2, D1]
		/// applies D1 and D2 together, then E3.
		/// </summary>
		private void Selecteer(List<ISel> Sels)
		{
			Stack SelStapel = new Stack(Sels);
			while (SelStapel.Count > 0)
			{
				if (SelStapel.Peek() is DOSel)
				{
					List<DOSel> DOSels = new List<DOSel>();
					while ((SelStapel.Count > 0) && (SelStapel.Peek() is DOSel))
					{
						DOSels.Add(SelStapel.Pop() as DOSel);
					}
					if (!(SelecteerDOs(DOSels)))
					{
						throw new Exception("Onverwachte afwijzing van selectie.");
					}
				}
				while ((SelStapel.Count > 0) && (SelStapel.Peek() is EigSel))
				{
					EigSel EigSels = SelStapel.Pop() as EigSel;
					SelecteerEig(EigSels);
				}
			}
		}

		// Deze bepaalt de toestand als DOs en Eigenschappen allebei geselecteerd zijn.
		private bool SetState()
		{
			List<Guid> BOTIDs = mBOTLijst.ConvertAll(ConvBOT => ConvBOT.ID);
			if (mActieveDOsMngr.IsSingulier())
			{
				return (SetStateSingulier(BOTIDs));
			}
			else
			{
				return (SetStateNietSingulier(BOTIDs));
			}
		}

		/// <summary>
		/// In the singular case the branch depends only on the build-up ids stored at construction.
		/// </summary>
		private bool SetStateSingulier(List<Guid> BOTIDs)
		{
			if (IsStandaardZoektocht)
			{
				return(SetStateSingulierStandaadZoeken(BOTIDs));
			}
			else
			{
				return(SetStateSingulierOpbouwZoeken());
			}
		}

		/// <summary>
		/// Takes candidate companies from the company manager when it has any; otherwise all known
		/// companies are filtered here. The company selection is pruned to the candidates. With a
		/// selection left, the ArtikelInterface DO of each selected company is searched and
		/// propagated to fetch its products. The EBO manager is rebuilt even after a failed search,
		/// from whatever lists were filled.
		/// </summary>
		private bool SetStateSingulierStandaadZoeken(List<Guid> BOTIDs)
		{
			bool ResultaatVanBerekening = true;

			List<BedrInfo> Bedrs = new List<BedrInfo>();
			bool ListGewijzigd = false;

			if ((mActieveBedrsMngr != null) && (mActieveBedrsMngr.GeefBedrs().Count > 0)) // het magazijn bevat al gegevens en bedrijven
			{
				Bedrs = mActieveBedrsMngr.GeefBedrs();
				ListGewijzigd = mActieveBedrsMngr.ApplyInformatieFilters(mIsAbstractGewenst, mInformatieVlaggen);
			}
			else // het magazijn bevat geen gegevens, we moeten voorzichtig naiëf filteren
			{
				foreach (BedrInfo b in BedrInfo.BedrBijBOID.Values)
				{
					Bedrs.Add(b);
				}
				ListGewijzigd = ApplyInformatieFilters(ref Bedrs, mIsAbstractGewenst, mInformatieVlaggen);
			}
			if (ListGewijzigd)
			{

				Bedrs = mActieveBedrsMngr.GeefActieveBedrs();
			}
			else
			{
				// When the information filters changed nothing, the company manager is replaced by
				// an empty one.
				mActieveBedrsMngr = new BedrsManager();
			}
			// Ontlenen de geselecteerde uit deze verzameling
			mBedrLijst.RemoveAll(
				delegate (BedrInfo TestBedr)
				{
					return (!(Bedrs.Contains(TestBedr)));
				});
			if (mBedrLijst.Count == 0)
			{
				mActieveEBOsMngr = new EBOsManager();
			}
			else
			{
				// Haal de producten op waarbij alleen singuliere bedrijven gekoppelt zijn

				// de te vragen resultaten
				List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres = null;
				List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
				List<Guid>[] BedrijvenPerDB = null;
				List<Guid> CorvesFiatIdVerzameling = null;

				ActiveerSessie();

				try
				{
					List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();
					// de bots
					List<DorviNo.DhDbKlasseEnum> BotsExcl = new List<DhDbKlasseEnum>(1);
					// Property class BOTs are left out of the requested result kinds.
					BotsExcl.Add(DhDbKlasseEnum.Eigenschap);
					List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs(BotsExcl);
					bool ZetInstanceIds = true;
					bool PropageerResultaten = true;
					// Reset before and after the query so this product lookup leaves the session
					// filter empty.
					Opdrachten.Add(new DhDbResetZoekDeelOpdracht());

					List<Guid> ArtikelIds = new List<Guid>();
					foreach (BedrInfo b in mBedrLijst)
					{
						// Only the first DO of each selected company is used, and companies whose
						// first DO is not an ArtikelInterface add no id.
						DOInfo di = DOInfo.DOBijDOID[b.DOIDs[0]] as DOInfo;
						if (di.DOT.KlasseEnum == DhDbKlasseEnum.ArtikelInterface)
						{
							ArtikelIds.Add(di.ID);
						}
					}

					var terug = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ArtikelInterface, true, ArtikelIds.ToArray());
					Opdrachten.Add(terug);

					Opdrachten.Add(new DhDbPropageerZoekDeelOpdracht());
					Opdrachten.Add(new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, ZetInstanceIds, PropageerResultaten));
					Opdrachten.Add(new DhDbResetZoekDeelOpdracht());

					try
					{
						List<DhDbData.iDhDbDatabaseZoekResultaat> zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
							this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref BedrijvenPerDB, ref bedrijfsZoekresultaten);
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.Fail(
							"Fout bij DO-selectie.", e.Message);
						ResultaatVanBerekening = false;
					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.Fail(
						"Fout bij opvragen producten van bedrijven (singulier).", e.Message);
					ResultaatVanBerekening = false;
				}
				mActieveEBOsMngr = new EBOsManager(BOTZoekres, BOZoekres, DOZoekres, CorvesFiatIdVerzameling);
			}
			return (ResultaatVanBerekening);
		}

		/// <summary>
		/// Starts the search from the build-up DO and item, then rebuilds the DO and property
		/// managers from the result. A failed search returns false before any manager is replaced.
		/// Companies are rebuilt only after the nested SetState.
		/// </summary>
		private bool SetStateSingulierOpbouwZoeken()
		{
			bool ResultaatVanBerekening = true;

			// de te vragen resultaten
			List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres = null;
			List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres = null;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres = null;
			List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres = null;
			List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres = null;
			List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
			List<Guid>[] BedrijvenPerDB = null;
			List<int>[] AfstandTotBronBedrijvenPerDB = null;
			List<Guid> CorvesFiatIdVerzameling = null;

			ActiveerSessie();
			List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();
			// de bots
			List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();
			bool ZetInstanceIds = true;
			bool PropageerResultaten = true;
			Opdrachten.Add(new DhDbZoekVanuitOpbouwZoekDeelOpdracht(mOpbouwDOID, mOpbouwItmID)); // Geen Propageer!!!!!
			DhDbGeefZoekResultaatZoekDeelOpdracht GeefArtikelZoekResultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(GewensteBots, ZetInstanceIds, PropageerResultaten);
			((iDhDbZoekDeelOpdracht)GeefArtikelZoekResultaat).MaakZoekDump = Zoektocht.MaakZoekDump;
			Opdrachten.Add(GeefArtikelZoekResultaat);
			try
			{
				var zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
					this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref BedrijvenPerDB, ref bedrijfsZoekresultaten);
				// As elsewhere, only index 0 of the distance array is created, and an empty result
				// makes this access throw into the catch.
				AfstandTotBronBedrijvenPerDB = new List<int>[BedrijvenPerDB.GetLength(0)];
				AfstandTotBronBedrijvenPerDB[0] = new List<int>();
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.Fail(
					"Fout bij DO-selectie.", e.Message);
				return false;
			}
			mActieveDOsMngr = new DOsManager(BOTZoekres, BOZoekres, DOZoekres, DOOuderZoekres);
			mActieveEigsMngr = new EigsManager(ItmZoekres);
			// SetState is called again here. The supplier manager below is only rebuilt after it,
			// so SetState still sees the previous suppliers. A failed search has already returned
			// false above.
			ResultaatVanBerekening = SetState();
			UpdateActieveBedrijven(bedrijfsZoekresultaten, BedrijvenPerDB, AfstandTotBronBedrijvenPerDB);
			mActieveBedrsMngr = new BedrsManager(BedrijvenPerDB[0], AfstandTotBronBedrijvenPerDB);

			return (ResultaatVanBerekening);
		}

		/// <summary>
		/// With no BOTs selected, all product and company state is emptied. Otherwise the
		/// information filters run on the company manager; a standard search without companies gets
		/// an empty product set. In every other case the filtered product set for the chosen
		/// company ids is fetched, and the build-up approver filter and then the CYLEBEX filter are
		/// applied to it when enabled.
		/// </summary>
		private bool SetStateNietSingulier(List<Guid> BOTIDs)
		{
			bool ResultaatVanBerekening = true;

			if (mBOTLijst.Count == 0)
			{
				// Lees: Zonder selectie zijn er geen producten beschikbaar
				mActieveEBOsMngr = new EBOsManager(new List<DhDbData.MemoryDb.DhDbZkBotZoekResultaat>(), new List<DhDbData.MemoryDb.DhDbZkBoZoekResultaat>(), new List<DhDbData.MemoryDb.DhDbZkDoZoekResultaat>(), new List<Guid>());
				mActieveBedrsMngr = new BedrsManager(new List<Guid>(), new List<int>[0]);
				mBedrLijst.Clear();
			}
			else
			{
				// de te vragen resultaten
				List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres = null;
				List<MemoryDb.DhDbZkDoZoekResultaat> DOOuderZoekres = null;
				List<MemoryDb.DhDbZkItemZoekResultaat> ItmZoekres = null;
				List<MemoryDb.DhDbZkBoZoekResultaat> bedrijfsZoekresultaten = null;
				List<Guid>[] BedrijvenPerDB = null;
				List<Guid> CorvesFiatIdVerzameling = null;

				try
				{
					if (BedrijvenPerDB != null)
					{
						if (BedrijvenPerDB.GetUpperBound(0) >= 0)
						{
							mActieveBedrsMngr = new BedrsManager(BedrijvenPerDB[0], new List<int>[BedrijvenPerDB.GetLength(0)]);
						}
					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.Fail(
						"Fout bij opvragen bedrijven (non-singulier).", e.Message);
					ResultaatVanBerekening = false;
				}

				List<BedrInfo> Bedrs = mActieveBedrsMngr.GeefBedrs();
				List<Guid> BedrijfIDs = null;

				// Filters run on the manager itself; the returned flag says whether its active
				// list became smaller.
				bool ListGewijzigd = mActieveBedrsMngr.ApplyInformatieFilters(mIsAbstractGewenst, mInformatieVlaggen);
				if (ListGewijzigd)
				{
					Bedrs = mActieveBedrsMngr.GeefActieveBedrs();
				}

				if ((Bedrs.Count == 0) && (IsStandaardZoektocht))
				{
					mActieveEBOsMngr = new EBOsManager(new List<DhDbData.MemoryDb.DhDbZkBotZoekResultaat>(), new List<DhDbData.MemoryDb.DhDbZkBoZoekResultaat>(), new List<DhDbData.MemoryDb.DhDbZkDoZoekResultaat>(), new List<Guid>());
					mBedrLijst.Clear();
				}
				else
				{
					mBedrLijst.RemoveAll(
						delegate (BedrInfo TestBedr)
						{
							return (!(Bedrs.Contains(TestBedr)));
						});
					if(mBedrLijst.Count > 0)
					{
						BedrijfIDs = mBedrLijst.Select(ConvBedr => ConvBedr.BOID).ToList();
					}
					else
					{
						// Example: no selected companies and a filter that removed some gives the
						// ids of all remaining active companies, so the product set follows the
						// filter; with no filter change an empty id list is sent.
						if (!ListGewijzigd)
						{
							BedrijfIDs = new List<Guid>();
						}
						else
						{
							BedrijfIDs = Bedrs.Select(ConvBedr => ConvBedr.BOID).ToList();
						}
					}

					try
					{
						ActiveerSessie();
						List<iDhDbZoekDeelOpdracht> Opdrachten = new List<iDhDbZoekDeelOpdracht>();
						// de bots
						List<DorviNo.DhDbKlasseEnum> GewensteBots = GeefGewensteBOTs();

						Opdrachten.Add(new DhDbGeefGefilterdeProductenSetZoekDeelOpdracht(GewensteBots, BedrijfIDs));
						List<DhDbData.iDhDbDatabaseZoekResultaat> zoekResultaten = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mDBSessieID, Opdrachten);
							this.VerwerkZoekResultaten(zoekResultaten, ref BOTZoekres, ref BOZoekres, ref DOZoekres, ref DOOuderZoekres, ref ItmZoekres, ref CorvesFiatIdVerzameling, ref BedrijvenPerDB, ref bedrijfsZoekresultaten);
						mActieveEBOsMngr = new EBOsManager(BOTZoekres, BOZoekres, DOZoekres, CorvesFiatIdVerzameling);
						// The build-up approval filter runs before the CYLEBEX filter. The CYLEBEX filter
						// assumes that the approver filtering has already been applied.
						if (IsOpbouwZoektocht)
						{
							FilterPlusOpbouw(mActieveEBOsMngr, BOTZoekres, BOZoekres, DOZoekres, CorvesFiatIdVerzameling);
						}
						if(AlleenCylebexGoedgekeurd)
						{
							FilterCylebexGoedgekeurd(mActieveEBOsMngr, BOTZoekres, BOZoekres, DOZoekres, CorvesFiatIdVerzameling);
						}
					}
					catch(Exception e)
					{
						System.Diagnostics.Trace.Fail(
							"Fout bij opvragen producten van bedrijven (non-singulier).", e.Message);
						ResultaatVanBerekening = false;
					}
				}
			}
			return (ResultaatVanBerekening);
		}


		// van productenset die al door plus fiatteerders zijn gefilterd.
		// zetalle EBOs weg, waarbij cylebexGoedgekeurd voor een van de BOT-ins in de productenset false is.
		private void FilterCylebexGoedgekeurd(EBOsManager ebomanager, List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres, List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres, List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres, List<Guid> FiatteerderRes)
		{
			ebomanager.ClearNietGoedgekeurd();
			for (int BOTIndx = 0; BOTIndx < (BOTZoekres.Count - 1); BOTIndx++)
			{
				int BOstart = BOTZoekres[BOTIndx].BoIndex;
				int BOEind = BOTZoekres[BOTIndx + 1].BoIndex;
				for (int BOIndx = BOstart; BOIndx < BOEind; BOIndx++)
				{
					int DOstart = BOZoekres[BOIndx].DoIndex;
					int DOEind = BOZoekres[BOIndx + 1].DoIndex;
					bool? goedgekeurd = null;
					bool? isgekoppeld = null;
					bool? isgeinstantieerd = null;
					bool? isgroepskenmerk = null;
					for (int DOIndx = DOstart; DOIndx < DOEind; DOIndx++)
					{
						if ((goedgekeurd == null) || (goedgekeurd == false))
						{
							Guid DoId = DOZoekres[DOIndx].DoId;
							DhDbObject DB0bj = mModel[DoId];
							BOTInfo BOT = (DOTInfo.DOTBijDOTID[DB0bj.KlasseId] as DOTInfo).BOT;
							if (BOT.CylebexGoedgekeurdEigId == Guid.Empty) // Er is geen wctgoedgekeurdeigenschap: Goedgekeurd
							{
								goedgekeurd = true;
							}
							else
							{
								// Haal de waarde van de eigenschap uit het kenmerk of design
								DhItem DoEig = DB0bj.Items[BOT.CylebexGoedgekeurdEigId];
								if (DoEig !=null)
								{
									if (DoEig.Waarde != null)
									{
										// The property value must be a bool, or this cast throws.
										bool GekoppeldKenmerk = (bool)DoEig.Waarde;
										if (DB0bj.IsKenmerk)
										{
											// Is groepkenmerk?
											if (DB0bj is DhGroepsKenmerk)
											{
												isgroepskenmerk = GekoppeldKenmerk;
											}
											else
											{
												isgekoppeld = GekoppeldKenmerk;
											}
										}
										else
										{
											isgeinstantieerd = GekoppeldKenmerk;
										}
									}
								}
							}
						}
					}
					// Precedence, lowest to highest: goedgekeurd, instance, group property, linked
					// property. Example: an instance true and a linked property false give false,
					// so the EBO is marked not approved; if no slot was set, the EBO is also
					// marked not approved.
					var terugkeer = goedgekeurd;
					if(isgeinstantieerd != null)
					{
						terugkeer = isgeinstantieerd;
					}
					if (isgroepskenmerk != null)
					{
						terugkeer = isgroepskenmerk;
					}
					if (isgekoppeld != null)
					{
						terugkeer = isgekoppeld;
					}
					if (!(terugkeer ?? false))
					{
						ebomanager.ZetNietGoedgekeurd(BOZoekres[BOIndx].EboId);
					}
				}
			}
		}

		// van productenset die al gebruik heeft gemaakt van het established filter
		private void FilterPlusOpbouw(EBOsManager ebomanager, List<MemoryDb.DhDbZkBotZoekResultaat> BOTZoekres, List<MemoryDb.DhDbZkBoZoekResultaat> BOZoekres, List<MemoryDb.DhDbZkDoZoekResultaat> DOZoekres, List<Guid> FiatteerderRes)
		{
			Dictionary<Guid, DhBouwObject> geinstantieerdePlusFilters = new Dictionary<Guid, DhBouwObject>();
			
			// Earlier approver results are cleared so each EBO ends up either not approved or
			// linked to one approver.
			ebomanager.ClearFiatteerders();
			
					for (int BOTIndx = 0; BOTIndx < (BOTZoekres.Count-1); BOTIndx++)
					{
						int BOstart = BOTZoekres[BOTIndx].BoIndex;
						int BOEind = BOTZoekres[BOTIndx +1].BoIndex;
						for (int BOIndx = BOstart; BOIndx < BOEind; BOIndx++)
						{
							int GoedInd = -1;
							int FouInd = -1;

							if (BOZoekres[BOIndx]  is MemoryDb.DhDbZkBoMetFiatZoekResultaat)
							{
								GoedInd = (BOZoekres[BOIndx] as MemoryDb.DhDbZkBoMetFiatZoekResultaat).FiatIndex;
							}
							if (BOZoekres[BOIndx+1] is MemoryDb.DhDbZkBoMetFiatZoekResultaat)
							{
								FouInd = (BOZoekres[BOIndx+1] as MemoryDb.DhDbZkBoMetFiatZoekResultaat).FiatIndex;
							}

							if (FouInd > GoedInd)
							{
								int Doomstart = BOZoekres[BOIndx].DoIndex;
								int DoomEind = BOZoekres[BOIndx + 1].DoIndex;

								DhBasisGuidLijst terzakikmaarniknodighebIds = new DhBasisGuidLijst();
								for (int DOIndx = Doomstart; DOIndx < DoomEind; DOIndx++)
								{
									terzakikmaarniknodighebIds.Add(DOZoekres[DOIndx].DoId);
								}
								Guid Corvesid = FiatteerderRes[GoedInd];

								if (!InstantieManager.ControleerFiatteerder(BOZoekres[BOIndx].BoId, terzakikmaarniknodighebIds, geinstantieerdePlusFilters, Corvesid))
								{
									ebomanager.ZetNietGefiatteerd(BOZoekres[BOIndx].EboId);
								}
								else
								{
									ebomanager.ZetFiatteerderVanEbo(BOZoekres[BOIndx].EboId, Corvesid);
								}
							}
						}
				    }
					// The objects instantiated during the checks are removed from their models
					// once all BOs are done.
					VerwijderFiatteerders(geinstantieerdePlusFilters);
		}

		public Guid GeefFiatteerderVanEbo(Guid EboID)
		{
			return (mActieveEBOsMngr.GeefFiatteerderVanEbo(EboID));
		}

		/// <summary>
		/// Each object is removed from the object collection of its own model.
		/// </summary>
		private void VerwijderFiatteerders(Dictionary<Guid, DhBouwObject> geinstantieerdePlusFilters)
		{
			foreach (DhBouwObject kv in geinstantieerdePlusFilters.Values)
			{
				kv.Model.Objecten.Remove(kv);
			}
		}

		/// <summary>
		/// Works on a copy and returns whether the list shrank. With IsAbstractGewenst true, only
		/// the abstract company remains if it was present, and the flag filter is skipped. False
		/// removes it, and then each company must carry every requested flag; with flags A and B, a
		/// company with only A is dropped, but the abstract company is always kept by this flag
		/// test.
		/// </summary>
		private bool ApplyInformatieFilters(ref List<BedrInfo> Bedrs, bool? IsAbstractGewenst, DhDbBedrijfVlaggenEnum InformatieVlaggen)
		{
			List<BedrInfo> GefilterdeBedrs = new List<BedrInfo>(Bedrs);
			if (IsAbstractGewenst != null)
			{
				if (((bool)(IsAbstractGewenst)))
				{
					bool AbstractGevonden = GefilterdeBedrs.Contains(BedrInfo.AbstractBedr);
					GefilterdeBedrs.Clear();
					if (AbstractGevonden)
					{
						GefilterdeBedrs.Add(BedrInfo.AbstractBedr);
					}
					bool ifgewjzgd = (GefilterdeBedrs.Count < Bedrs.Count);
					Bedrs = GefilterdeBedrs;
					return (ifgewjzgd);
				}
				else
				{
					if (GefilterdeBedrs.Contains(BedrInfo.AbstractBedr))
					{
						GefilterdeBedrs.Remove(BedrInfo.AbstractBedr);
					}
				}
			}
			if (InformatieVlaggen != DhDbBedrijfVlaggenEnum.Niets)
			{
				GefilterdeBedrs.RemoveAll(
					delegate (BedrInfo Bedr)
					{
						return ((((Bedr.Vlaggen & InformatieVlaggen) != InformatieVlaggen) && (Bedr != BedrInfo.AbstractBedr)));
					});
			}
			bool terugkeer = (GefilterdeBedrs.Count < Bedrs.Count);
			Bedrs = GefilterdeBedrs;
			return (terugkeer);
		}

		/// <summary>
		/// Resets the session filter, empties history and company selection, and installs empty
		/// managers before SetState computes the starting state. The EBO cache is only marked
		/// dirty, not cleared.
		/// </summary>
		private void ResetState()
		{
			mDirtyActieveEBOs = true;
			ResultaatGewijzigd = true;
			ResetZoekFilter();
			mUndoLijst.Clear();
			mRedoLijst.Clear();
			mBedrLijst.Clear();
			mActieveDOsMngr = new DOsManager();
			mActieveEigsMngr = new EigsManager();
			mActieveBedrsMngr = new BedrsManager();
			SetState();
		}

		/// <summary>
		/// Negative DO selections are offered only while the DO manager is not singular.
		/// </summary>
		public bool IsNegatieveSelectieToegestaan()
		{
			return (!(mActieveDOsMngr.IsSingulier()));
		}

		#region undo en redo
		public void Undo()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			Undo(1);
		}

		/// <summary>
		/// Undoes the newest Aantal selections by resetting and replaying the rest. Example: undo
		/// [S3, S2, S1] and Aantal 2 replays S1 and leaves redo as [S2, S3] followed by the old
		/// redo entries, so Redo(1) reapplies S2 first. Selected companies are restored afterwards,
		/// as far as they still exist, except those named after an undone article selection.
		/// </summary>
		public void Undo(int Aantal)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if ((Aantal <= 0) || (Aantal > mUndoLijst.Count))
			{
				throw new ArgumentOutOfRangeException("Aantal is buiten bereik.");
			}

			// Copied now because ResetState and each replayed selection clear the redo list.
			List<ISel> OckeeretaalAandeRaiVanXwel = mRedoLijst.GetRange(0, mRedoLijst.Count);
			List<ISel> TeUndoënVanLaatsteReport = mUndoLijst.GetRange(0, Aantal);
			TeUndoënVanLaatsteReport.Reverse();
			List<ISel> OvergeblevenSels = mUndoLijst.GetRange(0, mUndoLijst.Count);
			OvergeblevenSels.RemoveRange(0, Aantal);

			ReadOnlyCollection<BedrInfo> OriginelePreSelBedrLijst = new ReadOnlyCollection<BedrInfo>(BedrLijst.ToList());

			foreach (ISel usel in TeUndoënVanLaatsteReport)
			{
				if (usel is DOSel && (usel as DOSel).DOs.First().DOT.KlasseEnum == DorviNo.DhDbKlasseEnum.ArtikelInterface)
				{

					// A selected company is dropped when its name equals the SysNaam of the first
					// DO in an undone article selection.
					OriginelePreSelBedrLijst = new ReadOnlyCollection<BedrInfo>(OriginelePreSelBedrLijst.Where(bed => bed.Naam != (usel as DOSel).DOs.First().SysNaam)
						.ToList());
				}
			}

			ResetState();
			mDirtyActieveEBOs = true;
			mActieveEBOs = null;
			ResultaatGewijzigd = true;
			Selecteer(OvergeblevenSels);

			// Companies are restored only when something was replayed and at least one remembered
			// company is still in the company list.
			if (OriginelePreSelBedrLijst.Count > 0 && mUndoLijst.Count > 0)
			{
				List <BedrInfo> Bedrijven = GeefBedrs();
				List<BedrInfo> gefilterdeBedrijvenLijst = OriginelePreSelBedrLijst.Intersect(Bedrijven).ToList();
				if (gefilterdeBedrijvenLijst.Count > 0)
				{
					BedrLijst = new ReadOnlyCollection<BedrInfo>(gefilterdeBedrijvenLijst);
				}
		
			}

			mRedoLijst.AddRange(TeUndoënVanLaatsteReport);
			mRedoLijst.AddRange(OckeeretaalAandeRaiVanXwel);
		}

		/// <summary>
		/// Removes a range from the middle of the undo list, then drops negative DO selections and
		/// property selections from the oldest end until a positive DO selection comes first.
		/// Example: newest-first [D4, E3, D2, N1] with BeginIndex 0 and Aantal 1 drops N1 and
		/// replays D2, then E3. The removed selections are not added to the redo list, which
		/// ResetState clears.
		/// </summary>
		public void Undo(int BeginIndex, int Aantal)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if ((BeginIndex < 0) || (BeginIndex > mUndoLijst.Count - 1))
			{
				throw new ArgumentOutOfRangeException("Beginindex is buiten bereik.");
			}
			if ((Aantal <= 0) || (Aantal > (mUndoLijst.Count - BeginIndex)))
			{
				throw new ArgumentOutOfRangeException("Aantal is buiten bereik.");
			}
			List<ISel> OvergeblevenSels = mUndoLijst.GetRange(0, mUndoLijst.Count);
			OvergeblevenSels.RemoveRange(BeginIndex, Aantal);
			OvergeblevenSels.Reverse();
			OvergeblevenSels = VerwijderNegatieveOfEigenschapSelecties(OvergeblevenSels);
			OvergeblevenSels.Reverse();

			ResetState();
			Selecteer(OvergeblevenSels);
		}

		/// <summary>
		/// Looks only at the first element and recurses while it removes one, so it stops at the
		/// first positive DO selection; an all-removable list ends empty.
		/// </summary>
		private List<ISel> VerwijderNegatieveOfEigenschapSelecties(List<ISel> OvergeblevenSels)
		{
			if (OvergeblevenSels.Count == 0)
			{
				return (OvergeblevenSels);
			}

			// verwijderen negatieve selectie
			List<ISel> UpdatedSelectieLijst = new List<ISel>(OvergeblevenSels);
			ISel EersteSelectie = OvergeblevenSels[0];
			if (EersteSelectie is DOSel)
			{
				if (((DOSel)EersteSelectie).IsNegatief)
				{
					UpdatedSelectieLijst.Remove(EersteSelectie);
				}
			}
			else if (EersteSelectie is EigSel)
			{
				// verwijderen filter
				UpdatedSelectieLijst.Remove(EersteSelectie);
			}

			if (UpdatedSelectieLijst.Count < OvergeblevenSels.Count)
			{
				return (VerwijderNegatieveOfEigenschapSelecties(UpdatedSelectieLijst));
			}
			else
			{
				return (OvergeblevenSels);
			}
		}

		public void Redo()
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			Redo(1);
		}

		/// <summary>
		/// Takes the first Aantal redo entries, reversed so Selecteer's stack applies them in redo
		/// order. Example: redo [S2, S3, S4] and Aantal 2 applies S2, then S3, and leaves [S4]. The
		/// remainder is assigned after Selecteer because each successful selection clears the redo
		/// list.
		/// </summary>
		public void Redo(int Aantal)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if ((Aantal <= 0) || (Aantal > mRedoLijst.Count))
			{
				throw new ArgumentOutOfRangeException("Aantal is buiten bereik.");
			}
			List<ISel> TeRedoënVanEerste = mRedoLijst.GetRange(0, Aantal);
			TeRedoënVanEerste.Reverse();
			List<ISel> OvergeblevenInRedoLijst = mRedoLijst.GetRange(0, mRedoLijst.Count);
			OvergeblevenInRedoLijst.RemoveRange(0, Aantal);

			// Alleen deze selectie uitvoeren
			Selecteer(TeRedoënVanEerste);

			// redo wordt pas hier gereset
			mRedoLijst = OvergeblevenInRedoLijst;
		}

		/// <summary>
		/// Reapplies a range without trimming the redo list here; any successful replayed selection
		/// clears the whole list.
		/// </summary>
		public void Redo(int BeginIndex, int Aantal)
		{
			if (!(IsGeinitieerd))
			{
				throw new InvalidOperationException("Niet geïnitieerd.");
			}
			if ((BeginIndex < 0) || (BeginIndex > mRedoLijst.Count - 1))
			{
				throw new ArgumentOutOfRangeException("Beginindex is buiten bereik.");
			}
			if ((Aantal <= 0) || (Aantal > (mRedoLijst.Count - BeginIndex)))
			{
				throw new ArgumentOutOfRangeException("Aantal is buiten bereik.");
			}

			List<ISel> TeRedoënVanEerste = mRedoLijst.GetRange(BeginIndex, Aantal);
			TeRedoënVanEerste.Reverse();

			// Alleen deze selectie uitvoeren
			Selecteer(TeRedoënVanEerste);
		}
	
		/// <summary>
		/// Replaces the property selection at indexVanFilter in the newest-first undo list. Newer
		/// selections are undone onto redo and captured, the target is undone, the new filter is
		/// applied and the captured ones are replayed. Example: [S3, F2, S1] with index 1 ends as
		/// S1, new filter, S3. Any exception is swallowed and leaves the state the steps had
		/// reached.
		/// </summary>
		public void VervangFilter(int indexVanFilter, EigSel selFilter)
		{
			try
			{
				// diep wegklikken
				if (indexVanFilter > 0)
				{
					Undo(indexVanFilter);
				}

				// The captured newer selections are taken before the target is undone, so the
				// remaining redo list leaves out both them and the replaced filter.
				List<ISel> TeRedoën = mRedoLijst.GetRange(0, indexVanFilter);
				TeRedoën.Reverse();
				List<ISel> OvergeblevenInRedoLijst = mRedoLijst.GetRange(0, mRedoLijst.Count);
				OvergeblevenInRedoLijst.RemoveRange(0, indexVanFilter);

				// verwijderen wegstaand filter
				Undo(1);
				SelecteerEig(selFilter);
				Selecteer(TeRedoën);

				// redo wordt pas hier gereset
				mRedoLijst = OvergeblevenInRedoLijst;
			}
			catch (Exception)
			{
				// negeren
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Calls to this method are compiled only in builds that define DEBUG; in other builds they
		/// are left out entirely.
		/// </summary>
		[Conditional("DEBUG")]
		private void SchrijfNaarConsole(string bericht)
		{
			System.Console.WriteLine(bericht);
		}
	}
}
