/*
 * Describes one database object class: its index, Guid, class type, display name, enum value and
 * abbreviation, plus extra data that only applies to building object (BOT) or part object (DOT)
 * classes. Both constructors leave the type-specific fields unset; ZetBOTGegevens,
 * ZetBOTGebouwModelGuids and ZetDOTGegevens fill them in later and throw DhException when the
 * class type does not match. A part object can be registered against several BOT indexes through
 * AddOpbouw, which keeps three lists aligned by position. The lookup methods find a BOT index's
 * position in the first list and read the Guid or flag stored at that same position.
 */
using System;
using System.Collections.Generic;

using LorsaLin;

namespace DorviNo
{
    /// <summary>
    /// Deze klasse beschrijft de kenmerken van de DhDbObject types
    /// </summary>
    public class DhDbObjectType
    {
        public const DhDbKlasseEnum EersteBotKlasseEnum = DhDbKlasseEnum.AW;
        public const DhDbKlasseEnum LaatsteBotKlasseEnum = DhDbKlasseEnum.SFN;
        public const int AantalBots = 20;

        /// <summary>
        /// Builds an undefined type: index -1, empty Guids and Onbepaald enums. AantalDots starts
        /// at -1 here but at 0 in the other constructor, so after three IncrementAantalDots calls
        /// this instance reports 2 where the other reports 3.
        /// </summary>
        public DhDbObjectType()
        {
            mKlasseIndex = -1;
            mKlasseId = Guid.Empty;
            mKlasseType = DhDbKlasseType.Onbepaald;
            mDeelobjectType = DhDbDeelobjectType.Onbepaald;
            mAfbeeldNaam = "";
            mKlasseEnum = DhDbKlasseEnum.Onbepaald;
            mAfkorting = "";
            mStandaardTaalregel = "";
            mDOItemGuid = Guid.Empty;
            mKenmerkItemGuid = Guid.Empty;
            mGroepsKenmerkItemGuid = Guid.Empty;
            mSoortDotVoorEigZoeken = DhDbKlasseEnum.Onbepaald;
            mGebouwModelGuids = null;
            mBOTIndex = -1;
            mVolgNrInBOT = -1;
            mDotInBotItemIdVolgNr = -1;
            mAantalDots = -1;
            mOpbouwBOTs = null;
            mInstantieOpbouwGuids = null;
            mMoetMeeMetWuid = null;
        }

        /// <summary>
        /// Sets only the identity fields. The BOT or DOT data stays unset until the matching Zet
        /// method is called.
        /// </summary>
        public DhDbObjectType(
                Int32 Index,
                Guid Id,
                DhDbKlasseType Type,
                string SchermNaam,
                DhDbKlasseEnum KlasseEnum,
                string Afko)
        {
            mKlasseIndex = Index;
            mKlasseId = Id;
            mKlasseType = Type;
            mDeelobjectType = DhDbDeelobjectType.Onbepaald;
            mAfbeeldNaam = SchermNaam;
            mKlasseEnum = KlasseEnum;
            mAfkorting = Afko;
            mStandaardTaalregel = "";
            mDOItemGuid = Guid.Empty;
            mKenmerkItemGuid = Guid.Empty;
            mGroepsKenmerkItemGuid = Guid.Empty;
            mSoortDotVoorEigZoeken = DhDbKlasseEnum.Onbepaald;
            mGebouwModelGuids = null;
            mBOTIndex = -1;
            mVolgNrInBOT = -1;
            mDotInBotItemIdVolgNr = -1;
            // Each IncrementAantalDots call then counts exactly one part-object type.
            mAantalDots = 0; // tel mee vanaf 0
            mOpbouwBOTs = null;
            mInstantieOpbouwGuids = null;
            mMoetMeeMetWuid = null;
        }

        private Int32 mKlasseIndex;
        public Int32 KlasseIndex
        { get { return mKlasseIndex; } }

        private Guid mKlasseId;
        public Guid KlasseId
        { get { return mKlasseId; } }

        private DhDbKlasseType mKlasseType;
        public DhDbKlasseType DbKlasseType
        { get { return mKlasseType; } }

        private DhDbDeelobjectType mDeelobjectType;
        public DhDbDeelobjectType DbDeelobjectType
        { get { return mDeelobjectType; } }

        private string mAfbeeldNaam;
        public string AfbeeldNaam
        { get { return mAfbeeldNaam; } }

        private string mAfkorting;
        public string Afkorting
        { get { return mAfkorting; } }

        private string mStandaardTaalregel;
        public string StandaardTaalregel
        { get { return mStandaardTaalregel; } }

        private DhDbKlasseEnum mKlasseEnum;
        public DhDbKlasseEnum KlasseEnum
        { get { return mKlasseEnum; } }

