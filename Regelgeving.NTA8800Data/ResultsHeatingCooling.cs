using System;
using System.Collections.Generic;
using static Regelgeving.NTA8800Data.Constants;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Holds the monthly heating and cooling results for one building. Every per-month array is
    /// indexed by month, with twelve entries (0 to 11) created by the constructor. The setters are
    /// public, so a caller can replace an array with one of a different length, and code that loops
    /// to 12 would then fail or skip months.
    /// </summary>
    public class ResultsHeatingCooling
    {

        /// <summary>
        /// Builds every monthly array up front at length 12, so callers can add into an entry
        /// without a null check. Scalar results start at 0 and enum results start at their zero
        /// member. W_gen_aux_fi and DeltaThetas are not created here and stay null until assigned.
        /// </summary>
        public ResultsHeatingCooling()
        {
            // Starts empty with no carriers present. A carrier key must be added with its own
            // 12-month array before it is indexed, or the lookup throws KeyNotFoundException.
            E_ci = new Dictionary<EnergyCarrierEnum, double[]>();
            Q_nod_out = new double[12]; Q_nod_ls = new double[12]; Q_nod_gns = new double[12]; Q_nod_input = new double[12];
            Q_dis_in = new double[12]; Q_em_in = new double[12]; Q_em_ls = new double[12];

            a_red = new double[12];
            Theta_int_calc = new double[12]; Theta_int_set = new double[12]; Q_nd_ventsys_C1 = new double[12];

            Q_nd = new double[12]; Q_nd_excl_ls_rbl = new double[12]; Q_nd_net = new double[12]; Q_nd_Theta = new double[12];
            Q_ht = new double[12]; Q_ht_Theta = new double[12]; Q_tr = new double[12];
            Q_ve = new double[12]; Q_ve_Theta = new double[12]; Q_Theta_in_air = new double[12];
            Q_gn = new double[12]; Q_gn_incl_rbl = new double[12];
            // Unlike E_ci, this dictionary is filled with one zeroed 12-month array per
            // orientation. Indexing it by any defined OrientatieEnum member therefore always
            // succeeds.
            Q_sol_or = new Dictionary<OrientatieEnum, double[]>();
            // Enum.GetValues returns one entry per declared member, synonyms included; they share
            // one key.
            foreach (OrientatieEnum orientatie in Enum.GetValues(typeof(OrientatieEnum)))
            {
                Q_sol_or[orientatie] = new double[12];
            }

            Q_sol = new double[12]; Q_sol_ztu = new double[12]; Q_sol_wi = new double[12]; Q_sol_op = new double[12];
            H_ve = new double[12];

            // The three utilisation-factor series are kept apart (plain, rbl period and Theta
            // variant). Each must be written by its own step, because nothing here derives one
            // from another.
            gamma = new double[12]; gamma_incl_rbl = new double[12]; gamma_Theta = new double[12];
            eta = new double[12]; eta_incl_rbl = new double[12]; eta_Theta = new double[12];
            Delta_eta = new double[12];

            Q_dis_ls = new double[12];
            // The rbl and rvd series are separate arrays from Q_dis_ls and W_dis_aux. A value
            // written to one is not reflected in the others.
            Q_ls_rbl = new double[12]; Q_dis_ls_rbl = new double[12]; Q_dis_aux_rbl = new double[12]; Q_dis_aux_rvd = new double[12];

            t_op_si = new double[12];
            Theta_in = new double[12]; Theta_out = new double[12];
            Q_hp_in = new double[12];
            W_aux = new double[12]; W_gen_aux = new double[12]; W_dis_aux = new double[12];
            W_em_aux = new double[12]; W_sto_aux = new double[12];
        }
        #region global results
        /// <summary>
        /// Energy demand Arg19
        /// </summary>
        public Dictionary<EnergyCarrierEnum, double[]> E_ci { get; set; }
        #endregion

        #region Resultaten per gebouw
        /// <summary>
        /// Energy output generator Arg32
        /// </summary>
        public double[] Q_nod_out { get; set; }
        /// <summary>
        /// Energy losses generation
        /// </summary>
        public double[] Q_nod_ls { get; set; }

        /// <summary>
        /// Energy gains generation
        /// </summary>
        public double[] Q_nod_gns { get; set; }

        /// <summary>
        /// Energy input generation
        /// </summary>
        public double[] Q_nod_input { get; set; }

        /// <summary>
        /// Energy input distribution
        /// </summary>
        public double[] Q_dis_in { get; set; }

        /// <summary>
        /// Energy input emission
        /// </summary>
        public double[] Q_em_in { get; set; }

        /// <summary>
        /// Energy losses emission
        /// </summary>
        public double[] Q_em_ls { get; set; }

        /// <summary>
        /// lower setpoint temperature during nighttime
        /// </summary>
        public double Theta_int_set_low_day { get; set; }

        /// <summary>
        /// lower setpoint temperature during weekend
        /// </summary>
        public double Theta_int_set_low_wknd { get; set; }

        /// <summary>
        /// time for night reduction (s)
        /// </summary>
        public double t_red_day { get; set; }

        /// <summary>
        /// time for weekend reduction (s)
        /// </summary>
        public double t_red_wknd { get; set; }

        /// <summary>
        /// correction rate due to setpoint temperature reduction 
        /// applies to 'warm' period as well as 'weekend'
        /// </summary>
        public double[] a_red { get; set; }

        /// <summary>
        /// reduction factor during warm period
        /// </summary>
        public double f_red_day { get; set; }

        /// <summary>
        /// reduction factor during weekend
        /// </summary>
        public double f_red_wknd { get; set; }

        /// <summary>
        /// indoor temperature to be calculated ?C
        /// </summary>
        public double[] Theta_int_calc { get; set; }

        /// <summary>
        /// indoor setpoint temperature referred to operative surface temperature ased
        /// </summary>
        public double[] Theta_int_set { get; set; }

        /// <summary>
        /// to be determined Arg13
        /// </summary>
        public double Theta_stook_koel { get; set; }

        /// <summary>
        /// energy demand for air treatment to ensure right set temperature 
        /// but does not provide ventilation or increase set points (Arg 2272)
        /// </summary>
        public double[] Q_nd_ventsys_C1 { get; set; }

        /// <summary>
        /// (required) energy use for space heating for agreed standard climate according 
        /// to procedure in A.11.6.1 and with consideration of boosting and adjusting 
        /// New parameter (Arg 2273) will be calculated if Annex R is used and staged setpoints temperatures
        /// </summary>
        public double[] Q_nd { get; set; }

        /// <summary>
        /// Energy demand excluding (required) energy use for space heating for agreed 
        /// standard climate according to procedure in A.11.6.1 and with consideration 
        /// of boosting and adjusting
        /// During TBV (Arg 2009)
        /// </summary>
        public double[] Q_nd_excl_ls_rbl { get; set; }

        /// <summary>
        /// Energy demand not corrected Arg143 (without regulation sinks)
        /// </summary>
        public double[] Q_nd_net { get; set; }

        /// <summary>
        /// Energy demand not corrected with Theta_int_set (without regulation sinks)
        /// </summary>
        public double[] Q_nd_Theta { get; set; }

        /// <summary>
        /// Conductive Transmission Losses per zone (Arg133)
        /// </summary>
        public double[] Q_ht { get; set; }

        /// <summary>
        /// Conductive Transmission Losses per zone using Theta_int_calc for whole model (Arg1026)
        /// </summary>
        public double[] Q_ht_Theta { get; set; }

        /// <summary>
        /// Conductive Transmission Losses only used for combustion Aanrggen
        /// </summary>
        public double[] Q_tr { get; set; }

        /// <summary>
        /// Ventilation Losses per zone
        /// </summary>
        public double[] Q_ve { get; set; }

        /// <summary>
        /// Ventilation Losses per zone using Theta_int_calc for whole model
        /// </summary>
        public double[] Q_ve_Theta { get; set; }

        /// <summary>
        /// Energy generated by heat transfer in the air Q_tr + Q_ve
        /// </summary>
        public double[] Q_Theta_in_air { get; set; }

        /// <summary>
        /// Heat gains Arg130
        /// </summary>
        public double[] Q_gn { get; set; }

        /// <summary>
        /// Heat gains during tbv period Arg2008
        /// </summary>
        public double[] Q_gn_incl_rbl { get; set; }

        /// <summary>
        /// Solar radiation Arg135
        /// </summary>
        public Dictionary<OrientatieEnum, double[]> Q_sol_or { get; set; }

        /// <summary>
        /// Solar radiation Arg135
        /// </summary>
        public double[] Q_sol { get; set; }

        /// <summary>
        /// Solar radiation in ZTU Arg139
        /// </summary>
        public double[] Q_sol_ztu { get; set; }

        /// <summary>
        /// Strengthen ZTU or HRU
        /// </summary>
        public OrientatieEnum Q_sol_ztu_or { get; set; }

        /// <summary>
        /// Add additionel sun energy to warmer internal sun Arg 455
        /// </summary>
        public double[] Q_sol_wi { get; set; }

        /// <summary>
        /// Add additionel sun energy to warmer operative sun Arg134
        /// </summary>
        public double[] Q_sol_op { get; set; }

        /// <summary>
        /// Heat loss ventilation Arg145
        /// </summary>
        public double[] H_ve { get; set; }

        /// <summary>
        /// Heat dissipation coefficient for all bounding layers temperature change Arg481
        /// </summary>
        public double H_gr_an_adj { get; set; }

        /// <summary>
        /// Utilisation factor average of last and present Arg137
        /// </summary>
        public double[] gamma { get; set; }

        /// <summary>
        /// Utilisation factor average of last and present during tbv period Arg2011
        /// </summary>
        public double[] gamma_incl_rbl { get; set; }

        /// <summary>
        /// Utilisation factor average of last and present for whole model Arg1024
        /// </summary>
        public double[] gamma_Theta { get; set; }

        /// <summary>
        /// Losses utilisation factor Arg138
        /// </summary>
        public double[] eta { get; set; }

        /// <summary>
        /// Losses utilisation factor vacation Arg2010
        /// </summary>
        public double[] eta_incl_rbl { get; set; }

        /// <summary>
        /// area specific Losses utilisation factor Arg2353
        /// </summary>
        public double[] eta_Theta { get; set; }

        /// <summary>
        /// Heat gains for emitters that take the temperature of the room itself (Arg186)
        /// </summary>
        public double[] Delta_eta { get; set; }

        /// <summary>
        /// Delta_Theta_int_inc Arg196
        /// </summary>
        public double Delta_Theta_int_inc { get; set; }

        /// <summary>
        /// emission losses of heating or cooling Nen15316-5 multi-layer spaces Arg37-50
        /// </summary>
        public Dictionary<DeltaThetaEnum, double> DeltaThetas { get; set; }

        /// <summary>
        /// Energy losses distribution monthly  Arg61
        /// </summary>
        public double[] Q_dis_ls { get; set; }

        /// <summary>
        /// Energy losses during tbv period Arg2013
        /// </summary>
        public double[] Q_ls_rbl { get; set; }

        /// <summary>
        /// Energy losses distribution during tbv period Arg2015
        /// </summary>
        public double[] Q_dis_ls_rbl { get; set; }

        /// <summary>
        /// Energy auxillary distribution during tbv period Arg2016
        /// </summary>
        public double[] Q_dis_aux_rbl { get; set; }

        /// <summary>
        /// Energy auxillary distribution during vacation for whole model Arg2246
        /// </summary>
        public double[] Q_dis_aux_rvd { get; set; }

        /// <summary>
        /// Energy heat operation Arg151
        /// </summary>
        public double[] t_op_si { get; set; }

        /// <summary>
        /// Flow temperature heat pump Arg153
        /// </summary>
        public double[] Theta_in { get; set; }

        /// <summary>
        /// Return temperature heat pump Arg154
        /// </summary>
        public double[] Theta_out { get; set; }

        /// <summary>
        /// Energy input heat pump Arg155
        /// </summary>
        public double[] Q_hp_in { get; set; }

        /// <summary>
        /// Energy auxillary Arg156
        /// </summary>
        public double[] W_aux { get; set; }

        /// <summary>
        /// Energy auxillary generation fixed Arg195
        /// </summary>
        public double[] W_gen_aux_fi { get; set; }

        /// <summary>
        /// Energy auxillary generation Arg158
        /// </summary>
        public double[] W_gen_aux { get; set; }

        /// <summary>
        /// Energy auxillary distribution Arg160
        /// </summary>
        public double[] W_dis_aux { get; set; }

        /// <summary>
        /// Energy auxillary emission Arg161
        /// </summary>
        public double[] W_em_aux { get; set; }

        /// <summary>
        /// Energy auxillary storage Arg173
        /// </summary>
        public double[] W_sto_aux { get; set; }

        #endregion
    }

    /// <summary>
    /// Aggregated exceedance figures for a calculation. All four totals start at 0, so an instance
    /// that was never filled reads as "no demand and no exceedance" rather than as missing.
    /// </summary>
    public class TemperatureExceedanceValues
    {
        /// <summary>
        /// sum(Q_nd)
        /// </summary>
        public double QCnd { get; set; }
        /// <summary>
        /// sum(|theta_int_calc - theta_int_set|)
        /// </summary>
        public double HCD { get; set; }
        /// <summary>
        /// kGran [K.h]
        /// </summary>
        public double Hgran { get; set; }
        /// <summary>
        /// [Wh]
        /// </summary>
        public double HCve { get; set; }

        /// <summary>
        /// Leaves every total at 0. The values are filled in by assigning the properties
        /// afterwards.
        /// </summary>
        public TemperatureExceedanceValues() { }

    }
}
