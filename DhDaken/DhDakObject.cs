/*
 * Keeps the settings of one roof and its footprint edges in Randen, and derives those edges from
 * input geometry. ReadDhg(DhGeGeometrie) and maakDakVan share one pipeline. They collect gutter
 * and ridge segments, pair each ridge with the nearest gutter points on either side, and chain the
 * gutters into a closed loop with bridging segments. The loop is optionally offset by overhangs,
 * oriented to positive signed area and cleared of parallel bridges, and edges get slope profiles
 * by climbing to successive ridge points. The static ReadDhg(XmlDocument) yields face lists for
 * maakDakVan, while XmlWrite and XmlRead persist settings and edges.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace DhDaken
{
    public partial class DhDakObject : DhBasisObject
    {
        /// <summary>
        /// Bit values (1, 2, 4), so several suppressions can be combined with | and tested with
        /// &amp;.
        /// </summary>
        public enum TemporaryFlags
        {
            kSuppressDetails = 0x0001,
            kSuppressRepeats = 0x0002,
            kSuppressDetailedSection = 0x0004
        }

        public enum VlakHoek
        {
            CONVEX = 0,
            CONCAVE = 1,
            SAMEPLANE = 2
        }

        /// <summary>
        /// The nonzero members are single bits, so they combine as flags with Onbepaald as the
        /// empty value. The bits 32 to 256 are the same numbers GootType uses for its first four
        /// members, though the two enums are separate types.
        /// </summary>
        public enum Dakrand
        {
            Horizontaal = 32,
            Vertikaal = 64,
            Haaks = 128,
            Onbepaald = 0,
            Goedweer = 256
        }

        /// <summary>
        /// Sequential codes rather than bits, so OR-ing members does not give a combination:
        /// horizontaal | verticaal is 3, which is the value of haaks.
        /// </summary>
        public enum DakvoetType
        {
            geen = 0,
            horizontaal = 1,
            verticaal = 2,
            haaks = 3,
            gecombineerd = 4
        }
        /// <summary>
        /// Same bit values as Dakrand for the four gutter kinds, with 512 added for no gutter.
        /// </summary>
        public enum GootType
        {
            horizontal = 32,
            vertical = 64,
            perpendicular = 128,
            combined = 256,
            geenGoot = 512
        }

        /// <summary>
        /// Power-of-two flags with niks as the empty set, so several height settings can be
        /// recorded in one value.
        /// </summary>
        public enum DbRoofFlags
        {
            niks = 0,
            nokHoogteSet = 1,
            gootHoogteSet = 2,
            nokHoogteVerschalenSet = 4,
            nokHoogteHoekEnLengteSet = 8,
            gootHoogteVastleggen = 16,
        }

        /// <summary>
        /// Shift-built bits 1, 2 and 4, so Verschalen, HoekEnLengte and Afknotten can be set
        /// together; Geen means none of them.
        /// </summary>
        public enum NokHoogteFlags
        {
            Geen = 0,
            Verschalen = 1 << 0,
            HoekEnLengte = 1 << 1,
            Afknotten = 1 << 2
        }

        public enum GootHoogteFlags
        {
            Vrij = 0,
            Vastleggen = 1 << 0,
        }


        /// <summary>
        /// Backing field for AanpassingNokhoogte; it can hold a combination of NokHoogteFlags bits.
        /// </summary>
        private NokHoogteFlags mAanpassingNokhoogte;

        /// <summary>
        /// Footprint edges in loop order. The readers clear and refill this list in place, while
        /// the Randen setter swaps in a different list, so a reference taken before a swap keeps
        /// the old list.
        /// </summary>
        private List<DhDakVoetlijn> mRanden = new List<DhDakVoetlijn>();

        private double mPlaatsingsHoogte;

        private double mGoothoogte;

        private double mNokhoogte;

        private double mNokFactor = 1;

        private double mOverstek;

        private double mDakhoek;

        /// <summary>
        /// Default thickness 100; XmlWrite stores it under DikteDakPakket and XmlRead restores it
        /// through the property.
        /// </summary>
        private double mDikteDakPakket = 100;

        private bool mDakpakketOmkeren = true;

        private Dakrand mDakrand;

        private int mDakstijl;

        /// <summary>
        /// Bits recording whether Hoek and NokHoogte were last assigned a non-null value. mFlag is
        /// persisted as the integer attribute Vlaggen, so the set or unset state survives a save
        /// and load.
        /// </summary>
        private enum DataFlags
        {
            geen = 0,
            dakhoek = 1,
            nokhoogte = 2
        }

        private DataFlags mFlag;

        private DhZonnePanelen mZonnepanelen;

        /// <summary>
        /// Ground outline of the roof as segments. ReadDhg(DhGeGeometrie) appends the chained
        /// segments at their own heights and maakDakVan appends copies flattened to z = 0, both
        /// without clearing it first. GeefOpperVlak starts its chain at the end of the last
        /// segment.
        /// </summary>
        public DhGePolygoon mGrondvlakDak = new DhGePolygoon {  };

        /// <summary>
        /// Returns the live list, not a copy, so edits made by callers change this roof directly.
        /// </summary>
        public List<DhDakVoetlijn> Randen
        {
            get { return mRanden; }
            set { mRanden = value; }
        }
        public double PlaatsingsHoogte
        {
            get { return mPlaatsingsHoogte; }
            set { mPlaatsingsHoogte = value; }
        }

        public double GootHoogte
        {
            get { return mGoothoogte; }
            set { mGoothoogte = value; }
        }

        public double Overstek
        {
            get { return mOverstek; }
            set { mOverstek = value; }
        }

        public NokHoogteFlags AanpassingNokhoogte
        {
            get { return mAanpassingNokhoogte; }
            set { mAanpassingNokhoogte = value; }
        }

        public bool DakpakketOmkeren
        {
            get { return mDakpakketOmkeren; }
            set { mDakpakketOmkeren = value; }
        }

        public double DikteDakPakket
        {
            get { return mDikteDakPakket; }
            set { mDikteDakPakket = value; }
        }

        /// <summary>
        /// A null assignment clears only the dakhoek bit and leaves mDakhoek unchanged. The getter
        /// returns mDakhoek whether or not the bit is set, so HoekGezet is what tells a set angle
        /// from a leftover one.
        /// </summary>
        public double? Hoek
        {
            get { return mDakhoek; }
            set
            {
                if (value != null)
                {
                    mFlag |= DataFlags.dakhoek;
                    mDakhoek = (double)value;
                }
                else
                {
                    mFlag &= ~DataFlags.dakhoek;
                }
            }
        }

        public Dakrand DakvlakRand
        {
            get { return mDakrand; }
            set { mDakrand = value; }
        }

        public int DakvlakStijl // default dakstijl
        {
            get { return mDakstijl; }
            set { mDakstijl = value; }
        }

        /// <summary>
        /// Same scheme as Hoek using the nokhoogte bit; NokHoogteGezet tells whether the returned
        /// value was explicitly set.
        /// </summary>
        public double? NokHoogte
        {
            get { return mNokhoogte; }
            set
            {
                if (value != null)
                {
                    mFlag |= DataFlags.nokhoogte;
                    mNokhoogte = (double)value;
                }
                else
                {
                    mFlag &= ~DataFlags.nokhoogte;
                }
            }
        }

        public double NokFactor
        {
            get => mNokFactor;
            set => mNokFactor = value;
        }

        public DhZonnePanelen Zonnepanelen
        {
            get { return mZonnepanelen; }
            set { mZonnepanelen = value; }
        }

        public string Naam { get; set; }

        /// <summary>
        /// True only when the dakhoek bit is set: the last assignment to Hoek was non-null, or
        /// XmlRead restored the bit from Vlaggen.
        /// </summary>
        public Boolean HoekGezet()
        {
            return ((mFlag & DataFlags.dakhoek) == DataFlags.dakhoek);
        }

        public Boolean NokHoogteGezet()
        {
            return ((mFlag & DataFlags.nokhoogte) == DataFlags.nokhoogte);
        }

        /// <summary>
        /// Builds a new two-face profile on every call, so callers may change the returned list
        /// freely. Face 1 is short and steep and face 2 is long and shallow; both are visible and
        /// have package thickness 100.
        /// </summary>
        public List<DhDakZijdeStijl> MansardeStijl()
        {
            //	1000	60
            //	10000	20
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl
                {
                    mAng = DhDakUtils.g2r(60),
                    mLen = 1000,
                    mIsZichtbaar = true,
                    DikteDakPakket = 100,
                    VlakNummer = 1
                },
                new DhDakZijdeStijl
                {
                    mAng = DhDakUtils.g2r(20),
                    mLen = 10000,
                    mIsZichtbaar = true,
                    DikteDakPakket = 100,
                    VlakNummer = 2
                }
            };

            return stijl1;
        }

        /// <summary>
        /// Two-face profile: a visible first face at g2r(45) with length 1000, then an invisible
        /// face at g2r(90) with length 10000. A new list is made per call.
        /// </summary>
        public List<DhDakZijdeStijl> UilenStijl()
        {
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl
                {
                    mAng = DhDakUtils.g2r(45),
                    mLen = 1000,
                    mIsZichtbaar = true,
                    DikteDakPakket = 100,
                    VlakNummer = 1
                },
                new DhDakZijdeStijl
                {
                    mAng = DhDakUtils.g2r(90),
                    mLen = 10000,
                    mIsZichtbaar = false,
                    DikteDakPakket = 100,
                    VlakNummer = 2
                }
            };

            return stijl1;
        }

        /// <summary>
        /// Single visible face at g2r(45) with length 1000 and package thickness 10, where the
        /// other fixed profiles use 100. The overload below takes the thickness as a parameter.
        /// </summary>
        public List<DhDakZijdeStijl> VlakStijl()
        {
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl
                    {mAng = DhDakUtils.g2r(45), mLen = 1000, mIsZichtbaar = true, DikteDakPakket = 10, VlakNummer = 1}
            };
            return stijl1;
        }

        /// <summary>
        /// Profile for gable edges: one invisible face at g2r(90) with zero package thickness. The
        /// readers assign it to edges that get no slope and set Kopgevel at the same time.
        /// </summary>
        public List<DhDakZijdeStijl> VlakStijlKop()
        {
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl {mAng =  DhDakUtils.g2r(90), mLen = 1000, mIsZichtbaar = false, DikteDakPakket = 0, VlakNummer = 1}
            };
            return stijl1;
        }
        /// <summary>
        /// Single visible face at g2r(0) with length 1000 and thickness 100.
        /// </summary>
        public List<DhDakZijdeStijl> PlatdakStijl()
        {
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl {mAng =  DhDakUtils.g2r(0), mLen = 1000, mIsZichtbaar = true, DikteDakPakket = 100, VlakNummer = 1}
            };
            return stijl1;
        }
        public List<DhDakZijdeStijl> VlakStijl(double dakpakketdikte)
        {
            List<DhDakZijdeStijl> stijl1 = new List<DhDakZijdeStijl>
            {
                new DhDakZijdeStijl
                    {mAng = DhDakUtils.g2r(45), mLen = 1000, mIsZichtbaar = true, DikteDakPakket = dakpakketdikte, VlakNummer = 1}
            };
            return stijl1;
        }

        /// <summary>
        /// Read by ReadDhg(DhGeGeometrie). When false, input overhangs neither offset the footprint
        /// loop nor set the Overstek of the edges that method creates.
        /// </summary>
        public bool OverstekkenVanafInvoerMeerekenen { get; set; }

        /// <summary>
        /// Finds the ridge point nearest to p1 among the defining points of ridge segments parallel
        /// to gootDir. It keeps only points on one side of gootDir and returns null when none
        /// qualifies. The climbing loops in the readers use it to step from one ridge level to the
        /// next parallel one.
        /// </summary>
        private DhGePunt zoekNokPuntParallel(List<DhGePolylijn> NokLijnen, DhGePunt p1, DhGeRichting gootDir)
        {
            double mindist = double.MaxValue;
            DhGePunt closestPoint = null;

            foreach (DhGePolylijn polylijn in NokLijnen)
            {
                foreach (DhGeSegment segment in polylijn.Segmenten)
                {
                    if (DhDakUtils.isParallelTo(segment.GeefStartRichting().Genormaliseerd(), gootDir))
                    {
                        // A segment that p1 lies on (within 1 of its projection) is skipped. Once
                        // a climb reaches a ridge, the search therefore looks beyond that ridge
                        // instead of returning a point on it.
                        if (segment.Projecteer(p1).Afstand(p1) < 1)
                            continue;
                        foreach (DhGePunt p in segment.GeefBepalendePunten())
                        {
                            // p1 itself is excluded; otherwise it would always win with distance
                            // zero.
                            if (p.Equals(p1))
                                continue;
                            var dir = new DhGeRichting(p, p1);
                            var uitProduct = gootDir.UitProduct(dir);
                            // A positive z of gootDir × dir rejects the point, so only candidates
                            // in one half-plane of the gutter direction remain; z exactly 0 is
                            // accepted.
                            if (uitProduct.z > 0)
                                continue;
                            double d = p.Afstand(p1);
                            if (d < mindist)
                            {
                                mindist = d;
                                closestPoint = p;
                            }
                        }
                    }
                }
            }
            return closestPoint;
        }
        /// <summary>
        /// Same search as zoekNokPuntParallel without the parallel test, so the end points of any
        /// ridge segment qualify. The readers use it to detect one ridge point reached from both
        /// edge ends.
        /// </summary>
        private DhGePunt zoekNokPunt(List<DhGePolylijn> NokLijnen, DhGePunt p1, DhGeRichting gootDir)
        {
            double mindist = double.MaxValue;
            DhGePunt closestPoint = null;

            foreach (DhGePolylijn polylijn in NokLijnen)
            {
                foreach (DhGeSegment segment in polylijn.Segmenten)
                {
                    if (segment.Projecteer(p1).Afstand(p1) < 1)
                        continue;
                    foreach (DhGePunt p in segment.GeefBepalendePunten())
                    {
                        if (p.Equals(p1))
                            continue;
                        var dir = new DhGeRichting(p, p1);
                        var uitProduct = gootDir.UitProduct(dir);
                        if (uitProduct.z > 0)
                            continue;
                        double d = p.Afstand(p1);
                        if (d < mindist)
                        {
                            mindist = d;
                            closestPoint = p;
                        }
                    }
                }
            }
            return closestPoint;
        }

        /// <summary>
        /// Turns Randen into a closed polygon surface. It returns null when there are no edges or
        /// when the enclosed area is below DhGePunt.PuntTolerantie. Arcs are rebuilt from each
        /// edge's bulge through DhDakUtils.arcMP, and nothing is written back into Randen.
        /// </summary>
        public DhGeOppervlak GeefOpperVlak()
        {
            DhGePolygoon pg = new DhGePolygoon {  };

            if (!Randen.Any()) return null;
            var OverstekAfstanden = new List<double>();

            // The chain starts at the end of the stored ground outline. When no outline is
            // stored, the end of the last edge is used.
            DhGePunt prevEind = mGrondvlakDak.Segmenten.Any() ? mGrondvlakDak.Segmenten.Last().EindPunt : Randen.Last().EindPunt;

            foreach (DhDakVoetlijn dakRand in Randen)
            {
                DhGePunt p1 = dakRand.BeginPunt;
                DhGePunt p2 = dakRand.EindPunt;

                OverstekAfstanden.Add(dakRand.OverstekGezet() ? (double)dakRand.Overstek : 0.0);

                // When consecutive edges do not touch, for example after the readers left an edge
                // out, a straight connector keeps the outline continuous.
                if (!prevEind.Equals(p1))
                    pg.Add(new DhGeLijnSegment(prevEind, p1));

                if (dakRand.Bulge != 0.0)
                {
                    DhGePunt M = DhDakUtils.arcMP(p1, p2, dakRand.Bulge);
                    pg.Add(new DhGeBoogSegment(p1, p2, M));
                }
                else
                    pg.Add(new DhGeLijnSegment(p1, p2));

                prevEind = p2;
            }
            // Oppervlak returns twice the signed area, so the tolerance is compared against that
            // doubled value. A zero-width or collinear outline returns null here.
            if (Math.Abs(Oppervlak(pg.PolylijnPunten)) < DhGePunt.PuntTolerantie) return null;

            return new DhGeOppervlak(pg);
        }

        /// <summary>
        /// Builds the surface from the edges alone, with no connectors between edges that do not
        /// touch. It then writes the polygon's segment endpoints back into Randen and recomputes
        /// arc bulges with arcBulge2.
        /// </summary>
        public DhGeOppervlak GeefOpperVlak_old()
        {
            DhGePolygoon p = new DhGePolygoon {  };

            if (!Randen.Any()) return null;
            var OverstekAfstanden = new List<double>();

            foreach (DhDakVoetlijn current in Randen)
            {
                DhGePunt ptc1 = current.BeginPunt;
                DhGePunt ptc2 = current.EindPunt;

                OverstekAfstanden.Add(current.OverstekGezet() ? (double)current.Overstek : 0.0);

                if (current.Bulge != 0.0)
                {
                    DhGePunt M = DhDakUtils.arcMP(ptc1, ptc2, current.Bulge);
                    p.Add(new DhGeBoogSegment(ptc1, ptc2, M));
                }
                else
                    p.Add(new DhGeLijnSegment(ptc1, ptc2));
            }
            if (Math.Abs(Oppervlak(p.PolylijnPunten)) < DhGePunt.PuntTolerantie) return null;
            // Index i addresses Randen directly, so this relies on the polygon holding exactly one
            // segment per edge, in the same order.
            for (int i = 0; i < p.Segmenten.Count; i++)
            {
                DhGeSegment s = p.Segmenten[i];
                if (s is DhGeLijnSegment)
                {
                    DhGeLijnSegment l = s as DhGeLijnSegment;
                    Randen[i].BeginPunt = l.BeginPunt;
                    Randen[i].EindPunt = l.EindPunt;
                }
                else if (s is DhGeBoogSegment)
                {
                    DhGeBoogSegment a = s as DhGeBoogSegment;
                    Randen[i].BeginPunt = a.BeginPunt;
                    Randen[i].EindPunt = a.EindPunt;
                    double bulg = DhDakUtils.arcBulge2(Randen[i].BeginPunt, Randen[i].EindPunt, a.MiddelPunt);
                    Randen[i].Bulge = bulg;
                }
            }



            return new DhGeOppervlak(p);
        }

        public void WriteDhg(string pad)
        {

        }

        /// <summary>
        /// Returns 1 for positive signed area (counter-clockwise in the usual x/y orientation), -1
        /// for negative area and 0 when the area is exactly zero.
        /// </summary>
        public static int TekenRichting(DhGePunten Punten)
        {
            return Math.Sign(DhDakObject.Oppervlak(Punten));
        }

        /// <summary>
        /// Shoelace sum over consecutive point pairs, wrapping from the last point to the first;
        /// the result is twice the signed area and z is ignored. For (0,0), (1,0), (1,1), (0,1) the
        /// terms are 0, 0, 1 and 1, giving 2 for the unit square.
        /// </summary>
        public static double Oppervlak(DhGePunten Punten)
        {
            DhGePunt previousPoint = Punten.Last;
            double opp = 0.0;
            for (int i = 0; i < Punten.Count; i++)
            {
                var dir = new DhGeRichting(Punten[i] - previousPoint);
                var term = previousPoint.x * Punten[i].y - Punten[i].x * previousPoint.y;
                opp += term;
                previousPoint = Punten[i];
            }

            return opp;
        }

        /// <summary>
        /// Working record for one ridge segment. It holds the nearest gutter points to the
        /// segment's begin (p1) and end (p2) on the left and on the right, and the gutter segment
        /// of the latest nearer match on each side. ReadDhg links consecutive segments of one ridge
        /// polyline through next.
        /// </summary>
        public class noklijnData
        {
            public DhGeLijnSegment segment;
            public string Identifier = "";
            public double Overstek;
            public bool Getekend = true;

            public DhGePunt p1Links;
            public DhGePunt p2Links;
            public DhGePunt p1Rechts;
            public DhGePunt p2Rechts;
            public DhGeLijnSegment segLinks;
            public DhGeLijnSegment segRechst;
            public DhGeLijnSegment next;
        }
        /// <summary>
        /// Working record for one loop segment: its overhang, identifier and origin (Getekend), and
        /// in maakDakVan also the normal of the face it came from.
        /// </summary>
        public class gootLijnData
        {
            /// <summary>
            /// goot marks real gutter segments and nok marks ridge segments added to the loop. The
            /// readers map them onto DhRoofInputData.LijnData.
            /// </summary>
            public enum LijnData { goot, nok }
            private string mIdentifier = "";
            private DhGeSegment mSegment;
            private LijnData mGetekend;
            private double mOverstek;
            private DhGeRichting mNormaal;

            public gootLijnData()
            {
                this.mSegment = null;
                this.mGetekend = LijnData.goot;
                this.mOverstek = 0;
                this.mIdentifier = "";
            }
            /// <summary>
            /// Assigns the same Segment object (segments are reference types), so reversing the
            /// copy's segment also reverses the source's. Normaal is not carried over.
            /// </summary>
            public gootLijnData(gootLijnData data)
            {
                mSegment = data.mSegment;
                mGetekend = data.mGetekend;
                mOverstek = data.mOverstek;
                mIdentifier = data.mIdentifier;
            }
            /// <summary>
            /// Goes through the properties and leaves Normaal unset.
            /// </summary>
            public gootLijnData(DhGeSegment seg, double overstek, string identifier, LijnData getekend)
            {
                this.Segment = seg;
                this.Overstek = overstek;
                this.Identifier = identifier;
                this.Getekend = getekend;
            }
            public DhGeSegment Segment
            {
                get { return mSegment; }
                set { mSegment = value; }
            }
            public LijnData Getekend
            {
                get { return mGetekend; }
                set { mGetekend = value; }
            }
            public double Overstek
            {
                get { return mOverstek; }
                set { mOverstek = value; }
            }
            public string Identifier
            {
                get { return mIdentifier; }
                set { mIdentifier = value; }
            }
            public DhGeRichting Normaal
            {
                get { return mNormaal; }
                set { mNormaal = value; }
            }
        }

        /// <summary>
        /// Builds Randen from a drawing. Placements whose first text value has Doel "goot" are
        /// gutter polylines and all others are ridge polylines. The gutters are chained into one
        /// loop, flattened to the first point's height and oriented to positive area. Each loop
        /// segment then becomes an edge whose profile comes from the nearest ridge points.
        /// </summary>
        public void ReadDhg_old(DhGeGeometrie geo)
        {
            List<DhGePolylijn> gootLijnen = new List<DhGePolylijn> {  };
            List<DhGePolylijn> nokLijnen = new List<DhGePolylijn> {  };

            foreach (DhGeElement e in geo.Model3D)
            {
                if (e is DhGe2DLijnvormigePlaatsing)
                {
                    DhGe2DLijnvormigePlaatsing plaatsing = (e as DhGe2DLijnvormigePlaatsing);
                    if (plaatsing.TekstWaardes[0].Doel == "goot")
                        gootLijnen.Add(plaatsing.Polylijn as DhGePolylijn);
                    else
                        nokLijnen.Add(plaatsing.Polylijn as DhGePolylijn);
                }
            }

            List<DhGeSegment> allSegments = new List<DhGeSegment> {  };
            // With one gutter polyline or none, allSegments stays empty and the method returns
            // below without touching Randen.
            if (gootLijnen.Count > 1)
            {
                DhGePolylijn pl = gootLijnen.First();
                gootLijnen.Remove(pl);
                // The first polyline is reversed before use; the others are flipped as needed to
                // continue from its end.
                pl.DraaiOm();
                allSegments.AddRange(pl.Segmenten);

                // Greedy chaining: each step takes the remaining polyline whose start or end is
                // nearest the current end. The loop order therefore follows from which polyline
                // came first.
                while (gootLijnen.Count > 0)
                {
                    bool dirForward = false;
                    double mindist = double.MaxValue;
                    DhGePolylijn closest = null;
                    DhGePunt eind = pl.GeefEindPunt();
                    foreach (DhGePolylijn tpl in gootLijnen)
                    {
                        DhGePunt start = tpl.GeefStartPunt();
                        double d = eind.Afstand(start);
                        if (d < mindist)
                        {
                            dirForward = true;
                            mindist = d;
                            closest = tpl;
                        }

                        DhGePunt end = tpl.GeefEindPunt();
                        double d2 = eind.Afstand(end);
                        if (d2 < mindist)
                        {
                            dirForward = false;
                            mindist = d2;
                            closest = tpl;
                        }
                    }
                    pl = closest;
                    gootLijnen.Remove(pl);
                    // A polyline matched by its end point is reversed, so it runs onward from the
                    // current end.
                    if (!dirForward)
                    {
                        pl.DraaiOm();
                    }
                    // Any gap, however small, becomes a straight connector, because only exact
                    // equality with 0.0 avoids one.
                    if (mindist != 0.0)
                    {
                        DhGeLijnSegment hs = new DhGeLijnSegment(eind, pl.GeefStartPunt());
                        allSegments.Add(hs);
                    }
                    allSegments.AddRange(pl.Segmenten);
                }
                // Closes the loop back to the first segment's begin unless the two points already
                // coincide.
                DhGePunt lastEnd = pl.GeefEindPunt();
                DhGePunt firstBegin = allSegments.First().BeginPunt;
                if (!firstBegin.Equals(lastEnd))
                {
                    DhGeLijnSegment hs = new DhGeLijnSegment(lastEnd, firstBegin);
                    allSegments.Add(hs);
                }
            }

            if (!allSegments.Any()) return;

            // Every segment end is set to the first begin height, so the outline lies in one
            // horizontal plane at GootHoogte. These assignments change the points of the drawing's
            // own polylines.
            GootHoogte = allSegments.First().BeginPunt.z;
            allSegments.ForEach(c => c.BeginPunt.z = GootHoogte);
            allSegments.ForEach(c => c.EindPunt.z = GootHoogte);

            DhGePolygoon grondvlakDak = new DhGePolygoon {  };
            allSegments.ForEach(c => grondvlakDak.Add(c));
            grondvlakDak.Sluit();
            // Reversing on negative signed area gives the loop a consistent positive orientation
            // before the edges are created.
            if (TekenRichting(grondvlakDak.PolylijnPunten) < 0)
                grondvlakDak.DraaiOm();

            Randen.Clear();

            int zijdenummer = 0;
            foreach (DhGeSegment s in grondvlakDak.Segmenten)
            {
                DhGePunt p1 = s.BeginPunt;
                DhGePunt p2 = s.EindPunt;
                DhGeRichting r1 = s.GeefStartRichting().Genormaliseerd();

                // Straight edges get mAantal 1 and arcs get 6, with the bulge recovered from the
                // arc's middle point.
                DhDakVoetlijn dvl = new DhDakVoetlijn { ZijdeNummer = zijdenummer, BeginPunt = p1, EindPunt = p2, Bulge = 0, mAantal = 1 };
                if (s is DhGeBoogSegment)
                {
                    DhGeBoogSegment a = s as DhGeBoogSegment;
                    dvl.Bulge = DhDakUtils.arcBulge2(p1, p2, a.MiddelPunt);
                    dvl.mAantal = 6;
                }
                List<DhDakZijdeStijl> stijl = new List<DhDakZijdeStijl> {  };

                // Nearest ridge points from both edge ends, in any ridge direction.
                DhGePunt pnp1 = zoekNokPunt(nokLijnen, p1, r1);
                DhGePunt pnp2 = zoekNokPunt(nokLijnen, p2, r1);
                DhGePunt gp1 = null;

                double dist = 0;
                double ang = 0;
                DhGeRichting dir = null;

                // The first face's mLen is the distance from the ridge point to its projection on
                // the edge, and its angle lies between the z axis and the normal of the plane
                // through the edge and the ridge point. For edge (0,0,0)-(1000,0,0) and ridge
                // point (0,2000,2000), the normal is (0,-0.707,0.707), which gives π/4 and a
                // length of about 2828.
                if (nokLijnen.Any() && pnp1 != null)
                {
                    DhGeSegment s1 = new DhGeLijnSegment(p1, p2);
                    dist = s1.Projecteer(pnp1).Afstand(pnp1);
                    dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                    gp1 = new DhGeRichting(p1, p2).Genormaliseerd().UitProduct(dir).Genormaliseerd();
                    ang = Math.Acos(DhGeRichting.ZAs().InProduct(gp1));

                    DhDakZijdeStijl zijdeStjl = new DhDakZijdeStijl
                    {
                        mAng = ang,
                        mLen = dist,
                        mIsZichtbaar = (gp1.z > 0.0),
                        DikteDakPakket = 100,
                        VlakNummer = 1
                    };
                    stijl.Add(zijdeStjl);
                }
                else
                {
                    // Without ridges or a ridge point, the edge gets one flat face as long as the
                    // edge itself.
                    DhDakZijdeStijl zijdeStjl = new DhDakZijdeStijl
                    {
                        mAng = 0,
                        mLen = p1.Afstand(p2),
                        mIsZichtbaar = true,
                        DikteDakPakket = 100,
                        VlakNummer = 1
                    };
                    stijl.Add(zijdeStjl);
                }
                int vlaknummer = 2;
                // Climb from the two ridge points to the next parallel ridge points, adding one
                // face per level with numbers from 2. The climb stops when both ends reach the
                // same point or no point is found. It also stops when the new normal does not
                // point up or equals the first face's normal.
                while (pnp1 != null && pnp2 != null && !pnp1.Equals(pnp2))
                {
                    p1 = pnp1;
                    p2 = pnp2;
                    pnp1 = zoekNokPuntParallel(nokLijnen, p1, r1);
                    pnp2 = zoekNokPuntParallel(nokLijnen, p2, r1);
                    if (pnp1 == null) break;
                    DhGeSegment s1 = new DhGeLijnSegment(p1, p2);
                    dist = s1.Projecteer(pnp1).Afstand(pnp1);
                    dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                    DhGeRichting gp2 = new DhGeRichting(p1, p2).Genormaliseerd().UitProduct(dir).Genormaliseerd();
                    if (!(gp2.z > 0.0) || gp1.Equals(gp2))
                        break;
                    ang = Math.Acos(DhGeRichting.ZAs().InProduct(gp2));

                    DhDakZijdeStijl zijdeStjl2 = new DhDakZijdeStijl
                    {
                        mAng = ang,
                        mLen = dist,
                        mIsZichtbaar = true,
                        DikteDakPakket = 100,
                        VlakNummer = vlaknummer
                    };
                    stijl.Add(zijdeStjl2);
                    vlaknummer++;
                }
                if (stijl == null)
                    dvl.mVorm = this.VlakStijl();
                else
                    dvl.mVorm = stijl;
                Randen.Add(dvl);
                zijdenummer++;
            }
        }

        /// <summary>
        /// Builds Randen from a drawing whose line placements carry Type, Overstek and Identifier
        /// text values. Type "goot" marks gutter polylines and any other value marks ridge
        /// polylines. A ridge lacking a gutter on one side is added to the gutter loop, flattened
        /// to the lowest gutter height. Gaps become bridging edges of type geen. The loop is then
        /// offset, oriented and filtered, and each edge gets its profile.
        /// </summary>
        public void ReadDhg(DhGeGeometrie geo)
        {
            List<DhGePolylijn> nokLijnen = new List<DhGePolylijn> {  };
            List<noklijnData> NokLijnenData = new List<noklijnData> {  };
            List<gootLijnData> GootData = new List<gootLijnData> {  };
            DhGePolylijn pl = null;

            #region Data van dhg-tekening uitlezen
            foreach (DhGeElement e in geo.Model3D)
            {
                if (e is DhGe2DLijnvormigePlaatsing)
                {
                    DhGe2DLijnvormigePlaatsing pl2 = (e as DhGe2DLijnvormigePlaatsing);
                    var attr = pl2.GeefTekstWaarde("Type");
                    var formulestring = pl2.GeefTekstWaarde("Overstek");
                    var identifier = pl2.GeefTekstWaarde("Identifier");
                    double overstek = 0.0;
                    // double.TryParse uses the current culture here, and a value that does not
                    // parse leaves overstek at 0.
                    if (!String.IsNullOrEmpty(formulestring))
                        double.TryParse(formulestring, out overstek);
                    if (attr == "goot")
                    {
                        pl = pl2.Polylijn as DhGePolylijn;
                        // Every gutter segment, line or arc, becomes its own entry carrying the
                        // placement's overhang and identifier.
                        pl.Segmenten.ForEach(seg => GootData.Add(new gootLijnData(seg, overstek, identifier, DhDakObject.gootLijnData.LijnData.goot)));
                    }
                    else
                    {
                        {
                            pl = pl2.Polylijn as DhGePolylijn;
                            nokLijnen.Add(pl);
                            noklijnData prev = null;
                            // The foreach casts each ridge segment to DhGeLijnSegment, so a ridge
                            // polyline containing an arc throws InvalidCastException.
                            foreach (DhGeLijnSegment ls in pl.Segmenten)
                            {
                                // Links the previous record to this segment, forming a chain along
                                // the polyline.
                                if (prev != null) prev.next = ls;

                                noklijnData nieuw = new noklijnData { segment = ls, Overstek = overstek, Identifier = identifier, Getekend = true };
                                NokLijnenData.Add(nieuw);
                                prev = nieuw;
                            }
                        }

                    }
                }
            }
            #endregion

            // Without gutters nothing is built, and Randen keeps its previous contents.
            if (GootData.Count == 0) return;


            // For each ridge segment, finds on each side the gutter points nearest to the ridge's
            // begin and to its end. Only straight gutters roughly parallel to the ridge are
            // considered.
            foreach (noklijnData nl in NokLijnenData)
            {
                DhGeLijnSegment ls = nl.segment;

                DhGePunt p1 = ls.BeginPunt;
                DhGePunt p2 = ls.EindPunt;
                DhGeRichting dir = ls.GeefStartRichting();
                double mindistp1Links = double.MaxValue;
                double mindistp2Links = double.MaxValue;
                double mindistp1Rechs = double.MaxValue;
                double mindistp2Rechs = double.MaxValue;
                DhGeRichting lsdir = ls.GeefStartRichting().Genormaliseerd();
                foreach (gootLijnData gd in GootData)
                {
                    DhGeLijnSegment ls2 = gd.Segment as DhGeLijnSegment;
                    if (ls2 == null) continue;
                    DhGeRichting lsdir2 = ls2.GeefStartRichting().Genormaliseerd();
                    // |cos| of at least 0.9 keeps gutters within about 25.8 degrees of parallel in
                    // either direction; arcs were skipped just above.
                    if (!(Math.Abs(lsdir.InProduct(lsdir2)) < 0.9))
                    {
                        var pnts = ls2.GeefBepalendePunten();
                        foreach (DhGePunt p in pnts)
                        {
                            var v = new DhGeRichting(p1, p);
                            var up = dir.UitProduct(v);
                            // The sign of the cross product's z splits candidates into the two
                            // sides, and a point exactly on the ridge line (z = 0) counts as
                            // right.
                            if (up.z > 0)
                            {
                                //links van nokLijn
                                DhGePunt g = p;
                                double d = g.Afstand(p1);
                                if (d < mindistp1Links)
                                {
                                    mindistp1Links = d;
                                    nl.p1Links = g;
                                    // segLinks takes the segment of whichever end match improved
                                    // last, so it need not be the segment p1Links came from.
                                    nl.segLinks = ls2;
                                }
                                double d2 = g.Afstand(p2);
                                if (d2 < mindistp2Links)
                                {
                                    mindistp2Links = d2;
                                    nl.p2Links = g;
                                    nl.segLinks = ls2;
                                }
                            }
                            else
                            {
                                //rechts van nokLijn
                                DhGePunt g = p;
                                double d = g.Afstand(p1);
                                if (d < mindistp1Rechs)
                                {
                                    mindistp1Rechs = d;
                                    nl.p1Rechts = g;
                                    nl.segRechst = ls2;
                                }
                                double d2 = g.Afstand(p2);
                                if (d2 < mindistp2Rechs)
                                {
                                    mindistp2Rechs = d2;
                                    nl.p2Rechts = g;
                                    nl.segRechst = ls2;
                                }
                            }
                        }
                    }
                }
            }

            List<DhRoofSegmentInputData> roofinp = new List<DhRoofSegmentInputData>();
            List<gootLijnData> GootLijnen2 = new List<gootLijnData>();
            GootData.ForEach(d => GootLijnen2.Add(new gootLijnData(d)));

            // Lowest gutter begin height; it becomes GootHoogte and the height of ridge segments
            // added to the loop.
            double MinZ = GootData.Min(c => c.Segment.BeginPunt.z);

            //Kijken of er een nok gootpunt ontbreekt
            var nokwithoutgoot = NokLijnenData.Where(c => c.segLinks == null || c.segRechst == null).ToList();
            // A ridge missing gutter points on either side contributes a copy of its segment at
            // height MinZ with type nok, so the ridge line itself becomes part of the loop.
            if (nokwithoutgoot?.Count > 0)
            {
                foreach (var item in nokwithoutgoot)
                {
                    DhGeLijnSegment segment = new DhGeLijnSegment(item.segment);
                    segment.BeginPunt.z = MinZ;
                    segment.EindPunt.z = MinZ;
                    GootLijnen2.Add(new gootLijnData { Segment = segment, Overstek = item.Overstek, Identifier = item.Identifier, Getekend = gootLijnData.LijnData.nok });
                }
            }

            // Chains the loop greedily, starting from the first gutter entry: each step picks the
            // nearest remaining segment end that lies ahead of the current segment.
            if (GootLijnen2.Any())
            {
                gootLijnData next = GootLijnen2.First();

                GootLijnen2.Remove(next);
                DhRoofInputData.LijnData Getekend = next.Getekend == gootLijnData.LijnData.goot ? DhRoofInputData.LijnData.goot : DhRoofInputData.LijnData.nok;
                roofinp.Add(new DhRoofSegmentInputData(next.Segment, next.Overstek, Getekend, next.Identifier));

                while (GootLijnen2.Any())
                {
                    bool dirForward = false;
                    double mindist = double.MaxValue;
                    gootLijnData closest = null;
                    DhGePunt start = next.Segment.BeginPunt;
                    DhGePunt eind = next.Segment.EindPunt;
                    DhGeRichting startdir = next.Segment.GeefStartRichting().Genormaliseerd();
                    foreach (gootLijnData tpl in GootLijnen2)
                    {
                        DhGePunt start2 = tpl.Segment.BeginPunt;
                        var dirstart = new DhGeRichting(start, start2).Genormaliseerd();
                        // A candidate whose begin (or, in the next test, end) lies behind the
                        // current segment's start along its direction is ignored, so the chain
                        // only moves forward.
                        var uitProdStart = startdir.InProduct(dirstart);
                        if (uitProdStart > 0)
                        {
                            double dstart = eind.Afstand(start2);
                            if (dstart < mindist)
                            {
                                dirForward = true;
                                mindist = dstart;
                                closest = tpl;
                            }
                        }

                        DhGePunt eind2 = tpl.Segment.EindPunt;
                        var dirend = new DhGeRichting(start, eind2).Genormaliseerd();
                        var uitProdeind = startdir.InProduct(dirend);
                        if (uitProdeind > 0)
                        {
                            double deind = eind.Afstand(eind2);
                            if (deind < mindist)
                            {
                                dirForward = false;
                                mindist = deind;
                                closest = tpl;
                            }
                        }
                    }
                    // With no candidate ahead the chain ends early, and the remaining segments are
                    // left out of the loop.
                    if (closest == null) break;
                    next = closest;
                    GootLijnen2.Remove(closest);
                    if (!dirForward)
                    {
                        // Reversing changes the segment object shared with GootData as well.
                        next.Segment.DraaiOm();
                    }
                    // Any nonzero gap gets a bridging entry of type geen with zero overhang and an
                    // empty identifier.
                    if (mindist != 0.0)
                    {
                        DhGeLijnSegment hs = new DhGeLijnSegment(eind, next.Segment.BeginPunt);
                        roofinp.Add(new DhRoofSegmentInputData(hs, 0, DhRoofInputData.LijnData.geen, ""));
                    }
                    Getekend = next.Getekend == gootLijnData.LijnData.goot ? DhRoofInputData.LijnData.goot : DhRoofInputData.LijnData.nok;
                    roofinp.Add(new DhRoofSegmentInputData(next.Segment, next.Overstek, Getekend, next.Identifier));
                }

                // Adds a closing bridge from the last end back to the first begin when the two
                // differ.
                DhGePunt lastEnd = next.Segment.EindPunt;

                DhGePunt firstBegin = roofinp.First().Segment.BeginPunt;
                if (!firstBegin.Equals(lastEnd))
                {
                    DhGeLijnSegment hs = new DhGeLijnSegment(lastEnd, firstBegin);
                    roofinp.Add(new DhRoofSegmentInputData(hs, 0, DhRoofInputData.LijnData.geen, ""));
                }
            }

            GootHoogte = MinZ;
            List<DhRoofSegmentInputData> grondvlakDak = new List<DhRoofSegmentInputData>();
            // grondvlakDak holds copies of the entries, so replacing entries by index below leaves
            // roofinp unchanged.
            roofinp.ForEach(c => grondvlakDak.Add(new DhRoofSegmentInputData(c)));
            List<double> overstekAfstanden = new List<double> { };
            roofinp.ForEach(c => overstekAfstanden.Add(c.Offset));
            // mGrondvlakDak receives the loop segments at their original heights, before any
            // offset or reversal.
            roofinp.ForEach(c => mGrondvlakDak.Add(c.Segment));

            // multiple is true only when some offset is nonzero and
            // OverstekkenVanafInvoerMeerekenen is set.
            bool multiple = overstekAfstanden.Where(x => x != 0).Count() > 0;
            if (!OverstekkenVanafInvoerMeerekenen)
                multiple = false;

            // Flattened copies at z = 0 feed the offset and the orientation test without
            // disturbing the loop segments.
            DhGePolygoon grondDakTmp = new DhGePolygoon { };
            foreach (DhRoofSegmentInputData item in grondvlakDak)
            {
                DhGeSegment seg = item.Segment.Copy() as DhGeSegment;
                seg.BeginPunt.z = 0;
                seg.EindPunt.z = 0;
                grondDakTmp.Add(seg);
            }
            if (multiple)
            {
                // MaakOffset moves each segment by its own distance about the z axis. The result
                // is lifted back to the height of the first entry's begin. A null result leaves
                // the unshifted segments in place.
                DhGePolylijn maakOp = grondDakTmp.MaakOffset(DhGeRichting.ZAs(), overstekAfstanden);
                if (maakOp != null)
                {
                    maakOp.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, grondvlakDak.First().Segment.BeginPunt.z)));
                    // Entries are replaced by index, so the offset must return one segment per
                    // entry; otherwise a DhException aborts the read.
                    if (maakOp.Segmenten.Count != grondvlakDak.Count)
                        throw new DhException("Aantal segementen komt niet overeen bij bepalen dakvlakken met overstek");

                    for (int i = 0; i < grondvlakDak.Count; i++)
                    {
                        var ds = grondvlakDak[i];
                        grondvlakDak[i] = new DhRoofSegmentInputData(maakOp.Segmenten[i], ds.Offset, ds.WasUserInput, ds.Identifier);
                    }
                }

            }

            // Orientation is judged on the unshifted flattened loop. On negative area both the
            // list order and every segment are reversed, so each begin-to-end direction still
            // follows the loop.
            if (TekenRichting(grondDakTmp.PolylijnPunten) < 0)
            {
                grondvlakDak.Reverse();
                foreach (DhRoofSegmentInputData s in grondvlakDak)
                {
                    s.Segment.DraaiOm();
                }
            }

            // Marks type-geen edges whose horizontal normal is parallel to a neighbour's. Each
            // edge is compared with the one before it, the first with the last. User edges are
            // never marked.
            List<DhRoofSegmentInputData> duplicate = new List<DhRoofSegmentInputData> { };
            DhRoofSegmentInputData previous = grondvlakDak.Last();
            foreach (DhRoofSegmentInputData current in grondvlakDak)
            {
                DhGeSegment previousSeg = previous.Segment;
                DhGeSegment currentSeg = current.Segment;
                DhGeRichting hd = previousSeg.GeefStartRichting();
                DhGeRichting he = currentSeg.GeefStartRichting();
                var previousDir = DhGeRichting.ZAs().UitProduct(hd).Genormaliseerd();
                var currentDir = DhGeRichting.ZAs().UitProduct(he).Genormaliseerd();

                if (DhDakUtils.isParallelTo(previousDir, currentDir))
                {
                    if (current.WasUserInput == DhRoofInputData.LijnData.geen)
                        duplicate.Add(current);
                    if (previous.WasUserInput == DhRoofInputData.LijnData.geen)
                        duplicate.Add(previous);
                }
                previous = current;
            }


            // Distinct removes double entries when a bridge was marked both as current and as
            // previous.
            duplicate = duplicate.Distinct().ToList();

            Randen.Clear();

            int zijdenummer = 0;
            foreach (DhRoofSegmentInputData roofseg in grondvlakDak)
            {
                // Marked bridges are left out and do not take a side number.
                if (duplicate.Contains(roofseg)) continue;
                DhGeSegment s = roofseg.Segment;
                DhGePunt p1 = s.BeginPunt;
                DhGePunt p2 = s.EindPunt;
                DhGeRichting r1 = s.GeefStartRichting().Genormaliseerd();

                DhDakVoetlijn dvl = new DhDakVoetlijn
                {
                    ZijdeNummer = zijdenummer,
                    BeginPunt = p1,
                    EindPunt = p2,
                    Bulge = 0,
                    mAantal = 1,
                    InputData = (DhRoofSegmentInputData)roofseg,
                };
                if (s is DhGeBoogSegment)
                {
                    DhGeBoogSegment a = s as DhGeBoogSegment;
                    dvl.Bulge = DhDakUtils.arcBulge2(p1, p2, a.MiddelPunt);
                    dvl.mAantal = 6;
                }
                bool userInput = roofseg.WasUserInput != DhRoofInputData.LijnData.geen;

                // The overhang is copied only for input edges and only when
                // OverstekkenVanafInvoerMeerekenen is set.
                if (userInput && OverstekkenVanafInvoerMeerekenen) dvl.Overstek = (double)roofseg.Offset;
                List<DhDakZijdeStijl> stijl = new List<DhDakZijdeStijl> {  };
                // The non-short-circuit & evaluates both operands; for these bools the result
                // equals that of &&.
                if (nokLijnen.Any() & userInput)
                {
                    // Starts from the parallel ridge points at each end.
                    DhGePunt pnp1 = zoekNokPuntParallel(nokLijnen, p1, r1);
                    DhGePunt pnp2 = zoekNokPuntParallel(nokLijnen, p2, r1);

                    //zoek twee nokpunten die loodrecht staan op de lijn
                    DhGePunt pnp1Vl = null;
                    DhGePunt pnp2Vl = null;
                    {
                        pnp1Vl = zoekNokPunt(nokLijnen, p1, r1);
                        pnp2Vl = zoekNokPunt(nokLijnen, p2, r1);

                        // If the unrestricted search leads both ends to one and the same ridge
                        // point, that point replaces the parallel candidates. It must not lie on
                        // the negative side of the edge direction (cross z above -1e-4). An edge
                        // rising to a single point therefore still gets a face.
                        if (pnp1Vl != null && pnp2Vl != null && pnp1Vl.Equals(pnp2Vl))
                        {
                            DhGeRichting revl = new DhGeRichting(p1, pnp1Vl);
                            if (s.GeefStartRichting().UitProduct(revl).z > -1e-4)
                            {
                                pnp1 = pnp1Vl;
                                pnp2 = pnp2Vl;
                            }
                        }
                    }

                    // An input edge without ridge points at both ends is dropped from Randen and
                    // does not take a side number.
                    if (pnp1 == null || pnp2 == null)
                        continue;

                    // mLen is the 3D distance from the ridge point to the edge line: for edge
                    // (0,0,0)-(1000,0,0) and ridge point (0,2000,2000) it is about 2828, not the
                    // horizontal 2000.
                    double dist = new DhGeLijnSegment(p1, p2).Projecteer(pnp1).Afstand(pnp1);
                    DhGeRichting dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                    DhGeRichting nor = new DhGeRichting(p1, p2).Genormaliseerd();
                    DhGeRichting gp1 = nor.UitProduct(dir).Genormaliseerd();

                    // Mean endpoint height, taken before the climbing loop reassigns p1 and p2; it
                    // becomes the edge's GootHoogte.
                    var z2 = (p1.z + p2.z) / 2;
                    var gp1x = nor.UitProduct(DhGeRichting.ZAs());
                    // The angle is atan2 of the normal's component along nor × z over its z
                    // component. In the example the normal is (0,-0.707,0.707) and nor × z is
                    // (0,-1,0), so atan2(0.707, 0.707) gives π/4.
                    double ang = Math.Atan2(gp1x.InProduct(gp1), DhGeRichting.ZAs().InProduct(gp1));

                    DhDakZijdeStijl zijdeStjl = new DhDakZijdeStijl
                    {
                        mAng = ang,
                        mLen = dist,
                        mIsZichtbaar = (gp1.z > 0.0),
                        DikteDakPakket = 100,
                        VlakNummer = 1
                    };
                    stijl.Add(zijdeStjl);
                    int vlaknummer = 2;
                    // Climbs while the two ridge points are more than 1 apart; each step moves
                    // both ends to the next parallel ridge points and adds a face numbered from 2.
                    while (pnp1 != null && pnp2 != null && !pnp1.Equals(pnp2) && pnp1.Afstand(pnp2) > 1)
                    {
                        p1 = pnp1;
                        p2 = pnp2;
                        pnp1 = zoekNokPuntParallel(nokLijnen, p1, r1);
                        pnp2 = zoekNokPuntParallel(nokLijnen, p2, r1);
                        // Stops when a next point is missing or lower than the current one, when
                        // the step is shorter than 1, when the new normal does not point up, or
                        // when it equals the first face's normal.
                        if (pnp1 == null || pnp2 == null || pnp1.z < p1.z || pnp2.z < p2.z) break;
                        DhGeSegment s1 = new DhGeLijnSegment(p1, p2);
                        dist = s1.Projecteer(pnp1).Afstand(pnp1);
                        if (dist < 1) break;
                        dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                        DhGeRichting gp2 = nor.UitProduct(dir).Genormaliseerd();
                        if (!(gp2.z > 0.0) || gp1.Equals(gp2))
                            break;
                        // Later faces use the unsigned acos angle instead of the atan2 form of the
                        // first face.
                        ang = Math.Acos(DhGeRichting.ZAs().InProduct(gp2));
                        // A near-zero angle is replaced by GradNaarRad(0.01), so a climbed face
                        // never gets an angle of exactly zero.
                        if (DhDakUtils.isAlmostZero(ang))
                        {
                            ang = DhGeRichting.GradNaarRad(0.01);
                        }
                        DhDakZijdeStijl zijdeStjl2 = new DhDakZijdeStijl
                        {
                            mAng = ang,
                            mLen = dist,
                            mIsZichtbaar = true,
                            DikteDakPakket = 100,
                            VlakNummer = vlaknummer
                        };
                        stijl.Add(zijdeStjl2);
                        vlaknummer++;
                    }
                    if (stijl == null)
                        dvl.mVorm = this.VlakStijl();
                    else
                        dvl.mVorm = stijl;

                    dvl.GootHoogte = z2;
                }
                else
                {
                    // Bridges, and input edges when no ridges exist, become gable edges.
                    dvl.mVorm = this.VlakStijlKop();
                    dvl.Kopgevel = true;

                }
                Randen.Add(dvl);
                zijdenummer++;

            }

            // Without any ridges, the first edge is turned from a gable into one face of length
            // DhDakUtils.grootGetal with angle 0 and VlakNummer 2. Randen[0] needs at least one
            // edge to remain after filtering.
            if (nokLijnen.Count == 0)
            {
                List<DhDakZijdeStijl> stjl = new List<DhDakZijdeStijl> { };
                DhDakZijdeStijl zs = new DhDakZijdeStijl { mAng = 0, mLen = DhDakUtils.grootGetal, mIsZichtbaar = true, DikteDakPakket = 100, VlakNummer = 2 };
                stjl.Add(zs);
                DhDakVoetlijn dv = Randen[0];
                dv.Kopgevel = false;
                dv.mVorm = stjl;
            }

        }

        /// <summary>
        /// Reads roof faces from XML. Each child of a roofStructures element yields one list of
        /// DakvlakData, with plane normal (a, b, c), offset, boundary segments and optional lowest
        /// and highest lines. parcelPolygon and buildingPolygon are recognised but not read. Point
        /// coordinates are multiplied by 1000.
        /// </summary>
        public static List<List<DakvlakData>> ReadDhg(XmlDocument xDoc)
        {
            NumberStyles style = NumberStyles.Float;
            CultureInfo culture = CultureInfo.InvariantCulture;
            // Accepts either decimal separator by turning commas into periods and parsing with the
            // invariant culture; a value that still fails to parse becomes 0.
            DhGePunt GeefPunt(string xx, string yy, string zz, int eenheid)
            {
                xx = xx.Replace(',', '.');
                yy = yy.Replace(',', '.');
                zz = zz.Replace(',', '.');
                double.TryParse(xx, style, culture, out var x);
                double.TryParse(yy, style, culture, out var y);
                double.TryParse(zz, style, culture, out var z);
                return new DhGePunt(x * eenheid, y * eenheid, z * eenheid);
            }

            DhGeRichting GeefRichting(string xx, string yy, string zz)
            {
                xx = xx.Replace(',', '.');
                yy = yy.Replace(',', '.');
                zz = zz.Replace(',', '.');
                double.TryParse(xx, style, culture, out var x);
                double.TryParse(yy, style, culture, out var y);
                double.TryParse(zz, style, culture, out var z);
                return new DhGeRichting(x, y, z);
            }
            List<List<DakvlakData>> dormerList = new List<List<DakvlakData>> { };
            try
            {
                foreach (XmlNode node in xDoc.DocumentElement.ChildNodes)
                {
                    if (node.Name == "parcelPolygon")
                    {
                    }
                    else if (node.Name == "buildingPolygon")
                    {
                    }
                    else if (node.Name == "roofStructures")
                    {
                        foreach (XmlNode node2 in node)
                        {
                            // The list is added before its faces are read, so a structure whose
                            // faces all fail still appears as an empty list.
                            List<DakvlakData> dormer = new List<DakvlakData> { };
                            dormerList.Add(dormer);
                            foreach (XmlNode dNode in node2)
                            {
                                try
                                {
                                    // Nodes without child nodes are skipped.
                                    if (dNode.ChildNodes.Count == 0) continue;
                                    // The id attribute is optional; without it Id is null.
                                    var id = dNode.Attributes["id"]?.InnerText;

                                    // a, b, c and offset are required: a missing one makes the
                                    // indexer return null, and the exception from InnerText ends
                                    // this face before it is added.
                                    string ac = dNode["a"].InnerText;
                                    string bc = dNode["b"].InnerText;
                                    string cc = dNode["c"].InnerText;
                                    string d = dNode["offset"].InnerText;

                                    double distToOrigin;
                                    // An unparsable offset leaves Dist at 0; unlike the point
                                    // values, commas are not converted here.
                                    double.TryParse(d, style, culture, out distToOrigin);


                                    // The face is added before its lines are read, so a later
                                    // failure leaves it in the list with the lines read so far.
                                    DakvlakData dakVlakData = new DakvlakData { Id = id, Normaal = GeefRichting(ac, bc, cc), Dist = distToOrigin };
                                    dormer.Add(dakVlakData);
                                    var boundaryPolygon = dNode["boundaryPolygon"];
                                    if (boundaryPolygon != null)
                                    {
                                        foreach (XmlNode bp in boundaryPolygon)
                                        {
                                            // Coordinates within a point are comma-separated, so a
                                            // comma there cannot act as decimal separator; fewer
                                            // than three parts throws and ends the face.
                                            string[] ssPunt = bp["startPoint"].InnerText.Split(new char[] { ',' });
                                            DhGePunt ssP = GeefPunt(ssPunt[0], ssPunt[1], ssPunt[2], 1000);
                                            string[] seP = bp["endPoint"].InnerText.Split(new char[] { ',' });
                                            DhGePunt seEP = GeefPunt(seP[0], seP[1], seP[2], 1000);
                                            DhGeLijnSegment bound = new DhGeLijnSegment(ssP, seEP);
                                            dakVlakData.Boundary.Add(bound);
                                        }
                                    }

                                    var lustLines = dNode["lowestLines"];
                                    if (lustLines != null)
                                    {
                                        foreach (XmlNode bp in lustLines)
                                        {
                                            // Only lineSegment and boundaryLine children count;
                                            // with several of them, the last one read becomes
                                            // LowestLine.
                                            if (bp.Name == "lineSegment" || bp.Name == "boundaryLine")
                                            {
                                                string[] ssPunt = bp["startPoint"].InnerText.Split(new char[] { ',' });
                                                DhGePunt ssP = GeefPunt(ssPunt[0], ssPunt[1], ssPunt[2], 1000);
                                                string[] seP = bp["endPoint"].InnerText.Split(new char[] { ',' });
                                                DhGePunt seEP = GeefPunt(seP[0], seP[1], seP[2], 1000);
                                                dakVlakData.LowestLine = new DhGeLijnSegment(ssP, seEP);
                                            }
                                        }
                                    }

                                    var bustLines = dNode["highestLines"];
                                    if (bustLines != null)
                                    {
                                        foreach (XmlNode bp in bustLines)
                                        {
                                            // As for the lowest line, the last matching child
                                            // becomes HighestLine.
                                            if (bp.Name == "lineSegment" || bp.Name == "boundaryLine")
                                            {
                                                string[] ssPunt = bp["startPoint"].InnerText.Split(new char[] { ',' });
                                                DhGePunt ssP = GeefPunt(ssPunt[0], ssPunt[1], ssPunt[2], 1000);
                                                string[] seP = bp["endPoint"].InnerText.Split(new char[] { ',' });
                                                DhGePunt seEP = GeefPunt(seP[0], seP[1], seP[2], 1000);
                                                dakVlakData.HighestLine = new DhGeLijnSegment(ssP, seEP);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A face that throws is abandoned, and reading continues with
                                    // the next face.
                                    ex.ToString();
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception exc)
            {
                // A failure outside the per-face handling ends the read, and the lists gathered so
                // far are returned.
                exc.ToString();
            }
            return dormerList;

        }


        /// <summary>
        /// Opslaan van een dakobject in het xml-formaat 
        /// </summary>
        /// <param name="ParentNode">De XmlNode waarvan het dakobject een onderdeel wordt</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Writes version 1 with the scalar settings as attributes and one child per edge under
            // Dakvoetlijnen; XmlRead reads back the same attribute names.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, "DhDakObject");
            DhXml.XmlWriteVersion(Node, 1);
            DhXml.XmlWriteAttribute(Node, "Goothoogte", mGoothoogte);
            DhXml.XmlWriteAttribute(Node, "Nokhoogte", mNokhoogte);
            DhXml.XmlWriteAttribute(Node, "Overstek", mOverstek);
            DhXml.XmlWriteAttribute(Node, "Dakhoek", mDakhoek);
            DhXml.XmlWriteAttribute(Node, "PlaatsingsHoogte", mPlaatsingsHoogte);
            DhXml.XmlWriteAttribute(Node, "DikteDakPakket", DikteDakPakket);
            // Storing the flag bits keeps HoekGezet and NokHoogteGezet meaningful after reloading.
            DhXml.XmlWriteAttribute(Node, "Vlaggen", (int)mFlag);

            XmlElement ded = DhXml.XmlCreateElement(Node, "Dakvoetlijnen");

            foreach (DhDakVoetlijn dvl in Randen)
            {
                dvl.XmlWrite(ded);
            }
        }

        /// <summary>
        /// Opbrengen van wat informatie in het object.
        /// </summary>
        /// <param name="Node">De XmlNode waarvan het dakobject een onderdeel wordt</param>
        public override void XmlRead(XmlNode Node)
        {
            // Reads nodes of version 1 or later. The scalar fields are overwritten first, and
            // Randen is replaced only after every edge has been read, so a failing edge leaves the
            // old edge list in place.
            XmlElement ne = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(ne, 1, "DhDakObject") >= 1)
            {
                mGoothoogte = DhXml.XmlReadDouble(ne, "Goothoogte", "DhDakObject");
                mNokhoogte = DhXml.XmlReadDouble(ne, "Nokhoogte", "DhDakObject");
                mOverstek = DhXml.XmlReadDouble(ne, "Overstek", "DhDakObject");
                mDakhoek = DhXml.XmlReadDouble(ne, "Dakhoek", "DhDakObject");
                mPlaatsingsHoogte = DhXml.XmlReadDouble(ne, "PlaatsingsHoogte", "DhDakObject");
                DikteDakPakket = DhXml.XmlReadDouble(ne, "DikteDakPakket", "DhDakObject");
                mFlag = (DataFlags)DhXml.XmlReadInt(ne, "Vlaggen", "DhDakObject");

                List<DhDakVoetlijn> randen = new List<DhDakVoetlijn>();
                foreach (XmlNode n in DhXml.XmlGetElement(ne, "Dakvoetlijnen", "DhDakObject").ChildNodes)
                {
                    DhDakVoetlijn voetlijn = new DhDakVoetlijn();
                    voetlijn.XmlRead(n);
                    // Each edge gets this roof as its Ouder.
                    voetlijn.Ouder = this;
                    randen.Add(voetlijn);
                }
                Randen = randen;
            }
        }

        /// <summary>
        /// Builds Randen from one list of roof faces as produced by ReadDhg(XmlDocument).
        /// Near-horizontal faces supply ridge lines and the others supply gutter lines and normals.
        /// Gutters are chained into a loop: small gaps are closed by extending neighbouring
        /// segments to meet, large gaps by bridges. Each edge with a face identifier gets a face
        /// from that normal, plus ridge-based faces where ridge points are found.
        /// </summary>
        public void maakDakVan(List<DakvlakData> dak1)
        {
            List<DhGePolylijn> nokLijnen = new List<DhGePolylijn> { };
            List<noklijnData> NokLijnenData = new List<noklijnData> { };
            List<gootLijnData> GootData = new List<gootLijnData> { };


            foreach (DakvlakData dakv in dak1)
            {
                // For a unit normal, z above 0.98 means the face is within about 11.5 degrees of
                // horizontal. Such a face is a ridge source only when the list has more than one
                // face; a single face is always used as a gutter.
                if (dakv.Normaal.z > 0.98 && dak1.Count > 1)
                {
                    if (dakv.HighestLine == null)
                    {
                        // Without a HighestLine, the boundary segment whose GeefTussenPunt is
                        // highest is chosen, the first one on ties; an empty Boundary makes Max
                        // throw.
                        var high = dakv.Boundary.Max(c => c.GeefTussenPunt().z);
                        dakv.HighestLine = dakv.Boundary.FirstOrDefault(c => c.GeefTussenPunt().z.Equals(high));
                    }

                    var data = new noklijnData
                    {
                        Getekend = true,
                        Identifier = dakv.Id,
                        Overstek = 0,
                        segment = dakv.HighestLine,

                    };
                    NokLijnenData.Add(data);
                    var gp = new DhGePolylijn(dakv.HighestLine);
                    nokLijnen.Add(gp);
                    //Gedubbelde lijn voor rechterdakvlak
                    var com1 = dakv.HighestLine.GeefTussenPunt();
                    // The second ridge entry is the boundary segment whose GeefTussenPunt lies
                    // farthest from the highest line's, found by exact equality with the maximum.
                    var grootsteAfstand = dakv.Boundary.Max(c => com1.Afstand(c.GeefTussenPunt()));
                    var boundo2 = dakv.Boundary.Find(c => com1.Afstand(c.GeefTussenPunt()) == grootsteAfstand);
                    var data2 = new noklijnData
                    {
                        Getekend = true,
                        Identifier = dakv.Id,
                        Overstek = 0,
                        segment = boundo2,
                    };
                    NokLijnenData.Add(data2);
                    var gp2 = new DhGePolylijn(boundo2);
                    nokLijnen.Add(gp2);
                }
            }

            foreach (DakvlakData dakv in dak1)
            {
                // The faces not taken as ridge sources become gutters. A missing LowestLine is
                // replaced by the lowest boundary segment, and the normal is kept for the later
                // face angle.
                if (dakv.Normaal.z <= 0.98 || dak1.Count <= 1)
                {
                    if (dakv.LowestLine == null)
                    {
                        var low = dakv.Boundary.Min(c => c.GeefTussenPunt().z);
                        dakv.LowestLine = dakv.Boundary.FirstOrDefault(c => c.GeefTussenPunt().z.Equals(low));
                    }
                    var data = new gootLijnData
                    {
                        Getekend = gootLijnData.LijnData.goot,
                        Identifier = dakv.Id,
                        Overstek = 0,
                        Segment = dakv.LowestLine,
                        Normaal = dakv.Normaal,
                    };
                    GootData.Add(data);
                }
            }


            foreach (noklijnData nl in NokLijnenData)
            {
                DhGeLijnSegment ls = nl.segment;

                DhGePunt p1 = ls.BeginPunt;
                DhGePunt p2 = ls.EindPunt;
                DhGeRichting dir = ls.GeefStartRichting();
                double mindistp1Links = double.MaxValue;
                double mindistp2Links = double.MaxValue;
                double mindistp1Rechs = double.MaxValue;
                double mindistp2Rechs = double.MaxValue;
                DhGeRichting lsdir = ls.GeefStartRichting().Genormaliseerd();

                //  Tolerantie 
                foreach (gootLijnData gd in GootData)
                {
                    DhGeLijnSegment ls2 = gd.Segment as DhGeLijnSegment;
                    DhGeRichting lsdir2 = ls2.GeefStartRichting().Genormaliseerd();
                    // |cos| of at least 0.8 keeps gutters within about 36.9 degrees of parallel, a
                    // wider range than the 0.9 used in ReadDhg.
                    if (!(Math.Abs(lsdir.InProduct(lsdir2)) < 0.8))
                    {
                        var pnts = ls2.GeefBepalendePunten();
                        foreach (DhGePunt p in pnts)
                        {
                            var v = new DhGeRichting(p1, p);
                            var up = dir.UitProduct(v);
                            if (up.z > 0)
                            {
                                //links van nokLijn
                                DhGePunt g = p;
                                double d = g.Afstand(p1);
                                if (d < mindistp1Links)
                                {
                                    mindistp1Links = d;
                                    nl.p1Links = g;
                                    nl.segLinks = ls2;
                                }
                                double d2 = g.Afstand(p2);
                                if (d2 < mindistp2Links)
                                {
                                    mindistp2Links = d2;
                                    nl.p2Links = g;
                                    nl.segLinks = ls2;
                                }
                            }
                            else
                            {
                                //rechts van nokLijn
                                DhGePunt g = p;
                                double d = g.Afstand(p1);
                                if (d < mindistp1Rechs)
                                {
                                    mindistp1Rechs = d;
                                    nl.p1Rechts = g;
                                    nl.segRechst = ls2;
                                }
                                double d2 = g.Afstand(p2);
                                if (d2 < mindistp2Rechs)
                                {
                                    mindistp2Rechs = d2;
                                    nl.p2Rechts = g;
                                    nl.segRechst = ls2;
                                }
                            }
                        }
                    }
                }
            }

            List<DhRoofSegmentInputData> roofinp = new List<DhRoofSegmentInputData>();
            List<gootLijnData> GootLijnen2 = new List<gootLijnData>();
            GootData.ForEach(d => GootLijnen2.Add(new gootLijnData(d)));

            // Min throws InvalidOperationException when GootData is empty, which happens when
            // every face of a multi-face list is near-horizontal.
            double MinZ = GootData.Min(c => c.Segment.BeginPunt.z);

            if (GootLijnen2.Any())
            {
                gootLijnData next = GootLijnen2.First();

                GootLijnen2.Remove(next);
                DhRoofInputData.LijnData Getekend = next.Getekend == gootLijnData.LijnData.goot
                    ? DhRoofInputData.LijnData.goot
                    : DhRoofInputData.LijnData.nok;
                roofinp.Add(new DhRoofSegmentInputData(next.Segment, next.Overstek, Getekend, next.Identifier));

                while (GootLijnen2.Any())
                {
                    bool dirForward = false;
                    double mindist = double.MaxValue;
                    gootLijnData closest = null;
                    DhGePunt start = next.Segment.BeginPunt;
                    DhGePunt eind = next.Segment.EindPunt;
                    DhGeRichting startdir = next.Segment.GeefStartRichting().Genormaliseerd();
                    foreach (gootLijnData tpl in GootLijnen2)
                    {
                        DhGePunt start2 = tpl.Segment.BeginPunt;
                        var dirstart = new DhGeRichting(start, start2).Genormaliseerd();
                        var uitProdStart = startdir.InProduct(dirstart);
                        if (uitProdStart > 0)
                        {
                            double dstart = eind.Afstand(start2);
                            if (dstart < mindist)
                            {
                                dirForward = true;
                                mindist = dstart;
                                closest = tpl;
                            }
                        }

                        DhGePunt eind2 = tpl.Segment.EindPunt;
                        var dirend = new DhGeRichting(start, eind2).Genormaliseerd();
                        var uitProdeind = startdir.InProduct(dirend);
                        if (uitProdeind > 0)
                        {
                            double deind = eind.Afstand(eind2);
                            if (deind < mindist)
                            {
                                dirForward = false;
                                mindist = deind;
                                closest = tpl;
                            }
                        }
                    }
                    if (closest == null) break;
                    next = closest;
                    GootLijnen2.Remove(closest);
                    if (!dirForward)
                    {
                        next.Segment.DraaiOm();
                    }

                    //Overbrugging maken als gootlijnen niet aansluiten
                    if (mindist > 0 && mindist < 1000)
                    {
                        //Hieronder alleen met z=0 langs z-as werken !!!
                        var lastseg = roofinp.Last().Segment;
                        var nextseg = (closest).Segment;
                        var dirnom = nextseg.GeefStartRichting().Genormaliseerd();
                        // Gaps below 1000 are closed by trimming or extending both segments. The
                        // last segment's end moves to where its line meets the vertical plane
                        // through the next segment. The next segment's begin moves to where its
                        // line meets the vertical plane through the last one. A move needs exactly
                        // one intersection, so parallel neighbours keep their gap. The segments
                        // are changed in place, including the one already in roofinp.
                        var edge = new DhGeBasisVlakPlat(DhGeRichting.ZAs().UitProduct(dirnom), nextseg.BeginPunt);
                        var snijpnten = lastseg.SnijOneindig(edge);
                        if (snijpnten.Count == 1)
                        {
                            var snijpnt = snijpnten[0];
                            lastseg.EindPunt = snijpnt;
                        }

                        dirnom = lastseg.GeefStartRichting().Genormaliseerd();
                        var edge2 = new DhGeBasisVlakPlat(DhGeRichting.ZAs().UitProduct(dirnom), lastseg.BeginPunt);
                        snijpnten = nextseg.SnijOneindig(edge2);
                        if (snijpnten.Count == 1)
                        {
                            var snijpnt = snijpnten[0];
                            nextseg.BeginPunt = snijpnt;
                        }
                    }
                    else if (mindist > 1000)
                    {
                        // Gaps above 1000 get a bridging entry of type geen; a gap of exactly 1000
                        // is left as it is.
                        DhGeLijnSegment hs = new DhGeLijnSegment(eind, next.Segment.BeginPunt);
                        roofinp.Add(new DhRoofSegmentInputData(hs, 0, DhRoofInputData.LijnData.geen, ""));
                    }
                    Getekend = next.Getekend == gootLijnData.LijnData.goot ? DhRoofInputData.LijnData.goot : DhRoofInputData.LijnData.nok;
                    roofinp.Add(new DhRoofSegmentInputData(next.Segment, next.Overstek, Getekend, next.Identifier));
                }

                DhGePunt lastEnd = next.Segment.EindPunt;

                DhGePunt firstBegin = roofinp.First().Segment.BeginPunt;
                if (!firstBegin.Equals(lastEnd) && !firstBegin.Equals(lastEnd))
                {
                    var len = new DhGeRichting(lastEnd, firstBegin).Lengte();
                    // The closing gap between the last end and the first begin follows the same
                    // rule: below 1000 both segments are trimmed or extended to meet, and above
                    // 1000 a bridge is added.
                    if (len > 0 && len < 1000)// als ze niet aansluiten ...
                    {
                        //Hieronder alleen met z=0 langs z-as werken !!!
                        var lastseg = next.Segment;
                        var nextseg = roofinp.First().Segment;
                        var nexst = nextseg.GeefStartRichting().Genormaliseerd();
                        var edge = new DhGeBasisVlakPlat(DhGeRichting.ZAs().UitProduct(nexst), nextseg.BeginPunt);
                        var snijpnten = lastseg.SnijOneindig(edge);
                        if (snijpnten.Count == 1)
                        {
                            var snijpnt = snijpnten[0];
                            lastseg.EindPunt = snijpnt;
                        }

                        var lt = lastseg.GeefStartRichting().Genormaliseerd();
                        var edge2 = new DhGeBasisVlakPlat(DhGeRichting.ZAs().UitProduct(lt), lastseg.BeginPunt);
                        snijpnten = nextseg.SnijOneindig(edge2);
                        if (snijpnten.Count == 1)
                        {
                            var snijpnt = snijpnten[0];
                            nextseg.BeginPunt = snijpnt;
                        }

                    }
                    else if (len > 1000)
                    {
                        DhGeLijnSegment hs = new DhGeLijnSegment(lastEnd, firstBegin);
                        roofinp.Add(new DhRoofSegmentInputData(hs, 0, DhRoofInputData.LijnData.geen, ""));

                    }
                }
            }

            GootHoogte = MinZ;

            List<double> overstekAfstanden = new List<double> { };
            List<DhRoofSegmentInputData> gInp = new List<DhRoofSegmentInputData> { };

            // voor elke dak lijn
            foreach (DhRoofSegmentInputData item in roofinp)
            {
                // Each entry is copied, and entries with an identifier take the normal of the
                // first gutter with that identifier, flipped to point upward. Identifiers in
                // roofinp either come from GootData or are empty, so Find finds a match.
                DhRoofSegmentInputData gootZijde2 = new DhRoofSegmentInputData(item);
                if (item.Identifier != "")
                {
                    var bijbehorendeGoot = GootData.Find(c => c.Identifier == item.Identifier);
                    // aanpassing van de normaalvector
                    gootZijde2.Normaal = bijbehorendeGoot.Normaal;
                    if (gootZijde2.Normaal.z < 0) gootZijde2.Normaal *= -1;
                }
                gInp.Add(gootZijde2);
                overstekAfstanden.Add(item.Offset);
            }

            // mGrondvlakDak receives copies flattened to z = 0, taken before any offset or
            // reversal.
            for (int i = 0; i < roofinp.Count; i++)
            {
                DhGeSegment seg = roofinp[i].Segment.Copy() as DhGeSegment;
                seg.BeginPunt.z = 0;
                seg.EindPunt.z = 0;
                mGrondvlakDak.Add(seg);
            }

            // Here multiple depends on the offsets alone; OverstekkenVanafInvoerMeerekenen is not
            // consulted.
            bool multiple = overstekAfstanden.Where(x => x != 0).Count() > 0;

            DhGePolygoon grondDakTmp = new DhGePolygoon { };
            foreach (DhRoofSegmentInputData item in gInp)
            {
                DhGeSegment seg = item.Segment.Copy() as DhGeSegment;
                seg.BeginPunt.z = 0;
                seg.EindPunt.z = 0;
                grondDakTmp.Add(seg);
            }
            if (multiple)
            {
                DhGePolylijn maakOp = grondDakTmp.MaakOffset(DhGeRichting.ZAs(), overstekAfstanden);

                if (maakOp != null)
                {
                    maakOp.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, gInp.First().Segment.BeginPunt.z)));
                    if (maakOp.Segmenten.Count != gInp.Count)
                        throw new DhException("Aantal segementen komt niet overeen bij bepalen dakvlakken met overstek");

                    for (int i = 0; i < gInp.Count; i++)
                    {
                        var ds = gInp[i];
                        gInp[i] = new DhRoofSegmentInputData(maakOp.Segmenten[i], ds.Offset, ds.WasUserInput, ds.Identifier);
                    }
                }

            }

            // On negative area of the flattened loop, the list order and each segment are
            // reversed, as in ReadDhg.
            if (TekenRichting(grondDakTmp.PolylijnPunten) < 0)
            {
                gInp.Reverse();
                foreach (DhRoofSegmentInputData s in gInp)
                {
                    s.Segment.DraaiOm();
                }
            }

            // As in ReadDhg, type-geen edges parallel to a neighbour are marked and later skipped.
            List<DhRoofSegmentInputData> duplicate = new List<DhRoofSegmentInputData> { };
            DhRoofSegmentInputData previous = gInp.Last();
            foreach (DhRoofSegmentInputData current in gInp)
            {
                DhGeSegment previousSeg = previous.Segment;
                DhGeSegment currentSeg = current.Segment;
                DhGeRichting hd = previousSeg.GeefStartRichting();
                DhGeRichting he = currentSeg.GeefStartRichting();
                var previousDir = DhGeRichting.ZAs().UitProduct(hd).Genormaliseerd();
                var currentDir = DhGeRichting.ZAs().UitProduct(he).Genormaliseerd();

                if (DhDakUtils.isParallelTo(previousDir, currentDir))
                {
                    if (current.WasUserInput == DhRoofInputData.LijnData.geen)
                        duplicate.Add(current);
                    if (previous.WasUserInput == DhRoofInputData.LijnData.geen)
                        duplicate.Add(previous);
                }
                previous = current;
            }


            duplicate = duplicate.Distinct().ToList();

            Randen.Clear();

            int zijdenummer = 0;
            foreach (DhRoofSegmentInputData roofseg in gInp)
            {
                if (duplicate.Contains(roofseg)) continue;
                DhGeSegment s = roofseg.Segment;
                DhGePunt p1 = s.BeginPunt;
                DhGePunt p2 = s.EindPunt;
                DhGeRichting r1 = s.GeefStartRichting().Genormaliseerd();

                // Edges without a face identifier, which are the bridges, are marked as gable from
                // the start.
                DhDakVoetlijn dvl = new DhDakVoetlijn
                {
                    ZijdeNummer = zijdenummer,
                    BeginPunt = p1,
                    EindPunt = p2,
                    Bulge = 0,
                    mAantal = 1,
                    InputData = (DhRoofSegmentInputData)roofseg,
                    Kopgevel = roofseg.Identifier == ""
                };
                if (s is DhGeBoogSegment)
                {
                    DhGeBoogSegment a = s as DhGeBoogSegment;
                    dvl.Bulge = DhDakUtils.arcBulge2(p1, p2, a.MiddelPunt);
                    dvl.mAantal = 6;
                }
                // Only edges whose input type is not geen get an overhang and ridge-based slope
                // styles. Bridges and closing edges do not.
                bool userInput = roofseg.WasUserInput != DhRoofInputData.LijnData.geen;

                // The overhang is copied for every input edge, whatever
                // OverstekkenVanafInvoerMeerekenen holds.
                if (userInput) dvl.Overstek = (double)roofseg.Offset;
                List<DhDakZijdeStijl> stijl = new List<DhDakZijdeStijl> { };
                // Same ridge climb as in ReadDhg. An input edge without ridge points at both ends
                // is dropped from Randen by the continue, even if it has a face normal.
                if (nokLijnen.Any() & userInput)
                {
                    DhGePunt pnp1 = zoekNokPuntParallel(nokLijnen, p1, r1);
                    DhGePunt pnp2 = zoekNokPuntParallel(nokLijnen, p2, r1);

                    //zoek twee nokpunten die loodrecht staan op de lijn
                    DhGePunt pnp1Vl = null;
                    DhGePunt pnp2Vl = null;
                    {

                        pnp1Vl = zoekNokPunt(nokLijnen, p1, r1);
                        pnp2Vl = zoekNokPunt(nokLijnen, p2, r1);

                        if (pnp1Vl != null && pnp2Vl != null && pnp1Vl.Equals(pnp2Vl))
                        {
                            DhGeRichting revl = new DhGeRichting(p1, pnp1Vl);
                            if (s.GeefStartRichting().UitProduct(revl).z > -1e-4)
                            {
                                pnp1 = pnp1Vl;
                                pnp2 = pnp2Vl;
                            }
                        }
                    }

                    if (pnp1 == null || pnp2 == null)
                        continue;

                    double dist = new DhGeLijnSegment(p1, p2).Projecteer(pnp1).Afstand(pnp1);
                    DhGeRichting dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                    DhGeRichting nor = new DhGeRichting(p1, p2).Genormaliseerd();
                    DhGeRichting gp1 = nor.UitProduct(dir).Genormaliseerd();

                    var z2 = (p1.z + p2.z) / 2;
                    var gp1x = nor.UitProduct(DhGeRichting.ZAs());
                    double ang = Math.Atan2(gp1x.InProduct(gp1), DhGeRichting.ZAs().InProduct(gp1));
                    DhDakZijdeStijl zijdeStjl = new DhDakZijdeStijl
                    {
                        mAng = ang,
                        mLen = dist,
                        mIsZichtbaar = (gp1.z > 0.0),
                        DikteDakPakket = 100,
                        VlakNummer = 1
                    };
                    stijl.Add(zijdeStjl);
                    int vlaknummer = 2;
                    while (pnp1 != null && pnp2 != null && !pnp1.Equals(pnp2) && pnp1.Afstand(pnp2) > 1)
                    {
                        p1 = pnp1;
                        p2 = pnp2;
                        pnp1 = zoekNokPuntParallel(nokLijnen, p1, r1);
                        pnp2 = zoekNokPuntParallel(nokLijnen, p2, r1);
                        pnp1Vl = null;
                        pnp2Vl = null;
                        if (pnp1 == null || pnp2 == null || pnp1.z < p1.z || pnp2.z < p2.z) break;
                        DhGeSegment s1 = new DhGeLijnSegment(p1, p2);
                        dist = s1.Projecteer(pnp1).Afstand(pnp1);
                        if (dist < 1) break;
                        dir = new DhGeRichting(p1, pnp1).Genormaliseerd();
                        DhGeRichting gp2 = nor.UitProduct(dir).Genormaliseerd();
                        if (!(gp2.z > 0.0) || gp1.Equals(gp2))
                            break;
                        ang = Math.Acos(DhGeRichting.ZAs().InProduct(gp2));
                        if (DhDakUtils.isAlmostZero(ang))
                        {
                            ang = DhGeRichting.GradNaarRad(0.01);
                        }
                        DhDakZijdeStijl zijdeStjl2 = new DhDakZijdeStijl
                        {
                            mAng = ang,
                            mLen = dist,
                            mIsZichtbaar = true,
                            DikteDakPakket = 100,
                            VlakNummer = vlaknummer
                        };
                        stijl.Add(zijdeStjl2);
                        vlaknummer++;
                    }
                    if (stijl == null)
                        dvl.mVorm = this.VlakStijl();
                    else
                        dvl.mVorm = stijl;

                    dvl.GootHoogte = z2;
                }
                // Every edge with a face identifier gets one more face from its stored normal. The
                // face is appended after any ridge faces, with fixed length 1000 and VlakNummer 1,
                // and GootHoogte becomes the endpoint mean.
                if (roofseg.Identifier != "")
                {
                    DhGeRichting nor = new DhGeRichting(p1, p2).Genormaliseerd().UitProduct(DhGeRichting.ZAs());
                    DhGeRichting nog = roofseg.Normaal;

                    var z2 = (p1.z + p2.z) / 2;
                    var gp1x = nor.InProduct(nog);
                    // The angle is atan2 of the normal's component along the horizontal edge
                    // perpendicular over its z component. An edge along +x gives nor (0,-1,0), and
                    // normal (0,-0.6,0.8) yields atan2(0.6, 0.8) ≈ 0.6435 rad (36.87 degrees).
                    double ang = Math.Atan2(gp1x, DhGeRichting.ZAs().InProduct(nog));
                    DhDakZijdeStijl zijdeStjl = new DhDakZijdeStijl
                    {
                        mAng = ang,
                        mLen = 1000,
                        mIsZichtbaar = nog.z > 0.0,
                        DikteDakPakket = 100,
                        VlakNummer = 1
                    };
                    stijl.Add(zijdeStjl);
                    if (stijl == null)
                        dvl.mVorm = this.VlakStijl();
                    else
                        dvl.mVorm = stijl;

                    dvl.GootHoogte = z2;
                }
                else
                {
                    // An edge without a face becomes a gable end with a vertical, invisible
                    // face.
                    dvl.mVorm = this.VlakStijlKop();
                    dvl.Kopgevel = true;

                }
                Randen.Add(dvl);
                zijdenummer++;

            }

            // When only one edge remains and ridges were found, that edge's profile is replaced by
            // a single face of length DhDakUtils.grootGetal with angle 0 and VlakNummer 2, and it
            // stops being a gable.
            if (Randen.Count == 1 && NokLijnenData.Count != 0)
            {
                List<DhDakZijdeStijl> stjl = new List<DhDakZijdeStijl> { };
                DhDakZijdeStijl zs = new DhDakZijdeStijl { mAng = 0, mLen = DhDakUtils.grootGetal, mIsZichtbaar = true, DikteDakPakket = 100, VlakNummer = 2 };
                stjl.Add(zs);
                DhDakVoetlijn dv = Randen[0];
                dv.Kopgevel = false;
                dv.mVorm = stjl;
            }
        }
    }
}
