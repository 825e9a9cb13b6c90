/*
 * Maps a GebruiksfunctieEnum to three fixed per-function coefficients and also gives two values
 * that take no function. Unlike Tabel2, Tabel3, Tabel5 and Tabel10, unlisted input yields 0.0
 * instead of throwing, so a caller that multiplies by the result gets zero without any error.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel1
    {
        /// <summary>
        /// Related functions share a value: both Gezondheidszorg members give 2.80 and both Logies
        /// members give 1.92.
        /// </summary>
        public static double q_vr_spec(GebruiksfunctieEnum functie)
        {
            switch (functie)
            {
                case GebruiksfunctieEnum.Woonfunctie:
                    return 0.72;
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    return 1.040;
                case GebruiksfunctieEnum.GezondheidszorgMetBedgebied: case GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied:
                    return 2.80;
                case GebruiksfunctieEnum.SportfunctieMatigVerwarmd:
                // SportfunctieMatigVerwarmd and Industriefunctie are paired in all three switches
                // of this class.
                case GebruiksfunctieEnum.Industriefunctie:
                    return 0.4;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    return 1.52;
                case GebruiksfunctieEnum.Celfunctie:
                    return 3.84;
                case GebruiksfunctieEnum.LogiesfunctieLogiesgebouw: case GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw:
                    return 1.92;
                // Four functions share 0.8: both Bijeenkomst members,
                // SportfunctieAndersDanMatigVerwarmd and Winkelfunctie.
                case GebruiksfunctieEnum.BijeenkomstVoorKinderopvang: case GebruiksfunctieEnum.BijeenkomstOverig:
                case GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd:
                case GebruiksfunctieEnum.Winkelfunctie:
                    return 0.8;

                // Any function not cased above returns 0.0 rather than raising
                // RegelgevingArgumentException.
                default:
                    return 0.0;
            }

        }

        /// <summary>
        /// Returns a fixed 0.7 that depends on no function; q_vr_spec_onbenoemde_ruimte below does
        /// the same with 0.9.
        /// </summary>
        public static double q_vr_spec_gemeenschappelijke_verkeersruimte()
        {
            return 0.7;
        }

        public static double q_vr_spec_onbenoemde_ruimte()
        {
            return 0.9;
        }

        /// <summary>
        /// meerlaags changes the result only for Woonfunctie and Winkelfunctie, which give 0.58
        /// when it is true and 0.43 when it is false; every other function ignores it.
        /// </summary>
        public static double q_g_spec(GebruiksfunctieEnum functie, bool meerlaags)
        {
            switch (functie)
            {
                case GebruiksfunctieEnum.Woonfunctie:
                case GebruiksfunctieEnum.Winkelfunctie:
                    return (meerlaags ? 0.58 : 0.43);
                case GebruiksfunctieEnum.Celfunctie:
                    return 2.78;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    return 1.71;
                case GebruiksfunctieEnum.BijeenkomstVoorKinderopvang: case GebruiksfunctieEnum.BijeenkomstOverig:
                case GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd:
                    return 0.84;
                case GebruiksfunctieEnum.LogiesfunctieLogiesgebouw: case GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw:
                    return 2.04;
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    return 1.11;
                case GebruiksfunctieEnum.GezondheidszorgMetBedgebied: case GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied:
                    return 3.64;
                case GebruiksfunctieEnum.SportfunctieMatigVerwarmd:
                case GebruiksfunctieEnum.Industriefunctie:
                    return 0.46;
                // Unlisted functions give 0.0, as in q_vr_spec.
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Groups functions into four levels, 0.8, 0.4, 0.3 and 0.15, with Kantoorfunctie alone at
        /// the lowest; unlisted functions return 0.0.
        /// </summary>
        public static double f_T(GebruiksfunctieEnum functie)
        {
            switch (functie)
            {
                case GebruiksfunctieEnum.Woonfunctie:
                case GebruiksfunctieEnum.BijeenkomstVoorKinderopvang: case GebruiksfunctieEnum.BijeenkomstOverig:
                case GebruiksfunctieEnum.LogiesfunctieLogiesgebouw: case GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw:
                    return 0.8;
                case GebruiksfunctieEnum.Celfunctie:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.GezondheidszorgMetBedgebied: case GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied:
                case GebruiksfunctieEnum.SportfunctieMatigVerwarmd:
                case GebruiksfunctieEnum.Industriefunctie:
                    return 0.3;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    return 0.15;
                case GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd:
                case GebruiksfunctieEnum.Winkelfunctie:
                    return 0.4;
                default:
                    return 0.0;
            }
        }
    }
}
