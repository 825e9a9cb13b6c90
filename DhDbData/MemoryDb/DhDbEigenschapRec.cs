/*
 * Holds one property record of the in-memory database: Waarde, Toelichting, Classificaties, the
 * flag byte EigVlaggen and the tag-marked text fields Bereik, FlexData and MeetFlexData, linked by
 * queue items to an AlgObject record and an item record. Records come from database row fields,
 * from a binary stream or from a DhDbEigenschap, and each path registers the record with the
 * owning sets through DhDbMemDbpManager. Identity is the pair of object Id and item Id, read
 * through the QHead.Data of both links, so Equals, GetHashCode and KeyString need those links in
 * place. Text fields are searched for fixed tag strings to extract ranges, methods, forfaitair and
 * default values, with DhDbException on duplicate or unclosed tags. BinWrite and
 * BinWriteVerschillen emit a record in full or as a change against a default record and tally
 * counts per segment.
 */
using System;
using System.IO;
using System.Xml;

using LorsaLin;
using TorleVel;
using DorviNo;

using eDhDbDatabaseSoort = DhDbData.DhDbKluis2Manager.eDhDbDatabaseSoort;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Alleen de basis van deze klasse, met als lid variabelen alle velden van het eigenschap-object,
    /// </summary>
    internal class DhDbEigenschapRec : iDhDbEigenschapKeyRec
    {
        /// <summary>
        /// XORs the Ids of the linked AlgObject record and item record, the same pair that Equals
        /// compares, so records equal under Equals hash alike. Both QHoortBij links must be set,
        /// because each is dereferenced through QHead.Data.
        /// </summary>
        public override int GetHashCode()
        {
            // The head of each membership queue carries the owning record in Data; the casts
            // assume the heads hold those record types.
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)QHoortBijAlgObject.QHead.Data;
            DhDbItemRec ItRec = (DhDbItemRec)QHoortBijItem.QHead.Data;

            int HashCode = AoRec.Id.GetHashCode() ^ ItRec.Id.GetHashCode();
            return HashCode;
        }

        /// <summary>
        /// Builds the text key "objectId|itemId" used in the exception messages of this class; a
        /// missing link prints "-" in its place, so a record without an item link gives "&lt;object
        /// guid&gt;|-".
        /// </summary>
        internal string KeyString()
        {
            string Key1;
            if (QHoortBijAlgObject == null)
                Key1 = "-";
            else
            {
                DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)QHoortBijAlgObject.QHead.Data;
                Key1 = AoRec.Id.ToString();
            }
            string Key2;
            if (QHoortBijItem == null)
                Key2 = "-";
            else
            {
                DhDbItemRec ItRec = (DhDbItemRec)QHoortBijItem.QHead.Data;
                Key2 = ItRec.Id.ToString();
            }
            return Key1 + "|" + Key2;
        }

        /// <summary>
        /// Two kinds of argument can be equal: another record with the same object Id and item Id,
        /// or a DhDbEigenschapKeyRec whose AlgObjectId and EigenschapItemId match. Anything else,
        /// null included, returns false because the is checks fail.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DhDbEigenschapRec)
            {
                DhDbEigenschapRec P = (DhDbEigenschapRec)obj;
                DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)P.QHoortBijAlgObject.QHead.Data;
                if (((DhDbAlgObjectRec)QHoortBijAlgObject.QHead.Data).Id != AoRec.Id)
                    return false;
                DhDbItemRec ItRec = (DhDbItemRec)P.QHoortBijItem.QHead.Data;
                if (((DhDbItemRec)QHoortBijItem.QHead.Data).Id != ItRec.Id)
                    return false;
                return true;
            }
            else
                if (obj is DhDbEigenschapKeyRec)
                {
                    DhDbEigenschapKeyRec Key = (DhDbEigenschapKeyRec)obj;
                    if (((DhDbAlgObjectRec)QHoortBijAlgObject.QHead.Data).Id != Key.AlgObjectId)
                        return false;
                    if (((DhDbItemRec)QHoortBijItem.QHead.Data).Id != Key.EigenschapItemId)
                        return false;
                    return true;
                }
                else
                    return false;
        }

        /// <summary>
        /// Delegates to the static form, so the same rules apply to stored and supplied values.
        /// </summary>
        internal string WaardeRepresentatie(bool WaardePuur)
        {
            return EigenschapWaardeRepresentatie(Waarde, WaardePuur);
        }

        /// <summary>
        /// With WaardePuur the value comes back unchanged, null included. Otherwise null stays null
        /// and, since the case-insensitive switch is set true in the static constructor, the value
        /// is lowered, so "AbC" becomes "abc".
        /// </summary>
        internal static string EigenschapWaardeRepresentatie(string Waarde, bool WaardePuur)
        {
            if (WaardePuur)
                return Waarde;
            if (Waarde == null)
                return null;
            if (EIGENSCHAP_WAARDEN_ZOEKEN_IS_CASE_INSENSITIVE)
                return Waarde.ToLower();
            return Waarde;
        }

        /// <summary>
        /// Becomes null when a DhDbEigenschap carries the literal "&lt;geen waarde&gt;"; values
        /// from rows and from DhDbEigenschap pass through StringInterner.Intern.
        /// </summary>
        internal string Waarde;
        internal string Toelichting;
        /// <summary>
        /// Checked by DhDbEigenschap.ValideerClassificaties on row load and compared byte by byte
        /// in BinWriteVerschillen.
        /// </summary>
        internal byte[] Classificaties;
        /// <summary>
        /// Queue item placed in the owning AlgObject record's property queue; its QHead.Data is
        /// that record, which is how the object Id is read back.
        /// </summary>
        internal DhDbQueueItem QHoortBijAlgObject;
        /// <summary>
        /// Queue item in the item record's queue; the stream constructor leaves it null when
        /// NaarMemDb is false, and KeyString then prints "-" for the item.
        /// </summary>
        internal DhDbQueueItem QHoortBijItem;

        /// <summary>
        /// Set true in the static constructor; makes EigenschapWaardeRepresentatie lower-case
        /// values that are not requested pure.
        /// </summary>
        private static readonly bool EIGENSCHAP_WAARDEN_ZOEKEN_IS_CASE_INSENSITIVE;
        #region BinFile
        /// <summary>
        /// Set false in the static constructor; gates the mapping reads in the stream constructor
        /// and the mapping writes in BinWrite and BinWriteVerschillen, so reader and writer must
        /// agree on it.
        /// </summary>
        internal static readonly bool BINFILE_BEVAT_MAPPINGS;

        /// <summary>
        /// Common ending of the three range start tags; ParseBereiken searches for it and then
        /// walks back to the preceding "&lt;" to recover the whole start tag.
        /// </summary>
        private const string BEREIK_START_STRING_TAIL = "Bereik>";
        /// <summary>
        /// Equals the 7 characters of BEREIK_START_STRING_TAIL; every _LENGTE constant here is kept
        /// by hand in step with its string, and the code adds them to found positions.
        /// </summary>
        private const int BEREIK_START_STRING_TAIL_LENGTE = 7;

        /// <summary>
        /// Start and end tag pairs for the three range categories; the start tag found selects the
        /// category and the end tag searched for in ParseBereiken.
        /// </summary>
        private const string BEREIK_ABSOLUUT_START_STRING = "<AbsoluutBereik>";
        private const string BEREIK_ABSOLUUT_END_STRING = "</AbsoluutBereik>";
        private const int BEREIK_ABSOLUUT_END_STRING_LENGTE = 17;
        private const string BEREIK_BOUWKUNDIG_START_STRING = "<BouwkundigBereik>";
        private const string BEREIK_BOUWKUNDIG_END_STRING = "</BouwkundigBereik>";
        private const int BEREIK_BOUWKUNDIG_END_STRING_LENGTE = 19;
        private const string BEREIK_COURANT_START_STRING = "<CourantBereik>";
        private const string BEREIK_COURANT_END_STRING = "</CourantBereik>";
        private const int BEREIK_COURANT_END_STRING_LENGTE = 16;
        /// <summary>
        /// Tags searched for in FlexData by HeeftEigenMethodeEnCheckXml; the dynamic-range tags
        /// differ in the character before Methode, so a search for one pair never matches the
        /// other.
        /// </summary>
        private const string METHODE_START_STRING = "<Methode>";
        private const int METHODE_START_STRING_LENGTE = 9;
        private const string METHODE_END_STRING = "</Methode>";
        private const string DYNAMISCH_BEREIK_METHODE_START_STRING = "<DynamischBereikMethode>";
        private const int DYNAMISCH_BEREIK_METHODE_START_STRING_LENGTE = 24;
        private const string DYNAMISCH_BEREIK_METHODE_END_STRING = "</DynamischBereikMethode>";
        /// <summary>
        /// Tags bounding the value block located by GeefWaardePositieInFlexdata.
        /// </summary>
        private const string WAARDE_START_STRING = "<Waarde>";
        private const int WAARDE_START_STRING_LENGTE = 8;
        private const string WAARDE_END_STRING = "</Waarde>";
        private const int WAARDE_END_STRING_LENGTE = 9;
        /// <summary>
        /// Simple value types keep forfaitair and default as an attribute closed by the next double
        /// quote; types flagged in DhDbItemSet.WaardeTypeIsIDhWaarde use an element pair instead.
        /// </summary>
        private const string FORFAITAIR_START_STRING_SIMPEL = " Forfaitair=\"";
        private const int FORFAITAIR_START_STRING_LENGTE_SIMPEL = 13;
        private const string FORFAITAIR_END_STRING_SIMPEL = "\"";
        private const string FORFAITAIR_START_STRING_IDHWRD = "<Forfaitair>";
        private const int FORFAITAIR_START_STRING_LENGTE_IDHWRD = 12;
        private const string FORFAITAIR_END_STRING_IDHWRD = "</Forfaitair>";
        private const string DEFAULT_START_STRING_SIMPEL = " Default=\"";
        private const int DEFAULT_START_STRING_LENGTE_SIMPEL = 10;
        private const string DEFAULT_END_STRING_SIMPEL = "\"";
        private const string DEFAULT_START_STRING_IDHWRD = "<Default>";
        private const int DEFAULT_START_STRING_LENGTE_IDHWRD = 9;
        private const string DEFAULT_END_STRING_IDHWRD = "</Default>";
        #endregion BinFile
        #region FlexData
        /// <summary>
        /// Copied from DhDbGlobals in the static constructor; when false, FlexData is kept empty on
        /// row and stream load.
        /// </summary>
        protected static readonly bool LEES_FLEXDATA_EIGENSCHAPPEN_IN;
        #endregion FlexData

        /// <summary>
        /// Runs once before first use of the class; DhDbDataManager.CheckInitialisatieIsGedaan is
        /// called before the global flag is copied, so that check precedes reading the value.
        /// </summary>
        static DhDbEigenschapRec()
        {
            EIGENSCHAP_WAARDEN_ZOEKEN_IS_CASE_INSENSITIVE = true;
            #region BinFile
            BINFILE_BEVAT_MAPPINGS = false;
            #endregion BinFile
            #region FlexData
            DhDbDataManager.CheckInitialisatieIsGedaan();
            LEES_FLEXDATA_EIGENSCHAPPEN_IN = DorviNo.DhDbGlobals.LEES_FLEXDATA_EIGENSCHAPPEN_IN;
            #endregion FlexData
        }

        /// <summary>
        /// Start empty rather than null; the parsing methods call Length and IndexOf on these
        /// fields directly, and the row loader replaces a null field with String.Empty.
        /// </summary>
        internal string Bereik = String.Empty;
        internal string FlexData = String.Empty;
        internal string MeetFlexData = String.Empty;

        /// <summary>
        /// All bits set until a loader assigns the stored flags. Bits 2 and 4 feed Waardestatus and
        /// HeeftMethode, bit 32 feeds HeeftDynBereik, and the Markeer methods set and clear bits by
        /// mask.
        /// </summary>
        internal byte EigVlaggen = 0xFF;

        /// <summary>
        /// Parameterless constructor for derived types; it leaves both links null and the fields at
        /// their initial values.
        /// </summary>
        protected DhDbEigenschapRec()
        {
        }

        /// <summary>
        /// Builds a record from a row of database fields indexed by eKolomPgDbEigenschap. Bewaar is
        /// false only when NegeerEigMetSpeciaalItem is set and the item carries the SpecialeItem
        /// flag; the constructor then returns before linking anything. Any failure, lookup and cast
        /// errors included, is rethrown as DhDbException with both ids read so far, Guid.Empty for
        /// one not yet read.
        /// </summary>
        internal DhDbEigenschapRec(object[] Velden, bool NegeerEigMetSpeciaalItem, DhDbMemDbpManager MemDbpManager, eDhDbDatabaseSoort DbSoort, out bool Bewaar)
        {
            Guid AoId = Guid.Empty;
            Guid ItId = Guid.Empty;
            try
            {
                // In a multi-partition database the stored id goes through GetItemRecAdhvTid and
                // is then replaced by the resolved record's Id, so the later linking uses that Id.
                ItId = DhDbDataManager.GeefGuidVeldWaarde(Velden[(int)eKolomPgDbEigenschap.ItemId]);
                DhDbItemRec ItRec;
                if (MemDbpManager.IsMultiPartitieDb)
                {
                    ItRec = MemDbpManager.ItemSet.GetItemRecAdhvTid(ItId);
                    ItId = ItRec.Id;
                }
                else
                    ItRec = MemDbpManager.ItemSet.GetItemRecAdhvId(ItId, true);

                #region ZetSpeciaal
                /// Speciale Items opschonen dan wel negeren
                /// Speciaal-vlag is zetten voor obj met speciaal item -> obj zelfs ook niet aanmaken
                /// We kunnen niet met ItemManager.OpbergenPgDb de Boolean (=SpecialItem) uit de returncollectie halen,
                /// want OpbergenPgDb wordt ook gebruikt door PgUpload en die mag geen Speciaal-vlag-settings controleren
                /// -> Daarom dus nu deze membership/whatever check
                /// !!!!!!
                /// NBNB: een SpecItem mag geen Item met verwijzingen zijn, controle zit niet in het DbWijzig, Case: BC2
                /// !!!
                /// Dit lijkt echter geen probleem: met name ivm met BeheerObjecten/KlasseBasisRecs :
                /// In het GUI mag een speciale eigenschap (met speciaal SpecItem) niet de waarde
                /// van een andere speciale eigenschap hebben, dus door filtering op deze eigenschappen op de ItemType=Eigenschap
                /// in vorming van BO-set (ItemSet.VormBeheerObjectTypeEnKlasseBasisSet)
                /// kunnen ze geen link met hulpbronnen krijgen.
                #endregion ZetSpeciaal
                bool ItIsSpeciaal = (((ItRec.ItemVlaggen & (byte)DhDbItemVlag.SpecialeItem) != 0));
                // Returns early for a special item when asked to, leaving the record unlinked; the
                // caller must drop it when Bewaar is false.
                if (NegeerEigMetSpeciaalItem && ItIsSpeciaal)
                {
                    Bewaar = false;
                    return;
                }
                Bewaar = true;

                // Only Eigenschap and Eis items are expected, and the item must already have its
                // object queue.
                DhDbLog.LogAssert(((ItRec.ItemType == DhDbItemType.Eigenschap) || (ItRec.ItemType == DhDbItemType.Eis)), "MDBEIGRC_CTR1_ITEMTP");
                DhDbLog.LogAssert((ItRec.QOmvatObjecten != null), "MDBEIGRC_CTR1_NOITREC2");

                // The object id is mapped the same way as the item id in a multi-partition
                // database.
                AoId = DhDbDataManager.GeefGuidVeldWaarde(Velden[(int)eKolomPgDbEigenschap.AlgObjectId]);
                DhDbAlgObjectRec AoRec;
                if (MemDbpManager.IsMultiPartitieDb)
                {
                    AoRec = MemDbpManager.AlgObjectSet.GetAoRecAdhvTid(AoId);
                    AoId = AoRec.Id;
                }
                else
                    AoRec = MemDbpManager.AlgObjectSet.GetAoRecAdhvId(AoId, true);

                Waarde = DhDbDataManager.GeefStringVeldWaarde(Velden[(int)eKolomPgDbEigenschap.Waarde], true);
                Waarde = DhDbMemDbpManager.StringInterner.Intern(Waarde);

                // When the item's SpecItemEnum lies from EersteSpecialeBedrijfVlag to
                // LaatsteSpecialeBedrijfVlag and the value is exactly "True", the flag is set on
                // the object through ZetSpecialeBedrijfsVlag; the comparison is case-sensitive, so
                // "true" does not count.
                if ((ItRec.SpecItemEnum >= DhDbItemSet.EersteSpecialeBedrijfVlag) &&
                    (ItRec.SpecItemEnum <= DhDbItemSet.LaatsteSpecialeBedrijfVlag) &&
                    (Waarde == "True"))
                    DhDbItemSet.ZetSpecialeBedrijfsVlag(ItRec.SpecItemEnum, AoRec, ItRec);

                // Flags are taken from the row according to DbSoort.
                EigVlaggen = DhDbEigenschap.HaalVlaggenUitDbVelden(Velden, DbSoort);

                // A null field becomes String.Empty so HeeftBereik and GeefBereik can test Length.
                Bereik = DhDbDataManager.GeefStringVeldWaarde(Velden[(int)eKolomPgDbEigenschap.Bereik], false);
                if (Bereik == null)
                    Bereik = String.Empty;
                else
                    Bereik = DhDbMemDbpManager.StringInterner.Intern(Bereik);

                // With flex data reading off, FlexData stays empty, so the Methode, Waarde,
                // forfaitair and default searches find nothing.
                if (LEES_FLEXDATA_EIGENSCHAPPEN_IN)
                {
                    FlexData = DhDbDataManager.GeefStringVeldWaarde(Velden[(int)eKolomPgDbEigenschap.FlexData], false);
                    if (FlexData == null)
                        FlexData = String.Empty;
                    else
                        FlexData = DhDbMemDbpManager.StringInterner.Intern(FlexData);
                }
                else
                    FlexData = String.Empty;

                MeetFlexData = DhDbDataManager.GeefStringVeldWaarde(Velden[(int)eKolomPgDbEigenschap.MeetFlexData], false);

                if (MeetFlexData == null)
                    MeetFlexData = String.Empty;
                else
                    MeetFlexData = DhDbMemDbpManager.StringInterner.Intern(MeetFlexData);

                Classificaties = DhDbDataManager.GeefByteArrayVeldWaarde(Velden[(int)eKolomPgDbEigenschap.Classificaties]);

                Toelichting = DhDbDataManager.GeefStringVeldWaarde(Velden[(int)eKolomPgDbEigenschap.Toelichting], true);

                // Runs before the linking calls, so any exception it raises leaves the record out
                // of both sets and is wrapped by the catch.
                DhDbEigenschap.ValideerClassificaties(Classificaties);

                // Links the record into the object and item sets; the returned queue items are the
                // back links used by Equals, GetHashCode and KeyString.
                QHoortBijAlgObject = MemDbpManager.AlgObjectSet.VoegToeEigenschapRec(this, AoRec, AoRec.Id);
                QHoortBijItem = MemDbpManager.ItemSet.VoegToeEigenschapRec(this, ItRec, ItId);

                QOmvatHoofdItemMappings = DhDbQueueItem.MaakQHead(this);
                QOmvatMapItemMappings = DhDbQueueItem.MaakQHead(this);
                QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
            }
            catch (Exception Exc)
            {
                throw new DhDbException("MDBEIGRC_CTR1_CTRERR", DhDbLogSeverity.Fout, "Aanmaken Eigenschap faalt: [" + AoId.ToString() + "][" + ItId.ToString() + "]", Exc);
            }
        }

        /// <summary>
        /// Reads fields in the order BinWrite writes them for a full action after the item id: item
        /// Guid, Waarde, Classificaties, flag byte, Toelichting, Bereik, FlexData, MeetFlexData.
        /// The object id is not read; the caller passes the owning AoRec, matching BinWrite's
        /// Opsomming action, which omits table, action and object id. A change to the field order
        /// here needs the same change in BinWrite.
        /// </summary>
        internal DhDbEigenschapRec(BinaryReader BinR, DhDbAlgObjectRec AoRec, bool NaarMemDb, DhDbMemDbpManager MemDbpManager)
        {
            Guid AoId = AoRec.Id;
            Guid ItId = DhDbFiler.BinFileReadGuidFlat(BinR);
            Waarde = DhDbFiler.BinFileReadStringMarked(BinR, false);
            Classificaties = DhDbFiler.BinFileReadByteArray(BinR);
            EigVlaggen = BinR.ReadByte();
            Toelichting = DhDbFiler.BinFileReadStringMarked(BinR, false);
            Bereik = DhDbFiler.BinFileReadStringMarked(BinR, false);
            FlexData = DhDbFiler.BinFileReadStringMarked(BinR, false);
            // FlexData is always read to keep the stream position aligned, then dropped when flex
            // data reading is off.
            if (!LEES_FLEXDATA_EIGENSCHAPPEN_IN)
                FlexData = String.Empty;
            MeetFlexData = DhDbFiler.BinFileReadStringMarked(BinR, false);
            // Appended directly to the object's QOmvatEigenschappen queue instead of going through
            // AlgObjectSet.
            QHoortBijAlgObject = AoRec.QOmvatEigenschappen.VoegAanQToe(this);
            QOmvatHoofdItemMappings = DhDbQueueItem.MaakQHead(this);
            QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
            // Only for the memory database are strings interned and the item link made; otherwise
            // QHoortBijItem stays null.
            if (NaarMemDb)
            {
                Waarde = DhDbMemDbpManager.StringInterner.Intern(Waarde);
                Bereik = DhDbMemDbpManager.StringInterner.Intern(Bereik);
                FlexData = DhDbMemDbpManager.StringInterner.Intern(FlexData);
                MeetFlexData = DhDbMemDbpManager.StringInterner.Intern(MeetFlexData);
                // Only the item id is passed; the record argument is null.
                QHoortBijItem = MemDbpManager.ItemSet.VoegToeEigenschapRec(this, null, ItId);
                QOmvatMapItemMappings = DhDbQueueItem.MaakQHead(this);
            }
            //Aan eigenschappen worden geen specialfuncties toegekend
            if (BINFILE_BEVAT_MAPPINGS)
            {
                DhDbItemMappingSet.BinRead(BinR, this, NaarMemDb);
                DhDbObjectMappingSet.BinRead(BinR, this, NaarMemDb);
            }
        }

        /// <summary>
        /// Copies fields from a DhDbEigenschap; the literal "&lt;geen waarde&gt;" means no value
        /// and becomes null. Both links are made from the ids alone, with null passed for the
        /// records.
        /// </summary>
        internal DhDbEigenschapRec(DhDbEigenschap Eigenschap, DhDbMemDbpManager MemDbpManager)
        {
            Guid ItId = Eigenschap.EigenschapItemId;
            if (Eigenschap.Waarde == "<geen waarde>")
                Waarde = null;
            else
            {
                Waarde = Eigenschap.Waarde;
                Waarde = DhDbMemDbpManager.StringInterner.Intern(Waarde);
            }
            Classificaties = Eigenschap.Classificaties;
            EigVlaggen = Eigenschap.EigVlaggen;
            Toelichting = Eigenschap.Toelichting;
            FlexData = Eigenschap.mFlexData;
            FlexData = DhDbMemDbpManager.StringInterner.Intern(FlexData);
            Bereik = Eigenschap.mBereik;
            Bereik = DhDbMemDbpManager.StringInterner.Intern(Bereik);
            MeetFlexData = Eigenschap.mMeetFlexData;
            MeetFlexData = DhDbMemDbpManager.StringInterner.Intern(MeetFlexData);
            QHoortBijAlgObject = MemDbpManager.AlgObjectSet.VoegToeEigenschapRec(this, null, Eigenschap.AlgObjectId);
            QHoortBijItem = MemDbpManager.ItemSet.VoegToeEigenschapRec(this, null, ItId);
            QOmvatHoofdItemMappings = DhDbQueueItem.MaakQHead(this);
            QOmvatMapItemMappings = DhDbQueueItem.MaakQHead(this);
            QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
        }

        /// <summary>
        /// First of two removal steps, run while the item link still works: it clears the item's
        /// ItemContainerEigenschap when that refers to this record. It must precede VerwijderFase2,
        /// which takes the record out of the queues through which the item record is reached.
        /// </summary>
        internal void VerwijderFase1()
        {
            DhDbItemRec ItRec = (DhDbItemRec)QHoortBijItem.QHead.Data;
            DhDbLog.LogAssert(((ItRec.ItemType == DhDbItemType.Eigenschap) || (ItRec.ItemType == DhDbItemType.Eis)), "MDBEIGRC_VERW_ITEMTP");
            /// De gekke situatie waarin een ItRec wel een Itrec.ItemContainerEigenschap heeft
            /// verwoordt dat ItRec niet Atomair is - Itrec dus een "Root"-Item oid is.
            /// De ItemContainerEigenschap wordt daarop door DbWijzig geleegd.
            if ((object)ItRec.ItemContainerEigenschap == (object)this)
                ItRec.ItemContainerEigenschap = null;
        }

        /// <summary>
        /// Removes the record from the object queue and the item queue; call after VerwijderFase1.
        /// </summary>
        internal void VerwijderFase2()
        {
            QHoortBijAlgObject.VerwijderUitQ();
            QHoortBijItem.VerwijderUitQ();
        }

        /// <summary>
        /// Overwrites the data fields with the conversions of the matching constructor but leaves
        /// both links untouched, so the object and item pair cannot change through this method.
        /// </summary>
        internal void Wijzig(DhDbEigenschap Eigenschap, DhDbMemDbpManager MemDbpManager)
        {
            if (Eigenschap.Waarde == "<geen waarde>")
                Waarde = null;
            else
            {
                Waarde = Eigenschap.Waarde;
                Waarde = DhDbMemDbpManager.StringInterner.Intern(Waarde);
            }
            Classificaties = Eigenschap.Classificaties;
            EigVlaggen = Eigenschap.EigVlaggen;
            Toelichting = Eigenschap.Toelichting;
            Bereik = Eigenschap.mBereik;
            Bereik = DhDbMemDbpManager.StringInterner.Intern(Bereik);
            FlexData = Eigenschap.mFlexData;
            FlexData = DhDbMemDbpManager.StringInterner.Intern(FlexData);
            MeetFlexData = Eigenschap.mMeetFlexData;
            MeetFlexData = DhDbMemDbpManager.StringInterner.Intern(MeetFlexData);
        }

        /// <summary>
        /// Orders records by the class abbreviation of the object's class, then by object Naam,
        /// then by item Naam, using string CompareTo at each step. Its signature fits a Comparison
        /// delegate for sorting; with equal abbreviations and object names, items "X" and "Y" give
        /// a negative result.
        /// </summary>
        internal static int CompareEigenschapRecsOpKlasseAfkoEnAlgObjNaamEnItemNaam(DhDbEigenschapRec EigRec1, DhDbEigenschapRec EigRec2)
        {
            DhDbAlgObjectRec AoRec1 = (DhDbAlgObjectRec)EigRec1.QHoortBijAlgObject.QHead.Data;
            DhDbAlgObjectRec AoRec2 = (DhDbAlgObjectRec)EigRec2.QHoortBijAlgObject.QHead.Data;
            DhDbKlasseRec KlRec1 = AoRec1.GeefKlasseRec();
            DhDbKlasseRec KlRec2 = AoRec2.GeefKlasseRec();
            int Diff = KlRec1.KlasseBasisRec.NaamAfkorting.CompareTo(KlRec2.KlasseBasisRec.NaamAfkorting);
            if (Diff == 0)
            {
                Diff = AoRec1.Naam.CompareTo(AoRec2.Naam);
                if (Diff == 0)
                {
                    DhDbItemRec ItRec1 = (DhDbItemRec)EigRec1.QHoortBijItem.QHead.Data;
                    DhDbItemRec ItRec2 = (DhDbItemRec)EigRec2.QHoortBijItem.QHead.Data;
                    Diff = ItRec1.Naam.CompareTo(ItRec2.Naam);
                }
            }
            return Diff;
        }

        #region Bereik
        /// <summary>
        /// A non-empty Bereik counts as a range. With StrengParse the text is also parsed, and a
        /// parse that yields no category throws instead of returning false; GeefBereik can also
        /// throw on its own.
        /// </summary>
        internal bool HeeftBereik(bool StrengParse)
        {
            if (Bereik.Length == 0)
                return false;
            if (StrengParse && (GeefBereik(true) == null))
                throw new DhDbException("MDBEIGRC_HBEREIK_NOPARSE", DhDbLogSeverity.Fout, "EIG " + this.KeyString() + " heeft Bereik maar kan niet geparsed worden", null);
            return true;
        }

        /// <summary>
        /// Returns null for empty text or when parsing fills none of the three categories.
        /// </summary>
        internal DhDbBereik GeefBereik(bool StrengParse)
        {
            if (Bereik.Length == 0)
                return null;
            DhDbBereik DbBereik = ParseBereiken(StrengParse);
            if ((DbBereik.BereikAbsoluut == null) &&
                (DbBereik.BereikBouwkundig == null) &&
                (DbBereik.BereikCourant == null))
                return null;
            return DbBereik;
        }

        /// <summary>
        /// Scans Bereik for consecutive category blocks by string search, hands each inner fragment
        /// to DhBereik.XmlRead and stores it by category in one DhDbBereik. For
        /// "&lt;AbsoluutBereik&gt;X&lt;/AbsoluutBereik&gt;": TagStart 0, tail at 9, TailEnd 16,
        /// start tag "&lt;AbsoluutBereik&gt;", end tag at 17, fragment "X", next Start 34. A
        /// category may occur once. Without StrengParse the scan stops after a Courant block, so
        /// text after it is not checked.
        /// </summary>
        private DhDbBereik ParseBereiken(bool StrengParse)
        {
            DhDbBereik DbBereik = new DhDbBereik();
            string BereikXml = Bereik;
            int BereikXmlLengte = BereikXml.Length;
            int Start = 0;
            bool Vervolg = true;
            while (Vervolg)
            {
                // Stops once the position passes the end of the text.
                if (Start >= BereikXmlLengte)
                    break;
                /// Start opzoeken
                int TagStart = BereikXml.IndexOf('<', Start);
                // No further "<" means no further block; trailing text is ignored.
                if (TagStart < 0)
                    break;
                // A "<" as the final character cannot start a tag.
                if ((TagStart + 1) >= BereikXmlLengte)
                    throw new DhDbException("MDBEIGRC_PRSBEREIK_NOEND1", DhDbLogSeverity.Fout, "Eigenschap-bereik-xml niet goed afgesloten: EIG=" + KeyString(), null);
                // Finds the next tag tail after the "<"; it may lie beyond other tags, which is
                // why the start of its tag is recovered backwards.
                int TailPos = BereikXml.IndexOf(BEREIK_START_STRING_TAIL, TagStart + 1);
                if (TailPos < 0)
                    break;
                /// Afsluiting-tag vinden
                int TailEnd = TailPos + BEREIK_START_STRING_TAIL_LENGTE;
                // A tag ending at the very end of the text leaves no room for content or an end
                // tag.
                if (TailEnd >= BereikXmlLengte)
                    throw new DhDbException("MDBEIGRC_PRSBEREIK_NOEND2", DhDbLogSeverity.Fout, "Eigenschap-bereik-xml niet goed afgesloten: EIG=" + KeyString(), null);
                /// bereik-begin-tag bepalen: wordt gebruikt voor reconstructie van volledige xml-document. Kan niet op voorhand want ander tagtype kan geparsed worden.
                int StartTagBegin = BereikXml.LastIndexOf('<', TailPos - 1, (TailPos - TagStart));
                DhDbLog.LogAssert((StartTagBegin >= 0), "MDBEIGRC_PRSBEREIK_NOTAGSTRT");
                string StartTag = BereikXml.Substring(StartTagBegin, TailEnd - StartTagBegin);
                /// Einde en Kat bepalen op basis van tag
                string EindTag;
                int EindTagLen;
                eBereikKategorie Kat;
                // Exact string match, so attributes or whitespace inside the start tag make it
                // unknown and throw.
                switch (StartTag)
                {
                    case BEREIK_ABSOLUUT_START_STRING:
                        Kat = eBereikKategorie.DhAbsoluut;
                        EindTag = BEREIK_ABSOLUUT_END_STRING;
                        EindTagLen = BEREIK_ABSOLUUT_END_STRING_LENGTE;
                        break;
                    case BEREIK_BOUWKUNDIG_START_STRING:
                        Kat = eBereikKategorie.DhBouwkundig;
                        EindTag = BEREIK_BOUWKUNDIG_END_STRING;
                        EindTagLen = BEREIK_BOUWKUNDIG_END_STRING_LENGTE;
                        break;
                    case BEREIK_COURANT_START_STRING:
                        Kat = eBereikKategorie.DhCourant;
                        EindTag = BEREIK_COURANT_END_STRING;
                        EindTagLen = BEREIK_COURANT_END_STRING_LENGTE;
                        break;
                    default:
                        throw new DhDbException("MDBEIGRC_PRSBEREIK_BERTAG", DhDbLogSeverity.Fout, "Eigenschap-bereik-xml met onbekend bereiktype: " + StartTag + " EIG=" + KeyString(), null);
                }
                /// Kijk of deze echt geclosed wordt
                int StartPos = TailEnd;
                // The first matching end tag after the start tag closes the block.
                int EndPos = BereikXml.IndexOf(EindTag, StartPos);
                if (EndPos < 0)
                    throw new DhDbException("MDBEIGRC_PRSBEREIK_NOBEREND", DhDbLogSeverity.Fout, "Bereik (" + Kat.ToString() + ") in eigenschap-bereik-xml niet goed afgesloten: EIG=" + KeyString(), null);
                /// Haal het xml-stuk uit de eigenschap-bereik-xml
                string XmlStukje = BereikXml.Substring(StartPos, EndPos - StartPos);
                DhBereik BBereik;
                // A fragment mentioning DhObject.DhExterneReferentie gets
                // DhDbBereik.INVALID_BEREIK and bit 1 in mVlaggen; the placeholder still fills its
                // category slot, so duplicate checks still apply.
                if (XmlStukje.Contains("DhObject.DhExterneReferentie"))
                {
                    // DhDbBasisXml.XmlRead geeft now exceptions terug als het DhObject-XML "buitenlands" is.
                    // Ik check daarom buiten exception-context op de tag en sla de boel dan gewoon over
                    BBereik = DhDbBereik.INVALID_BEREIK;
                    DbBereik.mVlaggen |= 1;
                }
                else
                {
                    // Verwerk
                    XmlDocument XmlDoc = new XmlDocument();
                    // Setting InnerXml parses the fragment outside the try, so a fragment that is
                    // not well-formed, or has no single root, raises the XML exception unwrapped.
                    XmlDoc.InnerXml = XmlStukje;
                    BBereik = new DhBereik();
                    try
                    {
                        BBereik.XmlRead(XmlDoc);
                    }
                    catch (Exception Exc)
                    {
                        throw new DhDbException("MDBEIGRC_PRSBEREIK_XMLREAD", DhDbLogSeverity.Fout, "Bereik (" + Kat.ToString() + ") in eigenschap-bereik-xml niet leesbaar: EIG=" + KeyString(), Exc);
                    }
                    // The category read from the XML must match the category of the enclosing tag.
                    if (BBereik.Kategorie != Kat)
                        throw new DhDbException("MDBEIGRC_PRSBEREIK_KATERR", DhDbLogSeverity.Fout, "Bereik heeft kat=" + BBereik.Kategorie.ToString() + " ipv " + Kat.ToString() + " in eigenschap " + KeyString(), null);
                    BBereik.Ouder = null;
                }
                // SetTerr notes whether the slot was already filled before assignment, so a second
                // block of one category throws after being parsed.
                bool SetTerr = false;
                switch (Kat)
                {
                    case eBereikKategorie.DhAbsoluut:
                        SetTerr = (DbBereik.BereikAbsoluut != null);
                        DbBereik.BereikAbsoluut = BBereik;
                        break;
                    case eBereikKategorie.DhBouwkundig:
                        SetTerr = (DbBereik.BereikBouwkundig != null);
                        DbBereik.BereikBouwkundig = BBereik;
                        break;
                    case eBereikKategorie.DhCourant:
                        SetTerr = (DbBereik.BereikCourant != null);
                        DbBereik.BereikCourant = BBereik;
                        break;
                    default:
                        DhDbLog.LogAssert(false, "MDBEIGRC_PRSBEREIK_KAT");
                        break;
                }
                if (SetTerr)
                    throw new DhDbException("MDBEIGRC_PRSBEREIK_KATDUBB", DhDbLogSeverity.Fout, "Bereik heeft meermaals kat=" + Kat.ToString() + " in eigenschap " + KeyString(), null);
                // Continues after the end tag; in the Absoluut example the end tag at 17 plus
                // length 17 gives 34.
                Start = EndPos + EindTagLen;
                if (StrengParse == false)
                    Vervolg = (Kat != eBereikKategorie.DhCourant);
            }
            return DbBereik;
        }
        #endregion Bereik

        #region Methode
        /// <summary>
        /// True only when bits 2 and 4 are both set: flags 0x06 or the initial 0xFF give true, 0x02
        /// alone gives false. These are the same bits Waardestatus maps to DhVast and DhInvoer.
        /// </summary>
        internal bool HeeftMethode()
        {
            return ((EigVlaggen & 6) == 6);
        }

        /// <summary>
        /// Bit 2 yields DhVast and bit 4 ORs in DhInvoer, so flags 0x06 give DhVast combined with
        /// DhInvoer and flags with neither bit give 0.
        /// </summary>
        internal DhDbEigWaardeStatus Waardestatus()
        {
            byte Waardestatus = 0;
            if ((EigVlaggen & 2) != 0)
                Waardestatus = (byte)DhDbEigWaardeStatus.DhVast;
            if ((EigVlaggen & 4) != 0)
                Waardestatus |= (byte)DhDbEigWaardeStatus.DhInvoer;
            return (DhDbEigWaardeStatus)Waardestatus;
        }

        /// <summary>
        /// Returns false without a Methode start tag, throws when the start tag occurs twice or no
        /// end tag follows it, and otherwise returns true. The content between the tags is not
        /// checked.
        /// </summary>
        internal bool HeeftEigenMethodeEnCheckXml()
        {
            int Positie = FlexData.IndexOf(METHODE_START_STRING);
            if (Positie < 0)
                return false;
            Positie += METHODE_START_STRING_LENGTE;
            int TweedeKeer = FlexData.IndexOf(METHODE_START_STRING, Positie);
            if (TweedeKeer >= 0)
                throw new DhDbException("MDBEIGRC_HFTEMETHCX_TAG2KR", DhDbLogSeverity.Fout, "Methode in eigenschap-flexdata komt meermaals voor: EIG=" + KeyString(), null);
            int EndPos = FlexData.IndexOf(METHODE_END_STRING, Positie);
            if (EndPos < 0)
                throw new DhDbException("MDBEIGRC_HFTEMETHCX_NOEND", DhDbLogSeverity.Fout, "Methode in eigenschap-flexdata niet goed afgesloten: EIG=" + KeyString(), null);
            return true;
        }

        /// <summary>
        /// Same checks as HeeftEigenMethodeEnCheckXml, for the DynamischBereikMethode tags.
        /// </summary>
        internal bool HeeftEigenDynamischBereikMethodeEnCheckXml()
        {
            int Positie = FlexData.IndexOf(DYNAMISCH_BEREIK_METHODE_START_STRING);
            if (Positie < 0)
                return false;
            Positie += DYNAMISCH_BEREIK_METHODE_START_STRING_LENGTE;
            int TweedeKeer = FlexData.IndexOf(DYNAMISCH_BEREIK_METHODE_START_STRING, Positie);
            if (TweedeKeer >= 0)
                throw new DhDbException("MDBEIGRC_HFTEDBMETHCX_TAG2KR", DhDbLogSeverity.Fout, "DynamischBereikMethode in eigenschap-flexdata komt meermaals voor: EIG=" + KeyString(), null);
            int EndPos = FlexData.IndexOf(DYNAMISCH_BEREIK_METHODE_END_STRING, Positie);
            if (EndPos < 0)
                throw new DhDbException("MDBEIGRC_HFTEDBMETHCX_NOEND", DhDbLogSeverity.Fout, "DynamischBereikMethode in eigenschap-flexdata niet goed afgesloten: EIG=" + KeyString(), null);
            return true;
        }

        /// <summary>
        /// Tests bit 32 of EigVlaggen, which the initial 0xFF also sets.
        /// </summary>
        internal bool HeeftDynBereik()
        {
            return ((EigVlaggen & 32) != 0);
        }
        #endregion Methode

        /// <summary>
        /// Locates the single Waarde block in FlexData; both outs stay -1 when it is absent. For
        /// "&lt;Waarde&gt;ab&lt;/Waarde&gt;": StartPos 0, content start 8, end tag at 10, so
        /// InclTags gives 0 and 19, otherwise 8 and 2. A repeated start tag or a missing end tag
        /// throws.
        /// </summary>
        internal void GeefWaardePositieInFlexdata(out int Positie, out int Lengte, bool InclTags)
        {
            Positie = -1;
            Lengte = -1;
            int StartPos = FlexData.IndexOf(WAARDE_START_STRING);
            if (StartPos < 0)
                return;
            int Start = StartPos + WAARDE_START_STRING_LENGTE;
            int TweedeKeer = FlexData.IndexOf(WAARDE_START_STRING, Start);
            if (TweedeKeer >= 0)
                throw new DhDbException("MDBEIGRC_GWRDPOSFL_TAG2KR", DhDbLogSeverity.Fout, "Waarde in eigenschap-flexdata komt meermaals voor: EIG=" + KeyString(), null);
            int EndPos = FlexData.IndexOf(WAARDE_END_STRING, Start);
            if (EndPos < 0)
                throw new DhDbException("MDBEIGRC_GWRDPOSFL_NOEND", DhDbLogSeverity.Fout, "Waarde in eigenschap-flexdata niet goed afgesloten: EIG=" + KeyString(), null);
            if (InclTags)
            {
                Positie = StartPos;
                Lengte = (EndPos + WAARDE_END_STRING_LENGTE - StartPos);
            }
            else
            {
                Positie = Start;
                Lengte = (EndPos - Start);
            }
        }

        /// ---------------------------------------------------------------------
        /// We verwachten dat er XML-Kleuren kan worden geparsed uit XmlStr.
        /// Samen met de Guid van die kleur kan daar een xml-fragment worden opgebouwd,
        /// dat Guid moet worden terug gegeven..
        /// ---------------------------------------------------------------------
        private static string GeefKleurGuidStr(string XmlStr)
        {
            // Setting InnerXml parses outside the try, so a malformed fragment raises the XML
            // exception unwrapped; only XmlRead failures are wrapped. The result is
            // Kleurverwijzing.ID as text.
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.InnerXml = XmlStr;
            DhKleurverwijzing Kleurverwijzing = new DhKleurverwijzing();
            try
            {
                Kleurverwijzing.XmlRead(XmlDoc);
            }
            catch (Exception Exc)
            {
                throw new DhDbException("MDBEIGRC_GFKLRGD_XMLREAD", DhDbLogSeverity.Fout, "Kleuren-XML niet parsebaar: " + XmlStr, Exc);
            }
            return Kleurverwijzing.ID.ToString();
        }

        #region Forfaitair
        /// <summary>
        /// Presence test only: picks the attribute or element start string by WaardeTypeIsIDhWaarde
        /// and searches FlexData, without the duplicate and end checks of
        /// GeefForfaitaireWaardeInFlexdata. The array is indexed by the enum value, so it must
        /// cover every eItemWaardeType.
        /// </summary>
        internal bool HeeftForfaitaireWaardeInFlexdata(eItemWaardeType WaardeType)
        {
            bool IsIDhWaarde = DhDbItemSet.WaardeTypeIsIDhWaarde[(int)WaardeType];
            string StartString;
            if (IsIDhWaarde)
                StartString = FORFAITAIR_START_STRING_IDHWRD;
            else
                StartString = FORFAITAIR_START_STRING_SIMPEL;
            int Positie = FlexData.IndexOf(StartString);
            return (Positie >= 0);
        }

        /// <summary>
        /// Returns null when absent. For simple types the raw text up to the next quote comes back,
        /// so " Forfaitair=\"12\"" gives "12". For IDh types a colour fragment becomes its ID
        /// string through GeefKleurGuidStr; any other type gives empty for an empty element and
        /// otherwise only the placeholder "[FORFAITAIR-&lt;type&gt;]", not the content.
        /// </summary>
        internal string GeefForfaitaireWaardeInFlexdata(eItemWaardeType WaardeType)
        {
            bool IsIDhWaarde = DhDbItemSet.WaardeTypeIsIDhWaarde[(int)WaardeType];
            string StartString;
            if (IsIDhWaarde)
                StartString = FORFAITAIR_START_STRING_IDHWRD;
            else
                StartString = FORFAITAIR_START_STRING_SIMPEL;
            int StartPos = FlexData.IndexOf(StartString);
            if (StartPos < 0)
                return null;
            int StartTagLen;
            string EndString;
            if (IsIDhWaarde)
            {
                StartTagLen = FORFAITAIR_START_STRING_LENGTE_IDHWRD;
                EndString = FORFAITAIR_END_STRING_IDHWRD;
            }
            else
            {
                StartTagLen = FORFAITAIR_START_STRING_LENGTE_SIMPEL;
                EndString = FORFAITAIR_END_STRING_SIMPEL;
            }
            int Start = (StartPos + StartTagLen);
            // Another start string after this one is treated as a duplicate and throws.
            int TweedeKeer = FlexData.IndexOf(StartString, Start);
            if (TweedeKeer >= 0)
                throw new DhDbException("MDBEIGRC_GFFTWFL_TAG2KR", DhDbLogSeverity.Fout, "Forfaitaire-waarde in eigenschap-flexdata komt meermaals voor: EIG=" + KeyString(), null);
            // For simple types the end string is a single double quote, so the value ends at the
            // first quote after the attribute start.
            int EndPos = FlexData.IndexOf(EndString, Start);
            if (EndPos < 0)
                throw new DhDbException("MDBEIGRC_GFFTWFL_NOEND", DhDbLogSeverity.Fout, "Forfaitaire-waarde in eigenschap-flexdata niet goed afgesloten: EIG=" + KeyString(), null);
            int Len = (EndPos - Start);
            string Result;
            if (IsIDhWaarde)
            {
                if (WaardeType == eItemWaardeType.DhKleur)
                {
                    Result = FlexData.Substring(Start, Len);
                    Result = GeefKleurGuidStr(Result);
                }
                else
                {
                    if (Len == 0)
                        Result = String.Empty;
                    else
                        Result = "[FORFAITAIR-" + WaardeType.ToString() + "]";
                }
            }
            else
                Result = FlexData.Substring(Start, Len);
            return Result;
        }
        #endregion Forfaitair

        #region Default
        internal bool HeeftDefaultWaardeInFlexdata(eItemWaardeType WaardeType)
        {
            bool IsIDhWaarde = DhDbItemSet.WaardeTypeIsIDhWaarde[(int)WaardeType];
            string StartString;
            if (IsIDhWaarde)
                StartString = DEFAULT_START_STRING_IDHWRD;
            else
                StartString = DEFAULT_START_STRING_SIMPEL;
            int Positie = FlexData.IndexOf(StartString);
            return (Positie >= 0);
        }

        /// <summary>
        /// Same scheme as GeefForfaitaireWaardeInFlexdata using the Default strings, with
        /// placeholder "[DEFAULT-&lt;type&gt;]"; " Default=\"x\"" gives "x", since content starts
        /// 10 characters after the match.
        /// </summary>
        internal string GeefDefaultWaardeInFlexdata(eItemWaardeType WaardeType)
        {
            bool IsIDhWaarde = DhDbItemSet.WaardeTypeIsIDhWaarde[(int)WaardeType];
            string StartString;
            if (IsIDhWaarde)
                StartString = DEFAULT_START_STRING_IDHWRD;
            else
                StartString = DEFAULT_START_STRING_SIMPEL;
            int StartPos = FlexData.IndexOf(StartString);
            if (StartPos < 0)
                return null;
            int StartTagLen;
            string EndString;
            if (IsIDhWaarde)
            {
                StartTagLen = DEFAULT_START_STRING_LENGTE_IDHWRD;
                EndString = DEFAULT_END_STRING_IDHWRD;
            }
            else
            {
                StartTagLen = DEFAULT_START_STRING_LENGTE_SIMPEL;
                EndString = DEFAULT_END_STRING_SIMPEL;
            }
            int Start = (StartPos + StartTagLen);
            int TweedeKeer = FlexData.IndexOf(StartString, Start);
            if (TweedeKeer >= 0)
                throw new DhDbException("MDBEIGRC_GDFTWFL_TAG2KR", DhDbLogSeverity.Fout, "Default-waarde in eigenschap-flexdata komt meermaals voor: EIG=" + KeyString(), null);
            int EndPos = FlexData.IndexOf(EndString, Start);
            if (EndPos < 0)
                throw new DhDbException("MDBEIGRC_GDFTWFL_NOEND", DhDbLogSeverity.Fout, "Default-waarde in eigenschap-flexdata niet goed afgesloten: EIG=" + KeyString(), null);
            int Len = (EndPos - Start);
            string Result;
            if (IsIDhWaarde)
            {
                if (WaardeType == eItemWaardeType.DhKleur)
                {
                    Result = FlexData.Substring(Start, Len);
                    Result = GeefKleurGuidStr(Result);
                }
                else
                {
                    if (Len == 0)
                        Result = String.Empty;
                    else
                        Result = "[DEFAULT-" + WaardeType.ToString() + "]";
                }
            }
            else
                Result = FlexData.Substring(Start, Len);
            return Result;
        }
        #endregion Default

        /// <summary>
        /// Delegates to DhDbEigenschap.ErIsOverlap with CLASSIFICATIES_TOONBAAR_IN_DBB.
        /// </summary>
        internal bool ClassificatiesZijnToonbaarInDBB()
        {
            return DhDbEigenschap.ErIsOverlap(Classificaties, DhDbEigenschap.CLASSIFICATIES_TOONBAAR_IN_DBB);
        }

        /// <summary>
        /// Writes the record to a binary stream. Except for Opsomming, a header of table byte,
        /// action byte and object Guid comes first; the item Guid always follows. Wijzig writes
        /// every field marked against DefaultRec, Verwijder writes nothing more, and every other
        /// action writes all fields unmarked, the layout the stream constructor reads. Each call
        /// bumps one segment counter in OutputBinFileBoekhouding.
        /// </summary>
        internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbEigenschapRec DefaultRec, bool VoorMemDbSegment, DhDbMemDbpManager MemDbpManager)
        {
            Guid ItemId;
            // A DhDbEigenschapFullRec carries its ids directly; a plain record reads them through
            // its queue links.
            if (this is DhDbEigenschapFullRec)
                ItemId = (this as DhDbEigenschapFullRec).EigenschapItemId;
            else
                ItemId = ((DhDbItemRec)QHoortBijItem.QHead.Data).Id;
            if (Actie != DhDbBinFileActie.Opsomming)
            {
                Guid AoId;
                if (this is DhDbEigenschapFullRec)
                    AoId = (this as DhDbEigenschapFullRec).AlgObjectId;
                else
                    AoId = ((DhDbAlgObjectRec)QHoortBijAlgObject.QHead.Data).Id;
                BinW.Write((byte)DhDbMemDbpTabellen.Eigenschap);
                BinW.Write((byte)Actie);
                DhDbFiler.BinFileWriteGuidFlat(BinW, AoId);
            }
            DhDbFiler.BinFileWriteGuidFlat(BinW, ItemId);
            // Same field order as the full write, with each value written against its counterpart
            // in DefaultRec.
            if (Actie == DhDbBinFileActie.Wijzig)
            {
                DhDbFiler.BinFileWriteStringMarked(BinW, Waarde, DefaultRec.Waarde, true);
                DhDbFiler.BinFileWriteByteArray(BinW, Classificaties, DefaultRec.Classificaties);
                BinW.Write(EigVlaggen);
                DhDbFiler.BinFileWriteStringMarked(BinW, Toelichting, DefaultRec.Toelichting, true);
                DhDbFiler.BinFileWriteStringMarked(BinW, Bereik, DefaultRec.Bereik, true);
                DhDbFiler.BinFileWriteStringMarked(BinW, FlexData, DefaultRec.FlexData, true);
                DhDbFiler.BinFileWriteStringMarked(BinW, MeetFlexData, DefaultRec.MeetFlexData, true);
            }
            else if (Actie != DhDbBinFileActie.Verwijder)
            {
                DhDbFiler.BinFileWriteStringMarked(BinW, Waarde, false);
                DhDbFiler.BinFileWriteByteArray(BinW, Classificaties);
                BinW.Write(EigVlaggen);
                DhDbFiler.BinFileWriteStringMarked(BinW, Toelichting, false);
                DhDbFiler.BinFileWriteStringMarked(BinW, Bereik, false);
                DhDbFiler.BinFileWriteStringMarked(BinW, FlexData, false);
                DhDbFiler.BinFileWriteStringMarked(BinW, MeetFlexData, false);
                if (DhDbEigenschapRec.BINFILE_BEVAT_MAPPINGS)
                {
                    uint MapQLen = DhDbQueueItem.TelAantalQItemsInQueue(this.QOmvatHoofdItemMappings);
                    DhDbFiler.BinFileWriteAantal(BinW, MapQLen);
                    // The walk starts at the queue head and steps Next before reading, so the head
                    // is skipped and exactly MapQLen entries are written, each as Opsomming
                    // without its own header.
                    DhDbQueueItem MapQueueItemWalker = this.QOmvatHoofdItemMappings;
                    for (int Nr = 0; Nr < MapQLen; Nr++)
                    {
                        MapQueueItemWalker = MapQueueItemWalker.Next;
                        DhDbItemMappingRec DbMapRec = (DhDbItemMappingRec)MapQueueItemWalker.Data;
                        DbMapRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
                    }
                    uint OMapQLen = DhDbQueueItem.TelAantalQItemsInQueue(this.QOmvatObjectMappings);
                    DhDbFiler.BinFileWriteAantal(BinW, OMapQLen);
                    DhDbQueueItem OMapQueueItemWalker = this.QOmvatObjectMappings;
                    for (int Nr = 0; Nr < OMapQLen; Nr++)
                    {
                        OMapQueueItemWalker = OMapQueueItemWalker.Next;
                        DhDbObjectMappingRec DbOMapRec = (DhDbObjectMappingRec)OMapQueueItemWalker.Data;
                        DbOMapRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
                    }
                }
            }
            // Counted for Verwijder too, so the tallies count records written, whatever the
            // action.
            if (VoorMemDbSegment)
                MemDbpManager.OutputBinFileBoekhouding.NEigInMemDbSegment++;
            else
                MemDbpManager.OutputBinFileBoekhouding.NEigInDiscDbSegment++;
        }

        /// <summary>
        /// Writes a Wijzig entry only when a field differs from DefaultRec: strings compared by
        /// value, the flag byte directly and Classificaties through ByteArrayCompare. An identical
        /// record writes nothing; mapping differences follow separately when mappings are enabled.
        /// </summary>
        internal void BinWriteVerschillen(BinaryWriter BinW, DhDbEigenschapRec DefaultRec, bool VoorMemDbSegment, DhDbMemDbpManager MemDbpManager)
        {
            if ((FlexData != DefaultRec.FlexData) || (Bereik != DefaultRec.Bereik) ||
                (Waarde != DefaultRec.Waarde) || (EigVlaggen != DefaultRec.EigVlaggen) ||
                (!DhDbTools.ByteArrayCompare(Classificaties, DefaultRec.Classificaties)) ||
                (MeetFlexData != DefaultRec.MeetFlexData) || (Toelichting != DefaultRec.Toelichting))
                BinWrite(BinW, DhDbBinFileActie.Wijzig, DefaultRec, VoorMemDbSegment, MemDbpManager);
            if (BINFILE_BEVAT_MAPPINGS)
            {
                BinWriteVerschillenItemMappings(BinW, DefaultRec, MemDbpManager);
                BinWriteVerschillenObjectMappings(BinW, DefaultRec, MemDbpManager);
            }
        }

        /// <summary>
        /// Merge-walks the old and new item-mapping queues, treating both as sorted by
        /// MapAlgObjectId then MapEigenschapItemId. Entries only in the old queue are written as
        /// Verwijder, entries only in the new as VoegToe, and matches are skipped. With old keys A,
        /// B and new keys B, C the output is Verwijder A, then VoegToe C. Each pass handles one
        /// step.
        /// </summary>
        private void BinWriteVerschillenItemMappings(BinaryWriter BinW, DhDbEigenschapRec OldRec, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(BINFILE_BEVAT_MAPPINGS, "MDBEIGRC_BWVIMAP_NOITMMAPS");
            DhDbQueueItem OldQItem = OldRec.QOmvatHoofdItemMappings;
            DhDbQueueItem NewQItem = QOmvatHoofdItemMappings;
            DhDbQueueItem OldQWalker = OldQItem.Next;
            DhDbQueueItem NewQWalker = NewQItem.Next;
            DhDbItemMappingRec OldRecWalker = null;
            DhDbItemMappingRec NewRecWalker = null;
            bool RunLoop = true;
            do
            {
                bool OldRecIsVerwijderd = false;
                bool NewRecIsToegevoegd = false;
                // A side is refilled only after its current entry was consumed; reaching the head
                // again marks the end of that circular queue.
                if ((OldRecWalker == null) && (OldQWalker != OldQItem))
                {
                    OldRecWalker = (DhDbItemMappingRec)OldQWalker.Data;
                    OldQWalker = OldQWalker.Next;
                }
                if ((NewRecWalker == null) && (NewQWalker != NewQItem))
                {
                    NewRecWalker = (DhDbItemMappingRec)NewQWalker.Data;
                    NewQWalker = NewQWalker.Next;
                }
                // Both mappings must belong to the same main object and property; only the map ids
                // decide the order.
                if ((OldRecWalker != null) && (NewRecWalker != null))
                {
                    DhDbLog.LogAssert(OldRecWalker.HoofdAlgObjectId == NewRecWalker.HoofdAlgObjectId, "MDBEIGRC_BWVIMAP_HAOIDERR");
                    DhDbLog.LogAssert(OldRecWalker.HoofdEigenschapItemId == NewRecWalker.HoofdEigenschapItemId, "MDBEIGRC_BWVIMAP_HITIDERR");
                    int Vergelijk = OldRecWalker.MapAlgObjectId.CompareTo(NewRecWalker.MapAlgObjectId);
                    if (Vergelijk == 0)
                        Vergelijk = OldRecWalker.MapEigenschapItemId.CompareTo(NewRecWalker.MapEigenschapItemId);
                    // A smaller old key means the new queue has moved past it, so the old entry
                    // was removed; a larger one means the new entry was added.
                    if (Vergelijk < 0)
                        OldRecIsVerwijderd = true;
                    else if (Vergelijk > 0)
                        NewRecIsToegevoegd = true;
                    else
                    {
                        OldRecWalker = null;
                        NewRecWalker = null;
                    }
                }
                else if (OldRecWalker != null)
                    OldRecIsVerwijderd = true;
                else if (NewRecWalker != null)
                    NewRecIsToegevoegd = true;
                else
                    RunLoop = false;

                if (OldRecIsVerwijderd)
                {
                    OldRecWalker.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
                    OldRecWalker = null;
                }
                else if (NewRecIsToegevoegd)
                {
                    NewRecWalker.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
                    NewRecWalker = null;
                }
            } while (RunLoop);
        }

        /// <summary>
        /// Same merge as for item mappings, keyed on MapAlgObjectId alone, so entries with equal
        /// MapAlgObjectId count as a match.
        /// </summary>
        private void BinWriteVerschillenObjectMappings(BinaryWriter BinW, DhDbEigenschapRec OldRec, DhDbMemDbpManager MemDbpManager)
        {
            DhDbLog.LogAssert(BINFILE_BEVAT_MAPPINGS, "MDBEIGRC_BWVOMAP_NOOBJMAPS");
            DhDbQueueItem OldQItem = OldRec.QOmvatObjectMappings;
            DhDbQueueItem NewQItem = QOmvatObjectMappings;
            DhDbQueueItem OldQWalker = OldQItem.Next;
            DhDbQueueItem NewQWalker = NewQItem.Next;
            DhDbObjectMappingRec OldRecWalker = null;
            DhDbObjectMappingRec NewRecWalker = null;
            bool RunLoop = true;
            do
            {
                bool OldRecIsVerwijderd = false;
                bool NewRecIsToegevoegd = false;
                if ((OldRecWalker == null) && (OldQWalker != OldQItem))
                {
                    OldRecWalker = (DhDbObjectMappingRec)OldQWalker.Data;
                    OldQWalker = OldQWalker.Next;
                }
                if ((NewRecWalker == null) && (NewQWalker != NewQItem))
                {
                    NewRecWalker = (DhDbObjectMappingRec)NewQWalker.Data;
                    NewQWalker = NewQWalker.Next;
                }
                if ((OldRecWalker != null) && (NewRecWalker != null))
                {
                    DhDbLog.LogAssert(OldRecWalker.HoofdAlgObjectId == NewRecWalker.HoofdAlgObjectId, "MDBEIGRC_BWVOMAP_HAOIDERR");
                    DhDbLog.LogAssert(OldRecWalker.HoofdEigenschapItemId == NewRecWalker.HoofdEigenschapItemId, "MDBEIGRC_BWVOMAP_HITIDERR");

                    int Vergelijk = OldRecWalker.MapAlgObjectId.CompareTo(NewRecWalker.MapAlgObjectId);
                    if (Vergelijk < 0)
                        OldRecIsVerwijderd = true;
                    else if (Vergelijk > 0)
                        NewRecIsToegevoegd = true;
                    else
                    {
                        OldRecWalker = null;
                        NewRecWalker = null;
                    }
                }
                else if (OldRecWalker != null)
                    OldRecIsVerwijderd = true;
                else if (NewRecWalker != null)
                    NewRecIsToegevoegd = true;
                else
                    RunLoop = false;

                if (OldRecIsVerwijderd)
                {
                    OldRecWalker.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
                    OldRecWalker = null;
                }
                else if (NewRecIsToegevoegd)
                {
                    NewRecWalker.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
                    NewRecWalker = null;
                }
            } while (RunLoop);
        }
        #region Markeer
        /// <summary>
        /// Marks share EigVlaggen with the stored flags, so a mark using bits 2, 4 or 32 changes
        /// HeeftMethode, Waardestatus or HeeftDynBereik, and BinWrite writes the byte as it stands.
        /// </summary>
        internal void Markeer(byte Mark)
        {
            this.EigVlaggen |= Mark;
        }

        /// <summary>
        /// Sets all bits of Mark and returns true only when none of them were set before; flags
        /// 0x01 with Mark 0x03 return false while bit 2 still gets set.
        /// </summary>
        internal bool MarkeerAlsNodig(byte Mark)
        {
            bool WasNietGezet = ((this.EigVlaggen & Mark) == 0);
            this.EigVlaggen |= Mark;
            return WasNietGezet;
        }

        /// <summary>
        /// Clears every bit of Mask and leaves the others.
        /// </summary>
        internal void Onmarkeer(byte Mask)
        {
            this.EigVlaggen &= (byte)~Mask;
        }

        /// <summary>
        /// Returns true when any bit of Mask was set, clearing all of Mask in that case; flags 0x05
        /// with Mask 0x06 return true and become 0x01.
        /// </summary>
        internal bool OnmarkeerAlsNodig(byte Mask)
        {
            bool WasGezet = ((this.EigVlaggen & Mask) != 0);
            if (WasGezet)
                EigVlaggen &= (byte)~Mask;
            return WasGezet;
        }
        #endregion Markeer
        #region Property QSomSomSom
        // Properties overloaden losse vars. gaat niet.
        internal DhDbQueueItem QOmvatHoofdItemMappings
        {
            // Reads return DhDbQueueItem.LegeQueue and the setter discards its value, so the
            // MaakQHead assignments in the constructors store nothing and every record reads this
            // same queue.
            get
            {
                return DhDbQueueItem.LegeQueue;
            }
            set
            {
                // Do nothing
            }
        }
        internal DhDbQueueItem QOmvatMapItemMappings
        {
            // Same behaviour as QOmvatHoofdItemMappings: reads give LegeQueue and assignments are
            // ignored.
            get
            {
                return DhDbQueueItem.LegeQueue;
            }
            set
            {
                // Do nothing
            }
        }
        internal DhDbQueueItem QOmvatObjectMappings
        {
            // Same behaviour again; the object-mapping walks in BinWrite and
            // BinWriteVerschillenObjectMappings read this value.
            get
            {
                return DhDbQueueItem.LegeQueue;
            }
            set
            {
                // Do nothing
            }
        }
        #endregion Property QSomSomSom
    }
}
