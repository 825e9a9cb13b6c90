using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DhGeometrie;
using Regelgeving;

namespace Examples
{
    /// <summary>
    /// Kozijnen INVOER.txt : the daylight frame calculation per window, with its obstructions and overhangs.
    /// One window per "kozijn" line, then the lines that belong to it (lengths in mm, points x,y,z):
    ///   kozijn NAAM x,y,z x,y,z    (the frame line; the frame runs against its start direction)
    ///   gat x,y,z dx,dy,dz         (the opening, a block)      glas x,y,z dx,dy   (a pane, in the frame plane: x along, y up)
    ///   vloer HOOGTE   helling GRADEN   belemmering x,y,z dx,dy,dz   overstek x,y,z dx,dy,dz
    /// and prints the openings' areas, the mean obstruction and overhang angles and the relative
    /// obstruction height and width and overhang height that EPN uses.
    /// </summary>
    public static class Kozijnen
    {
        public static void Run(string[] args)
        {
            DhDll.Opstarten();
            var kozijnen = new List<KeyValuePair<string, RegelgevingKozijnBerekeningen>>();
            foreach (string regel in File.ReadAllLines(args[0]))
            {
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (d.Length < 2 || d[0].StartsWith("#")) continue;
                if (d[0] == "kozijn")
                {
                    kozijnen.Add(new KeyValuePair<string, RegelgevingKozijnBerekeningen>(d[1], new RegelgevingKozijnBerekeningen()));
                    kozijnen.Last().Value.KozijnLokatie = new DhGe1DElement(new DhGePolylijn(new List<DhGePunt> { Punt(d[2]), Punt(d[3]) }));
                    continue;
                }
                RegelgevingKozijnBerekeningen k = kozijnen.Last().Value;
                switch (d[0])
                {
                    case "gat": k.KozijnGat = Blok(d); break;
                    case "glas": k.GlasVlakken = Glas(k.GlasVlakken as DhGe3DElement, d); break;
                    case "vloer": k.VloerHoogte = Getal(d[1]); break;
                    case "helling": k.HellingsHoek = Getal(d[1]); break;
                    case "belemmering": k.Belemmeringen = (k.Belemmeringen ?? new List<DhGeElement>()).Concat(new[] { Blok(d) }).ToList(); break;
                    case "overstek": k.Overstekken = (k.Overstekken ?? new List<DhGeElement>()).Concat(new[] { Blok(d) }).ToList(); break;
                    default: Console.WriteLine("onbekende regel: " + regel); break;
                }
            }
            foreach (var kv in kozijnen)
            {
                RegelgevingKozijnBerekeningen k = kv.Value;
                try
                {
                    k.DoeKozijnBerekeningen();
                    Console.WriteLine($"{kv.Key}: doorlaat {Lijst(k.DoorlaatOppervlaktes.Select(o => o / 1e6))} m2, belemmeringshoek {Lijst(k.GemiddeldeBelemmeringsHoeken)}, overstekhoek {Lijst(k.GemiddeldeOverstekHoeken)}");
                    Console.WriteLine($"  relatief: belemmeringshoogte {k.RelatieveBelemmeringsHoogte:0.##}, belemmeringsbreedte {k.RelatieveBelemmeringsBreedte:0.##} (links {k.RelatieveBelemmeringsBreedteZitLinks}, rechts {k.RelatieveBelemmeringsBreedteZitRechts}), overstekhoogte {k.RelatieveOverstekHoogte:0.##}");
                }
                catch (LorsaLin.DhException e) { Console.WriteLine($"{kv.Key}: {e.Message}"); }
            }
        }

        static DhGe3DElement Blok(string[] d)
        {
            DhGePunt p = Punt(d[1]), m = Punt(d[2]);
            return new DhGe3DElement(p, new DhGeRichting(m.x, 0, 0), new DhGeRichting(0, m.y, 0), new DhGeRichting(0, 0, m.z));
        }

        static DhGe3DElement Glas(DhGe3DElement glas, string[] d)
        {
            DhGePunt p = Punt(d[1]), m = Punt(d[2] + ",0");
            var ruit = new DhGePolygoon(new List<DhGePunt> { p, new DhGePunt(p.x + m.x, p.y, p.z), new DhGePunt(p.x + m.x, p.y + m.y, p.z), new DhGePunt(p.x, p.y + m.y, p.z) });
            var ruiten = new DhGeOppervlakken(glas?.Buitenkant.Oppervlakken ?? new DhGeOppervlakken()) { new DhGeOppervlak(ruit) };
            return new DhGe3DElement(new DhGePolyvlak(ruiten));
        }

        static DhGePunt Punt(string s)
        {
            double[] c = s.Split(',').Select(Getal).ToArray();
            return new DhGePunt(c[0], c[1], c[2]);
        }

        static double Getal(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        static string Lijst(IEnumerable<double> l) => string.Join(" ", l.Select(x => x.ToString("0.##", CultureInfo.InvariantCulture)));
    }
}
