/*
 * Wraps a single stile profile as a frame profile set, so that it can be written to and rebuilt
 * from XML. Its A and B fits come from the contained stile profile. On reading, the stored profile
 * is matched by structure against the active series, and the stored mirror flags are put on a copy
 * of the matched profile.
 */
using LorsaLin;
using DhGeometrie;
using TorleVel;
using DhOplosser;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnProfielSetStolp : DhKozijnProfielSet
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielSetStolp";
        private const int mKlasseVersie = 1;

        public DhKozijnProfielSetStolp(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        public DhKozijnProfielSetStolp(DhKozijnProfielStolp profiel)
        {
            // The set holds the result of Copy, not the caller's profile object.
            Profielen.Add(profiel.Copy() as DhKozijnBasisProfiel);
        }

        internal override bool IsGeldig
        {
            get
            {
                return true;
            }
        }

        internal override bool KanOmkeren
        {
            get { return false; }
        }

        private DhKozijnProfielSetStolp(DhKozijnProfielSetStolp bron) : base(bron, false) { }

        internal override DhKozijnProfielSet Copy(bool tijdelijk = false)
        {
            return new DhKozijnProfielSetStolp(this);
        }

        public override DhKozijnPasvorm PasvormA
        {
            get
            {
                // The `as` cast yields null when the base profile is not a stile profile, so this
                // getter then throws instead of returning null.
                return (BasisProfiel as DhKozijnProfielStolp).PasvormSponningA;
            }
        }


        public override DhKozijnPasvorm PasvormB
        {
            get
            {
                return (BasisProfiel as DhKozijnProfielStolp).PasvormSponningB;
            }
        }

        /// <summary>
        /// Nests the base data under an element named after this class, with a version stamp.
        /// XmlRead expects that element as the parent node's first child.
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement NodeKlasse = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(NodeKlasse, mKlasseVersie);
            base.XmlWrite(NodeKlasse);
        }

        /// <summary>
        /// Builds one set per input profile, in input order. An empty list gives an empty result.
        /// </summary>
        internal static List<DhKozijnProfielSet> MaakVarianten(List<DhKozijnProfielStolp> stolpprofielen)
        {
            List<DhKozijnProfielSet> set = new List<DhKozijnProfielSet>();
            foreach (DhKozijnProfielStolp stolpprofiel in stolpprofielen)
            {
                var prof = new DhKozijnProfielSetStolp(stolpprofiel);
                set.Add(prof);  
            }
            return set;
        }

        // XML in
        internal static DhKozijnProfielSetStolp XmlRead(XmlNode ParentNode)
        {
            // This is the class element written by XmlWrite; its "Profielen" child holds the
            // stored profile as its first child.
            XmlNode NodeKlasse = ParentNode.FirstChild;
            DhKozijnPasvormSoortEnum dummySoort1, dummySoort2;
            int dummyJ;
            DhKozijnPasvorm dummyPasvormA, dummyPasvormB;
            XmlRead(ParentNode, mKlasseNaam, out dummySoort1, out dummySoort2, out dummyJ, out dummyPasvormA, out dummyPasvormB);   // negeerd de A en B pasvormen

            DhKozijnProfielStolp vleugel = new DhKozijnProfielStolp(NodeKlasse.SelectSingleNode("Profielen").FirstChild);
            // The stored profile only selects a stile profile of the active series by structure.
            // Its mirror flags are set on a copy of that series object, before the new set takes
            // its copy.
            DhKozijnProfielStolp paaldier = DhKozijnSessieFactory.Huidig().ActieveSerie.StolpProfielen.Where(c => c.EqualsStructuur(vleugel)).FirstOrDefault().Copy(true) as DhKozijnProfielStolp;
            // If no profile in the active series matches by structure, FirstOrDefault on the line
            // above returns null and Copy throws there.
            paaldier.SpiegelX = vleugel.SpiegelX;
            paaldier.SpiegelY = vleugel.SpiegelY;
            return new DhKozijnProfielSetStolp(paaldier);
        }
    }
}
