using Regelgeving;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.3. Correctiefactoren verlichting artificieel licht F_D_art, voor ruimten zonder daglichttoetreding
    /// (ontsluit, keuken, wasruimte, fietsenstalling, autostalling, toilet, gangen, opslagruimten e.d.)
    /// Tabel 16.3 is van toepassing als er geen circuitering tussen de diverse daglicht- en kunstlichtarmaturen heeft plaatsgevonden.
    /// </summary>
    public static class Tabel16_3
    {
        static Tabel16_3()
        {
        }

        /// <summary>
        /// Factor for rooms without daylight. Only the six listed control systems are accepted; any
        /// other value throws.
        /// </summary>
        public static double F_D_art_0(RegelsysteemVerlichtingEnum systeem)
        {
            switch (systeem)
            {
                // All plain HF systems share 0.75, whatever their control method.
                case RegelsysteemVerlichtingEnum.HF_aanwezigheidsdetector:
                case RegelsysteemVerlichtingEnum.HF_centraal_uit:
                case RegelsysteemVerlichtingEnum.HF_timer:
                    return 0.75;
                case RegelsysteemVerlichtingEnum.HFDALI_aanwezigheidsdetector:
                case RegelsysteemVerlichtingEnum.HFDALI_timer:
                    return 0.90;
                // Constant light flux gives 1.00, the largest value in this table.
                case RegelsysteemVerlichtingEnum.HFDALI_constante_lichtstroom:
                    return 1.00;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
