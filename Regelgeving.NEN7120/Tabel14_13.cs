/*
 * Looks up a generation efficiency for a heating installation through nested switches on system,
 * appliance, heat pump type, whether the COP requirement is met, and the design supply temperature
 * band. n_gen multiplies a table factor by c_source and truncates the product to a step. n_gen_nv
 * returns fixed values with no c_source: the four bands up to 45 share one value and the two bands
 * above 45 share another. Both methods return 1.0 at once for no heating or electric heating. Both
 * throw RegelgevingArgumentException for any combination they do not list. No state is kept, so
 * the two methods can be called in any order.
 */
namespace Regelgeving.NEN7120
{
    using Regelgeving.NEN7120Data;

    /// <summary>
    /// Tabel 14.1 t/m tabel 14.6 uit de [NEN 7120 2012:1], gerelateerd aan het hoofdstuk "Verwarmingsinstallatie voor locaties met één of twee woning(en) (6.3.3.2.2)"
    /// </summary>
    public static class Tabel14_13
    {
        /// <summary>
        /// Empty static constructor: the class has no fields, so nothing needs to be set up before
        /// the first call.
        /// </summary>
        static Tabel14_13()
        { }

        /// <summary>
        /// For Monovalent and Bivalent heat pumps, the band factor is multiplied by c_source,
        /// raised by a small correction and truncated. For Hybride, a fixed value is returned with
        /// no c_source and no truncation. With the CaCo2CoPe appliance, the band above 50 up to 55
        /// yields -1. With Ca, every band has a value. c_source is not range-checked, so a c_source
        /// of 0 makes every scaled case 0 before the correction and truncation.
        /// </summary>
        public static double n_gen(VerwarmingssysteemEnum systeem, VerwarmingstoestelEnum toestel, WarmtepompTypeEnum wptype, bool COPeisvoldoet, OntwerpaanvoertemperatuurEnum T_sup, double c_source)
        {
            // Holds the scaled factor between the band switch and the truncation. The start value
            // 0 is never used: every band either assigns net or leaves the method by return or
            // throw.
            double net = 0;
            // Floating point products can land a hair under an exact multiple of the step, and
            // truncation would then lose a whole step. Adding 1e-5 lifts such values back over the
            // multiple. The amount is far smaller than either step used (0.05 or 0.025), so it
            // only changes results that lie within 1e-5 below a multiple.
            double correctie = 0.00001; //Hiermee wordt een afrondfout in de laag tabel bij T_sup = 50 gecorrigeerd. De tabel geeft aan dat het rendement anders 0.65 zou zijn. Dit komt doordat het gelijk staat aan 3.25/5*eta_b.

            // The system is tested first. Only the four boiler-type systems go on to the appliance
            // switch. Any other system, such as CAZ, reaches the outer default and throws.
            switch (systeem)
            {
                // No heating and electric heating return 1.0 before anything else is read. For
                // these systems toestel, wptype, COPeisvoldoet, T_sup and c_source are ignored and
                // never validated.
                case VerwarmingssysteemEnum.GeenVerwarmingssysteem:
                case VerwarmingssysteemEnum.Elektrisch:
                    return 1.0;
                // All four boiler systems share the same sub-tables. No value below depends on
                // which of the four was passed.
                case VerwarmingssysteemEnum.CVketel_LT:			//zie tabel 7.2, rij 4 [NEN 7120 2012:1]
                case VerwarmingssysteemEnum.CVketel_MT:
                case VerwarmingssysteemEnum.CVketel_HR:
                case VerwarmingssysteemEnum.HRketel:			//zie tabel 7.2, rij 3 [NEN 7120 2012:1]
                    // The appliance chooses the sub-table. CaCo2CoPe splits further on
                    // COPeisvoldoet; Ca does not. Any other appliance throws.
                    switch (toestel)
                    {
                        case VerwarmingstoestelEnum.CaCo2CoPe:
                            // Meeting the COP requirement selects higher factors. Each entry in
                            // this branch is above the matching entry in the else branch, for
                            // example Monovalent up to 30 gives 4.55 against 4.00.
                            if (COPeisvoldoet == true)
                            {
                                switch (wptype)
                                {
                                    case WarmtepompTypeEnum.Monovalent:
                                        // Monovalent factors fall by 0.15 per band up to 45 and by
                                        // 0.20 into the 45 to 50 band. Only the six listed bands
                                        // are handled.
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                // Example: c_source = 0.9 gives 4.55 * 0.9 = 4.095.
                                                // Adding the correction gives 4.09501, which
                                                // truncates to the multiple of 0.05 below it, 4.05.
                                                net = 4.55 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                net = 4.40 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                net = 4.25 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.10 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                net = 3.90 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                // -1 is returned as is, skipping correction and
                                                // truncation. This band therefore reaches the caller
                                                // as a negative number, not as an exception like the
                                                // default below.
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                // Any T_sup outside the six listed bands throws
                                                // rather than returning a value.
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        // The returned value is the scaled factor plus 1e-5,
                                        // truncated to a multiple of 0.05. It is never above the
                                        // product plus the correction.
                                        return net;

                                    // Bivalent uses the same bands, scaling, correction and
                                    // truncation as Monovalent, with higher factors (5.20 down to
                                    // 4.40).
                                    case WarmtepompTypeEnum.Bivalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                net = 5.20 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                net = 5.00 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                // Example: c_source = 1.0 gives 4.80 + 0.00001,
                                                // which truncates to 4.80. Without the correction, a
                                                // product stored just under 4.80 would truncate to
                                                // 4.75.
                                                net = 4.80 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.60 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                net = 4.40 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        return net;

                                    // Hybride values are fixed. c_source is not applied and
                                    // nothing is truncated, so changing the source correction has
                                    // no effect for this heat pump type.
                                    case WarmtepompTypeEnum.Hybride:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                return 3.95;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                return 3.80;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                return 3.65;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                return 3.50;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                return 3.30;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                // Same -1 for the top band as the scaled types, even
                                                // though this type does not scale.
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }

                                    // A heat pump type other than Monovalent, Bivalent or Hybride
                                    // throws.
                                    default:
                                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                }
                            }
                            else
                            {
                                // COP requirement not met: the same three types and bands apply
                                // with lower factors. For every type, each band steps down by 0.20
                                // from the one before.
                                switch (wptype)
                                {
                                    case WarmtepompTypeEnum.Monovalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                // Example: c_source = 1.05 gives 4.00 * 1.05 = 4.2,
                                                // plus 1e-5, truncated to 4.20. Here the correction
                                                // keeps a product stored just below 4.2 from
                                                // dropping to 4.15.
                                                net = 4.00 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                net = 3.80 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                net = 3.60 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 3.40 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                net = 3.20 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                // As in the COP-met branch, this band yields -1
                                                // without truncation.
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        return net;

                                    case WarmtepompTypeEnum.Bivalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                // Example: c_source = 0.95 gives 4.70 * 0.95 =
                                                // 4.465, plus 1e-5 = 4.46501, truncated to a
                                                // multiple of 0.05 = 4.45.
                                                net = 4.70 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                net = 4.50 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                net = 4.30 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.10 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                net = 3.90 * c_source;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                            // Returns the truncated Bivalent value, always a
                                            // multiple of 0.05.
                                            return net;

                                    // Fixed Hybride values for the COP-not-met case, from 3.90
                                    // down to 3.10, with no scaling or truncation.
                                    case WarmtepompTypeEnum.Hybride:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                                return 3.90;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                                return 3.70;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                                return 3.50;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                return 3.30;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                                return 3.10;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                return -1;//Op basis van NPR 2024
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }

                                    default:
                                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                }
                            }
                        // The Ca appliance does not look at COPeisvoldoet. It has a value for all
                        // six bands, including above 50 up to 55, and truncates to the finer step
                        // of 0.025.
                        case VerwarmingstoestelEnum.Ca:
                            switch (wptype)
                            {
                                case WarmtepompTypeEnum.Monovalent:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            // Example: c_source = 0.8 gives 1.35 * 0.8 = 1.08,
                                            // plus 1e-5 = 1.08001, truncated to a multiple of
                                            // 0.025 = 1.075.
                                            net = 1.35 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            net = 1.30 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            net = 1.25 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            net = 1.20 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            net = 1.15 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            net = 1.10 * c_source;
                                            break;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }
                                    /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                    net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.025);

