/*
 * Returns 1 when max_straal is under 3 and 0.8 otherwise, NaN included.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_3
	{
		static Tabel19_3()
		{
		}

		public static double n_em(double max_straal)
		{
			double rendement;
			if (max_straal < 3)
			{
				rendement = 1;
			}
			else
			{
				rendement = 0.8;
			}
			return rendement;
		}
	}
}
