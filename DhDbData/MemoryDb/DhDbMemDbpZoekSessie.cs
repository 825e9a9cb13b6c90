/*
 * Keeps the per-session state for searching an in-memory database partition: a fixed row of 20 bot
 * objects, a prefix-filled row of active bots and EBO counters. Static scratch buffers
 * (kladblokken, reusable lists, the parent-root index row) are allocated by the first instance
 * constructor only and are then shared by every instance. The static constructor copies global
 * settings, and the first instance also reads the plus-filter statistics and logging
 * configuration. PropageerVirgin runs virgin propagation in a fixed order: down passes, an
 * optional up pass, restoring the parked BT bot list, marking product–company relations, setting
 * bot statuses and clearing the virgin ZkBo list. Reset prepares the session for a new search, and
 * RuimOp drops its references.
 */
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using ValleZa;
using DhDbData.Kluis2;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

using Config = DorviNo.DhDbGlobals;

namespace DhDbData.MemoryDb
{
internal partial class DhDbMemDbpZoekSessie
{
    /// <summary>
    /// Owning search session; PropageerVirgin reads its
    /// PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN flags to choose the propagation path, and
    /// RuimOp sets it to null.
    /// </summary>
    internal DhDbZoekSessie2 ZoekSessie;
    internal DhDbMemDbpManager MemDbpManager;
    /// <summary>
    /// Element i is built for DhDbKlasseEnum value i + 1, so index 3, which PropageerVirgin uses as
    /// BTBotRow, is the bot for enum value 4.
    /// </summary>
    internal DhDbMemDbpZoekSessieBot[] MemDbpZoekSessieBotRow;
    /// <summary>
    /// Only the first AantActieveBot entries are meaningful; Reset clears just that prefix and sets
    /// the count back to zero.
    /// </summary>
    internal DhDbMemDbpZoekSessieBot[] ActieveBotRow;
    internal int AantActieveBot;
    //
    private const bool PropagZkEboWorkListIsGesloten = false;
    /// <summary>
    /// Static, so one work list is shared by all sessions; it is built with the closed flag false.
    /// </summary>
    private static AldeRenManagerRec PropagZkEboWorkList = new AldeRenManagerRec(PropagZkEboWorkListIsGesloten);
    /// <summary>
    /// PropageerVirgin reads zero as an empty search graph and then empties all bots instead of
    /// propagating; Reset sets it back to zero.
    /// </summary>
    private int TotaalAantalEbos;
    private int TotaalAantalNietBronEbos;

    /// <summary>
    /// Static and shared by all sessions; Reset sets it to null.
    /// </summary>
    internal static DhDbPlusFilterStatistieken PivotPlusFilterStatistieken = null;

    // *==============================================================================*
    // |                                  Statics                                     |
    // *==============================================================================*
    private static bool StaticVariabelenZijnOngeinitialiseerd = true;

    /// <summary>
    /// Indexed by (int)DhDbEboKladblokIndex, with one entry per enum value; each entry gets only
    /// the arrays its step needs in the first constructor call.
    /// </summary>
    private static DhDbEboHandlingKladblok[] EboHandlingReuseKladblokRow;

    /// <summary>
    /// Sized to DhDbKlasseSet.MaxAantDotsInBots and filled with OuderDoRootIndexUndefined when
    /// allocated, which sets up the invariant below.
    /// </summary>
    private static int[] OuderDoRootIndexRowREUSE;

    // INVARIANT:
    //
    // is OuderDoRootIndexRowREUSE[Volgnr] = const OuderDoRootIndexUndefined, dan was DoEbo nog niet opgetekend in deze list.
    //
    private const int OuderDoRootIndexUndefined = -1;
    /// <summary>
    /// Second sentinel; like OuderDoRootIndexUndefined it is negative, so it can never equal a
    /// valid array index, which is always 0 or more.
    /// </summary>
    private const int OuderDoRootIndexQuatano = -2;

