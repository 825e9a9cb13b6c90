/*
 * Checks renovation options. A boiler option rejects an instance with an unknown roof while flat
 * roofs are not allowed, and so do its copy and the disabled option. Costs without a chosen
 * solution are empty, and executing the registered solar-panel option fails. The other tests run
 * the example program through Dh.Tests.Voorbeeld.Draai with a temporary folder and match its text
 * output for the boiler wizard and three insulation options. Isolatie writes a roof outline file
 * and returns the program output, and each insulation test runs it anew.
 */
using System;
using System.IO;
using System.Linq;
using CYMELIA;
using DhDbData;
using DhDbData.Kluis2;
using DhObject;
using DhOptionsLibrary;
using DhOptionsLibrary.Helpers;
using DorviNo;
using LorsaLin;
using DhOptionsLibrary.Installations;
using DhOptionsLibrary.Roof;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.DhOptionsLibrary
{
    /// <summary>The renovation options' own rules that hold without a catalogue: dwelling/roof type checks, copies, costs without a choice.</summary>
    [TestClass]
    public class OptiesTests
    {
        [TestMethod]
        public void Ketel_GroeperingenEnKopie_OnbekendDakWordtGeweigerdAlsPlatDakNietMag()
        {
            var ketel = new DhOptionReplaceBoilerWithCombiBoiler { ValidForFlatRoof = false };
            // The boiler option has two groupings, of 5 and 7 groups.
            CollectionAssert.AreEqual(new[] { 5, 7 }, ketel.GroupCollection.ConvertAll(g => g.Groups.Count));
            var onbekend = new DhInstanceInOption();
            // An empty instance has no known roof, so with ValidForFlatRoof false the result is
            // null. The copy gives the same result and keeps the Name.
            Assert.IsNull(ketel.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
            DhOptionDefinition kopie = ketel.Copy();
            Assert.IsNull(kopie.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
            Assert.AreEqual(ketel.Name, kopie.Name);
            // Allowing flat roofs does not help while Enabled is false: the result is still null.
            ketel.ValidForFlatRoof = true;
            ketel.Enabled = false;
            Assert.IsNull(ketel.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
        }

        [TestMethod]
        public void Kosten_ZonderGekozenOplossing_ZijnLeeg()
        {
            // A group without a chosen solution lists no activities and totals 0.
            DhOptionCost kosten = new DhOptionInsulationFlatRoofExterior().CalculateCosts(new DhInstanceInOptionGroup());
            Assert.AreEqual(0, kosten.Activities.Count);
            Assert.AreEqual(0m, kosten.TotalCosts);
            // An efficacy line costs quantity × price: 10 × 50 = 500.
            Assert.AreEqual(500m, new DhOptionEfficacyLine { Quantity = 10, PricePerQuantity = 50 }.GetTotalCosts());
        }

        [TestMethod]
        public void Zonnepanelen_InHetRegister_UitvoerenZonderOplossingFaalt()
        {
            var register = new DhOptionsRegister();
            // The register is searched by type; the option has to be found before Execute on an
            // empty instance is expected to throw.
            DhOptionDefinition zon = register.AllOptionDefinitions.Find(o => o is DhOptionSolarPanels);
            Assert.IsNotNull(zon);
            Assert.ThrowsException<LorsaLin.DhException>(() => zon.Execute(new DhInstanceInOption()));
        }

        [TestMethod]
        public void WizardTestRun_VervangtDeKetelVanHetKlimaatsysteemMetKosten_EnLaatDeMuur()
        {
            string map = Path.Combine(Path.GetTempPath(), "opties_" + Guid.NewGuid().ToString("N"));
            // The program receives the command name, the quoted folder and the argument Muur:Wand,
            // and its text output is returned.
            string uit = Dh.Tests.Voorbeeld.Draai("OptiesWizard \"" + map + "\" Muur:Wand");
            // Cleanup ignores IOException, so a folder that cannot be deleted does not fail the
            // test.
            try { Directory.Delete(map, true); } catch (IOException) { }
            // The cost 2178 equals (1450 + 350) × 1.21.
            StringAssert.Contains(uit, "Vervangen ketel door combiketel: 1 instantie(s), 1 oplossing(en) HR-combiketel; kosten HR-combiketel 2178");
            StringAssert.Contains(uit, " st x 1450, Labour 1 st x 350)");
            StringAssert.Contains(uit, "verwarmer voor VR-ketel, na HR-combiketel" + Environment.NewLine);
            // The back-reference \1 requires the wall instance count after the run to equal the
            // count before it.
            StringAssert.Matches(uit, new System.Text.RegularExpressions.Regex(@"Muur: instanties voor (\d+), na \1\r?\n"));
        }

        [TestMethod]
        public void Spouwmuurisolatie_OpDeGevelsVanEenWoning_MetKosten_VervangtDeMuren()
        {
            string uit = Isolatie();
            // 46.81 m2 × (9 + 12.5) = 1006.42, and with 21% VAT that gives 1217.76.
            StringAssert.Contains(uit, "muren voor: OngeisoleerdeSpouwmuur, OngeisoleerdeSpouwmuur;");
            // two facades (5.7 x 6 m) less their windows and doors, labour and wool per m2 with 21% VAT
            StringAssert.Contains(uit, "Spouwmuurisolatie: 2 instantie(s), 1 oplossing(en); kosten minerale wol 1217.76 (spouw vullen met korrels: Labour 46.81 m2 x 9, Material 46.81 m2 x 12.5)");
            StringAssert.Matches(uit, new System.Text.RegularExpressions.Regex("muren na: spouwmuur nage.+, spouwmuur nage"));
        }

        static string Isolatie()
        {
            string map = Path.Combine(Path.GetTempPath(), "isolatie_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            // Gutters at height 6000 lie on y = 0 and y = 10000 with a ridge at 9500 on y = 5000,
            // all 5700 wide. This matches the 5.7 × 10 m floor and the 5.7 × 6 m facades checked
            // by the tests.
            File.WriteAllText(Path.Combine(map, "dak.txt"), "goot 0,0,6000 5700,0,6000\nnok 0,5000,9500 5700,5000,9500\ngoot 0,10000,6000 5700,10000,6000\n");
            string uit = Dh.Tests.Voorbeeld.Draai("OptiesIsolatie \"" + map + "\" \"" + Path.Combine(map, "dak.txt") + "\"");
            try { Directory.Delete(map, true); } catch (IOException) { }
            return uit;
        }

        [TestMethod]
        public void BeganeGrondvloerisolatie_OpDeWoning_MetKosten_VervangtDeVloer()
        {
            // 57.00 m2 × (4.5 + 6) = 598.50, and with 21% VAT that gives 724.19.
            string uit = Isolatie();
            // the floor (5.7 x 10 m): foil and labour per m2 with 21% VAT
            StringAssert.Contains(uit, "Onderzijde begane grondvloer isoleren: 1 instantie(s), 1 oplossing(en); kosten isolatiefolie 724.19 (folie onder de vloer nieten: Material 57.00 m2 x 4.5, Labour 57.00 m2 x 6)");
            StringAssert.Contains(uit, "vloer na: begane grondvloer geïsoleerd");
        }

        [TestMethod]
        public void HellendDakisolatie_VindtHetOngeisoleerdeDak()
        {
            string uit = Isolatie();
            // Both pitched-roof options are expected to find one uninsulated roof in the same
            // dwelling.
            StringAssert.Contains(uit, "Hellend dak isoleren binnenzijde: 1 instantie(s)");
            StringAssert.Contains(uit, "Hellend dak isoleren buitenzijde: 1 instantie(s)");
        }
    }
}