        private Guid mDOItemGuid;
        public Guid DeelobjectItemGuid
        { get { return mDOItemGuid; } }

        private Guid mKenmerkItemGuid;
        public Guid KenmerkItemGuid
        { get { return mKenmerkItemGuid; } }
        /// <summary>
        /// Unlike ZetBOTGegevens and ZetDOTGegevens, this setter does not check the class type.
        /// </summary>
        internal void ZetKenmerkItemGuid(Guid KIGuid)
        { mKenmerkItemGuid = KIGuid; }

        private Guid mGroepsKenmerkItemGuid;
        public Guid GroepsKenmerkItemGuid
        { get { return mGroepsKenmerkItemGuid; } }
        internal void ZetGroepsKenmerkItemGuid(Guid GKIGuid)
        { mGroepsKenmerkItemGuid = GKIGuid; }

        private DhDbKlasseEnum mSoortDotVoorEigZoeken;
        public DhDbKlasseEnum SoortDotVoorEigZoeken
        { get { return mSoortDotVoorEigZoeken; } }

        // Fixed inhoud
        // Volgorde lokatie, configureerlokatie, configureeraanwezig, relatieve lokatie
        private DhBasisGuidLijst mGebouwModelGuids;
        /// <summary>
        /// Reads position 0 of the fixed-order model list (location, configure location, configure
        /// present, relative location). It returns Guid.Empty until ZetBOTGebouwModelGuids has
        /// stored a list.
        /// </summary>
        public Guid LokatieGuid
        {
            get
            {
                if (mGebouwModelGuids == null)
                    return Guid.Empty;
                return mGebouwModelGuids[0];
            }
        }
        /// <summary>
        /// Reads position 3, so a stored list needs at least four entries.
        /// </summary>
        public Guid RelatieveLokatieGuid
        {
            get
            {
                if (mGebouwModelGuids == null)
                    return Guid.Empty;
                return mGebouwModelGuids[3];
            }
        }
        public Guid ConfigureerLokatieGuid
        {
            get
            {
                if (mGebouwModelGuids == null)
                    return Guid.Empty;
                return mGebouwModelGuids[1];
            }
        }
        public Guid ConfigureerAanwezigGuid
        {
            get
            {
                if (mGebouwModelGuids == null)
                    return Guid.Empty;
                return mGebouwModelGuids[2];
            }
        }

        /// <summary>
        /// Stays -1 until ZetDOTGegevens runs, so it is only meaningful for part-object types.
        /// </summary>
        private int mBOTIndex;
        public int BOTIndex
        { get { return mBOTIndex; } }

        private int mDotInBotItemIdVolgNr;
        public int DotInBotItemIdVolgNr
        { get { return mDotInBotItemIdVolgNr; } }

        private int mVolgNrInBOT;
        public int VolgNrInBOT
        {
            get
            { return mVolgNrInBOT; }
        }

        private int mAantalDots;
        public int AantalDots
        {
            get
            { return mAantalDots; }
        }
        internal void IncrementAantalDots()
        { mAantalDots++; }

        /// <summary>
        /// Parallel to mInstantieOpbouwGuids and mMoetMeeMetWuid: the same position in each list
        /// describes the same BOT. AddOpbouw creates all three lists, so they stay null until its
        /// first call.
        /// </summary>
        private List<int> mOpbouwBOTs;
        public List<int> OpbouwBOTIndexen
        { get { return mOpbouwBOTs; } }

        private List<Guid> mInstantieOpbouwGuids;
        public List<Guid> InstantieOpbouwGuids
        {
            get
            {
                // Returns a new empty list when nothing is registered, so anything a caller adds
                // to that list is not kept.
                if (mInstantieOpbouwGuids == null)
                    return new List<Guid>();
                return mInstantieOpbouwGuids;
            }
        }

        /// <summary>
        /// Returns true only for Opbouw, Kenmerk or GroepsKenmerk part objects that were registered
        /// for this BOT index. Any other deelobject type returns false even when the index is
        /// registered.
        /// </summary>
        public bool MagOpbouwNaarBOT(Int32 BOTIndex)
        {
            if (  mDeelobjectType != DhDbDeelobjectType.Opbouw
               && mDeelobjectType != DhDbDeelobjectType.Kenmerk
               && mDeelobjectType != DhDbDeelobjectType.GroepsKenmerk )
                return false;
            if (mOpbouwBOTs == null)
                return false;
            return mOpbouwBOTs.IndexOf(BOTIndex) >= 0;
        }

