using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CylaZo.Analyse;
using CylaZo.BlokDefinitie;
using CylaZo.Serializatie;
using DhObject;
using DorviNo;
using Instantie = CylaZo.WoningInstantie.WoningInstantie;
using Definitie = CylaZo.BlokDefinitie.Woning;

namespace Examples
{
    /// <summary>
    /// 073: a dwelling definition of parts with options (a dormer needs a pitched roof) is written as YAML, read back and
    /// configured as one house. Examples.exe CylaZoWoning [file.yaml]; Examples.exe CylaZoWoning uittrekstaat MAP (below)
    /// </summary>
    public static class CylaZoWoning
    {
        public static void Run(string[] args)
        {
            if (args.Length > 1 && args[0] == "uittrekstaat") { Uittrekstaat(Path.GetFullPath(args[1])); return; }
            if (args.Length > 1 && args[0] == "grid") { Grid(Path.GetFullPath(args[1])); return; }
            if (args.Length > 0 && args[0] == "verliesoppervlak") { Verliesoppervlak(args.Contains("fout")); return; }
            var definitie = new Definitie();
            var dak = Deel(definitie, 1, "Dak", "", "Plat", "Schuin");
            var dakkapel = Deel(definitie, 2, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed");
            dakkapel.Opties[1].Vereist = "[Dak] = \"Schuin\"";
            definitie.Gebouwbrokken.Add(dak);
            definitie.Gebouwbrokken.Add(dakkapel);

            var pad = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "woning073.yaml");
            File.WriteAllText(pad, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            var gelezen = DhYamlDeserializer.Deserialize<Definitie>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, File.ReadAllText(pad));
            gelezen.Sanitize(pad, BtwOverrides.Tarief2019, false);
            Console.WriteLine($"YAML {pad}: {new FileInfo(pad).Length} bytes, parts read: {string.Join(", ", gelezen.AlleGebouwdelen.Select(d => d.Naam + " (" + string.Join("/", d.Opties.Select(o => o.Naam)) + ")"))}");

            var woning = new Instantie(1, gelezen);
            Action toon = () => Console.WriteLine("  " + string.Join(", ", woning.ActieveGebouwdelen.Select(d => d.Naam + "=" + woning.GeefActieveOptie(d)?.Naam))
                + "; wide dormer allowed: " + woning.IsToegestaan(((Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel")).Opties[1]));
            Console.WriteLine("Defaults:"); woning.MaakDefaultsActief(); toon();
            var leesDak = (Gebouwdeel)gelezen.GeefGebouwbrok("Dak");
            woning.ZetActieveOptie(leesDak, leesDak.Opties[1]);
            Console.WriteLine("Pitched roof:"); toon();
            var leesKapel = (Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel");
            woning.ZetActieveOptie(leesKapel, leesKapel.Opties[1]);
            Console.WriteLine("Wide dormer:"); toon();
            woning.ZetActieveOptie(leesDak, leesDak.Opties[0]);
            Console.WriteLine("Flat roof again:"); toon();
            Console.WriteLine("Expression with a slip: " + woning.Eval("[Dak] = = \"Plat\"").Or(f => "error: " + f, w => "value " + w));
            var boom = new CylaZo.WoningInstantie.ExpressionTreeEvaluator(woning.DependencyGraphWrapper);
            Console.WriteLine("Expression tree:\n" + CylaZo.WoningInstantie.ExpressionTreeFormatter.ToText(boom.EvalTree("[Dak] = \"Plat\" Or Len([Dakkapel]) > 3", null, null, false)));
            Console.WriteLine("Tree of a slip: " + (boom.EvalTree("[Dak] = = 1", null, null, false)?.Expression ?? "null"));
        }

        /// <summary>
        /// Examples.exe CylaZoWoning uittrekstaat MAP: a data project in MAP (the block definition as YAML, each option's geometry as
        /// a .dhg in MAP/CAD, the NL-SfB table) with a facade with an opening, a roof and a dormer, configured (pitched roof, wide
        /// dormer); a session evaluates it to 3D geometry and its bill of quantities (Uittrekstaat), made into its BIM and
        /// exported to Excel in MAP; the building model the BIM step asks for, with rooms, as the HTML debug page in MAP.
        /// </summary>
        static void Uittrekstaat(string map)
        {
            // the bill of quantities cuts the openings out of the faces in a building model on the search's catalogue
            Cymelia.MaakCatalogus(Path.Combine(map, "catalogus"), new[] { "wand:buitenwand" }, Ruimtes);
            CYMELIA.Zoektocht.Initieer(Path.Combine(map, "catalogus"), DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            Common.Logging.LogManager.Adapter = new Common.Logging.Simple.ConsoleOutLoggerFactoryAdapter(Common.Logging.LogLevel.Warn, false, false, true, null);
            // the NL-SfB and material tables that describe the layers and codes in the bill of quantities
            DhAppDhInfoLos.DhLagenDbInfo.DatabasePad = Directory.CreateDirectory(Path.Combine(map, "Database")).FullName;
            new DhAppDhInfoLos.DhGrondstoffenDbInfo().ZetDatabasePad(DhAppDhInfoLos.DhLagenDbInfo.DatabasePad);
            File.WriteAllText(Path.Combine(map, "Database", "DhLagen.txt"), "nl-sfb\tomschrijving\tsolradex\t\n01\tGaten\t1\t\n21\tBuitenwanden\t2\t\n27\tDaken\t3\t\n");
            File.WriteAllText(Path.Combine(map, "Database", "DhGrondstoffen_Materialen.txt"), "doid\tdonaam\tdot\talfacode\tsteenachtig\n{M1}\tBaksteen\tD1\t7\tTRUE\n");
            string cad = Directory.CreateDirectory(Path.Combine(map, "CAD")).FullName;
            Dhg(cad, "gevel", new[] { "NLSfb 21.Standaard" }, 0, new[] { 0.0, 0, 5400, 0 }, new[] { 5400.0, 0, 5400, 9000 });
            Dhg(cad, "dak_plat", new[] { "NLSfb 27.Standaard" }, 2700, new[] { 0.0, 0, 5400, 0, 5400, 9000 });
            Dhg(cad, "dak_schuin", new[] { "NLSfb 27.StandaardSpecifiek" }, 2700, new[] { 0.0, 0, 5400, 0 }, new[] { 0.0, 9000, 5400, 9000 });
            // the slip: the dormer's cheek is drawn on a layer without an NL-SfB code, which the bill of quantities leaves out
            Dhg(cad, "dakkapel_breed", new[] { "NLSfb 27.Standaard", "Dakkapel" }, 4000, new[] { 1000.0, 4000, 3000, 4000 }, new[] { 1000.0, 4000, 1000, 5500 });

            var definitie = new Definitie();
            var gevel = Deel(definitie, 1, "Gevel", "", "Baksteen");
            gevel.Relatie = "gevel";
            var dak = Deel(definitie, 2, "Dak", "", "Plat", "Schuin");
            dak.Opties[0].RelatieOverride = "dak_plat";
            dak.Opties[1].RelatieOverride = "dak_schuin";
            var dakkapel = Deel(definitie, 3, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed");
            dakkapel.Opties[1].RelatieOverride = "dakkapel_breed";
            foreach (var deel in new[] { gevel, dak, dakkapel }) definitie.Gebouwbrokken.Add(deel);
            definitie.BouwlaagDefinities.Bouwlagen.Add(new Bouwlaag("Verdieping", 1, "2900", "2600", "200"));
            // the data project's block definition, as YAML, read back as the project is opened
            string yaml = Path.Combine(map, "woning.yaml");
            File.WriteAllText(yaml, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            definitie = DhYamlDeserializer.Deserialize<Definitie>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, File.ReadAllText(yaml));
            definitie.Sanitize(yaml, BtwOverrides.Tarief2019, false);
            var woning = new Instantie(1, definitie);
            woning.MaakDefaultsActief();
            dak = (Gebouwdeel)definitie.GeefGebouwbrok("Dak");
            dakkapel = (Gebouwdeel)definitie.GeefGebouwbrok("Dakkapel");
            woning.ZetActieveOptie(dak, dak.Opties[1]);
            woning.ZetActieveOptie(dakkapel, dakkapel.Opties[1]);
            Console.WriteLine("configured: " + string.Join(", ", woning.ActieveGebouwdelen.Select(d => d.Naam + "=" + woning.GeefActieveOptie(d)?.Naam + " (" + woning.VulRelatieIn(woning.GeefActieveOptie(d), d) + ")")));

            // a session on the data project, with the bill of quantities' view besides the default ones
            var invalshoeken = CylaZo.Geometrie.GeometrieVersimpelaar.DefaultInvalshoeken;
            invalshoeken.Add(new Invalshoek(new InvalshoekDefinitie("3D Uittrekstaat", Enumerable.Repeat(true, DhGeometrie.DhGeSchaalSet.MaxAantal), new List<InvalshoekLaag>()), 1));
            var manager = new CylaZo.Sessie.SessieManager(map, invalshoeken);
            var sessie = new CylaZo.Sessie.Sessie(woning, manager);
            foreach (var deel in sessie.BepaalWoningGeometrie3D(invalshoeken[1].Naam).Deelmodellen3D)
            {
                var solids = deel.Model.OfType<DhGeometrie.DhGeMassiefElement>().ToList();
                Console.WriteLine($"3D {deel.GebouwdeelNaam}: {solids.Count} solids, {solids.Sum(m => (m.Vorm as DhGeometrie.DhGePrimitivesCollection)?.OfType<DhGeometrie.DhGeExtrudedPolygon>().Sum(p => p.Profiel.Oppervlakte() * p.ExtrusionLength) ?? 0) / 1e9:0.00} m3 extruded");
            }
            var rapport = sessie.Uittrekstaat.BepaalUittrekstaat();
            Console.WriteLine($"bill of quantities: {rapport.Items.Count} items");
            var bim = CylaZo.Analyse.Uittrekstaat.MaakBIM(rapport, woning, sessie, manager);
            Console.WriteLine($"BIM: {bim.Nodes.Count()} nodes");
            foreach (var node in bim.Nodes.Where(n => n.Type.StartsWith("Plaatsing")))
                Console.WriteLine($"  {node["GebouwdeelNaam"]}: {node["CadCode"]}, layer {node["Laag"]}, length {node["Lengte"]} m, area {node["Oppervlakte"] ?? "-"} m2");
            string xlsx = Path.Combine(map, "uittrekstaat.xlsx");
            ExcelUittrekstaatExporter.ExporteerExcelUittrekstaat(bim.Nodes.Where(n => n.Type.StartsWith("Plaatsing")).ToList(), xlsx, ExcelUittrekstaatExporter.LaadExcelUittrekstaatOpties(map));
            Console.WriteLine($"Excel: {xlsx}, {new FileInfo(xlsx).Length} bytes");

            // the building model that the BIM step asks for (the merged partial models of the parts; this house has none), its
            // debug page (the HTML export) first without a building, then with the building and a room per part of the plan on
            // two storeys, with its areas and outline as the snuffler sets them for a room of 2600 high
            var gm = MaakGebouwModel.Instantie.MaakGebouwModelFunctie(map, definitie.SubMap, null, new List<KeyValuePair<string, string>>(), new CylaZo.Performance.DummyStopwatchService(), () => false, out string _);
            string html = Path.Combine(map, "gebouwmodel.html");
            GebouwModelDebugger.DebugGebouwModel(gm, html, woning);
            Console.WriteLine("HTML without a building: " + File.Exists(html));
            Guid gebouw = gm.VoegRuimtegroepToe(mIds[DhDbKlasseEnum.RUG], mIds[DhDbKlasseEnum.RUGSO], mIds[DhDbKlasseEnum.RUGST], mIds[DhDbKlasseEnum.RUGOPB], mIds[DhDbKlasseEnum.RUGKM]);
            foreach (var (naam, y0, y1, z) in new[] { ("Woonkamer", 0, 5000, 0), ("Keuken", 5000, 9000, 0), ("Zolder", 0, 9000, 2900) })
            {
                Guid ruimte = gm.VoegRuimteToe(mIds[DhDbKlasseEnum.RU], mIds[DhDbKlasseEnum.RUSO], mIds[DhDbKlasseEnum.RUST], mIds[DhDbKlasseEnum.RUOPB], mIds[DhDbKlasseEnum.RUKM]);
                gm.KoppelRuimte(ruimte, gebouw);
                gm.WijzigInstantieEigenschapWaarde(ruimte, "naam", naam);
                var vloer = new DhGeometrie.DhGeOppervlak(new DhGeometrie.DhGeBasisVlakPlat(), new DhGeometrie.DhGePolygoon(new[] { new DhGeometrie.DhGePunt(0, y0, 0), new DhGeometrie.DhGePunt(5400, y0, 0), new DhGeometrie.DhGePunt(5400, y1, 0), new DhGeometrie.DhGePunt(0, y1, 0) }));
                var extrusie = new DhGeometrie.DhGe3DExtrusie(vloer, new DhGeometrie.DhGePunt(), new DhGeometrie.DhGeLijnSegment(new DhGeometrie.DhGePunt(), new DhGeometrie.DhGePunt(0, 0, 2600)), DhGeometrie.DhGeRichting.XAs());
                extrusie.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, 0, z)));
                var ruimte3D = new DhGeometrie.DhGe3DElement();
                ruimte3D.Buitenkant.Oppervlakken.AddRange(extrusie.Buitenkant.Oppervlakken);
                gm.WijzigRuimteLokatie(ruimte, ruimte3D);
                foreach (var eigenschap in new[] { GalreLin.Property.RoomFloorArea, GalreLin.Property.RoomRentalPointsArea, GalreLin.Property.RoomBuildingRegulationArea })
                    gm.WijzigInstantieEigenschapWaarde(ruimte, eigenschap, vloer.Oppervlakte() / 1e6);
                AnalyseCommon.UpdateGeometrischeOppervlakte(gm, ruimte, GalreLin.Property.RoomBuildingRegulationArea, new[] { extrusie });
            }
            GebouwModelDebugger.DebugGebouwModel(gm, html, woning);
            Console.WriteLine($"HTML: {html}, {new FileInfo(html).Length} bytes");
            foreach (var regel in File.ReadLines(html).Where(r => r.Contains("<h1>") || r.Contains("<h2>") || r.Contains("m²") || r.Contains("<polygon") || r.Contains("<text")))
                Console.WriteLine("  " + regel.Trim());
        }

        /// <summary>
        /// Examples.exe CylaZoWoning verliesoppervlak [fout]: a storey of 2600 with three rooms (code 9..., name in text value $1),
        /// two across a wall of 300 and a third facing the second over part of a wall of 100; the heat-loss analysis widens them
        /// to meet halfway and lists each surface. "fout" adds a room code drawn as a line, which is no room.
        /// </summary>
        static void Verliesoppervlak(bool fout)
        {
            var geometrie = new DhGeometrie.DhGeGeometrie();
            var ruimte = new DhGeometrie.DhGe2DVlakvormigeDefinitie("9-BJ---5");
            ruimte.Add(new DhGeometrie.DhGe2DOffsetPlaatsing("", 0, 500, Guid.Empty, new DhGeometrie.DhGeSchaalSet(true)));
            geometrie.ModelDefinities.Add(ruimte);
            foreach (var (naam, x0, y0, x1, y1) in new[] { ("Woonkamer", 0, 50, 5400, 7950), ("Keuken", 5700, 2050, 11100, 9950), ("Berging", 3000, 10050, 8000, 13050) })
            {
                var vlak = new DhGeometrie.DhGeOppervlak(new DhGeometrie.DhGeBasisVlakPlat(), new DhGeometrie.DhGePolygoon(new[] {
                    new DhGeometrie.DhGePunt(x0, y0, 0), new DhGeometrie.DhGePunt(x1, y0, 0), new DhGeometrie.DhGePunt(x1, y1, 0), new DhGeometrie.DhGePunt(x0, y1, 0) }));
                var plaatsing = new DhGeometrie.DhGe2DVlakvormigePlaatsing(ruimte.Code, vlak, new DhGeometrie.DhGeSchaalSet(true)) { HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, 2600) };
                plaatsing.ZetTekstWaarde("$1", naam);
                geometrie.Model3D.Add(plaatsing);
            }
            if (fout)
                geometrie.Model3D.Add(new DhGeometrie.DhGe2DLijnvormigePlaatsing(ruimte.Code, new DhGeometrie.DhGePolylijn(new DhGeometrie.DhGePunt(0, 0, 0), new DhGeometrie.DhGePunt(1000, 0, 0)), new DhGeometrie.DhGeSchaalSet(true)));
            var oppervlakken = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometrie, null);
            Console.WriteLine($"{oppervlakken.Count} heat-loss surfaces:");
            foreach (var oppervlak in oppervlakken)
                Console.WriteLine($"  {oppervlak.Surface.BoundingBox.DebugInfo}  {oppervlak.Surface.Oppervlakte() / 1e6:0.00} m2, loss {oppervlak.IsVerlies}");
        }

        // A part's .dhg: one placement of a group whose definition holds walls of 300 (a shell code: 8 characters ending in 6)
        // on the given layers in turn and, in the facade, an opening "SOLRADEX--GAT" of 1000 x 1500 at 800.
        static void Dhg(string cad, string naam, string[] lagen, double hoogte, params double[][] muren)
        {
            var geometrie = new DhGeometrie.DhGeGeometrie();
            var muur = new DhGeometrie.DhGe2DLijnvormigeDefinitie("21MUUR06") { HeeftHoekoplossingen = true, Inkortbaar = true };
            muur.Add(new DhGeometrie.DhGe2DOffsetPlaatsing("", -150, 150, Guid.Empty, new DhGeometrie.DhGeSchaalSet(true)));
            var groep = new DhGeometrie.DhGe3DVormvasteDefinitie(naam.ToUpperInvariant());
            geometrie.ModelDefinities.Add(muur);
            geometrie.ModelDefinities.Add(groep);
            foreach (var (m, n) in muren.Select((m, n) => (m, n)))
                groep.Add(new DhGeometrie.DhGe2DLijnvormigePlaatsing("21MUUR06", new DhGeometrie.DhGePolylijn(Enumerable.Range(0, m.Length / 2).Select(i => new DhGeometrie.DhGePunt(m[2 * i], m[2 * i + 1], hoogte)).ToList()), new DhGeometrie.DhGeSchaalSet(true))
                    { HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, 2600), Laag = new DhGeometrie.DhGeLaag(lagen[n % lagen.Length]) });
            if (naam == "gevel")
            {
                var gat = new DhGeometrie.DhGe2DObleroParametrischeDefinitie("SOLRADEX--GAT") { HeeftHoekoplossingen = true };
                gat.Add(new DhGeometrie.DhGeControlePunt(new DhGeometrie.DhGePunt(1000, 0, 0), new DhGeometrie.DhGeSchaalSet(true)));
                geometrie.ModelDefinities.Add(gat);
                groep.Add(new DhGeometrie.DhGe2DObleroParametrischePlaatsing("SOLRADEX--GAT", new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(1000, 0, 0)),
                    new DhGeometrie.DhGePunten { new DhGeometrie.DhGePunt(2000, 0, 0) }, new DhGeometrie.DhGeSchaalSet(true)) { HoogteInfo = new DhGeometrie.DhGeHoogteInfo(800, 1500), Laag = new DhGeometrie.DhGeLaag("NLSfb 01.Standaard") });
            }
            geometrie.Model3D.Add(new DhGeometrie.DhGe3DVormvastePlaatsing(groep.Code, new DhGeometrie.DhGeTransformatie(), new DhGeometrie.DhGeSchaalSet(true)));
            geometrie.Write(Path.Combine(cad, naam + ".dhg"));
        }

