/*
 * Defines DhItem, a named value holder that sits in a DhItems collection under a database object.
 * It can inherit its value, status, name, synonyms and sequence number from a KenmerkItem, a
 * GroepsKenmerkItem or a chain of BronItems. Reading Waarde first completes lazily loaded flex
 * data. When the status says the value must be computed, it runs this item's method or a
 * sibling's; otherwise it falls back along those links. Writing a value goes through
 * ZetWaardeIntern, which keeps the model's back-reference lists in step and bumps the model's
 * change number. The class also serialises itself to binary, XML and a flex-data fragment, and
 * writes a database item record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhAppDhInfoLos;
using LorsaLin;
using BelroRia;
using DhDbData;
using DhEval;
using DhGeometrie;
using TorleVel;

namespace DhObject
{
    /// <summary>
    /// Base item class; most range, method and flag members here return fixed neutral values and
    /// their setters reject anything but that neutral value.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhItem : DhBasisObject
    {
        /// <summary>
        /// Element name used by XmlWrite and as the context string in XML read errors.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhItem";
        /// <summary>
        /// Own stored value; when null, the getters fall back to the kenmerk, group kenmerk and
        /// source items.
        /// </summary>
        private object mWaarde;
        private string mNaam;
        private string mSynoniemen;
        /// <summary>
        /// DhOnbepaald means no status of its own; WaardeStatus then takes the status from the
        /// linked items.
        /// </summary>
        private eItemWaardeStatus mStatus;
        /// <summary>
        /// Zero means no own sequence number, in which case DbVolgNr returns the source item's
        /// number.
        /// </summary>
        private UInt16 mDbVolgNr;

        /// <summary>
        /// False after DbLeesIncompleet; every member that needs the value or status calls
        /// MaakItemCompleet first, which sets it back to true.
        /// </summary>
        private bool mFlexDataGelezen;

        /// <summary>
        /// Fallback source for value and status, consulted only while it has a value or method of
        /// its own.
        /// </summary>
        private DhItem mKenmerkItem;

        /// <summary>
        /// Second fallback, consulted after mKenmerkItem under the same condition.
        /// </summary>
        private DhItem mGroepsKenmerkItem;

        /// <summary>
        /// Last fallback for value, status, name, synonyms and sequence number; following it
        /// repeatedly leads to the container item.
        /// </summary>
        private DhItem mBronItem;

        private bool mAutomatischGezet = false;

        public DhItem()
        {
            mWaarde = null;
            mNaam = null;
            mSynoniemen = null;
            mStatus = eItemWaardeStatus.DhOnbepaald;
            mDbVolgNr = 0;
            mFlexDataGelezen = true;
            mKenmerkItem = null;
            mBronItem = null;
            mGroepsKenmerkItem = null;
        }

        /// <summary>
        /// Copy constructor. It completes the source's flex data first, so the copied value and the
        /// copied mFlexDataGelezen flag describe loaded data. The kenmerk, group kenmerk and source
        /// items are shared references, not copies.
        /// </summary>
        public DhItem(DhItem Object) : base((DhBasisObject)Object)
        {
            if (!Object.mFlexDataGelezen)
            {
                Object.MaakItemCompleet();
            }
            ObjectId = Object.ObjectId;
            mNaam = Object.mNaam;
            mSynoniemen = Object.mSynoniemen;
            // The value is passed through DhWaarde.Copy with the source's WaardeType rather than
            // assigned directly.
            mWaarde = DhWaarde.Copy(Object.WaardeType, Object.mWaarde);
            mStatus = Object.mStatus;
            mDbVolgNr = Object.mDbVolgNr;
            mFlexDataGelezen = Object.mFlexDataGelezen;
            mKenmerkItem = Object.mKenmerkItem;
            mBronItem = Object.mBronItem;
            mGroepsKenmerkItem = Object.mGroepsKenmerkItem;
        }

        public DhItem(Guid ItemId) : base(ItemId)
        {
            mWaarde = null;
            mNaam = null;
            mSynoniemen = null;
            mStatus = eItemWaardeStatus.DhOnbepaald;
            mDbVolgNr = 0;
            mFlexDataGelezen = true;
            mKenmerkItem = null;
            mBronItem = null;
            mGroepsKenmerkItem = null;
        }

        public virtual string KlasseAfbeeldNaam
        {
            get { return ""; }
        }

        /// <summary>
        /// Plain field access; no validation is done on either link.
        /// </summary>
        public DhItem KenmerkItem
        {
            get { return mKenmerkItem; }
            set { mKenmerkItem = value; }
        }

        public DhItem GroepsKenmerkItem
        {
            get { return mGroepsKenmerkItem; }
            set { mGroepsKenmerkItem = value; }
        }

        /// <summary>
        /// The setter refuses a source item whose database object has the same ObjectId as this
        /// item's own. It does this only when both items are attached to a database object. For
        /// example, two items under one DhBouwObject cannot point at each other as source.
        /// </summary>
        public DhItem BronItem
        {
            get { return mBronItem; }
            set
            {
                if ((value != null) && (value.DbObject != null) && DbObject != null)
                {
                    if (DbObject.ObjectId.Equals(value.DbObject.ObjectId))
                        throw new DhException("Bron verwijst naar zichzelf");
                }

                mBronItem = value;
            }
        }

        /// <summary>
        /// Null when the item is not attached to a database object.
        /// </summary>
        public DhModel Model
        {
            get
            {
                DhDbObject Obj = DbObject;
                if (Obj == null)
                    return null;

                return Obj.Model;
            }
        }

        /// <summary>
        /// Resolves the owning database object by walking two parents up. The parent must be a
        /// DhItems collection, and that collection's parent must be a DhDeelObject, DhBouwObject or
        /// DhInstantie; in every other case the result is null.
        /// </summary>
        public DhDbObject DbObject
        {
            get
            {
                DhItems Items = Ouder as DhItems;
                if (Items == null)
                    return null;

                if (Items.Ouder is DhDeelObject)
                    return Items.Ouder as DhDbObject;
                if (Items.Ouder is DhBouwObject)
                    return Items.Ouder as DhDbObject;
                if (Items.Ouder is DhInstantie)
                    return Items.Ouder as DhDbObject;

                return null;
            }
        }


        /// <summary>
        /// Read order: the stack-trace abort check, flex-data completion, an optional method run,
        /// and finally the own value or fallback chain. For example, with mWaarde null, no method
        /// run, and a KenmerkItem that has its own value, the getter returns that kenmerk's Waarde.
        /// </summary>
        public virtual object Waarde
        {
            get
            {
                // When the evaluation stack signals an abort, the getter returns null and changes
                // nothing.
                if (DhStackTrace.MoetAfbreken())
                    return null;

                if (!mFlexDataGelezen)
                {
                    MaakItemCompleet();
                }

                bool MethodeUitgevoerd = false;

                if (DhWaarde.MoetBerekend(WaardeStatus))
                {
                    // This item has no method of its own. The sibling whose method lists this item
                    // as output is evaluated instead, and its status is taken over. If there is no
                    // such sibling, a sibling whose dynamic-range method outputs this item is
                    // evaluated and its dynamic-range status is used.
                    if (Methode == null)
                    {
                        DhItem Item = ZoekWaardeMethodeItem();
                        if (Item != null)
                        {
                            object W = Item.Waarde;
                            mStatus = Item.WaardeStatus;
                        }
                        else
                        {
                            Item = ZoekBereikMethodeItem();
                            if (Item != null)
                            {
                                DhBereik Bereik = Item.DynamischBereik;
                                mStatus = Item.DynamischBereikStatus;
                            }
                        }
                    }
                    else
                    {
                        object W = null;
                        DhResultaat Res = null;
                        // Records the stack depth so that a failure can unwind the entries pushed
                        // during VoerUit.
                        int PrintLevel = DhStackTrace.Level;
                        try
                        {
                            // The cast to DhItemEigenschap sits inside the try, so a failed cast
                            // ends up in the catch below like any other exception.
                            W = ((DhItemEigenschap)this).VoerUit(out Res);
                        }
                        catch (Exception e)
                        {
                            Res = new DhResultaat();
                            Res.Resultaat = false;
                            Res.Melding = "Exceptie: " + e.Message + "|" + e.StackTrace;
                            // Pops each DhStackTrace entry above the recorded level into Res,
                            // leaving the stack as it was before the call.
                            for (int Niveau = DhStackTrace.Level; Niveau > PrintLevel; Niveau--)
                            {
                                DhStackTrace.Pop(Res, null);
                            }
                        }
                        // Only a successful result with a non-null value is stored. It is stored
                        // as an internal change, so the model's change number is not raised, and
                        // the status becomes DhBerekend.
                        if (Res.Resultaat && W != null)
                        {
                            // gedwongen wijzig
                            ZetWaardeIntern(W, true);
                            mStatus = eItemWaardeStatus.DhBerekend;
                        }
                        else
                        {
                            // voorlopige oplossing om problemen te voorkomen. klopt nog niet helemaal, maar geeft wel rust
                            Waarde = null;
                            // A failed or empty result marks the item DhOnberekenbaar. The null
                            // assignment above goes through the public setter, so it does raise
                            // the change number.
                            mStatus = eItemWaardeStatus.DhOnberekenbaar;
                        }
                        MethodeUitgevoerd = true;
                    }
                }

                // The fallback chain applies only when there is no own value and no method ran in
                // this call.
                bool AltInhoudRelevant = false;
                if ((mWaarde == null) && (!MethodeUitgevoerd))
                {
                    AltInhoudRelevant = true;

                    // An opbouw item inside an instance returns its null value as is, without
                    // consulting any fallback.
                    if ((DbObject != null) && (this is DhItemOpbouw) && (DbObject is DhInstantie))
                        AltInhoudRelevant = false;        // De ontbrekende waarde van een opbouw item binnen een instantie is een resultaat
                }
                if (AltInhoudRelevant)
                {
                    // Fallbacks are tried in a fixed order: kenmerk, then group kenmerk (each only
                    // if it has its own value), then the source item unconditionally.
                    if ((mKenmerkItem != null) && mKenmerkItem.HeeftEigenWaarde)
                        return mKenmerkItem.Waarde;
                    if ((mGroepsKenmerkItem != null) && mGroepsKenmerkItem.HeeftEigenWaarde)
                        return mGroepsKenmerkItem.Waarde;

                    if (mBronItem != null)
                        return mBronItem.Waarde;

                    return null;
                }

                return mWaarde;
            }
            set
            {
                ZetWaardeIntern(value, false);
            }

        }

        public void ZetWaarde(object value)
        {
            ZetWaardeIntern(value, false);
        }
        /// <summary>
        /// Replaces the value and keeps the model's back-reference lists consistent. For
        /// relation-valued deel-object or opbouw items, references built from the old value are
        /// removed first and those from the new value are added after. If intern is false, the
        /// model's change number is raised. The comparison is by reference, so a distinct but equal
        /// object still counts as a change.
        /// </summary>
        public void ZetWaardeIntern(object value, bool intern)
        {
            if (mWaarde != value)
            {
                if (Model != null)
                {
                    // Removal must happen while mWaarde still holds the old relation, because the
                    // Maak...TerugVerwijzingen methods read mWaarde.
                    if (mWaarde is DhRelatie && this is DhItemDeelObject)
                    {
                        DhTerugVerwijzingenLijst Verwijzingen = MaakDeelObjectTerugVerwijzingen();
                        if (Verwijzingen != null)
                            Model.VerwijderTerugVerwijzingen(Verwijzingen);
                    }
                    else if (mWaarde is DhRelatie && this is DhItemOpbouw)
                    {
                        DhTerugVerwijzingenLijst Verwijzingen = MaakOpbouwTerugVerwijzingen();
                        if (Verwijzingen != null)
                            Model.VerwijderTerugVerwijzingen(Verwijzingen);
                    }
                }
                mWaarde = value;
                if (!intern)
                {
                    if (Model != null)
                        Model.VerhoogWijzigNummer();
                }

                if (Model != null)
                {
                    if (mWaarde is DhRelatie && this is DhItemDeelObject)
                    {
                        DhTerugVerwijzingenLijst Verwijzingen = MaakDeelObjectTerugVerwijzingen();
                        if (Verwijzingen != null)
                            Model.VoegTerugVerwijzingenToe(Verwijzingen);
                    }
                    else if (mWaarde is DhRelatie && this is DhItemOpbouw)
                    {
                        DhTerugVerwijzingenLijst Verwijzingen = MaakOpbouwTerugVerwijzingen();
                        if (Verwijzingen != null)
                            Model.VoegTerugVerwijzingenToe(Verwijzingen);
                    }
                }
            }
        }

        /// <summary>
        /// Same fallback chain as Waarde, but it never runs a method and never checks the abort
        /// signal. It falls back whenever mWaarde is null, including for opbouw items inside an
        /// instance.
        /// </summary>
        internal object WaardeZonderBerekeningen
        {
            get
            {
                if (!mFlexDataGelezen)
                {
                    MaakItemCompleet();
                }

                if (mWaarde == null)
                {
                    if ((mKenmerkItem != null) && mKenmerkItem.HeeftEigenWaarde)
                        return mKenmerkItem.WaardeZonderBerekeningen;
                    if ((mGroepsKenmerkItem != null) && mGroepsKenmerkItem.HeeftEigenWaarde)
                        return mGroepsKenmerkItem.WaardeZonderBerekeningen;

                    if (mBronItem != null)
                        return mBronItem.WaardeZonderBerekeningen;
                }
                return mWaarde;
            }
        }

        /// <summary>
        /// A new DhItemReferentie on every call, or null when the item has no database object.
        /// </summary>
        public DhReferentie Referentie
        {
            get
            {
                DhReferentie Ref = null;
                if (DbObject != null)
                {
                    Ref = new DhItemReferentie(this);
                }
                return Ref;
            }
        }

        /// <summary>
        /// An item without a source item always counts as having its own value, even when mWaarde
        /// is null. With a source, a computed status asks HeeftEigenMethode; any other status asks
        /// whether mWaarde is set.
        /// </summary>
        public bool HeeftEigenWaarde
        {
            get
            {
                if (mBronItem == null)
                    return true;

                if (!mFlexDataGelezen)
                {
                    MaakItemCompleet();
                }

                if (DhWaarde.MoetBerekend(WaardeStatus))
                    return HeeftEigenMethode;
                else
                    return mWaarde != null;
            }
        }

        public virtual bool HeeftEigenBereik
        {
            get
            {
                return false;
            }
        }


        public virtual bool HeeftEigenAbsoluutBereik
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenBouwkundigBereik
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenCourantBereik
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenDynamischBereik
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenForfaitaireWaarde
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenDefaultWaarde
        {
            get
            {
                return false;
            }
        }

        public virtual bool HeeftEigenMethode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// By default an item is independent exactly when it has its own value.
        /// </summary>
        public virtual bool IsZelfstandig
        {
            get
            {
                return HeeftEigenWaarde;
            }
        }
        /// <summary>
        /// True when any of the building, current or dynamic range is set; in this class all three
        /// getters return null, so it is false here.
        /// </summary>
        public bool HeeftBouwkundigBereik
        {
            get
            {
                return (BouwkundigBereik != null) || (CourantBereik != null) || (DynamischBereik != null);
            }
        }

        /// <summary>
        /// Falls back to the source item's name only when the own name is null; an empty string is
        /// kept.
        /// </summary>
        public string Naam
        {
            get
            {
                if ((mNaam == null) && (mBronItem != null))
                    return mBronItem.Naam;

                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }

        /// <summary>
        /// Raw access to the own name, without falling back to the source item.
        /// </summary>
        public string NaamZonderTaalRegel
        {
            get
            {
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }

        public bool AutomatischGezet
        {
            get { return mAutomatischGezet; }
            set { mAutomatischGezet = value; }
        }

        /// <summary>
        /// Same fallback rule as Naam, applied to the synonyms.
        /// </summary>
        public string Synoniemen
        {
            get
            {
                if ((mSynoniemen == null) && (mBronItem != null))
                    return mBronItem.Synoniemen;

                return mSynoniemen;
            }
            set
            {
                mSynoniemen = value;
            }
        }

        /// <summary>
        /// These range setters accept only null and throw for any actual range.
        /// </summary>
        public virtual DhBereik AbsoluutBereik
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Absoluut bereik van DhItem kan niet gezet worden");
            }
        }
        public virtual DhBereik BouwkundigBereik
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Bouwkundig bereik van DhItem kan niet gezet worden");
            }
        }
        public virtual DhBereik CourantBereik
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Courant bereik van DhItem kan niet gezet worden");
            }
        }
        public virtual DhBereik DynamischBereik
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Dynamisch bereik van DhItem kan niet gezet worden");
            }
        }

        public virtual DhBereik StrengsteBereik
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The setter always throws, whatever value is passed.
        /// </summary>
        public virtual eItemWaardeType WaardeType
        {
            get
            {
                return eItemWaardeType.DhOnbepaald;
            }
            set
            {
                throw new DhException("WaardeType van DhItem kan niet gezet worden");
            }
        }

        /// <summary>
        /// Only an undetermined own status is inherited. The kenmerk is used if it has its own
        /// value or method, then the group kenmerk under the same test, then the source item; with
        /// no links the status is DhVast.
        /// </summary>
        public eItemWaardeStatus WaardeStatus
        {
            get
            {
                if (mStatus == eItemWaardeStatus.DhOnbepaald)
                {
                    if (mKenmerkItem != null)
                    {
                        if (mKenmerkItem.HeeftEigenWaarde || mKenmerkItem.HeeftEigenMethode)
                            return mKenmerkItem.WaardeStatus;
                    }
                    if (mGroepsKenmerkItem != null)
                    {
                        if (mGroepsKenmerkItem.HeeftEigenWaarde || mGroepsKenmerkItem.HeeftEigenMethode)
                            return mGroepsKenmerkItem.WaardeStatus;
                    }
                    if (mBronItem != null)
                        return mBronItem.WaardeStatus;

                    return eItemWaardeStatus.DhVast;
                }
                return mStatus;
            }
            set
            {
                mStatus = value;
            }
        }

        public virtual object ForfaitaireWaarde
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Forfaitaire waarde van DhItem kan niet gezet worden");
            }
        }

        public virtual object DefaultWaarde
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Default waarde van DhItem kan niet gezet worden");
            }
        }

        /// <summary>
        /// Only DhVast may be assigned; any other status throws.
        /// </summary>
        public virtual eItemWaardeStatus DynamischBereikStatus
        {
            get
            {
                return eItemWaardeStatus.DhVast;
            }
            set
            {
                if (value != eItemWaardeStatus.DhVast)
                    throw new DhException("Dynamische Bereikstatus van DhItem kan niet gezet worden");
            }
        }

        public virtual DhMethode DynamischBereikMethode
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Dynamische bereik methode van DhItem kan niet gezet worden");
            }
        }

        public virtual DhMethode Methode
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Methode van DhItem kan niet gezet worden");
            }
        }

        public virtual DhItemClassificatie Classificatie
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                    throw new DhException("Classificatie van DhItem kan niet gezet worden");
            }
        }

        /// <summary>
        /// A zero own number defers to the source item's number, recursively along the source
        /// chain.
        /// </summary>
        public UInt16 DbVolgNr
        {
            get
            {
                if ((mDbVolgNr == 0) && (mBronItem != null))
                {
                    return mBronItem.DbVolgNr;
                }

                return mDbVolgNr;
            }
            set { mDbVolgNr = value; }
        }

        /// <summary>
        /// Unlike the range setters, these flag setters throw for every value, including false.
        /// </summary>
        public virtual bool VerplichteInvoer
        {
            get
            {
                return false;
            }
            set
            {
                throw new DhException("Verplichte invoer van item kan niet gezet worden");
            }
        }

        public virtual bool VerplichtOverrulebaar
        {
            get
            {
                return false;
            }
            set
            {
                throw new DhException("Verplichtoverrulebaar van item kan niet gezet worden");
            }
        }

        public virtual bool Zoekbaar
        {
            get
            {
                return false;
            }
            set
            {
                throw new DhException("Zoekbaarheid van item kan niet gezet worden");
            }
        }

        public virtual bool ZoekbaarOverrulebaar
        {
            get
            {
                return false;
            }
            set
            {
                throw new DhException("Zoekbaarheidoverrulebaar van item kan niet gezet worden");
            }
        }

        public virtual bool AltijdTonen
        {
            get
            {
                return false;
            }
            set
            {
                throw new DhException("Toonbaarheid van item kan niet gezet worden");
            }
        }

        /// <summary>
        /// Lets derived classes see whether the lazily loaded data has been read yet.
        /// </summary>
        protected bool FlexDataGelezen
        {
            get
            {
                return mFlexDataGelezen;
            }
        }


        public virtual DhDbItemType DbItemType
        {
            get
            {
                return DhDbItemType.Onbepaald;
            }
        }

        public virtual bool OvernemenInBouwObject
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// May return null when neither this item nor its source chain has a name.
        /// </summary>
        public override string ToString()
        {
            return Naam;
        }

        /// <summary>
        /// Compares the own fields rather than the inherited ones, and the raw values via
        /// DhWaarde.Equals using this item's WaardeType. Field comparison only happens when PA is a
        /// DhItem; in every case the result also requires base.Equals.
        /// </summary>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is DhItem)
            {
                DhItem ItemPA = PA as DhItem;
                if (mNaam != ItemPA.mNaam)
                    return false;
                if (mSynoniemen != ItemPA.mSynoniemen)
                    return false;
                if (mStatus != ItemPA.mStatus)
                    return false;
                if (mDbVolgNr != ItemPA.mDbVolgNr)
                    return false;

                // Completes only this item's flex data before the values are compared.
                if (!mFlexDataGelezen)
                {
                    MaakItemCompleet();
                }

                if (!DhWaarde.Equals(WaardeType, mWaarde, ItemPA.mWaarde))
                    return false;
            }

            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return new DhItem(this);
        }

        /// <summary>
        /// Same field comparison as Equals, minus base.Equals. It throws for anything that is not a
        /// DhItem.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhItem == false)
                throw new DhException("Illegale aanroep van DhItem.ContextEquals");

            DhItem ItemObj = Obj as DhItem;
            if (mNaam != ItemObj.mNaam)
                return false;
            if (mSynoniemen != ItemObj.mSynoniemen)
                return false;

            if (mStatus != ItemObj.mStatus)
                return false;

            if (mDbVolgNr != ItemObj.mDbVolgNr)
                return false;

            if (!mFlexDataGelezen)
            {
                MaakItemCompleet();
            }

            if (!DhWaarde.Equals(WaardeType, mWaarde, ItemObj.mWaarde))
                return false;

            return true;
        }

        /// <summary>
        /// Builds a plain DhItem, whatever the runtime type of this one. It copies the same fields
        /// as the copy constructor, including the shared link references, but does not call the
        /// base copy.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            return new DhItem
            {
                ObjectId = ObjectId,
                mNaam = mNaam,
                mSynoniemen = mSynoniemen,
                mWaarde = DhWaarde.Copy(WaardeType, mWaarde),
                mStatus = mStatus,
                mBronItem = mBronItem,
                mKenmerkItem = mKenmerkItem,
                mGroepsKenmerkItem = mGroepsKenmerkItem,
                mDbVolgNr = mDbVolgNr,
                mFlexDataGelezen = mFlexDataGelezen

            };
        }
        /// <summary>
        /// Overwrites this item's fields with those of an item that has the same ObjectId, and
        /// throws otherwise. mWaarde is assigned directly, so no back-references are updated and
        /// the change number stays the same.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhItem == false)
                throw new DhException("Illegale aanroep van DhItem.ContextReplace");

            DhItem ItemObj = Obj as DhItem;
            if (ObjectId != ItemObj.ObjectId)
                throw new DhException("ObjectId verandert bij DhItem.ContextReplace");

            mNaam = ItemObj.mNaam;
            mSynoniemen = ItemObj.mSynoniemen;
            mWaarde = ItemObj.mWaarde;
            mStatus = ItemObj.mStatus;
            mBronItem = ItemObj.mBronItem;
            mKenmerkItem = ItemObj.mKenmerkItem;
            mGroepsKenmerkItem = ItemObj.mGroepsKenmerkItem;
            mDbVolgNr = ItemObj.mDbVolgNr;
            mFlexDataGelezen = ItemObj.mFlexDataGelezen;
        }
        /// <summary>
        /// Binary layout, version 7: int version; a flag and the name; a flag and the synonyms; int
        /// status; a flag and the value; UInt16 sequence number; then the base object data. Read
        /// must consume the fields in exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            if (!mFlexDataGelezen)
            {
                MaakItemCompleet();
            }

            int VersieNr = 7;
            Bestand.Write(VersieNr);

            bool b;
            b = mNaam != null;
            Bestand.Write(b);
            if (b)
            {
                Bestand.Write(mNaam);
            }

            b = mSynoniemen != null;
            Bestand.Write(b);
            if (b)
            {
                Bestand.Write(mSynoniemen);
            }


            eItemWaardeStatus OpslaanStatus;
            // WaardeEchtOpslaan may suppress the value and replace the stored status. For example,
            // a computed item is written with status DhHerbereken and no value.
            bool OpslaanWaarde = WaardeEchtOpslaan(out OpslaanStatus);
            int StatusNr = (int)OpslaanStatus;
            Bestand.Write(StatusNr);

            Bestand.Write(OpslaanWaarde);
            if (OpslaanWaarde)
            {
                DhWaarde.WriteObject(Bestand, WaardeType, mWaarde, false);
            }
            Bestand.Write(mDbVolgNr);

            base.Write(Bestand);
        }

        /// <summary>
        /// Accepts versions 1 to 7; anything else throws. Each field is read only for the versions
        /// that wrote it, so older files leave the newer fields at their defaults.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int VersieNr = Bestand.ReadInt32();
            if (VersieNr < 1 || VersieNr > 7)
                throw new DhException("Illegaal versienummer bij lezen van DhItem");

            // Files of version 4 and older carry 16 extra bytes at this point. They are read as a
            // Guid so that the following fields line up.
            if (VersieNr <= 4)
            {
                byte[] I = Bestand.ReadBytes(16);
                Guid Id = new Guid(I);
            }

            if (VersieNr >= 1)
            {
                mNaam = null;
                if (Bestand.ReadBoolean())
                {
                    mNaam = Bestand.ReadString();
                }
            }

            mSynoniemen = null;
            if (VersieNr >= 2 && Bestand.ReadBoolean())
            {
                mSynoniemen = Bestand.ReadString();
            }

            if (VersieNr >= 1)
            {
                int StatusNr = Bestand.ReadInt32();
                mStatus = (eItemWaardeStatus)StatusNr;

                mWaarde = null;
                if (Bestand.ReadBoolean())
                {
                    eItemWaardeType WaardeType;
                    mWaarde = DhWaarde.ReadObject(Bestand, false, out WaardeType);
                }
            }

            // Versions 5 and 6 have no sequence number, so it is reset to zero, which means the
            // source item's number applies.
            if (VersieNr >= 7)
                mDbVolgNr = Bestand.ReadUInt16();
            else
                mDbVolgNr = 0;

            if (VersieNr >= 1)
            {
                base.Read(Bestand);
            }
            // Data read from a file is complete, so no later MaakItemCompleet call is needed.
            mFlexDataGelezen = true;
        }

        /// <summary>
        /// Writes version 7 and the base data first, as the first child of the element, then name,
        /// synonyms, status and value. XmlRead expects the base data at ChildNodes[0].
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            if (!mFlexDataGelezen)
            {
                MaakItemCompleet();
            }

            XmlElement Elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(Elem, 7);
            base.XmlWrite(Elem);

            if (mNaam != null)
            {
                DhXml.XmlWriteAttribute(Elem, "Naam", mNaam);
            }

            if (mSynoniemen != null)
            {
                DhXml.XmlWriteAttribute(Elem, "Synoniemen", mSynoniemen);
            }


            // Same value and status filtering as the binary Write.
            eItemWaardeStatus OpslaanStatus;
            bool OpslaanWaarde = WaardeEchtOpslaan(out OpslaanStatus);
            int StatusNr = (int)OpslaanStatus;
            DhXml.XmlWriteAttribute(Elem, "Status", StatusNr);

            if (OpslaanWaarde)
            {
                DhXml.XmlWriteObject(Elem, "Waarde", "WaardeType", mWaarde);
            }
        }

        /// <summary>
        /// Absent name or synonym attributes reset those fields to null. The value is read from the
        /// element, and the status defaults to DhOnbepaald for version 1 files, which carry no
        /// status.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement Elem = DhXml.XmlGetElement(Node);

            int VersieNr;
            VersieNr = DhXml.XmlReadVersion(Elem, 7, mKlasseNaam);
            if (VersieNr >= 1)
            {
                base.XmlRead(Elem.ChildNodes[0]);

                if (DhXml.XmlExistsAttribute(Elem, "Naam"))
                {
                    mNaam = DhXml.XmlReadString(Elem, "Naam", mKlasseNaam);
                }
                else
                {
                    mNaam = null;
                }
                if (DhXml.XmlExistsAttribute(Elem, "Synoniemen"))
                {
                    mSynoniemen = DhXml.XmlReadString(Elem, "Synoniemen", mKlasseNaam);
                }
                else
                {
                    mSynoniemen = null;
                }

                mWaarde = DhXml.XmlReadObject(Elem, "Waarde", "WaardeType", mKlasseNaam);
            }

            mStatus = eItemWaardeStatus.DhOnbepaald;
            if (VersieNr >= 2)
            {
                int StatusNr = DhXml.XmlReadInt(Elem, "Status", mKlasseNaam);
                mStatus = (eItemWaardeStatus)StatusNr;
            }

            mFlexDataGelezen = true;
        }

        /// <summary>
        /// Follows BronItem links until it reaches an item without a source, and returns that item;
        /// with no source it returns this item.
        /// </summary>
        public DhItem GeefContainerItem()
        {
            DhItem ContainerItem = this;
            while (ContainerItem.BronItem != null)
                ContainerItem = ContainerItem.BronItem;
            return ContainerItem;
        }

        public virtual string GeefInfo(string Key)
        {
            return "";
        }

        /// <summary>
        /// The base class rejects every key.
        /// </summary>
        public virtual void ZetInfo(string Key, string Info)
        {
            throw new DhException("Info mag alleen voor eigenschappen gezet worden");
        }

        /// <summary>
        /// Derives the status from the item's setup: DhHerbereken when there is a method, DhVast
        /// when there is neither a method nor a source item, and otherwise DhOnbepaald, which makes
        /// WaardeStatus inherit. Nothing changes for deleted items.
        /// </summary>
        public void BepaalWaardeStatus()
        {
            eItemWaardeStatus NieuweStatus = eItemWaardeStatus.DhOnbepaald;
            if (Methode != null)
                NieuweStatus = eItemWaardeStatus.DhHerbereken;

            if (NieuweStatus == eItemWaardeStatus.DhOnbepaald && mBronItem == null)
                NieuweStatus = eItemWaardeStatus.DhVast;

            if (mStatus != NieuweStatus && WijzigStatus != eWijzigStatus.DhVerwijderd)
            {
                // Moving from a computed status to a non-computed one clears the old computed
                // value through the public setter, which raises the change number.
                if (DhWaarde.MoetBerekend(mStatus) && !DhWaarde.MoetBerekend(NieuweStatus))
                {
                    Waarde = null;
                }
                mStatus = NieuweStatus;
                WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        /// <summary>
        /// The base class cannot create a dependent item and always throws.
        /// </summary>
        public virtual DhItem MaakAfhankelijkItem(DhItem BronItem)
        {
            throw new DhException("Van een item moet altijd afgeleid worden");
        }

        /// <summary>
        /// Returns null unless WaardeType is DhRelatie and a value is set. Otherwise it builds one
        /// back-reference entry per related object, each naming this item's reference as the
        /// referrer.
        /// </summary>
        public DhTerugVerwijzingenLijst MaakDeelObjectTerugVerwijzingen()
        {
            if (WaardeType != eItemWaardeType.DhRelatie)
                return null;
            if (mWaarde == null)
                return null;

            DhTerugVerwijzingenLijst Lijst = new DhTerugVerwijzingenLijst();
            DhReferentie MijnRef = Referentie;

            DhRelatie Relatie = mWaarde as DhRelatie;
            for (int t = 0; t < Relatie.Count; t++)
            {
                bool ObjectIsGeldig = true;
                // Existence is checked only when the model is complete. Missing objects are logged
                // and removed from the relation, and the item is marked changed.
                if (Model.IsCompleet)
                {
                    ObjectIsGeldig = (Model.Objecten[Relatie[t]] != null);
                }
                if (!ObjectIsGeldig)
                {
                    DhConversieLog.WriteLine("Verwijderd: Verwijzing van item " + Naam + " in " + DbObject.Naam + " naar " + Relatie[t].ToString() + " is ongeldig, want het object is verdwenen");
                    // The relation's parent is detached during RemoveAt and restored afterwards,
                    // so the removal runs with no parent attached.
                    DhBasisObject Ouder = Relatie.Ouder;
                    Relatie.Ouder = null;
                    Relatie.RemoveAt(t);
                    Relatie.Ouder = Ouder;
                    // Stepping back keeps the loop on the element that moved into slot t. For
                    // example, with [A, B, C] and B missing, t goes from 1 to 0 and the loop then
                    // checks C at index 1.
                    t--;
                    WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                else
                {
                    DhTerugVerwijzingen Terug = new DhTerugVerwijzingen(new DhDbObjectReferentie(Relatie[t]),
                        eVerwijzingsType.DhDeelObject);
                    Terug.Verwijzers.Add(MijnRef);
                    Lijst.Add(Terug);
                }
            }

            return Lijst;
        }


        /// <summary>
        /// Same procedure as MaakDeelObjectTerugVerwijzingen, but for DhOpbouw-typed values and
        /// producing DhOpbouw entries. The value is read as a DhRelatie.
        /// </summary>
        public DhTerugVerwijzingenLijst MaakOpbouwTerugVerwijzingen()
        {
            if (WaardeType != eItemWaardeType.DhOpbouw)
                return null;
            if (mWaarde == null)
                return null;

            DhTerugVerwijzingenLijst Lijst = new DhTerugVerwijzingenLijst();
            DhReferentie MijnRef = Referentie;

            DhRelatie Relatie = mWaarde as DhRelatie;
            for (int t = 0; t < Relatie.Count; t++)
            {
                bool ObjectIsGeldig = true;
                if (Model.IsCompleet)
                {
                    // With a source model set, existence is not checked, and every referenced
                    // object is kept.
                    if (Model.BronModel == null)
                    {
                        ObjectIsGeldig = (Model.Objecten[Relatie[t]] != null);
                    }
                }
                if (!ObjectIsGeldig)
                {
                    DhConversieLog.WriteLine("Verwijderd: Verwijzing van item " + Naam + " in " + DbObject.Naam + " naar " + Relatie[t].ToString() + " is ongeldig, want het object is verdwenen");
                    DhBasisObject Ouder = Relatie.Ouder;
                    Relatie.Ouder = null;
                    Relatie.RemoveAt(t);
                    Relatie.Ouder = Ouder;
                    t--;
                    WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                else
                {
                    DhTerugVerwijzingen Terug = new DhTerugVerwijzingen(new DhDbObjectReferentie(Relatie[t]),
                        eVerwijzingsType.DhOpbouw);
                    Terug.Verwijzers.Add(MijnRef);
                    Lijst.Add(Terug);
                }
            }

            return Lijst;
        }

        public virtual void DbSchrijf(bool VoegToe, Guid DatabaseId)
        {
        }

        /// <summary>
        /// Fills a DhDbItem from this item's inherited name, synonyms and sequence number, its type
        /// flags and the owning object's class id. The Eenheid, Verkort and Bron info values are
        /// copied only when non-empty. It then inserts a new record, or updates an existing one.
        /// </summary>
        public void DbSchrijfItemRecord(Guid DatabaseId)
        {
            DhDbItem DbItem = new DhDbItem();
            DbItem.Id = ObjectId;
            DbItem.Naam = Naam;
            // The stored name is cut to its first 255 characters.
            if (DbItem.Naam.Length > 255)
            {
                DbItem.Naam = DbItem.Naam.Remove(255);
            }
            DbItem.Synoniemen = Synoniemen;
            DbItem.WaardeType = WaardeType;
            DbItem.ItemType = DbItemType;
            DbItem.KlasseId = DbObject.KlasseId;
            DbItem.VerplichtOverrulebaar = VerplichtOverrulebaar;
            DbItem.ZoekbaarOverrulebaar = ZoekbaarOverrulebaar;

            String Info = GeefInfo("Eenheid");
            if (Info != "")
            {
                DbItem.Eenheid = Info;
            }

            Info = GeefInfo("Verkort");
            if (Info != "")
            {
                DbItem.VerkorteNaam = Info;
            }

            Info = GeefInfo("Bron");
            if (Info != "")
            {
                DbItem.Toelichting = Info;
            }

            DbItem.VolgNr = DbVolgNr;

            if (DhDbItem.Bestaat(DbItem.Id, DatabaseId, (byte)0))
            {
                // An existing record is left untouched for relation-typed items.
                if (WaardeType != eItemWaardeType.DhRelatie)
                {
                    DhDbItem.Wijzig(DbItem, DatabaseId, (byte)0);
                }
            }
            else
            {
                DhDbItem.VoegToe(DbItem, DatabaseId, (byte)0);
            }
        }

        public virtual void DbVerwijderRelaties(DhDbObject DbObjectVanItem, Guid DatabaseId)
        {
        }

        public virtual bool DbLees(DhDbObject DbObjectVanItem, Guid DatabaseId)
        {
            return false;
        }

        public virtual DhItem MaakZelfstandigItem()
        {
            return null;
        }

        /// <summary>
        /// Walks the source chain to find the item whose value this one shows. At each step the
        /// kenmerk, then the group kenmerk, wins when it has its own value. The loop ends because
        /// an item without a source always reports an own value.
        /// </summary>
        public DhItem BepaalWaardeHerkomst()
        {
            DhItem Kenmerk = this;
            while (!Kenmerk.HeeftEigenWaarde)
            {
                if (Kenmerk.KenmerkItem != null && Kenmerk.KenmerkItem.HeeftEigenWaarde)
                {
                    return Kenmerk.KenmerkItem;
                }
                if (Kenmerk.GroepsKenmerkItem != null && Kenmerk.GroepsKenmerkItem.HeeftEigenWaarde)
                {
                    return Kenmerk.GroepsKenmerkItem;
                }
                Kenmerk = Kenmerk.BronItem;
            }
            return Kenmerk;
        }

        public virtual bool IsBereikConsistent()
        {
            return true;
        }

        public virtual bool HeeftEigenBereikInKategorie(eBereikKategorie Kategorie)
        {
            return false;
        }

        public virtual DhBereik GeefBereikInKategorie(eBereikKategorie Kategorie)
        {
            return null;
        }

        public virtual void ZetBereikInKategorie(eBereikKategorie Kategorie, DhBereik Bereik)
        {
            throw new DhException("ZetBereikInKategorie moet overridden worden");
        }

        /// <summary>
        /// Takes the status from the database property; the value itself is left for the flex data.
        /// </summary>
        protected void DbLees(DhDbEigenschap DbEigenschap)
        {
            mStatus = StatusVanDb(DbEigenschap.WaardeStatus);
        }

        /// <summary>
        /// Marks the item incomplete, so the next value access triggers MaakItemCompleet.
        /// </summary>
        protected void DbLeesIncompleet(DhDbEigenschap DbEigenschap)
        {
            DbLees(DbEigenschap);
            mFlexDataGelezen = false;
        }

        protected virtual void MaakItemCompleet()
        {
            //geen action nodig zolang Item base class niet abstract is
            mFlexDataGelezen = true;
        }

        /// <summary>
        /// True exactly when WaardeEchtOpslaan would store the value.
        /// </summary>
        protected virtual bool HeeftFlexData()
        {
            if (!mFlexDataGelezen)
            {
                MaakItemCompleet();
            }

            eItemWaardeStatus OpslaanStatus;
            bool OpslaanWaarde = WaardeEchtOpslaan(out OpslaanStatus);
            if (OpslaanWaarde)
                return true;
            return false;
        }

        /// <summary>
        /// Writes only the filtered value into the flex-data node; the adjusted status from
        /// WaardeEchtOpslaan is discarded.
        /// </summary>
        protected virtual void NaarFlexData(XmlNode XElem)
        {
            if (!mFlexDataGelezen)
            {
                MaakItemCompleet();
            }

            eItemWaardeStatus OpslaanStatus = mStatus;
            bool OpslaanWaarde = WaardeEchtOpslaan(out OpslaanStatus);
            if (OpslaanWaarde)
            {
                DhXml.XmlWriteObject(XElem, "Waarde", "WaardeType", mWaarde);
            }
        }

        /// <summary>
        /// Resets status and value before parsing, so null or empty flex data leaves the item with
        /// an undetermined status and no value.
        /// </summary>
        protected virtual void InitFlexData()
        {
            mStatus = eItemWaardeStatus.DhOnbepaald;
            mWaarde = null;
        }

        protected void VanFlexData(String FlexData)
        {
            InitFlexData();

            if (!String.IsNullOrEmpty(FlexData))
            {
                XmlDocument Doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while the fragment
                // is parsed.
                Doc.XmlResolver = null;
                Doc.InnerXml = FlexData;

                XmlElement XElem = DhXml.XmlGetElement(Doc);

                VanFlexData(XElem);
            }
        }
        /// <summary>
        /// Accepts flex-data versions up to 4. Only version 1 carries a status. A DhKleurverwijzing
        /// whose ID is Guid.Empty is turned back into null, the same test WaardeEchtOpslaan uses to
        /// decide not to store one.
        /// </summary>
        protected virtual void VanFlexData(XmlNode XElem)
        {
            int VersieNr = DhXml.XmlReadVersion(XElem, 4, GetType().FullName);
            if (VersieNr == 1)
            {
                int StatusNr;
                StatusNr = DhXml.XmlReadInt(XElem, "Status", mKlasseNaam);
                mStatus = (eItemWaardeStatus)StatusNr;
            }

            if (VersieNr >= 1)
            {
                mWaarde = DhXml.XmlReadObject(XElem, "Waarde", "WaardeType", mKlasseNaam);
                if ((mWaarde is DhKleurverwijzing) && ((mWaarde as DhKleurverwijzing).ID == Guid.Empty))
                    mWaarde = null;
            }

            mFlexDataGelezen = true;
        }

        /// <summary>
        /// Copies the resolved values into the new item: Naam, Synoniemen, WaardeStatus, Waarde and
        /// DbVolgNr all follow the fallbacks, and Waarde may run a method.
        /// </summary>
        protected void VulZelfstandigItemIn(DhItem Nieuw)
        {
            Nieuw.mNaam = Naam;
            Nieuw.mSynoniemen = Synoniemen;
            Nieuw.mStatus = WaardeStatus;
            Nieuw.mWaarde = Waarde;
            Nieuw.ObjectId = ObjectId;
            Nieuw.DbVolgNr = DbVolgNr;
        }

        /// <summary>
        /// Returns the first sibling in the owning object whose method reports this item's ObjectId
        /// as output, or null when the item has no owner or no such sibling exists.
        /// </summary>
        internal DhItem ZoekWaardeMethodeItem()
        {
            DhDbObject Obj = DbObject;
            if ((Obj != null))
            {
                foreach (DhItem Item in Obj.Items)
                {
                    if (Item.Methode != null && Item.Methode.ItemInHuidigObjectIsUitvoer(ObjectId, true))
                    {
                        return Item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Starts from the own status and stores the value only when it is non-null. A computed
        /// status stores no value and reports DhHerbereken. DhBestekRegels values are never stored,
        /// and a DhKleurverwijzing is stored only when its ID differs from Guid.Empty.
        /// </summary>
        protected bool WaardeEchtOpslaan(out eItemWaardeStatus OpslaanStatus)
        {
            OpslaanStatus = mStatus;
            bool OpslaanWaarde = mWaarde != null;

            if (OpslaanWaarde)
            {
                if (DhWaarde.MoetBerekend(mStatus))
                {
                    OpslaanWaarde = false;
                    OpslaanStatus = eItemWaardeStatus.DhHerbereken;
                }
                else
                {
                    // geen speciale items waarderen
                    if (mWaarde is DhGeGeometrie)
                        OpslaanWaarde = true;

                    if (mWaarde is DhBestekRegels)
                        OpslaanWaarde = false;

                    if (mWaarde is DhKleurverwijzing)
                        OpslaanWaarde = (mWaarde as DhKleurverwijzing).ID != Guid.Empty;
                }
            }
            return OpslaanWaarde;
        }

        /// <summary>
        /// A straight integer cast, so both enumerations must share numbering for the database
        /// statuses.
        /// </summary>
        private static eItemWaardeStatus StatusVanDb(DhDbEigWaardeStatus DbWaardeStatus)
        {
            return (eItemWaardeStatus)DbWaardeStatus;
        }

        /// <summary>
        /// Relies on enum order: any status above DhBerekend is written as DhBerekend, then cast by
        /// its integer value.
        /// </summary>
        protected DhDbEigWaardeStatus StatusNaarDb()
        {
            eItemWaardeStatus Status = mStatus;
            if (Status > eItemWaardeStatus.DhBerekend)  // > berekend is db status
            {
                Status = eItemWaardeStatus.DhBerekend;
            }

            return (DhDbEigWaardeStatus)(int)Status;
        }

        /// <summary>
        /// Like ZoekWaardeMethodeItem, but it checks each sibling's dynamic-range method and passes
        /// false as the second argument.
        /// </summary>
        protected DhItem ZoekBereikMethodeItem()
        {
            DhDbObject Obj = DbObject;
            if ((Obj != null))
            {
                foreach (DhItem Item in Obj.Items)
                {
                    if (Item.DynamischBereikMethode != null && Item.DynamischBereikMethode.ItemInHuidigObjectIsUitvoer(ObjectId, false))
                    {
                        return Item;
                    }
                }
            }
            return null;
        }
    }
}
