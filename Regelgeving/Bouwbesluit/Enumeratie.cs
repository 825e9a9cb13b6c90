using System;

namespace Regelgeving.Bouwbesluit
{
    public static class Enumeratie
    {
        /// <summary>
        /// Kenmerk van een buitenruimte, bv. "wegverkeer" of "house muziek", hoofdletters, spaties en
        /// underscores daargelaten; een onbekend of leeg kenmerk geeft NTB.
        /// </summary>
        public static LawaaiSoortEnum VanStringNaarLawaaiSoort(string Kenmerk)
        {
            string naam = (Kenmerk ?? "").Replace(" ", "").Replace("_", "");
            foreach (LawaaiSoortEnum soort in Enum.GetValues(typeof(LawaaiSoortEnum)))
            {
                if (string.Equals(soort.ToString(), naam, StringComparison.OrdinalIgnoreCase))
                    return soort;
            }
            return LawaaiSoortEnum.NTB;
        }
    }
}