        /// <summary>
        /// Examples.exe CylaZoWoning grid MAP: a grid of 2 x 1 x 1 cells made into a building model by GridBuildingModel, with 003's example
        /// catalogue in MAP; its instances, or where it stops.
        /// </summary>
        static void Grid(string map)
        {
            Cymelia.MaakCatalogus(Path.Combine(map, "catalogus"), new[] { "Deur:Deuren" }, nieuw => { foreach (var naam in new[] { "gebouw", "woning" })
            {
                var gebouw = (DhBouwObject)nieuw(DhDbKlasseEnum.GEB, naam, Guid.Empty);
                foreach (var deel in new[] { DhDbKlasseEnum.GEBKM, DhDbKlasseEnum.GEBTYP, DhDbKlasseEnum.GEBFNC, DhDbKlasseEnum.GEBOPB })
                    gebouw.VoegDeelObjectToe((DhDeelObject)nieuw(deel, naam + " " + deel, Guid.Empty));
            } });
            CYMELIA.Zoektocht.Initieer(Path.Combine(map, "catalogus"), DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            DhStramien.DhDll.Opstarten();
            var grid = new DhStramien.DhStramienObject { Naam = "Raster", NX = 3, NY = 2, NZ = 2 };
            grid.BerekenMaten(null);
            try { Console.WriteLine("building model: " + Cymelia.Instanties(CylaZo.Grid.GridBuildingModel.CreateBuildingModel(grid))); }
            catch (Exception e) { for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + ": " + x.Message + " (" + x.TargetSite?.DeclaringType?.Name + "." + x.TargetSite?.Name + ")"); }
            CYMELIA.Zoektocht.Sluit();
        }

