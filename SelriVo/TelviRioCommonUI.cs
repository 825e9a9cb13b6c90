using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace TelviRioCommonUI
{
    /// <summary>
    /// Selectie-hulp van de add-ins: de selectie van een UI-document in één aanroep zetten.
    /// </summary>
    public static class UIDocumentExtensies
    {
        public static void SetElementIds(this UIDocument uidoc, ICollection<ElementId> ids)
        {
            uidoc.Selection.SetElementIds(ids);
        }
    }
}
