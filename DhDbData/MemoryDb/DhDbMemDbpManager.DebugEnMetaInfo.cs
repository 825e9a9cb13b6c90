/*
 * Traces memory-database records for diagnostics, and writes, reads and checks the meta line that
 * opens or closes a binary file. Each public static Debug or Dump method takes
 * DhDbDataManager.LOCK_OBJECT, resolves a database partition and calls a private instance method
 * that looks the id up in that partition's sets. DhDbBinFileMetaInfo is completed by Aanvullen and
 * written by BinWrite. BinRead parses it back as key=value items, and the Controleer methods
 * compare it with expected values. Header checks and ZetBinFileVersie share the static
 * BinFileVersieInGebruik, so the first header handled fixes the version that later ones must
 * match.
 */
using System;
using System.Diagnostics;
using DorviNo;
using ValleZa;
using System.Collections.Generic;
using System.IO;                        //Voor BinaryWriter enzo.
using System.Data.SqlServerCe;
using System.Globalization;
using System.Text;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Alles te maken met T_MemDbpManager.
    /// </summary>
    public partial class DhDbMemDbpManager : IDhDbMemDbpManager
    {
        /// <summary>
        /// Runs the same VulTids step on the algobject set and then on the item set. Each set
        /// returns its own dictionary, which a caller later hands back unchanged to HerstelTids.
        /// </summary>
        internal void VulTids(bool ErWarenAlTids, bool BewaarOudeTids, out Dictionary<Guid, DhDbAlgObjectRec> OudeAoTidDHash, out Dictionary<Guid, DhDbItemRec> OudeItemTidDHash)
        {
            AlgObjectSet.VulTids(ErWarenAlTids, BewaarOudeTids, out OudeAoTidDHash);
            ItemSet.VulTids(ErWarenAlTids, BewaarOudeTids, out OudeItemTidDHash);
        }

        /// <summary>
        /// Gives each dictionary from VulTids back to the set that produced it, algobjects first,
        /// then items.
        /// </summary>
        internal void HerstelTids(Dictionary<Guid, DhDbAlgObjectRec> OudeAoTidDHash, Dictionary<Guid, DhDbItemRec> OudeItemTidDHash)
        {
            AlgObjectSet.HerstelTids(OudeAoTidDHash);
            ItemSet.HerstelTids(OudeItemTidDHash);
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een bot. 
        /// </summary>
        /// <param name="BotId">De te dumpen item.</param>
        /// <param name="ExtraInfo">Zetten als "" als er geen gebruik voor is.</param>
        /// <param name="Dump">true als er gedumpt moet worden.</param>
        public static void DebugBot(Guid BotId, string ExtraInfo, bool Dump)
        {
            // Both DebugBot and DebugDot read from whichever partition
            // GeefDeEersteDeBesteDatabasePartitie returns, not from one chosen by the caller. The
            // lock serialises the lookup with other code that holds the same lock object.
            lock (DhDbDataManager.LOCK_OBJECT)
                Kluis2.DhDbDBPartitieSet.GeefDeEersteDeBesteDatabasePartitie().MemDbpManager.DebugBotIntern(BotId, ExtraInfo, Dump);
        }

        private void DebugBotIntern(Guid BotId, string ExtraInfo, bool Dump)
        {
            DhDbKlasseRec SomeKlasseRec;
            // The klasse lookup runs whether or not Dump is set. A null result means the id is
            // unknown, and the line shows "???" with the raw id.
            SomeKlasseRec = KlasseSet.GeefKlasseRec(BotId);
            if (Dump)
            {
                if (SomeKlasseRec == null)
                    DhDbLog.QTrace(">>>BOT=??? {" + BotId.ToString() + "} " + ExtraInfo);
                else
                    DhDbLog.QTrace(">>>BOT=" + SomeKlasseRec.KlasseBasisRec.NaamAfkorting + " {" + SomeKlasseRec.KlasseBasisRec.Id.ToString() + "} " + ExtraInfo);
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een dot. 
        /// </summary>
        /// <param name="DotId">De te dumpen item.</param>
        /// <param name="Dump">true als er gedumpt moet worden.</param>
        public static void DebugDot(Guid DotId, bool Dump)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
                Kluis2.DhDbDBPartitieSet.GeefDeEersteDeBesteDatabasePartitie().MemDbpManager.DebugDotIntern(DotId, Dump);
        }

        private void DebugDotIntern(Guid DotId, bool Dump)
        {
            DhDbKlasseRec SomeKlasseRec;
            // Same pattern as DebugBotIntern, but with no extra info and with the deeper ">>>>>>"
            // prefix.
            SomeKlasseRec = KlasseSet.GeefKlasseRec(DotId);
            if (Dump)
            {
                if (SomeKlasseRec == null)
                    DhDbLog.QTrace(">>>>>>DOT=??? {" + DotId.ToString() + "}");
                else
                    DhDbLog.QTrace(">>>>>>DOT=" + SomeKlasseRec.KlasseBasisRec.NaamAfkorting + " {" + SomeKlasseRec.KlasseBasisRec.Id.ToString() + "}");
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een bo. 
        /// </summary>
        /// <param name="BoId">De te dumpen item.</param>
        /// <param name="EboId">Guid.Empty als er geen gebruik voor is.</param>
        /// <param name="Pop">-1 als er geen gebruik voor is.</param>
        /// <param name="AfstandTotBron">255 als er geen gebruik voor is.</param>
        /// <param name="RestInfo">Zetten als "" als er geen gebruik voor is.</param>
        /// <param name="Dump">true als er gedumpt moet worden.</param>
        /// <param name="DbPartitieSpecId">Specificatie van de databasepartitie.</param>
        /// <param name="Niveau">0 voor de default-dbp van dbpId, 1 voor de cachebuddy hiervan. </param>
        public static void DebugBo(Guid BoId, Guid EboId, int Pop, byte AfstandTotBron, string RestInfo, bool Dump, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // Niveau is passed by ref to BepaalDbpUitDbpSpecEnNiveau, which picks the partition
            // from the spec id and the level: 0 for the default partition, 1 for its cache buddy.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Kluis2.DhDbDBPartitie LokDbp;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out LokDbp);
                LokDbp.MemDbpManager.DebugBoIntern(BoId, EboId, Pop, AfstandTotBron, RestInfo, Dump);
            }
        }

        private void DebugBoIntern(Guid BoId, Guid EboId, int Pop, byte AfstandTotBron, string RestInfo, bool Dump)
        {
            DhDbAlgObjectRec SomeAlgObjectRec;
            // TryGetValue leaves SomeAlgObjectRec null when the id is absent, and that selects the
            // "???" line below.
            AlgObjectSet.DHash.TryGetValue(BoId, out SomeAlgObjectRec);
            if (Dump)
            {
                // Sentinel arguments drop their parts from the line, because Pop below 0 and
                // AfstandTotBron 255 leave the strings null and concatenation treats null as
                // empty. For example, Pop 3 and afstand 2 give "afst=2:" before the object string
                // and "pop=3 " before RestInfo.
                string PopStr = null;
                if (Pop >= 0)
                    PopStr = "pop=" + Pop.ToString() + " ";
                string AfstStr = null;
                if (AfstandTotBron != 255)
                    AfstStr = "afst=" + AfstandTotBron+ ":";
                if (SomeAlgObjectRec == null)
                    DhDbLog.QTrace(">>>BO=??? {" + BoId.ToString() + "} " + AfstStr + PopStr + RestInfo);
                else
                {
                    string AlgObjStr = SomeAlgObjectRec.MaakAlgObjStrMetType();
                    string EboIdStr;
                    // An empty EboId is shown as {0} instead of its full text.
                    if (EboId == Guid.Empty) EboIdStr = "0";
                    else EboIdStr = EboId.ToString();
                    DhDbLog.QTrace(">>>BO:" + AfstStr + AlgObjStr + " Ebo={" + EboIdStr + "} " + PopStr + RestInfo);
                }
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een do. 
        /// </summary>
        /// <param name="DoId">De te dumpen item.</param>
        /// <param name="Pop">-1 als er geen gebruik voor is.</param>
        /// <param name="Dump">true als er gedumpt moet worden.</param>
        /// <param name="DbPartitieSpecId">Specificatie van de databasepartitie.</param>
        /// <param name="Niveau">0 voor de default-dbp van dbpId, 1 voor de cachebuddy hiervan. </param>
        public static void DebugDo(Guid DoId, int Pop, bool Dump, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Kluis2.DhDbDBPartitie LokDbp;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out LokDbp);
                LokDbp.MemDbpManager.DebugDoIntern(DoId, Pop, Dump);
            }
        }

        private void DebugDoIntern(Guid DoId, int Pop, bool Dump)
        {
            DhDbAlgObjectRec SomeAlgObjectRec;
            AlgObjectSet.DHash.TryGetValue(DoId, out SomeAlgObjectRec);
            if (Dump)
            {
                {
                    string PopStr = null;
                    // Unlike DebugBoIntern, the pop part has a leading space here, because it
                    // follows the closing brace or the object string directly.
                    if (Pop >= 0)
                        PopStr = " pop=" + Pop.ToString() + " ";
                    if (SomeAlgObjectRec == null)
                        DhDbLog.QTrace(">>>>>>DO=??? {" + DoId.ToString() + "}" + PopStr);
                    else
                    {
                        string AlgObjStr = SomeAlgObjectRec.MaakAlgObjStrMetType();
                        DhDbLog.QTrace(">>>>>>DO=" + AlgObjStr + PopStr);
                    }
                }
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een item. 
        /// </summary>
        /// <param name="ItemId">De te dumpen item.</param>
        /// <param name="Pop">-1 als er geen gebruik voor is.</param>
        /// <param name="Dump">true als er gedumpt moet worden.</param>
        /// <param name="DbPartitieSpecId">Specificatie van de databasepartitie.</param>
        /// <param name="Niveau">0 voor de default-dbp van dbpId, 1 voor de cachebuddy hiervan. </param>
        public static void DebugItem(Guid ItemId, int Pop, bool Dump, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Kluis2.DhDbDBPartitie LokDbp;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out LokDbp);
                LokDbp.MemDbpManager.DebugItemIntern(ItemId, Pop, Dump);
            }
        }

        private void DebugItemIntern(Guid ItemId, int Pop, bool Dump)
        {
            DhDbItemRec SomeItemRec;
            // Same lookup pattern on the item set. A found item is traced as the klasse short
            // name, a dot, the item name and the id.
            ItemSet.DHash.TryGetValue(ItemId, out SomeItemRec);
            if (Dump)
            {
                {
                    string PopStr = null;
                    if (Pop >= 0)
                        PopStr = "pop=" + Pop.ToString() + " ";
                    if (SomeItemRec == null)
                        DhDbLog.QTrace(">>>>>>ITEM=??? {" + ItemId.ToString() + "} " + PopStr);
                    else
                    {
                        DhDbKlasseRec Bot = SomeItemRec.HoortBijKlasse;
                        DhDbLog.QTrace(">>>>>>ITEM=" + Bot.KlasseBasisRec.NaamAfkorting + "." + SomeItemRec.Naam + " {" + SomeItemRec.Id.ToString() + "} " + PopStr);
                    }
                }
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt een Algobject (dot/do/bo) 
        /// </summary>
        /// <param name="Id">Het te dumpen algobject.</param>
        /// <param name="DbPartitieSpecId">Specificatie van de databasepartitie.</param>
        /// <param name="Niveau">0 voor de default-dbp van dbpId, 1 voor de cachebuddy hiervan. </param>
        public static void DumpAlgObject(Guid Id, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Kluis2.DhDbDBPartitie LokDbp;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out LokDbp);
                LokDbp.MemDbpManager.DumpAlgObjectIntern(Id);
            }
        }

        private void DumpAlgObjectIntern(Guid Id)
        {
            DhDbAlgObjectRec SomeAlgObjectRec;
            AlgObjectSet.DHash.TryGetValue(Id, out SomeAlgObjectRec);
            // Unlike the Debug methods there is no Dump flag, so a trace line is always written.
            if (SomeAlgObjectRec == null)
                DhDbLog.QTrace(">>>>>>AO=???{" + Id.ToString() + "}");
            else
            {
                string AlgObjStr = SomeAlgObjectRec.MaakAlgObjStrMetType();
                DhDbLog.QTrace(">>>>>>AO=" + AlgObjStr);
            }
        }

        /// <summary>
        /// DIAGNOSTIEK/DEBUG. Dumpt de eigenschap met opgegeven AlgObjectId en ItemId. 
        /// </summary>
        /// <param name="AoId">Kunt ook Guid.Empty geven.</param>
        /// <param name="ItemId">Kunt ook Guid.Empty geven.</param>
        /// <param name="DbPartitieSpecId">Specificatie van de databasepartitie.</param>
        /// <param name="Niveau">0 voor de default-dbp van dbpId, 1 voor de cachebuddy hiervan. </param>
        public static void DumpEigenschap(Guid AoId, Guid ItemId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Kluis2.DhDbDBPartitie LokDbp;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out LokDbp);
                LokDbp.MemDbpManager.DumpEigenschapIntern(AoId, ItemId);
            }
        }

        private void DumpEigenschapIntern(Guid AoId, Guid ItemId)
        {
            // KeyStr is the two ids in braces back to back. It appears in both outcomes, so an
            // unresolved pair can still be identified; empty ids are allowed and simply form part
            // of it.
            string KeyStr = "{" + AoId.ToString() + "}{" + ItemId.ToString() + "}";
            {
                // The lookup uses a freshly built key, so it finds a stored entry only because
                // DhDbEigenschapKeyRec is compared by its ids in the hash.
                DhDbEigenschapKeyRec KeyRec = new DhDbEigenschapKeyRec(AoId, ItemId);
                DhDbEigenschapRec SomeEigenschapRec;
                EigenschapSet.DHash.TryGetValue(KeyRec, out SomeEigenschapRec);
                if (SomeEigenschapRec == null)
                    DhDbLog.QTrace(">>>>>>EIG=???" + KeyStr);
                else
                {
                    // The owning algobject and item are taken from the Data of the head node of
                    // each relation list and cast, so a found property needs both lists non-empty.
                    DhDbAlgObjectRec KenAlgo = (DhDbAlgObjectRec)SomeEigenschapRec.QHoortBijAlgObject.QHead.Data;
                    DhDbItemRec KenItem = (DhDbItemRec)SomeEigenschapRec.QHoortBijItem.QHead.Data;
                    string AlgObjStr = KenAlgo.MaakAlgObjStrMetType();
                    string ItemStr = KenItem.MaakItemStr();
                    DhDbLog.QTrace(">>>>>>EIG=" + KeyStr + AlgObjStr + ItemStr);
                }
            }
        }

        internal bool IsMultiPartitieDb
        {
            get
            {
                // Forwards to the database that owns this partition.
                return DBPartitie.Database.IsMultiPartitieDb;
            }
        }

        internal void ZetHPidString(Guid HPid)
        {
            // The doubled braces escape to literal braces, so a Guid g becomes the text '{g}',
            // including the single quotes.
            HPidStr = string.Format("'{{{0}}}'",HPid);
        }

        /// <summary>
        /// Segment-info uit de inhoudsopgave van een binfile.
        /// </summary>
        internal class DhDbBinFileSegmentInfo
        {
            internal byte SegmentId;
            internal long StartAdres;

            internal DhDbBinFileSegmentInfo(byte SegmentId, long StartAdres)
            {
                this.SegmentId = SegmentId;
                this.StartAdres = StartAdres;
            }

            internal DhDbBinFileSegmentInfo()
            {
                SegmentId = 0;
                // SegmentId 0 and long.MinValue mark an entry that is not set yet; ZetData fills
                // it in later.
                StartAdres = long.MinValue;
            }

            internal DhDbBinFileSegmentInfo(System.IO.BinaryReader BinR)
            {
                // An entry on disk is one byte followed by an eight-byte little-endian Int64, nine
                // bytes in this order. A zero id is rejected because 0 is the unset marker of the
                // parameterless constructor.
                SegmentId = BinR.ReadByte();
                StartAdres = BinR.ReadInt64();
                if (SegmentId == 0)
                    throw new DhDbException("MDBPMANBFSI_CTR3_SEGONBP", DhDbLogSeverity.FatalError, "SegmentId in binfile-inhoudsopgave is onbepaald");
            }

            internal void ZetData(byte SegmentId, long StartAdres)
            {
                this.SegmentId = SegmentId;
                this.StartAdres = StartAdres;
            }
        }

        /// <summary>
        /// Voor het manipuleren van de meta-regel (header of trailer) van een BinFile.
        /// </summary>
        internal class DhDbBinFileMetaInfo
        {
            internal Guid FileId = Guid.Empty;           //Bv {4e1d3e24-eca5-4ad0-9ccf-de04abbabefc}, kan leeg zijn, wordt dan bij Aanvullen gegenereerd.
            internal string Versie;                      //Bv 06.57.
            internal Guid BronOldId = Guid.Empty;        //FileId oude file, moet leeg zijn als het een completefile is.
            internal Guid BronNewId = Guid.Empty;        //FileId nieuwe file, moet leeg zijn als het een completefile is.
            internal string BronOldVersie;               //Oude versie, moet leeg zijn als het een completefile is.
            internal char FileType;                      //Bv D.
            private DateTime TimeStamp = DateTime.MinValue;      //Bv 11-11-2007 23:07:14 , kan leeg zijn, wordt dan bij Aanvullen bepaald.
            private string SoftwareVersie;               //Bv 06.57.1.
            internal eDhDbBinFileFormats Format;                  //Nu alleen nog "S", kan leeg zijn, valt dan terug op huidige default.
            internal string BinFileVersie;               //Bv 00.13, kan leeg zijn, wordt dan bij Aanvullen bepaald.
            internal short ModusEncoding = -1;           //Bv 0, encoding van de manier van weergave, kan leeg zijn, valt dan terug op huidige default.
            internal string Modus;                       //Bv 0, voor toekomstige, eventuele andere weergaves...
            private StringBuilder LogStr;
            /// <summary>
            /// Counts the items read by BinRead, minus one for a FID item, so LogPrintAlsZinvol can
            /// skip a meta line that held nothing besides the file id.
            /// </summary>
            private byte AantgelezenItemsExclId;

            internal DhDbBinFileMetaInfo() { }

            /// <summary>
            /// Fills every unset field with its default so that BinWrite emits the full set of
            /// items, and keeps fields that are already set. The unset markers are Guid.Empty,
            /// DateTime.MinValue, null, Onbepaald and -1, the same tests BinWrite uses to skip an
            /// item.
            /// </summary>
            internal void Aanvullen()
            {
                if (FileId == Guid.Empty)
                    FileId = Guid.NewGuid();
                if (TimeStamp == DateTime.MinValue)
                    TimeStamp = System.DateTime.Now;
                if (SoftwareVersie == null)
                    ZetSoftwareVersie();
                if (Format == eDhDbBinFileFormats.Onbepaald)
                    Format = eDhDbBinFileFormats.S;
                if (BinFileVersie == null)
                    ZetBinFileVersie();
                if (ModusEncoding == -1)
                    ModusEncoding = 0;
                if (Modus == null)
                    Modus = "0";
            }

            /// <summary>
            /// With the custom DateTimeFormatInfo, "G" joins ShortDatePattern and LongTimePattern
            /// into dd-MM-yyyy HH:mm:ss regardless of the current culture. VerwerkItem parses with
            /// the same pattern and info, so a written timestamp reads back exactly to the second.
            /// </summary>
            private const string mDateTimeFormatStr = "G"; //Resulteert bv tot 07-11-2011 23:07:14.
            private static readonly DateTimeFormatInfo mDateTimeFormatInfo;
            static DhDbBinFileMetaInfo() //Hier kan de G-format worden aangepast indien gewenst.
            {
                // Built once for the type; only the short-date and long-time patterns differ from
                // a new DateTimeFormatInfo's culture-independent defaults.
                mDateTimeFormatInfo = new DateTimeFormatInfo();
                mDateTimeFormatInfo.ShortDatePattern = "dd-MM-yyyy";
                mDateTimeFormatInfo.LongTimePattern = "HH:mm:ss";
            }

            private void ZetSoftwareVersie()
            {
                SoftwareVersie = "06.60.224";
            }

            private void ZetBinFileVersie()
            {
                // Shares the static version with ControleerHeader: whichever of writing or
                // checking a header happens first fixes it, and the other side then uses or must
                // match that value.
                if (DhDbMemDbpManager.BinFileVersieInGebruik == DhDbBinFileVersie.Onbepaald)
                {
                    DhDbMemDbpManager.BinFileVersieInGebruik = DhDbBinFileVersie.V00_13;
                    DhDbMemDbpManager.BinFileVersieInGebruikStr = "00.13";
                }

                BinFileVersie = DhDbMemDbpManager.BinFileVersieInGebruikStr;
            }

            internal void BinWrite(BinaryWriter BinW, bool IsHeader)
            {
                // The count must be written before the items and must equal the number written,
                // because BinRead loops exactly that many ReadString calls. Each test here mirrors
                // one block below. For example, after Aanvullen with FileId, Versie and FileType
                // set and no source fields, FID, VRS, TYP, TIM, SWV, FMT, BFV, MDE and MOD give 9.
                byte AantItems = 0;
                if (FileId != Guid.Empty) AantItems++;
                if (Versie != null) AantItems++;
                if (BronOldVersie != null) AantItems++;
                if (BronOldId != Guid.Empty) AantItems++;
                if (BronNewId != Guid.Empty) AantItems++;
                if (FileType != 0) AantItems++;
                if (TimeStamp != DateTime.MinValue) AantItems++;
                if (SoftwareVersie != null) AantItems++;
                if (Format != eDhDbBinFileFormats.Onbepaald) AantItems++;
                if (BinFileVersie != null) AantItems++;
                if (ModusEncoding != -1) AantItems++;
                if (Modus != null) AantItems++;
                string ItemStr;
                // LogStr collects the same items, each preceded by a comma, for LogPrint.
                LogStr = new StringBuilder();
                // The marker byte tells header from trailer and is the value BinRead checks
                // through BinFileCheckSegmentId.
                if (IsHeader)
                    BinW.Write((byte)2);    //Header
                else
                    BinW.Write((byte)254);    //Trailer
                BinW.Write(AantItems);     //Aantal.
                if (FileId != Guid.Empty)
                {
                    ItemStr = "FID={" + FileId.ToString() + "}";
                    // BinaryWriter.Write(string) writes a length prefix before the encoded text,
                    // which is what BinaryReader.ReadString expects on reading.
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (Versie != null)
                {
                    ItemStr = "VRS=" + Versie;
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (BronOldVersie != null)
                {
                    ItemStr = "BOV=" + BronOldVersie;
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (BronOldId != Guid.Empty)
                {
                    ItemStr = "BOI={" + BronOldId.ToString() + "}";
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (BronNewId != Guid.Empty)
                {
                    ItemStr = "BNI={" + BronNewId.ToString() + "}";
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (FileType != 0)
                {
                    // The single character becomes the value, e.g. 'D' gives "TYP=D"; reading
                    // keeps only the first character of the value.
                    ItemStr = "TYP=" + FileType.ToString();
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (TimeStamp != DateTime.MinValue)
                {
                    ItemStr = "TIM=" + TimeStamp.ToString(mDateTimeFormatStr, mDateTimeFormatInfo);
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (SoftwareVersie != null)
                {
                    ItemStr = "SWV=" + SoftwareVersie;
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (Format != eDhDbBinFileFormats.Onbepaald)
                {
                    ItemStr = "FMT=" + Format.ToString();
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (BinFileVersie != null)
                {
                    ItemStr = "BFV=" + BinFileVersie;
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (ModusEncoding != -1)
                {
                    ItemStr = "MDE=" + ModusEncoding.ToString();
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
                if (Modus != null)
                {
                    ItemStr = "MOD=" + Modus;
                    BinW.Write(ItemStr);
                    LogStr.Append("," + ItemStr);
                }
            }

            /// <summary>
            /// Sets the field for one parsed key and value. Any exception inside is rethrown as a
            /// SoftError naming the key and value, including the DhDbExceptions for a bad format or
            /// encoding and parse errors from Guid or DateTime.
            /// </summary>
            private void VerwerkItem(string Sleutel, string Waarde)
            {
                try
                {
                    switch (Sleutel)
                    {
                        case "FID":
                            FileId = new Guid(Waarde);
                            // A FID item is taken back off the count that BinRead raised, so on
                            // its own it does not make the meta line worth logging.
                            AantgelezenItemsExclId--;
                            break;
                        case "VRS":
                            Versie = Waarde;
                            break;
                        case "BOV":
                            BronOldVersie = Waarde;
                            break;
                        case "BOI":
                            BronOldId = new Guid(Waarde);
                            break;
                        case "BNI":
                            BronNewId = new Guid(Waarde);
                            break;
                        case "TYP":
                            // Only the first character is kept. An empty value throws here, and
                            // the catch below wraps that exception.
                            FileType = (Waarde.ToCharArray(0, 1)[0]);
                            break;
                        case "TIM":
                            TimeStamp = DateTime.ParseExact(Waarde, mDateTimeFormatStr, mDateTimeFormatInfo);
                            break;
                        case "SWV":
                            SoftwareVersie = Waarde;
                            break;
                        case "FMT":
                            // Only "S" is accepted; every other format value throws.
                            if (Waarde == "S") Format = eDhDbBinFileFormats.S;
                            else throw new DhDbException("MDBPMANBFMI_VWITEM_FORMAT", DhDbLogSeverity.Error, "In BinFile-Metainfo heeft Format een niet-toegestane waarde: [" + Waarde + "]");
                            break;
                        case "BFV":
                            BinFileVersie = Waarde;
                            break;
                        case "MDE":
                            ushort ModusEnc;
                            // The value must parse as ushort and must be 0. "-1" fails the parse,
                            // and "2" fails the value check.
                            if (!ushort.TryParse(Waarde, out ModusEnc))
                                throw new DhDbException("MDBPMANBFMI_VWITEM_ENCODUSHRT", DhDbLogSeverity.Error, "In BinFile-Metainfo heeft de Modus een encoding die geen ushort is: [" + Waarde + "]");
                            else
                            {
                                if (ModusEnc != 0)
                                    throw new DhDbException("MDBPMANBFMI_VWITEM_ENCODVALU", DhDbLogSeverity.Error, "In BinFile-Metainfo heeft de Modus een encoding een foute getalwaarde: [" + Waarde + "]");
                                else
                                    ModusEncoding = (short)ModusEnc;
                            }
                            break;
                        case "MOD":
                            Modus = Waarde;
                            break;
                        case "//":
                            //Commentaar.
                            break;
                        default:
                            //Andere items moeten ook kunnen worden toegelaten, voor forwards compatibility.
                            break;
                    }
                }
                catch (Exception Roep)
                {
                    throw new DhDbException("MDBPMANBFMI_VRWITM_VRWITM", DhDbLogSeverity.SoftError, "Kan binaire file header item niet parsen: [" + Sleutel + "] [" + Waarde + "]", Roep);
                }
            }

            internal void BinRead(BinaryReader BinR, bool IsHeader, string LeadStr)
            {
                // The marker byte read first is checked against the one BinWrite writes for a
                // header or a trailer, with LeadStr passed along.
                if (IsHeader)
                    DhDbMemDbpManager.BinFileCheckSegmentId(BinR, 2, LeadStr);
                else//IsTrailer
                    DhDbMemDbpManager.BinFileCheckSegmentId(BinR, 254, LeadStr);
                // LogStr is rebuilt from the raw item strings, so LogPrint shows what was read,
                // including ignored items.
                LogStr = new StringBuilder();
                byte AantItems;
                AantItems = (BinR.ReadByte());
                byte ItemCntr;
                for (ItemCntr = 0; ItemCntr < AantItems; ItemCntr++)
                {
                    string ItemStr;
                    ItemStr = BinR.ReadString();
                    LogStr.Append("," + ItemStr);
                    // Every item counts, even one that is later skipped for lacking a usable key.
                    AantgelezenItemsExclId++;
                    int PosIsIsGelijkTeken;
                    PosIsIsGelijkTeken = ItemStr.IndexOf('=');
                    // Items are split at the first '='. An item without '=' or starting with it
                    // (index -1 or 0) is skipped, and any later '=' stays in the value: "K=a=b"
                    // gives key "K" and value "a=b".
                    if (PosIsIsGelijkTeken > 0)
                    {
                        string WaardeStr;
                        string SleutelStr;
                        SleutelStr = ItemStr.Substring(0, PosIsIsGelijkTeken);
                        WaardeStr = ItemStr.Substring(PosIsIsGelijkTeken + 1);
                        VerwerkItem(SleutelStr, WaardeStr);
                    }
                }
            }

            /// <summary>
            /// Compares this record, as read, with CheckRec, checking only the fields CheckRec
            /// sets, so a caller states its expectations by setting just those. A set field that is
            /// missing here or different throws a FatalError prefixed with LeadStr.
            /// </summary>
            private void Controle(DhDbMemDbpManager.DhDbBinFileMetaInfo CheckRec, string LeadStr)
            {
                if (CheckRec.FileId != Guid.Empty)
                    if (FileId != CheckRec.FileId)
                        throw new DhDbException("MDBPMANBFMI_CONT_FILEID", DhDbLogSeverity.FatalError, LeadStr + ": FileId is (" + FileId.ToString() + ") ipv (" + CheckRec.FileId.ToString() + ")");
                if (CheckRec.Versie != null)
                    if (Versie == null || Versie != CheckRec.Versie)
                        throw new DhDbException("MDBPMANBFMI_CONT_VERSIE", DhDbLogSeverity.FatalError, LeadStr + ": Versie is (" + Versie + ") ipv (" + CheckRec.Versie + ")");
                if (CheckRec.BronOldVersie != null)
                    if (BronOldVersie == null || BronOldVersie != CheckRec.BronOldVersie)
                        throw new DhDbException("MDBPMANBFMI_CONT_BOVERS", DhDbLogSeverity.FatalError, LeadStr + ": BronOudeVersie is (" + BronOldVersie + ") ipv (" + CheckRec.BronOldVersie + ")");
                if (CheckRec.FileType != 0)
                    if (FileType == 0 || FileType != CheckRec.FileType)
                        throw new DhDbException("MDBPMANBFMI_CONT_FILTYP", DhDbLogSeverity.FatalError, LeadStr + ": FileType is (" + FileType.ToString() + ") ipv (" + CheckRec.FileType.ToString() + ")");
                if (CheckRec.BinFileVersie != null)
                    if (BinFileVersie == null || BinFileVersie != CheckRec.BinFileVersie)
                        throw new DhDbException("MDBPMANBFMI_CONT_BINFLVRS", DhDbLogSeverity.FatalError, LeadStr + ": BinFileVersie is (" + BinFileVersie + ") ipv (" + CheckRec.BinFileVersie + ")");
            }

            /// <summary>
            /// Checks only the file id; a Guid.Empty argument leaves CheckRec unset and makes the
            /// check a no-op.
            /// </summary>
            internal void ControleerTrailer(Guid FileId, string LeadStr)
            {
                DhDbMemDbpManager.DhDbBinFileMetaInfo CheckRec = new DhDbMemDbpManager.DhDbBinFileMetaInfo();
                CheckRec.FileId = FileId;
                Controle(CheckRec, LeadStr);
            }

            /// <summary>
            /// Expected values are checked first, then format and modus, then the binfile version.
            /// A null BronOldVersie skips its check, as the complete and hash variants pass.
            /// </summary>
            private void ControleerHeader(string Versie, string BronOldVersie, char FileType, string LeadStr, string Tag)
            {
                DhDbMemDbpManager.DhDbBinFileMetaInfo CheckRec = new DhDbMemDbpManager.DhDbBinFileMetaInfo();
                CheckRec.Versie = Versie;
                CheckRec.BronOldVersie = BronOldVersie;
                CheckRec.FileType = FileType;
                Controle(CheckRec, LeadStr);
                CheckFormatEnModus(Tag);
                DhDbBinFileVersie GeleesdVersie;
                // Only one binfile version string is accepted. Any other value, including null
                // when no BFV item was read, throws Critical.
                if (BinFileVersie == "00.13")
                {
                    GeleesdVersie = DhDbBinFileVersie.V00_13;
                    DhDbLog.LogTrace("MDBPMANBFMI_CONTRHEAD_BFVERSNEI", DhDbLogSeverity.Trace, "BinFile (" + Tag + ") heeft nieuwste versie: [" + BinFileVersie + "]");
                }
                else
                    throw new DhDbException("MDBPMANBFMI_CONTRHEAD_BFVERSERR1", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft niet-toegestane versie: [" + BinFileVersie + "]");

                // The first header checked fixes the static version. Every later header, and any
                // binfile written afterwards through ZetBinFileVersie, uses or must match it.
                if (DhDbMemDbpManager.BinFileVersieInGebruik == DhDbBinFileVersie.Onbepaald)
                {
                    //Nog geen versie in gebruik: de gelezen versie wordt de opgelegde versie.
                    DhDbMemDbpManager.BinFileVersieInGebruik = GeleesdVersie;
                    DhDbMemDbpManager.BinFileVersieInGebruikStr = BinFileVersie;
                }
                else
                {
                    if (DhDbMemDbpManager.BinFileVersieInGebruik != GeleesdVersie)
                        throw new DhDbException("MDBPMANBFMI_CONTRHEAD_BFVERSERR2", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft versie: [" + GeleesdVersie.ToString() + "] ongelijk aan opgelegde versie [" + DhDbMemDbpManager.BinFileVersieInGebruik.ToString() + "]");
                }
            }

            private void CheckFormatEnModus(string Tag)
            {
                // Absent FMT, MDE or MOD items leave Onbepaald, -1 or null, so a header lacking
                // any of them fails one of these checks.
                if (Format != eDhDbBinFileFormats.S)
                    throw new DhDbException("MDBPMANBFMI_CHKFMTEMODS_FORMAT", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft niet-toegestaan Format: [" + Format.ToString() + "]");

                if (ModusEncoding != 0)
                    throw new DhDbException("MDBPMANBFMI_CHKFMTEMODS_MODENCOD", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft niet-toegestane ModusEncoding: [" + ModusEncoding.ToString() + "]");

                if (string.IsNullOrEmpty(Modus))
                    throw new DhDbException("MDBPMANBFMI_CHKFMTEMODS_NOMODUS", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft geen Modus");

                char ModusChar0 = Modus[0];
                int ModusInt;
                // The first Modus character must be an uppercase hex digit, and its value is
                // tested for bit 3. For example, "9" gives 9 with the bit set, while "7" gives 7
                // with it clear; lowercase letters give -1 and throw.
                ModusInt = "0123456789ABCDEF".IndexOf(ModusChar0);
                if (ModusInt < 0)
                    throw new DhDbException("MDBPMANBFMI_CHKFMTEMODS_MODUSCHAR0", DhDbLogSeverity.Critical, "BinFile (" + Tag + ") heeft Modus met 1e char geen hex-char: [" + Modus + "]");

                if ((ModusInt & 0x08) != 0x00) //Stop-bit aanwezig.
                {
                    string MsgTxt = "BinFile (" + Tag + ") heeft Modus met stop-bit voor huidige software-BinFileModusVersie=0";
                    // A global flag turns the fatal stop-bit error into a logged warning.
                    if (DhDbGlobals.NEGEER_BINFILE_MODUS_STOP_BIT)
                        DhDbLog.LogWarning("MDBPMANBFMI_CHKFMTEMODS_MODUSSTOPNGR", DhDbLogSeverity.Warning, MsgTxt + ", maar wordt genegeerd");
                    else
                        throw new DhDbException("MDBPMANBFMI_CHKFMTEMODS_MODUSSTOP", DhDbLogSeverity.FatalError, MsgTxt);
                }
            }

            /// <summary>
            /// Gooit een DhDbException bij versie-mismatch.
            /// </summary>
            internal void ControleerHeaderDeltaFile(string Versie, string BronOldVersie, string LeadStr, string Tag)
            {
                // Passes FileType 'D' and also checks BronOldVersie against the expected value.
                ControleerHeader(Versie, BronOldVersie, 'D', LeadStr, Tag);
            }

            internal void ControleerHeaderCompleteFile(string Versie, string LeadStr, string Tag)
            {
                // Passes FileType 'C', and the null BronOldVersie leaves that field unchecked.
                ControleerHeader(Versie, null, 'C', LeadStr, Tag);
            }

            internal void ControleerHeaderOnzoekbareEigenschappenHashFile(string Versie, string LeadStr, string Tag)
            {
                // Passes FileType 'H'; as for 'C', BronOldVersie is not checked.
                ControleerHeader(Versie, null, 'H', LeadStr, Tag);
            }

            internal void LogPrint(string LeadStr)
            {
                // LogStr holds the items from the last BinWrite or BinRead, each with a leading
                // comma, appended straight after LeadStr.
                DhDbLog.LogTrace("MDBPMANBFMI_LOGPRI_LOGPRI", DhDbLogSeverity.Debug, LeadStr + LogStr.ToString());
            }

            internal void LogPrintAlsZinvol(string LeadStr)
            {
                // Logs only when BinRead saw some item besides FID. A trailer with only FID takes
                // the count to 1 and back to 0, so nothing is logged.
                if (AantgelezenItemsExclId > 0)
                    LogPrint(LeadStr);
            }
        }
    }
}
