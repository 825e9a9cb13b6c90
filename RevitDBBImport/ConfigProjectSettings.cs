/*
 * Revit command that opens the project settings dialog: it first sets the project library path
 * from the active document, then shows csConfig modally with the current UIApplication and
 * disposes the form when it closes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using AlroVik;

namespace RevitDBBImport
{
    /// <summary>
    /// Class voor het definieren van project instellingen
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ConfigProjectSettings : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            // Runs before the form opens, so the path is already set while the dialog is shown;
            // without an active document this line throws.
            ZenneZo.ProjectUtils.zetProjectbibPad(uiApp.ActiveUIDocument.Document);
            using (csConfig f = new csConfig())
            {
                f.UIApplication = uiApp;
                f.ShowDialog();
            }
            return Result.Succeeded;
        }
    }


}
