using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Regelgeving;
using Regelgeving.NVN7125;
using Formules = Regelgeving.NVN7125.Formules;

namespace Examples
{
    /// <summary>
    /// NVN7125 Q_ND N_GEN Q_AUX UREN T_CIRC L:T_EXT:F_X:LAMBDA:D_U:D_I:H_A...: the yearly loss of
    /// the main distribution pipes of a heat network, one segment per argument (length m, mean
    /// ambient temperature, factor, insulation lambda, outer and inner diameter m, heat transfer
    /// coefficient), its resistance per segment, and the equivalent generation efficiency for the
    /// yearly demand Q_ND with generation efficiency N_GEN and auxiliary energy Q_AUX (Wh, as the
    /// loss over UREN hours); then the trace.
    /// </summary>
    public static class NVN7125
    {
        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            double[] v = args.Take(5).Select(a => double.Parse(a, inv)).ToArray();
            var segmenten = args.Skip(5).Select(s => s.Split(':').Select(d => double.Parse(d, inv)).ToArray()).ToList();
            var trace = new RegelgevingTrace();

            var R = segmenten.Select(s => Formules.R_HD_dis(s[2], s[3], s[4], s[5], s[6], trace)).ToList();
            double Q_ls = Formules.Q_HD_dis_ls(v[3], segmenten.Select(s => s[0]).ToList(), v[4], segmenten.Select(s => s[1]).ToList(), R, trace);
            double Q_ls_an = Formules.Q_HD_dis_pc_an(new List<double> { Q_ls }, trace);
            double n_equiv = Formules.n_HD_gen_equiv_tot_berekend(v[0], Q_ls_an, 0, v[1], v[2], trace);

            Console.WriteLine($"R_HD_dis {string.Join(" ", R.Select(r => r.ToString("F3", inv)))}, Q_HD_dis_ls {Q_ls.ToString("F1", inv)}, n_HD_gen_equiv_tot {n_equiv.ToString("F3", inv)}");
            foreach (RegelgevingTraceItem item in trace.Items)
            {
                Console.WriteLine($"  {item.Omschrijving}: {item.Invoer} = {item.Uitvoer}");
            }
        }
    }
}
