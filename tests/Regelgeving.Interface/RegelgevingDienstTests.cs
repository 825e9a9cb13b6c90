/*
 * Tests the regulation service that the factory returns, run against a freshly filled building
 * model with two rooms. Each test calls Dienst first, which starts the test environment, creates
 * and fills the model and checks where the service came from, then exercises one part of the
 * service: the validation results on a model with no usage function or building, the direction of
 * the MagOpbouw rule, and fitting lines through monthly temperature and energy pairs.
 */
using System;
using System.Linq;
using CYMELIA.RegelgevingDienst;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NTA8800;

namespace Dh.Tests.RegelgevingInterface
{
    /// <summary>The regulation service as 003's factory loads it from Regelgeving.Interface.dll, run on a model with two rooms.</summary>
    [TestClass]
    public class RegelgevingDienstTests
    {
        /// <summary>
        /// Builds a new model from the shared store with the rooms Woonkamer and Slaapkamer and
        /// hands it back through gm, so each test works on its own model.
        /// </summary>
        static IRegelgevingDienst Dienst(out DhGebouwModel.DhGebouwModel gm)
        {
            GebouwModelTests.Start(null);
            gm = new DhGebouwModel.DhGebouwModel();
            gm.Nieuw(GebouwModelTests.Magazijn);
            GebouwModelTests.Vul(gm, false, "Woonkamer", "Slaapkamer");
            var dienst = RegelgevingFactory.GeefRegelgevingDienst();
            // Fails the test before any rule runs if the factory resolved its implementation from
            // an assembly other than Regelgeving.Interface.
            Assert.AreEqual("Regelgeving.Interface", dienst.GetType().Assembly.GetName().Name);
            return dienst;
        }

        [TestMethod]
        public void Controles_ModelZonderGebruiksfunctieOfGebouw()
        {
            var dienst = Dienst(out var gm);
            // Single() also fails the test unless the areas check reports exactly one error.
            Assert.IsFalse(dienst.VoldoetGebieden(gm, null, out RegelgevingValidatie resultaten));
            Assert.AreEqual("Geen gebruiksfuncties gevonden in het model", resultaten.Fouten.Single().Melding);
            // On the same empty model the noise check passes with OK, so a missing usage function
            // is not an error for every check.
            Assert.IsTrue(dienst.VoldoetGeluid(gm, null, out resultaten));
            Assert.AreEqual(ValidatieResultaatEnum.OK, resultaten.Resultaat);
            // without a building the usage functions are looked up under an empty id, which the model refuses
            Assert.ThrowsException<DhException>(() => dienst.VoldoetVentilatie(gm, null, out resultaten));
        }

        [TestMethod]
        public void Opbouw_WandOnderRuimteWelRuimteOnderWandNiet()
        {
            var dienst = Dienst(out var gm);
            // Takes the first room and the first construction, which relies on Vul having added at
            // least one of each.
            Guid ruimte = gm.GeefAlleRuimtes()[0], wand = gm.GeefAlleConstructies()[0];
            // Argument order matters: the room followed by the wall is accepted, and the swapped
            // pair below is refused.
            Assert.IsTrue(dienst.MagOpbouw(gm, ruimte, wand));
            Assert.IsFalse(dienst.MagOpbouw(gm, wand, ruimte));
        }

        [TestMethod]
        public void Maatwerkadvies_LijnenDoorMaandwaarden_KnikBijStookgrens()
        {
            var dienst = Dienst(out _);
            // 20 for hot water, 8 more per degree below 15 degrees
            var maanden = new double[] { 2, 3, 5, 8, 11, 14, 17, 18, 15, 12, 7, 4 }
                .Select(t => (ITemperatureEnergyPair)new TemperatureEnergyPair(t, 140 - 8 * Math.Min(t, 15))).ToArray();
            // Expects three points: the coldest month (2 gives 140 - 16 = 124), the knee at 15
            // (140 - 120 = 20) and the warmest month (18, capped at 15, so again 20); rounding to
            // six decimals absorbs floating error from the fit.
            Assert.IsTrue(dienst.CalculateFittingGraphLines(maanden, out var lijnen));
            Assert.AreEqual("2:124 15:20 18:20", string.Join(" ", lijnen.Select(p => Math.Round(p.Temperature, 6) + ":" + Math.Round(p.Energy, 6))));
            // A single month is too little to fit, so the call returns false and sets the output
            // to null.
            Assert.IsFalse(dienst.CalculateFittingGraphLines(maanden.Take(1).ToArray(), out lijnen));
            Assert.IsNull(lijnen);
        }
    }
}
