/*
 * Builds a grid from comma-separated spacings on three axes, turns it into grid-line geometry and
 * reads the grid back from that geometry through ConstructiesGeoTolk. Each item after the level is
 * then either a single point, mapped to its nearest grid point with the remainder, or a polygon
 * projected onto a 2D plan at that level. Room-text definitions are added to the same geometry.
 * Last, nested DhUpdateContext scopes show how the innermost one is found with Top and how it is
 * restored on leaving.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DhGeometrie;
using DhStramien;
using Stramien.Geometrie;

namespace Examples
{
    /// <summary>
    /// StramienGeometrie MATENX MATENY MATENZ NIVEAU ITEM...: a grid (spacings comma separated) drawn as grid lines and read back;
    /// per ITEM `x,y,z` its grid point and offset, per ITEM `x,y,z;x,y,z;...` an area shown in colour on a plan at NIVEAU;
    /// the room-text definitions; nested update scopes.
    /// </summary>
    public static class StramienGeometrie
    {
        public static void Run(string[] args)
        {
            var s = new DhStramienObject();
            // An axis has one more grid line than spacings, so "3000,2500" gives NX 3; the counts
            // are set before the loop below fills the spacings by index.
            s.NX = args[0].Split(',').Length + 1; s.NY = args[1].Split(',').Length + 1; s.NZ = args[2].Split(',').Length + 1;
            for (int a = 0; a < 3; a++)
            {
                // a picks the axis: 0 is X, 1 is Y, 2 is Z.
                var maten = a == 0 ? s.MatenX : a == 1 ? s.MatenY : s.MatenZ;
                var m = args[a].Split(',');
                for (int i = 0; i < m.Length; i++) maten[i].Waarde = G(m[i]);
            }
            var geo = ConstructiesGeoTolk.BasisStramienNaarGeo(s, new DhGeGeometrie());
            var tolk = new ConstructiesGeoTolk(geo);
            var b = tolk.Stramien.BasisStramien;
            // Take(N - 1) prints only the spacings between the N lines, which reverses the +1
            // above.
            Console.WriteLine($"{geo.Model3D.Count} rasterlijnen; terug gelezen NX {b.NX} NY {b.NY} NZ {b.NZ}, X {string.Join(",", b.MatenX.Take(b.NX - 1).Select(x => x.Waarde))} Y {string.Join(",", b.MatenY.Take(b.NY - 1).Select(x => x.Waarde))} Z {string.Join(",", b.MatenZ.Take(b.NZ - 1).Select(x => x.Waarde))}");
            // A reader over empty geometry falls back to a default grid, which is printed for
            // comparison.
            var leeg = new ConstructiesGeoTolk(new DhGeGeometrie()).Stramien.BasisStramien;
            Console.WriteLine($"zonder rasterlijnen: het standaard stramien NX {leeg.NX} NY {leeg.NY} NZ {leeg.NZ}");

            var plan = new DhGe2DModel();
            double niveau = G(args[3]);
            foreach (var item in args.Skip(4))
            {
                // Points are separated by ';' and their coordinates by ','; one point is looked up
                // on the grid, and more points form a polygon.
                var punten = item.Split(';').Select(Punt).ToList();
                if (punten.Count == 1)
                {
                    var sp = tolk.GeefStramienPuntLokatie(punten[0]);
                    Console.WriteLine($"punt {item}: rasterpunt {sp}, rest {P(punten[0] - b.GeefStramienPuntLokatie(sp))}");
                    continue;
                }
                var pl = new DhGePunten();
                punten.ForEach(p => pl.Add(p));
                var vlakken = new DhGeOppervlakken { new DhGeOppervlak(new DhGePolygoon(pl)) };
                // The plan count before the call tells whether ShowAreaInColor added an element;
                // if the count is unchanged, the area was not on that level.
                int voor = plan.Count;
                GeometrieVisualization2D.ShowAreaInColor(geo, plan, niveau, vlakken, Color.Blue, new DhGeSchaalSet(true));
                Console.WriteLine($"vlak {item}: " + (plan.Count > voor ? $"getoond, {((DhGe2DVlakvormigePlaatsing)plan[voor]).Code}, oppervlak {((DhGe2DVlakvormigePlaatsing)plan[voor]).Oppervlak.Oppervlakte():0}" : "niet op niveau " + niveau));
            }

            GeometrieBewerking.MaakBasisDefinitieRuimteTekst("RUIMTE", geo);
            GeometrieBewerking.MaakRuimteComponentTekstPlaatsing("RUIMTEVLAK", geo, Color.Yellow);
            Console.WriteLine("definities: " + string.Join(", ", geo.ModelDefinities.Cast<IDhGeModelDefinitie>().Select(d => d.Code)) + "; afbeeldstijlen " + geo.AfbeeldDefinities.Count);

            using (new DhUpdateContext())
            {
                // The inner scope turns off 3D and rooms; after it is disposed, Top again returns
                // the outer scope with its own settings.
                using (new DhUpdateContext(create3D: false, createRooms: false))
                    Console.WriteLine($"binnen: 3D {DhUpdateContext.Top().Create3D}, ruimtes {DhUpdateContext.Top().CreateRooms}");
                Console.WriteLine($"buiten: 3D {DhUpdateContext.Top().Create3D}, ruimtes {DhUpdateContext.Top().CreateRooms}");
            }
            // After both scopes are left, Top returns null when no scope is open.
            Console.WriteLine("daarna: " + (DhUpdateContext.Top() == null ? "geen" : "nog een") + " bereik");
        }

        static DhGePunt Punt(string t)
        {
            // Punt needs at least three numbers; fewer make the indexing throw.
            var x = t.Split(',').Select(G).ToArray();
            return new DhGePunt(x[0], x[1], x[2]);
        }

        /// <summary>
        /// The invariant culture makes '.' the decimal separator whatever the machine's locale;
        /// this applies to spacings, the level and coordinates.
        /// </summary>
        static double G(string t) => double.Parse(t, CultureInfo.InvariantCulture);

        static string P(DhGePunt p) => $"({p.x:0.##}, {p.y:0.##}, {p.z:0.##})";
    }
}
