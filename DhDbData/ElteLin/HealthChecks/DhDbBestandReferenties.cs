/*
 * Checks that the files under the data folder agree with the file references held in recipe files,
 * in text files beside family files and in database property values, and logs each mismatch.
 * CheckBestandReferenties walks the data tree into a list of lowercased paths relative to the base
 * path and keys every file in one dictionary. It then adds a target entry and a linked referrer
 * record for each reference found by the recipe parser or callback and by the BestandsNaam markers
 * in property text. Files named by properties are marked connected, and that mark is spread along
 * file-to-file references until nothing changes; the entries are then sorted into wildcard, dead,
 * orphan and semi-orphan reports, with optional batch, copy and tab-separated log output. In
 * analysis mode the recipe bytes are only profiled and no references are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Web;

using LorsaLin;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
    {
    /// <summary>
    /// Its only field is HC, so each CheckBestandReferenties call builds its own dictionaries and
    /// lists. The static switches near the end of the class are shared by all instances, and the
    /// config bytes read at the start of a run can change them.
    /// </summary>
    internal class DhDbBestandReferenties
        {
        private DhDbOpdrachtHealthCheck HC;

        /// <summary>
        /// Keeps the passed object. The instance methods reach the in-memory item, property,
        /// object-type and class sets through its MemDbpManager, while the static helpers work only
        /// on their arguments.
        /// </summary>
        internal DhDbBestandReferenties(DhDbOpdrachtHealthCheck HC)
            {
            this.HC = HC;
            }

        #region Methoden HealthCheck

        /// <summary>
        /// Runs the whole check in one call. AantError is only increased, never reset, so the
        /// caller's earlier count carries into the final failure test. Failures of the disk walk,
        /// the recipe callback, wildcard expansion and analysis parsing end the run with a
        /// DhDbException, while content problems are logged, counted and the run goes on. HcNaam
        /// appears only in the start and failure log lines, and db supplies the configured folder
        /// paths.
        /// </summary>
        internal void CheckBestandReferenties(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase db)
            {
            #region Initialisatie

            // Initialiseren parameter-copie.
            bool CheckBestandReferenties_MetMakenBatFile_Local = DhDbGlobals.CHECK_BESTAND_REFERENTIES_MET_MAKEN_BAT_FILE;
            // These two locals hold the global switches for the whole run. Batch writing, copying
            // aside and the selection of files for deletion all read the locals, so the rest of
            // the method sees one consistent choice.
            bool CheckBestandReferenties_MetKopierenWezenFiles_Local = DhDbGlobals.CHECK_BESTAND_REFERENTIES_MET_KOPIEREN_WEZENFILES;

            // Initialiseren config-file settings
            byte[] SpecialConfigTuningSettings_RowNr_Value_Pairs_Val = DhDbGlobals.GetConfigParameterSet("CheckBestandReferentiesOpties", false, false, 10);
            // Holds either the raw config values as text or the word defaults; it is read only for
            // the start trace below.
            string ConfigSpecialSettingReadString_Local;
            // The ten config bytes map in fixed order onto the static switches below. These are
            // static fields, so a change made here stays for later runs in the same process.
            if (SpecialConfigTuningSettings_RowNr_Value_Pairs_Val != null)
                {
                // Each line passes one static switch by reference together with one config byte,
                // so that switch may be changed from that byte. Bytes 0 to 9 are used in this
                // fixed order, ten in all like AANTAL_CONFIGFILE_SETTINGS, so a new switch needs a
                // new line here with the next byte.
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_LOG_INFO_SPECIALDIRS, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[0]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_WEZENFILES_WEGGOOIEN_MET_PUSHD_POPD, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[1]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_MAAK_TEKSTFILE_MET_RECEPT_PARSE_RESULTATEN, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[2]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[3]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_NIET_IN_WEESFILESNEGEREN_DIRS, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[4]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_IN_WEESFILESNEGEREN_DIRS, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[5]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_GEBRUIK_FILES_VAN_BOUWKUNDIGEN_OP_NETWERK, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[6]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_GEBRUIK_CALLBACK_RECEPTEN_PARSER, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[7]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[8]);
                DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN_MET_DETECTEREN_PLUGINS, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val[9]);
                // The raw config bytes are turned into text here, so the start trace records
                // exactly which values this run read.
                ConfigSpecialSettingReadString_Local = DhDbTools.Bytes2String(null, SpecialConfigTuningSettings_RowNr_Value_Pairs_Val);
                }
            else
                {
                // Without config settings the static defaults stay as they are. The log line then
                // shows "defaults".
                ConfigSpecialSettingReadString_Local = "defaults";
                }

            // The parameter string is a leading space, the two switches, "|" and then the config
            // bytes or "defaults".
            string ConfigCheckBestandReferentiesOpties_String_Local = " " + DhDbTools.Bools2String(new bool[2] { CheckBestandReferenties_MetMakenBatFile_Local, CheckBestandReferenties_MetKopierenWezenFiles_Local }) + "|" + ConfigSpecialSettingReadString_Local;

            // Logged before any disk work, so even a run that throws early leaves a record of its
            // name and its settings.
            DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_START", DhDbLogSeverity.Debug, "Start test " + HcNaam + " met parameters: " + ConfigCheckBestandReferentiesOpties_String_Local);

            // Parse-callback
            DhDbDataManager.DhDbGeefGebruikteBestandenInRecept GaGeefGebruikteBestandenInReceptCB_Local = DhDbDataManager.mGeefGebruikteBestandenInRecept;
            // The external recipe parser is needed only in reference mode with the callback option
            // on. Analysis mode uses the built-in parser.
            if (CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN == false && CHBESTREF_GEBRUIK_CALLBACK_RECEPTEN_PARSER == true && GaGeefGebruikteBestandenInReceptCB_Local == null)
                {
                // Thrown before any log file, copy folder or batch file is touched, so a missing
                // callback leaves no partial output behind.
                throw new DhDbException("CHBESTREF_CHKBSTREF_NOCALLBACK", DhDbLogSeverity.Warning, "Callback voor parsen recepten is niet gezet", null);
                }

            // Fileinforamtie-lijsten
            string LogDirPad_Local = DhDbFiler.GeefLogDirPad();
            // Stays null while copying is off. It is only read inside the copy branch of the
            // classification loop, which runs only when copying is on, so PathCombine never gets
            // null from here.
            string WezenFilesNegeren_BasisDirPad_Local = null;

            // The aside-copy folder name is stamped to the minute. Two runs in the same minute
            // refuse to start, so earlier copies are never mixed or overwritten.
            if (CheckBestandReferenties_MetKopierenWezenFiles_Local == true)
                {
                string WezenFilesMapName_Local = "wezenfiles_" + DhDbTools.GeefTimeStampYMDHM();
                // The copy folder sits inside the log folder. Each orphan is later copied under it
                // with its relative path, so the layout of the data tree is repeated below this
                // folder.
                WezenFilesNegeren_BasisDirPad_Local = DhDbFiler.PathCombine(LogDirPad_Local, WezenFilesMapName_Local);
                if (DhDbFiler.DirBestaat(WezenFilesNegeren_BasisDirPad_Local) == true)
                    {
                    throw new DhDbException("CHBESTREF_CHKBSTREF_WEZENDIR", DhDbLogSeverity.Warning, "Test mag niet als wezen-directory al bestaat: " + WezenFilesNegeren_BasisDirPad_Local, null);
                    }
                }
            // Per-category error totals for the final log line. They are only filled in reference
            // mode and are added to AantError in one sum near the end; in analysis mode they stay
            // 0.
            int AbsoluutErrCntr = 0;
            int LegeNaamErrCntr = 0;
            int DodeRefErrCntr = 0;
            int WeesErrCntr = 0;
            int SemiWeesErrCntr = 0;
            int WildCardErrCntr = 0;
            int FileRefNaamErrCntr = 0;
            int RevitRfaMeerdereDbRefsErrCntr = 0;
            int OvertolligEigFileRewfErrCntr = 0;

            // This is the length of the opening marker BestandsNaam=" (14 characters). The name
            // starts that many characters after the marker's position.
            int BedrijfsGegTekenReeksLengte_Field = "BestandsNaam=\"".Length;
            // Length of the closing quote, 1, so the next marker search starts just past it.
            int BedrijfsGegTekenReeksLengte_Value = "\"".Length;

            // A fixed name in the log folder. The writer opens it with append false, so each run
            // that writes it replaces the file from the run before.
            String BestekRefsBatFilePad_Local = DhDbFiler.PathCombine(LogDirPad_Local, "WezenfilesWeggooien.batxxx");

            // Controle
            string[] GerefereerdeFilesLogFileNameRow = null;
            // The five names must keep this order: PrintNaarFileRefFiles writes index 0 for every
            // line, 1 for CAD lines, 2 for specification lines, 3 for recipe lines and 4 for the
            // rest, the same order as DhDbReferentieFileEnum.
            if (CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES)
                {
                GerefereerdeFilesLogFileNameRow = new string[5] { "GerefereerdeFiles.txt", "CAD_referenties.xls", "BESTEK_referenties.xls", "RECEPT-bestanden_referenties.xls", "OVERIG_referenties.xls"};
                }

            // The central map of every known path, keyed by the lowercased path relative to the
            // base path. Disk files enter first with FileBestaat true; reference targets not on
            // disk enter later with FileBestaat false. Dictionary.Add throws on a key already
            // present, so every later pass looks the key up with TryGetValue before adding.
            Dictionary<string, DhDbFileData> AlleFileInfoHash = new Dictionary<string, DhDbFileData>();
            // Filled with the .dhr files in disk-walk order. Both parse branches read them in this
            // order, which sets ReceptNr in the parse-results file.
            List<DhDbFileData> GerefereerdeReceptDatOrBinWzFilesList = new List<DhDbFileData>();
            // Text files found in the RevitFile folder. After the property pass each one gets a
            // single reference to the .rfa file of the same base name.
            List<DhDbFileData> GerefereerdeRevitTxtFilesList = new List<DhDbFileData>();
            // References reported as absolute paths; each entry counts as one error in
            // AbsoluutErrCntr, whatever its target.
            List<DhDbFileReferentieData> RefErrorList = new List<DhDbFileReferentieData>();
            // References whose target exists on disk. These are the edges that the connectivity
            // pass walks.
            List<DhDbFileReferentieData> RefErrorEnDodeRefVoorFoutmeldingenList = new List<DhDbFileReferentieData>();
            // One entry per property that named the same file more than once; each entry is one
            // error in OvertolligEigFileRewfErrCntr.
            List<DhDbOvertolligeEigFileRef> OvertolligeEigFileRefList = new List<DhDbOvertolligeEigFileRef>();

            // Stays null unless some reference had an empty name. That entry is taken out of the
            // map before classification and reported on its own with status LegeNaam.
            DhDbFileData LegeFileData_Local = null;

            #endregion Initialisatie

            #region Analyseer recepten en afgeleiden

            // Reepten
            string WebReceptenDirPad_Local = null;
            // With this switch set, every path lookup below gets a fixed network folder as its
            // extra argument; otherwise null is passed.
            if (CHBESTREF_GEBRUIK_FILES_VAN_BOUWKUNDIGEN_OP_NETWERK == true)
                {
                WebReceptenDirPad_Local = @"N:\Voorbeeld\Data-goed\De-enige-echte";
                }

            // All folder lookups get the same override argument. The base path is the prefix that
            // is cut off every stored path, so its length, BasisPadLen_Local, is used in many
            // Substring calls below.
            string BasisPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Basis, true, WebReceptenDirPad_Local);
            string DataPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Data, true, WebReceptenDirPad_Local);
            string DataBasisPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Database, true, WebReceptenDirPad_Local);
            string ModellenPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Modellen, true, WebReceptenDirPad_Local);
            string ReceptenPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Recepten, true, WebReceptenDirPad_Local);
            string BestekPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Bestekken, true, WebReceptenDirPad_Local);
            string WizardsPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Wizards, true, WebReceptenDirPad_Local);
            string ProductPaginasPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.ProductPagina, true, WebReceptenDirPad_Local);
            // Brochures, the old family folder, the search tree and product icons are fixed
            // subfolders of the data path rather than configured paths.
            string BrochuresPad_Local = DhDbFiler.PathCombine(DataPad_Local, @"Brochures\");
            string OudPadRevitTemplates_Local = DhDbFiler.PathCombine(DataPad_Local, @"RFA\");
            string AfbeeldingstijlenPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Afbeeldstijlen, true, WebReceptenDirPad_Local);
            string CadPad_Local = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.CAD, true, WebReceptenDirPad_Local);
            string ZoekBoomPad_Local = DhDbFiler.PathCombine(DataPad_Local, @"Zoekboom\");
            string ProductIconPad_Local = DhDbFiler.PathCombine(DataPad_Local, @"ProductIcon\");

            // The data path is traced in every run, even when the special-folder trace below is
            // off, because it is the root of both disk walks.
            DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_DATADIR", DhDbLogSeverity.Debug, "Data-bron-directory=" + DataPad_Local);

            // Every relative path in this method is made by cutting BasisPadLen_Local characters
            // off a full path. If the data path did not start with the base path,
            // DataPadRelative_Local and every key built from it would be cut at the wrong place.
            DhDbLog.LogAssert(DataPad_Local.StartsWith(BasisPad_Local), "CHBESTREF_CHKBSTREF_PADENERR1");
            // The full list of folders is only traced when CHBESTREF_LOG_INFO_SPECIALDIRS is set,
            // in code or by config byte 0.
            if (CHBESTREF_LOG_INFO_SPECIALDIRS == true)
                {
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDBASIS", DhDbLogSeverity.Debug, "basispad=" + BasisPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDDATPAD", DhDbLogSeverity.Debug, "datapad=" + DataPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDDATBAS", DhDbLogSeverity.Debug, "databasepad=" + DataBasisPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDMODEL", DhDbLogSeverity.Debug, "modellenpad=" + ModellenPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDRECEPT", DhDbLogSeverity.Debug, "receptenpad=" + ReceptenPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDBESTEK", DhDbLogSeverity.Debug, "bestekpad=" + BestekPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDWIZARD", DhDbLogSeverity.Debug, "wizardspad=" + WizardsPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDPRDUCT", DhDbLogSeverity.Debug, "productpaginapad=" + ProductPaginasPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDBRCHUR", DhDbLogSeverity.Debug, "brochurespad=" + BrochuresPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDREVITF", DhDbLogSeverity.Debug, "revitfamilypad=" + OudPadRevitTemplates_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDAFBLDS", DhDbLogSeverity.Debug, "afbeeldstijlenpad=" + AfbeeldingstijlenPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDCAD", DhDbLogSeverity.Debug, "cadpad=" + CadPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDZKBM", DhDbLogSeverity.Debug, "zoekboompad=" + ZoekBoomPad_Local);
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_LSDPRDICN", DhDbLogSeverity.Debug, "producticonpad=" + ProductIconPad_Local);
                }

            // Every path is lowercased here because file and directory names from disk are
            // lowercased too, and the Dictionary and Hashtable lookups further on compare keys
            // case-sensitively. A path that keeps its original case would never match a disk
            // entry.
            BasisPad_Local = BasisPad_Local.ToLower();
            DataPad_Local = DataPad_Local.ToLower();
            DataBasisPad_Local = DataBasisPad_Local.ToLower();
            ModellenPad_Local = ModellenPad_Local.ToLower();
            ReceptenPad_Local = ReceptenPad_Local.ToLower();
            BestekPad_Local = BestekPad_Local.ToLower();
            WizardsPad_Local = WizardsPad_Local.ToLower();
            ProductPaginasPad_Local = ProductPaginasPad_Local.ToLower();
            BrochuresPad_Local = BrochuresPad_Local.ToLower();
            OudPadRevitTemplates_Local = OudPadRevitTemplates_Local.ToLower();
            AfbeeldingstijlenPad_Local = AfbeeldingstijlenPad_Local.ToLower();
            CadPad_Local = CadPad_Local.ToLower();
            ZoekBoomPad_Local = ZoekBoomPad_Local.ToLower();
            ProductIconPad_Local = ProductIconPad_Local.ToLower();

            // Length of the lowercased base path. Cutting this many characters off a full path
            // under the base gives the relative key form used everywhere below.
            int BasisPadLen_Local = BasisPad_Local.Length;
            // This holds the data folder relative to the base path, with no leading base. It
            // relies on DataPad starting with BasisPad, which is asserted above. For example, a
            // base of "c:\lib\" and a data path of "c:\lib\data\" give "data\".
            string DataPadRelative_Local = DataPad_Local.Substring(BasisPadLen_Local);

            // Maps the relative key of each special folder that exists to its
            // DhDbSpecialDirStatus. Calls without a status give FilesNegeren, so the walk counts
            // the visit but skips the folder and all below it. WeesFilesNegeren, RevitFile and
            // CadFile folders are walked, and their flag passes to every file under them.
            Hashtable SpecialDirectoriesHash_Local = new Hashtable();
            // The database folder itself is walked with orphans ignored, while its ifcpset
            // subfolder is skipped entirely. Both entries can exist together because a flag on a
            // child applies only to the child's subtree.
            DefinieerSpecialDirectory(DataBasisPad_Local, null, DhDbDiskFileStatus.WeesFilesNegeren, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(DataBasisPad_Local, @"ifcpset\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(ModellenPad_Local, null, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(WizardsPad_Local, null, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(ProductPaginasPad_Local, null, DhDbDiskFileStatus.WeesFilesNegeren, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(BrochuresPad_Local, null, DhDbDiskFileStatus.WeesFilesNegeren, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(ZoekBoomPad_Local, null, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(ProductIconPad_Local, null, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            // Files under this folder get the RevitFile flag, which triggers the extension and
            // depth checks and the typing of .txt and .rfa files in the disk loop.
            DefinieerSpecialDirectory(OudPadRevitTemplates_Local, null, DhDbDiskFileStatus.RevitFile, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            // Files under this folder get the CadFile flag; in the disk loop each of them without
            // the .dhg extension is one error.
            DefinieerSpecialDirectory(CadPad_Local, null, DhDbDiskFileStatus.CadFile, SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            // From the recipe, specification and image-style trees only the named subfolders are
            // skipped; the rest of each tree is walked like any other folder.
            DefinieerSpecialDirectory(ReceptenPad_Local, @"webrecepten\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(BestekPad_Local, @"stabu\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(BestekPad_Local, @"bestekposten\fabrikanten\vervangen teksten\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(BestekPad_Local, @"specificatie templates\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(AfbeeldingstijlenPad_Local, @"vooronline\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(AfbeeldingstijlenPad_Local, @"voorddd\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);
            DefinieerSpecialDirectory(AfbeeldingstijlenPad_Local, @"archief\", SpecialDirectoriesHash_Local, DataPad_Local, BasisPadLen_Local);

            // The character check of every file and folder name runs only in reference mode;
            // analysis mode skips it.
            if (CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN == false)
                {
                // This holds one entry per character code from ' ' (32) to 127. The string
                // "AZaz09" is read as three inclusive ranges, A-Z, a-z and 0-9. The punctuation
                // and space that are also allowed follow below.
                bool[] ToegestaneBestandenChars_Local = new bool[128 - ' '];
                string ToegestaneAlpha_Local = "AZaz09";
                // Steps by two through the string and takes each pair as one inclusive range. For
                // 'A' and 'Z' that sets table indexes 33 to 58, which are codes 65 to 90 minus 32.
                for (int AAZZCntr = 0; AAZZCntr < ToegestaneAlpha_Local.Length; AAZZCntr += 2)
                    {
                    int AAZZCntrM32_Bottom = ToegestaneAlpha_Local[AAZZCntr] - ' ';
                    int AAZZCntrM32_Top = ToegestaneAlpha_Local[AAZZCntr + 1] - ' ';
                    for (int AAZZCntrM32 = AAZZCntrM32_Bottom; AAZZCntrM32 <= AAZZCntrM32_Top; AAZZCntrM32++)
                        {
                        ToegestaneBestandenChars_Local[AAZZCntrM32] = true;
                        }
                    }
                // Each of these eight characters is allowed on its own. For example '(' is code 40
                // and sets index 8. A single '.' is allowed here, while two dots in a row are
                // refused by CheckBestandNaam.
                string OvrgToegestaneBestandenChars_Local = "_-.()[] ";
                for (int OvrgTbC_Cntr = 0; OvrgTbC_Cntr < OvrgToegestaneBestandenChars_Local.Length; OvrgTbC_Cntr++)
                    {
                    int OvrgTbC_CntrM32 = OvrgToegestaneBestandenChars_Local[OvrgTbC_Cntr] - ' ';
                    ToegestaneBestandenChars_Local[OvrgTbC_CntrM32] = true;
                    }

                // The name check covers the whole tree, including files directly in the data root
                // and special folders that the file walk below skips.
                try
                    {
                    DirectoryInfo CurDirInf_Local = new DirectoryInfo(DataPad_Local);
                    if (CurDirInf_Local.Exists == false)
                        {
                        throw new DhDbException("CHBESTREF_CHKBSTREF_DATPADNXST1", DhDbLogSeverity.Error, "Datapad bestaat niet: [" + DataPad_Local + "]", null);
                        }

                    // The offset ' ' makes table index 0 stand for code 32, the same offset the
                    // table was built with above.
                    CheckBestandNamenOpDisk(CurDirInf_Local, DataPadRelative_Local, ' ', ToegestaneBestandenChars_Local, ref AantError);
                    }
                catch (Exception e)
                    {
                    // This catch also wraps the DhDbException thrown just above for a missing data
                    // path, so the caller gets this code with the missing-path one as its inner
                    // exception.
                    throw new DhDbException("CHBESTREF_CHKBSTREF_ALGFILERR1", DhDbLogSeverity.Warning, "Inventariseren filenamen en dirnamen faalt: [" + DataPad_Local + "]", e);
                    }
                }

            // This is only an initial capacity. The list grows as needed.
            List<DhDbDiskFileInfo> DiskFileInfoList_Local = new List<DhDbDiskFileInfo>(1000);

            try
                {
                DirectoryInfo CurDirInf_Local = new DirectoryInfo(DataPad_Local);
                if (CurDirInf_Local.Exists == false)
                    {
                    throw new DhDbException("CHBESTREF_CHKBSTREF_DATPADNXST2", DhDbLogSeverity.Error, "Datapad bestaat niet: [" + DataPad_Local + "]", null);
                    }

                // Starts with status Onbepaald, and each special folder met on the way down adds
                // its flags for its own subtree. The same hashtable receives the visit counts that
                // the loop below checks.
                InventariseerBestandenOpDisk(CurDirInf_Local, DataPadRelative_Local, 0, true, DhDbDiskFileStatus.Onbepaald, DiskFileInfoList_Local, SpecialDirectoriesHash_Local);
                }
            catch (Exception e)
                {
                // As with the name check, the missing-path exception just above is caught here and
                // wrapped in this one.
                throw new DhDbException("CHBESTREF_CHKBSTREF_ALGFILERR2", DhDbLogSeverity.Warning, "Inventariseren files faalt: [" + DataPad_Local + "]", e);
                }

            // Counts only the files that were listed, which leaves out files in the data root and
            // in skipped folders.
            DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_NFILES", DhDbLogSeverity.Debug, "Gevonden op disk #files=" + DiskFileInfoList_Local.Count.ToString());
            foreach (DictionaryEntry SpecialDirDictEntry_Local in SpecialDirectoriesHash_Local)
                {
                string SpecialDirPad_Key_Local = (string)SpecialDirDictEntry_Local.Key;
                DhDbSpecialDirStatus SpecialDirItem_Value_Local = (DhDbSpecialDirStatus)SpecialDirDictEntry_Local.Value;
                int AantalKeerBezocht_Local = SpecialDirItem_Value_Local.AantalKeerBezocht;
                // Each existing special directory must be met exactly once during the walk. Zero
                // visits usually means it sits under an ignored folder. Both zero and several
                // visits count as an error.
                if (AantalKeerBezocht_Local != 1)
                    {
                    if (AantalKeerBezocht_Local == 0)
                        {
                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_SPCLDIR1", DhDbLogSeverity.Warning, "Special-directory niet tegengekomen: [" + SpecialDirPad_Key_Local + "]");
                        }
                    else
                        {
                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_SPCLDIR2", DhDbLogSeverity.Warning, "Special-directory meermaals tegengekomen: [" + SpecialDirPad_Key_Local + "]");
                        }
                    AantError += 1;
                    }
                }

            // Second pass over the listed files. Each one is entered in AlleFileInfoHash unless
            // its folder carries FilesNegerenMaarWelInventariseren, and the per-folder rules for
            // recipes, family files and CAD files are checked.
            for (int FileCntr = 0; FileCntr < DiskFileInfoList_Local.Count; FileCntr++)
                {
                DhDbDiskFileInfo CurDiskFileInfo = DiskFileInfoList_Local[FileCntr];
                string DiskFilePad = CurDiskFileInfo.FilePad;

                DhDbFileData FileInfo_Local = null;
                if (AldeRenFlagsEnumTools.In(DhDbDiskFileStatus.FilesNegerenMaarWelInventariseren, CurDiskFileInfo.DiskFileStatus) == false)
                    {
                    bool InWeesFilesNegerenDir_Local = AldeRenFlagsEnumTools.In(DhDbDiskFileStatus.WeesFilesNegeren, CurDiskFileInfo.DiskFileStatus);
                    // Disk files start with FileBestaat true and with WildPad and DbVerbonden
                    // false. The orphan-ignore flag decides later whether an orphan in this folder
                    // is reported, deleted or copied.
                    FileInfo_Local = new DhDbFileData(DiskFilePad, true, false, false, InWeesFilesNegerenDir_Local);
                    AlleFileInfoHash.Add(DiskFilePad, FileInfo_Local);
                    }

                // Paths are already lowercased, so the extension is compared against lowercase
                // literals.
                string Extensie_Local = DhDbFiler.PathGetExtension(DiskFilePad, false);
                if (Extensie_Local == ".dhr")
                    {
                    FileInfo_Local.FileReferentieType = eDhDbFileReferentieType.ReceptFile;

                    if (FileInfo_Local == null)
                        {
                        AantError += 1;
                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_RCPTDIR", DhDbLogSeverity.Warning, "Recept-file [" + DiskFilePad + "] mag niet in deze directory");
                        }
                    else
                        {
                        // Only .dhr files enter the recipe list, and only listed recipes are
                        // parsed, so a recipe inside a skipped folder is never read.
                        GerefereerdeReceptDatOrBinWzFilesList.Add(FileInfo_Local);
                        }
                    }
                // Controle, ook voor Revit RFA
                if (AldeRenFlagsEnumTools.In(DhDbDiskFileStatus.RevitFile, CurDiskFileInfo.DiskFileStatus) == true)
                    {
                    // Contains on the bar-separated list tests the extension with its dot, so
                    // '.rfa' is found as '|.rfa|'. An empty extension is tested first because
                    // Contains with an empty string always returns true, and a null one would
                    // throw.
                    if (String.IsNullOrEmpty(Extensie_Local) == true || "|.rfa|.rvt|.txt|.rft|".Contains(Extensie_Local) == false)
                        {
                        AantError += 1;
                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_RVTFLEXT", DhDbLogSeverity.Warning, "Revit-file [" + DiskFilePad + "] heeft niet extensie in [.rfa][.rvt][.txt][.rft]");
                        }
                    // The Revit folder lies directly under the data root at depth 1, so depth
                    // above 1 means the file sits in a subfolder of it.
                    if (CurDiskFileInfo.Diepte > 1)
                        {
                        AantError += 1;
                        // The folder is cut to its relative form only for the message text.
                        string OudPadRevitTemplatesRelative_Local = OudPadRevitTemplates_Local.Substring(BasisPadLen_Local);
                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_RVTSUBDIR", DhDbLogSeverity.Warning, "Revit-file [" + DiskFilePad + "] mag niet in subdirectory van " + OudPadRevitTemplatesRelative_Local + " zitten");
                        }

                    // Text files are queued so that each can add a reference to its .rfa twin
                    // after the property pass; family files are only typed here, for the
                    // double-reference check.
                    if (Extensie_Local == ".txt")
                        {
                        FileInfo_Local.FileReferentieType = eDhDbFileReferentieType.RevitTxtFile;
                        GerefereerdeRevitTxtFilesList.Add(FileInfo_Local);
                        }
                    else if (Extensie_Local == ".rfa")
                        {
                        FileInfo_Local.FileReferentieType = eDhDbFileReferentieType.RevitRfaFile;
                        }
                    }

                // Controle
                if (AldeRenFlagsEnumTools.In(DhDbDiskFileStatus.CadFile, CurDiskFileInfo.DiskFileStatus) == true && Extensie_Local != ".dhg")
                    {
                    AantError += 1;
                    DhDbLog.LogError("CHBESTREF_CHKBSTREF_CADFLEXT", DhDbLogSeverity.Warning, "CAD-file [" + DiskFilePad + "] heeft niet extensie [.dhg]");
                    }
                }
            // The disk list is dropped here; from now on AlleFileInfoHash is the only record of
            // the files found on disk.
            DiskFileInfoList_Local = null;

            // Analysis mode only profiles how file paths sit in the recipe bytes and traces the
            // counts. It builds no references, so none of the reports below run; AantError can
            // still rise from the disk checks above and from plugin hits.
            if (CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN == true)
                {
                // Tab is the column separator of the trace lines, so their columns line up when
                // pasted into a spreadsheet.
                char Separator = '\t';
                // DEBUG-info
                Dictionary<long, int> ParseCntrHash = new Dictionary<long, int>();
                // Scratch buffers shared by all recipes. The byte buffer's size, 200, bounds how
                // far after an operation tag a filename tag is still accepted; the char buffer
                // receives the printable copy for the trace.
                byte[] QueueData = new byte[200];
                char[] QueueChar = new char[200];
                AldeRenBinFileParser Parser;
                // With plugin detection a fifth tag is searched, and its index 4 matches
                // CHBESTREF_PARSE_INDEX_PLUGIN; without it the parser never returns index 4.
                if (CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN_MET_DETECTEREN_PLUGINS == true)
                    {
                    Parser = new AldeRenBinFileParser(false, new string[5] { CHBESTREF_PARSE_TAG_OPERATIE_LEES, CHBESTREF_PARSE_TAG_OPERATIE_VOERUIT, CHBESTREF_PARSE_TAG_OPERATIE_TABELWAARDE, CHBESTREF_PARSE_TAG_FILENAAM, CHBESTREF_PARSE_TAG_PLUGIN });
                    }
                else
                    {
                    Parser = new AldeRenBinFileParser(false, new string[4] { CHBESTREF_PARSE_TAG_OPERATIE_LEES, CHBESTREF_PARSE_TAG_OPERATIE_VOERUIT, CHBESTREF_PARSE_TAG_OPERATIE_TABELWAARDE, CHBESTREF_PARSE_TAG_FILENAAM });
                    }

                for (int CntrFile = 0; CntrFile < GerefereerdeReceptDatOrBinWzFilesList.Count; CntrFile++)
                    {
                    DhDbFileData DhDbFileData_Local = GerefereerdeReceptDatOrBinWzFilesList[CntrFile];
                    string FilePad_Local = DhDbFileData_Local.FileStr;

                    // Every call resets the shared parser and adds to the one shared dictionary,
                    // so the totals span all recipes.
                    ParseReceptFileVoorAnalyse(BasisPad_Local, FilePad_Local, Parser, ParseCntrHash, QueueData, QueueChar, ref AantError);
                    }

                foreach (KeyValuePair<long, int> KV in ParseCntrHash)
                    {
                    long SleutelDec = KV.Key;
                    int Cntr = KV.Value;
                    // This unpacks the key built in ParseReceptFileVoorAnalyse in reverse order.
                    // The byte at bits 8-15 holds the quote flag (0 or 1), logged here as Oorspr.
                    long Strlen = (SleutelDec >> 0) & 0xFF;
                    long Oorspr = (SleutelDec >> 8) & 0xFF;
                    long Versie = (SleutelDec >> 16) & 0xFF;
                    long RangNr = (SleutelDec >> 24) & 0xFF;
                    // One trace line per distinct key, with columns in the order operation,
                    // version, quote flag, length and count.
                    DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_ANLHSHRC", DhDbLogSeverity.Debug, "Analyse recepten:" + Separator + RangNr + Separator + Versie + Separator + Oorspr + Separator + Strlen + Separator + Cntr);
                    }
                }
            else
                {
                // These counters only feed the two summary traces after the loop.
                int ParseAantRefs = 0;
                int ParseFilesMetRefs = 0;
                int ParseWildRefs = 0;
                int ParseWildRefZonderResult = 0;
                int ParseWildRefResult = 0;

                // Filled for one recipe by the callback or by ParseReceptFile, and cleared after
                // it. A null entry stands for a refused hit and still takes a place number, so
                // place numbers follow the order of hits in the recipe.
                List<string> DoelFileStrLijst = new List<string>(100);
                // A reused single-slot list for references that are not expanded against the disk;
                // the branch that uses it clears it first.
                List<string> EnkeleFileStrLijst = new List<string>(1);

                // Teksts-debug-file.
                StreamWriter sw = null;
                if (CHBESTREF_MAAK_TEKSTFILE_MET_RECEPT_PARSE_RESULTATEN == true)
                    {
                    // Written with the system default encoding and tab columns under the header
                    // line below; it is replaced on each run because append is false.
                    sw = new StreamWriter(DhDbFiler.PathCombine(LogDirPad_Local, @"ReceptParseResultaten.xls"), false, System.Text.Encoding.Default);
                    sw.WriteLine("RegelType" + '\t' + "ReceptNr" + '\t' + "RefNr" + '\t' + "AantRef" + '\t' + "Recept/Ref-file");
                    }

                AldeRenBinFileParser Parser = null;
                // With the callback, no built-in parser is made and Parser stays null; it is only
                // used in the branch that calls ParseReceptFile.
                if (CHBESTREF_GEBRUIK_CALLBACK_RECEPTEN_PARSER == false)
                    {
                    // Only the three operation tags are searched. After each hit
                    // VerwerkReceptFileParseHit reads the path from the stream, so the filename
                    // tag is not needed here.
                    Parser = new AldeRenBinFileParser(true, new string[3] { CHBESTREF_PARSE_TAG_OPERATIE_LEES, CHBESTREF_PARSE_TAG_OPERATIE_VOERUIT, CHBESTREF_PARSE_TAG_OPERATIE_TABELWAARDE });
                    }

                // Doorloop recept-files en parse
                for (int ReceptCntr = 0; ReceptCntr < GerefereerdeReceptDatOrBinWzFilesList.Count; ReceptCntr++)
                    {
                    DhDbFileData DhDbFileData_Local = GerefereerdeReceptDatOrBinWzFilesList[ReceptCntr];
                    string FilePad_Local = DhDbFileData_Local.FileStr;
                    // The callback gets the full path and fills DoelFileStrLijst. The list is
                    // cleared after each recipe.
                    if (CHBESTREF_GEBRUIK_CALLBACK_RECEPTEN_PARSER == true)
                        {
                        try
                            {
                            // The callback gets the lowercased base path joined to the lowercased
                            // relative path, the same full path that ParseReceptFile opens.
                            string callback_as_string = BasisPad_Local + FilePad_Local;
                            GaGeefGebruikteBestandenInReceptCB_Local(callback_as_string, DoelFileStrLijst);
                            }
                        catch (Exception e)
                            {
                            // A failing callback ends the whole run, unlike the built-in parser,
                            // which counts an unreadable recipe as one error and goes on.
                            throw new DhDbException("CHBESTREF_CHKBSTREF_PCLBCKERR", DhDbLogSeverity.Warning, "Parsen recept door callback faalt: [" + FilePad_Local + "]", e);
                            }
                        }
                    else
                        {
                        ParseReceptFile(BasisPad_Local, FilePad_Local, Parser, DoelFileStrLijst, ref AantError);
                        }

                    // ParseFilesMetRefs counts recipes with at least one hit, and ParseAantRefs
                    // counts all hits, refused ones included.
                    if (DoelFileStrLijst.Count > 0)
                        {
                        ParseFilesMetRefs += 1;
                        ParseAantRefs += DoelFileStrLijst.Count;
                        }

                    // Teksts-debug-file.
                    if (CHBESTREF_MAAK_TEKSTFILE_MET_RECEPT_PARSE_RESULTATEN == true)
                        {
                        // One Recept row per recipe with RefNr 0, then one Ref row per hit
                        // numbered from 1, the same numbers used as place numbers in the reports.
                        sw.WriteLine(String.Format("Recept\t{0}\t0\t{1}\t[{2}]", ReceptCntr, DoelFileStrLijst.Count, FilePad_Local));
                        }
                    for (int DoelFileCntr = 0; DoelFileCntr < DoelFileStrLijst.Count; DoelFileCntr++)
                        {
                        string DoelFileStr = DoelFileStrLijst[DoelFileCntr];

                        // Teksts-debug-file.
                        if (CHBESTREF_MAAK_TEKSTFILE_MET_RECEPT_PARSE_RESULTATEN == true)
                            {
                            // A null reference, from a refused hit, is written as NULL and
                            // otherwise skipped.
                            string HitStringXls_Local = (DoelFileStr == null) ? "NULL" : "[" + DoelFileStr + "]";
                            sw.WriteLine(String.Format("Ref\t{0}\t{1}\t\t{2}", ReceptCntr, DoelFileCntr + 1, HitStringXls_Local));
                            }

                        // Verwerk verwijzing naar bestaand file of wildcard-pad
                        if (DoelFileStr != null)
                            {
                            // Flags for one reference, all reset per reference. An empty string
                            // skips every check below and is looked up as the empty key, which is
                            // later reported as LegeNaam.
                            bool RefAbsoluutExclDataPad = false;
                            bool RefAbsoluutMetAndereBasisPad = false;
                            bool RefRelatief = false;
                            bool WildpadMetResultaat = false;
                            bool Wildpad = false;

                            if (DoelFileStr.Length > 0)
                                {
                                // ":\" at index 1 means a drive-letter absolute path such as
                                // "c:\...". Paths under the base path are made relative. Others
                                // are kept whole and flagged as having another base.
                                if (DoelFileStr.IndexOf(@":\") == 1)
                                    {
                                    // A case-sensitive prefix test against the lowercased base
                                    // path.
                                    if (DoelFileStr.StartsWith(BasisPad_Local) == true)
                                        {
                                        RefAbsoluutExclDataPad = true;
                                        // For example, with base 'c:\lib\' the reference
                                        // 'c:\lib\data\a.dwg' becomes 'data\a.dwg', is flagged as
                                        // absolute within the base, and is later put in
                                        // RefErrorList.
                                        DoelFileStr = DoelFileStr.Substring(BasisPadLen_Local);
                                        }
                                    else
                                        {
                                        // Kept whole; its target entry will get WildPad true, so
                                        // it is reported among the wildcard paths rather than as a
                                        // dead reference.
                                        RefAbsoluutMetAndereBasisPad = true;
                                        }
                                    }

                                // The reference counts as relative when it does not start with the
                                // data folder relative to the base. A relative reference is not
                                // wildcard-expanded below.
                                if (RefAbsoluutMetAndereBasisPad == false && DoelFileStr.StartsWith(DataPadRelative_Local) == false)
                                    {
                                    // For example, with data folder 'data\' the reference
                                    // 'img\a.jpg' is relative, while 'data\img\a.jpg' is not.
                                    RefRelatief = true;
                                    }

                                // A reference ending in a backslash points at a directory. "*" is
                                // appended so it is handled as "all files in that directory" and
                                // resolved as a wildcard.
                                if (DoelFileStr[DoelFileStr.Length - 1] == '\\')
                                    {
                                    DhDbLog.LogWarning("CHBESTREF_CHKBSTREF_DIRREF", DhDbLogSeverity.Medium, "Directory-verwijzing: van [" + DhDbFileData_Local.FileStr + "] naar [" + DoelFileStr + "] op plek " + (DoelFileCntr + 1).ToString());

                                    DoelFileStr += FILEWILDCARD_STR;
                                    Wildpad = true;
                                    }
                                else
                                    {
                                    // A '*' anywhere in the string makes it a wildcard reference,
                                    // including one produced by VerwerkFileNaamExpressie for
                                    // computed parts.
                                    Wildpad = DoelFileStr.Contains(FILEWILDCARD_STR);
                                    if (Wildpad == true)
                                        {
                                        // A reference that explicitly ends in "\*" selects a whole
                                        // directory. This is counted as an error, while a trailing
                                        // backslash alone only gives a warning.
                                        if (DoelFileStr.Length >= 2 && DoelFileStr[DoelFileStr.Length - 2] == PADSEPARATOR && DoelFileStr[DoelFileStr.Length - 1] == FILEWILDCARD)
                                            {
                                            AantError += 1;
                                            DhDbLog.LogError("CHBESTREF_CHKBSTREF_ALLFILREF", DhDbLogSeverity.Warning, "Alle-files-in-directory-verwijzing: van [" + DhDbFileData_Local.FileStr + "] naar [" + DoelFileStr + "] op plek " + (DoelFileCntr + 1).ToString());
                                            }
                                        }
                                    }

                                if (Wildpad == true)
                                    {
                                    // Shared by the three checks below; it is -1 when the string
                                    // has no backslash. The prefix check then looks at positions 0
                                    // and 1, so '*.dwg' still gives the warning.
                                    int LastSlashCharPos = DoelFileStr.LastIndexOf(PADSEPARATOR);
                                    // If the first '*' comes before the last backslash, the
                                    // wildcard is in the directory part. For example,
                                    // "data\*\a.dwg" has '*' at 5 and the last backslash at 6.
                                    if (DoelFileStr.IndexOf(FILEWILDCARD) < LastSlashCharPos)
                                        {
                                        AantError += 1;
                                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_WLDCRDIPAD", DhDbLogSeverity.Warning, "Wildcard in pad: van [" + DhDbFileData_Local.FileStr + "] naar [" + DoelFileStr + "] op plek " + (DoelFileCntr + 1).ToString());
                                        }
                                    // A warning is logged when the file name starts with "*.". For
                                    // example, "data\x\*.dwg" has '*' directly after the last
                                    // backslash, followed by '.'.
                                    if (DoelFileStr.Length >= LastSlashCharPos + 1 + 2 && DoelFileStr[LastSlashCharPos + 1 + 0] == FILEWILDCARD && DoelFileStr[LastSlashCharPos + 1 + 1] == FILEEXTENSIEPUNT)
                                        {
                                        DhDbLog.LogWarning("CHBESTREF_CHKBSTREF_WLDCRDPRFX", DhDbLogSeverity.Medium, "Wildcard-prefix: van [" + DhDbFileData_Local.FileStr + "] naar [" + DoelFileStr + "] op plek " + (DoelFileCntr + 1).ToString());
                                        }

                                    // For example, in 'data\a*.dwg' the dot at 7 comes after the
                                    // '*' at 6, so no extension error is logged.
                                    int LastDotCharPos = DoelFileStr.LastIndexOf(FILEEXTENSIEPUNT);
                                    int LastWildcardCharPos = DoelFileStr.LastIndexOf(FILEWILDCARD);
                                    // A '*' after the last dot means the wildcard is in the
                                    // extension. For example, in "data\a.*" the dot is at 6 and
                                    // the '*' at 7.
                                    if (LastDotCharPos >= 0 && LastSlashCharPos < LastDotCharPos && LastDotCharPos < LastWildcardCharPos)
                                        {
                                        AantError += 1;
                                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_WLDCRDEXTNS", DhDbLogSeverity.Warning, "Wildcard in extensie: van [" + DhDbFileData_Local.FileStr + "] naar [" + DoelFileStr + "] op plek " + (DoelFileCntr + 1).ToString());
                                        }
                                    }
                                }

                            List<string> MetFilesMetWildcards_FilenameList;
                            // Only references inside the base path that are not relative are
                            // expanded against the disk. Other wildcard references are kept as one
                            // literal entry.
                            if (RefAbsoluutMetAndereBasisPad == false && RefRelatief == false && Wildpad == true)
                                {
                                // Counts only wildcards that are expanded against the disk;
                                // relative ones and ones outside the base path are not counted.
                                ParseWildRefs += 1;

                                try
                                    {
                                    // The matches are looked up in AlleFileInfoHash as returned,
                                    // so they must be in the same lowercased relative form as the
                                    // disk keys.
                                    MetFilesMetWildcards_FilenameList = DhBasisVariabele.GetFilesMetWildcardsInPad(BasisPad_Local + DoelFileStr, BasisPadLen_Local);
                                    }
                                catch (Exception e)
                                    {
                                    throw new DhDbException("CHBESTREF_CHKBSTREF_WCPAD", DhDbLogSeverity.Warning, "Verwerking faalt voor wildcard-filepad [" + BasisPad_Local + DoelFileStr + "]", e);
                                    }

                                // A wildcard with matches sets WildpadMetResultaat, which decides
                                // below how an absolute wildcard reference is reported.
                                if (MetFilesMetWildcards_FilenameList.Count > 0)
                                    {
                                    WildpadMetResultaat = true;

                                    ParseWildRefResult += MetFilesMetWildcards_FilenameList.Count;
                                    }
                                else
                                    {
                                    ParseWildRefZonderResult += 1;
                                    }
                                }
                            else
                                {
                                // This single-item list is reused for every reference to avoid
                                // allocating one per reference. It must be cleared before reuse.
                                MetFilesMetWildcards_FilenameList = EnkeleFileStrLijst;
                                MetFilesMetWildcards_FilenameList.Clear();
                                }

                            // When a wildcard matches nothing, or there was no wildcard, the
                            // literal reference string becomes the only target. An unmatched
                            // wildcard therefore appears as a reference to a non-existent file.
                            if (MetFilesMetWildcards_FilenameList.Count == 0)
                                {
                                MetFilesMetWildcards_FilenameList.Add(DoelFileStr);
                                }
                            // One reference record per resolved target. All of them share the
                            // source recipe and place number, so a wildcard that matched three
                            // files gives three referrers with the same RangNr.
                            for (int ResolvedCntr = 0; ResolvedCntr < MetFilesMetWildcards_FilenameList.Count; ResolvedCntr++)
                                {
                                string ResolvedFileStr = MetFilesMetWildcards_FilenameList[ResolvedCntr];

                                DhDbFileData ResolvedFileData;
                                if (AlleFileInfoHash.TryGetValue(ResolvedFileStr, out ResolvedFileData))
                                    {
                                    // No entry is connected yet at this point, because DbVerbonden
                                    // is first set in the property pass below.
                                    DhDbLog.LogAssert(ResolvedFileData.DbVerbonden == false, "CHBESTREF_CHKBSTREF_DBVERBND");
                                    // A target seen earlier must have the same "other base path"
                                    // status as this reference, because both are keyed by the same
                                    // string.
                                    DhDbLog.LogAssert(ResolvedFileData.WildPad == RefAbsoluutMetAndereBasisPad, "CHBESTREF_CHKBSTREF_WILDPD1");
                                    }
                                else
                                    {
                                    // The WildPad field is filled from
                                    // RefAbsoluutMetAndereBasisPad. An absolute reference outside
                                    // the base path is therefore listed in the wildcard report,
                                    // not as a dead reference.
                                    ResolvedFileData = new DhDbFileData(ResolvedFileStr, false, RefAbsoluutMetAndereBasisPad, false, false);
                                    AlleFileInfoHash.Add(ResolvedFileStr, ResolvedFileData);
                                    }

                                // The constructor links this reference into the target's referrer
                                // list and raises its recipe-referrer count, which later separates
                                // orphans from semi-orphans and feeds the double-reference check.
                                DhDbFileReferentieData FileRef = new DhDbFileReferentieData(DhDbFileData_Local, DoelFileCntr + 1, ResolvedFileData, Wildpad, true);
                                // Verwijzingen naar bestaande files
                                if (ResolvedFileData.FileBestaat == true)
                                    {
                                    // Only references to existing files take part in the
                                    // DB-connection pass below. References to missing files cannot
                                    // pass connectivity on.
                                    RefErrorEnDodeRefVoorFoutmeldingenList.Add(FileRef);
                                    }

                                // Only references that were absolute inside the base path are
                                // reported as absolute; absolute references outside it were
                                // already marked WildPad.
                                if (RefAbsoluutExclDataPad == true)
                                    {
                                    if (WildpadMetResultaat == true)
                                        {
                                        // An absolute wildcard reference that resolved to files is
                                        // reported once, with the unexpanded string, not once per
                                        // matched file.
                                        if (ResolvedCntr == 0)
                                            {
                                            DhDbFileData NieuwFileData = new DhDbFileData(DoelFileStr, false, RefAbsoluutMetAndereBasisPad, false, false);
                                            // ZetInRefLijst is false, so this reference only feeds
                                            // the absolute-path report. It is not counted as a
                                            // referrer of any file.
                                            DhDbFileReferentieData NieuwFileRef = new DhDbFileReferentieData(DhDbFileData_Local, DoelFileCntr + 1, NieuwFileData, Wildpad, false);
                                            RefErrorList.Add(NieuwFileRef);
                                            }
                                        }
                                    else
                                        {
                                        // Without wildcard matches each reference, including an
                                        // unmatched wildcard kept as literal text, is reported
                                        // once under its single target.
                                        RefErrorList.Add(FileRef);
                                        }
                                    }
                                }
                            }
                        }
                    // Cleared for the next recipe, since both the callback and ParseReceptFile
                    // only append to the list.
                    DoelFileStrLijst.Clear();
                    }

                // Teksts-debug-file.
                if (sw != null)
                    {
                    // The parse-results file is closed here, before the property pass, so it holds
                    // only recipe rows.
                    sw.Close();
                    }

                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_NRECREFS1", DhDbLogSeverity.Debug, "#Receptfiles=" + GerefereerdeReceptDatOrBinWzFilesList.Count.ToString() + " waarvan " + ParseFilesMetRefs.ToString() + " met in totaal " + ParseAantRefs.ToString() + " filereferenties");
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_NRECREFS2", DhDbLogSeverity.Debug, "#Wildcard-refs=" + ParseWildRefs.ToString() + " waarvan " + ParseWildRefZonderResult.ToString() + " zonder resultaat, #result-paden=" + ParseWildRefResult);

                // The recipe list is released; the recipe entries live on in AlleFileInfoHash and
                // as sources of references.
                GerefereerdeReceptDatOrBinWzFilesList = null;

                #endregion Analyseer recepten en afgeleiden

                #region Analyseer HTM's bedrijfsprofiel afbeeldingen en bedrijfslogo's

                // Item-id's ophalen en markeren.
                DhDbItemRec[] NmAfbItemRow_Local;
                string[] NmAfbItemIdRow_Local;
                uint[] NmAfbHeeftEigMarkRow_Local;
                uint[] NmAfbEigMaskRow_Local;
                // The four arrays are parallel and indexed by DhDbBedNmEigItems. A null slot in
                // NmAfbItemRow_Local means that item was missing or invalid, and every later check
                // skips it.
                BepaalEnMarkeerBedNmItems(out NmAfbItemRow_Local, out NmAfbItemIdRow_Local, out NmAfbHeeftEigMarkRow_Local, out NmAfbEigMaskRow_Local, ref AantError);

                // NmAfbEigRefFilesTel_Val counts properties with at least one marker and
                // NmAfbEigRefFileParRefsTel_Val counts every marker; both only feed the trace
                // after the loop.
                int NmAfbEigRefFileParRefsTel_Val = 0;
                int NmAfbEigRefFilesTel_Val = 0;

                // Every property is scanned, not only company-profile ones, because any property
                // text may hold BestandsNaam markers.
                foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> KeyRecValuePair_Local in HC.MemDbpManager.EigenschapSet.DHash)
                    {
                    DhDbEigenschapRec EigRec_Local = KeyRecValuePair_Local.Value;

                    string EigWaarde_Local = EigRec_Local.FlexData;
                    DhDbLog.LogAssert(EigWaarde_Local != null, "CHBESTREF_CHKBSTREF_FLEXNULL");

                    // Where the next marker search starts; it begins at 0 for each property.
                    int EndPos_Val = 0;
                    bool MeerPadenAanwezig_Val = true;
                    bool MetFilesAanwezig_Val = false;

                    // The distinct non-empty names of this property, where only the keys matter.
                    // It is handed to the company-profile check as the property's set of files.
                    Dictionary<string, object> NaamFileSet_ZonderDubbelingen_Val = new Dictionary<string, object>();
                    // Counts every marker, repeats included, and doubles as the 1-based place
                    // number of each reference in this property.
                    int TotAfbPerDo_MetDubbelingen_Val = 0;
                    int AantDubbeleRefs_Val = 0;

                    while (MeerPadenAanwezig_Val == true)
                        {
                        // Every BestandsNaam="..." occurrence in the property text is read in
                        // turn. For example, in BestandsNaam="a.jpg", the marker is at 0, the name
                        // starts at 14, the closing quote is at 19 and the search resumes at 20.
                        int BegPos_Local = EigWaarde_Local.IndexOf("BestandsNaam=\"", EndPos_Val);
                        if (BegPos_Local >= 0)
                            {
                            // A property counts once in NmAfbEigRefFilesTel_Val, however many
                            // markers it has.
                            if (MetFilesAanwezig_Val == false)
                                {
                                MetFilesAanwezig_Val = true;
                                NmAfbEigRefFilesTel_Val += 1;
                                }
                            NmAfbEigRefFileParRefsTel_Val += 1;
                            TotAfbPerDo_MetDubbelingen_Val += 1;

                            BegPos_Local += BedrijfsGegTekenReeksLengte_Field;
                            EndPos_Val = EigWaarde_Local.IndexOf("\"", BegPos_Local);
                            // The closing quote must be present. Without it IndexOf returns -1,
                            // and the Substring below throws.
                            DhDbLog.LogAssert(EndPos_Val > 0, "CHBESTREF_CHKBSTREF_STREND");

                            string NaarFileNaam_Local = EigWaarde_Local.Substring(BegPos_Local, EndPos_Val - BegPos_Local);
                            // Moves past the closing quote, so the next search cannot find the
                            // same marker again.
                            EndPos_Val += BedrijfsGegTekenReeksLengte_Value;

                            // AlWezenFile_Local marks an absolute name inside the base path.
                            // FileIsInWeesFilesNegerenDir marks an absolute name outside it and is
                            // passed as the WildPad argument, not as the orphan-ignore flag.
                            bool AlWezenFile_Local = false;
                            bool FileIsInWeesFilesNegerenDir = false;

                            if (NaarFileNaam_Local.Length > 0)
                                {
                                // HTML entities are decoded before lowercasing, so an encoded name
                                // matches its lowercased disk key.
                                NaarFileNaam_Local = HttpUtility.HtmlDecode(NaarFileNaam_Local);
                                NaarFileNaam_Local = NaarFileNaam_Local.ToLower();

                                // ":\" at index 1 marks a drive-letter path, the same test as for
                                // recipe references.
                                if (NaarFileNaam_Local.IndexOf(@":\") == 1)
                                    {
                                    // Absolute names under the base path are made relative.
                                    // Absolute names elsewhere are marked like absolute recipe
                                    // references outside the base path and so end up in the
                                    // wildcard report.
                                    if (NaarFileNaam_Local.Length >= BasisPadLen_Local && NaarFileNaam_Local.Substring(0, BasisPadLen_Local) == BasisPad_Local)
                                        {
                                        // For example, with base 'c:\lib\' the name
                                        // 'c:\lib\data\logo.jpg' becomes 'data\logo.jpg', and its
                                        // reference is put in RefErrorList as absolute.
                                        AlWezenFile_Local = true;
                                        NaarFileNaam_Local = NaarFileNaam_Local.Substring(BasisPadLen_Local);
                                        }
                                    else
                                        {
                                        FileIsInWeesFilesNegerenDir = true;
                                        }
                                    }
                                }

                            DhDbFileData TargetFileInfo_Local;
                            // An empty name is looked up as the empty key as well, so empty
                            // markers collect under one entry that is later reported as LegeNaam.
                            if (AlleFileInfoHash.TryGetValue(NaarFileNaam_Local, out TargetFileInfo_Local))
                                {
                                if (TargetFileInfo_Local.FileBestaat == true)
                                    {
                                    // An existing file referenced directly from a property is a
                                    // root of DB connectivity. The pass below spreads this flag
                                    // through recipe and Revit text references.
                                    TargetFileInfo_Local.DbVerbonden = true;
                                    }

                                // Controle
                                DhDbLog.LogAssert(TargetFileInfo_Local.WildPad == FileIsInWeesFilesNegerenDir, "CHBESTREF_CHKBSTREF_WILDPD2");
                                }
                            else
                                {
                                // A name not on disk and not seen before gets an entry with
                                // FileBestaat false; unless it is absolute outside the base, it
                                // ends up as a dead reference.
                                TargetFileInfo_Local = new DhDbFileData(NaarFileNaam_Local, false, FileIsInWeesFilesNegerenDir, false, false);
                                AlleFileInfoHash.Add(NaarFileNaam_Local, TargetFileInfo_Local);
                                }

                            // Maak FileRef-lijn aan ongeacht of het file bestaat.
                            DhDbFileReferentieData FileRef = new DhDbFileReferentieData(EigRec_Local, TotAfbPerDo_MetDubbelingen_Val, TargetFileInfo_Local, false, true);
                            if (AlWezenFile_Local == true)
                                {
                                RefErrorList.Add(FileRef);
                                }

                            if (NaarFileNaam_Local.Length > 0)
                                {
                                // Duplicate names within one property are counted, not stored.
                                // Empty names are never counted as duplicates.
                                if (NaamFileSet_ZonderDubbelingen_Val.ContainsKey(NaarFileNaam_Local))
                                    {
                                    AantDubbeleRefs_Val += 1;
                                    }
                                else
                                    {
                                    NaamFileSet_ZonderDubbelingen_Val.Add(NaarFileNaam_Local, null);
                                    }
                                }
                            } // if Found BegintTag
                        else
                            {
                            MeerPadenAanwezig_Val = false;
                            }
                        } // while Find

                    // One entry per property with duplicates. The total of surplus references is
                    // kept for the report.
                    if (AantDubbeleRefs_Val != 0)
                        {
                        // The count is the number of repeats, so a name given three times in one
                        // property adds 2.
                        OvertolligeEigFileRefList.Add(new DhDbOvertolligeEigFileRef(EigRec_Local, AantDubbeleRefs_Val));
                        }

                    // This runs for every property. The method itself returns at once for
                    // properties whose item was not marked as a company-profile item.
                    ControleerBedNmEigEnMarkeerBedNmDo(EigRec_Local, NaamFileSet_ZonderDubbelingen_Val, ref AantError);
                    }

                // Checks each object of one class-and-type set against the marks left by the
                // property loop, then clears each object's mark.
                ControleerEnOnmarkeerBedNmDos(NmAfbItemRow_Local, NmAfbItemIdRow_Local, NmAfbHeeftEigMarkRow_Local, NmAfbEigMaskRow_Local, ref AantError);
                // Item marks must stay set while the properties are checked, because
                // ControleerBedNmEigEnMarkeerBedNmDo reads them. They are cleared only after the
                // per-DO check.
                OnmarkeerBedNmItems(NmAfbItemRow_Local);
                // Traces how many properties held markers and how many markers there were in all.
                DhDbLog.LogTrace("CHBESTREF_CHKBSTREF_NEIGREFS", DhDbLogSeverity.Debug, "#Eigenschappen=" + HC.MemDbpManager.EigenschapSet.DHash.Count.ToString() + " waarvan " + NmAfbEigRefFilesTel_Val.ToString() + " met in totaal " + NmAfbEigRefFileParRefsTel_Val.ToString() + " filereferenties");

                foreach (DhDbFileData FileData_Local in GerefereerdeRevitTxtFilesList)
                    {
                    string TxtFilePad_Local = FileData_Local.FileStr;

                    // This strips the 4-character ".txt" extension. For example,
                    // "data\rfa\deur.txt" becomes "data\rfa\deur.rfa" as the family file that the
                    // text file refers to.
                    string TxtBaseFilePad_Local = TxtFilePad_Local.Substring(0, TxtFilePad_Local.Length - 4);
                    string RfaBaseFilePad_Local = TxtBaseFilePad_Local + ".rfa";

                    DhDbFileData TargetFileData_Local;
                    // The family file is entered as missing when it is not on disk, so the text
                    // file then shows up as the source of a dead reference.
                    if (AlleFileInfoHash.TryGetValue(RfaBaseFilePad_Local, out TargetFileData_Local) == false)
                        {
                        TargetFileData_Local = new DhDbFileData(RfaBaseFilePad_Local, false, false, false, false);
                        AlleFileInfoHash.Add(RfaBaseFilePad_Local, TargetFileData_Local);
                        }

                    // Place number 1, since a text file yields exactly one reference. The
                    // constructor counts it as a RevitTxtFile referrer of the family file.
                    DhDbFileReferentieData FileRef = new DhDbFileReferentieData(FileData_Local, 1, TargetFileData_Local, false, true);
                    // Verwijzingen naar bestaande files
                    if (TargetFileData_Local.FileBestaat == true)
                        {
                        RefErrorEnDodeRefVoorFoutmeldingenList.Add(FileRef);
                        }
                    }
                // Released; the text-file entries stay in AlleFileInfoHash as sources of
                // references.
                GerefereerdeRevitTxtFilesList = null;

                // Controle
                if (AlleFileInfoHash.TryGetValue(string.Empty, out LegeFileData_Local) == true)
                    {
                    // An empty name never exists on disk and cannot be marked wild or connected,
                    // which these asserts confirm before the entry is taken out.
                    DhDbLog.LogAssert(LegeFileData_Local.WildPad == false, "CHBESTREF_CHKBSTREF_LEEGWILD");
                    DhDbLog.LogAssert(LegeFileData_Local.FileBestaat == false, "CHBESTREF_CHKBSTREF_LEEGBEST");
                    DhDbLog.LogAssert(LegeFileData_Local.DbVerbonden == false, "CHBESTREF_CHKBSTREF_LEEGDBVB");

                    // Removing the entry keeps the classification loop from reporting it as a dead
                    // reference; it is reported once below as LegeNaam, with one error per
                    // referrer.
                    bool DeleteRemove_Local = AlleFileInfoHash.Remove(string.Empty);
                    DhDbLog.LogAssert(DeleteRemove_Local == true, "CHBESTREF_CHKBSTREF_DELLEEG");
                    }
                else
                    {
                    LegeFileData_Local = null;
                    }

                // Verbondenheid met de DB doorgeven via file-naar-file-verwijzingen tot er niets meer verandert.
                List<DhDbFileReferentieData> RefMetMogelijkWeesFilegebruikList = RefErrorEnDodeRefVoorFoutmeldingenList;
                    {
                    // Starts at -1 only so that the loop body runs at least once.
                    int MogelijkWeesFileGebruikVerandertAantVal = -1;
                    // The loop ends because each change sets a flag from false to true, and flags
                    // are never reset, so the number of changes is bounded by the number of files.
                    while (MogelijkWeesFileGebruikVerandertAantVal != 0)
                        {
                        MogelijkWeesFileGebruikVerandertAantVal = 0;

                        // Each pass keeps only the references still waiting, so the list shrinks.
                        // For example, with a property naming A, A referring to B and B to C, and
                        // the edge B to C listed first: pass 1 keeps B to C and connects B, pass 2
                        // connects C, and pass 3 changes nothing and stops.
                        List<DhDbFileReferentieData> ResterendeRefsMetMogelijkWeesFilegebruikList = new List<DhDbFileReferentieData>();

                        for (int RefErrCntr = 0; RefErrCntr < RefMetMogelijkWeesFilegebruikList.Count; RefErrCntr++)
                            {
                            DhDbFileReferentieData FileRef_Local = RefMetMogelijkWeesFilegebruikList[RefErrCntr];

                            // The target is the file being referred to; it takes over the
                            // connection from its source.
                            DhDbFileData FileData_Local = FileRef_Local.NaarFile;
                            // References whose target is already connected are dropped from the
                            // next pass. References whose source is not yet connected are kept for
                            // a later pass.
                            if (FileData_Local.DbVerbonden == false)
                                {
                                object VanObject_Local = FileRef_Local.VanObject;
                                DhDbLog.LogAssert(VanObject_Local is DhDbFileData, "CHBESTREF_CHKBSTREF_NOTFLDT");

                                // Every edge here comes from a recipe or text-file entry, because
                                // property references set DbVerbonden directly and were never put
                                // in this list, so the cast holds.
                                var VanFileData_Local = (DhDbFileData)VanObject_Local;
                                if (VanFileData_Local.DbVerbonden == true)
                                    {
                                    FileData_Local.DbVerbonden = true;
                                    MogelijkWeesFileGebruikVerandertAantVal += 1;
                                    }
                                else
                                    {
                                    ResterendeRefsMetMogelijkWeesFilegebruikList.Add(FileRef_Local);
                                    }
                                }
                            }
                        // The next pass looks only at the references still waiting.
                        RefMetMogelijkWeesFilegebruikList = ResterendeRefsMetMogelijkWeesFilegebruikList;
                        } // convergeer-while
                    }

                // The edge list is no longer needed once connectivity has settled.
                RefErrorEnDodeRefVoorFoutmeldingenList = null;

                    {
                    StreamWriter sw_BestekPostWeesFilesBatFile = null;

                    bool BestekPostWeesFilesBatFileCreatedVal = false;
                    if (CheckBestandReferenties_MetMakenBatFile_Local == true)
                        {
                        // The batch file is written as ASCII. Characters outside ASCII in file
                        // paths are replaced when written.
                        sw_BestekPostWeesFilesBatFile = new StreamWriter(BestekRefsBatFilePad_Local, false, System.Text.Encoding.ASCII);
                        // echo off as the first line keeps the commands themselves from being
                        // echoed when the batch runs.
                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo off");
                        }
                    else
                        {
                        // When no batch file is requested, an existing one from an earlier run is
                        // deleted, so it cannot be run against this run's results.
                        DhDbFiler.DeleteFile(BestekRefsBatFilePad_Local, "Oude BAT-file", "CHBESTREF_CHKBSTREF_OLDBTFL");
                        }

                    StreamWriter[] GerefereerdeFilesLogWriterRow_Val = null;
                    if (CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES == true)
                        {
                        // One writer per file name, each starting with the same header row. They
                        // stay open through the classification loop and are closed at the end of
                        // this block.
                        GerefereerdeFilesLogWriterRow_Val = new StreamWriter[GerefereerdeFilesLogFileNameRow.Length];
                        for (int CntrDebugOutput = 0; CntrDebugOutput < GerefereerdeFilesLogFileNameRow.Length; CntrDebugOutput++)
                            {
                            string pad = DhDbFiler.PathCombine(LogDirPad_Local, GerefereerdeFilesLogFileNameRow[CntrDebugOutput]);
                            GerefereerdeFilesLogWriterRow_Val[CntrDebugOutput] = new StreamWriter(pad, false, System.Text.Encoding.Default);
                            GerefereerdeFilesLogWriterRow_Val[CntrDebugOutput].WriteLine("WildcardRef" + '\t' + "DoelStatus" + '\t' + "BronStatus" + '\t' + "BronType" + '\t' + "RangNr" + '\t' + "Doel" + '\t' + "Bron" + '\t' + "BronItem");
                            }
                        }

                    // Report lists filled by the classification loop below; each is reported under
                    // one status.
                    List<DhDbFileData> DodeRefFiles = new List<DhDbFileData>();
                    List<DhDbFileData> WeesFiles = new List<DhDbFileData>();
                    List<DhDbFileData> SemiWeesFiles = new List<DhDbFileData>();
                    List<DhDbFileData> WildCardPaden = new List<DhDbFileData>();
                    List<DhDbFileData> FileRefNaamErrorFiles = new List<DhDbFileData>();
                    List<DhDbFileData> TeVeelGerefereerdeRevitFamilyFiles = new List<DhDbFileData>();

                    // A file lands in at most one of the wildcard, dead, orphan or semi-orphan
                    // lists, in that priority. Orphans in folders where orphans are ignored are
                    // skipped. Name errors and double-referenced Revit files are listed
                    // independently of that.
                    foreach (KeyValuePair<string, DhDbFileData> FileDataKeyValuePair in AlleFileInfoHash)
                        {
                        DhDbFileData CurFileData = FileDataKeyValuePair.Value;

                        // Wildcard entries include absolute names outside the base path, since
                        // those were created with WildPad true.
                        if (CurFileData.IsWildPad == true)
                            {
                            WildCardPaden.Add(CurFileData);
                            }
                        else if (CurFileData.IsDodeRef == true)
                            {
                            // IsDodeRef covers every non-wildcard entry that is not on disk, such
                            // as unmatched references and family files missing for a text file.
                            DodeRefFiles.Add(CurFileData);
                            }
                        else if (CurFileData.IsInWeesFilesNegerenDir == false)
                            {
                            // Orphans and semi-orphans in folders with WeesFilesNegeren are
                            // neither listed nor reported.
                            if (CurFileData.IsWees == true)
                                {
                                WeesFiles.Add(CurFileData);
                                }
                            else if (CurFileData.IsSemiWees == true)
                                {
                                SemiWeesFiles.Add(CurFileData);
                                }
                            }

                        // A name error is listed whatever the entry's other status, so one entry
                        // can count in two reports.
                        if (CurFileData.IsNaamFout == true)
                            {
                            FileRefNaamErrorFiles.Add(CurFileData);
                            }

                        if (CurFileData.IsDubbelGerefereerdeRevitRfaFile == true)
                            {
                            TeVeelGerefereerdeRevitFamilyFiles.Add(CurFileData);
                            }

                        // Only orphans and semi-orphans outside ignored folders are deleted by the
                        // batch file or copied aside.
                        if ((CheckBestandReferenties_MetMakenBatFile_Local == true || CheckBestandReferenties_MetKopierenWezenFiles_Local == true) && CurFileData.IsWeesOfSemiWeesNietInWeesFilesNegerenDir == true)
                            {
                            // Both outputs may run for the same file: it is first written as a
                            // delete line, then copied aside.
                            if (CheckBestandReferenties_MetMakenBatFile_Local == true)
                                {
                                // The batch header and helper batch are written only once, before
                                // the first file to delete.
                                if (BestekPostWeesFilesBatFileCreatedVal == false)
                                    {
                                    BestekPostWeesFilesBatFileCreatedVal = true;
                                    // '>' starts a fresh error file for this run; every later line
                                    // appends to it with '>>' or '2>>'.
                                    sw_BestekPostWeesFilesBatFile.WriteLine(@"echo De volgende files kon ik niet weggooien > WezenfilesWeggooiErrors.txt");

                                    if (CHBESTREF_WEZENFILES_WEGGOOIEN_MET_PUSHD_POPD == true)
                                        {
                                        // echo writes a helper batch file. "%%1" becomes "%1" in
                                        // the helper, and "^>^&" writes a literal ">&" so the
                                        // helper sends its messages to stderr.
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo pushd %%1 > WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo if errorlevel 1 ( >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo echo Pad niet gevonden: %%1 dus file niet gedelete: %%2 1^>^&2 >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo ) else ( >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo del/F/A %%2 >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo if errorlevel 1 ( >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo echo Kan in pad: %%1 file niet deleten: %%2 1^>^&2 >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo ) >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo popd >> WezenfilesWeggooienSub.bat");
                                        sw_BestekPostWeesFilesBatFile.WriteLine(@"echo ) >> WezenfilesWeggooienSub.bat");
                                        }
                                    }

                                if (CHBESTREF_WEZENFILES_WEGGOOIEN_MET_PUSHD_POPD == true)
                                    {
                                    // Folder and name are passed separately so the helper can
                                    // pushd into the folder and delete the bare name. Both are
                                    // relative to the base path, so pushd resolves them against
                                    // the current folder when the batch runs.
                                    string pad_alleen_dir = Path.GetDirectoryName(CurFileData.FileStr);
                                    string pad_alleen_file = Path.GetFileName(CurFileData.FileStr);
                                    if (CurFileData.IsNaamFout == true)
                                        {
                                        // A '%' in the name is quadrupled because it passes
                                        // through two batch levels, the call line and the helper.
                                        // Each level halves it, so "%%%%" ends up as one '%'.
                                        pad_alleen_file = pad_alleen_file.Replace("%", "%%%%");
                                        }
                                    // For example, 'data\x\a.jpg' gives the line: call
                                    // WezenfilesWeggooienSub.bat "data\x" "a.jpg" 2>>
                                    // WezenfilesWeggooiErrors.txt.
                                    sw_BestekPostWeesFilesBatFile.WriteLine(@"call WezenfilesWeggooienSub.bat """ + pad_alleen_dir + @""" """ + pad_alleen_file + @""" 2>> WezenfilesWeggooiErrors.txt");
                                    }
                                else
                                    {
                                    // There is only one batch level here, so a '%' is only
                                    // doubled.
                                    sw_BestekPostWeesFilesBatFile.WriteLine(@"del/F/A """ + CurFileData.FileStr.Replace("%", "%%") + @""" 2>> WezenfilesWeggooiErrors.txt");
                                    }
                                }
                            if (CheckBestandReferenties_MetKopierenWezenFiles_Local == true)
                                {
                                // Source is the base path plus the relative path, and the target
                                // repeats the relative path under the copy folder, so
                                // 'data\x\a.jpg' is copied to 'data\x\a.jpg' inside it.
                                string WeesSemiWeesFile_BronPad_Local = DhDbFiler.PathCombine(BasisPad_Local, CurFileData.FileStr);
                                string WeesSemiWeesFile_DoelPad_Local = DhDbFiler.PathCombine(WezenFilesNegeren_BasisDirPad_Local, CurFileData.FileStr);
                                DhDbFiler.CopyFile(WeesSemiWeesFile_BronPad_Local, WeesSemiWeesFile_DoelPad_Local, true, true, true, "(Semi)wezenfile");
                                }
                            }

                        // The writers exist only when the referenced-files list is switched on.
                        if (GerefereerdeFilesLogWriterRow_Val != null)
                            {
                            string DoelStatusStr_Local = CurFileData.StatusStr;

                            // An orphan has no referrer, so at most one row is written for it,
                            // with placeholder source columns and place number 0, and only when
                            // the switch for its kind of folder is set.
                            if (CurFileData.IsWees == true)
                                {
                                bool FileIsInWeesFilesNegerenDir = CurFileData.IsInWeesFilesNegerenDir;
                                // && binds tighter than ||, so this reads as (first switch and not
                                // in an ignore folder) or (second switch and in an ignore folder).
                                if (CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_NIET_IN_WEESFILESNEGEREN_DIRS == true && FileIsInWeesFilesNegerenDir == false || CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_IN_WEESFILESNEGEREN_DIRS == true && FileIsInWeesFilesNegerenDir == true)
                                    {
                                    PrintNaarFileRefFiles("quatano" + '\t' + DoelStatusStr_Local + '\t' + "quatano" + '\t' + "quatano" + '\t' + "0" + '\t' + "[" + CurFileData.FileStr + "]" + '\t' + "quatano", GerefereerdeFilesLogWriterRow_Val);
                                    }
                                }
                            else
                                {
                                // One row per referrer in list order, each with its wildcard
                                // column, the target status and the source's type and status.
                                for (DhDbFileReferentieData FileRef_Local = CurFileData.FileRefereerdersList; FileRef_Local != null; FileRef_Local = FileRef_Local.Next)
                                    {
                                    string WildCardRef_Local;
                                    if (FileRef_Local.IsWildCardReferentie == true)
                                        {
                                        WildCardRef_Local = "ja";
                                        }
                                    else
                                        {
                                        WildCardRef_Local = "nee";
                                        }

                                    object BronObject_Local = FileRef_Local.VanObject;

                                    // A property source shows its object and item; a file source
                                    // shows its own status and type.
                                    if (BronObject_Local is DhDbEigenschapRec)
                                        {
                                        var EigRec_Local = (DhDbEigenschapRec)BronObject_Local;
                                        // Object and item are read from the heads of the
                                        // property's queues, the same lookup the error reports
                                        // use.
                                        var DoRec_Local = (DhDbAlgObjectRec)EigRec_Local.QHoortBijAlgObject.QHead.Data;
                                        var EigItemDataRec_Local = (DhDbItemRec)EigRec_Local.QHoortBijItem.QHead.Data;

                                        string BronObject_RecType_str_Local = DoRec_Local.MaakAlgObjStrMetType();
                                        string BronObject_EigItem_str_Local = EigItemDataRec_Local.MaakItemStr();

                                        PrintNaarFileRefFiles(WildCardRef_Local + '\t' + DoelStatusStr_Local + '\t' + "normaal" + '\t' + "Eigenschap" + '\t' + FileRef_Local.RangNr.ToString() + '\t' + "[" + CurFileData.FileStr + "]" + '\t' + BronObject_RecType_str_Local + '\t' + BronObject_EigItem_str_Local, GerefereerdeFilesLogWriterRow_Val);
                                        }
                                    else if (BronObject_Local is DhDbFileData)
                                        {
                                        var file_Local = (DhDbFileData)BronObject_Local;
                                        string BronObject_FileStatusStr_Local = file_Local.StatusStr;

                                        string BronObject_FileReferentieType_Str_Local;
                                        // Only recipe and text-file entries can be file sources,
                                        // which the assert in the else branch checks.
                                        if (file_Local.FileReferentieType == eDhDbFileReferentieType.ReceptFile)
                                            {
                                            BronObject_FileReferentieType_Str_Local = "ReceptFile";
                                            }
                                        else
                                            {
                                            DhDbLog.LogAssert(file_Local.FileReferentieType == eDhDbFileReferentieType.RevitTxtFile, "CHBESTREF_CHKBSTREF_VANFILTYP");
                                            BronObject_FileReferentieType_Str_Local = "RevitTxtFile";
                                            }
                                        PrintNaarFileRefFiles(WildCardRef_Local + '\t' + DoelStatusStr_Local + '\t' + BronObject_FileStatusStr_Local + '\t' + BronObject_FileReferentieType_Str_Local + '\t' + FileRef_Local.RangNr.ToString() + '\t' + "[" + CurFileData.FileStr + "]" + '\t' + "[" + file_Local.FileStr + "]", GerefereerdeFilesLogWriterRow_Val);
                                        }
                                    else
                                        {
                                        DhDbLog.LogAssert(false, "CHBESTREF_CHKBSTREF_VANOBJTP");
                                        }
                                    } // for DhDbFileRef
                                } // else
                            }
                        } // For all FileData entries

                    // Log-iteraties
                    DodeRefErrCntr = CheckBestandRefsRapporteerErrorLijst(DodeRefFiles, DhDbFileData.DhDbFileStatus.DodeRef);

                    // The report order only sets the log order; the returned counts are summed
                    // once further down.
                    WeesErrCntr = CheckBestandRefsRapporteerErrorLijst(WeesFiles, DhDbFileData.DhDbFileStatus.Wees);

                    SemiWeesErrCntr = CheckBestandRefsRapporteerErrorLijst(SemiWeesFiles, DhDbFileData.DhDbFileStatus.Semiwees);

                    // The Wild report also carries absolute names outside the base path, since
                    // they were stored with WildPad true.
                    WildCardErrCntr = CheckBestandRefsRapporteerErrorLijst(WildCardPaden, DhDbFileData.DhDbFileStatus.Wild);

                    FileRefNaamErrCntr = CheckBestandRefsRapporteerErrorLijst(FileRefNaamErrorFiles, DhDbFileData.DhDbFileStatus.FoutNaam);

                    RevitRfaMeerdereDbRefsErrCntr = CheckBestandRefsRapporteerErrorLijst(TeVeelGerefereerdeRevitFamilyFiles, DhDbFileData.DhDbFileStatus.DubbelGerefereerdeRevitRfaFile);

                    if (LegeFileData_Local != null)
                        {
                        // The empty-name entry was taken out of the map above, so it is reported
                        // here through a one-item list.
                        LegeNaamErrCntr = CheckBestandRefsRapporteerErrorLijst(new List<DhDbFileData>(1) { LegeFileData_Local }, DhDbFileData.DhDbFileStatus.LegeNaam);
                        }

                    for (int CntrErrorLijst = 0; CntrErrorLijst < RefErrorList.Count; CntrErrorLijst++)
                        {
                        // Only this report passes the base path, so the Absoluut message can put
                        // the full path back together; the other reports pass null.
                        CheckBestandRefsRapporteerError(RefErrorList[CntrErrorLijst], DhDbFileData.DhDbFileStatus.Absoluut, BasisPad_Local);
                        }
                    // Absolute-path errors are counted per recorded reference, not per file.
                    AbsoluutErrCntr = RefErrorList.Count;

                    for (int CntrErrorLijst_Local = 0; CntrErrorLijst_Local < OvertolligeEigFileRefList.Count; CntrErrorLijst_Local++)
                        {
                        DhDbOvertolligeEigFileRef OtfRef_Local = OvertolligeEigFileRefList[CntrErrorLijst_Local];

                        DhDbEigenschapRec EigRec_Local = OtfRef_Local.EigRec;
                        // Object and item for the message come from the heads of the property's
                        // queues.
                        var DoRec_Local = (DhDbAlgObjectRec)EigRec_Local.QHoortBijAlgObject.QHead.Data;
                        var EigItemDataRec_Local = (DhDbItemRec)EigRec_Local.QHoortBijItem.QHead.Data;

                        string BronObject_RecType_str_Local = DoRec_Local.MaakAlgObjStrMetType();
                        string BronObject_EigItem_str_Local = EigItemDataRec_Local.MaakItemStr();

                        DhDbLog.LogError("CHBESTREF_CHKBSTREF_NOVERTBREF", DhDbLogSeverity.High, "Eigenschap " + BronObject_RecType_str_Local + BronObject_EigItem_str_Local + " heeft " + OtfRef_Local.AantOvertolligeRefs.ToString() + " overtollige bestandsreferenties");
                        }
                    // One error per property, however many surplus references it holds.
                    OvertolligEigFileRewfErrCntr = OvertolligeEigFileRefList.Count;

                    // Log-lus
                    AantError += WildCardErrCntr + DodeRefErrCntr + WeesErrCntr + SemiWeesErrCntr + LegeNaamErrCntr + AbsoluutErrCntr + OvertolligEigFileRewfErrCntr + FileRefNaamErrCntr + RevitRfaMeerdereDbRefsErrCntr;

                    // The batch file gets a closing line in both cases, so its error file always
                    // says how the run ended.
                    if (CheckBestandReferenties_MetMakenBatFile_Local == true)
                        {
                        if (BestekPostWeesFilesBatFileCreatedVal == false)
                            {
                            // The batch file always ends with a message in the error file, even
                            // when there is nothing to delete.
                            sw_BestekPostWeesFilesBatFile.WriteLine(@"echo Geen weesfiles gevonden > WezenfilesWeggooiErrors.txt");
                            }
                        else
                            {
                            if (CHBESTREF_WEZENFILES_WEGGOOIEN_MET_PUSHD_POPD == true)
                                {
                                // The helper file is deleted only after every call that uses it.
                                sw_BestekPostWeesFilesBatFile.WriteLine(@"del WezenfilesWeggooienSub.bat 2>> WezenfilesWeggooiErrors.txt");
                                }
                            // Appended, so the errors of the delete calls stay above this line.
                            sw_BestekPostWeesFilesBatFile.WriteLine(@"echo End Of Run >> WezenfilesWeggooiErrors.txt");
                            }
                        }

                    if (sw_BestekPostWeesFilesBatFile != null)
                        {
                        // Closing flushes the batch file; the writer is null when no batch file
                        // was requested.
                        sw_BestekPostWeesFilesBatFile.Close();
                        }

                    if (CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES == true)
                        {
                        for (int CntrDebugOutput = 0; CntrDebugOutput < GerefereerdeFilesLogWriterRow_Val.Length; CntrDebugOutput++)
                            {
                            // Closing flushes each of the five logs.
                            GerefereerdeFilesLogWriterRow_Val[CntrDebugOutput].Close();
                            }
                        GerefereerdeFilesLogWriterRow_Val = null;
                        }
                    }

                #endregion Analyseer HTM's bedrijfsprofiel afbeeldingen en bedrijfslogo's
                }

            // The test uses the caller's running total, not only this run's errors, since
            // AantError may already be above zero on entry.
            if (AantError > 0)
                {
                DhDbLog.LogError("CHBESTREF_CHKBSTREF_FAAL", DhDbLogSeverity.High, "Healtcheck faalt: " + HcNaam + ",#error=" + AantError.ToString() + " (leeg=" + LegeNaamErrCntr.ToString() + " abs=" + AbsoluutErrCntr.ToString() + " wild=" + WildCardErrCntr.ToString() + " dood=" + DodeRefErrCntr.ToString() + " wees=" + WeesErrCntr.ToString() + " semiwees=" + SemiWeesErrCntr.ToString() + " overtollig=" + OvertolligEigFileRewfErrCntr.ToString() + " foutnaam=" + FileRefNaamErrCntr.ToString() + ")");
                }
            }

        /// <summary>
        /// Defaults to FilesNegeren: the folder counts as visited, but neither it nor anything
        /// under it is walked for files.
        /// </summary>
        private static void DefinieerSpecialDirectory(string SpecialDir, string SubDir, Hashtable SpecialDirectoriesHash, string DataPad, int BasisPadLen)
            {
            DefinieerSpecialDirectory(SpecialDir, SubDir, DhDbDiskFileStatus.FilesNegeren, SpecialDirectoriesHash, DataPad, BasisPadLen);
            }

        /// <summary>
        /// Turns an absolute folder, plus an optional subfolder, into a relative lowercased key and
        /// records it. The folder argument is expected to be lowercased already, as the caller
        /// does; only SubDir is lowercased here.
        /// </summary>
        private static void DefinieerSpecialDirectory(string SpecialDir, string SubDir, DhDbDiskFileStatus DiskFileStatus, Hashtable SpecialDirectoriesHash, string DataPad, int BasisPadLen)
            {
            if (SubDir != null)
                {
                // SubDir ends in a backslash in every call here, so the combined key keeps the
                // trailing separator that the walk's folder paths have.
                SpecialDir = DhDbFiler.PathCombine(SpecialDir, SubDir.ToLower());
                }

            // Existence is checked on the full path before it is cut to its relative form.
            bool DirBestaat_Local = DhDbFiler.DirBestaat(SpecialDir);
            if (CHBESTREF_LOG_INFO_SPECIALDIRS == true)
                {
                DhDbLog.LogTrace("CHBESTREF_DEFSPCDIR_LOGSPCDIR", DhDbLogSeverity.Debug, "SpecialDirectory: [" + SpecialDir + "] bestaat=" + DhDbTools.Bool2String(DirBestaat_Local));
                }

            // A special directory that does not exist on disk is left out silently, so it is also
            // not checked for visits.
            if (DirBestaat_Local == true)
                {
                // A special directory must lie under the data path. Otherwise its relative key
                // could never be met during the walk.
                if (SpecialDir.StartsWith(DataPad) == false)
                    {
                    throw new DhDbException("CHBESTREF_DEFSPCDIR_SBDRDTPD", DhDbLogSeverity.Error, "Pad geen subdir van datapad: [" + SpecialDir + "]", null);
                    }
                // For example, base 'c:\lib\' and folder 'c:\lib\data\cad\' give the key
                // 'data\cad\'.
                SpecialDir = SpecialDir.Substring(BasisPadLen);
                DhDbSpecialDirStatus SpecialDirStatus_Local = new DhDbSpecialDirStatus(DiskFileStatus);
                // Hashtable.Add throws if two definitions end at the same folder, so each special
                // folder must be listed once.
                SpecialDirectoriesHash.Add(SpecialDir, SpecialDirStatus_Local);
                }
            }

        private static void PrintNaarFileRefFiles(string Msg, StreamWriter[] FileRefWriterRow)
            {
            // Writer 0 gets every line. Writers 1-3 get CAD, specification and recipe lines with
            // their folder prefixes removed, and one line can go to several of them. Writer 4 gets
            // only lines that matched none of those.
            FileRefWriterRow[0].WriteLine(Msg);

            // Set false as soon as one of the three typed logs takes the line.
            bool Overig_Local = true;
            // Matching looks at the whole line, source columns included, so a row whose source is
            // a .dhr recipe also goes to the recipe log.
            if (Msg.Contains(".dhg"))
                {
                // Only the lowercase prefix is removed; paths in the rows are lowercased, so they
                // match.
                string CadMsg_Local = Msg.Replace(@"data\cad\", string.Empty);
                FileRefWriterRow[1].WriteLine(CadMsg_Local);
                Overig_Local = false;
                }
            if (Msg.Contains("bestekpost"))
                {
                // Removes the full specification prefix, then any 'fabrikanten\' part still left.
                string BestekMsg_Local = Msg.Replace(@"data\bestekken\bestekposten\", string.Empty).Replace(@"fabrikanten\", string.Empty);
                FileRefWriterRow[2].WriteLine(BestekMsg_Local);
                Overig_Local = false;
                }
            if (Msg.Contains(".dhr"))
                {
                string ReceptMsg_Local = Msg.Replace(@"data\recepten\", string.Empty);
                FileRefWriterRow[3].WriteLine(ReceptMsg_Local);
                Overig_Local = false;
                }
            if (Overig_Local == true)
                {
                FileRefWriterRow[4].WriteLine(Msg);
                }
            }

        /// <summary>
        /// Only the first invalid character of a name is reported, so one name counts as at most
        /// one error. ".." anywhere is reported as a forbidden sequence.
        /// </summary>
        private static void CheckBestandNaam(string FileOfDirNaam, string PadNaam, bool IsFile, int CharOffset, bool[] ToegestaneChars, ref int AantError)
            {
            // Set when an invalid character or sequence is met; the loop stops at the first one.
            bool Fout_Local = false;
            bool ReeksFout_Local = false;
            // Starts as 'X' so the first character cannot form '..' with a previous one.
            char HuidigChar_Local = 'X';
            for (int CharCntr = 0; CharCntr < FileOfDirNaam.Length; CharCntr++)
                {
                char VorigChar_Local = HuidigChar_Local;
                HuidigChar_Local = FileOfDirNaam[CharCntr];
                // For example, 'a..b' stops at index 2 with a sequence error, while '.a' and 'a.b'
                // pass this test.
                if (VorigChar_Local == '.' && HuidigChar_Local == '.')
                    {
                    Fout_Local = true;
                    ReeksFout_Local = true;
                    break;
                    }

                // The table is indexed by character code minus the offset. With offset ' ' (32)
                // and 96 entries, it covers codes 32..127. For example, 'é' (233) gives 201, is
                // out of range and is reported.
                int CharIndex_Local = HuidigChar_Local - CharOffset;
                if (CharIndex_Local < 0 || CharIndex_Local >= ToegestaneChars.Length || ToegestaneChars[CharIndex_Local] == false)
                    {
                    Fout_Local = true;
                    break;
                    }
                }

            if (Fout_Local == true)
                {
                AantError += 1;
                // Only the single-character message names File or Directory; the '..' message is
                // the same for both.
                if (ReeksFout_Local == true)
                    {
                    DhDbLog.LogError("CHBESTREF_CHKBSTNM_REKSERR", DhDbLogSeverity.High, "Pad [" + PadNaam + FileOfDirNaam + "] bevat niet-toegestane character-reeks [..]");
                    }
                else
                    {
                    // The text is appended straight to 'File' or 'Directory', so the message reads
                    // 'FileNaam [...]' or 'DirectoryNaam [...]'.
                    string Melding_Local = "Naam [" + PadNaam + FileOfDirNaam + "] bevat niet-toegestaan character [" + HuidigChar_Local.ToString() + "]";
                    if (IsFile == true)
                        {
                        DhDbLog.LogError("CHBESTREF_CHKBSTNM_FILNMERR", DhDbLogSeverity.High, "File" + Melding_Local);
                        }
                    else
                        {
                        DhDbLog.LogError("CHBESTREF_CHKBSTNM_DIRNMERR", DhDbLogSeverity.High, "Directory" + Melding_Local);
                        }
                    }
                }
            }

        /// <summary>
        /// Walks every file and folder below the given one, with no skipping. CurDir is the
        /// relative path of the folder and ends in a backslash, so CurDir plus a name forms the
        /// relative path shown in messages.
        /// </summary>
        private static void CheckBestandNamenOpDisk(DirectoryInfo CurDirInf, string CurDir, int CharOffset, bool[] ToegestaneChars, ref int AantError)
            {
            foreach (FileInfo FileInf_Local in CurDirInf.GetFiles())
                {
                CheckBestandNaam(FileInf_Local.Name, CurDir, true, CharOffset, ToegestaneChars, ref AantError);
                }

            DirectoryInfo[] SubDirInfRow_Local = CurDirInf.GetDirectories();
            for (int DirCntr = 0; DirCntr < SubDirInfRow_Local.Length; DirCntr++)
                {
                string SubDirNaam_Local = SubDirInfRow_Local[DirCntr].Name;
                CheckBestandNaam(SubDirNaam_Local, CurDir, false, CharOffset, ToegestaneChars, ref AantError);

                // Folder names keep their case here, since they are only used in messages.
                string SubDir_Local = CurDir + SubDirNaam_Local + "\\";
                CheckBestandNamenOpDisk(SubDirInfRow_Local[DirCntr], SubDir_Local, CharOffset, ToegestaneChars, ref AantError);
                }
            }

        /// <summary>
        /// Files directly in the data root are skipped, because the top call passes SkipFiles true.
        /// Each file gets the depth of its directory, with data's direct subdirectories at depth 1.
        /// </summary>
        private static void InventariseerBestandenOpDisk(DirectoryInfo CurDirInf, string CurDir, int Diepte, bool SkipFiles, DhDbDiskFileStatus SubTreeDiskFileStatus, List<DhDbDiskFileInfo> DiskFileInfoList, Hashtable SpecialDirectoriesHash)
            {
            if (SkipFiles == false)
                {
                FileInfo[] FileInfRow_Local = CurDirInf.GetFiles();
                for (int FileCntr = 0; FileCntr < FileInfRow_Local.Length; FileCntr++)
                    {
                    // Only the file name is lowercased here; CurDir was built from lowercased
                    // folder names, starting from the lowercased relative data path.
                    DhDbDiskFileInfo DiskFileInfo_Local = new DhDbDiskFileInfo(CurDir + FileInfRow_Local[FileCntr].Name.ToLower(), Diepte, SubTreeDiskFileStatus);
                    DiskFileInfoList.Add(DiskFileInfo_Local);
                    }
                }

            // Subfolders are listed whether or not files are skipped, so the root's subfolders are
            // always walked.
            DirectoryInfo[] SubDirInfRow_Local = CurDirInf.GetDirectories();
            for (int DirCntr = 0; DirCntr < SubDirInfRow_Local.Length; DirCntr++)
                {
                bool FilesNegeren_Local;
                DhDbDiskFileStatus SubDirDiskFileStatus_Local;
                // Relative, lowercased and ending in a backslash, the same form as the
                // special-folder keys.
                string SubDir_Local = CurDir + SubDirInfRow_Local[DirCntr].Name.ToLower() + "\\";
                // Special-directory keys are relative to the base path, lowercased and end in a
                // backslash, the same form as SubDir_Local. Every match counts as a visit, even
                // when the files in that folder are then ignored.
                if (SpecialDirectoriesHash.ContainsKey(SubDir_Local))
                    {
                    DhDbSpecialDirStatus SpecialDirStatus_Local = (DhDbSpecialDirStatus)SpecialDirectoriesHash[SubDir_Local];
                    SpecialDirStatus_Local.AantalKeerBezocht += 1;
                    FilesNegeren_Local = AldeRenFlagsEnumTools.In(DhDbDiskFileStatus.FilesNegeren, SpecialDirStatus_Local.DiskFileStatus);
                    // Flags of a special directory are added to those inherited from its parents
                    // and apply to its whole subtree.
                    SubDirDiskFileStatus_Local = (DhDbDiskFileStatus)AldeRenFlagsEnumTools.Union(SubTreeDiskFileStatus, SpecialDirStatus_Local.DiskFileStatus);
                    }
                else
                    {
                    FilesNegeren_Local = false;
                    SubDirDiskFileStatus_Local = SubTreeDiskFileStatus;
                    }

                // For a directory whose files are ignored, neither the directory nor its
                // subdirectories are walked. Special directories below it are then reported as not
                // found.
                if (FilesNegeren_Local == false)
                    {
                    // Depth grows by one per level. With the data root at 0, files in 'data\cad\'
                    // get depth 1 and files in 'data\cad\x\' get depth 2.
                    InventariseerBestandenOpDisk(SubDirInfRow_Local[DirCntr], SubDir_Local, Diepte + 1, false, SubDirDiskFileStatus_Local, DiskFileInfoList, SpecialDirectoriesHash);
                    }
                }
            }

        /// <summary>
        /// Reports every entry of one list under one status and returns the number of errors; the
        /// caller adds the returned counts to AantError.
        /// </summary>
        private static int CheckBestandRefsRapporteerErrorLijst(List<DhDbFileData> FileDataList, DhDbFileData.DhDbFileStatus FileStatus)
            {
            int AantErrors_Local = 0;
            for (int FileCntr = 0; FileCntr < FileDataList.Count; FileCntr++)
                {
                DhDbFileData FileData_Local = FileDataList[FileCntr];
                if (FileStatus == DhDbFileData.DhDbFileStatus.Wees)
                    {
                    // An orphan has no referrers, so it counts as one error per file. The other
                    // statuses count one error per referrer.
                    AantErrors_Local += 1;
                    DhDbLog.LogError("CHBESTREF_CHKBSTRREL_WEESREF", DhDbLogSeverity.High, "Naar bestand [" + FileData_Local.FileStr + "] wordt niet verwezen");
                    }
                else
                    {
                    for (DhDbFileReferentieData FileRef_Local = FileData_Local.FileRefereerdersList; FileRef_Local != null; FileRef_Local = FileRef_Local.Next)
                        {
                        AantErrors_Local += 1;
                        // Passes null as base path; no list report uses the Absoluut status, which
                        // is the only one that reads it.
                        CheckBestandRefsRapporteerError(FileRef_Local, FileStatus, null);
                        }
                    }
                }
            return AantErrors_Local;
            }

        /// <summary>
        /// Writes one log line for one reference, worded by the kind of source. Property sources
        /// name the object, item and place number; file sources start with the text from
        /// MaakRefereerderStringVoorErrorRapportage. Statuses a source cannot have lead to an
        /// assertion instead of a message.
        /// </summary>
        private static void CheckBestandRefsRapporteerError(DhDbFileReferentieData FileRefData, DhDbFileData.DhDbFileStatus FileStatus, string BasisPad)
            {
            DhDbFileData NaarFile_Local = FileRefData.NaarFile;
            object VanObject_Local = FileRefData.VanObject;

            if (VanObject_Local is DhDbEigenschapRec)
                {
                var EigRec_Local = (DhDbEigenschapRec)VanObject_Local;
                // Object and item are taken from the heads of the property's queues.
                var DoRec_Local = (DhDbAlgObjectRec)EigRec_Local.QHoortBijAlgObject.QHead.Data;
                var EigItemDataRec_Local = (DhDbItemRec)EigRec_Local.QHoortBijItem.QHead.Data;

                string AlgObjStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                string EigItemStr_Local = EigItemDataRec_Local.MaakItemStr();

                switch (FileStatus)
                    {
                    case DhDbFileData.DhDbFileStatus.Absoluut:
                        {
                        // Stored paths are relative, so the base path is put back in front of them
                        // in the absolute-path message.
                        string AbsPad_Local = BasisPad + FileRefData.NaarFile.FileStr;
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_ABSREF1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een absolute filereferentie: [" + AbsPad_Local + "]");
                        break;
                        }
                    case DhDbFileData.DhDbFileStatus.LegeNaam:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_LEEGREF1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een lege filereferentie");
                        break;
                    case DhDbFileData.DhDbFileStatus.Wild:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_WILDREF1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een niet-toegestane filereferentie: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.DodeRef:
                        // Only dead references from properties also show the object's popularity.
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_DODEREF1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " (pop=" + DoRec_Local.Populariteit.ToString() + ") gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een niet-bestaande filereferentie: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.Semiwees:
                        // A semi-orphan is not connected, while a property naming an existing file
                        // connects it in the property pass, so a property source here is treated
                        // as impossible.
                        DhDbLog.LogAssert(false, "CHBESTREF_CHKBSTRRE_SEMIWEESREF1");
                        break;
                    case DhDbFileData.DhDbFileStatus.FoutNaam:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_FOUTNAAMREF1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een filereferentie met niet-toegestane naam: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.DubbelGerefereerdeRevitRfaFile:
                        {
                        string Aantallen_Local = MaakAantallenStringVoorDubbelGerefereerdeRevitRfaFileFout(NaarFile_Local);
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_DBLREFREVRFAFL1", DhDbLogSeverity.High, "AlgObject " + AlgObjStr_Local + " gebruikt in EigItem " + EigItemStr_Local + " op plaats " + FileRefData.RangNr.ToString() + " een Revit-Rfa filereferentie waarnaar al met een RevitTxtFile wordt verwezen: [" + NaarFile_Local.FileStr + "] (verwijzers: " + Aantallen_Local + ")");
                        break;
                        }
                    default:
                        DhDbLog.LogAssert(false, "CHBESTREF_CHKBSTRRE_ERRTYP1");
                        break;
                    }
                }
            else if (VanObject_Local is DhDbFileData)
                {
                var VanFileData_Local = (DhDbFileData)VanObject_Local;
                // Built once for every status of this file source.
                string Refereerder_Local = MaakRefereerderStringVoorErrorRapportage(VanFileData_Local, FileRefData);

                switch (FileStatus)
                    {
                    case DhDbFileData.DhDbFileStatus.Absoluut:
                        {
                        string AbsPad_Local = BasisPad + FileRefData.NaarFile.FileStr;
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_ABSREF2", DhDbLogSeverity.High, Refereerder_Local + " een absolute filereferentie: [" + AbsPad_Local + "]");
                        break;
                        }
                    case DhDbFileData.DhDbFileStatus.LegeNaam:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_LEEGREF2", DhDbLogSeverity.High, Refereerder_Local + " een lege filereferentie");
                        break;
                    case DhDbFileData.DhDbFileStatus.Wild:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_WILDREF2", DhDbLogSeverity.High, Refereerder_Local + " een niet-toegestane filereferentie: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.DodeRef:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_DODEREF2", DhDbLogSeverity.High, Refereerder_Local + " een niet-bestaande filereferentie: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.Semiwees:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_SEMIWEESREF2", DhDbLogSeverity.High, Refereerder_Local + " een filereferentie waarnaar niet (in)direct vanuit de DB verwezen wordt: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.FoutNaam:
                        DhDbLog.LogError("CHBESTREF_CHKBSTRRE_FOUTNAAMREF2", DhDbLogSeverity.High, Refereerder_Local + " een filereferentie met niet-toegestane naam: [" + NaarFile_Local.FileStr + "]");
                        break;
                    case DhDbFileData.DhDbFileStatus.DubbelGerefereerdeRevitRfaFile:
                        {
                        string Aantallen_Local = MaakAantallenStringVoorDubbelGerefereerdeRevitRfaFileFout(NaarFile_Local);
                        // Reported per referrer, so a family file named by two recipes and one
                        // text file gives three lines: two recipe lines and one text-file line.
                        if (VanFileData_Local.FileReferentieType == eDhDbFileReferentieType.ReceptFile)
                            {
                            DhDbLog.LogError("CHBESTREF_CHKBSTRRE_DBLREFREVRFAFL2", DhDbLogSeverity.High, Refereerder_Local + " een Revit-Rfa filereferentie waarnaar al met een RevitTxtFile wordt verwezen: [" + NaarFile_Local.FileStr + "] (verwijzers: " + Aantallen_Local + ")");
                            }
                        else
                            {
                            DhDbLog.LogAssert(VanFileData_Local.FileReferentieType == eDhDbFileReferentieType.RevitTxtFile, "CHBESTREF_CHKBSTRRE_VANFILTYP");
                            DhDbLog.LogError("CHBESTREF_CHKBSTRRE_DBLREFREVRFAFL3", DhDbLogSeverity.High, "Naar bestand [" + NaarFile_Local.FileStr + "] wordt verwezen door een RevitTxtFile en tevens door EIGs en/of receptfiles (verwijzers: " + Aantallen_Local + ")");
                            }
                        break;
                        }
                    default:
                        DhDbLog.LogAssert(false, "CHBESTREF_CHKBSTRRE_ERRTYP2");
                        break;
                    }
                }
            else
                {
                DhDbLog.LogAssert(false, "CHBESTREF_CHKBSTRRE_VANOBJTP");
                }
            }

        /// <summary>
        /// Builds the start of a message for a file source: a recipe shows its path and place
        /// number, a text file only its path.
        /// </summary>
        private static string MaakRefereerderStringVoorErrorRapportage(DhDbFileData VanFileData, DhDbFileReferentieData FileRefData)
            {
            string Refereerder_Local;
            if (VanFileData.FileReferentieType == eDhDbFileReferentieType.ReceptFile)
                {
                Refereerder_Local = "ReceptFile [" + VanFileData.FileStr + "] gebruikt op plaats " + FileRefData.RangNr.ToString();
                }
            else
                {
                DhDbLog.LogAssert(VanFileData.FileReferentieType == eDhDbFileReferentieType.RevitTxtFile, "CHBESTREF_MKRFSTRVER_VANFILTYP");
                // No place number for a text file, since its one reference always has RangNr 1.
                Refereerder_Local = "RevitTxtFile [" + VanFileData.FileStr + "] is";
                }
            return Refereerder_Local;
            }

        private static string MaakAantallenStringVoorDubbelGerefereerdeRevitRfaFileFout(DhDbFileData NaarFileData)
            {
            string Scheiding_Local = null;
            string EigsStr_Local = null;
            // This builds the referrer counts. For example, two properties and one recipe give
            // "#EIGs=2,#receptfiles=1", and only recipes give "#receptfiles=1".
            if (NaarFileData.AantEigRefereerders != 0)
                {
                EigsStr_Local = "#EIGs=" + NaarFileData.AantEigRefereerders.ToString();
                }
            string ReceptFilesStr_Local = null;
            if (NaarFileData.AantReceptFileRefereerders != 0)
                {
                ReceptFilesStr_Local = "#receptfiles=" + NaarFileData.AantReceptFileRefereerders.ToString();
                if (EigsStr_Local != null)
                    {
                    Scheiding_Local = ",";
                    }
                }
            // Concatenation treats null as empty, so with only properties the result is '#EIGs=2',
            // and with neither count it is an empty string.
            return EigsStr_Local + Scheiding_Local + ReceptFilesStr_Local;
            }

        /// <summary>
        /// Reads one recipe byte by byte and feeds each byte to the multi-tag parser. After an
        /// operation tag it reads the Int32 version and buffers the following bytes until a
        /// filename tag, then counts the hit in Hash under a key of operation, version, quote flag
        /// and length. Both buffers belong to the caller and are reused for every recipe.
        /// </summary>
        private static void ParseReceptFileVoorAnalyse(string BasisPad, string FilePad, AldeRenBinFileParser Parser, Dictionary<long, int> Hash, byte[] ByteBuffer, char[] CharBuffer, ref int AantError)
            {
            int BufferLengte_Local = ByteBuffer.Length;
            int BufferPos_Local = 0;
            // Reset is called first because one parser is shared by all recipes.
            Parser.Reset();

            FileStream fs = null;
            BinaryReader br = null;
            try
                {
                fs = new FileStream(BasisPad + FilePad, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
                long FileLengte_Local = fs.Length;
                long FilePos_Local = 0;
                // Starts at the filename index 3, which is not an operation, so no bytes are
                // buffered before the first operation tag.
                int OperatieIndex_Local = CHBESTREF_PARSE_INDEX_FILENAAM;
                // -1 means no operation is open; it is set to the byte after the version when one
                // opens.
                long StartPos_Local = -1;
                int Versie_Local = -1;
                int AantOperaties_Local = 0;

                while (FilePos_Local < FileLengte_Local)
                    {
                    byte Byte_Local = br.ReadByte();
                    FilePos_Local++;
                    int ZoekStringIndex_Local = Parser.Add(Byte_Local);
                    // Indexes 0..2 are the three operation tags, 3 is the filename tag and 4 is
                    // the plugin tag. This order must match the tag arrays passed to the
                    // DhDbBinFileParser constructors and the CHBESTREF_PARSE_INDEX_* constants.
                    if (ZoekStringIndex_Local >= 0 && ZoekStringIndex_Local < CHBESTREF_PARSE_INDEX_AANTAL_OPERATIES)
                        {
                        // Counts operation tags in this recipe; the plugin message uses it as the
                        // place number.
                        AantOperaties_Local++;
                        BufferPos_Local = 0;
                        OperatieIndex_Local = ZoekStringIndex_Local;
                        // The version follows the operation tag directly. Reading it moves the
                        // stream, so FilePos is taken again from fs.Position to keep the loop
                        // bound correct.
                        Versie_Local = br.ReadInt32();
                        FilePos_Local = fs.Position;
                        StartPos_Local = FilePos_Local;
                        }
                    else if (ZoekStringIndex_Local == CHBESTREF_PARSE_INDEX_FILENAAM)
                        {
                        // A filename tag only counts when an operation is open. After a filename
                        // or plugin hit, OperatieIndex is 3 or 4, so a second filename tag before
                        // a new operation is not counted.
                        if (OperatieIndex_Local < CHBESTREF_PARSE_INDEX_AANTAL_OPERATIES)
                            {
                            long EindPos_Local;
                            int MetQuote_Local;
                            // When the filename tag is reported, only its first four bytes are in
                            // the buffer, because the byte that completes the match is not
                            // buffered. So BufferPos-5 is the byte just before the tag. A quote
                            // there means the stored value is quoted, and the end position moves
                            // back one more byte.
                            if (ByteBuffer[BufferPos_Local - 5] == '"')
                                {
                                // FilePos points just past the tag, so FilePos-5 is the tag's
                                // first byte. For example, with StartPos 100 and FilePos 130, the
                                // length is 24 without a quote and 23 with one.
                                EindPos_Local = FilePos_Local - 5 - 2;
                                MetQuote_Local = 1;
                                }
                            else
                                {
                                EindPos_Local = FilePos_Local - 5 - 1;
                                MetQuote_Local = 0;
                                }
                            long Lengte_Local = EindPos_Local - StartPos_Local;
                            // The key packs four fields into one long: operation index in bits
                            // 24-31, version in bits 16-23, quote flag in bit 8 and length in bits
                            // 0-7. For example, operation 1, version 3, quote 1 and length 20 give
                            // 16777216 + 196608 + 256 + 20 = 16974100. Each field is masked to 8
                            // bits, so a length of 300 is stored as 44 and can share a key with a
                            // real length of 44.
                            long Sleutel_Local = ((OperatieIndex_Local & 0xFF) << 24) | ((Versie_Local & 0xFF) << 16) | (MetQuote_Local << 8) | (Lengte_Local & 0xFF);

                            int Aantal_Local;
                            // The first hit of a key stores 1; later hits raise the stored count.
                            if (Hash.TryGetValue(Sleutel_Local, out Aantal_Local))
                                {
                                Aantal_Local++;
                                Hash[Sleutel_Local] = Aantal_Local;
                                }
                            else
                                {
                                Aantal_Local = 1;
                                Hash.Add(Sleutel_Local, Aantal_Local);
                                }

                            // Only the first five buffers per key are traced, so a key that occurs
                            // thousands of times does not flood the log. The counts in the hash
                            // still include every hit.
                            if (Aantal_Local <= 5)
                                {
                                // Copies BufferPos_Local bytes, at most 200, into the char buffer
                                // of the same size.
                                for (int BufCntr = 0; BufCntr < BufferPos_Local; BufCntr++)
                                    {
                                    byte BufByte_Local = ByteBuffer[BufCntr];
                                    char BufChar_Local;
                                    // This is a printable rendering of the buffer for the trace.
                                    // Bytes 0-9 become '0'-'9' and 10-15 become 'A'-'F', so byte
                                    // 12 shows as 'C'. Other control bytes and bytes above 126
                                    // become '~', and 32-126 are shown as themselves.
                                    if (BufByte_Local <= 9)
                                        {
                                        BufChar_Local = (char)('0' + BufByte_Local);
                                        }
                                    else if (BufByte_Local <= 15)
                                        {
                                        BufChar_Local = (char)('A' + BufByte_Local - 10);
                                        }
                                    else if (BufByte_Local <= 31)
                                        {
                                        BufChar_Local = '~';
                                        }
                                    else if (BufByte_Local <= 126)
                                        {
                                        BufChar_Local = (char)BufByte_Local;
                                        }
                                    else
                                        {
                                        BufChar_Local = '~';
                                        }
                                    CharBuffer[BufCntr] = BufChar_Local;
                                    }
                                // Only the buffered part is turned into text, so stale bytes from
                                // an earlier operation are not shown.
                                string BufferStr_Local = new string(CharBuffer, 0, BufferPos_Local);
                                string Info_Local = "\t" + OperatieIndex_Local.ToString() + "\t" + Versie_Local.ToString() + "\t" + MetQuote_Local.ToString() + "\t" + Lengte_Local.ToString() + "\t" + Aantal_Local.ToString() + "\t";
                                DhDbLog.LogTrace("CHBESTREF_PRSRCFLVA_LOGBUFR", DhDbLogSeverity.Debug, "Buffer [" + Info_Local + "]\t" + BufferStr_Local);
                                }
                            }
                        // Runs after every filename tag, counted or not, and sets OperatieIndex to
                        // 3, so no bytes are buffered until the next operation tag.
                        StartPos_Local = FilePos_Local;
                        BufferPos_Local = 0;
                        OperatieIndex_Local = ZoekStringIndex_Local;
                        }
                    else if (ZoekStringIndex_Local == CHBESTREF_PARSE_INDEX_PLUGIN)
                        {
                        AantError += 1;
                        DhDbLog.LogError("CHBESTREF_PRSRCFLVA_PLUGIN2", DhDbLogSeverity.Warning, "Plugin gebruikt in [" + FilePad + "] op plek " + AantOperaties_Local.ToString());
                        // Sets OperatieIndex to 4, which stops buffering and keeps a following
                        // filename tag from being counted.
                        OperatieIndex_Local = ZoekStringIndex_Local;
                        }
                    else if (OperatieIndex_Local < CHBESTREF_PARSE_INDEX_AANTAL_OPERATIES)
                        {
                        // The buffer holds at most 200 bytes after an operation tag. If no
                        // filename tag shows up within that span, the current operation is dropped
                        // and parsing waits for the next operation tag.
                        if (BufferPos_Local < BufferLengte_Local)
                            {
                            ByteBuffer[BufferPos_Local] = Byte_Local;
                            BufferPos_Local++;
                            }
                        else
                            {
                            // Resetting to index 3 stops buffering until the next operation tag.
                            OperatieIndex_Local = CHBESTREF_PARSE_INDEX_FILENAAM;
                            StartPos_Local = -1;
                            BufferPos_Local = 0;
                            }
                        }
                    }
                }
            catch (Exception e)
                {
                // Any read or parse error aborts the analysis run with the recipe named.
                throw new DhDbException("CHBESTREF_PRSRCFLVA_EXCEP", DhDbLogSeverity.Error, "Fout bij lezen recept " + FilePad, e);
                }
            finally
                {
                // Closing br also closes the stream, so the second close on fs has no further
                // effect.
                if (br != null)
                    {
                    br.Close();
                    }
                if (fs != null)
                    {
                    fs.Close();
                    }
                }
            }

        /// <summary>
        /// Collects one entry per tag hit into DoelFileStrLijst in file order: a lowercased path, a
        /// path ending in a backslash, or null for a refused hit. A read failure counts one error
        /// and returns with the entries added before it.
        /// </summary>
        internal static void ParseReceptFile(string BasisPad, string FilePad, AldeRenBinFileParser Parser, List<string> DoelFileStrLijst, ref int AantError)
            {
            Parser.Reset();

            FileStream fs = null;
            BinaryReader br = null;
            try
                {
                fs = new FileStream(BasisPad + FilePad, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
                long FileLengte_Local = fs.Length;
                long FilePos_Local = 0;
                // Counts every hit, refused ones included; VerwerkReceptFileParseHit uses it as
                // the place number in its messages.
                int RangNr_Local = 0;
                while (FilePos_Local < FileLengte_Local)
                    {
                    byte Byte_Local = br.ReadByte();
                    FilePos_Local++;
                    int ZoekStringIndex_Local = Parser.Add(Byte_Local);
                    if (ZoekStringIndex_Local >= 0)
                        {
                        RangNr_Local++;
                        // The hit is handled by its tag index; the matched tag text is passed
                        // along with it.
                        string DoelFileStr_Local = VerwerkReceptFileParseHit(Parser.ZoekString(ZoekStringIndex_Local), ZoekStringIndex_Local, RangNr_Local, br, FilePad, ref AantError);
                        DoelFileStrLijst.Add(DoelFileStr_Local);
                        // VerwerkReceptFileParseHit reads past the tag, so the file position is
                        // taken again from the stream. Otherwise the loop would stop late, or read
                        // past the end.
                        FilePos_Local = fs.Position;
                        }
                    }
                }
            catch (Exception e)
                {
                // One error per unreadable recipe, including a parse error thrown from
                // VerwerkReceptFileParseHit.
                AantError += 1;
                // An unreadable recipe counts as one error, and the run goes on with the next
                // recipe.
                new DhDbException("CHBESTREF_PRSRCFL_EXCEP", DhDbLogSeverity.Error, "Fout bij lezen recept " + FilePad, e);
                }
            finally
                {
                if (br != null)
                    {
                    br.Close();
                    }
                if (fs != null)
                    {
                    fs.Close();
                    }
                }
            }

        /// <summary>
        /// Reads the fields after a matched operation tag: an Int32 version, a number of skipped
        /// bytes set by operation and version, then a length-prefixed string. Returns the path
        /// lowercased, or null when the version, a plugin tag or an empty value stops processing;
        /// the stream is left where reading stopped, and the caller takes its position from there.
        /// </summary>
        private static string VerwerkReceptFileParseHit(string HitString, int ZoekStringIndex, int RangNr, BinaryReader BReader, string BronFileNaam, ref int AantError)
            {
            string Resultaat_Local = null;
            bool GaDoor_Local = true;
            int AantOverslaanBytes_Local = -1;
            bool IsFileNaamExpressie_Local = true;
            try
                {
                // The version directly follows the tag in the stream.
                int Versie_Local = BReader.ReadInt32();
                switch (ZoekStringIndex)
                    {
                    case CHBESTREF_PARSE_INDEX_OPERATIE_LEES:
                        // Read operations are accepted only in version 2 and skip no bytes.
                        if (Versie_Local == 2)
                            {
                            AantOverslaanBytes_Local = 0;
                            }
                        else
                            {
                            DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_VRSOPER1", DhDbLogSeverity.Error, BronFileNaam + " heeft in OperatieLees Operatie-versie " + Versie_Local.ToString() + " ipv 2 op plek " + RangNr.ToString());
                            AantError += 1;
                            GaDoor_Local = false;
                            }
                        break;
                    case CHBESTREF_PARSE_INDEX_OPERATIE_VOERUIT:
                        // Write-out operations hold a plain path, not a filename expression, so
                        // the value is used as it stands.
                        IsFileNaamExpressie_Local = false;
                        // The number of bytes to skip before the value string depends on the
                        // version: 39 for versions 2 and 5, and 40 for versions 3 and 4. Any other
                        // version stops processing of this hit and counts an error.
                        if (Versie_Local == 2 || Versie_Local == 5)
                            {
                            AantOverslaanBytes_Local = 39;
                            }
                        else if (Versie_Local == 3 || Versie_Local == 4)
                            {
                            AantOverslaanBytes_Local = 40;
                            }
                        else
                            {
                            DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_VRSOPER2", DhDbLogSeverity.Error, BronFileNaam + " heeft in OperatieVoerUit Operatie-versie " + Versie_Local.ToString() + " ipv 2..4 op plek " + RangNr.ToString());
                            AantError += 1;
                            GaDoor_Local = false;
                            }
                        break;
                    case CHBESTREF_PARSE_INDEX_OPERATIE_TABELWAARDE:
                        // Table-value operations are accepted only in version 1 and skip no bytes.
                        if (Versie_Local == 1)
                            {
                            AantOverslaanBytes_Local = 0;
                            }
                        else
                            {
                            DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_VRSOPER3", DhDbLogSeverity.Error, BronFileNaam + " heeft in OperatieTabelWaarde Operatie-versie " + Versie_Local.ToString() + " ipv 1 op plek " + RangNr.ToString());
                            AantError += 1;
                            GaDoor_Local = false;
                            }
                        break;
                    default:
                        DhDbLog.LogAssert(false, "CHBESTREF_VWRCFLPHIT_INDEX");
                        break;
                    }

                if (GaDoor_Local == true && AantOverslaanBytes_Local != 0)
                    {
                    // For example, with 39 bytes skipped, bytes 1 to 14 are compared to the 14 tag
                    // characters; the first difference ends the loop and the hit is kept.
                    byte[] OverslaanBytes_Local = BReader.ReadBytes(AantOverslaanBytes_Local);
                    int PluginTagPos_Local = 0;
                    // This compares the skipped bytes from their second byte onward with the
                    // plugin tag. A full match means the operation is driven by a plugin, and its
                    // file reference is not taken. The tag is 14 characters and 39 or 40 bytes are
                    // skipped, so the index stays in range.
                    while (PluginTagPos_Local < CHBESTREF_PARSE_TAG_PLUGIN.Length && OverslaanBytes_Local[PluginTagPos_Local + 1] == CHBESTREF_PARSE_TAG_PLUGIN[PluginTagPos_Local])
                        {
                        PluginTagPos_Local++;
                        }
                    if (PluginTagPos_Local == CHBESTREF_PARSE_TAG_PLUGIN.Length)
                        {
                        AantError += 1;
                        GaDoor_Local = false;
                        DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_PLUGIN1", DhDbLogSeverity.Warning, "Plugin gebruikt in [" + BronFileNaam + "] op plek " + RangNr.ToString());
                        }
                    }

                string Waarde_Local = null;
                if (GaDoor_Local == true)
                    {
                    // BinaryReader.ReadString reads a 7-bit encoded length followed by that many
                    // bytes of UTF-8 text, the default encoding of the reader made in
                    // ParseReceptFile.
                    Waarde_Local = BReader.ReadString();
                    // Operations that skip no bytes can carry the plugin tag as the start of the
                    // string value itself. That case is caught here instead of in the skipped
                    // bytes.
                    if (AantOverslaanBytes_Local == 0 && Waarde_Local.StartsWith(CHBESTREF_PARSE_TAG_PLUGIN))
                        {
                        AantError += 1;
                        GaDoor_Local = false;
                        DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_PLUGIN2", DhDbLogSeverity.Warning, "Plugin gebruikt in [" + BronFileNaam + "] op plek " + RangNr.ToString());
                        }
                    }

                if (GaDoor_Local == true)
                    {
                    if (IsFileNaamExpressie_Local == true)
                        {
                        // A filename expression can give null and set GaDoor_Local false when it
                        // has no fixed part.
                        Resultaat_Local = VerwerkFileNaamExpressie(Waarde_Local, BronFileNaam, RangNr, ref AantError, ref GaDoor_Local);
                        }
                    else
                        {
                        // Write-out values are taken as they stand, without quote splitting.
                        Resultaat_Local = Waarde_Local;
                        }
                    }

                if (GaDoor_Local == true)
                    {
                    // Every non-empty result is lowercased so it matches the lowercased disk keys
                    // in AlleFileInfoHash.
                    if (String.IsNullOrEmpty(Resultaat_Local))
                        {
                        DhDbLog.LogError("CHBESTREF_VWRCFLPHIT_LEEGREF", DhDbLogSeverity.Error, BronFileNaam + " heeft lege filereferentie op plek " + RangNr.ToString());
                        AantError += 1;
                        GaDoor_Local = false;
                        }
                    else
                        {
                        // For example, 'Data\Img\A.JPG' becomes 'data\img\a.jpg'.
                        Resultaat_Local = Resultaat_Local.ToLower();
                        }
                    }

                // Only a version-2 read operation has a further string and int after the value.
                // When that int is 15, the value gets a trailing backslash, which the caller then
                // treats as a directory reference and turns into a wildcard.
                if (GaDoor_Local == true && ZoekStringIndex == CHBESTREF_PARSE_INDEX_OPERATIE_LEES && Versie_Local == 2)
                    {
                    // For example, 'data\img' with the int 15 becomes 'data\img\', which the
                    // caller logs as a directory reference and expands as 'data\img\*'.
                    BReader.ReadString();
                    if (BReader.ReadInt32() == 15 && Resultaat_Local[Resultaat_Local.Length - 1] != PADSEPARATOR)
                        {
                        Resultaat_Local += "\\";
                        }
                    }
                }
            catch (Exception e)
                {
                // Any read error inside a hit, including reading past the end of the file, aborts
                // with the recipe named.
                throw new DhDbException("CHBESTREF_VWRCFLPHIT_ERRPARSE", DhDbLogSeverity.Error, "Parse-error in " + BronFileNaam, e);
                }
            // Null unless every step passed.
            return Resultaat_Local;
            }

        /// <summary>
        /// Turns a filename expression into a literal path or a pattern with '*'. GaDoor is set
        /// false only when the expression has no fixed part; a null or empty expression leaves
        /// GaDoor as it is.
        /// </summary>
        private static string VerwerkFileNaamExpressie(string FileNaamExpressie, string BronFileNaam, int RangNr, ref int AantError, ref bool GaDoor)
            {
            string Resultaat_Local;
            // A null or empty expression is returned unchanged. The caller then reports it as an
            // empty file reference.
            if (String.IsNullOrEmpty(FileNaamExpressie))
                {
                Resultaat_Local = FileNaamExpressie;
                }
            else
                {
                string Samengesteld_Local = string.Empty;
                // A filename expression is split on double quotes. Quoted parts are fixed text,
                // and any part containing '+' is treated as a computed part and becomes one '*'.
                // For example, "data\a" + x + "b.dwg" gives data\a*b.dwg. Consecutive computed
                // parts produce only one '*'.
                string[] Termen_Local = FileNaamExpressie.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                bool VasteTermGevonden_Local = false;
                bool VorigeTermWild_Local = false;
                for (int TermCntr = 0; TermCntr < Termen_Local.Length; TermCntr++)
                    {
                    string Term_Local = Termen_Local[TermCntr];
                    if (Term_Local.Contains("+"))
                        {
                        if (VorigeTermWild_Local == false)
                            {
                            Samengesteld_Local += FILEWILDCARD_STR;
                            VorigeTermWild_Local = true;
                            }
                        }
                    else
                        {
                        Samengesteld_Local += Term_Local;
                        VasteTermGevonden_Local = true;
                        VorigeTermWild_Local = false;
                        }
                    }

                // An expression made only of computed parts would become a bare "*". That is
                // refused with an error, and the hit returns null.
                if (VasteTermGevonden_Local == false)
                    {
                    DhDbLog.LogError("CHBESTREF_VFLNMXPR_FIXTERM", DhDbLogSeverity.Error, BronFileNaam + " heeft in OperatieLees filenaam-expressie zonder vaste termen: [" + FileNaamExpressie + "] op plek " + RangNr.ToString());
                    AantError += 1;
                    GaDoor = false;
                    Resultaat_Local = null;
                    }
                else
                    {
                    Resultaat_Local = Samengesteld_Local;
                    }
                }
            return Resultaat_Local;
            }

        private void BepaalEnMarkeerBedNmItems(out DhDbItemRec[] BedNmItemRow, out string[] BedNmItemIdRow, out uint[] BedNmHeeftEigMarkRow, out uint[] BedNmEigMaskRow, ref int AantError)
            {
            BedNmItemIdRow = new string[] { "quatano", CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsFoto, CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsLogo, CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsProfiel, CHBESTREF_BEDNM_EIG_ITEM_ID_UitgebreidTonen, CHBESTREF_BEDNM_EIG_ITEM_ID_Url };
            // Each company-profile item has a "has property" bit and, for the file items, a "has
            // file" bit just above it: photo 1/2, logo 4/8, profile 16/32, show-extended 64/128
            // and URL 256. Index 0 is a placeholder that matches the enum value Geen.
            BedNmHeeftEigMarkRow = new uint[] { 0, 1, 4, 16, 64, 256 };
            // These masks cover the bit pair of the file items photo, logo and profile. For
            // example, Mark & 12 == 4 means the logo property exists but has no file.
            BedNmEigMaskRow = new uint[] { 0, 3, 12, 48 };
            BedNmItemRow = new DhDbItemRec[BedNmItemIdRow.Length];

            // The loop starts at 1 to skip the placeholder. An item that passes the checks is
            // marked with its index, so its Mark can later be cast back to DhDbBedNmEigItems.
            for (int ItemCntr = 1; ItemCntr < BedNmItemIdRow.Length; ItemCntr++)
                {
                // new Guid parses the braced string constants at the end of the class.
                Guid ItemId_Local = new Guid(BedNmItemIdRow[ItemCntr]);
                DhDbItemRec ItemRec_Local;
                // TryGetValue leaves ItemRec_Local null on a miss, which the first branch reports.
                HC.MemDbpManager.ItemSet.DHash.TryGetValue(ItemId_Local, out ItemRec_Local);
                if (ItemRec_Local == null)
                    {
                    AantError += 1;
                    DhDbLog.LogError("CHBESTREF_BEPBDNMIT_NOITEM", DhDbLogSeverity.High, "BEDNM-EIG-ITEM " + ((DhDbBedNmEigItems)ItemCntr).ToString() + " bestaat niet, id=" + BedNmItemIdRow[ItemCntr]);
                    }
                else if (ItemRec_Local.ItemType != DhDbItemType.Eigenschap)
                    {
                    AantError += 1;
                    string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                    DhDbLog.LogError("CHBESTREF_BEPBDNMIT_NOTEIGIT", DhDbLogSeverity.High, "Item " + ItemStr_Local + " is geen EIG-ITEM");
                    }
                else if (ItemRec_Local.HoortBijKlasse.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.BedNm)
                    {
                    AantError += 1;
                    string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                    DhDbLog.LogError("CHBESTREF_BEPBDNMIT_DOTERR", DhDbLogSeverity.High, "Item " + ItemStr_Local + " hoort niet bij DOT BEDNM");
                    }
                else
                    {
                    // Only items that pass all three checks fill their slot, so later loops test
                    // for null to skip the rest.
                    BedNmItemRow[ItemCntr] = ItemRec_Local;
                    ItemRec_Local.MarkeerAlsGetal((ushort)ItemCntr);
                    }
                }
            }

        /// <summary>
        /// Clears the marks set by BepaalEnMarkeerBedNmItems; null slots were never marked and are
        /// skipped.
        /// </summary>
        private static void OnmarkeerBedNmItems(DhDbItemRec[] BedNmItemRow)
            {
            for (int ItemCntr = 1; ItemCntr < BedNmItemRow.Length; ItemCntr++)
                {
                DhDbItemRec ItemRec_Local = BedNmItemRow[ItemCntr];
                if (ItemRec_Local != null)
                    {
                    ItemRec_Local.OnMarkeerAlsGetal();
                    }
                }
            }

        /// <summary>
        /// Runs once per property. For a marked item it checks that the property sits on a
        /// sub-object of class BedNm with popularity at most 98, then applies the item's rules and
        /// passes the item's bits to the object's Markeer. ControleerEnOnmarkeerBedNmDos later
        /// tests those bits in the object's Mark.
        /// </summary>
        private static void ControleerBedNmEigEnMarkeerBedNmDo(DhDbEigenschapRec EigRec, Dictionary<string, object> FileSetPerEigenschap, ref int AantError)
            {
            DhDbItemRec ItemRec_Local = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
            // Mark 0 means the item is not one of the checked company-profile items.
            if (ItemRec_Local.Mark == 0)
                {
                return;
                }

            DhDbAlgObjectRec DoRec_Local = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
            // The class is taken from the object, so a property on an object of another class is
            // reported here even though its item belongs to BedNm.
            DhDbKlasseRec KlasseRec_Local = DoRec_Local.GeefKlasseRec();
            if (KlasseRec_Local.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.BedNm)
                {
                AantError += 1;
                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                DhDbLog.LogError("CHBESTREF_CBNEEMDO_KLAS", DhDbLogSeverity.High, "EIG " + ItemStr_Local + " zit in AlgObject " + DoStr_Local + " met foute klasse " + KlasseRec_Local.KlasseBasisRec.KlasseEnum.ToString() + " ipv klasse " + DhDbKlasseEnum.BedNm.ToString());
                return;
                }

            // Item-container sub-objects are skipped without a check and are not marked.
            if (DoRec_Local.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                {
                return;
                }

            if (DoRec_Local.AlgObjectType != DhDbAlgObjectType.Deelobject)
                {
                AantError += 1;
                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                DhDbLog.LogError("CHBESTREF_CBNEEMDO_NOTDO", DhDbLogSeverity.High, "AlgObject die geen deelobject is: " + DoStr_Local + " heeft EIG " + ItemStr_Local);
                return;
                }

            // Objects with popularity above 98 may not carry these properties. The same objects
            // are skipped in the per-DO check and are never marked.
            if (DoRec_Local.Populariteit > 98)
                {
                AantError += 1;
                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                DhDbLog.LogError("CHBESTREF_CBNEEMDO_DOPOP", DhDbLogSeverity.High, "DO " + DoStr_Local + " met populariteit=" + DoRec_Local.Populariteit.ToString() + " heeft EIG " + ItemStr_Local);
                return;
                }

            // The item's mark is the index it got in BepaalEnMarkeerBedNmItems, so it casts back
            // to the enum.
            switch ((DhDbBedNmEigItems)ItemRec_Local.Mark)
                {
                case DhDbBedNmEigItems.BedrijfsFoto:
                    {
                    // The general file-reference rules run first; then every name must have base
                    // name 'bedrijfsfoto' with any extension. For example,
                    // 'data\x\bedrijfsfoto.jpg' passes and 'data\x\foto.jpg' adds one error.
                    ControleerOpFileReferenties(EigRec, DoRec_Local, ItemRec_Local, FileSetPerEigenschap, ref AantError);
                    uint Mark_Local = 1;
                    if (FileSetPerEigenschap.Count != 0)
                        {
                        Mark_Local |= 2;
                        foreach (KeyValuePair<string, object> FileKV_Local in FileSetPerEigenschap)
                            {
                            string FileNaam_Local = FileKV_Local.Key;
                            if (Path.GetFileNameWithoutExtension(FileNaam_Local) != "bedrijfsfoto")
                                {
                                AantError += 1;
                                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                                DhDbLog.LogWarning("CHBESTREF_CBNEEMDO_FILNAMFT", DhDbLogSeverity.Medium, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met filenaam ongelijk [bedrijfsfoto.*]: [" + FileNaam_Local + "]");
                                }
                            }
                        }
                    DoRec_Local.Markeer(Mark_Local);
                    break;
                    }
                case DhDbBedNmEigItems.BedrijfsLogo:
                    {
                    // Same rules as the photo with base name 'bedrijfslogo'; for example,
                    // 'data\x\bedrijfslogo.png' passes.
                    ControleerOpFileReferenties(EigRec, DoRec_Local, ItemRec_Local, FileSetPerEigenschap, ref AantError);
                    uint Mark_Local = 4;
                    if (FileSetPerEigenschap.Count != 0)
                        {
                        Mark_Local |= 8;
                        foreach (KeyValuePair<string, object> FileKV_Local in FileSetPerEigenschap)
                            {
                            string FileNaam_Local = FileKV_Local.Key;
                            if (Path.GetFileNameWithoutExtension(FileNaam_Local) != "bedrijfslogo")
                                {
                                AantError += 1;
                                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                                DhDbLog.LogWarning("CHBESTREF_CBNEEMDO_FILNAMLG", DhDbLogSeverity.Medium, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met filenaam ongelijk [bedrijfslogo.*]: [" + FileNaam_Local + "]");
                                }
                            }
                        }
                    DoRec_Local.Markeer(Mark_Local);
                    break;
                    }
                case DhDbBedNmEigItems.BedrijfsProfiel:
                    {
                    // The general rules run first; then every name must end in .htm or .html.
                    // Path.GetExtension returns the extension with its dot, and names were
                    // lowercased, so '.HTM' in the property text already reads '.htm'.
                    ControleerOpFileReferenties(EigRec, DoRec_Local, ItemRec_Local, FileSetPerEigenschap, ref AantError);
                    uint Mark_Local = 16;
                    if (FileSetPerEigenschap.Count != 0)
                        {
                        Mark_Local |= 32;
                        foreach (KeyValuePair<string, object> FileKV_Local in FileSetPerEigenschap)
                            {
                            string FileNaam_Local = FileKV_Local.Key;
                            string Extensie_Local = Path.GetExtension(FileNaam_Local);
                            if (Extensie_Local != ".htm" && Extensie_Local != ".html")
                                {
                                AantError += 1;
                                string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                                string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                                DhDbLog.LogError("CHBESTREF_CBNEEMDO_FILNAMBP", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met filenaam met extensie ongelijk [.htm/.html]: [" + FileNaam_Local + "]");
                                }
                            }
                        }
                    DoRec_Local.Markeer(Mark_Local);
                    break;
                    }
                case DhDbBedNmEigItems.UitgebreidTonen:
                    {
                    // Bit 64 is set whatever the value, so a present but wrong value still counts
                    // as present in the per-object check.
                    uint Mark_Local = 64;
                    // The show-extended value must be "true" or "false", compared without case.
                    // Only "true" sets bit 128.
                    if (EigRec.Waarde == null)
                        {
                        AantError += 1;
                        string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                        string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                        DhDbLog.LogError("CHBESTREF_CBNEEMDO_BLNOVAL", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft boolean EIG " + ItemStr_Local + " zonder waarde");
                        }
                    else
                        {
                        string Waarde_Local = EigRec.Waarde.ToLower();
                        if (Waarde_Local == "true")
                            {
                            Mark_Local |= 128;
                            }
                        else if (Waarde_Local != "false")
                            {
                            AantError += 1;
                            string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                            string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                            DhDbLog.LogError("CHBESTREF_CBNEEMDO_BLVALERR", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft boolean EIG " + ItemStr_Local + " met foute waarde [" + EigRec.Waarde + "]");
                            }
                        }
                    DoRec_Local.Markeer(Mark_Local);
                    break;
                    }
                case DhDbBedNmEigItems.Url:
                    {
                    // URL presence is marked before the value checks. A null URL is accepted, but
                    // an empty one is an error.
                    DoRec_Local.Markeer(256);
                    if (EigRec.Waarde == null)
                        {
                        break;
                        }
                    if (EigRec.Waarde.Length == 0)
                        {
                        AantError += 1;
                        string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                        string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                        DhDbLog.LogError("CHBESTREF_CBNEEMDO_URLVALLG", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met lege waarde");
                        break;
                        }
                    // Lowercased only for the prefix test; the message shows the value as stored.
                    string Url_Local = EigRec.Waarde.ToLower();
                    if (Url_Local.StartsWith("https://") == false && Url_Local.StartsWith("http://") == false)
                        {
                        AantError += 1;
                        string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                        string ItemStr_Local = ItemRec_Local.MaakItemStr(false, true);
                        DhDbLog.LogError("CHBESTREF_CBNEEMDO_URLVALERR", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met waarde die niet begint met [http(s)://]: [" + EigRec.Waarde + "]");
                        }
                    break;
                    }
                default:
                    DhDbLog.LogAssert(false, "CHBESTREF_CBNEEMDO_ENUMVAL");
                    break;
                }
            }

        /// <summary>
        /// Walks every object of one class-and-type combination, read from fixed positions in the
        /// class and object-type collections, and checks the marks the property loop left. It
        /// returns at once when that combination has no object queue.
        /// </summary>
        private void ControleerEnOnmarkeerBedNmDos(DhDbItemRec[] BedNmItemRow, string[] BedNmItemIdRow, uint[] BedNmHeeftEigMarkRow, uint[] BedNmEigMaskRow, ref int AantError)
            {
            DhDbAlgObjectTypeRec AoTypeRec_Local = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];
            DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec_Local = HC.MemDbpManager.KlasseSet.Verzameling[30].GeefKlasseEnAoTypeRec(AoTypeRec_Local);
            if (KlasseEnAoTypeRec_Local.QOmvatAlgObjecten == null)
                {
                return;
                }

            // The show-extended rule below is applied only when that item was found and valid.
            bool UitgebreidTonenAanwezig_Local = BedNmItemRow[(int)DhDbBedNmEigItems.UitgebreidTonen] != null;
            // This walks the circular queue of objects of this class and type. It stops when it
            // gets back to the head.
            for (DhDbQueueItem QItem_Local = KlasseEnAoTypeRec_Local.QOmvatAlgObjecten.Next; Object.ReferenceEquals(QItem_Local, QItem_Local.QHead) == false; QItem_Local = QItem_Local.Next)
                {
                DhDbAlgObjectRec DoRec_Local = (DhDbAlgObjectRec)QItem_Local.Data;
                if (DoRec_Local.Populariteit > 98)
                    {
                    continue;
                    }

                for (int ItemCntr = 1; ItemCntr < BedNmItemRow.Length; ItemCntr++)
                    {
                    // Every company-profile item that exists must be present on each object in
                    // scope.
                    if (BedNmItemRow[ItemCntr] != null && (DoRec_Local.Mark & BedNmHeeftEigMarkRow[ItemCntr]) == 0)
                        {
                        AantError += 1;
                        string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                        DhDbLog.LogError("CHBESTREF_CEOBMDOS_NOTEIG", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft niet EIG " + ((DhDbBedNmEigItems)ItemCntr).ToString() + " ID=" + BedNmItemIdRow[ItemCntr]);
                        }
                    }

                // For example, Mark 253 is 1+4+8+16+32+64+128: show-extended is true, Mark & 3 is
                // 1, equal to 1, so the photo gives one error, while Mark & 12 is 12 and Mark & 48
                // is 48, so logo and profile pass.
                if (UitgebreidTonenAanwezig_Local == true && (DoRec_Local.Mark & 128) != 0)
                    {
                    // Runs over indexes 1 to 3, the three file items photo, logo and profile.
                    for (int MaskCntr = 1; MaskCntr < BedNmEigMaskRow.Length; MaskCntr++)
                        {
                        // With show-extended true, photo, logo and profile must each refer to a
                        // file. Only the "has property" bit without the "has file" bit is
                        // reported, so a missing property is not reported twice.
                        if (BedNmItemRow[MaskCntr] != null && (DoRec_Local.Mark & BedNmEigMaskRow[MaskCntr]) == BedNmHeeftEigMarkRow[MaskCntr])
                            {
                            AantError += 1;
                            string DoStr_Local = DoRec_Local.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHBESTREF_CEOBMDOS_NOTFILREF", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft " + DhDbBedNmEigItems.UitgebreidTonen.ToString() + "=true, maar heeft geen filereferentie in EIG " + ((DhDbBedNmEigItems)MaskCntr).ToString() + " ID=" + BedNmItemIdRow[MaskCntr]);
                            }
                        }
                    }

                // Marks are cleared per object, so they do not leak into later use of the object
                // records.
                DoRec_Local.OnMarkeer();
                }
            }

        private static void ControleerOpFileReferenties(DhDbEigenschapRec EigRec, DhDbAlgObjectRec DoRec, DhDbItemRec ItemRec, Dictionary<string, object> FileSetPerEigenschap, ref int AantError)
            {
            // No file reference must go with a null value, and file references need a value. At
            // most one file is allowed, and each must have an extension.
            if (FileSetPerEigenschap.Count == 0)
                {
                if (EigRec.Waarde != null)
                    {
                    AantError += 1;
                    string DoStr_Local = DoRec.MaakAlgObjStrMetType();
                    string ItemStr_Local = ItemRec.MaakItemStr(false, true);
                    DhDbLog.LogError("CHBESTREF_COFILREFS_NOREFWELWRD", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " zonder filereferenties maar toch met een waarde: [" + EigRec.Waarde + "]");
                    }
                }
            else
                {
                if (EigRec.Waarde == null)
                    {
                    AantError += 1;
                    string DoStr_Local = DoRec.MaakAlgObjStrMetType();
                    string ItemStr_Local = ItemRec.MaakItemStr(false, true);
                    DhDbLog.LogError("CHBESTREF_COFILREFS_WELREFNOWRD", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met filereferenties maar toch zonder waarde");
                    }
                if (FileSetPerEigenschap.Count > 1)
                    {
                    AantError += 1;
                    string DoStr_Local = DoRec.MaakAlgObjStrMetType();
                    string ItemStr_Local = ItemRec.MaakItemStr(false, true);
                    DhDbLog.LogError("CHBESTREF_COFILREFS_MULTFREF", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met meerdere filereferenties: " + FileSetPerEigenschap.Count.ToString());
                    }
                // Path.HasExtension is false for a name like 'data\x\logo' and for a name ending
                // in a dot.
                foreach (KeyValuePair<string, object> FileKV_Local in FileSetPerEigenschap)
                    {
                    string FileNaam_Local = FileKV_Local.Key;
                    if (Path.HasExtension(FileNaam_Local) == false)
                        {
                        AantError += 1;
                        string DoStr_Local = DoRec.MaakAlgObjStrMetType();
                        string ItemStr_Local = ItemRec.MaakItemStr(false, true);
                        DhDbLog.LogError("CHBESTREF_COFILREFS_FLNOEXT", DhDbLogSeverity.High, "DO " + DoStr_Local + " heeft EIG " + ItemStr_Local + " met filereferentie zonder extensie: [" + FileNaam_Local + "]");
                        }
                    }
                }
            }

        /// <summary>
        /// AantalKeerBezocht starts at 0 and is raised by the file walk each time the folder's key
        /// is met; the check after the walk wants exactly 1.
        /// </summary>
        private sealed class DhDbSpecialDirStatus
            {
            internal int AantalKeerBezocht;
            internal DhDbDiskFileStatus DiskFileStatus;

            internal DhDbSpecialDirStatus(DhDbDiskFileStatus DiskFileStatus)
                {
                this.DiskFileStatus = DiskFileStatus;
                }
            }

        /// <summary>
        /// One entry per path in AlleFileInfoHash, shared by every reference to that path. The
        /// flags and the referrer list combine into the statuses below, which the classification
        /// loop reads.
        /// </summary>
        private sealed class DhDbFileData
            {
            /// <summary>
            /// The lowercased relative path used as the key; for an unresolved reference it is the
            /// reference text as written, which may hold '*' or a full path outside the base.
            /// </summary>
            internal String FileStr;
            /// <summary>
            /// True only for entries made from the disk walk.
            /// </summary>
            internal bool FileBestaat;
            /// <summary>
            /// Set for absolute names outside the base path; such entries are classified as
            /// wildcard paths.
            /// </summary>
            internal bool WildPad;
            /// <summary>
            /// Set directly by a property reference or spread along file references in the
            /// connectivity pass, and never reset.
            /// </summary>
            internal bool DbVerbonden;
            /// <summary>
            /// Set from the WeesFilesNegeren flag of the file's folder; only disk entries can have
            /// it.
            /// </summary>
            internal bool InWeesFilesNegerenDir;
            /// <summary>
            /// A file stays OverigeNietRefererend unless it is classified as a recipe, Revit text
            /// or Revit family file during the disk pass.
            /// </summary>
            internal eDhDbFileReferentieType FileReferentieType = eDhDbFileReferentieType.OverigeNietRefererend;
            internal bool NaamFout;
            /// <summary>
            /// Head of a singly linked list through DhDbFileReferentieData.Next; null means the
            /// entry has no referrer at all.
            /// </summary>
            internal DhDbFileReferentieData FileRefereerdersList;
            /// <summary>
            /// Per-kind referrer counts, raised by the DhDbFileReferentieData constructor; they
            /// feed IsDubbelGerefereerdeRevitRfaFile and its message.
            /// </summary>
            internal int AantEigRefereerders;
            internal int AantReceptFileRefereerders;
            internal int AantRevitTxtFileRefereerders;


            internal DhDbFileData(String FileStr, bool FileBestaat, bool WildPad, bool DbVerbonden, bool InWeesFilesNegerenDir)
                {
                this.FileStr = FileStr;
                this.FileBestaat = FileBestaat;
                this.WildPad = WildPad;
                this.DbVerbonden = DbVerbonden;
                this.InWeesFilesNegerenDir = InWeesFilesNegerenDir;
                // A '%' in a path is treated as a name error. The batch file doubles it when
                // writing.
                this.NaamFout = FileStr.Contains("%");
                }

            internal bool IsWildPad
                {
                get { return (this.WildPad == true); }
                }

            /// <summary>
            /// For example, a reference to 'data\x\gone.jpg' that is not on disk is dead, while an
            /// absolute one outside the base is wild instead.
            /// </summary>
            internal bool IsDodeRef
                {
                get { return (this.WildPad == false && this.FileBestaat == false); }
                }

            /// <summary>
            /// An orphan exists but has no referrer at all. A semi-orphan has referrers, none of
            /// which connects to the DB.
            /// </summary>
            internal bool IsWees
                {
                get { return (this.FileBestaat == true && FileRefereerdersList == null); }
                }

            internal bool IsWeesNietInWeesFilesNegerenDir
                {
                get { return (this.FileBestaat == true && FileRefereerdersList == null && this.InWeesFilesNegerenDir == false); }
                }

            internal bool IsSemiWees
                {
                get { return (this.FileBestaat == true && FileRefereerdersList != null && this.DbVerbonden == false); }
                }

            internal bool IsSemiWeesNietInWeesFilesNegerenDir
                {
                get { return (this.FileBestaat == true && FileRefereerdersList != null && this.DbVerbonden == false && this.InWeesFilesNegerenDir == false); }
                }

            internal bool IsWeesOfSemiWees
                {
                // Covers orphans as well, since DbVerbonden is only set through a property or a
                // referrer, and an orphan has neither.
                get { return (this.FileBestaat == true && this.DbVerbonden == false); }
                }

            internal bool IsWeesOfSemiWeesNietInWeesFilesNegerenDir
                {
                // The test the classification loop uses to pick files for the batch file and the
                // copy folder.
                get { return (this.FileBestaat == true && this.DbVerbonden == false && this.InWeesFilesNegerenDir == false); }
                }

            internal bool IsInWeesFilesNegerenDir
                {
                get { return (this.InWeesFilesNegerenDir); }
                }

            internal bool IsNormaal
                {
                // An existing file with at least one referrer that is connected to the DB;
                // StatusStr reports it as normaal.
                get { return (this.FileBestaat == true && FileRefereerdersList != null && this.DbVerbonden == true); }
                }

            internal bool IsLegeFileNaam
                {
                get { return (FileStr.Length == 0); }
                }

            internal bool IsNaamFout
                {
                get { return (this.NaamFout == true); }
                }

            internal bool IsDubbelGerefereerdeRevitRfaFile
                {
                get
                    {
                    if (FileReferentieType == eDhDbFileReferentieType.RevitRfaFile)
                        {
                        // A family file is double-referenced when a Revit text file refers to it
                        // and at least one property or recipe also does.
                        bool BineenEenEigOfEenRecept = ((this.AantEigRefereerders + this.AantReceptFileRefereerders) != 0);
                        bool OokMinstensEenTxtFile = (AantRevitTxtFileRefereerders != 0);

                        return (BineenEenEigOfEenRecept && OokMinstensEenTxtFile);
                        }
                    else
                        {
                        return false;
                        }
                    }
                }

            internal string StatusStr
                {
                get
                    {
                    // Status precedence is wildcard, then missing (empty name or absent), orphan,
                    // normal and semi-orphan.
                    return IsWildPad ? "wild" : (this.FileBestaat == false) ? FileStr.Length == 0 ? "legenaam" : "afwezig" : (this.FileRefereerdersList == null) ? "wees" : (this.DbVerbonden == true) ? "normaal" : "semiwees";
                    }
                }

            /// <summary>
            /// These are flag values, but a status is always passed on its own when reporting.
            /// </summary>
            [Flags]
            internal enum DhDbFileStatus
                {
                Normaal = 0x0,
                Wild = 0x1,
                LegeNaam = 0x2,
                DodeRef = 0x4,
                Wees = 0x8,
                Semiwees = 0x10,
                FoutNaam = 0x20,
                DubbelGerefereerdeRevitRfaFile = 0x40,
                Absoluut = 0x80
                };
            }

        /// <summary>
        /// One edge from a source, a property record or a file entry, to a target file entry.
        /// RangNr is the 1-based place of the reference within its source.
        /// </summary>
        private sealed class DhDbFileReferentieData
            {
            internal object VanObject;
            internal int RangNr;
            internal DhDbFileData NaarFile;
            /// <summary>
            /// Set for references written with '*' or to a folder; shown in the wildcard column of
            /// the referenced-files logs.
            /// </summary>
            internal bool IsWildCardReferentie;
            /// <summary>
            /// The next referrer of the same target, or null at the end of the list.
            /// </summary>
            internal DhDbFileReferentieData Next;

            /// <summary>
            /// RangNr must be at least 1, and the source is a property record or a file record.
            /// With ZetInRefLijst the reference is put at the head of the target's list, so
            /// referrers are listed newest first.
            /// </summary>
            internal DhDbFileReferentieData(object VanObject, int RangNr, DhDbFileData NaarFile, bool IsWildCardReferentie, bool ZetInRefLijst)
                {
                DhDbLog.LogAssert(RangNr > 0, "OPDHCFRFD_CTR_RANGNR");
                DhDbLog.LogAssert(NaarFile != null, "OPDHCFRFD_CTR_NAARNULL");
                DhDbLog.LogAssert(VanObject != null, "OPDHCFRFD_CTR_VANNULL");
                DhDbLog.LogAssert(VanObject is DhDbEigenschapRec || VanObject is DhDbFileData, "OPDHCFRFD_CTR_VANOBJTP");

                this.VanObject = VanObject;
                this.RangNr = RangNr;
                this.NaarFile = NaarFile;
                this.IsWildCardReferentie = IsWildCardReferentie;
                if (ZetInRefLijst == true)
                    {
                    Next = NaarFile.FileRefereerdersList;
                    NaarFile.FileRefereerdersList = this;

                    if (VanObject is DhDbEigenschapRec)
                        {
                        NaarFile.AantEigRefereerders += 1;
                        }
                    else
                        {
                        // File referrers must be recipe or Revit text files. Counting by type
                        // feeds the double-reference check.
                        var VanFile_Local = (DhDbFileData)VanObject;
                        if (VanFile_Local.FileReferentieType == eDhDbFileReferentieType.ReceptFile)
                            {
                            NaarFile.AantReceptFileRefereerders += 1;
                            }
                        else
                            {
                            DhDbLog.LogAssert(VanFile_Local.FileReferentieType == eDhDbFileReferentieType.RevitTxtFile, "OPDHCFRFD_CTR_VANFILTYP");
                            NaarFile.AantRevitTxtFileRefereerders += 1;
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Records one property that named the same file more than once, with the number of surplus
        /// names.
        /// </summary>
        private sealed class DhDbOvertolligeEigFileRef
            {
            internal DhDbEigenschapRec EigRec;
            internal int AantOvertolligeRefs;

            internal DhDbOvertolligeEigFileRef(DhDbEigenschapRec EigRec, int AantOvertolligeRefs)
                {
                this.EigRec = EigRec;
                this.AantOvertolligeRefs = AantOvertolligeRefs;
                }
            }

        /// <summary>
        /// These flags are combined down the directory tree with Union.
        /// </summary>
        [Flags]
        private enum DhDbDiskFileStatus
            {
            Onbepaald = 0x0,
            /// <summary>
            /// The folder and its whole subtree are skipped by the file walk.
            /// </summary>
            FilesNegeren = 0x1,
            /// <summary>
            /// Files are listed, but orphans in this subtree are neither reported, deleted nor
            /// copied.
            /// </summary>
            WeesFilesNegeren = 0x2,
            /// <summary>
            /// Files get the extension and depth checks for the family folder.
            /// </summary>
            RevitFile = 0x4,
            /// <summary>
            /// Files must have the extension .dhg.
            /// </summary>
            CadFile = 0x8,
            /// <summary>
            /// Files are walked and listed but get no entry in AlleFileInfoHash.
            /// </summary>
            FilesNegerenMaarWelInventariseren = 0x10
            }

        /// <summary>
        /// One file found by the walk: its relative lowercased path, the depth of its folder below
        /// the data root and the flags inherited from special folders above it.
        /// </summary>
        private sealed class DhDbDiskFileInfo
            {
            internal String FilePad;
            internal int Diepte;
            internal DhDbDiskFileStatus DiskFileStatus;

            internal DhDbDiskFileInfo(String FilePad, int Diepte, DhDbDiskFileStatus DiskFileStatus)
                {
                this.FilePad = FilePad;
                this.Diepte = Diepte;
                this.DiskFileStatus = DiskFileStatus;
                }
            }

        /// <summary>
        /// This enum lists the referenced-file logs in the same order as the writer array.
        /// </summary>
        private enum DhDbReferentieFileEnum
            {
            GerefereerdeFiles,
            CadReferenties,
            BestekReferenties,
            ReceptReferenties,
            OverigReferenties
            };

        /// <summary>
        /// ReceptFile and RevitTxtFile are the only types that can be the source of a file-to-file
        /// reference.
        /// </summary>
        private enum eDhDbFileReferentieType
            {
            ReceptFile,
            RevitTxtFile,
            OverigeNietRefererend,
            RevitRfaFile
            }

        /// <summary>
        /// Values 1 to 5 match the item array indexes; Geen is 0, the same value as an unmarked
        /// item in ControleerBedNmEigEnMarkeerBedNmDo.
        /// </summary>
        private enum DhDbBedNmEigItems
            {
            Geen,
            BedrijfsFoto,
            BedrijfsLogo,
            BedrijfsProfiel,
            UitgebreidTonen,
            Url
            };
        #endregion Methoden HealthCheck

        #region Constanten

        // Logging
        private static bool CHBESTREF_LOG_INFO_SPECIALDIRS = false;

        // BAT-file
        private const char PADSEPARATOR = '\\';
        private const char FILEEXTENSIEPUNT = '.';
        private const char FILEWILDCARD = '*';
        /// <summary>
        /// The string form of FILEWILDCARD, for Contains and for appending to references.
        /// </summary>
        private const String FILEWILDCARD_STR = @"*";
        /// <summary>
        /// Chooses the helper-batch form with pushd and popd over a plain del line per file; config
        /// byte 1 can change it.
        /// </summary>
        private static bool CHBESTREF_WEZENFILES_WEGGOOIEN_MET_PUSHD_POPD = true;

        // Log-debug
        private static bool CHBESTREF_MAAK_TEKSTFILE_MET_RECEPT_PARSE_RESULTATEN = true;
        /// <summary>
        /// Config bytes 3, 4 and 5 drive these three switches.
        /// </summary>
        private static bool CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES = true;
        private static bool CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_NIET_IN_WEESFILESNEGEREN_DIRS = false;
        private static bool CHBESTREF_MAAK_TEKSTFILE_MET_LIJST_GEREFEREERDE_FILES_INCL_WEZEN_IN_WEESFILESNEGEREN_DIRS = false;

        // Mode
        private static bool CHBESTREF_GEBRUIK_FILES_VAN_BOUWKUNDIGEN_OP_NETWERK = false;
        /// <summary>
        /// By default references come from the callback and no analysis is done; config bytes 6 to
        /// 9 can change these switches.
        /// </summary>
        private static bool CHBESTREF_GEBRUIK_CALLBACK_RECEPTEN_PARSER = true;
        private static bool CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN = false;
        private static bool CHBESTREF_INVENTARISEER_PARSE_INFO_IN_RECEPTEN_MET_DETECTEREN_PLUGINS = true;

        // Recept-parsing-constanten
        private const int CHBESTREF_PARSE_INDEX_AANTAL_OPERATIES = 3;
        /// <summary>
        /// Indexes 0 to 2 must match the order of the operation tags in the parser arrays, and 3
        /// and 4 follow them.
        /// </summary>
        private const int CHBESTREF_PARSE_INDEX_OPERATIE_LEES = 0;
        private const int CHBESTREF_PARSE_INDEX_OPERATIE_VOERUIT = 1;
        private const int CHBESTREF_PARSE_INDEX_OPERATIE_TABELWAARDE = 2;
        private const int CHBESTREF_PARSE_INDEX_FILENAAM = 3;
        private const int CHBESTREF_PARSE_INDEX_PLUGIN = 4;
        private const string CHBESTREF_PARSE_TAG_OPERATIE_LEES = "FenteNia.DhReOperatieLees";
        private const string CHBESTREF_PARSE_TAG_OPERATIE_VOERUIT = "FenteNia.DhReOperatieVoerUit";
        private const string CHBESTREF_PARSE_TAG_OPERATIE_TABELWAARDE = "FenteNia.DhReOperatieTabelWaarde";
        /// <summary>
        /// The filename tag is 5 characters long, which is where the 5 in the position offsets of
        /// ParseReceptFileVoorAnalyse comes from.
        /// </summary>
        private const string CHBESTREF_PARSE_TAG_FILENAAM = @"Data\";
        /// <summary>
        /// 14 characters, compared against the skipped bytes and against the start of string values
        /// in VerwerkReceptFileParseHit.
        /// </summary>
        private const string CHBESTREF_PARSE_TAG_PLUGIN = "FenteNiaPlugin";

        // Bedrijfsprofiel-parsing-constanten
        private const String CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsFoto = @"{c64a4b03-2607-44ca-81d9-c8a732eba1ba}";
        private const String CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsLogo = @"{b1912c20-b535-4fb3-84f4-5b544895935a}";
        private const String CHBESTREF_BEDNM_EIG_ITEM_ID_BedrijfsProfiel = @"{783d0f70-57e7-4bef-9560-a3576aeb37c0}";
        private const String CHBESTREF_BEDNM_EIG_ITEM_ID_UitgebreidTonen = @"{3888918d-8e41-4c82-b52e-a465ef4db7e7}";
        private const String CHBESTREF_BEDNM_EIG_ITEM_ID_Url = @"{63aff02c-284c-4acc-a5a7-a98ecf0ba546}";

        // Config-file
        private const int AANTAL_CONFIGFILE_SETTINGS = 10;

        #endregion Constanten
        }
    }
