using Regelgeving.CommonData;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 12.2 Bepaling effectieve warmtecapaciteit volgens methode B.
    /// </summary>
    public static class Tabel12_2
    {
        static Tabel12_2()
        {
        }

        /// <summary>
        /// Bepaalt de effectieve warmtecapaciteit van de zone volgens formule 12.4.
        /// </summary>
        /// <param name="massa">in tonnen.</param>
        /// <param name="geslotenPlafond">true: Gesloten plafond; 
        /// false: Verlaagd plafond of geen plafond of verhoogde vloer.</param>
        public static double D_m(double massa, bool geslotenPlafond)
        {
            // Below 100 the ceiling does not matter (55); 100 up to 400 gives 110 or 180; 400 and
            // above gives 180 or 360. Exactly 100 and exactly 400 fall into the higher band.
            // Negative mass gives 55, and NaN fails both checks and takes the top band.
            if (massa < 100.0)
            {
                return 55.0;
            }
            if (massa < 400)
            {
                if (geslotenPlafond)
                {
                    return 110.0;
                }

                return 180.0;
            }
            if (geslotenPlafond)
            {
                return 180.0;
            }

            return 360.0;
        }

        /// <summary>
        /// Bepaalt de effectieve warmtecapaciteit van de zone bij betonkernactivering.
        /// </summary>
        public static double D_m_betonkernactivering()
        {
            // A fixed value that does not depend on mass or ceiling.
            return 540;
        }
    }
}
