using System;
using System.IO;
using DorviNo;

namespace DhDbData.MemoryDb
{
  /// <summary>Deze klasse bevat alle elementen, die in een dummy boekhouding-record worden opgeslagen. In deze dummy record worden de statgegevens
  /// tijdelijk opgeslagen, totdat alle segmenten gelezen zijn ende daadwerkelijke statgegevens definitief kunnen worden opgeslagen.</summary>
  internal class DhDbBinFileBoekhouding
  {
    internal uint NAlgObjectInMemDbSegment;
    internal uint NAlgObjectInDiscDbSegment;
    internal uint NAlgObjMetOnzoekbareEigs;
    internal uint NItem;
    internal uint NItemOnzoekbareEigs;
    internal uint NEigInMemDbSegment;
    internal uint NEigInDiscDbSegment;
    internal uint NItemMappings;
    internal uint NObjectMappings;
    internal uint NDeelobjectItemRelaties;
    internal uint NDeelobjectRelaties;
    internal uint NOpbouwItemRelaties;
    internal uint NOpbouwRelaties;
    internal uint NAlgObjClusters;
    internal uint NAlgObjClusterRelaties;
    internal uint NNlsfbIcodes;
    internal uint NNlsfbIcodeRelaties;
    internal uint LengteStatischeOnzEigHashControlInfo;
    const Byte AANT_GETALLEN_INCL_MAPPINGS = 17;
    const Byte AANT_GETALLEN_EXCL_MAPPINGS = 15;
    /// <summary>
    /// Number of counters after the control byte: 17 when mappings are in the file, 15 without the
    /// two mapping counters.
    /// </summary>
    static readonly Byte AANT_GETALLEN;

    static DhDbBinFileBoekhouding()
    {
      // Initialisation must be done first, because the mapping flag read below decides the record
      // layout for the whole process.
      DhDbDataManager.CheckInitialisatieIsGedaan();
      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS)
        AANT_GETALLEN = AANT_GETALLEN_INCL_MAPPINGS;
      else
        AANT_GETALLEN = AANT_GETALLEN_EXCL_MAPPINGS;
    }


    internal DhDbBinFileBoekhouding()
    { // Bouw een lege boekhoudings record
    }


