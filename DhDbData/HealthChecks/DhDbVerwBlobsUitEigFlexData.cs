/*
 * Scans every in-memory property whose FlexData holds a Blob attribute and checks the tag
 * structure around it. When the static switch VERWIJDER_REPAREERBARE_EIGBLOBS is on, it also
 * removes the stored value from the matching database row. VerwijderBlobsUitEigenschapFlexData
 * drives the scan: VindFlexDataTag requires each tag exactly once, and CheckTagVolgorde requires
 * their order. Records that pass both checks and the value check go to
 * VerwijderWaardeUitEigFlexdata, which cuts the value out and passes the new text to
 * VervangEigFlexdata for a parameterized UPDATE. Errors add up in the caller's AantError, and once
 * a row has been changed ForceerCrash is set.
 */
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;


namespace DhDbData.HealthChecks
{

    /// <summary>
    /// Keeps no state besides HC; all counters live in locals or in the ref arguments of the entry
    /// method.
    /// </summary>
    internal class DhDbVerwBlobsUitEigFlexData
    {

        #region Properties
        /// <summary>
        /// Supplies MemDbpManager, whose partition and property set the check reads.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;
        #endregion


        #region Constructors
        internal DhDbVerwBlobsUitEigFlexData(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }
        #endregion


        #region HC-interface
        /// <summary>
        /// Runs in check-only mode or in fix mode, chosen by a static switch. Every structural
        /// problem adds one to AantError and logs a CriticalError but does not stop the loop; only
        /// the guards at the top and a failed UPDATE throw.
        /// </summary>
        internal void VerwijderBlobsUitEigenschapFlexData(string HcNaam, DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo)
        {
            // This guard runs before the mode is known, so even a check-only run refuses a
            // read-only partition.
            if (HC.MemDbpManager.DBPartitie.MagAlleenLezen)
            {
                throw new DhDbException("VWBLBUEFD_VERWBLOBS_MEMDBRO", DhDbLogSeverity.FatalError,
                    "Functie mag niet als DBP is ReadOnly");
            }

            // True means fix mode: reparable records are written to a log file and their database
            // rows are updated.
            bool BlobKiller = DhDbOpdrachtHealthCheck.VERWIJDER_REPAREERBARE_EIGBLOBS;
            
            // These guards apply only in fix mode, because check-only mode never writes to the
            // database.
            if (BlobKiller)
            {
                if (DB.IsBinFile)
                {
                    throw new DhDbException("VWBLBUEFD_VERWBLOBS_KILBLMAGBNF", DhDbLogSeverity.FatalError,
                        "Mag eigenschap-blobs niet verwijderen als Database is BinFile");
                }

                HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();

                if (DB.IsConnectieNaarTijdelijkDb)
                {
                    throw new DhDbException("VWBLBUEFD_VERWBLOBS_KILBLMAGKOP", DhDbLogSeverity.FatalError,
                        "Mag eigenschap-blobs niet verwijderen uit kopie van echte Database");
                }
            }

            if (BlobKiller)
            {
                DhDbLog.LogTrace("VWBLBUEFD_VERWBLOBS_PLAN1", DhDbLogSeverity.MsgOnly,
                    "Zal blobs uit eigenschappen verwijderen");
            }
            else
            {
                DhDbLog.LogTrace("VWBLBUEFD_VERWBLOBS_PLAN0", DhDbLogSeverity.MsgOnly,
                    "Zal eigenschappen checken op blobs zonder iets te wijzigen");
            }

            // Sets the database kind in the SQL builder before VervangEigFlexdata adds its
            // parameters through DhDbSqlBouwer.
            DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);

            int AantBlob = 0;
            int AantFlexDataFixed = 0;

