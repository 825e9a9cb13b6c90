using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel met vaste waarden
    /// </summary>
    public class TabelJ1
    {
        /// <summary>
        /// Ascending series from 9.5 to 100. Both rounding methods depend on this order.
        /// </summary>
        private static List<double> mTabel = new List<double>() { 9.5, 10.0, 11.0, 12.0, 13.0, 14.0, 15.0, 16.0, 17.0, 18.0, 19.0,
            20.0, 22.0, 24.0, 26.0, 28.0, 30.0, 32.0, 34.0, 36.0, 38.0, 40.0, 44.0, 48.0, 52.0, 56.0, 60.0, 65.0, 70.0, 75.0, 80.0, 85.0, 90.0, 95.0, 100.0 };

        /// <summary>
        /// Afronden van significantgetal naar de eerste waarde uit mTabel die groter is.
        /// Is er geen grotere waarde, dan de laatste tabelwaarde.
        /// </summary>
        /// <param name="significantgetal"></param>
        /// <returns>Tabelwaarde</returns>
        public static double AfrondenNaarBoven(double significantgetal)
        {
            // The comparison is strict, so a value already in the series moves to the next one.
            // Example: 20.0 gives 22.0 and 20.5 gives 22.0; 100 or more, and NaN, give 100.
            for (int i = 0; i < mTabel.Count; i++)
            {
                if (mTabel[i] > significantgetal)
                {
                    return mTabel[i];
                }
            }
            return mTabel[mTabel.Count - 1];
        }

        /// <summary>
        /// Afronden van significantgetal naar de grootste waarde uit mTabel die niet groter is.
        /// Is er geen zulke waarde, dan mTabel[0].
        /// </summary>
        /// <param name="significantgetal"></param>
        /// <returns>Tabelwaarde</returns>
        public static double AfrondenNaarOnder(double significantgetal)
        {
            // Example: 21.9 gives 20.0 and 22.0 stays 22.0. Values below 9.5, and NaN, give 9.5.
            for (int i = mTabel.Count - 1; i >= 0; i--)
            {
                if (mTabel[i] <= significantgetal)
                {
                    return mTabel[i];
                }
            }
            return mTabel[0];
        }
    }
}
