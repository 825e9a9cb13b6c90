/*
 * Holds an ordered set of open database partitions and keeps the search sessions attached to that
 * set in step with it. There are two ways to build one. One constructor validates and resolves a
 * list of partition ids, or builds the single super group empty. The other copies the current
 * member list of the super group. Each attached search session keeps one per-partition session per
 * member, in the same index order as DBPartitieList. Adding or removing a partition therefore
 * resets every attached session, then inserts or removes the per-partition session at the same
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using System.Diagnostics;
using static DhDbData.DhDbKluis2Manager;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Kluis2
{
    //*******************************************************************************************************************
    internal class DhDbDBPartitieGroep : iDhDbDBPartitieSpecificatie
    {
        /// <summary>
        /// Stays Guid.Empty until a constructor has passed all its checks, then gets a fresh Guid
        /// that is also embedded in LogTag.
        /// </summary>
        internal Guid                    Id                 = Guid.Empty;
        internal String                  Naam;
        internal String                  LogTag;    
        /// <summary>
        /// Overwritten first thing in both constructors, so MaxValue is only seen on an object
        /// whose constructor has not run that step yet.
        /// </summary>
        internal UInt32                  KluisObjectNr      = UInt32.MaxValue; // "ongebruikt."
        internal String                  KluisObjectNrTag;

        /// <summary>
        /// At most one group can be built with this set: the first constructor refuses when
        /// DhDbDBPartitieGroepSet.SuperDBPartitieGroep is already present. VoegtoeDbpAanDbpGroep
        /// asserts this flag.
        /// </summary>
        internal Boolean                 IsSuperDBPartitieGroep;

        //***
        internal List<DhDbDBPartitie>    DBPartitieList      = new List<DhDbDBPartitie>();

        // 3.2.15
        internal Dictionary<Guid, DhDbZoekSessie2> ZoekSessieHash = new Dictionary<Guid, DhDbZoekSessie2>();

        /// <summary>
        /// Builds either the empty super group (ZPids must be null) or an ordinary group from
        /// partitions that are already open; every failed check throws a DhDbException.
        /// </summary>
        internal DhDbDBPartitieGroep(String DbpGNaam, Boolean IsSuperDBPartitieGroep, params Guid[] ZPids)
        {
            // KluisObjectNr
            {
                // The object number is drawn before any validation, so a construction that throws
                // later has still consumed a number.
                if (IsSuperDBPartitieGroep)
                {
                    KluisObjectNr = DhDbKluisObjectNr.GeefKluisObjectNrVoorSuperDbpg();
                }
                else
                {
                    KluisObjectNr = DhDbKluisObjectNr.GeefVolgendeKluisObjectNr();
                }
                KluisObjectNrTag = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.Default);
            }

            //*** TRACE
            {
                String 
                    DbpPZidsString;

                // Only the count of ids goes into the trace, with "null" when no array was passed.
                DbpPZidsString = (ZPids == null) ? "null" : ZPids.Length.ToString();
                DhDbLog.LogTrace("DTKLDBPG_CTR1_TRSTRT"
                                ,DhDbLogSeverity.Trace
                                ,"Open DBPG [" + KluisObjectNrTag + DbpGNaam + "], super=" + DhDbTools.Bool2String(IsSuperDBPartitieGroep) + " #DBP=" + DbpPZidsString
                                );
            }

             String
                DbpLogNaamsString;

            DbpLogNaamsString = String.Empty;
            // Null and empty names are both rejected.
            if (String.IsNullOrEmpty(DbpGNaam))
            {throw new DhDbException("DTKLDBPG_CTR1_NONAME"
                                    ,DhDbLogSeverity.Error
                                    ,"DatabasePartitieGroep-Naam is leeg"
                                    );
            }

            //***
            if (IsSuperDBPartitieGroep)
            {
                if (DhDbDBPartitieGroepSet.SuperDBPartitieGroep != null)
                {throw new DhDbException("DTKLDBPG_CTR1_ALSUPER"
                                        ,DhDbLogSeverity.Error
                                        ,"DatabasePartitieGroep " + DbpGNaam + " kan niet super zijn, die is er al"
                                        );
                }
                // With params, a call without ids passes an empty array, not null, so it also
                // lands here; the super group has to be created with an explicit null.
                if (ZPids != null)
                {throw new DhDbException("DTKLDBPG_CTR1_SPRDBS"
                                        ,DhDbLogSeverity.Error
                                        ,"Super-DatabasePartitieGroep mag geen databasepartities hebben bij openen"
                                        );
                }
                DbpLogNaamsString = "leeg";
            }
            else
            {
                // An ordinary group needs at least one partition id.
                if (ZPids == null || ZPids.Length == 0)
                {throw new DhDbException("DTKLDBPG_CTR1_NODBS"
                                        ,DhDbLogSeverity.Error
                                        ,"DatabasePartitieGroep " + DbpGNaam + " heeft geen databasepartities bij openen"
                                        );
                }
                // Maps each id to the position where it was first given, so a duplicate can be
                // reported with both positions: ids [A, B, A] throw at i = 2 naming position 0.
                var
                    LocalBlok = new Dictionary<Guid, int>();

                for(int 
                        i = 0;
                    i < ZPids.Length;
                    i++)
                {var
                        ZPid = ZPids[i]
                    ;
                    // Non-strict lookup returns null for an id that is not open, which is turned
                    // into the error below.
                    var
                        DatabasePartitie = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, false) 
                    ;
                    if (DatabasePartitie == null)
                    {throw new DhDbException("DTKLDBPG_CTR1_NODB" 
                                            ,DhDbLogSeverity.Error 
                                            ,"DatabasePartitie " + i.ToString() + " [" + ZPid.ToString() + "] voor databasepartitiegroep " + DbpGNaam + " bestaat niet"
                                            );
                    }
                    if (LocalBlok.ContainsKey(ZPid))
                    {var
                            j = LocalBlok[ZPid];
                        throw new DhDbException("DTKLDBPG_CTR1_DBDUBB" 
                                                ,DhDbLogSeverity.Error 
                                                ,"DatabasePartitie " + i.ToString() + " [" + ZPid.ToString() + "] voor databasepartitiegroep " + DbpGNaam + " is dubbel opgegeven: " + j.ToString()
                                                );
                    }
                    LocalBlok.Add(ZPid, i);
                    // Partitions are appended in the order the ids were passed, which fixes their
                    // indexes in this group.
                    DBPartitieList.Add(DatabasePartitie);
                    DbpLogNaamsString += "[" + DatabasePartitie.KluisObjectNrTagDefault + DatabasePartitie.LogNaam + "]";
                }

            }

            //***
            Id = Guid.NewGuid();
            Naam = DbpGNaam;
            // LogTag combines object tag, name and Id and is used in every later trace and error
            // of this group.
            LogTag = "[" + KluisObjectNrTag + DbpGNaam + "|" + Id.ToString() + "]";

            this.IsSuperDBPartitieGroep = IsSuperDBPartitieGroep;

            DhDbLog.LogTrace("DTKLDBPG_CTR1_TREND"
                            ,DhDbLogSeverity.Trace
                            ,"Geopend DBPG " + LogTag + ":" + DbpLogNaamsString
                            );

        }

        /// <summary>
        /// Builds an ordinary group holding the same partitions, in the same order, as the super
        /// group at this moment; it throws when there is no super group or when it is empty.
        /// </summary>
        internal DhDbDBPartitieGroep(String DbpGNaam)
        {
            // KLUISOBJECTNR
            {
                KluisObjectNr = DhDbKluisObjectNr.GeefVolgendeKluisObjectNr();
                KluisObjectNrTag = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.Default);
            }

            //***
            DhDbLog.LogTrace("DTKLDBPG_CTR2_TRSTRT"
                            ,DhDbLogSeverity.Trace
                            ,"Open DBPG [" + KluisObjectNrTag + DbpGNaam + "] als kopie van super-DBPG"
                            );

            String
                DbpLogNaamsString;

            DbpLogNaamsString = String.Empty;
            if (String.IsNullOrEmpty(DbpGNaam))
            {throw new DhDbException("DTKLDBPG_CTR2_NONAME"
                                    ,DhDbLogSeverity.Error
                                    ,"DatabasePartitieGroep-Naam is leeg"
                                    );
            }

            //***
            if (DhDbDBPartitieGroepSet.SuperDBPartitieGroep == null)
            {throw new DhDbException("DTKLDBPG_CTR2_NOSUPER"
                                    ,DhDbLogSeverity.Error
                                    ,"DatabasePartitieGroep " + DbpGNaam + " kan niet kopie van super-DBPG zijn, die is er niet"
                                    );
            }

            List<DhDbDBPartitie>
                DbpBlok;
            // Only the partition references are copied into this group's own list. Later additions
            // to the super group through VoegtoeDbpAanDbpGroep do not appear here.
            DbpBlok = DhDbDBPartitieGroepSet.SuperDBPartitieGroep.DBPartitieList;
            if (DbpBlok.Count == 0)
            {throw new DhDbException("DTKLDBPG_CTR2_EMPSUPER"
                                    ,DhDbLogSeverity.Error
                                    ,"DatabasePartitieGroep " + DbpGNaam + " kan niet kopie van super-DBPG zijn, die is leeg"
                                    );
            }

            for(int 
                    i = 0;
                i < DbpBlok.Count;
                i++)
            {var
                    DatabasePartitie = DbpBlok[i]
                ;
                DBPartitieList.Add(DatabasePartitie);
                DbpLogNaamsString += "[" + DatabasePartitie.KluisObjectNrTagDefault + DatabasePartitie.LogNaam + "]";
            }

            //***
            Id = Guid.NewGuid();
            Naam = DbpGNaam;
            LogTag = "[" + KluisObjectNrTag + DbpGNaam + "|" + Id.ToString() + "]";

            // A copy is never super, so VoegtoeDbpAanDbpGroep's assertion would fail on it.
            IsSuperDBPartitieGroep = false;
            DhDbLog.LogTrace("DTKLDBPG_CTR2_TREND"
                            ,DhDbLogSeverity.Trace
                            ,"Geopend DBPG " + LogTag + ":" + DbpLogNaamsString + " als kopie van super-DBPG"
                            );

        }

        internal Boolean HeeftZoekSessies()
        {
            // True when at least one search session is attached.
            return ZoekSessieHash.Count > 0;
        }

        /// <summary>
        /// For each attached session, cleans it up and hands it to DhDbZoekSessie2Set together with
        /// this group, then empties the table in one step.
        /// </summary>
        internal void VerwijderAlleZoekSessies()
        {
            foreach (var
                        KvPair in ZoekSessieHash
                    )
            {var
                    ZoekSessie = KvPair.Value;

                ZoekSessie.RuimOp();
                DhDbZoekSessie2Set.VerwijderZoekSessie(ZoekSessie, this);
            }

            ZoekSessieHash.Clear();
        }

        /// <summary>
        /// Returns the ZPids in index order, so element i belongs to DatabasePartitie(i); the array
        /// is empty for the empty super group.
        /// </summary>
        internal Guid[] GeefZPids()
        {
            Guid[]
                Blok;

            Blok = new Guid[DBPartitieList.Count];
            for (int 
                    i = 0;
                i < DBPartitieList.Count;
                i++)
            {
                Blok[i] = DBPartitieList[i].ZPid;
            }
            return Blok;
        }

        #region ZOEK SESSIE MET MemDbpZoekSessie's
        /// <summary>
        /// Attaches a session by giving it one new per-partition session for each member, in member
        /// order. It replaces whatever MemDbpZoekSessieList the session already had.
        /// </summary>
        internal void VoegToeZoekSessie(DhDbZoekSessie2 ZoekSessie)
        {
            DhDbLog.LogAssert(ZoekSessie != null, "DTKLDBPG_VOTOZS_NULZS");

            DhDbLog.LogTrace("DTKLDBPG_VOTOZS_TRSTRT"
                            ,DhDbLogSeverity.Trace
                            ,"DBPG " + LogTag + " krijgt ZS " + ZoekSessie.LogTag
                            );
            // Asserted rather than thrown, so an empty group still carries on and gives the
            // session an empty list.
            DhDbLog.LogAssert(DBPartitieList.Count > 0, "DTKLDBPG_VOTOZS_NODBPS");

            ZoekSessie.MemDbpZoekSessieList = new List<DhDbMemDbpZoekSessie>(DBPartitieList.Count);
            {String
                AlleDbPartities = null;
                for (int
                        i = 0;
                    i < DBPartitieList.Count;
                    i++)
                {var
                        DatabasePartitie = DBPartitieList[i]
                    ;
                    AlleDbPartities += DatabasePartitie.KluisObjectNrTagDefault;
                    DhDbMemDbpZoekSessie
                        MemDbpZs;
                    // Each per-partition session is tied to the session and to that partition's
                    // memory manager; afterwards the manager initialises filter-match info in its
                    // bots.
                    MemDbpZs = new DhDbMemDbpZoekSessie(ZoekSessie, DatabasePartitie.MemDbpManager);
                    ZoekSessie.MemDbpZoekSessieList.Add(MemDbpZs);

                    // 5.1.4 bots van deze ZS zijn toegevoegd in de DBP
                    DatabasePartitie.MemDbpManager.InitialiseerFilterMatchInfoInBots();
                }
                DhDbLog.LogTrace("DTKLDBPG_VOTOZS_DBSINZS"
                                ,DhDbLogSeverity.Trace
                                ,"ZS " + ZoekSessie.LogTag + " in DBPG " + LogTag + " bevat nu DBPs " + AlleDbPartities
                                );
            }                
            // Dictionary.Add throws on a session Id that is already attached, but only after the
            // session's MemDbpZoekSessieList has been rebuilt.
            ZoekSessieHash.Add(ZoekSessie.Id, ZoekSessie);
        }

        /// <summary>
        /// Detaches one session: both assertions check that session and group point at each other,
        /// then the session is cleaned up and dropped from the table. DhDbZoekSessie2Set is not
        /// called here, unlike VerwijderAlleZoekSessies.
        /// </summary>
        internal void VerwijderZoekSessie(DhDbZoekSessie2 ZoekSessie)
        {
            DhDbLog.LogAssert(ZoekSessie.DatabasePartitieGroep == this, "DTKLDBPG_VRWZS_ZSDBGRF");
            DhDbLog.LogAssert(ZoekSessieHash.ContainsKey(ZoekSessie.Id), "DTKLDBPG_VRWZS_DBGZSRF");

            DhDbLog.LogTrace("DTKLDBPG_VRWZS_TRSTRT"
                            ,DhDbLogSeverity.Trace
                            ,"DBPG " + LogTag + " verliest ZS " + ZoekSessie.LogTag
                            );

            ZoekSessie.RuimOp();

            ZoekSessieHash.Remove(ZoekSessie.Id);
        }
        #endregion ZOEK SESSIE     
   
        #region DBPG 
        /// <summary>
        /// Removes a partition from this group if it is a member and does nothing otherwise, so it
        /// can be called for every group whether or not it holds the partition.
        /// </summary>
        internal void VerwijderDbPartitieUitDbPartitieGroep(DhDbDBPartitie DatabasePartitie)
        {
            //*** SPEURDERS OP IN DBPG
            int
                PlekInDbpGroep;
            // -1 marks "not a member" and skips everything below.
            PlekInDbpGroep = -1;
            for (int 
                    i = 0;
                i < DBPartitieList.Count;
                i++)
            {
                // Matches by object reference; only the first occurrence is found, which is enough
                // because the constructors reject duplicates.
                if (DBPartitieList[i] == DatabasePartitie)
                {
                    PlekInDbpGroep = i;
                    break;
                }
            }

            //*******************************
            if (PlekInDbpGroep >= 0)
            {
                //*** VERWIJDER DATBASE
                DBPartitieList.RemoveAt(PlekInDbpGroep);

                {String
                    DbpsSam;
                    // Builds the remaining-member summary used in both traces below.
                    if (DBPartitieList.Count == 0)
                    {
                        DbpsSam = "geen DBPs";
                    }
                    else
                    {
                        DbpsSam = "DBPs ";
                        for (int
                                i = 0;
                            i < DBPartitieList.Count;
                            i++)
                        {
                            DbpsSam += DBPartitieList[i].KluisObjectNrTagDefault;
                        }
                    }

                    DhDbLog.LogTrace("DTKLDBPG_VRWDBP_TRSTRT"
                                    ,DhDbLogSeverity.Trace
                                    ,"DBPG " + LogTag + " verliest DBP " 
                                     + DatabasePartitie.LogTag + " op plaats " + PlekInDbpGroep.ToString() + ", DBPG bevat nu " + DbpsSam
                                    );
                    //** 3.2.18: ALLE ZOEKSESSIES IN DEZE DBPG AANPASSEN
                    foreach (var
                                KvPair in ZoekSessieHash
                            )
                    {var
                            ZoekSessie = KvPair.Value;

                        DhDbLog.LogTrace("DTKLDBPG_VRWDBP_VERWDBPZS"
                                        ,DhDbLogSeverity.Trace
                                        ,"ZS " + ZoekSessie.LogTag + " in DBPG " + LogTag + " verliest DBP " 
                                         + DatabasePartitie.LogTag + " op plaats " + PlekInDbpGroep.ToString() + ", ZS bevat nu " + DbpsSam
                                        );

                        // Each session is reset first because its partition set changes.
                        ZoekSessie.Reset("sluiten DBP in DBPG");

                        // Relies on the index alignment: the per-partition session at the removed
                        // partition's position belongs to that partition and is cleaned up before
                        // it is removed, keeping both lists aligned.
                        ZoekSessie.MemDbpZoekSessieList[PlekInDbpGroep].RuimOp();
                        ZoekSessie.MemDbpZoekSessieList.RemoveAt(PlekInDbpGroep);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a partition into the super group at the requested position and inserts a
        /// matching per-partition session into every attached session at that same position. The
        /// position actually used is written back through the ref parameter.
        /// </summary>
        internal void VoegtoeDbpAanDbpGroep(DhDbDBPartitie DatabasePartitie, ref int PlekInSuperDatabasePartitieGroep)
        {
            //*** CHECK GEVRAAGDE PLEK
            if (PlekInSuperDatabasePartitieGroep < 0 || PlekInSuperDatabasePartitieGroep > DBPartitieList.Count)
            {
                // Out-of-range positions are not an error; they become an append. With 3 members,
                // a request of 7 or -1 becomes 3.
                DhDbLog.LogTrace("DTKLDBPG_VOTODBP_DBPPLATS"
                                ,DhDbLogSeverity.Trace
                                ,"Plaats van DBP wordt " + DBPartitieList.Count.ToString() + " ipv " + PlekInSuperDatabasePartitieGroep.ToString()
                                );
                PlekInSuperDatabasePartitieGroep = DBPartitieList.Count;
            }

            //******************
            String
                DbpsSamVoor;
            String
                DbpsSamNa;

            DbpsSamVoor = null;
            DbpsSamNa = null;
            // Builds the member summary as it will look after insertion without changing the list
            // yet. Members before the position go into DbpsSamVoor, the rest into DbpsSamNa, and
            // the new tag goes in between.
            for (int
                    i = 0;
                i < DBPartitieList.Count;
                i++)
            {
                if (i < PlekInSuperDatabasePartitieGroep)
                {
                    DbpsSamVoor += DBPartitieList[i].KluisObjectNrTagDefault;
                }
                else
                {
                    DbpsSamNa += DBPartitieList[i].KluisObjectNrTagDefault;
                }
            }
            // With members [a, b, c] and position 1 the result is a + new + b + c.
            DbpsSamVoor += DatabasePartitie.KluisObjectNrTagDefault + DbpsSamNa;

            DhDbLog.LogTrace("DTKLDBPG_VOTODBP_TRSTRT"
                            ,DhDbLogSeverity.Trace
                            ,"DBPG " + LogTag + " krijgt DBP " 
                             + DatabasePartitie.LogTag + " op plaats " + PlekInSuperDatabasePartitieGroep.ToString() + ", DBPG bevat nu DBPs " + DbpsSamVoor
                            );

            // Asserted after the trace and before the insert, so a failing assertion still has the
            // intended change in the log.
            DhDbLog.LogAssert(IsSuperDBPartitieGroep, "DTKLDBPG_VOTODBP_NTSUPR");

            // 3.1.0: NOODZAAK OM VELD-KOLOM-BOOM-LEVELS TE INFUZEN
            DBPartitieList.Insert(PlekInSuperDatabasePartitieGroep, DatabasePartitie);

            // 3.2.15 ADMINISTREER TEGELIJK IN ZOEKSESSIES
            foreach (var
                        KvPair in ZoekSessieHash
                    )
            {var
                    ZoekSessie = KvPair.Value;

                DhDbLog.LogTrace("DTKLDBPG_VOTODBP_VOTODBZS"
                                ,DhDbLogSeverity.Trace
                                ,"ZS " + ZoekSessie.LogTag + " in DBPG " + LogTag + " krijgt DBP " 
                                 + DatabasePartitie.LogTag + " op plaats " + PlekInSuperDatabasePartitieGroep.ToString()  + ", ZS bevat nu DBPs " + DbpsSamVoor
                                );

                // NIEUWE REEKS Dbp's => ALLES RESET, ALLES WISSEN
                ZoekSessie.Reset("openen DBP in DBPG");

                // MemDbpZoekSession
                {
                    // Before the insert each session must have one per-partition session per old
                    // member, which is the list count minus the partition just added.
                    DhDbLog.LogAssert(ZoekSessie.MemDbpZoekSessieList.Count == DBPartitieList.Count - 1
                                    ,"DTKLDBPG_VOTODBP_NMEMDBZS"
                                    );
                    DhDbMemDbpZoekSessie
                        MemDbpZoekSessi;
                    MemDbpZoekSessi = new DhDbMemDbpZoekSessie(ZoekSessie, DatabasePartitie.MemDbpManager);
                    // Inserted at the same index as the partition, so index i of each session
                    // still maps to DBPartitieList[i].
                    ZoekSessie.MemDbpZoekSessieList.Insert(PlekInSuperDatabasePartitieGroep, MemDbpZoekSessi);

                    // 5.1.4 bots van deze ZS zijn toegevoegd in de DBP
                    DatabasePartitie.MemDbpManager.InitialiseerFilterMatchInfoInBots();
                }
            }
        }

        internal int AantalDbPartities
                        { get { return DBPartitieList.Count;} }

        /// <summary>
        /// Returns the member at the last index. An empty group either throws or returns null,
        /// depending on MoetBestaan. With 4 members it asks for index 3.
        /// </summary>
        internal DhDbDBPartitie HoogsteDatabasePartitie(Boolean MoetBestaan)
        {
            if (DBPartitieList.Count == 0)
            {
                if (MoetBestaan)
                {throw new DhDbException("DTKLDBPG_HOGDBP_NODBP", DhDbLogSeverity.Error, "DatabasePartitieGroep " + LogTag + " bevat geen DatabasesPartities");
                }
                else
                {
                    return null;
                }
            }
            return DatabasePartitie((byte)(DBPartitieList.Count - 1), MoetBestaan, false);
        }

        /// <summary>
        /// Looks up a member by byte index. When MoetBestaan is true, an index out of range throws;
        /// otherwise the method returns null.
        /// </summary>
        internal DhDbDBPartitie DatabasePartitie(byte DbpIndex, Boolean MoetBestaan, Boolean StaHoogSpecialValueToe)
        {DhDbDBPartitie
                DatabasePartitie;

            // With StaHoogSpecialValueToe set and a non-empty group, index 251 is replaced by the
            // last index: with 5 members, 251 becomes 4.
            if (DbpIndex == 251 & StaHoogSpecialValueToe && DBPartitieList.Count > 0)
            {
                DbpIndex = (byte)(DBPartitieList.Count - 1);
            }
            DatabasePartitie = null;
            // The index is a byte, so only the upper bound can reject it.
            if (DbpIndex < DBPartitieList.Count && DbpIndex >= 0)
            {
                DatabasePartitie = DBPartitieList[DbpIndex];
            }
            else
            {
                if (MoetBestaan)
                {throw new DhDbException("DTKLDBPG_DABAPART_NODBP", DhDbLogSeverity.Error, "DatabasePartitie " + DbpIndex.ToString() + " betaat niet in DatabasePartitieGroep " + LogTag);
                }
            }
            return DatabasePartitie;
        }
        #endregion DBPG
    }
}
