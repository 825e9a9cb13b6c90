namespace DhDbData.MemoryDb {
  using System;
  using System.IO;
  using DorviNo;
  using ValleZa;

  // het eigenschap-record, met bewaarde classificaties.
  // dit betreft een sub-class van DhDbEigenschapRec. De streaming constructor krijgt een AoRec mee,
  // zodat info daaruit gebruikt kan worden die niet in het streaming file zelf staat.
  internal class DhDbEigenschapFullRec : DhDbEigenschapRec {

    // uniek id van het algemeen object waarvoor de eigenschap geldt
    internal Guid AlgObjectId;

    // uniek id van het eigenschapitem
    internal Guid EigenschapItemId;

    // constructor
    internal DhDbEigenschapFullRec(BinaryReader BinR, DhDbAlgObjectRec AoRec, Boolean GenereerOnzoekbareEigHash, Boolean HangEigAanAlgObj, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbEigenschapSet EigenschapSet)
      : base() {

      // gebruik binary record
      UInt32 FilePos;
      if (GenereerOnzoekbareEigHash) {
        DhDbLog.LogAssert((BinR.BaseStream.Position - EigenschapSet.OnzoekbareEigenschapHashFilePosOffset) < UInt32.MaxValue, "MDBEIGFRC_CTR1_OFLOWFILPOS");
        // FilePos is the reader position relative to the set's offset, kept to 32 bits; e.g.
        // position 1,050 with offset 1,000 gives 50.
        FilePos = Convert.ToUInt32((BinR.BaseStream.Position - EigenschapSet.OnzoekbareEigenschapHashFilePosOffset) & 0xffffffff);
      } else {
        // UInt32.MaxValue marks that no file position was recorded, since the record is not put in
        // the unsearchable hash.
        FilePos = UInt32.MaxValue;
      }

      // Without a delta record header the record comes from the main file, where the object id is
      // not stored and is taken from AoRec. In a delta file both ids come from the header and
      // AoRec must be null.
      if (DFileRecKop == null) {

        // 20150514, Verschil files kunnen fouten bevatten: bewaak tegen kapotte files
        DhDbLog.LogAssert(AoRec != null, "MDBEIGFRC_CTR1_NOAOREC1");

        // lees ids
        AlgObjectId = AoRec.Id;
        this.EigenschapItemId = DhDbFiler.BinFileReadGuidFlat(BinR);

      } else {
        // 20150514, Verschil files kunnen fouten bevatten: bewaak tegen kapotte files
        DhDbLog.LogAssert(AoRec == null, "MDBEIGFRC_CTR1_AOREC");

        this.AlgObjectId = DFileRecKop.AlgObjectId1;
        this.EigenschapItemId = DFileRecKop.ItemId1;
      }

      // lees waarde, classificaties, flexdata
      this.Waarde = DhDbFiler.BinFileReadStringMarked(BinR, false);
      // The fields below must be read in exactly this order, because the binary layout has no
      // field markers.
      this.Classificaties = DhDbFiler.BinFileReadByteArray(BinR);

      this.EigVlaggen = BinR.ReadByte();
      this.Toelichting = DhDbFiler.BinFileReadStringMarked(BinR, false);
      this.Bereik = DhDbFiler.BinFileReadStringMarked(BinR, false);
      this.FlexData = DhDbFiler.BinFileReadStringMarked(BinR, false);
      // FlexData is always read to keep the stream position right, even when it is then thrown
      // away.
      if (!DhDbEigenschapRec.LEES_FLEXDATA_EIGENSCHAPPEN_IN) {
        this.FlexData = string.Empty;
      }
      this.MeetFlexData = DhDbFiler.BinFileReadStringMarked(BinR, false);

      if (HangEigAanAlgObj) {
        // plaats eigenschap in de eigenschap-queue van het bijbehorende algemene object
        DhDbLog.LogAssert(AoRec != null, "MDBEIGFRC_CTR1_NOAOREC2");
        // The returned queue item is kept so the record knows its place in the object's property
        // queue.
        this.QHoortBijAlgObject = AoRec.QOmvatEigenschappen.VoegAanQToe(this);
      }

      // Both mapping queue heads must exist before the mapping sets are read, because those reads
      // attach to this record.
      this.QOmvatHoofdItemMappings = DhDbQueueItem.MaakQHead(this);
      this.QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);

      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS) {
        DhDbItemMappingSet.BinRead(BinR, this, false);
      }

      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS) {
        DhDbObjectMappingSet.BinRead(BinR, this, false);
      }

      if (GenereerOnzoekbareEigHash) {
        // hang eigenschap aan de onzoekbare eigenschap-hash
        DhDbLog.LogAssert(AoRec != null, "MDBEIGFRC_CTR1_NOAOREC3");
        // This is done last, so the record is complete before it becomes reachable through the
        // hash.
        EigenschapSet.VoegEigAanOnzoekbareEigHashToe(AoRec, this, FilePos);
      }
    }

    //-------------------------------------------------------------------------
    // verwerk delta-file,
    internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop) {

      if (DFileRecKop.Tabel == DhDbMemDbpTabellen.Eigenschap) {
        DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "MDBEIGFRC_BVVF_ACTERR");
        DhDbFiler.BinFileReadStringMarked(BinR, ref Waarde, true);
        DhDbFiler.BinFileReadByteArray(BinR, ref Classificaties);
        this.EigVlaggen = BinR.ReadByte();
        DhDbFiler.BinFileReadStringMarked(BinR, ref Toelichting, true);
        DhDbFiler.BinFileReadStringMarked(BinR, ref Bereik, true);
        DhDbFiler.BinFileReadStringMarked(BinR, ref FlexData, true);
        if (!DhDbEigenschapRec.LEES_FLEXDATA_EIGENSCHAPPEN_IN) {
          this.FlexData = string.Empty;
        }
        DhDbFiler.BinFileReadStringMarked(BinR, ref MeetFlexData, true);

        // After a change record the next header is read, so the mapping sets below see the
        // following record.
        DFileRecKop.Read(BinR);
      }

      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS) {
        DhDbItemMappingSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);
        DhDbObjectMappingSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);
      }
    }
  }
}
