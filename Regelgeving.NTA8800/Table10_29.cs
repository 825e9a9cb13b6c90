/*
 * Looks up a value per cooling generator type, for some types split by energy carrier or scaled by
 * eta_ge. eta_ge only matters for Bodem with a non-electric carrier, for Compressiekoelmachine
 * with Stadsverwarming or Warmtelevering, and for Bronvezel. Unlisted types throw
 * RegelgevingArgumentException.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table10_29
    {
        internal static double eta_si_gi_mi(CoolingGeneratorTypeEnum GeneratorType, EnergyCarrierEnum Carrier, double eta_ge)
        {
            switch (GeneratorType)
            {
                case CoolingGeneratorTypeEnum.Bodem:
                    // With eta_ge 0.5, a non-electric carrier gives 3.0 × 0.5 = 1.5, while
                    // Elektriciteit keeps 3.0 whatever eta_ge is.
                    return Carrier == EnergyCarrierEnum.Elektriciteit ? 3.0 : 3.0 * eta_ge;
                case CoolingGeneratorTypeEnum.Compressiekoelmachine:
                    switch (Carrier)
                    {
                        case EnergyCarrierEnum.Gas:
                            return 0.8;
                        case EnergyCarrierEnum.Stadsverwarming:
                        case EnergyCarrierEnum.Warmtelevering:
                            return 0.7 * eta_ge;
                        // Carriers other than the three listed, Elektriciteit included, are
                        // rejected for this generator type.
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                case CoolingGeneratorTypeEnum.Bronvezel:
                    return 1.0 * eta_ge;
                case CoolingGeneratorTypeEnum.BronFreeCoolingEnAirco:
                    return 10;
                case CoolingGeneratorTypeEnum.IndirectFreeCooling:
                    return 1.0;
                case CoolingGeneratorTypeEnum.Onbekend:
                    return 3.0;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
