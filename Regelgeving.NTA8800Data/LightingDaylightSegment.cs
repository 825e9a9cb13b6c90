/*
 * Plain holder for one daylight segment of a lighting zone. The constructor sets nothing, so every
 * numeric property starts at 0 and daylightType starts at its enum default until calculation code
 * fills them.
 */
namespace Regelgeving.NTA8800Data {
    public class LightingDaylightSegment {
        public DaylightType daylightType { get; set; }
        public double A_D { get; set; }
        public double B_D { get; set; }
        public double A_D_i { get; set; }
        public double A_D_i_max { get; set; }
        public double h_R_i { get; set; }
        public double h_Li_i { get; set; }
        public double F_D { get; set; }
        public double A_g_vzi { get; set; }
        public double F_D_dayl_i { get; set; }
        public double a_D_i { get; set; }
        public double a_D_R_i { get; set; }
        public double a_D_R1_i { get; set; }
        public double a_D_R2_i { get; set; }
        public LightingDaylightSegment() {
        }
    }
}
