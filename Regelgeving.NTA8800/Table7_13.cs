/*
 * Holds three public static dictionaries keyed by GebruiksfunctieEnum, each covering the same 15
 * categories: t_H_red_day, t_H_red_wknd and t_C_red_wknd. The two weekend tables carry identical
 * numbers but are distinct instances, so an edit to one does not reach the other.
 * SetDefaultsNTA8800 replaces all three with new dictionaries built from literals that repeat the
 * initializers. Each table is therefore written twice, and both copies must change together. A
 * lookup for a category that is not a key throws KeyNotFoundException from the indexer.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Only stores and restores the tables; no method here computes with them, and any caller may
    /// replace a field at any time.
    /// </summary>
    public static class Table7_13
    {
        /// <summary>
        ///  Table 29
        ///  red_day
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> t_H_red_day = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 14},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 14},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 8},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 8},
                {GebruiksfunctieEnum.Celfunctie, 14},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 14},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 13},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 13},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 14},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 13},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 10}};
        /// <summary>
        /// Table 30
        /// red_wknd
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> t_H_red_wknd = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0},
                {GebruiksfunctieEnum.Celfunctie, 48},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 48},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 24},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 24},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 48},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 24},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 48},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};

        /// <summary>
        /// Matches t_H_red_wknd entry for entry. Most categories hold 48. SportfunctieInHetAlgemeen
        /// and the two Winkelfunctie combinations with Horecafunctie or Kinderdagverblijf hold 24.
        /// Theaterfunctie, OntmoetingsfunctieAlsSamenstellingKinderdagverblijf, Overige and
        /// BijeenkomstfunctieInHetAlgemeen hold 0.
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> t_C_red_wknd = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0},
                {GebruiksfunctieEnum.Celfunctie, 48},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 48},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 24},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 24},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 48},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 24},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 48},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};

        /// <summary>
        /// The three assignments are independent, so their order does not matter. Each one creates
        /// a new instance, so references saved before the call keep the old values.
        /// </summary>
        public static void SetDefaultsNTA8800()
        {
            // Day values are 14 for most categories and 13 for SportfunctieInHetAlgemeen and the
            // two Winkelfunctie combinations with Horecafunctie or Kinderdagverblijf.
            // Theaterfunctie and OntmoetingsfunctieAlsSamenstellingKinderdagverblijf hold 8, and
            // Overige and BijeenkomstfunctieInHetAlgemeen hold 10. For example, Theaterfunctie has
            // 8 here but 0 in both weekend tables.
            t_H_red_day = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 14},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 14},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 8},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 8},
                {GebruiksfunctieEnum.Celfunctie, 14},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 14},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 13},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 13},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 14},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 13},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 10}};
            // Must equal the t_H_red_wknd initializer entry for entry, or the values after a reset
            // would differ from those at startup.
            t_H_red_wknd = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0},
                {GebruiksfunctieEnum.Celfunctie, 48},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 48},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 24},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 24},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 48},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 24},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 48},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};
            // Built as its own dictionary even though every value equals t_H_red_wknd, which keeps
            // the two weekend tables independent after a reset as well as at startup.
            t_C_red_wknd = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 48},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0},
                {GebruiksfunctieEnum.Celfunctie, 48},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 48},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 24},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 24},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 48},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 24},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 48},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 48},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};
        }
    }
}
