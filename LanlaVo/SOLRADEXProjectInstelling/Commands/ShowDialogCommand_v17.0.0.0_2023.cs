/*
 * Revit external command that opens the project settings dialog on the docked page at a fixed page
 * index of 4. It needs no active document, only the application and a dock page reached through
 * the static thisApp. It reports Succeeded unless an exception is thrown.
 */
#region Namespaces
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXProjectInstelling.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class ShowDialogCommand : IExternalCommand {
    private static readonly Assembly Assembly = typeof (ShowDialogCommand).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        int pageIndex = 4;
        uiApp = commandData.Application;
        // uiApp is only null-checked here and is not passed on, so the dialog call depends only on
        // the static dock page.
        if (uiApp != null && LanlaVo.Navigator.ApplicationCommand.thisApp != null && LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage != null) {
          LanlaVo.Navigator.ApplicationCommand.thisApp.dockPage.OpenProjectInstellingenDialoog(pageIndex);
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
