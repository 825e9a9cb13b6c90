/*
 * Contract for a handler that acts on selected Revit elements and reports success.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

namespace BCBPlugin
{
    public interface IBCBDealerHandling
    {
        void Execute(UIApplication application, List<ElementId> ElementIds, out bool Ok);
    }
}
