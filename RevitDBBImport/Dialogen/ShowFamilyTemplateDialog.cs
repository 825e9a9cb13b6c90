using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace RevitDBBImport
{
    /// <summary>
    /// Keuze van een family-sjabloon (.rft) uit de sjablonenmap van DigiHuis voor deze Revit-versie: alleen de sjablonen
    /// waarvan de naam een van de categorienamen is of op een van de bestandspatronen past (hoogstens maxAantal).
    /// </summary>
    public class ShowFamilyTemplateDialog : BasisDialoog
    {
        readonly ListBox mLijst = new ListBox { Width = 380, Height = 240 };

        ShowFamilyTemplateDialog(string titel) : base(titel) { Veld(mLijst); }

        public static string GeefSjabloonMap(Document doc) =>
            Path.Combine(LorsaLin.DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + doc.Application.VersionNumber, "Family Templates");

        /// <summary> Het sjabloon (naam, zonder .rft) dat de kozijnconversie van SOLRADEX voor elk kozijn vooraf kiest: dan wordt
        /// er niet gevraagd en volgt het materiaal per categorie MaterialByCategory. </summary>
        public static string GebruikSjabloon { get; set; }
        public static string GebruikSjabloonBU { get; set; }
        public static bool MaterialByCategory { get; set; }

        /// <summary> De naam van het gekozen sjabloon (met .rft), leeg als er geen is of de keuze geannuleerd is. </summary>
        public static string ToonDialoogFamilyTemplates(Document doc, string titel, out bool gelukt, string standaard, object bericht,
            string filter, List<string> categorieNamen, List<string> patronen, int maxAantal)
        {
            gelukt = false;
            if (!string.IsNullOrEmpty(GebruikSjabloon))
            {
                gelukt = MaterialByCategory;
                return GebruikSjabloon + ".rft";
            }
            string map = GeefSjabloonMap(doc);
            if (!Directory.Exists(map))
                return string.Empty;
            var namen = Directory.GetFiles(map, "*.rft").Select(Path.GetFileName)
                .Where(n => categorieNamen.Contains(Path.GetFileNameWithoutExtension(n)) || patronen.Any(p => Past(n, p)))
                .Where(n => string.IsNullOrEmpty(filter) || n.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(n => n).Take(maxAantal).ToList();
            if (namen.Count == 0)
                return string.Empty;
            using (var dlg = new ShowFamilyTemplateDialog(titel))
            {
                dlg.mLijst.Items.AddRange(namen.ToArray());
                dlg.mLijst.SelectedItem = namen.FirstOrDefault(n => string.Equals(n, standaard, System.StringComparison.OrdinalIgnoreCase)) ?? namen[0];
                if (dlg.ShowDialog() != DialogResult.OK || dlg.mLijst.SelectedItem == null)
                    return string.Empty;
                gelukt = true;
                return (string)dlg.mLijst.SelectedItem;
            }
        }

        static bool Past(string naam, string patroon) =>
            Regex.IsMatch(naam, "^" + Regex.Escape(patroon).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
    }
}
