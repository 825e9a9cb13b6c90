/*
 * Maps an option number from 0 to 17 to a value. The value is either a fixed number, c_gen times a
 * fixed multiplier, c_gen times e_chp_th, or 1.4 times c_source. Options 15 to 17 also depend on
 * binnen.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_16
	{
		static Tabel19_16()
		{
		}

		/// <summary>
		/// Inputs that the chosen option does not use are ignored. For example, option 3 with c_gen
		/// 0.8 gives 0.5, and option 0 gives 0.3 whatever c_gen is.
		/// </summary>
		public static double n_gen(double c_gen, double e_chp_th, double c_source, int optie, bool binnen = true)
		{
			double rendement;
			switch (optie)
			{
				case 0:
				{
					rendement = 0.3;
					break;
				}
				case 1:
				{
					rendement = c_gen * 0.4;
					break;
				}
				case 2:
				{
					rendement = c_gen * 0.5;
					break;
				}
				case 3:
				{
					rendement = c_gen * 0.625;
					break;
				}
				case 4:
				{
					rendement = c_gen * 0.5;
					break;
				}
				case 5:
				{
					rendement = c_gen * 0.6;
					break;
				}
				case 6:
				{
					rendement = c_gen * 0.675;
					break;
				}
				case 7:
				{
					rendement = c_gen * e_chp_th;
					break;
				}
				case 8:
				{
					rendement = 0.75;
					break;
				}
				case 9:
				{
					rendement = 1;
					break;
				}
				case 10:
				{
					rendement = 1.4;
					break;
				}
				case 11:
				{
					rendement = c_gen * 2.2;
					break;
				}
				case 12:
				{
					rendement = 1.4 * c_source;
					break;
				}
				case 13:
				{
					rendement = 1.15;
					break;
				}
				case 14:
				{
					rendement = 1.05;
					break;
				}
				case 15:
				{
					// binnen defaults to true, so leaving it out gives the higher of the two
					// values: 0.65 here rather than 0.6.
					if (!binnen)
					{
						rendement = 0.6;
						break;
					}
					else
					{
						rendement = 0.65;
						break;
					}
				}
				case 16:
				{
					if (!binnen)
					{
						rendement = 0.525;
						break;
					}
					else
					{
						rendement = 0.575;
						break;
					}
				}
				case 17:
				{
					if (!binnen)
					{
						rendement = 0.325;
						break;
					}
					else
					{
						rendement = 0.35;
						break;
					}
				}
				// Any optie outside 0 to 17, negatives included, throws instead of returning a
				// default.
				default:
				{
					throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
				}
			}
			return rendement;
		}
	}
}
