/*
 * Revit command that starts a search for the fixed term "vrij tekenen presentatie" with no WUID,
 * through ZoekOpdrachtBCB and the shared active interceptor, and returns Succeeded once that call
 * returns.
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
    public class VrijtekenenPresentatie : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            ZoekOpdrachtBCB.Execute(commandData, "vrij tekenen presentatie");
            return Result.Succeeded;
        }
    }

}
