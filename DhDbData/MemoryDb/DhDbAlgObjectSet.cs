/*
 * Keeps the in-memory set of AlgObject records for one partition and maintains their lookups: a
 * dictionary by Id, a dictionary by Tid for multi-partition databases, and a VolgNr index split
 * between a dense array for low numbers and a dictionary for the rest. Records arrive in bulk from
 * SQL Server CE or from a binary file, where each VolgNr is only counted and MaakVolgNrIndex
 * builds the index afterwards, or one at a time through the user methods, which index at once.
 * Changes follow a verify-then-apply pattern: each Verifieer method checks the rules and returns
 * the existing record, and the matching DoorUser method then changes the record and the indexes.
 * Writing, building and applying difference files compare records by ascending Id, merging two
 * sorted streams. Related records hang off each AlgObject record in circular queues whose head
 * carries that record.
 */
namespace DhDbData.MemoryDb
{
    #region Using-verklaringen
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlServerCe;
    using DorviNo;
    using ValleZa;
    using LorsaLin;
    using DhDbData.Opdrachten;
    using DhDbData.Opdrachten.AlgObject;
    #endregion // Using-verklaringen

    /// <summary>
    /// Verzameling van de AlgObject-records in de MemoryDb, geindexeerd op Id, Tid en VolgNr.
    /// </summary>
    internal class DhDbAlgObjectSet
    {
        #region Members
        /// <summary>
        /// Hashing via sleutelveld Id.
        /// </summary>
        internal Dictionary<System.Guid, DhDbAlgObjectRec> DHash;

        /// <summary>
        /// Hashing via sleutelveld Tid.
        /// </summary>
        internal Dictionary<System.Guid, DhDbAlgObjectRec> TidDHash;

        /// <summary>
        /// Hash voor AlgObject-VolgNr's > MaxVolgNrInAlgObjectArray.
        /// </summary>
        private Dictionary<uint, DhDbAlgObjectRec> VolgNrHash;

        /// <summary>
        /// Array voor AlgObject-VolgNr's <= MaxVolgNrInAlgObjectArray.
        /// </summary>
        private DhDbAlgObjectRec[] AlgObjectArray;
        /// <summary>
        /// Number of records whose VolgNr belongs in the array. During loading it only counts
        /// candidates. MaakVolgNrIndex moves this count into AantalInVolgNrHash when the array
        /// would be too sparse, and direct adds and removals keep it in step afterwards.
        /// </summary>
        private UInt32 AantalInAlgObjectArray;
        /// <summary>
        /// Number of records whose VolgNr lives in VolgNrHash. MaakVolgNrIndex uses it as the
        /// initial capacity of that dictionary, and user adds and removals raise and lower it.
        /// </summary>
        private UInt32 AantalInVolgNrHash;
        /// <summary>
        /// While records are being counted, this rises to the largest VolgNr seen that is not above
        /// the high-water mark. Every VolgNr from 1 up to this value is looked up in the array
        /// only, so a nonzero value requires AlgObjectArray to exist.
        /// </summary>
        private UInt32 MaxVolgNrInAlgObjectArray;   // Hoogste VolgNr in AlgObjectArray; 0 indien geen array wordt gebruikt

        /// <summary>
        /// Must be set before records are counted into the indexes. A VolgNr at or below it counts
        /// as an array candidate, and anything above it counts for the hash.
        /// </summary>
        private UInt32 mVolgNrHwm;                  // Volgnr t/m welke AlgObjecten ooit in deze Db zijn aangemaakt
        /// <summary>
        /// Set by Init and cleared by Reset. Nearly every operation asserts that it is set, and
        /// Init asserts that it is still false, so the indexes are not built twice without a Reset
        /// in between.
        /// </summary>
        private bool Geinitialiseerd;
        /// <summary>
        /// Supplies the partition settings (multi-partition flag, CYLEBEX presence, partition id),
        /// the class and type sets, the model-info holder, the output bookkeeping and the log tags
        /// used throughout the set.
        /// </summary>
        internal DhDbMemDbpManager MemDbpManager;

        /// <summary>
        /// Bestandsposities van Eigenschappen, gebruikt bij het verwerken van een verschilfile.
        /// </summary>
        internal static List<UInt32> OnzoekbareEigFilePosities = null;
        /// <summary>
        /// Static, so it is shared by every instance. BinVerwerkVerschilFile resets it to zero
        /// whenever it creates or drops the position list.
        /// </summary>
        internal static int OnzoekbareEigFilePositiesIndex = 0;
        #endregion // Members


        #region Public Methods

        static DhDbAlgObjectSet()
        {
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MemDbpManager">Partitiemanager.</param>
        internal DhDbAlgObjectSet(DhDbMemDbpManager MemDbpManager)
        {
            // Only the manager is stored here. The dictionaries stay null until Init runs, so Init
            // must come before any add or lookup.
            this.MemDbpManager = MemDbpManager;
        }

        /// <summary>
        /// Vult de DhDbAlgObjectSet met AlgObjecten uit de gegeven tabel
        /// binnen de Sql Server database.
        /// </summary>
        /// <param name="DataModelTabellen">Tabellen van het datamodel; de eerste is de AlgObject-tabel.</param>
        /// <param name="TijdStats">De klokken die hier worden geinitialiseerd en zullen draaien.</param>
        /// <param name="DB">De database.</param>
        /// <param name="Command">SqlCeCommand object om de gegevens op te halen.</param>
        internal void LeesTabelInUitSqlServerCe(
            List<DhDbTabel>              DataModelTabellen,
            AldeRenTijdStatistiek           TijdStats,
            DhDbKluisDatabase DB,
            SqlCeCommand                 Command)
        {
            // Starts the "AlgObject" clock at zero records. Further ticks follow every
            // AantalKlokken records, with a last tick after the loop.
            TijdStats.Add("AlgObject", 0);
            bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
            DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = DB.DbSoort;
            // Only the first table of the data model is read here. In a multi-partition database
            // its fourth field holds the partition id that filters the rows.
            DhDbTabel Tab        = DataModelTabellen[0];
            string WHERE_clausule = null;

            if (IsMultiPartitieDb)
            {
                // Bij een multipartitiedatabase alleen de records van deze partitie lezen.
                DhDbVeld VeldE       = Tab.Velden[3];
                // The partition id is appended as literal text. The same clause filters both the
                // COUNT and the SELECT below, so the counted and the read rows cover the same
                // partition.
                WHERE_clausule = " WHERE " + VeldE.Naam + "=" + MemDbpManager.HPidStr;
            }

            // Bepaal aantal te lezen AoRecs.
            Command.CommandText = "SELECT COUNT(*) FROM " + Tab.Naam + WHERE_clausule + ";";
            Command.CommandType = CommandType.Text;
            // This count sizes the dictionaries in Init and is the exact number of rows the read
            // loop expects. Fewer or more rows raise fatal errors after the loop.
            int AantalAoRecs    = DB.QueryLeesScalarInt(Command);
            // Init must come before VoegToe, which asserts initialisation. It sizes DHash and, in
            // a multi-partition database, TidDHash to this count.
            Init(AantalAoRecs);
            // The high-water mark is read before any record is added. In counting mode
            // VoegToeAanIndexen compares each VolgNr with it to choose between array and hash.
            VolgNrHwm           = MemDbpManager.VolgNrAdminTabelLeesWaarde(ValleZa.DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject, DB, Command);

            // Number of records between two clock ticks. VolgendeTrace holds the next record count
            // at which a tick is written.
            int AantalKlokken   = DhDbMemDbpManager.BepaalTraceStapVolume(AantalAoRecs);
            int VolgendeTrace   = AantalKlokken;
            
            // Bepaal het SELECT commando
            int AantalRecVelden;
            // Counts the rows read. After the loop it is compared with AantalAoRecs to detect a
            // short or a long table.
            int I = 0;
            Command.CommandType = CommandType.Text;

            // Passed to every record constructor so that it knows whether the row layout includes
            // the CYLEBEX columns.
            bool InclCylebexInfo;
            if (IsMultiPartitieDb)
            {
                if (MemDbpManager.CylebexInfoAanwezig)
                {
                    // Bepaal het te gebruiken SELECT-commando
                    InclCylebexInfo = true;
                    // The full row has 19 fields and, with CYLEBEX info, all of them are read.
                    AantalRecVelden = 19;
                    // With AlgObject.* the columns arrive in table order, and each row is copied
                    // into Velden in that order.
                    Command.CommandText = "SELECT AlgObject.* FROM AlgObject" + WHERE_clausule + ";";
                }
                else
                {
                    InclCylebexInfo = false;
                    // Without CYLEBEX info the explicit column list below has 16 fields; Velden must
                    // match exactly what the record constructor expects.
                    AantalRecVelden = 19 - 3;
                    Command.CommandText = "SELECT "
                        + "Tid,Fid,Pid,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData"
                        + ",BoomouderAlgObjectTid,DefinitieBouwobjectTid,DefinitieBouwobjectXFid,KnijpObjectTid,BCB,CYLEBEX"
                        + " FROM AlgObject" + WHERE_clausule + ";";
                }
            }
            else
            {
                InclCylebexInfo = true;
                // TableDirect reads the whole table; here 17 fields are passed on, with CYLEBEX info
                // included.
                AantalRecVelden = 19 - 2;
                // TableDirect opens the table by name, so no WHERE clause applies. This path is
                // taken only for single-partition databases.
                Command.CommandType = CommandType.TableDirect;
                Command.CommandText = Tab.Naam;
            }

            SqlCeResultSet rs = null;
            try
            {
                // One buffer is reused for every row. GetValues overwrites it before each VoegToe,
                // so each call sees only the values of the current row.
                Object[] Velden = new Object[AantalRecVelden];
                rs = Command.ExecuteResultSet(ResultSetOptions.None);
                while (rs.Read())
                {
                    ++I;
                    if (I > AantalAoRecs)
                        break;

                    // Vul de record met veldwaarden uit de Db
                    rs.GetValues(Velden);
                    // Adds the record in counting mode for the VolgNr index. VolgNrs are only
                    // tallied here and are placed later by MaakVolgNrIndex.
                    VoegToe(Velden, InclCylebexInfo, DbSoort);

                    if (I == VolgendeTrace)
                    {
                        // Ticks at AantalKlokken, 2 × AantalKlokken and so on; with a step of
                        // 1000, a table of 2500 rows ticks at 1000 and 2000 and once more at 2500
                        // after the loop.
                        TijdStats.Add("AlgObject", I);
                        VolgendeTrace += AantalKlokken;
                    }
                }
                // Final tick with the total number of rows read, also when the total is not a
                // multiple of the step.
                TijdStats.Add("AlgObject", I);

            }
            catch (Exception E)
            {
                // Any failure while reading or building records, including exceptions thrown from
                // VoegToe, is rethrown as one fatal error with the original exception inside. The
                // finally block still closes the result set.
                throw new DhDbException("MDBAOBJST_LSTABSSC_RESSETERR", DhDbLogSeverity.Fatal,
                                     DbTagDefault + " Inlezen AlgObjecten faalt", E);
            }

            finally
            {
                if (rs != null)
                {
                    // Close and Dispose run on both the normal and the failure path, but only when
                    // ExecuteResultSet returned a result set.
                    rs.Close();
                    rs.Dispose();
                }
            }

            // Controleer op records te kort.
            if (I < AantalAoRecs)
                throw new DhDbException("MDBAOBJST_LSTABSSC_RECOP", DhDbLogSeverity.Fatal,
                                         DbTagDefault + " Te weinig AlgObject-records gelezen: " + I.ToString() + " ipv " + AantalAoRecs.ToString(), null);

            // Controleer op records te lang.
            if (I > AantalAoRecs)
                throw new DhDbException("MDBAOBJST_LSTABSSC_RECMEER", DhDbLogSeverity.Fatal,
                                         DbTagDefault + " Te veel AlgObject-records gelezen: meer dan " + AantalAoRecs.ToString(), null);

            // Runs only after every row has been counted, because the choice between array and
            // hash depends on the final counts and on the largest VolgNr.
            MaakVolgNrIndex();

            // Runs after all records are in DHash and TidDHash, because a self-reference may point
            // to a record that comes later in the table.
            VulZelfRefs();

            DhDbLog.LogTrace("MDBAOBJST_LSTABSSCE_EIND", DhDbLogSeverity.Statistics, DbTagDefault + " Klaar met vullen Memory-Database met AlgObject-records: " + AantalAoRecs.ToString());
        }


        /// <summary>
        /// AlgObjecten worden na deze initialisatie gevuld via herhaalde aanroepen van methode VoegToe().
        /// </summary>
        /// <param name="AantAlgObjecten">Aantal te lezen AlgObjecten</param>
        internal void Init(Int32 AantAlgObjecten)
        {
            // Asserts that the set is not yet initialised. Reset is the only way back to the
            // uninitialised state.
            DhDbLog.LogAssert(!Geinitialiseerd, "MDBAOBJST_INIT_ALINIT");

            // Only the Id and Tid dictionaries are made here. The VolgNr index is built later by
            // MaakVolgNrIndex, or grows on demand in VoegToeAanIndexen.
            InitialiseerIndexenOpId(AantAlgObjecten);

            Geinitialiseerd = true;
        }

        /// <summary>
        /// Ruimt de indexen op en zet de set terug naar niet-geinitialiseerd.
        /// </summary>
        internal void Reset()
        {
            // Drops every dictionary and the array and zeroes the VolgNr counters and the
            // high-water mark, so a following Init and load start from an empty set.
            RuimIndexenOp();
            Geinitialiseerd = false;
        }

        /// <summary>
        /// Voegt het gegeven AlgObject toe aan de AlgObjectSet.
        /// </summary>
        /// <param name="Velden"> De velden uit de Sql Server database die worden doorgegeven aan de AlgObjectRec-constructor.</param>
        /// <param name="VeldenInclCylebexInfo">Velden met CylebexInfo</param>
        /// <param name="DbSoort">Soort database</param>
        internal void VoegToe(
            Object[] Velden,
            bool VeldenInclCylebexInfo,
            DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            /************************************************************/
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VOTO1_NOINIT");

            // The record constructor decodes the row values according to the CYLEBEX flag and the
            // database kind, and gets this set as its context.
            DhDbAlgObjectRec AlgObjRec = new DhDbAlgObjectRec(Velden, VeldenInclCylebexInfo, this, DbSoort);

            // A ModelInfo record is also handed to the partition globals, so it can be reached
            // there as well as through the indexes.
            if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.ModelInfo)
                MemDbpManager.MemDbpGlobals.BewaarModelInfo(AlgObjRec);

            // Indexed on Id, and on Tid in a multi-partition database, at once, but the VolgNr is
            // only counted. A lookup by VolgNr does not find the record until MaakVolgNrIndex has
            // run.
            VoegToeAanIndexen(AlgObjRec, true, false);
        }

