/*
 * Holds the tuning values for the WC graph and its caching, in three static layers built in a
 * fixed order when the class is first used. The hard-coded layer is filled from literal defaults.
 * The config-file layer starts as a copy of that and is then overlaid with whatever integer rows
 * the configuration supplies. The application layer starts as a copy of the config-file layer and
 * is public, so the application can change it. Zet copies one instance into another, and the two
 * reset methods use it to restore this instance from a lower layer. Print and PrintVerschil write
 * the values, or only the differences from another layer, to the trace log.
 */
using DorviNo;
using System;
using System.Collections.Generic;

namespace ElriTra
{
    public class WcGrGraphSettings
    {
        /// <summary>
        /// Combination of the three work-mode flags; the hard-coded constructor assigns the same
        /// three flags to CACHING_WERK_MODUS.
        /// </summary>
        private const eWcGrCachingWerkModus CACHING_WERK_MODUS_ALLES = eWcGrCachingWerkModus.MaakKc1 | eWcGrCachingWerkModus.DoeAnalyse | eWcGrCachingWerkModus.MaakKc2;

        #region ======================================================= Startup gedrag =====================================================

        // Globaal
        public bool LOG_TUNINGSVARS_HARDCODED;
        /// <summary>
        /// When set to 1 in the config-file row, this flag is stored like the others; nothing in
        /// this class reads it back to decide anything.
        /// </summary>
        public bool NEGEER_TUNING_VAN_APPLICATIELAAG;
        public int GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE;
        public int GROEIRUIMTE_DEELGRAPHS_IN_SESSIE;
        public bool PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES;
        /// <summary>
        /// Config values for these two byte fields are cast with (byte), so only the low 8 bits of
        /// the integer are kept, e.g. 300 becomes 44.
        /// </summary>
        public byte MIN_AANTAL_PROCESSOREN_VRIJ;
        public byte MIN_PERC_PROCESSOREN_VRIJ;

        // Caching algemeen
        public uint MAX_SIZE_TIJDELIJKE_KC1;
        public uint MAX_SIZE_KC1;
        public uint MAX_SIZE_KC2;
        /// <summary>
        /// Held as ulong so that a config value of int.MaxValue can be widened to UInt64.MaxValue;
        /// any other config value passes through a uint cast first.
        /// </summary>
        public ulong GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE;
        public uint GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN;
        public bool BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN;
        public bool LOG_DETAILS_VAN_CACHING;
        public eWcGrRapporteerCachingModus RAPPORTEER_CACHING_MODUS;
        /// <summary>
        /// A config value of int.MaxValue is stored as UInt32.MaxValue; any other value is cast to
        /// uint.
        /// </summary>
        public uint KLEINE_KC1_GRENS;
        /// <summary>
        /// Signed, unlike the other caching limits, and taken from the config row exactly as given,
        /// including int.MinValue and int.MaxValue.
        /// </summary>
        public int KC1_KC2_BALANS;
        /// <summary>
        /// Flags value; the config reader builds it from the low byte of the integer, so a config
        /// value must encode the flag bits directly.
        /// </summary>
        public eWcGrCachingWerkModus CACHING_WERK_MODUS;
        public int WARMCACHE_FLUSHGRENS;

        // SkipOptie0 en gedetailleerde tuning van skipopties
        public bool STA_SKIPOPTIE0_TOE;
        /// <summary>
        /// Both arrays are indexed by mutation frequency, and Print names each entry by casting its
        /// index to eWcGrGraphMutatieFrequentieNaCondenseren. Their length comes from
        /// WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES, and Zet copies into them in place, so the
        /// target array must be at least as long as the source.
        /// </summary>
        public uint[] GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0 = new uint[WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES];
        /// <summary>
        /// Stored as bytes; each config entry is cast with (byte), so values above 255 wrap.
        /// </summary>
        public byte[] GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0 = new byte[WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES];
        public bool STA_SKIPOUDERKEUZE0_TOE;

        // Test
        public eWcGrSteekproefTestNaAnalyse DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE;
        public byte TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE;
        public uint MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
        public uint MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
        public int AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE;     // Aantal samples taken binnen de groep

        // Geneste tuning
        public WcGrTuningVoorInputGroepenAnalyse TUNING_ANALYSE_MET_KC1;
        public WcGrTuningVoorInputGroepenAnalyse TUNING_ANALYSE_ZONDER_KC1;
        public WcGrTuningVoorVullenKoudCache TUNING_VULLEN_KC1;
        public WcGrTuningVoorVullenKoudCache TUNING_VULLEN_KC2_MET_KC1;
        public WcGrTuningVoorVullenKoudCache TUNING_VULLEN_KC2_ZONDER_KC1;

        #endregion

