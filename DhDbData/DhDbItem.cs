/*
 * Holds one item definition (name, type, value type, owning class and flag bits) and exposes
 * static operations that add, change, remove, test and read items in a database partition. Every
 * write and read first takes DhDbDataManager.LOCK_OBJECT, resolves the partition and level through
 * DhDbKluis2Manager, and then either answers from the partition's in-memory ItemSet or runs an
 * operation object through DhDbKluis2Manager. Add and change run ControleerConsistentie first,
 * which checks the item against its class in AldeRenDictionary and may clear fields before the
 * item is stored. Failures inside the resolution and execution steps are rethrown as DhDbException
 * with a context string built by IdString.
 */
namespace DhDbData
{
    using DorviNo;
    using DhDbData.Info;
    using DhDbData.Kluis2;
    using DhDbData.MemoryDb;
    using DhDbData.Opdrachten;
    using DhDbData.Opdrachten.Item;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One item, plus the static entry points for storing and reading items. The public constructor
    /// leaves VolgNr at 0, while the record constructor copies it from storage.
    /// </summary>
    public class DhDbItem
    {
        /// <summary>
        /// Bit 1 of ItemVlaggen is the IsSpeciaal bit; the record constructor masks it off with
        /// 0xfe, so an item built from a record never carries it.
        /// </summary>
        internal const byte VLAGBIT_ISSPECIAAL = 1;
        internal const byte VLAGBIT_NOT_ISSPECIAAL = 0xfe;
        /// <summary>
        /// The NOT_ constants are the complements of the set bits, used to clear one flag: 0xfd
        /// clears bit 2 and 0xfb clears bit 4.
        /// </summary>
        internal const byte VLAGBIT_NOT_VERPLICHTOVERRULEBAAR = 0xfb;
        internal const byte VLAGBIT_NOT_ZOEKBAAROVERRULEBAAR = 0xfd;
        internal const byte VLAGBIT_VERPLICHTOVERRULEBAAR = 4;
        internal const byte VLAGBIT_ZOEKBAAROVERRULEBAAR = 2;
        /// <summary>
        /// Sequence number 0 is never a real item; LeesIntern returns null for it without a lookup.
        /// </summary>
        public const ushort VOLGNR_QUATANO = 0;
        public string Eenheid;
        public Guid Id;
        /// <summary>
        /// Flag byte whose bits 1, 2 and 4 mean IsSpeciaal, ZoekbaarOverrulebaar and
        /// VerplichtOverrulebaar; the two public properties below read and write bits 2 and 4.
        /// </summary>
        internal byte ItemVlaggen;
        public DhDbItemType ItemType;
        public Guid KlasseId;
        public string Naam;
        public string Synoniemen;
        public string Toelichting;
        public string VerkorteNaam;
        public ushort VolgNr;
        public LorsaLin.eItemWaardeType WaardeType;

        /// <summary>
        /// Runs before the first use of the type and checks that the data manager has been
        /// initialised, so no item can be built or stored before that.
        /// </summary>
        static DhDbItem()
        {
            DhDbDataManager.CheckInitialisatieIsGedaan();
        }

        public DhDbItem()
        {
        }

