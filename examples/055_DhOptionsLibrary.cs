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

        static Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw;
        static DhModel model;

        internal static void Init(Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw) => OptiesWizard.nieuw = nieuw;

        internal static DhItem Item(DhItem definitie, DhDbKlasseEnum klasse, DhDbObject o, object waarde)
        {
            if (definitie.Ouder == null) { model.GeefItemContainer(klasse).Items.Add(definitie); definitie.WijzigStatus = eWijzigStatus.DhNieuw; }
            DhItem i = definitie.MaakAfhankelijkItem(definitie);
            o.Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
            i.Waarde = waarde;
            return i;
        }

        internal static DhBouwObject Bo(DhDbKlasseEnum klasse, string naam, Guid id, params DhDbObject[] delen)
        {
            var bo = (DhBouwObject)nieuw(klasse, naam, id);
            foreach (DhDeelObject d in delen) bo.VoegDeelObjectToe(d);
            return bo;
        }

        internal static DhDbObject Do(DhDbKlasseEnum klasse, string naam, Guid id = default) { DhDbObject o = nieuw(klasse, naam, id); model = o.Model; return o; }

        /// <summary>The climate system Cv (fixed part ids that the boiler option reads), its boiler and the activity of replacing it.</summary>
        static void Ketel(Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw)
        {
            Init(nieuw);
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

namespace Examples
{
    /// <summary>
    /// OptiesIsolatie MAP DAK.txt: 038's dwelling from the roof lines in DAK.txt (as Woning) on the store InstanceDefaultsStore,
    /// whose outer wall kind holds an air cavity of 50 and mineral wool (a price per m2) and whose activity of filling a cavity has
    /// a price per m2; then the search (Zoektocht) on a catalogue of the post-insulated cavity wall (its build-up named as the
    /// option looks for it) and the wool; the ground floor's foil (a price per m2, in the floor kind's insulation place), the
    /// insulated floor and the activity of fitting the foil; the dwelling's option groups (all registered options) and those of
    /// a pitched roof of its own, per group its solutions and costs; the cavity wall and ground floor options executed, the
    /// facades' walls and the ground floor before and after.
    /// </summary>
    public static class OptiesIsolatie
    {
        static readonly Guid nageisoleerd = new Guid("5b1c6a10-8f0e-4d52-9a49-2c0a8e6f7d31");

        public static void Run(string[] args)
        {
            string map = Path.GetFullPath(args[0]);
            var (project, magazijn) = Woning.Start();
            DhDbObject Nieuw(DhDbKlasseEnum klasse, string naam, Guid id)
            {
                DhDbObject o = DhModel.MaakObject(klasse);
                o.ObjectId = id;
                o.NaamTaalRegel = "";
                o.Naam = naam;
                magazijn.Objecten.Add(o);
                return o;
            }
            // a building object of the store without its part objects, with a kind of its own holding the values
            DhBouwObject Object(DhDbKlasseEnum klasse, string naam, Guid id, params (Guid, object)[] waarden)
            {
                var o = (DhBouwObject)(magazijn[id] ?? Nieuw(klasse, naam, id));
                foreach (DhItem i in o.GeefDeelObjectItems()) i.Waarde = new DhRelatie();
                if (waarden.Length == 0) return o;
                DhDbObject soort = Nieuw(AldeRenDictionary.ObjectType(klasse).SoortDotVoorEigZoeken, naam, Guid.NewGuid());
                foreach (var (eigenschap, waarde) in waarden)
                {
                    DhItem d = magazijn.Objecten.Cast<DhDbObject>().Select(b => b.Items[eigenschap]).First(b => b != null);
                    d = d.MaakAfhankelijkItem(d);
                    soort.Items.Add(d);
                    d.Waarde = waarde;
                }
                o.VoegDeelObjectToe((DhDeelObject)soort);
                // (a new object's part list starts as a copy of its class's, which holds the store's kinds)
                foreach (DhItem i in o.GeefDeelObjectItems()) { var r = new DhRelatie(); r.Add(soort.ObjectId); i.Waarde = r; }
                return o;
            }
            DhItemOpbouw Plaats(Guid item, Guid deel) { var r = new DhRelatie(); r.Add(deel); var p = (DhItemOpbouw)magazijn[BDSO.Buitenwand].Items[item]; p.Waarde = r; return p; }
            Plaats(StructureItem.BuildingPartAirCavity, Object(DhDbKlasseEnum.OD, "luchtspouw", Guid.NewGuid(), (Property.PartThickness, 50.0)).ObjectId);
            Plaats(StructureItem.BuildingPartInsulation, Object(DhDbKlasseEnum.OD, "minerale wol", Guid.NewGuid(), (Property.PartSellingPrice, 12.5), (Property.PartUnit, "m2")).ObjectId);
            var akt = Object(DhDbKlasseEnum.AKT, "spouw vullen", AKT.InsulatingTheCavityComplete, (Property.ActivityPrice, 9.0), (Property.ActivityUnit, "m2"), (Property.ActivityJobDescription, "spouw vullen met korrels"));
            akt.VoegDeelObjectToe((DhDeelObject)Nieuw(DhDbKlasseEnum.AKTKM, "per m2", Guid.NewGuid()));
            var muur = Object(DhDbKlasseEnum.BD, "spouwmuur nageïsoleerd", nageisoleerd);
            foreach (Guid d in Delen) muur.VoegDeelObjectToe((DhDeelObject)magazijn[d]);
            // the ground floor: its build-up named as the option reads it, foil with a price in its insulation place, the insulated floor, the activity
            magazijn[BDOPB.OngeïsoleerdeVrijdragendeVloerMetKruipruimte].Naam = "ongeïsoleerde vrijdragende vloer";
            magazijn[BDOPB.GeïsoleerdeVrijdragendeVloer].Naam = "geïsoleerde vrijdragende vloer";
            magazijn[ODSO.Isolatiefolie].Items[Property.PartSellingPrice].Waarde = 4.5;
            magazijn[ODSO.Isolatiefolie].Items[Property.PartUnit].Waarde = "m2";
            kopieen = new[] { Object(DhDbKlasseEnum.BD, "begane grondvloer geïsoleerd", Guid.NewGuid()), Object(DhDbKlasseEnum.OD, "isolatiefolie", Guid.NewGuid()) };
            foreach (Guid d in GeisoleerdeVloer) kopieen[0].VoegDeelObjectToe((DhDeelObject)magazijn[d]);
            foreach (Guid d in Folie) kopieen[1].VoegDeelObjectToe((DhDeelObject)magazijn[d]);
            { var r = new DhRelatie(); r.Add(kopieen[1].ObjectId); magazijn[BDSO.BeganeGrondvloer].Items[StructureItem.BuildingPartInsulation].Waarde = r; }
            akt = Object(DhDbKlasseEnum.AKT, "folie aanbrengen", AKT.VloerisolatieAanbrengenThermokussensCompleet, (Property.ActivityPrice, 6.0), (Property.ActivityUnit, "m2"), (Property.ActivityJobDescription, "folie onder de vloer nieten"));
            akt.VoegDeelObjectToe((DhDeelObject)Nieuw(DhDbKlasseEnum.AKTKM, "per m2", Guid.NewGuid()));
            // the pitched roof, named as the roof options read it, with a roof construction (the inside option asks for one)
            magazijn[BD.CylebexOngeisoleerdDak].Naam = "ongeïsoleerd dak";
            { var r = new DhRelatie(); r.Add(Object(DhDbKlasseEnum.OD, "houten kap", Guid.NewGuid()).ObjectId); magazijn[BDSO.HellendDak].Items[StructureItem.BuildingPartRoofConstruction].Waarde = r; }
            DhInstantie woning = new DhGebouwModel.Grid.GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { })
                .CreateDwellingFromRooflines(DhGebouwModel.Grid.InstanceDefaults.HardcodedDefaults, project, magazijn, Woninggrid.Daken(args[1]));
            if (woning == null) { Console.WriteLine("geen woning"); return; }
            Console.WriteLine("muren voor: " + Muren(woning) + "; vloer voor: " + Vloer(woning));
            // a pitched roof of its own: the dwelling's roof faces are building part groups (Dakvlak) without a roof building part
            DhInstantie dak = DhInstanceCreator.InstantiateRoofBuildingPart(project, magazijn);
            onderdelen = magazijn[BDSO.Buitenwand].Items.OfType<DhItemOpbouw>().Where(i => i.Waarde is DhRelatie r && r.Count > 0).Select(i => magazijn[((DhRelatie)i.Waarde)[0]]).Distinct().ToArray();
            DhGebouwModel.DhInstantiesModel.MaakInstantieEvent -= CYMELIA.DhInstantieManagerMaakInstantieCallback.MaakInstatieProcedure;
            Cymelia.MaakCatalogus(Path.Combine(map, "catalogus"), new string[0], Catalogus);
            CYMELIA.Zoektocht.Initieer(Path.Combine(map, "catalogus"), DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            CYMELIA.ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD", "OD" });
            DhOptionsLibrary.DhDll.Opstarten();
            CYMELIA.DataExtractor.Initieer(CYMELIA.Zoektocht.Model);
            var systeem = new DhOptionsSystem();
            systeem.AddInstanceTree(new DhOptionsRegister(), woning, magazijn, project, SolutionTypes.NewStatus);
            systeem.AddInstanceTree(new DhOptionsRegister(), dak, magazijn, project, SolutionTypes.NewStatus);
            foreach (var groep in systeem.OptionGroups)
            {
                Console.Write(groep.OptionDefinition.Name + ": " + groep.Instances.Count + " instantie(s)");
                try
                {
                    var oplossingen = groep.OptionDefinition.GetSolutionCandidates(groep, SolutionTypes.NewStatus);
                    groep.OptionDefinition.SolutionInstance = oplossingen.FirstOrDefault();
                    DhOptionCost kosten = groep.OptionDefinition.CalculateCosts(groep);
                    Console.Write(", " + oplossingen.Count + " oplossing(en); kosten " + kosten.Name + " " + kosten.TotalCosts.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " ("
                        + string.Join("; ", kosten.Activities.Select(a => a.Explanation + ": " + string.Join(", ", a.Lines.Select(l => l.CostType + " " + l.Quantity.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + l.Unit + " x " + l.PricePerQuantity)))) + ")");
                    Console.WriteLine();
                }
                catch (Exception e) { Console.WriteLine(": " + e.GetType().Name + " " + e.Message); }
            }
            // the cavity wall filling, executed (it replaces the walls that the other facade groups hold too)
            systeem.OptionGroups.First(g => g.OptionDefinition is DhOptionsLibrary.Facade.DhOptionInsulationWall).Execute();
            Console.WriteLine("muren na: " + Muren(woning));
            systeem.OptionGroups.First(g => g.OptionDefinition is DhOptionsLibrary.Floor.DhOptionInsulationGroundFloorBottom).Execute();
            Console.WriteLine("vloer na: " + Vloer(woning));
            CYMELIA.Zoektocht.Sluit();
        }

        /// <summary>The part objects of the post-insulated cavity wall: 072's facade wall's, with the post-insulated build-up.</summary>
        static readonly Guid[] Delen = { BDSO.Buitenwand, BDOPB.NageïsoleerdeSpouwmuur, BDPAT.LagenStapelen, BDMS.Kalkzandsteen, BDKM.EmptyOngeisoleerdeSpouwmuur };

        static string Muren(DhInstantie woning) => string.Join(", ", DhGebouwModel.Grid.InstanceTree.GetSubInstances(woning, StructureItem.BuildingFacades).SelectMany(g => DhGebouwModel.Grid.InstanceTree.GetSubInstances(g, StructureItem.ConstructionFillings)).Select(m => m.Naam));

        static readonly Guid[] GeisoleerdeVloer = { BDSO.BeganeGrondvloer, BDOPB.GeïsoleerdeVrijdragendeVloer, BDPAT.LagenStapelen, BDMS.Empty, BDKM.SysteemvloerVrijdragendeVloerMetkruipruimte };
        static readonly Guid[] Folie = { ODSO.Isolatiefolie, ODOPB.Geisoleerd, ODPAT.Thermokussens, ODMS.Empty, ODKM.Empty };

        static string Vloer(DhInstantie woning)
        {
            var ids = new System.Collections.Generic.HashSet<Guid>();
            woning.VerzamelInstantieIDs(ids, woning.Model, null);
            return string.Join(", ", ids.Select(i => woning.Model[i] as DhInstantie).Where(i => i != null && i.GeefDeelObjectIds().Contains(BDSO.BeganeGrondvloer)).Select(i => i.Naam));
        }

        static DhDbObject[] onderdelen;
        static DhBouwObject[] kopieen;

        /// <summary>The search's catalogue: the post-insulated cavity wall and the parts of an outer wall under the store's ids (the build-up named as the option looks for it).</summary>
        static void Catalogus(Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw)
        {
            var bo = (DhBouwObject)nieuw(DhDbKlasseEnum.BD, "spouwmuur nageïsoleerd", nageisoleerd);
            foreach (var (klasse, id) in new[] { DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDKM }.Zip(Delen, (k, d) => (k, d)))
                bo.VoegDeelObjectToe((DhDeelObject)nieuw(klasse, klasse == DhDbKlasseEnum.BDOPB ? "nageïsoleerde spouwmuur" : klasse.ToString(), id));
            foreach (DhDbObject deel in onderdelen)
            {
                bo = (DhBouwObject)nieuw(DhDbKlasseEnum.OD, deel.Naam, deel.ObjectId);
                foreach (var klasse in new[] { DhDbKlasseEnum.ODSO, DhDbKlasseEnum.ODOPB, DhDbKlasseEnum.ODPA, DhDbKlasseEnum.ODMS, DhDbKlasseEnum.ODKM })
                    bo.VoegDeelObjectToe((DhDeelObject)nieuw(klasse, klasse.ToString(), Guid.Empty));
            }
            // the pitched roof's kind, without an insulated roof: the roof options' solutions read classes (OSO, LO, ProfileOrComposite, Accessory) no dictionary class is known for
            nieuw(DhDbKlasseEnum.BDSO, "HellendDak", BDSO.HellendDak);
            // the insulated floor and the foil, with the store's parts
            OptiesWizard.Init(nieuw);
            foreach (var (k, delen) in new[] { (kopieen[0], GeisoleerdeVloer), (kopieen[1], Folie) })
            {
                bo = (DhBouwObject)nieuw(k.Klasse, k.Naam, k.ObjectId);
                foreach (DhDbObject d in delen.Select(d => k.Model[d])) bo.VoegDeelObjectToe((DhDeelObject)(bo.Model.Objecten.Cast<DhDbObject>().FirstOrDefault(o => o.ObjectId == d.ObjectId) ?? OptiesWizard.Do(d.Klasse, d.Naam, d.ObjectId)));
            }
            // the floor kind's insulation place, holding the foil, where the search finds it
            var plaats = (DhItemOpbouw)OptiesWizard.Item(new DhItemOpbouw(StructureItem.BuildingPartInsulation) { Naam = "BuildingPartInsulation" }, DhDbKlasseEnum.BDSO,
                bo.Model.Objecten.Cast<DhDbObject>().First(o => o.ObjectId == BDSO.BeganeGrondvloer), new DhRelatie());
            plaats.Relatie.Add(bo.ObjectId);
            plaats.VoegDefaultToe(bo.ObjectId);
        }
    }
}
