/*
 * Holds one lighting fixture's power and related values. The constructor only clears the two flags
 * and leaves every numeric property at 0.
 */
namespace Regelgeving.NTA8800Data {
    public class LightingFixture {
        public LightingFixture() {
            PowerIncludesBallast = false;
            FixtureExtraction = false;
        }
        public double P_n { get; set; }
        public bool PowerIncludesBallast { get; set; }
        public double P_n_spec { get; set; }
        public double A_g_vz { get; set; }
        public double P_em { get; set; }
        public double P_pc { get; set; }
        public double N_L { get; set; }
        public bool FixtureExtraction { get; set; }
    }
}
