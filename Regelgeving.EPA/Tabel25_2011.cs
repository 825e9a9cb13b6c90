/*
 * Gives the correction factor for hot tap water use from a comfort class and a gross demand in
 * litres per year. The demand picks one of five bands with fixed edges from 0 to 14000, and the
 * class picks a factor for the lower and the upper edge of that band. The factor is then
 * interpolated across the band, and at 14000 or more it is simply 1.
 */
using Regelgeving.Rapportage;
using DhGebouwModel;
using LorsaLin;

namespace Regelgeving.EPA
{
    /// <summary>
    /// Tabel 25 (2011) voor de correctiefactor van het warmwaterverbruik.
    /// </summary>
    public static class Tabel25_2011
    {
        #region Methodes
        /// <summary>
        /// Bepaalt de correctiefactor (2011) voor de bepaling van het warmwaterverbruik op basis van de brutoberhoefte en de comfortklasse. Uit Tabel 25 in PP204-EPA-2011
        /// </summary>
        /// <param name="CWKlasse">De comfortklasse</param>
        /// <param name="BrutoTapbehoefte">De brutobehoefte in liters per jaar</param>
        /// <returns>De correctiefactor (voor 2011)</returns>
        public static double GeefCorrectiefactor(int CWKlasse, double BrutoTapbehoefte)
        {
            // These stay 0 when CWKlasse is not 1 to 4, because no switch case then matches, and
            // the zero factors go into the interpolation.
            double MinVerbruik = 0;
            double MaxVerbruik = 0;
            double MinFactor   = 0;
            double MaxFactor   = 0;

            // Each band's upper edge belongs to that band, so 2000 lands in the first band, while
            // 14000 lands in the final else branch. Neighbouring bands share their edge factors,
            // so the result has no jumps. For example, class 3 goes from 0.85 to 0.925 over 6500
            // to 9000.
            if (BrutoTapbehoefte <= 2000) { MinVerbruik = 0; MaxVerbruik = 2000; switch (CWKlasse) { case 1: MinFactor = 1; MaxFactor = 1; break; case 2: MinFactor = 0.72; MaxFactor = 0.72; break; case 3: MinFactor = 0.72; MaxFactor = 0.72; break; case 4: MinFactor = 0.68; MaxFactor = 0.68; break; } }
            else if (BrutoTapbehoefte <= 6500) { MinVerbruik = 2000; MaxVerbruik = 6500; switch (CWKlasse) { case 1: MinFactor = 1; MaxFactor = 1; break; case 2: MinFactor = 0.72; MaxFactor = 0.90; break; case 3: MinFactor = 0.72; MaxFactor = 0.85; break; case 4: MinFactor = 0.68; MaxFactor = 0.80; break; } }
            else if (BrutoTapbehoefte <= 9000) { MinVerbruik = 6500; MaxVerbruik = 9000; switch (CWKlasse) { case 1: MinFactor = 1; MaxFactor = 1; break; case 2: MinFactor = 0.90; MaxFactor = 1; break; case 3: MinFactor = 0.85; MaxFactor = 0.925; break; case 4: MinFactor = 0.80; MaxFactor = 0.867; break; } }
            else if (BrutoTapbehoefte <= 11500) { MinVerbruik = 9000; MaxVerbruik = 11500; switch (CWKlasse) { case 1: MinFactor = 1; MaxFactor = 1; break; case 2: MinFactor = 1; MaxFactor = 1; break; case 3: MinFactor = 0.925; MaxFactor = 1; break; case 4: MinFactor = 0.867; MaxFactor = 0.933; break; } }
            else if (BrutoTapbehoefte < 14000) { MinVerbruik = 11500; MaxVerbruik = 14000; switch (CWKlasse) { case 1: MinFactor = 1; MaxFactor = 1; break; case 2: MinFactor = 1; MaxFactor = 1; break;case 3: MinFactor = 1; MaxFactor = 1; break; case 4: MinFactor = 0.933; MaxFactor = 1; break; } }
            else { return 1; }

            // For class 2 and 4250 litres, the band is 2000 to 6500 and the factors are 0.72 to
            // 0.90. Because 4250 lies halfway across that band, the interpolated factor is 0.81.
            return Regelgeving.Formules.InterpoleerLineair(BrutoTapbehoefte, MinVerbruik, MaxVerbruik, MinFactor, MaxFactor);
        }
        #endregion
    }
}
