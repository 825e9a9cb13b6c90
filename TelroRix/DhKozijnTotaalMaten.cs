using System;
using DhGeometrie;
using LorsaLin;
using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// Klasse om alle totaalmaten van een kozijn bij te houden. Eventueel bestaande outerframes worden ook opgenomen in
    /// de maat. Het boundingobject van het kozijnspan ook mee met de standaard out of frame maat.
    /// </summary>
    public class DhKozijnTotaalMaten
    {
        public Double BreedteKozijn { get; set; }

        public Double HoogteKozijn { get; set; }

        public bool BreedteOpSlot { get; set; }

        public bool HoogteOpSlot { get; set; }

        private Int32 mKlasseVersie = 1;
        private String mKlasseNaam = "TelroRix.DhKozijnTotaalMaten";

        /// <summary>
        /// A new instance has zero width and height and neither size is locked.
        /// </summary>
        public DhKozijnTotaalMaten()
        {
            BreedteKozijn = 0;
            HoogteKozijn = 0;
            BreedteOpSlot = false;
            HoogteOpSlot = false;
        }

        #region XML

        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, mKlasseVersie);
            // The attribute names must match the ones XmlRead looks for, or reading gives other
            // values.
            DhXml.XmlWriteAttribute(elem, "BreedteKozijn", BreedteKozijn);
            DhXml.XmlWriteAttribute(elem, "HoogteKozijn", HoogteKozijn);
            DhXml.XmlWriteAttribute(elem, "BreedteOpSlot", BreedteOpSlot);
            DhXml.XmlWriteAttribute(elem, "HoogteOpSlot", HoogteOpSlot);
        }

        internal void XmlRead(XmlNode ParentNode)
        {
            // Reads attributes straight from the given node. It must be the element XmlWrite
            // created, not its parent. The version is not checked.
            BreedteKozijn = DhXml.XmlReadDouble(ParentNode, "BreedteKozijn", mKlasseNaam);
            HoogteKozijn = DhXml.XmlReadDouble(ParentNode, "HoogteKozijn", mKlasseNaam);
            BreedteOpSlot = DhXml.XmlReadBool(ParentNode, "BreedteOpSlot", mKlasseNaam);
            HoogteOpSlot = DhXml.XmlReadBool(ParentNode, "HoogteOpSlot", mKlasseNaam);
        }

        #endregion
    }
}
