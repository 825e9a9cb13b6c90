using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DhDaken;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// Daken INVOER.txt : roofs from eave and ridge lines (the height-map exchange of DhDakObject.ReadDhg), read
    /// from INVOER.txt, one per line:
    ///   goot NAAM x,y,z x,y,z ...     nok NAAM x,y,z x,y,z ...     (eave and ridge lines of roof NAAM)
    ///   dak NAAM OVERSTEK [HOEK]      (computes the roof, overhang OVERSTEK, pitch HOEK degrees instead of the ridges')
    ///   vlakken NAAM BESTAND.xml      (computes a roof from a building's roof faces, as 038 reads them: ReadDhg(XmlDocument), maakDakVan)
    ///   pannen NAAM MIN MAX           (per face, tiles along its slope at a spacing between MIN and MAX)
    ///   zon NAAM BREEDTE LENGTE RAND  (per face, solar panels of BREEDTE x LENGTE, RAND from its edges)
    ///   voorbeelden MAP               (writes the program's sample roofs to MAP, reads them back and computes them)
    /// and prints per roof its faces (side, pitch, area, corner points) with their roof lines and its rafters.
    /// </summary>
    public static class Daken
    {
        public static void Run(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var lijnen = new Dictionary<string, DhGeGeometrie>();
            var daken = new Dictionary<string, DhDakRekenfunctie>();
            foreach (string regel in File.ReadAllLines(args[0]))
            {
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (d.Length < 2 || d[0].StartsWith("#")) continue;
                try
                {
                    switch (d[0])
                    {
                        case "goot":
                        case "nok":
                            if (!lijnen.ContainsKey(d[1])) lijnen[d[1]] = LijnGeometrie();
                            var lijn = new DhGe2DLijnvormigePlaatsing("DakDefLijn", new DhGePolylijn(d.Skip(2).Select(Punt).ToList()), new DhGeSchaalSet(true));
                            lijn.ZetTekstWaarde("Type", d[0]);
                            lijnen[d[1]].Model3D.Add(lijn);
                            break;
                        case "dak": daken[d[1]] = Dak(d[1], dak => dak.ReadDhg(lijnen[d[1]]), Getal(d[2]), d.Length > 3 ? Getal(d[3]) : (double?)null); break;
                        case "vlakken":
                            var xml = new System.Xml.XmlDocument();
                            xml.Load(d[2]);
                            daken[d[1]] = Dak(d[1], dak => dak.maakDakVan(DhDakObject.ReadDhg(xml).First()), 0, null);
                            break;
                        case "pannen": Pannen(daken[d[1]], Getal(d[2]), Getal(d[3])); break;
                        case "zon": Zon(daken[d[1]], Getal(d[2]), Getal(d[3]), Getal(d[4])); break;
                        case "voorbeelden": Voorbeelden(d[1]); break;
                        default: Console.WriteLine("onbekende regel: " + regel); break;
                    }
                }
                catch (Exception e) { Console.WriteLine(regel + ": " + e.GetType().Name + ": " + e.Message); }
            }
        }

        static double Getal(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        static DhGePunt Punt(string s)
        {
            double[] c = s.Split(',').Select(Getal).ToArray();
            return new DhGePunt(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }

        static string Tekst(DhGePunt p) { return string.Format(CultureInfo.InvariantCulture, "({0:F0},{1:F0},{2:F0})", p.x, p.y, p.z); }

        /// <summary>A geometry with the line definition that the roof lines are placed with.</summary>
        static DhGeGeometrie LijnGeometrie()
        {
            var geometrie = new DhGeGeometrie();
            var definitie = new DhGe2DLijnvormigeDefinitie("DakDefLijn");
            definitie.Add(new DhGe2DOffsetPlaatsing("", 0, 0, Guid.Empty, new DhGeSchaalSet(true)));
            geometrie.ModelDefinities.Add(definitie);
            return geometrie;
        }

        /// <summary>As the program computes roof planes from roof lines: ReadDhg, the ground face, Bereken.</summary>
        static DhDakRekenfunctie Dak(string naam, Action<DhDakObject> lees, double overstek, double? hoek)
        {
            var dak = new DhDakObject { Overstek = overstek, Naam = naam };
            if (hoek.HasValue) dak.Hoek = DhDakUtils.g2r(hoek.Value);
            lees(dak);
            var grondvlak = dak.GeefOpperVlak();
            if (grondvlak == null)
            {
                Console.WriteLine("dak {0}: geen grondvlak (de gootlijnen sluiten geen oppervlak in)", naam);
                return null;
            }
            var rekenaar = new DhDakRekenfunctie(dak) { Oppervlak = grondvlak };
            bool gelukt = rekenaar.Bereken();
            Console.WriteLine("dak {0}: {1} zijden ({2} kopgevel), grondvlak {3:F2} m2, goothoogte {4:F0}, {5}", naam, dak.Randen.Count,
                dak.Randen.Count(r => r.Kopgevel), grondvlak.Oppervlakte() / 1e6, dak.GootHoogte, gelukt ? "berekend" : "niet te berekenen");
            foreach (var vlak in rekenaar.DakvlakkenBoven)
            {
                Console.WriteLine("  vlak zijde {0}: helling {1:F1} graden, {2:F2} m2, punten {3}", vlak.Zijde,
                    DhGeRichting.RadNaarGrad(vlak.Normaal.Hoek(DhGeRichting.ZAs())), vlak.Oppervlak.Oppervlakte() / 1e6,
                    string.Join(" ", vlak.Punten.Select(Tekst)));
                Console.WriteLine("    lijnen: " + string.Join(", ", vlak.Knooplijnen));
            }
            var kepers = rekenaar.TopEdges.SelectMany(l => l.mKepers).Where(k => k != null && k.hasLength()).ToList();
            Console.WriteLine("  {0} kepers: {1}", kepers.Count, string.Join(" ", kepers.Select(k => Tekst(k.mStartPoint) + "-" + Tekst(k.mIntersect))));
            return rekenaar;
        }

        /// <summary>Per face the tile rows along its slope, drawn in a section (horizontal run, height).</summary>
        static void Pannen(DhDakRekenfunctie rekenaar, double min, double max)
        {
            var panModel = new DhGe2DModel();
            panModel.Add(new DhGe2DVormvastePlaatsing("Pan", new DhGeTransformatie(), new DhGeSchaalSet(true)));
            foreach (var vlak in rekenaar.DakvlakkenBoven)
            {
                double laag = vlak.Punten.Min(p => p.z), hoog = vlak.Punten.Max(p => p.z);
                double helling = vlak.Normaal.Hoek(DhGeRichting.ZAs());
                double looplengte = (hoog - laag) / Math.Tan(helling);
                var snede = new DhGe2DModel();
                rekenaar.PannenVerdeler(snede, panModel, new DhGeLijnSegment(new DhGePunt(0, laag, 0), new DhGePunt(looplengte, hoog, 0)), new DhGeRichting(1, 0, 0), min, max);
                var rijen = snede.AsEnumerable().OfType<DhGe2DVormvastePlaatsing>().Select(p => p.GlobaleTransformatie.GeefKolommen()[3]).ToList();
                Console.WriteLine("  vlak zijde {0}: {1} rijen pannen op {2:F0} mm helling, eerste {3}, laatste {4}", vlak.Zijde, rijen.Count,
                    rijen.Count > 1 ? rijen[0].Afstand(rijen[1]) : 0, Tekst(rijen.First()), Tekst(rijen.Last()));
            }
        }

        /// <summary>Per face the solar panel positions in the face, as the panel layout computes them.</summary>
        static void Zon(DhDakRekenfunctie rekenaar, double breedte, double lengte, double rand)
        {
            var paneel = new DhZonnepaneelData(breedte, lengte, 38, 0);
            var verdeling = new DhZonnepaneelVlakVerdeling { AfstandTotRand = rand };
            foreach (var vlak in rekenaar.DakvlakkenBoven)
            {
                var posities = DhZonnePanelen.GeefPositiesVoorZonnepanelen(paneel, verdeling, vlak.Oppervlak);
                Console.WriteLine("  vlak zijde {0}: {1} panelen{2}", vlak.Zijde, posities.Count,
                    posities.Count > 0 ? ", eerste op " + Tekst(vlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(posities[0])) : "");
            }
        }

        static void Voorbeelden(string map)
        {
            Directory.CreateDirectory(map);
            DhDakVoorbeeldenHoogteKaartUitwisseling.Maakvoorbeelden(map);
            foreach (string bestand in Directory.GetFiles(map, "dakdefinitie*.dhg").OrderBy(b => b))
            {
                var geometrie = new DhGeGeometrie();
                geometrie.Read(bestand);
                Dak(Path.GetFileNameWithoutExtension(bestand), dak => dak.ReadDhg(geometrie), 0, null);
            }
        }
    }
}
