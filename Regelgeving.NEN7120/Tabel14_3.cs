/*
 * Gives a distribution correction factor from the heating system, an insulation option from 0 to 2
 * and an LT flag. Only the three CVketel systems read the option and LT, and each gives the same
 * values. Every other system gets 1, and its option is not validated.
 */
namespace Regelgeving.NEN7120
{
    using Regelgeving.NEN7120Data;

    /// <summary>
    /// Tabel 14.7 t/m tabel 14.9 uit de [NEN 7120 2012:1]
    /// </summary>
    public static class Tabel14_3
    {
        static Tabel14_3()
        { }

        /// <summary>
        /// Example: CVketel_MT with option 1 gives 0.85 when LT is false and 0.9 when it is true.
        /// Option 2 gives 1 regardless of LT.
        /// </summary>
        public static double n_dis_int_cor(VerwarmingssysteemEnum systeem, int optie, bool LT)
        {
            double net = 0;

            switch (systeem)
            {
                // Passing CVketel_LT as the system does not by itself select the higher values;
                // only the LT flag changes them.
                case VerwarmingssysteemEnum.CVketel_LT: 
                    switch (optie)		//optie volledige isolatie 
                    {
                        // Option 0 gives 1 with LT and 0.95 without.
                        case 0:     //hele systeem doorlopende geisoleerde leidingen
                            if (LT)
                                net = 1;
                            else
                                net = 0.95;
                            break;
                        case 1:     //gedeeltelijk geisoleerd. alles binnenshuis
                            if (LT)
                                net = 0.9;
                            else
                                net = 0.85;
                            break;
                        // Option 2 gives 1 and does not read LT.
                        case 2: 
                            net = 1;
                            break;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
                case VerwarmingssysteemEnum.CVketel_MT:
                case VerwarmingssysteemEnum.CVketel_HR: 
                    // Same three options and values as the CVketel_LT case above, so these three
                    // systems give equal results for equal optie and LT.
                    switch (optie)		//optie volledige geisoleerd 
                    {
                        case 0:     //hele systeem doorlopende geisoleerde leidingen
                            if (LT)
                                net = 1;
                            else
                                net = 0.95;
                            break;
                        case 1:     //gedeeltelijk geisoleerd. alles binnenshuis
                            if (LT)
                                net = 0.9;
                            else
                                net = 0.85;
                            break;
                        case 2:
                            net = 1;
                            break;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
                // These systems and any unlisted one return 1 without reading optie. An option of
                // 5 therefore throws for the CVketel systems but not here.
                case VerwarmingssysteemEnum.GeenVerwarmingssysteem:
                case VerwarmingssysteemEnum.Elektrisch: 
                case VerwarmingssysteemEnum.HRketel: 
                case VerwarmingssysteemEnum.CAZ: 
                    net = 1;
                    break;
                default:
                    net = 1;
                    break;
            }

            return net;
        }
    }
}
