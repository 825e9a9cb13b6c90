/*
 * Maps a month number from 1 to 12 to the f_hum factor. It is 0.0 from May through October and
 * positive in the other months, highest in January at 0.20.
 */
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 18.
    /// </summary>
    public static class Tabel18
    {
        static Tabel18()
        {
        }

        /// <summary>
        /// f_hum,m
        /// </summary>
        /// <param name="maand">1..12: januari..december</param>
        public static double f_hum(int maand)
        {
            switch (maand)
            {
                case 1: return 0.20;
                case 2: return 0.18;
                case 3: return 0.15;
                case 4: return 0.13;
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10: return 0.0;
                case 11: return 0.15;
                case 12: return 0.19;
            }

            // Months outside 1..12, including 0, are refused.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
