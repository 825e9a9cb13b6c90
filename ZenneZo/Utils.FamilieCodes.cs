using System.Linq;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public partial class Utils
    {
        /// <summary> Zet de NLSfB-code van een hernoemde familie in de Assembly Code van haar typen, waar de Navigator haar leest. </summary>
        public static void SetNLSfBInFamily(Document doc, Family family, string code) =>
            ZetTypeParameter(doc, family, BuiltInParameter.UNIFORMAT_CODE, code, "SOLRADEX: NLSfB-code");

        /// <summary> Zet het kozijnmerk als Type Mark van de typen van een BCB-kozijn, behalve de hulptypen (_sp). </summary>
        public static void SetKozijnmerkInFamily(Document doc, Family family, string merk) =>
            ZetTypeParameter(doc, family, BuiltInParameter.ALL_MODEL_TYPE_MARK, merk, "SOLRADEX: Kozijnmerk");

        private static void ZetTypeParameter(Document doc, Family family, BuiltInParameter bip, string waarde, string naam)
        {
            if (doc == null || family == null) return;
            var typen = family.GetFamilySymbolIds().Select(doc.GetElement).Where(t => t != null && !t.Name.EndsWith("_sp")).ToList();
            Transaction trans = doc.IsModifiable ? null : new Transaction(doc, naam);
            trans?.Start();
            foreach (Element type in typen)
            {
                Parameter par = type.get_Parameter(bip);
                if (par != null && !par.IsReadOnly) par.Set(waarde);
            }
            trans?.Commit();
        }
    }
}
