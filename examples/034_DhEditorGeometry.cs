/*
 * Reads a line-based layout file into an editor geometry container and converts it to a DHG
 * geometry. It prints the element count, the definition codes and the placements per code. It then
 * converts the geometry back and prints the grid, the constructions with their openings and the
 * fixed elements, so the two conversions can be compared. Lees dispatches on each line's first
 * word, and Vul, Punt and G parse names, point lists and numbers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DhEditorGeometry;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// EditorGeometrie INVOER.txt: an editor layout written into a DHG geometry by DhEditorGeometryConverter and read back.
    /// INVOER lines: `raster MATENX MATENY MATENZ` (spacings, comma separated), `constructie NAAM;CATEGORIE;x,y,z x,y,z...`,
    /// `opening NAAM;CATEGORIE;x,y,z...` (NAAM "Opening in CONSTRUCTIE"), `vast NAAM;CATEGORIE;x,y,z;HOEK` (radians).
    /// </summary>
    public static class EditorGeometrie
    {
        public static void Run(string[] args)
        {
            DhGeGeometrie geo = DhEditorGeometryConverter.FromEditorToDhg(Lees(args[0]));
            Console.WriteLine("geometrie: " + geo.Model3D.Count + " elementen, definities " + string.Join(", ", geo.ModelDefinities.Cast<IDhGeModelDefinitie>().Select(d => d.Code)));
            // Placements are grouped by Code, which gives one count per definition code.
            foreach (var g in geo.Model3D.OfType<DhGeModelPlaatsing>().GroupBy(e => e.Code))
                Console.WriteLine("  " + g.Key + ": " + g.Count());

            DhEditorGeometryContainer terug = DhEditorGeometryConverter.FromDhgToEditor(geo);
            var r = terug.Grid;
            Console.WriteLine($"raster terug: NX {r.NX} NY {r.NY} NZ {r.NZ}, maten X {string.Join(",", r.XSizes)} Y {string.Join(",", r.YSizes)} Z {string.Join(",", r.ZSizes)}");
            foreach (var con in terug.Constructions)
            {
                Console.WriteLine($"constructie {con.Name} ({con.Category}): {Veelhoek(con.Polygon)}");
                foreach (var o in con.Openings)
                    Console.WriteLine($"  opening {o.Name} ({o.Category}): {Veelhoek(o.Polygon)}");
            }
            foreach (var f in terug.FixedElements)
                Console.WriteLine($"vast {f.Name} ({f.Category}): ({f.Point.X}, {f.Point.Y}, {f.Point.Z}) hoek {f.RotationAroundNormal:0.###}");
        }

        /// <summary>The editor layout in the file pad.</summary>
        internal static DhEditorGeometryContainer Lees(string pad)
        {
            var c = new DhEditorGeometryContainer();
            // Blank lines are skipped. Any other line needs a space after its keyword or Substring
            // throws, and lines with an unknown keyword fall through the switch and are ignored.
            foreach (var regel in File.ReadAllLines(pad).Where(r => r.Trim() != ""))
            {
                string soort = regel.Split(' ')[0];
                // The rest of the line is split on ';' into name, category, points and angle. A
                // raster line has no ';', so v[0] holds all of it.
                string[] v = regel.Substring(soort.Length + 1).Split(';');
                switch (soort)
                {
                    case "raster":
                        // The rest is three space-separated groups of comma-separated sizes, one
                        // group per axis: "raster 1,2 3 4" gives m[0]=[1,2], m[1]=[3], m[2]=[4].
                        var m = v[0].Split(' ').Select(a => a.Split(',').Select(G).ToList()).ToArray();
                        // n spacings lie between n+1 grid lines, so the example builds a 3×2×2
                        // grid. Each size list is cleared first so that it ends up holding exactly
                        // the given sizes.
                        c.Grid = new DhEditorGeometryGrid(m[0].Count + 1, m[1].Count + 1, m[2].Count + 1);
                        c.Grid.XSizes.Clear(); c.Grid.XSizes.AddRange(m[0]);
                        c.Grid.YSizes.Clear(); c.Grid.YSizes.AddRange(m[1]);
                        c.Grid.ZSizes.Clear(); c.Grid.ZSizes.AddRange(m[2]);
                        break;
                    case "constructie":
                        var con = new DhEditorGeometryConstruction();
                        Vul(con, v, con.Polygon);
                        c.Constructions.Add(con);
                        break;
                    case "opening":
                        var o = new DhEditorGeometryOpening();
                        Vul(o, v, o.Polygon);
                        // An opening joins the most recently read construction, so opening lines
                        // must follow their construction. Before any construction, Last() throws
                        // InvalidOperationException.
                        c.Constructions.Last().Openings.Add(o);
                        break;
                    case "vast":
                        var f = new DhEditorGeometryFixedElement { Name = v[0], Category = v[1], RotationAroundNormal = G(v[3]) };
                        var p = Punt(v[2]);
                        // The parsed point is copied into the existing f.Point coordinate by
                        // coordinate.
                        f.Point.X = p.X; f.Point.Y = p.Y; f.Point.Z = p.Z;
                        c.FixedElements.Add(f);
                        break;
                }
            }
            return c;
        }

        static void Vul(DhEditorGeometryElement e, string[] v, DhEditorGeometryPolygon veelhoek)
        {
            e.Name = v[0];
            e.Category = v[1];
            foreach (var p in v[2].Split(' '))
            {
                // Each point's index is recorded before the point is added, so every point starts
                // its own entry: "0,0,0 1,0,0" gives StartIndices [0,1].
                veelhoek.StartIndices.Add(veelhoek.Points.Count);
                veelhoek.Points.Add(Punt(p));
            }
        }

        static DhEditorGeometryPoint Punt(string t)
        {
            // At least three comma-separated numbers are needed. Extra numbers are ignored, and
            // fewer make x[2] throw.
            var x = t.Split(',').Select(G).ToArray();
            return new DhEditorGeometryPoint { X = x[0], Y = x[1], Z = x[2] };
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator on any machine locale, since
        /// ',' already separates coordinates and sizes.
        /// </summary>
        static double G(string t) => double.Parse(t, CultureInfo.InvariantCulture);

        static string Veelhoek(DhEditorGeometryPolygon p) => string.Join(" ", p.Points.Select(q => $"({q.X},{q.Y},{q.Z})"));
    }
}
