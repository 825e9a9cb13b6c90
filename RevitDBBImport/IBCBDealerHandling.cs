/*
 * Runs an action on given Revit element IDs, reporting success through the Ok flag.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
	public interface IBCBDealerHandling
	{
		void Execute(UIApplication application, List<ElementId> ElementIds, out bool Ok);
	}
}
