/*
 * Holds the per-window settings for a 2D view on top of the shared window settings. It adds line,
 * text and dimension colours, which default to white, and three scale factors, which default to 1.
 * XmlWrite nests the base settings inside this class's own element and then adds its six values as
 * attributes. XmlRead reads them back in the same layout, so the two methods must change together.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using LorsaLin;
using DhGeometrie;
using FenleRex;

using DhStramien;

namespace DhStramienUI
{
    public class DhStramienUI2DVensterInstellingen : DhStramienUIVensterInstellingen
    {
        private const string mKlasseNaam = "DhStramienUI.DhStramienUI2DVensterInstellingen";

        private Color mLijnKleur;
        private Color mTekstKleur;
        private Color mMaatKleur;

        private double mLetterhoogteFactor;
        private double mTekstPlaatsFactor;
        private double mMaatPlaatsFactor;

        /// <summary>
        /// The parameterless form leaves the window name to the base default. It is also the
        /// constructor that Activator.CreateInstance uses when the settings store recreates entries
        /// from XML.
        /// </summary>
        public DhStramienUI2DVensterInstellingen()
        {
            mLijnKleur = Color.White;
            mTekstKleur = Color.White;
            mMaatKleur = Color.White;

            mLetterhoogteFactor = 1;
            mTekstPlaatsFactor = 1;
            mMaatPlaatsFactor = 1;
        }

        /// <summary>
        /// Sets the same defaults as the parameterless constructor. Keep the two in step when
        /// adding a field.
        /// </summary>
        public DhStramienUI2DVensterInstellingen(string _VensterNaam) : base(_VensterNaam)
        {
            mLijnKleur = Color.White;
            mTekstKleur = Color.White;
            mMaatKleur = Color.White;

            mLetterhoogteFactor = 1;
            mTekstPlaatsFactor = 1;
            mMaatPlaatsFactor = 1;
        }

        public Color LijnKleur { get => mLijnKleur; set => mLijnKleur = value; }
        public Color TekstKleur { get => mTekstKleur; set => mTekstKleur = value; }
        public Color MaatKleur { get => mMaatKleur; set => mMaatKleur = value; }

        public double LetterhoogteFactor { get => mLetterhoogteFactor; set => mLetterhoogteFactor = value; }
        public double TekstPlaatsFactor { get => mTekstPlaatsFactor; set => mTekstPlaatsFactor = value; }
        public double MaatPlaatsFactor { get => mMaatPlaatsFactor; set => mMaatPlaatsFactor = value; }

        /// <summary>
        /// Writes the element and its version, then the base element as a child of it, and only
        /// then this class's attributes. Colours go out as ARGB integers, so Color.White is written
        /// as -1.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlNode xNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xNode, 1);

            base.XmlWrite(xNode);

            DhXml.XmlWriteAttribute(xNode, "LijnKleur", mLijnKleur.ToArgb());
            DhXml.XmlWriteAttribute(xNode, "TekstKleur", mTekstKleur.ToArgb());
            DhXml.XmlWriteAttribute(xNode, "MaatKleur", mMaatKleur.ToArgb());

            DhXml.XmlWriteAttribute(xNode, "LetterhoogteFactor", mLetterhoogteFactor);
            DhXml.XmlWriteAttribute(xNode, "TekstPlaatsFactor", mTekstPlaatsFactor);
            DhXml.XmlWriteAttribute(xNode, "MaatPlaatsFactor", mMaatPlaatsFactor);
        }

        public override void XmlRead(XmlNode xNode)
        {
            int iVersie = DhXml.XmlReadVersion(xNode, 1, mKlasseNaam);

            // An element whose version is below 1 leaves every value at its constructor default.
            if(iVersie >= 1)
            {
                // The base settings are taken from the first child node. This holds only while
                // base.XmlWrite is the first call to add a child under this element.
                base.XmlRead(xNode.ChildNodes[0]);

                mLijnKleur = DhXml.XmlReadColor(xNode, "LijnKleur", mKlasseNaam);
                mTekstKleur = DhXml.XmlReadColor(xNode, "TekstKleur", mKlasseNaam);
                mMaatKleur = DhXml.XmlReadColor(xNode, "MaatKleur", mKlasseNaam);

                mLetterhoogteFactor = DhXml.XmlReadDouble(xNode, "LetterhoogteFactor", mKlasseNaam);
                mTekstPlaatsFactor = DhXml.XmlReadDouble(xNode, "TekstPlaatsFactor", mKlasseNaam);
                mMaatPlaatsFactor = DhXml.XmlReadDouble(xNode, "MaatPlaatsFactor", mKlasseNaam);
            }
        }
    }
}
