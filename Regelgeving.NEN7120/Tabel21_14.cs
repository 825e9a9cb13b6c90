/*
 * Returns a factor from a 13-row grid, with one row per 15-degree angle step from 0 to 180 and one
 * column per OrientatieEnum member. The static constructor runs once before first use and sets
 * every addressed cell. F_sh_ob then reads a single cell, chosen by the rounded angle and the
 * enum's integer value. Assigned values range from 0.6 to 1, and no method here changes them after
 * construction.
 */
namespace Regelgeving.NEN7120
{
    using System;

    public static class Tabel21_14
    {
        /// <summary>
        /// All callers share these values; nothing outside the static constructor assigns to it.
        /// </summary>
        private static double[,] mtabel;

        static Tabel21_14()
        {
            // The cells are set with fixed column indexes 0 to 7, so OrientatieEnum needs at least
            // eight members for construction to succeed. Any column beyond 7 stays 0.0.
            mtabel = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];
            // Row 0 holds 0.6 for every column.
            mtabel.SetValue(0.6, 0, 4);
            mtabel.SetValue(0.6, 0, 3);
            mtabel.SetValue(0.6, 0, 5);
            mtabel.SetValue(0.6, 0, 2);
            mtabel.SetValue(0.6, 0, 6);
            mtabel.SetValue(0.6, 0, 1);
            mtabel.SetValue(0.6, 0, 7);
            mtabel.SetValue(0.6, 0, 0);
            // Rows 1 to 3 keep columns 4, 3 and 5 at 0.6, then raise columns 2 and 6 to 0.75, 1
            // and 7 to 0.95, and column 0 to 1. Paired columns stay equal in every row.
            mtabel.SetValue(0.6, 1, 4);
            mtabel.SetValue(0.6, 1, 3);
            mtabel.SetValue(0.6, 1, 5);
            mtabel.SetValue(0.75, 1, 2);
            mtabel.SetValue(0.75, 1, 6);
            mtabel.SetValue(0.95, 1, 1);
            mtabel.SetValue(0.95, 1, 7);
            mtabel.SetValue(1, 1, 0);
            mtabel.SetValue(0.6, 2, 4);
            mtabel.SetValue(0.6, 2, 3);
            mtabel.SetValue(0.6, 2, 5);
            mtabel.SetValue(0.75, 2, 2);
            mtabel.SetValue(0.75, 2, 6);
            mtabel.SetValue(0.95, 2, 1);
            mtabel.SetValue(0.95, 2, 7);
            mtabel.SetValue(1, 2, 0);
            mtabel.SetValue(0.6, 3, 4);
            mtabel.SetValue(0.6, 3, 3);
            mtabel.SetValue(0.6, 3, 5);
            mtabel.SetValue(0.75, 3, 2);
            mtabel.SetValue(0.75, 3, 6);
            mtabel.SetValue(0.95, 3, 1);
            mtabel.SetValue(0.95, 3, 7);
            mtabel.SetValue(1, 3, 0);
            // Rows 4 and 5 differ from the rows above only in columns 1 and 7, which fall to 0.9.
            mtabel.SetValue(0.6, 4, 4);
            mtabel.SetValue(0.6, 4, 3);
            mtabel.SetValue(0.6, 4, 5);
            mtabel.SetValue(0.75, 4, 2);
            mtabel.SetValue(0.75, 4, 6);
            mtabel.SetValue(0.9, 4, 1);
            mtabel.SetValue(0.9, 4, 7);
            mtabel.SetValue(1, 4, 0);
            mtabel.SetValue(0.6, 5, 4);
            mtabel.SetValue(0.6, 5, 3);
            mtabel.SetValue(0.6, 5, 5);
            mtabel.SetValue(0.75, 5, 2);
            mtabel.SetValue(0.75, 5, 6);
            mtabel.SetValue(0.9, 5, 1);
            mtabel.SetValue(0.9, 5, 7);
            mtabel.SetValue(1, 5, 0);
            // Row 6 lowers columns 2/6 to 0.7 and 1/7 to 0.85.
            mtabel.SetValue(0.6, 6, 4);
            mtabel.SetValue(0.6, 6, 3);
            mtabel.SetValue(0.6, 6, 5);
            mtabel.SetValue(0.7, 6, 2);
            mtabel.SetValue(0.7, 6, 6);
            mtabel.SetValue(0.85, 6, 1);
            mtabel.SetValue(0.85, 6, 7);
            mtabel.SetValue(1, 6, 0);
            // Row 7 breaks the rising pattern: column 4 is 0.9, above the 0.8 of columns 2, 3, 5
            // and 6.
            mtabel.SetValue(0.9, 7, 4);
            mtabel.SetValue(0.8, 7, 3);
            mtabel.SetValue(0.8, 7, 5);
            mtabel.SetValue(0.8, 7, 2);
            mtabel.SetValue(0.8, 7, 6);
            mtabel.SetValue(0.9, 7, 1);
            mtabel.SetValue(0.9, 7, 7);
            mtabel.SetValue(1, 7, 0);
            // Rows 8 and 9 are 0.9, except for 0.95 in columns 1 and 7 and 1 in column 0.
            mtabel.SetValue(0.9, 8, 4);
            mtabel.SetValue(0.9, 8, 3);
            mtabel.SetValue(0.9, 8, 5);
            mtabel.SetValue(0.9, 8, 2);
            mtabel.SetValue(0.9, 8, 6);
            mtabel.SetValue(0.95, 8, 1);
            mtabel.SetValue(0.95, 8, 7);
            mtabel.SetValue(1, 8, 0);
            mtabel.SetValue(0.9, 9, 4);
            mtabel.SetValue(0.9, 9, 3);
            mtabel.SetValue(0.9, 9, 5);
            mtabel.SetValue(0.9, 9, 2);
            mtabel.SetValue(0.9, 9, 6);
            mtabel.SetValue(0.95, 9, 1);
            mtabel.SetValue(0.95, 9, 7);
            mtabel.SetValue(1, 9, 0);
            // Rows 10 to 12 are 1 in every column.
            mtabel.SetValue(1, 10, 4);
            mtabel.SetValue(1, 10, 3);
            mtabel.SetValue(1, 10, 5);
            mtabel.SetValue(1, 10, 2);
            mtabel.SetValue(1, 10, 6);
            mtabel.SetValue(1, 10, 1);
            mtabel.SetValue(1, 10, 7);
            mtabel.SetValue(1, 10, 0);
            mtabel.SetValue(1, 11, 4);
            mtabel.SetValue(1, 11, 3);
            mtabel.SetValue(1, 11, 5);
            mtabel.SetValue(1, 11, 2);
            mtabel.SetValue(1, 11, 6);
            mtabel.SetValue(1, 11, 1);
            mtabel.SetValue(1, 11, 7);
            mtabel.SetValue(1, 11, 0);
            mtabel.SetValue(1, 12, 4);
            mtabel.SetValue(1, 12, 3);
            mtabel.SetValue(1, 12, 5);
            mtabel.SetValue(1, 12, 2);
            mtabel.SetValue(1, 12, 6);
            mtabel.SetValue(1, 12, 1);
            mtabel.SetValue(1, 12, 7);
            mtabel.SetValue(1, 12, 0);
        }

