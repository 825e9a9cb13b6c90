/*
 * Runs the CadCode health checks on a database, optionally against a separate Access archive
 * database labelled "CCA". CheckUniekeCadCodes first copies three option flags into static fields
 * and rejects forbidden option combinations and unsuitable database states. It then picks how the
 * archive is opened from the CCA flags. Next it validates the archive, runs
 * CheckEnExportGrondstoffenDb and finally CheckUniekeCadCodesMetCca, which compares the codes. The
 * archive and its command are created here and released in nested finally blocks, so they are
 * closed whether the checks succeed or throw.
 */
using System;
using System.Data.Common;

using DorviNo;

using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    internal partial class DhDbCadCode
    {
        private const string CAD_CODE_NAAM_STAM = "CadCode_";
        private const string CAD_CODE_KENMERK_EXTENSIE = "Kenmerk";
        private const string CAD_CODE_SOORT_EXTENSIE = "Soort";
        private const string CAD_CODE_VORM_EXTENSIE = "Vorm";
        private const string CAD_CODE_GRONDSTOF_EXTENSIE = "Grondstof";
        private const string CAD_CODE_PATROONOPBOUW_EXTENSIE = "Patroon";
        private const string CAD_CODE_STAPELNAAM_EXTENSIE = "Stapelnaam";
        private const string CAD_CODE_NAAM_EXTENSIE = "Naam";
        private const string CCA_NAAM_STAM = "CadCodeArchief";
        private const string DATABASE_NAAM_EXTENSIE_CCA = ".mdb";

        private const string CCA_TIJDEIND_ONZEKER = "@";
        private const string CADCODE_TE_SKIPPEN_DO_NAAM = " ";
        private const string MERK_ABSTRACT = "Abstract";
        private const string CCA_GEEN_MERK = "<quatano>";
        /// <summary>
        /// Access, which matches the .mdb extension and the Access spec with which the archive is
        /// opened in CheckUniekeCadCodes.
        /// </summary>
        private const DhDbKluis2Manager.eDhDbDatabaseSoort CCA_DB_SOORT = DhDbKluis2Manager.eDhDbDatabaseSoort.Access;

        // Optionele (checkbox) ingevulde paramater(s)
        private static bool mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES = false;
        /// <summary>
        /// These fields are static, so the values written at the start of CheckUniekeCadCodes are
        /// shared by every instance and hold the last caller's values until the next call.
        /// </summary>
        private static bool mRAPPORTEER_CAD_CODES = false;
        private static bool mVUL_ONTBREKENDE_CAD_CODES_AAN = false;

        private static readonly bool GRONDSTOFFENDB_FILES_MET_KOPREGEL = true;

        private static readonly bool GRONDSTOFFENDB_2KEER_LEADING_DOUBLEQUOTE = false;

        /// <summary>
        /// Because this is true, every "fill in missing codes" guard below comes down to the
        /// VUL_ONTBREKENDE_CAD_CODES_AAN flag alone.
        /// </summary>
        private static readonly bool CADCODES_KAN_ECHT_AANVULLEN_IN_DB = true;

        // Tabelnamen binnen de Access DB
        private const string CADCODEARCHIEF_TABELNAAM_ARCHIVEERACTIE = "archiveeractie";
        private const string CADCODEARCHIEF_TABELNAAM_ARCHIEF = "archief";
        private const string CADCODEARCHIEF_TABELNAAM_HERBRUIKBAAR = "herbruikbaar";
        private const string CADCODEARCHIEF_TABELNAAM_DOT = "dot";

        private static readonly bool CHECKCCAVALIDE_GA_DOOR_ALS_STATUS_IS_KLAAR_CHECK_FAALT = false;

        private const bool CHECKUNIEKECADCODESMETCCA_BIJ_FOUTEN_CADCODES_IN_DB_TOCH_AANVULLEN = false;
        private static readonly bool CHECKUNIEKECADCODESMETCCA_CADCODEARCHIEF_UPDATEN_OOK_BIJ_FOUTEN_EN_GATEN = false;

        /// <summary>
        /// Supplies MemDbpManager, which is read both for the search-mode guard and for the
        /// database-version check before codes are filled in.
        /// </summary>
        private DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC;

        /// <summary>
        /// Runs once, before the first use of the type, so that no check starts before
        /// DhDbDataManager reports that initialisation is done.
        /// </summary>
        static DhDbCadCode()
        {
            DhDbDataManager.CheckInitialisatieIsGedaan();
        }

        internal DhDbCadCode(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }


        /// <summary>
        /// Runs only the CheckEnExportGrondstoffenDb step, with fixed flags: check only, errors for
        /// gaps, progress messages shown. HcNaam and ExtraLogInfo are passed in by the caller.
        /// </summary>
        internal void CheckEnExportGrondstoffenDbVoorHealthCheck(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            Boolean AHEAD_GEEF_ERR_VOOR_GATEN = true;
            Boolean AHEAD_ALLEEN_CHECK = true;
            Boolean TOON_PROGRESS_MELDINGEN = true;

            // AantError is an out parameter of the callee, so the count the caller sees comes
            // entirely from that call.
            CheckEnExportGrondstoffenDb(DB, AHEAD_ALLEEN_CHECK, AHEAD_GEEF_ERR_VOOR_GATEN, TOON_PROGRESS_MELDINGEN, out AantError);

            return;
        }


        internal void CheckUniekeCadCodes(string TestNaam,
                                          out int AantError, out int AantGatenOver,
                                          Boolean RAPPORTEER_CAD_CODES, Boolean VUL_ONTBREKENDE_CAD_CODES_AAN,
                                          Boolean GEEF_ERRORS_VOOR_GATEN, Boolean GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES,
                                          Boolean CCA_GEBRUIKEN_BIJ_ANALYSE, Boolean CCA_RAPPORTEREN,
                                          Boolean CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, Boolean CCA_UPDATEN,
                                          string CCA_OLD_TIJD_STR, string CCA_OLD_POSTFIX,
                                          string CCA_NEW_TIJD_STR, string CCA_NEW_POSTFIX,
                                          DhDbKluisDatabase DB, DbCommand HdhCommand,
                                          ref Boolean ForceerCrash)
        {
            // These flags must be stored before any guard throws, since the static copies are what
            // the rest of the class reads.
            mRAPPORTEER_CAD_CODES = RAPPORTEER_CAD_CODES;
            mVUL_ONTBREKENDE_CAD_CODES_AAN = VUL_ONTBREKENDE_CAD_CODES_AAN;
            mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES = GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES;

            // Checked first, so that in search mode nothing else is validated or opened.
            if (HC.MemDbpManager.ZOEKMODUS)
            {
                throw new DhDbException("CADCODE_CHUNKCAD_MEMDBZKMOD", DhDbLogSeverity.Fout, "Test mag niet als MemoryDatabase-zoekmodus actief is voor DB", null);
            }

            // Filling in codes writes to the database, so the target must not be a BinFile, must
            // allow changes for its version, and must not be a temporary copy.
            if ((mVUL_ONTBREKENDE_CAD_CODES_AAN) && (CADCODES_KAN_ECHT_AANVULLEN_IN_DB))
            {
                if(DB.IsBinFile)
                {
                    throw new DhDbException("CADCODE_CHUNKCAD_MAGBNFL1", DhDbLogSeverity.Fout, "Mag ontbrekende eigenschappen niet aanvullen als Database is BinFile", null);
                }

                HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();
                
                if (DB.IsConnectieNaarTijdelijkDb)
                {
                    throw new DhDbException("CADCODE_CHUNKCAD_MAGKOP", DhDbLogSeverity.Fout, "Mag ontbrekende eigenschappen niet aanvullen in kopie van echte Database", null);
                }
            }
            
            // Filling in codes needs a command on the database, so a null HdhCommand is refused
            // here, before any archive is opened.
            if ((HdhCommand == null) && (mVUL_ONTBREKENDE_CAD_CODES_AAN) && (CADCODES_KAN_ECHT_AANVULLEN_IN_DB))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_MAGBNFL2", DhDbLogSeverity.Fout, "Mag ontbrekende eigenschappen niet aanvullen als MagazijnIsBinFile", null);
            }
            
            // Filling in codes excludes updating or reporting against the archive. As a result,
            // when filling is on, the mode chosen below is always SingleUserOrigineel, opened
            // read-only.
            if ((mVUL_ONTBREKENDE_CAD_CODES_AAN) & (CCA_UPDATEN) && (CADCODES_KAN_ECHT_AANVULLEN_IN_DB))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_VULNCCAUPD", DhDbLogSeverity.Fout, "Mag niet tegelijk ontbrekende eigenschappen aanvullen en CCA updaten", null);
            }
            
            if ((mVUL_ONTBREKENDE_CAD_CODES_AAN) & (CCA_RAPPORTEREN) && (CADCODES_KAN_ECHT_AANVULLEN_IN_DB))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_VULNCCARAP", DhDbLogSeverity.Fout, "Mag niet tegelijk ontbrekende eigenschappen aanvullen en verschil met CCA rapporteren", null);
            }
            
            // Showing potential reuse excludes four other options. With all of them off, this
            // option also always ends up in SingleUserOrigineel, read-only.
            if ((CCA_TOON_POTENTIELE_HERBRUIKBAARHEID) & (RAPPORTEER_CAD_CODES))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_HERBRK1", DhDbLogSeverity.Fout, "Mag niet tegelijk hergebruik codes in CCA rapporteren en deelobjecten rapporteren", null);
            }
            
            if ((CCA_TOON_POTENTIELE_HERBRUIKBAARHEID) & (VUL_ONTBREKENDE_CAD_CODES_AAN))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_HERBRK2", DhDbLogSeverity.Fout, "Mag niet tegelijk hergebruik codes in CCA rapporteren en codes aanvullen", null);
            }
            
            if ((CCA_TOON_POTENTIELE_HERBRUIKBAARHEID) & (CCA_RAPPORTEREN))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_HERBRK3", DhDbLogSeverity.Fout, "Mag niet tegelijk hergebruik codes in CCA rapporteren en verschil met CCA rapporteren", null);
            }
            
            if ((CCA_TOON_POTENTIELE_HERBRUIKBAARHEID) & (CCA_UPDATEN))
            {
                throw new DhDbException("CADCODE_CHUNKCAD_HERBRK4", DhDbLogSeverity.Fout, "Mag niet tegelijk hergebruik codes in CCA rapporteren en het CCA updaten", null);
            }

            // Mode choice in priority order. CCA_UPDATEN gives a lasting copy, even if other flags
            // are set. CCA_RAPPORTEREN alone gives a throw-away copy. Filling, analysis or reuse
            // gives the original file. None of these gives MultiUser and no archive at all.
            DhDbDatabaser.DhDbDbGebruikModus CcaGebruikModus;
            Boolean OokCCANodig = true;

            if (CCA_UPDATEN)
            {
                CcaGebruikModus = DhDbDatabaser.DhDbDbGebruikModus.SingleUserDuurzameKopie;
            }
            else if (CCA_RAPPORTEREN)
            {
                CcaGebruikModus = DhDbDatabaser.DhDbDbGebruikModus.SingleUserWegwerpKopie;
            }
            else if ((mVUL_ONTBREKENDE_CAD_CODES_AAN) | (CCA_GEBRUIKEN_BIJ_ANALYSE) | (CCA_TOON_POTENTIELE_HERBRUIKBAARHEID))
            {
                CcaGebruikModus = DhDbDatabaser.DhDbDbGebruikModus.SingleUserOrigineel;
            }
            else
            {
                CcaGebruikModus = DhDbDatabaser.DhDbDbGebruikModus.MultiUser;
                // With no archive needed, DhDbCcaDb and CcaCommand stay null, and null is what
                // CheckUniekeCadCodesMetCca receives for both.
                OokCCANodig = false;
            }

            DhDbDatabaser DhDbCcaDb = null;
            DbCommand CcaCommand = null;

            try
            {
                if (OokCCANodig)
                {
                    // Three file names are built: the current archive from no time or postfix, and
                    // an old and a new name from the caller's time strings and postfixes.
                    String CcaMdbDbFileNaam = CadCodeArchiefNaam(null, null, true, false);
                    String CcaNewMdbDbFileNaam = CadCodeArchiefNaam(CCA_NEW_TIJD_STR, CCA_NEW_POSTFIX, false, true);
                    String CcaOldMdbDbFileNaam = CadCodeArchiefNaam(CCA_OLD_TIJD_STR, CCA_OLD_POSTFIX, false, true);

                    DhDbCcaDb = new DhDbDatabaser(
                                    new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(DB.DbDirPad,
                                                                                     DhDbKluis2Manager.DATABASE_SOORT_SPEC_ACCESS,
                                                                                     false,
                                                                                     false,
                                                                                     DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden,
                                                                                     "CCA"),
                                    CcaMdbDbFileNaam, CcaOldMdbDbFileNaam, CcaNewMdbDbFileNaam,
                                    CcaGebruikModus,
                                    false, DhDbGlobals.GeefSignatuur());

                    // Set right after construction, before any command is created on the archive.
                    DhDbCcaDb.VerhinderCompacten = true;

                    // The original file is only read in this mode. A lasting or throw-away copy is
                    // left writable, which allows CCA_UPDATEN to change it.
                    if (CcaGebruikModus == DhDbDatabaser.DhDbDbGebruikModus.SingleUserOrigineel)
                    {
                        DhDbCcaDb.ReadOnly = true;
                    }

                    // Switches the SQL builder to Access only when an archive is used. When none
                    // is opened, it is left as it was.
                    DhDbDataManager.ZetDbSoortInSqlBouwer(DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
                }

                try
                {
                    if (OokCCANodig)
                    {
                        // Created inside the inner try so that the inner finally releases it
                        // before the outer finally closes the archive.
                        CcaCommand = DhDbCcaDb.CreateDbCommand();
                        CheckCcaValide(true, DhDbCcaDb, CcaCommand);
                    }

                    // The true argument sits in the position that
                    // CheckEnExportGrondstoffenDbVoorHealthCheck fills with its check-only flag,
                    // and progress messages are off. AantError gets its first value here.
                    CheckEnExportGrondstoffenDb(DB, true, GEEF_ERRORS_VOOR_GATEN, false, out AantError);

                    // AantError is passed by ref, so the comparison starts from the count the
                    // previous step produced, and ForceerCrash passes through to the caller.
                    CheckUniekeCadCodesMetCca(TestNaam, ref AantError, out AantGatenOver, 
                                          DB, HdhCommand, DhDbCcaDb, CcaCommand,
                                          CCA_GEBRUIKEN_BIJ_ANALYSE, CCA_RAPPORTEREN,
                                          CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, CCA_UPDATEN,
                                          CCA_NEW_TIJD_STR,
                                          GEEF_ERRORS_VOOR_GATEN, ref ForceerCrash);
                }
                catch (Exception Exc)
                {
                    // Any failure in the inner block is wrapped here, and the outer catch then
                    // wraps it again, so callers receive the outer exception with this one inside.
                    throw new DhDbException("CADCODE_CHUNKCAD_COMMFAAL", DhDbLogSeverity.Fataal, "Checken op unieke CadCodes faalt", Exc);
                }
                finally
                {
                    // Null when no archive was needed or its construction threw. In those cases
                    // there is no command to dispose.
                    if (DhDbCcaDb != null)
                    {
                        DhDbCcaDb.DisposeCommand(CcaCommand);
                    }
                }
            }
            catch (Exception Exc)
            {
                throw new DhDbException("CADCODE_CHUNKCAD_CCADBFAAL", DhDbLogSeverity.Fataal, "Checken op unieke CadCodes faalt", Exc);
            }
            finally
            {
                if (DhDbCcaDb != null)
                {
                    // Runs after the inner finally has disposed the command, so the archive closes
                    // only once it has no open command.
                    DhDbCcaDb.Close(true, true, true);
                }
            }
        }


    }
}
