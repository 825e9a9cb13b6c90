using DhAppDhInfoLos;
using LorsaLin;
using DorviNo;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhObject
{
    /// <summary>Klasse van een groepskenmerk.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGroepsKenmerk : DhOpbouwObject
    {
        #region constructors

        /// <summary>Constructor voor groepskenmerk.</summary>
        public DhGroepsKenmerk() { }


        /// <summary>Copy constructor</summary>
        /// <param name="Object">Te kopieren object</param>
        public DhGroepsKenmerk(DhGroepsKenmerk Object) : base(Object)
        {
        }


        /// <summary>Constructor van een groepskenmerk</summary>
        /// <param name="id">Uniek identificatienummer</param>
        public DhGroepsKenmerk(Guid id) : base(id) { }


        /// <summary>Constructor van een groepskenmerk</summary>
        /// <param name="id">Uniek identificatienummer</param>
        public DhGroepsKenmerk(Guid id, string Naam) : base(id, Naam) { }


        /// <summary>Constructor van een groepskenmerk</summary>
        /// <param name="KlasseEnum">Klasse enumeratiewaarde</param>
        public DhGroepsKenmerk(DhDbKlasseEnum KlasseEnum) : base(KlasseEnum) { }


        private DhGroepsKenmerk(DhOpbouwObject DeelObject)
        {
            // The id is taken over first, since ContextReplace copies the context of the part
            // object but this constructor sets no id through a base constructor.
            ObjectId = DeelObject.ObjectId;
            base.ContextReplace(DeelObject);
        }


        #endregion


        #region properties

        /// <summary>Geeft aan of het object een kenmerk is</summary>
        public override bool IsKenmerk { get { return true; } }

        #endregion


        /// <summary>
        /// Used as the XML element name, so changing it makes earlier XML unreadable by XmlRead.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhGroepsKenmerk";


        #region algemene methoden

        /// <summary>Toets de identiteit van twee objecten</summary>
        /// <param name="PA">Te vergelijken object</param>
        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }


        /// <summary>Kopieert object</summary>
        public override IDhBasisObject Copy()
        {
            return new DhGroepsKenmerk(this);
        }


        /// <summary>Vergelijkt het object</summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // The type is checked so a different object type raises an exception rather than being
            // compared by the base alone.
            if (!(Obj is DhGroepsKenmerk))
                throw new DhException("Illegale aanroep van DhGroepsKenmerk.ContextEquals");
            DhGroepsKenmerk B = Obj as DhGroepsKenmerk;
            return base.ContextEquals(B);
        }



        /// <summary>Kopieert het object</summary>
        public override IDhBasisObject ContextCopy()
        {
            // The base copies the context into a DhOpbouwObject, which the private constructor
            // then wraps so the result has the DhGroepsKenmerk type.
            return new DhGroepsKenmerk(base.ContextCopy() as DhOpbouwObject);
        }



        /// <summary>Vervangt het object</summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhGroepsKenmerk))
                throw new DhException("Illegale aanroep van DhGroepsKenmerk.ContextReplace");
            DhGroepsKenmerk B = Obj as DhGroepsKenmerk;
            base.ContextReplace(B);
        }


        /// <summary>Schrijft het object naar een bestand</summary>
        /// <param name="Bestand">Stroom waar het object naartoe geschreven wordt</param>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            // The version goes before the base data, and Read expects this same order.
            Bestand.Write(Versie);
            base.Write(Bestand);
        }


        /// <summary>Leest het object uit een bestand</summary>
        /// <param name="Bestand">Stroom waar het object uitgelezen wordt</param>
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted, so data written by any other version fails here instead
            // of being misread by the base class.
            if (Versie < 1 || Versie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhGroepsKenmerk");
            if (Versie >= 1)
                base.Read(Bestand);
        }


        /// <summary>Schrijft het object als een XML-element</summary>
        /// <param name="ParentNode">XML-node van waaruit er een nieuwe XML-element gemaakt moet worden</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            int Versie = 1;
            DhXml.XmlWriteVersion(Node, Versie);
            base.XmlWrite(Node);
        }


        /// <summary>Leest het object uit een XML-element</summary>
        /// <param name="Node">XML node van waaruit het object gelezen moet worden</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement EigenNode = DhXml.XmlGetElement(Node);
            // XmlReadVersion takes 1 as the highest version it accepts for this class name.
            int Versie = DhXml.XmlReadVersion(EigenNode, 1, mKlasseNaam);
            if (Versie >= 1)
                base.XmlRead(EigenNode.ChildNodes[0]);
        }
        #endregion



        #region opbouw van een groepskenmerk

        /// <summary>Toetst of het item ingesteld kan worden op dit object</summary>
        /// <param name="Item">Item dat ingesteld moet worden</param>
        public override bool MagItem(DhItem Item)
        {
            // Items of type DhItemDeelObject are always refused, before any container or type
            // lookup is done.
            if (Item is DhItemDeelObject)
                return false;
            DhDeelObject Pa = Model.GeefItemContainer(Item) as DhDeelObject;
            if (Pa == null)
                return false;
            DhDbObjectType Pa2Type = AldeRenDictionary.ObjectType(Pa.Klasse);
            if (Pa2Type == null)
                return false;
            DhDbObjectType OpType = AldeRenDictionary.ObjectType(Klasse);
            if (OpType == null)
                return false;
            // An item is allowed only when its containing DhDeelObject and this characteristic map
            // to the same base object type index; a missing container or a class without a
            // dictionary entry also refuses the item.
            if (Pa2Type.BOTIndex != OpType.BOTIndex)
                return false;
            return true;
        }

        #endregion



    }
}
