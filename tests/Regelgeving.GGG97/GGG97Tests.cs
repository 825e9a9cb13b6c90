/*
 * Checks the facade sound formulas and table 2: levels for two facade elements over five octave
 * bands are combined into one inside level and turned into a facade insulation value, and bad
 * inputs are refused.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.GGG97;
using Formules = Regelgeving.GGG97.Formules;

namespace Dh.Tests.RegelgevingGGG97
{
    [TestClass]
    public class GGG97Tests
    {
        [TestMethod]
        public void Gevelwering_TweeElementenOverDeOktaafbanden()
        {
            var trace = new RegelgevingTrace();
            double A = Formules.A(40, 0.5, trace);
            var Lbin = new List<double>();
            // Each element (R, S) gets bands 1 to 5, so 10 inside levels result.
            foreach (var (R, S) in new[] { (35.0, 10.0), (25.0, 4.0) })
                for (int band = 1; band < 6; band++)
                    Lbin.Add(Formules.Lbinji(Formules.Lbuji(Formules.Lbui(60, Tabel2.Cbi(band, BronspectrumEnum.Wegverkeer)), 0, 0), R, S, A, trace));
            double LbinA = Formules.LbinA(Lbin, trace);
            double GAkr = Formules.GAkr(60 - LbinA, 40, 331.8, 0.5, 14, trace);
            Assert.AreEqual(10, Lbin.Count);
            // The combined level lies above the first band of the second element and below the
            // outdoor 60.
            Assert.IsTrue(LbinA > Lbin[5] && LbinA < 60);
            Assert.AreEqual(60 - LbinA - System.Math.Log10(55.3 * 40 / (331.8 * 0.5 * 14)) * 10, GAkr, 1e-9);
            // 13 trace items: one from A, ten from Lbinji, one from LbinA and one from GAkr.
            Assert.AreEqual(13, trace.Items.Count);
        }

        [TestMethod]
        public void Tabel2_RijPerBronKolomPerOktaafband()
        {
            Assert.AreEqual(10, Tabel2.Cbi(OktaafbandEnum.Frequentie250Hz, BronspectrumEnum.Wegverkeer));
            // The enum member and band number 2 name the same column.
            Assert.AreEqual(10, Tabel2.Cbi(2, BronspectrumEnum.Wegverkeer));
        }

        [TestMethod]
        public void RA_EnGAkg_OngelijkeLijstenWordenGeweigerd()
        {
            Assert.AreEqual(-10 * System.Math.Log10(2e-3), Formules.RA(new List<double> { 20, 25 }, new List<double> { 10, 5 }), 1e-9);
            // Lists of unequal length are refused with RegelgevingArgumentException, and so is
            // band 7.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Formules.RA(new List<double> { 20, 25 }, new List<double> { 10 }));
            Assert.ThrowsException<RegelgevingArgumentException>(() => Formules.GAkg(new List<double> { 40 }, 331.8, 0.5, 14, new List<double> { 30, 31 }));
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel2.Cbi(7, BronspectrumEnum.Wegverkeer));
        }
    }
}