        /// <summary>
        /// After AddOpbouw(3, A, ..) and AddOpbouw(7, B, ..), index 7 is found at position 1 and
        /// returns B, while index 5 returns Guid.Empty.
        /// </summary>
        public Guid GeefInstantieOpbouwGuid(int BOTIndex)
        {
            if (mOpbouwBOTs == null)
                return Guid.Empty; // BOT zelf
            int OpbouwIndex = mOpbouwBOTs.IndexOf(BOTIndex);
            if (OpbouwIndex >= 0)
                return mInstantieOpbouwGuids[OpbouwIndex];
            return Guid.Empty;
        }

        private List<bool> mMoetMeeMetWuid;
        public bool OpbouwMoetMeeMetWuid(int BOTIndex)
        {
            if (mOpbouwBOTs == null)
                return false;
            int ArrayIndex = mOpbouwBOTs.IndexOf(BOTIndex);
            // The short-circuit prevents indexing the flag list with -1 when the BOT index is not
            // registered.
            return ((ArrayIndex >= 0) && mMoetMeeMetWuid[ArrayIndex]);
        }

        /// <summary>
        /// With no model list, every item is included. The relative location Guid is always
        /// included. The other three model Guids are excluded, and any Guid outside the model list
        /// is included.
        /// </summary>
        public bool EigenschapMoetMeeMetWuid(Guid ItemId)
        {
            if (mGebouwModelGuids == null)
                return true;
            if (ItemId == RelatieveLokatieGuid)
                return true;
            return (!mGebouwModelGuids.Contains(ItemId));
        }

        public bool IsInstantieOpbouwGuid(Guid OpbouwId)
        {
            if (mInstantieOpbouwGuids == null)
                return false;
            return mInstantieOpbouwGuids.Contains(OpbouwId);
        }

        public bool IsGebouwModelEigenschapGuid(Guid OpbouwId)
        {
            if (mGebouwModelGuids == null)
                return false;
            return mGebouwModelGuids.Contains(OpbouwId);
        }

        internal void ZetBOTGegevens(string StandaardTaalregel, DhDbKlasseEnum SoortDotVoorEigZoeken)
        {
            // Rejects part-object and undefined types before any field is changed.
            if (mKlasseType != DhDbKlasseType.Bouwobject)
                throw new LorsaLin.DhException("BouwObjectType verwacht");
            mStandaardTaalregel = StandaardTaalregel;
            mSoortDotVoorEigZoeken = SoortDotVoorEigZoeken;
        }

        internal void ZetBOTGebouwModelGuids(DhBasisGuidLijst GMGuids)
        {
            if (mKlasseType != DhDbKlasseType.Bouwobject)
                throw new LorsaLin.DhException("BouwObjectType verwacht");
            mGebouwModelGuids = GMGuids;
        }

        /// <summary>
        /// Overwrites all five DOT fields on each call. The registrations made through AddOpbouw
        /// are left untouched.
        /// </summary>
        internal void ZetDOTGegevens(
                        DhDbDeelobjectType DOType,
                        Guid ItemGuid,
                        Int32 BotIndex,
                        Int32 VolgNr,
                        Int32 DotInBotItemIdVolgNr)
        {
            if (mKlasseType != DhDbKlasseType.Deelobject)
                throw new LorsaLin.DhException("DeelObjectType verwacht");
            mDeelobjectType = DOType;
            mDOItemGuid = ItemGuid;
            mBOTIndex = BotIndex;
            mVolgNrInBOT = VolgNr;
            mDotInBotItemIdVolgNr = DotInBotItemIdVolgNr;
        }

        /// <summary>
        /// Creates the three lists when they are first needed. A BOT index that is already
        /// registered is ignored, so the first Guid and flag stored for it are kept. For example,
        /// calling AddOpbouw(3, A, true) and then AddOpbouw(3, B, false) leaves A and true.
        /// </summary>
        internal void AddOpbouw(int BOTIndex, Guid InstantieOpbouwId, bool MoetMeeInWuid)
        {
            if (mOpbouwBOTs == null)
                mOpbouwBOTs = new List<int>();
            if (mInstantieOpbouwGuids == null)
                mInstantieOpbouwGuids = new List<Guid>();
            if (mMoetMeeMetWuid == null)
                mMoetMeeMetWuid = new List<bool>();
            // Adding to all three lists together, or to none of them, keeps them the same length,
            // which the position-based lookups rely on.
            if (mOpbouwBOTs.IndexOf(BOTIndex) < 0)
            {  // Kijk of de BOT al opgenomen is in de lijst
                mOpbouwBOTs.Add(BOTIndex);
                mInstantieOpbouwGuids.Add(InstantieOpbouwId);
                mMoetMeeMetWuid.Add(MoetMeeInWuid);
            }
        }

    } // einde van de DhDbObjectType class
} // einde van de DorviNo namespace
