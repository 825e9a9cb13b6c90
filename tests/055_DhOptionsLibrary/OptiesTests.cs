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
            CollectionAssert.AreEqual(new[] { 5, 7 }, ketel.GroupCollection.ConvertAll(g => g.Groups.Count));
            var onbekend = new DhInstanceInOption();
            Assert.IsNull(ketel.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
            DhOptionDefinition kopie = ketel.Copy();
            Assert.IsNull(kopie.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
            Assert.AreEqual(ketel.Name, kopie.Name);
            ketel.ValidForFlatRoof = true;
            ketel.Enabled = false;
            Assert.IsNull(ketel.TryApplyToInstance(onbekend, SolutionTypes.NewStatus));
        }

        [TestMethod]
        public void Kosten_ZonderGekozenOplossing_ZijnLeeg()
        {
            DhOptionCost kosten = new DhOptionInsulationFlatRoofExterior().CalculateCosts(new DhInstanceInOptionGroup());
            Assert.AreEqual(0, kosten.Activities.Count);
            Assert.AreEqual(0m, kosten.TotalCosts);
            Assert.AreEqual(500m, new DhOptionEfficacyLine { Quantity = 10, PricePerQuantity = 50 }.GetTotalCosts());
        }

        [TestMethod]
        public void Zonnepanelen_InHetRegister_UitvoerenZonderOplossingFaalt()
        {
            var register = new DhOptionsRegister();
            DhOptionDefinition zon = register.AllOptionDefinitions.Find(o => o is DhOptionSolarPanels);
            Assert.IsNotNull(zon);
            Assert.ThrowsException<LorsaLin.DhException>(() => zon.Execute(new DhInstanceInOption()));
        }

        [TestMethod]
        public void WizardTestRun_OpEenBouwdeelZonderWoning_VoegtNietsToe()
        {
            string map = Path.Combine(Path.GetTempPath(), "opties_" + Guid.NewGuid().ToString("N"));
            string uit = Dh.Tests.Voorbeeld.Draai("OptiesWizard \"" + map + "\" Muur:Wand Ketel:Installatie");
            try { Directory.Delete(map, true); } catch (IOException) { }
            // per building part its instance, to which WizardTestRun adds nothing (the order of the parts is the store's)
            var regels = System.Text.RegularExpressions.Regex.Matches(uit, @"(Muur|Ketel): instanties voor (\d+), na (\d+)");
            Assert.AreEqual(2, regels.Count, uit);
            foreach (System.Text.RegularExpressions.Match m in regels) Assert.AreEqual(m.Groups[2].Value, m.Groups[3].Value, uit);
        }
    }
}
