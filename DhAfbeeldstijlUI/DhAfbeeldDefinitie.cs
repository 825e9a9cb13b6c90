/*
 * Wraps a DhGeTekenStijlDefinitie as a DhBasisObject so it can take part in context comparison,
 * replacement, copying and XML storage. The constructors build a new definition from the source
 * and then set ObjectId explicitly to the source's value. ContextReplace instead takes over the
 * other object's definition without building a copy. The Verwijder methods strip one kind of entry
 * from VlakStijl; VerwijderVlakArcering is called by the arcering page before it appends its
 * edited entries.
 */
using LorsaLin;
using DhGeometrie;

namespace DhAfbeeldstijlUI
{
    public class DhAfbeeldDefinitie : DhBasisObject
    {
        /// <summary>
        /// Used both as the XML element name and as the class name passed to the version and
        /// element checks.
        /// </summary>
        private const string mKlasseNaam = "DhAfbeeldstijlUI.DhAfbeeldDefinitie";

        private DhGeTekenStijlDefinitie mDef;

        public DhAfbeeldDefinitie()
        {
            mDef = new DhGeTekenStijlDefinitie();
        }

        public DhAfbeeldDefinitie(DhAfbeeldDefinitie Obj)
        {
            mDef = new DhGeTekenStijlDefinitie(Obj.mDef);
            mDef.ObjectId = Obj.mDef.ObjectId;
        }

        public DhAfbeeldDefinitie(DhGeTekenStijlDefinitie Def)
        {
            mDef = new DhGeTekenStijlDefinitie(Def);
            mDef.ObjectId = Def.ObjectId;
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhAfbeeldDefinitie) {
                var other = Obj as DhAfbeeldDefinitie;
                return mDef.ContextEquals(other.Def);
            }
            // Comparing with any other type is treated as a caller error and throws instead of
            // returning false.
            throw new DhException("Illegale aanroep van DhAfbeeldDefinitie.ContextEquals");
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhAfbeeldDefinitie) {
                var other = Obj as DhAfbeeldDefinitie;
                // Takes the other object's mDef directly, unlike ContextCopy and the constructors,
                // which build a new definition.
                mDef = other.mDef;
            }
            else {
                throw new DhException("Illegale aanroep van DhAfbeeldDefinitie.ContextReplace");
            }
        }

        public override IDhBasisObject ContextCopy()
        {
            return new DhAfbeeldDefinitie(this);
        }

        /// <summary>
        /// Layout: an element named by mKlasseNaam at version 1, holding the base data first and
        /// then a "Def" child with the definition; XmlRead depends on that order.
        /// </summary>
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, 1);

            base.XmlWrite(node);

            System.Xml.XmlElement defNode = DhXml.XmlCreateElement(node, "Def");
            mDef.XmlWrite(defNode);
        }

        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement element = DhXml.XmlGetElement(Node);
            // A version result below 1 returns without reading anything, leaving the current
            // definition in place.
            if (DhXml.XmlReadVersion(element, 1, mKlasseNaam) < 1)
                return;

            // The base data is expected as the first child, matching the order XmlWrite produces.
            base.XmlRead(element.ChildNodes[0]);

            System.Xml.XmlElement defElement = DhXml.XmlGetElement(element, 1, "Def", mKlasseNaam);
            mDef.XmlRead(defElement.ChildNodes[0]);
        }

        public DhGeTekenStijlDefinitie Def
        {
            get { return mDef; }
            set { mDef = value; }
        }

        public void VerwijderVlakMassief()
        {
            // Walks backwards so RemoveAt does not shift entries still to be checked; with [A, M,
            // M] it removes index 2, then 1, leaving [A].
            for (int i = mDef.TekenStijl.VlakStijl.Count - 1; i >= 0; i--) {
                if (mDef.TekenStijl.VlakStijl[i] is DhGeVlakMassief)
                    mDef.TekenStijl.VlakStijl.RemoveAt(i);
            }
        }

        public void VerwijderVlakTexture()
        {
            for (int i = mDef.TekenStijl.VlakStijl.Count - 1; i >= 0; i--) {
                if (mDef.TekenStijl.VlakStijl[i] is DhGeVlakTexture)
                    mDef.TekenStijl.VlakStijl.RemoveAt(i);
            }
        }

        public void VerwijderVlakArcering()
        {
            for (int i = mDef.TekenStijl.VlakStijl.Count - 1; i >= 0; i--) {
                if (mDef.TekenStijl.VlakStijl[i] is DhGeVlakArcering)
                    mDef.TekenStijl.VlakStijl.RemoveAt(i);
            }
        }
    }
}
