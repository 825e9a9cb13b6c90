/*
 * Maps the daglichtopening state to a fixed g_gl factor of 0.8, 0.7 or 0.6.
 */
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 11.2.
    /// </summary>
    public static class Tabel11_2
    {
        static Tabel11_2()
        {
        }

        /// <summary>
        /// Bepaal g_gl volgens tabel 11.2 voor daglichtopening.
        /// </summary>
        public static double g_gl(Regelgeving.NEN7120Data.DaglichtopeningEnum w)
        {
            switch (w)
            {
                case NEN7120Data.DaglichtopeningEnum.aanwezig_meerlagig_of_beschermd:
                    return 0.8;

                case NEN7120Data.DaglichtopeningEnum.aanwezig_enkelvoudig:
                    return 0.7;

                case NEN7120Data.DaglichtopeningEnum.afwezig:
                    return 0.6;
            }

            // Reached only for an enum value the switch does not list, such as an arbitrary
            // integer cast to the enum; it is refused rather than given a default.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
