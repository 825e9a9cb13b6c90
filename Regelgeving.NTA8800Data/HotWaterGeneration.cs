using System;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Hot-water generator input plus monthly results. The three monthly arrays, F_gen, Q_W_gen_out
    /// and E_W_gen_in, each have 12 entries.
    /// </summary>
    public class HotWaterGeneration
    {
        /// <summary>
        /// OK, conform 15.9.1 Conform 15.9.2.
        /// </summary>
        public HotWaterGeneration() 
        {
            this.GeneratorId = Guid.Empty;
            this.Description = string.Empty;

            //Conform 15.9.3
            this.TypeOfInstallation = TypeOfInstallation.Individually;
            this.CertificateCode = string.Empty;
            this.Efficiency = 0;
            this.EfficiencyCorrection = 0;
            // Here F_gen is a monthly array that starts at 0, unlike the single F_gen value of -1
            // on the heating and cooling generators.
            this.F_gen = new double[12];
            this.f_prac = 0;
            this.Epsilon_th = 0;
            this.Epsilon_el = 0;
            this.Fuel = EnergyCarrierEnum.Unknown;
            // Defaults to 0 devices, while HeatingGenerator defaults to 1. Code that divides by it
            // must handle 0.
            this.NumberOfDevices = 0;
            this.IndividualDeviceType = IndividualDeviceType.GasUnknown;
            this.HeatPumpWithHTsource = false;
            this.IsCombiDevice = false;
            this.HeaterType = HeaterTypeEnum.Unknown;
            this.CwClass = CwClass.Unknown;
            this.TypeOfStorageSystem = TypeOfStorageVessel.Unknown;
            this.TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.Unknown;
            this.ManuallyOperated = false;
            this.PilotFlame = false;
            this.WithDrain = false;
            this.CalculateAuxilaryEnergy = false;
            this.AnnualRenewableEnergy = 0;
            this.AlsoFreeCooling = false;
            this.InstallationLocation = InstallationLocation.Inside;
            // This Environment is a type of this program, not System.Environment. System is not
            // imported here, so there is no name clash.
            this.EnvironmentGasBoiler = Environment.Heated;
            this.GasBoilerStandbyLoss = 0;
            this.HoldingCapacity = 0;
            // 0 means no year has been entered.
            this.YearOfInstallation = 0;
            this.BoosterHeatPumpTemperatureLevel = 0;
            this.COPHeatPump = 0;
            this.P_ls = 0;
            this.HeatSource = HeatSourceType.Unknown;
            this.NominalPower = 0;
            this.PowerPerFlowRate = 0;
            this.FlowRate = 0;
            this.ElectricPower = 0;
            this.HReLabel = false;
            // Primary, renewable and CO2 factors default to 0 here, while HeatingGenerator uses 1,
            // 1 and 0.
            this.f_p_del_dw = 0;
            this.f_Pren_dw = 0;
            this.K_CO2_del_dw_tot = 0;
            this.FactorsBasedOnMeasurements = false;

            this.Q_W_gen_out = new double[12];
            this.E_W_gen_in = new double[12];
        }   


        /// <summary>
        /// 1
        /// </summary>
        public Guid GeneratorId { get; set; }

        /// <summary>
        /// Naam van systeem opwekking
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Conform 15.9.3.2.
        /// </summary>
        public TypeOfInstallation TypeOfInstallation { get; set; }
        public string CertificateCode { get; set; }

        /// <summary>
        /// Instantaan toestel (in [-]) opties:
        ///  Conventionele gasgestookte combiketel HR107, Keteltoestel HR100 , Keteltoestel HR104-, HR107- &  Conventionele gasgestookte ketel, HR107  en  HR104-, 
        /// </summary>
        public double Efficiency { get; set; }


        /// <summary>
        /// Instantaan toestel (in [-] correctiefactor gasgestookt HR-toestel) opties:
        ///  Conventionele gasgestookte combiketel HR107, Keteltoestel HR100 , Keteltoestel HR104-, HR107- &  Conventionele gasgestookte ketel, HR107  en  HR104-, 
        /// </summary>
        public double EfficiencyCorrection { get; set; }

        /// <summary>
        /// De factor die verrekend kan worden met het energie-energiebehoefte van 12 maanden  cw.Q_W_gen_out is het eindresultaat !
        /// energiefactor (hernieuwbaar) voor energielevering in het gebouw 
        /// </summary>
        public double[] F_gen { get; set; }
        
        /// <summary>
        /// Prak alleen voor keteltoestel en warmtepomp.
        /// </summary>
        public double f_prac { get; set; }

        public double Epsilon_th { get; set; }
        public double Epsilon_el { get; set; }
        public EnergyCarrierEnum Fuel { get; set; }
        public int NumberOfDevices { get; set; }
        public IndividualDeviceType IndividualDeviceType { get; set; }
        public bool HeatPumpWithHTsource { get; set; }   // (optie)
        public bool IsCombiDevice { get; set; }  //--                            old: HotWaterCogeneration
        public HeaterTypeEnum HeaterType { get; set; }

        /// <summary>
        /// Energielabel D
        /// </summary>
        public CwClass CwClass { get; set; }

        public TypeOfStorageVessel TypeOfStorageSystem { get; set; }

        //Only used when storage vessel is indirect heated vessel
        public TypeOfIndirectHeatedVessel TypeOfIndirectHeatedVessel { get; set; }

        public bool ManuallyOperated { get; set; }
        public bool PilotFlame { get; set; }
        public bool WithDrain { get; set; }
        public bool CalculateAuxilaryEnergy { get; set; }
        public double AnnualRenewableEnergy { get; set; }
        public bool AlsoFreeCooling { get; set; }

        /// <summary>
        /// Conform 15.9.3.3.    Voorwaarden: Conform 15.9.4
        /// </summary>
        public InstallationLocation InstallationLocation { get; set; }

        /// <summary>
        /// Conform 15.9.3.2.4
        /// </summary>
        public Environment EnvironmentGasBoiler { get; set; }

        public double GasBoilerStandbyLoss { get; set; }  // "StandByVerlieshHotWaterVoorziening"

        /// <summary>
        /// HoldingCapacity (vasthoudvermogen) Conform 15.9.3.5
        /// in [liter]
        /// </summary>
        public double HoldingCapacity { get; set; }


        public int YearOfInstallation { get; set; }
        public double BoosterHeatPumpTemperatureLevel { get; set; }
        public double COPHeatPump { get; set; }

        /// <summary>
        /// Optional
        /// (vermogensverlies van doorstroomtoestel in stand-by)
        /// </summary>
        public double P_ls { get; set; }

        /// <summary>
        /// Conform 15.9.3.12
        /// </summary>
        public HeatSourceType HeatSource { get; set; }

        /// <summary>
        /// Conform 15.9.3.13.1
        /// </summary>
        public double NominalPower { get; set; }

        public double PowerPerFlowRate { get; set; }
        public double FlowRate { get; set; }
        public double ElectricPower { get; set; }
        public bool HReLabel { get; set; }
        public double f_p_del_dw { get; set; }
        public double f_Pren_dw { get; set; }
        public double K_CO2_del_dw_tot { get; set; }
        public bool FactorsBasedOnMeasurements { get; set; }

        /// <summary>
        /// Aan de buitenkant van de opwekker of generatie systeem in [MJ]
        /// </summary>
        public double[] Q_W_gen_out { get; set; }

        /// <summary>
        /// Aan de buitenkant van de opwekker of generatie systeem in [MJ]
        /// </summary>
        public double[] E_W_gen_in { get; set; }
    }
}