        /// <summary>
        /// Builds an item and validates it at once under the global lock. For types other than
        /// Eigenschap and Eis both overrulable bits are forced on here, but ControleerConsistentie
        /// then clears them again and nulls Eenheid, VerkorteNaam and Toelichting. An Opbouw item
        /// therefore ends with ItemVlaggen 0 whatever was passed. An invalid class or type
        /// combination throws from this constructor.
        /// </summary>
        public DhDbItem(Guid id, DhDbItemType itemType, string naam, string synoniemen, LorsaLin.eItemWaardeType waardeType, bool zoekbaarOverrulebaar, bool verplichtOverrulebaar, Guid klasseId, string eenheid, string verkorteNaam, string toelichting)
        {
            this.Id = id;
            this.ItemType = itemType;
            this.Naam = naam;
            this.Synoniemen = synoniemen;
            this.WaardeType = waardeType;
            this.KlasseId = klasseId;
            this.Eenheid = eenheid;
            this.VerkorteNaam = verkorteNaam;
            this.Toelichting = toelichting;
            this.ItemVlaggen = 0;
            // True only for Eigenschap and Eis, the two types for which the overrulable flags and
            // unit/short-name/explanation fields are kept.
            bool flag = (itemType == DhDbItemType.Eigenschap) || (itemType == DhDbItemType.Eis);
            if (zoekbaarOverrulebaar || !flag)
            {
                this.ItemVlaggen = (byte) (this.ItemVlaggen | 2);
            }
            if (verplichtOverrulebaar || !flag)
            {
                this.ItemVlaggen = (byte) (this.ItemVlaggen | 4);
            }
            // ControleerConsistentie reads the shared class dictionary and may modify this item,
            // so it runs under the same lock as the storage operations.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                this.ControleerConsistentie();
            }
        }

        /// <summary>
        /// Copies a stored record field by field without running ControleerConsistentie, on the
        /// assumption that stored records were checked when written.
        /// </summary>
        internal DhDbItem(DhDbItemRec ItemRec)
        {
            this.Id = ItemRec.Id;
            this.VolgNr = ItemRec.VolgNr;
            this.ItemType = ItemRec.ItemType;
            this.Naam = ItemRec.Naam;
            this.Synoniemen = ItemRec.Synoniemen;
            this.WaardeType = ItemRec.WaardeType;
            this.KlasseId = ItemRec.KlasseId;
            this.Eenheid = ItemRec.Eenheid;
            this.VerkorteNaam = ItemRec.VerkorteNaam;
            this.Toelichting = ItemRec.Toelichting;
            // Keeps bits 2 and 4 and drops bit 1. For example, a record value of 7 becomes 6.
            this.ItemVlaggen = (byte) (ItemRec.ItemVlaggen & 0xfe);
        }

        /// <summary>
        /// Packs three boolean database columns into the flag byte. Columns 7, 8 and 9, offset by
        /// shift, map to bits 1, 2 and 4. With shift 2, columns 9, 10 and 11 are read, and all
        /// three true gives 7.
        /// </summary>
        internal static byte HaalVlaggenUitDbVelden(object[] Velden, int shift, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            byte num = 0;
            if (DhDbDataManager.GeefBoolVeldWaarde(Velden[7 + shift], DbSoort))
            {
                num = (byte) (num | 1);
            }
            if (DhDbDataManager.GeefBoolVeldWaarde(Velden[8 + shift], DbSoort))
            {
                num = (byte) (num | 2);
            }
            if (DhDbDataManager.GeefBoolVeldWaarde(Velden[9 + shift], DbSoort))
            {
                num = (byte) (num | 4);
            }
            return num;
        }

        /// <summary>
        /// Field-by-field equality including VolgNr and the raw flag byte; strings compare by
        /// value. Ander is dereferenced directly, so it must not be null.
        /// </summary>
        internal bool IsGelijk(DhDbItem Ander)
        {
            return ((((((((((((this.Id == Ander.Id) && (this.VolgNr == Ander.VolgNr)) && (this.ItemType == Ander.ItemType)) && (this.Naam == Ander.Naam)) && (this.Synoniemen == Ander.Synoniemen)) && (this.WaardeType == Ander.WaardeType)) && (this.KlasseId == Ander.KlasseId)) && (this.Eenheid == Ander.Eenheid)) && (this.VerkorteNaam == Ander.VerkorteNaam)) && (this.Toelichting == Ander.Toelichting)) && (this.ItemVlaggen == Ander.ItemVlaggen)));
        }

