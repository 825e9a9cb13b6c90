/*
 * Holds the per-window settings for a 3D view on top of the shared window settings. It adds two
 * transparency values, which default to 50, and two display switches, which default to false.
 * Serialisation nests the base settings inside this class's element and adds the four values as
 * attributes. XmlRead expects exactly that layout, so both methods change together.
 */
using System.Windows.Forms;
using System.Xml;

using LorsaLin;
using DhGeometrie;
using FenleRex;

using DhStramien;

namespace DhStramienUI
{
    public class DhStramienUI3DVensterInstellingen : DhStramienUIVensterInstellingen
    {
        private const string mKlasseNaam = "DhStramienUI.DhStramienUI3DVensterInstellingen";

        /// <summary>
        /// Transparency values are stored and written as plain integers, and nothing here limits
        /// their range.
        /// </summary>
        private int mStramienTransparantie;
        private int mSubstramienTransparantie;
        private bool mVerbergLegeConstructies;
        private bool mToonCelGroepKleuren;

        public DhStramienUI3DVensterInstellingen()
        {
            mStramienTransparantie = 50;
            mSubstramienTransparantie = 50;
            mVerbergLegeConstructies = false;
            mToonCelGroepKleuren = false;
        }

        /// <summary>
        /// Keeps the same defaults as the parameterless constructor, which is the one used when
        /// settings are recreated from XML.
        /// </summary>
        public DhStramienUI3DVensterInstellingen(string _VensterNaam) : base(_VensterNaam)
        {
            mStramienTransparantie = 50;
            mSubstramienTransparantie = 50;
            mVerbergLegeConstructies = false;
            mToonCelGroepKleuren = false;
        }

        public int StramienTransparantie { get => mStramienTransparantie; set => mStramienTransparantie = value; }
        public int SubstramienTransparantie { get => mSubstramienTransparantie; set => mSubstramienTransparantie = value; }
        public bool VerbergLegeConstructies { get => mVerbergLegeConstructies; set => mVerbergLegeConstructies = value; }
        public bool ToonCelGroepKleuren { get => mToonCelGroepKleuren; set => mToonCelGroepKleuren = value; }

        /// <summary>
        /// The base settings are written as a child element before this class's attributes, which
        /// is why XmlRead finds them at child index 0.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlNode xNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xNode, 1);

            base.XmlWrite(xNode);

            DhXml.XmlWriteAttribute(xNode, "StramienTransparantie", mStramienTransparantie);
            DhXml.XmlWriteAttribute(xNode, "SubstramienTransparantie", mSubstramienTransparantie);
            DhXml.XmlWriteAttribute(xNode, "VerbergLegeConstructies", mVerbergLegeConstructies);
            DhXml.XmlWriteAttribute(xNode, "ToonCelGroepKleuren", mToonCelGroepKleuren);
        }

        public override void XmlRead(XmlNode xNode)
        {
            int iVersie = DhXml.XmlReadVersion(xNode, 1, mKlasseNaam);

            // An element whose version is below 1 is skipped, leaving the constructor defaults.
            if(iVersie >= 1)
            {
                base.XmlRead(xNode.ChildNodes[0]);

                mStramienTransparantie = DhXml.XmlReadInt(xNode, "StramienTransparantie", mKlasseNaam);
                mSubstramienTransparantie = DhXml.XmlReadInt(xNode, "SubstramienTransparantie", mKlasseNaam);
                mVerbergLegeConstructies = DhXml.XmlReadBool(xNode, "VerbergLegeConstructies", mKlasseNaam);
                mToonCelGroepKleuren = DhXml.XmlReadBool(xNode, "ToonCelGroepKleuren", mKlasseNaam);
            }
        }
    }
}
