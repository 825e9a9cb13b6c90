/*
 * Gives the Tabel3 f_sys and f_reg factors; both throw for the Ander system when utiliteit is
 * true.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel3
    {
        public static double f_sys(VentilatiesysteemEnum systeem, bool utiliteit)
        {
            // The 0.0 start value is never returned, because every path assigns a value or throws.
            double res = 0.0;

            // With utiliteit true, every system except Ander gets 1.0, Onbekend included, because
            // systeem is compared only with Ander.
            if (utiliteit)
            {
                if (systeem == VentilatiesysteemEnum.Ander)
                {
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                }
                else
                {
                    res = 1.0;
                }
            }
            else
            {
                // Without utiliteit the values are 3.0 for NatuurlijkeToevoerNatuurlijkeAfvoer,
                // 1.8 for the two single-mechanical systems and Ander, and 1.0 for
                // MechanischeToevoerMechanischeAfvoer; Onbekend throws.
                switch(systeem)
                {
                    case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                        res = 3.0;
                        break;
                    case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                    case VentilatiesysteemEnum.Ander:
                        res = 1.8;
                        break;
                    case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                        res = 1.0;
                        break;
                    default:
                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                }
            }

            return res;
        }

        public static double f_reg(VentilatiesysteemEnum systeem, bool utiliteit)
        {
            // Every other input returns 1.0, Onbekend included, so the result never varies beyond
            // this one rejected combination.
            if ( utiliteit && (systeem == VentilatiesysteemEnum.Ander))
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
            else
            {
                return 1.0;
            }
        }
    }
}