        /// <summary>
        /// Lists the fields in which Ander differs from this item, as a human-readable change
        /// trace. It returns null when nothing differs.
        /// </summary>
        internal string AfwijkendeVelden(DhDbItem Ander)
        {
            string str = null;
            if (this.Id != Ander.Id)
            {
                str = str + "Id: " + this.Id.ToString() + "->" + Ander.Id.ToString() + " |";
            }
            if (this.VolgNr != Ander.VolgNr)
            {
                str = str + "VolgNr: " + this.VolgNr.ToString() + "->" + Ander.VolgNr.ToString() + " |";
            }
            if (this.ItemType != Ander.ItemType)
            {
                str = str + "ItemType: " + this.ItemType.ToString() + "->" + Ander.ItemType.ToString() + " |";
            }
            if (this.Naam != Ander.Naam)
            {
                str = str + "Naam: " + this.Naam + "->" + Ander.Naam + " |";
            }
            if (this.Synoniemen != Ander.Synoniemen)
            {
                str = str + "Synoniemen: " + this.Synoniemen + "->" + Ander.Synoniemen + " |";
            }
            if (this.WaardeType != Ander.WaardeType)
            {
                str = str + "WaardeType: " + this.WaardeType.ToString() + "->" + Ander.WaardeType.ToString() + " |";
            }
            if (this.KlasseId != Ander.KlasseId)
            {
                str = str + "KlasseId: " + this.KlasseId.ToString() + "->" + Ander.KlasseId.ToString() + " |";
            }
            if (this.Eenheid != Ander.Eenheid)
            {
                str = str + "Eenheid: " + this.Eenheid + "->" + Ander.Eenheid + " |";
            }
            if (this.VerkorteNaam != Ander.VerkorteNaam)
            {
                str = str + "VerkorteNaam: " + this.VerkorteNaam + "->" + Ander.VerkorteNaam + " |";
            }
            if (this.Toelichting != Ander.Toelichting)
            {
                // Only the field name is recorded for Toelichting, not its old and new text.
                str = str + "Toelichting|";
            }
            if (this.ItemVlaggen != Ander.ItemVlaggen)
            {
                str = str + "ItemVlaggen: " + this.ItemVlaggen.ToString("X") + "->" + Ander.ItemVlaggen.ToString("X") + " |";
            }
            // A leading "|" is added only when at least one field differs. For example, names "A"
            // and "B" give "|Naam: A->B |".
            return ((str != null) ? ("|" + str) : str);
        }

