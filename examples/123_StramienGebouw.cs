using System;
using System.Linq;
using DhGebouwModel.Grid;
using GalreLin;
using Stramien.Gebouw;
using Stramien.Indeling;

namespace Examples
{
    /// <summary>
    /// Verdiepingen DAK.txt [SJABLOON] : the dwelling from the roof lines in DAK.txt (as Woning makes it, without the loggia), read by 123's DhGebouw: its building layers
    /// (a layout each, from the lowest up) with their storey level. SJABLOON (a LayoutConfiguratieDwellingEnum name, e.g. FrontBackRoom) first gives
    /// each storey its layout from that template, as 075's dwelling wizard does (LayoutCreatorForTestDwelling.AddLayouts); SJABLOON a file: a grid
    /// template in the layout editor's form (see EditorGeometrie) becomes the ground floor's layout through 126; per layer then its grid
    /// cells, the layout's walls, objects and openings and what 126's DhIndelingDeel reads of it; then the rooms that 123's DhRuimteManager
    /// generates from them, with their area and NEN 2580 net floor area (126), or where that stops.
    /// </summary>
    public static class Verdiepingen
    {
        public static void Run(string[] args)
        {
            var (model, magazijn) = Woning.Start();
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, Woninggrid.Daken(args[0]));
            if (args.Length > 1 && System.IO.File.Exists(args[1]))
            {
                // a grid template drawn in the layout editor (034) becomes the ground floor's layout through 126
                var indeling = DhIndelingDeel.SjabloonGeoNaarInstantieBoom(model, magazijn, DhEditorGeometry.DhEditorGeometryConverter.FromEditorToDhg(EditorGeometrie.Lees(args[1])));
                InstanceTree.ReplaceConstruction(new DhGebouw(woning).BuildingLayers[0].LayoutId, indeling, woning, model);
                indeling.SetGridSurface(new DhStramien.DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, 0), GridConstructionCreator.SimpleGridLocation(1, 1, 0)));
            }
            else if (args.Length > 1)
                Console.WriteLine("verwachte ruimtes " + LayoutCreatorForTestDwelling.AddLayouts(InstanceDefaults.HardcodedDefaults, woning, model, magazijn,
                    (LayoutCreatorForTestDwelling.LayoutConfiguratieDwellingEnum)Enum.Parse(typeof(LayoutCreatorForTestDwelling.LayoutConfiguratieDwellingEnum), args[1])));
            foreach (var laag in new DhGebouw(woning).BuildingLayers)
            {
                Console.WriteLine("laag " + laag.BuildingLayerNumber + " op " + laag.StoreyLevel + ": " + model.GeefInstantieNaam(laag.LayoutId));
                if (args.Length < 2) continue;
                var indeling = model.GeefInstantie(laag.LayoutId);
                var grid = indeling.GetGrid();
                Console.WriteLine("  cellen " + string.Join(" x ", new[] { grid.MatenX, grid.MatenY }.Select(m => string.Join("+", m.Select(w => w.Waarde)))));
                foreach (var s in new[] { StructureItem.LayoutConstructions, StructureItem.ConstructionPhysicalObjects, StructureItem.ConstructionOpenings })
                    foreach (var c in indeling.GetSubInstances(s))
                        Console.WriteLine("  " + model.GeefInstantieNaam(c.ObjectId) + " " + (s == StructureItem.ConstructionPhysicalObjects ? Woninggrid.Polygoon(new DhStramien.DhStramienPolygoon(new[] { c.GetGridPlacement().AangrijpingsPunt }.ToList()))
                            : Woninggrid.Polygoon(c.GetGridSurface())));
                Console.WriteLine("  126: " + string.Join(", ", new DhIndelingDeel(indeling).IndelingMagazijn.ConceptueleConstructies.GroupBy(c => c.InterneConstructieVerwijzing?.GetType().Name).Select(g => g.Count() + "x " + g.Key)));
            }
            if (args.Length < 2) return;
            var manager = new DhRuimteManager();
            try { manager.UpdateRooms(woning, model, magazijn); }
            catch (Exception e) { Console.WriteLine("ruimtes gestopt: " + e.GetType().Name + " in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name); }
            foreach (var r in manager.RuimteLijst)
                Console.WriteLine("ruimte op " + r.StoreyLevel + ": " + Math.Round(r.Oppervlak.Oppervlakte() / 1e6, 2) + " m2, netto " + Math.Round(r.NettoVloerOppervlakte, 2));
        }
    }

    /// <summary>
    /// Knooplijnen DAK.txt [stramien] : the dwelling of Woning from DAK.txt (without loggia) through 123's DhGebouw.VoerUitStramien (its plan views
    /// with their elements, or where it stops; "stramien" makes it a grid model); per joint line of a roof its junction class (125's DhKnooplijnManager) and its length.
    /// </summary>
    public static class Knooplijnen
    {
        public static void Run(string[] args)
        {
            var (model, magazijn) = Woning.Start();
            var woning = new DhGebouwModel.Grid.GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(DhGebouwModel.Grid.InstanceDefaults.HardcodedDefaults, model, magazijn, Woninggrid.Daken(args[0]));
            if (woning == null) { Console.WriteLine("geen woning"); return; }
            if (args.Length > 1) model.ModelType = DhObject.InstantiesModelType.Stramien;
            try { var g = DhGebouw.VoerUitStramien(null, woning); Console.WriteLine("geometrie: " + g.Model3D.Count + " elementen; " + string.Join(", ", g.Snedes.Cast<DhGeometrie.DhGe2DModel>().Select(s => s.SnedeNaam + ": " + string.Join(" ", s.Cast<object>().GroupBy(e => e.GetType().Name).Select(e => e.Count() + " " + e.Key))))); }
            catch (Exception e) { e = e.GetBaseException(); Console.WriteLine("gestopt: " + e.GetType().Name + " in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name); }
            var im = (DhGebouwModel.DhInstantiesModel)woning.Model.InstantiesModel;
            foreach (var k in im.GeefInstantieBoomOngesorteerd(woning.ObjectId).Cast<Guid>().Select(im.GeefInstantie).Where(k => k.Klasse == DorviNo.DhDbKlasseEnum.KL))
            {
                var knoop = global::Stramien.Gevel.DhKnooplijnManager.GeefKnoopLijn(k);
                if (knoop is global::Stramien.Gevel.DhKnooplijnDak_Wand || knoop is global::Stramien.Gevel.DhKnooplijnDak_Dak)
                    Console.WriteLine(k.Naam + ": " + knoop.GetType().Name + ", lengte " + Math.Round(DhGebouwModel.Grid.ConstructionGeometry.GetWorldLine(k).Lengte())
                        + ", helling " + Math.Round(knoop.HellingGrad, 2) + " (dak " + knoop.HeeftParent + "), knooplijn " + Math.Round(knoop.StramienKnooplijn.Lengte()) + ", " + knoop.Geometrie().Model3D.Count + " elementen");
            }
        }
    }
}
