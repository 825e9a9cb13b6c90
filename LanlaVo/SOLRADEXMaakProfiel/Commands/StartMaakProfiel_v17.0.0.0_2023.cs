/*
 * Revit external command that builds a 3D profile from a filled region. If the softlock flag is
 * false, it returns Cancelled before reading the application. Otherwise it hands the UIApplication
 * to FilledRegionTo3D and calls SOLRADEXMaakProfiel with false as the first argument. Exceptions
 * produce Failed.
 */
#region Namespaces
using System;
using System.Reflection;
using ZenneZo;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXMaakProfiel.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartMaakProfiel : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartMaakProfiel).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        if(ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar == false) {
          return Result.Cancelled;
        }
        uiApp = commandData.Application;
        if(uiApp != null) {
          LanlaVo.Assembleren.FilledRegionTo3D filledRegionTo3D = new LanlaVo.Assembleren.FilledRegionTo3D(uiApp);
          if(filledRegionTo3D != null) {
            // The opening command calls this same method with true as the first argument. The
            // result is not checked, so Succeeded follows either way.
            filledRegionTo3D.SOLRADEXMaakProfiel(false, true);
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
