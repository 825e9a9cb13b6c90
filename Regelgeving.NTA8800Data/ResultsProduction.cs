/*
 * Holds production results as nine twelve-slot arrays. The constructor allocates each one zeroed,
 * so code can write or add by index directly.
 */
namespace Regelgeving.NTA8800Data {
    public class ResultsProduction {
        public ResultsProduction() {
            I_sol_mi = new double[12];
            E_sol_mi = new double[12];
            E_el_out = new double[12];
            E_el_PV_out = new double[12];
            E_el_PVT_out = new double[12];
            W_PV_aux = new double[12];
            // The combined output and its H and W arrays are separate arrays, so writing one
            // leaves the others unchanged.
            E_el_chp_out = new double[12];
            E_el_chp_out_H = new double[12];
            E_el_chp_out_W = new double[12];
        }

        public double[] I_sol_mi { get; set; }
        public double[] E_sol_mi { get; set; }
        public double[] E_el_out { get; set; }
        public double[] E_el_PV_out { get; set; }
        public double[] E_el_PVT_out { get; set; }
        public double[] W_PV_aux { get; set; }
        public double[] E_el_chp_out { get; set; }
        public double[] E_el_chp_out_H { get; set; }
        public double[] E_el_chp_out_W { get; set; }

    }
}
