/*
 * Holds one DhGeAfbeeldInfoSet on top of the state kept by DhGeDefinitie. Equality, copying,
 * context replacement, binary and XML persistence and debugging output each handle the set first
 * and then hand over to the base class. The binary form is a version number, then the set, then
 * the base data. The XML form is an element named after the class, with a version, the base output
 * as its first child and an optional AfbeeldInfoSet child. Each read must consume data in the same
 * order its write produced it.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// Baseclass caching in DhGeometry. Contains DhGeAfbeeldInfoSet. 
    ///
    /// Datastructure:
    /// DhGeStijlDefinitie[
    ///     DhGeAfbeeldInfoSet
    /// ]
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0E98AE2C-06BC-46B2-9A83-E479BDD5F2DC")]
    public class DhGeStijlDefinitie:
        DhGeDefinitie, IDhGeStijlDefinitie 
    {
        /// <summary>
        /// Both constructors create this set, so it is non-null after construction. The setter and
        /// XmlRead can leave it null, and Equals, Write, Dump and BoomViewerInfo then dereference
        /// it without a check.
        /// </summary>
        private DhGeAfbeeldInfoSet mAfbeeldInfoSet;

        /// <summary>
        /// Used as the XML element name and as the context for version and element errors, so
        /// XmlWrite and XmlRead must agree on it.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeStijlDefinitie";

        /// <summary>Constructor</summary>
        public DhGeStijlDefinitie()
        {
            mAfbeeldInfoSet = new DhGeAfbeeldInfoSet();
        }
        /// <summary>Copy constructor</summary>
        /// <param name="Object">Te kopieren object</param>
        public DhGeStijlDefinitie(
                DhGeStijlDefinitie Object):
        base (Object)
        {
            // A new set is built from the source's set through its copy constructor, so the copy
            // does not hold the source's reference.
            mAfbeeldInfoSet = new DhGeAfbeeldInfoSet(Object.mAfbeeldInfoSet);
        }
        /// <summary>Betreft AfbeeldInfoSet</summary>
        public DhGeAfbeeldInfoSet AfbeeldInfoSet {
            get
            {
                return mAfbeeldInfoSet;
            }
            set
            {
                mAfbeeldInfoSet = value;
            }
        }
        /// <summary>Vrije eigenschappen worden genegeerd</summary>
        /// <param name="PA">Eigenschappen object</param>
        public override bool Equals(
                IDhBasisObject PA)
        {
            // When PA is also a DhGeStijlDefinitie the sets must match before the base comparison
            // is reached. An object of another type is judged by the base comparison alone.
            if (PA is DhGeStijlDefinitie)
            {
                if ((PA as DhGeStijlDefinitie).mAfbeeldInfoSet
                        .Equals(mAfbeeldInfoSet) == false)
                    return false;
            }
            return base.Equals(PA);
        }
        /// <summary>Gelijkheid; overridden</summary>
        /// <param name="Verschillen">Verschillenlijst</param>
        /// <param name="GeometrieObject">Object om mee te testen</param>
        public override bool GeometrieEquals(
                IDhBasisObject GeometrieObject, 
                DhResultaten Verschillen)
        {
            // The check stops at the first difference. When the sets differ, the set's own
            // GeometrieEquals has already added its entries, and "Afbeeldinfo set" is appended
            // after them, so the list runs from the inner difference outward.
            if (GeometrieObject is DhGeStijlDefinitie == false)
            {
                Verschillen.Add(new DhResultaat("Objecttype", this));
                return false;
            }
            DhGeStijlDefinitie xdef = GeometrieObject as DhGeStijlDefinitie;
            if (mAfbeeldInfoSet.GeometrieEquals(
                    xdef.mAfbeeldInfoSet, Verschillen) == false)
            {
                Verschillen.Add(new DhResultaat("Afbeeldinfo set", this));
                return false;
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        /// <summary>Copy; Implementatie IDhBasisObject</summary>
        public override IDhBasisObject Copy()
        {
            return new DhGeStijlDefinitie(this);
        }
        /// <summary>Contexteigenschappen gelijkheid testen.</summary>
        /// <param name="Obj">Te vergelijken obj.</param>
        public override bool ContextEquals(
                IDhBasisObject Obj)
        {
            // Only the set is compared here and the base class is not consulted. A wrong type
            // throws instead of returning false.
            if (Obj is DhGeStijlDefinitie == true)
            {
                DhGeStijlDefinitie obj =
                        Obj as DhGeStijlDefinitie;

                if (mAfbeeldInfoSet.Equals(
                            obj.mAfbeeldInfoSet) == false)
                    return false;

                return true;
            }

            throw new DhException("Illegale aanroep van " +
                    "DhGeStijlDefinitie.ContextEquals");
        }
        /// <summary>
        /// Teksteigenschappen overnemen van Obj naar this.
        /// </summary>
        /// <param name="Obj">Te kopieren object.</param>
        public override void ContextReplace(
                IDhBasisObject Obj)
        {
            if (Obj is DhGeStijlDefinitie == true)
            {
                DhGeStijlDefinitie src =
                        Obj as DhGeStijlDefinitie;
                // The context is replaced by a fresh copy of the source's set. Base context state
                // is not passed on by this method.
                mAfbeeldInfoSet = new DhGeAfbeeldInfoSet(
                        src.mAfbeeldInfoSet);
                return;
            }
            throw new DhException("Illegale aanroep van " +
                    "DhGeStijlDefinitie.ContextReplace");
        }

        #region Opslaan en ontsluiten objecttoestand
        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen opslaan</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Read accepts only version 1, so raising this number requires a matching change
            // there.
            int versie = 1; // actuele versienummer
            Bestand.Write(versie);
            mAfbeeldInfoSet.Write(Bestand);

			// base wordt aangeroepen
            base.Write(Bestand);
        }

        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen ontsluiten</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // This condition rejects every version except 1.
            if (versie < 1 || versie > 1)
                throw new DhException("Versienummer bij lezen van " +
                    "DhGeStijlDefinitie onjuist"); 
            
			// nu kunnen we versienummerafhankelijke code uitvoeren
            if (versie >= 1)
            {
                mAfbeeldInfoSet.Read(Bestand);
            }

			// base wordt aangeroepen
            base.Read(Bestand);                    
        }
        #endregion

        #region Opslaan en ontsluiten met behulp van XML
        /// <summary>XML export</summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // instanties van dit object opslaan
            XmlElement node;
            // The base output is written before the AfbeeldInfoSet child, which makes it the first
            // child that XmlRead reads through ChildNodes[0].
            node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(node, 1);

            XmlElement child;

			// base wordt aangeroepen
            base.XmlWrite(node);

            // A null set writes no child element, and XmlRead then restores it as null.
            if (mAfbeeldInfoSet != null)
            {
                child = DhXml.XmlCreateElement(
                        node, "AfbeeldInfoSet");
                mAfbeeldInfoSet.XmlWrite(
                        child);
            }
        }
        /// <summary>XML import</summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node = DhXml.XmlGetElement(Node);

            // nu kunnen we versienummerafhankelijke code uitvoeren
            if (DhXml.XmlReadVersion(node, 1, mKlasseNaam) >= 1)
            {
                // eerst het ouderobject inlezen, zodat bekend is
                // welke objecten er ingebed zijn.
                base.XmlRead(node.ChildNodes[0]);

                XmlElement child;
                int childIndex;

                // nodes moeten ter controle meegegeven worden
                childIndex = DhXml.XmlFindNode(node,
                        "AfbeeldInfoSet");
                // The set is cleared first so that a missing AfbeeldInfoSet element leaves it null
                // instead of keeping the old value.
                mAfbeeldInfoSet
                        = null;
                if (childIndex >= 0)
                {
                    child = DhXml.XmlGetElement(node,
                            childIndex, "AfbeeldInfoSet", mKlasseNaam);
                    mAfbeeldInfoSet = new DhGeAfbeeldInfoSet();
                    // The set reads from the first child of the wrapper element, matching
                    // XmlWrite, which wrote the set's own element inside that wrapper.
                    mAfbeeldInfoSet.XmlRead(
                            child.ChildNodes[0]);
                }
            }
        }
        #endregion

        #region DhDwgDocument debugging
        /// <summary>DhDwgDocument debugging</summary>
        public override void Dump()
        {
            // The set is printed before the base data, in the same order used for persistence.
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGeStijlDefinitie");

            System.Console.Write("Afbeeldinfo set:");
            mAfbeeldInfoSet.Dump();

            base.Dump();
        }
        #endregion

        /// <summary>Netjes object gegevens overzichten in boom viewer</summary>
        public override string BoomViewerInfo
        {
            get
            {
                // Only the set's tree-viewer text is shown; base information is not included.
                StringBuilder sb = new StringBuilder();
                sb.Append("Afbeeldinfo set: ");
                sb.Append(mAfbeeldInfoSet.BoomViewerInfo);
                return sb.ToString();
            }
        }
	}
}
