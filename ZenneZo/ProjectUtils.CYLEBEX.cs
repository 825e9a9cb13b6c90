using Autodesk.Revit.DB;

namespace ZenneZo
{
    public static partial class ProjectUtils
    {
        /// <summary> Naam van de projectparameter waarin de uitvoermap van de CYLEBEX-export staat. </summary>
        public const string CYLEBEXOutputPadParameter = "CYLEBEX uitvoerpad";

        /// <summary> De uitvoermap die in het document is opgeslagen, of leeg. </summary>
        public static string InqCYLEBEXOutputPad(Document doc)
        {
            return doc.ProjectInformation?.LookupParameter(CYLEBEXOutputPadParameter)?.AsString() ?? string.Empty;
        }

        /// <summary> Schrijft de uitvoermap in de projectparameter, als het document die heeft. </summary>
        public static void updateCYLEBEXOutputPadInDocument(Document doc, string pad)
        {
            doc.ProjectInformation?.LookupParameter(CYLEBEXOutputPadParameter)?.Set(pad);
        }
    }
}
