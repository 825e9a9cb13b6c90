/*
 * Converts Revit elements into DhGeometrie objects for measurement and export.
 * OppervlakteGeometrie returns flat surfaces and a measured area for spatial elements, filled
 * regions and walls. The VolumeGeometrie overloads turn a wall, a spatial element or a set of
 * faces into extrusions, and the spatial-element overload also reports a volume. KozijnAlsXML
 * builds the hole polygon and the frame quadrilaterals of a hosted family instance and reads its
 * glass faces from the opened family document. It writes all of these into an XmlDocument.
 * GeefRichtingPuntenVanKozijn returns the two end points of a kozijn's width, placed inside its
 * host wall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolbeDex;
using DhGeometrie;
using System.Xml;
using ZenneZo;

namespace DhRevitDBBCommon
{
    /// <summary>
    /// Stateless helpers; every method works only on its arguments and the Revit document they
    /// reach, so they can be called in any order.
    /// </summary>
    public static class DhRvRevitToDhg
    {
        /// <summary>
        /// Chooses a branch by element type and always sets GemetenWaarde in mm2 before returning.
        /// AddedPoints is filled only by the FilledRegion branch and is appended to, not cleared.
        /// </summary>
        public static IEnumerable<DhGe2DElement> OppervlakteGeometrie(Element element, List<XYZ> AddedPoints, ref double GemetenWaarde)
        {
            if (element is SpatialElement)
            {
                var r = element as SpatialElement;
                GemetenWaarde = r.Area * 92903.04; // feet2 naar mm2
                // Default boundary options are used here, unlike the volume overload, which
                // switches Area elements to the centre line.
                var boundarySegments = r.GetBoundarySegments(new SpatialElementBoundaryOptions());
                // One flat surface per boundary loop, with vertices taken from each segment's
                // start point; the end point is skipped because it repeats the next segment's
                // start.
                var geoPolylijnen = boundarySegments.Select(segments => new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(segments.Select(segment => RevitVersieOndersteuning.getEndpoint(segment.GetCurve(), RevitVersieOndersteuning.Eindpunt.kStartpunt).NaarPunt())))));
                return geoPolylijnen;
            }
            else if (element is FilledRegion)
            {
                XYZ point = null;
                // Only the first boundary loop (curveLoop[0]) is turned into points; further loops
                // are ignored for both area and geometry.
                var curveLoop = (element as FilledRegion).GetBoundaries();
                foreach (Curve line in curveLoop[0])
                {
                    if (line is Line)
                    {
                        // A straight line contributes just its start point; its end is the next
                        // curve's start in the closed loop.
                        point = RevitVersieOndersteuning.getEndpoint(line, RevitVersieOndersteuning.Eindpunt.kStartpunt);
                        AddedPoints.Add(point);
                    }
                    else
                    {
                        // Curved edges are tessellated. The loop stops one short so the last
                        // tessellated point, the curve's end and thus the next curve's start, is
                        // not added twice.
                        var points = line.Tessellate();
                        for (int i = 0; i < points.Count - 1; i++)
                        {
                            point = points[i];
                            AddedPoints.Add(point);
                        }
                    }
                }
                // The polygon is built from the whole AddedPoints list, so points already in the
                // caller's list become part of this surface.
                var oppervlakGeo = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(AddedPoints.Select(pnt => pnt.NaarPunt())));
                // Area comes from the built polygon, not from Revit, and is scaled with the same
                // factor as the spatial-element branch.
                GemetenWaarde = oppervlakGeo.Oppervlakte() * 92903.04;
                // Yields one element per boundary loop, each holding the same single surface
                // oppervlakGeo.
                var geoPolylijnen = (element as FilledRegion).GetBoundaries().Select(segments => new DhGe2DElement(oppervlakGeo)).ToList();

                return geoPolylijnen;
            }
            else
            {
                // Anything that is neither a SpatialElement nor a FilledRegion is treated as a
                // Wall here; the caller must pass a wall, since the cast gives null for other
                // types.
                var wall = (element as Wall); // n.b. geen floor meer - geen straten opnemen

                // Uses the wall's "Area" parameter looked up by name, in square feet, converted to
                // mm2 with the same factor.
                GemetenWaarde = wall.LookupParameter("Area").AsDouble() * 92903.04; // ontzettend vies, maar wel correct
                // Each Solid in the wall geometry yields one surface built from its largest face.
                var retv = wall.get_Geometry(new Options()).OfType<Solid>().Select(solid =>
                {
                    // Picks the face with the greatest area; when two faces tie, the one with more
                    // edge loops wins, so a face with openings beats its plain twin.
                    var grootsteVlak = solid.Faces.Cast<Face>().OrderByDescending(face => face.Area).ThenByDescending(face => face.EdgeLoops.Size).First();
                    var faces = grootsteVlak.EdgeLoops.Cast<EdgeArray>();
                    // Every edge loop of that face becomes a polygon of edge start points. Sorting
                    // by area puts the outer boundary first and the openings after it.
                    var polys = faces.Select(edgeloop => new DhGePolygoon(edgeloop.Cast<Edge>().Select(edge => RevitVersieOndersteuning.getEndpoint(edge.AsCurveFollowingFace(grootsteVlak), RevitVersieOndersteuning.Eindpunt.kStartpunt).NaarPunt())))
                        .OrderByDescending(poly => poly.Oppervlakte())
                        .ToList();
                    // The largest polygon forms the outline; each smaller loop is added as a hole
                    // below.
                    var gevel = new DhGeOppervlak(new DhGeBasisVlakPlat(), polys.First());
                    foreach (var gat in polys.Skip(1))
                    {
                        gevel.Gaten.Add(gat);
                    }
                    return new DhGe2DElement(gevel);
                });

                // ToList runs the lazy Select now, while the wall geometry is still available.
                return retv.ToList();
            }
        }

        /// <summary>
        /// Geef alle geometrie van deze  muur
        /// </summary>
        /// <param name="muur"></param>
        /// <returns>Geometrische info</returns>
        public static IEnumerable<DhGe3DExtrusie> VolumeGeometrie(Wall muur)
        {
            // A null wall yields an empty list; otherwise the list always holds exactly one
            // extrusion.
            var returnlist = new List<DhGe3DExtrusie>();
            if (muur == null) return returnlist;
            // Fallback height when the wall has no WALL_USER_HEIGHT_PARAM parameter; the parameter
            // value is scaled by Utils.Feet.
            var hoogte = 2500d; // test/start
            var height = muur.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
            if (height != null)
            {
                hoogte = height.AsDouble()*Utils.Feet;
            }
            // Assumes a curve-based location; the wall's location line is its centre line.
            var wallCurve = (muur.Location as LocationCurve).Curve;

            double wallWidth = muur.Width;
            var junkPnts = new List<XYZ>();

            // Offsetting the centre line by half the width, once with the Z axis and once against
            // it as reference normal, gives the two wall faces. For a width of 0.5 both lie 0.25
            // from the centre.
            Curve curveOffset = wallCurve.CreateOffset(wallWidth / 2, XYZ.BasisZ);
            Curve curveOffsetOtherSide = wallCurve.CreateOffset(wallWidth / 2, -XYZ.BasisZ);

            // The four end points form a closed footprint: along one face, then back along the
            // other face.
            var pnts = new DhGePunten();
            pnts.Add(curveOffset.GetEndPoint(0).NaarPunt()); // links onder
            pnts.Add(curveOffset.GetEndPoint(1).NaarPunt()); // links boven
            pnts.Add(curveOffsetOtherSide.GetEndPoint(1).NaarPunt()); // rechts boven
            pnts.Add(curveOffsetOtherSide.GetEndPoint(0).NaarPunt()); // rechts onder
            // The footprint is moved down by the Z of its first point so it lies in z = 0; that
            // height is restored through the extrusion line below.
            var homingZ = pnts.First().z;
            var tran = new DhGeTransformatie(new DhGePunt(0, 0, -homingZ));
            pnts.Transformeer(tran); // naar 0,0,0

            var tekenVlak = new DhGeRichting(0, 0, 1);
            // The extrusion segment starts at the original base height homingZ and runs up along Z
            // by hoogte.
            var extrusie = new DhGeLijnSegment(new DhGePunt(0, 0, homingZ), DhGeRichting.ZAs()*hoogte);
            var ruw3dHandvat = new DhGe3DExtrusie(
                new DhGeOppervlak(new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, 0)), new DhGePolygoon(pnts)),
                new DhGePunt(0, 0, 0), extrusie,
                new DhGeRichting(1, 0, 0));
            returnlist.Add(ruw3dHandvat);
            return returnlist;
        }

        /// <summary>
        /// Geef alle geometrie van deze ruimte, maak ook prisma's van gewanden die een ruimte vormen
        /// </summary>
        /// <param name="element"></param>
        /// <returns>Geometrische info</returns>
        public static List<DhGe3DExtrusie> VolumeGeometrie(SpatialElement element, ref double GemetenWaarde, double ingesteldeHoogte = 0)
        {
            // One extrusion is added per boundary loop, so a room with an inner loop gives several
            // prisms.
            var returnlist = new List<DhGe3DExtrusie>();
            double hoogte = 0;
            SpatialElementBoundaryOptions boundaryOptions;
            // The height depends on type: a Room uses its unbounded height; an Area uses
            // ingesteldeHoogte when it is above 0, else ROOM_HEIGHT; any other spatial element
            // keeps height 0.
            if (element is Autodesk.Revit.DB.Architecture.Room)
                hoogte = (element as Autodesk.Revit.DB.Architecture.Room).UnboundedHeight; // voor kamers

            else if (element is Area)
            {
                if (ingesteldeHoogte > 0)
                {
                    hoogte = ingesteldeHoogte;
                }
                else
                {
                    var height = element.get_Parameter(BuiltInParameter.ROOM_HEIGHT);
                    if (height != null)
                    {
                        hoogte = height.AsDouble();
                    }
                }
            }
            // Measured volume is area times height in geometry units; with height 0 it becomes 0.
            GemetenWaarde = element.Area.ToGeoAreaUnits() * hoogte.ToGeoLenUnits();
            boundaryOptions = new SpatialElementBoundaryOptions();
            // Only for Area elements are the boundaries taken on the centre line of the bounding
            // elements; rooms use the default boundary location.
            if (element is Area)
                boundaryOptions.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center; // bordsegmenten hartlijn

            var boundarySegments = element.GetBoundarySegments(boundaryOptions);
            foreach (var segments in boundarySegments)
            {
                var p = RevitVersieOndersteuning.getEndpoint(segments.First().GetCurve(), RevitVersieOndersteuning.Eindpunt.kStartpunt).NaarPunt();
                // The loop's polygon uses segment start points, as in OppervlakteGeometrie, and
                // every loop is extruded by the same height.
                var g = new DhGeOppervlak(new DhGePolygoon(segments.Select(segment => RevitVersieOndersteuning.getEndpoint(segment.GetCurve(), RevitVersieOndersteuning.Eindpunt.kStartpunt).NaarPunt())));
                var p2 = new DhGePunt(0, 0, 0);
                // The extrusion vector is purely vertical, with length equal to the height
                // converted to geometry units.
                var extrusieVector = new DhGeLijnSegment(new DhGeRichting(0, 0, hoogte.ToGeoLenUnits()));
                var flats = new DhGeRichting(1, 0, 0);
                var prism = new DhGe3DExtrusie(g, p2, extrusieVector, flats);
                returnlist.Add(prism);
            }

            return returnlist;
        }

        /// <summary>
        /// Sommige Exterieur-Interieurruimten (vloeren dus) hebben geen volume.
        /// </summary>
        /// <param name="faces"></param>
        /// <param name="Volume"></param>
        /// <returns></returns>
        public static List<DhGe3DExtrusie> VolumeGeometrie(List<FaceArray> faces, double Volume)
        {
            var returnlist = new List<DhGe3DExtrusie>();
            DhGe3DExtrusie GeoFloor = null;
            double MaxArea = 0;
            // Large starting value so the first loop with an area equal to MaxArea (0 at the
            // start) still passes the lower-Z test below.
            double MaxMinZ = 9.9e6;
            // vind grootste buitenomtrek van vloer...

            foreach (var f in faces)
            {
                var fSize = f.Size;
                if (fSize > 0)
                {
                    for (int i = 0; i < fSize; i++)
                    {
                        var plane = f[i];
                        var planes = plane.EdgeLoops;
                        foreach (EdgeArray edgeloop in planes)
                        {
                            var pnts = new DhGePunten();
                            DhGePunt lastPnt = null;
                            // Edges that come back null are skipped; the others add their start
                            // point in loop order.
                            for (int k = edgeloop.Size, n = 0; n < k; n++)
                            {
                                var edge = edgeloop[n];
                                if (edge != null)
                                {
                                    var endPnt = RevitVersieOndersteuning.getEndpoint(edge.AsCurveFollowingFace(plane), RevitVersieOndersteuning.Eindpunt.kStartpunt).NaarPunt();
                                    if (lastPnt == null) lastPnt = endPnt;
                                    pnts.Add(endPnt);
                                }
                            }
                            if (pnts.Count > 0)
                            {
                                var poly = new DhGePolygoon(pnts);
                                try
                                {
                                    // Building the surface can throw on a degenerate polygon; the
                                    // catch below skips that loop and keeps the best candidate so
                                    // far.
                                    var oppervlak = new DhGeOppervlak(poly);
                                    double z = 0;
                                    var currentMax = oppervlak.Buitenkant.Oppervlakte();
                                    // A loop is kept only if its area is larger, or equal with a
                                    // lower minimum Z. Otherwise break leaves this face's edge
                                    // loops and moves on to the next face.
                                    if (currentMax <= MaxArea)
                                    {
                                        if (currentMax != MaxArea || oppervlak.BoundingBox.ZMin >= MaxMinZ)
                                        {
                                            break;
                                        }
                                    }

                                    MaxArea = currentMax;

                                    // Thickness is the given volume spread over the chosen area;
                                    // for example Volume 6 and area 20 give z = 0.3. With Volume 0
                                    // it stays 0.
                                    if (Volume > 0 && MaxArea > 0)
                                    {
                                        z = Volume / MaxArea;
                                    }
                                    var oppVlakNormal = new DhGeRichting(1, 0, 0);
                                    var oppVlakNormalRal = new DhGeRichting(0, 0, 1);
                                    var revitPlanarFace = plane as PlanarFace;
                                    // For a planar face the extrusion runs against its normal,
                                    // into the material; any other face keeps the upward default.
                                    if(revitPlanarFace != null)
                                    {
                                        oppVlakNormalRal = new DhGeRichting(-revitPlanarFace.FaceNormal.X, -revitPlanarFace.FaceNormal.Y, -revitPlanarFace.FaceNormal.Z);
                                    }
                                    var p = new DhGePunt(0, 0, 0);
                                    var extrusieVector = new DhGeLijnSegment(oppVlakNormalRal * z);
                                    GeoFloor = new DhGe3DExtrusie(oppervlak, p, extrusieVector, oppVlakNormal);

                                    // Stores this loop's lowest Z for the tie test on later loops
                                    // with the same area.
                                    MaxMinZ = oppervlak.BoundingBox.ZMin;
                                }
                                catch (Exception e)
                                {
                                    var x = e.Message;
                                }
                            }
                        }
                    }
                }
            }
            if (GeoFloor != null)
            {
                returnlist.Add(GeoFloor);
            }
            return returnlist;
        }

        /// <summary>
        /// Genereer kozijninformatie als XML
        /// </summary>
        /// <param name="Doc">ProjectDocument waarvan kozijn deel uitmaakt</param>
        /// <param name="kozijn">Het kozijn zelf</param>
        /// <returns></returns>
        public static XmlDocument KozijnAlsXML(Document Doc, FamilyInstance kozijn, out DhGePolygoon GatPoly)
        {
            // Stays null when there is no wall host or projection fails; the instance's own origin
            // is then used.
            XYZ wallPoint = null;

            // Default sill value, used only when the instance has no "Default Sill Height"
            // parameter.
            double sillHeight = 800 / Utils.Feet;
            FamilySymbol kozijnBasis = kozijn.Symbol;
            // Width, height and rebate depth come from the type and fall back to 0 when missing;
            // with depth 0 the inner rectangle equals the outer one.
            double KozijnHeight = kozijnBasis.LookupParameter("Height") != null ? kozijnBasis.LookupParameter("Height").AsDouble() : 0;
            double KozijnWidth = kozijnBasis.LookupParameter("Width") != null ? kozijnBasis.LookupParameter("Width").AsDouble() : 0;
            double KozijnNegg = Utils.BCBLookupParameter(kozijnBasis, "NL_31_sponning_diepte") != null ? Utils.BCBLookupParameter(kozijnBasis, "NL_31_sponning_diepte").AsDouble() : 0;
            double DKOZIJNBASIS_HOOGTEONDERLATEPARAM = kozijn.LookupParameter("Sill Height") != null ? kozijn.LookupParameter("Sill Height").AsDouble() : 0;
            double DKOZIJN_DEFAULT__SILLHEIGHT_HOOGTEPARAM = kozijn.LookupParameter("Default Sill Height") != null ? kozijn.LookupParameter("Default Sill Height").AsDouble() : sillHeight;
            var transform = kozijn.GetTransform();
            if (kozijn.Host != null && kozijn.Host is Wall)
            {
                // Projects the instance origin onto the first interior side face of the host wall,
                // so the frame lies in that wall face.
                var wallFace = HostObjectUtils.GetSideFaces(kozijn.Host as Wall, ShellLayerType.Interior);
                var wall = Doc.GetElement(wallFace[0]);
                var referencePoint = wall.GetGeometryObjectFromReference(wallFace[0]) as Face;
                var location = kozijn.Location;
                try
                {
                    // A failed or null projection is swallowed and leaves wallPoint null.
                    var result = referencePoint.Project(transform.Origin);
                    if (result != null)
                    {
                        wallPoint = result.XYZPoint;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Opens and closes the family document to collect the glass polygons, so this call
            // needs a family that can be edited.
            var geo = geefAlleGlasVlakPolylijnenKozijn(kozijn);
            var RvBBXYZ = kozijn.Symbol.GetBounds();
            var RvArea = kozijn.Symbol.get_Parameter("oppervlak (m2)");
            var area = 0d;
            if (RvArea != null)
                area = RvArea.AsDouble();

            var RvPerimeter = kozijn.Symbol.get_Parameter("omtrek (m)");
            var Perimeter = 0d;
            if (RvPerimeter != null)
                Perimeter = RvPerimeter.AsDouble();

            // The outer rectangle lies in the local XZ plane (y = 0). It starts at the type's
            // bounding-box minimum X and runs the type width to the right and its height upward.
            var xl = RvBBXYZ.Min.X; // om buitenkadergevel te maken
            var pl = new XYZ[4]
            {
                new XYZ(xl, 0, 0),
                new XYZ(xl, 0, KozijnHeight), // links onder, links boven, rechts boven, rechts onder
                new XYZ(xl + KozijnWidth, 0, KozijnHeight),
                new XYZ(xl + KozijnWidth, 0, 0),
            };
            // The inner rectangle is inset by the rebate depth on all four sides. For example,
            // with width 1000, height 1500 and depth 50, it runs from x xl + 50 to xl + 950 and
            // from z 50 to 1450.
            var ph = new XYZ[4]
            {
                new XYZ(xl + KozijnNegg, 0, KozijnNegg), new XYZ(xl + KozijnNegg, 0, KozijnHeight - KozijnNegg),
                new XYZ(xl + KozijnWidth - KozijnNegg, 0, KozijnHeight - KozijnNegg), new XYZ(xl + KozijnWidth - KozijnNegg, 0, KozijnNegg),
            }; // correctie voor glas in sponning

            if (wallPoint != null)
            {
                // The local frame is moved onto the projected wall point and then raised by the
                // default sill height, before local points are mapped to the model with OfPoint.
                transform.Origin = wallPoint;
            }
            transform.Origin += new XYZ(0, 0, DKOZIJN_DEFAULT__SILLHEIGHT_HOOGTEPARAM);

            var pnts = new DhGePunt[4] { transform.OfPoint(pl[0]).NaarPunt(), transform.OfPoint(pl[1]).NaarPunt(), transform.OfPoint(pl[2]).NaarPunt(), transform.OfPoint(pl[3]).NaarPunt() };
            var pntsHoog = new DhGePunt[4] { transform.OfPoint(ph[0]).NaarPunt(), transform.OfPoint(ph[1]).NaarPunt(), transform.OfPoint(ph[2]).NaarPunt(), transform.OfPoint(ph[3]).NaarPunt() };
            // GatPoly is the outer rectangle in model coordinates; the caller gets it through the
            // out parameter and it is also written as the "Gat" part.
            GatPoly = new DhGePolygoon(pnts);
            var gatPolyHoog = new DhGePolygoon(pntsHoog);
            // Each frame profile is the quadrilateral between one side of the outer rectangle and
            // the matching side of the inner one. For example, the left profile runs outer
            // bottom-left, outer top-left, inner top-left, inner bottom-left.
            var vormLinks = new DhGePolygoon(new[] { pnts[0], pnts[1], pntsHoog[1], pntsHoog[0] });
            var vormBovenkant = new DhGePolygoon(new[] { pnts[1], pnts[2], pntsHoog[2], pntsHoog[1] });
            var vormRechts = new DhGePolygoon(new[] { pnts[2], pnts[3], pntsHoog[3], pntsHoog[2] });
            var vormOnder = new DhGePolygoon(new[] { pnts[3], pnts[0], pntsHoog[0], pntsHoog[3] });
            // Wraps one polygon as a single flat surface in a DhGeInhoud; the second helper does
            // the same for each polygon in a collection.
            Func<DhGePolygoon, DhGeInhoud> maakKozijnOnderdeel = poly => new DhGeInhoud() { Container = { Model2D5 = { new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), poly)) } } };
            Func<DhGePolygonen, DhGeInhoud> maakKozijnOnderdelen = polygonen =>
            {
                var r = new DhGeInhoud();
                foreach (var polygoon in polygonen)
                {
                    r.Container.Model2D5.Add(new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), polygoon)));
                }
                return r;
            };

            var kozijnXML = new XmlDocument();
            var kozijnEl = kozijnXML.CreateElement("Kozijn");
            kozijnXML.AppendChild(kozijnEl);
            var merk = kozijnXML.CreateElement("Merk");
            merk.InnerText = kozijn.Name;
            kozijnEl.AppendChild(merk);
            var omsch = kozijnXML.CreateElement("Omschrijving");
            omsch.InnerText = kozijnBasis.Family.Name;
            kozijnEl.AppendChild(omsch);
            // Parts are written in a fixed order: hole, fixed glass, top, bottom, then two side
            // parts with the same type name for left and right.
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Gat", kozijn.Name, maakKozijnOnderdeel(GatPoly)));
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Vast glas", kozijn.Name, maakKozijnOnderdelen(geo)));
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Kaderprofiel bovenkant", kozijn.Name, maakKozijnOnderdeel(vormBovenkant)));
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Kaderprofiel onderkant", kozijn.Name, maakKozijnOnderdeel(vormOnder)));
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Kaderprofiel zijkant", kozijn.Name, maakKozijnOnderdeel(vormLinks)));
            kozijnEl.AppendChild(KozijnOnderdeel(kozijnXML, "Kaderprofiel zijkant", kozijn.Name, maakKozijnOnderdeel(vormRechts)));

            return kozijnXML;
        }

        /// <summary>
        /// Opens the family of the instance as a document, collects a polygon for each glass face
        /// found, then recurses into nested family instances in it. It closes the document without
        /// saving before returning.
        /// </summary>
        private static DhGePolygonen geefAlleGlasVlakPolylijnenKozijn(FamilyInstance kozijn, bool genest = false)
        {
            var returnlist = new DhGePolygonen();
            var normalen = new List<XYZ>();
            var doc = kozijn.Symbol.Family.Document.EditFamily(kozijn.Symbol.Family);
            var freeFormList = Utils.GetElementsOfType(doc, typeof(FreeFormElement));
            foreach (FreeFormElement freeFormElement in freeFormList)
            {
                Face maxFace = null;
                var maxArea = 0.0;
                Material material = null;
                // Only solid free-form elements are examined. Their material comes from
                // MATERIAL_ID_PARAM, or else from their category.
                if (freeFormElement.IsSolid)
                {
                    var materialIdParam = freeFormElement.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                    if (materialIdParam != null)
                    {
                        var materialId = materialIdParam.AsElementId();
                        if (materialId != null)
                        {
                            material = doc.GetElement(materialId) as Material;
                        }
                    }
                    if (material == null && freeFormElement.Category != null)
                    {
                        material = freeFormElement.Category.Material;
                    }
                    // The material counts as glass when its upper-cased name contains "GLAS", so
                    // any casing matches.
                    if (material != null && material.Name.ToUpper().Contains("GLAS"))
                    {
                        // Geometry is read as seen in the family view found under the name
                        // "Front".
                        var view = Utils.findElement(doc, typeof(View), "Front") as View;
                        var device = freeFormElement as FreeFormElement;
                        var opts = new Options { ComputeReferences = false, View = view };
                        var geoElem = device.get_Geometry(opts);
                        foreach (var geoObject in geoElem)
                        {
                            if (geoObject is Solid)
                            {
                                var geometryObjectFaces = (geoObject as Solid).Faces;
                                maxArea = 0;
                                maxFace = null;

                                // pak het grootste vlak als laatste
                                foreach (Face f in geometryObjectFaces)
                                {
                                    if (f.Area > maxArea)
                                    {
                                        maxArea = f.Area;
                                        maxFace = f;
                                    }
                                }

                                if (maxFace != null) // we hebben een vlak van het glas
                                {
                                    var bb = maxFace.GetBoundingBox();
                                    // The UV centre of the face's bounding box gives a sample
                                    // point and normal.
                                    var uv = (bb.Min + bb.Max) / 2.0;
                                    var midpoint = maxFace.Evaluate(uv);
                                    // Y is zeroed before comparing, so two glass faces at the same
                                    // X and Z but different depths, such as both sides of one
                                    // pane, are taken only once.
                                    midpoint = new XYZ(midpoint.X, 0.0, midpoint.Z);
                                    XYZ normal = maxFace.ComputeNormal(uv);
                                    var normal2 = new DhGeRichting(normal.X, normal.Y, normal.Z);
                                    {
                                        var normalExists = normalen.FirstOrDefault(c => c.IsAlmostEqualTo(midpoint));
                                        if (normalExists == null)
                                        {
                                            normalen.Add(midpoint);
                                            var edgeloop = maxFace.EdgeLoops[0];
                                            var pl = new DhGePolygoon();
                                            foreach (Edge ed in edgeloop)
                                            {
                                                // The polygon stops at the first edge that
                                                // CreateSegment cannot convert, so the polygon may
                                                // be left open.
                                                var seg = DhGeometrieHelpers.CreateSegment(ed.AsCurveFollowingFace(maxFace));
                                                if (seg is null)
                                                {
                                                    break;
                                                }
                                                pl.Add(seg);
                                            }
                                            // A closed polygon with a negative drawing direction
                                            // is reversed so all glass polygons share one
                                            // orientation.
                                            if (pl.IsGesloten() && pl.Tekenrichting() < 0)
                                            {
                                                pl.DraaiOm();
                                            }
                                            {
                                                var vlakOpp = new DhGeBasisVlakPlat(normal2, new DhGePunt());
                                                // Flattened onto the plane through the origin whose
                                                // normal is the glass face normal.
                                                pl = pl.Projecteer(vlakOpp);
                                                {
                                                    // Offsets by 15 along and against the normal and
                                                    // keeps whichever result has the smaller area,
                                                    // giving one polygon per glass face.
                                                    var polylijnLinks = pl.MaakOffset(normal2, 15.0);
                                                    var polylijnRechts = pl.MaakOffset(-normal2, 15.0);
                                                    {
                                                        var polyLo = new DhGePolygoon(polylijnLinks);
                                                        {
                                                            var polyRe = new DhGePolygoon(polylijnRechts);
                                                            if (polyLo.Oppervlakte() < polyRe.Oppervlakte())
                                                            {
                                                                returnlist.Add(polyLo);
                                                            }
                                                            else
                                                            {
                                                                returnlist.Add(polyRe);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Nested family instances inside the opened family are handled by the same routine,
            // and their polygons are appended after this level's.
            var nestedFamilies = Utils.GetElementsOfType(doc, typeof(FamilyInstance));
            foreach (var family in nestedFamilies)
            {
                var subresults = geefAlleGlasVlakPolylijnenKozijn((FamilyInstance)family, true);
                if (subresults.Count > 0)
                    returnlist.AddRange(subresults);
            }
            // Closes the family document without saving; it is closed only after the nested calls
            // have returned.
            doc.Close(false);
            return returnlist;
        }

        /// <summary>
        /// Builds one Kozijnonderdeel element with type, description and geometry; the geometry is
        /// serialised by the DhGeInhoud itself.
        /// </summary>
        private static XmlElement KozijnOnderdeel(XmlDocument doc, string type, string omschrijving, DhGeInhoud inhoud)
        {
            var element = doc.CreateElement("Kozijnonderdeel");
            var typeEl = doc.CreateElement("Type");
            typeEl.InnerText = type;
            element.AppendChild(typeEl);
            var omschrijvingEl = doc.CreateElement("Omschrijving");
            omschrijvingEl.InnerText = omschrijving;
            element.AppendChild(omschrijvingEl);
            var geometryEl = doc.CreateElement("Geometrie");
            inhoud.XmlWrite(geometryEl);
            element.AppendChild(geometryEl);
            // Adds the nine property elements with no content, always in this order.
            foreach (var naam in new[] { "ZTA-waarde", "U-waarde", "VentCap", "GeluidIso-h63", "GeluidIso-h125", "GeluidIso-h250", "GeluidIso-h500", "GeluidIso-h1000", "GeluidIso-h2000" })
            {
                element.AppendChild(doc.CreateElement(naam));
            }

            return element;
        }

        /// <summary>
        /// Returns two points, or none when the host is not a Wall. In that case wanddikte stays 0.
        /// </summary>
        public static DhGePunten GeefRichtingPuntenVanKozijn(Document Doc, FamilyInstance kozijn, out double wanddikte)
        {
            XYZ point = null;
            // The starting sill value depends on whether the category is the built-in Windows category.
            var MagischeConstanteUitTest = 2.6246719160104988;
            if (!kozijn.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
            {
                MagischeConstanteUitTest = -0.11482939632545931;
            }
            double sillHeight = MagischeConstanteUitTest;
            FamilySymbol kozijnBasis = kozijn.Symbol;
            double KozijnHeight = kozijnBasis.LookupParameter("Height") != null ? kozijnBasis.LookupParameter("Height").AsDouble() : 0;
            double KozijnWidth = kozijnBasis.LookupParameter("Width") != null ? kozijnBasis.LookupParameter("Width").AsDouble() : 0;
            // With no "Sill Height" parameter, the category-dependent starting value above is
            // used.
            double DKOZIJNBASIS_HOOGTEONDERLATEPARAM = kozijn.LookupParameter("Sill Height") != null ? kozijn.LookupParameter("Sill Height").AsDouble() : sillHeight;
            wanddikte = 0;
            var result = new DhGePunten();
            DhGeRichting kozrichting = new DhGeRichting();
            var transform = kozijn.GetTransform();
            if (kozijn.Host != null && kozijn.Host is Wall)
            {
                var wall = kozijn.Host as Wall;
                var wallCurve = wall.Location as LocationCurve;
                // Reports the wall thickness converted by Utils.FToM; the rest of the method keeps
                // working in Revit internal units.
                wanddikte = Utils.FToM(wall.Width);
                var endPoint1 = RevitVersieOndersteuning.getEndpoint(wallCurve.Curve, RevitVersieOndersteuning.Eindpunt.kStartpunt);
                var endPoint2 = RevitVersieOndersteuning.getEndpoint(wallCurve.Curve, RevitVersieOndersteuning.Eindpunt.kEindpunt);
                var level = Doc.GetElement(kozijn.LevelId) as Autodesk.Revit.DB.Level;
                if (level != null)
                {
                    // The sill height is relative to the instance's level, so that level's
                    // elevation is added to get an absolute Z.
                    DKOZIJNBASIS_HOOGTEONDERLATEPARAM += level.Elevation;
                }
                // The origin keeps its X and Y, but its Z is replaced by the absolute sill height
                // whatever it was before.
                transform.Origin = new XYZ(transform.Origin.X, transform.Origin.Y, DKOZIJNBASIS_HOOGTEONDERLATEPARAM);

                // parameter die de negge waarde weergeeft
                var negge = 0.0;
                var negNaderhand = Utils.BCBLookupParameter(kozijn, "Negge");
                if (negNaderhand != null)
                {
                    negge = negNaderhand.AsDouble();
                }

                var mijnRichting = kozijn.FacingOrientation;
                // Moves half the wall thickness plus the "Negge" value against the facing
                // orientation, from the wall centre towards the side opposite the facing side.
                var dikteMuur = wall.Width * 0.5 + negge;
                var negRichting = mijnRichting * -dikteMuur;
                transform.Origin = transform.Origin + negRichting; // naar binnen
                point = transform.Origin;
                // The instance's local X axis runs along its width. The start point lies half a
                // width before the shifted origin, and point2 a full width after that.
                var intervaaltje = (transform.BasisX);
                point -= intervaaltje * (KozijnWidth * 0.5);
                var point2 = point + intervaaltje * KozijnWidth;
                // The far end is added first, then the near end. For example, origin X 10, width 3
                // and BasisX (1,0,0) give X 11.5 then 8.5.
                result.Add(point2.NaarPunt());
                result.Add(point.NaarPunt());
            }

            return result;
        }
    }
}
