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
    /// OptiesWizard MAP NAAM:SOORT...: 003's catalogue of building parts in MAP/catalogus, with a climate system (Cv) whose preferred
    /// heater (a build-up place) holds a VR boiler or an HR combi boiler (HR-CW-HRww, with a price) and the activity of replacing it, opened by the search
    /// (Zoektocht), where WizardTestRun finds its models; per building part an instance in the search's project store, its combi-boiler
    /// groups with the first solution and its costs, and WizardTestRun.Run over it (the same option: first solution, costs, executed);
    /// the store's instances and the heater before and after.
    /// </summary>
    public static class OptiesWizard
    {
        public static void Run(string[] args)
        {
            string map = Path.Combine(Path.GetFullPath(args[0]), "catalogus");
            DhDbFiler.SupportDirPad = Directory.CreateDirectory(args[0]).FullName;
            Cymelia.MaakCatalogus(map, args.Skip(1), Ketel);
            CYMELIA.Zoektocht.Initieer(map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            CYMELIA.ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD", "OD" });
            DhOptionsLibrary.DhDll.Opstarten();
            DhModel catalogus = CYMELIA.Zoektocht.Model;
            CYMELIA.DataExtractor.Initieer(catalogus);
            var project = CYMELIA.Zoektocht.ProjectMagazijn;
            foreach (Guid bo in DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, CYMELIA.Zoektocht.DBProjectID).Select(i => i.Record.Id))
            {
                var delen = new DhBasisGuidLijst();
                foreach (DhItem item in ((DhBouwObject)catalogus[bo]).GeefDeelObjectItems())
                    { var r = (DhRelatie)item.Waarde; for (int k = 0; k < r.Count; k++) delen.Add(r[k]); }
                DhInstantie i = CYMELIA.InstantieManager.MaakInstantie(catalogus, bo, delen, project);
                int voor = project.GeefAlleInstanties().Count;
                string ketel = Verwarmer(i);
                var register = new DhOptionsRegister();
                register.AllOptionDefinitions.RemoveAll(o => !(o is DhOptionsLibrary.Installations.DhOptionReplaceBoilerWithCombiBoiler));
                var systeem = new DhOptionsSystem();
                systeem.AddInstanceTree(register, i, catalogus, project, SolutionTypes.NewStatus);
                foreach (var groep in systeem.OptionGroups)
                {
                    var oplossingen = groep.OptionDefinition.GetSolutionCandidates(groep, SolutionTypes.NewStatus);
                    groep.OptionDefinition.SolutionInstance = oplossingen.FirstOrDefault();
                    DhOptionCost kosten = groep.OptionDefinition.CalculateCosts(groep);
                    Console.WriteLine("  " + groep.OptionDefinition.Name + ": " + groep.Instances.Count + " instantie(s), " + oplossingen.Count + " oplossing(en) "
                        + string.Join(", ", oplossingen.Select(o => o.Instance.Naam)) + "; kosten " + kosten.Name + " " + kosten.TotalCosts + " ("
                        + string.Join("; ", kosten.Activities.Select(a => a.Explanation + ": " + string.Join(", ", a.Lines.Select(l => l.CostType + " " + l.Quantity + " " + l.Unit + " x " + l.PricePerQuantity)))) + ")");
                }
                new DhOptionsLibrary.Helpers.WizardTestRun().Run(i);
                Console.WriteLine(i.Naam + ": instanties voor " + voor + ", na " + project.GeefAlleInstanties().Count + (ketel == null ? "" : "; verwarmer voor " + ketel + ", na " + Verwarmer(i)));
            }
            CYMELIA.Zoektocht.Sluit();
        }

        static string Verwarmer(DhInstantie i) => i.GeefItem(StructureItem.BuildingPartHeaterPreferential) is DhItemOpbouw o && o.Relatie?.Count > 0 ? i.Model[o.Relatie[0]]?.Naam : null;

        /// <summary>The climate system Cv (fixed part ids that the boiler option reads), its boiler and the activity of replacing it.</summary>
        static void Ketel(Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw)
        {
            DhModel model = null;
            DhItem Item(DhItem definitie, DhDbKlasseEnum klasse, DhDbObject o, object waarde)
            {
                if (definitie.Ouder == null) { model.GeefItemContainer(klasse).Items.Add(definitie); definitie.WijzigStatus = eWijzigStatus.DhNieuw; }
                DhItem i = definitie.MaakAfhankelijkItem(definitie);
                o.Items.Add(i);
                i.WijzigStatus = eWijzigStatus.DhNieuw;
                i.Waarde = waarde;
                return i;
            }
            DhBouwObject Bo(DhDbKlasseEnum klasse, string naam, Guid id, params DhDbObject[] delen)
            {
                var bo = (DhBouwObject)nieuw(klasse, naam, id);
                foreach (DhDeelObject d in delen) bo.VoegDeelObjectToe(d);
                return bo;
            }
            DhDbObject Do(DhDbKlasseEnum klasse, string naam, Guid id = default) { DhDbObject o = nieuw(klasse, naam, id); model = o.Model; return o; }
            var prijs = new DhItemEigenschap(Property.PartSellingPrice) { Naam = "PartSellingPrice", WaardeType = eItemWaardeType.DhDouble };
            var kenmerk = Do(DhDbKlasseEnum.ODKM, "CW4");
            Item(prijs, DhDbKlasseEnum.ODKM, kenmerk, 1450.0);
            Item(new DhItemEigenschap(Property.PartUnit) { Naam = "PartUnit", WaardeType = eItemWaardeType.DhString }, DhDbKlasseEnum.ODKM, kenmerk, "st");
            DhDbObject cvKetel = Do(DhDbKlasseEnum.ODSO, "cv-ketel", ODSO.CvKetel), patroon = Do(DhDbKlasseEnum.ODPA, "geen patroon"), serie = Do(DhDbKlasseEnum.ODMS, "");
            var oud = Bo(DhDbKlasseEnum.OD, "VR-ketel", Guid.Empty, cvKetel, Do(DhDbKlasseEnum.ODOPB, "VR"), patroon, serie, Do(DhDbKlasseEnum.ODKM, "CW3"));
            var ketel = Bo(DhDbKlasseEnum.OD, "HR-combiketel", Guid.Empty, cvKetel, Do(DhDbKlasseEnum.ODOPB, "HR-CW-HRww", ODOPB.HR_CW_HRwwKetel), patroon, serie, kenmerk);
            var opbouw = Do(DhDbKlasseEnum.BDOPB, "verwarming");
            var plaats = (DhItemOpbouw)Item(new DhItemOpbouw(StructureItem.BuildingPartHeaterPreferential) { Naam = "BuildingPartHeaterPreferential" }, DhDbKlasseEnum.BDOPB, opbouw, new DhRelatie());
            plaats.Relatie.Add(oud.ObjectId);
            plaats.Relatie.Add(ketel.ObjectId);
            plaats.VoegDefaultToe(oud.ObjectId);
            Bo(DhDbKlasseEnum.BD, "Cv", Guid.Empty, Do(DhDbKlasseEnum.BDSO, "klimaatsysteem", BDSO.Klimaatsysteem), opbouw, Do(DhDbKlasseEnum.BDPA, "Cv BDPA"), Do(DhDbKlasseEnum.BDMS, "Cv BDMS"), Do(DhDbKlasseEnum.BDKM, "standaard cv"));
            var akt = Do(DhDbKlasseEnum.AKTKM, "per stuk");
            Item(new DhItemEigenschap(Property.ActivityPrice) { Naam = "ActivityPrice", WaardeType = eItemWaardeType.DhDouble }, DhDbKlasseEnum.AKTKM, akt, 350.0);
            Item(new DhItemEigenschap(Property.ActivityUnit) { Naam = "ActivityUnit", WaardeType = eItemWaardeType.DhString }, DhDbKlasseEnum.AKTKM, akt, "st");
            Item(new DhItemEigenschap(Property.ActivityJobDescription) { Naam = "ActivityJobDescription", WaardeType = eItemWaardeType.DhString }, DhDbKlasseEnum.AKTKM, akt, "oude ketel eruit, combiketel aansluiten");
            Bo(DhDbKlasseEnum.AKT, "vervangen cv-ketel", AKT.VervangenCVketel, Do(DhDbKlasseEnum.AKTSO, "combiketel compleet", AKTSO.VervangenCVCombiketelCompleet), akt);
        }
    }
}
