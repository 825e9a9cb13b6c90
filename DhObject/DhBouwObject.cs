/*
 * Builds a building object out of part objects, each reached through a deelobject item whose
 * relation lists the ids of the related objects. Items of those part objects that are flagged
 * OvernemenInBouwObject are copied into this object lazily: reading Items calls
 * ForceerItemCompleetheid, which runs MaakAfhankelijkeItems once. That method calls LeidItemsAf
 * for each deelobject item, and LeidItemsAf uses BepaalBronnen to link each copied item to its
 * kenmerk, groepskenmerk and source items. The fields mObjectType and mItemsAfgeleid are carried
 * through comparison, copying, binary (version 5), XML (version 4) and database formats, and the
 * database writes keep derivable items out. GenereerInstanties walks every combination of related
 * part objects to build instance definitions, which SchrijfAlleWuids and ControleerCadCodes then
 * use.
 */
#region Using directives

using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DhDbData;
using DorviNo;
#endregion

namespace DhObject
{
    /// <summary>
    /// Samenstelling van deelobjecten in een 'BOuwObject'
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public
    class DhBouwObject : DhDbObject
    {
        #region Members
        /// <summary>
        /// Serves as the XML element name in XmlWrite and is passed to every DhXml read helper in
        /// XmlRead.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhBouwObject";
        /// <summary>
        /// The setter of ObjectType accepts only four values, but Read, XmlRead, DbLees and
        /// LeesIncompleet assign this field directly from stored data.
        /// </summary>
        private DhDbData.DhDbAlgObjectType mObjectType;
        /// <summary>
        /// Becomes true at the end of MaakAfhankelijkeItems and false again in
        /// VerwijderAfhankelijkeItems. It decides whether ForceerItemCompleetheid has to derive
        /// items, and it is copied, compared through ContextReplace and serialized with the object.
        /// </summary>
        private bool mItemsAfgeleid;
        /// <summary>
        /// The lock is static, so it is shared by every instance: two building objects can never
        /// derive their items at the same time, even when they are unrelated.
        /// </summary>
        private static readonly object mLockObject = new object();
        #endregion

        #region Constructors
        /// <summary>
        /// A new object starts as a plain Bouwobject whose items have not been derived yet, so the
        /// first read of Items will start derivation.
        /// </summary>
        public DhBouwObject()
            : base()
        {
            mObjectType = DhDbAlgObjectType.Bouwobject;
            mItemsAfgeleid = false;
        }

        /// <summary>
        /// The derived flag is copied together with the type, so a copy made from an object that
        /// has already derived its items will not derive them again when Items is read.
        /// </summary>
        public DhBouwObject(DhBouwObject Object)
            : base(Object)
        {
            mObjectType = Object.mObjectType;
            mItemsAfgeleid = Object.mItemsAfgeleid;
        }

        /// <summary>
        /// Like the other public constructors except the copy constructor, this one resets the type
        /// to Bouwobject and the flag to false after the base constructor has run.
        /// </summary>
        public DhBouwObject(Guid id)
            : base(id)
        {
            mObjectType = DhDbAlgObjectType.Bouwobject;
            mItemsAfgeleid = false;
        }

        public DhBouwObject(Guid id, String Naam)
            : base(id, Naam)
        {
            mObjectType = DhDbAlgObjectType.Bouwobject;
            mItemsAfgeleid = false;
        }

        public DhBouwObject(DorviNo.DhDbKlasseEnum KlasseEnum)
            : base(KlasseEnum)
        {
            mObjectType = DhDbAlgObjectType.Bouwobject;
            mItemsAfgeleid = false;
        }

        /// <summary>
        /// ContextCopy is the only caller. It takes the id of the given object and then calls
        /// base.ContextReplace directly. Calling the override instead would throw, because that
        /// override requires a DhBouwObject and DbObject here is a plain DhDbObject.
        /// </summary>
        private DhBouwObject(DhDbObject DbObject)
            : base()
        {
            mObjectType = DhDbAlgObjectType.Bouwobject;
            mItemsAfgeleid = false;
            ObjectId = DbObject.ObjectId;
            base.ContextReplace(DbObject);
        }
        #endregion

        #region New Members

        /// <summary>
        /// Hier worden eventuele afhankelijke items aangemaakt
        /// </summary>
        public override DhItems Items
        {
            // Every read of Items derives the dependent items first. Code that runs during
            // derivation reads ItemsIncompleet instead: reading Items there would re-enter
            // ForceerItemCompleetheid while the flag is still false, and the lock can be
            // re-entered by the same thread.
            get
            {
                ForceerItemCompleetheid();
                return base.Items;
            }
        }

        /// <summary>
        /// Objecttype waarin dit BO gebruikt kan worden
        /// </summary>
        public virtual DhDbData.DhDbAlgObjectType ObjectType
        {
            get { return mObjectType; }
            set
            {
                // Only the four building-object variants pass this check. ItemContainerBouwobject,
                // which NaarDbFormaat writes, is rejected here.
                if (value != DhDbData.DhDbAlgObjectType.Bouwobject
                    && value != DhDbData.DhDbAlgObjectType.FilterBouwobject
                    && value != DhDbData.DhDbAlgObjectType.SjabloonBouwobject
                    && value != DhDbData.DhDbAlgObjectType.KnijpFilterBouwobject)
                {
                    // The old value of mObjectType stays in place when the exception is thrown.
                    throw new DhException("Illegaal objecttype voor bouwobject");
                }
                mObjectType = value;
            }
        }

        public bool IsFilter
        {
            // Only FilterBouwobject counts here. KnijpFilterBouwobject gives false.
            get { return mObjectType == DhDbAlgObjectType.FilterBouwobject; }
        }
        public bool IsSjabloon
        {
            get { return mObjectType == DhDbAlgObjectType.SjabloonBouwobject; }
        }

        /// <summary>
        /// Via deze kenmerkrelatie wordt de kenmerkvergelijking geactiveerd (in het item 'keuze')
        /// </summary>
        public System.Guid KenmerkRelatie
        {
            get
            {
                // The value is looked up from the object type registered for Klasse every time the
                // property is read. When the class has no registered type, Guid.Empty is returned.
                DorviNo.DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Klasse);
                if (ObjectType == null)
                {
                    return System.Guid.Empty;
                }
                return ObjectType.KenmerkItemGuid;
            }
        }

