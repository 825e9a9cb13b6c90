/*
 * Revit external command that creates a profile opening from a filled region. It repeats the
 * profile command's flow: a softlock check that returns Cancelled, then FilledRegionTo3D built
 * from the UIApplication. The only difference is that true is passed as the first argument to
 * SOLRADEXMaakProfiel. Exceptions produce Failed.
 */
#region Namespaces
using System;
using System.Reflection;
using ZenneZo;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXMaakProfielOpening.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartMaakProfielOpening : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartMaakProfielOpening).Assembly;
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
            // The return value is ignored, so the command reports Succeeded even if the profile
            // step fails without throwing.
            filledRegionTo3D.SOLRADEXMaakProfiel(true, true);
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
