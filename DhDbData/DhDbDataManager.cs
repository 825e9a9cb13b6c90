/*
 * Serves as the static entry point of the data host. ApplicatieInit is called with an application
 * type and sets up logging and the config file. It then saves or restores a group of DhDbGlobals
 * switches, rejects conflicting switch combinations, builds the data model and registers a health
 * check. It can also start a background thread that resets dynamic trace levels and run a SQL
 * Server CE smoke test. ApplicatieClose clears the session state so a later ApplicatieInit can
 * open a new session, while most public members take LOCK_OBJECT and demand prior initialisation.
 * In between, bin-file updates, merges and version queries go to the partition and merge managers,
 * and internal helpers convert raw field values and Guids for SQL placeholders.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using data = System.Data.SqlServerCe;

using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbKluis2 = DhDbData.Kluis2;
using DhMemDbp = DhDbData.MemoryDb;
using DhZoekOpdr = DhDbData.Opdrachten;
using DhDbData.MemoryDb;

namespace DhDbData
{
	/// <summary>
	/// Deze klasse stelt een database op geheugenmedium beschikbaar
    /// Top-level publiek toegankelijke klasse voor data-host
	/// </summary>
	public static class DhDbDataManager
	{

        #region Gebruikt door applicaties voor initialiseren
        /// <summary>
        /// Each member's ordinal indexes APPLICATIE_TYPE_AFKOS, so a new member needs an
        /// abbreviation at the same position, or InitLoggingEnConfigFile throws for it. Onbepaald
        /// (ordinal 0) is the value before the first init and after ApplicatieClose, and
        /// ApplicatieInit rejects it.
        /// </summary>
        public enum DhDbApplicatieType
        {
            Onbepaald, ModelMaker, TestApplicatie01, DataBeheer, DataVuller, BouwConnectBibliotheek,
            WoonConnect, KozijnModule, DataUpdateApplicatie, CheckDatabase, MergeTool,BcWebPlaatser, BerichtenService
        }
        #endregion Gebruikt door applicaties voor initialiseren
       
		#region Consts
		
		/// <summary>
		/// Wildcard-guid, wordt als "*" weergegeven
		/// </summary>
		public static readonly Guid WildCardGuid = new Guid("{9750E904-CC0A-43b6-B97A-3D70D9AAC777}");

        /// <summary>
        /// Guid die staat voor "niet leeg", wordt als "!0" weergegeven
        /// </summary>
        public static readonly Guid NietLeegGuid = new Guid("{354A5484-F4FB-4542-A254-1986400B37B5}");

        /// <summary>
        /// Dummy bronverwijzing voor sjabloonkenmerken
        /// </summary>
        public static readonly Guid SjabloonKenmerkDummyBronverwijzing = new Guid("{58ce3c98-782e-4bb4-acd6-2fbdd49e96d7}");

		#endregion Consts
		
		#region Member vars
        /// <summary>
        /// Set by the first ApplicatieInit that gets past the consistency checks and never cleared,
        /// not even by ApplicatieClose. It decides whether logging, config, data model, health
        /// check and trace thread are set up or skipped, and CheckInitialisatieIsGedaan tests it.
        /// Volatile makes every read see the latest write.
        /// </summary>
        private static volatile bool APPLICATIE_INIT_GEDAAN = false;

        /// <summary>
        /// When true, InitLoggingEnConfigFile draws a random tag from 1 to 9998 that prefixes the
        /// log name. With the value set here, TestTag always becomes an empty string.
        /// </summary>
        private static readonly bool GEBRUIK_TESTTAG = false;

		/// <summary>
		/// Three-letter log abbreviations in enum order. For example, WoonConnect has ordinal 6 and
		/// maps to "WCN", and BerichtenService (ordinal 12) maps to the last entry, "BRS".
		/// </summary>
		private static readonly string[] APPLICATIE_TYPE_AFKOS = {"ONB", "MMK", "TA1", "DTB", "DTV", "BCB",
            "WCN", "KZM", "DUA", "CDB", "MRT", "BWP", "BRS"};
        /// <summary>
        /// Holds the trace-reset thread. It is created only inside the one-time block of
        /// ApplicatieInit, so at most one such thread is started per process.
        /// </summary>
        private static Thread DynamischTracelevelThread = null;
		
		// Hoofddatamodel, dit datamodel bevat alle tabeldefinities en velddefinities
        private static DhDbDataModel mDataModel = null;

        /// <summary>
        /// True between a successful ApplicatieInit and ApplicatieClose. Unlike
        /// APPLICATIE_INIT_GEDAAN it is cleared on close, which lets the next init run the switch
        /// setup and checks again instead of returning early.
        /// </summary>
        private static bool DataManagerIsGeinitialiseerd = false;

        // Bewaarde waarden van globalen bij de eerste initialisatie
        private static bool Sav_Globals_VERWERK_BINAIRE_VERSCHIL_FILE;
        private static bool Sav_Globals_DWING_BINFILE_AF;
        private static bool Sav_Globals_DWING_FYSIEKE_DB_AF;
        private static bool Sav_Globals_DWING_DB_READWRITE_AF;
        private static bool Sav_Globals_DWING_ZONDER_ZOEKMODUS_AF;
        private static bool Sav_Globals_LeesTabellenGesorteerdIn;
        
		// Applicatietype tijdens initialiseren
        internal static DhDbApplicatieType mApplicType = DhDbApplicatieType.Onbepaald;

		// Indicator om tijdens opbouw Database bepaalde fouten te negeren
		// is een copy van DhDbGlobals.COULANT_MODUS
		internal static bool COULANT_MODUS = false;
        // Indicator voor tijdens het importeren van UniConnect-instanties (uit DB, XML of .dll), bepaalde fouten te negeren;
        // is een copy van DhDbGlobals.COULANT_MODUS_INSTANTIES_INLEZEN
        internal static bool COULANT_MODUS_INSTANTIES_INLEZEN = false;
        // Indicator voor tijdens het muteren van UniConnect-instanties, bepaalde fouten te negeren;
        // is een copy van DhDbGlobals.COULANT_MODUS_INSTANTIES_MUTEREN
        internal static bool COULANT_MODUS_INSTANTIES_MUTEREN = false;

        // Indicator om VolgNr in data te ondersteunen
        internal static bool mAccepteerDataMetVolgNummer = false;

        // Indicator om te kijken of DefinitieVelden van Instanties gewijzigd mogen worden
        internal static bool mMagDefinitieVeldVanInstantiesWijzigen = false;

		// Overige globale variabelen
		
		// Lock-object voor alle Data-Publieke membervars
        public static readonly Object LOCK_OBJECT = new Object();

		/// <summary>
		/// Test databases older than this are deleted before each new SQL Server CE smoke test.
		/// </summary>
		private static readonly TimeSpan MAX_LEEFTIJD_TEST_DATABASES = new TimeSpan(0, 1, 0, 0, 0);  // 1 uur

        // Callback voor het bevragen van gebruikte filenamen in recept
        internal static DhDbGeefGebruikteBestandenInRecept mGeefGebruikteBestandenInRecept = null;

        // Met name voor MemoryDb-manager, zijn testplekken om outputfiles te hebben met een gemeenschappelijk patroon in naam
        internal static string TestTag = null;
        #endregion Member vars

        #region Props
        /// <summary>
        /// Het applicatietype waarmee de data-applicatie is geinitialiseerd
        /// </summary>
        public static DhDbApplicatieType ApplicatieType
        {
            get
            {
                // Reading under the lock makes a caller wait while ApplicatieInit or
                // ApplicatieClose runs, so it sees the type they leave behind.
                lock (LOCK_OBJECT)
                {
                    return mApplicType;
                }
            }
        }

        /// <summary>
        /// Bepaalt in welke mate data met VolgNr geaccepteerd wordt (bij het bouwen of (opnieuw) inlezen van MemoryDb)
        /// </summary>
        public static bool AccepteerDataMetVolgNummer
        {
            get
            {
                lock (LOCK_OBJECT)
                {
                    return mAccepteerDataMetVolgNummer;
                }
            }
            set
            {
                lock (LOCK_OBJECT)
                {
                    // Setting is only allowed after ApplicatieInit has run. A set before that
                    // throws, even when the value would not change.
                    CheckInitialisatieIsGedaan();

                    // Only a real change is stored and logged, so setting the same value twice
                    // writes one trace line.
                    if (mAccepteerDataMetVolgNummer != value)
                    {
                        mAccepteerDataMetVolgNummer = value;
                        string txt;
                        if (mAccepteerDataMetVolgNummer)
                        {
                            txt = string.Empty;
                        }
                        else
                        {
                            txt = "niet ";
                        }

                        DhDbLog.LogTrace("DATAMAN_ACDMVNR_WIJZIG", DhDbLogSeverity.Code16, "Data met VolgNr zal " + txt + "geaccepteerd worden");
                    }
                }

            }
        }

        /// <summary>
        /// Bepaalt of de velden voor de definitiekoppeling tijdens het inlezen van externe instanties mogen 
        /// worden ingevuld.
        /// </summary>
        public static bool MagDefinitieVeldVanInstantiesWijzigen
        {
            get
            {
                lock (LOCK_OBJECT)
                {
                    return mMagDefinitieVeldVanInstantiesWijzigen;
                }
            }
            set
            {
                lock (LOCK_OBJECT)
                {
                    // Same rules as AccepteerDataMetVolgNummer: init must have run, and only a
                    // change is logged.
                    CheckInitialisatieIsGedaan();

                    if (mMagDefinitieVeldVanInstantiesWijzigen != value)
                    {
                        mMagDefinitieVeldVanInstantiesWijzigen = value;
                        string txt;
                        if (mMagDefinitieVeldVanInstantiesWijzigen)
                        {
                            txt = string.Empty;
                        }
                        else
                        {
                            txt = "niet ";
                        }

                        DhDbLog.LogTrace("DATAMAN_MDFVINSTW_WIJZIG", DhDbLogSeverity.Code16, "Definitievelden van instanties mogen " + txt + "gewijzigd worden");
                    }
                }

            }
        }
        #endregion Propperties

        #region Geef staticstring die geinitialiseerd moet worden in Config-file

        /// <summary>
        /// Called only from ApplicatieInit while APPLICATIE_INIT_GEDAAN is false, and outside its
        /// try block, so these exceptions reach the caller without the DATAMAN_APLINI_FAAL wrapper.
        /// The log directory is set before the config file is read.
        /// </summary>
        private static void InitLoggingEnConfigFile(DhDbApplicatieType ApplicType)
        {
            // Logfile initialiseren
            try
            {
                int ApplicAfkId = (int)ApplicType;

                // Guards the array index against an enum value beyond the table, such as a cast
                // integer. The DhException thrown here is caught by the catch below and rethrown
                // under DATAMAN_INTLOGECNFL_FAALLOG.
                if (ApplicAfkId >= APPLICATIE_TYPE_AFKOS.Length)
                {
                    throw new DhException(string.Format("DhDbDataManager: onbekend applicatietype {0}, DATAMAN_INTLOGECNFL_APPLTYPE", ApplicType));
                }

                string ApplicAfk = APPLICATIE_TYPE_AFKOS[ApplicAfkId];

                if (GEBRUIK_TESTTAG)
                {
                    TestTag = new Random().Next(1, 9999).ToString();
                }
                else
                {
                    TestTag = string.Empty;
                }
                // Uniciteit logfiles bevorderen door afkorting applicatietype in naam
                string LogAfk = TestTag + "_" + ApplicAfk;
                // For DataBeheer with an empty TestTag, the name part becomes "_DTB". With a tag
                // such as 42, it becomes "42_DTB". The directory comes from DhDbFiler.
                DhDbLog.SetLogFileDir(DhDbFiler.GeefLogDirPad(), "LOG", LogAfk);
            }
            catch (Exception ex)
            {
                throw new DhException("Initialiseren logging faalt in DhDbDataManager, DATAMAN_INTLOGECNFL_FAALLOG", ex);
            }

            // Config-file initialiseren
            try
            {
                // The instance is not used afterwards; constructing it with the configuration path
                // is the whole step. Any failure is rethrown as DATAMAN_INTLOGECNFL_FAALCONF with
                // the cause attached.
                AldeRenConfig config = new AldeRenConfig(DhDbFiler.GeefConfiguratieFilePad());
            }
            catch (Exception ex)
            {
                throw new DhDbException("DATAMAN_INTLOGECNFL_FAALCONF", DhDbLogSeverity.Code06, "Initialiseren ConfigFile faalt in DhDbDataManager", ex);
            }
        }

        #endregion Geef staticstring die geinitialiseerd moet worden in Config-file

        #region Interne basisprocedures

        /// <summary>
        /// Controleert of ApplicatieInit is aangeroepen
        /// </summary>
        internal static void CheckInitialisatieIsGedaan()
        {
            // Tests only the one-time flag, so it still passes after ApplicatieClose. Whether a
            // session is open is held in DataManagerIsGeinitialiseerd, which this check does not
            // read.
            if (!APPLICATIE_INIT_GEDAAN)
            {
                throw new DhException("DhDbDataManager.ApplicatieInit is niet aangeroepen, DATAMAN_CHINITDONE_FAAL");
            }
        }

        #endregion Interne basisprocedures
        
        #region BinFile

        /// <summary>
        /// Verwerkt een binaire file (basisfile, hashfile of verschilfile) voor de database-partitie
        /// die hoort bij de opgegeven partitiespecificatie en het niveau.
        /// Een verschilfile wordt verwerkt tot een nieuwe binaire file.
        /// Eventuele oude files worden weggegooid.
        /// </summary>
        public static void UpdateBinFile(string FileNaam, bool MaakHashFile, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // The whole update runs under LOCK_OBJECT, so it cannot interleave with init, close or
            // another bin-file update.
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                const string FUNCNAAM = "[update BinFile]";
                DhDbLog.LogTrace("DATAMAN_UPDBINFL_START", DhDbLogSeverity.Code16, "Start functie " + FUNCNAAM);

                DhDbLog.LogAssert(!string.IsNullOrEmpty(FileNaam), "DATAMAN_UPDBINFL_NOFLNAM");
                string BaseDirPad;
                // Niveau is passed by ref, so the lookup may change it. The partition found
                // supplies both the database directory where the bin files live and the in-memory
                // partition manager used to process them.
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out var Kluis2Dbp);
                BaseDirPad = Kluis2Dbp.Database.CompleetDbPad;

                var memDbp = Kluis2Dbp.MemDbpManager;
                string VersieBezetStr;
                string VersieVrijStr;

                // The file name alone decides the kind: 'C' base file, 'H' hash-table file, 'D'
                // difference file. Any other result ends in DATAMAN_UPDBINFL_BINFLTP.
                char binFileSoort = DhMemDbp.DhDbMemDbpManager.BinFileBepaalType(FileNaam);

                if (binFileSoort == 'C') // BasisFile
                {
                    DhMemDbp.DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijCHEFilenaam(FileNaam, binFileSoort,
                        out VersieBezetStr, out VersieVrijStr);
                    DhMemDbp.DhDbMemDbpManager.BinFileCheckBinFileBestaat(BaseDirPad, VersieBezetStr, VersieVrijStr, binFileSoort);
                    // A hash file is generated only on request. The partition is first filled with
                    // an empty state, the hash file is written for the same versions as the base
                    // file, and the partition is reset, so it is left empty afterwards.
                    if (MaakHashFile)
                    {
                        memDbp.InitMemDbpMetNullen(false);
                        memDbp.MaakOnzoekbareEigenschappenHashFileIntern(BaseDirPad, VersieBezetStr, VersieVrijStr, false);
                        memDbp.Reset();
                    }
                }
                else if (binFileSoort == 'H') // file met Hashtabel-informatie 
                {
                    // The version strings come from the file name in the same way as for a 'C'
                    // file. The existence check is then done for both the 'H' file and its 'C'
                    // counterpart.
                    DhMemDbp.DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijCHEFilenaam(FileNaam, binFileSoort,
                        out VersieBezetStr, out VersieVrijStr);
                    DhMemDbp.DhDbMemDbpManager.BinFileCheckBinFileBestaat(BaseDirPad, VersieBezetStr, VersieVrijStr, binFileSoort);
                    // De HashTabel hoort bij de C-file met dezelfde naam
                    DhMemDbp.DhDbMemDbpManager.BinFileCheckBinFileBestaat(BaseDirPad, VersieBezetStr, VersieVrijStr, 'C');
                }
                else if (binFileSoort == 'D') // VerschilFile
                {
                    // A difference-file name carries a base version besides the two other version
                    // strings. The file is applied to produce new bin files, with a hash file as
                    // well when MaakHashFile is set. The partition is reset afterwards, as in the
                    // 'C' case.
                    DhMemDbp.DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijDFilenaam(FileNaam, out var VersieBasisStr,
                        out VersieBezetStr, out VersieVrijStr);
                    memDbp.InitMemDbpMetNullen(false);
                    memDbp.BinVerwerkVerschilFileIntern(BaseDirPad, VersieBasisStr, VersieBezetStr, string.Empty,
                        VersieVrijStr, string.Empty, MaakHashFile, false);
                    memDbp.Reset();
                }
                else
                {
                    throw new DhDbException("DATAMAN_UPDBINFL_BINFLTP", DhDbLogSeverity.Code01, "Foutief binfiletype voor file: " + FileNaam);
                }

                // Runs after all three kinds. It uses the VersieBezetStr the branch derived to
                // remove older bin files from the directory.
                DhMemDbp.DhDbMemDbpManager.BinFileVerwijderOudeFiles(BaseDirPad, VersieBezetStr);

                DhDbLog.LogTrace("DATAMAN_UPDBINFL_FINISH", DhDbLogSeverity.Code16, "Einde functie " + FUNCNAAM);
            }

        }

        #endregion BinFile en daarbij horende private functies

        #region Procedures gerelateerd aan initialiseren/reinitialiseren/afsluiten
        // Geeft datamodel terug 
        internal static DhDbDataModel DataModel()
		{
			// LogAssert checks that ApplicatieInit has built the model. The model is created only
			// in the one-time block of ApplicatieInit and is never cleared.
			DhDbLog.LogAssert(mDataModel != null, "DATAMAN_DATMODG_NOTINI");
			return mDataModel;
		}

        /// <summary>
        /// Afsluiten, mag ook opnieuw initialiseren
        /// </summary>
        public static void ApplicatieClose()
        {
            lock (LOCK_OBJECT)
            {
                // Throws if ApplicatieInit never ran. Past that, DataManagerIsGeinitialiseerd
                // detects a close without an open session, such as a second close.
                CheckInitialisatieIsGedaan();

                try
                {
                    DhDbLog.LogTrace("DATAMAN_APLCLO_APLCLO", DhDbLogSeverity.Code16, "ApplicatieDataproject closing, gebruikt door " + mApplicType.ToString());
                    if (!DataManagerIsGeinitialiseerd)
                    {
                        throw new DhDbException("DATAMAN_APLCLO_DTNOTINIT", DhDbLogSeverity.Code07, "Data-project is niet (meer) geinitialiseerd");
                    }

                    // Close is refused while DhDbUser2 reports a logged-in user.
                    if (DhDbKluis2.DhDbUser2.ErIsUser)
                    {
                        throw new DhDbException("DATAMAN_APLCLO_ERISUSR", DhDbLogSeverity.Code07, "Er is nog een user ingelogd");
                    }

                    // Only the session state is cleared. APPLICATIE_INIT_GEDAAN stays true, so the
                    // next ApplicatieInit skips logging, data model and thread setup and restores
                    // the saved globals instead.
                    mApplicType = DhDbApplicatieType.Onbepaald;

                    DataManagerIsGeinitialiseerd = false;
                }
                catch (Exception ex)
                {
                    // Every failure above, including the two checks of this method, arrives
                    // wrapped under DATAMAN_APLCLO_FAAL.
                    throw new DhDbException("DATAMAN_APLCLO_FAAL", DhDbLogSeverity.Code06,
                         "Closen data-applicatie faalt", ex);
                }
            }
        }

        /// <summary>
        /// Intialiseer de applicatie in afhankelijk van het type applicatie
        ///   een aantal globale instellingen in
        /// </summary>
        public static void ApplicatieInit(DhDbApplicatieType ApplicType)
        {
            lock (LOCK_OBJECT)
            {
                // Logging and config are set up only on the very first call. Even a call with
                // Onbepaald gets this far and sets up logging under "ONB" before the check below
                // rejects it.
                if (!APPLICATIE_INIT_GEDAAN)
                {
                    InitLoggingEnConfigFile(ApplicType);
                }
                try
                {
                    DhDbLog.LogTrace("DATAMAN_APLINI_APLINI", DhDbLogSeverity.Code16, "ApplicatieDataproject initialisatie, gebruikt door [" + ApplicType.ToString() + "]");

                    if (ApplicType == DhDbApplicatieType.Onbepaald)
                    {
                        throw new DhDbException("DATAMAN_APLINI_APPLONBEP", DhDbLogSeverity.Code07, "ApplicatieType is onbepaald");
                    }

                    // Er is al een vorige initialisatie geweest, we kijken wat we moeten doen
                    if (DataManagerIsGeinitialiseerd)
                    {
                        // With a session open, a repeated init changes nothing: the first type
                        // stays and the call returns before any global is touched. Example: with
                        // DataBeheer open, an init with MergeTool logs REAPLINI2 and keeps
                        // DataBeheer. If the open type is DataUpdateApplicatie, any different type
                        // throws instead.
                        if (ApplicType == mApplicType)
                        {
                            DhDbLog.LogTrace("DATAMAN_APLINI_REAPLINI1", DhDbLogSeverity.Code16, "Data-project re-initialisatie met gelijk applicatietype: [" +
                                mApplicType.ToString() + "]");
                        }
                        else
                        {
                            DhDbLog.LogTrace("DATAMAN_APLINI_REAPLINI2", DhDbLogSeverity.Code16, "Data-project re-initialisatie met ander applicatietype: [" +
                                    ApplicType.ToString() + "], maar blijft [" + mApplicType.ToString() + "]");

                            if (mApplicType == DhDbApplicatieType.DataUpdateApplicatie)
                            {
                                throw new DhDbException("DATAMAN_APLINI_RAPINDATUPD", DhDbLogSeverity.Code07,
                                    "Mag niet data-project re-initialisateren vanuit applicatietype [" + mApplicType.ToString() + "]");
                            }
                        }

                        return; // voorkeur van initialisateden wordt niet veranderd
                    }

                    // Eerste keer: globalen bewaren
                    if (!APPLICATIE_INIT_GEDAAN)
                    {
                        // The first init records the DhDbGlobals switches as configured, before
                        // any type-specific override below changes them.
                        Sav_Globals_VERWERK_BINAIRE_VERSCHIL_FILE = DhDbGlobals.VERWERK_BINAIRE_VERSCHIL_FILE;

                        Sav_Globals_DWING_BINFILE_AF = DhDbGlobals.DWING_BINFILE_AF;

                        Sav_Globals_DWING_FYSIEKE_DB_AF = DhDbGlobals.DWING_FYSIEKE_DB_AF;

                        Sav_Globals_DWING_DB_READWRITE_AF = DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC;

                        Sav_Globals_DWING_ZONDER_ZOEKMODUS_AF = DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF;

                        Sav_Globals_LeesTabellenGesorteerdIn = DhDbGlobals.LeesTabellenGesorteerdIn;
                    }
                    else // 2e-keer of meer: terugzetten initiele gezet in eerste keer
                    {
                        // Later inits, after ApplicatieClose, put the recorded switches back.
                        // Overrides made for the previous type, such as those for
                        // DataUpdateApplicatie, therefore do not carry over to the new type.
                        DhDbGlobals.VERWERK_BINAIRE_VERSCHIL_FILE = Sav_Globals_VERWERK_BINAIRE_VERSCHIL_FILE;

                        DhDbGlobals.DWING_BINFILE_AF = Sav_Globals_DWING_BINFILE_AF;

                        DhDbGlobals.DWING_FYSIEKE_DB_AF = Sav_Globals_DWING_FYSIEKE_DB_AF;

                        DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = Sav_Globals_DWING_DB_READWRITE_AF;

                        DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = Sav_Globals_DWING_ZONDER_ZOEKMODUS_AF;

                        DhDbGlobals.LeesTabellenGesorteerdIn = Sav_Globals_LeesTabellenGesorteerdIn;
                    }

                    // Stored before the overrides and checks. If a check below throws, mApplicType
                    // already holds the new type while DataManagerIsGeinitialiseerd stays false.
                    mApplicType = ApplicType;

                    // Globals specifieke voorkeur bij typen applicaties instellen, voor externe applicaties
                    if (DhDbDataManager.mApplicType == DhDbApplicatieType.DataUpdateApplicatie)
                    {
                        // DataUpdateApplicatie turns VERWERK_BINAIRE_VERSCHIL_FILE,
                        // DWING_BINFILE_AF and DWING_ZONDER_ZOEKMODUS_AF on and the two others
                        // off, and the checks below see these values. Because the first of them is
                        // now on, any other exclusive action enabled in the globals makes this
                        // type fail the next check.
                        DhDbGlobals.VERWERK_BINAIRE_VERSCHIL_FILE = true;
                        DhDbGlobals.DWING_BINFILE_AF = true;
                        DhDbGlobals.DWING_FYSIEKE_DB_AF = false;
                        DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = false;
                        DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
                    }

                    // testen of er geen tegenstrijdige instellingen zijn gemaakt
                    List<string> lijst = new List<string>(7);
                    // Collects the exclusive actions that are enabled; at most one may be on.
                    // Example: MAAK_BINAIRE_FILE and COMPACT_SQL_SERVER_CE_DATABASE both true give
                    // two entries, and the message names the first two in list order, "BinFile
                    // maken" and "Database compacten". A non-null DBP_DUMP_FILENAAM counts as an
                    // action, even when it is an empty string.
                    if (DhDbGlobals.VERWERK_BINAIRE_VERSCHIL_FILE)
                    {
                        lijst.Add("BinVerschilfile verwerken");
                    }
                    if (DhDbGlobals.MAAK_BINAIRE_FILE)
                    {
                        lijst.Add("BinFile maken");
                    }
                    if (DhDbGlobals.MAAK_BINAIRE_VERSCHIL_FILE)
                    {
                        lijst.Add("BinVerschilfile maken");
                    }
                    if (DhDbGlobals.MAAK_FYSIEKE_DB_UIT_BINFILE)
                    {
                        lijst.Add("DB uit BinFile maken");
                    }
                    if (DhDbGlobals.COMPACT_SQL_SERVER_CE_DATABASE)
                    {
                        lijst.Add("Database compacten");
                    }
                    if (DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB)
                    {
                        lijst.Add("Koude info in DB updaten");
                    }
                    if (DhDbGlobals.DBP_DUMP_FILENAAM != null)
                    {
                        lijst.Add("DBP dumpen naar tekstfile");
                    }

                    if (lijst.Count > 1)
                    {
                        throw new DhDbException("DATAMAN_APLINI_MLTBINFLACT", DhDbLogSeverity.Code06,
                            "Kan niet tegelijk " + lijst[0] + " en " + lijst[1]);
                    }

                    // DWING_DB_READWRITE_AF_TIJDENS_HC may not go with DWING_BINFILE_AF, and it
                    // switches DWING_FYSIEKE_DB_AF and DWING_ZONDER_ZOEKMODUS_AF on. Handling it
                    // first means the forced DWING_FYSIEKE_DB_AF takes part in the combined check
                    // that follows.
                    if (DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC)
                    {
                        if (DhDbGlobals.DWING_BINFILE_AF)
                        {
                            throw new DhDbException("DATAMAN_APLINI_DBDBLDWNG", DhDbLogSeverity.Code06,
                                "Kan niet schrijven naar een BinFile");
                        }
                        DhDbGlobals.DWING_FYSIEKE_DB_AF = true;
                        DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
                    }

                    // After the step above, this catches DWING_BINFILE_AF and DWING_FYSIEKE_DB_AF
                    // both set directly in the globals.
                    if (DhDbGlobals.DWING_BINFILE_AF && DhDbGlobals.DWING_FYSIEKE_DB_AF)
                    {
                        throw new DhDbException("DATAMAN_APLINI_DWNGBFFDB", DhDbLogSeverity.Code06,
                            "Kan niet tegelijk forceren naar BinFile en naar Fysieke DB");
                    }

                    // de data sorteren, want anders blijkt de code niet goed deterministisch te werken
                    if (DhDbGlobals.MAAK_BINAIRE_FILE)
                    {
                        DhDbGlobals.LeesTabellenGesorteerdIn = true;
                    }

                    // The lenient-mode flags are copied on every init that passes the checks, so
                    // changes to DhDbGlobals between sessions apply at the next init. A repeated
                    // init in an open session returns earlier and does not refresh them.
                    COULANT_MODUS = DhDbGlobals.COULANT_MODUS;
                    COULANT_MODUS_INSTANTIES_INLEZEN = DhDbGlobals.COULANT_MODUS_INSTANTIES_INLEZEN;
                    COULANT_MODUS_INSTANTIES_MUTEREN = DhDbGlobals.COULANT_MODUS_INSTANTIES_MUTEREN;

                    // De applicatie is nog niet geinitialiseerd, nu zelf doen
                    if (!APPLICATIE_INIT_GEDAAN)
                    {
                        // The flag is set before the one-time setup. If building the data model,
                        // starting the thread or the SQL CE test throws, the flag stays true, and
                        // a later call skips this block.
                        APPLICATIE_INIT_GEDAAN = true;

                        // Maak healthcheck-opdracht
                        DhZoekOpdr.DhDbOpdrachtHealthCheck healthCheck = new DhZoekOpdr.DhDbOpdrachtHealthCheck();

                        mDataModel = DhDbDataModel.MaakHdhDatamodel();

                        DhDbKluis2Manager.HealthCheck = healthCheck;

                        // TIMEOUT_DYNAMISCH_TRACELEVEL is in minutes, and 0 means no thread. The
                        // thread runs as a lowest-priority background thread, so it does not keep
                        // the process alive, and it receives the boxed uint as its start argument.
                        uint TimeOut = DhDbGlobals.TIMEOUT_DYNAMISCH_TRACELEVEL;
                        if (TimeOut > 0)
                        {
                            DhDbLog.LogTrace("DATAMAN_APLINI_DNTRALEV", DhDbLogSeverity.Code16, "Start dynamisch tracelevel zetten: " + TimeOut.ToString() + " minuten");

                            DynamischTracelevelThread = new Thread(ResetDynamischeTracelevelsThreadFunctie);
                            DynamischTracelevelThread.IsBackground = true;
                            DynamischTracelevelThread.Priority = ThreadPriority.Lowest;
                            DynamischTracelevelThread.Start(TimeOut);
                            // Gives up the rest of the current time slice, so the new thread can
                            // be scheduled.
                            Thread.Sleep(0);
                        }
                        else
                        {
                            DhDbLog.LogTrace("DATAMAN_APLINI_NDNTRALEV", DhDbLogSeverity.Code16, "Niet starten dynamisch tracelevel zetten");
                        }

                        // Runs last in the one-time block. It tests only when TEST_SQLSERVERCE_DB
                        // is set, and a failing test makes the whole init fail.
                        TestOfSqlServerCeWerkt();
                    }

                    // We zijn geinitialiseerd
                    DataManagerIsGeinitialiseerd = true;
                }
                catch (Exception ex)
                {
                    // Any failure in the try, including the DhDbExceptions from the checks above,
                    // is wrapped here with the requested type in the message.
                    throw new DhDbException("DATAMAN_APLINI_FAAL", DhDbLogSeverity.Code06,
                        "Initialiseren data-applicatie faalt: " + ApplicType.ToString(), ex);
                }

            }
        }

        /// <summary>
        /// Takes a file path and a list of strings. The instance used is the one stored through
        /// ZetCallbackGeefGebruikteBestandenInRecept.
        /// </summary>
        public delegate void DhDbGeefGebruikteBestandenInRecept(string FilePad, List<string> DoelFileStrList);

        /// <summary>
        /// Zet de callback voor het bepalen van de gebruikte bestanden in een recept
        /// </summary>
        public static void ZetCallbackGeefGebruikteBestandenInRecept(DhDbGeefGebruikteBestandenInRecept GeefGebruikteBestandenInRecept)
        {
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                // A later call replaces the previous callback. Null is not rejected and is stored
                // as given.
                mGeefGebruikteBestandenInRecept = GeefGebruikteBestandenInRecept;
                DhDbLog.LogTrace("DATAMAN_ZCBGGBIR_SET", DhDbLogSeverity.Code16, "Callback voor parsen recepten is gezet");
            }
        }

        #region Testen voor SQLServerCE
        /// <summary>
        /// Test of je kunt lezen/schrijven naar een SQL-Server-CE-Database.
        /// Als de test faalt, wordt een exceptie gegooid.
        /// </summary>
        private static void TestOfSqlServerCeWerkt()
        {
            if (DhDbGlobals.TEST_SQLSERVERCE_DB)
            {
                DhDbLog.LogTrace("DATAMAN_TOSSCEW_START", DhDbLogSeverity.Code16, "Start SSCE test-DB");

                // Test databases matching the pattern and older than MAX_LEEFTIJD_TEST_DATABASES
                // are deleted first, so files from earlier runs do not pile up in the temporary
                // directory.
                string BaseDir = DhDbFiler.GeefTijdelijkBeltedorDirPad("test-database");
                string TestDbFileNaamPattern = DhDbDatabaseManager.GeefTestDbFileNaamPattern();
                DhDbFiler.GooiOudeFilesWeg(BaseDir, TestDbFileNaamPattern, MAX_LEEFTIJD_TEST_DATABASES);

                string TestDbPad = DhDbDatabaseManager.GeefTestDbFysiekPad(BaseDir);

                data.SqlCeEngine engine = null;
                data.SqlCeConnection conn = null;
                DbCommand cmd = null;

                try
                {
                    // One connection string serves both for creating the file with SqlCeEngine and
                    // for opening it. The engine is disposed and set to null right away, so the
                    // finally block does not dispose it a second time.
                    string connStr = DhDbDatabaseManager.MaakSqlServerCeDbConnectionString(TestDbPad, false, true, false);
                    engine = new data.SqlCeEngine(connStr);
                    engine.CreateDatabase();
                    engine.Dispose();
                    engine = null;

                    // The command comes from the registered "System.Data.SqlServerCe.4.0" provider
                    // factory, while the connection is a SqlCeConnection built directly.
                    DbProviderFactory fact = DbProviderFactories.GetFactory("System.Data.SqlServerCe.4.0");
                    conn = new SqlCeConnection(connStr);
                    conn.Open();
                    cmd = fact.CreateCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = "create table TAB1 (NR integer null);";
                    var ops = cmd.ExecuteNonQuery();
                    // ExecuteNonQuery returns -1 for statements other than insert, update or
                    // delete, so a CREATE TABLE must give -1. Any other value counts as failure.
                    if (ops != -1)
                    {
                        throw new DhDbException("DATAMAN_TOSSCEW_CRETAB", DhDbLogSeverity.Code11, "Maken tabel in test-DB faalt: " + ops.ToString());
                    }
                    cmd.CommandText = "insert into TAB1 values(3);";
                    ops = cmd.ExecuteNonQuery();
                    // The single inserted row must be reported as exactly 1 affected row.
                    if (ops != 1)
                    {
                        throw new DhDbException("DATAMAN_TOSSCEW_INSRT", DhDbLogSeverity.Code11, "Schrijven in tabel in test-DB faalt: " + ops.ToString());
                    }
                    cmd.CommandText = "select count(*) from TAB1;";
                    object obj = cmd.ExecuteScalar();
                    // count(*) is expected back as an Int32. One row after the single insert shows
                    // that reading works.
                    DhDbLog.LogAssert(obj is Int32, "DATAMAN_TOSSCEW_SELCNT1");
                    var count = (Int32)obj;
                    if (count != 1)
                    {
                        throw new DhDbException("DATAMAN_TOSSCEW_SELCNT2", DhDbLogSeverity.Code11, "Lezen uit tabel in test-DB faalt: " + count.ToString());
                    }
                }
                catch (Exception ex)
                {
                    throw new DhDbException("DATAMAN_TOSSCEW_FAAL", DhDbLogSeverity.Code06, "Test met SSCE-test-database faalt", ex);
                }
                finally
                {
                    // Cleanup runs on success and on failure: engine if still held, command,
                    // connection, and finally the test file, which is deleted after the connection
                    // is closed.
                    if (engine != null)
                    {
                        engine.Dispose();
                    }
                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }

                    DhDbFiler.DeleteFile(TestDbPad, false, "test-DB", false, "DATAMAN_TOSSCEW_TESTDB");
                }
                DhDbLog.LogTrace("DATAMAN_TOSSCEW_END", DhDbLogSeverity.Code16, "Einde SSCE test-DB");
            }
        }
        #endregion Testen voor SQLServerCE

        /// <summary>
        /// Functie die bedoeld is om te draaien in een aparte thread, deze zet
        /// periodiek de dynamische tracelevels terug
        /// </summary>
        /// <param name="TimeOutObj">Object (uint) met pauzetijd in minuten</param>

        private static void ResetDynamischeTracelevelsThreadFunctie(Object TimeOutObj)
        {
            // Loops forever on its background thread. For example, a TimeOut of 5 minutes gives 5
            // * 60 * 1000 = 300000 ms between resets, and the first reset happens only after one
            // full wait.
            DhDbLog.LogAssert(TimeOutObj is uint, "DATAMAN_RDTLTF_NOTUINT");
            int SleepTijd = (int)(uint)TimeOutObj;
            SleepTijd *= 60 * 1000;
            for (;;)
            {
                Thread.Sleep(SleepTijd);
                ResetDynamischeTracelevels();
            }
        }

        /// <summary>
        /// Each listed class resets its own dynamic trace levels. A class left out of this list is
        /// never reset by the thread.
        /// </summary>
        private static void ResetDynamischeTracelevels()
        {
            DhDbAlgObject.ResetDynamischeTracelevels();
            DhDbZoekApi.ResetDynamischeTracelevels();
            DhMemDbp.DhDbMemDbpZoekSessie.ResetDynamischeTracelevels();
            DhMemDbp.DhDbMemDbpZoekLib.ResetDynamischeTracelevels();
            DhZoekOpdr.DhDbOpdrachtBestaat.ResetDynamischeTracelevels();
            DhZoekOpdr.AldeRenOpdrachtLees.ResetDynamischeTracelevels();
            DhZoekOpdr.AldeRenOpdrachtLeesLijst.ResetDynamischeTracelevels();
            DhZoekOpdr.AldeRenOpdrachtVerwijder.ResetDynamischeTracelevels();
            DhZoekOpdr.AldeRenOpdrachtVoegToe.ResetDynamischeTracelevels();
            DhZoekOpdr.AldeRenOpdrachtWijzig.ResetDynamischeTracelevels();
        }

        #endregion Procedures gerelateerd aan initialiseren/reinitialiseren/afsluiten

        #region Verkrijgbaar maken van veldwaarden


        /// <summary>
        /// Converteert een DBNull naar null
        /// </summary>
        internal static object GeefVeldWaarde(object veld)
        {
            // Only DBNull is mapped. A real null or any other value is returned unchanged.
            if (veld is System.DBNull)
            {
                return null;
            }
            else
            {
                return veld;
            }
        }

        /// <summary>
        /// Controleert het type als Guid en geeft dat terug, in het 
        /// bijzonder vertaalt het evt. DBNull naar Guid.Empty
        /// </summary>
        internal static Guid GeefGuidVeldWaarde(object Obj)
        {
            // DBNull becomes Guid.Empty, so callers cannot tell it from a stored empty Guid. A
            // real null, a Guid in string form or any other type throws DATAMAN_GGUIDVW_TYPE.
            if (Obj is System.DBNull)
            {
                return Guid.Empty;
            }
            else if (Obj is Guid)
            {
                return (Guid)Obj;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GGUIDVW_TYPE", DhDbLogSeverity.Code07, "Guid verwacht, maar is geen Guid:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als string en geeft dat terug, in het 
        /// bijzonder vertaalt het evt. DBNull naar null
        /// </summary>
        /// <param name="Obj">Data object</param>
        /// <param name="LegeStringMag">Is het toegestaan dat er als waarde een lege string staat</param>
        /// <returns>De string waarde</returns>
        internal static String GeefStringVeldWaarde(object Obj, bool LegeStringMag)
        {
            // DBNull gives null. An empty string with LegeStringMag false either throws or, in
            // COULANT_MODUS, is logged and still returned empty. A non-string value, including a
            // real null, throws DATAMAN_GSTRVW_TYPE.
            if (Obj is System.DBNull)
            {
                return null;
            }
            else if (Obj is String)
            {
                String res = (String)Obj;
                if (res == String.Empty && !LegeStringMag)
                {
                    string msg = "Lege string in database-veld is niet toegestaan";
                    // verder met lege string
                    if (COULANT_MODUS)
                    {
                        DhDbLog.LogError("DATAMAN_GSTRVW_LEEGSTR1", DhDbLogSeverity.Code12, msg);
                        return res;
                    }
                    else
                    {
                        throw new DhDbException("DATAMAN_GSTRVW_LEEGSTR2", DhDbLogSeverity.Code01, msg);
                    }
                }

                return res;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GSTRVW_TYPE", DhDbLogSeverity.Code07, "String verwacht, maar is geen String:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als Byte en geeft dat terug
        /// </summary>
        internal static byte GeefByteVeldWaarde(object Obj, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            // DBNull is never accepted here, unlike the Int16 and Int32 helpers. For a SQLite
            // database an int is also accepted and narrowed to byte; in the default unchecked
            // context only the low 8 bits remain, so 300 becomes 44.
            if (Obj is System.DBNull)
            {
                throw new DhDbException("DATAMAN_GBYTEVW_TYPE1", DhDbLogSeverity.Code07, "Byte verwacht, maar is null");
            }
            else if (Obj is byte)
            {
                return (byte)Obj;
            }
            else if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SQLite && Obj is int)
            {
                return (byte)((int)Obj);
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GBYTEVW_TYPE2", DhDbLogSeverity.Code07, "Byte verwacht, maar is geen Byte:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als Int16 en geeft dat terug
        /// </summary>
        internal static Int16 GeefInt16VeldWaarde(object Obj, bool NullMag, Int16 WaardeVoorNull, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            // NullMag chooses between returning WaardeVoorNull and throwing for DBNull. For
            // SQLite, an int is narrowed to Int16 in the same way as in the byte helper.
            if (Obj is System.DBNull)
            {
                if (NullMag)
                {
                    return WaardeVoorNull;
                }
                else
                {
                    throw new DhDbException("DATAMAN_GI16VW_TYPE1", DhDbLogSeverity.Code07, "Int16 verwacht, maar is null");
                }
            }
            else if (Obj is Int16)
            {
                return (Int16)Obj;
            }
            else if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SQLite && Obj is int)
            {
                return (Int16)((int)Obj);
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GI16VW_TYPE2", DhDbLogSeverity.Code07, "Int16 verwacht, maar is geen Int16:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als Int32 en geeft dat terug
        /// </summary>
        internal static Int32 GeefInt32VeldWaarde(object Obj, bool NullMag, Int32 WaardeVoorNull)
        {
            // No SQLite branch here: an int is taken as is, and any other numeric type, such as a
            // long or Int16, throws DATAMAN_GI32VW_TYPE2.
            if (Obj is System.DBNull)
            {
                if (NullMag)
                {
                    return WaardeVoorNull;
                }
                else
                {
                    throw new DhDbException("DATAMAN_GI32VW_TYPE1", DhDbLogSeverity.Code07, "Int32 verwacht, maar is null");
                }
            }
            else if (Obj is Int32)
            {
                return (Int32)Obj;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GI32VW_TYPE2", DhDbLogSeverity.Code07, "Int32 verwacht, maar is geen Int32:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als Bool en geeft dat terug
        /// </summary>
        internal static Boolean GeefBoolVeldWaarde(object Obj, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            // For SQLite an int is read as a boolean, with any nonzero value being true: 2 gives
            // true and 0 gives false. DBNull always throws.
            if (Obj is System.DBNull)
            {
                throw new DhDbException("DATAMAN_GBOOLVW_TYPE1", DhDbLogSeverity.Code07, "Bool verwacht, maar is DB-null");
            }
            else if (Obj is Boolean)
            {
                return (Boolean)Obj;
            }
            else if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SQLite && Obj is int)
            {
                return ((int)Obj) != 0;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GBOOLVW_TYPE2", DhDbLogSeverity.Code07, "Bool verwacht, maar is geen Bool:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als DateTime en geeft dat terug
        /// </summary>
        internal static DateTime GeefDateTimeVeldWaarde(object Obj, bool NullMag, DateTime WaardeVoorNull)
        {
            // Follows the same NullMag and WaardeVoorNull rule as the integer helpers, and accepts
            // no other type than DateTime.
            if (Obj is System.DBNull)
            {
                if (NullMag)
                {
                    return WaardeVoorNull;
                }
                else
                {
                    throw new DhDbException("DATAMAN_GDTTMVW_TYPE1", DhDbLogSeverity.Code07, "DateTime verwacht, maar is null");
                }
            }
            else if (Obj is DateTime)
            {
                return (DateTime)Obj;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GDTTMVW_TYPE2", DhDbLogSeverity.Code07, "DateTime verwacht, maar is geen DateTime:" + tekst);
            }
        }

        /// <summary>
        /// Controleert het type als ByteArray en geeft dat terug
        /// </summary>
        internal static byte[] GeefByteArrayVeldWaarde(object Obj)
        {
            // DBNull maps to null rather than an empty array.
            if (Obj is System.DBNull)
            {
                return null;
            }
            else if (Obj is byte[])
            {
                return (byte[])Obj;
            }
            else
            {
                string tekst = (Obj == null) ? "null" : Obj.GetType().ToString();
                throw new DhDbException("DATAMAN_GBTARRVW_TYPE", DhDbLogSeverity.Code07, "ByteArray verwacht, maar is geen ByteArray:" + tekst);
            }
        }

        #endregion Verkrijgbaar maken van veldwaarden

        #region Object-guid-conversies voor placeholder-invulling

        /// <summary>
        /// Converteer een IdentiteitsGuid naar iets wat past als argument in placeholders
        /// </summary>
        /// <param name="GuidValue">Guid die overgehouden moet worden</param>
        /// <param name="MagNull">Moet empty guid worden overgehouden als null of niet</param>
        /// <param name="Tag">Enkele string om aan de foutmeldingen te plakken</param>
        /// <returns>Dynamisch type</returns>
        internal static object GuidToObject(Guid GuidValue, bool MagNull, string Tag)
        {
            // Guid.Empty is the only value treated as missing. With MagNull it becomes null;
            // otherwise an exception is thrown whose message gets ": [Tag]" appended. With Tag
            // null nothing is appended, because concatenating null adds nothing.
            if (GuidValue == System.Guid.Empty)
            {
                if (MagNull)
                {
                    return null;
                }
                else
                {
                    if (Tag != null)
                    {
                        Tag = ": [" + Tag + "]";
                    }
                    throw new DhDbException("DATAMAN_G2O_NULL", DhDbLogSeverity.Code07, "Guid mag niet empty-guid zijn" + Tag);
                }
            }

            return GuidValue;
        }

        /// <summary>
        /// Converteer een IdentiteitsGuid letterlijk naar iets wat past als argument in placeholders
        /// </summary>
        /// <param name="GuidValue">Guid die overgehouden moet worden</param>
        /// <returns>Dynamisch type</returns>
        internal static object GuidToObjectLetterlijk(Guid GuidValue)
        {
            // Unlike GuidToObject, Guid.Empty passes through as a value and is not turned into
            // null or an error.
            return GuidValue;
        }

        /// <summary>
        /// Converteer een gedeelde Guid naar iets wat past als argument in placeholders
        /// </summary>
        /// <param name="RefId">Refererende Guid, bepaalt of er null wordt teruggegeven</param>
        /// <param name="SharedId">Guid die overgehouden moet worden als identiteit</param>
        /// <returns>Dynamisch type</returns>
        internal static object SharedGuidToObject(Guid RefId, Guid SharedId, bool MagNull)
        {
            // RefId decides whether a value is present, and SharedId is what gets returned.
            // Example: RefId empty with MagNull true gives null whatever SharedId is. RefId set
            // with SharedId empty throws DATAMAN_SG2O_SHRGNULL.
            if (RefId == System.Guid.Empty)
            {
                if (MagNull)
                {
                    return null;
                }
                else
                {
                    throw new DhDbException("DATAMAN_SG2O_REFGNULL", DhDbLogSeverity.Code07, "Refererende Guid mag niet empty-guid zijn");
                }
            }
            else if (SharedId == System.Guid.Empty)
            {
                throw new DhDbException("DATAMAN_SG2O_SHRGNULL", DhDbLogSeverity.Code07, "Gedeelde Guid mag niet empty-guid zijn");
            }

            return SharedId;
        }

        /// <summary> 
        /// Converteert een Guid naar een string
        /// met speciale voorziening voor wildcard
        /// </summary>
        internal static string Guid2String(Guid CurGuid)
        {
            // The two marker Guids are checked before Guid.Empty. Ordinary Guids use the default
            // "D" format: lowercase, with hyphens and no braces.
            if (DhDbDataManager.WildCardGuid == CurGuid)
            {
                return "*";
            }
            else if (DhDbDataManager.NietLeegGuid == CurGuid)
            {
                return "!0";
            }
            else if (Guid.Empty == CurGuid)
            {
                return "0";
            }
            else
            {
                return CurGuid.ToString();
            }
        }

        internal static char Bool2Char(bool CurBool)
        {
            if (CurBool)
            {
				return 'T';
			}
			else
			{
				return 'F';
			}
		}

        #endregion Object-guid-conversies voor placeholder-invulling

        /// <summary>
        /// Bepaalt of er een merge-database in de opgegeven directory staat
        /// </summary>
        /// <param name="DbPad">Het directorypad naar de database</param>
        /// <param name="IsBronDbDir">Geeft aan of het om de bron-directory gaat</param>
        /// <param name="DoeAlleenDryRun">Doet alleen dry run</param>

        public static bool BestaatMergeDbInDir(string DbPad, bool IsBronDbDir, bool DoeAlleenDryRun)
        {
            // Takes the lock and the init check, then delegates to the static check on
            // DhDbDatabaseMergeTool. Any error is rethrown as DATAMAN_BSTMDBIDR_EXCEP.
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                try
                {
                    return DhDbDatabaseMergeTool.BestaatMergeDbInDir(DbPad, IsBronDbDir, DoeAlleenDryRun);
                }
                catch (Exception ex)
                {
                    throw new DhDbException("DATAMAN_BSTMDBIDR_EXCEP", DhDbLogSeverity.Code06, "Procedure DhDbDataManager.BestaatMergeDbInDir faalt", ex);
                }
            }
        }

        /// <summary>
        /// Shorthand that passes null for both data paths. The nested call takes LOCK_OBJECT again,
        /// which a C# lock allows for the thread that already holds it.
        /// </summary>
        public static void MergeDatabasesEnFiles(string BronDbPad, string DoelDbPad,
            List<Guid> TeMergenAlgObjectIds,
            bool DoeAlleenDryRun, DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType = DhDbKluis2Manager.DhDbDbPartitieType.Hoofd)
        {
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                DhDbDataManager.MergeDatabasesEnFiles(BronDbPad, null, DoelDbPad, null, TeMergenAlgObjectIds,
                    DoeAlleenDryRun, DbPartitieType);
            }
        }

        public static void MergeDatabasesEnFiles(string BronDbPad, string BronDataPad, string DoelDbPad,
                                                string DoelDataPad, List<Guid> TeMergenAlgObjectIds,
                                                bool DoeAlleenDryRun, DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType = DhDbKluis2Manager.DhDbDbPartitieType.Hoofd)
        {
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                try
                {
                    // A new merge tool is created for each call, so no instance state carries over
                    // between merges. Whether the merge succeeds or fails, the finally block
                    // forces a garbage collection.
                    DhDbDatabaseMergeTool MergeTool = new DhDbDatabaseMergeTool();
                    MergeTool.MergeDatabasesEnFiles(BronDbPad, BronDataPad, DoelDbPad,
                                                        DoelDataPad, TeMergenAlgObjectIds,
                                                        DoeAlleenDryRun, DbPartitieType);
                }
                catch (Exception ex)
                {
                    throw new DhDbException("DATAMAN_MRGDBNFLS_EXCEP", DhDbLogSeverity.Code06, "Procedure DhDbDataManager.MergeDatabasesEnFiles faalt", ex);
                }
                finally
                {
                    // Verwijder opdrachten/instanties uit het geheugen
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Sets the static database kind on DhDbSqlBouwer without taking LOCK_OBJECT or checking
        /// initialisation.
        /// </summary>
        internal static void ZetDbSoortInSqlBouwer(DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            DhDbSqlBouwer.DbSoort = DbSoort;
        }

        /// <summary>
        /// Levert de inhoud tekst-bestand aan vanwaaruit een database wordt aangemaakt.
        /// </summary>
        /// <param name="IsMultiPartitieDb">indiceert of het gaat om een multipartitie-database of om een singlepartitie-database</param>
        /// <param name="IsSqlServerDb">indiceert of het gaat om een SqlServerdatabase of om een SQL-Server-CE-database</param>
        public static string GeefDbDefinitieStr(bool IsMultiPartitieDb, bool IsSqlServerDb)
        {
            string res;
            // Picks one of four embedded resource texts: SQL Server or SQL Server CE, each in a
            // multi-partition and a single-partition form. For example, (false, true) yields
            // SpDbDefinitie_SS. Needs no init and takes no lock.
            if (IsSqlServerDb)
            {
                if (IsMultiPartitieDb)
                {
                    res = Properties.Resources.MpDbDefinitie_SS;
                }
                else
                {
                    res = Properties.Resources.SpDbDefinitie_SS;
                }
            }
            else
            {
                if (IsMultiPartitieDb)
                {
                    res = Properties.Resources.MpDbDefinitie_SSCE;
                }
                else
                {
                    res = Properties.Resources.SpDbDefinitie_SSCE;
                }
            }
            return res;
        }

        public static string GeefBinFileVersieVanDatabase(Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (LOCK_OBJECT)
            {
                CheckInitialisatieIsGedaan();

                try
                {
                    // Niveau is passed by ref, so the error message reports its value as it stands
                    // after the lookup. The version string comes from the partition's in-memory
                    // manager.
                    DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out var Kluis2Dbp);
                    return Kluis2Dbp.MemDbpManager.BinFileTimeStampVersie;
                }
                catch (Exception ex)
                {
                    throw new DhDbException("DATAMAN_GBFVVDB_ERROR", DhDbLogSeverity.Code06, "Kan Database niet bepalen: " + DbPartitieSpecId.ToString() + ",nivo=" + Niveau.ToString(), ex);
                }
            }
        }

    }
}
