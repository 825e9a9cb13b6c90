/*
 * Holds process-wide database settings as static members of DhDbGlobals. These are fixed level and
 * version constants, many public mutable switches for tests, checks, fixes, reports and
 * binary-file builds, a string-keyed store of config parameters, the machine;user signature and
 * the derived thread-logging flag. Config parameters enter through SetConfigParameter into a
 * lazily created dictionary. They are read back through GetConfigParameter and its typed variants,
 * which parse digit sets, pipe-separated integer rows and GUID rows, and throw DhDbException on
 * malformed input. Readers need ZetConfigIsActief to have run first, because GetConfigParameter
 * starts with CheckConfigIsActief. Setting the user name or a thread-logging source recomputes
 * SIGNATUUR or ThreadLoggingResult at once.
 */
using System;
using System.Collections.Generic;
using LorsaLin;

namespace DorviNo
{
  /// <summary> <br/>
  /// Globale declaraties t.b.v. database etc. <br/>
  /// </summary>
  public static class DhDbGlobals
  {
    #region Constanten algemeen
    /// <summary>hoogst mogelijke DBP_NIVO_xxx waarde voor 'ALLES'</summary>
    public const byte DBP_NIVO_ALLES = 255;         //hoogste
    /// <summary>hoogst mogelijke DBP_NIVO_xxx waarde voor 'ALLES' plus forceer</summary>
    public const byte DBP_NIVO_ALLES_FORCEER = 254; //laag
    /// <summary>hoogst mogelijke DBP_NIVO_xxx waarde voor 'ALLES onbepaald'</summary>
    public const byte DBP_NIVO_ONBEPAALD = 253;     //laag
    /// <summary>hoogst mogelijke DBP_NIVO_xxx waarde voor 'interne verwijzing'</summary>
    public const byte DBP_NIVO_EXIT = 252;          //laag
    /// <summary>hoogst mogelijke DBP_NIVO_xxx waarde voor 'interne verwijzing'</summary>
    public const byte DBP_NIVO_HOOGSTE = 251;       //laag
    /// <summary>Aantal waarden binnen DBP_NIVO_ONBEPAALD</summary>
    public const byte AANT_DBP_NIVO_ONBEPAALD = DBP_NIVO_ONBEPAALD + 2;

    /// <summary> <br/>
    /// Fixed constanten t.a.v. de huidige database-versie en de huidige versie van de software <br/>
    /// De database-versie bestaat uit drie delen: <br/>
    /// 1) CURRENT_DB_VERSIE      : 2 char omschrijving-sleutel/volgnummer <br/>
    /// 2) CURRENT_DB_SUBVERSIE   : 2 char omschrijving-subsleutel/volgnummer <br/>
    /// 3) CURRENT_DB_ZACHTE_VERSIE <br/>
    /// De software-versie bestaat uit vier delen: <br/>
    /// 1) CURRENT_SW_VERSIE      : 2 char omschrijving-sleutel/volgnummer <br/>
    /// 2) CURRENT_SW_SUBVERSIE   : 2 char omschrijving-subsleutel/volgnummer <br/>
    /// 3) CURRENT_SW_MICROVERSIE : 3 char omschrijving-microsleutel/volgnummer <br/>
    /// 4) CURRENT_SW_PATCHVERSIE : extra patchlevel <br/>
    /// </summary>
    public const string CURRENT_DB_VERSIE    = "05";
    public const string CURRENT_DB_SUBVERSIE = "00";
    /// <summary>
    /// Numeric, unlike the two string parts above, so this part is not bound to a character width.
    /// </summary>
    public const uint   CURRENT_DB_ZACHTE_VERSIE=0;

    public const string CURRENT_SW_VERSIE    = "06";
    public const string CURRENT_SW_SUBVERSIE = "60";
    public const string CURRENT_SW_MICROVERSIE="224";
    public const string CURRENT_SW_PATCHVERSIE="";

    /// <summary>
    /// The binary-file version has only two string parts, with no soft or patch level like the
    /// database and software versions.
    /// </summary>
    public const string CURRENT_BF_VERSIE    = "00";  //Binaire bestanden
    public const string CURRENT_BF_SUBVERSIE = "13";  //Binaire bestanden: subversie only
    #endregion

    #region TEST: negeren dbm_omgeving
    /// <summary>
    /// These NEGEER_* switches start false and are plain public static fields, so any caller can
    /// flip them at run time; nothing in this class reads them.
    /// </summary>
    public static bool     NEGEER_DB_MODUS_STOP_BIT      = false;
    public static bool     NEGEER_DB_MODUS_READONLY_BIT  = false;
    
    public static bool     NEGEER_PARTITIE_MODUS_STOP_BIT      = false;
    public static bool     NEGEER_PARTITIE_MODUS_READONLY_BIT  = false;
    public static bool     NEGEER_PARTITIE_MODUS_READONLY_BIT_VOOR_HCS  = false;
    
    public static bool     NEGEER_BINFILE_MODUS_STOP_BIT = false;
    public static bool     NEGEER_BINFILE_MODUS_READONLY_BIT = false;

    /// <summary>
    /// Internal, unlike its neighbours, so it can only be switched from within this assembly.
    /// </summary>
    internal static bool MEMORY_LOGGING = false;
    #endregion

    #region COULANT_MODUS: foutafhandeling bij zoeken e.d.
    /// <summary>
    /// COULANT_MODUS defaults off, reading instances in that mode defaults on and mutating defaults
    /// off; these are independent fields, and this class does not tie them together.
    /// </summary>
    public static bool     COULANT_MODUS               = false;
    public static bool     COULANT_MODUS_INSTANTIES_INLEZEN = true;
    public static bool     COULANT_MODUS_INSTANTIES_MUTEREN = false;
    public static bool     MUTATIEREEKS_GEFORCEERD_OPENEN = false;
    #endregion

