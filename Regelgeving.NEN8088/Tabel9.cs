/*
 * Picks f_type2 from VerdiepingEnum, DaktypeEnum and GeveltypeEnum in one of two value sets chosen
 * by Versie. It starts from 1.0 and overwrites that only for listed cases.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel9
    {
        public static double f_type2(VerdiepingEnum verdieping, DaktypeEnum dak, 
                                     GeveltypeEnum gevel,  int Versie)
        {
            double waarde = 1.0;

            // Versie 1 and above never read dak, and Enkellaags keeps 1.0.
            if (Versie >= 1)
            {
               if (verdieping != VerdiepingEnum.Enkellaags)
               {
                    // This switch has no default, so a Standaard or Onbekend gevel leaves 1.0.
                    switch (gevel)
                    {
                        case GeveltypeEnum.DubbeleHuidgevelDoorlopend:
                            waarde = 0.3;
                            break;
                        case GeveltypeEnum.DubbeleHuidgevelOnderbroken:
                            waarde = 0.9;
                            break;
                        case GeveltypeEnum.Volgevel:
                            waarde = 0.94;
                            break;
                    }

                }

            }
            else
            {
               // For Versie 0 or below, Enkellaags gets 0.77 only with a Plat roof and 1.0
               // otherwise.
               if (verdieping == VerdiepingEnum.Enkellaags)
               {
                    if (dak == DaktypeEnum.Plat)
                    {
                        waarde = 0.77;
                    }

               }
               else
               {
                    // These multi-storey values are roughly half those of the Versie >= 1 branch,
                    // for example 0.15 against 0.3, and any other gevel gets 0.51 here instead of
                    // 1.0.
                    switch (gevel)
                    {
                        case GeveltypeEnum.DubbeleHuidgevelDoorlopend:
                            waarde = 0.15;
                            break;
                        case GeveltypeEnum.DubbeleHuidgevelOnderbroken:
                            waarde = 0.46;
                            break;
                        case GeveltypeEnum.Volgevel:
                            waarde = 0.48;
                            break;
                        default:
                            waarde = 0.51;
                            break;
                    }
                }
            }

            return waarde;
            
        }

    }
}
