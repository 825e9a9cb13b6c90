/*
 * Nested record classes, enums and Revit updater classes used by ViewCommon, plus a handler that
 * renames and fills in views created by a Revit command. RevitCommandEndedMonitor attaches to the
 * UIApplication Idling event and raises CommandEnded once. OnCallOutCommandEnded has the
 * EventHandler shape to receive that event. It compares the document's views with the list
 * captured before the command, turns each new non-template view into a detail view where it can,
 * names it with the next detail code, and sets its phase, sheet title and browser parameters in
 * one transaction. Each of the five IUpdater classes supplies a fixed UpdaterId, name, priority
 * and description, and none of them has a body in Execute. Static fields hold the updater ids, the
 * external event and the handler, shared across all ViewCommon instances.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Printing;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using ZenneZo;
using DhRevitDBBCommon;
using DhRevitCommon.Values;
using DhBasis.Data;
using DhBasis.Applicatie;
using DhRevitDBBCommon.Data;
using DhRevitDBBCommon.Values;
using DhRevitCommonUI;
using DhRevitCommon.Struct;

namespace LanlaVo.Navigator
{
    public partial class ViewCommon
    {
        /// <summary>
        /// Static, so one handler is shared by every ViewCommon instance; it stays null until it is
        /// assigned.
        /// </summary>
        private static RequestHandler m_Handler = null;
        /// <summary>
        /// An ExternalEvent is the Revit API way to run model work from outside an API callback;
        /// being static, one event serves all instances.
        /// </summary>
        public static ExternalEvent ExEvent = null;

        /// <summary>
        /// Updater ids for the five view updaters, kept static so they outlive any single instance.
        /// OnCallOutCommandEnded uses upCallOutId to disable the callout updater before it edits
        /// new views.
        /// </summary>
        private static UpdaterId upSectionId = null;
        private static UpdaterId upCallOutId = null;
        private static UpdaterId upElevationId = null;
        private static UpdaterId upPlanId = null;
        private static UpdaterId upThreeDId = null;

        /// <summary>
        /// Both fields start null and, being static, keep whatever value is set across instances
        /// and documents.
        /// </summary>
        private static string m_LastSetFaseViewName = null;
        private static ElementId m_LastSetFase = null;

        /// <summary>
        /// Starts true and, being static, keeps its value between calls and instances.
        /// </summary>
        private static bool procesvoortzetten = true;

        /// <summary>
        /// Holds seven strings. Every backing field starts as string.Empty, so a fresh record
        /// returns empty strings rather than null, although a setter can still store null.
        /// </summary>
        public class ActieveViewRecord
        {
            public string ActieveProject
            {
                get { return this.m_ActieveProject; }
                set { this.m_ActieveProject = value; }
            }
            public string Actieve3D
            {
                get { return this.m_Actieve3D; }
                set { this.m_Actieve3D = value; }
            }
            public string ActievePlattegrond
            {
                get { return this.m_ActievePlattegrond; }
                set { this.m_ActievePlattegrond = value; }
            }
            public string ActieveAanzicht
            {
                get { return this.m_ActieveAanzicht; }
                set { this.m_ActieveAanzicht = value; }
            }
            public string ActieveDoorsnede
            {
                get { return this.m_ActieveDoorsnede; }
                set { this.m_ActieveDoorsnede = value; }
            }
            public string ActieveDetail
            {
                get { return this.m_ActieveDetail; }
                set { this.m_ActieveDetail = value; }
            }
            public string ActieveBouwlaag
            {
                get { return this.m_ActieveBouwlaag; }
                set { this.m_ActieveBouwlaag = value; }
            }

            // constructors required for defaults
            #region Constructors
            public ActieveViewRecord()
            { }

            #endregion

            #region Attributes
            private string m_ActieveProject = string.Empty;
            private string m_Actieve3D = string.Empty;
            private string m_ActievePlattegrond = string.Empty;
            private string m_ActieveAanzicht = string.Empty;
            private string m_ActieveDoorsnede = string.Empty;
            private string m_ActieveDetail = string.Empty;
            private string m_ActieveBouwlaag = string.Empty;
            #endregion
        }

        /// <summary>
        /// Holds data for one level. Each property is stored on its own, so LevelElevation,
        /// LevelName and LevelId are not read from the Level object and stay as the caller set
        /// them.
        /// </summary>
        public class LevelRecord
        {
            public Level Level
            {
                get { return levl; }
                set { levl = value; }
            }
            public ElementId LevelId
            {
                get { return levlId; }
                set { levlId = value; }
            }
            public string LevelName
            {
                get { return name; }
                set { name = value; }
            }
            public bool LevelIsBuildingStorey
            {
                get { return isBuildingStorey; }
                set { isBuildingStorey = value; }
            }
            public string LevelCaption
            {
                get
                {
                    // Reads the stored elevation, passes it through Utils.FToM, and then picks one
                    // of three suffixes from the converted value.
                    double lv = LevelElevation;
                    lv = Utils.FToM(lv);
                    string lvstr;
                    // Any converted value within 0.1 of zero is shown as "peil", so both 0.05 and
                    // -0.09 give "Name (peil)".
                    if (Math.Abs(lv) < 0.1)
                    {
                        lvstr = "peil";
                    }
                    else if (Math.Abs(lv) == lv)
                    {
                        // For positive values, Abs(lv) == lv holds. The {0:0} format rounds to a
                        // whole number and adds a trailing plus, so 2.6 gives "3+" and 0.3 gives
                        // "0+".
                        lvstr = string.Format("{0:0}+", lv);
                    }
                    else
                    {
                        // Negative values print their magnitude followed by a minus, so -2.6
                        // becomes "3-" and the caption reads "Name (3-)".
                        lvstr = string.Format("{0:0}-", Math.Abs(lv));
                    }
                    return LevelName + " (" + lvstr + ")";
                }
            }
            public string LevelViewNameKort
            {
                get
                {
                    string str = LevelName;
                    // Strips the first three characters when the name is longer than four and its
                    // first underscore is at index 0, 1 or 2. For example, "01_Ground" becomes
                    // "Ground", and "A_bcd" loses "A_b" and becomes "cd". A null LevelName throws
                    // here.
                    if (str.Length > 4 && str.IndexOf("_") >= 0 && str.IndexOf("_") < 3)
                        str = str.Remove(0, 3);
                    return str;
                }
            }
            /// <summary>
            /// This is the raw stored elevation; LevelCaption converts it before formatting.
            /// </summary>
            public double LevelElevation
            {
                get { return elevation; }
                set { elevation = value; }
            }
            public double LevelProjectElevation
            {
                get { return projectelevation; }
                set { projectelevation = value; }
            }
            public ElementId LevelPhaseId
            {
                get { return PhaseId; }
                set { PhaseId = value; }
            }
            public ElementId LevelFamTypeId
            {
                get { return levelfamtypeid; }
                set { levelfamtypeid = value; }
            }
            public bool LevelIsSub
            {
                get { return levelissub; }
                set { levelissub = value; }
            }
            public bool LevelIsSelected
            {
                get { return levelisselected; }
                set { levelisselected = value; }
            }

            #region Attributes
            /// <summary>
            /// Until they are set, the reference fields are null, the doubles are 0 and the flags
            /// are false. A default LevelCaption therefore reads " (peil)" when Utils.FToM maps 0
            /// to 0.
            /// </summary>
            private Level levl;
            private ElementId levlId;
            private string name;
            private bool isBuildingStorey;
            private double elevation;
            private double projectelevation;
            private ElementId PhaseId;
            private ElementId levelfamtypeid;
            private bool levelissub;
            private bool levelisselected;

            // constructors required for defaults
            #region Constructors
            public LevelRecord()
            { }
            #endregion
            #endregion
        }

        #region SOLRADEX Documentation, Views
        //------------------------------------------------ ThreeD ------------------------------------------------------

        public class ThreeDRecord
        {
            /// <summary>
            /// Together with the view, the name and the title, the record keeps two single doubles,
            /// EyeP and FocP, not points.
            /// </summary>
            public long ThreeDNumber
            {
                get { return this.threedId; }
                set { this.threedId = value; }
            }
            public View ThreeDView
            {
                get { return this.view; }
                set { this.view = value; }
            }
            public string ThreeDName
            {
                get { return this.name; }
                set { this.name = value; }
            }
            public string ThreeDTitle
            {
                get { return this.threedtitle; }
                set { this.threedtitle = value; }
            }

            public double EyeP
            {
                get { return this.eyepos; }
                set { this.eyepos = value; }
            }
            public double FocP
            {
                get { return this.focpos; }
                set { this.focpos = value; }
            }

            #region Attributes
            private long threedId;
            private View view;
            private string name;
            private string threedtitle;
            private double eyepos;
            private double focpos;

            // constructors required for defaults
            #region Constructors
            public ThreeDRecord()
            { }
            #endregion
            #endregion
        }

        /// <summary>
        /// Stores both a Revit ViewType and a free-text PlanType; nothing in the record keeps the
        /// two consistent.
        /// </summary>
        public class PlanRecord
        {
            public long PlanNumber
            {
                get { return this.planId; }
                set { this.planId = value; }
            }
            public View PlanView
            {
                get { return this.view; }
                set { this.view = value; }
            }
            public string PlanName
            {
                get { return this.name; }
                set { this.name = value; }
            }
            public string PlanFullName
            {
                get { return this.fullname; }
                set { this.fullname = value; }
            }
            public string PlanTitle
            {
                get { return this.plantitle; }
                set { this.plantitle = value; }
            }
            public string PlanType
            {
                get { return this.plantype; }
                set { this.plantype = value; }
            }
            public ViewType ViewType
            {
                get { return this.viewtype; }
                set { this.viewtype = value; }
            }

            #region Attributes
            private long planId;
            private View view;
            private string name;
            private string fullname;
            private string plantitle;
            private string plantype;
            private ViewType viewtype;

            // constructors required for defaults
            #region Constructors
            public PlanRecord()
            { }
            #endregion
            #endregion
        }

        /// <summary>
        /// Record for an elevation view; its Angle drives the display name in
        /// ElevationNameWithAngle.
        /// </summary>
        public class ElevationRecord
        {
            public long ElevationNumber
            {
                get { return this.elevId; }
                set { this.elevId = value; }
            }
            public View ElevationView
            {
                get { return this.view; }
                set { this.view = value; }
            }
            public string ElevationName
            {
                get { return this.name; }
                set { this.name = value; }
            }
            public string ElevationTitle
            {
                get { return this.elevationtitle; }
                set { this.elevationtitle = value; }
            }
            public string ElevationNameWithAngle
            {
                get
                {
                    // Treats angle as radians, converts it to degrees and rounds to a whole
                    // number. Math.Round rounds halves to even. An angle of π/2 gives "90-Name",
                    // and -π/2 gives "-90-Name".
                    double ang = Math.Round((angle * 180) / Math.PI);
                    return ang.ToString() + "-" + name;
                }
            }

            public double EyeP
            {
                get { return this.eyepos; }
                set { this.eyepos = value; }
            }
            public double FocP
            {
                get { return this.focpos; }
                set { this.focpos = value; }
            }
            /// <summary>
            /// Stored unchanged; only ElevationNameWithAngle interprets it, and it treats it as
            /// radians.
            /// </summary>
            public double Angle
            {
                get { return this.angle; }
                set { this.angle = value; }
            }

            #region Attributes
            private long elevId;
            private string name;
            private View view;
            private string elevationtitle;
            private double eyepos;
            private double focpos;
            private double angle;

            // constructors required for defaults
            #region Constructors
            public ElevationRecord()
            { }
            #endregion
            #endregion
        }

        /// <summary>
        /// Record for a section view. SectionType is a free string, separate from the View's own
        /// ViewType.
        /// </summary>
        public class SectionRecord
        {
            public long SectionNumber
            {
                get { return this.secId; }
                set { this.secId = value; }
            }
            public View SectionView
            {
                get { return this.view; }
                set { this.view = value; }
            }
            public string SectionName
            {
                get { return this.name; }
                set { this.name = value; }
            }
            public string SectionTitle
            {
                get { return this.sectiontitle; }
                set { this.sectiontitle = value; }
            }
            public string SectionType
            {
                get { return this.type; }
                set { this.type = value; }
            }

            public double EyeP
            {
                get { return this.eyepos; }
                set { this.eyepos = value; }
            }
            public double FocP
            {
                get { return this.focpos; }
                set { this.focpos = value; }
            }

            #region Attributes
            private long secId;
            private View view;
            private string name;
            private string sectiontitle;
            private string type;
            private double eyepos;
            private double focpos;

            // constructors required for defaults
            #region Constructors
            public SectionRecord()
            { }
            #endregion
            #endregion
        }
        /// <summary>
        /// Static list shared by all instances. It starts empty and gains entries only where code
        /// adds FontRecord items.
        /// </summary>
        private static List<FontRecord> CatFonts = new List<FontRecord>();
        /// <summary>
        /// Pairs a category id, stored as a long, with a font name string.
        /// </summary>
        public class FontRecord
        {
            public long CatId
            {
                get { return this.catId; }
                set { this.catId = value; }
            }
            public string Font
            {
                get { return this.font; }
                set { this.font = value; }
            }

            #region Attributes
            private long catId;
            private string font;

            // constructors required for defaults
            #region Constructors
            public FontRecord()
            { }
            #endregion
            #endregion
        }
        // ----------------------------
        // view modes
        // ----------------------------
        public enum ViewModeIds
        {
            /// <summary>
            /// The numbers are explicit, so reordering the members does not change their stored
            /// values.
            /// </summary>
            None = 0,
            View3D = 1,
            View2D = 2,
            ViewDrsn = 3,
            ViewAanz = 4
        }
        /// <summary>
        /// The values run implicitly from None = 0, so Detail is 8 and ViewSchedule is 12.
        /// Inserting a member shifts every later value. This is a separate enum from
        /// Autodesk.Revit.DB.ViewType, and OnCallOutCommandEnded uses it only through ToString.
        /// </summary>
        public enum ViewTypes
        {
            None = 0,
            System,
            FloorPlan,      //2
            CeilingPlan,
            AreaPlan,
            EngineeringPlan,
            Elevation,
            Section,
            Detail,
            ThreeD,
            ViewSheet,
            ViewDrafting,
            ViewSchedule
        }

        #endregion

        #region Navigator Common routines
        #region Revit Event Monitoring
        /// <summary>
        ///     Revit Command ending monitor.
        /// </summary>
        public class RevitCommandEndedMonitor
        {
            /// <summary>
            /// Kept so the Idling handler can detach itself from the same application object it
            /// attached to.
            /// </summary>
            public Autodesk.Revit.UI.UIApplication _revitUiApplication;
            /// <summary>
            /// True from construction until the first Idling event. That first event is consumed
            /// without raising CommandEnded.
            /// </summary>
            private bool _initializingCommandMonitor;
            public event EventHandler CommandEnded;
            /// <summary>
            /// Subscribing in the constructor means monitoring starts as soon as the object is
            /// created; subscribers to CommandEnded must attach before the second Idling event.
            /// </summary>
            public RevitCommandEndedMonitor(Autodesk.Revit.UI.UIApplication revituiApplication)
            {
                _revitUiApplication = revituiApplication;
                _initializingCommandMonitor = true;
                _revitUiApplication.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnRevitUiApplicationIdling);
            }
            private void OnRevitUiApplicationIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs idlingEventArgs)
            {
                // The first Idling call after construction only clears the flag. CommandEnded is
                // raised on the second Idling call.
                if (_initializingCommandMonitor)
                {
                    _initializingCommandMonitor = false;
                    return;
                }
                // Removing a newly created delegate works because delegates compare equal by
                // target and method. After this, the monitor gets no more Idling calls, so each
                // instance raises CommandEnded at most once.
                _revitUiApplication.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnRevitUiApplicationIdling);
                OnCommandEnded();
            }

            /// <summary>
            /// Virtual so that a subclass can change how the event is raised. The ?. operator means
            /// nothing happens when no handler is attached.
            /// </summary>
            protected virtual void OnCommandEnded()
            {
                CommandEnded?.Invoke(this, EventArgs.Empty);
            }
        }

        // required in order to use Revit API
        // also see CallOutUpdater below
        /// <summary>
        /// Runs when the monitored command ends. Needs doc and currentViews filled beforehand;
        /// currentViews must be the view list taken before the command, or every view counts as
        /// new.
        /// </summary>
        private void OnCallOutCommandEnded(object sender, EventArgs eventArgs)
        {
            // Without a document there is nothing to compare against, so the handler does nothing.
            if (doc == null)
            {
                return;
            }
            // Collects every View in the document through ViewsCollectorInPhase and stores the
            // result in the newCallOuts field. That list then holds all current views, not only
            // the new ones.
            FilteredElementCollector viewcol = ViewsCollectorInPhase(doc, null).OfClass(typeof(View));
            newCallOuts = viewcol.ToList();

            // A count difference only decides whether to go on. For example, 40 views before and
            // 41 after gives 1 and processing continues. If one view was deleted and another
            // created, the counts match and the method returns without looking at either.
            int nnew = newCallOuts.Count() - currentViews.Count();
            if (nnew <= 0)
            {
                return;
            }

            // deactivate event to prevent endless loop
            UpdaterRegistry.DisableUpdater(upCallOutId);

            // process each new view (detail)
            foreach (View newView in newCallOuts)
            {
                // process only views that are not templates
                if (newView.IsTemplate)
                {
                    continue;
                }
                ViewType nvTyp = newView.ViewType;

                // newView is a new View?
                if (!ViewInColl(newView, currentViews))
                {
                    // A separate variable is needed because RenameView takes the view by ref and
                    // may hand back a different object than the loop variable.
                    View v = newView;
                    if (nvTyp != ViewType.Detail)
                    {
                        // Only non-detail views are converted. If GetDetailViewTypeId finds no
                        // detail type, the view keeps its type and is still numbered and renamed.
                        ElementId newdetviewtypeid = GetDetailViewTypeId();
                        if (newdetviewtypeid != null)
                        {
                            Result changeres = ChangeViewType(v, newdetviewtypeid);
                            if (changeres != Result.Succeeded)
                            {
                                // A failed conversion is reported through ChangeViewTypeFout with
                                // the current and target type names, and then processing of the
                                // view continues.
                                ChangeViewTypeFout(v.ViewType.ToString(), ViewTypes.Detail.ToString());
                            }
                            // Re-read after the change attempt, so the VIEWER_DETAIL_NUMBER step
                            // below depends on the type the view actually has now.
                            nvTyp = newView.ViewType;
                        }
                    }
                    // SetParameterBrowserLevel1 can set setvoorvoeg through ref, together with a
                    // new naamnieuw, and that triggers the second rename after the transaction.
                    bool setvoorvoeg = false;
                    bool setdetailtitle = false;
                    string titel = null;
                    ElementId detailid = null;

                    // The code is computed from currentViews, the view list captured before the
                    // command, and not from the list collected just above.
                    string nummer = DetailOpvolgendeHoogsteCode(currentViews);
                    string naamnieuw = nummer;

                    // set new name
                    Result rres = RenameView(doc, ref v, naamnieuw, titel);
                    // The name is read back from the view after RenameView instead of keeping
                    // naamnieuw. This way the titles and browser parameters use the name the view
                    // really has.
                    if (rres == Result.Succeeded)
                    {
                        naamnieuw = v.getViewName();
                        detailid = GetViewPhaseId(doc, null);
                    }

                    // Parameters are written only for views that were renamed successfully; a view
                    // whose rename failed is left as Revit created it.
                    if (rres == Result.Succeeded)
                    {
                        using (Transaction trans = new Transaction(doc))
                        {
                            // RenameView received v by ref, so v is checked again before the
                            // transaction starts. If it is null, the using block disposes a
                            // transaction that was never started.
                            if (v != null)
                            {
                                trans.Start("SOLRADEX: Zet view parameters");
                                // The phase is written only when GetViewPhaseId returned an id;
                                // otherwise the view keeps the phase Revit gave it.
                                if (detailid != null)
                                {
                                    v.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(detailid);
                                }
                                if (nvTyp == ViewType.Detail)
                                {
                                    ElementId detId = new ElementId((int)BuiltInParameter.INVALID);
                                    v.get_Parameter(BuiltInParameter.VIEWER_DETAIL_NUMBER).Set(detId);
                                }

                                // voorloop_voorvoegsel_opmaak
                                string V_Code = "Det";
                                V_Code = SOLRADEXProjectUtils.InqVoorvoegselDetailsAfdrukblad(doc);
                                // The prefix comes from the project setting and is then passed
                                // through Utils.ConvertToHoofdLetterGebruik, so its casing follows
                                // that helper and not the stored text.
                                V_Code = Utils.ConvertToHoofdLetterGebruik(doc, V_Code);

                                string titt = V_Code + " " + nummer;

                                // Removes the leading space when the prefix is empty. For example,
                                // prefix "" and number "12" give " 12", which is trimmed to "12";
                                // prefix "D" gives "D 12".
                                titt = titt.TrimStart();
                                if (!string.IsNullOrEmpty(titel))
                                {
                                    titt = titt + " - " + titel;
                                }

                                // Counts every true result from the five setters. The count does
                                // not track which setter succeeded, so repeated successes from one
                                // setter also count toward the limit.
                                int inr = 0;
                                ParameterSet vparmset = v.Parameters;
                                try
                                {
                                    foreach (Parameter parm in vparmset)
                                    {
                                        // All five setters run on each parameter in this order.
                                        // Because naamnieuw and setvoorvoeg go by ref to
                                        // SetParameterBrowserLevel1, a change made by it carries
                                        // over to the next parameters and to the rename after the
                                        // commit.
                                        if (this.SetParameterTitleOnSheet(parm, titt, setdetailtitle))
                                        {
                                            inr++;
                                        }
                                        if (this.SetParameterCodeLacs(parm, v))
                                        {
                                            inr++;
                                        }
                                        if (this.SetParameterBrowserLevel1(parm, setdetailtitle, ref naamnieuw, ref setvoorvoeg))
                                        {
                                            inr++;
                                        }
                                        if (this.SetParameterBrowserLevel2(parm, v))
                                        {
                                            inr++;
                                        }
                                        if (this.SetParameterBrowserLevel3(parm, v))
                                        {
                                            inr++;
                                        }
                                        // The scan stops once five successes have been counted,
                                        // even if some parameters have not been visited.
                                        if (inr >= 5)
                                        {
                                            break;
                                        }

                                    }
                                }
                                catch (Exception e) {
                                    // The exception message is kept only in a local variable. The
                                    // transaction still commits, so parameter values written
                                    // before the exception remain on the view.
                                    string errs = e.Message;
                                }
                                trans.Commit();
                            }
                            // This rename runs after Commit, outside the transaction above. It
                            // uses the naamnieuw value that SetParameterBrowserLevel1 may have
                            // changed.
                            if (setvoorvoeg == true)
                            {
                                RenameView(doc, ref v, naamnieuw, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     General ViewType Updater.
        /// </summary>
        public class ThreeDUpdater : IUpdater
        {
            // access to Revit document
            private static AddInId _appId;

            /// <summary>
            /// Static, so every ThreeDUpdater instance shares one id, and the most recent
            /// construction sets it.
            /// </summary>
            private static UpdaterId _updaterIdThreeD;

            // constructor
            public ThreeDUpdater(AddInId id)
            {
                _appId = id;
                // The GUID is fixed, so each construction produces an UpdaterId equal to the last
                // one for the same AddInId. Registration and DisableUpdater can therefore find it
                // again.
                _updaterIdThreeD = new UpdaterId(_appId, new Guid("84525B88-1B2A-4E36-8C6A-DF0E7724B41C"));
            }

            /// <summary>
            /// The body is empty, so when Revit triggers this updater, it makes no changes to the
            /// document.
            /// </summary>
            public void Execute(UpdaterData data)
            {
            }

            public string GetAdditionalInformation()
            {
                return "SOLRADEX voor Revit, ThreeDUpdater";
            }

            /// <summary>
            /// ViewsElements tells Revit this updater changes views, which places it in that
            /// priority group among updaters triggered by the same change.
            /// </summary>
            public ChangePriority GetChangePriority()
            {
                return ChangePriority.ViewsElements;
            }

            /// <summary>
            /// Returns null if no ThreeDUpdater has been constructed yet, because the id is set
            /// only in the constructor.
            /// </summary>
            public UpdaterId GetUpdaterId()
            {
                return _updaterIdThreeD;
            }

            public string GetUpdaterName()
            {
                return "ThreeDUpdater";
            }
        }

        /// <summary>
        ///     Specific Planview Updater.
        /// </summary>
        public class PlanUpdater : IUpdater
        {
            // access to Revit document
            private static AddInId _appId;

            /// <summary>
            /// Static and shared by all PlanUpdater instances; it is assigned only in the
            /// constructor.
            /// </summary>
            private static UpdaterId _updaterIdPlan;

            // constructor
            public PlanUpdater(AddInId id)
            {
                _appId = id;
                // The fixed GUID gives the same UpdaterId on every construction with the same
                // AddInId.
                _updaterIdPlan = new UpdaterId(_appId, new Guid("726C0811-D328-485D-B5E3-57BDDE2F836E"));
            }

            /// <summary>
            /// Empty, so a triggered PlanUpdater changes nothing in the document.
            /// </summary>
            public void Execute(UpdaterData data)
            {
            }

            public string GetAdditionalInformation()
            {
                return "SOLRADEX voor Revit, PlanUpdater";
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.ViewsElements;
            }

            /// <summary>
            /// Returns null until a PlanUpdater has been constructed.
            /// </summary>
            public UpdaterId GetUpdaterId()
            {
                return _updaterIdPlan;
            }

            public string GetUpdaterName()
            {
                return "PlanUpdater";
            }
        }

        /// <summary>
        ///     Specific Elevationview Updater.
        /// </summary>
        public class ElevationUpdater : IUpdater
        {
            // access to Revit document
            private static AddInId _appId;

            /// <summary>
            /// Static and shared by all ElevationUpdater instances; it is set when an instance is
            /// constructed.
            /// </summary>
            private static UpdaterId _updaterIdElevation;

            // constructor
            public ElevationUpdater(AddInId id)
            {
                _appId = id;
                // The fixed GUID keeps the id the same on every construction, so it can be looked
                // up again in UpdaterRegistry.
                _updaterIdElevation = new UpdaterId(_appId, new Guid("0E0286D2-5445-48D7-BB28-C59589BBC7FC"));
            }

            /// <summary>
            /// Empty, so a triggered ElevationUpdater makes no changes.
            /// </summary>
            public void Execute(UpdaterData data)
            {
            }

            public string GetAdditionalInformation()
            {
                return "SOLRADEX voor Revit, ElevationUpdater";
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.ViewsElements;
            }

            public UpdaterId GetUpdaterId()
            {
                return _updaterIdElevation;
            }

            public string GetUpdaterName()
            {
                return "ElevationUpdater";
            }
        }

        /// <summary>
        ///     Specific Sectionview Updater.
        /// </summary>
        public class SectionUpdater : IUpdater
        {
            // access to Revit document
            private static AddInId _appId;

            /// <summary>
            /// Static and shared by all SectionUpdater instances; the latest constructor call sets
            /// it.
            /// </summary>
            private static UpdaterId _updaterIdSection;

            // constructor
            public SectionUpdater(AddInId id)
            {
                _appId = id;
                // The fixed GUID gives the same id each time, as with the other updaters.
                _updaterIdSection = new UpdaterId(_appId, new Guid("60863970-E2FD-4E53-BDF1-D01488D5F830"));
            }

            /// <summary>
            /// Empty, so a triggered SectionUpdater makes no changes.
            /// </summary>
            public void Execute(UpdaterData data)
            {
            }

            public string GetAdditionalInformation()
            {
                return "SOLRADEX voor Revit, SectionUpdater";
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.ViewsElements;
            }

            public UpdaterId GetUpdaterId()
            {
                return _updaterIdSection;
            }

            public string GetUpdaterName()
            {
                return "SectionUpdater";
            }
        }

        /// <summary>
        ///     Specific CallOut (Detail) Updater.
        /// </summary>
        public class CallOutUpdater : IUpdater
        {
            // access to Revit document
            private static AddInId _appId;

            /// <summary>
            /// Static and shared by all CallOutUpdater instances. The static upCallOutId field of
            /// ViewCommon holds the id that OnCallOutCommandEnded disables.
            /// </summary>
            private static UpdaterId _updaterIdCallOut;

            // constructor
            public CallOutUpdater(AddInId id)
            {
                _appId = id;
                // The fixed GUID gives a stable id, so an id built from it matches a registration
                // made in an earlier call.
                _updaterIdCallOut = new UpdaterId(_appId, new Guid("6BBD6322-57CA-445B-A59D-0B1DB4863A1A"));
            }

            /// <summary>
            /// Empty, so a triggered CallOutUpdater makes no changes. OnCallOutCommandEnded does
            /// the callout work instead.
            /// </summary>
            public void Execute(UpdaterData data)
            {
            }

            public string GetAdditionalInformation()
            {
                return "SOLRADEX voor Revit, CallOutUpdater";
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.ViewsElements;
            }

            public UpdaterId GetUpdaterId()
            {
                return _updaterIdCallOut;
            }

            public string GetUpdaterName()
            {
                return "CallOutUpdater";
            }
        }
        #endregion

        /// <summary>
        /// Private record pairing a detail number with a name and an availability flag; it is only
        /// reachable from inside ViewCommon.
        /// </summary>
        private class DetailNummerRecord
        {
            public long Nummer
            {
                get { return this.id; }
                set { this.id = value; }
            }
            public string Naam
            {
                get { return this.naam; }
                set { this.naam = value; }
            }
            public bool Beschikbaar
            {
                get { return this.beschikbaar; }
                set { this.beschikbaar = value; }
            }

            #region Attributes
            private long id;
            private string naam;
            private bool beschikbaar;

            // constructors required for defaults
            #region Constructors
            public DetailNummerRecord()
            { }
            #endregion
            #endregion
        }


        #endregion
    }
}