    #region Algemene testcode
    public static bool	   TOON_ITEM_ID_IN_ITEM_STRING = false;
    public static bool	   BESCHOUW_DB_ALS_SOLSAREN_MAGAZIJN = false;
    /// <summary>
    /// Null means no alternative path is set; both path overrides stay null unless assigned.
    /// </summary>
    public static string   ALTERNATIEF_PAD_SOLSAREN_MAGAZIJN = null;
    public static string   ALTERNATIEF_PAD_RESOURCES = null;
    /// <summary>
    /// Null until assigned; being internal, the row of buffer sizes can only be supplied from
    /// within this assembly.
    /// </summary>
    internal static UInt16[] PREPARSE_BUFFERSIZE_ROW = null;
    /// <summary>
    /// Default sizes for the bulk timing logs: 1000 for SSCE_DB and 250 each for C_BINFILE and
    /// STORAGE_FILE.
    /// </summary>
    public static UInt32   LOG_BULK_FILE_TIMING_SIZE_SSCE_DB = 1000;
    public static UInt32   LOG_BULK_FILE_TIMING_SIZE_C_BINFILE = 250;
    public static UInt32   LOG_BULK_FILE_TIMING_SIZE_STORAGE_FILE = 250;
    #endregion

    #region sql server mgmt
    /// <summary>
    /// The stem carries no dot and each extension starts with one, so joining them directly gives
    /// names such as "Opslag.sdf".
    /// </summary>
    public const string DATABASE_NAAM_STAM                    = "Opslag";
    public const string DATABASE_NAAM_EXTENSIE_MSACCESS       = ".mdb";
    public const string DATABASE_NAAM_EXTENSIE_SQLSERVERCE    = ".sdf";
    public const string DATABASE_NAAM_EXTENSIE_QUATANO            = ".QUATANO";
    #endregion

    #region SQL Server CE management
    /// <summary>
    /// Preparsing and testing default on here, while the checksum variant of preparsing defaults
    /// off.
    /// </summary>
    public static bool     PREPARSE_SQLSERVERCE_DBS = true;
    public static bool     PREPARSE_SQLSERVERCE_DBS_MET_CHECKSUM = false;
    public static bool     TEST_SQLSERVERCE_DB = true;
    public static bool     SSCE_WERKFILE_VAN_READONLY_DB_IN_TEMPDIR = true;
    public static bool     ZKMODUS_VERBODEN_VOOR_FYSIEKE_DB = true;
    #endregion

    #region Log-files: API alt.12(nu altijd af) modus, tabgescheiden MetingenLog, en MeldLog
    /// <summary>Default logfilemodus (prive/gedeeld), na DbInitialiseer, nadat USER bekend is</summary>
    public static DhDbLog.eLogFileModus LOGFILE_MODUS = DhDbLog.eLogFileModus.Prive;

    /// <summary>Iff false wordt in alle gevallen TABGESCHEIDEN_LOGFILE na DbInitialiseer af gezet</summary>
    public static bool TABGESCHEIDEN_LOGFILE_TOEGESTAAN = true;
    /// <summary>
    /// Separate from the general TABGESCHEIDEN_LOGFILE_TOEGESTAAN switch and off by default.
    /// </summary>
    public static bool TABGESCHEIDEN_LOGFILE_TOEGESTAAN_VOOR_EXCELFILE = false;
    public static bool TABGESCHEIDEN_LOGFILE_TELKENS_FLUSHEN = false; //bij interrupts FlushLogFile zelf aanroepen

    /// <summary>
    /// Starts true, which matches what BepaalThreadLoggingResult computes while mConfigActief is
    /// still false; in this class only that method writes it.
    /// </summary>
    internal static volatile bool   ThreadLoggingResult = true; //afgeleide resultante!
    /// <summary>
    /// Source flag from application code, set through ThreadLogging; volatile, so a write on one
    /// thread is visible to reads on others.
    /// </summary>
    private static  volatile bool   mThreadLoggingVolgensApplicatieSoftware = false;
    /// <summary>
    /// Source flag from the config file; it is internal and writable directly, but a direct write
    /// skips the recompute that ThreadLoggingVolgensConfig performs.
    /// </summary>
    internal static volatile bool   mThreadLoggingVolgensConfigFile = false;

    /// <summary>
    /// Becomes true only through ZetConfigIsActief and is never reset in this class; until then
    /// GetConfigParameter and its typed variants throw.
    /// </summary>
    private static  volatile bool   mConfigActief = false;
    #endregion

    #region teststuff: implementatie CONTROLEER_CONSISTENTIE_ZOEKGRAPH
    /// <summary>
    /// CONTROLEER_CONSISTENTIE_ZOEKGRAPH_BIJ_ZOEKEN is the only switch in this group that defaults
    /// on.
    /// </summary>
    public static bool CONTROLEER_CONSISTENTIE_ZOEKGRAPH_BIJ_ZOEKEN = true;
    public static bool CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN = false;
    public static bool EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN = false;
    #endregion

