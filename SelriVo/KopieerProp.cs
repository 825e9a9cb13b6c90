/*
 * Revit command that checks the active document has an active view, then shows a modal dialog and
 * reports Cancelled unless the user closes it with OK.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using ZenneZo;

namespace SelriVo
{
    /// <summary>
    /// With manual transaction mode, Revit opens no transaction around the command, so any model
    /// change must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [Regeneration(RegenerationOption.Manual)]
    public class KopieerProp : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;

            View vw = uidoc.Document.ActiveView;
            // Without an active view, the command fails before the dialog is built.
            if (vw == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show("Fout", "Document heeft geen actieve view");
                return Autodesk.Revit.UI.Result.Failed;
            }

            // The using block disposes the form once ShowDialog returns, on both the cancel and
            // the success path.
            using (KopieerPropDialoog form = new KopieerPropDialoog(commandData.Application))
            {
                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }

            // Reached only after the dialog closed with OK; this method itself changes nothing in
            // the model.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
