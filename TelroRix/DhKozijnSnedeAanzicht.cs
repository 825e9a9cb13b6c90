/*
 * Builds the front-view or right-side drawing of a frame as a 2D section and annotates it.
 * Genereer cuts the section once from the 3D geometry of Aanzicht and stores it. It then adds
 * dimension lines, mark text, insertion info, reference points and opening-direction lines, in
 * that order. The dimension points come from the section lines of the active segment's grid,
 * matched against the profile placements. Their placement follows the view layout of the session's
 * current frame.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Stelt een Snede van een Kozijn voor." 
    /// - Bevat de geometrie van de Snede     
    /// </summary>
    public class DhKozijnSnedeAanzicht: DhKozijnSnede
    {
        /// <summary>
        /// True as soon as the view holds at least one fill placement.
        /// </summary>
        public override bool HeeftVullingen { get { return Aanzicht.Vullingen.Count > 0; } }
        
        public DhKozijnSnedeAanzicht(DhKozijn kozijn, SnedeType type)
            : base(kozijn, 0, null)
        {
            // Only SnedeNaarRechts is kept as given and looks along positive Y; any other type
            // becomes VoorAanzicht, which looks along negative Y.
            if (type == SnedeType.SnedeNaarRechts)
            {
                Type = SnedeType.SnedeNaarRechts;
                KijkRichting = new DhGeRichting(0, 1, 0);
            }
            else
            {
                Type = SnedeType.VoorAanzicht;
                KijkRichting = new DhGeRichting(0, -1, 0);
            }
        }
        /// <summary>
        ///Deze functie zoekt de punten die als uitgangspunt kunnen dienen voor de maatlijnen.
        ///Eerst bepaalt hij welke polylijnen gebruikt moeten worden voor het vinden van punten.
        ///Hierna zoekt hij per polylijn welke punten bruikbaar zijn in het Profielen object van het actieve segment.
        /// </summary>
        public List<DhGePunten> GeefMaatlijnPunten(bool horizontaal)
        {
            List<DhGeometrie.DhGePunten> maatlijnen = new List<DhGePunten>();
            
            List<DhGePolylijn> polylijnen = new List<DhGePolylijn>();
            // Horizontal dimensions use the plan section lines of the session's current frame, and
            // vertical ones use the cross-section lines.
            if (horizontaal)
                foreach (DhKozijnSnede snede in DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.GeefSnedenPlattegrond())
                    polylijnen.Add(snede.Snedelijn);
            else
                foreach (DhKozijnSnede snede in DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.GeefSnedenDoorsnede())
                    polylijnen.Add(snede.Snedelijn);

            foreach (DhGePolylijn polylijn in polylijnen)
            {
                DhGePunten maatlijnPunten = new DhGePunten();
                // Collects the points that every profile placement offers on one section line; a
                // section line on which no profile gives points is dropped.
                foreach (DhKozijnProfielKaderPlaatsing profielKaderPlacement in Aanzicht.Profielen)
                    maatlijnPunten.AddRange(profielKaderPlacement.GeefMaatlijnPunten(polylijn));
                if (maatlijnPunten.Count > 0)
                    maatlijnen.Add(maatlijnPunten);
            }

            // verwijder alle maatlijnen die dubbel voorkomen
            for (int i = maatlijnen.Count - 1; i >= 0; i--)
                for (int j = 0; j < i; j++)
                    if (maatlijnen[j].Equals(maatlijnen[i]))
                    {
                        // Walking i downwards and comparing only with earlier lists keeps the
                        // first of each set of equal lists. For A, B, A2 with A2 equal to A, the
                        // step i=2, j=0 removes A2 and leaves A, B.
                        maatlijnen.RemoveAt(i);
                        // Stops comparing once the list is removed, because index i no longer
                        // holds it.
                        break;
                    }
            
            // zet de x of y coordinaat op 0           
            foreach (DhGePunten maatlijn in maatlijnen)
                for (int i = 0; i < maatlijn.Count; i++)
                    if (horizontaal) maatlijn[i].y = 0;
                    else             maatlijn[i].x = 0;

            // In each returned list, y is set to 0 for horizontal lines and x for vertical ones,
            // and the points are changed in place.
            return maatlijnen;
        }
        public override void Genereer()
        {
            // Runs only while no geometry is stored; later calls do nothing, so the drawing is
            // built once.
            if (mGeometrie == null)
            {
                DhGePunt oorsprong = null;
                // The cutting plane lies 100 beyond the model's bounding box: below YMin for the
                // front view, beyond YMax for the right-side view.
                if (Type == SnedeType.VoorAanzicht) 
                    oorsprong = new DhGePunt(0, Aanzicht.Geometrie3D.AfbeeldModel.BoundingBox.YMin - 100, 0);
                else 
                    oorsprong = new DhGePunt(0, Aanzicht.Geometrie3D.AfbeeldModel.BoundingBox.YMax + 100, 0);

                DhGeBasisVlakPlat basisShapePlat = new DhGeBasisVlakPlat(KijkRichting, oorsprong);
                // For the right-side view the plane's Y axis is turned to the global Z axis.
                if (Type == SnedeType.SnedeNaarRechts) 
                    basisShapePlat.YAs = DhGeRichting.ZAs();

                DhGeGeometrie snede = new DhGeGeometrie();

                // Aanzicht.AfbeeldDefinities en Aanzicht.ModelDefinities zijn vereist voor het bepalen van alle maten (in snede)
                snede.AfbeeldDefinities.AddRange(Aanzicht.Geometrie3D.Geometrie.AfbeeldDefinities);
                snede.ModelDefinities.AddRange(Aanzicht.Geometrie3D.Geometrie.ModelDefinities);

                DhGe2DModel snedeElement = DhKozijnGeometrieHelper.MaakSnede(Aanzicht.Geometrie3D.Geometrie, basisShapePlat, Type, Aanzicht.BasisCadcodeGrondstof);
                // When no section is produced nothing is added, and VoegInvoegInfoToe then returns
                // early.
                if (snedeElement != null) snede.Snedes.Add(snedeElement);

                // Stored before the steps below, which all draw into Geometrie.
                mGeometrie = snede;

                VoegMaatlijnenToe();
                VoegMerktekstToe();
                VoegInvoegInfoToe();
                VoegReferentiePuntenToe();
                TekenDraaiRichtingen();
            }
        }
        protected override void VoegInvoegInfoToe()
        {
            // Without a section of this view's type there is nothing to annotate.
            if (Geometrie.Snedes[Type]==null) return;
            Geometrie.Snedes[Type].PlaatsTekst(DhKozijnInvoegPunt.GeefSOLRADEXGatTekstDef(), new DhGePunt(0d, 0d, 0d), "5", new DhGeSchaalSet(false), false);
            Geometrie.Snedes[Type].PlaatsTekst(DhKozijnInvoegPunt.GeefSOLRADEXGatTekstInst(), new DhGePunt(0d, 0d, 0d), "5", new DhGeSchaalSet(false), false);
            // The hole definition joins the model definitions before the hole element itself is
            // placed in the section.
            Geometrie.ModelDefinities.Add(Aanzicht.MaakGatDefinitie());
            Geometrie.Snedes[Type].Add(Aanzicht.GatSOLRADEX);
        }
        protected override void VoegMaatlijnenToe()
        {
            // 1) Bepaal lijsten met polylijnen die de maatlijnen bevatten
            List<DhGePunten> xMaatlijnen = GeefMaatlijnPunten(true);
            // Horizontal points come from the plan section lines and vertical ones from the
            // cross-section lines, as GeefMaatlijnPunten chooses.
            List<DhGePunten> yMaatlijnen = GeefMaatlijnPunten(false);

            // 3) Sorteer de maatlijnen
            List<DhGePunten> xSortMt = new List<DhGePunten>();
            // Each list is sorted into a new list through SorteerXYZ before it is drawn.
            foreach (DhGePunten xMaatlijn in xMaatlijnen)
                xSortMt.Add(xMaatlijn.SorteerXYZ());

            List<DhGePunten> ySortMt = new List<DhGePunten>();
            foreach (DhGePunten yMaatlijn in yMaatlijnen)
                ySortMt.Add(yMaatlijn.SorteerXYZ());

            // Horizontal lines are drawn before vertical ones.
            VoegMaatlijnenToe(xSortMt, true);
            VoegMaatlijnenToe(ySortMt, false);
        }
        protected override void VoegMerktekstToe()
        {
            // The mark and the text locations come from the session's current frame.
            DhKozijn k = DhKozijnSessieFactory.Huidig().Kozijn;

            foreach (DhKozijnLayoutLocatieWeergave weergave in k.Layout.Aanzicht.Tekst.LocatieWeergaven)
            {  
                // The Y offset is negated, so OffsetX 0 and OffsetY 250 put the mark at (0, -250);
                // it is placed in every section of the geometry.
                DhGePunt pnt = new DhGePunt(weergave.OffsetX, -weergave.OffsetY, 0d);
                for (int j = 0; j < Geometrie.Snedes.Count; j++)
                   Geometrie.Snedes[j].PlaatsMerkTekst(k.KozijnMerk, pnt, weergave.Laag, weergave.SchaalSet, false);
            }
        }

        private void TekenDraaiRichtingen()
        {
            // The right-side view is treated as a plan here, and its direction lines are mirrored
            // before drawing.
            bool isPlattegrond = Type == SnedeType.SnedeNaarRechts;
            // Existing direction lines are removed first, so repeated calls do not draw them
            // twice.
            Geometrie.Snedes[Type].VerwijderDraaiRichtingen();
            DhGeTransformatie spiegelZ = new DhGeTransformatie();
            // A mirror about Z with angle π/2, applied only to plan direction lines.
            spiegelZ.SpiegelZ(Math.PI/2);
            DhGeBoundingBox boundingBox = null;

            foreach (DhKozijnVullingPlaatsing vullingPlacement in Aanzicht.Vullingen)
            {
                // Fixed fills get no direction line.
                if(vullingPlacement is DhKozijnVullingVastPlaatsing)
                    continue;
                if (!vullingPlacement.IsVerdeeld)
                {
                    DhGePolylijn draaiLijn = new DhGePolylijn();
                    if(isPlattegrond)
                    {
                        // An outside rebate (Buiten) uses the box from GeefDagmaat; any other
                        // rebate type uses the box from GeefContourmaat.
                        if (vullingPlacement.SponningType == DhKozijnVullingSponningTypeEnum.Buiten)
                            boundingBox = vullingPlacement.GeefDagmaat().BoundingBox;
                        else
                            boundingBox = vullingPlacement.GeefContourmaat().BoundingBox;

                        DhKozijnDraaiRichtingen.BerekenDraaiLijn(Type, boundingBox, vullingPlacement.BewegingsKarakteristiek, draaiLijn);
                        
                        // The line is computed from the unmirrored box first and mirrored
                        // afterwards.
                        draaiLijn.Transformeer(spiegelZ);
                    }
                    else
                    {
                        if (vullingPlacement.SponningType == DhKozijnVullingSponningTypeEnum.Buiten)
                            boundingBox = vullingPlacement.GeefDagmaat().BoundingBox;
                        else
                            boundingBox = vullingPlacement.GeefContourmaat().BoundingBox;

                        DhKozijnDraaiRichtingen.BerekenDraaiLijn(Type, boundingBox, vullingPlacement.BewegingsKarakteristiek, draaiLijn);
                    }
                    DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen(Type, Geometrie, Geometrie.Snedes[Type], vullingPlacement.BewegingsKarakteristiek, draaiLijn);
                }
                else
                {
                    // A divided fill is drawn through its inner placements, each with the same box
                    // choice and, in the plan, the same mirroring.
                    foreach (DhKozijnVullingPlaatsing innerVullingPlacement in vullingPlacement.InnerVullingPlaatsingen)
                    {
                        DhGePolylijn draaiLijn = new DhGePolylijn();
                        boundingBox = innerVullingPlacement.SponningType == DhKozijnVullingSponningTypeEnum.Buiten ? 
                            innerVullingPlacement.GeefDagmaat().BoundingBox : innerVullingPlacement.GeefContourmaat().BoundingBox;

                        DhKozijnDraaiRichtingen.BerekenDraaiLijn(Type, boundingBox, innerVullingPlacement.BewegingsKarakteristiek, draaiLijn);
                        if(isPlattegrond)
                            draaiLijn.Transformeer(spiegelZ);
                        DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen(Type, Geometrie, Geometrie.Snedes[Type], innerVullingPlacement.BewegingsKarakteristiek, draaiLijn);
                    }
                }
            }
        }

        /// <summary>
        /// Voegt maatlijnen toe.
        /// </summary>
        /// <param name="maatlijnen">DhGePunten's met punten op één maatlijn.</param>
        /// <param name="horizontaal">Of maatlijn horizontaal of verticaal is.</param>
        private void VoegMaatlijnenToe(List<DhGePunten> maatlijnen, bool horizontaal)
        {
            // The overall dimension is taken from all lines together and flattened onto the same
            // axis as the detail lines.
            DhGePunten totaalMaatlijnPunten = DhKozijnGeometrieHelper.BepaalTotaalmaatPunten(maatlijnen);
            if(horizontaal)
                totaalMaatlijnPunten.FlattenY();
            else
                totaalMaatlijnPunten.FlattenX();

            // For the right-side view, horizontal points are negated, in the detail lines and the
            // total alike.
            if (Type == SnedeType.SnedeNaarRechts & horizontaal)
            {
                foreach (DhGePunten maatlijnPunten in maatlijnen)
                    for (int i = 0; i < maatlijnPunten.Count; i++) maatlijnPunten[i] = -maatlijnPunten[i];
                for (int i = 0; i < totaalMaatlijnPunten.Count; i++) totaalMaatlijnPunten[i] = -totaalMaatlijnPunten[i];
            }

            // The placement settings always come from the view layout of the session's current
            // frame, whichever view type this is.
            DhKozijnLayoutAanzicht l = DhKozijnSessieFactory.Huidig().Kozijn.Layout.Aanzicht;

            // For each section the offset starts again at the origin.
            for (int j = 0; j < Geometrie.Snedes.Count; j++)
            {
                DhGePunt maatlijnOffset = new DhGePunt(0d, 0d, 0d);

                // Vertical lines start at the right-lower-front corner of the drawn box when it
                // has one; the following offsets keep only its x.
                if (!horizontaal)
                {
                    DhGeBoundingBox boundingBox = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, Type);
                    if (boundingBox.RechtsOnderVoor != null) maatlijnOffset = boundingBox.RechtsOnderVoor;
                }
                // The offset is not reset between location displays, so a second display continues
                // beyond the first.
                for (int weergaveCount = 0; weergaveCount < l.Maatvoering.LocatieWeergaven.Count; weergaveCount++)
                {
                    DhKozijnLayoutLocatieWeergave weergave = l.Maatvoering.LocatieWeergaven[weergaveCount];
                    // This sets the name on the layout's own layer object, so the stored layout
                    // changes as well.
                    weergave.Laag.Naam = "109.6";
                    if (l.ToonDetailMaatvoering)
                    {
                        weergave.Laag.Naam = "109.6";
                        for (int i = 0; i < maatlijnen.Count; i++)
                        {
                            DhGePunten maatlijn = maatlijnen[i];

                            // Flattening changes the passed lists in place.
                            if (horizontaal)
                                maatlijn.FlattenY();
                            else
                                maatlijn.FlattenX();

                            // Example with both offsets at 250, horizontal: the lines get y
                            // offsets 500, 750 and 1000, and subtracting gives y = -500, -750 and
                            // -1000. Vertical lines from a corner at x=1200 go to 1450, 1700 and
                            // 1950.
                            if (i == 0)
                            { // start net iets voor de dikte van het kozijnstuk
                                if (horizontaal)
                                    maatlijnOffset = new DhGePunt(0d, maatlijnOffset.y + 2 * weergave.OffsetEerste, 0d);
                                else
                                    maatlijnOffset = new DhGePunt(maatlijnOffset.x + weergave.OffsetEerste, 0d, 0d);
                            }
                            else {
                                if (horizontaal)
                                    maatlijnOffset = new DhGePunt(0d, maatlijnOffset.y + weergave.OffsetVolgende, 0d);
                                else
                                    maatlijnOffset = new DhGePunt(maatlijnOffset.x + weergave.OffsetVolgende, 0d, 0d);
                            }
                        
                            DhGePunten maatlijnOffsetPunten = new DhGePunten();

                            for (int p = 0; p < maatlijn.Count; p++)
                                if (horizontaal)
                                {
                                    // Horizontal lines move down because the offset is subtracted;
                                    // vertical lines move right because it is added.
                                    DhGePunt nieuwPunt = maatlijn[p] - maatlijnOffset;
                                    maatlijnOffsetPunten.Add(nieuwPunt);
                                }
                                else
                                {
                                    DhGePunt nieuwPunt = maatlijn[p] + maatlijnOffset;
                                    maatlijnOffsetPunten.Add(nieuwPunt);
                                }

                            if (horizontaal)
                                Geometrie.Snedes[j].TekenMaatLijn(maatlijnOffsetPunten, DhGeRichting.XAs(), DhGeRichting.ZAs(), weergave.Lettertype, weergave.Laag, weergave.SchaalSet);
                            else
                                Geometrie.Snedes[j].TekenMaatLijn(maatlijnOffsetPunten, DhGeRichting.YAs(), DhGeRichting.ZAs(), weergave.Lettertype, weergave.Laag, weergave.SchaalSet);
                        }
                    }

                    // With detail lines, the total line goes OffsetVolgende past the last one on
                    // layer 109.6, which is 1250 in the example above. Without them it goes a
                    // single OffsetEerste out on layer 109.5, so 250 from the start, not doubled.
                    if (l.ToonTotaalMaatvoering)
                    {
                        if (l.ToonDetailMaatvoering)
                        {  // iets verder dan de detailmaten
                            weergave.Laag.Naam = "109.6";
                            if (horizontaal)
                                maatlijnOffset = new DhGePunt(0d, maatlijnOffset.y + weergave.OffsetVolgende, 0d);
                            else
                                maatlijnOffset = new DhGePunt(maatlijnOffset.x + weergave.OffsetVolgende, 0d, 0d);
                        }
                        else                    
                        {
                            weergave.Laag.Naam = "109.5";
                            if (horizontaal)
                                maatlijnOffset = new DhGePunt(0d, maatlijnOffset.y + weergave.OffsetEerste, 0d); // start net iets voor de dikte van het kozijnstuk
                            else
                                maatlijnOffset = new DhGePunt(maatlijnOffset.x + weergave.OffsetEerste, 0d, 0d);
                        }
                        DhGePunten totaalMaatlijnOffsetPunten = new DhGePunten();
                        for (int p = 0; p < totaalMaatlijnPunten.Count; p++)
                            if (horizontaal)
                            {
                                // The same sign rule as for the detail lines applies.
                                DhGePunt nieuwPunt = totaalMaatlijnPunten[p]- maatlijnOffset;
                                totaalMaatlijnOffsetPunten.Add(nieuwPunt);
                            }
                            else
                            {
                                DhGePunt nieuwPunt = totaalMaatlijnPunten[p] + maatlijnOffset;
                                totaalMaatlijnOffsetPunten.Add(nieuwPunt);
                            }
                        if(horizontaal)
                            Geometrie.Snedes[j].TekenMaatLijn(totaalMaatlijnOffsetPunten, DhGeRichting.XAs(), DhGeRichting.ZAs(),  weergave.Lettertype, weergave.Laag, weergave.SchaalSet);
                        else
                            Geometrie.Snedes[j].TekenMaatLijn(totaalMaatlijnOffsetPunten, DhGeRichting.YAs(), DhGeRichting.ZAs(),  weergave.Lettertype, weergave.Laag, weergave.SchaalSet);
                    }
                }
            }
        }
    }
}
