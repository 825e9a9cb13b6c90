/*
 * Tests NEN8088 ventilation formulas. The first test builds a zone from a dwelling area of 96 m2
 * and an office area of 24 m2, combines their Table 1 values into a specific flow and f_T, derives
 * the system flow, takes infiltration from a description text parsed by Analyse, and adds
 * everything into the total flow. One trace goes to every call that takes it, and the test counts
 * the items. The other tests cover Table 1 values, keyword parsing and the argument checks of the
 * formulas.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NEN8088;
using Formules = Regelgeving.NEN8088.Formules;

namespace Dh.Tests.RegelgevingNEN8088
{
    [TestClass]
    public class NEN8088Tests
    {
        [TestMethod]
        public void VentilatiedebietVanZone()
        {
            var trace = new RegelgevingTrace();
            var A = new List<double> { 96, 24 };
            // A_g is the sum of the areas, 96 + 24 = 120, which the later asserts use.
            double A_g = Formules.A_g_zone(A, trace);
            // Combines the two per-function values over the areas and A_g; the assert expects
            // 0.686.
            double q_g = Formules.q_vg_spec_zone(A, new List<double> { Tabel1.q_g_spec(GebruiksfunctieEnum.Woonfunctie, false), Tabel1.q_g_spec(GebruiksfunctieEnum.Kantoorfunctie, false) }, A_g, trace);
            double f_T = Formules.f_T_zone(A, new List<double> { Tabel1.f_T(GebruiksfunctieEnum.Woonfunctie), Tabel1.f_T(GebruiksfunctieEnum.Kantoorfunctie) }, A_g, trace);
            var systeem = VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer;
            double f_reg = Tabel2.f_reg(systeem, VentilatieregelsysteemEnum.Standaard, VentilatieregelsysteemEnum.Standaard, false, 0, false);
            // The assert expects 1.09 x 0.67 x 0.686 x 120, so f_kan, f_reg and f_sys multiply to
            // 1.09 here.
            double q_sys = Formules.q_ve_sys_reken(Tabel4.f_kan(LuchtdichtheidsklasseEnum.ZonderKanaal), f_reg, Tabel2.f_sys(systeem), f_T, q_g, A_g, trace);
            string uitvoering = "tussenligging, plat dak";
            // The same text is read four times, once each for storey, roof, dwelling and facade
            // type.
            var verdieping = Analyse.BepaalVerdiepingType(uitvoering);
            var dak = Analyse.BepaalDakType(uitvoering);
            double q_v10 = Formules.q_v10_spec(Tabel12.f_type(Analyse.BepaalWoningType(uitvoering), dak, verdieping), Tabel11.f_jaar(1985), Tabel12.q_v10_spec_reken(verdieping, dak), trace);
            double q_inf = Formules.q_ve_inf(Formules.f_wind(8, 10, 6, trace), Tabel9.f_type2(verdieping, dak, Analyse.BepaalGevelType(uitvoering), 1), Tabel10.f_inf(systeem, 1), q_v10, A_g, 1, trace);

            Assert.AreEqual(0.686, q_g, 1e-9);
            Assert.AreEqual(0.67, f_T, 1e-9);
            Assert.AreEqual(1.09 * 0.67 * 0.686 * 120, q_sys, 1e-9);
            Assert.AreEqual(0.23 * 1.9 * 0.7 * 120, q_inf, 1e-9);
            // The zero argument adds nothing, so the total is q_sys + 2 + q_inf.
            Assert.AreEqual(q_sys + 2 + q_inf, Formules.q_ve_tot(q_sys, 2, 0, q_inf, trace), 1e-9);
            // Eight trace-taking calls ran (A_g_zone, q_vg_spec_zone, f_T_zone, q_ve_sys_reken,
            // q_v10_spec, f_wind, q_ve_inf and q_ve_tot), one item each.
            Assert.AreEqual(8, trace.Items.Count);
        }

        [TestMethod]
        public void Tabel1_GebruiksfunctiesVanHetModel()
        {
            Assert.AreEqual(3.84, Tabel1.q_vr_spec(GebruiksfunctieEnum.Celfunctie));
            Assert.AreEqual(1.92, Tabel1.q_vr_spec(GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw));
            Assert.AreEqual(2.80, Tabel1.q_vr_spec(GebruiksfunctieEnum.GezondheidszorgMetBedgebied));
            Assert.AreEqual(0.3, Tabel1.f_T(GebruiksfunctieEnum.SportfunctieMatigVerwarmd));
            Assert.AreEqual(0.4, Tabel1.f_T(GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd));
            Assert.AreEqual(0.58, Tabel1.q_g_spec(GebruiksfunctieEnum.Woonfunctie, true));
            // Onbekend gives f_T 0 rather than throwing, unlike Tabel2.f_sys, which rejects
            // Onbekend.
            Assert.AreEqual(0.0, Tabel1.f_T(GebruiksfunctieEnum.Onbekend));
        }

        [TestMethod]
        public void Analyse_EersteTrefwoordWint()
        {
            // The text contains "plat" as well, but the result is HalfPlat.
            Assert.AreEqual(DaktypeEnum.HalfPlat, Analyse.BepaalDakType("Half plat dak"));
            Assert.AreEqual(WoningtypeEnum.Hoek, Analyse.BepaalWoningType("meerlaags"));
            Assert.AreEqual(VerdiepingEnum.Bovenste, Analyse.BepaalVerdiepingType("meerlaags"));
            // "gevel" on its own gives no facade type.
            Assert.AreEqual(GeveltypeEnum.Onbekend, Analyse.BepaalGevelType("gevel"));
        }

        [TestMethod]
        public void Formules_ControlesEnGrenzen()
        {
            // Area-weighted: (50 x 1 + 150 x 2) / 200 = 1.75.
            Assert.AreEqual(1.75, Formules.q_ve(new List<double> { 50, 150 }, new List<double> { 1, 2 }, null), 1e-12);
            Assert.ThrowsException<RegelgevingArgumentException>(() => Formules.q_ve(new List<double> { 50 }, new List<double>(), null));
            // With empty lists the total area is 0, so the division throws.
            Assert.ThrowsException<RegelgevingDelenDoorNulException>(() => Formules.q_ve(new List<double>(), new List<double>(), null));
            Assert.AreEqual(1, Formules.f_wind(10, 10, 10, null));
            // With the three factors at 1, the result is 0.13 x 0.5 x 100.
            Assert.AreEqual(0.13 * 0.5 * 100, Formules.q_ve_inf(1, 1, 1, 0.5, 100, 0, null), 1e-12);
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel2.f_sys(VentilatiesysteemEnum.Onbekend));
        }
    }
}
