/*
 * Gives two factors from WoningtypeEnum, DaktypeEnum and VerdiepingEnum. Neither method rejects an
 * Onbekend VerdiepingEnum, which instead falls into the multi-storey paths.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel12
    {
        public static double q_v10_spec_reken(VerdiepingEnum verdieping, DaktypeEnum daktype)
        {
            double res = 1.0;

            // Any storey other than Enkellaags, Onbekend included, gives 0.5 and ignores daktype;
            // a single-storey Plat roof gives 0.7 and other roofs give 1.0.
            if (verdieping != VerdiepingEnum.Enkellaags)
            {
                res = 0.5;
            }
            else if (daktype == DaktypeEnum.Plat)
            {
                res = 0.7;
            }

            return res;
        }

        public static double f_type(WoningtypeEnum uitvoeringsvariant, 
                                     DaktypeEnum daktype, VerdiepingEnum verdieping)
        {
            // Single-storey values are Tussen 1.0, Hoek 1.2, and Vrijstaand 1.2 with a HalfPlat
            // roof or 1.4 otherwise; daktype matters nowhere else in this method.
            if (verdieping == VerdiepingEnum.Enkellaags)
            {
                switch(uitvoeringsvariant)
                {
                    case WoningtypeEnum.Tussen:
                        return 1.0;
                    case WoningtypeEnum.Hoek:
                        return 1.2;
                    case WoningtypeEnum.Vrijstaand:
                        if (daktype == DaktypeEnum.HalfPlat)
                        {
                            return 1.2;
                        }   
                        else
                        {
                            return 1.4;

                        }
                    default:
                        // An Onbekend woningtype throws only in the single-storey branch; the
                        // multi-storey switches send it to their default value.
                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                }
            }
            else
            {
                switch(verdieping)
                {
                    case VerdiepingEnum.Onderste:
                        switch (uitvoeringsvariant)
                        {
                            case WoningtypeEnum.Tussen:
                                return 1.0;
                            case WoningtypeEnum.Hoek:
                                return 1.3;
                            // This default covers Vrijstaand as well as Onbekend; for example,
                            // Vrijstaand on the Tussen storey gives 1.2.
                            default:
                                return 1.1;
                        }
            
                    case VerdiepingEnum.Tussen:
                        switch (uitvoeringsvariant)
                        {
                            case WoningtypeEnum.Tussen:
                                return 1.0;
                            case WoningtypeEnum.Hoek:
                                return 1.3;
                            default:
                                return 1.2;
                        }

                    // Bovenste gives the highest value for each type: 1.2, 1.4 and 1.3.
                    case VerdiepingEnum.Bovenste:
                        switch (uitvoeringsvariant)
                        {
                            case WoningtypeEnum.Tussen:
                                return 1.2;
                            case WoningtypeEnum.Hoek:
                                return 1.4;
                            default:
                                return 1.3;
                        }

                    // An Onbekend storey reaches this default and gets 1.2 whatever the
                    // woningtype.
                    default:
                        return 1.2;
                }
            }
        }
    }
}
