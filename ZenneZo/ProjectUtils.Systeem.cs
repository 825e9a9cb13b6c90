using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using LorsaLin;
using Soort = RevitDBBImport.converteer.RevitSystemFamiliesTypes;

namespace ZenneZo
{
    public static partial class ProjectUtils
    {
        /// <summary> Of het projectpad in het document bijgewerkt moet worden wanneer een bericht binnenkomt. </summary>
        public static bool UpdateProjectpadInDocumentNodig { get; set; } = true;

        /// <summary> De gedeelde Revit-gegevens van de installatie (ProgramData\BouwConnect\DigiHuis\Revit\versie), leeg als die map er niet is. </summary>
        public static string GeefRVTDataInstallatiePad(Document doc)
        {
            string pad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BouwConnect", "DigiHuis", "Revit", doc.Application.VersionNumber);
            return Directory.Exists(pad) ? pad : string.Empty;
        }

        /// <summary> De map van het Autodesk Docs (BIM 360) cloud station; leeg geeft "Autodesk Docs://". </summary>
        public static string GetAutodeskBim360CloudStation(string cloudStation) =>
            string.IsNullOrEmpty(cloudStation) ? "Autodesk Docs://" : cloudStation;

        public static Dictionary<string, string> ShortenWuids(IEnumerable<string> wuids) => PelveNor.DhWuidShortener.ShortenWuids(wuids);

        /// <summary>
        /// Een type van een systeemfamily (lijst, sponning, goot, boeiboord, vloerrand) met de naam, gemaakt als kopie van
        /// het eerste type van die soort in het document, met het profiel; een bestaand type met die naam wordt hergebruikt.
        /// Null als de soort geen systeemfamily is of het document er geen type van heeft.
        /// </summary>
        public static ElementType NewSystemFamily(Document doc, ElementId profiel, string naam, Soort soort)
        {
            Type klasse;
            switch (soort)
            {
                case Soort.WallSweep: case Soort.WallReveal: klasse = typeof(WallSweepType); break;
                case Soort.RoofGutter: klasse = typeof(GutterType); break;
                case Soort.RoofFascia: klasse = typeof(FasciaType); break;
                default: return null;
            }
            var typen = new FilteredElementCollector(doc).OfClass(klasse).Cast<ElementType>().ToList();
            ElementType type = typen.FirstOrDefault(t => t.Name == naam);
            if (type == null && typen.Count > 0)
            {
                using (var t = new Transaction(doc, "BCB: Maak profieltype"))
                {
                    t.Start();
                    type = typen[0].Duplicate(naam);
                    if (profiel != null && profiel != ElementId.InvalidElementId)
                        type.get_Parameter(BuiltInParameter.PROFILE_FAMILY_TYPE_ID)?.Set(profiel);
                    t.Commit();
                }
            }
            return type;
        }
    }
}
