/*
 * Collects a building's overall results. It holds twelve-slot arrays for energy, CO2, auxiliary
 * energy and export, and per-carrier arrays in E_EPus. It also holds summed totals per use and per
 * carrier, plus the requirement values and energy label. Scalars the constructor leaves out start
 * at 0.
 */
namespace Regelgeving.NTA8800Data {
    using System.Collections.Generic;

    public class OutputBuilding {
        public OutputBuilding() {
            // Each array gets exactly twelve zeroed slots, so code can write by index 0 to 11, or
            // add into a slot, without allocating first.
            E_PTot = new double[12];
            E_Tot = new double[12];
            E_Pren_Tot = 0;
            CO2_Tot = new double[12];
            W_aux_tot = new double[12];
            // This starts with no carriers. A carrier's array must be added before it is read,
            // because reading a missing key from a Dictionary throws KeyNotFoundException.
            E_EPus = new Dictionary<EnergyCarrierEnum, double[]>();
            E_exp_T = new double[12];
            E_pr_el = new double[12];
            E_pr_EPus_el = new double[12];
            E_pr_nEPus_el = new double[12];
            // The label is an empty string rather than null, so it can be read or concatenated
            // before one is assigned.
            this.EnergyLabel = string.Empty;
        }

        public double[] E_PTot { get; set; }
        public double[] E_Tot { get; set; }
        public double E_Pren_Tot { get; set; }
        public double E_Pren_H { get; set; }
        public double E_Pren_C { get; set; }
        public double E_Pren_W { get; set; }
        public double E_Pren_el { get; set; }
        public double[] CO2_Tot { get; set; }
        public double[] W_aux_tot { get; set; }
        public double E_H_nd { get; set; }
        public double Q_HC_nd_ventsysC1 { get; set; }
        public Dictionary<EnergyCarrierEnum, double[]> E_EPus { get; set; }
        public double[] E_exp_T { get; set; }
        public double[] E_pr_el { get; set; }
        public double[] E_pr_EPus_el { get; set; }
        public double[] E_pr_nEPus_el { get; set; }
        public double Ewe_HC_nd_ventsysC1 { get; set; }
        public double Ewe_PTot { get; set; }
        public double RER_PrenTot { get; set; }
        public double Ewe_PrenTot { get; set; }
        public double TO_juli { get; set; }
        public OrientatieEnum TO_juli_or { get; set; }
        public double A_g_tot { get; set; }
        public double Beng1_requirement { get; set; }
        public double Beng2_requirement { get; set; }
        public double Beng3_requirement { get; set; }
        public double TOjuli_requirement { get; set; }
        public double Standard { get; set; }
        public string EnergyLabel { get; set; }
        public double E_H_tot { get; set; }
        public double E_W_tot { get; set; }
        public double E_C_tot { get; set; }
        public double E_hum_tot { get; set; }
        public double E_V_tot { get; set; }
        public double E_L_tot { get; set; }
        public double ElectricityTotal { get; set; }
        public double GasTotal { get; set; }
        public double ExternalHeatTotal { get; set; }
        public double BiomassTotal { get; set; }

    }
}
