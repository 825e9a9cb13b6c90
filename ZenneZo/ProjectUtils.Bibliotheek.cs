using System.IO;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    /// <summary>
    /// De bibliotheekmap van het actieve project: daar komen de families en afbeeldingen die de BCB-import maakt.
    /// </summary>
    public static partial class ProjectUtils
    {
        /// <summary> De bibliotheekmap; leeg tot zetProjectbibPad of updatePadInDocument hem zet. </summary>
        public static string projDir { get; set; } = string.Empty;

        /// <summary> Of het project op een server staat (de map komt dan uit het bericht van de server). </summary>
        public static bool IsServerVersie { get; set; }

        /// <summary> Uit terwijl de import zelf documenten wijzigt. </summary>
        public static bool OnDocumentChangedReactorActief { get; set; } = true;

        /// <summary> De map naast het projectbestand, "&lt;naam&gt;_bib"; voor een nooit opgeslagen project de tijdelijke map. </summary>
        public static void zetProjectbibPad(Document doc)
        {
            string pad = GeefProjectPad(doc);
            ZetProject(pad);
            projDir = string.IsNullOrEmpty(pad)
                ? Path.GetTempPath()
                : Path.Combine(Path.GetDirectoryName(pad), Path.GetFileNameWithoutExtension(pad) + "_bib");
        }

        /// <summary> Zet de map van het document: de gegeven (van de server) of anders die naast het project. </summary>
        public static void updatePadInDocument(Document doc, string map)
        {
            if (string.IsNullOrEmpty(map))
                zetProjectbibPad(doc);
            else
            {
                ZetProject(GeefProjectPad(doc));
                projDir = map;
            }
        }

        /// <summary> De bestandsnaam (zonder map en extensie) van het actieve project. </summary>
        public static string GeefRvtBestandNaam() => Path.GetFileNameWithoutExtension(mProject);
    }
}
