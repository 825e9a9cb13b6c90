/*
 * Collects the document's section and detail views into sorted record lists, derives level tops
 * and heights from the Levels records, computes view angles and 3D orientations, and starts the
 * insertion of new views. Each Insert method stores the document in the shared doc field,
 * snapshots every view into currentViews, registers (once) and enables an updater triggered on
 * element addition, subscribes a command-ended handler and posts a built-in Revit command. When
 * that command ends, the 3D and plan handlers re-collect the views and treat any view whose Id is
 * absent from the snapshot as new. They then write the title and browser parameters in one
 * transaction and rename the view if needed. The handlers depend on doc and currentViews, so an
 * Insert call must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using ElementId = Autodesk.Revit.DB.ElementId;
using Transaction = Autodesk.Revit.DB.Transaction;
using Path = System.IO.Path;
using Line = Autodesk.Revit.DB.Line;
using Transform = Autodesk.Revit.DB.Transform;
using Level = Autodesk.Revit.DB.Level;
using View3D = Autodesk.Revit.DB.View3D;
using ZenneZo;

namespace LanlaVo.Navigator
{
    public partial class ViewCommon
    {
        /// <summary>
        /// Linear search by element Id, returning false for a null collection. Each element is cast
        /// to View, so the list must hold only views, as the lists built from the View-class
        /// collectors below do. The command-ended handlers use this to find views that were absent
        /// from the snapshot.
        /// </summary>
        private bool ViewInColl(View view, List<Element> coll)
        {
            var ret = false;
            if (coll != null)
            {
                foreach (var v in coll)
                {
                    if (((View)v).Id == view.Id)
                    {
                        ret = true;
                        break;
                    }
                }
                return ret;
            }
            return ret;
        }
        /// <summary>
        /// kijkhoek instellen
        /// </summary>
        public double GetKijkhoek(Document doc, View view = null)
        {
            // The angle stays 0 when there is no view at all, or when the view is neither an
            // elevation nor a section.
            var angle = 0.0;
            if (view == null)
            {
                view = doc.ActiveView;
            }
            if (view != null)
            {
                if ((view.ViewType == ViewType.Elevation) || (view.ViewType == ViewType.Section))
                {
                    // The reference direction is the model X axis, whatever its variable name
                    // says.
                    var revit_north = new XYZ(1, 0, 0);

                    // Gives the angle in radians, measured around the Z axis, from the view's
                    // right direction to the X axis.
                    angle = view.RightDirection.AngleOnPlaneTo(revit_north, XYZ.BasisZ);

                    if (angle < 0 && Math.Abs(angle) > 0.001)
                    // Revit sometimes gives us values of negative zero. It appears Sketchup doesn't handle this,
                    // so we avoid the condition here.
                    {
                        // Up the angle by 360 degrees, to get a positive angle
                        angle += Math.PI * 2.0;
                    }

                    if (Math.Abs(angle) > (Math.PI * 2.0 - 0.001))
                    // This value can only be between 0(inclusive) and 2PI(not inclusive)
                    {
                        // We are at 360 degrees. Set to 0degrees
                        angle -= Math.PI * 2.0;
                    }
                    // Near-zero angles (below 0.05 rad, about 2.9 degrees) are pushed up by a full
                    // turn when AanzichtenInKlokRichting is false. For example, 0.02 becomes about
                    // 6.303, so such a view reports roughly 2π instead of 0.
                    if (!AanzichtenInKlokRichting && Math.Abs(angle) < 0.05)
                    {
                        angle = angle + (Math.PI * 2.0);
                    }
                }
            }

            return angle;
        }
        /// <summary>
        /// Lees al de sectietekeningen uit
        /// </summary>
        public void ReadSections(Document doc, ElementId actPhase, bool Werkblad = false)
        {
            // The list is rebuilt on every call, so results from an earlier phase or mode are
            // dropped. When the collector is null, Sections stays empty.
            Sections = new List<SectionRecord>();
            // Numbers are handed out in collector order before the sort below, so after sorting
            // SectionNumber no longer matches the list position.
            int sectionNumber = 0;
            FilteredElementCollector filteredView = null;
            filteredView = ViewsCollectorInPhase(doc, actPhase);
            if (filteredView != null)
            {
                foreach (Autodesk.Revit.DB.View ev in filteredView)
                {
                    if (!ev.IsTemplate)
                    {
                        if (ViewInFilter(ev))
                        {
                            ViewType viewType = ev.ViewType;
                            if (viewType == ViewType.Section)
                            {
                                // Sections that IsDetailView recognises are left out here, and
                                // ReadDetails picks them up instead.
                                if (!IsDetailView(doc, ev))
                                {
                                    // In a family document every section is kept. In a project,
                                    // only views whose IsWorkView result equals the Werkblad
                                    // argument are kept, so one call returns either the work views
                                    // or the other views, never both.
                                    if ((doc.IsFamilyDocument) || (Werkblad == IsWorkView(ev)))
                                    {
                                        Autodesk.Revit.DB.View sectionView = ev as Autodesk.Revit.DB.View;
                                        if (sectionView != null)
                                        {
                                            // EyeP and FocP start at zero and are not derived from
                                            // the view here.
                                            SectionRecord sect = new SectionRecord
                                            {
                                                SectionNumber = sectionNumber,
                                                SectionView = sectionView,
                                                SectionName = sectionView.getViewName(),
                                                SectionTitle = sectionView.Title,
                                                SectionType = viewType.ToString(),
                                                EyeP = 0.0,
                                                FocP = 0.0
                                            };
                                            Sections.Add(sect);
                                            sectionNumber++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // OrderBy is a stable sort with the default string comparer, so views with equal
                // names keep their collector order.
                Sections = Sections.OrderBy(x => x.SectionName).ToList();
            }
        }
        /// <summary>
        /// Lees de details uit
        /// </summary>
        public void ReadDetails(Document doc, ElementId actPhase, bool Werkblad = false)
        {
            // Mirrors ReadSections but selects Detail views plus any view IsDetailView accepts,
            // the complement of the exclusion made there. No family-document exemption applies
            // here, so the Werkblad match is always required.
            Details = new List<SectionRecord>();
            int sectionNumber = 0;
            FilteredElementCollector filteredView = null;
            filteredView = ViewsCollectorInPhase(doc, actPhase);
            if (filteredView != null)
            {
                // Any exception during collection or sorting is swallowed. Details then keeps the
                // records added before the failure, unsorted.
                try
                {
                    foreach (Autodesk.Revit.DB.View ev in filteredView)
                    {
                        if (!ev.IsTemplate)
                        {
                            if (ViewInFilter(ev))
                            {
                                ViewType viewType = ev.ViewType;
                                if ((viewType == ViewType.Detail) || (IsDetailView(doc, ev)))
                                {
                                    if (Werkblad == IsWorkView(ev))
                                    {
                                        Autodesk.Revit.DB.View detailView = ev as Autodesk.Revit.DB.View;
                                        if (detailView != null)
                                        {
                                            SectionRecord sect = new SectionRecord
                                            {
                                                SectionNumber = sectionNumber,
                                                SectionView = detailView,
                                                SectionName = detailView.getViewName(),
                                                SectionTitle = detailView.Title,
                                                SectionType = viewType.ToString(),
                                                EyeP = 0.0,
                                                FocP = 0.0
                                            };
                                            Details.Add(sect);
                                            sectionNumber++;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // Sorting by name here matches the order used for Sections.
                    Details = Details.OrderBy(x => x.SectionName).ToList();
                }
                catch (Exception ex)
                {
                }

            }
        }
        /// <summary>
        /// geef onderkant van de bouwlaag met naam BouwlaagNaam
        /// </summary>
        public double BouwlaagOnderkant(string BouwlaagNaam)
        {
            // Returns the elevation of the first record with an exactly matching name among the
            // first NumLevels entries. When no name matches it returns 0, the same value a level
            // at elevation zero would give.
            double onderkant = 0;
            int levInd = 0;
            foreach (LevelRecord lev in Levels)
            {
                // Entries at index NumLevels or beyond are skipped, so Levels may hold more
                // records than NumLevels counts.
                if (levInd < this.NumLevels)
                {
                    if (lev.LevelName == BouwlaagNaam)
                    {
                        onderkant = lev.LevelElevation;
                        return onderkant;
                    }
                }
                levInd += 1;
            }
            return onderkant;
        }
        /// <summary>
        /// geef boovenkant van de bouwlaag met naam BouwlaagNaam
        /// </summary>
        public double BouwlaagBovenkant(string BouwlaagNaam)
        {
            // boveelev starts at -1 as a "no gap found yet" marker and ends as the smallest
            // positive distance from the named level's bottom to any higher level. Example: levels
            // at 0, 3 and 6 with the name of the level at 3 give onderkant 3, a single candidate 6
            // with dif 3, and a result of 6.
            double boveelev = -1;
            double dif;
            bool allmin = true;
            // An unknown name yields onderkant 0, so the top becomes the lowest level above
            // elevation 0.
            double onderkant = this.BouwlaagOnderkant(BouwlaagNaam);
            int levInd = 0;
            foreach (LevelRecord lev in Levels)
            {
                if (lev != null)
                {
                    if (levInd < this.NumLevels)
                    {
                        // Only strictly higher levels count, so a level at the same elevation as
                        // the named one never yields a zero gap.
                        if (lev.LevelElevation > onderkant)
                        {
                            dif = lev.LevelElevation - onderkant;
                            if (boveelev < 0)
                            {
                                boveelev = dif;
                                allmin = false;
                            }
                            else
                            {
                                if (dif < boveelev)
                                {
                                    boveelev = dif;
                                    allmin = false;
                                }
                            }
                        }
                    }
                }
                levInd += 1;
            }
            if (allmin)
            {
                boveelev = 15; // zo hoog is de top, als BouwlaagNaam de hoogste bouwlaag is
            }
            return ((onderkant + boveelev));
        }
        /// <summary>
        /// The result is the gap to the nearest higher level, or 15 for the highest level. With
        /// levels at 0, 3 and 6, the level at 3 gives 6 - 3 = 3. BouwlaagOnderkant runs twice here:
        /// once directly and once inside BouwlaagBovenkant.
        /// </summary>
        public double BouwlaagHoogte(string BouwlaagNaam)
        {
            double onderkant = this.BouwlaagOnderkant(BouwlaagNaam);
            double bovenkant = this.BouwlaagBovenkant(BouwlaagNaam);
            return bovenkant - onderkant;
        }
        /// <summary>
        /// Zet het viewtemplate met name in ViewTemplateName op de actieve view
        /// </summary>
        public void ApplyViewTemplateToActiveView(Document doc, string ViewTemplateName)
        {
            // The query is deferred and only runs at First() inside the transaction. The name
            // match is exact and case-sensitive. If several templates share the name, the first
            // one collected wins, and if none match, First throws before Commit is reached.
            var viewTemplate     // The filtered collector is cast so that the Views can be searched
              = from v
                in new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View)).Cast<View>()
                where v.IsTemplate
                   && v.getViewName() == ViewTemplateName  // the view template name is checked
                select v;
            using (Transaction t = new Transaction(doc, "SOLRADEX: Activeer viewtemplate"))
            {
                t.Start();
                doc.ActiveView.ViewTemplateId = viewTemplate.First().Id;
                t.Commit();
            }
        }
        /// <summary>
        /// hoorijaontale en verticale hoek in graden van kijkhoek in vector omzetten
        /// </summary>
        private XYZ VectorFromHorizVertAngles(double angleHorizD, double angleVertD)
        {
            // Converts degrees to radians and builds a unit vector from spherical angles: the
            // horizontal angle turns in the XY plane from +X, and the vertical angle lifts towards
            // +Z. Example: 90 and 0 give about (0, 1, 0), while 0 and 90 give about (0, 0, 1).
            double dtor = Math.PI / 180.0;
            double angleHoriz = (angleHorizD * dtor);
            double angleVert = (angleVertD * dtor);

            double x = Math.Cos(angleVert) * Math.Cos(angleHoriz);
            double y = Math.Cos(angleVert) * Math.Sin(angleHoriz);
            double z = Math.Sin(angleVert);
            return new XYZ(x, y, z);
        }
        /// <summary>
        /// perspectief opbouwen
        /// </summary>
        public ViewOrientation3D CreatePerspectief(XYZ eye, double angleHorizD, double angleVertD)
        {
            // The up vector uses the same horizontal angle with the vertical angle raised by 90
            // degrees. It is therefore perpendicular to the forward vector and lies in the same
            // vertical plane. Example: 0 and 0 give forward (1, 0, 0) and up about (0, 0, 1).
            XYZ forward = VectorFromHorizVertAngles(angleHorizD, angleVertD);
            XYZ upward = VectorFromHorizVertAngles(angleHorizD, angleVertD + 90.0);
            // ViewOrientation3D takes the eye position first, then the up direction, then the
            // forward direction.
            return new ViewOrientation3D(eye, upward, forward);
        }
        /// <summary>
        /// Voeg een aanzichttekening toe
        /// </summary>
        public Autodesk.Revit.UI.Result InsertElevation(Document document)
        {
            // doc is shared state that the command-ended handler reads later, so it is set before
            // anything is registered.
            doc = document;
            if (UiApplication != null && doc != null)
            {
                ElevationUpdater eu = new ElevationUpdater(UiApplication.ActiveAddInId);
                // Snapshot of all views before the command runs. The handler compares against it
                // to find the views the command created.
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                currentViews = viewCollector.ToList<Element>();
                newElevations = null;
                upElevationId = eu.GetUpdaterId();
                // The updater is registered and its trigger added only once. Later calls just
                // re-enable it.
                if (!UpdaterRegistry.IsUpdaterRegistered(upElevationId))
                {
                    UpdaterRegistry.RegisterUpdater(eu);
                    ElementCategoryFilter catFilterEla = new ElementCategoryFilter(BuiltInCategory.OST_Sections);
                    // The trigger fires when elements of the section category are added.
                    UpdaterRegistry.AddTrigger(upElevationId, catFilterEla, Element.GetChangeTypeElementAddition());
                }
                // Enabled on every call because handlers switch their updater off once they find
                // new views.
                UpdaterRegistry.EnableUpdater(upElevationId);
                // A fresh monitor is created on each call, and the handler is attached to it.
                RevitCommandEndedMonitor monitor = new RevitCommandEndedMonitor(UiApplication);
                monitor.CommandEnded += OnElevationCommandEnded;
                RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.Elevation);
                // PostCommand only queues the command to run after this API call returns.
                // Succeeded therefore means the command was posted, not that a view exists yet.
                UiApplication.PostCommand(commandId);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                // Nothing is registered or posted when there is no UiApplication or no document.
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Voeg een perspectieftekening toe
        /// </summary>
        public Autodesk.Revit.UI.Result InsertThreeD(Document document, int perspectieftype = 0)
        {
            doc = document;

            if (UiApplication != null && doc != null)
            {
                ThreeDUpdater td = new ThreeDUpdater(UiApplication.ActiveAddInId);
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                currentViews = viewCollector.ToList<Element>();
                // Cleared so that the handler's collection replaces any list left from an earlier
                // insert.
                newThreeDs = null;
                upThreeDId = td.GetUpdaterId();
                if (!UpdaterRegistry.IsUpdaterRegistered(upThreeDId))
                {
                    UpdaterRegistry.RegisterUpdater(td);
                    // The 3D updater triggers on additions in the viewers category.
                    ElementCategoryFilter catFilter3D = new ElementCategoryFilter(BuiltInCategory.OST_Viewers);
                    UpdaterRegistry.AddTrigger(upThreeDId, catFilter3D, Element.GetChangeTypeElementAddition());
                }
                UpdaterRegistry.EnableUpdater(upThreeDId);
                RevitCommandEndedMonitor monitor = new RevitCommandEndedMonitor(UiApplication);
                monitor.CommandEnded += OnThreeDCommandEnded;
                // Type 0 posts the default 3D view command and type 1 posts the camera command.
                // Any other value leaves commandId null when it is passed to PostCommand.
                RevitCommandId commandId = null;
                if (perspectieftype == 0)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.DefaultThreeDView);
                }
                if (perspectieftype == 1)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.Camera);
                }
                UiApplication.PostCommand(commandId);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Voeg een plantekening toe
        /// </summary>
        public Autodesk.Revit.UI.Result InsertPlan(Document document, int plantype = 0)
        {
            doc = document;
            if (UiApplication != null && doc != null)
            {
                PlanUpdater pu = new PlanUpdater(UiApplication.ActiveAddInId);
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                currentViews = viewCollector.ToList<Element>();
                newPlans = null;
                upPlanId = pu.GetUpdaterId();
                if (!UpdaterRegistry.IsUpdaterRegistered(upPlanId))
                {
                    UpdaterRegistry.RegisterUpdater(pu);
                    // Like the 3D updater, the plan updater triggers on the viewers category.
                    ElementCategoryFilter catPlanFilter = new ElementCategoryFilter(BuiltInCategory.OST_Viewers);
                    UpdaterRegistry.AddTrigger(upPlanId, catPlanFilter, Element.GetChangeTypeElementAddition());
                }
                UpdaterRegistry.EnableUpdater(upPlanId);
                RevitCommandEndedMonitor monitor = new RevitCommandEndedMonitor(UiApplication);
                monitor.CommandEnded += OnPlanCommandEnded;
                // Plan types map as follows: 0 is floor plan, 1 is reflected ceiling plan, 2 is
                // area plan and 3 is structural plan. Any other value leaves commandId null when
                // it reaches PostCommand.
                RevitCommandId commandId = null;
                if (plantype == 0)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.FloorPlan);
                }
                if (plantype == 1)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.ReflectedCeilingPlan);
                }
                if (plantype == 2)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.AreaPlan);
                }
                if (plantype == 3)
                {
                    commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.StructuralPlan);
                }
                UiApplication.PostCommand(commandId);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Voeg een doorsneden tekening toe
        /// </summary>
        public Autodesk.Revit.UI.Result InsertSection(Document document)
        {
            doc = document;
            if (UiApplication != null && doc != null)
            {
                SectionUpdater su = new SectionUpdater(UiApplication.ActiveAddInId);
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                currentViews = viewCollector.ToList<Element>();
                newSections = null;
                upSectionId = su.GetUpdaterId();
                if (!UpdaterRegistry.IsUpdaterRegistered(upSectionId))
                {
                    UpdaterRegistry.RegisterUpdater(su);
                    // The section updater uses the same section category trigger as the elevation
                    // updater.
                    ElementCategoryFilter catFilter = new ElementCategoryFilter(BuiltInCategory.OST_Sections);
                    UpdaterRegistry.AddTrigger(upSectionId, catFilter, Element.GetChangeTypeElementAddition());
                }
                UpdaterRegistry.EnableUpdater(upSectionId);
                RevitCommandEndedMonitor monitor = new RevitCommandEndedMonitor(UiApplication);
                monitor.CommandEnded += OnSectionCommandEnded;
                RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.Section);
                UiApplication.PostCommand(commandId);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Voeg een inzoomtekening toe
        /// </summary>
        public Autodesk.Revit.UI.Result InsertCallOut(Document document)
        {
            doc = document;
            if (UiApplication != null && doc != null)
            {
                CallOutUpdater cu = new CallOutUpdater(UiApplication.ActiveAddInId);
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                currentViews = viewCollector.ToList<Element>();
                newCallOuts = null;
                upCallOutId = cu.GetUpdaterId();
                if (!UpdaterRegistry.IsUpdaterRegistered(upCallOutId))
                {
                    UpdaterRegistry.RegisterUpdater(cu);
                    // Triggers on added callouts, and the posted command is the rectangular
                    // callout.
                    ElementCategoryFilter catCallOutFilter = new ElementCategoryFilter(BuiltInCategory.OST_Callouts);
                    UpdaterRegistry.AddTrigger(upCallOutId, catCallOutFilter, Element.GetChangeTypeElementAddition());
                }
                UpdaterRegistry.EnableUpdater(upCallOutId);
                RevitCommandEndedMonitor monitor = new RevitCommandEndedMonitor(UiApplication);
                monitor.CommandEnded += OnCallOutCommandEnded;
                RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.CalloutRectangular);
                UiApplication.PostCommand(commandId);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Acts only on the parameter named "Title on Sheet". In work-view mode it writes a fixed
        /// text instead of the given title. The result becomes true once the name matches and Set
        /// does not throw, whatever Set itself returns. A null title means nothing is written and
        /// false is returned, and an exception is swallowed with false returned.
        /// </summary>
        private bool SetParameterTitleOnSheet(Parameter param, string TitelOpAfdruk, bool WerkbladMode)
        {
            var rt = false;
            try {
                if (param.Definition.Name == "Title on Sheet" && TitelOpAfdruk != null)
                {
                    if (WerkbladMode)
                    {
                        param.Set("Werkblad, niet voor afdruk");
                    }
                    else
                    {
                        param.Set(TitelOpAfdruk);
                    }
                    rt = true;
                }
            }
            catch (Exception ex)
            {
                var txt = ex.Message;
            }
            return rt;
        }
        private bool SetParameterCodeLacs(Parameter param, Autodesk.Revit.DB.View view)
        {
            var rt = false;
            try
            {
                // IsDetailView below reads the shared doc field, so this depends on doc already
                // being set by an Insert call.
                if (view != null && param != null && param.Definition.Name == "NLRS_PR_code_lacs")
                {

                    // The branches are tested in order, so a detail check runs before the
                    // elevation and section check. A section that IsDetailView accepts gets
                    // "A(21)", not "L(--)". Floor plans have no branch of their own and fall
                    // through to "L(2-)".
                    if (view.ViewType == ViewType.EngineeringPlan)
                    {
                        param.Set("L(28)");
                    }
                    else if (view.ViewType == ViewType.AreaPlan)
                    {
                        param.Set("L(--)");
                    }
                    else if (view.ViewType == ViewType.CeilingPlan)
                    {
                        param.Set("L(45)");
                    }
                    else if (view.ViewType == ViewType.Detail || IsDetailView(doc, view))
                    {
                        param.Set("A(21)");
                    }
                    else if (view.ViewType == ViewType.Rendering || view.ViewType == ViewType.ThreeD)
                    {
                        param.Set("P(--)");
                    }
                    // This final check runs only when none of the type-specific codes above
                    // applied, and its else branch covers every other view type.
                    else if (view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section)
                    {
                        param.Set("L(--)");
                    }
                    else
                    {
                        param.Set("L(2-)");
                    }
                    rt = true;
                }
            }
            catch (Exception ex)
            {
                var txt = ex.Message;
            }
            return rt;
        }
        /// <summary>
        /// Writes "WV" or "PV" to the first browser-level parameter. In work-view mode it also
        /// prefixes the name through the ref argument, only when it lacks the prefix, and flags the
        /// rename. Example: "Begane grond" becomes "WV_Begane grond" with wijzignaam true. An empty
        /// name skips the parameter entirely.
        /// </summary>
        private bool SetParameterBrowserLevel1(Parameter param, bool WerkbladMode, ref string ViewName, ref bool wijzignaam)
        {
            var rt = false;
            try
            {
                if (param.Definition.Name == "NLRS_PR_project_browser_level1" && !string.IsNullOrEmpty(ViewName))
                {
                    if (WerkbladMode)
                    {
                        param.Set("WV");
                        if (WerkbladMode && !ViewName.StartsWith("WV_"))
                        {
                            ViewName = "WV_" + ViewName;
                            // Only the caller's name and flag change here. The caller renames the
                            // view after its transaction commits.
                            wijzignaam = true;
                        }
                    }
                    else
                    {
                        param.Set("PV");
                    }
                    rt = true;
                }
            }
            catch (Exception ex)
            {
                var txt = ex.Message;
            }
            return rt;
        }
        private bool SetParameterBrowserLevel2(Parameter param, Autodesk.Revit.DB.View view)
        {
            // #4 default group of views
            var rt = false;
            try
            {
                if (param.Definition.Name == "NLRS_PR_project_browser_level2" && view != null)
                {
                    if (view.ViewType == ViewType.ThreeD)
                    {
                        param.Set("3D View");
                    }
                    else if (view.ViewType == ViewType.EngineeringPlan)
                    {
                        param.Set("Structural View");
                    }
                    else if (view.ViewType == ViewType.AreaPlan)
                    {
                        param.Set("Area View");
                    }
                    else if (view.ViewType == ViewType.CeilingPlan)
                    {
                        param.Set("Reflected Ceiling Plan");
                    }
                    else if (view.ViewType == ViewType.FloorPlan)
                    {
                        param.Set("Plan View");
                    }
                    else if (view.ViewType == ViewType.Detail)
                    {
                        param.Set("Detail View");
                    }
                    else
                    {
                        param.Set(view.ViewType.ToString() + " View");
                    }
                    rt = true;
                }
            }
            catch (Exception ex)
            {
                var txt = ex.Message;
            }
            return rt;
        }
        /// <summary>
        /// Only structural and area plans get a label other than "bouwkundig". Types without a
        /// branch fall through to the enum name plus " View", so Rendering becomes "Rendering
        /// View".
        /// </summary>
        private bool SetParameterBrowserLevel3(Parameter param, Autodesk.Revit.DB.View view)
        {
            var rt = false;
            try
            {
                if (param.Definition.Name == "NLRS_PR_project_browser_level3" && view != null)
                {
                    if (view.ViewType == ViewType.ThreeD)
                    {
                        param.Set("bouwkundig");
                    }
                    else if (view.ViewType == ViewType.EngineeringPlan)
                    {
                        param.Set("constructief");
                    }
                    else if (view.ViewType == ViewType.AreaPlan)
                    {
                        param.Set("toetsing");
                    }
                    else if (view.ViewType == ViewType.CeilingPlan)
                    {
                        param.Set("bouwkundig");
                    }
                    else if (view.ViewType == ViewType.FloorPlan)
                    {
                        param.Set("bouwkundig");
                    }
                    else if (view.ViewType == ViewType.Elevation)
                    {
                        param.Set("bouwkundig");
                    }
                    else if (view.ViewType == ViewType.Section)
                    {
                        param.Set("bouwkundig");
                    }
                    else if (view.ViewType == ViewType.Detail)
                    {
                        param.Set("bouwkundig");
                    }
                    else
                    {
                        param.Set(view.ViewType.ToString() + " View");
                    }
                    rt = true;
                }
            }
            catch (Exception ex)
            {
                var txt = ex.Message;
            }
            return rt;
        }
        private void OnThreeDCommandEnded(object sender, EventArgs eventArgs)
        {
            // Runs when the posted command ends and does nothing unless an Insert call has set
            // doc.
            if (doc != null)
            {
                // Collects the same View class as the snapshot in InsertThreeD, so the two counts
                // can be compared directly.
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                newThreeDs = viewCollector.ToList<Element>();
                // When the view count did not grow, the method returns early and the updater stays
                // enabled.
                if((newThreeDs.Count() - currentViews.Count()) <= 0)
                {
                    return;
                }
                // The updater is switched off before the parameter edits below.
                UpdaterRegistry.DisableUpdater(upThreeDId);
                foreach (Autodesk.Revit.DB.View v in newThreeDs)
                {
                    if (!v.IsTemplate)
                    {
                        var view_type = v.ViewType;
                        // Every non-template view missing from the snapshot is treated as new,
                        // whatever its type, not only 3D views.
                        if (!ViewInColl(v, currentViews))
                        {
                            Autodesk.Revit.DB.View view = v;
                            bool wijzignaam = false;
                            string phasename = null;
                            bool WerkbladMode = this.Werkblad;
                            ElementId phaseid = null;
                            string dataViewName = string.Empty;
                            ZetViewZonderSjabloon(view);
                            dataViewName = view.getViewName();
                            // The phase comes from GetViewPhaseId with a null view argument, not
                            // from the new view itself.
                            phaseid = GetViewPhaseId(doc, null);
                            if (phaseid != null)
                            {
                                phasename = Phases.GetPhaseName(doc, phaseid);
                            }
                            using (Transaction tr = new Transaction(doc))
                            {
                                if (view != null)
                                {
                                    tr.Start("SOLRADEX: Zet view parameters");
                                    var TitelOpAfdruk = dataViewName;
                                    // A known phase name is appended after " - ". Example: "{3D}"
                                    // with phase "Nieuw" becomes "{3D} - Nieuw" before the case
                                    // conversion.
                                    if (!string.IsNullOrEmpty(phasename))
                                    {
                                        TitelOpAfdruk += " - " + phasename;
                                    }
                                    TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
                                    // Each helper matches a different parameter name, so one
                                    // parameter satisfies at most one of them. The loop stops
                                    // after five successful writes, the number of helpers.
                                    var nvalidcount = 0;
                                    ParameterSet ps = view.Parameters;
                                    try
                                    {
                                        foreach (Parameter param in ps)
                                        {
                                            if (SetParameterTitleOnSheet(param, TitelOpAfdruk, WerkbladMode))
                                            {
                                                nvalidcount += 1;//---5
                                            }
                                            if (SetParameterCodeLacs(param, view))
                                            {
                                                nvalidcount += 1;//---4
                                            }
                                            // dataViewName and wijzignaam are passed by reference
                                            // and may change here to the prefixed work-view name.
                                            if (SetParameterBrowserLevel1(param, WerkbladMode, ref dataViewName, ref wijzignaam))
                                            {
                                                nvalidcount += 1;//---3
                                            }
                                            if (SetParameterBrowserLevel2(param, view))
                                            {
                                                nvalidcount += 1;//---2
                                            }
                                            if (SetParameterBrowserLevel3(param, view))
                                            {
                                                nvalidcount += 1; //---1
                                            }
                                            if (nvalidcount >= 5) break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        var txt = ex.Message;
                                    }
                                    finally
                                    {
                                        // The commit runs in finally, so any writes made before an
                                        // exception in the loop are kept.
                                        tr.Commit();
                                    }
                                    // The rename runs after the commit, using the name that was
                                    // possibly changed by the browser level 1 helper.
                                    if (wijzignaam)
                                    {
                                        RenameView(doc, ref view, dataViewName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as the 3D handler, but for plans. The phase name is appended to the title only
        /// when the document has more than one phase.
        /// </summary>
        private void OnPlanCommandEnded(object sender, EventArgs eventArgs)
        {
            if (doc != null)
            {
                FilteredElementCollector viewCollector = ViewsCollectorInPhase(doc).OfClass(typeof(Autodesk.Revit.DB.View));
                newPlans = viewCollector.ToList<Element>();
                // When no view was added, the method returns early and leaves the plan updater
                // enabled.
                if ((newPlans.Count() - currentViews.Count()) <= 0)
                {
                    return;
                }
                UpdaterRegistry.DisableUpdater(upPlanId);
                foreach (Autodesk.Revit.DB.View v in newPlans)
                {
                    if (!v.IsTemplate)
                    {
                        var view_type = v.ViewType;
                        if (!ViewInColl(v, currentViews))
                        {
                            Autodesk.Revit.DB.View view = v;
                            bool wijzignaam = false;
                            string phasename = null;
                            bool WerkbladMode = this.Werkblad;
                            ElementId phaseid = null;
                            string dataViewName = string.Empty;
                            ZetViewZonderSjabloon(view);
                            dataViewName = view.getViewName();
                            // The phase count is read before the transaction and gates the phase
                            // suffix below.
                            int phCount = Phases.GetPhasesCount(doc);
                            phaseid = GetViewPhaseId(doc, null);
                            if (phaseid != null)
                            {
                                phasename = Phases.GetPhaseName(doc, phaseid);
                            }
                            using (Transaction tr = new Transaction(doc))
                            {
                                if (view != null)
                                {
                                    tr.Start("SOLRADEX: Zet view parameters");
                                    var TitelOpAfdruk = dataViewName;
                                    // Example: "Begane grond" with phase "Nieuw" becomes "Begane
                                    // grond - Nieuw" only when the document has two or more
                                    // phases. In a single-phase document the title stays "Begane
                                    // grond".
                                    if (!string.IsNullOrEmpty(phasename) && phCount > 1)
                                    {
                                        TitelOpAfdruk += " - " + phasename;
                                    }
                                    TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
                                    var nvalidcount = 0;
                                    ParameterSet ps = view.Parameters;
                                    try
                                    {
                                        foreach (Parameter param in ps)
                                        {
                                            if (SetParameterTitleOnSheet(param, TitelOpAfdruk, WerkbladMode))
                                            {
                                                nvalidcount += 1;//---5
                                            }
                                            if (SetParameterCodeLacs(param, view))
                                            {
                                                nvalidcount += 1;//---4
                                            }
                                            if (SetParameterBrowserLevel1(param, WerkbladMode, ref dataViewName, ref wijzignaam))
                                            {
                                                nvalidcount += 1;//---3
                                            }
                                            if (SetParameterBrowserLevel2(param, view))
                                            {
                                                nvalidcount += 1;//---2
                                            }
                                            if (SetParameterBrowserLevel3(param, view))
                                            {
                                                nvalidcount += 1; //---1
                                            }
                                            // As in the 3D handler, the scan stops once all five
                                            // helpers have written.
                                            if (nvalidcount >= 5) break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        var txt = ex.Message;
                                    }
                                    finally
                                    {
                                        // Commits in finally, so partial parameter writes survive
                                        // an exception in the loop.
                                        tr.Commit();
                                    }
                                    if (wijzignaam)
                                    {
                                        // The rename follows the committed transaction, so it
                                        // works on the already updated parameters.
                                        RenameView(doc, ref view, dataViewName);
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
