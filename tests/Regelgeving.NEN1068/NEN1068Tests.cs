/*
 * Tests NEN1068 heat-loss formulas and tables. The first test builds the transmission loss of a
 * room with the 2012 formulas: U values of a facade and a roof feed H_D, a ground floor gives H_g
 * through B_f, d_f_eq and U_f, and H_T adds both to two further terms. One trace is passed to
 * every call that takes it, and the test counts its items. The other tests check rounding and the
 * unknown-U surcharge of the classic formulas, the branches of U_f, the series form of H_pi and
 * Table 1 lookups.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NEN1068;
using Formules = Regelgeving.NEN1068.Formules;
using GebruiksfunctieEnum = Regelgeving.NEN1068.GebruiksfunctieEnum;

namespace Dh.Tests.RegelgevingNEN1068
{
    [TestClass]
    public class NEN1068Tests
    {
        [TestMethod]
        public void WarmteverliesVanRuimte_2012()
        {
            var trace = new RegelgevingTrace();
            double U_gevel = Formules2012.U_T(0.13, new List<double> { 4.7 }, Constanten.R_se);
            double U_dak = Formules2012.U_T(0.13, new List<double> { 6.3 }, Constanten.R_se);
            // Besides the A x U terms, H_D adds the linear loss 5 x 0.1 = 0.5 from the length and
            // psi lists, as the assert below shows.
            double H_D = Formules2012.H_D(new List<double> { 60, 50, 14 }, new List<double> { U_gevel, U_dak, 1.4 },
                new List<double> { 5 }, new List<double> { 0.1 }, new List<double>(), trace);
            // B_f divides the floor area by the perimeter argument, so a perimeter of zero throws.
            double B_f = Formules2012.B_f(50, 30);
            double U_f = Formules2012.U_f(Constanten2012.l_gr, B_f, Formules2012.d_f_eq(0.3, Constanten2012.l_gr, 0.17, 3.7, Constanten.R_se), 0);
            // The assert expects 50 x 0.21, so the floor's U_f also comes out at 0.21 after
            // rounding.
            double H_g = Formules2012.H_g(50, U_f, new List<double>(), new List<double>(), trace);

            // Each U is rounded up to two decimals before A x U: 0.2053 -> 0.21, 0.1546 -> 0.16.
            Assert.AreEqual(60 * 0.21 + 50 * 0.16 + 14 * 1.4 + 0.5, H_D, 1e-9);
            Assert.AreEqual(50 * 0.21, H_g, 1e-9);
            // H_T is H_D + H_g plus the last two terms, 1 + 2 = 3.
            Assert.AreEqual(H_D + H_g + 3, Formules2012.H_T(H_D, H_g, 1, 2, trace), 1e-9);
            // Only H_D, H_g and H_T take the trace, and each adds exactly one item.
            Assert.AreEqual(3, trace.Items.Count);
        }

        [TestMethod]
        public void Klassiek_URondtHalfNaarBovenAfEnOnbekendeUKrijgtToeslag()
        {
            // 1 / (2.5 + 0.13 + 0.04) = 1 / 2.67 = 0.3745, which rounds to 0.37.
            Assert.AreEqual(0.37, Formules.U(2.5, 0.13, 0.04, null), 1e-12);
            // Rc inverts U: 2.67 - 0.13 - 0.04 = 2.5.
            Assert.AreEqual(2.5, Formules.Rc(1 / 2.67, 0.13, 0.04, null), 1e-9);
            // Each U gets 0.1 added before it is multiplied by its length: 0.4 becomes 0.5 and 1.0
            // becomes 1.1.
            Assert.AreEqual(10 * 0.5 + 2 * 1.1, Formules.L_D(new List<double> { 10, 2 }, new List<double> { 0.4, 1.0 }, null), 1e-9);
            // Lists of unequal length are rejected with an argument exception.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Formules.L_D(new List<double> { 10 }, new List<double>(), null));
        }

        [TestMethod]
        public void Grondvloer_PerimeterEnTakVanUf()
        {
            Assert.ThrowsException<RegelgevingDelenDoorNulException>(() => Formules2012.B_f(50, 0));
            // A floor thin against B'f takes the logarithmic form, a well-insulated one the linear form.
            Assert.AreEqual(2 * 2.0 / (System.Math.PI * 10 + 1) * System.Math.Log(System.Math.PI * 10 + 1), Formules2012.U_f(2, 10, 1, 0), 1e-12);
            Assert.AreEqual(2 / (0.457 * 3 + 8), Formules2012.U_f(2, 3, 8, 0), 1e-12);
            // A negative thickness gives 0 instead of either form.
            Assert.AreEqual(0, Formules2012.U_f(2, 3, -1, 0));
        }

        [TestMethod]
        public void Kelder_H_piInSerieMetVloer()
        {
            // the floor conducts A_f x U_f = 25 W/K, in series with the ground, wall and air path
            double pad = (50 + 1 * 30) * 2 / 3.2 + 0.5 * 30 * 0.6 + 0.33 * 0.3 * 100;
            // 25 W/K in series with a path of 50 + 9 + 9.9 = 68.9 W/K gives about 18.34 W/K.
            Assert.AreEqual(1 / (1 / (50 * 0.5) + 1 / pad), Formules2012.H_pi(50, 0.5, 1, 30, 2, 3.2, 0.5, 0.6, 0.3, 100, null), 1e-9);
        }

        [TestMethod]
        public void Tabel1_PerGebruik()
        {
            Assert.AreEqual(2.8, Tabel1.q_vr_spec(GebruiksfunctieEnum.lerarenkamer));
            Assert.AreEqual(0.24, Tabel1.f_T(GebruiksfunctieEnum.gezondheidszorgfunctieOverigePersonen));
            // A value outside the enum has no table row and throws.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel1.f_T((GebruiksfunctieEnum)99));
        }
    }
}
