using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Conform 13.1 Informatief; 13.2 Normatief
    /// </summary>
    public class CoolingSystem
    {
        /// <summary>
        /// Distribution starts as null, unlike Emission and Generators, so it must be checked
        /// before use.
        /// </summary>
        public CoolingSystem()
        {
            this.Id = string.Empty;
            this.Description = string.Empty;

            this.A_g_si = 0;
            this.CoolingSystemPresent = false;
            this.IndividualInstallation = true;
            this.Generators = new List<CoolingGenerator>();
            this.Distribution = null;
            this.Emission = new CoolingEmission();
            this.HydraulicTuning = HydraulicTuningCoolingEnum.OnePipeUnknown;
            this.TemperatureControl = TemperatureControlCoolingEnum.Unknown;
            this.HeatFlowMeterPresent = false;
            // Building-wide factor with a default of 1. The comment below gives its range as
            // [0,1].
            this.f_gebouw = 1d;
        }

        /// <summary>
        /// Id system installation
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Description system installation
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gross floor area of zone for which system is used
        /// </summary>
        public double A_g_si { get; set; }

        public bool CoolingSystemPresent { get; set; }

        //?       Voldoet het systeem op grond van de berekoeldingsvraag aan het voor de 
        //?       koeling geldende comfortniveau of is er op grond van de maximale koelcapaciteit 
        //?       en de berekoeling vraag geen andere ruimte koelingsinstallatie nodig?
        //--> isSystemSizeEnough
        public bool IndividualInstallation { get; set; }

        public List<CoolingGenerator> Generators { get; set; }
        public CoolingDistribution Distribution { get; set; }
        public CoolingEmission Emission { get; set; }


        public bool ValidCertificateControl { get; set; }
        public HydraulicTuningCoolingEnum HydraulicTuning { get; set; }
        public TemperatureControlCoolingEnum TemperatureControl { get; set; }
        public bool HeatFlowMeterPresent { get; set; }

        //?[0,1] waarde voor efficientie geheel gebouw
        public double f_gebouw { get; set; }
    }
}
