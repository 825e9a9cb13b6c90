/*
 * Starts an external BCF manager program from Revit: it checks the configured program folder
 * first, then a fixed shared folder, and launches the first existing file. If neither file exists,
 * it shows an error dialog and reports failure.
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
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace RevitDBBImport
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class BcfManager : IExternalCommand
  {
    #region IExternalCommand Members Implementation
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      string pad = Path.Combine(LorsaLin.DhConfiguratie.GeefAlgemeenProgrammaPad(),"BCFManager.exe");
      var bestaat = File.Exists(pad);
      // The fixed path is only checked when the configured location has no executable.
      if (!bestaat)
      {
        pad = @"C:\Program Files\Common Files\BouwConnect\BCFManager.exe";
        bestaat = File.Exists(pad);
      }
      if (bestaat)
      {
        // Revit does not wait for the launched program to exit.
        Process.Start(pad);
      }
      else
      {
        TaskDialog.Show("Fout", "De BCF manager kon niet gestart worden. Mogelijk is het niet geinstalleerd.");
        // Failed tells Revit the command did not complete.
        return Result.Failed;
      }
      return Result.Succeeded;
    }
    #endregion
  }
}
