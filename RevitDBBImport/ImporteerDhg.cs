/*
 * Revit command in the .dhg import region whose Execute fetches the active document and returns
 * Succeeded.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using AlroVik;
using DhRevitDBBCommon.Materialen;

namespace RevitDBBImport
{
    #region Importeer 3d model (*.dhg) file revit
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ImporteerDhg : IExternalCommand
    {
        /// <summary>
        /// Static, so one value is shared by all instances and by every run of the command in the
        /// process.
        /// </summary>
        public static string overRulePath { get; set; }

        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            Autodesk.Revit.DB.Document doc = uiApp.ActiveUIDocument.Document;

            return Result.Succeeded;
        }

        #region private methods

        /// <summary>
        /// Shows a modal open dialog with a *.dhg filter and an all-files filter; it returns the
        /// selected path on OK and otherwise an empty string, so callers must check for empty.
        /// </summary>
        private static string GetFileName()
        {
            string fileName = string.Empty; ;
            System.Windows.Forms.OpenFileDialog openDlg = new System.Windows.Forms.OpenFileDialog();
            openDlg.Filter = "Geometrie file (*.dhg|*.dhg|All files (*.*)|*.*";

            if (openDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = openDlg.FileName;
            }
            return fileName;
        }
        #endregion
    }
    #endregion
}