        /// <summary>
        /// Validates the item against its class and normalises it. The class from KlasseId must
        /// exist; a Deelobject class is followed through BOTIndex to its owning class, which must
        /// be a Bouwobject. The value type must fit the item type, and for non-Eigenschap/Eis items
        /// the flags and text fields are cleared. Throws DhDbException on unknown classes and wrong
        /// combinations; other mismatches go through LogAssert.
        /// </summary>
        internal void ControleerConsistentie()
        {
            DhDbLog.LogAssert(this.ItemType != 0, "ITEM_CONCONS_ITPONBEP");
            bool flag = (this.ItemType == DhDbItemType.Eigenschap) || (this.ItemType == DhDbItemType.Eis);
            bool flag2 = (this.ItemType == DhDbItemType.Opbouw) || (this.ItemType == DhDbItemType.VrijeRelatie);
            DhDbObjectType dhObject = AldeRenDictionary.ObjectType(this.KlasseId);
            if (dhObject == null)
            {
                throw new DhDbException("ITEM_CONCONS_KLASSE1", DhDbLogSeverity.Error, string.Concat(new object[] { "Item [", this.Naam, "]{", this.Id.ToString(), "} heeft onbekende KlasseId: ", this.KlasseId.ToString() }), null);
            }
            DhDbKlasseType dbKlasseType = dhObject.DbKlasseType;
            // flag3 is true when the item's class is not a Deelobject; dbKlasseType keeps the
            // original class type for the error messages even after dhObject is replaced.
            bool flag3 = dbKlasseType != DhDbKlasseType.Deelobject;
            if (!flag3)
            {
                // For a Deelobject class, BOTIndex is the key of the class it belongs to, and the
                // checks below continue against that class.
                int key = dhObject.BOTIndex;
                dhObject = AldeRenDictionary.ObjectType(key);
                if (dhObject == null)
                {
                    throw new DhDbException("ITEM_CONCONS_KLASSE2", DhDbLogSeverity.Error, string.Concat(new object[] { "Item [", this.Naam, "]{", this.Id.ToString(), "} heeft onbekende Bot: nr=", key.ToString() }), null);
                }
            }
            DhDbLog.LogAssert(dhObject.DbKlasseType == DhDbKlasseType.Bouwobject, "ITEM_CONCONS_KLASSETP1");
            // Outside a Deelobject class, only Eigenschap, Eis, Opbouw and VrijeRelatie items are
            // accepted, so a Deelobject item there throws. Inside a Deelobject class every type
            // except VrijeRelatie is accepted.
            if (flag3)
            {
                if (!flag && !flag2)
                {
                    throw new DhDbException("ITEM_CONCONS_KLASSETP2", DhDbLogSeverity.Error, string.Concat(new object[] { "Item [", this.Naam, "]{", this.Id.ToString(), "} met type ", this.ItemType.ToString(), " heeft fout klassetype: ", dbKlasseType.ToString() }), null);
                }
            }
            else if (this.ItemType == DhDbItemType.VrijeRelatie)
            {
                throw new DhDbException("ITEM_CONCONS_KLASSETP3", DhDbLogSeverity.Error, string.Concat(new object[] { "Item [", this.Naam, "]{", this.Id.ToString(), "} met type ", this.ItemType.ToString(), " heeft fout klassetype: ", dbKlasseType.ToString() }), null);
            }
            // DhRelatie values belong only to Deelobject items, and DhOpbouw values only to Opbouw
            // or VrijeRelatie items. Every other concrete value type belongs to Eigenschap or Eis.
            switch (this.WaardeType)
            {
                case LorsaLin.eItemWaardeType.DhOnbepaald:
                    DhDbLog.LogAssert(false, "ITEM_CONCONS_WTPONBEP");
                    break;

                case LorsaLin.eItemWaardeType.DhRelatie:
                    DhDbLog.LogAssert(this.ItemType == DhDbItemType.Deelobject, "ITEM_CONCONS_RELADEOB");
                    break;

                case LorsaLin.eItemWaardeType.DhOpbouw:
                    DhDbLog.LogAssert(flag2, "ITEM_CONCONS_OPBOOPBO");
                    break;

                default:
                    DhDbLog.LogAssert(flag, "ITEM_CONCONS_EIGEIS");
                    break;
            }
            if (flag)
            {
                // Searchability may only be overrulable when the value type itself is searchable
                // according to DhDbItemSet.WaardeTypeIsZoekbaar.
                if (this.ZoekbaarOverrulebaar && !DhDbItemSet.WaardeTypeIsZoekbaar(this.WaardeType))
                {
                    throw new DhDbException("ITEM_CONCONS_ZBROVRWT", DhDbLogSeverity.Error, string.Concat(new object[] { "Item [", this.Naam, "]{", this.Id.ToString(), "} mag zoekbaarheid overrulen maar heeft waardetype : ", this.WaardeType.ToString() }), null);
                }
            }
            else
            {
                // Normalises non-Eigenschap/Eis items so that their stored form never carries the
                // overrulable bits or the unit, short name and explanation, whatever the caller
                // set.
                this.ItemVlaggen = (byte) (this.ItemVlaggen & 0xfd);
                this.ItemVlaggen = (byte) (this.ItemVlaggen & 0xfb);
                this.Eenheid = null;
                this.VerkorteNaam = null;
                this.Toelichting = null;
            }
        }

