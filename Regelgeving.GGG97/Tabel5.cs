/*
 * Gives the Csk2 value for an octave band and a distance Dv, using three Dv ranges that each have
 * entries for some bands. The enum overload rejects Onbekend and forwards the band index to the
 * int overload, which checks the index range.
 */
using System;

using Regelgeving.GGG97;


namespace Regelgeving.GGG97
{
    public class Tabel5
    {
        public static double Csk2(OktaafbandEnum Oktaafband, double Dv)
        {
            if (Oktaafband == OktaafbandEnum.Onbekend)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

            return Csk2(Oktaafband.Index(), Dv);
        }

        public static double Csk2(int OktaafbandIndex, double Dv)
        {
            if (OktaafbandIndex < 0 || OktaafbandIndex > 6)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

            // Any band or range without an entry yields 0. For example, band 3 with Dv 0.2 gives
            // 0, and a Dv above 0.5 gives 0 for every band.
            double Resu = 0.0;

			// Ranges include their upper bound and are tested in order. A Dv of exactly 0.1 uses
			// this first block, and exactly 0.3 uses the second.
			if (Dv <= 0.1)
			{
				switch (OktaafbandIndex)
				{
					// Band 0 gets 999 rather than 0 in each of the three ranges.
					case 0:
						Resu = 999.00;
						break;

					case 1:
						Resu = 2.50;
						break;

					case 2:
						Resu = 2.00;
						break;

					case 3:
						Resu = 1.00;
						break;
				}
			}
			else if (Dv <= 0.3)
			{
				switch (OktaafbandIndex)
				{
					case 0:
						Resu = 999.00;
						break;

					case 1:
						Resu = 2.50;
						break;

					case 2:
						Resu = 1.00;
						break;
				}
			}
			else if (Dv <= 0.5)
			{
				switch (OktaafbandIndex)
				{
					case 0:
						Resu = 999.00;
						break;

					case 1:
						Resu = 1.00;
						break;

				}
			}

			return Resu;
        }
    }
}
