/*
 * Builds a sill profile set around one base profile. It can be made from a single sill profile,
 * copied through the base copy constructor, or read from XML. On read, the stored profile is
 * matched by structure against the active series' sill profiles, and a copy of the match takes
 * over the stored mirror flags. Writing produces a versioned element and leaves the content to the
 * base class. ZetTransformatie puts matching 2D and 3D transforms on the base profile.
 */
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    ///     Profielset voor tocht (dorpel)
    /// </summary>
    public class DhKozijnProfielSetTocht : DhKozijnProfielSet
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielSetTocht";

        /// <summary>
        /// XmlRead loads the stored 2D and 3D transforms only when the stored version is above 1,
        /// so version 1 data loads without them.
        /// </summary>
        private const int mKlasseVersie = 2;

        /// <summary>
        ///     Initialiseert een object van de klasse met een xml-node of met een dwars profiel
        /// </summary>
        public DhKozijnProfielSetTocht(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        public DhKozijnProfielSetTocht(DhKozijnProfielTocht profiel)
        {
            // The given profile is reached later through IndexBasisProfiel, as ZetTransformatie
            // and XmlRead do.
            Profielen.Add(profiel);
        }

        private DhKozijnProfielSetTocht(DhKozijnProfielSetTocht bron)
            : base(bron)
        {
        }

        /// <summary>
        ///     Geometrie van deze set
        /// </summary>
        public override DhGeGeometrie Geometrie
        {
            get { return base.Geometrie; }
        }

        internal override bool KanOmkeren
        {
            // A sill set reports that it cannot be reversed.
            get { return false; }
        }

        internal override bool IsGeldig
        {
            get
            {
                return true;
            }
        }

        #region Methoden

        /// <summary>
        /// The tijdelijk flag is not used; every call makes a new set through the base copy
        /// constructor.
        /// </summary>
        internal override DhKozijnProfielSet Copy(bool tijdelijk = false)
        {
            return new DhKozijnProfielSetTocht(this);
        }

        #region XML

        /// <summary>
        ///     Schrijft de gegevens in een  xml-node
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            var e = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(e, mKlasseVersie);

            base.XmlWrite(e);
        }

        internal void ZetTransformatie(DhGeTransformatie trans2D)
        {
            // A null transform leaves the current transforms of the base profile unchanged.
            if (trans2D != null)
            {
                var pts = trans2D.GeefKolommen();
                // The first three columns are kept, and the fourth argument is fixed at point
                // (0,0,0).
                var t2D = new DhGeTransformatie(pts[0], pts[1], pts[2], new DhGePunt(0, 0, 0));
                Profielen[IndexBasisProfiel].Transformatie2D = t2D;
                // The 3D transform is derived from the new 2D one, so the two stay in line.
                var trans3D = t2D.TochtVan2Dnaar3D();
                Profielen[IndexBasisProfiel].Transformatie3D = trans3D;
            }
        }
        /// <summary>
        ///     Leest de gegevens in uit een XmlNode
        /// </summary>
        internal static DhKozijnProfielSetTocht XmlRead(XmlNode ParentNode)
        {
            XmlNode node = ParentNode.FirstChild;
            DhKozijnPasvormSoortEnum Soort;
            DhKozijnPasvormSoortEnum VulSoort;
            int DoorvalVerschuifRichting;
            DhKozijnPasvorm VasteDoorvalPasvorm, OpeningsPasvorm;
            // The base-class values read into these out parameters are not used further here.
            XmlRead(ParentNode, mKlasseNaam, out Soort, out VulSoort, out DoorvalVerschuifRichting,
                out VasteDoorvalPasvorm, out OpeningsPasvorm);
            var nd1 = new DhKozijnProfielTocht(node.SelectSingleNode("Profielen").FirstChild);
            var profielInSeries =
                DhKozijnSessieFactory.Huidig().ActieveSerie.Tochtprofielen.Find(c => c.EqualsStructuur(nd1)).Copy() as DhKozijnProfielTocht;
            // The series profile is matched by structure, so the mirror state is taken from the
            // stored profile and set on a copy, not on the shared series profile.
            profielInSeries.SpiegelX = nd1.SpiegelX;
            profielInSeries.SpiegelY = nd1.SpiegelY;
            var profset = new DhKozijnProfielSetTocht(profielInSeries);
            // If the stored version is 1, the profile keeps the transforms it got from the series
            // copy.
            if (DhXml.XmlReadVersion(ParentNode, mKlasseVersie, mKlasseNaam) > 1)
            {
                (profset.Profielen[profset.IndexBasisProfiel] as DhKozijnProfielTocht).Transformatie2D =
                    FrameXml.XmlReadTransformatie(ParentNode, "Transformatie2D");
                (profset.Profielen[profset.IndexBasisProfiel] as DhKozijnProfielTocht).Transformatie3D =
                    FrameXml.XmlReadTransformatie(ParentNode, "Transformatie3D");
            }
            return profset;
        }

        #endregion XML

        #endregion Methoden
    }
}
