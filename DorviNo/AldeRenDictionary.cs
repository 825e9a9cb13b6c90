/*
 * Builds a static catalogue of object types in one list, where each entry's list position is its
 * KlasseIndex. The entries are BOT entries, DOT entries and one model-info entry. The static
 * constructor sizes the enum-indexed arrays and then runs MaakDictionary, which builds everything
 * in a fixed order: all MaakBOT calls first, then the MaakDOT calls that read their owning BOT
 * entries, then the MaakOpbouwRelatie calls that read each BOT's Kenmerk and GroepsKenmerk item
 * Guids. Add keeps the list, the KlasseId hashtable and the enum array in step, and MaakDOT also
 * fills the item-Guid hashtable. Once built, the public members only read these structures:
 * lookups by Guid, position, enum or item Guid, and position lists filtered by type, owner or
 * allowed build-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorsaLin;


namespace DorviNo
{
    /// <summary>
    /// Everything here is static, so the first touch of any member runs the static constructor. A
    /// DhException from the count checks at the end of MaakDictionary therefore surfaces as a
    /// TypeInitializationException, and every later use of the type fails the same way.
    /// </summary>
    public class AldeRenDictionary
    {
        // --------------------------------------------
        // Private variabelen
        // --------------------------------------------
        private static List<DhDbObjectType> mDictionary; // Klassegegevens in eigenlijke Dictionary
        /// <summary>
        /// The values are boxed ints, and Hashtable returns null for an absent key, so
        /// ObjectType(Guid) tests for null before casting back. Hashtable.Add throws on a repeated
        /// key, so two types given the same KlasseId stop construction.
        /// </summary>
        private static Hashtable mGuidIndex;             // keys == ObjectType.KlasseId; values == KlasseIndex
        /// <summary>
        /// Filled only by MaakDOT, so BOT and model-info entries have no key here. A repeated
        /// ItemGuid throws from Hashtable.Add during construction.
        /// </summary>
        private static Hashtable mDeelItemGuidIndex;     // keys == ObjectType.ItemGuid; values == KlasseIndex
        /// <summary>
        /// Sized to the number of DhDbKlasseEnum values and indexed by the enum's integer value.
        /// This assumes the enum values run 0..n-1 without gaps.
        /// </summary>
        private static int[] mKlasseIndex;               // index = KlasseEnum; value = KlasseIndex

        /// <summary>
        /// One parent/child pair of BOTs per AldeRenKlasseHierarchieEnum value, used for
        /// hierarchical searching. Slot 0 (Onbepaald) never gets an instance.
        /// </summary>
        private class AldeRenBotZoekHierarchie
        {
            /// <summary>
            /// Set by MaakOpbouwRelatie to the entry that owns the DOT carrying the relation, i.e.
            /// the upper side of the pair.
            /// </summary>
            public DhDbObjectType BovenBot;
            /// <summary>
            /// Set by MaakOpbouwRelatie to the entry at the relation's target BOTIndex, i.e. the
            /// lower side of the pair.
            /// </summary>
            public DhDbObjectType OnderBot;
            /// <summary>
            /// Set to Bedrijf in the static constructor for the slots from
            /// EersteBedrijfsKlasseHierarchieEnum to LaatsteBedrijfsKlasseHierarchieEnum. Every
            /// other slot keeps the enum's default value.
            /// </summary>
            public AldeRenKlasseHierarchieTypeEnum KlasseHierarchieTypeEnum;
            public AldeRenBotZoekHierarchie() { }
        }
        /// <summary>
        /// Indexed by the integer value of an AldeRenKlasseHierarchieEnum. The final check in
        /// MaakDictionary expects every slot except 0 to have been filled by MaakOpbouwRelatie.
        /// </summary>
        private static AldeRenBotZoekHierarchie[] mBotZoekHierarchie;

        /// <summary>
        /// Incremented once per MaakBOT call. Together with the two counters below, it must add up
        /// to the list length, or MaakDictionary throws.
        /// </summary>
        private static int mAantBots;
        /// <summary>
        /// Incremented once per MaakDOT call.
        /// </summary>
        private static int mAantDots;
        /// <summary>
        /// Incremented once per MaakMIT call.
        /// </summary>
        private static int mAantModelInfos;
        /// <summary>
        /// Counts MaakOpbouwRelatie calls that name a hierarchy slot. A repeated slot value
        /// overwrites the earlier pair but still adds one, so the count measures calls, not
        /// distinct slots.
        /// </summary>
        private static int mAantOpbouwRelatiesVoorZoeken; // voor vaststelling of mBotZoekHierarchie vol zit

        // --------------------------------------------
        // Public constanten
        // --------------------------------------------
        public const AldeRenKlasseHierarchieEnum EersteBedrijfsKlasseHierarchieEnum = AldeRenKlasseHierarchieEnum.BED_MAT;
        /// <summary>
        /// The static constructor steps an enum variable from the first constant to this one. Every
        /// enum value in between gets the Bedrijf type, so this range only works while BED_MAT is
        /// not above BED_AKT in the enum.
        /// </summary>
        public const AldeRenKlasseHierarchieEnum LaatsteBedrijfsKlasseHierarchieEnum = AldeRenKlasseHierarchieEnum.BED_AKT;

        // --------------------------------------------
        // Initialisatie
        // --------------------------------------------
        static AldeRenDictionary()
        {
            // The collections must exist before MaakDictionary runs, because Add writes into all
            // of them on every call.
            mDictionary = new List<DhDbObjectType>();
            mGuidIndex = new Hashtable();
            mDeelItemGuidIndex = new Hashtable();

            // The array length comes from the number of defined enum values, so adding an enum
            // value grows the array without further changes here.
            int AantKlasseEnums = Enum.GetValues(typeof(DhDbKlasseEnum)).Length;
            // Each slot is set to -1 below, which is the marker ObjectType(DhDbKlasseEnum) and
            // GeefDOTsVanBOT use for an enum value that never got a type.
            mKlasseIndex = new int[AantKlasseEnums];
            for (int i = 0; i < AantKlasseEnums; i++)
                mKlasseIndex[i] = -1;

            // Positie 0 (Onbepaald) blijft leeg
            int AantKlasseHierarchieEnums = Enum.GetValues(typeof(AldeRenKlasseHierarchieEnum)).Length;
            // The array is one slot per hierarchy enum value. Slot 0 stays null, which is why
            // GeefBotZoekHierarchie and MaakOpbouwRelatie test for value 0 before dereferencing a
            // slot.
            mBotZoekHierarchie = new AldeRenBotZoekHierarchie[AantKlasseHierarchieEnums];
            // Starts at 1 and runs to Length - 1 inclusive, so every slot except 0 gets an empty
            // pair object that MaakOpbouwRelatie can fill later.
            for (int i = 1; i <= AantKlasseHierarchieEnums - 1; i++)
                mBotZoekHierarchie[i] = new AldeRenBotZoekHierarchie();

            // Runs after the slot objects exist, because it writes a field on each one. An enum
            // value in this range that was slot 0 would throw a NullReferenceException here.
            for (AldeRenKlasseHierarchieEnum KlasseHierarchie = EersteBedrijfsKlasseHierarchieEnum; KlasseHierarchie <= LaatsteBedrijfsKlasseHierarchieEnum; KlasseHierarchie++)
                mBotZoekHierarchie[(int)KlasseHierarchie].KlasseHierarchieTypeEnum = AldeRenKlasseHierarchieTypeEnum.Bedrijf;

            // Runs last, since it writes into every collection and array prepared above and
            // finishes with the consistency checks.
            MaakDictionary();
        }

        // --------------------------------------------
        // Public properties
        // --------------------------------------------
        public static AldeRenKlasseHierarchieEnum EersteKlasseHierarchieEnum
        {
            // A fixed enum value rather than one derived from the array, so it stays the same if
            // the enum changes.
            get { return AldeRenKlasseHierarchieEnum.AKT_AKT; }
        }
        public static AldeRenKlasseHierarchieEnum LaatsteKlasseHierarchieEnum
        {
            // Derived from the array length. With values 0 to n-1 the result is the highest enum
            // value, e.g. 40 slots give (AldeRenKlasseHierarchieEnum)39.
            get { return (AldeRenKlasseHierarchieEnum) (mBotZoekHierarchie.Length - 1); }
        }
        public static int AantBots
        {
            get { return mAantBots; }
        }
        public static int AantDots
        {
            get { return mAantDots; }
        }
        public static int AantModelInfos
        {
            get { return mAantModelInfos; }
        }
        public static int AantKlassen
        {
            // Counts every entry of all three kinds, so it equals AantBots + AantDots +
            // AantModelInfos once construction has passed its first check.
            get { return mDictionary.Count; }
        }
        public static int AantKlasseHierarchieenVoorZoeken
        {
            // Only meaningful after construction; the final check requires it to equal the number
            // of hierarchy slots above 0.
            get { return mAantOpbouwRelatiesVoorZoeken; }
        }

        //  --------------------------------------------
        //  De class is zo opgebouwd dat de Dictionary in Private variabelen 
        //  wordt opgebouwd bij aanroep van een Functie/Eigenschap. 
        //	Na deze 'OpBouwen'-bewerking is de opbouw definitief ('read-only'),
        //  en kan worden volstaan met functies/eigenschappen om de opgebouwde
        //  gegevens op te vragen.
        // --------------------------------------------


        /// <summary>
        /// De KlasseIndex van een ObjectType wordt bepaald door zijn positie in de Dictionary
        /// </summary>
        /// <param name="Id">Unieke Id van de ObjecType</param>
        /// <returns>Dictionary-gegevens van het ObjectType; null als het ObjectType niet gevonden wordt</returns>
        public static DhDbObjectType ObjectType(System.Guid Id)
        {
            // The Hashtable indexer returns null for an unknown Guid rather than throwing, so the
            // null test below covers missing types.
            object KlasseIndex = mGuidIndex[Id];
            if (KlasseIndex == null) return null;
            // The stored value was the entry's KlasseIndex, which equals its list position because
            // the Maak* methods pass mDictionary.Count as the index before Add appends.
            return mDictionary[(int)KlasseIndex];
        }
        /// <summary>
        /// Klassegegevens van het opgevraagde ObjectType (KlasseIndex == positie in de Dictionary)
        /// </summary>
        /// <param name="KlasseIndex">Positie ObjectType in the Dictionary</param>
        /// <returns>Dictionary-gegevens van het ObjectType</returns>
        public static DhDbObjectType ObjectType(int KlasseIndex)
        {
            // Any index outside 0..Count-1 gives null instead of an ArgumentOutOfRangeException,
            // e.g. -1 or 93 when the list holds 93 entries.
            if (KlasseIndex < 0 || KlasseIndex > mDictionary.Count -1)
                return null;
            return mDictionary[KlasseIndex];
        }
        /// <summary>
        /// Klassegegevens van het opgevraagde ObjectType (op basis van DhDbKlasseEnum)
        /// </summary>
        /// <param name="Klasse">Vastgelegde waarde voor de betreffende Klasse</param>
        /// <returns>Dictionary-gegevens van het ObjectType</returns>
        public static DhDbObjectType ObjectType(DhDbKlasseEnum Klasse)
        {
            // Casting an enum value outside the array range throws IndexOutOfRangeException. An
            // in-range value that no Maak* call used holds -1 and returns null.
            int i = mKlasseIndex[(int)Klasse];
            if (i < 0) return null;
            return mDictionary[i];
        }
        /// <summary>
        /// De objecttype(gegevens) van alleen de deelobjecten (Kenmerk(  van een object
        /// </summary>
        /// <param name="DeelItemGuid">Guid van het Item</param>
        /// <returns>Dictonarygegevens</returns>
        public static DhDbObjectType ObjectTypeOpDeelItemGuid(System.Guid DeelItemGuid)
        {
            // Only DOT entries are indexed by item Guid, so a BOT Guid or KlasseId passed here
            // finds nothing and returns null.
            object KlasseIndex = mDeelItemGuidIndex[DeelItemGuid];
            if (KlasseIndex == null) return null;
            return mDictionary[(int)KlasseIndex];
        }

        /// <summary>
        /// Geeft de complete Dictionary
        /// </summary>
        /// <returns>Een List(Of DhDbObjectType)-object met de complete Dictionary</returns>
        public static List<DhDbObjectType> GeefDictionary()
        {
            // Returns the internal list itself, not a copy, so any change made through it is seen
            // by every lookup in this class.
            return mDictionary;
        }
        /// <summary>
        /// Geeft de 'klasselist' (KlasseIndex) van alle BOT's
        /// </summary>
        /// <returns>Een List(Of Integer)-object met de 'klasselist' van alle BOT's</returns>
        public static List<int> GeefAlleBOTs()
        {
            // Tests every entry's DbKlasseType. Since MaakDictionary makes all BOT entries first,
            // the result is the leading positions of the list, 0 up to the last MaakBOT result.
            List<int> BOTlijst = new List<int>();
            for (int i = 0; i < mDictionary.Count; i++)
            {
                if (mDictionary[i].DbKlasseType == DhDbKlasseType.Bouwobject)
                    BOTlijst.Add(i);
            }
            return BOTlijst;
        }
        /// <summary>
        /// Geeft de 'klasselist' (KlasseIndex) van alle betrokken DOT's, geordend op VolgNrInBOT van het DOT
        /// </summary>
        /// <param name="Klasse">Het BouwObject waarvan de DOT-lijst gevraagd is</param>
        /// <returns>'Klasselist' met alle DOT's behorend bij het betreffende BOT</returns>
        public static List<int> GeefDOTsVanBOT(DhDbKlasseEnum Klasse)
        {
            // Reads the stored position for the enum and hands it to the int overload. For an enum
            // value without a type the stored -1 reaches that overload, whose BOTIndex < 0 guard
            // returns an empty list.
            object BOTIndex = mKlasseIndex[(int)Klasse];
            if (BOTIndex == null)
                return new List<int>(0);
            else
                return GeefDOTsVanBOT((int)BOTIndex);
        }

        public static List<int> GeefAlleModelInfos()
        {
            // Scans all entries, as GeefAlleBOTs does. With the single MaakMIT call this yields
            // one position, the last in the list.
            List<int> MITlijst = new List<int>();
            for (int i = 0; i < mDictionary.Count; i++)
            {
                if (mDictionary[i].DbKlasseType == DhDbKlasseType.Modelinfo)
                    MITlijst.Add(i);
            }
            return MITlijst;
        }

        /// <summary>
        /// Geeft de 'klasselist' (KlasseIndex) van alle betrokken DOT's, geordend op VolgNrInBOT van het DOT;
        /// nët als GeefDOTsVanBOT(Klasse As AldeRenKlasse.Enum), maar met BOTIndex als input
        /// </summary>
        /// <param name="BOTIndex">Het BouwObject waarvan de DOT-lijst gevraagd is</param>
        /// <returns>'Klasselist' met alle DOT's behorend bij het betreffende BOT</returns>
        public static List<int> GeefDOTsVanBOT(int BOTIndex)
        {
            // The list is indexed by VolgNrInBOT rather than filled in scan order, so position k
            // holds the KlasseIndex of the DOT numbered k within the BOT.
            List<int> DOTlijst = new List<int>();

            if (BOTIndex < 0) return DOTlijst; // Omdat KlasseIndex -1 is voor deze waarde van Klasse (e.g. COMKM)

            // Scans the whole list, because DOT entries are not grouped by owner in any index and
            // only BOTIndex links a DOT to its BOT.
            for (int i = 0; i < mDictionary.Count; i++)
            {
                DhDbObjectType DOT = mDictionary[i];
                if (DOT.BOTIndex == BOTIndex)
                {
                    // De lijst wordt opgebouwd in volgorde van aangeboden DOT's maar op plaats van VolgNrInBot
                    while (DOT.VolgNrInBOT >= DOTlijst.Count)
                        DOTlijst.Add(-1);
                    // Example: DOTs numbered 4, 3, 0, 1, 2 seen in that order. The first pads the
                    // list to five -1 entries and sets slot 4, and the rest fill slots 3, 0, 1, 2.
                    // A number no DOT claims stays -1, and a repeated number keeps the later DOT.
                    DOTlijst[DOT.VolgNrInBOT] = i;
                }
            }
            return DOTlijst;
        }

        /// <summary>
        /// Returns the KlasseIndex of every DOT that may be built up towards the given BOT, in list
        /// order, and an empty list for a negative BOTIndex.
        /// </summary>
        public static List<int> GeefOpbouwDOTsNaarBOT(int BOTIndex)
        {
            List<int> DOTlijst = new List<int>();

            if (BOTIndex < 0) 
				return DOTlijst; // Omdat KlasseIndex -1 is voor deze waarde van Klasse (e.g. COMKM)

            for (int i = 0; i < mDictionary.Count; i++)
            {
                DhDbObjectType DOT = mDictionary[i];
                // Entries with a negative BOTIndex are skipped before MagOpbouwNaarBOT is asked,
                // so only entries linked to an owning BOT can appear.
                if (DOT.BOTIndex >= 0)
                {
                    // The answer comes from the AddOpbouw records that MaakOpbouwRelatie left on
                    // each DOT. Before those calls this list would come back empty.
                    if (DOT.MagOpbouwNaarBOT(BOTIndex))
                        DOTlijst.Add(DOT.KlasseIndex);
                }
            }
            return DOTlijst;
        }

        /// <summary>
        /// Geeft het BOT-paar voor een KlasseHierarchieEnum value en geeft ook het Type van deze Hierarchie terug
        /// </summary>
        /// <param name="KlasseHierarchieEnum">Bijv. COM_GEB</param>
        /// <param name="BovenBot">Bijv. BOT met Klasse COM='Complex'</param>
        /// <param name="OnderBot">Bijv. BOT met Klasse GEB='Gebouw'</param>
        /// <param name="KlasseHierarchieTypeEnum">Bijv. Bedrijf</param>
        public static void GeefBotZoekHierarchie(AldeRenKlasseHierarchieEnum KlasseHierarchieEnum, out DhDbObjectType BovenBot, out DhDbObjectType OnderBot, out AldeRenKlasseHierarchieTypeEnum KlasseHierarchieTypeEnum)
        {
            // Value 0 has no slot object, so it is answered here with nulls and Standaard instead
            // of reading the null slot.
            if ((int)KlasseHierarchieEnum == 0)
            {
                BovenBot = null;
                OnderBot = null;
                KlasseHierarchieTypeEnum = AldeRenKlasseHierarchieTypeEnum.Standaard;
                return;
            }
            // A value at or beyond the array length throws IndexOutOfRangeException. A slot that
            // no MaakOpbouwRelatie call named returns null BOTs, though the final check in
            // MaakDictionary counts such calls against the slot count.
            AldeRenBotZoekHierarchie BotZoekHierarchie = mBotZoekHierarchie[(int)KlasseHierarchieEnum];
            BovenBot = BotZoekHierarchie.BovenBot;
            OnderBot = BotZoekHierarchie.OnderBot;
            KlasseHierarchieTypeEnum = BotZoekHierarchie.KlasseHierarchieTypeEnum;
        }

        /// <summary>
        /// Eigenlijke Add naar de Dictionary
        /// </summary>
        /// <param name="ObjectType">ObjectType te adden aan Dictionary</param>
        private static void Add(DhDbObjectType ObjectType)
        {
            // The three writes must stay together: lookups by Guid, by position and by enum all
            // assume an entry in one structure is present in the others at the same KlasseIndex.
            mDictionary.Add(ObjectType);
            // Throws on a duplicate KlasseId after the list append has already happened.
            // Construction then fails as a whole, so the partial state is never read.
            mGuidIndex.Add(ObjectType.KlasseId, ObjectType.KlasseIndex);
            // A second type with the same KlasseEnum would overwrite this slot, leaving the enum
            // pointing only at the later entry.
            mKlasseIndex[(int)ObjectType.KlasseEnum] = ObjectType.KlasseIndex;
        }

        /// <summary>
        /// Maak het BOT (Bouwobjecttype) en zet dit in de Dictionary
        /// </summary>
        /// <param name="KlasseId">Klasse-DhGuid</param>
        /// <param name="AfbeeldNaam">Naam die in de Browser en in de Get Started wordt getoond</param>
        /// <param name="KlasseEnum">Automatisch gegenereerd 'Klasse'-veld</param>
        /// <param name="Afkorting">Afkorting bij het BOT type</param>
        /// <param name="StandaardTaalregel">De taalregel bij het BOT zelf</param>
        /// <param name="SoortDotVoorEigZoeken">Het BOT waarvoor een positie in een huizenlijst moet worden voorzien</param>
        /// <returns></returns>
        private static int MaakBOT(System.Guid KlasseId, string AfbeeldNaam, DhDbKlasseEnum KlasseEnum, string Afkorting, string StandaardTaalregel, DhDbKlasseEnum SoortDotVoorEigZoeken)
        {
            // The next free position becomes the KlasseIndex, which keeps index and position equal
            // as long as every append goes through Add.
            int i = mDictionary.Count;
            DhDbObjectType OT = new DhDbObjectType(i, KlasseId, DhDbKlasseType.Bouwobject, AfbeeldNaam, KlasseEnum, Afkorting);
            // BOT-specific data, including the SoortDotVoorEigZoeken enum, is set before Add, so
            // the entry is complete when it becomes reachable.
            OT.ZetBOTGegevens(StandaardTaalregel, SoortDotVoorEigZoeken);
            Add(OT);
            mAantBots++;
            return i;
        }
        /// <summary>
        /// Zet de GebouwModelGuids bij het BOT (Bouwobjecttype) in de Dictionary
        /// </summary>
        /// <param name="BOTIndex">Index van het BOT dat gezocht wordt in de Dictionary</param>
        /// <param name="GMGuids">De DhBasisGuidLijst die wordt ingesteld</param>
        private static void ZetGebouwModelGuids(int BOTIndex, DhBasisGuidLijst GMGuids)
        {
            // Used right after each MaakBOT in MaakDictionary. The index must already be in the
            // list, or the indexer throws ArgumentOutOfRangeException.
            DhDbObjectType OT = mDictionary[BOTIndex];
            OT.ZetBOTGebouwModelGuids(GMGuids);
        }

        /// <summary>
        /// Maak het Deelobjecttype (DOT) en zet dit in de Dictionary
        /// </summary>
        /// <param name="KlasseId">Klasse-DhGuid</param>
        /// <param name="AfbeeldNaam">Naam die in de Browser en in de Get Started wordt getoond</param>
        /// <param name="KlasseEnum">Automatisch gegenereerd 'Klasse'-veld</param>
        /// <param name="Afkorting">Afkorting bij het DOT type</param>
        /// <param name="ItemGuid">De DOT-"instantie"-DhGuid als het type Kenmerk of GroepsKenmerk is</param>
        /// <param name="BOTIndex">Het KlasseIndex-veld van het bijhorende BOT; -1 owv 'opbouw BOT'</param>
        /// <param name="VolgNrInBot">De volgnummer 'in het Bouwobjecttype' van dit Deelobjecttype</param>
        /// <returns></returns>
        private static int MaakDOT(DhDbDeelobjectType DeelobjectType, System.Guid KlasseId, string AfbeeldNaam, DhDbKlasseEnum KlasseEnum, string Afkorting, System.Guid ItemGuid, int BOTIndex, int VolgNrInBot, int DotInBotItemIdVolgNr)
        {
            // Same index rule as MaakBOT: the DOT's KlasseIndex is the position Add is about to
            // give it.
            int i = mDictionary.Count;
            DhDbObjectType OT = new DhDbObjectType(i, KlasseId, DhDbKlasseType.Deelobject, AfbeeldNaam, KlasseEnum, Afkorting);
            OT.ZetDOTGegevens(DeelobjectType, ItemGuid, BOTIndex, VolgNrInBot, DotInBotItemIdVolgNr);
            Add(OT);
            mAantDots++;
            // Stores the position under the item Guid, so ObjectTypeOpDeelItemGuid can find this
            // DOT later. MaakOpbouwRelatie uses this to reach a BOT's Kenmerk and GroepsKenmerk
            // DOTs.
            mDeelItemGuidIndex.Add(ItemGuid, i);

            // BotKM of BotMS-gegevens zetten bij het BOT; 
            // het volgende statement slaagt alleen als het BOT al in de Dictionary is gemaakt
            DhDbObjectType BOT = mDictionary[BOTIndex];
            // BOTIndex must be a valid position here, so a DOT made with BOTIndex -1 would throw.
            // Each DOT raises its BOT's DOT count by one.
            BOT.IncrementAantalDots();
            // Only Kenmerk and GroepsKenmerk DOTs register their item Guid on the BOT.
            // MaakOpbouwRelatie later reads these two Guids to pass build-up links on to those
            // DOTs.
            if (DeelobjectType == DhDbDeelobjectType.Kenmerk)
                BOT.ZetKenmerkItemGuid(ItemGuid);
            else if (DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
                BOT.ZetGroepsKenmerkItemGuid(ItemGuid);
            // Returns the new position, which MaakDictionary keeps for the MaakOpbouwRelatie
            // calls.
            return i;
        }

        /// <summary>
        /// Maak het ModelInfotype (MIT) en zet dit in de Dictionary
        /// </summary>
        /// <param name="KlasseId">Klasse-DhGuid</param>
        /// <param name="AfbeeldNaam">Naam die in de Browser en in de Get Started wordt getoond</param>
        /// <param name="KlasseEnum">Automatisch gegenereerd 'Klasse'-veld</param>
        /// <param name="Afkorting">Afkorting bij het MIT type</param>
        /// <returns></returns>
        private static int MaakMIT(System.Guid KlasseId, string AfbeeldNaam, DhDbKlasseEnum KlasseEnum, string Afkorting)
        {
            // A model-info entry gets no DOT or BOT data and no item-Guid key, so only the Guid,
            // position and enum lookups can find it.
            int i = mDictionary.Count;
            Add(new DhDbObjectType(i, KlasseId, DhDbKlasseType.Modelinfo, AfbeeldNaam, KlasseEnum, Afkorting));
            mAantModelInfos++;
            return i;
        }

        /// <summary>
        /// Geef aan dat het BOT zelf (ObjectType met kenmerken of groepskenmerken) en optioneel 
        /// het BOTdeel van de beschrijving is gemaakt met 'DOTplusBOTVoegtoeAan'- en/of het 'DOTbijBOTVoegtoeAan'-Bewerkingen
        /// </summary>
        /// <param name="DOTIndex">Index van het betreffende DOT</param>
        /// <param name="BOTIndex">Index van het betreffende BOT</param>
        /// <param name="MoetMeeMetWuid">Bij het zoeken de syntax neerschrijven naar het overeenkomstige BOT</param>
        private static void MaakOpbouwRelatie(int DOTIndex, int BOTIndex, System.Guid InstantieOpbouwId, bool MoetMeeMetWuid)
        {
            // Passes Onbepaald, value 0, so no search slot is filled and the search-relation
            // counter does not move.
            MaakOpbouwRelatie(DOTIndex, BOTIndex, InstantieOpbouwId, AldeRenKlasseHierarchieEnum.Onbepaald, MoetMeeMetWuid);
        }
        private static void MaakOpbouwRelatie(int DOTIndex, int BOTIndex, System.Guid InstantieOpbouwId, AldeRenKlasseHierarchieEnum KlasseHierarchieEnum, bool MoetMeeMetWuid)
        {
            // DOTIndex must be a valid position. The type test below throws DhException for any
            // DOT that is neither Opbouw nor GroepsKenmerk, which stops construction.
            DhDbObjectType DOT = mDictionary[DOTIndex];
            if (DOT.DbDeelobjectType != DhDbDeelobjectType.Opbouw && DOT.DbDeelobjectType != DhDbDeelobjectType.GroepsKenmerk)
                throw new DhException("Opbouwrelatie vereist een opbouw- of groepskenmerkobjecttype in de dictionary");
            // The DOT's own record always passes false for MoetMeeMetWuid, whatever the caller
            // asked for.
            DOT.AddOpbouw(BOTIndex, InstantieOpbouwId, false);
            // Only a DOT with an owning BOT passes the relation on. A negative BOTIndex ends the
            // method here, without a search slot or counter change.
            if (DOT.BOTIndex >= 0)
            {
                DhDbObjectType BOT = mDictionary[DOT.BOTIndex];
                // The owning BOT is the one that gets the caller's MoetMeeMetWuid flag.
                BOT.AddOpbouw(BOTIndex, InstantieOpbouwId, MoetMeeMetWuid);
                if ((int)KlasseHierarchieEnum != 0)
                {
                    // Example: for COM_GEB with the COMSTR DOT made under iBOT_COM and target
                    // iBOT_GEB, slot COM_GEB gets BovenBot COM and OnderBot GEB, matching the pair
                    // GeefBotZoekHierarchie returns.
                    AldeRenBotZoekHierarchie BotZoekHierarchie = mBotZoekHierarchie[(int)KlasseHierarchieEnum];
                    BotZoekHierarchie.BovenBot = BOT;
                    BotZoekHierarchie.OnderBot = mDictionary[BOTIndex];
                    mAantOpbouwRelatiesVoorZoeken++;
                }
                // If the owning BOT registered a Kenmerk DOT in MaakDOT, that DOT gets the same
                // build-up link. If the lookup finds no entry, nothing is added.
                DhDbObjectType subObj = ObjectTypeOpDeelItemGuid(BOT.KenmerkItemGuid);
                if (subObj != null)
                    subObj.AddOpbouw(BOTIndex, InstantieOpbouwId, false);
                // The BOT's GroepsKenmerk DOT gets the link only when the relation is not itself
                // carried by a GroepsKenmerk DOT.
                if (DOT.DbDeelobjectType != DhDbDeelobjectType.GroepsKenmerk)  // niet bij gk's
                {
                    subObj = ObjectTypeOpDeelItemGuid(BOT.GroepsKenmerkItemGuid); // evt ook hiervan een AddOpbouw..
                    if (subObj != null)
                        subObj.AddOpbouw(BOTIndex, InstantieOpbouwId, false);
                }
            }
        }

        /// <summary>
        /// Vul de Dictionary met inhoud. Let op: de volgorde van bij de Add-Functies is belangrijk
        /// </summary>
        private static void MaakDictionary()
        {
#pragma warning disable 219

            // BOT 's
            int iBOT_AW = MaakBOT(new System.Guid("1FFC1C69-F118-4800-B44F-8031ED8C317F"), "Afwerking", DhDbKlasseEnum.AW, "AW", "[Uiterlijk] [Soort type] [Kenmerk]", DhDbKlasseEnum.AWST);
            // Each BOT gets a list of four Guids, which are stored on the BOT entry via
            // ZetGebouwModelGuids right after MaakBOT.
            DhBasisGuidLijst Iets_AW = new DhBasisGuidLijst();
            Iets_AW.Add(new System.Guid("24B8A762-36FD-413D-B9DF-74D1C8292EFE"));
            Iets_AW.Add(new System.Guid("7B5E3D37-BEB0-4A4B-83BE-53BD29AD1623"));
            Iets_AW.Add(new System.Guid("148FF785-BB1A-428E-950D-191D4A9AF115"));
            Iets_AW.Add(new System.Guid("7FA664F2-D7D7-4845-953E-C1389B71D724"));
            ZetGebouwModelGuids(iBOT_AW, Iets_AW);

            // Each BOT is made and given its Guid list before the next BOT, so the MaakBOT results
            // run 0, 1, 2 and so on, in the order the calls appear.
            int iBOT_AWS = MaakBOT(new System.Guid("B8F8297F-8D93-4A38-BA07-ABFE3AF40642"), "Afwerksysteem", DhDbKlasseEnum.AWS, "AWS", "[Soort] [Opbouw] [Kenmerk]", DhDbKlasseEnum.AWSSO);
            DhBasisGuidLijst Iets_AWS = new DhBasisGuidLijst();
            Iets_AWS.Add(new System.Guid("165FE1FA-7F74-4F76-B20A-70AE7BAA3EF8"));
            Iets_AWS.Add(new System.Guid("735CF9FB-0148-494C-BF1A-3D263A44088F"));
            Iets_AWS.Add(new System.Guid("9261368B-D955-49E7-917F-F5CA9AB15D98"));
            Iets_AWS.Add(new System.Guid("5D771B70-AE47-477C-9519-CF98CBBEE7B5"));
            ZetGebouwModelGuids(iBOT_AWS, Iets_AWS);

            // The last argument is a DOT enum value of this BOT's own group, e.g. AKTSO here. It
            // is passed to ZetBOTGegevens as an enum, not a position, so that DOT need not exist
            // yet.
            int iBOT_AKT = MaakBOT(new System.Guid("03FB8944-CA26-4d3e-877C-72699B531E84"), "Aktiviteit", DhDbKlasseEnum.AKT, "AKT", "[Soort] [Kenmerk]", DhDbKlasseEnum.AKTSO);
            DhBasisGuidLijst Iets_AKT = new DhBasisGuidLijst();
            Iets_AKT.Add(new System.Guid("6752A776-5FB4-4ED8-B43A-4E1497658514"));
            Iets_AKT.Add(new System.Guid("47657DA5-56FD-4CCA-BBCD-54BEC6E37DD2"));
            Iets_AKT.Add(new System.Guid("AC04F228-BBB8-403A-9A1D-350F7FA39242"));
            Iets_AKT.Add(new System.Guid("87CC2CFE-E7B4-4972-A1DF-3007E00DCE58"));
            ZetGebouwModelGuids(iBOT_AKT, Iets_AKT);

            // Positions so far: AW 0, AWS 1, AKT 2, and this BED entry becomes 3.
            int iBOT_BED = MaakBOT(new System.Guid("90D1EE14-DF35-4b64-8DB8-706D295F4D95"), "Bedrijf/Instantie", DhDbKlasseEnum.BED, "BED", "[Naam]", DhDbKlasseEnum.BEDSO);
            DhBasisGuidLijst Iets_BED = new DhBasisGuidLijst();
            Iets_BED.Add(new System.Guid("636CA8CF-25E7-45BA-B7E4-AF19417A66B6"));
            Iets_BED.Add(new System.Guid("08BC106B-67A0-4C64-9BC6-447004C7AC89"));
            Iets_BED.Add(new System.Guid("279BE372-631E-44A1-AC48-33D22AF8D316"));
            Iets_BED.Add(new System.Guid("07CAB20A-60D1-46FA-995B-E613F8DA4744"));
            ZetGebouwModelGuids(iBOT_BED, Iets_BED);

            // BD becomes position 4. Its iBOT_BD value is what its DOTs and every relation
            // targeting it pass as BOTIndex.
            int iBOT_BD = MaakBOT(new System.Guid("A6A02DD8-4580-47CD-951A-0E9EEC1AC535"), "Bouwdeel", DhDbKlasseEnum.BD, "BD", "[Soort] [Opbouw] [Patroon] [Merk serie] [Kenmerk]", DhDbKlasseEnum.BDSO);
            DhBasisGuidLijst Iets_BD = new DhBasisGuidLijst();
            Iets_BD.Add(new System.Guid("45883B7A-475F-499F-97D2-1715AE92F769"));
            Iets_BD.Add(new System.Guid("9795BCF2-8D8D-468E-8320-69675310BADD"));
            Iets_BD.Add(new System.Guid("9F280E4A-81A6-4112-817C-19F104D152E2"));
            Iets_BD.Add(new System.Guid("361ED2D9-E72A-4D6D-B12A-E52A065FE4A7"));
            ZetGebouwModelGuids(iBOT_BD, Iets_BD);

            int iBOT_BDG = MaakBOT(new System.Guid("63089914-F7A3-4EA9-90B7-8502693C23CB"), "Bouwdeelgroep", DhDbKlasseEnum.BDG, "BDG", "[Soort] [Opbouw] [Patroon] [Merk serie] [Kenmerk]", DhDbKlasseEnum.BDGSO);
            DhBasisGuidLijst Iets_BDG = new DhBasisGuidLijst();
            Iets_BDG.Add(new System.Guid("91B8AB68-4B35-40B0-854A-994B10FFB2F4"));
            Iets_BDG.Add(new System.Guid("81754F59-A56A-402E-B6B1-53316F404A3D"));
            Iets_BDG.Add(new System.Guid("06ACDFBC-56F1-4C76-B595-7A8FAB1B04B9"));
            Iets_BDG.Add(new System.Guid("020FAE28-D9ED-4E9C-8BEB-72B53FE09D4B"));
            ZetGebouwModelGuids(iBOT_BDG, Iets_BDG);

            // COM is position 6. The COM_GEB search pair later reads this entry as BovenBot.
            int iBOT_COM = MaakBOT(new System.Guid("3F407005-8262-4AA5-AB1B-51B2FBA69895"), "Complex", DhDbKlasseEnum.COM, "COM", "[Soort] [Opbouw]", DhDbKlasseEnum.COMSO);
            DhBasisGuidLijst Iets_COM = new DhBasisGuidLijst();
            Iets_COM.Add(new System.Guid("BE6FEC5F-A270-48E7-85B8-EAC51EF50DDD"));
            Iets_COM.Add(new System.Guid("E538FE58-3D25-4C70-A36D-4E3E4CA8EB4D"));
            Iets_COM.Add(new System.Guid("7ADB348B-A139-413F-A7E0-D1A85956AA6F"));
            Iets_COM.Add(new System.Guid("73A3DD30-B9FA-49EE-A82A-E718C061F771"));
            ZetGebouwModelGuids(iBOT_COM, Iets_COM);

            int iBOT_CON = MaakBOT(new System.Guid("4F7ACE6E-264C-460B-BE3E-C81A0C5A7D48"), "Constructie", DhDbKlasseEnum.CON, "CON", "[Vorm] [Soort type] [Soort] [Kenmerk]", DhDbKlasseEnum.CONSO);
            DhBasisGuidLijst Iets_CON = new DhBasisGuidLijst();
            Iets_CON.Add(new System.Guid("B4DC6D1D-FACE-403D-8D83-60E211930478"));
            Iets_CON.Add(new System.Guid("939FA8A5-43BE-4551-ABD4-83E6ED6AE052"));
            Iets_CON.Add(new System.Guid("6EB41F76-127D-46A3-9DD5-144E6D82218A"));
            Iets_CON.Add(new System.Guid("3ACFC26A-221C-4938-9D62-34A8E1EBEE0E"));
            ZetGebouwModelGuids(iBOT_CON, Iets_CON);

            int iBOT_GAT = MaakBOT(new System.Guid("6731257B-ABED-4D28-9298-B14934AE93DB"), "Gat", DhDbKlasseEnum.GAT, "GAT", "[Vorm] [Soort type] [Soort] [Kenmerk]", DhDbKlasseEnum.GATSO);
            DhBasisGuidLijst Iets_GAT = new DhBasisGuidLijst();
            Iets_GAT.Add(new System.Guid("BCBCAB26-9FAF-4217-93B3-20E531EC7115"));
            Iets_GAT.Add(new System.Guid("5784EFB1-E41F-4A14-8C22-71F10DF3D805"));
            Iets_GAT.Add(new System.Guid("9A052463-EEB4-4AED-9F49-67E42E3EF07B"));
            Iets_GAT.Add(new System.Guid("20BD2B7F-4624-4D14-BA4F-FDFCDD709C6B"));
            ZetGebouwModelGuids(iBOT_GAT, Iets_GAT);

            // GEB is position 9. Its SoortDotVoorEigZoeken argument is GEBFNC, a DOT enum value
            // whose name does not end in SO.
            int iBOT_GEB = MaakBOT(new System.Guid("0822E1CD-3306-4CFF-9237-CBE7BFDD7BC4"), "Gebouw", DhDbKlasseEnum.GEB, "GEB", "[Functie] [Stramien] [Type]", DhDbKlasseEnum.GEBFNC);
            DhBasisGuidLijst Iets_Geb = new DhBasisGuidLijst();
            Iets_Geb.Add(new System.Guid("D4837664-2632-420D-92B8-FF07A49908E9"));
            Iets_Geb.Add(new System.Guid("14A5BF4A-D9B0-408F-802B-A61B40A6887E"));
            Iets_Geb.Add(new System.Guid("817279B6-F467-4502-97DF-7D5A03318338"));
            Iets_Geb.Add(new System.Guid("C9E2BDCA-74FC-4381-8B18-5442F2CDF900"));
            ZetGebouwModelGuids(iBOT_GEB, Iets_Geb);

            int iBOT_KL = MaakBOT(new System.Guid("D669E40C-5DC4-4D54-B516-C1F2748966A2"), "Knooplijn", DhDbKlasseEnum.KL, "KL", "[Soort type] [Soort] [Opbouw] [Kenmerk]", DhDbKlasseEnum.KLSO);
            DhBasisGuidLijst Iets_KL = new DhBasisGuidLijst();
            Iets_KL.Add(new System.Guid("2950F8ED-C3C9-4BAF-99D0-C0574834377B"));
            Iets_KL.Add(new System.Guid("EEE749DF-4A1F-47CA-94C4-9ADF2D14E16B"));
            Iets_KL.Add(new System.Guid("6CDF44CC-A983-48A8-9FEA-1F92509FF3EE"));
            Iets_KL.Add(new System.Guid("7DCFE307-B9ED-4D39-B57C-0E530EA18D75"));
            ZetGebouwModelGuids(iBOT_KL, Iets_KL);

            // MAT is position 11 and is the lower side of several search pairs, including BED_MAT,
            // BD_MAT and OD_MAT.
            int iBOT_MAT = MaakBOT(new System.Guid("3BD4F0F3-80F5-4476-89F8-BA031C71A9AD"), "Materiaal", DhDbKlasseEnum.MAT, "MAT", "[Grondstof] [Soort] [Vorm] [Merk serie] [Kenmerk]", DhDbKlasseEnum.MATSO);
            DhBasisGuidLijst Iets_MAT = new DhBasisGuidLijst();
            Iets_MAT.Add(new System.Guid("9222DD3F-F95A-41F4-8581-7125FD6AD8F2"));
            Iets_MAT.Add(new System.Guid("D3E7F8CC-D3D6-488E-A78F-5526FEEEB3C1"));
            Iets_MAT.Add(new System.Guid("1F0F87AD-45C4-458B-8BE9-BDB40AD206D6"));
            Iets_MAT.Add(new System.Guid("FF9C38A5-381B-4949-AC1A-FB017D1F469F"));
            ZetGebouwModelGuids(iBOT_MAT, Iets_MAT);

            int iBOT_MTE = MaakBOT(new System.Guid("C9826CFA-1AF7-48D7-838D-84D4C9694CFB"), "Materieel", DhDbKlasseEnum.MTE, "MTE", "[Soort] [Vorm] [Kenmerk]", DhDbKlasseEnum.MTESO);
            DhBasisGuidLijst Iets_MTE = new DhBasisGuidLijst();
            Iets_MTE.Add(new System.Guid("B210EF2B-74C0-4C21-B791-45D86FE0ABA2"));
            Iets_MTE.Add(new System.Guid("54482F3B-C5B6-451C-A0D1-C3A3C4B9E62B"));
            Iets_MTE.Add(new System.Guid("F9272AE3-9BE3-4AAE-8992-C8C1602C16DE"));
            Iets_MTE.Add(new System.Guid("37E2620F-5345-4A57-BF34-B38582B3512E"));
            ZetGebouwModelGuids(iBOT_MTE, Iets_MTE);

            int iBOT_OD = MaakBOT(new System.Guid("65C79AF8-2452-4BB5-A1C4-56835C531A72"), "Onderdeel", DhDbKlasseEnum.OD, "OD", "[Soort] [Opbouw] [Patroon] [Merk serie] [Kenmerk]", DhDbKlasseEnum.ODSO);
            DhBasisGuidLijst Iets_OD = new DhBasisGuidLijst();
            Iets_OD.Add(new System.Guid("11D225A3-9772-4FBD-A27F-A5E1BC819814"));
            Iets_OD.Add(new System.Guid("B6A5124C-3112-4452-8326-10CEB9BCFCF7"));
            Iets_OD.Add(new System.Guid("03D856C9-FF8A-4F0D-B661-631B7118F50F"));
            Iets_OD.Add(new System.Guid("3EDA1F18-CE1A-49D9-A50E-474AAA439873"));
            ZetGebouwModelGuids(iBOT_OD, Iets_OD);

            int iBOT_PC = MaakBOT(new System.Guid("9E4C4791-FD6A-4E28-AAED-09928C87CAC4"), "Perceel", DhDbKlasseEnum.PC, "PC", "[Soort] [Opbouw]", DhDbKlasseEnum.PCSO);
            DhBasisGuidLijst Iets_PC = new DhBasisGuidLijst();
            Iets_PC.Add(new System.Guid("0AC1CD04-2B15-46FD-A81F-52D8C356DFD5"));
            Iets_PC.Add(new System.Guid("49408794-5798-4231-94A2-62CF71A74C19"));
            Iets_PC.Add(new System.Guid("0199B17F-59BA-408A-BA3E-74E240ED6B8D"));
            Iets_PC.Add(new System.Guid("DBD0A6B5-E088-4682-BA73-5AB29CE3B2DB"));
            ZetGebouwModelGuids(iBOT_PC, Iets_PC);

            int iBOT_PCG = MaakBOT(new System.Guid("232DFC9A-A406-462C-B359-AEF390FA415A"), "Perceelgroep", DhDbKlasseEnum.PCG, "PCG", "[Soort] [Opbouw]", DhDbKlasseEnum.PCGSO);
            DhBasisGuidLijst Iets_PCG = new DhBasisGuidLijst();
            Iets_PCG.Add(new System.Guid("A368CF18-9F4D-4F0A-95FE-694FE9E2F194"));
            Iets_PCG.Add(new System.Guid("46907009-9E9A-4784-AE3D-5A631015A921"));
            Iets_PCG.Add(new System.Guid("078FF4D6-3527-44C5-8A9B-15D415F6B31F"));
            Iets_PCG.Add(new System.Guid("62A3DFC3-7B66-44C8-A5B0-91069CDE9E09"));
            ZetGebouwModelGuids(iBOT_PCG, Iets_PCG);

            // PS is position 16. Its SoortDotVoorEigZoeken argument is PSDIS.
            int iBOT_PS = MaakBOT(new System.Guid("583D16E9-1F4E-4CB5-8FCF-352FC2B02ED2"), "Persoon", DhDbKlasseEnum.PS, "PS", "[Rol/Discipline] [Naam] [Kenmerk]", DhDbKlasseEnum.PSDIS);
            DhBasisGuidLijst Iets_PS = new DhBasisGuidLijst();
            Iets_PS.Add(new System.Guid("977BB1B9-FF66-4D04-AB88-A98B5E9B7780"));
            Iets_PS.Add(new System.Guid("D0CBF7AC-AB87-4477-9564-91EE2491DA95"));
            Iets_PS.Add(new System.Guid("ADEE2D5D-D0E7-4FCB-A459-2A385E2881BD"));
            Iets_PS.Add(new System.Guid("7A05313C-D0CD-4867-9002-EE2DF8FB193E"));
            ZetGebouwModelGuids(iBOT_PS, Iets_PS);

            int iBOT_RU = MaakBOT(new System.Guid("4FF279C2-87A0-4823-B896-4E1A2EB31668"), "Ruimte", DhDbKlasseEnum.RU, "RU", "[Soort type] [Soort] [Opbouw] [Kenmerk]", DhDbKlasseEnum.RUSO);
            DhBasisGuidLijst Iets_RU = new DhBasisGuidLijst();
            Iets_RU.Add(new System.Guid("7F6FE878-6249-4172-96F1-0F675D327AE2"));
            Iets_RU.Add(new System.Guid("1BA590EA-D233-4D65-991C-0CE8E4DF5F13"));
            Iets_RU.Add(new System.Guid("BEF2D4C9-6072-4F2E-9B82-7189C5FAE0EB"));
            Iets_RU.Add(new System.Guid("336DF30A-1598-4B0D-A960-967912A6CB62"));
            ZetGebouwModelGuids(iBOT_RU, Iets_RU);

            int iBOT_RUG = MaakBOT(new System.Guid("33E38269-BAF4-4A6F-BB94-F9EFEAC2B146"), "Ruimtegroep", DhDbKlasseEnum.RUG, "RUG", "[Soort type] [Soort] [Opbouw] [Kenmerk]", DhDbKlasseEnum.RUGSO);
            DhBasisGuidLijst Iets_RUG = new DhBasisGuidLijst();
            Iets_RUG.Add(new System.Guid("402EB0D9-D32B-4323-B7BD-6FD6C721C83A"));
            Iets_RUG.Add(new System.Guid("C562117A-3646-4D0A-B1C0-AF166616ABBC"));
            Iets_RUG.Add(new System.Guid("36C6A1FA-8659-43E9-B4C9-EC0BB054915D"));
            Iets_RUG.Add(new System.Guid("0ECAFA19-33D3-4F78-9A44-9C4A16285C55"));
            ZetGebouwModelGuids(iBOT_RUG, Iets_RUG);

            // SFN is the last of the 20 MaakBOT calls, position 19, so the first DOT below gets
            // position 20.
            int iBOT_SFN = MaakBOT(new System.Guid("F4356372-F7C4-4e0f-8842-6FB646089B85"), "Sfeer/Fenomeen", DhDbKlasseEnum.SFN, "SFN", "[Soort] [Kenmerk]", DhDbKlasseEnum.SFNSO);
            DhBasisGuidLijst Iets_SFN = new DhBasisGuidLijst();
            Iets_SFN.Add(new System.Guid("670946C8-692A-4FDA-ABB0-97432FEED66F"));
            Iets_SFN.Add(new System.Guid("FED1D977-5536-4160-9B69-8E7585863E21"));
            Iets_SFN.Add(new System.Guid("63832B79-6874-45BA-9B6E-A20020F633B2"));
            Iets_SFN.Add(new System.Guid("4CB4B71A-6CFE-49A5-B107-085F6524BB6E"));
            ZetGebouwModelGuids(iBOT_SFN, Iets_SFN);

            // Let op: Elke 'Klasse' (lees: 'iBOT') zorgt voor een nieuwe Bewerking!

            // Deelobjecten; eerst de 'hoofddeelobjecten' en vervolgens de aanvullende.
            // Per bewerking moet een DOT-BOT-opbouwrelatie worden gelegd

            int iDOT_AWKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("571C37B4-FA18-4B22-B910-1769779A6B23"), "Kenmerk", DhDbKlasseEnum.AWKM, "AWKM", new System.Guid("7F49386F-88BA-4b56-8016-0B3973D9B659"), iBOT_AW, 2, 2);
            // AWST is an Opbouw DOT. Only Opbouw and GroepsKenmerk DOTs may carry
            // MaakOpbouwRelatie calls, though AWST carries none below.
            int iDOT_AWST = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("410FB72A-59A6-46D9-9930-28A1F6A8207F"), "Soort type", DhDbKlasseEnum.AWST, "AWST", new System.Guid("66D454DE-905D-499a-ABA1-AAB875FEA08E"), iBOT_AW, 1, 1);
            int iDOT_AWUIT = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("1191AD08-E307-47A3-9D58-37E4F883C3CB"), "Uiterlijk", DhDbKlasseEnum.AWUIT, "AWUIT", new System.Guid("5D6AEDAF-91ED-4950-9D45-6AA4B4ED445B"), iBOT_AW, 0, 0);

            // A Kenmerk DOT: MaakDOT registers its item Guid on iBOT_AWS, which lets relations
            // through AWSOPB reach it.
            int iDOT_AWSKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("30442CEA-3A2C-494C-A816-14870DA7DA2D"), "Kenmerk", DhDbKlasseEnum.AWSKM, "AWSKM", new System.Guid("2335B0C8-6409-4f16-A7AB-5281C79A94E8"), iBOT_AWS, 2, 0);
            int iDOT_AWSOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("3E0FAA24-0936-48C7-B394-D765896176E9"), "Opbouw", DhDbKlasseEnum.AWSOPB, "AWSOPB", new System.Guid("EDCDC23E-BA0D-4e30-A495-A67262795F87"), iBOT_AWS, 1, 2);
            int iDOT_AWSSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("527E906F-8B3F-4904-B3DB-63FE94310BBC"), "Soort", DhDbKlasseEnum.AWSSO, "AWSSO", new System.Guid("2CA7186B-858D-4405-ACAA-3CD32FF21372"), iBOT_AWS, 0, 1);

            // The AKT group has no Deelobject entry. AKTSO is its Opbouw DOT and carries four
            // relations below.
            int iDOT_AKTSO = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("F63813A7-4383-4590-AED7-C28107CBCCBF"), "Soort", DhDbKlasseEnum.AKTSO, "AKTSO", new System.Guid("6CFDABBA-D403-43ca-BDFA-38CE1C45CA3B"), iBOT_AKT, 0, 0);
            int iDOT_AKTKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("9D6B993E-DEBF-4711-9E98-7DE70F6F19A0"), "Kenmerk", DhDbKlasseEnum.AKTKM, "AKTKM", new System.Guid("6D9F947F-1930-4480-A69B-EC62C8AE5C44"), iBOT_AKT, 1, 1);

            int iDOT_BEDFNC = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("0F6977AC-A813-4f75-B7D8-3D79540D52A8"), "Functie", DhDbKlasseEnum.BEDFNC, "BEDFNC", new System.Guid("2BB41584-9408-47d2-8519-B28BE7686FB0"), iBOT_BED, 2, 1);
            int iDOT_BEDNM = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("8637EBDC-53F8-4d3e-AC63-A7BABF6B7809"), "Naam", DhDbKlasseEnum.BEDNM, "BEDNM", new System.Guid("13329F22-CBED-46b2-AAEC-F2804854C542"), iBOT_BED, 0, 0);
            int iDOT_BEDSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("B033FCD0-EEDB-43c2-A2FD-8CCECD1E2A3E"), "Soort", DhDbKlasseEnum.BEDSO, "BEDSO", new System.Guid("BB6EE373-7341-456f-8ACB-632535E56478"), iBOT_BED, 1, 2);

            // The BD group's VolgNrInBot values are 4, 3, 0, 1, 2 in call order.
            // GeefDOTsVanBOT(iBOT_BD) therefore returns BDSO, BDOPB, BDPA, BDMS, BDKM.
            int iDOT_BDKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("F957D8DA-8DF0-4852-B106-26E5F0E41277"), "Kenmerk", DhDbKlasseEnum.BDKM, "BDKM", new System.Guid("5D135544-1D5F-4113-8378-6D47D7CF780A"), iBOT_BD, 4, 1);
            // A GroepsKenmerk DOT: MaakDOT registers it on iBOT_BD, so BD relations made through
            // BDOPB also add a build-up link here.
            int iDOT_BDMS = MaakDOT(DhDbDeelobjectType.GroepsKenmerk, new System.Guid("C8E9B71F-0F3E-4b16-AEC7-EA604EB0C32F"), "Merk serie", DhDbKlasseEnum.BDMS, "BDMS", new System.Guid("0869570C-3123-4d38-B21E-6A52E3F40420"), iBOT_BD, 3, 0);
            int iDOT_BDSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("A63AD9BD-C369-486E-8734-B0AE9E9C6089"), "Soort", DhDbKlasseEnum.BDSO, "BDSO", new System.Guid("AA161D86-F3E2-4f68-A9BA-998327A4C028"), iBOT_BD, 0, 4);
            int iDOT_BDOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("D7D1748A-FEA2-443C-9C5F-6EF2A94B5068"), "Opbouw", DhDbKlasseEnum.BDOPB, "BDOPB", new System.Guid("8A6269EA-835A-40c5-BF46-DDF4ED9C468B"), iBOT_BD, 1, 3);
            int iDOT_BDPA = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("F1EB495C-8544-40CD-AD9C-9C099927C2F0"), "Patroon", DhDbKlasseEnum.BDPA, "BDPA", new System.Guid("87E66FE3-276A-4656-91CB-E345048B4ADF"), iBOT_BD, 2, 2);

            // The BDG group has the same five roles as BD, with its own Guids and
            // DotInBotItemIdVolgNr values.
            int iDOT_BDGKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("CB134851-A3EA-43EA-9F66-EB0CC736F1CE"), "Kenmerk", DhDbKlasseEnum.BDGKM, "BDGKM", new System.Guid("1C3E8551-1027-4290-9CBF-6CE81EB71AC3"), iBOT_BDG, 4, 1);
            int iDOT_BDGMS = MaakDOT(DhDbDeelobjectType.GroepsKenmerk, new System.Guid("501F1671-750C-418C-8B2C-57C1DF1A90CF"), "Merk serie", DhDbKlasseEnum.BDGMS, "BDGMS", new System.Guid("12F9DF4A-56BA-4575-9A7A-41C1C0E0C23A"), iBOT_BDG, 3, 0);
            int iDOT_BDGSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("175D8DA4-67E7-47AC-8686-810A269BF7AA"), "Soort", DhDbKlasseEnum.BDGSO, "BDGSO", new System.Guid("8B96891C-96CE-4AD7-9098-BBDDE840F298"), iBOT_BDG, 0, 3);
            int iDOT_BDGOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("FD38CCDF-33C9-4DEE-B6A9-D1227FE4ECBE"), "Opbouw", DhDbKlasseEnum.BDGOPB, "BDGOPB", new System.Guid("478C72DD-1BEB-4EF2-B086-7DD872178740"), iBOT_BDG, 1, 2);
            int iDOT_BDGPA = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("60926B2E-BF80-4856-ACD8-CC38DF619E6E"), "Patroon", DhDbKlasseEnum.BDGPA, "BDGPA", new System.Guid("90104C84-FA4B-4A5A-8B1D-3411CAD2ACC4"), iBOT_BDG, 2, 4);

            // COMOPB and COMSTR are both Opbouw, so each can carry its own relation: COM_RUG and
            // COM_GEB below.
            int iDOT_COMOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("69288844-E02F-4048-B90A-55DE1322316C"), "Opbouw", DhDbKlasseEnum.COMOPB, "COMOPB", new System.Guid("F02612FA-E6A9-43d2-AA7D-F238087EE26E"), iBOT_COM, 1, 3);
            int iDOT_COMSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("2DA5E78A-D359-4F10-873E-37A33599FEAD"), "Soort", DhDbKlasseEnum.COMSO, "COMSO", new System.Guid("092C40E8-5AEA-4c0f-A9C2-62A6B10A7654"), iBOT_COM, 0, 0);
            int iDOT_COMSTR = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("605C8FFA-BE06-4FA3-8FCF-2F836903D0B5"), "Stramien", DhDbKlasseEnum.COMSTR, "COMSTR", new System.Guid("2870425D-1CA7-4641-A18B-7E1C21CBE2E6"), iBOT_COM, 2, 1);
            // Made after COMOPB and COMSTR, but still before any MaakOpbouwRelatie call, so the
            // COM relations can find this Kenmerk DOT through the BOT's item Guid.
            int iDOT_COMKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("402DCEAE-84D3-4D34-B24F-4C1CEC2561F2"), "Kenmerk", DhDbKlasseEnum.COMKM, "COMKM", new System.Guid("68714DDF-E6CF-4391-926D-EB3938E4491A"), iBOT_COM, 3, 2);

            // The CON group has three Opbouw DOTs (CONSO, CONST, CONVO), each used for different
            // relations below.
            int iDOT_CONKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("93CF120A-A650-4438-B49A-820DD504AF54"), "Kenmerk", DhDbKlasseEnum.CONKM, "CONKM", new System.Guid("666F0F46-2570-4314-946B-F86BA369C9A1"), iBOT_CON, 3, 1);
            int iDOT_CONSO = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("3164F65C-68A2-42DC-BB2B-1EF42CCE98A7"), "Soort", DhDbKlasseEnum.CONSO, "CONSO", new System.Guid("D06426EE-1160-486c-94E1-D2C4476997CD"), iBOT_CON, 2, 3);
            int iDOT_CONST = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("3FEB8219-4566-4421-8BD6-AA01F240B388"), "Soort type", DhDbKlasseEnum.CONST, "CONST", new System.Guid("4974D6A5-9BF7-4951-831B-98206E9AD6BC"), iBOT_CON, 1, 0);
            int iDOT_CONVO = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("517D1120-4670-4B22-9DC4-DF1A2D29700C"), "Vorm", DhDbKlasseEnum.CONVO, "CONVO", new System.Guid("868633DF-513E-4a79-9953-411356024753"), iBOT_CON, 0, 2);

            int iDOT_GATKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("36EF1111-950B-4F5A-9228-E6B1F6817745"), "Kenmerk", DhDbKlasseEnum.GATKM, "GATKM", new System.Guid("1257B130-5C23-454f-B373-63D9EB3329ED"), iBOT_GAT, 3, 0);
            int iDOT_GATSO = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("C7B5E081-A6C5-4D73-B3DC-7F6BBF4673D3"), "Soort", DhDbKlasseEnum.GATSO, "GATSO", new System.Guid("F32368EC-47CC-41c4-AFD8-B07D400EBEC7"), iBOT_GAT, 2, 3);
            int iDOT_GATST = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("D3B91491-B381-4456-AAC2-D7ED694C7FBA"), "Soort type", DhDbKlasseEnum.GATST, "GATST", new System.Guid("B60E875F-7E51-40ac-A4B9-B94CDD4DBF4A"), iBOT_GAT, 1, 2);
            int iDOT_GATVO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("C61001E5-7557-4177-AF71-903E648CD54B"), "Vorm", DhDbKlasseEnum.GATVO, "GATVO", new System.Guid("7FB83723-4A46-4060-823B-37E9B19F3FE6"), iBOT_GAT, 0, 1);

            // GEB has both a Kenmerk DOT (GEBKM) and a GroepsKenmerk DOT (GEBTYP), so relations
            // through its three Opbouw DOTs reach both.
            int iDOT_GEBKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("18647CD6-D91C-42AC-A511-9DE4EB25E989"), "Kenmerk", DhDbKlasseEnum.GEBKM, "GEBKM", new System.Guid("C532EAED-AD4A-4090-8C20-7F6DA7E56DCC"), iBOT_GEB, 4, 4);
            int iDOT_GEBTYP = MaakDOT(DhDbDeelobjectType.GroepsKenmerk, new System.Guid("5428EC3D-394F-4A58-9D2D-971E032C80BF"), "Type", DhDbKlasseEnum.GEBTYP, "GEBTYP", new System.Guid("699DA7F2-4DA1-4033-8317-50AAC276981B"), iBOT_GEB, 3, 3);
            int iDOT_GEBFNC = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("9EFB9EC5-79D4-4136-AB9F-45007EB33D09"), "Functie", DhDbKlasseEnum.GEBFNC, "GEBFNC", new System.Guid("34E13614-1F28-491F-A525-739B1DBD07C1"), iBOT_GEB, 0, 1);
            int iDOT_GEBOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("154C7D93-9C89-477F-AA65-AA9BEAFB03DF"), "Opbouw", DhDbKlasseEnum.GEBOPB, "GEBOPB", new System.Guid("07359482-712F-4D4D-9304-AFB33BC17882"), iBOT_GEB, 2, 0);
            int iDOT_GEBSTR = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("35219764-A17D-4D39-B7A4-6F4B0852AECE"), "Stramien", DhDbKlasseEnum.GEBSTR, "GEBSTR", new System.Guid("47E8CF51-C8E2-409F-9334-1EC4EF9984B7"), iBOT_GEB, 1, 2);

            int iDOT_KLKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("41BE687E-2883-4439-B436-05185995B25D"), "Kenmerk", DhDbKlasseEnum.KLKM, "KLKM", new System.Guid("2C94B96C-58BF-441e-9469-279FA93A09C1"), iBOT_KL, 3, 1);
            int iDOT_KLOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("1E6F39F8-F12E-4984-9C0F-F9EFCF2F4E01"), "Opbouw", DhDbKlasseEnum.KLOPB, "KLOPB", new System.Guid("116D653E-D00A-4665-BB2A-16B04EB91D69"), iBOT_KL, 2, 0);
            int iDOT_KLSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("705556C8-78A2-4067-BF8F-08CA3374F067"), "Soort", DhDbKlasseEnum.KLSO, "KLSO", new System.Guid("F117AD68-D359-4fad-8509-409CDD13E812"), iBOT_KL, 1, 3);
            int iDOT_KLST = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("0D20BA99-8839-4600-A2E3-E882FDFB36E1"), "Soort type", DhDbKlasseEnum.KLST, "KLST", new System.Guid("A94DE1D0-6D80-43ad-8843-06F1B8F4B4F5"), iBOT_KL, 0, 2);

            // MATGRS takes VolgNrInBot 0, so it sits first in GeefDOTsVanBOT(iBOT_MAT) even though
            // it appears first here only by chance of call order.
            int iDOT_MATGRS = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("483723CE-E5B4-466D-9AE9-9F701E88DDC4"), "Grondstof", DhDbKlasseEnum.MATGRS, "MATGRS", new System.Guid("A51D52CB-0595-4587-8FCF-A1775DD63BD5"), iBOT_MAT, 0, 4);
            int iDOT_MATKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("C6814613-082C-4419-988D-114B2EEF1B4B"), "Kenmerk", DhDbKlasseEnum.MATKM, "MATKM", new System.Guid("651679BC-1F66-4e01-9E98-9D583247828D"), iBOT_MAT, 4, 0);
            // MATMS is MAT's GroepsKenmerk DOT and gets the build-up links of the MATSO relations
            // below.
            int iDOT_MATMS = MaakDOT(DhDbDeelobjectType.GroepsKenmerk, new System.Guid("BBDDC13E-FFEC-4780-A639-47C7FFC00C69"), "Merk serie", DhDbKlasseEnum.MATMS, "MATMS", new System.Guid("6EC2C5D5-81E6-4a1b-A509-FF5CEED4CEC1"), iBOT_MAT, 3, 1);
            int iDOT_MATSO = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("510642B7-1EAC-416E-9EB2-3199785860F2"), "Soort", DhDbKlasseEnum.MATSO, "MATSO", new System.Guid("8FCA342E-DA9A-4a69-8123-E4FF835EA96D"), iBOT_MAT, 1, 3);
            int iDOT_MATVO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("FA81EC9C-FBE7-4AE4-8323-5ACDF1448740"), "Vorm", DhDbKlasseEnum.MATVO, "MATVO", new System.Guid("8A2B48BD-01F8-4ac8-8842-8D02F37D8BD8"), iBOT_MAT, 2, 2);

            // MTE has no Opbouw DOT, so no relation below starts from MTE. It appears only as a
            // target.
            int iDOT_MTEKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("684311E7-D392-4B4A-9B76-8F3B0DA2B411"), "Kenmerk", DhDbKlasseEnum.MTEKM, "MTEKM", new System.Guid("3EE49C74-772F-4b0b-A104-1727E4930112"), iBOT_MTE, 2, 0);
            int iDOT_MTESO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("1CAC9F03-04A2-4556-840C-563C4B4A761B"), "Soort", DhDbKlasseEnum.MTESO, "MTESO", new System.Guid("9C03643D-22B4-4d8f-BF11-A28007617069"), iBOT_MTE, 0, 1);
            int iDOT_MTEVO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("528A312B-1DCA-4CAA-9030-070C5CBD2537"), "Vorm", DhDbKlasseEnum.MTEVO, "MTEVO", new System.Guid("C3F6E3D1-5A54-43da-B964-0D402F9BE3B0"), iBOT_MTE, 1, 2);

            // OD has both Kenmerk and GroepsKenmerk DOTs. Relations through ODOPB reach both.
            int iDOT_ODKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("EBBD513B-41A4-4F3F-8CCD-3808F085FB54"), "Kenmerk", DhDbKlasseEnum.ODKM, "ODKM", new System.Guid("93F59DA5-E27F-4b9a-8C24-000B293F5AE7"), iBOT_OD, 4, 2);
            int iDOT_ODMS = MaakDOT(DhDbDeelobjectType.GroepsKenmerk, new System.Guid("ACD2042B-C758-45d2-BF73-D1E7BB0EC99F"), "Merk serie", DhDbKlasseEnum.ODMS, "ODMS", new System.Guid("6CE35FB3-6652-4074-885C-8A7E67040BE0"), iBOT_OD, 3, 1);
            int iDOT_ODPA = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("45D5E6D9-B49F-4D00-9543-09108817D933"), "Patroon", DhDbKlasseEnum.ODPA, "ODPA", new System.Guid("F777C22D-7586-4500-A0CD-B0952161221D"), iBOT_OD, 2, 4);
            int iDOT_ODOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("4E03BCE3-8C5B-470F-A583-1AB3A5DFB1C1"), "Opbouw", DhDbKlasseEnum.ODOPB, "ODOPB", new System.Guid("B96CB8B5-C8C8-446e-8E6D-E0BB74832872"), iBOT_OD, 1, 3);
            int iDOT_ODSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("7FCC99ED-AC5E-42EF-BFA6-0C793A6364A5"), "Soort", DhDbKlasseEnum.ODSO, "ODSO", new System.Guid("4704131C-BCA6-4772-B805-1296099307B0"), iBOT_OD, 0, 0);

            // PC and PCG each have one Opbouw DOT, used for PC_COM and PCG_PC below.
            int iDOT_PCOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("C3E334C5-0388-475E-A25A-F59DBAB8BC5F"), "Opbouw", DhDbKlasseEnum.PCOPB, "PCOPB", new System.Guid("261962CF-6A9F-4713-9B1C-EF8FAF77C6F4"), iBOT_PC, 1, 0);
            int iDOT_PCSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("555FDA1D-13A5-43F6-88EC-98AECC8DD767"), "Soort", DhDbKlasseEnum.PCSO, "PCSO", new System.Guid("5C35C436-6C32-4c3a-9728-B57C4597BD2A"), iBOT_PC, 0, 1);

            int iDOT_PCGOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("BE8D0D59-3188-4CB0-A3F7-7290DCA2B292"), "Opbouw", DhDbKlasseEnum.PCGOPB, "PCGOPB", new System.Guid("AD16724E-9F92-4852-81DD-F7B448A5EE9B"), iBOT_PCG, 1, 0);
            int iDOT_PCGSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("E201F459-752E-44ED-B70D-B55F8A4569BD"), "Soort", DhDbKlasseEnum.PCGSO, "PCGSO", new System.Guid("D602105B-82D5-4c75-9B75-92997DA75E0D"), iBOT_PCG, 0, 1);

            // PSNM is PS's Opbouw DOT and carries a single relation without a search slot.
            int iDOT_PSDIS = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("88B03048-BDEB-47F2-A8A8-6A2BD029A26F"), "Rol/Discipline", DhDbKlasseEnum.PSDIS, "PSDIS", new System.Guid("01E7B72A-4F94-4dc3-AE7E-EA129A82CA1C"), iBOT_PS, 0, 0);
            int iDOT_PSNM = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("1785B888-1BB0-4613-8C28-96B0BEAB2CEE"), "Naam", DhDbKlasseEnum.PSNM, "PSNM", new System.Guid("06D5FF82-1C41-4f02-A764-B5A902C553AB"), iBOT_PS, 1, 1);
            int iDOT_PSKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("2047D36B-B748-4840-9257-85640F5C8978"), "Kenmerk", DhDbKlasseEnum.PSKM, "PSKM", new System.Guid("0AA981F6-DC38-4203-8E30-396E668A987F"), iBOT_PS, 2, 2);

            // RU and RUG each number their four DOTs 0 to 3, with Opbouw at VolgNrInBot 2.
            int iDOT_RUKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("C623423C-E249-4B9B-939F-2594D327E123"), "Kenmerk", DhDbKlasseEnum.RUKM, "RUKM", new System.Guid("A531D4CF-AD24-4cd6-84DF-11AB6DF4C0CC"), iBOT_RU, 3, 2);
            int iDOT_RUOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("D4D7D66E-9F5E-4407-BBA1-231415CEA1F5"), "Opbouw", DhDbKlasseEnum.RUOPB, "RUOPB", new System.Guid("75C00333-4D3E-49f1-9BF6-900B56B49E0B"), iBOT_RU, 2, 0);
            int iDOT_RUSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("A81EFCE9-F4A0-450C-9861-F0B8F2C2FB41"), "Soort", DhDbKlasseEnum.RUSO, "RUSO", new System.Guid("83FF7491-B885-498d-A2FB-D34C2AD4EF20"), iBOT_RU, 0, 1);
            int iDOT_RUST = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("D0BF6604-6012-406B-AD77-68274CA17B88"), "Soort type", DhDbKlasseEnum.RUST, "RUST", new System.Guid("DDC37CFE-361A-4094-BFB8-B3ED70CD80AF"), iBOT_RU, 1, 3);

            int iDOT_RUGKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("58761BEC-DFB3-4C89-BFB8-B40696CB52A1"), "Kenmerk", DhDbKlasseEnum.RUGKM, "RUGKM", new System.Guid("92A06F56-9231-4ae4-8BB2-C5D395DFFFDD"), iBOT_RUG, 3, 1);
            int iDOT_RUGOPB = MaakDOT(DhDbDeelobjectType.Opbouw, new System.Guid("F67CC1FE-E529-43DA-A716-BA5F0FD15F54"), "Opbouw", DhDbKlasseEnum.RUGOPB, "RUGOPB", new System.Guid("8DDC2A75-BFD2-4fb0-86E9-8376676C0307"), iBOT_RUG, 2, 0);
            int iDOT_RUGSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("98ED8447-8290-4E4B-A8B1-05C4FA878FD7"), "Soort", DhDbKlasseEnum.RUGSO, "RUGSO", new System.Guid("B666C8B4-2B28-4bee-B696-1E4ED1EBA12C"), iBOT_RUG, 0, 2);
            int iDOT_RUGST = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("A5D1F7F9-0298-474B-8562-070C06EF9E10"), "Soort type", DhDbKlasseEnum.RUGST, "RUGST", new System.Guid("D59BFAB8-50B0-42c8-A25D-C541A9FFA59E"), iBOT_RUG, 1, 3);

            // SFN has no Opbouw DOT, so it also appears only as a relation target.
            int iDOT_SFNKM = MaakDOT(DhDbDeelobjectType.Kenmerk, new System.Guid("17D1499E-668A-4248-92FE-A599C158762F"), "Kenmerk", DhDbKlasseEnum.SFNKM, "SFNKM", new System.Guid("8BA98DBB-9D71-41a8-A2A7-7B8D2DA8DB92"), iBOT_SFN, 1, 0);
            int iDOT_SFNSO = MaakDOT(DhDbDeelobjectType.Deelobject, new System.Guid("85124B02-51A6-4699-8ECF-4FC148899221"), "Soort", DhDbKlasseEnum.SFNSO, "SFNSO", new System.Guid("F7EC1D3B-E9D8-4532-A1E2-902FD7C1E42B"), iBOT_SFN, 0, 1);

            // ModelInfo's

            int iMIT_MOD = MaakMIT(new System.Guid("180B5642-A406-4AB6-9C6C-586007F033A4"), "ModelInfo", DhDbKlasseEnum.MOD, "MOD");

            //Opbouwrelaties tussen DOT's en BOT's
            //Omdat sommige relaties meer dan een keer voorkomen, beheren we de relaties hier steeds op DOTniveau en vanzelfsprekend per BOT (deze specifieke rel hoeft tenslotte niet overal te gelden)

            // AWS naar x
            MaakOpbouwRelatie(iDOT_AWSOPB, iBOT_AKT, new System.Guid("013CA8C9-31AA-4ADC-B3C4-E66F6C6799DB"), AldeRenKlasseHierarchieEnum.AWS_AKT, false);
            // The last argument is MoetMeeMetWuid and reaches only the owning BOT's record.
            // AWS_MAT passes true and AWS_AKT passes false.
            MaakOpbouwRelatie(iDOT_AWSOPB, iBOT_MAT, new System.Guid("6ADC31FD-68BF-4DC7-B880-C2D5F51CC72E"), AldeRenKlasseHierarchieEnum.AWS_MAT, true);

            // AKT naar x  
            MaakOpbouwRelatie(iDOT_AKTSO, iBOT_MTE, new System.Guid("3BF2B935-9938-40CC-859A-276FDA0A2075"), AldeRenKlasseHierarchieEnum.AKT_MTE, true);
            // AKTSO belongs to AKT. Its relations fill slots whose upper side is the AKT entry,
            // e.g. AKT_PS with OnderBot PS.
            MaakOpbouwRelatie(iDOT_AKTSO, iBOT_PS, new System.Guid("D7168A8C-1858-4426-A5A1-222616FAEE0C"), AldeRenKlasseHierarchieEnum.AKT_PS, true);
            // A BOT may point to itself: slot AKT_AKT gets AKT as both BovenBot and OnderBot.
            MaakOpbouwRelatie(iDOT_AKTSO, iBOT_AKT, new System.Guid("FF188DF0-AB0F-46DF-9333-3B3749F075FE"), AldeRenKlasseHierarchieEnum.AKT_AKT, true);
            // Without a hierarchy value, this link is recorded on AKTSO, AKT and AKT's Kenmerk
            // DOT, but it fills no search slot and leaves the counter unchanged.
            MaakOpbouwRelatie(iDOT_AKTSO, iBOT_PC, new System.Guid("690129D4-C63B-40DE-8DC6-3180C9776973"), false);

            // BED naar x
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_PS, new System.Guid("98BB5C35-D8D5-470F-8683-9D585EB97BB4"), false);
            // These BED relations fill the slots from BED_MAT to BED_AKT, the Bedrijf-typed range
            // set in the static constructor. BED_PS above fills no slot.
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_AKT, new System.Guid("9B518B96-0DC4-4A36-9DB3-331B3AAD7F16"), AldeRenKlasseHierarchieEnum.BED_AKT, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_MAT, new System.Guid("784E6134-04E2-4B57-83D3-3DF4E20E27F2"), AldeRenKlasseHierarchieEnum.BED_MAT, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_OD, new System.Guid("FEBF4BDA-7B89-464E-8CF3-E35E7E9F9E66"), AldeRenKlasseHierarchieEnum.BED_OD, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_BD, new System.Guid("C66EF787-731A-4B5F-B8FD-916C0DE1CE0E"), AldeRenKlasseHierarchieEnum.BED_BD, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_BDG, new System.Guid("E5B84DBE-CC3F-4C65-9EB1-4B9A42F1BF8D"), AldeRenKlasseHierarchieEnum.BED_BDG, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_RU, new System.Guid("200CD1B8-D797-40F6-BCA4-0750F3530255"), AldeRenKlasseHierarchieEnum.BED_RU, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_MTE, new System.Guid("74EAA812-FDC4-41CB-8F04-F311A8E32C7A"), AldeRenKlasseHierarchieEnum.BED_MTE, false);
            MaakOpbouwRelatie(iDOT_BEDNM, iBOT_AWS, new System.Guid("BED15C8A-BA4C-4F7E-8050-9FF97851C2D3"), AldeRenKlasseHierarchieEnum.BED_AWS, false);

            // BD naar x
            MaakOpbouwRelatie(iDOT_BDOPB, iBOT_OD, new System.Guid("1D91F396-30AC-4c2b-9E94-9D5E5E56FE81"), AldeRenKlasseHierarchieEnum.BD_OD, true);
            MaakOpbouwRelatie(iDOT_BDOPB, iBOT_MAT, new System.Guid("38C04EBE-3736-4321-8B96-A2E5D4280E4C"), AldeRenKlasseHierarchieEnum.BD_MAT, true);
            MaakOpbouwRelatie(iDOT_BDOPB, iBOT_SFN, new System.Guid("D32E8A19-41C7-43CC-8D7A-B8FAFFDBC508"), AldeRenKlasseHierarchieEnum.BD_SFN, false);
            MaakOpbouwRelatie(iDOT_BDOPB, iBOT_AKT, new System.Guid("1D7CC4AE-6F35-424D-AC11-FD309FD05C2F"), AldeRenKlasseHierarchieEnum.BD_AKT, true);
            MaakOpbouwRelatie(iDOT_BDOPB, iBOT_AWS, new System.Guid("2DF718DD-07F9-4AE8-80B9-C903DF2D5AA0"), AldeRenKlasseHierarchieEnum.BD_AWS, true);

            // BDG naar x
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_BDG, new System.Guid("2C5E7339-C621-465F-8799-CF1876D7EAA9"), AldeRenKlasseHierarchieEnum.BDG_BDG, true);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_BD, new System.Guid("3CC8E0A9-C83C-4D3C-A135-DBC3BA2DDB39"), AldeRenKlasseHierarchieEnum.BDG_BD, true);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_OD, new System.Guid("6EB3DB28-EDD8-48CF-9D50-69975352D6CD"), AldeRenKlasseHierarchieEnum.BDG_OD, true);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_MAT, new System.Guid("833E959A-9EB6-484A-ADE3-1D9BF8B6C791"), AldeRenKlasseHierarchieEnum.BDG_MAT, true);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_SFN, new System.Guid("03A127A5-FAC5-4865-AE09-2EC0CA68CBC1"), AldeRenKlasseHierarchieEnum.BDG_SFN, false);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_AKT, new System.Guid("CCFA8189-7DE2-45EE-85EA-E0D928773D8D"), AldeRenKlasseHierarchieEnum.BDG_AKT, true);
            MaakOpbouwRelatie(iDOT_BDGOPB, iBOT_AWS, new System.Guid("AA3D58CB-C10E-4C24-8BFF-7D68DB7010DD"), AldeRenKlasseHierarchieEnum.BDG_AWS, true);

            // COM naar x
            MaakOpbouwRelatie(iDOT_COMOPB, iBOT_RUG, new System.Guid("5AA318A9-5D3A-4B6C-9F5D-0858B1A78751"), AldeRenKlasseHierarchieEnum.COM_RUG, false);
            // This is the pair the GeefBotZoekHierarchie doc comment uses as its example.
            MaakOpbouwRelatie(iDOT_COMSTR, iBOT_GEB, new System.Guid("48A771ED-425D-4DD2-9F1A-9121A0BCE851"), AldeRenKlasseHierarchieEnum.COM_GEB, false);

            // CON naar x
            MaakOpbouwRelatie(iDOT_CONSO, iBOT_KL, new System.Guid("B31A9F81-7874-4ff5-8ABA-EC1F822ACA23"), AldeRenKlasseHierarchieEnum.CON_KL, true);
            MaakOpbouwRelatie(iDOT_CONSO, iBOT_GAT, new System.Guid("EBD270FB-1CAA-40ae-8FFC-A99C3BF58DF8"), AldeRenKlasseHierarchieEnum.CON_GAT, false);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_RUG, new System.Guid("712E7381-7344-42C5-93FF-48F9CCAD38CF"), AldeRenKlasseHierarchieEnum.CON_RUG, false);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_RU, new System.Guid("8751EB72-5F53-486C-A751-EA8D35D24840"), AldeRenKlasseHierarchieEnum.CON_RU, false);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_BD, new System.Guid("F9E5C71C-7B07-4d96-BA56-0F02952E59FE"), AldeRenKlasseHierarchieEnum.CON_BD, true);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_BDG, new System.Guid("736AD29C-E350-4AB9-B47B-86E3BE830EF0"), AldeRenKlasseHierarchieEnum.CON_BDG, true);
            // The CON to OD and CON to MAT links fill no search slot, so GeefBotZoekHierarchie
            // cannot return a CON/OD or CON/MAT pair.
            MaakOpbouwRelatie(iDOT_CONST, iBOT_OD, new System.Guid("C7A40406-4ECB-4F0E-AE1D-5ED95E519CF2"), true);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_MAT, new System.Guid("0CD7FE5F-8561-4265-A3A2-E3E757CC7B73"), true);
            // Through CONVO, CON points to itself and fills slot CON_CON.
            MaakOpbouwRelatie(iDOT_CONVO, iBOT_CON, new System.Guid("B6043E5F-2DB7-4B9B-9EC9-CA3365DA9E5E"), AldeRenKlasseHierarchieEnum.CON_CON, true);
            MaakOpbouwRelatie(iDOT_CONST, iBOT_SFN, new System.Guid("4B247C6B-FE3C-49B3-85A5-6F8B3FA11E24"), false);

            // GAT naar x
            MaakOpbouwRelatie(iDOT_GATSO, iBOT_KL, new System.Guid("770B9003-1384-4a34-BA47-BD4105849EF5"), AldeRenKlasseHierarchieEnum.GAT_KL, false);
            MaakOpbouwRelatie(iDOT_GATST, iBOT_BD, new System.Guid("C5A34192-315B-455f-9FF1-18F72D4528B8"), AldeRenKlasseHierarchieEnum.GAT_BD, false);

            // GEB naar x
            MaakOpbouwRelatie(iDOT_GEBOPB, iBOT_BDG, new System.Guid("B33B0D89-8F6C-482F-9A38-9AA73D491608"), AldeRenKlasseHierarchieEnum.GEB_BDG, false);
            // GEBSTR carries two relations. Only GEB_GEB names a slot, so the GEB to CON link is
            // recorded without a search pair.
            MaakOpbouwRelatie(iDOT_GEBSTR, iBOT_CON, new System.Guid("24307545-1F6F-4C15-9509-C7FE5DC3AD27"), false);
            MaakOpbouwRelatie(iDOT_GEBSTR, iBOT_GEB, new System.Guid("3C128812-C411-47DF-A652-A08B328186AC"), AldeRenKlasseHierarchieEnum.GEB_GEB, false);
            MaakOpbouwRelatie(iDOT_GEBFNC, iBOT_RUG, new System.Guid("80A1DBAB-03A6-40F0-A85E-1FE350C7CFF2"), AldeRenKlasseHierarchieEnum.GEB_RUG, false);
            MaakOpbouwRelatie(iDOT_GEBFNC, iBOT_AKT, new System.Guid("4C3F1EEF-7A26-403D-A2B9-2B25DDDEA0F4"), AldeRenKlasseHierarchieEnum.GEB_AKT, false);

            // KL naar x
            MaakOpbouwRelatie(iDOT_KLOPB, iBOT_MAT, new System.Guid("4E82C44C-73A6-4EC7-B304-230D5BAA9A37"), AldeRenKlasseHierarchieEnum.KL_MAT, false);
            MaakOpbouwRelatie(iDOT_KLOPB, iBOT_BD, new System.Guid("B6411139-4CC7-4b45-A8E7-94F881E04F20"), AldeRenKlasseHierarchieEnum.KL_BD, false);
            MaakOpbouwRelatie(iDOT_KLOPB, iBOT_OD, new System.Guid("17C52351-0A96-4B5A-A876-2A1C1ACD57F5"), AldeRenKlasseHierarchieEnum.KL_OD, true);
            MaakOpbouwRelatie(iDOT_KLOPB, iBOT_PS, new System.Guid("75450289-2162-4B5F-82F4-812E3C099908"), AldeRenKlasseHierarchieEnum.KL_PS, false);

            // MAT naar x    
            MaakOpbouwRelatie(iDOT_MATSO, iBOT_AWS, new System.Guid("0B5C02F6-DB54-40CE-8A4B-3A7DF8B3C4B7"), AldeRenKlasseHierarchieEnum.MAT_AWS, true);
            MaakOpbouwRelatie(iDOT_MATSO, iBOT_AKT, new System.Guid("7D78FC58-9F37-46CC-9D30-825AE9B53ED4"), AldeRenKlasseHierarchieEnum.MAT_AKT, true);

            // OD naar x
            MaakOpbouwRelatie(iDOT_ODOPB, iBOT_MAT, new System.Guid("2EF7A2BB-59DD-42c6-8FFE-BA25F2EC990B"), AldeRenKlasseHierarchieEnum.OD_MAT, true);
            MaakOpbouwRelatie(iDOT_ODOPB, iBOT_OD, new System.Guid("D8B7BD4E-C2D2-4e97-87E1-839CA52ED644"), AldeRenKlasseHierarchieEnum.OD_OD, true);
            MaakOpbouwRelatie(iDOT_ODOPB, iBOT_AKT, new System.Guid("D3595CB8-0E2D-4A75-BF8E-575D46AF3C5A"), AldeRenKlasseHierarchieEnum.OD_AKT, true);
            MaakOpbouwRelatie(iDOT_ODOPB, iBOT_AWS, new System.Guid("20312F18-2A56-4C47-8EBF-6192DCB95E66"), AldeRenKlasseHierarchieEnum.OD_AWS, true);

            // PC naar x
            MaakOpbouwRelatie(iDOT_PCOPB, iBOT_COM, new System.Guid("A57FBB38-2058-4607-8A26-D64FC496DD36"), AldeRenKlasseHierarchieEnum.PC_COM, false);
            MaakOpbouwRelatie(iDOT_PCGOPB, iBOT_PC, new System.Guid("F83151BE-D937-47DC-9CEA-684325B08E32"), AldeRenKlasseHierarchieEnum.PCG_PC, false);

            //PS naar x
            MaakOpbouwRelatie(iDOT_PSNM, iBOT_PC, new System.Guid("4E72EA6B-32D1-4198-9E3D-B2A923CC932D"), false);

            // RU naar x
            MaakOpbouwRelatie(iDOT_RUOPB, iBOT_CON, new System.Guid("9F8FDC92-BD54-4951-B2E6-6AE2DDD170F1"), AldeRenKlasseHierarchieEnum.RU_CON, false);
            MaakOpbouwRelatie(iDOT_RUOPB, iBOT_BD, new System.Guid("2CED9C2F-B341-48AD-B017-B376CFD37250"), AldeRenKlasseHierarchieEnum.RU_BD, false);
            MaakOpbouwRelatie(iDOT_RUOPB, iBOT_OD, new System.Guid("93185AB2-D26C-4C0B-8A6F-EEAA67BF71B5"), AldeRenKlasseHierarchieEnum.RU_OD, false);
            MaakOpbouwRelatie(iDOT_RUOPB, iBOT_MAT, new System.Guid("A344FEFC-6140-446B-8D11-B157C995391F"), AldeRenKlasseHierarchieEnum.RU_MAT, false);
            MaakOpbouwRelatie(iDOT_RUOPB, iBOT_SFN, new System.Guid("469B15C0-C2B9-4483-91A2-331AA34A307D"), AldeRenKlasseHierarchieEnum.RU_SFN, false);

            //RUG naar x  
            MaakOpbouwRelatie(iDOT_RUGOPB, iBOT_RU, new System.Guid("43B4B2F3-D701-4172-9D84-37D134E7C767"), AldeRenKlasseHierarchieEnum.RUG_RU, false);
            MaakOpbouwRelatie(iDOT_RUGOPB, iBOT_RUG, new System.Guid("51391865-D4EE-41fd-AF51-C7C563243BBA"), AldeRenKlasseHierarchieEnum.RUG_RUG, false);
            // The last relation fills no slot, so the counter stands at its final value before the
            // checks below.
            MaakOpbouwRelatie(iDOT_RUGOPB, iBOT_AKT, new System.Guid("EBDCD1D5-3B95-4951-AD63-DC3BD025F413"), false);

            // Each Maak* call raises exactly one counter and adds exactly one entry, so this fails
            // only if an entry was appended some other way. Here the totals are 20 + 72 + 1 = 93.
            if (AantBots + AantDots + AantModelInfos != AantKlassen)
                throw new DhException("Aantallen mbt klassen zijn inconsistent in de dictionary (1)");
            // The dictionary types hold the enum values 1..MOD, one type each. A Maak* call too
            // many or too few throws here during static construction.
            if (AantKlassen != (int)DhDbKlasseEnum.MOD)
                throw new DhException("Aantallen mbt klassen zijn inconsistent in de dictionary (2)");
            // Requires the number of slot-naming relations to equal the number of slots above 0.
            // Adding a hierarchy enum value without a matching MaakOpbouwRelatie call, or the
            // reverse, throws here.
            if (AantKlasseHierarchieenVoorZoeken != mBotZoekHierarchie.Length - 1)
                throw new DhException("Aantallen mbt opbouwrelaties voor zoeken zijn inconsistent in de dictionary");
        }
    }
}
