using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Regelgeving;
using Regelgeving.Bouwbesluit;
using Regelgeving.GGG97;
using Formules = Regelgeving.GGG97.Formules;

namespace Examples
{
    /// <summary>
    /// GGG97 BRON L VR T0 NAAM:S:R63,R125,R250,R500,R1000,R2000,R4000...: the facade sound insulation of a room
    /// after GGG 97 as 101's Berekening takes it: per element and octave band the indoor level from the outdoor
    /// load L (dB) less the source spectrum of table 2 (BronspectrumEnum), the element's R and area S against the
    /// room's absorption (volume VR m³, reverberation T0 s); the room level, GA;r and GA;k,r against the
    /// requirement L - Tabel3_1.GA_kg_req - 2. An R of 999 leaves the band out.
    /// </summary>
    public static class GGG97
    {
        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            var bron = (BronspectrumEnum)Enum.Parse(typeof(BronspectrumEnum), args[0]);
            double L = double.Parse(args[1], inv), Vr = double.Parse(args[2], inv), T0 = double.Parse(args[3], inv);
            var trace = new RegelgevingTrace();
            var Lbinj = new List<double>();
            double Sur = 0;
            foreach (string[] d in args.Skip(4).Select(a => a.Split(':')))
            {
                double S = double.Parse(d[1], inv);
                List<double> R = d[2].Split(',').Select(r => double.Parse(r, inv)).ToList();
                Sur += S;
                for (int i = 0; i < R.Count; i++)
                {
                    if (R[i] == 999) continue;
                    double Lbuji = Formules.Lbuji(Formules.Lbui(L, Tabel2.Cbi(i, bron), null), 0, 0, null);
                    Lbinj.Add(Formules.Lbinji(Lbuji, R[i], S, Formules.A(Vr, T0, null), trace));
                }
                Console.WriteLine($"{d[0]}: S {S} m², Lbin per band {string.Join(" ", Lbinj.Skip(Lbinj.Count - R.Count(r => r != 999)).Select(l => l.ToString("F1", inv)))}");
            }
            double LbinA = Formules.LbinA(Lbinj, trace);
            double GAr = L - LbinA;
            double GAkr = Formules.GAkr(GAr, Vr, 331.8, T0, Sur, trace);
            double eis = L - Tabel3_1.GA_kg_req(GebruiksfunctieEnum.Woonfunctie, LawaaiSoortEnum.Wegverkeer, false) - 2.0;
            Console.WriteLine($"LbinA {LbinA.ToString("F1", inv)} dB, GA;r {GAr.ToString("F1", inv)} dB, GA;k,r {GAkr.ToString("F1", inv)} dB, eis {eis.ToString("F1", inv)} dB: {(GAkr < eis ? "voldoet niet" : "voldoet")}");
        }
    }
}
