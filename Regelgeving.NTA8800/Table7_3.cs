/*
 * Holds q_A, an internal static dictionary keyed by 15 GebruiksfunctieEnum categories, and
 * SetDefaultsNTA8800, which replaces it with a new dictionary built from the same literals.
 * Overige and BijeenkomstfunctieInHetAlgemeen are keys with 0, so they read as zero rather than
 * failing; a category that is not a key throws KeyNotFoundException from the indexer.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
   /// <summary>
   /// SetDefaultsNTA8800 is declared public, but this class being internal limits it to the same
   /// assembly.
   /// </summary>
   internal static class Table7_3
    {
        /// <summary>
        /// NTA8800 - p 721
        /// q_A
        /// </summary>
        internal static Dictionary<GebruiksfunctieEnum, double> q_A = new Dictionary<GebruiksfunctieEnum, double>()
        {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 1},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 1},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 2},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 4},
                {GebruiksfunctieEnum.Celfunctie, 3},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 4},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 2},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 2},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 2},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 1},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 1},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 1},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};

       /// <summary>
       /// Discards any edits to q_A; because a new instance is assigned, code holding the previous
       /// dictionary keeps its values.
       /// </summary>
       public static void SetDefaultsNTA8800()
       {
           // OntmoetingsfunctieAlsSamenstellingKinderdagverblijf and WinkelfunctieSamenstelling
           // hold 4, and Celfunctie and SportfunctieInHetAlgemeen hold 3. Theaterfunctie,
           // OntmoetingsfunctieAlsSamenstelling and the two other Winkelfunctie combinations hold
           // 2. Kinderdagverblijf, Logiesfunctie and the Woonfunctie categories hold 1, and
           // Overige and BijeenkomstfunctieInHetAlgemeen hold 0. These values must match the
           // initializer.
           q_A = new Dictionary<GebruiksfunctieEnum, double>()
               {{GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf, 1},
                {GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie, 1},
                {GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie, 2},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf, 4},
                {GebruiksfunctieEnum.Celfunctie, 3},
                {GebruiksfunctieEnum.WinkelfunctieSamenstelling, 4},
                {GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling, 2},
                {GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling, 2},
                {GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling, 2},
                {GebruiksfunctieEnum.SportfunctieInHetAlgemeen, 3},
                {GebruiksfunctieEnum.WoonfunctieInHetAlgemeen, 1},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning, 1},
                {GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning, 1},
                {GebruiksfunctieEnum.Overige, 0},
                {GebruiksfunctieEnum.BijeenkomstfunctieInHetAlgemeen, 0}};
       }
    }
}
