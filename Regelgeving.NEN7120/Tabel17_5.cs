/*
 * Computes the warming correction factor F_gen from b_gen by piecewise interpolation. The grid
 * points are 0, 0.1, 0.2, 0.3, 0.5 and 1.0, with values 0, 0.1, 0.2, 0.5, 0.8 and 1.0. The
 * accepted range is from 0 up to, but not including, 1.0.
 */
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.5 correctiefactor opwarming
    /// </summary>
    public static class Tabel17_5
    {
        static Tabel17_5()
        {
        }

        /// <summary>
        /// Tabel 17.5 correctiefactor opwarming
        /// </summary>
        public static double F_gen(double b_gen)
        {
            // Negative b_gen throws before any interpolation.
            if (b_gen < 0.0)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            if (b_gen < 0.1)
                return Formules.InterpoleerLineair(b_gen, 0, 0.1, 0, 0.1);
            if (b_gen < 0.2)
                return Formules.InterpoleerLineair(b_gen, 0.1, 0.2, 0.1, 0.2);
            // The curve is steepest here: the value rises from 0.2 to 0.5 over a step of only 0.1
            // in b_gen.
            if (b_gen < 0.3)
                return Formules.InterpoleerLineair(b_gen, 0.2, 0.3, 0.2, 0.5);
            if (b_gen < 0.5)
                return Formules.InterpoleerLineair(b_gen, 0.3, 0.5, 0.5, 0.8);
            if (b_gen < 1.0)
                return Formules.InterpoleerLineair(b_gen, 0.5, 1.0, 0.8, 1.0);
            // b_gen of 1.0 or more throws, and so does NaN. The end value 1.0 of the grid is
            // therefore never returned.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
   }
}
