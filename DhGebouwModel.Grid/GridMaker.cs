/*
 * Builds a grid (DhStramienObject) from building outlines or from tagged roof polylines, giving
 * the number of grid lines and the spacing between neighbouring lines on each axis. Both entry
 * points first find a dominant rotation from the directions of the line segments. They then rotate
 * copies of the input so that rotation lines up with the X axis, drop segments that two inputs
 * share, flatten onto the horizontal plane and collect distinct coordinates within a 500
 * tolerance. Those coordinates are rounded and turned into consecutive differences. The roof path
 * also merges collinear pieces and collects heights, adding missing storey levels. All methods are
 * static and keep no shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhStramien;

namespace DhGebouwModel.Grid
{
    internal class GridMaker
    {
        /// <summary>
        /// Roof entry point: each inner sequence is one roof, and each item is a tag plus a
        /// polyline. Returns null when no rotation can be derived.
        /// </summary>
        public static DhStramienObject MakeGrid(IEnumerable<IEnumerable<Tuple<string, DhGePolylijn>>> polylines,
                                                double groundHeight = 0, bool checkForStoreyHeight = true)
        {
            // The rotation is taken over the polylines of all roofs together, so every roof shares
            // one grid orientation.
            var rotation = GridRotation(polylines.SelectMany(roof => roof.Select(t => t.Item2)));

            if (!rotation.HasValue) return null;

            // Tags map as "goot" to Gutter and "nok" to Ridge. Any other tag, including null,
            // becomes Mansard, and GridLines does not use Mansard lines.
            return GridLines(
                polylines.Select(roof => roof.Select(t => { return Tuple.Create(
                                                                (t.Item1 == "goot" ? RoofLineType.Gutter : t.Item1 == "nok" ? RoofLineType.Ridge : RoofLineType.Mansard), t.Item2); }).AsEnumerable()),
                rotation.Value, checkForStoreyHeight);
        }

        /// <summary>
        /// Outline entry point: only the outer boundary (Buitenkant) of each surface is used.
        /// Heights are ignored, so the result has only X and Y spacings.
        /// </summary>
        public static DhStramienObject MakeGrid(List<DhGeOppervlak> polylines, double groundHeight = 0)
        {
            var rotation = GridRotation(polylines.Select(x => x.Buitenkant));
            if (!rotation.HasValue) return null;
            return GridLines2D(polylines, rotation.Value);
        }

        /// <summary>
        /// Each polyline votes with its most common segment rotations. The angles from all
        /// polylines are then clustered within 5 degrees. The first representative of the largest
        /// cluster wins, and when clusters tie for largest, the first of them is chosen.
        /// </summary>
        private static double? GridRotation(IEnumerable<DhGePolylijn> polylines)
        {
            List<double> possibilities = polylines.SelectMany(polyline => PossibleRotations(polyline)).ToList();

            const int angleToleranceInDegrees = 5;
            // The second test treats angles near 0 and near 2π as equal. Rotation maps a slight
            // clockwise tilt to just under 2π, for example about 6.18 rad for a tilt of -0.1 rad.
            List<double> rotations = MostCommonValues(possibilities, (a, b) =>
            {
                return Math.Abs(a - b) < angleToleranceInDegrees * Math.PI / 180 ||
                       Math.Abs(a - b) > 2 * Math.PI - angleToleranceInDegrees * Math.PI / 180; 
            });

            if (!rotations.Any()) return null;

            return rotations.First();
        }

        /// <summary>
        /// Projects both polygons onto the horizontal plane through the origin, calls SnijEnSplits
        /// on the first projection with the second, and then tests whether the first projection is
        /// enclosed by the second. Only x and y matter for the result.
        /// </summary>
        private static bool IsContainedIn(DhGePolygoon polygon, DhGePolygoon otherPolygon)
        {
            DhGeBasisVlakPlat horizontalPlane = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt());
            DhGePolygoon projected = polygon.Projecteer(horizontalPlane) as DhGePolygoon;
            DhGePolygoon otherProjected = otherPolygon.Projecteer(horizontalPlane) as DhGePolygoon;
            projected.SnijEnSplits(otherProjected);
            return projected.IsIngeslotenDoor(otherProjected, true);
        }

        /// <summary>
        /// Only straight segments vote; other segment types are skipped. Equal rotations are
        /// grouped by exact equality, so every value tied for most frequent is returned.
        /// </summary>
        private static IEnumerable<double> PossibleRotations(DhGePolylijn polyline)
        {
            // Create rotations of the grif data dimentions based on the direction of the lines.
            return MostCommonValues(polyline.Segmenten.OfType<DhGeLijnSegment>().ToList().Select(segment => Rotation(segment.GeefStartRichting())).ToList(), (a, b) => a == b);
        }

        /// <summary>
        /// Measures how far a direction is tilted from its nearest axis, so perpendicular walls
        /// give the same value. For example, (1, 0.1) uses X and gives about 0.0997, and (-0.1, 1)
        /// uses Y and also gives about 0.0997.
        /// </summary>
        private static double Rotation(DhGeRichting direction)
        {
            bool useX = Math.Abs(direction.x) >= Math.Abs(direction.y);
            // Near a diagonal, the sign test picks one axis for both (a, a) and (-a, a), so both
            // diagonals map to π/4 instead of flipping between axes.
            if (Math.Abs(Math.Abs(direction.x) - Math.Abs(direction.y)) < 0.01)
            {
                useX = Math.Sign(direction.x) == Math.Sign(direction.y);
            }

            // The direction is flipped so the chosen component is non-negative, which makes
            // opposite directions of the same line give the same angle.
            double angle = AngleCcw(useX ? DhGeRichting.XAs() : DhGeRichting.YAs(), (useX ? direction.x : direction.y) >= 0 ? direction : -direction);
            if (angle > Math.PI / 2 && angle < Math.PI / 2 * 3)
            {
                angle += Math.PI;
            }

            if (angle > Math.PI * 2)
            {
                angle -= Math.PI * 2;
            }

            return angle;
        }

        /// <summary>
        /// Counter-clockwise angle from one direction to the other in the XY plane, in the range
        /// [0, 2π). The z components are ignored.
        /// </summary>
        private static double AngleCcw(DhGeRichting from, DhGeRichting to)
        {
            // The first Atan2 argument is the 2D cross product and the second is the dot product.
            // Their ratio gives the signed angle, whatever the vector lengths.
            double angle = Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y);
            if (angle < 0)
            {
                angle += Math.PI * 2;
            }

            return angle;
        }

        /// <summary>
        /// Relies on a GroupBy overload that takes a pairwise similarity predicate. Returns the
        /// first item of each group tied for the largest size, and an empty list for empty input.
        /// </summary>
        private static List<T> MostCommonValues<T>(IEnumerable<T> items, Func<T, T, bool> isSimilar)
        {
            List<List<T>> groups = items.GroupBy(isSimilar).OrderByDescending(g => g.Count()).ToList();
            // groups.First() runs only when TakeWhile has an element, so an empty group list does
            // not throw.
            return groups.TakeWhile(g => g.Count() == groups.First().Count()).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// Returns null when either axis ends up with fewer than two distinct coordinates, because
        /// then no spacing exists.
        /// </summary>
        private static DhStramienObject GridLines2D(List<DhGeOppervlak> polylines2D, double gridRotation)
        {
            // Originals are paired with rotated copies by position, which relies on
            // RotatedPolylines keeping the order of its input.
            var polylines2DRotated = polylines2D.Select(x => x.Buitenkant).Zip(RotatedPolylines(polylines2D.Select(t => t.Buitenkant), gridRotation), (org, rot) => Tuple.Create(org, rot)).ToList();

            // For each possible data line, calculate whether it lies in another data line
            List<DhGeLijnSegment> allSegments = RemoveOverlappingSegments(polylines2DRotated.SelectMany(polyline => polyline.Item2.Segmenten).OfType<DhGeLijnSegment>().ToList());
            DhGeBasisVlakPlat horizontalPlane = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt());
            List<DhGeLijnSegment> flattened = allSegments.SelectMany(segment => segment.Projecteer(horizontalPlane).Segmenten.OfType<DhGeLijnSegment>()).ToList();

            // Combine segments that are almost parallel and roughly close
            // by calculating possible start points/end points of data lines
            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();

            foreach (DhGeLijnSegment segment in flattened)
            {
                foreach (double x in new[] { segment.BeginPunt.x, segment.EindPunt.x })
                {
                    // The first coordinate seen wins, and later ones within 500 of it are dropped,
                    // so the input order can change which value represents a cluster.
                    if (!xValues.Any(existing => Math.Abs(existing - x) < 500)) xValues.Add(x);
                }

                foreach (double y in new[] { segment.BeginPunt.y, segment.EindPunt.y })
                {
                    if (!yValues.Any(existing => Math.Abs(existing - y) < 500)) yValues.Add(y);
                }
            }

            // Round the coordinates and then the offsets
            if (!xValues.Any() || !yValues.Any()) return null;
            // X and Y are measured from their smallest value, so the first grid line sits at 0.
            // Rounding is to multiples of 10. For example, x values 1000, 1300, 5000 and 9002 keep
            // 1000, 5000 and 9002 (1300 is within 500 of 1000). They become 0, 4000 and 8000,
            // giving spacings of 4000 and 4000 with NX = 3.
            double offsetX = xValues.Min();
            double offsetY = yValues.Min();
            List<double> gridX = xValues.OrderBy(x => x).Select(x => Math.Round((x - offsetX) / 10, 0) * 10).ToList();
            List<double> gridY = yValues.OrderBy(y => y).Select(y => Math.Round((y - offsetY) / 10, 0) * 10).ToList();

            // Create actual data lines by connecting possible origins/endpoints
            List<double> offsetsX = gridX.Zip(gridX.Skip(1), (a, b) => b - a).ToList();
            List<double> offsetsY = gridY.Zip(gridY.Skip(1), (a, b) => b - a).ToList();

            if (!offsetsX.Any() || !offsetsY.Any()) return null;

            DhStramienObject result = new DhStramienObject();
            // N is a count of grid lines, one more than the number of spacings. MatenX[i] holds
            // the distance from line i to line i+1.
            result.NX = offsetsX.Count + 1;
            result.NY = offsetsY.Count + 1;

            for (var i = 0; i < offsetsX.Count; i++)
            {
                result.MatenX[i] = new DhStramienMaat() { Waarde = offsetsX[i] };
            }

            for (var i = 0; i < offsetsY.Count; i++)
            {
                result.MatenY[i] = new DhStramienMaat() { Waarde = offsetsY[i] };
            }

            return result;
        }

        /// <summary>
        /// Returns an empty DhStramienObject when no gutter line exists, but null when some axis
        /// has fewer than two values. Callers therefore see two different kinds of empty result.
        /// </summary>
        private static DhStramienObject GridLines(IEnumerable<IEnumerable<Tuple<RoofLineType, DhGePolylijn>>> polylines3D, double gridRotation, bool checkForStoreyHeight = true)
        {
            List<DhGePolylijn> polylines = new List<DhGePolylijn>();
            List<DhGePolylijn> polylinesRoofRidge = new List<DhGePolylijn>();
            List<DhGePolylijn> polylinesTotal = new List<DhGePolylijn>();
            foreach (var polylines3Droof in polylines3D)
            {
                var polylines3DMerge = polylines3Droof.Zip(RotatedPolylines(polylines3Droof.Select(t => t.Item2), gridRotation), (org, rot) => Tuple.Create(org.Item1, rot)).ToList();

                var polylines3DMergeFiltered = polylines3DMerge.Where(t => t.Item1 == RoofLineType.Gutter).Select(t => t.Item2).ToList();
                var polylines3DMergeFilteredRoofRidge = polylines3DMerge.Where(t => t.Item1 == RoofLineType.Ridge).Select(t => t.Item2).ToList();
                polylines.AddRange(polylines3DMergeFiltered);
                polylinesRoofRidge.AddRange(polylines3DMergeFilteredRoofRidge);
                // When a roof has exactly one gutter polyline, its ridge polylines also feed the
                // X/Y grid. Otherwise only gutters are used for X/Y.
                polylinesTotal.AddRange(polylines3DMergeFiltered.Count() != 1 ? polylines3DMergeFiltered : polylines3DMergeFiltered.Concat(polylines3DMergeFilteredRoofRidge));
            }

            if (!polylines.Any()) return new DhStramienObject();

            // For each possible data line, calculate whether it lies in another data line
            var allSegments = RemoveOverlappingSegments(polylinesTotal.SelectMany(polyline => polyline.Segmenten).OfType<DhGeLijnSegment>().ToList());
            var horizontalPlane = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt());
            var flattened = allSegments.SelectMany(segment => segment.Projecteer(horizontalPlane).Segmenten.OfType<DhGeLijnSegment>()).ToList();


            // Combine segments that are almost parallel and roughly close
            // by calculating possible start points/end points of data lines
            var combinedSegments = CombineSegments(flattened.Where(segment => !flattened.Except(new[] { segment }).Any(otherSegment => otherSegment.PuntOp(segment.BeginPunt) && otherSegment.PuntOp(segment.EindPunt))).ToList()).ToList();
            var xValues = new List<double>();
            var yValues = new List<double>();
            var zValues = new List<double>();

            foreach (var segment in combinedSegments)
            {
                foreach (var x in new[] {segment.BeginPunt.x, segment.EindPunt.x})
                {
                    if (!xValues.Any(existing => Math.Abs(existing - x) < 500)) xValues.Add(x);
                }

                foreach (var y in new[] { segment.BeginPunt.y, segment.EindPunt.y })
                {
                    if (!yValues.Any(existing => Math.Abs(existing - y) < 500)) yValues.Add(y);
                }
            }

            // Heights come from the unprojected segments, because the flattened copies have lost
            // their z values.
            foreach (var segment in allSegments)
            {
                foreach (var z in new[] { segment.BeginPunt.z, segment.EindPunt.z })
                {
                    if (!zValues.Any(existing => Math.Abs(existing - z) < 500)) zValues.Add(z);
                }
            }

            double checkVal = 500;
            // A ridge height is added unless an existing level is within checkVal of it. In the
            // non-storey mode the tolerance of 1 keeps nearby distinct levels.
            if (!checkForStoreyHeight) checkVal = 1; // Allow for floors at 0.0 level. 
            foreach (var polygon in polylinesRoofRidge)
            {
                // A ridge's height is taken as the mean z of its start and end points.
                var height = (polygon.GeefStartPunt().z + polygon.GeefEindPunt().z) / 2;
                if (!zValues.Any(existing => Math.Abs(existing - height) < checkVal)) zValues.Add(height);
            }

            if (!polylinesRoofRidge.Any())
            {
                // The roof ridge polyline could not be found (e.g. due to a mislabeled pastplaats file.)
                // When a grid is required in this scenario, add an extra floor above the roof gutter height for the roof ridge.
                zValues.Add(zValues.Max() + 3000);
            }

            if (checkForStoreyHeight)
            {
                int initialStoryHeightAssumption = 2800;
                // Skips the last height added and assigns every other height a floor index by
                // rounding height / 2800. For example, 5600 gives index 2 and 8400 gives index 3.
                var levels = zValues.Take(zValues.Count - 1).Select(z => Tuple.Create((int)Math.Round(z / initialStoryHeightAssumption), z)).ToList();

                if (!levels.Any()) return new DhStramienObject();

                // Each non-zero index gives an estimated storey height. Their median fills the
                // gaps. With heights 0, 5600 and 8400, the ratios are 2800 and 2800, and floor 1
                // is missing, so 2800 is added.
                var ratios = levels.Where(t => t.Item1 != 0).Select(t => t.Item2/t.Item1).ToList();
                var averageHeight = ratios.Any() ? MathExtensions.Median(ratios) : initialStoryHeightAssumption;

                // Enumerable.Range(0, max) covers floors 0 up to max - 1. A floor with no height
                // already assigned to it gets floor * averageHeight.
                foreach (var floor in Enumerable.Range(0, levels.Max(t => t.Item1)))
                {
                   if (levels.All(t => t.Item1 != floor)) zValues.Add(floor*averageHeight);
                }
            }
            else
            {
                // Forces a grid line at 0 on each axis, so the origin is always on the grid.
                // Contains compares exactly, so a value that is only near 0 still adds a separate
                // 0.
                if (!xValues.Contains(0)) xValues.Add(0);
                if (!yValues.Contains(0)) yValues.Add(0);
                if (!zValues.Contains(0)) zValues.Add(0);
            }


            // Round the coordinates and then the offsets
            var offsetX = xValues.Min();
            var offsetY = yValues.Min();
            var roundToMm = 1;
            var gridX = xValues.OrderBy(x => x).Select(x => Math.Round((x - offsetX) / roundToMm, 0) * roundToMm).ToList();
            var gridY = yValues.OrderBy(y => y).Select(y => Math.Round((y - offsetY) / roundToMm, 0) * roundToMm).ToList();
            // Z is not shifted by its minimum, so levels keep their absolute heights. X and Y
            // start at 0. All three are rounded to whole units.
            var gridZ = zValues.OrderBy(z => z).Select(z => Math.Round(z / roundToMm, 0) * roundToMm).ToList();

            // Create actual data lines by connecting possible origins/endpoints
            var offsetsX = gridX.Zip(gridX.Skip(1), (a, b) => b - a).ToList();
            var offsetsY = gridY.Zip(gridY.Skip(1), (a, b) => b - a).ToList();
            var offsetsZ = gridZ.Zip(gridZ.Skip(1), (a, b) => b - a).ToList();

            // Returns null when any axis has fewer than two values, because at least two grid
            // lines are needed for a spacing.
            if (!offsetsX.Any() || !offsetsY.Any() || !offsetsZ.Any()) return null;

            var result = new DhStramienObject();
            result.NX = offsetsX.Count + 1;
            result.NY = offsetsY.Count + 1;
            result.NZ = offsetsZ.Count + 1;

            for (var i = 0; i < offsetsX.Count; i++)
            {
                result.MatenX[i] = new DhStramienMaat() { Waarde = offsetsX[i] };
            }

            for (var i = 0; i < offsetsY.Count; i++)
            {
                result.MatenY[i] = new DhStramienMaat() { Waarde = offsetsY[i] };
            }

            for (var i = 0; i < offsetsZ.Count; i++)
            {
                result.MatenZ[i] = new DhStramienMaat() { Waarde = offsetsZ[i] };
            }

            return result;
        }

        private static List<DhGePolylijn> RotatedPolylines(IEnumerable<DhGePolylijn> polylines, double gridRotation)
        {
            // Rotate everything so that the X rotation aligns with the data line rotation, 
            // this needs to be done on a copy or the source data is also rotated.
            var rotate = new DhGeTransformatie();
            // Rotating by the negative of the grid angle turns the dominant direction onto the X
            // axis, so grid lines become axis-parallel and x and y values can be collected
            // directly.
            rotate.RoteerZ(-gridRotation);
            return polylines
                        .Select(polyline => { var result = polyline.Copy() as DhGePolylijn; result.Transformeer(rotate); return result; })
                        .ToList();
        }

        /// <summary>
        /// Segments are grouped by rough overlap. A group of exactly two is removed entirely, such
        /// as an edge shared by two adjacent outlines. Other groups keep their first member, so
        /// single segments survive and groups of three or more are reduced to one.
        /// </summary>
        public static List<DhGeLijnSegment> RemoveOverlappingSegments(List<DhGeLijnSegment> segments)
        {
            return segments.GroupBy(RoughlyOverlap).Where(group => group.Count() != 2).Select(group => group.First()).ToList();
        }

        /// <summary>
        /// True when the two segments are roughly collinear and both endpoints of s2 fall within
        /// s1's length extended by 300 at each end.
        /// </summary>
        private static bool RoughlyOverlap(DhGeLijnSegment s1, DhGeLijnSegment s2)
        {
            int tolerance = 300;
            bool areColinear = AreRoughlyColinear(s1, s2);

            // View one of the segments as spanning the other
            DhGeLijnSegment spanning = s1.GeefStartRichting().Genormaliseerd().InProduct(s2.GeefStartRichting().Genormaliseerd()) < 0 ? new DhGeLijnSegment(s2.EindPunt, s2.BeginPunt) : s2;

            double beginOffset = ProjectedOffset(s1, spanning.BeginPunt);
            double eindOffset = ProjectedOffset(s1, spanning.EindPunt);
            // For example, with s1 from (0,0) to (1000,0), an s2 endpoint at (1200,50) has an
            // offset of 1200, which is within 1000 + 300, so it counts.
            bool overlaps = beginOffset >= -tolerance && beginOffset <= s1.Lengte() + tolerance &&
                            eindOffset >= -tolerance && eindOffset <= s1.Lengte() + tolerance;

            return areColinear && overlaps;
        }

        /// <summary>
        /// Signed distance along the segment's unit direction from its begin point to the foot of
        /// the point. It is negative before the begin point and beyond Lengte past the end.
        /// </summary>
        private static double ProjectedOffset(DhGeLijnSegment segment, DhGePunt point)
        {
            return new DhGeRichting(segment.EindPunt - segment.BeginPunt).Genormaliseerd().InProduct(point - segment.BeginPunt);
        }

        /// <summary>
        /// The cosine test above 0.99 accepts segments parallel within about 8 degrees, in either
        /// direction. The distance test measures only s2's begin point against its projection on
        /// s1.
        /// </summary>
        private static bool AreRoughlyColinear(DhGeLijnSegment s1, DhGeLijnSegment s2)
        {
            double angleEps = 0.01;
            int tolerance = 300;

            var rotationsAreColinear = Math.Abs(s1.GeefStartRichting().Genormaliseerd().InProduct(s2.GeefStartRichting().Genormaliseerd())) > (1 - angleEps);
            var orginsClose = s2.BeginPunt.Afstand(s1.Projecteer(s2.BeginPunt)) < tolerance;
            return rotationsAreColinear && orginsClose;
        }

        private static IEnumerable<DhGeLijnSegment> CombineSegments(List<DhGeLijnSegment> segments)
        {
            var tolerance = 300;
            // Groups segments that are roughly collinear and have at least one pair of endpoints
            // within 300 of each other, forming chains along one line.
            List<List<DhGeLijnSegment>> groupedSegments = segments.GroupBy((s1, s2) =>
            {
                var areColinear = AreRoughlyColinear(s1, s2);
                return areColinear && (s1.BeginPunt.Afstand(s2.BeginPunt) <= tolerance ||
                                       s1.BeginPunt.Afstand(s2.EindPunt) <= tolerance ||
                                       s1.EindPunt.Afstand(s2.BeginPunt) <= tolerance ||
                                       s1.EindPunt.Afstand(s2.EindPunt) <= tolerance);
            });

            foreach (var group in groupedSegments)
            {
                var points = group.SelectMany(segment => new[] { segment.BeginPunt, segment.EindPunt }).ToList();
                var groupedPoints = points.GroupBy((p1, p2) => p1.Afstand(p2) <= tolerance);
                // Endpoints that have no partner within 300 are the loose ends of a chain. The
                // first two loose ends become one merged segment. For example, pieces 0–3000 and
                // 3100–6000 join into 0–6000.
                var toConnect = groupedPoints.Where(g => g.Count() < 2).SelectMany(g => g).Take(2).ToList();
                if (toConnect.Count() >= 2)
                {
                    yield return new DhGeLijnSegment(toConnect.First(), toConnect.Last());
                }
                else if (groupedPoints.Count == 1 && groupedPoints.First().Count == 2)
                {
                    // Handles a single segment shorter than 300, whose two endpoints cluster
                    // together and leave no loose ends. Other groups without two loose ends yield
                    // nothing.
                    yield return new DhGeLijnSegment(groupedPoints.First().First(), groupedPoints.First().Last());
                }
            }
        }

        /// <summary>
        /// Classification of a roof polyline, derived from the "goot" and "nok" tags in MakeGrid.
        /// </summary>
        private enum RoofLineType
        {
            Ridge = 0,
            Gutter = 1,
            Mansard = 2,
        }
    }
}