    /// <summary>
    /// Static cursor objects that are reused instead of being created per match.
    /// </summary>
    private static DhDbFilterMatch.DhDbFilterMatchFboCursor FilterMatchFboCursorREUSE = new DhDbFilterMatch.DhDbFilterMatchFboCursor();
    private static DhDbFilterMatch.DhDbFilterMatchBoCursor FilterMatchBoCursorREUSE = new DhDbFilterMatch.DhDbFilterMatchBoCursor();

    /// <summary>
    /// Each reusable list is created once with its start capacity and a distinct second constructor
    /// argument, 0 through 5.
    /// </summary>
    private static AldeRenListVoorHergebruik<DhDbAlgObjectRec> AlgObjectMarkeerLijstREUSE;
    private const int AlgObjectMarkeerLijstREUSEStartCapaciteit = 200;

    private static AldeRenListVoorHergebruik<DhDbZkBoRec> VirginZkBoLijstREUSE;
    private const int VirginZkBoLijstREUSEStartCapaciteit = 200;

    private static AldeRenListVoorHergebruik<iDhDbZkOirRec> VirginZkOirLijstREUSE;
    private const int VirginZkOirLijstStartCapaciteit = 200;

    private static AldeRenListVoorHergebruik<iDhDbZkXFBoRec> VirginZkDnXFBoLijstREUSE;
    private const int VirginZkDnXFBoLijstStartCapaciteit = 100;

    private static AldeRenListVoorHergebruik<DhDbAlgObjectRec> BotZoekResultMarkedAoLijstREUSE;
    private const int BotZoekResultMarkedAoLijstStartCapaciteit = 100;

    private static AldeRenListVoorHergebruik<DhDbItemRec> BotZoekResultMarkedItemLijstREUSE;
    private const int BotZoekResultMarkedItemLijstStartCapaciteit = 100;

    /// <summary>
    /// Static and internal, so every caller shares this one key record.
    /// </summary>
    internal static DhDbEigenschapKeyRec EigKeyRecREUSE = new DhDbEigenschapKeyRec();

    /// <summary>
    /// Built once from two DhDbMemDbpZoekLib constants and never replaced.
    /// </summary>
    private static readonly DhDbOpbouwItemRelatieKeyRec OirKeyRecVanAbstractBedrijf = new DhDbOpbouwItemRelatieKeyRec(DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID, DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD);

    /// <summary>
    /// Every consistency-test checkpoint flag below copies this one global value, so enabling it
    /// switches on all checkpoints together; PropageerVirgin checks
    /// TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN at its end.
    /// </summary>
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL = DhDbGlobals.CONTROLEER_CONSISTENTIE_ZOEKGRAPH_BIJ_ZOEKEN;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_DO_ZOEK_CRITERIUM = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_NEG_DO_ZOEK_CRITERIUM = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_BEREIK_ZOEK_CRITERIUM = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_DOWN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_UP1 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_UP2 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_DOWN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_UP1 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_UP2 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_ZOEKRESULTAAT = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_GEFILTERDE_PRODUCTENSET = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_VOOR_GEVEN_SOORT_DO_SET_VOOR_EIG_ITEM = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_OPBOUW_ZOEKEN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_ZOEK_VANUIT_BEDRIJVEN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_NLSFB_ZOEKEN_FASE1 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;
    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_NLSFB_ZOEKEN_FASE2 = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    private static readonly bool TEST_CONSISTENTIE_ZOEKGRAAF_NA_ZOEK_OMVATTENDE_PRODUCTEN = TEST_CONSISTENTIE_ZOEKGRAAF_OVERAL;

    /// <summary>
    /// Set only at the end of a non-empty PropageerVirgin when STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE is
    /// true; Reset clears it.
    /// </summary>
    private bool ZkBosZijnGestript = false;

    // testen...
    internal static bool PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN = false;

    /// <summary>
    /// While this stays false, PropageerVirgin passes false for stripping to
    /// OnMarkeerEnWisVirginZkBoLijstREUSE and leaves ZkBosZijnGestript false.
    /// </summary>
    private static readonly bool STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE = false;

