/*
 * Looks up the f_SFP factor from an installation year band and the Gelijkstroom flag.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel16
    {
        public static Double f_SFP(Int32 Installatiejaar, Boolean Gelijkstroom)
        {
            Double f_SFP = 4.0;

            // Each band's lower year is exclusive: 1999 and later, 1991 to 1998, 1986 to 1990,
            // 1981 to 1985, and 1980 or earlier. The Gelijkstroom flag always gives the lower
            // value of its band; for example, 1995 gives 2.5, or 1.4 with the flag set.
            if (Installatiejaar > 1998)
            {
                f_SFP = 2.0;
                if (Gelijkstroom) f_SFP = 1.1;
            }
            else if (Installatiejaar > 1990)
            {
                f_SFP = 2.5;
                if (Gelijkstroom) f_SFP = 1.4;
            }
            else if (Installatiejaar > 1985)
            {
                f_SFP = 3.0;
                if (Gelijkstroom) f_SFP = 1.65;
            }
            else if (Installatiejaar > 1980)
            {
                f_SFP = 3.5;
                if (Gelijkstroom) f_SFP = 1.9;
            }
            else
            {
                f_SFP = 4.0;
                if (Gelijkstroom) f_SFP = 2.2;
            }

            return f_SFP;
        }
    }
}
