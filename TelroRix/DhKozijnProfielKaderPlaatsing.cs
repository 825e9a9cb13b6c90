/*
 * Places one frame profile set along a 2D segment of the front view, builds the 3D geometry of its
 * base profile and of the exchange profiles on either side, and subtracts saw bodies taken from
 * neighbouring placements at corners, T-joints and extensions. Neighbours come from the placement
 * relation, per adjacent filling, and from the view's ProfielVerlengden map, which groups
 * placements that share one extended segment. BepaalProfielGeometrie must run before any sawing,
 * because each cut reads the neighbours' placed saw bodies. Both the built geometry and the 3D
 * segment are cached on the instance. Splitting registers new pieces in the view, and the
 * placement round-trips through XML.
 */
namespace TelroRix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;

    using LorsaLin;
    using DhGeometrie;
    using DhGeometrie = global::DhGeometrie;
    using DhInst = DhObject.DhInstantie;
    using System.Xml;


    /// <summary>
    /// Placement of a frame (kader) profile along a segment: saws its 3D geometry against
    /// neighbouring profiles at corners and joints, splits placements, and reads/writes itself as
    /// XML.
    /// </summary>
    public class DhKozijnProfielKaderPlaatsing : DhKozijnProfielPlaatsing
    {
        #region Variabelen

        /// <summary>
        /// Written as the element name by XmlWrite; renaming it breaks reading of files already
        /// saved.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielKaderPlaatsing";
        /// <summary>
        /// Version number written next to the class name in XmlWrite.
        /// </summary>
        private const int mKlasseVersie = 1;

        #endregion // Variabelen

        #region constructors

        /// <summary>
        /// Builds a placement from a profile set, its variants and an earlier placement. The base
        /// constructor does all the work; this class adds no instance state of its own, and its
        /// only fields are the two constants above.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhKozijnProfielPlaatsing oudePlaatsing)
            : base(profiel, varianten, oudePlaatsing)
        {
        }

        /// <summary>
        /// Used when loading saved data. The parameterless base constructor runs implicitly before
        /// XmlRead, so no argument reaches the base and every value comes from the XML.
        /// </summary>
        internal DhKozijnProfielKaderPlaatsing(XmlNode node)
        {
            // XmlRead reads the first child of this node, so the node must be the element that
            // XmlWrite created.
            XmlRead(node);
        }

        /// <summary>
        /// Loads the placement from an instance of the building model through Lees. As with the XML
        /// constructor, the base is first built without arguments, so the stored instance and
        /// project are the only source of state.
        /// </summary>
        internal DhKozijnProfielKaderPlaatsing(DhInst instantie, DhGebouwModel.DhGebouwModel project)
        {
            Lees(instantie, project);
        }


        /// <summary>
        /// Overload that takes a list of frame profile sets; the list is cast to the base type, so
        /// an empty list passes through as empty.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetKader> varianten, DhKozijnProfielPlaatsing oudePlaatsing)
        : base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), oudePlaatsing)
        {
        }

        /// <summary>
        /// Same as the first constructor, but with an explicit alignment handed to the base. The
        /// alignment is what GeefOffset3D later reads to decide how far the 3D segment lies from
        /// the 2D one.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
            : base(profiel, varianten, oudePlaatsing, uitlijning)
        {
        }

        /// <summary>
        /// Alignment overload for a list of frame sets. Cast and ToList build a new list, so later
        /// changes to the caller's list do not reach the variants of this placement.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetKader> varianten, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
        : base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), oudePlaatsing, uitlijning)
        {
        }

        /// <summary>
        /// Builds a placement directly on a base plane and segment. Both Splits methods use this
        /// overload to create each piece with the same set, variants, plane, alignment and draw
        /// style as the profile being split.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl)
        : base(profiel, varianten, basisvlak, segment, uitlijning, tekenstijl)
        {
        }

        /// <summary>
        /// Plane-and-segment overload for a list of frame sets; the list is converted the same way
        /// as in the other frame-set overloads.
        /// </summary>
        public DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetKader> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl)
        : base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), basisvlak, segment, uitlijning, tekenstijl)
        {
        }

        /// <summary>
        /// Copy constructor reached through Copy. Everything is handed to the base copy
        /// constructor, so which members are shared and which are duplicated is decided there.
        /// </summary>
        protected DhKozijnProfielKaderPlaatsing(DhKozijnProfielKaderPlaatsing bron)
            : base(bron)
        {
        }

        #endregion // constructors

        /// <summary>
        /// Het begin van dit profiel is niet op maat gezaagd
        /// en moet dus ook niet bewerkt worden op de hoek.
        /// 
        /// Bij een verschil in breedte is alleen een bewerking
        /// nodig als het dikste profiel verticaal ligt.
        /// </summary>
        /// <param name="ontmoeting">De profiel waartegen bewerkt moet worden</param>
        /// <returns>Is hier een bewerking nodig</returns>
        public override Boolean HoekoplossingBeginAndersom(DhKozijnProfielPlaatsing ontmoeting = null)
        {
            // Starts at false; only the delegated end check or the width rule can turn it true.
            // The delegation happens only when the meeting profile is not vertical, so that
            // profile's end check, when it uses this class's code, takes its width branch and does
            // not call back here, and the two checks cannot loop.
            Boolean retValue = false;
            DhKozijnProfielPlaatsing cTegen = ontmoeting;
            if (cTegen == null)
            {
                // Eerst wordt gezocht naar het profiel wat uiteindelijk als ontmoetingsprofiel is geselecteerd.
                cTegen = Relatie.BevatRandVorige;
            }
            // When this profile is vertical and the meeting profile is not, the decision is handed
            // to the meeting profile's end check with this profile as argument. Without a meeting
            // profile this branch is skipped.
            if (IsVerticaal(true) && cTegen != null && !cTegen.IsVerticaal(true))
            {
                // Als dit profiel verticaal is dan ontkoppelen we met de loodrechtbepaling.
                retValue = cTegen.HoekoplossingEindAndersom(this);
            }
            else
            {
                // Dikste actieve profiel bepalen.
                Double cBreedte = Double.MaxValue;
                // Without a meeting profile the width stays Double.MaxValue, so any real width
                // counts as smaller and the method returns true.
                if (cTegen != null)
                {
                    // Width of the meeting profile in the front view. The same property of this
                    // profile is tested below, so the rule always compares the two profiles on the
                    // same measure.
                    cBreedte = cTegen.ProfielSet.AanzichtBreedte;
                }
                // A cut is needed only when this profile is less than half as wide as the other
                // one. Example: 30 < 70 / 2 = 35, so true; 40 is not below 35, so false.
                if (this.ProfielSet.AanzichtBreedte < (cBreedte / 2))
                {
                    // Equal widths never need a cut: 50 is not below 50 / 2 = 25. A cut appears
                    // only once this profile is less than half as wide as the one it meets.
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Het einde van dit profiel is niet op maat gezaagd
        /// en moet dus ook niet bewerkt worden op de hoek.
        /// 
        /// Bij een verschil in breedte is alleen een bewerking
        /// nodig als het dikste profiel verticaal ligt.
        /// </summary>
        /// <param name="ontmoeting">De profiel waartegen bewerkt moet worden</param>
        /// <returns>Is hier een bewerking nodig</returns>
        public override Boolean HoekoplossingEindAndersom(DhKozijnProfielPlaatsing ontmoeting = null)
        {
            // Mirror of HoekoplossingBeginAndersom for the end of the segment. It takes the next
            // edge from the relation instead of the previous one and starts at false in the same
            // way.
            Boolean retValue = false;
            DhKozijnProfielPlaatsing cTegen = ontmoeting;
            if (cTegen == null)
            {
                // Eerst wordt gezocht naar het profiel wat uiteindelijk als ontmoetingsprofiel is geselecteerd.
                cTegen = Relatie.BevatRandVolgende;
            }
            // Mirror of the begin check: a vertical profile meeting a non-vertical one asks that
            // profile's begin check in reverse.
            if (IsVerticaal(true) && !cTegen.IsVerticaal(true))
            {
                // Als dit profiel verticaal is dan ontkoppelen we met de loodrechtbepaling.
                retValue = cTegen.HoekoplossingBeginAndersom(this);
            }
            else
            {
                // Dikste actieve profiel bepalen.
                Double cBreedte = Double.MaxValue;
                // When this profile is not vertical and there is no meeting profile, the width
                // stays at Double.MaxValue. Half of that is still above any real width, so the
                // result is true.
                if (cTegen != null)
                {
                    cBreedte = cTegen.ProfielSet.AanzichtBreedte;
                }
                // Same half-width rule as at the begin: 30 against 70 needs a cut, 40 against 70
                // does not.
                if (this.ProfielSet.AanzichtBreedte < (cBreedte / 2))
                {
                    retValue = true;
                }
            }
            return retValue;
        }


        #region Properties

        /// <summary>
        /// Moet deze plaatsing worden ingekort
        /// op een hoek met een ander profiel.
        /// (Wordt door de geometrie bepaling gebruikt)
        /// </summary>
        public Boolean HoekoplossingInkorten
        {
            get
            {
                // True when either end has to be shortened; the getter recomputes both ends from
                // the session on every read.
                return (this.HoekoplossingInkortenBegin || this.HoekoplossingInkortenEind);
            } // get
        } // HoekoplossingInkorten

        /// <summary>
        /// Moet dit profiel aan het begin worden
        /// ingekort op een verstekhoek met een volgend profiel.
        /// </summary>
        public Boolean HoekoplossingInkortenBegin
        {
            get
            {
                Boolean retValue = false;
                List<DhKozijnProfielPlaatsing> VerlengdenBegin = new List<DhKozijnProfielPlaatsing>();
                // With no relation or no previous edge the list stays empty, and the getter then
                // returns false.
                DhKozijnPlaatsingRelatie relatie = this.Relatie;
                // The relation is read once into a local, so the null test and the lookup below
                // work on the same object.
                if (relatie != null && relatie.BevatRandVorige != null)
                {
                    // Looks up all placements lying on the same extended segment as the previous
                    // edge profile.
                    VerlengdenBegin = DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[relatie.BevatRandVorige.Segment];
                }
                List<DhKozijnProfielPlaatsing> VerlengdenEind = new List<DhKozijnProfielPlaatsing>();

                // Example: this profile begins at (0,0). The previous edge's extension holds that
                // edge, ending at (0,0), and a second profile on the same line beginning at (0,0).
                // Both match, so the count is 2 and the getter returns true. With only the edge
                // itself the count is 1 and the result is false.
                List<DhKozijnProfielPlaatsing> Overeenkomsten = VerlengdenBegin.FindAll(delegate(DhKozijnProfielPlaatsing profiel)
                {
                    // Methode is t.g.v. het opsporen van een profiel dat ook in het begin, maar dan in omgekeerde zin, ligt.
                    // Dit gebeurt als 3 profielen in 1 punt samen komen.
                    // De onderstaande constructie voegt een extra voorwaarde toe om het profiel in verstek te plaatsen ipv in zaag.
                    return (this.Segment.BeginPunt.Equals(profiel.Segment.BeginPunt) ||
                        this.Segment.BeginPunt.Equals(profiel.Segment.EindPunt));
                });
                // A match is required for more than one profile. A single profile touching the
                // begin point is an ordinary corner and does not shorten this one.
                if (Overeenkomsten.Count > 1)
                {
                    retValue = true;
                }
                return retValue;
            } // get
        } // HoekoplossingInkortenBegin

        /// <summary>
        /// Moet dit profiel aan het einde worden
        /// ingekort op een verstekhoek met een volgend profiel.
        /// </summary>
        public Boolean HoekoplossingInkortenEind
        {
            get
            {
                Boolean retValue = false;
                List<DhKozijnProfielPlaatsing> VerlengdenBegin = new List<DhKozijnProfielPlaatsing>();

                // Only the previous-edge list is filled here and it is never read; the decision
                // below uses only the next-edge list.
                if (this.Relatie != null && this.Relatie.BevatRandVorige!=null)
                {
                    VerlengdenBegin = DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[this.Relatie.BevatRandVorige.Segment];
                }
                List<DhKozijnProfielPlaatsing> VerlengdenEind = new List<DhKozijnProfielPlaatsing>();

                // The lookup is keyed by the next edge's own segment, so the list holds what the
                // view stores for that edge's extended line, not for this profile's line.
                if (this.Relatie != null && this.Relatie.BevatRandVolgende!=null)
                {
                    VerlengdenEind = DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[this.Relatie.BevatRandVolgende.Segment];
                }
                // Example: this profile ends at (100,0). On the next edge's extension the edge
                // starts at (100,0) and a second profile ends there. The two matches make the
                // count 2, and the getter returns true, so this end is shortened.
                List<DhKozijnProfielPlaatsing> Overeenkomsten = VerlengdenEind.FindAll(delegate(DhKozijnProfielPlaatsing profiel)
                {
                    // Methode is t.g.v. het opsporen van een profiel dat ook in het eind, maar dan in omgekeerde zin, ligt.
                    // Dit gebeurt als 3 profielen in 1 punt samen komen.
                    // De onderstaande constructie voegt een extra voorwaarde toe om het profiel in verstek te plaatsen ipv in zaag.
                    return (this.Segment.EindPunt.Equals(profiel.Segment.BeginPunt) ||
                        this.Segment.EindPunt.Equals(profiel.Segment.EindPunt));
                });
                // Two or more profiles on the next edge's extension touching this end point mean
                // three profiles meet at one point.
                if (Overeenkomsten.Count > 1)
                {
                    retValue = true;
                }
                return retValue;
            } // get
        } // HoekoplossingInkortenEind

        /// <summary>
        /// Only ToepassingRichting decides the label; the profile set, the segment and the
        /// relations play no part, so two placements with the same direction always show the same
        /// text.
        /// </summary>
        public override String ToepassingOmschrijving
        {
            get
            {
                // Used as the display name; any direction not listed shows "Onbekend".
                switch (this.ToepassingRichting)
                {
                    case DhKozijnOrientatieEnum.Links: return "Linker zijstijl";
                    case DhKozijnOrientatieEnum.Rechts: return "Rechter zijstijl";
                    case DhKozijnOrientatieEnum.Boven: return "Bovendorpel";
                    case DhKozijnOrientatieEnum.Onder: return "Onderdorpel";
                    case DhKozijnOrientatieEnum.TussenHorizontaal: return "Tussendorpel";
                    case DhKozijnOrientatieEnum.TussenVerticaal: return "Tussenstijl";
                    default: return "Onbekend";
                } // switch
            } // get
        } // ToepassingOmschrijving

        #endregion // Properties


        #region Methodes

        /// <summary>
        /// Returns the base type DhKozijnPlaatsing, so a caller that needs the frame type has to
        /// cast the result, as Splits_org does.
        /// </summary>
        public override DhKozijnPlaatsing Copy()
        {
            // Copy goes through the protected copy constructor, which passes everything to the
            // base class.
            return new DhKozijnProfielKaderPlaatsing(this);
        } // Copy

        /// <summary>
        /// Adds the saw body of zaagProfiel's base profile to geoRand, as the alternative saw when
        /// alternatiefB is true. A null profile adds nothing, so callers may pass optional
        /// neighbours straight in.
        /// </summary>
        internal void addZaag(ref List<DhGeGeometrie> geoRand, DhKozijnProfielPlaatsing zaagProfiel, Boolean alternatiefB)
        {
            if (zaagProfiel == null)
                return;
            // The body is always read at the neighbour's base-profile index, so only the
            // neighbour's base profile cuts into this one here, never its exchange profiles. The
            // flag picks between the normal and the alternative body that BepaalProfielGeometrie
            // placed on the neighbour.
            if (alternatiefB)
                geoRand.Add(zaagProfiel.GeometrieProfiel.GeefZaagAlternatief(zaagProfiel.ProfielSet.IndexBasisProfiel));
            else
                geoRand.Add(zaagProfiel.GeometrieProfiel.GeefZaag(zaagProfiel.ProfielSet.IndexBasisProfiel));
        }

        /// <summary>
        /// Always adds the alternative saw body; a null profile is ignored.
        /// </summary>
        internal void addZaagB(ref List<DhGeGeometrie> geoRand, DhKozijnProfielPlaatsing zaagProfiel)
        {
            if (zaagProfiel == null)
                return;
            geoRand.Add(zaagProfiel.GeometrieProfiel.GeefZaagAlternatief(zaagProfiel.ProfielSet.IndexBasisProfiel));
        }

        /// <summary>
        /// Counts the two segments as equal when the midpoint of seg2 lies on seg1, so a shorter
        /// segment inside seg1 also counts as equal.
        /// </summary>
        public bool gelijk(DhGeSegment seg1, DhGeSegment seg2)
        {
            // Example: seg1 (0,0)-(100,0) and seg2 (20,0)-(40,0) give true, because the midpoint
            // (30,0) lies on seg1. Swapping them gives false, because (50,0) is not on
            // (20,0)-(40,0), so the test is not symmetric and the argument order matters.
            var beg = seg2.GeefTussenPunt();
            bool gelijk =  seg1.PuntOp(beg);
            return gelijk;
        }

        /// <summary>
        /// Builds the sawn 3D geometry once and caches it. It is rebuilt only while no processed
        /// geometry exists yet.
        /// </summary>
        public override DhGeGeometrie GeefGeometrie3DGezaagd()
        {
            if (this.mProfielGeometrie3D == null || !this.mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                try
                {
                    // The unsawn geometry of every sub-profile must exist first; the saw bodies
                    // below are read from it.
                    this.BepaalProfielGeometrie();

                    // The current session supplies the active segment's series, whose main
                    // material decides below whether equal profiles are mitred.
                    DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
                    FrameView aanzicht = ks.Aanzicht;

                    // Midpoint of this placement's 2D segment. Every counter-clockwise test of a
                    // neighbour in the region below is made against this one point, so all four
                    // flags share one reference.
                    DhGePunt tussenPunt = this.Segment.GeefTussenPunt();
                    int basisindex = this.ProfielSet.IndexBasisProfiel;

                    // The relation is read once into a local, so all lookups below work on the
                    // same relation object.
                    DhKozijnPlaatsingRelatie relatie = Relatie;

                    Boolean zaagIsVerstek = false;

                    // Any main material other than wood uses mitre cuts between profiles of equal
                    // structure; wood gets straight cuts.
                    if (ks.Kozijn.ActiefSegment.Serie.HoofdMateriaal != DhKozijnHoofdMateriaalEnum.Hout)
                    {
                        zaagIsVerstek = true;
                    }

                    // Held at true, so in the single-neighbour branches a horizontal profile
                    // always gets the neighbour's hole saw when neither a mitre nor a straight cut
                    // applies.
                    bool gatZaagGebruiken = true;

                    // Collects the 2.5D model of the merged cut body. ZaagAf takes a list of
                    // models for one geometry index, here the base profile's index.
                    List<DhGe3DModel> localModel = new List<DhGe3DModel>();

                    // Cut bodies for the base profile gathered from both ends, merged into one
                    // body before subtraction.
                    List<DhGeGeometrie> teZaagGeos06 = new List<DhGeGeometrie>();   // Bevat de geometrieen van de profielen waartegen gezaagd moet worden.

                    #region Voorbereiding

                    // Reference body for every mitre cut below: the unsawn base profile of this
                    // placement, as placed by BepaalProfielGeometrie, not an already sawn version
                    // of it.
                    DhGeGeometrie geoRef = GeometrieProfiel.GeefOrigineel(ProfielSet.IndexBasisProfiel);

                    // Assumes at least one adjacent filling; an empty list throws here and the
                    // exception is caught at the end of the method.
                    DhKozijnVullingPlaatsing vulling = relatie.AangrenzendeVullingen[0];
                    // Receive the placements on this segment's extension that touch its begin and
                    // end point. null means no other placement on the line touches that end, and
                    // the cut choices below branch on exactly that.
                    DhKozijnProfielPlaatsing verlengdVorige = null;
                    DhKozijnProfielPlaatsing verlengdVolgende = null;
                    //
                    // geindexeerde versie van GeefVerlengdeProfielen. 
                    GeefVerlengdeProfielen(out verlengdVorige, out verlengdVolgende, null);

                    // Edge profiles of the first adjacent filling, as listed in that filling's own
                    // relation.
                    var list02 = vulling.Relatie.BevatRandprofielen;
                    // The return value is not used.
                    geefRandVorige(list02);

                    // Previous and next edge profiles around the first adjacent filling. These are
                    // the direct partners at the begin and at the end, and both may be null.
                    DhKozijnProfielPlaatsing prftmp0 = relatie.GeefRandVorige(vulling);
                    DhKozijnProfielPlaatsing prftmp1 = relatie.GeefRandVolgende(vulling);
                    // Placements that continue the partners past this profile's begin and end
                    // points. They are cut against in addition to the partners themselves and
                    // start out null.
                    DhKozijnProfielPlaatsing verlengdRandVorige = null;
                    DhKozijnProfielPlaatsing verlengdRandVolgende = null;

                    bool profVorChanged = false;
                    bool profVolChanged = false;
                    bool profAanZChanged = true;
                    bool profeindeZaagtOm = true;
                    //
                    if (this.IsTussenPlaatsing)
                    {
                        // An intermediate profile must have both neighbouring fillings. The
                        // missing one is looked up near the segment and added.
                        if (relatie.AangrenzendeVullingen.Count < 2)
                        {
                            // voeg aangrenzende vulling toe.
                            DhKozijnVullingPlaatsing ipr = this.ZoekAangrenzendeVullingen(this.Segment).Find(delegate (DhKozijnVullingPlaatsing item)
                            {
                                // Any filling other than the one already stored qualifies.
                                // ZoekAangrenzendeVullingen can return the same filling several
                                // times, and Find returns the first entry that differs.
                                return item != this.Relatie.AangrenzendeVullingen[0];
                            });
                            // When no second filling lies near the segment midpoint, the relation
                            // keeps its single entry and no ordering is done.
                            if (ipr != null)
                            {
                                // The filling is appended to the relation's own list, so after
                                // this step index 1 exists for the ordering test and for the
                                // lookup of the other filling.
                                this.Relatie.AangrenzendeVullingen.Add(ipr);
                                // moet na toevoegen mogelijk overschreven worden.
                                DhGePunt p = DhKozijnGeometrieHelper.BepaalMidden(this.Relatie.AangrenzendeVullingen[0]);
                                // Direction from the segment's begin point toward the centre of
                                // the filling at index 0, normalised so only its orientation
                                // counts in the side test below.
                                DhGeRichting richting = new DhGeRichting(this.Segment.BeginPunt, p).Genormaliseerd();
                                // The two fillings are ordered so that index 0 lies on a fixed
                                // side of the segment's direction. The sign of the z of the cross
                                // product picks that side.
                                if (this.Segment.GeefStartRichting().Genormaliseerd().UitProduct(richting).z >0)
                                    this.Relatie.AangrenzendeVullingen.Reverse();
                            }
                        }
                        // Dit profiel ligt tussen 2 vullingen; de randen van de andere vulling worden gebruikt.
                        DhKozijnVullingPlaatsing andereVulling = relatie.AangrenzendeVullingen.Find(delegate (DhKozijnVullingPlaatsing item)
                        {
                            // The adjacent edges are taken from the other, non-virtual filling.
                            // Previous and next are swapped because that filling is walked the
                            // opposite way.
                            return ((item.IsVirtueel == false) && (item != vulling));
                        });
                        verlengdRandVolgende = relatie.GeefRandVorige(andereVulling);
                        verlengdRandVorige = relatie.GeefRandVolgende(andereVulling);
                    }
                    else
                    {
                        // For a profile on the frame edge, the extensions are looked up on the
                        // partners themselves. The previous partner is asked which placement on
                        // its own line touches this profile's begin point.
                        DhKozijnProfielKaderPlaatsing prftmp0k = (prftmp0 as DhKozijnProfielKaderPlaatsing);
                        if (prftmp0k != null)
                            verlengdRandVorige = prftmp0k.GeefVerlengdeProfiel(this.Segment.BeginPunt);
                        DhKozijnProfielKaderPlaatsing prftmp1k = (prftmp1 as DhKozijnProfielKaderPlaatsing);
                        // Likewise, the next partner is asked for the placement on its line that
                        // touches this profile's end point. A partner that is not a frame
                        // placement leaves the extension null.
                        if (prftmp1k != null)
                            verlengdRandVolgende = prftmp1k.GeefVerlengdeProfiel(this.Segment.EindPunt);

                        // Anders bestaat de kans dat er een profiel wordt gezaagd op basis van een verlenging van profiel aan de andere kant van het kozijn.

                        if (verlengdRandVorige == this)
                            verlengdRandVorige = null;
                        if (verlengdRandVolgende == this)
                            verlengdRandVolgende = null;

                    }

                    // Glazing bars (glasroeden) never saw the frame, so they are dropped as cut
                    // partners.
                    if (prftmp0 is DhKozijnProfielGlasroedePlaatsing) prftmp0 = null;
                    if (prftmp1 is DhKozijnProfielGlasroedePlaatsing) prftmp1 = null;

                    if (verlengdRandVorige is DhKozijnProfielGlasroedePlaatsing) verlengdRandVorige = null;
                    if (verlengdRandVolgende is DhKozijnProfielGlasroedePlaatsing) verlengdRandVolgende = null;

                    #endregion


                    #region Zaaglijn tegen de klok informatie ophalen

                    // Each flag records whether the neighbour runs counter-clockwise around this
                    // profile's midpoint; a Y-mirrored profile flips the flag. The flag chooses
                    // the normal or the alternative saw body.
                    if (prftmp0 != null)
                    {
                        // Example: a partner counter-clockwise of the midpoint gives true. If its
                        // base profile is Y-mirrored the flag becomes false, and addZaag then
                        // takes the normal body instead of the alternative one.
                        profVorChanged = prftmp0.IsTegenDeKlok(tussenPunt);
                        if (prftmp0.ProfielSet.BasisProfiel.SpiegelY)
                            profVorChanged = !profVorChanged;
                    }

                    // Same rule for the next partner; its flag stays false when there is no next
                    // partner.
                    if (prftmp1 != null)
                    {
                        profVolChanged = prftmp1.IsTegenDeKlok(tussenPunt);
                        if (prftmp1.ProfielSet.BasisProfiel.SpiegelY)
                            profVolChanged = !profVolChanged;
                    }

                    // Defaults to true when there is no extension, unlike the flags for the direct
                    // neighbours.
                    if (verlengdRandVorige != null)
                    {
                        profAanZChanged = verlengdRandVorige.IsTegenDeKlok(tussenPunt);
                        if (verlengdRandVorige.ProfielSet.BasisProfiel.SpiegelY)
                            profAanZChanged = !profAanZChanged;
                    }

                    if (verlengdRandVolgende != null)
                    {
                        profeindeZaagtOm = verlengdRandVolgende.IsTegenDeKlok(tussenPunt);
                        if (verlengdRandVolgende.ProfielSet.BasisProfiel.SpiegelY)
                            profeindeZaagtOm = !profeindeZaagtOm;
                    }

                    #endregion // Zaaglijn tegen de klok informatie ophalen


                    #region Bepalen van vlak op basis van de aanliggende onderdelen (Voorkant & achterkant)

                    #region Bepalen van Vlak voor aansluitingen in en tussen posities. voorkant(=links).

                    // Begin side. The cases are tried in order: an extension exists at the begin;
                    // both partner and partner extension exist; only the partner; only the partner
                    // extension. The first match wins, so with an extension at the begin the later
                    // cases are never tried, even if they would also apply.
                    if (verlengdVorige != null)
                    {
                        // With an extension at the begin, cuts are made only when that extension
                        // is neither the edge neighbour nor its own extension. This avoids cutting
                        // twice against the same profile.
                        if (verlengdVorige != prftmp0 && verlengdVorige != verlengdRandVorige)
                        {
                            // Inside the extension case a cut is made only when both the partner
                            // and its extension are present; a lone partner or a lone partner
                            // extension adds nothing here.
                            if (prftmp0 != null && verlengdRandVorige != null)
                            {
                                // A mitre needs a matching base-profile structure on both sides.
                                // Otherwise a straight cut is made, and only when this profile is
                                // not vertical.
                                if (zaagIsVerstek && prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                                {
                                    // Plane shared by this base profile and the partner's base
                                    // profile, used for the mitre. A null plane adds no cut at all
                                    // for this partner; there is no fallback to a straight cut.
                                    var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel);
                                    if (vlak != null)
                                    {
                                        // The mitre body is the reference geometry cut by the
                                        // shared plane; 500 is passed as the body's size.
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                        teZaagGeos06.Add(zaag);
                                    }
                                }
                                else if (!IsVerticaal(true))
                                {
                                    addZaag(ref teZaagGeos06, prftmp0, profVorChanged);
                                }
                                // The partner extension is judged on its own, so one of the two
                                // can be mitred while the other gets a straight cut or none.
                                if (zaagIsVerstek && verlengdRandVorige.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                                {
                                    var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVorige, verlengdRandVorige.ProfielSet.IndexBasisProfiel);
                                    if (vlak != null)
                                    {
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                        teZaagGeos06.Add(zaag);
                                    }
                                }
                                else if (!IsVerticaal(true))
                                {
                                    addZaag(ref teZaagGeos06, verlengdRandVorige, profAanZChanged);
                                }
                            }
                        }
                    }
                    else if (prftmp0 != null && verlengdRandVorige != null)
                    {
                        // Without an extension at the begin but with both partner and partner
                        // extension, both get a straight cut whenever no mitre applies, whatever
                        // the orientation of this profile.
                        if (zaagIsVerstek && prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else
                        {
                            this.addZaag(ref teZaagGeos06, prftmp0, profVorChanged);
                        }
                        if (zaagIsVerstek && verlengdRandVorige.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVorige, verlengdRandVorige.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else
                        {
                            this.addZaag(ref teZaagGeos06, verlengdRandVorige, profAanZChanged);
                        }
                    }
                    else if (prftmp0 != null)
                    {
                        // Only the partner exists. A mitre is made when the structures match;
                        // otherwise a vertical profile is cut by the partner's saw body and a
                        // horizontal one by its hole saw.
                        if (zaagIsVerstek && prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else if (IsVerticaal(true))
                        {
                            this.addZaag(ref teZaagGeos06, prftmp0, profVorChanged);
                        }
                        else if (gatZaagGebruiken)
                        {
                            // The hole-saw body is the one BepaalProfielGeometrie stores for the
                            // partner's base profile, and it is stored only when that base profile
                            // defines one.
                            teZaagGeos06.Add(prftmp0.GeometrieProfiel.GeefGatZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    else if (verlengdRandVorige != null)
                    {
                        // Only the partner extension exists. The same three-way choice is made as
                        // for a lone partner, with profAanZChanged choosing the body.
                        if (zaagIsVerstek && verlengdRandVorige.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVorige, verlengdRandVorige.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else if (IsVerticaal(true))
                        {
                            this.addZaag(ref teZaagGeos06, verlengdRandVorige, profAanZChanged);
                        }
                        else if (gatZaagGebruiken)
                        {
                            teZaagGeos06.Add(verlengdRandVorige.GeometrieProfiel.GeefGatZaag(verlengdRandVorige.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    #endregion // Bepalen van voorkant

                    #region Bepalen van Vlak voor aansluitingen in en tussen posities. achterkant(=rechts)

                    if (verlengdVolgende != null)
                    {
                        // End side: the same rules as at the begin. When the neighbour runs the
                        // other way and is not an intermediate profile, the alternative saw is
                        // forced.
                        if (verlengdVolgende != prftmp1 && verlengdVolgende != verlengdRandVolgende)
                        {
                            // As at the begin, within the extension case both the partner and its
                            // extension must be present before anything is cut at the end.
                            if (prftmp1 != null && verlengdRandVolgende != null)
                            {
                                if (zaagIsVerstek && prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                                {
                                    var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel);
                                    if (vlak != null)
                                    {
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                        teZaagGeos06.Add(zaag);
                                    }
                                }
                                else if (!IsVerticaal(false))
                                {
                                    // addZaagB always takes the alternative body; addZaag takes it
                                    // only when profVolChanged is true.
                                    if (profVolChanged && !prftmp1.ProfielSet.IsTussenProfiel)
                                        addZaagB(ref teZaagGeos06, prftmp1);
                                    else
                                        addZaag(ref teZaagGeos06, prftmp1, profVolChanged);
                                }
                                if (zaagIsVerstek && verlengdRandVolgende.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                                {
                                    var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVolgende, verlengdRandVolgende.ProfielSet.IndexBasisProfiel);
                                    if (vlak != null)
                                    {
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                        teZaagGeos06.Add(zaag);
                                    }
                                }
                                else if (!IsVerticaal(false))
                                {
                                    // Same rule for the partner extension at the end, driven by
                                    // profeindeZaagtOm.
                                    if (profeindeZaagtOm && !verlengdRandVolgende.ProfielSet.IsTussenProfiel)
                                        addZaagB(ref teZaagGeos06, verlengdRandVolgende);
                                    else
                                        addZaag(ref teZaagGeos06, verlengdRandVolgende, profeindeZaagtOm);
                                }
                            }
                        }
                    }
                    else if (prftmp1 != null && verlengdRandVolgende != null)
                    {
                        // No extension at the end but both partner and partner extension: straight
                        // cuts are made whenever no mitre applies, regardless of orientation, as
                        // at the begin.
                        if (zaagIsVerstek && prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else
                        {
                            this.addZaag(ref teZaagGeos06, prftmp1, profVolChanged);
                        }
                        if (zaagIsVerstek && verlengdRandVolgende.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVolgende, verlengdRandVolgende.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else
                        {
                            this.addZaag(ref teZaagGeos06, verlengdRandVolgende, profeindeZaagtOm);
                        }
                    }
                    else if (prftmp1 != null)
                    {
                        // Lone partner at the end: a mitre when the structures match, else the saw
                        // body for a vertical profile, else the hole saw.
                        if (zaagIsVerstek && prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else if (IsVerticaal(false))
                        {
                            this.addZaag(ref teZaagGeos06, prftmp1, profVolChanged);
                        }
                        else if (gatZaagGebruiken)
                        {
                            teZaagGeos06.Add(prftmp1.GeometrieProfiel.GeefGatZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    else if (verlengdRandVolgende != null)
                    {
                        // Lone partner extension at the end: the same choice, with
                        // profeindeZaagtOm choosing the normal or alternative body.
                        if (zaagIsVerstek && verlengdRandVolgende.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, verlengdRandVolgende, verlengdRandVolgende.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(geoRef, vlak, 500);
                                teZaagGeos06.Add(zaag);
                            }
                        }
                        else if (IsVerticaal(false))
                        {
                            this.addZaag(ref teZaagGeos06, verlengdRandVolgende, profeindeZaagtOm);
                        }
                        else if (gatZaagGebruiken)
                        {
                            teZaagGeos06.Add(verlengdRandVolgende.GeometrieProfiel.GeefGatZaag(verlengdRandVolgende.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    #endregion // Bepalen van achterkant

                    #endregion

                    // All cut bodies are merged into one and subtracted from the base profile in a
                    // single step.
                    DhGeGeometrie zaagMetLangte = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos06);

                    // Only the 2.5D model of the merged body is handed on; ZaagAf receives models,
                    // not geometry objects.
                    localModel.Add(zaagMetLangte.Model2D5);

                    // Cuts only the base profile. The exchange profiles are cut separately below,
                    // each at its own geometry index, with bodies chosen per adjacent filling.
                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel, localModel);



                    #region Wisselprofielen

                    // Exchange profiles (wisselprofielen) are sawn per adjacent filling, on the
                    // side facing that filling.
                    if (GeometrieProfiel.HeeftWisselprofielen)
                    {
                        // Each adjacent filling is handled on its own. For every filling, the side
                        // it lies on picks whether the B or the A exchange profiles are cut.
                        var gridde = this.Relatie.AangrenzendeVullingen;
                        foreach (DhKozijnVullingPlaatsing aKozijn in gridde)
                        {
                            // Centre of the filling. If it lies counter-clockwise from this
                            // profile, the B list is walked; otherwise the A list is.
                            DhGePunt lmpnt = DhKozijnGeometrieHelper.BepaalMidden(aKozijn);
                            var isTgd = this.IsTegenDeKlok(lmpnt);
                            // Partners for the exchange-profile cuts, paired by index with their
                            // direction flags in lPlRndTGD; both lists always have the same
                            // length.
                            List<DhKozijnProfielPlaatsing> lPlRndList = new List<DhKozijnProfielPlaatsing>();
                            List<Boolean> lPlRndTGD = new List<Boolean>();
                            // vorige
                            if (verlengdVorige == null)
                            {
                                // A partner is used only at an end without an extension. With
                                // extensions at both ends the list stays empty, and every ZaagAf
                                // call below then receives an empty list of bodies.
                                lPlRndList.Add(relatie.GeefRandVorige(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(lmpnt));
                            }
                            if (verlengdVolgende == null)
                            {
                                lPlRndList.Add(relatie.GeefRandVolgende(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(lmpnt));
                            }
                            if (isTgd)
                            {
                                // Profiles on the B side are walked from last to first. Their
                                // geometry index is IndexBasisProfiel + 1 + i.
                                for (int i = this.ProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
                                {
                                    // Cut bodies for the B exchange profile at position i,
                                    // gathered over all partners and subtracted in a single ZaagAf
                                    // call.
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    // Extra profiel op rand ophalen. Wisselprofiel prft0
                                    for (int ind=0;ind< lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        // The partner's direction flag decides which of its lists
                                        // faces this exchange profile: its B list when it runs
                                        // counter-clockwise around the filling centre, its A list
                                        // otherwise.
                                        if (lPlRndTGD[ind])
                                        {
                                            // Mirrored index into the neighbour's B list. Example:
                                            // Count 3 and i = 1 give 2; for i = 0 it would equal
                                            // Count, so it is clamped to Count - 1.
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                            if (indie >= prft0.ProfielSet.WisselProfielenB.Count)
                                                indie = prft0.ProfielSet.WisselProfielenB.Count - 1;

                                            // When both the structure and the index match, a mitre
                                            // is made. Otherwise, a vertical profile is cut
                                            // against the neighbour's saw, and when the neighbour
                                            // has too few exchange profiles the cut is always
                                            // made.
                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    // Example: base index 2 gives geometry index 3 for i
                                                    // = 0 and 4 for i = 1; the mitre plane and the
                                                    // reference body are both taken at this index.
                                                    int indwisframe = this.ProfielSet.IndexBasisProfiel + 1 + i;

                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(indwisframe, prft0, indie);

                                                    // A null plane means no mitre body, and this partner
                                                    // then adds nothing for this exchange profile.
                                                    if (vlakWis != null)
                                                    {
                                                        // The mitre body is cut from the unsawn exchange
                                                        // profile at indwisframe, not from the base
                                                        // profile's reference body.
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(indwisframe), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    // A horizontal profile whose exchange profile
                                                    // differs in structure from the partner's gets no
                                                    // cut from this partner.
                                                    if (this.IsVerticaal(false))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        } else
                                        {
                                            // The partner runs the same way, so its A list is read
                                            // at the same position i, without mirroring.
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, prft0.ProfielSet.IndexBasisProfiel + 1 + ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(false))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                            }
                                        }
                                    }
                                    // ZaagAf is called for every B position, also when ZaagViews
                                    // stayed empty.
                                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel + 1 + i, ZaagViews);
                                }
                            }
                            else
                            {
                                // A side profiles are indexed from 0, below the base profile, so i
                                // is both the list index and the geometry index.
                                for (int i = 0; i < this.ProfielSet.WisselProfielenA.Count; i++)
                                {
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    for (int ind = 0; ind < lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        if (lPlRndTGD[ind])
                                        {
                                            // Same mirrored index as on the B side. Example: a
                                            // partner B count of 3 with i = 2 gives 1; with i = 0
                                            // it would be 3 and is clamped to 2.
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                            if (indie >= prft0.ProfielSet.WisselProfielenB.Count)
                                                indie = prft0.ProfielSet.WisselProfielenB.Count - 1;
                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    // Here this side's index is the A position i itself,
                                                    // which matches the A profiles' place below the base
                                                    // index in the geometry.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, indie);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(false))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    // The arguments here are the 1-based position first
                                                    // and the partner's B count second, the reverse
                                                    // order of the calls in the counter-clockwise branch
                                                    // above.
                                                    if (this.IsVerticaal(false))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2+1, prft0.ProfielSet.WisselProfielenB.Count ));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                            }
                                        }
                                    }
                                    // The A side is sawn at index i, directly, without the base
                                    // offset.
                                    this.ZaagAf(i, ZaagViews);
                                }
                            }
                        }
                    }

                    #endregion // Wisselprofielen
                }
                catch (Exception ex)
                {
                    // Any failure during sawing is swallowed. The method then returns whatever
                    // processed geometry exists, and mProfielGeometrie3D may be null if it was
                    // never built.
                    ex.ToString();
                }
            }

            // Later calls skip the whole block once processed geometry exists, so only this line
            // runs. A change to a neighbour shows here only after the cached geometry is reset.
            return mProfielGeometrie3D.GeefBewerkt();
        } // GeefGeometrie3DGezaagd

        /// <summary>
        /// Returns every filling that has an outline edge within 60 of the segment's midpoint. A
        /// filling appears once for each edge that qualifies, so duplicates are possible.
        /// </summary>
        public List<DhKozijnVullingPlaatsing> ZoekAangrenzendeVullingen(DhGeSegment seg)
        {
            List<DhKozijnVullingPlaatsing> vullingen = new List<DhKozijnVullingPlaatsing>();
            // Every filling of the current view is examined, edge by edge, so the work grows with
            // the number of fillings times their edges.
            FrameView aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;

            // Distances are measured from the segment's midpoint only, not from its end points.
            DhGePunt localProfCenterPunt = seg.GeefTussenPunt();

            foreach (DhKozijnVullingPlaatsing vulling in aanzicht.Vullingen)
            {
                DhGeOppervlak aanOpp = vulling.TekenVlak.Oppervlak;
                // The filling's outer contour is taken from its own plane into global coordinates
                // before its edges are tested.
                DhGePolylijn vop = aanOpp.BasisVlak.TransformeerNaarGlobaal(aanOpp.Buitenkant);
                foreach (DhGeSegment localVullingSegment in vop.Segmenten)
                {
                    DhGeRichting richting = new DhGeRichting(localVullingSegment.BeginPunt, localProfCenterPunt);
                    // d is the projection of the vector from the edge's begin point to the
                    // midpoint onto the edge's unit direction.
                    double d = new DhGeRichting(localVullingSegment.BeginPunt, localVullingSegment.EindPunt).Genormaliseerd().InProduct(richting);
                    double ld = localVullingSegment.Lengte();
                    // Besides the distance, the midpoint's projection onto the edge must be less
                    // than the edge length, so points past the edge's end are excluded. A negative
                    // projection still passes.
                    if (localVullingSegment.BepaalAfstand(localProfCenterPunt)<60 && d<ld)
                    {
                        // Example: edge (0,0)-(100,0) with midpoint (50,30) gives distance 30 and
                        // d = 50 < 100, so the filling is added. Midpoint (150,10) gives d = 150
                        // and is excluded. Each edge that qualifies adds the filling once more.
                        vullingen.Add(vulling);
                    }
                }

            }
            return vullingen;
        }
        /// <summary>
        /// Older sawing variant, kept as Obsolete. The active logic is in GeefGeometrie3DGezaagd.
        /// </summary>
        [Obsolete]
        public DhGeGeometrie GeefGeometrie3DGezaagd_rw7()
        {
            // Same caching rule as GeefGeometrie3DGezaagd: the block runs only while there is no
            // geometry object or it holds no processed result.
            if (this.mProfielGeometrie3D == null || !this.mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                try
                {
                    this.BepaalProfielGeometrie();

                    DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
                    FrameView aanzicht = ks.Aanzicht;

                    Boolean zaagIsVerstek = false;

                    if (ks.Kozijn.ActiefSegment.Serie.HoofdMateriaal != DhKozijnHoofdMateriaalEnum.Hout)
                    {
                        zaagIsVerstek = true;
                    }

                    // Held at true, so a horizontal frame partner that gets no mitre always
                    // contributes its hole saw.
                    bool zaagMetLengte = true;

                    List<DhGe3DModel> localModel = new List<DhGe3DModel>();

                    #region Voorbereiding

                    DhKozijnProfielPlaatsing cRandVorige = null;
                    DhKozijnProfielPlaatsing cRandVolgende = null;
                    // Extensions of this profile at its begin and end, looked up without a control
                    // segment, so any touching placement on the line counts.
                    GeefVerlengdeProfielen(out cRandVorige, out cRandVolgende);

                    DhKozijnVullingPlaatsing vulling = this.Relatie.AangrenzendeVullingen[0];
                    // normaal and alternatief name the two values of addZaag's flag: false takes
                    // the normal saw body, true the alternative one. zaagAlternatief starts at
                    // normaal.
                    Boolean normaal = false;
                    Boolean alternatief = true;
                    Boolean zaagAlternatief = normaal;

                    // Partners around the first adjacent filling; an empty filling list throws at
                    // the line above and is caught at the end of the method.
                    DhKozijnProfielPlaatsing prftmp0 = this.Relatie.GeefRandVorige(vulling);
                    DhKozijnProfielPlaatsing prftmp1 = this.Relatie.GeefRandVolgende(vulling);

                    List<DhGeGeometrie> teZaagGeos06 = new List<DhGeGeometrie>();   // Bevat de geometrieen van de profielen waartegen gezaagd moet worden.

                    DhKozijnProfielPlaatsing r0;
                    DhKozijnProfielPlaatsing r1;

                    #endregion

                    if (this.IsTussenPlaatsing)
                    {
                        // Het beginpunt van de plaatsing moet op het vorige randprofiel liggen; anders worden de randen verwisseld.
                        if (!Segment.BeginPunt.Equals(prftmp0.Segment.BeginPunt) && !Segment.BeginPunt.Equals(prftmp0.Segment.EindPunt))
                        {
                            prftmp0 = this.Relatie.GeefRandVolgende(vulling);
                            prftmp1 = this.Relatie.GeefRandVorige(vulling);
                        }

                        (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                        // With an extension at the begin, a cut is made only if that extension is
                        // not the partner itself, the partner continues toward this segment
                        // through r0 or r1, and this profile is not vertical.
                        if (cRandVorige != null)
                        {
                            if (cRandVorige != prftmp0 && (r1 != null || r0 != null) && !IsVerticaal(true))
                            {
                                this.addZaag(ref teZaagGeos06, prftmp0, normaal);
                                this.addZaag(ref teZaagGeos06, r0, normaal);
                                this.addZaag(ref teZaagGeos06, r1, normaal);
                            }
                        }
                        else if (r0 != null || r1 != null)
                        {
                            // Without an extension at the begin, a vertical profile takes the
                            // alternative bodies and any other profile the normal ones. The end
                            // side below makes the opposite choice.
                            zaagAlternatief = IsVerticaal(true) ? alternatief : normaal;
                            this.addZaag(ref teZaagGeos06, prftmp0, zaagAlternatief);
                            this.addZaag(ref teZaagGeos06, r0, zaagAlternatief);
                            this.addZaag(ref teZaagGeos06, r1, zaagAlternatief);
                        }

                        (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                        if (cRandVolgende != null)
                        {
                            if (cRandVolgende != prftmp1 && (r1 != null || r0 != null) && !IsVerticaal(true))
                            {
                                this.addZaag(ref teZaagGeos06, prftmp1, alternatief);
                                this.addZaag(ref teZaagGeos06, r0, alternatief);
                                this.addZaag(ref teZaagGeos06, r1, alternatief);
                            }
                        }
                        else if (r0 != null || r1 != null)
                        {
                            zaagAlternatief = !IsVerticaal(true) ? alternatief : normaal;
                            this.addZaag(ref teZaagGeos06, prftmp1, zaagAlternatief);
                            this.addZaag(ref teZaagGeos06, r0, zaagAlternatief);
                            this.addZaag(ref teZaagGeos06, r1, zaagAlternatief);
                        }
                    }
                    else
                    {
                        #region Voorkant

                        (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                        // A frame-edge partner is mitred or cut straight. An intermediate partner
                        // cuts only when it continues across this segment, and its extensions then
                        // always use the alternative body.
                        if (!prftmp0.IsTussenPlaatsing)
                        {
                            if (zaagIsVerstek && prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                            {
                                var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel);
                                if (vlak != null)
                                {
                                    teZaagGeos06.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), vlak, 500));
                                }
                            }
                            else
                            {
                                // When the partner's midpoint lies on this segment, the partner is
                                // replaced by IsRandVolgendeVan before the straight cut is chosen.
                                if (gelijk(this.Segment, prftmp0.Segment))
                                    prftmp0 = this.Relatie.IsRandVolgendeVan;
                                // A non-horizontal profile is cut by the partner's saw body; a
                                // horizontal one by its hole saw while zaagMetLengte holds.
                                if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                                    this.addZaag(ref teZaagGeos06, prftmp0, normaal);
                                else if (zaagMetLengte)
                                    teZaagGeos06.Add(prftmp0.GeometrieProfiel.GeefGatZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                            }
                        }
                        else if (r0 != null || r1 != null)
                        {
                            this.addZaag(ref teZaagGeos06, prftmp0, normaal);
                            this.addZaagB(ref teZaagGeos06, r0);
                            this.addZaagB(ref teZaagGeos06, r1);
                        }

                        #endregion // Voorkant

                        #region Achterkant

                        (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                        if (!prftmp1.IsTussenPlaatsing)
                        {
                            if (zaagIsVerstek && prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                            {
                                var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel);
                                if (vlak != null)
                                {
                                    teZaagGeos06.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), vlak, 500));
                                }
                            }
                            else
                            {
                                // Mirror of the begin side: a partner lying on this segment is
                                // replaced by IsRandVorigeVan.
                                if (gelijk(this.Segment, prftmp1.Segment))
                                    prftmp1 = this.Relatie.IsRandVorigeVan;
                                if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                                    this.addZaag(ref teZaagGeos06, prftmp1, normaal);
                                else if (zaagMetLengte)
                                    teZaagGeos06.Add(prftmp1.GeometrieProfiel.GeefGatZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                            }
                        }
                        else if (r0 != null || r1 != null)
                        {
                            // Here the intermediate partner's own body is the alternative one,
                            // where the begin side uses the normal one.
                            this.addZaag(ref teZaagGeos06, prftmp1, alternatief);
                            this.addZaagB(ref teZaagGeos06, r0);
                            this.addZaagB(ref teZaagGeos06, r1);
                        }

                        #endregion // Achterkant
                    }

                    DhGeGeometrie zaagMetLangte = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos06);

                    localModel.Add(zaagMetLangte.Model2D5);

                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel, localModel);



                    #region Wisselprofielen

                    // Exchange-profile cuts use the same layout as in GeefGeometrie3DGezaagd: B
                    // profiles at IndexBasisProfiel + 1 + i, A profiles at i. A straight cut on
                    // differing structure is made when IsVerticaal(true) holds.
                    if (GeometrieProfiel.HeeftWisselprofielen)
                    {
                        var gridde = this.Relatie.AangrenzendeVullingen;
                        foreach (DhKozijnVullingPlaatsing aKozijn in gridde)
                        {
                            DhGePunt lmpnt = DhKozijnGeometrieHelper.BepaalMidden(aKozijn);
                            var isTgd = this.IsTegenDeKlok(lmpnt);
                            List<DhKozijnProfielPlaatsing> lPlRndList = new List<DhKozijnProfielPlaatsing>();
                            List<Boolean> lPlRndTGD = new List<Boolean>();
                            // vorige
                            if (cRandVorige == null)
                            {
                                lPlRndList.Add(this.Relatie.GeefRandVorige(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(lmpnt));
                            }
                            if (cRandVolgende == null)
                            {
                                lPlRndList.Add(this.Relatie.GeefRandVolgende(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(lmpnt));
                            }
                            if (isTgd)
                            {
                                for (int i = this.ProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
                                {
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    // Extra profiel op rand ophalen. Wisselprofiel prft0
                                    for (int ind = 0; ind < lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        if (lPlRndTGD[ind])
                                        {
                                            // Unlike the active version, indie is not clamped
                                            // here. For i = 0 it equals Count, and the indexer
                                            // throws inside the try.
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;

                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    int indwisframe = this.ProfielSet.IndexBasisProfiel + 1 + i;

                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(indwisframe, prft0, indie);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(indwisframe), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, prft0.ProfielSet.IndexBasisProfiel + 1 + ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                            }
                                        }
                                    }
                                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel + 1 + i, ZaagViews);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < this.ProfielSet.WisselProfielenA.Count; i++)
                                {
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    for (int ind = 0; ind < lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        if (lPlRndTGD[ind])
                                        {
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;

                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, indie);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                            }
                                        }
                                    }
                                    this.ZaagAf(i, ZaagViews);
                                }
                            }
                        }
                    }

                    #endregion // Wisselprofielen
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }

            return mProfielGeometrie3D.GeefBewerkt();
        } // GeefGeometrie3DGezaagd_rw7

        /// <summary>
        /// Zaagt het profiel af tegen de aanliggende profielen.
        /// De aanliggende profielen worden bepaald op basis van de profielen die op hetzelfde segment liggen.
        /// </summary>
        /// <returns>De bewerkte geometrie.</returns>
        public DhGeGeometrie GeefGeometrie3DGezaagd_solvono1()
        {
            // Variant that cuts an intermediate profile only when it has fewer extensions than the
            // edge it meets. Equal counts cut only when this profile is vertical.
            if (this.mProfielGeometrie3D == null || !this.mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                try
                {
                    // Builds the unsawn sub-profile geometry first; every cut below reads placed
                    // saw bodies from this placement and its partners.
                    this.BepaalProfielGeometrie();
                    DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
                    FrameView aanzicht = ks.Aanzicht;
                    Boolean zaagIsVerstek = false;

                    if (ks.Kozijn.ActiefSegment.Serie.HoofdMateriaal != DhKozijnHoofdMateriaalEnum.Hout)
                    {
                        zaagIsVerstek = true;
                    }

                    // True only for wood. It gates the hole-saw cuts for horizontal profiles, so a
                    // non-wood frame adds no hole saw where no mitre applies.
                    Boolean zaagMetLangte = (ks.Kozijn.ActiefSegment.Serie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout);

                    // Two lists are merged separately at the end, and both resulting models go to
                    // ZaagAf for the base profile in one call.
                    List<DhGeGeometrie> teZaagGeos = new List<DhGeGeometrie>();
                    List<DhGeGeometrie> teZaagGeos2 = new List<DhGeGeometrie>();

                    DhKozijnProfielPlaatsing cRandVorige = null;
                    DhKozijnProfielPlaatsing cRandVolgende = null;

                    //
                    // geindexeerde versie van GeefVerlengdeProfielen.
                    GeefVerlengdeProfielen(out cRandVorige, out cRandVolgende);

                    int basisindex = ProfielSet.IndexBasisProfiel;

                    // Partners come straight from the relation's previous and next edge, not from
                    // a lookup per filling.
                    DhKozijnProfielPlaatsing prftmp0 = this.Relatie.BevatRandVorige;
                    DhKozijnProfielPlaatsing prftmp1 = this.Relatie.BevatRandVolgende;

                    Boolean cRvChg = false;

                    //Eerst bepalen of het tussenprofiel tussen 2 vullingen ligt
                    if (this.IsTussenPlaatsing)
                    {
                        // When the first filling lies counter-clockwise, the extensions are
                        // swapped so that "previous" follows the filling's direction. cRvChg
                        // undoes the swap before the exchange profiles are handled.
                        if (this.IsTegenDeKlok(this.Relatie.AangrenzendeVullingen[0]))
                        {
                            DhKozijnProfielPlaatsing tmpv = cRandVolgende;
                            cRandVolgende = cRandVorige;
                            cRandVorige = tmpv;
                            cRvChg = true;

                        }
                        // Intermediate profiles never get a mitre in this variant.
                        zaagIsVerstek = false;
                        // Profiel heeft verlengden op de plaatsingsrelaties.
                        #region tussenplaatsing

                        // 1ste profiel
                        if (cRandVorige != null)
                        {
                            // A cut is considered only when the begin extension is a different
                            // placement from the previous edge.
                            if (cRandVorige != prftmp0)
                            {
                                // De zaagverlenging voor de 1ste relatie is alleen noodzakelijk
                                // als de verlenging aan de 2e plek van het profiel ligt.
                                DhKozijnProfielPlaatsing r0;
                                DhKozijnProfielPlaatsing r1;
                                (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                                // Only a partner that continues past this segment, with r1
                                // present, triggers the cut; the partner's and r1's saw bodies are
                                // merged into one.
                                if (r1 != null)
                                {
                                    // GeefAantalVerlengden counts the placements stored for each
                                    // extended line; the profile on the line with fewer placements
                                    // is the one that gets cut.
                                    var thisVerlieFnr = GeefAantalVerlengden();
                                    var nVerlieFnr = (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();
                                    // Example: 1 extension against 2 cuts; 2 against 2 cuts only
                                    // when this profile is vertical; 3 against 2 does not cut.
                                    if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                                    {
                                        var vls = new List<DhGeGeometrie> { prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel), r1.GeometrieProfiel.GeefZaag(r1.ProfielSet.IndexBasisProfiel) };
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                        teZaagGeos.Add(zaag);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // cRandVorige is nul
                            // zaag wel als het verlengd profiel het kortst is. bijv. rondom uitsparing.
                            var thisVerlieFnr = GeefAantalVerlengden();
                            var nVerlieFnr = (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                            // Equivalent to thisVerlieFnr < nVerlieFnr: equal counts do not cut
                            // here.
                            if (thisVerlieFnr <= nVerlieFnr && thisVerlieFnr < nVerlieFnr)
                            {
                                DhKozijnVullingPlaatsing vull = Relatie.AangrenzendeVullingen[0];
                                var vls = new List<DhGeGeometrie>();
                                bool alt = false;
                                // The partner's direction around the first filling picks its
                                // normal or alternative body, and alt carries the same choice to
                                // its extensions r0 and r1.
                                if (prftmp0.IsTegenDeKlok(vull))
                                {
                                    vls.Add(prftmp0.GeometrieProfiel.GeefZaagAlternatief(prftmp0.ProfielSet.IndexBasisProfiel));
                                    alt = true;
                                }
                                else
                                    vls.Add(prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel));

                                DhKozijnProfielPlaatsing r0;
                                DhKozijnProfielPlaatsing r1;
                                (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);

                                addZaag(ref vls, r0, alt);
                                addZaag(ref vls, r1, alt);

                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                teZaagGeos.Add(zaag);
                            }
                        }
                        #endregion // tussenplaatsing
                    }
                    else if (cRandVorige == null)
                    {
                        #region bestaande plaatsing

                        // A mitre here needs a non-wood frame, a frame-edge partner and equal
                        // base-profile structure; all three must hold.
                        if (zaagIsVerstek && prftmp0.IsTussenPlaatsing == false && prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), vlak, 500);
                                teZaagGeos.Add(zaag);
                            }
                        }
                        else
                        {
                            // Blok ter grootte van de pasvorm van het aanliggende profiel.
                            DhKozijnPasvorm pasvorm = prftmp0.ProfielSet.PasvormB;
                            // Local plane at the partner's end point, oriented by its start
                            // direction. The block's corners below are given in that plane and
                            // placed globally through NaarGlobaal.
                            DhGeBasisVlakPlat pasvormVlak = new DhGeBasisVlakPlat(prftmp0.Segment.GeefStartRichting(), prftmp0.Segment.EindPunt);
                            DhGePunten pasvormPunten = new DhGePunten();
                            // Closed rectangle from (0,0) to (Xmax, Ymax) of the partner's B fit
                            // shape; the first point is repeated to close the contour.
                            pasvormPunten.Add(new DhGePunt(0, 0, 0));
                            pasvormPunten.Add(new DhGePunt(pasvorm.Xmax, 0, 0));
                            pasvormPunten.Add(new DhGePunt(pasvorm.Xmax, pasvorm.Ymax, 0));
                            pasvormPunten.Add(new DhGePunt(0, pasvorm.Ymax, 0));
                            pasvormPunten.Add(new DhGePunt(0, 0, 0));
                            DhGePolygoon pasvormContour = new DhGePolygoon(pasvormPunten);
                            DhGeGeometrie pasvormGeometrie = new DhGeGeometrie();
                            pasvormGeometrie.Model2D5 = new DhGe3DModel();
                            DhGeMassiefElement pasvormElement = new DhGeMassiefElement(new DhGeSchaalSet(true));
                            // The rectangle is extruded with depth argument 100 and placed through
                            // the plane's NaarGlobaal transformation.
                            pasvormElement.Vorm = new DhGeExtrudedPolygon(pasvormContour, 100, pasvormVlak.NaarGlobaal);
                            pasvormGeometrie.Model2D5.Add(pasvormElement);
                            // This fit-shape block is added on top of the partner bodies chosen
                            // below, not instead of them.
                            teZaagGeos.Add(pasvormGeometrie);

                            // At a meeting point of three profiles, the cut is made against every
                            // profile on the neighbour's extension.
                            if (this.HoekoplossingInkortenBegin)
                            {
                                foreach (DhKozijnProfielPlaatsing prf in aanzicht.ProfielVerlengden[prftmp0.Segment])
                                {
                                    teZaagGeos.Add(prf.GeometrieProfiel.GeefZaag(prf.ProfielSet.IndexBasisProfiel));
                                }
                            }
                            else if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                                teZaagGeos.Add(prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                            else if (zaagMetLangte)
                            {
                                // Hole saw only for wood; for other materials a horizontal profile
                                // gets nothing more at this end.
                                teZaagGeos.Add(prftmp0.GeometrieProfiel.GeefGatZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                            }
                        }
                        #endregion // bestaande plaatsing
                    }

                    // The end side mirrors the begin side, with the partner's r0 as the trigger
                    // instead of r1.
                    if (this.IsTussenPlaatsing)
                    {
                        if (cRandVolgende != null)
                        {
                            // Profiel heeft verlengden op de plaatsingsrelaties.
                            if (cRandVolgende != prftmp1)
                            {
                                // De zaagverlenging voor de 2e relatie is alleen noodzakelijk
                                // als de verlenging aan de 1e plek van het profiel ligt.
                                DhKozijnProfielPlaatsing r0;
                                DhKozijnProfielPlaatsing r1;
                                (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);
                                if (r0 != null)
                                {
                                    var thisVerlieFnr = GeefAantalVerlengden();
                                    var nVerlieFnr = (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();
                                    if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                                    {
                                        // Only the partner's own body is used here, without r0's
                                        // body.
                                        var vls = new List<DhGeGeometrie> { prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel) };
                                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                        teZaagGeos.Add(zaag);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // cRandVolgende is nul
                            // zaag wel als het verlengd profiel het kortst is. bijv. rondom uitsparing.
                            var thisVerlieFnr = GeefAantalVerlengden();
                            var nVerlieFnr = (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                            if (thisVerlieFnr <= nVerlieFnr && thisVerlieFnr < nVerlieFnr)
                            {
                                var vls = new List<DhGeGeometrie>();
                                DhKozijnVullingPlaatsing vull = Relatie.AangrenzendeVullingen[0];
                                bool alt = false;
                                if (prftmp1.IsTegenDeKlok(vull))
                                {
                                    vls.Add(prftmp1.GeometrieProfiel.GeefZaagAlternatief(prftmp1.ProfielSet.IndexBasisProfiel));
                                    alt = true;
                                }
                                else
                                    vls.Add(prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel));

                                DhKozijnProfielPlaatsing r0;
                                DhKozijnProfielPlaatsing r1;
                                (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, this.Segment);

                                addZaag(ref vls, r0, alt);
                                addZaag(ref vls, r1, alt);

                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                teZaagGeos2.Add(zaag);
                            }
                        }
                    }
                    else if (cRandVolgende == null)
                    {
                        if (zaagIsVerstek && prftmp1.IsTussenPlaatsing == false && prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel))
                        {
                            var vlak = this.GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel);
                            if (vlak != null)
                            {
                                DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), vlak, 500);
                                teZaagGeos2.Add(zaag);
                            }
                        }
                        else
                        {
                            DhKozijnPasvorm pasvormB = prftmp1.ProfielSet.PasvormB;

                            if (this.HoekoplossingInkortenEind)
                            {
                                foreach (DhKozijnProfielPlaatsing prf in aanzicht.ProfielVerlengden[prftmp1.Segment])
                                {
                                    teZaagGeos2.Add(prf.GeometrieProfiel.GeefZaag(prf.ProfielSet.IndexBasisProfiel));
                                }
                            }
                            else if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                                teZaagGeos2.Add(prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                            else if (zaagMetLangte)
                            {
                                teZaagGeos2.Add(prftmp1.GeometrieProfiel.GeefGatZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                            }
                        }
                    }

                    // Begin and end cuts stay two separate bodies and are subtracted together.
                    DhGeometrie.DhGeGeometrie zaagMetLangte1 = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos);
                    DhGeometrie.DhGeGeometrie zaagMetLangte2 = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos2);
                    List<DhGe3DModel> localModel = new List<DhGe3DModel>();
                    localModel.Add(zaagMetLangte1.Model2D5);
                    localModel.Add(zaagMetLangte2.Model2D5);
                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel, localModel);

                    #region Wisselprofielen

                    if (GeometrieProfiel.HeeftWisselprofielen)
                    {
                        if (cRvChg)
                        {
                            DhKozijnProfielPlaatsing tmpv = cRandVolgende;
                            cRandVolgende = cRandVorige;
                            cRandVorige = tmpv;
                        }
                        // The cut lists are cleared but not used again; the exchange-profile cuts
                        // are collected in ZaagViews.
                        teZaagGeos.Clear(); teZaagGeos2.Clear();
                        var gridde = this.Relatie.AangrenzendeVullingen;
                        foreach (DhKozijnVullingPlaatsing aKozijn in gridde)
                        {
                            // The side test takes the filling itself instead of a centre point.
                            var isTgd = this.IsTegenDeKlok(aKozijn);
                            List<DhKozijnProfielPlaatsing> lPlRndList = new List<DhKozijnProfielPlaatsing>();
                            List<Boolean> lPlRndTGD = new List<Boolean>();
                            // vorige
                            if (cRandVorige == null)
                            {
                                lPlRndList.Add(this.Relatie.GeefRandVorige(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(aKozijn));
                            }
                            if (cRandVolgende == null)
                            {
                                lPlRndList.Add(this.Relatie.GeefRandVolgende(aKozijn));
                                lPlRndTGD.Add(lPlRndList.Last().IsTegenDeKlok(aKozijn));
                            }
                            if (isTgd)
                            {
                                for (int i = this.ProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
                                {
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    // Extra profiel op rand ophalen. Wisselprofiel prft0
                                    for (int ind = 0; ind < lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        if (lPlRndTGD[ind])
                                        {
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    int indwisframe = this.ProfielSet.IndexBasisProfiel + 1 + i;

                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(indwisframe, prft0, indie);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(indwisframe), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, prft0.ProfielSet.IndexBasisProfiel + 1 + ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                            }
                                        }
                                    }
                                    this.ZaagAf(this.ProfielSet.IndexBasisProfiel + 1 + i, ZaagViews);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < this.ProfielSet.WisselProfielenA.Count; i++)
                                {
                                    List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                    for (int ind = 0; ind < lPlRndList.Count; ind++)
                                    {
                                        DhKozijnProfielPlaatsing prft0 = lPlRndList[ind];
                                        if (lPlRndTGD[ind])
                                        {
                                            var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                            if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                                {
                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, indie);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            var ind2 = i;
                                            if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                            {
                                                if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                                {
                                                    // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                    DhGeBasisVlakPlat vlakWis = this.GeefBasisvlakVerstek(i, prft0, ind2);

                                                    if (vlakWis != null)
                                                    {
                                                        DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), vlakWis, 500);
                                                        ZaagViews.Add(zaag);
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.IsVerticaal(true))
                                                        ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                                }
                                            }
                                            else
                                            {
                                                ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                            }
                                        }
                                    }
                                    this.ZaagAf(i, ZaagViews);
                                }
                            }
                        }
                    }

                    #endregion // Wisselprofielen
                }
                catch (Exception exc)
                {
                    exc.ToString();
                }
            }
            return mProfielGeometrie3D.GeefBewerkt();
        } // GeefGeometrie3DGezaagd_solvono1

        /// <summary>
        /// Finds this profile in the filling's edge list and returns its cyclic neighbours. If this
        /// profile is absent, index 0 is used. With one edge, both neighbours are that edge.
        /// </summary>
        public bool GeefAansluitendePlaatsingen(DhKozijnVullingPlaatsing vulling
        , out DhKozijnProfielPlaatsing volgende, out DhKozijnProfielPlaatsing vorige)
        {
            List<DhKozijnProfielPlaatsing> lst = vulling.Relatie.BevatRandprofielen;
            volgende = null;
            vorige = null;
            int current = 0;
            if (lst.Count > 0)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    if (lst[i] == this)
                    {
                        current = i;
                        break;
                    }
                }
                int cnt = lst.Count;
                // Wraps around the list: with 4 edges and current 0, next is 1 and prev is 3.
                int next = (current + 1) % cnt;
                int prev = (current + cnt - 1) % cnt;
                volgende = lst[next];
                vorige = lst[prev];
                return ((vorige != null) && (volgende != null));
            }
            return false;
        }

        /// <summary>
        /// Counts every placement on this segment's extension, this one included.
        /// </summary>
        public int GeefAantalVerlengden()
        {
            return DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[this.Segment].Count;
        }
        /// <summary>
        /// Same as the solvono1 variant but without try/catch, so exceptions reach the caller.
        /// </summary>
        public DhGeGeometrie GeefGeometrie3DGezaagd_solvono2()
        {
            // Same caching rule as the other sawing methods, but without a try block: any failure
            // reaches the caller.
            if (this.mProfielGeometrie3D == null || !this.mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                BepaalProfielGeometrie();
                Boolean zaagIsVerstek = false;

                if (DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Serie.HoofdMateriaal != DhKozijnHoofdMateriaalEnum.Hout)
                {
                    zaagIsVerstek = true;
                }

                // True only for wood; the hole-saw cuts for horizontal profiles below depend on
                // it.
                Boolean zaagMetLangte = (DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Serie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout);
                List<DhGeGeometrie> teZaagGeos = new List<DhGeGeometrie>();
                List<DhGeGeometrie> teZaagGeos2 = new List<DhGeGeometrie>();
                DhKozijnProfielPlaatsing cRandVorige = null;
                DhKozijnProfielPlaatsing cRandVolgende = null;

                //
                // geindexeerde versie van GeefVerlengdeProfielen.
                GeefVerlengdeProfielen(out cRandVorige, out cRandVolgende);

                Boolean cRvChg = false;

                // An intermediate profile whose first filling lies counter-clockwise swaps its
                // extensions; cRvChg records this so the order is restored before the
                // exchange-profile cuts.
                if (this.IsTussenPlaatsing && this.IsTegenDeKlok(this.Relatie.AangrenzendeVullingen[0]))
                {
                    DhKozijnProfielPlaatsing tmp = cRandVolgende;
                    cRandVolgende = cRandVorige;
                    cRandVorige = tmp;
                    cRvChg = true;
                }

                if (this.IsTussenPlaatsing)
                {
                    // Previous partner from the relation. For an intermediate profile three cases
                    // follow: a distinct extension, an intermediate partner, or a plain frame
                    // partner.
                    DhKozijnProfielPlaatsing prftmp0 = this.Relatie.BevatRandVorige;
                    if (cRandVorige != null)
                    {
                        if (cRandVorige != prftmp0)
                        {
                            DhKozijnProfielPlaatsing r0;
                            DhKozijnProfielPlaatsing r1;

                            (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);
                            if (r1 != null)
                            {
                                var thisVerlieFnr = GeefAantalVerlengden();
                                var nVerlieFnr = (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                                // Example: 1 placement against 2 cuts; 2 against 2 cuts only when
                                // this profile is vertical; 3 against 2 does not cut.
                                if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                                {
                                    var vls = new List<DhGeGeometrie> { prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel), r1.GeometrieProfiel.GeefZaag(r1.ProfielSet.IndexBasisProfiel) };
                                    DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                    teZaagGeos.Add(zaag);
                                }
                            }
                        }
                    }
                    else if (prftmp0.IsTussenPlaatsing)
                    {
                        // cRandVorige is nul
                        // zaag wel als het verlengd profiel het kortst is. bijv. rondom uitsparing.
                        var thisVerlieFnr = GeefAantalVerlengden();
                        var nVerlieFnr = (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                        // Here equal counts also cut, when this profile is vertical.
                        if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                        {
                            DhKozijnVullingPlaatsing vull = Relatie.AangrenzendeVullingen[0];
                            var vls = new List<DhGeGeometrie>();
                            bool alt = false;
                            if (prftmp0.IsTegenDeKlok(vull))
                            {
                                vls.Add(prftmp0.GeometrieProfiel.GeefZaagAlternatief(prftmp0.ProfielSet.IndexBasisProfiel));
                                alt = true;
                            }
                            else
                                vls.Add(prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel));

                            DhKozijnProfielPlaatsing r0;
                            DhKozijnProfielPlaatsing r1;
                            (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);

                            addZaag(ref vls, r0, alt);
                            addZaag(ref vls, r1, alt);

                            DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                            teZaagGeos.Add(zaag);
                        }
                    }
                    else
                    {
                        // A frame-edge partner always cuts an intermediate profile, using the
                        // normal body of the partner and of both its extensions.
                        var vls = new List<DhGeGeometrie>();
                        vls.Add(prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel));

                        DhKozijnProfielPlaatsing r0;
                        DhKozijnProfielPlaatsing r1;
                        (prftmp0 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);

                        addZaag(ref vls, r0, false);
                        addZaag(ref vls, r1, false);

                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                        teZaagGeos.Add(zaag);
                    }
                }
                else if (cRandVorige == null)
                {
                    DhKozijnProfielPlaatsing prftmp0 = this.Relatie.BevatRandVorige;
                    // The single & evaluates EqualsStructuur even when zaagIsVerstek is false.
                    if (prftmp0.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel) & zaagIsVerstek)
                    {
                        teZaagGeos.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp0, prftmp0.ProfielSet.IndexBasisProfiel), 500));
                    }
                    else if (this.HoekoplossingInkortenBegin == true)
                    {
                        foreach (DhKozijnProfielPlaatsing prf in DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[prftmp0.Segment])
                        {
                            teZaagGeos.Add(prf.GeometrieProfiel.GeefZaag(prf.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    else if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                        teZaagGeos.Add(prftmp0.GeometrieProfiel.GeefZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                    else if (zaagMetLangte)
                    {
                        teZaagGeos.Add(prftmp0.GeometrieProfiel.GeefGatZaag(prftmp0.ProfielSet.IndexBasisProfiel));
                    }
                }

                if (this.IsTussenPlaatsing)
                {
                    DhKozijnProfielPlaatsing prftmp1 = this.Relatie.BevatRandVolgende;
                    if (cRandVolgende != null)
                    {
                        if (cRandVolgende != prftmp1)
                        {
                            DhKozijnProfielPlaatsing r0;
                            DhKozijnProfielPlaatsing r1;
                            (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);

                            if (r0 != null)
                            {
                                var thisVerlieFnr = GeefAantalVerlengden();
                                var nVerlieFnr = (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                                if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                                {
                                    // At the end, the partner's body is merged with r0's body
                                    // before it is added.
                                    var vls = new List<DhGeGeometrie> { prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel), r0.GeometrieProfiel.GeefZaag(r0.ProfielSet.IndexBasisProfiel) };
                                    DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                                    teZaagGeos.Add(zaag);
                                }
                            }
                        }
                    }
                    else if (prftmp1.IsTussenPlaatsing)
                    {
                        // cRandVolgende is nul
                        // zaag wel als het verlengd profiel het kortst is. bijv. rondom uitsparing.
                        var thisVerlieFnr = GeefAantalVerlengden();
                        var nVerlieFnr = (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefAantalVerlengden();

                        if (thisVerlieFnr <= nVerlieFnr && (thisVerlieFnr < nVerlieFnr || IsVerticaal(true)))
                        {
                            var vls = new List<DhGeGeometrie>();
                            DhKozijnVullingPlaatsing vull = Relatie.AangrenzendeVullingen[0];
                            bool alt = false;
                            if (prftmp1.IsTegenDeKlok(vull))
                            {
                                vls.Add(prftmp1.GeometrieProfiel.GeefZaagAlternatief(prftmp1.ProfielSet.IndexBasisProfiel));
                                alt = true;
                            }
                            else
                                vls.Add(prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel));

                            DhKozijnProfielPlaatsing r0;
                            DhKozijnProfielPlaatsing r1;
                            (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);

                            addZaag(ref vls, r0, alt);
                            addZaag(ref vls, r1, alt);

                            DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                            teZaagGeos2.Add(zaag);
                        }
                    }
                    else
                    {
                        // Mirror of the begin side: a frame-edge partner always cuts, with the
                        // normal bodies of the partner and both extensions.
                        var vls = new List<DhGeGeometrie>();
                        vls.Add(prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel));

                        DhKozijnProfielPlaatsing r0;
                        DhKozijnProfielPlaatsing r1;
                        (prftmp1 as DhKozijnProfielKaderPlaatsing).GeefVerlengdeProfielen(out r0, out r1, null);

                        addZaag(ref vls, r0, false);
                        addZaag(ref vls, r1, false);

                        DhGeometrie.DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeometrieSamenVoegen(vls);
                        teZaagGeos2.Add(zaag);
                    }
                }
                else if (cRandVolgende == null)
                {
                    DhKozijnProfielPlaatsing prftmp1 = this.Relatie.BevatRandVolgende;
                    // Same mitre test as at the begin, again with the single &.
                    if (prftmp1.ProfielSet.BasisProfiel.EqualsStructuur(this.ProfielSet.BasisProfiel) & zaagIsVerstek)
                    {
                        teZaagGeos2.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(this.ProfielSet.IndexBasisProfiel), GeefBasisvlakVerstek(this.ProfielSet.IndexBasisProfiel, prftmp1, prftmp1.ProfielSet.IndexBasisProfiel), 500));
                    }
                    else if (this.HoekoplossingInkortenEind == true)
                    {
                        foreach (DhKozijnProfielPlaatsing prf in DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[prftmp1.Segment])
                        {
                            teZaagGeos2.Add(prf.GeometrieProfiel.GeefZaag(prf.ProfielSet.IndexBasisProfiel));
                        }
                    }
                    else if (!DhKozijnExtensions.IsHorizontaal(this.Richting))
                        teZaagGeos2.Add(prftmp1.GeometrieProfiel.GeefZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                    else if (zaagMetLangte)
                    {
                        teZaagGeos2.Add(prftmp1.GeometrieProfiel.GeefGatZaag(prftmp1.ProfielSet.IndexBasisProfiel));
                    }
                }

                DhGeometrie.DhGeGeometrie zaagMetLangte1 = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos);
                DhGeometrie.DhGeGeometrie zaagMetLangte2 = DhKozijnGeometrieHelper.GeometrieSamenVoegen(teZaagGeos2);
                List<DhGe3DModel> localModel = new List<DhGe3DModel>();
                localModel.Add(zaagMetLangte1.Model2D5);
                localModel.Add(zaagMetLangte2.Model2D5);
                this.ZaagAf(this.ProfielSet.IndexBasisProfiel, localModel);

                #region Wisselprofielen

                if (GeometrieProfiel.HeeftWisselprofielen)
                {
                    // Undoes the swap of the extensions made for a counter-clockwise first
                    // filling.
                    if (cRvChg)
                    {
                        DhKozijnProfielPlaatsing tmp = cRandVolgende;
                        cRandVolgende = cRandVorige;
                        cRandVorige = tmp;
                    }
                    teZaagGeos.Clear(); teZaagGeos2.Clear();
                    var gridde = this.Relatie.AangrenzendeVullingen;
                    foreach (DhKozijnVullingPlaatsing aKozijn in gridde)
                    {
                        var isTgd = this.IsTegenDeKlok(aKozijn);
                        List<DhKozijnProfielPlaatsing> lst = new List<DhKozijnProfielPlaatsing>();
                        List<Boolean> lstTGD = new List<Boolean>();
                        // vorige
                        if (cRandVorige == null)
                        {
                            lst.Add(this.Relatie.GeefRandVorige(aKozijn));
                            lstTGD.Add(lst.Last().IsTegenDeKlok(aKozijn));
                        }
                        if (cRandVolgende == null)
                        {
                            lst.Add(this.Relatie.GeefRandVolgende(aKozijn));
                            lstTGD.Add(lst.Last().IsTegenDeKlok(aKozijn));
                        }
                        if (isTgd)
                        {
                            for (int i = this.ProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
                            {
                                List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                for (int ind=0;ind<lst.Count;ind++)
                                {
                                    DhKozijnProfielPlaatsing prft0 = lst[ind];
                                    if (lstTGD[ind])
                                    {
                                        var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                        if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                        {
                                            if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                            {
                                                int indwisframe = this.ProfielSet.IndexBasisProfiel + 1 + i;

                                                // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(indwisframe), this.GeefBasisvlakVerstek(indwisframe, prft0, indie), 500);
                                                ZaagViews.Add(zaag);
                                            }
                                            else
                                            {
                                                if (this.IsVerticaal(true))
                                                    ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                        }
                                    }
                                    else
                                    {
                                        var ind2 = i;
                                        if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                        {
                                            if (this.ProfielSet.WisselProfielenB[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                            {
                                                // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), this.GeefBasisvlakVerstek(i, prft0, prft0.ProfielSet.IndexBasisProfiel + 1 + ind2), 500);
                                                ZaagViews.Add(zaag);
                                            }
                                            else
                                            {
                                                if (this.IsVerticaal(true))
                                                    ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                            }
                                        }
                                        else
                                        {
                                            ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenB.Count, ind2 + 1));
                                        }
                                    }
                                }
                                this.ZaagAf(this.ProfielSet.IndexBasisProfiel + 1 + i, ZaagViews);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < this.ProfielSet.WisselProfielenA.Count; i++)
                            {
                                List<DhGeGeometrie> ZaagViews = new List<DhGeGeometrie>();
                                for (int ind = 0; ind < lst.Count; ind++)
                                {
                                    DhKozijnProfielPlaatsing prft0 = lst[ind];
                                    if (lstTGD[ind])
                                    {
                                        var indie = prft0.ProfielSet.WisselProfielenB.Count - i;
                                        if (prft0.ProfielSet.WisselProfielenB.Count > i)
                                        {
                                            if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenB[indie]))
                                            {
                                                // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), this.GeefBasisvlakVerstek(i, prft0, indie), 500);
                                                ZaagViews.Add(zaag);
                                            }
                                            else
                                            {
                                                if (this.IsVerticaal(true))
                                                    ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                            }
                                        }
                                        else
                                        {
                                            ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(prft0.ProfielSet.WisselProfielenA.Count, indie + 1));
                                        }
                                    }
                                    else
                                    {
                                        var ind2 = i;
                                        if (prft0.ProfielSet.WisselProfielenA.Count > i)
                                        {
                                            if (this.ProfielSet.WisselProfielenA[i].EqualsStructuur(prft0.ProfielSet.WisselProfielenA[ind2]))
                                            {
                                                // Bepaal de geometrie van het zaagvlak van de aanliggende en huidige profiel.
                                                DhGeGeometrie zaag = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(i), this.GeefBasisvlakVerstek(i, prft0, ind2), 500);
                                                ZaagViews.Add(zaag);
                                            }
                                            else
                                            {
                                                if (this.IsVerticaal(true))
                                                    ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                            }
                                        }
                                        else
                                        {
                                            ZaagViews.Add(prft0.GeometrieProfiel.GeefZaag(ind2 + 1, prft0.ProfielSet.WisselProfielenB.Count));
                                        }
                                    }
                                }
                                this.ZaagAf(i, ZaagViews);
                            }
                        }
                    }
                }

                #endregion // Wisselprofielen
            }
            // Reached only when every step above succeeded or the cache was already filled.
            return mProfielGeometrie3D.GeefBewerkt();
        } // GeefGeometrie3DGezaagd_solvono2

        /// <summary>
        /// Collects insertion points for this profile in global coordinates. Every point added
        /// comes from the B fit shape and is offset by the flattened begin point p.
        /// </summary>
        public List<DhKozijnInvoegPunt> GeefInvoegpunten()
        {
            // Invoegpunt van het profiel bepalen.
            DhGePunt p = GeefSegment3D().BeginPunt;
            // Keeps only the coordinate across the profile: y is zeroed for vertical profiles and
            // x for horizontal ones, before the point goes to the view.
            if (this.IsVerticaal(true))
                p.y = 0;
            else
                p.x = 0;
            // p is taken into global coordinates through the front-view section of the schematic
            // view.
            p = DhKozijnSessieFactory.Huidig().Aanzicht.AanzichtSchematisch.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarGlobaal(p);
            List<DhKozijnInvoegPunt> invoegpunten = new List<DhKozijnInvoegPunt>();
            // Fit shapes that do not allow insertion give an empty list.
            if (!ProfielSet.PasvormB.KanInvoegen)
                return invoegpunten;
            //gebruik SOLRADEX invoegpunten indien gedefinieerd en neem dan object coordinatensysteem mee
            DhGePunt pPunt3 = null, pPunt6 = null, pPunt11 = null;
            // A missing SOLRADEX point leaves the variable null, and the fallback from the fit shape is
            // used instead.
            try
            {
                // Named points are searched in the geometry of the last profile in the set. A
                // failure in one lookup leaves it and the later ones null, because all three share
                // one try block.
                pPunt3 = DhKozijnGeometrieHelper.GeefSOLRADEXInvoegpunt(ProfielSet.Profielen.Last().Geometrie, "asdinv05");
                pPunt6 = DhKozijnGeometrieHelper.GeefSOLRADEXInvoegpunt(ProfielSet.Profielen.Last().Geometrie, "asdinv06");
                pPunt11 = DhKozijnGeometrieHelper.GeefSOLRADEXInvoegpunt(ProfielSet.Profielen.Last().Geometrie, "asdinv11");
            }
            catch { }
            // Whether a 3D segment correction exists is passed to three of the fit-shape lookups;
            // the inner-wall point is requested without that flag.
            DhGePunt invDMV = ProfielSet.PasvormB.GeefInvoegpuntVoorkantNegge(Segment3DCorrectie != null);
            DhGePunt invDAS = ProfielSet.PasvormB.GeefInvoegpuntAanhechtingSpouwlat(Segment3DCorrectie != null);
            DhGePunt invVB = ProfielSet.PasvormB.GeefInvoegpuntVensterbank(Segment3DCorrectie != null);
            DhGePunt invBW = ProfielSet.PasvormB.GeefInvoegpuntBinnenwand();
            // Fallback points go from the schematic section to global coordinates, through the
            // placement matrix, and are offset by p; the order matters.
            if (pPunt3 == null && invDMV != null)
            {
                invDMV = ProfielSet.Geometrie.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarGlobaal(invDMV);
                invDMV = invDMV * TransformatieMatrix;
                invDMV = p + invDMV;
                invoegpunten.Add(new DhKozijnInvoegPunt(invDMV, "ASDINV05", DhKozijnInvoegPuntTypeEnum.VormvastePlaatsing));
            }
            if (pPunt6 == null && invDAS != null)
            {
                invDAS = ProfielSet.Geometrie.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarGlobaal(invDAS);
                invDAS = invDAS * TransformatieMatrix;
                invDAS = p + invDAS;
                invoegpunten.Add(new DhKozijnInvoegPunt(invDAS, "ASDINV06", DhKozijnInvoegPuntTypeEnum.VormvastePlaatsing));
            }
            if (pPunt11 == null && invVB != null)
            {
                invVB = ProfielSet.Geometrie.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarGlobaal(invVB);
                invVB = invVB * TransformatieMatrix;
                invVB = p + invVB;
                invoegpunten.Add(new DhKozijnInvoegPunt(invVB, "ASDINV11", DhKozijnInvoegPuntTypeEnum.VormvastePlaatsing));
            }
            if (invBW != null)
            {
                invBW = ProfielSet.Geometrie.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarGlobaal(invBW);
                invBW = invBW * TransformatieMatrix;
                invBW = p + invBW;
                // The inner-wall point gets an empty label and the plain insertion-point type, and
                // it is added whenever it exists, independent of the named points.
                invoegpunten.Add(new DhKozijnInvoegPunt(invBW, "", DhKozijnInvoegPuntTypeEnum.DhInvoegPunt));
            }
            return invoegpunten;
        }

        /// <summary>
        /// Probeert het soort kozijnstijl passend bij de opgegeven naam te bepalen aan de hand van
        /// de algemene naam van het invoegtype.
        /// </summary>
        /// <param name="Naam">naam het invoerpuntobject</param>
        /// <returns>Een geldige waarde, mits deze overeenkwam met een al bekend type kozijnstijl,
        /// anders wordt DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag geretourneerd.</returns>
        public static DhKozijnStijlInvoegTypeEnum VanNaamNaarInvoegType(String Naam)
        {
            // Checks are in priority order, and the first match wins: a name with both "koppel"
            // and "hoek" maps to coupling.
            if (Naam.Contains("koppel"))
                return DhKozijnStijlInvoegTypeEnum.StijlKoppel;
            // String.Contains is case-sensitive, so a name with "Koppel" does not match "koppel".
            // A null name throws at the first test.
            if (Naam.Contains("inmetsel"))
                return DhKozijnStijlInvoegTypeEnum.StijlNBvT;
            if (Naam.Contains("montage"))
                return DhKozijnStijlInvoegTypeEnum.StijlMontage;
            if (Naam.Contains("omklemmend"))
                return DhKozijnStijlInvoegTypeEnum.StijlOmklemmend;
            if (Naam.Contains("renovatie"))
                return DhKozijnStijlInvoegTypeEnum.StijlRenovatie;
            if (Naam.Contains("zonder aanslag"))
                return DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
            if (Naam.Contains("vliesgevel"))
                return DhKozijnStijlInvoegTypeEnum.StijlVliesgevel;
            // "verborgen" maps to the same type as "montage".
            if (Naam.Contains("verborgen"))
                return DhKozijnStijlInvoegTypeEnum.StijlMontage;
            if (Naam.Contains("hoek"))
                return DhKozijnStijlInvoegTypeEnum.StijlHoek;
            return DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
        } // VanNaamNaarInvoegType

        /// <summary>
        /// Geeft de code die bij een stijl invoegtype hoort volgens het SOLRADEX protocol.
        /// </summary>
        /// <param name="StijlType">De in te geven stijlsoort.</param>
        /// <returns>SOLRADEX code op basis van het geselecteerde stijltype.</returns>
        public static String VanInvoegTypeNaarCode(DhKozijnStijlInvoegTypeEnum StijlType)
        {
            // Every value VanNaamNaarInvoegType can return has a case here, so
            // GeefInvoegtypeSOLRADEX does not reach the exception.
            switch (StijlType)
            {
                case DhKozijnStijlInvoegTypeEnum.StijlKoppel: return "00";
                case DhKozijnStijlInvoegTypeEnum.StijlInmetsel: return "01";
                case DhKozijnStijlInvoegTypeEnum.StijlMontage: return "02";
                case DhKozijnStijlInvoegTypeEnum.StijlOmklemmend: return "03";
                case DhKozijnStijlInvoegTypeEnum.StijlRenovatie: return "04";
                case DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag: return "05";
                case DhKozijnStijlInvoegTypeEnum.StijlVliesgevel: return "06";
                case DhKozijnStijlInvoegTypeEnum.StijlDeVries: return "07";
                case DhKozijnStijlInvoegTypeEnum.StijlNBvT: return "08";
                case DhKozijnStijlInvoegTypeEnum.StijlHoek: return "13";
                // Types that have no code, StijlMontage being reached twice aside, throw. The map
                // and the reverse map below must stay in step.
                default: throw new DhException("KozijnStijlInvoegType is niet bekend");
            }
        }

        /// <summary>
        /// Geeft het stijl invoegtype dat bij een code volgens het SOLRADEX protocol hoort.
        /// </summary>
        /// <param name="Code">De SOLRADEX code.</param>
        /// <returns>Het stijltype, of null als de code niet bekend is.</returns>
        public static DhKozijnStijlInvoegTypeEnum? VanCodeNaarInvoegType(String Code)
        {
            // Exact string match: "5" gives null. Round trip: "13" gives StijlHoek, and
            // VanInvoegTypeNaarCode(StijlHoek) gives "13" again.
            switch (Code)
            {
                case "00": return DhKozijnStijlInvoegTypeEnum.StijlKoppel;
                case "01": return DhKozijnStijlInvoegTypeEnum.StijlInmetsel;
                case "02": return DhKozijnStijlInvoegTypeEnum.StijlMontage;
                case "03": return DhKozijnStijlInvoegTypeEnum.StijlOmklemmend;
                case "04": return DhKozijnStijlInvoegTypeEnum.StijlRenovatie;
                case "05": return DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
                case "06": return DhKozijnStijlInvoegTypeEnum.StijlVliesgevel;
                case "07": return DhKozijnStijlInvoegTypeEnum.StijlDeVries;
                case "08": return DhKozijnStijlInvoegTypeEnum.StijlNBvT;
                case "13": return DhKozijnStijlInvoegTypeEnum.StijlHoek;
                // An unknown code gives null rather than an exception, unlike the forward mapping.
                default: return null;
            }
        }

        /// <summary>
        /// Geeft het type KozijnStijl voor de profiel van deze kozijnplaatsing.
        /// </summary>
        /// <returns>Stijltype van dit profiel.</returns>
        public String GeefInvoegtypeSOLRADEX()
        {
            String sType = String.Empty;

            DhKozijnPasvorm pv = ProfielSet.PasvormB;
            // Only fit shapes of the kind Gat get a code; all others return an empty string.
            if (pv.Soort == DhKozijnPasvormSoortEnum.Gat)
            {
                // Example: a Gat fit shape whose name contains "omklemmend" gives StijlOmklemmend
                // and then code "03".
                sType = VanInvoegTypeNaarCode(VanNaamNaarInvoegType(pv.Naam));
            }

            return sType;
        }

        /// <summary>
        /// Gives two points across the profile at its 3D midpoint when the line crosses the
        /// profile; otherwise the list stays empty.
        /// </summary>
        public override DhGePunten GeefMaatlijnPunten(DhGePolylijn snijlijn)
        {
            DhGePunten punten = new DhGePunten();
            DhGePunt snijpunt;
            if (SnijdtLijn(snijlijn, out snijpunt))
            {
                DhGePunt p = GeefSegment3D().GeefTussenPunt();
                // Absolute distances of the left and right bounds from the profile axis. The wider
                // side goes toward the side that the segment direction implies.
                List<Double> xcs = new List<double> { Math.Abs(ProfielSet.BasisProfiel.Bounds2D.LinksOnderVoor.x), Math.Abs(ProfielSet.BasisProfiel.Bounds2D.RechtsOnderVoor.x) };
                // The sign of the start direction decides which side gets the larger offset.
                bool segDirNeg = DhKozijnExtensions.IsNegatief(GeefSegment3D().GeefStartRichting());
                Double xmin = xcs.Min();
                Double xmax = xcs.Max();
                DhGePunt p1, p2;
                // Horizontal profiles measure along y and vertical ones along x. Example: with
                // xmin 20 and xmax 50, a positive direction gives y - 50 to y + 20.
                if (DhKozijnExtensions.IsHorizontaal(this.ToepassingRichting))
                {
                    if (segDirNeg)
                    {
                        p1 = new DhGePunt(p.x, p.y - xmin, p.z);
                        p2 = new DhGePunt(p.x, p.y + xmax, p.z);
                    }
                    else
                    {
                        p1 = new DhGePunt(p.x, p.y - xmax, p.z);
                        p2 = new DhGePunt(p.x, p.y + xmin, p.z);
                    }
                }
                else
                {
                    if (segDirNeg)
                    {
                        // Example: xmin 20 and xmax 50 on a vertical profile with a negative
                        // direction give x - 50 to x + 20.
                        p1 = new DhGePunt(p.x - xmax, p.y, p.z);
                        p2 = new DhGePunt(p.x + xmin, p.y, p.z);
                    }
                    else
                    {
                        p1 = new DhGePunt(p.x - xmin, p.y, p.z);                       
                        p2 = new DhGePunt(p.x + xmax, p.y, p.z);
                    }
                }
                // p1 always lies before p2 on the measuring axis, since both offsets are absolute
                // values applied in opposite directions.
                punten.Add(p1);
                punten.Add(p2);
            }
            return punten;
        } // GeefMaatlijnPunten

        /// <summary>
        /// Builds a closed four-sided outline around the 2D segment from the set's left and right
        /// bounds.
        /// </summary>
        public DhGePolygoon GeefProfielOmtrek()
        {
            DhGePolygoon lContour = new DhGePolygoon();
            // An empty bounding box is reported as a session error and null is returned; callers
            // must handle null.
            if (this.ProfielSet.Bounds2D.Empty)
            {
                string errorMeld = string.Format("Kan geen boundingbox bepalen voor {0}. Fout in CAD?", ProfielSet.NaamVolledig);
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, errorMeld, errorMeld));
                DhKozijnSessieFactory.Huidig().Errors.Exception(new Exception(errorMeld));
                return null;
            }
            // Right and left x bounds of the whole set, used as signed offsets, not as absolute
            // widths.
            var lbr = this.ProfielSet.Bounds2D.RechtsOnderVoor.x;
            var lbl = this.ProfielSet.Bounds2D.LinksOnderVoor.x;

            // For a Y-mirrored profile the left and right bounds are swapped.
            if (this.ProfielSet.BasisProfiel.SpiegelY)
            {
                lbl = this.ProfielSet.Bounds2D.RechtsOnderVoor.x;
                lbr = this.ProfielSet.Bounds2D.LinksOnderVoor.x;
            }

            // Both long edges are offsets of the segment relative to the Z axis, one by the right
            // bound and one by the left bound.
            DhGeSegment lvSeg = this.Segment.MaakOffset(DhGeRichting.ZAs(), lbr);
            DhGeSegment achSeg = this.Segment.MaakOffset(DhGeRichting.ZAs(), lbl);
            // draaien zodat de omtrek "rondom" is.
            achSeg.DraaiOm();
            // Example: with the segment from A to B, lvSeg runs A' to B'. After reversal achSeg
            // runs B'' to A''. The connectors join B' to B'' and A'' to A', so the ring runs in
            // one direction.
            DhGeSegment voSeg = new DhGeLijnSegment(lvSeg.EindPunt, achSeg.BeginPunt);
            DhGeSegment naSeg = new DhGeLijnSegment(achSeg.EindPunt, lvSeg.BeginPunt);

            lContour.Add(lvSeg);
            lContour.Add(voSeg);
            lContour.Add(achSeg);
            lContour.Add(naSeg);
            lContour.Sluit();
            return lContour;
        }

        public override double GeefOffset3D()
        {
            Double offset3D = 0;
            // An empty bounding box is reported and gives an offset of 0, so the 3D segment then
            // lies on the 2D segment.
            if (this.ProfielSet.Bounds2D.Empty)
            {
                string errorMeld = string.Format("Kan geen boundingbox bepalen voor {0}. Fout in CAD?", ProfielSet.NaamVolledig);
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, errorMeld, errorMeld));
                DhKozijnSessieFactory.Huidig().Errors.Exception(new Exception(errorMeld));
                return offset3D;
            }
            // This overload uses the base profile's bounds; the overload below uses the bounds of
            // the whole set.
            offset3D = DhKozijnGeometrieHelper.GeefOffset3D(ProfielSet.BasisProfiel.Bounds2D, Uitlijning);
            return offset3D;
        }

        public override double GeefOffset3D(DhKozijnProfielUitlijningEnum uitlijning)
        {
            // Used when an alignment other than the stored one is needed; the stored alignment is
            // left as it is.
            return DhKozijnGeometrieHelper.GeefOffset3D(ProfielSet.Bounds2D, new DhKozijnProfielUitlijning(uitlijning));
        }
        /// <summary>
        /// The 3D segment is cached in mSegment3D and built once. The knippen argument is not used.
        /// </summary>
        public override DhGeSegment GeefSegment3D(bool knippen=true)
        {
            if (mSegment3D == null)
            {
                // rPrf and rVul record the first edge profile with a 3D segment, around a filling
                // that lists this profile, and that filling; teUit stops the search once one is
                // found.
                DhKozijnProfielPlaatsing rPrf = null;
                DhKozijnVullingPlaatsing rVul = null;
                Boolean teUit = false;

                var sessie = DhKozijnSessieFactory.Huidig();
                double offset3D = GeefOffset3D();
                // Start segment: the 2D segment offset by minus the alignment offset.
                DhGeSegment tseg = this.Segment.MaakOffset(DhGeRichting.ZAs(), -offset3D);
                var rrRel = Relatie;
                if (rrRel != null)
                {
                    foreach (var apr in rrRel.AangrenzendeVullingen)
                    {
                        if (!teUit)
                        {
                            if (apr.Relatie == null)
                            {
                                // A filling without relation data is reported, and the search goes
                                // on with the next filling.
                                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "geef3dsegement", "Vulling heeft geen data " + apr.ToepassingOmschrijving));
                            }
                            else if (apr.Relatie.BevatRandprofielen.Contains(this))
                            {
                                var lpnt = apr.Basisvlak.Oppervlak.BoundingBox.Midden;
                                foreach (var kprf in apr.Relatie.BevatRandprofielen)
                                {
                                    // The first edge profile with a 3D segment wins, so the result
                                    // follows the order of BevatRandprofielen.
                                    if (!teUit && kprf.HeefSegment3D)
                                    {
                                        var pa = kprf.ProfielSet.PasvormA;
                                        if (kprf.IsTegenDeKlok(lpnt))
                                            pa = kprf.ProfielSet.PasvormB;
                                        rPrf = kprf;
                                        rVul = apr;
                                        teUit = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Because mSegment3D is set here, a call back into this method during rPrf's own
                // computation returns the cached segment instead of building it again.
                mSegment3D = tseg;
                if (rPrf != null && rVul != null)
                {
                    // This profile's fit shape facing the found filling: A, or B when the
                    // filling's centre lies counter-clockwise.
                    var lpP = this.ProfielSet.PasvormA;
                    var vpnt = rVul.Basisvlak.Oppervlak.BoundingBox.Midden;
                    if (IsTegenDeKlok(vpnt))
                        lpP = this.ProfielSet.PasvormB;
                    // The neighbour uses B only when its set is intermediate and the filling lies
                    // counter-clockwise from it; a frame-edge neighbour always uses A.
                    var rpP = rPrf.ProfielSet.PasvormA;
                    if (rPrf.ProfielSet.IsTussenProfiel && rPrf.IsTegenDeKlok(vpnt))
                        rpP = rPrf.ProfielSet.PasvormB;
                    try
                    {
                        DhGePunt ldpt = lpP.Ankerpunt;
                        DhGePunt rdpt = rpP.Ankerpunt;
                        // Height shift = the difference between the anchor points of the two fit
                        // shapes plus the current z difference of the segments. Example: anchors
                        // 10 and 4 with a z gap of -6 give 0, so no correction.
                        double lh = (ldpt.z - rdpt.z);
                        // rPrf's own 3D segment, which is computed now if it is not cached yet.
                        double vh = rPrf.GeefSegment3D().BeginPunt.z - mSegment3D.BeginPunt.z;
                        double s = lh + vh;
                        if (!s.EqualsMetTolerantie(0, DhGePunt.PuntTolerantie))
                        {
                            DhGePunt verplaats = new DhGePunt(0, 0, s);
                            this.CorrigeerSegment3D(verplaats);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading the anchors leaves the segment uncorrected, and
                        // nothing is reported.
                        ex.ToString();
                    }
                }

                // Verlengde profielen aan begin en einde bepalen; daar blijft het segment op zijn plek.
                DhKozijnPlaatsingRelatie eigenRelatie = Relatie;
                DhKozijnProfielPlaatsing verlengdBegin = null;
                DhKozijnProfielPlaatsing verlengdEind = null;
                // When several placements touch an end, the last one in the list is kept, since
                // the loop does not stop.
                foreach (DhKozijnProfielPlaatsing verlengde in DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[Segment])
                {
                    if (verlengde != this)
                    {
                        DhGeSegment verlengdSegment = verlengde.Segment;
                        DhGePunt oBeg = new DhGePunt(verlengdSegment.BeginPunt.x, verlengdSegment.BeginPunt.y, 0);
                        DhGePunt oEin = new DhGePunt(verlengdSegment.EindPunt.x, verlengdSegment.EindPunt.y, 0);
                        DhGePunt cBeg = new DhGePunt(Segment.BeginPunt.x, Segment.BeginPunt.y, 0);
                        DhGePunt cEin = new DhGePunt(Segment.EindPunt.x, Segment.EindPunt.y, 0);
                        // Begin and end are compared on x and y only, so placements at different
                        // heights on one extension are still found. The second check compares the
                        // full point including z.
                        if (cBeg.Equals(oBeg) || Segment.BeginPunt.Equals(oEin))
                            verlengdBegin = verlengde;
                        if (cEin.Equals(oBeg) || Segment.EindPunt.Equals(oEin))
                            verlengdEind = verlengde;
                    }
                }
                // The filling whose outline is used: the one found in the search, else the first
                // adjacent filling, else none.
                DhKozijnVullingPlaatsing eersteVulling = eigenRelatie != null ? eigenRelatie.AangrenzendeVullingen.FirstOrDefault() : null;
                DhKozijnVullingPlaatsing contourVulling = rVul ?? eersteVulling;
                DhGePunt oorspronkelijkBegin = mSegment3D.BeginPunt;
                DhGePunt oorspronkelijkEind = mSegment3D.EindPunt;
                if (contourVulling != null)
                {
                    // The contour is built from that filling's edge profiles; it is computed even
                    // when the extension step below does not apply.
                    DhGePolygoon contour = DhKozijnGeometrieHelper.BepaalContourPolygoon(contourVulling.Relatie.BevatRandprofielen, contourVulling, false, false);
                    // Only a single-filling edge profile is extended to the filling outline; the
                    // ends that have an extension are then put back in place.
                    if (Relatie.AangrenzendeVullingen.Count == 1 && !IsTussenPlaatsing)
                        DhGeometrieExtensions.Verlengen(mSegment3D, contour, false);
                }
                if (verlengdBegin != null)
                    mSegment3D.BeginPunt = oorspronkelijkBegin;
                if (verlengdEind != null)
                    mSegment3D.EindPunt = oorspronkelijkEind;
            }

            // A copy is returned so that the correction does not change the cached segment.
            DhGeSegment retval = mSegment3D.Copy() as DhGeSegment;
            //
            // Bewuste keuze om correctie alleen op het te retouneren segment te doen.
            // ivm 2d weergave op basis van geometrie. 
            if (Segment3DCorrectie != null)
                retval.Transformeer(Segment3DCorrectie);
            return retval;
        }

        public void GeefVerlengdeProfielen(
        out DhKozijnProfielPlaatsing verlengdVorige, out DhKozijnProfielPlaatsing verlengdVolgende, DhGeSegment controleSegment = null)
        {
            // Both outputs start null and stay null for an end that no other placement touches.
            verlengdVorige = null;
            verlengdVolgende = null;
            // Point comparisons in this block use a tolerance of 2.
            using (new DhGePuntTolerantieOverride(2))
            {
                // Only placements stored under this segment in the view's extension map are
                // candidates.
                foreach (var c in DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[Segment])
                {
                    if (c != this)
                    {
                        DhGePunt oBegin = c.Segment.BeginPunt;
                        DhGePunt oEind = c.Segment.EindPunt;

                        // z is dropped from both segments, so placements at different heights on
                        // one line still match.
                        DhGePunt oBeg = new DhGePunt(oBegin.x, oBegin.y, 0d);
                        DhGePunt oEin = new DhGePunt(oEind.x, oEind.y, 0);

                        DhGePunt cBeg = new DhGePunt(Segment.BeginPunt.x, Segment.BeginPunt.y, 0);
                        DhGePunt cEin = new DhGePunt(Segment.EindPunt.x, Segment.EindPunt.y, 0);

                        // With a control segment, only extensions that touch one of its ends are
                        // considered.
                        if (controleSegment != null)
                        {
                            var cseg0 = controleSegment.BeginPunt;
                            var cseg1 = controleSegment.EindPunt;

                            // Example: control segment (0,0)-(0,100) and candidate
                            // (0,100)-(50,100): the candidate's begin equals the control end, so
                            // it stays in.
                            var rv02 = cseg0.Equals(oBeg) || cseg0.Equals(oEin);
                            var rv03 = cseg1.Equals(oBeg) || cseg1.Equals(oEin);
                            if (rv02 == false && rv03 == false)
                                continue;
                        }

                        if (verlengdVorige == null)
                        {
                            if (cBeg.Equals(oBeg) || cBeg.Equals(oEin))
                            {
                                verlengdVorige = c;
                            }
                        }
                        if (verlengdVolgende == null)
                        {
                            // Example: this segment (0,0)-(100,0) and candidate (100,0)-(200,0):
                            // cEin equals oBeg, so the candidate becomes verlengdVolgende.
                            if (cEin.Equals(oBeg) || cEin.Equals(oEin))
                            {
                                verlengdVolgende = c;
                            }
                        }
                        // Stops as soon as both ends are found; for each end the first match is
                        // kept.
                        if ((verlengdVorige != null) && (verlengdVolgende != null))
                        {
                            break;
                        }
                    }
                }
            }
        } // GeefVerlengdeProfielen

        /// <summary>
        /// Example: with this segment (0,0)-(100,0), an edge (100,0)-(100,80) is returned; an edge
        /// (0,80)-(0,0) is not.
        /// </summary>
        public DhKozijnProfielPlaatsing geefRandVorige(List<DhKozijnProfielPlaatsing> randen)
        {
            DhKozijnProfielPlaatsing retVal = null;
            DhGePunt brbp = Segment.BeginPunt;
            DhGePunt brep = Segment.EindPunt;

            foreach (var rprft in randen)
            {
                if (rprft != this)
                {
                    // Only the begin points of the other edges are compared.
                    if (rprft.Segment.BeginPunt.Equals(brbp) || rprft.Segment.BeginPunt.Equals(brep))
                    {
                        retVal = rprft;
                        break;
                    }
                }
            }
            return retVal;
        }


        /// <summary>
        /// Geeft het verlengde profiel waarvan het begin of het einde
        /// gelijk is aan het controlepunt.
        /// </summary>
        /// <param name="controlePunt">Het punt waarop het verlengde profiel moet aansluiten.</param>
        /// <returns>Het gevraagde verlengde profiel, of null als deze niet gevonden kan worden.</returns>
        public DhKozijnProfielPlaatsing GeefVerlengdeProfiel(DhGePunt controlePunt)
        {
            DhKozijnProfielPlaatsing retValue = null;
            List<DhKozijnProfielPlaatsing> Verlengden = DhKozijnSessieFactory.Huidig().Aanzicht.ProfielVerlengden[Segment];
            // z is set to 0 on the control point and on the candidate points below, so only x and
            // y decide.
            DhGePunt cBeg = new DhGePunt(controlePunt.x, controlePunt.y, 0);
            using (new DhGePuntTolerantieOverride(2))
            {
                foreach (DhKozijnProfielPlaatsing c in Verlengden)
                {
                    // null entries in the list are skipped.
                    if (c != this && c != null)
                    {
                        DhGePunt oBegin = c.Segment.BeginPunt;
                        DhGePunt oEind = c.Segment.EindPunt;

                        DhGePunt oBeg = new DhGePunt(oBegin.x, oBegin.y, 0d);
                        DhGePunt oEin = new DhGePunt(oEind.x, oEind.y, 0);

                        if (cBeg.Equals(oBeg) || cBeg.Equals(oEin))
                        {
                            retValue = c;
                            break;
                        }
                    }
                }
            }
            return retValue;
        }


        /// <summary>
        /// Splitst het profiel op de opgegeven knippunten.
        /// </summary>
        /// <param name="knipPunten">De punten waarop geknipt wordt.</param>
        /// <param name="nieuwePlaatsingen">De nieuw gemaakte plaatsingen.</param>
        /// <returns>Is het profiel gesplitst.</returns>
        public bool Splits(List<DhGePunt> knipPunten, out List<DhKozijnProfielKaderPlaatsing> nieuwePlaatsingen)
        {
            // Starts empty. On a false result the list holds zero or one piece, and nothing has
            // been registered in the view.
            nieuwePlaatsingen = new List<DhKozijnProfielKaderPlaatsing>();

            DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
            DhGeometrie.DhGeRichting segDir = this.Segment.GeefStartRichting();
            // Cut points are sorted by their projection on the segment direction, so the pieces
            // run in order. The list needs at least one point.
            knipPunten = knipPunten.OrderBy(c => segDir.InProduct(new DhGeRichting(c))).ToList();
            // lp is the lowest cut point; each piece runs from lp to the next point.
            DhGePunt lp = knipPunten[0];
            // Example: segment (0,0)-(100,0) with points (100,0), (0,0), (40,0) sorts to 0, 40,
            // 100. That gives pieces (0,0)-(40,0) and (40,0)-(100,0): two pieces, so the split is
            // registered.
            for (int i = 1; i < knipPunten.Count; i++)
            {
                DhGePunt p = knipPunten[i];
                // A pair that spans exactly the whole segment is skipped, so no copy of the
                // complete profile is made.
                if (!Segment.BeginPunt.Equals(lp) || !Segment.EindPunt.Equals(p))
                {
                    // A pair where both points equal the end point adds no zero-length piece.
                    if (Segment.EindPunt.Equals(p) && Segment.EindPunt.Equals(lp))
                        continue;
                    DhGeometrie.DhGeLijnSegment segment = new DhGeometrie.DhGeLijnSegment(lp, p);
                    // Pieces whose midpoint lies off the segment are dropped, for example pieces
                    // between points outside the profile.
                    if (Segment.PuntOp(segment.GeefTussenPunt()))
                    {
                        DhKozijnProfielKaderPlaatsing profielNieuw = new DhKozijnProfielKaderPlaatsing(
                            this.ProfielSet, this.Varianten, this.Basisvlak, segment, this.Uitlijning, this.Tekenstijl);
                        nieuwePlaatsingen.Add(profielNieuw);
                    }
                    // lp moves on only inside this branch; after a skipped full-span pair, the
                    // next piece still starts at the old lp.
                    lp = p;
                }
            }
            // A single piece counts as no split; nothing is registered in that case.
            if (nieuwePlaatsingen.Count > 1)
            {
                foreach (DhKozijnProfielKaderPlaatsing pln in nieuwePlaatsingen)
                {
                    // Each piece takes over this placement's status and is added to the view's
                    // profiles and, under this segment's key, to the extension map.
                    pln.PlaatsingStatus = this.PlaatsingStatus;
                    ks.Aanzicht.Profielen.Add(pln);

                    // Bijwerken profiel-lengte in Profielverlengden.
                    ks.Aanzicht.ProfielVerlengden.Add(Segment, pln);
                }
                List<DhKozijnProfielPlaatsing> splist = new List<DhKozijnProfielPlaatsing>();
                splist.AddRange(nieuwePlaatsingen);
                // The relation store is given this placement and the pieces, in their sorted
                // order.
                ks.Aanzicht.Relaties.Splits(this, splist);
            }
            return (nieuwePlaatsingen.Count > 1);
        } // Splits

        public bool Splits(DhGeSegment segment, out List<DhKozijnProfielKaderPlaatsing> nieuwePlaatsingen)
        {
            DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
            nieuwePlaatsingen = new List<DhKozijnProfielKaderPlaatsing>();
            this.Copy();
            Int32 index = 0;
            // The argument is copied, so reversing it does not change the caller's segment.
            DhGeSegment Locsegment = segment.Copy() as DhGeSegment;
            // A dot product below -0.9 means the segment runs in the opposite direction, so it is
            // reversed to match this profile.
            if (Locsegment.GeefStartRichting().Genormaliseerd().InProduct(Segment.GeefStartRichting().Genormaliseerd()) < -0.9)
                Locsegment.DraaiOm();

            bool beginOpBegin = Segment.BeginPunt.Equals(Locsegment.BeginPunt);
            bool beginOpEind = Segment.BeginPunt.Equals(Locsegment.EindPunt);
            // The begin point matching both ends means a segment of zero length, so nothing is
            // split.
            if (beginOpBegin && beginOpEind)
                return false;

            // The end is split first, and then the begin. Both splits work on this profile's
            // original segment.
            DhGeSegment nwSegment0 = Segment.Splits(Locsegment.EindPunt);
            DhGeSegment nwSegment1 = Segment.Splits(Locsegment.BeginPunt);
            // Neither end of the given segment splits this one, so nothing changes.
            if (nwSegment1 == null && nwSegment0 == null)
                return false;

            if (nwSegment1 != null && nwSegment0 != null)
            {
                // segment gaat midden door het huidige profiel heen.
                var tSeg = this.Segment;
                // This profile keeps the middle piece; the new placements get the pieces before
                // and after it.
                this.Segment = nwSegment1;
                DhKozijnProfielKaderPlaatsing nuProf0 = new DhKozijnProfielKaderPlaatsing(
                                    this.ProfielSet, this.Varianten, this.Basisvlak, tSeg, this.Uitlijning, this.Tekenstijl);
                DhKozijnProfielKaderPlaatsing nuProf1 = new DhKozijnProfielKaderPlaatsing(
                                    this.ProfielSet, this.Varianten, this.Basisvlak, nwSegment0, this.Uitlijning, this.Tekenstijl);
                nieuwePlaatsingen.Add(nuProf0);
                nieuwePlaatsingen.Add(nuProf1);
                // Order handed on: nuProf0, this, nuProf1.
                index = 1;
            }
            else if (nwSegment0 != null)
            {
                DhKozijnProfielKaderPlaatsing nuProf = new DhKozijnProfielKaderPlaatsing(
                    this.ProfielSet, this.Varianten, this.Basisvlak, nwSegment0, this.Uitlijning, this.Tekenstijl);
                nieuwePlaatsingen.Add(nuProf);
                // Order handed on: this, then the new piece.
                index = 0;
            }
            else if (nwSegment1 != null)
            {
                var tSeg = this.Segment;
                this.Segment = nwSegment1;
                DhKozijnProfielKaderPlaatsing nuProf = new DhKozijnProfielKaderPlaatsing(
                    this.ProfielSet, this.Varianten, this.Basisvlak, tSeg, this.Uitlijning, this.Tekenstijl);
                nieuwePlaatsingen.Add(nuProf);
                // Order handed on: the new piece, then this.
                index = 1;
            }
            if (segment != null)
            {
                foreach (DhKozijnProfielKaderPlaatsing pln in nieuwePlaatsingen)
                {
                    pln.PlaatsingStatus = this.PlaatsingStatus;
                    ks.Aanzicht.Profielen.Add(pln);

                    // Bijwerken profiel-lengte in Profielverlengden.
                    ks.Aanzicht.ProfielVerlengden.Add(Segment, pln);
                }
            }
            List<DhKozijnProfielPlaatsing> splist = new List<DhKozijnProfielPlaatsing>();
            splist.AddRange(nieuwePlaatsingen);
            // index puts this profile at its place in the order of the pieces for the relation
            // update.
            splist.Insert(index, this);
            ks.Aanzicht.Relaties.Splits(this, splist);
            // Returns true whenever at least one split point took effect.
            return true; 
        } // Splits
        /// <summary>
        /// Older split variant, kept as Obsolete; superseded by Splits(DhGeSegment, ...).
        /// </summary>
        [Obsolete]
        public bool Splits_org(DhGeSegment segment, out List<DhKozijnProfielKaderPlaatsing> nieuwePlaatsingen)
        {
            DhKozijnSessie ks = DhKozijnSessieFactory.Huidig();
            DhKozijnProfielKaderPlaatsing prf = (DhKozijnProfielKaderPlaatsing)this.Copy();
            Int32 index = 0;
            nieuwePlaatsingen = new List<DhKozijnProfielKaderPlaatsing>();
            DhGeSegment Locsegment = segment.Copy() as DhGeSegment;
            if (Locsegment.GeefStartRichting().Genormaliseerd().InProduct(Segment.GeefStartRichting().Genormaliseerd()) < -0.9)
                Locsegment.DraaiOm();

            // Equal lengths, compared exactly as doubles, mean no split.
            if (Segment.Lengte() == Locsegment.Lengte())
                return false;

            // Only a longer profile is split; a shorter one returns false below.
            if (Segment.Lengte() > Locsegment.Lengte())
            {
                if (Segment.BeginPunt.Equals(Locsegment.BeginPunt))
                {
                    DhGeSegment nwSegment = Segment.Splits(Locsegment.EindPunt);
                    DhKozijnProfielKaderPlaatsing nuProf = new DhKozijnProfielKaderPlaatsing(
                        this.ProfielSet, this.Varianten, this.Basisvlak, nwSegment, this.Uitlijning, this.Tekenstijl);
                    nieuwePlaatsingen.Add(nuProf);
                    index = 0;
                }
                else
                if (Segment.EindPunt.Equals(Locsegment.EindPunt))
                {
                    DhGeSegment nwSegment = Segment.Splits(Locsegment.BeginPunt);
                    var tSeg = this.Segment;
                    this.Segment = nwSegment;
                    DhKozijnProfielKaderPlaatsing nuProf = new DhKozijnProfielKaderPlaatsing(
                        this.ProfielSet, this.Varianten, this.Basisvlak, tSeg, this.Uitlijning, this.Tekenstijl);
                    nieuwePlaatsingen.Add(nuProf);
                    index = 1;
                }
                else
                {
                    DhGeSegment nwSegment0 = Segment.Splits(Locsegment.EindPunt);
                    DhGeSegment nwSegment1 = Segment.Splits(Locsegment.BeginPunt);
                    var tSeg = this.Segment;
                    this.Segment = nwSegment1;
                    DhKozijnProfielKaderPlaatsing nuProf0 = new DhKozijnProfielKaderPlaatsing(
                                        this.ProfielSet, this.Varianten, this.Basisvlak, tSeg, this.Uitlijning, this.Tekenstijl);
                    DhKozijnProfielKaderPlaatsing nuProf1 = new DhKozijnProfielKaderPlaatsing(
                                        this.ProfielSet, this.Varianten, this.Basisvlak, nwSegment0, this.Uitlijning, this.Tekenstijl);
                    nieuwePlaatsingen.Add(nuProf0);
                    nieuwePlaatsingen.Add(nuProf1);
                    index = 1;
                }
                if (segment != null)
                {
                    foreach (DhKozijnProfielKaderPlaatsing pln in nieuwePlaatsingen)
                    {
                        pln.PlaatsingStatus = this.PlaatsingStatus;
                        ks.Aanzicht.Profielen.Add(pln);

                        // Bijwerken profiel-lengte in Profielverlengden.
                        ks.Aanzicht.ProfielVerlengden.Add(Segment, pln);
                    }
                }
                List<DhKozijnProfielPlaatsing> splist = new List<DhKozijnProfielPlaatsing>();
                splist.AddRange(nieuwePlaatsingen);
                splist.Insert(index, this);
                ks.Aanzicht.Relaties.Splits(this, splist);
                return true; 
            }
            return  false;
        } // Splits_org

        public override void VariantenVernieuwen()
        {
            // Variants are rebuilt from contra copies of the fit shapes; the B side is used only
            // for intermediate profiles.
            DhKozijnPasvorm nieuweA = this.ProfielSet.PasvormA.Copy(DhKozijnPasvormSoortEnum.Contra);
            DhKozijnPasvorm nieuweB = null;
            if (this.IsTussenPlaatsing)
            {
                nieuweB = this.ProfielSet.PasvormB.Copy(DhKozijnPasvormSoortEnum.Contra);
            }
            // ToepassingHoek is passed on, and the result replaces the variant list.
            this.Varianten = DhKozijnProfielSetKader.Maak(nieuweA, nieuweB, this.ToepassingHoek, false).Cast<DhKozijnProfielSet>().ToList();
        }


        public void Verschaal(FrameGridCell nieuwVlak)
        {
            int Index = -1;
            DhGePolygoon buitenkant = nieuwVlak.OorspronkelijkeBuitenkant;
            DhGeSegment segment = this.Segment;
            for (Int32 i = 0; i < buitenkant.Count; i++)
            {
                // Finds this segment in the cell's original outline and takes the segment at the
                // same index from the transformed outline. If nothing matches, nothing changes.
                if (buitenkant[i].EqualsKozijnen(segment))
                {
                    Index = i;
                    // The base plane is replaced before the segment, and Herteken runs last.
                    Basisvlak = nieuwVlak.TekenVlak;
                    DhGePolygoon gpoly = nieuwVlak
                        .TekenVlak
                        .Oppervlak
                        .BasisVlak
                        .TransformeerNaarGlobaal(
                        nieuwVlak.TekenVlak.Oppervlak.Buitenkant
                        ) as DhGePolygoon;
                    // Relies on the transformed outline keeping the same segment order as the
                    // original, so index i picks the matching edge.
                    Segment = gpoly[Index];
                    Herteken();
                    return;
                }
            }
        }

        #region XML lezen

        internal override void XmlWrite(XmlNode ParentNode)
        {
            // The element is named after the full class name and carries version 1. The base data
            // goes inside it, which is why XmlRead passes on the first child.
            XmlNode EigenNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(EigenNode, mKlasseVersie);
            base.XmlWrite(EigenNode);
        }

        internal override void XmlRead(XmlNode ParentNode)
        {
            // The base data sits in the first child, under the element written by XmlWrite.
            base.XmlRead(ParentNode.FirstChild);
            // A.d.h.v. profielset het correcte tekenstijl zetten.
            // Deze value is overigens multi-interpretable itt tekenstijlen aanzichtplaatsingen en glasplaatsingen.
            this.Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel;
        }
        #endregion // XML lezen

        #region Protected Methodes

        protected override void BepaalProfielGeometrie()
        {
            // Nothing is built when the base profile has no geometry; mProfielGeometrie3D then
            // stays null.
            if (this.ProfielSet.BasisProfiel.Geometrie != null)
            {
                // Geometry is built once and then cached; resetting mProfielGeometrie3D is what
                // makes it rebuild.
                if (this.mProfielGeometrie3D == null)
                {
                    DhKozijnPlaatsingRelatie relatie = Relatie;
                    if (relatie == null)
                    {
                        // The missing relation is logged to the session, and Relatie is read once
                        // more before giving up.
                        String msg = "Het profiel heeft geen relaties? " + this.ProfielSet.NaamVolledig + ", " + DebuggerDisplay + " ";
                        DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, msg, msg));
                        relatie =Relatie;
                        if (relatie == null)
                            return;
                    }
                    // Begin and end partners; their segments are used to shorten the sub-profiles
                    // at sharp corners below.
                    DhKozijnProfielPlaatsing prftmp0 = relatie.BevatRandVorige;
                    DhKozijnProfielPlaatsing prftmp1 = relatie.BevatRandVolgende;
                    if (IsTussenPlaatsing)
                    {
                        // Both tests compare with the ends of the previous edge when choosing
                        // whether to swap.
                        if (!Segment.BeginPunt.Equals(prftmp0.Segment.BeginPunt) && !Segment.BeginPunt.Equals(prftmp0.Segment.EindPunt))
                        {
                            prftmp0 = relatie.BevatRandVolgende;
                            prftmp1 = relatie.BevatRandVorige;
                        }
                    }
                    // Sharp-corner tests: false is passed for the begin partner and true for the
                    // end partner.
                    Boolean maaktScherpeHoekB = MaaktScherpeHoekMet(prftmp0, false);
                    Boolean maaktScherpeHoekE = MaaktScherpeHoekMet(prftmp1, true);

                    // This object is what the guard above tests, so the steps below run once per
                    // placement until it is reset.
                    mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);
                    //
                    // Basisprofiel
                    DhGeSegment segment = this.GeefSegment3D();

                    // A side profiles sit below the base index and are placed from the base
                    // outward. Each one is shifted by the difference between anchor points,
                    // converted to the view's local coordinates.
                    for (int tel = ProfielSet.IndexBasisProfiel - 1; tel >= 0; tel--)
                    {
                        // Sub-profiles without geometry are skipped and get no entries at their
                        // index.
                        if (this.ProfielSet.Profielen[tel].Geometrie != null)
                        {
                            DhGeTransformatie transfor = new DhGeTransformatie();
                            // Anchor of this A profile's contra B fit shape.
                            DhGePunt pln = ((DhKozijnProfielWissel)this.ProfielSet.Profielen[tel]).PasvormContraB.Ankerpunt;
                            // Example: with two A profiles, tel 1 reads A fit shape 0 and tel 0
                            // reads A fit shape 1.
                            DhGePunt pnt = ProfielSet.GeefPasvormA(ProfielSet.WisselProfielenA.Count - (tel + 1)).Ankerpunt - pln;
                            // The offset is taken into the sub-profile's own section first and
                            // then into the schematic view's default section, in that order.
                            pnt = ProfielSet.Profielen[tel].Geometrie.Snedes[this.ProfielSet.Profielen[tel].Snedetype].TransformeerNaarLokaal(pnt);
                            pnt = DhKozijnSessieFactory.Huidig().Aanzicht.AanzichtSchematisch.Snedes[default(SnedeType)].TransformeerNaarLokaal(pnt);
                            DhGeSegment tmpSegment = segment.Copy() as DhGeSegment;
                            DhGeRichting fd = tmpSegment.GeefStartRichting().Genormaliseerd();
                            // The x offset flips depending on direction and orientation, and for
                            // horizontal profiles x and y are swapped, so the offset stays across
                            // the profile.
                            if ((!fd.IsNegatief() && this.IsVerticaal(true)) || (fd.IsNegatief() && !this.IsVerticaal(true)))
                                pnt = new DhGePunt(pnt.x * -1, pnt.y, pnt.z);
                            if (!this.IsVerticaal(true))
                                pnt = new DhGePunt(pnt.y, pnt.x, pnt.z);
                            transfor.Verplaats(pnt);
                            tmpSegment.Transformeer(transfor);
                            if (maaktScherpeHoekB)
                            {
                                // At a sharp corner the shifted segment is shortened against the
                                // partner's segment, using this sub-profile's height.
                                Inkorten(tmpSegment, prftmp0.Segment, ProfielSet.Profielen[tel].Bounds2D.Hoogte);
                            }
                            if (maaktScherpeHoekE)
                            {
                                Inkorten(tmpSegment, prftmp1.Segment, ProfielSet.Profielen[tel].Bounds2D.Hoogte);
                            }
                            DhGeGeometrie orgGeo = ProfielSet.Profielen[tel].Geometrie.Copy() as DhGeGeometrie;

                            // The placed segment and shift are stored in PlaatsingInfo at the same
                            // index as the geometry.
                            this.PlaatsingInfo[tel].Segment = tmpSegment;
                            this.PlaatsingInfo[tel].Transformatie = transfor;
                            this.GeometrieProfiel.ZetOrigineel(tel, this.PlaatsProfielOverSegment3D(tmpSegment, orgGeo, this.ProfielSet.Profielen[tel].Transformatie3D));

                            // The sleeve colour is set only around building the extrusion and
                            // reset right after.
                            DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(null, false);
                            this.GeometrieProfiel.ZetExtrusie(tel, this.PlaatsProfielAlsExtrusie(tmpSegment, orgGeo, this.ProfielSet.Profielen[tel].Transformatie3D, this.ProfielSet.Profielen[tel].SpiegelX));
                            DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ResetHulsKleur();

                            // Normal and alternative saw bodies are placed over the same shifted
                            // segment.
                            this.GeometrieProfiel.ZetZaag(tel, this.PlaatsProfielOverSegment3D(tmpSegment, this.ProfielSet.Profielen[tel].ZaagGeometrie, this.ProfielSet.Profielen[tel].Transformatie3D));
                            this.GeometrieProfiel.ZetZaagAlternatief(tel, this.PlaatsProfielOverSegment3D(tmpSegment, this.ProfielSet.Profielen[tel].AlternatieveZaagGeometrie, this.ProfielSet.Profielen[tel].Transformatie3D));
                        }
                    }
                    DhKozijnBasisProfiel psbp = ProfielSet.Profielen[ProfielSet.IndexBasisProfiel];
                    DhGeGeometrie Geometrie = psbp.Geometrie.Copy() as DhGeGeometrie;
                    // The base profile uses the 3D segment itself, with no shift, and stores no
                    // transformation.
                    this.PlaatsingInfo[ProfielSet.IndexBasisProfiel].Segment = segment;
                    this.GeometrieProfiel.ZetOrigineel(this.ProfielSet.IndexBasisProfiel, this.PlaatsProfielOverSegment3D(segment, Geometrie, psbp.Transformatie3D));

                    DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(null, false);
                    this.GeometrieProfiel.ZetExtrusie(this.ProfielSet.IndexBasisProfiel, this.PlaatsProfielAlsExtrusie(segment, Geometrie, psbp.Transformatie3D, psbp.SpiegelX));
                    DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ResetHulsKleur();
                    this.GeometrieProfiel.ZetZaag(this.ProfielSet.IndexBasisProfiel, this.PlaatsProfielOverSegment3D(segment, psbp.ZaagGeometrie, psbp.Transformatie3D));
                    // The alternative saw is set for the base profile only when it has a B rebate
                    // fit shape.
                    if ((this.ProfielSet.BasisProfiel as DhKozijnProfielKader).HeeftPasvormSponningB)
                        this.GeometrieProfiel.ZetZaagAlternatief(this.ProfielSet.IndexBasisProfiel, this.PlaatsProfielOverSegment3D(segment, psbp.AlternatieveZaagGeometrie, psbp.Transformatie3D));
                    // A hole saw is stored only when the base profile defines one.
                    if (psbp.GatZaagGeometrie != null)
                        this.GeometrieProfiel.ZetGatZaag(this.ProfielSet.IndexBasisProfiel, this.PlaatsProfielOverSegment3D(segment, psbp.GatZaagGeometrie, psbp.Transformatie3D));

                    // B exchange profiles follow the base index; each is placed using the rebate
                    // anchor of the profile directly before it.
                    for (int tel = ProfielSet.IndexBasisProfiel + 1; tel < this.ProfielSet.Profielen.Count; tel++)
                    {
                        if (this.ProfielSet.Profielen[tel].Geometrie != null)
                        {
                            DhGeTransformatie transfor = new DhGeTransformatie();
                            DhGePunt pln;
                            // Each B side profile is anchored to the rebate of the profile
                            // directly before it: a frame profile uses rebate B, an exchange
                            // profile rebate A.
                            if (this.ProfielSet.Profielen[tel - 1] is DhKozijnProfielKader)
                            {
                                pln = ((DhKozijnProfielKader)this.ProfielSet.Profielen[tel - 1]).PasvormSponningB.Ankerpunt;
                            }
                            else
                            {
                                pln = ((DhKozijnProfielWissel)this.ProfielSet.Profielen[tel - 1]).PasvormSponningA.Ankerpunt;
                            }
                            DhGePunt pnt = ((DhKozijnProfielWissel)this.ProfielSet.Profielen[tel]).PasvormContraB.Ankerpunt;
                            // Example: a previous rebate anchor (30,10,0) and a contra anchor
                            // (5,10,0) give offset (25,0,0), before the section transforms and
                            // flips below.
                            DhGePunt fnt = pln - pnt;
                            fnt = this.ProfielSet.Profielen[tel].Geometrie.Snedes[this.ProfielSet.Profielen[tel].Snedetype].TransformeerNaarLokaal(fnt);
                            fnt = DhKozijnSessieFactory.Huidig().Aanzicht.AanzichtSchematisch.Snedes[default(SnedeType)].TransformeerNaarLokaal(fnt);
                            // Example, for offset (25,4,0) after the transforms: vertical with a
                            // positive direction gives (-25,4,0). Horizontal with a negative
                            // direction gives (-25,4,0), which becomes (4,-25,0) after the swap.
                            if (!segment.GeefStartRichting().IsNegatief() && this.IsVerticaal(true) || segment.GeefStartRichting().IsNegatief() && !this.IsVerticaal(true))
                                fnt = new DhGePunt(fnt.x * -1, fnt.y, fnt.z);
                            if (!this.IsVerticaal(true))
                                fnt = new DhGePunt(fnt.y, fnt.x, fnt.z);
                            transfor.Verplaats(fnt);
                            DhGeSegment tmpSegment = ((DhGeObject)segment).Copy() as DhGeSegment;
                            tmpSegment.Transformeer(transfor);
                            if (maaktScherpeHoekB)
                            {
                                Inkorten(tmpSegment, prftmp0.Segment, ProfielSet.Profielen[tel].Bounds2D.Hoogte);
                            }
                            if (maaktScherpeHoekE)
                            {
                                Inkorten(tmpSegment, prftmp1.Segment, ProfielSet.Profielen[tel].Bounds2D.Hoogte);
                            }
                            DhGeGeometrie orgGeo = ProfielSet.Profielen[tel].Geometrie.Copy() as DhGeGeometrie;

                            this.PlaatsingInfo[tel].Segment = tmpSegment;
                            this.PlaatsingInfo[tel].Transformatie = transfor;
                            DhGeGeometrie geplaatsteGeo = this.PlaatsProfielOverSegment3D(tmpSegment, orgGeo, this.ProfielSet.Profielen[tel].Transformatie3D);
                            this.GeometrieProfiel.ZetOrigineel(tel, geplaatsteGeo);
                            DhGeGeometrie orgExtrusieGeo = this.PlaatsProfielAlsExtrusie(tmpSegment, orgGeo, this.ProfielSet.Profielen[tel].Transformatie3D, this.ProfielSet.Profielen[tel].SpiegelX);
                            this.GeometrieProfiel.ZetExtrusie(tel, orgExtrusieGeo);
                            this.GeometrieProfiel.ZetZaag(tel, this.PlaatsProfielOverSegment3D(tmpSegment, this.ProfielSet.Profielen[tel].ZaagGeometrie, this.ProfielSet.Profielen[tel].Transformatie3D));
                            this.GeometrieProfiel.ZetZaagAlternatief(tel, this.PlaatsProfielOverSegment3D(tmpSegment, this.ProfielSet.Profielen[tel].AlternatieveZaagGeometrie, this.ProfielSet.Profielen[tel].Transformatie3D));
                        }
                    }
                }
            }
        } // BepaalProfielGeometrie

        #endregion // Protected Methodes

        #endregion // Methodes
    } // DhKozijnProfielKaderPlaatsing
} // TelroRix
