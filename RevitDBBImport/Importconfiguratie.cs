using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using AlroVik;

namespace RevitDBBImport
{
    /// <summary>
    /// Class welke de User instellingen aanpast en opslaat.
    /// Er wordt gebruik gemaakt van de form Form_Prefs.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ImportConfiguratie : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            UserConfig settings = UserConfig.Default;
            Form_Prefs fpr = new Form_Prefs();
            // The form edits the shared default settings object directly, so changes stay in
            // memory even on Cancel; only OK saves them to disk.
            fpr.Settings = settings;

            if (fpr.ShowDialog() == DialogResult.OK)
                UserConfig.Default.Save();


            return Result.Succeeded;
        }
    }
}
