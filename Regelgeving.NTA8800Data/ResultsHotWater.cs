/*
 * Holds hot water results. These are per-carrier arrays in E_ci, twelve-slot arrays for need,
 * losses, heat pump terms and auxiliary energy, and scalar Result_ totals. Everything starts at
 * zero or empty, so calculation code can fill slots directly.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;

    public class ResultsHotWater {
        public ResultsHotWater() {
            // This starts with no entries. Each carrier's array has to be added before it can be
            // indexed, because a missing key throws KeyNotFoundException.
            E_ci = new Dictionary<EnergyCarrierEnum, double[]>();
            Q_W_nd = new double[12];
            Q_W_rcd = new double[12];
            Q_W_em = new double[12];
            Q_W_dis = new double[12];
            Q_W_dis_nren = new double[12];
            Q_W_ls_rbl = new double[12];
            Q_W_ren_prac = new double[12];
            Q_W_hp_in = new double[12];
            E_W_gen_in_prac_BWP = new double[12];
            Q_W_HP = new double[12];
            Q_W_HP_ls = new double[12];
            // W_aux and its four parts are separate arrays, so filling W_aux_gen or W_aux_sto does
            // not change W_aux.
            E_W = new double[12];
            W_aux = new double[12];
            W_aux_ngen = new double[12];
            W_aux_sto = new double[12];
            W_aux_gen = new double[12];
            W_aux_sol = new double[12];
        }
        public Dictionary<EnergyCarrierEnum, double[]> E_ci { get; set; }
        public double[] Q_W_nd { get; set; }
        /// <summary>
        /// This is a single scalar, unlike its array neighbours. It and the Result_ values below
        /// start at 0 because the constructor leaves them alone.
        /// </summary>
        public double C_W_nd_sh { get; set; }
        public double[] Q_W_rcd { get; set; }
        public double[] Q_W_em { get; set; }
        public double[] Q_W_dis { get; set; }
        public double[] Q_W_dis_nren { get; set; }
        public double[] Q_W_ls_rbl { get; set; }
        public double[] Q_W_ren_prac { get; set; }
        public double[] Q_W_hp_in { get; set; }
        public double[] E_W_gen_in_prac_BWP { get; set; }
        public double[] Q_W_HP { get; set; }
        public double[] Q_W_HP_ls { get; set; }
        public double[] E_W { get; set; }
        public double[] W_aux { get; set; }
        public double[] W_aux_ngen { get; set; }
        public double[] W_aux_sto { get; set; }
        public double[] W_aux_gen { get; set; }
        public double[] W_aux_sol { get; set; }

        public double Result_Q_W_gen_in { get; set; }
        public double Result_Q_W_nod_in { get; set; }
        public double Result_Q_W_dis_in { get; set; }
        public double Result_Q_W_em_in { get; set; }
        public double Result_Q_W_nd { get; set; }
        public double Result_Q_W_rcd { get; set; }
        public double Result_Q_W_em_ls { get; set; }
        public double Result_Q_W_sto_ls { get; set; }
        public double Result_Q_W_dis_ls { get; set; }
        public double Result_Q_W_ren_prac { get; set; }
        public double Result_Q_W_ls_rbl { get; set; }
    }
}
