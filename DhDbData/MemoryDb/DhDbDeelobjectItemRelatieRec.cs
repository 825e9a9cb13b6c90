using System;
using System.IO;
using DorviNo;

namespace DhDbData.MemoryDb
{
    internal class DhDbDeelobjectItemRelatieKeyRec
    {
        internal Guid BouwobjectId;
        internal Guid DeelobjectItemId;
        internal int HashCode;

        internal DhDbDeelobjectItemRelatieKeyRec(Guid BouwobjectId, Guid DeelobjectItemId)
        {
            Vul(BouwobjectId, DeelobjectItemId);
        }

        internal DhDbDeelobjectItemRelatieKeyRec()
        {
        }

        public override int GetHashCode()
        {
            return HashCode;
        }

        public override bool Equals(object obj)
        {
            return obj is DhDbDeelobjectItemRelatieKeyRec RecRef && BouwobjectId.Equals(RecRef.BouwobjectId) && DeelobjectItemId.Equals(RecRef.DeelobjectItemId);
        }

        /// <summary>
        /// Refills an existing instance with a new key, so one instance can serve for every lookup.
        /// </summary>
        internal void Vul(Guid BouwobjectId, Guid DeelobjectItemId)
        {
            this.BouwobjectId = BouwobjectId;
            this.DeelobjectItemId = DeelobjectItemId;
            this.HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode();
        }
    }

    /// <summary>
    /// The slot of a bouwobject for one deelobject-item: it owns the deelobject relations of that
    /// item (QDeelobjectRelatieMemberSet, kept in ascending DeelobjectId order) and sits in the
    /// bouwobject's DeelobjectItemRelatieRow at the index of the item's class in
    /// OmvatDeelobjectKlassen.
    /// </summary>
    internal class DhDbDeelobjectItemRelatieRec : DhDbDeelobjectItemRelatieKeyRec, DhDbRelaties.iDhDbR1N1Owner
    {
        internal DhDbAlgObjectRec HoortBijBouwobject;
        internal DhDbItemRec HoortBijItem;
        internal byte BouwobjectDeelobjectItemRelatieRowIndex = 0xff;
        internal DhDbRelaties.sDhDbR1N1MemberSet QDeelobjectRelatieMemberSet;

        internal const int IF_DOIR_DOR_IFNR = DhDbDeelobjectRelatieRec.IF_DOR_DOIR_IFNR;

        // Relatie uit de database of door de gebruiker toegevoegd.
        internal DhDbDeelobjectItemRelatieRec(DhDbAlgObjectRec Bouwobject, DhDbItemRec DeelobjectItem, DhDbMemDbpManager MemDbpManager)
            : base(Bouwobject.Id, DeelobjectItem.Id)
        {
            ZetInBouwobject(Bouwobject, MemDbpManager);
            HoortBijItem = MemDbpManager.ItemSet.VoegToeDeelobjectItemRelatieRec(this);
        }

        internal DhDbDeelobjectItemRelatieRec(Guid BouwobjectId, Guid DeelobjectItemId, DhDbMemDbpManager MemDbpManager)
            : base(BouwobjectId, DeelobjectItemId)
        {
            MemDbpManager.AlgObjectSet.DHash.TryGetValue(BouwobjectId, out DhDbAlgObjectRec AoRec);
            DhDbLog.LogAssert(AoRec != null, "MDBDOIRRC_CTR_NOXBO");
            ZetInBouwobject(AoRec, MemDbpManager);
            HoortBijItem = MemDbpManager.ItemSet.VoegToeDeelobjectItemRelatieRec(this);
        }

        // Relatie uit een bin-file (AoRec gezet, geen kop) of uit een delta-file (kop gezet).
        internal DhDbDeelobjectItemRelatieRec(BinaryReader BinR, DhDbAlgObjectRec AoRec, bool NaarMemDb, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbMemDbpManager MemDbpManager)
        {
            if (DFileRecKop == null)
            {
                Vul(AoRec.Id, DhDbFiler.BinFileReadGuidFlat(BinR));
            }
            else
            {
                Vul(DFileRecKop.AlgObjectId1, DFileRecKop.ItemId1);
            }
            if (AoRec != null)
            {
                ZetInBouwobject(AoRec, MemDbpManager);
            }
            if (NaarMemDb || DFileRecKop != null)
            {
                HoortBijItem = MemDbpManager.ItemSet.VoegToeDeelobjectItemRelatieRec(this);
            }
            // The deelobject relations follow in the stream and are read here to keep it aligned.
            MemDbpManager.DeelobjectRelatieSet.BinRead(BinR, this, NaarMemDb, MemDbpManager);
        }

