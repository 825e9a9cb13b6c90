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
    /// Woning GEVEL.txt DAK.txt [schoorsteen] : the store of InstanceDefaults' parts (InstanceDefaultsStore, in a temporary folder); a facade from the
    /// picture in GEVEL.txt (first line: column widths, second line: row heights, then one character a cell: . wall, w window, d door)
    /// through CreateAsciiFacade, printed as its parts and openings; then the whole dwelling from the roof lines in DAK.txt
    /// (as Woninggrid reads them) through CreateDwellingFromRooflines, printed as its facades, common walls, floors and roofs, or
    /// where it stops.
    /// </summary>
    public static class Woning
    {
        public static void Run(string[] args)
        {
            var (model, magazijn) = Start();
            var maker = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { });
            string[] gevel = File.ReadAllLines(args[0]);
            Func<string, double[]> maten = r => r.Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            var g1 = maker.CreateAsciiFacade(InstanceDefaults.HardcodedDefaults, string.Join("\n", gevel.Skip(2)), maten(gevel[0]), maten(gevel[1]), model, magazijn);
            Console.WriteLine("gevel " + Delen(g1) + ", stramien " + g1.GetGrid().NX + "x" + g1.GetGrid().NY);
            foreach (var o in g1.GetSubInstances(GalreLin.StructureItem.ConstructionOpenings))
                Console.WriteLine("  opening " + model.GeefInstantieNaam(o.ObjectId) + ": " + Delen(o) + " " + Stramien(o));
            try
            {
                var woning = Maak(model, magazijn, args[1], args.Length > 2);
                if (woning == null) { Console.WriteLine("geen woning"); return; }
                foreach (var r in new[] { GalreLin.StructureItem.BuildingFacades, GalreLin.StructureItem.BuildingCommonWalls, GalreLin.StructureItem.BuildingLayouts, GalreLin.StructureItem.BuildingRoofs })
                    foreach (var c in woning.GetSubInstances(r))
                        Console.WriteLine(model.GeefInstantieNaam(c.ObjectId) + " " + Stramien(c) + ", " + Math.Round(ConstructionGeometry.GetWorldSurface(c).Oppervlakte() / 1e6, 2) + " m2 [" + Delen(c)
                            + "] " + string.Join(", ", c.GetSubInstances(GalreLin.StructureItem.ConstructionOpenings).Select(o => model.GeefInstantieNaam(o.ObjectId))));
            }
            catch (Exception e)
            {
                Console.WriteLine("woning gestopt: " + e.GetType().Name + " in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + "; zo ver: "
                    + string.Join(", ", model.GeefAlleConstructies().Cast<Guid>().Select(model.GeefInstantieNaam).GroupBy(n => n).Select(n => n.Count() + "x " + n.Key)));
            }
        }

        /// <summary>The store in a temporary folder and a project on it, with 003's creation hook as Zoektocht.Initieer sets it.</summary>
        internal static (DhGebouwModel.DhProjectMagazijn, DhObject.DhModel) Start()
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
            return (model, magazijn);
        }

        /// <summary>The dwelling from the roof lines in the file dak (with a chimney in each sloped roof plane), with a loggia in the left half of the front, a fifth deep, up to the first floor.</summary>
        internal static DhObject.DhInstantie Maak(DhGebouwModel.DhProjectMagazijn model, DhObject.DhModel magazijn, string dak, bool schoorsteen = false)
        {
            var over = !schoorsteen ? null : new[] { RoofOrientation.Front, RoofOrientation.Rear, RoofOrientation.Left, RoofOrientation.Right }
                .Select(o => new DwellingConstructionRoofOverride(o, null, false, null, InstanceDefaults.HardcodedDefaults.Chimney.CreateInstance(model, magazijn), null)).ToList();
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, Woninggrid.Daken(dak), over);
            if (woning != null)
                LoggiaMaker.AddLoggia(InstanceDefaults.HardcodedDefaults, new DhStramien.DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, 0), GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0)), 1, woning, model, magazijn);
            return woning;
        }

        static string Delen(DhObject.DhInstantie c) => string.Join(", ", c.GetSubInstances(GalreLin.StructureItem.ConstructionFillings).Select(d => d.Klasse + " " + d.Naam));

        static string Stramien(DhObject.DhInstantie c) => c.Items[GalreLin.Property.ConstructionGridPolygon]?.Waarde == null ? "" : Woninggrid.Polygoon(c.GetGridSurface());
    }
}