    #region checks
    /// <summary>
    /// Diagnostic switches, all false by default; CHECK_UNIEKE_CAD_CODES_CCA_VERSIE is the one
    /// string among them and stays null until set.
    /// </summary>
    public static bool CHECK_NLSFB_INFO = false;
    public static bool VUL_NLSFB_INFO = false;
    public static bool NLSFB_INFO_FORCEER_NIEUW = false;
    public static bool CHECK_DEELOBJECTNAMEN_EN_ITEMNAMEN_ZIJN_UNIEK = false;
    public static bool CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND = false;
    public static bool CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND_MET_TONEN_BEDRIJVEN_ZONDER_PRODUCTEN = false;
    public static bool CHECK_BOUWOBJECTEN_ZIJN_COMPLEET = false;
    public static bool CHECK_OP_TEVEEL_KENMERKEIGS_EN_OPBOUW_IN_BOS = false;
    public static bool CHECK_BESTAND_REFERENTIES = false;
    public static bool CHECK_BESTAND_REFERENTIES_MET_MAKEN_BAT_FILE = false;
    public static bool CHECK_BESTAND_REFERENTIES_MET_KOPIEREN_WEZENFILES = false;
    public static bool CHECK_EN_EXPORT_GRONDSTOFFEN_DB = false;
    public static bool CHECK_FOUTE_BEREIKEN = false;
    public static bool CHECK_LEGE_EIGENSCHAPSWAARDEN = false;
    public static bool CHECK_ONGEBRUIKTE_DEELOBJECTEN = false;
    public static bool CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_RAPPORTAGE = false;
    public static bool CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN = false;
    public static bool CHECK_ONGEBRUIKTE_KNIJPFILTERS = false;
    public static bool CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_RAPPORTAGE = false;
    public static bool CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN = false;
    public static bool CHECK_OVERLAPPENDE_BOS = false;
    public static bool CHECK_UNIEKE_CAD_CODES = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_RAPPORTAGE = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_WARNINGS = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_CCA_GEBRUIK_BIJ_ANALYSE = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_CCA_RAPPORTAGE = false;
    public static bool CHECK_UNIEKE_CAD_CODES_MET_CCA_TOON_POTENTIELE_HERBRUIKBAARHEID = false;
    public static string CHECK_UNIEKE_CAD_CODES_CCA_VERSIE = null;
    public static bool CHECK_OP_LEGE_OPBOUW_ITEMS = false;
    public static bool CHECK_FILTERS_IN_OPBOUW_MATCHEN_BOUWOBJECTEN = false;
    public static bool CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN = false;
    public static bool CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_RAPPORTAGE = false;
    public static bool CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN = false;
    public static bool CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN = false;
    public static bool CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN_MET_EIGS = false;
    public static bool CHECK_BEDRIJFSVLAGGEN = false;
    public static bool CHECK_DEFINITIEREFS_VAN_ALGOBJECTEN = false;
    public static bool CHECK_ONTBREKENDE_SPECIALE_ITEMS = false;
    public static bool CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER = false;
    public static bool CHECK_DEFAULT_OPBOUW = false;
    public static bool CHECK_EN_VUL_AAN_VOLGNUMMERS = false;
    public static bool CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN = false;
    public static bool CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_GEEF_ERROR_VOOR_ONTBREKENDE_VOLGNRS = false;
    public static bool CHECK_EBO_CONFL_EIGWRD_EN_RECEPT = false;
    public static bool CHECK_OP_ONGEBRUIKTE_KLEUREN = false;
    public static bool CHECK_EBOS_IN_OPBOUWITEMRELATIE_ZIJN_UNIEK = false;
    public static bool CHECK_OP_SEMIWEES_SUBOBJECTEN = false;
    public static bool CHECK_OPBOUW_VLAG_VERPLICHTBIJSAMENSTELLEN = false;
    public static bool CHECK_ALGOBJECT_POPULARITEIT_VOOR_DATA_RELEASE = false;
    public static bool CHECK_CADCODES = false;
    public static bool CHECK_ARCHIEF_ISSUES = false;
    public static bool CHECK_PLUSFILTERS = false;
    #endregion

    #region fixes
    /// <summary>
    /// Fix switches come as a base flag with report and fix variants, all false by default.
    /// </summary>
    public static bool FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS = false;
    public static bool FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_RAPPORTAGE = false;
    public static bool FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN = false;
    public static bool FIX_EIGENSCHAPPEN_ZOEKBAARHEID = false;
    public static bool FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_RAPPORTAGE = false;
    public static bool FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN = false;
    #endregion

    #region extra rapportages
    /// <summary>
    /// All report switches default false, and the two string fields default null.
    /// </summary>
    public static bool RAPPORTEER_DEELOBJECT_BOMEN = false;
    public static bool RAPPORTEER_DEELOBJECT_BOMEN_COMPLEET = false;
    public static bool RAPPORTEER_EIGS_VAN_BOS = false;
    public static string RAPPORTEER_EIGS_VAN_BOS_MERKMODUS = null;
    public static string RAPPORTEER_EIGS_VAN_BOS_MERK = null;

    public static bool RAPPORTEER_ONTBREKENDE_ABSTRACTE_BOS = false;

    public static bool RAPPORTEER_EIGS_PER_SOORT_DO = false;
    public static bool RAPPORTEER_VULLING_PER_BED_PER_SO = false;
    public static bool RAPPORTEER_ALLE_EBOS = false;
    #endregion

    #region Dump spap info
    public static bool RAPPORTEER_FABRIKANT_PRESENTATIE_DATA = false;
    #endregion

    #region Dump DB
    /// <summary>
    /// Static readonly, so unlike the fields around it this value is fixed at true once the type is
    /// initialised.
    /// </summary>
    public static readonly bool LEES_ITEMMAPPING_OBJECTMAPPINGS = true;
    public static string DBP_DUMP_FILENAAM = null;
    public static bool DB_DUMP_STANDAARD_GUID_VOLGORDE = false;
    public static bool LeesTabellenGesorteerdIn = false;
    #endregion