        /// <summary>
        /// Each branch covers a 15-degree band centred on its row's angle and open at the top, so
        /// 97.5 is not below 97.5 and falls in row 7. With an angle of 100 and column 4, the result
        /// is 0.9.
        /// </summary>
        public static double F_sh_ob(double hellingshoek, OrientatieEnum or)
        {
            int hoek = 0;
            // Negative angles stop at this first test and use row 0.
            if (hellingshoek < 7.5)
            {
                hoek = 0; // 0
            }
            else if (hellingshoek < 22.5)
            {
                hoek = 1; // 15
            }
            else if (hellingshoek < 37.5)
            {
                hoek = 2; // 30
            }
            else if (hellingshoek < 52.5)
            {
                hoek = 3; //45
            }
            else if (hellingshoek < 67.5)
            {
                hoek = 4; // 60
            }
            else if (hellingshoek < 82.5)
            {
                hoek = 5; // 75
            }
            else if (hellingshoek < 97.5)
            {
                hoek = 6; // 90
            }
            else if (hellingshoek < 112.5)
            {
                hoek = 7; // 105
            }
            else if (hellingshoek < 127.5)
            {
                hoek = 8; // 120
            }
            else if (hellingshoek < 142.5)
            {
                hoek = 9; // 135
            }
            else if (hellingshoek < 157.5)
            {
                hoek = 10; // 150
            }
            else if (hellingshoek < 172.5)
            {
                hoek = 11; // 165
            }
            else
            {
                // This branch covers 172.5 and above with no upper limit, and also NaN, which
                // fails every comparison.
                hoek = 12; // 180
            }

            // An enum value whose integer lies outside 0 to the column count minus one makes
            // GetValue throw.
            return Convert.ToDouble(mtabel.GetValue(hoek, (int)or));
        }
    }
}
