/*
 * Converts Revit model content into BCB objects and exports each model group as a building
 * description. Voorbehandeling opens the request dialog through Initialiseren, creates a fresh
 * ConversieUtils and, inside one transaction group, records and ungroups all model groups. The
 * Vervang methods and Nabehandeling then work through that same static ConversieUtils to replace
 * elements, register them and place the groups again. WriteAllBuildings turns each stored group
 * into a Building and writes it out. The Building holds a layout per building-story level, the
 * facades and the roofs, with wall openings as rectangles. Afsluiten resets the shared state and
 * shuts the handler down.
 */
#region Usings
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using static ZenneZo.Utils;
using RevitWoonConnect.ConvertBCB;
using RevitWoonConnect.ConvertBELNELOR;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace RevitRalviTia.ConvertBCB
{
    /// <summary>
    /// Keeps its conversion state in static fields, so every instance shares the same
    /// ConversieUtils, document and object list; only the handler and the external event belong to
    /// one instance.
    /// </summary>
    internal class BCBConversieModule
    {
        /// <summary>
        /// Shared by all conversion steps. Voorbehandeling and Clear each replace it, which
        /// discards whatever the previous instance had collected.
        /// </summary>
        public static ConversieUtils convutil = new ConversieUtils();
        /// <summary>
        /// Set by Voorbehandeling; the export methods read the active document from the
        /// UIApplication instead.
        /// </summary>
        public static Document m_Doc = null;
        /// <summary>
        /// Replaced with a new empty list both when a conversion starts in Initialiseren and when
        /// it ends in Afsluiten.
        /// </summary>
        private static List<ObjectEnElements> m_ObjElems = new List<ObjectEnElements>();
        private RequestHandler m_Handler;
        private ExternalEvent m_ExEvent;
        private static bool m_BCBConversieHasStarted = false;

        public RequestHandler Handler
        {
            get { return m_Handler; }
        }

        public static List<ObjectEnElements> ObjElems
        {
            get { return m_ObjElems; }
            private set { m_ObjElems = value; }
        }

        public bool BCBConversieHasStarted
        {
            get { return m_BCBConversieHasStarted; }
            // Mirrors the flag into Utils so code that only sees Utils can tell whether a
            // conversion is running.
            private set 
            {
                m_BCBConversieHasStarted = value;
                Utils.BCBConversieHasStarted = value;
            }
        }

        public void Initialiseren(UIApplication uiApp)
        {
            // RequestHandler.thisApp is one shared handler. It is created only when absent, so a
            // later call reuses the existing handler and shows its form again.
            try
            {
                if (RequestHandler.thisApp == null)
                {
                    RequestHandler.thisApp = new RequestHandler();
                }

                RequestHandler.thisApp.ShowForm(uiApp);
            }
            catch (Exception exc)
            {
                // On any exception the method returns here, leaving m_Handler, the external event
                // and the started flag as they were.
                string s = exc.Message;
                return;
            }

            // The handler is taken only after its form was shown. The external event it exposes is
            // also published through Utils, so other code can raise it.
            m_Handler = RequestHandler.thisApp;
            if (m_Handler != null)
            {
                m_ExEvent = m_Handler.ExEvent;
                Utils.ExEvent = m_Handler.ExEvent;

                BCBConversieHasStarted = true;

                // A new list is assigned rather than the old one cleared, so any reference held to
                // the previous list keeps its contents.
                ObjElems = new List<ObjectEnElements>(); 
            }
        }

        /// <summary>
        /// Stores the request id in Utils.Request and then raises the external event. Revit later
        /// calls the handler in its own API context, and the handler reads the request there.
        /// Nothing happens when Initialiseren has not set a handler.
        /// </summary>
        void MakeRequest(CommonRequestId requestID)
        {
            if (m_Handler == null) {return;}

            Utils.Request.Make(requestID);
            m_ExEvent.Raise();
        }

        /// <summary>
        /// Prepares the model for conversion. Every model group instance is recorded and then
        /// ungrouped inside one DBBTransaction. That transaction sits in a TransactionGroup, so on
        /// Assimilate the steps join into a single undo entry.
        /// </summary>
        public Autodesk.Revit.UI.Result Voorbehandeling(UIApplication uiApp, LanlaVo.Kozijnen.ApplicationCommand thisApp, Document doc)
        {
            bool result = false;
            Autodesk.Revit.UI.Result res = Autodesk.Revit.UI.Result.Succeeded;

            convutil = new ConversieUtils();
            this.Initialiseren(uiApp);
            m_Doc = doc;

            // The group is started before the inner transaction so that Assimilate can merge the
            // transaction into it.
            TransactionGroup transGroup = new TransactionGroup(doc);
            try
            {
                transGroup.Start("BCB: Conversie naar BCB objecten"); // Conversie BCB

                DBBTransaction.Create(doc, "BCB: Conversie naar BCB objecten");
                DBBTransaction.Start(""); // Conversie BCB

                // GetAllModelGroupInstanties runs before UnGroupAllModelGroups, so the groups are
                // recorded while they still exist in the model.
                try
                {
                    convutil.GetAllModelGroupInstanties(uiApp, thisApp);
                    convutil.UnGroupAllModelGroups(uiApp, thisApp);

                    result = true;
                }
                catch (Exception exc)
                {
                    string s = exc.Message;

                    res = Autodesk.Revit.UI.Result.Failed;
                }

                // result is true only when both calls returned without an exception. Then the
                // ungrouping is committed and Succeeded returned; otherwise it is rolled back and
                // Failed returned.
                if (DBBTransaction.HasStarted())
                {
                    if (result)
                    {
                        DBBTransaction.Commit();

                        res = Autodesk.Revit.UI.Result.Succeeded;
                    }
                    else
                    {
                        DBBTransaction.RollBack();

                        res = Autodesk.Revit.UI.Result.Failed;
                    }
                }

                if (transGroup != null && transGroup.HasStarted())
                {
                    transGroup.Assimilate();
                }
            }
            catch (Exception exc)
            {
                string s = exc.Message;

                res = Autodesk.Revit.UI.Result.Failed;
            }

            return res;
        }

        /// <summary>
        /// Passes straight to the shared ConversieUtils, so Voorbehandeling has to have created and
        /// filled it first.
        /// </summary>
        public void VervangOntwerpKozijnen(UIApplication uiapp, LanlaVo.Kozijnen.ApplicationCommand thisApp)
        {
            convutil.ConverteerOntwerpKozijnen(uiapp, thisApp);
        }

        /// <summary>
        /// Works on the same shared ConversieUtils that Voorbehandeling created.
        /// </summary>
        public void VervangObjecten(UIApplication uiapp)
        {
            convutil.ConverteerObjecten(uiapp);
        }

        /// <summary>
        /// Converts one object and its elements from the list through the shared ConversieUtils.
        /// </summary>
        public void VervangObjectUitReeks(UIApplication uiapp, ZenneZo.Utils.ObjectEnElements ObjElemRec)
        {
            convutil.ConverteerObjectVoorBELNELORObject(uiapp, ObjElemRec);
        }

        /// <summary>
        /// Returns without work when uiapp is null or no longer valid. The replaced elements are
        /// registered on the active document first, and only then are the recorded groups created
        /// and placed.
        /// </summary>
        public void Nabehandeling(UIApplication uiapp)
        {
            if (uiapp == null || !(uiapp.IsValidObject)) { return; }
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;

            Document doc = uiapp.ActiveUIDocument.Document;
            convutil.RegistreerVervangenElementenInGroups(doc);

            convutil.CreateAndPlaceAllModelGroupInstanties(uiapp);
        }

        /// <summary>
        /// Each group is built and written inside its own try. An exception for one group, for
        /// example from its geometry, skips only that group, and the loop goes on with the next.
        /// </summary>
        public void WriteAllBuildings(UIApplication uiapp)
        {
            foreach (ConversieUtils.ModelGroup grp in convutil.ModelGroups)
            {
                try
                {
                    Building building = CreateBuilding(uiapp, grp);
                    WriteXML(building);
                }
                catch (Exception exc)
                {
                    string s = exc.Message;
                }
            }
        }

        /// <summary>
        /// Returns null when the application or document is invalid, or when the group has no name
        /// or no members. Layouts are built only from the group's members, while facades and roofs
        /// are collected from every wall and roof in the document.
        /// </summary>
        public Building CreateBuilding(UIApplication uiapp, ConversieUtils.ModelGroup grp)
        {
            if (uiapp == null || !(uiapp.IsValidObject)) { return null; }
            Document doc = uiapp.ActiveUIDocument.Document;
            if (doc == null || !doc.IsValidObject ) { return null; }
            if (grp == null || string.IsNullOrEmpty(grp.Name) || grp.Members.Count <= 0) { return null; }

            #region Initialize
            Building building = new Building();

            string fileDirectory = string.Empty;

            // Example: a project path of folder\model.rvt gives folder\ProjectData\, and
            // Path.Combine with an empty second part returns that folder unchanged. When there is
            // no project path, the directory stays empty.
            string projectPad = ProjectUtils.GeefProjectPad(doc);
            string pad = string.Empty;
            if (!string.IsNullOrEmpty(projectPad))
            {
                pad = Path.GetDirectoryName(projectPad) + "\\ProjectData\\";
            }

            fileDirectory = Path.Combine(pad, fileDirectory);
            #endregion


            // When the XML cannot be created, the building is returned without any content, and
            // WriteAllBuildings still passes it to WriteXML.
            if (!(building.CreateXml(fileDirectory, grp.Name)))
            {
                return building;
            }

            // Layouts
            if (convutil != null)
            {
                FilteredElementCollector levels = new FilteredElementCollector(doc);
                foreach (Element e in levels.OfClass(typeof(Level)).ToElements())
                {
                    Autodesk.Revit.DB.Level level = e as Level;
                    if (level != null)
                    {
                        // Only levels marked as building story give a layout. A layout without a
                        // name, meaning that no member on that level produced content, is left
                        // out.
                        const BuiltInParameter parId = BuiltInParameter.LEVEL_IS_BUILDING_STORY;
                        if (level.get_Parameter(parId).AsInteger() == 1)
                        {
                            Building.Layout layout = CreateLayout(uiapp, grp, level.Id);
                            if (layout != null && !string.IsNullOrEmpty(layout.Name))
                            {
                                building.Model.Layouts.Add(layout);
                            }
                        }
                    }
                }
            }

            // Facades
            if (convutil != null)
            {
                FilteredElementCollector walls = new FilteredElementCollector(doc);
                foreach (Element e in walls.OfClass(typeof(Wall)).ToElements())
                {
                    Autodesk.Revit.DB.Wall wall = e as Wall;
                    if (wall != null)
                    {
                        Autodesk.Revit.DB.Parameter structure = wall.WallType.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FUNCTION_PARAM);
                        // Revit's wall function is 0 for interior walls, so every other function
                        // value, not just exterior, counts as a facade here. Interior walls are
                        // taken up per level in CreateLayout instead.
                        if (structure != null && structure.HasValue && structure.AsInteger() != 0) // Outer = 1, Interior = 0
                        {
                            Building.Facade facade = CreateFacade(uiapp, wall);
                            if (facade != null && facade.Polygon3Ds.Count > 0)
                            {
                                building.Model.Facades.Add(facade);
                            }
                        }
                    }
                }
            }

            // Roofbases
            if (convutil != null)
            {
                FilteredElementCollector roofbases = new FilteredElementCollector(doc);
                foreach (Element e in roofbases.OfClass(typeof(RoofBase)).ToElements())
                {
                    RoofBase roofbase = e as RoofBase;
                    if (roofbase != null)
                    {
                        Building.Roof roof = CreateRoof(uiapp, roofbase);
                        // CreateRoof returns null for roofs without a wuid, and those are skipped.
                        if (roof != null && !string.IsNullOrEmpty(roof.Wuid))
                        {
                            building.Model.Roofs.Add(roof);
                        }
                    }
                }
            }

            return building;
        }

        /// <summary>
        /// Gathers into one layout the group members whose level is levelId. The first floor with a
        /// wuid gives the layout its outline, name and wuid, and later floors on the same level are
        /// ignored. Interior walls go into one LayoutConstruction. Other elements with a wuid
        /// become physical objects, except roofs and non-interior walls. When nothing was added,
        /// the layout comes back with an empty name, so the caller skips it.
        /// </summary>
        Building.Layout CreateLayout(UIApplication uiapp, ConversieUtils.ModelGroup grp, ElementId levelId)
        {
            Document doc = uiapp.ActiveUIDocument.Document;

            string name = string.Empty;

            Building.Layout layout = new Building.Layout();

            Building.LayoutConstruction Constr = new Building.LayoutConstruction();

            Building.PhysicalObjects physicalObjects = new Building.PhysicalObjects();

            bool result = false;
            int i = 0;
            foreach (ElementId eId in grp.Members)
            {
                Element element = doc.GetElement(eId);
                if (element != null && element.IsValidObject == true)
                {
                    if (element.LevelId == levelId)
                    {
                        // The level name is kept as a fallback, used only when no floor supplied a
                        // name.
                        if (string.IsNullOrEmpty(name))
                        {
                            name = (doc.GetElement(levelId) as Level).Name;
                        }

                        string elmName = element.Name;
                        string wuid = ConversieUtils.GeefWuid(element);

                        // Members without a wuid are left out of the layout entirely.
                        if (!string.IsNullOrEmpty(wuid))
                        {
                            Floor floor = element as Floor;
                            Wall wall = element as Wall;
                            Autodesk.Revit.DB.RoofBase roof = element as RoofBase;

                            if (floor != null)
                            {
                                if (layout.Polygon3Ds == null || layout.Polygon3Ds.Count <= 0)
                                {
                                    Building.InteriorFloor interiorFloor = CreateInteriorFloor(uiapp, floor);

                                    layout.Name = interiorFloor.Name;
                                    layout.Wuid = interiorFloor.Wuid;
                                    layout.Polygon3Ds = interiorFloor.Polygon3Ds;

                                    result = true;
                                }
                            }
                            else if (wall != null)
                            {
                                Autodesk.Revit.DB.Parameter structure = wall.WallType.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FUNCTION_PARAM);
                                if (structure != null && structure.HasValue && structure.AsInteger() == 0)
                                {
                                    Building.InteriorWall interiorWall = CreateInteriorWall(uiapp, wall);
                                    if (interiorWall != null)
                                    {
                                        Constr.InteriorWalls.Add(interiorWall);

                                        result = true;
                                    }
                                }
                            }
                            else if (roof == null && floor == null)
                            {
                                // Reached for any element that is neither a floor nor a wall.
                                // floor is already null here, so the test excludes only roofs.
                                Building.PhysicalObject physicalObj = CreatePhysicalObject(element);
                                if (physicalObj != null && !string.IsNullOrEmpty(physicalObj.Wuid))
                                {
                                    physicalObjects.PhysicalObjs.Add(physicalObj);

                                    result = true;
                                }
                            }
                        }
                    }

                    i++;
                }
            }

            // The construction is added even when it holds no interior walls, as long as a floor
            // or a physical object set result.
            if (result)
            {
                layout.LayoutConstructions.Add(Constr);
                layout.PhysicalObjects.AddRange(physicalObjects.PhysicalObjs);

                if (string.IsNullOrEmpty(layout.Name))
                {
                    layout.Name = name;
                }
            }

            return layout;
        }

        /// <summary>
        /// Builds the floor outline from the first area that BCBMetenInRevit reports. The area's
        /// outer boundary is projected along Z onto the plane given by the Z direction and the
        /// origin. LINQ's First throws when no area is returned.
        /// </summary>
        private Building.InteriorFloor CreateInteriorFloor(UIApplication uiapp, Floor floor)
        {
            Building.InteriorFloor interiorFloor = new Building.InteriorFloor();

            // The name is the floor's level name, so a level lookup that does not give a Level
            // makes this line throw.
            Level level = uiapp.ActiveUIDocument.Document.GetElement(floor.LevelId) as Level;

            interiorFloor.Name = level.Name;

            string wuid = ConversieUtils.GeefWuid(floor);
            interiorFloor.Wuid = wuid;

            // Polygon3D
            IEnumerable<DhGeometrie.DhGe2DElement> dhfCalcAreaLst = new RevitDBBImport.BCBMetenInRevit(uiapp).OppervlakteGeometrie(floor, true);
            Building.Polygon3D polygon3D = new Building.Polygon3D();

            DhGeometrie.DhGePolygoon polygoon = new DhGeometrie.DhGePolygoon(dhfCalcAreaLst.First().Oppervlak.Buitenkant);

            DhGeometrie.DhGeBasisVlakPlat basisVlak = new DhGeometrie.DhGeBasisVlakPlat(DhGeometrie.DhGeRichting.ZAs(), new DhGeometrie.DhGePunt(0, 0, 0));

            DhGeometrie.DhGePunten points = ((DhGeometrie.DhGePolylijn)dhfCalcAreaLst.First().Oppervlak.Buitenkant.Projecteer(basisVlak, DhGeometrie.DhGeRichting.ZAs())).PolylijnPunten;
            int j = 0;
            XYZ previousXYZ = null;
            foreach (DhGeometrie.DhGePunt point in points)
            {
                XYZ p = ToXYZ(point);
                // previousXYZ is set from the first point only, so each later point is compared
                // with that first point. A point within 0.1 of it, such as a closing point that
                // repeats the start, is dropped. Example: A, B, C, A gives A, B, C.
                if (previousXYZ == null || !p.IsAlmostEqualTo(previousXYZ, 0.1))
                {
                    polygon3D.Points3D.Add(p);
                }

                if (previousXYZ == null)
                {
                    previousXYZ = p;
                }

                j++;
            }
            interiorFloor.Polygon3Ds.Add(polygon3D);

            return interiorFloor;
        }

        /// <summary>
        /// Interior walls, facades and common walls all use CreateGenericWall and differ only in
        /// the type they copy its results into. A wall without a wuid gives null.
        /// </summary>
        private Building.InteriorWall CreateInteriorWall(UIApplication uiapp, Wall wall)
        {
            Building.GenericWall genericWall = CreateGenericWall(uiapp, wall);
            if (genericWall == null) { return null; }

            Building.InteriorWall interiorWall = new Building.InteriorWall()
            {
                Wuid = genericWall.Wuid,
                Polygon3Ds = genericWall.Polygon3Ds,
                Openings = genericWall.Openings
            };

            return interiorWall;
        }

        private Building.Facade CreateFacade(UIApplication uiapp, Wall wall)
        {
            Building.GenericWall genericWall = CreateGenericWall(uiapp, wall);
            if (genericWall == null) { return null; }

            Building.Facade facade = new Building.Facade()
                {
                    Wuid = genericWall.Wuid,
                    Polygon3Ds = genericWall.Polygon3Ds,
                    Openings = genericWall.Openings
                };

            return facade;
        }

        /// <summary>
        /// Copies the wall's single Line3D instead of its polygons, together with its wuid and
        /// openings.
        /// </summary>
        private Building.CommonWall CreateCommonWall(UIApplication uiapp, Wall wall)
        {
            Building.GenericWall genericWall = CreateGenericWall(uiapp, wall);
            if (genericWall == null) { return null; }

            Building.CommonWall commonWall = new Building.CommonWall()
                {
                    Wuid = genericWall.Wuid,
                    Line3Ds = { genericWall.Line3D },
                    Openings = genericWall.Openings
                };

            return commonWall;
        }

        /// <summary>
        /// Returns null when the element has no point location, because the cast or the Point
        /// access throws and the catch clears the object. The rotation is taken as the
        /// LocationPoint gives it.
        /// </summary>
        private Building.PhysicalObject CreatePhysicalObject(Element element)
        {
            Building.PhysicalObject physicalObject = new Building.PhysicalObject();

            physicalObject.Name = element.Name;
            physicalObject.Wuid = ConversieUtils.GeefWuid(element);

            try
            {
                XYZ XYZCoord = ((LocationPoint)element.Location).Point;
                XYZCoord = ZenneZo.Utils.FToM(XYZCoord);

                physicalObject.Location.Coord = XYZCoord;
                physicalObject.Rotation = ((LocationPoint)element.Location).Rotation;
            }
            catch (Exception exc)
            {
                string s = exc.Message;

                physicalObject = null;
            }

            return physicalObject;
        }

        /// <summary>
        /// Builds the wall polygon from the area outlines reported for the wall. They are projected
        /// along the wall normal onto the vertical plane through the converted start point. The
        /// method also adds a Line3D from the location line and any door or window openings, and
        /// returns null when the wall has no wuid.
        /// </summary>
        private Building.GenericWall CreateGenericWall(UIApplication uiapp, Wall wall)
        {
            Building.GenericWall genericWall = new Building.GenericWall();

            Document doc = uiapp.ActiveUIDocument.Document;

            string wuid = ConversieUtils.GeefWuid(wall);
            if (string.IsNullOrEmpty(wuid)) { return null; }

            genericWall.Wuid = wuid;

            // Polygon3D
            Building.Polygon3D polygon3D = new Building.Polygon3D();
            IEnumerable<DhGeometrie.DhGe2DElement> dhfCalcAreaLst = new RevitDBBImport.BCBMetenInRevit(uiapp).OppervlakteGeometrie(wall, true);

            // The cast needs a curve-based location. The derivative at parameter 0 gives the wall
            // direction at its start, which is then normalised.
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Curve curve = locationCurve.Curve;
            XYZ p1 = locationCurve.Curve.GetEndPoint(0);
            XYZ p2 = locationCurve.Curve.GetEndPoint(1);

            XYZ locationPoint = XYZ.BasisX;
            locationPoint = curve.ComputeDerivatives(0.0, true).BasisX.Normalize();

            XYZ richting = XYZ.BasisZ;
            // Example: a wall running along +X gives Z × X = +Y as its normal, and a flipped wall
            // uses -Y instead.
            richting = XYZ.BasisZ.CrossProduct(locationPoint); // Normaal op x-as en z as geeft normaal op x/y-vlak nl loodrecht op geveltekening.
            if (wall.Flipped)
            {
                richting = -richting;
            }

            DhGeometrie.DhGeRichting bcbRichting = new DhGeometrie.DhGeRichting(richting.X, richting.Y, richting.Z);

            // The plane point is converted by FToM, while the outline points pass through ToXYZ
            // with their values unchanged.
            XYZ pt = ZenneZo.Utils.FToM(p1);
            DhGeometrie.DhGePunt bcbPunt = new DhGeometrie.DhGePunt(pt.X, pt.Y, pt.Z);


            // Points of all areas go into the same polygon3D. previousXYZ is reset for each area,
            // so the first-point check used in CreateInteriorFloor applies per area.
            foreach (DhGeometrie.DhGe2DElement calcArea in dhfCalcAreaLst)
            {
                DhGeometrie.DhGePolygoon polygoon = new DhGeometrie.DhGePolygoon(calcArea.Oppervlak.Buitenkant);

                DhGeometrie.DhGeBasisVlakPlat basisVlak = new DhGeometrie.DhGeBasisVlakPlat(bcbRichting, bcbPunt);
                DhGeometrie.DhGePunten points = ((DhGeometrie.DhGePolylijn)(calcArea.Oppervlak.Buitenkant.Projecteer(basisVlak, bcbRichting))).PolylijnPunten;
                int j = 0;
                XYZ previousXYZ = null;
                foreach (DhGeometrie.DhGePunt point in points)
                {
                    XYZ p = ToXYZ(point);
                    if (previousXYZ == null || !p.IsAlmostEqualTo(previousXYZ, 0.1))
                    {
                        polygon3D.Points3D.Add(p);
                    }

                    if (previousXYZ == null)
                    {
                        previousXYZ = p;
                    }

                    j++;
                }
            }


            // 3 / 0.3048 ≈ 9.84 feet, Revit's internal length unit, is used when the wall has no
            // Unconnected Height value. That parameter is looked up by its display name.
            double height = 3.0 / 0.3048; // 3 meters
            Parameter wallHeightType = wall.LookupParameter("Unconnected Height");
            if (wallHeightType != null && wallHeightType.HasValue)
            {
                height = wallHeightType.AsDouble();
            }


            // The top points are raised before the FToM conversion, so height and coordinates are
            // still in the same feet-based units here.
            XYZ pt1 = new XYZ(p1.X, p1.Y, p1.Z + height);
            XYZ pt2 = new XYZ(p2.X, p2.Y, p2.Z + height);

            p1 = ZenneZo.Utils.FToM(p1);
            p2 = ZenneZo.Utils.FToM(p2);

            pt1 = ZenneZo.Utils.FToM(pt1);
            pt2 = ZenneZo.Utils.FToM(pt2);

            Building.Line3D line3D = new Building.Line3D();

            XYZ point1 = new XYZ(p1.X, p1.Y, p1.Z);
            // The second point keeps p2's plan position but takes pt2's height, so the line runs
            // from the bottom of the start point to the top of the end point.
            XYZ point2 = new XYZ(p2.X, p2.Y, pt2.Z);

            line3D.Points3D.Add(point1);
            line3D.Points3D.Add(point2);

            genericWall.Line3D = line3D;

            // Three points or fewer cannot give a usable wall face, so a four-point outline is
            // built from the location line and the height instead. The order is bottom start,
            // bottom end, top end, top start.
            if (polygon3D.Points3D.Count <= 3)
            {
                polygon3D = new Building.Polygon3D();
                polygon3D.Points3D.Add(p1);
                polygon3D.Points3D.Add(p2);
                polygon3D.Points3D.Add(pt2);
                polygon3D.Points3D.Add(pt1);
            }
            genericWall.Polygon3Ds.Add(polygon3D);


            // Openings
            IEnumerable<Element> hostedElements = GeefKoppelingen(doc, wall.Id);
            // GeefKoppelingen returns a deferred query, so Count() runs the collector once and the
            // foreach runs it again.
            if (hostedElements.Count() > 0)
            {
                foreach (Element element in hostedElements)
                {
                    wuid = ConversieUtils.GeefWuid(element);
                    // Only hosted doors and windows that have a wuid become openings.
                    if (!string.IsNullOrEmpty(wuid))
                    {
                        Building.Opening opening = CreateOpening(wall, element);
                        genericWall.Openings.Add(opening);
                    }
                }
            }

            return genericWall;
        }

        /// <summary>
        /// Builds one opening for a hosted door or window, with a filling and a rectangle in wall
        /// coordinates. familySymbol is set only for the door and window categories, and
        /// GeefKoppelingen already limits the hosted elements to those two.
        /// </summary>
        private Building.Opening CreateOpening(Wall wall, Element fillingelement)
        {
            Building.Opening opening = new Building.Opening();

            Element element = fillingelement;

            Building.Filling filling = new Building.Filling();

            Category category = element.Category;
            string wuid = ConversieUtils.GeefWuid(element);
            FamilyInstance familyInstance = element as FamilyInstance;
            FamilySymbol familySymbol = null;

            // The location and rotation come from the element's LocationPoint, with the coordinate
            // converted by FToM.
            XYZ XYZCoord = ((LocationPoint)(element.Location)).Point;
            XYZCoord = ZenneZo.Utils.FToM(XYZCoord);

            double Rotation = ((LocationPoint)element.Location).Rotation;

            if (category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors))) // Interieur deur - exterieur deur
            {
                Building.Door door = new Building.Door();

                door.Wuid = wuid;
                door.Location.Coord = XYZCoord;
                door.Rotation = Rotation;

                familySymbol = familyInstance.Symbol;

                filling.Doors.Add(door);
            }
            else if (category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows))) // Raam
            {
                Building.Window window = new Building.Window();

                window.Wuid = wuid;
                window.Location.Coord = XYZCoord;
                window.Rotation = Rotation;

                familySymbol = familyInstance.Symbol;

                filling.Windows.Add(window);
            }


            // Parameters
            // Polygon2D
            Building.Polygon2D polygon2D = new Building.Polygon2D();

            XYZ OutBotLeft = new XYZ();
            XYZ OutTopRight = new XYZ();
            // Width comes from the type's DOOR_WIDTH parameter, the bottom from the instance sill
            // height, and the top from the sill plus the type's Height parameter. A parameter that
            // is not found leaves its default, 0 or the origin.
            double width = 0;

            XYZ wallLocationPoint = XYZ.BasisX;
            wallLocationPoint = ((LocationCurve)wall.Location).Curve.ComputeDerivatives(0.0, true).BasisX.Normalize();

            Parameter wpOL = familySymbol.get_Parameter(BuiltInParameter.DOOR_WIDTH);
            if (wpOL != null)
            {
                width = ZenneZo.Utils.FToM(wpOL.AsDouble());
            }

            wpOL = familyInstance.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
            if (wpOL != null)
            {
                OutBotLeft = new XYZ(XYZCoord.X, XYZCoord.Y, ZenneZo.Utils.FToM(wpOL.AsDouble()));
            }

            wpOL = familySymbol.LookupParameter("Height");
            if (wpOL != null)
            {
                OutTopRight = new XYZ(XYZCoord.X, XYZCoord.Y, OutBotLeft.Z + ZenneZo.Utils.FToM(wpOL.AsDouble()));
            }

            // Convert width
            XYZ extend = wallLocationPoint * width / 2;
            // Half the width is moved back and forward along the wall direction, so the two
            // corners span the full width around the insertion point.
            OutBotLeft = OutBotLeft - extend;
            OutTopRight = OutTopRight + extend;

            // The rectangle uses the position along the wall direction against Z, so the full
            // width is kept for walls in any direction.
            double uBotLeft = new XYZ(OutBotLeft.X, OutBotLeft.Y, 0).DotProduct(wallLocationPoint);
            double uTopRight = new XYZ(OutTopRight.X, OutTopRight.Y, 0).DotProduct(wallLocationPoint);
            // Example: wall direction (1,0,0), insertion at x = 5, width 1, sill 0.9 and height
            // 2.1 give u from 4.5 to 5.5 and Z from 0.9 to 3.0. u is measured from the project
            // origin, not from the wall start. The points run bottom-left, top-left, top-right,
            // bottom-right.
            UV p1 = new UV(uBotLeft, OutBotLeft.Z);
            UV p2 = new UV(uBotLeft, OutTopRight.Z);
            UV p3 = new UV(uTopRight, OutTopRight.Z);
            UV p4 = new UV(uTopRight, OutBotLeft.Z);

            polygon2D.Points2D.Add(p1);
            polygon2D.Points2D.Add(p2);
            polygon2D.Points2D.Add(p3);
            polygon2D.Points2D.Add(p4);

            opening.Polygon2Ds.Add(polygon2D);

            opening.Fillings.Add(filling);

            return opening;
        }

        /// <summary>
        /// Returns null for an invalid roof or for a roof without a wuid. The outline comes from
        /// PolygoonGeometrie and is read as a polyline.
        /// </summary>
        private Building.Roof CreateRoof(UIApplication uiapp, RoofBase roofbase)
        {
            if (roofbase == null || !(roofbase.IsValidObject)) { return null; }

            Document doc = uiapp.ActiveUIDocument.Document;

            RoofType roofType = roofbase.RoofType;

            string wuid = ConversieUtils.GeefWuid(roofbase);
            if (string.IsNullOrEmpty(wuid)) { return null; }

            Building.Roof roof = new Building.Roof();
            roof.Wuid = wuid;

            // Polygon3D
            DhGeometrie.DhGePolygoon polygoon = new RevitDBBImport.BCBMetenInRevit(uiapp).PolygoonGeometrie(roofbase);
            Building.Polygon3D polygon3D = new Building.Polygon3D();

            DhGeometrie.DhGePunten points = ((DhGeometrie.DhGePolylijn)polygoon).PolylijnPunten;
            int j = 0;
            XYZ previousXYZ = null;
            XYZ firstXYZ = null;
            foreach (DhGeometrie.DhGePunt point in points)
            {
                XYZ p = ToXYZ(point);
                // Stops at the first point that comes back within 0.1 of the first point, since
                // previousXYZ only ever holds that point. firstXYZ holds the second point, and
                // later points near it are skipped. Example: A, B, C, D, A gives A, B, C, D.
                if (previousXYZ != null && p.IsAlmostEqualTo(previousXYZ, 0.1)) { break; }

                if (previousXYZ == null)
                {
                    polygon3D.Points3D.Add(p);
                }
                else if (firstXYZ == null || !p.IsAlmostEqualTo(firstXYZ, 0.1)) 
                {
                    polygon3D.Points3D.Add(p);
                }

                if (previousXYZ == null)
                {
                    previousXYZ = p;
                }

                if (firstXYZ == null && j == 1)
                {
                    firstXYZ = p;
                }

                j++;
            }
            roof.Polygon3Ds.Add(polygon3D);

            return roof;
        }

        /// <summary>
        /// Selects the family instances whose host is the wall with id wandid and whose category is
        /// Windows or Doors.
        /// </summary>
        private IEnumerable<Element> GeefKoppelingen(Document doc, ElementId wandid)
        {
            IEnumerable<Element> koppelingen =
                (from Element m in new FilteredElementCollector(doc)
                                   .OfClass(typeof(FamilyInstance))
                 where (m as FamilyInstance).Host != null
                       && ((m as FamilyInstance).Host.Id == wandid && ((m as FamilyInstance).Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) || (m as FamilyInstance).Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors))))
                 select m);

            return koppelingen;
        }

        private XYZ ToXYZ(DhGeometrie.DhGePunt GePunt)
        {
            // ToRevitLenUnits divides by 1.0, so each coordinate keeps its value.
            return new XYZ(ToRevitLenUnits(GePunt.x), ToRevitLenUnits(GePunt.y), ToRevitLenUnits(GePunt.z));
        }

        private double ToRevitLenUnits(double Waarde)
        {
            return Waarde / 1.0;
        }

        /// <summary>
        /// When the building has no full path yet, a save dialog asks for one, and any answer other
        /// than OK writes nothing. WriteBuildingModel runs before OpslaanEnSluiten.
        /// </summary>
        public void WriteXML(Building building)
        {
            if (building == null) { return; }

            bool exportNu = !string.IsNullOrEmpty(building.FullPath);
            if (!exportNu)
            {
                DialogResult dr = building.ToonSaveDialoog();
                if (dr == DialogResult.OK)
                {
                    exportNu = true;
                }
            }
            if (exportNu)
            {
                building.WriteBuildingModel();
                building.OpslaanEnSluiten();
            }
        }

        public void Afsluiten()
        {
            // Clear replaces convutil first, so the groups recorded by Voorbehandeling are dropped
            // before the handler shuts down.
            Clear();

            ObjElems = new List<ObjectEnElements>();

            BCBConversieHasStarted = false;

            // OnShutdown runs before the handler is read again, so the event taken below reflects
            // the handler's state after shutdown.
            if (RequestHandler.thisApp != null)
            {
                RequestHandler.thisApp.OnShutdown();
            }

            // The event was disposed by the dialog when it closed, so it is not disposed again
            // here. After that thisApp is cleared so the next Initialiseren creates a fresh
            // handler.
            m_Handler = RequestHandler.thisApp;
            if (m_Handler != null)
            {
                m_ExEvent = m_Handler.ExEvent;
                Utils.ExEvent = m_Handler.ExEvent;

                // thisApp is cleared only when the handler still exposed an event.
                if (Utils.ExEvent != null)
                {
                    Utils.ExEvent = null;

                    RequestHandler.thisApp = null;
                }
            }
        }

        /// <summary>
        /// Replaces the shared ConversieUtils with an empty one. m_Doc and the object list are left
        /// as they are.
        /// </summary>
        public void Clear()
        {
            convutil = new ConversieUtils();
        }
    }
}