        static readonly Dictionary<DhDbKlasseEnum, Guid> mIds = new Dictionary<DhDbKlasseEnum, Guid>();

        // The catalogue's building (a room group of the building kind, named "woning") and room, each with its parts; the room
        // kind carries the properties that a room takes: its name and its three areas.
        static void Ruimtes(Func<DhDbKlasseEnum, string, Guid, DhDbObject> nieuw)
        {
            DhBouwObject bo = null;
            DhDbObject soort = null;
            foreach (var (klasse, naam, id) in new[] { (DhDbKlasseEnum.RUG, "woning", Guid.Empty), (DhDbKlasseEnum.RUGSO, "gebouw", global::Regelgeving.DeelObjectIds.GebouwType),
                (DhDbKlasseEnum.RUGST, "woning", Guid.Empty), (DhDbKlasseEnum.RUGOPB, "", Guid.Empty), (DhDbKlasseEnum.RUGKM, "standaard", Guid.Empty), (DhDbKlasseEnum.RU, "ruimte", Guid.Empty),
                (DhDbKlasseEnum.RUSO, "verblijfsruimte", Guid.Empty), (DhDbKlasseEnum.RUST, "verblijfsruimte", Guid.Empty), (DhDbKlasseEnum.RUOPB, "", Guid.Empty), (DhDbKlasseEnum.RUKM, "standaard", Guid.Empty) })
            {
                var o = nieuw(klasse, naam, id);
                mIds[klasse] = o.ObjectId;
                if (o is DhDeelObject deel) bo.VoegDeelObjectToe(deel); else bo = (DhBouwObject)o;
                if (klasse == DhDbKlasseEnum.RUSO) soort = o;
            }
            foreach (var (id, naam, type) in new[] { (Guid.NewGuid(), "naam", LorsaLin.eItemWaardeType.DhString), (GalreLin.Property.RoomFloorArea, "vloeroppervlakte", LorsaLin.eItemWaardeType.DhDouble),
                (GalreLin.Property.RoomRentalPointsArea, "huurpunten oppervlakte", LorsaLin.eItemWaardeType.DhDouble), (GalreLin.Property.RoomBuildingRegulationArea, "bouwbesluit oppervlakte", LorsaLin.eItemWaardeType.DhDouble) })
            {
                var eigenschap = new DhItemEigenschap(id) { Naam = naam, WaardeType = type };
                soort.Model.GeefItemContainer(DhDbKlasseEnum.RUSO).Items.Add(eigenschap);
                eigenschap.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                var item = eigenschap.MaakAfhankelijkItem(eigenschap);
                soort.Items.Add(item);
                item.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
        }

        internal static Gebouwdeel Deel(Definitie definitie, int id, string naam, string vereist, params string[] opties)
        {
            var deel = new Gebouwdeel { Id = id, Naam = naam, Vereist = vereist };
            for (int i = 0; i < opties.Length; i++)
            {
                var optie = new GebouwdeelOptie { Id = i + 1, Naam = opties[i], Parent = deel };
                optie.StatusPerTypologie.Add(definitie.Typologieen[0], new TypologieStatus { IsToegestaan = true, IsDefault = i == 0 });
                deel.Opties.Add(optie);
            }
            return deel;
        }
    }

