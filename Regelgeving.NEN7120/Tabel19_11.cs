/*
 * Reads a value from its own 10-by-13 table, which the static constructor fills once. A_col picks
 * a row in unit-wide bands, from below 2 up to 10 and above. Q_dis_an picks two neighbouring
 * columns, whose values go with the band's bounds to Formules.InterpoleerLineair. The row and
 * column layout matches Tabel19_10; only the stored numbers differ. Below 6000 the lower neighbour
 * is the zero in column 0, and from 28000 upward the last column is returned unchanged.
 */
using System;
namespace Regelgeving.NEN7120
{
	public static class Tabel19_11
	{
		/// <summary>
		/// Rows follow A_col bands and columns follow Q_dis_an points. Column 0 stands for 0 and
		/// column c of 1 or more for 4000 + 2000·c, so column 6 holds the value at 16000.
		/// </summary>
		private static double[,] mtabel = new double[10, 13];

		static Tabel19_11()
		{
			// Each call stores the first argument at the given row and column. The zero in column
			// 0 of every row is the lower anchor for any Q_dis_an under 6000.
			mtabel.SetValue(0, 0, 0);
			mtabel.SetValue(2145, 0, 1);
			mtabel.SetValue(2349, 0, 2);
			mtabel.SetValue(2489, 0, 3);
			mtabel.SetValue(2592, 0, 4);
			mtabel.SetValue(2671, 0, 5);
			mtabel.SetValue(2734, 0, 6);
			mtabel.SetValue(2786, 0, 7);
			mtabel.SetValue(2830, 0, 8);
			mtabel.SetValue(2868, 0, 9);
			mtabel.SetValue(2902, 0, 10);
			mtabel.SetValue(2933, 0, 11);
			mtabel.SetValue(2961, 0, 12);
			mtabel.SetValue(0, 1, 0);
			mtabel.SetValue(2590, 1, 1);
			mtabel.SetValue(2901, 1, 2);
			mtabel.SetValue(3116, 1, 3);
			mtabel.SetValue(3274, 1, 4);
			mtabel.SetValue(3396, 1, 5);
			mtabel.SetValue(3495, 1, 6);
			mtabel.SetValue(3575, 1, 7);
			mtabel.SetValue(3643, 1, 8);
			mtabel.SetValue(3701, 1, 9);
			mtabel.SetValue(3752, 1, 10);
			mtabel.SetValue(3796, 1, 11);
			mtabel.SetValue(3837, 1, 12);
			mtabel.SetValue(0, 2, 0);
			mtabel.SetValue(3204, 2, 1);
			mtabel.SetValue(3738, 2, 2);
			mtabel.SetValue(4123, 2, 3);
			mtabel.SetValue((double)4413, 2, 4);
			mtabel.SetValue(4640, 2, 5);
			mtabel.SetValue(4822, 2, 6);
			mtabel.SetValue(4972, 2, 7);
			mtabel.SetValue(5098, 2, 8);
			mtabel.SetValue(5207, 2, 9);
			mtabel.SetValue(5301, 2, 10);
			mtabel.SetValue(5383, 2, 11);
			mtabel.SetValue((double)5456, 2, 12);
			mtabel.SetValue(0, 3, 0);
			mtabel.SetValue((double)3582, 3, 1);
			mtabel.SetValue((double)4306, 3, 2);
			mtabel.SetValue((double)4866, 3, 3);
			mtabel.SetValue((double)5301, 3, 4);
			mtabel.SetValue((double)5646, 3, 5);
			mtabel.SetValue((double)5926, 3, 6);
			mtabel.SetValue((double)6159, 3, 7);
			mtabel.SetValue((double)6355, 3, 8);
			mtabel.SetValue((double)6524, 3, 9);
			mtabel.SetValue((double)6670, 3, 10);
			mtabel.SetValue((double)6799, 3, 11);
			mtabel.SetValue((double)6913, 3, 12);
			mtabel.SetValue(0, 4, 0);
			mtabel.SetValue((double)3872, 4, 1);
			mtabel.SetValue((double)4697, 4, 2);
			mtabel.SetValue((double)5409, 4, 3);
			mtabel.SetValue((double)5986, 4, 4);
			mtabel.SetValue((double)6455, 4, 5);
			mtabel.SetValue((double)6841, 4, 6);
			mtabel.SetValue((double)7164, 4, 7);
			mtabel.SetValue((double)7439, 4, 8);
			mtabel.SetValue((double)7675, 4, 9);
			mtabel.SetValue((double)7881, 4, 10);
			mtabel.SetValue((double)8063, 4, 11);
			mtabel.SetValue((double)8224, 4, 12);
			mtabel.SetValue(0, 5, 0);
			mtabel.SetValue((double)4252, 5, 1);
			mtabel.SetValue((double)4993, 5, 2);
			mtabel.SetValue((double)5809, 5, 3);
			mtabel.SetValue((double)6512, 5, 4);
			mtabel.SetValue((double)7101, 5, 5);
			mtabel.SetValue((double)7594, 5, 6);
			mtabel.SetValue((double)8012, 5, 7);
			mtabel.SetValue((double)8370, 5, 8);
			mtabel.SetValue((double)8680, 5, 9);
			mtabel.SetValue((double)8952, 5, 10);
			mtabel.SetValue((double)9191, 5, 11);
			mtabel.SetValue((double)9404, 5, 12);
			mtabel.SetValue(0, 6, 0);
			mtabel.SetValue((double)4880, 6, 1);
			mtabel.SetValue((double)5274, 6, 2);
			mtabel.SetValue((double)6120, 6, 3);
			mtabel.SetValue((double)6919, 6, 4);
			mtabel.SetValue((double)7615, 6, 5);
			mtabel.SetValue((double)8212, 6, 6);
			mtabel.SetValue((double)8725, 6, 7);
			mtabel.SetValue((double)9169, 6, 8);
			mtabel.SetValue((double)9555, 6, 9);
			mtabel.SetValue((double)9895, 6, 10);
			mtabel.SetValue((double)10196, 6, 11);
			mtabel.SetValue((double)10464, 6, 12);
			mtabel.SetValue(0, 7, 0);
			mtabel.SetValue((double)5566, 7, 1);
			mtabel.SetValue((double)5667, 7, 2);
			mtabel.SetValue((double)6393, 7, 3);
			mtabel.SetValue((double)7243, 7, 4);
			mtabel.SetValue((double)8027, 7, 5);
			mtabel.SetValue((double)8718, 7, 6);
			mtabel.SetValue((double)9322, 7, 7);
			mtabel.SetValue((double)9850, 7, 8);
			mtabel.SetValue((double)10314, 7, 9);
			mtabel.SetValue((double)10724, 7, 10);
			mtabel.SetValue((double)11089, 7, 11);
			mtabel.SetValue((double)11416, 7, 12);
			mtabel.SetValue(0, 8, 0);
			mtabel.SetValue((double)6000, 8, 1);
			mtabel.SetValue((double)6264, 8, 2);
			mtabel.SetValue((double)6687, 8, 3);
			mtabel.SetValue((double)7522, 8, 4);
			mtabel.SetValue((double)8364, 8, 5);
			mtabel.SetValue((double)9134, 8, 6);
			mtabel.SetValue((double)9821, 8, 7);
			mtabel.SetValue((double)10431, 8, 8);
			mtabel.SetValue((double)10971, 8, 9);
			mtabel.SetValue((double)11452, 8, 10);
			mtabel.SetValue((double)11882, 8, 11);
			mtabel.SetValue((double)12269, 8, 12);
			mtabel.SetValue(0, 9, 0);
			mtabel.SetValue((double)6000, 9, 1);
			mtabel.SetValue((double)6939, 9, 2);
			mtabel.SetValue((double)7083, 9, 3);
			mtabel.SetValue((double)7789, 9, 4);
			mtabel.SetValue(8652, 9, 5);
			mtabel.SetValue(9481, 9, 6);
			mtabel.SetValue(10241, 9, 7);
			mtabel.SetValue(10925, 9, 8);
			mtabel.SetValue(11538, 9, 9);
			mtabel.SetValue(12088, 9, 10);
			mtabel.SetValue(12583, 9, 11);
			mtabel.SetValue(13031, 9, 12);
		}

