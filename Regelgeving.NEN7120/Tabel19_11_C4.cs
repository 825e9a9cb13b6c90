/*
 * Holds a 10 by 13 table that is filled once in the static constructor and read by bilinear
 * interpolation. Rows stand for A_col values 1.5, 2, 3 up to 10. Columns stand for Q_dis_an values
 * 0, 6000, 8000 up to 28000 in steps of 2000, and column 0 is 0 in every row. Q_sol_45zuid_an
 * picks the bracketing rows and columns, interpolates along Q_dis_an within each of the two rows,
 * then between the two row results along A_col, all through Formules.InterpoleerLineair.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_11_C4
	{
        /// <summary>
        /// Indexed [row, column]; row r of 1 or more matches A_col = r + 1 and row 0 matches 1.5;
        /// column c of 1 or more matches Q_dis_an = 4000 + 2000·c and column 0 matches 0.
        /// </summary>
        private static double[,] mtabel;

        /// <summary>
        /// Runs once before the class is first used, so every call to Q_sol_45zuid_an sees the
        /// complete table.
        /// </summary>
        static Tabel19_11_C4()
		{
            // The values are set one by one below and are not written anywhere else in the class.
            mtabel = new double[10, 13];

            // Column 0 of every row is 0, the value used for Q_dis_an = 0 when interpolating below
            // 6000.
            mtabel.SetValue((object)0, 0, 0);
            mtabel.SetValue((object)2641, 0, 1);
            mtabel.SetValue((object)3031, 0, 2);
            mtabel.SetValue((object)3251, 0, 3);
            mtabel.SetValue((object)3388, 0, 4);
            mtabel.SetValue((object)3480, 0, 5);
            mtabel.SetValue((object)3545, 0, 6);
            mtabel.SetValue((object)3593, 0, 7);
            mtabel.SetValue((object)3630, 0, 8);
            mtabel.SetValue((object)3659, 0, 9);
            mtabel.SetValue((object)3682, 0, 10);
            mtabel.SetValue((object)3702, 0, 11);
            mtabel.SetValue((object)3718, 0, 12);

            mtabel.SetValue((object)0, 1, 0);
            mtabel.SetValue((object)3162, 1, 1);
            mtabel.SetValue((object)3693, 1, 2);
            mtabel.SetValue((object)4075, 1, 3);
            mtabel.SetValue((object)4319, 1, 4);
            mtabel.SetValue((object)4486, 1, 5);
            mtabel.SetValue((object)4606, 1, 6);
            mtabel.SetValue((object)4696, 1, 7);
            mtabel.SetValue((object)4765, 1, 8);
            mtabel.SetValue((object)4819, 1, 9);
            mtabel.SetValue((object)4863, 1, 10);
            mtabel.SetValue((object)4900, 1, 11);
            mtabel.SetValue((object)4930, 1, 12);

            mtabel.SetValue((object)0, 2, 0);
            mtabel.SetValue((object)3942, 2, 1);
            mtabel.SetValue((object)4858, 2, 2);
            mtabel.SetValue((object)5346, 2, 3);
            mtabel.SetValue((object)5825, 2, 4);
            mtabel.SetValue((object)6189, 2, 5);
            mtabel.SetValue((object)6457, 2, 6);
            mtabel.SetValue((object)6660, 2, 7);
            mtabel.SetValue((object)6819, 2, 8);
            mtabel.SetValue((object)6946, 2, 9);
            mtabel.SetValue((object)7049, 2, 10);
            mtabel.SetValue((object)7135, 2, 11);
            mtabel.SetValue((object)7207, 2, 12);

            mtabel.SetValue((object)0, 3, 0);
            mtabel.SetValue((object)4222, 3, 1);
            mtabel.SetValue((object)5387, 3, 2);
            mtabel.SetValue((object)6410, 3, 3);
            mtabel.SetValue((object)7095, 3, 4);
            mtabel.SetValue((object)7535, 3, 5);
            mtabel.SetValue((object)7976, 3, 6);
            mtabel.SetValue((object)8325, 3, 7);
            mtabel.SetValue((object)8602, 3, 8);
            mtabel.SetValue((object)8826, 3, 9);
            mtabel.SetValue((object)9009, 3, 10);
            mtabel.SetValue((object)9162, 3, 11);
            mtabel.SetValue((object)9292, 3, 12);
            
            mtabel.SetValue((object)0, 4, 0);
            mtabel.SetValue((object)4420, 4, 1);
            mtabel.SetValue((object)5663, 4, 2);
            mtabel.SetValue((object)6806, 4, 3);
            mtabel.SetValue((object)7859, 4, 4);
            mtabel.SetValue((object)8764, 4, 5);
            mtabel.SetValue((object)9306, 4, 6);
            mtabel.SetValue((object)9723, 4, 7);
            mtabel.SetValue((object)10138, 4, 8);
            mtabel.SetValue((object)10476, 4, 9);
            mtabel.SetValue((object)10757, 4, 10);
            mtabel.SetValue((object)10992, 4, 11);
            mtabel.SetValue((object)11192, 4, 12);

            mtabel.SetValue((object)0, 5, 0);
            mtabel.SetValue((object)4583, 5, 1);
            mtabel.SetValue((object)5885, 5, 2);
            mtabel.SetValue((object)7099, 5, 3);
            mtabel.SetValue((object)8227, 5, 4);
            mtabel.SetValue((object)9312, 5, 5);
            mtabel.SetValue((object)10274, 5, 6);
            mtabel.SetValue((object)11059, 5, 7);
            mtabel.SetValue((object)11508, 5, 8);
            mtabel.SetValue((object)11917, 5, 9);
            mtabel.SetValue((object)12307, 5, 10);
            mtabel.SetValue((object)12637, 5, 11);
            mtabel.SetValue((object)12919, 5, 12);

            mtabel.SetValue((object)0, 6, 0);
            mtabel.SetValue((object)4750, 6, 1);
            mtabel.SetValue((object)6054, 6, 2);
            mtabel.SetValue((object)7338, 6, 3);
            mtabel.SetValue((object)8533, 6, 4);
            mtabel.SetValue((object)9650, 6, 5);
            mtabel.SetValue((object)10746, 6, 6);
            mtabel.SetValue((object)11737, 6, 7);
            mtabel.SetValue((object)12639, 6, 8);
            mtabel.SetValue((object)13314, 6, 9);
            mtabel.SetValue((object)13710, 6, 10);
            mtabel.SetValue((object)14110, 6, 11);
            mtabel.SetValue((object)14482, 6, 12);
            
            mtabel.SetValue((object)0, 7, 0);
            mtabel.SetValue((object)4919, 7, 1);
            mtabel.SetValue((object)6228, 7, 2);
            mtabel.SetValue((object)7508, 7, 3);
            mtabel.SetValue((object)8783, 7, 4);
            mtabel.SetValue((object)9965, 7, 5);
            mtabel.SetValue((object)11076, 7, 6);
            mtabel.SetValue((object)12167, 7, 7);
            mtabel.SetValue((object)13201, 7, 8);
            mtabel.SetValue((object)14135, 7, 9);
            mtabel.SetValue((object)14968, 7, 10);
            mtabel.SetValue((object)15526, 7, 11);
            mtabel.SetValue((object)15914, 7, 12);

            mtabel.SetValue((object)0, 8, 0);
            mtabel.SetValue((object)5059, 8, 1);
            mtabel.SetValue((object)6406, 8, 2);
            mtabel.SetValue((object)7699, 8, 3);
            mtabel.SetValue((object)8969, 8, 4);
            mtabel.SetValue((object)10223, 8, 5);
            mtabel.SetValue((object)11398, 8, 6);
            mtabel.SetValue((object)12502, 8, 7);
            mtabel.SetValue((object)13589, 8, 8);
            mtabel.SetValue((object)14663, 8, 9);
            mtabel.SetValue((object)15607, 8, 10);
            mtabel.SetValue((object)16519, 8, 11);
            mtabel.SetValue((object)17254, 8, 12);
            
            mtabel.SetValue((object)0, 9, 0);		
            mtabel.SetValue((object)5168, 9, 1);
            mtabel.SetValue((object)6593, 9, 2);
            mtabel.SetValue((object)7880, 9, 3);
            mtabel.SetValue((object)9154, 9, 4);
            mtabel.SetValue((object)10421, 9, 5);
            mtabel.SetValue((object)11661, 9, 6);
            mtabel.SetValue((object)12830, 9, 7);
            mtabel.SetValue((object)13930, 9, 8);
            mtabel.SetValue((object)15014, 9, 9);
            mtabel.SetValue((object)16088, 9, 10);
            mtabel.SetValue((object)17080, 9, 11);
            mtabel.SetValue((object)17998, 9, 12);
		}

        /// <summary>
        /// Interpoleert de standaard waarde uit tabel 19-11.C4
        /// </summary>
        public static double Q_sol_45zuid_an(double A_col, double Q_dis_an)
        {
            //Tabelindex
            int r1 = 0;
            // r1 and r2 are the lower and upper row indices and c1 and c2 the lower and upper
            // column indices; the Tabel variables hold the matching A_col and Q_dis_an bounds
            // passed to the interpolation.
            int r2 = 0;
            int c1 = 0;
            int c2 = 0;

            //Lage waarde tabel
            double Tabelr1 = 0;
            double Tabelr2 = 0;
            double Tabelc1 = 0;
            double Tabelc2 = 0;


            #region Rijen

            // At or below 1.5 both row indices are 0, so both row results are taken from row 0 and
            // A_col below 1.5 does not move the result away from that row.
            if (A_col <= 1.5)
            {
                Tabelr1 = 0;
                Tabelr2 = 1.5;
                r1 = 0;
                r2 = 0;
            }
            else if (A_col <= 2)
            {
                // From 1.5 to 2 the bracket spans row 0 (bound 1.5) and row 1 (bound 2); from here
                // on row r stands for A_col r + 1, so 2 to 3 uses rows 1 and 2.
                Tabelr1 = 1.5;
                Tabelr2 = 2;
                r1 = 0;
                r2 = 1;
            }
            else if (A_col <= 3)
            {
                Tabelr1 = 2;
                Tabelr2 = 3;
                r1 = 1;
                r2 = 2;
            }
            else if (A_col <= 4)
            {
                Tabelr1 = 3;
                Tabelr2 = 4;
                r1 = 2;
                r2 = 3;
            }
            else if (A_col <= 5)
            {
                Tabelr1 = 4;
                Tabelr2 = 5;
                r1 = 3;
                r2 = 4;
            }
            else if (A_col <= 6)
            {
                Tabelr1 = 5;
                Tabelr2 = 6;
                r1 = 4;
                r2 = 5;
            }
            else if (A_col <= 7)
            {
                Tabelr1 = 6;
                Tabelr2 = 7;
                r1 = 5;
                r2 = 6;
            }
            else if (A_col <= 8)
            {
                Tabelr1 = 7;
                Tabelr2 = 8;
                r1 = 6;
                r2 = 7;
            }
            else if (A_col <= 9)
            {
                Tabelr1 = 8;
                Tabelr2 = 9;
                r1 = 7;
                r2 = 8;
            }
            else if (A_col <= 10)
            {
                Tabelr1 = 9;
                Tabelr2 = 10;
                r1 = 8;
                r2 = 9;
            }
            else
            {
                // Above 10 the row bracket collapses onto row 9 with both bounds 10, so no values
                // beyond the last row are set up.
                Tabelr1 = 10;
                Tabelr2 = 10;
                r1 = 9;
                r2 = 9;
            }

            #endregion

            #region Kolommen

            // Up to 6000 the bracket runs from column 0 (value 0 at Q_dis_an 0) to column 1 (bound
            // 6000), so within a row a Q_dis_an of 3000 gives half of the column-1 value.
            if (Q_dis_an <= 6000)
            {
                Tabelc1 = 0;
                Tabelc2 = 6000;
                c1 = 0;
                c2 = 1;
            }
            else if (Q_dis_an <= 8000)
            {
                // Each further band of 2000 moves both column indices up by one, keeping column c
                // at the bound 4000 + 2000·c.
                Tabelc1 = 6000;
                Tabelc2 = 8000;
                c1 = 1;
                c2 = 2;
            }
            else if (Q_dis_an <= 10000)
            {
                Tabelc1 = 8000;
                Tabelc2 = 10000;
                c1 = 2;
                c2 = 3;
            }
            else if (Q_dis_an <= 12000)
            {
                Tabelc1 = 10000;
                Tabelc2 = 12000;
                c1 = 3;
                c2 = 4;
            }
            else if (Q_dis_an <= 14000)
            {
                Tabelc1 = 12000;
                Tabelc2 = 14000;
                c1 = 4;
                c2 = 5;
            }
            else if (Q_dis_an <= 16000)
            {
                Tabelc1 = 14000;
                Tabelc2 = 16000;
                c1 = 5;
                c2 = 6;
            }
            else if (Q_dis_an <= 18000)
            {
                Tabelc1 = 16000;
                Tabelc2 = 18000;
                c1 = 6;
                c2 = 7;
            }
            else if (Q_dis_an <= 20000)
            {
                Tabelc1 = 18000;
                Tabelc2 = 20000;
                c1 = 7;
                c2 = 8;
            }
            else if (Q_dis_an <= 22000)
            {
                Tabelc1 = 20000;
                Tabelc2 = 22000;
                c1 = 8;
                c2 = 9;
            }
            else if (Q_dis_an <= 24000)
            {
                Tabelc1 = 22000;
                Tabelc2 = 24000;
                c1 = 9;
                c2 = 10;
            }
            else if (Q_dis_an <= 26000)
            {
                Tabelc1 = 24000;
                Tabelc2 = 26000;
                c1 = 10;
                c2 = 11;
            }
            else if (Q_dis_an <= 28000)
            {
                Tabelc1 = 26000;
                Tabelc2 = 28000;
                c1 = 11;
                c2 = 12;
            }
            else
            {
                // Above 28000 the column bracket collapses onto column 12 with both bounds 28000.
                Tabelc1 = 28000;
                Tabelc2 = 28000;
                c1 = 12;
                c2 = 12;
            }

            #endregion

            // x1 and x2 come from the lower row and x3 and x4 from the upper row, each at the
            // lower and then the upper column.
            double x1 = mtabel[r1, c1];
            double x2 = mtabel[r1, c2];
            double x3 = mtabel[r2, c1];
            double x4 = mtabel[r2, c2];

            // Interpolates each of the two rows along Q_dis_an between its two column values.
            double xtabel1 = Formules.InterpoleerLineair(Q_dis_an, Tabelc1, Tabelc2, x1, x2);
            double xtabel2 = Formules.InterpoleerLineair(Q_dis_an, Tabelc1, Tabelc2, x3, x4);

            // Then interpolates between the two row results along A_col; A_col 2.5 and Q_dis_an
            // 7000 use rows 1 and 2 and columns 1 and 2, where 3162 and 3693 give 3427.5, 3942 and
            // 4858 give 4400, and the result is 3913.75.
            return Formules.InterpoleerLineair(A_col, Tabelr1, Tabelr2, xtabel1, xtabel2);
        }
        }
}
