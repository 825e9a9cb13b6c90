using System;

using Regelgeving.GGG97;

namespace Regelgeving.GGG97
{
    public class Tabel2
    {
        private static double[,] mSpectrum;

        static Tabel2()
        {
            // Rows are BronspectrumEnum indexes 0..6 and columns are octave bands 0..6 (63 to 4000 Hz).
            // Values of 999 mark source and band combinations without a table value.
            mSpectrum = new double[,]{  { 999.0, 14.0, 10.00, 6.0, 5.0, 7.0, 999.0 },
                                        { 999.0, 14.0, 10.00, 6.0, 5.0, 7.0, 999.0 },
                                        { 999.0, 27.0, 17.00, 9.0, 4.0, 4.0, 999.0 },
                                        { 999.0, 21.0, 11.00, 7.0, 4.5, 6.0, 999.0 },
                                        { 999.0, 17.0, 9.00, 5.0, 5.0, 9.0, 999.0 },
                                        { 27.0, 14.0, 9.00, 6.0, 5.0, 6.0, 10.0 },
                                        { 13.0, 8.0, 8.00, 7.0, 7.0, 9.0, 999.0 }};
        }


        /// <summary>
        /// geeft de waarde uit de tabel cbi op basis van de bronsoort en oktaafband
        /// </summary>
        public static double Cbi(OktaafbandEnum Oktaafband, BronspectrumEnum Bronspectrum)
        {
            // Onbekend is -1 and would index outside the array, so it is rejected first.
            if (Oktaafband == OktaafbandEnum.Onbekend || Bronspectrum == BronspectrumEnum.Onbekend)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

            return mSpectrum[Bronspectrum.Index(), Oktaafband.Index()];
        }

        /// <summary>
        /// geeft de waarde uit de tabel cbi op basis van de bronsoort en oktaafband
        /// </summary>
        public static double Cbi(int OktaafbandIndex, BronspectrumEnum Bronspectrum)
        {
            // Rejects band indexes outside 0..6 before the array is accessed.
            if (OktaafbandIndex < 0 || OktaafbandIndex > 6 || Bronspectrum == BronspectrumEnum.Onbekend)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

            return mSpectrum[Bronspectrum.Index(), OktaafbandIndex];
        }
    }
}