        #region Binaire MemoryDb
        /// <summary>
        /// Vult de DhDbAlgObjectSet met AlgObjecten uit de gegeven binaire file.
        /// </summary>
        /// <param name="BinR">BinairReader met de fileinhoud</param>
        /// <param name="AantAlgObj">Aantal AlgObjecten in de binaire MemoryDb.</param>
        /// <param name="AantAlgObjectMetTechId">Verwacht aantal AlgObjecten met een TechId.</param>
        /// <param name="VoorMemDbSegment">Indien de records voor het MemDb-segment worden gelezen.</param>
        /// <param name="GenereerOnzoekbareEigHash">Indien de records niet aan de indexen worden toegevoegd.</param>
        /// <param name="TijdStats">De klokken die hier worden geinitialiseerd en zullen draaien.</param>
        internal void BinRead(
            BinaryReader       BinR,
            UInt32             AantAlgObj,
            UInt32             AantAlgObjectMetTechId,
            bool               VoorMemDbSegment,
            bool               GenereerOnzoekbareEigHash,
            AldeRenTijdStatistiek TijdStats)
        {
            // Passed by reference to every record constructor. After the loop its value must fit
            // in 32 bits and must equal AantAlgObjectMetTechId.
            UInt64 TechId = 0;
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_BINREA_NOINIT");
            // Reading assumes the binary file carries no property mappings. The same assumption is
            // asserted in BinWrite and in both difference-file methods.
            DhDbLog.LogAssert(!DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS, "MDBAOBJST_BINREA_EIGMODMAPS");

            bool LeesTabellenGesorteerdIn = DhDbGlobals.LeesTabellenGesorteerdIn;

            // Tick interval for the clock, computed from the record count with an extra argument
            // of 20.
            int StapVolume = DhDbMemDbpManager.BepaalTraceStapVolume((int)AantAlgObj, 20);
            int KlokkenTikPunt = StapVolume;
            // Clock values in this method are byte offsets from the start of this section rather
            // than record counts, so the statistic shows how much of the stream has been consumed.
            long KlokMomentGestart = BinR.BaseStream.Position;
            // The clock name includes the segment flag, so the MemDb-segment read and the
            // DiscDb-segment read get separate statistics.
            string KlokNaam = "AlgObject-VoorMemDb=" + DhDbTools.Bools2String(new bool[] { VoorMemDbSegment });
            TijdStats.Add(KlokNaam, 0);

            for (UInt32 I = 0; I < AantAlgObj; ++I)
            {
                // With a step of 500, ticks fire just before records 500, 1000 and so on, each
                // recording the stream offset reached at that point.
                if (I == KlokkenTikPunt)
                {
                    long KlokTikMoment = BinR.BaseStream.Position - KlokMomentGestart;
                    TijdStats.Add(KlokNaam, KlokTikMoment);
                    KlokkenTikPunt += StapVolume;
                }

                // Either flag selects the full record constructor. With neither flag set, the
                // DiscDb-segment reader further down is used instead.
                if (VoorMemDbSegment | GenereerOnzoekbareEigHash)
                {
                    // The second argument is the inverse of GenereerOnzoekbareEigHash, so the
                    // second and third arguments are always opposite here.
                    DhDbAlgObjectRec AoRec = new DhDbAlgObjectRec(BinR,
                                                                  GenereerOnzoekbareEigHash == false,
                                                                  GenereerOnzoekbareEigHash,
                                                                  VoorMemDbSegment,
                                                                  MemDbpManager,
                                                                  ref TechId,
                                                                  null);
                    // With GenereerOnzoekbareEigHash the record is read only for what the
                    // constructor does with it; it is not stored in any index.
                    if (!GenereerOnzoekbareEigHash)
                    {
                        if (AoRec.AlgObjectType == DhDbAlgObjectType.ModelInfo)
                            MemDbpManager.MemDbpGlobals.BewaarModelInfo(AoRec);
                        // Counting mode, as in the SQL load. The VolgNr index is built by the
                        // MaakVolgNrIndex call after the loop.
                        VoegToeAanIndexen(AoRec, true, false);
                    }
                }
                else
                {
                    DhDbQueueItem EigOrNull;
                    // Reads an AlgObject from the DiscDb segment. EigOrNull is the last property
                    // that was on the record before this read, or the queue head if there was
                    // none; the newly read properties follow it in the record's circular property
                    // queue.
                    DhDbAlgObjectRec AoRec = DhDbAlgObjectRec.BinReadDiscDbAlgObj(BinR, out EigOrNull, MemDbpManager);
                    // Without sorted reading, newly read properties simply stay appended after the
                    // existing ones.
                    if (LeesTabellenGesorteerdIn)
                    {
                        // De nieuw ingelezen Eigenschappen staan achter EigOrNull; voeg ze op volgorde
                        // van het Id van hun ItemRecord samen met de reeds aanwezige Eigenschappen.
                        DhDbQueueItem ObjEigSetQHead = AoRec.QOmvatEigenschappen;
                        DhDbQueueItem EigNieuw = EigOrNull.Next;
                        // A merge is needed only when both old and new properties exist. EigNieuw
                        // equal to the head means nothing new was read; EigOrNull equal to the
                        // head means there were no old properties.
                        if ((object)EigNieuw != (object)ObjEigSetQHead && (object)EigOrNull != (object)ObjEigSetQHead)
                        {
                            // The sort key of a property is the Id of the item record at the head
                            // of its QHoortBijItem queue.
                            DhDbItemRec EigSetItemVorige = (DhDbItemRec)((DhDbEigenschapRec)EigOrNull.Data).QHoortBijItem.QHead.Data;
                            DhDbItemRec EigSetItemNieuw = (DhDbItemRec)((DhDbEigenschapRec)EigNieuw.Data).QHoortBijItem.QHead.Data;
                            // If the last old key is below the first new key, the appended order
                            // is already sorted and the queue is left as it is. Only an overlap
                            // leads to the merge.
                            if (EigSetItemVorige.Id.CompareTo(EigSetItemNieuw.Id) >= 0)
                            {
                                // Haal de nieuwe rij los en sluit de bestaande rij af.
                                DhDbQueueItem EigOud = ObjEigSetQHead.Next;
                                // After the four assignments below, the old properties form the
                                // circular queue on their own, ending at EigOrNull, and the new
                                // ones form a null-terminated chain from EigNieuw to
                                // EigNieuwLaatste.
                                DhDbQueueItem EigNieuwLaatste = ObjEigSetQHead.Prev;
                                EigOrNull.Next = ObjEigSetQHead;
                                ObjEigSetQHead.Prev = EigOrNull;
                                EigNieuw.Prev = null;
                                EigNieuwLaatste.Next = null;
                                DhDbItemRec EigSetItemOud = (DhDbItemRec)((DhDbEigenschapRec)EigOud.Data).QHoortBijItem.QHead.Data;
                                // Walks the old queue and the new chain once each, inserting each
                                // new item before the first old item with a larger key. Example:
                                // old keys 1, 5, 9 and new keys 3, 10 give 1, 3, 5, 9, 10, with 10
                                // appended when the walk reaches the head.
                                bool Klaar = false;
                                while (!Klaar)
                                {
                                    int CmpR = EigSetItemOud.Id.CompareTo(EigSetItemNieuw.Id);
                                    // Two properties of one object may not belong to the same
                                    // item, so equal keys are reported instead of being ordered.
                                    DhDbLog.LogAssert(CmpR != 0, "MDBAOBJST_BINREA_ITEMEQ");
                                    if (CmpR > 0)
                                    {
                                        // Voeg het nieuwe record in voor het bestaande record.
                                        DhDbQueueItem EigNieuwVolgende = EigNieuw.Next;
                                        // Links the new item between the predecessor of EigOud and
                                        // EigOud. That predecessor can be the head, which puts the
                                        // new item first in the queue.
                                        EigNieuw.Next = EigOud;
                                        EigNieuw.Prev = EigOud.Prev;
                                        EigNieuw.Prev.Next = EigNieuw;
                                        EigOud.Prev = EigNieuw;
                                        // When the new chain is used up, the remaining old items
                                        // are already in order and the merge ends.
                                        if (EigNieuwVolgende == null)
                                            Klaar = true;
                                        else
                                        {
                                            EigNieuw = EigNieuwVolgende;
                                            // The next new item becomes the start of the chain.
                                            // Clearing Prev keeps it detached until it is linked
                                            // in.
                                            EigNieuw.Prev = null;
                                            EigSetItemNieuw = (DhDbItemRec)((DhDbEigenschapRec)EigNieuw.Data).QHoortBijItem.QHead.Data;
                                        }
                                    }
                                    else
                                    {
                                        EigOud = EigOud.Next;
                                        // Reaching the head means every remaining new item has a
                                        // larger key than all old ones. The rest of the chain is
                                        // then spliced in as one piece between EigOrNull, still
                                        // the last old item, and the head.
                                        if ((object)EigOud == (object)ObjEigSetQHead)
                                        {
                                            // Plak de rest van de nieuwe rij achteraan.
                                            ObjEigSetQHead.Prev = EigNieuwLaatste;
                                            EigNieuwLaatste.Next = ObjEigSetQHead;
                                            EigOrNull.Next = EigNieuw;
                                            EigNieuw.Prev = EigOrNull;
                                            Klaar = true;
                                        }
                                        else
                                            EigSetItemOud = (DhDbItemRec)((DhDbEigenschapRec)EigOud.Data).QHoortBijItem.QHead.Data;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Final tick with the total number of bytes read for this section.
            long KlokTikMoment2 = BinR.BaseStream.Position - KlokMomentGestart;
            TijdStats.Add(KlokNaam, KlokTikMoment2);
            // TechId is a 64-bit counter. The first assert checks that it stayed within the 32-bit
            // range, the second that it matches the expected count.
            DhDbLog.LogAssert(TechId <= UInt32.MaxValue, "MDBAOBJST_BINREA_OVRFLWTID");
            DhDbLog.LogAssert(AantAlgObjectMetTechId == TechId, "MDBAOBJST_BINREA_TIDOK");

            // Builds the VolgNr index from the counts gathered in this call. Records read with
            // GenereerOnzoekbareEigHash or through the DiscDb reader were not counted in this
            // method.
            MaakVolgNrIndex();
        }
        #endregion // Binaire MemoryDb


        #region Public Methods Update

        /// <summary>
        /// Voegt het gegeven AlgObject toe. De DhDbAlgObject is een van buiten de MemoryDb verkregen invoer.
        /// </summary>
        /// <param name="AlgObj">AlgObject</param>
        /// <param name="Tid">De TID van het toe te voegen AlgObject.</param>
        internal void VoegToeDoorUser(DhDbAlgObject AlgObj, Guid Tid)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, DbTagMuteer + " VoegToe AlgObject " + AlgObj.Id.ToString());

            // The caller's trace level is used for the trace above and then lowered to Statistics,
            // so later calls log at that level unless the level is set again. The other DoorUser
            // methods follow the same pattern.
            AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VOTOUS_NOINIT");

            // Builds a new record from the user input and the given Tid.
            DhDbAlgObjectRec AlgObjRec = new DhDbAlgObjectRec(AlgObj, Tid, this);

            if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.ModelInfo)
                MemDbpManager.MemDbpGlobals.BewaarModelInfo(AlgObjRec);

            // Unlike loading, this indexes the VolgNr immediately, so the record can be found by
            // VolgNr right after the call. The uniqueness checks are in VerifieerVoegToeDoorUser;
            // DHash.Add throws ArgumentException on a duplicate Id.
            VoegToeAanIndexen(AlgObjRec, true, true);
        }

        /// <summary>
        /// Voegt toe aan de collectie van DeelobjectRelaties
        /// </summary>
        internal DhDbQueueItem VoegToeDeelobjectRelatieRec(DhDbDeelobjectRelatieRec DeelobjectRelatieRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTDORR_NOINIT");

            // The owning record is found by DeelobjectId. A missing owner or a missing
            // DeelobjectRelaties queue is reported by assert; this queue is never created here.
            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */  DHash.TryGetValue(DeelobjectRelatieRec.DeelobjectId, out AlgObjRec);
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_VTDORR_NOREC");
            DhDbLog.LogAssert(AlgObjRec.QOmvatDeelobjectRelaties != null, "MDBAOBJST_VTDORR_NOREC2");

            // Returns the queue item that holds the relation in the owner's queue.
            return AlgObjRec.QOmvatDeelobjectRelaties.VoegAanQToe(DeelobjectRelatieRec);
        }

        internal DhDbQueueItem VoegToeOpbouwItemRelatieRec(DhDbOpbouwItemRelatieRec OpbouwItemRelatieRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTOIRR_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */  DHash.TryGetValue(OpbouwItemRelatieRec.BovenObjectId, out AlgObjRec);
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_VTOIRR_NOREC");
            // This queue is created on first use, with the owning AlgObject as the data of the
            // head, so items can reach their owner through their head.
            if (AlgObjRec.QOmvatOpbouwItemRelaties == null)
                AlgObjRec.QOmvatOpbouwItemRelaties = DhDbQueueItem.MaakQHead(AlgObjRec);    // reverse-Ref

            return AlgObjRec.QOmvatOpbouwItemRelaties.VoegAanQToe(OpbouwItemRelatieRec);
        }

        internal DhDbQueueItem VoegToeOpbouwRelatieRec(AldeRenOpbouwRelatieRec OpbouwRelatieRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTORR_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */ DHash.TryGetValue(OpbouwRelatieRec.OnderBouwobjectId, out AlgObjRec);
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_VTORR_NOREC");
            // Same on-demand creation as for OpbouwItemRelaties, but here the owner is found by
            // OnderBouwobjectId rather than by the upper object's Id.
            if (AlgObjRec.QOmvatOpbouwRelaties == null)
                AlgObjRec.QOmvatOpbouwRelaties = DhDbQueueItem.MaakQHead(AlgObjRec);       // reverse-Ref

            return AlgObjRec.QOmvatOpbouwRelaties.VoegAanQToe(OpbouwRelatieRec);
        }

        /// <summary>
        /// Voegt toe aan de Eigenschappen van het AlgObject.
        /// Indien AlgObjectRec == null, dan wordt het record bepaald uit AlgObjectId, anders wordt het record direct gebruikt.
        /// </summary>
        internal DhDbQueueItem VoegToeEigenschapRec(DhDbEigenschapRec EigenschapRec, DhDbAlgObjectRec AlgObjectRec, Guid AlgObjectId)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTEIG_NOINIT");
            // A caller that already holds the record passes it and skips the dictionary lookup;
            // AlgObjectId is then ignored.
            if (AlgObjectRec == null)
            {
                /* MetVeldCheck */ DHash.TryGetValue(AlgObjectId, out AlgObjectRec);
                DhDbLog.LogAssert(AlgObjectRec != null, "MDBAOBJST_VTEIG_NOREC");
                // The properties queue must already exist; it is never created here.
                DhDbLog.LogAssert(AlgObjectRec.QOmvatEigenschappen != null, "MDBAOBJST_VTEIG_NOREC2");
            }

            // A plain append. Ordering by item Id happens only in the sorted path of BinRead, not
            // here.
            return AlgObjectRec.QOmvatEigenschappen.VoegAanQToe(EigenschapRec);
        }

        /// <summary>
        /// Voegt toe aan de ObjectMappings
        /// </summary>
        internal DhDbQueueItem VoegToeObjectMappingRec(DhDbObjectMappingRec ObjectMappingRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTOMAPR_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */ DHash.TryGetValue(ObjectMappingRec.MapAlgObjectId, out AlgObjRec);
            // The owner is found by MapAlgObjectId, and its ObjectMappings queue must already
            // exist.
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_VTOMAPR_NOREC");
            DhDbLog.LogAssert(AlgObjRec.QOmvatObjectMappings != null, "MDBAOBJST_VTOMAPR_NOREC2");

            return AlgObjRec.QOmvatObjectMappings.VoegAanQToe(ObjectMappingRec);
        }

        internal DhDbQueueItem VoegToeAlgObjectClusterRelatieRec(AldeRenAlgObjectClusterRelatieRec AlgObjectClusterRelatieRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VTAOCR_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */ DHash.TryGetValue(AlgObjectClusterRelatieRec.AlgObjectId, out AlgObjRec);
            // The owner is found by AlgObjectId, and its cluster-relation queue must already
            // exist.
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_VTAOCR_NOREC");
            DhDbLog.LogAssert(AlgObjRec.QOmvatAlgObjectClusterRelaties != null, "MDBAOBJST_VTAOCR_NOREC2");

            return AlgObjRec.QOmvatAlgObjectClusterRelaties.VoegAanQToe(AlgObjectClusterRelatieRec);
        }

        /// <summary>
        /// Legt de verwijzingen naar Boomouder, DefinitieBouwobject en KnijpObject.
        /// </summary>
        internal void VulZelfRefs()
        {
            // Must run once, after all records are indexed. In a multi-partition database it
            // replaces each Tid-valued reference field with the target's Id, so a second run would
            // look Ids up in TidDHash.
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VULZREF_NOINIT");
            bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

            // These counters only feed the trace at the end of the method.
            int CntBoom = 0;
            int CntDef  = 0;
            int CntKnp  = 0;
            int CntKnpQHead = 0;

            // Itereer over alle sleutelwaarden.
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;

                // Boomouder
                if (KeyValueRec.BoomouderAlgObjectId != Guid.Empty)
                {
                    // For each reference, the target gets this record in its reverse queue and the
                    // record keeps the returned queue item, so the link can be followed in both
                    // directions.
                    DhDbAlgObjectRec Boomouder;
                    // Bij een MultiPartitieDb verwijst het veld naar de Tid.
                    if (IsMultiPartitieDb)
                        TidDHash.TryGetValue(KeyValueRec.BoomouderAlgObjectId, out Boomouder);
                    else
                        DHash.TryGetValue(KeyValueRec.BoomouderAlgObjectId, out Boomouder);
                    DhDbLog.LogAssert(Boomouder != null, "MDBAOBJST_VULZREF_NOTEXST1");
                    // The parent's children queue is expected to exist already. Only the
                    // knijp-filter queue is created on demand below.
                    KeyValueRec.QHoortBijBoomouder = Boomouder.QOmvatBoomkinderen.VoegAanQToe(KeyValueRec);
                    // After linking, the field is rewritten from the Tid to the target's Id, so
                    // from then on it holds an Id just as in a single-partition database.
                    if (IsMultiPartitieDb)
                        KeyValueRec.BoomouderAlgObjectId = Boomouder.Id;
                    ++CntBoom;
                }

                // DefinitieBouwobject
                if (KeyValueRec.DefinitieBouwobjectIsIntern && KeyValueRec.DefinitieBouwobjectId != Guid.Empty)
                {
                    // Only internal definition objects are resolved. An external definition
                    // reference is not looked up here, and its field keeps its value.
                    DhDbAlgObjectRec DefinitieBouwobject;
                    // Bij een MultiPartitieDb verwijst het veld naar de Tid.
                    if (IsMultiPartitieDb)
                        TidDHash.TryGetValue(KeyValueRec.DefinitieBouwobjectId, out DefinitieBouwobject);
                    else
                        DHash.TryGetValue(KeyValueRec.DefinitieBouwobjectId, out DefinitieBouwobject);
                    DhDbLog.LogAssert(DefinitieBouwobject != null, "MDBAOBJST_VULZREF_NOTEXST2");
                    KeyValueRec.QHoortBijDefinitieBouwobject = DefinitieBouwobject.QOmvatInstantieBouwobjecten.VoegAanQToe(KeyValueRec);
                    if (IsMultiPartitieDb)
                        KeyValueRec.DefinitieBouwobjectId = DefinitieBouwobject.Id;
                    ++CntDef;
                }
                
                // KnijpObject
                if (KeyValueRec.KnijpObjectId != Guid.Empty)
                {
                    DhDbAlgObjectRec KnijpObject;
                    // Bij een MultiPartitieDb verwijst het veld naar de Tid.
                    if (IsMultiPartitieDb)
                        TidDHash.TryGetValue(KeyValueRec.KnijpObjectId, out KnijpObject);
                    else
                        DHash.TryGetValue(KeyValueRec.KnijpObjectId, out KnijpObject);
                    DhDbLog.LogAssert(KnijpObject != null, "MDBAOBJST_VULZREF_NOTEXST3");
                    // Unlike the other reverse queues, the knijp-filter queue is created on first
                    // use, and each creation is counted in CntKnpQHead.
                    if (KnijpObject.QOmvatKnijpFilters == null)
                    {
                        KnijpObject.QOmvatKnijpFilters = DhDbQueueItem.MaakQHead(KnijpObject);      // reverse-reverse ref
                        ++CntKnpQHead; 
                    }
                    KeyValueRec.QHoortBijKnijpObject = KnijpObject.QOmvatKnijpFilters.VoegAanQToe(KeyValueRec);
                    if (IsMultiPartitieDb)
                        KeyValueRec.KnijpObjectId = KnijpObject.Id;
                    ++CntKnp;
                }
            }

            // Reports how many links of each kind were made, along with the total number of
            // records.
            DhDbLog.LogTrace("MDBAOBJST_VULZREF_NZELFREF", DhDbLogSeverity.Stat20, DbTagDefault + " Zelfreferenties voor tabel AlgObject (#" + DHash.Count.ToString() + ") gemaakt: #boomouder=" + CntBoom.ToString() + ", #def=" + CntDef.ToString() + ", #knijp=" + CntKnp.ToString() + ", #knijpQHead=" + CntKnpQHead.ToString());
        }

        #endregion // Public Methods Update


        #region Public Helper Methods Update

        /// <summary>
        /// Verifieert op basis van de gegeven AlgObject of de AlgObject mag worden toegevoegd.
        /// </summary>
        /// <param name="AlgObj">AlgObject.</param>
        /// <param name="StaInstantieToe">Mag een instantie worden toegevoegd.</param>
        /// <param name="GerelateerdeObjectenMoetenBestaan">Mogen geen referenties/id's naar nog niet aanwezige AlgObjecten worden gemaakt.</param>
        internal void VerifieerVoegToeDoorUser(DhDbAlgObject AlgObj, bool StaInstantieToe, bool GerelateerdeObjectenMoetenBestaan)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie VoegToe AlgObject " + AlgObj.Id.ToString());

            AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Statistics;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VVOTOUS_NOINIT");

            // The Id must be new. This check is what keeps DHash.Add in VoegToeDoorUser from
            // throwing.
            if (DHash.ContainsKey(AlgObj.Id))
                throw new DhDbException("MDBAOBJST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " Id van toe te voegen AlgObject bestaat al: " + AlgObj.Id.ToString());

            // Unless the data manager accepts supplied sequence numbers, a new object must arrive
            // with VolgNr 0.
            if (!DhDbDataManager.mAccepteerDataMetVolgNummer && AlgObj.VolgNr != 0)
                throw new DhDbException("MDBAOBJST_VVOTOUS_SETVOLGNR", DhDbLogSeverity.Set06,
                                        DbTagMuteer + " Toe te voegen AlgObject " + AlgObj.Id.ToString() + " mag geen VolgNr hebben: " + AlgObj.VolgNr.ToString());

            // VolgNr 0 never counts as existing, so objects without a number always pass this
            // check.
            if (BestaatMbvVolgNrIndex(AlgObj.VolgNr))
                throw new DhDbException("MDBAOBJST_VVOTOUS_VNRUNIEK", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " VolgNr van toe te voegen AlgObject " + AlgObj.Id.ToString() + " bestaat al: " + AlgObj.VolgNr.ToString());

            // The class must exist. Its record is used for the type checks that follow.
            DhDbKlasseRec KlRec = MemDbpManager.KlasseSet.GeefKlasseRec(AlgObj.KlasseId);
            if (KlRec == null)
                throw new DhDbException("MDBAOBJST_VVOTOUS_NOKLAS", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " KlasseId van toe te voegen AlgObject bestaat niet: " + AlgObj.KlasseId.ToString());

            if (AlgObj.AlgObjectType == DhDbAlgObjectType.Onbepaald)
                throw new DhDbException("MDBAOBJST_VVOTOUS_AOTYPEERR", DhDbLogSeverity.Set01,
                                                DbTagMuteer + " Type van toe te voegen AlgObject is: " + AlgObj.AlgObjectType.ToString());

            // The type table is indexed by the integer value of the enum. The class type of the
            // AlgObject type must be the same record object as the class type of the class.
            if (MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AlgObj.AlgObjectType].KlasseTypeRec != KlRec.KlasseTypeRec)
                throw new DhDbException("MDBAOBJST_VVOTOUS_KLTYPEERR", DhDbLogSeverity.Set01,
                                                DbTagMuteer + " Klasse en type van toe te voegen AlgObject zijn onverenigbaar: " + AlgObj.AlgObjectType.ToString() + " en " + KlRec.KlasseBasisRec.KlasseEnum.ToString());

            // A popularity above 99 is rejected; 99 itself is allowed.
            if (AlgObj.Populariteit > 99)
                throw new DhDbException("MDBAOBJST_VVOTOUS_POPERR", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " Populariteit van toe te voegen AlgObject is: " + AlgObj.Populariteit.ToString());

            // When set, each nonempty reference (tree parent, internal definition, knijp object)
            // must point to an Id already in DHash. When clear, references to objects that are
            // added later are accepted.
            if (GerelateerdeObjectenMoetenBestaan)
            {
                if (AlgObj.BoomouderAlgObjectId != Guid.Empty && !DHash.ContainsKey(AlgObj.BoomouderAlgObjectId))
                    throw new DhDbException("MDBAOBJST_VVOTOUS_BOOMERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Boomouder-id van toe te voegen AlgObject bestaat niet: " + AlgObj.BoomouderAlgObjectId.ToString());

                if (AlgObj.DefinitieBouwobjectIsIntern && AlgObj.DefinitieBouwobjectId != Guid.Empty && !DHash.ContainsKey(AlgObj.DefinitieBouwobjectId))
                    throw new DhDbException("MDBAOBJST_VVOTOUS_DEFERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " DefinitieBouwobject-id van toe te voegen AlgObject bestaat niet: " + AlgObj.DefinitieBouwobjectId.ToString());

                if (AlgObj.KnijpObjectId != Guid.Empty && !DHash.ContainsKey(AlgObj.KnijpObjectId))
                    throw new DhDbException("MDBAOBJST_VVOTOUS_KNOERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " KnijpObject-id van toe te voegen AlgObject bestaat niet: " + AlgObj.KnijpObjectId.ToString());
            }

            // Instance types are refused unless they are allowed. In the lenient mode for
            // instances the violation is only logged and the add goes ahead.
            if (!StaInstantieToe)
            {
                if (AlgObj.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject || AlgObj.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject)
                {
                    string Msg = DbTagMuteer + " Toe te voegen AlgObject " + AlgObj.Id.ToString() + " mag geen instantie zijn maar is het wel: " + AlgObj.AlgObjectType.ToString();
                    if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                        DhDbLog.LogError("MDBAOBJST_VVOTOUS_INST1", DhDbLogSeverity.Set12, Msg);
                    else
                        throw new DhDbException("MDBAOBJST_VVOTOUS_INST2", DhDbLogSeverity.Set01, Msg);
                }
            }

            // An item-container object must match its class kind, building object or part object,
            // and a class can have only one item container.
            if (AlgObj.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || AlgObj.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
            {
                if (AlgObj.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject && KlRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Bouwobject)
                    throw new DhDbException("MDBAOBJST_VVOTOUS_BOTICERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " BO-AlgObject kan niet ItemContainer van een DOT worden: " + KlRec.KlasseBasisRec.NaamAfkorting);

                if (AlgObj.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject && KlRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Deelobject)
                    throw new DhDbException("MDBAOBJST_VVOTOUS_DOTICERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " DO-AlgObject kan niet ItemContainer van een BOT worden: " + KlRec.KlasseBasisRec.NaamAfkorting);

                if (KlRec.ItemContainer != null)
                    throw new DhDbException("MDBAOBJST_VVOTOUS_KLHASIC", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Klasse heeft al ItemContainer: " + KlRec.ItemContainer.Id.ToString());
            }
            else
                if (GerelateerdeObjectenMoetenBestaan && KlRec.ItemContainer == null && KlRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Modelinfo)
                {
                    // An ordinary object needs an existing item container for its class, except
                    // for a model-info class. The lenient mode logs this instead of throwing.
                    string Msg = DbTagMuteer + " Er bestaat nog geen IC-AlgObject voor AlgObject " + AlgObj.Id.ToString() + " bij de betrokken Klasse " + KlRec.KlasseBasisRec.KlasseEnum.ToString();
                    if (DhDbDataManager.COULANT_MODUS)
                        DhDbLog.LogError("MDBAOBJST_VVOTOUS_ICAOAFW1", DhDbLogSeverity.Set12, Msg);
                    else
                        throw new DhDbException("MDBAOBJST_VVOTOUS_ICAOAFW2", DhDbLogSeverity.Set12, Msg);
                }
        }

        /// <summary>
        /// Verifieert of het AlgObject met het gegeven Id mag worden verwijderd.
        /// </summary>
        /// <param name="Id">Het Id van het te verwijderen AlgObject</param>
        /// <param name="MetDeelobjectRelaties">Indien true worden ook bijbehorende deelobjectrelaties verwijderd</param>
        /// <param name="GerelateerdeObjectenMogenNogBestaan">Indien false mogen er geen gerelateerde records meer bestaan</param>
        /// <returns>Te verwijderen AlgObjectRecord</returns>
        internal DhDbAlgObjectRec VerifieerVerwijderDoorUser(Guid /* AlgObject.Id */ Id, bool MetDeelobjectRelaties, bool GerelateerdeObjectenMogenNogBestaan)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie Verwijder AlgObject " + Id.ToString() + " MetDors=" + DhDbTools.Bool2String(MetDeelobjectRelaties));

            AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Statistics;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VVERWUS_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */  DHash.TryGetValue(Id, out AlgObjRec);
            // A missing Id is an error here rather than a null result.
            if (AlgObjRec == null)
                throw new DhDbException("MDBAOBJST_VVERWUS_NOTEXIST", DhDbLogSeverity.Set06,
                                        DbTagMuteer + " Te verwijderen AlgObject bestaat niet: " + Id.ToString());

            // When related records may remain, none of the checks below run and the record is
            // returned for deletion as it is.
            if (!GerelateerdeObjectenMogenNogBestaan)
            {
                // Queues that may be absent are tested with IsQHeadNullOfLeeg. Eigenschappen and
                // ObjectMappings are tested directly, so these two queues must exist on every
                // record.
                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatBoomkinderen))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASBOOMK", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog boomkinderen");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatInstantieBouwobjecten))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASINST", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog instanties");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatKnijpFilters))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASKFBO", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog knijpfilters");

