/*
 * Adds a dockable side pane to Revit and keeps the pane, its ribbon button and a stored visibility
 * setting in step. OnStartup registers the pane once, builds its page and subscribes to
 * frame-visibility and view-activation events. The view-activation handler refreshes the page's
 * switches for the activated document and shows or hides the pane. The visibility handler records
 * the user's own show or hide choice. All application state sits in static fields behind instance
 * properties, so every ApplicationCommand instance shares the same values.
 */
using System;
using System.IO;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Architecture;
using System.Windows;
using ZenneZo;
using Autodesk.Revit.Attributes;
using ApplicatieLader;

namespace LanlaVo.Invalshoek
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class Command : Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// uit te voeren command
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public virtual Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                // Execute only records the running instance in the shared thisCmd field; any
                // exception becomes the failure message that Revit reports.
                thisCmd = this;
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception exc)
            {
                message = exc.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Stays null until Execute has run at least once.
        /// </summary>
        internal static Command thisCmd = null;
    }
    /// <summary>
    /// Class waarop de venstermetode voor de invalshoek wordt gebaseerd.
    /// </summary>
    public class ApplicationCommand : Autodesk.Revit.UI.IExternalApplication
    {
        /// <summary>
        /// These fields are static and the properties below are plain pass-throughs, so whatever
        /// one instance stores is seen by all.
        /// </summary>
        internal static ApplicationCommand thisApp = null;
        internal static UIApplication m_uiApp = null;
        internal static UIControlledApplication m_App = null;
        internal static UIDocument m_uiDoc = null;
        internal static Document m_doc = null;
        internal static RequestHandler m_handler = null;
        internal static ExternalEvent m_exEvent = null;
        internal static UI.DockPage m_dockPage = null;
        /// <summary>
        /// Starts as true but is replaced by the stored setting during OnStartup.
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
        public UI.DockPage dockPage
        {
            get { return m_dockPage; }
            set { m_dockPage = value; }
        }
        public static bool showInvalshoek
        {
            get { return m_showInvalshoek; }
            set 
            { 
                // Each assignment also writes the stored setting, so the property and the setting
                // cannot drift apart.
                m_showInvalshoek = value; 
                LanlaVo.Properties.Settings.Default.showInvalshoek = m_showInvalshoek;
            }
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true only when no document is active; only then does it record the
            // application and the active UI document, which is null in this branch.
            if (applicationData.ActiveUIDocument == null)
            {
                UiApplication = applicationData;
                uiDoc = applicationData.ActiveUIDocument;
                if (handler == null)
                {
                    handler = new RequestHandler();
                    // The external event is created only in the same call that creates the
                    // handler; if a handler is assigned elsewhere first, no event is created here.
                    if (exEvent == null)
                    {
                        exEvent = ExternalEvent.Create(handler);
                    }
                }
                return true;
            }
            return false;
        }
 
        private void Uiapp_DockableFrameVisibilityChanged(object sender, Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs e)
        {
            // UiApplication is filled by IsCommandAvailable or by view activation, so visibility
            // changes before either of these are ignored.
            if (UiApplication == null)
            {
                return;
            }
            // Reacts only to this add-in's pane, matched by the fixed pane GUID.
            if (e != null && e.PaneId.Guid == DockConstants.Id)
            {
                var btnInvalshoekInLint = UiApplication.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "InvalshoekDock");
                bool flag = e.DockableFrameShown;
                // CommandConstants.Show and Hide hold the same text, so only the button image
                // visibly changes.
                if (!flag)
                {
                    btnInvalshoekInLint.ItemText = CommandConstants.Show;
                    btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_navigator);
                }
                else
                {
                    btnInvalshoekInLint.ItemText = CommandConstants.Hide;
                    btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Sluit_navigator);
                }
                bool showInvalshoekNew = (e.DockableFrameShown);
                // The setting is written here and again by the showInvalshoek setter on the next
                // line, both with the same value.
                LanlaVo.Properties.Settings.Default.showInvalshoek = showInvalshoekNew;
                showInvalshoek = showInvalshoekNew;
            }
        }
        public void Application_ViewActivatedInvalshoek(object sender, ViewActivatedEventArgs e)
        {
            var dockablePaneId = new Autodesk.Revit.UI.DockablePaneId(DockConstants.Id);
            // App is set in OnStartup before this handler is subscribed, so it is available here.
            DockablePane revitDockablePane = App.GetDockablePane(dockablePaneId);
            PushButton btnInvalshoekInLint = null;
            if (revitDockablePane != null)
            {
                // A failed button lookup is swallowed and leaves the button null, and then
                // ToonInvalshoek and VerbergInvalshoek change nothing.
                try
                {
                    if (UiApplication == null)
                    {
                        UIApplication tmpApp = sender as UIApplication;
                        UiApplication = tmpApp;
                    }
                    btnInvalshoekInLint = UiApplication.GetRibbonItem<PushButton>
                        ("BCB", "SOLRADEX", "InvalshoekDock");

                }
                catch (Exception exc)
                {
                    exc.ToString();
                }
            }
            if (showInvalshoek)
            {
                if (!ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
                {
                    // Runs only when the softlock flag reports SOLRADEX as unavailable.
                    Commands.ShowHideDockCommand.WeDoenVerstoppertje();
                }
                if (dockPage == null)
                {
                    // Falls back to the page's static instance if none was stored during startup.
                    dockPage = UI.DockPage.thisDockPage;
                }
                doc = e.Document;
                UIApplication tmpUiApp = sender as UIApplication;
                // Overwrites any earlier value; it becomes null when the sender is not a
                // UIApplication.
                UiApplication = tmpUiApp;
                // For SOLRADEX-specific projects the panel keeps its current state.
                if (!Transfer.Common.SOLRADEX.ProjectIsSOLRADEXSpecifiek(doc, e.Document.PathName) && dockPage != null)
                {
                    // Activating is set to true while the switches are updated and then restored
                    // to its previous value rather than to false, so an outer caller that had it
                    // set keeps it set.
                    bool scached = dockPage.Activating;
                    dockPage.Activating = true;
                    // A document without project information only puts the page to sleep; in that
                    // case the pane is neither shown nor hidden.
                    if (e.Document.ProjectInformation == null)
                    {
                        dockPage.DozeOff();                        
                    }
                    else
                    {
                        dockPage.SetSchaalSchakelaars();
                        dockPage.SetCategorySchakelaars();
                        dockPage.SetDisplaySchakelaars();
                        dockPage.SetShadowSchakelaars();
                        dockPage.WakeUp();                        
                        dockPage.SetInvalshoekSchakelaars();
                        if (revitDockablePane != null)
                        {
                            if (showInvalshoek)
                            {
                                ToonInvalshoek(revitDockablePane, btnInvalshoekInLint);
                            }
                            else
                            {
                                VerbergInvalshoek(revitDockablePane, btnInvalshoekInLint);
                            }
                        }
                    }
                    dockPage.Activating = scached;
                }
            }
            else
            {
                // With showInvalshoek false the pane is hidden for every document, including
                // SOLRADEX-specific projects.
                VerbergInvalshoek(revitDockablePane, btnInvalshoekInLint);
            }
        }
        private bool Revit2019ofhoger()
        {
            return true;
        }
        private void ToonInvalshoek(DockablePane dp, PushButton btnInvalshoekInLint)
        {
            // Both the pane and the ribbon button are required; if either is missing, nothing is
            // changed.
            if (dp != null && btnInvalshoekInLint != null)
            {
                if (!dp.IsShown())
                {
                    dp.Show();
                }
                btnInvalshoekInLint.ItemText = CommandConstants.Hide;
                btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Sluit_invalshoek);
            }
        }
        private void VerbergInvalshoek(DockablePane dp, PushButton btnInvalshoekInLint)
        {
            if (dp != null && btnInvalshoekInLint != null)
            {
                if (dp.IsShown())
                {
                    dp.Hide();
                }
                btnInvalshoekInLint.ItemText = CommandConstants.Show;
                btnInvalshoekInLint.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_invalshoek);
            }
        }

        /// <summary>
        /// Eigenlijke laadsequentie van het invalshoek
        /// </summary>
        /// <param name="ContApplication"></param>
        /// <returns></returns>
        public Result OnStartup(UIControlledApplication ContApplication)
        {
            thisApp = this;
            App = ContApplication;
            ContApplication.DockableFrameVisibilityChanged += Uiapp_DockableFrameVisibilityChanged;
            // Registration happens once per pane id: if the pane is already registered, no page is
            // built and ViewActivated is not subscribed, although the visibility handler above is
            // still attached.
            if (!DockablePane.PaneIsRegistered(new Autodesk.Revit.UI.DockablePaneId(DockConstants.Id)))
            {
                if (uiDoc != null)
                {
                    doc = uiDoc.Document;
                }
                // Passes whatever the shared fields hold at this point, and any of them may still
                // be null.
                dockPage = new LanlaVo.Invalshoek.UI.DockPage(handler, exEvent, UiApplication, doc);
                // Loads the stored choice; the setter writes this same value back to the setting.
                showInvalshoek = LanlaVo.Properties.Settings.Default.showInvalshoek;
                // The pane docks on the right with a minimum width of 80.
                DockablePaneState dps = new DockablePaneState() { DockPosition = DockPosition.Right, MinimumWidth = 80 };
                ContApplication.RegisterDockablePane(DockConstants.Id, DockConstants.Name, dockPage, dps);
                ContApplication.ViewActivated += new EventHandler<ViewActivatedEventArgs>(Application_ViewActivatedInvalshoek);
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
        /// <summary>
        /// Sequentie rondom afsluiten van de applicatie
        /// </summary>
        /// <param name="ContApplication"></param>
        /// <returns></returns>
        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            // Only the ViewActivated handler is removed; the DockableFrameVisibilityChanged
            // handler stays attached.
            ContApplication.ViewActivated -= Application_ViewActivatedInvalshoek;
            return Result.Succeeded;
        }
    }
    /// <summary>
    /// Constanten en default-instellingen.
    /// </summary>
    public class CommandConstants
    {
        public const string Name = "InvalshoekDock";
        public const string Hide = "Invalshoek";
        public const string Show = "Invalshoek";
        public const string Tooltip = "Met SOLRADEX invalshoek kan snel de weergave van een view worden ingesteld. Invalhoek is standaard aan de rechterzijde op het scherm geopend.";
        public const string LongDescription = "Selecteer een hoofdweergave (bijv. Schets) en kies eventueel een andere schaal, categorie-set of weergave. De actieve view wordt ingesteld volgens de gekozen instelling, met behulp van een viewtemplate. Na schakelen wordt de viewtemplate weer losgekoppeld.";
        public const int HelpLink = 2;
    }
    /// <summary>
    /// Constanten en default-instellingen.
    /// </summary>
    public class DockConstants
    {
        public const string Name = "SOLRADEX Invalshoek";
        /// <summary>
        /// Revit uses this GUID to register the pane, and the event handlers use it to recognise
        /// the pane.
        /// </summary>
        public static readonly Guid Id = new Guid("{ACE2957A-FE72-4325-8135-FD6199AE914B}");
    }
    /// <summary>
    /// Hulpfunctie voor het samenbrengen van de externalEvent met code in het addin,
    /// en de eigenlijke uitvoeringsfunctie.
    /// </summary>
    public class RequestInvalshoek
    {
        /// <summary>
        /// Holds at most one pending request as an int; a new request replaces the old one rather
        /// than queueing behind it.
        /// </summary>
        private int m_request;

        public RequestIdInvh Take()
        {
            // Reads the pending request and resets the field to 0 in one atomic step, so a request
            // is taken only once. For example, after Make(A), the first Take returns A and the
            // second returns the value cast from 0.
            return (RequestIdInvh)System.Threading.Interlocked.Exchange(ref m_request, 0);
        }

        public void Make(RequestIdInvh request)
        {
            // Atomically replaces any request not yet taken. For example, Make(A) followed by
            // Make(B) means the next Take returns only B.
            System.Threading.Interlocked.Exchange(ref m_request, (int)request);
        }
    }
}
