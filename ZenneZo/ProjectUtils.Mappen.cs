using System.IO;
using Autodesk.Revit.DB;
using LorsaLin;

namespace ZenneZo
{
    /// <summary>
    /// De mappen van het actieve project en van SolsaRen (de DigiHuis-map), en de schakelaar van de
    /// reactor op het openen van documenten.
    /// </summary>
    public static partial class ProjectUtils
    {
        public enum ConfigNivo { Project, SolsaRen, PROJECT = Project, Projecten = Project, SubMap = Project, ConfigUser, gebruiker = ConfigUser, CGeometrieBewerkingen, Local }
        public enum ConfigMap { Map, TexturesPdf, Data, DATA = Data, data = Data, IFCMap, TemplateLibrary, Export, TmpFamiliesMap, Modellen }

        static string mProject = string.Empty;

        /// <summary> Uit terwijl een hulpdocument (zoals het NLRS-materialenbestand) geopend wordt. </summary>
        public static bool OnDocumentOpenedReactorActief { get; set; } = true;

        public static void ZetProject(string projectPad) => mProject = projectPad ?? string.Empty;

        /// <summary> Project/Map is het pad van het actieve project; SolsaRen/TexturesPdf de texturenmap. </summary>
        public static string GeefMap(ConfigNivo nivo, ConfigMap map)
        {
            if (nivo == ConfigNivo.Project)
                return mProject;
            return map == ConfigMap.TexturesPdf
                ? DhConfiguratie.GeefPad(DhConfiguratie.NivoType.DigiHuis, DhConfiguratie.PadType.Texturen)
                : DhConfiguratie.GeefDigiHuisPad();
        }

        /// <summary> Het Revit-bestand met de NLRS-materialen in de map van de plug-in. </summary>
        public static string GeefNLRSMaterialenRVTPad(Document doc) =>
            Path.Combine(DhRevitAlgemeen.PluginBasisFolder.Pad, "NLRS_Materialen.rvt");
    }
}
