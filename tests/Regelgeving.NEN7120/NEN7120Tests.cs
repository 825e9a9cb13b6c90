/*
 * Checks NEN 7120 tables and formulas against hand-worked values: label class limits, solar
 * radiation by tilt and orientation, a climate factor read from a station file, the EPC and
 * energy-index chain, rounding, primary energy factors per carrier and Dutch descriptions of enum
 * values. Each test calls the static table and formula members directly. The only state used is a
 * temporary file, which one test writes, reads and deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Formules = Regelgeving.NEN7120.Formules;
using Extensions = Regelgeving.NEN7120.Extensions;

namespace Dh.Tests.RegelgevingNEN7120
{
    [TestClass]
    public class NEN7120Tests
    {
        [TestMethod]
        public void Energielabel()
        {
            // 0.60 itself is still A++, so that limit belongs to the better class; 0.601 in the
            // next line drops to A+.
            Assert.AreEqual("A++", TabelEnergielabel.LabelKlasseNV(0.60));
            Assert.AreEqual("A+", TabelEnergielabel.LabelKlasseNV(0.601));
            // NaN gets the lowest class, G, and raises no error.
            Assert.AreEqual("G", TabelEnergielabel.LabelKlasseNV(double.NaN));
        }

        [TestMethod]
        public void ZonnestralingPerHellingEnOrientatie()
        {
            // horizontal: no orientation needed (the climate data call it so); between two tabulated tilts linear
            Assert.AreEqual(Tabel21_2.l_sol(1, 0, OrientatieEnum.Zuid), Tabel21_2.l_sol(1, 0));
            // The average of the tabulated tilts 0 and 30; the next line expects tilt 15 to fall
            // exactly on it, which only holds for linear interpolation.
            double mid = (Tabel21_2.l_sol(7, 0) + Tabel21_2.l_sol(7, 30, OrientatieEnum.Z)) / 2;
            Assert.AreEqual(mid, Tabel21_2.l_sol(7, 15, OrientatieEnum.Zuid), 1e-9);
            // A month outside 1 to 12 raises the regulation's argument exception.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel21_2.l_sol(13, 0));
        }

        [TestMethod]
        public void KlimaatfactorVolgtDeGemetenZonnestraling()
        {
            // station 260: January measures 1000 J/cm2 a day; February's row closes January
            string bestand = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllLines(bestand, new[] { "260,20230101,50,1000", "260,20230102,50,1000", "260,20230201,50,1000" });
            var klimaat = new EPGKlimaatgegevens { Bestandsnaam = bestand, Stationnummer = 260 };
            // Inlezen must run before the file is deleted on the next line, because the rows are
            // read here.
            klimaat.Inlezen();
            System.IO.File.Delete(bestand);
            // 1000 J/cm2 a day divided by 86400 s and times 10000 cm2/m2 gives about 115.74 W/m2;
            // January's factor is that value over the table's horizontal January value.
            Assert.AreEqual((1000.0 / 86400 * 10000) / Tabel21_2.l_sol(1, 0), klimaat.FactorZonnestraling[1], 1e-9);
        }
        [TestMethod]
        public void EpcEnEnergieIndexVanEenWoning()
        {
            // 90 m2, 160 m2 loss area, one dwelling: 30000 MJ gas and 9000 MJ electricity, as Berekening_7120 joins chapter 5
            var trace = new RegelgevingTrace();
            double E_P_tot = Formules.E_P_tot(Formules.E_P_del(30000, Tabel5_4.f_P_del(EnergiedragerEnum.Gas), trace)
                + Formules.E_P_del(9000, Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit), trace), 0, 0, 0, trace);
            Assert.AreEqual(53040, E_P_tot, 1e-6);
            double c = Formules.CEPC_EPCreq(new List<double> { 90 }, new List<double> { 1 }, new List<double> { 0.4 }, trace);
            double EPC = Formules.EPC_usi(E_P_tot, Formules.E_P_adm_tot_nb(310, 90, 85, 160, 9000, 1, c, trace), 0.4, trace);
            // 310 * 90 + 85 * 160 + 9000 = 50500, times 0.4 is 20200; 53040 / 20200 * 0.4 gives an
            // EPC of about 1.050.
            Assert.AreEqual(53040 / ((310 * 90 + 85 * 160 + 9000) * 0.4) * 0.4, EPC, 1e-9);
            double EI = Formules.EI_usi(E_P_tot, Formules.E_P_adm_tot_bb(248, 90, 87, 160, 5844, 1, trace), 0.84, trace);
            Assert.AreEqual("A", TabelEnergielabel.LabelKlasseNV(EI));
            // 53040 / 90 is about 589.3, but EP returns 590, so the result is rounded and is not
            // the raw quotient.
            Assert.AreEqual(590, Formules.EP(E_P_tot, 90, trace));
            // A usable area of zero raises the divide-by-zero exception instead of giving
            // infinity.
            Assert.ThrowsException<RegelgevingDelenDoorNulException>(() => Formules.EP(E_P_tot, 0, trace));
        }

        [TestMethod]
        public void FormulesRondenAfEnDelenDoorDeSomVanDeCoefficienten()
        {
            // These formulas also accept a null trace.
            Assert.AreEqual(0.66, Formules.n_gn_ss(2, 1, null), 1e-9);
            Assert.AreEqual(0.60, Formules.g_gl(0.9, 0.7, null), 1e-9);
            // formule 104: 1 * 1 * 100 * (20 - 5) / (100 + 50)
            Assert.AreEqual(10, Formules.DT_int_set_equiv(1, 1, 100, 20, 5, 50, null), 1e-9);
            // D.1,2: 76.65 MJ / (50 * 4200 * 365) * 10^6 is 1, times (60 - 10) / 50, plus 10
            Assert.AreEqual(11, Formules.T_set(76.65, 60, 10, 50, null), 1e-9);
        }

        [TestMethod]
        public void PrimaireFactorenPerEnergiedrager()
        {
            Assert.AreEqual(2.56, Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit));
            Assert.AreEqual(2.56, Tabel5_4.f_P_pr_us(EnergiedragerEnum.Elektriciteit));
            // For electricity, the export factor 2 differs from the delivery factor 2.56.
            Assert.AreEqual(2, Tabel5_4.f_P_exp(EnergiedragerEnum.Elektriciteit));
            // District heating has no delivered primary factor in this table and raises an
            // argument exception.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel5_4.f_P_del(EnergiedragerEnum.Stadsverwarming));
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel5_4.f_P_exp(EnergiedragerEnum.Gas));
            // propane reads its own CO2 row, not district heating's 0
            Assert.AreEqual(0.0613, Tabel5_5.K_CO2(EnergiedragerEnum.Propaan));
            // every carrier in the list is a declared member, so the tables sized by the enum can index it
            Assert.IsTrue(Regelgeving.NEN7120Data.Enumeratie.Energiedragers().All(e => Enum.IsDefined(typeof(EnergiedragerEnum), e)));
        }

        [TestMethod]
        public void TapwatervolumeStaatInVasteVerhoudingTotDeCapaciteit()
        {
            // 45 W/m2 takes 0.588 l/m2 a day, so the meeting function's 15 W/m2 takes a third of it
            Assert.AreEqual(15, Tabel19_1.Q_nd_spec(Regelgeving.GebruiksfunctieEnum.bijeenkomst));
            // A third of 0.588 l/m2 a day is 0.196.
            Assert.AreEqual(0.588 / 3, Tabel19_1.V_nd_spec_day(Regelgeving.GebruiksfunctieEnum.bijeenkomst), 1e-9);
        }

        [TestMethod]
        public void OpwekkingsrendementWordtAfgekapt()
        {
            // 4.40 * 0.75 is 3.2999.. in doubles: the correction keeps it at 3.30 before truncating to 0.05
            Assert.AreEqual(3.30, Tabel14_13.n_gen(VerwarmingssysteemEnum.HRketel, VerwarmingstoestelEnum.CaCo2CoPe, WarmtepompTypeEnum.Monovalent, true,
                OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35, 0.75), 1e-9);
            // A plain electric system gets an efficiency of 1.0, even when the other inputs are
            // unknown.
            Assert.AreEqual(1.0, Tabel14_13.n_gen(VerwarmingssysteemEnum.Elektrisch, VerwarmingstoestelEnum.Onbekend, WarmtepompTypeEnum.Onbekend, false,
                OntwerpaanvoertemperatuurEnum.Onbekend, 1));
        }

        [TestMethod]
        public void OmschrijvingenVanDeRekenwaarden()
        {
            Assert.AreEqual("externe warmtelevering", EnergiedragerEnum.ExterneWarmteLevering.ToStringNL());
            Assert.AreEqual("gas", EnergiedragerEnum.Gas.ToStringNL());
            // The extension is called through the Extensions alias as a static method.
            Assert.AreEqual("CW-1+", Extensions.ToStringNL(CWklasseEnum.CW1plus));
            Assert.AreEqual("convectorverwarming voor een raam met stralingsscherm", WarmteAfgifteEnum.ConvectorRaamMetStralingsscherm.ToStringNL());
        }

        [TestMethod]
        public void RekenkundigAfrondenVolgensBijlageJKiestDeDichtsteTabelwaarde()
        {
            // 62 lies between the steps 60 and 65, 6.4 between 6.0 and 6.5
            Assert.AreEqual(60, Extensions.AfrondenVolgensBijlageJRekenkundig(62), 1e-9);
            // 6.4 is 0.1 from the step 6.5 and 0.4 from 6.0, so it rounds up; 62 is nearer 60 than
            // 65, so it rounds down.
            Assert.AreEqual(6.5, Extensions.AfrondenVolgensBijlageJRekenkundig(6.4), 1e-9);
        }
    }
}