    internal DhDbBinFileBoekhouding(BinaryReader BinR)
    {
      // The control byte must match the layout in use; a file written with the other setting fails
      // here before the counters are misread.
      DhDbLog.LogAssert(BinR.ReadByte() == AANT_GETALLEN, "MDBBFBKHD_CTR2_NGETAL");
      NAlgObjectInMemDbSegment = BinR.ReadUInt32();
      // Only one object count is stored, so both object counters start equal after reading; the
      // write path asserts they are still equal.
      NAlgObjectInDiscDbSegment = NAlgObjectInMemDbSegment;
      NAlgObjMetOnzoekbareEigs = BinR.ReadUInt32();
      NItem = BinR.ReadUInt32();
      NItemOnzoekbareEigs = BinR.ReadUInt32();
      NEigInMemDbSegment = BinR.ReadUInt32();
      NEigInDiscDbSegment = BinR.ReadUInt32();
      // The read order must mirror the write order in BinWrite exactly, including the optional
      // mapping pair.
      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS)
      {
        NItemMappings = BinR.ReadUInt32();
        NObjectMappings = BinR.ReadUInt32();
      }
      else
      {
        NItemMappings = 0;  // Legacy database, die geen mappingen bevat
        NObjectMappings = 0;
      }
      NDeelobjectItemRelaties = BinR.ReadUInt32();
      NDeelobjectRelaties = BinR.ReadUInt32();
      NOpbouwItemRelaties = BinR.ReadUInt32();
      NOpbouwRelaties = BinR.ReadUInt32();
      NAlgObjClusters = BinR.ReadUInt32();
      NAlgObjClusterRelaties = BinR.ReadUInt32();
      NNlsfbIcodes = BinR.ReadUInt32();
      NNlsfbIcodeRelaties = BinR.ReadUInt32();
      LengteStatischeOnzEigHashControlInfo = BinR.ReadUInt32();
      // The same overflow check runs on read and on write, so a file with too many counters is
      // rejected either way.
      DhDbEigenschapSet.CheckOnzoekbareEigHashKeyOverflow(NAlgObjMetOnzoekbareEigs, NItemOnzoekbareEigs);
    }


    /// <summary>Schrijft het object naar een record.</summary>
    internal void BinWrite(BinaryWriter BinW)
    {
      // Test op overflow hashkeys
      DhDbEigenschapSet.CheckOnzoekbareEigHashKeyOverflow(NAlgObjMetOnzoekbareEigs, NItemOnzoekbareEigs);
      // Only the memory segment object count is written, so the two counts must agree or the disc
      // count is lost.
      DhDbLog.LogAssert(NAlgObjectInMemDbSegment == NAlgObjectInDiscDbSegment, "MDBBFBKHD_BINWRI_NAO");

      BinW.Write(AANT_GETALLEN);  // Controle getal
      BinW.Write(NAlgObjectInMemDbSegment);
      BinW.Write(NAlgObjMetOnzoekbareEigs);
      BinW.Write(NItem);
      BinW.Write(NItemOnzoekbareEigs);
      BinW.Write(NEigInMemDbSegment);
      BinW.Write(NEigInDiscDbSegment);
      if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS)
      {
        BinW.Write(NItemMappings);
        BinW.Write(NObjectMappings);
      }
      BinW.Write(NDeelobjectItemRelaties);
      BinW.Write(NDeelobjectRelaties);
      BinW.Write(NOpbouwItemRelaties);
      BinW.Write(NOpbouwRelaties);
      BinW.Write(NAlgObjClusters);
      BinW.Write(NAlgObjClusterRelaties);
      BinW.Write(NNlsfbIcodes);
      BinW.Write(NNlsfbIcodeRelaties);
      BinW.Write(LengteStatischeOnzEigHashControlInfo);
    }


    /// <summary>Schrijft een leeg record naar de meegegeven binaire file met de datum waaruit met zekerheid kan worden opgemaakt dat er
    /// nog geen database is opgeslagen</summary>
    internal static void BinWriteDummy(System.IO.BinaryWriter BinW)
    {
      // Every counter is written as UInt32.MaxValue, so the dummy has the same size as a full
      // record while no real count can match it.
      BinW.Write(AANT_GETALLEN);  // Controle getal

      for (int i = 0; i < AANT_GETALLEN; i++)
        BinW.Write(UInt32.MaxValue);
    }


    /// <summary>Schrijft een LEEG (metc == 0) record naar de opgegeven bestand. De grote van het record verschilt i.v. met
    /// een vollen record.</summary>
    internal static void BinWriteLeeg(BinaryWriter BinW)
    {
      // A single zero byte stands in for the control byte, so an empty record is one byte long
      // against 1 plus 4 times AANT_GETALLEN for a full one, e.g. 69 with mappings.
      BinW.Write((Byte)0);  // methode byte
    }


    /// <summary>Leest een leeg record uit de tekststroom. Als binnen het record een fout optreedt, wordt de exception doorgegeven.</summary>
    internal static void BinReadLeeg(BinaryReader BinR)
    {
      DhDbLog.LogAssert(BinR.ReadByte() == 0, "MDBBFBKHD_BINREALG_NGETAL");  // methode
    }


    /// <summary>Deze methode controleert of het aantal records in de opgegeven DMemi gelijk is aan het verwachte aantal,
    /// dat ook in het boekhoudingsrecord is opgeslagen. Hiermee kan gecontroleerd worden of er geen fouten bij het laden
    /// van de record zijn opgetreden.</summary>
    internal void CheckMetVullingMemDb(bool AlleEigenschappen, DhDbMemDbpManager MemDbpManager)
    {
      uint n;

      // With all properties loaded the memory set holds both segments, e.g. 100 in memory plus 40
      // on disc gives 140.
      if (AlleEigenschappen)
        n = NEigInMemDbSegment + NEigInDiscDbSegment;
      else
        n = NEigInMemDbSegment;

      DhDbLog.LogAssert((ulong)MemDbpManager.AlgObjectSet.DHash.Count == NAlgObjectInMemDbSegment, "MDBBFBKHD_BINREA_NALGOBJ");
      // The item set holds the stored items plus DhDbDictionary.AantDots extra entries, so those
      // are added to the expected count.
      DhDbLog.LogAssert((long)MemDbpManager.ItemSet.DHash.Count == NItem + AldeRenDictionary.AantDots, "MDBBFBKHD_BINREA_NITEM");
      DhDbLog.LogAssert((ulong)MemDbpManager.EigenschapSet.DHash.Count == n, "MDBBFBKHD_BINREA_NEIGMDB");
      DhDbLog.LogAssert((ulong)DhDbItemMappingSet.DHash.Count == NItemMappings, "MDBBFBKHD_BINREA_NITMMAP");
      DhDbLog.LogAssert((ulong)DhDbObjectMappingSet.DHash.Count == NObjectMappings, "MDBBFBKHD_BINREA_NOBJMAP");
      DhDbLog.LogAssert((ulong)MemDbpManager.DeelobjectItemRelatieSet.DHash.Count == NDeelobjectItemRelaties, "MDBBFBKHD_BINREA_NDOIR");
      DhDbLog.LogAssert((ulong)MemDbpManager.DeelobjectRelatieSet.DHash.Count == NDeelobjectRelaties, "MDBBFBKHD_BINREA_NDOR");
      DhDbLog.LogAssert((ulong)MemDbpManager.OpbouwItemRelatieSet.DHash.Count == NOpbouwItemRelaties, "MDBBFBKHD_BINREA_NOIR");
      DhDbLog.LogAssert((ulong)MemDbpManager.OpbouwRelatieSet.DHash.Count == NOpbouwRelaties, "MDBBFBKHD_BINREA_NOR");
      DhDbLog.LogAssert((ulong)MemDbpManager.AlgObjectClusterSet.DHash.Count == NAlgObjClusters, "MDBBFBKHD_BINREA_NAOC");
      DhDbLog.LogAssert((ulong)MemDbpManager.AlgObjectClusterRelatieSet.DHash.Count == NAlgObjClusterRelaties, "MDBBFBKHD_BINREA_NAOCR");
      // The index list has one more entry than the stored code count.
      DhDbLog.LogAssert((ulong)MemDbpManager.NlsfbAdmin.NlsfbIndexLijst.Count == NNlsfbIcodes + 1, "MDBBFBKHD_BINREA_NICODES");
      // Removed objects still occupy list length, so they are subtracted before comparing with the
      // stored relation count.
      DhDbLog.LogAssert((ulong)(MemDbpManager.NlsfbAdmin.NuttigeLengteVanAlgObjectenMetNlsfb - MemDbpManager.NlsfbAdmin.AantVerwijderdeAlgObjectenMetNlsfb) == NNlsfbIcodeRelaties, "MDBBFBKHD_BINREA_NICODER");
    }


    /// <summary>
    /// Dit is een debug hulpmiddel, dat alle tellers in deze instantie aan de event log toevoegt
    /// </summary>
    internal void Trace()
    {
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_AO",      DhDbLogSeverity.Debug, "#AoMemDb=" + NAlgObjectInMemDbSegment.ToString() +
                                                                    " #AoDscDb=" + NAlgObjectInDiscDbSegment.ToString() +
                                                                    " #AoMtOzEig=" + NAlgObjMetOnzoekbareEigs.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_ITM",     DhDbLogSeverity.Debug, "#It=" + NItem.ToString() +
                                                                    " #ItOzEig=" + NItemOnzoekbareEigs.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_EIG",     DhDbLogSeverity.Debug, "#EigMemDb=" + NEigInMemDbSegment.ToString() +
                                                                    " #EigDscDb=" + NEigInDiscDbSegment.ToString() +
                                                                    " #EigTot=" + (NEigInMemDbSegment + NEigInDiscDbSegment).ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_MAP",     DhDbLogSeverity.Debug, "#IMAP=" + NItemMappings.ToString() +
                                                                    " #OMAP=" + NObjectMappings.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_DOR",     DhDbLogSeverity.Debug, "#DOR=" + NDeelobjectRelaties.ToString() +
                                                                    " #DOIR=" + NDeelobjectItemRelaties.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_OR",      DhDbLogSeverity.Debug, "#OR=" + NOpbouwRelaties.ToString() +
                                                                    " #OIR=" + NOpbouwItemRelaties.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_AOC",     DhDbLogSeverity.Debug, "#AOC=" + NAlgObjClusters.ToString() +
                                                                    " #AOCR=" + NAlgObjClusterRelaties.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_NLSFB",   DhDbLogSeverity.Debug, "#IC=" + NNlsfbIcodes.ToString() +
                                                                    " #ICR=" + NNlsfbIcodeRelaties.ToString());
      DhDbLog.LogTrace("MDBBFBKHD_TRACE_LSOEHCI", DhDbLogSeverity.Debug, "LenStatOnzEigHashContInf=" + LengteStatischeOnzEigHashControlInfo.ToString());
    }
  }
}