    #region Koude info
    public static bool UPDATE_KOUDE_INFO_IN_DB = false;
    public static bool UPDATE_KOUDE_INFO_IN_DB_ALLEEN_WISSEN = false;
    #endregion

    #region Compact DB, Binaire File, en ook SQL Script
    public static bool MAAK_BINAIRE_FILE = false;
    public static bool MAAK_BINAIRE_FILE_MET_CHECKING = false;
    public static bool MAAK_BINAIRE_FILE_MET_BIN_VERSCHILFILE = false;
    public static bool MAAK_BINAIRE_FILE_MET_CCA_UPDATE = false;
    public static bool MAAK_BINAIRE_FILE_MET_EXPORT_GRONDSTOF_DB = false;
    public static string MAAK_BINAIRE_FILE_VERSIE_OUD = null;
    public static bool MAAK_BINAIRE_VERSCHIL_FILE = false;
    public static bool VERWERK_BINAIRE_VERSCHIL_FILE = false;
    public static string BINAIRE_VERSCHIL_FILE_VERSIE_1 = null;
    public static string BINAIRE_VERSCHIL_FILE_VERSIE_2 = null;

    public static bool MAAK_FYSIEKE_DB_UIT_BINFILE = false;
    public static bool COMPACT_SQL_SERVER_CE_DATABASE = false;
    public static bool VOER_SQL_SCRIPT_UIT = false;
    public const string SQL_SCRIPT_NAAM_STAM = "ConfigScript";
    public const string SQL_SCRIPT_NAAM_EXTENSIE = ".sql";
    public static bool DWING_ZONDER_ZOEKMODUS_AF = false;
    public static bool DWING_BINFILE_AF = false;
    public static bool DWING_FYSIEKE_DB_AF = false;
    public static bool DWING_DB_READWRITE_AF_TIJDENS_HC = false;
    /// <summary>
    /// Fixed at ten entries, all false at start; an index outside 0..9 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static bool[] MAAK_OOK_SQL_SCRIPT_BIJ_HC = new bool[10];
    #endregion

    #region HealthChecker
    /// <summary>
    /// Stopping on a failed check defaults off, while reading both flex-data kinds defaults on.
    /// </summary>
    public static bool STOP_BIJ_FALEN_HEALTHCHECK     = false;
    public static bool LEES_FLEXDATA_ALGOBJECTEN_IN   = true;
    public static bool LEES_FLEXDATA_EIGENSCHAPPEN_IN = true;
    #endregion
    
    #region zoekmatch bijwerk off
    public static UInt32 TIMEOUT_DYNAMISCH_TRACELEVEL = 15;
    #endregion

    #region versie merge
    public static UInt32 VERSIE_VERSCHIL_BIJ_MAKEN_BINAIRE_FILE = 0;
    #endregion

    #region verplichte db-update
    public static bool DATABASE_VERSIE_UPDATEN = true;
    #endregion

    #region lokaal
    public static bool VERHINDER_KOPIEREN_DB_NAAR_LOKAAL = false;
    /// <summary>
    /// Defaults true, unlike VERHINDER_KOPIEREN_DB_NAAR_LOKAAL above it.
    /// </summary>
    public static bool VERHINDER_SSCE_MPDB = true;
    #endregion

    #region negeer_zoekbaar_niet_overruleerbaar
    public static bool NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR = false;
    public static bool NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR = false;
    #endregion

    #region zoekdump
    public static bool ZOEKDUMP_TOON_EBO_IDS = true;
    public static bool ZOEKDUMP_TOON_VOLGNUMMERS = true;
    public static bool ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_KORT = true;
    public static bool ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_LANG = false;
    public static bool ZOEKDUMP_TOON_GROEPEER_RELATIES_PER_BOVENEBO = true;
    public static bool ZOEKDUMP_MET_KNP_EN_TAK_FILES = false;
    public static bool ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_HOT2NIETHOT = false;
    public static bool ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_NIETHOT2HOT = false;

    /// <summary>
    /// CONFIG_PARAMETERS_HASH_CAPACITY is a const, so its value of 20 is available here even though
    /// it is declared further down; the array has 20 entries, all false.
    /// </summary>
    public static bool[] MAAK_ZOEKDUMP_BIJ_ZOEKDEELOPDRACHTTYPE = new bool[CONFIG_PARAMETERS_HASH_CAPACITY];
    /// <summary>
    /// Null until a list is assigned.
    /// </summary>
    public static List<AldeRenConfig.AldeRenZoekDumpHotEbo> ZOEKDUMP_HOT_EBO_LIST = null;
    #endregion

    #region zoekdelete_patch
    /// <summary>
    /// Zero by default.
    /// </summary>
    public static UInt32 AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN = 0;
    #endregion

    #region SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT
    public static bool SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT = false;
    #endregion

    #region ZOEKEN_VANUIT_HC_ACTIEF
    public static bool ZOEKEN_VANUIT_HC_ACTIEF = false;
    #endregion

    #region Open-opties
    /// <summary>
    /// The counts are consts while the option lists stay null until assigned; nothing in this class
    /// checks that a list's length matches its count.
    /// </summary>
    public const int AantalDbOpenOpties = 4;
    public const int AantalDbpOpenOpties = 2;
    public static List<AldeRenConfig.sAldeRenConditioneleOpties> DbOpenOptiesLijst = null;
    public static List<AldeRenConfig.sAldeRenConditioneleOpties> DbpOpenOptiesLijst = null;
    #endregion

