using System;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhObject;
using DhOptionsLibrary;
using DorviNo;
using GalreLin;
using LorsaLin;
using DhDll = DhObject.DhDll;

namespace Examples
{
    /// <summary>
    /// Opties MAP SOORT...: per SOORT (as Instanties: gevel, binnenwand, dak, ...) an instance in a project store on the
    /// catalogue of 072's example; per instance its dwelling and roof type and which renovation options apply (TryApplyToInstance
    /// of every option definition built), and the costs of each without a chosen solution.
    /// </summary>
    public static class Opties
    {
        public static void Run(string[] args)
        {
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            string map = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(map);
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            DhOptionsLibrary.DhDll.Opstarten();
            DhModel magazijn = Instanties.Magazijn(map);
            var model = new DhGebouwModel.DhProjectMagazijn();
            model.Nieuw(magazijn);
            var opties = typeof(DhOptionDefinition).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(DhOptionDefinition)) && t.GetConstructor(Type.EmptyTypes) != null && !t.Assembly.GetTypes().Any(s => s.BaseType == t))
                .Select(t => (DhOptionDefinition)Activator.CreateInstance(t)).ToList();
            foreach (string soort in args.Skip(1))
            {
                DhInstantie i = soort == "dak" ? DhInstanceCreator.InstantiateRoofConstruction(model, magazijn, soort)
                    : soort == "gevel" ? DhInstanceCreator.InstantiateFacadeConstruction(model, magazijn)
                    : soort == "binnenwand" ? DhInstanceCreator.InstantiateInteriorWallConstruction(model, magazijn)
                    : DhInstanceCreator.InstantiateFloorConstruction(model, magazijn);
                var inOptie = new DhInstanceInOption(i);
                Console.WriteLine(soort + ": " + i.Klasse + ", woning " + inOptie.DwellingSubType + ", dak " + inOptie.RoofType);
                foreach (DhOptionDefinition o in opties)
                {
                    o.SetTargetModel(model);
                    string uitkomst;
                    try { uitkomst = o.TryApplyToInstance(inOptie, SolutionTypes.NewStatus) == null ? "nee" : "ja"; }
                    catch (Exception e) { uitkomst = e.GetType().Name + ": " + e.Message; }
                    Console.WriteLine("  " + o.GetType().Name + " (" + o.OptionCategory + "): " + uitkomst + ", kosten zonder keuze " + o.CalculateCosts(new DhInstanceInOptionGroup(o)).TotalCosts);
                }
            }
            DhDbKluis2Manager.CloseDatabase(magazijn.DatabaseId);
        }
    }
}
