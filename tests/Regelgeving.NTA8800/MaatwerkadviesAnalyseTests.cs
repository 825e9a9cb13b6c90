/*
 * Tests the reading of custom-advice parameters from an example building model. Analyse builds the
 * example model in a new folder from the zone strings, where each string holds a heating setpoint,
 * the gas used for cooking and optionally a usage function, and then runs AnalyseParametersMWA.
 * The tests show that building-level values are read in every case, zone values only when there is
 * exactly one calculation zone, a null model gives an error, and a new CalculationZone arrives
 * prefilled per orientation.
 */
using System;
using System.IO;
using System.Linq;
using DhTests.Gebouwmodel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;

namespace Dh.Tests.RegelgevingNTA8800
{
    /// <summary>The custom-advice parameters of a building model (MaatwerkadviesAnalysis, model of examples/110) and the zone results.</summary>
    [TestClass]
    public class MaatwerkadviesAnalyseTests
    {
        static MWAData Analyse(out RegelgevingValidatie res, params string[] zones)
        {
            GebouwModelTests.Init();
            // A fresh GUID folder for each call keeps repeated calls in one test from sharing a
            // model.
            var model = Examples.Maatwerkadvies.Model(Path.Combine(GebouwModelTests.Basis, "nta8800_" + Guid.NewGuid().ToString("N")), zones);
            return MaatwerkadviesAnalysis.AnalyseParametersMWA(model, new NTA8800Building(), out res);
        }

        [TestMethod]
        public void Maatwerkadvies_GebouwZoneEnFunctieGelezen()
        {
            MWAData mwa = Analyse(out RegelgevingValidatie res, "20.5:42");
            Assert.AreEqual(0.3, mwa.DeltaHeatResistance, 1e-9);
            Assert.AreEqual(0.8, mwa.CorrectionFactorAOR, 1e-9);
            Assert.AreEqual(20.5, mwa.SetpointHeating, 1e-9);
            Assert.AreEqual(42, mwa.GasUseCooking, 1e-9);
            // One dwelling zone produces no validation items.
            Assert.AreEqual(0, res.Items.Count);
            // gas for cooking counts for dwellings only
            Assert.AreEqual(0, Analyse(out res, "20.5:42:Kantoorfunctie").GasUseCooking);
        }

        [TestMethod]
        public void Maatwerkadvies_ZoneWaardenAlleenBijEenRekenzone()
        {
            MWAData mwa = Analyse(out RegelgevingValidatie res, "20.5:42", "19:40");
            Assert.AreEqual(0.3, mwa.DeltaHeatResistance, 1e-9);
            // With two zones the building value is still read, but the setpoint stays 0 and one
            // message is added.
            Assert.AreEqual(0, mwa.SetpointHeating);
            Assert.AreEqual("Meer dan één rekenzone aangetroffen", res.Items.Single().Melding);
            // A null model returns null, and the validation holds a single Fout item.
            Assert.IsNull(MaatwerkadviesAnalysis.AnalyseParametersMWA(null, new NTA8800Building(), out res));
            Assert.AreEqual(ValidatieResultaatEnum.Fout, res.Items.Single().Resultaat);
        }

        [TestMethod]
        public void Rekenzone_ElkeOrientatieEenmaalVoorgevuld()
        {
            // 089's orientation names several members per value; each value is one entry
            var zone = new CalculationZone();
            Assert.AreEqual(9, zone.Transmission.H_D_or.Count);
            Assert.AreEqual(12, zone.Heating.Q_sol_or[OrientatieEnum.S].Length);
            Assert.AreEqual(0.55, Table7_6.F_c(SunBlindsType.SunBlindsF_wind_0, OrientatieEnum.ZuidOost));
        }
    }
}
