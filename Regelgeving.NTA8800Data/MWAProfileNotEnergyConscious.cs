namespace Regelgeving.NTA8800Data {
    /// <summary>
    /// Occupant profile with higher setpoints and hot water need than the default profile.
    /// </summary>
    public class MWAProfileNotEnergyConscious : MWAData {
        public MWAProfileNotEnergyConscious() {
            // Zero: no part of the floor area counts as moderately heated.
            PartModeratelyHeated = 0.0; //deel matig verwarmd, 0% of netto vloeropp. matig verwarmd
            SetpointHeating = 22; //verwarm setpoint (dag), 22 = 22 ⁰C
            // Heating and cooling setpoints are equal here, at 22 ⁰C both.
            SetpointCooling = 22; //koel setpoint (dag), 22 = 22 ⁰C
            SetpointHeatingReductionDay = 18; //nachtverlaging ruimten, 18 = 18 ⁰C
            SetpointHeatingReductionWeekend = 18; //nachtverlaging bijzonderheden, 18 = 18 ⁰C
            SetpointHeatingReductionHours = 8; //nachtverlaging aantal uren, 8 = 8h
            SetpointHeatingReductionDays = 0; //nachtverlaging aantal dagen per week, 0 = 0 dagen
            HotWaterNeed = 681; //warmwater behoefte, 681 = 681 l/week/extra persoon
            InternalHeat = 208; //interne warmte, 208 = 208 W/m²
            InternalHeatExchange = 1.5; //uitwisselingsfactor, 1.5 = 1.5
            PartElectricityInternalHeat = 0.5; //aandeel elektriciteit aan interne warmte, 0.5 = 50% via elektraveriebruiker
        }
    }
}