		/// <summary>
		/// Example: A_col 1.2 selects row 0 and Q_dis_an 5000 falls in band 0.
		/// Formules.InterpoleerLineair then receives 5000 with bounds 0 and 6000 and values 0 and
		/// 2145. With A_col 10 and Q_dis_an 30000, the method instead returns mtabel[9,12], which
		/// is 13031, directly.
		/// </summary>
		public static double Q_sol_45zuid_an(double A_col, double Q_dis_an)
		{
			int rij;
			int kolom = 0;
			double ondergrens;
			double bovengrens = 0;
			// The comparisons are strict, so a whole-number A_col starts the next row; for
			// example, 3 gives row 2. Every value under 2 shares row 0, while 10, anything larger,
			// or NaN gives row 9.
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
			// Lower bounds are inclusive and upper bounds exclusive. Each branch sets the two
			// Q_dis_an positions that the interpolation spans. A Q_dis_an under 0 is not rejected
			// and reaches band 0.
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
				// Returning here skips the neighbour lookup, which would need a fourteenth column
				// that the table does not have.
				return Convert.ToDouble(mtabel.GetValue(rij, kolom));
			}
			double waardeOnder = Convert.ToDouble(mtabel.GetValue(rij, kolom));
			double waardeBoven = Convert.ToDouble(mtabel.GetValue(rij, kolom + 1));
			return Convert.ToDouble(Regelgeving.Formules.InterpoleerLineair(Q_dis_an, ondergrens, bovengrens, waardeOnder, waardeBoven));
		}
	}
}
