/*
 * Holds the header of one binary delta file record: the table it targets, the action, and the key
 * fields that table uses. Read first calls Clear to reset every field to a sentinel. It then reads
 * a table byte, an action byte for every table except Globals, and a key whose layout depends on
 * the table: guids, a 16-bit code or a global-field byte. Key fields that a table does not use
 * keep their sentinels, which Dump prints as "0" or "-".
 */
using System;
using System.IO;
using DorviNo;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Deze klasse houdt de basiskop van een BDF-record vast - de memory-
  /// db-tabel waarop het record (geheel of deels) betrekking heeft en de
  /// aktie die op de betreffende regel vereist is.
  /// </summary>
  class DhDbBinDeltaFileRecordKop
  {
    // Leden:
    internal DhDbMemDbpTabellen Tabel;                 // Tabel waarnaar het record verwijst
    /// <summary>
    /// Stays Onbepaald for Globals records, because Read reads no action byte for that table.
    /// </summary>
    internal DhDbBinFileActie Actie;                   // Actie bij deze tabel
    internal Guid AlgObjectClusterId;                  // Verwijzing naar of deel van de sleutel
    internal Guid AlgObjectId1;
    internal Guid ItemId1;
    internal Guid AlgObjectId2;
    internal Guid ItemId2;
    /// <summary>
    /// Int16.MaxValue means "no code"; Dump prints that value as "-".
    /// </summary>
    internal short ICode;
    internal DhDbGlobalVelden GlobalVeld;              

    // CONSTRUCTIE EN INIT/CLEAR
    // *************************
    // Constructor
    internal DhDbBinDeltaFileRecordKop()
    {
      // Init
      Clear();
    }

    // Initialisatie
    internal void Clear()
    {
      Tabel = DhDbMemDbpTabellen.Onbepaald;
      Actie = DhDbBinFileActie.Onbepaald;
      AlgObjectClusterId = Guid.Empty;    
      AlgObjectId1 = Guid.Empty;
      ItemId1 = Guid.Empty;
      AlgObjectId2 = Guid.Empty;
      ItemId2 = Guid.Empty;
      // Int16.MaxValue is the unset marker that Dump checks for, not zero.
      ICode = Int16.MaxValue;
      GlobalVeld = DhDbGlobalVelden.Onbepaald;
    }

    // LEZEN
    // *****
    // Lees een record uit de BDF.
    internal void Read(BinaryReader BinR)
    {
      // Init
      Clear();

      // Tabelcode
      Tabel = (DhDbMemDbpTabellen)BinR.ReadByte();
      // An Onbepaald table byte ends the header after that single byte, and every other field
      // keeps its cleared value.
      if (Tabel != DhDbMemDbpTabellen.Onbepaald)
      {
        // Actie - met uitzondering van de globals: dat is de enige tabel zonder actie
        if (Tabel != DhDbMemDbpTabellen.Globals)
        {
          // Because Globals has no action byte, the position of the key in the stream differs by
          // one byte between Globals and the other tables.
          Actie = (DhDbBinFileActie)BinR.ReadByte();
          // Opsomming is flagged as an invalid record action, but Actie keeps the value that was
          // read.
          DhDbLog.LogAssert(Actie != DhDbBinFileActie.Opsomming, "MDBPMANDFRK_READ_ACTERR");
        }

        // Sleutel:
        switch (Tabel)
        {
          // The key fields for each table must be read in this exact order. For example,
          // ItemMapping is read as object 1, item 1, object 2, item 2.
          case DhDbMemDbpTabellen.AlgObjectCluster:
            AlgObjectClusterId = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          case DhDbMemDbpTabellen.AlgObjectClusterRelatie:
            AlgObjectClusterId = DhDbFiler.BinFileReadGuidFlat(BinR);
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          // NlsfbICode keys are a two-byte little-endian Int16 read by BinaryReader, not a guid.
          case DhDbMemDbpTabellen.NlsfbICode:
            ICode = BinR.ReadInt16();
            break;
          case DhDbMemDbpTabellen.NlsfbICodeRelatie:
            ICode = BinR.ReadInt16();
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          case DhDbMemDbpTabellen.AlgObject:
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          case DhDbMemDbpTabellen.Item:
            ItemId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          case DhDbMemDbpTabellen.Eigenschap:
          case DhDbMemDbpTabellen.DeelobjectItemRelatie:
          case DhDbMemDbpTabellen.OpbouwItemRelatie:
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            ItemId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          case DhDbMemDbpTabellen.ItemMapping:
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            ItemId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            AlgObjectId2 = DhDbFiler.BinFileReadGuidFlat(BinR);
            ItemId2 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          // These three tables use the ItemMapping layout without the final ItemId2.
          case DhDbMemDbpTabellen.ObjectMapping:
          case DhDbMemDbpTabellen.DeelobjectRelatie:
          case DhDbMemDbpTabellen.OpbouwRelatie:
            AlgObjectId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            ItemId1 = DhDbFiler.BinFileReadGuidFlat(BinR);
            AlgObjectId2 = DhDbFiler.BinFileReadGuidFlat(BinR);
            break;
          // The Globals key is a single byte that selects which global field the record concerns.
          case DhDbMemDbpTabellen.Globals:
            GlobalVeld = (DhDbGlobalVelden)BinR.ReadByte();
            break;
          // An unknown table code is flagged, and no key bytes are read for it.
          default:
            DhDbLog.LogAssert(false, "MDBPMANDFRK_READ_TABERR");
            break;
        }
      }
    }

    // DUMP
    // ****
    // Tracet de inhoud van de kop.
    internal void Dump()
    {
      // Sentinels from Clear are printed as "-" for the action, the code and the global field, and
      // as "0" for the guids. Tabel is printed as it is, including Onbepaald.
      string Act, AOC, AO1, IT1, AO2, IT2, ICd, Glb;
      if (Actie == DhDbBinFileActie.Onbepaald)
        Act = "-";
      else
        Act = Actie.ToString();
      if (AlgObjectClusterId == Guid.Empty)
        AOC = "0";
      else
        AOC = AlgObjectClusterId.ToString();
      if (AlgObjectId1 == Guid.Empty)
        AO1 = "0";
      else
        AO1 = AlgObjectId1.ToString();
      if (AlgObjectId2 == Guid.Empty)
        AO2 = "0";
      else
        AO2 = AlgObjectId2.ToString();
      if (ItemId1 == Guid.Empty)
        IT1 = "0";
      else
        IT1 = ItemId1.ToString();
      if (ItemId2 == Guid.Empty)
        IT2 = "0";
      else
        IT2 = ItemId2.ToString();
      if (ICode == Int16.MaxValue)
        ICd = "-";
      else
        ICd = ICode.ToString();
      if (GlobalVeld == DhDbGlobalVelden.Onbepaald)
        Glb = "-";
      else
        Glb = GlobalVeld.ToString();
      // The whole header goes out as one trace line at Memory severity under the code
      // MDBPMANDFRK_DUMP_DUMP.
      DhDbLog.LogTrace("MDBPMANDFRK_DUMP_DUMP", DhDbLogSeverity.Memory,
                       "BinDeltaFileRecordKop: Tab=" + Tabel + " Act=" + Act +
                       " AOC=" + AOC + " AO1=" + AO1 + " IT1=" + IT1 + " AO2=" + AO2 + " IT2=" + IT2 +
                       " ICode=" + ICd + " Glob=" + Glb);
    }
  }
}
