/*
 * Groups air flow results into per-AirFlowType dictionaries of twelve-slot arrays and of
 * ResultsVentilationAirFlow objects, plus further arrays and scalars. The default constructor
 * fills every AirFlowType key with fresh zeroed storage, so a lookup by any enum value succeeds.
 * The copy constructor builds a deep copy, so later writes to the copy do not reach the source.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;


    public class ResultsVentilationAirFlows{
        public ResultsVentilationAirFlows() {
            Theta_int_set_stc = 0;
            q_V = new Dictionary<AirFlowType, double[]>();
            q_m_V = new Dictionary<AirFlowType, double[]>();
            C_req = new Dictionary<AirFlowType, double[]>();
            q_V_eff = new Dictionary<AirFlowType, ResultsVentilationAirFlow>();

            // Each key gets its own arrays, because sharing one array across keys would make a
            // write to one flow type appear under all of them.
            foreach (AirFlowType Air in System.Enum.GetValues(typeof(AirFlowType))) {
                q_V[Air] = new double[12];
                q_m_V[Air] = new double[12];
                C_req[Air] = new double[12];
                q_V_eff[Air] = new ResultsVentilationAirFlow();
            }

            q_V_eff_defrost = new double[12];
            // q_V1_lea_ref, C_lea and Theta_int_set_stc are the only scalars, and all three start
            // at 0.
            q_V1_lea_ref = 0.0;
            C_lea = 0;
            T_SUP_dis_out = new double[12];
            P_z_ref = new double[12];
            Delta_Theta_hr = new double[12];
            Delta_Theta_rca = new double[12];
            Delta_Theta_fan = new double[12];
            Delta_T_preh_roosters = new double[12];
            Q_AHU_in_air = new double[12];
            Q_AHU_in_req = new double[12];
            f_ctrl = new double[12];
        }

        /// <summary>
        /// Precondition: _Source is not null and has an entry for every AirFlowType value in each
        /// of its four dictionaries, otherwise the indexer reads throw KeyNotFoundException. Each
        /// source array may hold at most twelve elements, because CopyTo into a twelve-slot array
        /// throws ArgumentException when the source is longer. A shorter source leaves trailing
        /// zeros.
        /// </summary>
        public ResultsVentilationAirFlows(ResultsVentilationAirFlows _Source){
            Theta_int_set_stc = _Source.Theta_int_set_stc;
            // The dictionary copy constructors copy references only. The loop below replaces every
            // enum key with new storage, so no array or ResultsVentilationAirFlow object is shared
            // with the source.
            q_V = new Dictionary<AirFlowType, double[]>(_Source.q_V);
            q_m_V = new Dictionary<AirFlowType, double[]>(_Source.q_m_V);
            C_req = new Dictionary<AirFlowType, double[]>(_Source.C_req);
            q_V_eff = new Dictionary<AirFlowType, ResultsVentilationAirFlow>(_Source.q_V_eff);

            foreach (AirFlowType Air in System.Enum.GetValues(typeof(AirFlowType))){
                q_V[Air] = new double[12];
                q_m_V[Air] = new double[12];
                C_req[Air] = new double[12];
                q_V_eff[Air] = new ResultsVentilationAirFlow();

                _Source.q_V[Air].CopyTo(q_V[Air], 0);
                _Source.q_m_V[Air].CopyTo(q_m_V[Air], 0);
                _Source.C_req[Air].CopyTo(C_req[Air], 0);

                // All four arrays of the flow object are copied element by element. For example, a
                // source q_V value of 2.5 in slot 3 lands in slot 3 of the new object, and the
                // source object is left untouched.
                _Source.q_V_eff[Air].q_V.CopyTo(q_V_eff[Air].q_V, 0);
                _Source.q_V_eff[Air].T_sup.CopyTo(q_V_eff[Air].T_sup, 0);
                _Source.q_V_eff[Air].b_ve.CopyTo(q_V_eff[Air].b_ve, 0);
                _Source.q_V_eff[Air].H_ve.CopyTo(q_V_eff[Air].H_ve, 0);

            }

            // The remaining arrays follow the same pattern: allocate twelve zeroed slots, then
            // copy the source values in from index 0.
            q_V_eff_defrost = new double[12];
            _Source.q_V_eff_defrost.CopyTo(q_V_eff_defrost, 0);
            q_V1_lea_ref = _Source.q_V1_lea_ref;
            C_lea = _Source.C_lea;
            T_SUP_dis_out = new double[12];
            _Source.T_SUP_dis_out.CopyTo(T_SUP_dis_out, 0);
            P_z_ref = new double[12];
            _Source.P_z_ref.CopyTo(P_z_ref, 0);
            Delta_Theta_hr = new double[12];
            _Source.Delta_Theta_hr.CopyTo(Delta_Theta_hr, 0);
            Delta_Theta_rca = new double[12];
            _Source.Delta_Theta_rca.CopyTo(Delta_Theta_rca, 0);
            Delta_Theta_fan = new double[12];
            _Source.Delta_Theta_fan.CopyTo(Delta_Theta_fan, 0);
            Delta_T_preh_roosters = new double[12];
            _Source.Delta_T_preh_roosters.CopyTo(Delta_T_preh_roosters, 0);
            Q_AHU_in_air = new double[12];
            _Source.Q_AHU_in_air.CopyTo(Q_AHU_in_air, 0);
            Q_AHU_in_req = new double[12];
            _Source.Q_AHU_in_req.CopyTo(Q_AHU_in_req, 0);
            f_ctrl = new double[12];
            _Source.f_ctrl.CopyTo(f_ctrl, 0);
        }
        public double Theta_int_set_stc { get; set; }
        public Dictionary<AirFlowType, double[]> q_V { get; set; }
        public Dictionary<AirFlowType, double[]> q_m_V { get; set; }
        public Dictionary<AirFlowType, double[]> C_req { get; set; }
        public Dictionary<AirFlowType, ResultsVentilationAirFlow> q_V_eff { get; set; }
        public double[] q_V_eff_defrost { get; set; }
        public double q_V1_lea_ref { get; set; }
        public double C_lea { get; set; }
        public double[] T_SUP_dis_out { get; set; }
        public double[] P_z_ref { get; set; }
        public double[] Delta_Theta_hr { get; set; }
        public double[] Delta_Theta_rca { get; set; }
        public double[] Delta_Theta_fan { get; set; }
        public double[] Delta_T_preh_roosters { get; set; }
        public double[] Q_AHU_in_air { get; set; }
        public double[] Q_AHU_in_req { get; set; }
        public double[] f_ctrl { get; set; }

    }
}
