using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace RevitRalviTia.Help
{
    /// <summary>
    /// De knop Help: opent de help van RalviTia voor Revit (help 1, die alle knoppen van het lint gebruiken) in de browser.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class RalviTiaHelp : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ASDVRHelp.ToonHelp(1);
            return Result.Succeeded;
        }
    }
}
