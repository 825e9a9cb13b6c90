/*
 * Looks up q_L_usi for a GebruiksfunctieEnum category through one switch, grouping categories that
 * share a value by case fall-through. Overige, BijeenkomstfunctieInHetAlgemeen and any other
 * unmatched value reach the default and get 0.0 rather than an exception.
 */
namespace Regelgeving.NTA8800
{
    /// <summary>
    /// 5.7.2.2 
    /// </summary>
    internal static class Table5_0
    {
        /// <summary>
        /// q"_L;us;i
        /// </summary>
        internal static double q_L_usi(GebruiksfunctieEnum Usage)
        {
            switch (Usage)
            {
                case GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf:
                case GebruiksfunctieEnum.BijeenkomstfunctieLogiesfunctie:
                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstellingKinderdagverblijf:
                    return 2.5;

                case GebruiksfunctieEnum.BijeenkomstfunctieTheaterfunctie:
                    return 2.25;

                case GebruiksfunctieEnum.Celfunctie:
                case GebruiksfunctieEnum.WinkelfunctieSamenstelling:
                    return 1.25;

                case GebruiksfunctieEnum.WinkelfunctieHorecafunctieSamenstelling:
                case GebruiksfunctieEnum.WinkelfunctieBijeenkomstfunctieKinderdagverblijfSamenstelling:
                    return 1.75;

                case GebruiksfunctieEnum.BijeenkomstfunctieOntmoetingsfunctieAlsSamenstelling:
                    return 1.0;

                case GebruiksfunctieEnum.WoonfunctieInHetAlgemeen:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkEenWoning:
                // SportfunctieInHetAlgemeen sits among the Woonfunctie cases and so shares their
                // 3.0.
                case GebruiksfunctieEnum.SportfunctieInHetAlgemeen:
                case GebruiksfunctieEnum.WoonfunctieAlsHetRekenmodelWordtToegepastOpEenWoongebouwMetGebouwkenmerkMeergezinswoning:
                    return 3.0;

                // A category without a case here gets 0.0 without any error, so a nonzero value
                // needs its own case.
                default:
                    return 0.0;
            }
        }

    }
}
