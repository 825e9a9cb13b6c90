namespace Regelgeving.NTA8800Data {

    /// <summary>
    /// Inheritanced class from MWAData 
    /// </summary>
    public class MWAProfileDefault : MWAData {
        /// <summary>
        /// Constructor
        /// </summary>
        public MWAProfileDefault() {
            // Fraction, not percent: 0.6 means 60% of the net floor area.
            PartModeratelyHeated = 0.6; //deel matig verwarmd, 60% of netto vloeropp. matig verwarmd
            SetpointHeating = 20; //verwarm setpoint (dag), 20 = 20 ⁰C
            SetpointCooling = 24; //koel setpoint (dag), 24 = 24 ⁰C
            SetpointHeatingReductionDay = 16; //nachtverlaging ruimten, 16 = 16 ⁰C
            SetpointHeatingReductionWeekend = 16; //nachtverlaging bijzonderheden, 16 = 16 ⁰C
            SetpointHeatingReductionHours = 10; //nachtverlaging aantal uren, 10 = 10h
            // Zero days, so the weekly night setback count adds nothing in this profile.
            SetpointHeatingReductionDays = 0; //nachtverlaging aantal dagen per week, 0 = 0 dagen
            HotWaterNeed = 545; //warmwater behoefte, 545 = 545 l/week/extra persoon
            InternalHeat = 180; //interne warmte, 180 = 180 W/m2
            InternalHeatExchange = 1.5; //uitwisselingsfactor, 1.50 = 1.5
            PartElectricityInternalHeat = 0.5; //aandeel elektriciteit aan interne warmte, 0.5 = 50% via elektraveriebruiker
        }
    }
}
