/*
 * Returns q_ve_spec_spui per system. Only MechanischeToevoerMechanischeAfvoer reads regeling,
 * bypass and zonering; every other listed system returns a fixed value.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel5
    {
        public static double q_ve_spec_spui(VentilatiesysteemEnum systeem,
                                         VentilatieregelsysteemEnum regeling,
                                         BypassTypeEnum bypass, bool zonering)
        {
            switch (systeem)
            {
                case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                case VentilatiesysteemEnum.Ander:
                    // These three systems share 0.075, the same value as the zonering case further
                    // down.
                    return 0.075;
                case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    return 0.088;
                case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                    // With a WTW or Standaard regeling, a Volledig bypass gives 0.083,
                    // Gedeeltelijk gives 0.095, and Geen or Onbekend give 0.1.
                    if ((regeling == VentilatieregelsysteemEnum.WTW) ||
                           (regeling == VentilatieregelsysteemEnum.Standaard))
                    {
                        if (bypass == BypassTypeEnum.Volledig)
                        {
                            return 0.083;
                        }
                        else if (bypass == BypassTypeEnum.Gedeeltelijk)
                        {
                            return 0.095;
                        }
                        else
                        {
                            return 0.1;
                        }
                    }
                    else if ((regeling == VentilatieregelsysteemEnum.CO2gestuurd) ||
                           (regeling == VentilatieregelsysteemEnum.Tijdgestuurd))
                    {
                        // zonering lowers CO2gestuurd or Tijdgestuurd regeling from 0.1 to 0.075;
                        // bypass is not read here.
                        if (zonering)
                        {
                            return 0.075;
                        }
                        else
                        {
                            return 0.1;
                        }
                    }
                    else
                    {
                        // Any other regeling, such as CO2gestuurdPerVR, Winddrukgestuurd or
                        // Onbekend, gives 0.1 with no further test.
                        return 0.1;
                    }
                default:
                    // An Onbekend system throws before regeling or bypass are looked at.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
