/*
 * Holds the settings shared by every window: its name, four colours, a line-drawing switch and a
 * coupling mode. Subclasses add their own values and call into XmlWrite and XmlRead, which place
 * these settings in their own versioned element nested inside the subclass element. Colours are
 * stored as ARGB integers and the coupling mode as its integer value.
 */
using System.Drawing;
using System.Xml;

using LorsaLin;

namespace DhStramienUI
{
    public class DhStramienUIVensterInstellingen
    {
        private const string mKlasseNaam = "DhstramienUI.DhStramienUIVensterInstellingen";

        /// <summary>
        /// The window name is the key the user settings store uses to find and replace entries.
        /// </summary>
        private string mVensterNaam;

        private Color mStramienKleur;
        private Color mSubstramienKleur;
        private Color mSelectieKleur;
        private Color mAchtergrondKleur;

        private bool mTekenLijntjes;

        private eKoppelModus mKoppelModus;

        /// <summary>
        /// Used for reflective creation when loading. The name stays empty until XmlRead fills it.
        /// </summary>
        public DhStramienUIVensterInstellingen()
        {
            mVensterNaam = "";
            mStramienKleur = Color.White;
            mSubstramienKleur = Color.White;
            mAchtergrondKleur = Color.Black;
            mSelectieKleur = Color.LightBlue;
            mTekenLijntjes = true;

            mKoppelModus = eKoppelModus.KoppelConstructie;
        }

        /// <summary>
        /// Keep these defaults in step with the parameterless constructor. Subclasses chain to this
        /// constructor when they are given a window name.
        /// </summary>
        public DhStramienUIVensterInstellingen(string _VensterNaam)
        {
            mVensterNaam = _VensterNaam;
            mStramienKleur = Color.White;
            mSubstramienKleur = Color.White;
            mAchtergrondKleur = Color.Black;
            mSelectieKleur = Color.LightBlue;
            mTekenLijntjes = true;

            mKoppelModus = eKoppelModus.KoppelConstructie;
        }

        public string VensterNaam { get => mVensterNaam; set => mVensterNaam = value; }

        public Color StramienKleur { get => mStramienKleur; set => mStramienKleur = value; }
        public Color SubstramienKleur { get => mSubstramienKleur; set => mSubstramienKleur = value; }
        public Color SelectieKleur { get => mSelectieKleur; set => mSelectieKleur = value; }
        public Color AchtergrondKleur { get => mAchtergrondKleur; set => mAchtergrondKleur = value; }

        public bool TekenLijntjes { get => mTekenLijntjes; set => mTekenLijntjes = value; }

        public eKoppelModus KoppelModus { get => mKoppelModus; set => mKoppelModus = value; }

        /// <summary>
        /// Virtual so the settings store can write any subclass through a base reference. Overrides
        /// must still call it, or the base values are lost.
        /// </summary>
        public virtual void XmlWrite(XmlNode ParentNode)
        {
            XmlElement xeRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xeRoot, 1);

            DhXml.XmlWriteAttribute(xeRoot, "VensterNaam", mVensterNaam);

            DhXml.XmlWriteAttribute(xeRoot, "StramienKleur", mStramienKleur.ToArgb());
            DhXml.XmlWriteAttribute(xeRoot, "SubstramienKleur", mSubstramienKleur.ToArgb());
            DhXml.XmlWriteAttribute(xeRoot, "AchtergrondKleur", mAchtergrondKleur.ToArgb());
            DhXml.XmlWriteAttribute(xeRoot, "SelectieKleur", mSelectieKleur.ToArgb());

            DhXml.XmlWriteAttribute(xeRoot, "TekenLijntjes", mTekenLijntjes);

            // The enum is written as its numeric value, so renumbering eKoppelModus members
            // changes what saved files mean.
            int iKoppelModus = (int)mKoppelModus;
            DhXml.XmlWriteAttribute(xeRoot, "KoppelModus", iKoppelModus);
        }

        public virtual void XmlRead(XmlNode xNode)
        {
            int iVersie = DhXml.XmlReadVersion(xNode, 1, mKlasseNaam);

            // A version below 1 leaves all defaults in place, including an empty window name.
            if(iVersie >= 1)
            {
                mVensterNaam = DhXml.XmlReadString(xNode, "VensterNaam", mKlasseNaam);
            
                mStramienKleur = DhXml.XmlReadColor(xNode, "StramienKleur", mKlasseNaam);
                mSubstramienKleur = DhXml.XmlReadColor(xNode, "SubstramienKleur", mKlasseNaam);
                mAchtergrondKleur = DhXml.XmlReadColor(xNode, "AchtergrondKleur", mKlasseNaam);
                mSelectieKleur = DhXml.XmlReadColor(xNode, "SelectieKleur", mKlasseNaam);

                mTekenLijntjes = DhXml.XmlReadBool(xNode, "TekenLijntjes", mKlasseNaam);

                int iKoppelModus = DhXml.XmlReadInt(xNode, "KoppelModus", mKlasseNaam);
                // The cast accepts any integer, so a number with no matching member is kept as is
                // rather than rejected.
                mKoppelModus = (eKoppelModus)iKoppelModus;
            }
        }
    }
}
