/*
 * Represents a part object ("Deelobject") on top of DhDbObject, adding little state of its own and
 * passing most work to the base class. Copy and context operations check that the argument is a
 * DhDeelObject, then defer to the base. Binary and XML serialization each write a version marker
 * first, then the base data. When converting to database format, the base record is stamped with
 * this object's class id, its object type and flex data.
 */
using System;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;
using DhEval;
using DhDbData;
using TorleVel;
using BelroRia;
using DorviNo;

namespace DhObject
{
	// ReSharper disable once InconsistentNaming
	[ClassInterface(ClassInterfaceType.None)]
    public class DhDeelObject : DhDbObject
    {
        private const string
            mKlasseNaam = "DhObject.DhDeelObject";

        #region Standaard headers
        public DhDeelObject() : base()
        {
        }

        public DhDeelObject(DhDeelObject Object) : base(Object)
        {
        }

        public DhDeelObject(Guid id) : base(id)
        {
        }

        public DhDeelObject(Guid id, string Naam) : base(id, Naam)
        {
        }

        public DhDeelObject(DhDbKlasseEnum KlasseEnum) : base(KlasseEnum)
        {
        }
        #endregion

        /// <summary>
        /// Used by ContextCopy to rebuild a DhDeelObject from a base-typed context copy, taking
        /// over its id and context.
        /// </summary>
        private DhDeelObject(DhDbObject DbObject)
        {
            ObjectId = DbObject.ObjectId;
            base.ContextReplace(DbObject);
        }

        public override Boolean Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return new DhDeelObject(this);
        }

        public override Boolean ContextEquals(IDhBasisObject Obj)
        {
            // `is` is false for null, so a null argument also throws here.
            if (!(Obj is DhDeelObject))
            {
                throw new DhException("Illegale aanroep van DhDeelObject.ContextEquals");
            }

            DhDeelObject O = Obj as DhDeelObject;

            return base.ContextEquals(O);
        }

        public override IDhBasisObject ContextCopy()
        {
            return new DhDeelObject(base.ContextCopy() as DhDbObject);
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhDeelObject))
            {
                throw new DhException("Illegale aanroep van DhDeelObject.ContextReplace");
            }

            DhDeelObject O = Obj as DhDeelObject;

            base.ContextReplace(O);
        }

        public override void Write(BinaryWriter Bestand)
        {

            // The version int32 must come before the base data, because Read consumes it first.
            int nVersieNr = 2; // Formaat: versie 2
            Bestand.Write(nVersieNr);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int nVersieNr;

            nVersieNr = Bestand.ReadInt32();

            // Only versions 1 and 2 are accepted. A stream starting with 3 throws before any base
            // data is read.
            if (nVersieNr < 1 || nVersieNr > 2)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhDeelObject");
            }

            // Version 1 streams carry an extra boolean before the base data, and a true value is
            // rejected. Short-circuiting means version 2 streams never read this boolean.
            if (nVersieNr <= 1 && Bestand.ReadBoolean())
                throw new DhException("Varianttabellen worden niet meer ondersteund");

            if (nVersieNr >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            // The class-named element holds version 1 and the base content, and XmlRead takes the
            // base data from its first child.
            XmlElement XmlOut = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(XmlOut, 1);
            base.XmlWrite(XmlOut);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement XmlIn = DhXml.XmlGetElement(Node);

            if (DhXml.XmlReadVersion(XmlIn, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(XmlIn.ChildNodes[0]);
            }
        }

        public override void LeesRestant(DhDbObject Object)
        {
            base.LeesRestant(Object);
        }

        public Guid BouwObjectKlasseId
        {
            get
            {
                // A negative BOTIndex on this class's object type means there is no linked type,
                // so Guid.Empty is returned. Otherwise the result is the KlasseId of the type at
                // that index.
                DhDbObjectType O = AldeRenDictionary.ObjectType(Klasse);

                if (O.BOTIndex < 0)
                    return Guid.Empty;

                return AldeRenDictionary.ObjectType(O.BOTIndex).KlasseId;
            }
        }

        public override DorviNo.DhDbKlasseType DbKlasseType
        {
            get
            {
                return DhDbKlasseType.Deelobject;
            }
        }

        protected override DhDbData.DhDbAlgObject NaarDbFormaat(Boolean Uitgebreid)
        {
            DhDbData.DhDbAlgObject A = base.NaarDbFormaat(Uitgebreid);

            A.KlasseId = this.KlasseId;
            A.AlgObjectType = DhDbData.DhDbAlgObjectType.Deelobject;

            // The item-container check runs only when a Model is present, and it replaces the
            // plain Deelobject type.
            if (Model != null && Model.IsItemContainer(this))
                A.AlgObjectType = DhDbData.DhDbAlgObjectType.ItemContainerDeelobject;

            A.FlexData = NaarFlexData();

            return A;
        }
    }
}
