/*
 * Opens one database per instance: an Access (.mdb) or SQL Server Compact (.sdf) file, or a SQL
 * Server connection string. For file databases, the constructor first derives path stems from the
 * folder, DbNaam and the old/new postfixes. It then checks for leftover work files, takes a lock
 * file, copies or moves the database to a work name chosen by the usage mode, may compact it, and
 * opens the connection. Every query method shares that connection, and the first change writes a
 * changemark file that later triggers compaction. Close closes the connection, may compact,
 * settles the work files per mode and releases the lock.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.OleDb;
using System.Collections.Generic;
using DorviNo;

namespace DhDbData
{
  /// <summary>
  /// Database-services
  /// </summary>
  public class DhDbDatabaser
  {
    #region file-extensies

    /// <summary>
    /// Name ending of the lock file that Access keeps next to an open database. OpenDb waits for it
    /// to appear as proof of a real open. OverweegCompactenDb skips compaction while it exists,
    /// because the file is then still in use.
    /// </summary>
    private const string DBLOCKEXTENSIE     = ".ldb";

    /// <summary>
    /// Provider names picked by pointer size wherever a provider is needed. When IntPtr.Size is 4
    /// the process is 32-bit and gets the Jet provider; otherwise it gets the ACE provider.
    /// </summary>
    private const string OLEDBPROVIDER = "Microsoft.Jet.OLEDB.4.0";
    private const string OLEDBPROVIDER_64BIT = "Microsoft.ACE.OleDb.12.0";

    #endregion

    #region database-modus stam-postfixen

    // Access: database-file  -->  filename-postfix
    //
    private const string DBLOCATESTRPREFIX = "Provider=" + OLEDBPROVIDER + "; Data Source=";
    /// <summary>
    /// Used by CompactDatabase instead of the prefix above when IntPtr.Size is not 4, so the
    /// compaction source string names the same provider that OpenDb would use.
    /// </summary>
    private const string DBLOCATESTRPREFIX_64BIT = "Provider=" + OLEDBPROVIDER_64BIT + "; Data Source=";
    /// <summary>
    /// Stems that the constructor joins with the database extension into DBTEMPPOSTFIX and
    /// DBSWAPPOSTFIX, for example "_TEMP.mdb". Compaction writes the compacted file under the temp
    /// name and parks the previous file under the swap name until the swap is complete.
    /// </summary>
    private const string DBTEMPPOSTFIX_STAM = "_TEMP";
    private const string DBSWAPPOSTFIX_STAM = "_SWAP";

    // Database-gebruikmodus  -->  filename-postfix van de werkkopie
    //
    private const string DBWORKDELPOSTFIX = "_WORKDEL";
    /// <summary>
    /// Together with _WORKDEL above, one postfix per single-user mode, appended to a stem to form
    /// the work file name: DEL for SingleUserWegwerpKopie, ORG for SingleUserOrigineel, NEW for
    /// SingleUserDuurzameKopie and BUP for SingleUserMetBackup. MultiUser has no work postfix.
    /// </summary>
    private const string DBWORKORGPOSTFIX = "_WORKORG";
    private const string DBWORKNEWPOSTFIX = "_WORKNEW";
    private const string DBWORKBUPPOSTFIX = "_WORKBUP";

    #endregion

    #region markeerfile- en lockfile-file-extensies

    /// <summary>
    /// The changemark file travels with the database: it is copied or moved with every copy or move
    /// of the database file. When it exists next to the work file at open, compaction is triggered,
    /// and successful compaction deletes it.
    /// </summary>
    private const string CHANGEMARKPOSTFIX = "_CHANGE.txt";  // database is gewijzigd gemarkeerd
    /// <summary>
    /// The process lock file is built from mDbPad, the stem without the old/new postfix. This means
    /// every mode and every old/new variant of the same DbNaam competes for one lock file.
    /// </summary>
    private const string PROCLOCKPOSTFIX   = "_PLOCK2.txt";

    #endregion
    
    #region verboden-tails-filenaam-delen

    // Tails die de werk- en tijdelijke files gebruiken; filenaam-delen mogen daar niet op eindigen,
    // opdat die daar niet mee conflicteren:
    // "_TEMP_", "_SWAP_", "_WORKDEL_", "_WORKORG_", "_WORKNEW_", "_WORKBUP_"
    //
    private const string VERBODEN_FILENAAM_TAILS = DBTEMPPOSTFIX_STAM + DBSWAPPOSTFIX_STAM
                                                   + DBWORKDELPOSTFIX + DBWORKORGPOSTFIX + DBWORKNEWPOSTFIX + DBWORKBUPPOSTFIX + "_";

    #endregion

    #region parameter-marker

    /// <summary>
    /// Same marker in two forms: the string is used for StartsWith and Contains checks, and the
    /// char is used for Split when parameter lines are parsed and substituted.
    /// </summary>
    private const string PARAMETER_MARKER_STR = "@";
    private const char PARAMETER_MARKER_CHAR = '@';

    #endregion

    #region bepaald gedrag

    /// <summary>
    /// Bij true wordt de werkkopie in de duurzame-kopie-modi na sluiten weggegooid in plaats van bewaard
    /// </summary>
    public bool TochGeenDuurzameKopieDatabaseMaken;

    #endregion


    #region begin changemark

    /// <summary>
    /// aantal keren dat naar maken database-changemark geprobeerd wordt
    /// </summary>
    private const int CHANGEMARKMAXTRY    = 3;
    /// <summary>
    /// aantal milliseconden tussen pogingen changemark aan te maken
    /// </summary>
    private const int CHANGEMARKSLAAPTIJD = 100;
    
    #endregion

    #region begin proceslock

    /// <summary>
    /// aantal keren dat geprobeerd wordt PLock te locken
    /// </summary>
    private const int PLOCKMAXTRY    = 60;
    /// <summary>
    /// aantal milliseconden tussen pogingen PLock te locken
    /// </summary>
    private const int PLOCKSLAAPTIJD = 500;

    #endregion
    
    #region special files

    #region doelen van file-locks voor special files

    /// <summary>
    /// Lock purpose written into the lock file text. XTOEGANGDB is used when the lock is held from
    /// open until Close, OPENDB when it only covers opening, and COMPACTDB during a separate
    /// compaction.
    /// </summary>
    private const string PLOCKDOELCOMPACT   = "COMPACTDB";
    private const string PLOCKDOELOPEN      = "OPENDB";
    private const string PLOCKDOELXTOEGANG  = "XTOEGANGDB";

    #endregion

    #region String-constanten van de soort handeling met speciale files (voor foutmeldingen)

    /// <summary>
    /// Action words inserted into the error messages of CheckSpecialFiles, so the message says
    /// whether opening or compacting was refused.
    /// </summary>
    private const string SPECFILEACTIECOMPACT = "compacten";
    private const string SPECFILEACTIEOPEN    = "openen";

    #endregion

    #endregion
                                
    #region begin db-lock

    /// <summary>
    /// AANTAL KEREN dat DATABASE-LOCK (lock-file) gecheckt wordt bij openen database
    /// </summary>
    private const int DBLOCKMAXTRY = 30;
    /// <summary>
    /// Aantal MILLISECONDEN tussen ieder nieuw database-lock controleren bij openen database
    /// </summary>
    private const int DBLOCKSLAAPTIJD = 500;

    /// <summary>
    /// Warning voor Lockfile bij Open ipv LogTrace?
    /// </summary>
    static private readonly Boolean WARNINGVOORDBLOCKFILE = false;

    /// <summary>
    /// Compacteer Database altijd?
    /// </summary>
    static private readonly Boolean DBALTIJDCOMPACTEN    = false;

    #endregion


    #region DB-soorten

    /// <summary>
    /// Indexed by database kind. The static constructor fills it, and the instance constructor
    /// passes it to DatabaseSpec.CheckDbSoortenToegestaan to reject kinds not marked true.
    /// </summary>
    internal static readonly Boolean[] DB_SOORTEN_TOEGESTAAN = new Boolean[DhDbKluis2Manager.AANT_DB_SOORTEN];

    #endregion

    #region Publieke gebruik-modus

    /// <summary>
    /// Voor hoe de database-file in werking genomen moet worden
    /// </summary>
    public enum DhDbDbGebruikModus
    {
        /// <summary>
        /// Database wordt rechtstreeks gedeeld gebruikt, er wordt geen kopie gemaakt.
        /// </summary>
        MultiUser                = 0,

        /// <summary>
        /// Database wordt kopie gemaakt en deze kopie wordt gebruikt voor gebruik als single user.
        /// Na werk wordt de kopie weggegooid.
        /// </summary>
        SingleUserWegwerpKopie   = 1,

        /// <summary>
        /// Database wordt kopie gemaakt en deze kopie wordt gebruikt voor gebruik als single user.
        /// Deze kopie wordt na werk duurzaam bewaard als alternatieve database (file-stam-postfix DbNaamDeel2New)
        /// </summary>
        SingleUserDuurzameKopie  = 2,

        /// <summary>
        /// Database wordt kopie gemaakt en deze kopie wordt gebruikt voor gebruik als single user.
        /// Deze kopie wordt na werk duurzaam bewaard als database (file-stam-postfix DbNaamDeel2New),
        /// de vorige database wordt bewaard als backup (file-stam-postfix DbNaamDeel2Old)
        /// </summary>
        SingleUserMetBackup    = 3,

        /// <summary>
        /// Originele database wordt single user gebruikt: tijdens gebruik verplaatst naar werknaam
        /// en bij sluiten teruggezet.
        /// </summary>
        SingleUserOrigineel    = 4
    }

    #endregion

    #region private data

    /// <summary>
    /// Kind of database; it selects the extension, the provider and whether Access-only steps such
    /// as lock-file checks and compaction run.
    /// </summary>
    private DhDbKluis2Manager.eDhDbDatabaseSoort mDbSoort         = 0;
    /// <summary>
    /// False only for a SQL Server spec. In that case all file handling, locking and compaction are
    /// skipped.
    /// </summary>
    private Boolean IsFileDb = false;
    /// <summary>
    /// Forced to MultiUser for non-file databases before it is stored, so Close never touches files
    /// for them.
    /// </summary>
    private DhDbDbGebruikModus mGebruikModus = DhDbDbGebruikModus.MultiUser;
    /// <summary>
    /// Signature of the calling module. It is written into the lock file text so a held lock shows
    /// who holds it.
    /// </summary>
    private String mSignatuur      = null;
    /// <summary>
    /// Becomes true after the first changemark is written. From then on QueryNietLeesIntern skips
    /// ZetChangeMark, and OverweegCompactenDb compacts without looking for the changemark file.
    /// </summary>
    private Boolean mDbIsGewijzigd = false;

    /// <summary>
    /// Null whenever no connection is open. CloseDb returns early on null, which makes repeated
    /// closing harmless, and BeginTransaction throws on null.
    /// </summary>
    private DbConnection mDbConnection = null;
    /// <summary>
    /// Set in OpenDb from the provider name. CreateDbCommand uses it for every kind except
    /// SqlServerCE, which gets a SqlCeCommand directly.
    /// </summary>
    private DbProviderFactory mProviderFactory = null;

    // Paden (folder+File_stam)
    //
    private String mRauwDbPad  = null;  // mogelijke placeholders
    /// <summary>
    /// Folder part of the file path, exposed as DbDirPad. The stems below are file paths without
    /// extension; for example, folder C:\d with DbNaam "klant" gives mDbPad C:\d\klant.
    /// </summary>
    private String mCompleetDbPad = null;  // genormaliseerd
    /// <summary>
    /// mDbPadOld is mDbPad plus DbNaamDeel2Old, and mDbPadNew is mDbPad plus DbNaamDeel2New (in
    /// SingleUserOrigineel it equals the old stem). mDbPadWork is the stem the connection actually
    /// opens. Example for SingleUserMetBackup with "_a" and "_b": old C:\d\klant_a, new
    /// C:\d\klant_b, work C:\d\klant_b_WORKBUP.
    /// </summary>
    private String mDbPad = null;
    private String mDbPadOld = null;
    private String mDbPadNew = null;
    private String mDbPadWork = null;

    /// <summary>
    /// ".sdf" or ".mdb", set in the constructor switch. It stays null for SQL Server, where no file
    /// names are built.
    /// </summary>
    private String DATABASE_NAAM_EXTENSIE = null;

    /// <summary>
    /// Extension-specific temp and swap endings, for example "_TEMP.mdb" and "_SWAP.mdb". They are
    /// appended to the work stem during compaction and to other stems in CheckSpecialFiles.
    /// </summary>
    private String DBTEMPPOSTFIX = null;
    private String DBSWAPPOSTFIX = null;
    
    /// <summary>
    /// Only set for a SQL Server spec and used as-is by OpenDb. LocatieInfo is only used in open
    /// log and error texts.
    /// </summary>
    private String SqlServerConnectionString = null;
    private String LocatieInfo = null;

    
    // Voor inlezen van een serie van records (gefaseerd)
    private Boolean mLeesSerieBezig = false;
    /// <summary>
    /// Field count for the current series; every record array of QueryLeesSerieRecord gets this
    /// length.
    /// </summary>
    private int mLeesSerieNVeld = -1;
    /// <summary>
    /// Reader kept open between QueryLeesSerieStart and StopLeesSerie. While mLeesSerieBezig is
    /// true, the other query methods assert against running because the connection has this open
    /// reader.
    /// </summary>
    private DbDataReader mLeesSerieDataReader = null;
    

    /// <summary>
    /// Als op true staat, mag databasebestand niet gewijzigd worden
    /// </summary>
    public Boolean ReadOnly = false;

    /// <summary>
    /// Als op true staat, wordt compacten van de database overgeslagen
    /// </summary>
    public Boolean VerhinderCompacten = false;

    // Speciale file handling van de proceslock-file
    //
    private FileStream PLockFS = null;
    /// <summary>
    /// The open FileStream on the lock file is itself the lock; the writer only records who holds
    /// it. Both are null when no lock is held.
    /// </summary>
    private StreamWriter PLockSW = null;
    /// <summary>
    /// True for file databases in any mode other than MultiUser. The lock is then taken once in the
    /// constructor and released only in Close. When false, the lock only covers opening and
    /// compaction.
    /// </summary>
    private Boolean TotaalPLocking = false;

    #endregion


    #region Script-parameters

    /// <summary>
    /// Als op true staat, mogen SQL-scripts @-parameters definieren en gebruiken
    /// </summary>
    public static Boolean ScriptParametersToegestaan = false;

    #endregion

    #region Static Constructor

    /// <summary>
    /// Marks indexes 1, 2 and 3 as allowed kinds. Index 0 and any higher index stay false, so a
    /// spec whose kind maps elsewhere is rejected by CheckDbSoortenToegestaan.
    /// </summary>
    static DhDbDatabaser()
    {
      DB_SOORTEN_TOEGESTAAN[1] = true;
      DB_SOORTEN_TOEGESTAAN[2] = true;
      DB_SOORTEN_TOEGESTAAN[3] = true;
    }

    #endregion

    #region Public Constructor

    /// <summary>
    /// Open database, zodat die de rest van deze class kan dragen
    /// </summary>
    /// <param name="DatabaseSpec">
    /// Specificatie van de database: single-file database of SqlServer
    /// </param>
    /// <param name="DbNaam">
    /// Filenaam-deel van de database, wordt gecombineerd met het database-pad
    /// </param>
    /// <param name="DbNaamDeel2Old">
    /// Postfix van de bestaande (oude) database
    /// </param>
    /// <param name="DbNaamDeel2New">
    /// Postfix van de nieuwe database bij SingleUserDuurzameKopie en SingleUserMetBackup
    /// </param>
    /// <param name="GebruikModus">
    /// Hoe de database-file in werking genomen wordt; bij niet-file-databases altijd MultiUser
    /// </param>
    /// <param name="VerhinderPreParsen">
    /// Bij true wordt een SqlServerCe-database-file voor openen niet voorgelezen
    /// </param>
    /// <param name="Signatuur">
    /// Van aanroepende module
    /// </param>
    public DhDbDatabaser(DhDbKluis2Manager.DhDbDatabaseSpec DatabaseSpec,
                         String DbNaam,
                         String DbNaamDeel2Old,
                         String DbNaamDeel2New,
                         DhDbDbGebruikModus GebruikModus,
                         Boolean VerhinderPreParsen,
                         String Signatuur)
    {
      // Lees spec
      String LocPadInput = null;
      // Folder that the database file name is combined with; only filled for a single-file spec.
      String LocOdbcOfSqlpResultaatstam = null;

      // ReadOnly comes from the spec, so QueryNietLees refuses every statement on a read-only spec
      // before executing anything.
      this.ReadOnly = DatabaseSpec.WilAlleenLezen;
      this.LocatieInfo = DatabaseSpec.GeefLocatieInfo(false);

      // Input afleiden uit spec
      DhDbKluis2Manager.eDhDbDatabaseSoort DbSoortSpec;
      // The runtime type of the spec decides everything here. A single-file spec supplies the kind
      // and both paths, a SQL Server spec supplies only a connection string, and any other type,
      // including null, ends in an exception.
      DhDbKluis2Manager.DhDbSingleFileDatabaseSpec DbSpecAsSingleFile = DatabaseSpec as DhDbKluis2Manager.DhDbSingleFileDatabaseSpec;

      if (DbSpecAsSingleFile != null)
      {
        DbSoortSpec = DbSpecAsSingleFile.DbSoort;
        LocPadInput = DbSpecAsSingleFile.RauwDbPad;
        LocOdbcOfSqlpResultaatstam = DbSpecAsSingleFile.CompleetDbPad;
      }
      else
      {
        DhDbKluis2Manager.DhDbSqlServerDatabaseSpec DbSpecAsSqlServer = DatabaseSpec as DhDbKluis2Manager.DhDbSqlServerDatabaseSpec;

        if (DbSpecAsSqlServer != null)
        {
          DbSoortSpec = DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer;

          SqlServerConnectionString = DbSpecAsSqlServer.ConnectionString;
        }
        else
        {
          // Null is only distinguished at this point because an as-cast of null gives null for
          // both types, so a null spec falls through both checks.
          if (DatabaseSpec == null)
          {
            throw new DhDbException("DATBASR_CTR_DBSPECNULL", DhDbLogSeverity.Critical, "DatabaseSpec is null");
          }
          else
          {
            throw new DhDbException("DATBASR_CTR_DBSPECTP", DhDbLogSeverity.Critical, "DatabaseSpec heeft niet-toegestaan type");
          }
        }
      }


      // Check of de DB-soort toegestaan is
      //
      DatabaseSpec.CheckDbSoortenToegestaan(DhDbDatabaser.DB_SOORTEN_TOEGESTAAN);

      // Alle DB-soorten behalve SqlServer zijn file-based
      this.IsFileDb = ((DbSoortSpec != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer));


      // For SQL Server, mode, pre-parsing and total locking are overridden, whatever the caller
      // passed.
      if (this.IsFileDb == false)
      {
        // Bij andere DB-soorten zijn een aantal file-dingen gewoon niet mogelijk
        GebruikModus = DhDbDbGebruikModus.MultiUser;

        // Pre-parsing reads a SQL Server Compact file; with no file it must be skipped.
        VerhinderPreParsen = true;
        this.TotaalPLocking = false;
      }


      // Signatuur valideren
      DhDbLog.LogAssert(String.IsNullOrEmpty(Signatuur) == false, "DATBASR_CTR_NOSIGN");


      if (GebruikModus == DhDbDbGebruikModus.SingleUserDuurzameKopie ||
          GebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
      {
        // In the two durable modes the old and new stems must differ. Backup mode moves the new
        // file onto the old name, and the durable mode moves the work file to the new name, so
        // equal stems would make source and target one file.
        DhDbLog.LogAssert((DbNaam + DbNaamDeel2Old) != (DbNaam + DbNaamDeel2New), "DATBASR_CTR_KOPIENM");
      }


      // Spec begrepen, zet de variabelen
      this.mGebruikModus = GebruikModus;
      this.mDbSoort = DbSoortSpec;
      this.mSignatuur = Signatuur;

      // Access and SqlServerCE only set their extension and then jump with goto into the shared
      // case, so all three kinds run the same open sequence. Any other kind reaches default and
      // throws.
      switch (DbSoortSpec)
      {
        case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE:
          {
            this.DATABASE_NAAM_EXTENSIE = ".sdf";
            goto case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer;
          }

        case (DhDbKluis2Manager.eDhDbDatabaseSoort.Access):
          {
            this.DATABASE_NAAM_EXTENSIE = ".mdb";
            goto case DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer;
          }

        case (DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer):
          {
            // Files-based
            if (this.IsFileDb)
            {
              // Example: extension ".sdf" gives "_TEMP.sdf" and "_SWAP.sdf".
              this.DBTEMPPOSTFIX = DBTEMPPOSTFIX_STAM + this.DATABASE_NAAM_EXTENSIE;
              this.DBSWAPPOSTFIX = DBSWAPPOSTFIX_STAM + this.DATABASE_NAAM_EXTENSIE;

              // Voor MultiUser modus is totale proceslocking niet vereist
              this.TotaalPLocking = (GebruikModus != DhDbDbGebruikModus.MultiUser);

              // Paden
              this.mRauwDbPad = LocPadInput;
              // Raw and completed folder are stored separately. The raw path only appears in
              // compaction error messages, and the completed folder builds all file names.
              this.mCompleetDbPad = LocOdbcOfSqlpResultaatstam;

              // Stems are built before CheckFilenaamDeel so its error message can show the stem
              // being built.
              this.mDbPad    = DhDbFiler.PathCombine(this.mCompleetDbPad, DbNaam);
              this.mDbPadOld = this.mDbPad + DbNaamDeel2Old;

              // Each name part is rejected if its tail after the last underscore matches a
              // reserved work or temp ending. Null parts pass unchecked.
              CheckFilenaamDeel(DbNaam, this.mDbPad);
              CheckFilenaamDeel(DbNaamDeel2Old, this.mDbPad);
              CheckFilenaamDeel(DbNaamDeel2New, this.mDbPad);

              // Naam New bepalen
              if (GebruikModus == DhDbDbGebruikModus.SingleUserDuurzameKopie ||
                  GebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
              {
                // The durable modes keep the result under the new stem, so that stem is needed for
                // the work name and for Close.
                this.mDbPadNew = this.mDbPad + DbNaamDeel2New;
              }
              else if (GebruikModus == DhDbDbGebruikModus.SingleUserOrigineel)
              {
                // SingleUserOrigineel puts the database back under the old stem, so there is no
                // separate target stem.
                this.mDbPadNew = this.mDbPadOld;
              }
              else
              {
                // MultiUser opens the old file in place and never needs a target stem.
                this.mDbPadNew = null;
              }

              // Naam Work bepalen
              switch (GebruikModus)
              {
                // Work names per mode, with old stem C:\d\klant_a and new stem C:\d\klant_b.
                // MultiUser uses C:\d\klant_a itself, Wegwerp C:\d\klant_a_WORKDEL, Duurzame
                // C:\d\klant_b_WORKNEW, Backup C:\d\klant_b_WORKBUP and Origineel
                // C:\d\klant_a_WORKORG.
                case (DhDbDbGebruikModus.MultiUser):
                  {
                    this.mDbPadWork = this.mDbPadOld;
                    break;
                  }
                case (DhDbDbGebruikModus.SingleUserWegwerpKopie):
                  {
                    this.mDbPadWork = this.mDbPadOld + DBWORKDELPOSTFIX;
                    break;
                  }
                case (DhDbDbGebruikModus.SingleUserDuurzameKopie):
                  {
                    this.mDbPadWork = this.mDbPadNew + DBWORKNEWPOSTFIX;
                    break;
                  }
                case (DhDbDbGebruikModus.SingleUserMetBackup):
                  {
                    this.mDbPadWork = this.mDbPadNew +  DBWORKBUPPOSTFIX;
                    break;
                  }
                case (DhDbDbGebruikModus.SingleUserOrigineel):
                  {
                    this.mDbPadWork = this.mDbPadOld + DBWORKORGPOSTFIX;
                    break;
                  }
                default:
                  {
                    DhDbLog.LogAssert(false, "DATBASR_CTR_GEBMOD1");
                    break;
                  }
              }

              // Default: aanwezigheid special files niet toegestaan
              CheckSpecialFiles(false, SPECFILEACTIEOPEN);


              // In MultiUser mode compaction is tried before the open lock. With argument true it
              // only runs when a changemark next to the database shows an earlier change. In the
              // other modes it runs later, on the fresh work copy.
              if (TotaalPLocking == false)
              {
                OverweegCompactenDb(true);
              }
            }

            // Beide soorten: files-based en geen files-based
            try
            {
              // Files-based
              if (this.IsFileDb)
              {
                // Eerst beschermen tegen kopieeracties van andere processen en tegen compacten
                String ProceslockDoel;

                // The purpose text only labels the lock; whether it lasts until Close is decided
                // by TotaalPLocking.
                if (this.TotaalPLocking)
                {
                  ProceslockDoel = PLOCKDOELXTOEGANG;
                }
                else
                {
                  ProceslockDoel = PLOCKDOELOPEN;
                }

                // Totaal is passed as TotaalPLocking itself, so the gate in ProcesLock always
                // passes here and a file database is always locked during opening.
                ProcesLock(ProceslockDoel, this.TotaalPLocking);

                // The special files are checked again now that the lock is held, since another
                // process may have created or removed files between the first check and getting
                // the lock.
                CheckSpecialFiles(false, SPECFILEACTIEOPEN);


                // Bij backup-modus backupfile maken
                //
                if (GebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
                {
                  // Backup mode first renames the current new file to the old name, so it becomes
                  // the backup. The work copy below is then taken from that old name, and Close
                  // moves the work copy back to the new name. Example: klant_b.mdb becomes
                  // klant_a.mdb, is copied to klant_b_WORKBUP.mdb, and returns as klant_b.mdb.
                  String OrigNieuwChangeMarkFilenaam = this.mDbPadNew + CHANGEMARKPOSTFIX;
                  String OrigOudChangeMarkFilenaam = this.mDbPadOld + CHANGEMARKPOSTFIX;

                  String OrigNieuwDbFilenaam = this.mDbPadNew + DATABASE_NAAM_EXTENSIE;
                  String OrigOudDbFilenaam = this.mDbPadOld + DATABASE_NAAM_EXTENSIE;

                  // Existence is captured before the database is moved, so the changemark is moved
                  // only when it was there.
                  Boolean NieuwChangeMarkWasAanwezig = DhDbFiler.FileBestaat(OrigNieuwChangeMarkFilenaam);

                  DhDbFiler.MoveFile(OrigNieuwDbFilenaam, OrigOudDbFilenaam,"Backup-DB");

                  // Changemark gaat mee met de database
                  if (NieuwChangeMarkWasAanwezig)
                  {
                    DhDbFiler.MoveFile(OrigNieuwChangeMarkFilenaam, OrigOudChangeMarkFilenaam, "Backup-DB-ChangeMark");
                  }
                }


                // Werkkopie maken bij files
                String OrigChangeMarkFilenaam = this.mDbPadOld  + CHANGEMARKPOSTFIX;
                // Paths for the copy or move into the work name; in MultiUser, work and old paths
                // are identical and nothing is done.
                String WerkChangeMarkFilenaam = this.mDbPadWork + CHANGEMARKPOSTFIX;

                String OrigDbFilenaam = this.mDbPadOld  + DATABASE_NAAM_EXTENSIE;
                String WerkDbFilenaam = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;

                // Checked once before copying, because in SingleUserOrigineel the move below
                // removes the file from its old name.
                Boolean ChangeMarkWasAanwezig = DhDbFiler.FileBestaat(OrigChangeMarkFilenaam);

                // The copy modes leave the source in place for other users. SingleUserOrigineel
                // moves it away, so while in use the old name is empty and another process's
                // CheckSpecialFiles fails on its must-exist check.
                switch (GebruikModus)
                {
                  case DhDbDbGebruikModus.SingleUserWegwerpKopie:
                  case DhDbDbGebruikModus.SingleUserDuurzameKopie:
                  case DhDbDbGebruikModus.SingleUserMetBackup:
                    {
                      DhDbFiler.CopyFile(OrigDbFilenaam, WerkDbFilenaam, "Werk-DB");

                      if (ChangeMarkWasAanwezig)
                      {
                        DhDbFiler.CopyFile(OrigChangeMarkFilenaam, WerkChangeMarkFilenaam, "Werk-DB-ChangeMark");
                      }
                      break;
                    }

                  case DhDbDbGebruikModus.SingleUserOrigineel:
                    {
                      DhDbFiler.MoveFile(OrigDbFilenaam, WerkDbFilenaam, "Werk-DB");
                      if (ChangeMarkWasAanwezig)
                      {
                        DhDbFiler.MoveFile(OrigChangeMarkFilenaam, WerkChangeMarkFilenaam, "Werk-DB-ChangeMark");
                      }
                      break;
                    }

                  case DhDbDbGebruikModus.MultiUser:
                    {
                      // Geen werkkopie nodig
                      break;
                    }

                  default:
                    {
                      DhDbLog.LogAssert(false, "DATBASR_CTR_GEBMOD2");
                      break;
                    }
                }

                // With the lock held until Close, the work copy is compacted here, before opening,
                // and only if a copied changemark shows earlier changes. The COMPACTDB lock inside
                // is skipped because the XTOEGANGDB lock is already held.
                if (TotaalPLocking)
                {
                  OverweegCompactenDb(true);
                }


                // Bij Access initieel detecteren of er al een lockfile is
                if (this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access)
                {
                  // This check only logs whether an .ldb already exists next to the work file;
                  // opening continues in both cases.
                  Boolean LockFileAanwezig = false;
                  CheckDbLockFileBijOpenen(this.mDbPadWork + DBLOCKEXTENSIE, out LockFileAanwezig);
                }
              }


              // Vervolgens openen DB
              OpenDb(VerhinderPreParsen);
            }
          
            catch (Exception Fout)
            {
              // Any failure in locking, file handling or opening closes a partly opened connection
              // without compaction. The Unlock call is passed TotaalPLocking, so it releases the
              // lock in either locking style. The error is rethrown as Fatal with the work file
              // name.
              this.CloseDb(false, false, true);

              ProcesUnlock(this.TotaalPLocking);

              throw new DhDbException("DATBASR_CTR_FINEXCP", DhDbLogSeverity.Fatal,
                                      "Iets mis gegaan bij openen database: " + mDbPadWork + DATABASE_NAAM_EXTENSIE,
                                      Fout);
            }
            finally
            {
              // Files-based
              if (this.IsFileDb)
              {
                // Releases the OPENDB lock of MultiUser mode once opening is done. When
                // TotaalPLocking is true the gate in ProcesUnlock makes this a no-op and the lock
                // stays until Close.
                ProcesUnlock(false);
              }
            }

            // Leaves the switch after the shared open sequence; without this break the code would
            // reach the default case.
            break;
          }

        default:
          {
            // Any kind other than SqlServerCE, Access or SqlServer is refused here.
            throw new DhDbException("DATBASR_CTR_DBSOORT", DhDbLogSeverity.Fatal,
                                     "DB-soort niet toegestaan: " + DbSoortSpec.ToString());
          }
      }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Completed folder of a file database; null for SQL Server, where no folder is stored.
    /// </summary>
    public String DbDirPad
    {
      get
      {
        return this.mCompleetDbPad;
      }
    }

    /// <summary>
    /// Kind as decided by the spec's runtime type in the constructor.
    /// </summary>
    public DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort
    {
      get
      {
        return this.mDbSoort;
      }
    }

    #endregion

    #region Public close

    /// <summary>
    /// Close database en handel de werkfiles af volgens de gebruikmodus
    /// </summary>
    /// <param name="CheckLockFile">
    /// Bij true wordt getest op file-database of er een lockfile is na het closen
    /// </param>
    /// <param name="MagCompacten">
    /// Bij true mag Compacten van File-database uitgevoerd worden
    /// </param>
    /// <param name="CompactAlleenAlsWijzigingGemarkeerd">
    /// Bij true wordt alleen gecompacteerd als database gewijzigd is
    /// </param>
    /// 
    public void Close(Boolean CheckLockFile, Boolean MagCompacten, Boolean CompactAlleenAlsWijzigingGemarkeerd)
    {
      // The try/finally makes sure the XTOEGANGDB lock is released even when closing, compaction
      // or a file move throws.
      try
      {
      // Database wordt close()'ed
      this.CloseDb(CheckLockFile, MagCompacten, CompactAlleenAlsWijzigingGemarkeerd);

      // Nu file-handling na sluiten file-database
      if (this.IsFileDb)
      {
        // Work file names are computed even in MultiUser, where they equal the old file and
        // nothing is moved.
        String WerkChangeMarkFilenaam = this.mDbPadWork + CHANGEMARKPOSTFIX;
        String WerkDbFilenaam = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;

        // Captured after CloseDb, because compaction inside CloseDb deletes the changemark.
        Boolean WerkChangeMarkFileAanwezig = DhDbFiler.FileBestaat(WerkChangeMarkFilenaam);

        switch (this.mGebruikModus)
        {
          // MultiUser worked on the shared file directly, so there is nothing to move back.
          case DhDbDbGebruikModus.MultiUser:
            {
              // Niets doen
              break;
            }

          // The throw-away copy is deleted, so no change made in this mode survives Close.
          case DhDbDbGebruikModus.SingleUserWegwerpKopie:
            {
              // Werkkopie weggooien
              DhDbFiler.DeleteFile(WerkDbFilenaam, "Wegwerp-DB", "DATBASR_CLOSE_WWDB");

              if (WerkChangeMarkFileAanwezig)
              {
                DhDbFiler.DeleteFile(WerkChangeMarkFilenaam, "Wegwerp-DB-ChangeMark", "DATBASR_CLOSE_WWDBCHM");
              }
              break;
            }

          // The durable modes keep the work copy under the new stem unless
          // TochGeenDuurzameKopieDatabaseMaken is set, in which case it is discarded like a
          // throw-away copy. In backup mode the backup made in the constructor stays under the old
          // stem either way.
          case DhDbDbGebruikModus.SingleUserDuurzameKopie:
          case DhDbDbGebruikModus.SingleUserMetBackup:
            {
              if (TochGeenDuurzameKopieDatabaseMaken)
              {
                DhDbFiler.DeleteFile(WerkDbFilenaam, "Nieuwe overtollige DB", "DATBASR_CLOSE_NWOVRTDB");

                if (WerkChangeMarkFileAanwezig)
                {
                  DhDbFiler.DeleteFile(WerkChangeMarkFilenaam, "Nieuwe overtollige DB ChangeMark", "DATBASR_CLOSE_NWOVRTDBCHM");
                }
              }
              else
              {
                String NieuwChangeMarkFilenaam = this.mDbPadNew + CHANGEMARKPOSTFIX;
                String NieuwDbFilenaam = this.mDbPadNew + DATABASE_NAAM_EXTENSIE;

                // Example: C:\d\klant_b_WORKNEW.mdb becomes C:\d\klant_b.mdb. CheckSpecialFiles
                // required that name to be free when the database was opened.
                DhDbFiler.MoveFile(WerkDbFilenaam, NieuwDbFilenaam, "Nieuwe DB");

                if (WerkChangeMarkFileAanwezig)
                {
                  DhDbFiler.MoveFile(WerkChangeMarkFilenaam, NieuwChangeMarkFilenaam, "Nieuwe DB ChangeMark");
                }
              }
              break;
            }

          // SingleUserOrigineel returns the moved database and its changemark to the old name, so
          // the old name is occupied again for other users.
          case DhDbDbGebruikModus.SingleUserOrigineel:
            {
              // Werkfile en changemark terug op de oude plek

              String OrigChangeMarkFilenaam = this.mDbPadOld + CHANGEMARKPOSTFIX;
              String OrigDbFilenaam = this.mDbPadOld + DATABASE_NAAM_EXTENSIE;

              DhDbFiler.MoveFile(WerkDbFilenaam, OrigDbFilenaam, "Werk-DB");

              if (WerkChangeMarkFileAanwezig)
              {
                DhDbFiler.MoveFile(WerkChangeMarkFilenaam, OrigChangeMarkFilenaam, "Werk-DB-ChangeMark");
              }
              break;
            }

          default:
            {
              DhDbLog.LogAssert(false, "DATBASR_CLOSE_GEBMOD");
              break;
            }
        }
      }
      }
      finally
      {
        // Passing true releases only a lock held until Close. In MultiUser and for SQL Server the
        // gate in ProcesUnlock makes this a no-op, because their lock was released in the
        // constructor or never taken.
        ProcesUnlock(true);
      }
    }

    #endregion

    #region lowest level db-maintenance functies

    #region Compacteren access database

    /// <summary>
    /// Compacts through the COM component registered as JRO.JetEngine, created late-bound from its
    /// ProgID and called with InvokeMember. Its CompactDatabase gets the source connection string
    /// and a destination string naming tempdbpad. The destination must not exist yet, which is why
    /// CompactDatabase deletes leftovers first. The COM object is released afterwards.
    /// </summary>
    private static void CompactAccessDB(String connectionString, String tempdbpad)
    {
      //Use JRO to compact the jet database
      Object jro = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));

      String OleDbProviderString = null;

      // The destination provider follows the same 32/64-bit rule as the source, so source and
      // destination use the same provider.
      if (IntPtr.Size == 4)
      {
        OleDbProviderString = OLEDBPROVIDER;
      }
      else
      {
        OleDbProviderString = OLEDBPROVIDER_64BIT;
      }

      Object[] oParams = new Object[] { connectionString, 
        "Provider=" + OleDbProviderString +";Data Source=" + tempdbpad + ";Jet OLEDB:Engine Type=5" 
      };

      jro.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod,
                                 null, jro, oParams);

      System.Runtime.InteropServices.Marshal.ReleaseComObject(jro);
      jro = null;
    }

    /// <summary>
    /// Compact werk-database, DB mag hier niet in gebruik zijn (dus niet geopend)
    /// </summary>
    private void CompactDatabase()
    {
      // Compaction in four steps: compact the work file into the temp name, rename the work file
      // to the swap name, rename the temp file to the work name, then delete leftovers. The
      // connection must be closed, because the file is renamed underneath it.
      Int64 OudeFilesize = 0;
      Int64 NieuweFilesize = 0;

      String DbWorkPostPad      = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;
      String DbWorkTempPostPad  = this.mDbPadWork + DBTEMPPOSTFIX;
      String DbWorkSwapPostPad  = this.mDbPadWork + DBSWAPPOSTFIX;

      DhDbLog.LogTrace("DATBASR_COMPDB_PRECOMP", DhDbLogSeverity.Spam, "Zal database comprimeren: " + DbWorkPostPad + "-->" + DbWorkTempPostPad);

      String DBLOCATESTR = null;

      if (IntPtr.Size == 4)
      {
        DBLOCATESTR = DBLOCATESTRPREFIX;
      }
      else
      {
        DBLOCATESTR = DBLOCATESTRPREFIX_64BIT;
      }

      DBLOCATESTR = DBLOCATESTR + DbWorkPostPad;

      // Size before compaction, used only in the trace that compares old and new size.
      OudeFilesize = DhDbFiler.GetFileSize(DbWorkPostPad);

      // opruimen overgebleven files
      DhDbFiler.DeleteFile(DbWorkTempPostPad, "Tijdelijke DB", "DATBASR_COMPDB_TEMPDB1");
      // Leftovers from an interrupted earlier run are removed first, since the compaction
      // destination and the swap target must not exist.
      DhDbFiler.DeleteFile(DbWorkSwapPostPad, "Swap-DB", "DATBASR_COMPDB_SWAPB1");

      try
      {
        // If this throws, the temp file is removed and the error is rethrown, and the work file
        // has not been touched.
        CompactAccessDB(DBLOCATESTR, DbWorkTempPostPad);

        NieuweFilesize = DhDbFiler.GetFileSize(DbWorkTempPostPad);

        DhDbLog.LogTrace("DATBASR_COMPDB_COMP", DhDbLogSeverity.Spam, "database gecomprimeerd: " + OudeFilesize.ToString() + "-->" + NieuweFilesize.ToString());
      }

      catch (Exception Fout)
      {
        // A cleanup failure creates an exception object without throwing it, so the compaction
        // error is the one that propagates.
        try
        {
          DhDbFiler.DeleteFile(DbWorkTempPostPad, "Temp-DB", "DATBASR_COMPDB_TEMPDB2");
        }
        catch (Exception StrFout)
        {
          new DhDbException("DATBASR_COMPDB_DELFL", DhDbLogSeverity.Error,
                            "Kan file niet deleten: " + DbWorkTempPostPad,
                             StrFout);
        }
        throw new DhDbException("DATBASR_COMPDB_NCOMP", DhDbLogSeverity.Error, 
                                "Compacten database faalt: " + this.mRauwDbPad,
                                Fout);
      }

      // Stukje na Compacten
      try
      {
        // If this first rename fails, the work file is still under its own name and the database
        // stays usable.
        DhDbFiler.MoveFile(DbWorkPostPad, DbWorkSwapPostPad, "Oude DB");
      }
      catch (Exception Fout)
      {
        throw new DhDbException("DATBASR_COMPDB_MOV1EXC", DhDbLogSeverity.Error,
                                 "Maken swap-database faalt: " + DbWorkSwapPostPad,
                                 Fout);
      }

      try
      {
        // If this second rename fails, the pre-compaction database sits under the swap name and
        // the work name is empty, which is why this failure is Fatal.
        DhDbFiler.MoveFile(DbWorkTempPostPad, DbWorkPostPad, "Nieuwe DB");
      }
      catch (Exception Fout)
      {
        throw new DhDbException("DATBASR_COMPDB_MOV2EXC", DhDbLogSeverity.Fatal,
                                 "Maken ECHTE database faalt: " + DbWorkPostPad,
                                 Fout);
      }
      // After both renames the temp name is already gone and the swap name holds the
      // pre-compaction file, which is deleted here.
      DhDbFiler.DeleteFile(DbWorkTempPostPad, "Temp-DB", "DATBASR_COMPDB_TEMPDB3");
      DhDbFiler.DeleteFile(DbWorkSwapPostPad, "Swap-DB", "DATBASR_COMPDB_SWAPDB3");
    }

    #endregion

    #region Changemark-functies

    /// <summary>
    /// Removes the work changemark after compaction or when a mark exists without a database. After
    /// this, the next open no longer triggers compaction.
    /// </summary>
    private void VerwijderChangeMark()
    {
      String DbWerkChangeMarkFilenaam = this.mDbPadWork + CHANGEMARKPOSTFIX;

      DhDbFiler.DeleteFile(DbWerkChangeMarkFilenaam, "ChangeMark", "DATBASR_VWCHMRK_CHANMRK");
    }

    /// <summary>
    /// Zet changemark-file bij de werk-database, met een aantal pogingen
    /// </summary>
    private void ZetChangeMark()
    {
      // Writes the current time in general date format into the changemark file, and up to
      // CHANGEMARKMAXTRY attempts are made. An existing mark counts as success, so marking twice
      // is harmless.
      String DbWerkChangeMarkFilenaam = this.mDbPadWork + CHANGEMARKPOSTFIX;

      // Attempt counter starting at 1; after the loop, a value above CHANGEMARKMAXTRY means every
      // attempt failed.
      Int32 Poging = 1;

      Exception LaatsteFout = null;
      Boolean MoetProberen = true;

      while (MoetProberen)
      {
        if (DhDbFiler.FileBestaat(DbWerkChangeMarkFilenaam))
        {
          MoetProberen = false;

          DhDbLog.LogTrace("DATBASR_ZCHMARK_ALMARK", DhDbLogSeverity.Spam, "Changemark bestaat al,db=" + mDbPadWork);
        }
        else
        {
          DateTime Nu = DateTime.Now;
          String NuStr = Nu.ToString("G");

          FileStream CmFileStream = null;
          StreamWriter CmStreamWriter = null;

          try
          {
            // Opened with FileShare.Read, so other processes may read the mark while it is written
            // but not write it; FileMode.Create replaces any partial file.
            CmFileStream = new FileStream(DbWerkChangeMarkFilenaam, FileMode.Create, FileAccess.Write, FileShare.Read);
            CmStreamWriter = new StreamWriter(CmFileStream, System.Text.Encoding.Default);

            CmStreamWriter.WriteLine(NuStr);
            CmStreamWriter.Flush();

            DhDbLog.LogTrace("DATBASR_ZCHMARK_MARK", DhDbLogSeverity.Detail, "Changemark gezet,poging=" + Poging.ToString() + ",db=" + this.mDbPadWork);

            MoetProberen = false;
          }
          catch (Exception Fout)
          {
            LaatsteFout = Fout;

            DhDbLog.LogTrace("DATBASR_ZCHMARK_MISMARK", DhDbLogSeverity.InterneProcedure, "Changemark (nog) niet gezet,poging=" + Poging.ToString());
          }
          finally
          {
            // Writer and stream are closed in finally whether or not writing failed, so no handle
            // stays open between attempts.
            if (CmStreamWriter != null)
            {
              CmStreamWriter.Close();
            }
            if (CmFileStream != null)
            {
              CmFileStream.Close();
            }
          }
        }


        // With three tries: a failure on attempt 1 raises Poging to 2 and sleeps 100 ms, and a
        // failure on 2 raises it to 3 and sleeps again. A failure on 3 raises it to 4 and stops
        // the loop, so at most three attempts and two sleeps occur.
        if (MoetProberen)
        {
          Poging++;

          if (Poging > CHANGEMARKMAXTRY)
          {
            MoetProberen = false;
          }
          else
          {
            Thread.Sleep(CHANGEMARKSLAAPTIJD);
          }
        }
      }

      // Poging only exceeds the maximum after the last attempt failed, since success stops the
      // loop with Poging at most 3. The last caught error becomes the inner exception.
      if (Poging > CHANGEMARKMAXTRY)
      {
        throw new DhDbException("DATBASR_ZCHMARK_NTRY", DhDbLogSeverity.Error,
                                "Kan changemark voor database niet zetten,db=" + this.mDbPadWork,
                                LaatsteFout);
      }
    }

    #endregion

    #region Pad-functies

    /// <summary>
    /// Takes the tail from the last underscore, adds an underscore and searches it in
    /// VERBODEN_FILENAAM_TAILS. "klant_TEMP" gives "_TEMP_", which occurs, so it throws. "klant_a"
    /// gives "_a_", which does not. A part without an underscore is always accepted.
    /// </summary>
    private static void CheckFilenaamDeel(String FileNaamDeel, String DbPad)
    {
      if (FileNaamDeel != null)
      {
        // Filenaam-deel mag niet eindigen op een tail die de werk- en tijdelijke files gebruiken
        Int32 LastIndexUnderscore = FileNaamDeel.LastIndexOf('_');

        if (LastIndexUnderscore >= 0)
        {
          String EnkeleFileNaamTail = FileNaamDeel.Substring(LastIndexUnderscore) + '_';

          if (VERBODEN_FILENAAM_TAILS.Contains(EnkeleFileNaamTail))
          {
            throw new DhDbException("DATBASR_CHFNDL_TAIL", DhDbLogSeverity.HoogNiveau,
                                    "Filenaam-deel [" + FileNaamDeel + "] heeft verboden achterste deel, voor filestam [" + DbPad + "]");
          }
        }
      }
    }

    #endregion

    #region Check van aanwezigheid special files

    /// <summary>
    /// Compares actual existence with MoetBestaan and logs each mismatch. Only the first
    /// mismatching path and its expectation are kept through the ref arguments, for the summary
    /// message of CheckSpecialFiles.
    /// </summary>
    private void Check1SpecialFile(String FilePad, Boolean MoetBestaan, String Actie,
                                   ref int AantProblemen, ref String ProbleemPad, ref Boolean ProbleemFileMoetBestaan)
    {
      Boolean FileBestaat = DhDbFiler.FileBestaat(FilePad);

      if (FileBestaat != MoetBestaan)
      {
        String Realiteit;

        if (FileBestaat)
        {
          Realiteit = "al";
        }
        else
        {
          Realiteit = "niet";
        }

        DhDbLog.LogError("DATBASR_CH1SPFIL_HIT", DhDbLogSeverity.HoogNiveau,
                          "Mag DB niet " + Actie + " want file bestaat " + Realiteit + ": " + FilePad);

        AantProblemen++;

        // Only the first problem is kept; later problems only raise the count.
        if (ProbleemPad == null)
        {
          ProbleemPad = FilePad;
          ProbleemFileMoetBestaan = MoetBestaan;
        }
      }
    }

    /// <summary>
    /// Collects every existence mismatch and throws one exception if there was any. Before opening,
    /// it checks leftover work files of every mode, the source of the work copy and the targets of
    /// a durable copy. Before compaction, it checks only the work file and its temp and swap names.
    /// </summary>
    private void CheckSpecialFiles(Boolean VoorCompacten, String Actie)
    {
      Boolean IsAccessDb = (this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access);

      Int32 AantProblemen = 0;

      String ProbleemPad = null;
      Boolean ProbleemFileMoetBestaan = false;
      

      // overgebleven werkfiles van alle modi
      if (VoorCompacten == false)
      {
        // These names use mDbPad, the stem without old/new postfix, plus each mode's work postfix,
        // for example C:\d\klant_WORKDEL.mdb, and none of them may exist.
        Check1SpecialFile(this.mDbPad + DBWORKDELPOSTFIX + DATABASE_NAAM_EXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKNEWPOSTFIX + DATABASE_NAAM_EXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKBUPPOSTFIX + DATABASE_NAAM_EXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKORGPOSTFIX + DATABASE_NAAM_EXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

        Check1SpecialFile(this.mDbPad + DBWORKDELPOSTFIX + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKNEWPOSTFIX + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKBUPPOSTFIX + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKORGPOSTFIX + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

        // Lock files are only checked for Access, the only kind that creates them.
        if (IsAccessDb)
        {
          Check1SpecialFile(this.mDbPad + DBWORKDELPOSTFIX + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(this.mDbPad + DBWORKNEWPOSTFIX + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(this.mDbPad + DBWORKBUPPOSTFIX + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(this.mDbPad + DBWORKORGPOSTFIX + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        }

        // Temp and swap names of every work stem, for example C:\d\klant_WORKDEL_TEMP.mdb, must
        // not exist, since they point to an interrupted compaction.
        Check1SpecialFile(this.mDbPad + DBWORKDELPOSTFIX + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKNEWPOSTFIX + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKBUPPOSTFIX + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKORGPOSTFIX + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

        Check1SpecialFile(this.mDbPad + DBWORKDELPOSTFIX + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKNEWPOSTFIX + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKBUPPOSTFIX + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPad + DBWORKORGPOSTFIX + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

        // special DB-files
        //
        if (this.mGebruikModus != DhDbDbGebruikModus.MultiUser)
        {
          // Bronbestand van de werkkopie
          String DbNewBasePad;

          // The work copy comes from the new stem in backup mode, because that file is moved to
          // the old name first. In the other single-user modes it comes from the old stem. This
          // source must exist, and its changemark, lock, temp and swap files must not.
          if (this.mGebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
          {
            DbNewBasePad = this.mDbPadNew;
          }
          else
          {
            DbNewBasePad = this.mDbPadOld;
          }

          // Databasefile moet hier aanwezig zijn
          Check1SpecialFile(DbNewBasePad + DATABASE_NAAM_EXTENSIE, true, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

          // Overige files mogen niet bestaan
          Check1SpecialFile(DbNewBasePad + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

          if (IsAccessDb)
          {
            Check1SpecialFile(DbNewBasePad + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          }
          Check1SpecialFile(DbNewBasePad + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(DbNewBasePad + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        }

        // The file a durable mode will create must be free: the old stem in backup mode (the
        // backup target) and the new stem in the durable-copy mode (the Close target). A durable
        // copy left under the new stem therefore blocks the next open in that mode until it is
        // removed.
        if (this.mGebruikModus == DhDbDbGebruikModus.SingleUserDuurzameKopie ||
            this.mGebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
        {
          // Doelbestand bij permanente kopie of met backup
          String DbBackupBasePad;

          if (this.mGebruikModus == DhDbDbGebruikModus.SingleUserMetBackup)
          {
            DbBackupBasePad = this.mDbPadOld;
          }
          else
          {
            DbBackupBasePad = this.mDbPadNew;
          }


          // Betreffende files mogen niet bestaan
          Check1SpecialFile(DbBackupBasePad + DATABASE_NAAM_EXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(DbBackupBasePad + CHANGEMARKPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);

          if (IsAccessDb)
          {
            Check1SpecialFile(DbBackupBasePad + DBLOCKEXTENSIE, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          }
          Check1SpecialFile(DbBackupBasePad + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
          Check1SpecialFile(DbBackupBasePad + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        }
      }


      // Werk-database moet bestaan, tijdelijke files van compacten niet
      if ((VoorCompacten) || (this.mGebruikModus == DhDbDbGebruikModus.MultiUser))
      {
        // Before compaction, and in MultiUser where the work file is the shared file itself, the
        // work database must exist and no temp or swap files may remain.
        Check1SpecialFile(this.mDbPadWork + DATABASE_NAAM_EXTENSIE, true, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPadWork + DBTEMPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
        Check1SpecialFile(this.mDbPadWork + DBSWAPPOSTFIX, false, Actie, ref AantProblemen, ref ProbleemPad, ref ProbleemFileMoetBestaan);
      }


      // One exception summarizes all problems, naming the first path and whether it must or must
      // not exist; the count decides between the two messages.
      if (AantProblemen > 0)
      {
        String ProbleemTaalPad;

        if (ProbleemFileMoetBestaan)
        {
          ProbleemTaalPad = "moet al";
        }
        else
        {
          ProbleemTaalPad = "mag niet";
        }

        if (AantProblemen == 1)
        {
          throw new DhDbException("DATBASR_SPFIL_TOTAL1", DhDbLogSeverity.HoogNiveau,
                                  "Fout met special file voor " + Actie + ": [" + ProbleemPad + "] " + ProbleemTaalPad + " bestaan");
        }
        else
        {
          throw new DhDbException("DATBASR_SPFIL_TOTAL2", DhDbLogSeverity.HoogNiveau,
                                  "Fout met special files (#" + AantProblemen.ToString() + ") voor " + Actie + ", o.m.: [" + ProbleemPad + "] " + ProbleemTaalPad + " bestaan");
        }
      }
    }

    #endregion

    #region Totaal-File-Lock

    /// <summary>
    /// Acts only for a file database and only when Totaal equals TotaalPLocking. So
    /// ProcesUnlock(false) releases only in MultiUser and ProcesUnlock(true) only in the other
    /// modes, and the other call is a no-op. Close errors are created but not thrown, and the
    /// fields are cleared either way, so a second call only traces.
    /// </summary>
    private void ProcesUnlock(Boolean Totaal)
    { 
      if (this.IsFileDb == false || Totaal != this.TotaalPLocking)
      {
        return;
      }

      Boolean MayTrace = false;


      // StreamWriter.Close also closes the FileStream it wraps, so the FileStream close below
      // mostly finds it closed already; both fields are nulled regardless.
      if (this.PLockSW != null)
      {
        try
        {
          this.PLockSW.Close();
        }
        catch (Exception Fout)
        {
          new DhDbException("DATBASR_PUNLK_CLOSW", DhDbLogSeverity.Error, "Kan PLock2 streamwriter niet closen", Fout);
        }
        finally
        {
          this.PLockSW = null;
        }

        MayTrace = true;
      }

      if (this.PLockFS != null)
      {
        try
        {
          this.PLockFS.Close();
        }
        catch (Exception Fout)
        {
          new DhDbException("DATBASR_PUNLK_CLOFS", DhDbLogSeverity.Error, "Kan PLock2 filestream niet closen", Fout);
        }
        finally
        {
          this.PLockFS = null;
        }

        MayTrace = true;
      }
    
      
      // The trace tells a real release from a call when nothing was held.
      if (MayTrace)
      {
        DhDbLog.LogTrace("DATBASR_PUNLK_UNLKHIT", DhDbLogSeverity.InterneProcedure, "PLock2 vrijgegeven");
      }
      else
      {
        DhDbLog.LogTrace("DATBASR_PUNLK_UNLKVRY", DhDbLogSeverity.InterneProcedure, "PLock2 die al vrij was wederom vrijgegeven");
      }
    }

    /// <summary>
    /// Exclusieve lock via een lock-file naast de database, ook over het netwerk.
    /// </summary>
    private void ProcesLock(String Doel, Boolean Totaal)
    {
      // Same gate as ProcesUnlock: in single-user modes only the call with Totaal true locks, and
      // in MultiUser only the call with false. For example, the COMPACTDB request during a held
      // XTOEGANGDB lock returns at once.
      if (this.IsFileDb == false || Totaal != this.TotaalPLocking)
      {
        return;
      }


      // Example: stem C:\d\klant gives C:\d\klant_PLOCK2.txt.
      String PLockPad = this.mDbPad + PROCLOCKPOSTFIX;

      Boolean LockAcq = false;
      Int32 Poging = 0;
      Exception LaatsteFout = null;

      // Up to PLOCKMAXTRY attempts with PLOCKSLAAPTIJD between them. With 60 attempts and 500 ms
      // that is 59 sleeps, about 29.5 s of waiting before giving up.
      while (true)
      {
        Poging++;

        try
        {
          // Opening for write with FileShare.Read fails while another handle holds the file for
          // writing. The open stream is kept in PLockFS and holding it is the lock.
          this.PLockFS = new FileStream(PLockPad, FileMode.Create, FileAccess.Write, FileShare.Read);

          LockAcq = true;
        }
        catch (Exception Fout)
        {
          LaatsteFout = Fout;

          DhDbLog.LogTrace("DATBASR_PLOCK_MIS", DhDbLogSeverity.InterneProcedure,
                           "PLock2 (nog) niet beschikbaar, poging " + Poging.ToString());
        }

        // Checked before sleeping, so neither a success nor the last failure is followed by a
        // pointless wait.
        if (LockAcq || Poging >= PLOCKMAXTRY)
        {
          break;
        }


        Thread.Sleep(PLOCKSLAAPTIJD);
      }


      // Lock goed gegaan?
      if (LockAcq)
      {
        // The lock text is "time;signature;purpose". A write failure is only recorded as a created
        // exception, and the lock stays held because the stream remains open.
        DhDbLog.LogTrace("DATBASR_PLOCK_LOCK", DhDbLogSeverity.InterneProcedure,
                         "PLock2 verkregen, poging " + Poging.ToString() + ": " + Doel + ": " + PLockPad);

        DateTime Nu = DateTime.Now;
        String NuStr = Nu.ToString("G");

        String PLockTekst = NuStr + ";" + this.mSignatuur + ";" + Doel;

        try
        {
          PLockSW = new StreamWriter(PLockFS, System.Text.Encoding.Default);

          this.PLockSW.WriteLine(PLockTekst);
          this.PLockSW.Flush();
        }
        catch (Exception Fout)
        {
          new DhDbException("DATBASR_PLOCK_NOWRI", DhDbLogSeverity.Error,
                            "Kan niet schijven in plock2-file: " + PLockPad,
                            Fout);
        }
      }
      else
      {
        // Clears any lock state before throwing, with the last open error as inner exception.
        ProcesUnlock(Totaal);

        throw new DhDbException("DATBASR_PLOCK_NOLOCK", DhDbLogSeverity.HoogNiveau,
                                "PLock2 niet gekregen: " + Doel + ": " + PLockPad,
                                LaatsteFout);
      }
    }

    #endregion

    #region Database compacten

    /// <summary>
    /// Decides whether to compact the work file, which only applies to Access. A throw-away copy is
    /// never compacted, and neither is the durable-copy mode when its copy will be discarded.
    /// Otherwise compaction runs if a change was marked in this instance, if the caller does not
    /// require a mark, or if a changemark file lies next to an existing work file. It then also
    /// needs VerhinderCompacten false and no .ldb present.
    /// </summary>
    private void OverweegCompactenDb(Boolean CompactAlleenAlsWijzigingGemarkeerd)
    {
      // Alleen verder als dit een access-database is...
      if (this.mDbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.Access)
      {
        return;
      }


      // File-namen van de werk-database
      //
      String DbWorkFilenaam          = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;
      String DbWorkLockFilenaam      = this.mDbPadWork + DBLOCKEXTENSIE;
      String WerkChangeMarkFilenaam  = this.mDbPadWork + CHANGEMARKPOSTFIX;


      Boolean MoetDbCompacten = false;

      // DBALTIJDCOMPACTEN is a static readonly false, so this branch is only reached if that value
      // is changed.
      if (DBALTIJDCOMPACTEN)
      {
        MoetDbCompacten = true;
      }
      else
      {
        if (this.mGebruikModus == DhDbDbGebruikModus.SingleUserWegwerpKopie)
        {
          MoetDbCompacten = false;
        }
        else
        {
          // Only SingleUserDuurzameKopie is covered by the discard flag here; SingleUserMetBackup
          // continues to the checks below even when the flag is set.
          if (this.mGebruikModus == DhDbDbGebruikModus.SingleUserDuurzameKopie &&
              TochGeenDuurzameKopieDatabaseMaken)
          {
            MoetDbCompacten = false;
          }
          else
          {
            // From the constructor the argument is true and mDbIsGewijzigd false, so only an
            // earlier session's changemark can start compaction at open. From Close the caller's
            // flag decides.
            if (this.mDbIsGewijzigd || CompactAlleenAlsWijzigingGemarkeerd == false)
            {
              MoetDbCompacten = true;
            }
            else
            {
              Boolean DbWerkFilenaamBestaat       = DhDbFiler.FileBestaat(DbWorkFilenaam);
              Boolean WerkChangeMarkFileBestaat   = DhDbFiler.FileBestaat(WerkChangeMarkFilenaam);


              // Both files must exist: a mark next to an existing work file proves unprocessed
              // changes.
              if (DbWerkFilenaamBestaat && WerkChangeMarkFileBestaat)
              {
                MoetDbCompacten = true;

                DhDbLog.LogTrace("DATBASR_OVCOMP_CHMARK", DhDbLogSeverity.Spam, "Ga database compacten wegens changemark-file");
              }
              else
              {
                // A mark without a database is removed so it cannot trigger anything on a later
                // open.
                if (WerkChangeMarkFileBestaat)
                {
                  // Dit is geen gebruikelijke situatie
                  DhDbLog.LogTrace("DATBASR_OVCOMP_CHNODB", DhDbLogSeverity.InterneProcedure, "Er is een changemark-file maar geen database om te compacten");


                  // Dan ook maar deze opruimen
                  VerwijderChangeMark();
                }
              }
            }
          }
        }
      }


      if (!MoetDbCompacten)
      {
        DhDbLog.LogTrace("DATBASR_OVCOMP_NOWYZ", DhDbLogSeverity.InterneProcedure, "Database is ongewijzigd of werkkopie zal gedelete worden, geen compacting");

        return;
      }

      // The public switch is checked after the decision, so the trace says compaction was wanted
      // but prevented.
      if (VerhinderCompacten)
      {
        DhDbLog.LogTrace("DATBASR_OVCOMP_COMPVERH", DhDbLogSeverity.InterneProcedure, "Compacten Database is bewust verhinderd, geen compacting");

        return;
      }

      // An .ldb means some connection still has the file open; compacting and renaming it then is
      // refused.
      if (DhDbFiler.FileBestaat(DbWorkLockFilenaam))
      {
        if (WARNINGVOORDBLOCKFILE)
        {
          DhDbLog.LogWarning("DATBASR_OVCOMP_WCLLOCK", DhDbLogSeverity.ProgrammaFout, "Database heeft voor compacten toch een lockfile, geen compacting");
        }
        else
        {
          DhDbLog.LogTrace("DATBASR_OVCOMP_TCLLOCK", DhDbLogSeverity.Detail, "Database heeft voor compacten toch een lockfile, geen compacting");
        }

        return;
      }
      DhDbLog.LogTrace("DATBASR_OVCOMP_NOCLLK", DhDbLogSeverity.InterneProcedure, "Database heeft voor compacten geen lockfile meer");


      // Checked before taking the lock and again after it, since the files may change while the
      // lock is awaited.
      CheckSpecialFiles(true, SPECFILEACTIECOMPACT);


      try
      {
        // In MultiUser this takes the COMPACTDB lock; in the other modes the gate makes it a no-op
        // because the XTOEGANGDB lock is already held.
        ProcesLock(PLOCKDOELCOMPACT, false);

        // Nog steeds geen lockfile?
        if (DhDbFiler.FileBestaat(DbWorkLockFilenaam))
        {
          if (WARNINGVOORDBLOCKFILE)
          {
            DhDbLog.LogWarning("DATBASR_OVCOMP_WCLLOCK2", DhDbLogSeverity.ProgrammaFout, "Database heeft nu weer wel een lockfile, geen compacting");
          }
          else
          {
            DhDbLog.LogTrace("DATBASR_OVCOMP_TCLLOCK2", DhDbLogSeverity.Detail, "Database heeft nu weer wel een lockfile, geen compacting");
          }
        }
        else
        {
          CheckSpecialFiles(true, SPECFILEACTIECOMPACT);


          CompactDatabase();


          // The mark is deleted only after a successful compaction, so a failed one is retried on
          // the next open or close.
          VerwijderChangeMark();
        }
      }

      catch (Exception Fout)
      {
        // Releases before rethrowing as Fatal; the finally below calls it again, which only traces
        // because the fields are already null.
        ProcesUnlock(false);
        
        throw new DhDbException("DATBASR_OVCOMP_FINEXCP", DhDbLogSeverity.Fatal,
                                "Iets mis gegaan bij compacten database: " + DbWorkFilenaam,
                                Fout);
      }

      finally
      {
        ProcesUnlock(false);
      }
    }

    #endregion

    #region Sluiten Access en SqlServerCe databases

    /// <summary>
    /// Closes and forgets the connection, logs size and change status and, if allowed, considers
    /// compaction. Compaction must come after the close because CompactDatabase renames the file. A
    /// null connection returns at once, so closing twice or after a failed open does nothing.
    /// </summary>
    private void CloseDb(Boolean CheckLockFile, Boolean MagCompacten, Boolean CompactAlleenAlsWijzigingGemarkeerd)
    {
      if (this.mDbConnection == null)
      {
        return;
      }

      try
      {
        // A close failure is only recorded; the connection is set to null anyway so later calls
        // see a closed state.
        this.mDbConnection.Close();
      }

      catch (Exception Fout)
      {
        new DhDbException("DATBASR_CLODB_NOCLO", DhDbLogSeverity.Error,
                          "Fout bij closen database: " + this.mDbPadWork,
                          Fout);
      }

      this.mDbConnection = null;

      // The prefix builds the Dutch word in the trace: "ongewijzigd" without a marked change,
      // "gewijzigd" with one.
      String DatabaseDataanalyse = (this.mDbIsGewijzigd) ? String.Empty : "on";
      String FileSize;

      // The size is only readable for a file database; SQL Server gets a placeholder text instead.
      if (this.IsFileDb)
      {
        FileSize = DhDbFiler.GetFileSize(this.mDbPadWork + DATABASE_NAAM_EXTENSIE).ToString();
      }
      else
      { 
        FileSize = "quatano";
      }

      DhDbLog.LogTrace("DATBASR_CLODB_CLOS", DhDbLogSeverity.Detail, "Database " + DatabaseDataanalyse + "gewijzigd geclosed: size=" + FileSize);


      // Ook determineren of lockfile nog aanwezig is
      if (CheckLockFile && this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access)
      {
        // An .ldb still present after closing points to another open connection; it is only
        // logged, and OverweegCompactenDb below then skips compaction for the same reason.
        String DbWorkLockFilenaam  = this.mDbPadWork + DBLOCKEXTENSIE;

        if (DhDbFiler.FileBestaat(DbWorkLockFilenaam))
        {
          if (WARNINGVOORDBLOCKFILE)
          {
            DhDbLog.LogWarning("DATBASR_CLODB_WCLLOCK", DhDbLogSeverity.ProgrammaFout, "Database heeft na sluiten toch een lockfile: " + DbWorkLockFilenaam);
          }
          else
          {
            DhDbLog.LogTrace("DATBASR_CLODB_TCLLOCK", DhDbLogSeverity.Detail, "Database heeft na sluiten toch een lockfile: " + DbWorkLockFilenaam);
          }
        }
      }


      // Only callers that allow it trigger compaction; every internal error path passes false.
      if (MagCompacten)
      {
        OverweegCompactenDb(CompactAlleenAlsWijzigingGemarkeerd);
      }
    }

    #endregion

    #region Openen Access en SqlServerCe databases

    /// <summary>
    /// Builds a provider name and connection string per kind, gets the provider factory, then
    /// opens. SQL Server and SqlServerCE are done after one successful open. For Access the
    /// connection is closed and reopened until an .ldb appears, up to DBLOCKMAXTRY times with
    /// DBLOCKSLAAPTIJD between, then an error is thrown. An exception from Open is never retried.
    /// </summary>
    private void OpenDb(Boolean VerhinderPreParsen)
    {
      Int32 Poging = 0;
      String ProviderNaam = "";
      String FilesizeStr = "quatano";
      String FileTimestampStr = "quatano";

      String DbProviderString = null;
      Boolean ChecklockFile;
      String DbLockPad;

      switch (mDbSoort)
      {
        case (DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer):
          {
            DhDbLog.LogTrace("DATBASR_OPENDB_DBSQLSERM", DhDbLogSeverity.Spam, "Open database in SqlServerModus");

            ProviderNaam = "System.Data.SqlClient";

            DbProviderString = this.SqlServerConnectionString;
            
            break;
          }

        case (DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE):
          {
            DhDbLog.LogTrace("DATBASR_OPENDB_DBSQLSERCEM", DhDbLogSeverity.Spam, "Open database in SqlServerCeModus");

            String TpFile = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;

            SqlCeConnectionStringBuilder SqlCeConnectionStringBuilder = new SqlCeConnectionStringBuilder();
            SqlCeConnectionStringBuilder.DataSource           = TpFile;
            // MaxDatabaseSize is the SQL Server Compact size limit property of this connection
            // string.
            SqlCeConnectionStringBuilder.MaxDatabaseSize      = 4091;

            DbProviderString = SqlCeConnectionStringBuilder.ConnectionString;

            ProviderNaam = "System.Data.SqlServerCe.4.0";

            Int64 ActFilesize = DhDbFiler.GetFileSize(TpFile);

            FilesizeStr = ActFilesize.ToString();
            FileTimestampStr = DhDbFiler.GetFileTimestamp(TpFile);

            // Pre-parsing runs only when the caller does not prevent it and the global setting is
            // on. The script runner and every SQL Server open pass true, so they never pre-parse.
            if (VerhinderPreParsen == false && DhDbGlobals.PREPARSE_SQLSERVERCE_DBS)
            {
              DhDbFiler.ParseFile(TpFile, ActFilesize, 0, 20, DhDbGlobals.PREPARSE_SQLSERVERCE_DBS_MET_CHECKSUM, true);
            }
            break;
          }
        
        case(DhDbKluis2Manager.eDhDbDatabaseSoort.Access):
          {
            DhDbLog.LogTrace("DATBASR_OPENDB_DBACCESSM", DhDbLogSeverity.Detail, "Open database in AccessModus");

            String TpFile = this.mDbPadWork + DATABASE_NAAM_EXTENSIE;

            ProviderNaam = "System.Data.OleDb";

            OleDbConnectionStringBuilder OleDbConnectionStringBuilder = new OleDbConnectionStringBuilder();

            // Same 32/64-bit provider choice as in compaction, so a database opened here can also
            // be compacted with the matching provider.
            if (IntPtr.Size == 4)
            {
              OleDbConnectionStringBuilder.Provider = OLEDBPROVIDER;
            }
            else
            {
              OleDbConnectionStringBuilder.Provider = OLEDBPROVIDER_64BIT;
            }

            OleDbConnectionStringBuilder.DataSource       = TpFile;

            DbProviderString = OleDbConnectionStringBuilder.ConnectionString;

            FilesizeStr = DhDbFiler.GetFileSize(TpFile).ToString();
            FileTimestampStr = DhDbFiler.GetFileTimestamp(TpFile);
            break;
          }
        default:
          {
            DhDbLog.LogAssert(false, "DATBASR_OPENDB_DBSOORT");
            break;
          }

      }

      // The factory is looked up by provider invariant name; for SqlServerCE the connection and
      // commands are still created directly with the SqlCe types.
      this.mProviderFactory = DbProviderFactories.GetFactory(ProviderNaam);


      // Bij Access wachten tot de lockfile aanwezig is
      ChecklockFile = (this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
      if (ChecklockFile)
      {
        DbLockPad = this.mDbPadWork + DBLOCKEXTENSIE;
      }
      else
      {
        DbLockPad = null;
      }

      // Loop met meerdere pogingen
      while (true)
      {
        Poging++;

        try
        {
          if (this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
          {
            SqlCeConnection SqlCeConnection = new SqlCeConnection(DbProviderString);
            this.mDbConnection = SqlCeConnection;
          }
          else
          {
            this.mDbConnection = this.mProviderFactory.CreateConnection();
            this.mDbConnection.ConnectionString = DbProviderString;
          }

          this.mDbConnection.Open();

          DhDbLog.LogTrace("DATBASR_OPENDB_OPEN", DhDbLogSeverity.Spam,
                           "Database geopend: " + this.LocatieInfo + " size=" + FilesizeStr + " time=" + FileTimestampStr);
        }

        catch (Exception Fout)
        {
          // Cleans up a half-created connection without compaction before the error is thrown.
          CloseDb(false, false, true);

          throw new DhDbException("DATBASR_OPENDB_NOPEN", DhDbLogSeverity.Error,
                                  "Kan database niet openen: " + this.LocatieInfo + " size=" + FilesizeStr +  " time=" + FileTimestampStr, 
                                  Fout);
        }


        // Only Access needs the lock-file confirmation; the other kinds are done after the first
        // successful open.
        if (ChecklockFile == false)
        {
          break;
        }

        if (DhDbFiler.FileBestaat(DbLockPad))
        {
          DhDbLog.LogTrace("DATBASR_OPENDB_LOCK", DhDbLogSeverity.InterneProcedure, "Database heeft nu lockfile, poging: " + Poging.ToString());

          break;
        }
        else
        {
          DhDbLog.LogTrace("DATBASR_OPENDB_MISLOCK", DhDbLogSeverity.InterneProcedure, "Database heeft (nog) geen lockfile, poging: " + Poging.ToString());
        
          // Example: with 30 attempts and 500 ms, an Access file that never shows an .ldb is given
          // 29 sleeps, about 14.5 s, before opening fails.
          if (Poging >= DBLOCKMAXTRY)
          {
            CloseDb(false, false, true);

            throw new DhDbException("DATBASR_OPENDB_NOLOCK", DhDbLogSeverity.Error,
                                    "Database maakt geen lockfile: " + DbLockPad);
          }
          else
          {
            // The connection is closed before waiting, so the next attempt opens fresh and Access
            // gets another chance to create the lock file.
            CloseDb(false, false, true);

            Thread.Sleep(DBLOCKSLAAPTIJD);
          }
        }
      }
    }


    #endregion

    #region Bij openen access-db testen op lockfile

    /// <summary>
    /// Test of de database voor openen al een lockfile heeft
    /// </summary>
    /// <param name="DbLockFysiekPad">Pad van de lockfile</param>
    /// <param name="LockFileAanwezig">True als de lockfile al aanwezig is</param>
    private static void CheckDbLockFileBijOpenen(String DbLockFysiekPad,
                                                 out Boolean LockFileAanwezig)
    {
      // Reports through the out value and the log whether the lock file already exists before
      // opening; the log level follows WARNINGVOORDBLOCKFILE.
      LockFileAanwezig = false;

      if (DhDbFiler.FileBestaat(DbLockFysiekPad))
      {
        if (WARNINGVOORDBLOCKFILE)
        {
          DhDbLog.LogWarning("DATBASR_CDBLFBO_WOPLOCK", DhDbLogSeverity.ProgrammaFout, "Database heeft voor openen al een lockfile");
        }
        else
        {
          DhDbLog.LogTrace("DATBASR_CDBLFBO_TOPLOCK", DhDbLogSeverity.Detail, "Database heeft voor openen al een lockfile");
        }

        LockFileAanwezig = true;

        return;
      }

      DhDbLog.LogTrace("DATBASR_CDBLFBO_NOLOCK", DhDbLogSeverity.InterneProcedure, "Database heeft voor openen nog geen lockfile");
          
    }

    #endregion

    #endregion

    #region Publieke DB-functies

    #region Db/Connection etc.

    /// <summary>
    /// The new command is bound to the current connection, so it only works between a successful
    /// constructor and Close. For SqlServerCE a SqlCeCommand is built on the SqlCe connection, and
    /// the other kinds use the provider factory.
    /// </summary>
    public DbCommand CreateDbCommand()
    {
      DbCommand CreatedCommand;

      if (this.mDbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
      {
        SqlCeConnection SqlCeConnection = this.mDbConnection as SqlCeConnection;

        DhDbLog.LogAssert(SqlCeConnection != null, "DATBASR_CRDBCON_NTSSCEC");


        CreatedCommand = new SqlCeCommand(null, SqlCeConnection);
      }
      else
      {
        CreatedCommand = this.mProviderFactory.CreateCommand();
        CreatedCommand.Connection = this.mDbConnection;
      }
      
      return CreatedCommand;
    }

    /// <summary>
    /// Detaches the connection and clears parameters before disposing, so the command keeps no
    /// reference to the connection; null is ignored.
    /// </summary>
    public void DisposeCommand(DbCommand Command)
    {
      if (Command != null)
      {
        Command.Connection = null;
        Command.Parameters.Clear();
        Command.Dispose();
      }
    }
    #endregion


    #region Query-functies

    #region scalar

    /// <summary>
    /// Accepts only a boxed Int32. Null and DBNull throw, and other numeric types such as a boxed
    /// Int64 are rejected, not converted.
    /// </summary>
    private static Int32 ObjectToInt(Object Obj)
    {
      if (Obj == null || Obj is System.DBNull)
      {
        throw new DhDbException("DATBASR_OBJ2INT_NOP", DhDbLogSeverity.ClientFout, 
                                "Geen valide object voor integer");
      }

      Int32 ReturnValue;

      if (Obj is Int32)
      {
        ReturnValue = (Int32)Obj;
      }
      else
      {
        throw new DhDbException("DATBASR_OBJ2INT_NOINT", DhDbLogSeverity.ClientFout, 
                                "Object is geen integer: " + Obj.GetType().ToString());
      }
      return ReturnValue;
    }

    private String DumpEnDisposeCommand(DbCommand Command)
    {
      StringBuilder DumpBuilder = new StringBuilder();

      if (Command != null)
      {
        DumpBuilder.Append(Command.CommandText);

        for (int Pos = 0; Pos < Command.Parameters.Count; Pos++)
        {
          String ParamStr = Command.Parameters[Pos].Value.ToString();

          if (ParamStr.Length > CHANGEMARKSLAAPTIJD)
          {
            ParamStr = ParamStr.Substring(0, CHANGEMARKSLAAPTIJD) + "...";
          }

          DumpBuilder.Append("|" + ParamStr);
        }

        DisposeCommand(Command);
      }
      else
      {
        DumpBuilder.Append("SQL ONBEKEND");
      }

      return DumpBuilder.ToString();
    }

    /// <summary>
    /// A failing ExecuteScalar is rethrown with the dumped SQL, and the command is disposed. By
    /// ADO.NET rules, the result is null when no row came back and DBNull when the first column was
    /// null.
    /// </summary>
    public Object QueryLeesScalar(DbCommand Command)
    {
      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESSCL_NOCOMM");
      DhDbLog.LogAssert(mLeesSerieBezig == false, "DATBASR_QLEESSCL_LESER");

      Object ReturnValue = null;


      try
      {
        ReturnValue = Command.ExecuteScalar();
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QLEESSCL_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }

      return ReturnValue;
    }

    /// <summary>
    /// Fails unless the scalar is a boxed Int32, including when no row or a null value comes back.
    /// </summary>
    public Int32 QueryLeesScalarInt(DbCommand Command)
    {
      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESSCLI_NOCOMM");

      Object ReturnObject = QueryLeesScalar(Command);

      return ObjectToInt(ReturnObject);
    }

    /// <summary>
    /// Separates three outcomes. No row (null) throws only if RecordMoetBestaan, a null field
    /// (DBNull) throws only if VeldMoetWaardeHebben, and both otherwise return null. Any non-string
    /// value always throws.
    /// </summary>
    public String QueryLeesScalarString(DbCommand Command, Boolean RecordMoetBestaan, Boolean VeldMoetWaardeHebben)
    {
      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESSCLS_NOCOMM");

      String ResultString = null;

      Object ReturnObject = QueryLeesScalar(Command);


      if (ReturnObject == null)
      {
        if (RecordMoetBestaan)
        {
          throw new DhDbException("DATBASR_QLEESSCLS_NOREC", DhDbLogSeverity.ClientFout,
                                  "Geen record gevonden voor string-waarde");
        }
      }
      else if (ReturnObject is System.DBNull)
      {
        if (VeldMoetWaardeHebben)
        {
          throw new DhDbException("DATBASR_QLEESSCLS_NOVAL", DhDbLogSeverity.ClientFout,
                                  "Record heeft in veld geen string-waarde");
        }
      }
      else if (ReturnObject is String)
      {
        ResultString = (String)ReturnObject;
      }
      else
      {
        throw new DhDbException("DATBASR_QLEESSCLS_NOSTR", DhDbLogSeverity.ClientFout, 
                                "Veldwaarde in record is geen string: " + ReturnObject.GetType().ToString());
      }
    
      return ResultString;
    }

    #endregion

    #region Update/NietLees

    /// <summary>
    /// Runs a non-query statement and keeps the change state. On a read-only database it throws
    /// before executing. WijzigingIsPotentieel is true only for the first marking change of this
    /// instance, so at most one successful changemark write happens per instance. With CheckAantal
    /// the affected-row count must equal SollAantal exactly.
    /// </summary>
    private Int32 QueryNietLeesIntern(DbCommand Command, Boolean MarkeerWijziging, Boolean CheckAantal, Int32 SollAantal, String ErrorTag, String Actie)
    {
      DhDbLog.LogAssert(Command != null, "DATBASR_QNTLEESI_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QNLEES_LESER");


      if (ReadOnly)
      {
        // The command is dumped and disposed, and nothing is executed.
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QNTLEESI_READONLY", DhDbLogSeverity.ClientFout,
                                "Mag niet, DB is readonly: " + SqlCommandText);
      }


      // Moet er een changemark gezet worden
      Boolean WijzigingIsPotentieel = MarkeerWijziging && this.mDbIsGewijzigd == false;
      Int32 Aantal = -1;

      try
      {
        Aantal = Command.ExecuteNonQuery();
      }
      catch (Exception Fout)
      {
        // Database is mogelijk gewijzigd, dus markeren
        if (WijzigingIsPotentieel)
        {  
          ZetChangeMark();

          this.mDbIsGewijzigd = true;
        }

        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QNLEES_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }

      // A count of 0, or -1 which ADO.NET returns for statements that report no row count, writes
      // no mark.
      if (WijzigingIsPotentieel && Aantal > 0)
      {
        ZetChangeMark();

        this.mDbIsGewijzigd = true;
      }

      if (CheckAantal)
      {
        // Checked after marking, so a count mismatch still leaves the change marked. Example:
        // SollAantal 1 with 2 affected rows marks the database and then throws.
        if (Aantal != SollAantal)
        {
          throw new DhDbException("DATBASR_QNLEES_AANTAL", DhDbLogSeverity.Warning,
                                  ErrorTag + ": DB-NietLeesActie faalt: " + Actie + " #=" + Aantal.ToString() + " ipv " + SollAantal.ToString());
        }
      }

      return Aantal;
    }


    /// <summary>
    /// Marks changes and does not check the count.
    /// </summary>
    public Int32 QueryNietLees(DbCommand Command)
    {
      return QueryNietLeesIntern(Command, true, false, -1, null, null);
    }

    /// <summary>
    /// Same, but the caller decides whether a change is marked; the script runner passes its
    /// MarkeerWijziging here.
    /// </summary>
    public Int32 QueryNietLees(DbCommand Command, Boolean MarkeerWijziging)
    {
      return QueryNietLeesIntern(Command, MarkeerWijziging, false, -1, null, null);
    }

    /// <summary>
    /// Requires exactly SollAantal affected rows; ErrorTag and Actie only appear in the mismatch
    /// message.
    /// </summary>
    public void QueryNietLees(DbCommand Command, Boolean MarkeerWijziging, Int32 SollAantal, String ErrorTag, String Actie)
    {
      QueryNietLeesIntern(Command, MarkeerWijziging, true, SollAantal, ErrorTag, Actie);
    }

    #endregion

    #region List Ophaal-database-function 

    /// <summary>
    /// Met NVeld=-1 wordt NVeld overgelezen uit DB-return, met MaxNRecord=-1 is geen limiet, met SchatNRecord=0 niet geschat
    /// </summary>
    public List<Object[]> QueryLeesSet(DbCommand Command, Int32 NVeld, Int32 MaxNRecord, Int32 SchatNRecord)
    {
      // Delivers the records without logging them.
      return this.QueryLeesSet(Command, NVeld, MaxNRecord, SchatNRecord, true, false, false);
    }

    /// <summary>
    /// Met NVeld=-1 wordt NVeld overgelezen uit DB-return, met MaxNRecord=-1 is geen limiet, met SchatNRecord=0 niet geschat
    /// LogOpNRegels en LogOp1Regel kunnen niet 2x true zijn
    /// </summary>
    public List<Object[]> QueryLeesSet(DbCommand Command, Int32 NVeld, Int32 MaxNRecord, Int32 SchatNRecord, 
                                       Boolean LeverOp, Boolean LogOpNRegels, Boolean LogOp1Regel)
    {
      // Reads up to MaxRecCount records into object arrays and/or logs them as tab-separated
      // lines. Field-count mismatches are counted per record and reported in one exception only
      // after all records are read and logged. When LeverOp is false the result is null.
      Boolean LogOp = LogOpNRegels | LogOp1Regel;

      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESSET_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QLEESSET_LESER");
      DhDbLog.LogAssert(LeverOp || LogOp, "DATBASR_QLEESSET_NOOUTPT");
      DhDbLog.LogAssert(!(LogOpNRegels && LogOp1Regel), "DATBASR_QLEESSET_LOGMODUS");


      // Init return en Values-array
      //
      List<Object[]> ReturnSet;


      Object[] Values = null;

      Int32 NVeldValue = 0;

      Int32 NVeldFoutN = 0;
      Int32 NVeldFoutMaxAfwijking = 0;

      String RecronS = null;

      // An estimate above zero presizes the list; zero or a negative estimate uses the default
      // capacity.
      if (LeverOp)
      {
        if (SchatNRecord > 0)
        {
          ReturnSet = new List<Object[]>(SchatNRecord);
        }
        else
        {
          ReturnSet = new List<Object[]>();
        }
      }
      else
      {
        ReturnSet = null;
      }


      // Maximaal aantal te lezen records
      //
      Int32 RecCount = 0;
      Int32 MaxRecCount = MaxNRecord;

      // A negative MaxNRecord means no limit. Zero reads no records, although the query is still
      // executed.
      if (MaxRecCount < 0)
      {
        MaxRecCount = System.Int32.MaxValue;
      }


      // Start selecteren
      //
      DbDataReader Dr = null;

      try
      {
        Dr = Command.ExecuteReader();
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QLEESSET_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }
      while (RecCount < MaxRecCount && Dr.Read())
      {
        // With NVeld -1 the count is taken from the first record and kept for all later records.
        if (RecCount == 0 && NVeld < 0)
        {
          NVeld = Dr.FieldCount;
        }

        // A new array per record, because the list keeps references to each array.
        Values = new Object[NVeld];

        // GetValues copies at most Values.Length fields and returns how many it copied. So only an
        // NVeld larger than the field count gives a mismatch, for example NVeld 5 with 3 columns
        // gives 3 and deviation -2.
        NVeldValue = Dr.GetValues(Values);

        if (NVeldValue != NVeld)
        {
          NVeldFoutN++;

          Int32 Afwijking = (NVeldValue - NVeld);

          // Keeps the deviation with the largest magnitude, sign included, for the report.
          if (Math.Abs(Afwijking) > Math.Abs(NVeldFoutMaxAfwijking))
          {
            NVeldFoutMaxAfwijking = Afwijking;
          }
        }

        if (LeverOp)
        {
          ReturnSet.Add(Values);
        }

        // Each field is prefixed by a tab and null or DBNull becomes empty. The record (1, DBNull,
        // "x") becomes "\t1\t\tx".
        if (LogOp)
        {         
          Int32 Pos;

          String RegelStr = null;

          for (Pos = 0; Pos < Values.Length; Pos++)
          {
            Object Value = Values[Pos];

           if (Value != null && (Value is System.DBNull) == false)
           {
              RegelStr = RegelStr + "\t" + Value.ToString();
            }
            else
            {
              RegelStr = RegelStr + "\t";
            }
          }


          // Either one trace per record, or lines appended into one string that is traced after
          // the loop; records are then only separated by their leading tabs.
          if (LogOpNRegels)
          {
            DhDbLog.LogTrace("DATBASR_QLEESSET_QUERRGL", DhDbLogSeverity.Spam, "Record=" + RegelStr);
          }
          else
          {
            RecronS = RecronS + RegelStr;
          }
        }


        RecCount++;
      }
      // The reader is closed here, before any mismatch exception, so it is not left open after the
      // mismatch error is thrown.
      Dr.Close();
      Dr.Dispose();


      if (LogOp)
      {
        if (RecCount == 0)
        {
          DhDbLog.LogTrace("DATBASR_QLEESSET_NORECS", DhDbLogSeverity.Spam, "Geen records gevonden");
        }
        else
        {
          if (LogOp1Regel)
          {
            DhDbLog.LogTrace("DATBASR_QLEESSET_QUERCMPL", DhDbLogSeverity.Spam, "Query-result=" + RecronS);
          }
        }
      }

      // Thrown after logging, so the logged output still shows every record read.
      if (NVeldFoutN != 0)
      {
        throw new DhDbException("DATBASR_QLEESSET_NVELD", DhDbLogSeverity.ClientFout,
                                "DB datareader: NVeld fout: " + NVeldFoutN.ToString() + " van de " + RecCount.ToString()
                                + " records, max afwijking " + NVeldFoutMaxAfwijking.ToString());
      }

      return ReturnSet;
    }
    #endregion

    #region Run Database-Query Generieke processing

    /// <summary>
    /// Geeft ieder gelezen record door aan de RecordVreter
    /// </summary>
    public void QueryVerwerkRecords(DbCommand Command, DhDbSqlScriptRecordVreter SqlScriptRecordVreter)
    {
      // Streams records into the sink, which also supplies NVeld and MaxNRecord with the same
      // meanings as in QueryLeesSet. The sink gets OpenQuery, then VreetRecord per record, then
      // CloseQuery. A field-count mismatch throws immediately at that record.
      DhDbLog.LogAssert(Command != null, "DATBASR_QVRWRECS_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QVRWRECS_LESER");

      Int32 NVeld = SqlScriptRecordVreter.NVeld;
      Int32 MaxNRecord = SqlScriptRecordVreter.MaxNRecord;


      Object[] Values;
      Int32 NVeldValue;


      // Maximaal aantal te lezen records
      //
      Int32 RecCount = 0;
      Int32 MaxRecCount = MaxNRecord;
      
      if (MaxRecCount < 0)
      {
        MaxRecCount = System.Int32.MaxValue;
      }


      // Start selecteren
      //
      DbDataReader Dr = null;

      try
      {
        Dr = Command.ExecuteReader();
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QVRWRECS_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }


      // Called only after ExecuteReader succeeded, so a failing query never opens the sink.
      SqlScriptRecordVreter.OpenQuery();

      while (RecCount < MaxRecCount && Dr.Read())
      {
        if (RecCount == 0 && NVeld < 0)
        {
          NVeld = Dr.FieldCount;
        }

        // A new array per record, since the sink may keep what it receives.
        Values = new Object[NVeld];

        NVeldValue = Dr.GetValues(Values);

        if (NVeldValue != NVeld)
        {
          throw new DhDbException("DATBASR_QVRWRECS_NVELD", DhDbLogSeverity.ClientFout, 
                                  "DB datareader: NVeld fout: " + NVeldValue.ToString() + " ipv " + NVeld.ToString());
        }

        SqlScriptRecordVreter.VreetRecord(Values);

        RecCount++;
      }
      Dr.Close();
      Dr.Dispose();

      SqlScriptRecordVreter.CloseQuery();
    }
    #endregion

    #region Lezen als string

    /// <summary>
    /// Leest het eerste record als tab-gescheiden string, null als er geen record is
    /// </summary>
    private String QueryLeesRecord1AlsStringNIETINGEBRUIK(DbCommand Command)
    {
      // Reads at most one record and joins all its fields with tabs, with null and DBNull as empty
      // text. The record (5, "a", DBNull) gives "5\ta\t". Without a record the result is null, not
      // an empty string.
      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESR1S_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QLEESR1S_LESER");

      Object[] Values;

      String FirstValueStr = String.Empty;



      Int32 RecCount = 0;
      Int32 MaxRecCount = 1;


      // Start selecteren
      //
      DbDataReader Dr = null;

      try
      {
        Dr = Command.ExecuteReader();
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QLEESR1S_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }

      while (RecCount < MaxRecCount && Dr.Read())
      {
        Int32 VeldCount = Dr.FieldCount;

        Values = new Object[VeldCount];

        Int32 VeldCountRead = Dr.GetValues(Values);

        if (VeldCountRead != VeldCount)
        {
          throw new DhDbException("DATBASR_QLEESR1S_NVELD", DhDbLogSeverity.ClientFout,
                                  "DB datareader: NVeld fout: " + VeldCountRead.ToString() + " ipv " + VeldCount.ToString());
        }


        // Output velden uitlezen, tab-gescheiden
        //
        for (Int32 VeldPos = 0; VeldPos < Values.Length; VeldPos++)
        {
          if (VeldPos != 0)
          {
            FirstValueStr = FirstValueStr + "\t";
          }


          Object Value = Values[VeldPos];

          if (Value != null && (Value is System.DBNull) == false)
          {
            FirstValueStr = FirstValueStr + Value.ToString();
          }
        }

        RecCount++;
      }
      Dr.Close();
      Dr.Dispose();

      if (RecCount == 0)
      {
        FirstValueStr = null;
      }


      return FirstValueStr;
    }

    /// <summary>
    /// Leest de eerste kolom van de records als tab-gescheiden string, null als er geen record is
    /// </summary>
    private String QueryLeesKolom1AlsStringNIETINGEBRUIK(DbCommand Command, Int32 MaxNRecord)
    {
      // Joins the first column of up to MaxNRecord records with tabs, with null and DBNull as
      // empty. Values 3, DBNull and 7 give "3\t\t7". Without records the result is null.
      DhDbLog.LogAssert(Command != null, "DATBASR_QLEESK1S_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QLEESK1S_LESER");

      Object[] Values;



      Int32 NVeldValue;

      Int32 NVeldFoutTotAantalNRecord = 0;
      Int32 NVeldFoutMaxAfwijking = 0;

      String ReturnString = String.Empty;


      // Maximaal aantal te lezen records
      //
      Int32 RecCount = 0;
      Int32 MaxRecCount = MaxNRecord;

      if (MaxRecCount < 0)
      {
        MaxRecCount = System.Int32.MaxValue;
      }


      // Start selecteren
      //
      DbDataReader Dr = null;

      try
      {
        Dr = Command.ExecuteReader();
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QLEESK1S_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }
      while (RecCount < MaxRecCount && Dr.Read())
      {
        // A one-element array makes GetValues return 1 whenever the row has at least one column,
        // so only a row without columns counts as a mismatch.
        Values = new Object[1];

        NVeldValue = Dr.GetValues(Values);

        if (NVeldValue != 1)
        {
          NVeldFoutTotAantalNRecord++;

          Int32 Afwijking = (NVeldValue - 1);

          if (Math.Abs(Afwijking) > Math.Abs(NVeldFoutMaxAfwijking))
          {
            NVeldFoutMaxAfwijking = Afwijking;
          }
        }


        // Tab voor ieder record behalve het eerste
        if (RecCount != 0)
        {
          ReturnString = ReturnString + "\t";
        }

        Object Value = Values[0];

        if (Value != null && (Value is System.DBNull) == false)
        {
          ReturnString = ReturnString + Value.ToString();
        }

        RecCount++;
      }
      Dr.Close();
      Dr.Dispose();

      if (RecCount == 0)
      {
        ReturnString = null;
      }


      if (NVeldFoutTotAantalNRecord != 0)
      {
        throw new DhDbException("DATBASR_QLEESK1S_NVELD", DhDbLogSeverity.ClientFout,
                                "DB datareader: NVeld fout: " + NVeldFoutTotAantalNRecord.ToString()
                                + " van de " + RecCount.ToString()
                                + " records, max afwijking " + NVeldFoutMaxAfwijking.ToString());
      }

      return ReturnString;
    }

    #endregion

    #region Read String Serie

    /// <summary>
    /// Starts a series read whose reader stays open across calls. The series state is set only
    /// after ExecuteReader succeeds, so a failed start leaves no series active. NVeld is a byte, so
    /// a series has at most 255 fields.
    /// </summary>
    public void QueryLeesSerieStart(DbCommand Command, Byte NVeld)
    {
      DhDbLog.LogAssert(Command != null, "DATBASR_QLSSERS_NOCOMM");
      DhDbLog.LogAssert(this.mLeesSerieBezig == false, "DATBASR_QLSSERS_LESER");


      // Start selecteren
      //
      DbDataReader Dr = null;

      try
      {
        Dr = Command.ExecuteReader();


        this.mLeesSerieBezig = true;
        this.mLeesSerieNVeld = NVeld;
        this.mLeesSerieDataReader = Dr;
      }
      catch (Exception Fout)
      {
        String SqlCommandText = DumpEnDisposeCommand(Command);

        throw new DhDbException("DATBASR_QLESERSTRT_QUERY", DhDbLogSeverity.Warning, "Query faalt: " + SqlCommandText, Fout);
      }
    }

    /// <summary>
    /// Resultaat is null wanneer einde serie
    /// </summary>
    public Object[] QueryLeesSerieRecord()
    {
      // Each call reads one record into an array of the series field count. At the end null is
      // returned, but the reader stays open until QueryLeesSerieStop.
      DhDbLog.LogAssert(this.mLeesSerieBezig, "DATBASR_QLSSERR_LESER");  


      Object[] ReturnValues = null;


      if (this.mLeesSerieDataReader.Read())
      {
        ReturnValues = new Object[this.mLeesSerieNVeld];

        Int32 NVeldValue = this.mLeesSerieDataReader.GetValues(ReturnValues);

        if (NVeldValue != this.mLeesSerieNVeld)
        {
          Int32 Afwijking = (NVeldValue - this.mLeesSerieNVeld);

          throw new DhDbException("DATBASR_QLSSERR_NVELD", DhDbLogSeverity.ClientFout, 
                                  "DB datareader: NVeld fout: afwijking=" + Afwijking.ToString());
        }
      }

      return ReturnValues;
    }
    
    /// <summary>
    /// Asserts that a series is running, then closes it; every other query method is blocked until
    /// this call.
    /// </summary>
    public void QueryLeesSerieStop()
    {
      DhDbLog.LogAssert(this.mLeesSerieBezig, "DATBASR_QLSSERF_LESER");

      StopLeesSerie();
    }

    /// <summary>
    /// Closes the reader and resets the series state so the shared connection can run other
    /// commands again.
    /// </summary>
    private void StopLeesSerie()
    {
      if (this.mLeesSerieDataReader != null)
      {
        this.mLeesSerieDataReader.Close();
        this.mLeesSerieDataReader.Dispose();
      }

      this.mLeesSerieBezig = false;
      this.mLeesSerieNVeld = -1;
    }

    #endregion

    #endregion
    
    #endregion

    #region ScriptGlobals

    /// <summary>
    /// A definition line is any line that starts with the marker; empty and null lines are not.
    /// </summary>
    private static Boolean IsEenParameterDefinitieRegel(String Regel)
    {
      if (String.IsNullOrEmpty(Regel))
      {
        return false;
      }

      if (Regel.StartsWith(PARAMETER_MARKER_STR))
      {
        return true;
      }

      return false;
    }

    private static void VerwerkParameterDefinitieRegel(String Regel, Dictionary<String, String> ParamsHash)
    {
      // Format: @key@waarde@
      //
      String[] DeelStrings = Regel.Split(PARAMETER_MARKER_CHAR);
      
      if (DeelStrings.Length != 4)
      {
        throw new DhDbException("DATBASR_VWPDFR_FORMAT1", DhDbLogSeverity.Critical,
                                "Format parameterdefinitieregel fout: [" + Regel + "]: aantal velden");
      }
      if (DeelStrings[0] != String.Empty)
      {
        throw new DhDbException("DATBASR_VWPDFR_FORMAT2", DhDbLogSeverity.Critical,
                                "Format parameterdefinitieregel fout: [" + Regel + "]: lead");
      }
      if (DeelStrings[3] != String.Empty)
      {
        throw new DhDbException("DATBASR_VWPDFR_FORMAT3", DhDbLogSeverity.Critical,
                                "Format parameterdefinitieregel fout: [" + Regel + "]: tail");
      }
      if (DeelStrings[1] == String.Empty)
      {
        throw new DhDbException("DATBASR_VWPDFR_FORMAT4", DhDbLogSeverity.Critical,
                                "Format parameterdefinitieregel fout: [" + Regel + "]: geen key");
      }


      ParamsHash[DeelStrings[1]] = DeelStrings[2];
    }

    private static String SubstitueerParameters(String Regel, Dictionary<String, String> ParamsHash)
    {
      if (ScriptParametersToegestaan && Regel.Contains(PARAMETER_MARKER_STR))
      {
        String[] DeelStrings = Regel.Split(PARAMETER_MARKER_CHAR);

        if (DeelStrings.Length % 2 != 1)
        {
          throw new DhDbException("DATBASR_SUBSPARS_FORMAT", DhDbLogSeverity.Critical,
                                  "Parameter-format queryregel fout: [" + Regel + "]");
        }

        for (Int32 Pos = 1; Pos < DeelStrings.Length; Pos = Pos + 2)
        {
          String ParameterKey = DeelStrings[Pos];

          String ParameterValue;
          if (ParamsHash.TryGetValue(ParameterKey, out ParameterValue))
          {
            DeelStrings[Pos] = ParameterValue;
          }
          else
          {
            throw new DhDbException("DATBASR_SUBSPARS_NOTKEY", DhDbLogSeverity.Critical,
                                    "Parameter [" + ParameterKey + "] onbekend in queryregel [" + Regel + "]");
          }
        }

        // Key positions now hold their values, so joining the parts rebuilds the line without
        // markers.
        return String.Concat(DeelStrings);
      }

      // When script parameters are not allowed, a line containing the marker is passed on
      // unchanged.
      return Regel;
    }
    #endregion

    #region static functions: Generieke processing

    /// <summary>
    /// Verwerk SQL-script uit een file op de database
    /// </summary>
    public static void DbVerwerkSqlScript(DhDbKluis2Manager.DhDbDatabaseSpec DatabaseSpec,
                                          String DbNaam, String DbNaamDeel2Old, String DbNaamDeel2New,
                                          DhDbDbGebruikModus GebruikModus, String SqlScriptPad,
                                          DhDbSqlScriptRecordVreter SqlScriptRecordVreter,
                                          Boolean Silent, String Signatuur, Boolean MarkeerWijziging)
    {
      // Script read from a file.
      DhDbDatabaser.DbVerwerkSqlScriptIntern(DatabaseSpec, DbNaam, DbNaamDeel2Old, DbNaamDeel2New,
                                             GebruikModus, true,
                                             SqlScriptPad, null,
                                             SqlScriptRecordVreter,
                                             Silent, Signatuur, MarkeerWijziging);
    }

    public static void DbVerwerkSqlScriptString(DhDbKluis2Manager.DhDbDatabaseSpec DatabaseSpec,
                                                String DbNaam, String DbNaamDeel2Old, String DbNaamDeel2New,
                                                DhDbDbGebruikModus GebruikModus, String SqlInputStr,
                                                DhDbSqlScriptRecordVreter SqlScriptRecordVreter,
                                                Boolean Silent, String Signatuur, Boolean MarkeerWijziging)
    {
      // Script given as a string.
      DhDbDatabaser.DbVerwerkSqlScriptIntern(DatabaseSpec, DbNaam, DbNaamDeel2Old, DbNaamDeel2New,
                                             GebruikModus, false,
                                             null, SqlInputStr,
                                             SqlScriptRecordVreter,
                                             Silent, Signatuur, MarkeerWijziging);
    }
    

    /// <summary>
    /// Runs in two phases. First the whole script is parsed into queries and settings lines, and
    /// only if it has at least one query is a temporary instance opened to run them in order. Each
    /// settings line becomes a null entry in the query list, keeping its position, while its object
    /// goes in the settings list in the same order.
    /// </summary>
    private static void DbVerwerkSqlScriptIntern(DhDbKluis2Manager.DhDbDatabaseSpec DatabaseSpec,
                                                 String DbNaam, String DbNaamDeel2Old, String DbNaamDeel2New,
                                                 DhDbDbGebruikModus GebruikModus, Boolean InputIsScript,
                                                 String SqlScriptPad, String SqlInputStr,
                                                 DhDbSqlScriptRecordVreter SqlScriptRecordVreter,
                                                 Boolean Silent, String Signatuur, Boolean MarkeerWijziging)
    {
      DhDbLog.LogTrace("DATBASR_DBVWSQLS_STARTPRS", DhDbLogSeverity.Spam, "Start parsen DB-script");


      Int32 InputStrLengte = -1;

      if (InputIsScript)
      {
        // The input is validated before anything is parsed or opened.
        if (DhDbFiler.FileBestaat(SqlScriptPad) == false)
        {
          throw new DhDbException("DATBASR_DBVWSQLS_NOFILE", DhDbLogSeverity.Critical,
                                  "SQL-script bestaat niet: [" + SqlScriptPad + "]");
        }
      }
      else
      {
        if (String.IsNullOrEmpty(SqlInputStr))
        {
          throw new DhDbException("DATBASR_DBVWSQLS_NOSQLSTR", DhDbLogSeverity.Critical,
                                  "SQL-inputstring is leeg");
        }

        InputStrLengte = SqlInputStr.Length;
      }


      List<String> SqlVerwerkClientGertStrings = new List<String>();
      List<DhDbSqlScriptSettings> SqlVerwerkClientGertSettings = new List<DhDbSqlScriptSettings>();

      Dictionary<String, String> ParamsHash = null;

      // The dictionary exists only when script parameters are allowed. The preset entry lets "@@"
      // in a query line produce a literal marker.
      if (ScriptParametersToegestaan)
      {
        ParamsHash = new Dictionary<String, String>();
        ParamsHash.Add(String.Empty, PARAMETER_MARKER_STR);
      }


      TextReader SqlVerwerkClientScriptTxtFilereader = null;

      String LijnGertStr = null;

      
      try
      {
        Int32 Linecount = 0;
        Boolean LijnGertIsGaande = false;
        Boolean VoorSelectIsGertToegestaan = true;

        if (InputIsScript)
        {
          // A file is read with the system default encoding.
          SqlVerwerkClientScriptTxtFilereader = new StreamReader(SqlScriptPad, System.Text.Encoding.Default);
        }
        else
        {
          SqlVerwerkClientScriptTxtFilereader = new StringReader(SqlInputStr);
        }

        String LineIn = SqlVerwerkClientScriptTxtFilereader.ReadLine();

        while (LineIn != null)
        {
          Linecount++;

          // Lines are trimmed, and empty lines and lines starting with "//" are skipped even in
          // the middle of a multi-line query.
          LineIn = LineIn.Trim();

          // Regel is niet leeg
          if (LineIn.Length != 0)
          {
            // Commentaarregels overslaan
            if (LineIn.StartsWith("//") == false)
            {
              // Parameterdefinitieregel
              //
              if (LijnGertIsGaande == false && 
                  ScriptParametersToegestaan && 
                  IsEenParameterDefinitieRegel(LineIn))
              {
                // Parameter definitions and settings are recognized only between queries; inside
                // an unfinished query, such a line is query text.
                VerwerkParameterDefinitieRegel(LineIn, ParamsHash);
              }
              // Settingsregel
              //
              else if (LijnGertIsGaande == false &&
                       DhDbSqlScriptSettings.IsEenSettingsRegel(LineIn))
              {
                // A settings line that routes records to the sink fails immediately when no sink
                // was passed, before any database work.
                DhDbSqlScriptSettings SqlVerwerkClientGertSetting =  new DhDbSqlScriptSettings(LineIn);

                if (SqlVerwerkClientGertSetting.VerwerkModus
                    == DhDbSqlScriptSettings.DhDbVerwerkModus.ViaRecordVreter)
                {
                  if (SqlScriptRecordVreter == null)
                  {
                    throw new DhDbException("DATBASR_DBVWSQLS_SETTINGSRV", DhDbLogSeverity.Critical,
                                            "Settings gebruiken RecordVreter maar die is er niet");
                  }
                }

                SqlVerwerkClientGertSettings.Add(SqlVerwerkClientGertSetting);
                // The null placeholder marks where this settings line stands among the queries, so
                // execution can switch settings at the right point.
                SqlVerwerkClientGertStrings.Add(null);

              }
              else
              {
                // Continuation lines are joined with one space. The first line gets no prefix
                // because null concatenates as an empty string.
                String ClientStr = null;

                if (LijnGertIsGaande)
                {
                  ClientStr = " ";
                }
                else
                {
                  LijnGertIsGaande = true;
                }

                // Parameters in de queryregel invullen
                //
                String EigentlijkeLine = SubstitueerParameters(LineIn, ParamsHash);


                ClientStr = ClientStr + EigentlijkeLine;

                LijnGertStr = LijnGertStr + ClientStr;

                // Checked once, on the text gathered so far: the first query starting with "select
                // " must come after at least one settings line, since the settings decide how its
                // records are handled.
                if (VoorSelectIsGertToegestaan && LijnGertStr.Length >= 7 && LijnGertStr.Substring(0, 7).ToLower() == "select ")
                {
                  // Voor de eerste select-query moeten settings gelezen zijn
                  if (SqlVerwerkClientGertSettings.Count == 0)
                  {
                    throw new DhDbException("DATBASR_DBVWSQLS_SETTINGSSL", DhDbLogSeverity.Critical,
                                            "Geen settings gelezen voor 1e select-query");
                  }
                  
                  VoorSelectIsGertToegestaan = false;
                }

                // Einde query
                if (LineIn.EndsWith(";"))
                {
                  // A query ends at a line ending with ";", and the semicolon stays part of the
                  // stored text.
                  SqlVerwerkClientGertStrings.Add(LijnGertStr);

                  LijnGertStr = null;
                  LijnGertIsGaande = false;
                }
              }
            }
          }
          LineIn = SqlVerwerkClientScriptTxtFilereader.ReadLine();
        }

        // Thrown inside the try, so like every parsing error it is wrapped by the catch below as a
        // read error.
        if (LijnGertStr != null)
        {
          throw new DhDbException("DATBASR_DBVWSQLS_QUERHALF", DhDbLogSeverity.HoogNiveau,
                                  "SQL-script eindigt met halve query: [" + LijnGertStr + "]");
        }

        // The query count is the list size minus the settings placeholders.
        DhDbLog.LogTrace("DATBASR_DBVWSQLS_NLINQRY", DhDbLogSeverity.Spam, "SQL-script gelezen, #regels=" + Linecount.ToString()
                          + " #query=" 
                          + (SqlVerwerkClientGertStrings.Count - SqlVerwerkClientGertSettings.Count).ToString()
                          + " #settings="
                          + SqlVerwerkClientGertSettings.Count.ToString());
      }

      catch (Exception Fout)
      {
        if (InputIsScript)
        {
          throw new DhDbException("DATBASR_DBVWSQLS_FILEREAD", DhDbLogSeverity.HoogNiveau, 
                                  "Fout bij lezen SQL-script: [" + SqlScriptPad + "]", Fout);
        }
        else
        {
          throw new DhDbException("DATBASR_DBVWSQLS_STRNGREAD", DhDbLogSeverity.HoogNiveau,
                                  "Fout bij lezen SQL-input-string, len=" + InputStrLengte.ToString(), Fout);
        }
      }

      finally
      {
        if (SqlVerwerkClientScriptTxtFilereader != null)
        {
          SqlVerwerkClientScriptTxtFilereader.Close();
          SqlVerwerkClientScriptTxtFilereader.Dispose();
        }
      }


      // A script with only settings or definitions never opens the database.
      if (SqlVerwerkClientGertStrings.Count - SqlVerwerkClientGertSettings.Count == 0)
      {
        DhDbLog.LogTrace("DATBASR_DBVWSQLS_SKIPDB", DhDbLogSeverity.Spam, "Ga niet werken op DB want 0 queries gevonden");

        return;
      }
      DhDbLog.LogTrace("DATBASR_DBVWSQLS_STRTDB", DhDbLogSeverity.Spam, "Start verwerken script op DB");


      Int32 Queriescount = 0;

      DhDbDatabaser Dbs = null;
      DbCommand SqlCommandForUpdate = null;


      try
      {
        // The instance is opened with pre-parsing prevented.
        Dbs = new DhDbDatabaser(DatabaseSpec, DbNaam, DbNaamDeel2Old, DbNaamDeel2New, GebruikModus, true, Signatuur);

        try
        {
          // One command is reused for all queries, with only CommandText replaced each time.
          SqlCommandForUpdate = Dbs.CreateDbCommand();

          // Settingsregels
          Int32 SettingsRegelCount = 0;
          DhDbSqlScriptSettings SqlVerwerkClientGertSetting = null;
          


          for (Int32 Pos = 0; Pos < SqlVerwerkClientGertStrings.Count; Pos++)
          {
            String SqlVerwerkClientGertString = SqlVerwerkClientGertStrings[Pos];

            // Placeholders consume settings objects in order and hand the current settings to the
            // sink.
            if (SqlVerwerkClientGertString == null)
            {
              SqlVerwerkClientGertSetting = SqlVerwerkClientGertSettings[SettingsRegelCount];
              SettingsRegelCount++;

              if (SqlScriptRecordVreter != null)
              {
                SqlScriptRecordVreter.SqlScriptSettings = SqlVerwerkClientGertSetting;
              }
            }
            else
            {
              SqlCommandForUpdate.CommandText = SqlVerwerkClientGertString;


              // The first seven characters, lowercased, decide whether a query is a select;
              // shorter queries are compared whole and never match.
              String PreFix = (SqlVerwerkClientGertString.Length >= 7)
                              ? SqlVerwerkClientGertString.Substring(0, 7).ToLower()
                              : SqlVerwerkClientGertString.ToLower();


              if (Silent == false)
              {
                DhDbLog.LogTrace("DATBASR_DBVWSQLS_QUERY", DhDbLogSeverity.Spam, "Doe query [" + SqlVerwerkClientGertString + "]");
              }


              Queriescount++;
              // A select either feeds the sink or is read only for logging through QueryLeesSet
              // with delivery off; the settings supply the field count and record limit.
              if (PreFix == "select ")
              {
                DhDbLog.LogAssert(SqlVerwerkClientGertSetting != null, "DATBASR_DBVWSQLS_NOSETS");

                if (SqlVerwerkClientGertSetting.VerwerkModus
                    == DhDbSqlScriptSettings.DhDbVerwerkModus.ViaRecordVreter)
                {
                  DhDbLog.LogAssert(SqlScriptRecordVreter != null, "DATBASR_DBVWSQLS_NORCVRT");

                  Dbs.QueryVerwerkRecords(SqlCommandForUpdate, SqlScriptRecordVreter);
                }
                else
                {
                  Boolean LogOp1Regel = (SqlVerwerkClientGertSetting.VerwerkModus
                                         == DhDbSqlScriptSettings.DhDbVerwerkModus.PrintOp1Regel);

                  Boolean LogOpNRegels = (SqlVerwerkClientGertSetting.VerwerkModus
                                          == DhDbSqlScriptSettings.DhDbVerwerkModus.PrintOpNRegels);


                  Dbs.QueryLeesSet(SqlCommandForUpdate,
                                   SqlVerwerkClientGertSetting.NVeld, SqlVerwerkClientGertSetting.MaxNRecord, -1,
                                   false,
                                   LogOpNRegels, LogOp1Regel);
                }
              }
              else
              {
                // Every non-select statement runs as a non-query, with marking decided by the
                // caller.
                Int32 Aantal = Dbs.QueryNietLees(SqlCommandForUpdate, MarkeerWijziging);

                if (!(Silent))
                {
                  DhDbLog.LogTrace("DATBASR_DBVWSQLS_QUERRES2", DhDbLogSeverity.Spam, "Query-result=" + Aantal.ToString());
                }
              }
            }
          }
        }

        catch (Exception Fout)
        {
          // Errors are wrapped twice, once here and once by the outer catch, both as Fatal with
          // the same text.
          throw new DhDbException("DATBASR_DBVWSQLS_COMMFAAL", DhDbLogSeverity.Fatal,
                                  "Werken op DB faalt", Fout);
        }

        finally
        {
          if (Dbs != null)
          {
            Dbs.DisposeCommand(SqlCommandForUpdate);
          }
        }
      }

      catch (Exception Fout)
      {
        throw new DhDbException("DATBASR_DBVWSQLS_DBFAAL", DhDbLogSeverity.Fatal,
                                "Werken op DB faalt", Fout);
      }

      finally
      {
        if (Dbs != null)
        {
          // Always closes with lock-file check and compaction allowed only when a change was
          // marked, and releases the instance's lock through Close.
          Dbs.Close(true, true, true);
        }
      }
      
      DhDbLog.LogTrace("DATBASR_DBVWSQLS_EINDDB", DhDbLogSeverity.Spam, "Einde verwerken script op DB, #queries=" + Queriescount.ToString());
    }


    #endregion

    #region Xaction

    /// <summary>
    /// Starts a transaction on the current connection; it throws when the database is closed.
    /// </summary>
    public DbTransaction BeginTransaction()
    {
      if (this.mDbConnection == null)
      {
        throw new DhDbException("DATBASR_DBBGTRNS_NODBCON", DhDbLogSeverity.Fatal, "Er is geen DB-connectie");
      }

      return this.mDbConnection.BeginTransaction();
    }

    #endregion
  }
}