        private static string IdString(object IdOfVolgNr)
        {
            return IdString(IdOfVolgNr, null);
        }

        /// <summary>
        /// Builds the context text for error messages. A Guid is formatted by Guid2String and a
        /// ushort by ToString, prefixed with "ITEM" and, when given, the name in brackets, as in
        /// "ITEM [Naam]" followed by the id.
        /// </summary>
        private static string IdString(object IdOfVolgNr, string Naam)
        {
            string str = (Naam == null) ? string.Empty : ("[" + Naam + "]");
            string str2 = null;
            if (IdOfVolgNr is Guid)
            {
                str2 = DhDbDataManager.Guid2String((Guid) IdOfVolgNr);
            }
            else
            {
                DhDbLog.LogAssert(IdOfVolgNr is ushort, "ITEM_IDSTR_KEYTP");
                str2 = ((ushort) IdOfVolgNr).ToString();
            }
            return ("ITEM " + str + str2);
        }

        private string IdString()
        {
            return IdString(this.Id, this.Naam);
        }

        /// <summary>
        /// Public entry for adding one item; the default Niveau 0 is passed on for
        /// DhDbKluis2Manager to resolve.
        /// </summary>
        public static void VoegToe(DhDbItem Item, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            VoegToeIntern(Item, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        /// Runs one bulk add operation for the whole partition; any failure is wrapped in a single
        /// DhDbException.
        /// </summary>
        internal static void VoegAlleToe(bool VoorDoItems, DhDbDBPartitie DbPartitie)
        {
            try
            {
                DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbData.Opdrachten.Item.AldeRenOpdrachtVoegAlleToeItem(VoorDoItems), DbPartitie);
            }
            catch (Exception exception)
            {
                throw new DhDbException("ITEM_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen allen mislukt,ITEM", exception);
            }
        }

        /// <summary>
        /// ControleerConsistentie runs before the try block, so its own DhDbException reaches the
        /// caller unwrapped. Only partition resolution and execution failures get the
        /// ITEM_VOEGTOEI_ALGEMEEN wrapper.
        /// </summary>
        private static void VoegToeIntern(DhDbItem Item, Guid DbPartitieSpecId, byte Niveau)
        {
            DhDbLog.LogAssert(Item != null, "ITEM_VOEGTOEI_ISNULL");
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Item.ControleerConsistentie();
                try
                {
                    DhDbDBPartitie t;
                    // Niveau is passed by ref and may be replaced by the resolved level, so the
                    // error message reports the level as it stands after this call.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out t);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbData.Opdrachten.Item.DhDbOpdrachtVoegToeItem(Item, Niveau), t);
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_VOEGTOEI_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen mislukt," + Item.IdString() + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        public static void Wijzig(DhDbItem Item, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            WijzigIntern(Item, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        /// Same sequence as VoegToeIntern: check the item under the lock, resolve the writable
        /// partition, then run the change operation. Only resolution and execution errors are
        /// wrapped.
        /// </summary>
        private static void WijzigIntern(DhDbItem Item, Guid DbPartitieSpecId, byte Niveau)
        {
            DhDbLog.LogAssert(Item != null, "ITEM_WIJZIGI_ISNULL");
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Item.ControleerConsistentie();
                try
                {
                    DhDbDBPartitie t;
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out t);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbData.Opdrachten.Item.DhDbOpdrachtWijzigItem(Item, Niveau), t);
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_WIJZIGI_ALGEMEEN", DhDbLogSeverity.Error, "Wijzigen mislukt," + Item.IdString() + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        public static void Verwijder(Guid ItemId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            VerwijderIntern(ItemId, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        /// Removal needs only the id, so no consistency check is done. The error text uses the
        /// id-only IdString overload because no name is available.
        /// </summary>
        private static void VerwijderIntern(Guid ItemId, Guid DbPartitieSpecId, byte Niveau)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie t;
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out t);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbData.Opdrachten.Item.DhDbOpdrachtVerwijderItem(ItemId, Niveau), t);
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_VERWIJDERI_ALGEMEEN", DhDbLogSeverity.Error, "Verwijderen mislukt," + IdString(ItemId) + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        /// <summary>
        /// Level 0xfe is treated as 0xff here, without forcing. Lees, by contrast, turns 0xfe into
        /// 0xff plus Forceer.
        /// </summary>
        public static bool Bestaat(Guid ItemId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            if (Niveau == 0xfe)
            {
                Niveau = 0xff;
            }
            return BestaatIntern(ItemId, DbPartitieSpecId, Niveau, false);
        }

        /// <summary>
        /// Asks the physical database directly, so the two all-level values 0xff and 0xfe are
        /// rejected by assertion.
        /// </summary>
        public static bool BestaatInFysiekeDb(Guid ItemId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            DhDbLog.LogAssert(Niveau != 0xff, "ITEM_BESTAAT_NIVOALL");
            DhDbLog.LogAssert(Niveau != 0xfe, "ITEM_BESTAAT_NIVOALLF");
            return BestaatIntern(ItemId, DbPartitieSpecId, Niveau, true);
        }

        /// <summary>
        /// Returns the full location info across levels (0xff) rather than a yes/no, always from
        /// the logical view (InFysiekeDb false).
        /// </summary>
        public static DhDbLocatieInfo BestaatMetLocatie(Guid ItemId, Guid DatabaseGroepId, bool Forceer)
        {
            return BestaatIntern(ItemId, DatabaseGroepId, 0xff, Forceer, false);
        }

        /// <summary>
        /// An item exists when it is in the default level or the alternative level reports True;
        /// any other value of InAlternatiefNivo counts as absent.
        /// </summary>
        private static bool BestaatIntern(Guid ItemId, Guid DbPartitieSpecId, byte Niveau, bool InFysiekeDb)
        {
            DhDbLocatieInfo info = BestaatIntern(ItemId, DbPartitieSpecId, Niveau, false, InFysiekeDb);
            return (info.InDefaultNivo || (info.InAlternatiefNivo == DhDbInDbNivo.True));
        }

        /// <summary>
        /// Forceer, Niveau and InFysiekeDb are passed by ref and may be changed during resolution.
        /// When a concrete partition results and the physical database is not required, the
        /// in-memory ItemSet answers; otherwise a query operation runs against the partition or
        /// group.
        /// </summary>
        private static DhDbLocatieInfo BestaatIntern(Guid ItemId, Guid DbPartitieSpecId, byte Niveau, bool Forceer, bool InFysiekeDb)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep groep;
                    DhDbDBPartitie partitie;
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out partitie, out groep, ref Forceer, ref Niveau, ref InFysiekeDb);
                    if ((partitie != null) && !InFysiekeDb)
                    {
                        return partitie.MemDbpManager.ItemSet.BestaatDoorUser(ItemId);
                    }
                    DhDbData.Opdrachten.Item.AldeRenOpdrachtBestaatItem item = new DhDbData.Opdrachten.Item.AldeRenOpdrachtBestaatItem(ItemId, Forceer, InFysiekeDb, Niveau);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(item, partitie, groep);
                    return item.Info;
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_BESTAATI_ALGEMEEN", DhDbLogSeverity.Error, "Bestaat-functie mislukt," + IdString(ItemId) + ",forceer=" + DhDbDataManager.Bool2Char(Forceer).ToString() + ",nivo=" + Niveau.ToString() + ",fysiek=" + DhDbDataManager.Bool2Char(InFysiekeDb).ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        /// <summary>
        /// Level 0xfe means all levels with forcing, so it becomes 0xff with Forceer true; any
        /// other level reads without forcing.
        /// </summary>
        public static DhDbInfoItem Lees(Guid ItemId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            bool flag = false;
            if (Niveau == 0xfe)
            {
                Niveau = 0xff;
                flag = true;
            }
            return LeesIntern(ItemId, DbPartitieSpecId, Niveau, flag);
        }

