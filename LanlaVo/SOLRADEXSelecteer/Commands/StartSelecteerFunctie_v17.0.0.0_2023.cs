/*
 * Revit external command that selects mirrored elements. Like the profile commands, it first
 * returns Cancelled when the softlock flag is false. It then builds SOLRADEXSelecteer from the
 * UIApplication and calls SelecteerGespiegeldeObjecten. It reports Succeeded unless an exception
 * is thrown, which produces Failed.
 */
#region Namespaces
using System;
using System.Reflection;
using ZenneZo;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXSelecteer.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartSelecteerFunctie : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartSelecteerFunctie).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        if(ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar == false) {
          return Result.Cancelled;
        }
        uiApp = commandData.Application;
        if(uiApp != null) {
          LanlaVo.SelecteerFilter.SOLRADEXSelecteer solraDexSelecteer = new LanlaVo.SelecteerFilter.SOLRADEXSelecteer(uiApp);
          if(solraDexSelecteer != null) {
            // No document check happens here, so the selection class receives the application even
            // when no project is open.
            solraDexSelecteer.SelecteerGespiegeldeObjecten();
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
