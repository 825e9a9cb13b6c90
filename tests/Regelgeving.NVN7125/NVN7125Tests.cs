/*
 * Tests heat-network distribution loss and the equivalent generation efficiency. Two pipe
 * resistances from R_HD_dis feed Q_HD_dis_ls over 8760 hours, the yearly sum of that loss feeds
 * n_HD_gen_equiv_tot_berekend, and one trace gathers the entries of all of these calls. The second
 * test covers the zero-efficiency checks, the historic and per-case efficiency variants, list
 * length checks and T_cs_avg.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NVN7125;
using Formules = Regelgeving.NVN7125.Formules;

namespace Dh.Tests.RegelgevingNVN7125
{
    [TestClass]
    public class NVN7125Tests
    {
        [TestMethod]
        public void WarmtenetVerliesEnEquivalentRendement()
        {
            var trace = new RegelgevingTrace();
            // Both diameter pairs, 0.2/0.1 and 0.25/0.125, have ratio 2, so the log term is ln 2
            // in each expected R.
            var R = new List<double> { Formules.R_HD_dis(1, 0.031, 0.2, 0.1, 2.5, trace), Formules.R_HD_dis(1, 0.035, 0.25, 0.125, 2.5, trace) };
            // The loss per pipe is length x (70 - ground temperature) / R: 120 x 60 / R1 and 80 x
            // 55 / R2, summed and multiplied by the hours.
            double Q_ls = Formules.Q_HD_dis_ls(8760, new List<double> { 120, 80 }, 70, new List<double> { 10, 15 }, R, trace);
            double n = Formules.n_HD_gen_equiv_tot_berekend(250e6, Formules.Q_HD_dis_pc_an(new List<double> { Q_ls }, trace), 0, 0.95, 1.5e6, trace);

            double R1 = Math.Log(2) / (2 * Math.PI * 0.035) + 1 / (Math.PI * 2.5 * 0.2);
            double R2 = Math.Log(2) / (2 * Math.PI * 0.035) + 1 / (Math.PI * 2.5 * 0.25);
            Assert.AreEqual(R1, R[0], 1e-9);
            Assert.AreEqual(R2, R[1], 1e-9);
            Assert.AreEqual(8760 * (120 * 60 / R1 + 80 * 55 / R2), Q_ls, 1e-3);
            // The efficiency is the delivered heat over (delivered + loss) / 0.95 plus the extra
            // 1.5e6.
            Assert.AreEqual(250e6 / ((250e6 + Q_ls) / 0.95 + 1.5e6), n, 1e-12);
            // Every trace item carries the "7125:" prefix.
            Assert.IsTrue(trace.Items.TrueForAll(i => i.Omschrijving.StartsWith("7125:")));
        }

        [TestMethod]
        public void Rendementen_ControlesEnVerliesVerdeling()
        {
            Assert.ThrowsException<RegelgevingDelenDoorNulException>(() => Formules.n_HD_gen_equiv_tot_hist(100, 10, 5, 0, 2, null));
            Assert.ThrowsException<RegelgevingDelenDoorNulException>(() => Formules.n_HD_gen_equiv_tot_hist_berekend(100, 5, 0, 2, null));
            // (100 - 10 - 5) / (100 / 0.9 + 2), so both subtracted terms reduce the numerator.
            Assert.AreEqual(85 / (100 / 0.9 + 2), Formules.n_HD_gen_equiv_tot_hist(100, 10, 5, 0.9, 2, null), 1e-12);
            Assert.AreEqual(90 / (100 / 0.9 + 2), Formules.n_HD_gen_equiv_pc(100, 10, 0.9, 2, null), 1e-12);
            Assert.ThrowsException<RegelgevingArgumentException>(() => Formules.Q_HD_dis_ls(1, new List<double> { 1 }, 70, new List<double>(), new List<double> { 1 }, null));
            // The average is 2 above the argument: 10 gives 12.
            Assert.AreEqual(12.0, Formules.T_cs_avg(10, null), 1e-12);
        }
    }
}
