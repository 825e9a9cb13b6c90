/*
 * Manages the in-memory database partition's lifecycle and its binary snapshot files. Reset clears
 * every in-memory set, closes any open bin file reader and stream, rebuilds the cold-start state
 * and returns the status to Initieel. ActieOpenen and ActieSluiten move the status between
 * InGebruik and Operationeel, and ControleerMemDbpStatus uses it to clean up search marks left by
 * an action that never closed. The static BinFile helpers build file names of the form prefix,
 * type letter, bracketed version(s), postfix and extension, parse those names back, and pick the
 * best complete file in a folder. BinWriteIntern writes a complete file as a table of contents
 * followed by segments 2 to 5, patches the table and accounting afterwards, and then reads the new
 * file back in.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using System.IO;
using System.Diagnostics;


namespace DhDbData.MemoryDb
{
    /// <summary>Class DhDbMemDbpManager does everything on the memory database partition and its binaries.</summary>
    public partial class DhDbMemDbpManager : IDhDbMemDbpManager
    {
          // =========== Ready-instances Singleton ==========================

        /// <summary>Method Reset resets all relevant Memory-database singleton sets.
        /// It creates a cold-start version (as though no database was available).</summary>
        internal void Reset()
        {
            // The default vault tag is only used as a prefix on the log line.
            String LogMDBPRaceerPrefix = DBPartitie.KluisObjectNrTagDefault;
            DhDbLog.LogTrace("MDBPMAN_RESET_RESET", DhDbLogSeverity.Faseinfo, LogMDBPRaceerPrefix + " Reset Memory-DatabasePartitie");
            // Memory is measured before and after the reset, so the log shows how much the cleared
            // sets released.
            MemInfoD.Meet("Voor reset");
            MemDbpGlobals.Reset();
            AlgObjectClusterRelatieSet.Reset();
            OpbouwRelatieSet.Reset();
            OpbouwItemRelatieSet.Reset();
            DeelobjectRelatieSet.Reset();
            DeelobjectItemRelatieSet.Reset();
            DhDbObjectMappingSet.Reset();
            DhDbItemMappingSet.Reset();
            EigenschapSet.Reset();
            AlgObjectSet.Reset();
            AlgObjectClusterSet.Reset();
            NlsfbAdmin.ResetNlsfbAdmin();
            ItemSet.Reset();

            KlasseEnAoTypeSet.Reset();
            KlasseSet.Reset();
            AlgObjectTypeSet.Reset();
            KlasseTypeSet.Reset();

            // The reader is closed and dropped before the stream it was built on; both are nulled
            // so a later reset or open does not touch closed objects.
            if (BinFileReader != null)
            {
                BinFileReader.Close();
                BinFileReader = null;
                
            } // if
               
            if (BinFileStream != null)
            {
                BinFileStream.Close();
                BinFileStream = null;
            } // if

            // Clearing the open flag, the status and the timestamp version together keeps the
            // manager consistent with an empty, unread partition.
            BinFileIsOpenModus = false;

            // The cold-start info is rebuilt only after all sets are reset, because
            // MaakKoudeInfoInMemDbp fills those same sets again.
            MaakKoudeInfoInMemDbp();

            // Initieel makes ControleerMemDbpStatus refuse any action until the partition is
            // filled again.
            MemDbpStatus = DhDbMemDbpStatus.Initieel; // Memdebp inhoud is onbekend
            BinFileTimeStampVersie = null;
            MemInfoD.Meet("Na reset");

        } // Reset

        #region BinRead/BinWrite
        // ====================================================================

        internal static int BepaalTraceStapVolume (int AantRecords)
        {
            // Uses a default of 10 trace lines over the whole record count.
            return BepaalTraceStapVolume(AantRecords, 10);
        } // BepaalTraceStapVolume

        /// <summary>
        /// Returns how many records pass between two progress trace lines: the record count divided
        /// by the wanted number of lines, rounded up, then clamped to the range 5000..50000.
        /// </summary>
        internal static int BepaalTraceStapVolume(int AantRecords, int AantTraceRegelsDefault)
        {
            // Integer ceiling division. With 200000 records and 10 lines: (199999 + 10) / 10 =
            // 20000, which stays as is. With 1000 records: 100, raised to 5000. With 1000000
            // records: 100000, lowered to 50000. Zero records gives 9 / 10 = 0, raised to 5000.
            int TraceStapVolume = (AantRecords - 1 + AantTraceRegelsDefault) / AantTraceRegelsDefault;
            if (TraceStapVolume < 5000)
            {
                TraceStapVolume = 5000;
            }
            else
            {
                if (TraceStapVolume > 50000)
                {
                    TraceStapVolume = 50000;
                }
                else
                {
                    // TraceStapVolume blijven laten zoals is
                } // if - else
            } // if - else
            return TraceStapVolume;
        } // BepaalTraceStapVolume

        /// <summary>Method ControleerMemDbpStatus checks the memory dbp status.</summary>
        private void ControleerMemDbpStatus()
        {
            String LogMDBPRaceerPrefix = DBPartitie.KluisObjectNrTagDefault;
            // The status acts as a small state machine. Before filling has started, or while it is
            // unfinished, no action may run. InGebruik here means the previous action opened but
            // never closed, so its marks are wiped unconditionally. Operationeel means the last
            // action closed normally, so leftover marks are only checked for.
            switch (MemDbpStatus)
            {
                case DhDbMemDbpStatus.Initieel:
                    throw new DhDbException("MDBPMAN_CONTSTAT_INIT", DhDbLogSeverity.Wng0, LogMDBPRaceerPrefix + " Memory-DatabasePartitie is nog niet ingelezen");
                case DhDbMemDbpStatus.StartVullen:
                    throw new DhDbException("MDBPMAN_CONTSTAT_STAVUL", DhDbLogSeverity.Wng, LogMDBPRaceerPrefix + " Memory-DatabasePartitie is niet compleet ingelezen");
                case DhDbMemDbpStatus.InGebruik:
                    // The return value is ignored: after an aborted action, leftover marks are
                    // expected and are simply cleared.
                    WisMarkeringen(true);
                    // Resets to Operationeel so the caller, ActieOpenen, can move the status to
                    // InGebruik again.
                    MemDbpStatus = DhDbMemDbpStatus.Operationeel;
                    break;
                case DhDbMemDbpStatus.Operationeel:
                    CheckEnWisMarkeringen(true);
                    break;
                default:
                    // Any other status value is unexpected and only triggers an assertion; no
                    // exception is raised here.
                    DhDbLog.LogAssert(false, "MDBPMAN_CONTSTAT_STATERR");
                    break;
            } // switch
        } // ControleerMemDbpStatus

        /// <summary>Method CheckEnWisMarkeringen checks if everything is zero (mark).</summary>
        internal void CheckEnWisMarkeringen(Boolean CheckOokFilterZoekInfo)
        {
            // The check runs only when this switch is on. When it is off, leftover marks are
            // neither cleared nor reported.
            if (ALTIJD_MEMDB_STATUS_CONTROLEREN)
            {
                // WisMarkeringen always clears the marks. A false result means some were still
                // set, so the previous action left search state behind.
                if (!WisMarkeringen(CheckOokFilterZoekInfo))
                {
                    String NootTekst = DBPartitie.KluisObjectNrTagDefault + " Markeringen waren niet verwijderd uit de memory-databasepartitie";
                    // Depending on this switch, leftover marks either abort the caller with an
                    // exception or are only logged as an error.
                    if (STOP_BIJ_FALEN_MEMDB_STATUS_CONTROLE)
                    {
                        throw new DhDbException("MDBPMAN_CHKWISMRK_MARKS1", DhDbLogSeverity.Wng0, NootTekst);
                    }
                    else
                    {
                        DhDbLog.LogError("MDBPMAN_CHKWISMRK_MARKS2", DhDbLogSeverity.Wng0, NootTekst);
                    } // if - else
                } // if
            } // if
        } // CheckEnWisMarkeringen

        /// <summary>Method WisMarkeringen removes all searching marks.</summary>
        /// <returns>True when no marks were filled</returns>
        internal Boolean WisMarkeringen(Boolean CheckOokFilterZoekInfo)
        {
            String LogMDBPRaceerPrefix = DBPartitie.KluisObjectNrTagDefault;
            // Each of the four sets is always cleared; the checks do not short-circuit. The result
            // turns false as soon as any set reports a non-zero number of cleared marks.
            Boolean result = true;
            int AantOpgeruimd;
            // Each OnMarkeer...EnTel call clears the marks of its set and returns how many records
            // still carried one. Only a non-zero count is logged.
            AantOpgeruimd = AlgObjectSet.OnMarkeerAlleAlgObjectenEnTel();
            if (AantOpgeruimd != 0)
            {
                DhDbLog.LogTrace("MDBPMAN_WISMARK_CLEANAOBJ", DhDbLogSeverity.Trace, LogMDBPRaceerPrefix + " Markeringen van algobject-records opgeruimd in memory-databasepartitie: #" + AantOpgeruimd.ToString());
                result = false;
            } // if

            // The same clear-and-count step for the build-item relations.
            AantOpgeruimd = OpbouwItemRelatieSet.OnMarkeerAlleOpbouwItemRelatiesEnTel();
            if (AantOpgeruimd != 0)
            {
                DhDbLog.LogTrace("MDBPMAN_WISMARK_CLEANOIR", DhDbLogSeverity.Trace, LogMDBPRaceerPrefix + " Markeringen van opbouwitemrelatie-records opgeruimd in memory-databasepartitie: #" + AantOpgeruimd.ToString());
                result = false;
            } // if

            // The same clear-and-count step for the items.
            AantOpgeruimd = ItemSet.OnMarkeerAlleItemsEnTel();
            if (AantOpgeruimd != 0)
            {
                DhDbLog.LogTrace("MDBPMAN_WISMARK_CLEANITM", DhDbLogSeverity.Trace, LogMDBPRaceerPrefix + " Markeringen van item-records opgeruimd in memory-databasepartitie: #" + AantOpgeruimd.ToString());
                result = false;
            } // if

            // The same clear-and-count step for the classes.
            AantOpgeruimd = KlasseSet.OnMarkeerAlleKlassenEnTel();
            if (AantOpgeruimd != 0)
            {
                DhDbLog.LogTrace("MDBPMAN_WISMARK_CLEANKLS", DhDbLogSeverity.Trace, LogMDBPRaceerPrefix + " Markeringen van klasse-records opgeruimd in memory-databasepartitie: #" + AantOpgeruimd.ToString());
                result = false;
            } // if

            return result;
        } // WisMarkeringen

        /// <summary>
        /// Logs the combined mark value of each of the four marked sets, without clearing anything.
        /// The sets return differently sized values (32-, 16-, 16- and 8-bit).
        /// </summary>
        internal void QQQ_PrintZoekStatus()
        {
            UInt32 AlgObjMark = AlgObjectSet.GeefMarkeringenAlleAlgObjecten();
            DhDbLog.QTrace(">>> AlgObjMark =" + AlgObjMark.ToString());
            ushort OirMark = OpbouwItemRelatieSet.GeefMarkeringenAlleOpbouwItemRelaties();
            DhDbLog.QTrace(">>> OirMark =" + OirMark.ToString());
            UInt16 ItemMark = ItemSet.GeefMarkeringenAlleItems();
            DhDbLog.QTrace(">>> ItemMark =" + ItemMark.ToString());
            Byte KlasseMark = KlasseSet.GeefMarkeringenAlleKlassen();
            DhDbLog.QTrace(">>> KlasseMark =" + KlasseMark.ToString());
        } // QQQ_PrintZoekStatus

        /// <summary>Method ActieOpenen does preparation for opening (modifying) the database.</summary>
        private void ActieOpenen()
        {
            // Throws when the partition is not filled, and otherwise clears or checks marks before
            // the status is set to in use.
            ControleerMemDbpStatus();
            // InGebruik stays set until ActieSluiten. If an action fails in between, the next
            // ControleerMemDbpStatus sees this value and wipes the marks that action left.
            MemDbpStatus = DhDbMemDbpStatus.InGebruik;
        } // ActieOpenen

        /// <summary>Method ActieSluiten does completion after closing (modifying) the database.</summary>
        private void ActieSluiten()
        {
            // Marks the action as properly closed, so the next ControleerMemDbpStatus only checks
            // for leftover marks instead of wiping them.
            MemDbpStatus = DhDbMemDbpStatus.Operationeel;
        } // ActieSluiten

        /// <summary>Method MaakKoudeInfoInMemDp makes cold-start version of the memory database partition.</summary>
        internal void MaakKoudeInfoInMemDbp ()
        {
            // ========= Basisbouwstenen =====
            ItemSet.Init(-1);
            
            // Class types are set up first because the algobject-type set and the combined
            // class/algobject-type set are initialised from KlasseTypeSet.
            KlasseTypeSet.Init (this);
            AlgObjectTypeSet.Init (KlasseTypeSet);
            KlasseSet.Init (true);
            KlasseEnAoTypeSet.Init(KlasseTypeSet);

            // Label data for algobject records is prepared after the type and class sets exist.
            DhDbAlgObjectRec.InitBoLabelData();
            
            // ========= Integriteitscontrole ===
            KlasseTypeSet.CheckRelaties (false);
            AlgObjectTypeSet.CheckRelaties();
            KlasseSet.CheckRelaties (false);
            // The hash base must hold exactly one entry per class in the dictionary.
            DhDbLog.LogAssert(DhDbKlasseSet.DHashBasis.Count == AldeRenDictionary.AantKlassen, "MDBPMAN_MKIIMD_NKLAS1");
            // The class array is one longer than the class count, so it has one extra slot beyond
            // the classes.
            DhDbLog.LogAssert(KlasseSet.Verzameling.Length == (AldeRenDictionary.AantKlassen + 1), "MDBPMAN_MKIIMD_NKLAS2");
        } // MaakKoudeInfoInMemDbp

        // ========= Hash- en BinFile properties en functies ================
        #region BinFileHashProps

        private static List<DhDbBinFileSegmentInfo> MaakDummyBinFileInhoud(int AantSegmenten)
        {
            // One extra entry is reserved, so 5 segments give a list of 6 placeholder entries.
            AantSegmenten++; // De versieregel zit op positie 0 en haalt deze telling er dus af.
            List<DhDbBinFileSegmentInfo> result = new List<DhDbBinFileSegmentInfo>(AantSegmenten);
            for (int i = 0; i < AantSegmenten; i++)
            {
                result.Add(new DhDbBinFileSegmentInfo());
            } //for
            return result;
        } // MaakDummyBinFileInhoud

        /// <summary>
        /// Writes the table of contents at the start of the stream: a validity byte, a format byte,
        /// an entry count byte, then SegmentId and StartAdres for each entry. BinWriteIntern calls
        /// it twice: first with placeholders to reserve the space, then with the real addresses
        /// over the same area.
        /// </summary>
        private static void BinFileWriteInhoudsopgave(BinaryWriter BinW, List<DhDbBinFileSegmentInfo> CurLijst)
        {
            // Always rewinds to 0, so the second call overwrites the header written by the first
            // call.
            BinW.BaseStream.Position = 0;
            // 238 is the mark that BinFileReadInhoudsopgave reports as an incomplete BinFile. The
            // reader accepts only mark 2, so the file stays unreadable while it is being written.
            BinW.Write((Byte)238); // bestand wordt als invalid gemarkeerd
            // The reader checks this byte as segment id 1, so it must stay 1.
            BinW.Write((Byte)1); // Regelformaat is v1
            // The count is stored as one byte, so the list can hold at most 255 entries.
            BinW.Write((Byte)CurLijst.Count);

            for (int i = 0; i < CurLijst.Count; i++)
            {
                DhDbBinFileSegmentInfo InfoBlok = CurLijst[i];
                BinW.Write(InfoBlok.SegmentId);
                BinW.Write(InfoBlok.StartAdres);
            } // for
        } // BinFileWriteInhoudsopgave

        /// <summary>
        /// Each segment's length is the next entry's start address minus its own. The last entry
        /// has no successor and is shown with length 0.
        /// </summary>
        private static void BinFileTraceInhoudsopgave(List<DhDbBinFileSegmentInfo> CurLijst, String LeadStr)
        {
            DhDbLog.LogTrace("MDBPMAN_TRBNFLINH_LEAD", DhDbLogSeverity.Stress, LeadStr + " inhoud:");
            for (int i = 0; i < CurLijst.Count; i++)
            {
                Int64 SegmentLengte;
                if (i == CurLijst.Count - 1)
                {
                    SegmentLengte = 0;
                }
                else
                {
                    // For example, starts at 100 and 340 give a length of 240 for the first of the
                    // two.
                    SegmentLengte = CurLijst[i + 1].StartAdres - CurLijst[i].StartAdres;
                } //if - else
                DhDbLog.LogTrace("MDBPMAN_TRBNFLINH_INH", DhDbLogSeverity.Stress, CurLijst[i].SegmentId.ToString() + ": " + CurLijst[i].StartAdres.ToString() + " L=" + SegmentLengte.ToString());
            } // for
        } // BinFileTraceInhoudsopgave
        /// <summary>
        /// Expects the layout from BinWriteIntern, where entry 2 is the disc segment with id 4 and
        /// entry 3 starts right after it.
        /// </summary>
        private static void BinFileValideerInhoudsopgaveDiscDbSegment(List<DhDbBinFileSegmentInfo> CurLijst, String LeadStr)
        {
            const int VerwachtteDiscDbSegmentId = 4;
            DhDbLog.LogAssert(CurLijst[2].SegmentId == VerwachtteDiscDbSegmentId, "MDBPMAN_VALBFINHOPG_SEGMID");
            // The start of entry 3 is the end of the disc segment. It must stay below 0xFFFFFFFF,
            // so every position inside the disc segment fits in an unsigned 32-bit value.
            // Exceeding it is logged as an error and fails an assertion.
            if (CurLijst[3].StartAdres >= 0xFFFFFFFF)
            {
                DhDbLog.LogError("MDBPMAN_VALBFINHOPG_SEGMLEN1", DhDbLogSeverity.Wng, LeadStr + ": segment DataDisc te groot voor binaire file");
                DhDbLog.LogAssert(false, "MDBPMAN_VALBFINHOPG_SEGMLEN2");
            } // if
        } // BinFileValideerInhoudsopgaveDiscDbSegment

        /// <summary>method BinFileReadInhoudsopgave read InhoudsOpgave from BinaryReader.</summary>
        /// <param name="BinR">binary reader</param>
        /// <param name="LeadStr">Message lead message for exceptions</param>
        /// <param name="CheckAantSegmenten">Always when >= 0</param>
        /// <returns>List with members SegmentInhoudsInfo</returns>
        private static List<DhDbBinFileSegmentInfo> BinFileReadInhoudsopgave(BinaryReader BinR, string LeadStr, int CheckAantSegmenten)
        {
            // Always reads from the start of the stream, whatever the reader's current position.
            BinR.BaseStream.Position = 0;
            byte BinFileValidMark = BinR.ReadByte();
            // Only mark 2 counts as valid. Every other value aborts with an exception; the switch
            // only chooses the description that goes into the message.
            if (BinFileValidMark != 2)
            {
                string MarkOms;
                switch (BinFileValidMark)
                {
                    case 238:
                        MarkOms = "incomplete BinFile"; break;
                    case 1:
                        MarkOms = "oude stijl BinFile met Encoding.Default"; break;
                    case 255:
                        MarkOms = "incomplete oude stijl BinFile met Encoding.Default"; break;
                    default:
                        MarkOms = "ongeldige en onbekende ValidityMark"; break;
                }
                throw new DhDbException("MDBPMAN_RDBFINHOPG_NOTVALID", DhDbLogSeverity.Wng2, 
                    String.Format("{0}: te lezen binfile is niet marked als valid: mark=0x{1:X} [{2}]"
                    , LeadStr, BinFileValidMark, MarkOms));
            } // if
            // The second byte must be 1, the format byte written by BinFileWriteInhoudsopgave.
            BinFileCheckSegmentId(BinR, 1, LeadStr);
            byte AantBlokkenIncl = BinR.ReadByte();
            // The stored count includes the extra entry added by MaakDummyBinFileInhoud, so 5
            // expected segments need a stored count of 6. A negative CheckAantSegmenten skips this
            // check.
            if ((CheckAantSegmenten >= 0) && (AantBlokkenIncl != (CheckAantSegmenten + 1)))
            {
                throw new DhDbException("MDBPMAN_RDBFINHOPG_AANTSEG", DhDbLogSeverity.Wng2,LeadStr + ": te lezen binfile heeft fout aantal segmenten: "+AantBlokkenIncl.ToString ());
            } // if
            List<DhDbBinFileSegmentInfo> CurLijst = new List<DhDbBinFileSegmentInfo>(AantBlokkenIncl);
            for (int i = 0; i < AantBlokkenIncl; i++)
            {
                // Each entry is read from the stream in the order in which it was written.
                CurLijst.Add(new DhDbBinFileSegmentInfo(BinR));
            } // for
            return CurLijst;
        } // BinFileReadInhoudsopgave

        private static void BinFileCheckSegmentId(BinaryReader BinR, byte VerwachteSegmentid, string LeadStr)
        {
            // Reads exactly one byte and compares it with the expected id. The stream is left just
            // past that byte whether or not the check passes.
            byte BestandSegmentid = BinR.ReadByte();
            if (BestandSegmentid != VerwachteSegmentid)
            {
                throw new DhDbException("MDBPMAN_BBFLCHSEGID_ERR", DhDbLogSeverity.Wng2, LeadStr + ": binfilesegment heeft id " + BestandSegmentid.ToString() + " ipv " + VerwachteSegmentid.ToString());
            } // if
        } // BinFileCheckSegmentId

        // --------------------------

        /// <summary>Method BinFileNaam creates filename for a binary file.</summary>
        /// <param name="Versie">Version id</param>
        /// <param name="Postfix">Postfix with underlines and alphanumeric</param>
        /// <param name="BinFileType">'C'omplete, 'H'ash or 'D'elta</param>
        /// <param name="VersieOld">Only filled for deltafile - latest file version</param>
        /// <returns>Binary file name of type Opslag_C(V00000.01)suffix.dat</returns>
        public static String BinFileNaam(string Versie, string Postfix, char BinFileType, string VersieOld)
        {
            // The whole name is built under the shared data-manager lock.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                string FileNaam;
                // Complete and hash files carry one version: prefix, type letter, "(version)",
                // postfix, extension.
                if (BinFileType == BINFILE_FILETYPE_COMPLEET || BinFileType == BINFILE_FILETYPE_OZEIGHASH)
                {
                    FileNaam = BINFILE_NAAM_PREFIX + BinFileType + "(" + Versie + ")" + Postfix + "" + BINFILE_NAAM_EXTENSIE;
                }
                else if (Versie == VersieOld)
                {
                    FileNaam = BINFILE_NAAM_PREFIX + "E(" + Versie + ")" + Postfix + "" + BINFILE_NAAM_EXTENSIE;
                }
                else
                {
                    FileNaam = BINFILE_NAAM_PREFIX + "D(" + VersieOld + ")(" + Versie + ")" + Postfix + "" + BINFILE_NAAM_EXTENSIE;
                }
                return FileNaam;
            } // lock
        } // BinFileNaam


        internal static void BinFileVerwijderen(string FilePad, string Versie, string Postfix, char BinFileType, string VersieOld = null)
        {
            // The name is built with the same rules as BinFileNaam, so the file that gets deleted
            // matches the one that would have been written.
            string fileNaam = BinFileNaam(Versie, Postfix, BinFileType, VersieOld);
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(FilePad, fileNaam), "Overtollige BinFile", "MDBPMAN_BFVERW_OVRTBF");
        } // BinFileVerwijderen

        internal static void BinFileCheckBinFileBestaat(string FilePad, string Versie, string Postfix, char BinFileType, string VersieOld = null)
        {
            string fileNaam = BinFileNaam(Versie, Postfix, BinFileType, VersieOld);
            string fileFullPath = DhDbFiler.PathCombine(FilePad, fileNaam);
            // A missing file always ends in an exception. The block below only adds detail to the
            // message.
            if (!DhDbFiler.FileBestaat(fileFullPath))
            {
                String meerTxt = null;
                // Only for a missing complete file does the message also name the best complete
                // file present in the folder, or say that there is none.
                if (BinFileType == BINFILE_FILETYPE_COMPLEET) // test alleen op Compleet
                {
                    try
                    {
                        string besteVersie, bestePostfix;
                        Boolean binFileGevonden =
                            BinFileBepaalVersieEnPostfixBijDir(FilePad, null, false, false, out besteVersie, out bestePostfix);
                        if (binFileGevonden)
                        {
                            string testFileNaam = BinFileNaam(besteVersie, bestePostfix, BinFileType, null);
                            meerTxt = ", current binaire file=[" + testFileNaam + "]";
                        }
                        else
                        {
                            meerTxt = ", er is geen binaire file aanwezig";
                        }
                    }
                    catch (Exception x)
                    {
                        // A failed search does not replace the main error. The message then only
                        // says that other files could not be determined.
                        meerTxt = ", kan niet bepalen of andere binaire file aanwezig is";
                        new DhDbException("MDBPMAN_BFCHBFBST_NOTFND", DhDbLogSeverity.Wng1, "Zoeken Binaire file lukt niet in: [" + FilePad + "]", x);
                    }
                }
                throw new DhDbException("MDBPMAN_BFCHBFBST_NOTBEST", DhDbLogSeverity.Wng1, "Binaire file bestaat niet: [" + fileFullPath + "]" + meerTxt);
            } // if
        } // BinFileCheckBinFileBestaat

        /// <summary>
        /// Returns the first bracketed version of a bin file name, or null for any name that does
        /// not fit the pattern. For "Opslag_D(V1)(V2).dat" the split gives "Opslag_D", "V1", "",
        /// "V2", ".dat", so the result is V1. This is the old version of a delta file.
        /// </summary>
        private static string BinFileBepaalVersie1VanBinFile(string Filenaam)
        {
            string[] tussenstukken = Filenaam.Split(new char[] { '(', ')' });
            // Fewer than three pieces means there is no "(...)" pair.
            if (tussenstukken.Length < 3)
            {
                return null;
            }
            if (!tussenstukken[0].StartsWith(BINFILE_NAAM_PREFIX))
            {
                return null;
            }
            // Whatever follows the prefix in the first piece must be exactly one known type
            // letter.
            string soort = tussenstukken[0].Remove(0, BINFILE_NAAM_PREFIX.Length);
            if (soort.Length != 1)
            {
                return null;
            }
            if (BINFILE_FILETYPESET.IndexOf(soort) < 0)
            {
                return null;
            }
            string versie = tussenstukken[1];
            if (versie.Length == 0)
            {
                return null;
            }
            // The last piece holds whatever comes after the final bracket, and it must end in the
            // extension.
            if (!tussenstukken[tussenstukken.Length - 1].EndsWith(BINFILE_NAAM_EXTENSIE))
            {
                return null;
            }
            // Rebuilding the start of the name rejects names whose first separator is ")" rather
            // than "(".
            string prefix = tussenstukken[0] + "(" + versie + ")";
            if (!Filenaam.StartsWith(prefix))
            {
                return null;
            }
            return versie;
        } // BinFileBepaalVersie1VanBinFile

        // geeft het binfiletype terug. Gooit DhDbException als het geen bekend type is, of als filenaam te kort is.
        internal static Char BinFileBepaalType(String FileNaam)
        {
            // The name needs at least the prefix plus one character for the type letter.
            if (FileNaam.Length < BINFILE_NAAM_PREFIX.Length + 1)
            {
                throw new DhDbException("MDBPMAN_BFBEPTP_KORT", DhDbLogSeverity.Wng1, "Foute filenaam, te kort: " + FileNaam);
            } // if
            // Takes the single character right after the prefix, which is the type letter.
            Char[] buf = FileNaam.ToCharArray(BINFILE_NAAM_PREFIX.Length, 1);
            DhDbLog.LogAssert(buf.Length == 1, "MDBPMAN_BFBEPTP_ROWLEN");
            Char soort = buf[0];
            // The letter must belong to the set of known bin file types.
            if (BINFILE_FILETYPESET.IndexOf(soort) < 0)
            {
                throw new DhDbException("MDBPMAN_BFBEPTP_TYPE", DhDbLogSeverity.Wng1, "Foute binfiletype [" + soort.ToString() + "] in filenaam: " + FileNaam);
            } // if
            return soort;
        } // BinFileBepaalType

        internal static void BinFileBepaalVersieEnPostfixBijCHEFilenaam(string Filenaam, char BinFileType, out string Versie, out string Postfix)
        {
            // Delta names hold two versions and are parsed by
            // BinFileBepaalVersieEnPostfixBijDFilenaam instead.
            DhDbLog.LogAssert(BinFileType != BINFILE_FILETYPE_DELTA, "MDBPMAN_BFBVEPBCF_TPDELT");
            // The name is split on brackets and dots. "Opslag_C(V1)_dev.dat" gives "Opslag_C",
            // "V1", "_dev", "dat".
            string[] tussenstukken = Filenaam.Split(new char[] { '(', ')', '.' });
            // Exactly four pieces are required. A dot inside the version or the postfix adds a
            // piece, so such a name is rejected as too complex.
            if (tussenstukken.Length != 4)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBCF_NSTUK", DhDbLogSeverity.Wng1, "Fout BinFile-naamformat, te complex: " + Filenaam);
            }
            if (tussenstukken[0] != BINFILE_NAAM_PREFIX + BinFileType)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBCF_STUK0", DhDbLogSeverity.Wng1, "Fout BinFile-naamformat, begindeel fout: " + Filenaam);
            }
            if ("." + tussenstukken[3] != BINFILE_NAAM_EXTENSIE)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBCF_STUK3", DhDbLogSeverity.Wng1, "Fout BinFile-naamformat, extensie fout: " + Filenaam);
            }
            Versie = tussenstukken[1];
            Postfix = tussenstukken[2];
            if (Versie == string.Empty)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBCF_NOVERS", DhDbLogSeverity.Wng1, "Fout BinFile-naamformat, geen versie: " + Filenaam);
            }
            // Rebuilding the name from its pieces catches names whose separators are in the wrong
            // order, such as ")" before "(".
            if (tussenstukken[0] + "(" + Versie + ")" + Postfix + "." + tussenstukken[3] != Filenaam)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBCF_SEPS", DhDbLogSeverity.Wng1, "Fout BinFile-naamformat, separators fout: " + Filenaam);
            }
        } // BinFileBepaalVersieEnPostfixBijCHEFilenaam

        internal static void BinFileBepaalVersieEnPostfixBijDFilenaam(string Filenaam, out string VersieOld, out string VersieNew, out string Postfix)
        {
            // "Opslag_D(V1)(V2)_p.dat" splits into "Opslag_D", "V1", "", "V2", "_p", "dat", which
            // is six pieces.
            string[] tussenstukken = Filenaam.Split(new char[] { '(', ')', '.' });
            if (tussenstukken.Length != 6)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_NSTUK", DhDbLogSeverity.Wng1, "Fout filenaamformat, te complex: " + Filenaam);
            }
            if (tussenstukken[0] != "Opslag_D")
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_STUK0", DhDbLogSeverity.Wng1, "Fout filenaamformat, begindeel fout: " + Filenaam);
            }
            // The empty third piece proves that ")(" directly joins the two versions.
            if (tussenstukken[2] != string.Empty)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_STUK2", DhDbLogSeverity.Wng1, "Fout filenaamformat, tekst tussen versies: " + Filenaam);
            }
            if ("." + tussenstukken[5] != BINFILE_NAAM_EXTENSIE)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_STUK5", DhDbLogSeverity.Wng1, "Fout filenaamformat, extensie fout: " + Filenaam);
            }
            VersieOld = tussenstukken[1];
            VersieNew = tussenstukken[3];
            Postfix = tussenstukken[4];
            if (VersieOld == string.Empty)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_NOVERSO", DhDbLogSeverity.Wng1, "Fout filenaamformat, geen oude versie: " + Filenaam);
            }
            if (VersieNew == string.Empty)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_NOVERSN", DhDbLogSeverity.Wng1, "Fout filenaamformat, geen nieuwe versie: " + Filenaam);
            }
            // The rebuild check rejects separators in the wrong order, as in the single-version
            // parser.
            if (tussenstukken[0] + "(" + VersieOld + ")(" + VersieNew + ")" + Postfix + "." + tussenstukken[5] != Filenaam)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBDF_SEPS", DhDbLogSeverity.Wng1, "Fout filenaamformat, separators fout: " + Filenaam);
            }
        } // BinFileBepaalVersieEnPostfixBijDFilenaam

        /// <summary>Method BinFileGeefLijstCFilesInDir gives the list of complete binary files in a certain folder.</summary>
        private static FileInfo[] BinFileGeefLijstCFilesInDir(string Filedir)
        {
            DirectoryInfo FilePad = new DirectoryInfo(Filedir);
            // Matches only complete files, of the form prefix, C, "(...)", anything, ".dat".
            FileInfo[] result = FilePad.GetFiles("Opslag_" + BINFILE_FILETYPE_COMPLEET + "(*)*.dat");
            return result;
        } // BinFileGeefLijstCFilesInDir

        internal static bool BinFileDirBevatCFile(string Filedir)
        {
            FileInfo[] buf = BinFileGeefLijstCFilesInDir(Filedir);
            return buf.Length > 0;
        } // BinFileDirBevatCFile

        ///<summary>Method BinFileBepaalVersieEnPostfixBijDir Determines highest between lower than version found.</summary>
        /// <param name="Filedir">folder/diretory for searching</param>
        /// <param name="CheckHashFileBestaat">If true it generates exception if base file exists and hash file does not</param>
        /// <param name="MoetBestaan">If true it generates exception if no file was found</param>
        /// <param name="HogereVersie">lower than this one, or no check when null</param>
        /// <param name="BesteVersie">best matching version as out param</param>
        /// <param name="BestePostfix">best matching postfix as out param</param>
        /// <returns>true when OK</returns>
        internal static bool BinFileBepaalVersieEnPostfixBijDir(string Filedir, string HogereVersie, bool CheckHashFileBestaat, bool MoetBestaan
            , out string BesteVersie, out string BestePostfix)
        {
            // Scans the complete files for the highest version below HogereVersie, or the highest
            // version at all when HogereVersie is null. Among files with that version, the one
            // without a postfix is preferred. Any matching file with a malformed name makes the
            // parse throw.
            FileInfo[] filelist;
            filelist = BinFileGeefLijstCFilesInDir(Filedir);
            // Starts with a minimal placeholder, so the first parsed version normally becomes the
            // best one.
            BesteVersie = "\u0000";
            BestePostfix = String.Empty;
            int OptimaalGevondenIx = -1;
            bool OptimaalIsBestand = false;
            int AantIdenticalGevonden = 0;
            for (int i = 0; i < filelist.Length; i++)
            {
                string Versie, Postfix;
                // Opslag_C(V000000.00)-dev.dat
                BinFileBepaalVersieEnPostfixBijCHEFilenaam(filelist[i].Name, BINFILE_FILETYPE_COMPLEET, out Versie, out Postfix);
                int comparer = Versie.CompareTo(BesteVersie);
                // A higher version that passes the limit restarts the tie count at 1 and records
                // whether this file has no postfix.
                if (comparer > 0)
                {
                    bool Passend = false;
                    if (HogereVersie == null)
                    {
                        Passend = true;
                    }
                    else if (Versie.CompareTo(HogereVersie) < 0)
                    {
                        Passend = true;
                    } // if
                    if (Passend)
                    {
                        BesteVersie = Versie;
                        BestePostfix = Postfix;
                        OptimaalGevondenIx = i;
                        AantIdenticalGevonden = 1;
                        OptimaalIsBestand = (Postfix == String.Empty);
                    } // if
                }
                else
                {
                    // Another file with the current best version counts as a tie. The result
                    // postfix is set to empty, and a file without a postfix becomes the chosen
                    // one. For example, V2_a followed by V2 gives 2 ties, the plain V2 file is
                    // chosen, and the postfix is empty.
                    if (comparer == 0)
                    {
                        BestePostfix = String.Empty;
                        AantIdenticalGevonden++;
                        if (Postfix == String.Empty)
                        {
                            OptimaalGevondenIx = i;
                            // Two files with the same version and both without a postfix would
                            // fail this assertion.
                            DhDbLog.LogAssert(!OptimaalIsBestand, "MDBPMAN_BFBVEPBD_FZPG");
                            OptimaalIsBestand = true;
                        } // if
                    } // if
                } // if
            } // for
            // Nothing was found: either an exception is thrown or false is returned, depending on
            // MoetBestaan.
            if (OptimaalGevondenIx < 0 || AantIdenticalGevonden == 0)
            {
                if (MoetBestaan)
                {
                    throw new DhDbException("MDBPMAN_BFBVEPBD_NOFILE", DhDbLogSeverity.Wng2, "Geen passende BinFile gevonden in [" + Filedir + "]");
                }
                else
                {
                    return false;
                }
            } // if

            // Ties with no postfix-free file cannot be resolved. For example, V2_a and V2_b
            // together throw this ambiguity exception.
            if (AantIdenticalGevonden > 1 && !OptimaalIsBestand)
            {
                throw new DhDbException("MDBPMAN_BFBVEPBD_AMBIGU", DhDbLogSeverity.Wng2, "Ambigue BinFiles gevonden in [" + Filedir + "]");
            } // if

            DhDbLog.LogTrace("MDBPMAN_BFBVEPBD_FOUND", DhDbLogSeverity.Debug, "BinFile gevonden: ["+filelist[OptimaalGevondenIx].Name+"]");

            if (CheckHashFileBestaat)
            {
                // The hash file must have the same version and postfix as the chosen complete
                // file.
                string hashFileNaam = BinFileNaam(BesteVersie, BestePostfix, BINFILE_FILETYPE_OZEIGHASH, null);
                if (DhDbFiler.FileBestaat(DhDbFiler.PathCombine(Filedir, hashFileNaam)))
                {
                    DhDbLog.LogTrace("MDBPMAN_BFBVEPBD_HFOUND", DhDbLogSeverity.Debug, "HashBinFile gevonden: [" + hashFileNaam + "]");
                } // if
                  else
                {
                    throw new DhDbException("MDBPMAN_BFBVEPBD_HNOFILE", DhDbLogSeverity.Wng2, "HashBinFile niet gevonden: [" + hashFileNaam + "]");
                } // if - else
            } // if

            return true;
        } // BinFileBepaalVersieEnPostfixBijDir


        /// <summary>
        /// Handles every bin file type: the single character after the prefix may be any letter.
        /// Each file is compared by its first version, so delta files are judged by their old
        /// version.
        /// </summary>
        internal static void BinFileVerwijderOudeFiles(string Filedir, string HogereVersie)
        {
            int AantNiet=0, AantOld=0, AantIdent=0;
            DirectoryInfo DD = new DirectoryInfo(Filedir);
            foreach (FileInfo fil in DD.GetFiles("" + BINFILE_NAAM_PREFIX + "?" + "(*)*.dat"))
            {
                string Fn;
                Fn = fil.Name;
                string VersieBf = BinFileBepaalVersie1VanBinFile(Fn);
                if (VersieBf == null)
                {
                    AantNiet++;
                } else if (VersieBf.CompareTo(HogereVersie) < 0)
                {
                    AantOld++;
                    string OudeFile = DhDbFiler.PathCombine(Filedir, Fn);
                    DhDbFiler.DeleteFile(OudeFile, "Oude BinFile", "MDBPMAN_BFVERWOFL_OLDBF");
                }
                else 
                {
                    AantIdent++;
                }
                
            } // foreach
            DhDbLog.LogTrace("MDBPMAN_BFVERWOFL_STAT", DhDbLogSeverity.Trace, "Verwijderen oude BinFiles: #NoMatch=" + AantNiet.ToString() + " #Verwijderd=" + AantOld.ToString() + " #Bewaard=" + AantIdent.ToString());
        } // BinFileVerwijderOudeFiles

        internal void BinWriteIntern(string FilePad, String Versie, String Postfix)
        {
            DhDbLog.LogTrace("MDBPMAN_BINWRI_START", DhDbLogSeverity.Trace, "Start schrijven MemoryDbp naar binaire file "+Versie+" "+Postfix);
            // A fresh accounting object is created; it remains available as a field while the
            // segments are written.
            OutputBinFileBoekhouding = new DhDbBinFileBoekhouding();
            Stream FSt = null;
            BinaryWriter BinW = null;
            // The file is created under its final complete-file name; it stays marked incomplete
            // until the valid marker is rewritten at the end.
            String tmpFilenaam = BinFileNaam(Versie, Postfix, 'C', null);
            String tmpFileFullPath = DhDbFiler.PathCombine(FilePad, tmpFilenaam);

            // Five placeholders plus one make the 6 table entries filled below: segments 2, 3, 4
            // and 5, the closing info (254) and the end (255).
            List<DhDbBinFileSegmentInfo> BestandInhoudsOpgave = MaakDummyBinFileInhoud(5);
            DateTime TimingBegin;
            TimeSpan DhDbTimerMSecBinWrite;

            try // output bestand beveiligen tegen een exception lastig
            {
                // FileMode.Create truncates an existing file with the same name. FileShare.None
                // locks the file for the duration of the write.
                FSt = new FileStream(tmpFileFullPath, FileMode.Create, FileAccess.Write, FileShare.None,
                    BINFILE_BUFFERSIZE, FileOptions.SequentialScan);

                BinW = new BinaryWriter(FSt, BINFILE_ENCODING);
                // Writes the placeholder table only to reserve its space. The real start addresses
                // are known only after all segments are written.
                BinFileWriteInhoudsopgave(BinW, BestandInhoudsOpgave);

                // segment 2: meta-informatie over deze binfile
                BestandInhoudsOpgave[0].ZetData(2, FSt.Position);
                // Meta info records the version and type C. The closing block reuses its FileId,
                // which ties the start and end of the file together.
                DhDbBinFileMetaInfo BinFileMetaInfo = new DhDbBinFileMetaInfo();
                BinFileMetaInfo.Versie = Versie;
                BinFileMetaInfo.FileType = 'C';
                BinFileMetaInfo.Aanvullen();
                BinFileMetaInfo.BinWrite(BinW, true);
                BinFileMetaInfo.LogPrint("Schrijf binaire file");

                // segment 3: ruimte voor de boekhouding, later ingevuld
                BestandInhoudsOpgave[1].ZetData(3, FSt.Position);
                // Each segment begins with its id byte, matching the id recorded in the table.
                BinW.Write((byte)3);
                // Reserves space for the accounting; the real values are written over it later,
                // once everything has been counted.
                DhDbBinFileBoekhouding.BinWriteDummy(BinW);

                // segment 4: disc-deel van de algobjecten
                BestandInhoudsOpgave[2].ZetData(4, FSt.Position);
                // Hash positions for unsearchable properties are stored relative to the start of
                // the disc segment, so this offset must be set before the segment is written.
                EigenschapSet.OnzoekbareEigenschapHashFilePosOffset = BestandInhoudsOpgave[2].StartAdres;
                BinW.Write((byte)4);
                // The same sorted list is used for the disc part here and the memory part in
                // segment 5, so both parts list the objects in the same order.
                List<DhDbAlgObjectRec> AOList = AlgObjectSet.GeefGesorteerdeAlgObjLijst();
                TimingBegin = DateTime.Now;
                AlgObjectSet.BinWrite(BinW, false, AOList);
                // The timer adds the write time of segment 4 and the write time of segment 5; time
                // spent elsewhere is left out.
                DhDbTimerMSecBinWrite = DateTime.Now - TimingBegin;

                // segment 5: overige memory-data
                BestandInhoudsOpgave[3].ZetData(5, FSt.Position);
                BinW.Write((byte)5);
                DateTime TStartWr = DateTime.Now;
                // The hash control info is written first in segment 5, before the globals, items,
                // algobjects, clusters and NL-SfB admin. A reader has to read them back in this
                // order.
                EigenschapSet.BinWriteStatischeOnzEigHashControlInfo(BinW);
                DhDbBinFileGlobals BFInf = new DhDbBinFileGlobals(this);
                BFInf.BinWrite(BinW);

                ItemSet.BinWrite(BinW);

                AlgObjectSet.BinWrite(BinW, true, AOList);
                // Dropping the list lets the sorted copy be collected before the rest of the file
                // is written.
                AOList = null;

                AlgObjectClusterSet.BinWrite(BinW);

                NlsfbAdmin.BinWrite(BinW);

                DhDbTimerMSecBinWrite += DateTime.Now - TStartWr;

                // slot-informatie over deze binfile
                BestandInhoudsOpgave[4].ZetData(254, FSt.Position);
                // The closing block carries only the FileId of the opening meta info.
                new DhDbBinFileMetaInfo() { FileId = BinFileMetaInfo.FileId }.BinWrite(BinW, false);

                // Eind-blok data
                Int64 EindBlok = FSt.Position;
                // The end address is the total file length and also marks where the last real
                // segment stops.
                BestandInhoudsOpgave[5].ZetData(255, EindBlok);
                // Overwrites the placeholder table at position 0 with the real addresses. This
                // works because the list has the same entries as the placeholder list.
                BinFileWriteInhoudsopgave(BinW, BestandInhoudsOpgave);

                BinFileTraceInhoudsopgave(BestandInhoudsOpgave, "Binaire file");

               // Runs after the real addresses are known, because the check needs the end of the
               // disc segment.
               BinFileValideerInhoudsopgaveDiscDbSegment(BestandInhoudsOpgave, "Binaire file");

                // Skips segment 3's id byte and overwrites the reserved dummy with the real
                // accounting. This relies on the dummy taking the same space as the real data.
                FSt.Position = BestandInhoudsOpgave[1].StartAdres + 1; // Ga verder na de SegmentId(=MarkId)
                OutputBinFileBoekhouding.BinWrite(BinW);

                // Validmarker terugzetten
                BinFileRewriteValidMarker(BinW);

                DhDbLog.LogTrace("MDBPMAN_BINWRI_FILELEN", DhDbLogSeverity.Faseinfo, "Nieuwe file heeft lengte " + EindBlok.ToString());

                // Compares the counts gathered while writing with the filled memory partition,
                // after the file itself is complete.
                OutputBinFileBoekhouding.CheckMetVullingMemDb(true, this);

            } // try
            catch (Exception Exc) 
            {
                // Any failure while writing is wrapped in a single DhDbException, with the
                // original exception kept as its inner exception.
                throw new DhDbException("MDBPMAN_BINWRI_EXCEP", DhDbLogSeverity.Wng1, "Schrijven van binaire file faalt", Exc);
            } // catch
            finally
            {
                // The writer and then the stream are closed whether writing succeeded or failed,
                // so the file handle is always released.
                if (BinW != null)
                {
                    BinW.Close();
                }
                if (FSt != null)
                {
                    FSt.Close();
                } //if
                // Clears the accounting field, so no later write uses the accounting of this file.
                OutputBinFileBoekhouding = null; // Onttrekken aan binwrite

            } // try - catch

            // Reached only after a successful write, because the catch block rethrows. It logs the
            // measured segment write time together with the start time of segment 4.
            DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.MaakCBinFile, null, TimingBegin, DhDbTimerMSecBinWrite, tmpFileFullPath, null, -1);


            // Na het wegschrijven wordt deze binaire file meteen weer ingelezen
            BinReadIntern(FilePad, Versie, Postfix, true, true, false);

            DhDbLog.LogTrace("MDBPMAN_BINWRI_END", DhDbLogSeverity.Trace, "Klaar schrijven MemoryDbp naar binaire file");
                
        } // BinWriteIntern

        #endregion

        #endregion
    } // class DhDbMemDbpManager
} // DhDbData.MemoryDb
