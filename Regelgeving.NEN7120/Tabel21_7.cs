/*
 * Looks up F_sh_ob in a 3-row table, where the ratio h_b picks one of three bands and the
 * OrientatieEnum value picks the column. The static constructor fills the shared table once,
 * before the first call, and F_sh_ob only reads it. Z is 1 in every row. For the other
 * orientations the factor falls or holds as h_b moves into a higher band; for example, N goes 0.9,
 * 0.7, 0.5.
 */
using System;

namespace Regelgeving.NEN7120
{
    public static class Tabel21_7
    {
        private static double[,] mtabel;
        static Tabel21_7()
        {
            // Cells not set below stay 0.0. The (int) enum casts must stay within the column
            // count, or SetValue and GetValue throw IndexOutOfRangeException.
            mtabel = new double[3, Enum.GetValues(typeof(OrientatieEnum)).Length];
            mtabel.SetValue(0.9, 0, (int)OrientatieEnum.N);
            mtabel.SetValue(0.85, 0, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.85, 0, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 0, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 0, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 0, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 0, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.7, 1, (int)OrientatieEnum.N);
            mtabel.SetValue(0.65, 1, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.65, 1, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 1, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 1, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 1, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.5, 2, (int)OrientatieEnum.N);
            mtabel.SetValue(0.55, 2, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.55, 2, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.75, 2, (int)OrientatieEnum.W);
            mtabel.SetValue(0.75, 2, (int)OrientatieEnum.O);
            mtabel.SetValue(0.9, 2, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.9, 2, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.Z);
        }

        /// <summary>
        /// An h_b below 0.5 selects row 0, 0.5 up to below 1.0 selects row 1, and 1.0 or above
        /// selects row 2. Example: h_b 0.7 with or = N gives row 1, value 0.7. Negative values fall
        /// into row 0, while NaN fails both tests and lands in row 2.
        /// </summary>
        public static double F_sh_ob(double h_b, OrientatieEnum or)
        {
            int index = 0;

            if (h_b < 0.5)
            {
                index = 0;
            }
            else if (h_b < 1.0)
            {
                index = 1;
            }
            else
            {
                index = 2;
            }
            return Convert.ToDouble(mtabel.GetValue(index, (int)or));
        }
    }
}
