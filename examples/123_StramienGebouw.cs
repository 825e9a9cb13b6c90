using System;
using System.Linq;
using Stramien.Gebouw;

namespace Examples
{
    /// <summary>
    /// Verdiepingen DAK.txt : the dwelling of Woning from the roof lines in DAK.txt, read by 123's DhGebouw: its building layers
    /// (a layout each, from the lowest up) with their storey level.
    /// </summary>
    public static class Verdiepingen
    {
        public static void Run(string[] args)
        {
            var (model, magazijn) = Woning.Start();
            var woning = Woning.Maak(model, magazijn, args[0]);
            foreach (var laag in new DhGebouw(woning).BuildingLayers)
                Console.WriteLine("laag " + laag.BuildingLayerNumber + " op " + laag.StoreyLevel + ": " + model.GeefInstantieNaam(laag.LayoutId));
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
