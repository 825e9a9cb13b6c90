/*
 * Looks up a factor from a fixed grid of 13 angle rows by one column per OrientatieEnum member.
 * The static constructor fills the grid once, before the first call, and F_sh_ob only reads it,
 * rounding the angle to a 15-degree row and using the enum's integer value as the column. Every
 * assigned value lies between 0.5 and 1.
 */
namespace Regelgeving.NEN7120
{
    using System;

    public static class Tabel21_13
    {
        private static double[,] mtabel;

        static Tabel21_13()
        {
            // The column count comes from the enum, but the fills below use columns 0 to 7
            // directly. With fewer than eight members a SetValue call throws and the type cannot
            // be initialised; with more, the extra columns keep the default 0.0.
            mtabel = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];
            // Row 0 is 0.6 in every column. In every row, columns 3 and 5, 2 and 6, and 1 and 7
            // get the same value.
            mtabel.SetValue(0.6, 0, 4);
            mtabel.SetValue(0.6, 0, 3);
            mtabel.SetValue(0.6, 0, 5);
            mtabel.SetValue(0.6, 0, 2);
            mtabel.SetValue(0.6, 0, 6);
            mtabel.SetValue(0.6, 0, 1);
            mtabel.SetValue(0.6, 0, 7);
            mtabel.SetValue(0.6, 0, 0);
            // Rows 1 to 3 run 0.55, 0.6, 0.75, 0.95 and 1, moving from column 4 out to column 0.
            mtabel.SetValue(0.55, 1, 4);
            mtabel.SetValue(0.6, 1, 3);
            mtabel.SetValue(0.6, 1, 5);
            mtabel.SetValue(0.75, 1, 2);
            mtabel.SetValue(0.75, 1, 6);
            mtabel.SetValue(0.95, 1, 1);
            mtabel.SetValue(0.95, 1, 7);
            mtabel.SetValue(1, 1, 0);
            mtabel.SetValue(0.55, 2, 4);
            mtabel.SetValue(0.6, 2, 3);
            mtabel.SetValue(0.6, 2, 5);
            mtabel.SetValue(0.75, 2, 2);
            mtabel.SetValue(0.75, 2, 6);
            mtabel.SetValue(0.95, 2, 1);
            mtabel.SetValue(0.95, 2, 7);
            mtabel.SetValue(1, 2, 0);
            mtabel.SetValue(0.55, 3, 4);
            mtabel.SetValue(0.6, 3, 3);
            mtabel.SetValue(0.6, 3, 5);
            mtabel.SetValue(0.75, 3, 2);
            mtabel.SetValue(0.75, 3, 6);
            mtabel.SetValue(0.95, 3, 1);
            mtabel.SetValue(0.95, 3, 7);
            mtabel.SetValue(1, 3, 0);
            // Rows 4 to 7 lower columns 4, 3/5 and 1/7 to 0.5, 0.55 and 0.9.
            mtabel.SetValue(0.5, 4, 4);
            mtabel.SetValue(0.55, 4, 3);
            mtabel.SetValue(0.55, 4, 5);
            mtabel.SetValue(0.75, 4, 2);
            mtabel.SetValue(0.75, 4, 6);
            mtabel.SetValue(0.9, 4, 1);
            mtabel.SetValue(0.9, 4, 7);
            mtabel.SetValue(1, 4, 0);
            mtabel.SetValue(0.5, 5, 4);
            mtabel.SetValue(0.55, 5, 3);
            mtabel.SetValue(0.55, 5, 5);
            mtabel.SetValue(0.75, 5, 2);
            mtabel.SetValue(0.75, 5, 6);
            mtabel.SetValue(0.9, 5, 1);
            mtabel.SetValue(0.9, 5, 7);
            mtabel.SetValue(1, 5, 0);
            mtabel.SetValue(0.5, 6, 4);
            mtabel.SetValue(0.55, 6, 3);
            mtabel.SetValue(0.55, 6, 5);
            mtabel.SetValue(0.75, 6, 2);
            mtabel.SetValue(0.75, 6, 6);
            mtabel.SetValue(0.9, 6, 1);
            mtabel.SetValue(0.9, 6, 7);
            mtabel.SetValue(1, 6, 0);
            mtabel.SetValue(0.5, 7, 4);
            mtabel.SetValue(0.55, 7, 3);
            mtabel.SetValue(0.55, 7, 5);
            mtabel.SetValue(0.75, 7, 2);
            mtabel.SetValue(0.75, 7, 6);
            mtabel.SetValue(0.9, 7, 1);
            mtabel.SetValue(0.9, 7, 7);
            mtabel.SetValue(1, 7, 0);
            // Rows 8 and 9 narrow the spread to 0.75 through 0.95, with column 0 still at 1.
            mtabel.SetValue(0.75, 8, 4);
            mtabel.SetValue(0.75, 8, 3);
            mtabel.SetValue(0.75, 8, 5);
            mtabel.SetValue(0.85, 8, 2);
            mtabel.SetValue(0.85, 8, 6);
            mtabel.SetValue(0.95, 8, 1);
            mtabel.SetValue(0.95, 8, 7);
            mtabel.SetValue(1, 8, 0);
            mtabel.SetValue(0.75, 9, 4);
            mtabel.SetValue(0.75, 9, 3);
            mtabel.SetValue(0.75, 9, 5);
            mtabel.SetValue(0.85, 9, 2);
            mtabel.SetValue(0.85, 9, 6);
            mtabel.SetValue(0.95, 9, 1);
            mtabel.SetValue(0.95, 9, 7);
            mtabel.SetValue(1, 9, 0);
            // From row 10 on, every column is 1, so the enum value no longer changes the result.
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
        /// Rounds hellingshoek to the nearest multiple of 15 by testing it against the midpoints in
        /// rising order, so a value exactly on a midpoint goes to the higher row. For example, 40
        /// fails &lt; 37.5 and passes &lt; 52.5, which gives row 3; with column 2 the result is
        /// 0.75.
        /// </summary>
        public static double F_sh_ob(double hellingshoek, OrientatieEnum or)
        {
            int hoek = 0;
            // No lower bound is checked, so any negative angle lands in row 0.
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
                // This branch is also reached for values above 180 and for NaN, since every < test
                // with NaN is false.
                hoek = 12; // 180
            }

            // The enum's underlying integer is used as the column; an integer outside the grid
            // makes GetValue throw IndexOutOfRangeException.
            return Convert.ToDouble(mtabel.GetValue(hoek, (int)or));
        }
    }
}
