/*
 * Picks a base value for the device type, then lowers it by 0.05 for each of the two flags that is
 * false.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_19
	{
		static Tabel19_19()
		{
		}

		public static double n_gen(Regelgeving.NEN7120Data.VerwarmingstoestelEnum toestel, bool plaatsingBinnenBegrenzing, bool correctVermogen)
		{
			double rendement = 0;
			switch (toestel)
			{
				case Regelgeving.NEN7120Data.VerwarmingstoestelEnum.Radiator:
				{
					rendement = 0.75;
					break;
				}
				case Regelgeving.NEN7120Data.VerwarmingstoestelEnum.Convector:
				{
					rendement = 0.8;
					break;
				}
				// Both of these enum members share 0.85. Any device value not listed throws.
				case Regelgeving.NEN7120Data.VerwarmingstoestelEnum.LuchtverwarmingNietOndersteund:
				case Regelgeving.NEN7120Data.VerwarmingstoestelEnum.LuchtverwamingOndersteund:
				{
					rendement = 0.85;
					break;
				}
				case Regelgeving.NEN7120Data.VerwarmingstoestelEnum.Vloerverwarming:
				{
					rendement = 0.9;
					break;
				}
				default:
				{
					throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
				}
			}
			// The two deductions add up: a Radiator with both flags false gives 0.75 - 0.05 - 0.05
			// = 0.65.
			if (!plaatsingBinnenBegrenzing)
			{
				rendement = rendement - 0.05;
			}
			if (!correctVermogen)
			{
				rendement = rendement - 0.05;
			}
			return rendement;
		}
	}
}
