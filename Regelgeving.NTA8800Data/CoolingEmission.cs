/*
 * Holds the cooling emission settings for a system: emission type, fan power, design temperatures,
 * a per-key table of temperature differences, and a list of emitters.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Has no members, so each list entry carries no data of its own.
    /// </summary>
    public class CoolingEmitter
    {
        public CoolingEmitter()
        {

        }
    }
    
    public class CoolingEmission
    {
        public List<CoolingEmitter> Emitters;

        public CoolingEmission()
        {
            this.Description = string.Empty;
            this.Emitters = new List<CoolingEmitter>();
            this.EmissionType = CoolingEmissionTypeEnum.Unknown;
            this.TotalPowerFans = 0;
            this.IsHeatingLT = false;
            this.DeltaThetas = new Dictionary<DeltaThetaEnum, double>();
        }

        public string Description{get;set;}

        public CoolingEmissionTypeEnum EmissionType { get; set; }

        public double TotalPowerFans { get; set; }

        /// <summary>
        /// Not set in the constructor, so both design temperatures start at 0.
        /// </summary>
        public double DesignSupplyTemperature { get; set; }

        public double DesignReturnTemperature { get; set; }
   
        public bool IsHeatingLT { get; set; }

        public Dictionary<DeltaThetaEnum, double> DeltaThetas { get; set; }
    }
}
