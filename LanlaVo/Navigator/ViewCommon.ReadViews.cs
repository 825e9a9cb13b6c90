/*
 * Reads levels, elevation markers and 3D, plan and elevation views from a Revit document into the
 * lists this partial class keeps (Levels, Elevations, ThreeDs, Plans), and each reader replaces
 * its list on every call. The view readers share one path: ViewsCollectorInPhase supplies
 * candidate views, templates are dropped, ViewInFilter applies up to two user-chosen parameter
 * filters, and IsWorkView and IsDetailView keep work views and detail views apart from the rest.
 * ReadPlans picks its level from Levels and leaves Plans empty while Levels is null, so Levels
 * must be filled first, as ReadLevels does. ReadElevationsMarkers and ReadElevations both write
 * Elevations, so whichever runs last decides its contents. The remaining helpers read the project
 * browser organization, convert the Discipline parameter between integer codes, names and
 * ViewDiscipline, write a view parameter inside a started transaction, and build and strip the
 * plan names shown in combo boxes.
 */
namespace LanlaVo.Navigator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit;
    using Autodesk.Revit.DB;

    using ZenneZo;
    using Autodesk.Revit.UI;

    /// <summary>
    /// ViewCommon
    /// </summary>
    public partial class ViewCommon
    {
        /// <summary>
        /// GetCropBoxFor voor bepaling value parameter view met ID: -1002100 tbv CropBoxActive Element Id
        /// </summary>
        /// <param name="view">View als input parameter</param>
        /// <returns>ElementID</returns>
        private ElementId GetCropBoxFor(View view)
        {
            // Matches every element whose ID_PARAM parameter equals the view's id; the view itself
            // also matches, which is why the next statement removes it by comparing id values.
            ElementParameterFilter filter = new ElementParameterFilter(new FilterElementIdRule(
            new ParameterValueProvider(new ElementId((int)BuiltInParameter.ID_PARAM)), new FilterNumericEquals(), view.Id));
            // Returns the first remaining match in collector order, or null when only the view
            // itself matched.
            ElementId cropbox = new FilteredElementCollector(view.Document).WherePasses(filter).ToElementIds()
                .Where(a => (Utils.GetIdValue(a) != Utils.GetIdValue(view.Id)))
                    .FirstOrDefault();
            return cropbox;
        }

        /// <summary>
        /// ReadLevels leest bouwlagen uit Revit
        /// </summary>
        /// <param name="doc">Het document</param>
        public void ReadLevels(Document doc)
        {
            // Stays null, so GeefKijkdoos is always called here without a 3D view.
            View3D myhome3D = null;
            // Creates the nested ViewCommon only when m_Kijkdoos has none, so repeated calls reuse
            // the same instance.
            if (m_Kijkdoos.Views == null)
            {
                m_Kijkdoos.Views = new ViewCommon();
            }

            // Set before GeefKijkdoos is called so m_Kijkdoos works with the same UI application
            // as this instance.
            m_Kijkdoos.UiApplication = UiApplication;
            // The returned box supplies the Z range used below to preselect levels.
            Autodesk.Revit.DB.BoundingBoxXYZ sbbx = m_Kijkdoos.GeefKijkdoos(doc, myhome3D);

            // NaN makes both comparisons in LevelIsSelected false, so without a box no level is
            // selected. Example: a box from Z 0 to 6 selects levels at 0 and 3 but not one at
            // exactly 6, because the upper bound is exclusive.
            double minz = double.NaN;
            double maxz = double.NaN;
            if (sbbx != null)
            {
                minz = sbbx.Min.Z;
                maxz = sbbx.Max.Z;
            }

            // Levels is rebuilt from scratch on each call; earlier records and their selection
            // flags are discarded.
            Levels = new List<LevelRecord>();
            StringComparison strcomparison = StringComparison.CurrentCultureIgnoreCase;
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            foreach (Element elem in collector.OfClass(typeof(Level)).ToElements())
            {
                Level lev = elem as Level;
                if (lev != null)
                {
                    ElementId typeid = lev.GetTypeId();
                    BuiltInParameter levelIsStructuralParameter = BuiltInParameter.LEVEL_IS_BUILDING_STORY;
                    // A level counts as a building storey only when its LEVEL_IS_BUILDING_STORY
                    // value is 1; any other value makes it a sub-level.
                    bool LevelIsBuildingStorey = lev.get_Parameter(levelIsStructuralParameter).AsInteger() == 1;
                    bool LevelIsSub = !LevelIsBuildingStorey;
                    // A storey is still marked as sub-level when its type name contains 'hulp' in
                    // any casing, e.g. a type named 'Bouwlaag HULP'; a type id that resolves to no
                    // ElementType leaves it a storey.
                    if (!LevelIsSub)
                    {
                        // Als is filter-elementen 'Hulp' in de benaming bouwlaagtype
                        LevelIsSub = doc.GetElement(typeid) is ElementType type &&
                                type.Name.IndexOf("hulp", strcomparison) != -1;
                    }

                    // One record per level; LevelIsSelected compares ProjectElevation, not
                    // Elevation, against the box range, while sorting below uses LevelElevation.
                    LevelRecord lr = new LevelRecord
                    {
                        Level = lev,
                        LevelId = lev.Id,
                        LevelName = lev.Name,
                        LevelIsBuildingStorey = LevelIsBuildingStorey,
                        LevelElevation = lev.Elevation,
                        LevelProjectElevation = lev.ProjectElevation,
                        LevelPhaseId = lev.CreatedPhaseId,
                        LevelFamTypeId = typeid,
                        LevelIsSub = LevelIsSub,
                        LevelIsSelected = lev.ProjectElevation >= minz && lev.ProjectElevation < maxz
                    };
                    Levels.Add(lr);
                }
            }

            // Sorted from highest to lowest elevation, so index 0 is the top level, which is the
            // index order ReadPlans relies on. Reversing an ascending sort also reverses the
            // collector order of levels with equal elevation.
            Levels = Levels.OrderBy(x => x.LevelElevation).Reverse().ToList();
        }

        /// <summary>
        /// ReadElevationsMarkers leest Aanzicht-markers uit Revit
        /// </summary>
        /// <param name="doc">Het document</param>
        public void ReadElevationsMarkers(Document doc)
        {
            // Replaces Elevations, the same list ReadElevations fills.
            Elevations = new List<ElevationRecord>();
            // Numbers run from 0 in collector order with no gaps, because only markers that cast
            // successfully are counted.
            int i = 0;
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            foreach (Element elem in collector.OfClass(typeof(ElevationMarker)).ToElements())
            {
                ElevationMarker elev = elem as ElevationMarker;
                if (elev != null)
                {
                    // Marker records carry only a number and name; view, title and angle keep
                    // their defaults and EyeP and FocP are zeroed.
                    Elevations.Add(new ElevationRecord
                    {
                        ElevationNumber = i,
                        ElevationName = elev.Name,
                        EyeP = 0.0,
                        FocP = 0.0
                    });
                    i++;
                }
            }
        }

        /// <summary>
        /// IsWorkView bepaling of view een WerkView is - Controleren 'NLRS_PR_project_browser_level1' value=='WV' en ook wel opgenomen, mits echt in naam.
        /// </summary>
        /// <param name="view">View op basis van SheetID</param>
        /// <returns>True/False</returns>
        public static bool IsWorkView(View view)
        {
            // A null view is never a work view.
            bool WorkView = false;

            if (view != null)
            {
                string Strlevel1 = string.Empty;
                string Strsheetnamen = string.Empty;

                // Counts how many of the two wanted parameter values have been read, so the loop
                // can stop once both are found.
                int ncomp = 0;
                foreach (Parameter par in view.Parameters)
                {
                    try
                    {
                        // Parameters are matched by exact definition name, compared ordinally and
                        // case-sensitively.
                        if (par.Definition.Name == "NLRS_PR_project_browser_level1")
                        {
                            if (par.HasValue)
                            {
                                // Upper-cased so the checks below can use upper-case literals;
                                // e.g. 'wv' becomes 'WV'.
                                Strlevel1 = par.AsString().ToUpper();
                                ncomp++;
                            }
                        }
                        else if (par.Definition.Name == "Title on Sheet")
                        {
                            if (par.HasValue)
                            {
                                Strsheetnamen = par.AsString().ToUpper();
                                ncomp++;
                            }
                        }

                        // Both values have been read, so later parameters cannot change the
                        // result.
                        if (ncomp > 1)
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while reading one parameter is caught here and the loop
                        // goes on with the next parameter, keeping the values already read.
                        string testmsg = e.Message;
                    }
                }

                // True when the browser level-1 value contains 'WV' anywhere, or the sheet title
                // contains one of the three not-for-print or not-for-sheet phrases. Example: a
                // title 'Niet voor afdruk - concept' upper-cases to 'NIET VOOR AFDRUK - CONCEPT'
                // and matches the first phrase.
                WorkView = Strlevel1 == "WV" || Strlevel1.Contains("WV") || Strsheetnamen.Contains("NIET VOOR AFDRUK") ||
                    Strsheetnamen.Contains("NIET VOOR SHEET") || Strsheetnamen.Contains("NOT FOR SHEET");
            }

            return WorkView;
        }

        /// <summary>
        /// IsPlanView bepaling of view een PlanView is - Controleren Viewtypes 'FloorPlan', 'CeilingPlan', 'AreaPlan' en 'EngineeringPlan'.
        /// </summary>
        /// <param name="view">View op basis van SheetID</param>
        /// <returns>True/False</returns>
        private static bool IsPlanView(View view)
        {
            // True only for floor, ceiling, area and engineering plans, the same four types
            // ReadPlans accepts in its switch.
            return (view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.CeilingPlan)||
                   (view.ViewType == ViewType.AreaPlan || view.ViewType == ViewType.EngineeringPlan);
        }

        /// <summary>
        /// IsDetailView bepaling of view een DetailView is - Controleren 'NLRS_PR_project_browser_level2' value=='Detail'
        /// </summary>
        /// <param name="doc">Autodesk.Revit.DB.Document (als input): Haal 'Folder' op van View horend bij sheetId als string en controle met 'Detail'</param>
        /// <param name="view">View op basis van SheetID</param>
        /// <returns>True/False</returns>
        public static bool IsDetailView(Document doc, View view)
        {
            // Null views, null or invalid documents and family documents all give false.
            if (view != null && doc != null && doc.IsValidObject &&
                !doc.IsFamilyDocument)
            {
                bool DetailView = false;

                // A view of type Detail is a detail view without any parameter being read.
                if (ViewType.Detail == view.ViewType)
                {
                    DetailView = true;
                }

                if (!DetailView)
                {
                    // Stays empty when the parameter is absent or has no value, which makes the
                    // test below false.
                    string strlevel2 = string.Empty;
                    ParameterSet pars = view.Parameters;
                    try
                    {
                        foreach (Parameter par in pars)
                        {
                            if (par.Definition.Name == "NLRS_PR_project_browser_level2")
                            {
                                if (par.HasValue)
                                {
                                    strlevel2 = par.AsString().ToUpper();
                                    // Only the first matching parameter that has a value is used.
                                    break; // break voor-iteratie
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while reading parameters leaves strlevel2 at whatever it
                        // held, possibly empty, and the test below still runs.
                        string testmsg = e.Message;
                    }

                    // Case-insensitive substring test, e.g. 'Details 1:5' and 'BOUWDETAIL' both
                    // make the view a detail view.
                    DetailView = (strlevel2.ToLower().IndexOf("detail", StringComparison.CurrentCultureIgnoreCase) >= 0);
                }

                return DetailView;
            }

            return false;
        }

        /// <summary>
        /// ReadThreeDs leest eigen 3D-View LanlaVo uit Revit
        /// </summary>
        /// <param name="doc">Het document</param>
        /// <param name="actPhase">een actueel te filteren Actieve Phase</param>
        /// <param name="Werkblad">Werkviews wel of niet opnemen</param>
        public void ReadThreeDs(Document doc, ElementId actPhase, bool Werkblad = false)
        {
            // ThreeDs is replaced on each call; ThreeDNumber counts accepted views from 0 in
            // collector order, so after the final sort numbers need not follow list positions.
            ThreeDs = new List<ThreeDRecord>();
            int i = 0;
            FilteredElementCollector viewcollector = null;

            // Instellingen in de Project Browser Organisatie (POB) hebben invloed op de zichtbaarheid van items.
            viewcollector = ViewsCollectorInPhase(doc, actPhase);

            // Without a collector ThreeDs stays empty and the fallback below is not tried.
            if (viewcollector != null)
            {
                bool Standaard3DViewFound = false;
                string strtitle = string.Empty;
                foreach (View view in viewcollector)
                {
                    // A view must pass four checks in turn: not a template, accepted by
                    // ViewInFilter, of type ThreeD, and in a family document or with a work-view
                    // status equal to Werkblad.
                    if (!view.IsTemplate)
                    {
                        if (ViewInFilter(view))
                        {
                            if (view.ViewType == ViewType.ThreeD)
                            {
                                // Werkblad true keeps only work views and false keeps only
                                // non-work views; family documents skip this split.
                                if (doc.IsFamilyDocument || Werkblad == IsWorkView(view))
                                {
                                    View3D view3D = view as View3D;
                                    if (view3D != null)
                                    {
                                        strtitle = view3D.getViewName();
                                        ThreeDRecord td = new ThreeDRecord
                                        {
                                            ThreeDNumber = i,
                                            ThreeDView = view3D,
                                            ThreeDTitle = view3D.Title,
                                            ThreeDName = strtitle,
                                            EyeP = 0.0,
                                            FocP = 0.0
                                        };
                                        ThreeDs.Add(td);
                                        // Records whether a view named exactly '{3D}' was added,
                                        // which decides whether the fallback below runs.
                                        if (strtitle == "{3D}")
                                        {
                                            Standaard3DViewFound = true; // Boolean
                                        }

                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }

                // 'Standaard3DViewFound' Standaard {3D}-View vinden
                if (Standaard3DViewFound == false)
                {
                    // found3dview starts true, so when ToegestaanCreateRevitEigen3DHome returns
                    // true Home3D is added whatever its name; when it returns false, Home3D is
                    // added only if its name is exactly '{3D}'.
                    bool found3dview = true; // NB Werkv3D via indirect gevonden
                    strtitle = "{3D}";
                    View3D v3d = null;
                    if (!ToegestaanCreateRevitEigen3DHome())
                    {
                        v3d = Home3D; // indien ook fallback initiele startview...
                        found3dview = v3d != null && v3d.getViewName() == strtitle;
                    }

                    if (found3dview)
                    {
                        // Reached when the check above was skipped, so Home3D is read here
                        // instead.
                        if (v3d == null)
                        {
                            v3d = Home3D;
                        }

                        View3D homeview = v3d;
                        // A null or no longer valid Home3D adds nothing.
                        if ((homeview != null) && homeview.IsValidObject)
                        {
                            strtitle = homeview.getViewName();
                            // The fallback record takes the next number i after those already
                            // handed out.
                            ThreeDRecord tdhome = new ThreeDRecord
                            {
                                ThreeDNumber = i,
                                ThreeDView = homeview,
                                ThreeDTitle = homeview.Title,
                                ThreeDName = strtitle,
                                EyeP = 0.0,
                                FocP = 0.0
                            };
                            ThreeDs.Add(tdhome);
                        }
                    }
                }

                // Sorteer op Alfabetische volgorde
                ThreeDs = ThreeDs.OrderBy(x => x.ThreeDName).ToList();
            }
        }

        /// <summary>
        /// GetSortingParameterViewsOrganisation
        /// </summary>
        /// <param name="doc">Het document</param>
        /// <returns> Autodesk.Revit.DB Builtinparameter (van type ViewName, ViewType, ViewTitle)</returns>
        public BuiltInParameter GetSortingParameterViewsOrganisation(Document doc)
        {
            // Reads the sorting parameter id of the current views browser organization.
            ElementId viewComparerId = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc).SortingParameterId;
            BuiltInParameter SortingParameterId = BuiltInParameter.INVALID;
            int idval = Utils.GetIdValue(viewComparerId);
            // Negative id values denote built-in parameters and are cast straight to the enum; a
            // non-negative id, such as a shared or project parameter, yields INVALID.
            if (idval < 0)
            {
                SortingParameterId = (BuiltInParameter)idval;
            }

            return SortingParameterId;
        }

        /// <summary>
        /// GetGroupingParametersViewsOrganisation
        /// </summary>
        /// <param name="doc">Het document</param>
        /// <returns> List van parameters</returns>
        public List<Parameter> GetGroupingParametersViewsOrganisation(Document doc)
        {
            // Stays empty when doc is null.
            List<Parameter> resultlist = new List<Parameter>();
            if (doc != null)
            {
                BrowserOrganization sorting = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc);
                BuiltInParameter Partype = BuiltInParameter.INVALID;
                int idval = -1;
                FilteredElementCollector viewcollector = null;
                // Candidate views come from ViewsCollectorInPhase with null as the phase argument.
                viewcollector = ViewsCollectorInPhase(doc, null);
                if (viewcollector != null)
                {
                    foreach (Element elem in viewcollector)
                    {
                        View view = elem as View;
                        if (view != null && !view.IsTemplate)
                        {
                            // Views named exactly 'Project View' are skipped; the count check
                            // below still runs for them.
                            if (view.Name != "Project View") // ALS Project view dan geen met de organisatie genormeerde...
                            {
                                // Each folder item is one grouping level of this view in the
                                // browser organization.
                                IList<FolderItemInfo> groupings = sorting.GetFolderItems(view.Id);
                                foreach (FolderItemInfo group in groupings)
                                {
                                    Partype = BuiltInParameter.INVALID;
                                    string nm = group.Name; // naam is niet de parametername, bij built-ins= niet de naam...
                                    ElementId grpId = group.ElementId;

                                    idval = Utils.GetIdValue(grpId);
                                    // Built-in parameters have negative ids and are fetched on the
                                    // view by enum; any other id is taken as a document element
                                    // whose name is looked up on the view.
                                    if (idval < 0)
                                    {
                                        Partype = (BuiltInParameter)idval;
                                        Parameter parm = view.get_Parameter(Partype);
                                        // Contains compares by reference; the name check below
                                        // also drops a parameter whose definition name is already
                                        // listed, so each name appears once.
                                        if (parm != null && !resultlist.Contains(parm))
                                        {
                                            string testparm0 = parm.Definition.Name; // - litteral API-Name
                                            bool isparmcontainedinlist = (resultlist.Find(x => x.Definition.Name.Equals(parm.Definition.Name)) != null);
                                            if (!isparmcontainedinlist)
                                            {
                                                resultlist.Add(parm);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Als parameter shared of project-instance-parameter is dan wordt de elementid een doc-valid one-value uit te lezen in het doc...
                                        string parameternaam = doc.GetElement(grpId).Name;
                                        // The folder item id points to a parameter element in the
                                        // document; a view that lacks a parameter with that name
                                        // adds nothing.
                                        Parameter parm = view.LookupParameter(parameternaam);
                                        if (parm != null)
                                        {
                                            string testparm1 = parm.Definition.Name; // - litteral API-Name
                                            bool isparmcontainedinlist = (resultlist.Find(x => x.Definition.Name.Equals(parm.Definition.Name)) != null);
                                            if (!isparmcontainedinlist)
                                            {
                                                resultlist.Add(parm);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Native gekozen Organisatie 3 of 4 parameters
                        if (resultlist.Count > 4)
                        {
                            // Stops scanning views once more than four parameters are collected;
                            // the check runs only after a whole view, so one view can push the
                            // count past five.
                            break;
                        }
                    }
                }
            }

            // Parameters come from different views, in the order they were first found.
            return resultlist;
        }

        /// <summary>
        /// GetBrowserOrganizationGroup
        /// </summary>
        /// <param name="doc">Het document</param>
        /// <param name="view">De view</param>
        /// <returns> Autodesk.Revit.DB Builtinparameter (value)</returns>
        public BuiltInParameter GetBrowserOrganizationGroup(Document doc, View view)
        {
            // Stays INVALID when doc or view is null or no folder item of the view has a built-in
            // id.
            BuiltInParameter gparm = BuiltInParameter.INVALID;
            if (doc != null && view != null)
            {
                BrowserOrganization sorting = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc);
                IList<FolderItemInfo> groupings = sorting.GetFolderItems(view.Id);
                List<FolderItemInfo> fi_as_list = groupings.ToList<FolderItemInfo>();
                // Every item is visited and each built-in one overwrites gparm, so the last
                // built-in grouping wins. Example: folders by Discipline, then by a shared
                // parameter, return the built-in Discipline parameter.
                foreach (FolderItemInfo parm in fi_as_list)
                {
                    string parnaam = parm.Name;
                    int idval = Utils.GetIdValue(parm.ElementId);
                    if (idval < 0)
                    {
                        gparm = (BuiltInParameter)idval;
                    }
                }
            }

            return gparm;
        }

        /// <summary>
        /// GetViewsOrganisation
        /// </summary>
        /// <param name="doc">Het document</param>
        public void GetViewsOrganisation(Document doc)
        {
            // Walks the current views browser organization: first its sorting parameter and the
            // names of its parameters, then the folder items of each non-template view; what it
            // reads goes only into locals and no field is set.
            if (doc != null)
            {
                BrowserOrganization sorting = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc);
                if (sorting != null)
                {
                    BuiltInParameter parm = GetSortingParameterViewsOrganisation(doc);
                    int i = 0;
                    foreach (object par in sorting.Parameters)
                    {
                        Parameter p = par as Parameter;
                        if (p != null)
                        {
                            string parnaam = p.Definition.Name;
                        }

                        i++;
                    }
                }

                FilteredElementCollector viewcollector = null;
                viewcollector = ViewsCollectorInPhase(doc, null);
                if (viewcollector != null)
                {
                    foreach (Element elem in viewcollector)
                    {
                        View view = elem as View;
                        if (view != null && !view.IsTemplate)
                        {
                            // Uses the sorting object fetched above for every view.
                            IList<FolderItemInfo> groupings = sorting.GetFolderItems(view.Id);

                            foreach (FolderItemInfo group in groupings)
                            {
                                string nm = group.Name;
                                string grpnaam = group.Name;
                                ElementId grpId = group.ElementId;
                                int idval = Utils.GetIdValue(grpId);
                                if (idval < 0)
                                {
                                    BuiltInParameter Partype = (BuiltInParameter)idval;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameterwaarde as integer bekijken en omzetten tot er passende string uit voortkomt tbv weergave interface en keuze 'secundary'
        /// </summary>
        /// <param name="iveldwaarde">De integer waarde van de parameter</param>
        /// <returns>Een passende string</returns>
        public static string ParmDisiplineIntToString(int iveldwaarde)
        {
            // Codes are matched exactly; any other value, including 0 and sums such as 3, returns
            // an empty string.
            string Strveldwaarde = string.Empty;
            if (iveldwaarde == 1)
            {
                Strveldwaarde = "Architectural";
            }
            else if (iveldwaarde == 2)
            {
                Strveldwaarde = "Structural";
            }
            else if (iveldwaarde == 4)
            {
                Strveldwaarde = "Mechanical";
            }
            else if (iveldwaarde == 8)
            {
                Strveldwaarde = "Electrical";
            }
            else if (iveldwaarde == 16)
            {
                Strveldwaarde = "Plumbing";
            }
            else if (iveldwaarde == 4095)
            {
                Strveldwaarde = "Coordination";
            }

            return Strveldwaarde;
        }

        /// <summary>
        /// ParmDisiplineStringToViewDiscipline
        /// </summary>
        /// <param name="veldwaarde"> Tekstbeschrijvende Parameterwaarde</param>
        /// <returns>Een Autodesk.revit.DB.ViewDiscipline</returns>
        public static ViewDiscipline ParmDisiplineStringToViewDiscipline(string veldwaarde)
        {
            // Text is compared exactly and case-sensitively; unknown or differently cased text
            // leaves the enum's default value.
            ViewDiscipline vd = default(ViewDiscipline);
            if (veldwaarde == "Architectural")
            {
                vd = ViewDiscipline.Architectural;
            }
            else if (veldwaarde == "Structural")
            {
                vd = ViewDiscipline.Structural;
            }
            else if (veldwaarde == "Mechanical")
            {
                vd = ViewDiscipline.Mechanical;
            }
            else if (veldwaarde == "Electrical")
            {
                vd = ViewDiscipline.Electrical;
            }
            else if (veldwaarde == "Plumbing")
            {
                vd = ViewDiscipline.Plumbing;
            }
            else if (veldwaarde == "Coordination")
            {
                vd = ViewDiscipline.Coordination;
            }

            return vd;
        }

        /// <summary>
        /// ParmDisiplineStringToInt
        /// </summary>
        /// <param name="veldwaarde"> Tekstbeschrijvende Parameterwaarde</param>
        /// <returns>Een integer</returns>
        public static int ParmDisiplineStringToInt(string veldwaarde)
        {
            // Inverse of ParmDisiplineIntToString for the six names, e.g. 'Electrical' gives 8 and
            // 8 maps back to 'Electrical'; anything else gives 0, which ZetViewParameter will not
            // write.
            int vd = 0; // 'Combined';
            if (veldwaarde == "Architectural")
            {
                vd = 1; // Architectural;
            }
            else if (veldwaarde == "Structural")
            {
                vd = 2; // Structural;
            }
            else if (veldwaarde == "Mechanical")
            {
                vd = 4; // Mechanical;
            }
            else if (veldwaarde == "Electrical")
            {
                vd = 8; // Electrical;
            }
            else if (veldwaarde == "Plumbing")
            {
                vd = 16; // Plumbing;
            }
            else if (veldwaarde == "Coordination")
            {
                vd = 4095; // Coordination;
            }

            return vd;
        }

        /// <summary>
        /// Overschrijven bestaande viewparameter bij Click OK-button
        /// </summary>
        /// <param name="trans"> Transaction van type transaction</param>
        /// <param name="view"> Autodesk.Revit.DB.View</param>
        /// <param name="parm"> Autodesk.Revit.DB.Parameter</param>
        /// <param name="waarde"> Waarde als string</param>
        /// <returns>True bij succesvolle herwaarding in de view, anders false</returns>
        public static bool ZetViewParameter(Transaction trans, View view, Parameter parm, string waarde)
        {
            // All four preconditions must hold: a transaction in Started state, a view, a
            // parameter and a non-empty value; otherwise false is returned without touching the
            // model.
            if (trans != null &&
                trans.GetStatus() == TransactionStatus.Started &&
                view != null && parm != null &&
                !string.IsNullOrEmpty(waarde))
            {
                try
                {
                    // The Discipline parameter is written as its integer code rather than as
                    // display text.
                    if (parm != null && parm.Definition.Name == "Discipline" && !string.IsNullOrEmpty(waarde))
                    {
                        int viewdiscipline = ParmDisiplineStringToInt(waarde);
                        ForgeTypeId ft = parm.Definition.GetDataType();
                        // Writes only for a known name (code above 0), an empty data type id and a
                        // writable parameter; otherwise control leaves the try and the method
                        // returns false. Example: 'Plumbing' becomes 16 and Set(16) is called.
                        if (viewdiscipline > 0 && ft.Empty() && !parm.IsReadOnly)
                        {
                            return parm.Set(viewdiscipline);
                        }
                    }
                    else
                    {
                        // The parameter is looked up again on the given view, so the value is
                        // written to that view even when parm was read from another element.
                        BuiltInParameter Partype = BuiltInParameter.INVALID;
                        int idval = Utils.GetIdValue(parm.Id);
                        // Negative ids are built-in parameters fetched by enum; other parameters
                        // are found by definition name.
                        if (idval < 0)
                        {
                            Partype = (BuiltInParameter)idval;
                            parm = view.get_Parameter(Partype);
                        }
                        else
                        {
                            // Maar is dan wel grafisch bewerkbare waarde...naam parameter in plaats van Id... niet de orginele bewerkingswaarde als parameter.
                            // Dus aanvullend toch tot parameter getracht te komen zou beter werken.
                            string parameternaam = parm.Definition.Name;
                            parm = view.LookupParameter(parameternaam);
                        }

                        // False when the view lacks the parameter or it is read-only; otherwise
                        // the result of Set is returned.
                        if (parm == null)
                        {
                            return false;
                        }
                        else if (!parm.IsReadOnly)
                        {
                            return parm.Set(waarde);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from reading or writing is caught and the method returns
                    // false.
                    string testmsg = e.Message;
                }
            }

            return false;
        }

        /// <summary>
        /// GetVeldwaarde van een parameter
        /// </summary>
        /// <param name="val">Parameter als Revit-input</param>
        /// <returns>String value als artefact</returns>
        public static string GetVeldwaarde(Parameter val)
        {
            // Empty for null parameters and for parameters without a value.
            string Strveldwaarde = string.Empty;
            if (val != null && val.HasValue)
            {
                // Only non-text parameters are first read as integers; text parameters go straight
                // to AsString below.
                if (val.Definition.GetDataType() != SpecTypeId.String.Text)
                {
                    try
                    {
                        int iveldwaarde = val.AsInteger();
                        if (val.Definition.Name == "Discipline")
                        {
                            // Discipline codes become names, e.g. 2 gives 'Structural'.
                            Strveldwaarde = ParmDisiplineIntToString(iveldwaarde);
                        }
                        else
                        {
                            // Other integers are written in decimal, e.g. an id-valued parameter
                            // gives its number, which the filter comparison in ViewInFilter then
                            // uses.
                            Strveldwaarde = iveldwaarde.ToString();  // For export/ temporary storage use ID-values
                        }
                    }
                    catch (Exception e)
                    {
                        // If AsInteger throws, the value stays empty and the AsString fallback
                        // below is tried.
                        string testmsg = e.Message;
                    }
                }

                // Reached for text parameters, after an exception, or when a Discipline code has
                // no name.
                if (string.IsNullOrEmpty(Strveldwaarde))
                {
                    Strveldwaarde = val.AsString();
                }
            }

            return Strveldwaarde;
        }

        /// <summary>
        /// ViewInFilter controle van het scherm-filter..
        /// </summary>
        /// <param name="vw"> De view als input</param>
        /// <returns>Free pass (True) als filtercriteria niet (meer) gebruikt worden, anders controle.</returns>
        private bool ViewInFilter(View vw)
        {
            // Defaults to passing; only a missing parameter or a value mismatch turns it false.
            bool vifilter = true;

            // Alleen filteren als project document..
            if (doc == null || !doc.IsValidObject || doc.IsFamilyDocument)
            {
                // doc here is the instance member, not a parameter; without a valid project
                // document every view passes.
                return vifilter;
            }

            // Null views and templates pass without checks.
            if (vw != null && !vw.IsTemplate)
            {
                if (Filter1Parameter != null || Filter2Parameter != null)
                {
                    // Eerst Filter1Parameter controleren, dan Filter2Parameter als laatste...
                    for (int i = 0; i < 2; i++)
                    {
                        // Slot 0 uses Filter1Parameter with Filter1Waarde, slot 1 uses
                        // Filter2Parameter with Filter2Waarde, in that order.
                        Parameter filterparm = null;
                        string filterwaarde = string.Empty;
                        if (i == 0)
                        {
                            filterparm = Filter1Parameter;
                            filterwaarde = Filter1Waarde;
                        }
                        else if (i == 1)
                        {
                            filterparm = Filter2Parameter;
                            filterwaarde = Filter2Waarde;
                        }
                        else
                        {
                            continue;
                        }

                        // A slot with no parameter or an empty value is skipped, so one active
                        // filter is enough.
                        if (filterparm != null && !string.IsNullOrEmpty(filterwaarde))
                        {
                            string nm = string.Empty;

                            // Gevonden parameter obv idval is builtin-param, kan ook customparameter zijn.
                            BuiltInParameter filterPartype = BuiltInParameter.INVALID;
                            Parameter filterparmtest = null;
                            int idval = Utils.GetIdValue(filterparm.Id);
                            // Negative id values mark built-in parameters, fetched on the view by
                            // enum; any other id falls back to a lookup by definition name.
                            if (idval < 0)
                            {
                                filterPartype = (BuiltInParameter)idval;
                            }

                            if (filterPartype == BuiltInParameter.INVALID)
                            {
                                nm = filterparm.Definition.Name;
                                filterparmtest = vw.LookupParameter(nm);
                            }
                            else
                            {
                                filterparmtest = vw.get_Parameter(filterPartype);
                            }

                            // The first failing slot ends the loop; a view lacking the filter
                            // parameter fails.
                            if (filterparmtest == null)
                            {
                                vifilter = false;
                                break;
                            }
                            else if (filterparmtest != null && GetVeldwaarde(filterparmtest) != filterwaarde)
                            {
                                // Values are compared as GetVeldwaarde text, exactly and
                                // case-sensitively. Example: Filter1Waarde 'Structural' on
                                // Discipline passes a view whose code is 2 and rejects one whose
                                // code is 1.
                                vifilter = false;
                                break;
                            }
                        }
                    }
                }
            }

            return vifilter;
        }

        /// <summary>
        /// Lees de planviews met ReadPlans
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="actPhase">new ElementId actPhase voor het creeren nieuwe views en voor het filteren op inhoud</param>
        /// <param name="BouwlaagIndx">integer van het niveau uit Levels-vector met de klassen</param>
        /// <param name="Werkblad">Werkviews wel of niet opnemen</param>
        public void ReadPlans(Document doc, ElementId actPhase, int BouwlaagIndx, bool Werkblad = false)
        {
            // Plans is replaced on each call; with no collector or with Levels null it stays
            // empty.
            Plans = new List<PlanRecord>();
            int i = 0;
            Level lvl;
            FilteredElementCollector viewcollector = null;
            viewcollector = ViewsCollectorInPhase(doc, actPhase);
            if (viewcollector != null && Levels != null)
            {
                // Clamps the index into the Levels range, e.g. 7 with five levels becomes 4 and -3
                // becomes 0; with an empty Levels list the second clamp leaves -1.
                if (BouwlaagIndx < 0)
                {
                    BouwlaagIndx = 0;
                }

                if (BouwlaagIndx >= Levels.Count)
                {
                    BouwlaagIndx = Levels.Count - 1;
                }

                // An empty title means no level filter, so plans of every level are kept; that
                // happens when Levels is empty or the lookup throws.
                string bouwlaagtitel = string.Empty;
                try
                {
                    // Levels is sorted highest first by ReadLevels, so index 0 is the top level.
                    if (BouwlaagIndx >= 0)
                    {
                        bouwlaagtitel = Levels[BouwlaagIndx].Level.Name;
                    }
                }
                catch (Exception e)
                {
                    string testmsg = e.Message;
                }

                foreach (View view in viewcollector)
                {
                    // Templates and views rejected by ViewInFilter are skipped before the view
                    // type is looked at.
                    if (!view.IsTemplate && ViewInFilter(view))
                    {
                        ViewType viewtype = view.ViewType;
                        switch (viewtype)
                        {
                            case ViewType.FloorPlan:
                            case ViewType.CeilingPlan:
                            case ViewType.AreaPlan:
                            case ViewType.EngineeringPlan:
                                // Werk-planviews (doc.Parameter: NLRS_PR_project_browser_level1, value WV of Title on Sheet staat 'Niet voor Afdrukken' of 'Niet voor Sheet' )
                                if (Werkblad == IsWorkView(view))
                                {
                                    // Unlike ReadThreeDs and ReadElevations there is no
                                    // family-document bypass: work-view status must equal
                                    // Werkblad, and detail views are left out.
                                    if (!IsDetailView(doc, view))
                                    {
                                        // A plan without a generating level gets an empty level
                                        // name and is kept only when no level filter applies.
                                        lvl = view.GenLevel;
                                        string testbouwlaag = string.Empty;
                                        if (lvl != null)
                                        {
                                            testbouwlaag = lvl.Name;
                                        }

                                        // Levels are matched by name, not by id, so two levels
                                        // with the same name both match.
                                        if (testbouwlaag == bouwlaagtitel || string.IsNullOrEmpty(bouwlaagtitel))
                                        {
                                            View v = view;
                                            if (v != null)
                                            {
                                                // PlanFullName is the combo-box name and serves as
                                                // the second sort key after ViewType.
                                                PlanRecord pr = new PlanRecord
                                                {
                                                    PlanNumber = i,
                                                    PlanView = v,
                                                    PlanName = v.getViewName(),
                                                    PlanFullName = GetPlanViewNameComboBox(v),
                                                    PlanTitle = v.Title,
                                                    PlanType = viewtype.ToString(),
                                                    ViewType = viewtype
                                                };
                                                Plans.Add(pr);
                                                i++;
                                            }
                                        }
                                    }
                                }

                                // Non-plan view types reach default and are ignored.
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Sorteer op viewtype en daarna op naam
                Plans = Plans.OrderBy(x => x.ViewType).ThenBy(y => y.PlanFullName).ToList();
            }
        }

        /// <summary>
        /// GetPlanViewPlanName (geheel eigen) plannaam afgeleid obv logica
        /// </summary>
        /// <param name="name">plannaam</param>
        /// <param name="plantitle">title van het plan, toegevoegd aan de plannaam.</param>
        /// <param name="viewtype">viewtype van het plan; bij FloorPlan blijft de plannaam ongewijzigd.</param>
        /// <returns>string bewerking</returns>
        private static string GetPlanViewPlanName(string name, string plantitle, ViewType viewtype)
        {
            // Floor plans and empty titles return the name unchanged.
            string plannaam = name;
            if (!string.IsNullOrEmpty(plantitle) && viewtype != ViewType.FloorPlan)
            {
                // Cuts the title at ': ' plus the name when that occurs past index 2, so the name
                // is not repeated. Example: name 'L1', title 'Area Plan (Gross): L1' gives index
                // 17, title 'Area Plan (Gross)' and result 'L1 | Area Plan (Gross)'. A match at
                // index 0 to 2, or none, keeps the whole title.
                int indxbouwlaagnaam = plantitle.IndexOf(": " + plannaam);
                if (indxbouwlaagnaam > 2)
                {
                    plantitle = plantitle.Remove(indxbouwlaagnaam);
                }

                plannaam = plannaam + " | " + plantitle;
            }

            return plannaam;
        }

        /// <summary>
        /// GetPlanViewNameComboBox (geheel eigen) plannaam afgeleid obv logica
        /// </summary>
        /// <param name="planrecord">object onder loep.</param>
        /// <returns>string</returns>
        public static string GetPlanViewNameComboBox(PlanRecord planrecord)
        {
            // For records built by ReadPlans this gives the same text as PlanFullName when the
            // view name is not empty, since the same name, title and type are used.
            return GetPlanViewPlanName(planrecord.PlanName, planrecord.PlanTitle, planrecord.ViewType);
        }

        /// <summary>
        /// GetPlanViewNameComboBox is een overload met een viewobject als input
        /// </summary>
        /// <param name="plan">object onder loep.</param>
        /// <returns>string</returns>
        public static string GetPlanViewNameComboBox(View plan)
        {
            // Null views and empty names return an empty string; views other than the four plan
            // types keep their plain name.
            string strplanname = string.Empty;
            if (plan != null)
            {
                strplanname = plan.getViewName();
                if (!string.IsNullOrEmpty(strplanname))
                {
                    if (plan.ViewType == ViewType.FloorPlan || plan.ViewType == ViewType.AreaPlan
                       || plan.ViewType == ViewType.CeilingPlan || plan.ViewType == ViewType.EngineeringPlan) // filter...
                    {
                        strplanname = GetPlanViewPlanName(strplanname, plan.Title, plan.ViewType);
                    }
                }
            }

            return strplanname;
        }

        /// <summary>
        /// GetViewTypeNameInterface is een overload met een planrecord als input
        /// </summary>
        /// <param name="planrecord">object onder loep.</param>
        /// <returns>string</returns>
        public static string GetViewTypeNameInterface(PlanRecord planrecord)
        {
            // Maps the stored type string, e.g. 'CeilingPlan' to vtCeiling.
            return GetViewTypeNameInterface(planrecord.PlanType);
        }

        /// <summary>
        /// GetViewTypeNameInterfaceByString
        /// </summary>
        /// <param name="PlanType">PlanType</param>
        /// <returns>string</returns>
        public static string GetViewTypeNameInterfaceByString(string PlanType)
        {
            // Same mapping as GetViewTypeNameInterface(string), under a name that avoids overload
            // resolution.
            return GetViewTypeNameInterface(PlanType);
        }

        /// <summary>
        /// GetViewTypeNameInterface is een overload met een planviewobject als input
        /// </summary>
        /// <param name="plan">object onder loep.</param>
        /// <returns>string</returns>
        public static string GetViewTypeNameInterface(View plan)
        {
            // Uses the enum's name, so the mapping works on strings such as 'AreaPlan'.
            return GetViewTypeNameInterface(plan.ViewType.ToString());
        }

        /// <summary>
        /// Geheel eigen 'soortnaam...' voor combobox
        /// </summary>
        /// <param name="plantypenaam">object onder loep.</param>
        /// <returns>string</returns>
        public static string GetViewTypeNameInterface(string plantypenaam)
        {
            // Only the three names below are replaced, by vtArea, vtCeiling and vtEngineering; any
            // other text, such as 'FloorPlan', is returned as given.
            string plantypenaaminterface = plantypenaam;
            if (plantypenaaminterface == "AreaPlan")
            {
                plantypenaaminterface = vtArea;
            }

            if (plantypenaaminterface == "CeilingPlan")
            {
                plantypenaaminterface = vtCeiling;
            }

            if (plantypenaaminterface == "EngineeringPlan")
            {
                plantypenaaminterface = vtEngineering;
            }

            return plantypenaaminterface;
        }

        /// <summary>
        /// StrippedPlanViewNameComboBox eenvoudige conversie van de comobobox-plannaam naar planName.
        /// Alleen bruikbaar als soortnaam in haakjes aan planname toegevoegd is.
        /// </summary>
        /// <param name="ComboBoxNaam">object onder loep.</param>
        /// <returns>string</returns>
        public static string StrippedPlanViewNameComboBox(string ComboBoxNaam)
        {
            string ViewNaam = ComboBoxNaam;
            try
            {
                // Contains is ordinal and case-sensitive while IndexOf ignores case, so only the
                // exact casing triggers a strip, which then cuts everything from the first
                // occurrence on. Example: 'L2 (Ceiling Plan)' becomes 'L2'; names joined with ' |
                // ' pass through unchanged.
                if (ViewNaam.Contains(" (Area Plan)"))
                {
                    int indxbouwlaagnaam = ViewNaam.IndexOf(" (Area Plan)", StringComparison.CurrentCultureIgnoreCase);
                    ViewNaam = ViewNaam.Remove(indxbouwlaagnaam);
                }

                // The three suffixes are checked in turn on the already shortened text.
                if (ViewNaam.Contains(" (Ceiling Plan)"))
                {
                    int indxbouwlaagnaam = ViewNaam.IndexOf(" (Ceiling Plan)", StringComparison.CurrentCultureIgnoreCase);
                    ViewNaam = ViewNaam.Remove(indxbouwlaagnaam);
                }

                if (ViewNaam.Contains(" (Structural Plan)"))
                {
                    int indxbouwlaagnaam = ViewNaam.IndexOf(" (Structural Plan)", StringComparison.CurrentCultureIgnoreCase);
                    ViewNaam = ViewNaam.Remove(indxbouwlaagnaam);
                }
            }
            catch (Exception e)
            {
                // A null input throws inside the try; the exception is caught and null is
                // returned.
                string testmsg = e.Message;
            }

            return ViewNaam;
        }

        /// <summary>
        /// ReadElevations leest de aanzichtviews uit Revit, geheel onafhankelijk van markers en sheetrelatie.
        /// </summary>
        /// <param name="doc">Document als inputparameter</param>
        /// <param name="actPhase">new ElementId actPhase voor het creeren nieuwe views en voor het filteren op inhoud</param>
        /// <param name="Werkblad">Werkviews wel of niet opnemen</param>
        public void ReadElevations(Document doc, ElementId actPhase, bool Werkblad = false)
        {
            // Replaces Elevations, the list ReadElevationsMarkers also fills.
            Elevations = new List<ElevationRecord>();
            int i = 0;
            FilteredElementCollector viewcollector = null;

            // Instellingen in de Project Browser Organisatie (POB) hebben invloed op de zichtbaarheid van items.
            viewcollector = ViewsCollectorInPhase(doc, actPhase);
            if (viewcollector != null)
            {
                foreach (View view in viewcollector)
                {
                    // Only non-template elevation views accepted by ViewInFilter are considered;
                    // detail views are dropped next.
                    if (!view.IsTemplate && ViewInFilter(view) &&
                        view.ViewType == ViewType.Elevation)
                    {
                        if (!IsDetailView(doc, view))
                        {
                            // Family documents keep every remaining view; otherwise work-view
                            // status must equal Werkblad.
                            if (doc.IsFamilyDocument || Werkblad == IsWorkView(view))
                            {
                                View v = view;
                                if (v != null)
                                {
                                    // Angle comes from GetKijkhoek and is the sort key below;
                                    // ElevationNumber follows collector order, not the sorted
                                    // order.
                                    ElevationRecord el = new ElevationRecord
                                    {
                                        ElevationNumber = i,
                                        ElevationView = v,
                                        ElevationName = v.getViewName(),
                                        ElevationTitle = v.Title,
                                        EyeP = 0.0,
                                        FocP = 0.0,
                                        Angle = GetKijkhoek(doc, v)
                                    };
                                    Elevations.Add(el);
                                    i++;
                                }
                            }
                        }
                    }
                }

                // Sorteer aanzicht op kijkhoek
                if (AanzichtenInKlokRichting)
                {
                    // Sorted by Angle, largest first.
                    Elevations = Elevations.OrderByDescending(x => x.Angle).ToList();
                    return;
                }

                // Ends with the same ordering by Angle, largest first, as the branch above.
                Elevations = Elevations.OrderByDescending(x => x.Angle).ToList();
            }
        }
    }
}
