/*
 * Keeps a process-wide registry of open database partitions keyed by ZPid, with at most 200 open
 * at once. It validates open and create requests against the owning database: a multi-partition
 * database needs named partitions that are not yet open, while a single-partition one allows one
 * partition whose id equals the database id. Registration adds the partition to this registry, the
 * specification table and the super group. Closing undoes this in a fixed order: first removal
 * from every group, then the partition's own close, then removal from both tables. Mutation
 * sequences and renames are delegated to the partition found by ZPid.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using static DhDbData.DhDbKluis2Manager;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Kluis2
{
    internal static class

        DhDbDBPartitieSet
    {
        /// <summary>
        /// Compared with the registry count before each open or create, so the 200th open partition
        /// is accepted and the 201st is refused.
        /// </summary>
        private const int        MAX_AANT_DBP_OPEN = 200;

        /// <summary>
        /// Opens an existing partition after checking the database kind, type and limit, and
        /// returns the ZPid of the new partition object; MagAlleenLezen is filled by that object's
        /// constructor.
        /// </summary>
        internal static Guid

                OpenBestaandeDatabasePartitie
                                        (Guid DbId, Guid HPid, String PLogNaam,  DhDbDbPartitieType DbPartitieType, Boolean ZoekModus
                                        ,Boolean WilAlleenLezen
                                        ,int PlekInSuperDatabasePartitieGroep, out Boolean MagAlleenLezen
                                        )
        {
            DhDbDatabase

                Database;

            //*** MULTI

            Database = DhDbDatabaseSet.GeefDatabase(DbId);
            // For a multi-partition database the name must be given and this HPid must not already
            // be open in that database.
            if (Database.IsMultiPartitieDb)
            {
                if (String.IsNullOrEmpty(PLogNaam))
                {throw new DhDbException("DTKLDBPS_OPNBDBP_NONAAM"
                                        ,DhDbLogSeverity.Error
                                        ,String.Format("Te openen bestaande MPDB-Partitie {0} mag geen lege naam hebben", HPid) // HPID moet geen KluisNrTag bevatten in DBP-naam
                                        );
                }
                if (Database.IsPartitieOpenInMpDb(HPid))
                {throw new DhDbException("DTKLDBPS_OPNBDBP_MPDBPOPN"
                                        ,DhDbLogSeverity.Error
                                        ,String.Format("Partitie in MPDB {0} is al open, HPid={{{1}}}" // HPID moet geen KluisNrTag bevatten in DBP-naam
                                                      ,Database.LogTag, HPid
                                                      ) 
                                        );
                }
            }

            //*** SINGLE

            else
            {
                // A single-partition database has exactly one partition, addressed by the
                // database's own id.
                if (DbId != HPid)
                {throw new DhDbException("DTKLDBPS_OPNBDBP_DBPIDNEDBID"
                                        ,DhDbLogSeverity.Error
                                        ,String.Format("HPID {0} moet gelijk zijn aan DB-ID {1} voor een SPDB"
                                                      ,HPid, DbId)
                                        );
                }
                // Any entry in the database's partition table means its only partition is already
                // open.
                if (Database.DBPartitieHash.Count > 0)
                {throw new DhDbException("DTKLDBPS_OPNBDBP_SPDBPOPN" // DBP HOEFT HIER NIET OP VERWIJST TE WORDEN: SOMS REEDS OPEN
                                        ,DhDbLogSeverity.Error
                                        ,"De enige Partitie van SPDB " + Database.LogTag + " is al open" // HPID moet geen KluisNrTag bevatten in DBP-naam
                                        );
                }
                // The name passed in is ignored here and replaced by the database's log name.
                PLogNaam = Database.LogNaam;  // voor alle zekerheid
            }

            //***********
            if (DbPartitieType == DhDbDbPartitieType.Onbepaald)
            {throw new DhDbException("DTKLDBPS_OPNBDBP_DBPTYP"
                                    ,DhDbLogSeverity.Error
                                    ,"Kan geen Partitie openen want DbPartitieType is onbepaald"
                                    );
            }

            // Checked after the per-database checks, so those errors take precedence over this
            // limit.
            if (DBPartitieHash.Count >= MAX_AANT_DBP_OPEN)
            {throw new DhDbException("DTKLDBPS_OPNBDBP_DBPTOMANY"
                                    ,DhDbLogSeverity.Error
                                    ,String.Format("Te veel DatabasePartities zijn al open, open niet Partitie=[{0}]{{{1}}} in DB [{2}]{{{3}}}"  // HPID moet geen KluisNrTag bevatten in DBP-naam
                                                  ,PLogNaam, HPid, Database.LogNaam, DbId)
                                    );
            }

            // The returned id is read from the constructed partition, not taken from HPid.
            return new DhDbDBPartitie
                        (PLogNaam, PLogNaam, Database, HPid, DbPartitieType, false, WilAlleenLezen, ZoekModus
                        ,PlekInSuperDatabasePartitieGroep, out MagAlleenLezen
                        ).ZPid
                    ;
        }

        /// <summary>
        /// Creates a new partition in a multi-partition database under a freshly generated HPid and
        /// returns that HPid.
        /// </summary>
        internal static Guid

                OpenNieuweDatabasePartitieInMpDb
                                        (Guid DbId, String PLogNaam, String PNaamInDb, DhDbDbPartitieType DbPartitieType, int PlekInSuperDatabasePartitieGroep
                                        )
        {
            DhDbDatabase

                Database;

            // Refuses single-partition and read-only databases, empty names and an undetermined
            // type, and enforces the same open limit as opening.
            Database = DhDbDatabaseSet.GeefDatabase(DbId);
            if ( ! Database.IsMultiPartitieDb)
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_SPDB"
                                    ,DhDbLogSeverity.Error
                                    ,String.Format("DB [{0}]{{{1}}} is een SPDB, kan geen Partitie [{2}][{3}] aanmaken",
                                                   Database.LogNaam, DbId, PLogNaam, PNaamInDb)
                                    );
            }
            if (String.IsNullOrEmpty(PLogNaam))
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_NONAME"
                                    ,DhDbLogSeverity.Error
                                    ,"Kan geen Partitie aanmaken als zijn Naam is null of string.Empty"
                                    );
            }
            if (String.IsNullOrEmpty(PNaamInDb))
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_NONAME"
                                    ,DhDbLogSeverity.Error
                                    ,"Kan geen Partitie aanmaken als zijn NaamInDb is null of string.Empty"
                                    );
            }
            if (Database.MagAlleenLezen)
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_READONLY"
                                    ,DhDbLogSeverity.Error
                                    ,"Kan geen Partitie aanmaken als de Database readonly is"
                                    );
            }

            //***********
            if (DbPartitieType == DhDbDbPartitieType.Onbepaald)
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_DBPTYP"
                                    ,DhDbLogSeverity.Error
                                    ,"Kan geen Partitie aanmaken want DbPartitieType is onbepaald"
                                    );
            }

            if (DBPartitieHash.Count >= MAX_AANT_DBP_OPEN)
            {throw new DhDbException("DTKLDBPS_OPNNDBPIMD_DBPTOMANY"
                                    ,DhDbLogSeverity.Error
                                    ,String.Format("Te veel DatabasePartities zijn al open, creëer niet Partitie=[{0}] in DB [{1}]{{{2}}}",
                                                   PLogNaam, Database.LogNaam, DbId)
                                    );
            }

            //***********
            Guid
                HPid;
            Boolean
                MagAlleenLezen;
            // The HPid is generated here, so a caller cannot choose it.
            HPid = Guid.NewGuid();

            var
                DbPartitie
                    = new DhDbDBPartitie
                                (PLogNaam, PNaamInDb, Database, HPid, DbPartitieType, true, false, false, PlekInSuperDatabasePartitieGroep, out MagAlleenLezen
                                );

            // The new partition is expected to be writable and to use the generated HPid as its
            // ZPid; both are only asserted, and HPid is returned either way.
            DhDbLog.LogAssert( ! MagAlleenLezen, "DTKLDBPS_OPNNDBPIMD_READONLY");
            DhDbLog.LogAssert(HPid == DbPartitie.ZPid, "DTKLDBPS_OPNNDBPIMD_ZPIDNQHPID");

            return HPid;
        }

        /// <summary>
        /// Registers an opened partition in this registry and in the specification table, then
        /// inserts it into the super group. Both tables use Dictionary.Add, so a ZPid already
        /// present throws before the super group is touched.
        /// </summary>
        internal static void AdministreerDatabasePartitie(DhDbDBPartitie DatabasePartitie, ref int PlekInSuperDatabasePartitieGroep)
        {
            DBPartitieHash.Add(DatabasePartitie.ZPid, DatabasePartitie);  // DatabasePartitie.DbPartitieType is hier gezet
            DhDbDBPartitieGroepSet.DBPartitieSpecificatieHash.Add(DatabasePartitie.ZPid, DatabasePartitie);

            // ADMIN IN SUPER-DBPG
            DhDbDBPartitieGroepSet.SuperDBPartitieGroep.VoegtoeDbpAanDbpGroep(DatabasePartitie, ref PlekInSuperDatabasePartitieGroep);
        }

        #region CLOSE
        /// <summary>
        /// Closes by id: a strict lookup throws for an unknown ZPid, and the database is told to
        /// forget the partition only after the close has finished.
        /// </summary>
        internal static void CloseDatabasePartitie(Guid ZPid)
        {
            DhDbDBPartitie
                DatabasePartitie;
            DhDbDatabase
                Database;

            DatabasePartitie = GeefDatabasePartitie(ZPid, true);
            Database = DatabasePartitie.Database;

            // Runs before anything is closed, so the database connection is checked while the
            // partition is still fully registered.
            Database.DatabaseManager.CheckSsDbConnectieEnAanverwantenZijnVrij();

            CloseDatabasePartitie(DatabasePartitie);

            Database.OntAdministreerDatabasePartitie(ZPid);

        }

        /// <summary>
        /// Closes a partition object. This overload does not remove it from the database's own
        /// table; the Guid overload does that afterwards.
        /// </summary>
        internal static void CloseDatabasePartitie(DhDbDBPartitie DatabasePartitie)
        {
            // A lock mode still active on an SsDb partition is logged as an error, but the close
            // goes on.
            if (DatabasePartitie.Database.IsSsDb
                &&
                DatabasePartitie.SsDbLockMode != DhDbDatabaseManager.eDhDbSsDbLockMode.GeenLock)
            {
                DhDbLog.LogError("DTKLDBPS_CLODBP2_LOCKMOD"
                                ,DhDbLogSeverity.Error
                                ,String.Format("{0} Bij sluiten DbPartitie blijkt de SsDbLockMode nog actief: {1}", DatabasePartitie.LogTag,DatabasePartitie.SsDbLockMode)
                                );
            }

            //*** BEWAAR ZPID
            Guid
                ZPid;
            // The ZPid is taken before the partition closes, so both table removals below use the
            // key it was registered under.
            ZPid = DatabasePartitie.ZPid;

            // Removing it from every group first also resets and trims the search sessions of
            // those groups, before the partition itself closes.
            DhDbDBPartitieGroepSet.VerwijderDbPartitieUitAlleDbpGroepen(DatabasePartitie);

            DatabasePartitie.CloseDatabasePartitie();

            //*** OPROEP GEBEURT VAN BUITEN Database.OntAdministreerDatabasePartitie(ZPid);
            DhDbLog.LogAssert(DBPartitieHash.Remove(ZPid), "DTKLDBPS_CLODBP2_DBPHASH");
            // Remove is evaluated as the argument of LogAssert, so both removals happen whether or
            // not the assertion reports; the assertion only flags a key that was missing.
            DhDbLog.LogAssert(DhDbDBPartitieGroepSet.DBPartitieSpecificatieHash.Remove(ZPid), "DTKLDBPS_CLODBP2_DBPSPCHASH");
        }

        #endregion

        /// <summary>
        /// Re-keys the partition in this registry only; Add throws if the new ZPid is already
        /// registered.
        /// </summary>
        internal static void WijzigZPidVanDatabasePartitie(Guid OudeZPid, DhDbDBPartitie DatabasePartitie)
        {
            DhDbLog.LogAssert(DBPartitieHash.Remove(OudeZPid), "DTKLDBPS_WZZPID_ZPIDNOTFND");
            DBPartitieHash.Add(DatabasePartitie.ZPid, DatabasePartitie);
        }

        internal static String

                GeefStatusVanDataInDbpBijInlezen(Guid ZPid)

        {
            DhDbDBPartitie Dbp;

            // Strict lookup, so an unknown ZPid throws before the statistics report is requested.
            Dbp = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true);
            return Dbp.MemDbpManager.MemDbpGlobals.DbPartitieStatistiekBijOpenen.GeefRapportageString(Dbp.KluisObjectNrTagDefault);
        }

        /// <summary>
        /// With Streng true a missing ZPid throws; with false it returns null. A stored null value
        /// is reported by assertion and returned.
        /// </summary>
        internal static DhDbDBPartitie

                GeefDatabasePartitie(Guid ZPid, Boolean Streng)
        {
            DhDbDBPartitie
                DatabasePartitie;

            if (DBPartitieHash.TryGetValue(ZPid, out DatabasePartitie))
            {
                DhDbLog.LogAssert(DatabasePartitie != null, "DTKLDBPS_GFDBP_NULDBP");
            }
            else
            {
                if (Streng)
                {throw new DhDbException("DTKLDBPS_GFDBP_NODBP"
                                        ,DhDbLogSeverity.Error
                                        ,"DatabasePartitie bestaat niet, ZPid=" + ZPid.ToString()
                                        );
                }
            }
            return DatabasePartitie;
        }

        /// <summary>
        /// Returns the partition at index 0 of the super group, which throws when it is empty.
        /// </summary>
        internal static DhDbDBPartitie

            GeefDeEersteDeBesteDatabasePartitie()

        {
            if (DhDbDBPartitieGroepSet.SuperDBPartitieGroep.AantalDbPartities == 0)
            {throw new DhDbException("DTKLDBPS_GFD1DBDBP_SDBPGLEEG"
                                    ,DhDbLogSeverity.Error
                                    ,"Super-DBPG bevat geen DBPs"
                                    );
            }
            return DhDbDBPartitieGroepSet.SuperDBPartitieGroep.DBPartitieList[0];
        }

        /// <summary>
        /// Asks the database to rename the partition under its HPid and copies the new name into
        /// the in-memory partition only when the database reports success; the result is passed
        /// back unchanged.
        /// </summary>
        internal static Boolean

            RenameOpenMpDbPartitie(Guid ZPid, String NieuwePNaamInDb)

        {
            DhDbDBPartitie
                DatabasePartitie;
            Boolean
                RenameIsGedaan;

            DatabasePartitie = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true);


            //***
            RenameIsGedaan = DatabasePartitie.Database.RenameMpDbPartitie(DatabasePartitie.HPid, NieuwePNaamInDb);

            //*** LOKAAL
            if (RenameIsGedaan)
            {
                DhDbLog.LogTrace("DTKLDBPS_RENAMOPART_RENAMED"
                                ,DhDbLogSeverity.Trace
                                ,DatabasePartitie.LogTag + "Partitie rename in memory gedaan: NaamInDb [" + DatabasePartitie.NaamInDb + "]=>[" + NieuwePNaamInDb + "]"
                                );
                DatabasePartitie.NaamInDb = NieuwePNaamInDb;
            }
            return RenameIsGedaan;
        }

        /// <summary>
        /// Strict lookup, so this throws for a ZPid that is not open instead of returning an empty
        /// id.
        /// </summary>
        public static Guid GeefDbIdVoorZPid(Guid ZPid)
        {
            DhDbDBPartitie
                DatabasePartitie;
            DhDbDatabase
                DatabaseX;
            Guid
                DbIdX;

            DatabasePartitie = GeefDatabasePartitie(ZPid, true);
            DatabaseX = DatabasePartitie.Database;
            DbIdX = DatabaseX.Id;
            return DbIdX;

        }
        /// <summary>
        /// Handed out by GeefVolgendeDbpVolgNr, which returns the current value and then increments
        /// it, so the first number is 0 and then 1, 2 and so on.
        /// </summary>
        private static UInt32 VolgendeDbpVolgNr = 0;
        internal static UInt32 GeefVolgendeDbpVolgNr()
        {
            var
                DbpVolgNr = VolgendeDbpVolgNr;

            VolgendeDbpVolgNr++;
            return DbpVolgNr;
        }

        #region PARTITIE MUTATIE
        internal static Dictionary<Guid,DhDbDBPartitie>
            DBPartitieHash = new Dictionary<Guid,DhDbDBPartitie>();

        /// <summary>
        /// A strict lookup makes an unknown ZPid throw; the group and session id are passed on to
        /// the partition unchanged.
        /// </summary>
        internal static void OpenPartitieMutatieReeks(Guid ZPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep  PartitieWriterGroep,
                                                        Guid PwSessieId)
        {
            //*** GET DATABASE PARTITIE
            var
                DbPartitie = GeefDatabasePartitie(ZPid, true);

            DbPartitie.OpenPartitieMutatieReeks(PartitieWriterGroep, PwSessieId);
        }

        /// <summary>
        /// Same strict lookup, then the partition closes its mutation sequence itself.
        /// </summary>
        internal static void ClosePartitieMutatieReeks(Guid ZPid)
        {
            GeefDatabasePartitie(ZPid, true).ClosePartitieMutatieReeks();
        }
        #endregion PARTITIE MUTATIE

    } // CLASS: DhDbDBPartitieSet

} // NAMESPACE
