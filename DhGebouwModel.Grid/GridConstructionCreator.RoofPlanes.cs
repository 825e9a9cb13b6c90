using System;
using System.Collections.Generic;
using System.Linq;
using DhDaken;
using DhGeometrie;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        private static List<List<DakvlakData>> MakeOrthogonal(List<List<DakvlakData>> roofs)
        {
            var rotations = PossibleRotations(
                roofs.SelectMany(roof => 
                    roof.Select(roofPlane => CalculateHighestLine(roofPlane))
                ).ToList()
            );

            int angleToleranceInDegrees = 5;

            // Two angles count as similar when they differ by less than 5°, or by more than 355°
            // (wrap-around). For example, 0.02 rad and 6.27 rad fall into the same group.
            var mostCommonValues = MostCommonValues(rotations, (a, b) => 
                Math.Abs(a - b) < angleToleranceInDegrees * Math.PI / 180 ||
                Math.Abs(a - b) > 2*Math.PI - angleToleranceInDegrees * Math.PI / 180
            );

            // Returns null when no roof plane yields a direction, so callers must handle null as
            // well as a list.
            if (!mostCommonValues.Any()) {
                return null;
            }

            // The most common roof direction is rotated back onto the X axis. When several
            // directions tie, the first one returned wins.
            var rotation = -mostCommonValues.First();

            var transform = new DhGeTransformatie();
            transform.RoteerZ(rotation);

            return roofs
                .Select(roof => 
                    roof.Select(roofPlane => 
                        new DakvlakData {
                            Id = roofPlane.Id,
                            Boundary = roofPlane.Boundary.Select(segment => TransformedLineSegment(segment, transform)).ToList(),
                            Dist = (roofPlane.Dist * roofPlane.Normaal * transform).Lengte(),
                            HighestLine = TransformedLineSegment(roofPlane.HighestLine, transform),
                            LowestLine = TransformedLineSegment(roofPlane.LowestLine, transform),
                            Normaal = roofPlane.Normaal * transform
                        }
                    ).ToList()
                ).ToList();
        }

        private static DhGeLijnSegment CalculateHighestLine(DakvlakData roofPlaneData)
        {
            if (roofPlaneData.HighestLine != null)
            {
                return roofPlaneData.HighestLine;
            }

            double max = roofPlaneData.Boundary.Max(c => c.GeefTussenPunt().z);
            // Returns the first boundary segment whose midpoint lies at the maximum height.
            // Because the value is compared to the computed max, an exact Equals is enough. An
            // empty boundary throws at Max.
            return roofPlaneData.Boundary.FirstOrDefault(c => c.GeefTussenPunt().z.Equals(max));
        }

        private static IEnumerable<double> PossibleRotations(IEnumerable<DhGeSegment> segments)
        {
            // Exact equality is used here, so only rotations that match bit for bit are counted
            // together. The tolerant grouping happens afterwards in MakeOrthogonal.
            return MostCommonValues(
                segments.Select(segment => Rotation(segment.GeefStartRichting())).ToList(), 
                (a, b) => a == b
            );
        }

        private static double Rotation(DhGeRichting direction)
        {
            double angle = AngleCcw(DhGeRichting.XAs(), direction);

            // Directions between 90° and 270° are turned half a turn, so a segment and its reverse
            // give the same rotation. For example, 180° becomes 360° and is then wrapped to 0.
            if (angle > Math.PI/2 && angle < 270*Math.PI/180)
            {
                angle += Math.PI;
            }
            
            // Only angles above 2π are wrapped. An angle of exactly 2π (a direction pointing along
            // -X at 180°) stays 2π, which the 5° wrap-around test in MakeOrthogonal still treats
            // as equal to 0.
            if (angle > 2*Math.PI)
            {
                angle -= 2*Math.PI;
            }

            return angle;
        }

        private static double AngleCcw(DhGeRichting from, DhGeRichting to)
        {
            // Atan2 of the 2D cross and dot products gives the signed angle from 'from' to 'to' in
            // the XY plane. The z components are ignored.
            double angle = Math.Atan2(
                from.x * to.y - from.y * to.x,
                from.x * to.x + from.y * to.y
            );

            // The angle is mapped into [0, 2π) so that Rotation can test it against the 90° to
            // 270° range.
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }

            return angle;
        }

        private static List<T> MostCommonValues<T>(IEnumerable<T> items, Func<T, T, bool> isSimilar)
        {
            var groups = LinqExtensions.GroupBy(items, isSimilar)
                .OrderByDescending(g => g.Count())
                .ToList();

            // Several groups can tie for the largest count; each contributes its first member.
            // Callers that take First() get the earliest tied group in GroupBy's order.
            return groups.TakeWhile(g => g.Count() == groups.First().Count())
                .Select(g => g.First())
                .ToList();
        }
        private static DhGeLijnSegment TransformedLineSegment(DhGeLijnSegment segment, DhGeTransformatie transform)
        {
            if (segment == null) return null;
            var copy = segment.Copy() as DhGeLijnSegment;
            copy.Transformeer(transform);
            return copy;
        }

        public static DhRoofResult CalculateRoofPlanes(IEnumerable<DhRoofPolylineInputData> roofLines)
        {
            return RoofResultFromRoofObject(RoofObjectFromRoofLines(roofLines));
        }


        public static IEnumerable<DhRoofResult> CalculateRoofPlanes(string xml)
        {
            return RoofObjectFromXml(xml)
                .Select(roofObject => RoofResultFromRoofObject(roofObject))
                .ToList();
        }

        private static DhRoofResult RoofResultFromRoofObject(DhDakObject roofObject)
        {
            var oppervlak = roofObject.GeefOpperVlak();
            if (oppervlak == null) return null;

            var planarBasis = oppervlak.BasisVlak as DhGeBasisVlakPlat;
            var oorsprong = planarBasis.Oorsprong;
            // This is a horizontal vector from the base origin to the Z axis, at the same height.
            // It is applied later to move the roof planes back.
            var offsetNaarHoogstePunt = new DhGePunt(0, 0, oorsprong.z) - oorsprong; // De offset kan gebruikt worden om tijdelijk de stramienhoogte aan te passen

            if (CanOffsetChangeGridSize)
            {
                // The footprint base is moved onto the Z axis, keeping its X axis and height,
                // before the calculation runs.
                oppervlak.TransformeerBasis((oppervlak.BasisVlak as DhGeBasisVlakPlat).XAs, new DhGePunt(0, 0, oorsprong.z));
            }

            var calc = new DhDakRekenfunctie(roofObject) { Oppervlak = oppervlak };

            if (CanOffsetChangeGridSize)
            {
                calc.OverstekNegeren = true;
            }

            calc.Bereken();
            if (!calc.BerekeningGelukt) return null;

            // The offset correction runs only when overhang was ignored, which matches the base
            // shift done above.
            if (calc.OverstekNegeren)
            {
                // We hebben een offset gedefinieerd waarop we de gevelkoorden willen houden.
                // We houden het stramien echter zo klein mogelijk. Omdat de afstandshalve stramien offset omhoog gaat
                // doet de dakbegeleider deze negatief als er geen overstek is. Ter compensatie transformeren we de dakvlakken
                // hier even zodat ze weer netjes samenkomen met de gevelkoorden.
                var transform = new DhGeTransformatie(offsetNaarHoogstePunt);
                foreach (var dakvlak in calc.DakvlakkenBoven)
                {
                    dakvlak.Oppervlak.Transformeer(transform);
                }
            }

            var planes = calc.DakvlakkenBoven.Select(s => s.Oppervlak).ToList();
            var knoopLijnen = calc.DakvlakkenBoven.Select(s => s.InputData).ToList();

            var segmenten = new List<List<DhDakZijdeSegment>>();
            foreach (DhDakVlak dakVlak in calc.DakvlakkenBoven)
            {
                var tempZijdeSegments = new List<DhDakZijdeSegment>();
                // Walks Knooplijnen by index. This assumes the outer boundary has at least as many
                // segments as there are node lines, and pairs each segment i with node line i.
                for (int i = 0; i < dakVlak.Knooplijnen.Count; i++)
                {
                    tempZijdeSegments.Add(new DhDakZijdeSegment { Segment = dakVlak.Oppervlak.GlobaleBuitenkant.Segmenten[i], Knooplijn = dakVlak.Knooplijnen[i] });
                }
                segmenten.Add(tempZijdeSegments);
            }

            return new DhRoofResult
            {
                Footprint = oppervlak,
                RoofPlanes = planes,
                InputData = knoopLijnen,
                KnoopLijnen = segmenten
            };
        }

        private List<DhGeOppervlak> RemoveOverlapsAndCombine(List<DhGeOppervlak> facades)
        {
            return facades
                .Select(facade =>
                {
                    var normaal = (facade.BasisVlak as DhGeBasisVlakPlat).Normaal;
                    var oorsprong = (facade.BasisVlak as DhGeBasisVlakPlat).Oorsprong;
                    double d = normaal.x * oorsprong.x + normaal.y * oorsprong.y + normaal.z * oorsprong.z;
                    return new
                    {
                        positiveNormal = d < -DhGePunt.PuntTolerantie ? -normaal : normaal,
                        d = d,
                        facade = facade
                    };
                })
                // Group by normal and whether the (signed) distance of the basis plane to the origin is equal
                .GroupByCompare((info1, info2) => Math.Abs(Math.Abs(info1.d) - Math.Abs(info2.d)) < DhGePunt.PuntTolerantie 
                    && info1.positiveNormal.Equals(info2.positiveNormal))

                // In a certain group of surfaces all normals are the same and the signed distance from the
                // basis plane to the origin is equal, but this doesn't mean they're not partially overlapping.
                // We split the group into negative and positive d realms (depending on the respective normal)
                // and calculate the union of all of the surfaces.
                // The result of that will either be:
                // * all surfaces that were part of negative distance realm (when some of the positive surfaces were contained by the negative ones)
                // * all surfaces that were part of posative distance realm (when some of the negative surfaces were contained by the positive ones)
                // * all surfaces
                // In the latter case, an union can not be calculated directly because facades that are totally overlapping
                // (overlapping in 3D) are separated from this group. We then calculate the positive & negative region union
                // separately and then cut out negatively overlapping regions from the positive teritory and vice versa.
                // This yields the union scenario of some combined partially overlapping facades.
                .SelectMany(facadeGroup =>
                {
                    // The split is on the original signed d, meaning which way the facade faced
                    // before the normal was flipped.
                    var positiveGroup = facadeGroup.Where(info => info.d >= -DhGePunt.PuntTolerantie);
                    var negativeGroup = facadeGroup.Where(info => info.d < -DhGePunt.PuntTolerantie);

                    // if either is empty, this means the group only needs to get combined without some region cutting
                    if (!positiveGroup.Any() || !negativeGroup.Any())
                    {
                        var allSurfaces = positiveGroup.Concat(negativeGroup).Select(info => info.facade.Copy() as DhGeOppervlak);
                        IEnumerable<DhGeOppervlak> mergedSurfaces = DhGeOppervlak.BepaalVereniging(ToDhGeOppervlakken(allSurfaces));
                        SimplifySurfaces(mergedSurfaces);
                        return mergedSurfaces;
                    }

                    // clear current list of surfaces in this group
                    foreach (var info in facadeGroup.Select(info => info.facade))
                    {
                        // This removes the group's facades from the input list while the lazy
                        // query is still reading it. Removal only happens for groups that contain
                        // both orientations.
                        facades.Remove(info);
                    }

                    // Merge all surfaces in the positive realm first and all surfaces in the negative realm
                    // into a combined surface respectively.
                    var positiveMerged = DhGeOppervlak.BepaalVereniging(ToDhGeOppervlakken(positiveGroup.Select(info => info.facade.Copy() as DhGeOppervlak)));
                    var negativeMerged = DhGeOppervlak.BepaalVereniging(ToDhGeOppervlakken(negativeGroup.Select(info => info.facade.Copy() as DhGeOppervlak)));
                    // Each orientation keeps only the area not covered by the other. Copies are
                    // used so the merged sets stay usable for the second difference.
                    var positiveNegativeDifference = positiveMerged
                        .SelectMany(surface => DhGeOppervlak.BepaalVerschil(surface.Copy() as DhGeOppervlak, negativeMerged.Copy() as DhGeOppervlakken));
                    var negativePositiveDifference = negativeMerged
                        .SelectMany(surface => DhGeOppervlak.BepaalVerschil(surface.Copy() as DhGeOppervlak, positiveMerged.Copy() as DhGeOppervlakken));

                    var result = positiveNegativeDifference.Concat(negativePositiveDifference).ToList();
                    SimplifySurfaces(result);
                    return result;
                })
                .ToList();
        }

        private void SimplifySurfaces(IEnumerable<DhGeOppervlak> surfaces)
        {
            foreach (var surface in surfaces)
            {
                SimplifyPolygon(surface.Buitenkant);
                foreach (var hole in surface.Gaten)
                {
                    SimplifyPolygon(hole);
                }
            }
        }

        /// <summary>
        /// Cleans up the polygon and merges the first and last line segment if they have the same direction.
        /// </summary>
        public static void SimplifyPolygon(DhGePolygoon poly)
        {
            poly.Opschonen();

            // Kijk of de eerste en de laatste lijn segmenten in dezelde richting gaan.
            // Kan gebeuren na de bewerking.
            if (poly[0] is DhGeLijnSegment && poly[poly.Count - 1] is DhGeLijnSegment
                    && poly[poly.Count - 1].GeefEindRichting().Genormaliseerd().Equals(poly[0].GeefStartRichting().Genormaliseerd()))
            {
                poly[0] = new DhGeLijnSegment(poly[poly.Count - 1].BeginPunt, poly[0].EindPunt);
                poly.RemoveLast();
            }
        }

        private DhGeOppervlakken ToDhGeOppervlakken(IEnumerable<DhGeOppervlak> surfaces)
        {
            var result = new DhGeOppervlakken();
            result.AddRange(surfaces);
            return result;
        }

        private static DhGeOppervlak MakeBottomLeftPointStartPoint(DhGeOppervlak surface)
        {
            var surfaceBasis = surface.BasisVlak.Copy() as DhGeBasisVlakPlat;

            // A tilted X axis is swapped with Y so that local X stays horizontal.
            if (Math.Abs(surfaceBasis.XAs.z) > DhGePunt.PuntTolerantie)
            {
                var tmp = surfaceBasis.XAs;
                surfaceBasis.XAs = surfaceBasis.YAs;
                surfaceBasis.YAs = tmp;
            }

            // X is flipped when Y points down, so that local Y runs upward. This makes the
            // bottom-left point (lowest x, then lowest y) lie on the true lower left.
            if (surfaceBasis.YAs.z < 0)
            {
                surfaceBasis.XAs = -surfaceBasis.XAs;
            }

            // The outline is converted to global coordinates with the old base, then to local
            // coordinates with the adjusted base.
            var localPoly = surfaceBasis.TransformeerNaarLokaal(surface.BasisVlak.TransformeerNaarGlobaal(surface.Buitenkant));
            var index = localPoly.PolylijnPunten
                .OrderBy(p => p.x)
                .ThenBy(p => p.y)
                .First();
            // IndexOf finds the first point that equals the chosen corner. This relies on
            // PolylijnPunten[i] being the start point of Segmenten[i].
            var startIndex = localPoly.PolylijnPunten.IndexOf(index);

            var newPolyline = new DhGePolylijn();
            // The segments are rotated cyclically so that the outline starts at the chosen corner.
            // The shape and winding are unchanged.
            foreach (var segment in localPoly.Segmenten.Skip(startIndex)
                .Concat(localPoly.Segmenten.Take(startIndex)))
            {
                newPolyline.Add(segment);
            }

            return new DhGeOppervlak(surfaceBasis, new DhGePolygoon(newPolyline));
        }

        public static DhGePolygoon MakeBottomLeftPointStartPoint(DhGePolygoon polygon)
        {
            var index = polygon.PolylijnPunten
                .OrderBy(p => p.x)
                .ThenBy(p => p.y)
                .First();
            var startIndex = polygon.PolylijnPunten.IndexOf(index);

            var newPolyline = new DhGePolylijn();
            foreach (var segment in polygon.Segmenten.Skip(startIndex)
                .Concat(polygon.Segmenten.Take(startIndex)))
            {
                newPolyline.Add(segment);
            }

            return new DhGePolygoon(newPolyline);
        }
    }
}
