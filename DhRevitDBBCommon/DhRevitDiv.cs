using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace DhRevitDBBCommon
{
    /// <summary> Namen die Revit voor families en typen toestaat. </summary>
    public static class DhRevitDiv
    {
        static readonly char[] mVerboden = Path.GetInvalidFileNameChars().Concat(@"\:{}[]|;<>?`~".ToCharArray()).Distinct().ToArray();

        /// <summary> De naam zonder de tekens die Revit (of het bestandssysteem) in een familynaam weigert. </summary>
        public static string FilterFamilyNaam(string naam) =>
            new string((naam ?? string.Empty).Where(c => !mVerboden.Contains(c)).ToArray()).Trim();
    }

    /// <summary> De Revit-parameters die de import vult. </summary>
    public static class DhRvMeta
    {
        public const BuiltInParameter Param_IfcExportAs = BuiltInParameter.IFC_EXPORT_ELEMENT_TYPE_AS;
    }
}
