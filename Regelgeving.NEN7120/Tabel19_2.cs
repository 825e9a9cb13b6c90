/*
 * Returns stepped values for a length, in bands two units wide. n_em_b uses a single curve for
 * l_b, and n_em_k picks one of three curves for l_k by pipe diameter. Each curve starts at 1 below
 * 2 and falls band by band to its value at 14 and above. No interpolation is done between bands.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_2
	{
		static Tabel19_2()
		{
		}

		public static double n_em_b(double l_b)
		{
			double rendement;
			// The bounds are strict, so l_b exactly 4 gives 0.9, not 0.95. Negative lengths give
			// 1, and NaN fails every test and gives 0.72.
			if (l_b < 2)
			{
				rendement = 1;
				return rendement;
			}
			else if (l_b < 4)
			{
				rendement = 0.95;
				return rendement;
			}
			else if (l_b < 6)
			{
				rendement = 0.9;
				return rendement;
			}
			else if (l_b < 8)
			{
				rendement = 0.86;
				return rendement;
			}
			else if (l_b < 10)
			{
				rendement = 0.82;
				return rendement;
			}
			else if (l_b < 12)
			{
				rendement = 0.78;
				return rendement;
			}
			else if (l_b < 14)
			{
				rendement = 0.75;
				return rendement;
			}
			else
			{
				rendement = 0.72;
				return rendement;
			}
		}

		public static double n_em_k(double l_k, Regelgeving.NEN7120Data.LeidingDiameterEnum d_in)
		{
			double rendement;
			// Larger diameters fall faster: at l_k 5 the three curves give 0.75, 0.65 and 0.53.
			if (d_in == Regelgeving.NEN7120Data.LeidingDiameterEnum.LessOrSmallerThan50mm)
			{
				if (l_k < 2)
				{
					rendement = 1;
					return rendement;
				}
				else if (l_k < 4)
				{
					rendement = 0.86;
					return rendement;
				}
				else if (l_k < 6)
				{
					rendement = 0.75;
					return rendement;
				}
				else if (l_k < 8)
				{
					rendement = 0.67;
					return rendement;
				}
				else if (l_k < 10)
				{
					rendement = 0.6;
					return rendement;
				}
				else if (l_k < 12)
				{
					rendement = 0.55;
					return rendement;
				}
				else if (l_k < 14)
				{
					rendement = 0.5;
					return rendement;
				}
				else
				{
					rendement = 0.46;
					return rendement;
				}
			}
			else if (d_in == Regelgeving.NEN7120Data.LeidingDiameterEnum.Between50mmAnd100mm)
			{
				if (l_k < 2)
				{
					rendement = 1;
					return rendement;
				}
				else if (l_k < 4)
				{
					rendement = 0.79;
					return rendement;
				}
				else if (l_k < 6)
				{
					rendement = 0.65;
					return rendement;
				}
				else if (l_k < 8)
				{
					rendement = 0.55;
					return rendement;
				}
				else if (l_k < 10)
				{
					rendement = 0.48;
					return rendement;
				}
				else if (l_k < 12)
				{
					rendement = 0.43;
					return rendement;
				}
				else if (l_k < 14)
				{
					rendement = 0.38;
					return rendement;
				}
				else
				{
					rendement = 0.35;
					return rendement;
				}
			}
			else if (l_k < 2)
			{
				// Any d_in other than the two named members, including values outside the enum,
				// takes this third curve.
				rendement = 1;
				return rendement;
			}
			else if (l_k < 4)
			{
				rendement = 0.69;
				return rendement;
			}
			else if (l_k < 6)
			{
				rendement = 0.53;
				return rendement;
			}
			else if (l_k < 8)
			{
				rendement = 0.43;
				return rendement;
			}
			else if (l_k < 10)
			{
				rendement = 0.36;
				return rendement;
			}
			else if (l_k < 12)
			{
				rendement = 0.31;
				return rendement;
			}
			else if (l_k < 14)
			{
				rendement = 0.27;
				return rendement;
			}
			else
			{
				rendement = 0.24;
				return rendement;
			}
		}
	}
}
