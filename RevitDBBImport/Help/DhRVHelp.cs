/*
 * Revit external command that calls a help routine with argument 1 and then reports success to
 * Revit.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;

namespace RevitDBBImport.Help
{
    class DhRVHelp
    {
    }

    #region RevitHelp
    /// <summary>
    /// With manual transaction mode Revit opens no transaction, and this command starts none
    /// itself.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual), RegenerationAttribute(RegenerationOption.Manual), JournalingAttribute(JournalingMode.NoCommandData)]
    public class BCBHelp : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TelteNor.BELNELORHelp.ToonHelp(1);
            return Result.Succeeded;
        }
    }


    #endregion

}