    #region cleenst :-))
    /// <summary> Statische initialisatie van DhDbGlobals </summary>
    static DhDbGlobals()
    {
      #region System-settings
      // Static field initialisers run before this body, so SIGNATUUR is already built from
      // MACHINENAAM and the default user; this call recomputes the same value, e.g. "PC1;<NOUSER>"
      // on a machine named PC1.
      SetUserNaam(DEFAULT_USERNAAM);
      #endregion
    }//endSub
    #endregion
    
    #region ConfigParameters
    /// <summary> Zet een config-parameter; een reeds aanwezige waarde wordt overschreven. <br/>
    /// Een lege naam of een null-waarde geeft een exception. <br/>
    /// </summary>
    internal static void SetConfigParameter(string ParNaam, string ParWaarde)
    {
      #region check
      // Validation comes before the lazy creation, so a rejected call leaves
      // CONFIG_PARAMETERS_HASH as it was, possibly still null. An empty value is accepted; only
      // null is refused.
      if (string.IsNullOrEmpty(ParNaam))
        throw new DhDbException("COMGLO_SETPAR_NAMNULL",
            DhDbLogSeverity.Error,
            "Config-parameter met lege/null naam mag niet");
      if (ParWaarde == null)
        throw new DhDbException("COMGLO_SETPAR_PARNULL",
            DhDbLogSeverity.Error,
            "Config-parameter [" + ParNaam + "] met null-waarde mag niet");
      #endregion

      #region lazy hash init
      // Created on the first accepted call with room for CONFIG_PARAMETERS_HASH_CAPACITY (20)
      // entries, and it grows past that as needed. Keys use the default string comparer, so names
      // are case-sensitive.
      if (CONFIG_PARAMETERS_HASH == null)
        CONFIG_PARAMETERS_HASH = new Dictionary<string, string>(CONFIG_PARAMETERS_HASH_CAPACITY);
      #endregion

      string confParOud;
      // A repeated name replaces the value rather than throwing; e.g. setting "X" to "1" and then
      // to "2" logs the change from [1] to [2] and leaves "2".
      if (CONFIG_PARAMETERS_HASH.TryGetValue(ParNaam, out confParOud))
      {
        //al aanwezig; overschrijven en loggen
        DhDbLog.LogTrace(
          "COMGLO_SETPAR_OVERWRT",
          DhDbLogSeverity.Trace16,
          "Config-parameter [" + ParNaam + "] overschreven van [" + confParOud + "] naar [" + ParWaarde + "]");

        CONFIG_PARAMETERS_HASH[ParNaam] = ParWaarde;
      }
      else
      {
        //nieuw; toevoegen en loggen
        DhDbLog.LogTrace(
          "COMGLO_SETPAR_ADD",
          DhDbLogSeverity.Trace16,
          "Config-parameter [" + ParNaam + "] toegevoegd met waarde [" + ParWaarde + "]");

        // Add cannot meet a duplicate here, because TryGetValue just reported the key absent.
        CONFIG_PARAMETERS_HASH.Add(ParNaam, ParWaarde);
      }
    }//endSub

    /// <summary> Past TuningBool aan volgens ConfigParameter: 0=false, 1=true, 2=ongewijzigd, 3=inverteren. <br/>
    /// Geeft true als de waarde gewijzigd is. </summary>
    public static bool WijzigZonodigTuningBoolConformConfigParameter(ref bool TuningBool, byte ConfigParameter)
    {
      // The old value is kept so the method can report whether the switch changed anything.
      bool oldBool = TuningBool;

      // Worked cases with TuningBool true: 0 sets false and returns true, 1 keeps true and returns
      // false, 3 flips to false and returns true, 2 leaves it and returns false.
      switch (ConfigParameter)
      {
        case 0:
          TuningBool = false; break;
        case 1:
          TuningBool = true; break;
        case 3:
          TuningBool = (!(TuningBool)); break;
        case 2:
          //ongewijzigd laten :-)
          break;
        // Values above 3 only trigger the assertion log; the switch itself leaves TuningBool
        // unchanged.
        default:
          DhDbLog.LogAssert(false, "COMGLO_WZTBCCP_VALU");
          break;
      }//endswitch

      return (oldBool != TuningBool);//nieuwe waarde afwijkend van oude?
    }//endFun
    #endregion

    #region ConfigParameters GetSet
    public static byte[] GetConfigParameterSet(string ParNaam, bool MoetBestaan, bool MoetGevuld, int SollLengte)
    {
      // Spaces are stripped first, so "1 0 d" reaches the parser as "10d"; the length check then
      // counts the stripped characters.
      string str = GetConfigParameter(ParNaam, MoetBestaan, MoetGevuld, StripSpaties:true);

      return ParseConfigParameterSet(str, SollLengte, MoetGevuld, ParNaam);
    }//endFun

