/*
 * Builds a system number from 0 to 8 out of the pair of heat and cold transport media, and uses it
 * as the row key for the correction factors of transport effectiveness. The enum overloads of
 * a_H_dis and a_C_dis call Systeemnummer first and then forward to the int overloads, so both
 * paths give the same value for the same row. Heat-side factors also depend on individual control
 * and pipe insulation. Cold-side factors depend only on the row and throw for rows that have no
 * cooling medium. KoelTransport and WarmteTransport return a transport medium for a given row
 * number.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Hulpfunctie voor Formule 14.18 en verdere verzorgt deze tabel een correctiefactor op basis van de aanwezigheid van 
    /// individuele regeling en is leidingen zijn uitgevoerd met warmte-isolatie dan wel niet.
    /// Tabel 14.5, Correctiefactor transporteffectiviteit
    /// </summary>
    public static class Tabel14_5
    {
        static Tabel14_5()
        {
        }

        /// <summary>
        /// Enum overload. A heat medium that Systeemnummer does not list, such as geen, falls
        /// through to row 0 and yields 0.0 here. A cooling medium it does not list throws inside
        /// Systeemnummer.
        /// </summary>
        public static double a_H_dis(TransportEnum warmtetransport, TransportEnum koeltransport, bool individueleRegeling,
            bool geisoleerdeLeidingen)
        {
            return a_H_dis(Systeemnummer(warmtetransport, koeltransport), individueleRegeling, geisoleerdeLeidingen);
        }

        /// <summary>
        /// Retourneert een correctiefactor voor de transporteffectiviteit, te gebruiken in F.13.1 en Fd.13.5
        /// </summary>
        /// <param name="systeemnr">Systeemnummer</param>
        /// <param name="individueleRegeling">Individuele regeling aanwezig</param>
        /// <param name="geisoleerdeLeidingen">Systeemleidingen zijn warmtegeisoleerd</param>
        /// <returns>Correctiefactor voor de transporteffectiviteit</returns>
        public static double a_H_dis(int systeemnr, bool individueleRegeling, bool geisoleerdeLeidingen)
        {
            // Rows 1 to 8 each pick one of up to four values from the two flags. Row 0 returns
            // 0.0, so "no heat transport" adds no correction.
            double resultaat = 0.0;
            switch (systeemnr)
            {
                case 0:
                    resultaat = 0.0;
                    break;
                // Example for row 1: individual control with insulated pipes gives 0.08, and
                // neither of the two gives 0.33.
                case 1:
                    if (individueleRegeling)
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.08;
                        else
                            resultaat = 0.18;
                    }
                    else
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.25;
                        else
                            resultaat = 0.33;
                    }
                    break;
                // Rows 2 and 3 give the same values with individual control (0.13 and 0.21).
                // Without it they differ: 0.21 and 0.26 for row 2, 0.25 and 0.33 for row 3.
                case 2:
                    if (individueleRegeling)
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.13;
                        else
                            resultaat = 0.21;
                    }
                    else
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.21;
                        else
                            resultaat = 0.26;
                    }
                    break;
                case 3:
                    if (individueleRegeling)
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.13;
                        else
                            resultaat = 0.21;
                    }
                    else
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.25;
                        else
                            resultaat = 0.33;
                    }
                    break;
                // Rows 4, 6 and 8 ignore individueleRegeling, so only insulation changes the
                // result.
                case 4:
                    if (geisoleerdeLeidingen)
                        resultaat = 0.13;
                    else
                        resultaat = 0.21;
                    break;
                // Row 5 has the widest spread in the table. Individual control with insulation
                // gives 0.04, while no control and bare pipes gives 0.38.
                case 5:
                    if (individueleRegeling)
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.04;
                        else
                            resultaat = 0.08;
                    }
                    else
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.34;
                        else
                            resultaat = 0.38;
                    }
                    break;
                case 6:
                    if (geisoleerdeLeidingen)
                        resultaat = 0.09;
                    else
                        resultaat = 0.13;
                    break;
                // Row 7 has the same values as row 5 when there is individual control, but 0.39
                // and 0.43 without it.
                case 7:
                    if (individueleRegeling)
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.04;
                        else
                            resultaat = 0.08;
                    }
                    else
                    {
                        if (geisoleerdeLeidingen)
                            resultaat = 0.39;
                        else
                            resultaat = 0.43;
                    }
                    break;
                case 8:
                    if (geisoleerdeLeidingen)
                        resultaat = 0.09;
                    else
                        resultaat = 0.13;
                    break;
                // Any row number outside 0 to 8, including a negative one, throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
            return resultaat;
        }

        /// <summary>
        /// Retourneert een correctiefactor voor de koud distributieverliezen uit tabel 14.5
        /// </summary>
        public static double a_C_dis(TransportEnum warmtetransport, TransportEnum koeltransport)
        {
            // Enum overload. A heat medium that Systeemnummer does not list gives row 0 and so
            // returns 0.0.
            return a_C_dis(Systeemnummer(warmtetransport, koeltransport));
        }

        /// <summary>
        /// Rows 1 and 5 are the rows where the cooling medium is Onbekend, and both throw instead
        /// of returning a factor. Row 0 still returns 0.0. Example: heat by koudedrager and cooling
        /// by koudedrager is row 4, which gives 0.07.
        /// </summary>
        public static double a_C_dis(int systeemnr)
        {
            switch (systeemnr)
            {
                case 0:
                    return 0.0;
                case 1:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 2:
                case 3:
                    return 0.06;
                case 4:
                    return 0.07;
                case 5:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 6:
                    return 0.06;
                case 7:
                    return 0.01;
                case 8:
                    return 0.07;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Rows 0, 1 and 5 have no cooling medium and throw. Rows 2 to 4 and rows 6 to 8 give
        /// lucht, vloeistof and koudedrager in that order, the same order Systeemnummer uses for
        /// the cooling offset.
        /// </summary>
        public static TransportEnum KoelTransport(int systeemnr)
        {
            switch (systeemnr)
            {
                case 0:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 1:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 2:
                    return TransportEnum.lucht;
                case 3:
                    return TransportEnum.vloeistof;
                case 4:
                    return TransportEnum.koudedrager;
                case 5:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 6:
                    return TransportEnum.lucht;
                case 7:
                    return TransportEnum.vloeistof;
                case 8:
                    return TransportEnum.koudedrager;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Rows 1 to 4 always give koudedrager and rows 5 to 8 give vloeistof. A row that
        /// Systeemnummer built from lucht as heat medium therefore comes back as koudedrager. Row 0
        /// throws.
        /// </summary>
        public static TransportEnum WarmteTransport(int systeemnr)
        {
            switch (systeemnr)
            {
                case 0:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 1:
                case 2:
                case 3:
                case 4:
                    return TransportEnum.koudedrager;
                case 5:
                case 6:
                case 7:
                case 8:
                    return TransportEnum.vloeistof;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Geeft de systeemnummers voor tabel 14.5, Correctiefactor transporteffectiviteit, op basis van het gebruikte transport voor doorgifte
        /// van warmte en koude.
        /// </summary>
        public static int Systeemnummer(TransportEnum warmtetransport, TransportEnum koeltransport)
        {
            // The row is a base of 1 (heat by lucht or koudedrager) or 5 (heat by vloeistof), plus
            // a cooling offset: Onbekend 0, lucht 1, vloeistof 2, koudedrager 3. Example:
            // vloeistof heat with lucht cooling is 5 + 1 = 6.
            int resultaat = 0;
            // This outer switch has no default, so any heat medium it does not list keeps the
            // initial 0 and returns row 0 without an error.
            switch (warmtetransport)
            {
                case TransportEnum.Onbekend:
                    resultaat = 0;
                    break;
                case TransportEnum.lucht:
                case TransportEnum.koudedrager:
                    switch (koeltransport)
                    {
                        case TransportEnum.Onbekend:
                            resultaat = 1;
                            break;
                        case TransportEnum.lucht:
                            resultaat = 2;
                            break;
                        case TransportEnum.vloeistof:
                            resultaat = 3;
                            break;
                        case TransportEnum.koudedrager:
                            resultaat = 4;
                            break;
                        // A cooling value outside the four listed ones, such as geen, throws here
                        // even though the heat medium was valid.
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
                case TransportEnum.vloeistof:
                    switch (koeltransport)
                    {
                        case TransportEnum.Onbekend:
                            resultaat = 5;
                            break;
                        case TransportEnum.lucht:
                            resultaat = 6;
                            break;
                        case TransportEnum.vloeistof:
                            resultaat = 7;
                            break;
                        case TransportEnum.koudedrager:
                            resultaat = 8;
                            break;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                    break;
            }
            return resultaat;
        }
    }
}
