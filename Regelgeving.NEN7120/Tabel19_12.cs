/*
 * Turns the ratio A_col / V_sto into one of three fixed factors, and throws for a zero V_sto.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_12
	{
		static Tabel19_12()
		{
		}

		public static double f_PVT_th(double A_col, double V_sto)
		{
			double factor;
			if (V_sto == 0)
			{
				throw new RegelgevingDelenDoorNulException("V_sto mag niet gelijk zijn aan 0.");
			}
			else
			{
				// Example: A_col 4 and V_sto 200 give a ratio of 0.02, hence 0.83. A negative
				// ratio falls to 0.76.
				double verhouding = A_col / V_sto;
				if (verhouding < 0.015)
				{
					factor = 0.76;
				}
				else if (verhouding < 0.03)
				{
					factor = 0.83;
				}
				else
				{
					factor = 0.89;
				}
				return factor;
			}
		}
	}
}
