/*
 * Supplies the two Tabel2 factors. f_sys depends only on VentilatiesysteemEnum, while f_reg walks
 * a nested decision tree over systeem, regelingToevoer, regelingAfvoer, utiliteit, drukverschil
 * and zonering. Every path ends in a return or a RegelgevingArgumentException with
 * ONGELDIGE_TABEL_INDEX, so an unlisted combination fails instead of yielding a default. Which
 * inputs matter differs per system: regelingAfvoer, drukverschil and zonering are each read only
 * in some branches and ignored elsewhere.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel2
    {
        /// <summary>
        /// Values fall from 1.24 for NatuurlijkeToevoerNatuurlijkeAfvoer to 1.00 for
        /// MechanischeToevoerMechanischeAfvoer, with Ander at 1.05.
        /// </summary>
        public static double f_sys(VentilatiesysteemEnum systeem)
        {
            switch (systeem)
            {
                case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                    return 1.24;
                case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    return 1.15;
                case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                    return 1.09;
                case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                    return 1.00;
                case VentilatiesysteemEnum.Ander:
                    return 1.05;
                default:
                    // Onbekend and any undeclared number throw.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
        
        /// <summary>
        /// Every path returns or throws, so no switch case needs a break, and most values come in
        /// pairs picked by utiliteit. Worked case: MechanischeToevoerMechanischeAfvoer with
        /// CO2gestuurd supply, a Standaard regelingAfvoer and zonering false skips the zonering
        /// branch, fails the CO2 regelingAfvoer test and throws.
        /// </summary>
        public static double f_reg(VentilatiesysteemEnum systeem, 
                                    VentilatieregelsysteemEnum regelingToevoer,
                                    VentilatieregelsysteemEnum regelingAfvoer,
                                    bool utiliteit, double drukverschil,
                                    bool zonering)
        {
            switch (systeem)
            {
                // For this system only regelingToevoer, utiliteit and drukverschil are read;
                // regelingAfvoer and zonering are ignored.
                case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                    switch (regelingToevoer)
                    {
                        case VentilatieregelsysteemEnum.Standaard:
                            // utiliteit lowers the value for Standaard supply from 1.0 to 0.95.
                            if (utiliteit)
                            {
                                return 0.95;
                            }
                            else
                            {
                                return 1.0;
                            }
                        case VentilatieregelsysteemEnum.Winddrukgestuurd:
                            // drukverschil falls into the bands (-inf, 1], (1, 5] and (5, 10]. For
                            // example, 3.0 fails the first test, passes the second and gives 0.85
                            // with utiliteit or 0.9 without.
                            if (drukverschil <= 1.0)
                            {
                                if (utiliteit)
                                {
                                    return 0.81;
                                }
                                else
                                {
                                    return 0.85;
                                }
                            }
                            else if (drukverschil <= 5.0)
                            {
                                if (utiliteit)
                                {
                                    return 0.85;
                                }
                                else
                                {
                                    return 0.9;
                                }
                            }
                            else if (drukverschil <= 10.0)
                            {
                                if (utiliteit)
                                {
                                    return 0.88;
                                }
                                else
                                {
                                    return 0.93;
                                }
                            }
                            else
                            {
                                // Values above 10 throw, and so does NaN, because every comparison
                                // with it is false.
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                        // Any other supply setting, including Tijdgestuurd and both CO2 members,
                        // is not listed for this system and throws.
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                // Here too only regelingToevoer and utiliteit are read; drukverschil,
                // regelingAfvoer and zonering have no effect.
                case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    switch(regelingToevoer)
                    {
                        case VentilatieregelsysteemEnum.Standaard:
                            if (utiliteit)
                            {
                                // Unlike the first system, utiliteit gives the higher value in
                                // this branch: 1.02 against 1.0, 0.87 against 0.85, and 0.58
                                // against 0.57.
                                return 1.02;
                            }
                            else
                            {
                                return 1.0;
                            }
                        case VentilatieregelsysteemEnum.Tijdgestuurd:
                            if (utiliteit)
                            {
                                return 0.87;
                            }
                            else
                            {
                                return 0.85;
                            }
                        case VentilatieregelsysteemEnum.CO2gestuurd:
                        // CO2gestuurdPerVR shares the CO2gestuurd values in this system.
                        case VentilatieregelsysteemEnum.CO2gestuurdPerVR:
                            if (utiliteit)
                            {
                                return 0.58;
                            }
                            else
                            {
                                return 0.57;
                            }
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                // For this system regelingAfvoer usually decides alongside regelingToevoer. With
                // Standaard supply, a Tijdgestuurd regelingAfvoer gives 1.1 or 0.75, and any other
                // regelingAfvoer, CO2 members included, gives 1.32 or 1.0.
                case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                    switch(regelingToevoer)
                    {
                        case VentilatieregelsysteemEnum.Standaard:
                            if (regelingAfvoer == VentilatieregelsysteemEnum.Tijdgestuurd)
                            {
                                if (utiliteit)
                                {
                                    return 1.1;
                                }
                                else
                                {
                                    return 0.75;
                                }
                            }
                            else
                            {
                                // This else also catches Onbekend, WTW and both CO2 regelingAfvoer
                                // values.
                                if (utiliteit)
                                {
                                    return 1.32;
                                }
                                else
                                {
                                    return 1.0;
                                }
                            }
                        // regelingAfvoer is tested before drukverschil. A Tijdgestuurd,
                        // CO2gestuurd or CO2gestuurdPerVR regelingAfvoer returns without reading
                        // drukverschil, so drukverschil above 10 throws only when regelingAfvoer
                        // is none of those three.
                        case VentilatieregelsysteemEnum.Winddrukgestuurd:
                            if (regelingAfvoer == VentilatieregelsysteemEnum.Tijdgestuurd)
                            {
                                if (utiliteit)
                                {
                                    return 0.92;
                                }
                                else
                                {
                                    return 0.69;
                                }
                            }
                            else if (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurd)
                            {
                                if (utiliteit)
                                {
                                    return 1.1;
                                }
                                else
                                {
                                    // CO2gestuurd and CO2gestuurdPerVR differ only when utiliteit
                                    // is false: 0.64 against 0.57.
                                    return 0.64;
                                }
                            }
                            else if (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurdPerVR)
                            {
                                if (utiliteit)
                                {
                                    return 1.1;
                                }
                                else
                                {
                                    return 0.57;
                                }
                            }
                            else
                            {
                                // Worked case: a Standaard regelingAfvoer with utiliteit false and
                                // drukverschil 3.0 passes none of the three regelingAfvoer tests,
                                // fails <= 1.0, passes <= 5.0 and returns 0.88.
                                if (drukverschil <= 1.0)
                                {
                                    if (utiliteit)
                                    {
                                        return 1.1;
                                    }
                                    else
                                    {
                                        return 0.83;
                                    }
                                }
                                else if (drukverschil <= 5.0)
                                {
                                    if (utiliteit)
                                    {
                                        return 1.17;
                                    }
                                    else
                                    {
                                        return 0.88;
                                    }
                                }
                                else if (drukverschil <= 10.0)
                                {
                                    if (utiliteit)
                                    {
                                        return 1.23;
                                    }
                                    else
                                    {
                                        return 0.93;
                                    }
                                }
                                else
                                {
                                    // As in the first system, values above 10 or NaN throw.
                                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                                }
                            }
                        // Tijdgestuurd supply is accepted only together with a Tijdgestuurd
                        // regelingAfvoer.
                        case VentilatieregelsysteemEnum.Tijdgestuurd:
                            if (regelingAfvoer == VentilatieregelsysteemEnum.Tijdgestuurd)
                            {
                                if (utiliteit)
                                {
                                    return 0.84;
                                }
                                else
                                {
                                    return 0.61;
                                }
                            }
                            else
                            {
                                // Tijdgestuurd supply with any other regelingAfvoer throws,
                                // although Standaard supply accepts every regelingAfvoer.
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                        // Both CO2 supply settings give 0.61 or 0.52, whatever regelingAfvoer is.
                        case VentilatieregelsysteemEnum.CO2gestuurd:
                        case VentilatieregelsysteemEnum.CO2gestuurdPerVR:
                            if (utiliteit)
                            {
                                return 0.61;
                            }
                            else
                            {
                                return 0.52;
                            }
                        // Onbekend and WTW supply arrive here. With a Tijdgestuurd regelingAfvoer
                        // they repeat the Standaard-supply values 1.1 and 0.75; otherwise they
                        // throw.
                        default:
                            if (regelingAfvoer == VentilatieregelsysteemEnum.Tijdgestuurd)
                            {
                                if (utiliteit)
                                {
                                    return 1.1;
                                }
                                else
                                {
                                    return 0.75;
                                }
                            }
                            else
                            {
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                    }
                // drukverschil is never read for this system; zonering matters only for
                // Tijdgestuurd and CO2 supply.
                case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                    switch(regelingToevoer)
                    {
                        // Standaard supply has no utiliteit split: it gives 0.95 with either CO2
                        // regelingAfvoer and 1.0 otherwise.
                        case VentilatieregelsysteemEnum.Standaard:
                            if ((regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurd) 
                                || (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurdPerVR))
                            {
                                return 0.95;
                            }
                            else
                            {
                                return 1.00;
                            }
                        // zonering lowers the value, to 0.95 or 0.8 with it against 1.0 or 0.9
                        // without; regelingAfvoer is not read.
                        case VentilatieregelsysteemEnum.Tijdgestuurd:
                            if (zonering)
                            {
                                if (utiliteit)
                                {
                                    return 0.95;
                                }
                                else
                                {
                                    return 0.8;
                                }
                            }
                            else
                            {
                                if (utiliteit)
                                {
                                    return 1.0;
                                }
                                else
                                {
                                    return .9;
                                }
                            }
                        // WTW drops to 0.67 or 0.6 only with a CO2 regelingAfvoer.
                        case VentilatieregelsysteemEnum.WTW:
                            if ((regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurd)
                                || (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurdPerVR))
                            {
                                if (utiliteit)
                                {
                                    return 0.67;
                                }
                                else
                                {
                                    return 0.6;
                                }
                            }
                            else
                            {
                                // WTW with any non-CO2 regelingAfvoer gives 1.0 for both utiliteit
                                // values.
                                return 1.0;
                            }
                        case VentilatieregelsysteemEnum.CO2gestuurd:
                        case VentilatieregelsysteemEnum.CO2gestuurdPerVR:
                            // zonering is tested first, so with it the result is 0.67 or 0.6 for
                            // any regelingAfvoer; without it, a CO2 regelingAfvoer gives 0.95.
                            if (zonering)
                            {
                                if (utiliteit)
                                {
                                    return 0.67;
                                }
                                else
                                {
                                    return 0.6;
                                }
                            }
                            else if ((regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurd)
                                || (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurdPerVR))
                            {
                                return 0.95;
                            }
                            else
                            {
                                // CO2 supply without zonering and with a non-CO2 regelingAfvoer is
                                // not in the table and throws.
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                        // Onbekend and Winddrukgestuurd supply arrive here and are accepted only
                        // with a CO2 regelingAfvoer, which gives 0.95.
                        default:
                            if ((regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurd)
                                || (regelingAfvoer == VentilatieregelsysteemEnum.CO2gestuurdPerVR))
                            {
                                return 0.95;
                            }
                            else
                            {
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                            }
                    }
                // Ander returns 0.64 without reading any other argument.
                case VentilatiesysteemEnum.Ander:
                    return 0.64;
                // Onbekend systems throw before any other argument is checked.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
