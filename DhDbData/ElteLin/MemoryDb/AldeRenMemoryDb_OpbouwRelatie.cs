/*
 * Holds one relation record of three Guids (upper object, build item, lower object) for an
 * in-memory database, with a hash kept as a field. The derived record adds a flag, an order number
 * and two queue links. It can be built from a database row, from a binary stream (a full file or a
 * delta header) or from a domain object. Most constructors link the record into queues owned by
 * other sets, and Verwijder removes those links again. BinWrite, BinWriteVerschillen and
 * BinVerwerkVerschilFile write records and apply changes in the binary format, whose field order
 * the reading constructor and BinVerwerkVerschilFile must follow.
 */
using System;
using System.IO;
using DorviNo;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Record voor OPBOUWRELATIE in Geheugendatabase
    /// </summary>
    internal class AldeRenOpbouwRelatieKeyRec
    {
        internal Guid BovenObjectId;
        internal Guid OpbouwItemId;
        internal Guid OnderBouwobjectId;

        /// <summary>
        /// Stored as a field so that GetHashCode does not recompute it. Each constructor or Vul
        /// that sets the ids must set this field too, or lookups by key will miss.
        /// </summary>
        internal int HashCode;

        internal AldeRenOpbouwRelatieKeyRec(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
        {
            this.BovenObjectId = BovenObjectId;
            this.OpbouwItemId = OpbouwItemId;
            this.OnderBouwobjectId = OnderBouwobjectId;
            // XOR of the three Guid hashes; swapping the upper and lower ids gives the same hash,
            // and Equals then tells such records apart.
            HashCode = BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode() ^ OnderBouwobjectId.GetHashCode();
        }

        /// <summary>
        /// Leaves all ids as Guid.Empty and HashCode at 0 until Vul fills them, so one instance can
        /// be refilled as a key.
        /// </summary>
        internal AldeRenOpbouwRelatieKeyRec()
        {
        }

        public override int GetHashCode()
        {
            return HashCode;
        }

        public override bool Equals(object obj)
        {
            // Compares only the three ids; the `is` test also accepts a derived record, so a full
            // record and a key with the same ids are equal.
            return obj is AldeRenOpbouwRelatieKeyRec &&
                BovenObjectId == ((AldeRenOpbouwRelatieKeyRec)obj).BovenObjectId && OpbouwItemId == ((AldeRenOpbouwRelatieKeyRec)obj).OpbouwItemId &&
                OnderBouwobjectId == ((AldeRenOpbouwRelatieKeyRec)obj).OnderBouwobjectId;
        }

        internal void Vul(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
        {
            this.BovenObjectId = BovenObjectId;
            this.OpbouwItemId = OpbouwItemId;
            this.OnderBouwobjectId = OnderBouwobjectId;
            this.HashCode = BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode() ^ OnderBouwobjectId.GetHashCode();
        }
    }

    internal class AldeRenOpbouwRelatieRec : AldeRenOpbouwRelatieKeyRec
    {
        internal DhDbQueueItem QHoortBijOpbouwItemRelatie;
        internal DhDbQueueItem QHoortBijOnderBouwobject;
        internal bool IsDefault;
        internal ushort VolgordeNr;
        // Column positions in the OpbouwRelatie table of the data model; the PART ones are the partition ids.
        internal const int VEIDX_BOVENOBJECTID = (int)ValleZa.DhDbTabelOpbouwRelatie.BovenObjectId, VEIDX_OPBOUWITEMID = (int)ValleZa.DhDbTabelOpbouwRelatie.OpbouwItemId,
            VEIDX_ONDERBOUWOBJECTID = (int)ValleZa.DhDbTabelOpbouwRelatie.OnderBouwobjectId, VEIDX_PARTBOVENOBJECTID = (int)ValleZa.DhDbTabelOpbouwRelatie.BovenObjectTid,
            VEIDX_PARTOPBOUWITEMID = (int)ValleZa.DhDbTabelOpbouwRelatie.OpbouwItemTid, VEIDX_PARTONDERBOUWOBJECTID = (int)ValleZa.DhDbTabelOpbouwRelatie.OnderBouwobjectTid,
            VEIDX_ISDEFAULT = (int)ValleZa.DhDbTabelOpbouwRelatie.IsDefault, VEIDX_VOLGORDENR = (int)ValleZa.DhDbTabelOpbouwRelatie.VolgordeNr;
#pragma warning disable CC0091 // Use static method
        /// <summary>
        /// Reads fields by position: 0 to 2 are the ids, 3 is the flag and 4 is the order number.
        /// </summary>
        internal AldeRenOpbouwRelatieRec(object[] Velden, DhDbMemDbpManager MemDbpManager, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            BovenObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
            OpbouwItemId = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
            OnderBouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[2]);
            if (MemDbpManager.IsMultiPartitieDb)
            {
                // In a multi-partition database the values read are partition ids, and they are
                // mapped to ids here before the hash is computed.
                BovenObjectId = MemDbpManager.AlgObjectSet.GetIdAdhvTid(BovenObjectId);
                OpbouwItemId = MemDbpManager.ItemSet.GetIdAdhvTid(OpbouwItemId);
                OnderBouwobjectId = MemDbpManager.AlgObjectSet.GetIdAdhvTid(OnderBouwobjectId);
            }
            IsDefault = DhDbDataManager.GeefBoolVeldWaarde(Velden[3], DbSoort);
            // A negative Int16 wraps around when cast to ushort, so -1 becomes 65535.
            VolgordeNr = (ushort)DhDbDataManager.GeefInt16VeldWaarde(Velden[4], false, 0, DbSoort);
            HashCode = BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode() ^ OnderBouwobjectId.GetHashCode();
            // Links the record into the build item relation queue and into the lower object's
            // queue, and keeps both queue items for Verwijder.
            QHoortBijOpbouwItemRelatie = MemDbpManager.OpbouwItemRelatieSet.VoegToeOpbouwRelatieRec(this);
            QHoortBijOnderBouwobject = MemDbpManager.AlgObjectSet.VoegToeOpbouwRelatieRec(this);
        }
#pragma warning restore CC0091 // Use static method

        /// <summary>
        /// With no delta header, OirRec supplies the upper and item ids and must not be null, and
        /// only the lower id is read from the stream. With a header, all three ids come from the
        /// header.
        /// </summary>
        internal AldeRenOpbouwRelatieRec(BinaryReader BinR, DhDbOpbouwItemRelatieRec OirRec, bool NaarMemDb, DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            if (DFileRecKop == null)
            {
                BovenObjectId = OirRec.BovenObjectId;
                OpbouwItemId = OirRec.OpbouwItemId;
                OnderBouwobjectId = DhDbFiler.BinFileReadGuidFlat(BinR);
            }
            else
            {
                BovenObjectId = DFileRecKop.AlgObjectId1;
                OpbouwItemId = DFileRecKop.ItemId1;
                OnderBouwobjectId = DFileRecKop.AlgObjectId2;
            }
            IsDefault = BinR.ReadBoolean();
            VolgordeNr = DhDbFiler.BinFileRead7BitsCodeUshort(BinR);
            if (OirRec != null)
            {
                // Only this queue is linked here, so QHoortBijOnderBouwobject stays null.
                QHoortBijOpbouwItemRelatie = OirRec.QOmvatOpbouwRelaties.VoegAanQToe(this);
            }
            if (NaarMemDb)
            {
                // When NaarMemDb is false, HashCode stays 0.
                HashCode = BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode() ^ OnderBouwobjectId.GetHashCode();
            }
        }

        /// <summary>
        /// Copies a domain object without any partition mapping and links the record into the same
        /// two queues as the row constructor.
        /// </summary>
        internal AldeRenOpbouwRelatieRec(DhDbOpbouwRelatie OpbRel, DhDbMemDbpManager MemDbpManager)
        {
            BovenObjectId = OpbRel.BovenObjectId;
            OpbouwItemId = OpbRel.OpbouwItemId;
            OnderBouwobjectId = OpbRel.OnderBouwobjectId;
            IsDefault = OpbRel.IsDefault;
            VolgordeNr = OpbRel.VolgordeNr;
            HashCode = BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode() ^ OnderBouwobjectId.GetHashCode();
            QHoortBijOpbouwItemRelatie = MemDbpManager.OpbouwItemRelatieSet.VoegToeOpbouwRelatieRec(this);
            QHoortBijOnderBouwobject = MemDbpManager.AlgObjectSet.VoegToeOpbouwRelatieRec(this);
        }

        internal void Verwijder()
        {
            // Takes the owning object record from the queue head before unlinking; if its queue
            // then has no items, the object's queue reference is set to null.
            DhDbAlgObjectRec AlgObjectRec = (DhDbAlgObjectRec)QHoortBijOnderBouwobject.QHead.Data;
            QHoortBijOpbouwItemRelatie.VerwijderUitQ();
            QHoortBijOnderBouwobject.VerwijderUitQ();
            if (AlgObjectRec.QOmvatOpbouwRelaties.IsQHeadLeeg())
            {
                AlgObjectRec.QOmvatOpbouwRelaties = null;
            }
        }
        
        internal void Wijzig(DhDbOpbouwRelatie OpbRel)
        {
            IsDefault = OpbRel.IsDefault;
            VolgordeNr = OpbRel.VolgordeNr;
        }

        /// <summary>
        /// Orders records by upper id, then item id, then lower id. For example, when the upper ids
        /// are equal, the item id decides.
        /// </summary>
        static internal int CompareOpbouwRelatieRecsOpKey(AldeRenOpbouwRelatieRec OrRec1, AldeRenOpbouwRelatieRec OrRec2)
        {
            int ri = OrRec1.BovenObjectId.CompareTo(OrRec2.BovenObjectId);
            if (ri == 0)
            {
                ri = OrRec1.OpbouwItemId.CompareTo(OrRec2.OpbouwItemId);
                if (ri == 0)
                {
                    ri = OrRec1.OnderBouwobjectId.CompareTo(OrRec2.OnderBouwobjectId);
                }
            }
            return ri;
        }

        internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, AldeRenOpbouwRelatieRec DefaultRec, DhDbMemDbpManager MemDbpManager)
        {
            // Opsomming writes no table, action or upper ids, because a reader takes those from
            // the enclosing item relation record, as the reading constructor does when it has no
            // header.
            if (Actie != DhDbBinFileActie.Opsomming)
            {
                BinW.Write((byte)DhDbMemDbpTabellen.OpbouwRelatie);
                BinW.Write((byte)Actie);
                DhDbFiler.BinFileWriteGuidFlat(BinW, BovenObjectId);
                DhDbFiler.BinFileWriteGuidFlat(BinW, OpbouwItemId);
            }
            DhDbFiler.BinFileWriteGuidFlat(BinW, OnderBouwobjectId);
            // Wijzig writes the order number marked against DefaultRec, the only place DefaultRec
            // is read. Verwijder writes no data after the key. Other actions write the flag and
            // the plain order number.
            if (Actie == DhDbBinFileActie.Wijzig)
            {
                BinW.Write(IsDefault);
                DhDbFiler.BinFileWrite7BitsCodeUshortMarked(BinW, VolgordeNr, DefaultRec.VolgordeNr);
            }
            else if (Actie != DhDbBinFileActie.Verwijder)
            {
                BinW.Write(IsDefault);
                DhDbFiler.BinFileWrite7BitsCodeUshort(BinW, VolgordeNr);
            }
            // Counted for every action, Verwijder and Opsomming included.
            MemDbpManager.OutputBinFileBoekhouding.NOpbouwRelaties++;
        }

        internal void BinWriteVerschillen(BinaryWriter BinW, AldeRenOpbouwRelatieRec DefaultRec, DhDbMemDbpManager MemDbpManager)
        {
            // Writes a Wijzig record only when the flag or the order number differs from the
            // default record.
            if (VolgordeNr != DefaultRec.VolgordeNr || IsDefault != DefaultRec.IsDefault)
            {
                BinWrite(BinW, DhDbBinFileActie.Wijzig, DefaultRec, MemDbpManager);
            }
        }

        internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwRelatie, "MDBORRC_BVVF_TABERR");
            DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "MDBORRC_BVVF_ACTERR");
            // Reads in the same order the Wijzig branch of BinWrite writes after the key: the
            // flag, then the marked order number.
            IsDefault = BinR.ReadBoolean();
            DhDbFiler.BinFileRead7BitsCodeUshortMarked(BinR, ref VolgordeNr);
            // Then moves the header on to the next record in the stream.
            DFileRecKop.Read(BinR);
        }
    }
}
