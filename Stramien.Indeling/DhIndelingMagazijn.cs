/*
 * Reads a storey layout instance tree into a flat list of conceptual constructions, joint lines
 * and rooms, and also writes a grid layout back into the building model. MaakInstantieBoom turns
 * the 2D and 0D placements of a layout grid into a layout instance holding floors, walls with
 * gridded openings, joints and physical objects. AnalyseerInstantieBoom runs from the second
 * constructor and from GeefRuimteConstructies. It clears ConceptueleConstructies and refills it
 * with floors, layout constructions, physical objects and opening fillings, records joint lines in
 * Knooplijnen and fills Rooms. The room-volume, loss-surface and drawing methods read that list
 * afterwards, so they reflect the most recent analysis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Stramien.Ruimte;
using LorsaLin;
using DorviNo;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhGebouwModel;
using DhGebouwModel.Grid;
using LantaLio;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;

using Stramien.Gevel;

namespace Stramien.Indeling
{
    /// <summary>
    /// Holds the analysed content of one layout part: conceptual constructions, the layout grid,
    /// joint lines, rooms, the gross floor surface and the storey height. GeefVloerConstructions
    /// and GeefOpeningConstructions read IndelingDeel, so it must be set before any analysis runs.
    /// </summary>
    public class DhIndelingMagazijn
    {
        /// <summary>
        /// Filled by AnalyseerInstantieBoom in the order floors, layout constructions, physical
        /// objects, opening fillings. Every later query walks this list.
        /// </summary>
        private List<DhIndelingConceptueleConstructie> mConceptueleConstructies;
        /// <summary>
        /// Its BasisStramien is replaced with the grid of the analysed instance tree on every
        /// analysis.
        /// </summary>
        private DhIndelingStramien mIndelingStramien;
        /// <summary>
        /// Joint lines gathered by VerwerkLosseKnoopLijn. AnalyseerInstantieBoom does not clear
        /// this list, so each analysis appends its joints to whatever is already there.
        /// </summary>
        private List<DhConstructieDeelKnoopLijnPlaatsing> mKnooplijnen;
        /// <summary>
        /// Source of the shell fillings and hole fillings turned into floor and opening entries;
        /// stays null with the parameterless constructor until assigned.
        /// </summary>
        private DhIndelingDeel mIndelingDeel;
        private List<DhRuimte>        mRooms     = new List<DhRuimte>();
        private List<DhRuimtevlak>    mRoomFaces = new List<DhRuimtevlak>();
        /// <summary>
        /// Copy of the 2D location surface of the analysed instance. It remains unset when that
        /// property is absent or holds no 2D element.
        /// </summary>
        private DhGeOppervlak mBrutoVloerOppervlak;
        /// <summary>
        /// Height of the storey origin, taken from the z of the last column of the instance's
        /// top-level transformation.
        /// </summary>
        private double mStoreyLevel;


        /// <summary>
        /// Leaves IndelingDeel null and runs no analysis; the caller must assign IndelingDeel
        /// before calling GeefRuimteConstructies, which analyses internally.
        /// </summary>
        public DhIndelingMagazijn()
        {
            mConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            mIndelingStramien = new DhIndelingStramien();
            mIndelingDeel = null;
            mKnooplijnen = new List<DhConstructieDeelKnoopLijnPlaatsing>();
        }

        /// <summary>
        /// Stores the layout part first, because AnalyseerInstantieBoom reads its fillings while
        /// building the floor and opening entries.
        /// </summary>
        public DhIndelingMagazijn(DhInstantie teLezenInstantie, DhIndelingDeel dhIndelingDeel)
        {
            mIndelingDeel = dhIndelingDeel;
            mConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            mIndelingStramien = new DhIndelingStramien();
            mKnooplijnen = new List<DhConstructieDeelKnoopLijnPlaatsing>();
            AnalyseerInstantieBoom(teLezenInstantie);
        }

        public List<DhIndelingConceptueleConstructie> ConceptueleConstructies
        {
            get { return mConceptueleConstructies; }
            set { mConceptueleConstructies = value; }
        }

        public DhIndelingStramien IndelingStramien
        {
            get { return mIndelingStramien; }
            set { mIndelingStramien = value; }
        }

        public List<DhConstructieDeelKnoopLijnPlaatsing> Knooplijnen
        {
            get { return mKnooplijnen; }
            set { mKnooplijnen = value; }
        }

        public DhIndelingDeel IndelingDeel
        {
            get { return mIndelingDeel; }
            set { mIndelingDeel = value; }
        }

        public DhGeOppervlak BrutoVloerOppervlak
        {
            get { return mBrutoVloerOppervlak; }
            set { mBrutoVloerOppervlak = value; }
        }

        public double StoreyLevel
        {
            get { return mStoreyLevel; }
            set { mStoreyLevel = value; }
        }

        /// <summary>
        /// Appended to by VulRooms on each analysis and never cleared here.
        /// </summary>
        public List<DhRuimte>     Rooms                  { get { return mRooms;     } }
        public List<DhRuimtevlak> RoomFaces              { get { return mRoomFaces; } }


        /// <summary>
        /// Builds or updates a layout instance from the grid placements and returns it. It runs in
        /// four passes: pick and tag the main floor, materialise or clear that floor, create walls,
        /// openings, joints and other floors, then place point objects. Placements are changed in
        /// place, because the main floor's category gets a tag and walls get the ObjectId of their
        /// construction.
        /// </summary>
        public DhInstantie MaakInstantieBoom(DhInstantiesModel buildingModel, DhModel searchModel, DhIndelingStramien IndelingStramien)
        {
            // Floor placements are found by a case-insensitive substring test on the filling
            // category.
            var aVloeren = IndelingStramien.Plaatsingen2D.Where(plaatsing => plaatsing.VullingCategorie.ToLower().Contains("vloer"));
            var vloer = IndelingStramien.Plaatsingen2D.FirstOrDefault(plaatsing => plaatsing.VullingCategorie.ToLower().Contains("vloer"));
            // With several floors, the main floor is the one whose start and end points both lie
            // on corners of the grid bounding box. For example, with a box of x 0..4 and y 0..3, a
            // floor from (0,0) to (4,3) qualifies, while one from (0,0) to (2,3) does not. If
            // several qualify, the last one wins. If none qualify, the first floor found stays
            // chosen.
            if (aVloeren.Count() > 1)
            {
                var bb = IndelingStramien.BasisStramien.BepaalStramienBoundingBox(IndelingStramien.BasisStramien.AlleConstructies);
                var pointMin = new DhStramienPunt(bb.XMin, bb.YMin, 0.0);
                var pointMax = new DhStramienPunt(bb.XMax, bb.YMax, 0.0);

                foreach (var plaatsing in aVloeren)
                {
                    if (plaatsing.Van.x == pointMin.x || plaatsing.Van.x == pointMax.x)
                    {
                        if (plaatsing.Van.y == pointMin.y || plaatsing.Van.y == pointMax.y)
                        {
                            if (plaatsing.Tot.x == pointMin.x || plaatsing.Tot.x == pointMax.x)
                            {
                                if (plaatsing.Tot.y == pointMin.y || plaatsing.Tot.y == pointMax.y)
                                {
                                    vloer = plaatsing;
                                }
                            }
                        }
                    }
                }
            }
            // Tags the chosen floor by appending to its category. The loops below recognise it
            // through a lower-cased "hoofdmaterialisatie" test, so appending the tag again on a
            // later call still matches.
            if (vloer != null)
                vloer.VullingCategorie += "HoofdMaterialisatie";

            // Without any floor a fresh "Begane grond" layout construction is made; otherwise the
            // layout instance is instantiated from the main floor's Wuid. Either way it receives
            // the properties of the base grid.
            var layout = vloer == null ? DhInstanceCreator.InstantiateLayoutConstruction(buildingModel, searchModel, "Begane grond") : GridConstructionCreator.InstantiateWuid(vloer.Wuid, buildingModel);
            GridConstructionCreator.FillGridProperties(layout, IndelingStramien.BasisStramien, null);

            DhGeometrie.DhGePunt wallFrom;
            DhGeometrie.DhGePunt wallTo;

            // First pass: only the tagged main floor is handled here. Other floors wait for the
            // second pass.
            foreach (var plaatsing in IndelingStramien.Plaatsingen2D)
            {
                if (DhConstructieDeelInstantieBoom.IsVloerPlaatsing(plaatsing))
                {
                    if (plaatsing.VullingCategorie.ToLower().Contains("hoofdmaterialisatie"))
                    {
                        // A main floor with a Wuid is an existing layout that gets emptied. Its
                        // room faces, sub-constructions, physical objects, openings named like
                        // "vloerveld", joints and rooms are deleted from the building model so the
                        // next pass can rebuild them. The ToList calls copy each collection before
                        // the deletions start.
                        if (!String.IsNullOrEmpty(plaatsing.Wuid))
                        {
                            RemoveRoomFaces(layout, buildingModel);
                            foreach (var construction in layout.Typed<ILayoutConstruction>().LayoutConstructions().ToList())
                            {
                                buildingModel.VerwijderInstantie(construction.Instance.ObjectId);
                            }

                            foreach (var opening in layout.Typed<ILayoutConstruction>().PhysicalObjects().ToList())
                            {
                                buildingModel.VerwijderInstantie(opening.Instance.ObjectId);
                            }

                            foreach (var opening in layout.Typed<ILayoutConstruction>().Openings().ToList())
                            {
                                if (opening.Instance.Naam.ToLower().Contains("vloerveld"))
                                {
                                    buildingModel.VerwijderInstantie(opening.Instance.ObjectId);
                                }
                            }

                            foreach (var joint in layout.Typed<ILayoutConstruction>().Joints())
                            {
                                buildingModel.VerwijderInstantie(joint.Instance.ObjectId);
                            }

                            foreach (var room in layout.Typed<ILayoutConstruction>().Rooms())
                            {
                                buildingModel.VerwijderInstantie(room.Instance.ObjectId);
                            }
                        }
                        else
                        {
                            // A main floor without a Wuid gets a default floor construction on a
                            // generated test grid. Its structure is: the floor construction, then
                            // a "Vloer - pakket" construction as its opening, then a filling part,
                            // all attached to the layout.
                            var construction = DhInstanceCreator.InstantiateFloorConstruction(buildingModel, searchModel, "Vloer");
                            {
                                var gridLayout = GridConstructionCreator.TestGrid(5700, 7600, 2600);
                                GridConstructionCreator.FillGridProperties(construction, gridLayout);
                                // The grid surface runs from index (0,0) to (NX-1, NY-1), so it
                                // covers the whole generated grid.
                                construction.SetGridSurface(new DhStramienPolygoon(new DhStramienLokatie(new DhStramienPunt(0, 0)), new DhStramienLokatie(new DhStramienPunt(gridLayout.NX - 1, gridLayout.NY - 1))));
                                {
                                    var fillingconstruction = DhInstanceCreator.InstantiateFloorConstruction(buildingModel, searchModel, "Vloer - pakket");
                                    fillingconstruction.SetGridSurface(new DhStramienPolygoon(new DhStramienLokatie(new DhStramienPunt(0, 0)), new DhStramienLokatie(new DhStramienPunt(gridLayout.NX - 1, gridLayout.NY - 1))));
                                    {
                                        var fillingconstructionFilling = DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel);
                                        fillingconstruction.AddStructureItem(StructureItem.ConstructionFillings, fillingconstructionFilling);
                                        construction.AddStructureItem(StructureItem.ConstructionOpenings, fillingconstruction);
                                        layout.AddStructureItem(StructureItem.LayoutConstructions, construction);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Shared by every joint request in this call, so each wall's joint search receives the
            // same list.
            var NieuweKopConstructies = new DhBasisGuidLijst();

            foreach (DhStramienPlaatsingInwendig plaatsing in IndelingStramien.Plaatsingen2D)
            {
                // Opening placements are skipped here; each one is handled inside the wall whose
                // name it carries.
                if (DhConstructieDeelInstantieBoom.IsOpeningPlaatsing(plaatsing)) continue;
                if (DhConstructieDeelInstantieBoom.IsGevelPlaatsing(plaatsing))
                {
                    // begin en eind punt en een extrusie hoogte
                    var extrusionFrom = plaatsing.Van;
                    // A placement with equal start and end heights is given one level of height,
                    // so the wall surface is never flat. For example, Van (2,0,0) and Tot (2,3,0)
                    // become Tot (2,3,1).
                    var extrusionTo = new DhStramienPunt(plaatsing.Tot.x, plaatsing.Tot.y, plaatsing.Tot.z == plaatsing.Van.z ? plaatsing.Tot.z + 1 : plaatsing.Tot.z);
                    // The four corners run bottom-start, bottom-end, top-end, top-start, which
                    // gives a vertical rectangle above the line from Van to Tot.
                    var gridSurface = new DhStramienPolygoon(new[]
                            {
                                new DhStramienLokatie(extrusionFrom),
                                new DhStramienLokatie(new DhStramienPunt(extrusionTo.x, extrusionTo.y, extrusionFrom.z)),
                                new DhStramienLokatie(extrusionTo),
                                new DhStramienLokatie(new DhStramienPunt(extrusionFrom.x, extrusionFrom.y, extrusionTo.z)),
                            }.ToList());
                    {
                        DhInstantie construction = null;
                        // A wall with a Wuid is instantiated, or updated, and subdivided into a
                        // grid around its openings. A wall without one becomes a default interior
                        // wall.
                        if (!String.IsNullOrEmpty(plaatsing.Wuid))
                        {
                            construction = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
                            RemoveRoomFaces(construction, buildingModel);
                            if (construction != null)
                            {
                                construction.SetGridSurface(gridSurface);
                                // FromTo turns the grid points plus offsets into world points. The
                                // wall's width and height in world units then become the outer
                                // grid lines of the wall.
                                ValueTuple<DhGePunt, DhGePunt> values = FromTo(IndelingStramien, plaatsing); wallFrom = values.Item1; wallTo = values.Item2;
                                var wallWidth = HorizontalDistance(wallFrom, wallTo);
                                var wallHeight = VerticalDistance(wallFrom, wallTo);
                                var openings = IndelingStramien.Plaatsingen2D.Where(p => p.VullingCategorie.ToLower().Contains("binnenwand")).ToList();

                                // An opening belongs to this wall when its name starts with
                                // "Opening in " followed by the wall's name.
                                var abstractOpenings = IndelingStramien.Plaatsingen2D.Where(p => p.Naam.StartsWith(@"Opening in " + plaatsing.Naam)).ToList();
                                var existingOpenings = construction.Typed<IConstruction>().Openings();
                                {
                                    foreach (var opening in existingOpenings)
                                    {
                                        // Existing openings whose ObjectId matches no opening
                                        // placement are detached from the wall. Each placement
                                        // ObjectId must be in Guid format.
                                        if (!abstractOpenings.Any(abstractOpening => new Guid(abstractOpening.ObjectId) == opening.Instance.ObjectId))
                                        {
                                            construction.RemoveStructureItem(StructureItem.ConstructionOpenings, opening.Instance);
                                        }
                                    }
                                }

                                // Collects every distinct horizontal cut along the wall: 0, the
                                // wall width, and each opening's left and right edge, sorted. For
                                // example, a 5000 wide wall with an opening from 1000 to 2000
                                // gives 0, 1000, 2000, 5000.
                                var lengts = (new List<double> { 0, wallWidth }).Concat(abstractOpenings.SelectMany(opening =>
                                {
                                    ValueTuple<DhGePunt, DhGePunt> openingValues = FromTo(IndelingStramien, opening);
                                    DhGeometrie.DhGePunt openingFrom = openingValues.Item1; DhGeometrie.DhGePunt openingTo = openingValues.Item2;
                                    return new[] { HorizontalDistance(wallFrom, openingFrom), HorizontalDistance(wallFrom, openingTo) };
                                })).Distinct().OrderBy(x => x).ToList();

                                // Does the same vertically. A 2600 high wall with an opening from
                                // 0 to 2100 gives 0, 2100, 2600.
                                var heights = (new List<double> { 0, wallHeight }).Concat(abstractOpenings.SelectMany(opening =>
                                {
                                    ValueTuple<DhGePunt, DhGePunt> openingValues = FromTo(IndelingStramien, opening);
                                    DhGeometrie.DhGePunt openingFrom = openingValues.Item1; DhGeometrie.DhGePunt openingTo = openingValues.Item2;
                                    return new[] { VerticalDistance(wallFrom, openingFrom), VerticalDistance(wallFrom, openingTo) };
                                })).Distinct().OrderBy(y => y).ToList();

                                // Pairs each cut with the one before it to get cell sizes. The
                                // widths 0, 1000, 2000, 5000 give 1000, 1000, 3000, and the
                                // heights give 2100, 500.
                                var widthDivisions = lengts.Skip(1).Zip(lengts, (b, a) => b - a).ToArray();
                                var heightDivisions = heights.Skip(1).Zip(heights, (b, a) => b - a).ToArray();
                                var countingDivisions = new double[0];
                                // The wall's own grid is replaced with these divisions and no
                                // counting divisions; the wall is then attached to the layout.
                                var abstractGrid = GridConstructionCreator.Grid(widthDivisions, heightDivisions, countingDivisions);
                                GridConstructionCreator.FillGridProperties(construction, abstractGrid);
                                layout.AddStructureItem(StructureItem.LayoutConstructions, construction);

                                // Read again after the wall is attached and regridded, so this
                                // lookup sees the openings that survived the removal above.
                                var existingOpeningsTyped = construction.Typed<IConstruction>().Openings();
                                foreach (var abstractOpening in abstractOpenings)
                                {
                                    var abstractObjectId = new Guid(abstractOpening.ObjectId);
                                    var openingsInstance = existingOpeningsTyped.FirstOrDefault(existingOpening => existingOpening.Instance.ObjectId == abstractObjectId)?.Instance;
                                    // A missing opening is instantiated from its Wuid. A door
                                    // opening is wrapped in an opening-with-door group with a
                                    // frame, and a window pane is wrapped in a window
                                    // construction. The wrapper, not the bare part, is attached to
                                    // the wall.
                                    if (openingsInstance == null)
                                    {
                                        openingsInstance = GridConstructionCreator.InstantiateWuid(abstractOpening.Wuid, buildingModel);
                                        if (openingsInstance.Klasse == DhDbKlasseEnum.CNST_Deuropening)
                                        {
                                            var openingWithDoor = DhInstanceCreator.InstantiateOpeningWithDoorBuildingPartGroup(buildingModel, searchModel);
                                            var doorFrame = DhInstanceCreator.InstantiateFrameBuildingPart(buildingModel, searchModel);
                                            openingWithDoor.AddStructureItem(StructureItem.OpeningFrame, doorFrame);
                                            openingWithDoor.AddStructureItem(StructureItem.OpeningFilling, openingsInstance);
                                            openingsInstance = openingWithDoor;
                                        }
                                        if (openingsInstance.Klasse == DhDbKlasseEnum.CNST_RaamPlaat)
                                        {
                                            var openingWithWindow = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel);
                                            openingWithWindow.AddStructureItem(StructureItem.ConstructionFillings, openingsInstance);
                                            openingsInstance = openingWithWindow;
                                        }
                                        construction.AddStructureItem(StructureItem.ConstructionOpenings, openingsInstance);
                                    }

                                    ValueTuple<DhGePunt, DhGePunt> openingValues = FromTo(IndelingStramien, abstractOpening);
                                    DhGeometrie.DhGePunt openingFrom = openingValues.Item1; DhGeometrie.DhGePunt openingTo = openingValues.Item2;
                                    // The edges are measured exactly as they were when the cut
                                    // lists were built, so IndexOf finds each one. In the example,
                                    // left 1000 gives index 1, right 2000 gives 2, top 0 gives 0
                                    // and bottom 2100 gives 1.
                                    var left = HorizontalDistance(wallFrom, openingFrom);
                                    var right = HorizontalDistance(wallFrom, openingTo);
                                    var top = VerticalDistance(wallFrom, openingFrom);
                                    var bottom = VerticalDistance(wallFrom, openingTo);

                                    // The opening's surface is given in cell indices of the wall's
                                    // grid, not in world units.
                                    openingsInstance.SetGridSurface(new DhStramienPolygoon(new[]
                                    {
                                        new DhStramienLokatie(new DhStramienPunt(lengts.IndexOf(left), heights.IndexOf(top))),
                                        new DhStramienLokatie(new DhStramienPunt(lengts.IndexOf(right), heights.IndexOf(top))),
                                        new DhStramienLokatie(new DhStramienPunt(lengts.IndexOf(right), heights.IndexOf(bottom))),
                                        new DhStramienLokatie(new DhStramienPunt(lengts.IndexOf(left), heights.IndexOf(bottom))),
                                    }.ToList()));
                                }
                                // Writes the wall's ObjectId back onto the placement, linking the
                                // placement to the construction in the model.
                                plaatsing.ObjectId = construction.ObjectId.ToString();
                            }
                        }
                        else
                        {
                            construction = DhInstanceCreator.InstantiateInteriorWallConstruction(buildingModel, searchModel, "Binnenwand");
                            var gridLayout = GridConstructionCreator.InteriorWallTestGrid();
                            GridConstructionCreator.FillGridProperties(construction, gridLayout);
                            construction.SetGridSurface(gridSurface);
                            var backAndForthFilling = DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel);
                            construction.AddStructureItem(StructureItem.ConstructionFillings, backAndForthFilling);
                            layout.AddStructureItem(StructureItem.LayoutConstructions, construction);
                            plaatsing.ObjectId = construction.ObjectId.ToString();
                        }

                        // Gathers the wall's existing joints of three kinds, interior wall to
                        // interior wall, to separating wall and to facade, so that no duplicate
                        // joint is created below.
                        var joints = construction.Typed<IConstruction>().Joints().Instances().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.BinnenwandBinnenwand));
                        joints.AddRange(construction.Typed<IConstruction>().Joints().Instances().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Binnenwand_woningscheidendeWand)));
                        joints.AddRange(construction.Typed<IConstruction>().Joints().Instances().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Gevel_binnenwand)));
                        {
                            DhStramienLijnSegment gridLine = null;
                            // The start-point joint line runs vertically from Van up to level 1 at
                            // the same grid x and y.
                            gridLine = new DhStramienLijnSegment(new DhStramienLokatie(plaatsing.Van), GridConstructionCreator.SimpleGridLocation(plaatsing.Van.x, plaatsing.Van.y, 1.0));
                            // A new interior wall-wall joint is requested only when no gathered
                            // joint already lies on this line, in either direction.
                            if (joints.FindAll(x => x.GetGridLine().IsGelijkOfOmgedraaid(gridLine)).Count == 0)
                            {
                                foreach (DhInstantie joint in ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallWall, gridLine, NieuweKopConstructies, buildingModel, searchModel, true))
                                {
                                    construction.AddStructureItem(StructureItem.ConstructionJoints, joint);
                                }
                            }
                            // Same check for the end point, with the line running from level 0 up
                            // the wall's top at its end point (one level up when the placement has no height).
                            gridLine = new DhStramienLijnSegment(GridConstructionCreator.SimpleGridLocation(plaatsing.Tot.x, plaatsing.Tot.y, 0.0), new DhStramienLokatie(extrusionTo));
                            if (joints.FindAll(x => x.GetGridLine().IsGelijkOfOmgedraaid(gridLine)).Count == 0)
                            {
                                foreach (DhInstantie joint in ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallWall, gridLine, NieuweKopConstructies, buildingModel, searchModel, true))
                                {
                                    construction.AddStructureItem(StructureItem.ConstructionJoints, joint);
                                }
                            }
                        }
                        // Skips the floor check below, which applies only to placements that are
                        // not walls.
                        continue;
                    }
                }
                // Second pass for floors other than the main one.
                if (DhConstructieDeelInstantieBoom.IsVloerPlaatsing(plaatsing) && !plaatsing.VullingCategorie.ToLower().Contains("hoofdmaterialisatie"))
                {
                    // A floor without a Wuid gets a default floor part. A part of class
                    // CNST_Vloereerste is used directly, and any other part is wrapped as the
                    // filling of a "vloer - pakket" floor construction.
                    var part = string.IsNullOrEmpty(plaatsing.Wuid) ? DhConstructieDeelInstantieBoom.MaakDefaultVloer(buildingModel) : DhConstructieDeelInstantieBoom.InstantiateBuildingPart(buildingModel, plaatsing.Wuid);
                    DhInstantie construction;
                    if (part.Klasse == DhDbKlasseEnum.CNST_Vloereerste)
                    {
                        construction = part;
                    }
                    else
                    {
                        construction = DhInstanceCreator.InstantiateFloorConstruction(buildingModel, searchModel);
                        construction.Items[Property.ConstructionName].Waarde = "vloer - pakket";
                        construction.AddStructureItem(StructureItem.ConstructionFillings, part);
                    }

                    // The floor surface is the rectangle spanned by the placement's start and end
                    // grid points.
                    var extrusion = new DhStramienPolygoon(new DhStramienLokatie(plaatsing.Van), new DhStramienLokatie(plaatsing.Tot));
                    construction.SetGridSurface(extrusion);

                    RemoveRoomFaces(part, buildingModel);

                    // Floors are attached under the opening slot of the layout, the same slot the
                    // default main floor uses.
                    layout.AddStructureItem(StructureItem.ConstructionOpenings, construction);
                }
            }

            // Point placements are instantiated from their Wuid and placed at their start point
            // plus offset, using the front-middle reference point and their rotation about Z.
            foreach (var plaatsing in IndelingStramien.Plaatsingen0D)
            {
                var construction = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
                construction.SetGridPlacement(new DhStramien0DPlaatsing(new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), eReferentiePunt.MiddenVoor, plaatsing.HoekZ));
                layout.AddStructureItem(StructureItem.ConstructionPhysicalObjects, construction);
            }

            return layout;
        }

        /// <summary>
        /// Deletes the room faces of the construction and of its direct layout sub-constructions
        /// from the building model. Deeper levels are not visited.
        /// </summary>
        private static void RemoveRoomFaces(DhInstantie construction, DhInstantiesModel buildingModel)
        {
            foreach (var roomFace in construction.Typed<IConstruction>().RoomFaces().ToList())
            {
                buildingModel.VerwijderInstantie(roomFace.Instance.ObjectId);
            }

            foreach (var part in construction.Typed<ILayoutConstruction>().LayoutConstructions().ToList())
            {
                foreach (var roomFace in part.RoomFaces().ToList())
                {
                    buildingModel.VerwijderInstantie(roomFace.Instance.ObjectId);
                }
            }
        }

        /// <summary>
        /// Converts both grid points of a placement to world points through the base grid and adds
        /// the placement's own start and end offsets.
        /// </summary>
        private static ValueTuple<DhGePunt, DhGePunt> FromTo(DhIndelingStramien IndelingStramien, DhStramienPlaatsingInwendig plaatsing) => new ValueTuple<DhGePunt, DhGePunt>(IndelingStramien.BasisStramien.GeefStramienPuntLokatie(plaatsing.Van) + plaatsing.VanOffset, IndelingStramien.BasisStramien.GeefStramienPuntLokatie(plaatsing.Tot) + plaatsing.TotOffset);
        /// <summary>
        /// Distance from p1 to p2 after moving p2 to p1's height, so only the horizontal separation
        /// counts.
        /// </summary>
        private double HorizontalDistance(DhGePunt p1, DhGePunt p2) => p1.Afstand(new DhGePunt(p2.x, p2.y, p1.z));
        /// <summary>
        /// Distance from p1 to the point above or below it at p2's height, so only the vertical
        /// separation counts.
        /// </summary>
        private double VerticalDistance(DhGePunt p1, DhGePunt p2) => p1.Afstand(new DhGePunt(p1.x, p1.y, p2.z));

        /// <summary>
        /// Re-analyses the layout first, so the result always reflects the layout passed in. With
        /// AllleenVloeren set, only the floor volumes are returned.
        /// </summary>
        public List<DhRuimteConstructie> GeefRuimteConstructies(DhInstantie layout, bool AllleenVloeren = false)
        {
            AnalyseerInstantieBoom(layout);
            var VolumeConstructies = new List<DhRuimteConstructie>();

            var IndelingId = Guid.Empty;
            foreach (var conceptueleConstructie in ConceptueleConstructies)
			{
				// Floor volumes come from the layout part. IndelingId becomes the instance id of
				// the first volume in the last non-empty result, or Guid.Empty if there is none.
				if(conceptueleConstructie.InterneConstructieVerwijzing is DhVloerVlak)
                {
                    var newVols = IndelingDeel.GeefRuimteConstructies();
                    IndelingId = newVols.Count > 0 ? newVols[0].InstantieId : Guid.Empty;
                    VolumeConstructies.AddRange(newVols);
				}
			}

            // Wall volumes are computed with the layout's top-level transformation. Each one is
            // stamped with the floor's IndelingId and marked as a main construction, so all of
            // them refer back to the floor found above.
            if(!AllleenVloeren)
            {
                foreach (var conceptueleConstructie in ConceptueleConstructies)
	            {
		            if(conceptueleConstructie.InterneConstructieVerwijzing is DhBinnenGevelDeel)
                    {
                        DhBinnenGevelDeel BinnenGevelDeel = (conceptueleConstructie.InterneConstructieVerwijzing as DhBinnenGevelDeel);
                        var Matrix = layout.GetTopLevelConstructionTransformation(true);
                        var newVols = BinnenGevelDeel.GeefRuimteConstructies(Matrix);
                        foreach (var ruimteConstructie1 in newVols)
	                    {
		                    ruimteConstructie1.IndelingId = IndelingId;
                            ruimteConstructie1.Type = DhRuimteConstructie.ConstructieType.Hoofdconstructie;
	                    }
                        VolumeConstructies.AddRange(newVols);
                    }
	            }
            }
            
            return VolumeConstructies;
        }

        /// <summary>
        /// Unlike GeefRuimteConstructies, this does not re-analyse, so it works from whichever tree
        /// was analysed last. The floor surfaces are appended to the shared list first, then the
        /// wall surfaces unless AllleenVloeren is set.
        /// </summary>
        public DhGeOppervlakken GeefVerliesOppervlakken(DhInstantie layout, bool AllleenVloeren = false)
        {
            var list = new DhGeOppervlakken();
            foreach (var conceptueleConstructie in ConceptueleConstructies)
			{
				if(conceptueleConstructie.InterneConstructieVerwijzing is DhVloerVlak)
                {
                    (conceptueleConstructie.InterneConstructieVerwijzing as DhVloerVlak).GeefVerliesOppervlakken(list);
				}
            }

            if(!AllleenVloeren)
            {
                foreach (var conceptueleConstructie in ConceptueleConstructies)
	            {
		            if(conceptueleConstructie.InterneConstructieVerwijzing is DhBinnenGevelDeel)
                    {
                        var BinnenGevelDeel = (conceptueleConstructie.InterneConstructieVerwijzing as DhBinnenGevelDeel);
                        var Matrix = layout.GetTopLevelConstructionTransformation(true);
                        BinnenGevelDeel.GeefVerliesOppervlakken(list, Matrix);
                    }
	            }
            }
            return list;
        }

        public List<DhRuimteConstructie> GeefBVORuimteConstructies(DhStramienObject ParentGrid, DhInstantie layout)
        {
            List<DhRuimteConstructie> BVOVolumeConstructies = new List<DhRuimteConstructie>();
            List<DhRuimteConstructie> VolumeConstructies    = new List<DhRuimteConstructie>();
            var IndelingId = Guid.Empty;
            foreach (var conceptueleConstructie in ConceptueleConstructies)
			{
				if(conceptueleConstructie.InterneConstructieVerwijzing is DhVloerVlak)
                {
                    var newVols = (conceptueleConstructie.InterneConstructieVerwijzing as DhVloerVlak).GeefRuimteConstructies();
                    VolumeConstructies.AddRange(newVols);
                    IndelingId = newVols.FirstOrDefault().InstantieId;
				}
            }
            return BVOVolumeConstructies;
        }

        /// <summary>
        /// Rebuilds the analysis state from an instance tree. It sets the grid, storey level and
        /// gross floor surface, then fills ConceptueleConstructies in a fixed order and adds rooms.
        /// Only ConceptueleConstructies is cleared beforehand.
        /// </summary>
        private DhResultaat AnalyseerInstantieBoom(DhInstantie instantieBoom)
        {
            ConceptueleConstructies.Clear();
            IndelingStramien.BasisStramien = instantieBoom.GetGrid();
            var Matrix = instantieBoom.GetTopLevelConstructionTransformation(false);
            // The last column of the transformation matrix is used as the storey origin; its z
            // becomes StoreyLevel.
            var StoreyOrigin = Matrix.GeefKolommen().Last();
            StoreyLevel = StoreyOrigin.z;

            var type = AldeRenDictionary.ObjectType(instantieBoom.Klasse);
            // A class with no known object type cannot give the location property, so the analysis
            // stops with an exception.
            if (type == null) throw new DhException("Onbekend objecttype bij bepalen van lokatie");
            var lokatieGuid = type.LokatieGuid;
            var lokatieEigenschap = instantieBoom.Items[lokatieGuid] as DhItemEigenschap;
            if (lokatieEigenschap != null)
            {
                var oppervlak = lokatieEigenschap.Waarde as DhGe2DElement;
                if (oppervlak != null)
                    mBrutoVloerOppervlak = oppervlak.Oppervlak.Copy() as DhGeOppervlak;
            }

            var vloerConstructions = GeefVloerConstructions(instantieBoom);
            ConceptueleConstructies.AddRange(vloerConstructions);

            var lays = GeefLayoutConstructions(instantieBoom);
            ConceptueleConstructies.AddRange(lays);

            var fofconstructions = GeefFysiekeObjectenConstructions(instantieBoom);
            ConceptueleConstructies.AddRange(fofconstructions);

            var openconstructions = GeefOpeningConstructions(instantieBoom);
            ConceptueleConstructies.AddRange(openconstructions);

            // Joints are recorded in Knooplijnen through VerwerkLosseKnoopLijn. The list returned
            // here adds no entries.
            var jointconstructions = GeefJointsConstructions(instantieBoom);
            ConceptueleConstructies.AddRange(jointconstructions);

            VulRooms(instantieBoom);
            var parent = InstanceTree.GetParent(instantieBoom);
            if (parent != null) // verdiepingsvloer
            {
                foreach (var fofconstruction in fofconstructions)
                {
                    if(fofconstruction.Instantie.GeefDeelObjectIds().Contains(BDSO.Trap)) // trap
                    {
                        DhStramienPunt p = fofconstruction.Instantie.GetGridPlacement().AangrijpingsPunt.Punt;
                        double x = Math.Round(p.x);
                        double y = Math.Round(p.y);
                        double z = Math.Round(p.z);
                        var lijn = new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(x+1, y,   z)), new DhStramienLokatie(new DhStramienPunt(x+1, y+1, z)));
                        var lijn2 = new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(x,   y,   z)), new DhStramienLokatie(new DhStramienPunt(x+1, y,   z)));
                    }
                }
            }
            return new DhResultaat();
        }

        /// <summary>
        /// Wraps one joint instance as a joint-line placement. The polyline is set only when a line
        /// segment is given. The offset comes from the joint overhang property, using its default
        /// when no value is set, and is not set at all when the property is missing.
        /// </summary>
        private void VerwerkLosseKnoopLijn(DhInstantie element, DhGeLijnSegment posOppervlak)
        {
            var nieuw = new DhConstructieDeelKnoopLijnPlaatsing();

            nieuw.Instantie = element;
            nieuw.ObjectVerwijzing = element.ObjectId.ToString();
            if (posOppervlak != null)
            {
                nieuw.pline = new DhGePolylijn(posOppervlak);
            }
            var jointOverhangItem = element.Items[Property.JointOverhang];
            if (jointOverhangItem != null)
            {
                var failedFlag = false;
                nieuw.Offset = DhWaarde.ObjectToDouble(jointOverhangItem.Waarde != null ? jointOverhangItem.Waarde : jointOverhangItem.DefaultWaarde, out failedFlag);
            }

            Knooplijnen.Add(nieuw);
        }

        /// <summary>
        /// Draws the conceptual constructions in red as abstract geometry. Each entry's
        /// ObjectVerwijzing must be a Guid of an instance in buildingModel, because it is used to
        /// fetch the per-placement Wuid string.
        /// </summary>
        public DhGeGeometrie ConceptueleConstructiesNaarGeo(string Wuid, DhInstantiesModel buildingModel)
        {
            DhGeGeometrie mGeo = new DhGeGeometrie();

            var TekenStijl        = DhGeometrieBewerking.MaakVlakTekenStijl(mGeo, Color.Red, new DhGeSchaalSet(true), false, 100);
            GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing("SMARK-T4", mGeo, TekenStijl, null);
            
            GeometrieBewerking.MaakBasisDefinitieVVPlaatsing("SMARKPNT", mGeo, Color.Red);

            foreach (var vulling in mConceptueleConstructies)
            {
                string PerPlaatsingId = buildingModel.GeefInstantie(new Guid(vulling.ObjectVerwijzing)).WriteWuidString();
                // An entry with a surface is drawn as a surface under its template name; otherwise
                // one with a transformation is drawn as a placed object, with "fysiek object" as
                // the category when none is set. Entries with neither are skipped.
                if (vulling.PlaatsingsOppervlak != null)
                {
                    var opp = vulling.PlaatsingsOppervlak.Copy() as DhGeOppervlak;
                    ConstructiesGeoTolk.TekenAbstract(mGeo, new DhGeOppervlak(opp), vulling.NaamInSjabloon, vulling.Categorie, PerPlaatsingId, vulling.ObjectVerwijzing);
                }
                else if (vulling.PlaatsingsTransformatie != null)
                {
                    ConstructiesGeoTolk.TekenAbstract(mGeo, vulling.PlaatsingsTransformatie, vulling.Naam, vulling.Categorie ?? @"fysiek object", PerPlaatsingId, vulling.ObjectVerwijzing);
                }
            }
            return mGeo;
        }

        /// <summary>
        /// Makes one entry per layout sub-construction that converts to a construction part, plus
        /// one entry for each of its openings. Template names count from 2, so the first and third
        /// accepted constructions named "Binnenwand" become "Binnenwand_2" and "Binnenwand_4".
        /// </summary>
        public List<DhIndelingConceptueleConstructie> GeefLayoutConstructions(DhInstantie instantieBoom)
        {
            int nr = 2;
            List<DhIndelingConceptueleConstructie> eenLijstVanConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            foreach(var construction in instantieBoom.GetSubInstances(StructureItem.LayoutConstructions))
            {
                string ObjectNaam = "";
                if(construction.Items[Property.ConstructionName] != null)
                {
                    ObjectNaam = construction.Items[Property.ConstructionName].Waarde != null ? construction.Items[Property.ConstructionName].Waarde.ToString() : "";
                }
                string ConstructieNaam= construction.GeefEigenschapWaarde<string>(Property.ConstructionName);
                var ConceptueelMagazijnDeelObj = DhConstructieDeelCreator.MaakConstructieDeel(construction, true);
                // The counter advances only for accepted constructions, so rejected ones leave no
                // gaps in the numbering.
                if (ConceptueelMagazijnDeelObj != null)
                {
                    ConceptueelMagazijnDeelObj.ObjectNaam = ObjectNaam;
                }
                // An exception ends the work on the current construction and moves on to the next
                // one. Entries already added for it are kept, and the counter is not advanced.
                try
                {
                    if(ConceptueelMagazijnDeelObj != null)
                    {
                        var nieuweConstructie = new DhIndelingConceptueleConstructie();
                        nieuweConstructie.Naam = ObjectNaam;
                        var gridLine = construction.GetGridSurface(); // grid coord
                        var worldLine = construction.GetWorldSurface();
                        nieuweConstructie.Instantie = construction;
                        nieuweConstructie.PlaatsingsOppervlak = worldLine;
                        nieuweConstructie.Categorie = ObjectNaam;
                        nieuweConstructie.ObjectVerwijzing = construction.ObjectId.ToString();
                        nieuweConstructie.InterneConstructieVerwijzing = ConceptueelMagazijnDeelObj;
                        nieuweConstructie.NaamInSjabloon = ObjectNaam + @"_" + nr.ToString();
                        eenLijstVanConceptueleConstructies.Add(nieuweConstructie);
                        int JJ = 0;
                        // The opening index restarts at 0 for each construction, giving names like
                        // "Binnenwand_2 opening: Deur_0".
                        foreach(var opening in construction.Typed<IConstruction>().Openings())
                        {
                            string OpeningNaam = opening.Instance.GeefEigenschapWaarde<string>(Property.ConstructionName, "");
                            var openings = opening.Instance.GetWorldSurface();
                            // The opening's surface is moved into world coordinates with the plane
                            // of its host construction's world surface, which must therefore be a
                            // flat plane.
                            openings.Transformeer((construction.GetWorldSurface().BasisVlak as DhGeBasisVlakPlat).NaarGlobaal);
                            var openingCon = new DhIndelingConceptueleConstructie()
                            {
                                Naam = OpeningNaam,
                                Instantie = construction,
                                PlaatsingsOppervlak = openings,
                                Categorie = OpeningNaam,
                                ObjectVerwijzing = opening.Instance.ObjectId.ToString(),
                                InterneConstructieVerwijzing = opening.Instance,
                                NaamInSjabloon = ObjectNaam + @"_" + nr.ToString() + " opening: "
                                        + OpeningNaam + @"_" + JJ.ToString(),
                            };

                            eenLijstVanConceptueleConstructies.Add(openingCon);
                            JJ++;
                        }
                        nr++;
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                } 
            }
            return eenLijstVanConceptueleConstructies;
        }
        
        /// <summary>
        /// Makes one entry per hole filling of the layout part. Every entry points to the analysed
        /// tree as its instance and to the layout part as its internal reference.
        /// </summary>
        public List<DhIndelingConceptueleConstructie> GeefOpeningConstructions(DhInstantie instantieBoom)
	    {
		    var eenLijstVanConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
		    foreach(var openingDeel in this.IndelingDeel.GatVullingen)
		    {
                DhIndelingConceptueleConstructie eenConceptueleConstructie = new DhIndelingConceptueleConstructie()
                {
                    Naam = openingDeel.NaamInSjabloon,
                    PlaatsingsOppervlak = openingDeel.Oppervlak,
                    Categorie = openingDeel.Categorie,
                    Instantie = instantieBoom,
                    ObjectVerwijzing = instantieBoom.ObjectId.ToString(),
                    ConceptueleConstructieInstantie = instantieBoom,
                    InterneConstructieVerwijzing = this.IndelingDeel,
                    NaamInSjabloon = openingDeel.NaamInSjabloon
                };
                eenLijstVanConceptueleConstructies.Add(eenConceptueleConstructie);
            }
            return eenLijstVanConceptueleConstructies;
        }

        /// <summary>
        /// Makes one floor entry per shell filling, named "vloer_1", "vloer_2" and so on. The
        /// surface is taken from the filling, but the instance and reference come from the
        /// filling's parent.
        /// </summary>
        public List<DhIndelingConceptueleConstructie> GeefVloerConstructions(DhInstantie instantieBoom)
        {
            int nr = 1;
            var eenLijstVanConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            string ConstructieNaam = "vloer";
            foreach (var schilVulling in this.IndelingDeel.SchilVullingen)
            {                
                // The filling is looked up in the tree's instance model by its Guid, and its
                // parent is used as the floor instance.
                var vloer = InstanceTree.GetParent((instantieBoom.Model.InstantiesModel as DhInstantiesModel).GeefInstantie(new Guid(schilVulling.ObjectVerwijzing)));

                DhIndelingConceptueleConstructie eenConceptueleConstructie = new DhIndelingConceptueleConstructie()
                {
                    Naam = ConstructieNaam,
                    Categorie = ConstructieNaam,
                    Instantie = vloer,
                    ObjectVerwijzing = vloer.ObjectId.ToString(),
                    ConceptueleConstructieInstantie = instantieBoom,
                    InterneConstructieVerwijzing = this.IndelingDeel,
                    NaamInSjabloon = ConstructieNaam + @"_" + nr.ToString()
                };
                // should use the vloer, and not the vulling, because the vulling does not have the constructionname
                nr++;
                eenConceptueleConstructie.PlaatsingsOppervlak = schilVulling.Oppervlak;
                eenLijstVanConceptueleConstructies.Add(eenConceptueleConstructie);
            }
            return eenLijstVanConceptueleConstructies;
        }

        /// <summary>
        /// Each physical object gets an entry with a world placement and no surface.
        /// ConceptueleConstructiesNaarGeo therefore draws it through its transformation. An empty
        /// name becomes "fysiek object".
        /// </summary>
        public List<DhIndelingConceptueleConstructie> GeefFysiekeObjectenConstructions(DhInstantie instantieBoom)
        {
            var eenLijstVanConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            foreach (var physicalObject in instantieBoom.GetSubInstances(StructureItem.ConstructionPhysicalObjects))
            {
                string ObjectNaam = "";
                if (physicalObject.Items[Property.ConstructionName] != null)
                {
                    ObjectNaam = physicalObject.Items[Property.ConstructionName].Waarde != null ? physicalObject.Items[Property.ConstructionName].Waarde.ToString() : "";
                }
                // An exception for one object skips only that object.
                try
                {
                    DhIndelingConceptueleConstructie eenConceptueleConstructie = new DhIndelingConceptueleConstructie();
                    eenConceptueleConstructie.Naam = ObjectNaam == "" ? "fysiek object" : ObjectNaam;
                    var worldPlacement = physicalObject.GetWorldPlacement();
                    eenConceptueleConstructie.Instantie = physicalObject;
                    eenConceptueleConstructie.Categorie = "fysiek object";
                    eenConceptueleConstructie.PlaatsingsTransformatie = worldPlacement;
                    eenConceptueleConstructie.ObjectVerwijzing = physicalObject.ObjectId.ToString();
                    eenConceptueleConstructie.InterneConstructieVerwijzing = physicalObject;
                    eenLijstVanConceptueleConstructies.Add(eenConceptueleConstructie);
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            return eenLijstVanConceptueleConstructies;
        }

        /// <summary>
        /// Joints with a world line become joint lines in Knooplijnen. The returned list stays
        /// empty, so joints never appear in ConceptueleConstructies.
        /// </summary>
        public List<DhIndelingConceptueleConstructie> GeefJointsConstructions(DhInstantie instantieBoom)
        {
            var eenLijstVanConceptueleConstructies = new List<DhIndelingConceptueleConstructie>();
            foreach (var joint in instantieBoom.GetSubInstances(StructureItem.ConstructionJoints))
            {
                var joints = joint.GetWorldLine();
                if (joints != null)
                {
                    // A world line that is not a line segment reaches VerwerkLosseKnoopLijn as
                    // null, so the joint is recorded without a polyline.
                    VerwerkLosseKnoopLijn(joint, joints as DhGeLijnSegment);
                }
            }
            return eenLijstVanConceptueleConstructies;
        }

        /// <summary>
        /// Adds one room per room instance of the layout. Each room gets the storey height from the
        /// layout's top-level transformation and its Name property as its name.
        /// </summary>
        public void VulRooms(DhInstantie LayoutInstantie)
        {
            foreach (var roomInstantie in LayoutInstantie.Typed<ILayoutConstruction>().Rooms())
            {
                double z = LayoutInstantie.GetTopLevelConstructionTransformation(false).GeefKolommen().Last().z;
                DhInstantie ri = roomInstantie.Instance;
                DhRuimte R = new DhRuimte(ri, z);
                var roomName = ri.GeefEigenschapWaarde<string>(Property.Name(ri));
                R.Naam       = roomName;

                Rooms.Add(R);
            }
        }
    }
}
