using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 14.8 set-point setting switch-over
    /// </summary>
    public static class Tabel14_8
    {
        private static List<int> mtabel;

        /// <summary>
        /// Tabel 14.8. De switch-over-tempratuur T_AHU_sup_set is een maandelijkse waarde van de nettoset-point 
        /// voor de ingaande luchttemperatuur voor de compartimenten train naargelang de omstandigheden (“Summer” “Winter” of “Spring/fall”) volgens welke het ventilatiesysteem ingeregeld wordt. 
        /// Verder wordt de set-point bij verwarming voor de periode na ingaan van de gebruikstijd (NB) bij niet op verwarming overgeschakelde systemen verlaagd naar 18 °C en in de periode na uitgaan van de gebruikstijd (NE) tot 16 °C.
        /// </summary>
        static Tabel14_8()
        {
            // Twelve monthly supply set-points in °C, January first. Summer months drop to 16 and
            // the transition months to 18.
            mtabel = new List<int>() { 20, 20, 20, 20, 18, 16, 16, 16, 18, 20, 20, 20 };
        }

        public static int T_AHU_sup_set(int maand)
        {
            // Months are 1 to 12; anything else throws instead of raising an index error.
            if (maand <= 0 || maand > 12)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            return mtabel[maand - 1];
        }
    }
}
