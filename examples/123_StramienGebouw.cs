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
}
