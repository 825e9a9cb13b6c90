using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.6: Lichttransmissie (ingesloten en ingekleurd glas)
    /// </summary>
    public static class Tabel16_6
    {
        static Tabel16_6()
        {
        }

        /// <summary>
        /// Lichttransmissie als functie van het soort glas
        /// </summary>
        public static double LTA(GlassoortEnum glassoort)
        {
            // Only the listed glass types are accepted; any other type throws.
            switch (glassoort)
            {
                // All HR variants, including those with blinds, give the same transmission of 0.6.
                case GlassoortEnum.HR:
                case GlassoortEnum.HR_plus:
                case GlassoortEnum.HR_jaloezieën:
                    return 0.6;
                case GlassoortEnum.molgatvormig_glas:
                    return 0.1;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
