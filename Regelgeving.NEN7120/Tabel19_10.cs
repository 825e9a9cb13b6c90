/*
 * Looks up a value in a fixed 10-by-13 table from A_col and Q_dis_an. A_col picks a row in bands
 * one unit wide. Q_dis_an picks two neighbouring columns, and their values go with that band's
 * bounds to Formules.InterpoleerLineair. The static constructor fills the table once, before
 * Q_sol_45zuid_an first runs, and the method only reads that shared table. From the last Q_dis_an
 * band upward, the last column is returned as stored, with no interpolation.
 */
using System;
namespace Regelgeving.NEN7120
{
	public static class Tabel19_10
	{
		/// <summary>
		/// The row index is the A_col band: 0 for A_col below 2, up to 9 for 10 and above. Column 0
		/// is the value at Q_dis_an 0, and column c of 1 or more is the value at 4000 + 2000·c, so
		/// column 1 sits at 6000 and column 12 at 28000.
		/// </summary>
		private static double[,] mtabel = new double[10, 13];

		static Tabel19_10()
		{
			// SetValue takes the value first, then the row, then the column. Column 0 of every row
			// is 0, so the lowest Q_dis_an band interpolates up from zero at Q_dis_an 0.
			mtabel.SetValue(0, 0, 0);
			mtabel.SetValue(1950, 0, 1);
			mtabel.SetValue(2136, 0, 2);
			mtabel.SetValue(2263, 0, 3);
			mtabel.SetValue(2356, 0, 4);
			mtabel.SetValue(2428, 0, 5);
			mtabel.SetValue(2486, 0, 6);
			mtabel.SetValue(2533, 0, 7);
			mtabel.SetValue(2573, 0, 8);
			mtabel.SetValue(2608, 0, 9);
			mtabel.SetValue(2639, 0, 10);
			mtabel.SetValue(2667, 0, 11);
			mtabel.SetValue(2692, 0, 12);
			mtabel.SetValue(0, 1, 0);
			mtabel.SetValue(2355, 1, 1);
			mtabel.SetValue(2637, 1, 2);
			mtabel.SetValue(2832, 1, 3);
			mtabel.SetValue(2976, 1, 4);
			mtabel.SetValue(3088, 1, 5);
			mtabel.SetValue(3177, 1, 6);
			mtabel.SetValue(3250, 1, 7);
			mtabel.SetValue(3312, 1, 8);
			mtabel.SetValue(3365, 1, 9);
			mtabel.SetValue(3411, 1, 10);
			mtabel.SetValue(3451, 1, 11);
			mtabel.SetValue(3488, 1, 12);
			mtabel.SetValue(0, 2, 0);
			mtabel.SetValue(2912, 2, 1);
			mtabel.SetValue(3398, 2, 2);
			mtabel.SetValue(3749, 2, 3);
			mtabel.SetValue((double)4012, 2, 4);
			mtabel.SetValue(4218, 2, 5);
			mtabel.SetValue(4383, 2, 6);
			mtabel.SetValue(4520, 2, 7);
			mtabel.SetValue(4635, 2, 8);
			mtabel.SetValue(4733, 2, 9);
			mtabel.SetValue(4819, 2, 10);
			mtabel.SetValue(4894, 2, 11);
			mtabel.SetValue((double)4960, 2, 12);
			mtabel.SetValue(0, 3, 0);
			mtabel.SetValue((double)3256, 3, 1);
			mtabel.SetValue((double)3915, 3, 2);
			mtabel.SetValue((double)4424, 3, 3);
			mtabel.SetValue((double)4819, 3, 4);
			mtabel.SetValue((double)5132, 3, 5);
			mtabel.SetValue((double)5387, 3, 6);
			mtabel.SetValue((double)5599, 3, 7);
			mtabel.SetValue((double)5777, 3, 8);
			mtabel.SetValue((double)5931, 3, 9);
			mtabel.SetValue((double)6064, 3, 10);
			mtabel.SetValue((double)6181, 3, 11);
			mtabel.SetValue((double)6284, 3, 12);
			mtabel.SetValue(0, 4, 0);
			mtabel.SetValue((double)3520, 4, 1);
			mtabel.SetValue((double)4270, 4, 2);
			mtabel.SetValue((double)4917, 4, 3);
			mtabel.SetValue((double)5442, 4, 4);
			mtabel.SetValue((double)5868, 4, 5);
			mtabel.SetValue((double)6219, 4, 6);
			mtabel.SetValue((double)6513, 4, 7);
			mtabel.SetValue((double)6762, 4, 8);
			mtabel.SetValue((double)6978, 4, 9);
			mtabel.SetValue((double)7165, 4, 10);
			mtabel.SetValue((double)7330, 4, 11);
			mtabel.SetValue((double)7476, 4, 12);
			mtabel.SetValue(0, 5, 0);
			mtabel.SetValue((double)3866, 5, 1);
			mtabel.SetValue((double)4539, 5, 2);
			mtabel.SetValue((double)5281, 5, 3);
			mtabel.SetValue((double)5920, 5, 4);
			mtabel.SetValue((double)6455, 5, 5);
			mtabel.SetValue((double)6904, 5, 6);
			mtabel.SetValue((double)7284, 5, 7);
			mtabel.SetValue((double)7610, 5, 8);
			mtabel.SetValue((double)7891, 5, 9);
			mtabel.SetValue((double)8138, 5, 10);
			mtabel.SetValue((double)8355, 5, 11);
			mtabel.SetValue((double)8549, 5, 12);
			mtabel.SetValue(0, 6, 0);
			mtabel.SetValue((double)4436, 6, 1);
			mtabel.SetValue((double)4795, 6, 2);
			mtabel.SetValue((double)5563, 6, 3);
			mtabel.SetValue((double)6290, 6, 4);
			mtabel.SetValue((double)6923, 6, 5);
			mtabel.SetValue((double)7466, 6, 6);
			mtabel.SetValue((double)7932, 6, 7);
			mtabel.SetValue((double)8335, 6, 8);
			mtabel.SetValue((double)8687, 6, 9);
			mtabel.SetValue((double)8995, 6, 10);
			mtabel.SetValue((double)9269, 6, 11);
			mtabel.SetValue((double)9513, 6, 12);
			mtabel.SetValue(0, 7, 0);
			mtabel.SetValue((double)5060, 7, 1);
			mtabel.SetValue((double)5152, 7, 2);
			mtabel.SetValue((double)5812, 7, 3);
			mtabel.SetValue((double)6585, 7, 4);
			mtabel.SetValue((double)7297, 7, 5);
			mtabel.SetValue((double)7926, 7, 6);
			mtabel.SetValue((double)8475, 7, 7);
			mtabel.SetValue((double)8955, 7, 8);
			mtabel.SetValue((double)9376, 7, 9);
			mtabel.SetValue((double)9749, 7, 10);
			mtabel.SetValue((double)10081, 7, 11);
			mtabel.SetValue((double)10378, 7, 12);
			mtabel.SetValue(0, 8, 0);
			mtabel.SetValue((double)5717, 8, 1);
			mtabel.SetValue((double)5695, 8, 2);
			mtabel.SetValue((double)6079, 8, 3);
			mtabel.SetValue((double)6838, 8, 4);
			mtabel.SetValue((double)7603, 8, 5);
			mtabel.SetValue((double)8304, 8, 6);
			mtabel.SetValue((double)8929, 8, 7);
			mtabel.SetValue((double)9482, 8, 8);
			mtabel.SetValue((double)9973, 8, 9);
			mtabel.SetValue((double)10411, 8, 10);
			mtabel.SetValue((double)10802, 8, 11);
			mtabel.SetValue((double)11153, 8, 12);
			mtabel.SetValue(0, 9, 0);
			mtabel.SetValue((double)6000, 9, 1);
			mtabel.SetValue((double)6308, 9, 2);
			mtabel.SetValue((double)6439, 9, 3);
			mtabel.SetValue((double)7081, 9, 4);
			mtabel.SetValue((double)7866, 9, 5);
			mtabel.SetValue((double)8619, 9, 6);
			mtabel.SetValue((double)9310, 9, 7);
			mtabel.SetValue((double)9931, 9, 8);
			mtabel.SetValue((double)10489, 9, 9);
			mtabel.SetValue((double)10989, 9, 10);
			mtabel.SetValue((double)11440, 9, 11);
			mtabel.SetValue((double)11846, 9, 12);
		}

