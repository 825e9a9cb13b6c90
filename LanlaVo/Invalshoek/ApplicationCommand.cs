/*
 * Hooks a dockable side pane into Revit. On startup the application registers the pane under the
 * GUID in DockConstants and subscribes to frame visibility, view activation and theme change
 * events. The handlers for those events keep the pane's switches, its shown or hidden state and
 * the ribbon button's image in step. All state lives in static fields that the instance properties
 * wrap, so every ApplicationCommand instance, and any code using thisApp, shares one UI
 * application, document, request handler, external event and page. The visibility flag is kept in
 * a static field, mirrored into the user settings and read back at startup, while
 * RequestInvalshoek holds one pending request id that is set and taken with atomic exchanges.
 */
using System;
using System.Threading;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Events;
using Category = Autodesk.Revit.DB.Category;
using Binding = Autodesk.Revit.DB.Binding;
using Autodesk.Revit.DB;
using System.IO;
using ZenneZo;
using ApplicatieLader;
using LanlaVo.Transfer.Common;
using Autodesk.Revit.UI.Events;
using LanlaVo.Invalshoek.UI;
using AlroVik;

namespace LanlaVo.Invalshoek
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]

    public class Command : IExternalCommand
    {

        #region -------------------------- Exposed Co

        /// <summary>
        /// Set on each Execute, so other code can reach the most recently executed command
        /// instance.
        /// </summary>
        internal static Command thisCmd;
        /// <summary>
        /// Only records itself in thisCmd and reports success. An exception puts its message into
        /// Revit's message out-parameter and reports failure.
        /// </summary>
        public virtual Result Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements)
        {
            try
            {
                thisCmd = this;

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
        #endregion
    }

    public class ApplicationCommand : IExternalApplication
    {
        #region -------------------------- Startup

        /// <summary>
        /// Static, so the instance properties below read and write one shared value whichever
        /// instance is used. thisApp itself is set in OnStartup.
        /// </summary>
        internal static ApplicationCommand thisApp = null;
        internal static UIApplication m_uiApp = null;
        internal static UIControlledApplication m_App = null;
        internal static UIDocument m_uiDoc = null;
        internal static Document m_doc = null;
        internal static RequestHandler m_handler = null;
        internal static ExternalEvent m_exEvent = null;
        internal static DockPage m_dockPage = null;
        /// <summary>
        /// True until OnStartup loads the stored setting through showInvalshoek.
        /// </summary>
        internal static bool m_showInvalshoek = true;

        public RequestHandler handler
        {
            get { return m_handler; }
            set { m_handler = value; }
        }
        public ExternalEvent exEvent
        {
            get { return m_exEvent; }
            set { m_exEvent = value; }
        }
        public UIApplication UiApplication
        {
            get
            {
                return m_uiApp;
            }
            set
            {
                m_uiApp = value;
            }
        }
        public UIControlledApplication App
        {
            get
            {
                return m_App;
            }
            set
            {
                m_App = value;
            }
        }
        public UIDocument uiDoc
        {
            get
            {
                return m_uiDoc;
            }
            set
            {
                m_uiDoc = value;
            }
        }
        public Document doc
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
            }
        }

        #region --------------- Private and Public but not exposed

        public DockPage dockPage
        {
            get { return m_dockPage; }
            set { m_dockPage = value; }
        }
        /// <summary>
        /// Static wrapper whose setter also copies each new value into the user settings, so the
        /// flag and the setting change together.
        /// </summary>
        public static bool showInvalshoek
        {
            get { return m_showInvalshoek; }
            set
            {
                m_showInvalshoek = value;
                LanlaVo.Properties.Settings.Default.showInvalshoek = m_showInvalshoek;
            }
        }
        /// <summary>
        /// Returns true only when Revit has no active UI document. In that case it stores the UI
        /// application, sets uiDoc to that null active document, and creates the request handler
        /// and its external event once. The event is only created in the same call that creates the
        /// handler, so a handler set elsewhere leaves exEvent as it is.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData,
        Autodesk.Revit.DB.CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                UiApplication = applicationData;
                uiDoc = applicationData.ActiveUIDocument;

                if (this.handler == null)
                {
                    this.handler = new RequestHandler();

                    if (this.exEvent == null)
                    {
                        this.exEvent = ExternalEvent.Create(this.handler);
                    }
                }

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Reacts only to this pane, matched by DockConstants.Id, and does nothing before a UI
        /// application is known. It swaps the button's large image between the Open_navigator and
        /// Sluit_navigator resources depending on whether the frame was hidden or shown. It then
        /// stores the new visibility in the settings and the static flag.
        /// </summary>
        private void Uiapp_DockableFrameVisibilityChanged(object? sender, DockableFrameVisibilityChangedEventArgs e)
        {
            if (UiApplication == null) return;

            if (e != null && e.PaneId.Guid == DockConstants.Id)
            {
                PushButton btnInvalshoekInLint = RibbonExtensions.GetRibbonItem<PushButton>(UiApplication, "BCB", "SOLRADEX", "InvalshoekDock");

                if (e.DockableFrameShown == false)
                {
                    btnInvalshoekInLint.ItemText = "Invalshoek";
                    btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_navigator);
                }
                else
                {
                    btnInvalshoekInLint.ItemText = "Invalshoek";
                    btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Sluit_navigator);
                }

                bool zichtbaar = e.DockableFrameShown;
                LanlaVo.Properties.Settings.Default.showInvalshoek = zichtbaar;
                showInvalshoek = zichtbaar;
            }
        }
        /// <summary>
        /// The page is fetched lazily from DockPage.thisDockPage, and the theme change is ignored
        /// while it does not exist. Otherwise the theme is reapplied first and then every group of
        /// switches is redrawn.
        /// </summary>
        public void Application_ThemeChangedInvalshoek(object? sender, ThemeChangedEventArgs e)
        {
            if (this.dockPage == null) this.dockPage = DockPage.thisDockPage;

            if (this.dockPage != null)
            {
                this.dockPage.SetUITheme();

                this.dockPage.SetInvalshoekSchakelaars();
                this.dockPage.SetSchaalSchakelaars();
                this.dockPage.SetCategorySchakelaars();
                this.dockPage.SetDisplaySchakelaars();
                this.dockPage.SetShadowSchakelaars();
            }
        }
        /// <summary>
        /// Runs on every view activation. The button lookup sits in a try block whose exception is
        /// discarded, so a failed lookup leaves the button null. ToonInvalshoek and
        /// VerbergInvalshoek then skip their work, which means the pane is neither shown nor hidden
        /// in that case.
        /// </summary>
        public void Application_ViewActivatedInvalshoek(object? sender, ViewActivatedEventArgs e)
        {
            DockablePaneId dpid = new DockablePaneId(DockConstants.Id);
            DockablePane dp = this.App.GetDockablePane(dpid);

            PushButton? btnInvalshoekInLint = null!;

            if (dp != null)
            {
                try
                {
                    // UiApplication can still be null if IsCommandAvailable has not run, so the
                    // event sender is used in its place.
                    if (UiApplication == null)
                    {
                        UIApplication uiApp = sender as UIApplication;
                        UiApplication = uiApp;
                    }

                    btnInvalshoekInLint = RibbonExtensions.GetRibbonItem<PushButton>(UiApplication, "BCB", "SOLRADEX", "InvalshoekDock");
                }
                catch (Exception ex) { ex.ToString(); }
            }

            if (showInvalshoek)
            {
                if (!ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
                {
                    Commands.ShowHideDockCommand.WeDoenVerstoppertje();
                }

                if (this.dockPage == null) this.dockPage = DockPage.thisDockPage;

                // The document and UI application from this event become the shared current ones
                // for the page and for every other reader of the static fields.
                this.doc = e.Document;

                UIApplication uiapp = sender as UIApplication;
                UiApplication = uiapp;

                if (!SOLRADEX.ProjectIsSOLRADEXSpecifiek(this.doc, e.Document.PathName) && this.dockPage != null)
                {
                    // Activating is raised while the switches are rebuilt and then restored to its
                    // earlier value rather than forced to false, so an activation already in
                    // progress is not ended here.
                    bool activatingValues = this.dockPage.Activating;
                    this.dockPage.Activating = true;

                    // A document without project information puts the page to sleep. Otherwise the
                    // scale, category, display and shadow switches are set before WakeUp, and the
                    // Invalshoek switches after it.
                    if (e.Document.ProjectInformation == null)
                    {
                        this.dockPage.DozeOff();
                    }
                    else
                    {
                        this.dockPage.SetSchaalSchakelaars();
                        this.dockPage.SetCategorySchakelaars();
                        this.dockPage.SetDisplaySchakelaars();
                        this.dockPage.SetShadowSchakelaars();

                        this.dockPage.WakeUp();
                        this.dockPage.SetInvalshoekSchakelaars();
                        if (dp != null)
                        {
                            if (showInvalshoek == true)
                            {
                                ToonInvalshoek(dp, btnInvalshoekInLint);
                            }
                            else
                            {
                                VerbergInvalshoek(dp, btnInvalshoekInLint);
                            }
                        }
                    }
                    this.dockPage.Activating = activatingValues;
                }
            }
            else
            {
                // With the flag off, the pane is hidden again on every view activation.
                VerbergInvalshoek(dp, btnInvalshoekInLint);
            }
        }
        private bool Revit2019ofhoger()
        {
            bool OK_voor2019 = true;

            return OK_voor2019;
        }
        /// <summary>
        /// Shows the pane only if it is hidden and sets the button image to Sluit_invalshoek. It
        /// does nothing when either argument is null. VerbergInvalshoek below mirrors this with
        /// Hide and Open_invalshoek.
        /// </summary>
        private void ToonInvalshoek(DockablePane dp, PushButton btnInvalshoekInLint)
        {
            if ((dp != null) && (btnInvalshoekInLint != null))
            {
                if (!dp.IsShown()) dp.Show();

                btnInvalshoekInLint.ItemText = "Invalshoek";
                btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Sluit_invalshoek);
            }
        }
        private void VerbergInvalshoek(DockablePane dp, PushButton btnInvalshoekInLint)
        {
            if ((dp != null) && (btnInvalshoekInLint != null))
            {
                if (dp.IsShown()) dp.Hide();

                btnInvalshoekInLint.ItemText = "Invalshoek";
                btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_invalshoek);
            }
        }

        /// <summary>
        /// The visibility handler is attached on every call. The page, the pane registration and
        /// the view and theme handlers are only set up when the GUID is not yet registered.
        /// </summary>
        public Result OnStartup(UIControlledApplication ContApplication)
        {
            thisApp = this;
            this.App = ContApplication;

            ContApplication.DockableFrameVisibilityChanged += new EventHandler<DockableFrameVisibilityChangedEventArgs>(Uiapp_DockableFrameVisibilityChanged);


            if (!Autodesk.Revit.UI.DockablePane.PaneIsRegistered(new DockablePaneId(DockConstants.Id)))
            {
                if (uiDoc != null)
                {
                    this.doc = uiDoc.Document;
                }

                // Handler, external event, UI application and document are passed as they stand.
                // They are still null here unless IsCommandAvailable or a view activation has
                // already filled the static fields.
                this.dockPage = new DockPage(this.handler, this.exEvent, UiApplication, this.doc);
                // Loads the stored visibility; going through the setter writes the same value back
                // to the settings.
                showInvalshoek = LanlaVo.Properties.Settings.Default.showInvalshoek;

                // The pane starts docked on the right and cannot be narrowed below 80.
                DockablePaneState state = new DockablePaneState();
                state.DockPosition = Autodesk.Revit.UI.DockPosition.Right;
                state.MinimumWidth = 80;

                ContApplication.RegisterDockablePane(DockConstants.Id, "SOLRADEX Invalshoek", this.dockPage, state);


                   ContApplication.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(Application_ViewActivatedInvalshoek);
                     ContApplication.ThemeChanged += new EventHandler<Autodesk.Revit.UI.Events.ThemeChangedEventArgs>(Application_ThemeChangedInvalshoek);

            }

            return Result.Succeeded;
        }
        /// <summary>
        /// Removing a newly built delegate works because delegate equality compares target and
        /// method, so these lines detach the handlers added in OnStartup.
        /// </summary>
        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            ContApplication.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(Application_ViewActivatedInvalshoek);
            ContApplication.ThemeChanged -= new EventHandler<Autodesk.Revit.UI.Events.ThemeChangedEventArgs>(Application_ThemeChangedInvalshoek);

            return Result.Succeeded;
        }

        #endregion ----------------------- Private Fields ----------------------

        #endregion
    }

    #region -------------- the rest

    /// <summary>
    /// Single-slot holder for a pending request id. A Make before the previous request is taken
    /// overwrites it.
    /// </summary>
    public class RequestInvalshoek
    {
        private int m_request;

        /// <summary>
        /// Atomically returns the stored id and resets the slot to 0, so each request is taken at
        /// most once. When nothing is pending, the result is the id cast from 0.
        /// </summary>
        public RequestIdInvh Take()
        {
            return (RequestIdInvh)Interlocked.Exchange(ref m_request,
                0);
        }
        public void Make(RequestIdInvh request)
        {
            Interlocked.Exchange(ref m_request, (int)request);
        }
    }

    public class CommandConstants
    {
        public const string Name = "InvalshoekDock";
        public const string Hide = "Invalshoek";
        public const string Show = "Invalshoek";
        public const string Tooltip = "Met SOLRADEX invalshoek kan snel de weergave van een view worden ingesteld. Invalhoek is standaard aan de rechterzijde op het scherm geopend.";
        public const string LongDescription = "Selecteer een hoofdweergave (bijv. Schets) en kies eventueel een andere schaal, categorie-set of weergave. De actieve view wordt ingesteld volgens de gekozen instelling, met behulp van een viewtemplate. Na schakelen wordt de viewtemplate weer losgekoppeld.";
        public const int HelpLink = 2;
    }

    public class DockConstants
    {
        public const string Name = "SOLRADEX Invalshoek";
        /// <summary>
        /// Identifies the pane at registration, in the GetDockablePane lookup, and when filtering
        /// visibility events.
        /// </summary>
        public static readonly Guid Id = new Guid("{ACE2957A-FE72-4325-8135-FD6199AE914B}");
    }

#endregion
}
