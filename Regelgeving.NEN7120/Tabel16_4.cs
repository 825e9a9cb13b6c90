/*
 * Two switches over RegelsysteemVerlichtingEnum give the correction factors F_D_dayl and F_D_art
 * for rooms with daylight on one facade. Both accept the same six control systems and throw
 * RegelgevingArgumentException for any other value. Each case returns a fixed constant.
 */
using Regelgeving;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.4. Correctiefactoren verlichting artificieel licht F_D_art en F_D_day voor daglicht aan één gevel. 
    /// (Ruimten met daglicht, dagverblijfsgebieden, kantoorgedeelten etc.)
    /// </summary>
    public static class Tabel16_4
    {
        static Tabel16_4()
        {
        }

        /// <summary>
        /// Values run from 0.55 for HF_timer up to 1.00 for constant luminous flux.
        /// </summary>
        public static double F_D_dayl(RegelsysteemVerlichtingEnum systeem)
        {
            switch (systeem)
			{
                case RegelsysteemVerlichtingEnum.HF_timer:
                    return 0.55;
                case RegelsysteemVerlichtingEnum.HF_centraal_uit:
                    return 0.60;
                case RegelsysteemVerlichtingEnum.HF_aanwezigheidsdetector:
                    return 0.75;
				case RegelsysteemVerlichtingEnum.HFDALI_aanwezigheidsdetector:
                    return 0.90;
                // Within the DALI group the timer gives a lower value (0.75) than presence
                // detection (0.90).
                case RegelsysteemVerlichtingEnum.HFDALI_timer:
                    return 0.75;
				case RegelsysteemVerlichtingEnum.HFDALI_constante_lichtstroom:
                    return 1.00;
				default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Compared with F_D_dayl, F_D_art is higher for the HF timer (0.70 against 0.55), HF
        /// central-off (0.80 against 0.60) and the DALI timer (0.90 against 0.75). Both presence
        /// detectors and constant flux have the same value in both methods.
        /// </summary>
        public static double F_D_art(RegelsysteemVerlichtingEnum systeem)
		{
            switch (systeem)
            {
                case RegelsysteemVerlichtingEnum.HF_timer:
                    return 0.70;
                case RegelsysteemVerlichtingEnum.HF_centraal_uit:
                    return 0.80;
				case RegelsysteemVerlichtingEnum.HF_aanwezigheidsdetector:
                    return 0.75;
				case RegelsysteemVerlichtingEnum.HFDALI_aanwezigheidsdetector:
                    return 0.90;
                case RegelsysteemVerlichtingEnum.HFDALI_timer:
                    return 0.90;
				case RegelsysteemVerlichtingEnum.HFDALI_constante_lichtstroom:
                    return 1.00;
				// Any control system outside the six listed throws.
				default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
