/*
 * Holds a three-row table indexed by k from 1 to 3, giving f_q and t_d for each control position.
 * AantalRegelstanden reports the row count, so a loop over k = 1 to AantalRegelstanden stays
 * within range.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel17_2015
    {
        public static Int32 AantalRegelstanden()
        {
            return 3;
        }
        public static Double f_q(Int32 k)
        {
            switch (k)
            {
                case 1:
                    {
                        return 1.0;
                    }
                case 2:
                    {
                        return 0.6;
                    }
                case 3:
                    {
                        return 0.4;
                    }
                // Any k outside 1 to 3, including 0, throws RegelgevingArgumentException.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
        /// <summary>
        /// The three t_d values add up to 1.0 (0.1 + 0.6 + 0.3).
        /// </summary>
        public static Double t_d(Int32 k)
        {
            switch (k)
            {
                case 1:
                    {
                        return 0.1;
                    }
                case 2:
                    {
                        return 0.6;
                    }
                case 3:
                    {
                        return 0.3;
                    }
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
