/*
 * Carries the inputs of one ventilation system of a climate zone, grouped as system choice, heat
 * recovery, fans, ducts, air handling unit, preheating, open combustion devices and an exhaust air
 * heat pump boiler with its monthly hot water values. Apart from the two defaults set in the
 * constructor, every number starts at 0, every bool at false and every enum at its zero member, so
 * a caller must set what it needs before a calculation reads it.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Ventilation system of a climate zone (NTA 8800 chapter 11). Monthly arrays have 12
    /// entries, index 0 for the first month.
    /// </summary>
    public class Ventilation
    {
        public Ventilation()
        {
            // Strings start empty instead of null, so reading VentilationSystem or SystemControl
            // on a new object never gives a null reference.
            Id = string.Empty;
            Description = string.Empty;
            CodeCertificate = string.Empty;
            VentilationSystem = string.Empty;
            SystemE_VentSysOther = string.Empty;
            SystemControl = string.Empty;
            // 100% means no flow regulation.
            PercentageFlowRegulation = 100;
            // The system serves the whole building unless a smaller served area is given.
            f_gebouw = 1;
            // A system without open combustion devices has a list of length 0 here rather than
            // null.
            OpenCombustionDevices = new List<CombustionDevice>();
            // Five monthly arrays, each 12 long and zero at start; indexes 0 to 11 are valid on a
            // new object, but a setter can swap in an array of any length.
            HeatPumpBoilerHeatingTimeFraction = new double[12];
            HeatPumpBoilerHotWaterTimeFraction = new double[12];
            CorrectionTimeFractionHotWater = new double[12];
            Q_W_gen_gi_out = new double[12];
            Q_W_gen_ge_Pout_max = new double[12];
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public string CodeCertificate { get; set; }

        /// <summary>
        /// System code such as "C.1" or "D.2"; SystemE_VentSysOther holds the second system of a
        /// combined (E) system.
        /// </summary>
        public string VentilationSystem { get; set; }
        public string SystemE_VentSysOther { get; set; }
        public string SystemControl { get; set; }
        public double SystemE_AreaD { get; set; }
        public double SystemE_AreaOther { get; set; }
        public bool SystemConstantVolumeControl { get; set; }
        public bool MaximumUtilizationVentingCapacity { get; set; }
        public double InstalledVentilationCapacity { get; set; }
        /// <summary>
        /// Of these three factors only f_gebouw gets a start value other than 0; f_BALDEC and
        /// f_overig stay 0 until set.
        /// </summary>
        public double f_gebouw { get; set; }
        public double f_BALDEC { get; set; }
        public double f_overig { get; set; }

        public double EfficiencyHRU { get; set; }
        public bool EfficiencyHRUfromTable { get; set; }
        public bool EfficiencyIncludesCondensation { get; set; }
        public bool EfficiencyIncludesDissipation { get; set; }
        public double VentilationSystemBypass { get; set; }
        public bool ColdRecovery { get; set; }
        public double PercentageRecirculation { get; set; }
        public double PercentageFlowRegulation { get; set; }

        public int ProductionYear { get; set; }
        public bool DCFans { get; set; }
        public bool SinglePhaseFans { get; set; }
        public FanControlType FanControl { get; set; }
        public double FanPower { get; set; }
        public double FanAxisPower { get; set; }
        public double FanEfficiency { get; set; }
        public double FanVoltage { get; set; }
        public double FanAmperage { get; set; }
        public double FanPowerFactor { get; set; }

        public AirTightnessClass DuctAirTightnessClass { get; set; }
        public double SupplyDuctLength { get; set; }
        public double SupplyDuctInsulationThickness { get; set; }
        public double SupplyDuctInsulationLambda { get; set; }

        public LocationAHUType AHULocation { get; set; }
        public bool AHUAirHeating { get; set; }
        public bool AHUAirCooling { get; set; }
        public bool AHUAirHumidification { get; set; }
        public double AHUConduitLengthOutside { get; set; }
        public bool AHUConduitInsulated { get; set; }

        public bool PreHeating { get; set; }
        public double PreHeatAirFlowPart { get; set; }
        public double PreHeatMaximumPower { get; set; }
        public double PreHeatMaximumTemperature { get; set; }
        public double PreHeatTemperatureJump { get; set; }
        public double PreHeatTresholdTemperature { get; set; }

        public List<CombustionDevice> OpenCombustionDevices { get; set; }

        /// <summary>
        /// Heat pump boiler on the exhaust air, for heating and for hot water, with the part of
        /// each month it runs.
        /// </summary>
        public bool HeatPumpBoilerHeating { get; set; }
        /// <summary>
        /// HeatPumpBoilerHeating and HeatPumpBoilerHotWater are separate switches, each with its
        /// own time fraction array, so either can be on without the other.
        /// </summary>
        public bool HeatPumpBoilerHotWater { get; set; }
        public double[] HeatPumpBoilerHeatingTimeFraction { get; set; }
        public double[] HeatPumpBoilerHotWaterTimeFraction { get; set; }
        public double q_v_hp_H { get; set; }
        public double q_v_hp_W { get; set; }
        public double[] CorrectionTimeFractionHotWater { get; set; }
        public double[] Q_W_gen_gi_out { get; set; }
        public double[] Q_W_gen_ge_Pout_max { get; set; }
    }
}
