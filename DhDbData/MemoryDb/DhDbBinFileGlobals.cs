/*
 * Holds the two sequence-number high-water marks of the memory database, one for items as a UInt16
 * and one for general objects as a UInt32, and moves them between the manager's sets and a binary
 * global record. It can also compare an old and a new global record into a delta stream, writing
 * an entry only for each mark that changed. Applying a delta reads the old record, overwrites the
 * fields named by consecutive delta headers, and writes the result. Every reader and writer here
 * keeps the same order: UInt16 first, then UInt32.
 */
using System;
using System.IO;
using DorviNo;
using ValleZa;


namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Deze klasse bevat alle elementen, die in een global record worden opgeslagen.
  /// </summary>
  internal class DhDbBinFileGlobals
  {
    private UInt16 ItemVolgNrHwm;
    private UInt32 AlgObjectVolgNrHwm;

    internal DhDbBinFileGlobals(DhDbMemDbpManager MemDbpManager)
    {
      ItemVolgNrHwm = MemDbpManager.ItemSet.VolgNrHwm;
      AlgObjectVolgNrHwm = MemDbpManager.AlgObjectSet.VolgNrHwm;
    }

    /// <summary>
    /// Reads 6 bytes in the order BinWrite writes them: 2 for the item mark, then 4 for the object
    /// mark.
    /// </summary>
    internal DhDbBinFileGlobals(BinaryReader BinR)
    {
      ItemVolgNrHwm = BinR.ReadUInt16();
      AlgObjectVolgNrHwm = BinR.ReadUInt32();
    }

    /// <summary>
    /// Does the reverse of the manager constructor by copying both marks back into the sets.
    /// </summary>
    internal void BergInfoOp(DhDbMemDbpManager MemDbpManager)
    {
      MemDbpManager.ItemSet.VolgNrHwm = ItemVolgNrHwm;
      MemDbpManager.AlgObjectSet.VolgNrHwm = AlgObjectVolgNrHwm;
    }

    internal void BinWrite(BinaryWriter BinW)
    {
      BinW.Write(ItemVolgNrHwm);
      BinW.Write(AlgObjectVolgNrHwm);
    }

    /// <summary>
    /// Both readers are consumed by a full global record even when nothing changed, and in that
    /// case no delta bytes are written. Each changed mark becomes a byte 15, the field id as a
    /// byte, and the new value at its own width.
    /// </summary>
    internal static void BinMaakVerschilFile(BinaryReader BinRNew, BinaryReader BinROld, BinaryWriter BinWDelta)
    {
      DhDbBinFileGlobals GlobalsNew = new DhDbBinFileGlobals(BinRNew);
      DhDbBinFileGlobals GlobalsOld = new DhDbBinFileGlobals(BinROld);
      if (GlobalsNew.ItemVolgNrHwm != GlobalsOld.ItemVolgNrHwm)
      {
        BinWDelta.Write((Byte)15);
        BinWDelta.Write((Byte)DhDbGlobalVelden.ItemVolgNrHighWaterMark);
        BinWDelta.Write(GlobalsNew.ItemVolgNrHwm);
      }
      if (GlobalsNew.AlgObjectVolgNrHwm != GlobalsOld.AlgObjectVolgNrHwm)
      {
        BinWDelta.Write((Byte)15);
        BinWDelta.Write((Byte)DhDbGlobalVelden.AlgObjectVolgNrHighWaterMark);
        BinWDelta.Write(GlobalsNew.AlgObjectVolgNrHwm);
      }
    }

    /// <summary>
    /// DFileRecKop must already hold the first delta header. Each pass reads one value and then the
    /// next header, so when the loop ends the header describes the first record that is not for
    /// Globals, ready for the caller.
    /// </summary>
    internal static void BinVerwerkVerschilFile(BinaryReader BinROld, BinaryReader BinRDelta, BinaryWriter BinWNew, DhDbBinDeltaFileRecordKop DFileRecKop)
    {
      DhDbBinFileGlobals Globals = new DhDbBinFileGlobals(BinROld);
      while (DFileRecKop.Tabel == DhDbMemDbpTabellen.Globals)
      {
        switch (DFileRecKop.GlobalVeld)
        {
          case DhDbGlobalVelden.ItemVolgNrHighWaterMark: Globals.ItemVolgNrHwm = BinRDelta.ReadUInt16();
            break;
          case DhDbGlobalVelden.AlgObjectVolgNrHighWaterMark: Globals.AlgObjectVolgNrHwm = BinRDelta.ReadUInt32();
            break;
          default: DhDbLog.LogAssert(false, "BNFLGLOB_BINVVF_GLOBVELD");
            break;
        }
        DFileRecKop.Read(BinRDelta);
      }
      // Marks with no delta record keep their old value.
      Globals.BinWrite(BinWNew);
    }
  }
}
