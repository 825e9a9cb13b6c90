using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.GGG97
{
    /// <summary>
    /// Level formulas in dB. Every term written 10log here goes through the private Log10, which
    /// already multiplies by ten.
    /// </summary>
    public static class Formules
    {
        /// <summary>
        ///  Bepaal het indirecte verblijfsruimte binnenniveau
        /// </summary>
        public static double Lbui(double LbuA, double Cbi, RegelgevingTrace trace = null)
        { 
            double Resu = LbuA - Cbi;

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Lbui", string.Concat(LbuA.ToString(), " - ", Cbi.ToString()), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal het binnenniveau per oktaafband per gebouwdeel
        /// </summary>
        public static double Lbuji(double Lbui, double CLj, double Cgji, RegelgevingTrace trace = null)
        {
            double Resu = Lbui - CLj - Cgji;

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Lbuji", string.Concat(Lbui.ToString(), " - ", CLj.ToString(), " - ", Cgji.ToString()), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal het direct binnenniveau per gebouwdeel
        /// per indirecte verbindign
        /// </summary>
        public static double Lbinji(double Lbuji, double R, double S, double A, RegelgevingTrace trace = null)
        {
            // Log10 returns 0 when S / A is not positive, so a zero area leaves that term out
            // rather than giving -Infinity. A of zero gives S / A = +Infinity, which passes
            // through.
            double Resu = Lbuji + 3 - R + Log10(S / A);

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Lbinji", string.Concat(Lbuji.ToString(), " + 3 - ", R.ToString(), " + 10log(", S.ToString(), " / ", A.ToString(), ")"), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// bepaal de som van alle geluidisolaties
        /// te gebruiken als geluidisolatie tussen
        /// geluidbron (buitenlucht) en geluidontvanger
        /// (verblijfsruimte)
        /// </summary>
        public static double RA(List<double> R, List<double> Cb, RegelgevingTrace trace = null)
        {
            double Resu = 0;

            // Only throws when the counts differ and R also has a length other than 7. With R at 7
            // entries and a shorter Cb, Cb[i] throws out of range.
            if (R.Count != Cb.Count && R.Count != 7)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

            string s_trace = string.Empty;
            for (int i = 0; i < R.Count; i++)
            {
                // Energy sum of the transmission terms. Example: R + Cb of 30 and 30 gives 10^-3 +
                // 10^-3 = 0.002, and -10log(0.002) ≈ 27 dB.
                Resu += Math.Pow(10, -((R[i] + Cb[i]) / 10.0));
                if (s_trace != string.Empty) s_trace += " + ";
                s_trace += "(10^-((" + R[i].ToString() + " + " + Cb[i].ToString() + ") / 10)";
            }

            // Empty lists leave the sum at 0; Log10 then returns 0, so RA becomes 0 (shown as -0).
            Resu = -Log10(Resu);

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Ra", "-10log(" + s_trace + ")", Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal het direct binnenniveau voor het gebouwdeel 'verblijfsruimte'
        /// van de deelberekening geluidisolatie luchtgeluid door buitenlucht
        /// </summary>
        public static double Lbinji(double Lbuji, double Dne, double Csk1, double Csk2, double lsk, double A, RegelgevingTrace trace = null)
        {
			// Suskast variant. The surface term is 10 * lsk against A. Csk1 and Csk2 lower the
			// effective Dne.
			double Resu = Lbuji + 3 - (Dne - Csk1 - Csk2) + Log10((10 * lsk) / A);

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Lbinji", string.Concat(Lbuji.ToString(), " + 3 - (", Dne.ToString(), " - ", Csk1.ToString(), " - ", Csk2.ToString(), ") + 10log(10*", lsk.ToString(), " / ", A.ToString(), ")"), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal de waarde voor Csk1
        /// </summary>
        public static double Csk1(double H, double D, double DneA, RegelgevingTrace trace = null)
        {
            // bepaal DneA
            double DneA_KL = DneA;
            // Clamps DneA to 35..45 so the factor (45 - DneA) stays between 0 and 10.
            if (DneA < 35)
                DneA_KL = 35;
            else if (DneA > 45)
                DneA_KL = 45;

			// Example: H / D = 0.5 with DneA clamped to 35 gives 1.5 + 0.5 * 0.4 * 10 = 3.5. D of
			// 0 gives Infinity or NaN.
			double Resu = 1.5 + (H / D) * 0.4 * (45 - DneA_KL);

			if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Csk1", string.Concat("1.5 + ((", H.ToString(), " / ", D.ToString(), ") * 0.4 * (45 - ", DneA_KL.ToString(), "))"), Resu.ToString()));

			return Resu;
        }

        /// <summary>
        /// Bepaal het direct binnenniveau voor gebouwdeel 'verblijfsruimte'
        /// voor de deelberekening luchtgeluiislolatie luchtgeluid door buitenlucht
        /// </summary>
        public static double Lbinji(double Lbuji, double R1, double R2, double S1, double S2, double A2, double A, RegelgevingTrace trace = null)
        {
			// Two paths in series: part 2 radiates into the room with absorption A, part 1 into
			// the room with A2.
			double Resu = Lbuji + 3 - R2 + Log10(S2 / A) - R1 + Log10(S1 / A2);

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("Lbinji", string.Concat(Lbuji.ToString(), " + 3 - ", R2.ToString(), " + 10log(", S2.ToString(), " / ", A.ToString(), ") - ", R1.ToString(), " + 10log(", S1.ToString(), " / ", A2.ToString(), ")"), Resu.ToString()));
       
            return Resu;
        }

        /// <summary>
        /// Bepaal de waarde van A
        /// </summary>
        public static double A(double Vr, double T0, RegelgevingTrace trace = null)
        {
            // Example: Vr 60 with T0 0.5 gives 60 / 3 = 20. T0 of 0 gives Infinity.
            double Resu = Vr / (6 * T0);

			if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("A", string.Concat(Vr.ToString(), " / (6 *", T0.ToString(), ")"), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Somatie van alle Lbin per gebouwdeel voor de geluidisolatie luchtgeluid door buitenlucht op de verblijfsruimte
        /// </summary>
        public static double LbinA(List<double> Lbin, RegelgevingTrace trace = null)
        {
            double Resu = 0;

            string s_trace = string.Empty;
            for (int i = 0; i < Lbin.Count; i++)
            {
                // Energetic sum of levels. Two entries of 30 dB give 10log(2000) ≈ 33 dB. An empty
                // list gives 0.
                Resu += Math.Pow(10, Lbin[i] / 10.0);
                if (s_trace != string.Empty) s_trace += " + ";
                s_trace += "10^(" + Lbin[i].ToString() + "/10)";
            }

            Resu = Log10(Resu);

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("LbinA", "10log(" + s_trace + ")", Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal de geluidwering van de kamer GAkr, onderdeel van de de deelberekening: nagalmtijd
        /// </summary>
        public static double GAkr(double GAr, double Vr, double c, double T0, double Sur, RegelgevingTrace trace = null)
        {
            // A non-positive argument makes Log10 return 0, leaving GAkr equal to GAr.
            double Resu = GAr - Log10((55.3 * Vr) / (c * T0 * Sur));

			if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("GAkr", string.Concat(GAr.ToString(), " - 10log((55.3 * ", Vr.ToString(), ") / (", c.ToString(), " * ", T0.ToString(), " * ", Sur.ToString(), "))"), Resu.ToString()));

            return Resu;
        }

        /// <summary>
        /// Bepaal de totale geluidwering van de kamer GAkg, onderdeel van de de deelberekening: nagalmtijd
        /// </summary>
        public static double GAkg(List<double> Vr, double c, double T0, double Sutot, List<double> GAr, RegelgevingTrace trace = null)
        {
            double Resu = 0.0;

            // check param
            if (Vr.Count != GAr.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

			string s_trace = string.Empty;
			for (int i = 0; i < Vr.Count; i++)
            {
                // Sutot is shared by all terms; a zero c, T0 or Sutot makes the terms infinite or
                // NaN.
                Resu += ((55.3 * Vr[i]) / (c * T0 * Sutot)) * Math.Pow(10, -(GAr[i] / 10));
                if (s_trace != string.Empty) s_trace += " + ";
				s_trace += "((55.3 * " + Vr[i].ToString() + ") / (" + c.ToString() + " * " + T0.ToString() + " * " + Sutot.ToString() + ") * 10^-" + GAr[i].ToString() + "/10))";
			}

            // If nothing is summed, Log10 of 0 returns 0, so GAkg is 0.
            Resu = -Log10(Resu);

			if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("GAkg", "-10log(" + s_trace + ")", Resu.ToString()));

            return Resu;
        }

        #region logica methoden

        /// <summary>
        /// eigen Log10 methode: 10 * log10, 0 bij niet-positieve invoer
        /// </summary>
        private static double Log10(double dbl)
        {
            double Resu = 0.0;

            // Non-positive input returns 0 instead of NaN or -Infinity, so callers' sums stay
            // finite.
            if (dbl > 0)
                Resu = 10 * Math.Log10(dbl);

            return Resu;
        }
        #endregion
    }
}
