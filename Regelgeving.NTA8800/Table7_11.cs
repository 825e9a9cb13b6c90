/*
 * Holds the dictionary Theta_int_set_H_stc_zi, with one entry for each of 15 GebruiksfunctieEnum
 * categories, and the single number Theta_int_set_C_stc_zi, which applies to every category. Both
 * are public static fields that any code can edit or reassign. SetDefaultsNTA8800 puts both back
 * to their startup values by building a new dictionary, so references taken before the reset still
 * point at the old one. Indexing the dictionary with a category that is not a key throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    public static class Table7_11
    {
        /// <summary>
        /// Table 25
        /// Theta_int_set_H_stc_zi 
        /// Per usage
        /// p. 88
        /// </summary>
        public static Dictionary<GebruiksfunctieEnum, double> Theta_int_set_H_stc_zi = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 22},
                {GebruiksfunctieEnum.Celfunctie, 21},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 21},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 21},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 21},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 21},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 16},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 16},
                {GebruiksfunctieEnum.Overige, 20},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 20}};

        /// <summary>
        /// A scalar rather than a per-category table, so one value of 24 covers all categories.
        /// </summary>
        public static double Theta_int_set_C_stc_zi = 24;

        public static void SetDefaultsNTA8800()
        {
            // Values are 21 for most categories, 22 for
            // BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 16 for the
            // three Woonfunctie categories, and 20 for Overige and
            // BijeenkomstfunctieInHetAlgemeen. They must match the initializer above so that a
            // reset restores the startup values.
            Theta_int_set_H_stc_zi = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 22},
                {GebruiksfunctieEnum.Celfunctie, 21},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 21},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 21},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 21},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 21},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 21},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 16},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 16},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 16},
                {GebruiksfunctieEnum.Overige, 20},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 20}};
            // Reset together with the dictionary, so a changed scalar does not survive a call to
            // SetDefaultsNTA8800.
            Theta_int_set_C_stc_zi = 24;
        }
    }
}
