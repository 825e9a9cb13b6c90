/*
 * Declares data shapes for energy results. There is one mutable struct per energy carrier: natural
 * gas, wood biomass, electricity, external heat and heating oil. Each struct holds several energy
 * terms plus a total and a second total whose name carries a unit such as m3, kg, l, kWh or GJ.
 * IEzieUitvoer groups a list of each struct with water figures, efficiencies and intermediate
 * results, so a consumer reads one object. No member has behaviour, and filling the values is left
 * to implementers.
 */
using System.Collections.Generic;

namespace CYMELIA.RegelgevingDienst {
    /// <summary>
    /// The type is a struct with public fields, so reading an item from a
    /// List&lt;EzieUitvoerAardgas&gt; gives a copy; changing a field on that copy leaves the list
    /// element unchanged until it is assigned back.
    /// </summary>
    public struct EzieUitvoerAardgas
    {
        public double E_H;
        public double E_H_aux;
        public double E_W;
        public double E_C;
        public double E_cook;
        public double Gas_tot;
        public double Gas_tot_m3;
    }

    public struct EzieUitvoerBiomassaHout
    {
        public double E_H;
        public double E_W;
        public double E_C;
        public double Bio_tot;
        public double Bio_tot_kg;
    }

    public struct EzieUitvoerElektriciteit
    {
        public double E_H;
        public double W_H_aux;
        public double E_W;
        public double W_W_aux;
        public double E_C;
        public double W_C_aux;
        public double E_SC;
        public double E_V;
        public double E_L;
        public double E_pr_el;
        public double E_nEPus_el;
        public double E_cook;
        public double Elek_tot;
        public double Elek_tot_kWh;
    }

    public struct EzieUitvoerExterneEnergie
    {
        public double E_H;
        public double E_W;
        public double E_C;
        public double EL_tot;
        public double EL_tot_GJ;
    }

    public struct EzieUitvoerStookolie
    {
        public double E_H;
        public double E_H_aux;
        public double E_W;
        public double E_C;
        public double Olie_tot;
        public double Olie_tot_l;
    }

    /// <summary>
    /// Every array and dictionary has a setter, so an implementer can replace a whole series at
    /// once; the interface fixes no array length and no set of dictionary keys.
    /// </summary>
    public interface IEBuddyResults
    {
        double[] ElectricityDevices { get; set; }
        double[] ElectricityLighting { get; set; }
        double[] GasDevices { get; set; }
        double[] ElectricityTotal { get; set; }
        double[] GasTotal { get; set; }
        double[] ExternalHeatTotal { get; set; }
        double[] WaterTotal { get; set; }
        double[] ProductionTotal { get; set; }

        Dictionary<string, double> YearlyGasPerUse { get; set; }
        Dictionary<string, double> YearlyElectricityPerUse { get; set; }
        Dictionary<string, double> YearlyWaterPerUse { get; set; }
        Dictionary<string, double> YearlyElectricityPerDevice { get; set; }
    }

    public interface IEzieUitvoer
    {
        List<EzieUitvoerElektriciteit> Elektriciteit { get; set; }
        List<EzieUitvoerAardgas> Aardgas { get; set; }
        List<EzieUitvoerStookolie> Stookolie { get; set; }
        List<EzieUitvoerBiomassaHout> BiomassaHout { get; set; }
        List<EzieUitvoerExterneEnergie> ExterneEnergie { get; set; }
        List<double> Water { get; set; }
        IEzieUitvoerRendementen Rendementen { get; set; }
        IEzieUitvoerTussenresultaten Tussenresultaten { get; set; }
    }

    public interface IEzieUitvoerRendementen
    {
        double n_H_dis { get; set; }
        double n_H_em { get; set; }
        double n_H_gen_pref { get; set; }
        double n_H_gen_npref { get; set; }
        double n_C_dis { get; set; }
        double n_C_em { get; set; }
        double n_C_gen { get; set; }
        double n_W_dis { get; set; }
        double n_W_em { get; set; }
        double n_W_gen { get; set; }
    }

    public interface IEzieUitvoerTussenresultaten
    {
        /// <summary>
        /// Each intermediate result is a list of doubles of unfixed length, with the epg and ezie
        /// variants side by side under the same base name.
        /// </summary>
        List<double> H_H_tr_adj_epg { get; set; }
        List<double> H_H_tr_adj_ezie { get; set; }
        List<double> Q_H_sol_ezie { get; set; }
        List<double> H_C_tr_adj_epg { get; set; }
        List<double> H_C_tr_adj_ezie { get;set; }
    }
}
