/*
 * Looks up F_sh_ob in a 3-row table, where the ratio h_b picks one of three bands and the
 * OrientatieEnum value picks the column. The static constructor fills the shared table once,
 * before the first call, and F_sh_ob only reads it. The factors rise toward 1 as h_b grows. Row 2
 * is 1 for all eight orientations set here, so any h_b of 1.0 or more returns 1 for them.
 */
using System;

namespace Regelgeving.NEN7120
{
    public static class Tabel21_9
    {
        private static double[,] mtabel;
        static Tabel21_9()
        {
            // Cells not set below stay 0.0. The (int) enum casts must stay within the column
            // count, or SetValue and GetValue throw IndexOutOfRangeException.
            mtabel = new double[3, Enum.GetValues(typeof(OrientatieEnum)).Length];
            mtabel.SetValue(0.6, 0, (int)OrientatieEnum.N);
            mtabel.SetValue(0.65, 0, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.65, 0, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.8, 0, (int)OrientatieEnum.W);
            mtabel.SetValue(0.8, 0, (int)OrientatieEnum.O);
            mtabel.SetValue(0.9, 0, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.9, 0, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.N);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 1, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 1, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 1, (int)OrientatieEnum.Z);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.N);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.NW);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.NO);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.W);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.Z);

       }

        /// <summary>
        /// An h_b below 0.5 selects row 0, 0.5 up to below 1.0 selects row 1, and 1.0 or above
        /// selects row 2. Example: h_b exactly 0.5 with or = W gives row 1, value 0.85, and h_b 1.2
        /// gives 1. NaN fails both tests and lands in row 2.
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
