/*
 * Tests the house definition model: building parts with options and text requirements, a YAML
 * round trip, instances whose active parts follow those requirements, the expression tree,
 * building layers and several geometry steps. The Deel helper builds each part so that its options
 * are allowed for the definition's first typology, with the first option as the default. Most
 * tests work on a definition built in memory. Some write scratch YAML to the temp folder. Two run
 * the CylaZoWoning example and check its printed output and files. One test opens a catalogue
 * search and closes that search, the controller, the extractor and the building-model library
 * again in finally.
 */
using System.IO;
using System.Linq;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Serializatie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Instantie = CylaZo.WoningInstantie.WoningInstantie;

namespace Dh.Tests.CylaZo
{
    [TestClass]
    public class CylaZoTests
    {
        /// <summary>
        /// Numbers the options from 1 in order. Each option is marked allowed for Typologieen[0] of
        /// the given definition, and only the first is default, so a part built with "Plat",
        /// "Schuin" defaults to Plat (id 1).
        /// </summary>
        private static Gebouwdeel Deel(Woning definitie, int id, string naam, string vereist, params string[] opties)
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

        [TestMethod]
        public void DefinitieUitYamlGeconfigureerd_KeuzeVolgtVereiste()
        {
            var definitie = new Woning();
            definitie.Gebouwbrokken.Add(Deel(definitie, 1, "Dak", "", "Plat", "Schuin"));
            // Dakkapel is present only while Dak has Schuin chosen.
            definitie.Gebouwbrokken.Add(Deel(definitie, 2, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed"));
            var pad = Path.Combine(Path.GetTempPath(), "cylazo-test.yaml");
            File.WriteAllText(pad, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            // The definition is read back from the file as written, so the options and requirement
            // must survive serialisation.
            var gelezen = DhYamlDeserializer.Deserialize<Woning>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, File.ReadAllText(pad));
            // Sanitize runs on the read definition with its file path before it is used.
            gelezen.Sanitize(pad, BtwOverrides.Tarief2019, false);
            var dak = (Gebouwdeel)gelezen.GeefGebouwbrok("Dak");
            var kapel = (Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel");
            CollectionAssert.AreEqual(new[] { "Geen", "Breed" }, kapel.Opties.Select(o => o.Naam).ToArray());

            var woning = new Instantie(1, gelezen);
            // With the defaults, Dak is Plat, so Dakkapel's requirement fails and only Dak is
            // active.
            woning.MaakDefaultsActief();
            CollectionAssert.AreEqual(new[] { "Dak" }, woning.ActieveGebouwdelen.Select(d => d.Naam).ToArray());
            // Dak must be Schuin first; only then does Dakkapel become active and take Breed.
            woning.ZetActieveOptie(dak, dak.Opties[1]);
            woning.ZetActieveOptie(kapel, kapel.Opties[1]);
            Assert.AreEqual("Breed", woning.GeefActieveOptie(kapel).Naam);
            // Going back to Plat drops Dakkapel from the active parts again.
            woning.ZetActieveOptie(dak, dak.Opties[0]);
            CollectionAssert.AreEqual(new[] { "Dak" }, woning.ActieveGebouwdelen.Select(d => d.Naam).ToArray());
            // A doubled "=" fails to parse. Or maps the failure to its message and any success to
            // "value", so the assertion sees "Parsen mislukt".
            Assert.AreEqual("Parsen mislukt", woning.Eval("[Dak] = = \"Plat\"").Or(f => f, w => "value"));
        }

        [TestMethod]
        public void VereisteMetGetalAlsUitkomst_IsNietToegestaanZonderFout()
        {
            var definitie = new Woning();
            var breedte = Deel(definitie, 1, "Breedte", "", "4", "5");
            // The requirement "1" evaluates to a number, not a truth value.
            breedte.Opties[1].Vereist = "1";
            definitie.Gebouwbrokken.Add(breedte);
            // Or turns a failure into true, so the assertion only passes when the check succeeds
            // and returns false.
            Assert.IsFalse(definitie.IsToegestaan(breedte.Opties[1]).Or(_ => true, b => b));
        }

        [TestMethod]
        public void BatchUpdate_SlaatOnbekendGebouwdeelOver()
        {
            var definitie = new Woning();
            var dak = Deel(definitie, 1, "Dak", "", "Plat", "Schuin");
            definitie.Gebouwbrokken.Add(dak);
            definitie.Sanitize(Path.Combine(Path.GetTempPath(), "cylazo-batch.yaml"), BtwOverrides.Tarief2019);
            var woning = new Instantie(1, definitie);
            // Id 1 is applied and the unknown id 99 is passed over without stopping the batch.
            woning.BatchUpdate(new System.Collections.Generic.Dictionary<int, string> { { 1, "Schuin" }, { 99, "Plat" } });
            Assert.AreEqual("Schuin", woning.GeefActieveOptie(dak).Naam);
        }

        [TestMethod]
        public void MeespiegelenVanStandaard_GeldtVoorAlleTypologieen()
        {
            var standaard = new Typologie("Standaard");
            var hoek = new Typologie("Hoekwoning");
            var gevel = new Gebouwdeel { Id = 1, Naam = "Gevel" };
            gevel.MeespiegelenPerTypologie.Add(standaard, false);
            gevel.MeespiegelenPerTypologie.Add(hoek, false);
            // Changing only the Standaard entry must also make the Hoekwoning entry read true.
            gevel.MeespiegelenPerTypologie[standaard] = true;
            Assert.IsTrue(gevel.MeespiegelenPerTypologie[hoek]);
        }

        [TestMethod]
        public void PadDependencies_InAndereVolgordeBlijvenApart()
        {
            var afhankelijkheden = new System.Collections.Generic.HashSet<global::CylaZo.Dependencies.PadDependency>
            {
                new global::CylaZo.Dependencies.PadDependency(new System.Collections.Generic.List<string> { "Gevel", "Raam" }, Gebouwbrok.DependencyType.Vereist),
                new global::CylaZo.Dependencies.PadDependency(new System.Collections.Generic.List<string> { "Raam", "Gevel" }, Gebouwbrok.DependencyType.Vereist),
            };
            // Equality follows the order of the path, so the reversed pair counts as a second
            // entry.
            Assert.AreEqual(2, afhankelijkheden.Count);
        }

        [TestMethod]
        public void ExpressieBoom_ToontDeelwaardenZonderConstanten()
        {
            var definitie = new Woning();
            var dak = Deel(definitie, 1, "Dak", "", "Plat", "Schuin");
            definitie.Gebouwbrokken.Add(dak);
            definitie.Sanitize(Path.Combine(Path.GetTempPath(), "cylazo-boom.yaml"), BtwOverrides.Tarief2019);
            var woning = new Instantie(1, definitie);
            woning.ZetActieveOptie(dak, dak.Opties[1]);
            var boom = new global::CylaZo.WoningInstantie.ExpressionTreeEvaluator(woning.DependencyGraphWrapper);
            // Each child is indented four more spaces under its parent. Constants such as "Plat"
            // and 5 get no node of their own. LEN of "Schuin" is 6, which is above 5, so the OR is
            // True even though the comparison with Plat is False.
            Assert.AreEqual("[Dak] == \"Plat\" OR LEN([Dak]) > 5 => True\r\n    [Dak] == \"Plat\" => False\r\n        [Dak] => Schuin\r\n    LEN([Dak]) > 5 => True\r\n        LEN([Dak]) => 6\r\n            [Dak] => Schuin",
                global::CylaZo.WoningInstantie.ExpressionTreeFormatter.ToText(boom.EvalTree("[Dak] = \"Plat\" Or Len([Dak]) > 5", null, null, false)));
            // A malformed expression gives null instead of a tree.
            Assert.IsNull(boom.EvalTree("[Dak] = = 1", null, null, false));
        }

        [TestMethod]
        public void Bouwlagen_ToevoegenGeeftVolgendeVerdiepingEnNiveau()
        {
            var definitie = new Woning();
            // A definition with no parts is sanitized before an instance is made from it.
            definitie.Sanitize(Path.Combine(Path.GetTempPath(), "cylazo-bouwlagen.yaml"), BtwOverrides.Tarief2019);
            var lagen = new BouwlaagDefinities { Bouwlagen = new System.Collections.ObjectModel.ObservableCollection<Bouwlaag> { new Bouwlaag("00. Begane grond", 0, "0", "2600", "300") } };
            // Each layer added above takes the next number: 01. 1e verdieping, then 02. 2e
            // verdieping.
            lagen.VoegBouwlaagToeBoven();
            lagen.VoegBouwlaagToeBoven();
            var woning = new Instantie(1, definitie);
            // Adding below needs the instance. The first layer below is named "-1. Kelder" and the
            // next "-2. Niveau -2", and the list stays ordered from lowest to highest.
            lagen.VoegBouwlaagToeOnder(woning);
            lagen.VoegBouwlaagToeOnder(woning);
            CollectionAssert.AreEqual(new[] { "-2. Niveau -2", "-1. Kelder", "00. Begane grond", "01. 1e verdieping", "02. 2e verdieping" }, lagen.Bouwlagen.Select(l => l.Naam).ToArray());
        }

        [TestMethod]
        public void KapotteYaml_GeeftDhExceptionMetVersies()
        {
            // The "# Softwareversie" header comes before a list left open, so reading fails after
            // the version is known.
            var fout = Assert.ThrowsException<LorsaLin.DhException>(() => DhYamlDeserializer.Deserialize<Woning>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, "# Softwareversie: 2019.1.0\nGebouwbrokken: [\n"));
            StringAssert.Contains(fout.Message, "versie 2019.1.0");
            // The parse error itself stays available as the inner exception.
            Assert.IsNotNull(fout.InnerException);
        }

        [TestMethod]
        public void Uittrekstaat_VanGeconfigureerdeWoning_NaarExcel()
        {
            string map = Path.Combine(Path.GetTempPath(), "cylazo-uittrekstaat");
            // A folder left by an earlier run is removed, so the existence check below only sees
            // this run's file.
            if (Directory.Exists(map)) Directory.Delete(map, true);
            string uit = Dh.Tests.Voorbeeld.Draai("CylaZoWoning uittrekstaat \"" + map + "\"");
            StringAssert.Contains(uit, "3D Gevel: 2 solids, 11.23 m3 extruded");
            StringAssert.Contains(uit, "bill of quantities: 6 items");
            StringAssert.Contains(uit, "Gevel: SOLRADEX--GAT, layer 01 (Gaten), length 1 m, area 1.5 m2");
            StringAssert.Contains(uit, "Gevel: 21MUUR06, layer 21 (Buitenwanden), length 9 m, area 23.4 m2");
            StringAssert.Contains(uit, "Dakkapel: 21MUUR06, layer 27 (Daken), length 2 m");
            // A Dakkapel row appears exactly once among the indented bill-of-quantities lines.
            Assert.AreEqual(1, uit.Split('\n').Count(r => r.StartsWith("  Dakkapel:")), uit);
            Assert.IsTrue(File.Exists(Path.Combine(map, "uittrekstaat.xlsx")), uit);
        }

        [TestMethod]
        public void GebouwModelDebugger_RuimtesPerBouwlaagNaarHtml()
        {
            string map = Path.Combine(Path.GetTempPath(), "cylazo-html");
            if (Directory.Exists(map)) Directory.Delete(map, true);
            string uit = Dh.Tests.Voorbeeld.Draai("CylaZoWoning uittrekstaat \"" + map + "\"");
            StringAssert.Contains(uit, "HTML without a building: False");
            string html = File.ReadAllText(Path.Combine(map, "gebouwmodel.html"));
            // Singleline lets "." cross line ends, so the regex checks the order of floors, room
            // labels, room headers and areas across the whole page.
            StringAssert.Matches(html, new System.Text.RegularExpressions.Regex("<h1>Begane grond</h1>.*<text x=\"2700\" y=\"2000\">Keuken</text>.*<h2>Keuken</h2>.*21.6 m².*<h2>Woonkamer</h2>.*27 m².*<h1>Verdieping</h1>.*<h2>Zolder</h2>.*48.6 m²", System.Text.RegularExpressions.RegexOptions.Singleline));
            // Kitchen outline of 5400 by 4000, closed by repeating its first point.
            StringAssert.Contains(html, "<polygon points=\"0,4000 5400,4000 5400,0 0,0 0,4000\">");
        }

        [TestMethod]
        public void PlaatsPartieel_HoudtToegelatenPlaatsingenEnPlaatstDeRest()
        {
            var geometrie = new DhGeGeometrie();
            var muur = new DhGe2DLijnvormigeDefinitie("MUUR");
            muur.Add(new DhGe2DOffsetPlaatsing("", -50, 50, System.Guid.Empty, new DhGeSchaalSet(true)));
            var groep = new DhGe3DVormvasteDefinitie("GROEP");
            // The wall is placed inside group GROEP, from x 0 to 1000 at y 0.
            groep.Add(new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(new[] { new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0) }.ToList()), new DhGeSchaalSet(true)) { Laag = new DhGeLaag("NLSfb 21.Standaard") });
            geometrie.ModelDefinities.Add(muur);
            geometrie.ModelDefinities.Add(groep);
            // GROEP is placed 500 further along y.
            geometrie.Model3D.Add(new DhGe3DVormvastePlaatsing("GROEP", new DhGeTransformatie(new DhGePunt(0, 500, 0)), new DhGeSchaalSet(true)));
            var uit = new DhGe3DModel { Parent = geometrie };
            // Only line placements pass the filter, so the wall is placed on its own and the group
            // is not.
            geometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(uit, (e, p) => e is DhGe2DLijnvormigePlaatsing);
            var wand = uit.OfType<DhGe2DLijnvormigePlaatsing>().Single();
            // The placed wall starts at y 500, taking over the group's transform.
            Assert.AreEqual(500, wand.GlobalePolylijn.GeefStartPunt().y, 1e-6);
            // A placement counts as a hole by its code.
            Assert.IsTrue(DhGeometrieBewerkingen.DhGeKnoopOplosser.IsGat(new DhGe2DObleroParametrischePlaatsing { Code = "SOLRADEX--GAT" }));
            Assert.IsFalse(DhGeometrieBewerkingen.DhGeKnoopOplosser.IsGat(wand));
        }
        [TestMethod]
        public void DefaultKeuzeGebouwdeel_BlijftBijMinderDanVijftienOpties()
        {
            var definitie = new Woning();
            var dak = Deel(definitie, 1, "Dak", "", "Plat", "Schuin");
            definitie.Gebouwbrokken.Add(dak);
            var bepaler = new global::CylaZo.WoonConnectGraph.NodeEvaluators.NodeDefaultKeuzeBepalerGebouwdeel(dak, definitie, 255, "");
            Assert.AreEqual(1, bepaler.BepaalDefaultKeuze(0));
            // Both overloads are expected to give option id 1, which is Plat, the first option.
            Assert.AreEqual(1, bepaler.BepaalDefaultKeuze(0xffffu, 0));
        }

