using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Data;

using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.HealthChecks;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    //================================================================================
    // class DhDbOpdrachtHealthCheck
    // 
    // Een DhDbOpdracht ergens tussen de configuratie-DB ( /NOCONFFILE) en de DB.
    // Deze opdracht heeft geen bijbehorend ProgramOptionRecord
    // 
    //================================================================================
    internal class DhDbOpdrachtHealthCheck
    {
        // Members
        const int N_BEWAAR_HC = 3;

        private static readonly bool DOE_DEFAULT_HEALTHCHECKS = false;
        private static readonly bool DOE_EIGBLOBKILLER_FUNCTIE = false;

        internal static readonly bool LOG_NIETREPAREERBARE_EIGBLOBS = false;
        internal static readonly bool VERWIJDER_REPAREERBARE_EIGBLOBS = false;

        // Bestemt uitvoer van functie MaakDbTabelRecordDump
        private static readonly bool FYSIEKE_DB_DUMP_VERBOSE = false;

        // Bestemt of alle NlsfbIcoden in en buiten BeheersOmgeving geincludeerd worden in dump van de grondstoffen-DB
        private static readonly bool FYSIEKE_DB_DUMP_INCL_FOUTE_NLSFBS = false;

        private static readonly bool MAAKBINAIREFILE_TOCH_BINFILE_MAKEN_BIJ_CADCODE_OF_GRONDSTOFDB_FOUTEN_OF_GATEN = false;

        internal DhDbMemDbpManager MemDbpManager;           // Lees-bron voor de healtcheck

        DhDbCadCode CadCode;                                // Helper

        bool EersteHealthCheckRun;
        bool ErIsGefaald;
        int FaalTestTellers;
        int FaalObjectTellers;

        private enum DhDbHcType
        {
            Test,
            Fix,
            Rapportage
        }

        private delegate void DhDbHealthCheckFunctieDbReadonly(string HcNaam, ref int AantError,
            ref string ExtraLogInfo, DhDbKluisDatabase DB);

        private delegate void DhDbHealthCheckFunctieDbReadwrite(string HcNaam, DhDbKluisDatabase DB,
            DbCommand Command, ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo,
            ref string ExtraErrorInfo);

        private enum DhDbHealthCheckTest
        {
            Dummy,
            EigensMetFoutItemType,
            DoRelMetFoutItemType,
            OpbouwRelMetFoutItemType
        }

        //--------------------------------------------------------------------------------
        // class DhDbOpdrachtHealthCheck
        // 
        // De HealthCheck-opdracht
        //--------------------------------------------------------------------------------
        internal DhDbOpdrachtHealthCheck()
        {
            EersteHealthCheckRun = true;
            CadCode = new DhDbCadCode(this);
        }

        //--------------------------------------------------------------------------------
        // Initialiseer
        //--------------------------------------------------------------------------------
        void Initialiseer()
        {
            ErIsGefaald = false;
            FaalTestTellers = 0;
            FaalObjectTellers = 0;
        }

        //--------------------------------------------------------------------------------
        // BewerkDatabase
        // 
        // Voert de healthcheck uit, of een van de speciale acties (BinFile, dump, script, compact);
        //   bij een speciale actie wordt de run daarna geforceerd beeindigd
        //--------------------------------------------------------------------------------
        void BewerkDatabase(DhDbKluisDatabase Db, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDHEALTCH_BEWDB_NODB");
            DhDbLog.LogAssert(MemDbpManager != null, "OPDHEALTCH_BEWDB_NOMEMDBP");
            this.MemDbpManager = MemDbpManager;

            string DbpStr = MemDbpManager.DBPartitie.KluisObjectNrTagDefault;
            DhDbLog.LogTrace("OPDHEALTCH_BEWDB_BEWDB", DhDbLogSeverity.Heavy,
                DbpStr + " Uitvoeren healthcheck");

            // Only the first run of this instance passes true, so log files are overwritten once
            // and later partitions in the same run append.
            bool DoePartijScheiding = EersteHealthCheckRun;     // Heeft alleen zin bij overschrijven
            EersteHealthCheckRun = false;

            // Set by every special action; after such an action the method throws
            // HealthCheckForcedExit so no normal checks follow in this run.
            bool ForceerNullExitCode = false;       // Stop app zonder foutmelding

            bool IsBinFileDb = MemDbpManager.DBPartitie.Database.IsBinFile;

            // A BinFile cannot take a SQL script, cold-info update or compaction, so those options
            // fail at once with an exception.
            if (IsBinFileDb)
            {
                if (DhDbGlobals.VOER_SQL_SCRIPT_UIT)
                    throw new DhDbException("OPDHEALTCH_BEWDB_SQLSCRPT", DhDbLogSeverity.Light,
                        DbpStr + " Kan geen SQL-script uitvoeren op een BinFile", null);

                if (DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB)
                    throw new DhDbException("OPDHEALTCH_BEWDB_KDINFBF", DhDbLogSeverity.Light,
                        DbpStr + " Kan koude info in BinFile niet updaten", null);

                if (DhDbGlobals.COMPACT_SQL_SERVER_CE_DATABASE)
                    throw new DhDbException("OPDHEALTCH_BEWDB_COMPTDB", DhDbLogSeverity.Light,
                        DbpStr + " Kan BinFile niet compacten", null);

                string DirPad = Db.DbDirPad;

                if (DhDbGlobals.MAAK_BINAIRE_VERSCHIL_FILE)
                {
                    ForceerNullExitCode = true;
                    DhDbLog.SwitchLog("MAAK_BINAIRE_VERSCHIL_FILE", DoePartijScheiding);
                    MaakBinaireVerschilFile(DirPad);
                    DhDbLog.SwitchLog(null, DoePartijScheiding);
                }
                else if (!DhDbGlobals.VERWERK_BINAIRE_VERSCHIL_FILE)
                {
                    // An empty or missing filter value is passed on as returned; how it picks the
                    // file is decided inside BinFileLeesDataInNaarMemDbp.
                    string VersieFilter = DhDbGlobals.GetConfigParameter("BINFILEVERSIE", false, false);
                    string PostfixFilter = DhDbGlobals.GetConfigParameter("BINFILEPOSTFIX", false, false);
                    MemDbpManager.BinFileLeesDataInNaarMemDbp(DirPad, VersieFilter, PostfixFilter);

                    if (DhDbGlobals.MAAK_BINAIRE_FILE)
                    {
                        // Terugschrijven van uitgelezen BinFile naar een BinFile
                        ForceerNullExitCode = true;
                        DhDbLog.SwitchLog("MAAK_BINAIRE_FILE", DoePartijScheiding);
                        MaakBinaireFile(Db, null, IsBinFileDb);
                        DhDbLog.SwitchLog(null, DoePartijScheiding);
                    }
                    else if (DhDbGlobals.MAAK_FYSIEKE_DB_UIT_BINFILE)
                    {
                        ForceerNullExitCode = true;
                        DhDbLog.SwitchLog("MAAK_FYSIEKE_DB", DoePartijScheiding);
                        MaakFysiekeDbpUitBinFile(Db);
                        DhDbLog.SwitchLog(null, DoePartijScheiding);
                    }
                    else
                    {
                        // Brand items must be determined before the checks, since the checks read
                        // from the memory partition.
                        MemDbpManager.BepaalMerkItemsEnMerkBots();
                        DoeChecksOpData(Db, null, ref ForceerNullExitCode, DoePartijScheiding);
                    }
                }
            }

            // Hierna betreft het alleen een fysieke database

            else if (DhDbGlobals.VOER_SQL_SCRIPT_UIT)
            {
                ForceerNullExitCode = true;
                string Signatuur = DhDbGlobals.GeefSignatuur();
                string ConfigurationDirPad = DhDbFiler.GeefConfiguratieDirPad();

                bool IsSsceDb = MemDbpManager.DBPartitie.Database.IsSsceDb;
                DhDbKluis2Manager.DhDbDatabaseSpec KluisSpec;
                bool CreeerIndienNietBestaat = false;
                bool NegeerDatabaseCorruptie = false;
                string ScriptHasherNaam = "DbVoorScript";
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie UpgradeActie = DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden;

                if (IsSsceDb)
                {
                    KluisSpec = new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(Db.DbDirPad,
                        (DhDbKluis2Manager.DhDbDatabaseSoortSpec)DhDbKluis2Manager.DATABASE_SOORT_SPEC_SSCE_RW, CreeerIndienNietBestaat,
                        NegeerDatabaseCorruptie, UpgradeActie, ScriptHasherNaam);
                }
                else
                {
                    KluisSpec = new DhDbKluis2Manager.DhDbSqlServerDatabaseSpec(Db.SqlServerConnectionString,
                        CreeerIndienNietBestaat, NegeerDatabaseCorruptie, UpgradeActie, ScriptHasherNaam);
                }

                bool PostTestLongTimes = false;
                bool IsReadOnly = false;
                DhDbDatabaser.DbVerwerkSqlScript(KluisSpec, "Opslag", null, null,
                    DhDbDatabaser.DhDbDbGebruikModus.MultiUser, ConfigurationDirPad + "ConfigScript.sql", null,
                    PostTestLongTimes, Signatuur, IsReadOnly);
            }

            else if (DhDbGlobals.COMPACT_SQL_SERVER_CE_DATABASE)
            {
                ForceerNullExitCode = true;
                Db.CompactSqlServerCeDatabase(true, false);
            }

            else
            {
                DbCommand Command = null;
                try
                {
                    // This path already reads from a physical database, so building one from a
                    // BinFile is not possible here.
                    if (DhDbGlobals.MAAK_FYSIEKE_DB_UIT_BINFILE)
                        throw new DhDbException("OPDHEALTCH_BEWDB_FDB2FDB", DhDbLogSeverity.Light,
                            DbpStr + " Kan geen fysieke database uit fysieke database maken", null);

                    // The single command is shared by the probe, dumps and all readwrite checks,
                    // and is disposed in finally even when an exception is thrown.
                    Command = Db.CreateDbCommand();
                    ProefDeSpDatabase(Db, Command);

                    if (DOE_DEFAULT_HEALTHCHECKS)
                    {
                        bool DoeTests;
                        int CurHcNummer;
                        BereidHcAdminVoor(Db, Command, out DoeTests, out CurHcNummer);

                        if (DoeTests)
                        {
                            HcAdminStart(Db, Command, CurHcNummer);
                            VoerHcQueriesUit(Db, Command, CurHcNummer);
                            HcAdminEind(Db, Command, CurHcNummer);
                        }
                    }

                    // A partition dump takes priority over the cold-info update and the normal
                    // checks, and ends the run.
                    if (DhDbGlobals.DBP_DUMP_FILENAAM != null)
                    {
                        ForceerNullExitCode = true;
                        MaakDatabasePartitieDump(Db, MemDbpManager.DBPartitie.HPid, Command, DhDbGlobals.DBP_DUMP_FILENAAM,
                            true, true, true, true, true, DhDbGlobals.DB_DUMP_STANDAARD_GUID_VOLGORDE, true);
                    }

                    // Hier opgenomen omdat deze niet afhangt van wel/niet doen van BinFile
                    else if (DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB)
                    {
                        ForceerNullExitCode = true;
                        UpdateKoudeInfoInDb(Db);
                    }

                    else
                    {
                        // The memory partition must be filled from the database before either a
                        // BinFile is written or checks run on the data.
                        MemDbpManager.VulMemoryDbp(Db, Command);

                        if (DhDbGlobals.MAAK_BINAIRE_FILE)
                        {
                            // Terugschrijven van uitgelezen DB naar een BinFile
                            ForceerNullExitCode = true;
                            DhDbLog.SwitchLog("MAAK_BINAIRE_FILE", DoePartijScheiding);
                            MaakBinaireFile(Db, Command, IsBinFileDb);
                            DhDbLog.SwitchLog(null, DoePartijScheiding);
                        }
                        else
                        {
                            MemDbpManager.BepaalMerkItemsEnMerkBots();
                            DoeChecksOpData(Db, Command, ref ForceerNullExitCode, DoePartijScheiding);
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // Every failure on the physical path, the forced exit included, is wrapped
                    // with the partition tag; the forced exit is thrown only after this block.
                    throw new DhDbException("OPDHEALTCH_BEWDB_FAAL", DhDbLogSeverity.Light,
                        DbpStr + " Uitvoering healthcheck faalt", Ex);
                }
                finally
                {
                    AldeRenOpdracht.DisposeCommand(Command);
                }

            }       // End of IsBinFileDb==false

            // The forced exit is raised as an exception, so callers after BewerkDatabase, such as
            // RuimOp and Beeindig, are not reached on this path.
            if (ForceerNullExitCode)
            {
                PrintFoutStatistieken(DbpStr);
                // Statistics and the log buffer are written out before the throw because the
                // exception ends the run.
                DhDbMemDbpManager.DoeWatLaatsteMemoryLogging("END RUN (forced exit)");
                DhDbLog.WisLogBuffer(true);
                DhDbException.HealthCheckForcedExit = new DhDbException("OPDHEALTCH_BEWDB_FORCEDEXIT",
                    DhDbLogSeverity.Light, DbpStr + " Healthcheck geforceerde exit", null);
                throw DhDbException.HealthCheckForcedExit;
            }
        }

        //--------------------------
        // AnalyseerInAlgObjsTechIdEnOnzoekbareEigFilePos
        //--------------------------
        private void AnalyseerInAlgObjsTechIdEnOnzoekbareEigFilePos()
        {
            UInt32 TechIdNulAantal = 0;
            UInt32 TechIdLeegAantal = 0;
            UInt32 TechIdTussenAantal = 0;

            UInt32 OnzoekbareEigFilePosNulAantal = 0;
            UInt32 OnzoekbareEigFilePosLeegAantal = 0;
            UInt32 OnzoekbareEigFilePosNieuweStijlAantal = 0;
            UInt32 OnzoekbareEigFilePosOudeStijlAantal = 0;
            UInt32 OnzoekbareEigFilePosInTestAantal = 0;

            UInt32 TechIdMin = UInt32.MaxValue;
            UInt32 TechIdMax = 0;
            bool TechIdMinMaxDefined = false;

            UInt32 OnzoekbareEigFilePosMin = UInt32.MaxValue;
            UInt32 OnzoekbareEigFilePosMax = 0;
            bool PosRangeDefined = false;

            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> Kvp in MemDbpManager.AlgObjectSet.DHash)
            {
                DhDbAlgObjectRec AO = Kvp.Value;

                // TechId 0 and UInt32.MaxValue are counted apart; MaxValue counts as empty and is
                // left out of the min/max range.
                if (AO.TechId == 0)
                    TechIdNulAantal++;
                else if (AO.TechId == UInt32.MaxValue)
                    TechIdLeegAantal++;
                else
                    TechIdTussenAantal++;

                if (AO.TechId < UInt32.MaxValue)
                {
                    TechIdMinMaxDefined = true;
                    if (AO.TechId < TechIdMin)
                        TechIdMin = AO.TechId;
                    if (AO.TechId > TechIdMax)
                        TechIdMax = AO.TechId;
                }

                // The three highest values are special markers (empty, new style, old style); only
                // lower values count as real positions in the range.
                if (AO.OnzoekbareEigFilePos == 0)
                    OnzoekbareEigFilePosNulAantal++;
                else if (AO.OnzoekbareEigFilePos == UInt32.MaxValue)
                    OnzoekbareEigFilePosLeegAantal++;
                else if (AO.OnzoekbareEigFilePos == UInt32.MaxValue - 1)
                    OnzoekbareEigFilePosNieuweStijlAantal++;
                else if (AO.OnzoekbareEigFilePos == UInt32.MaxValue - 2)
                    OnzoekbareEigFilePosOudeStijlAantal++;
                else
                    OnzoekbareEigFilePosInTestAantal++;

                // Checked against MaxValue - 2 so no marker value widens the range.
                if (AO.OnzoekbareEigFilePos < UInt32.MaxValue - 2)
                {
                    PosRangeDefined = true;
                    if (AO.OnzoekbareEigFilePos < OnzoekbareEigFilePosMin)
                        OnzoekbareEigFilePosMin = AO.OnzoekbareEigFilePos;
                    if (AO.OnzoekbareEigFilePos > OnzoekbareEigFilePosMax)
                        OnzoekbareEigFilePosMax = AO.OnzoekbareEigFilePos;
                }

            }           // end foreach (KeyValuePair<Guid, DhDbAlgObjectRec> Kvp in MemDbpManager.AlgObjectSet.DHash)

            // "quatano" is shown when no record had a real value, instead of the start values
            // MaxValue..0.
            string MinMaxStr = "quatano";
            if (TechIdMinMaxDefined)
                MinMaxStr = TechIdMin.ToString() + ".." + TechIdMax.ToString();

            string PosRangeStr = "quatano";
            if (PosRangeDefined)
                PosRangeStr = OnzoekbareEigFilePosMin.ToString() + ".." + OnzoekbareEigFilePosMax.ToString("N0");

            DhDbLog.QTrace("#AO=" + MemDbpManager.AlgObjectSet.DHash.Count.ToString());
            DhDbLog.QTrace("TechId: " +
                                   TechIdNulAantal.ToString() + "|" +
                                   TechIdTussenAantal.ToString() + "|" +
                                   TechIdLeegAantal.ToString() + " range=" +
                                   MinMaxStr);
            // The order of the counts here is zero|real|old|new|empty, which is not the order in
            // which they are counted above.
            DhDbLog.QTrace("OnzoekbareEigFilePos: " + OnzoekbareEigFilePosNulAantal.ToString() + "|" +
                                   OnzoekbareEigFilePosInTestAantal.ToString() + "|" +
                                   OnzoekbareEigFilePosOudeStijlAantal.ToString() + "|" +
                                   OnzoekbareEigFilePosNieuweStijlAantal.ToString() + "|" +
                                   OnzoekbareEigFilePosLeegAantal.ToString() +
                                   " range=" +
                                   PosRangeStr);
        }

        //--------------------------------------------------------------------------------
        // UpdateKoudeInfoInDb
        // 
        // Overschrijft koude info in database; o.a. Klasse en Item
        //--------------------------------------------------------------------------------
        void UpdateKoudeInfoInDb(DhDbKluisDatabase KluDb)
        {
            DhDbLog.LogTrace("OPDHEALTCH_UPDKDINF_START", DhDbLogSeverity.Forced,
                "Start updaten koude info in DB");

            // Both modes delete first; only when not in delete-only mode is the data written
            // again.
            bool DoeWissen = !DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB_ALLEEN_WISSEN;
            string TekstStr;
            if (DoeWissen)
            {
                TekstStr = "wissen en vullen";
            }
            else
            {
                TekstStr = "alleen wissen";
            }

            DhDbLog.LogTrace("OPDHEALTCH_UPDKDINF_PLAN", DhDbLogSeverity.Forced,
                "Zal koude info in DB " + TekstStr);

            DbCommand Command = null;
            try
            {
                Command = KluDb.CreateDbCommand();

                DhDbTabel KlasseTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Klasse];
                // Deletes every row of the class table, then rebuilds it from the memory partition
                // when filling.
                Command.CommandText = "delete from " + KlasseTabel.Naam + ";";
                int Rijen = KluDb.QueryNietLees(Command);
                DhDbLog.LogTrace("OPDHEALTCH_UPDKDINF_DELKLAS", DhDbLogSeverity.Forced,
                    "Klassen verwijderd: #" + Rijen.ToString());

                if (DoeWissen)
                    DhDbKlasse.VoegAlleToe(MemDbpManager.DBPartitie);

                // Deleted-item cleanup and item refill are done only on a single-partition
                // database.
                if (!MemDbpManager.IsMultiPartitieDb)
                {
                    DhDbTabel ItemTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Item];
                    DhDbVeld ItemVeld = ItemTabel.Velden[(int)DhDbTabelItem.ItemType];
                    Command.CommandText = "delete from " + ItemTabel.Naam + " where " + ItemVeld.Naam + "=" +
                        ((int)DhDbItemType.Deelobject).ToString() + ";";
                    Rijen = KluDb.QueryNietLees(Command);
                    DhDbLog.LogTrace("OPDHEALTCH_UPDKDINF_DELITM", DhDbLogSeverity.Forced,
                    "Do-Items verwijderd: #" + Rijen.ToString());

                    if (DoeWissen)
                        DhDbItem.VoegAlleToe(true, MemDbpManager.DBPartitie);
                }
            }
            catch (Exception Ex)
            {
                throw new DhDbException("OPDHEALTCH_UPDKDINF_EXCEP", DhDbLogSeverity.Light,
                    "Schrijven koude info naar fysieke database faalt", Ex);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(Command);
            }

            DhDbLog.LogTrace("OPDHEALTCH_UPDKDINF_END", DhDbLogSeverity.Forced,
                "Finish updaten koude info in DB");
        }

        //--------------------------------------------------------------------------------
        // MaakBinaireVerschilFile
        //--------------------------------------------------------------------------------
        void MaakBinaireVerschilFile(string DirPad)
        {
            string OudeVersie = DhDbGlobals.BINAIRE_VERSCHIL_FILE_VERSIE_1;
            string NieuwVersie = DhDbGlobals.BINAIRE_VERSCHIL_FILE_VERSIE_2;
            string OudePostfix = "";
            string NieuwPostfix = "";

            MaakBinaireVerschilFile(DirPad, OudeVersie, OudePostfix, NieuwVersie, NieuwPostfix);
        }

        //--------------------------------------------------------------------------------
        // MaakBinaireVerschilFile
        //--------------------------------------------------------------------------------
        void MaakBinaireVerschilFile(string DirPad, string Versie1, string Postfix1,
            string Versie2, string Postfix2)
        {
            const string FUNCNAAM = "[maak BinVerschilFile]";
            string UitputStr = " [" + Versie1 + "." + Postfix1 + "][" + Versie2 + "." + Postfix2 + "]";

            DhDbLog.LogTrace("OPDHEALTCH_MKBINVFL_START", DhDbLogSeverity.Forced, "Start functie " +
                FUNCNAAM + UitputStr);

            // The memory partition is cleared first so that loading the two versions starts from
            // an empty state.
            MemDbpManager.InitMemDbpMetNullen(false);

            string FileNaam = DhDbFiler.PathCombine(DirPad, "BinFileNaam.txt");
            string TmpFileNaam = DhDbFiler.PathCombine(DirPad, "BinFileNaam_TMP.txt");
            DhDbFiler.DeleteFile(FileNaam, "Oude D-BinFile transferfile", "OPDHEALTCH_MKBINVFL_OLDDBFTF");
            DhDbFiler.DeleteFile(TmpFileNaam, "Oude D-BinFile transfer-werkfile", "OPDHEALTCH_MKBINVFL_OLDDBFTWF");

            // The new version is determined first because finding the old version in the directory
            // uses the new one as its reference.
            if (Versie2 == null)
                DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijDir(DirPad, null, false, true,
                    out Versie2, out Postfix2);
            else
                DhDbMemDbpManager.BinFileCheckBinFileBestaat(DirPad, Versie2, Postfix2, 'C');
            
            if (Versie1 == null)
                DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijDir(DirPad, Versie2, false, true,
                    out Versie1, out Postfix1);
            else
                DhDbMemDbpManager.BinFileCheckBinFileBestaat(DirPad, Versie1, Postfix1, 'C');

            // Two equal versions would give an empty difference file, so this is refused.
            if (Versie1 == Versie2)
                throw new DhDbException("OPDHEALTCH_MKBINVFL_VERSEQ", DhDbLogSeverity.Light,
                    "Oude en nieuwe versie zijn gelijk: [" + Versie1 + "]", null);

            // Maak vergelijkings-file - voor twee versies
            MemDbpManager.BinMaakVerschilFileIntern(DirPad, Versie1, Versie2, Postfix1, Postfix2, "");

            // Verwerk vergelijkings-file om te kijken of erna v1 terugkomt
            MemDbpManager.BinVerwerkVerschilFileIntern(DirPad, Versie1, Versie2, Postfix1, "", "CHECK", true, true);

            // Makes the CHECK files of v2 in the same form as the real v2 so the 'C' and 'H' parts
            // can be compared file by file.
            MemDbpManager.BinMaakVerschilFileIntern(DirPad, Versie2, Versie2, Postfix2, "CHECK", "CHECK");
        
            // Vergelijk per delen op gelijke versies
            DhDbMemDbpManager.BinFileCheckDataDelen2FilesZijnGelijk(DirPad, 'C', Versie2, Postfix2,
                null, Versie2, "CHECK");
            DhDbMemDbpManager.BinFileCheckDataDelen2FilesZijnGelijk(DirPad, 'H', Versie2, Postfix2,
                null, Versie2, "CHECK");

            // The temporary CHECK files are removed only after both comparisons succeed; if a
            // comparison throws, they stay in place.
            DhDbMemDbpManager.BinFileVerwijderen(DirPad, Versie2, "CHECK", 'C');
            DhDbMemDbpManager.BinFileVerwijderen(DirPad, Versie2, "CHECK", 'H');
            DhDbMemDbpManager.BinFileVerwijderen(DirPad, Versie2, "CHECK", 'E', Versie2);

            MemDbpManager.Reset();

            // The transfer file is first written under a temporary name and then moved, so a
            // reader never sees a half-written BinFileNaam.txt.
            string Data = DhDbMemDbpManager.BinFileNaam(Versie2, "", 'X', Versie1);
            DhDbFiler.WriteLineNaarTextFile(Data, TmpFileNaam, false, false);
            DhDbFiler.MoveFile(TmpFileNaam, FileNaam, "D-BinFile transferfile");

            DhDbLog.LogTrace("OPDHEALTCH_MKBINVFL_FINISH", DhDbLogSeverity.Forced, "Einde functie " +
                FUNCNAAM + UitputStr + ", programma zal nu stoppen");
        }

        //--------------------------------------------------------------------------------
        // MaakFysiekeDbpUitBinFile
        //--------------------------------------------------------------------------------
        void MaakFysiekeDbpUitBinFile(DhDbKluisDatabase KluDb)
        {
            const string FUNCNAAM = "[maak fysieke DBP uit BinFile]";

            DhDbLog.LogTrace("OPDHEALTCH_MKFDBPUBF_START", DhDbLogSeverity.Forced, "Start functie " +
                FUNCNAAM);

            const int STAP1_LEES_BINFILE = 1;

            bool KijkNietVerderNaFouten = false;

            // A bit set of extra steps; only STAP1_LEES_BINFILE exists, and it also turns on the
            // read-back check further down.
            int Uitbreidingen = STAP1_LEES_BINFILE;

            // Search mode must be off because the whole memory partition is written to a new
            // database.
            if (MemDbpManager.ZOEKMODUS)
                throw new DhDbException("OPDHEALTCH_MKFDBPUBF_MEMDBZKMOD", DhDbLogSeverity.Normal,
                    "Functie mag niet als MemoryDatabase-zoekmodus actief is voor DBP", null);

            // Only allowed when no database version is set yet, since a new empty helper database
            // is opened below.
            if (MemDbpManager.DBPartitie.Database.DbHardeVersie != DhDbDatabaseVersie.Onbepaald)
                throw new DhDbException("OPDHEALTCH_MKFDBPUBF_ALDBVERS", DhDbLogSeverity.Normal,
                    "Functie mag niet als er al een DB-versie in gebruik is: " +
                    MemDbpManager.DBPartitie.Database.DbHardeVersie.ToString(), null);

                // A null row in BINFILE_VERSIE_ROW means the BinFile version in use cannot be
                // written back for the comparison.
                bool HuidigeVersieIsNietOndersteund = DhDbMemDbpManager.BINFILE_VERSIE_ROW[(int)DhDbMemDbpManager.BinFileVersieInGebruik] == null;
                if ((Uitbreidingen & STAP1_LEES_BINFILE) != 0 && HuidigeVersieIsNietOndersteund)
                {
                    // KijkNietVerderNaFouten is false, so in practice an unsupported version
                    // throws here before any database is created.
                    if (KijkNietVerderNaFouten)
                        DhDbLog.LogWarning("OPDHEALTCH_MKFDBPUBF_VRSNTSPRT1", DhDbLogSeverity.Moderate,
                            "Versie bij maken BinFile (ter controle) is niet ondersteund: " +
                            DhDbMemDbpManager.BinFileVersieInGebruik.ToString() +
                            " maar zal toch fysieke DBP maken, gevolgd door exception");
                    else
                        throw new DhDbException("OPDHEALTCH_MKFDBPUBF_VRSNTSPRT2", DhDbLogSeverity.Normal,
                            "Versie bij maken BinFile (ter controle) is niet ondersteund: " +
                            DhDbMemDbpManager.BinFileVersieInGebruik.ToString(), null);
                }

            KluDb.OpenNieuweLegeTeVullenHulpDB(DhDbDatabaseManager.eDhDbDbTagTail.bfl, false);

            // Nodig pro forma
            MemDbpManager.DBPartitie.Database.ZetHoogsteDbVersie();

            // The new database must be writable; all three read-only markers are cleared before
            // writing.
            MemDbpManager.DBPartitie.MagAlleenLezen = false;
            MemDbpManager.DBPartitie.Database.DatabaseManager.DbIsReadOnly = false;
            MemDbpManager.DBPartitie.Database.DatabaseManager.FileIsReadOnly = false;

            MemDbpManager.SchrijfMemDbpNaarFysiekeDbpIntern();
            MemDbpManager.Reset();

            // Zorg dat de fysieke database compact op disk wordt bewaard
            KluDb.CompactSqlServerCeDatabase(false, false);

            // Opnieuw inlezen ter controle
            if (Uitbreidingen != 0)
            {
                DbCommand Command = null;
                try
                {
                    Command = KluDb.CreateDbCommand();

                    // Tables are read in sorted order so the BinFile written from them can be
                    // compared part by part with the source BinFile; the flag is reset in finally.
                    DhDbGlobals.LeesTabellenGesorteerdIn = true;
                    MemDbpManager.VulMemoryDbp(KluDb, Command);
                }
                catch (Exception Ex)
                {
                    throw new DhDbException("OPDHEALTCH_MKFDBPUBF_LEESFDB", DhDbLogSeverity.Normal,
                        "Inlezen aangemaakte fysieke DBP faalt", Ex);
                }
                finally
                {
                    DhDbGlobals.LeesTabellenGesorteerdIn = false;
                    AldeRenOpdracht.DisposeCommand(Command);
                }

                // Reached only on the warning path: the database has been made, but the run still
                // fails on the unsupported version.
                if (HuidigeVersieIsNietOndersteund)
                    throw new DhDbException("OPDHEALTCH_MKFDBPUBF_VRSNTSPRT3", DhDbLogSeverity.Normal,
                        "Versie bij maken BinFile (ter controle) is niet ondersteund: " +
                        DhDbMemDbpManager.BinFileVersieInGebruik.ToString() +
                        ", is al warning voor gegeven", null);

                string DirPad = KluDb.DbDirPad;
                string TimeStampStr = DhDbTools.GeefTimeStampYMDHM();

                // The newest BinFile in the directory is the comparison base; the freshly written
                // file gets a timestamp as its version and is deleted after the 'C' and 'H'
                // comparison.
                string VergelijkVersie, VergelijkPostfix;
                DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijDir(DirPad, null, false, true,
                    out VergelijkVersie, out VergelijkPostfix);

                // Properties must be marked for the plus filters before BinWriteIntern, otherwise
                // the written file differs from the original.
                DhDbEigsBijPlusFilters EigsBijPlusFilters = new DhDbEigsBijPlusFilters(MemDbpManager, true, true);
                EigsBijPlusFilters.MarkeerEigenschappenTbvPlusFilters();

                MemDbpManager.BinWriteIntern(DirPad, TimeStampStr, "");
                MemDbpManager.Reset();

                DhDbMemDbpManager.BinFileCheckDataDelen2FilesZijnGelijk(DirPad, 'C', VergelijkVersie,
                    VergelijkPostfix, null, TimeStampStr, "");
                DhDbMemDbpManager.BinFileCheckDataDelen2FilesZijnGelijk(DirPad, 'H', VergelijkVersie,
                    VergelijkPostfix, null, TimeStampStr, "");

                DhDbMemDbpManager.BinFileVerwijderen(DirPad, TimeStampStr, "", 'C');
                DhDbMemDbpManager.BinFileVerwijderen(DirPad, TimeStampStr, "", 'H');
            }

            DhDbLog.LogTrace("OPDHEALTCH_MKFDBPUBF_FINISH", DhDbLogSeverity.Forced, "Einde functie " +
                FUNCNAAM + ", programma zal nu stoppen");
        }

        //--------------------------------------------------------------------------------
        // MaakBinaireFile
        //--------------------------------------------------------------------------------
        void MaakBinaireFile(DhDbKluisDatabase KluDb, DbCommand Command, bool IsBinFile)
        {
            bool KijkNietVerderNaFouten = false;

            const string FUNCNAAM = "[maak BinFile]";

            bool DoeChecking = DhDbGlobals.MAAK_BINAIRE_FILE_MET_CHECKING;
            bool DoeVergelijkFile = DhDbGlobals.MAAK_BINAIRE_FILE_MET_BIN_VERSCHILFILE;
            bool DoeCCA = DhDbGlobals.MAAK_BINAIRE_FILE_MET_CCA_UPDATE;
            bool DoeExportGrondstofDb = DhDbGlobals.MAAK_BINAIRE_FILE_MET_EXPORT_GRONDSTOF_DB;

            string VersieOud = DhDbGlobals.MAAK_BINAIRE_FILE_VERSIE_OUD;

            bool[] AlleVlaggen = new bool[] { DoeChecking, DoeVergelijkFile, DoeCCA, DoeExportGrondstofDb };
            string VlaggenStr = DhDbTools.Bools2String(AlleVlaggen);
            string UitputStr = " " + VlaggenStr +
                "[" + VersieOud + "]" + DhDbTools.Bool2String(MAAKBINAIREFILE_TOCH_BINFILE_MAKEN_BIJ_CADCODE_OF_GRONDSTOFDB_FOUTEN_OF_GATEN);
            DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_START", DhDbLogSeverity.Forced, "Start functie " +
                FUNCNAAM + UitputStr);

            // A round-trip check is not possible for a partition of a multi-partition database.
            if (KluDb.IsMultiPartitieDb && DoeChecking)
                throw new DhDbException("OPDHEALTCH_MKBINFL_MPDBCHK", DhDbLogSeverity.Normal,
                    "Kan geen checking doen bij genereren BinFile uit een MPDB-Partitie", null);

            // Acties die specifieke data-vorm vragen bij het schrijven
            bool DbVerversingNodig = DoeChecking || DoeVergelijkFile || DoeCCA || DoeExportGrondstofDb;

            // Voor nieuwe databases
            if (DhDbMemDbpManager.BinFileVersieInGebruik == DhDbBinFileVersie.Onbepaald)
            {
                // A new database has no BinFile version yet, so the newest supported format 00.13
                // is used.
                DhDbMemDbpManager.BinFileVersieInGebruik = DhDbBinFileVersie.V00_13;
                DhDbMemDbpManager.BinFileVersieInGebruikStr = "00.13";
            }

            // Controle condities
            if (IsBinFile)
            {
                DhDbLog.LogWarning("OPDHEALTCH_MKBINFL_BNFL2BNFL", DhDbLogSeverity.Moderate,
                    "PAS OP: Genereren BinFile uit BinFile");
                // A BinFile has no DB command; a physical database must have one, asserted in the
                // else branch.
                DhDbLog.LogAssert(Command == null, "OPDHEALTCH_MKBINFL_BNFLNOCOMM1");

                // FB.3 NIET doen bij BinFile
                if (DoeChecking)
                    throw new DhDbException("OPDHEALTCH_MKBINFL_BNFLCHK", DhDbLogSeverity.Normal,
                        "Kan geen checking doen bij genereren BinFile uit BinFile", null);

                if (DbVerversingNodig)
                {
                    if (DhDbMemDbpManager.BinFileVersieInGebruik != DhDbBinFileVersie.V00_13)
                        throw new DhDbException("OPDHEALTCH_MKBINFL_BFSPACT1", DhDbLogSeverity.Normal,
                            "Mag bij gebruikt ouder BinFile-format niet BinFile aanmaken met speciale acties: " + VlaggenStr, null);

                    if (DhDbGlobals.VERSIE_VERSCHIL_BIJ_MAKEN_BINAIRE_FILE != 0)
                        throw new DhDbException("OPDHEALTCH_MKBINFL_BFSPACT2", DhDbLogSeverity.Normal,
                            "Mag niet ouder BinFile-format aanmaken uit BinFile met speciale acties: " + VlaggenStr, null);
                }
            }
            else
            {
                DhDbLog.LogAssert(Command != null, "OPDHEALTCH_MKBINFL_BNFLNOCOMM2");

                if (DbVerversingNodig)
                {
                    if (MemDbpManager.DBPartitie.Database.DbHardeVersie != DhDbDatabaseVersie.V05_00)
                        throw new DhDbException("OPDHEALTCH_MKBINFL_DBSPACT1", DhDbLogSeverity.Normal,
                            "Mag bij gebruikt ouder Database-format niet BinFile aanmaken met speciale acties: " + VlaggenStr, null);

                    if (DhDbGlobals.VERSIE_VERSCHIL_BIJ_MAKEN_BINAIRE_FILE != 0)
                        throw new DhDbException("OPDHEALTCH_MKBINFL_DBSPACT2", DhDbLogSeverity.Normal,
                            "Mag niet ouder BinFile-format aanmaken uit Database met speciale acties: " + VlaggenStr, null);
                }
            }

            const int VERSIE_VERSCHIL_MAX = 0;
            uint VersieVerschil = DhDbGlobals.VERSIE_VERSCHIL_BIJ_MAKEN_BINAIRE_FILE;

            bool TijdelijkeFormaatTerug = false;
            DhDbBinFileVersie OrigInBouwEnumVersie = DhDbBinFileVersie.Onbepaald;
            string OrigInBouwTotaleVersie = null;

            // Code FB.4 met geforceerde terug-versie
            if (VersieVerschil != 0)
            {
                // VERSIE_VERSCHIL_MAX is 0 and VersieVerschil is unsigned, so inside this branch
                // every value fails this test and the temporary older-format path below never
                // runs.
                if (VersieVerschil > 0)
                    throw new DhDbException("OPDHEALTCH_MKBINFL_VRSVRSCHLBIG", DhDbLogSeverity.Normal,
                        "Versie-verschil bij maken BinFile is te groot: " + VersieVerschil.ToString() +
                        ", max=" + VERSIE_VERSCHIL_MAX.ToString(), null);

                // VersieVerschil is unsigned and any non-zero value is rejected just above, so
                // this cast is reached only when the maximum stays 0; with a difference of 1 it
                // would give 1u - 1 = 0.
                DhDbBinFileVersie TerugVersieEnum = (DhDbBinFileVersie)(int)(1u - VersieVerschil);

                // The in-use version is swapped only when the target differs, and the original
                // enum and string are kept so they can be restored after BinWriteIntern.
                TijdelijkeFormaatTerug = (TerugVersieEnum != DhDbMemDbpManager.BinFileVersieInGebruik);
                if (TijdelijkeFormaatTerug)
                {
                    OrigInBouwEnumVersie = DhDbMemDbpManager.BinFileVersieInGebruik;
                    OrigInBouwTotaleVersie = DhDbMemDbpManager.BinFileVersieInGebruikStr;
                    DhDbMemDbpManager.BinFileVersieInGebruik = TerugVersieEnum;

                    // Counts back from the last row of BINFILE_VERSIE_ROW: with a row length of 14
                    // and a difference of 1 the index is 14 - 1 - 1 = 12; a null row means that
                    // format cannot be written.
                    int I = DhDbMemDbpManager.BINFILE_VERSIE_ROW.Length - 1 - (int)VersieVerschil;
                    if (I < 0 || DhDbMemDbpManager.BINFILE_VERSIE_ROW[I] == null)
                        throw new DhDbException("OPDHEALTCH_MKBINFL_VRSVRSCHLNTSP", DhDbLogSeverity.Normal,
                            "Versie-verschil bij maken BinFile is niet ondersteund: " + VersieVerschil.ToString(), null);

                    DhDbMemDbpManager.BinFileVersieInGebruikStr = DhDbMemDbpManager.BINFILE_VERSIE_ROW[I];

                    DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_TMPBFFRMT1", DhDbLogSeverity.Forced,
                        "Tijdelijk gebruik BinFile-format " + DhDbMemDbpManager.BinFileVersieInGebruikStr +
                        " voor aanmaken BinFile ipv " + OrigInBouwTotaleVersie);
                }
            }
            else if (DhDbMemDbpManager.BINFILE_VERSIE_ROW[(int)DhDbMemDbpManager.BinFileVersieInGebruik] == null)
            {
                // Het mag niet mogelijk zijn om naar/met een niet-ondersteunde versie te schrijven
                throw new DhDbException("OPDHEALTCH_MKBINFL_VRSNTSPRT", DhDbLogSeverity.Normal,
                    "Versie bij maken BinFile is niet ondersteund: " + DhDbMemDbpManager.BinFileVersieInGebruik.ToString(), null);
            }

            // Definities van (terug/vergelijk)versies bij bestanden
            string CadCodeArchiefPostfixOud = null;
            string BinFilePostfixOud = null;

            string NieuweTijdStempelStr = DhDbTools.GeefTimeStampYMDHM();
            string DirPad = KluDb.DbDirPad;

            if (DoeCCA || DoeVergelijkFile)
            {
                // With no old version configured, the newest CCA and/or BinFile in the directory
                // is used; when both are needed they must have the same version.
                if (VersieOud == null)
                {
                    string CadCodeArchiefVersieOudGevonden = null;
                    string CadCodeArchiefPostfixOudGevonden = null;
                    string BinFileVersieOudGevonden = null;
                    string BinFilePostfixOudGevonden = null;

                    if (DoeCCA)
                        DhDbCadCode.CadCodeArchiefBepaalVersieEnPostfixBijDir(DirPad, null,
                            out CadCodeArchiefVersieOudGevonden, out CadCodeArchiefPostfixOudGevonden);

                    if (DoeVergelijkFile)
                        DhDbMemDbpManager.BinFileBepaalVersieEnPostfixBijDir(DirPad, null, false, true,
                            out BinFileVersieOudGevonden, out BinFilePostfixOudGevonden);

                    if (DoeCCA && DoeVergelijkFile)
                    {
                        if (CadCodeArchiefVersieOudGevonden != BinFileVersieOudGevonden)
                            throw new DhDbException("OPDHEALTCH_MKBINFL_CCABFVRS", DhDbLogSeverity.Severe,
                                "Oude CCA en BinFile hebben verschillende versie: " + CadCodeArchiefVersieOudGevonden + "," +
                                BinFileVersieOudGevonden, null);
                        VersieOud = CadCodeArchiefVersieOudGevonden;
                        CadCodeArchiefPostfixOud = CadCodeArchiefPostfixOudGevonden;
                        BinFilePostfixOud = BinFilePostfixOudGevonden;
                    }
                    else if (DoeCCA == true)
                    {
                        VersieOud = CadCodeArchiefVersieOudGevonden;
                        CadCodeArchiefPostfixOud = CadCodeArchiefPostfixOudGevonden;
                    }
                    else
                    {
                        VersieOud = BinFileVersieOudGevonden;
                        BinFilePostfixOud = BinFilePostfixOudGevonden;
                    }
                }
                else
                {
                    // CadCodeArchiefPostfixOud and BinFilePostfixOud are still null here, so the
                    // existence checks use a null postfix.
                    if (DoeCCA == true)
                        DhDbCadCode.CadCodeCheckCcaBestaat(DirPad, VersieOud, CadCodeArchiefPostfixOud);
                    if (DoeVergelijkFile)
                        DhDbMemDbpManager.BinFileCheckBinFileBestaat(DirPad, VersieOud, BinFilePostfixOud, 'C');
                }
            }

            // FB.2: CCA
            if (DoeCCA)
            {
                DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_DOECCAUPD", DhDbLogSeverity.Forced,
                    "Zal eerst CCA updaten");

                int AantError;
                int AantGatenOver;
                CheckUniekeCadCodesTbvCcaUpdate(VersieOud, CadCodeArchiefPostfixOud, NieuweTijdStempelStr,
                    null, out AantError, out AantGatenOver, KluDb, Command);

                // Errors or leftover gaps in the CadCode check stop the BinFile unless the
                // override constant is set.
                if (AantError > 0 || AantGatenOver > 0)
                {
                    if (MAAKBINAIREFILE_TOCH_BINFILE_MAKEN_BIJ_CADCODE_OF_GRONDSTOFDB_FOUTEN_OF_GATEN)
                        DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_TOCHMKBINFLCCC", DhDbLogSeverity.Forced,
                            "Zal toch BinFile maken, ondanks gefaalde CadCode-check met " +
                            AantError.ToString() + " fouten en " + AantGatenOver.ToString() + " gaten");
                    else
                        throw new DhDbException("OPDHEALTCH_MKBINFL_NOMKBINFLCCC", DhDbLogSeverity.Normal,
                            "Maak geen BinFile, want CadCode-check faalde met " +
                            AantError.ToString() + " fouten en " + AantGatenOver.ToString() + " gaten", null);
                }
                else
                    DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_DOEMKBINFLCCC", DhDbLogSeverity.Forced,
                        "CadCode-check OK, zal BinFile maken");

                if (DoeExportGrondstofDb)
                {
                    // With CCA, the raw-materials export is skipped on errors but still runs when
                    // there are only gaps.
                    if (AantError > 0)
                        DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_NOEXPRT", DhDbLogSeverity.Forced,
                            "Zal Grondstoffen-DB niet exporteren wegens #fouten=" +
                            AantError.ToString());
                    else
                    {
                        int AantFouten;
                        CadCode.CheckEnExportGrondstoffenDb(KluDb, false, false, true, out AantFouten);
                        // In this call the check is expected to find no errors, since the CadCode
                        // check before it passed without errors.
                        DhDbLog.LogAssert(AantFouten == 0, "OPDHEALTCH_MKBINFL_NERRXPRT");
                    }
                }
            }
            else if (DoeExportGrondstofDb)
            {

                int AantFouten;
                CadCode.CheckEnExportGrondstoffenDb(KluDb, true, true, true, out AantFouten);
                if (AantFouten > 0)
                {
                    if (MAAKBINAIREFILE_TOCH_BINFILE_MAKEN_BIJ_CADCODE_OF_GRONDSTOFDB_FOUTEN_OF_GATEN)
                        DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_TOCHMKBINFLGRD", DhDbLogSeverity.Forced,
                            "Zal toch BinFile maken, ondanks gefaalde GrondstofDb-check met " +
                            AantFouten.ToString() + " fouten");
                    else
                        throw new DhDbException("OPDHEALTCH_MKBINFL_NOMKBINFLGRD", DhDbLogSeverity.Normal,
                            "Maak geen BinFile, want GrondstofDb-check faalde met " +
                            AantFouten.ToString() + " fouten", null);
                }
                else
                    DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_DOEMKBINFLGRD", DhDbLogSeverity.Forced,
                        "GrondstofDb-check OK, zal nu BinFile maken");

            }

            DhDbEigsBijPlusFilters EigsBijPlusFilters = new DhDbEigsBijPlusFilters(MemDbpManager, true, true);
            EigsBijPlusFilters.MarkeerEigenschappenTbvPlusFilters();

            // Schrijf fysieke en virtuele data
            MemDbpManager.BinWriteIntern(DirPad, NieuweTijdStempelStr, "");

            // Restores the BinFile format that was in use before the temporary switch; without
            // this, later reads and writes in the run would use the older format.
            if (TijdelijkeFormaatTerug)
            {
                DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_TMPBFFRMT2", DhDbLogSeverity.Forced,
                    "Gebruik vanaf nu weer BinFile-format " + OrigInBouwTotaleVersie + " ipv tijdelijk " +
                    DhDbMemDbpManager.BinFileVersieInGebruikStr);
                DhDbMemDbpManager.BinFileVersieInGebruik = OrigInBouwEnumVersie;
                DhDbMemDbpManager.BinFileVersieInGebruikStr = OrigInBouwTotaleVersie;
            }

            // The memory partition is cleared after writing; the round-trip check below fills it
            // again from the new BinFile.
            MemDbpManager.Reset();

            string DumpFileNaam1 = null;

            // Extra test: Dump komt te voorschijn uit gelezen BinFile
            if (DoeChecking)
            {
                // Uitschrijven van DB/BinFile
                DumpFileNaam1 = "Opslag_Dump1.txt";
                MaakDatabasePartitieDump(KluDb, MemDbpManager.DBPartitie.HPid, Command, DumpFileNaam1, false, false, false,
                    false, false, KijkNietVerderNaFouten, true);
            }

            // Geforceerd vrijgeven DB
            KluDb.Close(true, false);

            if (DoeChecking)
            {
                DhDbGlobals.LeesTabellenGesorteerdIn = false;
                // The first read is in search mode only to get information such as whether a
                // VolgNrAdmin record exists; the real fill follows after the helper DB is opened.
                MemDbpManager.ZOEKMODUS = true;
                MemDbpManager.CylebexInfoAanwezig = false;

                // Lees BinFile weer terug in
                MemDbpManager.BinFileLeesDataInNaarMemDbp(DirPad, NieuweTijdStempelStr, string.Empty);
                MemDbpManager.Reset();

                KluDb.OpenNieuweLegeTeVullenHulpDB(DhDbDatabaseManager.eDhDbDbTagTail.tst, true);

                // If the source had a VolgNrAdmin record the helper DB gets one too, otherwise the
                // dumps would differ.
                if (MemDbpManager.VolgNrAdminRecordAanwezigInFysiekeDatabase)
                    DhDbDBPartitie.VoegDefaultVolgNrAdminRecordToe(Guid.Empty, KluDb.DatabaseManager.Database);

                DhDbGlobals.LeesTabellenGesorteerdIn = true;
                MemDbpManager.ZOEKMODUS = false;
                MemDbpManager.BinFileLeesDataInNaarMemDbp(DirPad, NieuweTijdStempelStr, string.Empty);

                // Schrijf data naar fysieke database
                MemDbpManager.SchrijfMemDbpNaarFysiekeDbpIntern();

                MemDbpManager.Reset();

                // Uitschrijven van DB/BinFile
                string DumpFileNaam2 = "Opslag_Dump2.txt";
                MaakDatabasePartitieDump(KluDb, MemDbpManager.DBPartitie.HPid, Command, DumpFileNaam2, false, false,
                    false, false, false, KijkNietVerderNaFouten, true);

                // Geforceerd vrijgeven DB
                KluDb.Close(true, false);

                KluDb.VerwijderNieuweLegeTeVullenHulpDB();

                // Beide dumpfiles vergelijken
                string DumpFileNaam1PadMetNaam = DhDbFiler.PathCombine(DirPad, DumpFileNaam1);
                string DumpFileNaam2PadMetNaam = DhDbFiler.PathCombine(DirPad, DumpFileNaam2);
                const long STAP = 0;
                const long STOP = 0;
                long ComparePos = DhDbFiler.CompareBinFiles(DumpFileNaam1PadMetNaam, DumpFileNaam2PadMetNaam, STAP, 0, STOP, 0);
                // CompareBinFiles returns -1 when equal, otherwise the first differing position;
                // the dump files are left in place on a difference.
                if (ComparePos != -1)
                    throw new DhDbException("OPDHEALTCH_MKBINFL_DMPCOMP", DhDbLogSeverity.Normal,
                        "Dumpfiles zijn ongelijk op positie " + ComparePos.ToString(), null);
                else
                    DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_DMPSEQL", DhDbLogSeverity.Forced,
                        "DB-dumpfiles zijn gelijk");

                DhDbFiler.DeleteFile(DumpFileNaam1PadMetNaam, "DumpFile 1", "OPDHEALTCH_MKBINFL_DMPFL1");
                DhDbFiler.DeleteFile(DumpFileNaam2PadMetNaam, "DumpFile 2", "OPDHEALTCH_MKBINFL_DMPFL2");
            }

            if (DoeVergelijkFile)
            {
                DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_DOEMKBINVFL", DhDbLogSeverity.Forced,
                    "Zal nu BinVerschilFile maken");
                // Built only after the new BinFile exists, since its timestamp is used as the new
                // version.
                MaakBinaireVerschilFile(DirPad, VersieOud, BinFilePostfixOud, NieuweTijdStempelStr, "");
            }

            DhDbLog.LogTrace("OPDHEALTCH_MKBINFL_FINISH", DhDbLogSeverity.Forced, "Einde functie " +
                FUNCNAAM + UitputStr + ", programma zal nu stoppen");
        }

        //--------------------------------------------------------------------------------
        // GeefDummyTimeStamp
        //--------------------------------------------------------------------------------
        string GeefDummyTimeStamp()
        {
            // Twelve digits, the same length as a GeefTimeStampYMDHM value of form YYYYMMDDhhmm.
            return "999999999999";
        }

        //--------------------------------------------------------------------------------
        // DoeChecksOpData
        //--------------------------------------------------------------------------------
        void DoeChecksOpData(DhDbKluisDatabase db, DbCommand Command, ref bool ForceerCrash,
            bool OverwriteLogfile)
        {
            // Eerste actie
            if (db.IsBinFile)
            {
                DhDbLog.LogAssert(DhDbMemDbpManager.BinFileVersieInGebruik !=
                    DhDbBinFileVersie.Onbepaald, "OPDHEALTCH_DCHKODT_BFVRSONB");

                if (DhDbMemDbpManager.BinFileVersieInGebruik != DhDbBinFileVersie.V00_13)
                    DhDbLog.LogWarning("OPDHEALTCH_DCHKODT_BFVERS", DhDbLogSeverity.Moderate,
                        "HC uit te voeren op BinFile met oudere versie: " +
                        DhDbMemDbpManager.BinFileVersieInGebruik.ToString() + ", resultaten onbetrouwbaar");
            }
            else
            {
                DhDbLog.LogAssert(MemDbpManager.DBPartitie.Database.DbHardeVersie !=
                    DhDbDatabaseVersie.Onbepaald, "OPDHEALTCH_DCHKODT_DBVRSONB");

                if (MemDbpManager.DBPartitie.Database.DbHardeVersie != DhDbDatabaseVersie.V05_00)
                    DhDbLog.LogWarning("OPDHEALTCH_DCHKODT_DBVERS", DhDbLogSeverity.Moderate,
                        "HC uit te voeren op DB met oudere versie: " +
                        MemDbpManager.DBPartitie.Database.DbHardeVersie.ToString() +
                        ", resultaten onbetrouwbaar");
            }

            // Ter controle (omdat forceren niet middenin een opdracht kan worden gedaan)
            DhDbLog.LogAssert(!ForceerCrash, "OPDHEALTCH_DCHKODT_FRCCRSH1");

            if (DhDbGlobals.CHECK_DEELOBJECTNAMEN_EN_ITEMNAMEN_ZIJN_UNIEK)
            {
                DhDbChDoNamenEnItemNamenUniek CheckDoNamenEnItemNamenUniek = new DhDbChDoNamenEnItemNamenUniek(this);
                DhDbLog.SwitchLog("CHECK_DEELOBJECTNAMEN_EN_ITEMNAMEN_ZIJN_UNIEK", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[unieke deelobjectnamen en itemnamen]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckDoNamenEnItemNamenUniek.CheckDeelobjectNamenEnItemNamenZijnUniek),
                    false, null);
            }

            if (DhDbGlobals.CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND)
            {
                DhDbChMerkenZijnUniekEnBekend CheckMerkenZijnBekendEnUniek = new DhDbChMerkenZijnUniekEnBekend(this);
                DhDbLog.SwitchLog("CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[merken uniek en bekend]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckMerkenZijnBekendEnUniek.CheckMerkenZijnBekendEnUniek),
                    false, null);
            }

            if (DhDbGlobals.CHECK_BOUWOBJECTEN_ZIJN_COMPLEET)
            {
                DhDbChBosZijnCompleet CheckBosZijnCompleet = new DhDbChBosZijnCompleet(this);
                DhDbLog.SwitchLog("CHECK_BOUWOBJECTEN_ZIJN_COMPLEET", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[complete bouwobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckBosZijnCompleet.CheckBouwobjectenZijnCompleet),
                    false, null);
            }

            if (DhDbGlobals.CHECK_OP_TEVEEL_KENMERKEIGS_EN_OPBOUW_IN_BOS)
            {
                DhDbChTeveelKmEigsEnOpbInBos CheckOpTeveelKenmerkEigensEnOpbouwInBouwobjecten = new DhDbChTeveelKmEigsEnOpbInBos(this);
                DhDbLog.SwitchLog("CHECK_OP_TEVEEL_KENMERKEIGS_EN_OPBOUW_IN_BOS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[teveel kenmerk-eigenschappen en -opbouw]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOpTeveelKenmerkEigensEnOpbouwInBouwobjecten.CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjecten),
                    true, null);
            }

            if (DhDbGlobals.CHECK_BESTAND_REFERENTIES)
            {
                DhDbBestandReferenties CheckBestandReferenties = new DhDbBestandReferenties(this);
                DhDbLog.SwitchLog("CHECK_BESTAND_REFERENTIES", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[bestandsreferenties]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckBestandReferenties.CheckBestandReferenties),
                    true, db);
            }

            if (DhDbGlobals.CHECK_EN_EXPORT_GRONDSTOFFEN_DB)
            {
                DhDbLog.SwitchLog("CHECK_EN_EXPORT_GRONDSTOFFEN_DB", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[grondstoffen database]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CadCode.CheckEnExportGrondstoffenDbVoorHealthCheck),
                    true, db);
            }

            if (DhDbGlobals.CHECK_LEGE_EIGENSCHAPSWAARDEN)
            {
                DhDbChLegeEigWaarden CheckLegeEigenschapsWaarden = new DhDbChLegeEigWaarden(this);
                DhDbLog.SwitchLog("CHECK_LEGE_EIGENSCHAPSWAARDEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[lege eigenschapswaarden]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckLegeEigenschapsWaarden.CheckLegeEigenschapsWaarden),
                    true, null);
            }

            if (DhDbGlobals.CHECK_OVERLAPPENDE_BOS)
            {
                DhDbChOverlappendeBos CheckOverlappendeBos = new DhDbChOverlappendeBos(this);
                DhDbLog.SwitchLog("CHECK_OVERLAPPENDE_BOS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[overlappende bouwobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOverlappendeBos.CheckOverlappendeBos),
                    false, null);
            }

            if (DhDbGlobals.CHECK_OP_LEGE_OPBOUW_ITEMS)
            {
                DhDbChLegeOpbouwItems CheckOpLegeOpbouwItems = new DhDbChLegeOpbouwItems(this);
                DhDbLog.SwitchLog("CHECK_OP_LEGE_OPBOUW_ITEMS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[lege opbouwitems]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOpLegeOpbouwItems.CheckOpLegeOpbouwItems),
                    false, null);
            }

            if (DhDbGlobals.CHECK_FILTERS_IN_OPBOUW_MATCHEN_BOUWOBJECTEN)
            {
                DhDbChXFiltersInOpbMatchenBos CheckXfiltersInOpbMatchenBos = new DhDbChXFiltersInOpbMatchenBos(this);
                DhDbLog.SwitchLog("CHECK_FILTERS_IN_OPBOUW_MATCHEN_BOUWOBJECTEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[(knijp)filters in opbouw matchen bouwobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckXfiltersInOpbMatchenBos.CheckXfiltersInOpbouwMatchenBouwobjecten),
                    true, null);
            }

            if (DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN)
            {
                DhDbChOvertolligeOpbEnEvtEig CheckOvertolligeOpbEnEvtEig = new DhDbChOvertolligeOpbEnEvtEig(this);
                DhDbLog.SwitchLog("CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[overtollige opbouw/eigenschap]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOvertolligeOpbEnEvtEig.CheckOpOvertolligeOpbouwEnEvtEigenschappen),
                    false, null);
            }

            if (DhDbGlobals.CHECK_BEDRIJFSVLAGGEN)
            {
                DhDbChBedrijfsVlaggen CheckBedrijfsvlaggen = new DhDbChBedrijfsVlaggen(this);
                DhDbLog.SwitchLog("CHECK_BEDRIJFSVLAGGEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[bedrijfsvlaggen]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckBedrijfsvlaggen.CheckBedrijfsvlaggen),
                    false, null);
            }

            if (DhDbGlobals.CHECK_DEFINITIEREFS_VAN_ALGOBJECTEN)
            {
                AldeRenChDefinitieRefsVanAlgObjecten CheckDefinitieRefsVanAlgObjecten = new AldeRenChDefinitieRefsVanAlgObjecten(this);
                DhDbLog.SwitchLog("CHECK_DEFINITIEREFS_VAN_ALGOBJECTEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[definitiereferenties van algobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckDefinitieRefsVanAlgObjecten.CheckDefinitieRefsVanAlgObjecten),
                    false, null);
            }

            if (DhDbGlobals.CHECK_ONTBREKENDE_SPECIALE_ITEMS)
            {
                DhDbChOntbrekendeSpecialeItems CheckOntbrekendeSpecialeItems = new DhDbChOntbrekendeSpecialeItems(this);
                DhDbLog.SwitchLog("CHECK_ONTBREKENDE_SPECIALE_ITEMS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[ontbrekende speciale items]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOntbrekendeSpecialeItems.CheckOpOntbrekendeSpecialeItems),
                    false, null);
            }

            if (DhDbGlobals.CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER)
            {
                DhDbChEigsTovItemContainer CheckEigenschappenTovItemContainer = new DhDbChEigsTovItemContainer(this);
                DhDbLog.SwitchLog("CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[eigenschappen tov IC]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckEigenschappenTovItemContainer.CheckEigenschappenTovItemContainerMain),
                    true, null);
            }

            if (DhDbGlobals.CHECK_FOUTE_BEREIKEN)
            {
                DhDbChFouteBereiken CheckFouteBereiken = new DhDbChFouteBereiken(this);
                DhDbLog.SwitchLog("CHECK_FOUTE_BEREIKEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[foute bereiken]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckFouteBereiken.CheckOpFouteBereiken),
                    true, null);
            }

            if (DhDbGlobals.CHECK_DEFAULT_OPBOUW)
            {
                DhDbDefaultOpbouw CheckDefaultOpbouw = new DhDbDefaultOpbouw(this);
                DhDbLog.SwitchLog("CHECK_DEFAULT_OPBOUW", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[default opbouw]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckDefaultOpbouw.CheckDefaultOpbouw),
                    false, null);
            }

            if (DhDbGlobals.CHECK_EBO_CONFL_EIGWRD_EN_RECEPT)
            {
                DhDbConflEigWrdEnRecept CheckConflEigWrdEnRecept = new DhDbConflEigWrdEnRecept(this);
                DhDbLog.SwitchLog("CHECK_EBO_CONFL_EIGWRD_EN_RECEPT", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[ebo conflicten eigenschapwaarden en recepten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckConflEigWrdEnRecept.CheckEboConflictenEigWaardeEnRecept),
                    true, null);
            }

            if (DhDbGlobals.CHECK_OP_ONGEBRUIKTE_KLEUREN)
            {
                DhDbChOngebruikteKleuren CheckOngebruikteKleuren = new DhDbChOngebruikteKleuren(this);
                DhDbLog.SwitchLog("CHECK_OP_ONGEBRUIKTE_KLEUREN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[ongebruikte kleuren]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOngebruikteKleuren.CheckOpOngebruikteKleuren),
                    true, db);
            }

            if (DhDbGlobals.CHECK_EBOS_IN_OPBOUWITEMRELATIE_ZIJN_UNIEK)
            {
                DhDbChEbosInOirUniek CheckEbosInOirUniek = new DhDbChEbosInOirUniek(this);
                DhDbLog.SwitchLog("CHECK_EBOS_IN_OPBOUWITEMRELATIE_ZIJN_UNIEK", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[Ebos in OpbouwItemRelatie uniek]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckEbosInOirUniek.CheckEbosInOpbouwItemRelatieZijnUniek),
                    false, null);
            }

            if (DhDbGlobals.CHECK_OP_SEMIWEES_SUBOBJECTEN)
            {
                DhDbChWeesSubObjecten CheckWeesSubObjecten = new DhDbChWeesSubObjecten(this);
                DhDbLog.SwitchLog("CHECK_OP_SEMIWEES_SUBOBJECTEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[(Semi)wees SubObjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckWeesSubObjecten.CheckOpSemiWeesSubObjecten),
                    false, null);
            }

            if (DhDbGlobals.CHECK_OPBOUW_VLAG_VERPLICHTBIJSAMENSTELLEN)
            {
                DhDbChOpbouwVerplicht CheckOpbouwVerplicht = new DhDbChOpbouwVerplicht(this);
                DhDbLog.SwitchLog("CHECK_OPBOUW_VLAG_VERPLICHTBIJSAMENSTELLEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[Opbouw Verplicht]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckOpbouwVerplicht.CheckOpbouwVlagVerplichtBijSamenstellen),
                    false, null);
            }

            if (DhDbGlobals.CHECK_ALGOBJECT_POPULARITEIT_VOOR_DATA_RELEASE)
            {
                DhDbChAoPopVoorDataRelease CheckAoPopVoorDataRelease = new DhDbChAoPopVoorDataRelease(this);
                DhDbLog.SwitchLog("CHECK_ALGOBJECT_POPULARITEIT_VOOR_DATA_RELEASE", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[AO-pop DataRelease]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckAoPopVoorDataRelease.CheckAlgObjectPopulariteitVoorDataRelease),
                    false, null);
            }

            if (DhDbGlobals.CHECK_CADCODES)
            {
                DhDbChCadCode CheckCadCodes = new DhDbChCadCode(this);
                DhDbLog.SwitchLog("CHECK_CADCODES", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[CadCodes]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckCadCodes.CheckCadCodes),
                    true, null);
            }

            if (DhDbGlobals.CHECK_ARCHIEF_ISSUES)
            {
                DhDbChArchiefIssues CheckArchiefIssues = new DhDbChArchiefIssues(this);
                DhDbLog.SwitchLog("CHECK_ARCHIEF_ISSUES", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[ArchiefIssues]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckArchiefIssues.CheckArchiefIssues),
                    true, null);
            }

            if (DhDbGlobals.CHECK_PLUSFILTERS)
            {
                DhDbChPlusFilters CheckPlusFilters = new DhDbChPlusFilters(this);
                DhDbLog.SwitchLog("CHECK_PLUSFILTERS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[PlusFilters]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadonly(CheckPlusFilters.CheckPlusFilters),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_DEELOBJECT_BOMEN)
            {
                DhDbRpDeelobjectBomen RapporteerDeelobjectBomen = new DhDbRpDeelobjectBomen(this);
                DhDbLog.SwitchLog("RAPPORTEER_DEELOBJECT_BOMEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[deelobject-bomen]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerDeelobjectBomen.RapporteerDeelobjectBomen),
                    false, null);
            }

            if (DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS)
            {
                DhDbEigsVanBos RapporteerEigsVanBos = new DhDbEigsVanBos(this);
                // A null log name sends output to the main log instead of a separate file for this
                // report.
                DhDbLog.SwitchLog(null, OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[eigenschappen van BO's]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerEigsVanBos.RapporteerEigsVanBos),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_ONTBREKENDE_ABSTRACTE_BOS)
            {
                DhDbOntbrAbstracteBos RapporteerOntbrekendeAbstracteBos = new DhDbOntbrAbstracteBos(this);
                DhDbLog.SwitchLog("RAPPORTEER_ONTBREKENDE_ABSTRACTE_BOS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[ontbrekende abstracte BO's]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerOntbrekendeAbstracteBos.RapporteerOntbrekendeAbstracteBos),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_EIGS_PER_SOORT_DO)
            {
                DhDbRpEigsPerSoortDo RapporteerEigenschappenPerSoortDo = new DhDbRpEigsPerSoortDo(this);
                DhDbLog.SwitchLog(null, OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[eig's per soort-DO]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerEigenschappenPerSoortDo.RapporteerEigenschappenPerSoortDo),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_VULLING_PER_BED_PER_SO)
            {
                DhDbVullingPerbedPerSo RapporteerVullingPerBedPerSo = new DhDbVullingPerbedPerSo(this);
                DhDbLog.SwitchLog("RAPPORTEER_VULLING_PER_BED_PER_SO", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[vulling per bedrijf per soort]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerVullingPerBedPerSo.RapporteerVullingPerBedPerSo),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_ALLE_EBOS)
            {
                DhDbAlleEbos RapporteerAlleEbos = new DhDbAlleEbos(this);
                DhDbLog.SwitchLog(null, OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[alle ebos]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RapporteerAlleEbos.RapporteerAlleEbos),
                    true, null);
            }

            if (DhDbGlobals.RAPPORTEER_FABRIKANT_PRESENTATIE_DATA)
            {
                DhDbRpFabrikantPresentatieData RaporteerFabrikantPresentatieData = new DhDbRpFabrikantPresentatieData(this);
                DhDbLog.SwitchLog("RAPPORTEER_FABRIKANT_PRESENTATIE_DATA", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadonly("[fabrikant presentatie data]", DhDbHcType.Rapportage,
                    new DhDbHealthCheckFunctieDbReadonly(RaporteerFabrikantPresentatieData.RaporteerFabrikantPresentatieData),
                    false, db);
            }

            // :::::::::: ReadWrite Methods

            if (DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN && !DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN)
            {
                DhDbChOngebruikteDeelobjecten CheckOngebruikteDeelobjecten = new DhDbChOngebruikteDeelobjecten(this);
                DhDbLog.SwitchLog("CHECK_ONGEBRUIKTE_DEELOBJECTEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[ongebruikte deelobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckOngebruikteDeelobjecten.CheckOngebruikteDeelobjecten),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS && !DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN)
            {
                DhDbChOngebruikteKnijpfilters CheckOngebruikteKnijpfilters = new DhDbChOngebruikteKnijpfilters(this);
                DhDbLog.SwitchLog("CHECK_ONGEBRUIKTE_KNIJPFILTERS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[ongebruikte knijpfilters]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckOngebruikteKnijpfilters.CheckOngebruikteKnijpfilters),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_UNIEKE_CAD_CODES && !DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN)
            {
                DhDbLog.SwitchLog("CHECK_UNIEKE_CAD_CODES", OverwriteLogfile);
                // Without filling, this runs in the first group, before the NLSFB table is filled.
                CheckUniekeCadCodesTbvHealthCheck(db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN && !DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN)
            {
                DhDbChLegeLeenEigsInKms CheckLegeLeenEigenschappenInKenmerken = new DhDbChLegeLeenEigsInKms(this);
                DhDbLog.SwitchLog("CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[lege leeneigenschappen in kenmerken]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckLegeLeenEigenschappenInKenmerken.CheckLegeLeenEigenschappenInKenmerken),
                    true, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS && !DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN)
            {
                DhDbVolgNummers CheckEnVulAanVolgNummers = new DhDbVolgNummers(this);
                DhDbLog.SwitchLog("CHECK_EN_VUL_AAN_VOLGNUMMERS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[check en vul aan volgnummers]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckEnVulAanVolgNummers.CheckEnVulAanVolgNummers),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS && !DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN)
            {
                DhDbFxLegeZoekbareEigsInBos FixLegeZoekbareEigenschappenInBos = new DhDbFxLegeZoekbareEigsInBos(this);
                DhDbLog.SwitchLog("FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[Lege Zoekbare Eigs]", DhDbHcType.Fix,
                    new DhDbHealthCheckFunctieDbReadwrite(FixLegeZoekbareEigenschappenInBos.FixLegeZoekbareEigenschappenInBos),
                    true, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID && !DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN)
            {
                DhDbFxEigZoekbaarheid FixEigenschappenZoekbaarheid = new DhDbFxEigZoekbaarheid(this);
                DhDbLog.SwitchLog("FIX_EIGENSCHAPPEN_ZOEKBAARHEID", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[fix eigenschappen zoekbaarheid]", DhDbHcType.Fix,
                    new DhDbHealthCheckFunctieDbReadwrite(FixEigenschappenZoekbaarheid.FixEigenschappenZoekbaarheid),
                    true, db, Command, ref ForceerCrash);
            }

            // No readwrite check may request a forced crash before the NLSFB step and the
            // modifying checks that follow it.
            DhDbLog.LogAssert(!ForceerCrash, "OPDHEALTCH_DCHKODT_FRCCRSH2");

            if (DhDbGlobals.CHECK_NLSFB_INFO)
            {
                DhDbLog.SwitchLog("CHECK_NLSFB_INFO", OverwriteLogfile);
                // Fills the NLSFB table and counts its errors as one test in the statistics.
                int AantalErrors = MemDbpManager.NlsfbAdmin.VulNlsfbTabelInDatabasePartitie(db, Command);
                PasErrorStatistiekenAan(AantalErrors);
            }

            // The readwrite checks run twice in two groups: first the variants without deleting or
            // filling, then, after the NLSFB table is filled, the variants that change data. A
            // flag pair selects exactly one of the two runs for each check.
            if (DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN && DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN)
            {
                DhDbChOngebruikteDeelobjecten CheckOngebruikteDeelobjecten = new DhDbChOngebruikteDeelobjecten(this);
                DhDbLog.SwitchLog("CHECK_ONGEBRUIKTE_DEELOBJECTEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[ongebruikte deelobjecten]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckOngebruikteDeelobjecten.CheckOngebruikteDeelobjecten),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS && DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN)
            {
                DhDbChOngebruikteKnijpfilters CheckOngebruikteKnijpfilters = new DhDbChOngebruikteKnijpfilters(this);
                DhDbLog.SwitchLog("CHECK_ONGEBRUIKTE_KNIJPFILTERS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[ongebruikte knijpfilters]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckOngebruikteKnijpfilters.CheckOngebruikteKnijpfilters),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_UNIEKE_CAD_CODES && DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN)
            {
                DhDbLog.SwitchLog("CHECK_UNIEKE_CAD_CODES", OverwriteLogfile);
                CheckUniekeCadCodesTbvHealthCheck(db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN && DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN)
            {
                DhDbChLegeLeenEigsInKms CheckLegeLeenEigenschappenInKenmerken = new DhDbChLegeLeenEigsInKms(this);
                DhDbLog.SwitchLog("CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[lege leeneigenschappen in kenmerken]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckLegeLeenEigenschappenInKenmerken.CheckLegeLeenEigenschappenInKenmerken),
                    true, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS && DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN)
            {
                DhDbVolgNummers CheckEnVulAanVolgNummers = new DhDbVolgNummers(this);
                DhDbLog.SwitchLog("CHECK_EN_VUL_AAN_VOLGNUMMERS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[check en vul aan volgnummers]", DhDbHcType.Test,
                    new DhDbHealthCheckFunctieDbReadwrite(CheckEnVulAanVolgNummers.CheckEnVulAanVolgNummers),
                    false, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS && DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN)
            {
                DhDbFxLegeZoekbareEigsInBos FixLegeZoekbareEigenschappenInBos = new DhDbFxLegeZoekbareEigsInBos(this);
                DhDbLog.SwitchLog("FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[Lege Zoekbare Eigs]", DhDbHcType.Fix,
                    new DhDbHealthCheckFunctieDbReadwrite(FixLegeZoekbareEigenschappenInBos.FixLegeZoekbareEigenschappenInBos),
                    true, db, Command, ref ForceerCrash);
            }

            if (DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID && DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN)
            {
                DhDbFxEigZoekbaarheid FixEigenschappenZoekbaarheid = new DhDbFxEigZoekbaarheid(this);
                DhDbLog.SwitchLog("FIX_EIGENSCHAPPEN_ZOEKBAARHEID", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[fix eigenschappen zoekbaarheid]", DhDbHcType.Fix,
                    new DhDbHealthCheckFunctieDbReadwrite(FixEigenschappenZoekbaarheid.FixEigenschappenZoekbaarheid),
                    true, db, Command, ref ForceerCrash);
            }

            // Always off through the constant; blobs are removed only when it is turned on.
            if (DOE_EIGBLOBKILLER_FUNCTIE)
            {
                DhDbVerwBlobsUitEigFlexData KillBlobsInEigenschappen = new DhDbVerwBlobsUitEigFlexData(this);
                DhDbLog.SwitchLog("KILL_EIGENSCHAP_BLOBS", OverwriteLogfile);
                VoerHealthCheckFunctieUitDbpReadwrite("[verwijder eigblobs]", DhDbHcType.Fix,
                    new DhDbHealthCheckFunctieDbReadwrite(KillBlobsInEigenschappen.VerwijderBlobsUitEigenschapFlexData),
                    true, db, Command, ref ForceerCrash);
            }

            DhDbLog.SwitchLog(null, OverwriteLogfile);
        }

        //--------------------------------------------------------------------------------
        // DoeSpecialChecksOpData
        //--------------------------------------------------------------------------------
        void DoeSpecialChecksOpData(DhDbKluisDatabase db, DbCommand Command, ref bool ForceerCrash,
            ref bool TransactieBezig)
        {
        }

        //--------------------------
        // InventariseerBoLabels
        //--------------------------
        void InventariseerBoLabels()
        {
            // Index into AlgObjectTypeSet.Verzameling; the record at this index is the one whose
            // labels are listed.
            const int ALGOBJECT_TYPE_INDEX = 5;

            DhDbAlgObjectTypeRec AoType = MemDbpManager.AlgObjectTypeSet.Verzameling[ALGOBJECT_TYPE_INDEX];
            for (int I = 0; I < AoType.RelatieAoType2KlasseEnAoType.Length; I++)
            {
                // Klasse en Object-type
                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = AoType.RelatieAoType2KlasseEnAoType[I];

                if (KlasseEnAoTypeRec.AantalAlgObjecten != 0)
                {
                    // Walks a circular queue until it returns to its head; an empty queue is
                    // skipped through the count check above.
                    for (DhDbQueueItem QItem = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; !ReferenceEquals(QItem, QItem.QHead); QItem = QItem.Next)
                    {
                        DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)QItem.Data;

                        // Only objects whose relation row is full are reported.
                        if (AoRec.AantalDeelobjectItemRelaties == AoRec.DeelobjectItemRelatieRow.Length)
                        {
                            string BoCatStr = AoRec.MaakBoLabel(3);
                            string ZoekBoCatStr = AoRec.MaakBoLabel(4);

                            string BotsThXx = AoRec.MaakBoLabel(5);
                            string HprBotsCatExtraThXx = AoRec.MaakBoLabel(6);

                            string AlgObjStr = AoRec.MaakAlgObjStr();

                            string DotsStr = null;
                            // Always writes MaxAantDotsInBots tab columns so every line has the
                            // same column count; unused slots stay empty.
                            for (int J = 0; J < DhDbAlgObjectRec.BoLabelData.MaxAantDotsInBots; J++)
                            {
                                if (J < DhDbAlgObjectRec.BoLabelData.AantDot)
                                    DotsStr += "\t" + Math.Abs(DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[J]).ToString();
                                else
                                    DotsStr += "\t";
                            }

                            int AantSoGkm = DhDbAlgObjectRec.BoLabelData.AantSo +
                                            DhDbAlgObjectRec.BoLabelData.AantGkm;

                            DhDbLog.LogTrace("OPDHEALTCH_INVBOLABS_BOREGEL", DhDbLogSeverity.Forced, "\t" + DhDbAlgObjectRec.BoLabelData.BotKlasEnum.ToString() +
                                "\t" + AoRec.Populariteit.ToString() +
                                "\t" + DhDbAlgObjectRec.BoLabelData.AantSo.ToString() +
                                "\t" + DhDbAlgObjectRec.BoLabelData.AantGkm.ToString() +
                                "\t" + AantSoGkm.ToString() + DotsStr + "\t" + DhDbAlgObjectRec.BoLabelData.BoCat.ToString() +
                                "\t" + BoCatStr + "\t" + ZoekBoCatStr + "\t" + BotsThXx + "\t" + HprBotsCatExtraThXx +
                                "\t" + AlgObjStr);

                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------
        // Beeindig
        //--------------------------------------------------------------------------------
        void Beeindig()
        {
            string DbpStr = MemDbpManager.DBPartitie.KluisObjectNrTagDefault;
            // Cleared before the statistics, so this instance can no longer reach the partition
            // after this.
            MemDbpManager = null;

            PrintFoutStatistieken(DbpStr);

            // A failure ends the run only when STOP_BIJ_FALEN_HEALTHCHECK is set; otherwise it is
            // just logged.
            if (ErIsGefaald && DhDbGlobals.STOP_BIJ_FALEN_HEALTHCHECK)
            {
                DhDbMemDbpManager.DoeWatLaatsteMemoryLogging("END RUN (HC faalt)");
                throw new DhDbException("OPDHEALTCH_BEINDG_ENDNOK", DhDbLogSeverity.Silent,
                    DbpStr + " Healthcheck faalt: forceer exit", null);
            }
        }

        //--------------------------
        // PrintFoutStatistieken
        //--------------------------
        void PrintFoutStatistieken(string DbpStr)
        {
            if (ErIsGefaald)
                DhDbLog.LogError("OPDHEALTCH_PRFTSTAT_ENDNOK", DhDbLogSeverity.Normal,
                    String.Format("{0} Healthcheck klaar, maar heeft fouten gevonden: #test={1}, #obj={2}",
                    DbpStr, FaalTestTellers, FaalObjectTellers));
            else
                DhDbLog.LogTrace("OPDHEALTCH_PRFTSTAT_ENDOK", DhDbLogSeverity.Heavy,
                    DbpStr + " Healthcheck geslaagd: #fout = 0");
        }

        //--------------------------
        // CheckUniekeCadCodesTbvHealthCheck
        //--------------------------
        void CheckUniekeCadCodesTbvHealthCheck(DhDbKluisDatabase DB, DbCommand Command,
            ref bool ForceerCrash)
        {
            // De checkinformatie
            const bool GEEF_ERRORS_VOOR_GATEN = false;

            // De rapportage-vlaggen
            bool RAPPORTEER_CAD_CODES = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_RAPPORTAGE;
            bool VUL_ONTBREKENDE_CAD_CODES_AAN = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN;
            bool GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_WARNINGS;

            // De CCA-vlaggen
            bool CCA_GEBRUIKEN_BIJ_ANALYSE = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_GEBRUIK_BIJ_ANALYSE;
            bool CCA_RAPPORTEREN = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_RAPPORTAGE;
            bool CCA_TOON_POTENTIELE_HERBRUIKBAARHEID = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_TOON_POTENTIELE_HERBRUIKBAARHEID;
            const bool CCA_UPDATEN = false;

            string RCCA_OLD_TIJD_STR = DhDbGlobals.CHECK_UNIEKE_CAD_CODES_CCA_VERSIE;
            string RCCA_OLD_POSTFIX = null;

            string NIEUW_TIJD_STR = DhDbTools.GeefTimeStampYMDHM();
            string RCCA_NEW_POSTFIX = null;

            string CorCCAOldDir = DB.DbDirPad;
            string CorOld = RCCA_OLD_TIJD_STR;

            // Without a configured CCA version the newest in the directory is used, only when some
            // option needs the CCA.
            if (CorOld == null)
            {
                // Non-short-circuit | on bools; every operand is a plain flag, so the result
                // matches ||.
                if (VUL_ONTBREKENDE_CAD_CODES_AAN | CCA_GEBRUIKEN_BIJ_ANALYSE | CCA_RAPPORTEREN |
                    CCA_TOON_POTENTIELE_HERBRUIKBAARHEID | CCA_UPDATEN)
                    DhDbCadCode.CadCodeArchiefBepaalVersieEnPostfixBijDir(
                        CorCCAOldDir, null, out CorOld, out RCCA_OLD_POSTFIX);
            }
            else
                DhDbCadCode.CadCodeCheckCcaBestaat(CorCCAOldDir, CorOld, RCCA_OLD_POSTFIX);

            int AantError;
            int AantGatenOver;
            CheckUniekeCadCodesIntern(DB, Command, RAPPORTEER_CAD_CODES, VUL_ONTBREKENDE_CAD_CODES_AAN,
                GEEF_ERRORS_VOOR_GATEN, GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES, CCA_GEBRUIKEN_BIJ_ANALYSE,
                CCA_RAPPORTEREN, CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, CCA_UPDATEN, CorOld, RCCA_OLD_POSTFIX,
                NIEUW_TIJD_STR, RCCA_NEW_POSTFIX, out AantError, out AantGatenOver, ref ForceerCrash);
        }

        //--------------------------
        // CheckUniekeCadCodesTbvCcaUpdate
        //--------------------------
        void CheckUniekeCadCodesTbvCcaUpdate(string CCA_OLD_TIJD_STR, string CCA_OLD_POSTFIX,
            string CCA_NEW_TIJD_STR, string CCA_NEW_POSTFIX, out int AantError, out int AantGatenOver,
            DhDbKluisDatabase DB, DbCommand Command)
        {
            const bool RAPPORTEER_CAD_CODES = true;
            const bool VUL_ONTBREKENDE_CAD_CODES_AAN = false;
            const bool GEEF_ERRORS_VOOR_GATEN = true;
            const bool GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES = true;

            const bool CCA_GEBRUIKEN_BIJ_ANALYSE = true;
            const bool CCA_RAPPORTEREN = true;
            const bool CCA_TOON_POTENTIELE_HERBRUIKBAARHEID = false;
            const bool CCA_UPDATEN = true;

            bool ForceerCrash = false;
            CheckUniekeCadCodesIntern(DB, Command, RAPPORTEER_CAD_CODES, VUL_ONTBREKENDE_CAD_CODES_AAN,
                GEEF_ERRORS_VOOR_GATEN, GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES, CCA_GEBRUIKEN_BIJ_ANALYSE,
                CCA_RAPPORTEREN, CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, CCA_UPDATEN, CCA_OLD_TIJD_STR,
                CCA_OLD_POSTFIX, CCA_NEW_TIJD_STR, CCA_NEW_POSTFIX, out AantError, out AantGatenOver,
                ref ForceerCrash);

            // In CCA-update mode a forced crash cannot be deferred to a later check, so it becomes
            // an exception right away.
            if (ForceerCrash)
                throw new DhDbException("OPDHEALTCH_CHUCCTCCAU_FORCCR", DhDbLogSeverity.Warning, "Forceren crash is geactiveerd", null);
        }

        //--------------------------
        // CheckUniekeCadCodesIntern
        //--------------------------
        void CheckUniekeCadCodesIntern(DhDbKluisDatabase DB, DbCommand Command,
            bool RAPPORTEER_CAD_CODES, bool VUL_ONTBREKENDE_CAD_CODES_AAN,
            bool GEEF_ERRORS_VOOR_GATEN, bool GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES,
            bool CCA_GEBRUIKEN_BIJ_ANALYSE, bool CCA_RAPPORTEREN,
            bool CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, bool CCA_UPDATEN,
            string CCA_OLD_TIJD_STR, string CCA_OLD_POSTFIX,
            string CCA_NEW_TIJD_STR, string CCA_NEW_POSTFIX,
            out int AantError, out int AantGatenOver,
            ref bool ForceerCrash)
        {
            const string FUNCNAAM = "[unieke CAD-codes]";

            bool[] AlleVlaggen = new bool[] {
                RAPPORTEER_CAD_CODES, VUL_ONTBREKENDE_CAD_CODES_AAN, GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES,
                CCA_GEBRUIKEN_BIJ_ANALYSE, CCA_RAPPORTEREN, CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, CCA_UPDATEN
            };

            string UitputStr = " " + DhDbTools.Bools2String(AlleVlaggen) +
                "[" + CCA_OLD_TIJD_STR + "." + CCA_OLD_POSTFIX + "][" + CCA_NEW_TIJD_STR + "." + CCA_NEW_POSTFIX + "]";

            DhDbLog.LogTrace("OPDHEALTCH_CHUNKCADI_START", DhDbLogSeverity.Forced, "Start test " + FUNCNAAM + UitputStr);

            // Same skip rule as for readwrite checks: AantError is set to 1 so the skip shows up
            // as a failure in the statistics.
            if (ForceerCrash)
            {
                AantError = 1;
                AantGatenOver = 0;
                PasErrorStatistiekenAan(AantError);
                DhDbLog.LogError("OPDHEALTCH_CHUNKCADI_FRCCRSH", DhDbLogSeverity.Normal, "Skip test " + FUNCNAAM + " want er volgt een geforceerde crash");
                return;
            }

            CadCode.CheckUniekeCadCodes(FUNCNAAM, out AantError, out AantGatenOver, RAPPORTEER_CAD_CODES, VUL_ONTBREKENDE_CAD_CODES_AAN,
                GEEF_ERRORS_VOOR_GATEN, GEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES, CCA_GEBRUIKEN_BIJ_ANALYSE, CCA_RAPPORTEREN,
                CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, CCA_UPDATEN, CCA_OLD_TIJD_STR, CCA_OLD_POSTFIX,
                CCA_NEW_TIJD_STR, CCA_NEW_POSTFIX, DB, Command, ref ForceerCrash);

            if (AantError > 0)
            {
                PasErrorStatistiekenAan(AantError);
                DhDbLog.LogError("OPDHEALTCH_CHUNKCADI_FAAL", DhDbLogSeverity.Error,
                    "Healtcheck faalt: " + FUNCNAAM + ",#fouten=" + AantError.ToString());
            }

            DhDbLog.LogTrace("OPDHEALTCH_CHUNKCADI_FINISH", DhDbLogSeverity.Forced, "Einde test " + FUNCNAAM + UitputStr +
                ", #error=" + AantError.ToString());
        }

        //--------------------------
        // VoerHealthCheckFunctieUitDbpReadonly
        //--------------------------
        private void VoerHealthCheckFunctieUitDbpReadonly(string HcNaam, DhDbHcType HcType,
            DhDbHealthCheckFunctieDbReadonly HealthCheckFunctieDelegate, bool ZoekModusIsVerboden,
            DhDbKluisDatabase DB)
        {
            string HcStr = "Healtcheck-" + HcType.ToString() + " " + HcNaam;

            DhDbLog.LogTrace("OPDHEALTCH_VHCFUNCUDRO_START", DhDbLogSeverity.Forced,
                "Start " + HcStr);

            // Checks passed with ZoekModusIsVerboden set need the full memory partition and refuse
            // search mode.
            if (ZoekModusIsVerboden && MemDbpManager.ZOEKMODUS)
                throw new DhDbException("OPDHEALTCH_VHCFUNCUDRO_MEMDBZKMOD", DhDbLogSeverity.Normal,
                    HcStr + " mag niet als MemoryDatabase-zoekmodus actief is voor DB", null);

            // A check reports only a count; any count above zero is one failed test with that many
            // failed objects.
            int Error = 0;      // Altijd >= 0
            string ExtraInfo = null;

            HealthCheckFunctieDelegate.Invoke(HcNaam, ref Error, ref ExtraInfo, DB);

            if (Error > 0)
            {
                PasErrorStatistiekenAan(Error);
                DhDbLog.LogError("OPDHEALTCH_VHCFUNCUDRO_FAAL", DhDbLogSeverity.Error,
                    HcStr + " faalt: #error=" + Error.ToString());
            }

            DhDbLog.LogTrace("OPDHEALTCH_VHCFUNCUDRO_FINISH", DhDbLogSeverity.Forced,
                "Einde " + HcStr + ExtraInfo + ", #error=" + Error.ToString());
        }

        //--------------------------
        // VoerHealthCheckFunctieUitDbpReadwrite
        //--------------------------
        private void VoerHealthCheckFunctieUitDbpReadwrite(string HcNaam, DhDbHcType HcType,
            DhDbHealthCheckFunctieDbReadwrite HealthCheckFunctieDelegate, bool ZoekModusIsVerboden,
            DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash)
        {
            string HcStr = "Healtcheck-" + HcType.ToString() + " " + HcNaam;

            DhDbLog.LogTrace("OPDHEALTCH_VHCFUNCUDRW_START", DhDbLogSeverity.Forced,
                "Start " + HcStr);

            if (ZoekModusIsVerboden && MemDbpManager.ZOEKMODUS)
                throw new DhDbException("OPDHEALTCH_VHCFUNCUDRW_MEMDBZKMOD", DhDbLogSeverity.Normal,
                    HcStr + " mag niet als MemoryDatabase-zoekmodus actief is voor DB", null);

            // Once a forced crash is requested, every later readwrite check is skipped but still
            // counted as one failed test with one failed object.
            if (ForceerCrash)
            {
                PasErrorStatistiekenAan(1);
                DhDbLog.LogError("OPDHEALTCH_VHCFUNCUDRW_FRCCRSH", DhDbLogSeverity.Normal, "Skip " + HcStr +
                    " want er volgt een geforceerde crash");
                return;
            }

            int Error = 0;      // Altijd >= 0
            string ExtraTag = null;
            string ExtraInfo = null;

            HealthCheckFunctieDelegate.Invoke(HcNaam, DB, Command, ref ForceerCrash, ref Error, ref ExtraTag, ref ExtraInfo);

            if (Error > 0)
            {
                PasErrorStatistiekenAan(Error);
                DhDbLog.LogError("OPDHEALTCH_VHCFUNCUDRW_FAAL", DhDbLogSeverity.Error, HcStr + " faalt: #error=" +
                    Error.ToString());
            }

            DhDbLog.LogTrace("OPDHEALTCH_VHCFUNCUDRW_FINISH", DhDbLogSeverity.Forced, "Einde " + HcStr + ExtraTag +
                ", #error=" + Error.ToString() + ExtraInfo);
        }

        //--------------------------
        // EvtGeconverteerdGuidDbVeld
        //--------------------------
        static string EvtGeconverteerdGuidDbVeld(string GuidVeldNaam, bool ConverteerGuidsBijSorteren)
        {
            // Converting a GUID to nchar(36) sorts it as text, so the order is the same in SQL
            // Server Compact and elsewhere and dumps can be compared.
            if (ConverteerGuidsBijSorteren)
                return "convert(nchar(36)," + GuidVeldNaam + ")";
            else
                return GuidVeldNaam;
        }

        //--------------------------
        // MaakGuidSorteerTag
        //--------------------------
        static string MaakGuidSorteerTag(DhDbTabel Tabel, int SortIndex, bool ConverteerGuidsBijSorteren)
        {
            return EvtGeconverteerdGuidDbVeld(Tabel.Velden[SortIndex].Naam, ConverteerGuidsBijSorteren);
        }

        //--------------------------
        // MaakDatabasePartitieDump
        // 
        // Wegens verschil in datavolgorde tussen systemen wordt alles op dezelfde manier gesorteerd
        //--------------------------
        internal static void MaakDatabasePartitieDump(DhDbKluisDatabase KluDb, Guid HPid, DbCommand Command,
            string FileNaam, bool InclConfigVolgNrLock, bool InclTabelConfiguratie, bool InclTabelPartitie,
            bool InclPartitieWriterInfo, bool InclCylebexInfo, bool StandaardGuidVolgorde, bool Utf8Encoding)
        {
            DhDbLog.LogTrace("OPDHEALTCH_MKDBDUMP_START", DhDbLogSeverity.Forced,
                "Start maken database-dump: " + FileNaam);

            DhDbDataManager.ZetDbSoortInSqlBouwer(KluDb.DbSoort);

            if (KluDb.IsBinFile)
                throw new DhDbException("OPDHEALTCH_MKDBDUMP_MAGBINFL", DhDbLogSeverity.Normal,
                    "Kan database niet dumpen als Database is BinFile", null);

            // Converted only for SQL Server Compact and only when the standard GUID order is asked
            // for.
            bool ConverteerGuidsBijSorteren = KluDb.IsSsceDb & StandaardGuidVolgorde;

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;

            string PadMetNaam = DhDbFiler.PathCombine(KluDb.DbDirPad, FileNaam);
            Encoding AppEncoding = Utf8Encoding ? Encoding.UTF8 : Encoding.Default;

            StreamWriter SW = null;
            try
            {
                SW = new StreamWriter(PadMetNaam, false, AppEncoding);
                DateTime StartTijd = DateTime.Now;

                // The @ParamPid parameter is added once for all queries below and cleared at the
                // end of the dump.
                if (KluDb.IsMultiPartitieDb)
                    DhDbSqlBouwer.ParameterToevoegen(Command, "ParamPid", DbType.Guid, HPid);

                if (InclTabelConfiguratie)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.Configuratie];
                    DhDbVeld KeyVeld = Tabel.Velden[(int)DhDbTabelConfiguratie.Naam];
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam;
                    Command.CommandText += " ORDER BY " + KeyVeld.Naam + ";";
                    // The second argument of QueryLeesSerieStart must equal the number of columns
                    // each query returns; it changes with the same options that choose the column
                    // list.
                    KluDb.QueryLeesSerieStart(Command, 2);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                if (InclTabelPartitie)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.Partitie];
                    byte AantalVelden;
                    if (KluDb.IsMultiPartitieDb)
                    {
                        if (InclPartitieWriterInfo)
                        {
                            Command.CommandText = "SELECT " + "Partitie.*" +
                                " FROM Partitie WHERE (Pid=@ParamPid);";
                            AantalVelden = 10;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " + "Pid, Naam, ModusEncoding, Modus" +
                                " FROM Partitie WHERE (Pid=@ParamPid);";
                            AantalVelden = 4;
                        }
                    }
                    else
                    {
                        if (InclPartitieWriterInfo)
                        {
                            Command.CommandText = "SELECT " + "Partitie.*" + " FROM Partitie;";
                            AantalVelden = 8;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " + "ModusEncoding, Modus" + " FROM Partitie;";
                            AantalVelden = 2;
                        }
                    }
                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.VolgNrAdmin];
                    byte AantalVelden;
                    if (KluDb.IsMultiPartitieDb)
                    {
                        if (InclConfigVolgNrLock)
                        {
                            Command.CommandText = "SELECT " + "VolgNrAdmin.*" +
                                " FROM VolgNrAdmin WHERE (Pid=@ParamPid);";
                            AantalVelden = 4;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " + "Pid, VolgNrHwmAlgObject, VolgNrHwmItem" +
                                " FROM VolgNrAdmin WHERE (Pid=@ParamPid);";
                            AantalVelden = 3;
                        }
                    }
                    else
                    {
                        if (InclConfigVolgNrLock)
                        {
                            Command.CommandText = "SELECT " + "VolgNrAdmin.*" + " FROM VolgNrAdmin;";
                            AantalVelden = 3;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " + "VolgNrHwmAlgObject, VolgNrHwmItem" +
                                " FROM VolgNrAdmin;";
                            AantalVelden = 2;
                        }
                    }
                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.Item];
                    int SortIndex;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        Command.CommandText = "SELECT " + "Item.*" + " FROM Item WHERE (Pid=@ParamPid)";
                        Command.CommandText += " ORDER BY ";
                        SortIndex = (int)DhDbTabelItem.Fid;
                        AantalVelden = 15;
                    }
                    else
                    {
                        // ItemType 3 rows are left out of the single-partition item dump.
                        Command.CommandText = "SELECT " + "Item.*" +
                            " FROM Item WHERE (ItemType <> 3)";
                        Command.CommandText += " ORDER BY ";
                        SortIndex = (int)DhDbTabelItem.Id;
                        AantalVelden = 13;
                    }

                    string SortTag = MaakGuidSorteerTag(Tabel, SortIndex, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.AlgObject];
                    int SortIndex;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        if (InclCylebexInfo)
                        {
                            Command.CommandText = "SELECT " + "AlgObject.*" +
                                " FROM AlgObject WHERE (Pid=@ParamPid)";
                            Command.CommandText += " ORDER BY ";
                            AantalVelden = 19;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " +
                                "Tid,Fid,Pid,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit," +
                                "FlexData,BoomouderAlgObjectTid,DefinitieBouwobjectTid,DefinitieBouwobjectXFid," +
                                "KnijpObjectTid,BCB,CYLEBEX" +
                                " FROM AlgObject WHERE (Pid=@ParamPid)";
                            Command.CommandText += " ORDER BY ";
                            AantalVelden = 16;
                        }
                        SortIndex = (int)DhDbTabelAlgObject.Fid;
                    }
                    else
                    {
                        if (InclCylebexInfo)
                        {
                            Command.CommandText = "SELECT " + "AlgObject.*" + " FROM AlgObject";
                            Command.CommandText += " ORDER BY ";
                            AantalVelden = 17;
                        }
                        else
                        {
                            Command.CommandText = "SELECT " +
                                "Id,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData,BoomouderAlgObjectId," +
                                "DefinitieBouwobjectId,DefinitieBouwobjectXid,KnijpObjectId,BCB,CYLEBEX" +
                                " FROM AlgObject";
                            Command.CommandText += " ORDER BY ";
                            AantalVelden = 14;
                        }
                        SortIndex = (int)DhDbTabelAlgObject.Id;
                    }

                    string SortTag = MaakGuidSorteerTag(Tabel, SortIndex, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.Eigenschap];
                    string SortKolom1;
                    string SortKolom2;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        // Multi-partition rows are sorted on the Fid of the joined object and
                        // item, since Tid values differ between databases.
                        Command.CommandText = "SELECT " + "AO.Fid AS AoFid, IT.Fid AS ItFid, EIG.*" + " FROM AlgObject AS AO INNER JOIN Eigenschap AS EIG ON AO.Tid = EIG.AlgObjectTid INNER JOIN Item AS IT ON EIG.EigenschapItemTid = IT.Tid WHERE (AO.Pid=@ParamPid)";
                        Command.CommandText += " ORDER BY ";
                        DhDbTabel SortTabel1 = TabellenCol[(int)DhDbTabellen.AlgObject];
                        DhDbTabel SortTabel2 = TabellenCol[(int)DhDbTabellen.Item];
                        SortKolom1 = "AO." + SortTabel1.Velden[(int)DhDbTabelAlgObject.Fid].Naam;
                        SortKolom2 = "IT." + SortTabel2.Velden[(int)DhDbTabelItem.Fid].Naam;
                        AantalVelden = 16;
                    }
                    else
                    {
                        Command.CommandText = "SELECT " + "Eigenschap.*" + " FROM Eigenschap";
                        Command.CommandText += " ORDER BY ";
                        SortKolom1 = Tabel.Velden[(int)DhDbTabelEigenschap.AlgObjectId].Naam;
                        SortKolom2 = Tabel.Velden[(int)DhDbTabelEigenschap.EigenschapItemId].Naam;
                        AantalVelden = 14;
                    }

                    string SortTag1 = EvtGeconverteerdGuidDbVeld(SortKolom1, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(SortKolom2, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag1 + "," + SortTag2 + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

// The brand tables of the old single-partition layout (Merk, MerkBot, MerkBos, Hprbots) are in neither
// the ValleZa data model nor the definition scripts, so their dumps are not built.
#if SPDB_MERKTABELLEN
                if (!KluDb.IsMultiPartitieDb)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DataModel.eImpTabel.Merk];
                    DhDbVeld KolomNaam1 = Tabel.Velden[(int)DataModel.imp_eMerk.Tag];
                    DhDbVeld KolomNaam2 = Tabel.Velden[(int)DataModel.imp_eMerk.Taal];
                    DhDbVeld KolomNaam3 = Tabel.Velden[(int)DataModel.imp_eMerk.AlgObjectId];
                    string SortTag1 = EvtGeconverteerdGuidDbVeld(KolomNaam1.Naam, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(KolomNaam2.Naam, ConverteerGuidsBijSorteren);
                    string SortTag3 = EvtGeconverteerdGuidDbVeld(KolomNaam3.Naam, ConverteerGuidsBijSorteren);
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + SortTag1 + "," + SortTag2 + "," + SortTag3 + ";";
                    KluDb.QueryLeesSerieStart(Command, 3);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                if (!KluDb.IsMultiPartitieDb)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DataModel.eImpTabel.MerkBot];
                    DhDbVeld KolomNaam1 = Tabel.Velden[(int)DataModel.imp_eMerkBot.BotsTid];
                    DhDbVeld KolomNaam2 = Tabel.Velden[(int)DataModel.imp_eMerkBot.MerkTag];
                    DhDbVeld KolomNaam3 = Tabel.Velden[(int)DataModel.imp_eMerkBot.MerkTaal];
                    DhDbVeld KolomNaam4 = Tabel.Velden[(int)DataModel.imp_eMerkBot.MerkAlgObjectId];
                    string SortTag1 = EvtGeconverteerdGuidDbVeld(KolomNaam1.Naam, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(KolomNaam2.Naam, ConverteerGuidsBijSorteren);
                    string SortTag3 = EvtGeconverteerdGuidDbVeld(KolomNaam3.Naam, ConverteerGuidsBijSorteren);
                    string SortTag4 = EvtGeconverteerdGuidDbVeld(KolomNaam4.Naam, ConverteerGuidsBijSorteren);
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + SortTag1 + "," + SortTag2 + "," + SortTag3 + "," + SortTag4 + ";";
                    KluDb.QueryLeesSerieStart(Command, 4);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }
#endif

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.DeelobjectRelatie];
                    string SortKolom1;
                    string SortKolom2;
                    string SortKolom3;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        Command.CommandText = "SELECT " + "BO.Fid AS BoFid, DO.Fid AS DoFid, DOR.*" + " FROM AlgObject AS BO INNER JOIN DeelobjectRelatie AS DOR ON BO.Tid = DOR.BouwobjectTid INNER JOIN AlgObject AS DO ON DOR.DeelobjectTid = DO.Tid WHERE (BO.Pid=@ParamPid)";
                        Command.CommandText += " ORDER BY ";
                        string VeldNaam = TabellenCol[(int)DhDbTabellen.AlgObject].Velden[(int)DhDbTabelAlgObject.Fid].Naam;
                        SortKolom1 = "BO." + VeldNaam;
                        SortKolom2 = "DOR." + Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectTid].Naam;
                        SortKolom3 = "DO." + VeldNaam;
                        AantalVelden = 5;
                    }
                    else
                    {
                        Command.CommandText = "SELECT " + "DeelobjectRelatie.*" + " FROM DeelobjectRelatie";
                        Command.CommandText += " ORDER BY ";
                        SortKolom1 = Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.BouwobjectId].Naam;
                        SortKolom2 = Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId].Naam;
                        SortKolom3 = Tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectId].Naam;
                        AantalVelden = 3;
                    }

                    string SortTag1 = EvtGeconverteerdGuidDbVeld(SortKolom1, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(SortKolom2, ConverteerGuidsBijSorteren);
                    string SortTag3 = EvtGeconverteerdGuidDbVeld(SortKolom3, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag1 + "," + SortTag2 + "," + SortTag3 + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.OpbouwItemRelatie];
                    string SortKolom1;
                    string SortKolom2;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        Command.CommandText = "SELECT " + "AO.Fid AS AoFid, IT.Fid AS ItFid, OIR.*" + " FROM AlgObject AS AO INNER JOIN OpbouwItemRelatie AS OIR ON AO.Tid = OIR.BovenObjectTid INNER JOIN Item AS IT ON OIR.OpbouwItemTid = IT.Tid WHERE (AO.Pid=@ParamPid)";
                        Command.CommandText += " ORDER BY ";
                        DhDbTabel SortTabel1 = TabellenCol[(int)DhDbTabellen.AlgObject];
                        DhDbTabel SortTabel2 = TabellenCol[(int)DhDbTabellen.Item];
                        SortKolom1 = "AO." + SortTabel1.Velden[(int)DhDbTabelAlgObject.Fid].Naam;
                        SortKolom2 = "IT." + SortTabel2.Velden[(int)DhDbTabelItem.Fid].Naam;
                        AantalVelden = 9;
                    }
                    else
                    {
                        Command.CommandText = "SELECT " + "OpbouwItemRelatie.*" + " FROM OpbouwItemRelatie";
                        Command.CommandText += " ORDER BY ";
                        SortKolom1 = Tabel.Velden[(int)DhDbTabelOpbouwItemRelatie.BovenObjectId].Naam;
                        SortKolom2 = Tabel.Velden[(int)DhDbTabelOpbouwItemRelatie.OpbouwItemId].Naam;
                        AantalVelden = 7;
                    }

                    string SortTag1 = EvtGeconverteerdGuidDbVeld(SortKolom1, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(SortKolom2, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag1 + "," + SortTag2 + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.OpbouwRelatie];
                    string SortKolom1;
                    string SortKolom2;
                    string SortKolom3;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        Command.CommandText = "SELECT " + "AOUP.Fid AS AoUpFid, IT.Fid AS ItFid, AODN.Fid AS AoDnFid, ORL.*" + " FROM AlgObject AS AOUP INNER JOIN OpbouwRelatie AS ORL ON AOUP.Tid = ORL.BovenObjectTid INNER JOIN Item AS IT ON ORL.OpbouwItemTid = IT.Tid INNER JOIN AlgObject AS AODN ON ORL.OnderBouwobjectTid = AODN.Tid WHERE (AOUP.Pid=@ParamPid)";
                        Command.CommandText += " ORDER BY ";
                        DhDbTabel SortTabel1 = TabellenCol[(int)DhDbTabellen.AlgObject];
                        DhDbTabel SortTabel2 = TabellenCol[(int)DhDbTabellen.Item];
                        string VeldNaam = SortTabel1.Velden[(int)DhDbTabelAlgObject.Fid].Naam;
                        SortKolom1 = "AOUP." + VeldNaam;
                        SortKolom2 = "IT." + SortTabel2.Velden[(int)DhDbTabelItem.Fid].Naam;
                        SortKolom3 = "AODN." + VeldNaam;
                        AantalVelden = 8;
                    }
                    else
                    {
                        Command.CommandText = "SELECT " + "OpbouwRelatie.*" + " FROM OpbouwRelatie";
                        Command.CommandText += " ORDER BY ";
                        SortKolom1 = Tabel.Velden[(int)DhDbTabelOpbouwRelatie.BovenObjectId].Naam;
                        SortKolom2 = Tabel.Velden[(int)DhDbTabelOpbouwRelatie.OpbouwItemId].Naam;
                        SortKolom3 = Tabel.Velden[(int)DhDbTabelOpbouwRelatie.OnderBouwobjectId].Naam;
                        AantalVelden = 5;
                    }
                    string SortTag1 = EvtGeconverteerdGuidDbVeld(SortKolom1, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(SortKolom2, ConverteerGuidsBijSorteren);
                    string SortTag3 = EvtGeconverteerdGuidDbVeld(SortKolom3, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag1 + "," + SortTag2 + "," + SortTag3 + ";";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

#if SPDB_MERKTABELLEN
                if (!KluDb.IsMultiPartitieDb)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DataModel.eImpTabel.MerkBos];
                    DhDbVeld KolomNaam = Tabel.Velden[0];
                    string SortTag = EvtGeconverteerdGuidDbVeld(KolomNaam.Naam, ConverteerGuidsBijSorteren);
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + SortTag + ";";
                    KluDb.QueryLeesSerieStart(Command, 3);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                if (!KluDb.IsMultiPartitieDb)
                {
                    DhDbTabel Tabel = TabellenCol[(int)DataModel.eImpTabel.Hprbots];
                    DhDbVeld KolomNaam1 = Tabel.Velden[(int)DataModel.imp_eHprbots.AlgObjectId];
                    DhDbVeld KolomNaam2 = Tabel.Velden[(int)DataModel.imp_eHprbots.BotsTid];
                    string SortTag1 = EvtGeconverteerdGuidDbVeld(KolomNaam1.Naam, ConverteerGuidsBijSorteren);
                    string SortTag2 = EvtGeconverteerdGuidDbVeld(KolomNaam2.Naam, ConverteerGuidsBijSorteren);
                    Command.CommandText = "SELECT * FROM " + Tabel.Naam + " ORDER BY " + SortTag1 + "," + SortTag2 + ";";
                    KluDb.QueryLeesSerieStart(Command, 2);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }
#endif

                {
                    DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.NlsfbIcode];
                    string SortTag;
                    byte AantalVelden;

                    if (KluDb.IsMultiPartitieDb)
                    {
                        // By default only NLSFB codes whose object exists are dumped; a second
                        // sort on the code keeps equal-object rows in a fixed order.
                        Command.CommandText = FYSIEKE_DB_DUMP_INCL_FOUTE_NLSFBS ?
                            "SELECT NSFB.* FROM NlsfbIcode AS NSFB WHERE (NSFB.Pid=@ParamPid) ORDER BY " :
                            "SELECT " + "NSFB.*" + " FROM AlgObject AS AO INNER JOIN NlsfbIcode AS NSFB ON AO.Fid = NSFB.AlgObjectFid AND AO.Pid = NSFB.Pid WHERE (NSFB.Pid=@ParamPid) ORDER BY ";
                        DhDbVeld KolomNaam = Tabel.Velden[(int)DhDbTabelNlsfbIcode.AlgObjectFid];
                        SortTag = "NSFB." + KolomNaam.Naam;
                        AantalVelden = 4;
                    }
                    else
                    {
                        Command.CommandText = FYSIEKE_DB_DUMP_INCL_FOUTE_NLSFBS ?
                            "SELECT NSFB.* FROM NlsfbIcode AS NSFB ORDER BY " :
                            "SELECT " + "NSFB.*" + " FROM AlgObject AS AO INNER JOIN NlsfbIcode AS NSFB ON AO.Id = NSFB.AlgObjectId ORDER BY ";
                        DhDbVeld KolomNaam = Tabel.Velden[(int)DhDbTabelNlsfbIcode.AlgObjectId];
                        SortTag = "NSFB." + KolomNaam.Naam;
                        AantalVelden = 3;
                    }
                    string SortTag1 = EvtGeconverteerdGuidDbVeld(SortTag, ConverteerGuidsBijSorteren);
                    Command.CommandText += SortTag1 + ", NSFB.NlsfbIcode;";

                    KluDb.QueryLeesSerieStart(Command, AantalVelden);
                    MaakDbTabelDump(Tabel.Naam, KluDb, SW);
                }

                // Removes the partition parameter so the shared command can be reused without it.
                if (KluDb.IsMultiPartitieDb)
                    Command.Parameters.Clear();

                TimeSpan Te1 = DateTime.Now - StartTijd;
                string Te1PadMetNaam = KluDb.GeefDbFysiekPad();
                DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.MaakDbPartitieDump,
                    DhDbTools.Bool2String(ConverteerGuidsBijSorteren), StartTijd, Te1, Te1PadMetNaam, null, -1);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("OPDHEALTCH_MKDBDUMP_EXCEP", DhDbLogSeverity.Light, "Maken database-dump faalt", Ex);
            }
            finally
            {
                if (SW != null)
                    SW.Close();
            }

            DhDbLog.LogTrace("OPDHEALTCH_MKDBDUMP_END", DhDbLogSeverity.Forced,
                "Klaar maken database-dump");
        }

        //--------------------------
        // MaakDbTabelDump
        //--------------------------
        private static void MaakDbTabelDump(string TabelNaam, DhDbKluisDatabase KluDb, StreamWriter SW)
        {
            DhDbLog.LogTrace("OPDHEALTCH_MKDBTABDUMP_START", DhDbLogSeverity.Forced,
                "Start dumpen tabel: " + TabelNaam);
            SW.WriteLine("Start tabel " + TabelNaam);

            int RecordNummer = 0;
            while (true)
            {
                object[] Velden = KluDb.QueryLeesSerieRecord();
                // A null record marks the end of the result series.
                if (Velden == null)
                    break;

                RecordNummer++;
                MaakDbTabelRecordDump(Velden, TabelNaam, RecordNummer, SW);
            }

            // The series must be stopped before the next table's query starts on the same command.
            KluDb.QueryLeesSerieStop();
            SW.WriteLine("Einde tabel " + TabelNaam + ": " + RecordNummer.ToString() + " records");
            DhDbLog.LogTrace("OPDHEALTCH_MKDBTABDUMP_EIND", DhDbLogSeverity.Forced,
                "Klaar dumpen tabel: " + TabelNaam + " met " + RecordNummer.ToString() + " records");
        }

        //--------------------------
        // MaakDbTabelRecordDump
        //--------------------------
        private static void MaakDbTabelRecordDump(object[] Velden, string TabelNaam,
            int RecordNummer, StreamWriter SW)
        {
            StringBuilder LogStrComp = null;
            StringBuilder BytesStr = null;
            if (FYSIEKE_DB_DUMP_VERBOSE)
                SW.WriteLine("Tabel " + TabelNaam + " record " + RecordNummer.ToString());
            else
                LogStrComp = new StringBuilder("|");

            for (int I = 0; I < Velden.Length; I++)
            {
                object Veld = Velden[I];
                // DBNull is written as NILL so empty fields stay visible in the compact and
                // verbose formats.
                if (Veld is DBNull)
                {
                    if (FYSIEKE_DB_DUMP_VERBOSE)
                        SW.WriteLine(I.ToString() + "\t" + "NILL");
                    else
                        LogStrComp.Append("NILL|");
                }
                else
                {
                    string LogStr;
                    if (Veld is bool)
                    {
                        LogStr = DhDbTools.Bool2String((bool)Veld);
                    }
                    else if (Veld is DateTime)
                    {
                        // "G" gives a date and time without fractions of a second, so both dumps
                        // of a round trip format them alike.
                        LogStr = ((DateTime)Veld).ToString("G");
                    }
                    else if (Veld is byte[])
                    {
                        if (BytesStr == null)
                            BytesStr = new StringBuilder();
                        DhDbTools.ByteArrayToStringBuilder((byte[])Veld, BytesStr);
                        LogStr = BytesStr.ToString();
                        // One builder is reused for all byte fields of a record and cleared after
                        // each use.
                        BytesStr.Clear();
                    }
                    else
                        LogStr = Veld.ToString();

                    if (FYSIEKE_DB_DUMP_VERBOSE)
                    {
                        string TypeStr = Veld.GetType().ToString();
                        // Drops the "System." prefix; for example System.Int32 becomes Int32.
                        if (TypeStr.StartsWith("System."))
                            TypeStr = TypeStr.Substring(7);
                        SW.WriteLine(I.ToString() + "\t" + TypeStr + "\t" + "[" + LogStr + "]");
                    }
                    else
                        LogStrComp.Append(LogStr + "|");
                }
            }

            if (!FYSIEKE_DB_DUMP_VERBOSE)
                SW.WriteLine(LogStrComp.ToString());
        }

        //--------------------------
        // BereidHcAdminVoor
        //--------------------------
        private static void BereidHcAdminVoor(DhDbKluisDatabase DB, DbCommand Command, out bool DoeTests,
            out int CurHcNummer)
        {
            // LogAssert(false) marks this admin path as unsupported; it is reached only when
            // DOE_DEFAULT_HEALTHCHECKS is on.
            DhDbLog.LogAssert(false, "OPDHEALTCH_BRDHCADMVR_NIETONDERSTEUND");

            DoeTests = false;
            CurHcNummer = 0;

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel HcAdminTbl = TabellenCol[(int)DhDbTabellen.HealthCheck];
            DhDbVeld Hcid = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.Nummer];
            DhDbVeld HcEnd = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.EindTijd];

            DhDbTabel HcResultaatTbl = TabellenCol[(int)DhDbTabellen.HealthCheckTest];
            DhDbVeld ResultaatId = HcResultaatTbl.Velden[(int)DhDbTabelHealthCheckTest.HealthCheckNr];

            Command.CommandText = "select max(" + Hcid.Naam + ") from " + HcAdminTbl.Naam + ";";
            object Obj = DB.QueryLeesScalar(Command);

            // An empty admin table means no check has run yet, so all old results are removed and
            // the tests run.
            if (Obj == null || Obj is DBNull)
            {
                // Er was geen healthcheck actief, alles resetten
                DhDbLog.LogTrace("OPDHEALTCH_BRDHCADMVR_CLEAR", DhDbLogSeverity.Debug,
                    "Oude healthcheck-admin opruimen");

                Command.CommandText = "delete from " + HcResultaatTbl.Naam + ";";
                DB.QueryNietLeesNietMarkerenAlsWijziging(Command);

                Command.CommandText = "delete from " + HcAdminTbl.Naam + ";";
                DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
                DoeTests = true;
            }
            else
            {
                // Check of huidige healthcheck al aan de gang is
                CurHcNummer = (Int32)Obj;
                Command.CommandText = "select " + HcEnd.Naam + " from " + HcAdminTbl.Naam +
                    " where " + Hcid.Naam + " = " + CurHcNummer.ToString() + ";";
                Obj = DB.QueryLeesScalar(Command);

                if (Obj == null || Obj is DBNull)
                {
                    DhDbLog.LogTrace("OPDHEALTCH_BRDHCADMVR_NOEND", DhDbLogSeverity.Debug,
                        "Laatste healthcheck: " + CurHcNummer.ToString() + " niet geeindigd, zal herhalen");
                    DoeTests = true;
                }
                else if ((DateTime)Obj < DateTime.Today)
                {
                    DhDbLog.LogTrace("OPDHEALTCH_BRDHCADMVR_TEOUD", DhDbLogSeverity.Debug,
                        "Laatste healthcheck: " + CurHcNummer.ToString() + " is te oud, zal herhalen");
                    DoeTests = true;
                }
                else
                {
                    DhDbLog.LogTrace("OPDHEALTCH_BRDHCADMVR_OK", DhDbLogSeverity.Debug,
                        "Laatste healthcheck: " + CurHcNummer.ToString() + " is jong, zal niet herhalen");
                }

                // Actie: Oude healthchecks opruimen
                int OpruimNummer = CurHcNummer - N_BEWAAR_HC + 1;
                Command.CommandText = "delete from " + HcResultaatTbl.Naam + " where " + ResultaatId.Naam + " < " + OpruimNummer.ToString() + ";";
                int ResultaatRijen = DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
                Command.CommandText = "delete from " + HcAdminTbl.Naam + " where " + Hcid.Naam + " < " + OpruimNummer.ToString() + ";";
                int HcRijen = DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
                if (HcRijen != 0 || ResultaatRijen != 0)
                {
                    DhDbLog.LogTrace("OPDHEALTCH_BRDHCADMVR_OPRUIM", DhDbLogSeverity.Debug,
                        "Oude healthchecks opgeruimd: #" + HcRijen.ToString() + ",#tests=" + ResultaatRijen.ToString());
                }
            }

            // The returned number is the next free one, for the run that starts now.
            CurHcNummer++;
        }

        //--------------------------
        // HcAdminStart
        //--------------------------
        private static void HcAdminStart(DhDbKluisDatabase DB, DbCommand Command, int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_HCADMSTRT_NIETONDERSTEUND");

            DateTime HealthCheckStart = DateTime.Now;

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel HcAdminTbl = TabellenCol[(int)DhDbTabellen.HealthCheck];
            DhDbVeld HcIdVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.Nummer];
            DhDbVeld StartVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.StartTijd];
            DhDbVeld EindVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.EindTijd];

            DhDbLog.LogTrace("OPDHEALTCH_HCADMSTRT_START", DhDbLogSeverity.Debug,
                "Healthcheck " + CurHcNummer.ToString() + " start");
            Command.CommandText = "insert into " + HcAdminTbl.Naam + "(" + HcIdVeld.Naam + "," +
                StartVeld.Naam + "," + EindVeld.Naam + ") values ('" + CurHcNummer.ToString() +
                "','" + HealthCheckStart.ToString() + "',null);";
            DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
        }

        //--------------------------
        // HcAdminEind
        //--------------------------
        private static void HcAdminEind(DhDbKluisDatabase DB, DbCommand Command, int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_HCADMEND_NIETONDERSTEUND");

            DateTime HealthCheckEnd = DateTime.Now;

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel HcAdminTbl = TabellenCol[(int)DhDbTabellen.HealthCheck];
            DhDbVeld HcIdVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.Nummer];
            DhDbVeld EindVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheck.EindTijd];

            DhDbLog.LogTrace("OPDHEALTCH_HCADMEND_EIND", DhDbLogSeverity.Debug,
                "Healthcheck " + CurHcNummer.ToString() + " einde");
            Command.CommandText = "update " + HcAdminTbl.Naam + " set " + EindVeld.Naam + " = '" +
                HealthCheckEnd.ToString() + "' where " + HcIdVeld.Naam + " = " + CurHcNummer.ToString() +
                ";";
            DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
        }

        //--------------------------
        // HcAdminResultaat
        //--------------------------
        private static void HcAdminResultaat(DhDbKluisDatabase DB, DbCommand Command, int CurHcNummer,
            DhDbHealthCheckTest Test, string TestNaam, int Resultaat)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_HCADMRES_NIETONDERSTEUND");

            DhDbLog.LogAssert(!string.IsNullOrEmpty(TestNaam), "OPDHEALTCH_ADMRES_NOTSTNAM");

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel HcAdminTbl = TabellenCol[(int)DhDbTabellen.HealthCheckTest];
            DhDbVeld HcIdVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheckTest.HealthCheckNr];
            DhDbVeld TestVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheckTest.TestNr];
            DhDbVeld TestNaamVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheckTest.Naam];
            DhDbVeld ResultaatVeld = HcAdminTbl.Velden[(int)DhDbTabelHealthCheckTest.Resultaat];

            int TestAsInt = (int)Test;
            DhDbLog.LogTrace("OPDHEALTCH_HCADMRES_RES", DhDbLogSeverity.Debug,
                "Healthchecktest " + TestAsInt.ToString() + ":" + TestNaam + " heeft resultaat " + Resultaat.ToString());
            string S = "insert into " + HcAdminTbl.Naam + "(" + HcIdVeld.Naam + "," + TestVeld.Naam +
                "," + TestNaamVeld.Naam + "," + ResultaatVeld.Naam + ") values ('" +
                CurHcNummer.ToString() + "',";
            // Single quotes in the test name are doubled to stay valid inside the SQL string
            // literal.
            string TestNaamSql = (TestNaam ?? string.Empty).Replace("'", "''");
            Command.CommandText = S + "'" + TestAsInt.ToString() + "','" + TestNaamSql + "','" +
                Resultaat.ToString() + "');";
            DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
        }

        //--------------------------------------------------------------------------------
        // VoerHcQueriesUit
        //--------------------------------------------------------------------------------
        private void VoerHcQueriesUit(DhDbKluisDatabase DB, DbCommand Command, int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_VRHCQRU_NIETONDERSTEUND");

            ControleerItemTypenVanEigenschapTabel(DB, Command, CurHcNummer);
            ControleerItemTypenVanDoRelTabel(DB, Command, CurHcNummer);
            ControleerItemTypenVanOpbouwRelTabel(DB, Command, CurHcNummer);
        }

        //--------------------------
        // ControleerItemTypen
        //--------------------------
        private void ControleerItemTypen(DhDbKluisDatabase DB, DbCommand Command, int CurHcNummer,
            DhDbTabel Tabel, string TabelItemIdVeld, string ItemTypeSetStr, DhDbHealthCheckTest HcTest,
            string TestNaam)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_CTRITMTP_NIETONDERSTEUND");

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel ItemTabel = TabellenCol[(int)DhDbTabellen.Item];
            string ItemIdTag = ItemTabel.Naam + "." + ItemTabel.Velden[(int)DhDbTabelItem.Id].Naam;
            string ItemTypeTag = ItemTabel.Naam + "." + ItemTabel.Velden[(int)DhDbTabelItem.ItemType].Naam;

            // Let op geen DISTINCT in COUNT in onderstaande String
            string P1 = "SELECT COUNT(*) FROM " + ItemTabel.Naam + "," + Tabel.Naam;
            string P2 = " WHERE " + ItemIdTag + " = " + TabelItemIdVeld + " AND " +
                ItemTypeTag + " NOT IN (" + ItemTypeSetStr + ");";
            string S = P1 + P2;

            Command.CommandText = S;
            int Rijen = DB.QueryLeesScalarInt(Command);
            if (Rijen != 0)
            {
                string DbpStr = MemDbpManager.DBPartitie.KluisObjectNrTagDefault;
                PasErrorStatistiekenAan(Rijen);
                DhDbLog.LogError("OPDHEALTCH_CTRITMTP_FAAL", DhDbLogSeverity.Silent,
                    DbpStr + " Healtcheck faalt: " + TestNaam + ",#" + Rijen.ToString());
            }

            HcAdminResultaat(DB, Command, CurHcNummer, HcTest, TestNaam, Rijen);
        }

        //--------------------------
        // ControleerItemTypenVanEigenschapTabel
        //--------------------------
        private void ControleerItemTypenVanEigenschapTabel(DhDbKluisDatabase DB, DbCommand Command,
            int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_CTRITMTPVEIGT_NIETONDERSTEUND");

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.Eigenschap];
            string TabelItemIdVeld = Tabel.Naam + "." +
                TabellenCol[(int)DhDbTabellen.Eigenschap].Velden[(int)DhDbTabelEigenschap.EigenschapItemId].Naam;
            string ItemTypeSetStr = "1,2";
            ControleerItemTypen(DB, Command, CurHcNummer, Tabel, TabelItemIdVeld, ItemTypeSetStr,
                DhDbHealthCheckTest.EigensMetFoutItemType, "Eigenschappen met fout ItemType");
        }

        //--------------------------
        // ControleerItemTypenVanDoRelTabel
        //--------------------------
        private void ControleerItemTypenVanDoRelTabel(DhDbKluisDatabase DB, DbCommand Command,
            int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_CTRITMTPVDORLT_NIETONDERSTEUND");

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.DeelobjectRelatie];
            string TabelItemIdVeld = Tabel.Naam + "." +
                TabellenCol[(int)DhDbTabellen.DeelobjectRelatie].Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId].Naam;
            string ItemTypeSetStr = "3";
            ControleerItemTypen(DB, Command, CurHcNummer, Tabel, TabelItemIdVeld, ItemTypeSetStr,
                DhDbHealthCheckTest.DoRelMetFoutItemType, "DeelobjectRelaties met fout ItemType");
        }

        //--------------------------
        // ControleerItemTypenVanOpbouwRelTabel
        //--------------------------
        private void ControleerItemTypenVanOpbouwRelTabel(DhDbKluisDatabase DB, DbCommand Command,
            int CurHcNummer)
        {
            DhDbLog.LogAssert(false, "OPDHEALTCH_CTRITMTPVOPBRLT_NIETONDERSTEUND");

            List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
            DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.OpbouwRelatie];
            string TabelItemIdVeld = Tabel.Naam + "." +
                TabellenCol[(int)DhDbTabellen.OpbouwRelatie].Velden[(int)DhDbTabelOpbouwRelatie.OpbouwItemId].Naam;
            string ItemTypeSetStr = "4,5";
            ControleerItemTypen(DB, Command, CurHcNummer, Tabel, TabelItemIdVeld, ItemTypeSetStr,
                DhDbHealthCheckTest.OpbouwRelMetFoutItemType, "OpbouwRelaties met fout ItemType");
        }

        //--------------------------
        // SpecialQueries
        //--------------------------
        private static void SpecialQueries(DhDbKluisDatabase DB, DbCommand Command)
        {
            DhDbLog.LogTrace("OPDHEALTCH_SPCQRY_START", DhDbLogSeverity.Forced,
                               "Speciale queries start");

            DhDbLog.LogTrace("OPDHEALTCH_SPCQRY_EIND", DhDbLogSeverity.Forced,
                               "Speciale queries einde");
        }

        //--------------------------
        // AanpassenKlasseIdsIvmMagazijn2OBSOLETE
        //--------------------------
        private static void AanpassenKlasseIdsIvmMagazijn2OBSOLETE(DhDbKluisDatabase DB, DbCommand Command)
        {
            List<string> Queries = new List<string>();
            for (int I = 0; I < Queries.Count; I++)
            {
                Command.CommandText = Queries[I];
                DhDbLog.LogTrace("OPDHEALTCH_SPCQRY_OPDR", DhDbLogSeverity.Forced,
                    "Speciale queries " + I.ToString() + ": uitvoeren: " + Queries[I]);
                DB.QueryNietLeesNietMarkerenAlsWijziging(Command);
            }
        }

        //--------------------------
        // ProefDeSpDatabase
        //--------------------------
        private void ProefDeSpDatabase(DhDbKluisDatabase DB, DbCommand Command)
        {
            // The total object count is logged only for a single-partition database.
            if (!MemDbpManager.IsMultiPartitieDb)
            {
                List<DhDbTabel> TabellenCol = DhDbDataManager.DataModel().Tabellen;
                DhDbTabel Tabel = TabellenCol[(int)DhDbTabellen.AlgObject];

                string Query = "SELECT COUNT(*) FROM " + Tabel.Naam + ";";
                Command.CommandText = Query;

                int Getal = DB.QueryLeesScalarInt(Command);
                string DbpStr = MemDbpManager.DBPartitie.Database.KluisObjectNrTagDefault;

                DhDbLog.LogTrace("OPDHEALTCH_PROEFSPDB_AANT", DhDbLogSeverity.Forced,
                    DbpStr + " Aantal AlgObjecten in gehele SPDB is " + Getal.ToString());
            }
        }

        //--------------------------
        // PasErrorStatistiekenAan
        //--------------------------
        private void PasErrorStatistiekenAan(int AantError)
        {
            // Zero or negative counts leave the statistics unchanged.
            if (AantError > 0)
            {
                ErIsGefaald = true;
                FaalTestTellers++;
                FaalObjectTellers += AantError;
            }
        }

        //--------------------------
        // GeefHulpDbDirPad
        //--------------------------
        internal static string GeefHulpDbDirPad(DhDbKluisDatabase db, string HulpDbNaam)
        {
            bool DMinus1IsVerplicht = false;

            string DirPad = db.GeefSpecifiekPad(LorsaLin.DhConfiguratie.PadType.Verschilgegevens, false, null);
            if (DirPad == null)
            {
                // Always false here, so a missing difference path falls back to the database
                // directory.
                if (DMinus1IsVerplicht)
                    throw new DhDbException("OPDHEALTCH_GHLPDBDRPD_PAD1ERR", DhDbLogSeverity.Severe,
                        "Voor " + HulpDbNaam + ": kan pad 1 niet bepalen", null);

                DirPad = db.DbDirPad;
                DhDbLog.LogTrace("OPDHEALTCH_GHLPDBDRPD_PAD2NOT1", DhDbLogSeverity.Forced,
                    "Voor " + HulpDbNaam + ": gebruik pad 2 ipv pad 1: [" + DirPad + "]");
            }
            else
                DhDbLog.LogTrace("OPDHEALTCH_GHLPDBDRPD_PAD1", DhDbLogSeverity.Forced,
                    "Voor " + HulpDbNaam + ": gebruik pad 1: [" + DirPad + "]");

            return DirPad;
        }

        //--------------------------
        // LeesPartitieInEnDoeHealthCheck
        //--------------------------
        internal void LeesPartitieInEnDoeHealthCheck(DhDbDBPartitie Partitie)
        {
            DhDbLog.LogTrace("OPDHEALTCH_LSPRTEDHC_START", DhDbLogSeverity.Forced,
                "Ga Partitie inlezen en HC doen, DBP=" + Partitie.LogTag);

            DhDbMemDbpManager MemDbp = Partitie.MemDbpManager;
            DhDbKluisDatabase KluDb = Partitie.Database.DatabaseManager.KluisDatabase;

            Initialiseer();

            // The database is put on standby before reading and cleaned up afterwards; on a forced
            // exit RuimOp and Beeindig are not called.
            KluDb.Standby();

            BewerkDatabase(KluDb, MemDbp);

            KluDb.RuimOp();

            Beeindig();
        }
    }
}