        /// <summary>
        /// Via deze groepskenmerkrelatie wordt de kenmerkvergelijking geactiveerd (in het item 'groepskeuze')
        /// </summary>
        public System.Guid GroepsKenmerkRelatie
        {
            get
            {
                // Same lookup as KenmerkRelatie, but it returns the item guid for the group
                // kenmerk.
                DorviNo.DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Klasse);
                if (ObjectType == null)
                {
                    return System.Guid.Empty;
                }
                return ObjectType.GroepsKenmerkItemGuid;
            }
        }
        public override DorviNo.DhDbKlasseType DbKlasseType
        {
            get
            {
                // Always the same value, whatever mObjectType holds.
                return DorviNo.DhDbKlasseType.Bouwobject;
            }
        }
        public virtual bool IsEnkelvoudig
        {
            get
            {
                // GeefDeelObjectItems leaves out missing deelobject items, so a count below
                // AantalDots means at least one part group has no item. For example, with
                // AantalDots 3 and three items whose relations hold 1, 1 and 2 ids, the loop
                // returns false at the third item.
                DhItemLijst DeelItemObjecten = GeefDeelObjectItems();
                DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Klasse);
                if (DeelItemObjecten.Count != ObjectType.AantalDots)
                {
                    return false;
                }
                for (int i = 0; i < DeelItemObjecten.Count; i++)
                {
                    DhItemDeelObject DeelItemObject = DeelItemObjecten[i] as DhItemDeelObject;
                    // A null relation and a relation with several ids both make the object not
                    // single-valued.
                    if (DeelItemObject.Relatie == null || DeelItemObject.Relatie.Count != 1)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        protected bool ItemsAfgeleid
        {
            // Protected, so subclasses can mark derivation as done or reset it without going
            // through MaakAfhankelijkeItems.
            get { return mItemsAfgeleid; }
            set { mItemsAfgeleid = value; }
        }
        //------------------------------------------ Equalsmethoden -----------------------------------------
        public override bool Equals(IDhBasisObject PA)
        {
            // The type is compared only when the other object is also a building object. Any other
            // kind of object goes straight to the base comparison.
            if (PA is DhBouwObject)
            {
                DhBouwObject Ander = PA as DhBouwObject;
                if (mObjectType != Ander.mObjectType)
                {
                    return false;
                }
            }
            return base.Equals(PA);
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Unlike Equals, this method does not fall back to the base for other kinds of
            // objects: any argument that is not a DhBouwObject throws.
            if (!(Obj is DhBouwObject))
            {
                throw new DhException("Illegale aanroep van DhBouwObject.ContextReplace");
            }
            DhBouwObject Ander = Obj as DhBouwObject;
            if (mObjectType != Ander.mObjectType)
            {
                return false;
            }
            return base.ContextEquals(Ander);
        }
        //------------------------------------------- Copymethoden ------------------------------------------
        public override IDhBasisObject Copy()
        {
            // The copy constructor copies both fields, including the derived flag.
            return new DhBouwObject(this);
        }

        public override IDhBasisObject ContextCopy()
        {
            // The private constructor resets both fields to their defaults, so they are copied
            // again after it has run.
            DhBouwObject Kopie = new DhBouwObject(base.ContextCopy() as DhDbObject);
            Kopie.mObjectType = mObjectType;
            Kopie.mItemsAfgeleid = mItemsAfgeleid;
            return Kopie;
        }
        //------------------------------------------- Assignments -------------------------------------------
        public override void ContextReplace(IDhBasisObject Obj)
        {
            // The own fields are set before the base data is replaced. An argument of any other
            // kind throws, and the object is left unchanged.
            if (!(Obj is DhBouwObject))
            {
                throw new DhException("Illegale aanroep van DhBouwObject.ContextReplace");
            }
            DhBouwObject Ander = Obj as DhBouwObject;
            mObjectType = Ander.mObjectType;
            mItemsAfgeleid = Ander.mItemsAfgeleid;
            base.ContextReplace(Ander);
        }
        //------------------------------------------- Binaire methodes --------------------------------------
        public override void Write(BinaryWriter Bestand)
        {
            // Layout of format version 5: version int, type int, derived flag bool, then the base
            // data. Read must consume these values in exactly this order.
            int Versie = 5;
            Bestand.Write(Versie);
            int Type = (int)mObjectType;
            Bestand.Write(Type);
            Bestand.Write(mItemsAfgeleid);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 to 5 are accepted. Traced per version: v1 has no type, then a bool; v2
            // has a filter bool, then a bool; v3 has only a filter bool; v4 has a type int; v5 has
            // a type int and the flag bool. The base data follows in every version.
            int Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 5)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhBouwObject");
            }
            // Versions 2 and 3 stored only whether the object was a filter, so the other two
            // variants cannot come from these versions.
            if (Versie == 2 || Versie == 3)
            {
                if (Bestand.ReadBoolean())
                {
                    mObjectType = DhDbAlgObjectType.FilterBouwobject;
                }
                else
                {
                    mObjectType = DhDbAlgObjectType.Bouwobject;
                }
            }
            else if (Versie >= 4)
            {
                int Type = Bestand.ReadInt32();
                // The stored int is cast without the check that the ObjectType setter applies.
                mObjectType = (DhDbAlgObjectType)Type;
            }
            else
            {
                mObjectType = DhDbAlgObjectType.Bouwobject;
            }
            if (Versie >= 5)
            {
                mItemsAfgeleid = Bestand.ReadBoolean();
            }
            else
            {
                // Versions older than 5 did not store the flag, so the items of such an object are
                // derived on the next read of Items.
                mItemsAfgeleid = false;
            }
            // Because && short-circuits, this bool is read only for versions 1 and 2. When it is
            // true, loading stops with the exception.
            if (Versie <= 2 && Bestand.ReadBoolean())
            {
                throw new DhException("Varianttabellen worden niet meer ondersteund");
            }
            if (Versie >= 1)
            {
                // The base data is read last to mirror the order used by Write.
                base.Read(Bestand);
            }
        }
        //------------------------------------------- Database-methodes -------------------------------------
        public override void DbSchrijfRelaties(Guid DatabaseId)
        {
            // Derivable items are collected first, because ItemsIncompleet cannot be changed while
            // it is being enumerated.
            DhItemLijst Afleidbaar = new DhItemLijst();
            foreach (DhItem Item in ItemsIncompleet)
            {
                if (IsItemAfleidbaar(Item))
                {
                    Afleidbaar.Add(Item);
                }
            }
            // Ouder is cleared around each change to the list and restored afterwards. Removing
            // and re-adding the items therefore happens while the list is detached from this
            // object.
            ItemsIncompleet.Ouder = null;
            for (int i = 0; i < Afleidbaar.Count; i++)
            {
                ItemsIncompleet.Remove(Afleidbaar[i].ObjectId);
            }
            ItemsIncompleet.Ouder = this;
            // The base write runs with the list attached and the derivable items removed, so only
            // the items that belong to this object itself are written as relations.
            base.DbSchrijfRelaties(DatabaseId);
            ItemsIncompleet.Ouder = null;
            for (int i = 0; i < Afleidbaar.Count; i++)
            {
                // The removed items are put back, so the object in memory still has all its
                // derived items after the write.
                ItemsIncompleet.Add(Afleidbaar[i]);
            }
            ItemsIncompleet.Ouder = this;
        }

        public override void DbLees(DhDbData.DhDbAlgObject DbAlgObject)
        {
            // The type is taken from the database record before the base reads the rest of it. For
            // a stored item container this is ItemContainerBouwobject, as written by
            // NaarDbFormaat.
            mObjectType = DbAlgObject.AlgObjectType;
            base.DbLees(DbAlgObject);
        }

        public override void DbVulVerwijderdeItems(DhItemLijst TeVerwijderen)
        {
            // Each derivable item that is not yet marked deleted is marked now, and a dependent
            // item built from its BronItem is queued for deletion. Items already marked are
            // skipped, so a second call does not queue them again.
            foreach (DhItem Item in ItemsIncompleet)
            {
                if (IsItemAfleidbaar(Item) && Item.WijzigStatus != LorsaLin.eWijzigStatus.DhVerwijderd)
                {
                    Item.WijzigStatus = LorsaLin.eWijzigStatus.DhVerwijderd;
                    DhItem Afhankelijk = Item.MaakAfhankelijkItem(Item.BronItem);
                    TeVerwijderen.Add(Afhankelijk);
                }
            }
            base.DbVulVerwijderdeItems(TeVerwijderen);
        }

        public override void LeesIncompleet(DhDbData.DhDbAlgObject DbAlgObject)
        {
            // Same as DbLees: the type is set before the base reads the partial data.
            mObjectType = DbAlgObject.AlgObjectType;
            base.LeesIncompleet(DbAlgObject);
        }

        public override void LeesRestant(DhDbObject Object)
        {
            base.LeesRestant(Object);
        }
        //------------------------------------------- XML methodes ------------------------------------------
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base data becomes a child of this element before the attributes are added.
            // XmlRead takes ChildNodes[0] as the base element, so the base data must stay the
            // first child.
            XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Element, 4);
            base.XmlWrite(Element);
            int Type = (int)mObjectType;
            DhXml.XmlWriteAttribute(Element, "ObjectType", Type);
            DhXml.XmlWriteAttribute(Element, "ItemsAfgeleid", mItemsAfgeleid);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            // XML versions differ from the binary ones. v1 has no type; v2 has the IsFilter bool;
            // v3 has the ObjectType int; v4 adds ItemsAfgeleid.
            int Versie = DhXml.XmlReadVersion(Element, 4, mKlasseNaam);
            if (Versie >= 1)
            {
                // The base data is read before the attributes, mirroring the nesting written by
                // XmlWrite.
                base.XmlRead(Element.ChildNodes[0]);
            }
            if (Versie == 2)
            {
                if (DhXml.XmlReadBool(Element, "IsFilter", mKlasseNaam))
                {
                    mObjectType = DhDbAlgObjectType.FilterBouwobject;
                }
                else
                {
                    mObjectType = DhDbAlgObjectType.Bouwobject;
                }
            }
            else if (Versie >= 3)
            {
                int Type = DhXml.XmlReadInt(Element, "ObjectType", mKlasseNaam);
                // The stored int is cast without the check that the ObjectType setter applies.
                mObjectType = (DhDbAlgObjectType)Type;
            }
            else
            {
                mObjectType = DhDbAlgObjectType.Bouwobject;
            }
            if (Versie >= 4)
            {
                mItemsAfgeleid = DhXml.XmlReadBool(Element, "ItemsAfgeleid", mKlasseNaam);
                // Returning here keeps the flag that was just read. Older versions fall through
                // and get false, so their items are derived again.
                return;
            }
            mItemsAfgeleid = false;
        }
        //------------------------------------------- Diverse methodes --------------------------------------

        public override void ForceerItemCompleetheid()
        {
            // Double-checked locking: the first test avoids the lock once items have been derived.
            // The second test inside the lock stops a thread that waited on the lock from deriving
            // again after another thread has already finished.
            if (!mItemsAfgeleid)
            {
                lock (mLockObject)
                {
                    if (!mItemsAfgeleid)
                    {
                        // MaakAfhankelijkeItems sets mItemsAfgeleid only as its last step, so
                        // other threads see true only after derivation is complete.
                        MaakAfhankelijkeItems();
                    }
                }
            }
        }

        public override void OnderhoudItemContainer()
        {
            // Only an object that the model treats as item container gets this upkeep. For every
            // DOT of its class it makes sure a deelobject item exists, named after the display
            // name of that DOT type.
            if (Model.IsItemContainer(this))
            {
                List<int> Dots = AldeRenDictionary.GeefDOTsVanBOT(Klasse);
                for (int i = 0; i < Dots.Count; i++)
                {
                    DhDbObjectType DotType = AldeRenDictionary.ObjectType(Dots[i]);
                    System.Guid ItemGuid = DotType.DeelobjectItemGuid;
                    // This read of Items triggers derivation first.
                    DhItem DeelItem = Items[ItemGuid];
                    if (DeelItem == null)
                    {
                        DeelItem = new DhItemDeelObject(ItemGuid);
                        DeelItem.Naam = DotType.AfbeeldNaam;
                        Items.Add(DeelItem);
                        // The object is marked changed only when an item was actually added, so a
                        // second call with nothing missing leaves the status unchanged.
                        WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                    }
                }
            }
            // The base upkeep runs for every object, whether it is a container or not.
            base.OnderhoudItemContainer();
        }

        /// <summary>
        /// Geeft een relatie met alle deelobject-items, zoals deze in dit object zijn gerelateerd
        /// </summary>
        public virtual DhItemLijst GeefDeelObjectItems()
        {
            // ItemsIncompleet is read so that derivation is not triggered. The result follows the
            // order of the DOT list and leaves out missing items, so its count can be lower than
            // the number of DOTs, which IsEnkelvoudig relies on.
            DhItemLijst Items = new DhItemLijst();
            List<int> Dots = AldeRenDictionary.GeefDOTsVanBOT(Klasse);
            for (int i = 0; i < Dots.Count; i++)
            {
                System.Guid ItemGuid = AldeRenDictionary.ObjectType(Dots[i]).DeelobjectItemGuid;
                DhItem DeelItem = ItemsIncompleet[ItemGuid];
                if (DeelItem != null)
                {
                    Items.Add(DeelItem);
                }
            }
            return Items;
        }

        /// <summary>
        /// Controleert of het object het huidig geselecteerde deelobject bevat
        /// </summary>
        public override bool MagDeelObject(DhDeelObject DeelObject)
        {
            // The cases in order: a null part gives false, Populariteit of 99 or more gives false,
            // and a part that cannot be related gives false. A part group that has no item yet
            // gives true. An existing item gives true only when it has a BronItem whose object is
            // an item container.
            if (DeelObject == null)
            {
                return false;
            }
            if (DeelObject.Populariteit >= 99)
            {
                return false;
            }

            // Guid.Empty from GeefDeelObjectRelatie is treated everywhere in this class as meaning
            // that the part object cannot be related.
            Guid GroepsGuid = GeefDeelObjectRelatie(DeelObject);
            if (GroepsGuid == Guid.Empty)
            {
                return false;
            }
            // Items is read here, so derived items are in place before the check is made.
            DhItem DeelObjectItem = Items[GroepsGuid];
            if (DeelObjectItem == null)
            {
                return true;
            }
            if (DeelObjectItem.BronItem == null)
            {
                return false;
            }
            if (!DeelObjectItem.BronItem.DbObject.IsItemContainer)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Controleert of het bouwobject het gegeven deelobject bevat
        /// </summary>
        public bool HeeftDeelObject(DhDeelObject DeelObject)
        {
            // Gives false when no item exists or when the item's value is not a DhRelatie. Because
            // Items is used, derivation happens first.
            Guid GroepsGuid = GeefDeelObjectRelatie(DeelObject);
            if (GroepsGuid == Guid.Empty)
            {
                return false;
            }
            DhItemDeelObject DeelObjectItem = Items[GroepsGuid] as DhItemDeelObject;
            if (DeelObjectItem == null)
            {
                return false;
            }
            DhRelatie Relatie = DeelObjectItem.Waarde as DhRelatie;
            if (Relatie == null)
            {
                return false;
            }
            int i = Relatie.IndexOf(DeelObject.ObjectId);
            return (i >= 0);
        }

        /// <summary>
        /// Voegt een deelobject toe aan het bouwobject
        /// </summary>
        public void VoegDeelObjectToe(DhDeelObject DeelObject, Boolean IsTijdelijk = false)
        {
            // When the part cannot be related, the method throws before anything is changed.
            Guid GroepsGuid = GeefDeelObjectRelatie(DeelObject);
            if (GroepsGuid == Guid.Empty)
            {
                throw new DhException("Kan deelobject niet aan bouwobject relateren");
            }
            // ItemsIncompleet is used here, so adding a part never triggers derivation.
            DhItemDeelObject DeelObjectItem = ItemsIncompleet[GroepsGuid] as DhItemDeelObject;
            if (DeelObjectItem == null)
            {
                // A new item takes its BronItem from the item container of this class, looked up
                // by the item's own id.
                DhDbObject BronObject = Model.GeefItemContainer(Klasse);
                DeelObjectItem = new DhItemDeelObject(GroepsGuid);
                DeelObjectItem.BronItem = BronObject.Items[DeelObjectItem.ObjectId];
                if (IsTijdelijk)
                {
                    // A temporary item goes in through AddOnly; a permanent one goes through Add.
                    ItemsIncompleet.AddOnly(DeelObjectItem);
                }
                else
                {
                    ItemsIncompleet.Add(DeelObjectItem);
                }
            }
            DhRelatie Relatie = DeelObjectItem.Waarde as DhRelatie;
            if (Relatie == null)
            {
                Relatie = new DhRelatie();
            }
            else
            {
                // When the item does not hold its own value, its relation is copied before it is
                // changed, so the relation it inherited stays untouched.
                if (!DeelObjectItem.HeeftEigenWaarde)
                {
                    Relatie = new DhRelatie(Relatie);
                }
            }

            if (IsTijdelijk)
            {
                // For a temporary addition the owner is cleared while the value is set and
                // restored afterwards. The value change is therefore made while the item is
                // detached from its owner.
                DhBasisObject Ouder = DeelObjectItem.Ouder;
                DeelObjectItem.Ouder = null;

                Relatie.Add(DeelObject.ObjectId);
                DeelObjectItem.Waarde = Relatie;

                DeelObjectItem.Ouder = Ouder;

            }
            else
            {
                Relatie.Add(DeelObject.ObjectId);
                DeelObjectItem.Waarde = Relatie;
            }

        }

        /// <summary>
        /// Verwijder een deelobject uit het bouwobject
        /// </summary>
        public void VerwijderDeelObject(DhDeelObject DeelObject)
        {
            // Both cases that cannot be handled throw before anything is changed: a part that
            // cannot be related, and a part group that has no item.
            Guid GroepsGuid = GeefDeelObjectRelatie(DeelObject);
            if (GroepsGuid == Guid.Empty)
            {
                throw new DhException("Kan deelobject niet aan bouwobject relateren");
            }
            DhItemDeelObject DeelObjectItem = ItemsIncompleet[GroepsGuid] as DhItemDeelObject;
            if (DeelObjectItem == null)
            {
                throw new DhException("Deelobject zit niet in bouwobject");
            }
            DhRelatie Relatie = DeelObjectItem.Waarde as DhRelatie;
            // Copy-on-write as in VoegDeelObjectToe, so removing an id never changes an inherited
            // relation in place.
            if (Relatie != null && !DeelObjectItem.HeeftEigenWaarde)
            {
                Relatie = new DhRelatie(Relatie);
            }
            Relatie.Remove(DeelObject.ObjectId);
            DeelObjectItem.Waarde = Relatie;
        }

        /// <summary>
        /// Geef een lijst met deelobjecten die in het opgegeven deelgoep voorkomen
        /// </summary>
        public DhDbObjectenLijst GeefDeelObjecten(System.Guid DeelGuid)
        {
            // An empty list is returned when the item or its relation is missing. Otherwise each
            // id is looked up in Model.Objecten, in the order of the relation.
            DhDbObjectenLijst Lijst = new DhDbObjectenLijst();
            DhItem DeelObjectItem = ItemsIncompleet[DeelGuid];
            if (DeelObjectItem == null)
            {
                return Lijst;
            }
            DhRelatie Relatie = (DeelObjectItem as DhItemDeelObject).Relatie;
            if (Relatie == null)
            {
                return Lijst;
            }
            for (int i = 0; i < Relatie.Count; i++)
            {
                System.Guid DbId = Relatie[i];
                Lijst.Add(Model.Objecten[DbId]);
            }
            return Lijst;
        }

        public virtual DhDbObjectenLijst GeefGeevalueerdeDeelObjecten(System.Guid DeelGuid)
        {
            // A virtual hook. LeidItemsAf and the parameterless GeefGeevalueerdeDeelObjecten call
            // it, so an override changes which part objects items are derived from. Here it
            // returns exactly what GeefDeelObjecten returns.
            return GeefDeelObjecten(DeelGuid);
        }

        /// <summary>
        /// Geef een lijst met deelobjecten die in het opgegeven deelgoep voorkomen
        /// </summary>
        public DhDbObjectenLijst GeefDeelObjecten(DhDbKlasseEnum KlasseEnum)
        {
            // The class is mapped to its deelobject item guid. When the class has no registered
            // type, an empty list is returned.
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(KlasseEnum);
            if (ObjectType == null)
            {
                return new DhDbObjectenLijst();
            }
            return GeefDeelObjecten(ObjectType.DeelobjectItemGuid);
        }

        /// <summary>
        /// Geef een lijst met alle deelobjecten die in dit object voorkomen
        /// </summary>
        public DhDbObjectenLijst GeefDeelObjecten()
        {
            // The lists of all present deelobject items are joined, in the order
            // GeefDeelObjectItems returns them.
            DhDbObjectenLijst Lijst = new DhDbObjectenLijst();
            DhItemLijst Items = GeefDeelObjectItems();
            for (int i = 0; i < Items.Count; i++)
            {
                DhDbObjectenLijst DeelList = GeefDeelObjecten(Items[i].ObjectId);
                Lijst.AddRange(DeelList);
            }
            return Lijst;
        }

        /// <summary>
        /// Ids van alle relaties
        /// </summary>
        public DhBasisGuidLijst GeefDeelObjectIds()
        {
            // Relations that are null are skipped. The ids keep the item order first and then the
            // relation order.
            DhBasisGuidLijst AllIds = new DhBasisGuidLijst();
            DhItemLijst Items = GeefDeelObjectItems();
            for (int i = 0; i < Items.Count; i++)
            {
                DhRelatie DeelRelatie = (Items[i] as DhItemDeelObject).Relatie;
                if (DeelRelatie != null)
                {
                    for (int j = 0; j < DeelRelatie.Count; j++)
                    {
                        AllIds.Add(DeelRelatie[j]);
                    }
                }
            }

            return AllIds;
        }

        /// <summary>
        /// Geef een lijst met alle deelobjecten die in dit object voorkomen
        /// Aangevuld met evenutele meerdere objecten uit kenmerkvergelijking en formule
        /// </summary>
        public DhDbObjectenLijst GeefGeevalueerdeDeelObjecten()
        {
            // Unlike GeefDeelObjecten(), this walks every DOT of the class, not only the items
            // that are present. It calls the virtual per-group method, so an override can supply
            // objects for a group that has no item here.
            DhDbObjectenLijst Lijst = new DhDbObjectenLijst();
            List<int> Dots = AldeRenDictionary.GeefDOTsVanBOT(Klasse);
            for (int i = 0; i < Dots.Count; i++)
            {
                System.Guid ItemGuid = AldeRenDictionary.ObjectType(Dots[i]).DeelobjectItemGuid;
                DhDbObjectenLijst DeelList = GeefGeevalueerdeDeelObjecten(ItemGuid);
                Lijst.AddRange(DeelList);
            }
            return Lijst;
        }

        /// <summary>
        /// Geef een lijst met alle eventuele opbouwobjecten die in dit object voorkomen
        /// </summary>
        public DhDbObjectenLijst GeefOpbouwObjecten()
        {
            // Only the first object of each group is tested. When it is a DhOpbouwObject, the
            // whole group is added; for example, a group holding an opbouw object followed by two
            // other objects adds all three.
            DhItemLijst Items = GeefDeelObjectItems();
            DhDbObjectenLijst Lijst = new DhDbObjectenLijst();
            for (int i = 0; i < Items.Count; i++)
            {
                DhDbObjectenLijst DeelList = GeefDeelObjecten(Items[i].ObjectId);
                if (DeelList.Count > 0)
                {
                    if (DeelList[0] is DhOpbouwObject)
                    {
                        Lijst.AddRange(DeelList);
                    }
                }
            }
            return Lijst;
        }

        /// <summary>
        /// Dit object genereert de in het bouwobject opgenomen items
        /// </summary>
        public virtual void MaakAfhankelijkeItems()
        {
            // The snapshot separates items that existed before from those generated by LeidItemsAf
            // in this run.
            DhItemLijst Vooraf = ItemsIncompleet.MaakLijst();  // Onthoud de vooraf aanwezige items

            DhItemLijst DeelObjectItems = GeefDeelObjectItems();
            for (int i = 0; i < DeelObjectItems.Count; i++)
            {
                Guid DeelGuid = DeelObjectItems[i].ObjectId;
                // Each deelobject item is processed on its own, and LeidItemsAf keeps items that
                // belong to other container classes. The groups therefore do not remove each
                // other's derived items.
                LeidItemsAf(DeelGuid);  // Leid items af van onderliggende objecten
            }
            // Markeer de gegenereerde items als verwijderd
            foreach (DhItem Item in ItemsIncompleet)
            {
                // Every item missing from the snapshot was generated now and is forced to deleted
                // status. VerwijderAfhankelijkeItems and DbVulVerwijderdeItems then treat it as
                // removable.
                if (Vooraf.IndexOf(Item.ObjectId) < 0)
                {
                    // Dit item is gegenereerd, markeer deze als mogelijke verwijderd
                    Item.ForceerWijzigStatus(LorsaLin.eWijzigStatus.DhVerwijderd);
                }
            }
            BepaalItemWaardeStatussen(false);
            // The flag is set only after every step has finished, which ForceerItemCompleetheid
            // relies on.
            mItemsAfgeleid = true;
        }

        /// <summary>
        /// Verwijder de items die worden overgenomen van de sub-objecten
        /// </summary>
        public virtual void VerwijderAfhankelijkeItems()
        {
            // When nothing has been derived, the call does nothing and the flag stays false.
            if (!mItemsAfgeleid)
            {
                return;  // Afgeleide items zijn nog niet aangemaakt
            }

            DhItemLijst TeVerwijderen = new DhItemLijst();
            DhItemLijst AlVerwijderd = new DhItemLijst();
            // Items are collected before any removal, so the collection is not changed while it is
            // being enumerated. Since the flag is true, reading Items here does not start
            // derivation.
            foreach (DhItem Item in Items)
            {
                if (IsItemAfleidbaar(Item))
                {
                    if (Item.WijzigStatus == LorsaLin.eWijzigStatus.DhVerwijderd)
                    {
                        TeVerwijderen.Add(Item);  // Item mag definitief verwijderd worden
                    }
                    else
                    {
                        AlVerwijderd.Add(Item);
                    }
                }
            }
            // Both lists are removed, so every derivable item goes whatever its status.
            for (int i = 0; i < TeVerwijderen.Count; i++)
            {
                Items.Remove(TeVerwijderen[i].ObjectId);  // Item inderdaad verwijderen
            }

            for (int i = 0; i < AlVerwijderd.Count; i++)
            {
                Items.Remove(AlVerwijderd[i].ObjectId);  // Item inderdaad verwijderen
            }
            // With the flag cleared, the next read of Items derives everything again.
            mItemsAfgeleid = false;
        }

        public void LeidItemsAf(Guid DeelGuid)
        {

            #region Alle items uit de DeelGuidset overzetten naar de mIncompleet-set

            // Only items whose container has the same class as this group's item container are
            // taken from the part objects.
            DorviNo.DhDbKlasseEnum ItemContainerKlas = GeefDeelObjectRelatieType(DeelGuid);

            // The table is keyed by item id, so each item id appears at most once.
            System.Collections.Hashtable AlleItems = new System.Collections.Hashtable();  // Alle nog te onderzoeken items

            foreach (DhItem ItemX in ItemsIncompleet)
            {
                if (ItemX.OvernemenInBouwObject)
                {
                    // Pass-through items of other container classes are put in the set, so the
                    // next pass keeps them instead of removing them.
                    if (ItemX.GeefContainerItem().DbObject.Klasse != ItemContainerKlas)
                    {
                        AlleItems.Add(ItemX.ObjectId, ItemX);
                    }
                }

            }
            DhDbObjectenLijst Deelobjecten = GeefGeevalueerdeDeelObjecten(DeelGuid);


            for (int j = 0; j < Deelobjecten.Count; j++)
            {
                foreach (DhItem ItemX in Deelobjecten[j].Items)
                {
                    if (ItemX.OvernemenInBouwObject)
                    {
                        if (ItemX.GeefContainerItem().DbObject.Klasse == ItemContainerKlas)
                        {
                            // When several part objects carry the same item id, the first one
                            // wins. For example, if parts A and B both have item X, X is taken
                            // from A.
                            if (!AlleItems.ContainsKey(ItemX.ObjectId))
                            {
                                AlleItems.Add(ItemX.ObjectId, ItemX);
                            }
                        }
                    }
                }
            }
            #endregion
            #region De 'oude' items item de set worden aangepast

            DhItemLijst TeVerwijderen = new DhItemLijst();
            foreach (DhItem ItemX in ItemsIncompleet)
            {
                if (ItemX.OvernemenInBouwObject)
                {
                    // Zoek bij de elementen die al in het systeem voorkomen
                    if (AlleItems.ContainsKey(ItemX.ObjectId))
                    {   // Nog te verwerken item in set
                        BepaalBronnen(ItemX, ItemX.GeefContainerItem().DbObject);
                        AlleItems.Remove(ItemX.ObjectId); // Item immers al aanwezig
                    }
                    else
                    {
                        // Pass-through items that no part object of this group supplies anymore
                        // are removed after the loop, so the list is not changed while it is being
                        // enumerated.
                        TeVerwijderen.Add(ItemX);
                    }
                }
            }
            for (int i = 0; i < TeVerwijderen.Count; i++)
            {
                ItemsIncompleet.Remove(TeVerwijderen[i].ObjectId);
            }
            #endregion
            #region De 'nieuwe' items

            // Only entries that no existing item matched are left in the set. For each, a
            // dependent item is made with the part object's item as its own source, added to the
            // list, and linked through BepaalBronnen.
            foreach (DhItem ItemX in AlleItems.Values)
            {
                DhItem NieuwItem = ItemX.MaakAfhankelijkItem(ItemX);
                ItemsIncompleet.Add(NieuwItem);
                BepaalBronnen(NieuwItem, ItemX.GeefContainerItem().DbObject);
            }
            #endregion


        }

        /// <summary>
        /// Verwijder bouwobjecten en opbouwobjecten die niet worden gerefereerd
        /// Een opbouwobject wordt alleen verwijdert als het een kind is van het opgegeven papa object
        /// </summary>
        public void VerwijderItemOpbouwEnWezen(string NaamPapa)
        {
            // A worklist that starts with this object's id. Ids are taken from the front and
            // removed at the end of each pass, and deleted opbouw objects add their related ids to
            // the back.
            DhBasisGuidLijst Lijst = new DhBasisGuidLijst();
            Lijst.Add(ObjectId);
            DhModel Document = Model;
            while (Lijst.Count > 0)
            {
                DhBouwObject BO = Document[Lijst[0]] as DhBouwObject;
                // Only a building object that no opbouw item refers to is processed. Any other id
                // is just dropped from the worklist.
                if (BO != null
                    && Document.GeefTerugVerwijzingen(BO, eVerwijzingsType.DhOpbouw).Verwijzers.Count == 0)
                {
                    bool Verwijder = true;
                    DhDbObjectenLijst Kinderen = BO.GeefDeelObjecten();
                    // An empty NaamPapa turns off the parent-name test. In that case this object
                    // itself is never deleted and only its children are considered.
                    if (NaamPapa != "")
                    {
                        for (int i = 0; i < Kinderen.Count; i++)
                        {
                            // The flag is reset for each child, so after this loop it holds the
                            // result for the last child examined. With no children it stays true.
                            Verwijder = false;
                            if (Kinderen[i] is DhOpbouwObject || Kinderen[i].Klasse == DorviNo.DhDbKlasseEnum.Gbo)
                            {
                                // The building object is deleted only when one of its opbouw or
                                // Gbo children has a tree parent with the given name.
                                DhDbObject Papa = Document[Kinderen[i].BoomOuder];
                                if (Papa != null && Papa.Naam == NaamPapa)
                                {
                                    Verwijder = true;
                                    Document.VerwijderObject(Lijst[0]);
                                }
                            }
                        }
                    }

                    if (Verwijder)
                    {
                        for (int i = 0; i < Kinderen.Count; i++)
                        {
                            // A child is deletable only when no object refers to it as a part
                            // object. When a name is given, its tree parent must also exist and
                            // carry that name.
                            if (Document.GeefTerugVerwijzingen(Kinderen[i], eVerwijzingsType.DhDeelObject).Verwijzers.Count > 0)
                            {
                                Verwijder = false;
                            }
                            else
                            {
                                Verwijder = true;
                            }

                            if (Verwijder && NaamPapa != "")
                            {
                                DhDbObject Papa = Document[Kinderen[i].BoomOuder];
                                if (Papa == null)
                                {
                                    Verwijder = false;
                                }
                                else if (Papa.Naam != NaamPapa)
                                {
                                    Verwijder = false;
                                }
                            }
                            if (Verwijder)
                            {
                                Document.VerwijderObject(Kinderen[i].ObjectId);
                                if (Kinderen[i] is DhOpbouwObject)
                                {
                                    // The objects related from a deleted opbouw object's opbouw
                                    // items are queued, so the deletion spreads to the building
                                    // objects they point to.
                                    DhItemLijst Items = Kinderen[i].GeefItemsVanType(LorsaLin.eItemWaardeType.DhOpbouw);
                                    for (int j = 0; j < Items.Count; j++)
                                    {
                                        DhItemOpbouw ItemOpbouw = Items[j] as DhItemOpbouw;
                                        if (ItemOpbouw.Relatie != null)
                                        {
                                            for (int l = 0; l < ItemOpbouw.Relatie.Count; l++)
                                            {
                                                Lijst.Add(ItemOpbouw.Relatie[l]);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                Lijst.RemoveAt(0);
            }
        }

        public bool IsItemAfleidbaar(DhItem Item)
        {
            // Standalone items are never derivable.
            if (Item.IsZelfstandig)  // Alleen zelfstandige items zijn (soms) eigenschap van dit object
            {
                return false;
            }
            // An item whose source is a building object that acts as item container is not
            // derivable. Every other item is, including one with no BronItem at all.
            if (Item.BronItem != null)
            {
                DhDbObject DbObj = Item.BronItem.DbObject;
                if (DbObj != null && DbObj is DhBouwObject)
                {
                    if (DbObj.IsItemContainer)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void GenereerInstanties(DhDbObjectenLijst InstantieLijst, DhModel InstantieModel)
        {
            // This overload always generates properties.
            GenereerInstanties(InstantieLijst, InstantieModel, true);
        }
        public void GenereerInstanties(DhDbObjectenLijst InstantieLijst, DhModel InstantieModel, Boolean GenereerEigenschappen)
        {
            int i;
            DhItemLijst DeelObjecten;

            // Maak een lijst met alle mogelijke combinaties van de deelobjecten
            DeelObjecten = GeefDeelObjectItems();

            // Only non-empty relations are kept, so an empty group drops out of the combinations
            // instead of leaving none. When no group has members, nothing is generated.
            System.Collections.Generic.List<DhRelatie> Relaties = new System.Collections.Generic.List<DhRelatie>(DeelObjecten.Count);
            System.Collections.Generic.List<int> RelatiePointers = new System.Collections.Generic.List<int>(DeelObjecten.Count);
            for (i = 0; i < DeelObjecten.Count; i++)
            {
                DhItemDeelObject ItemDeelObject = DeelObjecten[i] as DhItemDeelObject;
                if (ItemDeelObject.Relatie != null && ItemDeelObject.Relatie.Count > 0)
                {
                    Relaties.Add(ItemDeelObject.Relatie);
                    RelatiePointers.Add(0);
                }
            }
            if (RelatiePointers.Count > 0)
            {
                // Odometer enumeration with the last pointer turning fastest. For groups of sizes
                // 2 and 3 the pointer pairs run (0,0), (0,1), (0,2), (1,0) and so on to (1,2).
                // Then the carry moves the first pointer to 2 and the loop stops after 6
                // instances.
                while (RelatiePointers[0] < Relaties[0].Count)
                {
                    DhBasisGuidLijst DeelObjectGuids = new DhBasisGuidLijst(RelatiePointers.Count);
                    for (i = 0; i < RelatiePointers.Count; i++)
                    {
                        Guid DeelObjectId = Relaties[i][RelatiePointers[i]];
                        DeelObjectGuids.Add(DeelObjectId);
                    }
                    // The chosen ids follow the order of the non-empty groups. Each instance
                    // definition refers to this object by ObjectId.
                    DhInstantieDefinitie Instantie = new DhInstantieDefinitie(InstantieModel, ObjectId, DeelObjectGuids, GenereerEigenschappen);
                    if (GenereerEigenschappen)
                    {
                        Instantie.InstantieerEnkelvoudigeBOs(InstantieModel.BronModel, InstantieModel);
                    }
                    InstantieLijst.Add(Instantie);

                    // Zet pointers op volgende combinatie (carry/borrow)
                    int j = RelatiePointers.Count - 1;
                    RelatiePointers[j] = RelatiePointers[j] + 1;
                    // When a pointer reaches the size of its relation, it goes back to 0 and the
                    // pointer to its left is increased. The first pointer is never reset, and its
                    // overflow ends the outer loop.
                    while (j > 0 && RelatiePointers[j] == Relaties[j].Count)
                    {
                        RelatiePointers[j] = 0;
                        j--;
                        RelatiePointers[j] = RelatiePointers[j] + 1;
                    }
                }
            }

        }

        public void SchrijfAlleWuids(String PadNaam)
        {
            // All instances are made in a fresh model whose BronModel is this object's model, so
            // the model this object belongs to is not given the generated instances.
            DhModel GenModel = new DhModel();
            GenModel.BronModel = Model;
            DhItemLijst AmbteLijst = GeefOpbouwItems();
            System.Collections.Generic.List<DhDbObjectenLijst> AmbteListen = new System.Collections.Generic.List<DhDbObjectenLijst>();
            // For each opbouw item, the instances of every default building object go into a
            // separate list at the same index as the item.
            for (int k = 0; k < AmbteLijst.Count; k++)
            {
                DhDbObjectenLijst TempList = new DhDbObjectenLijst();
                AmbteListen.Add(TempList);
                DhItemOpbouw Ambte = AmbteLijst[k] as DhItemOpbouw;
                for (int j = 0; j < Ambte.GeefAantalDefaults(); j++)
                {
                    Guid DefaultOtGuid = Ambte.GeefDefault(j);
                    DhBouwObject Bo = Model[DefaultOtGuid] as DhBouwObject;
                    if (Bo != null)
                    {
                        Bo.GenereerInstanties(TempList, GenModel);
                    }

                }
            }
            DhDbObjectenLijst GenList = new DhDbObjectenLijst();
            GenereerInstanties(GenList, GenModel);

            for (int i = 0; i < GenList.Count; i++)
            {
                DhInstantie Instantie = GenList[i] as DhInstantie;
                for (int j = 0; j < AmbteLijst.Count; j++)
                {
                    for (int k = 0; k < AmbteListen[j].Count; k++)
                    {
                        DhItemOpbouw Ambte = Instantie.Items[AmbteLijst[j].ObjectId] as DhItemOpbouw;
                        Ambte.Relatie = new DhRelatie();
                        Ambte.Relatie.Add(AmbteListen[j][k].ObjectId);
                    }
                }
                String Naam = Instantie.Naam;
                // A name with characters that are not allowed in file names is dropped. The file
                // is then still told apart by its ObjectId.
                if (Naam.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    Naam = "";
                }
                // The name is shortened when name, path and 10 spare characters together exceed
                // 200. For example, with a path of 50 and a name of 160, the total 220 cuts the
                // name to 140 characters.
                if (Naam.Length + PadNaam.Length + 10 > 200)
                {
                    Naam = Naam.Substring(0, 190 - PadNaam.Length);
                }
                String FileNaam = System.IO.Path.Combine(PadNaam, Naam + " " + Instantie.ObjectId.ToString() + ".binwuid");
                Instantie.WriteWuid(FileNaam);
            }
        }

        public void ControleerCadCodes(bool LogAlles)
        {
            // Objects that have neither geometry item are skipped without logging anything.
            if (Items["brongeometrie"] == null && Items["brongeometrie fabrikant"] == null)
            {
                return; // Geen geometrische bouwobjecten
            }
            if (LogAlles)
            {
                DhConversieLog.WriteLine("Controleer instanties van " + ObjectId.ToString() + ": " + Naam);
            }

            DhDbObjectenLijst Instanties = new DhDbObjectenLijst();
            DhModel GenModel = new DhModel();
            GenModel.BronModel = Model;
            // The instances are built in a separate model that has this object's model as
            // BronModel, so checking them does not add them to the document.
            GenereerInstanties(Instanties, GenModel);

            for (int i = 0; i < Instanties.Count; i++)
            {
                DhInstantie Instantie = Instanties[i] as DhInstantie;
                // The manufacturer geometry is asked first. The plain geometry item is used only
                // when that gives no passed items.
                DhItem Gemeenschappelijk = Instantie.Items["brongeometrie fabrikant"];
                // Bepaal de doorgegeven items
                DhItemLijst DoorgegevenItems = new DhItemLijst();
                if (Gemeenschappelijk != null && Gemeenschappelijk.Methode != null)
                {
                    DoorgegevenItems = Gemeenschappelijk.Methode.ControleerCadCodes(Instantie);
                }
                if (DoorgegevenItems.Count == 0)
                {
                    Gemeenschappelijk = Instantie.Items["brongeometrie"];
                    if (Gemeenschappelijk != null && Gemeenschappelijk.Methode != null)
                    {
                        DoorgegevenItems = Gemeenschappelijk.Methode.ControleerCadCodes(Instantie);
                    }
                }
                // Haal de voorkeurswaarde voor Doornummeren op
                int Doornummeren = 0;
                // Doornummeren stays 0 when the item is missing, is not an int, or has no value.
                DhItem DoornummerItem = Instantie.Items["CadCodeDoornummeren"];
                if (DoornummerItem != null)
                {
                    if (DoornummerItem.WaardeType == eItemWaardeType.DhInt && DoornummerItem.Waarde != null)
                    {
                        Doornummeren = (int)DoornummerItem.Waarde;
                    }
                }
                // Kijk of de voorkeurswaarde klopt
                if (DoorgegevenItems.Count == 0)
                {
                    if (Doornummeren == 1)
                    {
                        SchrijfCadCodeFout(Instantie.Naam, "Doornummeren staat onnodig op 1");
                    }
                }
                else
                {
                    // With passed items, 1 and -1 are accepted as they are. Values 2 to 4 go to
                    // the comparison with CadCode_RW1 and CadCode_RW2, and any other value is
                    // reported.
                    if (Doornummeren == 1 || Doornummeren == -1)
                    {
                        // Staat al goed, of overruled
                    }
                    else if (Doornummeren < -1 || Doornummeren == 0 || Doornummeren > 4)
                    {
                        SchrijfCadCodeFout(Instantie.Naam, "Doornummeren staat niet op -1, 1, 2, 3 of 4");

                        // The correction is made only when the item exists and the instance's
                        // kenmerk group holds exactly one DOT. That DOT then gets the value 1, and
                        // a dependent item is created on it first when it lacks one.
                        if (DoornummerItem != null)
                        {
                            // Haal de keuzedot op
                            DhDbObjectType DotX = AldeRenDictionary.ObjectType(Instantie.Klasse);

                            DhDbObjectenLijst KeuzeDots = Instantie.GeefDeelObjecten(DotX.KenmerkItemGuid);
                            if (KeuzeDots.Count == 1)
                            {
                                DhDbObject KeuzeDot = KeuzeDots[0];
                                DhItem FixeerKeuze = KeuzeDot.Items[DoornummerItem.ObjectId];
                                if (FixeerKeuze == null)
                                {
                                    // Niet zelfstanding
                                    DhItem FixeerItemPapa = DoornummerItem.GeefContainerItem();
                                    FixeerKeuze = DoornummerItem.MaakAfhankelijkItem(FixeerItemPapa);
                                    KeuzeDot.Items.Add(FixeerKeuze);
                                    FixeerKeuze.WijzigStatus = eWijzigStatus.DhVerwijderd;
                                }
                                int NieuweKeuze = 1;
                                FixeerKeuze.Waarde = NieuweKeuze;
                                FixeerKeuze.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                            }
                        }
                    }
                    else
                    {
                        // The input references of both methods are resolved against the model and
                        // the instance. References that resolve to no item are left out.
                        DhReferentieLijst Invoers1 = new DhReferentieLijst();
                        DhReferentieLijst Invoers2 = new DhReferentieLijst();
                        DhItem ItemRW1 = Instantie.Items["CadCode_RW1"];
                        if (ItemRW1 != null)
                        {
                            DhMethode Methode = ItemRW1.Methode;
                            if (Methode != null)
                            {
                                Invoers1 = Methode.GeefInvoerReferenties();
                            }
                        }
                        DhItem ItemRW2 = Instantie.Items["CadCode_RW2"];
                        if (ItemRW2 != null)
                        {
                            DhMethode Methode = ItemRW2.Methode;
                            if (Methode != null)
                            {
                                Invoers2 = Methode.GeefInvoerReferenties();
                            }
                        }

                        DhItemLijst Items1 = new DhItemLijst();
                        for (int j = 0; j < Invoers1.Count; j++)
                        {
                            DhItem Item = Invoers1[j].GeefItem(Model, Instantie);
                            if (Item != null)
                            {
                                Items1.Add(Item);
                            }
                        }
                        DhItemLijst Items2 = new DhItemLijst();
                        for (int j = 0; j < Invoers2.Count; j++)
                        {
                            DhItem Item = Invoers2[j].GeefItem(Model, Instantie);
                            if (Item != null)
                            {
                                Items2.Add(Item);
                            }
                        }

                        bool GevondenIn1 = false;
                        bool GevondenIn2 = false;
                        for (int j = 0; j < DoorgegevenItems.Count; j++)
                        {
                            bool Gevonden = false;
                            for (int k = 0; k < Items1.Count && !Gevonden; k++)
                            {
                                // A match requires both the same item id and the same owning
                                // object id, so an item with the same id on another object does
                                // not count.
                                Gevonden = Items1[k].ObjectId == DoorgegevenItems[j].ObjectId && Items1[k].DbObject.ObjectId == DoorgegevenItems[j].DbObject.ObjectId;
                            }
                            // RW2 is searched only when RW1 has no match, so GevondenIn2 is set
                            // only by items that RW1 does not use.
                            if (Gevonden)
                            {
                                GevondenIn1 = true;
                            }
                            else
                            {
                                for (int k = 0; k < Items2.Count && !Gevonden; k++)
                                {
                                    Gevonden = Items2[k].ObjectId == DoorgegevenItems[j].ObjectId && Items2[k].DbObject.ObjectId == DoorgegevenItems[j].DbObject.ObjectId;
                                }
                                if (Gevonden)
                                {
                                    GevondenIn2 = true;
                                }
                            }
                            if (!Gevonden)
                            {
                                SchrijfCadCodeFout(Instantie.Naam, "eigenschap " + DoorgegevenItems[j].Naam + " wordt niet gebruikt bij CadCodeRW");
                            }
                        }
                        // Both operands are bools, so & gives the same result as && here. It only
                        // evaluates both sides.
                        if (!GevondenIn1 & GevondenIn2)
                        {
                            SchrijfCadCodeFout(Instantie.Naam, "CadCode_RW2 wordt wel gebruikt, maar CadCode_RW1 niet");
                        }
                        // Bekijk de waarde van doornummeren
                        if (Doornummeren == 2)
                        {
                            if (GevondenIn2)
                            {
                                SchrijfCadCodeFout(Instantie.Naam, "Doornummeren staat onterecht op 2, want CadCode_RW2 wordt gebruikt");
                            }
                        }
                        else
                        {
                            if (!GevondenIn2)
                            {
                                SchrijfCadCodeFout(Instantie.Naam, "Doornummeren staat onterecht op 3, want CadCode_RW2 wordt niet gebruikt");
                            }
                        }
                    }

                }
            }
        }
        void SchrijfCadCodeFout(String Naam, String Melding)
        {
            // Writes one tab-separated line: the marker text, the instance name, this building
            // object's id, the display name of its class, and the message.
            DhDbObjectType DotX = AldeRenDictionary.ObjectType(Klasse);
            DhConversieLog.WriteLine("CadCode conflict\t" + Naam + "\t" + ObjectId.ToString() + "\t" + DotX.AfbeeldNaam+"\t"+Melding);
        }


        public void BepaalBronnen()
        {
            foreach (DhItem Item in ItemsIncompleet)
            {
                // Each item's container is looked up in the model by the item's own id, not by
                // this object's class.
                BepaalBronnen(Item, Model.GeefItemContainer(Item.ObjectId));
            }
        }

        /// <summary>
        /// Het optionele kenmerk, of de optionele groep-van-kenmerken is vooralsnog de enige functie van dit bouwobject
        /// vandaar dat de bron ook het bouwobject is.
        /// </summary>
        public void BepaalBronnen(DhItem Item, DhDbObject ItemContainer)
        {

            // An item that belongs to an item container has all three links cleared and nothing
            // else is done.
            DhDbObject Dot = Item.DbObject;
            if (Dot != null)
            {
                if (Dot.IsItemContainer)
                {
                    // Verwijs naar zelfde dot in item-container
                    Item.GroepsKenmerkItem = null;
                    Item.KenmerkItem = null;
                    Item.BronItem = null;
                    return;
                }
            }
            // Bepaal kenmerk
            DhDbObjectenLijst KenmerkDots = GeefDeelObjecten(this.KenmerkRelatie);
            Item.KenmerkItem = null;
            // The kenmerk link is set only when exactly one kenmerk DOT is related and it carries
            // the item. With two kenmerk DOTs, for example, KenmerkItem stays null.
            if (KenmerkDots.HeeftItem(Item.ObjectId) && KenmerkDots.Count == 1)
            {
                // Dit is een item van het kenmerk-dot
                Item.KenmerkItem = KenmerkDots[0].Items[Item.ObjectId];  // Relatief item opslaan
            }
            // Bepaal groepsKenmerk
            DhDbObjectenLijst GroepsKenmerkDots = GeefDeelObjecten(this.GroepsKenmerkRelatie);
            // The group kenmerk link follows the same exactly-one rule as the kenmerk link.
            Item.GroepsKenmerkItem = null;
            if (GroepsKenmerkDots.HeeftItem(Item.ObjectId) && GroepsKenmerkDots.Count == 1)
            {
                // Dit is een item van het kenmerk-dot
                Item.GroepsKenmerkItem = GroepsKenmerkDots[0].Items[Item.ObjectId];  // Relatief item opslaan
            }
            // Bepaal bron
            Item.BronItem = ItemContainer.ItemsIncompleet[Item.ObjectId];  // Absolute waarde

            DhDbObjectenLijst ItemContainerObjecten = GeefDeelObjecten(ItemContainer.Klasse);
            if (ItemContainerObjecten.HeeftItem(Item.ObjectId) && ItemContainerObjecten.Count == 1)
            {
                Item.BronItem = ItemContainerObjecten[0].Items[Item.ObjectId];  // Relatief item opslaan
            }
        }

        public virtual DhBasisGuidLijst GeefBedrijven()
        {
            DhBasisGuidLijst Resultaat = new DhBasisGuidLijst();

            DhModel DocLokaal = Model;
            if (DocLokaal != null)
            {
                // Follows the opbouw references to this object. A reference counts when the
                // referring item is named assortiment, or when no container is found for it. It
                // then has to sit in a WerkBijlage object.
                DhTerugVerwijzingen TV = DocLokaal.GeefTerugVerwijzingen(this, eVerwijzingsType.DhOpbouw);
                if (TV != null)
                {
                    for (int i = 0; i < TV.Verwijzers.Count; i++)
                    {
                        DhItemReferentie Ref = TV.Verwijzers[i] as DhItemReferentie;
                        if (Ref != null)
                        {
                            bool OK = true;
                            DhDbObject Papa = DocLokaal.GeefItemContainer(Ref.ItemId);
                            if (Papa != null)
                            {
                                if ((Papa.Items[Ref.ItemId] as DhItemOpbouw).Naam != "assortiment")
                                {
                                    OK = false;
                                }
                            }
                            if (OK)
                            {
                                DhItemOpbouw SchakelItem = DocLokaal[Ref] as DhItemOpbouw;  // Schakel naar werkbijlage
                                if (SchakelItem.Naam == "assortiment" && SchakelItem.DbObject.Klasse == DhDbKlasseEnum.WerkBijlage)
                                {
                                    // The owners of the part-object references to that WerkBijlage
                                    // object are collected. The IndexOf test keeps each id only
                                    // once.
                                    DhTerugVerwijzingen TV2 = DocLokaal.GeefTerugVerwijzingen(SchakelItem.DbObject, eVerwijzingsType.DhDeelObject);
                                    if (TV2 != null)
                                    {
                                        for (int j = 0; j < TV2.Verwijzers.Count; j++)
                                        {
                                            DhItemReferentie Dot = TV2.Verwijzers[j] as DhItemReferentie;
                                            Guid BedrijfDotGuid = (DocLokaal[Dot] as DhItemDeelObject).DbObject.ObjectId;
                                            if (Resultaat.IndexOf(BedrijfDotGuid) < 0)
                                            {
                                                Resultaat.Add(BedrijfDotGuid);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Resultaat;
        }

        protected DhDbObject GeefDeelObject(System.Guid DeelGuid)
        {
            DhDbObjectenLijst Objecten = GeefDeelObjecten(DeelGuid);
            // When there are no objects or several, null is returned, so callers cannot tell the
            // two cases apart.
            if (Objecten.Count != 1)
            {
                return null;
            }
            return Objecten[0];
        }

        protected DhDbObject GeefDeelObject(DhDbKlasseEnum KlasseEnum)
        {
            DhDbObjectenLijst Objecten = GeefDeelObjecten(KlasseEnum);
            if (Objecten.Count != 1)
            {
                return null;
            }
            return Objecten[0];
        }

        protected void ZetDeelObjecten(System.Guid DeelGuid, DhDbObjectenLijst DeelObjecten)
        {
            // Items is read here, so derivation happens first. A missing item is created with its
            // BronItem taken from the item container of this class.
            DhItemDeelObject Item = Items[DeelGuid] as DhItemDeelObject;
            if (Item == null)
            {
                Item = new DhItemDeelObject(DeelGuid);
                Item.BronItem = Model.GeefItemContainer(Klasse).Items[DeelGuid];
                Items.Add(Item);
            }
            DhRelatie Relatie = Item.Relatie;
            if (Relatie == null)
            {
                Relatie = new DhRelatie();
                Item.Relatie = Relatie;
            }
            // The relation is cleared and filled again, so an empty list leaves the item in place
            // with an empty relation.
            Relatie.Clear();
            for (int i = 0; i < DeelObjecten.Count; i++)
            {
                Relatie.Add(DeelObjecten[i].ObjectId);
            }
        }

        protected void ZetDeelObjecten(DhDbKlasseEnum KlasseEnum, DhDbObjectenLijst DeelObjecten)
        {
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(KlasseEnum);
            // A class without a registered type is ignored and nothing is changed.
            if (ObjectType != null)
            {
                ZetDeelObjecten(ObjectType.DeelobjectItemGuid, DeelObjecten);
            }
        }

        protected void ZetDeelObject(System.Guid DeelGuid, DhDbObject DeelObject)
        {
            DhDbObjectenLijst List = new DhDbObjectenLijst();
            List.Add(DeelObject);
            ZetDeelObjecten(DeelGuid, List);
        }

        protected void ZetDeelObject(DhDbKlasseEnum KlasseEnum, DhDbObject DeelObject)
        {
            DhDbObjectenLijst List = new DhDbObjectenLijst();
            List.Add(DeelObject);
            ZetDeelObjecten(KlasseEnum, List);
        }

        protected override DhDbData.DhDbAlgObject NaarDbFormaat(bool Uitgebreid)
        {
            // The stored type is mObjectType, except for an item container, which is stored as
            // ItemContainerBouwobject. DbLees later copies that stored type back into mObjectType
            // without the check the ObjectType setter applies.
            DhDbData.DhDbAlgObject DbAlgObject = base.NaarDbFormaat(Uitgebreid);
            DbAlgObject.KlasseId = KlasseId;
            DbAlgObject.AlgObjectType = mObjectType;
            if (Model != null)
            {
                if (Model.IsItemContainer(this))
                {
                    DbAlgObject.AlgObjectType = DhDbAlgObjectType.ItemContainerBouwobject;
                }
            }
            DbAlgObject.FlexData = NaarFlexData();

            return DbAlgObject;
        }
        #endregion
    }
}
