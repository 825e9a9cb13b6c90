using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Energy production of a climate zone: its PV modules.
    /// </summary>
    public class Production
    {
        public Production()
        {
            PvModules = new List<PvModule>();
        }

        public List<PvModule> PvModules { get; set; }
        /// <summary>
        /// Collector area per storage volume of the solar water heaters, set by the calculation.
        /// </summary>
        public double Acol_N_Vsto { get; set; }
    }
}
