/*
 * Breaks every shape element in a list at the span between a begin point and an end point, and
 * edits the list in place. A 1D element's polyline is cut where those points project onto it. A 2D
 * element's outer polygon is cut along two lines through them in the bevel direction. Either way
 * the element yields at most a before, a middle and an after piece. Before and after pieces keep
 * the element's heights, while the middle piece survives only as the parts of the element's height
 * band below and above this operation's band, so in 2D or without height info it is dropped.
 * Linear placements receive a copy of the operation instead of being cut.
 */
using LorsaLin;
using System;

namespace DhGeometrie
{
    /// <summary>
    /// Omschrijft een operatie die een lijn onderbreekt met een afschuining.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("3011F3AE-BCA7-409E-8446-DB4E1484E7A9")]
    public class DhGeElementOperatieLijnOnderbreken : DhGeElementOperatie
    {
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGeRichting mAfschuinRichting;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGePunt mBeginPunt;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGePunt mEindPunt;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGeHoogteInfo mHoogteInfo;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private bool mSluitLijn;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeElementOperatieLijnOnderbreken()
        {
            // Begin and end points start as new default points, and mHoogteInfo stays null, which
            // makes BewerkLijnvormig skip the height split and drop every middle piece.
            mAfschuinRichting = new DhGeRichting();
            mBeginPunt = new DhGePunt();
            mEindPunt = new DhGePunt();
            // Closing segments that the 2D cut adds to the polygons are visible unless SluitLijn
            // is set to false.
            mSluitLijn = true;
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Operatie">Instantie waarvan dit een copy moet worden.</param>
        public DhGeElementOperatieLijnOnderbreken(
            DhGeElementOperatieLijnOnderbreken Operatie
        ) : base(Operatie)
        {
            // Points and direction are copied, so the new operation can be transformed or edited
            // without changing the source operation's geometry.
            mAfschuinRichting = Operatie.mAfschuinRichting.Copy() as DhGeRichting;
            mBeginPunt = Operatie.mBeginPunt.Copy() as DhGePunt;
            mEindPunt = Operatie.mEindPunt.Copy() as DhGePunt;
            // Height info is optional, so the null-conditional copy leaves it null when the source
            // has none.
            mHoogteInfo = Operatie.mHoogteInfo?.Copy() as DhGeHoogteInfo;
            mSluitLijn = Operatie.mSluitLijn;
        }

        //Properties
        /// <summary>
        /// Afschuinrichting
        /// </summary>
        public DhGeRichting AfschuinRichting
        {
            get { return mAfschuinRichting; }
            // The setter stores the given object as is, so later edits made through the caller's
            // reference reach this operation too; BeginPunt, EindPunt and HoogteInfo are stored
            // the same way.
            set { mAfschuinRichting = value; }
        }
        /// <summary>
        /// Beginpunt
        /// </summary>
        public DhGePunt BeginPunt
        {
            get { return mBeginPunt; }
            set { mBeginPunt = value; }
        }
        /// <summary>
        /// Eindpunt
        /// </summary>
        public DhGePunt EindPunt
        {
            get { return mEindPunt; }
            set { mEindPunt = value; }
        }
        /// <summary>
        /// Hoogteinfo
        /// </summary>
        public DhGeHoogteInfo HoogteInfo
        {
            get { return mHoogteInfo; }
            // Setting this to null turns the height split off, so middle pieces are removed
            // instead of being kept as lower and upper parts.
            set { mHoogteInfo = value; }
        }
        /// <summary>
        /// SluitLijn
        /// </summary>
        public bool SluitLijn
        {
            get { return mSluitLijn; }
            set { mSluitLijn = value; }
        }

        /// <summary>
        /// Pas de operatie toe op een lijnvormige 1D of 2D plaatsing. Alleen gebruiken
        /// wanneer hij in het container object gezet wordt.
        /// </summary>
        /// <param name="OorspronkelijkePlaatsing">De oorspronkelijke plaatsing van het element.</param>
        /// <param name="VormElementen">De vormelementen.</param>
        /// <param name="Van">Van het lijnstuk.</param>
        /// <param name="Tot">Tot het lijnstuk.</param>
        /// <param name="Voor2D">Optie voor het toepassen op een 2D model.</param>
        public override void BewerkLijnvormig(
            DhGe2DLijnvormigePlaatsing OorspronkelijkePlaatsing,
            DhGeElementen VormElementen,
            double Van,
            double Tot,
            bool Voor2D
        )
        {
            //Doorloop VormElementen
            for (int I = 0; I < VormElementen.Count; I++)
            {
                DhGeElement Element = VormElementen[I];
                // All four heights stay 0.0 unless both height infos resolve; then FysAHoogte1 and
                // FysAHoogte3 are not positive and no middle piece is placed.
                double FysHoogte = 0.0;
                double FysAHoogte1 = 0.0;
                double FysAHoogte2 = 0.0;
                double FysAHoogte3 = 0.0;
                //Bepaal afbeeld hoogte
                double OperatieAfbeeldbareHoogte;
                double OperatieTeMakenHoogte;
                // The split runs only for a 3D result where both this operation and the element
                // resolve their heights; the two out values are used as a bottom level and a
                // height, so their sum is a top.
                if (
                    !Voor2D &&
                    mHoogteInfo != null &&
                    Element.HoogteInfo != null &&
                    mHoogteInfo.GeefAfbeeldHoogte(out OperatieAfbeeldbareHoogte, out OperatieTeMakenHoogte) &&
                    Element.HoogteInfo.GeefAfbeeldHoogte(out double ElementAfbeeldbareHoogte, out double ElementTeMakenHoogte)
                )
                {
                    FysHoogte = ElementAfbeeldbareHoogte;
                    // FysAHoogte1 is the height of the lower remaining part, from the element's
                    // bottom up to the operation's bottom. Example: an element with bottom 0 and
                    // height 3000 and an operation with bottom 1000 and height 1200 give FysHoogte
                    // 0 and FysAHoogte1 1000.
                    FysAHoogte1 = OperatieAfbeeldbareHoogte - FysHoogte;
                    // If the operation starts above the element's top, the lower part is capped at
                    // the element's full height. For example, an operation bottom of 4000 over an
                    // element of 0 and 3000 gives 3000, not 4000.
                    if ((FysHoogte + FysAHoogte1) > (ElementAfbeeldbareHoogte + ElementTeMakenHoogte))
                    {
                        FysAHoogte1 = (ElementAfbeeldbareHoogte + ElementTeMakenHoogte) - FysHoogte;
                    }
                    // FysAHoogte2 is where the upper part starts: the operation's top, raised to
                    // the element's bottom if it lies lower. In the example it is 1000 + 1200 =
                    // 2200.
                    FysAHoogte2 = OperatieAfbeeldbareHoogte + OperatieTeMakenHoogte;
                    if (FysAHoogte2 < ElementAfbeeldbareHoogte)
                    {
                        FysAHoogte2 = ElementAfbeeldbareHoogte;
                    }
                    // FysAHoogte3 is the height of the upper part, from FysAHoogte2 to the
                    // element's top: 3000 - 2200 = 800 in the example. It is zero or negative when
                    // the operation reaches the top, and then no upper part is made.
                    FysAHoogte3 =
                        (ElementAfbeeldbareHoogte + ElementTeMakenHoogte) - FysAHoogte2;
                }
                if (Element is DhGe1DElement)
                {
                    //Element is 1D
                    DhGePolylijn ElementPolylijn = (Element as DhGe1DElement).Polylijn;
                    // Positions along the operation are measured as inner products with the
                    // unnormalised vector from begin to end point; OperatieLengte serves as the
                    // far bound for them and 0 as the near bound.
                    DhGeRichting OperatieRichting = new DhGeRichting(mBeginPunt, mEindPunt);
                    double OperatieLengte = mBeginPunt.Afstand2(EindPunt);
                    DhGeRichting VanPuntRichting = new DhGeRichting(mBeginPunt, ElementPolylijn.GeefStartPunt());
                    DhGeRichting NaarPuntRichting = new DhGeRichting(mBeginPunt, ElementPolylijn.GeefEindPunt());
                    // VanPuntParameter and NaarPuntParameter place the element's start and end
                    // points along the operation.
                    double VanPuntParameter = VanPuntRichting.InProduct(OperatieRichting);
                    double NaarPuntParameter = NaarPuntRichting.InProduct(OperatieRichting);
                    DhGePunt VanPunt = mBeginPunt;
                    DhGePunt TotPunt = mEindPunt;
                    // The element's polyline must run the same way as the operation. A start that
                    // does not lie before the end along it raises an exception, and this includes
                    // a start and end that project onto the same spot.
                    if (VanPuntParameter >= NaarPuntParameter)
                    {
                        throw new DhException("Invoegpunten staat in de verkeerde volgorde bij element operatie");
                    }
                    DhGePolylijn HeleLijn1 = null;
                    DhGePolylijn HeleLijn2 = null;
                    DhGePolylijn HeleLijn3 = null;
                    // The begin and end points are projected onto the polyline, and PuntOp gives
                    // the index of the polyline segment holding each projection; these are the cut
                    // points and segments used below.
                    DhGePunt L1V = ElementPolylijn.Projecteer(VanPunt);
                    int IndexL1V = ElementPolylijn.PuntOp(L1V);
                    DhGePunt L1T = ElementPolylijn.Projecteer(TotPunt);
                    int IndexL1T = ElementPolylijn.PuntOp(L1T);
                    // Elements lying wholly before the begin point or wholly past the end point
                    // match none of the inner cases, so all three pieces stay null.
                    if (!(VanPuntParameter < 0 && NaarPuntParameter <= 0))
                    {
                        if (!(VanPuntParameter >= OperatieLengte && NaarPuntParameter > OperatieLengte))
                        {
                            // The whole polyline falls within the span, so it becomes the middle
                            // piece with no cut.
                            if (VanPuntParameter >= 0 && NaarPuntParameter <= OperatieLengte)
                            {
                                //Lijn ligt centraal
                                HeleLijn2 = ElementPolylijn;
                            }
                            else if (VanPuntParameter < 0 && NaarPuntParameter > OperatieLengte)
                            {
                                //Lijn ligt totaal buiten
                                HeleLijn1 = ElementPolylijn;
                                // Both copies are taken before HeleLijn1, which is the element's
                                // own polyline, is edited, so each copy starts from the uncut
                                // shape.
                                HeleLijn2 = ElementPolylijn.Copy() as DhGePolylijn;
                                HeleLijn3 = ElementPolylijn.Copy() as DhGePolylijn;
                                //
                                HeleLijn1.VerlegPunt(
                                    IndexLijn: IndexL1V,
                                    IndexPunt: HeleLijn1[IndexL1V].GeefBepalendePunten().Count - 1,
                                    Punt: L1V
                                );
                                // HeleLijn1 has had the last defining point of segment IndexL1V
                                // moved onto L1V. The middle piece now gets the first point of
                                // that segment moved there, and next the last point of segment
                                // IndexL1T moved onto L1T.
                                HeleLijn2.VerlegPunt(
                                    IndexLijn: IndexL1V,
                                    IndexPunt: 0,
                                    Punt: L1V
                                );
                                HeleLijn2.VerlegPunt(
                                    IndexLijn: IndexL1T,
                                    IndexPunt: HeleLijn2[IndexL1T].GeefBepalendePunten().Count - 1,
                                    Punt: L1T
                                );
                                // The after piece starts at L1T: the first point of segment
                                // IndexL1T is moved there.
                                HeleLijn3.VerlegPunt(
                                    IndexLijn: IndexL1T,
                                    IndexPunt: 0,
                                    Punt: L1T
                                );
                            }
                            else if (VanPuntParameter < 0)
                            {
                                //In het projecteerlijststuk zit de begin r9ichting maar de eindrichting valt buiten
                                HeleLijn1 = ElementPolylijn;
                                // The element starts before the span and ends within it, so it
                                // becomes a before piece ending at L1V and a middle piece starting
                                // there; the copy is again taken before the original is edited.
                                HeleLijn2 = ElementPolylijn.Copy() as DhGePolylijn;
                                HeleLijn3 = null;
                                //
                                HeleLijn1.VerlegPunt(
                                    IndexLijn: IndexL1V,
                                    IndexPunt: HeleLijn1[IndexL1V].GeefBepalendePunten().Count - 1,
                                    Punt: L1V
                                );
                                HeleLijn2.VerlegPunt(
                                    IndexLijn: IndexL1V,
                                    IndexPunt: 0,
                                    Punt: L1V
                                );
                            }
                            else if (NaarPuntParameter > OperatieLengte)
                            {
                                //In het projeceerlijststuk zit de eindrichting maar de begin richting valt buiten
                                HeleLijn1 = null;
                                // The element starts within the span and runs past its end. Its
                                // own polyline becomes the middle piece ending at L1T, and a copy
                                // becomes the after piece starting there.
                                HeleLijn2 = ElementPolylijn;
                                HeleLijn3 = ElementPolylijn.Copy() as DhGePolylijn;
                                //
                                HeleLijn2.VerlegPunt(
                                    IndexLijn: IndexL1T,
                                    IndexPunt: HeleLijn2[IndexL1T].GeefBepalendePunten().Count - 1,
                                    Punt: L1T
                                );
                                HeleLijn3.VerlegPunt(
                                    IndexLijn: IndexL1T,
                                    IndexPunt: 0,
                                    Punt: L1T
                                );
                            }
                        }
                    }
                    // NieuwHoogteInfo keeps the element's original height info when the element
                    // itself is reused for a middle part and then given a new band, so that a
                    // later after piece can get it back.
                    DhGeHoogteInfo NieuwHoogteInfo = null;
                    // NieuwElementTeller counts the pieces placed so far: the first piece reuses
                    // Element, and each later one is a copy inserted after it.
                    int NieuwElementTeller = 0;
                    // A before piece needs no work, because it is the element's own polyline
                    // edited in place and the element keeps its height info.
                    if (HeleLijn1 != null)
                    {
                        NieuwElementTeller++;
                    }
                    if (HeleLijn2 != null)
                    {
                        // The lower part of the middle piece runs from FysHoogte up by
                        // FysAHoogte1.
                        if (FysAHoogte1 > 0.0)
                        {
                            DhGe1DElement NieuwElement1;
                            if (NieuwElementTeller == 0)
                            {
                                // With no before piece, HeleLijn2 is the element's own polyline,
                                // so the element is reused without setting Polylijn.
                                NieuwElement1 = Element as DhGe1DElement;
                                NieuwHoogteInfo = NieuwElement1.HoogteInfo;
                            }
                            else
                            {
                                NieuwElement1 = (Element.Copy() as DhGe1DElement);
                                NieuwElement1.Polylijn = HeleLijn2;
                                I++;
                                VormElementen.Insert(I, NieuwElement1);
                            }
                            NieuwElement1.HoogteInfo = new DhGeHoogteInfo(FysHoogte, FysAHoogte1);
                            NieuwElementTeller++;
                        }
                        // The upper part of the middle piece runs from FysAHoogte2 up by
                        // FysAHoogte3.
                        if (FysAHoogte3 > 0.0)
                        {
                            DhGe1DElement NieuwElement2;
                            if (NieuwElementTeller == 0)
                            {
                                NieuwElement2 = Element as DhGe1DElement;
                                NieuwHoogteInfo = NieuwElement2.HoogteInfo;
                            }
                            else
                            {
                                NieuwElement2 = (Element.Copy() as DhGe1DElement);
                                // If the lower part already holds HeleLijn2, the upper part gets
                                // its own copy, so the two elements do not share one polyline
                                // object.
                                if (FysAHoogte1 > 0.0)
                                {
                                    HeleLijn2 = (HeleLijn2.Copy() as DhGePolylijn);
                                }
                                NieuwElement2.Polylijn = HeleLijn2;
                                I++;
                                VormElementen.Insert(I, NieuwElement2);
                            }
                            NieuwElement2.HoogteInfo = new DhGeHoogteInfo(FysAHoogte2, FysAHoogte3);
                            NieuwElementTeller++;
                        }
                    }
                    // The after piece keeps the element's original heights, not a split band.
                    if (HeleLijn3 != null)
                    {
                        DhGe1DElement NieuwElement3;
                        if (NieuwElementTeller == 0)
                        {
                            NieuwElement3 = (Element as DhGe1DElement);
                        }
                        else
                        {
                            NieuwElement3 = (Element.Copy() as DhGe1DElement);
                            // A copy of Element made after its HoogteInfo was replaced for the
                            // lower or upper part would carry that band, so the saved original is
                            // put back. When nothing was saved, Element still holds its original.
                            if (NieuwHoogteInfo != null)
                            {
                                NieuwElement3.HoogteInfo = NieuwHoogteInfo.Copy() as DhGeHoogteInfo;
                            }
                            I++;
                            VormElementen.Insert(I, NieuwElement3);
                        }
                        // Polylijn is set in both branches because neither the reused element nor
                        // its copy holds HeleLijn3 yet.
                        NieuwElement3.Polylijn = HeleLijn3;
                        NieuwElementTeller++;
                    }
                    if (NieuwElementTeller == 0)
                    {
                        //Verwijder het element
                        VormElementen.RemoveAt(I);
                        I--;
                    }
                    // continue skips the type checks below, which apply only to other element
                    // types.
                    continue;
                }
                // A linear placement is not cut here. It gets its own copy of this operation
                // through VoegOperatieToe, with copied points and direction, so edits to one do
                // not reach the other.
                if (Element is DhGe2DLijnvormigePlaatsing)
                {
                    //Element is lijnvormig
                    DhGeElementOperatie NieuweOperatie = new DhGeElementOperatieLijnOnderbreken(this);
                    Element.VoegOperatieToe(NieuweOperatie);
                    continue;
                }
                // For a 2D element or an area placement, the outer polygon is cut along two lines
                // through the begin and end points, both running in the bevel direction.
                if (Element is DhGe2DElement || Element is DhGe2DVlakvormigePlaatsing)
                {
                    //Element is 2D
                    DhGePolygoon ElementPolygoon = null;
                    // The bevel direction is copied because Transformeer changes its argument in
                    // place, and the field must keep its value for the next element.
                    DhGeRichting OperatieRichting2 = (mAfschuinRichting.Copy() as DhGeRichting);
                    DhGeLijnSegment VanLijn = null;
                    DhGeLijnSegment TotLijn = null;
                    if (Element is DhGe2DElement)
                    {
                        //Copieer het bovenoppervlk van het 2D Element
                        ElementPolygoon = (Element as DhGe2DElement).Oppervlak.Buitenkant;
                        //Teken een oneindige lijn langs de operatie
                        OorspronkelijkePlaatsing.NaarGlobaal.Transformeer(OperatieRichting2);
                        // A polyline from the begin point along the transformed direction is moved
                        // into the local system of the surface's base plane, and its first segment
                        // is the begin cut line. The same is done from the end point to get
                        // TotLijn.
                        DhGePolylijn LokaleLijn = new DhGePolylijn(mBeginPunt, OperatieRichting2);
                        LokaleLijn = (Element as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarLokaal(LokaleLijn);
                        VanLijn = LokaleLijn[0] as DhGeLijnSegment;
                        LokaleLijn = new DhGePolylijn(mEindPunt, OperatieRichting2);
                        LokaleLijn = (Element as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarLokaal(LokaleLijn);
                        TotLijn = LokaleLijn[0] as DhGeLijnSegment;
                    }
                    else
                    {
                        //Copieer het bovenoppervlk van het 2D Vlakvormig element
                        ElementPolygoon = (Element as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant;
                        //Teken een oneindige lijn langs de operatie
                        (OorspronkelijkePlaatsing.NaarGlobaal * (Element as DhGe2DVlakvormigePlaatsing).NaarLokaal).Transformeer(OperatieRichting2);
                        // For an area placement the direction also passes through that placement's
                        // NaarLokaal, combined with the original placement's NaarGlobaal, before
                        // the same local cut lines are built.
                        DhGePolylijn LokaleLijn2 = new DhGePolylijn(mBeginPunt, OperatieRichting2);
                        LokaleLijn2 = (Element as DhGe2DVlakvormigePlaatsing).Oppervlak.BasisVlak.TransformeerNaarLokaal(LokaleLijn2);
                        VanLijn = (LokaleLijn2[0] as DhGeLijnSegment);
                        LokaleLijn2 = new DhGePolylijn(mEindPunt, OperatieRichting2);
                        LokaleLijn2 = (Element as DhGe2DVlakvormigePlaatsing).Oppervlak.BasisVlak.TransformeerNaarLokaal(LokaleLijn2);
                        TotLijn = (LokaleLijn2[0] as DhGeLijnSegment);
                    }
                    //Bepaal snijpunt (indien geen snijpunt valt de operatie buiten de 2D plaatsing)
                    DhGePunten VanSL = ElementPolygoon.SnijOneindig(VanLijn);
                    // SnijOneindig returns the intersections of the polygon with each line taken
                    // as infinite. VanSL and TotSL count as a cut only when they hold at least two
                    // points, and only the first two are used.
                    DhGePunten TotSL = ElementPolygoon.SnijOneindig(TotLijn);
                    //
                    DhGePolygoon HelePolygoon1 = null;
                    DhGePolygoon HelePolygoon2 = null;
                    DhGePolygoon HelePolygoon3 = null;
                    int VanIndex1 = -1;
                    int TotIndex1 = -1;
                    DhGeLijnSegment VanSLSegment = null;
                    if (VanSL.Count >= 2)
                    {
                        // PuntOp gives the index of the polygon edge each intersection lies on, so
                        // VanIndex1 and TotIndex1 are the edges where the cut enters and leaves.
                        VanIndex1 = ElementPolygoon.PuntOp(VanSL[0]);
                        TotIndex1 = ElementPolygoon.PuntOp(VanSL[1]);
                        // The new closing edge is visible only when SluitLijn is true.
                        VanSLSegment = new DhGeLijnSegment(VanSL[0], VanSL[1])
                        {
                            IsZichtbaar = mSluitLijn
                        };
                        //
                        if (VanIndex1 > TotIndex1)
                        {
                            // The indices are put in ascending order and the segment is reversed
                            // with them, so the cut always runs from the lower-index edge to the
                            // higher one, which the Vervang ranges below rely on.
                            int Temporary = VanIndex1;
                            VanIndex1 = TotIndex1;
                            TotIndex1 = Temporary;
                            VanSLSegment.DraaiOm();
                        }
                    }
                    //
                    int VanIndex2 = -1;
                    int TotIndex2 = -1;
                    DhGeLijnSegment TotSLSegment = null;
                    // The end line gets the same setup: edge indices in ascending order and the
                    // segment turned with them.
                    if (TotSL.Count >= 2)
                    {
                        VanIndex2 = ElementPolygoon.PuntOp(TotSL[0]);
                        TotIndex2 = ElementPolygoon.PuntOp(TotSL[1]);
                        TotSLSegment = new DhGeLijnSegment(TotSL[0], TotSL[1])
                        {
                            IsZichtbaar = mSluitLijn
                        };
                        //
                        if (VanIndex2 > TotIndex2)
                        {
                            int Temporary2 = VanIndex2;
                            VanIndex2 = TotIndex2;
                            TotIndex2 = Temporary2;
                            TotSLSegment.DraaiOm();
                        }
                    }
                    if (VanSL.Count >= 2)
                    {
                        // A cut that starts at the start of its edge, or that runs from the end of
                        // its first edge to the end of its last edge, is treated as no cut by
                        // emptying VanSL.
                        if (VanSLSegment.BeginPunt.Equals(ElementPolygoon[VanIndex1].BeginPunt) || (VanSLSegment.BeginPunt.Equals(ElementPolygoon[VanIndex1].EindPunt) && VanSLSegment.EindPunt.Equals(ElementPolygoon[TotIndex1].EindPunt)))
                        {
                            VanSL.Clear();
                        }
                    }
                    if (TotSL.Count >= 2)
                    {
                        // The end line uses the mirrored test: a cut that ends at the end of its
                        // last edge, or that runs from the end of the first edge to the start of
                        // the last, counts as no cut.
                        if ((TotSLSegment.BeginPunt.Equals(ElementPolygoon[VanIndex2].EindPunt) && TotSLSegment.EindPunt.Equals(ElementPolygoon[TotIndex2].BeginPunt)) || TotSLSegment.EindPunt.Equals(ElementPolygoon[TotIndex2].EindPunt))
                        {
                            TotSL.Clear();
                        }
                    }
                    // With no cut at all, the polygon is kept whole as the middle piece only if
                    // both ends of edge 0 lie between the two lines, measured along the vector
                    // from the begin line's start to the end line's start. Otherwise nothing is
                    // set and the element is removed below. Only edge 0 is tested.
                    if (VanSL.Count < 2 && TotSL.Count < 2)
                    {
                        DhGeRichting VanBeginRichting = new DhGeRichting(VanLijn.BeginPunt, ElementPolygoon[0].BeginPunt);
                        DhGeRichting VanEindRichting = new DhGeRichting(VanLijn.BeginPunt, ElementPolygoon[0].EindPunt);
                        DhGeRichting ToeVoegenBeginRichting = new DhGeRichting(VanLijn.BeginPunt, TotLijn.BeginPunt);
                        double VanBeginRichtingFractie = VanBeginRichting.InProduct(ToeVoegenBeginRichting);
                        double VanEindRichtingFractie = VanEindRichting.InProduct(ToeVoegenBeginRichting);
                        if (VanBeginRichtingFractie >= 0.0 && VanBeginRichtingFractie <= ToeVoegenBeginRichting.Lengte2() &&
                            VanEindRichtingFractie >= 0.0 && VanEindRichtingFractie <= ToeVoegenBeginRichting.Lengte2())
                        {
                            //Binnenval operatie, het polygoon behoeft geen aanpassingen.
                            HelePolygoon2 = ElementPolygoon;
                        }
                    }
                    else if (VanSL.Count >= 2 && TotSL.Count >= 2)
                    {
                        //Beide snijpunten
                        HelePolygoon1 = ElementPolygoon;
                        // Both copies are taken before HelePolygoon1, the element's own polygon,
                        // is edited, so each copy starts from the uncut outline.
                        HelePolygoon2 = (ElementPolygoon.Copy() as DhGePolygoon);
                        HelePolygoon3 = (ElementPolygoon.Copy() as DhGePolygoon);
                        //
                        HelePolygoon1.VerlegPunt(
                            IndexLijn: VanIndex1,
                            IndexPunt: HelePolygoon1[VanIndex1].GeefBepalendePunten().Count - 1,
                            Punt: VanSLSegment.BeginPunt
                        );
                        // HelePolygoon1 is trimmed at the begin cut. The end of edge VanIndex1 and
                        // the start of edge TotIndex1 move onto the cut ends, and the edges
                        // between them are replaced by the cut segment.
                        HelePolygoon1.VerlegPunt(
                            IndexLijn: TotIndex1,
                            IndexPunt: 0,
                            Punt: VanSLSegment.EindPunt
                        );
                        HelePolygoon1.Vervang(
                            Van: VanIndex1 + 1,
                            Tot: TotIndex1 - 1,
                            Segment: VanSLSegment
                        );
                        //
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: VanIndex1,
                            IndexPunt: 0,
                            Punt: VanSLSegment.BeginPunt
                        );
                        // HelePolygoon2 gets the opposite ends of those two edges moved onto the
                        // begin cut. The end cut is then applied to it in the same way as the trim
                        // of HelePolygoon1.
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: TotIndex1,
                            IndexPunt: HelePolygoon2[TotIndex1].GeefBepalendePunten().Count - 1,
                            Punt: VanSLSegment.EindPunt
                        );
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: VanIndex2,
                            IndexPunt: HelePolygoon2[VanIndex2].GeefBepalendePunten().Count - 1,
                            Punt: TotSLSegment.BeginPunt
                        );
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: TotIndex2,
                            IndexPunt: 0,
                            Punt: TotSLSegment.EindPunt
                        );
                        HelePolygoon2.Vervang(
                            Van: VanIndex2 + 1,
                            Tot: TotIndex2 - 1,
                            Segment: TotSLSegment
                        );
                        //
                        VanSLSegment = (VanSLSegment.Copy() as DhGeLijnSegment);
                        // The cut is reversed on a copy, so the segment object already passed to
                        // HelePolygoon1.Vervang keeps its direction. Once reversed, it closes the
                        // middle piece running the other way.
                        VanSLSegment.DraaiOm();
                        HelePolygoon2.Vervang(
                            Van: TotIndex1 + 1,
                            Tot: HelePolygoon2.Count - 1,
                            Segment: VanSLSegment
                        );
                        // The edges before VanIndex1 are taken out of the middle piece, so it
                        // begins at the edge where the begin cut starts.
                        HelePolygoon2.RemoveRange(
                            Van: 0,
                            Tot: VanIndex1 - 1
                        ); //Definietief valt er een lijn weg
                        //
                        HelePolygoon3.VerlegPunt(
                            IndexLijn: VanIndex2,
                            IndexPunt: 0,
                            Punt: TotSLSegment.BeginPunt
                        );
                        // HelePolygoon3 takes the opposite ends of the end cut's edges and a
                        // reversed copy of that cut, and it loses the edges before VanIndex2, in
                        // the same way the middle piece was built at the begin cut.
                        HelePolygoon3.VerlegPunt(
                            IndexLijn: TotIndex2,
                            IndexPunt: HelePolygoon3[TotIndex2].GeefBepalendePunten().Count - 1,
                            Punt: TotSLSegment.EindPunt
                        );
                        TotSLSegment = (TotSLSegment.Copy() as DhGeLijnSegment);
                        TotSLSegment.DraaiOm();
                        HelePolygoon3.Vervang(
                            Van: TotIndex2 + 1,
                            Tot: HelePolygoon3.Count - 1,
                            Segment: TotSLSegment
                        );
                        HelePolygoon3.RemoveRange(
                            Van: 0,
                            Tot: VanIndex2 - 1
                        ); //Definietief valt er een lijn weg
                    }
                    else if (VanSL.Count >= 2)
                    {
                        //Alleen het van punt is een snijpunt
                        HelePolygoon1 = ElementPolygoon;
                        // Only the begin line cuts. The element's own polygon becomes the before
                        // piece, and a copy becomes the middle piece, built as in the case above.
                        HelePolygoon2 = (ElementPolygoon.Copy() as DhGePolygoon);
                        HelePolygoon3 = null;
                        //
                        HelePolygoon1.VerlegPunt(
                            IndexLijn: VanIndex1,
                            IndexPunt: HelePolygoon1[VanIndex1].GeefBepalendePunten().Count - 1,
                            Punt: VanSLSegment.BeginPunt
                        );
                        HelePolygoon1.VerlegPunt(
                            IndexLijn: TotIndex1,
                            IndexPunt: 0,
                            Punt: VanSLSegment.EindPunt
                        );
                        HelePolygoon1.Vervang(
                            Van: VanIndex1 + 1,
                            Tot: TotIndex1 - 1,
                            Segment: VanSLSegment
                        );
                        //
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: VanIndex1,
                            IndexPunt: 0,
                            Punt: VanSLSegment.BeginPunt
                        );
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: TotIndex1,
                            IndexPunt: HelePolygoon2[TotIndex1].GeefBepalendePunten().Count - 1,
                            Punt: VanSLSegment.EindPunt
                        );
                        VanSLSegment = (VanSLSegment.Copy() as DhGeLijnSegment);
                        VanSLSegment.DraaiOm();
                        HelePolygoon2.Vervang(
                            TotIndex1 + 1,
                            HelePolygoon2.Count - 1,
                            VanSLSegment
                        );
                        HelePolygoon2.RemoveRange(
                            Van: 0,
                            Tot: VanIndex1 - 1
                        ); //Definietief valt er een lijn weg
                    }
                    else if (TotSL.Count >= 2)
                    {
                        //Alleen het tot punt is een snijpunt
                        HelePolygoon1 = null;
                        // Only the end line cuts. The element's own polygon becomes the middle
                        // piece trimmed at the end cut, and a copy becomes the after piece.
                        HelePolygoon2 = ElementPolygoon;
                        HelePolygoon3 = (ElementPolygoon.Copy() as DhGePolygoon);
                        //
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: VanIndex2,
                            IndexPunt: HelePolygoon2[VanIndex2].GeefBepalendePunten().Count - 1,
                            Punt: TotSLSegment.BeginPunt
                        );
                        HelePolygoon2.VerlegPunt(
                            IndexLijn: TotIndex2,
                            IndexPunt: 0,
                            Punt: TotSLSegment.EindPunt
                        );
                        HelePolygoon2.Vervang(
                            Van: VanIndex2 + 1,
                            Tot: TotIndex2 - 1,
                            Segment: TotSLSegment
                        );
                        //
                        HelePolygoon3.VerlegPunt(
                            VanIndex2,
                            0,
                            TotSLSegment.BeginPunt
                        );
                        HelePolygoon3.VerlegPunt(
                            TotIndex2,
                            HelePolygoon3[TotIndex2].GeefBepalendePunten().Count - 1,
                            TotSLSegment.EindPunt
                        );
                        TotSLSegment = (TotSLSegment.Copy() as DhGeLijnSegment);
                        TotSLSegment.DraaiOm();
                        HelePolygoon3.Vervang(
                            TotIndex2 + 1,
                            HelePolygoon3.Count - 1,
                            TotSLSegment
                        );
                        HelePolygoon3.RemoveRange(
                            Van: 0,
                            Tot: VanIndex2 - 1
                        ); //Definietief valt er een lijn weg
                    }
                    //
                    DhGeHoogteInfo NieuwHoogteInfo2 = null;
                    // Placement follows the 1D branch: the counter decides whether Element is
                    // reused or a copy is inserted after it.
                    int NieuwElementTeller2 = 0;
                    //Plaats nieuwe elementen
                    if (HelePolygoon1 != null)
                    {
                        // The before piece is the element's own polygon, edited in place, and it
                        // keeps its heights.
                        NieuwElementTeller2++;
                    }
                    //
                    if (HelePolygoon2 != null)
                    {
                        if (FysAHoogte1 > 0.0)
                        {
                            DhGeElement NieuwElement1;
                            if (NieuwElementTeller2 == 0)
                            {
                                NieuwElement1 = Element;
                                // The original height info is saved before the reused element gets
                                // the lower band, so that an after piece can be given the original
                                // back.
                                NieuwHoogteInfo2 = Element.HoogteInfo;
                            }
                            else
                            {
                                NieuwElement1 = (Element.Copy() as DhGeElement);
                                I++;
                                VormElementen.Insert(I, NieuwElement1);
                            }
                            // The outline is set through the concrete type, because the 2D element
                            // and the area placement each expose their own Oppervlak.
                            if (Element is DhGe2DElement)
                            {
                                (NieuwElement1 as DhGe2DElement).Oppervlak.Buitenkant = HelePolygoon2;
                            }
                            else
                            {
                                (NieuwElement1 as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant = HelePolygoon2;
                            }
                            NieuwElement1.HoogteInfo = new DhGeHoogteInfo(FysHoogte, FysAHoogte1);
                            NieuwElementTeller2++;
                        }
                        if (FysAHoogte3 > 0.0)
                        {
                            DhGeElement NieuwElement2;
                            if (NieuwElementTeller2 == 0)
                            {
                                NieuwElement2 = Element;
                                NieuwHoogteInfo2 = Element.HoogteInfo;
                            }
                            else
                            {
                                NieuwElement2 = (Element.Copy() as DhGeElement);
                                I++;
                                VormElementen.Insert(I, NieuwElement2);
                            }
                            // If the lower part already holds HelePolygoon2, the upper part gets
                            // its own copy, so the two elements do not share one polygon object.
                            if (FysAHoogte1 > 0.0)
                            {
                                HelePolygoon2 = (HelePolygoon2.Copy() as DhGePolygoon);
                            }
                            if (Element is DhGe2DElement)
                            {
                                (NieuwElement2 as DhGe2DElement).Oppervlak.Buitenkant = HelePolygoon2;
                            }
                            else
                            {
                                (NieuwElement2 as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant = HelePolygoon2;
                            }
                            NieuwElement2.HoogteInfo = new DhGeHoogteInfo(FysAHoogte2, FysAHoogte3);
                            NieuwElementTeller2++;
                        }
                    }
                    //
                    if (HelePolygoon3 != null)
                    {
                        DhGeElement NieuwElement3;
                        if (NieuwElementTeller2 == 0)
                        {
                            NieuwElement3 = Element;
                        }
                        else
                        {
                            NieuwElement3 = (Element.Copy() as DhGeElement);
                            // The original heights are put back on the copied after piece, as in
                            // the 1D branch.
                            if (NieuwHoogteInfo2 != null)
                            {
                                NieuwElement3.HoogteInfo = (NieuwHoogteInfo2.Copy() as DhGeHoogteInfo);
                            }
                            I++;
                            VormElementen.Insert(I, NieuwElement3);
                        }
                        if (Element is DhGe2DElement)
                        {
                            (NieuwElement3 as DhGe2DElement).Oppervlak.Buitenkant = HelePolygoon3;
                        }
                        else
                        {
                            (NieuwElement3 as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant = HelePolygoon3;
                        }
                        NieuwElementTeller2++;
                    }
                    if (NieuwElementTeller2 == 0)
                    {
                        //Verwijder het element
                        VormElementen.RemoveAt(I);
                        I--;
                    }
                }
            }
        }
    }
}
