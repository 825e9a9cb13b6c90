/*
 * Maps a build year to f_jaar in decade bands whose lower bounds are inclusive; for example, 1985
 * fails the 2010, 2000 and 1990 tests and gets 1.9.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel11
    {
        public static double f_jaar(int bouwjaar)
        {
            // 4.3 covers every year before 1970, including zero or negative input.
            double res = 4.3;

            if (bouwjaar >= 2010)
            {
                res = 0.7;
            }
            else if (bouwjaar >= 2000)
            {
                res = 1.0;
            }
            else if (bouwjaar >= 1990)
            {
                res = 1.3;
            }
            else if (bouwjaar >= 1980)
            {
                res = 1.9;
            }
            else if (bouwjaar >= 1970)
            {
                res = 2.8;
            }

            return res;
        }
    }
}
