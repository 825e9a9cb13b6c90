namespace Regelgeving.NTA8800Data {
    using System.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Holds one heating installation; arrays sized 12 are per month, index 0 for the first month,
    /// and callers must keep that length.
    /// </summary>
    public class HeatingSystem{
        public HeatingSystem() {
            Id = string.Empty;
            Description = string.Empty;
            A_g_si = 0;
            IndividualInstallation = true;
            Generators = new List<HeatingGenerator>();
            // Distribution starts null, unlike Emission, so code reading it must check for null
            // before use.
            Distribution = null;
            Emission = new HeatingEmission();
            StorageSystems = new List<HeatingStorage>();
            SolarWaterHeaters = new List<SolarWaterHeater>();
            HydraulicTuning = HydraulicTuningHeatingEnum.OnePipeUnknown; // Hydraulic Balance as witten in Excel
            TemperatureControl = TemperatureControlHeatingEnum.CentrallyControlled;
            RenovationGeneratorAdded = false;
            MechanicalVentilationPresent = false; // Check in Excel every month
            DeltaThetasCertificate = false; // Check in Excel every month
            DeltaThetaIntInc = 0; //necessary in case no Certificate
            // Twelve monthly values; a replacement array shorter than 12 would fail on monthly
            // indexing.
            t_op = new double[12];
            f_gebouw = 1; // 1 if open window ventilation is assumed
            L_max = 0; //in m, Determine the maximum pipe length from the heat source to a heat emitter, taking into account the total flow length (there and back).
            // Sized 27 rather than 12, so it is not per month; keep this length wherever the array
            // is replaced.
            P_hp_pr_Theta = new double[27];
            f_t_hp_on = new double[12];
            Q_H_ren = new double[12];
        }
        public string Id { get; set; }
        public string Description { get; set; }
        public double A_g_si { get; set; }
        public bool IndividualInstallation { get; set; }
        /// <summary>
        /// Not set in the constructor, so it starts at zero.
        /// </summary>
        public int NumberOfSystems { get; set; }
        public bool RenovationGeneratorAdded { get; set; }
        public List<HeatingGenerator> Generators { get; set; }
        public HeatingDistribution Distribution { get; set; }
        public HeatingEmission Emission { get; set; }
        public List<HeatingStorage> StorageSystems { get; set; }
        public List<SolarWaterHeater> SolarWaterHeaters { get; set; }
        public HydraulicTuningHeatingEnum HydraulicTuning {get; set;} // Hydraulic Balance as witten in Excel
        public bool OnePipeSystem { get; set; } //set to true when 1-pipe system present
        public bool MechanicalVentilationPresent { get; set; } // Check in Excel every month
        public bool ValidCertificateControl { get; set; }
        public bool IntermittentOperation { get; set; }
        public TemperatureControlHeatingEnum TemperatureControl { get; set; }
        public bool DeltaThetasCertificate { get; set; } // Check in Excel every month
        public double DeltaThetaIntInc { get; set; } //necessary in case no Certificate
        public double[] t_op { get; set; }
        public double f_gebouw { get; set; } // 1 if open window ventilation is assumed
        public double L_max { get; set; } //in m, Determine the maximum pipe length from the heat source to a heat emitter, taking into account the total flow length (there and back).
        public double[] P_hp_pr_Theta { get; set; }
        public double[] f_t_hp_on { get; set; }
        public double[] Q_H_ren { get; set; }
    }


    /// <summary>
    /// Per-storage monthly values; the array starts at 12 zeros.
    /// </summary>
    public class HeatingStorage {
        public HeatingStorage() {
            Q_H_sto_sl_rbl = new double[12];
        }

        public double[] Q_H_sto_sl_rbl { get; set; }
    }
}
