/*
 * Works in two modes. With "naam", each text is tried as a colour name in the RGB, HSB, CMYK and
 * CMY spaces. Otherwise a project colour library is created under MAP and filled from the
 * arguments. Modify, copy to an office level, cross-level, wildcard and distance searches and
 * remove then run in turn. All of these calls share DhKleurenManager's static folder settings, so
 * each level's folder is set before it is used and both are released before the log is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TorleVel;
using TorleVel.Kleurruimten;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace Examples
{
    /// <summary>
    /// Kleuren MAP NAAM/GAMMA/RRGGBB[AA]|-...: makes a project and an office colour library under MAP (with MAP/TorleVel_config.xml
    /// when present), adds each colour to the project level, lists, changes, copies, sifts and removes, converts each colour to
    /// HSB, CMY and CMYK and back, and prints the log. Kleuren naam TEKST...: reads each text as an RGB, HSB, CMY or CMYK name.
    /// </summary>
    public static class Kleuren
    {
        public static void Run(string[] args)
        {
            if (args[0] == "naam")
            {
                // The loop also visits "naam" itself; it is parsed but not printed.
                foreach (string Tekst in args)
                {
                    // The casts give both sides of each ?? the same type; the first parser that
                    // returns non-null wins, so a text that RGB accepts never reaches the other
                    // spaces.
                    Kleurruimte Kleur = (Kleurruimte)KleurruimteRGB.VanNaam(Tekst) ?? (Kleurruimte)KleurruimteHSB.VanNaam(Tekst) ?? (Kleurruimte)KleurruimteCMYK.VanNaam(Tekst) ?? KleurruimteCMY.VanNaam(Tekst);
                    if (Tekst != "naam") Console.WriteLine(Tekst + ": " + (Kleur == null ? "geen kleurnaam" : Kleur.GetType().Name + " " + Kleur.Color.Name));
                }
                return;
            }
            string Project = Path.Combine(args[0], "Project"), Buro = Path.Combine(args[0], "Buro"), Config = Path.Combine(args[0], "TorleVel_config.xml");
            // Called twice, so the second result shows how creation behaves when the database
            // already exists.
            Console.WriteLine("nieuwe database: " + DhKleurenManager.NieuweDatabase(Project) + ", nog eens: " + DhKleurenManager.NieuweDatabase(Project));
            // The configuration, when present, is copied into the newly made Project folder and
            // overwrites any copy already there.
            if (File.Exists(Config)) File.Copy(Config, Path.Combine(Project, "TorleVel_config.xml"), true);
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, Project);
            for (int i = 1; i < args.Length; i++)
            {
                string[] d = args[i].Split('/');
                string Melding;
                // A name the manager rejects is reported with its message and that argument is
                // skipped.
                if (!DhKleurenManager.IsNaamGeldig(d[0], out Melding)) { Console.WriteLine(args[i] + ": " + Melding.Trim()); continue; }
                // "-" means no colour. Eight hex digits RRGGBBAA are reordered with the alpha
                // first, so "FF000080" becomes "#80FF0000", red with alpha 0x80; six digits are
                // passed unchanged.
                Color? RGBA = d[2] == "-" ? (Color?)null : ColorTranslator.FromHtml("#" + (d[2].Length == 8 ? d[2].Substring(6) + d[2].Substring(0, 6) : d[2]));
                Console.WriteLine(args[i] + ": toegevoegd " + DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur(d[0], d[1], RGBA)));
                if (RGBA != null) Omrekenen(RGBA.Value);
            }
            Toon("project", DhKleurenManager.Find("", "", ""));
            Console.WriteLine("namen: " + string.Join(", ", DhKleurenManager.Compile(DhKleurenManager.BenamingVeld.Naam)) + "; gamma's: " + string.Join(", ", DhKleurenManager.Compile(DhKleurenManager.BenamingVeld.Gamma)));
            // A fresh, unsorted list; its first entry is the colour that is modified, copied and
            // removed below.
            List<DhKleurverwijzing> Lijst = DhKleurenManager.Find("", "", "");
            if (Lijst.Count == 0) return;
            DhKleurverwijzing Eerste = Lijst[0];
            // Keeps the name and gamma, replaces the description and sets colour 10,20,30 with
            // alpha 128.
            Console.WriteLine("wijzig " + Eerste.Kleur.Naam + ": " + DhKleurenManager.Modify(Eerste, new DhKleur(Eerste.Kleur.Naam, "gewijzigd", Eerste.Kleur.Gamma, Color.FromArgb(128, 10, 20, 30))));
            // The copy is made after the change, so the office level holds the modified colour
            // when it is attached on the next line.
            Console.WriteLine("kopie naar buro: " + DhKleurenManager.KopieerDatabase(Project, Buro));
            DhKleurenManager.SetDatabaseFolder(NivoType.Buro, Buro);
            Toon("alle niveaus", DhKleurenManager.Find("", "", ""));
            Toon("naam " + Eerste.Kleur.Naam.Substring(0, 1) + "*", DhKleurenManager.Find(Eerste.Kleur.Naam.Substring(0, 1) + "*", "", ""));
            // Only project-level colours are sifted, against pure red with a limit of 100.
            Toon("binnen 100 van rood", DhKleurenManager.Sift(DhKleurenManager.Find(NivoType.Project, "", "", ""), Color.Red, 100));
            // The reference's level is printed after it was removed from the project; removing a
            // reference with a new, unknown Guid shows the result for a colour that doesn't exist.
            Console.WriteLine("verwijder " + Eerste.Kleur.Naam + " uit project: " + DhKleurenManager.Remove(Eerste) + "; de verwijzing wijst nu naar " + Eerste.BiebNiveau
                + "; verwijder onbekende kleur: " + DhKleurenManager.Remove(new DhKleurverwijzing(Guid.NewGuid())));
            Toon("alle niveaus", DhKleurenManager.Find("", "", ""));
            DhKleurenManager.SetDatabaseFolder(NivoType.Buro, null);
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
            string Log = Path.Combine(Project, "TorleVel_log.txt");
            // Each log line is split on tabs, its first seven fields are dropped and the rest are
            // joined with spaces.
            if (File.Exists(Log)) foreach (string Regel in File.ReadAllLines(Log)) Console.WriteLine("log: " + string.Join(" ", Regel.Split('\t'), 7, Regel.Split('\t').Length - 7));
        }

        /// <summary>
        /// Converts the colour to HSB, CMY and CMYK and each back to a Color, printing the names
        /// side by side so any loss in the round trip shows.
        /// </summary>
        private static void Omrekenen(Color Kleur)
        {
            KleurruimteHSB HSB = KleurruimteHSB.VanColor(Kleur);
            KleurruimteCMY CMY = KleurruimteCMY.VanColor(Kleur);
            KleurruimteCMYK CMYK = KleurruimteCMYK.VanColor(Kleur);
            Console.WriteLine("  " + new KleurruimteRGB(Kleur).Naam + " = " + HSB.Naam + " -> " + KleurruimteHSB.NaarColor(HSB).Name + ", " + CMY.Naam
                + " -> " + KleurruimteCMY.NaarColor(CMY).Name + ", " + CMYK.Naam + " -> " + KleurruimteCMYK.NaarColor(CMYK).Name);
        }

        private static void Toon(string Kop, List<DhKleurverwijzing> Lijst)
        {
            // Sorts the given list in place by name before printing, so the caller's list is
            // reordered.
            Lijst.Sort(DhKleurenManager.CompareMetNaam);
            Console.WriteLine(Kop + ":");
            foreach (DhKleurverwijzing Verw in Lijst)
                Console.WriteLine("  " + Verw.BiebNiveau + " " + Verw.Kleur.ToString("nagk", null));
        }
    }
}
