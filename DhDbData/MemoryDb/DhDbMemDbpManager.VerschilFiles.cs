/*
 * Builds and applies binary delta files between two versions of a segmented binary file, and also
 * offers entry points that write the in-memory data to the physical database partition or dump it
 * to a file. Generating reads the old and new complete files side by side and writes a delta file.
 * Applying reads the old file and a delta and writes a new complete file. Both walk the same
 * segments in the same order (table of contents, header, counts, segment 4, segment 5, trailer),
 * and each per-table call consumes its part of every input stream before the next call starts.
 * During a run the instance field OutputBinFileBoekhouding holds the output counts, and it is
 * reset to null afterwards. The public static entry points take the shared lock, resolve the
 * partition from the spec id and level, and delegate to that partition's manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Data.SqlServerCe;
using DorviNo;
using DhDbData.Kluis2;

namespace DhDbData.MemoryDb
{
  public partial class DhDbMemDbpManager : IDhDbMemDbpManager
  //=====================================
  {
    //=========================================================
    internal void BinMaakVerschilFileIntern(string FilePad, string VersieOld, string VersieNew, string PostfixOld, string PostfixNew, string PostfixDelta)
    //=========================================================
    {
      // Prefix for every log id and exception id raised by this method, so the log entries of one
      // delta generation can be grouped.
      const string LOGPREFIX = "MDBPMAN_BINMVF_";
      Stream OldBinFileStream = null;
      Stream NewBinFileStream = null;
      Stream DeltaBinFileStream = null;
      BinaryReader OldBinFileReader = null;
      BinaryReader NewBinFileReader = null;
      BinaryWriter DeltaBinFileWriter = null;

      DhDbLog.LogTrace(LOGPREFIX + "START", DhDbLogSeverity.KernZaakEvent, "Start genereren binaire verschil-file " + VersieOld + "->" + VersieNew + " (" + PostfixOld + "," + PostfixNew + "," + PostfixDelta + ")");
      // Fresh per-run counts for the output; the empty-delta check near the end reads the hash
      // control info length from it, and the finally block clears it again.
      this.OutputBinFileBoekhouding = new DhDbBinFileBoekhouding();

      // Both inputs are complete files named from version and postfix; the delta name also carries
      // the old version, so each delta is tied to one old/new pair.
      string OldBinFileNaam = BinFileNaam(VersieOld, PostfixOld, 'C', null);
      string OldBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, OldBinFileNaam);
      string NewBinFileNaam = BinFileNaam(VersieNew, PostfixNew, 'C', null);
      string NewBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, NewBinFileNaam);
      string DeltaBinFileNaam = BinFileNaam(VersieNew, PostfixDelta, 'X', VersieOld);
      string DeltaBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, DeltaBinFileNaam);
      // Equal versions are allowed here and yield a delta of file type 'E', which must come out
      // empty; otherwise the file type is 'D'.
      bool EmptyDelta = VersieOld == VersieNew;

      try
      {
        // All three files are opened before any reading, so a missing input fails before anything
        // is done; FileMode.Create truncates an existing delta of the same name and FileShare.None
        // keeps it exclusive while it is written.
        NewBinFileStream = new FileStream(NewBinFilePadwNaam, FileMode.Open, FileAccess.Read, FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        NewBinFileReader = new BinaryReader(NewBinFileStream, BINFILE_ENCODING);
        OldBinFileStream = new FileStream(OldBinFilePadwNaam, FileMode.Open, FileAccess.Read, FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        OldBinFileReader = new BinaryReader(OldBinFileStream, BINFILE_ENCODING);
        DeltaBinFileStream = new FileStream(DeltaBinFilePadwNaam, FileMode.Create, FileAccess.Write, FileShare.None, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        DeltaBinFileWriter = new BinaryWriter(DeltaBinFileStream, BINFILE_ENCODING);

        //----------------------------------------
        // FASE 0: Alle delta-segmenten opbouwen in een claim
        //----------------------------------------
        List<DhDbBinFileSegmentInfo> NewDirSpDataSegments = BinFileReadInhoudsopgave(NewBinFileReader, "Nieuwe binaire file", 5);
        // Reading both tables of contents first leaves each reader positioned at its header, which
        // the next phase reads.
        List<DhDbBinFileSegmentInfo> OldDirSpDataSegments = BinFileReadInhoudsopgave(OldBinFileReader, "Oude binaire file", 5);
        // The delta's own table starts as dummies; the real start offsets are filled in by the
        // ZetData calls as each segment is written, and the table is written again at the end.
        List<DhDbBinFileSegmentInfo> NewDirSpDeltaSegments = MaakDummyBinFileInhoud(5);
        //--- Schrijf inhoudsopgave met alleen dummies ---
        BinFileWriteInhoudsopgave(DeltaBinFileWriter, NewDirSpDeltaSegments);
        //--- Log de source en target inhoudsopgaves (DirSpDataSegments) ---
        BinFileTraceInhoudsopgave(NewDirSpDataSegments, "Nieuwe binaire file");
        // Only traced here; the per-segment BinFileCheckSegmentId calls below check the stream
        // layout.
        BinFileTraceInhoudsopgave(OldDirSpDataSegments, "Oude binaire file");

        //----------------------------------------
        // FASE 1: De headers van de segmenten opbouwen
        //----------------------------------------
        DhDbBinFileMetaInfo NewMetaData = new DhDbBinFileMetaInfo();
        // The header is read straight after the table of contents; ControleerHeaderCompleteFile
        // checks it against the version the caller expects, so swapped or stale inputs fail here.
        NewMetaData.BinRead(NewBinFileReader, true, "Nieuwe binaire file");
        NewMetaData.LogPrint("Lees nieuwe binaire file");
        NewMetaData.ControleerHeaderCompleteFile(VersieNew, "Nieuwe binaire file", "NEW");
        //--- Lees oude header ---
        DhDbBinFileMetaInfo OldMetaData = new DhDbBinFileMetaInfo();
        OldMetaData.BinRead(OldBinFileReader, true, "Oude binaire file");
        OldMetaData.LogPrint("Lees oude binaire file");
        OldMetaData.ControleerHeaderCompleteFile(VersieOld, "Oude binaire file", "OLD");
        //--- Schrijf nieuwe metadata ---
        NewDirSpDeltaSegments[0].ZetData(2, DeltaBinFileStream.Position);
        DhDbBinFileMetaInfo DeltaMetaData = new DhDbBinFileMetaInfo();
        // The delta header takes the new version and both source file ids, so applying it can be
        // matched against the right old file.
        DeltaMetaData.Versie = NewMetaData.Versie;
        DeltaMetaData.BronOldId = OldMetaData.FileId;
        DeltaMetaData.BronNewId = NewMetaData.FileId;
        if (EmptyDelta)
        { DeltaMetaData.FileType = 'E'; }
        else
        { DeltaMetaData.FileType = 'D'; DeltaMetaData.BronOldVersie = OldMetaData.Versie; }
        // Called after the fields are set and before BinWrite; the delta trailer later copies
        // DeltaMetaData.FileId, which applying checks against this header.
        DeltaMetaData.Aanvullen();
        DeltaMetaData.BinWrite(DeltaBinFileWriter, true);
        DeltaMetaData.LogPrint("Schrijf binaire verschilfile");

        //----------------------------------------
        // FASE 2: 'Afmetingen' opbouwen
        //----------------------------------------
        BinFileCheckSegmentId(OldBinFileReader, 3, "Oude binaire file");
        // The old and new counts are read here, and they drive how many records each per-table
        // diff call below reads from each input.
        DhDbBinFileBoekhouding OldBinFileBoekhouding = new DhDbBinFileBoekhouding(OldBinFileReader);
        BinFileCheckSegmentId(NewBinFileReader, 3, "Nieuwe binaire file");
        DhDbBinFileBoekhouding NewBinFileBoekhouding = new DhDbBinFileBoekhouding(NewBinFileReader);
        // The delta gets only an empty counts block after id byte 3; applying skips it with
        // BinReadLeeg, so both sides must stay byte-compatible.
        NewDirSpDeltaSegments[1].ZetData(3, DeltaBinFileStream.Position);
        DeltaBinFileWriter.Write((byte)3);
        DhDbBinFileBoekhouding.BinWriteLeeg(DeltaBinFileWriter);

        //----------------------------------------
        // FASE 4: 'AlgObject file-segment' schrijven in DiscDbSegment
        //----------------------------------------
        //--- Ga naar begin sublevel-segments: ---
        BinFileCheckSegmentId(OldBinFileReader, 4, "Oude binaire file");
        // Both inputs must now be at segment 4; a different id byte means an earlier phase read
        // too much or too little.
        BinFileCheckSegmentId(NewBinFileReader, 4, "Nieuwe binaire file");
        NewDirSpDeltaSegments[2].ZetData(4, DeltaBinFileStream.Position);
        DeltaBinFileWriter.Write((byte)4);
        DateTime FaseDiskStart = DateTime.Now;
        // Compares the objects counted for segment 4 in both files; the final false selects this
        // segment, and the same method runs with true for segment 5.
        AlgObjectSet.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter, OldBinFileBoekhouding.NAlgObjectInDiscDbSegment, NewBinFileBoekhouding.NAlgObjectInDiscDbSegment, false);
        TimeSpan FaseDiskTime = DateTime.Now - FaseDiskStart;
        // Byte 0 ends segment 4 in the delta, so segment 4 of a delta with no changes is exactly 2
        // bytes (id 4 and this 0), as tested below.
        DeltaBinFileWriter.Write((byte)0);

        //----------------------------------------
        // FASE 5: 'Mem file-segment' schrijven
        //----------------------------------------
        //--- GlobalData ---
        //--- Ga naar begin sublevel-segments: ---
        BinFileCheckSegmentId(OldBinFileReader, 5, "Oude binaire file");
        BinFileCheckSegmentId(NewBinFileReader, 5, "Nieuwe binaire file");
        // Entry 3 marks the start of segment 5; together with entries 2 and 4 it gives the two
        // segment lengths tested at the end.
        NewDirSpDeltaSegments[3].ZetData(5, DeltaBinFileStream.Position);
        DeltaBinFileWriter.Write((byte)5);
        DateTime FaseMemStart = DateTime.Now;
        // The hash control info is handled first and is the only part of segment 5 expected in an
        // empty delta.
        EigenschapSet.BinMaakVerschilFileStatischeOnzEigHashControlInfo(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter);
        DhDbBinFileGlobals.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter);
        // The remaining diff calls run in a fixed order that must match the apply method, since
        // each reads its records straight from the shared streams.
        ItemSet.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter, OldBinFileBoekhouding.NItem, NewBinFileBoekhouding.NItem);
        AlgObjectSet.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter, OldBinFileBoekhouding.NAlgObjectInMemDbSegment, NewBinFileBoekhouding.NAlgObjectInMemDbSegment, true);
        AlgObjectClusterSet.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter, OldBinFileBoekhouding.NAlgObjClusters, NewBinFileBoekhouding.NAlgObjClusters);
        NlsfbAdmin.BinMaakVerschilFile(NewBinFileReader, OldBinFileReader, DeltaBinFileWriter, OldBinFileBoekhouding.NNlsfbIcodes, NewBinFileBoekhouding.NNlsfbIcodes);
        // Adds the segment 5 time to the segment 4 time, so the logged timing covers both phases.
        FaseDiskTime += DateTime.Now - FaseMemStart;
        DeltaBinFileWriter.Write((byte)0);

        // Logs one timing entry for both phases, starting at the segment 4 start time.
        DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.LeesCBinFileIn, null, FaseDiskStart, FaseDiskTime, NewBinFilePadwNaam, null, -1);

        //----------------------------------------
        // FASE 6: Trailers opbouwen en terugschrijven
        //----------------------------------------
        DhDbBinFileMetaInfo NewTrailer = new DhDbBinFileMetaInfo();
        // Trailers follow segment 5 directly; reading them confirms that every diff call consumed
        // exactly its part of each input.
        NewTrailer.BinRead(NewBinFileReader, false, "Nieuwe binaire file");
        NewTrailer.LogPrintAlsZinvol("Trailer nieuwe binaire file");
        // The trailer must carry the same FileId as the header, so a file with a mismatched header
        // and trailer is rejected.
        NewTrailer.ControleerTrailer(NewMetaData.FileId, "Trailer nieuwe binaire file");
        DhDbBinFileMetaInfo OldTrailer = new DhDbBinFileMetaInfo();
        OldTrailer.BinRead(OldBinFileReader, false, "Oude binaire file");
        OldTrailer.LogPrintAlsZinvol("Trailer oude binaire file");
        OldTrailer.ControleerTrailer(OldMetaData.FileId, "Trailer oude binaire file");
        //--- Schrijf delta-trailer ---
        NewDirSpDeltaSegments[4].ZetData(0xFE, DeltaBinFileStream.Position);
        DhDbBinFileMetaInfo DeltaTrailer = new DhDbBinFileMetaInfo();
        DeltaTrailer.FileId = DeltaMetaData.FileId;
        // The false flag selects the trailer form of BinWrite, in contrast to the header written
        // with true.
        DeltaTrailer.BinWrite(DeltaBinFileWriter, false);

        //Boekhouding dataSegment afsluiten...
        long DataSegmentEindePos = DeltaBinFileStream.Position;
        // Entry 5 (id 0xFF) records the end of the data, which is also the delta length logged
        // next.
        NewDirSpDeltaSegments[5].ZetData(0xFF, DataSegmentEindePos);
        DhDbLog.LogTrace(LOGPREFIX + "FILELEN", DhDbLogSeverity.KernMinderEvent, "Delta-file heeft lengte " + DataSegmentEindePos);
        // Writes the table again, now with the real offsets in place of the dummies written at the
        // start.
        BinFileWriteInhoudsopgave(DeltaBinFileWriter, NewDirSpDeltaSegments);
        BinFileTraceInhoudsopgave(NewDirSpDeltaSegments, "Binaire verschilfile");
        // For example, if the hash control info length is 10, an empty segment 5 is 12 bytes: id
        // 5, the 10 bytes and the closing 0.
        uint ExpectedLen = 2 + this.OutputBinFileBoekhouding.LengteStatischeOnzEigHashControlInfo;
        // Segment 4 length is entry 3 minus entry 2, and segment 5 length is entry 4 minus entry
        // 3.
        long ActualLen = NewDirSpDeltaSegments[3].StartAdres - NewDirSpDeltaSegments[2].StartAdres;
        long ActualLenClu = NewDirSpDeltaSegments[4].StartAdres - NewDirSpDeltaSegments[3].StartAdres;
        // Both segments at their minimum means no changes were written; that is expected for equal
        // versions but only logged as a warning for differing versions.
        if (ActualLen == 2 && ActualLenClu == ExpectedLen)
        {
          if (EmptyDelta)
          { DhDbLog.LogTrace(LOGPREFIX + "EMPTYDOK", DhDbLogSeverity.KernMinderEvent, "Binaire delta-empty verschil-file is OK (leeg)"); }
          else
          { DhDbLog.LogWarning(LOGPREFIX + "DELTALEEG", DhDbLogSeverity.Hoog, "Binaire verschilfile is leeg"); }
        }
        else if (EmptyDelta)
        {
          // Equal versions with changes in the delta are fatal; this exception is itself wrapped
          // by the catch below.
          throw new DhDbException(LOGPREFIX + "EMPTYDNOK", DhDbLogSeverity.FatalSeverity, "Binaire delta-empty verschil-file is NOK (niet leeg): (" + ActualLen + "/" + ActualLenClu + ") ipv (" + 2 + "/" + ExpectedLen + ")");
        }

        //----------------------------------------
        // FASE 8: Valid marker voor open file opvoeren
        //----------------------------------------
        BinFileRewriteValidMarker(DeltaBinFileWriter);
      }
      catch (Exception E)
      {
        // Every failure, including the empty-delta check, becomes one fatal exception with this id
        // and the original as inner exception; a partly written delta stays on disk.
        throw new DhDbException(LOGPREFIX + "EXCEP", DhDbLogSeverity.FatalSeverity, "Genereren binaire verschil-file faalt", E);
      }
      finally
      {
        // Readers and writers are closed before their streams, and the writer close flushes
        // pending delta bytes.
        if (NewBinFileReader != null) { NewBinFileReader.Close(); }
        if (NewBinFileStream != null) { NewBinFileStream.Close(); }
        if (OldBinFileReader != null) { OldBinFileReader.Close(); }
        if (OldBinFileStream != null) { OldBinFileStream.Close(); }
        if (DeltaBinFileWriter != null) { DeltaBinFileWriter.Close(); }
        if (DeltaBinFileStream != null) { DeltaBinFileStream.Close(); }
        // Clears the per-run counts on success and on failure alike.
        this.OutputBinFileBoekhouding = null;
      }
      // Logged only on success, since the catch always rethrows.
      DhDbLog.LogTrace(LOGPREFIX + "END", DhDbLogSeverity.KernZaakEvent, "Klaar genereren binaire verschil-file");
    }

    //=========================================================
    public static void BinVerwerkVerschilFile(string FilePad, string VersieOld, string VersieNew, string PostfixOld, string PostfixDelta, string PostfixNew, bool MaakOnzoekbareEigenschapHashFile, bool AnalyseerHash, Guid DbPartitieSpecId, byte Niveau = 0)
    //=========================================================
    {
      // Holds the shared lock for the whole apply, so it does not run at the same time as other
      // code locking the same object.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("MDBPMAN_BNVWVRSFL_START", DhDbLogSeverity.KernZaakEvent, "BinVerwerkVerschilFile start");
        DhDbDBPartitie DBPartitie;
        // Resolves the partition from the spec id and level; Niveau is passed by ref and may be
        // changed, and WilSchrijven is false.
        DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, WilSchrijven: false, DbPartitie: out DBPartitie);
        // Note the argument order: delta postfix before new postfix, unlike the generate method.
        DBPartitie.MemDbpManager.BinVerwerkVerschilFileIntern(FilePad, VersieOld, VersieNew, PostfixOld, PostfixDelta, PostfixNew, MaakOnzoekbareEigenschapHashFile, AnalyseerHash);
      }
    }

    //=========================================================
    internal void BinVerwerkVerschilFileIntern(string FilePad, string VersieOld, string VersieNew, string PostfixOld, string PostfixDelta, string PostfixNew, bool MaakOnzoekbareEigenschapHashFile, bool AnalyseerHash)
    //=========================================================
    {
      // Log id prefix for this apply run.
      const string LOGPREFIX = "MDBPMAN_BINVVF_";
      Stream OldBinFileStream = null;
      Stream NewBinFileStream = null;
      Stream DeltaBinFileStream = null;
      BinaryReader OldBinFileReader = null;
      BinaryReader DeltaBinFileReader = null;
      BinaryWriter NewBinFileWriter = null;

      DhDbLog.LogTrace(LOGPREFIX + "START", DhDbLogSeverity.KernZaakEvent, "Start verwerken binaire verschil-file " + VersieOld + "->" + VersieNew + " (" + PostfixOld + "," + PostfixDelta + "," + PostfixNew + ")");
      // Both inputs are checked to exist before anything is opened or created, so a missing input
      // does not leave an empty new file.
      BinFileCheckBinFileBestaat(FilePad, VersieOld, PostfixOld, 'C', null);
      BinFileCheckBinFileBestaat(FilePad, VersieNew, PostfixDelta, 'D', VersieOld);
      this.OutputBinFileBoekhouding = new DhDbBinFileBoekhouding();
      // Applying requires differing versions; an empty delta built for equal versions is not meant
      // to go through here.
      DhDbLog.LogAssert(VersieOld != VersieNew, LOGPREFIX + "VERSERR");

      DateTime FaseDiskStart;
      TimeSpan FaseDiskTime;
      // The delta path is built the same way as in the generate method, with 'X' and the old
      // version, so the generated delta is the one opened here.
      string OldBinFileNaam = BinFileNaam(VersieOld, PostfixOld, 'C', null);
      string OldBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, OldBinFileNaam);
      string NewBinFileNaam = BinFileNaam(VersieNew, PostfixNew, 'C', null);
      string NewBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, NewBinFileNaam);
      string DeltaBinFileNaam = BinFileNaam(VersieNew, PostfixDelta, 'X', VersieOld);
      string DeltaBinFilePadwNaam = DhDbFiler.PathCombine(FilePad, DeltaBinFileNaam);
      try
      {
        OldBinFileStream = new FileStream(OldBinFilePadwNaam, FileMode.Open, FileAccess.Read, FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        OldBinFileReader = new BinaryReader(OldBinFileStream, BINFILE_ENCODING);
        DeltaBinFileStream = new FileStream(DeltaBinFilePadwNaam, FileMode.Open, FileAccess.Read, FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        DeltaBinFileReader = new BinaryReader(DeltaBinFileStream, BINFILE_ENCODING);
        // The new complete file is truncated if it exists and held exclusively while it is
        // written.
        NewBinFileStream = new FileStream(NewBinFilePadwNaam, FileMode.Create, FileAccess.Write, FileShare.None, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
        NewBinFileWriter = new BinaryWriter(NewBinFileStream, BINFILE_ENCODING);

        //----------------------------------------
        // FASE 0: Alle nieuwe segmenten opbouwen in een claim
        //----------------------------------------
        List<DhDbBinFileSegmentInfo> OldDirSpDataSegments = BinFileReadInhoudsopgave(OldBinFileReader, "Oude binaire file", 5);
        // Both tables are read to leave the readers at their headers; only the new file's table is
        // built from scratch.
        List<DhDbBinFileSegmentInfo> DeltaDirSpDataSegments = BinFileReadInhoudsopgave(DeltaBinFileReader, "Binaire verschilfile", 5);
        List<DhDbBinFileSegmentInfo> NewDirSpDataSegments = MaakDummyBinFileInhoud(5);
        //--- Schrijf inhoudsopgave met alleen dummies ---
        BinFileWriteInhoudsopgave(NewBinFileWriter, NewDirSpDataSegments);
        //--- Log de source en target inhoudsopgaves (DirSpDataSegments) ---
        BinFileTraceInhoudsopgave(OldDirSpDataSegments, "Oude binaire file");
        BinFileTraceInhoudsopgave(DeltaDirSpDataSegments, "Binaire verschilfile");

        //----------------------------------------
        // FASE 1: De headers van de segmenten derivaten
        //----------------------------------------
        DhDbBinFileMetaInfo OldMetaData = new DhDbBinFileMetaInfo();
        OldMetaData.BinRead(OldBinFileReader, true, "Oude binaire file");
        OldMetaData.LogPrint("Lees oude binaire file");
        OldMetaData.ControleerHeaderCompleteFile(VersieOld, "Oude binaire file", "OLD");
        //--- Lees delta-header ---
        DhDbBinFileMetaInfo DeltaMetaData = new DhDbBinFileMetaInfo();
        DeltaMetaData.BinRead(DeltaBinFileReader, true, "Binaire verschilfile");
        DeltaMetaData.LogPrint("Lees binaire verschilfile");
        // The delta header must name the new version and be based on the old version requested, so
        // a delta is never applied to the wrong old file.
        DeltaMetaData.ControleerHeaderDeltaFile(VersieNew, VersieOld, "Binaire verschilfile", "DELTA");
        //--- Schrijf nieuwe metadata ---
        NewDirSpDataSegments[0].ZetData(2, NewBinFileStream.Position);
        DhDbBinFileMetaInfo NewMetaData = new DhDbBinFileMetaInfo();
        NewMetaData.Versie = DeltaMetaData.Versie;
        // The new header records both source file ids; BronNewId is the delta's FileId, and the
        // file type becomes complete ('C').
        NewMetaData.BronOldVersie = OldMetaData.Versie;
        NewMetaData.BronOldId = OldMetaData.FileId;
        NewMetaData.BronNewId = DeltaMetaData.FileId;
        NewMetaData.FileType = 'C';
        NewMetaData.Aanvullen();
        NewMetaData.BinWrite(NewBinFileWriter, true);
        NewMetaData.LogPrint("Schrijf nieuwe binaire file");

        //----------------------------------------
        // FASE 2: 'Afmetingen' opbouwen
        //----------------------------------------
        BinFileCheckSegmentId(OldBinFileReader, 3, "Oude binaire file");
        // Old counts size the per-table apply calls; the delta has only an empty counts block,
        // which is skipped next.
        DhDbBinFileBoekhouding OldBinFileBoekhouding = new DhDbBinFileBoekhouding(OldBinFileReader);
        //--- Skip in delta de afmetingen ---
        BinFileCheckSegmentId(DeltaBinFileReader, 3, "Binaire verschilfile");
        DhDbBinFileBoekhouding.BinReadLeeg(DeltaBinFileReader);
        NewDirSpDataSegments[1].ZetData(3, NewBinFileStream.Position);
        NewBinFileWriter.Write((byte)3);
        // Only a placeholder is written now; the real counts are written over it at the end, after
        // the segment calls have filled OutputBinFileBoekhouding.
        DhDbBinFileBoekhouding.BinWriteDummy(NewBinFileWriter);

        //----------------------------------------
        // FASE 4: AlgObject file-segment willekeuring voortzetten
        //----------------------------------------
        BinFileCheckSegmentId(OldBinFileReader, 4, "Oude binaire file");
        BinFileCheckSegmentId(DeltaBinFileReader, 4, "Binaire verschilfile");
        NewDirSpDataSegments[2].ZetData(4, NewBinFileStream.Position);
        // Passes the new file's segment 4 start offset to EigenschapSet before segment 4 is
        // written.
        EigenschapSet.OnzoekbareEigenschapHashFilePosOffset = NewDirSpDataSegments[2].StartAdres;
        DhDbBinDeltaFileRecordKop Info = new DhDbBinDeltaFileRecordKop();
        NewBinFileWriter.Write((byte)4);
        // Reads the first delta record header; the same Info object is handed through every apply
        // call, and each call continues from the header left by the one before.
        Info.Read(DeltaBinFileReader);

        FaseDiskStart = DateTime.Now;
        // Merges the old segment 4 objects with the delta records into the new file; false selects
        // segment 4, as in the generate method.
        AlgObjectSet.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, OldBinFileBoekhouding.NAlgObjectInDiscDbSegment, false, Info);
        FaseDiskTime = DateTime.Now - FaseDiskStart;
        // After segment 4 the current header must be Onbepaald, i.e. the delta's segment 4 records
        // are used up.
        DhDbLog.LogAssert(Info.Tabel == DhDbMemDbpTabellen.Onbepaald, LOGPREFIX + "ENDERR1");

        //----------------------------------------
        // FASE 5: 'Mem file-segment' schrijven
        //----------------------------------------
        //--- GlobalData ---
        //--- Ga naar begin sublevel-segments: ---
        BinFileCheckSegmentId(OldBinFileReader, 5, "Oude binaire file");
        BinFileCheckSegmentId(DeltaBinFileReader, 5, "Binaire verschilfile");
        NewDirSpDataSegments[3].ZetData(5, NewBinFileStream.Position);
        NewBinFileWriter.Write((byte)5);
        DateTime FaseMemStart = DateTime.Now;
        // Hash control info comes first in segment 5, as in the generate method; after it the next
        // record header is read for the table calls.
        EigenschapSet.BinVerwerkVerschilFileStatischeOnzEigHashControlInfo(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter);
        Info.Read(DeltaBinFileReader);
        DhDbBinFileGlobals.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, Info);
        // Same fixed order as the generate method; changing it on one side only would misread
        // every record after it.
        ItemSet.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, OldBinFileBoekhouding.NItem, Info);
        AlgObjectSet.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, OldBinFileBoekhouding.NAlgObjectInMemDbSegment, true, Info);
        AlgObjectClusterSet.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, OldBinFileBoekhouding.NAlgObjClusters, Info);
        NlsfbAdmin.BinVerwerkVerschilFile(OldBinFileReader, DeltaBinFileReader, NewBinFileWriter, OldBinFileBoekhouding.NNlsfbIcodes, Info);
        FaseDiskTime += DateTime.Now - FaseMemStart;
        // All delta records of segment 5 must be used up before the trailers are read.
        DhDbLog.LogAssert(Info.Tabel == DhDbMemDbpTabellen.Onbepaald, LOGPREFIX + "ENDERR2");

        //----------------------------------------
        // FASE 6: Trailers opbouwen en terugschrijven
        //----------------------------------------
        DhDbBinFileMetaInfo OldTrailer = new DhDbBinFileMetaInfo();
        OldTrailer.BinRead(OldBinFileReader, false, "Oude binaire file");
        OldTrailer.LogPrintAlsZinvol("Trailer oude binaire file");
        // Both source trailers must match their headers' FileIds before the new file is closed
        // off.
        OldTrailer.ControleerTrailer(OldMetaData.FileId, "Trailer oude binaire file");
        DhDbBinFileMetaInfo DeltaTrailer = new DhDbBinFileMetaInfo();
        DeltaTrailer.BinRead(DeltaBinFileReader, false, "Binaire verschilfile");
        DeltaTrailer.LogPrintAlsZinvol("Trailer binaire verschilfile");
        DeltaTrailer.ControleerTrailer(DeltaMetaData.FileId, "Trailer binaire verschilfile");
        NewDirSpDataSegments[4].ZetData(0xFE, NewBinFileStream.Position);
        //--- Schrijf nieuwe trailer ---
        DhDbBinFileMetaInfo NewTrailer = new DhDbBinFileMetaInfo();
        NewTrailer.FileId = NewMetaData.FileId;
        // The new trailer carries the new header's FileId, so ControleerTrailer accepts the file
        // when it is read later.
        NewTrailer.BinWrite(NewBinFileWriter, false);

        //Boekhouding dataSegment afsluiten...
        long DataSegmentEindePos = NewBinFileStream.Position;
        NewDirSpDataSegments[5].ZetData(0xFF, DataSegmentEindePos);
        DhDbLog.LogTrace(LOGPREFIX + "FILELEN", DhDbLogSeverity.KernMinderEvent, "Nieuwe file heeft lengte " + DataSegmentEindePos);
        // Writes the table with the real offsets in place of the dummies written at the start.
        BinFileWriteInhoudsopgave(NewBinFileWriter, NewDirSpDataSegments);
        BinFileTraceInhoudsopgave(NewDirSpDataSegments, "Nieuwe binaire file");
        // Checks the filled-in table of the new file before it is finished.
        BinFileValideerInhoudsopgaveDiscDbSegment(NewDirSpDataSegments, "Nieuwe binaire file");
        // Jumps past id byte 3 of the counts segment and writes the real counts over the
        // placeholder; BinWrite must produce exactly as many bytes as BinWriteDummy, or segment 4
        // is overwritten.
        NewBinFileStream.Position = NewDirSpDataSegments[1].StartAdres + 1;
        this.OutputBinFileBoekhouding.BinWrite(NewBinFileWriter);

        //----------------------------------------
        // FASE 8: Valid marker voor open file opvoeren
        //----------------------------------------
        BinFileRewriteValidMarker(NewBinFileWriter);
      }
      catch (Exception E)
      {
        // Wraps any failure as fatal; a partly written new file stays on disk without the valid
        // marker.
        throw new DhDbException(LOGPREFIX + "EXCEP", DhDbLogSeverity.FatalSeverity, "Verwerken binaire verschil-file faalt", E);
      }
      finally
      {
        if (OldBinFileReader != null) { OldBinFileReader.Close(); }
        if (OldBinFileStream != null) { OldBinFileStream.Close(); }
        if (DeltaBinFileReader != null) { DeltaBinFileReader.Close(); }
        if (DeltaBinFileStream != null) { DeltaBinFileStream.Close(); }
        // Closing the writer flushes the pending bytes, including the counts and marker written
        // out of order.
        if (NewBinFileWriter != null) { NewBinFileWriter.Close(); }
        if (NewBinFileStream != null) { NewBinFileStream.Close(); }
        this.OutputBinFileBoekhouding = null;
      }
      // Logged after the files are closed, and only on success; the time covers segments 4 and 5
      // together.
      DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.UpdateCBinfile, null, FaseDiskStart, FaseDiskTime, NewBinFilePadwNaam, null, -1);
      //--- Stap::MetLezenCorrelereMaken ---
      if (MaakOnzoekbareEigenschapHashFile)
        this.BinReadIntern(FilePad, VersieNew, PostfixNew, GenereerOnzoekbareEigHash: true, AnalyseerHash: AnalyseerHash, InitMemDb: false);
      DhDbLog.LogTrace(LOGPREFIX + "END", DhDbLogSeverity.KernZaakEvent, "Klaar verwerken binaire verschil-file");
    }

    //=========================================================
    private static void BinFileRewriteValidMarker(BinaryWriter BinW)
    //=========================================================
    {
      //--- Valid marker in begin van file opvoeren ---
      BinW.BaseStream.Position = 0;
      // Writes 2 at offset 0 of the file, after all other output has been written.
      BinW.Write((byte)2);
    }

    ///-------------------------------------------------------------------
    /// Stap::SchrijfMemDbNaarFysiekeDbp
    public static void SchrijfMemDbNaarFysiekeDbp(Guid DbPartitieSpecId, byte Niveau = 0)
    //===================
    {
      // Holds the shared lock while the whole partition is written.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("MDBPMAN_SMDBNFSDB_START", DhDbLogSeverity.KernZaakEvent, "SchrijfMemDbpNaarFysiekeDbp start");
        DhDbDBPartitie DBPartitie;
        // Resolves the partition from spec id and level; Niveau is by ref and may change.
        DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, WilSchrijven: false, DbPartitie: out DBPartitie);
        DBPartitie.MemDbpManager.SchrijfMemDbpNaarFysiekeDbpIntern();
      }
    }

    ///-------------------------------------------------------------------
    /// intern: Stap::SchrijfMemDbNaarFysiekeDbp
    internal void SchrijfMemDbpNaarFysiekeDbpIntern()
    //===================
    {
      const string LOGPREFIX = "MDBPMAN_SCHRMDB2FDB_";
      DhDbLog.LogTrace(LOGPREFIX + "START", DhDbLogSeverity.KernZaakEvent, "Start schrijven MemoryDb naar fysieke databasepartitie");

      // Requires an open connection, so the writes below never run against a closed database.
      this.DBPartitie.Database.DatabaseManager.CheckDatabaseConnectieStatus(MoetOpenZijn: true);

      try
      {
        // Start time for the timing entry logged for Ssce databases.
        DateTime StartTime = DateTime.Now;
        //--- Data in tabellen ---
        DhDbItem.VoegAlleToe(false, this.DBPartitie);
        DhDbAlgObject.VoegAlleToe(this.DBPartitie);
        DhDbEigenschap.VoegAlleToe(this.DBPartitie);
        DhDbDeelobjectRelatie.VoegAlleToe(this.DBPartitie);
        DhDbOpbouwItemRelatie.VoegAlleToe(this.DBPartitie);
        DhDbOpbouwRelatie.VoegAlleToe(this.DBPartitie);
        DhDbNlsfbIcode.VoegAlleToe(this.DBPartitie);
        // The timing entry with the physical file path is logged only for Ssce databases.
        if (this.DBPartitie.Database.IsSsceDb)
        {
          TimeSpan TheTime = DateTime.Now - StartTime;
          string DbFn = DBPartitie.Database.DatabaseManager.GeefDbFysiekPad();
          DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.MaakSsceDatabase, null, StartTime, TheTime, DbFn, null, -1);
        }
      }
      catch (Exception E)
      {
        // For SsDb databases, the connection, any transaction and any app lock are closed forcibly
        // before the failure is rethrown.
        if (this.DBPartitie.Database.IsSsDb)
        {
          DBPartitie.Database.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(this.DBPartitie);
        }
        // Rethrown as fatal with the original exception inside.
        throw new DhDbException(LOGPREFIX + "EXCEP", DhDbLogSeverity.FatalSeverity, "Schrijven MemoryDbp naar fysieke databasepartitie faalt", E);
      }

      // Reached only when every insert succeeded.
      DhDbLog.LogTrace(LOGPREFIX + "END", DhDbLogSeverity.KernZaakEvent, "Klaar schrijven MemoryDbp naar fysieke databasepartitie");
    }

    ///-------------------------------------------------------------------
    /// Stap:DhDbMemDbpManager.DumpKoudeInfo(),
    public static void DumpKoudeInfo(string FilePad, Guid DbPartitieSpecId, byte Niveau = 0)
    ///-------------------
    {
      // Holds the shared lock while resolving the partition and dumping.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie DBPartitie;
          DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, WilSchrijven: false, DbPartitie: out DBPartitie);
          // FilePad is used as the dump file's path.
          DBPartitie.MemDbpManager.DumpKoudeInfoIntern(FilePad);
        }
        catch (Exception E)
        {
          // Any failure while resolving or dumping is rethrown as Ernstig, not fatal.
          throw new DhDbException("MDBPMAN_DMPKDINF_ERROR", DhDbLogSeverity.Ernstig, "Fout in DumpKoudeInfo", E);
        }
      }
    }

    ///Stap:DhDbMemDbpManager.DumpKoudeInfo()
    private void DumpKoudeInfoIntern(string FilePad)
    ///-------------------
    {
      //--- Oude file opruimen ---
      DhDbFiler.DeleteFile(FilePad, "Oude koude info file", "MDBPMAN_DMPKOINFL_OLDCLDFL");
      // Deletes the previous file at that path first, so the dump starts from an empty file rather
      // than adding to old output.
      this.KlasseSet.Dump(FilePad);
    }

    ///=============================================================================
    public static void DumpInfoOverEigenschapItems_Temp(string FilePad, Guid DbPartitieSpecId, byte Niveau = 0)
    ///=============================================================================
    {
      // Takes the shared lock, resolves the partition like the other entry points and delegates to
      // its manager.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbDBPartitie DBPartitie;
        DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, WilSchrijven: false, DbPartitie: out DBPartitie);
        DBPartitie.MemDbpManager.DumpInfoOverEigenschapItemsIntern_Temp(FilePad);
      }
    }
  }
}
