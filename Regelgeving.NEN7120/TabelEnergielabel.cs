namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Kwalificaties en rekenregels voor de energieprestatie van woningen op basis van NEN7120.
    /// </summary>
    public static class TabelEnergielabel
    {
        static TabelEnergielabel()
        {
        }

        /// <summary>
        /// Bepaalt de (indicatieve) energielabelklasse op basis van de EPC-waarde.
        /// </summary>
        /// <param name="EPC">EPC-waarde</param>
        /// <returns>Een string met de energielabelkklasse.</returns>
        public static string LabelKlasseIndicatief(double EPC)
        {
            // Class bounds are inclusive upper limits, checked from low to high. EPC = 1.05 is
            // "A", and anything at or below 0.20, including zero and negative values, is "A++++".
            string s = string.Empty;
            if (EPC <= 0.20)
            {
                s = "A++++";
            }
            else if (EPC <= 0.40)
            {
                s = "A+++";
            }
            else if (EPC <= 0.60)
            {
                s = "A++";
            }
            else if (EPC <= 0.80)
            {
                s = "A+";
            }
            else if (EPC <= 1.05)
            {
                s = "A";
            }
            else if (EPC <= 1.30)
            {
                s = "B";
            }
            else if (EPC <= 1.60)
            {
                s = "C";
            }
            else if (EPC <= 2.00)
            {
                s = "D";
            }
            else if (EPC <= 2.40)
            {
                s = "E";
            }
            else if (2.40 < EPC && EPC <= 2.90)
            {
                s = "F";
            }
            else
            {
                // NaN fails every comparison and also ends up as "G".
                s = "G";
            }

            return s;
        }

        /// <summary>
        /// Bepaalt de energie-indexklasse op basis van de energie-index (EI).
        /// </summary>
        /// <param name="EI">EI</param>
        /// <returns>Een string met de energielabelkklasse.</returns>
        public static string LabelKlasseNV(double EI)
        {
            // Same scheme as LabelKlasseIndicatief with other bounds and without A+++ or A++++. EI
            // up to 0.60 is "A++", and EI above 2.7 or NaN is "G".
            string s = string.Empty;
            if (EI <= 0.60)
            {
                s = "A++";
            }
            else if (EI <= 0.8)
            {
                s = "A+";
            }
            else if (EI <= 1.2)
            {
                s = "A";
            }
            else if (EI <= 1.4)
            {
                s = "B";
            }
            else if (EI <= 1.8)
            {
                s = "C";
            }
            else if (EI <= 2.1)
            {
                s = "D";
            }
            else if (EI <= 2.4)
            {
                s = "E";
            }
            else if (2.4 < EI && EI <= 2.7)
            {
                s = "F";
            }
            else
            {
                s = "G";
            }

            return s;
        }

        /// <summary>
        /// Bepaalt de gedetailleerde energie-indexklasse op basis van de energie-index (EI).
        /// </summary>
        /// <param name="EI">Energie-index EI.</param>
        /// <returns>Een string met de energielabelkklasse.</returns>
        public static string LabelKlasseGedetailleerd(double EI)
        {
            // The lowest class is "B": every EI above 1.35, and NaN, ends there.
            string s = string.Empty;
            if (EI <= 0.30)
            {
                s = "A++++";
            }
            else if (EI <= 0.65)
            {
                s = "A+++";
            }
            else if (EI <= 1.00)
            {
                s = "A++";
            }
            else if (EI <= 1.15)
            {
                s = "A+";
            }
            else if (EI <= 1.35)
            {
                s = "A";
            }
            else
            {
                s = "B";
            }

            return s;
        }

        /// <summary>
        /// Bepaalt de basis energie-indexklasse op basis van de energie-index (EI).
        /// </summary>
        /// <param name="EI">Energie-index EI.</param>
        /// <returns>Een string met de energielabelkklasse.</returns>
        public static string LabelKlasseBasis(double EI)
        {
            // Classes A to G in bands of 0.10 to 0.15 above 1.05. EI = 1.15 is still "B", and EI
            // above 1.75 or NaN is "G".
            string s = string.Empty;
            if (EI <= 1.05)
            {
                s = "A";
            }
            else if (EI <= 1.15)
            {
                s = "B";
            }
            else if (EI <= 1.30)
            {
                s = "C";
            }
            else if (EI <= 1.45)
            {
                s = "D";
            }
            else if (EI <= 1.60)
            {
                s = "E";
            }
            else if (EI <= 1.75)
            {
                s = "F";
            }
            else
            {
                s = "G";
            }

            return s;
        }
    }
}