                if (!AlgObjRec.QOmvatEigenschappen.IsQHeadLeeg())
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASEIG", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog Eigenschappen");

                if (!AlgObjRec.QOmvatObjectMappings.IsQHeadLeeg())
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASOBJMAP", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog ObjectMappings");

                // Part-object item relations only block the delete when they are not removed along
                // with the record, that is when MetDeelobjectRelaties is false.
                if (!MetDeelobjectRelaties && AlgObjRec.DeelobjectItemRelatieRow != null && AlgObjRec.AantalDeelobjectItemRelaties != 0)
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASDOIR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog DeelobjectItemRelaties");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatDeelobjectRelaties))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASDOR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog DeelobjectRelaties");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatOpbouwItemRelaties))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASOIR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog OpbouwItemRelaties");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatOpbouwRelaties))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASOR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog OpbouwRelaties");

                if (!DhDbQueueItem.IsQHeadNullOfLeeg(AlgObjRec.QOmvatAlgObjectClusterRelaties))
                    throw new DhDbException("MDBAOBJST_VVERWUS_HASAOCR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " AlgObject " + Id.ToString() + " heeft nog AlgObjectClusterRelaties");

                DhDbKlasseRec KlasseRec = AlgObjRec.GeefKlasseRec();
                // An item-container object may only go when it is the last object of its class.
                // Example: a class holding its container and two ordinary objects has a count of
                // 3, which blocks the delete, or only logs it in lenient mode.
                if (KlasseRec.ItemContainer == AlgObjRec && KlasseRec.AantalAlgObjecten != 1)
                {
                    // The container counts itself, so a zero count here would mean the class
                    // bookkeeping is inconsistent.
                    DhDbLog.LogAssert(KlasseRec.AantalAlgObjecten != 0, "MDBAOBJST_VVERWUS_KLANOAOS");
                    string Msg = DbTagMuteer + " Naast IC-AlgObject " + Id.ToString() + " van klasse " + KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + " bestaan nog gewone AlgObjecten in de betrokken Klasse";
                    if (DhDbDataManager.COULANT_MODUS)
                        DhDbLog.LogError("MDBAOBJST_VVERWUS_ICAOUSD1", DhDbLogSeverity.Set12, Msg);
                    else
                        throw new DhDbException("MDBAOBJST_VVERWUS_ICAOUSD2", DhDbLogSeverity.Set12, Msg);
                }
            }
            // The returned record is the input that VerwijderDoorUser expects.
            return AlgObjRec;
        }

        /// <summary>
        /// Verwijdert het gegeven AlgObject uit de AlgObjectSet.
        /// </summary>
        /// <param name="AlgObjRec">Het AlgObject dat wordt verwijderd.</param>
        /// <param name="MetDeelobjectRelaties">Indien true worden ook bijbehorende deelobjectrelaties verwijderd</param>
        internal void VerwijderDoorUser(DhDbAlgObjectRec AlgObjRec, bool MetDeelobjectRelaties)
        {
            string LogVar = AlgObjRec.MaakAlgObjStrMetType();
            DhDbLog.LogTrace("MDBAOBJST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, DbTagMuteer + " Verwijder AlgObject " + LogVar + " MetDors=" + DhDbTools.Bool2String(MetDeelobjectRelaties));

            AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VERWUS_NOINIT");

            // Eerst de DeelobjectRelaties van de DeelobjectItemRelaties verwijderen.
            if (MetDeelobjectRelaties && AlgObjRec.DeelobjectItemRelatieRow != null && AlgObjRec.AantalDeelobjectItemRelaties != 0)
            {
                // Before the record goes, removes every part-object relation under each of its
                // part-object item relations through the relation set.
                for (int DoItIndex = 0; DoItIndex < AlgObjRec.DeelobjectItemRelatieRow.Length; ++DoItIndex)
                {
                    DhDbDeelobjectItemRelatieRec DoItRec = AlgObjRec.DeelobjectItemRelatieRow[DoItIndex];
                    if (DoItRec != null)
                    {
                        // Van achteren naar voren, want verwijderen past de MemberSet aan.
                        for (int DoIt = DoItRec.QDeelobjectRelatieMemberSet.Count - 1; DoIt >= 0; --DoIt)
                        {
                            DhDbDeelobjectRelatieRec DoIt2Rec = (DhDbDeelobjectRelatieRec)DoItRec.QDeelobjectRelatieMemberSet.MemberRow[DoIt];
                            // The MemberSet shrinks as members are removed, so with members 0, 1
                            // and 2 the removal order is 2, 1, 0 and each index is still valid
                            // when it is used.
                            MemDbpManager.DeelobjectRelatieSet.VerwijderDoorUser(DoIt2Rec);
                        }
                    }
                }
            }

            // Record-level cleanup runs first, then the ModelInfo reset, and the index entries are
            // removed last.
            AlgObjRec.Verwijder(MemDbpManager);
            if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.ModelInfo)
                MemDbpManager.MemDbpGlobals.ResetModelInfo();

            // Removes the Id entry, the Tid entry in a multi-partition database, and the VolgNr
            // entry.
            VerwijderUitIndexen(AlgObjRec);
        }

        /// <summary>
        /// Verifieert of het AlgObject mag worden gewijzigd en geeft het bestaande record terug.
        /// </summary>
        /// <param name="AlgObj">AlgObject</param>
        /// <param name="WijzigModus">Modus wijzigen.</param>
        /// <param name="GerelateerdeObjectenMoetenBestaan">Mogen geen referenties/id's naar nog niet aanwezige AlgObjecten worden gemaakt.</param>
        /// <returns>Bestaande AoRec.</returns>
        internal DhDbAlgObjectRec VerifieerWijzigDoorUser(DhDbAlgObject AlgObj, DhDbWijzigModusAlgObject WijzigModus, bool GerelateerdeObjectenMoetenBestaan)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie Wijzig AlgObject " + AlgObj.Id.ToString() + " WijzigModus=" + WijzigModus.ToString());

            AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Statistics;

            // Controle
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_VWIJZUS_NOINIT");
            DhDbLog.LogAssert(WijzigModus != DhDbWijzigModusAlgObject.Onbepaald, "MDBAOBJST_VWIJZUS_WIJZMOD");

            DhDbAlgObjectRec AlgObjRec;
            /* MetVeldCheck */  DHash.TryGetValue(AlgObj.Id, out AlgObjRec);
            // Unlike LeesDoorUser, a missing Id is an error here.
            if (AlgObjRec == null)
                throw new DhDbException("MDBAOBJST_VWIJZUS_NOTEXIST", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " AlgObject " + AlgObj.Id.ToString() + " bestaat niet");

            string LogVar;
            // The readable name with type is logged only when name and class are unchanged.
            // Otherwise the log shows only the Id in braces.
            if (AlgObj.Naam == AlgObjRec.Naam && AlgObj.KlasseId == AlgObjRec.KlasseId)
                LogVar = AlgObjRec.MaakAlgObjStrMetType();
            else
                LogVar = "{" + AlgObjRec.Id.ToString() + "}";

            if (WijzigModus == DhDbWijzigModusAlgObject.Onbepaald && AlgObjRec.KlasseId != AlgObj.KlasseId)
                throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZKLAS", DhDbLogSeverity.Set01,
                                        DbTagMuteer + " Mag Klasse van AlgObject " + LogVar + " niet wijzigen");

            DhDbKlasseRec KlasseRec = null;
            bool IndienGewEbo = false;
            // Definitie mode is allowed only for classes whose template has a source reference.
            // Otherwise the lenient mode logs and the strict mode throws. The class record fetched
            // here is reused by the later checks.
            if (WijzigModus == DhDbWijzigModusAlgObject.Definitie)
            {
                KlasseRec = AlgObjRec.GeefKlasseRec();
                IndienGewEbo = KlasseRec.KlasseBasisRec.HeeftInSjabloonEenBronReferentie;
                if (!IndienGewEbo)
                {
                    string Msg = DbTagMuteer + " Mag Definitie-veld van AlgObject " + LogVar + " niet wijzigen";
                    if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                        DhDbLog.LogError("MDBAOBJST_VWIJZUS_WIJZMODDEF1", DhDbLogSeverity.Set12, Msg);
                    else
                        throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZMODDEF2", DhDbLogSeverity.Set01, Msg);
                }
            }

            // Three change flags are computed once and reused: type, definition Id, and internal
            // or external status. AnyDefInfoGewijzigd is true when either part of the definition
            // changed.
            bool AoTypeGewijzigd = AlgObjRec.AlgObjectType != AlgObj.AlgObjectType;
            bool DefBwObjGewijzigd = AlgObj.DefinitieBouwobjectId != AlgObjRec.DefinitieBouwobjectId;
            bool DefInExtGewijzigd = AlgObjRec.DefinitieBouwobjectIsIntern != AlgObj.DefinitieBouwobjectIsIntern;
            bool AnyDefInfoGewijzigd = DefBwObjGewijzigd | DefInExtGewijzigd;
            
            if (GerelateerdeObjectenMoetenBestaan)
            {
                // A new tree parent must exist in DHash. Keeping the old parent or clearing it
                // passes without a lookup.
                if (WijzigModus == DhDbWijzigModusAlgObject.Onbepaald || WijzigModus == DhDbWijzigModusAlgObject.Boomouder)
                {
                    if (AlgObj.BoomouderAlgObjectId != Guid.Empty && AlgObj.BoomouderAlgObjectId != AlgObjRec.BoomouderAlgObjectId && !DHash.ContainsKey(AlgObj.BoomouderAlgObjectId))
                        throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZBMOUDR", DhDbLogSeverity.Set01,
                                                DbTagMuteer + " Nieuwe Boomouder " + AlgObj.BoomouderAlgObjectId.ToString() + " van AlgObject " + LogVar + " bestaat niet");
                }
            }
            if (WijzigModus == DhDbWijzigModusAlgObject.Onbepaald || WijzigModus == DhDbWijzigModusAlgObject.Definitie)
            {
                // The internal or external status may only change together with the definition Id.
                if (DefInExtGewijzigd && !DefBwObjGewijzigd)
                    throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZDEF1", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Ongewijzigd Definitie-AlgObject " + AlgObj.DefinitieBouwobjectId.ToString() + " van AlgObject " + LogVar + " kan niet wijzigen van in/extern-status");

                // A new internal definition Id must exist in DHash. External or empty definitions
                // are not looked up.
                if (GerelateerdeObjectenMoetenBestaan && AlgObj.DefinitieBouwobjectId != Guid.Empty && AnyDefInfoGewijzigd && AlgObj.DefinitieBouwobjectIsIntern && !DHash.ContainsKey(AlgObj.DefinitieBouwobjectId))
                    throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZDEF2", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Nieuwe Definitie-AlgObject " + AlgObj.DefinitieBouwobjectId.ToString() + " van AlgObject " + LogVar + " bestaat niet");

                // With the type unchanged, a change of definition info needs a class template with
                // a source reference. The exception is an instance whose external definition Id
                // changes while it stays external and the data manager permits that; this case is
                // only traced.
                if (AnyDefInfoGewijzigd && !AoTypeGewijzigd)
                {
                    if (DhDbDataManager.mMagDefinitieVeldVanInstantiesWijzigen && !DefInExtGewijzigd && !AlgObj.DefinitieBouwobjectIsIntern &&
                        AlgObj.DefinitieBouwobjectId != Guid.Empty &&
                        (AlgObj.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject || AlgObj.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject))
                    {
                        DhDbLog.LogTrace("MDBAOBJST_VWIJZUS_WIJZDEFFIX", DhDbLogSeverity.Stat16, DbTagMuteer + " Wil Definitie-veld van instantie-AlgObject " + AlgObj.Id.ToString() + " wijzigen van " + AlgObjRec.DefinitieBouwobjectId.ToString() + " naar " + AlgObj.DefinitieBouwobjectId.ToString());
                    }
                    else
                    {
                        // The class record is fetched lazily, at most once, if the Definitie-mode
                        // branch did not fetch it already.
                        if (KlasseRec == null)
                        {
                            KlasseRec = AlgObjRec.GeefKlasseRec();
                            IndienGewEbo = KlasseRec.KlasseBasisRec.HeeftInSjabloonEenBronReferentie;
                        }
                        if (!IndienGewEbo)
                        {
                            string Msg = DbTagMuteer + " Mag Definitie-info van AlgObject " + AlgObj.Id.ToString() + " niet wijzigen (bij gelijkblijvend AlgObjectType)";
                            if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                                DhDbLog.LogError("MDBAOBJST_VWIJZUS_WIJZDEF31", DhDbLogSeverity.Set12, Msg);
                            else
                                throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZDEF32", DhDbLogSeverity.Set01, Msg);
                        }
                    }
                }
            }

            if (GerelateerdeObjectenMoetenBestaan)
            {
                if (WijzigModus == DhDbWijzigModusAlgObject.Onbepaald || WijzigModus == DhDbWijzigModusAlgObject.KnijpObject)
                {
                    // Same rule as for the tree parent: only a changed, nonempty knijp-object Id
                    // is looked up.
                    if (AlgObj.KnijpObjectId != Guid.Empty && AlgObj.KnijpObjectId != AlgObjRec.KnijpObjectId && !DHash.ContainsKey(AlgObj.KnijpObjectId))
                        throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZKNO", DhDbLogSeverity.Set01,
                                                DbTagMuteer + " Nieuwe KnijpObject " + AlgObj.KnijpObjectId.ToString() + " van AlgObject " + LogVar + " bestaat niet");
                }
            }

            if (WijzigModus == DhDbWijzigModusAlgObject.Onbepaald)
            {
                // Een toegekend VolgNr mag niet wijzigen.
                if (AlgObjRec.VolgNr != 0 && AlgObj.VolgNr != AlgObjRec.VolgNr)
                    throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZVNR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Mag VolgNr van AlgObject " + LogVar + " niet wijzigen van " + AlgObjRec.VolgNr.ToString() + " naar " + AlgObj.VolgNr.ToString());

                // Wijziging van het type.
                if (AoTypeGewijzigd)
                {
                    // The record itself decides which type transitions are allowed.
                    if (!AlgObjRec.MagAlgObjectTypeWijzigenIn(AlgObj.AlgObjectType, MemDbpManager))
                        throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZAOTYP", DhDbLogSeverity.Set01,
                                                DbTagMuteer + " Mag Type van AlgObject " + LogVar + " niet wijzigen van " + AlgObjRec.AlgObjectType.ToString() + " in " + AlgObj.AlgObjectType.ToString());

                    // Consistentieeisen tussen Instantie en Definitie-velden.
                    bool AlgObjRecOudAoTypeIsInstantie = AlgObjRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject || AlgObjRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject;
                    // Each flag is true for either of the two instance types.
                    bool AlgObjNieuwAoTypeIsInstantie = AlgObj.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject || AlgObj.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject;

                    // Three cases follow: an instance that stays an instance, a new type that is
                    // not an instance, and a non-instance that becomes an instance. Each case has
                    // its own rule for the definition fields.
                    if (AlgObjRecOudAoTypeIsInstantie && AlgObjNieuwAoTypeIsInstantie)
                    {
                        if (AnyDefInfoGewijzigd)
                        {
                            string Msg = DbTagMuteer + " Mag Definitie-info van AlgObject " + AlgObj.Id.ToString() + " niet wijzigen (als het een Instantie blijft)";
                            if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                                DhDbLog.LogError("MDBAOBJST_VWIJZUS_WIJZAOTPDF11", DhDbLogSeverity.Set12, Msg);
                            else
                                throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZAOTPDF12", DhDbLogSeverity.Set01, Msg);
                        }
                    }
                    else
                        if (!AlgObjNieuwAoTypeIsInstantie)
                        {
                            // A non-instance may only carry a definition Id when its class
                            // template has a source reference.
                            if (AlgObj.DefinitieBouwobjectId != Guid.Empty)
                            {
                                if (KlasseRec == null)
                                {
                                    KlasseRec = AlgObjRec.GeefKlasseRec();
                                    IndienGewEbo = KlasseRec.KlasseBasisRec.HeeftInSjabloonEenBronReferentie;
                                }
                                if (!IndienGewEbo)
                                {
                                    string Msg = DbTagMuteer + " Mag Definitie-veld van AlgObject " + AlgObj.Id.ToString() + " niet zetten (in een non-Instantie)";
                                    if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                                        DhDbLog.LogError("MDBAOBJST_VWIJZUS_WIJZAOTPDF21", DhDbLogSeverity.Set12, Msg);
                                    else
                                        throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZAOTPDF22", DhDbLogSeverity.Set01, Msg);
                                }
                            }
                        }
                        else
                            if (AlgObj.DefinitieBouwobjectId == Guid.Empty)
                            {
                                // A new instance must name a definition object.
                                string Msg = DbTagMuteer + " Mag Definitie-veld van AlgObject " + AlgObj.Id.ToString() + " niet leeg laten (in een Instantie)";
                                if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                                    DhDbLog.LogError("MDBAOBJST_VWIJZUS_WIJZAOTPDF31", DhDbLogSeverity.Set12, Msg);
                                else
                                    throw new DhDbException("MDBAOBJST_VWIJZUS_WIJZAOTPDF32", DhDbLogSeverity.Set01, Msg);
                            }

                    // Een nieuwe instantie moet precies 1 EBO hebben.
                    if (AlgObjNieuwAoTypeIsInstantie)
                    {
                        if (GerelateerdeObjectenMoetenBestaan && !AlgObjRec.BouwobjectHeeftExact1Ebo(false))
                        {
                            string Msg = DbTagMuteer + " Mag " + AlgObjRec.AlgObjectType.ToString() + " " + LogVar + " niet wijzigen naar een " + AlgObj.AlgObjectType.ToString() + " want is geen EBO";
                            if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
                                DhDbLog.LogError("MDBAOBJST_VWIJZUS_INSTEBO1", DhDbLogSeverity.Set12, Msg);
                            else
                                throw new DhDbException("MDBAOBJST_VWIJZUS_INSTEBO2", DhDbLogSeverity.Set01, Msg);
                        }
                    }
                }

                // Populariteit mag niet boven 99 komen.
                if (AlgObjRec.Populariteit != AlgObj.Populariteit && AlgObj.Populariteit > 99)
                    throw new DhDbException("MDBAOBJST_VWIJZUS_POPERR", DhDbLogSeverity.Set01,
                                            DbTagMuteer + " Populariteit van te wijzigen AlgObject zou worden: " + AlgObj.Populariteit.ToString());
            }
            // Returns the existing record. WijzigDoorUser takes this record together with the same
            // input.
            return AlgObjRec;
        }

        /// <summary>
        /// Wijzigt het gegeven AlgObject-record.
        /// </summary>
        /// <param name="AlgObjRec">Het te wijzigen AlgObject</param>
        /// <param name="AlgObj">Het gewijzigde AlgObject</param>
        /// <param name="WijzigModus">Modus wijzigen.</param>
        internal void WijzigDoorUser(DhDbAlgObjectRec AlgObjRec, DhDbAlgObject AlgObj, DhDbWijzigModusAlgObject WijzigModus)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser, DbTagMuteer + "Wijzig AlgObject " + AlgObj.Id.ToString() + " WijzigModus=" + WijzigModus.ToString());

            AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;

            // Controle
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_WIJZUS_NOINIT");
            DhDbLog.LogAssert(AlgObjRec != null, "MDBAOBJST_WIJZUS_NULL");

            // The record applies the change itself, according to the mode, and receives this set.
            AlgObjRec.Wijzig(AlgObj, WijzigModus, this);
        }
        #endregion // Public Helper Methods Update


        #region Public Methods Read

        /// <summary>
        /// Geeft aan of het record al dan niet bestaat.
        /// </summary>
        /// <param name="Id">Id van het te zoeken AlgObject</param>
        /// <returns>Locatie-info.</returns>
        internal DhDbLocatieInfo BestaatDoorUser(Guid /* AlgObject.Id */ Id)
        {
            /**************************************************************/
            DhDbLog.LogTrace("MDBAOBJST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, DbTagLees + " Bestaat AlgObject " + Id.ToString());

            DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;

            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_BESTUS_NOINIT");
            // Only DHash is consulted, so existence is checked by Id. The alternative level is
            // always reported as absent.
            return new DhDbLocatieInfo
            {
                InDefaultNivo = DHash.ContainsKey(Id),
                InAlternatiefNivo = DhDbInDbNivo.False
            };
        }

        /// <summary>
        /// Geeft het AlgObject-record met dit Id.
        /// </summary>
        /// <param name="IdOfVolgNr">Guid/uint: AlgObject.Id/AlgObject.VolgNr</param>
        /// <returns>DhDbAlgObject record met het gegeven Id/VolgNr</returns>
        internal DhDbData.Info.DhDbInfoAlgObject LeesDoorUser(Object /* Guid/uint:AlgObject.Id/AlgObject.VolgNr */ IdOfVolgNr)
        {
            /************************************************************/
            bool SoortSleutelIsId = IdOfVolgNr is Guid;

            // The key is a boxed Guid for a lookup by Id or a boxed UInt32 for a lookup by VolgNr.
            // The text form serves only the trace.
            string LogVar;
            if (IdOfVolgNr is Guid)
                LogVar = ((Guid)IdOfVolgNr).ToString();
            else
            {
                DhDbLog.LogAssert(IdOfVolgNr is UInt32, "MDBAOBJST_LEESUS_KEYTP");
                LogVar = ((UInt32)IdOfVolgNr).ToString();
            }
            DhDbLog.LogTrace("MDBAOBJST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser, DbTagLees + " Lees AlgObject " + LogVar);

            AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;

            
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_LEESUS_NOINIT");

            DhDbAlgObjectRec AlgObjRec;
            // By VolgNr, only records already placed in the VolgNr index are found. Records
            // counted during loading appear there once MaakVolgNrIndex has run.
            if (SoortSleutelIsId)
                /* MetVeldCheck */  DHash.TryGetValue((Guid)IdOfVolgNr, out AlgObjRec);
            else
                AlgObjRec = LeesMbvVolgNrIndex((UInt32)IdOfVolgNr);

            // Returns null for a missing record instead of throwing.
            if (AlgObjRec == null)
                return null;
            // A single read always includes synonyms and flex data.
            return AlgObjRec2InfoAlgObj(AlgObjRec, true, true);
        }

        /// <summary>
        /// Geeft de lijst van AlgObject-records met deze Klasse en dit type.
        /// </summary>
        /// <param name="KlasseId">ClassId invoer.</param>
        /// <param name="AlgObjType">AlgObjectType invoer.</param>
        /// <param name="InclSynoniemen">Indien false: zitten bij alle AlgObject-records de Synoniemen op 'null'.</param>
        /// <param name="InclFlexData">Indien false: zitten bij alle AlgObject-records de FlexData op 'null'.</param>
        /// <returns>DhDbAlgObject uitvoer.</returns>
        internal List<DhDbData.Info.DhDbInfoAlgObject> LeesLijstDoorUser(Guid KlasseId, DhDbAlgObjectType AlgObjType, bool InclSynoniemen, bool InclFlexData)
        {
            DhDbLog.LogTrace("MDBAOBJST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser,
                             DbTagLees + " LeesLijst AlgObject: par=" + KlasseId.ToString() + "|" + AlgObjType.ToString() + "|" + InclSynoniemen.ToString() + "|" + InclFlexData.ToString());

            AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Statistics;


            // Controle
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_LELYUS_NOINIT");
            List<DhDbData.Info.DhDbInfoAlgObject> List;

            // The wildcard Guid for the class and Onbepaald for the type both mean any. The four
            // combinations are handled by the branches below.
            bool KlasseIdIsGewenstHeel = KlasseId == DhDbDataManager.WildCardGuid;
            bool AlgObjTypeIsGewenstHeel = AlgObjType == DhDbAlgObjectType.Onbepaald;
            if (KlasseIdIsGewenstHeel)
            {
                if (AlgObjTypeIsGewenstHeel)
                {
                    // Alle AlgObjecten
                    List = new List<DhDbData.Info.DhDbInfoAlgObject>(DHash.Count);
                    // Full scan of DHash. The result follows dictionary order and is not sorted by
                    // Id.
                    foreach (KeyValuePair<System.Guid, DhDbAlgObjectRec> KV in DHash)
                    {
                        DhDbAlgObjectRec KeyValueRec = KV.Value;
                        DhDbData.Info.DhDbInfoAlgObject InfoRec = AlgObjRec2InfoAlgObj(KeyValueRec, InclSynoniemen, InclFlexData);
                        List.Add(InfoRec);
                    }
                }
                else
                {
                    // Alle AlgObjecten van het betreffende AlgObjectType, over alle Klassen
                    List = new List<DhDbData.Info.DhDbInfoAlgObject>();
                    DhDbAlgObjectTypeRec AotRec = MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AlgObjType];
                    // The type record links to class-and-type records, each with a queue of
                    // matching objects that may be absent.
                    for (int AotKi = 0; AotKi < AotRec.RelatieAoType2KlasseEnAoType.Length; ++AotKi)
                    {
                        DhDbKlasseEnAoTypeRec KaotRec = AotRec.RelatieAoType2KlasseEnAoType[AotKi];
                        if (KaotRec.QOmvatAlgObjecten != null)
                        {
                            // Circular queue walk: it starts after the head and stops when QI
                            // equals its own QHead, which is true only for the head.
                            for (DhDbQueueItem QI = KaotRec.QOmvatAlgObjecten.Next; QI != QI.QHead; QI = QI.Next)
                            {
                                DhDbAlgObjectRec KeyValueRec = (DhDbAlgObjectRec)QI.Data;
                                DhDbData.Info.DhDbInfoAlgObject InfoRec = AlgObjRec2InfoAlgObj(KeyValueRec, InclSynoniemen, InclFlexData);
                                List.Add(InfoRec);
                            }
                        }
                    }
                }
            }
            else
            {
                List = new List<DhDbData.Info.DhDbInfoAlgObject>();
                if (AlgObjTypeIsGewenstHeel)
                {
                    // Alle AlgObjecten van de gewenste klasse.
                    DhDbKlasseRec KlasseRec = MemDbpManager.KlasseSet.GeefKlasseRec(KlasseId);
                    DhDbLog.LogAssert(KlasseRec != null, "MDBAOBJST_LELYUS_NOKLAS1");
                    // Collects from every class-and-type record of the class, which covers all
                    // types within that class.
                    for (int SupKi = 0; SupKi < KlasseRec.RelatieKlasse2KlasseEnAoType.Length; ++SupKi)
                    {
                        DhDbKlasseEnAoTypeRec SupKaotRec = KlasseRec.RelatieKlasse2KlasseEnAoType[SupKi];
                        if (SupKaotRec.QOmvatAlgObjecten != null)
                        {
                            for (DhDbQueueItem QI = SupKaotRec.QOmvatAlgObjecten.Next; QI != QI.QHead; QI = QI.Next)
                            {
                                DhDbAlgObjectRec KeyValueRec = (DhDbAlgObjectRec)QI.Data;
                                DhDbData.Info.DhDbInfoAlgObject InfoRec = AlgObjRec2InfoAlgObj(KeyValueRec, InclSynoniemen, InclFlexData);
                                List.Add(InfoRec);
                            }
                        }
                    }
                }
                else
                {
                    // Gewenste klasse en gewenst type.
                    DhDbKlasseRec KlasseRec = MemDbpManager.KlasseSet.GeefKlasseRec(KlasseId);
                    DhDbLog.LogAssert(KlasseRec != null, "MDBAOBJST_LELYUS_NOKLAS2");
                    // An item-container type is answered from the class's single ItemContainer
                    // reference rather than from a queue, so the list gets exactly one entry.
                    if (AlgObjType == DhDbAlgObjectType.ItemContainerBouwobject || AlgObjType == DhDbAlgObjectType.ItemContainerDeelobject)
                    {
                        DhDbAlgObjectRec KeyValueRec = KlasseRec.ItemContainer;
                        DhDbLog.LogAssert(KeyValueRec != null, "MDBAOBJST_LELYUS_NOICAO");
                        DhDbData.Info.DhDbInfoAlgObject InfoRec = AlgObjRec2InfoAlgObj(KeyValueRec, InclSynoniemen, InclFlexData);
                        List.Add(InfoRec);
                    }
                    else
                    {
                        DhDbAlgObjectTypeRec AotRec = MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AlgObjType];
                        // For any other type, the one class-and-type record for this class and
                        // type supplies the objects.
                        DhDbKlasseEnAoTypeRec KaotRec = KlasseRec.GeefKlasseEnAoTypeRec(AotRec);
                        if (KaotRec.QOmvatAlgObjecten != null)
                        {
                            for (DhDbQueueItem QI = KaotRec.QOmvatAlgObjecten.Next; QI != QI.QHead; QI = QI.Next)
                            {
                                DhDbAlgObjectRec KeyValueRec = (DhDbAlgObjectRec)QI.Data;
                                DhDbData.Info.DhDbInfoAlgObject InfoRec = AlgObjRec2InfoAlgObj(KeyValueRec, InclSynoniemen, InclFlexData);
                                List.Add(InfoRec);
                            }
                        }
                    }
                }
            }
            return List;
        }

        /// <summary>
        /// Kopieert het meegegeven AlgObjectRec naar een DhDbAlgObject en verpakt dit als info.
        /// </summary>
        /// <param name="AlgObjRec">Te kopieren record.</param>
        /// <param name="GeefSynoniemen">Geef synoniemenstring mee in de structuur.</param>
        /// <param name="GeefFlexData">Geef flexdatastring mee in de structuur.</param>
        /// <returns>Datastructuur met het record en zijn locatie-info.</returns>
        private DhDbData.Info.DhDbInfoAlgObject AlgObjRec2InfoAlgObj(DhDbAlgObjectRec AlgObjRec, bool GeefSynoniemen, bool GeefFlexData)
        {
            // The copy respects the synonym and flex-data flags and whether CYLEBEX info is
            // present. The location is always reported as the default level.
            DhDbAlgObject ResRec = new DhDbAlgObject(AlgObjRec, true, GeefSynoniemen, GeefFlexData, MemDbpManager.CylebexInfoAanwezig);
            DhDbData.Info.DhDbInfoAlgObject InfoRec = new DhDbData.Info.DhDbInfoAlgObject();
            InfoRec.Record = ResRec;

            InfoRec.LocatieInfo = new DhDbLocatieInfo();
            InfoRec.LocatieInfo.InDefaultNivo = true;
            InfoRec.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
            return InfoRec;
        }


        /// <summary>
        /// Geeft de AlgObject-records gesorteerd op Id.
        /// </summary>
        /// <returns>List</returns>
        internal List<DhDbAlgObjectRec> GeefGesorteerdeAlgObjLijst()
        {
            // Copies every record from DHash and sorts the copy with CompareAlgObjectsOpId.
            // BinWrite and the difference-file methods compare records in this Id order.
            int AantAlgObjecten = DHash.Count;
            List<DhDbAlgObjectRec> SortedAoList = new List<DhDbAlgObjectRec>(AantAlgObjecten);
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec AlgObjRec = KV.Value;
                SortedAoList.Add(AlgObjRec);
            }
            DhDbLog.LogAssert(AantAlgObjecten == SortedAoList.Count, "MDBAOBJST_GSRTAOLST_AANTERR");
            SortedAoList.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpId);
            return SortedAoList;
        }
        #endregion // Public Methods Read


        #region Binaire MemoryDb2

        /// <summary>
        /// Schrijft de AlgObjecten van een MemoryDb weg.
        /// </summary>
        /// <param name="BinW">De out-file</param>
        /// <param name="VoorMemDbSegment">Indien voor het MemDb-segment wordt geschreven.</param>
        /// <param name="SortedAoList">De lijst met gesorteerde AlgObject-records.</param>
        internal void BinWrite(
            BinaryWriter BinW,
            bool VoorMemDbSegment,
            List<DhDbAlgObjectRec> SortedAoList)
        {
            DhDbLog.LogAssert(!DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS, "MDBAOBJST_BINWRI_EIGMODMAPS");
            int Count = SortedAoList.Count;
            for (int I = 0; I < Count; ++I)
            {
                // Each record is written as a listing entry (Opsomming), so the list order becomes
                // the file order. For the difference-file methods to pair records, that order has
                // to be ascending Id.
                SortedAoList[I].BinWrite(BinW, DhDbBinFileActie.Opsomming, true, VoorMemDbSegment, null, MemDbpManager);
            }
        }


        /// <summary>
        /// Maakt het verschilfile tussen binaire MemDbFiles.
        /// </summary>
        /// <param name="BinRNew">Bevat de records van de nieuwe file.</param>
        /// <param name="BinROld">Bevat de records van de oude file.</param>
        /// <param name="BinWDelta">De uit te voeren delta file.</param>
        /// <param name="AantAlgObjOld">Aantal records in de oude file.</param>
        /// <param name="AantAlgObjNew">Aantal records in de nieuwe file.</param>
        /// <param name="VoorMemDbSegment">Indien voor het MemDb-segment wordt geschreven.</param>
        internal void BinMaakVerschilFile(
            BinaryReader BinRNew,
            BinaryReader BinROld,
            BinaryWriter BinWDelta,
            UInt32 AantAlgObjOld,
            UInt32 AantAlgObjNew,
            bool VoorMemDbSegment)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_BINMVF_NOINIT");
            DhDbLog.LogAssert(!DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS, "MDBAOBJST_BINMVF_EIGMODMAPS");

            // Record counters passed by reference to the record constructor, one for each file.
            UInt64 TeFoundAlgObjOld = 0;
            UInt64 TeFoundAlgObjNew = 0;

            DhDbAlgObjectRec AlgObjRecOld = null;
            DhDbAlgObjectRec AlgObjRecNew = null;
            // Records read so far from each file, which limit further reads to the given counts.
            UInt32 ReedsInOldTot = 0;
            UInt32 ReedsInNewTot = 0;
            // The loop ends on the first pass that finds both slots empty and both files used up.
            bool AlgObjRecOldOfNewGevuldNaVerwerken = true;
            do
            {
                bool AlgObjSchrijfMarkOld = false;
                bool AlgObjSchrijfMarkNew = false;

                // A slot is refilled only when the previous pass emptied it, so the record that
                // has not been matched yet is kept for the next comparison.
                if (AlgObjRecOld == null && ReedsInOldTot < AantAlgObjOld)
                {
                    // Lees het volgende AlgObject uit de oude file.
                    AlgObjRecOld = new DhDbAlgObjectRec(BinROld, false, false, VoorMemDbSegment, MemDbpManager, ref TeFoundAlgObjOld, null);
                    ++ReedsInOldTot;
                }
                if (AlgObjRecNew == null && ReedsInNewTot < AantAlgObjNew)
                {
                    // Lees het volgende AlgObject uit de nieuwe file.
                    AlgObjRecNew = new DhDbAlgObjectRec(BinRNew, false, false, VoorMemDbSegment, MemDbpManager, ref TeFoundAlgObjNew, null);
                    ++ReedsInNewTot;
                }

                if (AlgObjRecOld != null && AlgObjRecNew != null)
                {
                    // Two-way merge on ascending Id. Example: old A, C and new B, C with A < B <
                    // C: A is smaller and is written as a delete, then B is smaller and is written
                    // as an add, and C is in both, so only its differences are written.
                    int CmpR = AlgObjRecOld.Id.CompareTo(AlgObjRecNew.Id);
                    if (CmpR < 0)
                        AlgObjSchrijfMarkOld = true;
                    else
                        if (CmpR > 0)
                            AlgObjSchrijfMarkNew = true;
                        else
                        {
                            // Matching Ids: the new record writes its changes relative to the old
                            // one, and both slots are then cleared.
                            AlgObjRecNew.BinWriteVerschillen(BinWDelta, VoorMemDbSegment, AlgObjRecOld, MemDbpManager);
                            AlgObjRecOld = null;
                            AlgObjRecNew = null;
                        }
                }
                else
                    if (AlgObjRecOld != null)
                        AlgObjSchrijfMarkOld = true;
                    else
                        if (AlgObjRecNew != null)
                            AlgObjSchrijfMarkNew = true;
                        else
                            AlgObjRecOldOfNewGevuldNaVerwerken = false;

                // AlgObjRecOld is voor verwijderen gemarkeerd
                if (AlgObjSchrijfMarkOld)
                {
                    // A record found only in the old file is written with action Verwijder.
                    AlgObjRecOld.BinWrite(BinWDelta, DhDbBinFileActie.Verwijder, false, VoorMemDbSegment, null, MemDbpManager);
                    AlgObjRecOld = null;
                }
                else
                    if (AlgObjSchrijfMarkNew)   // AlgObjRecNew is voor toevoegen gemarkeerd
                    {
                        // A record found only in the new file is written with action VoegToe.
                        AlgObjRecNew.BinWrite(BinWDelta, DhDbBinFileActie.VoegToe, false, VoorMemDbSegment, null, MemDbpManager);
                        AlgObjRecNew = null;
                    }
            } 
            while (AlgObjRecOldOfNewGevuldNaVerwerken);
        }

        /// <summary>
        /// Tables whose delta records belong to one AlgObject and are ordered by its Id
        /// (AlgObjectId1). Once the old records are used up, a header of any other table stops the
        /// loop in BinVerwerkVerschilFile.
        /// </summary>
        private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            return DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObject
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.Eigenschap
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.ItemMapping
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.ObjectMapping
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwItemRelatie
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwRelatie
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectItemRelatie
                || DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectRelatie;
        }

        /// <summary>
        /// Verwerkt een verschilfile tussen binaire MemDbFiles.
        /// </summary>
        /// <param name="BinROld">Bevat de records van de oude file.</param>
        /// <param name="BinRDelta">Bevat de records van de delta-file.</param>
        /// <param name="BinWNew">De uit te voeren nieuwe file.</param>
        /// <param name="AantAlgObjOld">Aantal records in de oude file.</param>
        /// <param name="VoorMemDbSegment">Indien voor het MemDb-segment wordt geschreven.</param>
        /// <param name="DFileRecKop">Header of delta-file-record.</param>
        internal void BinVerwerkVerschilFile(
            BinaryReader BinROld,
            BinaryReader BinRDelta,
            BinaryWriter BinWNew,
            UInt32 AantAlgObjOld,
            bool VoorMemDbSegment,
            DhDbBinDeltaFileRecordKop DFileRecKop)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOBJST_BINVVF_NOINIT");
            DhDbLog.LogAssert(!DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS, "MDBAOBJST_BINVVF_EIGMODMAPS");

            DhDbAlgObjectRec AlgObjRecOld = null;
            UInt32 ReedsInOldTot = 0;
            bool AlgObjRecOldNogVerwerken = true;
            // Running count of records in the new file: it starts at the old count, drops for each
            // deleted AlgObject and rises for each added one. Example: 100 old records, 2 deletes
            // and 3 adds give 101, which must match the bookkeeping at the end.
            UInt32 AantWegens1OfMeerEnAlsoGeenDelta = AantAlgObjOld;

            UInt64 TeFoundAlgObjOld = 0;
            UInt64 TeFoundAlgObjNew = 0;
            if (!VoorMemDbSegment)
            {
                // For the DiscDb segment a new position list is created, with room for the old
                // count plus 1000. Being static, it stays visible to every instance afterwards.
                OnzoekbareEigFilePosities = new List<UInt32>((int)AantAlgObjOld + 1000);
                OnzoekbareEigFilePositiesIndex = 0;
            }

            // The caller supplies the first delta header already read. The flag is recomputed each
            // time the header moves on.
            bool DeltaRecIsFamilieRecord = DeltaFileRecTabelIsFamilie(DFileRecKop);


            do
            {
                bool FileOldSchrijfMark = false;
                bool FileDeltaSchrijfMark = false;

                if (AlgObjRecOld == null && ReedsInOldTot < AantAlgObjOld)
                {
                    AlgObjRecOld = new DhDbAlgObjectRec(BinROld, false, false, VoorMemDbSegment, MemDbpManager, ref TeFoundAlgObjOld, null);
                    ++ReedsInOldTot;
                }

                if (AlgObjRecOld != null && DeltaRecIsFamilieRecord)
                {
                    // Delta records are ordered by AlgObject Id like the old file, so comparing
                    // the current old Id with the header's first AlgObject Id decides which side
                    // comes next.
                    int CmpR = AlgObjRecOld.Id.CompareTo(DFileRecKop.AlgObjectId1);
                    if (CmpR < 0)
                        FileOldSchrijfMark = true;
                    else
                        if (CmpR > 0)
                            FileDeltaSchrijfMark = true;
                        else
                        {
                            // Dit record komt in de te verwerken delta-file voor.
                            if (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObject && DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
                            {
                                // Het oude record vervalt.
                                --AantWegens1OfMeerEnAlsoGeenDelta;
                                // A deleted AlgObject is not written; only the next delta header
                                // is read.
                                DFileRecKop.Read(BinRDelta);
                            }
                            else
                            {
                                // The old record applies the delta records for its Id, reading
                                // them from the delta stream, and the updated record is then
                                // written as a listing entry.
                                AlgObjRecOld.BinVerwerkVerschilFile(BinRDelta, VoorMemDbSegment, DFileRecKop, MemDbpManager);
                                AlgObjRecOld.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, false, VoorMemDbSegment, null, MemDbpManager);
                            }
                            AlgObjRecOld = null;
                            // The header may have moved on during the previous step, so its family
                            // membership is checked again.
                            DeltaRecIsFamilieRecord = DeltaFileRecTabelIsFamilie(DFileRecKop);
                        }
                }
                else
                    if (AlgObjRecOld != null)
                        FileOldSchrijfMark = true;
                    else
                        if (DeltaRecIsFamilieRecord)
                            FileDeltaSchrijfMark = true;
                        else
                            AlgObjRecOldNogVerwerken = false;

                // AlgObjRecOld wordt ongewijzigd overgenomen
                if (FileOldSchrijfMark)
                {
                    // Old records without matching delta records are copied unchanged.
                    AlgObjRecOld.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, false, VoorMemDbSegment, null, MemDbpManager);
                    AlgObjRecOld = null;
                }
                else
                    if (FileDeltaSchrijfMark)
                    {
                        // Moet een toe te voegen record zijn.
                        DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObject, "MDBAOBJST_BINVVF_TABERR");
                        DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBAOBJST_BINVVF_ACTERR");
                        // A delta record with an Id below every remaining old record can only be
                        // an added AlgObject. It is read from the delta stream with its header,
                        // written as a listing entry, and the next header is read.
                        DhDbAlgObjectRec AlgObjRecDelta = new DhDbAlgObjectRec(BinRDelta, false, false, VoorMemDbSegment, MemDbpManager, ref TeFoundAlgObjNew, DFileRecKop);
                        AlgObjRecDelta.BinWrite(BinWNew, DhDbBinFileActie.Opsomming, false, VoorMemDbSegment, null, MemDbpManager);
                        ++AantWegens1OfMeerEnAlsoGeenDelta;
                        DFileRecKop.Read(BinRDelta);
                        DeltaRecIsFamilieRecord = DeltaFileRecTabelIsFamilie(DFileRecKop);
                    }
            }
            while (AlgObjRecOldNogVerwerken);
            UInt32 AantInSegment;
            // For the MemDb segment the static position list is dropped at the end. For the DiscDb
            // segment it stays in place.
            if (VoorMemDbSegment)
            {
                OnzoekbareEigFilePosities = null;
                OnzoekbareEigFilePositiesIndex = 0;
                AantInSegment = MemDbpManager.OutputBinFileBoekhouding.NAlgObjectInMemDbSegment;
            }
            else
                AantInSegment = MemDbpManager.OutputBinFileBoekhouding.NAlgObjectInDiscDbSegment;

            // The count for the new file must equal the bookkeeping count for the segment being
            // produced.
            DhDbLog.LogAssert(AantInSegment == AantWegens1OfMeerEnAlsoGeenDelta, "MDBAOBJST_BINVVF_AANTERR");
        }
        #endregion // Binaire MemoryDb2





        /// <summary>
        /// Collects a part-object and its tree descendants in pre-order, and for each of them the
        /// building objects that use it, as two flat lists that each end in a sentinel. An unknown
        /// Id or an object that is not a part-object throws.
        /// </summary>
        internal void GeefDoBoomNazatenEnHunBos(Guid OuderDoId, out List<DhDbAlgObject.DhDbDoBoomNazaat> NazaatDoList, out List<DhDbAlgObject.DhDbBoBijDoBoomNazaat> GebruikendeBoList)
        {
            DhDbAlgObjectRec OuderDoRec;
            /* MetVeldCheck */  DHash.TryGetValue(OuderDoId, out OuderDoRec);
            if (OuderDoRec == null)
            {
                throw new DhDbException
                    ("MDBAOBJST_GFDOBNEBO_NODO",
                     DhDbLogSeverity.StopAlg,
                     DbTagLees + " AlgObject bestaat niet: " + OuderDoId.ToString());
            }
            // Only part-objects and part-object instances are accepted.
            if (OuderDoRec.AlgObjectType != DhDbAlgObjectType.Deelobject
             && OuderDoRec.AlgObjectType != DhDbAlgObjectType.InstantieDeelobject)
            {
                string ASstr = OuderDoRec.MaakAlgObjStrMetType();
                throw new DhDbException
                    ("MDBAOBJST_GFDOBNEBO_NOTDO",
                     DhDbLogSeverity.StopAlg,
                     DbTagLees + " AlgObject is geen deelobject: " + ASstr);
            }
            NazaatDoList = new List<DhDbAlgObject.DhDbDoBoomNazaat>();
            GebruikendeBoList = new List<DhDbAlgObject.DhDbBoBijDoBoomNazaat>();

            // The root gets parent index -1.
            GeefDoBoomNazatenEnHunBosSub(OuderDoRec, -1, NazaatDoList, GebruikendeBoList);

            // De sentinel van de DO-lijst.
            DhDbAlgObject.DhDbDoBoomNazaat LastDoNazaatRec = new DhDbAlgObject.DhDbDoBoomNazaat(Guid.Empty, -1, GebruikendeBoList.Count);
            NazaatDoList.Add(LastDoNazaatRec);

            // De sentinel van de BO-lijst.
            DhDbAlgObject.DhDbBoBijDoBoomNazaat LastBoInDoKinderenRec = new DhDbAlgObject.DhDbBoBijDoBoomNazaat(Guid.Empty);
            GebruikendeBoList.Add(LastBoInDoKinderenRec);
        }

        /// <summary>
        /// Voegt het DO en zijn boomnazaten recursief toe aan de DO-lijst, met de BO's die ze gebruiken.
        /// </summary>
        private static void GeefDoBoomNazatenEnHunBosSub(DhDbAlgObjectRec DoRec, int OuderDoIndex, List<DhDbAlgObject.DhDbDoBoomNazaat> NazaatDoList, List<DhDbAlgObject.DhDbBoBijDoBoomNazaat> GebruikendeBoList)
        {
            // Het DO zelf
            DhDbAlgObject.DhDbDoBoomNazaat DhDbDoBoomKopNazaatRec = new DhDbAlgObject.DhDbDoBoomNazaat(DoRec.Id, OuderDoIndex, GebruikendeBoList.Count);
            // Each entry stores the Id, the index of its parent and where its BOs start in
            // GebruikendeBoList. The index this node receives becomes the parent index for its
            // children.
            int DoBaasIndex = NazaatDoList.Count;
            NazaatDoList.Add(DhDbDoBoomKopNazaatRec);

            // De BO's die dit DO gebruiken
            for (DhDbQueueItem QI = DoRec.QOmvatDeelobjectRelaties.QHead.Next; QI != QI.QHead; QI = QI.Next)
            {
                // The using building object is found through the relation's owning part-object
                // item relation and the building object it belongs to.
                DhDbAlgObject.DhDbBoBijDoBoomNazaat BoBijDoBoomKopNazaatRec = new DhDbAlgObject.DhDbBoBijDoBoomNazaat(
                  ((DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)QI.Data).QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject.Id);
                GebruikendeBoList.Add(BoBijDoBoomKopNazaatRec);
            }

            // Afdaling in de boom
            if (DoRec.QOmvatBoomkinderen != null)
            {
                // Recursion depth equals tree depth. Children are visited in queue order, and each
                // child's whole subtree is listed before its next sibling.
                for (DhDbQueueItem QI = DoRec.QOmvatBoomkinderen.Next; QI != QI.QHead; QI = QI.Next)
                {
                    GeefDoBoomNazatenEnHunBosSub(((DhDbAlgObjectRec)QI.Data), DoBaasIndex, NazaatDoList, GebruikendeBoList);
                }
            }
        }


        /// <summary>
        /// Bitwise OR of all marks. Example: marks 1, 0 and 4 give 5, so a result of zero means no
        /// record is marked.
        /// </summary>
        internal UInt32 GeefMarkeringenAlleAlgObjecten()
        {
            UInt32 Opslag = 0;
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                Opslag |= KeyValueRec.Mark;
            }
            return Opslag;
        }

        /// <summary>
        /// Maakt de marks van alle AoRecs schoon en telt het aantal gemarkeerde
        /// </summary>
        /// <returns>Aantal met een mark > 0.</returns>
        internal int OnMarkeerAlleAlgObjectenEnTel()
        {
            // Counts and clears in one pass. Records that are already zero are not written.
            int Opslag = 0;
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                if (KeyValueRec.Mark != 0)
                {
                    ++Opslag;
                    KeyValueRec.Mark = 0;
                }
            }
            return Opslag;
        }


        /// <summary>
        /// Maakt de marks van alle AoRecs schoon
        /// </summary>
        internal void OnMarkeerAlleAlgObjecten()
        {
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                // Clears every mark without counting; the faster variant of
                // OnMarkeerAlleAlgObjectenEnTel when the count is not needed.
                KeyValueRec.Mark = 0;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Geeft leesbare Db-tag terug, gebruikt bij logmeldingen.
        /// </summary>
        private string DbTagDefault
        { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDefault; } }

        private string DbTagLees
        { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbLees; } }

        private string DbTagMuteer
        { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer; } }


        /// <summary>
        /// Wist de Tids van alle AlgObjecten en ruimt de Tid-hash op; bewaart deze desgewenst.
        /// </summary>
        /// <param name="BewaarOudeTids">Ja/nee bewaren.</param>
        /// <param name="OudeTidDHash">De bewaarde Tid-hash, of null.</param>
        internal void WisTids(bool BewaarOudeTids, out Dictionary<System.Guid, DhDbAlgObjectRec> OudeTidDHash)
        {
            // Requires an existing Tid dictionary.
            DhDbLog.LogAssert(TidDHash != null, "MDBAOBJST_WISTIDS_TIDDHASH");
            if (BewaarOudeTids)
                OudeTidDHash = TidDHash;
            else 
                OudeTidDHash = null;
            // The Tid index is gone after this call. Tid lookups need VulTids or HerstelTids
            // first.
            TidDHash = null;

            foreach (KeyValuePair<System.Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                // Only the Tid fields change. Ids, the Id dictionary and the VolgNr index stay as
                // they are.
                KeyValueRec.Tid = Guid.Empty;
            }
        }

        /// <summary>
        /// Geeft alle AlgObjecten een nieuwe Tid en stopt deze in de Tid-hash; de oude Tid-hash kan worden bewaard.
        /// </summary>
        /// <param name="ErWarenAlTids">Zit er al iets ingevuld.</param>
        /// <param name="BewaarOudeTids">Ja/nee bewaren.</param>
        /// <param name="OudeTidDHash">De bewaarde Tid-hash, of null.</param>
        internal void VulTids(bool ErWarenAlTids, bool BewaarOudeTids, out Dictionary<System.Guid, DhDbAlgObjectRec> OudeTidDHash)
        {
            OudeTidDHash = null;
            // A new dictionary is created when none can be reused, either because the old one is
            // handed to the caller or because there was none.
            bool InitTidDHashMetCountMetHashGroot = false;

            if (ErWarenAlTids)
            {
                DhDbLog.LogAssert(TidDHash != null, "MDBAOBJST_VULTIDS_TIDDHASH1");
                if (BewaarOudeTids)
                {
                    OudeTidDHash = TidDHash;
                    TidDHash = null;
                    InitTidDHashMetCountMetHashGroot = true;
                }
                else
                    TidDHash.Clear();
            }
            else
            {
                DhDbLog.LogAssert(TidDHash == null, "MDBAOBJST_VULTIDS_TIDDHASH2");
                InitTidDHashMetCountMetHashGroot = true;
            }

            if (InitTidDHashMetCountMetHashGroot)
            {
                int AantalAoRecs = DHash.Count;
                // The capacity equals the current number of records.
                TidDHash = new Dictionary<Guid, DhDbAlgObjectRec>(AantalAoRecs);
            }

            foreach (KeyValuePair<System.Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                // Every record gets a new random Guid. Dictionary.Add throws if two of them ever
                // collide.
                KeyValueRec.Tid = Guid.NewGuid();
                TidDHash.Add(KeyValueRec.Tid, KeyValueRec);
            }
        }

        /// <summary>
        /// Herstelt de Tids van de AlgObjecten uit de gegeven Tid-hash en neemt deze weer in gebruik.
        /// </summary>
        /// <param name="OudeTidDHash">De bewaarde Tid-hash.</param>
        internal void HerstelTids(Dictionary<System.Guid, DhDbAlgObjectRec> OudeTidDHash)
        {
            // Writes each saved key back onto its record and makes the saved dictionary the live
            // Tid index again.
            foreach (KeyValuePair<System.Guid, DhDbAlgObjectRec> KV in OudeTidDHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                Guid Tid = KV.Key;
                KeyValueRec.Tid = Tid;
            }
            TidDHash = OudeTidDHash;
        }


        /// <summary>
        /// Maakt de indexen op Id en, bij een MultiPartitieDb, op Tid aan.
        /// </summary>
        /// <param name="AantAlgObjecten">AantAlgObjecten.</param>
        private void InitialiseerIndexenOpId(Int32 AantAlgObjecten)
        {
            // Default sleutelwaarde is Id.
            DHash = new Dictionary<Guid, DhDbAlgObjectRec>(AantAlgObjecten);

            // Bij een MultiPartitieDb ook een index op TID.
            if (MemDbpManager.IsMultiPartitieDb)
                TidDHash = new Dictionary<Guid, DhDbAlgObjectRec>(AantAlgObjecten);
        }


        /// <summary>
        /// VolgNr's tot en met MaxVolgNrInAlgObjectArray worden geindexeerd in een array, hogere waarden in een hash.
        /// Een array wordt alleen gebruikt als deze hoogstens 6 keer zo groot is als het aantal VolgNr's dat erin komt.
        /// </summary>
        internal void MaakVolgNrIndex()
        {
            // The log shows the counts before the choice. Keus ends as niets, array, hash or
            // array+hash.
            String Log = DbTagDefault + " AO HWM=" + mVolgNrHwm.ToString()
                       + " MaxVNrInArr=" + MaxVolgNrInAlgObjectArray.ToString()
                       + " #InArr=" + AantalInAlgObjectArray.ToString()
                       + " #InHash=" + AantalInVolgNrHash.ToString()
                       + " Keus=";
            String Keus = "niets";
            if (MaxVolgNrInAlgObjectArray > 0)
            {
                // Example: 100 array candidates with a largest VolgNr of 500 get an array of 501
                // slots, since 500 is at most 600. With a largest VolgNr of 1000, all 100 go to
                // the hash instead.
                if (MaxVolgNrInAlgObjectArray <= 6 * AantalInAlgObjectArray)
                {
                    // Slot 0 is never used, because VolgNr 0 means no number.
                    AlgObjectArray = new DhDbAlgObjectRec[MaxVolgNrInAlgObjectArray + 1];
                    Keus = "array";
                }
                else
                {
                    // Array zou te dun gevuld zijn: alles in de hash.
                    AantalInVolgNrHash += AantalInAlgObjectArray;
                    // The candidates move to the hash count and the maximum drops to 0, so every
                    // VolgNr goes to the hash in the fill pass below.
                    AantalInAlgObjectArray = 0;
                    MaxVolgNrInAlgObjectArray = 0;
                }
            }
            if (AantalInVolgNrHash > 0)
            {
                // The capacity comes from the counted total. Later direct adds may grow the
                // dictionary.
                VolgNrHash = new Dictionary<UInt32, DhDbAlgObjectRec>((int)AantalInVolgNrHash);
                if (AlgObjectArray == null)
                {
                    Keus = "hash";
                }
                else
                {
                    Keus = "array+hash";
                }
            }
            DhDbLog.LogTrace("MDBAOBJST_MKVNRIX_INFO", DhDbLogSeverity.Stat16, Log + Keus);

            int AantVolgNrs = 0;
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> KV in DHash)
            {
                DhDbAlgObjectRec KeyValueRec = KV.Value;
                if (KeyValueRec.VolgNr != 0)
                {
                    // Fill pass: each numbered record goes into the array when its VolgNr is at or
                    // below the maximum, otherwise into the hash through the indexer, where a
                    // duplicate overwrites the earlier record and is detected below.
                    if (KeyValueRec.VolgNr <= MaxVolgNrInAlgObjectArray)
                    {
                        // An occupied slot means two records share a VolgNr. The lenient mode logs
                        // and keeps the first record, the strict mode throws.
                        if (AlgObjectArray[KeyValueRec.VolgNr] == null)
                            AlgObjectArray[KeyValueRec.VolgNr] = KeyValueRec;
                        else
                        {
                            String Naam1 = KeyValueRec.MaakAlgObjStrMetType();
                            String Naam2 = AlgObjectArray[KeyValueRec.VolgNr].MaakAlgObjStrMetType();
                            string Msg = DbTagDefault + " AlgObjecten " + Naam1 + " en " + Naam2 + " botsen op VolgNr=" + KeyValueRec.VolgNr.ToString();
                            if (DhDbDataManager.COULANT_MODUS)
                                DhDbLog.LogError("MDBAOBJST_MKVNRIX_VNRBTS1", DhDbLogSeverity.Set12, Msg);
                            else
                                throw new DhDbException("MDBAOBJST_MKVNRIX_VNRBTS2", DhDbLogSeverity.Set01, Msg);
                        }
                    }
                    else
                    {
                        VolgNrHash[KeyValueRec.VolgNr] = KeyValueRec;
                        ++AantVolgNrs;
                    }
                }
            }
            if (VolgNrHash != null)
            {
                // Duplicates in the hash show up as the difference between records written and
                // distinct keys. Example: 5 writes for 4 keys gives 1.
                int NBotsend = AantVolgNrs - VolgNrHash.Count;
                if (NBotsend != 0)
                {
                    string Msg = DbTagDefault + " Er zijn AlgObjecten met niet-uniek VolgNr groter dan " + MaxVolgNrInAlgObjectArray.ToString() + ", #=" + NBotsend.ToString();
                    if (DhDbDataManager.COULANT_MODUS)
                        DhDbLog.LogError("MDBAOBJST_MKVNRIX_VNRBTS3", DhDbLogSeverity.Set12, Msg);
                    else
                        throw new DhDbException("MDBAOBJST_MKVNRIX_VNRBTS4", DhDbLogSeverity.Set01, Msg);
                }
            }
        }



        /// <summary>
        /// Called by Reset. It drops the indexes, but the Geinitialiseerd flag is left to the
        /// caller.
        /// </summary>
        private void RuimIndexenOp()
        {
            DHash = null;
            TidDHash = null;
            AlgObjectArray = null;
            VolgNrHash = null;
            AantalInAlgObjectArray = 0;
            AantalInVolgNrHash = 0;
            MaxVolgNrInAlgObjectArray = 0;
            mVolgNrHwm = 0;
        }

        /// <summary>
        /// Voegt het record toe aan de indexen van de AlgObjectSet.
        /// </summary>
        /// <param name="AoRec">Het toe te voegen AlgObject</param>
        /// <param name="VoorIdIndexen">Het toe te voegen AlgObject wordt geindexeerd op het Id</param>
        /// <param name="VoorVolgNrIndex">Het toe te voegen AlgObject wordt geindexeerd op het VolgNr</param>
        internal void VoegToeAanIndexen(DhDbAlgObjectRec AoRec, bool VoorIdIndexen, bool VoorVolgNrIndex)
        {
            if (VoorIdIndexen)
            {
                // Dictionary.Add throws ArgumentException on a duplicate Id or Tid.
                DHash.Add(AoRec.Id, AoRec);
                if (MemDbpManager.IsMultiPartitieDb)
                {
                    // In a multi-partition database every record must have a Tid before it is
                    // added.
                    DhDbLog.LogAssert(AoRec.Tid != Guid.Empty, "MDBAOBJST_VOTOAIXN_NOTID");
                    TidDHash.Add(AoRec.Tid, AoRec);
                }
            }
            if (AoRec.VolgNr != 0)
            {
                if (VoorVolgNrIndex)
                {
                    // Direct mode, used for user adds: the array slot must be free, and a VolgNr
                    // above the maximum goes to the hash, which is created here if no load
                    // produced one.
                    if (AoRec.VolgNr <= MaxVolgNrInAlgObjectArray)
                    {
                        DhDbLog.LogAssert(AlgObjectArray[AoRec.VolgNr] == null, "MDBAOBJST_VOTOAIXN_ARFREPLEK");
                        AlgObjectArray[AoRec.VolgNr] = AoRec;
                        ++AantalInAlgObjectArray;
                    }
                    else
                    {
                        if (VolgNrHash == null)
                        {
                            DhDbLog.LogAssert(AantalInVolgNrHash == 0, "MDBAOBJST_VOTOAIXN_NINHASH");
                            VolgNrHash = new Dictionary<UInt32, DhDbAlgObjectRec>();
                        }
                        VolgNrHash.Add(AoRec.VolgNr, AoRec);
                        ++AantalInVolgNrHash;
                    }
                }
                else
                {
                    // Alleen tellen; de VolgNr-index wordt later door MaakVolgNrIndex() opgebouwd.
                    if (AoRec.VolgNr <= mVolgNrHwm)
                    {
                        // Counting mode: a VolgNr up to the high-water mark is an array candidate
                        // and raises the maximum. Example: with a mark of 1000, VolgNrs 3 and 700
                        // give two candidates and a maximum of 700, while 1200 counts for the
                        // hash.
                        ++AantalInAlgObjectArray;
                        if (AoRec.VolgNr > MaxVolgNrInAlgObjectArray)
                            MaxVolgNrInAlgObjectArray = AoRec.VolgNr;
                    }
                    else
                        ++AantalInVolgNrHash;
                }
            }
        }

        /// <summary>
        /// Verwijdert het record uit de indexen van de AlgObjectSet.
        /// </summary>
        private void VerwijderUitIndexen(DhDbAlgObjectRec AoRec)
        {
            // Dictionary.Remove returns false without error for a key that is not present.
            DHash.Remove(AoRec.Id);
            if (MemDbpManager.IsMultiPartitieDb)
                TidDHash.Remove(AoRec.Tid);

            if (AoRec.VolgNr != 0)
            {
                if (AoRec.VolgNr <= MaxVolgNrInAlgObjectArray)
                {
                    // An empty slot is skipped and leaves the array count unchanged. A slot
                    // holding another record is reported by assert.
                    if (AlgObjectArray[AoRec.VolgNr] != null)
                    {
                        DhDbLog.LogAssert(AlgObjectArray[AoRec.VolgNr] == AoRec, "MDBAOBJST_VRWUIXN_OTHER");
                        AlgObjectArray[AoRec.VolgNr] = null;
                        --AantalInAlgObjectArray;
                    }
                }
                else
                    if (VolgNrHash != null)
                    {
                        VolgNrHash.Remove(AoRec.VolgNr);
                        --AantalInVolgNrHash;
                    }
            }
        }

        /// <summary>
        /// Haalt het record binnen de AlgObjectSet op basis van het VolgNr op.
        /// </summary>
        /// <param name="VolgNr">Het te lezen VolgNr van het AlgObject</param>
        /// <returns>Referentie naar AlgObjectRec, of null.</returns>
        internal DhDbAlgObjectRec LeesMbvVolgNrIndex(UInt32 VolgNr)
        {
            // VolgNr 0 means no number and never matches a record.
            if (VolgNr == 0)
                return null;
            else
            {
                DhDbAlgObjectRec Value;
                // Values up to the maximum are looked up in the array only, never in the hash.
                if (VolgNr <= MaxVolgNrInAlgObjectArray)
                    Value = AlgObjectArray[VolgNr];
                else
                {
                    if (VolgNrHash == null)
                        return null;
                    else
                        VolgNrHash.TryGetValue(VolgNr, out Value);
                }
                return Value;
            }
        }

        /// <summary>
        /// Geeft aan of er een record met het gegeven VolgNr bestaat.
        /// </summary>
        /// <returns>True/False.</returns>
        internal Boolean BestaatMbvVolgNrIndex(UInt32 VolgNr)
        {
            // Same decision as LeesMbvVolgNrIndex, but returns only whether a record exists.
            // VerifieerVoegToeDoorUser uses it for the uniqueness check.
            if (VolgNr == 0)
                return false;
            else 
                if (VolgNr <= MaxVolgNrInAlgObjectArray)
                    return AlgObjectArray[VolgNr] != null;
                else 
                {
                    if (VolgNrHash == null)
                        return false;
                    else return VolgNrHash.ContainsKey(VolgNr);
                }
        }

        /// <summary>
        /// Geeft het AlgObject-record bij het gegeven Id.
        /// </summary>
        /// <param name="Id">Het Id.</param>
        /// <param name="MoetBestaan">Indien true: exception als het record niet bestaat.</param>
        /// <returns>AoRec.</returns>
        internal DhDbAlgObjectRec GetAoRecAdhvId(Guid Id, bool MoetBestaan)
        {
            DhDbAlgObjectRec AoRec;
            /* MetVeldCheck */  DHash.TryGetValue(Id, out AoRec);
            // With MoetBestaan false, a missing Id returns null.
            if (MoetBestaan)
            {
                if (AoRec == null)
                    throw new DhDbException("MDBAOBJST_GETAORECID_NOAO", DhDbLogSeverity.Set06,
                                            string.Format("Geen AoRec te vinden bij ID={{{0}}}", Id));
            }
            return AoRec;
        }

        /// <summary>
        /// Geeft het AlgObject-record bij de gegeven Tid.
        /// </summary>
        /// <param name="Tid">Het AlgObject.Tid.</param>
        /// <returns>AoRec.</returns>
        internal DhDbAlgObjectRec GetAoRecAdhvTid(Guid Tid)
        {
            DhDbAlgObjectRec AoRec;
            /* MetVeldCheck */  TidDHash.TryGetValue(Tid, out AoRec);
            // Requires TidDHash, which exists in a multi-partition database or after VulTids. A
            // missing Tid is an error.
            if (AoRec == null)
                throw new DhDbException("MDBAOBJST_GETAORECTID_NOAO", DhDbLogSeverity.Set06,
                                        string.Format("Geen AoRec te vinden bij TID={{{0}}}", Tid));
            return AoRec;
        }

        /// <summary>
        /// Geeft de Tid-sleutel terug bij het gegeven Id.
        /// </summary>
        /// <param name="Id">Het Id.</param>
        /// <returns>De Tid.</returns>
        internal Guid GetTidAdhvId(Guid Id)
        { 
            DhDbAlgObjectRec pAoRec;
            /* MetVeldCheck */  DHash.TryGetValue(Id, out pAoRec);
            if (pAoRec == null)
                throw new DhDbException("MDBAOBJST_GETTIDID_NOAO", DhDbLogSeverity.Set06,
                                        string.Format("Geen AoRec te vinden bij ID={{{0}}}", Id));
            // A missing Id throws. The second overload reports it through Gevonden instead.
            return pAoRec.Tid; 
        }

        /// <summary>
        /// Geeft de Tid bij het gegeven Id en geeft aan of het record gevonden is.
        /// </summary>
        /// <param name="Id">Het Id.</param>
        /// <param name="Gevonden">Indien het record gevonden is.</param>
        /// <returns>De Tid indien gevonden, anders Guid.Empty.</returns>
        internal Guid GetTidAdhvId(Guid Id, out bool Gevonden)
        {
            DhDbAlgObjectRec AoRec;
            /* MetVeldCheck */  DHash.TryGetValue(Id, out AoRec);
            // Non-throwing variant: Guid.Empty comes back when the Id is not found.
            Gevonden = (AoRec != null);
            if (Gevonden)
                return AoRec.Tid;
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Geeft de Id-sleutel terug bij het gegeven Tid.
        /// </summary>
        /// <param name="Tid">Het Tid.</param>
        /// <returns>De Id.</returns>
        internal Guid GetIdAdhvTid(Guid Tid)
        {
            DhDbAlgObjectRec AoRec;
            /* MetVeldCheck */ TidDHash.TryGetValue(Tid, out AoRec);
            if (AoRec == null)
                throw new DhDbException("MDBAOBJST_GETIDTID_NOAO", DhDbLogSeverity.Set06,
                                        string.Format("Geen AoRec te vinden bij TID={{{0}}}", Tid));
            // A missing Tid throws.
            return AoRec.Id;
        }


        /// <summary>
        /// High-water mark of the VolgNrs ever created in this database. LeesTabelInUitSqlServerCe
        /// sets it from the admin table before loading, and RuimIndexenOp resets it to zero.
        /// </summary>
        internal UInt32 VolgNrHwm
        {
            get { return mVolgNrHwm; }
            set { mVolgNrHwm = value; }
        }
        #endregion // Private Methods
    }
}