    public static byte[] ParseConfigParameterSet(string ParamSetStr, int SollLengte, bool MoetGevuld, string LogTag)
    {
      #region Lege string
      // Null or empty gives null when a value is optional. Through GetConfigParameterSet,
      // GetConfigParameter has already thrown for an empty required value, but this method checks
      // again for direct callers.
      if (String.IsNullOrEmpty(ParamSetStr))
      {
        if (MoetGevuld)
          throw new DhDbException("COMGLO_PRSCNFPRMST_NTVUL",
              DhDbLogSeverity.Error,
              "Config-parameterset [" + LogTag + "] is niet gevuld");
        else
           return null;
      }
      #endregion

      #region Check lengte
      // A SollLengte of zero or less disables the length check; otherwise a mismatch, such as
      // "101" against 4, throws.
      if (SollLengte > 0)
      {
        if (ParamSetStr.Length !=  SollLengte)
          throw new DhDbException("COMGLO_PRSCNFPRMST_LEN",
                 DhDbLogSeverity.Error,
                 "Config-parameterset [" + LogTag + "]=[" + ParamSetStr + "] heeft lengte " + ParamSetStr.Length +" ipv "+ SollLengte);
      }
      #endregion

      byte[] confCodeAry = new byte[ParamSetStr.Length];
      // Letters are lower-cased first, so J, T, N, F and D work as well; each replacement yields a
      // digit, so later replacements never act on the output of earlier ones.
      string lowcastStr = ParamSetStr.ToLower();
      lowcastStr = lowcastStr.Replace('j', '1'); //j==true  hetzelfde als '1'
      lowcastStr = lowcastStr.Replace('t', '1'); //t==true  hetzelfde als '1'
      lowcastStr = lowcastStr.Replace('n', '0'); //n==false hetzelfde als '0'
      lowcastStr = lowcastStr.Replace('f', '0'); //f==false hetzelfde als '0'
      lowcastStr = lowcastStr.Replace('-', '2'); //2==default
      lowcastStr = lowcastStr.Replace('d', '3'); //3==don't care

      // The loop runs over the original length and reads the mapped string; e.g. "JnT-d" becomes
      // "10123" and the result is {1, 0, 1, 2, 3}, all within the 0..3 codes that
      // WijzigZonodigTuningBoolConformConfigParameter handles.
      for (int lus = 0; lus < confCodeAry.Length; lus++)
      {
        char c = lowcastStr[lus];

        if ((c >= '0') && (c <= '3')) //0,1,2, of 3 zijn de enige toegestane waarden
        {
          confCodeAry[lus] = (byte)((int)(c - '0'));
        }
        else
        {
          // The message quotes the character from the caller's string, not the mapped one, so the
          // user sees what they wrote.
          throw new DhDbException("COMGLO_PRSCNFPRMST_CHAR",
              DhDbLogSeverity.Error,
              "Config-parameterset [" + LogTag + "]=[" + ParamSetStr + "] bevat niet-toegestaan char [" + ParamSetStr[lus] + "]");
        }
      }//next lus

      return confCodeAry;
    }//endSub

    public static int[] GetConfigParameterIntRow(string ParNaam, bool MoetBestaan, bool MoetGevuld, int MinLengte, int MaxLengte)
    {
      #region Parameter ophalen
      // No spaces are stripped here; instead each element is trimmed on its own below.
      string str = GetConfigParameter(ParNaam, MoetBestaan, MoetGevuld);
      // Null means the parameter is absent and was allowed to be; an empty string is accepted, as
      // null, only when MinLengte is 0.
      if (str == null)
        return null;
      if (str.Length == 0)
      {
        if (MinLengte == 0)
          return null;

        throw new DhDbException("COMGLO_GETPAR3_LEEG",
            DhDbLogSeverity.Error,
            "Config-parameter [" + ParNaam + "] is leeg");
      }
      #endregion

      // Split keeps empty pieces, so "1||2" gives three elements and fails on the empty middle one
      // below. A MaxLengte below zero means no upper bound, shown as MaxInt in the message.
      string[] strRow = str.Split('|');
      if ((strRow.Length<MinLengte) || ((MaxLengte>=0) && (strRow.Length>MaxLengte)))
      {
        string maxLen;
        if (MaxLengte<0)
          maxLen="MaxInt"; 
        else
          maxLen=MaxLengte.ToString();
        
        throw new DhDbException("COMGLO_GETPAR3_NPAR",
            DhDbLogSeverity.Fatal,
            "Config-parameter [" + ParNaam + "]=[" + str + "] heeft " + strRow.Length + " waarden ipv ["+MinLengte+".."+maxLen+"]");
      }

      int[] retRow = new int[strRow.Length];
      for (int lus = 0; lus < strRow.Length; lus++)
      {
        // Positions in messages are 1-based: in "1| |3" the blank second element is reported at
        // plek 2.
        string elemStr = strRow[lus].Trim();
        if (elemStr.Length == 0)
        {
          throw new DhDbException("COMGLO_GETPAR3_LEGWRD",
              DhDbLogSeverity.Fatal,
              "Config-parameter [" + ParNaam + "]=[" + str + "] bevat lege waarde op plek " + (lus + 1));
        }

        //voer magische conversies uit
        if (elemStr == "-M") { retRow[lus] = (CONFIG_PARAMETER_ZET_OP_MIN); continue; }
        // Tokens are matched exactly and case-sensitively: "-M" becomes int.MinValue, "+M"
        // int.MaxValue and "D" int.MinValue + 1. So "5|+M|D" yields {5, 2147483647, -2147483647},
        // and a literal -2147483648 gives the same value as "-M".
        if (elemStr == "+M") { retRow[lus] = (CONFIG_PARAMETER_ZET_OP_MAX); continue; }
        if (elemStr == "D") { retRow[lus] = (CONFIG_PARAMETER_BEHOUD_DEFAULT); continue; }
        
        //vrij conversie
        int val;
        // Any element that is not a token must parse as an int; "3.5" or "x" throws with its
        // position.
        if (int.TryParse(elemStr, out val))
        {
          retRow[lus] = val;
        }
        else
        {
          throw new DhDbException("COMGLO_GETPAR3_NOTINT",
              DhDbLogSeverity.Fatal,
              "Config-parameter [" + ParNaam + "]=[" + str + "] bevat non-integer [" + elemStr + "] op plek " + (lus + 1));
        }
      }

      return retRow;
    }//endFun


