/*
 * Holds ventilation results. These are separate heating and cooling air flow sets, scalar factors,
 * twelve-slot arrays for flows and fan electricity, and per-carrier arrays in E_ci.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;

    public class ResultsVentilation {
        public ResultsVentilation() {
            // These are two distinct instances, so results written for heating never show up under
            // cooling.
            Heating = new ResultsVentilationAirFlows();
            Cooling = new ResultsVentilationAirFlows();
            q_V_hp_H = new double[12];
            q_V_hp_W = new double[12];
            E_V_el = new double[12];
            E_V_eldf = new double[12];
            E_V_elvv = new double[12];
            // This starts empty, so a carrier's array must be added before it is indexed.
            E_ci = new Dictionary<EnergyCarrierEnum, double[]>();
        }
        
        public ResultsVentilationAirFlows Heating { get; set; }
        public ResultsVentilationAirFlows Cooling { get; set; }

        /// <summary>
        /// These scalars are not set in the constructor and start at 0.
        /// </summary>
        public double f_T { get; set; }
        public double q_usi_spec_Beng1 { get; set; }
        public double q_usi_spec { get; set; }
        public double q_ve_spec_spui { get; set; }
        public double f_terugregel_recirculatie { get; set; }
        public double q_V_ODA_req_des_H { get; set; }
        public double f_qV_ODA_req { get; set; }
        public double[] q_V_hp_H { get; set; }
        public double[] q_V_hp_W { get; set; }
        public double[] E_V_el { get; set; }
        public double[] E_V_eldf { get; set; }
        public double[] E_V_elvv { get; set; }
        public Dictionary<EnergyCarrierEnum, double[]> E_ci { get; set; }
    }
}
