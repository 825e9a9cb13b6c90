using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Gemiddelde circulatietemperatuur per maand, Tabel 14.6
    /// </summary>
    public static class Tabel14_6
    {
        private static List<double> mtabel;

        static Tabel14_6()
        {
            // Twelve monthly mean circulation temperatures in °C, January first; the list is
            // indexed by month - 1.
            mtabel = new List<double>() { 54.8, 50.0, 46.4, 41.4, 33.4, 28.0, 25.2, 25.2, 30.8, 37.4, 45.8, 52.0 };
        }

        /// <summary>
        /// Temperaturen in °C. Een rekenjaar is gelijk aan het gebruiksjaar van een utiliteitsbouwwerk.
        /// De gemiddelde maandtemperaturen voor een normaal jaar zijn (°C):
        /// Opmerking: Aangenomen is dat de bezettingsgraad en dientengevolge de circulatietijd controlleerbaar is, vandaar dat
        /// deze temperaturen maandelijks verschillen.
        /// </summary>
        public static double T_circ(int maand)
        {
            // Months are 1 to 12; 0, negative values and values above 12 throw before the list is
            // indexed.
            if (maand <= 0 || maand > 12)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            return mtabel[maand - 1];
        }
    }
}