        /// <summary>
        /// Fills the slot of this relation's deelobject-item in the bouwobject. A bouwobject whose slots are
        /// now all filled takes part in the filter match of its BOT (once the partition is searched).
        /// </summary>
        private void ZetInBouwobject(DhDbAlgObjectRec Bouwobject, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(Bouwobject.DeelobjectItemRelatieRow != null, "MDBDOIRRC_ZIB_NODOIRROW");
            DhDbKlasseRec BotRec = Bouwobject.GeefKlasseRec();
            for (int i = 0; i < BotRec.OmvatDeelobjectKlassen.Length; i++)
            {
                if (BotRec.OmvatDeelobjectKlassen[i].DeelobjectItem.Id == DeelobjectItemId)
                {
                    DhDbLog.LogAssert(Bouwobject.DeelobjectItemRelatieRow[i] == null, "MDBDOIRRC_ZIB_SLOTBEZET");
                    Bouwobject.DeelobjectItemRelatieRow[i] = this;
                    Bouwobject.AantalDeelobjectItemRelaties++;
                    BouwobjectDeelobjectItemRelatieRowIndex = (byte)i;
                    HoortBijBouwobject = Bouwobject;
                    Bouwobject.VoegToeZonodigBoAanFilterMatchAdmin(false, MemDbpManager);
                    return;
                }
            }
            throw new DhDbException("MDBDOIRRC_ZIB_NODOT", DhDbLogSeverity.Error, "Deelobject-item " + DeelobjectItemId.ToString() + " hoort niet bij de klasse van bouwobject " + Bouwobject.Id.ToString());
        }

        /// <summary>
        /// Takes the relation out of its bouwobject; its deelobject relations must be gone already.
        /// </summary>
        internal void Verwijder(DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(QDeelobjectRelatieMemberSet.Count == 0, "MDBDOIRRC_VERWYD_HEEFTDORS");
            if (HoortBijBouwobject != null)
            {
                // A complete bouwobject leaves the filter match before it loses a slot.
                HoortBijBouwobject.VerwijderZonodigBoUitFilterMatchAdmin(false, MemDbpManager);
                HoortBijBouwobject.DeelobjectItemRelatieRow[BouwobjectDeelobjectItemRelatieRowIndex] = null;
                HoortBijBouwobject.AantalDeelobjectItemRelaties--;
                HoortBijBouwobject = null;
            }
            BouwobjectDeelobjectItemRelatieRowIndex = 0xff;
            if (HoortBijItem != null)
            {
                HoortBijItem.CheckOpOngebruikteDeelobjectItemsInDoirs(false);
                HoortBijItem = null;
            }
        }

        internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(Actie != DhDbBinFileActie.Wijzig, "MDBDOIRRC_BINWRI_ACTERR");
            if (Actie != DhDbBinFileActie.Opsomming)
            {
                BinW.Write((byte)DhDbMemDbpTabellen.DeelobjectItemRelatie);
                BinW.Write((byte)Actie);
                DhDbFiler.BinFileWriteGuidFlat(BinW, BouwobjectId);
            }
            DhDbFiler.BinFileWriteGuidFlat(BinW, DeelobjectItemId);
            if (Actie != DhDbBinFileActie.Verwijder)
            {
                DhDbFiler.BinFileWriteAantal(BinW, (uint)QDeelobjectRelatieMemberSet.Count);
                for (int i = 0; i < QDeelobjectRelatieMemberSet.Count; i++)
                {
                    ((DhDbDeelobjectRelatieRec)QDeelobjectRelatieMemberSet.MemberRow[i]).BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
                }
            }
        }

        /// <summary>
        /// Writes the deelobject relations that were removed or added since OldRec, in ascending
        /// DeelobjectId order, the order in which DhDbDeelobjectRelatieSet.BinVerwerkVerschilFile
        /// merges them.
        /// </summary>
        internal void BinWriteVerschillen(BinaryWriter BinW, DhDbDeelobjectItemRelatieRec OldRec, DhDbMemDbpManager MemDbpManager)
        {
            int iOud = 0, iNieuw = 0;
            while (iOud < OldRec.QDeelobjectRelatieMemberSet.Count || iNieuw < QDeelobjectRelatieMemberSet.Count)
            {
                var Oud = iOud < OldRec.QDeelobjectRelatieMemberSet.Count ? (DhDbDeelobjectRelatieRec)OldRec.QDeelobjectRelatieMemberSet.MemberRow[iOud] : null;
                var Nieuw = iNieuw < QDeelobjectRelatieMemberSet.Count ? (DhDbDeelobjectRelatieRec)QDeelobjectRelatieMemberSet.MemberRow[iNieuw] : null;
                int Vergelijking = Oud == null ? 1 : Nieuw == null ? -1 : Oud.DeelobjectId.CompareTo(Nieuw.DeelobjectId);
                if (Vergelijking < 0)
                {
                    Oud.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
                    iOud++;
                }
                else if (Vergelijking > 0)
                {
                    Nieuw.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
                    iNieuw++;
                }
                else
                {
                    iOud++;
                    iNieuw++;
                }
            }
        }

        internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbMemDbpManager MemDbpManager)
        {
            DhDbDeelobjectRelatieSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this, MemDbpManager);
        }

        public void SetMemberSet(int InterfaceNr, DhDbRelaties.sDhDbR1N1MemberSet MemberSet)
        {
            DhDbLog.LogAssert(InterfaceNr == IF_DOIR_DOR_IFNR, "MDBDOIRRC_STMMBRST_IFNR");
            QDeelobjectRelatieMemberSet = MemberSet;
        }

        public DhDbRelaties.sDhDbR1N1MemberSet GetMemberSet(int InterfaceNr, out DhDbRelaties.DhDbRResizeInfo ResizeInfo)
        {
            DhDbLog.LogAssert(InterfaceNr == IF_DOIR_DOR_IFNR, "MDBDOIRRC_GTMMBRST_IFNR");
            ResizeInfo = DhDbRelaties.DhDbRResizeInfo.ResizeInfoKrimpKaal;
            return QDeelobjectRelatieMemberSet;
        }
    }
}
