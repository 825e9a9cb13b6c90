/*
 * Keeps every AlgObjectCluster record in memory, keyed by its Guid Id, and handles user add,
 * change, delete, exists and read requests, as well as the binary snapshot and delta files. User
 * changes come in pairs: a Verifieer method checks the request and throws or returns the record,
 * and the matching DoorUser method then applies it. Every method except BinWrite asserts that Init
 * has run and Reset has not run since. The binary methods depend on records being written in
 * sorted Id order. That order lets BinMaakVerschilFile and BinVerwerkVerschilFile walk two streams
 * side by side as a merge, comparing Ids at each step.
 */
using DorviNo;
using DhDbData.Info;
using DhDbData.Opdrachten;
using System;

using System.Collections.Generic;
using System.IO;


namespace DhDbData.MemoryDb
{
    // AlgObjectClusterSet:
    // Deze klasse omvat de verzameling AlgObjectClusters.
    // Met intern in elke AlgObjectCluster een queue met AlgObjectClusterRelaties.
    //
    // Deze hoofdklasse bevat dictionary met AlgObjectClusterRecs met als Key het Id = Guid van het AlgObjectCluster.
    internal class DhDbAlgObjectClusterSet
    {
        /// <summary>
        /// Main index of all clusters, keyed by record Id. Because Add is used, a second record
        /// with the same Id throws ArgumentException.
        /// </summary>
        internal Dictionary<Guid, AldeRenAlgObjectClusterRec> DHash;
        /// <summary>
        /// Init sets this flag and Reset clears it. The assert in Init stops a second Init from
        /// running before a Reset.
        /// </summary>
        private bool Geinitialiseerd = false;
        /// <summary>
        /// Shared manager, passed on to record constructors and binary read/write calls, and used
        /// for the relation set and the output file bookkeeping.
        /// </summary>
        internal DhDbMemDbpManager MemDbpManager;

        // AlgObjectClusterTypeSet:
        // Index=AlgObjectClusterType
        // Per index een AlgObjectClusterTypeRec met collectie met alle Objecten van het aangegeven AlgObjectClusterType.
        internal DhDbAlgObjectClusterTypeSet AlgObjectClusterTypeSet = new DhDbAlgObjectClusterTypeSet();


        // INIT, RESET
        internal DhDbAlgObjectClusterSet(DhDbMemDbpManager MemDbpManager)
        {
            // Only stores the manager; DHash stays null until Init runs.
            this.MemDbpManager = MemDbpManager;
        }

        /// <summary>
        /// Prepares an empty set. The expected count sizes the dictionary up front, and the
        /// per-type index is prepared at the same time so the two stay in step.
        /// </summary>
        internal void Init(int AantAlgObjectClusters)
        {
            DhDbLog.LogAssert(!Geinitialiseerd, "MDBAOCLUSST_INIT_ALINIT");

            // Any previous contents are thrown away here. The capacity is only a hint, so the
            // count may be exceeded.
            DHash = new Dictionary<Guid, AldeRenAlgObjectClusterRec>(AantAlgObjectClusters);

            AlgObjectClusterTypeSet.Init();

            Geinitialiseerd = true;
        }

        /// <summary>
        /// Drops all records and the type index, and clears the flag so Init may run again.
        /// </summary>
        internal void Reset()
        {
            DHash = null;

            AlgObjectClusterTypeSet.Reset();

            Geinitialiseerd = false;
        }


        // INITIEEL VOEGTOE, VERWIJDER, WIJZIG
        internal void VoegToe(object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            // Adds one record built from a row of field values during the initial load. The record
            // gets this set as its owner.
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VOTO1_NOINIT");

            AldeRenAlgObjectClusterRec NieuweRec = new AldeRenAlgObjectClusterRec(Velden, this, DbSoort);

            // A duplicate Id in the loaded data throws here.
            DHash.Add(NieuweRec.Id, NieuweRec);
        }


        // INITEEL BIN READ
        internal void BinRead(BinaryReader BinR, uint AantAocRecs)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_BINREA_NOINIT");

            // Reads exactly the number of records the caller passes, one after another. The reader
            // must be positioned at the first cluster record.
            for (uint i = 0; i < AantAocRecs; i++)
            {
                AldeRenAlgObjectClusterRec NieuweRec = new AldeRenAlgObjectClusterRec(BinR, true, null, MemDbpManager);
                DHash.Add(NieuweRec.Id, NieuweRec);
            }
        }