        #region =============================================== Mogelijkheid tot instellen zelf te gebruiken caching-settings ==============
        /// <summary>
        /// The three layers, filled in this order by the static constructor. Each layer after the
        /// first is built with the copy constructor, so it owns its own arrays and nested tuning
        /// objects.
        /// </summary>
        internal static WcGrGraphSettings GraphSettingsHardCoded;
        internal static WcGrGraphSettings GraphSettingsConfigFile;
        public static WcGrGraphSettings GraphSettingsVanApplicatie;
        /// <summary>
        /// Runs once, before any member of the class is first used, so all three layers exist
        /// before any caller can reach them. The config-file layer is compared with the hard-coded
        /// layer here, so the trace log shows which values the configuration changed.
        /// </summary>
        static WcGrGraphSettings()
        {
            // Built first because the two other layers are copied from it.
            GraphSettingsHardCoded = new WcGrGraphSettings(true);   // Backstop
            // Copied from the hard-coded layer before the config data is read. Config entries that
            // are absent or marked to be kept therefore keep the hard-coded value.
            GraphSettingsConfigFile = new WcGrGraphSettings(GraphSettingsHardCoded);
            GraphSettingsConfigFile.VerwerkConfigFileData();
            // The flag is read from the config-file instance, so the configuration decides whether
            // the full listing is traced.
            if (GraphSettingsConfigFile.LOG_TUNINGSVARS_HARDCODED) { GraphSettingsConfigFile.Print(eWcGrTuningType.HardCoded); }
            // Logs only the fields where the config-file layer differs from the hard-coded one;
            // nothing is logged when the configuration changes nothing.
            GraphSettingsConfigFile.PrintVerschil(GraphSettingsHardCoded, eWcGrTuningType.ConfigFile, eWcGrTuningType.HardCoded);
            // Copied after the config data has been read, so the application layer starts from the
            // config-file values.
            GraphSettingsVanApplicatie = new WcGrGraphSettings(GraphSettingsConfigFile);
        }
        /// <summary>
        /// Copy constructor: it first builds an instance without defaults, whose nested tunings are
        /// still null, then calls Zet. Zet replaces those tunings and fills the arrays that the
        /// field initializers already allocated.
        /// </summary>
        internal WcGrGraphSettings(WcGrGraphSettings Bron) : this(false) { Zet(Bron); }
        #endregion

