/*
 * Turns tagged roof lines into grid-based roof constructions. CalculateRoof first builds a
 * building grid from the raw lines, then gathers roof planes, input data and node lines for each
 * roof. When CanOffsetChangeGridSize is set, it may swap in the roof footprint's grid sizes, and
 * it converts each plane to grid coordinates. CombineRoofPlanes groups nearly coplanar, adjacent
 * planes and merges each group into one plane where a union allows it. The remaining helpers
 * rebuild DhDakObject roofs from lines or XML and derive floor levels from the Z grid.
 */
using DhDaken;
using DorviNo;
using DhEval;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using DhStramien;
using Stramien.Geometrie;
using TelroRix;
using Common.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// This class creates grids.
    /// </summary>
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Returns one entry per merged or unmerged plane, holding that plane and its indices into
        /// roofPlanes. It also returns the facade surfaces computed from the planes along the way.
        /// IndexOf yields the first equal element, so duplicate planes would all report the same
        /// index.
        /// </summary>
        private static CombinedRoofData CombineRoofPlanes(IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofs, List<DhGeOppervlak> roofPlanes)
        {
            var requiredRoofPlanes = new List<DhGeOppervlak>();

            int offsetToleranceInMm = 150; // roof planes with offset smaller than this are considered to be the same
            int angleToleranceInDegrees = 3; // roof planes with angle smaller than this are considered to be the same

            // Puts two planes in a group only when all three tests hold. Their normals must be
            // within the angle tolerance, b's origin must lie within the offset tolerance of a's
            // plane, and some straight edge of one must come within the offset tolerance of an
            // edge of the other.
            var roofsByParralelEqualDistance = Extensions.GroupByCompareAll(roofPlanes, (a, b) =>
            {
                var aNormal = (a.BasisVlak as DhGeBasisVlakPlat).Normaal;
                var bNormal = (b.BasisVlak as DhGeBasisVlakPlat).Normaal;
                var bOrigin = (b.BasisVlak as DhGeBasisVlakPlat).Oorsprong;
                var globalPolygonA = a.BasisVlak.TransformeerNaarGlobaal(a.Buitenkant);
                var globalPolygonB = b.BasisVlak.TransformeerNaarGlobaal(b.Buitenkant);
                // cos(3°) is about 0.99863, so normals further apart than 3 degrees fail. The
                // distance test compares against 150 squared, which implies Afstand2 gives the
                // squared distance.
                return aNormal.InProduct(bNormal) > Math.Cos(angleToleranceInDegrees * Math.PI / 180)
                                && a.BasisVlak.Projecteer(bOrigin).Afstand2(bOrigin) < offsetToleranceInMm*offsetToleranceInMm
                                && globalPolygonA.Segmenten.OfType<DhGeLijnSegment>().Any(segmentA => 
                                        globalPolygonB.Segmenten.OfType<DhGeLijnSegment>().Any(segmentB => 
                                            DistanceBetweenRoughlyCoplanarNonintersectingLines(segmentA, segmentB) < offsetToleranceInMm));
            });

            var mergedCharacteristics = new List<(DhGeOppervlak Roof, int[] Indices)>();

            foreach (var roofGroup in roofsByParralelEqualDistance)
            {
                // A lone plane is kept as is, and its facades come from its projection onto a
                // default flat base plane.
                if (roofGroup.Count == 1)
                {
                    mergedCharacteristics.Add((roofGroup.First(), new[] { roofPlanes.IndexOf(roofGroup.First()) }));
                    requiredRoofPlanes.AddRange(CalculateFacades(roofGroup.First().Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak, roofGroup));
                }
                else
                {
                    // every group contains roofplanes that have the angle and distance (up to offset tolerance) difference between them of 0
                    // these roofplanes all have higher and lower points that are equal or higher than tolerance, so we get some segments that exceed tolerance difference
                    // when creating the merged roof plane, and that shouldn't be a part of the definition he's merging from
                    var globalRoofLongestSegments = roofGroup
                                                .SelectMany(roof => ((DhGePolylijn)roof.BasisVlak.TransformeerNaarGlobaal(roof.Buitenkant)).Segmenten)
                                                .Where(segment => segment.BerekenBoundingBox().Diepte < DhGePunt.PuntTolerantie)               // we don't care about walls                                        
                                                .ToList();
                    // Ridge and eave edges are the group's edges that run along, and overlap, any
                    // input line typed "nok" or "goot" from any roof.
                    var globalNokSegments = globalRoofLongestSegments.Where(segment => roofs.SelectMany(roof => roof).Any(input => input.Type == "nok" && AreColinearAndOverlap(input.Segment.Segmenten.First() as DhGeLijnSegment, segment as DhGeLijnSegment))).ToList();
                    var globalGootSegments = globalRoofLongestSegments.Where(segment => roofs.SelectMany(roof => roof).Any(input => input.Type == "goot" && AreColinearAndOverlap(input.Segment.Segmenten.First() as DhGeLijnSegment, segment as DhGeLijnSegment))).ToList();
                    // The best ridge edge and the best eave edge are chosen separately. With no
                    // ridge edge, the merged plane is horizontal through the eave's start point;
                    // otherwise it passes through both eave ends and the ridge start.
                    var mergedDefinition = DefiningSegment(globalNokSegments, roofPlanes);
                    var mergedOffset = DefiningSegment(globalGootSegments, roofPlanes);
                    var newBasePlane = mergedDefinition == null ? new DhGeBasisVlakPlat(DhGeRichting.ZAs(), mergedOffset.BeginPunt) :
                                                                  new DhGeBasisVlakPlat(mergedOffset.BeginPunt, mergedOffset.EindPunt, mergedDefinition.BeginPunt);
                    // Each plane in the group is projected vertically onto the new base plane, so
                    // all of them share one plane before the union.
                    var localPlanes = roofGroup.Select(surface => surface.Projecteer(newBasePlane, DhGeRichting.ZAs())).OfType<DhGeOppervlak>().ToList();
                    // Facades are computed from each projected surface separately, not from the
                    // union.
                    requiredRoofPlanes.AddRange(localPlanes.SelectMany(surface => CalculateFacades(surface.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak, new[]{ surface}.ToList())));
                    var localRoofPlanes = new DhGeOppervlakken();
                    localRoofPlanes.AddRange(localPlanes);
                    // If the union gives a single surface, its outline is simplified and that
                    // surface stands for every plane in the group. If it gives several, the
                    // original, unprojected planes are kept one by one.
                    var mergedLocalRoofPlanes = DhGeOppervlak.BepaalVereniging(localRoofPlanes);
                    if (mergedLocalRoofPlanes.Count == 1)
                    {
                        SimplifyPolygon(mergedLocalRoofPlanes.First().Buitenkant);
                        mergedCharacteristics.Add((mergedLocalRoofPlanes.First(), roofGroup.Select(roof => roofPlanes.IndexOf(roof)).ToArray()));
                    }
                    else
                    {
                        foreach (var roof in roofGroup)
                        {
                            mergedCharacteristics.Add((roof, new[] { roofPlanes.IndexOf(roof) }));
                        }
                    }
                }
            }

            return new CombinedRoofData(mergedCharacteristics, requiredRoofPlanes);
        }

        /// <summary>
        /// Ranks the candidate edges by how many edges of all roof planes equal them, in either
        /// direction. The planes counted are all of roofPlanes, not only the current group. Ties go
        /// to the edge whose rounded lowest Z has more trailing zeros: 2999.6 rounds to 3000 and
        /// scores 3, while 2750 scores 1. Returns null when there are no candidates.
        /// </summary>
        private static DhGeSegment DefiningSegment(IEnumerable<DhGeSegment> segments, IEnumerable<DhGeOppervlak> roofs)
        {
            return segments.OrderByDescending(segment => roofs.SelectMany(roof => ((DhGePolylijn)roof.BasisVlak.TransformeerNaarGlobaal(roof.Buitenkant)).Segmenten)
                                                              .Where(roofSegment => AreEqualSegments(segment, roofSegment)).Count())
                           .ThenByDescending(segment => ((int)Math.Round(segment.BerekenBoundingBox().ZMin)).ToString().Reverse().TakeWhile(c => c == '0').Count()).FirstOrDefault();
        }

        /// <summary>
        /// Matches endpoints in either order, so a segment equals its reverse. Equality depends on
        /// DhGePunt.Equals.
        /// </summary>
        private static bool AreEqualSegments(DhGeSegment segment1, DhGeSegment segment2)
        {
            return (segment1.BeginPunt.Equals(segment2.BeginPunt) && segment1.EindPunt.Equals(segment2.EindPunt))
                || (segment1.BeginPunt.Equals(segment2.EindPunt) && segment1.EindPunt.Equals(segment2.BeginPunt));
        }

        /// <summary>
        /// Takes the smallest of the four endpoint-to-segment distances. Two parallel, overlapping
        /// segments 100 mm apart give 100. Only endpoints are measured, which matches the
        /// non-intersecting case the name describes.
        /// </summary>
        private static double DistanceBetweenRoughlyCoplanarNonintersectingLines(DhGeLijnSegment segment1, DhGeLijnSegment segment2)
        {
            return new[] { segment1.BepaalAfstand(segment2.BeginPunt), segment1.BepaalAfstand(segment2.EindPunt),
                           segment2.BepaalAfstand(segment1.BeginPunt), segment2.BepaalAfstand(segment1.EindPunt) }.Min();
        }

        /// <summary>
        /// Calculates a grid using the specified lines and offset as the roof.
        /// </summary>
        public static GridConstructions CalculateRoof(IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofs)
        {
            var roofPlanes = new List<DhGeOppervlak>();
            var roofs9InDhgFormat = new List<DhGeOppervlak>();
            var roofsData = new List<List<DhRoofSegmentInputData>>();
            var knopenLijnen = new List<List<DhDakZijdeSegment>>();
            // Loop over every separate roof.
            var roofSegments = roofs.Select(roof => roof.Select(inputData => new Tuple<string, DhGePolylijn>(inputData.Type, inputData.Segment)).ToList()).ToList();
            // The building grid is built from every input line, whether or not its roof later
            // yields planes. A null grid ends the whole calculation.
            var buildingGrid = GridMaker.MakeGrid(roofSegments, 0, false);
            if (buildingGrid == null)
            {
                return null;
            }

            // Roofs without a result or without planes are skipped. Later, roofsData and
            // knopenLijnen are read at the same index as each plane, so each roof must add as many
            // entries to them as it adds planes.
            foreach (var roof in roofs)
            {
                var roofResult = CalculateRoofPlanes(roof);
                if (roofResult == null)
                {
                    continue;
                }

                var roofResultRoofPlanes = roofResult.RoofPlanes;
                if (roofResultRoofPlanes == null)
                {
                    continue;
                }

                roofPlanes.AddRange(roofResultRoofPlanes);
                roofsData.AddRange(roofResult.InputData);
                roofs9InDhgFormat.Add(roofResult.Footprint);
                knopenLijnen.AddRange(roofResult.KnoopLijnen);
            }

            if (CanOffsetChangeGridSize)
            {
                // We want the roof layer to always fit inside the building contour, so we try to create a grid 
                // using the roof footprints, but if this affects horizontal grid sizes, we use the original
                // building contour grid.
                var roofGrid = GridMaker.MakeGrid(roofs9InDhgFormat, 0);
                // Only X and Y sizes are replaced, and only when the footprint grid has the same
                // number of X and Y sizes. The Z sizes and the size counts stay as they were.
                if (roofGrid != null && roofGrid.MatenX.Count == buildingGrid.MatenX.Count
                    && roofGrid.MatenY.Count == buildingGrid.MatenY.Count)
                {
                    for (var i = 0; i < roofGrid.MatenX.Count; i++)
                    {
                        // Fresh DhStramienMaat objects carry only the roof value, replacing the
                        // old entries rather than editing them.
                        buildingGrid.MatenX[i] = new DhStramienMaat {Waarde = roofGrid.MatenX[i].Waarde};
                    }

                    for (var i = 0; i < roofGrid.MatenY.Count; i++)
                    {
                        buildingGrid.MatenY[i] = new DhStramienMaat {Waarde = roofGrid.MatenY[i].Waarde};
                    }
                }
            }

            // Each plane's start point is moved to its bottom-left point first, and then its
            // global outline is mapped onto the building grid.
            var gridizedRoofPlanes = roofPlanes.Select(plane => 
            {
                var updatedPlane = MakeBottomLeftPointStartPoint(plane);
                return ToGridCoordinates(updatedPlane.BasisVlak.TransformeerNaarGlobaal(updatedPlane.Buitenkant), buildingGrid);
            }).ToList();

            var activeInputData = new List<Tuple<DhStramienPolygoon, List<DhRoofSegmentInputData>, List<DhDakZijdeSegment>>>();

            // Pairs the i-th grid polygon with the i-th input data and node lines, relying on the
            // alignment kept in the roof loop.
            for (var i = 0; i < gridizedRoofPlanes.Count; i++)
            {
                activeInputData.Add(Tuple.Create(gridizedRoofPlanes[i], roofsData[i], knopenLijnen[i]));
            }

            var grid = new GridConstructions(buildingGrid, activeInputData, null, null);
            return grid;
        }

        /// <summary>
        /// Walks the cumulative Z sizes and keeps a level when it lies at least one wall height
        /// above the last kept level and below the roof start. With sizes 1200, 1200, 1200, 1200
        /// and maxRoofHeight 7000, the totals are 1200, 2400, 3600 and 4800. Only 2400 and 4800
        /// pass, giving {0, 2400, 4800}. Level 0 is always present.
        /// </summary>
        private static List<double> FloorHeights(DhStramienObject buildingGrid, double maxRoofHeight)
        {
            var wallHeight = 2300;
            var roofHeight = 1500;

            var wallLevels = new List<double> {0};
            double totalElevation = 0;
            foreach (var gridZ in buildingGrid.MatenZ.Select(measurement => measurement.Waarde).ToList())
            {
                totalElevation += gridZ;
                // The tolerance loosens both bounds, so a total exactly one wall height up, or
                // exactly at the roof start, still counts.
                if (totalElevation > wallLevels.Last() + wallHeight - DhGePunt.PuntTolerantie &&
                    totalElevation < maxRoofHeight - roofHeight + DhGePunt.PuntTolerantie)
                {
                    wallLevels.Add(totalElevation);
                }
            }
            return wallLevels;
        }

        /// <summary>
        /// Creates a DhDakObject from a list of roof-lines (type tagged line segments).
        /// </summary>
        /// <param name="roofLines">The lines to create the roof from. The roof's 
        /// "ridge" lines must have type "nok" the eave lines must have type "goot".</param>
        static DhDakObject RoofObjectFromRoofLines(IEnumerable<DhRoofPolylineInputData> roofLines)
        {
            // load the roof data back into a DhDakObject so that we can create detailed
            // roof layer from it. This is a terribly unsafe way of making sure a roof object
            // is completely valid, but we do it because it's quick.
            var dhGeometrie = MaakBasisGeometrie();
            // Each roof line becomes a mandatory linear placement that carries its type, overhang
            // and identifier as text values, which ReadDhg then reads back.
            foreach (var roofLine in roofLines)
            {
                var lPlaatsing = new DhGe2DLijnvormigePlaatsing("DakDefLijn", roofLine.Segment, new DhGeSchaalSet(true))
                                     {WeergaveStatus = WeergaveStatusType.Verplicht};
                lPlaatsing.ZetTekstWaarde("Type", roofLine.Type);
                lPlaatsing.ZetTekstWaarde("Overstek", roofLine.Offset.ToString());
                // A missing identifier is stored as an empty string.
                lPlaatsing.ZetTekstWaarde("Identifier", roofLine.Identifier ?? "");
                dhGeometrie.Model3D.Add(lPlaatsing);
            }
            // Overhang and ridge height are set to zero before reading, so the values come only
            // from the loaded lines.
            var dak = new DhDakObject { Overstek = 0, NokHoogte = 0 };
            dak.ReadDhg(dhGeometrie);
            return dak;
        }

        // Load the roof into a DhDakObject.
        static IEnumerable<DhDakObject> RoofObjectFromXml(String xml)
        {
            var doc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            // The roofs read from XML are made orthogonal first, then shifted so their boundaries
            // start at X and Y zero.
            var roofs = TranslateToOrigin(MakeOrthogonal(DhDakObject.ReadDhg(doc)));

            var result = new List<DhDakObject>();
            foreach(var roof in roofs)
            {
                var dak = new DhDakObject { Overstek = 0, NokHoogte = 0 };
                dak.maakDakVan(roof);
                result.Add(dak);
                // The loop stops after the first roof, so the result holds at most one roof
                // object, or none for an empty input.
                break;
            }
            return result;
        }

        /// <summary>
        /// Moves every roof by the same translation, the negated minimum X and Y over all boundary
        /// bounding boxes; Z is left unchanged. If the smallest X is 500 and the smallest Y is 200,
        /// everything shifts by (-500, -200, 0).
        /// </summary>
        private static List<List<DakvlakData>> TranslateToOrigin(List<List<DakvlakData>> roofs)
        {
            var allLines = roofs.SelectMany(roof => roof.SelectMany(roofPlane => roofPlane.Boundary.Select(segment => segment.BerekenBoundingBox()))).ToList();
            var minX = allLines.Min(box => box.XMin);
            var minY = allLines.Min(box => box.YMin);
            var transform = new DhGeTransformatie(new DhGePunt(-minX, -minY, 0));
            // The boundary and the highest and lowest lines are all shifted. The normal is copied
            // unchanged, since a translation does not rotate it. Dist is recomputed as the length
            // of the shifted point that lies Dist along the normal.
            return roofs.Select(roof =>
                roof.Select(roofPlane => new DakvlakData
                {
                    Id = roofPlane.Id,
                    Boundary = roofPlane.Boundary.Select(segment => TransformedLineSegment(segment, transform)).ToList(),
                    HighestLine = TransformedLineSegment(roofPlane.HighestLine, transform),
                    LowestLine = TransformedLineSegment(roofPlane.LowestLine, transform),
                    Normaal = roofPlane.Normaal,
                    Dist = (roofPlane.Dist * roofPlane.Normaal * transform).Lengte(),
                }).ToList()).ToList();
        }

    }

}
