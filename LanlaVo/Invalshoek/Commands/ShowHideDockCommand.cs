/*
 * Toggles a dockable pane from a ribbon button and records the shown state in static fields, in
 * Settings.Default.showInvalshoek and in ApplicationCommand.showInvalshoek.
 */
using System.Reflection;
using ApplicatieLader;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using LanlaVo.Properties;


namespace LanlaVo.Invalshoek.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class ShowHideDockCommand : IExternalCommand
    {
        /// <summary>
        /// Static, so the pane, button and state are looked up once and shared by every run of the
        /// command and by WeDoenVerstoppertje.
        /// </summary>
        private static bool _state = false;
        private static readonly Assembly Assembly = typeof(ShowHideDockCommand).Assembly;
        private static DockablePane _pane = null;
        private static PushButton _button = null;
        private UIApplication uiApp;

        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            uiApp = commandData.Application;
            ToonOfVerbergDockPanel(uiApp);
            return Result.Succeeded;
        }
        
        private static void ToonOfVerbergDockPanel(UIApplication uiApp)
        {
            if (_button == null)
            {
                _button = uiApp.GetRibbonItem<PushButton>("BCB", "SOLRADEX", "InvalshoekDock");
            }

                         
            // When no pane with DockConstants.Id exists, the setting is cleared and the button is
            // disabled, so the button cannot start the command again.
            if (_pane == null && !uiApp.PaneExists(DockConstants.Id, out _pane))
            {
                Settings.Default.showInvalshoek = false;
                ApplicationCommand.showInvalshoek = false;
                _button.Enabled = false;
                return;
            }
            
            if (_pane.IsShown())
            {
                _pane.Hide();
            }
            else
            {
                _pane.Show();
            }
            
            // The state is read back from the pane rather than taken from the branch that ran.
            _state = _pane.IsShown();

            Settings.Default.showInvalshoek = _state;
            ApplicationCommand.showInvalshoek = _state;
        }

        /// <summary>
        /// Hides the pane only when _state is true, which happens only after ToonOfVerbergDockPanel
        /// has found the pane and the button. It also resets the button text and image.
        /// </summary>
        public static void WeDoenVerstoppertje()
        {
            if (_state == true) 
            {
                _pane.Hide();
                _button.ItemText = "Invalshoek";
                _button.LargeImage = RevitAddInUILader.getPngImage(Resources.Open_invalshoek);
                ApplicationCommand.showInvalshoek = _state;
                _state = false;
            }
        }

        
    }
}
