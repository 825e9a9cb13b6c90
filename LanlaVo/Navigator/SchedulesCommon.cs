/*
 * Lists and manages the schedules, legends, drafting views and renderings of a Revit document for
 * a navigator. ReadSchedules walks three element collectors and filters out templates and special
 * schedules. It wraps each kept view in a ScheduleRecord and stores the name-sorted result in
 * Schedules. The Show methods all go through ShowView, which makes a view active through the
 * UIApplication in UiApplication, and the Create and Duplicate methods post built-in Revit
 * commands through the same object. DeleteTabelView first moves the active view elsewhere when the
 * view to delete is the active one, then deletes it in its own transaction.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Lighting;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.DB.Analytical;
using Autodesk.Revit.Exceptions;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Grid = Autodesk.Revit.DB.Grid;
using View = Autodesk.Revit.DB.View;



#endregion //Namespaces

namespace LanlaVo.Navigator
{
    /// <summary>
    /// Callers assign UiApplication first and call ReadSchedules on a document before reading
    /// Schedules; the view switching, command posting and deleting all depend on that
    /// UIApplication.
    /// </summary>
    public class SchedulesCommon
    {
        /// <summary>
        /// Shared by ShowView, the command posters and DeleteTabelView. While it is null, ShowView
        /// returns Failed and the posters do nothing. DeleteTabelView and DuplicateTabelView read
        /// it directly, so it must be set before they are called with a non-null doc and view.
        /// </summary>
        private UIApplication m_uiApp = null;
        // Index reference
        public List<ScheduleRecord> Schedules;
        private string m_ActiefRooster = null;
        private string m_ActiefRoosterNr = null;

        // =============================================================================================
        // Properties
        // =============================================================================================
        public string ActiefRooster
        {
            get { return m_ActiefRooster; }
            set { m_ActiefRooster = value; }
        }
        public string ActiefRoosterNr
        {
            get { return m_ActiefRoosterNr; }
            set { m_ActiefRoosterNr = value; }
        }
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set
            {
                m_uiApp = value;
            }
        }

        // =============================================================================================
        // Functions
        // =============================================================================================

        // Ophalen schedules van opgegeven document
        public static ICollection<ElementId> GetSchedules(Document doc)
        {
            // Returns the ids of every ViewSchedule, including templates, internal keynote
            // schedules and titleblock revision schedules; no filtering happens here.
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).ToElementIds();
        }
        public ICollection<Element> GetSchedulesAsElements(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).ToElements();
        }
        public static IList<FolderItemInfo> GetSchedulesOrganisationFolderItems(Document doc, ViewSchedule schedule)
        {
            // Returned as null when doc or schedule is null, so callers must check before
            // iterating.
            IList<FolderItemInfo> folder = null;
            if (doc != null)
            {
                if (schedule != null)
                {
                    // Uses the browser organization currently applied to schedules, so the folder
                    // items follow whatever grouping is active in the project browser.
                    BrowserOrganization orgs = BrowserOrganization.GetCurrentBrowserOrganizationForSchedules(doc);
                    folder = orgs.GetFolderItems(schedule.Id);
                }
            }
            return folder;
        }
        // Ophalen RvtSchedule filter
        public static FilteredElementCollector ScheduleCollector(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule));
        }
        // Ophalen RvtLegend filter
        public static FilteredElementCollector LegendsCollector(Document doc)
        {
            // OfClass(typeof(View)) yields views of every kind, not just legends, so callers must
            // filter on ViewType themselves, as ReadSchedules does for legends and renderings.
            return new FilteredElementCollector(doc).OfClass(typeof(View));
        }
        // Ophalen RvtDrafting filter
        public static FilteredElementCollector DraftingViewCollector(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting));
        }
        // Vullen Schedule info in list
        public void ReadSchedules(Document doc)
        {
            // Initialiseer search list
            Schedules = new List<ScheduleRecord>();
            int i = 0;
            FilteredElementCollector els = null;

            #region rvtSchedule
            //1. RvtSchedule uitlezen
            els = ScheduleCollector(doc);
            if (els != null)
            {
                foreach (ViewSchedule schedule in els)
                {
                    // Each nested test drops one kind of schedule before a record is made, so a
                    // schedule is kept only when it passes all four checks and the name test
                    // below.
                    if ((schedule.IsTemplate == false))   //Only look for non-template schedules
                    {
                        if ((schedule.IsInternalKeynoteSchedule == false))   //Also ignore Default Keynote Legend
                        {
                            if ((schedule.IsTitleblockRevisionSchedule == false))   //Also ignore Revisionblock schedules
                            {
                                if ((schedule.ViewType == ViewType.Schedule))
                                {
                                    // The collector only yields ViewSchedule, so this cast always
                                    // succeeds and the null check below never fails for these
                                    // elements.
                                    ViewSchedule vwschedule = schedule as ViewSchedule;
                                    if (vwschedule != null)
                                    {
                                        //Definieer record
                                        ScheduleRecord toput = new ScheduleRecord();
                                        toput.ScheduleNumber = schedule.Id;
                                        String vwschedulename = vwschedule.Name;
                                        toput.ScheduleName = vwschedulename;
                                        // IndexOf returns -1 when "Internal" is absent, so such
                                        // names pass. A name with "Internal" at index 0 or 1 also
                                        // passes, for example "Internal Data" (index 0), while "My
                                        // Internal list" (index 3) is dropped. The search is
                                        // case-sensitive.
                                        if ((vwschedulename.IndexOf("Internal") <= 1))
                                        {

                                            // Exactly one of the four view slots is filled per
                                            // record, which ScheduleRecord.View relies on to
                                            // return the underlying view.
                                            toput.ViewSchedule = vwschedule;
                                            toput.ViewLegend = null;
                                            toput.ViewDrafting = null;
                                            toput.ViewRendering = null;

                                            Schedules.Add(toput);
                                            i = i + 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region rvtLegend
            //2. RvtLegend uitlezen, en opsommen.
            els = LegendsCollector(doc);
            if (els != null)
            {
                // The same all-views collector is walked twice: this pass takes legends and the
                // next takes renderings, so every legend record is added before any rendering
                // record.
                foreach (View view in els)	//Eerst normale legenden
                {
                    if ((view.IsTemplate == false))
                    {
                        if ((view.ViewType == ViewType.Legend))
                        {
                            View vwlegend = view as View;
                            // The collector yields View objects, so this cast cannot fail; the
                            // guard matches the one in the schedule pass.
                            if (vwlegend != null)
                            {
                                ScheduleRecord toput = new ScheduleRecord();
                                toput.ScheduleNumber = vwlegend.Id;
                                toput.ScheduleName = vwlegend.Name;
                                toput.ViewSchedule = null;
                                toput.ViewLegend = vwlegend;
                                toput.ViewDrafting = null;
                                toput.ViewRendering = null;
                                Schedules.Add(toput);
                                i = i + 1;
                            }
                        }
                    }
                }
                foreach (View view in els)	//Dan renderings
                {
                    if ((view.IsTemplate == false))
                    {
                        if ((view.ViewType == ViewType.Rendering))
                        {
                            View vwlegend = view as View;
                            if (vwlegend != null)
                            {
                                ScheduleRecord toput = new ScheduleRecord();
                                toput.ScheduleNumber = vwlegend.Id;
                                toput.ScheduleName = vwlegend.Name;
                                toput.ViewSchedule = null;
                                toput.ViewLegend = null;
                                toput.ViewDrafting = null;
                                toput.ViewRendering = vwlegend;
                                Schedules.Add(toput);
                                i = i + 1;
                            }
                        }
                    }
                }
            }
            #endregion

            #region rvtDrafting
            //3. RvtDrafting uitlezen, en opsommen.
            els = DraftingViewCollector(doc);
            // Drafting views are added last, but the closing OrderBy on ScheduleName reorders
            // every record. OrderBy is stable, so two views with the same name keep this insertion
            // order: schedules, then legends, then renderings, then drafting views.
            if (els != null)
            {
                // The explicit foreach cast holds because the collector is restricted to
                // ViewDrafting.
                foreach (ViewDrafting view in els)
                {
                    if ((view.IsTemplate == false))
                    {
                        if ((view.ViewType == ViewType.DraftingView))
                        {
                            ViewDrafting vwdrafting = view as ViewDrafting;
                            if (vwdrafting != null)
                            {
                                ScheduleRecord toput = new ScheduleRecord();
                                toput.ScheduleNumber = vwdrafting.Id;
                                toput.ScheduleName = vwdrafting.Name;
                                toput.ViewSchedule = null;
                                toput.ViewLegend = null;
                                toput.ViewDrafting = vwdrafting;
                                toput.ViewRendering = null;
                                Schedules.Add(toput);
                                i = i + 1;
                            }
                        }
                    }
                }
            }
            #endregion

            //Sorteren
            Schedules = Schedules.OrderBy(x => x.ScheduleName).ToList();
        }
        /// <summary>
        /// Each Show wrapper passes its typed view on to ShowView. A null produced by an as-cast in
        /// DeleteTabelView reaches ShowView as null and yields Failed.
        /// </summary>
        public Autodesk.Revit.UI.Result ShowSchedule(ViewSchedule vwschedule)
        {
            return ShowView(vwschedule);
        }
        public Autodesk.Revit.UI.Result ShowLegend(View vwlegend)
        {
            return ShowView(vwlegend);
        }
        public Autodesk.Revit.UI.Result ShowDrafting(ViewDrafting vwdrafting)
        {
            return ShowView(vwdrafting);
        }
        public Autodesk.Revit.UI.Result ShowRendering(View vwrendering)
        {
            return ShowView(vwrendering);
        }
        public Autodesk.Revit.UI.Result ShowView (View view)
        {
            // Returns Failed without touching the UI when UiApplication or view is null; otherwise
            // it assigns ActiveView, which switches Revit to that view, and reports Succeeded.
            if ((UiApplication != null))
            {
                UIDocument uiDoc = UiApplication.ActiveUIDocument;
                if ((view != null))
                {
                    uiDoc.ActiveView = view;
                    return (Autodesk.Revit.UI.Result.Succeeded);
                }
                else
                {
                    return (Autodesk.Revit.UI.Result.Failed);
                }
            }
            else
            {
                return (Autodesk.Revit.UI.Result.Failed);
            }
        }
        /// <summary>
        /// Looks up the built-in command id and queues it with PostCommand. Revit runs a posted
        /// command only after the current API call returns, so nothing has been created when this
        /// method ends.
        /// </summary>
        public void CreateNewSchedule()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.Schedule);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        /// <summary>
        /// The posted command receives no view, so Revit duplicates whatever schedule is active;
        /// DuplicateTabelView checks that the intended view is the active one before calling this.
        /// </summary>
        public void DuplicateSchedule()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateSchedule);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        /// <summary>
        /// Follows the same posting pattern as CreateNewSchedule; when UiApplication is null the
        /// request is dropped without any error.
        /// </summary>
        public void CreateNewLegend()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.Legend);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewKeyNoteLegend()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.KeynoteLegend);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewMaterialTakeof()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.MaterialTakeOff);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewSheetlist()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.SheetList);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewNoteBlock()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.NoteBlock);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewViewlist()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.ViewList);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        public void CreateNewDraftingView()
        {
            RevitCommandId schedulecommand = RevitCommandId.LookupPostableCommandId(PostableCommand.DraftingView);
            if ((UiApplication != null))
            {
                UiApplication.PostCommand(schedulecommand);
            }
        }
        /// <summary>
        /// Each Delete wrapper passes the ViewType that matches its view, so DeleteTabelView looks
        /// for a replacement view of the same kind.
        /// </summary>
        public void DeleteSchedule(Document doc, ViewSchedule vwschedule)
        {
            DeleteTabelView(doc, vwschedule, ViewType.Schedule);
        }
        public void DeleteLegend(Document doc, View vwlegend)
        {
            DeleteTabelView(doc, vwlegend, ViewType.Legend);
        }
        public void DeleteDrafting(Document doc, ViewDrafting vwdrafting)
        {
            DeleteTabelView(doc, vwdrafting, ViewType.DraftingView);
        }
        public void DeleteRendering(Document doc, View vwrendering)
        {
            DeleteTabelView(doc, vwrendering, ViewType.Rendering);
        }
        /// <summary>
        /// viewtype is not compared with the view's own type. It alone selects both the collector
        /// and the ViewType filter used to pick a replacement, so it must match the view being
        /// deleted.
        /// </summary>
        public void DeleteTabelView(Document doc, View view, ViewType viewtype = ViewType.Schedule)
        {
            if ((doc != null))
            {
                if ((view != null))
                {
                    ElementId activeListId = view.Id;
                    // When the view being deleted is active, a replacement is opened first so the
                    // deleted view is no longer active; a view that is not active skips this block
                    // and is deleted directly.
                    if ((UiApplication.ActiveUIDocument.ActiveView.Id == activeListId))  //Open een andere view wanneer actieve lijst wordt verwijderd
                    {
                        FilteredElementCollector avalCol = null;
                        // A viewtype other than these four leaves avalCol null, which skips both
                        // the replacement search and the 3D fallback before the delete.
                        if (viewtype == ViewType.Schedule) { avalCol = GetAllSchedules(doc); }
                        if (viewtype == ViewType.Legend) { avalCol = GetAllLegends(doc); }
                        if (viewtype == ViewType.DraftingView) { avalCol = GetAllDraftings(doc); }
                        if (viewtype == ViewType.Rendering) { avalCol = GetAllRenderings(doc); } 
                        bool foundList = false;
                        if ((avalCol != null))
                        {
                            // Count() enumerates the whole collector. With one schedule in the
                            // document, the count is 1, the search is skipped, foundList stays
                            // false and the 3D fallback runs. For legends and renderings the count
                            // covers views of every kind, so the type filter in the loop does the
                            // real selection.
                            if ((avalCol.Count() > 1))
                            {
                                View selectList = null;
                                // This takes the first non-template view in collector order, not
                                // in name order. For legends and renderings the collector returns
                                // every View, so only views of the same type as the deleted one
                                // are taken.
                                foreach (View vwavail in avalCol)		//Zoek eerste niet template
                                {
                                    if ((vwavail.IsTemplate == false) && (vwavail.ViewType == viewtype))
                                    {
                                        if ((vwavail.Id != activeListId))
                                        {
                                            selectList = vwavail;
                                            foundList = true;
                                            break;  //Exit Loop
                                        }
                                    }
                                }
                                if (foundList)
                                {
                                    // The collectors for schedules and drafting views match these
                                    // casts, so selectList arrives as a non-null view of the right
                                    // class.
                                    if (viewtype == ViewType.Schedule) { ShowSchedule(selectList as ViewSchedule); }
                                    if (viewtype == ViewType.Legend) { ShowLegend(selectList); }
                                    if (viewtype == ViewType.DraftingView) { ShowDrafting(selectList as ViewDrafting); }
                                    if (viewtype == ViewType.Rendering) { ShowRendering(selectList); }
                                }
                            }
                            // Reached when no other non-template view of the same kind was found
                            // or the count test failed; the fallback is handed to
                            // ViewCommon.GetView3D with its second argument set to true.
                            if ((foundList == false))
                            {
                                ViewCommon vwComm = new ViewCommon();
                                View3D vw3d = vwComm.GetView3D(doc, true); //Open een view3d als actieve view wordt verwijderd.
                            }
                        }
                    }
                    // Runs whether or not a replacement was shown. DeleteElement starts its own
                    // transaction, so the caller must not already have one open on this document.
                    DeleteElement(doc, activeListId);  //Verwijder view
                }
            }
        }
        public void DuplicateSchedule(Document doc, ViewSchedule vwschedule)
        {
            DuplicateTabelView(doc, vwschedule, ViewType.Schedule);
        }
        public void DuplicateTabelView(Document doc, View view, ViewType viewtype = ViewType.Schedule)
        {
            if ((doc != null))
            {
                if ((view != null))
                {
                    ElementId activeListId = view.Id;
                    // Only acts when view is the active view, because the posted duplicate command
                    // works on the active view. Otherwise the call does nothing and reports
                    // nothing.
                    if ((UiApplication.ActiveUIDocument.ActiveView.Id == activeListId))  //Alleen de actieve lijst dupliceren
                    {
                        DuplicateSchedule();
                    }
                }
            }
        }
        /// <summary>
        /// Builds the same collector as ScheduleCollector. DeleteTabelView uses these four builders
        /// to search for a replacement view.
        /// </summary>
        public static FilteredElementCollector GetAllSchedules(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(ViewSchedule));
            return collector;
        }
        /// <summary>
        /// Returns every View, as LegendsCollector does, and GetAllRenderings returns the same set;
        /// only the ViewType test in DeleteTabelView tells legends from renderings.
        /// </summary>
        public static FilteredElementCollector GetAllLegends(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(View));
            return collector;
        }
        public static FilteredElementCollector GetAllDraftings(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(ViewDrafting));
            return collector;
        }
        public static FilteredElementCollector GetAllRenderings(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(View));
            return collector;
        }
        private void DeleteElement(Document doc, ElementId elementid)
        {
            if ((doc != null))
            {
                // The delete is committed before the result is checked, so the exception below
                // only reports the failure and rolls nothing back. Deleting a view can also remove
                // elements that depend on it, so the returned collection may hold several ids.
                Transaction t = new Transaction(doc);   //Verwijder element in nieuwe transactie
                t.Start("SOLRADEX: Verwijder element");
                ICollection<ElementId> deletedElems = doc.Delete(elementid);
                t.Commit();
                if ((deletedElems.Count == 0))
                { 
                    throw new System.Exception("SOLRADEX: Verwijderen element mislukt."); 
                }
            }
        }

        // =============================================================================================
        // Nested classes
        // =============================================================================================
        public class ScheduleRecord
        {
            /// <summary>
            /// A record made by ReadSchedules holds the element id, the name and exactly one filled
            /// view slot out of the four.
            /// </summary>
            private ElementId nr = null;
            private String name = null;
            private ViewSchedule vwschedule = null;
            private View vwlegend = null;
            private ViewDrafting vwdrafting = null;
            private View vwrendering = null;

            public ElementId ScheduleNumber
            {
                get { return nr; }
                set { nr = value; }
            }
            public String ScheduleName
            {
                get { return name; }
                set { name = value; }
            }
            /// <summary>
            /// Read-only, and returns the same string as ScheduleName, so setting ScheduleName
            /// changes both.
            /// </summary>
            public String ScheduleCaption { 
                get { return name; } 
            }
            public ViewSchedule ViewSchedule
            {
                get { return vwschedule; }
                set { vwschedule = value; }
            }
            public View ViewLegend
            {
                get { return vwlegend; }
                set { vwlegend = value; }
            }
            public ViewDrafting ViewDrafting
            {
                get { return vwdrafting; }
                set { vwdrafting = value; }
            }
            public View ViewRendering
            {
                get { return vwrendering; }
                set { vwrendering = value; }
            }
            /// <summary>
            /// Returns the first non-null slot in the order schedule, legend, drafting, rendering.
            /// For records from ReadSchedules only one slot is set, so this is that view; a record
            /// with no slot set gives null.
            /// </summary>
            public View View {
                get 
                {
                    View vw = ViewSchedule as View;
                    if (vw == null) { vw = ViewLegend; }
                    if (vw == null) { vw = ViewDrafting; }
                    if (vw == null) { vw = ViewRendering; }
                    return vw;
                }
            }
        }
    }
}
