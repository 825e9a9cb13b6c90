/*
 * Revit external application that sets up the kozijnen dockable pane at startup and keeps it in
 * step with view changes and with the ribbon button. OnStartup stores the instance in thisApp and
 * subscribes to pane visibility changes and to view activation. It registers the pane once under
 * DockConstants.Id, with a new KozijnenDockPanel as its content. Each view activation hands the
 * active document to KozijnenDockPanel, may hide the pane through KozijnenDockCommand, and
 * refreshes the curtain wall styles. Each visibility change of the pane swaps the ribbon button
 * image and saves the shown state in the user settings.
 */
using System;
using System.Resources;

using ApplicatieLader;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using LanlaVo.Kozijnen.Helpers;
using LanlaVo.Kozijnen.UI;


namespace LanlaVo.Kozijnen
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ApplicationCommand : IExternalApplication
    {
        internal static ApplicationCommand thisApp = null;
        /// <summary>
        /// Static, so the dockPage property and both event handlers share one panel; it is created
        /// only when OnStartup registers the pane.
        /// </summary>
        internal static KozijnenDockPanel m_KozijnenDock = null;
        internal static bool m_DockpageActive = true;

        public static ApplicationCommand AppComm
        {
            get { return thisApp; }
            set { thisApp = value; }
        }

        /// <summary>
        /// Filled from the sender of the ViewActivated event; until a view has been activated,
        /// Uiapp_DockableFrameVisibilityChanged returns early without touching the ribbon.
        /// </summary>
        public static UIApplication uiApp = null;


        public KozijnenDockPanel dockPage
        {
            get { return m_KozijnenDock; }
            set { m_KozijnenDock = value; }
        }

        public bool DockpageActive
        {
            get { return m_DockpageActive; }
            set { m_DockpageActive = value; }
        }


        /// <summary>
        /// Controleert de Revit versie.
        /// </summary>
        /// <returns>true als Revit 2019 of hoger</returns>
        private Boolean Revit2019ofhoger()
        {


            return true;
        }

        /// <summary>
        /// ExternalApplication Initialisatie
        /// </summary>
        /// <param name="ContApplication"></param>
        public Result OnStartup(UIControlledApplication ContApplication)
        {
            // Stored statically so other code can reach the running application through AppComm.
            thisApp = this;

            ContApplication.DockableFrameVisibilityChanged += Uiapp_DockableFrameVisibilityChanged;

            #region kozijnDock


            #region initialisatie

            // Registers only once; when the id is already registered no new panel is created and
            // m_KozijnenDock keeps its current value.
            if (!DockablePane.PaneIsRegistered(new DockablePaneId(DockConstants.Id)))
            {
                DockablePaneState kozijnDockPanelState = new DockablePaneState();
                kozijnDockPanelState.DockPosition = DockPosition.Left;

                if (!Revit2019ofhoger())
                {
                    kozijnDockPanelState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
                }


                m_KozijnenDock = new KozijnenDockPanel();
                // The panel object is handed to Revit as the pane content, under the fixed GUID
                // and display name from DockConstants.
                ContApplication.RegisterDockablePane(DockConstants.Id, DockConstants.Name, m_KozijnenDock, kozijnDockPanelState);
            }

            #endregion

            #endregion


            // Registreer nieuwe document events.
            ContApplication.ViewActivated += Application_ViewActivatedKozijnen;

            return Result.Succeeded;
        }


        /// <summary>
        /// Event handler voor ViewActivated event van een nieuwe view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_ViewActivatedKozijnen(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            bool kozijnDockIsVisible = false;

            // Als er een dockpaneel bestaat, dan update de property in de dockpanels met de actieve view. 
            uiApp = sender as UIApplication;
            // The shared document is set first, so VerversCurtainWallStijlen and other panel code
            // work on the document of the newly active view.
            KozijnenDockPanel.m_Doc = e.Document;

            DockablePaneId kozijnDockPaneId = new DockablePaneId(DockConstants.Id);

            // If the sender is not a UIApplication the pane counts as hidden and the hide step
            // below is skipped.
            if (uiApp != null)
            {
               kozijnDockIsVisible = uiApp.GetDockablePane(kozijnDockPaneId).IsShown();
            }


            // Falls back to KozijnenDockPanel.thisDockPage when OnStartup did not create a panel
            // itself.
            if (dockPage == null)
            {
                dockPage = KozijnenDockPanel.thisDockPage;
            }

            // Kozijn aanmaken vervalt.
            if (kozijnDockIsVisible && KozijnenDockCommand.kozijnPanelState && !ZenneZo.ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
            {
                // Hides the pane only when it is shown, the command's state flag is true and the
                // softlock flag is false; it calls the object that KozijnenDockCommand.Execute
                // stored last.
                KozijnenDockCommand.instance.WeDoenVerstoppertje();
            }
            // Ververs Curtain Walls in Ontwerp Kozijnen paneel. Ivm. opties in Maak Ontwerp Kozijn functie.
            m_KozijnenDock.VerversCurtainWallStijlen(KozijnenDockPanel.m_Doc);
        }

        private void Uiapp_DockableFrameVisibilityChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
        {
            if (uiApp == null) { return; }


            // Reacts only to this add-in's pane; events for any other pane are ignored.
            if (e != null && e.PaneId.Guid == DockConstants.Id)
            {
                PushButton kozijnButton = uiApp.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "KozijnenDock");
                // Both branches set the same label and only the image changes: Open_kozijn when
                // the pane was hidden, Sluit_kozijn when it was shown.
                if (e.DockableFrameShown == false)
                {
                    kozijnButton.ItemText = "Ontwerp\nKozijnen";
                    kozijnButton.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_kozijn);
                }
                else
                {
                    kozijnButton.ItemText = "Ontwerp\nKozijnen";
                    kozijnButton.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Sluit_kozijn);
                }
                bool dockPaneState = e.DockableFrameShown;
                // The saved state is where KozijnenDockCommand.kozijnPanelState takes its initial
                // value from.
                LanlaVo.Properties.Settings.Default.showKozijnen = dockPaneState;
            }
        }


        /// <summary>
        /// Afsluiten van de applicatie.
        /// </summary>
        /// <param name="ContApplication"></param>
        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            // Only the ViewActivated subscription is removed here.
            ContApplication.ViewActivated -= Application_ViewActivatedKozijnen;

            return Result.Succeeded;
        }

    }
}
