/*
 * Holds a width and height in doubles and writes them as a versioned XML element. The Size
 * constructor turns integer dimensions into doubles, so Size(3, 2) gives Breedte 3 and Hoogte 2.
 */
using System.Xml;
using System.Drawing;

using LorsaLin;

namespace TelroRix
{
    public class FrameSize
    {
        /// <summary>
        /// Element name and format version used by XmlWrite.
        /// </summary>
        const string mKlasseNaam = "TelroRix.DhKozijnSize";
        const int mKlasseVersie = 1;

        private double mHoogte;
        private double mBreedte;

        public FrameSize(double breedte, double hoogte)
        {
            this.mBreedte = breedte;
            this.mHoogte = hoogte;
        }

        public FrameSize(Size verdeling)
        {
            this.mBreedte = verdeling.Width;
            this.mHoogte = verdeling.Height;
        }

        public double Breedte
        {
            get
            {
                return this.mBreedte;
            }
            set
            {
                this.mBreedte = value;
            }
        }
        public double Hoogte
        {
            get
            {
                return this.mHoogte;
            }
            set
            {
                this.mHoogte = value;
            }
        }

        /// <summary>
        /// Creates one element under the parent, then writes the version, then Hoogte before
        /// Breedte as attributes.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement ClassNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(ClassNode, mKlasseVersie);
            DhXml.XmlWriteAttribute(ClassNode, "Hoogte", mHoogte);
            DhXml.XmlWriteAttribute(ClassNode, "Breedte", mBreedte);
        }
    }
}
