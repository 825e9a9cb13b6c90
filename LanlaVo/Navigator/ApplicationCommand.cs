/*
 * Hosts the Revit add-in that registers a dockable navigator pane and keeps it in step with the
 * active view. OnStartup registers the pane with a DockPage, gives the shared RequestHandler and
 * ExternalEvent to DuplicateViewUtils and ViewCommon, and subscribes to pane-visibility and
 * view-activation events. On each view activation the handler refreshes the page's project labels
 * and lists when the project differs and refills the view combo box for the current view mode. It
 * then shows or hides the pane according to showNavigator. The ribbon button found with the keys
 * "BCB", "SOLRADEX" and "NavigatorDock" gets its open or close image from the same state. All
 * state lives in static fields, so every instance and the static thisApp reference see the same
 * values.
 */
#region Namespaces
using System;
using System.Windows.Controls;
using ApplicatieLader;
using ZenneZo;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using LanlaVo.Navigator.Commands;
using LanlaVo.Navigator.UI;
using LanlaVo.Transfer.Common;
#endregion

namespace LanlaVo.Navigator
{
    public class ApplicationCommand : IExternalApplication
    {
        #region member declaration
        /// <summary>
        /// Set in OnStartup to the instance Revit created; the view-activation handler reads the
        /// document through it.
        /// </summary>
        internal static ApplicationCommand thisApp = null;
        
        /// <summary>
        /// Static backing fields behind the instance properties below, so a value set through any
        /// instance is seen by every other instance.
        /// </summary>
        internal static UIApplication m_uiApp = null;
        internal static UIControlledApplication m_App = null;
        internal static UIDocument m_uiDoc = null;
        internal static Document m_doc = null;
        internal static RequestHandler m_handler = null;
        internal static ExternalEvent m_exEvent = null;
        internal static DockPage m_dockPage = null;
        internal static bool m_DockpageActive = true;
        /// <summary>
        /// Mirrors the saved user setting; true means view activation refreshes and shows the pane,
        /// false means it hides the pane.
        /// </summary>
        internal  static bool m_showNavigator = true;
        /// <summary>
        /// When true, the first view activation that finds both pane and button hides and reshows
        /// the pane once, then clears this flag; OnStartup clears it up front unless
        /// Revit2024ofhoger returns true.
        /// </summary>
        internal static bool m_SwitchNavigatorVisibility = true;
        #endregion

        #region public functions
        // Public member
        public RequestHandler handler
        {
            get { return m_handler; }
            set { m_handler = value; }
        }

        public DockPage dockPage
        {
            get { return m_dockPage; }
            set { m_dockPage = value; }
        }

        public bool DockpageActive
        {
            get { return m_DockpageActive; }
            set { m_DockpageActive = value; }
        }

        public ExternalEvent exEvent
        {
            get { return m_exEvent; }
            set { m_exEvent = value; }
        }

        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set { m_uiApp = value; }
        }
        public UIControlledApplication App
        {
            get { return m_App; }
            set { m_App = value; }
        }

        public UIDocument uiDoc
        {
            get { return m_uiDoc; }
            set { m_uiDoc = value; }
        }

        public Document doc
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

        /// <summary>
        /// Besides the static field, the setter copies the value into
        /// Properties.Settings.Default.showNavigator, so every change, including those made by pane
        /// events, updates the setting.
        /// </summary>
        public static bool showNavigator
        {
            get { return m_showNavigator; }
            set 
            { 
                m_showNavigator = value;
                Properties.Settings.Default.showNavigator = m_showNavigator;
            }
        }

