/*
 * Turns Revit elements into measurements for control requests. ControleerElement resolves the
 * requested PAIDs to elements and builds a polyline, a volume or a string from them, depending on
 * the kind of element. It then fills a DhMeetwaarde according to the requested measurement type,
 * going through shared fields such as m_GemetenWaarde, mInhoud and AddedPoints. The two drawing
 * commands place an area or room and keep a DocumentChanged handler attached only while placement
 * runs. ElementenVanFase collects elements by category, optionally limited to a phase.
 * ZoekNieuweWanden uses it to find walls not yet measured and sends each one on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using DhBerichtenService;
using IDhBerichtenService;
using DhGeometrie;
using ZenneZo;
using DhRevitCommonUI;
using Autodesk.Revit.DB.Events;
using SolbeDex;
using DhRevitDBBCommon;

namespace RevitDBBImport
{
    public partial class BCBMetenInRevit
    {
        /// <summary>
        /// Measures the elements named in controleMeting.PAIDs and returns a DhMeetwaarde. The
        /// first stage picks one branch, by what kind of elements the PAIDs resolve to, to build a
        /// polyline or fill shared fields. The second stage is a switch on TeMetenWaarde that turns
        /// that into a geometry container and a numeric value. A measurement type that has nothing
        /// to work with returns the result early, carrying only PAIDs, type and any name or WUID
        /// found.
        /// </summary>
        private DhMeetwaarde ControleerElement(IDhBerichtControleMeting controleMeting)
        {
            // Runs before anything else, because later steps read and write shared fields such as
            // m_GemetenWaarde, mInhoud.Container.Model2D5 and AddedPoints.
            ResetInterneWaardes();

            // TeMetenWaarde is copied here, so the result keeps the requested type even if the
            // spatial branch below changes controleMeting.TeMetenWaarde later.
            DhMeetwaarde meetwaarde = new DhMeetwaarde
            {
                PAIDs = controleMeting.PAIDs.ToList(),
                TeMetenWaarde = controleMeting.TeMetenWaarde
            };

            // Each PAID is looked up as an element id string in the active document, and the list
            // keeps the same order as the PAIDs.
            List<Element> Elementen = controleMeting.PAIDs.Select(paid => UIApplication.ActiveUIDocument.Document.GetElement(paid)).ToList();

            LinearElementFilter linearFilter = new LinearElementFilter();
            //Polylijn maken
            List<DhGePunt> PolylijnPunten = new List<DhGePunt>();
            DhGePolylijn polylijn = null;
            DhGe3DModel container = new DhGe3DModel();

            double GemetenWaarde = 0;

            // Index 0 selects the curve's begin point; any other index selects its end point.
            Func<Curve, int, XYZ> getPoint = (curve, i) => RevitVersieOndersteuning.getEndpoint(curve, (i == 0) ? RevitVersieOndersteuning.Eindpunt.Begin : RevitVersieOndersteuning.Eindpunt.Eind);
            Action<Curve, int> addPoint = (curve, i) => PolylijnPunten.Add(GeoConv.NaarPunt(getPoint(curve, i)));

            // Model curves give their geometry curve; other linear elements are expected to have a
            // LocationCurve.
            Action<Element, int> addElementPoints = (elem, i) => addPoint((elem is ModelCurve) ? (elem as ModelCurve).GeometryCurve : (elem.Location as LocationCurve).Curve, i);

            // Linear elements are chained in list order. Each one gives its start point, and the
            // last one also gives its end point. Three walls A, B and C therefore yield A.start,
            // B.start, C.start and C.end, which is four points and three segments. This assumes
            // each element starts where the previous one ends.
            if (Elementen.All(elem => (elem is ModelCurve || linearFilter.AllowElement(elem))))
            {
                foreach (Element elem in Elementen)
                {
                    addElementPoints(elem, 0);
                }
                addElementPoints(Elementen.Last(), 1);
                polylijn = new DhGePolylijn(PolylijnPunten);
            }
            else if (Elementen.All(elem => elem is SpatialElement))
            {
                // Spatial elements build no polyline here. They only supply a name, and possibly a
                // change of measurement type that the switch below acts on.
                foreach (Element elem in Elementen)
                {
                    SpatialElement spatialElem = elem as SpatialElement;
                    string Naam = spatialElem.Name;
                    // An element named "Area" that is asked for a linear measurement is measured
                    // as a volume instead. The switch reads controleMeting.TeMetenWaarde, so it
                    // follows this change.
                    if(Naam == "Area" && controleMeting.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineair)
                    {
                        controleMeting.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.volume;
                    }
                    // The ROOM_NAME parameter, when it has a value, replaces the element name.
                    // With several elements, the last non-empty name wins.
                    Parameter param = spatialElem.get_Parameter(BuiltInParameter.ROOM_NAME);
                    if(param != null && param.HasValue)
                    {
                        Naam = param.AsString();
                    }

                    if(!string.IsNullOrEmpty(Naam))
                    {
                        meetwaarde.Naam = Naam;
                    }
                }
            }
            else if (Elementen.All(elem => elem != null && (elem is FamilyInstance || elem.Location is LocationPoint)))
            {
                try
                {
                    WindowElementFilter windowFilter = new WindowElementFilter();
                    MassElementFilter massFilter = new MassElementFilter();
                    foreach (Element elem in Elementen)
                    {
                        if (windowFilter.AllowElement(elem))
                        {
                            FamilyInstance window = elem as FamilyInstance;
                            // The window measurement data is always built as XML. The
                            // lineairpointdirection type replaces it with a direction line; every
                            // other type keeps the XML as the string result.
                            XmlDocument KozijnMeetData = kozijnMeetData(window);
                            if (controleMeting.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineairpointdirection)
                            {
                                double wd = 0;
                                // wd comes back through the out parameter and is stored in the
                                // line's layer name as "wd=<value>". The line goes into the shared
                                // Model2D5 container, and its length becomes m_GemetenWaarde.
                                polylijn = new DhGePolylijn(DhRvRevitToDhg.GeefRichtingPuntenVanKozijn(UIApplication.ActiveUIDocument.Document, window, out wd));
                                DhGe1DElement lijn = new DhGe1DElement(polylijn);

                                lijn.Laag.Naam = $"wd={wd}";

                                mInhoud.Container.Model2D5.Add(lijn);

                                m_GemetenWaarde = polylijn.Lengte();
                            }
                            else
                            {
                                m_GemetenWaardeAlsString = KozijnMeetData.OuterXml;
                            }

                            //ophalen van wuid indien aanwezig als sharedparameter moet gezocht worden op de type
                            try
                            {
                                string WUID = string.Empty;
                                Parameter bcbWUIDSharedParameter = null;
                                string id = string.Empty;
                                string family = string.Empty;
                                Document documentFamily = UIApplication.ActiveUIDocument.Document;
                                FamilyInstance ChangedElement = elem as FamilyInstance;

                                // The WUID is read first from the id data stored on the family. If
                                // none is found, the "BCB WUID" parameter on the type is used
                                // instead.
                                DhIdData.GeefStoredIdData(documentFamily, ChangedElement.Symbol.Family, out family, out WUID, out id);
                                if (string.IsNullOrEmpty(WUID))
                                {
                                    bcbWUIDSharedParameter = Utils.BCBLookupParameter(ChangedElement.Symbol, "BCB WUID");
                                    if (bcbWUIDSharedParameter != null)
                                        WUID = bcbWUIDSharedParameter.AsString();
                                }
                                if (!string.IsNullOrEmpty(WUID))
                                {
                                    meetwaarde.WUID = WUID;
                                }
                            }
                            catch (Exception)
                            {
                                //niets doen dan een exception bij het vastleggen van de wuid in de cache
                            }
                        }
                        else if (massFilter.AllowElement(elem))
                        {
                            // Masses are measured through their centroid volume. The converted
                            // volume goes into m_GemetenWaarde, and the faces are added to
                            // Model2D5 as extrusions, which the volume case below can reuse.
                            if ((elem as FamilyInstance) != null)
                            {
                                var familie = (elem as FamilyInstance).Symbol;
                                var eId = elem.Id;
                                
                                MassVolume volm = new MassVolume();
                                Options geomObj = UIApplication.Application.Create.NewGeometryOptions();
                                
                                var mep = UIApplication.ActiveUIDocument.Document.GetElement(eId);  
                                CentroidVolume cv = volm.GetCentroid(mep, geomObj);
                                m_GemetenWaarde = GeoConv.ToGeoVolumeUnits(cv.Volume);

                                foreach (DhGe3DExtrusie ext in DhRvRevitToDhg.VolumeGeometrie(cv.AllFaces, m_GemetenWaarde))
                                {
                                    mInhoud.Container.Model2D5.Add((DhGe3DElement)ext);
                                }
                            }
                        }
                        else
                        {
                            // Elements that are neither windows nor masses always use the first
                            // element, whatever element the loop is on. The width parameter is
                            // converted to millimetres, like the location point, and scales the
                            // direction given by the rotation, which yields a single segment from
                            // the location point.
                            var mepc = Elementen.First().Location as LocationPoint;
                            var random = mepc.Point;
                            var breedte = (Elementen.First() as FamilyInstance).Symbol.LookupParameter("Width").AsDouble() * Utils.Feet;
                            var richting = new DhGeRichting(Math.Cos(mepc.Rotation), Math.Sin(mepc.Rotation), 0) * breedte;

                            polylijn = new DhGePolylijn(GeoConv.NaarPunt(random), richting);
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
            else if (Elementen.All(elem => elem != null && elem is FilledRegion))
            {
                try
                {

                    XYZ point = null;
                    // Only the first boundary loop of the first filled region is used. The points
                    // go into the shared AddedPoints list.
                    foreach (Curve k in (Elementen[0] as FilledRegion).GetBoundaries()[0] )
                    {
                        if (k is Line)
                        {
                            point = RevitVersieOndersteuning.getEndpoint(k, RevitVersieOndersteuning.Eindpunt.Begin);
                            AddedPoints.Add(point);
                        }
                        else
                        {
                            //Singe regel voor XYZ met de punten.
                            IList<XYZ> KList = k.Tessellate();

                            // Tessellated curves skip their last point, because that point is
                            // where the next boundary curve starts. This keeps duplicate vertices
                            // out, and polygons reject duplicates.
                            for (int i = 0; i < KList.Count - 1; i++)
                            {
                                point = KList[i];
                                AddedPoints.Add(point);
                            }


                        }
                    }
                    polylijn = new DhGePolylijn(AddedPoints.Select(punt => GeoConv.NaarPunt(punt)));


                }
                catch(Exception e)
                {
                    string error = e.Message;
                }
            }

            // The container and GemetenWaarde are filled according to the measurement type, which
            // the spatial branch may have changed.
            switch (controleMeting.TeMetenWaarde)
            {

                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.volume:

                    // When the mass branch has already filled Model2D5, that geometry and
                    // m_GemetenWaarde are used as they are.
                    if (Elementen.First() is FamilyInstance && mInhoud.Container.Model2D5 != null && mInhoud.Container.Model2D5.Count > 0)
                    {
                        container = mInhoud.Container.Model2D5;
                        GemetenWaarde = m_GemetenWaarde;
                    }
                    else
                    {
                        // Otherwise the first element is treated as a room or area, and its height
                        // is taken from the unbounded height or from the ROOM_HEIGHT parameter.
                        // The height stays 0 for anything else.
                        var mep = Elementen.First() as SpatialElement;
                        //overgenomen uit het Knippen van de sprintkalender om dit te kunnen gebruiken bij de volumebepaling
                        double iHoogte = 0;
                        if (mep is Room)
                            iHoogte = (mep as Room).UnboundedHeight;
                        else if (mep is Area)
                        {
                            Parameter heightParam = (mep as Element).get_Parameter(BuiltInParameter.ROOM_HEIGHT);
                            if (heightParam != null)
                            {
                                iHoogte = heightParam.AsDouble();
                            }
                        }

                        // Without a polyline, the volume geometry of each spatial element is
                        // added. VolumeGeometrie can also update m_GemetenWaarde through the ref
                        // argument.
                        if(polylijn == null)
                        {
                            foreach (Element elem in Elementen)
                            {
                                if (elem is SpatialElement)
                                {
                                    foreach (DhGe3DExtrusie ext in DhRvRevitToDhg.VolumeGeometrie(elem as SpatialElement, ref m_GemetenWaarde, 0))
                                    {
                                        container.Add(ext);
                                    }
                                }
                            }
                        }
                        else
                        {
                            DhGePunt Startpunt = polylijn.GeefStartPunt();

                            try
                            {
                                DhGePolygoon fundament = new DhGePolygoon(polylijn);
                                // With a polyline, the closed outline is extruded straight up by
                                // the height, scaled by Utils.Feet. If the outline is not a valid
                                // polygon, nothing is added.
                                container.Add(new DhGe3DExtrusie(new DhGeOppervlak(fundament), Startpunt,
                                    new DhGeLijnSegment(new DhGeRichting(0, 0, iHoogte) * Utils.Feet), new DhGeRichting(1, 0, 0)));
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        
                        if(container.Count > 0)
                        {
                            // Only the first extrusion counts. Its value is base area times path
                            // length, so a 20 base area with a path of 3 gives 60.
                            GemetenWaarde = (container[0] as DhGe3DExtrusie).Basis.Oppervlakte() * (container[0] as DhGe3DExtrusie).Pad.Lengte();
                        }
                    }
                    break;
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineair:
                    // If no polyline was built, the method returns without a measured value and
                    // without checking for a string result.
                    if (polylijn != null)
                    {
                        container.Add(new DhGe1DElement(polylijn));
                        GemetenWaarde = polylijn.Lengte();
                    }
                    else
                    {
                        return meetwaarde;
                    }
                    break;
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.oppervlakte:
                    // Face geometry is gathered only when a polyline exists but cannot be used as
                    // a closed polygon with more than two segments.
                    bool alleenFaces = false;
                    if (polylijn != null)
                    {
                        try
                        {
                            //Polygoon mag geen dubbele punten hebben dus catchen als er dubbele punten zijn!
                            DhGePolygoon polygoon = new DhGePolygoon(polylijn);
                            alleenFaces = true;
                            // Two segments cannot enclose an area, so the polygon must have at
                            // least three segments and be closed before it is used as a flat
                            // surface.
                            if (polylijn.Segmenten.Count > 2 && polygoon.IsGesloten())
                            {
                                DhGe2DElement flatElement = new DhGe2DElement(new DhGeOppervlak(polygoon));
                                container.Add(flatElement);
                                alleenFaces = false;
                            }
                        }
                        catch (Exception e)
                        {
                            string error = e.Message;
                            //als er een error naar boven komt, dan toch verder gaan met het opzoeken van de oppervlaktes
                            alleenFaces = true;
                        }
                    }

                    if (alleenFaces == true)
                    {
                        // Falls back to each element's own surface geometry from
                        // OppervlakteGeometrie.
                        foreach (DhGe2DElement elem in Elementen.SelectMany(elem => OppervlakteGeometrie(elem, true)))
                        {
                            container.Add(elem);
                        }
                    }
                    try
                    {
                        // Only the area of the first container item becomes the measured value.
                        if(container != null && container.Count > 0)
                            GemetenWaarde = (container[0] as DhGe2DElement).Oppervlak.Oppervlakte();
                    }
                    catch (Exception e)
                    {
                        string error = e.Message;
                    }

                    break;
                // All point- and direction-based linear types measure the polyline length, the
                // same as plain linear.
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineairpoint:
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineairpointdirection:
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineairhorizontaal:
                case DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.lineairverticaal:
                    if (polylijn != null)
                    {
                        container.Add(new DhGe1DElement(polylijn));
                        GemetenWaarde = polylijn.Lengte();
                    }
                    else
                    {
                        return meetwaarde;
                    }
                    break;
            }

            // A string result, such as window XML, takes precedence over both the container and
            // the numeric value.
            if (!string.IsNullOrEmpty(GemetenWaardeAlsString))
            {
                meetwaarde.GemetenWaardeAlsString = GemetenWaardeAlsString;
            }
            else
            {
                // The Inhoud value type returns the geometry container itself. Any other type
                // returns only the number.
                if (controleMeting.TeMetenWaardeType == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.Inhoud)
                    meetwaarde.Inhoud = new DhGeInhoud { Container = new DhGeGeometrie { Model2D5 = container } };
                else
                    meetwaarde.GemetenWaardeAlsDouble = GemetenWaarde;
            }

            return meetwaarde;
        }



        /// <summary>
        /// Starts interactive area placement. The first area tag in the active view, or null if
        /// there is none, is passed to PlaatsOppervlak. Placed areas reach
        /// VerwerkGeplaatsteRoomsEnAreas through the delegate. The result is always Succeeded.
        /// </summary>
        public Autodesk.Revit.UI.Result TekenEnMeetEenArea(string EigenschapNaam)
        {
            UIDocument uidoc = this.UIApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            View av = doc.ActiveView;

            FilteredElementCollector fecClear = new FilteredElementCollector(doc, av.Id);
            fecClear.WherePasses(new AreaTagFilter());

            AreaTag at = (fecClear.Count() > 0) ? fecClear.First() as AreaTag : null;
            List<ElementId> processedIds = new List<ElementId>();

            String eigenschapNaam = EigenschapNaam;

            // The handler is attached only while placement runs. It is removed afterwards with a
            // new delegate instance, which works because delegates to the same target and method
            // compare equal.
            uidoc.Application.Application.DocumentChanged += new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(OnDocumentChangedArea);

            PlaatsInstantieUtils.VerwerkInstantiesDelegate verwerker = VerwerkGeplaatsteRoomsEnAreas;
            var count = AddedElements.Count;
            ruimteUI.PlaatsOppervlak(this.UIApplication, at, null, eigenschapNaam, verwerker);

            uidoc.Application.Application.DocumentChanged -= new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(OnDocumentChangedArea);

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Works the same way as TekenEnMeetEenArea, but for rooms. It uses the first room tag in
        /// the active view, PlaatsRuimte, and the OnDocumentChanged handler.
        /// </summary>
        public Autodesk.Revit.UI.Result tekenEnMeetEenRuimte(string EigenschapNaam)
        {
            UIDocument uidoc = this.UIApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            View av = doc.ActiveView;

            FilteredElementCollector fecClear = new FilteredElementCollector(doc, av.Id);
            fecClear.WherePasses(new Autodesk.Revit.DB.Architecture.RoomTagFilter());
            Autodesk.Revit.DB.Architecture.RoomTag at = (fecClear.Count() > 0) ? fecClear.First() as Autodesk.Revit.DB.Architecture.RoomTag : null;
            List<ElementId> processedIds = new List<ElementId>();


            String eigenschapNaam = EigenschapNaam;

            // The handler is attached for the length of the placement call only, so document
            // changes outside this command do not reach it.
            uidoc.Application.Application.DocumentChanged += new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(OnDocumentChanged);
            PlaatsInstantieUtils.VerwerkInstantiesDelegate verwerker = VerwerkGeplaatsteRoomsEnAreas;
            var count = AddedElements.Count;
            ruimteUI.PlaatsRuimte(this.UIApplication, at, null, eigenschapNaam, verwerker);

            uidoc.Application.Application.DocumentChanged -= new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(OnDocumentChanged);

            return Autodesk.Revit.UI.Result.Succeeded;
        }


        /// <summary>
        /// Collects the elements of one measurement category and, when a phase is known, limits
        /// them to that phase. It returns null for a missing or invalid document and for
        /// MeetElementTypes.None, so callers must check for null.
        /// </summary>
        private IList<Element> ElementenVanFase(Document doc, MeetElementTypes meettype, ref ElementId phaseId)
        {
            IList<Element> FilteredElements = null;
            if (doc == null || !doc.IsValidObject)
                return FilteredElements;

            FilteredElementCollector collector = null;

            // The phase is matched on a built-in parameter id. Rooms use a different parameter id
            // from all other element types.
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(-1012100));
            if (meettype == MeetElementTypes.Ruimtes)
                pvp = new ParameterValueProvider(new ElementId(-1012113));

            FilterNumericRuleEvaluator fnrv = new FilterNumericEquals();
            ElementParameterFilter epf = null;
            View activeView = null;
            // A null phaseId is filled in from the active view and passed back to the caller
            // through the ref argument.
            if (phaseId == null)
                activeView = doc.ActiveView;
            if (phaseId != null || (activeView != null && activeView.IsValidObject))
            {
                if (phaseId == null)
                    phaseId = Utils.GetViewPhaseId(doc, activeView);

                // When searching within the current selection, no phase filter is built, so
                // elements from every phase are returned.
                if (phaseId != null && !ZoekNieuwInSelectie)
                    epf = new ElementParameterFilter(new FilterElementIdRule(pvp, fnrv, phaseId));
            }
            collector = new FilteredElementCollector(doc);


            switch (meettype)
            {
                case MeetElementTypes.None:
                    FilteredElements = null;
                    break;
                case MeetElementTypes.Ruimtes:
                    //onderstaande filter is bedoelt om alleen rooms op te halen
                    ElementFilter roomfilter = new RoomFilter();
                    
                    ElementFilter roomElFilter = null;
                    if (epf != null)
                    {
                        roomElFilter = new LogicalAndFilter(roomfilter as ElementFilter, epf);
                    }

                    if (roomElFilter == null)
                    {
                        FilteredElements = collector.WherePasses(roomfilter as ElementFilter).ToElements();
                    }
                    else
                    {
                        FilteredElements = collector.WherePasses(roomElFilter).ToElements();
                    }
                    break;
                case MeetElementTypes.Gebieden:
                    ElementFilter areaFilter = new AreaFilter();
                    ElementFilter areaelFilter = null;

                    if (epf != null)
                    {
                        areaelFilter = new LogicalAndFilter(areaFilter as ElementFilter, epf);
                    }

                    FilteredElements = collector.WherePasses(areaFilter as ElementFilter).ToElements();
                    break;
                case MeetElementTypes.Kozijnen:
                    ElementFilter windowsFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
                    ElementFilter doorsFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
                    // Frames include both windows and doors.
                    LogicalOrFilter kozijnFilter = new LogicalOrFilter(windowsFilter as ElementFilter, doorsFilter as ElementFilter);
                    ElementFilter kozijnelFilter = null;

                    if (epf != null)
                    {
                        kozijnelFilter = new LogicalAndFilter(kozijnFilter as ElementFilter, epf);
                    }

                    if (kozijnelFilter == null)
                        FilteredElements = collector.WherePasses(kozijnFilter as ElementFilter).ToElements();
                    else
                        FilteredElements = collector.WherePasses(kozijnelFilter).ToElements();
                    break;
                case MeetElementTypes.Wanden:
                    ElementFilter wallsFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
                    ElementFilter wandelFilter = null;

                    if (epf != null)
                    {
                        wandelFilter = new LogicalAndFilter(wallsFilter as ElementFilter, epf);
                    }

                    if (wandelFilter == null)
                        FilteredElements = collector.WherePasses(wallsFilter as ElementFilter).ToElements();
                    else
                        FilteredElements = collector.WherePasses(wandelFilter).ToElements();


                    break;
                case MeetElementTypes.Vloeren:
                    ElementFilter floorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
                    ElementFilter floorelFilter = null;

                    if (epf != null)
                    {
                        floorelFilter = new LogicalAndFilter(floorFilter as ElementFilter, epf);
                    }

                    if (floorelFilter == null)
                        FilteredElements = collector.WherePasses(floorFilter as ElementFilter).ToElements();
                    else
                        FilteredElements = collector.WherePasses(floorelFilter).ToElements();
                    break;
                case MeetElementTypes.Daken:
                    ElementFilter roofsFilter = new ElementCategoryFilter(BuiltInCategory.OST_Roofs);
                    ElementFilter roofelFilter = null;

                    if (epf != null)
                    {
                        roofelFilter = new LogicalAndFilter(roofsFilter as ElementFilter, epf);
                    }

                    if (roofelFilter == null)
                        FilteredElements = collector.WherePasses(roofsFilter as ElementFilter).ToElements();
                    else
                        FilteredElements = collector.WherePasses(roofelFilter).ToElements();

                    break;
            }
            return FilteredElements;
        }

        /// <summary>
        /// Wraps a non-null element in an ElementMeetWaarde without a measurement and adds it to
        /// AddedElements. A null element is ignored.
        /// </summary>
        public void AddedElementsAdd(Element elem)
        {
            if (elem == null)
                return;

            var added = new ElementMeetWaarde
            {
                elem = elem
            };


            AddedElements.Add(added);
        }


        /// <summary>
        /// Finds walls in the active view's phase that have not been measured yet and sends a
        /// measurement for each one. It does nothing without a valid active document or when
        /// neither interior nor exterior walls are requested.
        /// </summary>
        public void ZoekNieuweWanden(DhBerichtMeetVerzoekNaarCAD MetenBericht, bool interieur, bool exterieur)
        {
            UIDocument uidoc = UIApplication.ActiveUIDocument;
            if (uidoc == null || !uidoc.IsValidObject)
                return;

            if (!interieur && !exterieur)
                return;


            Document doc = uidoc.Document;

            ElementId FaseId = null;
            IList<Element> FilteredElements = ElementenVanFase(doc, MeetElementTypes.Wanden, ref FaseId);
            if (FilteredElements != null && FilteredElements.Count > 0)
            {
                foreach (Element elem in FilteredElements)
                {
                    if (elem == null)
                        continue;
                    
                    // The wall type's function is checked only when exactly one of interior and
                    // exterior is requested. For example, with only interior requested, a type
                    // function of 1 is skipped, while 0, any other value or a missing parameter
                    // are kept.
                    if (interieur ^ exterieur)
                    {
                        Parameter typeIn = doc.GetElement(elem.GetTypeId())?.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                        if (typeIn != null && typeIn.HasValue)
                        {
                            int intYPos = typeIn.AsInteger();
                            // 0 Interieur 1 Exterieur //
                            if ((!interieur && intYPos == 0) || (!exterieur && intYPos == 1))
                            {
                                continue;
                            }
                        }
                    }

                    ElementId elemId = elem.Id;
                    bool bToevoegen = true;

                    if (ZoekNieuwInSelectie)
                    {
                        // In selection mode, only walls in the active selection are considered.
                        bToevoegen = ActieveSelectie.Contains(elem.Id);
                    }

                    if (bToevoegen)
                    {
                        String paid = elem.UniqueId;
                        bool bGevonden = false;
                        // A wall is skipped if its UniqueId already appears in the PAIDs of any
                        // measurement in meetResultaat.
                        if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(paid))
                        {
                            foreach (DhMeetwaarde mw in meetResultaat.Meetwaarden)
                            {
                                foreach (String paidEerder in mw.PAIDs)
                                {
                                    bGevonden = paidEerder == paid;
                                    if (bGevonden)
                                        break;
                                }
                                if (bGevonden)
                                    break;
                            }
                        }
                        if (!bGevonden)
                        {
                            try
                            {
                                DhMeetwaarde meetwaarde = new DhMeetwaarde();
                                if (AddFaceElement(doc, elemId, out meetwaarde))
                                {
                                    // AddedElements is cleared first so that it holds only this
                                    // wall, and each wall is therefore sent in a message of its
                                    // own. MetenBericht takes on the measurement type of the wall
                                    // before it is sent.
                                    AddedElements.Clear();
                                    var added = new ElementMeetWaarde
                                    {
                                        elem = elem,
                                        meetwaarde = meetwaarde
                                    };
                                    AddedElements.Add(added);

                                    MetenBericht.TeMetenWaarde = meetwaarde.TeMetenWaarde;
                                    pakMeetwaardenOpOmTeVersturen(MetenBericht, false);
                                }

                            }
                            catch (Exception e)
                            {
                                // A failing wall is ignored so that the remaining walls are still
                                // processed.
                                string error = e.Message;
                            }

                        }
                    }

                }
            }
        }




    }

}
