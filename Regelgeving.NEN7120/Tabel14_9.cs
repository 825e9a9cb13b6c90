/*
 * Looks up the heat-loss correction factor F_gen by piecewise-linear interpolation over a fixed
 * grid of b values. One of two 13-point curves is chosen by whether the installation is
 * individual. The grid steps by 0.05 up to 0.20 and then by 0.10 up to 1.0. Inputs of 1.0 or more
 * return the last entry, which is 1 on both curves.
 */
using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 14.9 correctiefactor warmteverlies
    /// </summary>
    public static class Tabel14_9
    {
        private static List<double> mtabel1;
        private static List<double> mtabel2;

        static Tabel14_9()
        {
            // Entry i belongs to grid point i of 0, 0.05, 0.10, 0.15, 0.20, 0.30 … 1.0. Both lists
            // must keep exactly 13 entries to match the branches in F_gen.
            mtabel1 = new List<double>() { 0.0, 0.15, 0.30, 0.43, 0.55, 0.75, 0.85, 0.95, 0.98, 1, 1, 1, 1 };
            mtabel2 = new List<double>() { 0.0, 0.12, 0.25, 0.35, 0.48, 0.79, 0.91, 0.92, 0.94, 0.95, 0.97, 0.98, 1 };
        }

        /// <summary>
        /// Correctiefactor warmteverlies. Rekening houdend met het opwarmen van ventilatielucht door warmteverliezen aan de omgeving wordt
        /// van F_gen maximaal 1.0. De waarden zijn in voorkomende gevallen na interpolatie te bepalen op basis van onderstaande tabel.
        /// </summary>
        public static double F_gen(double b, bool individueleInstallatie)
        {
            // individueleInstallatie true uses mtabel1, and false uses mtabel2.
            List<double> tabel = mtabel1;
            if (!individueleInstallatie)
                tabel = mtabel2;
            // Each branch passes b with the bounds of its interval and the two neighbouring
            // entries. Example: b = 0.25 on mtabel1 passes bounds 0.20 and 0.30 with values 0.55
            // and 0.75. A negative b also enters the first branch, outside that branch's 0 to 0.05
            // interval.
            if (b == 0.0)
                return tabel[0];
            else if (b < 0.05)
                return Formules.InterpoleerLineair(b, 0.00, 0.05, tabel[0], tabel[1]);
            else if (b < 0.10)
                return Formules.InterpoleerLineair(b, 0.05, 0.10, tabel[1], tabel[2]);
            else if (b < 0.15)
                return Formules.InterpoleerLineair(b, 0.10, 0.15, tabel[2], tabel[3]);
            else if (b < 0.20)
                return Formules.InterpoleerLineair(b, 0.15, 0.20, tabel[3], tabel[4]);
            else if (b < 0.30)
                return Formules.InterpoleerLineair(b, 0.20, 0.30, tabel[4], tabel[5]);
            else if (b < 0.40)
                return Formules.InterpoleerLineair(b, 0.30, 0.40, tabel[5], tabel[6]);
            else if (b < 0.50)
                return Formules.InterpoleerLineair(b, 0.40, 0.50, tabel[6], tabel[7]);
            else if (b < 0.60)
                return Formules.InterpoleerLineair(b, 0.50, 0.60, tabel[7], tabel[8]);
            else if (b < 0.70)
                return Formules.InterpoleerLineair(b, 0.60, 0.70, tabel[8], tabel[9]);
            else if (b < 0.80)
                return Formules.InterpoleerLineair(b, 0.70, 0.80, tabel[9], tabel[10]);
            else if (b < 0.90)
                return Formules.InterpoleerLineair(b, 0.80, 0.90, tabel[10], tabel[11]);
            else if (b < 1.0)
                return Formules.InterpoleerLineair(b, 0.90, 1.00, tabel[11], tabel[12]);
            // Reached for b of 1.0 or more, and also for NaN, because every comparison above is
            // false for NaN.
            return tabel[tabel.Count - 1];
        }
    }
}
