/*
 * Turns a GebruiksfunctieEnum category into three values. BENG1 also takes LossUsageRatio and for
 * most categories grows linearly with it above a floor, while BENG2 and BENG3 are plain
 * per-category constants. Each method is a single switch with no shared state, so they are
 * independent and can be called in any order. BENG1 hands two categories to
 * DetermineBENG1_Dwellings, a three-piece curve with its own breakpoints. Every switch ends in a
 * default that returns 0 instead of throwing, so an unhandled category yields zero without any
 * error.
 */
namespace Regelgeving.NTA8800
{
    /// <summary>
    /// BB Tables
    /// </summary>
    internal static class BB_Table5_2
    {
        /// <summary>
        /// Energieprestatie norm EPC
        ///
        /// </summary>

        internal static double BENG1(GebruiksfunctieEnum Function, double LossUsageRatio)
        {
           // Most cases follow one pattern: base + slope × (LossUsageRatio − 1.8), then clamped to
           // base when the ratio is at or below 1.8, so the result never drops under base. Only
           // the base (40 to 190) and the slope (15, 30 or 35) differ per case.
           switch (Function)
            {

                case GebruiksfunctieEnum.Overige:
                    return DetermineBENG1_Dwellings(LossUsageRatio);
                       
                case GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf:
                    // Example: LossUsageRatio 2.8 gives 160 + 30 × 1.0 = 190, while 1.5 would give
                    // 151 by the formula alone, which the next check raises to 160.
                    double result = 160 + 30 * (LossUsageRatio - 1.8);
                    // result is declared in this case and assigned in later ones, since all switch
                    // sections share one scope; removing this case or moving it below the others
                    // stops the later cases from compiling.
                    if (LossUsageRatio <= 1.8)
                    { result = 160; }
                    return result;

                case GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie:
                    result = 90 + 30 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 90; }
                    return result;

                case GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie:
                    result = 160 + 35 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 160; }
                    return result;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf:
                    // This combination ignores LossUsageRatio entirely.
                    return 350;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling:
                    result = 190 + 30 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 190; }
                    return result;

                case GebruiksfunctieEnum.Celfunctie:
                    result = 90 + 35 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 90; }
                    return result;

                case GebruiksfunctieEnum.WinkelfunctieSamenstelling:
                    result = 90 + 30 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 90; }
                    return result;

                case GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling:
                    result = 100 + 35 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 100; }
                    return result;

                case GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling:
                    // Uses the same curve as Overige, not the 1.8-threshold pattern of the other
                    // Winkelfunctie cases.
                    return DetermineBENG1_Dwellings(LossUsageRatio);

                case GebruiksfunctieEnum.SportfunctieInHetAlgemeen:
                    result = 70 + 30 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8) 
                    { result = 70; }
                        return result;

                case GebruiksfunctieEnum.WoonfunctieInHetAlgemeen:
                // The three Woonfunctie values fall through to one formula; ratio 2.4 gives 40 +
                // 15 × 0.6 = 49, and any ratio at or below 1.8 gives 40.
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning:
                    result = 40 + 15 * (LossUsageRatio - 1.8);
                    if (LossUsageRatio <= 1.8)
                    { result = 40; }
                    return result;

                case GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen:
                    // Uses threshold 2 and no clamp: ratio 3 gives 130 and ratio 1 gives 70.
                    return 100 + 30 * (LossUsageRatio - 2);

                // Any category not matched above gets 0 rather than an exception.
                default :
                    return 0;
            }
        }

        /// <summary>
        /// Three linear pieces that meet at their breakpoints: 55 up to 1.5, then rising 30 per
        /// unit to 100 at 3, then 50 per unit beyond that; 2.0 gives 70 and 4.0 gives 150.
        /// </summary>
        private static double DetermineBENG1_Dwellings(double LossUsageRatio)
        {
            if (LossUsageRatio <= 1.5)
            {
                return 55;
            }
            // Reached only above 1.5; at exactly 3 this branch gives 55 + 30 × 1.5 = 100, the
            // value the last piece starts from, so the curve has no jump.
            if (LossUsageRatio <= 3)
            {
                return 55+30*(LossUsageRatio-1.5) ;
            }
            return 100 + 50 * (LossUsageRatio - 3);
        }

        /// <summary>
        /// Primary Energy Norm PEN
        ///
        /// </summary>

        internal static double BENG2(GebruiksfunctieEnum Function)
        {
            // Returns a fixed value per category and takes no ratio; unmatched categories reach
            // the default and get 0.
            switch (Function)
            {
                case GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf:
                    return  70;

                case GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie:
                    return 60;

                case GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie:
                    return 120;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf:
                    return 130;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling:
                    return  70;

                case GebruiksfunctieEnum.Celfunctie:
                    return 50;

                case GebruiksfunctieEnum.WinkelfunctieSamenstelling:
                   return 40;

                case GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling:
                    return 130;

                case GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling:
                    return 40;

                case GebruiksfunctieEnum.SportfunctieInHetAlgemeen:
                    return 60;

                case GebruiksfunctieEnum.WoonfunctieInHetAlgemeen:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning:
                    return 90;

                case GebruiksfunctieEnum.Overige:
                    return 30;

                case GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen:
                     return 60;
                default :
                    return 0;
            }
        }

        /// <summary>
        /// Onderschrijdingspunt Primary Energy
        ///
        /// </summary>

        internal static double BENG3(GebruiksfunctieEnum Function)
        {
            // Same shape as BENG2 with different constants; the three Woonfunctie values share 30
            // by fall-through, and unmatched categories get 0.
            switch (Function)
            {
                case GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf:
                    return 40;

                case GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie:
                    return 30;

                case GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie:
                    return 30;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf:
                    return 30;

                case GebruiksfunctieEnum.Celfunctie:
                    return 40;

                case GebruiksfunctieEnum.WinkelfunctieSamenstelling:
                    return 30;

                case GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling:
                    return 40;

                case GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling:
                    return 50;

                case GebruiksfunctieEnum.SportfunctieInHetAlgemeen:
                    return 30;

                case GebruiksfunctieEnum.WoonfunctieInHetAlgemeen:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning:
                    return 30;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling:
                     return 40;

                case GebruiksfunctieEnum.Overige:
                    return 50;
               
                case GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen:
                    return 50 ;
                default:
                    return 0;
            }
        }
    }
}
