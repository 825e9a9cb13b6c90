/*
 * Keeps a static registry of database partition groups keyed by Guid, plus a second map of
 * partition specifications that holds both groups and single partitions under one key space. Each
 * group created here is added to both maps, and closing removes it from both, so an id resolves
 * through either lookup. The super group must be made first, while all registries are still empty,
 * and it can never be closed. Teardown has an order: search sessions must be gone before groups
 * are cleared, and groups and partitions must be cleared before the specification map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using ValleZa;


namespace DhDbData.Kluis2
{
    internal static class DhDbDBPartitieGroepSet
    {
        /// <summary>
        /// Asserts that no groups, databases, partitions or specifications exist and no super group
        /// is set, so it belongs at the start of an empty state; the group is built with name
        /// "SUPER", true and no ZPids.
        /// </summary>
        internal static Guid MaakSuperDbPartitieGroep()
        {
            DhDbLog.LogAssert(DBPartitieGroepHash.Count == 0, "DTKLDBPGS_MKSDBPG_DBPGHASH");
            DhDbLog.LogAssert(DhDbDatabaseSet.DatabaseHash.Count == 0, "DTKLDBPGS_MKSDBPG_DBHASH");
            DhDbLog.LogAssert(DhDbDBPartitieSet.DBPartitieHash.Count == 0, "DTKLDBPGS_MKSDBPG_DBPHASH");
            DhDbLog.LogAssert(DBPartitieSpecificatieHash.Count == 0, "DTKLDBPGS_MKSDBPG_DBPSPCHASH");
            DhDbLog.LogAssert(SuperDBPartitieGroep == null, "DTKLDBPGS_MKSDBPG_SUPRDBPG");

            // Stored in the static field before registering, so SuperDatabasePartitieGroepId and
            // CloseDatabasePartitieGroep can find it.
            SuperDBPartitieGroep = 
                new DhDbDBPartitieGroep("SUPER", true, null);
            
            DBPartitieGroepHash.Add(SuperDBPartitieGroep.Id, SuperDBPartitieGroep);
            DBPartitieSpecificatieHash.Add(SuperDBPartitieGroep.Id, 
                (iDhDbDBPartitieSpecificatie) SuperDBPartitieGroep);
            return SuperDBPartitieGroep.Id;
        }

        /// <summary>
        /// Passes false and the given ZPids to the constructor; Dictionary.Add throws
        /// ArgumentException if the new id is already in either map.
        /// </summary>
        internal static Guid OpenDatabasePartitieGroep(string DbpGNaam, params Guid[] ZPids)
        {
            DhDbDBPartitieGroep NieuweInstantie = new DhDbDBPartitieGroep(DbpGNaam, false, ZPids);
            
            DBPartitieGroepHash.Add(NieuweInstantie.Id, NieuweInstantie);
            DBPartitieSpecificatieHash.Add(NieuweInstantie.Id, 
                (iDhDbDBPartitieSpecificatie) NieuweInstantie);
            return NieuweInstantie.Id;
        }

        /// <summary>
        /// Uses the one-argument constructor, then registers the result in both maps exactly as
        /// OpenDatabasePartitieGroep does.
        /// </summary>
        internal static Guid KopieerSuperDatabasePartitieGroep(string DbpGNaam)
        {
            DhDbDBPartitieGroep NieuweInstantie = new DhDbDBPartitieGroep(DbpGNaam);

            DBPartitieGroepHash.Add(NieuweInstantie.Id, NieuweInstantie);
            DBPartitieSpecificatieHash.Add(NieuweInstantie.Id,
                (iDhDbDBPartitieSpecificatie)NieuweInstantie);
            return NieuweInstantie.Id;
        }

        /// <summary>
        /// Re-keys a partition in the specification map: the entry under OudeZPid must exist
        /// (asserted) and the partition is re-added under its current ZPid, so the caller must have
        /// changed ZPid before calling.
        /// </summary>
        internal static void WijzigZPidVanDatabasePartitie(Guid OudeZPid, 
            DhDbDBPartitie DatabasePartitie)
        {
            DhDbLog.LogAssert(DBPartitieSpecificatieHash.Remove(OudeZPid), 
                "DTKLDBPGS_WZZPID_ZPIDNOTFND");
            DBPartitieSpecificatieHash.Add(DatabasePartitie.ZPid, DatabasePartitie);
        }
        
        internal static void CloseDatabasePartitieGroep(Guid DbpGId)
        {
            // The lookup comes first, so an unknown id throws here before any other check.
            DhDbDBPartitieGroep DatabasePartitieGroep = GeefDatabasePartitieGroep(DbpGId);
            DhDbLog.LogTrace("DTKLDBPGS_CLSDBPG_CLSDBPG",
                DhDbLogSeverity.Noise, "Close DBG " + DatabasePartitieGroep.LogTag);

            DhDbLog.LogAssert(SuperDBPartitieGroep != null, "DTKLDBPGS_CLSDBPG_NOSPRDBPG");
            // The super group is refused only after the lookup succeeded and the close was logged.
            if (SuperDBPartitieGroep.Id == DbpGId)
            {
                throw new DhDbException("DTKLDBPGS_CLSDBPG_SPRDBPG", DhDbLogSeverity.Error,
                    "Mag de Super-DatabaseGroep niet sluiten: " + SuperDBPartitieGroep.LogTag);
            }
            
            // Opruimen zoeksessies
            DatabasePartitieGroep.VerwijderAlleZoekSessies();
            
            DhDbLog.LogAssert(DBPartitieGroepHash.Remove(DbpGId), "DTKLDBPGS_CLSDBPG_DBPGHASH");
            DhDbLog.LogAssert(DBPartitieSpecificatieHash.Remove(DbpGId), 
                "DTKLDBPGS_CLSDBPG_DBPSPCHASH");
        }


        internal static Guid[] GeefZPidsInDbPartitieGroep(Guid DbpGId)
        {
            DhDbDBPartitieGroep DatabasePartitieGroep = GeefDatabasePartitieGroep(DbpGId);
            return DatabasePartitieGroep.GeefZPids();
        }
        
        internal static Guid SuperDatabasePartitieGroepId
        {
            get
            {
                DhDbLog.LogAssert(SuperDBPartitieGroep != null, "DTKLDBPGS_GSPRDBPGID_NOSPRDBPG");
                return (SuperDBPartitieGroep.Id);
            }
        }

        /// <summary>
        /// Needs no search sessions, neither in the global session set nor in any group, and resets
        /// the super group so MaakSuperDbPartitieGroep can run again; the specification map is left
        /// for VerwijderAlleDbPartitieSpecificaties.
        /// </summary>
        internal static void VerwijderAlleDatabasePartitieGroepen()
        {
            DhDbLog.LogTrace("DTKLDBPGS_VWADBPG_TRSTRT", DhDbLogSeverity.Noise,
                String.Format("Verwijder alle DBPGs: #={0}", DBPartitieGroepHash.Count));

            DhDbLog.LogAssert(DhDbZoekSessie2Set.ZoekSessieHash.Count == 0,
                "DTKLDBPGS_VWADBPG_ZKSESSHSH");
            foreach (var DBPGkvp in DBPartitieGroepHash)
            {
                DhDbLog.LogAssert(!DBPGkvp.Value.HeeftZoekSessies(), "DTKLDBPGS_VWADBPG_ZKSESS1");
            }
            SuperDBPartitieGroep = null;
            DBPartitieGroepHash.Clear();
        }
        
        
        
        internal static void VerwijderAlleDbPartitieSpecificaties()
        {
            DhDbLog.LogTrace("DTKLDBPGS_VWADBSPC_TRSTRT", DhDbLogSeverity.Noise,
                String.Format("Verwijder alle DBP-specs: #={0}", DBPartitieSpecificatieHash.Count));

            // Asserted order: groups and partitions must already be cleared, since both have
            // entries in this map.
            DhDbLog.LogAssert(DBPartitieGroepHash.Count == 0,
                "DTKLDBPGS_VWADBPSPC_DBPGHASH");
            DhDbLog.LogAssert(DhDbDBPartitieSet.DBPartitieHash.Count == 0,
                "DTKLDBPGS_VWADBPSPC_DBPHASH");
            DBPartitieSpecificatieHash.Clear();
        }

        
        
        
        /// <summary>
        /// Clears each group's sessions, the state that VerwijderAlleDatabasePartitieGroepen
        /// asserts per group.
        /// </summary>
        internal static void VerwijderAlleZoekSessiesInAlleDatabasePartitieGroepen()
        {
            foreach (var DbpGKvp in DBPartitieGroepHash)
            {
                DbpGKvp.Value.VerwijderAlleZoekSessies();
            }
        }

        
        
        /// <summary>
        /// Each group is asked to drop the partition; whether a group holds it is left to the
        /// group.
        /// </summary>
        internal static void VerwijderDbPartitieUitAlleDbpGroepen(DhDbDBPartitie DatabasePartitie)
        {
            DhDbLog.LogTrace("DTKLDBPGS_VWDBPUADBPG_TRSTRT", DhDbLogSeverity.Noise,
                "Verwijder DBP uit alle DBPGs: " + DatabasePartitie.LogTag);
            foreach (var DBPGkvp in DBPartitieGroepHash)
            {
                DBPGkvp.Value.VerwijderDbPartitieUitDbPartitieGroep(DatabasePartitie);
            }
        }

        /// <summary>
        /// Unknown ids throw DhDbException instead of returning null, so callers need no null
        /// check.
        /// </summary>
        internal static DhDbDBPartitieGroep GeefDatabasePartitieGroep(Guid DbpGId)
        {
            DhDbDBPartitieGroep TeRetourneren;
            if (!DBPartitieGroepHash.TryGetValue(DbpGId, out TeRetourneren))
            {
                throw new DhDbException("DTKLDBPGS_GFDBPG_NODBPG", DhDbLogSeverity.Error,
                    "DatabasePartitieGroep bestaat niet: " + DbpGId.ToString());
            }
            DhDbLog.LogAssert((TeRetourneren != null), "DTKLDBPGS_GFDBPG_NULDBPG");
            return (TeRetourneren);
        }


        /// <summary>
        /// Resolves either a group or a partition, since both share this map.
        /// </summary>
        internal static iDhDbDBPartitieSpecificatie GeefDBPartitieSpec(Guid Id)
        {
            iDhDbDBPartitieSpecificatie TeRetourneren;
            if (!DBPartitieSpecificatieHash.TryGetValue(Id, out TeRetourneren))
            {
                throw new DhDbException("DTKLDBPGS_GFDBPSPC_NODBP", DhDbLogSeverity.Error,
                    "DatabasePartitie(Groep) bestaat niet: " + Id.ToString());
            }
            DhDbLog.LogAssert((TeRetourneren != null), "DTKLDBPGS_GFDBPSPC_NULDBSPC");
            return (TeRetourneren);
        }
        
        internal static Dictionary<Guid, DhDbDBPartitieGroep> DBPartitieGroepHash
            = new Dictionary<Guid, DhDbDBPartitieGroep>();

        /// <summary>
        /// Groups are keyed by their Id, partitions by their ZPid.
        /// </summary>
        internal static Dictionary<Guid, iDhDbDBPartitieSpecificatie> DBPartitieSpecificatieHash
            = new Dictionary<Guid, iDhDbDBPartitieSpecificatie>();
        
        /// <summary>
        /// Null until MaakSuperDbPartitieGroep runs and again after
        /// VerwijderAlleDatabasePartitieGroepen.
        /// </summary>
        internal static DhDbDBPartitieGroep SuperDBPartitieGroep = null;
    }
}
