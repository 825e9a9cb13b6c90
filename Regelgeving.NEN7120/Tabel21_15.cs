/*
 * Gives a factor for an angle and an OrientatieEnum value by reading one cell of a grid with 13
 * rows and one column per enum member. The static constructor fills the grid once, before the
 * class is first used. F_sh_ob picks the row by rounding the angle to a 15-degree step and the
 * column by casting the enum to int. Assigned values run from 0.65 to 1.
 */
namespace Regelgeving.NEN7120
{
    using System;

    public static class Tabel21_15
    {
        /// <summary>
        /// The row is the angle step and the column is the enum's integer value; only the static
        /// constructor writes here.
        /// </summary>
        private static double[,] mtabel;

        static Tabel21_15()
        {
            // Only columns 0 to 7 are assigned below. If OrientatieEnum has fewer members,
            // construction throws; if it has more, those columns read as 0.0.
            mtabel = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];
            // Row 0 is 0.7 throughout.
            mtabel.SetValue(0.7, 0, 4);
            mtabel.SetValue(0.7, 0, 3);
            mtabel.SetValue(0.7, 0, 5);
            mtabel.SetValue(0.7, 0, 2);
            mtabel.SetValue(0.7, 0, 6);
            mtabel.SetValue(0.7, 0, 1);
            mtabel.SetValue(0.7, 0, 7);
            mtabel.SetValue(0.7, 0, 0);
            // In rows 1 to 3, columns 3 and 5 (0.65) sit below column 4 (0.7). Columns 2/6 are
            // 0.8, 1/7 are 0.9, and column 0 is 1.
            mtabel.SetValue(0.7, 1, 4);
            mtabel.SetValue(0.65, 1, 3);
            mtabel.SetValue(0.65, 1, 5);
            mtabel.SetValue(0.8, 1, 2);
            mtabel.SetValue(0.8, 1, 6);
            mtabel.SetValue(0.9, 1, 1);
            mtabel.SetValue(0.9, 1, 7);
            mtabel.SetValue(1, 1, 0);
            mtabel.SetValue(0.7, 2, 4);
            mtabel.SetValue(0.65, 2, 3);
            mtabel.SetValue(0.65, 2, 5);
            mtabel.SetValue(0.8, 2, 2);
            mtabel.SetValue(0.8, 2, 6);
            mtabel.SetValue(0.9, 2, 1);
            mtabel.SetValue(0.9, 2, 7);
            mtabel.SetValue(1, 2, 0);
            mtabel.SetValue(0.7, 3, 4);
            mtabel.SetValue(0.65, 3, 3);
            mtabel.SetValue(0.65, 3, 5);
            mtabel.SetValue(0.8, 3, 2);
            mtabel.SetValue(0.8, 3, 6);
            mtabel.SetValue(0.9, 3, 1);
            mtabel.SetValue(0.9, 3, 7);
            mtabel.SetValue(1, 3, 0);
            // Rows 4 to 7 share one profile: 0.7 in columns 2 to 6, 0.85 in columns 1 and 7, and 1
            // in column 0.
            mtabel.SetValue(0.7, 4, 4);
            mtabel.SetValue(0.7, 4, 3);
            mtabel.SetValue(0.7, 4, 5);
            mtabel.SetValue(0.7, 4, 2);
            mtabel.SetValue(0.7, 4, 6);
            mtabel.SetValue(0.85, 4, 1);
            mtabel.SetValue(0.85, 4, 7);
            mtabel.SetValue(1, 4, 0);
            mtabel.SetValue(0.7, 5, 4);
            mtabel.SetValue(0.7, 5, 3);
            mtabel.SetValue(0.7, 5, 5);
            mtabel.SetValue(0.7, 5, 2);
            mtabel.SetValue(0.7, 5, 6);
            mtabel.SetValue(0.85, 5, 1);
            mtabel.SetValue(0.85, 5, 7);
            mtabel.SetValue(1, 5, 0);
            mtabel.SetValue(0.7, 6, 4);
            mtabel.SetValue(0.7, 6, 3);
            mtabel.SetValue(0.7, 6, 5);
            mtabel.SetValue(0.7, 6, 2);
            mtabel.SetValue(0.7, 6, 6);
            mtabel.SetValue(0.85, 6, 1);
            mtabel.SetValue(0.85, 6, 7);
            mtabel.SetValue(1, 6, 0);
            mtabel.SetValue(0.7, 7, 4);
            mtabel.SetValue(0.7, 7, 3);
            mtabel.SetValue(0.7, 7, 5);
            mtabel.SetValue(0.7, 7, 2);
            mtabel.SetValue(0.7, 7, 6);
            mtabel.SetValue(0.85, 7, 1);
            mtabel.SetValue(0.85, 7, 7);
            mtabel.SetValue(1, 7, 0);
            // Rows 8 and 9 are 0.9 in every column except column 0.
            mtabel.SetValue(0.9, 8, 4);
            mtabel.SetValue(0.9, 8, 3);
            mtabel.SetValue(0.9, 8, 5);
            mtabel.SetValue(0.9, 8, 2);
            mtabel.SetValue(0.9, 8, 6);
            mtabel.SetValue(0.9, 8, 1);
            mtabel.SetValue(0.9, 8, 7);
            mtabel.SetValue(1, 8, 0);
            mtabel.SetValue(0.9, 9, 4);
            mtabel.SetValue(0.9, 9, 3);
            mtabel.SetValue(0.9, 9, 5);
            mtabel.SetValue(0.9, 9, 2);
            mtabel.SetValue(0.9, 9, 6);
            mtabel.SetValue(0.9, 9, 1);
            mtabel.SetValue(0.9, 9, 7);
            mtabel.SetValue(1, 9, 0);
            // Rows 10 to 12 are 1 everywhere, so the enum value has no effect there.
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
        /// The row is the nearest 15-degree step, with ties rounded up. For example, 22.5 fails
        /// &lt; 7.5 and &lt; 22.5 and passes &lt; 37.5, so row 2 is used; with column 3 the result
        /// is 0.65.
        /// </summary>
        public static double F_sh_ob(double hellingshoek, OrientatieEnum or)
        {
            // The initial 0 is always overwritten, since exactly one branch of the chain runs.
            int hoek = 0;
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
                // Any angle of 172.5 or more lands here, as does NaN, because none of the < tests
                // hold for it.
                hoek = 12; // 180
            }

            // An enum value whose integer falls outside the column range makes GetValue throw
            // IndexOutOfRangeException.
            return Convert.ToDouble(mtabel.GetValue(hoek, (int)or));
        }
    }
}