    /// <summary>
    /// 073's git data projects: Examples.exe CylaZoProject [MAP]. The central archive MAP/server holds a TEMPLATE (a bare git
    /// repository with the block definition as YAML in Data/); a new project is made from it and cloned to MAP/lokaal, the
    /// definition is changed and committed (status, history, push); a second copy in MAP/lokaal2 changes it too and pushes first,
    /// so the merge conflicts until the conflict is resolved with "my version".
    /// </summary>
    public static class CylaZoProject
    {
        public static void Run(string[] args)
        {
            var map = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "cylazoproject-" + Guid.NewGuid().ToString("N")));
            var definitie = new Definitie();
            definitie.Gebouwbrokken.Add(CylaZoWoning.Deel(definitie, 1, "Dak", "", "Plat", "Schuin"));
            MaakTemplate(Path.Combine(map, "server", CylaZo.DataProject.Project.TemplateFolder), WoningYamlSerializer.SerializeWoningDefinitie(definitie));

            var beheer = new CylaZo.DataProject.ProjectManager();
            beheer.ZetDatamap(Path.Combine(map, "lokaal"), Path.Combine(map, "server"), true);
            Console.WriteLine("New project: " + (beheer.MaakNieuwProject("Woning1", "w1", "") ?? "ok"));
            var project = beheer.Projecten.Single();
            project.Logger = s => Console.WriteLine("  git: " + s);
            Toon(project);

