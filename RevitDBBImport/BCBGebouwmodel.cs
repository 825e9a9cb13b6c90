/*
 * Builds a building-model message from a Revit document and sends it. It first creates a fixed
 * chain of four grouping objects. It then turns each room with positive area, and the walls,
 * floors, roofs and family instances whose bounding boxes overlap that room, into model objects
 * that carry a WUID, a name and XML geometry. MaakModelObject converts one element through
 * GeefGeometrieString and caches the result per element id, so an element shared by several rooms
 * keeps its numbers and enters the message once. Every object takes its Nummer from the shared
 * counter mTeller, and HoortBij links refer to those numbers. Extrusions made along the way are
 * also collected in testgeom, which is written to a local file just before the message is sent.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using DhBerichtenService;
using IDhBerichtenService;
using DhGeometrie;
using SolbeDex;
using ZenneZo;
using DhRevitDBBCommon;
using AlroVik;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml;

namespace RevitDBBImport
{
    public class BCBGebouwmodel
    {
        /// <summary>
        /// Cache from element id value to the model objects made for that element. An entry is
        /// stored even when its list is empty, so a later call neither regenerates geometry nor
        /// adds a second extrusion to testgeom.
        /// </summary>
        private readonly Dictionary<long, List<IDhModelObject>> mModelobjecten = new Dictionary<long, List<IDhModelObject>>();

        /// <summary>
        /// Geometry model that collects every wall, floor and spatial-element extrusion made in
        /// GeefGeometrieString; it is only written to disk, never sent.
        /// </summary>
        private DhGeGeometrie testgeom;
        /// <summary>
        /// ObjectId of the single drawing style created in the constructor; each collected
        /// extrusion is pointed at it.
        /// </summary>
        private Guid stijlobjectId;
        /// <summary>
        /// Running counter for Nummer. It is never reset, so numbers keep rising across repeated
        /// VerstuurModelBerichtNaarBCB calls on the same instance.
        /// </summary>
        private int mTeller;

        /// <summary>
        /// Gives testgeom one drawing style with silver solid faces and a black solid line, both
        /// with a DhGeSchaalSet built from true, and keeps that style's id for later extrusions.
        /// </summary>
        public BCBGebouwmodel()
        {
            testgeom = new DhGeGeometrie();
            DhGeVlakMassief vlakStijl = new DhGeVlakMassief(System.Drawing.Color.Silver, new DhGeSchaalSet(true));
            DhGeTekenStijl stijl = new DhGeTekenStijl();
            stijl.VlakStijl.Add(vlakStijl);
            DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl schaalLijnStijl = new DhGeSchaalLijnStijl(System.Drawing.Color.Black, new DhGeSchaalSet(true));
            schaalLijnStijl.LijnType = DashStyle.Solid;
            lijnStijl.Add(schaalLijnStijl);
            stijl.LijnStijl = lijnStijl;
            testgeom.AfbeeldDefinities.Add(stijl);
            stijlobjectId = stijl.ObjectId;
        }

        /// <summary>
        /// Builds the whole message in one pass: grouping objects first, then rooms with their
        /// overlapping elements, then the local geometry file, and finally the send.
        /// </summary>
        public void VerstuurModelBerichtNaarBCB(Document HuidigDocument)
        {
            DhBerichtModelNaarDBB berichtGebouwWUID = new DhBerichtModelNaarDBB();

            DhModelObjectSpecifiek woningObject = new DhModelObjectSpecifiek { BouwObjectType = "Ruimtegroep" };
            woningObject.VoegToeDeelObject("Soort", "bouwwerk");
            woningObject.VoegToeDeelObject("Soort type", "woning");
            woningObject.VoegToeDeelObject("Opbouw", "woonfuncties niet gelegen in een woongebouw");
            woningObject.VoegToeDeelObject("Kenmerk", "");
            woningObject.Eigenschappen.Add("naam", "woning");
            woningObject.Nummer = mTeller++;

            // VoegToeHoortBij(mTeller) runs after the post-increment, so it names the number the
            // next object will get. Starting from 0: woning is 0 and points to 1, the area object
            // is 1 and points to 2, woonfunctie is 2 and points to 3, and restgebied is 3.
            woningObject.VoegToeHoortBij(mTeller);
            berichtGebouwWUID.VoegObjectToe(woningObject);

            DhModelObjectSpecifiek oppAreaObject = new DhModelObjectSpecifiek
            {
                Nummer = mTeller++,
                BouwObjectType = "Ruimtegroep"
            };
            oppAreaObject.VoegToeDeelObject("Soort", "oppervlakte NEN 2580");
            oppAreaObject.VoegToeDeelObject("Soort type", "gebruiksoppervlakte NEN 2580");
            oppAreaObject.VoegToeDeelObject("Opbouw", "");
            oppAreaObject.VoegToeDeelObject("Kenmerk", "");
            oppAreaObject.VoegToeEigenschapen("naam", "gebruiksoppervlakte");
            oppAreaObject.VoegToeHoortBij(mTeller);
            berichtGebouwWUID.VoegObjectToe(oppAreaObject);

            DhModelObjectSpecifiek woonFunctieObject = new DhModelObjectSpecifiek
            {
                Nummer = mTeller++,
                BouwObjectType = string.Empty
            };
            woonFunctieObject.VoegToeEigenschapen("wuid", "AgAAAD49twABAAAAOWMAAASeJgAAh5QAAKqgAADtpQAAAAA)");
            woonFunctieObject.VoegToeEigenschapen("naam", "woonfunctie");
            woonFunctieObject.VoegToeHoortBij(mTeller);
            berichtGebouwWUID.VoegObjectToe(woonFunctieObject);

            DhModelObjectSpecifiek restAreaObject = new DhModelObjectSpecifiek
            {
                Nummer = mTeller++,
                BouwObjectType = string.Empty
            };
            restAreaObject.VoegToeEigenschapen("wuid", "AgAAAP7CUgABAAAA-QgBAASBCQEA5A0BAFiYAAD3zwAAAAA)");
            restAreaObject.VoegToeEigenschapen("naam", "restgebied");
            // restgebied gets no HoortBij here; its links are added per room in the loop below.
            berichtGebouwWUID.VoegObjectToe(restAreaObject);

            //modelobjecten voor de areas
            GeefAreaModelobjecten(HuidigDocument);

            //ophalen rooms
            foreach (Room room in GeefRooms(HuidigDocument))
            {
                // For a room, MaakModelObject yields one object per geometry string, and the
                // spatial-element branch produces at most one string, so First takes that object.
                var roomModelObject = (MaakModelObject(room, HuidigDocument)).First();

                // restgebied is linked to every room in turn.
                restAreaObject.VoegToeHoortBij(roomModelObject.Nummer);
                berichtGebouwWUID.VoegObjectToe(roomModelObject);

                //ophalen elementen binnen het bereik van de room
                foreach (var element in GeefElementenInOfAanRoom(room))
                {
                    // Because MaakModelObject is cached, an element overlapping several rooms
                    // returns the same objects with the same numbers each time.
                    foreach (var roomModelObjectElement in MaakModelObject(element, HuidigDocument))
                    {
                        // Walls, floors, roofs, doors and windows are not linked to the room
                        // directly. A new rekenconstructie object sits between them: it is linked
                        // to the element, and the room is linked to it. One is made per room and
                        // per element object, so a wall between two rooms gets two.
                        if (element is Wall || element is Floor || element is RoofBase ||
                            element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)) ||
                            element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                        {
                            DhModelObjectSpecifiek rekenConstructieObject = new DhModelObjectSpecifiek
                            {
                                BouwObjectType = "Constructie"
                            };
                            rekenConstructieObject.VoegToeDeelObject("Vorm", "");
                            rekenConstructieObject.VoegToeDeelObject("Soort type", "");
                            rekenConstructieObject.VoegToeDeelObject("Soort", "rekenconstructie");
                            rekenConstructieObject.VoegToeDeelObject("Kenmerk", "");
                            rekenConstructieObject.VoegToeEigenschapen("HoortInBuitenRuimte", "ja");
                            rekenConstructieObject.Nummer = mTeller++;
                            rekenConstructieObject.VoegToeHoortBij(roomModelObjectElement.Nummer);
                            roomModelObject.VoegToeHoortBij(rekenConstructieObject.Nummer);
                            berichtGebouwWUID.VoegObjectToe(rekenConstructieObject);
                        }
                        else
                        {
                            // Any other family instance is linked straight to the room.
                            roomModelObject.VoegToeHoortBij(roomModelObjectElement.Nummer);
                        }

                        // Skips an element object that an earlier room already added, so shared
                        // elements appear in the message once.
                        if (!berichtGebouwWUID.Objecten.Contains(roomModelObjectElement)) { berichtGebouwWUID.VoegObjectToe(roomModelObjectElement); }
                    }
                }
            }

            try
            {
                // Runs after all rooms so that testgeom holds every extrusion made in this call,
                // plus those from earlier calls on the same instance.
                testgeom.Write(@"d:\gebModel.dhg");
            }
            catch (Exception)
            {
                // The local geometry file is optional; the message is sent regardless.
            }

            // Sends the assembled message only after every object and link has been added.
            berichtGebouwWUID.Verstuur();
        }

        /// <summary>
        /// Keeps rooms whose ROOM_AREA is greater than 0 within a tolerance of 1e-6, so unplaced or
        /// unenclosed rooms with zero area are left out. The collector filters on SpatialElement
        /// and narrows to Room with LINQ, because the Revit API cannot use Room directly as a class
        /// filter.
        /// </summary>
        private List<Element> GeefRooms(Document HuidigDocument)
        {
            FilteredElementCollector collector = new FilteredElementCollector(HuidigDocument);
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.ROOM_AREA));
            FilterNumericRuleEvaluator evaluator = new FilterNumericGreater();
            ElementParameterFilter filter = new ElementParameterFilter(new FilterDoubleRule(pvp, evaluator, 0, 0.000001));
            return collector.OfClass(typeof(SpatialElement)).WherePasses(filter).OfType<Room>().ToList<Element>();
        }

        /// <summary>
        /// Applies the same positive-area rule as GeefRooms, keeping Area elements instead of
        /// rooms.
        /// </summary>
        private List<Area> GeefAreas(Document HuidigDocument)
        {
            FilteredElementCollector collector = new FilteredElementCollector(HuidigDocument);
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.ROOM_AREA));
            FilterNumericRuleEvaluator evaluator = new FilterNumericGreater();
            ElementParameterFilter filter = new ElementParameterFilter(new FilterDoubleRule(pvp, evaluator, 0, 0.000001));
            return collector.OfClass(typeof(SpatialElement)).WherePasses(filter).OfType<Area>().ToList();
        }

        /// <summary>
        /// Searches the room's axis-aligned model bounding box, so it can return elements near the
        /// room but outside its boundary, for example in the empty corner of an L-shaped room. The
        /// walls around the room overlap the box as well.
        /// </summary>
        private IList<Element> GeefElementenInOfAanRoom(Room room)
        {
            Document doc = room.Document;
            BoundingBoxXYZ bb = room.get_BoundingBox(null);
            Outline outline = new Outline(bb.Min, bb.Max);
            BoundingBoxIntersectsFilter bbfilter = new BoundingBoxIntersectsFilter(outline);
            FilteredElementCollector test = new FilteredElementCollector(doc);
            List<ElementFilter> filters = new List<ElementFilter>
            {
                new ElementClassFilter(typeof(FamilyInstance)),
                new ElementClassFilter(typeof(Wall)),
                new ElementClassFilter(typeof(Floor)),
                new ElementClassFilter(typeof(RoofBase))
            };
            LogicalOrFilter orFilter = new LogicalOrFilter(filters);
            return test.WherePasses(bbfilter).WherePasses(orFilter).ToElements();
        }

        private List<DhModelObjectSpecifiek> GeefAreaModelobjecten(Document huidigDocument)
        {
            var areas = GeefAreas(huidigDocument);
            var opps = new List<DhModelObjectSpecifiek>();
            foreach (Area area in areas)
            {
                continue;
            }
            return opps;
        }

        /// <summary>
        /// Collects every family instance, wall, floor and roof in the document, with no
        /// restriction to a room.
        /// </summary>
        private IList<Element> VerzamelBCBElementen(Document HuidigDocument)
        {
            FilteredElementCollector test = new FilteredElementCollector(HuidigDocument);
            List<ElementFilter> filters = new List<ElementFilter>
            {
                new ElementClassFilter(typeof(FamilyInstance)),
                new ElementClassFilter(typeof(Wall)),
                new ElementClassFilter(typeof(Floor)),
                new ElementClassFilter(typeof(RoofBase))
            };
            LogicalOrFilter orFilter = new LogicalOrFilter(filters);
            return test.WherePasses(orFilter).ToElements();
        }

        /// <summary>
        /// Turns one element into zero or more model objects, one per geometry string, all sharing
        /// the element's WUID and name.
        /// </summary>
        private List<IDhModelObject> MaakModelObject(Element element, Document HuidigDocument)
        {
            // A cache hit returns the stored list unchanged, including an empty one, so no counter
            // numbers are used again.
            if (mModelobjecten.ContainsKey(Utils.GetIdValue(element.Id))) return mModelobjecten[Utils.GetIdValue(element.Id)];

            List<IDhModelObject> modelobjecten = new List<IDhModelObject>();

            string idDataBuildingWUID = null;
            string idDataElementWUID = null;
            string idDataElementClassWUID = null;
            IDictionary<int, string> idDataElementPropertiesWUID = null;

            // Revit WUIDs from ID data: the instance for family instances, otherwise the type definition
            if (element is FamilyInstance) DhIdData.GeefStoredIdData(HuidigDocument, element, out idDataBuildingWUID, out idDataElementWUID, out idDataElementClassWUID, out idDataElementPropertiesWUID);
            else if (element is Wall) DhIdData.GeefStoredIdData(HuidigDocument, ((Wall)element).WallType, out idDataBuildingWUID, out idDataElementWUID, out idDataElementClassWUID, out idDataElementPropertiesWUID);
            else if (element is Floor) DhIdData.GeefStoredIdData(HuidigDocument, ((Floor)element).FloorType, out idDataBuildingWUID, out idDataElementWUID, out idDataElementClassWUID, out idDataElementPropertiesWUID);
            else if (element is RoofBase) DhIdData.GeefStoredIdData(HuidigDocument, ((RoofBase)element).RoofType, out idDataBuildingWUID, out idDataElementWUID, out idDataElementClassWUID, out idDataElementPropertiesWUID);

            // FamilyInstance specific (kozijnen en deuren): when there is no idData, check the WUID parameter on the family type
            if (string.IsNullOrWhiteSpace(idDataElementWUID) && element is FamilyInstance)
            {
                // The parameter is read from the family symbol, so all instances of one type share
                // this WUID.
                var familyInstanceIdParameter = ((FamilyInstance)element).Symbol.BCBLookupParameter("BCB WUID");
                if (familyInstanceIdParameter != null)
                {
                    idDataElementWUID = familyInstanceIdParameter.AsString();
                }
            }

            // Fill missing WUIDs with hard-coded, predefined values
            if (string.IsNullOrWhiteSpace(idDataElementWUID))
            {
                if (element is Wall)
                {
                    idDataElementWUID = "";
                }
                else if (element is Floor)
                {
                    idDataElementWUID = "";
                }
                else if (element is RoofBase)
                {
                    idDataElementWUID = "";
                }
                else if (element is Room)
                {
                    // A room without stored ID data gets this fixed WUID, so rooms always reach
                    // the geometry step.
                    idDataElementWUID = "AgAAALyEFQEBAAAAu_UAAASTzQAAtAIBAAsxAABd6wAAAAA)";
                }
                else
                {
                    idDataElementWUID = "";
                }
            }

            // An element still without a WUID produces an empty list, which is cached like any
            // other.
            if (!string.IsNullOrWhiteSpace(idDataElementWUID))
            {
                // Each geometry string uses up one counter number. A floor with two closed bottom
                // loops, for example, gives two objects with the same WUID and name.
                foreach (string character in GeefGeometrieString(element, HuidigDocument))
                {
                    DhModelObjectSpecifiek modelObject = new DhModelObjectSpecifiek();
                    modelObject.VoegToeEigenschapen("wuid", idDataElementWUID);
                    modelObject.VoegToeEigenschapen("naam", element.Name);
                    modelObject.BouwObjectType = string.Empty;
                    modelObject.VoegToeEigenschapen("geometriestring", character);
                    modelObject.Nummer = mTeller++;

                    modelobjecten.Add(modelObject);
                }
            }
            // Stores the list, even when it is empty, so later calls for the same element return
            // it from the cache.
            if (!mModelobjecten.ContainsKey(Utils.GetIdValue(element.Id))) mModelobjecten.Add(Utils.GetIdValue(element.Id), modelobjecten);
            return modelobjecten;
        }

        /// <summary>
        /// Returns XML strings, one per geometry piece: a base plane for a family instance,
        /// extrusions for walls, floors and rooms or areas, and nothing for roofs or other
        /// elements. Every extrusion is also added to testgeom.
        /// </summary>
        private List<string> GeefGeometrieString(Element element, Document HuidigDocument)
        {
            List<string> geometrieList = new List<string>();
            if (element is FamilyInstance)
            {
                FamilyInstance fi = element as FamilyInstance;
                DhGeBasisVlakPlat basisVlak = new DhGeBasisVlakPlat();
                // The X axis comes from HandOrientation but is negated when FacingFlipped is set.
                // The Y axis comes from FacingOrientation but is negated when HandFlipped is set.
                var xAs = fi.FacingFlipped ? fi.HandOrientation.Negate().NaarPunt() : fi.HandOrientation.NaarPunt();
                var yAs = fi.HandFlipped ? fi.FacingOrientation.Negate().NaarPunt() : fi.FacingOrientation.NaarPunt();
                // A point-based instance uses its location point as origin. A curve-based instance
                // uses the start of its converted curve, and returns no string if that curve
                // cannot be converted.
                if (fi.Location is LocationPoint)
                {
                    DhGePunt basisPunt = (fi.Location as LocationPoint).Point.NaarPunt();
                    basisVlak = new DhGeBasisVlakPlat(new DhGeRichting(xAs), new DhGeRichting(yAs), basisPunt);
                }
                else if (fi.Location is LocationCurve)
                {
                    var segment = (fi.Location as LocationCurve).Curve.CreateSegment();
                    if (segment == null) return new List<string>();
                    basisVlak = new DhGeBasisVlakPlat(new DhGeRichting(xAs), new DhGeRichting(yAs), segment.BeginPunt);
                }
                // If the location is neither a point nor a curve, the default plane from the first
                // constructor is written.
                XmlDocument xmlDoc = new XmlDocument();
                basisVlak.XmlWrite(xmlDoc);
                geometrieList.Add(xmlDoc.InnerXml);
            }
            else if (element is Wall)
            {
                Wall wall = element as Wall;
                var solids = wall.get_Geometry(new Options()
                {
                    ComputeReferences = true,
                    DetailLevel = ViewDetailLevel.Medium,
                    IncludeNonVisibleObjects = false
                }).Cast<GeometryObject>().OfType<Solid>();

                // Find all the edgeloops of the largest face of the solids
                // The largest face of a wall is normally the top or bottom face.
                var grootsteVlak = solids.SelectMany(solid => solid.Faces.Cast<Face>()).OrderBy(face => face.Area).LastOrDefault();
                // A wall whose geometry has no solid faces yields no string.
                if (grootsteVlak == null) return geometrieList;
                var edgeLoops = grootsteVlak.EdgeLoops;
                // All edge loops of the chosen face, both the outer boundary and any opening
                // loops, are flattened into one sequence of curves.
                var curves = edgeLoops.Cast<EdgeArray>().SelectMany(edgeArr =>
                {
                    var innerCurves = new List<Autodesk.Revit.DB.Curve>();
                    foreach (Autodesk.Revit.DB.Edge edge in edgeArr)
                    {
                        innerCurves.Add(edge.AsCurveFollowingFace(grootsteVlak));
                    }
                    return innerCurves;
                });

                var poly = new DhGePolygoon();
                foreach (var curve in curves)
                {
                    var dhCurve = curve.CreateSegment();
                    // Conversion stops at the first curve that CreateSegment cannot handle, so the
                    // polygon then holds only the segments before it.
                    if (dhCurve == null) break;
                    poly.Add(dhCurve);
                }
                // Only a closed polygon is extruded; otherwise the wall gives no string.
                if (poly.IsGesloten())
                {
                    // Reverses the polygon when Tekenrichting is negative, so the outline keeps a
                    // consistent winding before extrusion.
                    if (poly.Tekenrichting() < 0)
                    {
                        poly.DraaiOm();
                    }
                    var normale = new DhGeRichting(wall.Orientation.X, wall.Orientation.Y, wall.Orientation.Z);
                    // The extrusion length is the wall type's Width parameter, scaled by
                    // Utils.Feet from Revit's internal feet, and it is applied along -Z.
                    var hoogte = wall.WallType.LookupParameter("Width").AsDouble() * Utils.Feet;
                    DhGeLijnSegment lijnSeg = new DhGeLijnSegment(DhGeRichting.ZAs() * -hoogte);
                    // The direction argument is Z crossed with the wall orientation, reversed for
                    // a flipped wall.
                    var richting3D = wall.Flipped ? DhGeRichting.ZAs().UitProduct(normale) * -1 : DhGeRichting.ZAs().UitProduct(normale);
                    DhGe3DExtrusie extrusie = new DhGe3DExtrusie(new DhGeOppervlak(poly), new DhGePunt(), lijnSeg, new DhGeRichting(richting3D));
                    XmlDocument xmldoc = new XmlDocument();
                    // The XML is taken before the style id and scale set are assigned, so those
                    // settings reach only the copy held in testgeom.
                    extrusie.XmlWrite(xmldoc);
                    geometrieList.Add(xmldoc.InnerXml);
                    extrusie.StijlObjectId = stijlobjectId;
                    extrusie.SchaalSet = new DhGeSchaalSet(true);
                    testgeom.Model3D.Add(extrusie);
                }
            }
            else if (element is Floor)
            {
                Floor flo = element as Floor;
                var solids = flo.get_Geometry(new Options()
                {
                    ComputeReferences = true,
                    DetailLevel = ViewDetailLevel.Medium,
                    IncludeNonVisibleObjects = false
                }).Cast<GeometryObject>().OfType<Solid>();
                // Keeps only faces whose normal at UV (0,0) is almost (0,0,-1), that is,
                // downward-facing bottom faces, and flattens the curves of all their edge loops.
                var faces = solids
                    .SelectMany(solid => solid.Faces.Cast<Face>())
                    .Where(face => face.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 0, -1)))
                    .SelectMany(face => face.EdgeLoops.Cast<EdgeArray>()
                    .SelectMany(edgeArr =>
                    {
                        var innerCurves = new List<Autodesk.Revit.DB.Curve>();
                        foreach (Autodesk.Revit.DB.Edge edge in edgeArr)
                        {
                            innerCurves.Add(edge.AsCurveFollowingFace(face));
                        }
                        return innerCurves;
                    }));
                // The floor thickness comes from the floor type's compound structure width, scaled
                // by Utils.Feet.
                var hoogte = flo.FloorType.GetCompoundStructure().GetWidth() * Utils.Feet;

                var poly = new DhGePolygoon();
                foreach (var curve in faces)
                {
                    var seg = curve.CreateSegment();
                    if (seg == null) continue;
                    // Builds the polygon segment by segment. A segment is appended when the
                    // polygon is empty or the segment starts where the last one ended; any other
                    // segment is skipped. For a loop A→B, B→C, C→D, D→A, all four are appended,
                    // and after the fourth the polygon is closed.
                    if (poly.Count == 0 || seg.BeginPunt.Equals(poly.Last.EindPunt))
                    {
                        poly.Add(seg);
                    }
                    else if (poly.Count > 0 && poly.GeefStartPunt().Equals(seg.EindPunt))
                    {
                        // A segment that ends at the polygon's start without joining its last end
                        // throws away the partial polygon.
                        poly = new DhGePolygoon();
                    }

                    // Each closed loop becomes its own upward extrusion. The polygon is then reset
                    // so that the next loop starts fresh.
                    if (poly.IsGesloten())
                    {
                        DhGeLijnSegment lijnSeg = new DhGeLijnSegment(DhGeRichting.ZAs() * hoogte);
                        DhGe3DExtrusie extrusie = new DhGe3DExtrusie(new DhGeOppervlak(poly), new DhGePunt(), lijnSeg, DhGeRichting.XAs());

                        XmlDocument xmldoc = new XmlDocument();
                        extrusie.XmlWrite(xmldoc);
                        geometrieList.Add(xmldoc.InnerXml);
                        poly = new DhGePolygoon();
                        extrusie.StijlObjectId = stijlobjectId;
                        extrusie.SchaalSet = new DhGeSchaalSet(true);
                        testgeom.Model3D.Add(extrusie);
                    }
                }
            }
            else if (element is RoofBase)
            {
                // Roofs get no geometry, so MaakModelObject makes no objects for them.
                return geometrieList;
            }
            else if (element is SpatialElement)
            {
                SpatialElement spaEle = element as SpatialElement;
                // Boundary segments from all loops are flattened into one sequence, so the outer
                // boundary and any inner loops go into a single polyline.
                var boundaries = spaEle.GetBoundarySegments(new SpatialElementBoundaryOptions())
                    .SelectMany(bs => bs.ToList());
                if (boundaries != null)
                {
                    double hoogte = 0;
                    // Rooms are extruded by their UnboundedHeight; for an area the height stays 0,
                    // which gives a zero-length extrusion.
                    if (spaEle is Room) hoogte = (spaEle as Room).UnboundedHeight;
                    var poly = new DhGePolylijn();
                    foreach (var boundary in boundaries)
                    {
                        var dhcurve = boundary.GetCurve().CreateSegment();
                        // Stops at the first boundary curve that cannot be converted, keeping the
                        // segments before it.
                        if (dhcurve == null) break;
                        poly.Add(dhcurve);
                    }
                    DhGeLijnSegment dhlijnSeg = new DhGeLijnSegment(DhGeRichting.ZAs() * hoogte * Utils.Feet);
                    // The polyline is wrapped as a polygon and extruded straight up from the
                    // origin point.
                    DhGe3DExtrusie extrusie = new DhGe3DExtrusie(new DhGeOppervlak(new DhGePolygoon(poly)), new DhGePunt(), dhlijnSeg, DhGeRichting.XAs());
                    XmlDocument xmldoc = new XmlDocument();
                    extrusie.XmlWrite(xmldoc);
                    geometrieList.Add(xmldoc.InnerXml);
                    extrusie.StijlObjectId = stijlobjectId;
                    extrusie.SchaalSet = new DhGeSchaalSet(true);
                    testgeom.Model3D.Add(extrusie);
                }
            }
            // Element types not handled above return an empty list.
            return geometrieList;
        }
    }
}
