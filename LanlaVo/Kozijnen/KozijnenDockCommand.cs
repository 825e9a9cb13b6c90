/*
 * Ribbon command that toggles the kozijnen dockable pane and keeps its state in a static flag and
 * in the user settings. Execute stores the UIApplication and stores itself in instance, so
 * ApplicationCommand can later call WeDoenVerstoppertje on the last command object that ran. The
 * pane and the ribbon button are looked up once per command object and then cached. When the pane
 * cannot be found, the button is disabled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using PanelDock = Autodesk.Revit.UI.DockablePane;

using ApplicatieLader;

using LanlaVo.Kozijnen.UI;
using LanlaVo.Kozijnen.Helpers;


namespace LanlaVo.Kozijnen
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    class KozijnenDockCommand : IExternalCommand
    {
        /// <summary>
        /// Read once from the settings when the type is initialised; the toggle and
        /// WeDoenVerstoppertje change it afterwards.
        /// </summary>
        public static bool kozijnPanelState = LanlaVo.Properties.Settings.Default.showKozijnen;
        public static KozijnenDockCommand instance { get; set; } = null;

        public static Wall WandActief { get; set; } = null;
        public static FamilyInstance vlakActief { get; set; } = null;

        public static double wandBreedte = 800.0;
        public static double wandHoogte = 1200.0;

        /// <summary>
        /// Cached per command object after the first lookup in ToonOfVerbergDockPanel.
        /// </summary>
        private PanelDock kozijnDockPanel;
        private PushButton kozijnButton;
        public UIApplication uiApp;

        /// <summary>
        /// Voert het commando uit: toont of verbergt het dockpanel.
        /// </summary>
        /// <returns>Result value</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiApp = commandData.Application;
            instance = this;
            ToonOfVerbergDockPanel(uiApp);
            return Result.Succeeded;
        }

        /// <summary>
        /// Toon of verberg het dockpanel.
        /// </summary>
        private void ToonOfVerbergDockPanel(UIApplication uiApp)
        {
            if (kozijnButton == null)
            {
                kozijnButton = uiApp.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "KozijnenDock");
            }
            // The lookup runs only while nothing is cached; when the pane is not found, the
            // setting is cleared, the ribbon button is disabled and nothing is toggled.
            if (kozijnDockPanel == null && !uiApp.PaneExists(DockConstants.Id, out kozijnDockPanel))
            {
                LanlaVo.Properties.Settings.Default.showKozijnen = false;
                kozijnButton.Enabled = false;
                return;
            }

            if (kozijnDockPanel.IsShown())
            {
                kozijnDockPanel.Hide();
            }
            else
            {
                kozijnDockPanel.Show();
            }
            // The flag stores the negation of the state after the toggle: hiding a shown pane
            // makes IsShown false and the flag true.
            kozijnPanelState = !kozijnDockPanel.IsShown();
            LanlaVo.Properties.Settings.Default.showKozijnen = kozijnPanelState;
            return;
        }

        /// <summary>
        /// Deactiveer TW-Ontwerpkozijnen bij activeren Geluidsberekening. Functie Geluidswerende Constructie geeft Softlockfunctionaliteit weer.
        /// </summary>
        public void WeDoenVerstoppertje()
        {
            // Acts only while the flag is true, and relies on the pane and button cached by an
            // earlier Execute.
            if (kozijnPanelState == true)
            {
                kozijnDockPanel.Hide();
                kozijnButton.ItemText = "Ontwerp\nKozijnen";
                kozijnButton.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Kozijnen);


                kozijnPanelState = false;
            }
        }
    }
}
