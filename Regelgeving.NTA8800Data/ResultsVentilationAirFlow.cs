/*
 * Four twelve-slot arrays for one air flow. They are exposed as public fields rather than
 * properties and allocated zeroed in the constructor.
 */
namespace Regelgeving.NTA8800Data {
    public class ResultsVentilationAirFlow {
        public double[] H_ve;
        public double[] q_V;
        public double[] T_sup;
        public double[] b_ve;
        public ResultsVentilationAirFlow() {
            q_V = new double[12];
            T_sup = new double[12];
            b_ve = new double[12];
            H_ve = new double[12];
        }
    }
}
