using System.Globalization;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public partial class Utils
    {
        /// <summary> Standaard volgt de projectinstelling (SOLRADEX_HoofdletterGebruik); AllesKappen en GeenKappen gelden voor elke tekst. </summary>
        public enum eHoofdLetterGebruik { Standaard, AllesKappen, GeenKappen }
        public static eHoofdLetterGebruik eHoofdLetterGebr = eHoofdLetterGebruik.Standaard;

        /// <summary> De tekst in het hoofdlettergebruik van het project, zoals de navigatorinstellingen het opslaan; leeg is zoals getypt. </summary>
        public static string ConvertToHoofdLetterGebruik(Document doc, string tekst)
        {
            if (string.IsNullOrEmpty(tekst)) return tekst;
            string stijl = eHoofdLetterGebr == eHoofdLetterGebruik.AllesKappen ? "ALLES IN HOOFDLETTERS"
                : eHoofdLetterGebr == eHoofdLetterGebruik.GeenKappen ? "alles in kleine letters"
                : doc?.ProjectInformation?.LookupParameter(ProjectUtils.SharedParamsFileHoofdletterGebruik())?.AsString() ?? "";
            CultureInfo nl = CultureInfo.GetCultureInfo("nl-NL");
            switch (stijl)
            {
                case "ALLES IN HOOFDLETTERS": return tekst.ToUpper(nl);
                case "alles in kleine letters": return tekst.ToLower(nl);
                case "Eerste letter van de regel": return tekst.Substring(0, 1).ToUpper(nl) + tekst.Substring(1).ToLower(nl);
                case "Eerste Letter Van Elk Woord":
                    char[] t = tekst.ToLower(nl).ToCharArray();
                    for (int i = 0; i < t.Length; i++)
                        if (i == 0 || char.IsWhiteSpace(t[i - 1])) t[i] = char.ToUpper(t[i], nl);
                    return new string(t);
                default: return tekst;
            }
        }

        /// <summary> Idem; de opgemaakte tekst toont dan geen hoofdletters over de eigen letters heen, behalve bij AllesKappen. </summary>
        public static string ConvertToHoofdLetterGebruik(Document doc, string tekst, ref FormattedText formtxt, int beginWoord = 0, int eindWoord = 0)
        {
            formtxt?.SetAllCapsStatus(eHoofdLetterGebr == eHoofdLetterGebruik.AllesKappen);
            return ConvertToHoofdLetterGebruik(doc, tekst);
        }
    }
}
