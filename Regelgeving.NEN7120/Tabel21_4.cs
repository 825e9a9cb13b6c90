/*
 * Looks up a factor F_sh_ob in a 13-row table. The value hellingshoek is snapped to the nearest
 * 15-degree step to pick the row, and the given OrientatieEnum picks the column. The static
 * constructor fills the shared table mtabel once, before the first call to F_sh_ob, and nothing
 * writes to it afterwards, so every call reads the same values. F_sh_ob finds a row index through
 * a chain of band tests and returns 1 directly for the lowest and highest bands. Otherwise it
 * converts the boxed array element back to double. Every stored factor lies between 0.75 and 1.
 */
using System;

namespace Regelgeving.NEN7120
{
    public static class Tabel21_4
    {
        /// <summary>
        /// The row is the 15-degree step, 0 to 12, matching the "graden" labels in F_sh_ob. The
        /// column is the integer value of an OrientatieEnum member. Any cell not set in the
        /// constructor keeps the default 0.0.
        /// </summary>
        private static double[,] mtabel;
        static Tabel21_4()
        {
            // The column count follows the number of OrientatieEnum members. The (int) casts used
            // as column indices therefore work only while those values run from 0 to count minus
            // 1; any other value makes SetValue or GetValue throw IndexOutOfRangeException.
            // Integer literals such as 1 are widened to double by Array.SetValue.
            mtabel = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];
            // Row 0 (0 degrees) holds factor 1 for every orientation.
            mtabel.SetValue(1, 0, (int)OrientatieEnum.N);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.NW);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.NO);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.W);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 0, (int)OrientatieEnum.Z);
            // Rows 1 to 3 (15, 30 and 45 degrees) hold the same eight values. Only Z keeps 1, and
            // NW and NO are lowest at 0.85.
            mtabel.SetValue(0.9, 1, (int)OrientatieEnum.N);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.85, 1, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.9, 1, (int)OrientatieEnum.W);
            mtabel.SetValue(0.9, 1, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 1, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 1, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 1, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.9, 2, (int)OrientatieEnum.N);
            mtabel.SetValue(0.85, 2, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.85, 2, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.9, 2, (int)OrientatieEnum.W);
            mtabel.SetValue(0.9, 2, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 2, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 2, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 2, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.9, 3, (int)OrientatieEnum.N);
            mtabel.SetValue(0.85, 3, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.85, 3, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.9, 3, (int)OrientatieEnum.W);
            mtabel.SetValue(0.9, 3, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 3, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 3, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 3, (int)OrientatieEnum.Z);
            // Rows 4 to 7 (60 to 105 degrees) repeat one set, which lowers NW and NO to 0.8 and W
            // and O to 0.85.
            mtabel.SetValue(0.9, 4, (int)OrientatieEnum.N);
            mtabel.SetValue(0.8, 4, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.8, 4, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 4, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 4, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 4, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 4, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 4, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.9, 5, (int)OrientatieEnum.N);
            mtabel.SetValue(0.8, 5, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.8, 5, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 5, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 5, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 5, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 5, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 5, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.9, 6, (int)OrientatieEnum.N);
            mtabel.SetValue(0.8, 6, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.8, 6, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 6, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 6, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 6, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 6, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 6, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.9, 7, (int)OrientatieEnum.N);
            mtabel.SetValue(0.8, 7, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.8, 7, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 7, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 7, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 7, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 7, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 7, (int)OrientatieEnum.Z);
            // Rows 8 and 9 (120 and 135 degrees) bring N, NW and NO all down to 0.75.
            mtabel.SetValue(0.75, 8, (int)OrientatieEnum.N);
            mtabel.SetValue(0.75, 8, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.75, 8, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 8, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 8, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 8, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 8, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 8, (int)OrientatieEnum.Z);
            mtabel.SetValue(0.75, 9, (int)OrientatieEnum.N);
            mtabel.SetValue(0.75, 9, (int)OrientatieEnum.NW);
            mtabel.SetValue(0.75, 9, (int)OrientatieEnum.NO);
            mtabel.SetValue(0.85, 9, (int)OrientatieEnum.W);
            mtabel.SetValue(0.85, 9, (int)OrientatieEnum.O);
            mtabel.SetValue(0.95, 9, (int)OrientatieEnum.ZW);
            mtabel.SetValue(0.95, 9, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 9, (int)OrientatieEnum.Z);
            // Rows 10 to 12 (150 degrees and up) are 1 for every orientation again.
            mtabel.SetValue(1, 10, (int)OrientatieEnum.N);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.NW);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.NO);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.W);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 10, (int)OrientatieEnum.Z);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.N);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.NW);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.NO);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.W);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 11, (int)OrientatieEnum.Z);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.N);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.NW);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.NO);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.W);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.O);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.ZW);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.ZO);
            mtabel.SetValue(1, 12, (int)OrientatieEnum.Z);
        }

        /// <summary>
        /// Band edges sit halfway between 15-degree steps, so step k covers from 15k minus 7.5 up
        /// to, but not including, 15k plus 7.5. Example: hellingshoek 40 fails &lt; 37.5 and passes
        /// &lt; 52.5, giving index 3 (45 degrees). With or = NW the result is 0.85.
        /// </summary>
        public static double F_sh_ob(double hellingshoek, OrientatieEnum or)
        {
            int index = 0;

            // Any value below 7.5, negatives included, returns 1 without touching the table. So
            // does 172.5 and above, through the final else. A NaN angle fails every < test and
            // also ends in that else, returning 1.
            if (hellingshoek < 7.5)
            {
                // 0 graden
                return 1;
            }
            else if (hellingshoek < 22.5)
            {
                // 15 graden
                index = 1;
            }
            else if (hellingshoek < 37.5)
            {
                // 30 graden
                index = 2;
            }
            else if (hellingshoek < 52.5)
            {
                // 45 graden
                index = 3;
            }
            else if (hellingshoek < 67.5)
            {
                // 60 graden
                index = 4;
            }
            else if (hellingshoek < 82.5)
            {
                // 75 graden
                index = 5;
            }
            else if (hellingshoek < 97.5)
            {
                // 90 graden
                index = 6;
            }
            else if (hellingshoek < 112.5)
            {
                // 105 graden
                index = 7;
            }
            else if (hellingshoek < 127.5)
            {
                // 120 graden
                index = 8;
            }
            else if (hellingshoek < 142.5)
            {
                // 135 graden
                index = 9;
            }
            else if (hellingshoek < 157.5)
            {
                // 150 graden
                index = 10;
            }
            else if (hellingshoek < 172.5)
            {
                // 165 graden
                index = 11;
            }
            else
            {
                // 180 graden
                return 1;
            }

            return Convert.ToDouble(mtabel.GetValue(index, (int)or));
        }
    }
}
