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

        internal static DhRoofPolylineInputData[][] Daken(string pad) => string.Join("\n", File.ReadAllLines(pad)).Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
            .Select(dak => dak.Split('\n').Where(r => r.Trim().Length > 0).Select(r => r.Split(' ')).Select(d =>
                new DhRoofPolylineInputData(d[0], new DhGePolylijn(d.Skip(1).Select(p => p.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                    .Select(v => new DhGePunt(v[0], v[1], v[2])).ToList()))).ToArray()).ToArray();

        internal static string Polygoon(DhStramien.DhStramienPolygoon p) => string.Join(" ", p.Lokaties.Select(l => "(" + Math.Round(l.Punt.x, 3) + "," + Math.Round(l.Punt.y, 3) + "," + Math.Round(l.Punt.z, 3) + ")"));
    }
}
namespace Examples
{
    /// <summary>
    /// Woning GEVEL.txt DAK.txt : the store of InstanceDefaults' parts (InstanceDefaultsStore, in a temporary folder); a facade from the
    /// picture in GEVEL.txt (first line: column widths, second line: row heights, then one character a cell: . wall, w window, d door)
    /// through CreateAsciiFacade, printed as its parts and openings; then the whole dwelling from the roof lines in DAK.txt
    /// (as Woninggrid reads them) through CreateDwellingFromRooflines, printed as its facades, common walls, floors and roofs, or
    /// where it stops.
    /// </summary>
    public static class Woning
    {
        public static void Run(string[] args)
        {
            DhObject.DhDll.ApplicatieType = DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            DorviNo.DhDbFiler.SupportDirPad = Path.GetTempPath();
            DhObject.DhDll.Opstarten();
            DhDbData.DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            DhGeometrie.DhDll.Opstarten();
            CYMELIA.InstantieManager.InitieerGebouwModelHook();
            var magazijn = InstanceDefaultsStore.Create(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "woning" + Guid.NewGuid().ToString("N"))).FullName);
            var model = new DhGebouwModel.DhProjectMagazijn();
            model.Nieuw(magazijn);
            var maker = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { });
            string[] gevel = File.ReadAllLines(args[0]);
            Func<string, double[]> maten = r => r.Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            var g1 = maker.CreateAsciiFacade(InstanceDefaults.HardcodedDefaults, string.Join("\n", gevel.Skip(2)), maten(gevel[0]), maten(gevel[1]), model, magazijn);
            Console.WriteLine("gevel " + Delen(g1) + ", stramien " + g1.GetGrid().NX + "x" + g1.GetGrid().NY);
            foreach (var o in g1.GetSubInstances(GalreLin.StructureItem.ConstructionOpenings))
                Console.WriteLine("  opening " + model.GeefInstantieNaam(o.ObjectId) + ": " + Delen(o) + " " + Stramien(o));
            try
            {
                var woning = maker.CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, Woninggrid.Daken(args[1]));
                if (woning == null) { Console.WriteLine("geen woning"); return; }
                // a loggia in the front facade, half the width and a fifth of the depth, up to the first floor
                LoggiaMaker.AddLoggia(InstanceDefaults.HardcodedDefaults, new DhStramien.DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, 0), GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0)), 1, woning, model, magazijn);
                foreach (var r in new[] { GalreLin.StructureItem.BuildingFacades, GalreLin.StructureItem.BuildingCommonWalls, GalreLin.StructureItem.BuildingLayouts, GalreLin.StructureItem.BuildingRoofs })
                    Console.WriteLine(model.GeefInstantieNaam(woning.ObjectId) + " " + string.Join(", ", woning.GetSubInstances(r).Select(c => model.GeefInstantieNaam(c.ObjectId) + " " + Stramien(c) + " [" + Delen(c) + "]")));
                var geometrie = maker.DwellingGeometry(woning, model);
                var box = geometrie.GeefBoundingBox(false, false, false, null);
                Console.WriteLine("geometrie: " + geometrie.Model3D.Count + " elementen, " + Punt(box.LinksOnderVoor) + " - " + Punt(box.RechtsBovenAchter));
            }
            catch (Exception e)
            {
                Console.WriteLine("woning gestopt: " + e.GetType().Name + " in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + "; zo ver: "
                    + string.Join(", ", model.GeefAlleConstructies().Cast<Guid>().Select(model.GeefInstantieNaam).GroupBy(n => n).Select(n => n.Count() + "x " + n.Key)));
            }
        }

        static string Punt(DhGeometrie.DhGePunt p) => "(" + Math.Round(p.x) + "," + Math.Round(p.y) + "," + Math.Round(p.z) + ")";

        static string Delen(DhObject.DhInstantie c) => string.Join(", ", c.GetSubInstances(GalreLin.StructureItem.ConstructionFillings).Select(d => d.Klasse + " " + d.Naam));

        static string Stramien(DhObject.DhInstantie c) => c.Items[GalreLin.Property.ConstructionGridPolygon]?.Waarde == null ? "" : Woninggrid.Polygoon(c.GetGridSurface());
    }
}
