/*
 * Static entry point of the data layer. Most public calls take the shared
 * DhDbDataManager.LOCK_OBJECT monitor and check through CheckRandvoorwaarden that a user is logged
 * in. They then hand the work to the user, partition-group, search-session, database, partition or
 * database-set classes, and wrap any failure in a DhDbException with a DTKLMAN_ tag. Callers build
 * database specs (SQL Server, single-kind file or ranked file) from shared kind-spec instances and
 * pass them into the open and clone calls; the allowed-kind tables filled by the static
 * constructor are consulted through CheckDbSoortenToegestaan. The single-partition convenience
 * methods chain a database open, a partition open and cleanup on failure, and pass messages
 * through Oude_BCB_API_actief and DhDbException.HealthCheckForcedExit. Internal helpers turn a
 * group or partition id plus a level into one partition and run commands against it.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
namespace DhDbData
{
    public static class DhDbKluis2Manager
    { // static class DhDbKluis2Manager

        // **** INTERNAL CONSTS ****
        internal const ushort DB_MODUS_ENCODING = 0x0000; // Alleen versie in eerste 2 chars.
        internal const ushort PARTITIE_MODUS_ENCODING = 0x0000; // Alleen versie in eerste 2 chars.
        internal const ushort BINFILE_MODUS_ENCODING = 0x0000; // Alleen versie in eerste 2 chars.

        /// <summary>
        /// Marker value -1 for signed-short mode fields, as opposed to the unsigned encoding and
        /// version constants around it.
        /// </summary>
        internal const short MODUS_ENCODING_QUATANO = -1; // Niet van toepassing.

        // Versies binFile en CurrentDbKluisVersie zijn nu los gekoppeld.
        // De binFile-versie wordt voortaan alleen verhoogd als de fileinhoud min of meer hetzelfde blijft,
        // bijv. doordat een nieuwe filter-observeerbaar aan het einde van een reeks toegevoegd wordt, maar een bestaande filterobs
        // in de regel vastgehouden wordt.
        // Dus alleen niveau-1-compatibel.
        internal const string BINFILE_MODUS = "0";

        // De CurrentDbKluisVersie blijft (twee niveaus van) backward compatible, dus wordt verhoogd bij elke structuurwijziging.

        internal const ushort CURRENT_DB_MODUS_VERSIE = 0x00;
        internal const ushort CURRENT_PARTITIE_MODUS_VERSIE = 0x00;
        internal const ushort CURRENT_BINFILE_MODUS_VERSIE = 0x00;

        /// <summary>
        /// Defined from MODUS_ENCODING_QUATANO instead of a literal, so both constants stay -1
        /// together if the marker changes.
        /// </summary>
        internal const short CURRENT_DB_MODUS_QUATANO = MODUS_ENCODING_QUATANO;

        /// <summary>
        /// Hex digits in ascending order, so HEX_ALFABET[v] is the digit for a nibble value v from
        /// 0 to 15. For example, HEX_ALFABET[12] is 'C' and HEX_ALFABET[0] is '0'.
        /// </summary>
        internal const string HEX_ALFABET = "0123456789ABCDEF";

        // Database modus bits.

        // DB-stop-bijdragen
        internal const byte DB_MODUS_STOP = 0x08;

        // DB-readonly-bijdragen
        internal const byte DB_MODUS_READONLY = 0x04;

        // Databasepartitie modus bits.

        // DBP-stop-bijdragen
        internal const byte PARTITIE_MODUS_STOP = 0x08;

        // DBP-readonly-bijdragen
        internal const byte PARTITIE_MODUS_READONLY = 0x04;

        // DBP-CYLEBEX-INFO-AANWEZIG: Modusbit-1 is bedoeld om aan te geven dat de partitie-modusstring
        // CYLEBEX-info bevat.
        internal const byte PARTITIE_MODUS_CYLEBEX_INFO_AANWEZIG = 0x01;

        // Binaire-file-modus bits.

        // BinFile-stop-bijdragen.
        internal const byte BINFILE_MODUS_STOP = 0x08;

        // BinFile-readonly-bijdragen.
        internal const byte BINFILE_MODUS_READONLY = 0x04;

        // Aantal bekende DhDbDatabaseSoort-waarden.
        internal static readonly Int32 AANT_DB_SOORTEN = Enum.GetValues(typeof(eDhDbDatabaseSoort)).Length - 1;

        // **** STATIC FIELDS ****
        public static readonly DhDbDatabaseSoortSpecAccess DATABASE_SOORT_SPEC_ACCESS = new DhDbDatabaseSoortSpecAccess();
        /// <summary>
        /// Shared kind-spec instances that the single-partition open methods pick from instead of
        /// creating new ones. The BinFile and Access specs hold no state, so one instance serves
        /// every spec of that kind.
        /// </summary>
        public static readonly DhDbDatabaseSoortSpecBinFile DATABASE_SOORT_SPEC_BINFILE = new DhDbDatabaseSoortSpecBinFile();
        /// <summary>
        /// Two SQL Server CE instances that differ only in the file read-only flag passed to the
        /// constructor. Through CheckContext, the RO instance rejects any database spec that does
        /// not ask for read-only access, and both instances warn about or refuse multi-partition
        /// use.
        /// </summary>
        public static readonly DhDbDatabaseSoortSpecSqlServerCE DATABASE_SOORT_SPEC_SSCE_RW = new DhDbDatabaseSoortSpecSqlServerCE(false);
        public static readonly DhDbDatabaseSoortSpecSqlServerCE DATABASE_SOORT_SPEC_SSCE_RO = new DhDbDatabaseSoortSpecSqlServerCE(true);

        /// <summary>
        /// Lookup tables indexed by the byte value of eDhDbDatabaseSoort. Their length is
        /// AANT_DB_SOORTEN: the enum has six names (five concrete kinds plus Onbepaald = 255), and
        /// six minus one gives 5, so indices 0 (BinFile) to 4 (SQLite) exist and Onbepaald has no
        /// slot. AANT_DB_SOORTEN is declared above these arrays, and static field initialisers run
        /// in text order, so it is already 5 when the arrays are sized. Every entry starts false
        /// until the static constructor switches some on.
        /// </summary>
        internal static readonly Boolean[] DB_SOORTEN_TOEGESTAAN_VOOR_NIEUWE_DB = new Boolean[AANT_DB_SOORTEN];
        internal static readonly Boolean[] DB_SOORTEN_TOEGESTAAN_VOOR_BESTAANDE_DB = new Boolean[AANT_DB_SOORTEN];

        // De HealthCheck-opdracht moet door de manager zelf gedaan worden nadat het zelf de DB gereed gemaakt heeft.
        internal static DhDbOpdrachtHealthCheck HealthCheck = null;

        // Tijdelijke globale variabele. In oude BCB-API werden nogal wat DB-functies aangeroepen in de mpdb-levellink-code.
        // Dit geeft in backup-mode problemen met de controle op het toestaan van DbAccess in mutatie-modus.
        // Tot alle oude BCB-API-functies eruit zijn, wordt in die oude BCB-API-functies deze variabele aangezet.
        internal static Boolean Oude_BCB_API_actief = false;

        //********************************************************************
        //* CLASSES EN METHODS VOOR GEBRUIK VANUIT DHDBDATA OF DHDBBCB:
        //********************************************************************

#region MANAGER INITIALISATION/TERMINATION METHODS:

        //********************************************************************
        //* INITIALISATIE EN TERMINATIE VAN DE MANAGER:
        //********************************************************************
        static DhDbKluis2Manager() // class constructor
        {
            // Runs once, on the first access to any member of this class. By then all static field
            // initialisers have already run, including the kind-spec instances and the two
            // allowed-kind tables, because C# runs them before the static constructor body.
            DhDbDataManager.CheckInitialisatieIsGedaan();

            // New databases may only be SQL Server CE or SQL Server. BinFile, Access and SQLite
            // stay false in this table, so CheckDbSoortToegestaan throws for them when checked
            // against it.
            DB_SOORTEN_TOEGESTAAN_VOOR_NIEUWE_DB[(Int32)eDhDbDatabaseSoort.SqlServerCE] = true;
            DB_SOORTEN_TOEGESTAAN_VOOR_NIEUWE_DB[(Int32)eDhDbDatabaseSoort.SqlServer] = true;

            // Existing databases also allow BinFile. Example: a ranked spec listing BinFile and
            // then SSCE passes CheckDbSoortenToegestaan against this table, but fails against the
            // new-database table on its BinFile entry.
            DB_SOORTEN_TOEGESTAAN_VOOR_BESTAANDE_DB[(Int32)eDhDbDatabaseSoort.SqlServerCE] = true;
            DB_SOORTEN_TOEGESTAAN_VOOR_BESTAANDE_DB[(Int32)eDhDbDatabaseSoort.SqlServer] = true;
            DB_SOORTEN_TOEGESTAAN_VOOR_BESTAANDE_DB[(Int32)eDhDbDatabaseSoort.BinFile] = true;
        }

#endregion MANAGER INITIALISATION/TERMINATION METHODS:

#region MANAGER USER METHODS:

        /// <summary>
        /// Passes false to CheckRandvoorwaarden because logging in is the call made before any user
        /// exists, so the precondition never blocks here. Any failure, including one from
        /// DhDbUser2, is rethrown as DTKLMAN_LGINUSR_FAAL with the user name in brackets.
        /// </summary>
        public static Guid LoginUser(string UserNaam)
        {
            // The shared DhDbDataManager.LOCK_OBJECT serialises all manager calls. A C# lock can
            // be re-entered by the thread that owns it, and the convenience methods further down
            // rely on that when they call other locked manager methods while already holding it.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    CheckRandvoorwaarden(false, "login user");

                    return DhDbUser2.LoginUser(UserNaam);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_LGINUSR_FAAL", DhDbLogSeverity.Aal,
                    "Login user faalt: [" + UserNaam + "]", e);
                }
            } // lock
        }

        /// <summary>
        /// Also skips the user check, so a logout with no user present still reaches
        /// DhDbUser2.LogUitUser, and that call alone decides what happens.
        /// </summary>
        public static void LogUitUser()
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    CheckRandvoorwaarden(false, "loguit user");

                    DhDbUser2.LogUitUser();
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_LGUTUSR_FAAL", DhDbLogSeverity.Aal,
                    "Loguit user faalt", e);
                }
            } // lock
        }

        /// <summary>
        /// Unlike login and logout, this requires a logged-in user. With none, CheckRandvoorwaarden
        /// throws, and the caller sees DTKLMAN_GUSERNAM_ERROR wrapping DTKLMAN_CHKRNDVW_NOUSR;
        /// every other checked method follows the same wrapping pattern.
        /// </summary>
        public static string GeefUserNaam()
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    CheckRandvoorwaarden(true, "geef usernaam");

                    return DhDbUser2.GeefUserNaam();
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GUSERNAM_ERROR", DhDbLogSeverity.Aal,
                    "Fout in GeefUserNaam", e);
                }
            } // lock
        }

#endregion MANAGER USER METHODS:

#region KLUIS-2-MANAGER METHODS:

        //******************************************************************************************
        //* Methods voor het beheren van DatabasePartitieGroepen.
        //******************************************************************************************

        [Obsolete("Gebruik functie OpenDatabasePartitieGroep")]
        public static Guid OpenDatabaseGroep(string Naam, params Guid[] DatabaseIds)
        {
            // Obsolete: asserts with the DTKLMAN_OPNDBG_OBSOLETE tag, and if execution continues
            // it returns Guid.Empty without opening any group.
            DhDbLog.LogAssert(false, "DTKLMAN_OPNDBG_OBSOLETE");
            // Nooit hierachter komen.
            return Guid.Empty;
        }

        /// <summary>
        /// The trace runs before the user check, so the attempt is logged even when no user is
        /// logged in. The ZPids array goes unchanged to DhDbDBPartitieGroepSet, and the group id it
        /// returns can later be passed to the search-session methods as DbpGId.
        /// </summary>
        public static Guid OpenDatabasePartitieGroep(string DbpGNaam, params Guid[] ZPids)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNDBPG_TRSTRT", DhDbLogSeverity.Trace,
                        "Open DBPG [" + DbpGNaam + "]");

                    CheckRandvoorwaarden(true, "openen DatabasePartitieGroep");

                    return DhDbDBPartitieGroepSet.OpenDatabasePartitieGroep(DbpGNaam, ZPids);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNDBPG_FAAL", DhDbLogSeverity.Aal,
                    "Openen databasepartitiegroep faalt: [" + DbpGNaam + "]", e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie OpenDbPartitieGroepMetAlleDbPartities")]
        public static void OpenDatabaseGroepMetAlleDatabases(string Naam)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_OPNDBGADB_OBSOLETE"); // Nooit hierachter komen.
        }

        /// <summary>
        /// Instead of assembling a group from ids, this copies the super group under the name
        /// DbpGNaam through KopieerSuperDatabasePartitieGroep and returns the id that call yields.
        /// </summary>
        public static Guid OpenDbPartitieGroepMetAlleDbPartities(string DbpGNaam)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNDBPGADBP_TRSTRT", DhDbLogSeverity.Trace,
                        "Open DBPG [" + DbpGNaam + "] met alle DBPs");

                    CheckRandvoorwaarden(true, "openen DbPartitieGroep met alle DBPs");

                    return DhDbDBPartitieGroepSet.KopieerSuperDatabasePartitieGroep(DbpGNaam);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNDBPGADBP_FAAL", DhDbLogSeverity.Aal,
                    "Openen databasepartitiegroep met alle DBPs faalt: [" + DbpGNaam + "]", e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie CloseDatabasePartitieGroep")]
        public static void CloseDatabaseGroep(Guid Id)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_CLSDBG_OBSOLETE"); // Nooit hierachter komen.
        }

        /// <summary>
        /// Closes the group identified by DbpGId; failures are reported as DTKLMAN_CLSDBPG_FAAL
        /// with the group id in the message.
        /// </summary>
        public static void CloseDatabasePartitieGroep(Guid DbpGId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLSDBPG_TRSTRT", DhDbLogSeverity.Trace,
                        "Close DBPG " + DbpGId.ToString());

                    CheckRandvoorwaarden(true, "sluiten DatabasePartitieGroep");

                    DhDbDBPartitieGroepSet.CloseDatabasePartitieGroep(DbpGId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLSDBPG_FAAL", DhDbLogSeverity.Aal,
                    "Closen databasepartitiegroep faalt: " + DbpGId.ToString(), e);
                }
            } // lock
        }

        [Obsolete("Gebruik get-property SuperDatabasePartitieGroepId")]
        public static Guid SuperDatabaseGroepId
        {
            get
            {
                // Obsolete getter: asserts and then returns Guid.Empty if execution continues.
                DhDbLog.LogAssert(false, "DTKLMAN_SDBGID_OBSOLETE"); // Nooit hierachter komen.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// A property getter with the same lock, user check and error wrapping as the methods, so
        /// reading it with no user logged in throws DTKLMAN_SDBPGID_ERROR.
        /// </summary>
        public static Guid SuperDatabasePartitieGroepId
        {
            get
            {
                lock (DhDbDataManager.LOCK_OBJECT)
                {
                    try
                    {
                        CheckRandvoorwaarden(true, "getten Super-DatabasePartitieGroep-id");

                        return DhDbDBPartitieGroepSet.SuperDatabasePartitieGroepId;
                    }
                    catch (Exception e)
                    {
                        throw new DhDbException("DTKLMAN_SDBPGID_ERROR", DhDbLogSeverity.Aal,
                        "Fout in get-SuperDatabasePartitieGroepId", e);
                    }
                } // lock
            }
        }

        [Obsolete("Gebruik functie GeefDbPartitieIdsInDbPartitieGroep")]
        public static Guid[] GeefDatabaseIdsInDatabaseGroep(Guid DatabaseGroepId)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_GDBIDSIDBG_OBSOLETE"); // Nooit hierachter komen.
            return null;
        }

        /// <summary>
        /// Obsolete but still working: forwards to GeefZPidsInDbPartitieGroep, so it shares that
        /// method's lock, check and error tag.
        /// </summary>
        [Obsolete("Gebruik functie GeefZPidsInDbPartitieGroep")]
        public static Guid[] GeefDbPartitieIdsInDbPartitieGroep(Guid DbPartitieGroepId)
        {
            return GeefZPidsInDbPartitieGroep(DbPartitieGroepId);
        }

        /// <summary>
        /// Returns the open-partition ids (ZPids) of the group as DhDbDBPartitieGroepSet reports
        /// them; a lookup failure is rethrown with the group id in the message.
        /// </summary>
        public static Guid[] GeefZPidsInDbPartitieGroep(Guid DbpGId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    CheckRandvoorwaarden(true, "opvragen ZPID's in DbPartitieGroep");

                    return DhDbDBPartitieGroepSet.GeefZPidsInDbPartitieGroep(DbpGId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GDBPIDSIDBPG_ERROR", DhDbLogSeverity.Aal,
                        "Kan DbPartities bij DBPG=" + DbpGId.ToString() + " niet vinden", e);
                }
            } // lock
        }

        //******************************************************************************************
        //* Methods voor het beheren van Zoeksessies.
        //******************************************************************************************

        [Obsolete("Gebruik functie OpenZoekSessieInDbPartitieGroep")]
        public static Guid OpenZoekSessieInDatabasegroep(string Naam, Guid DatabaseGroepId)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_OZSIDBG1_OBSOLETE");
            return Guid.Empty; // Nooit hierachter komen.
        }

        [Obsolete("Gebruik functie OpenZoekSessieInDbPartitieGroep")]
        public static Guid OpenZoekSessieInDatabasegroep(string Naam, Guid DatabaseGroepId,
                                                            bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_OZSIDBG2_OBSOLETE");
            return Guid.Empty; // Nooit hierachter komen.
        }

        /// <summary>
        /// Short form: the two propagation flags and the two evaluation flags default to false. It
        /// goes through the full overload, so tracing, locking and checks are shared.
        /// </summary>
        public static Guid OpenZoekSessieInDbPartitieGroep(string ZsNaam, Guid DbpGId,
                                                            Boolean SkipArchiefBosZichtbaar, Boolean SkipArchiefBosOnzichtbaar)
        {
            return OpenZoekSessieInDbPartitieGroep(ZsNaam, DbpGId,
                                                    SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar,
                                                    false, false, false, false);
        }

        [Obsolete("Gebruik functie OpenZoekSessieInDbPartitieGroep")]
        public static Guid OpenZoekSessieInDatabasegroep(string Naam, Guid DatabaseGroepId, bool SkipArchiefBos)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_OZSIDBG3_OBSOLETE");
            return Guid.Empty; // Nooit hierachter komen.
        }

        [Obsolete("Gebruik functie OpenZoekSessieInDbPartitieGroep")]
        public static Guid OpenZoekSessieInDatabasegroep(string Naam, Guid DatabaseGroepId,
                                                            bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar,
                                                            bool PropageerVirginInBedrijfmodusAlleenDown,
                                                            bool PropageerVirginInBedrijfmodusAlleenDownSinglestep,
                                                            Boolean EvalueerReceptenVoorVerzamelenZoekMatchWaarden,
                                                            Boolean EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden
                                                            )
        {
            DhDbLog.LogAssert(false, "DTKLMAN_OZSIDBG4_OBSOLETE"); // Nooit hierachter komen.
            return Guid.Empty;
        }

        /// <summary>
        /// Full overload. The two archive-forest booleans are folded into one eDhDbSkipArchiefBos
        /// value by SkipArchiefBosBooleans2Enum, and the other four flags pass through unchanged.
        /// </summary>
        public static Guid OpenZoekSessieInDbPartitieGroep(string ZsNaam, Guid DbpGId,
                                                            Boolean SkipArchiefBosZichtbaar, Boolean SkipArchiefBosOnzichtbaar,
                                                            Boolean PropageerVirginInBedrijfmodusAlleenDown,
                                                            Boolean PropageerVirginInBedrijfmodusAlleenDownSinglestep,
                                                            Boolean EvalueerReceptenVoorVerzamelenZoekMatchWaarden,
                                                            Boolean EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden
                                                            )
        {
            // This conversion runs before the lock and outside the try, so an exception from it is
            // not wrapped in DTKLMAN_OPNZSDBPG_FAAL.
            DhDbZoekSessie2.eDhDbSkipArchiefBos SkipArchiefBos =
                DhDbZoekSessie2.SkipArchiefBosBooleans2Enum(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNZSDBPG_TRSTRT", DhDbLogSeverity.Trace,
                        "Open ZS [" + ZsNaam + "] in DBGP " + DbpGId.ToString() +
                        ", flags=" + DhDbTools.Bools2String(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar,
                        PropageerVirginInBedrijfmodusAlleenDown, PropageerVirginInBedrijfmodusAlleenDownSinglestep,
                        EvalueerReceptenVoorVerzamelenZoekMatchWaarden, EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden));

                    // The user check and the non-empty group-id check run inside the intern
                    // method, still under the lock, so their failures surface wrapped in
                    // DTKLMAN_OPNZSDBPG_FAAL.
                    return OpenZoekSessieInDbPartitieGroepIntern(ZsNaam, DbpGId, SkipArchiefBos,
                        PropageerVirginInBedrijfmodusAlleenDown, PropageerVirginInBedrijfmodusAlleenDownSinglestep,
                        EvalueerReceptenVoorVerzamelenZoekMatchWaarden,
                        EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNZSDBPG_FAAL", DhDbLogSeverity.Aal,
                    "Openen zoeksessie in DBPG faalt: [" + ZsNaam + "] DBPG=" + DbpGId.ToString(), e);
                }
            } // lock
        }

        /// <summary>
        /// Closes the search session ZsId through DhDbZoekSessie2Set; a failure names the session
        /// id.
        /// </summary>
        public static void CloseZoekSessie(Guid ZsId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLSZS_TRSTRT", DhDbLogSeverity.Trace,
                        "Close ZS " + ZsId.ToString());

                    CheckRandvoorwaarden(true, "sluiten ZoekSessie");

                    DhDbZoekSessie2Set.CloseZoekSessie(ZsId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLSZS_FAAL", DhDbLogSeverity.Aal,
                    "Closen zoeksessie faalt: " + ZsId.ToString(), e);
                }
            } // lock
        }

        /// <summary>
        /// Obsolete: returns false without any lookup, lock or user check.
        /// </summary>
        [Obsolete("Gebruik de void-functie met twee out-boolean parameters")]
        public static bool GeefZoekSessieSkipArchiefBos(Guid Id)
        {
            return false;
        }

        /// <summary>
        /// Reads the session's stored enum and splits it back into the two booleans with
        /// SkipArchiefBosEnum2Booleans, the inverse of the conversion used when a session is
        /// opened. The out values are only meaningful on success, because any failure throws.
        /// </summary>
        public static void GeefZoekSessieSkipArchiefBos(Guid ZsId, out Boolean SkipArchiefBosZichtbaar,
                                                                    out Boolean SkipArchiefBosOnzichtbaar)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    CheckRandvoorwaarden(true, "geef ZoekSessie SkipArchiefBos");

                    DhDbZoekSessie2.eDhDbSkipArchiefBos SkipArchiefBos =
                        DhDbZoekSessie2Set.GeefZoekSessieSkipArchiefBos(ZsId);

                    DhDbZoekSessie2.SkipArchiefBosEnum2Booleans(SkipArchiefBos,
                        out SkipArchiefBosZichtbaar, out SkipArchiefBosOnzichtbaar);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFZSSKARBO_FAAL", DhDbLogSeverity.Aal,
                    "Opvragen zoeksessie SkipArchiefBos faalt: " + ZsId.ToString(), e);
                }
            } // lock
        }

        /// <summary>
        /// Obsolete single-flag form: sets the visible and the invisible archive-forest flag to the
        /// same value.
        /// </summary>
        [Obsolete("Gebruik functie met twee boolean parameters i.p.v. één.")]
        public static void ZetZoekSessieSkipArchiefBos(Guid Id, Boolean SkipArchiefBos)
        {
            ZetZoekSessieSkipArchiefBos(Id, SkipArchiefBos, SkipArchiefBos);
        }

        public static void ZetZoekSessieSkipArchiefBos(Guid ZsId, Boolean SkipArchiefBosZichtbaar, Boolean SkipArchiefBosOnzichtbaar)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    // Hoeft niet gelockt te zijn, maar voor de netheid toch.
                    CheckRandvoorwaarden(true, "zet ZoekSessie SkipArchiefBos");

                    // Unlike opening, setting passes the two booleans to DhDbZoekSessie2Set as
                    // they are, without converting them to the enum here.
                    DhDbZoekSessie2Set.ZetZoekSessieSkipArchiefBos(ZsId, SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_ZTZSSKARBO_FAAL", DhDbLogSeverity.Aal,
                    "Zetten zoeksessie SkipArchiefBos faalt: " + ZsId.ToString(), e);
                }
            } // lock
        }

        //******************************************************************************************
        //* Methods voor het beheren van Databases.
        //******************************************************************************************

        [Obsolete("Gebruik functie OpenBestaandeSinglePartitieDatabaseEnPartitie of OpenNieuweSinglePartitieFileDatabaseEnPartitie")]
        public static Guid OpenDatabase(string Naam, string DbPad, bool BinFileVoorkeur, bool VoorkeurIsEis,
                                        bool MagNieuweDbMaken, bool WilAlleenLezen, bool FileIsReadOnly,
                                        Boolean ZoekModus, DhDbKluis2Manager.DhDbDatabaseType DatabaseType,
                                        Int32 PlekInSuperDatabaseGroep, out bool IsBinFile, out bool StartMetNieuweDb,
                                out bool MagAlleenLezen)
        {
            // The out parameters must be assigned for the method to compile, which is why they get
            // fixed true values after the assert; no database is opened.
            DhDbLog.LogAssert(false, "DTKLMAN_OPNDB_OBSOLETE");
            IsBinFile = true;
            StartMetNieuweDb = true;
            MagAlleenLezen = true;
            return Guid.Empty; // Nooit hierachter komen.
        }

        /// <summary>
        /// A null DbSpec is rejected inside the try, so the caller sees DTKLMAN_OPNBSTDB_FAAL
        /// wrapping DTKLMAN_OPNBSTDB_NODBSPEC. The catch uses ?. on DbSpec because that path
        /// reaches it with a null spec. The opened database reports the kind actually chosen, which
        /// matters for a ranked spec whose own DbSoort is Onbepaald, and whether it may only be
        /// read.
        /// </summary>
        public static Guid OpenBestaandeDatabase(DhDbKluis2Manager.DhDbDatabaseSpec DbSpec,
            out eDhDbDatabaseSoort DbSoort, out bool MagAlleenLezen)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    if (DbSpec == null)
                    {
                        throw new DhDbException("DTKLMAN_OPNBSTDB_NODBSPEC", DhDbLogSeverity.Aal,
                            "DbSpec is null", null);
                    }

                    DhDbLog.LogTrace("DTKLMAN_OPNBSTDB_TRSTRT", DhDbLogSeverity.Trace,
                        "Open bestaande DB," + DbSpec.LogInfo + ",DBsoort=" + DbSpec.DbSoortInfo + ",plek=" +
                        DbSpec.GeefLocatieInfo(true));

                    CheckRandvoorwaarden(true, "openen bestaande Database");

                    // false marks the database as existing; OpenNieuweDatabase makes the same call
                    // with true.
                    DhDbDatabase Db = DhDbDatabaseSet.OpenDatabase(DbSpec, false);
                    DbSoort = Db.DbSoort;
                    MagAlleenLezen = Db.MagAlleenLezen;

                    return Db.Id;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNBSTDB_FAAL", DhDbLogSeverity.Aal,
                        "Openen bestaande DB faalt," + DbSpec?.LogInfo + ",DBsoort=" + DbSpec?.DbSoortInfo + ",plek=" +
                        DbSpec?.GeefLocatieInfo(true), e);
                }
            } // lock
        }

        /// <summary>
        /// Same null check, trace and wrapping as opening an existing database, but only the id is
        /// returned; kind and read-only state are not reported for a new database.
        /// </summary>
        public static Guid OpenNieuweDatabase(DhDbKluis2Manager.DhDbDatabaseSpec DbSpec)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    if (DbSpec == null)
                    {
                        throw new DhDbException("DTKLMAN_OPNNEWDB_NODBSPEC", DhDbLogSeverity.Aal,
                            "DbSpec is null", null);
                    }

                    DhDbLog.LogTrace("DTKLMAN_OPNNEWDB_TRSTRT", DhDbLogSeverity.Trace,
                        "Open nieuwe DB," + DbSpec.LogInfo + ",DBsoort=" + DbSpec.DbSoortInfo + ",plek=" +
                        DbSpec.GeefLocatieInfo(true));

                    CheckRandvoorwaarden(true, "openen nieuwe Database");

                    DhDbDatabase Db = DhDbDatabaseSet.OpenDatabase(DbSpec, true);
                    return Db.Id;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNNEWDB_FAAL", DhDbLogSeverity.Aal,
                        "Openen nieuwe DB faalt," + DbSpec?.LogInfo + ",DBsoort=" + DbSpec?.DbSoortInfo + ",plek=" +
                        DbSpec?.GeefLocatieInfo(true), e);
                }
            } // lock
        }

        //******************************************************************************************
        //* Methods voor het beheren van DatabasePartities.
        //******************************************************************************************

        public static Guid OpenBestaandeDatabasePartitie(Guid DbId, Guid HPid, string PLogNaam,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType, Boolean ZoekModus, bool WilAlleenLezen,
            Int32 PlekInSuperDatabasePartitieGroep, out bool MagAlleenLezen)
        {
            // Opens partition HPid inside the already-open database DbId and returns the partition
            // id from DhDbDBPartitieSet, together with whether that partition may only be read.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNBDBP_TRSTRT", DhDbLogSeverity.Trace,
                        "Open bestaande DBP, DbId=" + DbId.ToString() +
                        " HPid=" + HPid.ToString() + " dbptp=" + DbPartitieType.ToString() +
                        " zkmod=" + DhDbTools.Bool2String(ZoekModus) +
                        " r/o=" + DhDbTools.Bool2String(WilAlleenLezen) +
                        " plek=" + PlekInSuperDatabasePartitieGroep.ToString() + " [" + PLogNaam + "]");

                    CheckRandvoorwaarden(true, "openen bestaande DbPartitie");

                    return DhDbDBPartitieSet.OpenBestaandeDatabasePartitie(DbId, HPid, PLogNaam, DbPartitieType,
                        ZoekModus, WilAlleenLezen, PlekInSuperDatabasePartitieGroep, out MagAlleenLezen);
                }
                catch (Exception e)
                {
                    // On failure, a pending health-check exit supplies the message instead of the
                    // generic text. It is cleared here only when Oude_BCB_API_actief is false. The
                    // single-partition open methods set that flag while calling this method, so
                    // the pending exit survives for their own catch, which builds its message from
                    // it and then clears it.
                    string Meld = DhDbException.HealthCheckForcedExit == null ? "Openen bestaande DBP faalt" :
                                  DhDbException.HealthCheckForcedExit.Message;
                    if (!Oude_BCB_API_actief)
                    {
                        DhDbException.HealthCheckForcedExit = null;
                    }

                    throw new DhDbException("DTKLMAN_OPNBDBP_FAAL", DhDbLogSeverity.Aal,
                        Meld
                        + ",DBP=[" + PLogNaam + "]", e);
                }
            } // lock
        }

        /// <summary>
        /// Creates a new partition inside an open multi-partition database. PLogNaam is the log
        /// name, PNaamInDb is the name stored in the database, and the placement in the super group
        /// is passed on unchanged.
        /// </summary>
        public static Guid OpenNieuweDatabasePartitieInMpDb(Guid DbId, string PLogNaam, string PNaamInDb,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType, Int32 PlekInSuperDatabasePartitieGroep)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNNDBPMD_TRSTRT", DhDbLogSeverity.Trace,
                        "Open nieuwe MPDB-Partitie, DbId=" + DbId.ToString() + " plek=" +
                        PlekInSuperDatabasePartitieGroep.ToString() +
                        string.Format(" DBP=[{0}][{1}][{2}]", PLogNaam, PNaamInDb, DbPartitieType));

                    CheckRandvoorwaarden(true, "openen nieuwe DbPartitie");

                    return DhDbDBPartitieSet.OpenNieuweDatabasePartitieInMpDb(DbId, PLogNaam, PNaamInDb,
                        DbPartitieType, PlekInSuperDatabasePartitieGroep);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNNDBPMD_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Openen nieuwe DBP faalt,DBP=[{0}][{1}][{2}]", PLogNaam, PNaamInDb, DbPartitieType), e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie zonder parameter ZoekModus en wijzig DhDbDatabaseType naar DhDbDbPartitieType")]
        public static Guid OpenNieuweSinglePartitieFileDatabaseEnPartitie(string LogNaam, string DbPad,
            DhDbKluis2Manager.DhDbDatabaseType DatabaseType, Boolean ZoekModus, Int32 PlekInSuperDatabasePartitieGroep)
        {
            // The obsolete DhDbDatabaseType and DhDbDbPartitieType list the same four names in the
            // same order, so this numeric cast maps Hoofd to Hoofd, Buro to Buro, and so on.
            // ZoekModus is dropped.
            var DbPartitieType = (DhDbKluis2Manager.DhDbDbPartitieType)DatabaseType;
            return
                OpenNieuweSinglePartitieFileDatabaseEnPartitie(LogNaam, DbPad, DbPartitieType, PlekInSuperDatabasePartitieGroep);
        }

        [Obsolete("Gebruik functie met extra enum-parameter DatabaseUpgradenActie")]
        public static Guid OpenNieuweSinglePartitieFileDatabaseEnPartitie(string DbEnPLogNaam, string DbPad,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType, Int32 PlekInSuperDatabasePartitieGroep)
        {
            // Obsolete overload that defaults the upgrade action to NietUpgraden.
            return OpenNieuweSinglePartitieFileDatabaseEnPartitie(DbEnPLogNaam, DbPad, DbPartitieType,
                                 eDhDbDatabaseUpgradenActie.NietUpgraden, PlekInSuperDatabasePartitieGroep);
        }

        public static Guid OpenNieuweSinglePartitieFileDatabaseEnPartitie(string DbEnPLogNaam, string DbPad,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType,
            DhDbKluis2Manager.eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, Int32 PlekInSuperDatabasePartitieGroep)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // Always creates a read/write SQL Server CE file database that is single-partition
                // and not read-only; there is no BinFile or read-only choice for a new file here.
                DhDbKluis2Manager.DhDbDatabaseSoortSpec DbSoortSpec = DATABASE_SOORT_SPEC_SSCE_RW;

                var DbSpec = new DhDbSingleFileDatabaseSpec(DbPad, DbSoortSpec, false, false,
                    DatabaseUpgradenActie, DbEnPLogNaam);
                // Runs outside the try. If it fails, nothing has been opened yet, no cleanup is
                // needed, and its own DTKLMAN_OPNNEWDB_FAAL propagates; its lock is simply
                // re-entered on this thread.
                Guid DbId = OpenNieuweDatabase(DbSpec);

                // Let op: We nemen aan dat het een singlepartitie-file-database is.
                Guid Pid = DbId;

                try
                {
                    // Set so that OpenBestaandeDatabasePartitie keeps
                    // DhDbException.HealthCheckForcedExit on failure for the catch below. The
                    // finally resets the flag to false on every exit.
                    Oude_BCB_API_actief = true;

                    var ZoekModus = false;
                    Boolean MagAlleenLezen;
                    // The partition id must equal the database id (the single-partition
                    // assumption), and a freshly created partition must be writable. Both
                    // conditions are asserted, not thrown, and both ZoekModus and the read-only
                    // request are false for a new database.
                    DhDbLog.LogAssert(OpenBestaandeDatabasePartitie(DbId, Pid, DbEnPLogNaam, DbPartitieType,
                        ZoekModus, false, PlekInSuperDatabasePartitieGroep, out MagAlleenLezen) == Pid,
                        "DTKLMAN_OPNNFSPDBEP_ZPIDNEHPID");
                    DhDbLog.LogAssert(MagAlleenLezen == false, "DTKLMAN_OPNNFSPDBEP_DBPARTRO");

                    return Pid;
                }
                catch (Exception e)
                {
                    try
                    {
                        // On failure the just-created database is closed together with its
                        // partitions so that it does not stay open. This path passes true; the
                        // existing-database variant passes false.
                        DhDbDatabaseSet.CloseDatabaseEnZijnDbPartities(DbId, true);
                    }
                    catch (Exception e2)
                    {
                        // A close failure becomes a DhDbException object but is not thrown, so the
                        // original open failure e remains what the caller receives.
                        new DhDbException("DTKLMAN_OPNNFSPDBEP_CLODBFAAL", DhDbLogSeverity.Aal,
                            "Closen nieuwe file-SPDB [" + DbEnPLogNaam + "][" + DbPad + "] in catch-code faalt", e2);
                    }

                    // Example: with no pending exit and names K and d.sdf, the text is "Openen
                    // DbPartitie in nieuwe file-SPDB [K][d.sdf] faalt". With a pending exit, its
                    // message is used instead, followed by the names. The exit is then cleared so
                    // that a later failure does not reuse it.
                    string Meld = DhDbException.HealthCheckForcedExit == null ?
                                  "Openen DbPartitie in nieuwe file-SPDB [" + DbEnPLogNaam + "][" + DbPad + "] faalt" :
                                  DhDbException.HealthCheckForcedExit.Message + ", nieuwe file-SPDB=[" + DbEnPLogNaam + "][" + DbPad + "]";
                    DhDbException.HealthCheckForcedExit = null;

                    throw new DhDbException("DTKLMAN_OPNNFSPDBEP_OPNPFAAL", DhDbLogSeverity.Aal,
                        Meld, e);
                }
                finally
                {
                    // Resets the flag to false rather than to its earlier value, so nested use of
                    // the flag is not preserved.
                    Oude_BCB_API_actief = false;
                }
            } // lock
        }

        [Obsolete("Gebruik functie met parameter DhDbDatabaseType gewijzigd naar DhDbDbPartitieType")]
        public static Guid OpenBestaandeSinglePartitieDatabaseEnPartitie(string LogNaam, string DbPad,
            bool BinFileVoorkeur, bool VoorkeurIsEis,
            bool WilAlleenLezen, bool FileIsReadOnly, DhDbKluis2Manager.DhDbDatabaseType DatabaseType, bool ZoekModus,
            Int32 PlekInSuperDatabasePartitieGroep, out bool IsBinFile, out bool MagAlleenLezen)
        {
            // Same numeric enum cast as the new-file overload; the names line up one to one.
            var DbPartitieType = (DhDbKluis2Manager.DhDbDbPartitieType)DatabaseType;
            return
                OpenBestaandeSinglePartitieDatabaseEnPartitie(LogNaam, DbPad, BinFileVoorkeur, VoorkeurIsEis,
                                WilAlleenLezen, FileIsReadOnly, DbPartitieType, ZoekModus, PlekInSuperDatabasePartitieGroep,
                                out IsBinFile, out MagAlleenLezen);
        }

        [Obsolete("Gebruik functie met extra enum-parameter DatabaseUpgradenActie")]
        public static Guid OpenBestaandeSinglePartitieDatabaseEnPartitie(string DbEnPLogNaam, string DbPad,
            bool BinFileVoorkeur, bool VoorkeurIsEis, bool WilAlleenLezen, bool FileIsReadOnly,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType, Boolean ZoekModus,
            Int32 PlekInSuperDatabasePartitieGroep, out bool IsBinFile, out bool MagAlleenLezen)
        {
            // Obsolete overload that defaults the upgrade action to NietUpgraden.
            return OpenBestaandeSinglePartitieDatabaseEnPartitie(DbEnPLogNaam, DbPad, BinFileVoorkeur, VoorkeurIsEis,
                                        WilAlleenLezen, FileIsReadOnly, DbPartitieType, ZoekModus,
                                        eDhDbDatabaseUpgradenActie.NietUpgraden, PlekInSuperDatabasePartitieGroep,
                                        out IsBinFile, out MagAlleenLezen);
        }

        public static Guid OpenBestaandeSinglePartitieDatabaseEnPartitie(string DbEnPLogNaam, string DbPad,
            bool BinFileVoorkeur, bool VoorkeurIsEis, bool WilAlleenLezen, bool FileIsReadOnly,
            DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType, Boolean ZoekModus,
            DhDbKluis2Manager.eDhDbDatabaseUpgradenActie DatabaseUpgradenActie,
            Int32 PlekInSuperDatabasePartitieGroep, out bool IsBinFile, out bool MagAlleenLezen)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                DhDbKluis2Manager.DhDbFileDatabaseSpec DbSpec;
                // When the preference is a requirement, only the preferred kind is tried: BinFile,
                // or otherwise SSCE in read-only or read/write form depending on FileIsReadOnly.
                if (VoorkeurIsEis)
                {
                    DhDbKluis2Manager.DhDbDatabaseSoortSpec DbSoortSpec;
                    if (BinFileVoorkeur)
                        DbSoortSpec = DATABASE_SOORT_SPEC_BINFILE;
                    else
                        DbSoortSpec = FileIsReadOnly ? DATABASE_SOORT_SPEC_SSCE_RO : DATABASE_SOORT_SPEC_SSCE_RW;
                    DbSpec = new DhDbSingleFileDatabaseSpec(DbPad, DbSoortSpec, false, WilAlleenLezen,
                                 DatabaseUpgradenActie, DbEnPLogNaam);
                }
                else
                {
                    // Otherwise both kinds go into a ranked spec, preferred kind first.
                    // BinFileVoorkeur true gives Idx1 0 and Idx2 1, so the order is [BinFile,
                    // SSCE]. False gives Idx1 1 and Idx2 0, so the order is [SSCE, BinFile].
                    var DbSoortSpecs = new DhDbKluis2Manager.DhDbDatabaseSoortSpec[2];
                    Int32 Idx1 = BinFileVoorkeur ? 0 : 1;
                    Int32 Idx2 = 1 - Idx1;

                    DbSoortSpecs[Idx1] = DATABASE_SOORT_SPEC_BINFILE;
                    DbSoortSpecs[Idx2] = FileIsReadOnly ? DATABASE_SOORT_SPEC_SSCE_RO : DATABASE_SOORT_SPEC_SSCE_RW;
                    DbSpec = new DhDbRangordeFileDatabaseSpec(DbPad, false, WilAlleenLezen,
                                                                DatabaseUpgradenActie, DbEnPLogNaam,
                                                                DbSoortSpecs);
                }

                // Let op: We nemen aan dat het een singlepartitie-file-database is.
                Guid DbId = OpenBestaandeDatabase(DbSpec, out eDhDbDatabaseSoort DbSoortGeopend, out bool DbMagAlleenLezen);
                // The database open above runs outside the try, as in the new-file variant.
                // IsBinFile reflects the kind actually opened, which for a ranked spec can be the
                // second choice.
                IsBinFile = (DbSoortGeopend == eDhDbDatabaseSoort.BinFile);
                Guid Pid = DbId;

                try
                {
                    Oude_BCB_API_actief = true;
                    // MagAlleenLezen is taken from the partition open, not from the database-level
                    // DbMagAlleenLezen. Unlike the new-file variant, writability is not asserted,
                    // because read-only access may have been asked for.
                    DhDbLog.LogAssert(OpenBestaandeDatabasePartitie(DbId, Pid, DbEnPLogNaam, DbPartitieType,
                        ZoekModus, WilAlleenLezen, PlekInSuperDatabasePartitieGroep, out MagAlleenLezen) == Pid,
                        "DTKLMAN_OPNBSPDBEP_ZPIDNEHPID");

                    return Pid;
                }
                catch (Exception e)
                {
                    try
                    {
                        // Cleanup of the opened database passes false, unlike the true used after
                        // a failed new-file open.
                        DhDbDatabaseSet.CloseDatabaseEnZijnDbPartities(DbId, false);
                    }
                    catch (Exception e2)
                    {
                        new DhDbException("DTKLMAN_OPNBSPDBEP_CLODBFAAL", DhDbLogSeverity.Aal,
                            "Closen bestaande SPDB [" + DbEnPLogNaam + "][" + DbPad + "] in catch-code faalt", e2);
                    }

                    string Meld = DhDbException.HealthCheckForcedExit == null ?
                                  "Openen DbPartitie in bestaande SPDB [" + DbEnPLogNaam + "][" + DbPad + "] faalt" :
                                  DhDbException.HealthCheckForcedExit.Message + ", bestaande SPDB=[" + DbEnPLogNaam + "][" + DbPad + "]";
                    DhDbException.HealthCheckForcedExit = null;

                    throw new DhDbException("DTKLMAN_OPNBSPDBEP_OPNPFAAL", DhDbLogSeverity.Aal,
                        Meld, e);
                }
                finally
                {
                    Oude_BCB_API_actief = false;
                }
            } // lock
        }

        /// <summary>
        /// Closes the database together with every partition it has open, in one call to
        /// DhDbDatabaseSet.
        /// </summary>
        public static void CloseDatabase(Guid DbId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLSDB_TRSTRT", DhDbLogSeverity.Trace,
                        "Close DB {" + DbId.ToString() + "} en zijn DBPs");

                    CheckRandvoorwaarden(true, "sluiten Database");

                    DhDbDatabaseSet.CloseDatabaseEnZijnDbPartities(DbId, false);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLSDB_FAAL", DhDbLogSeverity.Aal,
                    "Closen database en zijn DBPs faalt", e);
                }
            } // lock
        }

        /// <summary>
        /// Closes a single open partition by its ZPid; the database itself is left to
        /// CloseDatabase.
        /// </summary>
        public static void CloseDatabasePartitie(Guid ZPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLOSEDBP_START", DhDbLogSeverity.Trace,
                        string.Format("Close DbPartitie, ZPID={{{0}}}", ZPid));

                    CheckRandvoorwaarden(true, "closen DbPartitie");

                    DhDbDBPartitieSet.CloseDatabasePartitie(ZPid);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLOSEDBP_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Closen DbPartitie faalt, ZPID={{{0}}}", ZPid), e);
                }
            } // lock
        }

        [Obsolete("Gebruik OpenDbConnectieVoorSsceDb (voor SSCE-DB) of OpenPartitieMutatieReeksVoorSsDb (voor SS-SB)")]
        public static void OpenDbConnectie(Guid DbId)
        {
            // Obsolete forwarder to OpenDbConnectieVoorSsceDb, which is itself obsolete and
            // asserts.
            OpenDbConnectieVoorSsceDb(DbId);
        }

        [Obsolete("Gebruik OpenPartitieMutatieReeks")]
        public static void OpenDbConnectieVoorSsceDb(Guid DbId)
        {
            // Code after the assert still performs the connection open under the manager lock.
            DhDbLog.LogAssert(false, "DTKLMAN_OPNDBCONCE_OBSOL");

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNDBCONCE_TRSTRT", DhDbLogSeverity.Trace,
                        "Open DB-connectie " + DbId.ToString());

                    CheckRandvoorwaarden(true, "openen ssce-DB-connectie");

                    DhDbDatabaseSet.OpenDbConnectieVoorSsceDb(DbId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNDBCONCE_FAAL", DhDbLogSeverity.Aal,
                    "Openen ssce-DB-connectie faalt", e);
                }
            } // lock
        }

        [Obsolete("Gebruik CloseDbConnectieVoorSsceDb (voor SSCE-DB) of ClosePartitieMutatieReeksVoorSsDb (voor SS-SB)")]
        public static void CloseDbConnectie(Guid DbId)
        {
            CloseDbConnectieVoorSsceDb(DbId);
        }

        [Obsolete("Gebruik ClosePartitieMutatieReeks")]
        public static void CloseDbConnectieVoorSsceDb(Guid DbId)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_CLSDBCONCE_OBSOL");

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLSDBCONCE_TRSTRT", DhDbLogSeverity.Trace,
                        "Sluit ssce-DB-connectie " + DbId.ToString());

                    CheckRandvoorwaarden(true, "sluiten ssce-DB-connectie");

                    DhDbDatabaseSet.CloseDbConnectieVoorSsceDb(DbId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLSDBCONCE_FAAL", DhDbLogSeverity.Aal,
                    "Sluiten ssce-DB-connectie faalt", e);
                }
            } // lock
        }

        [Obsolete("Gebruik OpenPartitieMutatieReeks")]
        public static void OpenPartitieMutatieReeksVoorSsDb(Guid ZPid)
        {
            // Obsolete: only asserts, and opens nothing.
            DhDbLog.LogAssert(false, "DTKLMAN_OPNPMUTRKSSS_OBSOL");
        }

        // De nieuwe manier.
        public static void OpenPartitieMutatieReeks(Guid ZPid,
                                                    DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep,
                                                    Guid PwSessieId)
        {
            // Opens a mutation series on partition ZPid for the given writer group and session.
            // The trace also records the global MUTATIEREEKS_GEFORCEERD_OPENEN flag, which
            // OpenPartitieMutatieReeksForceer raises around this call.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_OPNPMUTRKS_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Open PartitieMutatieReeks ZPid={{{0}}}, PwGroep={1}, ", ZPid, PartitieWriterGroep) +
                        string.Format("PwSessieId={{{0}}}, Forceer={1}",
                                        PwSessieId, DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN));

                    CheckRandvoorwaarden(true, "openen P-mutatiereeks");

                    DhDbDBPartitieSet.OpenPartitieMutatieReeks(ZPid, PartitieWriterGroep, PwSessieId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_OPNPMUTRKS_FAAL", DhDbLogSeverity.Aal,
                    "Openen PartitieMutatieReeks faalt", e);
                }
            } // lock
        }

        public static void OpenPartitieMutatieReeksForceer(Guid ZPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // Saves the global force flag, raises it for one call with writer group
                // VulProgramma and an empty session id, and restores the saved value in the
                // finally, so an exception cannot leave forcing switched on. The lock is held
                // across set, call and restore, so no other thread taking the manager lock runs
                // while the flag is raised.
                var OrgForceVlag = DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN;
                DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN = true;

                try
                {
                    OpenPartitieMutatieReeks(ZPid, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma,
                                                Guid.Empty);
                }
                finally
                {
                    DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN = OrgForceVlag;
                }
            } // lock
        }

        [Obsolete("Gebruik ClosePartitieMutatieReeks")]
        public static void ClosePartitieMutatieReeksVoorSsDb(Guid ZPid)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_CLSPMUTRKSSS_OBSOL");
        }

        // De nieuwe manier.
        public static void ClosePartitieMutatieReeks(Guid ZPid,
                                                    DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep,
                                                    Guid PwSessieId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CLSPMUTRKS_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Sluit PartitieMutatieReeks ZPid={{{0}}}, PwGroep={1}, PwSessieId={{{2}}}",
                                        ZPid, PartitieWriterGroep, PwSessieId));

                    CheckRandvoorwaarden(true, "sluiten P-mutatiereeks");

                    // Only ZPid reaches DhDbDBPartitieSet.ClosePartitieMutatieReeks; the writer
                    // group and session id serve only the trace.
                    DhDbDBPartitieSet.ClosePartitieMutatieReeks(ZPid);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CLSPMUTRKS_FAAL", DhDbLogSeverity.Aal,
                    "Sluiten PartitieMutatieReeks faalt", e);
                }
            } // lock
        }

        public static void ClosePartitieMutatieReeksForceer(Guid ZPid)
        {
            // Unlike the open variant, this does not touch the force flag; it only supplies
            // VulProgramma and an empty session id.
            ClosePartitieMutatieReeks(ZPid, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma,
                                            Guid.Empty);
        }

        /// <summary>
        /// Result row of the partition-info queries: the partition's id in its database (HPid), its
        /// stored name and its writer info. A not-found result is represented as Guid.Empty, null,
        /// null.
        /// </summary>
        public struct sDhDbDbPartitieInfo
        {
            public Guid HPid;
            public string PNaamInDb;
            public DhDbDBPartitieWriterInfo PWriterInfo;
            /// <summary>
            /// Internal constructor, so code outside the assembly receives these rows but cannot
            /// build them with arguments.
            /// </summary>
            internal sDhDbDbPartitieInfo(Guid HPid, string PNaamInDb, DhDbDBPartitieWriterInfo PWriterInfo)
            {
                this.HPid = HPid;
                this.PNaamInDb = PNaamInDb;
                this.PWriterInfo = PWriterInfo;
            }
        }

        public static List<sDhDbDbPartitieInfo> GeefPartitieInfoVanMpDbCompleet(Guid DbId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVDBC_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDbCompleet: DbId={0}", DbId));

                    CheckRandvoorwaarden(true, "opvragen complete PartitieInfo");

                    // Lists every partition of the multi-partition database; the name and HPid
                    // filters are passed as null and Guid.Empty because the Alles query does not
                    // use them.
                    List<sDhDbDbPartitieInfo> PInfos = DhDbDatabaseSet.GeefPartitieInfoVanMpDb(DbId, null, Guid.Empty,
                        DhDbDatabase.eDhDbGeefPartitieInfoVanMpDbType.Alles);

                    // Only an exactly-one result adds HPid and name to the trace. Otherwise Extra
                    // is null, which string.Format renders as an empty string.
                    string Extra =
                        PInfos.Count == 1 ? string.Format(" HPid={{{0}}} PNaamInDb=[{1}]", PInfos[0].HPid, PInfos[0].PNaamInDb) : null;
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVDBC_RESULT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDb compleet #hit={0}{1}, DbId={2}", PInfos.Count, Extra, DbId));

                    return PInfos;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFPINFVDBC_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Opvragen complete PartitieInfo van MPDB faalt, DbId={0}", DbId), e);
                }
            } // lock
        }

        /// <summary>
        /// Name-template query: MatchPNaamInDb must be non-empty and is sent with the NaamTemplate
        /// type. The hits come back as a list of any length, including zero.
        /// </summary>
        public static List<sDhDbDbPartitieInfo> GeefPartitieInfoVanMpDbMetMatchPNaamInDb(Guid DbId, string MatchPNaamInDb)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVDBMN_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDbMetMatchPNaamInDb: DbId={0}, MatchPNaam=[{1}]",
                            DbId, MatchPNaamInDb));

                    CheckRandvoorwaarden(true, "opvragen PartitieInfo met MatchPNaamInDb");

                    // The emptiness check comes after the user check, so with no user logged in
                    // the missing-user error wins.
                    if (string.IsNullOrEmpty(MatchPNaamInDb))
                    {
                        throw new DhDbException("DTKLMAN_GFPINFVDBMN_NOMTCHNM", DhDbLogSeverity.Aal,
                            "MatchPNaamInDb is null of string.empty", null);
                    }

                    List<sDhDbDbPartitieInfo> PInfos = DhDbDatabaseSet.GeefPartitieInfoVanMpDb(DbId, MatchPNaamInDb, Guid.Empty,
                        DhDbDatabase.eDhDbGeefPartitieInfoVanMpDbType.NaamTemplate);

                    string Extra =
                        PInfos.Count == 1 ? string.Format(" HPid={{{0}}} PNaamInDb=[{1}]", PInfos[0].HPid, PInfos[0].PNaamInDb) : null;
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVDBMN_RESULT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDb MatchPNaamInDb=[{0}] #hit={1}{2}, DbId={3}",
                                        MatchPNaamInDb, PInfos.Count, Extra, DbId));

                    return PInfos;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFPINFVDBMN_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Opvragen PartitieInfo van MPDB met MatchPNaamInDb faalt, DbId={0}, MatchPNaamInDb=[{1}]",
                        DbId, MatchPNaamInDb), e);
                }
            } // lock
        }

        /// <summary>
        /// Exact-name lookup reduced to one result. Callers recognise "not found" by HPid being
        /// Guid.Empty, not by an exception.
        /// </summary>
        public static sDhDbDbPartitieInfo GeefPartitieInfoVanMpDbMetPNaamInDb(Guid DbId, string PNaamInDb)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVDBN_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDbMetPNaamInDb: DbId={0}, PNaam=[{1}]",
                            DbId, PNaamInDb));

                    CheckRandvoorwaarden(true, "opvragen PartitieInfo met PNaamInDb");

                    if (string.IsNullOrEmpty(PNaamInDb))
                    {
                        throw new DhDbException("DTKLMAN_GFPINFVDBN_NONAAM", DhDbLogSeverity.Aal,
                            "PNaamInDb is null of string.empty", null);
                    }

                    List<sDhDbDbPartitieInfo> PInfos = DhDbDatabaseSet.GeefPartitieInfoVanMpDb(DbId, PNaamInDb, Guid.Empty,
                        DhDbDatabase.eDhDbGeefPartitieInfoVanMpDbType.Naam);

                    sDhDbDbPartitieInfo PInfo;
                    // Zero hits give the empty info (Guid.Empty, null, null), one hit is returned
                    // as it is, and more than one is logged as a serious error while the first hit
                    // is still returned.
                    if (PInfos.Count == 0)
                    {
                        PInfo = new sDhDbDbPartitieInfo(Guid.Empty, null, null);
                        DhDbLog.LogTrace("DTKLMAN_GFPINFVDBMN_NORESULT", DhDbLogSeverity.Trace,
                            string.Format("GeefPartitieInfoVanMpDb PNaamInDb=[{0}]: niet gevonden, DbId={1}",
                                          PNaamInDb, DbId));
                    }
                    else if (PInfos.Count == 1)
                    {
                        PInfo = PInfos[0];
                        string PWInfo = PInfo.PWriterInfo.NaarString();
                        DhDbLog.LogTrace("DTKLMAN_GFPINFVDBMN_RESULT1", DhDbLogSeverity.Trace,
                            string.Format("GeefPartitieInfoVanMpDb zoek-PNaamInDb=[{0}] HPid={{{1}}} PNaamInDb=[{2}] PWInfo=[{3}], DbId={4}",
                                          PNaamInDb, PInfo.HPid, PInfo.PNaamInDb, PWInfo, DbId));
                    }
                    else
                    {
                        // The second hit's HPid is written to the error log so the duplicate can
                        // be traced.
                        PInfo = PInfos[0];
                        DhDbLog.LogError("DTKLMAN_GFPINFVDBN_MULTRES", DhDbLogSeverity.Ernstig,
                            string.Format("Teveel PartitieInfo-resultaten: {0} voor PNaam={1}, DbId={2}, ", PInfos.Count, PNaamInDb, DbId) +
                            string.Format("wellicht race-conditie, extra HPID={{{0}}}", PInfos[1].HPid));

                        string PWInfo = PInfo.PWriterInfo.NaarString();
                        DhDbLog.LogTrace("DTKLMAN_GFPINFVDBMN_RESULT2", DhDbLogSeverity.Trace,
                            string.Format("GeefPartitieInfoVanMpDb zoek-PNaamInDb=[{0}] HPid={{{1}}} PNaamInDb=[{2}] PWInfo=[{3}], DbId={4}",
                                          PNaamInDb, PInfo.HPid, PInfo.PNaamInDb, PWInfo, DbId));
                    }

                    return PInfo;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFPINFVDBMN_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Opvragen PartitieInfo van MPDB met naam faalt, DbId={0}, PNaam=[{1}]",
                        DbId, PNaamInDb), e);
                }
            } // lock
        }

        /// <summary>
        /// Same lookup by HPid instead of by name, with the same empty-info convention for zero
        /// hits.
        /// </summary>
        public static sDhDbDbPartitieInfo GeefPartitieInfoVanMpDbMetHPid(Guid DbId, Guid HPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_GFPINFVMDBH_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieInfoVanMpDbMetHPid: DbId={0}, HPid={{{1}}}",
                            DbId, HPid));

                    CheckRandvoorwaarden(true, "opvragen PartitieInfo met HPid");

                    List<sDhDbDbPartitieInfo> PInfos = DhDbDatabaseSet.GeefPartitieInfoVanMpDb(DbId, null, HPid,
                        DhDbDatabase.eDhDbGeefPartitieInfoVanMpDbType.HPid);

                    sDhDbDbPartitieInfo PInfo;
                    if (PInfos.Count == 0)
                    {
                        PInfo = new sDhDbDbPartitieInfo(Guid.Empty, null, null);
                        DhDbLog.LogTrace("DTKLMAN_GFPINFVMDBH_NORESULT", DhDbLogSeverity.Trace,
                            string.Format("GeefPartitieInfoVanMpDbMetHPid HPid={{{0}}}: niet gevonden, DbId={1}",
                                          HPid, DbId));
                    }
                    else if (PInfos.Count == 1)
                    {
                        PInfo = PInfos[0];

                        string PWInfo = PInfo.PWriterInfo.NaarString();
                        DhDbLog.LogTrace("DTKLMAN_GFPINFVMDBH_RESULT", DhDbLogSeverity.Trace,
                            string.Format("GeefPartitieInfoVanMpDbMetHPid HPid={{{0}}} PNaamInDb=[{1}] PWInfo=[{2}], DbId={3}",
                                          PInfo.HPid, PInfo.PNaamInDb, PWInfo, DbId));
                    }
                    else
                    {
                        // Unlike the name lookup, more than one hit throws. This happens inside
                        // the try, so the caller receives it wrapped in DTKLMAN_GFPINFVMDBH_FAAL.
                        throw new DhDbException("DTKLMAN_GFPINFVMDBH_MULTRES", DhDbLogSeverity.Ernstig,
                            string.Format("GeefPartitieInfoVanMpDbMetHPid: Teveel PartitieInfo-resultaten: {0} voor HPid={{{1}}}, DbId={2}",
                                            PInfos.Count, HPid, DbId), null);
                    }

                    return PInfo;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFPINFVMDBH_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Opvragen PartitieInfo van MPDB met HPid faalt, DbId={0}, HPid={{{1}}}",
                        DbId, HPid), e);
                }
            } // lock
        }

        /// <summary>
        /// Returns the writer info of a single-partition database, addressed by database id alone,
        /// and traces its text form.
        /// </summary>
        public static DhDbDBPartitieWriterInfo GeefPartitieWriterInfoVanSpDb(Guid DbId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_GFPWINFVSDB_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieWriterInfoVanSpDb: DbId={{{0}}}", DbId));

                    CheckRandvoorwaarden(true, "opvragen PartitieWriterInfo");

                    DhDbDBPartitieWriterInfo PartitieWriter = DhDbDatabaseSet.GeefPartitieWriterInfoVanSpDb(DbId);

                    string PWInfo = PartitieWriter.NaarString();
                    DhDbLog.LogTrace("DTKLMAN_GFPWINFVSDB_RESULT", DhDbLogSeverity.Trace,
                        string.Format("GeefPartitieWriterInfoVanSpDb: [{0}], DbId={1}", PWInfo, DbId));

                    return PartitieWriter;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFPWINFVSDB_FAAL", DhDbLogSeverity.Aal,
                                        string.Format("Opvragen PartitieWriterInfo van SPDB faalt, DbId={0}", DbId), e);
                }
            } // lock
        }

        public static Boolean MagIkMutatieReeksStarten(Guid DbId, Guid HPid,
                                                    DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep,
                                                    Guid SessieId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // Tag is declared outside the try so the catch can use it; if a failure comes
                // before it is assigned, the error message shows it as empty.
                string Tag = null;

                try
                {
                    Tag = string.Format("DbId={{{0}}}, HPid={{{1}}}, Groep={2}, SessieId ={{{3}}}",
                                                DbId, HPid, PartitieWriterGroep, SessieId);
                    DhDbLog.LogTrace("DTKLMAN_MIMTRKSSTRT_TRSTRT", DhDbLogSeverity.Trace,
                                            "Opvragen MagIkMutatieReeksStarten, " + Tag);

                    CheckRandvoorwaarden(true, "opvragen of ik mutatiereeks mag starten");

                    // The yes/no answer comes straight from DhDbDatabaseSet and is traced before
                    // it is returned.
                    Boolean Result = DhDbDatabaseSet.MagIkMutatieReeksStarten(DbId, HPid, PartitieWriterGroep, SessieId);

                    DhDbLog.LogTrace("DTKLMAN_MIMTRKSSTRT_RESULT", DhDbLogSeverity.Trace,
                        string.Format("Opvragen MagIkMutatieReeksStarten, {0}, Result={1}", Tag, Result));

                    return Result;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_MIMTRKSSTRT_FAAL", DhDbLogSeverity.Aal,
                                                "Opvragen MagIkMutatieReeksStarten faalt, " + Tag, e);
                }
            } // lock
        }

        public static void ResetPartitieWriterInfo(Guid DbId, Guid HPid)
        {
            string WriterInfo = string.Format("DbId={{{0}}}, HPid={{{1}}}", DbId, HPid);
            DhDbLog.LogTrace("DTKLMAN_RSTPWINF_TRSTRT", DhDbLogSeverity.Trace,
                                            "Reset PartitieWriter-info in DB, " + WriterInfo);
            // Writes QUATANO_INFO_IN_DB as the writer info. Like the other setters below, this
            // traces before the lock, which WijzigDBPartitieWriterInfoInDb takes.
            WijzigDBPartitieWriterInfoInDb(DbId, HPid, DhDbDBPartitieWriterInfo.QUATANO_INFO_IN_DB);
        }

        /// <summary>
        /// Builds a complete writer info from the caller's group, session, priority, user, server
        /// and timestamp, and writes it unconditionally.
        /// </summary>
        public static void ZetPartitieWriterInfoCompleet(Guid DbId, Guid HPid,
                                                    DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep,
                                                    Guid SessieId, byte Prioriteit, string UserName, string ServerName,
                                                    DateTime TimeStamp)
        {
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(PartitieWriterGroep, SessieId, Prioriteit,
                                                                UserName, ServerName, TimeStamp);
            string WriterInfoTxt = WriterInfo.NaarString();
            string ExtraTags = string.Format("DbId={{{0}}}, HPid={{{1}}}, {2}", DbId, HPid, WriterInfoTxt);

            DhDbLog.LogTrace("DTKLMAN_ZTPWINFCMPLT_TRSTRT", DhDbLogSeverity.Trace,
                                "Zet PartitieWriter-info compleet in DB, " + ExtraTags);

            WijzigDBPartitieWriterInfoInDb(DbId, HPid, WriterInfo);
        }

        public static void ZetPartitieWriterGroep(Guid DbId, Guid HPid,
                                        DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep)
        {
            // Sets only the writer group. Session, priority and timestamp get the QUATANO
            // constants, and user and server the fixed ___UN_QUATANO and ___SN_QUATANO strings.
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(
                    PartitieWriterGroep, DhDbDBPartitieWriterInfo.SESSIE_ID_QUATANO, DhDbDBPartitieWriterInfo.PRIORITEIT_QUATANO,
                    "___UN_QUATANO", "___SN_QUATANO", DhDbDBPartitieWriterInfo.TIMESTAMP_QUATANO);
            string Tags = string.Format("DbId={{{0}}}, HPid={{{1}}}, Groep={2}", DbId, HPid, PartitieWriterGroep);

            DhDbLog.LogTrace("DTKLMAN_ZTPWGRP_TRSTRT", DhDbLogSeverity.Trace,
                                "Zet PartitieWriterGroep in DB, " + Tags);

            WijzigDBPartitieWriterInfoInDb(DbId, HPid, WriterInfo);
        }

        public static void ZetPartitieWriterGroepMetSessieWildcard_SWA(Guid DbId, Guid HPid,
                                            DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_SWA)
        {
            // Same as ZetPartitieWriterGroep, except that the session is
            // SESSIE_ID_MATCHT_OP_ALLES_SWA instead of the session placeholder.
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(
                    PartitieWriterGroep_SWA, DhDbDBPartitieWriterInfo.SESSIE_ID_MATCHT_OP_ALLES_SWA, DhDbDBPartitieWriterInfo.PRIORITEIT_QUATANO,
                    "___UN_QUATANO", "___SN_QUATANO", DhDbDBPartitieWriterInfo.TIMESTAMP_QUATANO);
            string Tags = string.Format("DbId={{{0}}}, HPid={{{1}}}, Groep={2}", DbId, HPid, PartitieWriterGroep_SWA);

            DhDbLog.LogTrace("DTKLMAN_ZTPWGRPMSWS_TRSTRT", DhDbLogSeverity.Trace,
                                "Zet SWA-PartitieWriterGroep met SessieWildcard in DB, " + Tags);

            WijzigDBPartitieWriterInfoInDb(DbId, HPid, WriterInfo);
        }

        /// <summary>
        /// Single write path for the unconditional setters above: lock, user check, then
        /// DhDbDatabaseSet.WijzigDBPartitieWriterInfoInDb, with no comparison against the stored
        /// info.
        /// </summary>
        private static void WijzigDBPartitieWriterInfoInDb(Guid DbId, Guid HPid, DhDbDBPartitieWriterInfo PartitieWriterInfo)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    string PartitieWriterInfoTxt = PartitieWriterInfo.NaarString();
                    DhDbLog.LogTrace("DTKLMAN_WZPRTWRTIID_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("WijzigDBPartitieWriterInfoInDb: DbId={{{0}}}, HPid={{{1}}}, {2}",
                                        DbId, HPid, PartitieWriterInfoTxt));

                    CheckRandvoorwaarden(true, "Wijzig DBPartitieWriter-info in DB");

                    DhDbDatabaseSet.WijzigDBPartitieWriterInfoInDb(DbId, HPid, PartitieWriterInfo);
                }
                catch (Exception e)
                {
                    // The text is computed again here because the local from the try block is not
                    // in scope in the catch.
                    string PartitieWriterInfoTxt = PartitieWriterInfo.NaarString();
                    string Tags = string.Format("DbId={{{0}}}, HPid={{{1}}}, {2}", DbId, HPid, PartitieWriterInfoTxt);

                    throw new DhDbException("DTKLMAN_WZPWIIDB_FAAL", DhDbLogSeverity.Aal,
                                                        "WijzigDBPartitieWriterInfoInDb faalt, " + Tags, e);
                }
            } // lock
        }

        // Wis PW-SWA-info en vlag PW-groep-binnen-SWA als de parameterwaarden matchen met de db-context.
        public static Boolean WisDbPartitieWriter_SWA(Guid DbId, Guid HPid,
                                            DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_SWA,
                                            Guid SessieId)
        {
            // Builds a probe from the caller's group and session, with placeholders for the rest.
            // The WisPwSwa context has DhDbDatabaseSet compare it with the stored info, and the
            // boolean result is returned. The match priority is the dummy constant.
            DhDbLog.LogTrace("DTKLMAN_WSPRTWRTS_TRSTRT", DhDbLogSeverity.Trace,
                                string.Format("WisDbPartitieWriter_SWA: DbId={{{0}}}, HPid={{{1}}}, Groep={2}, SessieId={{{3}}}",
                                                DbId, HPid, PartitieWriterGroep_SWA, SessieId));

            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(
                    PartitieWriterGroep_SWA, SessieId, DhDbDBPartitieWriterInfo.PRIORITEIT_QUATANO, "___UN_QUATANO", "___SN_QUATANO",
                    DhDbDBPartitieWriterInfo.TIMESTAMP_QUATANO);

            var Result =
                LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.WisPwSwa, WriterInfo,
                    DhDbDBPartitieWriterInfo.PRIORITEIT_MATCH_DUMMY);

            DhDbLog.LogTrace("DTKLMAN_WSPRTWRTS_RESULT", DhDbLogSeverity.Trace,
                                string.Format("WisDbPartitieWriter_SWA: DbId={{{0}}}, HPid={{{1}}}, Groep={2}, SessieId={{{3}}}, Result={4}",
                                                DbId, HPid, PartitieWriterGroep_SWA, SessieId, Result));

            return Result;
        }

        // Als nog niet zo, wordt er een SWA-PartitieWriter van gemaakt met de aangegeven waarden,
        // maar de MatchPrioriteit mag ook gebruikt worden.
        public static Boolean ProbeerDbPartitieWriterTeWorden_Manager_SWA(Guid DbId, Guid HPid,
                                                DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_SWA,
                                                Guid SessieId, byte SollPrioriteit, byte MatchPrioriteit,
                                                string UserName, string ServerName)
        {
            // The caller's SollPrioriteit goes into the writer info that would be stored, stamped
            // with TIMESTAMP_NU, while MatchPrioriteit is passed separately to the comparison
            // step.
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                 new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(PartitieWriterGroep_SWA, SessieId, SollPrioriteit, UserName,
                                                                ServerName, DhDbDBPartitieWriterInfo.TIMESTAMP_NU);

            string WriterInfoTxt = WriterInfo.NaarString();
            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWMNS_TRSTRT", DhDbLogSeverity.Trace,
                                string.Format("ProbeerDbPartitieWriterTeWorden_SWA: DbId={{{0}}}, HPid={{{1}}}, MatchPrio={2}, {3}",
                                                DbId, HPid, MatchPrioriteit, WriterInfoTxt));

            var Result = LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid,
                            DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.ZetPwSwa, WriterInfo, MatchPrioriteit);

            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWMNS_RESULT", DhDbLogSeverity.Trace,
                                string.Format("ProbeerDbPartitieWriterTeWorden_SWA: DbId={{{0}}}, HPid={{{1}}}, MatchPrio={2}, Result={3}, {4}",
                                                DbId, HPid, MatchPrioriteit, Result, WriterInfoTxt));

            return Result;
        }

        public static Boolean ProbeerDbPartitieWriterTeWorden_SWA(Guid DbId, Guid HPid,
                                                DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_SWA,
                                                Guid SessieId, bool Forceer,
                                                string UserName, string ServerName)
        {
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                 new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(PartitieWriterGroep_SWA, SessieId, 0,
                                                                UserName, ServerName, DhDbDBPartitieWriterInfo.TIMESTAMP_NU);

            string WriterInfoTxt = WriterInfo.NaarString();
            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWS_TRSTRT", DhDbLogSeverity.Trace,
                                string.Format("ProbeerDbPartitieWriterTeWorden_SWA: DbId={{{0}}}, HPid={{{1}}}, Forceer={2}, {3}",
                                                DbId, HPid, Forceer, WriterInfoTxt));

            // Simplified form: the stored priority is 0, and Forceer chooses the match priority.
            // Example: Forceer true calls the comparison with MatchPrioriteit 1 and a writer info
            // of priority 0; Forceer false uses 0 for both.
            byte MatchPrioriteit = Forceer ? (byte)1 : (byte)0;

            var Result =
                LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.ZetPwSwa,
                                                    WriterInfo, MatchPrioriteit);

            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWS_RESULT", DhDbLogSeverity.Trace,
                                string.Format("ProbeerDbPartitieWriterTeWorden_SWA: DbId={{{0}}}, HPid={{{1}}}, Forceer={2}, Result={3}, {4}",
                                              DbId, HPid, Forceer, Result, WriterInfoTxt));

            return Result;
        }

        public static Boolean ProbeerDbPartitieWriterTeWorden_MWA(Guid DbId, Guid HPid,
                                            DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_MWA)
        {
            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWM_TRSTRT", DhDbLogSeverity.Trace,
                string.Format("ProbeerDbPartitieWriterTeWorden_MWA: DbId={{{0}}}, HPid={{{1}}}, Groep={2}",
                              DbId, HPid, PartitieWriterGroep_MWA));
            // Multi-writer form: only the group carries meaning, and session, priority, names and
            // timestamp are placeholders. The context is ZetPwMwa, and the match priority is the
            // dummy constant.
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(PartitieWriterGroep_MWA, DhDbDBPartitieWriterInfo.SESSIE_ID_QUATANO, DhDbDBPartitieWriterInfo.PRIORITEIT_QUATANO,
                                                                "___UN_QUATANO", "___SN_QUATANO", DhDbDBPartitieWriterInfo.TIMESTAMP_QUATANO);

            var Result =
                LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.ZetPwMwa,
                                                    WriterInfo, DhDbDBPartitieWriterInfo.PRIORITEIT_MATCH_DUMMY);

            DhDbLog.LogTrace("DTKLMAN_PPRTWRTTWM_RESULT", DhDbLogSeverity.Trace,
                string.Format("ProbeerDbPartitieWriterTeWorden_MWA: DbId={{{0}}}, HPid={{{1}}}, Groep={2}, Result={3}",
                DbId, HPid, PartitieWriterGroep_MWA, Result));

            return Result;
        }

        public static void UpdatePartitieWriterTimeStamp_SWA(Guid DbId, Guid HPid,
                                                DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep PartitieWriterGroep_SWA,
                                                Guid SessieId)
        {
            DhDbLog.LogTrace("DTKLMAN_UPRTWRTTSS_TRSTRT", DhDbLogSeverity.Trace,
                                string.Format("UpdatePartitieWriterTimeStamp_SWA: DbId={{{0}}}, HPid={{{1}}}, Groep={2}, SessieId={{{3}}}",
                                                DbId, HPid, PartitieWriterGroep_SWA, SessieId));

            DhDbData.Kluis2.DhDbDBPartitieWriterInfo WriterInfo =
                new DhDbData.Kluis2.DhDbDBPartitieWriterInfo(PartitieWriterGroep_SWA, SessieId, DhDbDBPartitieWriterInfo.PRIORITEIT_QUATANO,
                                                                "___UN_QUATANO", "___SN_QUATANO", DhDbDBPartitieWriterInfo.TIMESTAMP_NU);

            // Carries TIMESTAMP_NU and the caller's group and session. The boolean result is
            // discarded, so a mismatch is not reported to the caller, although a thrown failure
            // still is.
            LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid, DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext.UpdatePwSwaTimeStamp,
                              WriterInfo, DhDbDBPartitieWriterInfo.PRIORITEIT_MATCH_DUMMY);
        }

        private static Boolean LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(Guid DbId, Guid HPid,
                                                                DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbLeesEnSchrijfFunctieContext FunctieContext,
                                                                DhDbData.Kluis2.DhDbDBPartitieWriterInfo PartitieWriterInfo,
                                                                byte MatchPrioriteit)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // Common read-compare-write path for the SWA and MWA methods. Tags is built before
                // the try so the catch can report context, match priority and writer info.
                // FunctieContext decides inside DhDbDatabaseSet which comparison and which write
                // take place.
                string PartitieWriterInfoTxt = PartitieWriterInfo.NaarString();
                string Tags = string.Format("DbId={{{0}}}, HPid={{{1}}}, Context={2}, MatchPrio={3}, {4}",
                                            DbId, HPid, FunctieContext, MatchPrioriteit, PartitieWriterInfoTxt);

                try
                {
                    DhDbLog.LogTrace("DTKLMAN_LMWZPWIIDB_TRSTRT", DhDbLogSeverity.Trace,
                        "LeesEnMatchEnWijzigDBPartitieWriterInfoInDb, " + Tags);

                    CheckRandvoorwaarden(true, "Lees en match en wijzig DBPartitieWriter-info in DB");

                    Boolean Result = DhDbDatabaseSet.LeesEnMatchEnWijzigDBPartitieWriterInfoInDb(DbId, HPid,
                                                                         FunctieContext, PartitieWriterInfo, MatchPrioriteit);

                    DhDbLog.LogTrace("DTKLMAN_LMWZPWIIDB_RESULT", DhDbLogSeverity.Trace,
                        string.Format("LeesEnMatchEnWijzigDBPartitieWriterInfoInDb, Result={0}, {1}", Result, Tags));

                    return Result;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_LMWZPWIIDB_FAAL", DhDbLogSeverity.Aal,
                                                        "LeesEnMatchEnWijzigDBPartitieWriterInfoInDb faalt, " + Tags, e);
                }
            } // lock
        }

        public static Boolean RenameMpDbPartitie(Guid DbId, Guid HPid, string NieuwePNaamInDb)
        {
            // Declared outside the lock so that the result trace below runs after the lock is
            // released. The try assigns it on every normal path, and the catch always throws.
            Boolean Result;
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_RENAMPART_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Rename Partitie in MPDB, DbId={0}, HPID={{{1}}}, NieuwePNaamInDb=[{2}]",
                            DbId, HPid, NieuwePNaamInDb));

                    CheckRandvoorwaarden(true, "rename Partitie");

                    // The empty-name check follows the user check, so with no user logged in the
                    // missing-user error is reported first.
                    if (string.IsNullOrEmpty(NieuwePNaamInDb))
                    {
                        throw new DhDbException("DTKLMAN_RENAMPART_NONAAM", DhDbLogSeverity.Aal,
                            "NieuwePNaamInDb is null of string.empty", null);
                    }

                    Result = DhDbDatabaseSet.RenameMpDbPartitie(DbId, HPid, NieuwePNaamInDb);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_RENAMPART_FAAL", DhDbLogSeverity.Aal,
                    string.Format("Renamen Partitie in MPDB faalt, DbId={0}, HPID={{{1}}}, NieuwePNaamInDb=[{2}]",
                    DbId, HPid, NieuwePNaamInDb), e);
                }
            } // lock

            DhDbLog.LogTrace("DTKLMAN_RENAMPART_RESULT", DhDbLogSeverity.Trace,
                string.Format("Rename Partitie in MPDB, DbId={0}, HPID={{{1}}}, NieuwePNaamInDb=[{2}], Gedaan={3}",
                DbId, HPid, NieuwePNaamInDb, Result));

            return Result;
        }

        /// <summary>
        /// Renames an open partition by its ZPid through DhDbDBPartitieSet, rather than a closed
        /// one by DbId and HPid; the result is again traced after the lock is released.
        /// </summary>
        public static Boolean RenameOpenMpDbPartitie(Guid ZPid, string NieuwePNaamInDb)
        {
            Boolean Result;
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_RENAMOPART_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Rename open Partitie in MPDB, ZPid={0}, NieuwePNaamInDb=[{1}]",
                            ZPid, NieuwePNaamInDb));

                    CheckRandvoorwaarden(true, "rename open Partitie");

                    if (string.IsNullOrEmpty(NieuwePNaamInDb))
                    {
                        throw new DhDbException("DTKLMAN_RENAMOPART_NONAAM", DhDbLogSeverity.Aal,
                            "NieuwePNaamInDb is null of string.empty", null);
                    }

                    Result = DhDbDBPartitieSet.RenameOpenMpDbPartitie(ZPid, NieuwePNaamInDb);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_RENAMOPART_FAAL", DhDbLogSeverity.Aal,
                    string.Format("Renamen open Partitie in MPDB faalt, ZPid={0}, NieuwePNaamInDb=[{1}]",
                    ZPid, NieuwePNaamInDb), e);
                }
            } // lock

            DhDbLog.LogTrace("DTKLMAN_RENAMOPART_RESULT", DhDbLogSeverity.Trace,
                string.Format("Rename open Partitie in MPDB, ZPid={0}, NieuwePNaamInDb=[{1}], Gedaan={2}",
                ZPid, NieuwePNaamInDb, Result));

            return Result;
        }

        /// <summary>
        /// Delete is empty-and-remove: forwards with VerwijderOokPartitieInfo set to true.
        /// VolgNrAdminMagWeg defaults to false in both methods.
        /// </summary>
        public static void VerwijderGeslotenMpDbPartitie(Guid DbId, Guid HPid, Boolean VolgNrAdminMagWeg = false)
        {
            MaakLeegGeslotenMpDbPartitie(DbId, HPid, true, VolgNrAdminMagWeg);
        }

        /// <summary>
        /// Addresses the closed partition by DbId and HPid rather than by an open-partition ZPid,
        /// and passes both flags straight to DhDbDatabaseSet.
        /// </summary>
        public static void MaakLeegGeslotenMpDbPartitie(Guid DbId, Guid HPid,
                                                            Boolean VerwijderOokPartitieInfo,
                                                            Boolean VolgNrAdminMagWeg = false)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_MLGMPDBP_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Maak leeg gesloten MPDB-Partitie, DbId={0}, HPID={{{1}}}, ", DbId, HPid) +
                        string.Format("VerwijderOokPartitieInfo={0}, VolgNrAdminMagWeg={1}", VerwijderOokPartitieInfo, VolgNrAdminMagWeg));

                    CheckRandvoorwaarden(true, "maak leeg gesloten MPDB-Partitie");

                    DhDbDatabaseSet.MaakLeegGeslotenMpDbPartitie(DbId, HPid, VerwijderOokPartitieInfo, VolgNrAdminMagWeg);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_MLGMPDBP_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Leegmaken gesloten MPDB-Partitie faalt, DbId={0}, HPID={{{1}}}, ", DbId, HPid) +
                        string.Format("VerwijderOokPartitieInfo={0}, VolgNrAdminMagWeg={1}", VerwijderOokPartitieInfo, VolgNrAdminMagWeg), e);
                }
            } // lock
        }

        /// <summary>
        /// Single-partition form: the database id alone identifies the partition.
        /// </summary>
        public static void MaakLeegGeslotenSpDbPartitie(Guid DbId, Boolean VolgNrAdminMagWeg = false)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_MLGSPDBP_TRSTRT", DhDbLogSeverity.Trace,
                        string.Format("Maak leeg gesloten SPDB-Partitie, DbId={0}, VolgNrAdminMagWeg={1}", DbId, VolgNrAdminMagWeg));

                    CheckRandvoorwaarden(true, "maak leeg gesloten SPDB-Partitie");

                    DhDbDatabaseSet.MaakLeegGeslotenSpDbPartitie(DbId, VolgNrAdminMagWeg);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_MLGSPDBP_FAAL", DhDbLogSeverity.Aal,
                        string.Format("Leegmaken gesloten SPDB-Partitie faalt, DbId={0}, VolgNrAdminMagWeg={1}", DbId, VolgNrAdminMagWeg), e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie met extra parameter 'SaveAs'.")]
        public static void KloonDatabase(Guid DbId, string KloonDbDirPad)
        {
            // Obsolete overload that defaults SaveAs to true.
            KloonDatabase(DbId, true, KloonDbDirPad);
        }

        public static void KloonDatabase(Guid DbId, Boolean SaveAs, string KloonDbDirPad)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_KLOONDB_TRSTRT", DhDbLogSeverity.Trace,
                        $"Kloon DB {DbId} naar dir [{KloonDbDirPad}], SaveAs={SaveAs}");

                    CheckRandvoorwaarden(true, "klonen Database");

                    DhDbDatabaseSet.KloonDatabase(DbId, SaveAs, KloonDbDirPad);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_KLOONDB_FAAL", DhDbLogSeverity.Aal,
                    "Klonen database faalt", e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie met extra parameter 'SaveAs'.")]
        public static Guid KloonPartitieNaarNieuwePartitieInOpenMpDb(Guid BronZPid, Guid DoelDbId, string DoelPartitieLogNaam,
                                                            string DoelPartitieNaamInDb, Boolean SluitBronDbNaAfloop)
        {
            return KloonPartitieNaarNieuwePartitieInOpenMpDb(BronZPid, true, DoelDbId, DoelPartitieLogNaam, DoelPartitieNaamInDb, SluitBronDbNaAfloop);
        }

        /// <summary>
        /// Copies source partition BronZPid into a new partition of the already-open database
        /// DoelDbId and returns the id from DhDbDatabaseSet. SaveAs and SluitBronDbNaAfloop are
        /// passed through unchanged.
        /// </summary>
        public static Guid KloonPartitieNaarNieuwePartitieInOpenMpDb(Guid BronZPid, Boolean SaveAs, Guid DoelDbId,
                                                            string DoelPartitieLogNaam, string DoelPartitieNaamInDb,
                                                            Boolean SluitBronDbNaAfloop)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_KPNNPIOMD_START", DhDbLogSeverity.Trace,
                        $"Kloon P naar open MPDB, SaveAs={SaveAs}, doelDB={{{DoelDbId}}}, " +
                        $"doelP=[{DoelPartitieLogNaam}][{DoelPartitieNaamInDb}], " +
                        $"bronP={{{BronZPid}}}, SluitBronDb={DhDbTools.Bool2String(SluitBronDbNaAfloop)}");

                    CheckRandvoorwaarden(true, "kloon partitie 1");

                    return DhDbDatabaseSet.KloonPartitieNaarNieuwePartitieInOpenMpDb(BronZPid, SaveAs, DoelDbId, DoelPartitieLogNaam, DoelPartitieNaamInDb,
                        SluitBronDbNaAfloop);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_KPNNPIOMD_FAAL", DhDbLogSeverity.Aal,
                        "Functie KloonPartitieNaarNieuwePartitie faalt", e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie met extra parameter 'SaveAs'.")]
        public static void KloonPartitieNaarNieuweDatabase(System.Guid BronZPid, DhDbKluis2Manager.DhDbDatabaseSpec DoelDbSpec,
            string DoelPartitieLogNaam, string DoelPartitieNaamInDb, Boolean SluitBronDbNaAfloop,
            out Guid DoelDbId, out Guid DoelPid)
        {
            // Obsolete overload that defaults SaveAs to true.
            KloonPartitieNaarNieuweDatabase(BronZPid, true, DoelDbSpec, DoelPartitieLogNaam, DoelPartitieNaamInDb,
                                                SluitBronDbNaAfloop, out DoelDbId, out DoelPid);
        }

        public static void KloonPartitieNaarNieuweDatabase(System.Guid BronZPid, Boolean SaveAs,
            DhDbKluis2Manager.DhDbDatabaseSpec DoelDbSpec, string DoelPartitieLogNaam, string DoelPartitieNaamInDb,
            Boolean SluitBronDbNaAfloop, out Guid DoelDbId, out Guid DoelPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // FoutGevangen tells the finally block whether the try failed, because finally
                // cannot see the caught exception. DoelDb stays null until the target database is
                // open.
                bool FoutGevangen = false;
                DhDbDatabase DoelDb = null;

                try
                {
                    // A null DoelDbSpec throws here, inside the try, so it is wrapped; the finally
                    // then finds DoelDb null and closes nothing.
                    if (!DoelDbSpec.IsMultiPartitieDb)
                    {
                        // Dit is nodig om een SPDB te klonen naar een MPDB met de juiste Partitie-LogNaam en PNaamInDb.
                        DoelPartitieLogNaam = DoelDbSpec.DbLogNaam;
                        DoelPartitieNaamInDb = DoelDbSpec.DbLogNaam;
                    }

                    DhDbLog.LogTrace("DTKLMAN_KPNNEWDB_START", DhDbLogSeverity.Trace,
                        $"Kloon P naar nieuwe DB, SaveAs={SaveAs}, " +
                        "doelDB=" + DoelDbSpec.LogInfo + ",doelDBsoort=" + DoelDbSpec.DbSoortInfo +
                        ",doelPlek=" + DoelDbSpec.GeefLocatieInfo(true) + ", " +
                        $"doelP=[{DoelPartitieLogNaam}][{DoelPartitieNaamInDb}], " +
                        $"bronP={{{BronZPid}}}, SluitBronDb={DhDbTools.Bool2String(SluitBronDbNaAfloop)}");

                    CheckRandvoorwaarden(true, "kloon partitie 2");

                    // true: the target is created as a new database, so it must not already exist
                    // in the form the spec describes.
                    DoelDb = DhDbDatabaseSet.OpenDatabase(DoelDbSpec, true);

                    // With SaveAs the caller gets the target database id. Without it the caller
                    // gets Guid.Empty, because that target is closed again in the finally.
                    DoelDbId = SaveAs ? DoelDb.Id : Guid.Empty;
                    DoelPid = DhDbDatabaseSet.KloonPartitieNaarNieuwePartitie(BronZPid, SaveAs, DoelDb,
                                                        DoelPartitieLogNaam, DoelPartitieNaamInDb,
                                                        SluitBronDbNaAfloop);
                }
                catch (Exception e)
                {
                    FoutGevangen = true;
                    throw new DhDbException("DTKLMAN_KPNNEWDB_FAAL", DhDbLogSeverity.Aal,
                        "Functie KloonPartitieNaarNieuweDatabase faalt", e);
                }
                finally
                {
                    // Bij non-SaveAs moet deze doeldatabase alsnog sluiten.
                    // Bij SaveAs sluit hij niet.
                    if (!SaveAs || FoutGevangen)
                    {
                        // Hm, zou niet null moeten zijn als !SaveAs, maar toch.
                        if (DoelDb != null)
                        {
                            try
                            {
                                // Closed when SaveAs is false, and on any failure even with
                                // SaveAs. Example: SaveAs true with success leaves the target
                                // open; SaveAs false with success closes it once cloning is done.
                                DhDbDatabaseSet.CloseDatabaseEnZijnDbPartities(DoelDb, false);
                            }
                            catch (System.Exception e2)
                            {
                                DhDbException e3 = new DhDbException("DTKLMAN_KPNNEWDB_CLOSDOELDB", DhDbLogSeverity.Aal,
                                    "Sluiten nieuwe DoelDb " + DoelDbSpec.LogInfo + " faalt", e2);
                                // A close failure is thrown only if the clone itself succeeded.
                                // After an earlier failure it is dropped, so DTKLMAN_KPNNEWDB_FAAL
                                // keeps propagating.
                                if (!FoutGevangen)
                                {
                                    throw e3;
                                }
                            }
                        }
                    }
                }
            } // lock
        }

        public static void BinWrite(string FilePad, Boolean VerwijderAchterafKfboEigFilterVlaggen,
                                    System.Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // The version defaults to a current timestamp from GeefTimeStampYMDHM, and the postfix
            // to string.Empty.
            string Versie = DhDbTools.GeefTimeStampYMDHM();
            BinWrite(FilePad, Versie, string.Empty, VerwijderAchterafKfboEigFilterVlaggen, DbPartitieSpecId, Niveau);
        }

        public static void BinWrite(string FilePad, string Versie, string Postfix, Boolean VerwijderAchterafKfboEigFilterVlaggen,
                                    System.Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_BINWRIT_START", DhDbLogSeverity.Trace,
                        string.Format("Start BinWrite, file=[{0}], DBP(G)={{{1}}}|{2}", FilePad, DbPartitieSpecId, Niveau));

                    // Version 0 in use needs no table entry; any other version must have a
                    // non-null entry in BINFILE_VERSIE_ROW. Example: version 2 with
                    // BINFILE_VERSIE_ROW[2] null stops the write before any partition is resolved.
                    if ((Int32)DhDbMemDbpManager.BinFileVersieInGebruik != 0 &&
                            DhDbMemDbpManager.BINFILE_VERSIE_ROW[(Int32)DhDbMemDbpManager.BinFileVersieInGebruik] == null)
                    {
                        throw new DhDbException("DTKLMAN_BINWRIT_VRSNTSPRT", DhDbLogSeverity.Aal,
                            "Versie bij BinWrite is niet ondersteund: " + DhDbMemDbpManager.BinFileVersieInGebruik.ToString(), null);
                    }

                    DhDbDBPartitie DBP;
                    // WilSchrijven false: writing a file out of the partition does not change the
                    // partition, so read-only partitions are accepted. Niveau is updated by
                    // reference, so the failure message shows the resolved level.
                    DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out DBP);

                    DhDbMemDbpManager MemMgr = DBP.MemDbpManager;

                    // A partition in in-memory search mode cannot be written out; this is checked
                    // before any property flags are marked.
                    if (MemMgr.ZOEKMODUS)
                    {
                        throw new DhDbException("DTKLMAN_BINWRIT_MEMDBPZKMOD", DhDbLogSeverity.Aal,
                            "Functie BinWrite mag niet als MemoryDbPartitie-zoekmodus actief is voor DBP", null);
                    }

                    // A null version falls back to a timestamp here too, while an empty string is
                    // kept as given.
                    if (Versie == null)
                    {
                        Versie = DhDbTools.GeefTimeStampYMDHM();
                    }

                    // Markeer voor afloop de eigenschappen tbv flags FilterOp en FilterIn die in Kfbos gefilterd worden op basis van aanwezigheid in het binfile.
                    // En verwijder ze desgewenst weer bij afloop in alle kfbos.
                    DhDbEigsBijPlusFilters FfInBinEigs = new DhDbEigsBijPlusFilters(MemMgr, true, true);
                    // Marking happens before BinWriteIntern so the marks are in place when the
                    // file is written. The optional removal afterwards runs only after a
                    // successful write, because an exception skips it.
                    FfInBinEigs.MarkeerEigenschappenTbvPlusFilters();

                    MemMgr.BinWriteIntern(FilePad, Versie, Postfix);

                    if (VerwijderAchterafKfboEigFilterVlaggen)
                    {
                        FfInBinEigs.VerwijderNietFilterOpEigsVlaggenInAlleKfbos();
                    }
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_BINWRIT_FAAL", DhDbLogSeverity.Aal,
                    string.Format("BinWrite faalt, file=[{0}], DBP(G)={{{1}}}|{2}", FilePad, DbPartitieSpecId, Niveau), e);
                }
            } // lock
        }

        /// <summary>
        /// Compacts the database DbId through DhDbDatabaseSet under the usual lock, user check and
        /// error wrapping.
        /// </summary>
        public static void CompactDatabase(Guid DbId)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbLog.LogTrace("DTKLMAN_CPCTDB_TRSTRT", DhDbLogSeverity.Trace,
                        "Compact DB " + DbId.ToString());

                    CheckRandvoorwaarden(true, "compacten Database");

                    DhDbDatabaseSet.CompactDatabase(DbId);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_CPCTDB_FAAL", DhDbLogSeverity.Aal,
                    "Compacten database faalt", e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie DumpDbPartitie")]
        public static void DumpDb(Guid DbId, bool InclItems, bool InclEigs)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_DUMPDB_OBSOLETE"); // Nooit hierachter komen.
        }

        public static void DumpDbPartitie(Guid ZPid, bool InclItems, bool InclEigs)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    // The dump is delegated to AldeRenInstantieerLib rather than the database set,
                    // and both include flags appear in the error text.
                    CheckRandvoorwaarden(true, "dump databasepartitie");
                    AldeRenInstantieerLib.DumpDbPartitie(ZPid, InclItems, InclEigs);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_DUMPDBP_ERROR", DhDbLogSeverity.Aal,
                    "Fout in DumpDbPartitie, ZPID=" + ZPid.ToString() + "," + DhDbTools.Bools2String(InclItems, InclEigs), e);
                }
            } // lock
        }

        [Obsolete("Gebruik functie GeefStatusVanDataInDbpBijInlezen, voor een DB-partitie ipv voor een DB.")]
        public static string GeefStatusVanDataInDbBijInlezen(Guid DatabaseId)
        {
            DhDbLog.LogAssert(false, "DTKLMAN_GSVDIDBI_OBSOLETE"); // Nooit hierachter komen.
            return null;
        }

        /// <summary>
        /// Takes the lock and wraps errors but does no user check, so it also works while no user
        /// is logged in; GeefDbIdVoorZPid below behaves the same way.
        /// </summary>
        public static string GeefStatusVanDataInDbpBijInlezen(Guid ZPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    return DhDbDBPartitieSet.GeefStatusVanDataInDbpBijInlezen(ZPid);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GSVDIDBPI_ERROR", DhDbLogSeverity.Aal,
                        string.Format("Fout in GeefStatusVanDataInDbpBijInlezen, ZPid={0}", ZPid), e);
                }
            } // lock
        }

        public static Guid GeefDbIdVoorZPid(Guid ZPid)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    return DhDbDBPartitieSet.GeefDbIdVoorZPid(ZPid);
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMAN_GFDBIDVZPID_FAAL", DhDbLogSeverity.Aal,
                    "Functie GeefDbIdVoorZPid faalt", e);
                }
            } // lock
        }

        // Alleen voor BCB-gebruik.
        public static DhDbDatabaseLockStatus DatabaseLockStatusCallback
        {
            set
            {
                lock (DhDbDataManager.LOCK_OBJECT)
                {
                    // Write-once: setting is allowed while DhDbDatabaseManager still holds null,
                    // and any later set throws. There is no getter, so the value cannot be read
                    // back through this property.
                    if (DhDbDatabaseManager.DatabaseLockStatusCallback != null)
                    {
                        throw new DhDbException("DTKLMAN_DBLCKSTS_NTNULL", DhDbLogSeverity.Aal,
                            "Mag callback-functie DatabaseLockStatusCallback niet nogmaals zetten", null);
                    }

                    DhDbDatabaseManager.DatabaseLockStatusCallback = value;
                }
            }
        }

        private static Guid OpenZoekSessieInDbPartitieGroepIntern(string ZsNaam, Guid DbpGId,
            DhDbZoekSessie2.eDhDbSkipArchiefBos SkipArchiefBos,
            Boolean PropageerVirginInBedrijfmodusAlleenDown, Boolean PropageerVirginInBedrijfmodusAlleenDownSinglestep,
            Boolean EvalueerReceptenVoorVerzamelenZoekMatchWaarden,
            Boolean EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden)
        {
            // Runs under the caller's lock. The user check comes before the group-id check, so
            // with no user logged in the missing-user error is reported even for an empty group
            // id.
            CheckRandvoorwaarden(true, "openen ZoekSessie");

            CheckDbPartitieGroepIdIsNietGuidEmpty(DbpGId);

            return DhDbZoekSessie2Set.OpenZoekSessie(ZsNaam, DbpGId, SkipArchiefBos,
                                                        PropageerVirginInBedrijfmodusAlleenDown,
                                                        PropageerVirginInBedrijfmodusAlleenDownSinglestep,
                                                        EvalueerReceptenVoorVerzamelenZoekMatchWaarden,
                                                        EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden);
        }

        /// <summary>
        /// Guards against Guid.Empty as a group id before a search session is opened on it.
        /// </summary>
        private static void CheckDbPartitieGroepIdIsNietGuidEmpty(Guid DbpGId)
        {
            if (DbpGId == Guid.Empty)
            {
                throw new DhDbException("DTKLMAN_CHDBPGI0_DBPGID0", DhDbLogSeverity.Aal,
                    "DatabasePartitieGroep-id mag niet Guid.Empty zijn", null);
            }
        }

        private static void CheckZoekSessieIdIsNietGuidEmpty(Guid ZsId)
        {
            if (ZsId == Guid.Empty)
            {
                throw new DhDbException("DTKLMAN_CHZSI0_ZSID0", DhDbLogSeverity.Aal,
                    "ZoekSessie-id mag niet Guid.Empty zijn", null);
            }
        }

        /// <summary>
        /// Precondition gate used by most public calls. With CheckErIsUser true and
        /// DhDbUser2.ErIsUser false it throws DTKLMAN_CHKRNDVW_NOUSR, with Tag naming the refused
        /// action; with false it does nothing.
        /// </summary>
        internal static void CheckRandvoorwaarden(Boolean CheckErIsUser, string Tag)
        {
            if (CheckErIsUser && !DhDbUser2.ErIsUser)
            {
                throw new DhDbException("DTKLMAN_CHKRNDVW_NOUSR", DhDbLogSeverity.Aal,
                    "Er is geen user ingelogd, [" + Tag + "] mag niet", null);
            }
        }
#endregion KLUIS-2-MANAGER METHODS:

#region INTERNAL MEMDBPMGR/OPDRACHTEN METHODS:

#region VOORAUSLOPENDE METHODS:

        /// <summary>
        /// Single-partition entry point: asserts that the partition is present and passes a null
        /// group, so VoerOpdrachtUitVoorDbpSpec takes its single-partition branch.
        /// </summary>
        internal static void VoerOpdrachtUitVoorDbp(AldeRenOpdracht Opdracht, DhDbDBPartitie DbPartitie)
        {
            DhDbLog.LogAssert(DbPartitie != null, "DTKLMAN_VOPDUITDBP_NODBP");

            VoerOpdrachtUitVoorDbpSpec(Opdracht, DbPartitie, null);
        }

        internal static void VoerOpdrachtUitVoorDbpSpec(AldeRenOpdracht Opdracht, DhDbDBPartitie DbPartitie,
                                                                DhDbDBPartitieGroep DbPartitieGroep)
        {
            DhDbLog.LogTrace("DTKLMAN_VOPDUITDBPS_VOPDUIT", DhDbLogSeverity.Debug, "Uitvoeren opdracht");

            DhDbLog.LogAssert(Opdracht != null, "DTKLMAN_VOPDUITDBPS_NOOPD");

            // Group branch: the partition is null, so the group must be present, and the command
            // chooses which levels it runs on.
            if (DbPartitie == null)
            {
                DhDbLog.LogAssert(DbPartitieGroep != null, "DTKLMAN_VOPDUITDBPS_NODBPG");

                // The command is told how many levels exist and is then asked for its next target
                // level until it answers 252. Example: for a group of 3 partitions, the answers 2,
                // 0, 252 run the command on level 2, then on level 0, then stop. An answer of 3 or
                // more throws DTKLMAN_VOPDUITDBPS_DBPNIVOERR.
                byte NivoInc = (byte)DbPartitieGroep.AantalDbPartities;
                Opdracht.Initialiseer(NivoInc);

                Boolean BestemmingOk = true;
                while (BestemmingOk)
                {
                    byte DbpNivo = Opdracht.GeefBestemming();
                    DhDbLog.LogTrace("DTKLMAN_VOPDUITDBPS_BESTM", DhDbLogSeverity.Debug, "Opdracht kiest DBP-nivo " + DbpNivo);

                    if (DbpNivo == 252)
                    {
                        BestemmingOk = false;
                    }
                    else
                    {
                        if (DbpNivo >= NivoInc)
                        {
                            throw new DhDbException("DTKLMAN_VOPDUITDBPS_DBPNIVOERR", DhDbLogSeverity.Fout,
                                "Databasepartitiegroepnivo bestaat niet: " + DbpNivo, null);
                        }

                        // The two false arguments are passed as given. A null partition at a level
                        // inside the range throws DTKLMAN_VOPDUITDBPS_NDBP.
                        DhDbDBPartitie DBP = DbPartitieGroep.DatabasePartitie(DbpNivo, false, false);
                        if (DBP == null)
                        {
                            throw new DhDbException("DTKLMAN_VOPDUITDBPS_NDBP", DhDbLogSeverity.Fout,
                                "Databasepartitie bestaat niet op nivo: " + DbpNivo, null);
                        }

                        VoerOpdrachtUitVoor1Dbp(Opdracht, DBP, DbpNivo.ToString());
                    }
                }
            }
            else
            {
                // One partition: initialised with 1, and logged as level "quatano" because there is no
                // group level.
                Opdracht.Initialiseer(1);
                VoerOpdrachtUitVoor1Dbp(Opdracht, DbPartitie,"quatano");
            }

            // Reached in both branches, but only when every run finished without an exception; a
            // throw from any level skips Beeindig.
            Opdracht.Beeindig();
        }

        private static void VoerOpdrachtUitVoor1Dbp(AldeRenOpdracht Opdracht, DhDbDBPartitie DBP, string NivoStr)
        {
            DhDbLog.LogTrace("DTKLMAN_VOPDUIT1DBP_BEWDBP", DhDbLogSeverity.Debug, "DbPartitie bewerken door opdracht,nivo=" +
                NivoStr + " DBP=" + DBP.LogTag);

            DhDbDatabaseManager DatabaseMgr = DBP.Database.DatabaseManager;
            DhDbLog.LogAssert(DatabaseMgr != null, "DTKLMAN_VOPDUIT1DBP_NDBMAN");

            DhDbMemDbpManager MemDbpMgr = DBP.MemDbpManager;
            DhDbLog.LogAssert(MemDbpMgr != null, "DTKLMAN_VOPDUIT1DBP_NMMDBPMAN");

            // On a read-only partition, commands of the add, change and delete types are refused.
            // Any other command type runs regardless of MagAlleenLezen.
            if (DBP.MagAlleenLezen)
            {
                if (Opdracht is AldeRenOpdrachtVoegToe || Opdracht is AldeRenOpdrachtWijzig || Opdracht is AldeRenOpdrachtVerwijder)
                {
                    throw new DhDbException("DTKLMAN_VOPDUIT1DBP_NOMUTAT", DhDbLogSeverity.Fout,
                        "Databasepartitie mag niet gemuteerd worden, nivo=" + NivoStr + " DBP=" + DBP.LogTag, null);
                }
            }

            // Both managers come from the partition itself: the database manager executes the
            // command against that partition's in-memory manager.
            DatabaseMgr.VoerOpdrachtUit(Opdracht, MemDbpMgr);
        }

        internal static void BepaalParametersVoorLezendeOpdrachten(Guid DbPartitieSpecId,
                out DhDbDBPartitie DBP, out DhDbDBPartitieGroep DBPG, ref bool Forceer, ref byte Niveau,
                ref Boolean InFysiekeDb)
        {
            // Resolves a partition or group id for reading. A plain partition sets Niveau to 0.
            // For a group, DBP_NIVO_ALLES with exactly one partition picks that partition at level
            // 0; with several partitions, DBP stays null and the caller handles the whole group.
            // Any other level selects one partition.
            Kluis2.iDhDbDBPartitieSpecificatie DbPartitieSpec = DhDbDBPartitieGroepSet.GeefDBPartitieSpec(DbPartitieSpecId);

            bool HeelMemDbp = true;
            DBPG = null;
            DBP = null;

            if (DbPartitieSpec is DhDbDBPartitieGroep)
            {
                DBPG = (DhDbDBPartitieGroep)DbPartitieSpec;

                // An empty group is refused before any level is inspected.
                if (DBPG.AantalDbPartities == 0)
                {
                    throw new DhDbException("DTKLMAN_BPPRVRLZOP_DBPGLEEG", DhDbLogSeverity.Aal,
                        "DBPG bevat geen DBPs: " + DbPartitieSpecId.ToString(), null);
                }

                // Bij een DhDbDBPartitieGroep wordt met een specifiek Niveau gewerkt.
                // Bij Niveau QUATANO kijken we of er maar één DBP is
                // en pakken dát dan en anders laten we het over aan de caller.
                if (Niveau == DhDbGlobals.DBP_NIVO_ALLES)
                {
                    // Only the one-partition case is reduced to a single partition; with two or
                    // more, HeelMemDbp becomes false and DBP stays null.
                    if (DBPG.AantalDbPartities == 1)
                    {
                        DBP = DBPG.DBPartitieList[0];
                        Niveau = 0;
                    }
                    else
                    {
                        HeelMemDbp = false;
                    }
                }
                else
                {
                    // DBP_NIVO_HOOGSTE is tested before the range check, so the sentinel is mapped
                    // instead of rejected. Example: 4 partitions give Niveau 3. Any other level
                    // must be below the partition count.
                    if (Niveau == DhDbGlobals.DBP_NIVO_HOOGSTE)
                    {
                        Niveau = (byte)(DBPG.AantalDbPartities - 1);
                    }
                    else if (Niveau >= DBPG.AantalDbPartities)
                    {
                        throw new DhDbException("DTKLMAN_BPPRVRLZOP_DBPGNIVO", DhDbLogSeverity.Aal,
                        "DBPG " + DbPartitieSpecId.ToString() + " met " + DBPG.AantalDbPartities.ToString() + " DBPs heeft niet Niveau=" + Niveau.ToString(),
                        null);
                    }

                    DBP = DBPG.DBPartitieList[Niveau];
                }
            }
            else if (DbPartitieSpec is DhDbDBPartitie)
            {
                DBP = (DhDbDBPartitie)DbPartitieSpec;
                Niveau = 0;
            }
            else
            {
                DhDbLog.LogAssert(false, "DTKLMAN_BPPRVRLZOP_DBPSPEC");
            }

            // When one partition was chosen, a BinFile database switches InFysiekeDb off and
            // Forceer is always cleared for reads. When a whole group is read, asking for the
            // physical database is refused.
            if (HeelMemDbp)
            {
                // Vlag op false zetten voor BinFiles, omdat binfiles altijd alleen lezen aan het hebben zijn.
                if (DBP.Database.IsBinFile)
                {
                    InFysiekeDb = false;
                }

                // Forceer is alleen bij Schrijfopdrachten aan te zetten.
                Forceer = false;
            }
            else
            {
                if (InFysiekeDb)
                {
                    throw new DhDbException("DTKLMAN_BPPRVRLZOP_DBPGFYSK", DhDbLogSeverity.Aal,
                        "Voor Fysieke-DB moet je DBP opgeven ipv DBPG: " + DbPartitieSpecId.ToString(), null);
                }
            }
        }

        internal static void BepaalParametersVoorSchrijvendeOpdrachten(Guid DbPartitieSpecId, ref byte Niveau,
                                                                    out DhDbDBPartitie DBP)
        {
            // Same resolution as BepaalDbpUitDbpSpecEnNiveau with the write check switched on.
            BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, true, out DBP);
        }

        internal static void BepaalDbpUitDbpSpecEnNiveau(Guid DbPartitieSpecId, ref byte Niveau, Boolean WilSchrijven,
                                                                        out DhDbDBPartitie DbPartitie)
        {
            // Maps a spec id to exactly one partition; unlike the read path, DBP_NIVO_ALLES gets
            // no special handling here.
            Kluis2.iDhDbDBPartitieSpecificatie DbpGSpec = DhDbDBPartitieGroepSet.GeefDBPartitieSpec(DbPartitieSpecId);

            if (DbpGSpec is DhDbDBPartitieGroep)
            {
                DhDbDBPartitieGroep DbpG = (DhDbDBPartitieGroep)DbpGSpec;

                if (DbpG.AantalDbPartities == 0)
                {
                    throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBPGLEEG", DhDbLogSeverity.Aal,
                        "DBPG bevat geen DBPs: " + DbPartitieSpecId.ToString(), null);
                }

                // DBP_NIVO_HOOGSTE becomes AantalDbPartities minus 1; for example, a group of 2
                // gives level 1. Other levels must be below the count, and a plain partition id
                // forces Niveau to 0.
                if (Niveau == DhDbGlobals.DBP_NIVO_HOOGSTE)
                {
                    Niveau = (byte)(DbpG.AantalDbPartities - 1);
                }
                else if (Niveau >= DbpG.AantalDbPartities)
                {
                    throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBPGNIVO", DhDbLogSeverity.Aal,
                        "DBPG " + DbPartitieSpecId.ToString() + " met " + DbpG.AantalDbPartities.ToString() + " DBPs heeft niet Niveau=" + Niveau.ToString(),
                        null);
                }

                DbPartitie = DbpG.DBPartitieList[Niveau];
            }
            else if (DbpGSpec is DhDbDBPartitie)
            {
                DbPartitie = (DhDbDBPartitie)DbpGSpec;
                Niveau = 0;
            }
            else
            {
                DhDbLog.LogAssert(false, "DTKLMAN_BPDBPUDBPSEN_DBPSPEC");
                DbPartitie = null;
            }

            // For a write to a read-only partition, the most specific reason is reported: BinFile
            // first, then a read-only database file, then the partition's own read-only state.
            // Example: a read-only partition in a BinFile database always reports
            // DTKLMAN_BPDBPUDBPSEN_DBPBINFIL, whatever the file flag says.
            if (WilSchrijven && DbPartitie.DbpIsReadOnly)
            {
                if (DbPartitie.Database.IsBinFile)
                {
                    throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBPBINFIL", DhDbLogSeverity.Aal,
                        "Mag niet wijzigen in DBP: is BinFile, DBP=" + DbPartitieSpecId.ToString(), null);
                }

                if (DbPartitie.Database.DatabaseManager.FileIsReadOnly)
                {
                    throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_FLRDONLY", DhDbLogSeverity.Aal,
                        "Mag niet wijzigen in DBP: DB-file is readonly, DBP=" + DbPartitieSpecId.ToString(), null);
                }

                throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBPRDONLY", DhDbLogSeverity.Aal,
                    "Mag niet wijzigen in DBP: DBP is readonly, DBP=" + DbPartitieSpecId.ToString(), null);
            }
        }
#endregion VOORAUSLOPENDE METHODS:

#region INTERNAL MEMDBPMGR/OPDRACHTEN MANAGER RELATED METHODS:

        //******************************************************************************************
        //* Methods voor het beheren van opdrachten.
        //******************************************************************************************

        internal static eDhDbDatabaseSoort BepaalDbSoortUitDbSoortSpec(DhDbDatabaseSoortSpec DatabaseSoortSpec)
        {
            eDhDbDatabaseSoort DbSoort;

            // Maps the kind-spec subclass to the enum. SQL Server has no kind spec because its
            // spec reports the kind directly.
            if (DatabaseSoortSpec is DhDbDatabaseSoortSpecBinFile)
            {
                DbSoort = eDhDbDatabaseSoort.BinFile;
            }
            else if (DatabaseSoortSpec is DhDbDatabaseSoortSpecSqlServerCE)
            {
                DbSoort = eDhDbDatabaseSoort.SqlServerCE;
            }
            else if (DatabaseSoortSpec is DhDbDatabaseSoortSpecAccess)
            {
                DbSoort = eDhDbDatabaseSoort.Access;
            }
            else if (DatabaseSoortSpec is DhDbDatabaseSoortSpecSQLite)
            {
                DbSoort = eDhDbDatabaseSoort.SQLite;
            }
            else if (DatabaseSoortSpec == null)
            {
                // A null spec fails every is-test above, so it reaches this explicit branch; an
                // unrecognised subclass falls through to the wrong-type error.
                throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBSRTSPECNLL", DhDbLogSeverity.Aal,
                    "DatabaseSoortSpec is null", null);
            }
            else
            {
                throw new DhDbException("DTKLMAN_BPDBPUDBPSEN_DBSRTSPECTP", DhDbLogSeverity.Aal,
                    "DatabaseSoortSpec heeft fout type", null);
            }

            return DbSoort;
        }

        internal static void CheckDbSoortToegestaan(eDhDbDatabaseSoort DbSoort, Boolean[] DbSoortenToegestaan)
        {
            // Indexes the table by the kind's byte value, and a false entry throws. With the
            // tables filled by the static constructor, Access (3) is rejected for both new and
            // existing databases, and BinFile (0) only for new ones.
            if (!DbSoortenToegestaan[(byte)DbSoort])
            {
                throw new DhDbException("DTKLMAN_CHDRSRTTGS_NOTALLOW", DhDbLogSeverity.Aal,
                    string.Format("DatabaseSoort [{0}] is niet toegestaan", DbSoort), null);
            }
        }

        /// <summary>
        /// Signature of the callback set through DatabaseLockStatusCallback: the database id and
        /// whether it is locked.
        /// </summary>
        public delegate void DhDbDatabaseLockStatus(Guid DatabaseId, bool Locked);

        /// <summary>
        /// Abstract description of a database to open. Subclasses supply the kind, the location and
        /// the allowed-kind check, while this base holds the shared flags, fixed at construction.
        /// </summary>
        public abstract class DhDbDatabaseSpec
        {
            internal readonly bool IsMultiPartitieDb;
            internal readonly bool WilAlleenLezen;
            internal readonly eDhDbDatabaseUpgradenActie DatabaseUpgradenActie;
            internal readonly string DbLogNaam;
            internal readonly string LogInfo;

            internal abstract string DbSoortInfo { get; }
            internal abstract eDhDbDatabaseSoort DbSoort { get; }
            internal abstract string LocatieId { get; }
            internal abstract string GeefLocatieInfo(bool Compleet);
            internal abstract bool IsFileDb { get; }
            internal abstract bool IsNetwerkFileDb { get; }

            internal DhDbDatabaseSpec(bool IsMultiPartitieDb, bool WilAlleenLezen,
                eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, string DbLogNaam)
            {
                // An empty log name is rejected here, before any subclass constructor body runs,
                // so this exception is not wrapped by a subclass's FAAL error.
                if (string.IsNullOrEmpty(DbLogNaam))
                {
                    throw new DhDbException("DTKLMANDBSP_CTR_NOLOGNM", DhDbLogSeverity.Aal,
                        "DbLogNaam is null of leeg", null);
                }

                this.DbLogNaam = DbLogNaam;

                this.IsMultiPartitieDb = IsMultiPartitieDb;
                this.WilAlleenLezen = WilAlleenLezen;
                this.DatabaseUpgradenActie = DatabaseUpgradenActie;

                // LogInfo is composed once, from the log name, the multi-partition flag and the
                // read-only wish, and is reused in every trace and error message about this spec.
                LogInfo = "[" + DbLogNaam + "]mpdb=" + DhDbTools.Bool2String(IsMultiPartitieDb) +
                            ",r/o=" + DhDbTools.Bool2String(WilAlleenLezen);
            }

            /// <summary>
            /// Each subclass checks its own kind, or every kind it lists, against the table it is
            /// given.
            /// </summary>
            internal abstract void CheckDbSoortenToegestaan(bool[] DbSoortenToegestaan);
        }

        /// <summary>
        /// Describes a SQL Server database by connection string. The server and database names
        /// taken from it form the location id.
        /// </summary>
        public class DhDbSqlServerDatabaseSpec : DhDbDatabaseSpec
        {
            internal readonly string ConnectionString;
            internal readonly string ServerNaam;
            internal readonly string DatabaseNaam;

            private readonly string mLocatieId;

            /// <summary>
            /// Obsolete: a DbVersieUpdatenMag of true maps to GeheelUpgraden and false to
            /// NietUpgraden.
            /// </summary>
            [Obsolete("Gebruik CTR met enum-parameter DatabaseUpgradenActie ipv bool-parameter DbVersieUpdatenMag")]
            public DhDbSqlServerDatabaseSpec(string ConnectionString, bool IsMultiPartitieDb,
                bool WilAlleenLezen, bool DbVersieUpdatenMag, string DbLogNaam)
                : this(ConnectionString, IsMultiPartitieDb, WilAlleenLezen,
                    DbVersieUpdatenMag ? eDhDbDatabaseUpgradenActie.GeheelUpgraden : eDhDbDatabaseUpgradenActie.NietUpgraden, DbLogNaam)
            { }

            public DhDbSqlServerDatabaseSpec(string ConnectionString, bool IsMultiPartitieDb,
                bool WilAlleenLezen, eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, string DbLogNaam)
                : base(IsMultiPartitieDb, WilAlleenLezen, DatabaseUpgradenActie, DbLogNaam)
            {
                // Everything after the base constructor is wrapped, so a missing or unparseable
                // connection string and a missing server or database name all surface as
                // DTKLMANSSDBSP_CTR_FAAL, with the specific cause inside.
                try
                {
                    if (string.IsNullOrEmpty(ConnectionString))
                    {
                        throw new DhDbException("DTKLMANSSDBSP_CTR_NOCONNSTR", DhDbLogSeverity.Aal,
                            "ConnectionString is null of leeg", null);
                    }

                    this.ConnectionString = ConnectionString;

                    try
                    {
                        // SqlConnectionStringBuilder parses the string only to extract DataSource
                        // and InitialCatalog; the connection string itself is stored as given.
                        System.Data.SqlClient.SqlConnectionStringBuilder ConnStrBld =
                            new System.Data.SqlClient.SqlConnectionStringBuilder(ConnectionString);
                        ServerNaam = ConnStrBld.DataSource;
                        DatabaseNaam = ConnStrBld.InitialCatalog;
                    }
                    catch (Exception e)
                    {
                        throw new DhDbException("DTKLMANSSDBSP_CTR_CONNSTRERR", DhDbLogSeverity.Aal,
                            "SqlServer connectionstring is invalid", e);
                    }

                    if (string.IsNullOrEmpty(ServerNaam))
                    {
                        throw new DhDbException("DTKLMANSSDBSP_CTR_NOSRVNAM", DhDbLogSeverity.Aal,
                            "ServerNaam is null of leeg", null);
                    }

                    if (string.IsNullOrEmpty(DatabaseNaam))
                    {
                        throw new DhDbException("DTKLMANSSDBSP_CTR_NODBNAM", DhDbLogSeverity.Aal,
                            "DatabaseNaam is null of leeg", null);
                    }

                    // Example: "Data Source=s1;Initial Catalog=d1" gives the location id
                    // "[s1][d1]".
                    mLocatieId = "[" + ServerNaam + "][" + DatabaseNaam + "]";

                }
                catch (Exception e)
                {
                    // If the failure came before the location id was set, mLocatieId is still
                    // null, and the concatenation shows it as empty.
                    throw new DhDbException("DTKLMANSSDBSP_CTR_FAAL", DhDbLogSeverity.Aal,
                        "Constructor van DhDbSqlServerDatabaseSpec faalt, DbLogNaam=[" + DbLogNaam + "], Locatie=" + mLocatieId, e);
                }
            }

            /// <summary>
            /// A connection-string database is never a file database, and its location info is the
            /// same whether Compleet is true or false.
            /// </summary>
            internal override eDhDbDatabaseSoort DbSoort { get { return eDhDbDatabaseSoort.SqlServer; } }
            internal override string DbSoortInfo { get { return eDhDbDatabaseSoortKort.SS.ToString(); } }
            internal override string LocatieId { get { return mLocatieId; } }
            internal override bool IsFileDb { get { return false; } }
            internal override bool IsNetwerkFileDb { get { return false; } }

            internal override string GeefLocatieInfo(bool Compleet)
            {
                return mLocatieId;
            }

            internal override void CheckDbSoortenToegestaan(bool[] DbSoortenToegestaan)
            {
                CheckDbSoortToegestaan(eDhDbDatabaseSoort.SqlServer, DbSoortenToegestaan);
            }
        }

        /// <summary>
        /// Base for file databases. The path fields are not readonly because ZetPadInfo sets them
        /// after construction as well.
        /// </summary>
        public abstract class DhDbFileDatabaseSpec : DhDbDatabaseSpec
        {
            internal string RauwDbPad;
            internal string CompleetDbPad;

            private bool mIsNetwerkDb;

            private string LocatieInfoCompleet;

            internal DhDbFileDatabaseSpec(string DbPad,
                bool IsMultiPartitieDb, bool WilAlleenLezen, eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, string DbLogNaam)
                : base(IsMultiPartitieDb, WilAlleenLezen, DatabaseUpgradenActie, DbLogNaam)
            {
                // The empty check comes before path resolution, so DhDbFiler never receives an
                // empty path from this constructor.
                if (string.IsNullOrEmpty(DbPad))
                {
                    throw new DhDbException("DTKLMANFDBSP_CTR_NODBPAD", DhDbLogSeverity.Aal,
                        "DbPad is null of leeg", null);
                }

                ZetPadInfo(DbPad);
            }

            internal override string LocatieId { get { return CompleetDbPad; } }
            internal override bool IsFileDb { get { return true; } }
            internal override bool IsNetwerkFileDb { get { return mIsNetwerkDb; } }
            /// <summary>
            /// Compleet true gives LocatieInfoCompleet, which shows both the raw and the full path
            /// when they differ; false gives only the raw path in brackets.
            /// </summary>
            internal override string GeefLocatieInfo(bool Compleet) { return Compleet ? LocatieInfoCompleet : "[" + RauwDbPad + "]"; }

            internal void ZetPadInfo(string DbPad)
            {
                RauwDbPad = DbPad;
                CompleetDbPad = DhDbFiler.GetFullPath(DbPad);
                mIsNetwerkDb = DhDbFiler.IsNetwerkPad(CompleetDbPad);
                // The comparison ignores case, so a path that only differs in letter case is shown
                // once. Example: raw "d.sdf" resolving to a longer full path gives "[d.sdf][<full
                // path>]".
                LocatieInfoCompleet = (RauwDbPad.ToLower() == CompleetDbPad.ToLower()) ?
                                       "[" + RauwDbPad + "]" : "[" + RauwDbPad + "][" + CompleetDbPad + "]";
            }
        }

        /// <summary>
        /// Base for kind specs. CheckContext is a hook for validating a kind against a database
        /// spec, and the default does nothing.
        /// </summary>
        public abstract class DhDbDatabaseSoortSpec
        {
            internal abstract string DbSoortInfo { get; }

            internal virtual void CheckContext(DhDbDatabaseSpec DbSpec)
            {
                // Niets.
            }
        }

        public class DhDbSingleFileDatabaseSpec : DhDbFileDatabaseSpec
        {
            internal readonly DhDbDatabaseSoortSpec DbSoortSpec;

            private readonly eDhDbDatabaseSoort mDbSoort;
            private readonly string mDbSoortInfo;

            [Obsolete("Gebruik CTR met extra enum-parameter DatabaseUpgradenActie")]
            public DhDbSingleFileDatabaseSpec(string DbPad, DhDbDatabaseSoortSpec DbSoortSpec,
                bool IsMultiPartitieDb, bool WilAlleenLezen, string DbLogNaam)
                : this(DbPad, DbSoortSpec, IsMultiPartitieDb, WilAlleenLezen, eDhDbDatabaseUpgradenActie.NietUpgraden, DbLogNaam)
            { }

            public DhDbSingleFileDatabaseSpec(string DbPad, DhDbDatabaseSoortSpec DbSoortSpec,
                bool IsMultiPartitieDb, bool WilAlleenLezen, eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, string DbLogNaam)
                : base(DbPad, IsMultiPartitieDb, WilAlleenLezen, DatabaseUpgradenActie, DbLogNaam)
            {
                try
                {
                    if (DbSoortSpec == null)
                    {
                        throw new DhDbException("DTKLMANSFDBSP_CTR_NODBSRTSP", DhDbLogSeverity.Aal,
                            "DbSoortSpec is null", null);
                    }

                    // CheckContext runs on this partly built spec. The base constructors have
                    // already set WilAlleenLezen and IsMultiPartitieDb, which are the fields the
                    // SSCE check reads.
                    DbSoortSpec.CheckContext(this);

                    this.DbSoortSpec = DbSoortSpec;

                    // The kind is derived once here, so an unsupported kind-spec subclass fails at
                    // construction, wrapped in DTKLMANSFDBSP_CTR_FAAL.
                    mDbSoort = BepaalDbSoortUitDbSoortSpec(DbSoortSpec);
                    mDbSoortInfo = DbSoortSpec.DbSoortInfo;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMANSFDBSP_CTR_FAAL", DhDbLogSeverity.Aal,
                        "Constructor van DhDbSingleFileDatabaseSpec faalt, DbLogNaam=[" + DbLogNaam + "], DbPad=[" + DbPad + "]", e);
                }
            }

            internal override eDhDbDatabaseSoort DbSoort { get { return mDbSoort; } }
            internal override string DbSoortInfo { get { return mDbSoortInfo; } }

            internal override void CheckDbSoortenToegestaan(bool[] DbSoortenToegestaan)
            {
                CheckDbSoortToegestaan(mDbSoort, DbSoortenToegestaan);
            }
        }

        /// <summary>
        /// File spec that lists several acceptable kinds in order of preference instead of one
        /// fixed kind.
        /// </summary>
        public class DhDbRangordeFileDatabaseSpec : DhDbFileDatabaseSpec
        {
            internal readonly DhDbDatabaseSoortSpec[] DbSoortSpecRangorde;
            internal readonly eDhDbDatabaseSoort[] DbSoortRow;

            private readonly string mDbSoortInfo;

            [Obsolete("Gebruik CTR met extra enum-parameter DatabaseUpgradenActie")]
            public DhDbRangordeFileDatabaseSpec(string DbPad, bool IsMultiPartitieDb, bool WilAlleenLezen, string DbLogNaam,
                params DhDbDatabaseSoortSpec[] DbSoortSpecRangorde)
                : this(DbPad, IsMultiPartitieDb, WilAlleenLezen, eDhDbDatabaseUpgradenActie.NietUpgraden, DbLogNaam, DbSoortSpecRangorde)
            { }

            public DhDbRangordeFileDatabaseSpec(string DbPad, bool IsMultiPartitieDb, bool WilAlleenLezen,
                eDhDbDatabaseUpgradenActie DatabaseUpgradenActie, string DbLogNaam,
                params DhDbDatabaseSoortSpec[] DbSoortSpecRangorde)
                : base(DbPad, IsMultiPartitieDb, WilAlleenLezen, DatabaseUpgradenActie, DbLogNaam)
            {
                try
                {
                    // Both a null and an empty list are refused, so every ranked spec names at
                    // least one kind.
                    if (DbSoortSpecRangorde == null)
                    {
                        throw new DhDbException("DTKLMANRFDBSP_CTR_NODBSRTSPR1", DhDbLogSeverity.Aal,
                            "DbSoortSpecRangorde is null", null);
                    }

                    if (DbSoortSpecRangorde.Length == 0)
                    {
                        throw new DhDbException("DTKLMANRFDBSP_CTR_NODBSRTSPR2", DhDbLogSeverity.Aal,
                            "DbSoortSpecRangorde-array is leeg", null);
                    }

                    // The info string starts and ends with a bar, for example "|BF|CE[fro=…]|" for
                    // BinFile followed by SSCE.
                    mDbSoortInfo = "|";

                    DbSoortRow = new eDhDbDatabaseSoort[DbSoortSpecRangorde.Length];
                    for (int i = 0; i < DbSoortSpecRangorde.Length; i++)
                    {
                        DhDbDatabaseSoortSpec DbSoortSpec = DbSoortSpecRangorde[i];

                        if (DbSoortSpec == null)
                        {
                            throw new DhDbException("DTKLMANRFDBSP_CTR_NODBSRTSP", DhDbLogSeverity.Aal,
                                string.Format("DbSoortSpecRangorde[{0}] is null", i), null);
                        }

                        DbSoortSpec.CheckContext(this);

                        eDhDbDatabaseSoort DbSoort = BepaalDbSoortUitDbSoortSpec(DbSoortSpec);
                        DbSoortRow[i] = DbSoort;
                        mDbSoortInfo = mDbSoortInfo + DbSoortSpec.DbSoortInfo + "|";

                        // Kinds must be distinct. SSCE read/write and SSCE read-only both map to
                        // SqlServerCE, so listing both throws DTKLMANRFDBSP_CTR_DBSRTEQ. Example:
                        // [BinFile, SSCE_RW, SSCE_RO] fails at i 2, j 1.
                        for (int j = 0; j < i; j++)
                        {
                            if (DbSoortRow[j] == DbSoort)
                            {
                                throw new DhDbException("DTKLMANRFDBSP_CTR_DBSRTEQ", DhDbLogSeverity.Aal,
                                    string.Format("DbSoorten {0} en {1} zijn gelijk: {2}", j, i, DbSoort), null);
                            }
                        }
                    }

                    this.DbSoortSpecRangorde = DbSoortSpecRangorde;
                }
                catch (Exception e)
                {
                    throw new DhDbException("DTKLMANRFDBSP_CTR_FAAL", DhDbLogSeverity.Aal,
                        "Constructor van DhDbRangordeFileDatabaseSpec faalt, DbLogNaam=[" + DbLogNaam + "], DbPad=[" + DbPad + "]", e);
                }
            }

            /// <summary>
            /// Reports Onbepaald because the kind is one of those in DbSoortRow; the database that
            /// is actually opened reports the concrete kind.
            /// </summary>
            internal override eDhDbDatabaseSoort DbSoort { get { return eDhDbDatabaseSoort.Onbepaald; } }
            internal override string DbSoortInfo { get { return mDbSoortInfo; } }

            /// <summary>
            /// Every listed kind must be allowed, so one forbidden kind anywhere in the list
            /// rejects the whole spec.
            /// </summary>
            internal override void CheckDbSoortenToegestaan(bool[] DbSoortenToegestaan)
            {
                for (int i = 0; i < DbSoortRow.Length; i++)
                {
                    CheckDbSoortToegestaan(DbSoortRow[i], DbSoortenToegestaan);
                }
            }
        }

        /// <summary>
        /// Marker kind specs that carry only a short tag from eDhDbDatabaseSoortKort for traces;
        /// BepaalDbSoortUitDbSoortSpec recognises each of them by its type.
        /// </summary>
        public class DhDbDatabaseSoortSpecAccess : DhDbDatabaseSoortSpec
        {
            internal override string DbSoortInfo { get { return eDhDbDatabaseSoortKort.AC.ToString(); } }
        }

        public class DhDbDatabaseSoortSpecSQLite : DhDbDatabaseSoortSpec
        {
            internal override string DbSoortInfo { get { return eDhDbDatabaseSoortKort.SL.ToString(); } }
        }

        public class DhDbDatabaseSoortSpecBinFile : DhDbDatabaseSoortSpec
        {
            internal override string DbSoortInfo { get { return eDhDbDatabaseSoortKort.BF.ToString(); } }
        }

        public class DhDbDatabaseSoortSpecSqlServerCE : DhDbDatabaseSoortSpec
        {
            internal readonly bool FileIsReadOnly;

            private readonly string mDbSoortInfo;

            /// <summary>
            /// The info text is the CE tag followed by the read-only flag in brackets, built once
            /// per instance.
            /// </summary>
            public DhDbDatabaseSoortSpecSqlServerCE(bool FileIsReadOnly)
            {
                this.FileIsReadOnly = FileIsReadOnly;
                mDbSoortInfo = string.Format("{0}[fro={1}]", eDhDbDatabaseSoortKort.CE, DhDbTools.Bool2String(FileIsReadOnly));
            }

            internal override string DbSoortInfo { get { return mDbSoortInfo; } }

            internal override void CheckContext(DhDbDatabaseSpec DbSpec)
            {
                // A read/write request on a read-only SSCE file is refused, while a read-only
                // request is accepted with either file flag.
                if (!DbSpec.WilAlleenLezen && FileIsReadOnly)
                {
                    throw new DhDbException("DTKLMANDBSSSSCE_CHKCNTXT_RWFRO", DhDbLogSeverity.Aal,
                        "DB-toegang is read/write, maar SSCE-file is readonly", null);
                }

                // For a multi-partition spec, the global VERHINDER_SSCE_MPDB decides between a
                // hard refusal and a logged warning that lets construction continue.
                if (DbSpec.IsMultiPartitieDb)
                {
                    string Msg;
                    if (DhDbGlobals.VERHINDER_SSCE_MPDB)
                    {
                        Msg = "SSCE-MPDB's zijn niet toegestaan";
                        throw new DhDbException("DTKLMANDBSSSSCE_CHKCNTXT_SSCEMPDB1", DhDbLogSeverity.Aal, Msg, null);

                    }
                    else
                    {
                        Msg = "Het is een SSCE-MPDB, en daarvan wordt het gebruik sterk afgeraden";
                        DhDbLog.LogWarning("DTKLMANDBSSSSCE_CHKCNTXT_SSCEMPDB2", DhDbLogSeverity.Waarsch, Msg);
                    }
                }
            }
        }

        /// <summary>
        /// Obsolete enum with the same names and order as DhDbDbPartitieType, which is what makes
        /// the casts in the obsolete open overloads valid.
        /// </summary>
        [Obsolete("Deze enum is niet meer in gebruik, gebruik enum DhDbDbPartitieType")]
        public enum DhDbDatabaseType { Onbepaald, Hoofd, Buro, Project }

        public enum DhDbDbPartitieType { Onbepaald, Hoofd, Buro, Project }

        /// <summary>
        /// The byte values 0 to 4 index the allowed-kind tables. Onbepaald is 255, outside them,
        /// and is the value a ranked spec reports.
        /// </summary>
        public enum eDhDbDatabaseSoort : byte
        {
            BinFile,
            SqlServerCE,
            SqlServer,
            Access,
            SQLite,
            Onbepaald = 255
        }

        /// <summary>
        /// Short tags with the same order and values as eDhDbDatabaseSoort, with XX matching
        /// Onbepaald at 255.
        /// </summary>
        public enum eDhDbDatabaseSoortKort : byte
        {
            BF,
            CE,
            SS,
            AC,
            SL,
            XX = 255
        }

        /// <summary>
        /// Upgrade choice passed through the specs; the obsolete boolean constructors map true to
        /// GeheelUpgraden and false to NietUpgraden.
        /// </summary>
        public enum eDhDbDatabaseUpgradenActie : byte
        {
            NietUpgraden,
            ZachtUpgraden,
            GeheelUpgraden
        }
#endregion INTERNAL MEMDBPMGR/OPDRACHTEN MANAGER RELATED METHODS:
#endregion INTERNAL MEMDBPMGR/OPDRACHTEN METHODS:
    } // static class DhDbKluis2Manager
}
