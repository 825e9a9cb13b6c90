/*
 * Maps an energy carrier to one multiplication factor, formed as 3.6 divided by a per-carrier
 * value from Constants. Natural gas gives 3.6 / 35.17 ≈ 0.1024, electricity and the three thermal
 * sources give 3.6 / 1000 = 0.0036, and fuel oil gives 3.6 / 37.9 ≈ 0.0950. Biomass and biogas
 * give 3.6 / 17.2 ≈ 0.2093.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class Conversion
    {
        static public double GetConversionFactor(EnergyCarrierEnum Carrier)
        {
            switch (Carrier)
            {
                case EnergyCarrierEnum.Natural_Gas:
                    return Constants.Conversion_kWh / Constants.Conversion_m3;
                case EnergyCarrierEnum.Electricity:
                case EnergyCarrierEnum.Thermal_air:
                case EnergyCarrierEnum.Thermal_ground:
                case EnergyCarrierEnum.Thermal_surface_water:
                    return Constants.Conversion_kWh / 1000;
                case EnergyCarrierEnum.FuelOil:
                    return Constants.Conversion_kWh / Constants.ConversionFuelOil;
                case EnergyCarrierEnum.Biomass:
                case EnergyCarrierEnum.Biogas:
                    // Biogas uses the biomass calorific value here; any carrier not listed falls
                    // to the default factor 1.
                    return Constants.Conversion_kWh / Constants.ConversionBiomass;

                default: return 1;
            }
        }

    }
}