                                    return net;

                                // For Ca, Bivalent uses exactly the same factors as Monovalent, so
                                // both give equal results for equal c_source and T_sup.
                                case WarmtepompTypeEnum.Bivalent:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            net = 1.35 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            net = 1.30 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            net = 1.25 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            net = 1.20 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            net = 1.15 * c_source;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            net = 1.10 * c_source;
                                            break;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }
                                    /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                    net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.025);

                                    return net;

                                // Fixed Ca Hybride values fall by 0.05 per band, from 1.25 down to
                                // 1 in the top band, without c_source or truncation.
                                case WarmtepompTypeEnum.Hybride:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            return 1.25;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            return 1.20;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            return 1.15;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            return 1.10;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            return 1.05;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            // In this table the top band gives the value 1, not
                                            // the -1 used in the CaCo2CoPe branches.
                                            return 1;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }

                                default:
                                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                        // Appliances other than CaCo2CoPe and Ca throw, even for a valid boiler
                        // system.
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                // Systems other than the two that return 1.0 and the four boiler types throw here.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }


        /// <summary>
        /// Same decision order and the same exceptions as n_gen, but there is no c_source. Each
        /// heat pump type has one value for all bands up to 45 and one for 45 up to 55. Every value
        /// equals n_gen's 40 to 45 or 45 to 50 entry at c_source = 1, for example Monovalent with
        /// the COP met gives 4.10 and 3.90. Unlike n_gen, the band above 50 up to 55 gives a value
        /// for CaCo2CoPe instead of -1.
        /// </summary>
        public static double n_gen_nv(VerwarmingssysteemEnum systeem, VerwarmingstoestelEnum toestel, WarmtepompTypeEnum wptype, bool COPeisvoldoet, OntwerpaanvoertemperatuurEnum T_sup)
        {
            // Receives one of the two constants before the correction and truncation. The start
            // value is never used.
            double net = 0;
            // Here every constant is already a multiple of its step, so the correction only
            // protects against a stored value just under that multiple. For example, 4.1 + 1e-5
            // truncates back to 4.10, not 4.05.
            double correctie = 0.00001;//Hiermee wordt een afrondfout in de laag tabel bij T_sup = 50 gecorrigeerd. De tabel geeft aan dat het rendement anders 0.65 zou zijn. Dit komt doordat het gelijk staat aan 3.25/5*eta_b.

            // The system switch mirrors n_gen: two systems return 1.0, four boiler types continue,
            // and the rest throw.
            switch (systeem)
            {
                case VerwarmingssysteemEnum.GeenVerwarmingssysteem:
                case VerwarmingssysteemEnum.Elektrisch:
                    // As in n_gen, no other argument is checked for these two systems.
                    return 1.0;
                case VerwarmingssysteemEnum.CVketel_LT:			//zie tabel 7.2, rij 4 [NEN 7120 2012:1]
                case VerwarmingssysteemEnum.CVketel_MT:
                case VerwarmingssysteemEnum.CVketel_HR:
                case VerwarmingssysteemEnum.HRketel:			//zie tabel 7.2, rij 3 [NEN 7120 2012:1]
                    // CaCo2CoPe splits on COPeisvoldoet; Ca ignores it; other appliances throw.
                    switch (toestel)
                    {
                        case VerwarmingstoestelEnum.CaCo2CoPe:
                            // With the COP met, each value is higher than the one for the same
                            // type and band group in the else branch.
                            if (COPeisvoldoet)
                            {
                                switch (wptype)
                                {
                                    case WarmtepompTypeEnum.Monovalent:
                                        // The four bands up to 45 fall through to one shared
                                        // value. The two bands above 45 share the second value.
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.1;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                net = 3.9;
                                                break;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        // Returns 4.10 or 3.90 after truncation, because both are
                                        // exact multiples of 0.05.
                                        return net;

                                    case WarmtepompTypeEnum.Bivalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.6;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                net = 4.4;
                                                break;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        // Returns 4.60 or 4.40, both already multiples of 0.05.
                                        return net;

                                    // Hybride returns its two constants without correction or
                                    // truncation.
                                    case WarmtepompTypeEnum.Hybride:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                return 3.5;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                return 3.3;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }

                                    // A heat pump type outside the three listed throws.
                                    default:
                                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                }
                            }
                            else
                            {
                                // COP not met: each type takes lower constants with the same two
                                // band groups.
                                switch (wptype)
                                {
                                    case WarmtepompTypeEnum.Monovalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 3.4;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                net = 3.2;
                                                break;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        // Returns 3.40 or 3.20.
                                        return net;

                                    case WarmtepompTypeEnum.Bivalent:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                net = 4.1;
                                                break;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                net = 3.9;
                                                break;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }
                                        /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                        net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.05);

                                        // Returns 4.10 or 3.90, the same pair that Monovalent
                                        // gives when the COP is met.
                                        return net;

                                    // Fixed Hybride values 3.3 and 3.1, with no truncation.
                                    case WarmtepompTypeEnum.Hybride:
                                        switch (T_sup)
                                        {
                                            case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                                return 3.3;
                                            case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                            case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                                return 3.1;
                                            default:
                                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                        }


                                    default:
                                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                }
                            }
                        // Ca ignores COPeisvoldoet and truncates to 0.025. Both its scaled
                        // constants, 1.2 and 1.15, are multiples of 0.025, so they come back
                        // unchanged.
                        case VerwarmingstoestelEnum.Ca:
                            switch (wptype)
                            {
                                case WarmtepompTypeEnum.Monovalent:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            net = 1.2;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            net = 1.15;
                                            break;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }
                                    /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                    net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.025);

                                    return net;

                                // Bivalent gives the same values as Monovalent for Ca.
                                case WarmtepompTypeEnum.Bivalent:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            net = 1.2;
                                            break;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            net = 1.15;
                                            break;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }
                                    /*Afronden conform rekenregeI NEN 7120 (2012): Alle getallen worden afgekapt.*/
                                    net = Extensions.AfrondenOpVeelVoudNaarOnder(net + correctie, 0.025);

                                    return net;

                                // Ca Hybride returns 1.1 or 1.05 directly.
                                case WarmtepompTypeEnum.Hybride:
                                    switch (T_sup)
                                    {
                                        case OntwerpaanvoertemperatuurEnum.KleinerGelijk30:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45:
                                            return 1.1;
                                        case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50:
                                        case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55:
                                            return 1.05;
                                        default:
                                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                    }

                                // A heat pump type outside the three listed throws.
                                default:
                                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                        // Appliances other than the two listed throw.
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                // Systems not handled above throw.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