		/// <summary>
		/// Chooses the row from A_col and the band from Q_dis_an, then interpolates between that
		/// band's column and the next. Example: A_col 3.5 gives row 2, and Q_dis_an 9000 falls in
		/// band 2 with bounds 8000 and 10000. Formules.InterpoleerLineair then receives 9000, 8000,
		/// 10000, 3398 and 3749.
		/// </summary>
		public static double Q_sol_45zuid_an(double A_col, double Q_dis_an)
		{
			int rij;
			int kolom = 0;
			double ondergrens;
			double bovengrens = 0;
			// The bands are half-open, so A_col exactly 2 already goes to row 1. Any A_col below
			// 2, zero or negative included, stays in row 0. A NaN fails every test and lands in
			// row 9, as does any value of 10 or more.
			if (A_col < (double)2)
			{
				rij = 0;
			}
			else if (A_col < (double)3)
			{
				rij = 1;
			}
			else if (A_col < (double)4)
			{
				rij = 2;
			}
			else if (A_col < (double)5)
			{
				rij = 3;
			}
			else if (A_col < (double)6)
			{
				rij = 4;
			}
			else if (A_col < (double)7)
			{
				rij = 5;
			}
			else if (A_col < (double)8)
			{
				rij = 6;
			}
			else if (A_col < (double)9)
			{
				rij = 7;
			}
			else if (A_col < (double)10)
			{
				rij = 8;
			}
			else
			{
				rij = 9;
			}
			// Each band ends just below its upper bound, so Q_dis_an 8000 uses columns 2 and 3,
			// not 1 and 2. A negative Q_dis_an is not rejected: it takes band 0 and hands the
			// interpolation an input below its lower bound of 0.
			if (Q_dis_an < 6000)
			{
				kolom = 0;
				ondergrens = 0;
				bovengrens = (double)6000;
			}
			else if (Q_dis_an < 8000)
			{
				kolom = 1;
				ondergrens = (double)6000;
				bovengrens = (double)8000;
			}
			else if (Q_dis_an < 10000)
			{
				kolom = 2;
				ondergrens = (double)8000;
				bovengrens = (double)10000;
			}
			else if (Q_dis_an < 12000)
			{
				kolom = 3;
				ondergrens = (double)10000;
				bovengrens = (double)12000;
			}
			else if (Q_dis_an < 14000)
			{
				kolom = 4;
				ondergrens = (double)12000;
				bovengrens = (double)14000;
			}
			else if (Q_dis_an < 16000)
			{
				kolom = 5;
				ondergrens = (double)14000;
				bovengrens = (double)16000;
			}
			else if (Q_dis_an < 18000)
			{
				kolom = 6;
				ondergrens = (double)16000;
				bovengrens = (double)18000;
			}
			else if (Q_dis_an < 20000)
			{
				kolom = 7;
				ondergrens = (double)18000;
				bovengrens = (double)20000;
			}
			else if (Q_dis_an < 22000)
			{
				kolom = 8;
				ondergrens = (double)20000;
				bovengrens = (double)22000;
			}
			else if (Q_dis_an < 24000)
			{
				kolom = 9;
				ondergrens = (double)22000;
				bovengrens = (double)24000;
			}
			else if (Q_dis_an < 26000)
			{
				kolom = 10;
				ondergrens = (double)24000;
				bovengrens = (double)26000;
			}
			else if (Q_dis_an < 28000)
			{
				kolom = 11;
				ondergrens = (double)26000;
				bovengrens = (double)28000;
			}
			else
			{
				kolom = 12;
				// From 28000 upward, and for a NaN Q_dis_an, column 12 is returned flat with no
				// extrapolation beyond it.
				return Convert.ToDouble(mtabel.GetValue(rij, kolom));
			}
			double waardeOnder = Convert.ToDouble(mtabel.GetValue(rij, kolom));
			double waardeBoven = Convert.ToDouble(mtabel.GetValue(rij, kolom + 1));
			return Convert.ToDouble(Regelgeving.Formules.InterpoleerLineair(Q_dis_an, ondergrens, bovengrens, waardeOnder, waardeBoven));
		}
	}
}
