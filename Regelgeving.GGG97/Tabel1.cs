/*
 * Looks up the CAi value for an octave band, with fixed entries only for the bands 63 through 1000
 * Hz.
 */
using Regelgeving.GGG97;

namespace Regelgeving.GGG97
{
	public class Tabel1
	{

		public static double CAi(OktaafbandEnum Oktaafband)
		{
			// Bands without a case (2000 Hz, 4000 Hz and Onbekend) fall through the switch and
			// return this -1. For example, Frequentie4000Hz gives -1.
			double Resu = -1.0;

			switch (Oktaafband)
			{
				case OktaafbandEnum.Frequentie63Hz:
					Resu = 26.0;
					break;
				case OktaafbandEnum.Frequentie125Hz:
					Resu = 16.0;
					break;
				case OktaafbandEnum.Frequentie250Hz:
					Resu = 9.0;
					break;
				case OktaafbandEnum.Frequentie500Hz:
					Resu = 3.0;
					break;
				case OktaafbandEnum.Frequentie1000Hz:
					Resu = 0.0;
					break;
			}

			return Resu;
		}
    }
}
