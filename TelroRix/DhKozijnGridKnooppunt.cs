/*
 * Stores a grid position as a row and a column, with methods to move it and to read it from or
 * write it to XML. The shift-by-one methods are for inserting a row or column: a point at or past
 * the insert index moves one further, and a negative index changes nothing.
 */
using System.Diagnostics;
using System.Xml;
using LorsaLin;

namespace TelroRix
{
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class DhKozijnGridKnooppunt
    {
        private int mRij;
        private int mKolom;

        private const string mKlasseNaam = "TelroRix.DhKozijnGridKnooppunt";
        private const int mKlasseVersie = 1;

        public DhKozijnGridKnooppunt(int rij, int kolom)
        {
            mRij = rij;
            mKolom = kolom;
        }

        public DhKozijnGridKnooppunt(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        internal string DebuggerDisplay
        {
            get { return string.Format("R{0}C{1}", Rij, Kolom); }
        }

        public int Kolom
        {
            get { return mKolom; }
            set { mKolom = value; }
        }

        public int Rij
        {
            get { return mRij; }
            set { mRij = value; }
        }

        public void SchuifOp(int rijen, int kolommen)
        {
            mRij += rijen;
            mKolom += kolommen;
        }

        /// <summary>
        /// Example: with vanafRij 2, a point on row 2 moves to row 3 and one on row 5 to row 6,
        /// while row 1 stays; with vanafRij -1 nothing moves.
        /// </summary>
        public void SchuifRijOp(int vanafRij)
        {
            if (vanafRij < 0) return;
            if (mRij >= vanafRij)
                mRij++;
        }

        public void SchuifKolomOp(int vanafKolom)
        {
            if (vanafKolom < 0) return;
            if (mKolom >= vanafKolom)
                mKolom++;
        }

        public void ZetGridKnooppunt(int rij, int kolom)
        {
            mRij = rij;
            mKolom = kolom;
        }

        /// <summary>
        /// Reads the rij and kolom attributes from the given node itself and ignores any version; a
        /// missing attribute or text that is not an integer makes this throw.
        /// </summary>
        private void XmlRead(XmlNode parentNode)
        {
            mRij = int.Parse(parentNode.Attributes["rij"].Value);
            mKolom = int.Parse(parentNode.Attributes["kolom"].Value);
        }

        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, mKlasseVersie);
            DhXml.XmlWriteAttribute(elem, "rij", mRij);
            DhXml.XmlWriteAttribute(elem, "kolom", mKolom);
        }
    }
}
