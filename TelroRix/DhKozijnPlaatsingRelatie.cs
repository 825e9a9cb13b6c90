/*
 * Records how one placement relates to the others in a frame. One side holds what it contains or
 * borders: adjacent fillings, edge profiles, previous/next and extended neighbours, a mounting
 * profile and nested placements. The other side holds the reverse roles it plays for other
 * placements. GeefRandVorige and GeefRandVolgende find a profile's neighbours along a filling's
 * edge by matching segment endpoints, falling back to list order. XmlWrite stores every link as an
 * ObjectId reference, and VervangProfielRelaties swaps one profile for another in the
 * single-valued links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using System.Diagnostics;
using TorleVel;
using DhDocument;
using System.Xml;
using LorsaLin;
using DhDbData;
using DhGeometrieBewerkingen;
using System.Windows.Forms;
using DhObject;
using DhOplosser;
using Dh3DViewer;
using Dh2DViewer;
using BelvoRia;


namespace TelroRix
{
    /// <summary>
    /// The debugger shows the placement's ToepassingOmschrijving for each instance.
    /// </summary>
    [DebuggerDisplay("{Plaatsing.ToepassingOmschrijving}")]
    public class DhKozijnPlaatsingRelatie
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite; mKlasseVersie is written as its version.
        /// </summary>
        private const String mKlasseNaam = "TelroRix.DhKozijnPlaatsingRelatie";
        private const Int32 mKlasseVersie = 1;

        /// <summary>
        /// The placement these links belong to; GeefRandVorige and GeefRandVolgende treat it as a
        /// profile placement.
        /// </summary>
        private DhKozijnPlaatsing mItem;
         
        /// <summary>
        /// The Bevat fields hold what this placement contains or borders, and the ZitIn fields
        /// below hold the reverse roles. This list is exposed as AangrenzendeVullingen, and its
        /// count decides how BevatRandVorige and BevatRandVolgende are resolved.
        /// </summary>
        private List<DhKozijnVullingPlaatsing> mBevatVullingen = new List<DhKozijnVullingPlaatsing>();
        private List<DhKozijnProfielPlaatsing> mBevatRandprofielen = new List<DhKozijnProfielPlaatsing>();

        /// <summary>
        /// Edge neighbours that are either set directly or computed and stored lazily by the
        /// getters.
        /// </summary>
        private DhKozijnProfielPlaatsing mBevatRandVorige;
        private DhKozijnProfielPlaatsing mBevatRandVolgende;
        private DhKozijnProfielPlaatsing mBevatVerlengdeVorige;
        private DhKozijnProfielPlaatsing mBevatVerlengdeVolgende;
        private DhKozijnProfielPlaatsing mBevatMontageProfiel;

        private List<DhKozijnPlaatsing> mBevatNesting = new List<DhKozijnPlaatsing>();

        private List<DhKozijnVullingPlaatsing> mZitInRandprofielen = new List<DhKozijnVullingPlaatsing>();

        private DhKozijnProfielPlaatsing mZitInRandVorige;
        private DhKozijnProfielPlaatsing mZitInRandVolgende;
        private DhKozijnProfielPlaatsing mZitInVerlengdeVorige;
        private DhKozijnProfielPlaatsing mZitInVerlengdeVolgende;
        private DhKozijnVullingPlaatsing mZitInVulling;
        private List<DhKozijnProfielPlaatsing> mZitInMontageprofielen = new List<DhKozijnProfielPlaatsing>();

        /// <summary>
        /// Sets the placement's back reference, so the placement and this object point at each
        /// other.
        /// </summary>
        public DhKozijnPlaatsingRelatie(DhKozijnPlaatsing item)
        {
            mItem = item;
            item.Relatie = this;
        }

        /// <summary>
        /// Copies every link of oud for a new placement. Each list is a new List with the same
        /// elements, so later adds or removes do not touch oud. The placement's Relatie is not set
        /// here.
        /// </summary>
        public DhKozijnPlaatsingRelatie(DhKozijnPlaatsing item, DhKozijnPlaatsingRelatie oud)
        {
            mItem = item;

            mBevatMontageProfiel = oud.mBevatMontageProfiel;
            mBevatRandprofielen.AddRange(oud.mBevatRandprofielen);
            mBevatRandVolgende = oud.mBevatRandVolgende;
            mBevatRandVorige = oud.mBevatRandVorige;
            mBevatVerlengdeVolgende = oud.mBevatVerlengdeVolgende;
            mBevatVerlengdeVorige = oud.mBevatVerlengdeVorige;
            mBevatVullingen.AddRange(oud.mBevatVullingen);
            mBevatNesting.AddRange(oud.mBevatNesting);
            mZitInMontageprofielen.AddRange(oud.mZitInMontageprofielen);
            mZitInRandprofielen.AddRange(oud.mZitInRandprofielen);
            mZitInRandVolgende = oud.mZitInRandVolgende;
            mZitInRandVorige = oud.mZitInRandVorige;
            mZitInVerlengdeVolgende = oud.mZitInVerlengdeVolgende;
            mZitInVerlengdeVorige = oud.mZitInVerlengdeVorige;
            mZitInVulling = oud.mZitInVulling;
        }

        /// <summary>
        /// Copies only the placement, the edge and filling lists and the edge neighbour fields;
        /// nesting, mounting and all ZitIn links stay empty or null.
        /// </summary>
        private DhKozijnPlaatsingRelatie(DhKozijnPlaatsingRelatie bron)
        {
            mItem = bron.mItem;
            mBevatRandprofielen.AddRange(bron.mBevatRandprofielen);
            mBevatRandVolgende = bron.mBevatRandVolgende;
            mBevatRandVorige = bron.mBevatRandVorige;
            mBevatVerlengdeVolgende = bron.mBevatVerlengdeVolgende;
            mBevatVerlengdeVorige = bron.mBevatVerlengdeVorige;
            mBevatVullingen.AddRange(bron.mBevatVullingen);
        }

        public DhKozijnPlaatsing Plaatsing
        {
            get { return mItem; }
        }

        public List<DhKozijnVullingPlaatsing> AangrenzendeVullingen
        {
            get { return mBevatVullingen; }
            set { mBevatVullingen = value; }
        }

        public DhKozijnProfielPlaatsing BevatMontageProfiel
        {
            get { return mBevatMontageProfiel; }
            set { mBevatMontageProfiel = value; }
        }

        public List<DhKozijnPlaatsing> BevatNesting
        {
            get { return mBevatNesting; }
            set { mBevatNesting = value; }
        }

        public List<DhKozijnProfielPlaatsing> BevatRandprofielen
        {
            get { return mBevatRandprofielen; }
            set { mBevatRandprofielen = value; }
        }

        /// <summary>
        /// With several adjacent fillings the answer depends on the filling, so it is recomputed
        /// from the first one on every read and never stored. With exactly one filling, the first
        /// read computes the value and keeps it, and a value set explicitly is kept as well. With
        /// none, the stored field is returned.
        /// </summary>
        public DhKozijnProfielPlaatsing BevatRandVorige
        {
            get
            {
                if (AangrenzendeVullingen.Count > 1)
                {
                    return GeefRandVorige(AangrenzendeVullingen[0]);
                }
                if (mBevatRandVorige == null && AangrenzendeVullingen.Count > 0)
                {
                    mBevatRandVorige = GeefRandVorige(AangrenzendeVullingen[0]);
                }
                return mBevatRandVorige;
            }
            set { mBevatRandVorige = value; }
        }

        /// <summary>
        /// Resolved by the same rules as BevatRandVorige, but using GeefRandVolgende.
        /// </summary>
        public DhKozijnProfielPlaatsing BevatRandVolgende
        {
            get
            {
                if (AangrenzendeVullingen.Count > 1)
                {
                    return GeefRandVolgende(AangrenzendeVullingen[0]);
                }
                if (mBevatRandVolgende == null && AangrenzendeVullingen.Count > 0)
                {
                    mBevatRandVolgende = GeefRandVolgende(AangrenzendeVullingen[0]);
                }
                return mBevatRandVolgende;
            }
            set { mBevatRandVolgende = value; }
        }

        public DhKozijnProfielPlaatsing BevatVerlengdeVorige
        {
            get { return mBevatVerlengdeVorige; }
            set { mBevatVerlengdeVorige = value; }
        }

        public DhKozijnProfielPlaatsing BevatVerlengdeVolgende
        {
            get { return mBevatVerlengdeVolgende; }
            set { mBevatVerlengdeVolgende = value; }
        }

        public List<DhKozijnVullingPlaatsing> ZitInRandprofielenVan
        {
            get { return mZitInRandprofielen; }
            set { mZitInRandprofielen = value; }
        }

        public DhKozijnVullingPlaatsing ZitInVulling
        {
            get { return mZitInVulling; }
            set { mZitInVulling = value; }
        }

        public List<DhKozijnProfielPlaatsing> IsMontageprofielVan
        {
            get { return mZitInMontageprofielen; }
            set { mZitInMontageprofielen = value; }
        }

        public DhKozijnProfielPlaatsing IsRandVorigeVan
        {
            get { return mZitInRandVorige; }
            set { mZitInRandVorige = value; }
        }

        public DhKozijnProfielPlaatsing IsRandVolgendeVan
        {
            get { return mZitInRandVolgende; }
            set { mZitInRandVolgende = value; }
        }

        public DhKozijnProfielPlaatsing IsVerlengdeVorigeVan
        {
            get { return mZitInVerlengdeVorige; }
            set { mZitInVerlengdeVorige = value; }
        }

        public DhKozijnProfielPlaatsing IsVerlengdeVolgendeVan
        {
            get { return mZitInVerlengdeVolgende; }
            set { mZitInVerlengdeVolgende = value; }
        }

        /// <summary>
        /// Gives one entry per adjacent filling, in the same order; an entry is null for a filling
        /// without a relation.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GeefRandVorigeAlle()
        {
            return AangrenzendeVullingen.Select(c => GeefRandVorige(c)).ToList();
        }

        /// <summary>
        /// Sorts the filling's edge profiles with Sorteer_new and takes the one before this
        /// profile, wrapping from the first to the last; e.g. index 0 of 4 gives index 3.
        /// </summary>
        public DhKozijnProfielPlaatsing GeefRandVorige_old(DhKozijnVullingPlaatsing vulling)
        {
            if (AangrenzendeVullingen.Count > 0)
            {
                DhKozijnSessie ses = DhKozijnSessieFactory.Huidig();

                List<DhKozijnProfielPlaatsing> lijst = vulling.Relatie.BevatRandprofielen;

                lijst = DhKozijnGeometrieHelper.Sorteer_new(lijst);

                int index = lijst.IndexOfProfiel(mItem as DhKozijnProfielPlaatsing) - 1;
                if (index < 0)
                {
                    index = lijst.Count - 1;
                }
                return lijst[index];
            }
            else
            {
                return mBevatRandVorige;
            }
        }

        /// <summary>
        /// Finds the profile before this one along the given filling's edge. With no adjacent
        /// fillings it returns the stored mBevatRandVorige. If the filling has no relation, it logs
        /// an error and returns null.
        /// </summary>
        public DhKozijnProfielPlaatsing GeefRandVorige(DhKozijnVullingPlaatsing vulling)
        {
            if (AangrenzendeVullingen.Count > 0)
            {
                List<DhKozijnProfielPlaatsing> lijst = null;

                if (vulling.Relatie != null)
                    lijst = vulling.Relatie.BevatRandprofielen;

                if(lijst == null)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(
                        DhKozijnErrorEnum.Fout,
                        "RandVolgende",
                        String.Format("Vulling {0} bevat geen rand", vulling)));
                    return null;
                }

                DhKozijnProfielPlaatsing profiel = mItem as DhKozijnProfielPlaatsing;

                // The centre of the filling's bounding box sets the orientation. If the profile
                // runs counter-clockwise around it, the profile's end point is the corner it
                // shares with the previous profile; otherwise it is the begin point.
                var vullingcenter = ((DhGePolylijn)vulling.Buitenkant).BoundingBox.Midden;
                DhGePunt eindpunt = profiel.IsTegenDeKlok(vullingcenter) ? profiel.Segment.EindPunt : profiel.Segment.BeginPunt;

                // Bij lapgeveld profielen is de tolerantie zo klein dat profielen niet gekoppeld kunnen worden.
                var oldvalue = DhGePunt.PuntTolerantie;
                // PuntTolerantie is a static setting, so it is widened only for this Find and
                // restored right after it; point comparisons elsewhere keep the old tolerance.
                DhGePunt.PuntTolerantie = 10;
                // Takes the first other profile in the list with either end on that corner.
                var previous = lijst.Find(c => c != profiel && (c.Segment.BeginPunt.Equals(eindpunt) || c.Segment.EindPunt.Equals(eindpunt)));
                DhGePunt.PuntTolerantie = oldvalue;
                if (previous != null)
                {
                    return previous;
                }

                // No profile touches the corner, so list order is used cyclically. Adding Count
                // before the modulo keeps the index non-negative: index 0 of 4 gives (0 + 4 - 1) %
                // 4 = 3.
                int index = (lijst.IndexOfProfiel(profiel) + lijst.Count - 1) % lijst.Count;
                return lijst[index];
            }
            else
            {
                return mBevatRandVorige;
            }
        }

        /// <summary>
        /// Uses list order only: the profile after this one, wrapping from the last back to index
        /// 0.
        /// </summary>
        public DhKozijnProfielPlaatsing GeefRandVolgende_old(DhKozijnVullingPlaatsing vulling)
        {
            if (AangrenzendeVullingen.Count > 0)
            {
                List<DhKozijnProfielPlaatsing> lijst = vulling.Relatie.BevatRandprofielen;

                DhKozijnProfielPlaatsing profiel = mItem as DhKozijnProfielPlaatsing;
                int index = lijst.IndexOfProfiel(profiel) + 1;
                if (index >= lijst.Count)
                {
                    index = 0;
                }
                return lijst[index];
            }
            else
            {
                return mBevatRandVorige;
            }
        }
        /// <summary>
        /// Mirrors GeefRandVorige to find the following profile along the filling's edge.
        /// </summary>
        public DhKozijnProfielPlaatsing GeefRandVolgende(DhKozijnVullingPlaatsing vulling)
        {
            if (AangrenzendeVullingen.Count > 0)
            {
                // A filling without a relation leaves lijst null, which leads to the logged error
                // below.
                List<DhKozijnProfielPlaatsing> lijst = vulling.Relatie?.BevatRandprofielen;

                if(vulling.Relatie != null)
                        lijst = vulling.Relatie.BevatRandprofielen;


                if (lijst == null)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(
                        DhKozijnErrorEnum.Fout,
                        "RandVolgende",
                        String.Format("Vulling {0} bevat geen rand", vulling)));
                    return null;
                }

                DhKozijnProfielPlaatsing profiel = mItem as DhKozijnProfielPlaatsing;
                
                var vullingcenter = ((DhGePolylijn)vulling.Buitenkant).BoundingBox.Midden;
                // Takes the opposite endpoint to GeefRandVorige: the begin point when the profile
                // runs counter-clockwise.
                DhGePunt eindpunt = profiel.IsTegenDeKlok(vullingcenter) ? profiel.Segment.BeginPunt : profiel.Segment.EindPunt;

                // Bij lapgeveld profielen is de tolerantie zo klein dat profielen niet gekoppeld kunnen worden.
                var oldvalue = DhGePunt.PuntTolerantie;
                DhGePunt.PuntTolerantie = 10;
                var next = lijst.Find(c => c != profiel && (c.Segment.BeginPunt.Equals(eindpunt) || c.Segment.EindPunt.Equals(eindpunt)));
                DhGePunt.PuntTolerantie = oldvalue;
                if (next != null)
                {
                    return next;
                }

                // Cyclic fallback: index 3 of 4 gives (3 + 1) % 4 = 0.
                int index = (lijst.IndexOfProfiel(profiel) + 1) % lijst.Count;
                return lijst[index];
            }
            else
            {
                return mBevatRandVorige;
            }
        }

        /// <summary>
        /// Gives one following profile per adjacent filling, in the same order as
        /// GeefRandVorigeAlle.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GeefRandVolgendeAlle()
        {
            List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>();
            foreach (var vpl in AangrenzendeVullingen)
            {
                lijst.Add(GeefRandVolgende(vpl));
            }
            return lijst;
        }

        /// <summary>
        /// Writes one element named after the class, with its version and the placement's ObjectId.
        /// Each list link always gets a container element, even when empty, while a single link
        /// gets an element only when set. Every link is written as an ObjectId attribute, not as a
        /// nested object.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement relatieNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(relatieNode, mKlasseVersie);
            DhXml.XmlWriteAttribute(relatieNode, "Item", mItem.ObjectId);

            XmlElement vullingenNode = DhXml.XmlCreateElement(relatieNode, "BevatVullingen");
            foreach (DhKozijnVullingPlaatsing vpl in mBevatVullingen)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(vullingenNode, "Vulling"), "ObjectId", vpl.ObjectId);
            }

            XmlElement randpNode = DhXml.XmlCreateElement(relatieNode, "BevatRandProfielen");
            foreach (DhKozijnProfielPlaatsing rpl in mBevatRandprofielen)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(randpNode, "Randprofiel"), "ObjectId", rpl.ObjectId);
            }

            // The stored fields are written as they are, so a neighbour that the BevatRandVorige
            // getter would only compute on read is left out.
            if (mBevatRandVorige != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "BevatRandVorige"), "ObjectId", mBevatRandVorige.ObjectId);
            }
            if (mBevatRandVolgende != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "BevatRandVolgende"), "ObjectId", mBevatRandVolgende.ObjectId);
            }
            if (mBevatVerlengdeVorige != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "BevatVerlengdeVorige"), "ObjectId", mBevatVerlengdeVorige.ObjectId);
            }
            if (mBevatVerlengdeVolgende != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "BevatVerlengdeVolgende"), "ObjectId", mBevatVerlengdeVolgende.ObjectId);
            }
            if (mBevatMontageProfiel != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "BevatMontageProfiel"), "ObjectId", mBevatMontageProfiel.ObjectId);
            }

            XmlElement zitInRandsNode = DhXml.XmlCreateElement(relatieNode, "ZitInRandprofielen");
            foreach (DhKozijnVullingPlaatsing vpl in mZitInRandprofielen)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(zitInRandsNode, "ZitInRand"), "ObjectId", vpl.ObjectId);
            }

            if (mZitInRandVorige != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "ZitInRandVorige"), "ObjectId", mZitInRandVorige.ObjectId);
            }
            if (mZitInRandVolgende != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "ZitInRandVolgende"), "ObjectId", mZitInRandVolgende.ObjectId);
            }
            if (mZitInVerlengdeVorige != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "ZitInVerlengdeVorige"), "ObjectId", mZitInVerlengdeVorige.ObjectId);
            }
            if (mZitInVerlengdeVolgende != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "ZitInVerlengdeVolgende"), "ObjectId", mZitInVerlengdeVolgende.ObjectId);
            }
            if (mZitInVulling != null)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(relatieNode, "ZitInVulling"), "ObjectId", mZitInVulling.ObjectId);
            }

            // Mounting and nesting containers are written last, after the single ZitIn links.
            XmlElement zitInMontageNode = DhXml.XmlCreateElement(relatieNode, "ZitInMontageProfielen");
            foreach (DhKozijnProfielPlaatsing montage in mZitInMontageprofielen)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(zitInMontageNode, "MontageProfiel"), "ObjectId", montage.ObjectId);
            }

            XmlElement bevatNestingNode = DhXml.XmlCreateElement(relatieNode, "BevatNesting");
            foreach (DhKozijnProfielPlaatsing nesting in mBevatNesting)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(bevatNestingNode, "Nesting"), "ObjectId", nesting.ObjectId);
            }
        }

        /// <summary>
        /// Replaces oud with nieuw in each single-valued profile link, comparing by reference. The
        /// list links and ZitInVulling are left unchanged.
        /// </summary>
        internal void VervangProfielRelaties(DhKozijnProfielPlaatsing oud, DhKozijnProfielPlaatsing nieuw)
        {
            if (this == null)
            {
                return;
            }
            if (mBevatRandVorige == oud)
            {
                mBevatRandVorige = nieuw;
            }
            if (mBevatRandVolgende == oud)
            {
                mBevatRandVolgende = nieuw;
            }

            if (mBevatVerlengdeVorige == oud)
            {
                mBevatVerlengdeVorige = nieuw;
            }
            if (mBevatVerlengdeVolgende == oud)
            {
                mBevatVerlengdeVolgende = nieuw;
            }

            if (mBevatMontageProfiel == oud)
            {
                mBevatMontageProfiel = nieuw;
            }

            if (mZitInRandVorige == oud)
            {
                mZitInRandVorige = nieuw;
            }
            if (mZitInRandVolgende == oud)
            {
                mZitInRandVolgende = nieuw;
            }

            if (mZitInVerlengdeVorige == oud)
            {
                mZitInVerlengdeVorige = nieuw;
            }
            if (mZitInVerlengdeVolgende == oud)
            {
                mZitInVerlengdeVolgende = nieuw;
            }

        }
    }
}
