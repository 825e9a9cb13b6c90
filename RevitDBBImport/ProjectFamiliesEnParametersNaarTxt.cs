/*
 * Revit command that passes the active document to FamilyExport.MaakFamilyParametersExport and
 * returns Succeeded once that call returns; an exception from the export reaches Revit unhandled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FamilyBeheer;
using AlroVik;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ProjectFamiliesEnParametersNaarTxt : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            FamilyExport.MaakFamilyParametersExport(commandData.Application.ActiveUIDocument.Document);
            return Result.Succeeded;
        }
    }

}