    internal static bool NAZATEN_MEENEMEN_BIJ_DO_ZOEKEN = true;

    internal static bool PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN = false;

    internal static bool PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN = true;

    internal static readonly bool PROPAGEER_VIRGIN_ALTIJD_IN_BEDRIJF_MODUS = false;

    internal static bool ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN = false;

    // *==============================================================================*
    // |                                 statische procedures                         |
    // *==============================================================================*

    private const DhDbPropagatieModus PropagatieModusUpMask = DhDbPropagatieModus.UpNaarBotBed | DhDbPropagatieModus.UpNaarProductBots;
    private const DhDbPropagatieModus PropagatieModusUpMaskMetSkipOnverplichteOirsBijUpNaarProductBots = DhDbPropagatieModus.UpNaarBotBed | DhDbPropagatieModus.UpNaarProductBots | DhDbPropagatieModus.SkipOnverplichteOirsBijUpNaarProductBots;

    /// <summary>
    /// Assigned in the static constructor from DhDbGlobals; LOG_DELETED_EBOS_BIJ_ZOEKEN is derived
    /// from it there.
    /// </summary>
    internal static readonly uint AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN;
    private static readonly bool LOG_DELETED_EBOS_BIJ_ZOEKEN;

    private static readonly bool SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT;

    /// <summary>
    /// When true, the static constructor logs a notice once as the type initialises.
    /// </summary>
    private static readonly bool NEGEER_KFBO_EIGENSCHAPPEN = false;

    /// <summary>
    /// This flag and the six plus-filter flags after it can each be overridden by one byte of the
    /// configuration set, in the order listed in the constructor.
    /// </summary>
    internal static bool MAAK_PLUSFILTER_STATISTIEK = false;

    private static bool LOG_PLUSFILTER_STATISTIEK = false;

    internal static bool DOE_ALLE_KFBO_EIGS = false;

    private static bool LOG_PLUSFILTER_NOMATCH_PER_EIG = false;

    private static bool LOG_PLUSFILTER_MATCH_PER_EIG = false;

    private static bool LOG_PLUSFILTER_NOMATCH_PER_KFBO_OP_EBO = false;

    private static bool LOG_PLUSFILTER_MATCH_PER_KFBO_OP_EBO = false;

    /// <summary>
    /// Computed only when the configuration set is present; otherwise it keeps the default false
    /// even if a flag was set in code.
    /// </summary>
    private static bool LOG_PLUSFILTER_MATCHING;

    /// <summary>
    /// Null here; filled elsewhere when statistics are made.
    /// </summary>
    private static Dictionary<DhDbAlgObjectRec, DhDbPlusFilterStatistieken> PlusFilterMatchingStatistiekenDHash = null;

    /// <summary>
    /// Stays null unless the configuration parameter with KFBO ids is present.
    /// </summary>
    internal static HashSet<Guid> PlusFilterStatistiekEnLogKfboIds = null;

    // Config-parameter-namen configFlags
    private const int AANT_PLUSFILTER_STATISTIEK_EN_LOGGING_SETTINGS = 7;
    private const string CONFIG_PARAMETER_NAAM_VOOR_PLUSFILTER_STATISTIEK_EN_LOGGING_SETTINGS = "PlusFilterStatistiekEnLogSettings";

    // Config-parameter-naam id's
    private const string CONFIG_PARAMETER_NAAM_VOOR_PLUSFILTER_STATISTIEK_EN_LOGGING_KFBO_IDS = "PlusFilterStatistiekEnLogKfboIds";

    // character bar
    private const char BAR = '|';