        #region ===================================================== Constructie & toekenning =========================================
        /// <summary>
        /// With MetDefaultWaarden true, every field gets its literal default. With false, only the
        /// field initializers run: the two threshold arrays are allocated and zero-filled, the
        /// nested tunings stay null and all other fields hold their type defaults. Such an instance
        /// must go through Zet before use.
        /// </summary>
        internal WcGrGraphSettings(bool MetDefaultWaarden)
        {
            if (MetDefaultWaarden)
            {
                LOG_TUNINGSVARS_HARDCODED = false;
                NEGEER_TUNING_VAN_APPLICATIELAAG = false;
                GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE = 25;
                GROEIRUIMTE_DEELGRAPHS_IN_SESSIE = 10;
                PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES = true;
                MIN_AANTAL_PROCESSOREN_VRIJ = 0;
                MIN_PERC_PROCESSOREN_VRIJ = 0;                
                MAX_SIZE_TIJDELIJKE_KC1 = 10000000;
                MAX_SIZE_KC1 = 20000;
                MAX_SIZE_KC2 = 20000;
                GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE = 1200000;
                GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN = 100000;
                BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN = false;
                LOG_DETAILS_VAN_CACHING = false;
                RAPPORTEER_CACHING_MODUS = eWcGrRapporteerCachingModus.Geen;
                KLEINE_KC1_GRENS = 0;
                KC1_KC2_BALANS = 0;
                // Same flag combination as CACHING_WERK_MODUS_ALLES: make the first cache, run the
                // analysis and make the second cache.
                CACHING_WERK_MODUS = eWcGrCachingWerkModus.MaakKc1 | eWcGrCachingWerkModus.DoeAnalyse | eWcGrCachingWerkModus.MaakKc2;
                WARMCACHE_FLUSHGRENS = 20000;
                STA_SKIPOPTIE0_TOE = true;

                STA_SKIPOUDERKEUZE0_TOE = true;
                // Replaces the array from the field initializer with a literal of three entries,
                // one per mutation frequency. The assert on the next line reports it if the
                // frequency count in WcGrGraph is not three.
                GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0 = new uint[] { 0, 4000, 20000 };
                DhDbLog.LogAssert(GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0.Length == WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES,"WG_ST_GST_CTR_LENABSSOK0");
                // Relative thresholds, again three entries, checked against the frequency count
                // just like the absolute ones.
                GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0 = new byte[] { 0, 10, 25 };
                DhDbLog.LogAssert(GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0.Length == WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES,"WG_ST_GST_CTR_LENRELSOK0");
                DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE = eWcGrSteekproefTestNaAnalyse.Geen;
                TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = 4;
                MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = 100;
                MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = 1000000;
                AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = 3;
                
                // The analysis tuning with the first cache and the one without it differ only in
                // parts per input combination (512 versus 32) and in the evaluation grid sizes;
                // all other values are the same.
                TUNING_ANALYSE_MET_KC1 = new WcGrTuningVoorInputGroepenAnalyse(
                    MELD_PROGRESSIE_TIJDSTAP_SECONDEN: 180, MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN: 120, MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK: 16,
                    AANT_INPUTCOMBIS_PER_PART: 512, MIN_AANT_PARTS: 2, MIN_AANT_INPUTCOMBIS_PER_PART: 10,
                    MIN_AANT_INPUTCOMBIS_PER_THREAD: 10, BASIS_TIJDSTAP_SECONDEN_MT: 60,
                    TIJDGRID_AANT_EVAL_MT: 200000, AANT_EVAL_GRENS_VOOR_TIJDGRID_MT: 20000000);

                TUNING_ANALYSE_ZONDER_KC1 = new WcGrTuningVoorInputGroepenAnalyse(
                    MELD_PROGRESSIE_TIJDSTAP_SECONDEN: 180, MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN: 120, MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK: 16,
                    AANT_INPUTCOMBIS_PER_PART: 32, MIN_AANT_PARTS: 2, MIN_AANT_INPUTCOMBIS_PER_PART: 10,
                    MIN_AANT_INPUTCOMBIS_PER_THREAD: 10, BASIS_TIJDSTAP_SECONDEN_MT: 60,
                    TIJDGRID_AANT_EVAL_MT: 10000, AANT_EVAL_GRENS_VOOR_TIJDGRID_MT: 1000000);

                // Three fill tunings: the second cache filled with the first cache present uses
                // much larger thread and part minimums and a larger progress step than the other
                // two.
                TUNING_VULLEN_KC1 = new WcGrTuningVoorVullenKoudCache(
                    MIN_AANT_INPUTCOMBIS_PER_THREAD: 256,
                    MIN_AANT_PART_PER_THREAD: 10, MIN_AANT_INPUTCOMBIS_PER_PART: 10, MAX_AANT_INPUTCOMBIS_PER_PART: 400, PROGRESSIE_AANT_EVAL_STAP_MT: 500000);

                TUNING_VULLEN_KC2_MET_KC1 = new WcGrTuningVoorVullenKoudCache(
                    MIN_AANT_INPUTCOMBIS_PER_THREAD: 4096,
                    MIN_AANT_PART_PER_THREAD: 10, MIN_AANT_INPUTCOMBIS_PER_PART: 10, MAX_AANT_INPUTCOMBIS_PER_PART: 4000, PROGRESSIE_AANT_EVAL_STAP_MT: 5000000);
                TUNING_VULLEN_KC2_ZONDER_KC1 = new WcGrTuningVoorVullenKoudCache(
                    MIN_AANT_INPUTCOMBIS_PER_THREAD: 32,
                    MIN_AANT_PART_PER_THREAD: 10, MIN_AANT_INPUTCOMBIS_PER_PART: 10, MAX_AANT_INPUTCOMBIS_PER_PART: 400, PROGRESSIE_AANT_EVAL_STAP_MT: 500000);
            }
        }
        /// <summary>
        /// Resets this instance, usually one the application owns, to the hard-coded layer through
        /// Zet. Any exception from the copy is wrapped in a DhDbException with Invariant severity,
        /// and the original exception is kept as the inner one.
        /// </summary>
        public void ZetHardCodedDefaults()
        {
            try
            {
                Zet(GraphSettingsHardCoded);
            }
            catch (Exception e)
            {
                throw new DhDbException("WG_ST_GST_ZHRDCDDF_EXCEP", DhDbLogSeverity.Invariant, null, "Procedure ZetHardCodedDefaults faalt", e);
            }
        }
        /// <summary>
        /// Like ZetHardCodedDefaults, but restores from the config-file layer, so the configured
        /// overrides stay in effect. An exception here is wrapped the same way.
        /// </summary>
        public void ZetConfigFileDefaults()
        {
            try
            {
                Zet(GraphSettingsConfigFile);
            }
            catch (Exception e)
            {
                throw new DhDbException("WG_ST_GST_ZCNFFLDF_EXCEP", DhDbLogSeverity.Invariant, null, "Procedure ZetConfigFileDefaults faalt", e);
            }
        }
        /// <summary>
        /// Copies every value of Bron into this instance. Scalar fields are assigned. The two
        /// arrays are copied element by element into the arrays this instance already holds, so no
        /// array is shared with Bron. Each nested tuning is replaced by a new object built from
        /// Bron's tuning. Bron and all its arrays and nested tunings must be non-null, or the copy
        /// throws.
        /// </summary>
        internal void Zet(WcGrGraphSettings Bron)
        {
            // Globaal
            LOG_TUNINGSVARS_HARDCODED = Bron.LOG_TUNINGSVARS_HARDCODED;
            NEGEER_TUNING_VAN_APPLICATIELAAG = Bron.NEGEER_TUNING_VAN_APPLICATIELAAG;
            GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE = Bron.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE;
            GROEIRUIMTE_DEELGRAPHS_IN_SESSIE = Bron.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE;
            PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES = Bron.PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES;
            MIN_AANTAL_PROCESSOREN_VRIJ = Bron.MIN_AANTAL_PROCESSOREN_VRIJ;
            MIN_PERC_PROCESSOREN_VRIJ = Bron.MIN_PERC_PROCESSOREN_VRIJ;
            // Caching algemeen
            MAX_SIZE_TIJDELIJKE_KC1 = Bron.MAX_SIZE_TIJDELIJKE_KC1;
            MAX_SIZE_KC1 = Bron.MAX_SIZE_KC1;
            MAX_SIZE_KC2 = Bron.MAX_SIZE_KC2;
            GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE = Bron.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE;
            GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN = Bron.GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN;
            BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN = Bron.BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN;
            LOG_DETAILS_VAN_CACHING = Bron.LOG_DETAILS_VAN_CACHING;
            RAPPORTEER_CACHING_MODUS = Bron.RAPPORTEER_CACHING_MODUS;
            KLEINE_KC1_GRENS = Bron.KLEINE_KC1_GRENS;
            KC1_KC2_BALANS = Bron.KC1_KC2_BALANS;
            CACHING_WERK_MODUS = Bron.CACHING_WERK_MODUS;
            WARMCACHE_FLUSHGRENS = Bron.WARMCACHE_FLUSHGRENS;
            STA_SKIPOPTIE0_TOE = Bron.STA_SKIPOPTIE0_TOE;
            STA_SKIPOUDERKEUZE0_TOE = Bron.STA_SKIPOUDERKEUZE0_TOE;
            // CopyTo writes into this instance's existing array from index 0; it throws if the
            // target is shorter than Bron's array.
            Bron.GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0.CopyTo(GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0, 0);
            Bron.GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0.CopyTo(GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0, 0);
            // Test
            DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE = Bron.DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE;
            TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = Bron.TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE;
            MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = Bron.MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
            MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = Bron.MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
            AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = Bron.AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE;
            // Geneste tuning
            TUNING_ANALYSE_MET_KC1 = new WcGrTuningVoorInputGroepenAnalyse(Bron.TUNING_ANALYSE_MET_KC1);
            // A new nested object is built for each tuning, so later changes to this instance do
            // not reach Bron's tuning objects.
            TUNING_ANALYSE_MET_KC1 = new WcGrTuningVoorInputGroepenAnalyse(Bron.TUNING_ANALYSE_MET_KC1);
            TUNING_ANALYSE_ZONDER_KC1 = new WcGrTuningVoorInputGroepenAnalyse(Bron.TUNING_ANALYSE_ZONDER_KC1);
            TUNING_VULLEN_KC1 = new WcGrTuningVoorVullenKoudCache(Bron.TUNING_VULLEN_KC1);
            TUNING_VULLEN_KC2_MET_KC1 = new WcGrTuningVoorVullenKoudCache(Bron.TUNING_VULLEN_KC2_MET_KC1);
            TUNING_VULLEN_KC2_ZONDER_KC1 = new WcGrTuningVoorVullenKoudCache(Bron.TUNING_VULLEN_KC2_ZONDER_KC1);
        }
        #endregion

