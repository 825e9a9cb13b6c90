/*
 * Turns roof outlines into a building grid, with roof, wall and floor constructions expressed in
 * grid coordinates. Both public entry points first build a stramien object with MakeGrid. They
 * then gather roof planes, footprints, per-plane input data and knoop line lists, and pass
 * everything to CalculateGridConstructionsFromRoofPlanes. That method merges coplanar roof planes
 * and checks the roof's top view. It then derives the facade walls and one floor polygon per
 * storey height, and converts all of them to grid coordinates. A null result means either that no
 * grid could be made or that the roof check failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhDaken;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhStramien;
using static DhGebouwModel.Grid.GridMaker;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Builds the grid from the (Type, Segment) pairs of every roof before any plane work. It
        /// then computes roof planes roof by roof, skipping roofs whose result or plane list is
        /// null, so the output may cover fewer roofs than were passed in.
        /// </summary>
        public GridConstructions CalculateGridConstructions(IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofs)
        {
            var roofPlaneSurfaces = new List<DhGeOppervlak>();
            var footprints = new List<DhGeOppervlak>();
            var inputDataLists = new List<List<DhRoofSegmentInputData>>();
            var knoopLijnenLists = new List<List<DhDakZijdeSegment>>();

            var grid = MakeGrid(roofs.Select(roof => roof.Select(inputData => Tuple.Create(inputData.Type, inputData.Segment)).ToList()).ToList());
            if (grid == null)
            {
                return null;
            }

            foreach (var roof in roofs)
            {
                var roofResult = CalculateRoofPlanes(roof);
                if (roofResult == null)
                {
                    continue;
                }

                var calculatedRoofSurfaces = roofResult.RoofPlanes;
                if (calculatedRoofSurfaces == null)
                {
                    continue;
                }

                // Planes, input data and knoop lines are appended in step, so they share indices;
                // the regrouping after merging relies on this. Footprints get one entry per roof
                // instead.
                roofPlaneSurfaces.AddRange(calculatedRoofSurfaces);
                inputDataLists.AddRange(roofResult.InputData);
                footprints.Add(roofResult.Footprint);
                knoopLijnenLists.AddRange(roofResult.KnoopLijnen);
            }

            return CalculateGridConstructionsFromRoofPlanes(roofs, roofPlaneSurfaces, footprints, inputDataLists, knoopLijnenLists, grid);
        }

        /// <summary>
        /// Takes the roof planes from the XML and builds the grid only from the ridge and gutter
        /// lines found among their knoop lines.
        /// </summary>
        public GridConstructions CalculateGridConstructions(string xml)
        {
            var roofResults = CalculateRoofPlanes(xml);

            var inputData = roofResults.SelectMany(roofPlane => roofPlane.KnoopLijnen.Select(list => list.Select(knooplijn => new DhRoofPolylineInputData(knooplijn.Knooplijn, new DhGePolylijn(knooplijn.Segment), 0, "")))).ToList();
            var calculatedWalls = roofResults.SelectMany(roofResult => roofResult.RoofPlanes).ToList();
            var footprints =roofResults.Select(roofPlane => roofPlane.Footprint).ToList();
            var inputDataLists = roofResults.SelectMany(roofPlane => roofPlane.InputData).ToList();
            var knoopLijnenLists = roofResults.SelectMany(roofPlane => roofPlane.KnoopLijnen).ToList();

            // Collects Nok and Gootlijn segments as "nok" and "goot" polylines. A segment is
            // skipped when its midpoint equals the midpoint of the first segment of a polyline
            // already collected, so a line shared by two adjacent roof planes enters only once.
            var gootEnNokLijnen = new List<Tuple<string, DhGePolylijn>>();
            foreach (var list in knoopLijnenLists)
            {
                foreach (var knooplijn in list)
                {
                    if (knooplijn.Knooplijn == "Nok" ||
                        knooplijn.Knooplijn == "Gootlijn")
                    {
                        var point = knooplijn.Segment.GeefTussenPunt();
                        if (gootEnNokLijnen.Find(c => c.Item2[0].GeefTussenPunt().Equals(point)) == null)
                        {
                            gootEnNokLijnen.Add(new Tuple<string, DhGePolylijn>(knooplijn.Knooplijn == "Nok" ? "nok" : "goot", new DhGePolylijn(knooplijn.Segment)));
                        }
                    }
                }
            }

            var inputPolyline = new List<List<Tuple<string, DhGePolylijn>>>();
            inputPolyline.Add(gootEnNokLijnen);

            // The roofs passed on are replaced by this single deduplicated list, so the same lines
            // are used for the grid and for CombineRoofPlanes.
            inputData.Clear();
            inputData.Add(gootEnNokLijnen.Select(c => new DhRoofPolylineInputData(c.Item1, c.Item2, 0, "")).ToList());

            DhStramienObject grid = MakeGrid(inputPolyline);
            if (grid == null)
            {
                return null;
            }

            return CalculateGridConstructionsFromRoofPlanes(inputData, calculatedWalls, footprints, inputDataLists, knoopLijnenLists, grid);
        }

        /// <summary>
        /// Requires roofPlanes, inputDataList and knoopLijnen to be index-aligned, because merged
        /// planes carry the indices of their source planes. May overwrite the sizes of buildingGrid
        /// in place.
        /// </summary>
        private GridConstructions CalculateGridConstructionsFromRoofPlanes(
            IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofs,
            List<DhGeOppervlak> roofPlanes,
            List<DhGeOppervlak> roofFootprints,
            List<List<DhRoofSegmentInputData>> inputDataList,
            List<List<DhDakZijdeSegment>> knoopLijnen,
            DhStramienObject buildingGrid)
        {
            // Combine roofplanes with the same plane equation, idealy this combination would not be necessary,
            // but the dhRoofBuilder.CalculateRoofPlanes-function may generate planes in parts, even if the
            // roofplane is one plane.
            var combinedList = CombineRoofPlanes(roofs, roofPlanes);
            var walls = new List<DhGeOppervlak>();
            walls.AddRange(combinedList.Facades);
            // Each merged plane gets the concatenated input data of its source planes, in index
            // order. For example, a plane merged from indices 0 and 2 receives inputDataList[0]
            // followed by inputDataList[2]. Knoop lines are regrouped the same way below.
            inputDataList = combinedList.RoofPlanes.Select(combined => combined.Item2.SelectMany(index => inputDataList[index]).ToList()).ToList();
            var flatRoofPlanes = combinedList.RoofPlanes.Select(combined => combined.Item1.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak).ToList();
            knoopLijnen = combinedList.RoofPlanes.Select(combined => combined.Item2.SelectMany(index => knoopLijnen[index]).ToList()).ToList();

            // Validate roofplanes do no have gaps
            var verenigingen = new DhGeOppervlakken();
            verenigingen.AddRange(flatRoofPlanes);
            // The projected roof planes must unite into exactly one surface; any other count makes
            // the whole calculation return null.
            if (DhGeOppervlak.BepaalVereniging(verenigingen).Count != 1)
            {
                return null;
            }

            // The highest roof point bounds the storey heights that FloorHeights derives from the
            // grid.
            var roofMaxHeight = combinedList.RoofPlanes.Max(combined => combined.Item1.BoundingBox.ZMax);
            var floorHeights = FloorHeights(buildingGrid, roofMaxHeight);

            if (CanOffsetChangeGridSize)
            {
                var bestGrid = MakeGrid(roofFootprints);
                // Sizes from the footprint grid are copied only when it has the same number of X
                // and Y sizes, so the building grid's dimension count never changes. Each
                // replacement DhStramienMaat carries only its Waarde.
                if (bestGrid != null && bestGrid.MatenX.Count == buildingGrid.MatenX.Count && bestGrid.MatenY.Count == buildingGrid.MatenY.Count)
                {
                    for (int i = 0; i < bestGrid.MatenX.Count; i++)
                    {
                        buildingGrid.MatenX[i] = new DhStramienMaat { Waarde = bestGrid.MatenX[i].Waarde };
                    }
                    for (int i = 0; i < bestGrid.MatenY.Count; i++)
                    {
                        buildingGrid.MatenY[i] = new DhStramienMaat { Waarde = bestGrid.MatenY[i].Waarde };
                    }
                }
            }

            // Overlapping facade pieces are merged first. Each outline is then restarted at its
            // bottom-left point, giving every polygon a fixed first vertex before grid conversion.
            var combinedWalls = RemoveOverlapsAndCombine(walls).Select(MakeBottomLeftPointStartPoint).ToList();
            // Walls with 2 points are a bug from the roof api.
            var wallPlanes = combinedWalls.Where(surface => surface.Buitenkant.Count > 2 && surface.Oppervlakte() > DhGePunt.PuntTolerantie).ToList();
            // Runs after the filter and can still remove walls that are reduced to two points once
            // their spikes are gone.
            RemoveThinSpikes(wallPlanes);

            // Create floors
            var floorPlanes = new List<DhGePolygoon>();

            // Floors are built from the unmerged roofPlanes. Each roof plane that reaches above
            // the storey height contributes its top-view outline at that height, and the union of
            // these outlines becomes the floor.
            foreach (var storey in floorHeights)
            {
                //find al roof planes that are above the current height
                var relevantWalls = roofPlanes.Where(roofPlane => roofPlane.BoundingBox.ZMax > storey);

                var plane = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, storey));
                var offsets = new DhGeOppervlakken();
                foreach (var surface in relevantWalls)
                {
                    offsets.Add(new DhGeOppervlak(plane, surface.BasisVlak.TransformeerNaarGlobaal(surface.Buitenkant).Projecteer(new DhGeBasisVlakPlat())));
                }

                var floorplanesOnCurrentStorey = DhGeOppervlak.BepaalVereniging(offsets);
                if (floorplanesOnCurrentStorey.Any())
                {
                    // Only the first piece of the union becomes the floor; if the outlines form
                    // several separate pieces, the others are not used.
                    var transformedSurface = MakeBottomLeftPointStartPoint(floorplanesOnCurrentStorey.First());
                    var floorPolygon = transformedSurface.BasisVlak.TransformeerNaarGlobaal(transformedSurface.Buitenkant);
                    SimplifyPolygon(floorPolygon);
                    floorPlanes.Add(floorPolygon);
                }
            }

            var roofPlanesInGridCoordinates = combinedList.RoofPlanes.Select(combined =>
            {
                var constructionPolygon = MakeBottomLeftPointStartPoint(combined.Item1);
                return ToGridCoordinates(constructionPolygon.BasisVlak.TransformeerNaarGlobaal(constructionPolygon.Buitenkant), buildingGrid);
            }).ToList();

            var wallPlanesInGridCoordinates = wallPlanes.Select(plane =>
            {
                return ToGridCoordinates(plane.BasisVlak.TransformeerNaarGlobaal(plane.Buitenkant), buildingGrid);
            }).ToList();

            var floorPlanesInGridCoordinates = floorPlanes.OrderBy(polygon => polygon.BoundingBox.ZMax).Select(polygon =>
            {
                return ToGridCoordinates(polygon, buildingGrid);
            }).ToList();

            var zippedList = new List<Tuple<DhStramienPolygoon, List<DhRoofSegmentInputData>, List<DhDakZijdeSegment>>>();
            // All three lists come from combinedList.RoofPlanes and have equal length, so index i
            // pairs each grid roof polygon with its own input data and knoop lines.
            for (int i = 0; i < roofPlanesInGridCoordinates.Count; i++)
            {
                zippedList.Add(Tuple.Create(roofPlanesInGridCoordinates[i], inputDataList[i], knoopLijnen[i]));
            }

            var constructions = new GridConstructions(buildingGrid, zippedList, wallPlanesInGridCoordinates, floorPlanesInGridCoordinates);

            return constructions;
        }

        /// <summary>
        /// Removes spike vertices in place and drops surfaces that are left with two points or
        /// fewer from the list.
        /// </summary>
        private static void RemoveThinSpikes(List<DhGeOppervlak> surfaces)
        {
            // Iterates over a copy so that surfaces can be removed from the list during the loop.
            foreach (var surface in surfaces.ToList())
            {
                bool needsCheck;
                do
                {
                    needsCheck = false;

                    if (surface.Buitenkant.Count <= 2)
                    {
                        surfaces.Remove(surface);
                        break;
                    }

                    for (int i = 0; i < surface.Buitenkant.Count; i++)
                    {
                        // Both vectors point from vertex i to its neighbours, wrapping around at
                        // the ends. Nearly parallel vectors mean the outline goes out to the
                        // vertex and comes almost straight back.
                        var vec1 = new DhGeRichting(surface.Buitenkant.PolylijnPunten[i], surface.Buitenkant.PolylijnPunten[(i - 1 + surface.Buitenkant.Count) % surface.Buitenkant.Count]).Genormaliseerd();
                        var vec2 = new DhGeRichting(surface.Buitenkant.PolylijnPunten[i], surface.Buitenkant.PolylijnPunten[(i + 1) % surface.Buitenkant.Count]).Genormaliseerd();

                        var maxAngleDifferenceInDegrees = 1;
                        // The dot product exceeds cos(1°) ≈ 0.99985 when the two edges are less
                        // than one degree apart. For example, vertex (10,0) with neighbours (0,0)
                        // and (0,0.1) gives directions (-1,0) and about (-0.99995,0.01). Their dot
                        // product is ≈ 0.99995, so the vertex is removed.
                        if (vec1.InProduct(vec2) > Math.Cos(maxAngleDifferenceInDegrees * Math.PI / 180))
                        {
                            // Only the first Count points are copied before vertex i is removed.
                            // The scan then restarts from the first vertex, because removing a
                            // point shifts the indices and can create a new spike.
                            var points = surface.Buitenkant.PolylijnPunten.Take(surface.Buitenkant.Count).ToList();
                            points.RemoveAt(i);
                            var newPolygon = new DhGePolygoon(points);
                            surface.Buitenkant = newPolygon;
                            needsCheck = true;
                            break;
                        }
                    }

                } while (needsCheck);
            }
        }
    }
}
