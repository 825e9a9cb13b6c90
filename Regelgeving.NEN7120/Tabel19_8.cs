/*
 * Maps a usage function to a factor of 0.8, 0.6, 0.4 or 0.0 through a switch, and exposes the top
 * value 0.8 as the static field C_nd_sh_max. Usage functions without a case throw
 * RegelgevingArgumentException with ONGELDIGE_TABEL_INDEX.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel19_8
    {
        /// <summary>
        /// The static constructor sets this to 0.8, matching the largest value C_nd_sh returns. The
        /// switch uses its own literals, so assigning this public field does not change what
        /// C_nd_sh returns.
        /// </summary>
        public static double C_nd_sh_max;
        static Tabel19_8()
        {
            C_nd_sh_max = 0.8;
        }

        public static double C_nd_sh(GebruiksfunctieEnum usi)
        {
            switch(usi)
            {
                //Woonfunctie
                case GebruiksfunctieEnum.Woonfunctie:
                case GebruiksfunctieEnum.WoonfunctieTweeOnderEenKap:
                    return 0.8;
                //Logiesfunctie
                case GebruiksfunctieEnum.HotelPensionMotel:
                case GebruiksfunctieEnum.Andere_logiesfunctie:
                    // Several functions return 0.0 rather than throwing, including this pair,
                    // Industriefunctie and BijeenkomstfunctieSeniorenwoning. Callers get a zero
                    // factor for them, not an error.
                    return 0.0;

                case GebruiksfunctieEnum.Sportfunctie:
                    return 0.4;
                case GebruiksfunctieEnum.Bijeenkomstfunctie_met_Nachtverblijf:
                case GebruiksfunctieEnum.Bijeenkomstfunctie_zonder_Nachtverblijf:
                    return 0.4;
                case GebruiksfunctieEnum.BijeenkomstfunctieSeniorenwoning:
                    return 0.0;

                case GebruiksfunctieEnum.Gezondheidszorgfunctie_VerpleeghuisOfVerzorgingstehuis:
                case GebruiksfunctieEnum.Gezondheidszorgfunctie_AndereGezondheidszorgfunctie:
                    return 0.6;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie_GevangenisOfRechtshulp:
                    return 0.0;

                case GebruiksfunctieEnum.Winkelfunktie:
                case GebruiksfunctieEnum.Kantoorfunctie:
                case GebruiksfunctieEnum.Andere_gebruiksfunctie:
                    return 0.8;
                case GebruiksfunctieEnum.Industriefunctie:
                    return 0.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
