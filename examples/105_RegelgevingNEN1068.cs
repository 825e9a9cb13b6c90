using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Regelgeving;
using Regelgeving.NEN1068;
using Formules = Regelgeving.NEN1068.Formules;

namespace Examples
{
    /// <summary>
    /// NEN1068 NAAM:A:Rc=R | NAAM:A:U=U | NAAM:A:P=OMTREK:Rc=R ...: the transmission heat loss of
    /// a room or dwelling after NEN 1068:2012. Opaque parts give U from Rc (and the rounded U of
    /// the classic method), windows their U; a part with a perimeter is a ground floor with B'f,
    /// d;f;eq and U;f. Then H;D, H;g and H;T, and the trace.
    /// </summary>
    public static class NEN1068
    {
        const double R_si = 0.13, R_si_vloer = 0.17, d_wand = 0.3;

        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            var trace = new RegelgevingTrace();
            var A_T = new List<double>();
            var U_C = new List<double>();
            double H_g = 0;
            foreach (string[] d in args.Select(a => a.Split(':')))
            {
                double A = double.Parse(d[1], inv);
                var w = d.Skip(2).Select(x => x.Split('=')).ToDictionary(x => x[0], x => double.Parse(x[1], inv));
                if (w.ContainsKey("P"))
                {
                    double B_f = Formules2012.B_f(A, w["P"], trace);
                    double U_f = Formules2012.U_f(Constanten2012.l_gr, B_f, Formules2012.d_f_eq(d_wand, Constanten2012.l_gr, R_si_vloer, w["Rc"], Constanten.R_se, trace), 0, trace);
                    H_g += Formules2012.H_g(A, U_f, new List<double>(), new List<double>(), trace);
                    Console.WriteLine($"{d[0]}: A {A} B'f {B_f.ToString("F2", inv)} U;f {U_f.ToString("F3", inv)}");
                    continue;
                }
                double U = w.ContainsKey("U") ? w["U"] : Formules2012.U_T(R_si, new List<double> { w["Rc"] }, Constanten.R_se, trace);
                A_T.Add(A);
                U_C.Add(Formules2012.U_C(U, 0, trace));
                Console.WriteLine($"{d[0]}: A {A} U {U.ToString("F3", inv)}" + (w.ContainsKey("Rc") ? $" (klassiek {Formules.U(w["Rc"], R_si, Constanten.R_se, null).ToString(inv)})" : ""));
            }
            double H_D = Formules2012.H_D(A_T, U_C, new List<double>(), new List<double>(), new List<double>(), trace);
            double H_T = Formules2012.H_T(H_D, H_g, 0, 0, trace);
            Console.WriteLine($"H_D {H_D.ToString("F2", inv)} W/K, H_g {H_g.ToString("F2", inv)} W/K, H_T {H_T.ToString("F2", inv)} W/K");
            foreach (RegelgevingTraceItem item in trace.Items)
            {
                Console.WriteLine($"  {item.Omschrijving}: {item.Invoer} = {item.Uitvoer}");
            }
        }
    }
}