        // DOOR USER
        internal void VoegToeDoorUser(AldeRenAlgObjectCluster AlgObjClus)
        {
            // Logs at the current static trace level, then raises that level to Full for later
            // calls. Every DoorUser and Verifieer method here does the same.
            DhDbLog.LogTrace("MDBAOCLUSST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, "VoegToe AlgObjectCluster " + AlgObjClus.Id.ToString());
            AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VOTOUS_NOINIT");


            // VerifieerVoegToeDoorUser is expected to run first, so a duplicate Id gets a
            // DhDbException instead of the dictionary's own exception.
            AldeRenAlgObjectClusterRec NieuweRec = new AldeRenAlgObjectClusterRec(AlgObjClus, this);
            DHash.Add(NieuweRec.Id, NieuweRec);
        }


        // INIT: VOEGTOE ALGOBJECTCLUSTERRELATIE
        internal DhDbQueueItem VoegToeAlgObjectClusterRelatieRec(AldeRenAlgObjectClusterRelatieRec AocrRec)
        {
            // Attaches a relation record to the queue of its owning cluster and returns the queue
            // item that VoegAanQToe creates. The owning cluster must already be in DHash, so
            // clusters have to be loaded before their relations.
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VTAOCR_NOINIT");

            AldeRenAlgObjectClusterRec AOCRec;
            DHash.TryGetValue(AocrRec.AlgObjectClusterId, out AOCRec);
            DhDbLog.LogAssert(AOCRec != null, "MDBAOCLUSST_VTAOCR_NOREC");
            DhDbLog.LogAssert(AOCRec.QOmvatAlgObjectClusterRelaties != null, "MDBAOCLUSST_VTAOCR_NOREC2");

            return AOCRec.QOmvatAlgObjectClusterRelaties.VoegAanQToe(AocrRec);
        }

        
        // VERIFIEER
        internal void VerifieerVoegToeDoorUser(AldeRenAlgObjectCluster AlgObjClus)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, "Verificatie VoegToe AlgObjectCluster " + AlgObjClus.Id.ToString());
            AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VVOTOUS_NOINIT");


            // Controleer dat Id nog niet bestaat:
            if (DHash.ContainsKey(AlgObjClus.Id))
            {
                throw new DhDbException("MDBAOCLUSST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Error, "Id van toe te voegen AlgObjectCluster bestaat al: " + AlgObjClus.Id.ToString());
            }


            // Controleer dat Type aangegeven is:
            if (AlgObjClus.AlgObjectClusterType == DhDbAlgObjectClusterType.Onbepaald)
            {
                throw new DhDbException("MDBAOCLUSST_VVOTOUS_TYPEERR", DhDbLogSeverity.Error, "Type van toe te voegen AlgObjectCluster is: " + AlgObjClus.AlgObjectClusterType.ToString());
            }
            
        }

