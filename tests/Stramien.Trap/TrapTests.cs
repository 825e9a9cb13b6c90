/*
 * Tests the stair recipe step in two ways. Examples.Trap is used for geometry and refusals. The
 * Trap example program places stairs in a dwelling built from the gable-roof file of
 * IndelingTests. A Trapgat floor opening is printed below a storey, but not for a stair on the top
 * storey.
 */
using System.Linq;
using DhGeometrie;
using FenteNia;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.StramienTrap129
{
    [TestClass]
    public class TrapTests
    {
        /// <summary>
        /// Runs one stair type with aantrede 230, hoogte 2700 and optreden 13. It checks for five
        /// sections and for unique definition codes, then returns the element count of the single
        /// definition whose code starts with #Z. The test below compares these counts to tell two
        /// stair types apart.
        /// </summary>
        static int Treden(string naam)
        {
            DhReRuntimeRecept r = Examples.Trap.Voer(naam, true, "aantrede=230", "hoogte=2700", "optreden=13");
            Assert.IsTrue(r.Resultaat.Resultaat, r.Resultaat.Melding);
            var geo = (DhGeGeometrie)r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde;
            var defs = geo.ModelDefinities.Cast<IDhGeModelDefinitie>().ToList();
            Assert.AreEqual(5, geo.Snedes.Count);
            Assert.AreEqual(defs.Count, defs.Select(d => d.Code).Distinct().Count());
            return defs.Single(d => d.Code.StartsWith("#Z")).Elementen.Count;
        }

        [TestMethod]
        public void RechteTrapEnTrapMetKwart()
        {
            Assert.AreNotEqual(Treden("rechte steektrap"), Treden("trap met onderkwart"));
        }

        [TestMethod]
        public void RechteEnKwartTrapInWoningOpenenDeVloerErboven()
        {
            var uit = Voorbeeld.Draai("Trap woning \"" + StramienIndeling126.IndelingTests.Dak() + "\" aantrede=230 hoogte=3000 optreden=14").Split('\n');
            // 14 risers over a height of 3000 give an optrede of 3000 / 14 = 214.3 for both stair
            // types.
            CollectionAssert.AreEqual(new[] { "rechte steektrap: 14 treden, optrede 214.3", "trap met onderkwart: 14 treden, optrede 214.3" }, uit.Take(2).ToArray());
            // each stair opens the floor above it: the straight one 923 x 3220 mm over its flight, the quarter-turn one over its upper flight along x
            CollectionAssert.AreEqual(new[] { "laag 1: CylebexGatConstructieTrapgat (0.048,0.3,0) (0.048,0.622,0) (0.21,0.622,0) (0.21,0.3,0)",
                "laag 1: CylebexGatConstructieTrapgat (0.79,0.5,0) (0.79,0.499,0) (0.351,0.499,0) (0.351,0.591,0) (0.952,0.591,0) (0.952,0.5,0)" },
                uit.Where(r => r.Contains("Trapgat")).ToArray());
        }

        [TestMethod]
        public void TrapOpDeBovensteVerdiepingOpentGeenVloer()
        {
            var uit = Voorbeeld.Draai("Trap woning \"" + StramienIndeling126.IndelingTests.Dak() + "\" -boven aantrede=230 hoogte=3500 optreden=16");
            // 3500 / 16 = 218.75, which prints as 218.8. With -boven the stair stands on the top
            // storey, and no Trapgat line appears in the output.
            StringAssert.Contains(uit, "trap met onderkwart: 16 treden, optrede 218.8");
            Assert.IsFalse(uit.Contains("Trapgat"));
        }

        [TestMethod]
        public void ZonderUitvoervariabele()
        {
            DhReRuntimeRecept r = Examples.Trap.Voer("rechte steektrap", false, "aantrede=230", "hoogte=2700", "optreden=13");
            Assert.IsFalse(r.Resultaat.Resultaat);
            StringAssert.Contains(r.Resultaat.Melding, "DhgUit variabele bestaat niet");
        }

        [TestMethod]
        public void ZonderInstantieFaaltDeStap()
        {
            // The module is started before the recipe is built. The recipe lacks an Instantie
            // variable, so VoerUit returns false.
            global::Stramien.Trap.DhDll.Opstarten();
            var r = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            r.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieGebouw.DhgUit, WaardeType = LorsaLin.eItemWaardeType.DhGeometrie });
            Assert.IsFalse(new DhReOperatieTrap().VoerUit(r));
            StringAssert.Contains(r.Resultaat.Melding, "Instantie variabele bevat geen instantie");
        }
    }
}