        /// <summary>
        /// Returns true only when Revit has no active document. In that case it also records the
        /// UIApplication and, if no handler exists yet, creates the RequestHandler and then its
        /// ExternalEvent. With a document open it returns false and changes nothing.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                UiApplication = applicationData;
                uiDoc = applicationData.ActiveUIDocument;
                if (handler == null)
                {
                    handler = new RequestHandler();
                    // The event is created only together with a new handler; when a handler
                    // already exists, exEvent is left as it is.
                    if (exEvent == null)
                    {
                        exEvent = ExternalEvent.Create(handler);
                    }
                }
                return true;
            }
            return false;
        }

        #region NAVIGATOR FUNCTIONALITY
        /// <summary>
        /// Reacts only to this add-in's pane, matched by DockConstants.Id, and only once a
        /// UIApplication is known. It shows the Open_navigator image when the pane was hidden and
        /// the Sluit_navigator image when it was shown. The new visibility goes into showNavigator,
        /// so the next view activation respects the user's choice.
        /// </summary>
        private void Uiapp_DockableFrameVisibilityChanged(object sender, Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs e)
        {
            if (UiApplication == null) return;
            if ((e != null) && (e.PaneId.Guid == DockConstants.Id))
            {
                PushButton btnNavigatorInLint = this.UiApplication.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "NavigatorDock");
                if (!e.DockableFrameShown)
                {
                    btnNavigatorInLint.ItemText = "Navigator";
                    btnNavigatorInLint.LargeImage = RevitAddInUILader.getPngImage(Properties.Resources.Open_navigator);
                }
                else
                {
                    btnNavigatorInLint.ItemText = "Navigator";
                    btnNavigatorInLint.LargeImage = RevitAddInUILader.getPngImage(Properties.Resources.Sluit_navigator);
                }
                bool ToonDockpage = e.DockableFrameShown;
                Properties.Settings.Default.showNavigator = ToonDockpage;
                showNavigator = ToonDockpage;
            }
        }

        /// <summary>
        /// Runs on every view activation. It first locates the pane and the ribbon button. If
        /// showNavigator is set, it updates the DockPage for the newly active document and view and
        /// applies the visibility; otherwise it hides the pane.
        /// </summary>
        public void Application_ViewActivatedNavigator(Object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            DockablePaneId dp_id = new DockablePaneId(DockConstants.Id);
            DockablePane dp = this.App.GetDockablePane(dp_id);
            PushButton btnNavigatorInLint = null;
            if (dp != null)
            {
                try
                {
                    // Uses the event sender as the UIApplication when none is stored yet.
                    if (UiApplication == null)
                    {
                        UIApplication uiApp = sender as UIApplication;
                        UiApplication = uiApp;
                    }
                    btnNavigatorInLint = UiApplication.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "NavigatorDock");
                }
                catch (Exception ex)
                {
                    // Errors while finding the ribbon button are swallowed; the button then stays
                    // null, and ToonNavigator and the final toggle below skip their work.
                    ex.ToString();
                }
            }

            if (showNavigator)
            {
                bool eventMoetZijnAfgerond = false;
                bool viewMoetZijnBijgewerkt = false;
                bool vernieuwProjCBox = false;
                // When the softlock check reports SOLRADEX as unavailable,
                // ShowHideDockCommand.WeDoenVerstoppertje is called before the page is refreshed.
                if (!ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
                {
                    ShowHideDockCommand.WeDoenVerstoppertje();
                }
                if (dockPage == null)
                {
                    dockPage = DockPage.thisDockPage;
                }

                doc = e.Document;
                UIApplication uiApp = sender as UIApplication;
                // The handler's document is set only the first time and then stays on the first
                // document seen, while its UIApplication is refreshed on every activation.
                if (handler.ApplicationDoc == null)
                {
                    handler.ApplicationDoc = doc;
                }
                handler.UiApplication = uiApp;
                this.UiApplication = uiApp;

                // The pane is only updated for projects that are not SOLRADEX-specific.
                if (!LanlaVo.Transfer.Common.SOLRADEX.ProjectIsSOLRADEXSpecifiek(doc, e.Document.PathName))
                {
                    if (dockPage != null)
                    {
                        // Activating is forced true for the refresh and restored to its earlier
                        // value afterwards. laatActivatingInTakU records whether WakeUp already
                        // ran in the view-mode branch, so it is not called a second time.
                        bool wasActivating = dockPage.Activating;
                        bool laatActivatingInTakU = false;
                        dockPage.Activating = true;

                        string oude_prnaam = string.Empty;
                        string oude_prnr = string.Empty;
                        try
                        {
                            if (dockPage.lblProjectNr.Text != null)
                            {
                                oude_prnr = dockPage.lblProjectNr.Text.ToString();
                            }
                            if (dockPage.lblProjectName.Text != null)
                            {
                                oude_prnaam = dockPage.lblProjectName.Text.ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure reading a label leaves that old value empty, which then
                            // counts as a project change below.
                            String msg = ex.Message;
                        }

                        string nieuw_prnaam;
                        string nieuw_prnr = string.Empty;
                        // A document without ProjectInformation is treated as a family: its name
                        // becomes "Family " plus the title and its number stays empty, so a title
                        // "Deur" gives "Family Deur".
                        if (e.Document.ProjectInformation == null)
                        {
                            // familytekening
                            nieuw_prnaam = "Family " + e.Document.Title;
                        }
                        else
                        {
                            nieuw_prnaam = e.Document.ProjectInformation.Name;
                            nieuw_prnr = e.Document.ProjectInformation.Number;
                        }
                        // Labels, lists and the project-phase row are refreshed only when the name
                        // or number differs from what the page shows, so switching views within
                        // one project keeps the lists.
                        if ((oude_prnaam != nieuw_prnaam) || (oude_prnr != nieuw_prnr))
                        {
                            // The number is trimmed unless it is blank; a whitespace-only number
                            // is written unchanged.
                            if (!String.IsNullOrEmpty(nieuw_prnr.Trim()))
                            {
                                nieuw_prnr = nieuw_prnr.Trim();
                            }
                            dockPage.lblProjectNr.Text = nieuw_prnr;
                            dockPage.lblProjectName.Text = nieuw_prnaam;

                            dockPage.ListBoxBouwlagen.Items.Clear();
                            // The second and third list boxes are cleared only while they are
                            // visible.
                            if (dockPage.ListBox2.IsVisible)
                            {
                                dockPage.ListBox2.Items.Clear();
                            }
                            if (dockPage.ListBox3.IsVisible)
                            {
                                dockPage.ListBox3.Items.Clear();
                            }

                            // Bouwlagen are loaded only for project documents, not for family
                            // documents.
                            if (e.Document.ProjectInformation != null)
                            {
                                dockPage.GetBouwlagenNaarListBox(dockPage.ListBoxBouwlagen, -1, false);
                            }

                            dockPage.InqGotoViewMod();
                           
                            vernieuwProjCBox = true;
                            dockPage.ZetHoogteProjectFasesRow = true;
                        }

                        // Activating was set true just above, so unless the calls in between
                        // change it, this branch runs only when the page was not already
                        // activating.
                        if ((!dockPage.Activating) || (!wasActivating))
                        {
                            // hierheen moet ook bij view switch in zelfde project
                            // niet bij eerste open van een project
                            dockPage.Activating = true;

                            // The view mode starts as None and is asked from the page; if it is
                            // still None, DoGetHandlers is called and the mode is asked once more.
                            DockPage.ViewModi OHViewModus = Navigator.UI.DockPage.ViewModi.None;

                            if (OHViewModus == Navigator.UI.DockPage.ViewModi.None)
                            {
                                OHViewModus = dockPage.GetViewModus(thisApp.doc, null);
                            }

                            if (OHViewModus == Navigator.UI.DockPage.ViewModi.None)
                            {
                                dockPage.DoGetHandlers();
                                OHViewModus = dockPage.GetViewModus(thisApp.doc, null);
                            }

                            // Fills the combo box that matches the mode with views for the active
                            // view; for any other mode no combo box is filled.
                            if (OHViewModus == Navigator.UI.DockPage.ViewModi.ThreeD)
                            {
                                dockPage.GetThreeDNaarComboBox(null, thisApp.doc.ActiveView);
                            }
                            else
                                if (OHViewModus == Navigator.UI.DockPage.ViewModi.Plan)
                                {
                                    dockPage.GetPlattegrondenNaarComboBox(null, thisApp.doc.ActiveView);
                                }
                                else
                                    if (OHViewModus == Navigator.UI.DockPage.ViewModi.Elev)
                                    {
                                        dockPage.GetAanzichtenNaarComboBox(null, thisApp.doc.ActiveView, true);
                                    }
                                    else
                                        if (OHViewModus == Navigator.UI.DockPage.ViewModi.Sect)
                                        {
                                            dockPage.GetDoorsnedenNaarComboBox(null, thisApp.doc.ActiveView, true);
                                        }
                            eventMoetZijnAfgerond = true;
                            vernieuwProjCBox = true;
                            dockPage.WakeUp(eventMoetZijnAfgerond, viewMoetZijnBijgewerkt, vernieuwProjCBox);

                            laatActivatingInTakU = true;
                        }


                        // If no view name is shown, the combo box falls back to its first entry.
                        if (String.IsNullOrEmpty(dockPage.cboxViewName.Text))
                        {
                            dockPage.cboxViewName.SelectedIndex = 0;
                        }

                        dockPage.Activating = wasActivating;
                        if (!laatActivatingInTakU)
                        {
                            dockPage.WakeUp(eventMoetZijnAfgerond, viewMoetZijnBijgewerkt, vernieuwProjCBox);
                        }
                        
                        if (dp != null)
                        {
                            if (showNavigator)
                            {
                                ToonNavigator(dp, btnNavigatorInLint);
                            }
                            else
                            {
                                VerbergNavigator(dp, btnNavigatorInLint);
                            }
                        }                        
                    }
                }
            }
            else
            {
                VerbergNavigator(dp, btnNavigatorInLint);
            }

            // Runs only when the version check and the switch flag are both true and the button
            // and pane were found; clearing the flag limits the hide-and-show to one time.
            if ((Revit2024ofhoger()) && (m_SwitchNavigatorVisibility))
            {
                if ((btnNavigatorInLint != null) && (dp != null))
                {
                    VerbergNavigator(dp, btnNavigatorInLint);
                    ToonNavigator(dp, btnNavigatorInLint);
                    m_SwitchNavigatorVisibility = false;
                }
            }
        }

        /// <summary>
        /// Fixed version checks: Revit2019ofhoger returns true and Revit2024ofhoger returns false.
        /// In OnStartup this leaves the pane docked left without TabBehind and clears
        /// m_SwitchNavigatorVisibility.
        /// </summary>
        private bool Revit2019ofhoger()
        {
            return true;
        }

        private bool Revit2024ofhoger()
        {
            return false;
        }

        /// <summary>
        /// Shows the pane if it is hidden and gives the button the close image; does nothing unless
        /// both the pane and the button are present.
        /// </summary>
        private void ToonNavigator(DockablePane dp, PushButton btnNavigatorInLint)
        {
            if ((dp != null) && (btnNavigatorInLint != null))
            {
                if (!dp.IsShown())
                {
                    dp.Show();
                }
                btnNavigatorInLint.ItemText = "Navigator";
                btnNavigatorInLint.LargeImage = RevitAddInUILader.getPngImage(Properties.Resources.Sluit_navigator);
            }
        }

        /// <summary>
        /// Hides the pane if it is shown and gives the button the open image.
        /// </summary>
        private void VerbergNavigator(DockablePane dp, PushButton btnNavigatorInLint)
        {
            if (dp != null)
            {
                if (dp.IsShown())
                {
                    dp.Hide();
                }
                btnNavigatorInLint.ItemText = "Navigator";
                btnNavigatorInLint.LargeImage = RevitAddInUILader.getPngImage(Properties.Resources.Open_navigator);
            }
        }
        #endregion

        /// <summary>
        /// Stores this instance in thisApp and keeps the controlled application, then registers the
        /// pane only if no pane with DockConstants.Id is registered yet. The ViewActivated
        /// subscription is made inside that same branch, so it happens only when this call
        /// registers the pane.
        /// </summary>
        public Result OnStartup(UIControlledApplication ContApplication)
        {
            ApplicationCommand.thisApp = this;

            App = ContApplication;

            ContApplication.DockableFrameVisibilityChanged += Uiapp_DockableFrameVisibilityChanged;

            if (!Autodesk.Revit.UI.DockablePane.PaneIsRegistered(new DockablePaneId(DockConstants.Id)))
            {
                // Default placement is docked on the left; the version checks below decide whether
                // it is tabbed behind the Project Browser instead.
                DockablePaneState dps = new DockablePaneState();
                dps.DockPosition = DockPosition.Left;

                if (Revit2019ofhoger())
                {
                    if (Revit2024ofhoger())
                    {
                        dps = new DockablePaneState();
                        dps.DockPosition = DockPosition.Tabbed;
                        dps.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
                    }
                }
                else
                {
                    dps.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
                }

                if (uiDoc != null)
                {
                    doc = uiDoc.Document;
                }
                // The page receives whatever handler, event, UIApplication and document the static
                // fields hold at this moment.
                dockPage = new DockPage(handler, exEvent, UiApplication, doc);

                // DuplicateViewUtils and ViewCommon receive the same handler and event, so their
                // requests go through this one ExternalEvent.
                DuplicateViewUtils.Handler = handler;
                DuplicateViewUtils.ExEvent = exEvent;
                ViewCommon.Handler = handler;
                ViewCommon.ExEvent = exEvent;

                // Restores the saved visibility before the pane is registered and before view
                // events can arrive.
                showNavigator = Properties.Settings.Default.showNavigator;

                DockExtensions.RegisterDockablePane(ContApplication, DockConstants.Id, "SOLRADEX Navigator", dockPage, dps);

                ContApplication.ViewActivated += Application_ViewActivatedNavigator;
                if (!Revit2024ofhoger())
                {
                    m_SwitchNavigatorVisibility = false;
                }
            }

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            // Removes the view-activation handler added in OnStartup.
            ContApplication.ViewActivated -= Application_ViewActivatedNavigator;
            return Result.Succeeded;
        }
        #endregion
    }
}
