/*
 * Holds two internal static dictionaries, q_Oc and f_T_usi, each keyed by the same 15
 * GebruiksfunctieEnum categories, and a method that restores them. Overige and
 * BijeenkomstfunctieInHetAlgemeen are keys with 0 in both tables, so a lookup for them succeeds
 * and returns zero instead of throwing. A category missing from the keys throws
 * KeyNotFoundException from the indexer. SetDefaultsNTA8800 is declared public, but because the
 * class is internal it can only be reached from within the same assembly.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// 7.7.2.2
    /// </summary>
    internal static class Table7_2
    {
        /// <summary>
        /// NTA8800 - p 721
        /// q_Oc
        /// </summary>
        internal static Dictionary<GebruiksfunctieEnum, double> q_Oc = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 3},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 5},
                {GebruiksfunctieEnum.Celfunctie, 5},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 5},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 3},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 3},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 10},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 3},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};

        /// <summary>
        /// NTA8800 - p 722
        /// f_T_usi
        /// 
        /// </summary>
        internal static Dictionary<GebruiksfunctieEnum, double> f_T_usi = new Dictionary<GebruiksfunctieEnum, double>()
         {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 0.3},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 0.15},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0.8},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0.8},
                {GebruiksfunctieEnum.Celfunctie, 0.3},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 0.3},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 0.4},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 0.4},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 0.3},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 0.4},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 0.3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 0.3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 0.3},
                {GebruiksfunctieEnum.Overige, 0.0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0.0}};


        /// <summary>
        /// Restores both tables by assigning new dictionaries, so edits made through either field
        /// are lost and references taken before the call keep the old contents. The literals repeat
        /// the initializers and must be changed together with them.
        /// </summary>
        public static void SetDefaultsNTA8800()
        {
            // q_Oc is 10 for Kinderdagverblijf, Logiesfunctie and
            // OntmoetingsfunctieAlsSamenstelling, and 5 for
            // OntmoetingsfunctieAlsSamenstellingKinderdagverblijf, Celfunctie and
            // WinkelfunctieSamenstelling. It is 3 for Theaterfunctie, the other two Winkelfunctie
            // combinations, SportfunctieInHetAlgemeen and the Woonfunctie categories, and 0 for
            // Overige and BijeenkomstfunctieInHetAlgemeen.
            q_Oc = new Dictionary<GebruiksfunctieEnum, double>()
                {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 10},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 3},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 5},
                {GebruiksfunctieEnum.Celfunctie, 5},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 5},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 3},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 3},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 10},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 3},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};

            // f_T_usi values lie between 0.0 and 0.8. Theaterfunctie and
            // OntmoetingsfunctieAlsSamenstellingKinderdagverblijf hold 0.8, and
            // SportfunctieInHetAlgemeen and the Winkelfunctie combinations with Horecafunctie or
            // Kinderdagverblijf hold 0.4. Logiesfunctie holds 0.15, Overige and
            // BijeenkomstfunctieInHetAlgemeen hold 0.0, and all the rest hold 0.3.
            f_T_usi = new Dictionary<GebruiksfunctieEnum, double>()
         {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 0.3},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 0.15},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 0.8},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 0.8},
                {GebruiksfunctieEnum.Celfunctie, 0.3},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 0.3},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 0.4},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 0.4},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 0.3},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 0.4},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 0.3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 0.3},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 0.3},
                {GebruiksfunctieEnum.Overige, 0.0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0.0}};
        }
    }
}
