/*
 * Revit command that loads the range family from the folder for the running Revit version, or
 * takes the BCB-Bereik type already in the project when loading reports false. It activates that
 * type and asks Revit to start interactive placement. Loading and activation happen in one
 * transaction, which is committed before placement is requested; placement itself starts only
 * after Execute returns.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using static DhRevitCommon.Utils;

namespace RevitRalviTia.Rekpunten
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class PlaatsBereik : IExternalCommand
    {
        /// <summary>
        /// Assigned at the start of every run and read only within Execute.
        /// </summary>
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

            // For Revit version V the path becomes <base>\Revit\V\Rekpunten\BCB_Bereik.rfa, so
            // every Revit version needs its own copy of the family.
            string source = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + jr + "\\Rekpunten\\" + "BCB_Bereik.rfa";

            Transaction transactionInitiatie = new Transaction(doc, "Symbool laden");
            transactionInitiatie.Start();

            // Without load options, loading a family that is already in the project may return
            // false, so the type already present in the project is used in that case.
            if (doc.LoadFamilySymbol(source, "BCB-Bereik", out curFamilySymbol)
                || (curFamilySymbol = ZenneZo.Utils.GetFamilySymbolByName(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)), "BCB_Bereik", "BCB-Bereik")) != null)
            {
                //20171113
                if (curFamilySymbol != null)
                {
                    // A type has to be active before instances of it can be placed.
                    if (!curFamilySymbol.IsActive)
                    {
                        curFamilySymbol.Activate();
                    }
                }

                // Committed before the placement request, because that placement only runs after
                // this command has returned.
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