        #region =============================================='s bedoelde configfile-inhoud verwerken ========================
        /// <summary>
        /// Overlays this instance with the integer rows read from the configuration. Each section
        /// is read as one row. When the row is absent (null), the whole section keeps its current
        /// values. Within a row, each position maps to one field in a fixed order. A position
        /// holding int.MinValue + 1 leaves its field unchanged, so a row can override some fields
        /// and keep others. The five nested tunings then read their own named rows.
        /// </summary>
        internal void VerwerkConfigFileData()
        {
            int X;

            // --- Algemene parameters ---

            int[] Row = DhDbGlobals.GetConfigParameterIntRow("WcGrTuningAlgemeen", false, false, 7, 7);

            // N walks through the row position by position; each section's final assert checks
            // that exactly the expected number of positions was consumed.
            int N;
            if (Row != null)
            {
                N = 0;  // Algemeen
                // A boolean becomes true only for exactly 1; any other value except the keep
                // marker, such as 2 or 0, gives false.
                X = Row[N++]; if (X != int.MinValue + 1) { LOG_TUNINGSVARS_HARDCODED = (X == 1); }
                X = Row[N++]; if (X != int.MinValue + 1) { NEGEER_TUNING_VAN_APPLICATIELAAG = (X == 1); }
                X = Row[N++]; if (X != int.MinValue + 1) { GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE = X; }
                X = Row[N++]; if (X != int.MinValue + 1) { GROEIRUIMTE_DEELGRAPHS_IN_SESSIE = X; }
                X = Row[N++]; if (X != int.MinValue + 1) { PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES = (X == 1); }
                // The (byte) cast keeps the low 8 bits, so 256 stores 0 and 257 stores 1.
                X = Row[N++]; if (X != int.MinValue + 1) { MIN_AANTAL_PROCESSOREN_VRIJ = (byte)X; }
                X = Row[N++]; if (X != int.MinValue + 1) { MIN_PERC_PROCESSOREN_VRIJ = (byte)X; }
                DhDbLog.LogAssert(N == 7,"WG_ST_GST_VWCFFLD_NPARMALGMN");
            }

            // --- Caching-algemeen parameters ---

            int[] Row1 = DhDbGlobals.GetConfigParameterIntRow("WcGrTuningCaching_Globaal", false, false, 13, 13);

            if (Row1 != null)
            {
                N = 0;  // Globaal
                // Negative config values turn into large unsigned numbers through the (uint) cast,
                // e.g. -1 becomes 4,294,967,295.
                X = Row1[N++]; if (X != int.MinValue + 1) { MAX_SIZE_TIJDELIJKE_KC1 = (uint)X; }
                X = Row1[N++]; if (X != int.MinValue + 1) { MAX_SIZE_KC1 = (uint)X; }
                X = Row1[N++]; if (X != int.MinValue + 1) { MAX_SIZE_KC2 = (uint)X; }
                X = Row1[N++]; if (X != int.MinValue + 1)
                {
                    // int.MaxValue stands for the largest ulong. Any other value goes through a
                    // uint cast before widening, e.g. 1,200,000 stays 1,200,000.
                    if (X == int.MaxValue) { GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE = UInt64.MaxValue; }
                    else { GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE = (uint)X; }
                }
                X = Row1[N++]; if (X != int.MinValue + 1) { GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN = (uint)X; }
                X = Row1[N++]; if (X != int.MinValue + 1) { BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN = (X == 1); }
                X = Row1[N++]; if (X != int.MinValue + 1) { LOG_DETAILS_VAN_CACHING = (X == 1); }
                // The enum is built from the low byte of the integer, so only values 0 to 255 keep
                // their meaning.
                X = Row1[N++]; if (X != int.MinValue + 1) { RAPPORTEER_CACHING_MODUS = (eWcGrRapporteerCachingModus)(byte)X; }
                X = Row1[N++]; if (X != int.MinValue + 1)
                {
                    // int.MaxValue maps to UInt32.MaxValue; for example, 5000 is stored as 5000.
                    if (X == int.MaxValue) { KLEINE_KC1_GRENS = UInt32.MaxValue; }
                    else { KLEINE_KC1_GRENS = (uint)X; }
                }
                X = Row1[N++]; if (X != int.MinValue + 1)
                {
                    // Each branch stores X as given, so the whole int range, including both
                    // extremes, is accepted unchanged.
                    if (X == int.MaxValue) { KC1_KC2_BALANS = int.MaxValue; }
                    else if (X == int.MinValue) { KC1_KC2_BALANS = int.MinValue; }
                    else { KC1_KC2_BALANS = X; }
                }
                // The flag bits are taken from the low byte, so the config value must be the sum
                // of the wanted flag values.
                X = Row1[N++]; if (X != int.MinValue + 1) { CACHING_WERK_MODUS = (eWcGrCachingWerkModus)(byte)X; }
                X = Row1[N++]; if (X != int.MinValue + 1) { WARMCACHE_FLUSHGRENS = X; }
                X = Row1[N++]; if (X != int.MinValue + 1) { STA_SKIPOPTIE0_TOE = (X == 1); }
                DhDbLog.LogAssert(N == 13,"WG_ST_GST_VWCFFLD_NPARMCGLOBAL");
            }

            // --- Caching SkipOuderKeuze0 ---

            int[] Row2 = DhDbGlobals.GetConfigParameterIntRow("WcGrTuningCaching_SkipOuderKeuze0", false, false, 1 + 2 * (int)WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES,
                                                                                                                    1 + 2 * (int)WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES);
            if (Row2 != null)
            {
                N = 0;  // SkipOuderKeuze0
                X = Row2[N++]; if (X != int.MinValue + 1) { STA_SKIPOUDERKEUZE0_TOE = (X == 1); }
                // Row layout for this section: position 0 is the enable flag, then one absolute
                // threshold per frequency, then one relative threshold per frequency. With three
                // frequencies, positions 1 to 3 fill the absolute array and 4 to 6 the relative
                // one, 7 positions in all.
                int I; for (I = 0; I < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; I++) { X = Row2[N++]; if (X != int.MinValue + 1) { GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[I] = (uint)X; } }
                // Relative thresholds are cast to byte, so only 0 to 255 are stored as written.
                int J; for (J = 0; J < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; J++) { X = Row2[N++]; if (X != int.MinValue + 1) { GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[J] = (byte)X; } }
                // The expected count repeats the row length requested above: 1 + 2 × frequency
                // count.
                DhDbLog.LogAssert(N == 1 + 2 * (int)WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES,"WG_ST_GST_VWCFFLD_NPARMCSOK0");
            }

            // -- Test --

            int[] Row3 = DhDbGlobals.GetConfigParameterIntRow("WcGrTuningCaching_Test", false, false, 5, 5);

            if (Row3 != null)
            {
                N = 0;    // Test
                // Row order for the test section: mode, ratio, minimum count, maximum count,
                // samples per group. Five positions are checked by the assert below.
                X = Row3[N++]; if (X != int.MinValue + 1) { DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE = (eWcGrSteekproefTestNaAnalyse)(byte)X; }
                X = Row3[N++]; if (X != int.MinValue + 1) { TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = (byte)X; }
                X = Row3[N++]; if (X != int.MinValue + 1) { MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = (uint)X; }
                X = Row3[N++]; if (X != int.MinValue + 1) { MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE = (uint)X; }
                X = Row3[N++]; if (X != int.MinValue + 1) { AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE = X; }
                DhDbLog.LogAssert(N == 5,"WG_ST_GST_VWCFFLD_NPARMCTEST");
            }

            // -- Geneste tunings --

            TUNING_ANALYSE_MET_KC1.VerwerkConfigFileData("WcGrTuningCaching_AnalMetKC1");
            // Each nested tuning reads its own row name. These calls require the nested objects to
            // be non-null, which holds for the config-file layer because it was copied from the
            // hard-coded one.
            TUNING_ANALYSE_ZONDER_KC1.VerwerkConfigFileData("WcGrTuningCaching_AnalZonderKC1");
            TUNING_VULLEN_KC1.VerwerkConfigFileData("WcGrTuningCaching_KC1");
            TUNING_VULLEN_KC2_MET_KC1.VerwerkConfigFileData("WcGrTuningCaching_KC2MetKC1");
            TUNING_VULLEN_KC2_ZONDER_KC1.VerwerkConfigFileData("WcGrTuningCaching_KC2ZonderKC1");

        }
        #endregion

