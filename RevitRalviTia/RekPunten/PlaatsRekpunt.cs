/*
 * Revit command for the basic measuring point. It loads BCB_Rekpunt.rfa from the folder for the
 * running Revit version, or reuses the BCB-Rekpunt type already in the project. It then activates
 * the type and posts a request to place it. Unlike the range and parameter commands, it passes a
 * load-options object to the load call.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using static ZenneZo.Utils;

namespace RevitRalviTia.Rekpunten
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class PlaatsRekpunt : IExternalCommand
    {
        private static UIApplication uiapp;
        public Result Execute(ExternalCommandData commandData,
             ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            Document doc = uidoc.Document;

            FamilySymbol curFamilySymbol;
            string jr = app.VersionNumber;

            string source = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + jr + "\\Rekpunten\\" + "BCB_Rekpunt.rfa";

            Transaction transactionInitiatie = new Transaction(doc, "Symbool laden");
            transactionInitiatie.Start();

            // Passed as the IFamilyLoadOptions argument of the LoadFamilySymbol overload used
            // below.
            myLoadOptions LoadOp = new myLoadOptions();
            // The load options decide what happens when the family is already in the project;
            // when it does not come back as a symbol, the type already in the project is used.
            if (doc.LoadFamilySymbol(source, "BCB-Rekpunt", LoadOp, out curFamilySymbol)
                || (curFamilySymbol = GetFamilySymbolByName(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)), "BCB_Rekpunt", "BCB-Rekpunt")) != null)
            {
                //20171113
                if (curFamilySymbol != null)
                {
                    if (!curFamilySymbol.IsActive)
                    {
                        curFamilySymbol.Activate();
                    }
                }

                // The commit has to come before the placement request, since placement only starts
                // after Execute returns.
                transactionInitiatie.Commit();
                uidoc.PostRequestForElementTypePlacement(curFamilySymbol);

                return Result.Succeeded;
            }

            // The message shows the full path that was tried; the rollback then ends the
            // transaction that was started.
            TaskDialog.Show("Error", "Kan de family " + source + " niet vinden!");
            transactionInitiatie.RollBack();

            return Result.Failed;
        }
    }
}
