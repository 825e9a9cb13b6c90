/*
 * Holds humidification results: per-carrier arrays in E_ci, three scalar totals and twelve-slot
 * arrays. The constructor allocates every array and leaves the scalars at 0.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;

    public class ResultsHumidification {
        public ResultsHumidification() {
            // This is empty at start, so carriers must be added before their arrays are indexed.
            E_ci = new Dictionary<EnergyCarrierEnum, double[]>();

            Delta_x_t_mi_a_SUP = new double[12];
            Q_H_hum_zi_mi = new double[12];
            E_H_hum_zi_mi = new double[12];
            Q_H_hum_rbl_zi_mi = new double[12];
            Q_C_dhum_zi_mi = new double[12];
            W_aux = new double[12];
        }
        public Dictionary<EnergyCarrierEnum, double[]> E_ci { get; set; }
        /// <summary>
        /// Q_H_hum, E_H_hum and Q_H_hum_rbl are scalars beside their array forms and are not set in
        /// the constructor.
        /// </summary>
        public double Q_H_hum { get; set; }
        public double E_H_hum { get; set; }
        public double Q_H_hum_rbl { get; set; }
        public double[] Delta_x_t_mi_a_SUP { get; set; }
        public double[] Q_H_hum_zi_mi { get; set; }
        public double[] E_H_hum_zi_mi { get; set;}
        public double[] Q_H_hum_rbl_zi_mi { get; set; }
        public double[] Q_C_dhum_zi_mi { get; set; }
        public double[] W_aux { get; set; }
    }
}
