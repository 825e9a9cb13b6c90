using System;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    /// <summary>
    /// Project-wide settings and helpers of the Revit add-ins. Holds the members the helper libraries call.
    /// </summary>
    public static partial class ProjectUtils
    {
        /// <summary> The manufacturer name of an object that has none (an abstract object). </summary>
        public static string GetAbstractMerknaam() => "Generiek";

        /// <summary> The manufacturer name to write: an empty or "Abstract" brand gives the abstract name. </summary>
        public static string GeefMerknaam(string merk) =>
            string.IsNullOrWhiteSpace(merk) || merk.Trim().Equals("Abstract", StringComparison.OrdinalIgnoreCase) ? GetAbstractMerknaam() : merk.Trim();

        /// <summary>
        /// The project parameters (bound in the document's parameter bindings) of the element and of its type
        /// that have a value.
        /// </summary>
        public static ParameterSet GetProjectParameters(Document doc, Element elem)
        {
            var set = new ParameterSet();
            foreach (Element e in new[] { elem, doc.GetElement(elem.GetTypeId()) })
                if (e != null)
                    foreach (Parameter p in e.Parameters)
                        if (p.HasValue && doc.ParameterBindings.Contains(p.Definition)) set.Insert(p);
            return set;
        }
    }
}
