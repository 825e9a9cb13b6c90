/*
 * Holds a profile placement's alignment choice together with a numeric offset and a schematic
 * offset. A new instance defaults to Binnen with offset 0 unless set otherwise. Copy duplicates
 * all three values, but only Offset and the alignment index are written to or read from XML, so
 * OffsetSchematisch survives copying but not persistence.
 */
using LorsaLin;
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    [DebuggerDisplay("{Uitlijning} + ({Offset})")]
    public class DhKozijnProfielUitlijning
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielUitlijning";
        private const int mKlasseVersie = 1;

        private DhKozijnProfielUitlijningEnum mUitlijning = DhKozijnProfielUitlijningEnum.Binnen;
        private double mOffset = 0;
        private double mOffsetSchematisch;

        public DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum uitlijning)
        {
            mUitlijning = uitlijning;
        }

        /// <summary>
        /// The Binnen default from the field initializer is overwritten by the value read from XML.
        /// </summary>
        public DhKozijnProfielUitlijning(XmlNode ParentNode)
        {
            this.XmlRead(ParentNode);
        }

        private DhKozijnProfielUitlijning(DhKozijnProfielUitlijning bron)
        {
            mOffset = bron.mOffset;
            mOffsetSchematisch = bron.mOffsetSchematisch;
            mUitlijning = bron.mUitlijning;
        }

        public double Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }

        public double OffsetSchematisch
        {
            get { return mOffsetSchematisch; }
            set { mOffsetSchematisch = value; }
        }

        public DhKozijnProfielUitlijningEnum Uitlijning
        {
            get { return mUitlijning; }
            set { mUitlijning = value; }
        }

        public DhKozijnProfielUitlijning Copy()
        {
            return new DhKozijnProfielUitlijning(this);
        }

        public override string ToString()
        {
            return this.Uitlijning.ToString() + " (" + this.Offset.ToString() + ")";
        }

        #region ( Persistency )
        /// <summary>
        /// The attributes go on a new child element, while XmlRead reads from the node it is given,
        /// so callers must pass that child element when reading.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, mKlasseVersie);

            DhXml.XmlWriteAttribute(Node, "Offset", mOffset);
            // The alignment is stored as an integer and read back by casting it to the enum, so a
            // round trip only works if Index() matches the enum's numeric value.
            DhXml.XmlWriteAttribute(Node, "Uitlijning", this.Uitlijning.Index());
        }

        internal void XmlRead(XmlNode ParentNode)
        {
            mOffset = DhXml.XmlReadDouble(ParentNode, "Offset", mKlasseNaam);
            mUitlijning = (DhKozijnProfielUitlijningEnum)DhXml.XmlReadInt(ParentNode, "Uitlijning", mKlasseNaam);
        }

        #endregion ( Persistency )
    }
}