        /// <summary>
        /// Same as the Guid overload but looks the item up by sequence number.
        /// </summary>
        public static DhDbInfoItem Lees(ushort ItemVolgNr, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            bool flag = false;
            if (Niveau == 0xfe)
            {
                Niveau = 0xff;
                flag = true;
            }
            return LeesIntern(ItemVolgNr, DbPartitieSpecId, Niveau, flag);
        }

        private static DhDbInfoItem LeesIntern(object ItemIdOfVolgNr, Guid DbPartitieSpecId, byte Niveau, bool Forceer)
        {
            // An empty Guid or a sequence number of 0 (VOLGNR_QUATANO) never names an item, so null is
            // returned without taking the lock or touching the database.
            if (ItemIdOfVolgNr is Guid)
            {
                if (((Guid) ItemIdOfVolgNr) == Guid.Empty)
                {
                    return null;
                }
            }
            else if (ItemIdOfVolgNr is ushort)
            {
                if (((ushort) ItemIdOfVolgNr) == 0)
                {
                    return null;
                }
            }
            else
            {
                DhDbLog.LogAssert(false, "ITEM_LEESI_KEYTP");
            }
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep groep;
                    DhDbDBPartitie partitie;
                    bool flag = false;
                    // The local flag is the InFysiekeDb argument of the resolution call: reads
                    // start from the logical view, and any value written back is not used after
                    // the call.
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out partitie, out groep, ref Forceer, ref Niveau, ref flag);
                    // A resolved partition is read from memory; without one the read operation is
                    // run over the partition group, and its Info is the result.
                    if (partitie != null)
                    {
                        return partitie.MemDbpManager.ItemSet.LeesDoorUser(ItemIdOfVolgNr);
                    }
                    DhDbData.Opdrachten.Item.AldeRenOpdrachtLeesItem item = new DhDbData.Opdrachten.Item.AldeRenOpdrachtLeesItem(ItemIdOfVolgNr, Forceer, Niveau);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(item, partitie, groep);
                    return item.Info;
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_LEESI_ALGEMEEN", DhDbLogSeverity.Error, "Lezen mislukt," + IdString(ItemIdOfVolgNr) + ",forceer=" + DhDbDataManager.Bool2Char(Forceer).ToString() + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        /// <summary>
        /// Maps level 0xfe to 0xff without forcing, as Bestaat does, and returns the items matching
        /// ItemSpec.
        /// </summary>
        public static List<DhDbInfoItem> LeesLijst(object ItemSpec, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            if (Niveau == 0xfe)
            {
                Niveau = 0xff;
            }
            return LeesLijstIntern(ItemSpec, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        /// Follows the same memory-or-operation split as LeesIntern, with forcing and the
        /// physical-database flag both starting false. The meaning of ItemSpec is left to the
        /// ItemSet or the list operation.
        /// </summary>
        private static List<DhDbInfoItem> LeesLijstIntern(object ItemSpec, Guid DbPartitieSpecId, byte Niveau)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep groep;
                    DhDbDBPartitie partitie;
                    bool flag = false;
                    bool Forceer = false;
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out partitie, out groep, ref Forceer, ref Niveau, ref flag);
                    if (partitie != null)
                    {
                        return partitie.MemDbpManager.ItemSet.LeesLijstDoorUser(ItemSpec);
                    }
                    DhDbData.Opdrachten.Item.DhDbOpdrachtLeesLijstItem item = new DhDbData.Opdrachten.Item.DhDbOpdrachtLeesLijstItem(ItemSpec, Niveau);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(item, partitie, groep);
                    return item.InfoLijst;
                }
                catch (Exception exception)
                {
                    throw new DhDbException("ITEM_LEESLIJSTI_ALGEMEEN", DhDbLogSeverity.Error, "Lijst lezen mislukt,ITEM,spec=" + ItemSpec.GetType().Name + "." + ItemSpec.ToString() + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), exception);
                }
            }
        }

        /// <summary>
        /// Reads the two ids straight from the in-memory ItemSet of the resolved partition. There
        /// is no try/catch, so errors reach the caller unwrapped, and a partition must result from
        /// the resolution.
        /// </summary>
        public static void GeefDotIdEnBotId(Guid ItemId, out Guid DotId, out Guid BotId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                DhDbDBPartitie partitie;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out partitie);
                partitie.MemDbpManager.ItemSet.GeefDotIdEnBotId(ItemId, out DotId, out BotId);
            }
        }

        /// <summary>
        /// Returns the three ranges of an Eigenschap item's container from the in-memory ItemSet,
        /// with the same resolution and unwrapped errors as GeefDotIdEnBotId.
        /// </summary>
        public static void GeefEigenschapItemContainerBereiken(Guid ItemId, out LorsaLin.DhBereik BereikAbsoluut, out LorsaLin.DhBereik BereikBouwkundig, out LorsaLin.DhBereik BereikCourant, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                DhDbDBPartitie partitie;
                DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out partitie);
                partitie.MemDbpManager.ItemSet.GeefEigenschapItemContainerBereiken(ItemId, out BereikAbsoluut, out BereikBouwkundig, out BereikCourant);
            }
        }

        /// <summary>
        /// Bit 2 of ItemVlaggen. Setting it does not validate; ControleerConsistentie checks it
        /// against the value type on add or change.
        /// </summary>
        public bool ZoekbaarOverrulebaar
        {
            get
            {
                return ((this.ItemVlaggen & 2) != 0);
            }
            set
            {
                if (value)
                {
                    this.ItemVlaggen = (byte) (this.ItemVlaggen | 2);
                }
                else
                {
                    this.ItemVlaggen = (byte) (this.ItemVlaggen & 0xfd);
                }
            }
        }

        /// <summary>
        /// Bit 4 of ItemVlaggen; for non-Eigenschap/Eis items ControleerConsistentie clears it
        /// again before storage.
        /// </summary>
        public bool VerplichtOverrulebaar
        {
            get
            {
                return ((this.ItemVlaggen & 4) != 0);
            }
            set
            {
                if (value)
                {
                    this.ItemVlaggen = (byte) (this.ItemVlaggen | 4);
                }
                else
                {
                    this.ItemVlaggen = (byte) (this.ItemVlaggen & 0xfb);
                }
            }
        }

        internal const DhDbItemType ITEMTYPE_OFFSET = DhDbItemType.Eigenschap;
        internal const DhDbItemType ITEMTYPE_OFFSET_OIR_OR = DhDbItemType.Opbouw;
        /// <summary>
        /// Mask of all five item type flags.
        /// </summary>
        internal const DhDbItemTypeFlags ITEMTYPEFL_MASK_ALLES = DhDbItemTypeFlags.Eigenschap | DhDbItemTypeFlags.Eis | DhDbItemTypeFlags.Deelobject | DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie;
        /// <summary>
        /// Eigenschap and Eis together, the same grouping as the local flag in
        /// ControleerConsistentie.
        /// </summary>
        internal const DhDbItemTypeFlags ITEMTYPEFL_MASK_EIG = DhDbItemTypeFlags.Eigenschap | DhDbItemTypeFlags.Eis;
        /// <summary>
        /// Opbouw and VrijeRelatie together, the same grouping as flag2 in ControleerConsistentie.
        /// </summary>
        internal const DhDbItemTypeFlags ITEMTYPEFL_MASK_OIR_OR = DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie;
        /// <summary>
        /// Same text as the prefix that IdString writes literally into error messages.
        /// </summary>
        private const string TypeTag = "ITEM";
    }
}
