/*
 * AddLoggia cuts a loggia into a building model: it takes a loggia outline in grid coordinates and
 * an end height, turns it into world geometry, and extends the building grid with the outline's
 * bounding box corners. When the grid changes, every construction surface and joint line is
 * re-expressed on the new grid. It then adds opening constructions to each facade or common wall
 * whose plane holds a loggia edge, and removes the existing openings enclosed by them. Layouts get
 * floor packages or openings depending on their height relative to the loggia. Last, each loggia
 * edge gets either a floor-wall joint or a new blind facade with its own joints, so the grid
 * update has to finish before any of this geometry is read. The Test methods call AddLoggia with
 * fixed outlines and heights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalreLin;
using DhObject;
using DhStramien;
using DhGeometrie;
using DhGeometrieBewerkingen;
using LorsaLin;
using DhEval;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Has no instance state; all members are static and share nothing but the model objects passed
    /// in.
    /// </summary>
    public class LoggiaMaker
    {
        /// <summary>
        /// Changes buildingModel in place: it replaces the grid when needed, adds openings, floor
        /// packages, joints and facades, and deletes enclosed openings. invoerEindHoogte is a grid
        /// level and is rounded up below. searchModel is only passed on to the instance creators.
        /// </summary>
        public static void AddLoggia(InstanceDefaults defaults, DhStramienPolygoon loggiaPolygonBron, double invoerEindHoogte, DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // This is the building's current grid; it may be swapped for an extended grid further
            // down, and every later grid lookup uses whichever is current.
            var grid = ConstructionGeometry.GetGrid(building);

            List<DhStramienLokatie> loggiaLocaties = new List<DhStramienLokatie>();
            // Copies the source locations into a new list; the location objects themselves are
            // shared with the caller's polygon.
            foreach (var lok in loggiaPolygonBron.Lokaties)
            {
                // A location whose Y expression parses and runs to a negative Int32 loses that
                // expression, so the outline point falls back to its plain grid value; for example
                // the "-300" set in TestLoggia2 is cleared if the evaluator returns it as an
                // Int32.
                if (!string.IsNullOrEmpty(lok.ExpressieY))
                {
                    DhEvaluatie eval = new DhEvaluatie();
                    eval.Parse(lok.ExpressieY);
                    if (eval.Resultaat.Resultaat == true)
                    {
                        var result = eval.Execute();
                        if (eval.Resultaat.Resultaat == true && result is Int32 && (int)result < 0)
                        {
                            // Changes the caller's location object in place, because the foreach
                            // variable refers to the same object held by loggiaPolygonBron.
                            lok.ExpressieY = "";
                        }
                    }
                }

                loggiaLocaties.Add(lok);
            }
            var loggiaPolygoon = new DhStramienPolygoon(loggiaLocaties);
            // World coordinates are computed against the original grid, before any new measures
            // are added.
            var worldPolygoon = ConstructionGeometry.CalculatePolygoon(loggiaPolygoon, grid, buildingModel);

            //controle van richting van polygoon
            if (worldPolygoon.Buitenkant.Tekenrichting() < 0)
            {
                // Flips the outer boundary when it winds negatively, so the bounding box and later
                // steps see one orientation.
                worldPolygoon.Buitenkant.DraaiOm();
            }

            var loggiaBbPunt1 = worldPolygoon.BoundingBox.LinksOnderVoor;
            var loggiaBbPunt2 = worldPolygoon.BoundingBox.RechtsBovenAchter;

            // Adds the two opposite bounding box corners as grid measures, so the loggia edges
            // land on grid lines; a null result means no new grid and skips the remapping block.
            var newGrid = grid.VoegMatenToe(new DhGePunten() { loggiaBbPunt1, loggiaBbPunt2 });

            if (newGrid != null)
            {
                //update grid of all constructions
                var joints = new List<DhInstantie>();
                // Each construction's current world surface is mapped onto the new grid, so its
                // world geometry stays put while its grid coordinates change.
                var constructions = building.Typed<IBuilding>().Constructions().Instances();
                foreach (var constructie in constructions)
                {
                    var oldPolygoon = ConstructionGeometry.GetWorldSurface(constructie);
                    if (oldPolygoon != null)
                    {
                        var grp = ConstructionGeometry.WorldPolygoonToGrid(oldPolygoon.GlobaleBuitenkant, newGrid);
                        ConstructionGeometry.SetGridSurface(constructie, grp);
                        // Joints are gathered per construction, so a joint shared by two
                        // constructions appears twice until the Distinct below.
                        joints.AddRange(constructie.Typed<IConstruction>().Joints().Instances());
                    }
                }

                //update grid of all joints
                joints = joints.Distinct().ToList();
                foreach (var joint in joints)
                {
                    var oldLine = ConstructionGeometry.GetWorldLine(joint);
                    if (oldLine != null)
                    {
                        var gridLine = ConstructionGeometry.WorldLineSegmentToGrid(oldLine, newGrid);
                        ConstructionGeometry.SetGridLine(joint, gridLine);
                    }
                }
                // Pushes the new grid onto the building's properties once all surfaces and lines
                // hold new-grid coordinates.
                GridConstructionCreator.FillGridProperties(building, newGrid, buildingModel);
                // The loggia outline is re-expressed on the new grid, because its old grid
                // coordinates mean something else on the extended grid.
                loggiaPolygoon = ConstructionGeometry.WorldPolygoonToGrid(worldPolygoon.GlobaleBuitenkant, newGrid);

                grid = newGrid;
            }

            double loggiaEindhoogte = (double)invoerEindHoogte;
            // Rounds the end height up to a whole grid level and caps it at grid.NZ; for example
            // 1.9 becomes 2 when NZ is 3, and 2.0 becomes 1 when NZ is 1.
            if (Math.Ceiling(loggiaEindhoogte) <= grid.NZ)
            {
                loggiaEindhoogte = Math.Ceiling(loggiaEindhoogte);
            }
            else
            {
                loggiaEindhoogte = grid.NZ;
            }

            var listVloerliggingen = new List<DhInstantie>();

            // Facades and common walls are the only candidates for the loggia's vertical cut in
            // the loop below.
            var listFacades = building.Typed<IBuilding>().Facades().Instances();
            var listGevels = building.Typed<IBuilding>().CommonWalls().Instances();
            listVloerliggingen.AddRange(listFacades); //gevels aan loggiabegrenzing toevoegen
            listVloerliggingen.AddRange(listGevels); //tussenwanden van woning aan loggiabegrenzing toevoegen

            // constructionList collects every construction that got a loggia opening or was
            // handled as a layout; adjoiningSegments keeps the loggia edges that lie in a cut
            // wall; listFacadesToAdjust pairs each such edge with the openings removed from that
            // wall.
            List<DhInstantie> constructionList = new List<DhInstantie>();
            List<DhStramienSegment> adjoiningSegments = new List<DhStramienSegment>();
            var listFacadesToAdjust =
                new List<Tuple<DhStramienSegment, List<DhInstantie>>>();

            foreach (DhInstantie construction in listVloerliggingen)
            {
                var polygoon = ConstructionGeometry.GetGridSurface(construction);

                // Names are compared in lower case, so any construction whose name contains
                // "loggia", including the blind facades this method creates, is never cut again.
                if (polygoon != null && !construction.Naam.ToLower().Contains("loggia"))
                {

                    RoofMaker.StramienPolygoon2DhGePolygoon(polygoon);


                    foreach (DhStramienSegment seg in loggiaPolygoon.Segmenten)
                    {
                        // The construction's surface is rebuilt for every segment; its base plane
                        // gives the local frame used to test whether the segment lies in the wall.
                        var gepolygoonConstr = RoofMaker.StramienPolygoon2DhGePolygoon(ConstructionGeometry.GetGridSurface(construction));
                        DhGeBasisVlakPlat constructionPlain = gepolygoonConstr.GeefBasisVlak();

                        //punten loggiasegment
                        DhGePunt a = RoofMaker.StramienPunt2DhGePunt(seg.BeginPunt.Punt);
                        DhGePunt b = RoofMaker.StramienPunt2DhGePunt(seg.EindPunt.Punt);
                        // This is the point above the segment's begin point at the rounded end
                        // height; it becomes the top of the opening.
                        var pntTmpLocationsLoggiaA = new DhStramienPunt(seg.BeginPunt.Punt.x, seg.BeginPunt.Punt.y, loggiaEindhoogte);

                        a = constructionPlain.TransformeerNaarLokaal(a);
                        b = constructionPlain.TransformeerNaarLokaal(b);

                        // A segment lies in the wall when both endpoints have a local z within
                        // 0.001 of the plane; any other segment is ignored for this construction.
                        if (Fequal(a.z, 0.0, 0.001) && Fequal(b.z, 0.0, 0.001))
                        {
                            //constructie environment
                            DhGePunt argPunt1 = grid.GeefStramienPuntLokatie(seg.BeginPunt.Punt);
                            DhGePunt argPunt2 = grid.GeefStramienPuntLokatie(seg.EindPunt.Punt);
                            DhGePunt argPunt3 = grid.GeefStramienPuntLokatie(pntTmpLocationsLoggiaA);

                            DhGeBasisVlakPlat bvAppartement = (ConstructionGeometry.GetWorldSurface(construction)).BasisVlak as DhGeBasisVlakPlat;
                            DhStramienObject gridAppartement = ConstructionGeometry.GetGrid(construction);

                            // The three world points are moved into the frame of the
                            // construction's world surface, so they can be projected onto the
                            // construction's own grid.
                            argPunt1 = bvAppartement.TransformeerNaarLokaal(argPunt1);
                            argPunt2 = bvAppartement.TransformeerNaarLokaal(argPunt2);
                            argPunt3 = bvAppartement.TransformeerNaarLokaal(argPunt3);

                            DhGePunt projectedSegmentPntLocSurfaceLoggiaBeginA = ConstructionGeometry.CalculateProjectedPointOnGrid(argPunt1, gridAppartement);
                            DhGePunt projectedSegmentPntLocSurfaceLoggiaEindB = ConstructionGeometry.CalculateProjectedPointOnGrid(argPunt2, gridAppartement);
                            // Equal projections mean the segment collapses to a point on this wall
                            // (for example it runs straight into it), so no opening is made.
                            if (!projectedSegmentPntLocSurfaceLoggiaBeginA.Equals(projectedSegmentPntLocSurfaceLoggiaEindB))
                            {
                                // Sorting by local x makes newxPoint1 the left end and newxPoint2
                                // the right end, whatever the direction of the segment.
                                DhGePunt newxPoint1 = projectedSegmentPntLocSurfaceLoggiaBeginA.x < projectedSegmentPntLocSurfaceLoggiaEindB.x
                                    ? projectedSegmentPntLocSurfaceLoggiaBeginA
                                    : projectedSegmentPntLocSurfaceLoggiaEindB;

                                DhGePunt newxPoint2 = projectedSegmentPntLocSurfaceLoggiaBeginA.x < projectedSegmentPntLocSurfaceLoggiaEindB.x
                                    ? projectedSegmentPntLocSurfaceLoggiaEindB
                                    : projectedSegmentPntLocSurfaceLoggiaBeginA;

                                var projUpperPointLoggiaTmpNew = ConstructionGeometry.CalculateProjectedPointOnGrid(argPunt3, gridAppartement);
                                // The upper right corner takes x and z from the right end and the
                                // absolute projected height of the top point as y, so the opening
                                // spans from the left foot to that corner.
                                DhGePunt newxpoint3 = new DhGePunt(newxPoint2.x, Math.Abs(projUpperPointLoggiaTmpNew.y) /*hoogte*/,
                                    newxPoint2.z);

                                DhInstantie constructionLoggiaGat =
                                    DhInstanceCreator.InstantiateLoggiaGatConstruction(buildingModel, searchModel, "loggia");

                                // The opening's grid surface is built from its two opposite
                                // corners, lower left and upper right.
                                var gridLoggia = new DhStramienPolygoon(
                                    GridConstructionCreator.SimpleGridLocation(newxPoint1),
                                    GridConstructionCreator.SimpleGridLocation(newxpoint3));
                                ConstructionGeometry.SetGridSurface(constructionLoggiaGat, gridLoggia);

                                InstanceTree.AddStructureItem(
                                    construction,
                                    StructureItem.ConstructionOpenings,
                                    constructionLoggiaGat);

                                constructionList.Add(construction);
                                // An edge is recorded once with an empty list; the list is filled
                                // below with the openings removed from this wall.
                                if (!adjoiningSegments.Contains(seg))
                                {
                                    adjoiningSegments.Add(seg);
                                    listFacadesToAdjust.Add(Tuple.Create(seg, new List<DhInstantie>()));
                                }

                                var listOpenings = construction.Typed<IConstruction>().Openings().Instances();

                                var newGridPolygoon = RoofMaker.StramienPolygoon2DhGePolygoon(new DhStramienPolygoon(
                                    GridConstructionCreator.SimpleGridLocation(newxPoint1),
                                    GridConstructionCreator.SimpleGridLocation(newxpoint3)));
                                // Every other opening that lies fully inside the new loggia
                                // rectangle is noted under this edge and deleted from the model
                                // together with its subtree.
                                foreach (var item in listOpenings)
                                {
                                    if (item.ObjectId != constructionLoggiaGat.ObjectId)
                                    {
                                        var currentGridPolygon = RoofMaker.StramienPolygoon2DhGePolygoon(ConstructionGeometry.GetGridSurface(item));
                                        var isIngeslotenDoor = currentGridPolygon.IsIngeslotenDoor(newGridPolygoon, true);

                                        if (isIngeslotenDoor)
                                        {
                                            // The entry is found with IsGelijkOfOmgedraaid, so an
                                            // edge stored in the opposite direction still matches.
                                            listFacadesToAdjust.Where(x => x.Item1.IsGelijkOfOmgedraaid(seg)).FirstOrDefault().Item2.Add(item);
                                            buildingModel.VerwijderInstantieBoom(item.ObjectId, true);
                                        }
                                    }
                                }
                                // After the first matching segment the segment loop stops, so a
                                // construction gets at most one loggia opening per call.
                                break;
                            }
                        }
                    }
                }
            }

            //vloerconstructie loggia
            List<DhInstantie> loggiaInstanceList = new List<DhInstantie>();
            // Layouts are treated as the floor constructions that the loggia's floor may fall on.
            var listLayouts = building.Typed<IBuilding>().Layouts().Instances();
            loggiaInstanceList.AddRange(listLayouts);

            DhInstantie floorGroundFloor = null;
            DhInstantie floorTopFloor = null;
            DhInstantie floorLayerFloor = null;

            // The loggia's world outline is recomputed from the current, possibly extended, grid.
            DhGePolygoon loggiaWorldPolygoon = loggiaPolygoon.BerekenPolygoon(grid, new DhStramienParameters());

            // soll is the lowest world z of the loggia outline: its floor level.
            var soll = loggiaWorldPolygoon.BoundingBox.ZMin;
            var beginpunt = new DhStramienLokatie(new DhStramienPunt(loggiaPolygoon.Segmenten.FirstOrDefault().EindPunt.Punt.x, loggiaPolygoon.Segmenten.FirstOrDefault().EindPunt.Punt.y, loggiaEindhoogte));
            // ist is the world z at the rounded end height, taken above the end point of the first
            // segment: the loggia's top level.
            var ist = grid.GeefStramienPuntLokatie(beginpunt.Punt).z;
            foreach (var constructionFloor in loggiaInstanceList)
            {
                // Layouts whose lower-case name contains "balkon" are skipped entirely.
                if (!constructionFloor.Naam.ToLower().Contains("balkon"))
                {
                    var floorTransdormation = ConstructionGeometry.GetTopLevelConstructionTransformation(constructionFloor, false);
                    // The z of the last column of the layout's top-level transformation is used as
                    // its height.
                    var z = floorTransdormation.GeefKolommen().Last().z;

                    bool ziInRange = false;

                    // Sorts the layout by height: equal to soll within 1e-6 makes it the loggia
                    // floor layer; within 400 of ist makes it the top floor; strictly between soll
                    // and ist makes it an intermediate floor; anything else is skipped. For
                    // example, with soll 0 and ist 2800, z 0 is the floor layer, 2700 the top,
                    // 1500 intermediate and 5600 skipped.
                    var NotEqualTo1stCase = Fequal(z, soll, 0.000001);
                    var isTopFloor = false;
                    var smallerThanTopFloor = false;
                    var hardSmallerThanTopFloor = false;
                    if (!NotEqualTo1stCase)
                    {
                        smallerThanTopFloor = Fequal(z, ist, 400);
                        if (!smallerThanTopFloor)
                        {
                            hardSmallerThanTopFloor = (z > soll && z < ist);
                            if (hardSmallerThanTopFloor)
                            {
                                ziInRange = true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            isTopFloor = true;
                        }
                    }
                    else
                    {
                        ziInRange = true;
                        // Only the last layout found at floor level is kept, for the floor-wall
                        // joints at the end.
                        floorLayerFloor = constructionFloor;
                    }

                    DhStramienObject constructionGrid = ConstructionGeometry.GetGrid(constructionFloor);

                    if (constructionGrid != null)
                    {
                        // The outline is restarted at its bottom left point before projecting, so
                        // it compares and projects the same way as other bottom-left-normalised
                        // polygons.
                        loggiaWorldPolygoon = GridConstructionCreator.MakeBottomLeftPointStartPoint(loggiaWorldPolygoon);
                        var projectedPolygoonBottomLeft = ConstructionGeometry.CalculateProjectedPolygoon(
                            loggiaWorldPolygoon, constructionGrid);
                        // Stays true while no existing opening of this layout has the same
                        // geometry as the projected loggia; an exact match sets it false and
                        // nothing new is made on this layout.
                        bool alreadyCreated = true;
                        foreach (var openingInstance in constructionFloor.Typed<IConstruction>().Openings().Instances())
                        {
                            var gridgrid = ConstructionGeometry.GetGridSurface(openingInstance);
                            var sucek = ConstructionGeometry.GetWorldSurface(openingInstance);
                            if (gridgrid.GeometrieGelijk(projectedPolygoonBottomLeft))
                            {
                                alreadyCreated = false;
                                break;
                            }

                            // Works on copies, so the boolean operations below leave the loggia
                            // outline and the opening's world surface unchanged.
                            var gridLoggiaBottomLeft = loggiaWorldPolygoon.Copy() as DhGePolygoon;
                            var openingBottomLeft = sucek.GlobaleBuitenkant.Copy() as DhGePolygoon;

                            var a = gridLoggiaBottomLeft.GeefBasisVlak().Oorsprong;
                            var b = openingBottomLeft.GeefBasisVlak().Oorsprong;

                            // Both copies are shifted by minus their base plane origin z so they
                            // lie at the same height before being intersected.
                            gridLoggiaBottomLeft.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -a.z)));
                            openingBottomLeft.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -b.z)));

                            // Each polygon is split at the edges of the other, so the intersection
                            // and differences below are computed on matching vertices.
                            gridLoggiaBottomLeft.SnijEnSplits(openingBottomLeft);
                            openingBottomLeft.SnijEnSplits(gridLoggiaBottomLeft);
                            var vlist = new DhGePolygonen();
                            var polyDoorsnede = openingBottomLeft.GeefDoorsnede(gridLoggiaBottomLeft);

                            // Only an opening that overlaps the loggia is changed; one without
                            // overlap is left as is by the continue.
                            if ((polyDoorsnede != null) && (polyDoorsnede.Count > 0))
                            {
                                // The first piece of loggia minus opening replaces the surface
                                // used later for this layout's floor package or loggia opening.
                                var variabele = gridLoggiaBottomLeft.GeefVerschil(openingBottomLeft, vlist);

                                if (variabele != null && variabele.Count > 0)
                                {
                                    projectedPolygoonBottomLeft = ConstructionGeometry.CalculateProjectedPolygoon(GridConstructionCreator.MakeBottomLeftPointStartPoint(variabele.FirstOrDefault()), constructionGrid);
                                }


                                // The first piece of opening minus loggia becomes the existing
                                // opening's new grid surface.
                                var variabele2 = openingBottomLeft.GeefVerschil(gridLoggiaBottomLeft, vlist);

                                if (variabele2 != null && variabele2.Count > 0)
                                {
                                    var projectedPolygoonBottomLeft2 = ConstructionGeometry.CalculateProjectedPolygoon(GridConstructionCreator.MakeBottomLeftPointStartPoint(variabele2.FirstOrDefault()), constructionGrid);
                                    ConstructionGeometry.SetGridSurface(openingInstance, projectedPolygoonBottomLeft2);
                                }
                                else
                                {
                                    // When nothing is left of the opening, the whole opening shape
                                    // is used for the new loggia opening below.
                                    variabele2?.Add(openingBottomLeft);
                                }
                               // Falls back to the whole opening shape when variabele2 is null, so
                               // a loggia opening is still made for every overlapping opening.
                               var    projectedPolygoonTopRight = ConstructionGeometry.CalculateProjectedPolygoon(GridConstructionCreator.MakeBottomLeftPointStartPoint(variabele2?.FirstOrDefault() ?? openingBottomLeft), constructionGrid);

                                var loggiaConstruction = DhInstanceCreator.InstantiateLoggiaGatConstruction(buildingModel, searchModel, "loggia");

                                ConstructionGeometry.SetGridSurface(loggiaConstruction, projectedPolygoonTopRight);

                                InstanceTree.AddStructureItem(constructionFloor, StructureItem.ConstructionOpenings, loggiaConstruction);
                            }
                            else
                            {
                                continue;
                            }
                        }


                        if (alreadyCreated)
                        {
                            // Intermediate floors get only a loggia opening; the floor layer and
                            // the top floor get a floor package filled with a ground floor or top
                            // floor default.
                            if (!hardSmallerThanTopFloor)
                            {
                                var floorConstruction = DhInstanceCreator.InstantiateFloorConstruction(buildingModel, searchModel, null);
                                // The package is named after the layout's "naam" item, or its Naam
                                // when that item is missing.
                                floorConstruction.Items[Property.ConstructionName].Waarde = string.Format("Loggia - pakket (op {0})", constructionFloor.Items["naam"]?.Waarde ?? constructionFloor.Naam);
                                // Resetting both fillings per layout keeps an earlier layout's
                                // filling from being attached again here.
                                floorTopFloor = null;
                                floorGroundFloor = null;

                                // On this path ziInRange is true only for the floor layer, because
                                // intermediate floors never reach it.
                                if (ziInRange)
                                {
                                    floorGroundFloor = defaults.LoggiaGroundFloor.CreateInstance(buildingModel, searchModel);
                                }
                                else if (smallerThanTopFloor)
                                {
                                    floorTopFloor = defaults.LoggiaTopFloor.CreateInstance(buildingModel, searchModel);
                                }

                                if (floorGroundFloor != null)
                                {
                                    InstanceTree.AddStructureItem(floorConstruction, StructureItem.ConstructionFillings, floorGroundFloor);
                                    InstanceTree.AddStructureItem(constructionFloor, StructureItem.ConstructionOpenings, floorConstruction);

                                    ConstructionGeometry.SetGridSurface(floorConstruction, projectedPolygoonBottomLeft);
                                }

                                if (floorTopFloor != null)
                                {
                                    InstanceTree.AddStructureItem(floorConstruction, StructureItem.ConstructionFillings, floorTopFloor);
                                    InstanceTree.AddStructureItem(constructionFloor, StructureItem.ConstructionOpenings, floorConstruction);
                                    ConstructionGeometry.SetGridSurface(floorConstruction, projectedPolygoonBottomLeft);
                                }
                            }
                            else
                            {
                                var loggiaConstruction = DhInstanceCreator.InstantiateLoggiaGatConstruction(buildingModel, searchModel, "loggia");

                                ConstructionGeometry.SetGridSurface(loggiaConstruction, projectedPolygoonBottomLeft);

                                InstanceTree.AddStructureItem(constructionFloor, StructureItem.ConstructionOpenings, loggiaConstruction);
                            }

                        }
                        // Every layout that has a grid is recorded, even when its opening already
                        // existed.
                        constructionList.Add(constructionFloor);

                    }
                }
            }

            //loggia begrenzen met gevels en naden
            var jointGuids = new DhBasisGuidLijst();
            var loggiaFacades = new List<DhInstantie>();
            // The first cut facade found stands for the loggia's facade; with no facade cut there
            // are no joints or blind facades to make.
            var loggiaFacade = constructionList.Where(x => listFacades.Contains(x)).FirstOrDefault();
            if (loggiaFacade != null)
            {
                foreach (DhStramienSegment seg in loggiaPolygoon.Segmenten)
                {
                    // An edge in a cut wall (in either direction) gets a floor-wall joint shared
                    // by the floor-layer layout and the facade, but only when a floor-layer layout
                    // was found; every other edge gets a blind facade.
                    if (adjoiningSegments.Where(x => x.IsGelijkOfOmgedraaid(seg)).FirstOrDefault() != null && floorLayerFloor != null)
                    {
                        DhInstantie floorJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.LoggiaFloorWallFloorJoint, seg, building, buildingModel, searchModel);
                        InstanceTree.AddStructureItem(floorLayerFloor, StructureItem.ConstructionJoints, floorJoint);
                        InstanceTree.AddStructureItem(loggiaFacade, StructureItem.ConstructionJoints, floorJoint);
                    }
                    else
                    {
                        // The four corners go: end foot, begin foot, begin top, end top, so the
                        // facade rises from the segment to the rounded end height.
                        var facadeLocaties = new List<DhStramienLokatie>();
                        facadeLocaties.Add(seg.EindPunt);
                        facadeLocaties.Add(seg.BeginPunt);
                        facadeLocaties.Add(new DhStramienLokatie(new DhStramienPunt(seg.BeginPunt.Punt.x, seg.BeginPunt.Punt.y, loggiaEindhoogte)));
                        facadeLocaties.Add(new DhStramienLokatie(new DhStramienPunt(seg.EindPunt.Punt.x, seg.EindPunt.Punt.y, loggiaEindhoogte)));
                        if (loggiaWorldPolygoon.Tekenrichting() < 0)
                        {
                            // Reverses the corner order when the loggia's world outline winds
                            // negatively.
                            facadeLocaties.Reverse();
                        }

                        double facadeBreedte = 1000;
                        double facadeHoogte = 1200;
                        // The blind facade is created on a single-cell grid of 1000 by 1200; its
                        // real outline is set from facadeLocaties below.
                        var blindFacade = GridConstructionCreator.CreateBlindFacade(defaults, GridConstructionCreator.Grid(new double[] { facadeBreedte }, new double[] { facadeHoogte }, new double[0]), buildingModel, searchModel);
                        var facadeNaam = blindFacade.GeefEigenschapWaarde<string>(Property.Name(blindFacade), null, true, true);
                        // The " Loggia" suffix makes the cut filter above skip this facade on
                        // later calls.
                        facadeNaam += " Loggia";
                        blindFacade.ZetEigenschap(Property.Name(blindFacade), facadeNaam);
                        if (blindFacade.Items[Property.ConstructionInclination] != null)
                        {
                            // The inclination is set to 90 only when the facade carries that
                            // property.
                            blindFacade.Items[Property.ConstructionInclination].Waarde = 90.0;
                        }
                        if (blindFacade.Items[Property.ConstructionAlignment] != null)
                        {
                            // The new facade takes its alignment from the loggia facade.
                            string alignment = loggiaFacade.GeefEigenschapWaarde<string>(Property.ConstructionAlignment, null, true, true);
                            buildingModel.WijzigInstantieEigenschapWaarde(blindFacade.ObjectId, Property.ConstructionAlignment, alignment);
                        }
                        InstanceTree.AddStructureItem(building, StructureItem.BuildingFacades, blindFacade);

                        var facadePolygoon = new DhStramienPolygoon(facadeLocaties);
                        ConstructionGeometry.SetGridSurface(blindFacade, facadePolygoon);
                        GridConstructionCreator.DetermineOrientation(blindFacade, facadeNaam);
                        loggiaFacades.Add(blindFacade);
                        // jointGuids is shared by every blind facade made in this call, so joints
                        // along common edges are looked up against one list.
                        GridConstructionCreator.AddExteriorWallJoints(facadePolygoon, blindFacade, buildingModel, searchModel, jointGuids);

                        // The loggia facade's plane is used to find which edges of the new facade
                        // rest against it.
                        DhGeBasisVlakPlat facadePlain = RoofMaker.StramienPolygoon2DhGePolygoon(ConstructionGeometry.GetGridSurface(loggiaFacade)).GeefBasisVlak();

                        foreach (DhStramienSegment facadeSegment in facadePolygoon.Segmenten)
                        {
                            DhGePunt eindPunt = RoofMaker.StramienPunt2DhGePunt(facadeSegment.EindPunt.Punt);
                            DhGePunt beginPunt = RoofMaker.StramienPunt2DhGePunt(facadeSegment.BeginPunt.Punt);
                            double afstandEind = facadePlain.Projecteer(eindPunt).Afstand(eindPunt);
                            double afstandBegin = facadePlain.Projecteer(beginPunt).Afstand(beginPunt);
                            // An edge counts as touching the loggia facade only when both its ends
                            // are within 1e-6 of that plane; it then gets an exterior wall-wall
                            // joint typed "loggia-buitenwand" on the loggia facade.
                            if (Fequal(afstandEind, 0.0, 0.000001) && Fequal(afstandBegin, 0.0, 0.000001))
                            {
                                var lijnSegment = new DhStramienLijnSegment(facadeSegment.BeginPunt, facadeSegment.EindPunt);
                                DhInstantie wallJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.ExteriorWallWall, lijnSegment, building, buildingModel, searchModel);
                                if (wallJoint != null)
                                {
                                    InstanceTree.AddStructureItem(loggiaFacade, StructureItem.ConstructionJoints, wallJoint);
                                    buildingModel.WijzigInstantieEigenschapWaarde(wallJoint.ObjectId, Property.JointType, "loggia-buitenwand");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when i and j differ by at most fuzz, with the bound included; for example
        /// Fequal(2700, 2800, 400) is true and Fequal(0, 0.002, 0.001) is false.
        /// </summary>
        private static bool Fequal(double i, double j, double fuzz = 0.000001)
        {
            if (fuzz >= Math.Abs(i - j))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a loggia between the grid corners (0.6, 0, 1) and (0.9, 0.2, 1), with end height
        /// 1.9, which rounds up to 2 when the grid has at least two levels.
        /// </summary>
        public static void TestLoggia1(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            //test 1

            DhStramienPolygoon loggiaPolygoon = new DhStramienPolygoon(
                GridConstructionCreator.SimpleGridLocation(0.6, 0.0, 1.0),
                GridConstructionCreator.SimpleGridLocation(0.9, 0.2, 1.0));

            double loggiaEindhoogte = 1.9;
            // The outline here has no Y expressions, so the expression step leaves it unchanged.
            AddLoggia(defaults, loggiaPolygoon, loggiaEindhoogte, building, buildingModel, searchModel);

        }

        public static void TestLoggia2(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            //Test 2

            DhStramienPolygoon loggiaPolygoon =
                new DhStramienPolygoon(
                    GridConstructionCreator.SimpleGridLocation(0.1, 0.0, 0),
                    GridConstructionCreator.SimpleGridLocation(0.7, 0.1, 0));

            // The outline spans 0.2 to 0.5 in x and 0 to 0.2 in y, with end height 0.9, which
            // rounds up to level 1.
            loggiaPolygoon = new DhStramienPolygoon(
                GridConstructionCreator.SimpleGridLocation(0.2, 0.0, 0),
                GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0));

            double loggiaEindhoogte = 0.9;

            DhStramienLokatie loc1 = GridConstructionCreator.SimpleGridLocation(0.2, 0.0, 0);
            DhStramienLokatie loc2 = GridConstructionCreator.SimpleGridLocation(0.5, 0.0, 0);
            DhStramienLokatie loc3 = GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0);
            DhStramienLokatie loc4 = GridConstructionCreator.SimpleGridLocation(0.2, 0.2, 0);
            // The two corners at y 0 carry a Y expression of "-300", which AddLoggia clears if it
            // evaluates to a negative Int32.
            loc1.ExpressieY = "-300";
            loc2.ExpressieY = "-300";
            // This four-location outline, with the expressions, is the polygon passed to
            // AddLoggia.
            loggiaPolygoon = new DhStramienPolygoon(new List<DhStramienLokatie>() { loc1, loc2, loc3, loc4 });

            AddLoggia(defaults, loggiaPolygoon, loggiaEindhoogte, building, buildingModel, searchModel);
        }

        /// <summary>
        /// A loggia starting at x 0, from 0 to 0.5 in x and 0 to 0.2 in y, with end height 1.
        /// </summary>
        public static void TestLoggiaLinks(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            //Test Links

            DhStramienPolygoon loggiaPolygoon =
                new DhStramienPolygoon(
                    GridConstructionCreator.SimpleGridLocation(0, 0.0, 0),
                    GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0));


            double loggiaEindhoogte = 1;

            AddLoggia(defaults, loggiaPolygoon, loggiaEindhoogte, building, buildingModel, searchModel);
        }

        /// <summary>
        /// A loggia from 0.3 to 0.7 in x and 0 to 0.2 in y, with end height 1.
        /// </summary>
        public static void TestLoggiaMidden(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            //Test Midden
            DhStramienPolygoon loggiaPolygoon =
                new DhStramienPolygoon(
                    GridConstructionCreator.SimpleGridLocation(0.3, 0.0, 0),
                    GridConstructionCreator.SimpleGridLocation(0.7, 0.2, 0));

            double loggiaEindhoogte = 1;

            AddLoggia(defaults, loggiaPolygoon, loggiaEindhoogte, building, buildingModel, searchModel);
        }

        /// <summary>
        /// A loggia ending at x 1.0, from 0.6 to 1.0 in x and 0 to 0.2 in y, at z 1 with end height
        /// 2.0, which stays 2 when the grid has at least two levels.
        /// </summary>
        public static void TestLoggiaRechts(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            //Test Rechts
            DhStramienPolygoon loggiaPolygoon =
                new DhStramienPolygoon(
                    GridConstructionCreator.SimpleGridLocation(0.6, 0.0, 1),
                    GridConstructionCreator.SimpleGridLocation(1.0, 0.2, 1));

            double loggiaEindhoogte = 2.0;

            AddLoggia(defaults, loggiaPolygoon, loggiaEindhoogte, building, buildingModel, searchModel);
        }
    }
}
