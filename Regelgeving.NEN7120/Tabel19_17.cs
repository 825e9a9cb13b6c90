/*
 * Derives a factor from a CWklasseEnum value and Q_dis_nren_an. It uses a table with one row per
 * enum member and five columns, at Q_dis_nren_an 2000, 6500, 9000, 11500 and 14000. Between those
 * points, the two neighbouring columns go to Formules.InterpoleerLineair. Outside them, the first
 * or last column is returned flat.
 */
using System;
namespace Regelgeving.NEN7120
{
	public static class Tabel19_17
	{
		private static double[,] mtabel;

		static Tabel19_17()
		{
			// The row count follows the number of enum members, so the enum's int value indexes
			// the row directly. Only rows 1 to 4 are filled; every other row stays at 0.
			mtabel = new double[(int)Enum.GetValues(typeof(Regelgeving.NEN7120Data.CWklasseEnum)).Length, 5];
			mtabel.SetValue(1, 1, 0);
			mtabel.SetValue(1, 1, 1);
			mtabel.SetValue(1, 1, 2);
			mtabel.SetValue(1, 1, 3);
			mtabel.SetValue(1, 1, 4);
			mtabel.SetValue(0.72, 2, 0);
			mtabel.SetValue(0.9, 2, 1);
			mtabel.SetValue(1, 2, 2);
			mtabel.SetValue(1, 2, 3);
			mtabel.SetValue(1, 2, 4);
			mtabel.SetValue(0.72, 3, 0);
			mtabel.SetValue(0.85, 3, 1);
			mtabel.SetValue(0.925, 3, 2);
			mtabel.SetValue(1, 3, 3);
			mtabel.SetValue(1, 3, 4);
			mtabel.SetValue(0.68, 4, 0);
			mtabel.SetValue(0.8, 4, 1);
			mtabel.SetValue(0.867, 4, 2);
			mtabel.SetValue(0.933, 4, 3);
			mtabel.SetValue(1, 4, 4);
		}

		public static double c_gen(Regelgeving.NEN7120Data.CWklasseEnum cwklasse, double Q_dis_nren_an)
		{
			Regelgeving.NEN7120Data.CWklasseEnum klasse = cwklasse;
			if (cwklasse == Regelgeving.NEN7120Data.CWklasseEnum.Geen)
			{
				throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
			}
			// Enum values above 4 are read from the CW4 row instead of their own.
			if ((int)cwklasse > 4)
			{
				klasse = Regelgeving.NEN7120Data.CWklasseEnum.CW4;
			}
			int kolom = 0;
			if (Q_dis_nren_an <= 2000)
			{
				return mtabel[(int)klasse, 0];
			}
			double ondergrens = 0;
			double bovengrens = 0;
			if (Q_dis_nren_an < 6500)
			{
				kolom = 1;
				ondergrens = 2000;
				bovengrens = 6500;
			}
			else if (Q_dis_nren_an < 9000)
			{
				kolom = 2;
				ondergrens = 6500;
				bovengrens = 9000;
			}
			else if (Q_dis_nren_an < 11500)
			{
				kolom = 3;
				ondergrens = 9000;
				bovengrens = 11500;
			}
			else if (Q_dis_nren_an < 14000)
			{
				kolom = 4;
				ondergrens = 11500;
				bovengrens = 14000;
			}
			else
			{
				return mtabel[(int)klasse, 4];
			}
			// kolom marks the upper point, so the pair is kolom - 1 and kolom. Example: row 3 at
			// 10000 uses 0.925 and 1, with bounds 9000 and 11500.
			double waardeOnder = mtabel[(int)klasse, kolom - 1];
			double waardeBoven = mtabel[(int)klasse, kolom];
			return Formules.InterpoleerLineair(Q_dis_nren_an, ondergrens, bovengrens, waardeOnder, waardeBoven);
		}
	}
}
