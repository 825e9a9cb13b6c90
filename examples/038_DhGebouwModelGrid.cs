using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DhDaken;
using DhGebouwModel.Grid;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// Woninggrid INVOER.txt : the grid of a dwelling from its roof lines, as CreateDwellingFromRooflines starts: per line
    ///   goot|nok x,y,z x,y,z ...   (a gutter or ridge line of the current roof; an empty line starts the next roof)
    /// prints the roof planes, the grid (sizes in X, Y, Z), and per roof plane, wall and floor its grid polygon.
    /// </summary>
    public static class Woninggrid
    {
        public static void Run(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var daken = string.Join("\n", File.ReadAllLines(args[0])).Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(dak => dak.Split('\n').Where(r => r.Trim().Length > 0).Select(r => r.Split(' ')).Select(d =>
                    new DhRoofPolylineInputData(d[0], new DhGePolylijn(d.Skip(1).Select(p => p.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                        .Select(v => new DhGePunt(v[0], v[1], v[2])).ToList()))).ToList()).ToList();
            foreach (var dak in daken)
            {
                DhRoofResult vlakken = GridConstructionCreator.CalculateRoofPlanes(dak);
                Console.WriteLine("dakvlakken: " + (vlakken?.RoofPlanes == null ? "geen" : string.Join(", ", vlakken.RoofPlanes.Select(v => Math.Round(v.Oppervlakte() / 1e6, 2) + " m2"))));
            }
            var constructies = new GridConstructionCreator().CalculateGridConstructions(daken);
            if (constructies == null) { Console.WriteLine("geen stramien"); return; }
            var grid = constructies.Grid;
            Console.WriteLine("stramien X " + string.Join(";", grid.MatenX.Select(m => Math.Round(m.Waarde))) + " Y " + string.Join(";", grid.MatenY.Select(m => Math.Round(m.Waarde)))
                + " Z " + string.Join(";", grid.MatenZ.Select(m => Math.Round(m.Waarde))));
            foreach (var dak in constructies.Roofs) Console.WriteLine("dak " + Polygoon(dak.Item1) + " (" + dak.Item2.Count + " lijnen)");
            foreach (var wand in constructies.Walls) Console.WriteLine("wand " + Polygoon(wand));
            foreach (var vloer in constructies.Layouts) Console.WriteLine("vloer " + Polygoon(vloer));
        }

        static string Polygoon(DhStramien.DhStramienPolygoon p) => string.Join(" ", p.Lokaties.Select(l => "(" + Math.Round(l.Punt.x, 3) + "," + Math.Round(l.Punt.y, 3) + "," + Math.Round(l.Punt.z, 3) + ")"));
    }
}
