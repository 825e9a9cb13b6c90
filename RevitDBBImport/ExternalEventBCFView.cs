/*
 * Makes the 3D view named Perspectief BCF the active view when Revit runs this handler for a
 * raised external event. Running it that way means the view change happens inside Revit's API
 * context.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Linq;

namespace RevitDBBImport
{
    public class ExternalEventBCFView : IExternalEventHandler
    {
        public ExternalEventBCFView( )
        {
        }

        public void Execute(UIApplication app)
        {
            UIDocument uiDoc = app.ActiveUIDocument;
            Document doc = uiDoc.Document;
            try
            {
                View3D bcfView = null;

                var views = new FilteredElementCollector(doc).OfClass(typeof(View3D));
                string vn = "Perspectief BCF";
                // The name comparison ignores case and the first matching view is taken. If no
                // such view exists, the active view stays unchanged.
                bcfView = views.FirstOrDefault(c => vn.Equals(c.Name, System.StringComparison.OrdinalIgnoreCase)) as View3D;

                if (bcfView != null)
                {
                    uiDoc.ActiveView = bcfView;
                }
            }
            catch(System.Exception ex)
            {
                // Exceptions are caught here and not rethrown.
                ex.ToString();
            }

        }

        public string GetName()
        {
            return "BCF Perspectief view";
        }
    }
}
