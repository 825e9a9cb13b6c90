/*
 * Holds two public static dictionaries, Theta_int_set_H_low_day and Theta_int_set_H_low_wknd, each
 * keyed by the same 15 GebruiksfunctieEnum categories. Both hold the same numbers: 14 for the
 * three Woonfunctie categories and 16 for all others. They are separate instances, so editing one
 * leaves the other unchanged. SetDefaultsNTA8800 rebuilds both from literals that repeat the
 * initializers, so each table is written twice and both copies must be kept in step. A lookup for
 * a category that is not a key throws KeyNotFoundException from the indexer.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// No method here reads the tables; the class only stores them and puts them back, and any
    /// caller may reassign either field between reads.
    /// </summary>
    public static class Table7_12
    {
        /// <summary>
        /// Table 27
        /// T_H_low_set_day
        /// p. 90
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> Theta_int_set_H_low_day = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 16},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 16},
                {GebruiksfunctieEnum.Celfunctie, 16},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 16},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 16}};

        /// <summary>
        /// Table 28
        /// T_H_low_set_wknd
        /// p.91
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> Theta_int_set_H_low_wknd = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 16},
                {GebruiksfunctieEnum.Celfunctie, 16},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 16},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 16}};

        /// <summary>
        /// Assigns fresh dictionaries instead of clearing the existing ones, so code that saved a
        /// reference to an earlier dictionary keeps seeing its old contents after the reset.
        /// </summary>
        public static void SetDefaultsNTA8800()
        {
            // The entry order here differs from the initializer, with Celfunctie and
            // WinkelfunctieSamenstelling swapped; lookups by key are unaffected, and both entries
            // hold 16 anyway.
            Theta_int_set_H_low_day = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 16},
                {GebruiksfunctieEnum.Celfunctie, 16},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 16},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 16}};

            // Holds the same numbers as the day table, but as its own instance. A change to one
            // category's weekend value must be made both here and in the initializer.
            Theta_int_set_H_low_wknd = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 16},
                {GebruiksfunctieEnum.Celfunctie, 16},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 16},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 16},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 14},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 14},
                {GebruiksfunctieEnum.Overige, 16},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 16}};
        }

    }
}
