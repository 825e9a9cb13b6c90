/*
 * Models one property or requirement item of a building object: its value type, fixed and default
 * values, four range categories, a value calculation method, a dynamic range method, and flags for
 * mandatory input, searchability and display. Most getters first load stored flex data through
 * MaakItemCompleet. When the own field is empty they then resolve the value through the
 * characteristic item, the group characteristic item and the source item. VoerUit and the
 * DynamischBereik getter run the methods. Busy flags stop self-recursion, and a per-item change
 * number compared with the model's change number caches the result. State is persisted as
 * positional binary (Write/Read), as XML (XmlWrite/XmlRead) and as database records whose flex
 * data and range columns hold XML strings.
 */
using System;
using System.Collections;
using LorsaLin;
using DhDbData;
using DhDbData.Info;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DhObject
{
    /// <summary>
    /// With ClassInterfaceType.None, COM generates no class interface for this type, so COM clients
    /// reach it only through the interfaces it implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class DhItemEigenschap : DhItem
    {
        /// <summary>
        /// Used as the element name in XmlWrite and passed to the DhXml read helpers. The flex data
        /// and flex range XML instead use GetType().FullName, which differs from this constant for
        /// a subclass.
        /// </summary>
        private const String mKlasseNaam = "DhObject.DhItemEigenschap";

        //--- De gegevens zelf

        private bool mIsEis;

        /// <summary>
        /// Holds string info per key. ZetInfo only accepts the keys Bron, Verkort and Eenheid, and
        /// DbLeesItemRecord fills those same keys from the item record. A key missing here is
        /// looked up through the source chain by GeefInfo.
        /// </summary>
        private DhStringMappings mInfo;

        /// <summary>
        /// Own value calculation method. Null means the Methode getter looks it up in the
        /// characteristic, group characteristic and source items. When set, its Ouder points back
        /// to this item.
        /// </summary>
        private DhMethode mMethode;

        /// <summary>
        /// DhOnbepaald is the marker for "not set here". The WaardeType getter then falls back to
        /// the source item.
        /// </summary>
        private eItemWaardeType mWaardeType;       // Default = eItemWaardeType.Onbekend

        private Object mForfaitaireWaarde;      // Default = null
        private Object mDefaultWaarde;          // Default = null

        /// <summary>
        /// Own ranges per category. Each assigned range gets this item as Ouder, and the setters
        /// clear Ouder on the range they replace, so a range object belongs to one item at a time.
        /// </summary>
        private DhBereik mAbsoluutBereik;
        private DhBereik mBouwkundigBereik;
        private DhBereik mCourantBereik;
        /// <summary>
        /// Only the calculated or explicitly set dynamic range. Binary Write, XmlWrite and the flex
        /// range column leave it out, so after any load it starts as null.
        /// </summary>
        private DhBereik mDynamischBereik;
        /// <summary>
        /// DhOnbepaald here means the status is inherited. The DynamischBereikStatus getter then
        /// walks the chain and ends at DhVast.
        /// </summary>
        private eItemWaardeStatus mDynamischBereikStatus; // Default = eItemWaardeStatus.Onbekend
        private DhMethode mDynamischBereikMethode; // Default = null
        /// <summary>
        /// Static and shared by every item in the process. Setting it to false makes each VoerUit
        /// call run its method, whatever the change numbers say.
        /// </summary>
        public static bool ItemEigenschapCache { get; set; } = true;

        private DhItemClassificatie mClassificatie;   // Default = null

        private bool mVerplichteInvoer;
        private bool mVerplichtOverrulebaar;
        private bool mZoekbaar;
        private bool mZoekbaarOverrulebaar;
        private bool mAltijdTonen;

        /// <summary>
        /// Read from and written to its own database column and stored in the binary format.
        /// XmlWrite does not write it and XmlRead does not read it.
        /// </summary>
        private string mMeetFlexData;

        // Waarden necessair voor het evalueren van methodes
        private DhBasisVariabelen               mLaatsteWaarden;
        /// <summary>
        /// Filled by the method's VoerUit through a ref parameter and exposed by
        /// GebruikteReferentiesInRecept. It is cleared whenever the method is replaced, and after a
        /// test run or any load.
        /// </summary>
        private DhAbsoluteReferentieLijst       mGebruikteReferentiesInRecept;
        /// <summary>
        /// Remembered inputs of the dynamic range method, passed by ref to its VoerUit. Changing
        /// the range method or calling ResetMethodeCache clears them.
        /// </summary>
        private DhBasisVariabelen               mLaatsteBereikWaarden;
        /// <summary>
        /// True only while VoerUit runs the value method. A nested request for the same item's
        /// value then fails instead of recursing.
        /// </summary>
        private bool                            mWaardeWordtNuBerekend;
        /// <summary>
        /// Range counterpart of mWaardeWordtNuBerekend, set only inside VoerBereikUit. The two
        /// flags are independent, so a value calculation may still read this item's range.
        /// </summary>
        private bool                            mBereikWordtNuBerekend;
        /// <summary>
        /// Model change number seen at the end of the last VoerUit run. It starts at 0 and
        /// ResetMethodeCache puts it back to 0. VoerUit serves a cached value while it equals
        /// Model.WijzigNummer.
        /// </summary>
        private Int32                           mWijzigNummer;

        /// <summary>
        /// Starts with every own field empty. Each getter therefore resolves through whatever
        /// characteristic or source items the base class links to this item.
        /// </summary>
        public DhItemEigenschap()
        {
            mIsEis = false;

            mForfaitaireWaarde = null;
            mDefaultWaarde = null;
            mWaardeType = eItemWaardeType.DhOnbepaald;

            mInfo = null;

            mAbsoluutBereik = null;
            mBouwkundigBereik = null;
            mCourantBereik = null;
            mDynamischBereik = null;

            mMethode = null;

            mDynamischBereikStatus = eItemWaardeStatus.DhOnbepaald;
            mDynamischBereikMethode = null;

            mClassificatie = null;

            mVerplichteInvoer = false;
            mVerplichtOverrulebaar = false;
            mZoekbaarOverrulebaar = false;
            mZoekbaar = false;
            mAltijdTonen = false;

            mMeetFlexData = String.Empty;

            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mLaatsteBereikWaarden = null;
            mWaardeWordtNuBerekend = false;
            mBereikWordtNuBerekend = false;
        }

        /// <summary>
        /// Deep copy. Ranges and methods are copied and get this item as Ouder. The calculation
        /// caches and busy flags start empty, so the copy always recalculates.
        /// </summary>
        public DhItemEigenschap( DhItemEigenschap Object ) : base( Object )
        {
            // Plain flags and the status are copied as they are. The value objects go through
            // DhWaarde.Copy, and nested objects are rebuilt so the two items share no mutable
            // parts.
            mIsEis = Object.mIsEis;

            // Afhankelijke eigenschap
            mWaardeType = Object.mWaardeType;
            // Copies with the other item's resolved WaardeType, which may come from its source
            // item, not with its raw mWaardeType field.
            mForfaitaireWaarde = DhWaarde.Copy( Object.WaardeType, Object.mForfaitaireWaarde );
            mDefaultWaarde = DhWaarde.Copy( Object.WaardeType, Object.mDefaultWaarde );

            if( Object.mInfo == null )
            {
                mInfo = null;
            }
            else
            {
                mInfo = new DhStringMappings( Object.mInfo);
            }
            if (Object.mAbsoluutBereik == null)
            {
                mAbsoluutBereik = null;
            }
            else
            {
                mAbsoluutBereik = new DhBereik(Object.mAbsoluutBereik);
                // Points the copied range at this item rather than at the item it was copied from,
                // so range code that follows Ouder reaches the copy.
                mAbsoluutBereik.Ouder = this;
            }
            if (Object.mBouwkundigBereik == null)
            {
                mBouwkundigBereik = null;
            }
            else
            {
                mBouwkundigBereik = new DhBereik(Object.mBouwkundigBereik);
                mBouwkundigBereik.Ouder = this;
            }
            if (Object.mCourantBereik == null)
            {
                mCourantBereik = null;
            }
            else
            {
                mCourantBereik = new DhBereik(Object.mCourantBereik);
                mCourantBereik.Ouder = this;
            }
            if (Object.mDynamischBereik == null)
            {
                mDynamischBereik = null;
            }
            else
            {
                mDynamischBereik = new DhBereik(Object.mDynamischBereik);
                mDynamischBereik.Ouder = this;
            }
            // The raw status is copied, including DhOnbepaald, so the copy keeps inheriting its
            // status the same way.
            mDynamischBereikStatus = Object.mDynamischBereikStatus;
            if (Object.mDynamischBereikMethode == null)
            {
                mDynamischBereikMethode = null;
            }
            else
            {
                // Copy() is virtual, so the result keeps the concrete method class. Its Ouder is
                // then redirected to this new item.
                mDynamischBereikMethode = Object.mDynamischBereikMethode.Copy() as DhMethode;
                mDynamischBereikMethode.Ouder = this;
            }

            if (Object.mMethode == null)
            {
                mMethode = null;
            }
            else
            {
                mMethode = Object.mMethode.Copy() as DhMethode;
                mMethode.Ouder = this;
            }
            if (Object.mClassificatie == null)
            {
                mClassificatie = null;
            }
            else
            {
                // The classification is copied by value and gets no Ouder, unlike ranges and
                // methods.
                mClassificatie = new DhItemClassificatie(Object.mClassificatie);
            }

            mVerplichteInvoer = Object.mVerplichteInvoer;
            mVerplichtOverrulebaar = Object.mVerplichtOverrulebaar;
            mZoekbaar = Object.mZoekbaar;
            mZoekbaarOverrulebaar = Object.mZoekbaarOverrulebaar;
            mAltijdTonen = Object.mAltijdTonen;

            mMeetFlexData = Object.mMeetFlexData;

            // Cached inputs, references and busy flags are not carried over, so the first VoerUit
            // on the copy runs its method. mWijzigNummer keeps its default 0, which normally
            // differs from the model number.
            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mLaatsteBereikWaarden = null;
            mWaardeWordtNuBerekend = false;
            mBereikWordtNuBerekend = false;
        }

        /// <summary>
        /// Same empty state as the parameterless constructor, but with a given ObjectId passed to
        /// the base. MaakAfhankelijkItem uses this to give a dependent item the same id.
        /// </summary>
        public DhItemEigenschap(Guid ItemId ) : base( ItemId )
        {
            mIsEis = false;
            
            mForfaitaireWaarde = null;
            mDefaultWaarde = null;
            mInfo = null;
            mWaardeType = eItemWaardeType.DhOnbepaald;
            mAbsoluutBereik = null;
            mBouwkundigBereik = null;
            mCourantBereik = null;
            mDynamischBereik = null;
            mDynamischBereikStatus = eItemWaardeStatus.DhOnbepaald;
            mDynamischBereikMethode = null;
            mClassificatie = null;
            mMethode = null;

            mVerplichteInvoer = false;
            mVerplichtOverrulebaar = false;
            mZoekbaarOverrulebaar = false;
            mZoekbaar = false;
            mAltijdTonen = false;

            mMeetFlexData = String.Empty;
            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mWaardeWordtNuBerekend = false;
            mBereikWordtNuBerekend = false;
        }
        // Deze constructor wordt alleen gebruikt voor het initialiseren van ItemContainers met generieke 
        //     eigenschappen, dat gebeurt bij het bouwen van DhDbObjecten.
        // Clonen van objecten gebeurt via BouwObjectId, DbObjectId of via een regel in de CUF.
        // Daarom wordt de constructor als niet-publiek bestempeld.
        private DhItemEigenschap( DhItem Item )
        {
            // ObjectId is set before the base context is copied. base.ContextReplace is called
            // explicitly because this class's own ContextReplace throws unless it gets a
            // DhItemEigenschap, and Item may be any DhItem.
            ObjectId = Item.ObjectId;
            base.ContextReplace( Item );
            mIsEis = false;

            mWaardeType = eItemWaardeType.DhOnbepaald;
            mDynamischBereikStatus = eItemWaardeStatus.DhOnbepaald;
            mDynamischBereikMethode = null;

            mMethode = null;

            mVerplichteInvoer = false;
            mVerplichtOverrulebaar = false;
            mZoekbaarOverrulebaar = false;
            mZoekbaar = false;
            mAltijdTonen = false;

            mMeetFlexData = String.Empty;
            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mLaatsteBereikWaarden = null;
            mWaardeWordtNuBerekend = false;
            mBereikWordtNuBerekend = false;
        }

        //*************
        // PUBLIC:
        #region Public functions

        //----------------
        // Object properties
        public override String KlasseAfbeeldNaam
        {
            get
            {
                if (mIsEis)
                {
                    return "Eis";
                }
                else
                {
                    return "Eigenschap";
                }
            }
        }

        /// <summary>
        /// Besides the label in KlasseAfbeeldNaam, this flag picks DhDbItemType.Eis or Eigenschap.
        /// Dependent items made by MaakAfhankelijkItem copy it.
        /// </summary>
        public bool IsEis
        {
            get
            {
                return mIsEis;
            }
            set
            {
                mIsEis = value;
            }
        }

        public override eItemWaardeType WaardeType
        {
            get
            {
                // Only the source item is consulted for the type, not the characteristic items.
                // For example, an own DhOnbepaald with a source of type DhInt reports DhInt.
                if (mWaardeType == eItemWaardeType.DhOnbepaald)
                {
                    if (BronItem != null)
                    {
                        return BronItem.WaardeType;
                    }
                }
                return mWaardeType;
            }
            set
            {
                // Setting DhOnbepaald turns inheritance from the source item back on.
                mWaardeType = value;
            }
        }

        /// <summary>
        /// A null field means the value is inherited. Null cannot be stored as an explicit fixed
        /// value; it always falls through to the chain.
        /// </summary>
        public override Object ForfaitaireWaarde
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    // Loading flex data first matters because VanFlexData assigns
                    // mForfaitaireWaarde from stored XML and would otherwise replace what is read
                    // or written here.
                    MaakItemCompleet();
                }
                if (mForfaitaireWaarde == null)
                {
                    if (KenmerkItem != null)
                    {
                        DhItemEigenschap ZijnKenmerk = KenmerkItem as DhItemEigenschap;
                        // HeeftEigenForfaitaireWaarde returns true for an item without a source.
                        // So a characteristic item at the top of its own chain ends the search
                        // here even when its field is null, and the group characteristic and
                        // source items are not consulted.
                        if (ZijnKenmerk.HeeftEigenForfaitaireWaarde)
                        {
                            return ZijnKenmerk.ForfaitaireWaarde;
                        }
                    }
                    if (GroepsKenmerkItem != null)
                    {
                        DhItemEigenschap ZijnGroepsKenmerk = GroepsKenmerkItem as DhItemEigenschap;
                        if (ZijnGroepsKenmerk.HeeftEigenForfaitaireWaarde)
                        {
                            return ZijnGroepsKenmerk.ForfaitaireWaarde;
                        }
                    }
                    if (BronItem != null)
                    {
                        return BronItem.ForfaitaireWaarde;
                    }
                }
                return mForfaitaireWaarde;
            }
            set
            {
                // The flex data is loaded before assigning so that a later load cannot overwrite
                // the new value with the stored one.
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                mForfaitaireWaarde = value;
            }
        }

        /// <summary>
        /// Besides the inheritance chain, the getter clamps the default value into the dynamic
        /// range. For an instance the corrected value is stored and the model change number is
        /// raised, so reading this property can change the item. Use
        /// DefaultWaardeZonderBerekeningen to read without that effect.
        /// </summary>
        public override Object DefaultWaarde
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                Object MijnDefaultWaarde = null;
                if (mDefaultWaarde == null)
                {
                    // Unlike ForfaitaireWaarde, each step here only fills a local value. If a
                    // characteristic item gives null, the search still moves on to the group
                    // characteristic item and then the source item.
                    if (KenmerkItem != null)
                    {
                        DhItemEigenschap ZijnKenmerk = KenmerkItem as DhItemEigenschap;
                        if (ZijnKenmerk.HeeftEigenDefaultWaarde)
                        {
                            MijnDefaultWaarde = ZijnKenmerk.DefaultWaarde;
                        }
                    }
                    if (GroepsKenmerkItem != null && (MijnDefaultWaarde == null))
                    {
                        DhItemEigenschap ZijnGroepsKenmerk = GroepsKenmerkItem as DhItemEigenschap;
                        if (ZijnGroepsKenmerk.HeeftEigenDefaultWaarde)
                        {
                            MijnDefaultWaarde = ZijnGroepsKenmerk.DefaultWaarde;
                        }
                    }
                    if (BronItem != null && (MijnDefaultWaarde == null))
                    {
                        MijnDefaultWaarde =  BronItem.DefaultWaarde;
                    }
                }
                else
                {
                    MijnDefaultWaarde = mDefaultWaarde;
                }

                // Past de standaardwaarde in het dynamisch bereik?
                if (MijnDefaultWaarde != null)
                {
                    // Reading DynamischBereik may itself run the range method or the value method,
                    // so this getter can start calculations.
                    DhBereik MijnBereik = DynamischBereik;
                    if (MijnBereik != null)
                    {
                        // CorrigeerWaarde gets the resolved WaardeType. The default is only
                        // replaced when DhWaarde.Equals says the corrected value differs, so a
                        // value already inside the range is left as it is.
                        Object Waarde = MijnBereik.CorrigeerWaarde( MijnDefaultWaarde, WaardeType );
                        if (!DhWaarde.Equals(WaardeType, MijnDefaultWaarde, Waarde ) )
                        {
                            MijnDefaultWaarde = Waarde;
                            // Only an instance stores the corrected value. For other object kinds
                            // the correction is returned but not kept, so it is worked out again
                            // on each read.
                            if (DbObject is DhInstantie)
                            {
                                mDefaultWaarde = MijnDefaultWaarde;
                                // Raising the model change number makes every item's mWijzigNummer
                                // stale. After this read, the next VoerUit on any item in the
                                // model recalculates.
                                Model.VerhoogWijzigNummer();
                            }
                        }
                    }
                }
                return MijnDefaultWaarde;
            }
            set
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                // Compares references, not values, so setting an equal but different boxed object
                // still raises the change number.
                if (value != mDefaultWaarde)
                {
                    Model.VerhoogWijzigNummer();
                }
                mDefaultWaarde = value;
            }
        }

        /// <summary>
        /// The same inheritance chain as DefaultWaarde, but without dynamic range correction or
        /// side effects. It is used where reading must not trigger calculations.
        /// </summary>
        internal Object DefaultWaardeZonderBerekeningen
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                Object MijnDefaultWaarde = null;
                if (mDefaultWaarde == null)
                {
                    if (KenmerkItem != null)
                    {
                        DhItemEigenschap ZijnKenmerk = KenmerkItem as DhItemEigenschap;
                        if (ZijnKenmerk.HeeftEigenDefaultWaarde)
                        {
                            MijnDefaultWaarde = ZijnKenmerk.DefaultWaardeZonderBerekeningen;
                        }
                    }
                    if (GroepsKenmerkItem != null && (MijnDefaultWaarde == null))
                    {
                        DhItemEigenschap ZijnGroepsKenmerk = GroepsKenmerkItem as DhItemEigenschap;
                        if (ZijnGroepsKenmerk.HeeftEigenDefaultWaarde)
                        {
                            MijnDefaultWaarde = ZijnGroepsKenmerk.DefaultWaardeZonderBerekeningen;
                        }
                    }
                    if (BronItem != null && (MijnDefaultWaarde == null))
                    {
                        // Goes through the source item's non-calculating variant too, so no item
                        // in the chain corrects its default against a dynamic range.
                        MijnDefaultWaarde = (BronItem as DhItemEigenschap).DefaultWaardeZonderBerekeningen;
                    }
                }
                else
                {
                    MijnDefaultWaarde = mDefaultWaarde;
                }
                return MijnDefaultWaarde;
            }
        }

        /// <summary>
        /// An item without a source item always counts as having its own value, even when the field
        /// is null. This stops the inheritance chain at the top.
        /// </summary>
        public override bool HeeftEigenForfaitaireWaarde
        {
            get
            {
                // The source check comes before the flex data load, so for an item without a
                // source this property never reads the database.
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                return mForfaitaireWaarde != null;
            }
        }

        /// <summary>
        /// Same rule as HeeftEigenForfaitaireWaarde: no source item means true. Otherwise only a
        /// non-null own default counts.
        /// </summary>
        public override bool HeeftEigenDefaultWaarde
        {
            get
            {
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                return mDefaultWaarde != null;
            }
        }

        /// <summary>
        /// Resolves in the same order as the values. A characteristic item counts only when
        /// HeeftEigenAbsoluutBereik is true for it, and the source item is the last fallback.
        /// </summary>
        public override DhBereik AbsoluutBereik
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mAbsoluutBereik == null)
                {
                    if (KenmerkItem != null)
                    {
                        DhItemEigenschap ZijnKenmerk = KenmerkItem as DhItemEigenschap;
                        if (ZijnKenmerk.HeeftEigenAbsoluutBereik)
                        {
                            return ZijnKenmerk.AbsoluutBereik;
                        }
                    }
                    if (GroepsKenmerkItem != null)
                    {
                        DhItemEigenschap ZijnGroepsKenmerk = GroepsKenmerkItem as DhItemEigenschap;
                        if (ZijnGroepsKenmerk.HeeftEigenAbsoluutBereik)
                        {
                            return ZijnGroepsKenmerk.AbsoluutBereik;
                        }
                    }
                    if (BronItem != null)
                    {
                        return (BronItem as DhItemEigenschap).AbsoluutBereik;
                    }
                }
                return mAbsoluutBereik;
            }
            set
            {
                // The old range is detached before the new one is attached, so an item passed null
                // is left with no own range and inherits again.
                if (mAbsoluutBereik != null)
                {
                    mAbsoluutBereik.Ouder = null;
                }
                mAbsoluutBereik = value;
                if (value != null)
                {
                    value.Ouder = this;
                }
            }
        }

        public override DhBereik BouwkundigBereik
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mBouwkundigBereik == null)
                {
                    if (KenmerkItem != null)
                    {
                        // Uses the virtual HeeftEigenBouwkundigBereik of the base type directly,
                        // without a cast to DhItemEigenschap.
                        if (KenmerkItem.HeeftEigenBouwkundigBereik)
                        {
                            return KenmerkItem.BouwkundigBereik;
                        }
                    }
                    if (GroepsKenmerkItem != null )
                    {
                        if (GroepsKenmerkItem.HeeftEigenBouwkundigBereik)
                        {
                            return GroepsKenmerkItem.BouwkundigBereik;
                        }
                    }
                    if (BronItem != null)
                    {
                        return BronItem.BouwkundigBereik;
                    }
                }
                return mBouwkundigBereik;
            }
            set
            {
                if (mBouwkundigBereik != null)
                {
                    mBouwkundigBereik.Ouder = null;
                }
                mBouwkundigBereik = value;
                if (value != null)
                {
                    value.Ouder = this;
                }
            }
        }

        public override DhBereik CourantBereik
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mCourantBereik == null)
                {
                    if (KenmerkItem != null )
                    {
                        if (KenmerkItem.HeeftEigenCourantBereik)
                        {
                            return KenmerkItem.CourantBereik;
                        }
                    }
                    if (GroepsKenmerkItem != null )
                    {
                        if (GroepsKenmerkItem.HeeftEigenCourantBereik)
                        {
                            return GroepsKenmerkItem.CourantBereik;
                        }
                    }
                    if (BronItem != null)
                    {
                        return BronItem.CourantBereik;
                    }
                }
                return mCourantBereik;
            }
            set
            {
                if (mCourantBereik != null)
                {
                    mCourantBereik.Ouder = null;
                }
                mCourantBereik = value;
                if (value != null)
                {
                    value.Ouder = this;
                }
            }
        }

        /// <summary>
        /// When the status says a calculation is needed, the range is calculated here. Without its
        /// own range method the work is handed to the item that owns the value method or range
        /// method, and only its status is taken over. Note that the status is compared through the
        /// inherited DynamischBereikStatus, not only the own field.
        /// </summary>
        public override DhBereik DynamischBereik
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                // Als het dynamisch bereik niet meer geldig is, moet het opnieuw berekend worden
                bool BerekendBereikNagekeken = false;
                // DynamischBereikStatus is the resolved status. A status inherited from a
                // characteristic or source item can therefore trigger a calculation on this item.
                if (DhWaarde.MoetBerekend( DynamischBereikStatus) )
                {
                    // DynamischBereikMethode is resolved through the chain as well. Null here
                    // means no item in the chain supplies a range method.
                    if (DynamischBereikMethode == null)
                    {
                        DhItem Kandidaat = ZoekWaardeMethodeItem();
                        if (Kandidaat != null)
                        {
                            // Reading the value is done for its side effect: it runs the value
                            // calculation, which can also set the range. The local result is not
                            // used.
                            Object Waarde = Kandidaat.Waarde;
                            // The candidate's value status becomes this item's range status. If
                            // that status no longer asks for a calculation, later reads skip this
                            // branch.
                            mDynamischBereikStatus = Kandidaat.WaardeStatus;
                        }
                        else
                        {
                            Kandidaat = ZoekBereikMethodeItem();
                            if (Kandidaat != null)
                            {
                                // Read for its side effect on the candidate. The local range is
                                // not used; only the candidate's range status is taken over.
                                DhBereik Bereik = Kandidaat.DynamischBereik;
                                mDynamischBereikStatus = Kandidaat.DynamischBereikStatus;
                            }
                        }
                    }
                    else
                    {
                        DhBereik Result = null;
                        DhResultaat Resultaat = null;
                        
                        try
                        {
                            Result = VoerBereikUit(out Resultaat);
                        }
                        catch
                        {
                            // Any exception from the range method is turned into a failed result.
                            // Result stays null, so the branch below marks the range as not
                            // calculable.
                            Resultaat = new DhResultaat
                            {
                                Resultaat = false,
                                Melding = "Onbekende fout tijdens het uitvoeren van een berekening"
                            };
                        }

                        // Both a successful result and a non-null range are needed. A success
                        // without a range counts as a failure.
                        if ( Resultaat.Resultaat && Result != null)
                        {
                            // Assigns through the property setter so the new range gets this item
                            // as Ouder and the old one is detached.
                            DynamischBereik = Result;
                            mDynamischBereikStatus = eItemWaardeStatus.DhBerekend;
                        }
                        else
                        {
                            DynamischBereik = null;
                            // DhOnberekenbaar is stored so the failure is not retried on every
                            // read, provided DhWaarde.MoetBerekend does not treat that status as
                            // needing a calculation.
                            mDynamischBereikStatus = eItemWaardeStatus.DhOnberekenbaar;
                        }
                        // After a calculation, even a failed one, inheritance is skipped. A failed
                        // calculation therefore gives null rather than the range of a
                        // characteristic or source item.
                        BerekendBereikNagekeken = true;
                    }
                }
                // Inheritance order for all value and range getters: characteristic item, then
                // group characteristic item, then source item. The first one that has its own
                // value wins.
                if (!BerekendBereikNagekeken && mDynamischBereik == null )
                {
                    if (KenmerkItem != null )
                    {
                        if (KenmerkItem.HeeftEigenDynamischBereik)
                        {
                            return KenmerkItem.DynamischBereik;
                        }
                    }
                    if (GroepsKenmerkItem != null )
                    {
                        if (GroepsKenmerkItem.HeeftEigenDynamischBereik)
                        {
                            return GroepsKenmerkItem.DynamischBereik;
                        }
                    }
                    if (BronItem != null)
                    {
                        return BronItem.DynamischBereik;
                    }
                }
                return mDynamischBereik;
            }
            set
            {
                // Only the reference and Ouder change here. The status is not touched, so callers
                // that set a range set the status themselves, as the getter does.
                if (mDynamischBereik != null)
                {
                    mDynamischBereik.Ouder = null;
                }
                mDynamischBereik = value;
                if (value != null)
                {
                    value.Ouder = this;
                }
            }
        }

        /// <summary>
        /// The strictest range is the first present category in the order dynamic, current,
        /// structural, absolute, each one resolved through inheritance.
        /// </summary>
        public override DhBereik StrengsteBereik
        {
            get
            {
                // The category is chosen by reading each resolving getter, and
                // GeefBereikInKategorie then reads the chosen one again. For the dynamic range
                // this runs its getter, and any calculation it starts, twice.
                eBereikKategorie Kategorie = StrengsteBereikKategorie;
                if (Kategorie == eBereikKategorie.DhVoldoetNiet)
                {
                    return null;
                }
                else
                {
                    return GeefBereikInKategorie(Kategorie);
                }
            }
        }

        public override bool HeeftEigenBereik
        {
            get
            {
                // Each of the four checks returns true when there is no source item, so an item
                // without a source has its own range by definition, even with all four fields
                // null.
                return HeeftEigenAbsoluutBereik || HeeftEigenBouwkundigBereik || HeeftEigenCourantBereik || HeeftEigenDynamischBereik;
            }
        }

        public override bool HeeftEigenAbsoluutBereik
        {
            get
            {
                // An item at the top of the chain always counts as owning this range, which makes
                // it the end point of the resolution in the getters.
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mAbsoluutBereik == null)
                {
                    return false;
                }
                return true;
            }
        }

        public override bool HeeftEigenBouwkundigBereik
        {
            get
            {
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mBouwkundigBereik == null)
                {
                    return false;
                }
                return true;
            }
        }

        public override bool HeeftEigenCourantBereik
        {
            get
            {
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mCourantBereik == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// An own dynamic range counts only when it is up to date, or when this item has its own
        /// range method to recalculate it.
        /// </summary>
        public override bool HeeftEigenDynamischBereik
        {
            get
            {
                // Example: an item with a source, an own dynamic range, a status that needs a
                // calculation and no own range method returns false. Other items resolving through
                // it then skip its stale range.
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if (mDynamischBereik == null)
                {
                    return false;
                }
                if (!DhWaarde.MoetBerekend(mDynamischBereikStatus))
                {
                    return true;
                }
                return mDynamischBereikMethode != null;
            }
        }

        public override bool IsZelfstandig
        {
            get
            {
                // When the base says no, each listed check still returns true for an item without
                // a source, so only a dependent item can end up not independent.
                if (base.IsZelfstandig)
                {
                    return true;
                }
                return HeeftEigenBereik || HeeftEigenMethode || HeeftEigenDynamischBereikMethode || HeeftEigenForfaitaireWaarde || HeeftEigenDefaultWaarde;
            }
        }

        public override DhItemClassificatie Classificatie
        {
            get
            {
                // Only the source chain is used for the classification; characteristic items are
                // not consulted.
                if ((mClassificatie == null) && (BronItem != null))
                {
                    return (BronItem as DhItemEigenschap).Classificatie;
                }
                else
                {
                    return mClassificatie;
                }
            }
            set
            {
                mClassificatie = value;
            }
        }

        // Methode van instantie is alleen van toepassing als BronItem = null;
        public override DhMethode Methode
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                // The characteristic and group characteristic items are only used when they report
                // their own method. HeeftEigenMethode returns true for an item without a source,
                // so such an item stops the search even without a method.
                if (mMethode == null)
                {
                    if (KenmerkItem != null && KenmerkItem.HeeftEigenMethode)
                    {
                        return KenmerkItem.Methode;
                    }

                    if (GroepsKenmerkItem != null && GroepsKenmerkItem.HeeftEigenMethode)
                    {
                        return GroepsKenmerkItem.Methode;
                    }

                    if (BronItem != null)
                    {
                        return BronItem.Methode;
                    }
                }
                return mMethode;
            }
            // Replacing the method clears the remembered inputs and references. The value is
            // cleared when the method really changes or is removed; setting an equal method keeps
            // the value.
            set
            {
                bool LeegMaken = false;
                // Example: the old method is null and the new one is null, so nothing is flagged.
                // The value is still cleared further down because mMethode ends up null.
                if (mMethode != null || value != null)
                {
                    if (mMethode == null && value != null)
                    {
                        LeegMaken = true;
                    }
                    else if (mMethode != null && value == null)
                    {
                        LeegMaken = true;
                    }
                    else
                    {
                        LeegMaken = !mMethode.Equals(value);
                    }
                }
                mMethode = value;
                if (value != null)
                {
                    // The new method gets this item as Ouder so its evaluation can reach the item.
                    mMethode.Ouder = this;
                }
                mLaatsteWaarden = null;
                mGebruikteReferentiesInRecept = null;
                if (LeegMaken || mMethode == null)
                {
                    // Goes through the Waarde property, not a field, so whatever the base setter
                    // does on a value change also happens here.
                    Waarde = null;
                }
            }
        }

        // De status waarbinnen de dynamisch bereikmethode terugkeert is alleen van toepassing als BronItem = null;
        public override eItemWaardeStatus DynamischBereikStatus
        {
            // Onbekend means the status is not set here and is inherited. At the end of the chain
            // it counts as OK, so no calculation is needed.
            get
            {
                if (mDynamischBereikStatus == eItemWaardeStatus.DhOnbepaald)
                {
                    // The chain follows HeeftEigenDynamischBereik, which looks at range presence,
                    // not at whether those items have a status of their own.
                    if (KenmerkItem != null && KenmerkItem.HeeftEigenDynamischBereik)
                    {
                        return KenmerkItem.DynamischBereikStatus;
                    }
                    if (GroepsKenmerkItem != null && GroepsKenmerkItem.HeeftEigenDynamischBereik)
                    {
                        return GroepsKenmerkItem.DynamischBereikStatus;
                    }
                    if (BronItem != null)
                    {
                        return BronItem.DynamischBereikStatus;
                    }
                    // A status not set anywhere in the chain counts as fixed, so no calculation is
                    // started for it.
                    return eItemWaardeStatus.DhVast;
                }
                return mDynamischBereikStatus;
            }
            set
            {
                mDynamischBereikStatus = value;
            }
        }

        // Methode van instantie is alleen van toepassing als BronItem = null;
        public override DhMethode DynamischBereikMethode
        {
            get
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                // Resolves like the value method: characteristic item, then group characteristic
                // item, then source item. A step is only used when that item reports its own range
                // method.
                if (mDynamischBereikMethode == null)
                {
                    if (KenmerkItem != null)
                    {
                        DhItemEigenschap ZijnKenmerk = KenmerkItem as DhItemEigenschap;
                        if (ZijnKenmerk.HeeftEigenDynamischBereikMethode)
                        {
                            return ZijnKenmerk.DynamischBereikMethode;
                        }
                    }
                    if (GroepsKenmerkItem != null)
                    {
                        DhItemEigenschap ZijnGroepsKenmerk = GroepsKenmerkItem as DhItemEigenschap;
                        if (ZijnGroepsKenmerk.HeeftEigenDynamischBereikMethode)
                        {
                            return ZijnGroepsKenmerk.DynamischBereikMethode;
                        }
                    }
                    if (BronItem != null)
                    {
                        return BronItem.DynamischBereikMethode;
                    }
                }
                return mDynamischBereikMethode;
            }
            // The dynamic range is cleared only when the method is removed. A changed method keeps
            // the old range until the status asks for a new calculation.
            set
            {
                bool LeegMaken = false;
                if (mDynamischBereikMethode != null || value != null)
                {
                    if (mDynamischBereikMethode == null && value != null)
                    {
                        LeegMaken = true;
                    }
                    else if (mDynamischBereikMethode != null && value == null)
                    {
                        LeegMaken = true;
                    }
                    else
                    {
                        LeegMaken = !mDynamischBereikMethode.Equals(value);
                    }
                }
                // The outgoing method is detached before the new one is attached, the same
                // ownership rule the range setters keep.
                if (mDynamischBereikMethode != null)
                {
                    mDynamischBereikMethode.Ouder = null;
                }
                mDynamischBereikMethode = value;
                if (value != null)
                {
                    value.Ouder = this;
                }
                // The remembered inputs belong to the previous method. They are cleared even when
                // an equal method is set, so the next range run starts without them.
                mLaatsteBereikWaarden = null;
                // LeegMaken with a null method can only mean a method was removed. Replacing one
                // method with another keeps the range.
                if (LeegMaken && mDynamischBereikMethode == null)
                {
                    DynamischBereik = null;
                }
            }
        }

        // De boolse properties geven aan of er sprake is van een afhankelijke eigenschap of niet
        public override bool HeeftEigenMethode
        {
            get
            {
                // Without a source item the item always counts as having its own method, even with
                // mMethode null. The Methode getter relies on this to stop at the top of the
                // chain.
                if( BronItem == null )
                {
                    return true;
                }
                if( !FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                if( mMethode == null )
                {
                    return false;
                }
                return true;
            }
        }

        public  bool HeeftEigenDynamischBereikMethode
        {
            get
            {
                if (BronItem == null)
                {
                    return true;
                }
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                return mDynamischBereikMethode != null;
            }
        }

        /// <summary>
        /// The mandatory flag can only be set on a source item, or where the source allows
        /// overruling. In other cases the source value is used and the setter throws.
        /// </summary>
        public override bool VerplichteInvoer
        {
            get
            {
                // VerplichtOverrulebaar is read from the top of the source chain. Example: if the
                // source allows overruling, this item's own flag is returned; if not, the source's
                // flag is.
                if (VerplichtOverrulebaar || (BronItem == null))
                {
                    return mVerplichteInvoer;
                }
                else
                {
                    return (BronItem as DhItemEigenschap).VerplichteInvoer;
                }

            }
            set
            {
                if (VerplichtOverrulebaar || (BronItem == null))
                {
                    mVerplichteInvoer = value;
                }
                else
                {
                    // Throws instead of ignoring the value, so callers have to check
                    // VerplichtOverrulebaar or the absence of a source item first.
                    throw new DhException("Verplichte invoer van item kan niet gezet worden");
                }
            }
        }

        public override bool VerplichtOverrulebaar
        {
            get
            {
                if (BronItem == null)
                {
                    return mVerplichtOverrulebaar;
                }
                else
                {
                    // The flag is taken from the source item and not from this item's field, so
                    // the overrule right is decided where the source chain ends.
                    return BronItem.VerplichtOverrulebaar;
                }

            }
            set
            {
                if (BronItem == null)
                {
                    mVerplichtOverrulebaar = value;
                }
                else
                {
                    throw new DhException("Verplicht overrulebaar van item kan niet gezet worden");
                }
            }
        }

        public override bool Zoekbaar
        {
            get
            {
                // Als het item een DhKnijpFilter is, dan is het zonder menselijk ingrijpen Zoekbaar
                if (DbObject is DhKnijpFilter)
                {
                    // For a DhKnijpFilter object the item is searchable as soon as it holds any
                    // own value, method, range or default, whatever the flag says.
                    if (HeeftEigenWaarde || HeeftEigenMethode || HeeftEigenBereik || HeeftEigenDefaultWaarde)
                    {
                        return true;
                    }
                }

                if (ZoekbaarOverrulebaar || (BronItem == null))
                {
                    return mZoekbaar;
                }
                else
                {
                    // Without the overrule right the source item decides searchability, including
                    // its own DhKnijpFilter rule.
                    return BronItem.Zoekbaar;
                }

            }
            set
            {
                if (ZoekbaarOverrulebaar || (BronItem == null))
                {
                    mZoekbaar = value;
                }
                else
                {
                    // Same rule as the mandatory flag: only items without a source, or where the
                    // source allows overruling, may change searchability.
                    throw new DhException("Zoekbaarheid van item kan niet gezet worden");
                }
            }
        }

        public override bool ZoekbaarOverrulebaar
        {
            get
            {
                if (BronItem == null)
                {
                    return mZoekbaarOverrulebaar;
                }
                else
                {
                    return BronItem.ZoekbaarOverrulebaar;
                }

            }
            set
            {
                if (BronItem == null)
                {
                    mZoekbaarOverrulebaar = value;
                }
                else
                {
                    throw new DhException("ZoekbaarOverrulebaar van item kan niet gezet worden");
                }
            }
        }

        public override bool AltijdTonen
        {
            get
            {
                // Not inherited. Each item keeps its own display flag, which MaakAfhankelijkItem
                // copies explicitly.
                return mAltijdTonen;
            }
            set
            {
                mAltijdTonen = value;
            }
        }
        public override DhDbItemType DbItemType
        {
            get
            {
                if (mIsEis)
                {
                    return DhDbItemType.Eis;
                }
                else
                {
                    return DhDbItemType.Eigenschap;
                }
            }
        }

        public override bool OvernemenInBouwObject
        {
            get
            {
                return true;
            }
        }
        public String MeetFlexData
        {
            get
            {
                // Loaded lazily with the rest of the flex data, because MaakItemCompleet reads
                // this column from the same database record.
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                return mMeetFlexData;
            }
            set
            {
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }
                mMeetFlexData = value;
            }
        }

        /// <summary>
        /// Gives the references the last VoerUit run reported. It is null before any run and after
        /// the method changes or a test run.
        /// </summary>
        public DhAbsoluteReferentieLijst GebruikteReferentiesInRecept { get { return mGebruikteReferentiesInRecept; } }

        public Boolean WaardeWordtNuBerekend
        {
            get
            {
                return mWaardeWordtNuBerekend;
            }
        }

        public bool BereikWordtNuBerekend
        {
            get
            {
                return mBereikWordtNuBerekend;
            }
        }

        /// <summary>
        /// Compares only own fields, not inherited values. Objects of another type go straight to
        /// the base comparison.
        /// </summary>
        public override Boolean Equals( LorsaLin.IDhBasisObject PA )
        {
            if (PA is DhItemEigenschap)
            {
                DhItemEigenschap Ander = PA as DhItemEigenschap;

                // Controleren of het even is
                if (mIsEis != Ander.mIsEis)
                {
                    return false;
                }
                if (mWaardeType != Ander.mWaardeType)
                {
                    return false;
                }
                if (mVerplichteInvoer != Ander.mVerplichteInvoer)
                {
                    return false;
                }
                if (mVerplichtOverrulebaar != Ander.mVerplichtOverrulebaar)
                {
                    return false;
                }
                if (mZoekbaar != Ander.mZoekbaar)
                {
                    return false;
                }
                if (mZoekbaarOverrulebaar != Ander.mZoekbaarOverrulebaar)
                {
                    return false;
                }
                if (mAltijdTonen != Ander.mAltijdTonen)
                {
                    return false;
                }

                // Only this item's flex data is loaded before the value fields are compared. The
                // other item's raw fields are used as they are.
                if (!FlexDataGelezen)
                {
                    MaakItemCompleet();
                }

                // Both value comparisons use this item's resolved WaardeType for the two items.
                if (!DhWaarde.Equals(WaardeType, mForfaitaireWaarde, Ander.mForfaitaireWaarde))
                {
                    return false;
                }

                if (!DhWaarde.Equals(WaardeType, mDefaultWaarde, Ander.mDefaultWaarde))
                {
                    return false;
                }

                if (mInfo != null || Ander.mInfo != null)
                {
                    if (mInfo == null || Ander.mInfo == null)
                    {
                        return false;
                    }
                    if (!mInfo.Equals(Ander.mInfo))
                    {
                        return false;
                    }
                }

                if (mAbsoluutBereik != null || Ander.mAbsoluutBereik != null)
                {
                    if (mAbsoluutBereik == null || Ander.mAbsoluutBereik == null)
                    {
                        return false;
                    }
                    if( !mAbsoluutBereik.Equals(Ander.mAbsoluutBereik))
                    {
                        return false;
                    }
                }
                if (mBouwkundigBereik != null || Ander.mBouwkundigBereik != null)
                {
                    if (mBouwkundigBereik == null || Ander.mBouwkundigBereik == null)
                    {
                        return false;
                    }
                    if( !mBouwkundigBereik.Equals(Ander.mBouwkundigBereik))
                    {
                        return false;
                    }
                }
                if (mCourantBereik != null || Ander.mCourantBereik != null)
                {
                    if (mCourantBereik == null || Ander.mCourantBereik == null)
                    {
                        return false;
                    }
                    if( !mCourantBereik.Equals(Ander.mCourantBereik))
                    {
                        return false;
                    }
                }
                if (mDynamischBereik != null || Ander.mDynamischBereik != null)
                {
                    if (mDynamischBereik == null || Ander.mDynamischBereik == null)
                    {
                        return false;
                    }
                    if( !mDynamischBereik.Equals( Ander.mDynamischBereik ) )
                    {
                        return false;
                    }
                }
                // The raw status is compared, so an item inheriting its status (DhOnbepaald)
                // differs from one holding the same status explicitly.
                if (Ander.mDynamischBereikStatus != mDynamischBereikStatus)
                {
                    return false;
                }
                if (mClassificatie != null || Ander.mClassificatie != null)
                {
                    if (mClassificatie == null || Ander.mClassificatie == null)
                    {
                        return false;
                    }
                    if (!mClassificatie.Equals(Ander.mClassificatie))
                    {
                        return false;
                    }
                }

                if (mDynamischBereikMethode != null || Ander.mDynamischBereikMethode != null)
                {
                    if (mDynamischBereikMethode == null || Ander.mDynamischBereikMethode == null)
                    {
                        return false;
                    }
                    if (!mDynamischBereikMethode.Equals(Ander.mDynamischBereikMethode))
                    {
                        return false;
                    }
                }
                // Compares with the other item's property, which may load that item's flex data
                // first.
                if (mMeetFlexData != Ander.MeetFlexData)
                {
                    return false;
                }
                if (mMethode != null || Ander.mMethode != null)
                {
                    if (mMethode == null || Ander.mMethode == null)
                    {
                        return false;
                    }
                    if (!mMethode.Equals(Ander.mMethode))
                    {
                        return false;
                    }
                }
            }
            // Also reached when PA is not a DhItemEigenschap, so the base decides alone for other
            // item types.
            return base.Equals( PA );
        }

        // Virtuele functies for DbObjectIds
        public override IDhBasisObject Copy()
        {
            // A deep copy through the copy constructor. The calculation state of the copy starts
            // empty.
            return new DhItemEigenschap(this);
        }

        // Virtuele functies for DbObjectIds
        public override Boolean ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (!(Obj is DhItemEigenschap))
            {
                // Unlike Equals, another item type is treated as a call error and throws.
                throw new DhException("Illegale aanroep van DhItemEigenschap.ContextEquals");
            }
            DhItemEigenschap Andere = Obj as DhItemEigenschap;

            // Controleren of het even is
            if (mIsEis != Andere.mIsEis)
            {
                return false;
            }

            // The four own ranges and the dynamic range status are not part of this comparison;
            // the methods are compared with ContextEquals instead of Equals.
            if (mWaardeType != Andere.mWaardeType)
            {
                return false;
            }
            if (mVerplichteInvoer != Andere.mVerplichteInvoer)
            {
                return false;
            }
            if (mVerplichtOverrulebaar != Andere.mVerplichtOverrulebaar)
            {
                return false;
            }
            if (mZoekbaar != Andere.mZoekbaar)
            {
                return false;
            }
            if (mZoekbaarOverrulebaar != Andere.mZoekbaarOverrulebaar)
            {
                return false;
            }
            if (mAltijdTonen != Andere.mAltijdTonen)
            {
                return false;
            }

            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            if (mInfo != null || Andere.mInfo != null)
            {
                if (mInfo == null || Andere.mInfo == null)
                {
                    return false;
                }
                if (!mInfo.ContextEquals( Andere.mInfo ) )
                {
                    return false;
                }
            }
            if (!DhWaarde.Equals(WaardeType, mForfaitaireWaarde, Andere.mForfaitaireWaarde))
            {
                return false;
            }
            if (!DhWaarde.Equals(WaardeType, mDefaultWaarde, Andere.mDefaultWaarde))
            {
                return false;
            }

            if (mDynamischBereikMethode != null || Andere.mDynamischBereikMethode != null)
            {
                if (mDynamischBereikMethode == null || Andere.mDynamischBereikMethode == null)
                {
                    return false;
                }
                // Different concrete method classes are unequal before a class-specific
                // ContextEquals is asked to compare them.
                if (mDynamischBereikMethode.GetType().FullName != Andere.mDynamischBereikMethode.GetType().FullName)
                {
                    return false;
                }
                if (!mDynamischBereikMethode.ContextEquals( Andere.mDynamischBereikMethode ))
                {
                    return false;
                }
            }
            if (mClassificatie != null || Andere.mClassificatie != null)
            {
                if (mClassificatie == null || Andere.mClassificatie == null)
                {
                    return false;
                }
                if (!mClassificatie.Equals(Andere.mClassificatie))
                {
                    return false;
                }
            }
            if (mMeetFlexData != Andere.MeetFlexData)
            {
                return false;
            }
            if (mMethode != null || Andere.mMethode != null)
            {
                if (mMethode == null || Andere.mMethode == null)
                {
                    return false;
                }
                if (mMethode.GetType().FullName != Andere.mMethode.GetType().FullName)
                {
                    return false;
                }
                if (!mMethode.ContextEquals(Andere.mMethode))
                {
                    return false;
                }
            }
            return base.ContextEquals(Obj);
        }


        // Virtuele functies for DbObjectIds
        public override IDhBasisObject ContextCopy()
        {
            // The private constructor takes the base context copy, so the base part is copied
            // before this class's fields.
            DhItemEigenschap Object = new DhItemEigenschap( base.ContextCopy() as DhItem );

            Object.mWaardeType = mWaardeType;
            Object.mIsEis = mIsEis;
            // The value objects are copied through DhWaarde, using this item's resolved
            // WaardeType.
            Object.mForfaitaireWaarde = DhWaarde.Copy( WaardeType, mForfaitaireWaarde );
            Object.mDefaultWaarde = DhWaarde.Copy(WaardeType, mDefaultWaarde);

            if (mInfo != null)
            {
                Object.mInfo = mInfo.ContextCopy() as DhStringMappings;
            }
            // The four range references are taken over, not copied, so the copy and this item
            // share the same range objects, whose Ouder still points here.
            Object.mAbsoluutBereik = mAbsoluutBereik;
            Object.mBouwkundigBereik = mBouwkundigBereik;
            Object.mCourantBereik = mCourantBereik;
            Object.mDynamischBereik = mDynamischBereik;

            if (mMethode != null)
            {
                // The Methode property is read only when an own method exists, so the copy holds a
                // context copy of this item's own method, with the copy as Ouder.
                Object.mMethode = Methode.ContextCopy() as DhMethode;
                Object.mMethode.Ouder = Object;
            }
            Object.mDynamischBereikStatus = mDynamischBereikStatus;
            if (mDynamischBereikMethode != null)
            {
                Object.mDynamischBereikMethode = DynamischBereikMethode.ContextCopy() as DhMethode;
                Object.mDynamischBereikMethode.Ouder = Object;
            }

            if (mClassificatie != null)
            {
                // Copied with Copy, not ContextCopy, the same as the Equals-based comparison used
                // for the classification in ContextEquals.
                Object.mClassificatie = mClassificatie.Copy() as DhItemClassificatie;
            }

            Object.mVerplichteInvoer = mVerplichteInvoer;
            Object.mVerplichtOverrulebaar = mVerplichtOverrulebaar;
            Object.mZoekbaar = mZoekbaar;
            Object.mZoekbaarOverrulebaar = mZoekbaarOverrulebaar;
            Object.mAltijdTonen = mAltijdTonen;

            Object.mMeetFlexData = mMeetFlexData;
            
            // The copy gets the same Ouder as this item, so it sits in the same place in the
            // object tree.
            Object.Ouder = Ouder;
            return Object;
        }

        // Virtuele functies for DbObjectIds
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            if (!(Obj is DhItemEigenschap))
            {
                throw new DhException("Illegale aanroep van DhItemEigenschap.ContextReplace");
            }
            DhItemEigenschap Object = Obj as DhItemEigenschap;

            mWaardeType = Object.mWaardeType;
            // The values are taken over by reference, without DhWaarde.Copy.
            mForfaitaireWaarde = Object.mForfaitaireWaarde;
            mDefaultWaarde = Object.mDefaultWaarde;
            mIsEis = Object.mIsEis;

            if (Object.mInfo == null)
            {
                mInfo = null;
            }
            else
            {
                if (mInfo == null)
                {
                    // Creates an empty mapping with the other side's ObjectId and Ouder, so the
                    // ContextReplace call that follows has an object to fill.
                    mInfo = new DhStringMappings();
                    mInfo.ObjectId = Object.mInfo.ObjectId;
                    mInfo.Ouder = Object.mInfo.Ouder;
                }

                mInfo.ContextReplace(Object.mInfo);
            }
            // The ranges are taken over by reference, so both items then refer to the same range
            // objects.
            mAbsoluutBereik = Object.mAbsoluutBereik;
            mBouwkundigBereik = Object.mBouwkundigBereik;
            mCourantBereik = Object.mCourantBereik;
            mDynamischBereik = Object.mDynamischBereik;

            if (Object.mMethode == null)
            {
                mMethode = null;
            }
            else
            {
                // An existing method is replaced in place, which keeps the object that other code
                // already references. Only a missing one is created as a context copy.
                if (mMethode == null)
                {
                    mMethode = Object.mMethode.ContextCopy() as DhMethode;
                    mMethode.Ouder = this;
                }
                else
                {
                    mMethode.ContextReplace(Object.mMethode);
                }

                // Cleared only when the method is present on the other side. If it was set to null
                // above, the remembered inputs stay as they were.
                mLaatsteWaarden = null;
                mGebruikteReferentiesInRecept = null;
            }
            mDynamischBereikStatus = Object.mDynamischBereikStatus;
            // When either side has no dynamic range method the reference is taken over; otherwise
            // it is replaced in place and the remembered range inputs are cleared.
            if (Object.mDynamischBereikMethode == null || mDynamischBereikMethode == null)
            {
                mDynamischBereikMethode = Object.mDynamischBereikMethode;
            }
            else
            {
                mDynamischBereikMethode.ContextReplace(Object.mDynamischBereikMethode);
                mLaatsteBereikWaarden = null;
            }
            mClassificatie = Object.mClassificatie;

            mVerplichteInvoer = Object.mVerplichteInvoer;
            mVerplichtOverrulebaar = Object.mVerplichtOverrulebaar;
            mZoekbaar = Object.mZoekbaar;
            mZoekbaarOverrulebaar = Object.mZoekbaarOverrulebaar;
            mAltijdTonen = Object.mAltijdTonen;
            mMeetFlexData = Object.mMeetFlexData;

            // Base fields are replaced last, after this class's own state.
            base.ContextReplace(Obj);

        }

        /// <summary>
        /// The binary layout is positional. Each optional part is preceded by a Boolean presence
        /// flag, and methods are preceded by their full type name so Read can create them through
        /// DhRegistratie. Adding or reordering a field requires raising Versie and updating Read in
        /// the same way.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            // Must equal the highest version Read accepts. Read rejects anything outside 1 to 6.
            Int32 Versie = 6;
            Bestand.Write(Versie);
            Bestand.Write(mIsEis);

            Int32 Waarde = (int)mWaardeType;
            Bestand.Write(Waarde);

            // Each optional part is preceded by a presence flag. Read uses the flag to decide
            // whether to read the part or to leave the field null.
            Boolean MeerDanStandaard = mForfaitaireWaarde != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                // The value is written with the resolved WaardeType. Read gets the type back from
                // the stream through an out parameter and discards it.
                DhWaarde.WriteObject(Bestand, WaardeType, mForfaitaireWaarde, false);
            }
            MeerDanStandaard = mDefaultWaarde != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                DhWaarde.WriteObject(Bestand, WaardeType, mDefaultWaarde, false);
            }

            MeerDanStandaard = mInfo != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                mInfo.Write(Bestand);
            }

            MeerDanStandaard = mAbsoluutBereik != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                mAbsoluutBereik.Write(Bestand);
            }
            MeerDanStandaard = mBouwkundigBereik != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                mBouwkundigBereik.Write(Bestand);
            }
            MeerDanStandaard = mCourantBereik != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                mCourantBereik.Write(Bestand);
            }
            // Only the dynamic range status is written; the dynamic range itself is not, so after
            // Read it is null and gets recalculated or inherited.
            Waarde = (int)mDynamischBereikStatus;
            Bestand.Write(Waarde);

            MeerDanStandaard = mDynamischBereikMethode != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                // The class name lets Read create the right method class through
                // DhRegistratie.Maak before calling its Read.
                Bestand.Write(mDynamischBereikMethode.GetType().FullName);
                mDynamischBereikMethode.Write(Bestand);
            }

            MeerDanStandaard = mMethode != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                Bestand.Write(mMethode.GetType().FullName);
                mMethode.Write(Bestand);
            }
            MeerDanStandaard = mClassificatie != null ? true : false;
            Bestand.Write(MeerDanStandaard);
            if (MeerDanStandaard)
            {
                mClassificatie.Write(Bestand);
            }

            // These five flags have no presence flag and must be read back in exactly this order.
            Bestand.Write(mVerplichteInvoer);
            Bestand.Write(mVerplichtOverrulebaar);
            Bestand.Write(mZoekbaar);
            Bestand.Write(mZoekbaarOverrulebaar);
            Bestand.Write(mAltijdTonen);

            Bestand.Write(mMeetFlexData);
            // The base part is written last, and Read reads it last as well.
            base.Write(Bestand);
        }

        /// <summary>
        /// Reads only version 6: every version below 6 throws on the next check, so the branches
        /// for versions 1 to 5 further down are never reached. The field order here must match
        /// Write exactly.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            Int32 Versie = Bestand.ReadInt32();
            // Versions 1 to 5 pass this check but are rejected by the next one, so the only
            // accepted stream version is 6.
            if ((Versie < 1) || (Versie > 6))
            {
                throw new DhException("Illegaal versienummer bij lezen van DhItemEigenschap");
            }

            // Versions below 6 are rejected outright rather than converted, because requirement
            // and property items were stored differently before the IsEis flag existed.
            if (Versie >= 6)
            {
                mIsEis = Bestand.ReadBoolean();
            }
            else
            {
                throw new DhException("Eigenschappen en eisen zijn op een andere manier geïmplementeerd");
            }
            if (Versie >= 1)
            {
                Int32 Waarde = Bestand.ReadInt32();
                // The integer is cast without a range check, so an unknown number is kept as it
                // is.
                mWaardeType = (eItemWaardeType)Waarde;

                mForfaitaireWaarde = null;
                Boolean MeerDanStandaard = Bestand.ReadBoolean();
                if (MeerDanStandaard)
                {
                    eItemWaardeType WType;
                    mForfaitaireWaarde = DhWaarde.ReadObject(Bestand, false, out WType );
                }
                mDefaultWaarde = null;
                MeerDanStandaard = Bestand.ReadBoolean();
                if (MeerDanStandaard)
                {
                    eItemWaardeType WType;
                    mDefaultWaarde = DhWaarde.ReadObject(Bestand, false, out WType);
                }

                mInfo = null;
                MeerDanStandaard = Bestand.ReadBoolean();
                if (MeerDanStandaard)
                {
                    mInfo = new DhStringMappings();
                    mInfo.Read(Bestand);
                }

                MeerDanStandaard = Bestand.ReadBoolean();
                mAbsoluutBereik = null;
                if (MeerDanStandaard)
                {
                    // Each range is created with its category before reading, so the category
                    // comes from the presence slot and not from the stream.
                    mAbsoluutBereik = new DhBereik(eBereikKategorie.DhAbsoluut);
                    mAbsoluutBereik.Ouder = this;
                    mAbsoluutBereik.Read(Bestand);
                }
                MeerDanStandaard = Bestand.ReadBoolean();
                mBouwkundigBereik = null;
                if (MeerDanStandaard)
                {
                    mBouwkundigBereik = new DhBereik(eBereikKategorie.DhBouwkundig);
                    mBouwkundigBereik.Ouder = this;
                    mBouwkundigBereik.Read(Bestand);
                }
                MeerDanStandaard = Bestand.ReadBoolean();
                mCourantBereik = null;
                if (MeerDanStandaard)
                {
                    mCourantBereik = new DhBereik(eBereikKategorie.DhCourant);
                    mCourantBereik.Ouder = this;
                    mCourantBereik.Read(Bestand);
                }
                // The dynamic range is not in the stream, so it starts as null and is recalculated
                // or inherited on first use.
                mDynamischBereik = null;
                Waarde = Bestand.ReadInt32();
                mDynamischBereikStatus = (eItemWaardeStatus)Waarde;

                MeerDanStandaard = Bestand.ReadBoolean();
                mDynamischBereikMethode = null;
                if (MeerDanStandaard)
                {
                    String ClassName = Bestand.ReadString();
                    mDynamischBereikMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mDynamischBereikMethode.Read(Bestand);
                    // The Ouder is set after Read so the method's own Read cannot reset it.
                    mDynamischBereikMethode.Ouder = this;
                }

                MeerDanStandaard = Bestand.ReadBoolean();
                mMethode = null;
                if (MeerDanStandaard)
                {
                    String ClassName = Bestand.ReadString();
                    // Unlike the dynamic range method, this method gets no Ouder set after a
                    // binary read.
                    mMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mMethode.Read(Bestand);
                }
                MeerDanStandaard = Bestand.ReadBoolean();
                mClassificatie = null;
                if (MeerDanStandaard)
                {
                    mClassificatie = new DhItemClassificatie();
                    mClassificatie.Read(Bestand);
                }

            }
            if (Versie >= 4)
            {
                mVerplichteInvoer = Bestand.ReadBoolean();
                mVerplichtOverrulebaar = Bestand.ReadBoolean();
            }
            else
            {
                mVerplichteInvoer = false;
                mVerplichtOverrulebaar = false;
            }
            if (Versie >= 2)
            {
                mZoekbaar = Bestand.ReadBoolean();
            }
            else
            {
                mZoekbaar = false;
            }
            if (Versie >= 4)
            {
                mZoekbaarOverrulebaar = Bestand.ReadBoolean();
            }
            else
            {
                mZoekbaarOverrulebaar = false;
            }
            if (Versie >= 3)
            {
                mAltijdTonen = Bestand.ReadBoolean();
            }
            else
            {
                mAltijdTonen = false;
            }

            // The empty string is the fallback for versions without this field. For the accepted
            // version 6 it is read right below.
            mMeetFlexData = String.Empty;
            if (Versie >= 5)
            {
                mMeetFlexData = Bestand.ReadString();
            }
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }

            // Cached method inputs and references are cleared because they belong to the state
            // that was just replaced.
            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mLaatsteBereikWaarden = null;
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            // Flex data is loaded first so the values, ranges and methods written below are the
            // stored ones and not empty fields.
            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            XmlElement XElem = DhXml.XmlCreateElement(ParentNode, DhItemEigenschap.mKlasseNaam);
            // The XML format has its own version, 5, independent of the binary version 6 and the
            // flex data version 4.
            DhXml.XmlWriteVersion(XElem, 5);

            // The base part becomes the first child element. XmlRead depends on that position.
            base.XmlWrite(XElem);

            DhXml.XmlWriteAttribute(XElem, "Eis", mIsEis);

            Int32 Waarde = (int )mWaardeType;
            DhXml.XmlWriteAttribute(XElem, "ItemWaardeType", Waarde);

            if (mForfaitaireWaarde != null)
            {
                // Values are written with their own type attribute, so XmlRead can read them back
                // without knowing WaardeType.
                DhXml.XmlWriteObject(XElem, "Forfaitair", "FType", mForfaitaireWaarde);
            }
            if (mDefaultWaarde != null)
            {
                DhXml.XmlWriteObject(XElem, "Default", "DType", mDefaultWaarde);
            }
            if (mInfo != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "Info");
                mInfo.XmlWrite(PElem);
            }
            if (mAbsoluutBereik != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "AbsoluutBereik");
                mAbsoluutBereik.XmlWrite(PElem);
            }
            if (mBouwkundigBereik != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "BouwkundigBereik");
                mBouwkundigBereik.XmlWrite(PElem);
            }
            if (mCourantBereik != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "CourantBereik");
                mCourantBereik.XmlWrite(PElem);
            }
            Waarde = (int )mDynamischBereikStatus;
            // The status is written as an integer attribute, while the dynamic range itself is not
            // written.
            DhXml.XmlWriteAttribute(XElem, "DynamischBereikStatus", Waarde);
            if (mDynamischBereikMethode != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "DynamischBereikMethode");
                mDynamischBereikMethode.XmlWrite(PElem);
            }

            DhXml.XmlWriteAttribute(XElem, "Verplicht", mVerplichteInvoer);
            DhXml.XmlWriteAttribute(XElem, "VerplichtOverrulebaar", mVerplichtOverrulebaar);
            DhXml.XmlWriteAttribute(XElem, "Zoekbaar", mZoekbaar);
            DhXml.XmlWriteAttribute(XElem, "ZoekbaarOverrulebaar", mZoekbaarOverrulebaar);
            DhXml.XmlWriteAttribute(XElem, "Toonbaar", mAltijdTonen);

            if (mMethode != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "Methode");
                mMethode.XmlWrite(PElem);
            }
            if (mClassificatie != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "Classificatie");
                mClassificatie.XmlWrite(PElem);
            }
        }

        /// <summary>
        /// The XML version is 5. The base part is read from the first child node before this item's
        /// own attributes, so XmlWrite must keep writing the base element first.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XElem = DhXml.XmlGetElement(Node);
            Int32 Versie = DhXml.XmlReadVersion(XElem, 5, mKlasseNaam);

            if (Versie >= 1)
            {
                // The base part is read from the first child node, the position where XmlWrite
                // puts it.
                base.XmlRead(XElem.ChildNodes[0]);
            }

            if (Versie >= 5)
            {
                mIsEis = DhXml.XmlReadBool(XElem, "Eis", mKlasseNaam);
            }
            else
            {
                throw new DhException("Eigenschappen en eisen zijn op een andere manier geïmplementeerd");
            }
            if (Versie >= 1)
            {
                Int32 Waarde = DhXml.XmlReadInt(XElem, "ItemWaardeType", mKlasseNaam);
                mWaardeType = (eItemWaardeType)Waarde;

                mForfaitaireWaarde = DhXml.XmlReadObject(XElem, "Forfaitair", "FType", mKlasseNaam);
                mDefaultWaarde = DhXml.XmlReadObject(XElem, "Default", "DType", mKlasseNaam);

                // A negative position means the child element is missing; the field then stays
                // null.
                Int32 Pos = DhXml.XmlFindNode(XElem, "Info");
                mInfo = null;
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Info", mKlasseNaam);
                    mInfo = new DhStringMappings();
                    mInfo.XmlRead(PElem.ChildNodes[0] );
                }
                // The absolute, structural and current ranges are read from separate child
                // elements. The dynamic range is not stored in XML and starts as null.
                XmlReadBereikGesplitst(XElem);
                Waarde = DhXml.XmlReadInt(XElem, "DynamischBereikStatus", mKlasseNaam);
                mDynamischBereikStatus = (eItemWaardeStatus)Waarde;
                Pos = DhXml.XmlFindNode(XElem, "DynamischBereikMethode");
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "DynamischBereikMethode", mKlasseNaam);
                    String ClassName = DhXml.XmlGetClassName(PElem.ChildNodes[0]);
                    // The class is created from the name found in the child node, and its Ouder is
                    // set after reading so the result is attached to this item.
                    mDynamischBereikMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mDynamischBereikMethode.XmlRead(PElem.ChildNodes[0]);
                    mDynamischBereikMethode.Ouder = this;
                }
                else
                {
                    mDynamischBereikMethode = null;
                }

                Pos = DhXml.XmlFindNode(XElem, "Methode");

                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Methode", mKlasseNaam);
                    String ClassName = DhXml.XmlGetClassName(PElem.ChildNodes[0]);
                    mMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mMethode.XmlRead(PElem.ChildNodes[0]);
                    mMethode.Ouder = this;
                }
                else
                {
                    mMethode = null;
                }
                Pos = DhXml.XmlFindNode(XElem, "Classificatie");
                mClassificatie = null;
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Classificatie", mKlasseNaam);
                    mClassificatie = new DhItemClassificatie();
                    mClassificatie.XmlRead(PElem.ChildNodes[0]);
                }
            }

            if (Versie >= 4)
            {
                // Attribute names here must match those in XmlWrite, for example "Toonbaar" for
                // mAltijdTonen.
                mVerplichteInvoer = DhXml.XmlReadBool(XElem, "Verplicht", mKlasseNaam);
                mVerplichtOverrulebaar = DhXml.XmlReadBool(XElem, "VerplichtOverrulebaar", mKlasseNaam);
            }
            else
            {
                mVerplichteInvoer = false;
                mVerplichtOverrulebaar = false;
            }
            if (Versie >= 2)
            {
                mZoekbaar = DhXml.XmlReadBool(XElem, "Zoekbaar", mKlasseNaam);
            }
            else
            {
                mZoekbaar = false;
            }
            if (Versie >= 4)
            {
                mZoekbaarOverrulebaar = DhXml.XmlReadBool(XElem, "ZoekbaarOverrulebaar", mKlasseNaam);
            }
            else
            {
                mZoekbaarOverrulebaar = false;
            }
            if (Versie >= 3)
            {
                mAltijdTonen = DhXml.XmlReadBool(XElem, "Toonbaar", mKlasseNaam);
            }
            else
            {
                // For XML versions below 3 AltijdTonen defaults to true, while the binary Read
                // defaults it to false for the same situation.
                mAltijdTonen = true;
            }

            // As after a binary read, method inputs and references of the previous state are
            // cleared.
            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;
            mLaatsteBereikWaarden = null;
        }

        /// <summary>
        /// A key missing here is looked up in the source chain; at the top of the chain the result
        /// is an empty string rather than null.
        /// </summary>
        public override String GeefInfo(String Key)
        {
            // Loaded first because VanFlexData resets mInfo when it reads flex data of version 3
            // or lower.
            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            String Result = null;
            if (mInfo != null)
            {
                Result = mInfo[Key];
            }
            if (Result == null)
            {
                // Example: an item whose own mapping lacks "Verkort" returns the source item's
                // value for that key; if no item in the chain has one, the top item returns "".
                if (BronItem == null)
                {
                    return "";
                }
                return BronItem.GeefInfo(Key);
            }
            return Result;
        }


        /// <summary>
        /// Info may be set only on item containers, and only for the keys Bron, Verkort and
        /// Eenheid.
        /// </summary>
        public override void ZetInfo(String Key, String Info)
        {
            DhDbObject DbObjectVanItem = DbObject;
            // A null DbObject passes this check, so info can be set on an item not yet attached to
            // an object.
            if (DbObjectVanItem != null && !DbObjectVanItem.IsItemContainer)
            {
                throw new DhException("Info mag alleen voor itemcontainers gezet worden");
            }
            if ( ( Key != "Bron" ) && ( Key != "Verkort" ) && ( Key != "Eenheid"))
            {
                throw new DhException("Illegale key in DhItem.ZetInfo");
            }
            // Flex data is loaded before writing, because a later load of old flex data could
            // reset mInfo and drop the new entry.
            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            ZetInfoIntern(Key, Info);
        }

        /// <summary>
        /// Returns the value calculated before, without running the method, as long as the model's
        /// change number has not changed since the last run and ItemEigenschapCache is on. A value
        /// of 0 from ResetMethodeCache forces a recalculation unless the model number is also 0.
        /// </summary>
        public Object VoerUit(out DhResultaat Resultaat)
        {
            // Example: the last run stored change number 17 and the model is still at 17, so the
            // current value comes back without running the method. After any change raises the
            // model to 18, the method runs again.
            if(Model != null && mWijzigNummer == Model.WijzigNummer && ItemEigenschapCache)
            {
                // A cache hit returns a new DhResultaat with default settings, not the result of
                // the earlier run.
                Object Waarde1 = this.WaardeZonderBerekeningen;
                Resultaat = new DhResultaat();
                return Waarde1;
            }

            // Each return after this Push is preceded by a matching Pop, so the stack trace stays
            // balanced on the normal paths.
            DhStackTrace.Push( DhStackTrace.LogFilter.Methoden, "eigenschap", this.Naam, this.ObjectId);

            // The method is resolved through the chain, so a dependent item can run a method
            // defined on a characteristic or source item with itself as the context.
            DhMethode Methode = this.Methode;

            if (Methode == null)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Berekeningsmethode bestaat niet"
                };
                DhStackTrace.Pop(Resultaat, null);
                return null;
            }
            // Guards against a method that, through its references, asks for this same item again.
            // Without it the evaluation would recurse without end.
            if (mWaardeWordtNuBerekend)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Waarde gaat tijdens zijn eigen berekening weer berekend worden"
                };
                DhStackTrace.Pop(Resultaat, null);
                return null;
            }
            // The method starts from the current stored value, passed by ref, so it can keep or
            // update it.
            Object Waarde = WaardeZonderBerekeningen;
            mWaardeWordtNuBerekend = true;
            // The finally block clears the busy flag even when the method throws, otherwise every
            // later calculation of this item would report a recursive call.
            try
            {
                // The remembered inputs and references are passed by ref, so the method can update
                // this item's fields directly.
                Resultaat = Methode.VoerUit(this.DbObject, eRefWaardeIndicatie.WaardeIndicatie, ref Waarde, ref mLaatsteWaarden, ref mGebruikteReferentiesInRecept);
            }
            finally
            {
                mWaardeWordtNuBerekend = false;
            }

            // Controleren of waarde een double is. DhWaarde.WaardeType is dit een integer.
            // Bij evaluatie wordt een int standaard geconverteerd naar een double.
            if (Waarde is double Waarde2 && mWaardeType == eItemWaardeType.DhInt)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties going to the even one:
                // 2.5 becomes 2, 3.5 becomes 4, and 2.4 becomes 2.
                Waarde = Convert.ToInt32(Waarde2);
            }

            // The change number is recorded only after a run, also when it failed, so a failed
            // result is served from the cache too until the model changes.
            if(Model != null)
            {
                mWijzigNummer = Model.WijzigNummer;
            }

            DhStackTrace.Pop(Resultaat, null);
            return Waarde;
        }

        /// <summary>
        /// A test run starts from a null value and does not use the cache or the recursion guard.
        /// Afterwards it throws away the remembered inputs and references, so the next real run
        /// starts fresh.
        /// </summary>
        public Object VoerTestUit(out DhResultaat Resultaat)
        {
            // No change-number check, stack trace entry or busy flag is used, so a test run can
            // also start while a real calculation is busy.
            DhMethode Methode = this.Methode;

            if (Methode == null)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Berekeningsmethode bestaat niet"
                };
                return null;
            }
            Object Waarde = null;
            // The test run gets no remembered inputs or reference list to update, unlike VoerUit.
            Resultaat = Methode.VoerTestUit(this.DbObject, eRefWaardeIndicatie.WaardeIndicatie, ref Waarde);

            // Controleren of waarde een double is. DhWaarde.WaardeType is dit een integer.
            // Bij evaluatie wordt een int standaard geconverteerd naar een double.
            if (Waarde is double d && mWaardeType == eItemWaardeType.DhInt)
            {
                Waarde = Convert.ToInt32( d );
            }

            mLaatsteWaarden = null;
            mGebruikteReferentiesInRecept = null;

            return Waarde;
        }
        
        /// <summary>
        /// Clears the remembered input values of both methods and forces the next VoerUit call to
        /// recalculate.
        /// </summary>
        public void ResetMethodeCache()
        {
            // Clearing the inputs of both methods makes both start from scratch. Setting the
            // number to 0 affects only the value cache, as described above.
            mLaatsteWaarden = null;
            mLaatsteBereikWaarden = null;
            mWijzigNummer =  0;
        }
        
        public DhBereik VoerBereikTestUit(out DhResultaat Resultaat)
        {
            DhMethode Methode = this.DynamischBereikMethode;

            if (Methode == null)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Berekeningsmethode bestaat niet"
                };
                return null;
            }
            // Starts from the own stored range, not from an inherited one.
            Object Waarde = mDynamischBereik;
            Resultaat = Methode.VoerTestUit(this.DbObject, eRefWaardeIndicatie.DynamischBereikIndicatie, ref Waarde);

            // Only the range inputs are cleared. The value method's inputs and references are
            // untouched.
            mLaatsteBereikWaarden = null;

            return Waarde as DhBereik;
        }

        // Bouw bereiken boven elkaar, en kijk of het elkaar compleet overlapt
        public override Boolean IsBereikConsistent()
        {
            // The ranges are stacked from absolute to dynamic, and each present range is checked
            // against the next present one. Example: with only absolute and dynamic present,
            // absolute is checked against dynamic directly. Zero or one range gives true.
            List<DhBereik> Bereiken = new List<DhBereik>();
            if (AbsoluutBereik != null) { Bereiken.Add(AbsoluutBereik); }
            if (BouwkundigBereik != null) { Bereiken.Add(BouwkundigBereik); }
            if (CourantBereik != null) { Bereiken.Add(CourantBereik); }
            // Reading DynamischBereik can start a range or value calculation, so this check is not
            // free of side effects.
            if (DynamischBereik != null) { Bereiken.Add(DynamischBereik); }

            Boolean Resultaat = true;
            for (Int32 BereikNr = 1; BereikNr < Bereiken.Count && Resultaat; BereikNr++)
            {
                Resultaat = Bereiken[BereikNr - 1].VoldoetGeheel(Bereiken[BereikNr]);
            }
            return Resultaat;
        }

        public override Boolean HeeftEigenBereikInKategorie(eBereikKategorie Kategorie)
        {
            // DhVoldoetNiet and any other unlisted category give false.
            switch (Kategorie)
            {
                case eBereikKategorie.DhAbsoluut :
                    return HeeftEigenAbsoluutBereik;
                case eBereikKategorie.DhBouwkundig:
                    return HeeftEigenBouwkundigBereik;
                case eBereikKategorie.DhCourant:
                    return HeeftEigenCourantBereik;
                case eBereikKategorie.DhDynamisch:
                    return HeeftEigenDynamischBereik;
                default:
                    return false;
            }
        }

        public override DhBereik GeefBereikInKategorie(eBereikKategorie Kategorie)
        {
            // Each case uses the resolving getter, so the result may be inherited and, for the
            // dynamic range, freshly calculated.
            switch (Kategorie)
            {
                case eBereikKategorie.DhAbsoluut:
                    return AbsoluutBereik;
                case eBereikKategorie.DhBouwkundig:
                    return BouwkundigBereik;
                case eBereikKategorie.DhCourant:
                    return CourantBereik;
                case eBereikKategorie.DhDynamisch:
                    return DynamischBereik;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike the property setters, this can assign a range to any of the four categories by
        /// value. An unknown category throws without changing anything.
        /// </summary>
        public override void ZetBereikInKategorie(eBereikKategorie Kategorie, DhBereik Bereik)
        {
            switch (Kategorie)
            {
                case eBereikKategorie.DhAbsoluut:
                    // The outgoing range is detached in each case. The new one is attached after
                    // the switch, so passing null simply removes the own range.
                    if (mAbsoluutBereik != null)
                    {
                        mAbsoluutBereik.Ouder = null;
                    }
                    mAbsoluutBereik = Bereik;
                    break;
                case eBereikKategorie.DhBouwkundig:
                    if (mBouwkundigBereik != null)
                    {
                        mBouwkundigBereik.Ouder = null;
                    }
                    mBouwkundigBereik = Bereik;
                    break;
                case eBereikKategorie.DhCourant:
                    if (mCourantBereik != null)
                    {
                        mCourantBereik.Ouder = null;
                    }
                    mCourantBereik = Bereik;
                    break;
                case eBereikKategorie.DhDynamisch:
                    if (mDynamischBereik != null)
                    {
                        mDynamischBereik.Ouder = null;
                    }
                    // Only the range is replaced. The dynamic range status is not changed, unlike
                    // the calculation in the DynamischBereik getter.
                    mDynamischBereik = Bereik;
                    break;
                default:
                    throw new DhException("Bereik kategorie wordt niet ondersteund");
            }
            if (Bereik != null)
            {
                Bereik.Ouder = this;
            }
        }

        /// <summary>
        /// A dependent item keeps the same id and copies only the Eis, display, mandatory and
        /// searchable flags. Everything else is inherited from the source item.
        /// </summary>
        public override DhItem MaakAfhankelijkItem(DhItem ItemBron)
        {
            // The object initializer runs after the constructor, so BronItem is set on a fully
            // initialised item. Values, ranges and methods stay null, which makes them inherited
            // from ItemBron.
            DhItemEigenschap Item = new DhItemEigenschap(this.ObjectId)
            {
                mIsEis = mIsEis,
                BronItem = ItemBron,
                mAltijdTonen = mAltijdTonen,
                mVerplichteInvoer = mVerplichteInvoer,
                mZoekbaar = mZoekbaar
            };
            return Item;
        }

        public override void DbVerwijderRelaties(DhDbObject DbObjectVanItem, Guid DatabaseId)
        {
            // Deletes the property record for the pair of object id and this item's id.
            DhDbEigenschap.Verwijder(DbObjectVanItem.ObjectId, ObjectId, DatabaseId, 0);
        }

        public override bool DbLees(DhDbObject DbObjectVanItem, Guid DatabaseId)
        {
            // Returns false and leaves this item unchanged when the database has no property
            // record for this object and item.
            DhDbInfoEigenschap DbInfoEigenschap = DhDbEigenschap.Lees(DbObjectVanItem.ObjectId, ObjectId, DatabaseId, 0);
            if (DbInfoEigenschap != null)
            {
                Hashtable ItemTabel = null;
                // The model's item table is passed on so the overload can find the item record
                // without a separate database read.
                if (Model != null)
                {
                    ItemTabel = Model.GeefItemTabel();
                }
                DbLees(DbInfoEigenschap.Record, ItemTabel, DbObjectVanItem.IsItemContainer, DatabaseId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// In an item container the item record is read first, from the item table or else from the
        /// database, which then needs a non-empty DatabaseId.
        /// </summary>
        public void DbLees(DhDbEigenschap DbEigenschap, Hashtable ItemTabel, Boolean InItemContainer, Guid DatabaseId)
        {
            // Is InstantieItem en IsItemContainer gelijk, dan moeten we ook rekening houden met het dbitem
            if (InItemContainer)
            {
                DhDbItem DbItem = null;

                if (ItemTabel != null)
                {
                    // The item table is keyed by item ObjectId. A missing entry or missing table
                    // falls back to a database read.
                    DbItem = ItemTabel[ObjectId] as DhDbItem;
                }
                if (DbItem == null)
                {
                    if (DatabaseId == Guid.Empty)
                    {
                        throw new DhException("DatabaseId zou niet leeg mogen zijn in deze situatie");
                    }
                    DbItem = DhDbItem.Lees(ObjectId, DatabaseId, 0).Record;
                }
                // The item record is applied before the property record, so name, type, overrule
                // flags and info come from the shared item first.
                DbLeesItemRecord(DbItem);
            }
            // Als er geen gebruik wordt gemaakt van een itemcontainer, hoef ophalen van het dbitem niet.
            DbLees(DbEigenschap);

            // The classification is always rebuilt from the Discipline column, replacing any
            // earlier one.
            mClassificatie = new DhItemClassificatie(DbEigenschap.Discipline);

            mVerplichteInvoer = DbEigenschap.VerplichteInvoer;
            mZoekbaar = DbEigenschap.Zoekbaar;
            mAltijdTonen = DbEigenschap.AltijdTonen;

            // The range column is read before the flex data, and both come from the same property
            // record.
            VanFlexBereik(DbEigenschap.Bereik);
            VanFlexData(DbEigenschap.FlexData);

            mMeetFlexData = DbEigenschap.MeetFlexData;
        }

        /// <summary>
        /// Reads without the flex parts. They are loaded later by MaakItemCompleet on first access.
        /// </summary>
        public void DbLeesIncompleet(DhDbEigenschap DbEigenschap, DhDbItem DbItem, Boolean InItemContainer )
        {
            if (InItemContainer)
            {
                // The caller supplies the item record; no database lookup happens here, unlike
                // DbLees.
                DbLeesItemRecord(DbItem);
            }
            // Als er geen gebruik wordt gemaakt van een itemcontainer, hoef ophalen van het dbitem niet.
            DbLeesIncompleet(DbEigenschap);

            mClassificatie = new DhItemClassificatie(DbEigenschap.Discipline);

            mVerplichteInvoer = DbEigenschap.VerplichteInvoer;
            mZoekbaar = DbEigenschap.Zoekbaar;
            mAltijdTonen = DbEigenschap.AltijdTonen;
        }

        /// <summary>
        /// Copies the resolved values, including inherited ones, into an item without a source.
        /// Ranges and methods are shared by reference, not copied. Info is taken from the first
        /// item in the source chain that has any.
        /// </summary>
        public override DhItem MaakZelfstandigItem()
        {
            DhItemEigenschap Item = new DhItemEigenschap();
            VulZelfstandigItemIn(Item);
            // These assignments use the resolving getters, so values of characteristic, group
            // characteristic and source items are copied into the new item.
            Item.mForfaitaireWaarde = ForfaitaireWaarde;
            // Reading DefaultWaarde may correct the default against the dynamic range and, on an
            // instance, store the result and raise the model change number.
            Item.mDefaultWaarde = DefaultWaarde;
            Item.mIsEis = mIsEis;
            Item.mAbsoluutBereik = AbsoluutBereik;
            Item.mBouwkundigBereik = BouwkundigBereik;
            Item.mCourantBereik = CourantBereik;
            // Reading DynamischBereik here may start a calculation, and the resulting range object
            // is shared with this item.
            Item.mDynamischBereik = DynamischBereik;
            Item.mDynamischBereikMethode = DynamischBereikMethode;
            Item.mDynamischBereikStatus = DynamischBereikStatus;
            Item.mMethode = Methode;
            Item.mClassificatie = Classificatie;

            Item.mWaardeType = WaardeType;
            Item.mVerplichteInvoer = VerplichteInvoer;
            // Goes through the setter, which works here only because the new item has no source
            // item.
            Item.VerplichtOverrulebaar = VerplichtOverrulebaar;
            Item.mZoekbaar = Zoekbaar;
            Item.mZoekbaarOverrulebaar = ZoekbaarOverrulebaar;
            Item.mAltijdTonen = AltijdTonen;

            DhItemEigenschap ZijnEigenschap = this;
            DhStringMappings ZijnInfo = null;
            // Walks only the source chain, not the characteristic items, and takes the first item
            // whose mInfo is not null. The mapping object is shared, not copied.
            while (ZijnInfo == null && ZijnEigenschap != null)
            {
                ZijnInfo = ZijnEigenschap.mInfo;
                ZijnEigenschap = ZijnEigenschap.BronItem as DhItemEigenschap;
            }
            Item.mInfo = ZijnInfo;
            return Item;
        }

        #endregion


        //*************
        // NIET PUBLIC: 
        #region Protected functions

        protected override void MaakItemCompleet()
        {
            // Reads the property record of this item's object from the model's database. The range
            // column is applied before the flex data, and the base completion runs last.
            DhDbInfoEigenschap DbInfoEigenschap = DhDbEigenschap.Lees(DbObject.ObjectId, ObjectId, Model.DatabaseId, 0);
            VanFlexBereik(DbInfoEigenschap.Record.Bereik);
            VanFlexData(DbInfoEigenschap.Record.FlexData);
            mMeetFlexData = DbInfoEigenschap.Record.MeetFlexData;
            base.MaakItemCompleet();
        }

        /// <summary>
        /// Converts only this item's own state to the database record. The value is cut to 255
        /// characters, so a longer formatted value is stored truncated.
        /// </summary>
        protected DhDbEigenschap NaarDbFormaat()
        {
            DhDbEigenschap DbEigenschap = new DhDbEigenschap();
            DbEigenschap.AlgObjectId = DbObject.ObjectId;
            DbEigenschap.EigenschapItemId = ObjectId;

            eItemWaardeStatus Status;
            // When WaardeEchtOpslaan is false the value column is left at the record's default.
            if (WaardeEchtOpslaan(out Status))
            {
                DbEigenschap.Waarde = DhWaarde.WaardeToString(WaardeType, WaardeZonderBerekeningen, DhCultureInfo.Standaard);
                // Example: a formatted value of 300 characters keeps its first 255; shorter values
                // are stored whole.
                if (DbEigenschap.Waarde.Length > 255)
                {
                    DbEigenschap.Waarde = DbEigenschap.Waarde.Remove(255);
                }
            }
            DbEigenschap.WaardeStatus = StatusNaarDb();

            // Genereer met XML
            if (HeeftFlexData())
            {
                DbEigenschap.FlexData = NaarFlexData();
            }
            else
            {
                // An empty string is stored instead of XML when there is nothing to store.
                // VanFlexBereik treats an empty column as no own ranges.
                DbEigenschap.FlexData = "";
            }

            if (HeeftFlexBereik())
            {
                DbEigenschap.Bereik = NaarFlexBereik();
            }
            else
            {
                DbEigenschap.Bereik = "";
            }

            // Stores only whether the dynamic range must still be calculated, not the exact status
            // value.
            DbEigenschap.DynBereikStatus = DhWaarde.MoetBerekend(mDynamischBereikStatus);

            // The resolving Classificatie, VerplichteInvoer and Zoekbaar getters are used here, so
            // values taken from the source item are written into this record too.
            if (Classificatie != null)
            {
                DbEigenschap.Discipline = Classificatie.NaarDiscipline();
            }

            DbEigenschap.AltijdTonen = mAltijdTonen;
            DbEigenschap.VerplichteInvoer = VerplichteInvoer;
            DbEigenschap.Zoekbaar = Zoekbaar;

            DbEigenschap.MeetFlexData = MeetFlexData;
            return DbEigenschap;
        }

        /// <summary>
        /// Flex data is written when the base has some, or when this item holds its own fixed
        /// value, default value, method or dynamic range method. Inherited values do not count.
        /// </summary>
        protected override bool HeeftFlexData()
        {
            if (base.HeeftFlexData())
            {
                return true;
            }
            // Only own fields count, so an item that inherits everything is stored without flex
            // data.
            return this.mForfaitaireWaarde != null || this.mDefaultWaarde != null
                    || mMethode != null || mDynamischBereikMethode != null;
        }

        private String NaarFlexData()
        {
            XmlDocument XMLDocument = new XmlDocument();
            XmlElement XElem = DhXml.XmlCreateElement(XMLDocument, this.GetType().FullName);
            // Version 4 is the highest VanFlexData reads. In this version ranges are kept out of
            // the flex data.
            DhXml.XmlWriteVersion(XElem, 4);
            this.NaarFlexData(XElem);
            return XMLDocument.InnerXml;
        }

        protected override void NaarFlexData(XmlNode XElem)
        {
            // The base writes its part into the same element first, matching the order in which
            // VanFlexData reads.
            base.NaarFlexData(XElem);
            if (mForfaitaireWaarde != null)
            {
                DhXml.XmlWriteObject(XElem, "Forfaitair", "FType", mForfaitaireWaarde);
            }
            if (mDefaultWaarde != null)
            {
                DhXml.XmlWriteObject(XElem, "Default", "DType", mDefaultWaarde);
            }
            if (mDynamischBereikMethode != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "DynamischBereikMethode");
                mDynamischBereikMethode.XmlWrite(PElem);
            }
            if (mMethode != null)
            {
                XmlElement PElem = DhXml.XmlCreateElement(XElem, "Methode");
                mMethode.XmlWrite(PElem);
            }
        }
        protected override void InitFlexData()
        {
            // Clears exactly the four fields that NaarFlexData writes. The ranges are cleared
            // separately by InitFlexBereik.
            mForfaitaireWaarde = null;
            mDefaultWaarde = null;
            mMethode = null;
            mDynamischBereikMethode = null;
        }

        /// <summary>
        /// Flex data has its own version (4), independent of the binary and XML versions. Version 3
        /// also stored the split ranges and dynamic status here, versions 1 and 2 one combined
        /// range, and version 1 also the classification. Info is read from flex data only up to
        /// version 3.
        /// </summary>
        protected override void VanFlexData(XmlNode XElem)
        {
            base.VanFlexData(XElem);
            // The base class reads its part first, from the same element.
            Int32 Versie = DhXml.XmlReadVersion(XElem, 4, this.GetType().FullName);
            if (Versie >= 1)
            {
                // The fixed value is read for every version. A missing element is handled by
                // XmlReadObject.
                mForfaitaireWaarde = DhXml.XmlReadObject(XElem, "Forfaitair", "FType", mKlasseNaam);
            }
            if (Versie >= 2)
            {
                mDefaultWaarde = DhXml.XmlReadObject(XElem, "Default", "DType", mKlasseNaam);
            }
            else
            {
                mDefaultWaarde = null;
            }
            // From version 4 on, the ranges are no longer in flex data but in the separate Bereik
            // column, read by VanFlexBereik.
            if (Versie >= 4)
            {
                // From version 4 on only the range method is here. The dynamic range status is not
                // read from flex data, so the record's status stays as it was.
                Int32 Pos = DhXml.XmlFindNode(XElem, "DynamischBereikMethode");
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "DynamischBereikMethode", mKlasseNaam);
                    String ClassName = DhXml.XmlGetClassName(PElem.ChildNodes[0]);
                    mDynamischBereikMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mDynamischBereikMethode.XmlRead(PElem.ChildNodes[0]);
                    mDynamischBereikMethode.Ouder = this;
                }
                else
                {
                    mDynamischBereikMethode = null;
                }
            }
            else
            {
                // In versie 3 en minder werden de bereiken apart geschreven
                if (Versie == 3)
                {
                    // Version 3 also held the split ranges and the status, which then replace the
                    // values read from the range column.
                    XmlReadBereikGesplitst(XElem);
                    Int32 Waarde = DhXml.XmlReadInt(XElem, "DynamischBereikStatus", mKlasseNaam);
                    mDynamischBereikStatus = (eItemWaardeStatus)Waarde;
                    Int32 Pos = DhXml.XmlFindNode(XElem, "DynamischBereikMethode");
                    if (Pos >= 0)
                    {
                        XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "DynamischBereikMethode", mKlasseNaam);
                        String ClassName = DhXml.XmlGetClassName(PElem.ChildNodes[0]);
                        mDynamischBereikMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                        mDynamischBereikMethode.XmlRead(PElem.ChildNodes[0]);
                        mDynamischBereikMethode.Ouder = this;
                    }
                    else
                    {
                        mDynamischBereikMethode = null;
                    }
                }
                else if ((Versie == 1) || (Versie == 2))
                {
                    // Versions 1 and 2 hold one combined range element, which XmlReadBereikOud
                    // splits into the three categories.
                    XmlReadBereikOud(XElem);
                }
            }
            if (Versie == 1)
            {
                Int32 Pos = DhXml.XmlFindNode(XElem, "Classificatie");
                mClassificatie = null;
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Classificatie", mKlasseNaam);
                    mClassificatie = new DhItemClassificatie();
                    mClassificatie.XmlRead(PElem.ChildNodes[0]);
                }
            }
            // Only older flex data carries Info. From version 4 on it comes from the item record
            // through DbLeesItemRecord.
            if (Versie <= 3)
            {
                Int32 Pos = DhXml.XmlFindNode(XElem, "Info");
                mInfo = null;
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Info", mKlasseNaam);
                    mInfo = new DhStringMappings();
                    mInfo.XmlRead(PElem.ChildNodes[0]);
                }
            }
            if (Versie >= 1)
            {
                Int32 Pos = DhXml.XmlFindNode(XElem, "Methode");
                if (Pos >= 0)
                {
                    XmlElement PElem = DhXml.XmlGetElement(XElem, Pos, "Methode", mKlasseNaam);
                    String ClassName = DhXml.XmlGetClassName(PElem.ChildNodes[0]);
                    mMethode = DhRegistratie.Maak(ClassName) as DhMethode;
                    mMethode.XmlRead(PElem.ChildNodes[0]);
                    mMethode.Ouder = this;
                }
                else
                {
                    mMethode = null;
                }
            }
        }

        #endregion

        //*************
        // PRIVATE:
        #region Private functions

        private eBereikKategorie StrengsteBereikKategorie
        {
            get
            {
                // Checked from most to least specific. Example: with only structural and absolute
                // ranges present the result is DhBouwkundig.
                if (DynamischBereik != null)
                {
                    return eBereikKategorie.DhDynamisch;
                }
                if (CourantBereik != null)
                {
                    return eBereikKategorie.DhCourant;
                }
                if (BouwkundigBereik != null)
                {
                    return eBereikKategorie.DhBouwkundig;
                }
                if (AbsoluutBereik != null)
                {
                    return eBereikKategorie.DhAbsoluut;
                }
                return eBereikKategorie.DhVoldoetNiet;
            }
        }
        //**************
        // Deze methodes behandelen de bereiken
        private bool HeeftFlexBereik()
        {
            // The flex data is loaded first, so ranges still only in the database are counted
            // before the record is written.
            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            // The dynamic range is not part of this check or of NaarFlexBereik, because it is
            // recalculated rather than stored.
            return mAbsoluutBereik != null || mBouwkundigBereik != null || mCourantBereik != null;
        }

        private void InitFlexBereik()
        {
            // Only the three stored categories; the dynamic range is cleared elsewhere.
            mAbsoluutBereik = null;
            mBouwkundigBereik = null;
            mCourantBereik = null;
        }

        private void VanFlexBereik(XmlNode XElem)
        {
            // The range column has its own version, 1, matching NaarFlexBereik.
            Int32 Versie = DhXml.XmlReadVersion(XElem, 1, this.GetType().FullName);
            if (Versie >= 1)
            {
                XmlReadBereikGesplitst(XElem);
            }
        }

        /// <summary>
        /// Clears all three stored ranges first, so an empty or null column leaves the item with no
        /// own ranges and makes it inherit them.
        /// </summary>
        private void VanFlexBereik(String FlexData)
        {
            // Clearing first means an empty or null column leaves all three own ranges null.
            InitFlexBereik();
            if (!String.IsNullOrEmpty(FlexData))
            {
                XmlDocument XMLDocument = new XmlDocument
                {
                    InnerXml = FlexData
                };
                XmlElement XElem = DhXml.XmlGetElement(XMLDocument);
                this.VanFlexBereik(XElem);
            }
        }

        private String NaarFlexBereik()
        {
            XmlDocument XMLDocument = new XmlDocument();
            XmlElement XElem = DhXml.XmlCreateElement(XMLDocument, this.GetType().FullName);
            // Version 1 here must match the version VanFlexBereik(XmlNode) accepts.
            DhXml.XmlWriteVersion(XElem, 1);
            this.NaarFlexBereik(XElem);
            return XMLDocument.InnerXml;
        }

        private void NaarFlexBereik(XmlNode XElem)
        {
            // Loads flex data first so the ranges written are the stored ones and not empty fields
            // of an item not yet completed.
            if (!this.FlexDataGelezen)
            {
                this.MaakItemCompleet();
            }
            if (mAbsoluutBereik != null)
            {
                XmlElement AElem = DhXml.XmlCreateElement(XElem, "AbsoluutBereik");
                mAbsoluutBereik.XmlWrite(AElem);
            }
            if (mBouwkundigBereik != null)
            {
                XmlElement BElem = DhXml.XmlCreateElement(XElem, "BouwkundigBereik");
                mBouwkundigBereik.XmlWrite(BElem);
            }
            if (mCourantBereik != null)
            {
                XmlElement CElem = DhXml.XmlCreateElement(XElem, "CourantBereik");
                mCourantBereik.XmlWrite(CElem);
            }
        }
        
        private void XmlReadBereikGesplitst(XmlNode XElem)
        {
            Int32 Pos = DhXml.XmlFindNode(XElem, "AbsoluutBereik");
            // Each category is reset before it is looked up, so a missing element leaves that
            // range null rather than keeping an older one.
            mAbsoluutBereik = null;
            if (Pos >= 0)
            {
                XmlElement AElem = DhXml.XmlGetElement(XElem, Pos, "AbsoluutBereik", mKlasseNaam);
                mAbsoluutBereik = new DhBereik(eBereikKategorie.DhAbsoluut);
                mAbsoluutBereik.XmlRead(AElem.ChildNodes[0]);
                // Ouder is set after XmlRead so the reader cannot replace it.
                mAbsoluutBereik.Ouder = this;
            }
            Pos = DhXml.XmlFindNode(XElem, "BouwkundigBereik");
            mBouwkundigBereik = null;
            if (Pos >= 0)
            {
                XmlElement BElem = DhXml.XmlGetElement(XElem, Pos, "BouwkundigBereik", mKlasseNaam);
                mBouwkundigBereik = new DhBereik(eBereikKategorie.DhBouwkundig);
                mBouwkundigBereik.XmlRead(BElem.ChildNodes[0]);
                mBouwkundigBereik.Ouder = this;
            }
            Pos = DhXml.XmlFindNode(XElem, "CourantBereik");
            mCourantBereik = null;
            if (Pos >= 0)
            {
                XmlElement CElem = DhXml.XmlGetElement(XElem, Pos, "CourantBereik", mKlasseNaam);
                mCourantBereik = new DhBereik(eBereikKategorie.DhCourant);
                mCourantBereik.XmlRead(CElem.ChildNodes[0]);
                mCourantBereik.Ouder = this;
            }
        }

        /// <summary>
        /// The old format keeps all categories in one Bereik element. It is split into three
        /// ranges, and a category that ends up with zero entries becomes null, so
        /// HeeftEigen...Bereik reports false for it instead of an empty range.
        /// </summary>
        private void XmlReadBereikOud(XmlNode XElem)
        {
            Int32 Pos = DhXml.XmlFindNode(XElem, "Bereik");
            mAbsoluutBereik = null;
            mBouwkundigBereik = null;
            mCourantBereik = null;
            if (Pos >= 0)
            {
                XmlElement BElem = DhXml.XmlGetElement(XElem, Pos, "Bereik", mKlasseNaam);
                // LBereik only serves as the reader for the old format; it distributes the entries
                // over the three new ranges and is not kept.
                DhBereik LBereik = new DhBereik();
                mAbsoluutBereik = new DhBereik(eBereikKategorie.DhAbsoluut);
                mBouwkundigBereik = new DhBereik(eBereikKategorie.DhBouwkundig);
                mCourantBereik = new DhBereik(eBereikKategorie.DhCourant);
                LBereik.XmlReadVersie1(BElem.ChildNodes[0], mAbsoluutBereik, mBouwkundigBereik, mCourantBereik);
                if (mAbsoluutBereik.Count == 0)
                {
                    mAbsoluutBereik = null;
                }
                else
                {
                    mAbsoluutBereik.Ouder = this;
                }
                if (mBouwkundigBereik.Count == 0)
                {
                    mBouwkundigBereik = null;
                }
                else
                {
                    mBouwkundigBereik.Ouder = this;
                }
                if (mCourantBereik.Count == 0)
                {
                    mCourantBereik = null;
                }
                else
                {
                    mCourantBereik.Ouder = this;
                }
            }
        }

        /// <summary>
        /// Runs the dynamic range method from the current stored range. The range busy flag keeps
        /// the range calculation from recursing into itself; it is separate from the value flag.
        /// </summary>
        private DhBereik VoerBereikUit(out DhResultaat Resultaat)
        {
            DhMethode Methode = DynamischBereikMethode;

            if (Methode == null)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Berekeningsmethode bestaat niet"
                };
                return null;
            }
            if (mBereikWordtNuBerekend)
            {
                Resultaat = new DhResultaat
                {
                    Resultaat = false,
                    Melding = "Bereik gaat tijdens zijn eigen berekening weer berekend worden"
                };
                return null;
            }
            // The method starts from the own stored range, not an inherited one, and may replace
            // it through the ref parameter.
            Object DynBereik = mDynamischBereik;

            // The references used by the range method are not kept, unlike those of the value
            // method.
            DhAbsoluteReferentieLijst RefList = null;
            mBereikWordtNuBerekend = true;

            try
            {
                // The range method gets the DynamischBereikIndicatie marker, which tells it to
                // produce a range instead of a value.
                Resultaat = Methode.VoerUit(this.DbObject, eRefWaardeIndicatie.DynamischBereikIndicatie, ref DynBereik, ref mLaatsteBereikWaarden, ref RefList);
            }
            finally
            {
                mBereikWordtNuBerekend = false;
            }

            return DynBereik as DhBereik;
        }

        private void DbLeesItemRecord(DhDbItem DbItem)
        {
            // Copies the shared item record's fields into this item. The overrule flags come from
            // here, not from the property record.
            Naam = DbItem.Naam;
            Synoniemen = DbItem.Synoniemen;
            mWaardeType = DbItem.WaardeType;
            mZoekbaarOverrulebaar = DbItem.ZoekbaarOverrulebaar;
            mVerplichtOverrulebaar = DbItem.VerplichtOverrulebaar;
            // Null fields leave the info as it is. An empty string removes the key through
            // ZetInfoIntern. Item fields map to keys as Eenheid to Eenheid, VerkorteNaam to
            // Verkort and Toelichting to Bron.
            if (DbItem.Eenheid != null)
            {
                ZetInfoIntern("Eenheid", DbItem.Eenheid);
            }
            if (DbItem.VerkorteNaam != null)
            {
                ZetInfoIntern("Verkort", DbItem.VerkorteNaam);
            }
            if (DbItem.Toelichting != null)
            {
                ZetInfoIntern("Bron", DbItem.Toelichting);
            }
            DbVolgNr = DbItem.VolgNr;
        }

        public override void DbSchrijf(Boolean VoegToe, Guid DatabaseId)
        {
            // Loads flex data first, so NaarDbFormaat writes the stored flex values and ranges and
            // not empty fields of an incomplete item.
            if (!FlexDataGelezen)
            {
                MaakItemCompleet();
            }
            DhDbEigenschap DbEigenschap = NaarDbFormaat();
            // VoegToe selects an insert of a new record; otherwise the existing record is changed.
            if (VoegToe)
            {
                DhDbEigenschap.VoegToe(DbEigenschap, DatabaseId, 0);
            }
            else
            {
                DhDbEigenschap.Wijzig(DbEigenschap, DatabaseId, 0);
            }
        }

        /// <summary>
        /// An empty string removes the key instead of storing it, so an empty info value means "not
        /// set".
        /// </summary>
        private void ZetInfoIntern(String Key, String Info)
        {
            if (mInfo == null)
            {
                // The mapping is created on first use, even when the call only removes a key.
                mInfo = new DhStringMappings();
            }
            if (Info == "")
            {
                if (mInfo.IndexOf(Key) >= 0)
                {
                    mInfo.RemoveAt(Key);
                }
            }
            else
            {
                // An existing key is overwritten and a new one added, so each key appears at most
                // once.
                if (mInfo.IndexOf(Key) < 0)
                {
                    mInfo.Add(Key, Info);
                }
                else
                {
                    mInfo[Key] = Info;
                }
            }
        }

        #endregion
    }
}
