/*
 * Drives a rename: it reads the family of the first selected element, shows the rename dialog with
 * that family's current name, and on OK hands the family and the typed name to
 * PluginHelper.RenameFamily.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

namespace BCBPlugin
{
    public class PluginHandler
    {
        public static void HandleRenameFamily(UIApplication application, List<ElementId> ElementIds, out bool Ok)
        {
            Ok = true;
            Document doc = application.ActiveUIDocument.Document;

            if (ElementIds.Count > 0)
            {
                // Only the first id is used; any further selected elements are ignored.
                FamilyInstance familyInstance = doc.GetElement(ElementIds[0]) as FamilyInstance;
                RenameFamily form = new RenameFamily(familyInstance.Symbol.Family.Name, doc);

                // Any result other than OK, such as Annuleren, leaves the document unchanged.
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PluginHelper.RenameFamily(doc, familyInstance.Symbol.Family, form.ResultName);
                }
            }
        }
    }
}
