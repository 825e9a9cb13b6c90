/*
 * Returns n_elm from two inputs: Asvermogen selects one of eight bands, and Installatiejaar
 * selects the older or newer column within that band.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel18
    {
        public static Double n_elm(Double Asvermogen, Int32 Installatiejaar)
        {
            // This starting value is always replaced, because every branch below assigns n_elm.
            Double n_elm = 0.65;

            // Bands are tested from the top down with inclusive lower limits, so exactly 120000.0
            // takes the first band and 119999 the second. Anything under 1000.0, including zero,
            // negative values and NaN, falls to the final else.
            if (Asvermogen >= 120000.0)
            {
                // Years up to 2004 take the lower value, and from 2005 on every band is one step
                // higher. For example, Asvermogen 5000 gives 0.8 for 2003 and 0.85 for 2010.
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.925;
                }
                else
                {
                    n_elm = 0.950;
                }
            }
            else if (Asvermogen >= 60000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.9;
                }
                else
                {
                    n_elm = 0.925;
                }
            }
            else if (Asvermogen >= 30000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.875;
                }
                else
                {
                    n_elm = 0.9;
                }
            }
            else if (Asvermogen >= 10000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.85;
                }
                else
                {
                    n_elm = 0.875;
                }
            }
            else if (Asvermogen >= 4000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.8;
                }
                else
                {
                    n_elm = 0.85;
                }
            }
            else if (Asvermogen >= 2000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.75;
                }
                else
                {
                    n_elm = 0.8;
                }
            }
            else if (Asvermogen >= 1000.0)
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.7;
                }
                else
                {
                    n_elm = 0.75;
                }
            }

            else
            {
                if (Installatiejaar < 2005)
                {
                    n_elm = 0.65;
                }
                else
                {
                    n_elm = 0.7;
                }
            }

            return n_elm;
        }
    }
}