    public static Guid[] GetConfigParameterGuidRow(string ParNaam, bool MoetBestaan, bool MoetGevuld, int MinLengte, int MaxLengte)
    {
      #region Parameter ophalen
      // Same flow as GetConfigParameterIntRow: absent gives null, and empty gives null only when
      // MinLengte is 0. Then the value is split on '|' and the count of elements checked.
      string str = GetConfigParameter(ParNaam, MoetBestaan, MoetGevuld);
      if (str == null)
        return null;
      if (str.Length == 0)
      {
        if (MinLengte == 0)
          return null;

        throw new DhDbException("COMGLO_GETPAR4_LEEG",
            DhDbLogSeverity.Error,
            "Config-parameter [" + ParNaam + "] is leeg");
      }
      #endregion

      string[] strRow = str.Split('|');
      if ((strRow.Length<MinLengte) || ((MaxLengte>=0) && (strRow.Length>MaxLengte)))
      {
        string maxLen;
        if (MaxLengte<0)
          maxLen="MaxInt"; 
        else
          maxLen=MaxLengte.ToString();
        
        throw new DhDbException("COMGLO_GETPAR4_NPAR",
            DhDbLogSeverity.Fatal,
            "Config-parameter [" + ParNaam + "]=[" + str + "] heeft " + strRow.Length + " waarden ipv ["+MinLengte+".."+maxLen+"]");
      }

      Guid[] retRow = new Guid[strRow.Length];
      for (int lus = 0; lus < strRow.Length; lus++)
      {
        string elemStr = strRow[lus].Trim();
        if (elemStr.Length == 0)
        {
          throw new DhDbException("COMGLO_GETPAR4_LEGWRD",
              DhDbLogSeverity.Fatal,
              "Config-parameter [" + ParNaam + "]=[" + str + "] bevat lege waarde op plek " + (lus + 1));
        }

        //voer magische conversies uit
        if (elemStr == "E") { retRow[lus] = Guid.Empty; continue; }
        
        //vrij conversie
        Guid val;
        // Only "E" is a token, mapped to Guid.Empty; every other element must be accepted by
        // Guid.TryParse in one of its standard formats.
        if (Guid.TryParse(elemStr, out val))
        {
          retRow[lus] = val;
        }
        else
        {
          throw new DhDbException("COMGLO_GETPAR4_NOTGUID",
              DhDbLogSeverity.Fatal,
              "Config-parameter [" + ParNaam + "]=[" + str + "] bevat non-guid [" + elemStr + "] op plek " + (lus + 1));
        }
      }

      return retRow;
    }//endFun

    public static string GetConfigParameter(string ParNaam, bool MoetBestaan, bool MoetGevuld)
    {
      // Delegates with StripSpaties false, so the stored value comes back as it was set.
      return GetConfigParameter(ParNaam, MoetBestaan, MoetGevuld, StripSpaties:false);
    }
    public static string GetConfigParameter(string ParNaam, bool MoetBestaan, bool MoetGevuld, bool StripSpaties)
    {
      #region Check en parameter ophalen
      // Throws before any lookup if ZetConfigIsActief has not run, even for parameters already
      // stored through SetConfigParameter.
      CheckConfigIsActief();
      string str;
      bool gevonden;
      // A null or empty name, or no parameter set yet, counts as not found instead of throwing.
      if ((CONFIG_PARAMETERS_HASH != null) && (!string.IsNullOrEmpty(ParNaam)))
      {
        gevonden = CONFIG_PARAMETERS_HASH.TryGetValue(ParNaam, out str);
        if (!gevonden)
          str = null;
      }
      else
      {
        gevonden = false;
        str = null;
      }

      #region Parameter moet bestaan??
      // An existing parameter with an empty value passes this check; only MoetGevuld rejects it.
      if ((MoetBestaan) && (!gevonden))
      {
        throw new DhDbException("COMGLO_GETPAR_NTEXST",
            DhDbLogSeverity.Error,
            "Config-parameter [" + ParNaam + "] bestaat niet");
      }
      #endregion

      #region Stripsoptie voor performance issue met PipeSeparated numbers
      // Stripping runs before the MoetGevuld check, so a value of only spaces counts as empty when
      // StripSpaties is true.
      if ((StripSpaties) && (!string.IsNullOrEmpty(str)))
      {
        str = str.Replace(" ", string.Empty);
      }
      #endregion

      #region Parameter moet gevuld zijn??
      if ((MoetGevuld) && (string.IsNullOrEmpty(str)))
      {
        throw new DhDbException("COMGLO_GETPAR_NTVUL",
            DhDbLogSeverity.Error,
            "Config-parameter [" + ParNaam + "] is niet gevuld");
      }
      #endregion
      #endregion

      return str;
    }//endFun


    /// <summary>
    /// Does not call CheckConfigIsActief, so it can be asked before the config phase; null or empty
    /// names report false.
    /// </summary>
    public static bool BestaatConfigParameter(string ParNaam)
    {
      #region Check en parameter opzoeken
      bool gevonden;
      if ((CONFIG_PARAMETERS_HASH != null) && (!string.IsNullOrEmpty(ParNaam)))
      {
        gevonden = CONFIG_PARAMETERS_HASH.ContainsKey(ParNaam);
      }
      else
      {
        gevonden = false;
      }
      #endregion
      return gevonden;
    }//endFun


    #region private
    /// <summary>
    /// Initial capacity only, not a limit; it also fixes the length of
    /// MAAK_ZOEKDUMP_BIJ_ZOEKDEELOPDRACHTTYPE.
    /// </summary>
    internal const int CONFIG_PARAMETERS_HASH_CAPACITY = 20;
    /// <summary>
    /// Stays null until the first accepted SetConfigParameter call; the readers in this class each
    /// handle the null case.
    /// </summary>
    private static Dictionary<string, string> CONFIG_PARAMETERS_HASH = null; //lazy{ DicKey: ConfParNaam, DicElem:str);
    #endregion