    /// <summary>
    /// Runs once, before the type is first used; the initialisation check comes before any
    /// DhDbGlobals value is copied.
    /// </summary>
    static DhDbMemDbpZoekSessie()
    {
        DhDbDataManager.CheckInitialisatieIsGedaan();
        //
        AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN = DhDbGlobals.AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN;
        // A count of 0U turns deleted-EBO logging off; any other value, for example 5U, turns it
        // on.
        LOG_DELETED_EBOS_BIJ_ZOEKEN = AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN != 0U;
        SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT = DhDbGlobals.SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT;

        if (NEGEER_KFBO_EIGENSCHAPPEN)
        {
            DhDbLog.LogWarning("MEMDBZS_SCTR_NGRKFBOEIG", DhDbLogSeverity.NoticeDescr, "KFBO-Eigenschappen worden bij het zoeken genegeerd");
        }
    }

    // *==============================================================================*
    // |                                 instance-procedures                          |
    // *==============================================================================*

    internal List<string> OpdrachtHistorieVoorZoekDump = new List<string>(10);

    /// <summary>
    /// Stores the session and manager, creates the bot rows and, only for the first instance,
    /// builds all shared static buffers and reads configuration.
    /// </summary>
    internal DhDbMemDbpZoekSessie(DhDbZoekSessie2 ZoekSessie, DhDbMemDbpManager MemDbpManager)
    {
        this.ZoekSessie = ZoekSessie;
        this.MemDbpManager = MemDbpManager;
        // Both rows hold 20 slots; the bot row is fully populated at the end of the constructor,
        // while ActieveBotRow starts empty with AantActieveBot at zero.
        MemDbpZoekSessieBotRow = new DhDbMemDbpZoekSessieBot[20];
        ActieveBotRow = new DhDbMemDbpZoekSessieBot[20];
        // The history starts with "Virgin"; Reset replaces it with a single "Reset door " + tag
        // entry.
        OpdrachtHistorieVoorZoekDump.Add("Virgin");

        // The flag is cleared at once, so all later constructions skip this whole block and reuse
        // the buffers built here.
        if (StaticVariabelenZijnOngeinitialiseerd)
        {
            StaticVariabelenZijnOngeinitialiseerd = false;

            AlgObjectMarkeerLijstREUSE = new AldeRenListVoorHergebruik<DhDbAlgObjectRec>(AlgObjectMarkeerLijstREUSEStartCapaciteit, 0);

            // Every per-EBO scratch array below has this length, so it can hold one entry per
            // possible dot in a bot.
            Int32 Cap = DhDbKlasseSet.MaxAantDotsInBots;
            // One kladblok per enum value; for example index 0 gets EboCursor and EboPermutatie,
            // while index 2 gets only EboDoRecRow.
            Int32 KladblokenCt = Enum.GetValues(typeof(DhDbEboKladblokIndex)).Length;
            EboHandlingReuseKladblokRow = new DhDbEboHandlingKladblok[KladblokenCt];
            for (Int32 KladNr = 0; KladNr < KladblokenCt; KladNr++)
                EboHandlingReuseKladblokRow[KladNr] = new DhDbEboHandlingKladblok();
            DhDbEboHandlingKladblok Kladblok = null;
            // 0
            Kladblok = EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.VirginPositiefDoCriterium];
            Kladblok.EboCursor = new Int32[Cap];
            Kladblok.EboPermutatie = new Int32[Cap];

            // 1
            Kladblok = EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.EvalueerKfboBijVirginDownPropagatie];
            Kladblok.EboDoRecRow = new DhDbAlgObjectRec[Cap];
            Kladblok.EboPermutatie = new Int32[Cap];
            Kladblok.DotStatusVanBoOnderXfboRow = new DhDbDotStatusVanBoOnderXfbo[Cap];

            // 2
            EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.VindOnderEbosBijBovenEboBijVirginDownPropagatie].EboDoRecRow = new DhDbAlgObjectRec[Cap];

