using LorsaLin;
using DorviNo;
using DhDbData.HealthChecks;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten.AlgObject;
using DhDbData.Opdrachten.DeelobjectItemRelatie;
using DhDbData.Opdrachten.DeelobjectRelatie;
using DhDbData.Opdrachten.Eigenschap;
using DhDbData.Opdrachten.Item;
using DhDbData.Opdrachten.OpbouwItemRelatie;
using DhDbData.Opdrachten.OpbouwRelatie;
using System;
using System.Collections.Generic;
using System.Web;


namespace DhDbData
  {
  /// <summary>Mergt geselecteerde AlgObjecten met hun eigenschappen, relaties en gerefereerde files van een bron-DB naar een doel-DB</summary>
  internal class DhDbDatabaseMergeTool
    {
    /// <summary>
    /// Names used in log lines and close messages to tell the two databases apart; they are also
    /// passed to the Kluis2 open call as the database log name.
    /// </summary>
    private const string                            BronDbLogNaam                      = "Bron-DB";
    private const string                            DoelDbLogNaam                      = "Doel-DB";
    /// <summary>
    /// Value BedrijfBoStartpunt takes when the current top-level entry is not a company BO;
    /// VindEnVerwerkBedrijfBijProduct compares AlgObject Ids against it.
    /// </summary>
    private static readonly Guid                    BEDRIJF_BO_STARTPUNT_QUATANO           = Guid.Empty;
    /// <summary>
    /// Session id passed when the partition mutation series of a real run is opened and closed.
    /// </summary>
    private static readonly Guid                    PARTITIE_WRITER_SESSIE_ID          = Guid.Empty;
    /// <summary>
    /// Separator used for every relative path in this class; database and data paths passed in must
    /// not end with it, while the base paths built here always do.
    /// </summary>
    private const           char                    PADSEPARATOR                       = '\\';
    /// <summary>
    /// Appended to a recipe reference that names a directory, so that the wildcard expansion picks
    /// up the files under it.
    /// </summary>
    private const           string                  FILEWILDCARD                       = "*";
    /// <summary>
    /// Prefix of the log subdirectory that receives copies of mutated files; a timestamp from
    /// DhDbTools.GeefTimeStampYMDHM is added, and a run stops if that directory already exists.
    /// </summary>
    private const           string                  DIR_KOPIE_MUTATIEFILES              = "MergeFiles_"; 
    private const           DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PARTITIE_WRITER_GROEP = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma;
    /// <summary>
    /// Number of config bytes RegelTuningDoorConfigFile asks for; indices 0 to 4 map to the five
    /// tuning flags below, in declaration order.
    /// </summary>
    private const           int                     AANTAL_CONFIGFILE_SETTINGS         = 5;
    /// <summary>
    /// Bit flags in the Mark field of source AlgObject records: bit 1 is set on entering
    /// VerwerkAlgObject, bit 2 on leaving it, and 3 covers both for the reset at the end of a run.
    /// Start set without done means the record is still on the recursion path.
    /// </summary>
    private const           uint                    AO_MARKERING_START_VERWERKING      = 1;
    private const           uint                    AO_MARKERING_VERWERKT              = 2;
    private const           uint                    AO_MARKERINGEN_ALLE                = 3;
    /// <summary>
    /// Same two-bit scheme for source items, kept in a ushort Mark.
    /// </summary>
    private const           ushort                  ITEM_MARKERING_START_VERWERKING    = 1;
    private const           ushort                  ITEM_MARKERING_VERWERKT            = 2;
    private const           ushort                  ITEM_MARKERINGEN_ALLE              = 3;
    /// <summary>
    /// Static, so only the first merge in the process passes true to DhDbLog.SwitchLog; later
    /// instances pass false.
    /// </summary>
    private static          bool                    EersteRun                          = true;

    // Tuning, eventueel te wijzigen via de config-file
    private static          bool                    GEBRUIK_CALLBACK_RECEPTEN_PARSER   = true;
    /// <summary>
    /// When off, the whole file phase of a run is skipped; the database phase still runs.
    /// </summary>
    private static          bool                    FILES_VERWERKEN                    = true;
    /// <summary>
    /// When set, target mutations are only verified against the in-memory sets, as in a dry run,
    /// and no partition writer role or mutation series is requested.
    /// </summary>
    private static          bool                    VERHINDER_MUTEREN_DOELDBP          = false;
    /// <summary>
    /// When set, files are compared and counted but not copied into the target; a real run still
    /// makes local copies of the files that would be mutated.
    /// </summary>
    private static          bool                    VERHINDER_MUTEREN_DOELFILES        = false;
    /// <summary>
    /// Only together with a real run does this make MergeDatabasesEnFiles reserve a timestamped log
    /// subdirectory and MergeFileZonodig copy each file to be mutated into it.
    /// </summary>
    private static          bool                    MUTATIEFILES_LOKAAL_KOPIEREN       = true;

    /// <summary>
    /// Open partitions, set by OpenMergeDbp; CloseMergeDbs checks each for null because opening can
    /// fail halfway.
    /// </summary>
    private        DhDbDBPartitie                   BronDbp;
    private        DhDbDBPartitie                   DoelDbp;
    /// <summary>
    /// Absolute base paths ending in PADSEPARATOR; a relative file reference is appended to them to
    /// get the source and target file paths.
    /// </summary>
    private        string                           BronBasisPad;
    private        string                           DoelBasisPad;
    /// <summary>
    /// The data directory name, lowercased, without and with its trailing separator; every accepted
    /// file reference must start with DataPadRelatief.
    /// </summary>
    private        string                           DataPadRelatiefZonderScheider;
    private        string                           DataPadRelatief; 
    /// <summary>
    /// IsDryRun selects verification instead of mutation; RunTypeStr is Dry or Merge, and
    /// RunTypeEnObjStr adds the tag of the current top-level entry for log context.
    /// </summary>
    private        bool                             IsDryRun;
    private        string                           RunTypeStr;
    private        string                           RunTypeEnObjStr;
    private        string                           KopieenVanMutatieFilesPad;
    /// <summary>
    /// Id of the company BO that the current top-level entry started from, so that
    /// VindEnVerwerkBedrijfBijProduct does not walk back into it.
    /// </summary>
    private        Guid                             BedrijfBoStartpunt                 = BEDRIJF_BO_STARTPUNT_QUATANO;
    /// <summary>
    /// Whether the source holds the company-to-product item; without it
    /// VindEnVerwerkBedrijfBijProduct does nothing.
    /// </summary>
    private        bool                             AssortimentItemBestaat;
    /// <summary>
    /// Passed to every DhDbAlgObject built for copying or comparing; it is taken from the source
    /// and must match the target.
    /// </summary>
    private        bool                             CylebexInfoMeenemen;
    /// <summary>
    /// File-handling errors in one run; they are counted and logged but do not stop the run.
    /// </summary>
    private        int                              AantFileError;
    /// <summary>
    /// Passed to MarkeerAlsNodig so that marked source records are collected and can all be
    /// unmarked in the run's finally block.
    /// </summary>
    private        List<DhDbAlgObjectRec>           VerwerkteBronAlgObjecten;
    private        List<DhDbItemRec>                VerwerkteBronItems;
    /// <summary>
    /// Every referenced file, keyed by its relative path; lookups here make sure each file, and so
    /// each recipe, is administered once.
    /// </summary>
    private        Dictionary<string, DhDbFileInformatie> FileDHash;
    /// <summary>
    /// Recipe files found so far; CompleteerEnMergeFiles walks it by index while it is still
    /// growing.
    /// </summary>
    private        List<DhDbFileInformatie>         ReceptFileList;
    /// <summary>
    /// Mutation count per top directory under the data directory, filled only for files that will
    /// be mutated.
    /// </summary>
    private        Dictionary<string, DhDbTopDirFileMutatieGegevens> TopDirFileMutaties;
    /// <summary>
    /// Receives the references of one recipe at a time and is cleared before each parse.
    /// </summary>
    private        List<string>                     FileRefsInReceptList               = new List<string>(100);
    /// <summary>
    /// One-slot list reused for a reference without a wildcard, so no list is allocated per
    /// reference; its only element is overwritten each time.
    /// </summary>
    private        List<string>                     SingleFileRefExpandStrList         = new List<string>(1);
    private        DhDbFilesInEigenschapParser      FilesInEigenschapParser;
    private        DhDbFilesInReceptFileParser      FilesInReceptFileParser;

    /// <summary>
    /// Application callback that lists the files used in a recipe; it is required when
    /// GEBRUIK_CALLBACK_RECEPTEN_PARSER is on, and otherwise FilesInReceptFileParser is used.
    /// </summary>
    private        DhDbDataManager.DhDbGeefGebruikteBestandenInRecept GeefGebruikteBestandenInRecept;

    // REUSE variables
    private        DhDbEigenschapKeyRec             EigKeyRecREUSE;
    /// <summary>
    /// Key records reused for hash lookups to avoid an allocation per lookup; each use fills one
    /// and looks it up at once, before any recursive call can fill it again.
    /// </summary>
    private        AldeRenOpbouwRelatieKeyRec          OrKeyRecREUSE;
    private        DhDbOpbouwItemRelatieKeyRec      OirKeyRecREUSE;
    private        DhDbDeelobjectRelatieKeyRec      DorKeyRecREUSE;
    private        DhDbDeelobjectItemRelatieKeyRec  DoirKeyRecREUSE;

    /// <summary>
    /// Counter per top directory; it starts at 1 because it is created for the first mutation seen
    /// there.
    /// </summary>
    private class DhDbTopDirFileMutatieGegevens
      {
      internal int AantalFileMutaties = 1;
      }

    /// <summary>
    /// Entry of the ordered work list: the source record, whether it was requested as a company BO,
    /// and a tag (MI, AB or the request index) shown in the log context.
    /// </summary>
    private class DhDbAlgObjectInfo
      {
      internal DhDbAlgObjectRec AoRec;
      internal bool             IsBedrijfBo;
      internal string           Tag;
      internal DhDbAlgObjectInfo(DhDbAlgObjectRec AoRec, bool IsBedrijfBo, string Tag)
        {
        this.AoRec        = AoRec;
        this.IsBedrijfBo  = IsBedrijfBo;
        this.Tag          = Tag;
        }
      }
    /// <summary>
    /// Kind of AlgObject a recursive call expects; VerwerkAlgObject asserts that it matches the
    /// record type, and Onbepaald, used by top-level calls, skips that check.
    /// </summary>
    private enum DhDbAlgObjectTypeGroep : int
      {
      Onbepaald           = 0,                                                 // Niet gezet
      ItemcontainerAlgObject                                                   // AlgObject van een Itemcontainer
      , ModelInfo                                                              // AlgObject van het ModelInfo-BO
      , Overig                                                                 // Overige AlgObjects, m.n. BO (en superieur), DO, inst-BO
      }

    #region DhDbFileInformatie, File-administratie
    /// <summary>
    /// Bookkeeping for one referenced file: who refers to it, and whether it is a recipe that must
    /// be parsed in turn. Only the first parent eigenschap and the first parent file are kept in
    /// full; later parents only raise the counters.
    /// </summary>
    private class DhDbFileInformatie
      {
      /// <summary>
      /// A file counts as a recipe when the extension returned by DhDbFiler.PathGetExtension equals
      /// this value; the string comparison is case sensitive.
      /// </summary>
      private const string    RECEPT_FILE_EXTENSIE   = ".dhr";

      internal string                FileStr;
      internal bool                  IsReceptFile;        // Recept-file (wordt zelf ook op filereferenties geparset)
      internal DhDbEigenschapRec     OuderEigRec;
      internal int                   OuderEigRangNr;
      internal string                OuderEigRecStr;
      internal int                   AantOuderEig;         // Totaal aantal Eigs met file-ref(s) naar het bestand
      internal DhDbFileInformatie    OuderFile;
      internal int                   OuderFileRangNr;
      internal int                   AantOuderFile;        // Totaal aantal files met file-ref(s) naar het bestand
      internal string                OngeexpandeerdeOuderFileStr;  // Null, anders file met wildcard-file-ref

      /// <summary>
      /// IsReceptFile is fixed here from the extension; parents are added afterwards through the
      /// VoegToe methods.
      /// </summary>
      internal DhDbFileInformatie(string FileStr)
        {
        this.FileStr  = FileStr;
        string Ext    = DhDbFiler.PathGetExtension(FileStr, false); 
        IsReceptFile  = Ext == RECEPT_FILE_EXTENSIE;
        }

      /// <summary>
      /// Keeps the first parent eigenschap with its position and label; each later call only
      /// increments AantOuderEig, so two references in one eigenschap count twice.
      /// </summary>
      internal void VoegToeOuderEigenschap(DhDbEigenschapRec OuderEigRec, int OuderEigRangNr, string OuderEigRecStr)
        {
        if (this.OuderEigRec == null)
          {
          DhDbLog.LogAssert(AantOuderEig == 0, "DBMERGETLFI_VTODREIG_NODREIG");
          this.OuderEigRec    = OuderEigRec;
          this.OuderEigRangNr = OuderEigRangNr;
          this.OuderEigRecStr = OuderEigRecStr;
          AantOuderEig        = 1;
          }
        else
          AantOuderEig++;
        }

      /// <summary>
      /// Same scheme for parent files; OngeexpandeerdeOuderFileStr is non-null only when the first
      /// parent file reached this file through a wildcard.
      /// </summary>
      internal void VoegToeOuderFile(DhDbFileInformatie OuderFile, int OuderFileRangNr, string OngeexpandeerdeOuderFileStr)
        {
        if (this.OuderFile == null)
          {
          DhDbLog.LogAssert(AantOuderFile == 0, "DBMERGETLFI_VTODRFIL_NODRFIL");
          this.OuderFile                 = OuderFile;
          this.OuderFileRangNr           = OuderFileRangNr;
          this.OngeexpandeerdeOuderFileStr = OngeexpandeerdeOuderFileStr;
          AantOuderFile                  = 1;
          }
        else
          AantOuderFile++;
        }

      /// <summary>
      /// Builds the parent text used in file log lines, preferring the eigenschap parent. Example:
      /// a file first found at position 2 of an eigenschap and referenced by 3 eigenschappen and 1
      /// recipe gives OuderEig=&lt;label&gt;,plek=2,#ouder=3|1; a file known only through a recipe
      /// wildcard gets (wc) after its position.
      /// </summary>
      internal string GeefOuderString()
        {
        string Str;
        string AantStr = ",#ouder=" + AantOuderEig.ToString() + "|" + AantOuderFile.ToString();
        if (OuderEigRec != null)
          Str = "OuderEig=" + OuderEigRecStr + ",plek=" + OuderEigRangNr.ToString() + AantStr;
        else
          {
          // Every entry is created together with a first parent, so an entry without a parent
          // eigenschap must have a parent file.
          DhDbLog.LogAssert(OuderFile != null, "DBMERGETLFI_GFBRNSTR_NBRNFIL");
          Str = "OuderFile=[" + OuderFile.FileStr + "],plek=" + OuderFileRangNr.ToString();
          if (OngeexpandeerdeOuderFileStr != null)
            Str += "(wc)";
          Str += AantStr;
          }

        return Str;
        }
      }
    #endregion

    #region DhDbFilesInEigenschapParser, parsen filereferenties (plaatjes, recepten) in waarden van eigenschappen
    /// <summary>Fly-weight object dat filereferenties in eigenschappen parset</summary>
    private class DhDbFilesInEigenschapParser
      {
      /// <summary>
      /// A reference is the text between the opening marker BestandsNaam=" and the next double
      /// quote.
      /// </summary>
      private const string MARKER_FILEREF_BEGIN    = "BestandsNaam=\"";
      private const string MARKER_FILEREF_EIND     = "\"";
      private static readonly int MARKER_FILEREF_BEGIN_LEN = MARKER_FILEREF_BEGIN.Length;
      private static readonly int MARKER_FILEREF_EIND_LEN  = MARKER_FILEREF_EIND.Length;

      /// <summary>
      /// Owning tool, used for FileDHash, ReceptFileList, DataPadRelatief and the log context.
      /// </summary>
      private DhDbDatabaseMergeTool
                              DatabaseMergeTool;

      internal DhDbFilesInEigenschapParser(DhDbDatabaseMergeTool DatabaseMergeTool)
        {
        this.DatabaseMergeTool  = DatabaseMergeTool;
        }

      /// <summary>
      /// Scans FlexData left to right for each marker pair and administers every valid reference;
      /// AantError is the tool's file-error count. RangNr counts every marker, rejected ones
      /// included, so logged positions follow the order in the data. Example with data directory
      /// name x: BestandsNaam="X\A&amp;amp;B.png" becomes x\a&amp;b.png after decoding and
      /// lowercasing, starts with x\ and is administered.
      /// </summary>
      internal void ParseFilesInEigenschap(DhDbEigenschapRec EigRec, string EigRecStr, ref int AantError)
        {
        string FlexData = EigRec.FlexData;
        DhDbLog.LogAssert(FlexData != null, "DBMERGETLFEP_PRSFLSIEIG_FLEXNULL");
        int StartPos        = 0;
        bool DoorgaanMetParsen = true;

        int RangNr = 0;
        while (DoorgaanMetParsen)
          {
          int LinkerMarkeringPos = FlexData.IndexOf(MARKER_FILEREF_BEGIN, StartPos);
          if (LinkerMarkeringPos >= 0)
            {
            RangNr++;
            // StartPos moves past the opening marker before the closing quote is searched, so the
            // quote inside the marker is never taken as the end.
            StartPos                = LinkerMarkeringPos + MARKER_FILEREF_BEGIN_LEN;
            int RechterMarkeringPos = FlexData.IndexOf(MARKER_FILEREF_EIND, StartPos);
            DhDbLog.LogAssert(RechterMarkeringPos > 0, "DBMERGETLFEP_PRSFLSIEIG_STREND");

            string FileStr       = FlexData.Substring(StartPos, RechterMarkeringPos - StartPos);
            // StartPos moves past the closing quote before the empty check, so the continue below
            // resumes after this reference instead of finding it again.
            StartPos            = RechterMarkeringPos + MARKER_FILEREF_EIND_LEN;

            if (FileStr.Length == 0)
              {
              DhDbLog.LogError("DBMERGETLFEP_PRSFLSIEIG_LEEGFLRF", DhDbLogSeverity.Error,
                                DatabaseMergeTool.RunTypeEnObjStr, "EIG " + EigRecStr + " heeft lege filereferentie op plek " + RangNr.ToString());
              AantError++;
              continue;
              }

            // References are HTML-encoded in FlexData; decoding and lowercasing give the key form
            // used in FileDHash, so case variants of one path share one entry.
            FileStr = HttpUtility.HtmlDecode(FileStr);
            FileStr = FileStr.ToLower();                                       // Kleine letters

            // DataPadRelatief is lowercased as well, so after the lowercasing above this prefix
            // test ignores the case of the original reference.
            if (FileStr.StartsWith(DatabaseMergeTool.DataPadRelatief))
              AdministreerFileRefUitEigenschap(FileStr, EigRec, RangNr, EigRecStr);
            else
              {
              DhDbLog.LogError("DBMERGETLFEP_PRSFLSIEIG_FLRFSTART", DhDbLogSeverity.Error,
                                DatabaseMergeTool.RunTypeEnObjStr, "EIG " + EigRecStr + " heeft filereferentie die niet start met [" + DatabaseMergeTool.DataPadRelatief +
                                                                   "] op plek " + RangNr.ToString() + ": [" + FileStr + "]");
              AantError++;
              }
            }
          else
            DoorgaanMetParsen = false;
          }
        }

      /// <summary>
      /// Adds a parent to an existing entry or creates a new one; a new recipe entry is also queued
      /// in ReceptFileList so the file phase will parse it.
      /// </summary>
      private void AdministreerFileRefUitEigenschap(string FileStr, DhDbEigenschapRec EigRec, int RangNr, string EigRecStr)
        {
        DhDbFileInformatie Fi;
        if (DatabaseMergeTool.FileDHash.TryGetValue(FileStr, out Fi))
          {
          Fi.VoegToeOuderEigenschap(EigRec, RangNr, EigRecStr);
          return;
          }

        Fi = new DhDbFileInformatie(FileStr);
        Fi.VoegToeOuderEigenschap(EigRec, RangNr, EigRecStr);
        DatabaseMergeTool.FileDHash.Add(FileStr, Fi);
        if (Fi.IsReceptFile)
          DatabaseMergeTool.ReceptFileList.Add(Fi);
        }
      }
      #endregion

      #region DhDbFilesInReceptFileParser, parsen filereferenties in (operaties in) recepten
        /// <summary>Fly-weight object dat filereferenties in receptfiles parset</summary>
        private class DhDbFilesInReceptFileParser
          {
          /// <summary>
          /// Operation tags handed to the binary parser; only these operations are examined for
          /// file references.
          /// </summary>
          private const string PARSE_TAG_OPERATIE_LEES         = "FenteNia.DhReOperatieLees";
          private const string PARSE_TAG_OPERATIE_VOERUIT      = "FenteNia.DhReOperatieVoerUit";
          private const string PARSE_TAG_OPERATIE_TABELWAARDE  = "FenteNia.DhReOperatieTabelWaarde";
          private AldeRenBinFileParser Parser;
          private string BasisPad;

          /// <summary>Creeer File-in-Recept-Parser</summary>
          /// <param name="BasisPad">BasisPad inclusief PADSEPARATOR om van relatieve filepaden in (Data\)recepten absolute paden te maken</param>
          internal DhDbFilesInReceptFileParser(string BasisPad)
            {
            this.BasisPad  = BasisPad;

            // Built once per run, and only when the callback parser is off.
            Parser         = new AldeRenBinFileParser(true, 
                                                   new string[] {PARSE_TAG_OPERATIE_LEES, PARSE_TAG_OPERATIE_VOERUIT, PARSE_TAG_OPERATIE_TABELWAARDE});
            }

          /// <summary>
          /// Requires an empty list because results are appended to it;
          /// ParseReceptFileEnExpandeerEnAdministreer clears FileRefsInReceptList before each
          /// recipe.
          /// </summary>
          internal void ParseFilesInReceptFile(string FileStr, List<string> FileRefsInReceptList, ref int AantError)
            {
            DhDbLog.LogAssert(FileRefsInReceptList.Count == 0, "DBMERGETLFRP_PRSFLSIRF_LEEGLIST");
            DhDbBestandReferenties.ParseReceptFile(BasisPad, FileStr, Parser, FileRefsInReceptList, ref AantError);
            }
          }
    #endregion


    #region DatabaseMergeTool

    /// <summary>Bepaal of BronDbDir of DoelDbDir bestaat (voorwaarde voor openen database)</summary>
    internal static bool BestaatMergeDbInDir(string DbPad, bool IsBronDbDir, bool DoeAlleenDryRun)
      {
      // A missing or blank path counts as no database.
      if (string.IsNullOrWhiteSpace(DbPad))
        return false;

      DhDbLog.LogAssert(!DbPad.EndsWith(PADSEPARATOR.ToString()), "DBMERGETL_BSTMDBIDR_DBPADSEP");
      DbPad = DhDbFiler.GetFullPath(DbPad);

      if (!DhDbFiler.DirBestaat(DbPad))
        return false;

      // A directory qualifies when it holds a database with the .sdf extension, or, only for a
      // source directory or a dry run, when DhDbMemDbpManager.BinFileDirBevatCFile accepts it. A
      // real merge target must therefore be an .sdf database, in line with the bin-file assert in
      // OpenMergeDbp.
      return DhDbDatabaseManager.BestaatDbInDir(DbPad, ".sdf") || 
             ((IsBronDbDir | DoeAlleenDryRun) &&
              DhDbMemDbpManager.BinFileDirBevatCFile(DbPad));
      }

    /// <summary>
    /// Entry point: runs the dry run and, unless DoeAlleenDryRun, the real merge of
    /// TeMergenAlgObjectIds and everything they depend on. Any exception inside the try leaves as
    /// one DhDbException wrapping it, and the finally block always resets the sequence-number flag
    /// and closes whatever was opened. BronDataPad and DoelDataPad may be null; the base path is
    /// then derived from the database path.
    /// </summary>
    internal void MergeDatabasesEnFiles(string                BronDbPad, 
                                        string                BronDataPad, 
                                        string                DoelDbPad, 
                                        string                DoelDataPad, 
                                        List<Guid>            TeMergenAlgObjectIds, 
                                        bool                  DoeAlleenDryRun, 
                                        DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType)
      {
      // Tuning flags are read first, so the callback check and the copy-directory decision below
      // see the config values.
      string ConfigTuningStr = RegelTuningDoorConfigFile();
      string OpdrachtTuningStr = DhDbTools.Bool2String(DoeAlleenDryRun) + "|" + ConfigTuningStr;
      DhDbLog.LogTrace("DBMERGETL_MRGDBEFL_START", DhDbLogSeverity.Extensive, "Start DatabaseMergeTool met parameters: " + OpdrachtTuningStr);

      GeefGebruikteBestandenInRecept = DhDbDataManager.mGeefGebruikteBestandenInRecept;
      // Checked before any database is opened, so a missing callback stops the merge without
      // touching either side.
      if (GEBRUIK_CALLBACK_RECEPTEN_PARSER && (GeefGebruikteBestandenInRecept == null))
        throw new DhDbException("DBMERGETL_MRGDBEFL_NORCPTCLBCK", DhDbLogSeverity.Stop, "Callback voor parsen recepten is niet gezet");

      // The configured data directory name, lowercased so it compares with the lowercased
      // eigenschap references.
      DataPadRelatiefZonderScheider = DhConfiguratie.PadTypeNamen[10].ToLower();
      DataPadRelatief               = DataPadRelatiefZonderScheider + PADSEPARATOR.ToString();

      // Connectie-check, AlgObjectIds
      DhDbLog.LogAssert(TeMergenAlgObjectIds                                        != null, "DBMERGETL_MRGDBEFL_AOIDSNLL");
      DhDbLog.LogAssert(TeMergenAlgObjectIds.Count                                  != 0,    "DBMERGETL_MRGDBEFL_NOAOIDS");
      DhDbLog.LogAssert(DbPartitieType                                              != 0,    "DBMERGETL_MRGDBEFL_DBTPONBEP");
      DhDbLog.LogAssert(!string.IsNullOrWhiteSpace(BronDbPad),                               "DBMERGETL_MRGDBEFL_0BRDBPAD");    
      DhDbLog.LogAssert(!string.IsNullOrWhiteSpace(DoelDbPad),                               "DBMERGETL_MRGDBEFL_0DLDBPAD");

      DhDbLog.LogAssert(!BronDbPad.EndsWith(PADSEPARATOR.ToString()), "DBMERGETL_MRGDBEFL_BRDBPADSEP");
      DhDbLog.LogAssert(!DoelDbPad.EndsWith(PADSEPARATOR.ToString()), "DBMERGETL_MRGDBEFL_DLDBPADSEP");
      string BronDbPadVolledig = DhDbFiler.GetFullPath(BronDbPad);
      string DoelDbPadVolledig = DhDbFiler.GetFullPath(DoelDbPad);
      // Source and target must be different directories after full-path normalisation; the same is
      // asserted for the derived base paths below.
      DhDbLog.LogAssert(BronDbPadVolledig != DoelDbPadVolledig, "DBMERGETL_MRGDBEFL_DBPADENEQ");
      DhDbLog.LogAssert(DhDbFiler.DirBestaat(BronDbPadVolledig),"DBMERGETL_MRGDBEFL_BRDBPDEXST");
      DhDbLog.LogAssert(DhDbFiler.DirBestaat(DoelDbPadVolledig),"DBMERGETL_MRGDBEFL_DLDBPDEXST");
      BronBasisPad  = BepaalBasisPad(BronDbPadVolledig, BronDataPad, BronDbLogNaam);
      DoelBasisPad  = BepaalBasisPad(DoelDbPadVolledig, DoelDataPad, DoelDbLogNaam);
      DhDbLog.LogAssert(BronBasisPad != DoelBasisPad, "DBMERGETL_MRGDBEFL_BSPADENEQ");    

      // KopieenVanMutatieFilesPad bepalen
      KopieenVanMutatieFilesPad = null;
      // Only a real run with local copying gets a copy directory; otherwise the path stays null
      // and MergeFileZonodig never reaches the code that uses it.
      if (!DoeAlleenDryRun && MUTATIEFILES_LOKAAL_KOPIEREN)
        {
        string LogPad      = DhDbFiler.GeefLogDirPad();
        string Subdir      = DIR_KOPIE_MUTATIEFILES + DhDbTools.GeefTimeStampYMDHM();
        KopieenVanMutatieFilesPad = DhDbFiler.PathCombine(LogPad, Subdir);
        // Refusing an existing directory keeps copies from two runs with the same timestamp from
        // mixing.
        if (DhDbFiler.DirBestaat(KopieenVanMutatieFilesPad))
          throw new DhDbException("DBMERGETL_MRGDBEFL_MRGFLKOPDR", DhDbLogSeverity.Stop, "MergeTool-run mag niet als MergeFile-kopieen-directory al bestaat: " + KopieenVanMutatieFilesPad);
        }

      // Tells the finally block whether an exception is already on its way, so close errors are
      // then only collected and not thrown.
      bool Faal = false;
      try
        {
        // The source is opened first because its records decide which requested ids are valid
        // before the target is opened.
        BronDbp = OpenMergeDbp(BronDbPad, true,  DoeAlleenDryRun, DbPartitieType);

        // Inventariseer te verwerken AlgObjecten in Bron-DB
        List<DhDbAlgObjectInfo> TeMergenBronAlgObjecten = new List<DhDbAlgObjectInfo>(TeMergenAlgObjectIds.Count + 2);
        List<DhDbAlgObjectInfo> TeMergenAlgemeneObjecten = new List<DhDbAlgObjectInfo>(TeMergenAlgObjectIds.Count + 2);
        // Work list order is ModelInfo, then AbstractBedrijf when present, then the requested
        // company BOs, then the other requested objects. Earlier entries are merged first, and a
        // later entry already pulled in through recursion is skipped by the mark check in
        // DoeMergeDatabasesEnFilesRun.
        DhDbAlgObjectRec MiAoRec = BronDbp.MemDbpManager.MemDbpGlobals.ModelInfo;
        DhDbLog.LogAssert(MiAoRec                          != null,                  "DBMERGETL_MRGDBEFL_NOMODINF");
        DhDbLog.LogAssert(MiAoRec.AlgObjectType            == DhDbAlgObjectType.ModelInfo, "DBMERGETL_MRGDBEFL_MDINFAOTP");
        TeMergenBronAlgObjecten.Add(new DhDbAlgObjectInfo(MiAoRec, false, "MI"));          // 1ste: ModelInfo
        if (BronDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue(DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID, out DhDbAlgObjectRec AbdAoRec))
          TeMergenBronAlgObjecten.Add(new DhDbAlgObjectInfo(AbdAoRec, false, "AB"));       // 2d: AbstractBedrijf
        else
          DhDbLog.LogWarning("DBMERGETL_MRGDBEFL_NOABSBEDRF", DhDbLogSeverity.Warning, "Abstract bedrijf " + DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID.ToString() + " bestaat niet in Bron-DB");
        // Each requested id must exist in the source; an unknown id stops the run with its index
        // in the message. Example: ids [A, B] where only B is a company BO give the order MI, AB,
        // B with tag 1, A with tag 0.
        for (int i = 0;i < TeMergenAlgObjectIds.Count; i++)
          {
          if (!BronDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue(TeMergenAlgObjectIds[i], out DhDbAlgObjectRec AoRec))
            throw new DhDbException("DBMERGETL_MRGDBEFL_AONOTEXIST", DhDbLogSeverity.Stop, "AlgObject " + TeMergenAlgObjectIds[i].ToString() + " (op plek " + i.ToString() + ") bestaat niet in Bron-DB");
          DhDbKlasseRec KlasseRec = AoRec.GeefKlasseRec();
          // Only Bouwobjecten of class Bedrijf are marked IsBedrijfBo, which lets their relations
          // pull in their products.
          if (AoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject && KlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.Bedrijf)
            {
            TeMergenBronAlgObjecten.Add(new DhDbAlgObjectInfo(AoRec, true, i.ToString())); // Bedrijf-BOs eerst
            }
          else
            TeMergenAlgemeneObjecten.Add(new DhDbAlgObjectInfo(AoRec, false, i.ToString()));
          }
        TeMergenBronAlgObjecten.AddRange(TeMergenAlgemeneObjecten);    // Eerst merge Bedrijfs-BO, vervolg met overig
        DhDbLog.LogTrace("DBMERGETL_MRGDBEFL_AOIDSVALID", DhDbLogSeverity.Extensive, "AO-IDs zijn gevalideerd");

        // The target is opened only after validation, so an invalid id never opens it.
        DoelDbp         = OpenMergeDbp(DoelDbPad, false, DoeAlleenDryRun, DbPartitieType);
        CylebexInfoMeenemen = BronDbp.MemDbpManager.CylebexInfoAanwezig;

        // CYLEBEX info is copied only when both sides have it or both lack it; a mix stops the run.
        if (CylebexInfoMeenemen != DoelDbp.MemDbpManager.CylebexInfoAanwezig)
          throw new DhDbException("DBMERGETL_MRGDBEFL_WCTINFNEQ", DhDbLogSeverity.Error, 
                                  string.Format("CYLEBEX-INFO moet in beide aan- of afwezig zijn: bron={0} doel={1}", BronDbp.MemDbpManager.CylebexInfoAanwezig, DoelDbp.MemDbpManager.CylebexInfoAanwezig));

        // Probeer PartitieWriter te worden
        if (!DoeAlleenDryRun && !VERHINDER_MUTEREN_DOELDBP)
          if (!DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(DoelDbp.Database.Id, DoelDbp.HPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
            throw new DhDbException("DBMERGETL_MRGDBEFL_NOTPARTWRIT", DhDbLogSeverity.Stop, "Ik kan niet PartitieWriter worden in de Doel-DBP");

        // Lijsten
        VerwerkteBronAlgObjecten  = new List<DhDbAlgObjectRec>(100);
        // These collections are created once per call and are cleared, not recreated, at the end
        // of each run.
        VerwerkteBronItems        = new List<DhDbItemRec>(50);
        FileDHash                 = new Dictionary<string, DhDbFileInformatie>(100);
        ReceptFileList            = new List<DhDbFileInformatie>(50);
        TopDirFileMutaties        = new Dictionary<string, DhDbTopDirFileMutatieGegevens>(20);

        // File-initialisatie
        SingleFileRefExpandStrList.Add(null);

        // File-parsers
        FilesInEigenschapParser = new DhDbFilesInEigenschapParser(this);
        // The own recipe parser is only built when the callback is not used; ParseReceptFile
        // chooses between them with the same flag.
        if (!GEBRUIK_CALLBACK_RECEPTEN_PARSER)
          FilesInReceptFileParser = new DhDbFilesInReceptFileParser(BronBasisPad);

        // REUSE variables
        EigKeyRecREUSE = new DhDbEigenschapKeyRec();
        OrKeyRecREUSE  = new AldeRenOpbouwRelatieKeyRec();
        OirKeyRecREUSE = new DhDbOpbouwItemRelatieKeyRec();
        DorKeyRecREUSE = new DhDbDeelobjectRelatieKeyRec();
        DoirKeyRecREUSE= new DhDbDeelobjectItemRelatieKeyRec();

        // Set while the merge runs so data carrying a sequence number is accepted; the finally
        // block resets it.
        DhDbDataManager.AccepteerDataMetVolgNummer = true;

        // Looked up once; VindEnVerwerkBedrijfBijProduct only scans relations when this item
        // exists in the source.
        AssortimentItemBestaat = BronDbp.MemDbpManager.ItemSet.DHash.TryGetValue(DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD, out DhDbItemRec AssortimentItemRec);
        // The static flag is read and cleared together, so only the first instance in the process
        // passes true to SwitchLog, both here and when switching back.
        bool EersteRun2 = EersteRun;
        EersteRun       = false;
        DhDbLog.SwitchLog("DATABASE_MERGE_TOOL", EersteRun2);
        // The dry run always comes first: it verifies every add, change and delete against the
        // in-memory sets, so a real run starts only after a full pass that did not throw.
        IsDryRun        = true;
        RunTypeStr      = "Dry";
        RunTypeEnObjStr = RunTypeStr + "[-]";

        DoeMergeDatabasesEnFilesRun(TeMergenBronAlgObjecten);

        // Second pass over the same work list; the dry run's finally block has cleared the marks
        // and the file administration, so everything is visited again.
        if (!DoeAlleenDryRun)
          {
          IsDryRun        = false;
          RunTypeStr      = "Merge";
          RunTypeEnObjStr = RunTypeStr + "[-]";
          DoeMergeDatabasesEnFilesRun(TeMergenBronAlgObjecten);
          }

        DhDbLog.SwitchLog(null, EersteRun2);
        }
      catch (Exception Ex)
        {
        // Every exception from the try, including the stops thrown above, leaves as a new
        // DhDbException that wraps it.
        Faal = true;
        throw new DhDbException("DBMERGETL_MRGDBEFL_EXCEP", DhDbLogSeverity.Stop, "DatabaseMergeTool faalt", Ex);
        }
      finally
        {
        // Runs after success and failure alike; CloseMergeDbs gets Faal so a close error does not
        // replace an exception already being thrown.
        DhDbDataManager.AccepteerDataMetVolgNummer = false;
        CloseMergeDbs(Faal);
        DhDbLog.LogTrace("DBMERGETL_MRGDBEFL_EIND", DhDbLogSeverity.Extensive, "Einde DatabaseMergeTool");
        }
      }

    /// <summary>
    /// Reads the config bytes and lets DhDbGlobals adjust each static tuning flag from its byte;
    /// returns the bytes as text, or defaults when the set is absent, for the start log line. The
    /// flags are static, so a change stays in effect for later instances in the process.
    /// </summary>
    private static string RegelTuningDoorConfigFile()
      {
      string TuningStr;
      byte[] CfgTuningBytes = DhDbGlobals.GetConfigParameterSet("DbMergeToolOpties", false, false, AANTAL_CONFIGFILE_SETTINGS);
      if (CfgTuningBytes != null)
        {
        // Aanroep per RawBool-getal
        DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref GEBRUIK_CALLBACK_RECEPTEN_PARSER,  CfgTuningBytes[0]);
        DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref FILES_VERWERKEN,                  CfgTuningBytes[1]);
        DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref VERHINDER_MUTEREN_DOELDBP,        CfgTuningBytes[2]);
        DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref VERHINDER_MUTEREN_DOELFILES,      CfgTuningBytes[3]);
        DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref MUTATIEFILES_LOKAAL_KOPIEREN,     CfgTuningBytes[4]);
        TuningStr = DhDbTools.Bytes2String(null, CfgTuningBytes);
        }
      else
        TuningStr = "defaults";
      return TuningStr;
      }

    /// <summary>
    /// Returns the directory that holds the data directory, ending in PADSEPARATOR.
    /// </summary>
    private string BepaalBasisPad(string BronOfDoelDbPad, string BronOfDoelDataPad, string DbLogNaam)
      {
       string BasisPad;
      if (BronOfDoelDataPad == null)
        {
        // Bepaal vanuit DbPad het basispad
        BasisPad  = System.IO.Path.GetDirectoryName(BronOfDoelDbPad);
        DhDbLog.LogAssert(!string.IsNullOrWhiteSpace(BasisPad), "DBMERGETL_BPLBSSPD_0BSPAD1");
        BasisPad  = System.IO.Path.GetDirectoryName(BasisPad);
        DhDbLog.LogAssert(!string.IsNullOrWhiteSpace(BasisPad), "DBMERGETL_BPLBSSPD_0BSPAD2");
        DhDbLog.LogAssert(BasisPad.ToLower().EndsWith(System.IO.Path.DirectorySeparatorChar + DataPadRelatiefZonderScheider), "DBMERGETL_BPLBSSPD_BSPADDT");
        BasisPad  = System.IO.Path.GetDirectoryName(BasisPad);
        DhDbLog.LogAssert(!string.IsNullOrWhiteSpace(BasisPad), "DBMERGETL_BPLBSSPD_0BSPAD3");
        BasisPad += PADSEPARATOR.ToString();
        DhDbLog.LogTrace("DBMERGETL_BPLBSSPD_PRTPAD1", DhDbLogSeverity.Extensive, DbLogNaam + ": BasisPad=[" + BasisPad + "]");
        }
      else
        {
        // Bepaal vanuit DataPad het basispad
        DhDbLog.LogAssert(BronOfDoelDataPad.Length > 0,              "DBMERGETL_BPLBSSPD_0DTPAD");
        // Here the data path itself is given; after full-path normalisation it must exist and end
        // in the data directory name.
        DhDbLog.LogAssert(!BronOfDoelDataPad.EndsWith(PADSEPARATOR.ToString()), "DBMERGETL_BPLBSSPD_DTPADSEP");
        string DataPadVolledig = DhDbFiler.GetFullPath(BronOfDoelDataPad);
        DhDbLog.LogAssert(DhDbFiler.DirBestaat(DataPadVolledig), "DBMERGETL_BPLBSSPD_DTPADEXST");
        DhDbLog.LogAssert(DataPadVolledig.ToLower().EndsWith(System.IO.Path.DirectorySeparatorChar + DataPadRelatiefZonderScheider), "DBMERGETL_BPLBSSPD_DTPADDT");
        // Cuts off the data name but keeps the separator before it. Example with data name x:
        // DataPadRelatief is x\ with length 2, so C:\p\x of length 6 keeps its first 6 - 2 + 1 = 5
        // characters, C:\p\.
        BasisPad  = BronOfDoelDataPad.Remove(BronOfDoelDataPad.Length - DataPadRelatief.Length + 1);
        DhDbLog.LogTrace("DBMERGETL_BPLBSSPD_PRTPAD2", DhDbLogSeverity.Extensive, DbLogNaam + ": BasisPad=[" + BasisPad + "], DbPad=[" + BronOfDoelDbPad + "]");
        }
      return BasisPad;
      }

    /// <summary>
    /// One dry or real pass: the database phase over the work list inside a mutation series, then
    /// the file phase if enabled. Any exception is wrapped with the run type, and the finally block
    /// clears the marks and the file administration even when the pass fails.
    /// </summary>
    private void DoeMergeDatabasesEnFilesRun(List<DhDbAlgObjectInfo> TeMergenBronAlgObjecten)
      {
      try
        {
        // The error count is per run, so the real run's log lines do not include errors from the
        // dry run.
        AantFileError = 0;

        DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_DBRUNSTART", DhDbLogSeverity.Extensive, RunTypeStr, "Start " + RunTypeStr + "Run voor mergen DBs");
        // A real run groups all database commands of this pass in one mutation series on the
        // target partition.
        if (!IsDryRun && !VERHINDER_MUTEREN_DOELDBP)
          DhDbKluis2Manager.OpenPartitieMutatieReeks(DoelDbp.ZPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, PARTITIE_WRITER_SESSIE_ID);

        for (int i = 0; i < TeMergenBronAlgObjecten.Count; i++)
          {
          DhDbAlgObjectInfo AoInfo = TeMergenBronAlgObjecten[i];
          RunTypeEnObjStr = RunTypeStr + "[" + AoInfo.Tag + "]";
          DhDbAlgObjectRec BronAoRec = AoInfo.AoRec;
          string AoStr = BronAoRec.MaakAlgObjStrMetType();

          // A set start bit at top level means an earlier entry already pulled this object in
          // through recursion; it must then be finished too, since top-level calls are not inside
          // any recursion.
          if ((BronAoRec.Mark & AO_MARKERING_START_VERWERKING) != 0)
            {
            DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_AOSKIP", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Skip verwerken AlgObject " + AoStr + " want is al verwerkt");
            DhDbLog.LogAssert((BronAoRec.Mark & AO_MARKERING_VERWERKT) != 0, "DBMERGETL_MRGDBS_AONKLAAR");
            }
          else
            {
            DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_AOSTART", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Start verwerken AlgObject " + AoStr);
            // A company BO entry records itself as start point and any other entry resets it, so
            // only the product walk of a company entry stops at that company.
            if (AoInfo.IsBedrijfBo)
              BedrijfBoStartpunt = BronAoRec.Id;
            else
              BedrijfBoStartpunt = BEDRIJF_BO_STARTPUNT_QUATANO;
            VerwerkAlgObject(BronAoRec, AoInfo.IsBedrijfBo, DhDbAlgObjectTypeGroep.Onbepaald);
            DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_AOEIND", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Klaar verwerken AlgObject " + AoStr);
            }
          }
        // The series is closed before the file phase, so file copying happens outside it.
        if (!IsDryRun && !VERHINDER_MUTEREN_DOELDBP)
          DhDbKluis2Manager.ClosePartitieMutatieReeks(DoelDbp.ZPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, PARTITIE_WRITER_SESSIE_ID);

        DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_DBRUNKLAAR", DhDbLogSeverity.Extensive, RunTypeStr, "Klaar " + RunTypeStr + "Run voor mergen DBs, #FileError=" + AantFileError.ToString());

        // The file phase uses FileDHash and ReceptFileList, which VerwerkEigenschap fills during
        // the database phase, so it must come after it.
        if (FILES_VERWERKEN)
          {
          DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_FLRUNSTART", DhDbLogSeverity.Extensive, RunTypeStr, "Start " + RunTypeStr + "Run voor mergen files");
          CompleteerEnMergeFiles();
          PrintTopDirFileMutatieGegevens();
          DhDbLog.LogTrace("DBMERGETL_DMRGDBSEFLR_FLRUNKLAAR", DhDbLogSeverity.Extensive, RunTypeStr, "Klaar " + RunTypeStr + "Run voor mergen files, #FileError=" + AantFileError.ToString());
          }
        }
      catch (Exception Ex)
        {
        throw new DhDbException("DBMERGETL_DMRGDBSEFLR_EXCEP", DhDbLogSeverity.Stop, RunTypeEnObjStr, "Mergen DBs faalt", Ex);
        }
      finally
        {
        // The null checks cover a failure in MergeDatabasesEnFiles before these collections were
        // created.
        if (VerwerkteBronAlgObjecten != null)
          DhDbAlgObjectRec.OnMarkeerAlgObjecten(VerwerkteBronAlgObjecten, AO_MARKERINGEN_ALLE, true);
        if (VerwerkteBronItems != null)
          DhDbItemRec.OnMarkeerItems(VerwerkteBronItems, ITEM_MARKERINGEN_ALLE, true);
        // Clearing instead of recreating keeps the same collections for the next run.
        if (FileDHash != null)
          FileDHash.Clear();
        if (ReceptFileList != null)
          ReceptFileList.Clear();
        if (TopDirFileMutaties != null)
          TopDirFileMutaties.Clear();
        }
      }

    /// <summary>
    /// Tries to close both databases even if the first close fails, collecting the first exception
    /// and a count of failures.
    /// </summary>
    private void CloseMergeDbs(bool BijFalenAlleenLoggen)
      {
      int AantalError = 0;
      DhDbException CloseEx = null;

      if (BronDbp != null)
        CloseMergeDb(BronDbp.Database.Id, BronDbLogNaam, ref AantalError, ref CloseEx);

      if (DoelDbp != null)
        CloseMergeDb(DoelDbp.Database.Id, DoelDbLogNaam, ref AantalError, ref CloseEx);

      if (CloseEx != null)
        {
        DhDbException ResEx = new DhDbException("DBMERGETL_CLSMRGDBS_CLOSEERR", DhDbLogSeverity.Stop, "Closen van " + AantalError.ToString() + " DBs faalt", CloseEx);
        // When the merge itself already failed, the close error is not thrown, so the original
        // exception reaches the caller.
        if (!BijFalenAlleenLoggen)
          throw ResEx;
        }
      }

    /// <summary>
    /// Does not throw on a close failure: it counts it and keeps the first exception in Excep for
    /// CloseMergeDbs.
    /// </summary>
    private void CloseMergeDb(Guid DbId, string DbLogNaam, ref int AantalError, ref DhDbException Excep)
      {
      try
        {
        DhDbLog.LogTrace("DBMERGETL_CLSMRGDB_CLOSDB1", DhDbLogSeverity.Extensive, "Zal DB [" + DbLogNaam + "] closen");
        DhDbKluis2Manager.CloseDatabase(DbId);
        DhDbLog.LogTrace("DBMERGETL_CLSMRGDB_CLOSDB2", DhDbLogSeverity.Extensive, "DB closed: [" + DbLogNaam + "]");
        }
      catch (Exception Ex)
        {
        AantalError++;
        DhDbException FoutEx = new DhDbException("DBMERGETL_CLSMRGDB_EXCEP", DhDbLogSeverity.Stop, "Closen van [" + DbLogNaam + "] faalt", Ex);
        if (Excep == null)
          Excep = FoutEx;
        }
      }

    /// <summary>
    /// Opens the single partition of the database at DbPad and returns it. IsValideUpgrade and
    /// DoeUpgrade are passed as opposite flags to the Kluis2 open call; afterwards a source or
    /// dry-run target must report read-only as allowed, while a real-run target must be neither a
    /// bin file nor read-only.
    /// </summary>
    private DhDbDBPartitie OpenMergeDbp(string DbPad, bool IsBronDb, bool DoeAlleenDryRun, DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType)
      {
      string DbLogNaam;
      if (IsBronDb)
        DbLogNaam = BronDbLogNaam;
      else
        DbLogNaam = DoelDbLogNaam;

      bool IsValideUpgrade    = IsBronDb | DoeAlleenDryRun;
      bool DoeUpgrade         = !IsValideUpgrade;
      bool DoeAlleeDryRun     = IsValideUpgrade;
      DhDbLog.LogTrace("DBMERGETL_OPNMRGDB_OPENDB1", DhDbLogSeverity.Extensive, "Zal DB [" + DbLogNaam + "] openen, DoeAlleenDryRun=" + DhDbTools.Bool2String(DoeAlleenDryRun) + " [" + DbPad + "]");
      Guid ZPid = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(DbLogNaam, DbPad, false, DoeUpgrade, DoeAlleeDryRun, false, DbPartitieType, false,  DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, -1, out bool IsBinFile, out bool IsAlleenLeesAllowed);
      DhDbLog.LogTrace("DBMERGETL_OPNMRGDB_OPENDB2", DhDbLogSeverity.Extensive, "DB geopend: [" + DbLogNaam + "], BF/RO=" + DhDbTools.Bools2String(new bool[] { IsBinFile, IsAlleenLeesAllowed }));
      if (IsBronDb | DoeAlleenDryRun)
        DhDbLog.LogAssert(IsAlleenLeesAllowed, "DBMERGETL_OPNMRGDB_MGALNLEZ1");
      else
        {
        DhDbLog.LogAssert(!IsBinFile,           "DBMERGETL_OPNMRGDB_ISBINFL");
        DhDbLog.LogAssert(!IsAlleenLeesAllowed, "DBMERGETL_OPNMRGDB_MGALNLEZ2");
        }

      return DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true);
      }
    #endregion
    // --------------------------------------------------------------------------------------------------------------------
    #region Verwerk-methoden
    private void VerwerkAlgObject(DhDbAlgObjectRec BronAoRec, bool SleepProductenVanBedrijfMee, DhDbAlgObjectTypeGroep AlgObjectTypeGroep)
      {
      // Core of the recursion: marks the record, first processes what it depends on (its class's
      // ItemContainer, tree parent, definition BO and knijp object), then adds or updates the
      // record itself and prunes extras in the target. After that it processes its eigenschappen,
      // DeelobjectItemRelaties and OpbouwItemRelaties and sets the done bit. Meeting a record
      // again with only the start bit set means a cycle, and the run stops.
      DhDbLog.LogAssert(BronAoRec != null, "DBMERGETL_VWAO_BRNAONLL");

      // Three groups: item-container objects, the ModelInfo object, and everything else; only the
      // last group has dependencies, content and pruning.
      bool IcBo = BronAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject;
      bool IcDo = BronAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject;
      bool Mi   = BronAoRec.AlgObjectType == DhDbAlgObjectType.ModelInfo;
      bool IcAo = IcBo | IcDo;
      bool Overig = !(IcAo | Mi);

      // Controleer aanroeptype
      if (AlgObjectTypeGroep != DhDbAlgObjectTypeGroep.Onbepaald) 
        {
        if (IcAo)
          DhDbLog.LogAssert(AlgObjectTypeGroep == DhDbAlgObjectTypeGroep.ItemcontainerAlgObject, "DBMERGETL_VWAO_AOTP1");
        else
          if (Mi)
            DhDbLog.LogAssert(AlgObjectTypeGroep == DhDbAlgObjectTypeGroep.ModelInfo, "DBMERGETL_VWAO_AOTP2");
          else
            DhDbLog.LogAssert(AlgObjectTypeGroep == DhDbAlgObjectTypeGroep.Overig, "DBMERGETL_VWAO_AOTP3");
        }

      // Hoofdlogica
      if (!BronAoRec.MarkeerAlsNodig(AO_MARKERING_START_VERWERKING, VerwerkteBronAlgObjecten))
        {
        if ((BronAoRec.Mark & AO_MARKERING_VERWERKT) != 0)
          return;

        throw new DhDbException("DBMERGETL_VWAO_GRAPHERR", DhDbLogSeverity.Stop, "AlgObject is al/nog in verwerking: " + BronAoRec.MaakAlgObjStrMetType());
        }

      // Dependencies go first so the target already holds them when this object is added.
      if (Overig)
        {
        // Ga uit van eerst thuisplaatsen van dit AO's ItemContainer
        DhDbKlasseRec BronKlasseRec = BronDbp.MemDbpManager.KlasseSet.GeefKlasseRec(BronAoRec.KlasseId);
        DhDbLog.LogAssert(BronKlasseRec != null, "DBMERGETL_VWAO_KLAS1");
        DhDbAlgObjectRec BronIcAoRec = BronKlasseRec.ItemContainer;
        DhDbLog.LogAssert(BronIcAoRec != null, "DBMERGETL_VWAO_ALIC1");
        VerwerkAlgObject(BronIcAoRec, false, DhDbAlgObjectTypeGroep.ItemcontainerAlgObject);
        }

      // Each link is followed through its queue head's Data, taken as the single linked object;
      // the asserts allow such links only on objects of group Overig.
      if (BronAoRec.QHoortBijBoomouder != null)
        {
        DhDbLog.LogAssert(Overig, "DBMERGETL_VWAO_NOTBOOFDO1");
        DhDbAlgObjectRec BronBoomouderAoRec = (DhDbAlgObjectRec)BronAoRec.QHoortBijBoomouder.QHead.Data;
        VerwerkAlgObject(BronBoomouderAoRec, false, DhDbAlgObjectTypeGroep.Overig);
        }

      if (BronAoRec.QHoortBijDefinitieBouwobject != null)
        {
        DhDbLog.LogAssert(Overig, "DBMERGETL_VWAO_NOTBOOFDO2");
        DhDbAlgObjectRec BronDefBoAoRec = (DhDbAlgObjectRec)BronAoRec.QHoortBijDefinitieBouwobject.QHead.Data;
        VerwerkAlgObject(BronDefBoAoRec, false, DhDbAlgObjectTypeGroep.Overig);
        }

      if (BronAoRec.QHoortBijKnijpObject != null)
        {
        DhDbLog.LogAssert(Overig, "DBMERGETL_VWAO_NOTBOOFDO3");
        DhDbAlgObjectRec BronKfAoRec = (DhDbAlgObjectRec)BronAoRec.QHoortBijKnijpObject.QHead.Data;
        VerwerkAlgObject(BronKfAoRec, false, DhDbAlgObjectTypeGroep.Overig);
        }

      string TeVerwerkenAoStr = BronAoRec.MaakAlgObjStrMetType();

      // 1) Verwerk AlgObject zelf
      DoelDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue(BronAoRec.Id, out DhDbAlgObjectRec DoelAoRec);
      if (DoelAoRec == null)
        {
        // A new item-container object must not collide with another container already attached to
        // the same class in the target.
        if (IcAo)
          {
          DhDbKlasseRec DoelKlasseRec = DoelDbp.MemDbpManager.KlasseSet.GeefKlasseRec(BronAoRec.KlasseId);
          DhDbLog.LogAssert(DoelKlasseRec != null, "DBMERGETL_VWAO_KLAS2");
          DhDbLog.LogAssert(DoelKlasseRec.ItemContainer == null, "DBMERGETL_VWAO_ALIC2");
          }

        DhDbLog.LogTrace("DBMERGETL_VWAO_VOTOAO", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer AlgObject BronDB->DoelDB: " + TeVerwerkenAoStr);
        // Built from the source record; CylebexInfoMeenemen decides whether Cylebex data is
        // included.
        DhDbAlgObject NieuwAlgObject = new DhDbAlgObject(BronAoRec, true, true, true, CylebexInfoMeenemen);
        // Dry run or blocked target: verified against the target's in-memory set; otherwise
        // executed as an add command on the target partition. Every add, change and delete below
        // uses the same split.
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.AlgObjectSet.VerifieerVoegToeDoorUser(NieuwAlgObject, true, false);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeAlgObject(NieuwAlgObject, true, 0), DoelDbp);
        }
      else
        {
        // An existing item-container object must be the very container of its class in the target.
        if (IcAo)
          {
          DhDbKlasseRec DoelKlasseRec = DoelDbp.MemDbpManager.KlasseSet.GeefKlasseRec(BronAoRec.KlasseId);
          DhDbLog.LogAssert(DoelKlasseRec != null, "DBMERGETL_VWAO_KLAS3");
          DhDbLog.LogAssert(DoelKlasseRec.ItemContainer == DoelAoRec, "DBMERGETL_VWAO_OTHIC");
          }
        DhDbAlgObject BronAo     = new DhDbAlgObject(BronAoRec, true, true, true, CylebexInfoMeenemen);
        DhDbAlgObject DoelAo     = new DhDbAlgObject(DoelAoRec, true, true, true, CylebexInfoMeenemen);
        // Null means no field differs; otherwise the text lists the differences, and the whole
        // object is rewritten with DhDbWijzigModusAlgObject.Alles.
        string        DiffMuteer = DoelAo.AfwijkendeVelden(BronAo, CylebexInfoMeenemen);
        if (DiffMuteer == null)
          DhDbLog.LogTrace("DBMERGETL_VWAO_SAMEAO", DhDbLogSeverity.Detail, RunTypeEnObjStr, "AlgObject is identiek in BronDB en DoelDB: " + TeVerwerkenAoStr);
        else
          {
          DhDbLog.LogTrace("DBMERGETL_VWAO_WIJZAO", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Wijzig AlgObject in DoelDB: " + TeVerwerkenAoStr + ": " + DiffMuteer);
          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.AlgObjectSet.VerifieerWijzigDoorUser(BronAo, DhDbWijzigModusAlgObject.Alles, false);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigAlgObject(BronAo, DhDbWijzigModusAlgObject.Alles, 0), DoelDbp);
          }

        // Only for an object that already existed: target eigenschappen and relations without a
        // source counterpart are removed before the source content is merged in.
        if (Overig)
          {
          VerwijderOvertolligeEigsUitAoInDoelDb(DoelAoRec, false);
          VerwijderOvertolligeDoirsEnDorsUitAoInDoelDb(DoelAoRec, false);
          VerwijderOvertolligeOirsEnOrsEnKfbosUitAoInDoelDb(DoelAoRec, false);
          }
        }

      // Only group Overig has content; ModelInfo and item-container objects are merged as single
      // records.
      if (Overig)
        {
        // 2a) Verwerk Eigenschappen
        if (!DhDbQueueItem.IsQHeadNullOfLeeg(BronAoRec.QOmvatEigenschappen))
          {
          // Circular queue: the walk starts at the element after the head and stops when it
          // reaches the head again.
          for (DhDbQueueItem Q = BronAoRec.QOmvatEigenschappen.Next; Q != Q.QHead; Q = Q.Next)
            {
            DhDbEigenschapRec BronEigRec = (DhDbEigenschapRec)Q.Data;
            VerwerkEigenschap(BronEigRec, false);
            }
          }

        // 2b) Verwerk DeelobjectItemRelaties
        if (BronAoRec.DeelobjectItemRelatieRow != null && BronAoRec.AantalDeelobjectItemRelaties != 0)
          {
          for (int i = 0; i < BronAoRec.DeelobjectItemRelatieRow.Length; i++)
            {
            DhDbDeelobjectItemRelatieRec DoirRec = BronAoRec.DeelobjectItemRelatieRow[i];
            if (DoirRec != null)
              VerwerkDeelobjectItemRelatie(DoirRec, SleepProductenVanBedrijfMee);
            }
          }

        // 2c) Verwerk OpbouwItemRelaties
        if (!DhDbQueueItem.IsQHeadNullOfLeeg(BronAoRec.QOmvatOpbouwItemRelaties))
          {
          for (DhDbQueueItem Q = BronAoRec.QOmvatOpbouwItemRelaties.Next; Q != Q.QHead; Q = Q.Next)
            {
            DhDbOpbouwItemRelatieRec BronOirRec = (DhDbOpbouwItemRelatieRec)Q.Data;
            // false here, because these are ordinary relations, not the item's own container
            // relation.
            VerwerkOpbouwItemRelatie(BronOirRec, false, SleepProductenVanBedrijfMee);
            }
          }

        // Runs after the object's own relations, so a company BO found through a product is merged
        // after the product's content.
        VindEnVerwerkBedrijfBijProduct(BronAoRec);
        }

      // 8) Sta Verwerking af
      BronAoRec.Markeer(AO_MARKERING_VERWERKT);
      }

    /// <summary>
    /// For an object that is a product in a company-to-product relation, finds the owning company
    /// BO and merges it together with that relation. A Deelobject product reaches its company
    /// through its one DeelobjectRelatie and that relation's DeelobjectItemRelatie; a Bouwobject
    /// product is taken as the company BO itself.
    /// </summary>
    private void VindEnVerwerkBedrijfBijProduct(DhDbAlgObjectRec BronAoRec)
      {
      if (AssortimentItemBestaat && !DhDbQueueItem.IsQHeadNullOfLeeg(BronAoRec.QOmvatOpbouwRelaties))
        {
        for (DhDbQueueItem Q = BronAoRec.QOmvatOpbouwRelaties.Next; Q != Q.QHead; Q = Q.Next)
          {
          AldeRenOpbouwRelatieRec BronOrRec = (AldeRenOpbouwRelatieRec)Q.Data;
          if (BronOrRec.OpbouwItemId == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD)
            {
            // Haal het AlgObject dat hoort bij het assortiment-product
            DhDbAlgObjectRec BronProdAoRec = (DhDbAlgObjectRec)((DhDbOpbouwItemRelatieRec)BronOrRec.QHoortBijOpbouwItemRelatie.QHead.Data).QHoortBijBovenObject.QHead.Data;
            DhDbKlasseRec    BronProdKlasseRec = BronProdAoRec.GeefKlasseRec();

            DhDbAlgObjectRec BronBoAoRec;
            DhDbKlasseRec    BronBoKlasseRec;
            if (BronProdKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
              {
              // Ga uit van TP, vind bijbehorende DO, vind bijbehorende BO
              DhDbLog.LogAssert(BronProdKlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.Bedrijfsproduct, "DBMERGETL_VEVWBBP_DOTNOTBEDNM");
              BronBoKlasseRec = BronProdKlasseRec.BouwobjectKlasse;
              DhDbLog.LogAssert(BronProdAoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DBMERGETL_VEVWBBP_NOTDO");
              DhDbLog.LogAssert(!DhDbQueueItem.IsQHeadNullOfLeeg(BronProdAoRec.QOmvatDeelobjectRelaties), "DBMERGETL_VEVWBBP_NODOR");
              // Exactly one DeelobjectRelatie is required so the company is unambiguous.
              DhDbLog.LogAssert(DhDbQueueItem.TelAantalQItemsInQueue(BronProdAoRec.QOmvatDeelobjectRelaties) == 1, "DBMERGETL_VEVWBBP_NDOR");
              BronBoAoRec = ((DhDbDeelobjectItemRelatieRec)(((DhDbDeelobjectRelatieRec)(BronProdAoRec.QOmvatDeelobjectRelaties.Next.Data)).QDeelobjectItemRelatieOwnerRef.Owner)).HoortBijBouwobject;
              }
            else
              {
              // Ga uit van BBP = TP
              DhDbLog.LogAssert(BronProdKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "DBMERGETL_VEVWBBP_NOTBOT");
              BronBoKlasseRec = BronProdKlasseRec;
              BronBoAoRec     = BronProdAoRec;
              }

            // Bedrijf-BO
            DhDbLog.LogAssert(BronBoKlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.Bedrijf, "DBMERGETL_VEVWBBP_BOTNOTBED");
            DhDbLog.LogAssert(BronBoAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject, "DBMERGETL_VEVWBBP_NOTBO");

            // 7) Verwerk bedrijfs-BO, behalve als het startpunt zelf het betreft
            if (BronBoAoRec.Id != BedrijfBoStartpunt)
              {
              VerwerkAlgObject(BronBoAoRec, false, DhDbAlgObjectTypeGroep.Overig);
              VerwerkOpbouwRelatie(BronOrRec, true);
              }
            }
          }
        }
      }

    /// <summary>
    /// Merges one item used by an eigenschap or OpbouwItemRelatie, then merges the item's container
    /// record, which pulls in the item-container object of its class. Uses the same two mark bits
    /// as VerwerkAlgObject, but a revisit during processing fails an assert instead of throwing
    /// directly.
    /// </summary>
    private void VerwerkItem(DhDbItemRec BronItemRec)
      {
      DhDbLog.LogAssert(BronItemRec != null, "DBMERGETL_VWITEM_BRNITMNLL");

      // Eigenschap and Eis items are anchored by a container eigenschap, Opbouw and VrijeRelatie
      // items by a container OpbouwItemRelatie; any other item type fails the assert.
      bool Eig    = BronItemRec.ItemType == DhDbItemType.Eigenschap || BronItemRec.ItemType == DhDbItemType.Eis;
      bool OirVrd = BronItemRec.ItemType == DhDbItemType.Opbouw     || BronItemRec.ItemType == DhDbItemType.VrijeRelatie;
      DhDbLog.LogAssert(Eig | OirVrd, "DBMERGETL_VWITEM_ITEMTP");


      if (!BronItemRec.MarkeerAlsNodig(ITEM_MARKERING_START_VERWERKING, VerwerkteBronItems))
        {
        if ((BronItemRec.Mark & ITEM_MARKERING_VERWERKT) != 0)
          return;

        DhDbLog.LogAssert(false, "DBMERGETL_VWITEM_GRAPHERR");
        }

      string TeVerwerkenItemStr = BronItemRec.MaakItemStr();

      DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue(BronItemRec.Id, out DhDbItemRec DoelItemRec);
      if (DoelItemRec == null)
        {
        DhDbLog.LogTrace("DBMERGETL_VWITEM_VOTOITM", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer Item BronDB->DoelDB: " + TeVerwerkenItemStr);
        DhDbItem NieuwItem = new DhDbItem(BronItemRec);
        // Consistency is checked on the new copy before adding or comparing, so an inconsistent
        // source item is caught before it reaches the target.
        NieuwItem.ControleerConsistentie();
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.ItemSet.VerifieerVoegToeDoorUser(NieuwItem);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeItem(NieuwItem, 0), DoelDbp);
        }
      else
        {
        DhDbItem NieuwItem = new DhDbItem(BronItemRec);
        DhDbItem DoelItem  = new DhDbItem(DoelItemRec);
        NieuwItem.ControleerConsistentie();
        DoelItem.ControleerConsistentie();
        string   DiffMuteer = DoelItem.AfwijkendeVelden(NieuwItem);
        if (DiffMuteer == null)
          DhDbLog.LogTrace("DBMERGETL_VWITEM_SAMEITM", DhDbLogSeverity.Detail, RunTypeEnObjStr, "Item is identiek in BronDB en DoelDB: " + TeVerwerkenItemStr);
        else
          {
          DhDbLog.LogTrace("DBMERGETL_VWITEM_WIJZITM", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Wijzig Item in DoelDB: " + TeVerwerkenItemStr + ": " + DiffMuteer);
          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.ItemSet.VerifieerWijzigDoorUser(NieuwItem);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigItem(NieuwItem, 0), DoelDbp);
          }
        }

      // The item's container record is merged after the item, with the container flag set so its
      // object is processed as an item-container object.
      if (Eig)
        {
        DhDbEigenschapRec BronItemContainerEigRec = BronItemRec.ItemContainerEigenschap;
        DhDbLog.LogAssert(BronItemContainerEigRec != null, "DBMERGETL_VWITEM_ICEIGNLL");
        VerwerkEigenschap(BronItemContainerEigRec, true);
        }
      else
        {
        DhDbOpbouwItemRelatieRec BronItemContainerOirRec = BronItemRec.ItemContainerOpbouwItemRelatie;
        DhDbLog.LogAssert(BronItemContainerOirRec != null, "DBMERGETL_VWITEM_ICOIRNLL");
        VerwerkOpbouwItemRelatie(BronItemContainerOirRec, true, false);
        }

      // Sta Verwerking af
      BronItemRec.Markeer(ITEM_MARKERING_VERWERKT);
      }

    /// <summary>
    /// Processes each DeelobjectRelatie of a source DeelobjectItemRelatie. When the relation
    /// already exists in the target, target DeelobjectRelaties the source lacks are removed first;
    /// no separate command for the DeelobjectItemRelatie itself is issued here.
    /// </summary>
    private void VerwerkDeelobjectItemRelatie(DhDbDeelobjectItemRelatieRec BronDoirRec, bool SleepProductenVanBedrijfMee)
      {
      DhDbLog.LogAssert(BronDoirRec != null, "DBMERGETL_VWDOIR_BRNDOIRNLL");

      DhDbAlgObjectRec BronBoAoRec = BronDoirRec.HoortBijBouwobject;
      DhDbItemRec      BronItemRec = BronDoirRec.HoortBijItem;
      string           TeVerwerkenDoirStr = BronBoAoRec.MaakAlgObjStrMetType() + BronItemRec.MaakItemStr();
      DhDbLog.LogAssert(BronItemRec.ItemType == DhDbItemType.Deelobject, "DBMERGETL_VWDOIR_ITMTP");

      DhDbDeelobjectItemRelatieKeyRec DoirKeyRec = DoirKeyRecREUSE;
      // The key is the Bouwobject id plus the item id, the same pair in both databases.
      DoirKeyRec.Vul(BronBoAoRec.Id, BronItemRec.Id);
      DoelDbp.MemDbpManager.DeelobjectItemRelatieSet.DHash.TryGetValue(DoirKeyRec, out DhDbDeelobjectItemRelatieRec DoelDoirRec);
      if (DoelDoirRec == null)
        DhDbLog.LogTrace("DBMERGETL_VWDOIR_VOTODOIR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer DeelobjectItemRelatie BronDB->DoelDB: " + TeVerwerkenDoirStr);
      else
        {
        DhDbLog.LogTrace("DBMERGETL_VWDOIR_SAMEDOIR", DhDbLogSeverity.Detail, RunTypeEnObjStr, "DeelobjectItemRelatie is identiek in BronDB en DoelDB: " + TeVerwerkenDoirStr);
        VerwijderOvertolligeDorsUitDoirInDoelDb(DoelDoirRec, false);
        }

      for (int i = 0; i < BronDoirRec.QDeelobjectRelatieMemberSet.Count; i++)
        {
        DhDbDeelobjectRelatieRec BronDorRec = (DhDbDeelobjectRelatieRec)BronDoirRec.QDeelobjectRelatieMemberSet.MemberRow[i];
        VerwerkDeelobjectRelatie(BronDorRec, SleepProductenVanBedrijfMee);
        }
      }

    /// <summary>
    /// Merges one DeelobjectRelatie after its Deelobject, taking the Bouwobject and item from the
    /// owning DeelobjectItemRelatie to build the key with the Deelobject id. A relation that
    /// already exists is only logged; no field comparison is made.
    /// </summary>
    private void VerwerkDeelobjectRelatie(DhDbDeelobjectRelatieRec BronDorRec, bool SleepProductenVanBedrijfMee)
      {
      DhDbLog.LogAssert(BronDorRec != null, "DBMERGETL_VWDOR_BRNDORNLL");

      DhDbDeelobjectItemRelatieRec ParentBronDoirRec = (DhDbDeelobjectItemRelatieRec)BronDorRec.QDeelobjectItemRelatieOwnerRef.Owner;
      DhDbAlgObjectRec             BronBoAoRec       = ParentBronDoirRec.HoortBijBouwobject;
      DhDbItemRec                  BronItemRec       = ParentBronDoirRec.HoortBijItem;
      DhDbAlgObjectRec             BronDoAoRec       = (DhDbAlgObjectRec)BronDorRec.QHoortBijDeelobject.QHead.Data;
      string                       TeVerwerkenDoirStr = BronBoAoRec.MaakAlgObjStrMetType() + BronItemRec.MaakItemStr() + BronDoAoRec.MaakAlgObjStrMetType();
      DhDbLog.LogAssert(BronItemRec.ItemType == DhDbItemType.Deelobject, "DBMERGETL_VWDOR_ITMTP");
      DhDbLog.LogAssert(BronDoAoRec.AlgObjectType == DhDbAlgObjectType.Deelobject || BronDoAoRec.AlgObjectType == DhDbAlgObjectType.InstantieDeelobject, "DBMERGETL_VWDOR_DOAOTP");


      // 6) Verwerk DeelobjectRelatie, maar eerst DO thuisplaatsen
      VerwerkAlgObject(BronDoAoRec, SleepProductenVanBedrijfMee, DhDbAlgObjectTypeGroep.Overig);

      DhDbDeelobjectRelatieKeyRec DorKeyRec = DorKeyRecREUSE;
      DorKeyRec.Vul(BronBoAoRec.Id, BronItemRec.Id, BronDoAoRec.Id);
      DoelDbp.MemDbpManager.DeelobjectRelatieSet.DHash.TryGetValue(DorKeyRec, out DhDbDeelobjectRelatieRec DoelDorRec);
      if (DoelDorRec == null)
        {
        DhDbLog.LogTrace("DBMERGETL_VWDOR_VOTODOR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer DeelobjectRelatie BronDB->DoelDB: " + TeVerwerkenDoirStr);
        DhDbDeelobjectRelatie NieuweDeelobjectRelatie = new DhDbDeelobjectRelatie(BronDorRec);
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.DeelobjectRelatieSet.VerifieerVoegToeDoorUser(NieuweDeelobjectRelatie, true, false);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeDeelobjectRelatie(NieuweDeelobjectRelatie, true, 0), DoelDbp);
        }
      else
        DhDbLog.LogTrace("DBMERGETL_VWDOR_SAMEDOR", DhDbLogSeverity.Detail, RunTypeEnObjStr, "DeelobjectRelatie is identiek in BronDB en DoelDB: " + TeVerwerkenDoirStr);
      }

    /// <summary>
    /// Merges one eigenschap after what it depends on: the container object for an item-container
    /// eigenschap, otherwise the item, which in turn pulls in its container. It then adds or
    /// updates the eigenschap in the target and scans the source value for file references, so only
    /// eigenschappen the merge reaches add files.
    /// </summary>
    private void VerwerkEigenschap(DhDbEigenschapRec BronEigRec, bool IsIcEig)
      {
      DhDbLog.LogAssert(BronEigRec != null, "DBMERGETL_VWDEIG_BRNEIGNLL");

      DhDbAlgObjectRec                  BronAoRec = (DhDbAlgObjectRec)BronEigRec.QHoortBijAlgObject.QHead.Data;
      DhDbItemRec                       BronItemRec = (DhDbItemRec)BronEigRec.QHoortBijItem.QHead.Data;
      string                            TeVerwerkenEigStr = BronAoRec.MaakAlgObjStrMetType() + BronItemRec.MaakItemStr();
      DhDbLog.LogAssert(BronItemRec.ItemType == DhDbItemType.Eigenschap || BronItemRec.ItemType == DhDbItemType.Eis, "DBMERGETL_VWEIG_ITMTP");

      // An item-container eigenschap must belong to a container object of the item's class and be
      // that item's registered container eigenschap.
      if (IsIcEig)
        {
        DhDbLog.LogAssert(BronAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || BronAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject, "DBMERGETL_VWEIG_AOTP1");
        DhDbLog.LogAssert(BronAoRec.KlasseId == BronItemRec.KlasseId, "DBMERGETL_VWEIG_KLAS");
        DhDbLog.LogAssert(BronItemRec.ItemContainerEigenschap == BronEigRec, "DBMERGETL_VWEIG_ICEIG");
        VerwerkAlgObject(BronAoRec, false, DhDbAlgObjectTypeGroep.ItemcontainerAlgObject);
        }
      else
        {
        DhDbLog.LogAssert(BronAoRec.AlgObjectType != DhDbAlgObjectType.ItemContainerBouwobject && 
                          BronAoRec.AlgObjectType != DhDbAlgObjectType.ItemContainerDeelobject, "DBMERGETL_VWEIG_AOTP2");
        VerwerkItem(BronItemRec);
        }

      DhDbEigenschapKeyRec EigKeyRec = EigKeyRecREUSE;
      EigKeyRec.Vul(BronAoRec.Id, BronItemRec.Id);
      DoelDbp.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out DhDbEigenschapRec DoelEigRec);
      if (DoelEigRec == null)
        {
        // Adding a container eigenschap fails the assert if the target item already has one.
        if (IsIcEig)
          {
          DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue(BronItemRec.Id, out DhDbItemRec DoelItemRec);
          if (DoelItemRec != null)
            DhDbLog.LogAssert(DoelItemRec.ItemContainerEigenschap == null, "DBMERGETL_VWEIG_ALIC");
          }
        DhDbLog.LogTrace("DBMERGETL_VWEIG_VOTOEIG", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer Eigenschap BronDB->DoelDB: " + TeVerwerkenEigStr);
        DhDbEigenschap NieuweEigenschap = new DhDbEigenschap(BronEigRec);
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.EigenschapSet.VerifieerVoegToeDoorUser(NieuweEigenschap, false, out bool ZoekbaarIsGewijzigd);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new AldeRenOpdrachtVoegToeEigenschap(NieuweEigenschap, 0), DoelDbp);
        }
      else
        {
        if (IsIcEig)
          {
          DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue(BronItemRec.Id, out DhDbItemRec DoelItemRec);
          if (DoelItemRec != null)
            DhDbLog.LogAssert(DoelItemRec.ItemContainerEigenschap == DoelEigRec, "DBMERGETL_VWEIG_OTHIC");
          }
        DhDbEigenschap NieuweEigenschap = new DhDbEigenschap(BronEigRec);
        DhDbEigenschap DoelEigenschap   = new DhDbEigenschap(DoelEigRec);
        // ZoekbaarIsGewijzigd only picks the log level; the change itself is applied the same way.
        string DiffStr = DoelEigenschap.AfwijkendeVelden(NieuweEigenschap, out bool ZoekbaarIsGewijzigd);
        if (DiffStr == null)
          DhDbLog.LogTrace("DBMERGETL_VWEIG_SAMEEIG", DhDbLogSeverity.Detail, RunTypeEnObjStr, "Eigenschap is identiek in BronDB en DoelDB: " + TeVerwerkenEigStr);
        else
          {
          if (ZoekbaarIsGewijzigd)
            DhDbLog.LogTrace("DBMERGETL_VWEIG_WIJZEIGZKBR", DhDbLogSeverity.Detail, RunTypeEnObjStr, "Wijzig Eigenschap zoekbaarheid in DoelDB: " + TeVerwerkenEigStr + ": " + DiffStr);
          else
            DhDbLog.LogTrace("DBMERGETL_VWEIG_WIJZEIG", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Wijzig Eigenschap in DoelDB: " + TeVerwerkenEigStr + ": " + DiffStr);

          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.EigenschapSet.VerifieerWijzigDoorUser(NieuweEigenschap, false);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigEigenschap(NieuweEigenschap, 0), DoelDbp);
          }
        }

      // Scanned from the source value even when the eigenschap is unchanged, because the target
      // may still lack the files.
      FilesInEigenschapParser.ParseFilesInEigenschap(BronEigRec, TeVerwerkenEigStr, ref AantFileError);
      }

    /// <summary>
    /// Merges an OpbouwItemRelatie and then its OpbouwRelaties. The company-to-product relation
    /// gets special treatment: its extra target relations are never pruned, and its OpbouwRelaties
    /// are followed only when SleepProductenVanBedrijfMee is true, so products are pulled in only
    /// from a company requested as such.
    /// </summary>
    private void VerwerkOpbouwItemRelatie(DhDbOpbouwItemRelatieRec BronOirRec, bool IsIcOir, bool SleepProductenVanBedrijfMee)
      {
      DhDbLog.LogAssert(BronOirRec != null, "DBMERGETL_VWDOIR_BRNOIRNLL");

      DhDbAlgObjectRec     BronBoomAoRec = (DhDbAlgObjectRec)BronOirRec.QHoortBijBovenObject.QHead.Data;
      DhDbItemRec          BronItemRec   = (DhDbItemRec)BronOirRec.QHoortBijItem.QHead.Data;
      string               TeVerwerkenOirStr = BronBoomAoRec.MaakAlgObjStrMetType() + BronItemRec.MaakItemStr();
      DhDbLog.LogAssert(BronItemRec.ItemType == DhDbItemType.Opbouw || BronItemRec.ItemType == DhDbItemType.VrijeRelatie, "DBMERGETL_VWOIR_ITMTP");

      bool BbpOirViaTpDoToch = BronItemRec.Id == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD;


      // Container relation: its upper object must be a container of the item's class, and that
      // object is processed first so the relation can be added.
      if (IsIcOir)
        {
        DhDbLog.LogAssert(BronBoomAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || 
                          BronBoomAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject, "DBMERGETL_VWOIR_AOTP");
        DhDbLog.LogAssert(BronBoomAoRec.KlasseId == BronItemRec.KlasseId, "DBMERGETL_VWOIR_KLAS");
        DhDbLog.LogAssert(BronItemRec.ItemContainerOpbouwItemRelatie == BronOirRec, "DBMERGETL_VWOIR_ICOIR");

        // Verwerk IcAoRec. Nodig om IcOir te kunnen verwerken
        VerwerkAlgObject(BronBoomAoRec, false, DhDbAlgObjectTypeGroep.ItemcontainerAlgObject);
        }
      else
        {
        // Verwerk BronItemRec
        VerwerkItem(BronItemRec);
        }

      DhDbOpbouwItemRelatieKeyRec OirKeyRec = OirKeyRecREUSE;
      OirKeyRec.Vul(BronBoomAoRec.Id, BronItemRec.Id);
      DoelDbp.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(OirKeyRec, out DhDbOpbouwItemRelatieRec DoelOirRec);
      if (DoelOirRec == null)
        {
        if (IsIcOir)
          {
          DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue(BronItemRec.Id, out DhDbItemRec DoelItemRec);
          if (DoelItemRec != null)
            DhDbLog.LogAssert(DoelItemRec.ItemContainerOpbouwItemRelatie == null, "DBMERGETL_VWOIR_ALIC");
          }
        DhDbLog.LogTrace("DBMERGETL_VWOIR_VOTOOIR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer OpbouwItemRelatie BronDB->DoelDB: " + TeVerwerkenOirStr);
        DhDbOpbouwItemRelatie NieuweOpbouwItemRelatie = new DhDbOpbouwItemRelatie(BronOirRec);
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.OpbouwItemRelatieSet.VerifieerVoegToeDoorUser(NieuweOpbouwItemRelatie, false);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeOpbouwItemRelatie(NieuweOpbouwItemRelatie, 0), DoelDbp);
        }
      else
        {
        if (IsIcOir)
          {
          DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue(BronItemRec.Id, out DhDbItemRec DoelItemRec);
          if (DoelItemRec != null)
            DhDbLog.LogAssert(DoelItemRec.ItemContainerOpbouwItemRelatie == DoelOirRec, "DBMERGETL_VWOIR_OTHIC");
          }
        DhDbOpbouwItemRelatie NieuweOpbouwItemRelatie = new DhDbOpbouwItemRelatie(BronOirRec);
        DhDbOpbouwItemRelatie DoelOpbouwItemRelatie   = new DhDbOpbouwItemRelatie(DoelOirRec);
        string DiffStr = DoelOpbouwItemRelatie.AfwijkendeVelden(NieuweOpbouwItemRelatie);
        if (DiffStr == null)
          DhDbLog.LogTrace("DBMERGETL_VWOIR_SAMEOIR", DhDbLogSeverity.Detail, RunTypeEnObjStr, "OpbouwItemRelatie is identiek in BronDB en DoelDB: " + TeVerwerkenOirStr);
        else
          {
          DhDbLog.LogTrace("DBMERGETL_VWOIR_WIJZOIR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Wijzig OpbouwItemRelatie in DoelDB: " + TeVerwerkenOirStr + ": " + DiffStr);
          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.OpbouwItemRelatieSet.VerifieerWijzigDoorUser(NieuweOpbouwItemRelatie);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigOpbouwItemRelatie(NieuweOpbouwItemRelatie, 0), DoelDbp);
          }

        // Pruning is skipped for the company-to-product relation, so products the target has for
        // that company stay.
        if (!BbpOirViaTpDoToch)
          VerwijderOvertolligeOrsEnKfbosUitOirInDoelDb(DoelOirRec, false);
        }

      // 3) Verwerk OpbouwRelaties
      bool OirQHeadLeeg = DhDbQueueItem.IsQHeadNullOfLeeg(BronOirRec.QOmvatOpbouwRelaties);
      if (IsIcOir)
        {
        // Een IC-OpbouwItemRelatie heeft geen OpbouwRelaties
        DhDbLog.LogAssert(OirQHeadLeeg, "DBMERGETL_VWOIR_ICOIRMORS");
        }
      // Example: a company-to-product relation reached from a product with
      // SleepProductenVanBedrijfMee false is merged as a record, but none of its OpbouwRelaties
      // are, so the company's other products are not pulled in.
      if (!OirQHeadLeeg && (!BbpOirViaTpDoToch || SleepProductenVanBedrijfMee))
        {
        DhDbQueueItem Q = BronOirRec.QOmvatOpbouwRelaties.Next;
        while (Q != Q.QHead)
          {
          AldeRenOpbouwRelatieRec BronOrRec = (AldeRenOpbouwRelatieRec)Q.Data;
          VerwerkOpbouwRelatie(BronOrRec, false);
          Q = Q.Next;
          }
        }
      }

    /// <summary>
    /// Merges one OpbouwRelatie, keyed by upper object, item and lower object; the lower object is
    /// merged first unless SkipOnderObject. Unlike a DeelobjectRelatie, an existing relation is
    /// compared field by field and rewritten when it differs.
    /// </summary>
    private void VerwerkOpbouwRelatie(AldeRenOpbouwRelatieRec BronOrRec, bool SkipOnderObject)
      {
      DhDbLog.LogAssert(BronOrRec != null, "DBMERGETL_VWOR_BRNORNLL");

      DhDbOpbouwItemRelatieRec ParentBronOirRec = (DhDbOpbouwItemRelatieRec)BronOrRec.QHoortBijOpbouwItemRelatie.QHead.Data;
      DhDbAlgObjectRec         BronBoomAoRec    = (DhDbAlgObjectRec)ParentBronOirRec.QHoortBijBovenObject.QHead.Data;
      DhDbItemRec              BronItemRec      = (DhDbItemRec)ParentBronOirRec.QHoortBijItem.QHead.Data;
      DhDbAlgObjectRec         BronOnderAoRec   = (DhDbAlgObjectRec)BronOrRec.QHoortBijOnderBouwobject.QHead.Data;
      string                   TeVerwerkenOrStr = BronBoomAoRec.MaakAlgObjStrMetType() + BronItemRec.MaakItemStr() + BronOnderAoRec.MaakAlgObjStrMetType();
      DhDbLog.LogAssert(BronItemRec.ItemType == DhDbItemType.Opbouw || BronItemRec.ItemType == DhDbItemType.VrijeRelatie, "DBMERGETL_VWOR_ITMTP");

      // 4) Verwerk OnderObject
      if (!SkipOnderObject)
        VerwerkAlgObject(BronOnderAoRec, false, DhDbAlgObjectTypeGroep.Overig);

      AldeRenOpbouwRelatieKeyRec OrKeyRec = OrKeyRecREUSE;
      OrKeyRec.Vul(BronBoomAoRec.Id, BronItemRec.Id, BronOnderAoRec.Id);
      DoelDbp.MemDbpManager.OpbouwRelatieSet.DHash.TryGetValue(OrKeyRec, out AldeRenOpbouwRelatieRec DoelOrRec);
      if (DoelOrRec == null)
        {
        DhDbLog.LogTrace("DBMERGETL_VWOR_VOTOOR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Kopieer OpbouwRelatie BronDB->DoelDB: " + TeVerwerkenOrStr);
        DhDbOpbouwRelatie NieuweOpbouwRelatie = new DhDbOpbouwRelatie(BronOrRec);
        if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
          DoelDbp.MemDbpManager.OpbouwRelatieSet.VerifieerVoegToeDoorUser(NieuweOpbouwRelatie, false);
        else
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeOpbouwRelatie(NieuweOpbouwRelatie, 0), DoelDbp);
        }
      else
        {
        DhDbOpbouwRelatie NieuweOpbouwRelatie = new DhDbOpbouwRelatie(BronOrRec);
        DhDbOpbouwRelatie DoelOpbouwRelatie   = new DhDbOpbouwRelatie(DoelOrRec);
        string DiffStr = DoelOpbouwRelatie.AfwijkendeVelden(NieuweOpbouwRelatie);
        if (DiffStr == null)
          DhDbLog.LogTrace("DBMERGETL_VWOR_SAMEOR", DhDbLogSeverity.Detail, RunTypeEnObjStr, "OpbouwRelatie is identiek in BronDB en DoelDB: " + TeVerwerkenOrStr);
        else
          {
          DhDbLog.LogTrace("DBMERGETL_VWOR_WIJZOR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Wijzig OpbouwRelatie in DoelDB: " + TeVerwerkenOrStr + ": " + DiffStr);
          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.OpbouwRelatieSet.VerifieerWijzigDoorUser(NieuweOpbouwRelatie);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigOpbouwRelatie(NieuweOpbouwRelatie, 0), DoelDbp);
          }
        }
      }

    /// <summary>
    /// Prunes target DeelobjectItemRelaties of DoelAoRec: one counts as extra when the source has
    /// none for the same Bouwobject and item, or when VerwijderAllemaal is set. An extra one loses
    /// all its DeelobjectRelaties and the removal is logged; no separate command for the relation
    /// itself is issued here.
    /// </summary>
    private void VerwijderOvertolligeDoirsEnDorsUitAoInDoelDb(DhDbAlgObjectRec DoelAoRec, bool VerwijderAllemaal)
      {
      DhDbLog.LogAssert(DoelAoRec != null, "DBMERGETL_VWOVRTDOIR_DLAONLL");

      // VerwijderOvertolligeDoirs
      if (DoelAoRec.DeelobjectItemRelatieRow != null && DoelAoRec.AantalDeelobjectItemRelaties != 0)
        {
        // The object text is built only at the first removal, so an object with nothing to remove
        // costs no string building.
        string DoelAoStr = null;   // Evt tbv logboek
        for (int i = 0; i < DoelAoRec.DeelobjectItemRelatieRow.Length; i++)
          {
          DhDbDeelobjectItemRelatieRec DoelDoirRec = DoelAoRec.DeelobjectItemRelatieRow[i];
          if (DoelDoirRec != null)
            {
            bool VerwijderDoit;
            if (VerwijderAllemaal)
              VerwijderDoit = true;
            else
              {
              DhDbDeelobjectItemRelatieKeyRec DoirKeyRec = DoirKeyRecREUSE;
              DoirKeyRec.Vul(DoelDoirRec.BouwobjectId, DoelDoirRec.DeelobjectItemId);
              BronDbp.MemDbpManager.DeelobjectItemRelatieSet.DHash.TryGetValue(DoirKeyRec, out DhDbDeelobjectItemRelatieRec BronDoirRec);
              VerwijderDoit               = BronDoirRec == null;
              }

            if (VerwijderDoit)
              {
              DhDbItemRec DoelItemRec = DoelDoirRec.HoortBijItem;
              VerwijderOvertolligeDorsUitDoirInDoelDb(DoelDoirRec, true);

              if (DoelAoStr == null)
                DoelAoStr = DoelAoRec.MaakAlgObjStrMetType();
              string Str = DoelAoStr + DoelItemRec.MaakItemStr();
              DhDbLog.LogTrace("DBMERGETL_VWOVRTDOIR_VERWDOIR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder DeelobjectItemRelatie uit DoelDBP: " + Str);
              }
            }
          }
        }
      }

    /// <summary>
    /// Removes target DeelobjectRelaties of one DeelobjectItemRelatie that the source lacks, or all
    /// of them when VerwijderAllemaal is set.
    /// </summary>
    private void VerwijderOvertolligeDorsUitDoirInDoelDb(DhDbDeelobjectItemRelatieRec DoelDoirRec, bool VerwijderAllemaal)
      {
      DhDbLog.LogAssert(DoelDoirRec != null, "DBMERGETL_VWOVRTDOR_DLDOIRNLL");

      DhDbAlgObjectRec DoelBoAoRec = DoelDoirRec.HoortBijBouwobject;
      DhDbItemRec      DoelItemRec = DoelDoirRec.HoortBijItem;

      // VerwijderOvertolligeDors
      string DoirStr = null;   // Evt tbv logboek
      // Runs from the last member down, so removals that shrink MemberRow do not shift members
      // still to be visited.
      for (int i = DoelDoirRec.QDeelobjectRelatieMemberSet.Count - 1; i >= 0 ; i--)
        {
        DhDbDeelobjectRelatieRec DoelDorRec = (DhDbDeelobjectRelatieRec)DoelDoirRec.QDeelobjectRelatieMemberSet.MemberRow[i];
        DhDbAlgObjectRec         DoelDoAoRec = (DhDbAlgObjectRec)DoelDorRec.QHoortBijDeelobject.QHead.Data;

        bool VerwijderDor;
        if (VerwijderAllemaal)
          VerwijderDor = true;
        else
          {
          DhDbDeelobjectRelatieKeyRec DorKeyRec = DorKeyRecREUSE;
          DorKeyRec.Vul(DoelDorRec.BouwobjectId, DoelDorRec.DeelobjectItemId, DoelDorRec.DeelobjectId);
          BronDbp.MemDbpManager.DeelobjectRelatieSet.DHash.TryGetValue(DorKeyRec, out DhDbDeelobjectRelatieRec BronDorRec);
          VerwijderDor = BronDorRec == null;
          }

        if (VerwijderDor)
          {
          if (DoirStr == null)
            DoirStr = DoelBoAoRec.MaakAlgObjStrMetType() + DoelItemRec.MaakItemStr();
          string DorStr = DoirStr + DoelDoAoRec.MaakAlgObjStrMetType();
          DhDbLog.LogTrace("DBMERGETL_VERWOVRTDOR_VERWDOR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder DeelobjectRelatie uit DoelDBP: " + DorStr);
          if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
            DoelDbp.MemDbpManager.DeelobjectRelatieSet.VerifieerVerwijderDoorUser(DoelDorRec.BouwobjectId, DoelDorRec.DeelobjectItemId, DoelDorRec.DeelobjectId);
          else
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderDeelobjectRelatie(DoelDorRec.BouwobjectId, DoelDorRec.DeelobjectItemId, DoelDorRec.DeelobjectId, 0), DoelDbp);
          }
        }
      }

    /// <summary>
    /// Removes target eigenschappen of the object that the source lacks for the same object and
    /// item, or all of them when VerwijderAllemaal is set.
    /// </summary>
    private void VerwijderOvertolligeEigsUitAoInDoelDb(DhDbAlgObjectRec DoelAoRec, bool VerwijderAllemaal)
      {
      DhDbLog.LogAssert(DoelAoRec != null, "DBMERGETL_VWOVRTEIG_DLAONLL");

      // VerwijderOvertolligeEigenschappen
      if (!DhDbQueueItem.IsQHeadNullOfLeeg(DoelAoRec.QOmvatEigenschappen))
        {
        string DoelAoStr = null;   // Evt tbv logboek
        DhDbQueueItem Q = DoelAoRec.QOmvatEigenschappen.Next;
        while (Q != Q.QHead)
          {
          DhDbEigenschapRec DoelEigRec = (DhDbEigenschapRec)Q.Data;
          // The next element is taken before the current one can be removed, so unlinking it does
          // not break the walk.
          Q = Q.Next;
          DhDbItemRec       DoelItemRec = (DhDbItemRec)DoelEigRec.QHoortBijItem.QHead.Data;

          bool VerwijderEig;
          if (VerwijderAllemaal)
            VerwijderEig = true;
          else
            {
            DhDbEigenschapKeyRec EigKeyRec = EigKeyRecREUSE;
            EigKeyRec.Vul(DoelAoRec.Id, DoelItemRec.Id);
            BronDbp.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out DhDbEigenschapRec BronEigRec);
            VerwijderEig = BronEigRec == null;
            }

          if (VerwijderEig)
            {
            if (DoelAoStr == null)
              DoelAoStr = DoelAoRec.MaakAlgObjStrMetType();
            string Str = DoelAoStr + DoelItemRec.MaakItemStr();
            DhDbLog.LogTrace("DBMERGETL_VWOVRTEIG_VERWEIG", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder Eigenschap uit DoelDBP: " + Str);

            if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
              DoelDbp.MemDbpManager.EigenschapSet.VerifieerVerwijderDoorUser(DoelAoRec.Id, DoelItemRec.Id, true);
            else
              DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new AldeRenOpdrachtVerwijderEigenschap(DoelAoRec.Id, DoelItemRec.Id, 0), DoelDbp);
            }
          }
        }
      }

    /// <summary>
    /// Removes target OpbouwItemRelaties that the source lacks, or all of them; each removed
    /// relation first loses all its OpbouwRelaties and any knijpfilter objects below them.
    /// </summary>
    private void VerwijderOvertolligeOirsEnOrsEnKfbosUitAoInDoelDb(DhDbAlgObjectRec DoelAoRec, bool VerwijderAllemaal)
      {
      DhDbLog.LogAssert(DoelAoRec != null, "DBMERGETL_VWOVRTOIR_DLAONLL");

      // VerwijderOvertolligeOirs
      if (!DhDbQueueItem.IsQHeadNullOfLeeg(DoelAoRec.QOmvatOpbouwItemRelaties))
        {
        string DoelAoStr = null;   // Evt tbv logboek
        DhDbQueueItem Q = DoelAoRec.QOmvatOpbouwItemRelaties.Next;
        while (Q != Q.QHead)
          {
          DhDbOpbouwItemRelatieRec DoelOirRec = (DhDbOpbouwItemRelatieRec)Q.Data;
          // The next element is taken before a removal, as in the eigenschap loop.
          Q = Q.Next;

          bool VerwijderOir;
          if (VerwijderAllemaal)
            VerwijderOir = true;
          else
            {
            DhDbOpbouwItemRelatieKeyRec OirKeyRec = OirKeyRecREUSE;
            OirKeyRec.Vul(DoelOirRec.BovenObjectId, DoelOirRec.OpbouwItemId);
            BronDbp.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(OirKeyRec, out DhDbOpbouwItemRelatieRec BronOirRec);
            VerwijderOir = BronOirRec == null;
            }

          if (VerwijderOir)
            {
            VerwijderOvertolligeOrsEnKfbosUitOirInDoelDb(DoelOirRec, true);

            if (DoelAoStr == null)
              DoelAoStr = DoelAoRec.MaakAlgObjStrMetType();
            DhDbItemRec DoelItemRec = (DhDbItemRec)DoelOirRec.QHoortBijItem.QHead.Data;
            string Str = DoelAoStr + DoelItemRec.MaakItemStr();
            DhDbLog.LogTrace("DBMERGETL_VWOVRTOIR_VERWOIR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder OpbouwItemRelatie uit DoelDBP: " + Str);

            if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
              DoelDbp.MemDbpManager.OpbouwItemRelatieSet.VerifieerVerwijderDoorUser(DoelOirRec.BovenObjectId, DoelOirRec.OpbouwItemId, true);
            else
              DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderOpbouwItemRelatie(DoelOirRec.BovenObjectId, DoelOirRec.OpbouwItemId, 0), DoelDbp);
            }
          }
        }
      }

    /// <summary>
    /// Removes target OpbouwRelaties of one OpbouwItemRelatie that the source lacks, or all of
    /// them; when a removed relation's lower object is a knijpfilter Bouwobject, that object is
    /// removed as well.
    /// </summary>
    private void VerwijderOvertolligeOrsEnKfbosUitOirInDoelDb(DhDbOpbouwItemRelatieRec DoelOirRec, bool VerwijderAllemaal)
      {
      DhDbLog.LogAssert(DoelOirRec != null, "DBMERGETL_VWOVRTOR_DLOIRNLL");

      // VerwijderOvertolligeOrs
      if (!DhDbQueueItem.IsQHeadNullOfLeeg(DoelOirRec.QOmvatOpbouwRelaties))
        {
        DhDbAlgObjectRec DoelBoomAoRec  = (DhDbAlgObjectRec)DoelOirRec.QHoortBijBovenObject.QHead.Data;
        DhDbItemRec      DoelItemRec    = (DhDbItemRec)DoelOirRec.QHoortBijItem.QHead.Data;
        string OirStr = null;   // Evt tbv logboek
        DhDbLog.LogAssert(DoelItemRec.ItemType == DhDbItemType.Opbouw || DoelItemRec.ItemType == DhDbItemType.VrijeRelatie, "DBMERGETL_VWOVRTOR_ITMTP");

        DhDbQueueItem Q = DoelOirRec.QOmvatOpbouwRelaties.Next;
        while (Q != Q.QHead)
          {
          AldeRenOpbouwRelatieRec DoelOrRec = (AldeRenOpbouwRelatieRec)Q.Data;
          Q = Q.Next;
          DhDbAlgObjectRec DoelOnderAoRec = (DhDbAlgObjectRec)DoelOrRec.QHoortBijOnderBouwobject.QHead.Data;

          bool VerwijderOr;
          if (VerwijderAllemaal)
            VerwijderOr = true;
          else
            {
            AldeRenOpbouwRelatieKeyRec OrKeyRec = OrKeyRecREUSE;
            OrKeyRec.Vul(DoelOrRec.BovenObjectId, DoelOrRec.OpbouwItemId, DoelOrRec.OnderBouwobjectId);
            BronDbp.MemDbpManager.OpbouwRelatieSet.DHash.TryGetValue(OrKeyRec, out AldeRenOpbouwRelatieRec BronOrRec);
            VerwijderOr = BronOrRec == null;
            }

          if (VerwijderOr)
            {
            if (OirStr == null)
              OirStr = DoelBoomAoRec.MaakAlgObjStrMetType() + DoelItemRec.MaakItemStr();
            string OrStr = OirStr + DoelOnderAoRec.MaakAlgObjStrMetType();
            DhDbLog.LogTrace("DBMERGETL_VERWOVRTOR_VERWOR", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder OpbouwRelatie uit DoelDBP: " + OrStr);

            if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
              DoelDbp.MemDbpManager.OpbouwRelatieSet.VerifieerVerwijderDoorUser(DoelOrRec.BovenObjectId, DoelOrRec.OpbouwItemId, DoelOrRec.OnderBouwobjectId);
            else
              DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderOpbouwRelatie(DoelOrRec.BovenObjectId, DoelOrRec.OpbouwItemId, DoelOrRec.OnderBouwobjectId, 0), DoelDbp);

            // A knijpfilter Bouwobject is not kept once its relation is removed.
            if (DoelOnderAoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
              VerwijderOvertolligeKfbo(DoelOnderAoRec);
            }
          }
        }
      }

    /// <summary>
    /// Removes a knijpfilter Bouwobject from the target: first all its DeelobjectItemRelaties and
    /// eigenschappen, then the object itself. After the dry-run verification it asserts that the
    /// object's child, instance, DeelobjectRelatie, OpbouwItemRelatie and knijpfilter queues are
    /// empty.
    /// </summary>
    private void VerwijderOvertolligeKfbo(DhDbAlgObjectRec DoelKfboRec)
      {
      DhDbLog.LogAssert(DoelKfboRec != null, "DBMERGETL_VWOVRTKFBO_DLKFBONLL");

      VerwijderOvertolligeDoirsEnDorsUitAoInDoelDb(DoelKfboRec, true);
      VerwijderOvertolligeEigsUitAoInDoelDb(DoelKfboRec, true);
      string KfboStr = DoelKfboRec.MaakAlgObjStrMetType();
      DhDbLog.LogTrace("DBMERGETL_VERWOVRTKFBO_VERWKFBO", DhDbLogSeverity.Extensive, RunTypeEnObjStr, "Verwijder Knijpfilter uit DoelDBP: " + KfboStr);
      if (IsDryRun | VERHINDER_MUTEREN_DOELDBP)
        {
        DoelDbp.MemDbpManager.AlgObjectSet.VerifieerVerwijderDoorUser(DoelKfboRec.Id, false, true);
        DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(DoelKfboRec.QOmvatBoomkinderen), "DBMERGETL_VERWOVRTKFBO_OMVTBOMKNDR");
        DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(DoelKfboRec.QOmvatInstantieBouwobjecten), "DBMERGETL_VERWOVRTKFBO_OMVTINSTBO");
        DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(DoelKfboRec.QOmvatDeelobjectRelaties), "DBMERGETL_VERWOVRTKFBO_OMVTDOR");
        DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(DoelKfboRec.QOmvatOpbouwItemRelaties), "DBMERGETL_VERWOVRTKFBO_OMVTOIR");
        DhDbLog.LogAssert(DhDbQueueItem.IsQHeadNullOfLeeg(DoelKfboRec.QOmvatKnijpFilters), "DBMERGETL_VERWOVRTKFBO_OMVTKFBO");
        }
      else
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderAlgObject(DoelKfboRec.Id, false, 0), DoelDbp);
      }
      #endregion
    // --------------------------------------------------------------------------------------------------------------------
    #region Merge files

    private void CompleteerEnMergeFiles()
      {
      // Nu kunnen we de Files gaan verwerken
      // 1) Completeer DhDbFileInformatie met de verwijzingen uit recepten (andere files hoeven we niet te scannen)
      if (FileDHash.Count == 0)
        {
        // No eigenschap referenced a file, so there is nothing to expand or compare.
        DhDbLog.LogTrace("DBMERGETL_CEMRGFILS_NOFILES", DhDbLogSeverity.Extensive, RunTypeStr, "Geen file-referenties in EIGs gevonden om te mergen");
        return;
        }

      if (ReceptFileList.Count == 0)
        DhDbLog.LogTrace("DBMERGETL_CEMRGFILS_NORCPTFLS", DhDbLogSeverity.Extensive, RunTypeStr, "Geen receptfile-referenties in EIGs gevonden");
      else
        {
        // ReceptFileList can grow inside this loop when a recipe refers to another recipe; Count
        // is read on each pass, so nested recipes are parsed too. FileDHash lets each recipe be
        // queued once, which also ends the loop when recipes refer to each other.
        for (int i = 0; i < ReceptFileList.Count; i++)
          {
          DhDbFileInformatie ReceptFileInfo = ReceptFileList[i];
          ParseReceptFileEnExpandeerEnAdministreer(ReceptFileInfo);
          }
        }

      // 2) Merge de files
      foreach (KeyValuePair<string, DhDbFileInformatie> Entry in FileDHash)
        {
        // Merging starts only after all recipes are expanded, so every file is compared and copied
        // once, however many parents it has.
        DhDbFileInformatie FileInformatie = Entry.Value;
        MergeFileZonodig(FileInformatie);
        }
      }

    /// <summary>
    /// Fills FileRefsInReceptList for one recipe and administers each reference with its 1-based
    /// position in the recipe.
    /// </summary>
    private void ParseReceptFileEnExpandeerEnAdministreer(DhDbFileInformatie ReceptFileInfo)
      {
      string ReceptFileStr = ReceptFileInfo.FileStr;

      // Parse
      FileRefsInReceptList.Clear();
      ParseReceptFile(ReceptFileStr);

      // Expandeer eventuele wildcards en
      // 3) Administreer de gevonden files
      for (int i = 0; i < FileRefsInReceptList.Count; i++)
        {
        int    RangNr            = i + 1;
        string ReceptFileRefStr  = FileRefsInReceptList[i];
        VerwerkReceptFileRefStr(ReceptFileRefStr, ReceptFileInfo, RangNr);
        }
      }

    private void ParseReceptFile(string ReceptFileStr)
      {
      // Callback path: the application reads the recipe from the source base path plus its
      // relative name. A failing callback adds one to AantFileError, and the run goes on with
      // whatever references the list already holds.
      if (GEBRUIK_CALLBACK_RECEPTEN_PARSER)
        try
          {
          // Gebruik applicatie-callback-parser om recept te lezen 
          string RelVolledigReceptFilename = BronBasisPad + ReceptFileStr;
          GeefGebruikteBestandenInRecept(RelVolledigReceptFilename, FileRefsInReceptList);
          }
        catch (Exception Ex)
          {
          new DhDbException("DBMERGETL_PRSRCPTFL_PCLBCKERR", DhDbLogSeverity.Stop, RunTypeStr, "Parsen receptfile door callback faalt: [" + ReceptFileStr + "]", Ex);
          AantFileError++;
          }
      else
        // Gebruik zelf-geimplementeerde parser
        FilesInReceptFileParser.ParseFilesInReceptFile(ReceptFileStr, FileRefsInReceptList, ref AantFileError);
      }

    /// <summary>
    /// Skips null silently, and an empty reference or one outside the data directory with a logged
    /// error; each error adds to AantFileError and skips only that reference.
    /// </summary>
    private void VerwerkReceptFileRefStr(string ReceptFileRefStr, DhDbFileInformatie ReceptFileInfo, int RangNr)
      {
      if (ReceptFileRefStr == null)
        return;

      string ReceptFileStr = ReceptFileInfo.FileStr;

      if (ReceptFileRefStr.Length == 0)
        {
        DhDbLog.LogError("DBMERGETL_VWRCPTFLRF_LEEGFLRF", DhDbLogSeverity.Stop, RunTypeStr, "Recept " + ReceptFileStr + " heeft lege filereferentie op plek " + RangNr.ToString());
        AantFileError++;
        return;
        }

      // Recipe references are not decoded or lowercased here; the prefix test is an ordinary
      // case-sensitive StartsWith against the lowercased DataPadRelatief.
      if (!ReceptFileRefStr.StartsWith(DataPadRelatief))
        {
        DhDbLog.LogError("DBMERGETL_VWRCPTFLRF_FOUTFLREF", DhDbLogSeverity.Error, RunTypeStr, "Recept " + ReceptFileStr + " heeft filereferentie die niet start met [" + DataPadRelatief + "] op plek " + RangNr.ToString() + ": [" + ReceptFileRefStr + "]");
        AantFileError++;
        return;
        }

      // Goede ReceptFileRefStr
      VerwerkGoedeReceptFileRefStr(ReceptFileRefStr, ReceptFileInfo, RangNr, ReceptFileStr);
      }

    /// <summary>
    /// A reference ending in the separator names a directory and gets the wildcard appended; any
    /// reference containing the wildcard is expanded. Example: x\img\ becomes x\img\* with a
    /// warning. The caller has already rejected empty strings, so reading the last character is in
    /// range.
    /// </summary>
    private void VerwerkGoedeReceptFileRefStr(string ReceptFileRefStr, DhDbFileInformatie ReceptFileInfo, int RangNr, string ReceptFileStr)
      {
      // Is ReceptFileRefStr een directory
      bool IsWildCardReferentie;
      if (ReceptFileRefStr[ReceptFileRefStr.Length - 1] == PADSEPARATOR)
        {
        DhDbLog.LogWarning("DBMERGETL_VWGRCPTFLRF_DIRREF", DhDbLogSeverity.Warning, "Directory-verwijzing: van [" + ReceptFileStr + "] naar [" + ReceptFileRefStr + "] op plek " + RangNr.ToString());
        ReceptFileRefStr    += FILEWILDCARD;              // geef handmatig wildcard aan om rest directory (sub)files mee te nemen 
        IsWildCardReferentie = true;
        }
      else
        IsWildCardReferentie = ReceptFileRefStr.Contains(FILEWILDCARD);

      ExpandeerZonodigEnAdminitreerReceptFileRef(ReceptFileRefStr, IsWildCardReferentie, ReceptFileInfo, RangNr);
      }

    /// <summary>
    /// Expands a wildcard reference into concrete files, or puts a plain one in the reused one-slot
    /// list, then administers each result with the unexpanded text kept for the (wc) mark in logs.
    /// A null list from a failed expansion administers nothing.
    /// </summary>
    private void ExpandeerZonodigEnAdminitreerReceptFileRef(string ReceptFileRefStr, bool IsWildCardReferentie, DhDbFileInformatie ReceptFileInfo, int RangNr)
      {
      // Expandeer eventuele wildcard
      List<string> ExpandedReceptFileRefStrList;
      string       WildCardReceptFileRefStr;      // Null wanneer ExpandedReceptFileRefStr niet het origineel is
      if (IsWildCardReferentie)
        {
        // Expandeer wildcard in file-referentie 
        WildCardReceptFileRefStr    = ReceptFileRefStr;
        ExpandedReceptFileRefStrList = ExpandeerWildCardReferentie(ReceptFileRefStr);
        }
      else
        {
        // Geen wildcard, elimineer toch het repeterend aanmaken van lijsten        
        WildCardReceptFileRefStr     = null;
        ExpandedReceptFileRefStrList = SingleFileRefExpandStrList;
        ExpandedReceptFileRefStrList[0] = ReceptFileRefStr;
        }

      // 3) Administreer expanded files
      if (ExpandedReceptFileRefStrList != null)
        for (int i = 0; i < ExpandedReceptFileRefStrList.Count; i++)
          {
          string ExpandedReceptFileRefStr = ExpandedReceptFileRefStrList[i];
          AdministreerFileRefUitRecept(ExpandedReceptFileRefStr, ReceptFileInfo, RangNr, WildCardReceptFileRefStr);
          }
      }

    /// <summary>
    /// Expands against the source tree, using BronBasisPad plus the reference and passing the base
    /// length; the results serve as FileDHash keys relative to the base, like every other key. A
    /// failure counts one file error and returns null.
    /// </summary>
    private List<string> ExpandeerWildCardReferentie(string ReceptFileRefStr)
      {
      try
        {
        return DhBasisVariabele.GetFilesMetWildcardsInPad(BronBasisPad + ReceptFileRefStr, BronBasisPad.Length);
        }
      catch (Exception Ex)
        {
        new DhDbException("DBMERGETL_EXPWCREF_WCPADEXPNS", DhDbLogSeverity.Stop, RunTypeStr, "Expanderen wildcard-filepad faalt: [" + ReceptFileRefStr + "]", Ex);
        AantFileError++;
        return null;
        }
      }

    /// <summary>
    /// Same bookkeeping as for eigenschap references, with a file as parent; a new recipe is
    /// appended to ReceptFileList and so is parsed later in the same loop.
    /// </summary>
    private void AdministreerFileRefUitRecept(string ExpandedReceptFileRefStr, DhDbFileInformatie ReceptFileInfo, int RangNr, string OngeexpandeerdeOuderFileStr)
      {
      if (FileDHash.TryGetValue(ExpandedReceptFileRefStr, out DhDbFileInformatie ExistFileInfo))
        ExistFileInfo.VoegToeOuderFile(ReceptFileInfo, RangNr, OngeexpandeerdeOuderFileStr);
      else
        {
        DhDbFileInformatie NieuwFileInfo = new DhDbFileInformatie(ExpandedReceptFileRefStr);
        NieuwFileInfo.VoegToeOuderFile(ReceptFileInfo, RangNr, OngeexpandeerdeOuderFileStr);
        FileDHash.Add(ExpandedReceptFileRefStr, NieuwFileInfo);
        if (NieuwFileInfo.IsReceptFile)
          ReceptFileList.Add(NieuwFileInfo);
        }
      }

    /// <summary>
    /// Decides for one file whether it must be mutated, counts it per top directory, copies it to
    /// the target unless the run or target files are blocked, and in a real run also copies the
    /// source file to the local copy directory. A file is mutated when it exists in the source and
    /// is missing in the target, or when both exist and differ in size or content.
    /// </summary>
    private void MergeFileZonodig(DhDbFileInformatie FileInformatie)
      {
      // 1) Bepaal of de file verwerkt moet worden
      string RelFileStr          = FileInformatie.FileStr;
      string OuderStr            = FileInformatie.GeefOuderString();
      string BronFilePad         = BronBasisPad + RelFileStr;
      string DoelFilePad         = DoelBasisPad + RelFileStr;

      // A missing source or a failed check sets VerwerkFile false, and the file is skipped.
      KijkOfDeFilesBestaan(BronFilePad, DoelFilePad, FileInformatie, OuderStr, out bool DoelFileBestaat, out bool VerwerkFile);
      if (VerwerkFile)
        {
        if (DoelFileBestaat)
          VergelijkBeideFiles(FileInformatie, BronFilePad, DoelFilePad, OuderStr, ref VerwerkFile);
        else
          DhDbLog.LogTrace("DBMERGETL_MRGFILZN_VOTOFIL", DhDbLogSeverity.Extensive, RunTypeStr, "Kopieer file Bron->Doel: [" + FileInformatie.FileStr + "], " + OuderStr);
        }

      if (VerwerkFile)
        {
        // 2) Houd per TopDir het aantal mutaties bij
        SlaTopDirFileMutatieGegevensOp(RelFileStr);

        // 3) Merge file
        if (!IsDryRun && !VERHINDER_MUTEREN_DOELFILES)
          VoerFileMutatieUit(BronFilePad, DoelFilePad, DoelFileBestaat, FileInformatie, OuderStr);

        // 4) Evt lokaal kopieeren
        if (!IsDryRun && MUTATIEFILES_LOKAAL_KOPIEREN)
          {
          string MutatieFileLokaalKopiePad = DhDbFiler.PathCombine(KopieenVanMutatieFilesPad, RelFileStr);
          DhDbFiler.CopyFile(BronFilePad, MutatieFileLokaalKopiePad, true, false, true, "MergeFileKopie");
          }
        }
      }

    /// <summary>
    /// Counts a mutation under the directory right below the data directory. Example with data name
    /// x: in x\img\a.png the first separator after x\ is at index 5, giving x\img; x\a.png has none
    /// and counts under x.
    /// </summary>
    private void SlaTopDirFileMutatieGegevensOp(string FileStr)
      {
      string TopDirStr;
      int    PadSepPos = FileStr.IndexOf(PADSEPARATOR, DataPadRelatief.Length);
      if (PadSepPos < 0)
        TopDirStr = DataPadRelatiefZonderScheider;
      else
        TopDirStr = FileStr.Remove(PadSepPos);

      // Administreer aantal mutaties
      if (TopDirFileMutaties.TryGetValue(TopDirStr, out DhDbTopDirFileMutatieGegevens AantFileMutaties))
        AantFileMutaties.AantalFileMutaties++;
      else
        TopDirFileMutaties.Add(TopDirStr, new DhDbTopDirFileMutatieGegevens());
      }

    /// <summary>
    /// Copies with overwrite only when the target exists; a failure is logged as a Wijzig or
    /// Kopieer action, counted and not rethrown.
    /// </summary>
    private void VoerFileMutatieUit(string BronFilePad, string DoelFilePad, bool DoelFileBestaat, DhDbFileInformatie FileInformatie, string OuderStr)
      {
      bool Overschrijf = DoelFileBestaat;
      try
        {
        DhDbFiler.CopyFile(BronFilePad, DoelFilePad, true, Overschrijf, true, "MergeFile");
        }
      catch
        {
        string CPaktieStr;
        if (Overschrijf)
          CPaktieStr = "Wijzig";
        else
          CPaktieStr = "Kopieer";
        DhDbLog.LogError("DBMERGETL_VRFILMTU_MUTFLFAAL", DhDbLogSeverity.Stop, 
                     RunTypeStr, CPaktieStr + "-actie van file [" + FileInformatie.FileStr + "] faalt, " + OuderStr);
        AantFileError++;
        return;
        }
      }

    /// <summary>
    /// Size first, content only when the sizes match; equal files are logged and VerwerkFile
    /// cleared, different files are logged as a change. Any failed check also clears VerwerkFile.
    /// </summary>
    private void VergelijkBeideFiles(DhDbFileInformatie FileInformatie, string BronFilePad, string DoelFilePad, string OuderStr, ref bool VerwerkFile)
      {
      // 2) Bepaal of bestanden al gelijk zijn
      KijkNaarDeSizeVanDeFiles(BronFilePad, DoelFilePad, FileInformatie, OuderStr, ref VerwerkFile, out bool FileSizesZijnGelijk);
      bool FilesZijnGelijk = true;
      if (VerwerkFile)
        {
        if (FileSizesZijnGelijk)
          KijkNaarDeInhoudVanDeFiles(BronFilePad, DoelFilePad, FileInformatie, OuderStr, ref VerwerkFile, out FilesZijnGelijk);
        else
          FilesZijnGelijk = false;
        }

      if (VerwerkFile)
        {
        if (FilesZijnGelijk)
          {
          DhDbLog.LogTrace("DBMERGETL_VRGBDFILS_SAMEFIL", DhDbLogSeverity.Detail, RunTypeStr, "File is identiek in Bron en Doel: [" + FileInformatie.FileStr + "], " + OuderStr);
          VerwerkFile = false;
          }
        else
          DhDbLog.LogTrace("DBMERGETL_VRGBDFILS_WIJZFIL", DhDbLogSeverity.Extensive, RunTypeStr, "Wijzig file Bron->Doel: [" + FileInformatie.FileStr + "], " + OuderStr);
        }
      }

    /// <summary>
    /// A negative result from DhDbFiler.CompareBinFiles is taken as equal contents. On an exception
    /// the file is skipped, and FilesZijnGelijk is set only to fill the out parameter.
    /// </summary>
    private void KijkNaarDeInhoudVanDeFiles(string BronFilePad, string DoelFilePad, DhDbFileInformatie FileInformatie, string OuderStr, ref bool VerwerkFile, out bool FilesZijnGelijk)
      {
      try
        {
        long Result        = DhDbFiler.CompareBinFiles(BronFilePad, DoelFilePad, 0, 0, 0, 0);
        FilesZijnGelijk    = Result < 0;
        }
      catch
        {
        DhDbLog.LogError("DBMERGETL_KNDIHVDFL_FLCMPRFAAL", DhDbLogSeverity.Stop, RunTypeStr,
                    "Kan Bronfile  en Doelfile [" + FileInformatie.FileStr + "] niet met elkaar vergelijken, " + OuderStr);
        AantFileError++;
        VerwerkFile        = false;
        FilesZijnGelijk    = true;   // N.V.T. Bij VerwerkFile
        }
      }

    /// <summary>
    /// GetFileSize returns a negative value on failure; a failure on either side counts an error
    /// and skips the file.
    /// </summary>
    private void KijkNaarDeSizeVanDeFiles(string BronFilePad, string DoelFilePad, DhDbFileInformatie FileInformatie, string OuderStr, ref bool VerwerkFile, out bool FileSizesZijnGelijk)
      {
      long BronFileSize = DhDbFiler.GetFileSize(BronFilePad);
      if (BronFileSize >= 0)
        {
        long DoelFileSize = DhDbFiler.GetFileSize(DoelFilePad);
        if (DoelFileSize >= 0)
          FileSizesZijnGelijk = BronFileSize == DoelFileSize;
        else
          {
          DhDbLog.LogError("DBMERGETL_KNDSZVDFL_DLTIMSTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Doelfile [" + FileInformatie.FileStr + "] niet de size verkrijgen, " + OuderStr);
          AantFileError++;
          VerwerkFile         = false;
          FileSizesZijnGelijk = default; // N.V.T. Bij VerwerkFile
          }
        }
      else
        {
        DhDbLog.LogError("DBMERGETL_KNDSZVDFL_BRTIMSTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Bronfile [" + FileInformatie.FileStr + "] niet de size verkrijgen, " + OuderStr);
        AantFileError++;
        VerwerkFile         = false;
        FileSizesZijnGelijk = default; // N.V.T. Bij VerwerkFile
        }
      }

    /// <summary>
    /// Timestamp-based check: equal timestamps count as identical files and clear VerwerkFile, and
    /// a failed timestamp read counts an error and skips the file.
    /// </summary>
    private void KijkNaarDeTimestampVanDeFiles(string BronFilePad, string DoelFilePad, DhDbFileInformatie FileInformatie, string OuderStr, ref bool VerwerkFile)
      {
      if (DhDbFiler.GetFileTimestamp(BronFilePad, out DateTime BronFileTimestamp))
        {
        if (DhDbFiler.GetFileTimestamp(DoelFilePad, out DateTime DoelFileTimestamp))
          {
          if (BronFileTimestamp == DoelFileTimestamp)
            {
            DhDbLog.LogTrace("DBMERGETL_KNDTSVDFL_SAMEFIL", DhDbLogSeverity.Detail, RunTypeStr, "File is identiek in Bron en Doel: [" + FileInformatie.FileStr + "], " + OuderStr);
            VerwerkFile = false;
            }
          else
            DhDbLog.LogTrace("DBMERGETL_KNDTSVDFL_WIJZFIL", DhDbLogSeverity.Extensive, RunTypeStr, "Wijzig file Bron->Doel: [" + FileInformatie.FileStr + "], " + OuderStr);
          }
        else
          {
          DhDbLog.LogError("DBMERGETL_KNDTSVDFL_DLTIMSTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Doelfile [" + FileInformatie.FileStr + "] niet de timestamp verkrijgen, " + OuderStr);
          AantFileError++;
          VerwerkFile = false;
          }
        }
      else
        {
        DhDbLog.LogError("DBMERGETL_KNDTSVDFL_BRTIMSTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Bronfile [" + FileInformatie.FileStr + "] niet de timestamp verkrijgen, " + OuderStr);
        AantFileError++;
        VerwerkFile = false;
        }
      }

    /// <summary>
    /// Starts from process and target missing; a missing source, or an exception while checking it,
    /// skips the file, and the target is checked only when the source is fine. The result chooses
    /// between copy and overwrite.
    /// </summary>
    private void KijkOfDeFilesBestaan(string BronFilePad, string DoelFilePad, DhDbFileInformatie FileInformatie, string OuderStr, out bool DoelFileBestaat, out bool VerwerkFile)
      {
      DoelFileBestaat = false;
      VerwerkFile = true;
      try
        {
        if (!DhDbFiler.FileBestaat(BronFilePad))
          {
          DhDbLog.LogError("DBMERGETL_KODFLSBST_BRNOTEXST", DhDbLogSeverity.Stop, RunTypeStr, "Bronfile [" + FileInformatie.FileStr + "] bestaat niet, " + OuderStr);
          AantFileError++;
          VerwerkFile = false;
          }
        }
      catch
        {
        DhDbLog.LogError("DBMERGETL_KODFLSBST_BRBESTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Bronfile [" + FileInformatie.FileStr + "] niet bepalen of hij bestaat, " + OuderStr);
        AantFileError++;
        VerwerkFile = false;
        }

      if (VerwerkFile)
        {
        try
          {
          DoelFileBestaat = DhDbFiler.FileBestaat(DoelFilePad);
          }
        catch
          {
          DhDbLog.LogError("DBMERGETL_KODFLSBST_DLBESTFAAL", DhDbLogSeverity.Stop, RunTypeStr, "Kan van Doelfile [" + FileInformatie.FileStr + "] niet bepalen of hij bestaat, " + OuderStr);
          AantFileError++;
          VerwerkFile = false;
          }
        }
      }

    /// <summary>
    /// Logs one line per top directory with its mutation count, or a single line saying there were
    /// none.
    /// </summary>
    private void PrintTopDirFileMutatieGegevens()
      {
      if (TopDirFileMutaties.Count == 0)
        DhDbLog.LogTrace("DBMERGETL_PTPDRFLMG_NOFILMUTS", DhDbLogSeverity.Extensive, RunTypeStr, "Er zijn geen filemutaties in en onder de TopDirs");
      else
        {
        foreach (KeyValuePair<string, DhDbTopDirFileMutatieGegevens> kvp in TopDirFileMutaties)
          {
          DhDbLog.LogTrace("DBMERGETL_PTPDRFLMG_STATS", DhDbLogSeverity.Extensive, RunTypeStr, "In en onder TopDir [" + kvp.Key +
                                                                     "] zijn #" + kvp.Value.AantalFileMutaties.ToString() + " files gemuteerd");
          }
        }
      }

    #endregion
    // --------------------------------------------------------------------------------------------------------------------
    }
  }