    #region magische waarden
    public const int CONFIG_PARAMETER_ZET_OP_MAX = int.MaxValue;
    public const int CONFIG_PARAMETER_ZET_OP_MIN = int.MinValue;
    /// <summary>
    /// Just above int.MinValue, so it stays distinct from CONFIG_PARAMETER_ZET_OP_MIN: -2147483647
    /// against -2147483648.
    /// </summary>
    public const int CONFIG_PARAMETER_BEHOUD_DEFAULT = int.MinValue + 1;
    #endregion

    #region Getter only internal.
    /// <summary>
    /// Returns 0 before the first parameter is set, and does not require the config phase.
    /// </summary>
    internal static int GeefAantalConfigParameters()
    {
      int ret;
      if (CONFIG_PARAMETERS_HASH == null)
        ret = 0;
      else 
        ret = CONFIG_PARAMETERS_HASH.Count;
      return ret;
    }
    #endregion
    #endregion

    #region Systeem: signatuur
    /// <summary>
    /// Returns the current machine;user string, e.g. "PC1;&lt;NOUSER&gt;" before any user is set.
    /// </summary>
    public static string GeefSignatuur()
    {
      return SIGNATUUR;
    }

    #region private
    private const char   SIGNATUUR_SEPCHAR = ';';
    private const string DEFAULT_USERNAAM = "<NOUSER>";
    /// <summary>
    /// Read once during type initialisation, so a later change of machine name is not reflected.
    /// </summary>
    private static readonly string MACHINENAAM = System.Environment.MachineName;
    private static string USERNAAM = DEFAULT_USERNAAM; //DefaultNaam

    /// <summary>
    /// Declared after MACHINENAAM and USERNAAM, and initialisers run in textual order, so both are
    /// already set when this one is built.
    /// </summary>
    private static string SIGNATUUR = MACHINENAAM + SIGNATUUR_SEPCHAR + USERNAAM;
    #endregion

    #region setters
    public static void SetUserNaam(string UserNaam)
    {
      // Unlike the UserNaam property, null or empty is stored as given, so SetUserNaam("") or
      // SetUserNaam(null) yields "PC1;".
      USERNAAM = UserNaam;
      SIGNATUUR = MACHINENAAM + SIGNATUUR_SEPCHAR + USERNAAM;
    }//endFun

    /// <summary>
    /// Restores the default user name and rebuilds the signature with it.
    /// </summary>
    public static void WisUserNaam()
    {
      SetUserNaam(DEFAULT_USERNAAM);
    }//endFun
    #endregion
    /// <summary>
    /// Write-only property; it maps null or empty to DEFAULT_USERNAAM before rebuilding SIGNATUUR.
    /// </summary>
    public static string UserNaam //.NET-API-waardig
    {
      set 
      { 
        if (String.IsNullOrEmpty(value))
        {
          USERNAAM = DEFAULT_USERNAAM;
        }
        else
        {
          USERNAAM = value; 
        }
        SIGNATUUR = MACHINENAAM + SIGNATUUR_SEPCHAR + USERNAAM;
      }
    }   //enddeclProp
    #endregion

    #region systeem: thread_logging (start,cont,stop oss messages)
    /// <summary> Thread-logging volgens de applicatiesoftware; samen met de config-instelling
    /// bepaalt dit ThreadLoggingResult. </summary>
    public static bool ThreadLogging
    {
      // The getter returns only the application's own setting, not the combined
      // ThreadLoggingResult.
      get { return mThreadLoggingVolgensApplicatieSoftware; }
      set 
      { 
        mThreadLoggingVolgensApplicatieSoftware = value;
        BepaalThreadLoggingResult();
      }
    }//enddecl


    /// <summary>
    /// Write-only; going through this setter keeps ThreadLoggingResult in step with the config
    /// file's setting.
    /// </summary>
    internal static bool ThreadLoggingVolgensConfig
    {
      set 
      { 
        mThreadLoggingVolgensConfigFile = value;
        BepaalThreadLoggingResult();
      }
    }//enddecl


    /// <summary>
    /// Marks the config phase as done; from then on GetConfigParameter works, and
    /// ThreadLoggingResult depends on the two source flags.
    /// </summary>
    internal static void ZetConfigIsActief()
    {
      mConfigActief = true;
      BepaalThreadLoggingResult();
    }//endfun

    private static void BepaalThreadLoggingResult()
    {
      // Before the config phase the result is true whatever the flags are. After it, the result is
      // true when either flag is true and false only when both are false: active, config false and
      // application false give false; active, config true and application false give true.
      bool BeideRelevanteFlagsFalse = mConfigActief && (!mThreadLoggingVolgensConfigFile) && (!mThreadLoggingVolgensApplicatieSoftware);
      ThreadLoggingResult = (!BeideRelevanteFlagsFalse);
    }//endfun

    /// <summary>COMGLO_CHCNFACT_NOCONF if ConfigFileAlGelezen==false</summary>
    public static void CheckConfigIsActief()
    {
      // Which exception is thrown depends on whether the log file is open: DhDbException when it
      // is, otherwise LorsaLin.DhException with the code appended to the message text.
      if (!mConfigActief)
      {
        string msgStr = "Configfile-fase is niet geweest";
        if (DhDbLog.LogFileIsOpen)
          throw new DhDbException("COMGLO_CHCNFACT_NOCONF1",
            DhDbLogSeverity.Severe,
            msgStr);
        else //geen log open, dan tweedehands melding
          throw new LorsaLin.DhException(msgStr + ",COMGLO_CHCNFACT_NOCONF2");
      }//endif
    }//endfun
    #endregion
  }
}