            var yaml = Path.Combine(project.LokaleRepositoryFolder, "Data", "woning.yaml");
            definitie.Gebouwbrokken.Add(CylaZoWoning.Deel(definitie, 2, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed"));
            File.WriteAllText(yaml, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            File.WriteAllText(Path.Combine(project.LokaleRepositoryFolder, "Data", "notities.txt"), "dakkapel erbij");
            project.UpdateGit();
            Toon(project);
            foreach (var b in project.GewijzigdeProjectBestanden) b.Doorvoeren = true;
            project.Commit("Dakkapel toegevoegd");
            project.PushRepository();
            Toon(project);

            // a colleague's copy changes the same file and sends it first
            var beheer2 = new CylaZo.DataProject.ProjectManager();
            beheer2.ZetDatamap(Path.Combine(map, "lokaal2"), Path.Combine(map, "server"), true);
            var collega = beheer2.Projecten.Single();
            Console.WriteLine("Colleague connects: " + (collega.Koppel(beheer2, false) ?? "ok") + ", short name " + collega.KorteNaam);
            File.AppendAllText(Path.Combine(collega.LokaleRepositoryFolder, "Data", "woning.yaml"), "# collega\n");
            collega.UpdateGit();
            collega.GewijzigdeProjectBestanden.Single().Doorvoeren = true;
            collega.Commit("Opmerking collega");
            collega.PushRepository();

            File.AppendAllText(yaml, "# eigen opmerking\n");
            project.UpdateGit();
            project.GewijzigdeProjectBestanden.Single().Doorvoeren = true;
            project.Commit("Eigen opmerking");
            project.Fetch();
            Toon(project);
            project.MergeRemote();
            Console.WriteLine("Conflicts: " + string.Join(", ", project.MergeConflicten.Select(c => c.Bestandsnaam)));
            Toon(project);
            project.MergeConflicten.Single().MergeOplossingOnzeVersie = true;
            project.MergeRemote();
            project.PushRepository();
            Console.WriteLine("Conflicts after choosing my version: " + project.MergeConflicten.Count);
            Toon(project);
            var laatste = project.CommitBerichten.First().ID;
            Console.WriteLine($"Version of the last commit: {project.MaakVersieNummer(laatste, "1")}, again: {project.MaakVersieNummer(laatste, "1")}, its commit: {project.GeefCommitVanVersie("1.0.0").Substring(0, 7)}; short name on the server: {project.GeefKorteNaam()}");
            var doel = Directory.CreateDirectory(Path.Combine(map, "archief")).FullName;
            project.MaakArchief(laatste, doel, "Data");
            project.MaakArchief(laatste, doel, "Data", true);
            Console.WriteLine("Archives of Data: " + string.Join(", ", Directory.GetFiles(doel, "*", SearchOption.AllDirectories).Select(f => f.Substring(doel.Length + 1))));
        }

        private static void Toon(CylaZo.DataProject.Project project)
        {
            Console.WriteLine($"[{project.Naam}] status '{project.ProjectStatus}', send {project.KanVersturen}, fetch {project.KanOphalen}, merge {project.MoetMergen}; changed: "
                + string.Join(", ", project.GewijzigdeProjectBestanden.Select(b => b.Bestandsnaam + " " + b.Status)));
            foreach (var c in project.CommitBerichten) Console.WriteLine($"  {c.ID.Substring(0, 7)} {c.Auteur}: {c.Bericht.Trim()}");
        }

        /// <summary>The central archive's project template: a bare repository on master with Data/woning.yaml and a Website folder.</summary>
        internal static void MaakTemplate(string pad, string yaml)
        {
            LibGit2Sharp.Repository.Init(pad, true);
            using (var repo = new LibGit2Sharp.Repository(pad))
            {
                var boom = new LibGit2Sharp.TreeDefinition();
                foreach (var (naam, tekst) in new[] { ("Data/woning.yaml", yaml), ("Website/index.html", "<html></html>") })
                    boom.Add(naam, repo.ObjectDatabase.CreateBlob(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(tekst))), LibGit2Sharp.Mode.NonExecutableFile);
                var wie = new LibGit2Sharp.Signature("beheer", "beheer@example.org", DateTimeOffset.Now);
                var commit = repo.ObjectDatabase.CreateCommit(wie, wie, "Template", repo.ObjectDatabase.CreateTree(boom), new LibGit2Sharp.Commit[0], true);
                repo.Refs.Add("refs/heads/master", commit.Id);
                repo.Refs.UpdateTarget("HEAD", "refs/heads/master");
            }
        }
    }
}
