/*
 * Gives a reference distribution efficiency from the heating system, an option from 0 to 2 and an
 * LT flag. Only the boiler systems read the option, and only those throw for an option outside 0
 * to 2. No heating, electric heating, CAZ and any unlisted system get 1 without the option being
 * checked.
 */
namespace Regelgeving.NEN7120
{
    using Regelgeving.NEN7120Data;

    /// <summary>
    /// Tabel 14.7 t/m tabel 14.9 uit de [NEN 7120 2012:1]
    /// </summary>
    public static class Tabel14_2
    {
        static Tabel14_2()
        { }

        /// <summary>
        /// LT matters only for the three CVketel systems at option 2, where it lifts 0.95 to 1.
        /// Example: HRketel with option 1 gives 0.95 whatever LT is, and CVketel_HR with option 2
        /// and LT false gives 0.95.
        /// </summary>
        public static double n_dis_int_ref(VerwarmingssysteemEnum systeem, int optie, bool LT)
        {
            double net = 0;

            switch (systeem)
            {
                case VerwarmingssysteemEnum.GeenVerwarmingssysteem:
                case VerwarmingssysteemEnum.Elektrisch:
                    net = 1;
                    break;
                case VerwarmingssysteemEnum.CVketel_LT: 
                case VerwarmingssysteemEnum.CVketel_MT:
                case VerwarmingssysteemEnum.CVketel_HR:
                    // Options 0 and 1 both give 1 for these three systems.
                    switch (optie)		//optie "open"
                    {
                        case 0:     //goed
                        case 1:     //redelijk
                            net = 1; 
                            break;
                        case 2:     //matig
                            if (LT)
                                net = 1;
                            else
                                net = 0.95;
                            break;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
                case VerwarmingssysteemEnum.HRketel:
                    // HRketel does not read LT. Its value drops from 1 to 0.95 to 0.8 as the
                    // option goes from 0 to 2.
                    switch (optie)		//optie "open"
                    {
                        case 0:     //goed
                           net = 1;
                           break;
                        case 1:     //redelijk
                            net = 0.95;
                            break;
                        case 2:     //matig
                            net = 0.8;
                            break;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
                case VerwarmingssysteemEnum.CAZ: //zie tabel 14.9
                    net = 1;
                    break;
                // Unlisted systems get 1 instead of an exception, so an unknown system is handled
                // more leniently than an unknown option.
                default:
                    net = 1;
                    break;
            }

            return net;
        }
    }
}
