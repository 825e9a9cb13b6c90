/*
 * Keeps the in-memory deelobject item relation records in a dictionary and fills it either
 * directly or from a binary stream. It also applies delta-file instructions to the fixed row of
 * item relations held by a bouwobject. Each deelobject relation record joins an item relation's
 * member set through a 1-op-N-op-1 link, and may also join a per-deelobject queue. A key record
 * holding three guids supplies hashing and equality. Init must run before VoegToe or BinRead, and
 * after Reset it must run again.
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace DhDbData.MemoryDb {
  internal class DhDbDeelobjectItemRelatieSet {
    /// <summary>
    /// Each record is stored as both key and value, so a key instance with equal fields finds the
    /// record itself.
    /// </summary>
    internal Dictionary<DhDbDeelobjectItemRelatieKeyRec, DhDbDeelobjectItemRelatieRec> DHash;
    /// <summary>
    /// One shared key instance: refilling it changes it for every user of this set.
    /// </summary>
    internal DhDbDeelobjectItemRelatieKeyRec DoirKeyRecREUSE = new DhDbDeelobjectItemRelatieKeyRec();
    private bool Geinitialiseerd;
    internal DhDbMemDbpManager MemDbpManager;

    internal DhDbDeelobjectItemRelatieSet(
      DhDbMemDbpManager MemDbpManager) {
      this.MemDbpManager = MemDbpManager;
    }

    internal void Init(
      int AantDeelobjectItemRelaties) {
      // Init may run only once per Reset; the capacity only presizes the dictionary.
      DhDbLog.LogAssert(!Geinitialiseerd, "MDBDOIRST_INIT_ALINIT");
      DHash = new Dictionary<DhDbDeelobjectItemRelatieKeyRec, DhDbDeelobjectItemRelatieRec>(
        AantDeelobjectItemRelaties);
      Geinitialiseerd = true;
    }

    internal void Reset() {
      // After this, VoegToe and BinRead fail their assertion until Init is called again.
      DHash = null;
      Geinitialiseerd = false;
    }

    internal DhDbDeelobjectItemRelatieRec VoegToe(
      DhDbAlgObjectRec Bouwobject,
      DhDbItemRec DeelobjectItem) {
      DhDbLog.LogAssert(Geinitialiseerd, "MDBDOIRST_VOTO1_NOINIT");
      var oDoirRec = new DhDbDeelobjectItemRelatieRec(Bouwobject, DeelobjectItem,
        MemDbpManager);
      // Dictionary.Add throws if a record with equal key fields is already present.
      DHash.Add(oDoirRec, oDoirRec);
      return oDoirRec;
    }

    internal void BinRead(
      System.IO.BinaryReader BinR,
      DhDbAlgObjectRec AoRec,
      bool NaarMemDb) {
      DhDbLog.LogAssert(Geinitialiseerd, "MDBDOIRST_BINREA_NOINIT");
      // The count comes first; each record constructor then consumes its own bytes, so records are
      // read even when NaarMemDb is false, which keeps the stream position aligned.
      var uiAantDeelobjectItemRelaties = DhDbFiler.BinFileReadAantal(BinR);
      for (var ui = 0u; ui < uiAantDeelobjectItemRelaties; ui++) {
        var oDoirRec = new DhDbDeelobjectItemRelatieRec(BinR, AoRec, NaarMemDb,
          null, MemDbpManager);
        if (NaarMemDb) {
          DHash.Add(oDoirRec, oDoirRec);
        }
      }
    }

    /// <summary>
    /// Delta records for item relations and for deelobject relations are both handled by this set.
    /// </summary>
    private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop) {
      return DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectItemRelatie ||
             DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectRelatie;
    }

    internal void BinVerwerkVerschilFile(
      System.IO.BinaryReader BinR,
      DhDbBinDeltaFileRecordKop DFileRecKop,
      DhDbAlgObjectRec MoederAlgObject,
      DhDbMemDbpManager MemDbpManager) {
      // Returns without reading when the header is for another table or another mother object,
      // leaving the header for the caller.
      if (!DeltaFileRecTabelIsFamilie(DFileRecKop) ||
          DFileRecKop.AlgObjectId1 != MoederAlgObject.Id) {
        return;
      }
      DhDbLog.LogAssert(MoederAlgObject.DeelobjectItemRelatieRow != null,
        "MDBDOIRST_BINVVF_NODOIRARR");
      var oKlasse = MemDbpManager.KlasseEnAoTypeSet.VindKlasseEnAoTypeRec(
        MoederAlgObject).KlasRec;
      DhDbLog.LogAssert(
        oKlasse.KlasseTypeRec.KlasseType == DorviNo.DhDbKlasseType.Bouwobject,
        "MDBDOIRST_BINVVF_NOTXBO");
      // Slot i of the row belongs to the i-th deelobject class of the mother's klasse, and is
      // matched on ItemId1.
      for (var i = 0; i < MoederAlgObject.DeelobjectItemRelatieRow.Length; i++) {
        var oDoirRec = MoederAlgObject.DeelobjectItemRelatieRow[i];
        var oDeelobjectItem = oKlasse.OmvatDeelobjectKlassen[i].DeelobjectItem;
        if (DFileRecKop.ItemId1 != oDeelobjectItem.Id) {
          continue;
        }
        bool Abrt;
        // An empty slot can only receive an add of an item relation; any other instruction fails
        // the assertions.
        if (oDoirRec == null) {
          // Interessante wijziging: nieuwe DeelobjectItemRelatie bij bestaand Bouwobject.
          DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectItemRelatie,
            "MDBDOIRST_BINVVF_TABERR");
          DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe,
            "MDBDOIRST_BINVVF_ACTERR");
          // Maak nieuwe DeelobjectItemRelatieRecord.
          var oNwDoirRec = new DhDbDeelobjectItemRelatieRec(BinR,
            null,
            false,
            DFileRecKop,
            MemDbpManager);
          MoederAlgObject.DeelobjectItemRelatieRow[i] = oNwDoirRec;
          MoederAlgObject.AantalDeelobjectItemRelaties++;
          oNwDoirRec.HoortBijBouwobject = MoederAlgObject;
          // The stored index lets a later removal clear the right slot from the record alone.
          oNwDoirRec.BouwobjectDeelobjectItemRelatieRowIndex = (byte)i;
          // Lees volgende instructie.
          DFileRecKop.Read(BinR);
          Abrt = true;
        } else
        if (DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectItemRelatie &&
            DFileRecKop.Actie == DhDbBinFileActie.Verwijder) {
          // Clears the slot through the index stored in the record, then marks the record detached
          // with 0xff.
          MoederAlgObject.DeelobjectItemRelatieRow[
            oDoirRec.BouwobjectDeelobjectItemRelatieRowIndex] = null;
          MoederAlgObject.AantalDeelobjectItemRelaties--;
          oDoirRec.HoortBijBouwobject = null;
          oDoirRec.BouwobjectDeelobjectItemRelatieRowIndex = 0xff;
          DFileRecKop.Read(BinR);
          Abrt = true;
        } else {
          // Any other instruction for an existing record is handed to that record, which reads
          // from BinR and DFileRecKop.
          oDoirRec.BinVerwerkVerschilFile(BinR, DFileRecKop, MemDbpManager);
          Abrt = true;
        }
        if (Abrt) {
          // Stops once the next header belongs to another table family or another mother;
          // otherwise scanning continues with the later slots only.
          if (!DeltaFileRecTabelIsFamilie(DFileRecKop) ||
              DFileRecKop.AlgObjectId1 != MoederAlgObject.Id) {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Shrinks each record's deelobject relation member set using the bare-shrink resize info.
    /// </summary>
    internal void KrimpDorSets(DhDbMemDbpManager MemDbpManager) {
      foreach (var oKVPair in DHash) {
        var oDoirRec = oKVPair.Value;
        oDoirRec.QDeelobjectRelatieMemberSet.KrimpZonodig1OpNOp1Relatie(
          DhDbRelaties.DhDbRResizeInfo.ResizeInfoKrimpKaal);
      }
    }
  }

  /// <summary>
  /// Key of three guids with a cached hash, so the hash matches the fields only after a constructor
  /// or Vul sets it.
  /// </summary>
  internal class DhDbDeelobjectRelatieKeyRec {
    internal Guid BouwobjectId;
    internal Guid DeelobjectId;
    internal Guid DeelobjectItemId;
    internal int HashCode;

    internal DhDbDeelobjectRelatieKeyRec(
      Guid BouwobjectId,
      Guid DeelobjectItemId,
      Guid DeelobjectId) {
      this.BouwobjectId = BouwobjectId;
      this.DeelobjectItemId = DeelobjectItemId;
      this.DeelobjectId = DeelobjectId;
      // XOR of the three hashes: swapping BouwobjectId and DeelobjectId gives the same hash, and
      // Equals then tells the two keys apart.
      HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode() ^ DeelobjectId.GetHashCode();
    }

    /// <summary>
    /// Leaves every guid empty and HashCode at 0 until Vul or a derived constructor fills them.
    /// </summary>
    internal DhDbDeelobjectRelatieKeyRec() {
    }

    public override int GetHashCode() {
      return HashCode;
    }

    public override bool Equals(object obj) {
      return obj is DhDbDeelobjectRelatieKeyRec
             && BouwobjectId == ((DhDbDeelobjectRelatieKeyRec)obj).BouwobjectId
             && DeelobjectItemId == ((DhDbDeelobjectRelatieKeyRec)obj).DeelobjectItemId
             && DeelobjectId == ((DhDbDeelobjectRelatieKeyRec)obj).DeelobjectId;
    }

    /// <summary>
    /// Refills the key for reuse as a lookup key, recomputing the cached hash with the same XOR.
    /// </summary>
    internal void Vul(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId) {
      this.BouwobjectId = BouwobjectId;
      this.DeelobjectItemId = DeelobjectItemId;
      this.DeelobjectId = DeelobjectId;
      HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode() ^ DeelobjectId.GetHashCode();
    }
  }

  /// <summary>
  /// Orders relation records by the Id of the object in the head of each record's deelobject queue;
  /// members of any other type make the casts throw.
  /// </summary>
  internal class DhDbCompareDorRecsOpDoId: IComparer<DhDbRelaties.iDhDbR1N1Member> {
    public int Compare(
      DhDbRelaties.iDhDbR1N1Member iDorRec1,
      DhDbRelaties.iDhDbR1N1Member iDorRec2) {
      var oDorRec1 = (DhDbDeelobjectRelatieRec)iDorRec1;
      var oDorRec2 = (DhDbDeelobjectRelatieRec)iDorRec2;
      var oBo1 = ((DhDbAlgObjectRec)oDorRec1.QHoortBijDeelobject.QHead.Data);
      var oBo2 = ((DhDbAlgObjectRec)oDorRec2.QHoortBijDeelobject.QHead.Data);
      return oBo1.Id.CompareTo(oBo2.Id);
    }
  }

  internal class DhDbDeelobjectRelatieRec: DhDbDeelobjectRelatieKeyRec
    , DhDbRelaties.iDhDbR1N1Member {
    internal DhDbQueueItem QHoortBijDeelobject;
    internal DhDbRelaties.sDhDbR1N1OwnerRef QDeelobjectItemRelatieOwnerRef;

    /// <summary>
    /// Offset 400 plus 1 gives 401, the number this side uses in the 1-op-N-op-1 relation calls.
    /// </summary>
    private const int INTERFACE_NR_OFFSET = 400;
    internal const int IF_DOR_DOIR_IFNR = INTERFACE_NR_OFFSET + 1;

    internal DhDbDeelobjectRelatieRec(
      object[] Velden,
      DhDbMemDbpManager MemDbpManager)
      : base() {
      // Velden holds bouwobject, item and deelobject in that order, unlike the parameter order of
      // the key constructor.
      BouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
      DeelobjectItemId = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
      DeelobjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[2]);
      // In a multi-partition database the two object ids are translated through GetIdAdhvTid, but
      // the item id is not.
      if (MemDbpManager.IsMultiPartitieDb) {
        BouwobjectId = MemDbpManager.AlgObjectSet.GetIdAdhvTid(BouwobjectId);
        DeelobjectId = MemDbpManager.AlgObjectSet.GetIdAdhvTid(DeelobjectId);
      }
      // The hash is computed after translation, so it matches the stored ids.
      HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode() ^ DeelobjectId.GetHashCode();
      // Voeg toe aan Q van alle Deelobject relaties.
      QHoortBijDeelobject = MemDbpManager.AlgObjectSet.VoegToeDeelobjectRelatieRec(this);
    }

    internal DhDbDeelobjectRelatieRec(
      System.IO.BinaryReader BinR,
      DhDbDeelobjectItemRelatieRec DoirRec,
      bool NaarMemDb,
      DhDbBinDeltaFileRecordKop DFileRecKop,
      DhDbMemDbpManager MemDbpManager)
      : base() {
      // Without a delta header the bouwobject and item ids come from the owning item relation, and
      // only the deelobject id is read, matching the Opsomming form written by BinWrite.
      if (DFileRecKop == null) {
        BouwobjectId = DoirRec.BouwobjectId;
        DeelobjectItemId = DoirRec.DeelobjectItemId;
        DeelobjectId = DhDbFiler.BinFileReadGuidFlat(BinR);
      } else {
        BouwobjectId = DFileRecKop.AlgObjectId1;
        DeelobjectItemId = DFileRecKop.ItemId1;
        DeelobjectId = DFileRecKop.AlgObjectId2;
      }
      // With no owning item relation, as on the delta path, the record is not linked into any
      // member set.
      if (DoirRec != null) {
        DoirRec.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
          ref QDeelobjectItemRelatieOwnerRef,
          DoirRec,
          this,
          MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
      }
      // When the record is not for the memory database, HashCode stays 0.
      if (NaarMemDb) {
        HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode() ^ DeelobjectId.GetHashCode();
      }
    }

    internal DhDbDeelobjectRelatieRec(
      DhDbDeelobjectRelatie DoRel,
      DhDbDeelobjectItemRelatieRec DoItmRelRec,
      DhDbMemDbpManager MemDbpManager)
      : base() {
      BouwobjectId = DoRel.BouwobjectId;
      DeelobjectItemId = DoRel.DeelobjectItemId;
      DeelobjectId = DoRel.DeelobjectId;
      HashCode = BouwobjectId.GetHashCode() ^ DeelobjectItemId.GetHashCode() ^ DeelobjectId.GetHashCode();
      // Voeg toe aan Q van alle Deelobject relaties.
      QHoortBijDeelobject = MemDbpManager.AlgObjectSet.VoegToeDeelobjectRelatieRec(this);
      // Voeg toe aan DeelobjectItemRelatie.
      DoItmRelRec.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
        ref QDeelobjectItemRelatieOwnerRef,
        DoItmRelRec,
        this,
        MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
    }

    internal void Verwijder() {
      // Detaches from the owning item relation first, then leaves the deelobject queue.
      QDeelobjectItemRelatieOwnerRef.Remove1OpNOp1Relatie(this,
        IF_DOR_DOIR_IFNR,
        DhDbDeelobjectItemRelatieRec.IF_DOIR_DOR_IFNR);
      // Verwijder uit Q van alle Deelobject relaties.
      QHoortBijDeelobject.VerwijderUitQ();
    }

    internal void BinWrite(
      System.IO.BinaryWriter BinW,
      DhDbBinFileActie Actie,
      DhDbMemDbpManager MemDbpManager) {
      // Wijzig is not a valid action for this record.
      DhDbLog.LogAssert(Actie != DhDbBinFileActie.Wijzig, "MDBDORRC_BINWRI_ACTERR");
      // Opsomming writes only DeelobjectId, since the enclosing item relation implies the other
      // ids; other actions also write the table byte, the action byte, bouwobject and item.
      if (Actie != DhDbBinFileActie.Opsomming) {
        BinW.Write((byte)DhDbMemDbpTabellen.DeelobjectRelatie);
        BinW.Write((byte)Actie);
        DhDbFiler.BinFileWriteGuidFlat(BinW, BouwobjectId);
        DhDbFiler.BinFileWriteGuidFlat(BinW, DeelobjectItemId);
      }
      DhDbFiler.BinFileWriteGuidFlat(BinW, DeelobjectId);
      MemDbpManager.OutputBinFileBoekhouding.NDeelobjectRelaties++;
    }

    public void SetOwnerRef(
      int InterfaceNr,
      DhDbRelaties.sDhDbR1N1OwnerRef OwnerRef) {
      // Only interface number 401 is accepted for this record.
      DhDbLog.LogAssert(InterfaceNr == IF_DOR_DOIR_IFNR, "MDBDORRC_STOWNRRF_IFNR");
      QDeelobjectItemRelatieOwnerRef = OwnerRef;
    }

    public DhDbRelaties.sDhDbR1N1OwnerRef GetOwnerRef(
      int InterfaceNr) {
      DhDbLog.LogAssert(InterfaceNr == IF_DOR_DOIR_IFNR, "MDBDORRC_GTOWNRRF_IFNR");
      return QDeelobjectItemRelatieOwnerRef;
    }
  } // DhDbDeelobjectRelatieRec
}
