/*
 * Holds one glazing bar profile as a profile set, built from a given profile, as one set per bar
 * profile, or from XML. Reading matches the stored bar by structure against the active series'
 * bars and carries over its mirror flags. Writing wraps the base data in an element named after
 * the class with a version number. The set always reports itself valid and never reversible, and
 * its fit shapes come from the base profile read as a frame profile.
 */
using LorsaLin;
using System.Xml;
using System.Collections.Generic;
using DhGeometrie;
using TorleVel;
using System.Linq;

namespace TelroRix
{
    public class DhKozijnProfielSetRoede : DhKozijnProfielSet
    {
        // constanten
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielSetRoede";
        private const int mKlasseVersie = 1;
        
        public DhKozijnProfielSetRoede(XmlNode ParentNode) 
        {
            XmlRead(ParentNode);
        }

        public DhKozijnProfielSetRoede(DhKozijnProfiel profiel) 
        {
            // If the copy is not a DhKozijnBasisProfiel, the as cast yields null and null is added
            // to the list.
            Profielen.Add(profiel.Copy() as DhKozijnBasisProfiel);
        }

        private DhKozijnProfielSetRoede (DhKozijnProfielSetRoede bron) : base(bron, false)
        {
        }

        internal override bool IsGeldig 
        {
            get { return true; }
        }

        internal override bool KanOmkeren
        {
            get { return false; }
        }

        public override DhKozijnPasvorm PasvormA
        {
            // When the base profile is not a DhKozijnProfielKader, the cast gives null and reading
            // the fit shape throws a NullReferenceException; the same holds for PasvormB.
            get { return (BasisProfiel as DhKozijnProfielKader).PasvormSponningA; }
        }

        public override DhKozijnPasvorm PasvormB
        {
            get { return (BasisProfiel as DhKozijnProfielKader).PasvormSponningB; }
        }

        internal override DhKozijnProfielSet Copy(bool tijdelijk = false ) 
        {
            // Goes through the private copy constructor, which passes false as the second base
            // argument.
            return new DhKozijnProfielSetRoede(this);
        }

        internal override void XmlWrite(XmlNode ParentNode) 
        {
            XmlElement x_element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(x_element, mKlasseVersie);

            base.XmlWrite(x_element);
        }

        /// <summary>
        /// Makes one set per bar profile, in input order; an empty list gives an empty result.
        /// </summary>
        internal static List<DhKozijnProfielSet> MaakVarianten(List<DhKozijnProfielGlasroede> roedeprofielen) 
        {
            List<DhKozijnProfielSet> result = new List<DhKozijnProfielSet>();
            foreach (DhKozijnProfielGlasroede roedeprofiel in roedeprofielen)
            {
                var profsetroede = new DhKozijnProfielSetRoede(roedeprofiel);
                result.Add(profsetroede);
            }
            return result;
        }

        internal static DhKozijnProfielSetRoede XmlRead(XmlNode ParentNode) 
        {
            XmlNode x_node = ParentNode.FirstChild;

            DhKozijnPasvormSoortEnum pasvormSponningSponningSortA, pasvormSponningSponningSortB;
            DhKozijnPasvorm pasvormSponningSponningA, pasvormSponningSponningB;
            int dikteGeslotenA = 0;

            DhKozijnProfielSet.XmlRead(ParentNode, mKlasseNaam, out pasvormSponningSponningSortA, out pasvormSponningSponningSortB, out dikteGeslotenA,
                out pasvormSponningSponningA, out pasvormSponningSponningB);
            // The stored bar is the first child of the Profielen node found under the first child
            // of ParentNode.
            DhKozijnProfiel vleugel = new DhKozijnProfielGlasroede(x_node.SelectSingleNode("Profielen").FirstChild);

            // The stored bar profile is looked up by structure in the active series; when none
            // matches, FirstOrDefault gives null and the copy throws. Its mirror flags are set on
            // that copy, so the series profile stays as it is.
            DhKozijnProfielGlasroede result =
                DhKozijnSessieFactory.Huidig().ActieveSerie.Glasroeden.Where(
                        c => c.EqualsStructuur(vleugel)).
                    FirstOrDefault().Copy(true) as DhKozijnProfielGlasroede;

            // The mirror flags come from the stored bar, not from the series profile that matched
            // it.
            result.SpiegelX = vleugel.SpiegelX;
            result.SpiegelY = vleugel.SpiegelY;

            return new DhKozijnProfielSetRoede(result);
        }
    }
}
