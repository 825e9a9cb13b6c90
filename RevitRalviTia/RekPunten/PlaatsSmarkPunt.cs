/*
 * Loads the BCB-SmarkPunt family type from a version-specific folder under the DigiHuis path, or
 * falls back to the type already in the project. It then activates that type inside a transaction
 * and asks Revit to start interactive placement of it. When neither gives a type, it shows an
 * error, rolls the transaction back and returns Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using Autodesk.Revit.UI.Selection;

namespace RevitRalviTia.Rekpunten
{
    /// <summary>
    /// Manual transaction mode lets the command open and commit its own transaction before the
    /// placement request.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class PlaatsSmarkPunt : IExternalCommand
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
            // The Revit version number selects the folder, so each Revit version needs its own
            // copy of the family file.
            string jr = app.VersionNumber;

            // The type name BCB-SmarkPunt must exist in the family file.
            string source = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + jr + "\\Rekpunten\\" + "BCB_SmarkPunt.rfa";

            Transaction transactionInitiatie = new Transaction(doc, "Symbool laden");
            transactionInitiatie.Start();

            // When the family is already loaded, the existing type is looked up in the project.
            if (doc.LoadFamilySymbol(source, "BCB-SmarkPunt", out curFamilySymbol)
                || (curFamilySymbol = ZenneZo.Utils.GetFamilySymbolByName(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)), "BCB_SmarkPunt", "BCB-SmarkPunt")) != null)
            {
                //20171113
                if (curFamilySymbol != null)
                {
                    // Activation needs the open transaction, and a type that is not active cannot
                    // be placed.
                    if (!curFamilySymbol.IsActive)
                    {
                        curFamilySymbol.Activate();
                    }
                }

                transactionInitiatie.Commit();
                // Placement is carried out by Revit after this command returns.
                uidoc.PostRequestForElementTypePlacement(curFamilySymbol);

                return Result.Succeeded;
            }

            TaskDialog.Show("Error", "Kan de family " + source + " niet vinden!");
            // Rolling back discards any change the failed load made inside this transaction.
            transactionInitiatie.RollBack();

            return Result.Failed;
        }
    }
}
