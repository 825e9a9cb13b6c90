/*
 * Revit external command that passes the active document to the docked page's NLRS conversion. It
 * needs an open, valid document and a dock page on the static thisApp, and otherwise does nothing.
 * In both cases it reports Succeeded, and it reports Failed only if an exception is thrown.
 */
#region Namespaces
using System;
using System.Reflection;
using ZenneZo;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.ASDNLRSConversie.Commands {
  /// <summary>
  /// In manual transaction mode Revit opens no transaction, so any document change made during
  /// Execute must run inside a transaction that the called code starts.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartNLRSConversie : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartNLRSConversie).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        uiApp = commandData.Application;
        if(uiApp != null) {
          UIDocument uidoc = uiApp.ActiveUIDocument;
          if(uidoc != null && uidoc.IsValidObject) {
            Document doc = uidoc.Document;
            // The application object or its dock page can still be missing, and then the command
            // silently skips the conversion.
            if(LanlaVo.Navigator.ApplicationCommand.thisApp != null && LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage != null) {
              LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage.StartASDNLRSConversie(doc);
            }
          }
        }
        return Result.Succeeded;
      }
      catch(Exception exc) {
        // The exception text is kept in a local only, so the ref message parameter stays unchanged
        // and Revit gets a bare Failed.
        string str = exc.Message;
      }
      return Result.Failed;
    }
  }
}
