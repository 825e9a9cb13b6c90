/*
 * Turns F_sh_ob_an into a factor by bands whose upper bounds are inclusive; 0.87 gives 0.89 and
 * exactly 0.85 gives 0.82. Anything at or below 0.8, negatives included, gives 0.75.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel20_5
    {
        static Tabel20_5()
        {
        }

        public static double c_s_PV(double F_sh_ob_an)
        {
            if (F_sh_ob_an <= 0.8)
            {
                return 0.75;
            }
            else if (F_sh_ob_an <= 0.85)
            {
                return 0.82;
            }
            else if (F_sh_ob_an <= 0.9)
            {
                return 0.89;
            }
            else if (F_sh_ob_an <= 0.95)
            {
                return 0.95;
            }
            else if (F_sh_ob_an <= 1.0)
            {
                return 1.0;
            }
            else
            {
                // Reached for values above 1.0 and for NaN, since every comparison with NaN is
                // false.
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
