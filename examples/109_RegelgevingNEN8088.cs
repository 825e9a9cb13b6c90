/*
 * Derives the ventilation flow of one zone from command-line inputs. The steps are the dwelling
 * shape types from the UITVOERING text, the area-weighted per-function values, the system flow,
 * the infiltration, and their total. Each formula call writes a step to one shared trace, which is
 * printed at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Regelgeving;
using Regelgeving.NEN8088;
using Formules = Regelgeving.NEN8088.Formules;

namespace Examples
{
    /// <summary>
    /// NEN8088 UITVOERING BOUWJAAR L B H SYSTEEM FUNCTIE=A...: the ventilation flow of one zone with
    /// the given usage functions (GebruiksfunctieEnum name = area m²), as the NEN 7120 calculation
    /// asks it: per-function q_g;spec and f_T weighted over the zone, the system flow for
    /// VentilatiesysteemEnum SYSTEEM, the infiltration from the building description, size and
    /// year, and the total; then the trace.
    /// </summary>
    public static class NEN8088
    {
        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            string uitvoering = args[0];
            int bouwjaar = int.Parse(args[1]);
            double L = double.Parse(args[2], inv), B = double.Parse(args[3], inv), H = double.Parse(args[4], inv);
            var systeem = (VentilatiesysteemEnum)Enum.Parse(typeof(VentilatiesysteemEnum), args[5]);
            // Each argument from the seventh on is FUNCTIE=AREA, for example "Woonfunctie=120".
            // Names parse case-sensitively, and areas parse with the invariant culture.
            var functies = args.Skip(6).Select(f => f.Split('='))
                .Select(f => ((GebruiksfunctieEnum)Enum.Parse(typeof(GebruiksfunctieEnum), f[0]), double.Parse(f[1], inv))).ToList();
            var trace = new RegelgevingTrace();

            // All four types are derived from the same UITVOERING text.
            var woning = Analyse.BepaalWoningType(uitvoering);
            var verdieping = Analyse.BepaalVerdiepingType(uitvoering);
            var dak = Analyse.BepaalDakType(uitvoering);
            var gevel = Analyse.BepaalGevelType(uitvoering);
            // Any storey type other than Enkellaags counts as multi-storey for the table 1 lookup.
            bool meerlaags = verdieping != VerdiepingEnum.Enkellaags;
            Console.WriteLine($"{uitvoering}: woning {woning}, verdieping {verdieping}, dak {dak}, gevel {gevel}");

            // A and the two per-function lists below come from the same ordered list, so index i
            // refers to the same function in all three.
            List<double> A = functies.Select(f => f.Item2).ToList();
            double A_g = Formules.A_g_zone(A, trace);
            double q_g = Formules.q_vg_spec_zone(A, functies.Select(f => Tabel1.q_g_spec(f.Item1, meerlaags)).ToList(), A_g, trace);
            double f_T = Formules.f_T_zone(A, functies.Select(f => Tabel1.f_T(f.Item1)).ToList(), A_g, trace);
            // Both control systems are Standaard; the other inputs are fixed values.
            double f_reg = Tabel2.f_reg(systeem, VentilatieregelsysteemEnum.Standaard, VentilatieregelsysteemEnum.Standaard, false, 0, false);
            // The airtightness factor uses the class without ducts.
            double q_sys = Formules.q_ve_sys_reken(Tabel4.f_kan(LuchtdichtheidsklasseEnum.ZonderKanaal), f_reg, Tabel2.f_sys(systeem), f_T, q_g, A_g, trace);

            double q_v10 = Formules.q_v10_spec(Tabel12.f_type(woning, dak, verdieping), Tabel11.f_jaar(bouwjaar), Tabel12.q_v10_spec_reken(verdieping, dak), trace);
            double q_inf = Formules.q_ve_inf(Formules.f_wind(L, B, H, trace), Tabel9.f_type2(verdieping, dak, gevel, 1), Tabel10.f_inf(systeem, 1), q_v10, A_g, 1, trace);
            // Only the system flow and the infiltration feed the total; the two other terms are
            // zero.
            double q_tot = Formules.q_ve_tot(q_sys, 0, 0, q_inf, trace);

            Console.WriteLine($"A_g {A_g.ToString("F1", inv)} m², q_g;spec {q_g.ToString("F3", inv)}, f_T {f_T.ToString("F3", inv)}, {systeem.ToStringNL()}");
            Console.WriteLine($"q_ve;sys {q_sys.ToString("F2", inv)}, q_v10;spec {q_v10.ToString("F3", inv)}, q_ve;inf {q_inf.ToString("F2", inv)}, q_ve;tot {q_tot.ToString("F2", inv)} dm³/s");
            foreach (RegelgevingTraceItem item in trace.Items)
            {
                Console.WriteLine($"  {item.Omschrijving}: {item.Invoer} = {item.Uitvoer}");
            }
        }
    }
}
