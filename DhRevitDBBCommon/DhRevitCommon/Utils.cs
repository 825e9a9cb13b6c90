namespace DhRevitCommon
{
    /// <summary>
    /// The helper functions under the name of the DhRevitCommon library (using Utils = DhRevitCommon.Utils):
    /// they stand in ZenneZo.Utils.
    /// </summary>
    public class Utils : ZenneZo.Utils
    {
        protected Utils() { }

        /// <summary> Het eerste opgeslagen filter met deze naam, of null. </summary>
        public static Autodesk.Revit.DB.ParameterFilterElement GetFirstParameterFilterElementNamed(Autodesk.Revit.DB.Document doc, string naam)
        {
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<Autodesk.Revit.DB.ParameterFilterElement>(new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.ParameterFilterElement))), f => f.Name == naam);
        }
    }
}
