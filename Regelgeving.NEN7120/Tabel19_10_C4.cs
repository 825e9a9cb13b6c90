/*
 * Interpolates Q_sol;45zuid;an from a 10 by 13 grid indexed by collector area A_col and by
 * Q_dis_an. The static constructor fills the grid once. Q_sol_45zuid_an picks the bracketing rows
 * for A_col and the bracketing columns for Q_dis_an, blends across Q_dis_an within each of the two
 * rows, and then blends across A_col. Areas at or below the first row's area reuse that row, and
 * inputs past the last row or column pin both bounds to it.
 */
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel C.4.
    /// </summary>
    public static class Tabel19_10_C4
    {
        /// <summary>
        /// Row r stands for area 1.5 when r = 0 and r + 1 for r = 1..9, as the A_col brackets below
        /// assume. Column c stands for Q_dis_an 0 when c = 0 and 4000 + 2000·c for c = 1..12.
        /// </summary>
        static double[,] mtabel;

        static Tabel19_10_C4()
        {
            mtabel = new double[10,13];
            // Column 0 is 0 in every row, so below Q_dis_an 6000 the interpolation runs from zero
            // up to the 6000 column.
            mtabel.SetValue ( 0 , 0 , 0 );
            mtabel.SetValue ( 2401, 0 , 1 );
            mtabel.SetValue ( 2756 , 0 , 2 );
            mtabel.SetValue ( 2955 , 0 , 3 );
            mtabel.SetValue ( 3080 , 0 , 4 );
            mtabel.SetValue ( 3163 , 0 , 5 );
            mtabel.SetValue ( 3222 , 0 , 6 );
            mtabel.SetValue ( 3266 , 0 , 7 );
            mtabel.SetValue ( 3300 , 0 , 8 );
            mtabel.SetValue ( 3326 , 0 , 9 );
            mtabel.SetValue ( 3348 , 0 , 10 );
            mtabel.SetValue ( 3365 , 0 , 11 );
            mtabel.SetValue ( 3380 , 0 , 12 );

            mtabel.SetValue ( 0 , 1 , 0 );
            mtabel.SetValue ( 2874 , 1 , 1 );
            mtabel.SetValue ( 3357 , 1 , 2 );
            mtabel.SetValue ( 3705 , 1 , 3 );
            mtabel.SetValue ( 3927 , 1 , 4 );
            mtabel.SetValue ( 4078 , 1 , 5 );
            mtabel.SetValue ( 4187 , 1 , 6 );
            mtabel.SetValue ( 4269 , 1 , 7 );
            mtabel.SetValue ( 4331 , 1 , 8 );
            mtabel.SetValue ( 4381 , 1 , 9 );
            mtabel.SetValue ( 4421 , 1 , 10 );
            mtabel.SetValue ( 4454 , 1 , 11 );
            mtabel.SetValue ( 4482 , 1 , 12 );

            mtabel.SetValue ( 0 , 2 , 0 );
            mtabel.SetValue ( 3584 , 2 , 1 );
            mtabel.SetValue ( 4416 , 2 , 2 );
            mtabel.SetValue ( 4860 , 2 , 3 );
            mtabel.SetValue ( 5295 , 2 , 4 );
            mtabel.SetValue ( 5626 , 2 , 5 );
            mtabel.SetValue ( 5870 , 2 , 6 );
            mtabel.SetValue ( 6055 , 2 , 7 );
            mtabel.SetValue ( 6199 , 2 , 8 );
            mtabel.SetValue ( 6314 , 2 , 9 );
            mtabel.SetValue ( 6409 , 2 , 10 );
            mtabel.SetValue ( 6486 , 2 , 11 );
            mtabel.SetValue ( 6552 , 2 , 12 );

            mtabel.SetValue ( 0 , 3 , 0 );
            mtabel.SetValue ( 3838 , 3 , 1 );
            mtabel.SetValue ( 4897 , 3 , 2 );
            mtabel.SetValue ( 5827 , 3 , 3 );
            mtabel.SetValue ( 6450 , 3 , 4 );
            mtabel.SetValue ( 6850 , 3 , 5 );
            mtabel.SetValue ( 7251 , 3 , 6 );
            mtabel.SetValue ( 7569 , 3 , 7 );
            mtabel.SetValue ( 7820 , 3 , 8 );
            mtabel.SetValue ( 8023 , 3 , 9 );
            mtabel.SetValue ( 8190 , 3 , 10 );
            mtabel.SetValue ( 8329 , 3 , 11 );
            mtabel.SetValue ( 8447 , 3 , 12 );

            mtabel.SetValue ( 0 , 4 , 0 );
            mtabel.SetValue ( 4018 , 4 , 1 );
            mtabel.SetValue ( 5149 , 4 , 2 );
            mtabel.SetValue ( 6187 , 4 , 3 );
            mtabel.SetValue ( 7144 , 4 , 4 );
            mtabel.SetValue ( 7967 , 4 , 5 );
            mtabel.SetValue ( 8460 , 4 , 6 );
            mtabel.SetValue ( 8839 , 4 , 7 );
            mtabel.SetValue ( 9216 , 4 , 8 );
            mtabel.SetValue ( 9524 , 4 , 9 );
            mtabel.SetValue ( 9779 , 4, 10 );
            mtabel.SetValue ( 9993 , 4, 11 );
            mtabel.SetValue (10175 , 4, 12 );

            mtabel.SetValue ( 0 , 5 , 0 );
            mtabel.SetValue ( 4166 , 5 , 1 );
            mtabel.SetValue ( 5350 , 5 , 2 );
            mtabel.SetValue ( 6454 , 5 , 3 );
            mtabel.SetValue ( 7479 , 5 , 4 );
            mtabel.SetValue ( 8465 , 5 , 5 );
            mtabel.SetValue ( 9340 , 5 , 6 );
            mtabel.SetValue (10054 , 5 , 7 );
            mtabel.SetValue (10462 , 5 , 8 );
            mtabel.SetValue (10834 , 5 , 9 );
            mtabel.SetValue (11189 , 5 , 10 );
            mtabel.SetValue (11488 , 5 , 11 );
            mtabel.SetValue (11744 , 5 , 12 );

            mtabel.SetValue ( 0 , 6 , 0 );
            mtabel.SetValue ( 4318 , 6 , 1 );
            mtabel.SetValue ( 5504 , 6 , 2 );
            mtabel.SetValue ( 6671 , 6 , 3 );
            mtabel.SetValue ( 7757 , 6 , 4 );
            mtabel.SetValue ( 8773 , 6 , 5 );
            mtabel.SetValue ( 9770 , 6 , 6 );
            mtabel.SetValue (10670 , 6 , 7 );
            mtabel.SetValue (11490 , 6 , 8 );
            mtabel.SetValue (12103 , 6 , 9 );
            mtabel.SetValue (12464 , 6 , 10 );
            mtabel.SetValue (12828 , 6 , 11 );
            mtabel.SetValue (13166 , 6 , 12 );

            mtabel.SetValue ( 0 , 7 , 0 );
            mtabel.SetValue ( 4472 , 7 , 1 );
            mtabel.SetValue ( 5662 , 7 , 2 );
            mtabel.SetValue ( 6826 , 7 , 3 );
            mtabel.SetValue ( 7984 , 7 , 4 );
            mtabel.SetValue ( 9060 , 7 , 5 );
            mtabel.SetValue (10069 , 7 , 6 );
            mtabel.SetValue (11061 , 7 , 7 );
            mtabel.SetValue (12001 , 7 , 8 );
            mtabel.SetValue (12850 , 7 , 9 );
            mtabel.SetValue (13607 , 7 , 10 );
            mtabel.SetValue (14114 , 7 , 11 );
            mtabel.SetValue (14467 , 7 , 12 );

            mtabel.SetValue ( 0 , 8 , 0 );
            mtabel.SetValue ( 4599 , 8 , 1 );
            mtabel.SetValue ( 5823 , 8 , 2 );
            mtabel.SetValue ( 6999 , 8 , 3 );
            mtabel.SetValue ( 8154 , 8 , 4 );
            mtabel.SetValue ( 9293 , 8 , 5 );
            mtabel.SetValue (10362 , 8 , 6 );
            mtabel.SetValue (11366 , 8 , 7 );
            mtabel.SetValue (12354 , 8 , 8 );
            mtabel.SetValue (13330 , 8 , 9 );
            mtabel.SetValue (14189 , 8 , 10 );
            mtabel.SetValue (15017 , 8 , 11 );
            mtabel.SetValue (15686 , 8 , 12 );

            mtabel.SetValue ( 0 , 9 , 0 );
            mtabel.SetValue ( 4698 , 9 , 1 );
            mtabel.SetValue ( 5994 , 9 , 2 );
            mtabel.SetValue ( 7164 , 9 , 3 );
            mtabel.SetValue ( 8322 , 9 , 4 );
            mtabel.SetValue ( 9473 , 9 , 5 );
            mtabel.SetValue (10601 , 9 , 6 );
            mtabel.SetValue (11664 , 9 , 7 );
            mtabel.SetValue (12664 , 9 , 8 );
            mtabel.SetValue (13649 , 9 , 9 );
            mtabel.SetValue (14625 , 9 , 10 );
            mtabel.SetValue (15527 , 9 , 11 );
            mtabel.SetValue (16362 , 9 , 12 );
        }

        /// <summary>
        /// Bepaalt Q_sol;45zuid;an door lineaire interpolatie in tabel C.4,
        /// eerst naar Q_dis_an en daarna naar A_col.
        /// </summary>
        /// <param name="A_col">Oppervlakte A_col.</param>
        /// <param name="Q_dis_an">Q_dis_an.</param>
        /// <returns>Q_sol;45zuid;an.</returns>
        public static double Q_sol_45zuid_an(double A_col, double Q_dis_an)
        {
            // i and j are the lower and upper rows for A_col, and k and l the lower and upper
            // columns for Q_dis_an. x1..x2 and q1..q2 are the matching axis values.
            int i = 0;
            int j = 0;
            int k = 0;
            int l = 0;
            double x1 = 0;
            double x2 = 0;
            double q1 = 0;
            double q2 = 0;
            // Brackets use <=, so a value exactly on a boundary falls in the lower bracket and
            // lands on its upper end. For example, A_col = 2 gives rows 0 and 1 with x2 = 2, which
            // is row 1 exactly. Zero and negative areas also land in this first bracket.
            if (A_col <= 1.5)
            {
                // Both bounds are row 0, so for any A_col up to 1.5 the two row values are equal
                // and the result is the 1.5 row, since blending between equal values returns that
                // value.
                x1 = 0;
                x2 = 1.5;
                i = 0;
                j = 0;
            }
            else if (A_col <= 2)
            {
                x1 = 1.5;
                x2 = 2;
                i = 0;
                j = 1;
            }
            else if (A_col <= 3)
            {
                x1 = 2;
                x2 = 3;
                i = 1;
                j = 2;
            }
            else if (A_col <= 4)
            {
                x1 = 3;
                x2 = 4;
                i = 2;
                j = 3;
            }
            else if (A_col <= 5)
            {
                x1 = 4;
                x2 = 5;
                i = 3;
                j = 4;
            }
            else if (A_col <= 6)
            {
                x1 = 5;
                x2 = 6;
                i = 4;
                j = 5;
            }
            else if (A_col <= 7)
            {
                x1 = 6;
                x2 = 7;
                i = 5;
                j = 6;
            }
            else if (A_col <= 8)
            {
                x1 = 7;
                x2 = 8;
                i = 6;
                j = 7;
            }
            else if (A_col <= 9)
            {
                x1 = 8;
                x2 = 9;
                i = 7;
                j = 8;
            }
            else if (A_col <= 10)
            {
                x1 = 9;
                x2 = 10;
                i = 8;
                j = 9;
            }
            else
            {
                // Above 10, both row indices are 9 and x1 equals x2, so no row beyond the last is
                // read.
                x1 = 10;
                x2 = 10;
                i = 9;
                j = 9;
            }

            // Column brackets are 2000 wide from 6000 to 28000. The first bracket spans 0..6000
            // and also takes negative Q_dis_an.
            if (Q_dis_an <= 6000)
            {
                q1 = 0;
                q2 = 6000;
                k = 0;
                l = 1;
            }
            else if (Q_dis_an <= 8000)
            {
                q1 = 6000;
                q2 = 8000;
                k = 1;
                l = 2;
            }
            else if (Q_dis_an <= 10000)
            {
                q1 = 8000;
                q2 = 10000;
                k = 2;
                l = 3;
            }
            else if (Q_dis_an <= 12000)
            {
                q1 = 10000;
                q2 = 12000;
                k = 3;
                l = 4;
            }
            else if (Q_dis_an <= 14000)
            {
                q1 = 12000;
                q2 = 14000;
                k = 4;
                l = 5;
            }
            else if (Q_dis_an <= 16000)
            {
                q1 = 14000;
                q2 = 16000;
                k = 5;
                l = 6;
            }
            else if (Q_dis_an <= 18000)
            {
                q1 = 16000;
                q2 = 18000;
                k = 6;
                l = 7;
            }
            else if (Q_dis_an <= 20000)
            {
                q1 = 18000;
                q2 = 20000;
                k = 7;
                l = 8;
            }
            else if (Q_dis_an <= 22000)
            {
                q1 = 20000;
                q2 = 22000;
                k = 8;
                l = 9;
            }
            else if (Q_dis_an <= 24000)
            {
                q1 = 22000;
                q2 = 24000;
                k = 9;
                l = 10;
            }
            else if (Q_dis_an <= 26000)
            {
                q1 = 24000;
                q2 = 26000;
                k = 10;
                l = 11;
            }
            else if (Q_dis_an <= 28000)
            {
                q1 = 26000;
                q2 = 28000;
                k = 11;
                l = 12;
            }
            else
            {
                // Past 28000 both columns are 12 and q1 equals q2, the same pinning as for areas
                // above 10.
                q1 = 28000;
                q2 = 28000;
                k = 12;
                l = 12;
            }
            // These are the four corners of the cell; the first index is the row (area) and the
            // second the column (Q_dis_an).
            double qwm11 = mtabel[i, k];
            double qwm12 = mtabel[i, l];
            double qwm21 = mtabel[j, k];
            double qwm22 = mtabel[j, l];
            // Example: A_col 2.5 and Q_dis_an 7000 select rows 1 and 2 and columns 1 and 2. The
            // corners are 2874 and 3357 in row 1, and 3584 and 4416 in row 2. 7000 lies midway
            // between 6000 and 8000, so straight-line blending gives 3115.5 and 4000.
            double qwm1 = Regelgeving.Formules.InterpoleerLineair(Q_dis_an, q1, q2, qwm11, qwm12);
            double qwm2 = Regelgeving.Formules.InterpoleerLineair(Q_dis_an, q1, q2, qwm21, qwm22);
            // Continuing the example, 2.5 lies midway between 2 and 3, which gives 3557.75.
            return Regelgeving.Formules.InterpoleerLineair(A_col, x1, x2, qwm1, qwm2);
        }
    }
}
