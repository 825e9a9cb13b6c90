/*
 * Describes one lighting zone: control and technology choices, a list of fixtures, a list of
 * daylight segments, and numeric fields that calculation code reads or fills in.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;

    public class LightingZone {
        /// <summary>
        /// A_g_vqj starts at 3 rather than 0. Description is not set here and stays null until it
        /// is assigned.
        /// </summary>
        public LightingZone() {
            A_g_vqj = 3;
            P_n_spec = 0;
            // Both lists start empty but non-null, so callers can Add and iterate without a null
            // check.
            LightingFixtures = new List<LightingFixture>();
            LightingDaylightSegments = new List<LightingDaylightSegment>();
        }
        public string Description { get; set; }
        public double A_g_vqj { get; set; }
        public double P_n_spec { get; set; }
        public double W_t_j { get; set; }
        public double F_D_S { get; set; }
        public double W_L { get; set; }
        public double W_L_Spec { get; set; }
        public double F_c { get; set; }
        public double F_D_dayl { get; set; }
        public double F_D { get; set; }
        public double F_D_C { get; set; }
        public double t_D { get; set; }
        public double t_N { get; set; }
        public double F_oc { get; set; }
        public double F_A_D { get; set; }
        public double F_A_N { get; set; }
        public double MF { get; set; }
        public double F_o_D { get; set; }
        public double F_o_N { get; set; }
        public double W_P { get; set; }
        public double P_em_rounded { get; set; }
        public double P_pc_rounded { get; set; }
        public bool CentralOnOff { get; set; }
        /// <summary>
        /// These four members are not set by the constructor and keep their type's default until
        /// assigned.
        /// </summary>
        public LightingDectectionSystem DetectionSystem { get; set; }
        public LightingSystem LightingSystem { get; set; }
        public DaylightControl DaylightControl { get; set; }
        public LightingTechnology LightingTechnology { get; set; }
        public List<LightingFixture> LightingFixtures { get; set; }
        public List<LightingDaylightSegment> LightingDaylightSegments { get; set; }
    }
}
