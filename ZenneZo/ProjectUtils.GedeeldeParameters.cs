using System;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public static partial class ProjectUtils
    {
        /// <summary> De projectinstelling voor het hoofdlettergebruik (Y, N of leeg), genoemd als de andere SOLRADEX-instellingen. </summary>
        public static string SharedParamsFileHoofdletterGebruik() => "SOLRADEX_HoofdletterGebruik";

        /// <summary> De groep in het gedeelde-parameterbestand met de projectinstellingen. </summary>
        public static string SharedParamsFileGroup() => "SOLRADEX";

        /// <summary> Het gedeelde-parameterbestand dat Revit heeft ingesteld; null als er geen is. </summary>
        public static DefinitionFile GetSharedParamsFile(Autodesk.Revit.ApplicationServices.Application app) => app.OpenSharedParameterFile();

        public static DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile bestand, string naam) => bestand == null ? null : bestand.Groups[naam] ?? bestand.Groups.Create(naam);

        public static Definition GetOrCreateSharedParamsDefinition(DefinitionGroup groep, ForgeTypeId type, string naam, bool zichtbaar) =>
            groep.Definitions[naam] ?? groep.Definitions.Create(new ExternalDefinitionCreationOptions(naam, type) { Visible = zichtbaar });

        /// <summary> Start programma met argumenten; geeft de foutmelding, of leeg als het lukte. </summary>
        public static string ExecuteCommand(string programma, string argumenten)
        {
            try
            {
                System.Diagnostics.Process.Start(programma, argumenten);
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
