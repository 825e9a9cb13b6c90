/*
 * Reads each file as name/value lines and sums primary energy and CO2 over the lines that name an
 * energy carrier. The remaining named values then give EP, EPC and energy index with their labels.
 * A failure in one file is printed with its exception type, and the next file is still processed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Regelgeving;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Formules = Regelgeving.NEN7120.Formules;

namespace Examples
{
    /// <summary>
    /// RegelgevingNEN7120 FILE...: EP, EPC, energy index and labels of a dwelling from a file of
    /// "name value" lines (Ag, Als, woningen, CEPC, EPCeis, then delivered MJ per carrier), through
    /// NEN 7120's chapter 5 formulas and tables with the allowances Berekening_7120 uses.
    /// </summary>
    public static class RegelgevingNEN7120
    {
        public static void Run(string[] args)
        {
            foreach (string pad in args)
            {
                try { Console.WriteLine(pad + ": " + Bereken(File.ReadAllLines(pad))); }
                catch (Exception e) { Console.WriteLine(pad + ": " + e.GetType().Name + ": " + e.Message); }
            }
        }

        public static string Bereken(string[] regels)
        {
            var w = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            var trace = new RegelgevingTrace();
            double som_E_P_del = 0, co2 = 0;
            foreach (string regel in regels)
            {
                string[] d = regel.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines without exactly two tokens, such as blank lines or text containing spaces,
                // are skipped.
                if (d.Length != 2) continue;
                double waarde = double.Parse(d[1], CultureInfo.InvariantCulture);
                // Carrier names match the enum case-sensitively, while other keys go into a
                // case-insensitive dictionary. A repeated carrier adds to the sums; a repeated key
                // keeps its last value.
                if (Enum.TryParse(d[0], out EnergiedragerEnum ci))
                {
                    som_E_P_del += Formules.E_P_del(waarde, Tabel5_4.f_P_del(ci), trace);
                    co2 += waarde * Tabel5_5.K_CO2(ci);
                }
                else w[d[0]] = waarde;
            }
            // A missing Ag, Als or woningen throws here, and Run reports the error for this file.
            double Ag = w["Ag"], Als = w["Als"], n = w["woningen"];
            double E_P_tot = Formules.E_P_tot(som_E_P_del, 0, 0, 0, trace);
            double EP = Formules.EP(E_P_tot, Ag, trace);

            // A small average dwelling size picks the other constant pair. For example, Ag 120
            // over 2 dwellings is 60 m² each, below 70, so 160 and 19500 are used. With zero
            // dwellings the division is never reached.
            bool klein = n > 0 && Ag / n < 70;
            double c = Formules.CEPC_EPCreq(new List<double> { Ag }, new List<double> { w["CEPC"] }, new List<double> { w["EPCeis"] }, trace);
            double adm_nb = Formules.E_P_adm_tot_nb(klein ? 160 : 310, Ag, 85, Als, klein ? 19500 : 9000, n, c, trace);
            double EPC = Formules.EPC_usi(E_P_tot, adm_nb, w["EPCeis"], trace);

            // Same test with a threshold of 74 m² and a separate pair of constants for the index
            // allowance.
            bool klein_bb = n > 0 && Ag / n < 74;
            double adm_bb = Formules.E_P_adm_tot_bb(klein_bb ? 185 : 248, Ag, 87, Als, klein_bb ? 10501 : 5844, n, trace);
            double EI = Formules.EI_usi(E_P_tot, adm_bb, Formules.C_EI(new List<double> { Ag }, new List<double> { 0.84 }, trace), trace);

            return string.Format(CultureInfo.InvariantCulture, "EP;tot {0:0} MJ, EP {1} MJ/m2, EPC {2:0.00} (label {3}), EI {4:0.00} (label {5}), CO2 {6:0} kg, {7} trace items",
                E_P_tot, EP, EPC, TabelEnergielabel.LabelKlasseIndicatief(EPC), EI, TabelEnergielabel.LabelKlasseNV(EI), co2, trace.Items.Count);
        }
    }
}
