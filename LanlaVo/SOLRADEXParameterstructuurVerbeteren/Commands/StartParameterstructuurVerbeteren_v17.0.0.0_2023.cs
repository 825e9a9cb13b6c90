/*
 * Revit external command that passes the active document to the docked page's parameter-structure
 * routine. It requires a valid active UIDocument and a dock page reachable through the static
 * thisApp, and skips the call silently when either is missing. It has no softlock check. It
 * reports Succeeded whenever no exception escapes and Failed otherwise.
 */
#region Namespaces
using System;
using System.Reflection;
using ZenneZo;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXParameterstructuurVerbeteren.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartParameterstructuurVerbeteren : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartParameterstructuurVerbeteren).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        uiApp = commandData.Application;
        if(uiApp != null) {
          UIDocument uidoc = uiApp.ActiveUIDocument;
          if(uidoc != null && uidoc.IsValidObject) {
            Document doc = uidoc.Document;
            // thisApp and its dock page are shared static state, so the command has no effect
            // until that page exists.
            if(LanlaVo.Navigator.ApplicationCommand.thisApp != null && LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage != null) {
              LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage.StartParameterstructuurVerbeteren(doc);
            }
          }
        }
        return Result.Succeeded;
      }
      catch(Exception exc) {
        string str = exc.Message;
      }
      return Result.Failed;
    }
  }
}