        /// <summary>
        /// Returns the record to pass to VerwijderDoorUser. An unknown Id returns null instead of
        /// throwing, so the caller decides how to handle it.
        /// </summary>
        internal AldeRenAlgObjectClusterRec VerifieerVerwijderDoorUser(Guid Id)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, "Verificatie Verwijder AlgObjectCluster " + Id.ToString());
            AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VVERWUS_NOINIT");


            // Haal huidig record:
            AldeRenAlgObjectClusterRec AlgObjClusRec;
            DHash.TryGetValue(Id, out AlgObjClusRec);

            
            // Controleer dat Id bestaat:
            if (AlgObjClusRec == null)
            {
                return null;
            }

            
            // Controleer dat geen AlgObjectClusterRelaties hangen:
            if (DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjClusRec.QOmvatAlgObjectClusterRelaties) == false)
            {
                throw new DhDbException("MDBAOCLUSST_VVERWUS_HASAOCR", DhDbLogSeverity.Error, "AlgObjectCluster " + Id.ToString() + " heeft nog AlgObjectClusterRelaties");
            }
            
            return AlgObjClusRec;
        }

        /// <summary>
        /// Takes the record returned by VerifieerVerwijderDoorUser. The record is first asked to
        /// remove itself, then its Id leaves the main index.
        /// </summary>
        internal void VerwijderDoorUser(AldeRenAlgObjectClusterRec AlgObjClusRec)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, "Verwijder AlgObjectCluster " + AlgObjClusRec.Id.ToString());
            AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VERWUS_NOINIT");


            // In verzameling AlgObjectClusters wordt AlgObjectCluster verwijderd:
            AlgObjClusRec.Verwijder();

            // In algemene verzameling AlgObjectClusters wordt AlgObjectCluster verwijderd:
            DHash.Remove(AlgObjClusRec.Id);
        }


        /// <summary>
        /// Unlike the delete check, a missing Id here throws. The returned record is meant to be
        /// passed to WijzigDoorUser.
        /// </summary>
        internal AldeRenAlgObjectClusterRec VerifieerWijzigDoorUser(AldeRenAlgObjectCluster AlgObjClus)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser, "Verificatie Wijzig AlgObjectCluster " + AlgObjClus.Id.ToString());
            AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_VWIJZUS_NOINIT");


            // Haal huidig record:
            AldeRenAlgObjectClusterRec AlgObjClusRec;
            DHash.TryGetValue(AlgObjClus.Id, out AlgObjClusRec);

            
            // Controleer dat AlgObjectCluster bestaat:
            if (AlgObjClusRec == null)
            {
                throw new DhDbException("MDBAOCLUSST_VWIJZUS_NOTEXIST", DhDbLogSeverity.Error, "AlgObjectCluster " + AlgObjClus.Id.ToString() + " bestaat niet");
            }


            return AlgObjClusRec;
        }

        /// <summary>
        /// The record applies the new values to itself and gets this set so it can reach shared
        /// state.
        /// </summary>
        internal void WijzigDoorUser(AldeRenAlgObjectClusterRec AlgObjClusRec, AldeRenAlgObjectCluster AlgObjClus)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser, "Wijzig AlgObjectCluster " + AlgObjClus.Id.ToString());
            AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_WIJZUS_NOINIT");


            DhDbLog.LogAssert(AlgObjClusRec != null, "MDBAOCLUSST_WIJZUS_NULL");

            // In verzameling AlgObjectClusters wordt AlgObjectCluster gewijzigd:
            AlgObjClusRec.Wijzig(AlgObjClus, this);
        }


        /// <summary>
        /// Existence is only checked in the main index: the default level reports whether the Id is
        /// found, and the alternative level is always reported as False.
        /// </summary>
        internal DhDbLocatieInfo BestaatDoorUser(Guid Id)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, "Bestaat AlgObjectCluster " + Id.ToString());
            DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_BESTUS_NOINIT");

            DhDbLocatieInfo LokatieInfo = new DhDbLocatieInfo();
            LokatieInfo.InDefaultNivo = DHash.ContainsKey(Id);
            LokatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;

            return LokatieInfo;
        }


        /// <summary>
        /// Returns null for an unknown Id; otherwise returns the record converted to an info
        /// object.
        /// </summary>
        internal DhDbData.Info.DhDbInfoAlgObjectCluster LeesDoorUser(Guid Id)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser, "Lees AlgObjectCluster " + Id.ToString());
            AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_LEESUS_NOINIT");


            AldeRenAlgObjectClusterRec AlgObjClusRec;
            DHash.TryGetValue(Id, out AlgObjClusRec);

            if (AlgObjClusRec == null)
            {
                return null;
            }

            return AlgObjClusRec2InfoAlgObjClus(AlgObjClusRec);
        }

        /// <summary>
        /// Onbepaald means all clusters and walks the whole dictionary in its enumeration order. A
        /// specific type walks that type's queue instead.
        /// </summary>
        internal List<DhDbData.Info.DhDbInfoAlgObjectCluster> LeesLijstDoorUser(DhDbAlgObjectClusterType AlgObjClusType)
        {
            DhDbLog.LogTrace("MDBAOCLUSST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser, "LeesLijst AlgObjectCluster: par=" + AlgObjClusType.ToString());
            AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Full;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_LELYUS_NOINIT");


            List<DhDbData.Info.DhDbInfoAlgObjectCluster> Lijst;

            // Voor alle Typen:
            if (AlgObjClusType == DhDbAlgObjectClusterType.Onbepaald)
            {
                // The list is sized to the dictionary count, since every record is added.
                Lijst = new List<DhDbData.Info.DhDbInfoAlgObjectCluster>(this.DHash.Count);

                foreach (KeyValuePair<Guid, AldeRenAlgObjectClusterRec> MapEntry in DHash)
                {
                    DhDbData.Info.DhDbInfoAlgObjectCluster InfoAlgObjClus = AlgObjClusRec2InfoAlgObjClus(MapEntry.Value);

                    Lijst.Add(InfoAlgObjClus);
                }
            }

            // Voor een specifiek Type:
            else
            {
                Lijst = new List<DhDbData.Info.DhDbInfoAlgObjectCluster>();

                // Starts at the first item after the type's queue head. The walk ends when it
                // reaches an item that is its own queue head, which means it has gone all the way
                // around the circular queue.
                DhDbQueueItem Qi = AlgObjectClusterTypeSet.Verzameling[(int)AlgObjClusType].QOmvatAlgObjectClusters.Next;
                for (; Qi != Qi.QHead; Qi = Qi.Next)
                {
                    // Each queue item's Data holds the cluster record it was queued with.
                    DhDbData.Info.DhDbInfoAlgObjectCluster InfoAlgObjClus = AlgObjClusRec2InfoAlgObjClus((AldeRenAlgObjectClusterRec)Qi.Data);
                    Lijst.Add(InfoAlgObjClus);
                }
            }

            return Lijst;
        }


        private static DhDbData.Info.DhDbInfoAlgObjectCluster AlgObjClusRec2InfoAlgObjClus(AldeRenAlgObjectClusterRec AlgObjClusRec)
        {
            DhDbLog.LogAssert(false, "MDBAOCRST_AOCRR2IAOCR_CLANTUSED");
            AldeRenAlgObjectCluster AlgObjClus = null;

            DhDbInfoAlgObjectCluster InfoAlgObjClus = new DhDbInfoAlgObjectCluster();
            InfoAlgObjClus.Record = AlgObjClus;
            InfoAlgObjClus.LocatieInfo = new DhDbLocatieInfo();
            InfoAlgObjClus.LocatieInfo.InDefaultNivo = true;
            InfoAlgObjClus.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;

            return InfoAlgObjClus;
        }


        // OPSLAAN IN BINFILE
        internal void BinWrite(BinaryWriter BinW)
        {
            // Sorteer verzameling op Id:

            uint Aant = (uint)DHash.Count;
            List<AldeRenAlgObjectClusterRec> LijstAocRec = new List<AldeRenAlgObjectClusterRec>((int)Aant);
            foreach (KeyValuePair<Guid, AldeRenAlgObjectClusterRec> MapEntry in DHash)
            {
                AldeRenAlgObjectClusterRec AocRec = MapEntry.Value;
                LijstAocRec.Add(AocRec);
            }
            // Checks that the copy into the list collected exactly as many records as the
            // dictionary holds.
            DhDbLog.LogAssert(Aant == LijstAocRec.Count, "MDBAOCLUSST_BINWRI_AANTERR");

            Comparison<AldeRenAlgObjectClusterRec> Compar = AldeRenAlgObjectClusterRec.CompareAocs;
            LijstAocRec.Sort(Compar);

            // Schrijf alle AlgObjectClusters gesorteerd op Id:
            for (int i = 0; i < LijstAocRec.Count; i++)
            {
                AldeRenAlgObjectClusterRec AocRec = LijstAocRec[i];
                AocRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, null, MemDbpManager);
            }
        }


        // OPSLAAN IN BINDELTAFILE, INLEZEN EN VERWERKEN BINDELTAFILE
        internal void BinMaakVerschilFile(BinaryReader BinRNew, BinaryReader BinROld, BinaryWriter BinWDelta, uint AantAocRecOld, uint AantAocRecNew)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_BINMVF_NOINIT");

            AldeRenAlgObjectClusterRec AocRecOld = null;
            AldeRenAlgObjectClusterRec AocRecNew = null;
            uint IAocRecOld_InFile = 0;
            uint IAocRecNew_InFile = 0;
            // The loop ends only when both files are used up and no record is pending on either
            // side.
            bool Repeat = true;

            do
            {
                bool Verwijder = false;
                bool VoegToe = false;

                // Haal record uit OldFile als nog records:
                if ((AocRecOld == null) && (IAocRecOld_InFile < AantAocRecOld))
                {
                    AocRecOld = new AldeRenAlgObjectClusterRec(BinROld, false, null, this.MemDbpManager);
                    IAocRecOld_InFile++;
                }

                // Haal record uit NewFile als nog records:
                if ((AocRecNew == null) && (IAocRecNew_InFile < AantAocRecNew))
                {
                    AocRecNew = new AldeRenAlgObjectClusterRec(BinRNew, false, null, this.MemDbpManager);
                    IAocRecNew_InFile++;
                }


                // Vergelijk het oude en nieuwe record:
                //  Indien zelfde record: 
                //      verschillen schrijven op DeltaFile
                //      nieuw Old en New record ophalen
                //  Indien ongelijk:
                //      Oud record verwijderen
                //      Nieuw record toevoegen
                if ((AocRecOld != null) && (AocRecNew != null))
                {
                    // A lower old Id means no new record has that Id, so the old one was deleted.
                    // A lower new Id means the new record was added.
                    int Compar = AocRecOld.Id.CompareTo(AocRecNew.Id);
                    if (Compar < 0)
                    {
                        Verwijder = true;
                    }
                    else if (Compar > 0)
                    {
                        VoegToe = true;
                    }
                    else
                    {
                        // Schrijf verschillen op DeltaFile:
                        AocRecNew.BinWriteVerschillen(BinWDelta, AocRecOld, this.MemDbpManager);
                        // Both slots are cleared so the next pass reads one record from each file.
                        AocRecOld = null;
                        AocRecNew = null;
                    }
                }
                // Indien één van de records op is, dan:
                //  na oud AlgObjectCluster record: Verwijderen AlgObjectCluster
                //  na nieuw AlgObjectCluster record: Toevoegen AlgObjectCluster
                else if (AocRecOld != null)
                {
                    // When the new file runs out, every old record left over counts as deleted.
                    Verwijder = true;
                }
                else if (AocRecNew != null)
                {
                    // When the old file runs out, every new record left over counts as added.
                    VoegToe = true;
                }
                else
                {
                    Repeat = false;
                }


                if (Verwijder)
                {
                    AocRecOld.BinWrite(BinWDelta, DhDbBinFileActie.Verwijder, null, this.MemDbpManager);
                    AocRecOld = null;
                }
                else if (VoegToe)
                {
                    AocRecNew.BinWrite(BinWDelta, DhDbBinFileActie.VoegToe, null, this.MemDbpManager);
                    AocRecNew = null;
                }
            }
            while (Repeat);
        }

        /// <summary>
        /// True when the delta header belongs to this set: a cluster record or a cluster relation
        /// record.
        /// </summary>
        private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            return (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectCluster || DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectClusterRelatie);
        }

        /// <summary>
        /// Rebuilds the new snapshot from the old snapshot plus a delta. DFileRecKop must hold the
        /// current delta header on entry, and it is read forward as delta records are used. Old
        /// records are merged against headers by cluster Id. The new count starts at the old count
        /// and changes with each delete or add; for example, 5 old records with one delete and two
        /// adds give 6. At the end that count must match the output bookkeeping.
        /// </summary>
        internal void BinVerwerkVerschilFile(BinaryReader BinROld, BinaryReader BinRDelta, BinaryWriter BinWNew, uint AantAocRecOld, DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCLUSST_BINVVF_NOINIT");

            AldeRenAlgObjectClusterRec AocRecOld = null;
            uint IAocRecOld_InFile = 0;
            bool Repeat = true;

            uint AantAocRecNew = AantAocRecOld;
            // Once the header moves to another table, the delta has nothing more for this set, and
            // the remaining old records are copied unchanged.
            bool DeltaFileRecIsFamilie = DeltaFileRecTabelIsFamilie(DFileRecKop);
            do
            {
                bool Schrijf = false;
                bool VoegToe = false;


                // Haal record uit OldFile als nog records:
                if ((AocRecOld == null) && (IAocRecOld_InFile < AantAocRecOld))
                {
                    AocRecOld = new AldeRenAlgObjectClusterRec(BinROld, false, null, this.MemDbpManager);
                    IAocRecOld_InFile++;
                }


                if ((AocRecOld != null) && DeltaFileRecIsFamilie)
                {
                    // Vergelijk het AlgObjectClusterRec en AlgObjectClusterRelatieRec:
                    //  Indien zelfde record: 
                    //      NewFile hangt oldFile Relaties aan
                    //      volgend DeltaFile en Old AlgObjectCluster record ophalen
                    //
                    //  Indien ongelijk geldt twee verschillende gevallen:
                    //
                    // A) AlgObjectClusterRec bestaat maar AlgObjectClusterRelatieRec niet:
                    //      Indien (AlgObjectClusterRec < AlgObjectClusterRelatieRec)
                    //      1) AlgObjectClusterRec op NewFile, 
                    //      2) Oud AlgObjectClusterRec record ophalen uit OldFile
                    //
                    // B) AlgObjectClusterRelatieRec bestaat maar AlgObjectClusterRec niet:
                    //      Indien (AlgObjectClusterRec > AlgObjectClusterRelatieRec)
                    int Compar = AocRecOld.Id.CompareTo(DFileRecKop.AlgObjectClusterId);
                    // An old cluster with a lower Id than the header has no delta entry, so it is
                    // copied as it is.
                    if (Compar < 0)
                    {
                        Schrijf = true;
                    }
                    else if (Compar > 0)
                    {
                        // A header Id below the pending old record means a cluster that was not in
                        // the old file. The only valid entry there is a VoegToe of a cluster, as
                        // the asserts below check.
                        VoegToe = true;             //B)
                    }
                    else
                    {
                        if (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectCluster &&
                            DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
                        {
                            // A deleted cluster is skipped rather than written: the count drops
                            // and the next header is read.
                            AantAocRecNew--;
                            DFileRecKop.Read(BinRDelta);
                        }
                        else
                        {
                            // Any other matching header applies its delta records to the old
                            // cluster, using the relation set, and the cluster is then written as
                            // an Opsomming record.
                            AocRecOld.BinVerwerkVerschilFile(BinRDelta, DFileRecKop, this.MemDbpManager.AlgObjectClusterRelatieSet);
                            AocRecOld.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, null, this.MemDbpManager);
                        }
                        AocRecOld = null;

                        // The header may have moved on, so this is checked again. Otherwise
                        // records from a later table could be treated as part of this set.
                        DeltaFileRecIsFamilie = DeltaFileRecTabelIsFamilie(DFileRecKop);
                    }
                }
                // Indien het ALgObjectCluster bestaat, maar de AlgObjectClusterRelatie niet, 
                else if (AocRecOld != null)
                {
                    Schrijf = true;                //  na oud AlgObjectCluster record: Schrijven AlgObjectCluster record
                }
                // Indien het AlgObjectClusterRelatie bestaat, maar AlgObjectCluster niet, dan:
                else if (DeltaFileRecIsFamilie)
                {
                    VoegToe = true;              //  na nieuw AlgObjectClusterRelatie record: Toevoegen AlgObjectCluster met Relatie
                }
                else
                {
                    // The loop stops only when no old record is pending and the header no longer
                    // belongs to this set.
                    Repeat = false;
                }


                if (Schrijf)
                {
                    AocRecOld.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, null, this.MemDbpManager);
                    AocRecOld = null;
                }
                else if (VoegToe)
                {
                    DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectCluster, "MDBAOCLUSST_BINVVF_TABERR");
                    DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBAOCLUSST_BINVVF_ACTERR");

                    // The new cluster is read from the delta stream, using the header that was
                    // already read.
                    AldeRenAlgObjectClusterRec AocRecNew = new AldeRenAlgObjectClusterRec(BinRDelta, false, DFileRecKop, this.MemDbpManager);
                    AocRecNew.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, null, this.MemDbpManager);

                    AantAocRecNew++;

                    // Moves on to the next delta header, so the next pass compares against the
                    // following entry.
                    DFileRecKop.Read(BinRDelta);

                    DeltaFileRecIsFamilie = DeltaFileRecTabelIsFamilie(DFileRecKop);
                }
            }
            while (Repeat);

            // The count worked out here must equal the number of clusters the output bookkeeping
            // expects.
            DhDbLog.LogAssert(this.MemDbpManager.OutputBinFileBoekhouding.NAlgObjClusters == AantAocRecNew, "MDBAOCLUSST_BINVVF_AANTERR");
        }
    }
}
