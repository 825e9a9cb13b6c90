/*
 * Stramien method holding one instance Guid, written to and read from a versioned XML element
 * named after mKlasseNaam.
 */
namespace DhStramien
{
    using LorsaLin;
    using System;
    using System.Xml;

    public class DhStramienMethodeSnap : DhStramienMethode
    {
        private Guid mInstantieId;
        private static string mKlasseNaam = "DhStramien.DhStramienMethodeSnap";

        public DhStramienMethodeSnap()
        {
            this.mInstantieId = Guid.Empty;
        }

        public DhStramienMethodeSnap(Guid _InstantieId)
        {
            this.mInstantieId = _InstantieId;
        }

        public Guid InstantieId
        {
            get
            {
                return this.mInstantieId;
            }
            set
            {
                this.mInstantieId = value;
            }
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement parentElement = DhXml.XmlGetElement(Node);
            // Only version 1 or higher sets the Guid; a lower version keeps the current value,
            // which is Guid.Empty for an object made with the parameterless constructor.
            if (DhXml.XmlReadVersion(parentElement, 1, mKlasseNaam) >= 1)
            {
                this.mInstantieId = DhXml.XmlReadGuid(parentElement, "InstantieId", mKlasseNaam);
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // This version number must stay in step with the version check in XmlRead.
            DhXml.XmlWriteVersion(element, 1);
            DhXml.XmlWriteAttribute(element, "InstantieId", this.mInstantieId);
        }
    }
}
