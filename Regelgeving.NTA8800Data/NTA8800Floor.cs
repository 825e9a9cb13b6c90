using System.Collections.Generic;
using Regelgeving.CommonData;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Floor of a zone with the ground and crawl space values of the heat transfer to the ground.
    /// </summary>
    public class NTA8800Floor : EnvelopePart
    {
        public NTA8800Floor()
        {
            Perimeters = new List<ThermalBridge>();
        }

        public NTA8800Floor(EnvelopePart Source) : base(Source)
        {
            Perimeters = new List<ThermalBridge>();
        }

        public List<ThermalBridge> Perimeters { get; set; }

        public double R_bf { get; set; }
        public double R_bw { get; set; }
        public double U_fl { get; set; }
        public double U_bw { get; set; }
        public double U_x { get; set; }
        public double U_xw { get; set; }
        public double A_bw { get; set; }
        public double d_f_eq { get; set; }
        public double d_bf_eq { get; set; }
        public double d_bw_eq { get; set; }
        /// <summary>
        /// Area of the ventilation openings of the crawl space below.
        /// </summary>
        public double epsilon { get; set; }
        public double h { get; set; }
        public double z { get; set; }
        public double z_bw { get; set; }
    }
}
