using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Lighting of a calculation zone: the lighting zones as input, the yearly energy use as
    /// result.
    /// </summary>
    public class LightingInOut
    {
        public LightingInOut()
        {
            LightingZones = new List<LightingZone>();
            E_ci = new Dictionary<EnergyCarrierEnum, double[]>();
        }

        public double A_g { get; set; }
        public List<LightingZone> LightingZones { get; set; }

        public double f_L { get; set; }
        public double W_L { get; set; }
        public double W_P { get; set; }
        public double W_t { get; set; }
        /// <summary>
        /// Monthly energy use per carrier; a carrier is added by the calculation when first used.
        /// </summary>
        public Dictionary<EnergyCarrierEnum, double[]> E_ci { get; set; }
    }
}