            // 3
            EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.LeverZoekResultaatOp].EboDoRecRow = new DhDbAlgObjectRec[Cap];

            // 4
            Kladblok = EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.EvalueerBoMbtGegevenOirBijVirginUpPropagatie];
            Kladblok.EboCursor = new Int32[Cap];
            Kladblok.DotStatusVanBoOnderXfboRow = new DhDbDotStatusVanBoOnderXfbo[Cap];

            // 5
            EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.MatchXfboOpEbo].EboDoRecRow = new DhDbAlgObjectRec[Cap];

            // 6
            Kladblok = EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.EvalueerBoVanuitXfboBijVirginDownPropagatie];
            Kladblok.EboDoRecRow = new DhDbAlgObjectRec[Cap];
            Kladblok.EboCursor = new Int32[Cap];
            Kladblok.DotStatusVanBoOnderXfboRow = new DhDbDotStatusVanBoOnderXfbo[Cap];

            // 7
            EboHandlingReuseKladblokRow[(Int32)DhDbEboKladblokIndex.PasBereikCriteriumToe].EboDoRecRow = new DhDbAlgObjectRec[Cap];

            VirginZkBoLijstREUSE = new AldeRenListVoorHergebruik<DhDbZkBoRec>(VirginZkBoLijstREUSEStartCapaciteit, 1);

            VirginZkOirLijstREUSE = new AldeRenListVoorHergebruik<iDhDbZkOirRec>(VirginZkOirLijstStartCapaciteit, 2);

            VirginZkDnXFBoLijstREUSE = new AldeRenListVoorHergebruik<iDhDbZkXFBoRec>(VirginZkDnXFBoLijstStartCapaciteit, 3);

            BotZoekResultMarkedAoLijstREUSE = new AldeRenListVoorHergebruik<DhDbAlgObjectRec>(BotZoekResultMarkedAoLijstStartCapaciteit, 4);

            BotZoekResultMarkedItemLijstREUSE = new AldeRenListVoorHergebruik<DhDbItemRec>(BotZoekResultMarkedItemLijstStartCapaciteit, 5);

            // INIT van INVARIANT: OuderDoRootIndexRowREUSE[Volgnr] = const OuderDoRootIndexUndefined, d.w.z. is DoEbo nog niet opgetekend...
            OuderDoRootIndexRowREUSE = new Int32[Cap];
            // Establishes the invariant: every slot starts at OuderDoRootIndexUndefined, -1.
            for (Int32 i = 0; i < OuderDoRootIndexRowREUSE.Length; i++) OuderDoRootIndexRowREUSE[i] = OuderDoRootIndexUndefined;

            //
            // configFlags    <- PlusFilter statistiek en logging settings
            // 1) MAAK_PLUSFILTER_STATISTIEK
            // 2) LOG_PLUSFILTER_STATISTIEK
            // 3) DOE_ALLE_KFBO_EIGS
            // 4) LOG_PLUSFILTER_NOMATCH_PER_EIG
            // 5) LOG_PLUSFILTER_MATCH_PER_EIG
            // 6) LOG_PLUSFILTER_NOMATCH_PER_KFBO_OP_EBO
            // 7) LOG_PLUSFILTER_MATCH_PER_KFBO_OP_EBO

            Byte[] configFlags = Config.GetConfigParameterSet(CONFIG_PARAMETER_NAAM_VOOR_PLUSFILTER_STATISTIEK_EN_LOGGING_SETTINGS, false, false, AANT_PLUSFILTER_STATISTIEK_EN_LOGGING_SETTINGS);
            // Null when the parameter is absent; then all seven flags keep their defaults and
            // LOG_PLUSFILTER_MATCHING stays false.
            if (configFlags != null)
            {
                // Each call may change the flag by reference from its byte; byte k maps to item k
                // + 1 of the list above.
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref MAAK_PLUSFILTER_STATISTIEK, configFlags[0]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref LOG_PLUSFILTER_STATISTIEK, configFlags[1]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref DOE_ALLE_KFBO_EIGS, configFlags[2]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref LOG_PLUSFILTER_NOMATCH_PER_EIG, configFlags[3]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref LOG_PLUSFILTER_MATCH_PER_EIG, configFlags[4]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref LOG_PLUSFILTER_NOMATCH_PER_KFBO_OP_EBO, configFlags[5]);
                Config.WijzigZonodigTuningBoolConformConfigParameter(ref LOG_PLUSFILTER_MATCH_PER_KFBO_OP_EBO, configFlags[6]);

                // Derived only after all overrides, so it reflects the configured per-eig and
                // per-KFBO logging flags.
                LOG_PLUSFILTER_MATCHING = LOG_PLUSFILTER_NOMATCH_PER_EIG || LOG_PLUSFILTER_MATCH_PER_EIG || LOG_PLUSFILTER_NOMATCH_PER_KFBO_OP_EBO || LOG_PLUSFILTER_MATCH_PER_KFBO_OP_EBO;

                // The raw bytes are turned into text only for the trace entry below.
                string configFlagsAlsTekst = DhDbTools.Bytes2String((string)null, configFlags);

                DhDbLog.LogTrace("MEMDBZS_CTR_PLFLSTLGST", DhDbLogSeverity.InfoDescr, "Settings PlusFilter statistiek en logging: " + configFlagsAlsTekst);
            }

            // configFlagsWaardes    <-  KfboIds, voor welke PlusFilter statitiek gemaakt wordt en evt. logging optreedt.
            Guid[] configFlagsWaardes = Config.GetConfigParameterGuidRow(CONFIG_PARAMETER_NAAM_VOOR_PLUSFILTER_STATISTIEK_EN_LOGGING_KFBO_IDS, false, false, 0, -1);
            // Null when the parameter is absent, which leaves PlusFilterStatistiekEnLogKfboIds
            // null.
            if (configFlagsWaardes != null)
            {
                // The HashSet drops duplicate Guids, so the logged Count is the number of distinct
                // KFBO ids.
                PlusFilterStatistiekEnLogKfboIds = new HashSet<Guid>(configFlagsWaardes);
                // Read after the byte overrides, so configuration can switch statistics on; the id
                // set is kept even when statistics are off, and only a warning is logged.
                if (MAAK_PLUSFILTER_STATISTIEK)
                {
                    DhDbLog.LogTrace("MEMDBZS_CTR_PLFLKFBOIDS", DhDbLogSeverity.InfoDescr, "PlusFilter statistiek en evt. logging actief voor " + PlusFilterStatistiekEnLogKfboIds.Count + " KFBOs");
                }
                else
                {
                    DhDbLog.LogWarning("MEMDBZS_CTR_NOTSTATSAAN", DhDbLogSeverity.Notice, "Kan PlusFilter-Ids niet actief maken voor statistiek en evt. logging, want statistiek staat uit");
                }
            }
        }

        // Runs for every instance after the one-time static setup; bot i gets class value i + 1
        // and a reference back to this session.
        for (int i = 0; i < MemDbpZoekSessieBotRow.Length; i++)
            MemDbpZoekSessieBotRow[i] = new DhDbMemDbpZoekSessieBot((DhDbKlasseEnum)(i + 1), this);
    }

    /// <summary>
    /// Drops the session and manager references, cleans up each bot and then nulls the bot row;
    /// Reset, MaakMemDbZoekSessieLeeg and PropageerVirgin all index that row, so they must not
    /// follow this call.
    /// </summary>
    internal void RuimOp()
    {
        ZoekSessie = null;
        MemDbpManager = null;

        for (int i = 0; i < MemDbpZoekSessieBotRow.Length; i++)
            MemDbpZoekSessieBotRow[i].RuimOp();
        MemDbpZoekSessieBotRow = null;
    }

    /// <summary>
    /// Resets every bot and all per-search counters and statistics; OorzaakTag is recorded as the
    /// only history entry.
    /// </summary>
    internal void Reset(string OorzaakTag)
    {
        for (int i = 0; i < MemDbpZoekSessieBotRow.Length; i++)
            MemDbpZoekSessieBotRow[i].Reset();

        // Clears only the used prefix of ActieveBotRow before its count goes back to zero.
        Array.Clear(ActieveBotRow, 0, AantActieveBot);
        AantActieveBot = 0;

        TotaalAantalEbos = 0;

        TotaalAantalNietBronEbos = 0;

        ZkBosZijnGestript = false;

        PivotPlusFilterStatistieken = null;

        ResetPlusFilterStatistieken();

        OpdrachtHistorieVoorZoekDump.Clear();
        OpdrachtHistorieVoorZoekDump.Add("Reset door " + OorzaakTag);
    }

    /// <summary>
    /// Empties all 20 bots; PropageerVirgin calls this when there are no EBOs.
    /// </summary>
    internal void MaakMemDbZoekSessieLeeg() { MaakAlleBotsLeeg(MemDbpZoekSessieBotRow, MemDbpZoekSessieBotRow.Length); }

    internal void PropageerVirgin(bool BedrijfModus, int DbPartitieIndex, DhDbPlusFilterCache PlusFilterCache)
    {
        // Asserts that up-only-to-companies mode is never combined with BedrijfModus.
        DhDbLog.LogAssert(!(PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN && BedrijfModus), "MEMDBZS_PRPVRG_MODUSER");

        string DbpStr = MaakDbpStr(DbPartitieIndex);

        // Snapshot for the EBO delta that is logged at the end.
        int TotaalAantalEbosBefore = TotaalAantalEbos;

        // With no EBOs all bots are emptied and every propagation step is skipped; the delta trace
        // and the consistency test still run.
        if (TotaalAantalEbos == 0)
        {
            MaakMemDbZoekSessieLeeg();
        }
        else
        {
            // Emptied before this run adds entries; OnMarkeerEnWisVirginZkBoLijstREUSE marks and
            // empties it again at the end.
            VirginZkBoLijstREUSE.WisLijst();

            DoeVirginSpeciaalCriterium();

            bool VirginIsBereikt = false;
            // True outside BedrijfModus; in BedrijfModus true unless the session says down only.
            // For example BedrijfModus true with ALLEEN_DOWN false gives true, which the standard
            // path may still turn to false.
            bool DoeVirginUpStap = !BedrijfModus || !ZoekSessie.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN;

            // Index 3 holds the bot for class value 4; its lists are parked and restored around
            // the up pass.
            DhDbMemDbpZoekSessieBot BTBotRow = MemDbpZoekSessieBotRow[3];

            bool BronsLoseEbosAlInBTBoDNZijde = false;

            #region BedrijfModus
            // When up-only-to-companies mode is set, no down pass runs at all.
            if (!PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN)
            {
                // Standard BedrijfModus path: a first down pass, making sources, parking the BT
                // bot lists, then a second down pass.
                if (BedrijfModus && !ZoekSessie.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN)
                {
                    #region Standaard BedrijfModus
                    PropageerVirginDN(true, true, true, true, false, true, PlusFilterCache, DbpStr);

                    // Tells whether source-less EBOs remain in the bots; this gates both the up
                    // step and the source-less flags of the second down pass.
                    bool BronsLoseZkEbosErInBots = MaakEbosInBotsBronVoorBedrijfModus();

                    // The up step stays enabled only if source-less EBOs remain.
                    if (DoeVirginUpStap) DoeVirginUpStap = BronsLoseZkEbosErInBots;

                    // Records that the BT bot lists are parked and must be restored in the
                    // herstelring region.
                    BronsLoseEbosAlInBTBoDNZijde = true;

                    // The BT main list is copied to the shared passive source list, then the main
                    // list is detached and cleared and the source list emptied, all before the
                    // second down pass.
                    BTBotRow.MainZkEboRecList.CopyNaarOpenList(DhDbZkEboRec.ZkEboPassieveBronListREUSE);
                    BTBotRow.MainZkEboRecList.ClearEnMaakHeadEnTailLos();
                    BTBotRow.BronZkEboRecList.Clear();

                    bool BronsLoseEbosInDNSet = BronsLoseZkEbosErInBots;
                    bool BronsLoseEbosUitDNStap = BronsLoseZkEbosErInBots;

                    PropageerVirginDN(false, BronsLoseEbosInDNSet, false,
                                      false, true, BronsLoseEbosUitDNStap, PlusFilterCache, DbpStr);
                    #endregion
                }
                else
                {
                    #region Spec BedrijfModus
                    // Reached outside BedrijfModus or in down-only BedrijfModus; the single-step
                    // argument is true only in BedrijfModus with the session's single-step flag
                    // set.
                    bool SingleStep = BedrijfModus && ZoekSessie.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP;

                    PropageerVirginDN(SingleStep, true, true, true, false, true, PlusFilterCache, DbpStr);
                    #endregion
                }
            }
            #endregion

            #region Propagatie UP
            if (DoeVirginUpStap)
            {
                if (PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN)
                {
                    // The single up step is taken only when the BT bot is not Leeg.
                    if (BTBotRow.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
                    {
                        bool VirginIsNaEersteStapUp = true;

                        // VirginIsBereikt is passed by ref, so the callee decides its value on
                        // this path.
                        PropageerVirginEenStapNaarBovenUP(DhDbPropagatieModus.UpNaarBotBed, VirginIsNaEersteStapUp, null, PlusFilterCache, ref VirginIsBereikt);
                    }
                }
                else
                {
                    // Set before the full up pass; this value is later passed to
                    // OnMarkeerEnWisVirginZkBoLijstREUSE.
                    VirginIsBereikt = true;
                    // Told whether the BT EBOs are parked, so it knows whether they are missing
                    // from the BT main list.
                    PropageerVirginUP(BronsLoseEbosAlInBTBoDNZijde, DbpStr, PlusFilterCache);
                }
            }
            #endregion

            #region BedrijfModus herstelring
            if (!PROPAGEER_VIRGIN_ALLEEN_UP_NAAR_BEDRIJVEN)
            {
                // Restores the parked BT EBOs: they go back into the source list and onto the head
                // of the main list.
                if (BronsLoseEbosAlInBTBoDNZijde)
                {
                    DhDbZkEboRec.ZkEboPassieveBronListREUSE.CopyNaarOpenList(BTBotRow.BronZkEboRecList);
                    BTBotRow.MainZkEboRecList.AddList2Head(DhDbZkEboRec.ZkEboPassieveBronListREUSE, true);
                }

                // Runs after the restore in every run that is not up-only-to-companies.
                MarkeerProductBedrijfRelaties(true);
            }
            #endregion
            // Statuses are set for all 20 bots after every non-empty propagation.
            BepaalBotStatussenEnZoNaPropageren(false, MemDbpZoekSessieBotRow, MemDbpZoekSessieBotRow.Length);

            // The plus-filter cache is cleared after every non-empty propagation.
            PlusFilterCache.Clear();

            // Marks the collected ZkBos according to VirginIsBereikt and empties the shared list
            // for the next run.
            OnMarkeerEnWisVirginZkBoLijstREUSE(VirginZkBoLijstREUSE, VirginIsBereikt, STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE, this);

            if (STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE)
                ZkBosZijnGestript = true;
        }

        int TotaalAantalEbosAfter = TotaalAantalEbos;

        // For example 120 EBOs before and 95 after gives a delta of -25.
        int TotaalAantalEbosDelta = TotaalAantalEbosAfter - TotaalAantalEbosBefore;

        DhDbLog.LogTrace("MEMDBZS_PRPVRG_EBOSTATS", DhDbLogSeverity.VerboseDetail, "VirginPropagatie: #EBO: " + TotaalAantalEbosBefore + "-->" + TotaalAantalEbosAfter + " Delta=" + TotaalAantalEbosDelta + DbpStr);

        // Optional full consistency check of the search graph, driven by the global setting.
        if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN)
            TestConsistentieZoekGraaf(true, false, true, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na propageer virgin", DbpStr);
    }
}
}
