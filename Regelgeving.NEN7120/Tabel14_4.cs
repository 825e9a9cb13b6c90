/*
 * Maps each climate-system value onto a system number from 1 to 8, which is the row number of
 * table 14.4. Several enum values share one number. Any enum value not named in the switch raises
 * a RegelgevingArgumentException instead of returning a number.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 14.4, Verdeelsystemen
    /// </summary>
    public static class Tabel14_4
    {
        static Tabel14_4()
        {
        }

        /// <summary>
        /// Geeft de systeemnummers, zoals gedefinieerd in tabel 14.4.
        /// </summary>
        /// <param name="systeem">Voedingssysteem</param>
        /// <returns>Systeemnummer</returns>
        public static int Systeemnummer(KlimatiseringssysteemEnum systeem)
        {
            // The starting value 0 is never returned, because every case assigns a number from 1
            // to 8 and the default throws.
            int resultaat = 0;
            switch (systeem)
            {
                // The value geen shares system 1 with individuele_airco, so a building without a
                // climate system still gets a valid row.
                case KlimatiseringssysteemEnum.geen:
                case KlimatiseringssysteemEnum.individuele_airco:
                    resultaat = 1;
                    break;
                case KlimatiseringssysteemEnum.zonering_2:
                case KlimatiseringssysteemEnum.recirculatie_5:
                case KlimatiseringssysteemEnum.VAV_proc_ventilatie:
                    resultaat = 2;
                    break;
                case KlimatiseringssysteemEnum.hygienische_ventilatie:
                case KlimatiseringssysteemEnum.VAV_proc_ventilatie_met_afzuiging:
                    resultaat = 3;
                    break;
                case KlimatiseringssysteemEnum.luchtverwarming_2:
                case KlimatiseringssysteemEnum.luchtverwarming_proc_ventilatie:
                    resultaat = 4;
                    break;
                case KlimatiseringssysteemEnum.VAV_comfortventilatie:
                    resultaat = 5;
                    break;
                // For example, VAV_AFO_comfortventilatie and
                // hygienische_ventilatie_en_procesventilatie both give 6.
                case KlimatiseringssysteemEnum.VAV_AFO_comfortventilatie:
                case KlimatiseringssysteemEnum.hygienische_ventilatie_en_procesventilatie:
                    resultaat = 6;
                    break;
                case KlimatiseringssysteemEnum.overig:
                    resultaat = 7;
                    break;
                case KlimatiseringssysteemEnum.luchtverwarming_procesventilatie_binnenmilieuklasse_3:
                    resultaat = 8;
                    break;
                // Any value not listed, including one added to the enum without a case here,
                // throws instead of falling back to a number.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
            return resultaat;
        }
    }
}
