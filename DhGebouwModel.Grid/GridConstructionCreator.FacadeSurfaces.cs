/*
 * Builds vertical facade surfaces between a building footprint and the roof planes above it, and
 * separately sets up a base geometry with one line-shaped model definition. Roof outlines are
 * moved to global coordinates and broken into line segments, and the footprint outline is
 * projected flat. For each footprint edge, the roof edges lying over it in plan are chained into a
 * polyline, closed off with two vertical edges, and turned into a polygon in the facade's own
 * plane. The chaining and polygon helpers are shared: they return null when segments do not
 * connect or do not close, and such edges are dropped.
 */
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Passes each facade produced by the overload below through MakeBottomLeftPointStartPoint.
        /// Only line segments from the roof outlines are used; other segment kinds are filtered out
        /// by OfType.
        /// </summary>
        private static IEnumerable<DhGeOppervlak> CalculateFacades(DhGeOppervlak footprint, List<DhGeOppervlak> planes)
        {
            return CalculateFacades(planes.Select(roofPlane => roofPlane.BasisVlak.TransformeerNaarGlobaal(roofPlane.Buitenkant)).ToList()
                                          .SelectMany(roofPolygon => roofPolygon.Segmenten.OfType<DhGeLijnSegment>()).ToList(),
                                    footprint.BasisVlak.TransformeerNaarGlobaal(footprint.Buitenkant).Projecteer(new DhGeBasisVlakPlat()))
                .Select(MakeBottomLeftPointStartPoint);
        }

        /// <summary>
        /// A footprint edge gives no facade when no roof edge matches it in plan, or when the edges
        /// found do not chain or do not close. Matching compares the floor edge with the first
        /// segment of each roof edge's flat projection.
        /// </summary>
        private static List<DhGeOppervlak> CalculateFacades(List<DhGeLijnSegment> uniqueRoofSegments, DhGePolygoon floorPolygon)
        {
            return floorPolygon.Segmenten.OfType<DhGeLijnSegment>().Select(floorSegment => (floorSegment, roofSegments: uniqueRoofSegments.Where(roofSegment => AreColinearAndOverlap(floorSegment, roofSegment.Projecteer(new DhGeBasisVlakPlat()).Segmenten.First() as DhGeLijnSegment)).ToList()))
                       .Select(a => (a.floorSegment, a.roofSegments, roofPolyline: PolylineFromUnorderedSegments(a.roofSegments, true)))
                       .Where(a => a.roofPolyline != null)
                       .Select(a => (a.floorSegment, a.roofSegments, a.roofPolyline, verticalSegments: new DhGeLijnSegment[]
                       {
                           new DhGeLijnSegment(a.floorSegment.BeginPunt, a.roofPolyline.Snij(new DhGeBasisVlakPlat(a.floorSegment.GeefStartRichting(), a.floorSegment.BeginPunt)).First()),
                           new DhGeLijnSegment(a.floorSegment.EindPunt, a.roofPolyline.Snij(new DhGeBasisVlakPlat(a.floorSegment.GeefStartRichting(), a.floorSegment.EindPunt)).First())
                       }))
                       .Select(a => (a.floorSegment, a.roofSegments, a.roofPolyline, a.verticalSegments, shortenedRoofPolyline: a.roofPolyline.KapAf(new DhGeBasisVlakPlat(-a.floorSegment.GeefStartRichting(), a.floorSegment.BeginPunt)).First().KapAf(new DhGeBasisVlakPlat(a.floorSegment.GeefStartRichting(), a.floorSegment.EindPunt)).First()))
                       .Select(a => (a.floorSegment, a.roofSegments, a.roofPolyline, a.verticalSegments, a.shortenedRoofPolyline, facadePolygon: PolygonFromUnorderedSegments(a.floorSegment.Yield().Concat<DhGeSegment>(a.verticalSegments).Concat(a.shortenedRoofPolyline.Segmenten), true)))
                       .Where(a => a.facadePolygon != null)
                       .Select(a => (a.floorSegment, a.roofSegments, a.roofPolyline, a.verticalSegments, a.shortenedRoofPolyline, a.facadePolygon, facadePlaneNormal: a.floorSegment.GeefStartRichting().UitProduct(DhGeRichting.ZAs())))
                       .Select(a => (a.floorSegment, a.roofSegments, a.roofPolyline, a.verticalSegments, a.shortenedRoofPolyline, a.facadePolygon, a.facadePlaneNormal, facadePlane: EnsureYAxisIsPointedUpwards(new DhGeBasisVlakPlat(a.facadePlaneNormal, a.facadePolygon.GeefStartPunt()))))
                       .Select(a => new DhGeOppervlak(a.facadePlane, a.facadePlane.TransformeerNaarLokaal(a.facadePolygon))).ToList();
        }

        /// <summary>
        /// Accepts parallel and antiparallel segments alike, because the absolute dot product is
        /// compared. Segments that only touch end to end also count: (0,0)-(1,0) and (1,0)-(2,0)
        /// pass, since seg2 begins on seg1 and seg1's end lies on seg2.
        /// </summary>
        private static bool AreColinearAndOverlap(DhGeLijnSegment segment1, DhGeLijnSegment segment2)
        {
            if (Math.Abs(segment1.GeefStartRichting().Genormaliseerd().InProduct(segment2.GeefStartRichting().Genormaliseerd())) < 1.0 - DhGeRichting.HoekTolerantie)
            {
                return false;
            }

            if (segment1.PuntOp(segment2.BeginPunt))
            {
                return segment1.PuntOp(segment2.EindPunt) || segment2.PuntOp(segment1.BeginPunt) || segment2.PuntOp(segment1.EindPunt);
            }
            
            if (segment1.PuntOp(segment2.EindPunt))
            {
                return segment1.PuntOp(segment2.BeginPunt) || segment2.PuntOp(segment1.BeginPunt) || segment2.PuntOp(segment1.EindPunt);
            }

            // Neither endpoint of segment2 lies on segment1, so they overlap only when segment1
            // lies wholly inside segment2.
            return segment2.PuntOp(segment1.BeginPunt) && segment2.PuntOp(segment1.EindPunt);
        }
        
        private static DhGeBasisVlakPlat EnsureYAxisIsPointedUpwards(DhGeBasisVlakPlat surface)
        {
            DhGeBasisVlakPlat surfaceCopy = surface.Copy() as DhGeBasisVlakPlat;
            // Only XAs is negated when YAs points down. The change is made on the object returned
            // by Copy, not on the argument.
            if (surfaceCopy.YAs.z < 0)
            {
                surfaceCopy.XAs = -surfaceCopy.XAs;
            }

            return surfaceCopy;
        }
        
        /// <summary>
        /// Chains segments given in any order and direction into one connected polyline. It returns
        /// null when the input is empty or when some segment cannot be linked to either end of the
        /// chain.
        /// </summary>
        private static DhGePolylijn PolylineFromUnorderedSegments(IEnumerable<DhGeSegment> segments, bool cleaned)
        {
            if (segments == null || !segments.Any())
            {
                return null;
            }

            DhGePolylijn polyline = new();
            // The first segment keeps its direction only if another segment begins at its end
            // point. Otherwise it is replaced by a reversed line segment.
            if (segments.Skip(1).Any(segment => segment.BeginPunt.Equals(segments.First().EindPunt)))
            {
                polyline.Add(segments.First());
            }
            else
            {
                polyline.Add(new DhGeLijnSegment(segments.First().EindPunt, segments.First().BeginPunt));
            }

            List<DhGeSegment> nonPolylineSegments = segments.Skip(1).ToList();
            while (nonPolylineSegments.Any())
            {
                DhGePunt endPoint = polyline.GeefEindPunt();
                // Extends at the end point first, and falls back to the start point only when
                // nothing touches the end. Example: A(0→1), B(2→1), C(2→3). A is flipped to 1→0, B
                // is put in front, and C is flipped in front, giving 3→2→1→0.
                DhGeSegment segment = nonPolylineSegments.FirstOrDefault(segment => segment.BeginPunt.Equals(endPoint) || segment.EindPunt.Equals(endPoint));
                if (segment is null)
                {
                    DhGePunt startPoint = polyline.GeefStartPunt();
                    DhGeSegment reversedSegment = nonPolylineSegments.FirstOrDefault(segment => segment.BeginPunt.Equals(startPoint) || segment.EindPunt.Equals(startPoint));
                    // At the start point, a segment that ends there is put in front as it is.
                    // A segment that begins there is flipped before it is put in front.
                    if (reversedSegment is not null)
                    {
                        polyline.Insert(0, reversedSegment.EindPunt.Equals(startPoint) ? reversedSegment : new DhGeLijnSegment(reversedSegment.EindPunt, reversedSegment.BeginPunt));
                        nonPolylineSegments.Remove(reversedSegment);
                        continue;
                    }
                }

                if (segment is null)
                {
                    // A leftover segment touches neither end, so the input is not one connected
                    // chain.
                    return null;
                }

                if (segment.BeginPunt.Equals(endPoint))
                {
                    polyline.Add(segment);
                    nonPolylineSegments.Remove(segment);
                }
                else
                {
                    polyline.Add(new DhGeLijnSegment(segment.EindPunt, segment.BeginPunt));
                    nonPolylineSegments.Remove(segment);
                }
            }

            if (cleaned)
            {
                return CleanPolyline(polyline);
            }

            return polyline;
        }

        private static DhGePolylijn CleanPolyline(DhGePolylijn polyline)
        {
            DhGePolylijn aux = polyline.Copy() as DhGePolylijn;
            aux.Opschonen();
            // An open polyline is returned after Opschonen without merging.
            if (!aux.GeefStartPunt().Equals(aux.GeefEindPunt()))
            {
                return aux;
            }

            // On a closed polyline whose seam lies mid-line, the last and first line segments are
            // merged. For example, with first (1,0)→(2,0) and last (0,0)→(1,0), both head +x, so
            // first becomes (0,0)→(2,0) and last is removed.
            if (aux[0] is DhGeLijnSegment && aux[aux.Count - 1] is DhGeLijnSegment && aux[aux.Count - 1].GeefEindRichting().Genormaliseerd().Equals(aux[0].GeefStartRichting().Genormaliseerd())) //Removes straight end-point
            {
                aux[0] = new DhGeLijnSegment(aux[aux.Count - 1].BeginPunt, aux[0].EindPunt);
                aux.RemoveLast();
            }

            return aux;
        }

        private static DhGePolygoon PolygonFromUnorderedSegments(IEnumerable<DhGeSegment> segments, bool cleaned)
        {
            DhGePolylijn polyline = PolylineFromUnorderedSegments(segments, cleaned);
            if (polyline is null)
            {
                return null;
            }
            
            // A chain that connects but does not return to its start yields no polygon.
            if (!polyline.IsGesloten())
            {
                return null;
            }

            return new DhGePolygoon(polyline);
        }
        
        private static void MaakBasisDefinitieLijnVormig(string componentNaam, DhGeGeometrie DoelDatabase)
        {
            // Returns early when a definition with this name already exists, so repeated calls add
            // nothing.
            if (DoelDatabase.ModelDefinities[componentNaam] != null)
            {
                return;
            }

            DhGe2DLijnvormigeDefinitie defModel = new(componentNaam);
            defModel.Add(new DhGeReferentiePunt());
            DhGeTekenStijl ts = new();
            DhGeLijnStijl stijl = new();
            stijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) {Dikte = 0.25});
            ts.LijnStijl = stijl;
            DhGeVlakStijl fs = new();
            Color white = Color.FromArgb(255, 255, 255, 255);
            fs.Add(new DhGeVlakMassief(white, new DhGeSchaalSet(true)));
            ts.VlakStijl = fs;
            Guid tsGuid = Guid.NewGuid();
            // The new Guid is set on the style before the placement below is built with it; the
            // placement refers to the style only through this id.
            ts.ObjectId = tsGuid;
            DoelDatabase.AfbeeldDefinities.Add(ts);
            DhGe2DOffsetPlaatsing pl = new("", 0, 0, tsGuid);
            pl.SchaalSet = new DhGeSchaalSet(true);
            defModel.Add(pl);
            DoelDatabase.ModelDefinities.Add(defModel);
        }


        /// <summary>
        /// Returns a geometry holding the "DakDefLijn" line-shaped definition and an empty 3D
        /// model.
        /// </summary>
        public static DhGeGeometrie MaakBasisGeometrie()
        {
            DhGeGeometrie geo = new();

            MaakBasisDefinitieLijnVormig("DakDefLijn", geo);
            geo.Model3D = new DhGe3DModel();

            return geo;
        }
    }
}
