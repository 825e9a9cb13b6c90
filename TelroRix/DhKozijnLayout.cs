/*
 * Groups the drawing settings of one frame layout: a description, an id and separate settings
 * objects for the view (Aanzicht), the plan (Plattegrond) and the cross-section (Doorsnede). Copy
 * makes a deep copy through the private constructor, which asks each of the three parts for its
 * own Copy. Default assembles a layout from the Default of each part. XmlWrite stores only the
 * identifying data; the three parts are not written by this class.
 */
using System;
using System.Xml;

using DhBerichtenService;
using LorsaLin;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Class met alleen eigenschappen ivm het tekenen van het aanzicht (oude kozijn menu).
    /// </summary>
    public class DhKozijnLayout
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnLayout";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Every constructor gives an instance a fresh Guid; only Default sets it back to
        /// Guid.Empty.
        /// </summary>
        private System.Guid mObjectId = System.Guid.Empty;
        private string mOmschrijving = string.Empty;
        private DhKozijnLayoutAanzicht mAanzicht = new DhKozijnLayoutAanzicht();
        private DhKozijnLayoutPlattegrond mPlattegrond = new DhKozijnLayoutPlattegrond();
        private DhKozijnLayoutDoorsnede mDoorsnede = new DhKozijnLayoutDoorsnede();

        public DhKozijnLayout()
        {
            this.mObjectId = System.Guid.NewGuid();
        }
        /// <summary>
        /// A copy is a new object with its own id, and its description gets a prefix, so "X"
        /// becomes "Kopie van X".
        /// </summary>
        private DhKozijnLayout(DhKozijnLayout bron)
        {
            this.mObjectId = System.Guid.NewGuid();
            this.mOmschrijving = "Kopie van " + bron.mOmschrijving;
            // A null part in the source is not copied as null: the copy keeps the object created
            // by the field initialiser.
            if (bron.mAanzicht != null)
                this.mAanzicht = bron.mAanzicht.Copy();
            if (bron.mPlattegrond != null)
                this.mPlattegrond = bron.mPlattegrond.Copy();
            if (bron.mDoorsnede != null)
                this.mDoorsnede = bron.mDoorsnede.Copy();
        }
        public DhKozijnLayoutAanzicht Aanzicht
        {
            get { return mAanzicht; }
            set { mAanzicht = value; }
        }
        public DhKozijnLayoutDoorsnede Doorsnede
        {
            get { return mDoorsnede; }
            set { mDoorsnede = value; }
        }
        public System.Guid ObjectId
        {
            get { return this.mObjectId; }
        }
        public string Omschrijving
        {
            get { return this.mOmschrijving; }
            set { this.mOmschrijving = value; }
        }
        public DhKozijnLayoutPlattegrond Plattegrond
        {
            get { return mPlattegrond; }
            set { mPlattegrond = value; }
        }
        /// <summary>
        /// Each read builds a new layout. Doorsnede.Default and Plattegrond.Default read the user
        /// settings of the current session, so a session must exist when this is read.
        /// </summary>
        public static DhKozijnLayout Default
        {
            get
            {
                DhKozijnLayout layout = new DhKozijnLayout();
                layout.mObjectId = System.Guid.Empty;
                layout.Omschrijving = "Standaard BELNELOR Kozijnen";
                layout.Aanzicht = DhKozijnLayoutAanzicht.Default;
                layout.Plattegrond = DhKozijnLayoutPlattegrond.Default;
                layout.Doorsnede = DhKozijnLayoutDoorsnede.Default;
                return layout;
            }
        }
        public DhKozijnLayout Copy()
        {
            return new DhKozijnLayout(this);
        }
        public void XmlRead(System.Xml.XmlNode ParentNode)
        {
        }
        public void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // Creates a child element named after the class, then writes the class version, the id
            // and the description as attributes.
            XmlElement lNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, DhKozijnLayout.mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(lNode, DhKozijnLayout.mKlasseVersie);
            LorsaLin.DhXml.XmlWriteAttribute(lNode, "ObjectId", this.ObjectId);
            LorsaLin.DhXml.XmlWriteAttribute(lNode, "Omschrijving", this.Omschrijving);
        }
    }
}
