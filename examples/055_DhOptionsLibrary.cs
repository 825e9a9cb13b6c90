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

namespace Examples
{
    /// <summary>
    /// OptiesWizard MAP NAAM:SOORT...: 003's catalogue of building parts in MAP/catalogus opened by the search (Zoektocht), where
    /// WizardTestRun finds its models; per building part an instance in the search's project store, and WizardTestRun.Run over it
    /// (the combi-boiler option on every group it finds: first solution, costs, executed); the store's instances before and after.
    /// </summary>
    public static class OptiesWizard
    {
        public static void Run(string[] args)
        {
            string map = Path.Combine(Path.GetFullPath(args[0]), "catalogus");
            DhDbFiler.SupportDirPad = Directory.CreateDirectory(args[0]).FullName;
            Cymelia.MaakCatalogus(map, args.Skip(1));
            CYMELIA.Zoektocht.Initieer(map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            DhOptionsLibrary.DhDll.Opstarten();
            DhModel catalogus = CYMELIA.Zoektocht.Model;
            var project = CYMELIA.Zoektocht.ProjectMagazijn;
            foreach (Guid bo in DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, CYMELIA.Zoektocht.DBProjectID).Select(i => i.Record.Id))
            {
                var delen = new DhBasisGuidLijst();
                foreach (DhItem item in ((DhBouwObject)catalogus[bo]).GeefDeelObjectItems())
                    { var r = (DhRelatie)item.Waarde; for (int k = 0; k < r.Count; k++) delen.Add(r[k]); }
                DhInstantie i = CYMELIA.InstantieManager.MaakInstantie(catalogus, bo, delen, project);
                int voor = project.GeefAlleInstanties().Count;
                new DhOptionsLibrary.Helpers.WizardTestRun().Run(i);
                Console.WriteLine(i.Naam + ": instanties voor " + voor + ", na " + project.GeefAlleInstanties().Count);
            }
            CYMELIA.Zoektocht.Sluit();
        }
    }
}
