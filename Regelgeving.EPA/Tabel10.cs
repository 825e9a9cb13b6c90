/*
 * Looks up a fixed Re value as a table, either from what the whole dwelling borders or from a
 * construction type plus its boundary. Each allowed combination returns a constant directly, and
 * every unlisted combination throws a DhException rather than falling back to a default, so
 * callers must expect that exception. The two overloads share no state and can be called in any
 * order. Their values agree where both apply: 0.04 toward outside air, 0.13 toward an enclosed
 * space or the ground.
 */
using LorsaLin;

namespace Regelgeving.EPA
{
    public static class Tabel10
    {
        /// <summary>
        /// Geeft de warmteweerstand Re terug van de vervalswarmteweerstand
        /// van >de hele< woning! Gebruik de overload ervan om de Re
        /// van een bepaalde Constructie te krijgen.
        /// </summary>
        public static double GeefRe(BegrenzingTypeEnum Begrenzing)
        {
            // BuitenLucht and AOS give 0.04, the five enclosed or ground-side boundaries give
            // 0.13, and Zolder alone gives 0.0.
            switch (Begrenzing)
            {
                case BegrenzingTypeEnum.BuitenLucht:
                    return 0.04;
                case BegrenzingTypeEnum.AOS:
                    return 0.04;
                case BegrenzingTypeEnum.Kruipruimte:
                    return 0.13;
                case BegrenzingTypeEnum.Garage:
                    return 0.13;
                case BegrenzingTypeEnum.AOR:
                    return 0.13;
                case BegrenzingTypeEnum.BuitenGrond:
                    return 0.13;
                case BegrenzingTypeEnum.Kelder:
                    return 0.13;
                case BegrenzingTypeEnum.Zolder:
                    return 0.0;
                // Any other value, including an undefined integer cast to the enum, ends here and
                // throws.
                default:
                    throw new DhException("De opgegeven begrenzing bij deze constructie is niet toegestaan.");
            }
        }

        /// <summary>
        /// Geeft de warmteweerstand terug van een bepaalde constructie
        /// en bekende begrenzing
        /// </summary>
        public static double GeefRe(ConstructieTypeEnum Constructie, ConstructieBegrenzingEnum Begrenzing)
        {
            // The outer switch picks the construction and the inner test picks the boundary, so
            // one boundary can be valid for one construction and rejected for another: Garage
            // returns 0.13 for Gevel but throws for Platdak.
            switch (Constructie)
            {
                case ConstructieTypeEnum.Gevel:
                    switch (Begrenzing)
                    {
                        case ConstructieBegrenzingEnum.Buiten:
                            return 0.04;
                        case ConstructieBegrenzingEnum.Serre:
                            return 0.04;
                        case ConstructieBegrenzingEnum.Garage:
                            return 0.13;
                        case ConstructieBegrenzingEnum.AOR:
                            return 0.13;
                        default:
                            throw new DhException("De opgegeven begrenzing bij deze constructie is niet toegestaan.");
                    }
                case ConstructieTypeEnum.Platdak:
                    // Both roof types accept only Buiten, so even Serre, which a Gevel accepts,
                    // throws here.
                    if (Begrenzing == ConstructieBegrenzingEnum.Buiten)
                    {
                        return 0.04;
                    }
                    else
                    {
                        throw new DhException("De opgegeven begrenzing bij deze constructie is niet toegestaan.");
                    }
                case ConstructieTypeEnum.Hellenddak:
                    if (Begrenzing == ConstructieBegrenzingEnum.Buiten)
                    {
                        return 0.04;
                    }
                    else
                    {
                        throw new DhException("De opgegeven begrenzing bij deze constructie is niet toegestaan.");
                    }
                case ConstructieTypeEnum.Vloer:
                    // A floor rejects Serre, Garage and AOR, which a Gevel accepts.
                    switch (Begrenzing)
                    {
                        case ConstructieBegrenzingEnum.Buiten:
                            return 0.04;
                        case ConstructieBegrenzingEnum.Kruipruimte:
                            return 0.13;
                        case ConstructieBegrenzingEnum.Grond:
                            return 0.13;
                        default:
                            throw new DhException("De opgegeven begrenzing bij deze constructie is niet toegestaan.");
                    }
                case ConstructieTypeEnum.Zolder:
                    // Zolder always throws here, even though the whole-dwelling overload accepts
                    // Zolder.
                    throw new DhException("Bijlage 3 is nog niet geimplementeerd.");
                // This message differs from the rejected-boundary message, so the exception text
                // shows whether the construction or its boundary was refused.
                default:
                    throw new DhException("Onbekende parameters voor bepaling Re.");
            }
        }

    }
}