        #region ===================================================== Afdruk-start =====================================================
        /// <summary>
        /// Traces every value of this instance, one line per field, all under one trace code. Each
        /// line starts with the tuning type's name and a section label such as "caching.globaal: ",
        /// and counts use the "N0" format with group separators from the current culture. The
        /// nested tunings print last, each with its own section label.
        /// </summary>
        internal void Print(eWcGrTuningType TuningType)
        {
            string L = TuningType.ToString();
            string pp;

            string s1 = L + " tuning WC-Graph algemeen: ";
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "LOG_TUNINGSVARS_HARDCODED=" + LOG_TUNINGSVARS_HARDCODED.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "NEGEER_TUNING_VAN_APPLICATIELAAG=" + NEGEER_TUNING_VAN_APPLICATIELAAG.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE=" + GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GROEIRUIMTE_DEELGRAPHS_IN_SESSIE=" + GROEIRUIMTE_DEELGRAPHS_IN_SESSIE.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES=" + PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MIN_AANTAL_PROCESSOREN_VRIJ=" + MIN_AANTAL_PROCESSOREN_VRIJ.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MIN_PERC_PROCESSOREN_VRIJ=" + MIN_PERC_PROCESSOREN_VRIJ.ToString());

            // pp holds the shared caching label; the globaal, SkipOuderKeuze0 and test lines and
            // the nested tuning prints all build their prefixes from it.
            pp = L + " tuning WC-Graph caching.";
            s1 = pp + "globaal: "; DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MAX_SIZE_TIJDELIJKE_KC1=" + MAX_SIZE_TIJDELIJKE_KC1.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MAX_SIZE_KC1=" + MAX_SIZE_KC1.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MAX_SIZE_KC2=" + MAX_SIZE_KC2.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE=" + GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN=" + GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN=" + BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "LOG_DETAILS_VAN_CACHING=" + LOG_DETAILS_VAN_CACHING.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "RAPPORTEER_CACHING_MODUS=" + RAPPORTEER_CACHING_MODUS.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "KLEINE_KC1_GRENS=" + KLEINE_KC1_GRENS.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "KC1_KC2_BALANS=" + KC1_KC2_BALANS.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "CACHING_WERK_MODUS=" + CACHING_WERK_MODUS.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "WARMCACHE_FLUSHGRENS=" + WARMCACHE_FLUSHGRENS.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "STA_SKIPOPTIE0_TOE=" + STA_SKIPOPTIE0_TOE.ToString());
            s1 = pp + "SkipOuderKeuze0: "; DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "STA_SKIPOUDERKEUZE0_TOE=" + STA_SKIPOUDERKEUZE0_TOE.ToString());
            // Each array entry is labelled with the frequency enum name of its index, e.g. the
            // entry at index 1 appears as [name of enum value 1].
            for (byte B = 0; B < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; B++) { DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[" + ((WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren)B).ToString() + "]=" + GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString()); }
            for (byte B = 0; B < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; B++) { DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[" + ((WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren)B).ToString() + "]=" + GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString()); }

            s1 = pp + "test: "; DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE=" + DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE=" + TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString());
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE=" + MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE=" + MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0"));
            DhDbLog.LogTrace("WG_ST_GST_PRINT_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE=" + AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString("N0"));

            // Each nested tuning writes its own fields under a prefix that names the caching step
            // it tunes.
            TUNING_ANALYSE_MET_KC1.Print(pp + "inputgroepen-analyse met KC1: ");
            TUNING_ANALYSE_ZONDER_KC1.Print(pp + "inputgroepen-analyse zonder KC1: ");
            TUNING_VULLEN_KC1.Print(pp + "vullen KC1: ");
            TUNING_VULLEN_KC2_MET_KC1.Print(pp + "vullen KC2 met KC1: ");
            TUNING_VULLEN_KC2_ZONDER_KC1.Print(pp + "vullen KC2 zonder KC1: ");
        }
        #endregion

