/*
 * Reads a line-based shape file into named polygons, polylines, points and boxes, reports on each
 * collection, and saves the shared geometry container twice, reading each file back to compare.
 * Wall placements and solids go into the container while the file is read. Polygons that have a
 * base plane, lines and boxes are added to the 2D or 3D model only during the reporting loops, so
 * those loops must run before the save. A cut line looks its name up among lines read before it,
 * so the order of lines in the file matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DhGeometrie;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Geometrie INVOER.txt [MAP] : reads polygons, lines and points from INVOER.txt, one per line:
    ///   polygoon NAAM x,y[,z] x,y[,z] ...      lijn NAAM x,y[,z] ...      punt NAAM x,y[,z]
    ///   blok NAAM x,y,z dx,dy,dz               kap NAAM x,y,z nx,ny,nz     (cuts NAAM at the plane)
    ///   solide NAAM l,b,h                      (a box through the RDF geometry engine: triangles and volume)
    ///   lees NAAM BESTAND                      (reads a saved geometry document and counts its elements)
    ///   muur NAAM DIKTE x,y x,y ...            (a wall placement of that thickness; walls meeting at their ends
    ///                                           are mitred when the top view is drawn)
    /// and prints per polygon its area, drawing direction, centroid and which points lie in it; per pair
    /// of polygons the intersection, union and difference; per line its length and crossings with the
    /// polygons; per block (a box solid) its faces and bounding box; and it cuts with each plane.
    /// All shapes are put in a geometry container (2D model, 3D model) that is saved to MAP as
    /// geometrie.dhg (binary) and geometrie.xml, read back and compared.
    /// </summary>
    public static class Geometrie
    {
        public static void Run(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var polygonen = new Dictionary<string, DhGePolygoon>();
            var lijnen = new Dictionary<string, DhGePolylijn>();
            var punten = new Dictionary<string, DhGePunt>();
            var blokken = new Dictionary<string, DhGe3DElement>();
            var geometrie = new DhGeGeometrie();
            var model2D = new DhGe2DModel(SnedeType.BovenAanzicht);
            geometrie.Snedes.Add(model2D);
            foreach (string regel in File.ReadAllLines(args[0]))
            {
                // A null separator splits on any whitespace, and RemoveEmptyEntries removes the
                // empty strings that runs of spaces would leave.
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Three tokens is the minimum: keyword, name and one coordinate, or "lees NAAM
                // BESTAND".
                if (d.Length < 3 || d[0].StartsWith("#")) continue;
                try
                {
                    // Coordinates start at the third token, or at the fourth for a wall, whose
                    // third token is the thickness. A read line gets null because its third token
                    // is a file name. A token that is not a number throws here, and the catch
                    // below reports it.
                    List<DhGePunt> p = d[0] == "lees" ? null : d.Skip(d[0] == "muur" ? 3 : 2).Select(Punt).ToList();
                    switch (d[0])
                    {
                        case "polygoon": polygonen[d[1]] = new DhGePolygoon(p); break;
                        case "lijn": lijnen[d[1]] = new DhGePolylijn(p); break;
                        // Only the first point of a point line is kept.
                        case "punt": punten[d[1]] = p[0]; break;
                        // The three edges are axis-aligned and taken from the components of the
                        // second point: "blok B 0,0,0 100,200,300" gives edges (100,0,0),
                        // (0,200,0) and (0,0,300) from corner (0,0,0).
                        case "blok": blokken[d[1]] = new DhGe3DElement(p[0], new DhGeRichting(p[1].x, 0, 0), new DhGeRichting(0, p[1].y, 0), new DhGeRichting(0, 0, p[1].z)); break;
                        case "solide": Solide(d[1], p[0], geometrie); break;
                        // The thickness token d[2] is passed, and the wall's name is not used.
                        case "muur": Muur(d[2], p, geometrie, model2D); break;
                        case "lees": Lees(d[2]); break;
                        // The plane passes through the first point and has the second point as its
                        // normal.
                        case "kap": Kap(d[1], new DhGeBasisVlakPlat(new DhGeRichting(p[1].x, p[1].y, p[1].z), p[0]), polygonen, blokken); break;
                        default: Console.WriteLine("onbekende regel: " + regel); break;
                    }
                }
                catch (Exception e) { Console.WriteLine(regel + ": " + e.GetType().Name + ": " + e.Message); }
            }
            foreach (var pg in polygonen)
            {
                DhGePunt z = pg.Value.GeefZwaartePunt();
                Console.WriteLine($"polygoon {pg.Key}: {pg.Value.Count} segmenten, omtrek {pg.Value.Lengte():0.###}, oppervlakte {pg.Value.Oppervlakte():0.###}, tekenrichting {pg.Value.Tekenrichting()}, zwaartepunt {(z == null ? "geen" : P(z))}, rechthoek {pg.Value.IsRechthoek()}");
                // The boundary test comes first, so a point on the edge is never reported as
                // inside.
                foreach (var pt in punten)
                    Console.WriteLine($"  punt {pt.Key}: {(pg.Value.PuntOp(pt.Value) >= 0 ? "op de rand" : pg.Value.PuntIn(pt.Value) ? "binnen" : "buiten")}");
                // Only polygons that report a base plane are drawn in the 2D model.
                if (pg.Value.GeefBasisVlak() != null) model2D.Add(new DhGe2DElement(new DhGeOppervlak(pg.Value)));
            }
            var namen = polygonen.Keys.ToList();
            // Each unordered pair is visited once, with i < j; three polygons give the pairs 0-1,
            // 0-2 and 1-2.
            for (int i = 0; i < namen.Count; i++)
                for (int j = i + 1; j < namen.Count; j++)
                {
                    // The polygon operations work on outlines that are split at each other's crossings.
                    DhGePolygoon a = new DhGePolygoon(polygonen[namen[i]]), b = new DhGePolygoon(polygonen[namen[j]]);
                    // Both polygons are split, so that each outline gets the other's crossing
                    // points.
                    a.SnijEnSplits(b);
                    b.SnijEnSplits(a);
                    // The union writes its holes into gaten, and the difference gets its own list
                    // that is not reported.
                    var gaten = new DhGePolygonen();
                    Console.WriteLine($"{namen[i]} en {namen[j]}: overlapt {a.OverlaptMet(b)}, {namen[i]} in {namen[j]} {a.IsIngeslotenDoor(b, true)}");
                    Console.WriteLine("  doorsnede " + Opp(a.GeefDoorsnede(b)) + ", vereniging " + Opp(a.GeefVereniging(b, gaten)) + " gaten " + Opp(gaten)
                        + ", verschil " + Opp(a.GeefVerschil(b, new DhGePolygonen())));
                }
            foreach (var l in lijnen)
            {
                Console.WriteLine($"lijn {l.Key}: lengte {l.Value.Lengte():0.###}, gesloten {l.Value.IsGesloten()}");
                foreach (var pg in polygonen)
                    Console.WriteLine($"  snijdt {pg.Key} in {string.Join(" ", pg.Value.Snij(l.Value).Select(P))}; binnen: {l.Value.GeefDoorsnede(pg.Value).Sum(d => d.Lengte()):0.###}");
                model2D.Add(new DhGe1DElement(l.Value));
            }
            foreach (var b in blokken)
            {
                Console.WriteLine($"blok {b.Key}: {b.Value.Buitenkant.Oppervlakken.Count} vlakken, oppervlak {b.Value.Buitenkant.Oppervlakken.Sum(o => o.Oppervlakte()):0.###}, box {Box(b.Value.BoundingBox)}");
                geometrie.Model3D.Add(b.Value);
            }
            // Only elements of the drawn model with a non-empty placement id are listed. Their
            // outlines are taken from the base plane into global coordinates before printing.
            foreach (DhGeElement e in model2D.GeefAfbeeldModel().OfType<DhGe2DElement>().Where(v => v.ModelPlaatsingId != null && !v.ModelPlaatsingId.Empty))
            {
                var v = (DhGe2DElement)e;
                Console.WriteLine($"muurvlak: {string.Join(" ", v.Oppervlak.BasisVlak.TransformeerNaarGlobaal(v.Oppervlak.Buitenkant.PolylijnPunten).Select(P))}, oppervlakte {v.Oppervlak.Oppervlakte():0.###}");
            }
            // Without a folder argument, the files go to the temporary folder.
            Opslaan(geometrie, args.Length > 1 ? args[1] : Path.GetTempPath());
        }

        static void Solide(string naam, DhGePunt maten, DhGeGeometrie geometrie)
        {
            var element = new DhGeMassiefElement { Vorm = new DhGeBox(maten.x, maten.y, maten.z) };
            // The vertex count divides the float array by six, and the triangle count divides the
            // index array by three.
            element.GeefVertices(out float[] vertices, out int[] indices);
            Console.WriteLine($"solide {naam}: {vertices.Length / 6} hoekpunten, {indices.Length / 3} driehoeken, inhoud {element.Inhoud():0.###}");
            geometrie.Model3D.Add(element);
        }

        static void Lees(string bestand)
        {
            var doc = new DhGeDocument();
            doc.ForceerBestandsNaam(bestand);
            DhResultaat r = doc.Lezen();
            DhGeGeometrie g = r.Resultaat ? ((DhGeInhoud)doc.Inhoud).Container : null;
            Console.WriteLine($"lees {bestand}: {r.Resultaat} {r.Melding}" + (g == null ? "" : $" 3D {g.Model3D.Count}, snedes {g.Snedes.Count}"));
        }

        static void Muur(string dikte, List<DhGePunt> punten, DhGeGeometrie geometrie, DhGe2DModel model2D)
        {
            // Definitions are keyed by the thickness text, so walls with the same text share one
            // definition, while "100" and "100.0" create two.
            string code = "MUUR" + dikte;
            if (geometrie.ModelDefinities[code] == null)
            {
                double d = double.Parse(dikte, CultureInfo.InvariantCulture);
                var definitie = new DhGe2DLijnvormigeDefinitie(code) { HeeftHoekoplossingen = true };
                // The band is centred on the drawn line: a thickness of 100 spans from -50 to 50.
                definitie.Add(new DhGe2DOffsetPlaatsing("", -d / 2, d / 2, Guid.Empty, new DhGeSchaalSet(true)));
                geometrie.ModelDefinities.Add(definitie);
            }
            // Every wall gets the same height range, 0 to 2600.
            model2D.Add(new DhGe2DLijnvormigePlaatsing(code, new DhGePolylijn(punten), new DhGeSchaalSet(true)) { HoogteInfo = new DhGeHoogteInfo(0, 2600) });
        }

        static void Kap(string naam, DhGeBasisVlakPlat vlak, Dictionary<string, DhGePolygoon> polygonen, Dictionary<string, DhGe3DElement> blokken)
        {
            // Polygons are checked before boxes, so a name used for both cuts only the polygon.
            if (polygonen.ContainsKey(naam))
                Console.WriteLine($"kap {naam}: " + string.Join("; ", polygonen[naam].KapAf(vlak).Select(p => $"oppervlakte {p.Oppervlakte():0.###} box {Box(p.BoundingBox)}")));
            else if (blokken.ContainsKey(naam))
                Console.WriteLine($"kap {naam}: " + string.Join("; ", blokken[naam].KapAf(vlak).Select(e => $"{((DhGe3DElement)e).Buitenkant.Oppervlakken.Count} vlakken, box {Box(e.BoundingBox)}")));
            else
                Console.WriteLine($"kap {naam}: onbekend");
        }

        static void Opslaan(DhGeGeometrie geometrie, string map)
        {
            foreach (string ext in new[] { ".dhg", ".xml" })
            {
                // Both passes save the same container and differ only in the file extension.
                string bestand = Path.Combine(map, "geometrie" + ext);
                var doc = new DhGeDocument();
                doc.ForceerBestandsNaam(bestand);
                doc.Inhoud = new DhGeInhoud { Container = geometrie };
                DhResultaat r = doc.Opslaan();
                var terug = new DhGeDocument();
                terug.ForceerBestandsNaam(bestand);
                DhResultaat l = terug.Lezen();
                var verschillen = new DhResultaten();
                // If reading fails, the comparison is skipped, so gelijk is false and no
                // differences are listed.
                bool gelijk = l.Resultaat && geometrie.GeometrieEquals(((DhGeInhoud)terug.Inhoud).Container, verschillen);
                Console.WriteLine($"{bestand}: opgeslagen {r.Resultaat} {r.Melding}, gelezen {l.Resultaat} {l.Melding}, gelijk {gelijk} {string.Join(", ", Enumerable.Range(0, verschillen.Count).Select(i => verschillen[i].Melding))}");
            }
        }

        static DhGePunt Punt(string s)
        {
            double[] c = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            // A missing z becomes 0, so "3,4" gives (3,4,0); parsing uses the invariant culture,
            // so the decimal mark is a point.
            return new DhGePunt(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }
        static string P(DhGePunt p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.###},{1:0.###},{2:0.###})", p.x, p.y, p.z); }
        /// <summary>
        /// An empty box prints "leeg" instead of its corners.
        /// </summary>
        static string Box(DhGeBoundingBox b) { return b.Empty ? "leeg" : P(b.LinksOnderVoor) + "-" + P(b.RechtsBovenAchter); }
        static string Opp(DhGePolygonen pg) { return pg.Count + " stuk(ken) " + pg.Sum(p => p.Oppervlakte()).ToString("0.###", CultureInfo.InvariantCulture); }
    }
}
