using System;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    /// <summary>
    /// Project-wide settings and helpers of the Revit add-ins. Holds the members the helper libraries call.
    /// </summary>
    public static partial class ProjectUtils
    {
        /// <summary>
        /// Whether the SOLRADEX voor Revit licence was found at start-up (and still is, by the add-in's timer); the
        /// commands and docks refuse without it.
        /// </summary>
        public static bool SoftlockSOLRADEXVoorRevitBeschikbaar { get; set; }
        public static bool SoftlockRalviTiaVoorRevitBeschikbaar { get; set; }

        /// <summary> The full path of the project file, empty for a project never saved. </summary>
        public static string GeefProjectPad(Document doc) => doc?.PathName ?? string.Empty;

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