        #region ===================================================== VerschilAfspraak-bericht =========================================
        /// <summary>
        /// Traces only the fields whose value here differs from Ander, each with Ander's value in
        /// parentheses. For example, MAX_SIZE_KC1 50000 against 20000 gives "...globaal:
        /// MAX_SIZE_KC1=50,000 (HardCoded: 20,000)" when TuningTypeAnder is HardCoded. Nothing is
        /// logged for equal values. Ander and its arrays and nested tunings must be non-null and
        /// its arrays at least as long as this instance's.
        /// </summary>
        internal void PrintVerschil(WcGrGraphSettings Ander, eWcGrTuningType TuningTypeIk, eWcGrTuningType TuningTypeAnder)
        {
            string L1 = TuningTypeIk.ToString();
            string L2 = TuningTypeAnder.ToString() + ": ";

            // Bedoeld voor toetsing varianten - verschil mag er ook zijn, dus niet logassert
            string pp;
            string tt;
            string s1 = L1 + " tuning WC-Graph algemeen: ";
            if (LOG_TUNINGSVARS_HARDCODED != Ander.LOG_TUNINGSVARS_HARDCODED) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "LOG_TUNINGSVARS_HARDCODED=" + LOG_TUNINGSVARS_HARDCODED.ToString() + " (" + L2 + Ander.LOG_TUNINGSVARS_HARDCODED.ToString() + ")"); }
            if (NEGEER_TUNING_VAN_APPLICATIELAAG != Ander.NEGEER_TUNING_VAN_APPLICATIELAAG) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "NEGEER_TUNING_VAN_APPLICATIELAAG=" + NEGEER_TUNING_VAN_APPLICATIELAAG.ToString() + " (" + L2 + Ander.NEGEER_TUNING_VAN_APPLICATIELAAG.ToString() + ")"); }
            if (GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE != Ander.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE=" + GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE.ToString("N0") + " (" + L2 + Ander.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE.ToString("N0") + ")"); }
            if (GROEIRUIMTE_DEELGRAPHS_IN_SESSIE != Ander.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "GROEIRUIMTE_DEELGRAPHS_IN_SESSIE=" + GROEIRUIMTE_DEELGRAPHS_IN_SESSIE.ToString("N0") + " (" + L2 + Ander.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE.ToString("N0") + ")"); }
            if (PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES != Ander.PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES=" + PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES.ToString() + " (" + L2 + Ander.PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES.ToString() + ")"); }
            if (MIN_AANTAL_PROCESSOREN_VRIJ != Ander.MIN_AANTAL_PROCESSOREN_VRIJ) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MIN_AANTAL_PROCESSOREN_VRIJ=" + MIN_AANTAL_PROCESSOREN_VRIJ.ToString() + " (" + L2 + Ander.MIN_AANTAL_PROCESSOREN_VRIJ.ToString() + ")"); }
            if (MIN_PERC_PROCESSOREN_VRIJ != Ander.MIN_PERC_PROCESSOREN_VRIJ) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, s1 + "MIN_PERC_PROCESSOREN_VRIJ=" + MIN_PERC_PROCESSOREN_VRIJ.ToString() + " (" + L2 + Ander.MIN_PERC_PROCESSOREN_VRIJ.ToString() + ")"); }

            // tt is the shared caching prefix. pp switches to the globaal, SkipOuderKeuze0 and
            // test sections in turn, and the nested comparisons reuse tt.
            tt = L1 + " tuning WC-Graph caching.";
            pp = tt + "globaal: ";
            if (MAX_SIZE_TIJDELIJKE_KC1 != Ander.MAX_SIZE_TIJDELIJKE_KC1) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "MAX_SIZE_TIJDELIJKE_KC1=" + MAX_SIZE_TIJDELIJKE_KC1.ToString("N0") + " (" + L2 + Ander.MAX_SIZE_TIJDELIJKE_KC1.ToString("N0") + ")"); }
            if (MAX_SIZE_KC1 != Ander.MAX_SIZE_KC1) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "MAX_SIZE_KC1=" + MAX_SIZE_KC1.ToString("N0") + " (" + L2 + Ander.MAX_SIZE_KC1.ToString("N0") + ")"); }
            if (MAX_SIZE_KC2 != Ander.MAX_SIZE_KC2) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "MAX_SIZE_KC2=" + MAX_SIZE_KC2.ToString("N0") + " (" + L2 + Ander.MAX_SIZE_KC2.ToString("N0") + ")"); }
            if (GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE != Ander.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE=" + GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE.ToString("N0") + " (" + L2 + Ander.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE.ToString("N0") + ")"); }
            if (GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN != Ander.GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN=" + GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN.ToString("N0") + " (" + L2 + Ander.GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN.ToString("N0") + ")"); }
            if (BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN != Ander.BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN=" + BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN.ToString() + " (" + L2 + Ander.BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN.ToString() + ")"); }
            if (LOG_DETAILS_VAN_CACHING != Ander.LOG_DETAILS_VAN_CACHING) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "LOG_DETAILS_VAN_CACHING=" + LOG_DETAILS_VAN_CACHING.ToString() + " (" + L2 + Ander.LOG_DETAILS_VAN_CACHING.ToString() + ")"); }
            if (RAPPORTEER_CACHING_MODUS != Ander.RAPPORTEER_CACHING_MODUS) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "RAPPORTEER_CACHING_MODUS=" + RAPPORTEER_CACHING_MODUS.ToString() + " (" + L2 + Ander.RAPPORTEER_CACHING_MODUS.ToString() + ")"); }
            if (KLEINE_KC1_GRENS != Ander.KLEINE_KC1_GRENS) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "KLEINE_KC1_GRENS=" + KLEINE_KC1_GRENS.ToString("N0") + " (" + L2 + Ander.KLEINE_KC1_GRENS.ToString("N0") + ")"); }
            if (KC1_KC2_BALANS != Ander.KC1_KC2_BALANS) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "KC1_KC2_BALANS=" + KC1_KC2_BALANS.ToString("N0") + " (" + L2 + Ander.KC1_KC2_BALANS.ToString("N0") + ")"); }
            if (CACHING_WERK_MODUS != Ander.CACHING_WERK_MODUS) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "CACHING_WERK_MODUS=" + CACHING_WERK_MODUS.ToString() + " (" + L2 + Ander.CACHING_WERK_MODUS.ToString() + ")"); }
            if (WARMCACHE_FLUSHGRENS != Ander.WARMCACHE_FLUSHGRENS) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "WARMCACHE_FLUSHGRENS=" + WARMCACHE_FLUSHGRENS.ToString("N0") + " (" + L2 + Ander.WARMCACHE_FLUSHGRENS.ToString("N0") + ")"); }
            if (STA_SKIPOPTIE0_TOE != Ander.STA_SKIPOPTIE0_TOE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "STA_SKIPOPTIE0_TOE=" + STA_SKIPOPTIE0_TOE.ToString() + " (" + L2 + Ander.STA_SKIPOPTIE0_TOE.ToString() + ")"); }
            pp = tt + "SkipOuderKeuze0: ";
            if (STA_SKIPOUDERKEUZE0_TOE != Ander.STA_SKIPOUDERKEUZE0_TOE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "STA_SKIPOUDERKEUZE0_TOE=" + STA_SKIPOUDERKEUZE0_TOE.ToString() + " (" + L2 + Ander.STA_SKIPOUDERKEUZE0_TOE.ToString() + ")"); }
            // Array entries are compared index by index, so only the frequencies whose threshold
            // differs are logged.
            for (byte B = 0; B < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; B++) { if (GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[B] != Ander.GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[B]) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[" + ((WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren)B).ToString() + "]=" + GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString() + " (" + L2 + Ander.GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString() + ")"); } }
            for (byte B = 0; B < WcGrGraph.AANT_GRAPH_MUTATIE_FREQUENTIES; B++) { if (GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[B] != Ander.GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[B]) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[" + ((WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren)B).ToString() + "]=" + GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString() + " (" + L2 + Ander.GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[B].ToString() + ")"); } }
            pp = tt + "test: ";
            if (DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE != Ander.DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE=" + DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE.ToString() + " (" + L2 + Ander.DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE.ToString() + ")"); }
            if (TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE != Ander.TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE=" + TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString() + " (" + L2 + Ander.TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString() + ")"); }
            if (MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE != Ander.MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE=" + MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + " (" + L2 + Ander.MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + ")"); }
            if (MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE != Ander.MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE=" + MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + " (" + L2 + Ander.MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + ")"); }
            if (AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE != Ander.AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE) { DhDbLog.LogTrace("WG_ST_GST_PRTVS_TUNINGVAR", DhDbLogSeverity.Significant, null, pp + "AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE=" + AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + " (" + L2 + Ander.AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE.ToString("N0") + ")"); }

            // Each nested tuning compares itself with Ander's matching tuning and receives L2, so
            // its lines carry the same label for the other layer.
            TUNING_ANALYSE_MET_KC1.PrintVerschil(Ander.TUNING_ANALYSE_MET_KC1, tt + "inputgroepen-analyse met KC1: ", L2);
            TUNING_ANALYSE_ZONDER_KC1.PrintVerschil(Ander.TUNING_ANALYSE_ZONDER_KC1, tt + "inputgroepen-analyse zonder KC1: ", L2);
            TUNING_VULLEN_KC1.PrintVerschil(Ander.TUNING_VULLEN_KC1, tt + "vullen KC1: ", L2);
            TUNING_VULLEN_KC2_MET_KC1.PrintVerschil(Ander.TUNING_VULLEN_KC2_MET_KC1, tt + "vullen KC2 met KC1: ", L2);
            TUNING_VULLEN_KC2_ZONDER_KC1.PrintVerschil(Ander.TUNING_VULLEN_KC2_ZONDER_KC1, tt + "vullen KC2 zonder KC1: ", L2);
        }
        #endregion
    }
}
