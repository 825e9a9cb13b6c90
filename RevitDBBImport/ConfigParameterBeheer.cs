/*
 * Sets the project library path from the active document, then opens the parameter configuration
 * dialog modally.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhDocument;
using DhGeometrie;
using ZenneZo;
using AlroVik;
using System.Windows.Forms;

namespace RevitDBBImport
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class ConfigParameterBeheer : IExternalCommand
  {
    #region IExternalCommand Members Implementation
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      var uiApp = commandData.Application;
      // An open, active document is required, because the path is taken from it.
      ZenneZo.ProjectUtils.zetProjectbibPad(uiApp.ActiveUIDocument.Document);
      // The form is disposed once the modal dialog closes.
      using (ParameterBeheerConfig Configscherm = new ParameterBeheerConfig())
      {
        // This is set before ShowDialog so the form has the UI application while it is open.
        Configscherm.UIApplication = uiApp;
        Configscherm.ShowDialog();
      }
      return Result.Succeeded;
    }
    #endregion
  }
}
