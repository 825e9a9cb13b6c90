/*
 * Opens FormRenameFabrikant modally with the Revit application object handed to it; the command
 * returns Succeeded whatever the dialog result.
 */
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZenmeRio
  {
  [Transaction(TransactionMode.Manual),
 Regeneration(RegenerationOption.Manual),
 Journaling(JournalingMode.UsingCommandData)]
  public class RenameFabrikant : IExternalCommand
    {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
      {
      FormRenameFabrikant form = new FormRenameFabrikant
        {
          Application = commandData.Application.Application
        };

      form.ShowDialog();
      return Result.Succeeded;
      }
    }
  }
