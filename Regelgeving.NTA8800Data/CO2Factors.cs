/*
 * Holds one set of emission factors per energy carrier; a new instance starts with fixed defaults,
 * and every factor can be overwritten afterwards.
 */
namespace Regelgeving.NTA8800Data
{
    public class CO2Factors
    {
        public CO2Factors()
        {
            this.EmissionFactorElectricity = 0.340d;
            this.EmissionFactorGas = 0.183d;
            this.EmissionFactorFuelOil = 0.260d;
            this.EmissionFactorBiomass = 0.372d;
            this.EmissionFactorExternalHeat = 0.170d;
            // Cold defaults to the electricity literal divided by three, 0.34 / 3 ≈ 0.1133; later
            // changes to the electricity factor leave it unchanged.
            this.EmissionFactorExternalCold = 0.34d / 3d;
        }

        public double EmissionFactorElectricity { get; set; }
        public double EmissionFactorGas { get; set; }
        public double EmissionFactorBiomass { get; set; }
        public double EmissionFactorFuelOil { get; set; }
        public double EmissionFactorExternalHeat { get; set; }
        public double EmissionFactorExternalCold { get; set; }               //--> CvI_75_CO2emissiefactorExtern , zelfde waarde CO2emissie.
    }
}