        [TestMethod]
        public void WuidVervanger_GeeftElkeMeshDeLaagVanHaarEigenPlaatsing()
        {
            string map = Path.Combine(Path.GetTempPath(), "cylazo-wuid");
            // the swap makes the new WUID's instance in the search's catalogue, as the uittrekstaat example opens it
            Examples.Cymelia.MaakCatalogus(map, new[] { "wand:buitenwand" });
            CYMELIA.Zoektocht.Initieer(map, DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            try
            {
                // Builds a 1000 long wall, 2600 high, on the given layer.
                DhGeGeometrie Wand(string laag)
                {
                    var geometrie = new DhGeGeometrie();
                    var muur = new DhGe2DLijnvormigeDefinitie("MUUR");
                    muur.Add(new DhGe2DOffsetPlaatsing("", -50, 50, System.Guid.Empty, new DhGeSchaalSet(true)));
                    geometrie.ModelDefinities.Add(muur);
                    geometrie.Model3D.Add(new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(new[] { new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0) }.ToList()), new DhGeSchaalSet(true)) { HoogteInfo = new DhGeHoogteInfo(0, 2600), Laag = new DhGeLaag(laag) });
                    return geometrie;
                }
                var vervanger = new global::CylaZo.Geometrie.Vervangers.WuidVervanger();
                // the new geometry is given, so the new WUID (one the catalogue does not know) is only its key
                vervanger.Vervangingen.Add(new global::CylaZo.Geometrie.Vervangers.WuidVervanging("OUD", "AQAAAA==", new DhGeBoundingBox(new DhGePunt(-5000, -5000, -5000), new DhGePunt(5000, 5000, 5000)), Wand("NLSfb 23.Standaard")));
                // The two meshes share the key OUD but come on layers 21 and 22, while the
                // replacement carries layer 23.
                var eerste = vervanger.Vervang(new global::CylaZo.Geometrie.Mesh("OUD", Wand("NLSfb 21.Standaard"))).Single();
                var tweede = vervanger.Vervang(new global::CylaZo.Geometrie.Mesh("OUD", Wand("NLSfb 22.Standaard"))).Single();
                // Each result keeps the layer of the mesh it replaced, not the 23 of the
                // replacement geometry.
                Assert.AreEqual("NLSfb 21.Standaard", eerste.Geometrie.Model3D.Cast<DhGeElement>().First().Laag.Naam);
                Assert.AreEqual("NLSfb 22.Standaard", tweede.Geometrie.Model3D.Cast<DhGeElement>().First().Laag.Naam);
            }
            finally
            {
                // the search, what the swap started on it and the libraries are closed again, for the catalogue tests of 003
                CYMELIA.Zoektocht.Sluit();
                CYMELIA.ZoekController.Sluit();
                CYMELIA.DataExtractor.Sluit();
                DhGebouwModel.DhDll.Afsluiten();
            }
        }

        [TestMethod]
        public void StramienAanpassen_NummertOokTweecijferigeLabelsDoor()
        {
            var geometrie = new DhGeGeometrie();
            var stramien = new DhGe2DVormvasteDefinitie("STRAM1");
            foreach (var tekst in new[] { "A", "9", "10", "11" })
                stramien.Add(new DhGeTekstElement(tekst) { AfbeeldenIn3D = false });
            geometrie.ModelDefinities.Add(stramien);
            // Digits move up by 2 and letters by 1.
            var uit = global::CylaZo.Geometrie.Pijplijn.StramienAanpasser.PasStramienAan(geometrie, new System.Collections.Generic.Dictionary<string, object> { { "CijferOffset", 2 }, { "LetterOffset", 1 } });
            // A→B and 9→11 go to the next letter and number, and two-digit labels such as 10 and
            // 11 move as whole numbers to 12 and 13.
            CollectionAssert.AreEqual(new[] { "B", "11", "12", "13" }, uit.ModelDefinities["STRAM1"].Elementen.OfType<DhGeTekstElement>().Select(t => t.Tekst).ToArray());
        }

    }
}
