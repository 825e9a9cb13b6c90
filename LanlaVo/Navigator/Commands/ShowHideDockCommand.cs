using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using LanlaVo.Navigator.UI;
using System.Windows;
using ApplicatieLader;

namespace LanlaVo.Navigator.Commands
{
    /// <summary>
    /// The command to show the dockable Navigator.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class ShowHideDockCommand : IExternalCommand
    {
        /// <summary>
        /// Tracks whether the pane was shown after the last toggle; WeDoenVerstoppertje relies on
        /// it.
        /// </summary>
        private static bool _state = false;
        private static readonly System.Reflection.Assembly Assembly = typeof(ShowHideDockCommand).Assembly;
        private UIApplication uiApp;
        private static DockablePane _pane = null;
        private static PushButton _button = null;

        /// <summary>
        /// The entry point for external commands in Revit.
        /// </summary>
        /// <remarks>
        /// Implement this member function of this class in order to define
        /// behavior when the user presses the external command button 
        /// in the Revit ribbon. Access the document that is active at the time the command 
        /// is invoked via ExternalCommandData.Application.ActiveUIDocument.Document.
        /// Access the Revit application serving the document with ExternalCommandData.Application.
        /// The implementation of this member function is also responsible for reporting and storing 
        /// any errors or warnings for display or later retrieval via the IExternalCommand.Execute 
        /// return value and message and elements input parameters.
        /// </remarks>
        /// <param name="commandData">An input argument that you can use to access the Application 
        /// object and Document object that this command relates to.</param>
        /// <param name="message">An input/output argument via which your implementation can set an 
        /// appropriate message if the Result.Failed or Result.Cancelled value is 
        /// returned. A user interface might show this string to the user. 
        /// For example, if you encounter an unexpected exception, 
        /// set the message and return Result.Failed, and note that 
        /// Revit will inform the user about the error.</param>
        /// <param name="elements">An input/output argument.  This argument is not currently 
        /// used and exists for future purposes.</param>
        /// <returns>The IExternalCommand.Execute return value is a Result object indicating 
        /// if the command execution succeeded, failed, or was cancelled by the user. 
        /// If the result was not success, a string and element set can be returned in the 
        /// message and elements parameters.</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiApp = commandData.Application;
            ToonOfVerbergDockPanel(uiApp);
            return Result.Succeeded;
        }

        /// <summary>
        /// Shows the Navigator dock pane in the Revit application window
        /// if it is hidden, hide it if it is not.
        /// </summary>
        /// <param name="uiApp"></param>
        private static void ToonOfVerbergDockPanel(UIApplication uiApp)
        {
            // We look for our PushButton, that sits on the Ribbon in order to show
            // or hide our DockablePane. It sits on the SOLRADEX panel in the BCB tab. 
            if (_button == null)
                _button = uiApp.GetRibbonItem<PushButton>("BCB", "SOLRADEX" , "NavigatorDock");

            // Before our dock pane is instantiated, it is necessary to register it with the framework.
            // We'll do that when the first call is made. This is done with the _pane variable.
            if (_pane == null && !uiApp.PaneExists(DockConstants.Id, out _pane))
            {
                // If it doesn't exist yet, there is an issue in that another addin is doing something 
                // dodgy behind our back that results in our dock pane not being registered with the framework.
                LanlaVo.Properties.Settings.Default.showNavigator = false;
                LanlaVo.Navigator.ApplicationCommand.showNavigator = false;
                _button.Enabled = false;
                return;
            }

            // Pane exists and is already registered. We can now show or hide it.
            if (_pane.IsShown())
            {
                _pane.Hide();
            }
            else
            {
                _pane.Show();
            }
            // The state is read back from the pane instead of being assumed from the toggle, so it
            // matches what Revit actually shows.
            _state = _pane.IsShown();
            LanlaVo.Properties.Settings.Default.showNavigator = _state;
            LanlaVo.Navigator.ApplicationCommand.showNavigator = _state;
        }
        /// <summary>
        /// Hides the pane only if the last toggle showed it, and resets the button text and image.
        /// It assumes the toggle has run at least once; before that, the state is false and nothing
        /// happens. The shared flag is set before the state is cleared, so it receives true.
        /// </summary>
        public static void WeDoenVerstoppertje()
        {
            if (_state)
            {               
                _pane.Hide();
                _button.ItemText = "Navigator";
                _button.LargeImage = RevitAddInUILader.getPngImage(LanlaVo.Properties.Resources.Open_navigator);
                LanlaVo.Navigator.ApplicationCommand.showNavigator = _state;
                _state = false;
            }

        }
    }
}
