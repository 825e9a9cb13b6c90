/*
 * Turns a fraction and a month index into a factor from 0 to 1. Fractions at or beyond 0 and 1
 * return directly. Other fractions take the two entries of an 11-point table, in steps of 0.1,
 * that bracket the fraction and pass them with their x positions to Formules.InterpoleerLineair.
 */
using Regelgeving.NTA8800;
using Regelgeving.CommonData;
using System;
namespace Regelgeving.NTA8800
{
    internal static class Table10_16
    {
        static double[] mTableWinter = new double[]{
            0,
            0.49,
            0.78,
            0.93,
            0.98,
            1,
            1,
            1,
            1,
            1,
            1};
        static double[] mTableSummer = new double[]{
            0,
            0.34,
            0.54,
            0.68,
            0.77,
            0.84,
            0.9,
            0.93,
            0.96,
            0.98,
            1};

        internal static double f_C_gen_i_mi(double Beta_C_gen_i_pref, int mi)
        {
            // let op: in dit kleine blokje zit een LOT aan afronding, wat lastig is na te maken: zie Formules.Q_C_gen_out_mi
            if (Beta_C_gen_i_pref <= 0) return 0;
            if (Beta_C_gen_i_pref >= 1) return 1;
            // For a fraction strictly between 0 and 1 the truncating cast equals the floor, so
            // indInf runs 0 to 9 and indInf + 1 stays inside the 11 entries; e.g. 0.25 gives
            // indInf 2, x0 0.2, x1 0.3 and the winter entries 0.78 and 0.93.
            Int32 indInf = (int)(Beta_C_gen_i_pref * 10);
            double x0 = Math.Floor(Beta_C_gen_i_pref * 10) / 10; // 0-0.1-0.2-...-1
            double x1 = x0 + 0.1;
            if (mi >= 6 && mi <= 8) // zomermaanden
                return Formules.InterpoleerLineair(Beta_C_gen_i_pref, x0, x1, mTableSummer[indInf], mTableSummer[indInf + 1]);
            else
                return Formules.InterpoleerLineair(Beta_C_gen_i_pref, x0, x1, mTableWinter[indInf], mTableWinter[indInf + 1]);
        }

    }
}
