/*
 * Two Revit test commands. Test implements Execute explicitly and returns Succeeded without doing
 * anything. TestLannoren takes the first selected element and, if it is a family instance, adds a
 * text parameter with a fixed value to its family, reloads the family into the project and points
 * the instance at a symbol of the reloaded family; it then regenerates the project in its own
 * transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.IO;
using System.Linq;
using FamilyBeheer;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class Test: IExternalCommand
    {
        Result IExternalCommand.Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements)
        {
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Manual transaction mode; the family is edited in its own family document
    /// transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class TestLannoren : IExternalCommand
    {

        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            Selection currentSelection = commandData.Application.ActiveUIDocument.Selection;
            Document doc = commandData.Application.ActiveUIDocument.Document;

            // An empty selection gives null, so only the regenerate step runs.
            ElementId selId = currentSelection.GetElementIds().FirstOrDefault();
            FamilyInstance fi = selId != null ? doc.GetElement(selId) as FamilyInstance : null;
            if (fi != null)
            {
                Family family = fi.Symbol.Family;
                CreateTypeParameterInFamilyTest(doc, fi, family);                
            }
            using (Transaction rtrans = new Transaction(doc, "regenerate"))
            {
                rtrans.Start();
                doc.Regenerate();
                rtrans.Commit();
            }
            return Result.Succeeded;
        }

#region private methods
        /// <summary>
        /// The family-document transaction is committed before loading, and the family document is
        /// closed only after loading. If loading the in-memory family throws, the family is saved
        /// to a fixed file path, replacing any existing file there, and loaded from that file
        /// instead.
        /// </summary>
        static private void CreateTypeParameterInFamilyTest(Document doc, FamilyInstance fam, Family myFam)
        {
            Document docFam = doc.EditFamily(myFam);
            Transaction ftrans = new Transaction(docFam);
            ftrans.Start("editfamily");
            FamilyParameter famPar = ParameterBeheer.FamMgrAddParameter(docFam.FamilyManager, "testparam", BuiltInParameterGroup.INVALID, ParameterType.Text, false);
            docFam.FamilyManager.Set(famPar, "testvalue");
            ftrans.Commit();
 
             try
            {
                 myFam = doc.LoadFamily(docFam);
            }
            catch (Exception ex1)
            {
                string naam = "c:\\test.rfa";
                if (File.Exists(naam))
                    File.Delete(naam);
                docFam.SaveAs(naam);
                doc.LoadFamily(naam, out myFam);
            }
            docFam.Close(false);
            using (Transaction strans = new Transaction(doc, "setsymbol"))
            {
                strans.Start();
                // Uses the first symbol id of the reloaded family; First throws if the family has
                // no symbols.
                fam.Symbol = doc.GetElement(myFam.GetFamilySymbolIds().First()) as FamilySymbol;
                strans.Commit();
            }
        }


#endregion


    }

}
