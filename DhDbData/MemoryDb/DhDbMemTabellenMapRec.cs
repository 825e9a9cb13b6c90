using System;
using System.IO;

using DorviNo;

//    Tabel=ObjectMapping, een ObjectMapping record:
//    Hoofd - Eigenschap cq. Child-Relatie - Map
//
//Memorystructuur:
//
//    HoofdAlgObject -----Eigenschap-------QHoortBijEigenschap----->:
//                                                                   :
//    MapAlgObject <------QHoortBijAlgObject------------------------:

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Object class DhDbObjectMappingRec: (one) record for table ObjectMapping:
    ///     Map MapAlgObject
    ///     Hoofd HoofdAlgObject - Eigenschap/ChildRelatie HoofdEigenschapItem
    /// </summary>
    internal class DhDbObjectMappingRec: DhDbObjectMappingKeyRec
    {
        /// <summary>
        /// Every record sits in two circular queues at once; both links must be undone together,
        /// which Verwijder does.
        /// </summary>
        internal DhDbQueueItem    QHoortBijEigenschap;    // QueueItem in queue of Hoofd[Eigenschap]Rec
        internal DhDbQueueItem    QHoortBijAlgObject;     // QueueItem in queue of Map AlgObject

        // Constructor; vult record uit tabelvelden:
        internal DhDbObjectMappingRec(
                object[]            Velden,
                DhDbMemDbpManager    MemDbpManager)
        {   // ObjectMapping
            // Velden holds the three key columns in the order Hoofd AlgObject, Eigenschap item,
            // Map AlgObject.
            HoofdAlgObjectId        = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
            HoofdEigenschapItemId   = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
            MapAlgObjectId          = DhDbDataManager.GeefGuidVeldWaarde(Velden[2]);

            // Hashcode:
            HashCode                = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode();

            //  Add ObjectMapping record to:
            //  1. Eigenschap or ChildRelatie of the Hoofd AlgObject
            //  2. Map AlgObject (identified by MapAlgObjectId) ObjectMapping record list
            QHoortBijEigenschap = MemDbpManager.EigenschapSet  .VoegToeObjectMappingRec(this);
            // The Map link is made here at once, so records built this way must not be passed to
            // VulMapAlgObjectRef again or they would be queued twice.
            QHoortBijAlgObject  = MemDbpManager.AlgObjectSet.VoegToeObjectMappingRec(this);
        }

        /// <summary>
        /// Constructor; leest record uit binair bestand of neemt de velden over uit een DeltaFile-kop:
        ///     Het record wordt gekoppeld aan het gegeven Eigenschap/ChildRelatie record (indien aanwezig)
        /// </summary>
        internal DhDbObjectMappingRec(
                BinaryReader                            BinR,
                DhDbEigenschapRec                        EigRec,
                bool                                    NaarMemDb,
                DhDbBinDeltaFileRecordKop    DFileRecKop)
        {   // ObjectMapping
            // Without a delta header the two Hoofd ids come from the owning Eigenschap record and
            // only the Map id is read from the file, so EigRec must not be null on this path.
            if (DFileRecKop == null)
            {   HoofdAlgObjectId        = ((DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data).Id;
                // Both parents are found through the QHead of the Eigenschap's own queue items,
                // whose Data is the owning AlgObject or Item record.
                HoofdEigenschapItemId   = ((DhDbItemRec)EigRec.QHoortBijItem.QHead.Data).Id;
                MapAlgObjectId          = DhDbFiler.BinFileReadGuidFlat(BinR);
            }
            else
            {   HoofdAlgObjectId        = DFileRecKop.AlgObjectId1;
                HoofdEigenschapItemId   = DFileRecKop.ItemId1;
                MapAlgObjectId          = DFileRecKop.AlgObjectId2;
            }

            // Add ObjectMapping record to Eigenschap or ChildRelatie of the Hoofd AlgObject
            if (EigRec != null)
            {   QHoortBijEigenschap = EigRec.QOmvatObjectMappings.VoegAanQToe(this);
            }

            // Only records kept in memory get a hash code; records read just to be skipped or
            // merged keep the default value.
            if (NaarMemDb)
            {   // Hashcode:
                HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode();
            }
        }

        // Constructor; vult record uit ObjectMapping-object van de user:
        internal DhDbObjectMappingRec(
                DhDbObjectMapping            ObjMap,
                DhDbMemDbpManager    MemDbpManager)
        {   // ObjectMapping
            HoofdAlgObjectId        = ObjMap.HoofdAlgObjectId;
            HoofdEigenschapItemId   = ObjMap.HoofdEigenschapItemId;
            MapAlgObjectId          = ObjMap.MapAlgObjectId;

            // Hashcode:
            HashCode                = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode();

            //  Add ObjectMapping record to:
            //  1. Eigenschap or ChildRelatie of the Hoofd AlgObject
            //  2. Map AlgObject (identified by MapAlgObjectId) ObjectMapping record list
            QHoortBijEigenschap = MemDbpManager.EigenschapSet  .VoegToeObjectMappingRec(this);
            QHoortBijAlgObject  = MemDbpManager.AlgObjectSet.VoegToeObjectMappingRec(this);
        }

        // Methode Verwijder: koppel record los uit beide queues
        internal void Verwijder()
        {
            // Verwijder ObjectMapping record uit EigenschapRec QOmvatObjectMappings-queue:
            QHoortBijEigenschap.VerwijderUitQ();

            // Verwijder ObjectMapping record uit MapAlgObjectRec QOmvatObjectMappings-queue:
            if (QHoortBijAlgObject != null)
            {   QHoortBijAlgObject.VerwijderUitQ();
            }
        }

        /// <summary>
        /// Wijzig is not allowed for this table because every field is part of the key, so a change
        /// is written as a removal plus an addition.
        /// </summary>
        internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbMemDbpManager MemDbpManager)
        {   // Test aanroeper:
            DhDbLog.LogAssert(Actie != DhDbBinFileActie.Wijzig, "MDBOMAPRC_BINWRI_ACTERR");

            // A full listing writes only the Map id, because the reader takes both Hoofd ids from
            // the Eigenschap record already being read; delta records need all three ids.
            if (Actie != DhDbBinFileActie.Opsomming)
            {   // Schrijf Kop-record:
                // The leading byte is the table code of the delta header, followed by the action
                // byte and then the three ids.
                BinW.Write((byte) 8);
                BinW.Write((byte) Actie);

                // Schrijf Hoofd-Id-velden HoofdAlgObject/HoofdEigenschapItem naar bestand:
                DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, HoofdAlgObjectId);
                DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, HoofdEigenschapItemId);
                // Schrijf MapAlgObject naar bestand:
                DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, MapAlgObjectId);
            }
            else
            {   // Schrijf MapAlgObject naar bestand:
                DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, MapAlgObjectId);
            }

            // The counter goes up once per record, whatever the action.
            MemDbpManager.OutputBinFileBoekhouding.NObjectMappings++;
        }
    }

    // DhDbObjectMappingSet:
    //     Container for all ObjectMapping records
    //     
    //   Methode VoegToe
    //   Methode Reset
    //   Methode BinRead - read ObjectMapping file
    //   Methode VoegToeDoorUser                    - voeg toe in aanloop van user opdracht
    //   Methode VulMapAlgObjectRef - koppel records aan hun MapAlgObject
    //   Methode VerifieerVoegToeDoorUser           - verifieer voegtoeen van user in  aanloop van user opdracht
    //   Methode VerifieerVerwijderDoorUser         - verifieer verwijderen van user   in  aanloop van user opdracht
    //   Methode VerwijderDoorUser                  - verwijder na verificatie

    internal static class DhDbObjectMappingSet
    {
        // Members:
        internal static System.Collections.Generic.Dictionary<DhDbObjectMappingKeyRec, DhDbObjectMappingRec>    DHash;

        /// <summary>
        /// Every public method asserts this flag, so Init must run before any load or user command,
        /// and again after Reset.
        /// </summary>
        private static bool                    Geinitialiseerd;
        internal static DhDbMemDbpManager        MemDbpManager;

        // Initialisator ObjectMappingSet DHash:
        internal static void Init(int AantObjectMappings)
        {   if (DHash == null)
            {   DHash = new System.Collections.Generic.Dictionary<DhDbObjectMappingKeyRec, DhDbObjectMappingRec>(AantObjectMappings);
            }

            Geinitialiseerd = true;
        }

        internal static void Reset()
        {   // Set DHash-container klaar voor garbage collector:
            // Reset drops only the dictionary; records stay linked in the Eigenschap and AlgObject
            // queues until those are reset.
            DHash = null;

            Geinitialiseerd = false;
        }

        internal static void VoegToe(object[] Velden)
        {   DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_VOTO1_NOINIT");

            DhDbObjectMappingRec ObjMapRec = new DhDbObjectMappingRec(Velden, MemDbpManager);

            // Dictionary.Add throws on a duplicate key, so a duplicate table row stops the load.
            DHash.Add(ObjMapRec, ObjMapRec);
        }

        internal static void BinRead(BinaryReader BinR, DhDbEigenschapRec EigRec, bool NaarMemDb)
        {   DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_BINREA_NOINIT");

            // The count prefix sets how many records follow, and zero reads nothing. Every record
            // must be read to keep the stream position right even when NaarMemDb is false.
            for (uint t = DhDbFiler.BinFileReadAantal(BinR), i = 0; i < t; i++)
            {   DhDbObjectMappingRec ObjMapRec = new DhDbObjectMappingRec(BinR, EigRec, NaarMemDb, null);
                if (NaarMemDb)
                {   DHash.Add(ObjMapRec, ObjMapRec);
                }
            }
        }

        internal static void VoegToeDoorUser(DhDbObjectMapping ObjMap)
        {   DhDbLog.LogTrace("MDBOMAPST_VOTOUS_START", DhDbData.Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser
                        ,               "VoegToe ObjectMapping " + ObjMap.HoofdAlgObjectId.ToString() + "|" + ObjMap.HoofdEigenschapItemId.ToString() + "|" + ObjMap.MapAlgObjectId.ToString());
            // The first call traces at the configured level; after that the level is Persistent,
            // so later calls in the same command are traced at that level.
            DhDbData.Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_VOTOUS_NOINIT");

            DhDbObjectMappingRec ObjMapRec = new DhDbObjectMappingRec(ObjMap, MemDbpManager);

            // VerifieerVoegToeDoorUser has to run first; without it a duplicate key throws here
            // after the record is already linked into both queues.
            DHash.Add(ObjMapRec, ObjMapRec);
        }

        /// <summary>
        /// This is for records loaded with BinRead, which links only the Eigenschap side; it must
        /// run after all AlgObjects are loaded and only once.
        /// </summary>
        internal static void VulMapAlgObjectRef()
        {   DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_VULMAPAO_NOINIT");

            int NPlaatsers = 0;

            foreach (System.Collections.Generic.KeyValuePair<DhDbObjectMappingKeyRec, DhDbObjectMappingRec> VanHash in DHash)
            {   DhDbObjectMappingRec ObjMapRec = VanHash.Value;

                // Alleen records met een MapAlgObject:
                if (ObjMapRec.MapAlgObjectId != Guid.Empty)
                {   DhDbAlgObjectRec PAlgObj;
                    // A record whose Map id is Guid.Empty gets no Map queue link, and Verwijder on
                    // it then skips that queue.
                    MemDbpManager.AlgObjectSet.DHash.TryGetValue(ObjMapRec.MapAlgObjectId, out PAlgObj);

                    DhDbLog.LogAssert(PAlgObj != null, "MDBOMAPST_VULMAPAO_NOTEXST");

                    // A missing AlgObject is asserted, and if the assert does not stop execution
                    // this line throws a NullReferenceException.
                    ObjMapRec.QHoortBijAlgObject = PAlgObj.QOmvatObjectMappings.VoegAanQToe(ObjMapRec);
                    NPlaatsers++;
                }
            }

            DhDbLog.LogTrace("MDBOMAPST_VULMAPAO_NMAPREF", DhDbLogSeverity.Default
                        ,               "MapAlgObject-referenties voor tabel ObjectMapping gemaakt: " + NPlaatsers.ToString());
        }

        /// <summary>
        /// The checks run in this order: the key must be new, then the Eigenschap must exist, then
        /// the Map AlgObject must exist. The first check that fails throws.
        /// </summary>
        internal static void VerifieerVoegToeDoorUser(DhDbObjectMapping ObjMap)
        {   DhDbLog.LogTrace("MDBOMAPST_VVOTOUS_START", DhDbData.Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser
                        ,               "Verificatie VoegToe ObjectMapping " + ObjMap.HoofdAlgObjectId.ToString() + "|" + ObjMap.HoofdEigenschapItemId.ToString() + "|" + ObjMap.MapAlgObjectId.ToString());
            DhDbData.Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_VVOTOUS_NOINIT");

            // Bestaat de te inserten ObjectMapping al?
            DhDbObjectMappingKeyRec ObjMapKeyRec = new DhDbObjectMappingKeyRec(ObjMap.HoofdAlgObjectId, ObjMap.HoofdEigenschapItemId, ObjMap.MapAlgObjectId);
            if (DHash.ContainsKey(ObjMapKeyRec))
            {   throw(new DhDbException("MDBOMAPST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Failure
                        ,               "Id van toe te voegen ObjectMapping bestaat al: " + ObjMap.HoofdAlgObjectId.ToString() + "|" + ObjMap.HoofdEigenschapItemId.ToString() + "|" + ObjMap.MapAlgObjectId.ToString(), null));
            }

            // Bestaat te mappen EigenschapRec?
            DhDbEigenschapKeyRec    EigKeyRec = new DhDbEigenschapKeyRec(ObjMap.HoofdAlgObjectId, ObjMap.HoofdEigenschapItemId);
            if (!MemDbpManager.EigenschapSet.DHash.ContainsKey(EigKeyRec))
            {   throw(new DhDbException("MDBOMAPST_VVOTOUS_NOEIG", DhDbLogSeverity.Failure
                        ,               "Eigenschap van toe te voegen ObjectMapping bestaat niet: " + ObjMap.HoofdAlgObjectId.ToString() + "|" + ObjMap.HoofdEigenschapItemId.ToString(), null));
            }

            // Bestaat te mappen AlgObject?
            if (!MemDbpManager.AlgObjectSet.DHash.ContainsKey(ObjMap.MapAlgObjectId))
            {   throw(new DhDbException("MDBOMAPST_VVOTOUS_NOAOBJ", DhDbLogSeverity.Failure
                ,               "AlgObject van toe te voegen ObjectMapping bestaat niet: " + ObjMap.MapAlgObjectId.ToString(), null));
            }
        }

        // Methode VerifieerVerwijderDoorUser: retourneert ObjMapRec of null:
        internal static DhDbObjectMappingRec VerifieerVerwijderDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId)
        {   DhDbLog.LogTrace("MDBOMAPST_VVERWUS_START", DhDbData.Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, "Verificatie Verwijder ObjectMapping " + HoofdAlgObjectId + "|" + HoofdEigenschapItemId + "|" + MapAlgObjectId);
            DhDbData.Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDOMAPST_VVERWUS_NOINIT");

            // Bestaat de te verwijderen ObjectMapping?
            DhDbObjectMappingKeyRec    ObjMapKeyRec = new DhDbObjectMappingKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId);
            DhDbObjectMappingRec    ObjMapRec;
            // TryGetValue leaves ObjMapRec null on a miss, so null means the mapping does not
            // exist.
            DHash.TryGetValue(ObjMapKeyRec, out ObjMapRec);

            if(ObjMapRec == null)
            {   return(null);
            }

            return(ObjMapRec);
        }

        // Methode VerwijderDoorUser:
        internal static void VerwijderDoorUser(DhDbObjectMappingRec ObjMapRec)
        {   DhDbLog.LogTrace("MDBOMAPST_VERWUS_START", DhDbData.Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, "Verwijder ObjectMapping " + ObjMapRec.HoofdAlgObjectId + "|" + ObjMapRec.HoofdEigenschapItemId + "|" + ObjMapRec.MapAlgObjectId);
            // The caller passes the record returned by VerifieerVerwijderDoorUser; a null record
            // throws here.
            DhDbData.Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_VERWUS_NOINIT");

            // Disconnect ObjectMapping bij HoofdEigenschap, MapAlgObject:
            ObjMapRec.Verwijder();

            // Delete ObjectMapping uit Hash-container (GC):
            DHash.Remove(ObjMapRec);
        }

        // Methode BestaatDoorUser: retourneert locatie-info:
        internal static DhDbLocatieInfo BestaatDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId)
        {   DhDbLog.LogTrace("MDBOMAPST_BESTUS_START", DhDbData.Opdrachten.DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, "Bestaat ObjectMapping " + HoofdAlgObjectId + "|" + HoofdEigenschapItemId + "|" + MapAlgObjectId);
            DhDbData.Opdrachten.DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_BESTUS_NOINIT");

            DhDbObjectMappingKeyRec    ObjMapKeyRec = new DhDbObjectMappingKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId);

            // Only the default level is looked at; the alternative level is always reported as
            // False.
            return(new DhDbLocatieInfo() { InDefaultNivo = DHash.ContainsKey(ObjMapKeyRec), InAlternatiefNivo = DhDbInDbNivo.False });
        }

        // Methode LeesLijstDoorUser: retourneert object-lijst:
        internal static System.Collections.Generic.List<DhDbData.Info.DhDbInfoObjectMapping> LeesLijstDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId)
        {   DhDbLog.LogTrace("MDBOMAPST_LELYUS_START", DhDbData.Opdrachten.AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser
                        ,               "LeesLijst ObjectMapping: par=" + HoofdAlgObjectId.ToString() + "|" + HoofdEigenschapItemId.ToString() + "|" + MapAlgObjectId.ToString());
            DhDbData.Opdrachten.AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Persistent;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBOMAPST_LELYUS_NOINIT");

            // WildCardGuid stands for "any value" in a field; any other value, Guid.Empty
            // included, is matched exactly.
            bool HasHoofdAlgObject      = (HoofdAlgObjectId         != DhDbDataManager.WildCardGuid);
            bool HasHoofdEigenschapItem = (HoofdEigenschapItemId    != DhDbDataManager.WildCardGuid);
            bool HasMapAlgObject        = (MapAlgObjectId           != DhDbDataManager.WildCardGuid);

            System.Collections.Generic.List<DhDbData.Info.DhDbInfoObjectMapping> ObjMapLijst;

            if (HasHoofdAlgObject && HasHoofdEigenschapItem && HasMapAlgObject)
            {   // Alle 3 velden gezet:

                ObjMapLijst = new System.Collections.Generic.List<DhDbData.Info.DhDbInfoObjectMapping>(1); // Container's capaciteit is 1 item

                DhDbObjectMappingKeyRec    ObjMapKeyRec = new DhDbObjectMappingKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId);

                DhDbObjectMappingRec ObjMapRec;
                DHash.TryGetValue(ObjMapKeyRec, out ObjMapRec);
                if (ObjMapRec != null)
                {   DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = ObjMapRec2InfoObjMap(ObjMapRec);
                    ObjMapLijst.Add(ObjMapInfo);
                }

                return(ObjMapLijst);
            }

            if (!HasHoofdAlgObject && !HasHoofdEigenschapItem && !HasMapAlgObject)
            {   // Geen van alle 3 velden gezet = lees alle tuples:

                ObjMapLijst = new System.Collections.Generic.List<DhDbData.Info.DhDbInfoObjectMapping>(DHash.Count); // Container's capaciteit is #(tuples in ObjectMapping)

                foreach (System.Collections.Generic.KeyValuePair<DhDbObjectMappingKeyRec, DhDbObjectMappingRec> VanHash in DHash)
                {   DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = ObjMapRec2InfoObjMap(VanHash.Value);
                    ObjMapLijst.Add(ObjMapInfo);
                }

                return(ObjMapLijst);
            }

            // Minimaal 1, maximaal 2 van de 3 velden gezet:
            // - Hoofd x, Eigenschap x          : zoek via de queue van de Eigenschap;
            // - Map x (en niet beide Hoofd-velden): zoek via de queue van het MapAlgObject;
            // - alleen Hoofd x                 : zoek via alle Eigenschappen van het HoofdAlgObject;
            // - alleen Eigenschap x            : doorzoek de gehele Hash-container.
            bool ViaEigenschap   = HasHoofdAlgObject && HasHoofdEigenschapItem;
            // When Map is set it takes priority unless both Hoofd fields are set, because its
            // queue holds only mappings to that one object.
            bool ViaMapAlgObject = HasMapAlgObject;

            ObjMapLijst = new System.Collections.Generic.List<DhDbData.Info.DhDbInfoObjectMapping>(/*Geen Hash=Queue-container*/);

            if (ViaEigenschap || ViaMapAlgObject)
            {   DhDbQueueItem    QEersteItem;
                if (ViaEigenschap)
                {   DhDbEigenschapKeyRec    EigenschapKeyRec = new DhDbEigenschapKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId);
                    DhDbEigenschapRec            EigenschapRec;
                    MemDbpManager.EigenschapSet.DHash.TryGetValue(EigenschapKeyRec, out EigenschapRec);
                    if (EigenschapRec == null)
                    {   return(ObjMapLijst);
                    }

                    // The walk starts after the head and ends when it comes back to an item that
                    // is its own QHead, which is the head itself.
                    QEersteItem = EigenschapRec.QOmvatObjectMappings.Next;
                }
                else
                {   DhDbAlgObjectRec AlgRec;
                    MemDbpManager.AlgObjectSet.DHash.TryGetValue(MapAlgObjectId, out AlgRec);
                    if (AlgRec == null)
                    {   return(ObjMapLijst);
                    }

                    // The Map queue can hold mappings from any Hoofd object, so the Hoofd filters
                    // below still apply.
                    QEersteItem = AlgRec.QOmvatObjectMappings.Next;
                }

                for (DhDbQueueItem QItem = QEersteItem; QItem != QItem.QHead; QItem = QItem.Next)
                {   DhDbObjectMappingRec ObjMapRec = (DhDbObjectMappingRec) QItem.Data;

                    // A field given as a wildcard is not checked; a field that is set must match
                    // the record.
                    if (!HasHoofdAlgObject || (HoofdAlgObjectId == ObjMapRec.HoofdAlgObjectId))
                    {   if (!HasHoofdEigenschapItem || (HoofdEigenschapItemId == ObjMapRec.HoofdEigenschapItemId))
                        {   DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = ObjMapRec2InfoObjMap(ObjMapRec);
                            ObjMapLijst.Add(ObjMapInfo);
                }   }   }
            }
            else if (HasHoofdAlgObject)
            {   // Alleen HoofdAlgObject gezet; doorloop alle Eigenschappen van het HoofdAlgObject:
                DhDbAlgObjectRec    AlgObjRec;
                MemDbpManager.AlgObjectSet.DHash.TryGetValue(HoofdAlgObjectId, out AlgObjRec);

                if (AlgObjRec != null)
                {   for (DhDbQueueItem QItemEig = AlgObjRec.QOmvatEigenschappen.Next; QItemEig != QItemEig.QHead; QItemEig = QItemEig.Next)
                    {   DhDbEigenschapRec EigRec = (DhDbEigenschapRec) QItemEig.Data;
                        for (DhDbQueueItem QItemMap = EigRec.QOmvatObjectMappings.Next; QItemMap != QItemMap.QHead; QItemMap = QItemMap.Next)
                        {   DhDbObjectMappingRec ObjMapRec = (DhDbObjectMappingRec) QItemMap.Data;

                            DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = ObjMapRec2InfoObjMap(ObjMapRec);
                            ObjMapLijst.Add(ObjMapInfo);
                }   }   }
            }
            else if (HasHoofdEigenschapItem)
            {   // Alleen Eigenschap gezet; doorzoek de gehele Hash-container:
                // Only the Eigenschap item is known, so no queue narrows the search and the whole
                // dictionary is scanned.
                foreach (System.Collections.Generic.KeyValuePair<DhDbObjectMappingKeyRec, DhDbObjectMappingRec> VanHash in DHash)
                {   DhDbObjectMappingRec    ObjMapRec = VanHash.Value;
                    if (HoofdEigenschapItemId == ObjMapRec.HoofdEigenschapItemId)
                    {   DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = ObjMapRec2InfoObjMap(ObjMapRec);
                        ObjMapLijst.Add(ObjMapInfo);
                }   }
            }
            else
            {   DhDbLog.LogAssert(false, "MDBOMAPST_LELYUS_FLOWLOGIC");
            }

            return(ObjMapLijst);
        }

        /// <summary>
        /// Record is set to null and Assert(false) runs first, so every list entry returned carries
        /// no mapping data.
        /// </summary>
        private static DhDbData.Info.DhDbInfoObjectMapping ObjMapRec2InfoObjMap(DhDbObjectMappingRec ObjMapRec)
        {   DhDbLog.LogAssert(false, "MDBOMAPST_OMR2IOM_CLANTUSEF");

            DhDbObjectMapping    ObjMap = null;
            DhDbData.Info.DhDbInfoObjectMapping ObjMapInfo = new DhDbData.Info.DhDbInfoObjectMapping();
            ObjMapInfo.Record = ObjMap;
            ObjMapInfo.LocatieInfo = new DhDbLocatieInfo();
            ObjMapInfo.LocatieInfo.InDefaultNivo = true;
            ObjMapInfo.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;

            return(ObjMapInfo);
        }

        // Binary File Routines:

        private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
        {   return(DFileRecKop.Tabel == DhDbMemDbpTabellen.ObjectMapping);
        }

        // Verwerk de ObjectMapping-records uit de DeltaFile die horen bij het MoederEigObject
        internal static void BinVerwerkVerschilFile(
                                BinaryReader                            BinR,
                                DhDbBinDeltaFileRecordKop    DFileRecKop,
                                DhDbEigenschapFullRec        MoederEigObject)
        {   // Test aanroeper:

            if (!DeltaFileRecTabelIsFamilie(DFileRecKop))
            {   return;
            }

            // AlgObjRec and ItemRec are found but not used further in this method.
            DhDbAlgObjectRec AlgObjRec = (DhDbAlgObjectRec) MoederEigObject.QHoortBijAlgObject.QHead.Data;
            DhDbItemRec ItemRec = (DhDbItemRec) MoederEigObject.QHoortBijItem.QHead.Data;

            // Skip niet-relevante verschiltuples:
            bool FamilieGevonden = (DFileRecKop.AlgObjectId1 == MoederEigObject.AlgObjectId && DFileRecKop.ItemId1 == MoederEigObject.EigenschapItemId);

            if (!FamilieGevonden)
            {   return;
            }

            // Queue met ObjectMapping-records van het MoederEigObject:
            DhDbQueueItem    QMapsH;    QMapsH = MoederEigObject.QOmvatObjectMappings;

            // Huidig queue-item in MemDb:
            DhDbQueueItem    MapQItemMem;    MapQItemMem = QMapsH.Next;
            
            // Huidig MemDb-record ter vergelijking:
            DhDbObjectMappingRec        MapRecBes;    MapRecBes = null;

            // This is a merge of two sorted streams. The Eigenschap's queue must be sorted
            // ascending by Map id and so must the delta records of one family; then each step
            // either moves past a lower memory record, adds a lower delta record, or removes an
            // equal one.
            do
            {   bool MapRecInMemDb = false;
                bool MapRecInBestand = false;
                bool FamilieInBestand = false;

                // Alleen als er nog een record in MemDb is:
                if (MapRecBes == null && MapQItemMem != QMapsH)
                {   MapRecBes = (DhDbObjectMappingRec)MapQItemMem.Data;
                }

                if(MapRecBes != null)
                {   int CompareStatus = MapRecBes.MapAlgObjectId.CompareTo(DFileRecKop.AlgObjectId2);
                    // CompareStatus < 0 = deze MemDb-tuple is LAAG: ga naar volgende MemDb-tuple
                    if (CompareStatus < 0)
                    {   MapRecInMemDb = true;
                    }
                    // CompareStatus > 0 = deze MemDb-tuple is HOOG: voeg DeltaFile-tuple ervoor toe
                    else if (CompareStatus > 0)
                    {   MapRecInBestand = true;
                    }
                    // CompareStatus == 0 = tuples zijn gelijk; DeltaFile-actie moet Verwijder zijn:
                    else
                    {   if (DFileRecKop.Tabel == DhDbMemDbpTabellen.ObjectMapping && DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
                        {   // Verwijder MemDb-record en stap verder:
                            // The queue item is unlinked and its Data set to null, but the record
                            // stays in DHash and in its Map AlgObject queue.
                            MapQItemMem = MapQItemMem.VerwijderUitQEnStapVerder();
                            
                            MapRecBes = null;

                            // Lees de volgende DeltaFile-tuple:
                            DFileRecKop.Read(BinR);

                            FamilieInBestand = true;
                        }
                        else
                        {   DhDbLog.LogAssert(false, "MDBOMAPST_BINVVF_HIERCHERR");
                    }   }
                }
                else // MapRecBes == null: einde van de MemDb-queue
                {   MapRecInBestand = true;
                }

                // Maak de geconstateerde situatie gelijk:
                if (MapRecInMemDb)
                {   MapQItemMem = MapQItemMem.Next;
                    // Clearing MapRecBes makes the next pass load the record at the new queue
                    // position.
                    MapRecBes = null;
                } 
                else if (MapRecInBestand)
                {   DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.ObjectMapping, "MDBOMAPST_BINVVF_TABERR");
                    DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBOMAPST_BINVVF_ACTERR");

                    // Maak een nieuw MemDb-record aan vlak voor het huidige queue-item:
                    DhDbObjectMappingRec NieuwMapRec = new DhDbObjectMappingRec(BinR, null, false, DFileRecKop);
                    // Inserting before the current item keeps the queue sorted, and at the end of
                    // the queue the current item is the head, so the record goes last. The new
                    // record is not added to DHash or to any Map queue.
                    NieuwMapRec.QHoortBijEigenschap = MapQItemMem.VoegAanQToeVlakVoor(NieuwMapRec);

                    // Lees de volgende DeltaFile-tuple:
                    DFileRecKop.Read(BinR);
                    // The loop keeps going only while the next delta header belongs to the same
                    // Eigenschap; a memory record alone never keeps it going.
                    FamilieInBestand = true;
                }

                if (FamilieInBestand)
                {   // Ga na of nog familie-tuple in DeltaFile aanwezig:
                    FamilieGevonden = DeltaFileRecTabelIsFamilie(DFileRecKop)
                                    && DFileRecKop.AlgObjectId1 == MoederEigObject.AlgObjectId
                                    && DFileRecKop.ItemId1 == MoederEigObject.EigenschapItemId;
                }
            }
            while (FamilieGevonden);
        }
    }
}
