using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DhAfbeeldstijl;
using DhGeometrie;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Afbeeldstijl INVOER.txt MAP : each line of INVOER.txt is NAAM[.ext] DIKTE KLEUR [DIKTE KLEUR ...] and
    /// makes the drawing-style document MAP/NAAM (default .dha) with one drawing-style definition per
    /// DIKTE KLEUR pair (line thickness and colour name), saved through DhAfbeeldstijlDocument; a line
    /// "lees NAAM" reads a style through the COM entry DhAfBeeldStijlVoorCom.LeesTekenStijl and prints
    /// its definitions (several definitions come back merged into one afbeeldstijl definition).
    /// </summary>
    public static class Afbeeldstijl
    {
        public static void Run(string[] args)
        {
            var com = new DhAfBeeldStijlVoorCom();
            com.DhDllOpstarten();
            string map = args[1];
            foreach (string regel in File.ReadAllLines(args[0]))
            {
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (d.Length < 2 || d[0].StartsWith("#")) continue;
                try
                {
                    if (d[0] == "lees") Lees(com, d[1], map);
                    else Maak(d, map);
                }
                catch (Exception e) { Console.WriteLine(regel + ": " + e.GetType().Name + ": " + e.Message); }
            }
        }

        static void Maak(string[] d, string map)
        {
            var geometrie = new DhGeGeometrie();
            for (int i = 1; i + 1 < d.Length; i += 2)
            {
                var lijn = new DhGeSchaalLijnStijl(Color.FromName(d[i + 1]), new DhGeSchaalSet(true));
                lijn.Dikte = double.Parse(d[i], CultureInfo.InvariantCulture);
                var definitie = new DhGeTekenStijlDefinitie();
                definitie.TekenStijl.Naam = d[0];
                definitie.TekenStijl.LijnStijl.Add(lijn);
                geometrie.AfbeeldDefinities.Add(definitie);
            }
            string bestand = Path.Combine(map, Path.HasExtension(d[0]) ? d[0] : d[0] + ".dha");
            var doc = new DhAfbeeldstijlDocument();
            doc.ForceerBestandsNaam(bestand);
            doc.Inhoud = new DhGeInhoud { Container = geometrie };
            DhResultaat r = doc.Opslaan();
            Console.WriteLine($"{bestand}: {geometrie.AfbeeldDefinities.Count} definitie(s) opgeslagen {r.Resultaat} {r.Melding}");
        }

        static void Lees(DhAfBeeldStijlVoorCom com, string naam, string map)
        {
            DhGeGeometrie stijl = com.LeesTekenStijl(naam, map, out Guid id);
            if (stijl == null) { Console.WriteLine($"lees {naam}: geen afbeeldstijl"); return; }
            Console.WriteLine($"lees {naam}: {stijl.AfbeeldDefinities.Count} definitie(s), id {id}");
            foreach (DhGeDefinitie def in stijl.AfbeeldDefinities)
            {
                if (def is DhGeAfbeeldstijlDefinitie a) Console.WriteLine($"  samengevoegd tot afbeeldstijl {a.BestandsNaam}, leeg {a.IsLeeg}");
                if (!(def is DhGeTekenStijlDefinitie t)) continue;
                Console.WriteLine($"  tekenstijl {t.TekenStijl.Naam}: " + string.Join(", ",
                    Enumerable.Range(0, t.TekenStijl.LijnStijl.Count).Select(i => t.TekenStijl.LijnStijl[i].Dikte.ToString(CultureInfo.InvariantCulture) + " " + t.TekenStijl.LijnStijl[i].Kleur.Name)));
            }
        }
    }
}
