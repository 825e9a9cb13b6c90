/*
 * Represents a kenmerk: a building object that always reports itself as a kenmerk and carries an
 * extra Guid source reference, passing everything else on to DhOpbouwObject. Binary reading takes
 * version 2 streams as base data and version 1 streams as a DhDeelObject, whose fields and items
 * are copied across; writing always emits version 2. The source reference moves through the
 * property and the database path, where DbLees reads it and NaarDbFormaat stores it in the record.
 * The context methods refuse any argument that is not a DhKenmerk, and MagItem decides which items
 * may be attached.
 */
using LorsaLin;
using DorviNo;
using DhDbData;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhObject
{

    [ClassInterface(ClassInterfaceType.None)]
    public class DhKenmerk : DhOpbouwObject
    {
        /// <summary>
        /// Source reference, filled by the property setter or by DbLees and stored as
        /// DefinitieBouwobjectId by NaarDbFormaat.
        /// </summary>
        private Guid mBronVerwijzing;

        private const String mKlasseNaam = "DhObject.DhKenmerk";

        /// <summary>
        /// Constructor zonder argumenten
        /// </summary>
        public DhKenmerk() : base()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public DhKenmerk(DhKenmerk Object)
          : base(Object)
        {
        }

        /// <summary>
        /// Constructor met identificatie
        /// </summary>
        public DhKenmerk(Guid id)
            : base(id)
        {
        }

        public DhKenmerk(System.Guid id, System.String Naam)
          : base(id, Naam)
        {
        }

        /// <summary>
        /// Constructor met klasseninformatie
        /// </summary>
        public DhKenmerk(DhDbKlasseEnum KlasseEnum)
          : base(KlasseEnum)
        {
        }

        /// <summary>
        /// Used only by ContextCopy to wrap the base context copy. It takes over the copy's
        /// ObjectId and then its context.
        /// </summary>
        private DhKenmerk(DhOpbouwObject DeelObject)
        {
            this.ObjectId = DeelObject.ObjectId;
            base.ContextReplace((IDhBasisObject)DeelObject);
        }

        /// <summary>
        /// Retourneert of het betreffende object een kenmerk is
        /// </summary>
        /// <returns>True als het betreffende object een kenmerk is</returns>
        public override bool IsKenmerk
        {
            get
            {
                return true;
            }
        }

        public Guid BronVerwijzing
        {
            get
            {
                return this.mBronVerwijzing;
            }

            set
            {
                this.mBronVerwijzing = value;
            }
        }

        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return (IDhBasisObject)new DhKenmerk(this);
        }

        /// <summary>
        /// Retourneert True indien de context van het betreffende object en van
        /// het object in de parameter lijst gelijk zijn
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // A null argument also fails this test, so null throws the same DhException as any
            // other type.
            if (Obj is DhKenmerk == false)
            {
                throw new DhException("Illegale aanroep van DhKenmerk.ContextEquals");
            }

            DhKenmerk PA = Obj as DhKenmerk;
            return base.ContextEquals(PA);
        }

        public override IDhBasisObject ContextCopy()
        {
            return (IDhBasisObject)new DhKenmerk(base.ContextCopy() as DhOpbouwObject);
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhKenmerk == false)
            {
                throw new DhException("Illegale aanroep van DhKenmerk.ContextReplace");
            }

            DhKenmerk PA = Obj as DhKenmerk;
            base.ContextReplace(PA);
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Version 2 means base data follows directly. Read handles older version 1 data
            // separately.
            Int32 Versie = 2;
            Bestand.Write(Versie);
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            Int32 Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 2)
            {
                throw new DhException(
                  "Illegaal versienummer bij lezen van DhKenmerk");
            }

            // A value of 2 reads base data, while 1 reads a DhDeelObject and copies it over.
            // Values such as 0 or 3 have already thrown above.
            if (Versie >= 2)
            {
                base.Read(Bestand);
            }
            else
            {
                DhDeelObject DeelObject = new DhDeelObject();
                DeelObject.Read(Bestand);
                this.VanDeelObject(DeelObject);
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node;

            Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);
            // The maximum accepted version is 1. The base data is read from the element's first
            // child, which should match what XmlWrite produced through base.XmlWrite.
            if (DhXml.XmlReadVersion(E, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(E.ChildNodes[0]);
            }
        }

        /// <summary>
        /// An item is allowed only if it is not a DhItemDeelObject and its container is a
        /// DhDeelObject with a known object type. That type's class must differ from this object's
        /// class while sharing the same BOTIndex. For example, a container class with BOTIndex 4 is
        /// accepted by a kenmerk of another class with BOTIndex 4, but refused by one with BOTIndex
        /// 5 or of the same class.
        /// </summary>
        public override bool MagItem(DhItem Item)
        {
            if (Item is DhItemDeelObject)
            {
                return false;
            }

            object container = Model.GeefItemContainer(Item);
            DhDeelObject DeelObject = container as DhDeelObject;
            if (DeelObject == null)
            {
                return false;
            }

            DhDbObjectType BOT = AldeRenDictionary.ObjectType(DeelObject.Klasse);
            if (BOT == null)
            {
                return false;
            }

            if (BOT.KlasseEnum == this.Klasse)
            {
                return false;
            }
            else
            {
                DhDbObjectType eigenBOT = AldeRenDictionary.ObjectType(this.Klasse);
                if (eigenBOT == null)
                {
                    return false;
                }

                if (BOT.BOTIndex != eigenBOT.BOTIndex)
                {
                    return false;
                }
            }

            return true;
        }

        public override void DbLees(DhDbAlgObject DbAlgObject)
        {
            // The source reference is taken from the record before the base reads the rest of it.
            mBronVerwijzing = DbAlgObject.DefinitieBouwobjectId;
            base.DbLees(DbAlgObject);
        }

        protected override DhDbAlgObject NaarDbFormaat(Boolean Uitgebreid)
        {
            DhDbAlgObject DbAlgObj = base.NaarDbFormaat(Uitgebreid);
            DbAlgObj.DefinitieBouwobjectId = this.mBronVerwijzing;
            // Only a non-empty reference marks the definition as external. With Guid.Empty, the
            // flag keeps whatever value the base set.
            if (this.mBronVerwijzing != Guid.Empty)
            {
                DbAlgObj.DefinitieBouwobjectIsIntern = false;
            }
            return DbAlgObj;
        }

        /// <summary>
        /// Turns a version 1 DhDeelObject into this kenmerk by copying its id, names, synonyms,
        /// popularity, tree parent and items.
        /// </summary>
        private void VanDeelObject(DhDeelObject DeelObject)
        {
            this.ObjectId = DeelObject.ObjectId;
            this.Naam = DeelObject.Naam;
            this.NaamTaalRegel = DeelObject.NaamTaalRegel;
            this.Synoniemen = DeelObject.Synoniemen;
            this.SynoniemenTaalRegel = DeelObject.SynoniemenTaalRegel;
            this.Populariteit = DeelObject.Populariteit;
            this.BoomOuder = DeelObject.BoomOuder;
            ((DhBasisObject)this.Items).Ouder = null;
            foreach (DhItem item in DeelObject.Items)
            {
                this.Items.Add(item);
            }
            ((DhBasisObject)this.Items).Ouder = this;
        }
    }

}
