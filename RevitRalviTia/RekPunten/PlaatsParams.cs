/*
 * Revit command that loads BCB_Params.rfa from the folder for the running Revit version. If
 * loading reports false, it looks up the BCB-Params type already in the project instead. It
 * activates that type and posts a placement request, in the same way as the other measuring point
 * commands. The ribbon tooltip describes this element as a carrier for measuring point parameters
 * whose position does not matter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using LorsaLin;
using Autodesk.Revit.ApplicationServices;


namespace RevitRalviTia.Rekpunten
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class PlaatsParams : IExternalCommand
    {
        private static UIApplication uiapp;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Application app = uiapp.Application;
            Document doc = uidoc.Document;

            FamilySymbol curFamilySymbol;
            string jr = app.VersionNumber;

            string source = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + jr + "\\Rekpunten\\" + "BCB_Params.rfa";

            Transaction transactionInitiatie = new Transaction(doc, "Symbool laden");
            transactionInitiatie.Start();

            // No load options are passed. If loading returns false, the assignment in the second
            // operand searches the existing types instead. When both come back empty, control
            // falls through to the error dialog and the rollback.
            if (doc.LoadFamilySymbol(source, "BCB-Params", out curFamilySymbol)
                || (curFamilySymbol = ZenneZo.Utils.GetFamilySymbolByName(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)), "BCB_Params", "BCB-Params")) != null)
            {
                //20171113
                if (curFamilySymbol != null)
                {
                    if (!curFamilySymbol.IsActive)
                    {
                        curFamilySymbol.Activate();
                    }
                }

                transactionInitiatie.Commit();
                uidoc.PostRequestForElementTypePlacement(curFamilySymbol);

                return Result.Succeeded;
            }

            TaskDialog.Show("Error", "Kan de family " + source + " niet vinden!");
            transactionInitiatie.RollBack();

            return Result.Failed;
        }
    }
}
