/*
 * Revit command that starts a search with its own class name, "WandWizard", as the term, through
 * ZoekOpdrachtBCB and so through the shared active interceptor.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using AlroVik;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class WandWizard : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            // Returns Succeeded once the search call returns.
            ZoekOpdrachtBCB.Execute(commandData, this.GetType().Name);
            return Result.Succeeded;
        }
    }

}
