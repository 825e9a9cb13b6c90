using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Windows.Forms;
using AlroVik;

namespace RevitDBBImport
{
    /// <summary>
    /// Class ZoekOpdrachtViaGeschiedenis.
    /// Met deze class wordt een zoekopdracht gestart
    /// op basis van de selectie in Revit
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ZoekOpdrachtViaGeschiedenis : IExternalCommand
    {
        /// <summary>
        /// De zoekopdracht op basis van de selectie.
        /// </summary>
        /// <param name="commandData">The UIApplication</param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            Selection currentSelection = commandData.Application.ActiveUIDocument.Selection;
            Autodesk.Revit.DB.Document doc = commandData.Application.ActiveUIDocument.Document;

            DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();

            // The current selection decides the search query.
            dlg.ZoekopdrachtNaarDBB(doc, currentSelection);
            return Result.Succeeded;
        }
    }

}
