namespace Regelgeving.NTA8800Data {
    /// <summary>
    /// Occupant profile with lower setpoints and hot water need than the default profile.
    /// </summary>
    public class MWAProfileEnergyConscious : MWAData {
        public MWAProfileEnergyConscious() {
            // Fraction 0.8 means 80% of the net floor area.
            PartModeratelyHeated = 0.8; //deel matig verwarmd, 80% of netto vloeropp. matig verwarmd
            SetpointHeating = 18; //verwarm setpoint (dag), 18 = 18 ⁰C
            SetpointCooling = 26; //koel setpoint (dag), 26 = 26 ⁰C
            SetpointHeatingReductionDay = 14; //nachtverlaging ruimten, 14 = 14 ⁰C
            SetpointHeatingReductionWeekend = 14; //nachtverlaging bijzonderheden, 14 = 14 ⁰C
            SetpointHeatingReductionHours = 12; //nachtverlaging aantal uren, 12 = 12h
            // Set to 8 days per week, against 0 in the other two profiles; code using this count
            // must accept values above 7.
            SetpointHeatingReductionDays = 8; //nachtverlaging aantal dagen per week, 8 = 8 dagen
            HotWaterNeed = 409; //warmwater behoefte, 409 = 409 l/week/extra persoon
            InternalHeat = 152; //interne warmte, 152 = 152 W/m²
            InternalHeatExchange = 1.5; //uitwisselingsfactor, 1.5 = 1.5
            PartElectricityInternalHeat = 0.5; //aandeel elektriciteit aan interne warmte, 0.5 = 50% via elektraveriebruiker
        }
    }

}
