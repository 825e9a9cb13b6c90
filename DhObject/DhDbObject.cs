/*
 * Holds a persistent building-model object: a name, a class that can be set only once, synonyms,
 * optional bracket templates that derive the shown name and synonyms from the object's own items,
 * a tree parent id, popularity, a database sequence number, an item list and an optional
 * mini-wizard. Loading can happen in two steps: LeesIncompleet fills the basic fields and clears
 * mIsCompleet, after which getters that need the rest call MaakCompleet, which asks the owning
 * model to finish the object; LeesRestant is the step that takes over templates and mini-wizard
 * and marks it complete. The same state travels through a versioned binary stream, versioned XML
 * and general database records whose template and mini-wizard part is stored as an XML FlexData
 * string. While the object sits in a model, every change of tree parent or item set removes and
 * adds the matching back-references in that model, and removed items are kept until
 * DbVulVerwijderdeItems passes them on for deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhEval;
using DhDocument;
using TorleVel;
using DhGeometrie;
using DorviNo;
using LorsaLin;
using BelroRia;

using DhAppDhInfoLos;
using DhDbData;
using DhDbData.Info;

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhDbObject : DhBasisObject, IDhWaarde
    {
        /// <summary>
        /// Element name for the XML node and the FlexData root, also passed as context to the DhXml
        /// read helpers; the writers and readers here must agree on it.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhDbObject";

        private string mNaam;
        /// <summary>
        /// Starts as Onbekend; the Klasse setter accepts a new value only while it is still
        /// Onbekend, so once set it stays fixed for the life of the object.
        /// </summary>
        private DhDbKlasseEnum mKlasse = DhDbKlasseEnum.Onbekend;
        /// <summary>
        /// Bracket template for the shown name; when empty, Naam returns mNaam unchanged, otherwise
        /// the template is expanded against this object's items.
        /// </summary>
        private string mNaamTaalRegel;
        private string mSynoniemen;
        /// <summary>
        /// Same bracket syntax as mNaamTaalRegel, used by the Synoniemen getter.
        /// </summary>
        private string mSynoniemenTaalRegel;
        private int mPopulariteit;
        /// <summary>
        /// Guid of the parent in the object tree; Guid.Empty means top level, where
        /// MaakBoomOuderTerugVerwijzing hangs the object under the item container of its class.
        /// </summary>
        private Guid mBoomOuder = Guid.Empty;
        private DhItems mItems;
        /// <summary>
        /// The copy constructor and XmlRead reset this to 0; it is carried over only by the binary
        /// format from version 3, ContextCopy, ContextReplace, MaakZelfstandigObject and the
        /// database readers.
        /// </summary>
        private UInt32 mDbVolgNr = 0;
        private DhObjectMiniWizard mMiniWizard = null;

        /// <summary>
        /// Set to false only by LeesIncompleet; getters that need the templates or the mini-wizard
        /// call MaakCompleet first while it is false.
        /// </summary>
        private bool mIsCompleet = true;
        /// <summary>
        /// Items removed through VerwijderItem, held so DbVulVerwijderdeItems can report them for
        /// deletion from the database; that method clears the list.
        /// </summary>
        private DhItemLijst mVerwijderd = null;

        #region constructors

        /// <summary>
        /// Empty object named "&lt;Nieuw&gt;" with an unknown class; the new item list gets this
        /// object as its owner so items can reach back to it.
        /// </summary>
        public DhDbObject()
            : base()
        {
            mNaam = "<Nieuw>";
            mKlasse = DhDbKlasseEnum.Onbekend;
            mNaamTaalRegel = "";
            mSynoniemen = "";
            mSynoniemenTaalRegel = "";
            mBoomOuder = Guid.Empty;
            mItems = new DhItems();
            mItems.Ouder = this;
            mPopulariteit = 0;
            mDbVolgNr = 0;
            mMiniWizard = null;
            mIsCompleet = true;
            mVerwijderd = new DhItemLijst();
        }

        /// <summary>
        /// Items and mini-wizard are copied with this object as their new owner, but DbVolgNr is
        /// reset to 0 and BoomOuder to Guid.Empty, so the copy starts outside the tree with no
        /// sequence number. NaamTaalRegel is read through the property, which completes the source
        /// first if it is still incomplete. The list of removed items is copied too, so pending
        /// deletions travel with the copy.
        /// </summary>
        public DhDbObject(DhDbObject Object)
            : base(Object)
        {
            mNaam = Object.mNaam;
            mKlasse = Object.mKlasse;
            mNaamTaalRegel = Object.NaamTaalRegel;
            mSynoniemen = Object.mSynoniemen;
            mSynoniemenTaalRegel = Object.mSynoniemenTaalRegel;
            mItems = new DhItems(Object.Items);
            mIsCompleet = Object.mIsCompleet;
            mItems.Ouder = this;
            mPopulariteit = Object.mPopulariteit;
            mDbVolgNr = 0;
            if (Object.mMiniWizard == null)
            {
                mMiniWizard = null;
            }
            else
            {
                mMiniWizard = new DhObjectMiniWizard(Object.mMiniWizard);
                mMiniWizard.Ouder = this;
            }
            mBoomOuder = Guid.Empty;
            mVerwijderd = new DhItemLijst(Object.mVerwijderd);
        }

        // deze wordt gebruikt om een DhObject te maken met zijn Id
        public DhDbObject(Guid id)
            : base(id)
        {
            // Same defaults as the parameterless constructor; only the id comes from the caller.
            mNaam = "<Nieuw>";
            mKlasse = DhDbKlasseEnum.Onbekend;
            mNaamTaalRegel = "";
            mSynoniemen = "";
            mSynoniemenTaalRegel = "";
            mBoomOuder = Guid.Empty;
            mPopulariteit = 0;
            mItems = new DhItems();
            mItems.Ouder = this;
            mDbVolgNr = 0;
            mMiniWizard = null;
            mIsCompleet = true;
            mVerwijderd = new DhItemLijst();
        }
        //deze wordt gebruikt om een DhObject with id, en naam compleet te maken
        public DhDbObject(Guid id, string Naam)
            : base(id)
        {
            // Like the id constructor, but the raw name is taken exactly as passed, without any
            // check.
            mNaam = Naam;
            mKlasse = DhDbKlasseEnum.Onbekend;
            mNaamTaalRegel = "";
            mSynoniemen = "";
            mSynoniemenTaalRegel = "";
            mBoomOuder = Guid.Empty;
            mItems = new DhItems();
            mItems.Ouder = this;
            mDbVolgNr = 0;
            mMiniWizard = null;
            mIsCompleet = true;
            mPopulariteit = 0;
            mVerwijderd = new DhItemLijst();
        }

        /// <summary>
        /// Unlike the other constructors the name starts empty and the name template is the
        /// standard template of the class type from AldeRenDictionary, or "" when the class has no
        /// registered type.
        /// </summary>
        public DhDbObject(DhDbKlasseEnum KlasseEnum)
        {
            mNaam = "";
            mKlasse = KlasseEnum;
            mNaamTaalRegel = GeefStandaardTaalregel();
            mSynoniemen = "";
            mSynoniemenTaalRegel = "";
            mBoomOuder = Guid.Empty;
            mItems = new DhItems();
            mItems.Ouder = this;
            mDbVolgNr = 0;
            mMiniWizard = null;
            mIsCompleet = true;
            mPopulariteit = 0;
            mVerwijderd = new DhItemLijst();
        }
        #endregion constructors

        public override Guid ObjectId
        {
            get
            {
                return base.ObjectId;
            }
            set
            {
                base.ObjectId = value;
            }
        }

        public DhDbKlasseEnum Klasse
        {
            get
            {
                return mKlasse;
            }
            set
            {
                // One-time assignment: while still Onbekend any value is accepted and the name
                // template is reset to the standard template of that class. Afterwards, assigning
                // the same class does nothing and assigning any other class throws DhException.
                if (mKlasse == DhDbKlasseEnum.Onbekend)
                {
                    mKlasse = value;
                    mNaamTaalRegel = GeefStandaardTaalregel();
                }
                else
                {
                    if (mKlasse != value)
                    {
                        throw new DhException("Klasse kan niet gewijzigd worden van een object");
                    }
                }
            }
        }

        public virtual string Naam
        {
            get
            {
                // A lazily loaded object is completed first, because the template is part of what
                // MaakCompleet supplies. With an empty template mNaam is returned; otherwise
                // NaamVolgensTaalRegel builds the name from item values, so what the setter stores
                // need not be what the getter returns.
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                if (mNaamTaalRegel == "")
                {
                    return mNaam;
                }
                else
                {
                    return NaamVolgensTaalRegel();
                }
            }
            set
            {
                // Writes only the raw name and leaves the template alone, so with a non-empty
                // template the assigned value is not visible through the getter.
                mNaam = value;
            }
        }

        public string NaamZonderTaalRegel
        {
            get
            {
                // Raw name access that never triggers completion and ignores any template.
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }


        public string NaamTaalRegel
        {
            get
            {
                // Both accessors complete the object first, so the template is never read or
                // replaced while the loaded part is still missing.
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                return mNaamTaalRegel;
            }
            set
            {
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                mNaamTaalRegel = value;
            }
        }

        public string Synoniemen
        {
            get
            {
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                // Without a template, null raw synonyms come back as "", so callers always get a
                // string; with a template the result is built by SynoniemenVolgensTaalRegel.
                if (mSynoniemenTaalRegel == "")
                {
                    if (mSynoniemen == null)
                    {
                        return "";
                    }
                    else
                    {
                        return mSynoniemen;
                    }                    
                }
                else
                {
                    return SynoniemenVolgensTaalRegel();
                }
            }
            set
            {
                mSynoniemen = value;
            }
        }

        public string SynoniemenTaalRegel
        {
            get
            {
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                return mSynoniemenTaalRegel;
            }
            set
            {
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                mSynoniemenTaalRegel = value;
            }
        }

        public string KlasseAfbeeldNaam
        {
            get
            {
                // Display name of the class type, or "" when AldeRenDictionary has no type for the
                // class.
                DhDbObjectType t = AldeRenDictionary.ObjectType(mKlasse);
                if (t == null)
                {
                    return "";
                }
                else
                {
                    return t.AfbeeldNaam;
                }
            }
        }

        public virtual string TypeNaam
        {
            get
            {
                // When the type has a parent type (BOTIndex 0 or more) that exists, its display
                // name is put in front with a space: parent "A" and own type "B" give "A B". No
                // registered type gives "".
                string n = "";
                DhDbObjectType t = AldeRenDictionary.ObjectType(mKlasse);
                if (t == null)
                {
                    return "";
                }
                if (t.BOTIndex >= 0)
                {
                    DhDbObjectType b = AldeRenDictionary.ObjectType(t.BOTIndex);
                    if (b != null)
                    {
                        n = b.AfbeeldNaam + " ";
                    }
                }
                return n + t.AfbeeldNaam;
            }
        }

        // deze is ten behoeve van rekenregels die wat kunnen doen met bouworgaan contacten isolatie vloeren etc.
        public Guid KlasseId
        {
            get
            {
                // Guid of the class type from AldeRenDictionary, or Guid.Empty when the class has
                // no registered type.
                DhDbObjectType t = AldeRenDictionary.ObjectType(mKlasse);
                if (t == null)
                {
                    return Guid.Empty;
                }
                else
                {
                    return t.KlasseId;
                }                
            }
        }

        /// <summary>
        /// Het model waarin dit object zit
        /// </summary>
        public virtual DhModel Model
        {
            
            get
            {
                // The model is found two levels up: this object's Ouder must be a DhDbObjecten
                // whose own Ouder is a DhModel. Any other owner, or none, gives null, and every
                // member here that uses Model without checking depends on that chain being in
                // place.
                if (Ouder == null)
                {
                    return null;
                }
                if (Ouder is DhDbObjecten)
                {
                    return (Ouder as DhDbObjecten).Ouder as DhModel;
                }
                return null;
            }
        }

        public Guid BoomOuder
        {
            get
            {
                return mBoomOuder;
            }
            set
            {
                // The back-reference to remove is built while mBoomOuder still holds the old
                // parent; only then is the field replaced and the new back-reference built and
                // added. Without a model only the field changes, and assigning the current value
                // skips the model work. Building the back-reference can itself reset mBoomOuder to
                // Guid.Empty when the parent is this object, missing, or an item container.
                bool gewijzigd = false;
                if (mBoomOuder != value)
                {
                    if (Model != null)
                    {
                        gewijzigd = true;
                        DhTerugVerwijzingen t = MaakBoomOuderTerugVerwijzing();
                        Model.VerwijderTerugVerwijzingen(t);
                    }
                }
                mBoomOuder = value;
                if (gewijzigd)
                {
                    DhTerugVerwijzingen t = MaakBoomOuderTerugVerwijzing();
                    Model.VoegTerugVerwijzingenToe(t);
                }
            }
        }

        public virtual DhItems Items
        {
            // Virtual; internal loops mostly use ItemsIncompleet, which returns the same list
            // without going through any override.
            get { return mItems; }
        }

        internal DhItems ItemsIncompleet
        {
            // Direct access to the item list that bypasses overrides of Items; the serialization,
            // back-reference and status code iterate over this.
            get { return mItems; }
        }

        public bool IsCompleet
        {
            get
            {
                return mIsCompleet;
            }
        }

        public int Populariteit
        {
            get
            {
                return mPopulariteit;
            }
            set
            {
                mPopulariteit = value;
            }
        }


        public UInt32 DbVolgNr
        {
            get
            {
                return mDbVolgNr;
            }
            set
            {
                mDbVolgNr = value;
            }
        }

        public virtual DhDbKlasseType DbKlasseType
        {
            get
            {
                return DhDbKlasseType.Onbekend;
            }
        }

        public DhObjectMiniWizard MiniWizard
        {
            get
            {
                // Completes first because the mini-wizard arrives with the loaded remainder,
                // through LeesRestant or FlexData.
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                return mMiniWizard;
            }
            set
            {
                // A non-null mini-wizard gets this object as its owner; assigning null just clears
                // it.
                mMiniWizard = value;
                if (mMiniWizard != null)
                {
                    mMiniWizard.Ouder = this;
                }
            }
        }

        public bool IsItemContainer
        {
            get
            {
                // An object counts as an item container purely because its raw name equals
                // DhModel.ItemContainerNaam, whatever its class.
                return mNaam == DhModel.ItemContainerNaam;
            }
        }

        public virtual bool IsKenmerk
        {
            get
            {
                return false;
            }
        }


        public override string ToString()
        {
            // Returns the templated name, so calling it on an incomplete object triggers
            // MaakCompleet.
            return Naam;
        }

        public override bool Equals(IDhBasisObject PA)
        {
            // Cheap field checks run first, and both objects are completed only after name, class,
            // synonyms, tree parent and sequence number match, since the templates and mini-wizard
            // may not be loaded before completion. Mini-wizards must both be absent or both
            // present and equal, and the item lists must be equal. Anything that is not a
            // DhDbObject goes straight to the base comparison, which also decides the result when
            // every check here passes.
            if (PA is DhDbObject)
            {
                DhDbObject p = PA as DhDbObject;
                if (mNaam != p.mNaam)
                {
                    return false;
                }
                if (mKlasse != p.mKlasse)
                {
                    return false;
                }
                if (mSynoniemen != p.mSynoniemen)
                {
                    return false;
                }
                if (mBoomOuder != p.mBoomOuder)
                {
                    return false;
                }
                if (mDbVolgNr != p.mDbVolgNr)
                {
                    return false;
                }
                if (!mIsCompleet)
                {
                    MaakCompleet();
                }
                if (!p.mIsCompleet)
                {
                    p.MaakCompleet();
                }
                if (mNaamTaalRegel != p.mNaamTaalRegel)
                {
                    return false;
                }
                if (mSynoniemenTaalRegel != p.mSynoniemenTaalRegel)
                {
                    return false;
                }
                if (mPopulariteit != p.mPopulariteit)
                {
                    return false;
                }
                if (mMiniWizard != null || p.mMiniWizard != null)
                {
                    if (mMiniWizard == null || p.MiniWizard == null)
                    {
                        return false;
                    }
                    if (!mMiniWizard.Equals(p.mMiniWizard))
                    {
                        return false;
                    }
                }
                if (!Items.Equals(p.Items))
                {
                    return false;
                }
            }
            return base.Equals(PA);
        }

        /// <summary>
        /// kopiëer dit object, vervangen voor Kopieer(DhOpdracht)
        /// </summary>
        /// <returns></returns>
        public override IDhBasisObject Copy()
        {
            // Deep copy through the copy constructor, so the result has DbVolgNr 0 and no tree
            // parent.
            return new DhDbObject(this);
        }

        /// <summary>
        /// ContextEquals kijkt alleen naar
        ///		Naam en Klassebeschrijving
        ///     Naam en Klassenaam
        /// </summary>
        /// <param name="Object"></param>
        /// <returns></returns>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // The templates are compared first; shown names are compared only when there is no
            // template, because a templated name is derived from items, which this comparison
            // ignores. Synonyms follow the same rule. Items and mini-wizard are not compared, and
            // an argument that is not a DhDbObject throws instead of returning false.
            if (!(Obj is DhDbObject))
            {
                throw new DhException("Illegale aanroep van DhDbObject.ContextEquals");
            }
            DhDbObject o = Obj as DhDbObject;
            if (mNaamTaalRegel != o.mNaamTaalRegel)
            {
                return false;
            }
            if (mNaamTaalRegel == "")
            {
                if (Naam != o.Naam)
                {
                    return false;
                }
            }
            if (mKlasse != o.mKlasse)
            {
                return false;
            }

            if (mDbVolgNr != o.mDbVolgNr)
            {
                return false;
            }
            if (mSynoniemenTaalRegel != o.mSynoniemenTaalRegel)
            {
                return false;
            }
            if (mSynoniemenTaalRegel == "")
            {
                if (mSynoniemen != o.mSynoniemen)
                {
                    return false;
                }
            }
            if (mPopulariteit != o.mPopulariteit)
            {
                return false;
            }
            if (mBoomOuder != o.mBoomOuder)
            {
                return false;
            }
            return true;
        }

        public override IDhBasisObject ContextCopy()
        {
            // Copies only the identity-level fields, with no items and no mini-wizard. BoomOuder
            // goes through its setter, but the new object has no owner, so Model is null there and
            // no back-references are touched.
            return new DhDbObject()
            {
                ObjectId = this.ObjectId,
                BoomOuder = this.mBoomOuder,
                mNaam = this.mNaam,
                mKlasse = this.mKlasse,
                mNaamTaalRegel = this.mNaamTaalRegel,
                mSynoniemen = this.mSynoniemen,
                mSynoniemenTaalRegel = this.mSynoniemenTaalRegel,
                mPopulariteit = this.mPopulariteit,
                mDbVolgNr = this.mDbVolgNr
            };
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhDbObject))
            {
                throw new DhException("Illegale aanroep van DhDbObject.ContextReplace");
            }
            DhDbObject o = Obj as DhDbObject;
            // Replacing context fields is allowed only for the same object id; a different id
            // throws. BoomOuder is assigned through its setter so the tree back-references in the
            // model move along with the new parent, while the other fields are copied directly.
            if (ObjectId != o.ObjectId)
            {
                throw new DhException("ObjectId verandert bij DhDbObject.ContextReplace");
            }
            mNaam = o.mNaam;
            mKlasse = o.mKlasse;
            mNaamTaalRegel = o.mNaamTaalRegel;
            BoomOuder = o.mBoomOuder;
            mSynoniemen = o.mSynoniemen;
            mSynoniemenTaalRegel = o.mSynoniemenTaalRegel;
            mPopulariteit = o.mPopulariteit;
            mDbVolgNr = o.mDbVolgNr;
        }

        public override void Write(BinaryWriter Bestand)
        {
            if (!mIsCompleet)
            {
                MaakCompleet();
            }
            // Binary layout version 4: version, name, class number, name template, synonyms,
            // synonym template, tree parent as 16 bytes, items, popularity, sequence number, a
            // mini-wizard flag followed by the mini-wizard if set, then the base part. Read
            // consumes the fields in exactly this order, so a change here needs a new version
            // number and a matching branch there.
            int t = 4;
            Bestand.Write(t);
            Bestand.Write(mNaam);
            // The class is stored as its fixed number from VanKlasseEnumNaarInt, which throws for
            // classes not in its table, Onbekend included.
            int k = VanKlasseEnumNaarInt(mKlasse);
            Bestand.Write(k);
            Bestand.Write(mNaamTaalRegel);
            // BinaryWriter.Write(string) rejects null, so null synonyms are turned into "" and the
            // field keeps that value afterwards.
            if (mSynoniemen == null)
            {
                mSynoniemen = "";
            }
            Bestand.Write(mSynoniemen);
            Bestand.Write(mSynoniemenTaalRegel);
            Bestand.Write(mBoomOuder.ToByteArray());
            mItems.Write(Bestand);
            Bestand.Write(mPopulariteit);
            Bestand.Write(mDbVolgNr);
            if (mMiniWizard == null)
            {
                Bestand.Write(false);
            }
            else
            {
                Bestand.Write(true);
                mMiniWizard.Write(Bestand);
            }
            base.Write(Bestand);
        }


        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 to 4 are accepted and anything else throws. Version 1 has no class
            // number, version 3 adds the sequence number (older data gets 0) and version 4 adds
            // the mini-wizard flag; each field is read in the order Write emits it.
            int v = Bestand.ReadInt32();
            if ((v < 1) || (v > 4))
            {
                throw new DhException("Illegaal versienummer bij lezen van DhDbObject");
            }
            if (v >= 1)
            {
                mNaam = Bestand.ReadString();
            }
            if (v >= 2)
            {
                int ik;
                ik = Bestand.ReadInt32();
                mKlasse = VanIntNaarKlasseEnum(ik);
            }
            if (v >= 1)
            {
                mNaamTaalRegel = Bestand.ReadString();
                mSynoniemen = Bestand.ReadString();
                mSynoniemenTaalRegel = Bestand.ReadString();
                mBoomOuder = new Guid(Bestand.ReadBytes(16));
                mItems.Read(Bestand);
                mPopulariteit = Bestand.ReadInt32();
            }
            if (v >= 3)
            {
                mDbVolgNr = Bestand.ReadUInt32();
            }
            else
            {
                mDbVolgNr = 0;
            }
            // Cleared before the optional part so older data, or a false flag, leaves no
            // mini-wizard from earlier state behind.
            mMiniWizard = null;
            if (v >= 4)
            {
                if (Bestand.ReadBoolean())
                {
                    mMiniWizard = new DhObjectMiniWizard();
                    mMiniWizard.Read(Bestand);
                    mMiniWizard.Ouder = this;
                }
            }
            if (v >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            if (!mIsCompleet)
            {
                MaakCompleet();
            }
            // XML layout version 5 with attributes for the simple fields. The base part is written
            // as the first child and the Items element second, because XmlRead finds both by
            // position; the optional MiniWizard element comes last and is located by name.
            XmlNode t = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(t, 5);
            DhXml.XmlWriteAttribute(t, "Naam", mNaam);
            int k = VanKlasseEnumNaarInt(mKlasse);
            DhXml.XmlWriteAttribute(t, "Klasse", k);
            DhXml.XmlWriteAttribute(t, "TaalRegel", mNaamTaalRegel);
            DhXml.XmlWriteAttribute(t, "BoomOuder", mBoomOuder);
            DhXml.XmlWriteAttribute(t, "Synoniemen", mSynoniemen);
            DhXml.XmlWriteAttribute(t, "SynTaalRegel", mSynoniemenTaalRegel);
            DhXml.XmlWriteAttribute(t, "Populariteit", mPopulariteit);
            base.XmlWrite(t);
            XmlNode n = DhXml.XmlCreateElement(t, "Items");
            mItems.XmlWrite(n);
            if (mMiniWizard != null)
            {
                XmlNode m = DhXml.XmlCreateElement(t, "MiniWizard");
                mMiniWizard.XmlWrite(m);
            }
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement t = DhXml.XmlGetElement(Node);
            int v = DhXml.XmlReadVersion(t, 5, mKlasseNaam);
            if (v >= 1)
            {
                mNaam = DhXml.XmlReadString(t, "Naam", mKlasseNaam);
                mBoomOuder = DhXml.XmlReadGuid(t, "BoomOuder", mKlasseNaam);
                // Positional reads: base data comes from the first child and the items from the
                // second, matching the order in which XmlWrite creates them.
                base.XmlRead(t.ChildNodes[0]);
                XmlElement n = DhXml.XmlGetElement(t, 1, "Items", mKlasseNaam);
                mItems.XmlRead(n.ChildNodes[0]);
            }
            // Versions below 2 have no template attribute, so it defaults to "".
            mNaamTaalRegel = "";
            if (v >= 2)
            {
                mNaamTaalRegel = DhXml.XmlReadString(t, "TaalRegel", mKlasseNaam);
            }
            if (v >= 3)
            {
                mSynoniemen = DhXml.XmlReadString(t, "Synoniemen", mKlasseNaam);
                mSynoniemenTaalRegel = DhXml.XmlReadString(t, "SynTaalRegel", mKlasseNaam);
                mPopulariteit = DhXml.XmlReadInt(t, "Populariteit", mKlasseNaam);
            }
            else
            {
                // Versions below 3 kept synonyms inside the name after a semicolon. With no
                // template, "Naam A; syn1, syn2" becomes name "Naam A" and synonyms "syn1, syn2",
                // both trimmed; with a template the same split applies to the template. Only the
                // first semicolon splits.
                mPopulariteit = 0;
                mSynoniemen = "";
                mSynoniemenTaalRegel = "";
                if (mNaamTaalRegel == "")
                {
                    int v1 = mNaam.IndexOf(";");
                    if (v1 >= 0)
                    {
                        mSynoniemen = mNaam.Substring(v1 + 1);
                        mSynoniemen = mSynoniemen.Trim();
                        mNaam = mNaam.Substring(0, v1);
                        mNaam = mNaam.Trim();
                    }
                }
                else
                {
                    int v2 = mNaamTaalRegel.IndexOf(";");
                    if (v2 >= 0)
                    {
                        mSynoniemenTaalRegel = mNaamTaalRegel.Substring(v2 + 1);
                        mSynoniemenTaalRegel = mSynoniemenTaalRegel.Trim();
                        mNaamTaalRegel = mNaamTaalRegel.Substring(0, v2);
                        mNaamTaalRegel = mNaamTaalRegel.Trim();                        
                    }
                    else
                    {
                        // A template without a semicolon is also used as synonym template only for
                        // DhBouwObject; other classes keep an empty synonym template.
                        if (this is DhBouwObject)
                        {
                            mSynoniemenTaalRegel = mNaamTaalRegel; // voor de oude 6.8 export van materialen
                        }
                    }

                }
            }
            if (v >= 4)
            {
                // The class number exists from version 4; older XML leaves mKlasse as it was
                // before the read.
                int k = DhXml.XmlReadInt(t, "Klasse", mKlasseNaam);
                mKlasse = VanIntNaarKlasseEnum(k);
            }
            mMiniWizard = null;
            if (v >= 5)
            {
                int a = DhXml.XmlFindNode(t, "MiniWizard");
                if (a >= 0)
                {
                    mMiniWizard = new DhObjectMiniWizard();
                    XmlElement m = DhXml.XmlGetElement(t, a, "MiniWizard", mKlasseNaam);
                    mMiniWizard.XmlRead(m.ChildNodes[0]);
                    mMiniWizard.Ouder = this;
                }
            }
            // XML never carries the sequence number, so it becomes 0, and the object counts as
            // complete because the templates and mini-wizard were read from the XML itself.
            mDbVolgNr = 0;
            mIsCompleet = true;
        }

        public string WaardeToString()
        {
            // Passes the current culture, but the culture is not used: the text is always the
            // templated name.
            return WaardeToString(CultureInfo.CurrentCulture);
        }

        public string WaardeToString(System.Globalization.CultureInfo Cultuur)
        {
            return Naam;
        }

        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
        }

        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
        {
        }

        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhBouwkundigObject;
        }

        public IDhWaarde WaardeCopy()
        {
            // Copy returns a DhDbObject, which implements IDhWaarde, so the cast yields the deep
            // copy.
            return Copy() as IDhWaarde;
        }

        public bool WaardeEquals(IDhWaarde Waarde)
        {
            return true;
        }

        public int WaardeCompare(IDhWaarde Waarde)
        {
            return 0;
        }

        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            // Objects cannot be built from text, so every text check fails with the same message
            // whatever type or input is given.
            return new DhResultaat()
            {
                Resultaat = false,
                Melding = "Deze waarde kan niet op deze manier veranderd worden"
            };
        }

        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            // Passes for any DhDbObject or subclass instance, whatever WaardeType says.
            return Waarde is DhDbObject;
        }

        public bool BevatNaam(string ZoekNaam)
        {
            // Case-insensitive ordinal substring search in the raw name, and in the raw synonyms
            // only when the name has no hit; templates are not expanded. "steen" matches
            // "Kalkzandsteen", and an empty search string matches every object because IndexOf("")
            // returns 0.
            int n = mNaam.IndexOf(ZoekNaam, StringComparison.OrdinalIgnoreCase);
            if (n<0)
            {
                if (mSynoniemen != null)
                {
                    n = mSynoniemen.IndexOf(ZoekNaam, StringComparison.OrdinalIgnoreCase);
                }
            }
            return n >= 0;
        }

        /// <summary>
        /// overige onderdelen worden door .Complete toegevoegd
        /// </summary>
        /// <param name="DbAlgObject"></param>
        public virtual void LeesIncompleet(DhDbAlgObject DbAlgObject)
        {
            // Fills only the fields that the general database record carries and marks the object
            // incomplete; templates and mini-wizard wait for MaakCompleet. Unlike DbLees it does
            // not parse FlexData.
            mNaam = DbAlgObject.Naam;
            mBoomOuder = DbAlgObject.BoomouderAlgObjectId;
            ObjectId = DbAlgObject.Id;
            mPopulariteit = DbAlgObject.Populariteit;
            mSynoniemen = DbAlgObject.Synoniemen;
            mDbVolgNr = DbAlgObject.VolgNr;
            mIsCompleet = false;
        }

        public DhGeAfbeeldstijlDefinitie GeefAfbeeldstijl()
        {
            // Works only when exactly one item holds a display style; none or several give null.
            // The value can be a document reference, whose content is loaded as geometry and
            // wrapped with the document file name, a geometry used directly with an empty file
            // name, or a definition that is copied. Any other value type also gives null.
            DhGeAfbeeldstijlDefinitie t = null;
            DhItemLijst l = GeefItemsVanType(eItemWaardeType.DhAfbeeldStijl);
            if (l.Count == 1)
            {
                object o = l[0].Waarde;
                if (o is DhBasisDocumentReferentie)
                {
                    DhBasisDocumentReferentie r;
                    r = l[0].Waarde as DhBasisDocumentReferentie;
                    if (r != null)
                    {
                        DhGeInhoud i;
                        i = r.GeefInhoud("DhAfbeeldstijl.DhAfbeeldstijlDocument", "DhGeometrie.DhGeInhoud") as DhGeInhoud;
                        if (i != null)
                        {
                            DhGeGeometrie g = i.Container;
                            t = new DhGeAfbeeldstijlDefinitie(r.Document.BestandsNaam, g.AfbeeldDefinities);
                        }
                    }
                }
                else if (o is DhGeGeometrie)
                {
                    DhGeGeometrie g;
                    g = o as DhGeGeometrie;
                    t = new DhGeAfbeeldstijlDefinitie("", g.AfbeeldDefinities);
                }
                else if (o is DhGeAfbeeldstijlDefinitie)
                {
                    t = new DhGeAfbeeldstijlDefinitie(o as DhGeAfbeeldstijlDefinitie);
                }
            }
            return t;
        }


        public DhMethodeApplicatie GeefApplicatieMethode(DhApplicatieEnum Applicatie)
        {
            // Returns the first item method, in list order, that is an application method for the
            // given application, or null when none is.
            foreach (DhItem i in Items)
            {
                DhMethodeApplicatie m;
                m = i.Methode as DhMethodeApplicatie;
                if (m != null)
                {
                    if (m.Applicatie == Applicatie)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        public DhItemLijst GeefItemsVanType(eItemWaardeType WaardeType)
        {
            // New list with the items of exactly this value type, in item order; it is empty
            // rather than null when nothing matches.
            DhItemLijst l = new DhItemLijst();
            foreach (DhItem i in Items)
            {
                if (i.WaardeType == WaardeType)
                {
                    l.Add(i);
                }
            }
            return l;
        }

        public DhItemLijst GeefOpbouwItems()
        {
            // Collects build-up items (DhItemOpbouw and subclasses) in item order; empty when
            // there are none.
            DhItemLijst l = new DhItemLijst();
            foreach (DhItem i in Items)
            {
                if (i is DhItemOpbouw)
                {
                    l.Add(i);
                }
            }
            return l;
        }


        public virtual void LeesRestant(DhDbObject Object)
        {
            // Takes over the templates and the mini-wizard instance itself, not a copy, from the
            // other object, makes this object the mini-wizard owner and marks this object
            // complete. Name, synonyms and items are not touched.
            mNaamTaalRegel = Object.mNaamTaalRegel;
            mSynoniemenTaalRegel = Object.mSynoniemenTaalRegel;
            mMiniWizard = Object.mMiniWizard;
            if (mMiniWizard != null)
            {
                mMiniWizard.Ouder = this;
            }
            mIsCompleet = true;
        }

        public void VerwijderItem(DhItem Item)
        {
            // Back-references are removed while the item still describes its part-objects and
            // build-up relations, and only then is the item taken out of the list. The item is
            // recorded in mVerwijderd once per ObjectId, so removing the same item twice records
            // it once.
            DhModel m = Model;
            if (m != null)
            {
                // bestaande terugverwijzingen verwijderen
                DhTerugVerwijzingenLijst lijst = Item.MaakDeelObjectTerugVerwijzingen();
                if (lijst != null)
                {
                    m.VerwijderTerugVerwijzingen(lijst);
                }
                lijst = Item.MaakOpbouwTerugVerwijzingen();
                if (lijst != null)
                {
                    m.VerwijderTerugVerwijzingen(lijst);
                }
            }
            mItems.RemoveOnly(Item.ObjectId);
            if (mVerwijderd.IndexOf(Item.ObjectId) < 0)
            {
                mVerwijderd.Add(Item);
            }
        }

        public void VoegItemToe(DhItem Item)
        {
            // Adds first and then registers the item's part-object and build-up back-references
            // with the model; outside a model only the list changes.
            mItems.AddOnly(Item);
            DhModel m = Model;
            if (m != null)
            {
                DhTerugVerwijzingenLijst lijst = Item.MaakDeelObjectTerugVerwijzingen();
                if (lijst != null)
                {
                    m.VoegTerugVerwijzingenToe(lijst);
                }
                lijst = Item.MaakOpbouwTerugVerwijzingen();
                if (lijst != null)
                {
                    m.VoegTerugVerwijzingenToe(lijst);
                }
            }
        }

        public void MaakCompleet()
        {
            // Hands completion to the model by object id. The object must be reachable from a
            // model through Ouder; with Model null the call fails with a null reference.
            Model.MaakObjectCompleet(ObjectId);
        }

        public virtual void ForceerItemCompleetheid()
        {
        }

        public virtual void OnderhoudItemContainer()
        {
        }

        public virtual Guid GeefDeelObjectRelatie(DhDeelObject DeelObject)
        {
            // A part-object is allowed when the parent type index (BOTIndex) of its type equals
            // the type index of this object; the answer is the part-object item Guid of the part's
            // type. An unknown type on either side, or a different parent type, gives Guid.Empty.
            DhDbObjectType c = AldeRenDictionary.ObjectType(mKlasse);
            if (c == null)
            {
                return Guid.Empty;
            }
            DhDbObjectType d = AldeRenDictionary.ObjectType(DeelObject.Klasse);
            if (d == null)
            {
                return Guid.Empty;
            }
            if (d.BOTIndex != c.KlasseIndex)
            {
                return Guid.Empty;
            }
            return d.DeelobjectItemGuid;
        }

        public virtual DhDbKlasseEnum GeefDeelObjectRelatieType(Guid DeelGuid)
        {
            // Reverse of GeefDeelObjectRelatie: from a part-object item Guid back to the part's
            // class, with Onbekend when either type is unknown or the part belongs to another
            // parent type.
            DhDbObjectType c = AldeRenDictionary.ObjectType(mKlasse);
            if (c == null)
            {
                return DhDbKlasseEnum.Onbekend;
            }
            DhDbObjectType d = AldeRenDictionary.ObjectTypeOpDeelItemGuid(DeelGuid);
            if (d == null)
            {
                return DhDbKlasseEnum.Onbekend;
            }
            if (d.BOTIndex != c.KlasseIndex)
            {
                return DhDbKlasseEnum.Onbekend;
            }
            return d.KlasseEnum;
        }

        public virtual bool MagDeelObject(DhDeelObject DeelObject)
        {
            return GeefDeelObjectRelatie(DeelObject) != Guid.Empty;
        }


        public virtual bool MagItem(DhItem Item)
        {
            // Relation-typed items are refused outright. Otherwise an item is allowed only if the
            // model's item container for this class already holds it, so that container is the
            // catalogue of items a class may carry.
            if (DhWaarde.IsRelatieType(Item.WaardeType))
            {
                return false; // Relatie type wordt niet ondersteunt
            }
            if (Model == null)
            {
                return false;
            }
            DhDbObject c = Model.GeefItemContainer(Klasse);
            if (!c.Items.Contains(Item.ObjectId))
            {
                return false; // globale item container van sjabloon moet Item bevatten.
            }
            return true;
        }

        public virtual bool MagItemToegekend(DhItem Item)
        {
            // Assigning requires a model, that this object is not itself an item container, that
            // MagItem allows the item and that the item is not yet present.
            if (Model == null)
            {
                return false;
            }
            if (Model.IsItemContainer(this))
            {
                return false; // Item Container kan niet gebruikt worden voor rekenregels
            }
            if (!MagItem(Item))
            {
                return false;
            }
            if (Items.Contains(Item.ObjectId))
            {
                return false;
            }            
            return true;
        }

        public virtual bool MagItemWeggelaten(DhItem Item)
        {
            // Same checks as MagItemToegekend for leaving an item out, except that the item must
            // already be present.
            if (Model == null)
            {
                return false;
            }
            if (Model.IsItemContainer(this))
            {
                return false; // Item Container kan niet gebruikt worden voor rekenregels
            }
            if (!MagItem(Item))
            {
                return false;
            }
            if (Items[Item.ObjectId]==null)
            {
                return false; // benaderingsregel heeft Item nog niet in zijn lijsten.
            }            
            return true;
        }


        public bool MagVerwijderd()
        {
            // Deletion is refused for item containers and for objects that others still point at.
            // The object must be in a model, since Model is used unchecked.
            if (Model.IsItemContainer(this))
            {
                return false;
            }
            return !(Model.HeeftTerugVerwijzingen(this));
        }

        /// <summary>
        /// Maakt de boom terugverwijzing van dit Object
        /// </summary>
        /// <returns></returns>
        public DhTerugVerwijzingen MaakBoomOuderTerugVerwijzing()
        {
            // Builds one tree back-reference with this object as the only referrer. It also
            // repairs the tree parent: a self-reference, a parent missing from a complete model,
            // or a parent that is an item container sets mBoomOuder to Guid.Empty, marks the
            // object changed and logs the repair. Top-level objects point at the item container of
            // their class, except instances, which get an empty entry.
            DhDbObjectReferentie r = new DhDbObjectReferentie(this);
            DhDbObjectReferentie o = null;

            if (mBoomOuder == ObjectId)
            {   // niet toegestaan, object komt op bovenste nivo
                DhConversieLog.WriteLine("Hersteld: " + mNaam +" verwijst naar zichzelf, komt nu op bovenste nivo");
                mBoomOuder=Guid.Empty;
                WijzigStatus = eWijzigStatus.DhGewijzigd;
            }

            if (mBoomOuder == Guid.Empty)
            {
                if (this is DhInstantie)
                {
                    return new DhTerugVerwijzingen(); // lege lijst dus. Instanties mogen niet in de top van de boom
                }
                o = new DhDbObjectReferentie(Model.GeefItemContainer(Klasse));
            }
            else
            {
                if (!Model.IsCompleet)
                {
                    // dit is wanneer bijvoorbeeld één object van een bestand wordt ingelezen.
                    o = new DhDbObjectReferentie(mBoomOuder);
                }
                else
                {
                    // In a complete model the parent must be found in Model.Objecten; if it is
                    // not, the object moves to the top level under its class item container.
                    DhDbObject ouder = Model.Objecten[mBoomOuder];
                    if (ouder == null)
                    {
                        DhConversieLog.WriteLine("Hersteld: Ouder "+ mBoomOuder.ToString()+" van Object "+mNaam+ " bestaat niet, komt nu op bovenste nivo");
                        // ouder bestaat niet, dan ergens in de boom zetten
                        mBoomOuder = Guid.Empty; // zetten in bovenste nivo
                        WijzigStatus = eWijzigStatus.DhGewijzigd;
                        o = new DhDbObjectReferentie(Model.GeefItemContainer(Klasse));
                    }
                    else
                    {
                        // voorkomen dat itemcontainers naar het eerste nivo verplaatst kunnen worden (komt soms voor bij sprong Bouwbank)
                        if (Model.IsItemContainer(ouder))
                        {
                            DhConversieLog.WriteLine("Hersteld: Ouder " + mBoomOuder.ToString() + " van Object " + mNaam + " was itemcontainer, blijft wel op bovenste nivo");
                            mBoomOuder = Guid.Empty;
                            WijzigStatus = eWijzigStatus.DhGewijzigd;
                            // The stored parent is cleared, yet the back-reference still names
                            // that item container as the tree parent.
                            o = new DhDbObjectReferentie(ouder);
                        }
                        else
                        {
                            o = new DhDbObjectReferentie(ouder);
                        }
                    }
                }
            }
            // Each path above that does not return early has set o; the entry has the tree type
            // and holds this object as its single referrer.
            DhTerugVerwijzingen lijst = new DhTerugVerwijzingen(o, eVerwijzingsType.DhBoom);
            lijst.Verwijzers.Add(r);
            return lijst;
        }

        public DhTerugVerwijzingenLijst MaakDeelObjectTerugVerwijzingen()
        {
            // Gathers part-object back-references from every item, skipping items that return
            // null; an object without items gives an empty list.
            DhTerugVerwijzingenLijst l = new DhTerugVerwijzingenLijst();
            foreach (DhItem i in ItemsIncompleet)
            {
                DhTerugVerwijzingenLijst p = i.MaakDeelObjectTerugVerwijzingen();
                if (p != null)
                {
                    l.AddRange(p);
                }
            }
            return l;
        }

        public DhTerugVerwijzingenLijst MaakOpbouwTerugVerwijzingen()
        {
            // Same gathering as for part-objects, here for build-up relations.
            DhTerugVerwijzingenLijst l = new DhTerugVerwijzingenLijst();
            foreach (DhItem i in ItemsIncompleet)
            {
                DhTerugVerwijzingenLijst p = i.MaakOpbouwTerugVerwijzingen();
                if (p != null)
                {
                    l.AddRange(p);
                }
            }
            return l;
        }
        public virtual DhTerugVerwijzingenLijst MaakKnijpfilterTerugVerwijzingen()
        {
            return new DhTerugVerwijzingenLijst(); // basis is object met geen filter. Dus lege lijst
        }
        /// <summary>
        /// Maakt alle terugverwijzingen van dit object.
        /// </summary>
        /// <returns></returns>
        public DhTerugVerwijzingenLijst MaakAlleTerugVerwijzingen()
        {
            // Model info objects have none. Others get a tree entry unless they are an item
            // container, then the part-object, build-up and filter back-references in that order.
            // The tree step can change mBoomOuder through its repairs, and Model must be set for
            // any object that is not model info.
            DhTerugVerwijzingenLijst lijst = new DhTerugVerwijzingenLijst();
            if (this is DhModelInfo)
            {
                return lijst;
            }
            if (Model.IsItemContainer(this) == false)
            {
                DhTerugVerwijzingen r = MaakBoomOuderTerugVerwijzing();
                lijst.Add(r);
            }
            DhTerugVerwijzingenLijst p = MaakDeelObjectTerugVerwijzingen();
            lijst.AddRange(p);
            p = MaakOpbouwTerugVerwijzingen();
            lijst.AddRange(p);
            p = MaakKnijpfilterTerugVerwijzingen();
            lijst.AddRange(p);
            return lijst;
        }

        #region DbData

        /// <summary>
        /// Schrijf bij voegToe het basis komponent als .Zo Toevoegen.
        /// Bij toevoegen van een item worden twee situaties onderscheiden.
        ///   1. Itemcontainer. DhItem.DbSchrijf van een toegevoegd item.
        ///   2. Het Item bestaat al.
        ///       a. Dit object is een Item Container: nop
        ///       b. Relatie.
        ///       c. Eigenschap.            
        /// </summary>
        /// <param name="VoegToe"></param>
        public virtual void DbSchrijf(bool VoegToe, Guid DatabaseId)
        {
            // Writes the general record without the tree parent, inserting or updating as asked.
            // Only for an item container are new or changed items written here: properties are
            // inserted when no row exists yet and updated otherwise, and build-up items are always
            // written as updates. Other objects write their items in DbSchrijfRelaties.
            DhDbAlgObject a = NaarDbFormaat(false);
            if (VoegToe)
            {
                DhDbAlgObject.VoegToe(a, DatabaseId, 0);
            }
            else
            {
                DhDbAlgObject.Wijzig(a, DatabaseId, 0);
            }
            if (IsItemContainer)
            {
                foreach (DhItem i in ItemsIncompleet)
                {
                    if ((i.WijzigStatus == eWijzigStatus.DhNieuw) || (i.WijzigStatus == eWijzigStatus.DhGewijzigd))
                    {
                        if (i is DhItemEigenschap)
                        {
                            bool b = DhDbEigenschap.Bestaat(ObjectId, i.ObjectId, DatabaseId, 0);
                            i.DbSchrijf(!b, DatabaseId);
                        }
                        else if (i is DhItemOpbouw)
                        {
                            i.DbSchrijf(false, DatabaseId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// schrijft de itemcontainer die en staat, bijv. bij een 6.8 DhImportExport op
        /// </summary>
        /// <param name="DatabaseId"></param>
        public void DbSchrijfItemContainer(Guid DatabaseId)
        {
            // Inserts an item container record with the tree parent included, without writing any
            // items.
            DhDbAlgObject a = NaarDbFormaat(true);
            DhDbAlgObject.VoegToe(a, DatabaseId, 0);
        }


        /// <summary>
        /// Bij dbschrijfrelaties wordt voorkomen dat het object metterdaad wordt bijgewerkt, omdat het object er gelijk laat in kan staan.
        /// </summary>
        /// <param name="DatabaseId"></param>
        public virtual void DbSchrijfRelaties(Guid DatabaseId)
        {
            // Second write of the general record, this time with the tree parent, followed by new
            // or changed items. Item containers skip properties and build-up items here, since
            // DbSchrijf already writes those for them; other item kinds are written for every
            // object.
            DhDbAlgObject a = NaarDbFormaat(true);
            DhDbAlgObject.Wijzig(a, DatabaseId, 0);
            foreach (DhItem i in ItemsIncompleet)
            {
                if ((i.WijzigStatus == eWijzigStatus.DhNieuw) || (i.WijzigStatus == eWijzigStatus.DhGewijzigd))
                {
                    if (i is DhItemEigenschap)
                    {
                        if (!IsItemContainer) // een item container heeft geen eigenschappen, Item Container maakt in de basis bij voegtoe alle items van de database aan.
                        {
                            bool b = DhDbEigenschap.Bestaat(ObjectId, i.ObjectId, DatabaseId, 0);
                            i.DbSchrijf(!b, DatabaseId);
                        }
                    }
                    else if (i is DhItemOpbouw)
                    {
                        if (!IsItemContainer) // itemcontainer heeft geen Opbouw relaties. ook hier voegTof is false, expres
                        {
                            i.DbSchrijf(false, DatabaseId); 
                        }
                    }
                    else
                    {
                        i.DbSchrijf(false, DatabaseId);
                    }
                }
            }
        }

        public void DbVerwijder(Guid DatabaseId)
        {
            // Whether this is an instance is passed to the database layer along with the id.
            DhDbAlgObject.Verwijder(ObjectId, (this is DhInstantie), DatabaseId, 0);
        }

        /// <summary>
        /// verwijdert eventuele relaties die dit nog kan hebben op dit nivo
        /// </summary>
        /// <param name="DatabaseId"></param>
        public void DbVerwijderRelaties(Guid DatabaseId)
        {
            // Removes the relations of every item that is not a build-up item, then, if the object
            // has a tree parent, rewrites the general record with the parent cleared. The
            // in-memory mBoomOuder keeps its value.
            foreach (DhItem i in ItemsIncompleet)
            {
                if (!(i is DhItemOpbouw)) // itemcontainer mag geen opbouw items hebben
                {
                    i.DbVerwijderRelaties(this, DatabaseId);
                }
            }
            if (mBoomOuder != Guid.Empty)
            {
                DhDbAlgObject a = NaarDbFormaat(true);
                a.BoomouderAlgObjectId = Guid.Empty;
                DhDbAlgObject.Wijzig(a, DatabaseId, 0);
            }
        }


        /// <summary>
        /// lees het object en de eigenschappen. Zorgt ook voor het FlexData component, wat bij een DhSjabloon het  MiniWizard is
        /// Relaties worden niet gelezen omdat deze als het object wordt verwijderd of de boomouder verandert worden verwijderd.
        /// Een DhRelatie wordt altijd (nu) altijd op het nivo toegekend waarop hij wordt bestudeerd.
        /// </summary>
        /// <param name="DbAlgObject"></param>
        public virtual void DbLees(DhDbAlgObject DbAlgObject)
        {
            // Fills the basic fields from the record and then the templates and mini-wizard from
            // its FlexData, so unlike LeesIncompleet nothing is left for a later completion step;
            // mIsCompleet itself is not changed here.
            ObjectId = DbAlgObject.Id;
            mNaam = DbAlgObject.Naam;
            mBoomOuder = DbAlgObject.BoomouderAlgObjectId;
            mPopulariteit = DbAlgObject.Populariteit;
            mSynoniemen = DbAlgObject.Synoniemen;
            mDbVolgNr = DbAlgObject.VolgNr;
            VanFlexData(DbAlgObject.FlexData);
        }

        public void DbLees(DhDbAlgObject DbAlgObject, DhDbObject ItemContainer, Hashtable ItemTabel, DhModelInfo ModelInfo, Guid DatabaseId, Guid DatabaseGroepId)
        {
            DbLees(DbAlgObject);
            // A DatabaseId of Guid.Empty means the model database: property rows are then read for
            // the whole DatabaseGroepId instead of for a single database.
            List<DhDbInfoEigenschap> eigenschap = new List<DhDbInfoEigenschap>();
            if (DatabaseId == Guid.Empty) // dan lezen uit de model database
            {
                eigenschap = DhDbEigenschap.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, false, true, DatabaseGroepId, 255);
            }
            else // lezen uit een van de overige databases
            {
                eigenschap = DhDbEigenschap.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, false, true, DatabaseId, 0);
            }
            for (int i = 0; i < eigenschap.Count; i++)
            {
                DhDbEigenschap p = eigenschap[i].Record;
                DhDbItem r = null;
                // Item definitions come from ItemTabel when given; otherwise they are read from
                // the database, which needs a real DatabaseId. Only property and requirement items
                // become DhItemEigenschap; rows of other item types are skipped.
                if (ItemTabel != null)
                {
                    r = ItemTabel[p.EigenschapItemId] as DhDbItem;
                }
                if (r == null)
                {
                    if (DatabaseId == Guid.Empty) // dan lezen uit de model database
                    {
                        throw new DhException("DatabaseId zou niet leeg mogen zijn in deze situatie");
                    }
                    r = DhDbItem.Lees(p.EigenschapItemId, DatabaseId, 0).Record;
                }
                if ((r.ItemType == DhDbItemType.Eigenschap) || (r.ItemType == DhDbItemType.Eis))
                {                
                    DhItemEigenschap e = new DhItemEigenschap(p.EigenschapItemId);
                    e.IsEis = r.ItemType == DhDbItemType.Eis;
                    e.DbLees(p, ItemTabel, IsItemContainer, DatabaseId);
                    mItems.Add(e);
                    // Objects that are not an item container link each property to the matching
                    // item of the model info container as its source; a container is the source
                    // itself.
                    if (!IsItemContainer)
                    {
                        if (ModelInfo!=null)
                        {
                            e.BronItem = ModelInfo.GeefItemContainer(e.ObjectId).Items[e.ObjectId];
                        }
                    }
                } 
            }
            // leest de deelobjecten op de relaties die aan dit object zijn toegekend.
            if ((!IsItemContainer) && (!(this is DhModelInfo)))
            {
                // Part-object rows are grouped per item: a row whose item already exists adds its
                // part id to that item's relation. Rows (A,x), (A,y), (B,z) give item A with
                // relation [x,y] and item B with [z]. Model info objects and item containers skip
                // this step.
                if (DatabaseId == Guid.Empty) // dan lezen uit de model database
                {
                    throw new DhException("DatabaseId zou niet leeg mogen zijn in deze situatie");
                }
                List<DhDbInfoDeelobjectRelatie> deelobjecten = DhDbDeelobjectRelatie.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, DatabaseId, 0);
                for (int i = 0; i < deelobjecten.Count; i++)
                {
                    DhDbDeelobjectRelatie r = deelobjecten[i].Record;
                    DhItemDeelObject d = mItems[r.DeelobjectItemId] as DhItemDeelObject;
                    if (d == null)
                    {
                        d = new DhItemDeelObject(r.DeelobjectItemId);
                        if (ItemContainer == null) // dit komt als dit model model is
                        {
                            d.BronItem = null;
                        }
                        else
                        {
                            d.BronItem = ItemContainer.Items[d.ObjectId];
                        }
                        mItems.Add(d);
                    }
                    DhRelatie l = d.Relatie;
                    if (l == null)
                    {
                        l = new DhRelatie();
                    }
                    l.Add(r.DeelobjectId);
                    d.Relatie = l;
                }
            }
            // leest de opbouwitems op (die worden samengesteld uit items van de ItemContainer.
            List<DhDbInfoOpbouwItemRelatie> opbouwItemRelaties = new List<DhDbInfoOpbouwItemRelatie>();            
            // Build-up items are created one per row, taking their source item from the model info
            // container for characteristics, from the given ItemContainer otherwise, and null when
            // there is none.
            if (DatabaseId == Guid.Empty) // dan lezen uit de model database
            {
                opbouwItemRelaties = DhDbOpbouwItemRelatie.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, DatabaseGroepId, 255);
            }
            else
            {
                opbouwItemRelaties = DhDbOpbouwItemRelatie.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);
            }
            for (int i = 0; i < opbouwItemRelaties.Count; i++)
            {
                DhDbOpbouwItemRelatie r = opbouwItemRelaties[i].Record;
                DhItemOpbouw o = new DhItemOpbouw(r.OpbouwItemId);
                if ((this is DhKenmerk) && (ModelInfo != null))
                {
                    o.BronItem = ModelInfo.GeefItemContainer(o.ObjectId).Items[o.ObjectId];
                }
                else
                {
                    if (ItemContainer == null)
                    {
                        o.BronItem = null;
                    }
                    else
                    {
                        o.BronItem = ItemContainer.Items[o.ObjectId];
                    }
                }
                o.Verplicht = r.VerplichtBijSamenstellen;
                o.VolgNummer = r.PresentatieVolgnummer;
                o.Vastgelegd = r.Vastgelegd;
                o.Verborgen = r.Verborgen;
                o.MeerMag = r.MeerMag;

                // A container's build-up items have no source to inherit from, so name, synonyms,
                // sequence number and the free-relation flag come from the item definition.
                if (IsItemContainer)
                {
                    DhDbItem b = null;
                    if (ItemTabel != null)
                    {
                        b = ItemTabel[o.ObjectId] as DhDbItem;
                    }
                    if (b == null)
                    {
                        if (DatabaseId == Guid.Empty) // dan lezen uit de model database
                        {
                            throw new DhException("DatabaseId zou niet leeg mogen zijn in deze situatie");
                        }
                        b = DhDbItem.Lees(o.ObjectId, DatabaseId, 0).Record;
                    }
                    o.Naam = b.Naam;
                    o.Synoniemen = b.Synoniemen;
                    o.DbVolgNr = b.VolgNr;
                    o.IsVrijeRelatie = (b.ItemType == DhDbItemType.VrijeRelatie);
                }
                mItems.Add(o);

            }
            // leest de benaderingsregels op
            if ((!IsItemContainer) && (!(this is DhModelInfo)))
            {
                if (DatabaseId == Guid.Empty) // dan lezen uit de model database
                {
                    throw new DhException("DatabaseId zou niet leeg mogen zijn in deze situatie");
                }
                // Each approach-rule row adds its lower object to the relation of the build-up
                // item created in the previous step, and also as default when the row says so; the
                // build-up items must therefore already be in mItems before this runs.
                List<DhDbInfoOpbouwRelatie> opbouwRelaties = DhDbOpbouwRelatie.LeesLijst(ObjectId, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, DatabaseId, 0);
                for (int i = 0; i < opbouwRelaties.Count; i++)
                {
                    DhDbOpbouwRelatie r = opbouwRelaties[i].Record;
                    DhItemOpbouw o = mItems[r.OpbouwItemId] as DhItemOpbouw;
                    DhRelatie l = o.Relatie;
                    if (l == null)
                    {
                        l = new DhRelatie();
                    }
                    l.Add(r.OnderBouwobjectId);
                    if (r.IsDefault)
                    {
                        o.VoegDefaultToe(r.OnderBouwobjectId);
                    }
                    o.Relatie = l;
                }
            }
        }

        public virtual void DbVulVerwijderdeItems(DhItemLijst TeVerwijderen)
        {
            // Reports only removed items that have not been added back since, then clears the
            // list, so each removal is reported once.
            for (int i = 0; i < mVerwijderd.Count; i++)
            {
                if (!ItemsIncompleet.Contains(mVerwijderd[i].ObjectId))
                {
                    TeVerwijderen.Add(mVerwijderd[i]);
                }
            }
            mVerwijderd.Clear();                     
        }
        #endregion DbData

        public virtual Guid GeefGeoMateriaalId()
        {
            // Follows the build-up item named "hoofdmateriaal" to the first related object that is
            // a DhBouwObject and asks that object, which can recurse further. Without such an item
            // or object it falls back to GeefVrijTekenenId.
            DhRelatie r = null;
            DhItemOpbouw i = Items["hoofdmateriaal"] as DhItemOpbouw;
            if (i != null)
            {
                r = i.Relatie;
            }
            if (r != null)
            {
                for (int k = 0; k < r.Count; k++)
                {
                    Guid H = r[k];
                    DhBouwObject b = i.Model[H] as DhBouwObject;
                    if (b != null)
                    {
                        return b.GeefGeoMateriaalId();
                    }
                }
            }
            return GeefVrijTekenenId();
        }

        public virtual Guid GeefVrijTekenenId()
        {
            // With exactly one display-style item, the item that really supplies its value is
            // found and the id of the object owning that item is returned; none or several such
            // items, or no value, give Guid.Empty.
            DhItemLijst r = GeefItemsVanType(eItemWaardeType.DhAfbeeldStijl);
            if (r.Count != 1)
            {
                return Guid.Empty;
            }
            DhItem i = r[0].BepaalWaardeHerkomst();
            if (i.Waarde == null)
            {
                return Guid.Empty;
            }
            return i.DbObject.ObjectId;
        }

        public DhDbObject MaakZelfstandigObject()
        {
            // Builds a plain DhDbObject through the public getters, so this object is completed
            // first and the templated name and synonyms are stored as raw text while the templates
            // are kept as well. BoomOuder is set on an ownerless object, so no back-references are
            // made, and each item is replaced by its standalone form. The mini-wizard is not
            // carried over.
            DhDbObject c = new DhDbObject();
            c.mNaam = Naam;
            c.mKlasse = mKlasse;
            c.mNaamTaalRegel = NaamTaalRegel;
            c.mPopulariteit = Populariteit;
            c.mSynoniemen = Synoniemen;
            c.mSynoniemenTaalRegel = SynoniemenTaalRegel;
            c.BoomOuder = BoomOuder;
            c.ObjectId = ObjectId;
            c.DbVolgNr = DbVolgNr;
            foreach (DhItem i in Items)
            {
                DhItem j = i.MaakZelfstandigItem();
                c.Items.Add(j);
            }
            return c;
        }

        public void ControleerBerekeningsParameters()
        {
            String itemNaam;
            foreach(DhItem item in ItemsIncompleet)
            {
                // Items named "geometrie" plus a space and a positive whole number, or exactly
                // "brongeometrie recept", are skipped. "geometrie 2" is skipped; "geometrie 0" and
                // "geometrie x" (whose conversion throws and is swallowed) are checked like any
                // other item.
                bool mag = false;
                itemNaam = item.Naam; 
                int spatieIndex = itemNaam.IndexOf(" ");
                if (spatieIndex >= 0)
                {
                    if (itemNaam.StartsWith("geometrie"))
                    {
                        string vervolg = itemNaam.Substring(spatieIndex + 1);
                        try
                        {
                            int v = Convert.ToInt32(vervolg);
                            if (v > 0)
                            {
                                mag = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (itemNaam == "brongeometrie recept")
                    {
                        mag = true;
                    }
                }
                if (!mag)
                { 
                    bool uitgevoerd = false;
                    // The item's own method is checked first; a DhException is logged and leaves
                    // uitgevoerd false, so the item falls through to the stored-value check below.
                    if (item.HeeftEigenMethode)
                    {
                        DhMethode methode = item.Methode;
                        if (methode != null)
                        {
                            try
                            {
                                methode.ControleerParameters();
                                uitgevoerd = true;
                            }
                            catch (DhException ex)
                            {
                                DhConversieLog.WriteLine("Fatale exceptie: " + TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap IFC_applicatie: variabele " + ex.Message + " kon niet worden opgehaald.");                                
                            }
                        }
                    }

                    // Properties with their own dynamic range method have that method checked as
                    // well.
                    if (item is DhItemEigenschap)
                    {
                        DhItemEigenschap ie = item as DhItemEigenschap;
                        if (ie.HeeftEigenDynamischBereikMethode)
                        {
                            DhMethode methode = ie.DynamischBereikMethode;
                            if (methode != null)
                            {
                                methode.ControleerParameters();
                            }
                        }
                        
                    }
                    // When no own method was checked successfully and the item has its own value
                    // in an external geometry or text-file document, the document is loaded,
                    // logged as missing or as having become parametric, and its loaded content is
                    // then released again through DhDocumentBeheer.
                    if (!uitgevoerd)
                    {
                        if (item.HeeftEigenWaarde)
                        {
                            if ((item.WaardeType == eItemWaardeType.DhGeometrie) || (item.WaardeType == eItemWaardeType.DhTekstBestanden))
                            {
                                if (item.Waarde is DhExterneReferentie)
                                {
                                    DhExterneReferentie r = item.Waarde as DhExterneReferentie;
                                    if (item.WaardeType == eItemWaardeType.DhGeometrie)
                                    {
                                        if (r.Document != null)
                                        {
                                            try
                                            {
                                                DhGeInhoud g = r.Document.Inhoud as DhGeInhoud;
                                                if (g == null)
                                                {
                                                    DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": bestand " + r.Document.BestandsNaam + " niet gevonden");
                                                }
                                                else
                                                {
                                                    if ((g.Container != null) && (g.Container.Parameters.Count > 0))
                                                    {
                                                        // Geometry is reported as parametric in text when
                                                        // all its parameters are strings and in shape when
                                                        // at least one is not; the loop stops at the first
                                                        // non-string.
                                                        bool all = true;
                                                        for (int j = 0; j < g.Container.Parameters.Count && all; j++)
                                                        {
                                                            if (g.Container.Parameters[j].WaardeType != eItemWaardeType.DhString)
                                                            {
                                                                all = false;
                                                            }
                                                        }
                                                        if (all)
                                                        {
                                                            DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": geometrie is parametrisch geworden qua tekst");
                                                        }
                                                        else
                                                        {
                                                            DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": geometrie is parametrisch geworden qua vorm");
                                                        }
                                                    }
                                                    DhDocumentBeheer.VerwijderInhoud(r.Document.BestandsNaam);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": Fatale fout: " + ex.Message + " in bestand " + r.Document.BestandsNaam);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (r.Document != null)
                                        {
                                            try
                                            {
                                                DhBestekRegels b = r.Document.Inhoud as DhBestekRegels;
                                                if (b==null)
                                                {
                                                    DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": bestand " + r.Document.BestandsNaam + " niet gevonden");
                                                }
                                                else {
                                                    if (b.Variabelen.Count > 0)
                                                    {
                                                        DhConversieLog.WriteLine(TypeNaam + " " + Naam + " " + ObjectId.ToString() + ", eigenschap " + item.Naam + ": bestek is parametrisch geworden");
                                                    }
                                                    DhDocumentBeheer.VerwijderInhoud(r.Document.BestandsNaam);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                DhConversieLog.WriteLine("Fatale fout: " + ex.Message + " in bestand " + r.Document.BestandsNaam);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual DhObjectMiniWizard GeefMiniWizardMetItem(out DhDbObject StartDbObject, ref DhRelatieveReferentie StartReferentie)
        {
            // Always reports this object as the start object and leaves StartReferentie unchanged;
            // the mini-wizard is returned only when one of its entries has a relative reference
            // equal to StartReferentie, otherwise null.
            StartDbObject = this;
            if (mMiniWizard == null)
            {
                return null;
            }
            for (int i = 0; i < mMiniWizard.Count; i++)
            {
                if (mMiniWizard[i].RelatieveReferentie.Equals(StartReferentie))
                {
                    return mMiniWizard;
                }
            }
            return null;
        }

        #region privates

        /// <summary>
        /// maakt een DbObject van dit object
        /// </summary>
        /// <param name="Uitgebreid">wanneer false dan wordt het object zonder de boomouder ingelezen. Dit is uitsluitend van toepassing bij SR2000     /// Implementeert het object of schrijft naar een database</param>
        /// <returns></returns>
        protected virtual DhDbAlgObject NaarDbFormaat(bool Uitgebreid)
        {
            // Names longer than 255 characters are cut to their first 255, empty or null synonyms
            // are stored as null, and popularity is cast to byte, so it has to lie between 0 and
            // 255. The tree parent is filled only when Uitgebreid is true. The object is completed
            // before FlexData is built, because FlexData carries the templates and the
            // mini-wizard.
            DhDbAlgObject o = new DhDbAlgObject();
            o.Id = ObjectId;
            o.Naam = mNaam;
            if (o.Naam.Length > 255)
            {
                o.Naam = o.Naam.Remove(255);
            }
            if (string.IsNullOrEmpty(mSynoniemen))
            {
                o.Synoniemen = null;
            }
            else
            {
                o.Synoniemen = mSynoniemen;
            }
            o.Populariteit = (byte)mPopulariteit;
            o.VolgNr = mDbVolgNr;
            if (Uitgebreid)
            {
                o.BoomouderAlgObjectId = mBoomOuder;
            }
            if (!mIsCompleet)
            {
                MaakCompleet();
            }
            o.FlexData = NaarFlexData();
            return o;
        }

        /// <summary>
        /// bij gereserveerde flexdata locaties op dit database object nivo komen hier 
        ///   naamtaalregel en synoniementaalregel. 
        ///   van DhSjabloon wordt hier ook het MiniWizard vastgehouden
        /// </summary>
        /// <returns></returns>
        protected virtual string NaarFlexData()
        {
            // FlexData is a small XML document, version 2, holding both templates and the optional
            // mini-wizard; VanFlexData reads back the same layout.
            XmlDocument d = new XmlDocument();
            XmlNode n = DhXml.XmlCreateElement(d, mKlasseNaam);
            DhXml.XmlWriteVersion(n, 2);
            DhXml.XmlWriteAttribute(n, "TaalRegel", mNaamTaalRegel);
            DhXml.XmlWriteAttribute(n, "SynTaalRegel", mSynoniemenTaalRegel);
            if (mMiniWizard != null)
            {
                XmlNode m = DhXml.XmlCreateElement(n, "MiniWizard");
                mMiniWizard.XmlWrite(m);
            }
            return d.InnerXml;
        }

        protected virtual void VanFlexData(string FlexData)
        {
            // Parses the string made by NaarFlexData. Version 1 has no mini-wizard, and the
            // mini-wizard is cleared first so one exists afterwards only when the element is
            // found.
            XmlDocument d = new XmlDocument();
            d.InnerXml = FlexData;
            XmlElement n = DhXml.XmlGetElement(d);
            int v = DhXml.XmlReadVersion(n, 2, mKlasseNaam);
            if (v >= 1)
            {
                mNaamTaalRegel = DhXml.XmlReadString(n, "TaalRegel", mKlasseNaam);
                mSynoniemenTaalRegel = DhXml.XmlReadString(n, "SynTaalRegel", mKlasseNaam);
            }
            mMiniWizard = null;
            if (v >= 2)
            {
                int a = DhXml.XmlFindNode(n, "MiniWizard");
                if (a >= 0)
                {
                    mMiniWizard = new DhObjectMiniWizard();
                    XmlElement m = DhXml.XmlGetElement(n, a, "MiniWizard", mKlasseNaam);
                    mMiniWizard.XmlRead(m.ChildNodes[0]);
                    mMiniWizard.Ouder = this;
                }
            }
        }

        public void BepaalItemWaardeStatussen(bool ZetWijzigStatus)
        {
            // Snapshots each item's value and dynamic-range status by position, then resets them:
            // with a method an item is to be recalculated, without one it is fixed.
            // UpdateUitvoerStatussen then marks the targets of method outputs. The second loop
            // pairs items with the snapshot by index, which relies on ItemsIncompleet keeping the
            // same order and count between the loops.
            List<eItemWaardeStatus> waardeStatusOud = new List<eItemWaardeStatus>();
            List<eItemWaardeStatus> dynamischBereikStatusOud = new List<eItemWaardeStatus>();

            foreach (DhItem j in ItemsIncompleet)
            {
                waardeStatusOud.Add(j.WaardeStatus);
                dynamischBereikStatusOud.Add(j.DynamischBereikStatus);
                if (j.Methode == null)
                {
                    if (j.WaardeStatus != eItemWaardeStatus.DhVast) // is nu det een forfait bedrag gekregen, dat moet blijven.
                    {
                        j.WaardeStatus = eItemWaardeStatus.DhVast;
                    }
                }
                else
                {
                    j.WaardeStatus = eItemWaardeStatus.DhHerbereken;
                }
                if (j.DynamischBereikMethode == null)
                {
                    j.DynamischBereikStatus = eItemWaardeStatus.DhVast;
                }
                else
                {
                    j.DynamischBereikStatus = eItemWaardeStatus.DhHerbereken;
                }
            }
            UpdateUitvoerStatussen();
            int i = 0;
            foreach (DhItem j in ItemsIncompleet)
            {
                // Moving into a calculated status only marks the item changed, when asked; moving
                // out of it also drops the value, and the dynamic range is handled the same way.
                if ((DhWaarde.MoetBerekend(j.WaardeStatus) == true) && (DhWaarde.MoetBerekend(waardeStatusOud[i]) == false))
                {
                    if (ZetWijzigStatus)
                    {
                        j.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
                else if ((DhWaarde.MoetBerekend(j.WaardeStatus) == false) && (DhWaarde.MoetBerekend(waardeStatusOud[i]) == true))
                {
                    if (ZetWijzigStatus)
                    {
                        j.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    j.Waarde = null; // Verwijder de waarde, omdat deze niet bekend is. oudere waarde is vaak niet meer aansluitend op de rest.
                }
                if ((DhWaarde.MoetBerekend(j.DynamischBereikStatus) == true) && (DhWaarde.MoetBerekend(dynamischBereikStatusOud[i]) == false))
                {
                    if (ZetWijzigStatus)
                    {
                        j.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
                else if ((DhWaarde.MoetBerekend(j.DynamischBereikStatus) == false) && (DhWaarde.MoetBerekend(dynamischBereikStatusOud[i]) == true))
                {
                    if (ZetWijzigStatus)
                    {
                        j.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    j.DynamischBereik = null; // Verwijder de waarde, omdat deze niet bekend is. oudere waarde is vaak niet meer aansluitend op de rest.
                }                
                i++;
            }
        }

        private string NaamVolgensTaalRegel()
        {
            // Splitting on both brackets puts literal text at even positions and item names at odd
            // ones; binnenBlok flips after every piece, empty ones included, so positions stay
            // aligned. "Wand [dikte] mm" gives "Wand ", "dikte", " mm", and "[dikte]" gives "",
            // "dikte", "". Unknown items and items without any value add nothing.
            string naam = "";
            string[] splits = mNaamTaalRegel.Split(new char[] { '[', ']' });
            bool binnenBlok = true;

            for (int i = 0; i < splits.Length; i++)
            {
                string tekst = splits[i];
                if (tekst != "")
                {
                    if (binnenBlok == true)
                    {
                        naam = naam + tekst;
                    }
                    else
                    {
                        DhItem item = ItemsIncompleet[tekst];
                        if (item != null)
                        {
                            object waarde = item.Waarde;
                            // The item's value falls back to its default and then to its forfait
                            // value; the first that is not null is used.
                            waarde = waarde ?? item.DefaultWaarde;
                            waarde = waarde ?? item.ForfaitaireWaarde;
                            if (waarde != null)
                            {
                                if (item.WaardeType == eItemWaardeType.DhDouble)
                                {
                                    // Doubles use the "n" format of the current culture, so 1234.5
                                    // becomes "1,234.50" under an English culture; other types go
                                    // through DhWaarde.WaardeToString.
                                    naam = naam + (waarde as IFormattable).ToString("n", null);
                                }
                                else
                                {
                                    naam = naam + LorsaLin.DhWaarde.WaardeToString(item.WaardeType, waarde);
                                }
                            }
                        }
                    }
                }
                binnenBlok = !binnenBlok;
            }
            return naam;
        }

        private string SynoniemenVolgensTaalRegel()
        {
            // Same bracket expansion as the name, but only the items' own values count, without
            // fallbacks. A part-object item expands to the synonyms of each related object from
            // the model, separated by "; ", so this path needs the object to be in a model.
            DhModel m = Model;
            string synoniemen = "";
            string[] splits = mSynoniemenTaalRegel.Split(new char[] { '[', ']' });
            bool binnenBlok = true;

            for (int i = 0; i < splits.Length; i++)
            {
                string tekst = splits[i];
                if (tekst != "")
                {
                    if (binnenBlok == true)
                    {
                        synoniemen = synoniemen + tekst;
                    }
                    else
                    {
                        DhItem item = Items[tekst];
                        if ((item != null) && (item.Waarde != null))
                        {
                            if (item is DhItemDeelObject)
                            {
                                DhItemDeelObject deelObject = item as DhItemDeelObject;
                                for (int j = 0; j < deelObject.Relatie.Count; j++)
                                {
                                    if (j > 0)
                                    {
                                        synoniemen = synoniemen + "; ";
                                    }
                                    synoniemen = synoniemen + m[deelObject.Relatie[j]].Synoniemen;
                                }
                            }
                            else
                            {
                                if (item.WaardeType == eItemWaardeType.DhDouble)
                                {
                                    synoniemen = synoniemen + (item.Waarde as IFormattable).ToString("n", null);
                                }
                                else
                                {
                                    synoniemen = synoniemen + LorsaLin.DhWaarde.WaardeToString(item.WaardeType, item.Waarde);
                                }
                            }
                        }
                    }

                }
                binnenBlok = !binnenBlok;
            }
            return synoniemen;
        }


        private string GeefStandaardTaalregel()
        {
            // Standard template of the class type, or "" when AldeRenDictionary has no type for
            // the class.
            DhDbObjectType t = AldeRenDictionary.ObjectType(mKlasse);
            if (t != null)
            {
                return t.StandaardTaalregel;
            }
            return "";
        }

        private static DhDbKlasseEnum VanIntNaarKlasseEnum(int KlasseInt)
        {
            // Fixed number-to-class table used by the binary and XML readers; it has to stay the
            // exact inverse of VanKlasseEnumNaarInt, since stored files and records hold these
            // numbers. Numbers not listed throw DhException, so Onbekend never comes out of here.
            switch (KlasseInt)
            {
                case 1: return DhDbKlasseEnum.AW;
                case 2: return DhDbKlasseEnum.AWS;
                case 3: return DhDbKlasseEnum.AKT;
                case 4: return DhDbKlasseEnum.BED;
                case 5: return DhDbKlasseEnum.BD;
                case 6: return DhDbKlasseEnum.COM;
                case 7: return DhDbKlasseEnum.CON;
                case 8: return DhDbKlasseEnum.GAT;
                case 9: return DhDbKlasseEnum.KL;
                case 10: return DhDbKlasseEnum.MAT;
                case 11: return DhDbKlasseEnum.MTE;
                case 12: return DhDbKlasseEnum.OD;
                case 13: return DhDbKlasseEnum.PC;
                case 14: return DhDbKlasseEnum.PCG;
                case 15: return DhDbKlasseEnum.PS;
                case 16: return DhDbKlasseEnum.RU;
                case 17: return DhDbKlasseEnum.RUG;
                case 18: return DhDbKlasseEnum.SFN;
                case 19: return DhDbKlasseEnum.AWKM;
                case 20: return DhDbKlasseEnum.AWST;
                case 21: return DhDbKlasseEnum.AWUIT;
                case 22: return DhDbKlasseEnum.AWSKM;
                case 23: return DhDbKlasseEnum.AWSOPB;
                case 24: return DhDbKlasseEnum.AWSSO;
                case 25: return DhDbKlasseEnum.AKTSO;
                case 26: return DhDbKlasseEnum.AKTKM;
                case 27: return DhDbKlasseEnum.BEDFNC;
                case 30: return DhDbKlasseEnum.BEDNM;
                case 31: return DhDbKlasseEnum.BEDSO;
                case 32: return DhDbKlasseEnum.BDKM;
                case 33: return DhDbKlasseEnum.BDMS;
                case 37: return DhDbKlasseEnum.COMSO;
                case 34: return DhDbKlasseEnum.BDOPB;
                case 35: return DhDbKlasseEnum.BDPA;
                case 36: return DhDbKlasseEnum.BDGKM;
                case 38: return DhDbKlasseEnum.COMSTR;
                case 42: return DhDbKlasseEnum.GATKM;
                case 39: return DhDbKlasseEnum.CONSO;
                case 40: return DhDbKlasseEnum.CONST;
                case 41: return DhDbKlasseEnum.CONVO;
                case 43: return DhDbKlasseEnum.GATSO;
                case 44: return DhDbKlasseEnum.GATST;
                case 45: return DhDbKlasseEnum.GATVO;
                case 46: return DhDbKlasseEnum.GEBKM;
                case 47: return DhDbKlasseEnum.KLOPB;
                case 48: return DhDbKlasseEnum.KLSO;
                case 49: return DhDbKlasseEnum.KLST;
                case 50: return DhDbKlasseEnum.MATGRS;
                case 51: return DhDbKlasseEnum.MATKM;
                case 52: return DhDbKlasseEnum.MATSO;
                case 53: return DhDbKlasseEnum.MATVO;
                case 54: return DhDbKlasseEnum.MTEKM;
                case 55: return DhDbKlasseEnum.MTESO;
                case 56: return DhDbKlasseEnum.MTEVO;
                case 57: return DhDbKlasseEnum.ODKM;
                case 58: return DhDbKlasseEnum.ODMS;
                case 59: return DhDbKlasseEnum.ODPA;
                case 60: return DhDbKlasseEnum.ODOPB;
                case 61: return DhDbKlasseEnum.ODSO;
                case 62: return DhDbKlasseEnum.PCSO;
                case 63: return DhDbKlasseEnum.PCGOPB;
                case 64: return DhDbKlasseEnum.PCGSO;
                case 68: return DhDbKlasseEnum.RUKM;
                case 65: return DhDbKlasseEnum.PSDIS;
                case 66: return DhDbKlasseEnum.PSNM;
                case 67: return DhDbKlasseEnum.PSKM;
                case 69: return DhDbKlasseEnum.RUOPB;
                case 70: return DhDbKlasseEnum.RUSO;
                case 71: return DhDbKlasseEnum.RUST;
                case 72: return DhDbKlasseEnum.RUGKM;
                case 73: return DhDbKlasseEnum.RUGOPB;
                case 74: return DhDbKlasseEnum.RUGSO;
                case 75: return DhDbKlasseEnum.RUGST;
                case 76: return DhDbKlasseEnum.SFNKM;
                case 77: return DhDbKlasseEnum.SFNSO;
                case 78: return DhDbKlasseEnum.MOD;
                case 79: return DhDbKlasseEnum.MATMS;
                case 80: return DhDbKlasseEnum.PCOPB;
                case 81: return DhDbKlasseEnum.BDSO;
                case 82: return DhDbKlasseEnum.BDG;
                case 83: return DhDbKlasseEnum.GEB;
                case 84: return DhDbKlasseEnum.COMOPB;
                case 85: return DhDbKlasseEnum.BDGOPB;
                case 86: return DhDbKlasseEnum.BDGPA;
                case 87: return DhDbKlasseEnum.BDGSO;
                case 88: return DhDbKlasseEnum.BDGMS;
                case 89: return DhDbKlasseEnum.GEBTYP;
                case 90: return DhDbKlasseEnum.GEBFNC;
                case 91: return DhDbKlasseEnum.GEBOPB;
                case 92: return DhDbKlasseEnum.GEBSTR;
                case 93: return DhDbKlasseEnum.COMKM;
                case 94: return DhDbKlasseEnum.KLKM;
                case 95: return DhDbKlasseEnum.CONKM;
                default:
                    throw new DhException("Illegaal getal bij conversie naar klasse enumeratie");
            }
        }

        /// <summary>
        /// Highest class number used by the two mapping tables.
        /// </summary>
        internal static int MaxKlasseIndex = 95;

        internal static int VanKlasseEnumNaarInt(DhDbKlasseEnum KlasseEnum)
        {                     
            // Inverse of VanIntNaarKlasseEnum. Onbekend is not listed and throws, so Write and
            // XmlWrite require an object whose class has been set.
            switch (KlasseEnum)
            {
                case DhDbKlasseEnum.AW: return 1;
                case DhDbKlasseEnum.AWS: return 2;
                case DhDbKlasseEnum.AKT: return 3;
                case DhDbKlasseEnum.BED: return 4;
                case DhDbKlasseEnum.BD: return 5;
                case DhDbKlasseEnum.BDG: return 82;
                case DhDbKlasseEnum.COM: return 6;
                case DhDbKlasseEnum.CON: return 7;
                case DhDbKlasseEnum.GAT: return 8;
                case DhDbKlasseEnum.GEB: return 83;
                case DhDbKlasseEnum.KL: return 9;
                case DhDbKlasseEnum.MAT: return 10;
                case DhDbKlasseEnum.MTE: return 11;
                case DhDbKlasseEnum.OD: return 12;
                case DhDbKlasseEnum.PC: return 13;
                case DhDbKlasseEnum.PCG: return 14;
                case DhDbKlasseEnum.PS: return 15;
                case DhDbKlasseEnum.RU: return 16;
                case DhDbKlasseEnum.RUG: return 17;
                case DhDbKlasseEnum.SFN: return 18;
                case DhDbKlasseEnum.AWKM: return 19;
                case DhDbKlasseEnum.AWST: return 20;
                case DhDbKlasseEnum.AWUIT: return 21;
                case DhDbKlasseEnum.AWSKM: return 22;
                case DhDbKlasseEnum.AWSOPB: return 23;
                case DhDbKlasseEnum.AWSSO: return 24;
                case DhDbKlasseEnum.AKTSO: return 25;
                case DhDbKlasseEnum.AKTKM: return 26;
                case DhDbKlasseEnum.BEDFNC: return 27;
                case DhDbKlasseEnum.BEDNM: return 30;
                case DhDbKlasseEnum.BEDSO: return 31;
                case DhDbKlasseEnum.BDKM: return 32;
                case DhDbKlasseEnum.BDMS: return 33;
                case DhDbKlasseEnum.BDSO: return 81;
                case DhDbKlasseEnum.BDOPB: return 34;
                case DhDbKlasseEnum.BDPA: return 35;
                case DhDbKlasseEnum.BDGKM: return 36;
                case DhDbKlasseEnum.BDGMS: return 88;
                case DhDbKlasseEnum.BDGSO: return 87;
                case DhDbKlasseEnum.BDGOPB: return 85;
                case DhDbKlasseEnum.BDGPA: return 86;
                case DhDbKlasseEnum.COMOPB: return 84;
                case DhDbKlasseEnum.COMSO: return 37;
                case DhDbKlasseEnum.COMSTR: return 38;
                case DhDbKlasseEnum.COMKM: return 93;
                case DhDbKlasseEnum.CONKM: return 95;
                case DhDbKlasseEnum.CONSO: return 39;
                case DhDbKlasseEnum.CONST: return 40;
                case DhDbKlasseEnum.CONVO: return 41;
                case DhDbKlasseEnum.GATKM: return 42;
                case DhDbKlasseEnum.GATSO: return 43;
                case DhDbKlasseEnum.GATST: return 44;
                case DhDbKlasseEnum.GATVO: return 45;
                case DhDbKlasseEnum.GEBKM: return 46;
                case DhDbKlasseEnum.GEBTYP: return 89;
                case DhDbKlasseEnum.GEBFNC: return 90;
                case DhDbKlasseEnum.GEBOPB: return 91;
                case DhDbKlasseEnum.GEBSTR: return 92;
                case DhDbKlasseEnum.KLKM: return 94;
                case DhDbKlasseEnum.KLOPB: return 47;
                case DhDbKlasseEnum.KLSO: return 48;
                case DhDbKlasseEnum.KLST: return 49;
                case DhDbKlasseEnum.MATGRS: return 50;
                case DhDbKlasseEnum.MATKM: return 51;
                case DhDbKlasseEnum.MATMS: return 79;
                case DhDbKlasseEnum.MATSO: return 52;
                case DhDbKlasseEnum.MATVO: return 53;
                case DhDbKlasseEnum.MTEKM: return 54;
                case DhDbKlasseEnum.MTESO: return 55;
                case DhDbKlasseEnum.MTEVO: return 56;
                case DhDbKlasseEnum.ODKM: return 57;
                case DhDbKlasseEnum.ODMS: return 58;
                case DhDbKlasseEnum.ODPA: return 59;
                case DhDbKlasseEnum.ODOPB: return 60;
                case DhDbKlasseEnum.ODSO: return 61;
                case DhDbKlasseEnum.PCOPB: return 80;
                case DhDbKlasseEnum.PCSO: return 62;
                case DhDbKlasseEnum.PCGOPB: return 63;
                case DhDbKlasseEnum.PCGSO: return 64;
                case DhDbKlasseEnum.PSDIS: return 65;
                case DhDbKlasseEnum.PSNM: return 66;
                case DhDbKlasseEnum.PSKM: return 67;
                case DhDbKlasseEnum.RUKM: return 68;
                case DhDbKlasseEnum.RUOPB: return 69;
                case DhDbKlasseEnum.RUSO: return 70;
                case DhDbKlasseEnum.RUST: return 71;
                case DhDbKlasseEnum.RUGKM: return 72;
                case DhDbKlasseEnum.RUGOPB: return 73;
                case DhDbKlasseEnum.RUGSO: return 74;
                case DhDbKlasseEnum.RUGST: return 75;
                case DhDbKlasseEnum.SFNKM: return 76;
                case DhDbKlasseEnum.SFNSO: return 77;
                case DhDbKlasseEnum.MOD: return 78;
                default:
                    throw new DhException("Illegale klasse bij conversie naar getal");
            }
        }


        private void UpdateUitvoerStatussen()
        {
            // For each item method, output references to an item of this same object (no object
            // path) mark that item's value or dynamic range for recalculation. The item's own
            // value output is skipped, since BepaalItemWaardeStatussen already set that item to
            // recalculate. The dynamic range method works the same way, skipping only the item's
            // own dynamic range.
            foreach (DhItem j in ItemsIncompleet)
            {

                if (j.Methode != null)
                {
                    DhReferentieLijst lijst = j.Methode.GeefUitvoerReferenties();
                    for (int k = 0; k < lijst.Count; k++)
                    {
                        DhRelatieveReferentie r;
                        r = lijst[k] as DhRelatieveReferentie;
                        if (r != null)
                        {
                            // True when the method writes its own item's value; that case needs no
                            // further marking.
                            bool efficient = (r.ItemId == j.ObjectId) && (DhRelatieveReferentie.IsWaardeIndicatie(r.Indicatie));
                            if ((r.ObjectPad == null) && (!efficient))
                            {
                                DhItem i = ItemsIncompleet[lijst[k].ItemId];
                                if (i != null)
                                {
                                    if (DhRelatieveReferentie.IsWaardeIndicatie(r.Indicatie))
                                    {
                                        i.WaardeStatus = eItemWaardeStatus.DhHerbereken;
                                    }
                                    else if (r.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)
                                    {
                                        i.DynamischBereikStatus = eItemWaardeStatus.DhHerbereken;
                                    }
                                }
                            }
                        }
                    }
                }
                if (j.DynamischBereikMethode != null)
                {
                    DhReferentieLijst lijst = j.DynamischBereikMethode.GeefUitvoerReferenties();
                    for (int k = 0; k < lijst.Count; k++)
                    {
                        DhRelatieveReferentie r;
                        r = lijst[k] as DhRelatieveReferentie;
                        if (r != null)
                        {
                            if (r.ObjectPad == null)
                            {
                                // Any output other than this item's own dynamic range is marked,
                                // including this item's value.
                                if ((r.ItemId != j.ObjectId) || (r.Indicatie != eRefWaardeIndicatie.DynamischBereikIndicatie))
                                {
                                    DhItem i = ItemsIncompleet[lijst[k].ItemId];
                                    if (i != null)
                                    {
                                        if (DhRelatieveReferentie.IsWaardeIndicatie(r.Indicatie))
                                        {
                                            i.WaardeStatus = eItemWaardeStatus.DhHerbereken;
                                        }
                                        else if (r.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)
                                        {
                                            i.DynamischBereikStatus = eItemWaardeStatus.DhHerbereken;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        #endregion privates

    }
}