            // Both stay null in check-only mode; sw is only written when BlobKiller is true, so
            // the null writer is never touched.
            string splitter = null;
            StreamWriter sw = null;
            if (BlobKiller)
            {
                // A line of 80 '=' characters that separates the records in the log file.
                splitter = string.Empty.PadRight(80, '=');
                // Passing false overwrites any earlier BlobKillerLog.txt, so the file only holds
                // the records of this run.
                sw = new StreamWriter(DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), "BlobKillerLog.txt"), false,
                    Encoding.Default);
            }

            try
            {
            foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> EigPair in HC.MemDbpManager.EigenschapSet.DHash)
            {
                // The tag lengths are passed to VindFlexDataTag, which starts its search for a
                // second occurrence right after the first one.
                int BlobTagLen = " Blob=".Length;
                int WaardeTagLen = "<Waarde>".Length;
                int EndWaardeTagLen = "</Waarde>".Length;
                int MethodeTagLen = "<Methode>".Length;
                int GeometryTagLen = "<DhGeometrie.DhGeGeometrie ".Length;
                int DocumentTagLen = "<Document>".Length;
                int DHGeometryTagLen = "<DhGeometrie.DhGeDocument ".Length;
                int FileNameTagLen = " BestandsNaam=".Length;
                int EndDhGeometrietagLen = "</DhGeometrie.DhGeDocument>".Length;
                int EndDocumentTagLen = "</Document>".Length;
                int EndMethodeTagLen = "</Methode>".Length;

                DhDbEigenschapRec Rec = EigPair.Value;

                string FlexData = Rec.FlexData;

                // The leading space means only a Blob attribute inside a tag counts; properties
                // without it are skipped and not counted.
                if (FlexData.IndexOf(" Blob=") >= 0)
                {
                    AantBlob += 1;
                    // The head entries of both link queues give the owning object and item, which
                    // make up the property name used in every log line.
                    DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)Rec.QHoortBijAlgObject.QHead.Data;
                    DhDbItemRec ItRec = (DhDbItemRec)Rec.QHoortBijItem.QHead.Data;
                    string EigNaam = AoRec.MaakAlgObjStr() + ItRec.MaakItemStr();

                    // A property may have a Methode block with or without a DhGeDocument inside
                    // it; a DhGeDocument without a Methode block fails the assertion.
                    bool HasMethodeTags = FlexData.IndexOf("<Methode>") >= 0;
                    bool HasDhGeometrieTags = FlexData.IndexOf("<DhGeometrie.DhGeDocument ") >= 0;
                    if (!HasMethodeTags)
                    {
                        DhDbLog.LogAssert(!HasDhGeometrieTags, "VWBLBUEFD_VERWBLOBS_GDOCZONDMETH");
                    }

                    int WaardeTagPos = -1;
                    int GeometryTagPos = -1;
                    int BlobTagPos = -1;
                    int EndWaardeTagPos = -1;
                    int MethodeTagPos = -1;
                    int DocumentTagPos = -1;
                    int DhGeometryTagPos = -1;
                    int FileNameTagPos = -1;
                    int EndDhGeometryTagPos = -1;
                    int EndDocumentTagPos = -1;
                    int EndMethodeTagPos = -1;

                    // The && chain stops at the first tag that is missing or repeated, so each
                    // property logs at most one tag error. Optional tags are skipped when their
                    // flag is false, and their positions then stay -1.
                    if (VindFlexDataTag(FlexData, "<Waarde>", WaardeTagLen, EigNaam, out WaardeTagPos, ref AantError)
                        && VindFlexDataTag(FlexData, "<DhGeometrie.DhGeGeometrie ", GeometryTagLen, EigNaam, out GeometryTagPos, ref AantError)
                        && VindFlexDataTag(FlexData, " Blob=", BlobTagLen, EigNaam, out BlobTagPos, ref AantError)
                        && VindFlexDataTag(FlexData, "</Waarde>", EndWaardeTagLen, EigNaam, out EndWaardeTagPos, ref AantError)
                        && (!HasMethodeTags || VindFlexDataTag(FlexData, "<Methode>", MethodeTagLen, EigNaam, out MethodeTagPos, ref AantError))
                        && (!HasMethodeTags || VindFlexDataTag(FlexData, "<Document>", DocumentTagLen, EigNaam, out DocumentTagPos, ref AantError))
                        && (!HasDhGeometrieTags || VindFlexDataTag(FlexData, "<DhGeometrie.DhGeDocument ", DHGeometryTagLen, EigNaam, out DhGeometryTagPos, ref AantError))
                        && (!HasMethodeTags || VindFlexDataTag(FlexData, " BestandsNaam=", FileNameTagLen, EigNaam, out FileNameTagPos, ref AantError))
                        && (!HasDhGeometrieTags || VindFlexDataTag(FlexData, "</DhGeometrie.DhGeDocument>", EndDhGeometrietagLen, EigNaam, out EndDhGeometryTagPos, ref AantError))
                        && (!HasMethodeTags || VindFlexDataTag(FlexData, "</Document>", EndDocumentTagLen, EigNaam, out EndDocumentTagPos, ref AantError))
                        && (!HasMethodeTags || VindFlexDataTag(FlexData, "</Methode>", EndMethodeTagLen, EigNaam, out EndMethodeTagPos, ref AantError)))
                    {

                        // Checks the fixed order Waarde, DhGeGeometrie, Blob, /Waarde, followed by
                        // Methode when present. The first wrong pair logs its error and ends the
                        // chain.
                        if (CheckTagVolgorde(WaardeTagPos, GeometryTagPos, "<Waarde>", "<DhGeometrie.DhGeGeometrie ", EigNaam, ref AantError)
                            && CheckTagVolgorde(GeometryTagPos, BlobTagPos, "<DhGeometrie.DhGeGeometrie ", " Blob=", EigNaam, ref AantError)
                            && CheckTagVolgorde(BlobTagPos, EndWaardeTagPos, " Blob=", "</Waarde>", EigNaam, ref AantError)
                            && (!HasMethodeTags
                            || CheckTagVolgorde(EndWaardeTagPos, MethodeTagPos, "</Waarde>", "<Methode>", EigNaam, ref AantError)
                            ))
                        {
                            // With a DhGeDocument the inner order is Methode, Document,
                            // DhGeDocument, BestandsNaam, /DhGeDocument, /Document, /Methode.
                            // Without one it is Methode, Document, BestandsNaam, /Document,
                            // /Methode. Records without Methode tags skip this test and go
                            // straight to the value check.
                            if (HasMethodeTags
                                && (!CheckTagVolgorde(MethodeTagPos, DocumentTagPos, "<Methode>", "<Document>", EigNaam, ref AantError)
                                || (HasDhGeometrieTags
                                    && !CheckTagVolgorde(DocumentTagPos, DhGeometryTagPos, "<Document>", "<DhGeometrie.DhGeDocument ", EigNaam, ref AantError))
                                || (!HasDhGeometrieTags
                                    && !CheckTagVolgorde(DocumentTagPos, FileNameTagPos, "<Document>", " BestandsNaam=", EigNaam, ref AantError))
                                || (HasDhGeometrieTags
                                    && !CheckTagVolgorde(DhGeometryTagPos, FileNameTagPos, "<DhGeometrie.DhGeDocument ", " BestandsNaam=", EigNaam, ref AantError))
                                || (HasDhGeometrieTags
                                    && !CheckTagVolgorde(FileNameTagPos, EndDhGeometryTagPos, " BestandsNaam=", "</DhGeometrie.DhGeDocument>", EigNaam, ref AantError))
                                || (!HasDhGeometrieTags
                                    && !CheckTagVolgorde(FileNameTagPos, EndDocumentTagPos, " BestandsNaam=", "</Document>", EigNaam, ref AantError))
                                || (HasDhGeometrieTags
                                    && !CheckTagVolgorde(EndDhGeometryTagPos, EndDocumentTagPos, "</DhGeometrie.DhGeDocument>", "</Document>", EigNaam, ref AantError))
                                || !CheckTagVolgorde(EndDocumentTagPos, EndMethodeTagPos, "</Document>", "</Methode>", EigNaam, ref AantError)))
                            {
                                //volgorde fout, al gelogd
                            }
                            else
                            {
                                // A valid blob record must have exactly the placeholder text as
                                // its Waarde; null and any other text are each counted as one
                                // error.
                                if (Rec.Waarde == null)
                                {
                                    AantError += 1;
                                    DhDbLog.LogError("VWBLBUEFD_VERWBLOBS_WRDLOK", DhDbLogSeverity.CriticalError,
                                        EigNaam + " heeft geen waarde");
                                }
                                else if (Rec.Waarde != "<speciale viewer nodig>")
                                {
                                    AantError += 1;
                                    DhDbLog.LogError("VWBLBUEFD_VERWBLOBS_WRDSPCVIEWN", DhDbLogSeverity.CriticalError,
                                        EigNaam + " heeft niet de speciale waarde");
                                }
                                else
                                {
                                    // Only records with both a Methode and a DhGeDocument block
                                    // are repaired. The others can only be dumped below.
                                    if (BlobKiller && HasMethodeTags && HasDhGeometrieTags)
                                    {
                                        // Writes seven lines per record: a 1-based sequence
                                        // number, the name, both ids, the value, the unchanged
                                        // FlexData and the separator. It writes them before the
                                        // update, so the log keeps the text as it was.
                                        sw.WriteLine(AantFlexDataFixed + 1);
                                        sw.WriteLine(EigNaam);
                                        sw.WriteLine(AoRec.Id.ToString());
                                        sw.WriteLine(ItRec.Id.ToString());
                                        sw.WriteLine(Rec.Waarde);
                                        sw.WriteLine(Rec.FlexData);
                                        sw.WriteLine(splitter);

                                        // Increments AantFlexDataFixed, so the next record in the
                                        // log gets the next number.
                                        VerwijderWaardeUitEigFlexdata(Rec, ref AantFlexDataFixed, DB, Command);
                                    }

                                    // Records that pass every check but lack one of the two blocks
                                    // are traced, with a shortened FlexData, when this static
                                    // switch is on.
                                    if (DhDbOpdrachtHealthCheck.LOG_NIETREPAREERBARE_EIGBLOBS)
                                    {
                                        if (!HasDhGeometrieTags || !HasMethodeTags)
                                        {
                                            DhDbLog.QTrace(EigNaam);
                                            TempDumpStukFlexData(FlexData, "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            }
            finally
            {
            // sw is null in check-only mode. It is closed as well when an exception leaves the
            // loop early.
            if (sw != null)
            {
                sw.Close();
            }
            }

            // After one or more rows have been changed, the run logs a CriticalError with the
            // count and asks the caller to stop through ForceerCrash.
            if (AantFlexDataFixed > 0)
            {
                DhDbLog.LogError("VWBLBUEFD_VERWBLOBS_STOP", DhDbLogSeverity.CriticalError,
                    "Healtcheck: " + HcNaam
                    + " stopt programma wegens fixen database: #fixen=" + AantFlexDataFixed.ToString());
                ForceerCrash = true;
            }

            // Replaces any earlier content; for example, 3 blob properties with 1 fix give
            // ",#Blobs=3,#Fixen=1".
            ExtraLogInfo = ",#Blobs=" + AantBlob.ToString() + ",#Fixen=" + AantFlexDataFixed.ToString();
        }

        /// <summary>
        /// Returns true only when Tag occurs exactly once. When it is missing, Pos is -1; when it
        /// occurs twice, Pos stays at the first hit. Both failures add one error.
        /// </summary>
        bool VindFlexDataTag(string FlexData, string Tag, int TagLen, string EigNaam, out int Pos, ref int AantError)
        {
            Pos = FlexData.IndexOf(Tag);
            if (Pos < 0)
            {
                AantError += 1;
                DhDbLog.LogError("VWBLBUEFD_VINDFLXTAG_TAG", DhDbLogSeverity.CriticalError,
                    "Tag [" + Tag + "] komt niet voor in " + EigNaam);
                return false;
            }
            // Searching from Pos + TagLen finds a second occurrence. For example, with
            // "<Waarde>a<Waarde>", Pos is 0, the search starts at 8 and finds 9.
            if (FlexData.IndexOf(Tag, Pos + TagLen) >= 0)
            {
                AantError += 1;
                DhDbLog.LogError("VWBLBUEFD_VINDFLXTAG_TAG2", DhDbLogSeverity.CriticalError,
                    "Tag [" + Tag + "] komt meermaals voor in " + EigNaam);
                return false;
            }
            //ok
            return true;
        }

        /// <summary>
        /// Fails only when Pos1 lies after Pos2; equal positions pass. Callers pass only positions
        /// of tags that were found, never -1.
        /// </summary>
        bool CheckTagVolgorde(int Pos1, int Pos2, string Tag1, string Tag2, string EigNaam, ref int AantError)
        {
            if (Pos1 > Pos2)
            {
                AantError += 1;
                DhDbLog.LogError("VWBLBUEFD_CHKTAGORDE_VOLGORD", DhDbLogSeverity.CriticalError,
                    "Tag [" + Tag1 + "] komt pas na tag [" + Tag2 + "] in " + EigNaam);
                return false;
            }
            //ok
            return true;
        }

        /// <summary>
        /// Passing "&lt;Document&gt;" as ErrorTag suppresses the dump; the scan passes an empty
        /// string, so it always dumps.
        /// </summary>
        void TempDumpStukFlexData(string FlexData, string ErrorTag)
        {
            if (ErrorTag == "<Document>")
            {
                return;
            }

            // Drops everything before "</Waarde>" and marks the cut with "..".
            int PosWaardeTailStart = FlexData.IndexOf("</Waarde>");
            if (PosWaardeTailStart >= 0)
            {
                FlexData = ".." + FlexData.Substring(PosWaardeTailStart);
            }

            int PosMapStart = FlexData.IndexOf("<Mapping>");
            int PosMapEnd = FlexData.IndexOf("</Mapping>");
            if (PosMapStart >= 0 && PosMapEnd > PosMapStart)
            {
                // Adding 9, the length of "<Mapping>", keeps the opening tag and replaces the
                // content. For example, "<Mapping>abc</Mapping>" becomes "<Mapping>..</Mapping>".
                FlexData = FlexData.Substring(0, PosMapStart + 9) + ".." + FlexData.Substring(PosMapEnd);
            }

            int PosVarsStart = FlexData.IndexOf("<Variabelen>");
            int PosVarsEnd = FlexData.IndexOf("</Variabelen>");
            if (PosVarsStart >= 0 && PosVarsEnd > PosVarsStart)
            {
                // Adding 12, the length of "<Variabelen>", collapses that block the same way. It
                // works on the string already shortened above.
                FlexData = FlexData.Substring(0, PosVarsStart + 12) + ".." + FlexData.Substring(PosVarsEnd);
            }

            // Limits the trace to 1500 characters after the blocks have been collapsed.
            if (FlexData.Length > 1500)
            {
                FlexData = FlexData.Substring(0, 1500);
            }
            DhDbLog.QTrace(FlexData);
        }

        /// <summary>
        /// Removes the value range from the record's FlexData and writes the result to the
        /// database. The record's own FlexData is passed in but is not assigned here.
        /// </summary>
        void VerwijderWaardeUitEigFlexdata(DhDbEigenschapRec EigRec, ref int AantFlexDataFixed, DhDbKluisDatabase DB,
            DbCommand Command)
        {
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
            DhDbItemRec ItRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
            string EigKeyStr = "[" + AoRec.Id.ToString() + "|" + ItRec.Id.ToString() + "]";
            string EigNaam = AoRec.MaakAlgObjStrMetType() + ItRec.MaakItemStr();
            DhDbLog.LogTrace("VWBLBUEFD_VERWWRD_VERWY", DhDbLogSeverity.MsgOnly,
                "Waarde in eigflexdata verwijderen: " + EigKeyStr + EigNaam);

            int Pos, Len;
            // Pos and Len mark the range to cut out. For example, "abcdef" with Pos 2 and Len 3
            // gives "abf"; a range past the end makes Substring throw ArgumentOutOfRangeException.
            EigRec.GeefWaardePositieInFlexdata(out Pos, out Len, true);
            DhDbLog.LogAssert(Pos > 0, "VWBLBUEFD_VERWWRD_POS");
            DhDbLog.LogAssert(Len > 0, "VWBLBUEFD_VERWWRD_LEN");
            string NewFlexData = EigRec.FlexData.Substring(0, Pos) + EigRec.FlexData.Substring(Pos + Len);
            VervangEigFlexdata(EigRec, NewFlexData, ref AantFlexDataFixed, DB, Command);

        }

        /// <summary>
        /// Updates the FlexData of the single row whose two key fields match the owner and item
        /// ids. Command is reused for every record, which is why its parameters are cleared first.
        /// </summary>
        void VervangEigFlexdata(DhDbEigenschapRec EigRec, string NewFlexData, ref int AantFlexdataFixed, DhDbKluisDatabase DB,
            DbCommand Command)
        {
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
            DhDbItemRec ItRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
            string KeyStr = AoRec.Id.ToString() + "|" + ItRec.Id.ToString();

            // The table and its fields are looked up by position in the data model, so reordering
            // the model changes which columns this UPDATE touches.
            DhDbTabel TblEig = DhDbDataManager.DataModel().Tabellen[6];
            DhDbVeld FldEigKA = TblEig.Velden[0];
            DhDbVeld FldEigKI = TblEig.Velden[1];
            DhDbVeld FldFlexData = TblEig.Velden[12];

            // Produces SQL like "UPDATE [T] SET F=@F WHERE A=@A AND B=@B;". Only the names come
            // from the model; all values go in as parameters.
            Command.CommandText = "UPDATE [" + TblEig.Naam + "] SET "
                + FldFlexData.Naam + "=@" + FldFlexData.Naam + " WHERE "
                + FldEigKA.Naam + "=@" + FldEigKA.Naam + " AND " + FldEigKI.Naam + "=@" + FldEigKI.Naam + ";";
            Command.Parameters.Clear();
            // An empty result is stored as null rather than as an empty string.
            if (NewFlexData == string.Empty)
            {
                NewFlexData = null;

            }
            DhDbSqlBouwer.ParameterToevoegen(Command, FldFlexData, NewFlexData);

            object OwnIdObj = DhDbDataManager.GuidToObject(AoRec.Id, false, "HC-VWBLBUEFD-AoId");
            DhDbSqlBouwer.ParameterToevoegen(Command, FldEigKA, OwnIdObj);
            object ItIdObj = DhDbDataManager.GuidToObject(ItRec.Id, false, "HC-VWBLBUEFD-ItemId");
            DhDbSqlBouwer.ParameterToevoegen(Command, FldEigKI, ItIdObj);

            // The counter goes up before the query runs, but a failed query throws, so the caller
            // never sees a count with a failed update in it.
            AantFlexdataFixed += 1;

            int NrRec = DB.QueryNietLees(Command);
            // The key must match exactly one row; zero rows and several rows throw FatalErrorCrash
            // exceptions with separate codes.
            if (NrRec != 1)
            {
                if (NrRec == 0)
                {
                    throw new DhDbException("VWBLBUEFD_VERVFLEXD_QOUTAANT0", DhDbLogSeverity.FatalErrorCrash,
                        "Wijzigen eigenschap faalt: " + KeyStr);
                }
                throw new DhDbException("VWBLBUEFD_VERVFLEXD_QOUTAANT", DhDbLogSeverity.FatalErrorCrash,
                    "Wijzigen eigenschap faalt: " + KeyStr + ", #rec=" + NrRec.ToString());
            }
        }

        /// <summary>
        /// Reduces a "&lt;DhObject.DhItemEigenschap&gt;" block to the opening tags of its direct
        /// child blocks, without attributes or content. For example,
        /// "&lt;DhObject.DhItemEigenschap&gt;&lt;A
        /// x=1&gt;..&lt;/A&gt;&lt;B&gt;&lt;/B&gt;&lt;/DhObject.DhItemEigenschap&gt;" gives
        /// "&lt;A&gt;&lt;B&gt;".
        /// </summary>
        string TempStripHtmlInBlokken(string Input)
        {
            string Tag;
            string MidPart;
            string TailPart;
            string Result = string.Empty;

            TempStripBlokHtml(Input, out Tag, out MidPart, out TailPart);
            DhDbLog.LogAssert(Tag == "<DhObject.DhItemEigenschap>", "VWBLBUEFD_TMPSTRHTMLBL_TAGERR");
            // The outer block must make up the whole input; nothing may follow its close tag.
            DhDbLog.LogAssert(TailPart.Length == 0, "VWBLBUEFD_TMPSTRHTMLBL_TAILERR");
            Input = MidPart;
            // Each pass removes one child block; the next block must start right away with '<',
            // since TempStripBlokHtml asserts this.
            while (Input.Length > 0)
            {
                TempStripBlokHtml(Input, out Tag, out MidPart, out TailPart);
                Result += Tag;
                Input = TailPart;
            }
            return Result;
        }

        /// <summary>
        /// Splits Input into its first block and the rest. The tag name ends at the first space.
        /// The close tag is the first "&lt;/name&gt;" after the opening tag, and Tag is returned
        /// without attributes.
        /// </summary>
        void TempStripBlokHtml(string Input, out string Tag, out string MidPart, out string TailPart)
        {
            int PosTagOpen = Input.IndexOf('<');
            int PosTagClose = Input.IndexOf('>');
            DhDbLog.LogAssert(PosTagOpen == 0, "VWBLBUEFD_TMPSTRBLH_POS1");
            DhDbLog.LogAssert(PosTagClose > 0, "VWBLBUEFD_TMPSTRBLH_POS2");

            string OpenTagPart = Input.Substring(1, PosTagClose - 1);
            int PosAttropt = OpenTagPart.IndexOf(' ');
            string Tagname;
            if (PosAttropt < 0)
            {
                Tagname = OpenTagPart;
            }
            else
            {
                Tagname = OpenTagPart.Substring(0, PosAttropt);
            }
            string CloseTag = "</" + Tagname + ">";
            int CloseTagLen = CloseTag.Length;
            int PosMidEnd = Input.IndexOf(CloseTag, PosTagClose + 1);
            DhDbLog.LogAssert(PosMidEnd > 0, "VWBLBUEFD_TMPSTRBLH_POS4");

            Tag = "<" + Tagname + ">";
            // For example, "<B k=1>xy</B><C></C>" gives PosTagClose 6, Tagname "B", PosMidEnd 9,
            // MidPart "xy" and TailPart "<C></C>".
            MidPart = Input.Substring(PosTagClose + 1, PosMidEnd - PosTagClose - 1);
            TailPart = Input.Substring(PosMidEnd + CloseTagLen);
        }
        #endregion

    }
}
