/*
 * Gives a factor per CWklasseEnum row over four Q_dis_nren_an points: 6500, 9000, 11500 and 14000.
 * It interpolates between neighbouring points and returns the end columns flat outside that range.
 * A stored -1 marks a combination with no value, and the method returns -1 whenever it would use
 * one.
 */
using System;
namespace Regelgeving.NEN7120
{
	public static class Tabel19_18
	{
		private static double[,] mtabel;

		static Tabel19_18()
		{
			// Rows are indexed by the enum's int value. Row 0 and any row beyond 4 are left at 0.
			mtabel = new double[(int)Enum.GetValues(typeof(Regelgeving.NEN7120Data.CWklasseEnum)).Length, 4];
			mtabel.SetValue(1, 1, 0);
			mtabel.SetValue(-1, 1, 1);
			mtabel.SetValue(-1, 1, 2);
			mtabel.SetValue(-1, 1, 3);
			mtabel.SetValue(0.6, 2, 0);
			mtabel.SetValue(1, 2, 1);
			mtabel.SetValue(-1, 2, 2);
			mtabel.SetValue(-1, 2, 3);
			mtabel.SetValue(0.49, 3, 0);
			mtabel.SetValue(0.81, 3, 1);
			mtabel.SetValue(1, 3, 2);
			mtabel.SetValue(-1, 3, 3);
			mtabel.SetValue(0.45, 4, 0);
			mtabel.SetValue(0.75, 4, 1);
			mtabel.SetValue(0.92, 4, 2);
			mtabel.SetValue(1, 4, 3);
		}

		public static double c_gen(Regelgeving.NEN7120Data.CWklasseEnum cwklasse, double Q_dis_nren_an)
		{
			Regelgeving.NEN7120Data.CWklasseEnum klasse = cwklasse;
			if (cwklasse == Regelgeving.NEN7120Data.CWklasseEnum.Geen)
			{
				throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
			}
			if ((int)cwklasse > 4)
			{
				klasse = Regelgeving.NEN7120Data.CWklasseEnum.CW4;
			}
			int kolom = 0;
			// At or below 6500, column 0 is returned, and column 0 holds a real value in every
			// filled row.
			if (Q_dis_nren_an <= 6500)
			{
				return Convert.ToDouble(mtabel.GetValue((int)klasse, 0));
			}
			double ondergrens = 0;
			double bovengrens = 0;
			if (Q_dis_nren_an < 9000)
			{
				kolom = 1;
				ondergrens = 6500;
				bovengrens = 9000;
			}
			else if (Q_dis_nren_an < 11500)
			{
				kolom = 2;
				ondergrens = 9000;
				bovengrens = 11500;
			}
			else if (Q_dis_nren_an < 14000)
			{
				kolom = 3;
				ondergrens = 11500;
				bovengrens = 14000;
			}
			else
			{
				// From 14000 upward, the last column is returned as stored, so classes 1 to 3 get
				// -1 here.
				return Convert.ToDouble(mtabel.GetValue((int)klasse, 3));
			}
			double waardeOnder = Convert.ToDouble(mtabel.GetValue((int)klasse, kolom - 1));
			double waardeBoven = Convert.ToDouble(mtabel.GetValue((int)klasse, kolom));
			// Example: row 2 at 10000 pairs 1 with -1 and returns -1, while row 3 at 10000
			// interpolates between 0.81 and 1.
			if (waardeOnder == -1 || waardeBoven == -1)
			{
				return -1;
			}
			return Formules.InterpoleerLineair(Q_dis_nren_an, ondergrens, bovengrens, waardeOnder, waardeBoven);
		}
	}
}
